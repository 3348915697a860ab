// Stand-in for UnityEngine.Transform and RectTransform: local position, rotation and scale, with
// world values through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            // Read-only here; Unity's parent can also be set.
            get { return _parent; }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;

            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);

            if (worldPositionStays)
            {
                // Keeps world position and rotation but not world scale, which Unity also keeps by
                // adjusting localScale.
                SetPositionAndRotation(worldPosition, worldRotation);
            }
            Host.ActivationChanged(gameObject, wasActive);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(target.position - position, worldUp);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, position);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 inParent = _parent == null ? position : _parent.InverseTransformPoint(position);
            Vector3 local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(_children).GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // Same as localPosition here, not measured from anchors and pivot as in Unity.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
