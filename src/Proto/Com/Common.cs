// Protocol contracts (protobuf-net): common structs.
using ProtoBuf;

namespace Lannono.Proto.Com
{
    /// <summary>
    /// Small shared structs that the message files embed: typed values, id and count pairs, a 3D
    /// vector, money and claimable conditions. Two plain enums without protobuf attributes sit
    /// alongside them.
    /// </summary>
    [ProtoContract]
    public class TypeVal
    {
        [ProtoMember(1)]
        public int type { get; set; }
        [ProtoMember(2)]
        public int val { get; set; }
    }

    [ProtoContract]
    public class TypeParamVal
    {
        [ProtoMember(1)]
        public int type { get; set; }
        [ProtoMember(2)]
        public int param { get; set; }
        [ProtoMember(3)]
        public int val { get; set; }
    }

    [ProtoContract]
    public class IdCount
    {
        /// <summary>
        /// A ulong id, while DataIdCount below keys by an int data_id. Pick the struct that matches
        /// the width of the id being sent.
        /// </summary>
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
    }

    [ProtoContract]
    public class DataIdCount
    {
        [ProtoMember(1)]
        public int data_id { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
    }

    [ProtoContract]
    public class Vec3
    {
        /// <summary>
        /// Floats are encoded as fixed 32-bit values. A zero coordinate is omitted and reads back
        /// as 0.
        /// </summary>
        [ProtoMember(1)]
        public float x { get; set; }
        [ProtoMember(2)]
        public float y { get; set; }
        [ProtoMember(3)]
        public float z { get; set; }
    }

    [ProtoContract]
    public class MoneyInfo
    {
        [ProtoMember(1)]
        public int m_type { get; set; }
        /// <summary>
        /// Signed 64-bit. A negative value is encoded as a ten-byte varint.
        /// </summary>
        [ProtoMember(2)]
        public long m_val { get; set; }
    }

    [ProtoContract]
    public class CondFetch
    {
        [ProtoMember(1)]
        public int cond { get; set; }
        /// <summary>
        /// Paired with cond, it marks whether the reward for that condition has been claimed.
        /// </summary>
        [ProtoMember(2)]
        public bool is_fetch { get; set; }
    }

    /// <summary>
    /// Not a ProtoContract. WS_Invisible = 0 is the value a default-initialized variable of this
    /// type holds.
    /// </summary>
    public enum WelfareState
    {
        WS_Invisible = 0,
        WS_CAN_NOT = 1,
        WS_CAN_BE_DRWANED = 2,
        Fetch = 3,
    }

    public enum MatType
    {
        MT_DIAMOND = 3,
    }
}
