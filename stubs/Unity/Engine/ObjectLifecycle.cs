// Stand-in for the Unity engine's object bookkeeping (scene objects, destruction, cloning, messages); not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectLifecycle
    {
        // Every GameObject not yet destroyed (scene objects and prefab assets), in creation order.
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<Component> s_Updatables = new List<Component>();
        private static readonly Dictionary<Type, bool> s_UpdatableTypes = new Dictionary<Type, bool>();

        // Every existing object becomes destroyed (equal to null) without messages.
        internal static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                go.m_ActiveInHierarchy = false;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_Objects.Clear();
            s_DestroyQueue.Clear();
            s_Updatables.Clear();
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static bool CanAutoAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        // ---- messages ----

        private static void Send(Component c, Action<Component> message)
        {
            try
            {
                message(c);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c.m_GameObject.m_ActiveInHierarchy)
            {
                Activate(c);
            }
        }

        private static void Activate(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                RegisterUpdatable(c);
                Send(c, x => x.Awake());
            }
            if (!c.m_Destroyed && c.IsEnabledForMessages && !c.m_EnabledNotified && c.m_GameObject.m_ActiveInHierarchy)
            {
                c.m_EnabledNotified = true;
                Send(c, x => x.OnEnable());
            }
        }

        private static void Deactivate(Component c)
        {
            if (c.m_EnabledNotified)
            {
                c.m_EnabledNotified = false;
                Send(c, x => x.OnDisable());
            }
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b.m_GameObject == null || !b.m_GameObject.m_ActiveInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        // Recomputes activeInHierarchy of go and its subtree, sending OnEnable/OnDisable on change.
        internal static void RefreshActive(GameObject go, bool parentActive)
        {
            bool now = parentActive && go.m_ActiveSelf && !go.m_Destroyed && !go.m_IsAsset;
            if (now == go.m_ActiveInHierarchy)
            {
                return;
            }
            go.m_ActiveInHierarchy = now;
            Component[] comps = go.m_Components.ToArray();
            for (int i = 1; i < comps.Length; i++)
            {
                if (comps[i].m_Destroyed)
                {
                    continue;
                }
                if (now)
                {
                    Activate(comps[i]);
                }
                else
                {
                    Deactivate(comps[i]);
                }
            }
            Transform[] children = go.m_Transform.m_Children.ToArray();
            for (int i = 0; i < children.Length; i++)
            {
                RefreshActive(children[i].gameObject, go.m_ActiveInHierarchy);
            }
        }

        private static void RegisterUpdatable(Component c)
        {
            Type t = c.GetType();
            bool wants;
            if (!s_UpdatableTypes.TryGetValue(t, out wants))
            {
                wants = false;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only parameterless Start, Update or LateUpdate methods that override
                    // Component's virtual ones count here. Unity also calls a method that is
                    // merely named so and overrides nothing, but this stub never runs such a
                    // method.
                    if ((m.Name == "Start" || m.Name == "Update" || m.Name == "LateUpdate") && m.GetParameters().Length == 0
                        && m.DeclaringType != typeof(Component) && m.GetBaseDefinition().DeclaringType == typeof(Component))
                    {
                        wants = true;
                    }
                }
                s_UpdatableTypes[t] = wants;
            }
            if (wants)
            {
                s_Updatables.Add(c);
            }
        }

        // Start (once) and Update of every active and enabled component that overrides them.
        internal static void RunUpdate()
        {
            Component[] list = s_Updatables.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                Component c = list[i];
                if (c.m_Destroyed)
                {
                    s_Updatables.Remove(c);
                    continue;
                }
                if (!c.m_GameObject.m_ActiveInHierarchy || !c.IsEnabledForMessages)
                {
                    continue;
                }
                if (!c.m_Started)
                {
                    c.m_Started = true;
                    Send(c, x => x.Start());
                }
                if (!c.m_Destroyed)
                {
                    Send(c, x => x.Update());
                }
            }
        }

        internal static void RunLateUpdate()
        {
            Component[] list = s_Updatables.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                Component c = list[i];
                if (!c.m_Destroyed && c.m_Started && c.m_GameObject.m_ActiveInHierarchy && c.IsEnabledForMessages)
                {
                    Send(c, x => x.LateUpdate());
                }
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.m_DestroyQueued)
                {
                    return;
                }
                go.m_DestroyQueued = true;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                if (c.m_DestroyQueued)
                {
                    return;
                }
                c.m_DestroyQueued = true;
            }
            s_DestroyQueue.Add(obj);
        }

        // Runs the destructions queued by Object.Destroy (including those queued meanwhile).
        internal static void ProcessDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] list = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                for (int i = 0; i < list.Length; i++)
                {
                    if (!list[i].m_Destroyed)
                    {
                        DestroyNow(list[i]);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform tf = go.m_Transform;
                if (tf.m_Parent != null)
                {
                    tf.m_Parent.m_Children.Remove(tf);
                    tf.m_Parent = null;
                }
                DestroyTree(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                c.m_GameObject.m_Components.Remove(c);
                DestroyComponent(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            bool wasActive = go.m_ActiveInHierarchy;
            go.m_ActiveInHierarchy = false;
            go.m_Destroyed = true;
            Component[] comps = go.m_Components.ToArray();
            for (int i = 1; i < comps.Length; i++)
            {
                if (wasActive)
                {
                    Deactivate(comps[i]);
                }
            }
            Transform[] children = go.m_Transform.m_Children.ToArray();
            for (int i = 0; i < children.Length; i++)
            {
                DestroyTree(children[i].gameObject);
            }
            for (int i = 1; i < comps.Length; i++)
            {
                DestroyComponent(comps[i]);
            }
            go.m_Transform.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            Deactivate(c);
            if (c.m_Awoken)
            {
                Send(c, x => x.OnDestroy());
            }
            c.m_Destroyed = true;
            s_Updatables.Remove(c);
        }

        // ---- scenes ----

        internal static void MarkSceneObject(Transform t)
        {
            t.gameObject.m_IsAsset = false;
            for (int i = 0; i < t.m_Children.Count; i++)
            {
                MarkSceneObject(t.m_Children[i]);
            }
        }

        // Root objects of the scene that is being replaced (all but DontDestroyOnLoad ones).
        internal static void DestroySceneObjects()
        {
            GameObject[] all = s_Objects.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                GameObject go = all[i];
                if (!go.m_Destroyed && !go.m_IsAsset && !go.m_DontDestroyOnLoad && go.m_Transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
        }

        // GameObject.Find: an active scene object by name, or by path ("a/b/c") from an object named a.
        internal static GameObject FindInScene(string name)
        {
            // Leading slashes are dropped, so "/a/b" behaves as "a/b" and the first name may match
            // any active scene object. In Unity, a leading slash requires that object to be a
            // root.
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            GameObject[] all = s_Objects.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                GameObject go = all[i];
                if (go.m_Destroyed || go.m_IsAsset || !go.m_ActiveInHierarchy || go.name != first)
                {
                    continue;
                }
                if (slash < 0)
                {
                    return go;
                }
                Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.m_ActiveInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (srcGo == null)
            {
                srcGo = srcComp.m_GameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            Func<Object, Object> remap = o =>
            {
                Object r;
                return (object)o != null && map.TryGetValue(o, out r) ? r : o;
            };
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                FixFields(p.Value, remap);
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                try
                {
                    p.Key.CopyTo(p.Value, remap);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            Transform tf = root.m_Transform;
            if (parent == null)
            {
                MarkSceneObject(tf);
                RefreshActive(root, true);
            }
            else
            {
                tf.SetParent(parent, false);
            }
            return srcComp == null ? (Object)root : map[srcComp];
        }

        // Copies go and its subtree; the copies are built as inactive assets and woken by the caller.
        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            Transform st = src.m_Transform;
            GameObject go = new GameObject(src.name, st is RectTransform, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Placeholder = src.m_Placeholder;
            go.m_NoChildren = src.m_NoChildren;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform tf = go.m_Transform;
            if (st is RectTransform)
            {
                ((RectTransform)tf).CopyRectFrom((RectTransform)st);
            }
            tf.m_LocalPosition = st.m_LocalPosition;
            tf.m_LocalRotation = st.m_LocalRotation;
            tf.m_LocalScale = st.m_LocalScale;
            map[src] = go;
            map[st] = tf;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                if (sc.m_Destroyed)
                {
                    continue;
                }
                // MemberwiseClone copies every field, private and non-serialized ones included.
                // Unity's Instantiate copies only serialized fields and leaves the rest at their
                // initial values.
                Component cc = (Component)sc.ShallowCopy();
                cc.m_GameObject = go;
                cc.m_Awoken = false;
                cc.m_Started = false;
                cc.m_EnabledNotified = false;
                cc.m_DestroyQueued = false;
                go.m_Components.Add(cc);
                map[sc] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(sc, cc));
            }
            for (int i = 0; i < st.m_Children.Count; i++)
            {
                Transform child = st.m_Children[i];
                if (child.m_Destroyed)
                {
                    continue;
                }
                GameObject cgo = CloneTree(child.gameObject, map, pairs);
                cgo.m_Transform.m_Parent = tf;
                tf.m_Children.Add(cgo.m_Transform);
            }
            return go;
        }

        private static void FixFields(Component clone, Func<Object, Object> remap)
        {
            for (Type t = clone.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly fields other than events and lists keep the original's value,
                    // shared by reference. Arrays are not walked, so Object references held in an
                    // array still point into the original hierarchy, whereas Unity remaps such
                    // references in serialized arrays as well.
                    if (f.IsInitOnly && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && !IsList(f.FieldType))
                    {
                        continue;
                    }
                    object v = f.GetValue(clone);
                    if (v == null)
                    {
                        continue;
                    }
                    // A field holding a plain class instance stays shared between original and
                    // clone, and so does a list item that is one. Unity's serialization gives the
                    // clone its own copy of a serializable instance.
                    if (v is Object)
                    {
                        f.SetValue(clone, remap((Object)v));
                    }
                    else if (v is Events.UnityEventBase)
                    {
                        f.SetValue(clone, Activator.CreateInstance(v.GetType(), true));
                    }
                    else if (IsList(v.GetType()))
                    {
                        IList copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object item in (IList)v)
                        {
                            copy.Add(item is Object ? remap((Object)item) : item);
                        }
                        f.SetValue(clone, copy);
                    }
                }
            }
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }
    }
}
