// Protocol contracts (protobuf-net): chat.
using ProtoBuf;

namespace Lannono.Proto.CS
{
    [ProtoContract]
    public class IMChatRly
    {
        [ProtoMember(1)]
        public int channel { get; set; }
        [ProtoMember(2)]
        public ulong sender_id { get; set; }
        /// <summary>
        /// sender_name and content start as empty strings, so a message that omits field 3 or field
        /// 7 leaves them empty rather than null.
        /// </summary>
        [ProtoMember(3)]
        public string sender_name { get; set; } = "";
        [ProtoMember(4)]
        public int sender_classes { get; set; }
        [ProtoMember(5)]
        public int sender_gender { get; set; }
        [ProtoMember(6)]
        public ulong receiver_id { get; set; }
        [ProtoMember(7)]
        public string content { get; set; } = "";
        [ProtoMember(8)]
        public float voice_length { get; set; }
    }

    // Option walks channel types 1..11; other names for the same channel share its value.
    public enum ChannelType
    {
        /// <summary>
        /// Named values cover only 1 through 9. The numbers 0, 10 and 11 are legal casts that have
        /// no name, so ToString on them returns the digits. An unset ChannelType reads as 0.
        /// </summary>
        World = 1,
        Channel_World = 1,
        Nearby = 2,
        Team = 3,
        Channel_Team = 3,
        Guild = 4,
        Channel_Guild = 4,
        ChatGuild = 4,
        School = 5,
        Whisper = 6,
        Channel_Friend = 6,
        System = 7,
        Channel_System = 7,
        SE_System = 7,
        Channel_GuildLevelMessage = 8,
        Blacklist = 9,
    }
}
