// Protocol contracts (protobuf-net): items.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    /// <summary>
    /// Tag numbers, not property names, pick each field on the wire, so a property can be renamed
    /// freely but changing a number breaks exchange with the peer. current and max travel as plain
    /// ints beside item_infos, and nothing here ties current to the list's count.
    /// </summary>
    [ProtoContract]
    public class ItemGetRes
    {
        /// <summary>
        /// Starts as an empty list, so a new instance never holds null here and code can add to it
        /// or loop over it at once.
        /// </summary>
        [ProtoMember(1)]
        public List<ItemInfo> item_infos { get; set; } = new List<ItemInfo>();
        [ProtoMember(2)]
        public int current { get; set; }
        [ProtoMember(3)]
        public int max { get; set; }
    }

    [ProtoContract]
    public class ItemAddTrap
    {
        [ProtoMember(1)]
        public List<ItemInfo> item_infos { get; set; } = new List<ItemInfo>();
    }

    [ProtoContract]
    public class ItemDelReq
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
    }

    [ProtoContract]
    public class ItemDelTrap
    {
        /// <summary>
        /// del_ids holds ulong ids, the same width as ItemDelReq.id and ItemComposeRes.ids, while
        /// ItemComposeReq.id is an int.
        /// </summary>
        [ProtoMember(1)]
        public List<ulong> del_ids { get; set; } = new List<ulong>();
    }

    [ProtoContract]
    public class ItemUseReq
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public int num { get; set; }
    }

    [ProtoContract]
    public class ItemSaleReq
    {
        [ProtoMember(1)]
        public List<IdCount> id_counts { get; set; } = new List<IdCount>();
    }

    [ProtoContract]
    public class ItemComposeReq
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
        [ProtoMember(3)]
        public bool is_bind { get; set; }
    }

    [ProtoContract]
    public class ItemComposeRes
    {
        [ProtoMember(1)]
        public List<ulong> ids { get; set; } = new List<ulong>();
    }

    [ProtoContract]
    public class DecomposeItemReq
    {
        [ProtoMember(1)]
        public List<IdCount> id_counts { get; set; } = new List<IdCount>();
    }

    [ProtoContract]
    public class DecomposeItemRes
    {
        [ProtoMember(1)]
        public List<DataIdCount> items { get; set; } = new List<DataIdCount>();
    }

    [ProtoContract]
    public class EndNewFlagReq
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
    }

    // Item classify values (ItemData.classify); names label types 1..12 (Utils.GetItemTypeName).
    public enum ItemType
    {
        /// <summary>
        /// Values are set one by one, so declaration order means nothing. 3, 7 and 11 have no
        /// member, and casting such an int gives an enum value with no name.
        /// </summary>
        EQUIP = 1,
        JEWEL = 4,
        MATERIAL = 2,                       // the market's and the compose screen's material pages filter classify 2
        /// <summary>
        /// Alias of MATERIAL. Both names are the same value, so a switch may carry only one of them
        /// as a case label.
        /// </summary>
        ITEM_TYPE_MATERIAL = 2,
        GEM = 5,
        ORE = 6,
        WING = 12,
        AMULET = 8,
        HandbookRefine = 9,
        ITEM_TYPE_CARD = 10,
    }

    public enum ItemColorType
    {
        /// <summary>
        /// This enum does not name the numbers the way ItemColor does: 2 is YELLOW here but Green
        /// there, so a cast between the two keeps the number, not the name.
        /// </summary>
        WHITE = 1,
        YELLOW = 2,
        BULE = 3,
        LIME = 4,
        PURPLE = 5,
        ORANGE = 6,
        RED = 7,
    }

    public enum ItemColor
    {
        Green = 2,
        Blue = 3,
        Purple = 5,
        Orange = 6,
    }

    public enum ItemBindType
    {
        BindType_OnGet = 1,
    }

    public static class ItemClassify
    {
        public const int ITEM_CLASSIFY_MISCELLANEOUSES = 7; // consumables, as the potion buttons and the consumables' compose page read them
    }

    public enum ItemEffect
    {
        ITEM_SP = 3,
    }

    public enum ItemEffectType
    {
        ITEM_EFFECT_BUFF = 1,
        Refine = 11,
        RefineUpgrade = 12,
        RefineRandom = 13,
        RefineDel = 14,
        RefineUpgradeLv = 15,
    }

    public enum ItemSkillBarPos
    {
        eItemSkillBarPos_DefaultHP = 1,
        eItemSkillBarPos_DefaultMP = 2,
    }

    public enum BackPackType
    {
        Jewelry = ItemType.JEWEL,
        /// <summary>
        /// 9 matches ItemType.HandbookRefine only as a number. Unlike Jewelry, it is a literal, so
        /// it will not follow a change to ItemType.
        /// </summary>
        HuFu = 9,
    }

    public enum PropClassify
    {
        PROPERTY = 1,
        Effect = 12,                        // ItemType.WING: the market's Effect menu lists the wings
        Task = 11,
    }
}
