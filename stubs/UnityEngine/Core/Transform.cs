// Stands in for Unity: Transform, the parent/child hierarchy and positions in it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform parentValue;
        private readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;
        // The angles last set, given back as Unity gives back what the inspector set.
        private Vector3? localEulerHint = Vector3.zero;

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (var part in n.Split('/'))
            {
                current = current.children.Find(c => c.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            string scene = root.gameObject.sceneName;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (p == null)
                gameObject.sceneName = scene;
            if (worldPositionStays)
            {
                rotation = worldRotation;
                Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
                localScaleValue = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
                position = worldPosition;
            }
            Engine.Refresh(gameObject);
        }

        internal void Detach()
        {
            parentValue?.children.Remove(this);
            parentValue = null;
        }

        // A RectTransform added to the object takes this Transform's place.
        internal void MoveTo(Transform replacement)
        {
            replacement.Attach(gameObject);
            replacement.parentValue = parentValue;
            if (parentValue != null)
                parentValue.children[parentValue.children.IndexOf(this)] = replacement;
            replacement.children.AddRange(children);
            foreach (var child in children)
                child.parentValue = replacement;
            replacement.localPositionValue = localPositionValue;
            replacement.localRotationValue = localRotationValue;
            replacement.localScaleValue = localScaleValue;
            replacement.localEulerHint = localEulerHint;
            Engine.Register(replacement);
        }

        public Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Quaternion localRotation
        {
            get => localRotationValue;
            set
            {
                localRotationValue = value;
                localEulerHint = null;
            }
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Vector3 localEulerAngles
        {
            get => localEulerHint ?? localRotationValue.eulerAngles;
            set
            {
                localRotationValue = Quaternion.Euler(value);
                localEulerHint = new Vector3(Repeat360(value.x), Repeat360(value.y), Repeat360(value.z));
            }
        }

        private static float Repeat360(float angle) => angle - Mathf.Floor(angle / 360f) * 360f;

        public Vector3 lossyScale
        {
            // Multiplies local scales down the parent chain component by component and ignores
            // rotation, whereas Unity reads lossyScale from the world matrix, so the two differ
            // once a rotated parent has non-uniform scale.
            get
            {
                Vector3 p = parentValue != null ? parentValue.lossyScale : Vector3.one;
                return new Vector3(p.x * localScaleValue.x, p.y * localScaleValue.y, p.z * localScaleValue.z);
            }
        }

        public Quaternion rotation
        {
            get => parentValue != null ? parentValue.rotation * localRotationValue : localRotationValue;
            set => localRotation = parentValue != null ? Quaternion.Inverse(parentValue.rotation) * value : value;
        }

        private bool WorldRotationIsLocal => parentValue == null || (parentValue.WorldRotationIsLocal && parentValue.localEulerHint == Vector3.zero);

        public Vector3 eulerAngles
        {
            // While every ancestor's angles are zero, as set, this hands back this Transform's own
            // local angles, as last set. An ancestor rotated through localRotation breaks that
            // condition, since its hint is then null. Unity converts the world rotation instead,
            // which can give an equal rotation written as a different triple.
            get => WorldRotationIsLocal ? localEulerAngles : rotation.eulerAngles;
            set
            {
                if (WorldRotationIsLocal)
                    localEulerAngles = value;
                else
                    rotation = Quaternion.Euler(value);
            }
        }

        public Vector3 position
        {
            get => parentValue != null ? parentValue.TransformPoint(localPositionValue) : localPositionValue;
            set => localPositionValue = parentValue != null ? parentValue.InverseTransformPoint(value) : value;
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point)
        {
            // Scale, then world rotation, then position are applied, so this matches Unity only
            // while scales are uniform or no parent is rotated.
            Vector3 s = lossyScale;
            return position + rotation * new Vector3(point.x * s.x, point.y * s.y, point.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }
    }
}
