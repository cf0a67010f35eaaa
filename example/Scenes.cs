// The example host's scenes: Unity loads a scene's objects from its scene file; here, when a scene
// loads, the host builds the script objects that the scene holds, with the objects the scripts
// look up by name. Art is blank, and an inspector reference that no other object of the scene
// fills is a blank placeholder made for it (Wire).
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string INTRO_MENU = "IntroMenu";

    private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
    {
        { INTRO_MENU, IntroMenu },
        { "Tutorials", Tutorials },
        { "Gameplay", Gameplay },
        { "Gameplay_Special", GameplaySpecial },
        { "StoryAndSelection", StoryAndSelection },
        { "WorldSelection", WorldSelection },
        { "EndCredits", EndCredits },
        { "StatsPage", StatsPage },
        { "zCheaterPage", CheaterPage },
        { "LevelCreation", LevelCreation },
    };

    private static bool firstScene;

    /// <summary>
    /// Builds each scene as it loads; the first also holds the persistent scripts.
    /// </summary>
    public static void Listen()
    {
        SceneManager.sceneLoaded -= Loaded;
        SceneManager.sceneLoaded += Loaded;
        Clips.Listen();
        firstScene = true;
    }

    // The first scene's persistent scripts; each keeps itself across scenes.
    private static void BuildFirst()
    {
        // one object holds the scripts that GameState keeps across scenes, analytics among them
        GameObject scripts = new GameObject(Constants.ANALYTICS_OBJECT_NAME);
        AnalyticsUtils analytics = scripts.AddComponent<AnalyticsUtils>();
        analytics.useUnityAnalytics = true;
        analytics.useGoogleAnalytics = true;
        analytics.googleAnalytics = scripts.AddComponent<GoogleAnalyticsV4>();
        scripts.AddComponent<GameState>();
        scripts.AddComponent<GameplayState>();
        scripts.AddComponent<TimeManager>();
        scripts.AddComponent<LevelManager>();
        Add<StatsManager>(new GameObject("Script_StatsManager"));
        Add<GameController>(new GameObject("Script_GameController"));
        Add<AudioManager>(new GameObject("Script_AudioManager"));
        Add<AchievementManager>(new GameObject(Constants.ACHIEVEMENT_OBJECT_NAME));
    }

    private static void Loaded(Scene scene, LoadSceneMode mode)
    {
        Console.WriteLine("scene: " + scene.name);
        if (firstScene)
        {
            firstScene = false;
            BuildFirst();
        }
        Action build;
        if (builders.TryGetValue(scene.name, out build))
        {
            build();
        }
    }

    private static void IntroMenu()
    {
        Camera cam = MainCamera(false);
        GameObject root = new GameObject("IntroMenu");
        root.SetActive(false);
        IntroMenu menu = root.AddComponent<IntroMenu>();
        menu.cam = cam;
        menu.timeToLoadScreen = 1f;
        menu.timeDefaultSwipePan = 0.3f;
        menu.waypoint1 = Child(root, "Waypoint1", new Vector3(-1080, 0, 0));
        menu.waypoint2 = Child(root, "Waypoint2", Vector3.zero);
        menu.introTransitionImage = Child(root, "IntroTransitionImage", new Vector3(1080, 0, 0));
        Child(menu.introTransitionImage, "Text", Vector3.zero).AddComponent<Text>();
        menu.introTransitionImage.SetActive(false);
        Wire(menu);
        // the intro menu's fade ends the intro menu; the transition image's pan ends in
        // CameraDonePanning
        StatelessAnimationTrigger trigger = menu.introMenuAnimator.gameObject.AddComponent<StatelessAnimationTrigger>();
        Clips.On(menu.introMenuAnimator, "fadeIn", 1f, trigger.ExitIntroMenu);
        Panels(root);
        Buttons(root, menu.playGameButClicked, menu.StatsButtonClicked, menu.ReviewButtonClicked,
            menu.CheaterButton1Clicked, menu.CheaterButton2Clicked);
        root.SetActive(true);
    }

    private static void Tutorials()
    {
        MainCamera(false);
        GameObject root = new GameObject("Tutorials");
        Wire(root.AddComponent<Tutorial>());
    }

    private static void Gameplay()
    {
        Camera cam = MainCamera(true);
        // the 3D view looks straight down on the cubes, turned so that a drag reads as CubeController
        // takes it (screen right is -x, screen up is -z); its CubeController runs in the 3D view only
        GameObject camera3D = new GameObject(Constants.CAMERA_3D_NAME);
        camera3D.transform.position = new Vector3(0, 40, 0);
        camera3D.transform.rotation = Quaternion.AngleAxis(180, new Vector3(0, 1, -1));
        camera3D.AddComponent<Camera>().enabled = false;
        CubeController cubes = camera3D.AddComponent<CubeController>();
        cubes.deltaThreshold = 20f;
        cubes.cubeMoveTime = 0.2f;
        cubes.enabled = false;
        foreach (string name in new[] { Constants.GAMEPLAY_TRIANGLES_PARENT, "TouchDetectTriangles", Constants.GAMEPLAY_WINSTATE_TRIANGLES_PARENT,
            Constants.GAMEPLAY_3DWINSTATE_TRIANGLES_PARENT, Constants.GAMEPLAY_CUBES_PARENT })
        {
            new GameObject(name);
        }
        GameObject levelEditor = new GameObject("Canvas_LevelEditor");
        GameObject levelWon = new GameObject("Canvas_LevelWon");
        // the won canvas's panel, with its next-level button, shows with the score
        GameObject wonPanel = Child(levelWon, "Panel_LevelWon", Vector3.zero);
        wonPanel.SetActive(false);

        GameObject root = new GameObject("GameplayScripts");
        root.SetActive(false);
        AnimationManager animations = root.AddComponent<AnimationManager>();
        animations.canvas_UI_Overlay = new GameObject("Canvas_UIOverlay");
        animations.canvas_UI_Overlay.AddComponent<CanvasGroup>();
        // the 3D button holds its animator and its script, which its onClick calls; it takes no
        // click until the game finds a cube
        animations.SwitchTo3DButton = Child(animations.canvas_UI_Overlay, "SwitchTo3DScript.ButtonClick", Vector3.zero);
        animations.SwitchTo3DButtonAnimator = animations.SwitchTo3DButton.AddComponent<Animator>();
        SwitchTo3DScript switch3D = animations.SwitchTo3DButton.AddComponent<SwitchTo3DScript>();
        Button switchButton = animations.SwitchTo3DButton.AddComponent<Button>();
        switchButton.onClick.AddListener(switch3D.ButtonClick);
        switchButton.interactable = false;
        animations.SlideLines = new GameObject("SlideLines");
        Child(animations.SlideLines, "SlideLine", Vector3.zero).AddComponent<LineRenderer>();
        animations.delayBetweenTriAppearance = 0.05f;
        animations.delayBeforeShowWinState = 0.2f;
        animations.delayAfterShowWinState = 0.2f;
        Wire(animations);
        // the tutorial canvases and the slide button show when the game calls for them
        animations.canvas_Tutorials_WorldSpace.SetActive(false);
        animations.canvas_Tutorials_ScreenSpace.SetActive(false);
        animations.SwitchToSlideButton.SetActive(false);
        Clips.On(animations.UIOverlayAnimator, "invalidMove", 0.5f, animations.UIOverlayAnimator.gameObject.AddComponent<StatelessAnimationTrigger>().ScreenShakeEnded);

        WinManager win = root.AddComponent<WinManager>();
        win.animationManager = animations;
        win.Canvas_LevelWon = levelWon;
        win.Canvas_UIOverlay = animations.canvas_UI_Overlay;
        win.waitToStartWinAnimation = 0.5f;
        win.waitBetweenFirstState = 0.05f;
        win.maximumTimeForFirstState = 1f;
        win.waitAfterFirstState = 0.3f;
        win.waitToShowScore = 0.5f;
        win.waitToShowStars = 0.3f;
        win.waitToShowNextStars = 0.3f;
        Wire(win);
        // the won canvas's clips: its panel and the score show, then on "next level" the level is left
        StatelessAnimationTrigger wonTrigger = win.levelWonAnimator.gameObject.AddComponent<StatelessAnimationTrigger>();
        animations.LevelWonAnimator = win.levelWonAnimator;
        Clips.On(win.levelWonAnimator, "levelWon", 0f, delegate { wonPanel.SetActive(true); });
        Clips.On(win.levelWonAnimator, "levelWon", 1f, wonTrigger.ScoreLoaded);
        Clips.On(win.levelWonAnimator, "nextLevel", 1f, wonTrigger.TransitionToNewLevel);

        // the first GameplayController keeps its own object across scenes; a later copy goes
        GameplayController gameplay = new GameObject("GameplayController").AddComponent<GameplayController>();
        gameplay.winStateTriangle = Prefabs.winStateTriangle;
        gameplay.cubePrefab = Prefabs.cube.transform;
        gameplay.fixedTriPrefab = Prefabs.Blank("FixedTriangleModel").transform;
        gameplay.winStateModelPrefabUp = Prefabs.Blank("WinStateModelUp").transform;
        gameplay.winStateModelPrefabDown = Prefabs.Blank("WinStateModelDown").transform;
        gameplay.echoPrefab = Prefabs.Blank("Echo");
        gameplay.cubeAnimationPrefab = Prefabs.cubeSide;
        gameplay.cubePopPrefab = Prefabs.Blank("CubePop");
        Wire(gameplay);

        // the main camera holds the triangle controller (CameraUtils and SpecialPigLevel find it there)
        TriangleController triangles = cam.gameObject.AddComponent<TriangleController>();
        triangles.animationManager = animations;
        triangles.winMngr = win;
        triangles.stickyParentPrefab = Prefabs.stickyParent;
        triangles.touchThreshold = 25f;
        triangles.stickingTrianglesDelay = 0.2f;
        triangles.winStateMovementDelay = 0.1f;
        triangles.SlideModeSignAnimator = animations.SlideModeSignAnimator;
        Wire(triangles);
        Clips.On(triangles.shakeAnimator, "shakeScreen", 0.5f, triangles.shakeAnimator.gameObject.AddComponent<StatelessAnimationTrigger>().ScreenShakeEnded);
        // a warp triangle's clip moves it to its next warp position halfway, then ends the warp (the
        // rules of a scene left behind find nothing)
        Clips.On("warp", 0.2f, WarpEvent(root, "MoveToAlternatePosition"));
        Clips.On("warp", 0.4f, WarpEvent(root, "WarpCompleted"));

        // the level title's clip starts the level and then hides the title
        OpenSceneScript openScene = root.AddComponent<OpenSceneScript>();
        openScene.levelTitleCanvas = new GameObject("Canvas_LevelTitle");
        title = openScene.levelTitleCanvas.AddComponent<LevelTitleScript>();
        title.canvass = openScene.levelTitleCanvas;
        openScene.levelTitle = Child(openScene.levelTitleCanvas, "levelTitle", Vector3.zero).AddComponent<Text>();
        openScene.levelTitleCanvas.SetActive(false);
        Wire(openScene);
        EventManager.OnLevelLoaded -= TitleShown;
        EventManager.OnLevelLoaded += TitleShown;

        root.AddComponent<ObjectPoolManager>();
        for (int i = 0; i < 5; i++)
        {
            GameObject echo = new GameObject("Echo");
            echo.tag = Constants.TAG_ECHO_OBJECT;
            echo.AddComponent<Animator>();
            Child(echo, "EchoImg", Vector3.zero).AddComponent<SpriteRenderer>();
            // active, for the pool to find them; the echo's clip ends by handing it back
            MovementEchoScript echoScript = echo.AddComponent<MovementEchoScript>();
            Wire(echoScript);
            Clips.On(echo.GetComponent<Animator>(), "Start", 0.5f, (Action)Delegate.CreateDelegate(typeof(Action), echoScript, "DestroySelf"));
        }

        Menu menu = Child(root, "Menu", Vector3.zero).AddComponent<Menu>();
        menu.gameObject.AddComponent<Animator>();
        menu.gameObject.AddComponent<CanvasGroup>();
        Wire(menu);
        MenuManager menuManager = root.AddComponent<MenuManager>();
        menuManager.CurrentMenu = menu;
        Slider speed = Child(root, "TriangleSpeedSlider", Vector3.zero).AddComponent<Slider>();
        speed.minValue = 0.7f;
        speed.maxValue = 2f;
        valueChanged[speed] = speed.gameObject.AddComponent<TriangleSpeedSliderScript>().UpdateTriangleSpeed;
        // the slide and 3D buttons' controllers start on rotate and on 2D (their next view is 3D)
        SlideMode slide = animations.SwitchToSlideAnimator.gameObject.AddComponent<SlideMode>();
        animations.SwitchToSlideAnimator.SetBool("Rotate", true);
        animations.SwitchTo3DButtonAnimator.SetBool("3D", true);
        Buttons(root, slide.ButtonClick);
        // ButtonManager's buttons: the overlay's, the menu's, the won canvas's and the editor's
        // canvas's (which OpenSceneScript turns off but for a level tested from the editor)
        ButtonManager buttons = Child(root, "ButtonManager", Vector3.zero).AddComponent<ButtonManager>();
        Buttons(root, buttons.ExitGameplay, buttons.RestartLevel, buttons.UndoLastMove, buttons.MenuButtonClicked,
            buttons.BackButtonClicked);
        Buttons(menu.gameObject, menuManager.ContinueButtonClicked, buttons.SoundsButtonToggled, buttons.MusicButtonToggled);
        Buttons(wonPanel, buttons.MoveToNextLevel);
        Buttons(levelEditor, buttons.SaveWinConfig, buttons.BackToLevelCreation);
        root.SetActive(true);
    }

    // The warp triangle's event of that name, for an animator in the scene that root holds while it
    // is there.
    private static Func<Animator, Action> WarpEvent(GameObject root, string method)
    {
        return delegate(Animator animator)
        {
            WarpTriangleScript warp = animator.GetComponent<WarpTriangleScript>();
            return root == null || warp == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), warp, method);
        };
    }

    // The level title shows when the level loads; its clip then starts the level and hides it.
    private static LevelTitleScript title;

    private static void TitleShown(Level level)
    {
        if (title != null)
        {
            Clips.After(0.5f, title.setup);
            Clips.After(1f, title.moveToGameplay);
        }
    }

    // The main camera, orthographic in gameplay, showing the level's grid.
    private static Camera MainCamera(bool orthographic)
    {
        GameObject camObject = new GameObject(Constants.CAMERA_2D_NAME);
        camObject.tag = "MainCamera";
        camObject.transform.position = new Vector3(0, 0, -100);
        Camera cam = camObject.AddComponent<Camera>();
        cam.orthographic = orthographic;
        cam.orthographicSize = 400f;
        return cam;
    }

    // The story panels' drag area.
    private static void Panels(GameObject root)
    {
        GameObject panels = Child(root, "PanelMovementTrigger", Vector3.zero);
        PanelMovementArgs args = panels.AddComponent<PanelMovementArgs>();
        args.MinDelta = 100f;
        args.SwipeTime = 0.3f;
        args.MovementCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        panels.AddComponent<PanelMovementTrigger>();
    }

    /// <summary>
    /// A button for each handler, named by it ("ButtonManager.UndoLastMove"), whose onClick holds it.
    /// </summary>
    public static void Buttons(GameObject root, params UnityEngine.Events.UnityAction[] handlers)
    {
        foreach (UnityEngine.Events.UnityAction handler in handlers)
        {
            Button(root, handler.Method.DeclaringType.Name + "." + handler.Method.Name, handler);
        }
    }

    private static void Button(GameObject root, string name, UnityEngine.Events.UnityAction click)
    {
        GameObject button = Child(root, name, Vector3.zero);
        button.AddComponent<Image>();
        button.AddComponent<Button>().onClick.AddListener(click);
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    public static T Add<T>(GameObject go) where T : MonoBehaviour
    {
        T script = go.AddComponent<T>();
        Wire(script);
        return script;
    }

    /// <summary>
    /// Fills each of the script's inspector references that is still empty with a blank
    /// placeholder: an object, an engine component on an object of its own (a child of the
    /// script's), a clip of one second or a straight curve.
    /// </summary>
    public static void Wire(MonoBehaviour script)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(script);
            // set already: a live object, or a value that isn't an engine object
            if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null)
            {
                continue;
            }
            object placeholder = Placeholder(field.FieldType, field.Name, script.gameObject);
            if (placeholder != null)
            {
                field.SetValue(script, placeholder);
            }
        }
    }

    private static object Placeholder(Type type, string name, GameObject owner)
    {
        if (type == typeof(GameObject))
        {
            return Child(owner, name, Vector3.zero);
        }
        if (type == typeof(AnimationClip))
        {
            return new AnimationClip(1f);
        }
        if (type == typeof(AudioClip))
        {
            return new AudioClip(1f);
        }
        if (type == typeof(AnimationCurve))
        {
            return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        }
        if (type == typeof(Material))
        {
            return new Material(name);
        }
        if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract && type != typeof(Transform))
        {
            GameObject holder = Child(owner, name, Vector3.zero);
            return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(holder, null);
        }
        return null;
    }
}
