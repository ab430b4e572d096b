// Engine stand-in: Transform and RectTransform: the hierarchy, and positions as plain vectors (scale and offset;
// rotation is kept but does not turn child positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Links transforms through parentValue and each parent's children list, and derives world
    /// position, rotation and scale by walking up the parents. Unlike Unity, world positions here
    /// use only the parents' offsets and scales, never their rotation. SetParent moves the
    /// transform between lists and, when that flips activeInHierarchy, runs the object's activation
    /// or deactivation.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            // Always the identity in this stub, unlike Unity, whose matrix follows the transform's
            // position, rotation and scale.
            get { return Matrix4x4.identity; }
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentValue == null ? this : parentValue.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// Unity also rotates the point; this stub does not: a transform at (10,0,0) with scale 2
        /// maps (1,0,0) to (12,0,0) at any rotation, and InverseTransformPoint undoes only that
        /// offset and scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var scale = lossyScale;
            var offset = point - position;
            return new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform other)
        {
            for (var t = this; t != null; t = t.parentValue)
            {
                if (t == other) return true;
            }
            return false;
        }

        public int GetSiblingIndex()
        {
            return parentValue == null ? 0 : parentValue.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue) return;
            var wasActive = gameObject.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            Detach();
            AttachTo(newParent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            var isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive) gameObject.ActivateHierarchy();
            else if (wasActive && !isActive) gameObject.DeactivateHierarchy();
        }

        internal void AttachTo(Transform newParent)
        {
            if (newParent == null) return;
            parentValue = newParent;
            newParent.children.Add(this);
        }

        internal void Detach()
        {
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = null;
        }

        internal virtual void CopyStateTo(Transform target)
        {
            target.localPositionValue = localPositionValue;
            target.localRotationValue = localRotationValue;
            target.localScaleValue = localScaleValue;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                var offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyStateTo(Transform target)
        {
            base.CopyStateTo(target);
            if (!(target is RectTransform rect)) return;
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.pivot = pivot;
            rect.sizeDelta = sizeDelta;
        }
    }
}
