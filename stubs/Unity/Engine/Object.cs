// Stand-in for UnityEngine's Object (Unity engine, not available here).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";

        // Set once the object is destroyed: from then on it compares equal to null.
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? ""; }
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return x.m_Destroyed;
            }
            if (xNull)
            {
                return y.m_Destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_Destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Destroyed at the end of the current frame (PlayerLoop.RunFrame).
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            ObjectLifecycle.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            // Unity refuses to destroy an asset unless allowDestroyingAssets is passed as true;
            // this stub has no such check and destroys prefab assets too.
            ObjectLifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go == null)
            {
                return;
            }
            // Only a root object can survive a scene load (a child goes with its root).
            if (go.transform.parent != null)
            {
                // The warning goes to the standard error stream here, not to Unity's console log
                // as in Unity.
                Console.Error.WriteLine("Warning: DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return ObjectLifecycle.Clone(original, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectLifecycle.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectLifecycle.Clone(original, parent);
        }

        // Copy used for assets (materials, sprites ...) that are instantiated on their own.
        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }
    }
}
