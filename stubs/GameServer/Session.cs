// Stand-in for the game server: one client connection.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Herm;
using ProtoBuf;

namespace GameServer
{
    /// <summary>
    /// One connection: reads the client's frames (a 4-byte big-endian length, then the serialized MsgBody)
    /// and hands them to the server; remembers who logged in on it and which role entered.
    /// </summary>
    internal class Session
    {
        private readonly Server _server;
        private readonly Socket _socket;
        private readonly object _sendLock = new object();

        public Account Account;
        public Role Role;

        public Session(Server server, Socket socket)
        {
            _server = server;
            _socket = socket;
        }

        public void Start()
        {
            Thread reader = new Thread(Read);
            reader.IsBackground = true;
            reader.Name = "GameServer session";
            reader.Start();
        }

        public void Close()
        {
            try
            {
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            _socket.Close();
        }

        public void Send(byte[] body)
        {
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            try
            {
                lock (_sendLock)
                {
                    int sent = 0;
                    while (sent < frame.Length)
                    {
                        sent += _socket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
                    }
                }
            }
            catch (Exception)
            {
                // The client is gone; its reader ends the session.
            }
        }

        private void Read()
        {
            byte[] header = new byte[4];
            try
            {
                while (ReadFull(header))
                {
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    byte[] body = new byte[length];
                    if (!ReadFull(body))
                    {
                        break;
                    }
                    _server.OnFrame(this, Serializer.Deserialize<MsgBody>(new MemoryStream(body)));
                }
            }
            catch (Exception e)
            {
                // A closed socket ends the session quietly; anything else is a fault of the server.
                if (!(e is SocketException) && !(e is ObjectDisposedException))
                {
                    Console.Error.WriteLine("GameServer: " + e);
                }
            }
            Close();
            _server.OnClosed(this);
        }

        private bool ReadFull(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = _socket.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }
    }
}
