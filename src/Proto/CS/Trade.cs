// Protocol contracts (protobuf-net): exchange, face-to-face swap and shops.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Carries exchange listings, face-to-face swap handshakes and shop purchases between client
    /// and server as plain property bags. protobuf-net writes each property under its ProtoMember
    /// number, so these numbers have to stay fixed for both sides to read each other, while
    /// property names never reach the wire. Several messages embed shared structs from the Com
    /// namespace: IdCount, MoneyInfo, ExchangeInfo and EquipInfo. Lists start as empty instances,
    /// so a message without entries deserializes to an empty list rather than null. Nested message
    /// properties such as price or info have no initializer and stay null when the sender leaves
    /// them out.
    /// </summary>
    [ProtoContract]
    public class ExchangeListReq
    {
        [ProtoMember(1)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class ExchangeListRes
    {
        /// <summary>
        /// Written as a varint. protobuf-net skips zero values by default, so a receiver gets 0
        /// both when the time was zero and when it was never set.
        /// </summary>
        [ProtoMember(1)]
        public long server_time { get; set; }
        /// <summary>
        /// On deserialize protobuf-net adds to this pre-created list, which guarantees callers a
        /// non-null list even when no listing is sent.
        /// </summary>
        [ProtoMember(2)]
        public List<ExchangeInfo> infos { get; set; } = new List<ExchangeInfo>();
    }

    [ProtoContract]
    public class ExchangeListLogRes
    {
        [ProtoMember(1)]
        public List<ExchangeLogInfo> log_infos { get; set; } = new List<ExchangeLogInfo>();
    }

    [ProtoContract]
    public class ExchangeBuyReq
    {
        /// <summary>
        /// IdCount keys by a ulong id with an int count. The request and ExchangeBuyRes share this
        /// exact layout, so the response can echo the request's struct unchanged.
        /// </summary>
        [ProtoMember(1)]
        public IdCount buy_info { get; set; }
    }

    [ProtoContract]
    public class ExchangeBuyRes
    {
        [ProtoMember(1)]
        public IdCount buy_info { get; set; }
    }

    [ProtoContract]
    public class ExchangePutOnReq
    {
        [ProtoMember(1)]
        public ulong item_id { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
        /// <summary>
        /// Null unless the sender sets it. The currency type and amount travel together in
        /// MoneyInfo rather than as two loose fields here.
        /// </summary>
        [ProtoMember(3)]
        public MoneyInfo price { get; set; }
    }

    [ProtoContract]
    public class ExchangePutOnRes
    {
        /// <summary>
        /// Null when absent. The full ExchangeInfo carries item, equipment spec, price, parties and
        /// times for the new listing.
        /// </summary>
        [ProtoMember(1)]
        public ExchangeInfo info { get; set; }
        [ProtoMember(2)]
        public long server_time { get; set; }
    }

    [ProtoContract]
    public class ExchangePullOffReq
    {
        [ProtoMember(1)]
        public ulong item_id { get; set; }
    }

    [ProtoContract]
    public class ExchangePullOffRes
    {
        [ProtoMember(1)]
        public ulong item_id { get; set; }
    }

    [ProtoContract]
    public class FTFSwapStartUpReq
    {
        /// <summary>
        /// Tag 1 means user2_id here, while FTFSwapStartUpTrap uses tag 1 for user1_id. Tags are
        /// scoped per message, so the two never clash.
        /// </summary>
        [ProtoMember(1)]
        public ulong user2_id { get; set; }
    }

    [ProtoContract]
    public class FTFSwapStartUpTrap
    {
        [ProtoMember(1)]
        public ulong user1_id { get; set; }
    }

    [ProtoContract]
    public class FTFSwapEnterReq
    {
        [ProtoMember(1)]
        public ulong user_id { get; set; }
    }

    [ProtoContract]
    public class FTFSwapAgreeReq
    {
        /// <summary>
        /// FTFSwapAgreeReq and FTFSwapAgreeRes have the same layout (ulong at tag 1, bool at tag
        /// 2), so bytes written as one decode cleanly as the other.
        /// </summary>
        [ProtoMember(1)]
        public ulong user1_id { get; set; }
        /// <summary>
        /// false is the default and is not written, so a refusal and a missing flag look the same
        /// to the receiver.
        /// </summary>
        [ProtoMember(2)]
        public bool agree { get; set; }
    }

    [ProtoContract]
    public class FTFSwapAgreeRes
    {
        [ProtoMember(1)]
        public ulong user1_id { get; set; }
        [ProtoMember(2)]
        public bool agree { get; set; }
    }

    [ProtoContract]
    public class FTFSwapAgreeTrap
    {
        [ProtoMember(1)]
        public ulong user2_id { get; set; }
        /// <summary>
        /// Starts as an empty string so an absent name reads as "" instead of null.
        /// </summary>
        [ProtoMember(2)]
        public string user2_name { get; set; } = "";
        [ProtoMember(3)]
        public bool agree { get; set; }
    }

    [ProtoContract]
    public class FTFSwapUpdateGoodsReq
    {
        [ProtoMember(1)]
        public ulong user_id { get; set; }
        [ProtoMember(2)]
        public uint opType { get; set; }
        [ProtoMember(3)]
        public ulong item_id { get; set; }
        [ProtoMember(4)]
        public uint item_count { get; set; }
        /// <summary>
        /// Unsigned here, so it cannot carry a negative amount, unlike the signed long
        /// MoneyInfo.m_val used by the exchange.
        /// </summary>
        [ProtoMember(5)]
        public uint money { get; set; }
    }

    [ProtoContract]
    public class FTFSwapUpdateGoodsTrap
    {
        [ProtoMember(1)]
        public ulong user_id { get; set; }
        [ProtoMember(2)]
        public uint money { get; set; }
        /// <summary>
        /// Each EquipInfo nests an ItemInfo and an EquipSpecInfo, so one update sends whole item
        /// records rather than ids alone.
        /// </summary>
        [ProtoMember(3)]
        public List<EquipInfo> items { get; set; } = new List<EquipInfo>();
    }

    [ProtoContract]
    public class GoodsInfo
    {
        [ProtoMember(1)]
        public int goods_idx { get; set; }
        [ProtoMember(2)]
        public int bought_num { get; set; }
    }

    [ProtoContract]
    public class ShopGetReq
    {
        [ProtoMember(1)]
        public int shop_id { get; set; }
    }

    [ProtoContract]
    public class ShopGetRes
    {
        [ProtoMember(1)]
        public int shop_id { get; set; }
        [ProtoMember(2)]
        public List<GoodsInfo> goods_infos { get; set; } = new List<GoodsInfo>();
    }

    [ProtoContract]
    public class ShopRefreshReq
    {
        [ProtoMember(1)]
        public int shop_id { get; set; }
    }

    /// <summary>
    /// Has no members and encodes to zero bytes. ShopBuyRes below is the same, so any new field
    /// must take tag 1.
    /// </summary>
    [ProtoContract]
    public class ShopRefreshRes
    {
    }

    [ProtoContract]
    public class ShopBuyRes
    {
    }

    [ProtoContract]
    public class NPCShopBuyReq
    {
        [ProtoMember(1)]
        public int shop_id { get; set; }
        /// <summary>
        /// NPCShopBuyReq and NPCShopBuyRes use the same three int tags in the same order, so a
        /// response can be built by copying the request's values.
        /// </summary>
        [ProtoMember(2)]
        public int goods_data_idx { get; set; }
        [ProtoMember(3)]
        public int count { get; set; }
    }

    [ProtoContract]
    public class NPCShopBuyRes
    {
        [ProtoMember(1)]
        public int shop_id { get; set; }
        [ProtoMember(2)]
        public int goods_data_idx { get; set; }
        [ProtoMember(3)]
        public int count { get; set; }
    }
}
