/*
 * Stand-in for Unity's GameObject: a named, tagged object on a layer that holds components and a
 * Transform. Activating it wakes its scripts (Awake, OnEnable) as Unity does; deactivating it
 * disables them. AddComponent is how the host builds its scenes and prefabs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool isAsset;
        internal bool wasActive;
        private bool _activeSelf = true;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            isAsset = EngineHost.makingAssets;
            _transform = (Transform)AttachComponent(typeof(Transform), false);
            Engine.Register(this);
            wasActive = activeInHierarchy && Engine.suspendLifecycle == 0;
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// This is a plain field here and takes any number. Unity accepts only layers 0 to 31 and
        /// reports an error for others. Past 31, the shift in Engine.Live wraps around in C#.
        /// </summary>
        public int layer;

        /// <summary>
        /// This is a plain field here and takes any string. Unity's tag setter throws for a tag
        /// that the project does not define.
        /// </summary>
        public string tag;

        public bool activeSelf
        {
            get { return _activeSelf; }
            internal set { _activeSelf = value; }
        }

        internal bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || isAsset || destroyed)
                {
                    return false;
                }
                Transform parent = ReferenceEquals(_transform, null) ? null : _transform.parentField;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            _activeSelf = value;
            RefreshActive();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            List<T> found = GetComponentsInChildren<T>();
            return found.Count > 0 ? found[0] : default(T);
        }

        internal List<T> GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (!activeInHierarchy && !isAsset)
            {
                return found;
            }
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in _transform.children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                // Only the exact name matches here. Unity also reads a name with '/' in it as a
                // path down the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                // A tag that is not defined simply gives an empty array in this stub, unlike
                // Unity, which throws.
                if (go.tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        // The stand-in's entry for the host: what Unity's scenes and prefabs would hold.
        public T AddComponent<T>() where T : Component
        {
            return (T)AttachComponent(typeof(T), true);
        }

        internal Component AttachComponent(Type type, bool addRequired)
        {
            if (addRequired)
            {
                foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    if (GetComponentOfType(required.type) == null)
                    {
                        AttachComponent(required.type, true);
                    }
                }
            }
            Component c;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            else
            {
                // Unity makes a script that declares only constructors with arguments without
                // calling any of them: only the engine's own base runs.
                c = (Component)RuntimeHelpers.GetUninitializedObject(type);
                typeof(MonoBehaviour).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(c, null);
            }
            c.owner = this;
            if (c is Transform && !ReferenceEquals(_transform, null))
            {
                // A RectTransform takes the place of the plain Transform, as in Unity.
                Transform old = _transform;
                _transform = (Transform)c;
                _transform.CopyLocal(old);
                _transform.children = old.children;
                foreach (Transform child in old.children)
                {
                    child.parentField = _transform;
                }
                _transform.parentField = old.parentField;
                if (!ReferenceEquals(old.parentField, null))
                {
                    old.parentField.children[old.parentField.children.IndexOf(old)] = _transform;
                }
                components[0] = c;
                return c;
            }
            components.Add(c);
            if (activeInHierarchy && Engine.suspendLifecycle == 0)
            {
                Engine.Wake(c);
            }
            return c;
        }

        private Component GetComponentOfType(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // Sends OnEnable/OnDisable (and Awake the first time) through this object and its children
        // wherever their active state in the hierarchy changed.
        internal void RefreshActive()
        {
            if (Engine.suspendLifecycle > 0)
            {
                return;
            }
            bool active = activeInHierarchy;
            if (active != wasActive)
            {
                wasActive = active;
                foreach (Component c in components.ToArray())
                {
                    if (active)
                    {
                        Engine.Wake(c);
                    }
                    else
                    {
                        Engine.Sleep(c);
                    }
                }
            }
            foreach (Transform child in _transform.children.ToArray())
            {
                child.gameObject.RefreshActive();
            }
        }
    }
}
