// Protocol contracts (protobuf-net): mail.
using System.Collections.Generic;
using ProtoBuf;

namespace Lannono.Proto.Com
{
    /// <summary>
    /// Carries one mail with its header fields and three separate attachment lists: items,
    /// equipment and TypeParamVal generals.
    /// </summary>
    [ProtoContract]
    public class MailInfo
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public int type { get; set; }
        [ProtoMember(3)]
        public ulong sender_id { get; set; }
        [ProtoMember(4)]
        public string title { get; set; } = "";
        [ProtoMember(5)]
        public string content { get; set; } = "";
        [ProtoMember(6)]
        public long time { get; set; }
        [ProtoMember(7)]
        public bool is_open { get; set; }
        /// <summary>
        /// An int beside the lists. This class does not tie its value to whether the lists are
        /// empty.
        /// </summary>
        [ProtoMember(8)]
        public int attach_state { get; set; }
        /// <summary>
        /// All three lists start empty, so a mail without attachments decodes with empty lists,
        /// never null.
        /// </summary>
        [ProtoMember(9)]
        public List<ItemInfo> items { get; set; } = new List<ItemInfo>();
        [ProtoMember(10)]
        public List<EquipInfo> equips { get; set; } = new List<EquipInfo>();
        [ProtoMember(11)]
        public List<TypeParamVal> generals { get; set; } = new List<TypeParamVal>();
    }
}
