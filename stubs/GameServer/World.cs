// Stand-in for the game server: the NPCs and monsters of a scene, shown to the role that enters it.
using System.Collections.Generic;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace GameServer
{
    /// <summary>
    /// An NPC or a monster standing in a scene where the scene's layout puts it; its role info carries the
    /// NPC or monster data id in classes, as the client reads it.
    /// </summary>
    internal class WorldUnit
    {
        public SpaceEntityType Type;
        public RoleInfo Info;
        public RoleAttr Attr;
        public int Hp;
        public Vec3 Pos;
    }

    public partial class Server
    {
        // Unit ids of NPCs and monsters start far above the role ids.
        private const ulong FirstWorldUnitId = 1UL << 40;

        // The scenes' NPCs and monsters by scene id, made when a role first enters the scene.
        private readonly Dictionary<int, List<WorldUnit>> _worldUnits = new Dictionary<int, List<WorldUnit>>();
        private ulong _nextWorldUnitId = FirstWorldUnitId;
        // The quests each role has handed in, by role id.
        private readonly Dictionary<ulong, HashSet<int>> _questsDone = new Dictionary<ulong, HashSet<int>>();
        // The roles' current HP by role id (their max HP until first hurt).
        private readonly Dictionary<ulong, int> _roleHp = new Dictionary<ulong, int>();

        // SpaceEnterCompletely (the scene is loaded) -> the scene's NPCs and monsters.
        private void OnSpaceEnterCompletely(Session session, MsgBody mb)
        {
            if (session.Role != null)
            {
                Show(session, WorldUnits(session.Role.SceneId));
                EnterSight(session);
                PlayingEntered(session);
            }
        }

        // The units' info and attributes first (the client builds a unit from its role cache), then
        // their visibility.
        private static void Show(Session session, List<WorldUnit> units)
        {
            RoleInfoTrap infos = new RoleInfoTrap();
            RoleAttrTrap attrs = new RoleAttrTrap();
            SpaceVisibleTrap visible = new SpaceVisibleTrap();
            foreach (WorldUnit unit in units)
            {
                infos.role_infos.Add(unit.Info);
                attrs.role_attrs.Add(unit.Attr);
                VisibleInfo info = new VisibleInfo();
                info.id = unit.Info.id;
                info.entity_type = (int)unit.Type;
                info.entity_val = unit.Info.classes;
                info.pos = unit.Pos;
                info.group_color = (int)(unit.Type == SpaceEntityType.Monster ? GroupColor.MonsterRed : GroupColor.GroupColorNone);
                visible.visible_infos.Add(info);
            }
            Send(session, MsgNo.RoleInfoTrap, infos);
            Send(session, MsgNo.RoleAttrTrap, attrs);
            Send(session, MsgNo.SpaceVisibleTrap, visible);
        }

        // FIGHT_ATTACK_RLY: the role pays the skill's MP, its attack is played back to it (its unit's attack reply), each
        // living monster it hits loses phy_attack - phy_defense HP (at least 1) and strikes back the
        // same way; a monster at 0 HP dies (the kill gives exp and counts for quests) and another takes its place, unless
        // its kill cleared the role's run (PlayingKill): a run's target stays down for the rest of it.
        private void OnFightAttackRly(Session session, MsgBody mb)
        {
            Role role = session.Role;
            FightAttackRly attack = mb.GetValue<FightAttackRly>(MsgNo.FightAttackRly);
            if (role == null || attack.attacker_id != role.Id || RoleHp(role) <= 0 || !PaySkill(session, role, attack.phase_id))
            {
                return;
            }
            Send(session, MsgNo.FightAttackRly, attack, role.Id);
            FightHitTrap hits = new FightHitTrap();
            hits.attack_seq = attack.attack_seq;
            List<WorldUnit> units = WorldUnits(role.SceneId);
            List<WorldUnit> dead = new List<WorldUnit>();
            foreach (ulong id in attack.defer_ids)
            {
                WorldUnit unit = units.Find(u => u.Info.id == id && u.Type == SpaceEntityType.Monster);
                if (unit == null || unit.Hp <= 0)
                {
                    continue;
                }
                HitInfo hit = new HitInfo();
                hit.defer_id = unit.Info.id;
                hit.damage = System.Math.Max(1, role.Attr.phy_attack - unit.Attr.phy_defense);
                unit.Hp = System.Math.Max(0, unit.Hp - hit.damage);
                hit.is_dead = unit.Hp == 0;
                hits.hit_infos.Add(hit);
                SendAttr(session, unit.Info.id, AttrType.Hp, unit.Hp);
                if (hit.is_dead)
                {
                    dead.Add(unit);
                }
                else
                {
                    Hurt(session, role, System.Math.Max(1, unit.Attr.phy_attack - role.Attr.phy_defense));
                }
            }
            Send(session, MsgNo.FightHitTrap, hits, role.Id);
            foreach (WorldUnit unit in dead)
            {
                FightRoleKillTrap kill = new FightRoleKillTrap();
                kill.attacker_id = role.Id;
                kill.dead_id = unit.Info.id;
                Send(session, MsgNo.FightRoleKillTrap, kill);
                SpaceExitTrap exit = new SpaceExitTrap();
                exit.role_id = unit.Info.id;
                Send(session, MsgNo.SpaceExitTrap, exit);
                units.Remove(unit);
                KillExp(session, role, unit);
                QuestEvent(session, (int)Lannono.Logic.EvtType.FightDie, unit.Info.classes, 1);
                if (!PlayingKill(session, unit.Info.classes))
                {
                    Show(session, new List<WorldUnit> { Spawn(units, unit.Type, unit.Info.classes, unit.Pos) });
                }
            }
        }

        // The role loses damage HP; at 0 it dies (a hit with no attack sequence reports the death at once).
        private void Hurt(Session session, Role role, int damage)
        {
            int hp = System.Math.Max(0, RoleHp(role) - damage);
            _roleHp[role.Id] = hp;
            SendAttr(session, role.Id, AttrType.Hp, hp);
            WearDurability(session, role, 1);
            if (hp == 0)
            {
                FightHitTrap die = new FightHitTrap();
                HitInfo hit = new HitInfo();
                hit.defer_id = role.Id;
                hit.damage = damage;
                hit.is_dead = true;
                die.hit_infos.Add(hit);
                Send(session, MsgNo.FightHitTrap, die, role.Id);
            }
        }

        private int RoleHp(Role role)
        {
            int hp;
            return _roleHp.TryGetValue(role.Id, out hp) ? hp : role.Attr.max_hp;
        }

        // One attribute of the unit (its HP, its MP), as its attribute trap.
        private static void SendAttr(Session session, ulong unitId, AttrType type, int val)
        {
            FightAttrTrap attrs = new FightAttrTrap();
            attrs.attrs.Add(new TypeVal { type = (int)type, val = val });
            Send(session, MsgNo.FightAttrTrap, attrs, unitId);
        }

        // SpaceMapSwitchNtf (the walk goes to another scene through a map point) -> SpaceTransferTrap.
        private void OnSpaceMapSwitchNtf(Session session, MsgBody mb)
        {
            SpaceMapSwitchNtf ntf = mb.GetValue<SpaceMapSwitchNtf>(MsgNo.SpaceMapSwitchNtf);
            if (session.Role != null)
            {
                Transfer(session, ntf.portal_id);
            }
        }

        // SpaceTransferReq (an NPC's teleport) -> SpaceTransferTrap, paid with the portal's money cost;
        // a role short of it stays where it is (its money again, status MoneyUnenough).
        private void OnSpaceTransferReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            SpaceTransferReq req = mb.GetValue<SpaceTransferReq>(MsgNo.SpaceTransferReq);
            PortalData portal = _data.Portals.Find(p => p.id == req.portal_id);
            if (role == null || portal == null)
            {
                return;
            }
            foreach (TypeParamVal cost in portal.cost)
            {
                MoneyInfo money = role.Info.money_infos.Find(m => m.m_type == cost.param);
                if (cost.type == (int)GenralType.Money && (money == null || money.m_val < cost.val))
                {
                    SendMoney(session, role, (int)ErrorCode.MoneyUnenough);
                    return;
                }
            }
            foreach (TypeParamVal cost in portal.cost)
            {
                if (cost.type == (int)GenralType.Money)
                {
                    role.Info.money_infos.Find(m => m.m_type == cost.param).m_val -= cost.val;
                }
            }
            RoleInfoTrap info = new RoleInfoTrap();
            info.role_infos.Add(role.Info);
            Send(session, MsgNo.RoleInfoTrap, info);
            Transfer(session, portal.id);
        }

        // The role goes to the map point of the portal: to the point's scene, where the client enters
        // it anew, or within the scene it stands in.
        private void Transfer(Session session, int portalId)
        {
            PortalData portal = _data.Portals.Find(p => p.id == portalId);
            LayoutData point = portal == null ? null : _data.Layouts.Find(l => l.entity_val == portal.entity_id && l.entity_type == (int)SpaceEntityType.SpaceEntityType_Map_Point);
            SceneData scene = point == null ? null : _data.Scenes.Find(sc => sc.layout_id == point.id);
            if (scene == null)
            {
                return;
            }
            MoveRole(session, scene.id, new Vec3 { x = point.x, y = point.y, z = point.z });
        }

        // The role stands at pos in the scene (SpaceTransferTrap): the client enters that scene anew, or jumps within
        // the one it is in.
        private static void MoveRole(Session session, int sceneId, Vec3 pos)
        {
            Role role = session.Role;
            role.SceneId = sceneId;
            role.Pos = pos;
            SpaceTransferTrap trap = new SpaceTransferTrap();
            trap.scene_id = sceneId;
            trap.pos = pos;
            trap.angle = role.Angle;
            Send(session, MsgNo.SpaceTransferTrap, trap, role.Id);
        }

        // QuestAcceptReq -> QuestAcceptRes: a quest the role holds unaccepted is now pending.
        private void OnQuestAcceptReq(Session session, MsgBody mb)
        {
            PendingQuestInfo quest = HeldQuest(session, mb.GetValue<QuestAcceptReq>(MsgNo.QuestAcceptReq).quest_id, QuestState.QST_ACCEPTABLE);
            if (quest == null)
            {
                return;
            }
            quest.cur_state = (int)QuestState.QST_PENDING;
            QuestAcceptRes res = new QuestAcceptRes();
            res.quest_id = quest.data_id;
            res.cur_state = quest.cur_state;
            Send(session, MsgNo.QuestAcceptRes, res);
        }

        // The quest of the session's role with the id, if it is in the state (null otherwise).
        private static PendingQuestInfo HeldQuest(Session session, int questId, QuestState state)
        {
            PendingQuestInfo quest = session.Role == null ? null : session.Role.Quests.Find(q => q.data_id == questId);
            return quest != null && quest.cur_state == (int)state ? quest : null;
        }

        // QuestEvtNtf: an event the client saw (an NPC talked to, ...) counts toward the matching
        // conditions of the role's pending quests; a quest whose conditions are all met is complete.
        private void OnQuestEvtNtf(Session session, MsgBody mb)
        {
            TypeParamVal evt = mb.GetValue<QuestEvtNtf>(MsgNo.QuestEvtNtf).quest_evt;
            if (session.Role != null && evt != null)
            {
                QuestEvent(session, evt.type, evt.param, evt.val);
            }
        }

        private void QuestEvent(Session session, int type, int param, int val)
        {
            foreach (PendingQuestInfo quest in session.Role.Quests)
            {
                if (quest.cur_state != (int)QuestState.QST_PENDING)
                {
                    continue;
                }
                QuestData data = _data.Quests[quest.data_id];
                QuestCondTrap trap = new QuestCondTrap();
                trap.quest_id = quest.data_id;
                bool done = true;
                for (int i = 0; i < quest.conds.Count; i++)
                {
                    StateCond cond = quest.conds[i];
                    int need = data.complete_conds[i].val;
                    if (cond.type == type && cond.param == param && cond.cumulative_val < need)
                    {
                        cond.cumulative_val = System.Math.Min(need, cond.cumulative_val + val);
                        trap.conds.Add(cond);
                    }
                    done &= cond.cumulative_val >= need;
                }
                if (trap.conds.Count == 0)
                {
                    continue;
                }
                Send(session, MsgNo.QuestCondTrap, trap);
                if (done)
                {
                    quest.cur_state = (int)QuestState.QST_COMPLETED;
                    QuestCompleteTrap complete = new QuestCompleteTrap();
                    complete.quest_id = quest.data_id;
                    Send(session, MsgNo.QuestCompleteTrap, complete);
                    ActiveQuestDone(session, data);
                }
            }
        }

        // QuestCommitReq -> the quest's exp (levelling the role as a kill's does) and money on the role (RoleInfoTrap), its
        // items in the bag, then QuestCommitRes: a completed quest is handed in and leaves the role's list.
        private void OnQuestCommitReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            PendingQuestInfo quest = HeldQuest(session, mb.GetValue<QuestCommitReq>(MsgNo.QuestCommitReq).quest_id, QuestState.QST_COMPLETED);
            if (quest == null)
            {
                return;
            }
            role.Quests.Remove(quest);
            QuestData data = _data.Quests[quest.data_id];
            GainExp(role, data.exp);
            foreach (TypeVal reward in data.reward_moneys)
            {
                MoneyInfo money = role.Info.money_infos.Find(m => m.m_type == reward.type);
                if (money == null)
                {
                    money = new MoneyInfo();
                    money.m_type = reward.type;
                    role.Info.money_infos.Add(money);
                }
                money.m_val += reward.val;
            }
            // The award items of the role's class, or of every class (type 0, the client's universalClasses).
            foreach (TypeParamVal award in data.items)
            {
                if (award.type == 0 || award.type == role.Info.classes)
                {
                    GiveItem(session, role, award.param, award.val, false);
                }
            }
            RoleInfoTrap info = new RoleInfoTrap();
            info.role_infos.Add(role.Info);
            Send(session, MsgNo.RoleInfoTrap, info);

            QuestCommitRes res = new QuestCommitRes();
            res.quest_id = quest.data_id;
            Send(session, MsgNo.QuestCommitRes, res);
            QuestEvent(session, (int)Lannono.Logic.EvtType.QuestCommit, 0, 1);
            Done(role).Add(quest.data_id);
            OfferQuests(session, role);
        }

        // Of each quest type that the role holds none of, the first quest in the table that it has not handed in and
        // may take is offered: the next of a handed-in quest, or one that a risen level lets it take.
        private void OfferQuests(Session session, Role role)
        {
            foreach (QuestData next in _data.Quests.Values)
            {
                if (!Done(role).Contains(next.id) && CanAccept(role, next) && !role.Quests.Exists(q => _data.Quests[q.data_id].type == next.type))
                {
                    QuestNewTrap trap = new QuestNewTrap();
                    PendingQuestInfo offered = PendingQuest(next);
                    role.Quests.Add(offered);
                    trap.pending_quest_info.Add(offered);
                    Send(session, MsgNo.QuestNewTrap, trap);
                }
            }
        }

        // The quests the role has handed in.
        private HashSet<int> Done(Role role)
        {
            HashSet<int> done;
            if (!_questsDone.TryGetValue(role.Id, out done))
            {
                done = new HashSet<int>();
                _questsDone[role.Id] = done;
            }
            return done;
        }

        /// <summary>
        /// The quest offered to a role: not yet accepted, with one condition (nothing done) per
        /// completion condition.
        /// </summary>
        private static PendingQuestInfo PendingQuest(QuestData quest)
        {
            PendingQuestInfo info = new PendingQuestInfo();
            info.data_id = quest.id;
            info.cur_state = (int)QuestState.QUEST_STATE_ACCEPT;
            foreach (TypeParamVal cond in quest.complete_conds)
            {
                StateCond state = new StateCond();
                state.type = cond.type;
                state.param = cond.param;
                info.conds.Add(state);
            }
            return info;
        }

        private List<WorldUnit> WorldUnits(int sceneId)
        {
            List<WorldUnit> units;
            if (_worldUnits.TryGetValue(sceneId, out units))
            {
                return units;
            }
            units = new List<WorldUnit>();
            SceneData scene = _data.Scenes.Find(s => s.id == sceneId);
            foreach (LayoutData row in _data.Layouts)
            {
                if (scene == null || row.id != scene.layout_id ||
                    (row.entity_type != (int)SpaceEntityType.Npc && row.entity_type != (int)SpaceEntityType.Monster))
                {
                    continue;
                }
                Spawn(units, (SpaceEntityType)row.entity_type, row.entity_val, new Vec3 { x = row.x, y = row.y, z = row.z });
            }
            _worldUnits[sceneId] = units;
            return units;
        }

        // A new NPC or monster of the data id at pos, added to units. Monsters have the server's own
        // values, by the level of their row (MonsterAttr).
        private WorldUnit Spawn(List<WorldUnit> units, SpaceEntityType type, int dataId, Vec3 pos)
        {
            WorldUnit unit = new WorldUnit();
            unit.Type = type;
            unit.Info = new RoleInfo();
            unit.Info.id = _nextWorldUnitId++;
            unit.Info.classes = dataId;
            unit.Info.level = 1;
            unit.Attr = NewAttr(unit.Info.id);
            if (type == SpaceEntityType.Monster)
            {
                MonsterAttr(unit);
            }
            unit.Hp = unit.Attr.max_hp;
            unit.Pos = pos;
            units.Add(unit);
            return unit;
        }
    }
}
