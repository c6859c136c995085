// Stand-in for the game server: the accounts and roles it keeps in memory.
using System.Collections.Generic;
using Lannono.Proto.Com;
using Lannono.Proto.CS;

namespace GameServer
{
    /// <summary>
    /// An account, made at its first login.
    /// </summary>
    internal class Account
    {
        public string Name;
        public List<Role> Roles = new List<Role>();
        /// <summary>The role last created or entered; 0 while the account has none.</summary>
        public ulong ActiveRoleId;
    }

    /// <summary>
    /// A role and its own data, kept in the protocol's shapes so that they are sent as they are.
    /// </summary>
    internal class Role
    {
        public Account Account;
        public RoleInfo Info;
        public RoleAttr Attr;
        public List<ItemInfo> Items = new List<ItemInfo>();
        public List<EquipTrap> Equips = new List<EquipTrap>();
        public List<EquipGridInfo> Grids = new List<EquipGridInfo>();
        public List<SkillInfo> Skills = new List<SkillInfo>();
        public SkillSlotInfosTrap Slots = new SkillSlotInfosTrap();
        public List<PendingQuestInfo> Quests = new List<PendingQuestInfo>();
        public int SceneId;
        public Vec3 Pos;
        public float Angle;

        public ulong Id
        {
            get { return Info.id; }
        }
    }
}
