/*
 * Stand-ins for Unity's Component, Behaviour and MonoBehaviour: what every part of a GameObject
 * shares, the enabled switch, and the script base with coroutines and Invoke, which the stand-in's
 * frame loop (Engine) runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        internal override string GetName()
        {
            return owner.name;
        }

        internal override void SetName(string value)
        {
            owner.name = value;
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>().ToArray();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (!ReferenceEquals(owner, null) && owner.activeInHierarchy && Engine.suspendLifecycle == 0)
                {
                    if (value)
                    {
                        Engine.Wake(this);
                    }
                    else
                    {
                        Engine.Sleep(this);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke(this, methodName, Time.time + time));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// A running coroutine: a stack of iterators, the innermost running, and what it waits for.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal bool done;
        private Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private float resumeTime;
        private Coroutine waitingFor;
        internal int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal bool Ready()
        {
            if (waitingFor != null && !waitingFor.done)
            {
                return false;
            }
            return Time.time + 1e-5f >= resumeTime && lastFrame != Engine.frame;
        }

        internal void Advance()
        {
            lastFrame = Engine.frame;
            waitingFor = null;
            resumeTime = 0;
            while (routines.Count > 0)
            {
                IEnumerator current = routines.Peek();
                bool more;
                try
                {
                    more = current.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    routines.Clear();
                    break;
                }
                if (!more)
                {
                    routines.Pop();
                    continue;
                }
                object yielded = current.Current;
                if (yielded is IEnumerator)
                {
                    routines.Push((IEnumerator)yielded);
                    continue;
                }
                if (yielded is Coroutine)
                {
                    waitingFor = (Coroutine)yielded;
                    if (waitingFor.done)
                    {
                        continue;
                    }
                    return;
                }
                if (yielded is WaitForSeconds)
                {
                    resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
                }
                // Any other yielded value, null included, only waits for a later frame here,
                // whereas Unity gives instructions such as WaitForEndOfFrame their own timing.
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
