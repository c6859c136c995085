using System;
using System.IO;
using System.Text.RegularExpressions;
using Herm;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Lannono.Tests
{
    /// <summary>
    /// Frames as src/Net/TcpClient.cs writes them (a 4-byte big-endian length, then the serialized MsgBody carrying the
    /// message as the extension field numbered by its id), for tests that play a server or another player's client.
    /// </summary>
    internal static class Frames
    {
        // The port of the Dir table's server row in the output folder, where the host's client and server stand-in go.
        public static int Port
        {
            get
            {
                string dir = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "DirHash.json"));
                return int.Parse(Regex.Match(dir, "\"gated_port\": *(\\d+)").Groups[1].Value);
            }
        }

        // Writes mb with msg (null: no body) as its mb.msg_id extension.
        public static void Write(Stream stream, MsgBody mb, object msg)
        {
            if (msg != null)
            {
                Extensible.AppendValue(RuntimeTypeModel.Default, mb, mb.msg_id, DataFormat.Default, msg);
            }
            var body = new MemoryStream();
            Serializer.Serialize(body, mb);
            int n = (int)body.Length;
            stream.Write(new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }, 0, 4);
            stream.Write(body.ToArray(), 0, n);
        }

        public static MsgBody Read(Stream stream)
        {
            byte[] header = new byte[4];
            stream.ReadExactly(header);
            byte[] body = new byte[(header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]];
            stream.ReadExactly(body);
            return Serializer.Deserialize<MsgBody>(new MemoryStream(body));
        }
    }
}
