// Protocol contracts (protobuf-net): role info and attributes.
using System.Collections.Generic;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Proto.CS
{
    [ProtoContract]
    public class RoleInfoRes
    {
        [ProtoMember(1)]
        public RoleInfo role_info { get; set; }
    }

    [ProtoContract]
    public class RoleInfoTrap
    {
        [ProtoMember(1)]
        public List<RoleInfo> role_infos { get; set; } = new List<RoleInfo>();
    }

    [ProtoContract]
    public class RoleAttrRes
    {
        [ProtoMember(1)]
        public ulong id { get; set; }
        [ProtoMember(2)]
        public RoleAttr role_attr { get; set; }
    }

    [ProtoContract]
    public class RoleAttrTrap
    {
        [ProtoMember(1)]
        public List<RoleAttr> role_attrs { get; set; } = new List<RoleAttr>();
    }

    /// <summary>
    /// The four point fields are plain ints with no range limit here. RoleAttrPointAddRes echoes
    /// the same four tags and adds left_point at tag 5.
    /// </summary>
    [ProtoContract]
    public class RoleAttrPointAddReq
    {
        [ProtoMember(1)]
        public int strength { get; set; }
        [ProtoMember(2)]
        public int agility { get; set; }
        [ProtoMember(3)]
        public int spirit { get; set; }
        [ProtoMember(4)]
        public int magic { get; set; }
    }

    [ProtoContract]
    public class RoleAttrPointAddRes
    {
        [ProtoMember(1)]
        public int strength { get; set; }
        [ProtoMember(2)]
        public int agility { get; set; }
        [ProtoMember(3)]
        public int spirit { get; set; }
        [ProtoMember(4)]
        public int magic { get; set; }
        [ProtoMember(5)]
        public int left_point { get; set; }
    }

    /// <summary>
    /// role_info is a nested RoleInfoAlways left null until set; protobuf-net writes nothing for a
    /// null member.
    /// </summary>
    [ProtoContract]
    public class SocialAlwaysRoleNtf
    {
        [ProtoMember(1)]
        public RoleInfoAlways role_info { get; set; }
    }

    /// <summary>
    /// trans_gold_val is a signed long, so nothing in the type stops a negative or zero amount.
    /// </summary>
    [ProtoContract]
    public class RoleGoldToBindGoldReq
    {
        [ProtoMember(1)]
        public long trans_gold_val { get; set; }
    }

    [ProtoContract]
    public class GmCmdExeReq
    {
        [ProtoMember(1)]
        public string gm_cmd { get; set; } = "";
    }

    // Class ids; Main walks RoleClassesBudding..RoleClassesMystic.
    public enum RoleClassesType
    {
        /// <summary>
        /// ROLE_CLASSES_MIN is 0, below RoleClassesBudding, so the walk from Budding to Mystic
        /// starts past it.
        /// </summary>
        ROLE_CLASSES_MIN = 0,
        RoleClassesBudding = 1,
        RoleClassesMystic = 5,
    }

    public enum RoleSex
    {
        RoleSexMale = 1,
        RoleSexFemale = 2,
    }

    /// <summary>
    /// C# names are case-sensitive, so MALE and Male are two legal aliases of 1 and compare equal.
    /// RoleSex and GenderType also use 1 for male.
    /// </summary>
    public enum RoleGender
    {
        MALE = 1,
        FEMALE = 2,
        Male = 1,
        Female = 2,
    }

    public enum GenderType
    {
        MALE = 1,
    }

    /// <summary>
    /// Has no members; its default is 0 and any int can be cast to it.
    /// </summary>
    public enum RoleRace
    {
    }

    public enum RoleColor
    {
        All = 8,
    }
}
