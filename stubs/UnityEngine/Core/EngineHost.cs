/*
 * The stand-in's own entry for whoever hosts the game in Unity's place (the example program and
 * the tests): it drives the frame loop and sets what Unity would take from the device and from
 * the project's build settings: paths, screen, input, scenes, assets and animation events.
 */
using System;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// While true, new GameObjects are assets (prefabs): not in any scene and never woken.
        /// </summary>
        public static bool makingAssets;

        /// <summary>
        /// The scenes in build order, for SceneManager.LoadScene(int).
        /// </summary>
        public static string[] buildScenes = new string[0];

        /// <summary>
        /// Raised when a script sets an Animator trigger or turns a bool on, so that the host can
        /// fire the animation events that the clip would.
        /// </summary>
        public static event Action<Animator, string> animatorTriggered;

        public static void Step(float deltaTime)
        {
            Engine.Step(deltaTime);
        }

        /// <summary>
        /// Runs frames of the given length until the given time has passed.
        /// </summary>
        public static void Wait(float seconds, float frameTime)
        {
            for (float waited = 0; waited < seconds - 1e-5f; waited += frameTime)
            {
                Engine.Step(frameTime);
            }
        }

        /// <summary>
        /// Starts over: every object destroyed, time at 0, no input, no assets, no scene, and no
        /// host listening to scene loads or animators.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
            animatorTriggered = null;
            SceneManagement.SceneManager.sceneLoadedListeners = null;
            Resources.assets.Clear();
            Input.currentTouches = new Touch[0];
            Input.mouseHeld = false;
            Input.EndFrame();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SceneManagement.SceneManager.Open("");
        }

        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetInternetReachable(bool reachable)
        {
            Application.internetReachability = reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        }

        public static void AddResource(string path, Object asset)
        {
            Resources.assets[path] = asset;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.currentTouches = touches;
        }

        public static void SetTouchPressureSupported(bool supported)
        {
            Input.pressureSupported = supported;
        }

        /// <summary>
        /// Moves the mouse and holds or releases its left button; a press or a release counts for
        /// the next frame.
        /// </summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            Input.mouseDelta = position - Input.mouse;
            Input.mouse = position;
            Input.mouseDown = held && !Input.mouseHeld;
            Input.mouseUp = !held && Input.mouseHeld;
            Input.mouseHeld = held;
        }

        /// <summary>
        /// A key pressed down for the next frame, by Unity's key name ("a", "escape", "space").
        /// </summary>
        public static void PressKey(string key)
        {
            Input.keysDown.Add(key);
        }

        internal static void RaiseAnimatorTriggered(Animator animator, string trigger)
        {
            if (animatorTriggered != null)
            {
                animatorTriggered(animator, trigger);
            }
        }
    }
}
