using System;
using System.Collections.Generic;
using Herm;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Lannono.Net
{
    /// <summary>
    /// The game's message channel over one TcpClient. Handlers are registered per message id, or
    /// per (unit id, message id) for messages addressed to one unit (MsgBody.unit_id). Received
    /// messages are dispatched on the game's thread, when the TcpClient's timer pumps them.
    /// </summary>
    public class Channel
    {
        private readonly Dictionary<int, List<Action<MsgBody, int>>> _handlers = new Dictionary<int, List<Action<MsgBody, int>>>();
        private readonly Dictionary<int, List<Action<MsgBody, int>>> _refreshes = new Dictionary<int, List<Action<MsgBody, int>>>();
        private readonly Dictionary<ulong, Dictionary<int, List<Action<MsgBody, int>>>> _unitHandlers = new Dictionary<ulong, Dictionary<int, List<Action<MsgBody, int>>>>();
        // Answer ids that NeedWaitSend waits for; the waiting signal stays up while any is pending.
        private readonly List<int> _waitCmds = new List<int>();
        // Answer id -> bodies SendRepeat re-delivers, with the id to re-deliver them under.
        private readonly Dictionary<int, List<KeyValuePair<int, MsgBody>>> _repeats = new Dictionary<int, List<KeyValuePair<int, MsgBody>>>();
        private readonly Action<MsgBody, int> _preDispatch;
        private readonly Action<bool> _waitCmd;

        public TcpClient TcpClient { get; private set; }

        internal Channel(TcpClient tcpClient, Action<MsgBody, int> preDispatch, Action<bool> waitCmd)
        {
            TcpClient = tcpClient;
            _preDispatch = preDispatch;
            _waitCmd = waitCmd;
        }

        #region Register / Remove
        public void Register(int id, Action<MsgBody, int> handler)
        {
            Add(_handlers, id, handler);
        }

        public void Register(uint id, Action<MsgBody, int> handler)
        {
            Register((int)id, handler);
        }

        public void Register(ushort id, Action<MsgBody, int> handler)
        {
            Register((int)id, handler);
        }

        public void Register(ulong unitId, int id, Action<MsgBody, int> handler)
        {
            Dictionary<int, List<Action<MsgBody, int>>> handlers;
            if (!_unitHandlers.TryGetValue(unitId, out handlers))
            {
                handlers = new Dictionary<int, List<Action<MsgBody, int>>>();
                _unitHandlers.Add(unitId, handlers);
            }
            Add(handlers, id, handler);
        }

        public void Remove(int id, Action<MsgBody, int> handler)
        {
            Remove(_handlers, id, handler);
        }

        // The refreshes of widgets that show a message's result (Widget.GetRegisterMsg): run after every other
        // handler of it, so that they read the state the logic keeps whenever that logic registered.
        public void RegisterRefresh(int id, Action<MsgBody, int> handler)
        {
            Add(_refreshes, id, handler);
        }

        public void RemoveRefresh(int id, Action<MsgBody, int> handler)
        {
            Remove(_refreshes, id, handler);
        }

        public void Remove(uint id, Action<MsgBody, int> handler)
        {
            Remove((int)id, handler);
        }

        public void Remove(ushort id, Action<MsgBody, int> handler)
        {
            Remove((int)id, handler);
        }

        public void Remove(ulong unitId, int id, Action<MsgBody, int> handler)
        {
            Dictionary<int, List<Action<MsgBody, int>>> handlers;
            if (_unitHandlers.TryGetValue(unitId, out handlers))
            {
                Remove(handlers, id, handler);
                if (handlers.Count == 0)
                {
                    _unitHandlers.Remove(unitId);
                }
            }
        }

        private static void Add(Dictionary<int, List<Action<MsgBody, int>>> handlers, int id, Action<MsgBody, int> handler)
        {
            List<Action<MsgBody, int>> list;
            if (!handlers.TryGetValue(id, out list))
            {
                list = new List<Action<MsgBody, int>>();
                handlers.Add(id, list);
            }
            // A handler registered again (Logic Scene.Init registers its own on each scene) is kept once.
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        private static void Remove(Dictionary<int, List<Action<MsgBody, int>>> handlers, int id, Action<MsgBody, int> handler)
        {
            List<Action<MsgBody, int>> list;
            if (handlers.TryGetValue(id, out list))
            {
                // Delegates made from the same method and target are equal, so a fresh method
                // group removes the registered one.
                list.Remove(handler);
                if (list.Count == 0)
                {
                    handlers.Remove(id);
                }
            }
        }
        #endregion

        #region Send
        public void Send(int id)
        {
            Send(id, null, 0);
        }

        public void Send(uint id)
        {
            Send((int)id, null, 0);
        }

        public void Send(int id, object msg)
        {
            Send(id, msg, 0);
        }

        public void Send(uint id, object msg)
        {
            Send((int)id, msg, 0);
        }

        public void Send(ushort id, object msg)
        {
            Send((int)id, msg, 0);
        }

        /// <summary>
        /// Sends msg (any protocol message, or null for a message without body) as message id, for
        /// the unit unitId (0: none).
        /// </summary>
        public void Send(int id, object msg, ulong unitId)
        {
            MsgBody mb = new MsgBody();
            mb.msg_id = id;
            mb.unit_id = unitId;
            if (msg != null)
            {
                Extensible.AppendValue(RuntimeTypeModel.Default, mb, id, DataFormat.Default, msg);
            }
            TcpClient.Send(mb);
        }

        /// <summary>
        /// Sends the request and raises the waiting signal until the message waitId arrives.
        /// </summary>
        public void NeedWaitSend(int id, object msg, int waitId)
        {
            _waitCmds.Add(waitId);
            if (_waitCmd != null)
            {
                _waitCmd(true);
            }
            Send(id, msg, 0);
        }

        public void NeedWaitSend(uint id, object msg, uint waitId)
        {
            NeedWaitSend((int)id, msg, (int)waitId);
        }

        public void NeedWaitSend(ushort id, object msg, ushort waitId)
        {
            NeedWaitSend((int)id, msg, (int)waitId);
        }

        public void NeedWaitSend(uint id, uint waitId)
        {
            NeedWaitSend((int)id, null, (int)waitId);
        }

        /// <summary>
        /// Sends the request; once its answer (numbered id + 1, see MsgNo) has been handled,
        /// repeatMb is delivered again to the handlers of repeatCmd.
        /// </summary>
        public void SendRepeat(int id, object msg, int repeatCmd, MsgBody repeatMb)
        {
            int answerId = id + 1;
            List<KeyValuePair<int, MsgBody>> list;
            if (!_repeats.TryGetValue(answerId, out list))
            {
                list = new List<KeyValuePair<int, MsgBody>>();
                _repeats.Add(answerId, list);
            }
            list.Add(new KeyValuePair<int, MsgBody>(repeatCmd, repeatMb));
            Send(id, msg, 0);
        }
        #endregion

        #region Dispatch
        /// <summary>
        /// Hands a received message to the pre-dispatch hook, then to its handlers; ends a wait
        /// for it and re-delivers the bodies that waited for it (SendRepeat).
        /// </summary>
        internal void Dispatch(MsgBody mb)
        {
            int id = mb.msg_id;
            if (_preDispatch != null)
            {
                _preDispatch(mb, id);
            }
            if (_waitCmds.Remove(id) && _waitCmds.Count == 0 && _waitCmd != null)
            {
                _waitCmd(false);
            }
            Deliver(id, mb);

            List<KeyValuePair<int, MsgBody>> repeats;
            if (_repeats.TryGetValue(id, out repeats))
            {
                _repeats.Remove(id);
                foreach (KeyValuePair<int, MsgBody> repeat in repeats)
                {
                    Deliver(repeat.Key, repeat.Value);
                }
            }
        }

        private void Deliver(int id, MsgBody mb)
        {
            List<Action<MsgBody, int>> list;
            // The unit's own handlers (the logic that keeps its state) go first, so that widgets
            // refreshing on the same message read the new state. Copies: a handler may register
            // or remove handlers while it runs.
            Dictionary<int, List<Action<MsgBody, int>>> handlers;
            if (_unitHandlers.TryGetValue(mb.unit_id, out handlers) && handlers.TryGetValue(id, out list))
            {
                foreach (Action<MsgBody, int> handler in list.ToArray())
                {
                    handler(mb, id);
                }
            }
            if (_handlers.TryGetValue(id, out list))
            {
                foreach (Action<MsgBody, int> handler in list.ToArray())
                {
                    handler(mb, id);
                }
            }
            if (_refreshes.TryGetValue(id, out list))
            {
                foreach (Action<MsgBody, int> handler in list.ToArray())
                {
                    handler(mb, id);
                }
            }
        }

        /// <summary>
        /// The connection is gone: no awaited answer will come, so the waiting signal is dropped.
        /// </summary>
        internal void OnDisconnected()
        {
            _repeats.Clear();
            if (_waitCmds.Count > 0)
            {
                _waitCmds.Clear();
                if (_waitCmd != null)
                {
                    _waitCmd(false);
                }
            }
        }
        #endregion
    }
}
