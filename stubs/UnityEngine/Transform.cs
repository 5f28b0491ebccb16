// Stand-in for Unity's Transform and RectTransform: a real hierarchy with local position, z-rotation
// and scale, world position, lossyScale, sibling order, Find by path and point transforms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition = Vector3.zero;
        /// <summary>
        /// Only the z angle enters TransformPoint, InverseTransformPoint and the world angle in
        /// this stub; x and y are stored but never rotate anything, unlike Unity's full 3D
        /// rotation.
        /// </summary>
        [SerializeField] private Vector3 m_LocalEuler = Vector3.zero;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalEuler;
            set => m_LocalEuler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            // The x and y returned here are the local angles, not world ones as in Unity.
            get => new Vector3(m_LocalEuler.x, m_LocalEuler.y, Wrap(WorldAngle()));
            set => localEulerAngles = new Vector3(value.x, value.y, value.z - (m_Parent == null ? 0f : m_Parent.WorldAngle()));
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = m_LocalScale;
                for (var t = m_Parent; t != null; t = t.m_Parent)
                    s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
                return s;
            }
        }

        private float WorldAngle()
        {
            float z = 0f;
            for (var t = this; t != null; t = t.m_Parent) z += t.m_LocalEuler.z;
            return z;
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }

        // One step from this transform's local space into its parent's.
        private Vector3 ToParent(Vector3 p)
        {
            var s = new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            double a = m_LocalEuler.z * Math.PI / 180.0;
            float c = (float)Math.Cos(a), n = (float)Math.Sin(a);
            return new Vector3(s.x * c - s.y * n, s.x * n + s.y * c, s.z) + m_LocalPosition;
        }

        private Vector3 FromParent(Vector3 p)
        {
            p = p - m_LocalPosition;
            double a = -m_LocalEuler.z * Math.PI / 180.0;
            float c = (float)Math.Cos(a), n = (float)Math.Sin(a);
            var r = new Vector3(p.x * c - p.y * n, p.x * n + p.y * c, p.z);
            return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformPoint(Vector3 position)
        {
            for (var t = this; t != null; t = t.m_Parent) position = t.ToParent(position);
            return position;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var chain = new List<Transform>();
            for (var t = this; t != null; t = t.m_Parent) chain.Add(t);
            for (int i = chain.Count - 1; i >= 0; i--) position = chain[i].FromParent(position);
            return position;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPos = position, worldScale = lossyScale;
            float worldAngle = WorldAngle();
            var siblings = m_Parent != null ? m_Parent.m_Children : null;
            siblings?.Remove(this);
            if (m_Parent == null) Engine.RemoveRoot(gameObject);
            var before = Engine.ActiveStates(gameObject);
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                m_LocalEuler.z = Wrap(worldAngle - (parent == null ? 0f : parent.WorldAngle()));
                position = worldPos;
            }
            Engine.ApplyActivation(before);
        }

        internal List<Transform> Siblings => m_Parent != null ? m_Parent.m_Children : Engine.Roots;

        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling()
        {
            var list = Siblings;
            list.Remove(this);
            list.Add(this);
        }

        // A direct child by name, or a path "a/b/c" below this transform.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var child in t.m_Children)
                    if (child.name == part && !child.gameObject.m_Destroyed) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        // Unity gives a new UI object a 100 x 100 rectangle around a centred pivot.
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_OffsetMin;
        [SerializeField] private Vector2 m_OffsetMax;

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set => m_Pivot = value;
        }

        /// <summary>
        /// Stored apart from sizeDelta in this stub; in Unity, setting offsetMin moves the
        /// rectangle's lower-left edges and so changes sizeDelta and the anchored position.
        /// </summary>
        public Vector2 offsetMin
        {
            get => m_OffsetMin;
            set => m_OffsetMin = value;
        }

        /// <summary>
        /// Likewise independent here, whereas Unity derives offsetMax from the anchors, sizeDelta
        /// and pivot.
        /// </summary>
        public Vector2 offsetMax
        {
            get => m_OffsetMax;
            set => m_OffsetMax = value;
        }

        public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);

        /// <summary>
        /// Empty in this stub; Unity recomputes the rectangle from its anchors and parent here.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
