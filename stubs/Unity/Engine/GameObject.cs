// Stand-in for UnityEngine's GameObject (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // m_Components[0] is always the Transform (or RectTransform).
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_ActiveInHierarchy;
        // A prefab asset (from Resources.Load): not part of any scene.
        internal bool m_IsAsset;
        // Placeholder prefab content: Find creates missing children, GetComponent adds missing components.
        internal bool m_Placeholder;
        // A placeholder prefab shipped with no children (an empty <path>.prefab, as a hair mesh): Find makes none.
        internal bool m_NoChildren;
        internal bool m_DontDestroyOnLoad;
        internal bool m_DestroyQueued;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool rectTransform, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            Transform tf = rectTransform ? new RectTransform() : new Transform();
            tf.m_GameObject = this;
            m_Transform = tf;
            m_Components.Add(tf);
            m_ActiveInHierarchy = !asset;
            ObjectLifecycle.Register(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Transform parent = m_Transform.m_Parent;
            bool parentActive = parent == null ? !m_IsAsset : parent.gameObject.m_ActiveInHierarchy;
            ObjectLifecycle.RefreshActive(this, parentActive);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && m_Placeholder && ObjectLifecycle.CanAutoAdd(type))
            {
                c = AddComponent(type);
                c.OnPlaceholderAdd();
            }
            return c;
        }

        // A missing component is added on this placeholder, or else on the first placeholder below
        // (a placeholder model under an object made in code stands for a prefab that has it).
        public T GetComponentInChildren<T>()
        {
            Component c = FindComponentInChildren(m_Transform, typeof(T));
            GameObject owner = m_Placeholder ? this : PlaceholderInChildren(m_Transform);
            if (c == null && owner != null && ObjectLifecycle.CanAutoAdd(typeof(T)))
            {
                c = owner.AddComponent(typeof(T));
                c.OnPlaceholderAdd();
            }
            return (T)(object)c;
        }

        private static GameObject PlaceholderInChildren(Transform tf)
        {
            for (int i = 0; i < tf.m_Children.Count; i++)
            {
                GameObject child = tf.m_Children[i].gameObject;
                GameObject found = child.m_Placeholder ? child : PlaceholderInChildren(child.m_Transform);
                if (found != null && found.m_ActiveInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        // Only the components that are there: never adds, even on a placeholder (as in Unity).
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectComponentsInChildren(m_Transform, typeof(T), includeInactive, found);
            return found.ToArray();
        }

        private static void CollectComponentsInChildren<T>(Transform tf, Type type, bool includeInactive, List<T> found)
        {
            GameObject go = tf.gameObject;
            if (!includeInactive && !go.m_ActiveInHierarchy && !go.m_IsAsset)
            {
                return;
            }
            for (int i = 0; i < go.m_Components.Count; i++)
            {
                Component c = go.m_Components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    found.Add((T)(object)c);
                }
            }
            for (int i = 0; i < tf.m_Children.Count; i++)
            {
                CollectComponentsInChildren(tf.m_Children[i], type, includeInactive, found);
            }
        }

        // Never adds, even on a placeholder (the host example reads the screens through it).
        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)FindComponent(typeof(T));
            return component != null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Scenes are not loaded from assets here, so a scene object the code looks up by name is a
        // blank placeholder made on first use, as a missing prefab is; an instance ("...(Clone)") is
        // never scene content.
        public static GameObject Find(string name)
        {
            GameObject go = ObjectLifecycle.FindInScene(name);
            if (go == null && !name.EndsWith("(Clone)"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                go = new GameObject(slash < 0 ? path : path.Substring(0, slash));
                go.m_Placeholder = true;
                if (slash >= 0)
                {
                    go = go.m_Transform.Find(path.Substring(slash + 1)).gameObject;
                }
            }
            return go;
        }

        internal Component FindComponent(Type type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        private static Component FindComponentInChildren(Transform tf, Type type)
        {
            if (!tf.gameObject.m_ActiveInHierarchy && !tf.gameObject.m_IsAsset)
            {
                return null;
            }
            Component c = tf.gameObject.FindComponent(type);
            if (c != null)
            {
                return c;
            }
            for (int i = 0; i < tf.m_Children.Count; i++)
            {
                c = FindComponentInChildren(tf.m_Children[i], type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // A GameObject has exactly one Transform; asking for a RectTransform upgrades it.
                if (type == typeof(RectTransform))
                {
                    return EnsureRectTransform();
                }
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            if (c.RequiresRectTransform)
            {
                EnsureRectTransform();
            }
            m_Components.Add(c);
            ObjectLifecycle.OnComponentAdded(c);
            return c;
        }

        // Replaces a plain Transform by a RectTransform in place (as Unity does when a UI component is added).
        internal RectTransform EnsureRectTransform()
        {
            RectTransform rt = m_Transform as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            Transform old = m_Transform;
            rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            for (int i = 0; i < rt.m_Children.Count; i++)
            {
                rt.m_Children[i].m_Parent = rt;
            }
            if (rt.m_Parent != null)
            {
                int index = rt.m_Parent.m_Children.IndexOf(old);
                rt.m_Parent.m_Children[index] = rt;
            }
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.localPosition = old.localPosition;
            m_Transform = rt;
            m_Components[0] = rt;
            old.m_Destroyed = true;
            return rt;
        }
    }
}
