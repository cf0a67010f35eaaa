/*
 * Stand-in for Unity's UnityEngine.Object: the base of every engine object. An object that was
 * destroyed compares equal to null, as in Unity. Instantiate copies a whole hierarchy with its
 * components; Destroy is carried out at the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, null))
            {
                return destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            // This stub also queues a Transform, which is then only marked destroyed. Unity
            // refuses to destroy a Transform and logs an error instead.
            Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                // This stub marks the root of whatever hierarchy the object is in. Unity only
                // keeps root objects and logs a warning when given a child.
                go.transform.Root().gameObject.keptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live<T>(-1).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, position, rotation);
        }

        private static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Engine.suspendLifecycle++;
            try
            {
                copy = CopyHierarchy(source, null, copies);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(copies))
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, copies);
                    }
                }
                copy.name = source.name + "(Clone)";
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.suspendLifecycle--;
            }
            copy.RefreshActive();
            return (T)copies[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            copies[source] = copy;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    Transform t = (Transform)c;
                    if (t is RectTransform)
                    {
                        copy.AttachComponent(typeof(RectTransform), false);
                    }
                    copy.transform.CopyLocal(t);
                    copies[c] = copy.transform;
                    continue;
                }
                copies[c] = copy.AttachComponent(c.GetType(), false);
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Transform child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        // Unity copies what it serializes: public fields of the game's scripts and the state of
        // the engine's own components; references into the copied hierarchy point at the copies.
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies)
        {
            if (source is Behaviour)
            {
                ((Behaviour)copy).enabledField = ((Behaviour)source).enabledField;
            }
            if (source is Transform)
            {
                return;
            }
            for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For game scripts, this copies every public field that is not readonly or
                    // NonSerialized. It ignores [SerializeField] on private fields, which Unity
                    // does copy. Values that are not engine objects, arrays or List<> are shared
                    // with the source, not copied. Unity deep-copies serializable classes and
                    // leaves unserialized types such as Dictionary to the clone's own
                    // initializers.
                    if (f.IsNotSerialized || (!engineType && (!f.IsPublic || f.IsInitOnly)))
                    {
                        continue;
                    }
                    f.SetValue(copy, CopyValue(f.GetValue(source), copies));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return copies.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), copies), i);
                }
                return newArray;
            }
            if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, copies));
                }
                return list;
            }
            return value;
        }
    }
}
