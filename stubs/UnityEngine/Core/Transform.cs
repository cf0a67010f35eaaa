/*
 * Stand-in for Unity's Transform and RectTransform: position, rotation and scale relative to a
 * parent, with the world values worked out through the parent chain; children by index, by name
 * and by enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        internal Vector3 lossyScale
        {
            get { return ReferenceEquals(parentField, null) ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(parentField, null) ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = ReferenceEquals(parentField, null) ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentField, null) ? localRotationField : Quaternion.Multiply(parentField.rotation, localRotationField); }
            set
            {
                Quaternion q = Quaternion.Normalized(value);
                localRotationField = ReferenceEquals(parentField, null) ? q : Quaternion.Multiply(Quaternion.Inverse(parentField.rotation), q);
            }
        }

        internal Vector3 TransformPoint(Vector3 local)
        {
            return position + Quaternion.Rotate(rotation, Vector3.Scale(lossyScale, local));
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 scale = lossyScale;
            Vector3 p = Quaternion.Rotate(Quaternion.Inverse(rotation), world - position);
            return new Vector3(Divide(p.x, scale.x), Divide(p.y, scale.y), Divide(p.z, scale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (!ReferenceEquals(parentField, null))
            {
                parentField.children.Remove(this);
            }
            parentField = IsNull(parent) ? null : parent;
            if (!ReferenceEquals(parentField, null))
            {
                parentField.children.Add(this);
            }
            if (worldPositionStays)
            {
                Vector3 parentScale = ReferenceEquals(parentField, null) ? Vector3.one : parentField.lossyScale;
                localScaleField = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                position = worldPosition;
                rotation = worldRotation;
            }
            gameObject.RefreshActive();
        }

        internal Transform Root()
        {
            return ReferenceEquals(parentField, null) ? this : parentField.Root();
        }

        internal virtual void CopyLocal(Transform other)
        {
            localPositionField = other.localPositionField;
            localRotationField = other.localRotationField;
            localScaleField = other.localScaleField;
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + Quaternion.Rotate(q, position - point);
            rotation = Quaternion.Multiply(q, rotation);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotationField = Quaternion.Multiply(localRotationField, Quaternion.AngleAxis(angle, axis));
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// The rect is always centred, as with a middle pivot, and comes only from sizeDelta. In
        /// Unity it follows the pivot, and writing offsetMin or offsetMax changes sizeDelta and the
        /// rect, which here stay as they are.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }

        // The stand-in keeps a RectTransform as a size and the two corner offsets of Unity's
        // stretched layout; the host sets the size.
        public Vector2 sizeDelta;

        public Vector2 offsetMin;

        public Vector2 offsetMax;

        internal override void CopyLocal(Transform other)
        {
            base.CopyLocal(other);
            RectTransform rectOther = other as RectTransform;
            if (rectOther != null)
            {
                sizeDelta = rectOther.sizeDelta;
                offsetMin = rectOther.offsetMin;
                offsetMax = rectOther.offsetMax;
            }
        }
    }
}
