/*
 * Stand-ins for Unity's SceneManager, Scene, Resources, TextAsset and UnityEvent. Scenes are not
 * files here: loading one destroys what the last scene held (all but DontDestroyOnLoad objects)
 * and raises sceneLoaded, on which the host builds the new scene's objects.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly string[] textExtensions = { ".txt", ".bytes" };

        public static Object Load(string path)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset))
            {
                return asset;
            }
            foreach (string extension in textExtensions)
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + extension);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllBytes(file));
                }
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal string sceneName;

        public string name
        {
            get { return sceneName; }
        }
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { sceneName = "" };

        internal static UnityAction<Scene, LoadSceneMode> sceneLoadedListeners;

        // Raised once a scene is loaded; the host builds the scene's objects here.
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded
        {
            add { sceneLoadedListeners += value; }
            remove { sceneLoadedListeners -= value; }
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(EngineHost.buildScenes[sceneBuildIndex]);
        }

        internal static void Open(string sceneName)
        {
            active = new Scene { sceneName = sceneName };
            if (sceneLoadedListeners != null)
            {
                sceneLoadedListeners(active, LoadSceneMode.Single);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        // Calls every listener, as a press of the button that holds the event does.
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
