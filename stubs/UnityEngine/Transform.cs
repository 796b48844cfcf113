// Stand-in for the Unity engine (not Unity itself): Transform and RectTransform. Positions ignore rotation,
// which the game uses only to turn sprites.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parent_;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalEulerAngles;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        internal void TakeOver(Transform old)
        {
            parent_ = old.parent_;
            children = old.children;
            m_LocalPosition = old.m_LocalPosition;
            m_LocalEulerAngles = old.m_LocalEulerAngles;
            m_LocalScale = old.m_LocalScale;
            if (parent_ != null) parent_.children[parent_.children.IndexOf(old)] = this;
            foreach (Transform child in children) child.parent_ = this;
        }

        public Transform parent { get { return parent_; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>
        /// Matches the names of direct children only, unlike Unity, whose Find also takes a path
        /// such as a/b down the hierarchy.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform child in children) if (child.name == n) return child;
            return null;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Moves this object under p as its last child, waking or putting to sleep what changes activity.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.parent_) if (t == this) return;
            Vector3 worldPosition = position, worldScale = lossyScale, worldEuler = eulerAngles;
            bool wasActive = go.activeInHierarchy;
            if (parent_ != null) parent_.children.Remove(this); else Engine.roots.Remove(go);
            parent_ = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = worldPosition;
                Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
                eulerAngles = worldEuler;
            }
            bool active = go.activeInHierarchy;
            if (!wasActive && active) Engine.Activate(go);
            else if (wasActive && !active) Engine.Deactivate(go);
        }

        public int GetSiblingIndex() { return parent_ != null ? parent_.children.IndexOf(this) : Engine.roots.IndexOf(go); }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, unlike Unity, where SetSiblingIndex reorders a
            // root among the scene's roots.
            if (parent_ == null) return;
            parent_.children.Remove(this);
            parent_.children.Insert(Mathf.Clamp(index, 0, parent_.children.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 lossyScale { get { return parent_ == null ? m_LocalScale : Vector3.Scale(parent_.lossyScale, m_LocalScale); } }

        public Vector3 position
        {
            get { return parent_ == null ? m_LocalPosition : parent_.position + Vector3.Scale(parent_.lossyScale, m_LocalPosition); }
            set
            {
                if (parent_ == null) { m_LocalPosition = value; return; }
                Vector3 d = value - parent_.position, s = parent_.lossyScale;
                m_LocalPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Vector3 localEulerAngles { get { return m_LocalEulerAngles; } set { m_LocalEulerAngles = Normalize(value); } }

        public Vector3 eulerAngles
        {
            get { return parent_ == null ? m_LocalEulerAngles : Normalize(parent_.eulerAngles + m_LocalEulerAngles); }
            set { localEulerAngles = parent_ == null ? value : value - parent_.eulerAngles; }
        }

        public Quaternion localRotation { get { return new Quaternion { eulerAngles = localEulerAngles }; } set { localEulerAngles = value.eulerAngles; } }

        public void Rotate(Vector3 axis, float angle) { localEulerAngles = m_LocalEulerAngles + axis * angle; }

        static Vector3 Normalize(Vector3 e) { return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        /// <summary>Taken as the local position: anchors are read for the size only.</summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        /// <summary>The size is the parent's size between the anchors plus sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                var parentRect = parent_ as RectTransform;
                Vector2 parentSize = parentRect != null ? parentRect.rect.size : Vector2.zero;
                Vector2 size = Vector2.Scale(parentSize, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            Vector3 p = position, s = lossyScale;
            corners[0] = p + new Vector3(r.xMin * s.x, r.yMin * s.y);
            corners[1] = p + new Vector3(r.xMin * s.x, r.yMax * s.y);
            corners[2] = p + new Vector3(r.xMax * s.x, r.yMax * s.y);
            corners[3] = p + new Vector3(r.xMax * s.x, r.yMin * s.y);
        }
    }
}
