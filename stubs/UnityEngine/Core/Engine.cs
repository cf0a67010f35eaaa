/*
 * The stand-in's frame loop, in place of Unity's player loop: keeps the live objects, wakes and
 * disables scripts, and for each frame runs Start, FixedUpdate with the 2D triggers, Update,
 * coroutines and Invoke calls, then the destroys and a scene load asked for during the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float fixedDeltaTime = 0.02f;
        internal static int suspendLifecycle;
        internal static int frame;
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static string pendingScene;
        private static List<GameObject> live = new List<GameObject>();
        private static List<Object> destroyQueue = new List<Object>();
        private static float fixedTime;
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal sealed class PendingInvoke
        {
            internal MonoBehaviour target;
            internal string method;
            internal float time;

            internal PendingInvoke(MonoBehaviour target, string method, float time)
            {
                this.target = target;
                this.method = method;
                this.time = time;
            }
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
            {
                live.Add(go);
            }
        }

        internal static GameObject[] LiveObjects()
        {
            return live.ToArray();
        }

        // The components of type T on the live, active objects whose layer is in the mask.
        internal static List<T> Live<T>(int layerMask) where T : class
        {
            List<T> found = new List<T>();
            foreach (GameObject go in live.ToArray())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is T && !c.destroyed)
                    {
                        found.Add(c as T);
                    }
                }
            }
            return found;
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledField && !mb.onEnableSent && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.onEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (ReferenceEquals(mb, null))
            {
                return;
            }
            if (!mb.gameObject.activeInHierarchy)
            {
                foreach (Coroutine coroutine in coroutines)
                {
                    if (ReferenceEquals(coroutine.owner, mb))
                    {
                        coroutine.done = true;
                    }
                }
            }
            if (mb.onEnableSent)
            {
                mb.onEnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        // Calls a message method by name, whatever its access, as Unity does; an exception is
        // logged and the frame goes on.
        internal static object Send(MonoBehaviour target, string name, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Debug.Write(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyNow(c);
                }
                if (!ReferenceEquals(go.transform.parentField, null))
                {
                    go.transform.parentField.children.Remove(go.transform);
                }
                live.Remove(go);
                go.destroyed = true;
                return;
            }
            Component component = (Component)obj;
            Sleep(component);
            MonoBehaviour mb = component as MonoBehaviour;
            if (!ReferenceEquals(mb, null) && mb.awoken)
            {
                Send(mb, "OnDestroy");
            }
            if (!(component is Transform))
            {
                component.gameObject.components.Remove(component);
            }
            component.destroyed = true;
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledField && mb.gameObject.activeInHierarchy;
        }

        internal static void Step(float deltaTime)
        {
            frame++;
            Time.time += deltaTime;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour mb in Live<MonoBehaviour>(-1))
            {
                if (Runs(mb) && mb.awoken && !mb.started)
                {
                    mb.started = true;
                    IEnumerator routine = Send(mb, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            fixedTime += deltaTime;
            // Every whole 0.02 s step owed is run here, with no cap. Unity limits this catch-up by
            // Time.maximumDeltaTime, so after one long frame this stub can send more FixedUpdate
            // calls than Unity would.
            while (fixedTime >= fixedDeltaTime)
            {
                fixedTime -= fixedDeltaTime;
                Time.deltaTime = fixedDeltaTime;
                foreach (MonoBehaviour mb in Live<MonoBehaviour>(-1))
                {
                    if (Runs(mb) && mb.started)
                    {
                        Send(mb, "FixedUpdate");
                    }
                }
                Physics2D.FixedStep();
                Time.deltaTime = deltaTime;
            }
            foreach (MonoBehaviour mb in Live<MonoBehaviour>(-1))
            {
                if (Runs(mb) && mb.started)
                {
                    Send(mb, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                // a coroutine stops with the script that runs it
                if (coroutine.owner == null)
                {
                    coroutine.done = true;
                }
                else if (!coroutine.done && coroutine.Ready())
                {
                    coroutine.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (Time.time + 1e-5f >= invoke.time)
                {
                    invokes.Remove(invoke);
                    if (!invoke.target.destroyed)
                    {
                        Send(invoke.target, invoke.method);
                    }
                }
            }
            Input.EndFrame();
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in live.ToArray())
                {
                    if (ReferenceEquals(go.transform.parentField, null) && !go.keptOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
                SceneManagement.SceneManager.Open(scene);
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in live.ToArray())
            {
                if (ReferenceEquals(go.transform.parentField, null))
                {
                    DestroyNow(go);
                }
            }
            live.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingScene = null;
            frame = 0;
            fixedTime = 0;
            Time.time = 0;
            Time.deltaTime = 0;
        }
    }
}
