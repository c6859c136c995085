// Protocol contracts (protobuf-net): items.
using System.Collections.Generic;
using ProtoBuf;

namespace Lannono.Proto.Com
{
    /// <summary>
    /// Item and equipment records. ItemInfo is the base item, EquipInfo pairs it with an
    /// EquipSpecInfo, and ExchangeInfo joins the same two parts with a price, both parties, times
    /// and a sold flag. ExchangeLogInfo wraps one ExchangeInfo with an is_buy flag. ItemInfo
    /// derives from protobuf-net's Extensible, so fields it does not declare are kept when read and
    /// written back out when it is serialized again.
    /// </summary>
    [ProtoContract]
    public class ItemInfo : Extensible
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public int data_id { get; set; }
        /// <summary>
        /// An int count. Like every int here it is omitted when zero.
        /// </summary>
        [ProtoMember(3)]
        public int overlap_count { get; set; }
        [ProtoMember(4)]
        public bool is_bind { get; set; }
        [ProtoMember(5)]
        public bool is_new { get; set; }
    }

    [ProtoContract]
    public class RefineInfo
    {
        [ProtoMember(1)]
        public int data_id { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class EquipAttr
    {
        [ProtoMember(1)]
        public int type { get; set; }
        [ProtoMember(2)]
        public int val { get; set; }
    }

    [ProtoContract]
    public class EquipSpecInfo
    {
        [ProtoMember(1)]
        public int strength_level { get; set; }
        [ProtoMember(2)]
        public int durable { get; set; }
        /// <summary>
        /// Starts empty. Each RefineInfo pairs an int data_id with an int level.
        /// </summary>
        [ProtoMember(3)]
        public List<RefineInfo> refine_infos { get; set; } = new List<RefineInfo>();
    }

    [ProtoContract]
    public class EquipInfo
    {
        /// <summary>
        /// Both parts are nested messages without initializers, so either can be null after
        /// decoding.
        /// </summary>
        [ProtoMember(1)]
        public ItemInfo item_info { get; set; }
        [ProtoMember(2)]
        public EquipSpecInfo equip_spec_info { get; set; }
    }

    [ProtoContract]
    public class EquipGridInfo
    {
        [ProtoMember(1)]
        public ulong equip_id { get; set; }
        [ProtoMember(2)]
        public int wear_pos { get; set; }
    }

    [ProtoContract]
    public class EquipPosLevel
    {
        [ProtoMember(1)]
        public int pos { get; set; }
        [ProtoMember(2)]
        public int data_id { get; set; }
        [ProtoMember(3)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class RefineAttr
    {
        [ProtoMember(1)]
        public int type { get; set; }
        [ProtoMember(2)]
        public int val { get; set; }
    }

    [ProtoContract]
    public class ExchangeInfo
    {
        [ProtoMember(1)]
        public ItemInfo item_info { get; set; }
        /// <summary>
        /// Holds an EquipSpecInfo despite its name, and stays null when absent.
        /// </summary>
        [ProtoMember(2)]
        public EquipSpecInfo equip_info { get; set; }
        [ProtoMember(3)]
        public MoneyInfo price { get; set; }
        [ProtoMember(4)]
        public ulong role_id { get; set; }
        /// <summary>
        /// role_id and buyer_id are ulong. A buyer_id of 0 is not written, so absent and zero read
        /// the same.
        /// </summary>
        [ProtoMember(5)]
        public ulong buyer_id { get; set; }
        [ProtoMember(6)]
        public long expire_time { get; set; }
        /// <summary>
        /// Both times are signed longs, encoded as varints.
        /// </summary>
        [ProtoMember(7)]
        public long sell_time { get; set; }
        [ProtoMember(8)]
        public bool sold { get; set; }
    }

    [ProtoContract]
    public class ExchangeLogInfo
    {
        [ProtoMember(1)]
        public ExchangeInfo info { get; set; }
        /// <summary>
        /// The direction flag for one log entry. false is not written, so absent means false.
        /// </summary>
        [ProtoMember(2)]
        public bool is_buy { get; set; }
    }
}
