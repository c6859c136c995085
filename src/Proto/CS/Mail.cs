// Protocol contracts (protobuf-net): mail.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    [ProtoContract]
    public class MailGetRes
    {
        [ProtoMember(1)]
        public List<MailInfo> mail_infos { get; set; } = new List<MailInfo>();
    }

    [ProtoContract]
    public class MailReadNtf
    {
        [ProtoMember(1)]
        public ulong mail_id { get; set; }
    }

    [ProtoContract]
    public class MailDelNtf
    {
        [ProtoMember(1)]
        public ulong mail_id { get; set; }
    }

    [ProtoContract]
    public class MailSendReq
    {
        [ProtoMember(1)]
        public int type { get; set; }
        [ProtoMember(2)]
        public int target { get; set; }
        [ProtoMember(3)]
        public ulong receiver_id { get; set; }
        /// <summary>
        /// mail_info is a nested message left null until set; protobuf-net writes nothing for a
        /// null member, so the receiver sees it as absent.
        /// </summary>
        [ProtoMember(4)]
        public MailInfo mail_info { get; set; }
    }

    [ProtoContract]
    public class MailSendRes
    {
    }

    [ProtoContract]
    public class MailAttachFetchReq
    {
        [ProtoMember(1)]
        public ulong mail_id { get; set; }
    }

    [ProtoContract]
    public class MailAttachFetchRes
    {
        [ProtoMember(1)]
        public List<IdCount> mail_ids { get; set; } = new List<IdCount>();
    }

    public enum MailType
    {
        SYSTEM = 1,
        ROLE = 2,
    }

    /// <summary>
    /// Has no members; any int can still be cast to it, and its default is 0.
    /// </summary>
    public enum MailSendTarget
    {
    }

    public enum MailAttachState
    {
        NOT_EXIST = 0,
    }

    /// <summary>
    /// Names sharing a number are one value at runtime. GenralType.Money == GenralType.CARD is
    /// true, ToString on 1 may return any of its three names, and a switch can hold only one label
    /// per number.
    /// </summary>
    public enum GenralType
    {
        Money = 1,
        CARD = 1,
        GTCurhpPer = 1,
        Item = 2,
        ItemProp = 2,
        WEAPON = 2,
        GTCurmpPer = 2,
        Exp = 3,
        GTExp = 3,
        ITEM = 3,
        MERIT = 3,
        ItemConsumable = 4,
        CULTURE = 8,
        FORCE = 9,
        GTGuildCurrency = 12,
        MatchExp = 13,
        Total = 14,
        MinLevel = 15,
        MaxLevel = 16,
        MemberMaxCount = 17,
        ConsumeItem = 18,
        TeamPos = 19,
    }

    /// <summary>
    /// MtGold, GOLD and MT_MONEY_GOLD are all 1, so they compare equal and stand for the same value
    /// in any field cast to this type.
    /// </summary>
    public enum MoneyType
    {
        MtGold = 1,
        GOLD = 1,
        MT_MONEY_GOLD = 1,
        MtBind = 2,
        MtDiamondBind = 3,
        MtCoupon = 4,
        MtHornour = 5,
        MoneyTypeExp = 6,
        Arena = 7,
        Ice = 8,
        Crystal = 9,
    }
}
