using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using Thread = System.Threading.Thread;
using Herm;
using Lannono.Base;
using ProtoBuf;

namespace Lannono.Net
{
    /// <summary>
    /// One TCP connection to the game server. A frame on the wire is a 4-byte length (big-endian)
    /// followed by that many bytes of a serialized MsgBody. A reader thread queues the received
    /// frames; a repeating timer on the game's TimerHeap hands them to the Channel, so handlers
    /// run on the game's thread. A lost connection is reported through onError.
    /// </summary>
    public class TcpClient
    {
        public enum State
        {
            Closed,         // the server closed the connection
            SocketError,    // sending or receiving failed
        }

        private const int ConnectTimeoutMs = 5000;

        private readonly Action<State, string> _onError;
        private readonly ConcurrentQueue<object> _received = new ConcurrentQueue<object>();
        private readonly object _sendLock = new object();
        private volatile Socket _socket;
        private Timer _pump;

        public Channel Channel { get; private set; }

        private TcpClient(Action<State, string> onError)
        {
            _onError = onError;
        }

        /// <summary>
        /// Connects to host:port. On failure the returned client has no Channel.
        /// </summary>
        public static TcpClient Create(string host, int port, TimerHeap timerHeap, Action<MsgBody, int> preDispatch,
                                       Action<bool> waitCmd, Action<State, string> onError)
        {
            TcpClient client = new TcpClient(onError);
            if (client.Connect(host, port))
            {
                client.Channel = new Channel(client, preDispatch, waitCmd);
                client._pump = timerHeap.CreateTimer(0, client.Pump, null, true);
            }
            return client;
        }

        /// <summary>
        /// Closes the connection for good; nothing is reported and nothing more is dispatched.
        /// </summary>
        public static void Destroy(TcpClient client)
        {
            if (client == null)
            {
                return;
            }
            if (client._pump != null)
            {
                client._pump.DeleteTag = true;
                client._pump = null;
            }
            client.Close();
        }

        /// <summary>
        /// Opens a new connection for the same Channel (its handlers stay registered).
        /// </summary>
        public bool ReConnect(string host, int port)
        {
            Close();
            return Connect(host, port);
        }

        private bool Connect(string host, int port)
        {
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                if (!socket.ConnectAsync(host, port).Wait(ConnectTimeoutMs))
                {
                    socket.Close();
                    return false;
                }
            }
            catch (Exception)
            {
                socket.Close();
                return false;
            }
            socket.NoDelay = true;
            _socket = socket;
            Thread reader = new Thread(() => Read(socket));
            reader.IsBackground = true;
            reader.Name = "TcpClient reader";
            reader.Start();
            return true;
        }

        private void Close()
        {
            Socket socket = _socket;
            _socket = null;
            if (socket != null)
            {
                try
                {
                    socket.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {
                }
                socket.Close();
            }
        }

        internal void Send(MsgBody mb)
        {
            Socket socket = _socket;
            if (socket == null)
            {
                return;
            }
            MemoryStream body = new MemoryStream();
            Serializer.Serialize(body, mb);
            int length = (int)body.Length;
            byte[] frame = new byte[4 + length];
            frame[0] = (byte)(length >> 24);
            frame[1] = (byte)(length >> 16);
            frame[2] = (byte)(length >> 8);
            frame[3] = (byte)length;
            body.Position = 0;
            body.Read(frame, 4, length);
            try
            {
                lock (_sendLock)
                {
                    int sent = 0;
                    while (sent < frame.Length)
                    {
                        sent += socket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
                    }
                }
            }
            catch (Exception e)
            {
                if (socket == _socket)
                {
                    _received.Enqueue(new Lost(State.SocketError, e.Message, socket));
                }
            }
        }

        // Reader thread: queues each received MsgBody, then the loss of the connection.
        private void Read(Socket socket)
        {
            byte[] header = new byte[4];
            try
            {
                while (true)
                {
                    if (!ReadFull(socket, header))
                    {
                        break;
                    }
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    byte[] body = new byte[length];
                    if (!ReadFull(socket, body))
                    {
                        break;
                    }
                    _received.Enqueue(Serializer.Deserialize<MsgBody>(new MemoryStream(body)));
                }
                if (socket == _socket)
                {
                    _received.Enqueue(new Lost(State.Closed, "connection closed by the server", socket));
                }
            }
            catch (Exception e)
            {
                // A socket closed on purpose (Destroy, ReConnect) is no longer _socket.
                if (socket == _socket)
                {
                    _received.Enqueue(new Lost(State.SocketError, e.Message, socket));
                }
            }
        }

        private static bool ReadFull(Socket socket, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = socket.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        // Game thread, every TimerHeap tick.
        private void Pump(object param)
        {
            object item;
            while (_pump != null && _received.TryDequeue(out item))
            {
                MsgBody mb = item as MsgBody;
                if (mb != null)
                {
                    Channel.Dispatch(mb);
                    continue;
                }
                Lost lost = (Lost)item;
                // One report per connection, and none for a connection closed or replaced since.
                if (lost.Socket != _socket)
                {
                    continue;
                }
                Close();
                Channel.OnDisconnected();
                if (_onError != null)
                {
                    _onError(lost.State, lost.Message);
                }
            }
        }

        private class Lost
        {
            public readonly State State;
            public readonly string Message;
            public readonly Socket Socket;

            public Lost(State state, string message, Socket socket)
            {
                State = state;
                Message = message;
                Socket = socket;
            }
        }
    }
}
