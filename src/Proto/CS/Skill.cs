// Protocol contracts (protobuf-net): skills.
using System.Collections.Generic;
using ProtoBuf;

namespace Lannono.Proto.CS
{
    [ProtoContract]
    public class SkillInfo
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
        [ProtoMember(3)]
        public int sp { get; set; }
    }

    /// <summary>
    /// pos and data_id are ints. The slot kind is not part of the entry; it comes from which list
    /// of SkillSlotInfosTrap holds it.
    /// </summary>
    [ProtoContract]
    public class SkillSlotInfo
    {
        [ProtoMember(1)]
        public int pos { get; set; }
        [ProtoMember(2)]
        public int data_id { get; set; }
    }

    [ProtoContract]
    public class SkillLearnReq
    {
        [ProtoMember(1)]
        public int skill_id { get; set; }
    }

    [ProtoContract]
    public class SkillLearnRes
    {
        [ProtoMember(1)]
        public int skill_id { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class SkillUpReq
    {
        [ProtoMember(1)]
        public int skill_id { get; set; }
    }

    [ProtoContract]
    public class SkillUpRes
    {
        [ProtoMember(1)]
        public int skill_id { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
    }

    /// <summary>
    /// Carries type beside pos and data_id, since a lone SkillSlotInfo has no field for the slot
    /// kind.
    /// </summary>
    [ProtoContract]
    public class SkillSlotUpdateReq
    {
        [ProtoMember(1)]
        public int type { get; set; }
        [ProtoMember(2)]
        public int pos { get; set; }
        [ProtoMember(3)]
        public int data_id { get; set; }
    }

    /// <summary>
    /// Tags 1 to 3 hold normal, combo and item slots, in the same order as SkillSlotType 1 to 3.
    /// Each list is empty, not null, on a new instance.
    /// </summary>
    [ProtoContract]
    public class SkillSlotInfosTrap
    {
        [ProtoMember(1)]
        public List<SkillSlotInfo> normal_skill { get; set; } = new List<SkillSlotInfo>();
        [ProtoMember(2)]
        public List<SkillSlotInfo> combo_skill { get; set; } = new List<SkillSlotInfo>();
        [ProtoMember(3)]
        public List<SkillSlotInfo> item_use { get; set; } = new List<SkillSlotInfo>();
    }

    [ProtoContract]
    public class SkillInfoTrap
    {
        [ProtoMember(1)]
        public SkillInfo skill_info { get; set; }
    }

    [ProtoContract]
    public class SkillInfosTrap
    {
        [ProtoMember(1)]
        public List<SkillInfo> skill_infos { get; set; } = new List<SkillInfo>();
    }

    [ProtoContract]
    public class SkillGetComboSkillInfosRes
    {
        [ProtoMember(1)]
        public List<SkillInfo> combo_skill_infos { get; set; } = new List<SkillInfo>();
    }

    /// <summary>
    /// SST_COMBO and SkillSlotTypeKey are both 2, and SkillSlotType_Item and SKILL_SLOT_QUICKBUY
    /// are both 3. Each pair compares equal, and a switch may label only one per number.
    /// </summary>
    public enum SkillSlotType
    {
        NORMAL = 1,
        SST_COMBO = 2,
        SkillSlotTypeKey = 2,
        SkillSlotType_Item = 3,
        SKILL_SLOT_QUICKBUY = 3,
    }

    public enum ComboSkillSlotPos
    {
        COMBO_SKILL_SLOT_NOMAL = 1,
        COMBO_SKILL_SLOT_BREAK = 2,
        /// <summary>
        /// KILL is 4 and FATAL is 3 though they are declared in the other order; explicit values
        /// make declaration order irrelevant.
        /// </summary>
        COMBO_SKILL_SLOT_KILL = 4,
        COMBO_SKILL_SLOT_FATAL = 3,
    }

    /// <summary>
    /// Shares names with ComboSkillSlotPos but not numbers: BREAK is 1 here and 2 there, and KILL
    /// is 2 here and 4 there. A cast between them keeps the number, not the name.
    /// </summary>
    public enum ComboSkillSubType
    {
        ComboSkillSubTypeWhite = 0,
        ComboSkillSubTypeBlue = 1,
        SKILL_TYPE_COMBO_BREAK = 1,
        ComboSkillSubTypeRed = 2,
        SKILL_TYPE_COMBO_KILL = 2,
        ComboSkillSubTypeYellow = 3,
        ComboSkillSubTypeGreen = 4,
    }
}
