using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Moves, sticks, warps and undos through TriangleController on a level that GameplayController
/// builds from hand-made prefabs, and the story panels through PanelMovementTrigger.
/// </summary>
public class GameplayJobsTests : GameTest
{
    private readonly Level level = new Level();
    private Transform gameplayTriangles;

    public GameplayJobsTests()
    {
        level.worldNumber = 3;
        level.levelNumber = 5;
        level.gameWidth = 6;
        level.gameHeight = 4;
    }

    // An upward triangle prefab: a triangle collider on the Triangles layer and a corner trigger at
    // each vertex.
    private static GameObject Prefab(string name, Triangle.TRIANGLETYPES type, Sprite sprite)
    {
        EngineHost.makingAssets = true;
        GameObject tri = new GameObject(name);
        tri.tag = Constants.TAG_NORMAL_TRIANGLE;
        tri.layer = LayerMask.NameToLayer(Constants.TRIANGLE_LAYER);
        tri.AddComponent<Animator>();
        tri.AddComponent<SpriteRenderer>().sprite = sprite;
        tri.AddComponent<TriangleType>().type = type;
        new GameObject(Constants.TRIANGLE_BACKGROUND_IMG_NAME).AddComponent<SpriteRenderer>().transform.SetParent(tri.transform);
        Vector2[] vertices = { new Vector2(-32, -18.475f), new Vector2(32, -18.475f), new Vector2(0, 36.95f) };
        tri.AddComponent<PolygonCollider2D>().points = vertices;
        foreach (Vector2 vertex in vertices)
        {
            Child(tri, "Corner", Constants.CORNER_LAYER, vertex).AddComponent<CornerTriggerScript>();
        }
        EngineHost.makingAssets = false;
        EngineHost.AddResource("Prefabs/Triangles/" + name, tri);
        return tri;
    }

    private static GameObject Child(GameObject parent, string name, string layer, Vector2 position)
    {
        CircleCollider2D trigger = new GameObject(name).AddComponent<CircleCollider2D>();
        trigger.gameObject.layer = LayerMask.NameToLayer(layer);
        trigger.transform.SetParent(parent.transform);
        trigger.transform.localPosition = position;
        trigger.radius = 4;
        trigger.isTrigger = true;
        return trigger.gameObject;
    }

    // The Gameplay scene as its scripts look it up; LevelLoaded and GameplayStarted, raised as
    // OpenSceneScript does, make the level's triangles and then turn input on. Besides the level's
    // own, it holds a triangle at (2, 0) and, sharing an edge with it, the one returned at (1, 0).
    private GameObject StartLevel(Triangle.TRIANGLETYPES rollingType)
    {
        level.triangleGrid[2][0].triangleType = Triangle.TRIANGLETYPES.Normal;
        level.triangleGrid[1][0].triangleType = rollingType;
        Sprite sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero, 1);
        GameObject baseTri = Prefab("BaseTriangle", Triangle.TRIANGLETYPES.Normal, sprite);
        foreach (string name in new[] { "FixedTriangle", "MoveBomb1Triangle", "MirrorTriangle" })
        {
            EngineHost.AddResource("Prefabs/Triangles/" + name, baseTri);
        }
        Prefab("MerryGoLeft", Triangle.TRIANGLETYPES.MerryGoLeft, null);
        // Its sticky edge lies just off the edge opposite its top vertex.
        GameObject sticky = Prefab("StickyTriangleBottom", Triangle.TRIANGLETYPES.StickyBottom, sprite);
        EngineHost.makingAssets = true;
        Child(sticky, "StickyEdge", Constants.STICKY_EDGE_LAYER, new Vector2(0, -24.5f)).AddComponent<StickyScript>();
        EngineHost.AddResource("Prefabs/Triangles/GridTouchTriangle", new GameObject("GridTouch"));
        GameObject stickyParent = new GameObject("StickyParent");
        stickyParent.AddComponent<Animator>();
        EngineHost.makingAssets = false;
        Prefab("WarpTriangle", Triangle.TRIANGLETYPES.WarpTriangle, sprite).AddComponent<WarpTriangleScript>().warpPositions = new List<Vector2>();

        Make<TimeManager>("TimeManager");
        Make<GameState>("GameState");
        Make<StatsManager>("StatsManager");
        Make<AnalyticsUtils>(Constants.ANALYTICS_OBJECT_NAME);
        Make<ObjectPoolManager>("ObjectPoolManager");
        Make<GameplayState>("GameplayState");
        GameplayState.GPS.Level = level;
        Make<GameplayController>("GameplayController");
        gameplayTriangles = new GameObject(Constants.GAMEPLAY_TRIANGLES_PARENT).transform;
        foreach (string name in new[] { "TouchDetectTriangles", Constants.GAMEPLAY_3DWINSTATE_TRIANGLES_PARENT, "Canvas_LevelWon" })
        {
            new GameObject(name);
        }
        Make<Camera>(Constants.CAMERA_3D_NAME);
        Camera cam = Make<Camera>(Constants.CAMERA_2D_NAME);
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 100;
        AnimationManager animations = Make<AnimationManager>("AnimationManager");
        animations.SwitchTo3DButton = Make<Button>("SwitchTo3D").gameObject;
        animations.UIOverlayAnimator = Make<Animator>("UIOverlay");
        animations.MoveCounter = Make<Text>("MoveCounter");
        TriangleController controller = cam.gameObject.AddComponent<TriangleController>();
        controller.animationManager = animations;
        controller.shakeAnimator = Make<Animator>("Shake");
        controller.stickyParentPrefab = stickyParent;
        controller.touchThreshold = 20;
        Frames(1);
        EventManager.RaiseEvent(EventManager.Events.LevelLoaded, level);
        EventManager.RaiseEvent(EventManager.Events.GameplayStarted);
        Frames(15);
        return At(1, 0);
    }

    private GameObject At(int x, int y)
    {
        foreach (Transform tri in gameplayTriangles)
        {
            if (Cell(tri.gameObject) == new Vector2(x, y))
            {
                return tri.gameObject;
            }
        }
        return null;
    }

    private static Vector2 Cell(GameObject tri)
    {
        return GameGridUtils.ConvertWorldToGridCoord(tri.transform.position);
    }

    // A finger lands on one cell, slides to another and lifts.
    private static void Drag(int fromX, int fromY, int toX, int toY)
    {
        EngineHost.SetMouse(Camera.main.WorldToScreenPoint(GameGridUtils.ConvertGridCoordToWorld(fromX, fromY)), true);
        Frames(2);
        EngineHost.SetMouse(Camera.main.WorldToScreenPoint(GameGridUtils.ConvertGridCoordToWorld(toX, toY)), true);
        Frames(3);
        EngineHost.SetMouse(Input.mousePosition, false);
        Frames(25);
    }

    [Fact]
    public void ATriangleRollsOverACornerItTouchesButNotAlone()
    {
        level.triangleGrid[5][3].triangleType = Triangle.TRIANGLETYPES.Normal;
        GameObject rolling = StartLevel(Triangle.TRIANGLETYPES.Normal);
        GameObject alone = At(5, 3);
        Animator overlay = UnityEngine.Object.FindObjectOfType<AnimationManager>().UIOverlayAnimator;

        Drag(1, 0, 1, 1);
        Assert.False(overlay.GetBool("invalidMove"));
        Drag(5, 3, 4, 3);

        Assert.Equal(new Vector2(1, 1), Cell(rolling));
        Assert.True(GameplayState.GPS.Graph.IsGridPositionOccupied(1, 1));
        Assert.Equal(new Vector2(5, 3), Cell(alone));
        Assert.True(overlay.GetBool("invalidMove"));
    }

    [Fact]
    public void StickyTrianglesThatMeetStickAndUndoSeparatesThem()
    {
        level.triangleGrid[2][1].triangleType = Triangle.TRIANGLETYPES.Normal;
        GameObject rolling = StartLevel(Triangle.TRIANGLETYPES.StickyBottom);
        GameObject other = At(2, 1);

        Drag(1, 0, 1, 1);
        Assert.Equal(Constants.TAG_ATTACHED_TRIANGLE, rolling.tag);
        Assert.Equal(Constants.TAG_ATTACHED_TRIANGLE, other.tag);
        Assert.Same(rolling.transform.parent, other.transform.parent);
        Assert.NotSame(gameplayTriangles, other.transform.parent);

        GameplayController.GPC.HandleUndoButtonPress();
        Frames(20);

        Assert.Equal(new Vector2(1, 0), Cell(rolling));
        Assert.Equal(Constants.TAG_NORMAL_TRIANGLE, rolling.tag);
        Assert.Equal(Constants.TAG_NORMAL_TRIANGLE, other.tag);
        Assert.Same(gameplayTriangles, rolling.transform.parent);
        Assert.Same(gameplayTriangles, other.transform.parent);
        Assert.Equal(3, gameplayTriangles.childCount);
        Assert.Contains(other.GetComponent<Animator>(), UnityEngine.Object.FindObjectOfType<AnimationManager>().TriangleAnimators);
    }

    [Fact]
    public void UndoTakesAWarpedTriangleBackToItsPreviousPosition()
    {
        level.triangleGrid[4][2].triangleType = Triangle.TRIANGLETYPES.WarpTriangle;
        level.triangleGrid[4][2].warpPoints = new List<Triangle.Point> { new Triangle.Point { x = 4, y = 2 }, new Triangle.Point { x = 5, y = 3 } };
        GameObject rolling = StartLevel(Triangle.TRIANGLETYPES.Normal);
        WarpTriangleScript warp = At(4, 2).GetComponent<WarpTriangleScript>();
        // The warp clip's animation events.
        Action<Animator, string> clip = (animator, trigger) =>
        {
            if (trigger == "warp")
            {
                warp.Invoke("MoveToAlternatePosition", 0.1f);
                warp.Invoke("WarpCompleted", 0.2f);
            }
        };
        EngineHost.animatorTriggered += clip;

        Drag(1, 0, 1, 1);
        Assert.Equal(new Vector2(5, 3), Cell(warp.gameObject));
        GameplayController.GPC.HandleUndoButtonPress();
        Frames(20);
        EngineHost.animatorTriggered -= clip;

        Assert.Equal(new Vector2(4, 2), Cell(warp.gameObject));
        Assert.Equal(new Vector2(1, 0), Cell(rolling));
        Assert.True(GameplayState.GPS.Graph.IsGridPositionOccupied(4, 2));
        Assert.False(GameplayState.GPS.Graph.IsGridPositionOccupied(5, 3));
    }

    // The StoryAndSelection scene's camera, two story panels and the drag area.
    private static PanelMovementTrigger StoryScene()
    {
        Camera cam = Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        StoryAndSelectionScript story = Make<StoryAndSelectionScript>("StoryAndSelection");
        story.cam = cam;
        story.waypoints = new List<GameObject> { new GameObject("Waypoint1"), new GameObject("Waypoint2") };
        story.waypoints[1].transform.position = new Vector3(1080, 0, 0);
        story.timeDefaultSwipePan = 0.1f;
        story.cameraDefaultSwipeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        PanelMovementArgs args = Make<PanelMovementArgs>("Panels");
        args.MinDelta = 100;
        PanelMovementTrigger panels = args.gameObject.AddComponent<PanelMovementTrigger>();
        Frames(1);
        return panels;
    }

    // A finger swipes leftwards, to the next panel.
    private static void SwipeForward(PanelMovementTrigger panels)
    {
        PointerEventData data = new PointerEventData();
        panels.OnBeginDrag(data);
        data.delta = new Vector2(-300, 0);
        panels.OnDrag(data);
        panels.OnEndDrag(data);
        Frames(10);
    }

    [Fact]
    public void SwipingPastTheLastStoryPanelEndsTheStory()
    {
        Make<TimeManager>("TimeManager");
        Make<GameState>("GameState");
        Make<StatsManager>("StatsManager");
        Make<GameController>("GameController");
        Frames(1);
        StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.preStory;
        GameController.GC.StartPreStory();
        Frames(1);
        PanelMovementTrigger panels = StoryScene();

        SwipeForward(panels);
        Assert.Equal(1, GameState.GS.waypointNumber);
        Assert.Equal(1080, Camera.main.transform.position.x);
        Assert.Equal(GameState.GameStates.preStory, GameState.GS.currentGameState);
        SwipeForward(panels);
        Assert.Equal(GameState.GameStates.levelSelection, GameState.GS.currentGameState);
        Assert.Equal(GameState.GameStates.levelSelection, StatsManager.StatMan.allSavedStats.farthestState);

        GameController.GC.StartPostStory();
        Frames(1);
        panels = StoryScene();
        SwipeForward(panels);
        SwipeForward(panels);

        Assert.Equal("WorldSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.GameStates.postStory, GameState.GS.previousGameState);
        Assert.Equal(1, GameState.GS.WorldNumber);
        Assert.Equal(1, StatsManager.StatMan.GetFarthestWorld());
    }
}
