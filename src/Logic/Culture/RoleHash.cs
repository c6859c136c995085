/*
 * Keeps the client's table of roles keyed by id, the main role, and the message channel that the
 * rest of the role logic shares. Init must run first: it sets Channel, which constructors such as
 * ItemHash, Refine and RoleAlways read, and it registers the role handlers. Incoming info,
 * attribute, point and group color messages create or update roles on demand. For the main role,
 * the handlers compare old and new values to raise money, experience, level and fight power events
 * before the new values are stored.
 */
using Lannono.Base;
using Lannono.Logic.Social;
using Lannono.Logic.Social.Team;
using Lannono.Net;
using Lannono.Proto;
using CS = Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;

namespace Lannono.Logic.Culture
{
    public static class RoleHash
    {
        /// <summary>
        /// 消息通道
        /// </summary>
        public static Channel Channel { get; private set; }
        /// <summary>
        /// 主角对象
        /// </summary>
        public static MainRole MainRole { get; private set; }

        /// <summary>
        /// 角色对象Hash
        /// </summary>
        public static IObjHash<ulong, Role> Roles { get; private set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init(Channel channel, TimerHeap timerHeap)
        {
            Channel = channel;
            // Roles is replaced with a fresh table, so roles created before this call can no
            // longer be reached through RoleHash.
            Roles = new IObjHash<ulong, Role>();

            Channel.Register((int)CS.Code.ROLE_INFO_RES, OnRoleInfoRes);
            Channel.Register((int)CS.Code.ROLE_INFO_TRAP, OnRolesInfoTrap);
            Channel.Register((int)CS.Code.ROLE_ATTR_RES, OnRoleAttrRes);
            Channel.Register((int)CS.Code.ROLE_ATTR_TRAP, OnRolesAttrTrap);
            Channel.Register((int)CS.Code.ROLE_ATTR_POINT_ADD_RES, OnAllocPointsRes);
            Channel.Register((int)CS.Code.FIGHT_GROUP_COLOR_TRAP, OnFightGroupColorTrap);
        }
     

        public static MainRole CreateMain(ulong id)
        {
            // CreateConcrete builds a MainRole in the table. Init is then called through the
            // MainRole-typed property, so MainRole.Init runs and creates the feature modules, not
            // just Role.Init.
            MainRole = Roles.CreateConcrete<MainRole>(id) as MainRole;
            MainRole.Init(id);

            Helper.AddMainRole(MainRole);
            return MainRole;
        }

        public static Role Create(ulong id)
        {
            // Returns the existing role when there is one; only a new role is initialised, so
            // repeated calls never reset its collections.
            Role role = Roles.Get(id, false);
            if (role == null)
            {
                role = Roles.Create(id);
                role.Init(id);
            }
            return role;
        }

        public static Role Get(ulong id, bool log = true)
        {
            return Roles.Get(id, log);
        }

        public static Role Get(int dataId)
        {
            // A linear scan that matches the career data id returned by Data(), not the role id,
            // and returns the first match or null.
            foreach (Role r in Roles.GetValues())
            {
                if (r.Data().id == dataId)
                {
                    return r;
                }
            }
            return null;
        }
        private static void OnRoleInfoRes(Herm.MsgBody mb, int extId)
        {
            CS.RoleInfoRes msg = mb.GetValue<CS.RoleInfoRes>(extId);
            // RoleInfo must be stored before AddSocialInfoByRoleInfo runs, because that method
            // copies its fields.
            Create(msg.role_info.id).RoleInfo = msg.role_info;

            AddSocialInfoByRoleInfo(msg.role_info.id);
        }

        private static void OnRoleAttrRes(Herm.MsgBody mb, int extId)
        {
            CS.RoleAttrRes msg = mb.GetValue<CS.RoleAttrRes>(extId);
            Role role = Create(msg.id);
            // The comparison reads the main role's stored attributes before they are overwritten
            // below; done afterwards, it would compare the new value with itself and never see a
            // change.
            if (MainRole.RoleAttr != null && msg.id == MainRole.Id && msg.role_attr.fight_power != MainRole.RoleAttr.fight_power)
            {
                EvtDispatcher.Dispatch(EventID.Target.FightPowerChange, msg.role_attr.fight_power);
            }
            role.RoleAttr = msg.role_attr;
        }

        private static void OnRolesInfoTrap(Herm.MsgBody mb, int extId)
        {
            CS.RoleInfoTrap msg = mb.GetValue<CS.RoleInfoTrap>(extId);
            bool changed = false;
            foreach (RoleInfo info in msg.role_infos)
            {
                Role role = Get(info.id, false);
                // Diffs are computed only for the main role, and only once it exists; its RoleInfo
                // is assumed to be set already.
                if (role != null && MainRole.Id == info.id)
                {
                    foreach (MoneyInfo money in info.money_infos)
                    {
                        // Money of a type not held before is reported in full. A higher value is
                        // reported as the gain only, so 100 to 250 gives 150, and a lower or equal
                        // value raises no MoneyGet.
                        MoneyInfo myRoleMoneyInfo = role.RoleInfo.money_infos.Find(X => (X.m_type == money.m_type));
                        if (myRoleMoneyInfo == null)
                        {
                            EvtDispatcher.Dispatch(EventID.MoneyGet, money);
                        }
                        else
                        {
                            if (money.m_val > myRoleMoneyInfo.m_val)
                            {
                                MoneyInfo addMoney = new MoneyInfo();
                                addMoney.m_type = money.m_type;
                                addMoney.m_val = money.m_val - myRoleMoneyInfo.m_val;
                                EvtDispatcher.Dispatch(EventID.MoneyGet, addMoney);
                            }
                        }
                    }

                    // changed is assigned only for the main role's entry, so ROLE_LEVEL_CHANGED
                    // after the loop reflects only a level change of the main role.
                    changed = role.RoleInfo.level != info.level ? true : false;
                    if (role.RoleInfo.level == info.level && role.RoleInfo.exp < info.exp)
                    {
                        long addexp = (long)(info.exp - role.RoleInfo.exp);
                        EvtDispatcher.Dispatch(EventID.RoleExpGet, addexp);
                    }
                    else if (role.RoleInfo.level < info.level)
                    {
                        long addexp = 0;
                        // On a level up, the gain is the table exp of every level passed plus the
                        // change in current exp. For example, going from level 5 with 80 exp to
                        // level 7 with 30, with table values 100 for level 5 and 150 for level 6,
                        // gives 100 + 150 + 30 - 80 = 200.
                        for (var i = role.RoleInfo.level; i < info.level; ++i)
                        {
                            addexp += DataMgr.Wrapper.ExpHash.GetUnit(i).exp;
                        }
                        addexp += (long)info.exp - (long)role.RoleInfo.exp;
                        EvtDispatcher.Dispatch(EventID.RoleExpGet, addexp);
                    }
                }

                // The new record is stored only after the diffs, which read the old one; roles not
                // yet known are created here.
                Create(info.id).RoleInfo = info;
            }
            if (changed)
            {
                EvtDispatcher.Dispatch(EventID.Role.ROLE_LEVEL_CHANGED, null);
            }
        }

        private static void OnRolesAttrTrap(Herm.MsgBody mb, int extId)
        {
            CS.RoleAttrTrap msg = mb.GetValue<CS.RoleAttrTrap>(extId);
            foreach (RoleAttr attr in msg.role_attrs)
            {
                // Unlike OnRoleAttrRes, attributes for unknown roles are dropped instead of
                // creating a role.
                Role role = Get(attr.id, false);
                if (role != null)
                {
                    if (MainRole.RoleAttr != null && attr.id == MainRole.Id && attr.fight_power != MainRole.RoleAttr.fight_power)
                    {
                        EvtDispatcher.Dispatch(EventID.Target.FightPowerChange, attr.fight_power);
                    }
                    role.RoleAttr = attr;
                }
            }
        }

        private static void OnAllocPointsRes(Herm.MsgBody mb, int extId)
        {
            CS.RoleAttrPointAddRes msg = mb.GetValue<CS.RoleAttrPointAddRes>(extId);

            // Writes the confirmed stat values and the remaining points straight into the main
            // role's RoleInfo before notifying listeners.
            Helper.MainRole.RoleInfo.agility = msg.agility;
            Helper.MainRole.RoleInfo.spirit = msg.spirit;
            Helper.MainRole.RoleInfo.magic = msg.magic;
            Helper.MainRole.RoleInfo.strength = msg.strength;
            Helper.MainRole.RoleInfo.attr_point = msg.left_point;

            EvtDispatcher.Dispatch(EventID.Role.ATTR_POINT_CHANGED, null);
        }

        private static void OnFightGroupColorTrap(Herm.MsgBody mb, int extId)
        {
            CS.FightGroupColorTrap msg = mb.GetValue<CS.FightGroupColorTrap>(extId);

            // Creates the role if it is unknown, and passes the role id along with
            // BATTLE_GROUP_INIT.
            Create(msg.role_id).GroupColor = msg.group_color;
            EvtDispatcher.Dispatch(EventID.BattleGroup.BATTLE_GROUP_INIT, null, msg.role_id);
        }

        //通过角色信息补充其对应的社交信息（无add、update、delete消息）
        private static void AddSocialInfoByRoleInfo(ulong roleID)
        {
            // The role must already exist with RoleInfo set, as OnRoleInfoRes ensures before
            // calling this. An info object already held by SocialInfoHash for this id is reused
            // and filled in place.
            Role role = Roles.Get(roleID, false);
            // Ensures the role has a SocialInfo; fight_power is read from RoleAttr only when it is
            // already set.
            role.SocialInfo = SocialInfoHash.SocialInfo(roleID) ?? new SocialInfo();
            role.SocialInfo.name = role.RoleInfo.name;
            role.SocialInfo.level = role.RoleInfo.level;
            role.SocialInfo.career = role.RoleInfo.classes;
            role.SocialInfo.gender = role.RoleInfo.gender;
            if (role.RoleAttr != null)
            {
                role.SocialInfo.fight_value = role.RoleAttr.fight_power;
            }
            role.SocialInfo.id = roleID;
            role.SocialInfo.hair = role.RoleInfo.hair;
            // online is set to true on every call.
            role.SocialInfo.online = true;

            // Ends by asking the server for this role's guild name, using a request that holds
            // only this one role id.
            CS.GuildNameGetReq msg = new CS.GuildNameGetReq();
            msg.role_ids.Add(roleID);
            Channel.Send((int)CS.Code.GUILD_NAME_GET_REQ, msg);
        }
    }
}
