// Stand-in for the game server: a new role, and the role's own data sent when it enters.
using System;
using System.Collections.Generic;
using Herm;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>
        /// Bag size of every role (the server's own rule).
        /// </summary>
        private const int BagSize = 50;

        /// <summary>
        /// A level-1 role of the class, gender, hair and name asked for: the class's skills at level 1
        /// (on every combo slot the combo skill its combo type puts there, if any; its active common skills on
        /// the skill bar), the class's first quest and the first branch quest, born in the first scene.
        /// </summary>
        private Role NewRole(Account account, LoginRoleInfo asked)
        {
            ClassesData classes = _data.Classes[asked.classes];
            Role role = new Role();
            role.Account = account;
            role.Info = new RoleInfo();
            role.Info.id = _nextRoleId++;
            role.Info.name = asked.name;
            role.Info.classes = asked.classes;
            role.Info.gender = asked.gender;
            role.Info.hair = asked.hair;
            role.Info.level = 1;
            role.Attr = NewAttr(role.Info.id);
            GiveStarterItems(role);
            GiveStarterMoney(role);
            _data.BirthPlace(out role.SceneId, out role.Pos);

            foreach (int skillId in classes.skills)
            {
                SkillInfo skill = new SkillInfo();
                skill.id = skillId;
                skill.level = 1;
                role.Skills.Add(skill);
            }
            foreach (int pos in Enum.GetValues(typeof(ComboSkillSlotPos)))
            {
                SkillSlotInfo slot = new SkillSlotInfo();
                slot.pos = pos;
                slot.data_id = ComboSkillFor(role, pos);
                role.Slots.combo_skill.Add(slot);
            }
            foreach (SkillInfo skill in role.Skills)
            {
                SkillData data;
                if (_data.Skills.TryGetValue(skill.id, out data) && data.type == 2 && data.is_active)
                {
                    SkillSlotInfo slot = new SkillSlotInfo();
                    slot.pos = role.Slots.normal_skill.Count + 1;
                    slot.data_id = skill.id;
                    role.Slots.normal_skill.Add(slot);
                }
            }

            QuestData quest;
            if (_data.Quests.TryGetValue(classes.quest_id, out quest) && CanAccept(role, quest))
            {
                role.Quests.Add(PendingQuest(quest));
            }
            // The first branch quest the role may take; handing one in offers the next (OnQuestCommitReq).
            foreach (QuestData branch in _data.Quests.Values)
            {
                if (branch.type == (int)QuestType.BranchQuest && CanAccept(role, branch))
                {
                    role.Quests.Add(PendingQuest(branch));
                    break;
                }
            }
            role.Quests.AddRange(ActiveQuests(role));
            return role;
        }

        /// <summary>
        /// The attributes of a new role (the server's own starting values: the client has no table of
        /// them).
        /// </summary>
        private static RoleAttr NewAttr(ulong roleId)
        {
            RoleAttr attr = new RoleAttr();
            attr.id = roleId;
            attr.strength = 10;
            attr.agility = 10;
            attr.spirit = 10;
            attr.magic = 10;
            attr.max_hp = 1000;
            attr.max_mp = 500;
            attr.hp_recover = 10;
            attr.mp_recover = 5;
            // The move speed in ten-thousandths of the normal one.
            attr.move_speed_per = 10000;
            attr.phy_attack = 50;
            attr.magic_attack = 50;
            attr.phy_defense = 20;
            attr.magic_defense = 20;
            attr.fight_power = 100;
            return attr;
        }

        // The role's combo skill that goes to the slot by its combo type (0 when it has none): a white one on
        // the normal slot (the big attack button's), break and kill ones on theirs, the others on the fatal slot.
        private int ComboSkillFor(Role role, int pos)
        {
            foreach (SkillInfo skill in role.Skills)
            {
                SkillData data;
                SkillComboData combo;
                if (_data.Skills.TryGetValue(skill.id, out data) && data.type == 1 &&
                    _data.Combos.TryGetValue(skill.id, out combo) && ComboSlot(combo.combo_type) == pos)
                {
                    return skill.id;
                }
            }
            return 0;
        }

        private static int ComboSlot(int comboType)
        {
            switch ((ComboSkillSubType)comboType)
            {
                case ComboSkillSubType.ComboSkillSubTypeWhite:
                    return (int)ComboSkillSlotPos.COMBO_SKILL_SLOT_NOMAL;
                case ComboSkillSubType.SKILL_TYPE_COMBO_BREAK:
                    return (int)ComboSkillSlotPos.COMBO_SKILL_SLOT_BREAK;
                case ComboSkillSubType.SKILL_TYPE_COMBO_KILL:
                    return (int)ComboSkillSlotPos.COMBO_SKILL_SLOT_KILL;
                default:
                    return (int)ComboSkillSlotPos.COMBO_SKILL_SLOT_FATAL;
            }
        }

        // Every level condition of the quest is met.
        private static bool CanAccept(Role role, QuestData quest)
        {
            foreach (TypeVal cond in quest.accept_conds)
            {
                if (cond.type == (int)EvtType.Level && role.Info.level < cond.val)
                {
                    return false;
                }
            }
            return true;
        }

        // What the role wears, as the role list shows it.
        private static List<EquipPosLevel> WornEquips(Role role)
        {
            List<EquipPosLevel> worn = new List<EquipPosLevel>();
            foreach (EquipGridInfo grid in role.Grids)
            {
                EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == grid.equip_id);
                if (equip != null)
                {
                    EquipPosLevel pos = new EquipPosLevel();
                    pos.pos = grid.wear_pos;
                    pos.data_id = equip.info.item_info.data_id;
                    pos.level = equip.info.equip_spec_info.strength_level;
                    worn.Add(pos);
                }
            }
            return worn;
        }

        /// <summary>
        /// The role's own data, as the handlers registered by RoleHash and MainRole read it. The
        /// attributes go first: the role info handler reads them.
        /// </summary>
        private void SendRoleData(Session session, Role role)
        {
            RoleAttrRes attr = new RoleAttrRes();
            attr.id = role.Id;
            attr.role_attr = role.Attr;
            Send(session, MsgNo.RoleAttrRes, attr);

            RoleInfoRes info = new RoleInfoRes();
            info.role_info = role.Info;
            Send(session, MsgNo.RoleInfoRes, info);

            ItemGetRes items = new ItemGetRes();
            items.item_infos.AddRange(role.Items);
            items.current = role.Items.Count;
            items.max = BagSize;
            Send(session, MsgNo.ItemGetRes, items);

            // Equipment and skills are registered per role: they travel with the role's unit id.
            EquipsTrap equips = new EquipsTrap();
            equips.equips.AddRange(role.Equips);
            Send(session, MsgNo.EquipsTrap, equips, role.Id);

            EquipGridsTrap grids = new EquipGridsTrap();
            grids.grid_infos.AddRange(role.Grids);
            Send(session, MsgNo.EquipGridsTrap, grids, role.Id);

            SkillInfosTrap skills = new SkillInfosTrap();
            skills.skill_infos.AddRange(role.Skills);
            Send(session, MsgNo.SkillInfosTrap, skills, role.Id);

            Send(session, MsgNo.SkillSlotInfosTrap, role.Slots, role.Id);

            QuestGetRes quests = new QuestGetRes();
            foreach (PendingQuestInfo quest in role.Quests)
            {
                switch ((QuestType)_data.Quests[quest.data_id].type)
                {
                    case QuestType.MainQuest:
                        quests.main_quest_infos.Add(quest);
                        break;
                    case QuestType.BranchQuest:
                        quests.branch_quest_infos.Add(quest);
                        break;
                    case QuestType.DailyQuest:
                        quests.daily_quest_infos.Add(quest);
                        break;
                    case QuestType.ActiveQuest:
                        quests.active_quest_infos.Add(quest);
                        break;
                    case QuestType.GuideQuest:
                        quests.guide_quest_infos.Add(quest);
                        break;
                }
            }
            quests.active_count = Activeness(role);
            quests.award_ids.AddRange(ActiveAwards(role));
            Send(session, MsgNo.QuestGetRes, quests);
            Send(session, MsgNo.SocialAlwaysRoleNtf, new SocialAlwaysRoleNtf { role_info = AlwaysOf(role) });
        }

        // Skill_Get_Combo_Skill_Infos_Req -> Res: the combo skills the role has learned.
        private void OnSkillGetComboSkillInfosReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            SkillGetComboSkillInfosRes res = new SkillGetComboSkillInfosRes();
            foreach (SkillInfo skill in role.Skills)
            {
                SkillData data;
                if (_data.Skills.TryGetValue(skill.id, out data) && data.type == 1)
                {
                    res.combo_skill_infos.Add(skill);
                }
            }
            Send(session, MsgNo.SkillGetComboSkillInfosRes, res, role.Id);
        }
    }
}
