/*
 * Holds fixed settings shared across the game: how levels are grouped into worlds and unlocked,
 * triangle size and speed limits, and the exact names of layers, tags, child objects, scenes and
 * store links. Nested classes group the colours for each triangle kind, the scene names and the
 * depth values. The const members are fixed, while the static string, link and list fields are
 * ordinary fields that any code can reassign.
 */
using System.Collections;
using UnityEngine;

public static class Constants
{
    public const bool IS_BETA_VERSION = false;

    /// <summary>
    /// With 9 worlds of 16 levels each there are 144 levels in all; 8 of them start unlocked and 4
    /// count as tutorials.
    /// </summary>
    public const int NUM_LEVELS_PER_WORLD = 16;
    public const int NUM_WORLDS = 9;
    public const int NUM_INITIAL_UNLOCKED_LEVELS = 8;
    public const int NUM_TUTORIAL_LEVELS = 4;

    public const int INTERMISSION_WORLD = 3;
    public const int INTERMISSION_LEVEL = 9;
    /// <summary>
    /// TRIANGLE_HEIGHT equals TRIANGLE_WIDTH × √3 (32 × 1.73205 ≈ 55.4256), which is the height of
    /// an equilateral triangle with side 2 × 32 = 64.
    /// </summary>
    public const float TRIANGLE_WIDTH = 32f;
    public const float TRIANGLE_HEIGHT = 55.4256f;

    public const int NUM_OF_GATES = 2;
    /// <summary>
    /// Thresholds rise per gate, 15 stars for the first and 30 for the second, matching
    /// NUM_OF_GATES = 2; adding a gate needs both a new count and its own threshold.
    /// </summary>
    public const int GATE_1_MIN_STARS = 15;
    public const int GATE_2_MIN_STARS = 30;

    /// <summary>
    /// DEFAULT_TRIANGLE_SPEED of 1.15 lies inside the range 0.7 to 2; keep it there if either bound
    /// changes.
    /// </summary>
    public const float MAX_TRIANGLE_SPEED = 2f;
    public const float MIN_TRIANGLE_SPEED = 0.7f;
    public const float DEFAULT_TRIANGLE_SPEED = 1.15f;
    public const float DEFAULT_TRIANGLE_MOVETIME = 0.17f;

    public static string LEVEL_FOLDER = "Levels/";
    public static string STATS_FOLDER = "/Resources/";

    public static string CAMERA_3D_NAME = "3DCamera";
    public static string CAMERA_2D_NAME = "Main Camera";

    /// <summary>
    /// Layer names must exist in the project's layer settings, since LayerMask.NameToLayer returns
    /// -1 for an unknown name.
    /// </summary>
    public static string ECHO_OBJECT_LAYER = "EchoObjects";
    public static string GOOGLE_ANALYTICS_OBJECT_NAME = "GAv3";
    public static string ANALYTICS_OBJECT_NAME = "Script_AnalyticsUtils";
    public static string ACHIEVEMENT_OBJECT_NAME = "Script_AchievementManager";
    public static string CORNER_LAYER = "Corners";
    public static string TRIANGLE_LAYER = "Triangles";
    public static string FIXED_TRIANGLES_LAYER = "Fixed";
    public static string STICKY_EDGE_LAYER = "StickyEdges";
    public static string TOUCH_TRIANGLE_LAYER = "TouchTriangles";
    public static string CUBE_LAYER = "Cubes";
    public static string CUBE_SIDE_LAYER = "CubeSides";

    /// <summary>
    /// Tags must be defined in the project's tag list; Unity logs an error when CompareTag is given
    /// an undefined tag.
    /// </summary>
    public static string TAG_STUCK_TRIANGLE = "StuckTriangle";
    public static string TAG_NORMAL_TRIANGLE = "Triangle";
    public static string TAG_ATTACHED_TRIANGLE = "Attached";
    public static string TAG_MERRY_GO = "MerryGo";
    public static string TAG_MIRROR_TRIANGLE = "MirrorTriangle";
    public static string TAG_MOVE_BOMB_TRIANGLE = "MoveBombTriangle";
    public static string TAG_STICKY_PARENT = "StickyParent";
    public static string TAG_NORMAL_CUBE = "Cube";
    public static string TAG_STICKY_EDGE = "StickyEdge";
    public static string TAG_EDGE_PARTICLE_SYSTEM = "EdgeParticleSystem";
    public static string TAG_WINSTATE_TRIANGLE = "WinStateTriangle";
    public static string TAG_ECHO_OBJECT = "EchoObject";
    public static string TRIANGLE_MODEL_NORMAL_NAME = "NormalTriangleModel";
    public static string TRIANGLE_MODEL_FIXED_NAME = "FixedTriangleModel";
    public static string CUBE_FACE_NAME_PREFIX = "Quad";
    public static string MERRY_GO_NAME_PREFIX = "MerryGo";
    public static string FIXED_TRI_NAME_PREFIX = "Fixed";
    public static string MERRY_GO_PIVOT_NAME = "MerryGoPivot";
    public static string MERRY_GO_RING_NAME = "merryGoRing";

    public static string GAMEPLAY_TRIANGLES_PARENT = "GameplayTriangles";
    public static string GAMEPLAY_WINSTATE_TRIANGLES_PARENT = "WinStateTriangles";
    public static string GAMEPLAY_3DWINSTATE_TRIANGLES_PARENT = "WinState3DTriangles";
    public static string GAMEPLAY_CUBES_PARENT = "GameplayCubes";

    public static string TRIANGLE_BACKGROUND_IMG_NAME = "Img";
    public static string TRIANGLE_THIN_BORDER_NAME = "ThinBorder";
    public static string ATTACHED_BACKGROUND_IMG_NAME = "BackgroundImg";
    public static string ATTACHED_CENTER_NAME = "AttachedCenter";
    public static string ATTACHED_BORDER_IMG_NAME = "BorderImg";
    public static string ATTACHED_IMG_NAME = "Img";

    // the actual structure of the store link is <GAME_WEBSITE_ADDRESS> + "/?a=" + <APP-ID>
    // NOTE!! -> don't change the structure of the link. Only update the <APP-ID>!!!!
    // GAME_WEBSITE_ADDRESS is already appended to the link below
    public static string ANDROID_APPID = "http://www.studio-site.example/?a";

    public static string IOS_APPID = "itms-apps://itunes.apple.com/app/id0000000000";

    /// <summary>
    /// Starts empty and is untyped, so entries are stored as object and must be cast when read.
    /// </summary>
    public static ArrayList FORCE_TOUCH_MODELS = new ArrayList();

    public static class Colors
    {
        /// <summary>
        /// The three-argument Color constructor sets alpha to 1, so those colours are as opaque as
        /// the four-argument ones given 1.
        /// </summary>
        public static Color Default = new Color(0.494f, 0.694f, 0.608f, 1);

        public static Color Fixed = new Color(0.6f, 0.6f, 0.6f);
        public static Color FixedParticles = new Color(0.211f, 0.211f, 0.203f, 1);
        public static Color FixedElements = new Color(0.161f, 0.161f, 0.157f);

        public static Color Attached = new Color(0.440f, 0.623f, 0.717f, 1);

        public static Color Warp = Color.red;
        public static Color WarpElements = Color.magenta;

        public static Color Merry = Color.red;
        public static Color MerryElements = Color.magenta;

        public static Color Mirror = new Color(1, 1, 1);

        public static Color MoveBomb = Color.white;
        public static Color MoveBombOrange = new Color(0.937f, 0.620f, 0.388f);
    }

    public static class Scenes
    {
        /// <summary>
        /// Unity loads a scene by name only if a scene with exactly that name is in the build
        /// settings.
        /// </summary>
        public const string WORLD_SELECTION = "WorldSelection";
        public const string LEVEL_CREATION = "LevelCreation";
        public const string LEVEL_SELECTION = "LevelSelection";
        public const string STORY_AND_SELECTION = "StoryAndSelection";
        public const string INTRO_MENU = "IntroMenu";
        public const string GAMEPLAY = "Gameplay";
        public const string GAMEPLAY_SPECIAL = "Gameplay_Special";
        public const string STORY = "Story";
        public const string STATS_PAGE = "StatsPage";
        public const string TUTORIALS = "Tutorials";
        public const string POST_DIALOGUE = "postDialogue";
        public const string CHEATER_PAGE = "zCheaterPage";
        public const string END_CREDITS = "EndCredits";
    }


    /// <summary>
    /// With a camera looking toward +z, smaller z is nearer: merry-go parts at -15 sit in front of
    /// normal triangles at 10, and edge particles at 40 lie furthest back.
    /// </summary>
    public static class ZIndexs
    {
        public const float MERRY_GO_Z = -15;
        public const float ATTACHED_IMG_Z = 5;
        public const float NORMAL_TRI_Z = 10;
        public const float EDGE_PARTICLE_Z = 40;

    }
}
