// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (world coordinates are screen pixels, no rotation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [SerializeField] internal Vector3 m_LocalEulerAngles;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public Transform root { get { return m_Parent is null ? this : m_Parent.root; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public virtual Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalEulerAngles; }
            set { m_LocalEulerAngles = value; }
        }

        /// <summary>
        /// This stub multiplies the scales down the chain and ignores rotation, whereas Unity's
        /// lossyScale takes rotation into account.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            get { return m_Parent is null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
        }

        /// <summary>
        /// This stub ignores localEulerAngles, so the world point is this position plus the scaled
        /// offset. Unity also rotates the point.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            return this.position + Vector3.Scale(lossyScale, position);
        }

        /// <summary>
        /// This stub gives 0 on any axis whose world scale is 0. It undoes only scale and position,
        /// whereas Unity also undoes rotation.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 d = position - this.position, s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// With worldPositionStays, this stub keeps only world position and scale. Rotation plays
        /// no part here, whereas Unity also keeps the world rotation.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent && parent is not null) return;
            Vector3 worldPosition = position, worldScale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            SceneData scene = Scenes.SceneOf(m_GameObject);
            Detach();
            if (parent is null)
            {
                if (!m_GameObject.m_IsAsset) Scenes.AddRoot(m_GameObject, scene ?? Scenes.Target);
            }
            else
            {
                m_Parent = parent;
                parent.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                if (m_Parent is not null)
                {
                    Vector3 ps = m_Parent.lossyScale;
                    m_LocalScale = new Vector3(ps.x == 0 ? m_LocalScale.x : worldScale.x / ps.x,
                        ps.y == 0 ? m_LocalScale.y : worldScale.y / ps.y, ps.z == 0 ? m_LocalScale.z : worldScale.z / ps.z);
                }
                else m_LocalScale = worldScale;
                position = worldPosition;
            }
            if (wasActive != m_GameObject.activeInHierarchy) Engine.SyncTree(m_GameObject);
        }

        // Takes the object out of its parent's children or its scene's roots.
        internal void Detach()
        {
            if (m_Parent is not null) m_Parent.m_Children.Remove(this);
            else if (m_GameObject.m_Scene != null) m_GameObject.m_Scene.roots.Remove(m_GameObject);
            m_Parent = null;
            m_GameObject.m_Scene = null;
        }

        public int GetSiblingIndex()
        {
            return m_Parent is not null ? m_Parent.m_Children.IndexOf(this) : m_GameObject.m_Scene?.roots.IndexOf(m_GameObject) ?? 0;
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent is not null) Move(m_Parent.m_Children, this, index);
            else if (m_GameObject.m_Scene != null) Move(m_GameObject.m_Scene.roots, m_GameObject, index);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        private static void Move<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(System.Math.Clamp(index, 0, list.Count), item);
        }

        // AddComponent<RectTransform>() on a plain object: the RectTransform takes this Transform's place.
        internal void ReplaceWith(RectTransform t)
        {
            GameObject go = m_GameObject;
            t.m_GameObject = go;
            go.m_Components[go.m_Components.IndexOf(this)] = t;
            go.m_Transform = t;
            t.m_Parent = m_Parent;
            if (m_Parent is not null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            foreach (Transform child in m_Children)
            {
                child.m_Parent = t;
                t.m_Children.Add(child);
            }
            m_Children.Clear();
            t.m_LocalScale = m_LocalScale;
            t.m_LocalEulerAngles = m_LocalEulerAngles;
            t.localPosition = m_LocalPosition;
            m_Destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchoredPosition;
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z); }
            set
            {
                m_AnchoredPosition = value;
                m_LocalPosition.z = value.z;
            }
        }

        // The parent's rect (min and size) in its local space; zero when the parent is not a RectTransform.
        private void ParentRect(out Vector2 min, out Vector2 size)
        {
            min = size = Vector2.zero;
            if (m_Parent is RectTransform p)
            {
                Rect r = p.rect;
                min = r.min;
                size = r.size;
            }
        }

        private Vector2 AnchorReference()
        {
            ParentRect(out Vector2 min, out Vector2 size);
            return new Vector2(min.x + size.x * Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                min.y + size.y * Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 a = AnchorReference();
                return new Vector3(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, m_LocalPosition.z);
            }
            set
            {
                Vector2 a = AnchorReference();
                m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
                m_LocalPosition.z = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                ParentRect(out Vector2 min, out Vector2 size);
                Vector2 s = new Vector2(size.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, size.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
                return new Rect(-s.x * m_Pivot.x, -s.y * m_Pivot.y, s.x, s.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }
    }
}
