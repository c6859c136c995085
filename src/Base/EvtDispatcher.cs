using System;
using System.Collections.Generic;

namespace Lannono.Base
{
    /// <summary>
    /// Event hub. Every id, whether passed as int, uint, ushort or an enum member, is one uint
    /// number, so the same number under another name reaches the same handlers. A handler can be
    /// bound to a target id (a unit or role id); a dispatch reaches only the handlers registered
    /// with its target, and target 0 is the untargeted channel.
    /// </summary>
    public static class EvtDispatcher
    {
        private static readonly Dictionary<uint, Dictionary<ulong, List<Action<object>>>> _handlers =
            new Dictionary<uint, Dictionary<ulong, List<Action<object>>>>();

        #region core
        /// <summary>
        /// A handler already registered for the id and target is not added twice.
        /// </summary>
        private static void Add(uint id, Action<object> handler, ulong target)
        {
            if (handler == null)
            {
                return;
            }
            Dictionary<ulong, List<Action<object>>> byTarget;
            if (!_handlers.TryGetValue(id, out byTarget))
            {
                byTarget = new Dictionary<ulong, List<Action<object>>>();
                _handlers.Add(id, byTarget);
            }
            List<Action<object>> list;
            if (!byTarget.TryGetValue(target, out list))
            {
                list = new List<Action<object>>();
                byTarget.Add(target, list);
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        /// <summary>
        /// Delegates are compared by target object and method, so a new delegate of the same
        /// method removes the registered one. Removing an absent handler does nothing.
        /// </summary>
        private static void Del(uint id, Action<object> handler, ulong target)
        {
            Dictionary<ulong, List<Action<object>>> byTarget;
            List<Action<object>> list;
            if (handler != null && _handlers.TryGetValue(id, out byTarget) && byTarget.TryGetValue(target, out list))
            {
                list.Remove(handler);
            }
        }

        /// <summary>
        /// Runs over a copy, so handlers may register or remove during the dispatch; a handler
        /// removed meanwhile is skipped.
        /// </summary>
        private static void Fire(uint id, object param, ulong target)
        {
            Dictionary<ulong, List<Action<object>>> byTarget;
            List<Action<object>> list;
            if (!_handlers.TryGetValue(id, out byTarget) || !byTarget.TryGetValue(target, out list) || list.Count == 0)
            {
                return;
            }
            Action<object>[] handlers = list.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                if (list.Contains(handlers[i]))
                {
                    handlers[i](param);
                }
            }
        }

        private static uint Key(Enum id)
        {
            return unchecked((uint)Convert.ToInt64(id));
        }
        #endregion

        #region Register
        public static void Register(int id, Action<object> handler)
        {
            Add(unchecked((uint)id), handler, 0);
        }

        public static void Register(uint id, Action<object> handler)
        {
            Add(id, handler, 0);
        }

        public static void Register(ushort id, Action<object> handler)
        {
            Add(id, handler, 0);
        }

        public static void Register(Enum id, Action<object> handler)
        {
            Add(Key(id), handler, 0);
        }

        public static void Register(int id, Action<object> handler, ulong target)
        {
            Add(unchecked((uint)id), handler, target);
        }

        public static void Register(uint id, Action<object> handler, ulong target)
        {
            Add(id, handler, target);
        }

        public static void Register(ushort id, Action<object> handler, ulong target)
        {
            Add(id, handler, target);
        }

        public static void Register(Enum id, Action<object> handler, ulong target)
        {
            Add(Key(id), handler, target);
        }
        #endregion

        #region Remove
        public static void Remove(int id, Action<object> handler)
        {
            Del(unchecked((uint)id), handler, 0);
        }

        public static void Remove(uint id, Action<object> handler)
        {
            Del(id, handler, 0);
        }

        public static void Remove(ushort id, Action<object> handler)
        {
            Del(id, handler, 0);
        }

        public static void Remove(Enum id, Action<object> handler)
        {
            Del(Key(id), handler, 0);
        }

        public static void Remove(int id, Action<object> handler, ulong target)
        {
            Del(unchecked((uint)id), handler, target);
        }

        public static void Remove(uint id, Action<object> handler, ulong target)
        {
            Del(id, handler, target);
        }

        public static void Remove(ushort id, Action<object> handler, ulong target)
        {
            Del(id, handler, target);
        }

        public static void Remove(Enum id, Action<object> handler, ulong target)
        {
            Del(Key(id), handler, target);
        }
        #endregion

        #region Dispatch
        public static void Dispatch(int id)
        {
            Fire(unchecked((uint)id), null, 0);
        }

        public static void Dispatch(uint id)
        {
            Fire(id, null, 0);
        }

        public static void Dispatch(ushort id)
        {
            Fire(id, null, 0);
        }

        public static void Dispatch(Enum id)
        {
            Fire(Key(id), null, 0);
        }

        public static void Dispatch(int id, object param)
        {
            Fire(unchecked((uint)id), param, 0);
        }

        public static void Dispatch(uint id, object param)
        {
            Fire(id, param, 0);
        }

        public static void Dispatch(ushort id, object param)
        {
            Fire(id, param, 0);
        }

        public static void Dispatch(Enum id, object param)
        {
            Fire(Key(id), param, 0);
        }

        public static void Dispatch(int id, object param, ulong target)
        {
            Fire(unchecked((uint)id), param, target);
        }

        public static void Dispatch(uint id, object param, ulong target)
        {
            Fire(id, param, target);
        }

        public static void Dispatch(ushort id, object param, ulong target)
        {
            Fire(id, param, target);
        }

        public static void Dispatch(Enum id, object param, ulong target)
        {
            Fire(Key(id), param, target);
        }
        #endregion
    }
}
