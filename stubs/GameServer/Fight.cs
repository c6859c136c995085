// Stand-in for the game server: what a fight costs and gives (MP, exp), potions, death and revive, PK mode.
using System;
using System.Collections.Generic;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace GameServer
{
    public partial class Server
    {
        private static readonly Lazy<Dictionary<int, MonsterData>> _monsterRows = new Lazy<Dictionary<int, MonsterData>>(() =>
        {
            Dictionary<int, MonsterData> rows = new Dictionary<int, MonsterData>();
            foreach (MonsterData row in ServerData.Read<MonsterData>("MonsterHash"))
            {
                rows[row.id] = row;
            }
            return rows;
        });
        private static readonly Lazy<List<ExpData>> _expRows = new Lazy<List<ExpData>>(() => ServerData.Read<ExpData>("ExpHash"));
        private static readonly Lazy<List<BuffData>> _buffRows = new Lazy<List<BuffData>>(() => ServerData.Read<BuffData>("BuffHash"));
        private static readonly Lazy<List<PhaseData>> _skillPhaseRows = new Lazy<List<PhaseData>>(() => ServerData.Read<PhaseData>("PhaseHash"));
        private static readonly Lazy<List<SceneReviveData>> _reviveRows = new Lazy<List<SceneReviveData>>(() => ServerData.Read<SceneReviveData>("SceneReviveHash"));

        // Exp a kill gives per level of the monster (the server's own rule).
        private const int KillExpPerLevel = 20;

        // The roles' current MP by role id (their max MP until first spent).
        private readonly Dictionary<ulong, int> _roleMp = new Dictionary<ulong, int>();

        // A monster's values grow with the level of its row: 100 HP, attack 100 and defence 20 a level.
        private static void MonsterAttr(WorldUnit unit)
        {
            MonsterData row;
            int level = _monsterRows.Value.TryGetValue(unit.Info.classes, out row) ? Math.Max(1, row.level) : 1;
            unit.Info.level = level;
            unit.Attr.max_hp = 100 * level;
            unit.Attr.phy_attack = 100 * level;
            unit.Attr.phy_defense = 20 * level;
        }

        // The skill of the phase costs the role its consume_val of MP (attribute trap); false when the role has too little.
        private bool PaySkill(Session session, Role role, int phaseId)
        {
            PhaseData phase = _skillPhaseRows.Value.Find(p => p.id == phaseId);
            SkillData skill;
            if (phase == null || !_data.Skills.TryGetValue(phase.skill_id, out skill) || !role.Skills.Exists(s => s.id == skill.id))
            {
                return false;
            }
            if (skill.consume_type != (int)AttrType.Mp || skill.consume_val == 0)
            {
                return true;
            }
            int mp = RoleMp(role);
            if (mp < skill.consume_val)
            {
                return false;
            }
            _roleMp[role.Id] = mp - skill.consume_val;
            SendAttr(session, role.Id, AttrType.Mp, mp - skill.consume_val);
            return true;
        }

        private int RoleMp(Role role)
        {
            int mp;
            return _roleMp.TryGetValue(role.Id, out mp) ? mp : role.Attr.max_mp;
        }

        // The killer gains the monster's exp (RoleInfoTrap), and the quests that a risen level lets it take are offered.
        private void KillExp(Session session, Role role, WorldUnit monster)
        {
            GainExp(role, KillExpPerLevel * monster.Info.level);
            RoleInfoTrap info = new RoleInfoTrap();
            info.role_infos.Add(role.Info);
            Send(session, MsgNo.RoleInfoTrap, info);
            OfferQuests(session, role);
        }

        // Exp from a kill or a quest: at the exp of its level the role goes up a level.
        private static void GainExp(Role role, int exp)
        {
            role.Info.exp += exp;
            ExpData need = _expRows.Value.Find(e => e.id == role.Info.level);
            while (need != null && role.Info.exp >= need.exp && _expRows.Value.Exists(e => e.id == role.Info.level + 1))
            {
                role.Info.exp -= need.exp;
                role.Info.level++;
                need = _expRows.Value.Find(e => e.id == role.Info.level);
            }
        }

        // A used potion (an item whose effect is a buff group) restores the HP or MP of its group's first buff, up
        // to the role's max.
        private void UseItemEffect(Session session, Role role, ItemData row, int num)
        {
            BuffData buff = UseItemBuff(row.id);
            if (buff == null || RoleHp(role) <= 0)
            {
                return;
            }
            if (buff.effect.type == (int)FightEffectType.FEFFECT_ADD_HP)
            {
                _roleHp[role.Id] = Math.Min(role.Attr.max_hp, RoleHp(role) + buff.effect.param * num);
                SendAttr(session, role.Id, AttrType.Hp, _roleHp[role.Id]);
            }
            else if (buff.effect.type == (int)FightEffectType.FEFFECT_ADD_MP)
            {
                _roleMp[role.Id] = Math.Min(role.Attr.max_mp, RoleMp(role) + buff.effect.param * num);
                SendAttr(session, role.Id, AttrType.Mp, _roleMp[role.Id]);
            }
        }

        // The first buff of the item's buff group, if its effect is one (a potion).
        private BuffData UseItemBuff(int dataId)
        {
            ItemData row;
            if (!_itemRows.Value.TryGetValue(dataId, out row) || row.effect.type != (int)ItemEffectType.ITEM_EFFECT_BUFF)
            {
                return null;
            }
            return _buffRows.Value.Find(b => b.id == row.effect.param * 10 + 1);
        }

        // FIGHT_REVIVE_NTF: a dead role lives again with its max HP, where it fell (paying the scene's revive
        // cost, SceneReviveHash, if the scene has one) or at its scene's birth point. A cost the bag cannot pay
        // is refused: the error alone, under the request's id.
        private void OnFightReviveNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            FightReviveNtf ntf = mb.GetValue<FightReviveNtf>(MsgNo.FightReviveNtf);
            if (role == null || RoleHp(role) > 0)
            {
                return;
            }
            if (ntf.revive_pos == FightRevivePos.FrpCurPos)
            {
                SceneReviveData cost = _reviveRows.Value.Find(r => r.id == role.SceneId);
                if (cost != null)
                {
                    ItemInfo item = role.Items.Find(i => i.data_id == cost.consume.param && i.overlap_count >= cost.consume.val);
                    if (item == null)
                    {
                        Send(session, MsgNo.FightReviveNtf, null, 0, (int)ErrorCode.ItemUnenough);
                        return;
                    }
                    TakeItem(session, role, item, cost.consume.val);
                }
            }
            else
            {
                LayoutData point = null;
                SceneData scene = _data.Scenes.Find(s => s.id == role.SceneId);
                if (scene != null)
                {
                    point = _data.Layouts.Find(l => l.id == scene.layout_id && l.entity_type == (int)SpaceEntityType.SpaceEntityType_Map_Point);
                }
                if (point != null)
                {
                    MoveRole(session, role.SceneId, new Vec3 { x = point.x, y = point.y, z = point.z });
                }
            }
            _roleHp[role.Id] = role.Attr.max_hp;
            SendAttr(session, role.Id, AttrType.Hp, role.Attr.max_hp);
        }

        // MSG_CS_BATTLE_RESTART (the HUD's jump button, which shows the death screen at once): the role gives up
        // and is dead, to be revived from that screen.
        private void OnFightRestartNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role != null && RoleHp(role) > 0)
            {
                Hurt(session, role, RoleHp(role));
            }
        }

        // C2S_FIGHT_PK_NTF: PK mode on makes the role's group colour GC_KILL (it may attack anyone), off makes it
        // GroupColorNone again; the new colour goes back as FIGHT_GROUP_COLOR_TRAP.
        private void OnFightPKNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            FightGroupColorTrap trap = new FightGroupColorTrap();
            trap.role_id = role.Id;
            trap.group_color = (int)(mb.GetValue<FightPKNtf>(MsgNo.FightPKNtf).ispk ? GroupColor.GC_KILL : GroupColor.GroupColorNone);
            Send(session, MsgNo.FightGroupColorTrap, trap);
        }
    }
}
