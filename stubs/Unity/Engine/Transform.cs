// Stand-in for UnityEngine's Transform (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        /// <summary>
        /// Unlike Unity, where Find only returns an existing child or null, a missing step below a
        /// placeholder object not flagged m_NoChildren is created here as a new placeholder child,
        /// so a lookup into a placeholder prefab succeeds. The new child is a RectTransform if its
        /// parent is one, and it inherits the parent's asset flag.
        /// </summary>
        public Transform Find(string n)
        {
            Transform current = this;
            string[] parts = n.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length == 0)
                {
                    continue;
                }
                Transform next = current.FindDirectChild(parts[i]);
                if (next == null)
                {
                    // A "(Clone)" is made only by Instantiate: no prefab holds one, placeholder or not.
                    if (!current.gameObject.m_Placeholder || current.gameObject.m_NoChildren || parts[i].EndsWith("(Clone)"))
                    {
                        return null;
                    }
                    next = current.CreatePlaceholderChild(parts[i]);
                }
                current = next;
            }
            return current;
        }

        internal Transform FindDirectChild(string childName)
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                Transform c = m_Children[i];
                if (!c.m_Destroyed && c.gameObject.name == childName)
                {
                    return c;
                }
            }
            return null;
        }

        private Transform CreatePlaceholderChild(string childName)
        {
            GameObject go = new GameObject(childName, this is RectTransform, gameObject.m_IsAsset);
            go.m_Placeholder = true;
            go.transform.SetParent(this, false);
            return go.transform;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            for (Transform t = p; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant " + p.name);
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            GameObject go = gameObject;
            if (p != null && !p.gameObject.m_IsAsset && go.m_IsAsset)
            {
                ObjectLifecycle.MarkSceneObject(this);
            }
            bool parentActive = p == null ? !go.m_IsAsset : p.gameObject.m_ActiveInHierarchy;
            ObjectLifecycle.RefreshActive(go, parentActive);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            if (m_Parent != null)
            {
                SetSiblingIndex(m_Parent.m_Children.Count - 1);
            }
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps no sibling order in this stub, so setting its index does
            // nothing and GetSiblingIndex gives 0 for it. Unity instead orders root objects within
            // their scene.
            if (m_Parent == null)
            {
                return;
            }
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > list.Count)
            {
                index = list.Count;
            }
            list.Insert(index, this);
        }

        public int GetSiblingIndex()
        {
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        // RectTransform derives its local position from its anchored position.
        internal virtual Vector3 GetLocalPosition()
        {
            return m_LocalPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            m_LocalPosition = value;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// This stub has only a setter, while Unity's localEulerAngles can also be read.
        /// </summary>
        public Vector3 localEulerAngles
        {
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPointInternal(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPointInternal(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (m_Parent == null)
                {
                    return m_LocalScale;
                }
                Vector3 ps = m_Parent.lossyScale;
                return new Vector3(ps.x * m_LocalScale.x, ps.y * m_LocalScale.y, ps.z * m_LocalScale.z);
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-10f)
            {
                return;
            }
            rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        // Local point of this transform to world space.
        internal Vector3 TransformPointInternal(Vector3 p)
        {
            Vector3 q = m_LocalRotation * new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z) + localPosition;
            return m_Parent == null ? q : m_Parent.TransformPointInternal(q);
        }

        internal Vector3 InverseTransformPointInternal(Vector3 w)
        {
            Vector3 q = m_Parent == null ? w : m_Parent.InverseTransformPointInternal(w);
            Vector3 r = Quaternion.Inverse(m_LocalRotation) * (q - localPosition);
            return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
        }
    }
}
