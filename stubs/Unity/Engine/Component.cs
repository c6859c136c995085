// Stand-in for UnityEngine's Component (Unity engine, not available here).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_DestroyQueued;
        internal bool m_Awoken;
        internal bool m_Started;
        // True while OnEnable has run and OnDisable has not.
        internal bool m_EnabledNotified;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.m_Transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        // ---- Hooks for the stand-in's own components (not Unity API) ----

        // Behaviour overrides this with its enabled flag.
        internal virtual bool IsEnabledForMessages
        {
            get { return true; }
        }

        // UI components return true: adding them turns the object's Transform into a RectTransform.
        protected internal virtual bool RequiresRectTransform
        {
            get { return false; }
        }

        // Lifecycle notifications, called like Unity's messages: Awake once when the component is
        // added to (or its object first becomes) active in hierarchy, OnEnable/OnDisable when it
        // becomes / stops being active and enabled, Start before its first Update, Update and
        // LateUpdate each frame (only for types that override them), OnDestroy when destroyed.
        protected internal virtual void Awake()
        {
        }

        protected internal virtual void OnEnable()
        {
        }

        protected internal virtual void OnDisable()
        {
        }

        protected internal virtual void Start()
        {
        }

        protected internal virtual void Update()
        {
        }

        protected internal virtual void LateUpdate()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        // Called when a placeholder object adds this component because GetComponent asked for it.
        internal virtual void OnPlaceholderAdd()
        {
        }

        // Instantiate support: the clone starts as a memberwise copy of this component, with its
        // gameObject set to the cloned object, every field holding a UnityEngine.Object that belongs
        // to the cloned hierarchy pointed at its copy, every UnityEvent field replaced by a new empty
        // event of the same type (listeners added at run time are not copied, as in Unity) and every
        // List<> field replaced by a new list with the same (remapped) items. Override to copy
        // anything else that must not be shared; `remap` maps an object of the original hierarchy to
        // its copy (other objects are returned unchanged).
        protected internal virtual void CopyTo(Component clone, Func<Object, Object> remap)
        {
        }
    }
}
