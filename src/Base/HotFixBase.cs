using System.Collections;
using UnityEngine;

namespace Lannono.Base
{
    /// <summary>
    /// A script-side component bound to a GameObject. It is not a Unity component: a HotFixBaseMgr
    /// (or its owner) calls the lifecycle methods, and InitGameObject runs Awake.
    /// </summary>
    public class HotFixBase
    {
        public GameObject gameObject { get; private set; }

        /// <summary>
        /// The bound object's transform, still returned after the object is destroyed.
        /// </summary>
        public Transform transform
        {
            get
            {
                return (object)gameObject != null ? gameObject.transform : null;
            }
        }

        public string name
        {
            get
            {
                return gameObject.name;
            }
        }

        /// <summary>
        /// The host's timer heap, ticked every frame.
        /// </summary>
        public TimerHeap TimerHeap
        {
            get
            {
                return CSHotFixMain.Instance.TimerHeap;
            }
        }

        /// <summary>
        /// False when no object is bound, the object is destroyed, or it is inactive in the
        /// hierarchy.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return gameObject != null && gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Binds the object and runs Awake.
        /// </summary>
        public void InitGameObject(GameObject go)
        {
            gameObject = go;
            Awake();
        }

        /// <summary>
        /// Shows or hides the object; OnEnable or OnDisable runs when the state changes.
        /// </summary>
        public void SetActive(bool active)
        {
            if (gameObject.activeSelf == active)
            {
                return;
            }
            gameObject.SetActive(active);
            if (active)
            {
                OnEnable();
            }
            else
            {
                OnDisable();
            }
        }

        /// <summary>
        /// Runs at once when a manager queues this component for destruction; OnDestroy follows in
        /// the manager's next FixedUpdate.
        /// </summary>
        public virtual void Destroying()
        {
        }

        public virtual void Awake()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void LateUpdate()
        {
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Destroys the bound object.
        /// </summary>
        public virtual void Destroy()
        {
            if (gameObject != null)
            {
                Object.Destroy(gameObject);
            }
        }

        // Unity's object calls, so subclasses can use them as a MonoBehaviour would.
        public void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }

        public void DestroyImmediate(Object obj)
        {
            Object.DestroyImmediate(obj);
        }

        public void DontDestroyOnLoad(Object obj)
        {
            Object.DontDestroyOnLoad(obj);
        }

        public Object Instantiate(Object original)
        {
            return Object.Instantiate(original);
        }

        /// <summary>
        /// Runs on the host's CSHotFixMain, so it does not stop when this object is hidden.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return CSHotFixMain.Instance.StartCoroutine(routine);
        }
    }
}
