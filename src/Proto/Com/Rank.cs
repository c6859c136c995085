// Protocol contracts (protobuf-net): ranking.
using ProtoBuf;

namespace Lannono.Proto.Com
{
    /// <summary>
    /// A single ranking entry: a ulong id, its int rank and a long score value.
    /// </summary>
    [ProtoContract]
    public class RankItem
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public int rank { get; set; }
        [ProtoMember(3)]
        public long value { get; set; }
    }
}
