// Stand-in for the Unity engine (not the real thing): Transform (parents' rotation is ignored for positions).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        [System.NonSerialized] internal Transform parentTransform;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();

        protected Transform()
        {
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(localPosition, parentTransform.lossyScale);
            set => localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        static Vector3 Divide(Vector3 v, Vector3 s) => new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, parentTransform))
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
                position = pos;
                rotation = rot;
            }
            Engine.ActivityChanged(gameObject, was);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place, unlike Unity, which reorders root objects within
            // the scene.
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(System.Math.Clamp(index, 0, parentTransform.children.Count), this);
            }
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }
}
