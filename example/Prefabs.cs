// The example host's prefabs: what the game's Resources.Load("Prefabs/Triangles/...") and its
// scenes' prefab fields hand out, as blank-art objects that hold what the scripts look up: tag,
// layer, colliders, corners on the Corners layer with CornerTriggerScript, sticky edges,
// TriangleType and an Animator. Each triangle is made pointing up, centred on its position, as
// GameGridUtils places it; Unity's 2D physics only meets colliders of different bodies, so each
// triangle is a body of its own (Rigidbody2D).
using System.Collections.Generic;
using Assets.Scripts.Gameplay.TriangleScripts;
using UnityEngine;

public static class Prefabs
{
    public const string FOLDER = "Prefabs/Triangles/";

    // The corners of a triangle pointing up, centred on its position, and the middles of its
    // bottom, left and right edges.
    private static readonly Vector2 Left = new Vector2(-32f, -18.475f);
    private static readonly Vector2 Right = new Vector2(32f, -18.475f);
    private static readonly Vector2 Top = new Vector2(0f, 36.95f);

    public static GameObject winStateTriangle;
    public static GameObject stickyParent;
    public static GameObject cube;
    public static GameObject cubeSide;

    public static void Make()
    {
        EngineHost.makingAssets = true;
        Sprite blank = BlankSprite();
        foreach (Triangle.TRIANGLETYPES type in System.Enum.GetValues(typeof(Triangle.TRIANGLETYPES)))
        {
            if (type == Triangle.TRIANGLETYPES.None)
            {
                continue;
            }
            GameObject prefab = type == Triangle.TRIANGLETYPES.GridTouch ? TouchTriangle() : MakeTriangle(type, BlankSprite());
            EngineHost.AddResource(FOLDER + PrefabName(type), prefab);
        }

        winStateTriangle = new GameObject("WinStateTriangle");
        winStateTriangle.tag = Constants.TAG_WINSTATE_TRIANGLE;
        winStateTriangle.AddComponent<Animator>();
        winStateTriangle.AddComponent<SpriteRenderer>().sprite = blank;

        stickyParent = new GameObject("StickyParent");
        stickyParent.tag = Constants.TAG_STICKY_PARENT;
        stickyParent.AddComponent<Animator>();
        stickyParent.AddComponent<Rigidbody2D>();
        GameObject center = Scenes.Child(stickyParent, Constants.ATTACHED_CENTER_NAME, Vector3.zero);
        Scenes.Child(center, Constants.ATTACHED_IMG_NAME, Vector3.zero).AddComponent<SpriteRenderer>();
        Scenes.Child(center, Constants.ATTACHED_BORDER_IMG_NAME, Vector3.zero).AddComponent<SpriteRenderer>();
        Scenes.Child(center, Constants.ATTACHED_BACKGROUND_IMG_NAME, Vector3.zero).AddComponent<SpriteRenderer>();

        // a cube two units wide, centred on its position, that CubeController turns over its
        // pivot; its three faces are the ones CubeUtils.FindCubeFace names
        cube = new GameObject("Cube");
        cube.tag = Constants.TAG_NORMAL_CUBE;
        cube.layer = LayerMask.NameToLayer(Constants.CUBE_LAYER);
        cube.AddComponent<BoxCollider>().size = Vector3.one * 2f * CubeController.halfCubeWidth;
        Scenes.Child(cube, "CubePivot", Vector3.zero);
        for (int face = 1; face <= 3; face++)
        {
            Scenes.Child(cube, Constants.CUBE_FACE_NAME_PREFIX + face, Vector3.zero).AddComponent<MeshRenderer>();
        }

        // two triangles of a cube's side, blending into the side as the cube appears
        cubeSide = new GameObject("CubeSideAnimation");
        cubeSide.AddComponent<Animator>();
        CubeSideAnimation side = cubeSide.AddComponent<CubeSideAnimation>();
        side.TriOneElements = new SpriteRenderer[0];
        side.TriTwoElements = new SpriteRenderer[0];
        EngineHost.makingAssets = false;
    }

    // TriangleType tells the kinds apart by their prefabs' sprites, so each prefab has its own.
    private static Sprite BlankSprite()
    {
        return Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1);
    }

    /// <summary>
    /// A prefab with no more than a name, for a prefab field whose art the stand-in doesn't draw.
    /// </summary>
    public static GameObject Blank(string name)
    {
        EngineHost.makingAssets = true;
        GameObject prefab = new GameObject(name);
        EngineHost.makingAssets = false;
        return prefab;
    }

    // The name GameplayController.GetTrianglePrefabForType asks Resources for.
    public static string PrefabName(Triangle.TRIANGLETYPES type)
    {
        string name = type.ToString();
        if (type == Triangle.TRIANGLETYPES.Normal)
        {
            return "BaseTriangle";
        }
        if (type == Triangle.TRIANGLETYPES.GridTouch || type == Triangle.TRIANGLETYPES.Fixed || type == Triangle.TRIANGLETYPES.Mirror
            || type == Triangle.TRIANGLETYPES.WarpTriangle || name.StartsWith("MoveBomb"))
        {
            return name.Replace("Triangle", "") + "Triangle";
        }
        if (name.Contains("Sticky") && !name.StartsWith("MerryGo"))
        {
            // StickyLeft is StickyTriangleLeft, FixedSticky2Bottom is FixedStickyTriangle2Bottom
            return name.Replace("Sticky", "StickyTriangle");
        }
        return name;
    }

    private static GameObject MakeTriangle(Triangle.TRIANGLETYPES type, Sprite blank)
    {
        string name = type.ToString();
        GameObject tri = new GameObject(PrefabName(type));
        tri.tag = Constants.TAG_NORMAL_TRIANGLE;
        tri.layer = LayerMask.NameToLayer(name.StartsWith("Fixed") ? Constants.FIXED_TRIANGLES_LAYER : Constants.TRIANGLE_LAYER);
        tri.AddComponent<Rigidbody2D>();
        tri.AddComponent<Animator>();
        tri.AddComponent<SpriteRenderer>().sprite = blank;
        tri.AddComponent<TriangleType>().type = type;
        // the collider lies a little inside the cell, as a sprite's outline does, so that triangles
        // meeting at an edge or a corner don't overlap (a group's turn is refused where they do)
        tri.AddComponent<PolygonCollider2D>().points = new[] { Left * 0.9f, Right * 0.9f, Top * 0.9f };
        Scenes.Child(tri, Constants.TRIANGLE_BACKGROUND_IMG_NAME, Vector3.zero).AddComponent<SpriteRenderer>().sprite = blank;
        foreach (Vector2 corner in new[] { Left, Right, Top })
        {
            Trigger(tri, "Corner", Constants.CORNER_LAYER, corner, 4f).AddComponent<CornerTriggerScript>();
        }

        if (name.StartsWith("MerryGo"))
        {
            tri.tag = Constants.TAG_MERRY_GO;
            Vector2 pivot = name.StartsWith("MerryGoTop") ? Top : name.StartsWith("MerryGoLeft") ? Left : Right;
            Scenes.Child(tri, Constants.MERRY_GO_PIVOT_NAME, pivot);
            GameObject ring = Scenes.Child(tri, Constants.MERRY_GO_RING_NAME, pivot);
            ring.AddComponent<SpriteRenderer>();
            ring.AddComponent<MerryGoRingControl>().ShrinkCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        }
        else if (type == Triangle.TRIANGLETYPES.Mirror)
        {
            tri.tag = Constants.TAG_MIRROR_TRIANGLE;
        }
        else if (type == Triangle.TRIANGLETYPES.WarpTriangle)
        {
            tri.AddComponent<WarpTriangleScript>().warpPositions = new List<Vector2>();
        }
        else if (name.StartsWith("MoveBomb"))
        {
            tri.tag = Constants.TAG_MOVE_BOMB_TRIANGLE;
            MoveBombTriangleScript bomb = tri.AddComponent<MoveBombTriangleScript>();
            bomb.TotalMoves = int.Parse(name.Substring("MoveBomb".Length));
            bomb.SpriteIndicatorContainer = Scenes.Child(tri, "MovesLeft", Vector3.zero);
            bomb.Sprites = new List<GameObject>();
            // its indicator shows one of four counts
            for (int i = 1; i <= 4; i++)
            {
                bomb.Sprites.Add(Scenes.Child(bomb.SpriteIndicatorContainer, "Moves" + i, Vector3.zero));
            }
        }

        foreach (string edge in StickyEdges(name))
        {
            Vector2 middle = (edge == "Bottom" ? Left + Right : edge == "Left" ? Left + Top : Right + Top) * 0.5f;
            // the edge's trigger reaches just past the edge, to the triangle on its other side
            GameObject sticky = Trigger(tri, "StickyEdge" + edge, Constants.STICKY_EDGE_LAYER, middle * 1.2f, 6f);
            sticky.tag = Constants.TAG_STICKY_EDGE;
            sticky.AddComponent<StickyScript>();
            Scenes.Child(sticky, "StickyParticles", Vector3.zero).AddComponent<ParticleSystem>();
        }
        return tri;
    }

    // StickyLeft has its left edge sticky, Sticky2Left every edge but the left, Sticky3 all three.
    private static List<string> StickyEdges(string typeName)
    {
        List<string> edges = new List<string>();
        int at = typeName.IndexOf("Sticky");
        if (at < 0)
        {
            return edges;
        }
        string rest = typeName.Substring(at + "Sticky".Length);
        foreach (string edge in new[] { "Bottom", "Left", "Right" })
        {
            if (rest == "3" || rest == edge || (rest.StartsWith("2") && rest != "2" + edge))
            {
                edges.Add(edge);
            }
        }
        return edges;
    }

    // The grid's touch cells: a triangle collider on the TouchTriangles layer.
    private static GameObject TouchTriangle()
    {
        GameObject touch = new GameObject("GridTouchTriangle");
        touch.layer = LayerMask.NameToLayer(Constants.TOUCH_TRIANGLE_LAYER);
        touch.AddComponent<PolygonCollider2D>().points = new[] { Left, Right, Top };
        return touch;
    }

    private static GameObject Trigger(GameObject parent, string name, string layer, Vector2 position, float radius)
    {
        GameObject child = Scenes.Child(parent, name, position);
        child.layer = LayerMask.NameToLayer(layer);
        CircleCollider2D trigger = child.AddComponent<CircleCollider2D>();
        trigger.radius = radius;
        trigger.isTrigger = true;
        return child;
    }
}
