/*
 * Keeps a per-role table of combat attributes and active buffs on the client. Attr copies a role's
 * attribute block into a dictionary keyed by the int value of AttrType and exposes it through an
 * indexer. BuffMgr is a singleton that holds, for each role id, a map from buff id to Buff.
 * FightBuffAdd and FightBuffDelete apply server notifications to that map and dispatch
 * FightBuffAdd or FightBuffDelete events with the buff id and role id, while OnRoleDelete drops a
 * role's whole map. Each Buff records its lifetime and the local moment it was created, so its
 * elapsed and total time can be read in seconds.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using ProtoBuf;

namespace Lannono.Logic.Fight
{
    /// <summary>
    /// Attribute values are stored as ints in one dictionary, and only the keys written by the
    /// Culture.Unit constructor exist in it.
    /// </summary>
    public class Attr
    {
        /// <summary>
        /// Assigns the other instance's dictionary reference rather than copying its entries, so
        /// both Attr objects share one table and a write through either indexer is seen by both.
        /// </summary>
        public Attr(Attr other)
        {
            _attrs = other._attrs;
        }

        public Attr(Culture.Unit cltUnit)
        {
            // With no attribute block the dictionary stays empty, so any later read through the
            // indexer throws KeyNotFoundException.
            if (cltUnit.RoleAttr == null)
            {
                return;
            }

            // Each listed AttrType slot takes the matching RoleAttr field; a type not listed here
            // gets no entry at all.
            _attrs[(int)AttrType.AttrStrength] = cltUnit.RoleAttr.strength;
            _attrs[(int)AttrType.AttrAgility] = cltUnit.RoleAttr.agility;
            _attrs[(int)AttrType.AttrSpirit] = cltUnit.RoleAttr.spirit;
            _attrs[(int)AttrType.AttrMagic] = cltUnit.RoleAttr.magic;

            _attrs[(int)AttrType.AttrMaxHp] = cltUnit.RoleAttr.max_hp;
            _attrs[(int)AttrType.AttrMaxMp] = cltUnit.RoleAttr.max_mp;
            _attrs[(int)AttrType.AttrBaseMaxHp] = cltUnit.RoleAttr.max_hp; // 初始最大生命固定
            _attrs[(int)AttrType.AttrBaseMaxMp] = cltUnit.RoleAttr.max_mp; // 初始最大魔法值固定
            // A role enters with full HP and MP; FightAttrTrap updates them afterwards.
            _attrs[(int)AttrType.Hp] = cltUnit.RoleAttr.max_hp;
            _attrs[(int)AttrType.Mp] = cltUnit.RoleAttr.max_mp;

            _attrs[(int)AttrType.AttrHpRecover] = cltUnit.RoleAttr.hp_recover;
            _attrs[(int)AttrType.AttrMpRecover] = cltUnit.RoleAttr.mp_recover;
            
            _attrs[(int)AttrType.AttrAttackSpeedPer] = cltUnit.RoleAttr.attack_speed_per;
            _attrs[(int)AttrType.AttrMoveSpeedPer] = cltUnit.RoleAttr.move_speed_per;

            _attrs[(int)AttrType.AttrPhyAttack] = cltUnit.RoleAttr.phy_attack;
            _attrs[(int)AttrType.AttrPhyAttackPer] = cltUnit.RoleAttr.phy_attack_per;
            _attrs[(int)AttrType.AttrMagicAttack] = cltUnit.RoleAttr.magic_attack;
            _attrs[(int)AttrType.AttrMagicAttackPer] = cltUnit.RoleAttr.magic_attack_per;

            _attrs[(int)AttrType.AttrPhyDefense] = cltUnit.RoleAttr.phy_defense;
            _attrs[(int)AttrType.AttrPhyDefensePer] = cltUnit.RoleAttr.phy_defense_per;
            _attrs[(int)AttrType.AttrMagicDefense] = cltUnit.RoleAttr.magic_defense;
            _attrs[(int)AttrType.AttrMagicDefensePer] = cltUnit.RoleAttr.magic_defense_per;

            _attrs[(int)AttrType.AttrPhyPenetration] = cltUnit.RoleAttr.phy_pen_app;
            _attrs[(int)AttrType.AttrMagicPenetration] = cltUnit.RoleAttr.magic_pen_app;
            _attrs[(int)AttrType.AttrPhyAntiPenetration] = cltUnit.RoleAttr.phy_anti_pen_app;
            _attrs[(int)AttrType.AttrMagicAntiPenetration] = cltUnit.RoleAttr.magic_anti_pen_app;

            _attrs[(int)AttrType.AttrPhysicsCritDmg] = cltUnit.RoleAttr.phy_crit_damage;
            _attrs[(int)AttrType.AttrMagicCritDmg] = cltUnit.RoleAttr.magic_crit_damage;
            _attrs[(int)AttrType.AttrPhysicsAntiCritDmg] = cltUnit.RoleAttr.phy_anti_crit_damage;
            _attrs[(int)AttrType.AttrMagicAntiCritDmg] = cltUnit.RoleAttr.magic_anti_crit_damage;

            _attrs[(int)AttrType.AttrPhysicsCritRate] = cltUnit.RoleAttr.phy_crit_rate;
            _attrs[(int)AttrType.AttrMagicCritRate] = cltUnit.RoleAttr.magic_crit_rate;
            _attrs[(int)AttrType.AttrPhysicsAntiCritRate] = cltUnit.RoleAttr.phy_anti_crit_rate;
            _attrs[(int)AttrType.AttrMagicAntiCritRate] = cltUnit.RoleAttr.magic_anti_crit_rate;

            _attrs[(int)AttrType.AttrPhysicsCritDmgApp] = cltUnit.RoleAttr.phy_crit_damage_app;
            _attrs[(int)AttrType.AttrMagicCritDmgApp] = cltUnit.RoleAttr.magic_crit_damage_app;
            _attrs[(int)AttrType.AttrPhysicsAntiCritDmgApp] = cltUnit.RoleAttr.phy_anti_crit_damage_app;
            _attrs[(int)AttrType.AttrMagicAntiCritDmgApp] = cltUnit.RoleAttr.magic_anti_crit_damage_app;

            _attrs[(int)AttrType.AttrPhysicsFocus] = cltUnit.RoleAttr.phy_focus;
            _attrs[(int)AttrType.AttrPhysicsDisperse] = cltUnit.RoleAttr.phy_disperse;
            _attrs[(int)AttrType.AttrMagicFocus] = cltUnit.RoleAttr.magic_focus;
            _attrs[(int)AttrType.AttrMagicDisperse] = cltUnit.RoleAttr.magic_disperse;

            _attrs[(int)AttrType.AttrPhysicsHitRate] = cltUnit.RoleAttr.phy_hit_rate;
            _attrs[(int)AttrType.AttrPhysicsDodgeRate] = cltUnit.RoleAttr.phy_dodge_rate;
            _attrs[(int)AttrType.AttrMagicHitRate] = cltUnit.RoleAttr.magic_hit_rate;
            _attrs[(int)AttrType.AttrMagicDodgeRate] = cltUnit.RoleAttr.magic_dodge_rate;

            _attrs[(int)AttrType.AttrPhysicsBlockRate] = cltUnit.RoleAttr.phy_block_rate;
            _attrs[(int)AttrType.AttrMagicBlockRate] = cltUnit.RoleAttr.magic_block_rate;
            _attrs[(int)AttrType.AttrPhysicsBreakRate] = cltUnit.RoleAttr.phy_break_rate;
            _attrs[(int)AttrType.AttrMagicBreakRate] = cltUnit.RoleAttr.magic_break_rate;

            _attrs[(int)AttrType.AttrPhysicsDamageApp] = cltUnit.RoleAttr.phy_damage_app;
            _attrs[(int)AttrType.AttrMagicDamageApp] = cltUnit.RoleAttr.magic_damage_app;
            _attrs[(int)AttrType.AttrPhysicsAntiDamageApp] = cltUnit.RoleAttr.phy_anti_damage_app;
            _attrs[(int)AttrType.AttrMagicAntiDamageApp] = cltUnit.RoleAttr.magic_anti_damage_app;
            _attrs[(int)AttrType.AT_CONTROL_DEGREE] = cltUnit.RoleAttr.control_degree;
            _attrs[(int)AttrType.AT_MaxRage] = cltUnit.RoleAttr.max_rage;
            _attrs[(int)AttrType.AT_PhysicFuryPer] = cltUnit.RoleAttr.phy_fury_per;
            _attrs[(int)AttrType.AT_MagicFuryPer] = cltUnit.RoleAttr.magic_fury_per;
            _attrs[(int)AttrType.AT_ReducePhysicFuryPer] = cltUnit.RoleAttr.phy_anti_fury_per;
            _attrs[(int)AttrType.AT_ReduceMagicFuryPer] = cltUnit.RoleAttr.magic_anti_fury_per;
            _attrs[(int)AttrType.AT_PhysicAttackMinPower] = cltUnit.RoleAttr.phy_attack_min;
            _attrs[(int)AttrType.AT_MagicAttackMinPower] = cltUnit.RoleAttr.magic_attack_min;
            _attrs[(int)AttrType.AT_PhysicCritPer] = cltUnit.RoleAttr.phy_crit_per;
            _attrs[(int)AttrType.AT_MagicCritPer] = cltUnit.RoleAttr.magic_crit_per;
            _attrs[(int)AttrType.AT_PhysicPenetrationPer] = cltUnit.RoleAttr.phy_pen_per;
            _attrs[(int)AttrType.AT_MagicPenetrationPer] = cltUnit.RoleAttr.magic_pen_per;
            _attrs[(int)AttrType.AT_PhysicLifePer] = cltUnit.RoleAttr.phy_life_per;
            _attrs[(int)AttrType.AT_MagicLifePer] = cltUnit.RoleAttr.magic_life_per;
            _attrs[(int)AttrType.AT_PhysicManaPer] = cltUnit.RoleAttr.phy_mana_per;
            _attrs[(int)AttrType.AT_MagicManaPer] = cltUnit.RoleAttr.magic_mana_per;
            _attrs[(int)AttrType.AT_IgnorePhysicHitPer] = cltUnit.RoleAttr.phy_ignore_hit_per;
            _attrs[(int)AttrType.AT_IgnoreMagicHitPer] = cltUnit.RoleAttr.magic_ignore_hit_per;
            _attrs[(int)AttrType.AT_IgnorePhysicDodgePer] = cltUnit.RoleAttr.phy_ignore_dodge_per;
            _attrs[(int)AttrType.AT_IgnoreMagicDodgePer] = cltUnit.RoleAttr.magic_ignore_dodge_per;
            _attrs[(int)AttrType.AT_IgnorePhysicParryPer] = cltUnit.RoleAttr.phy_ignore_parry_per;
            _attrs[(int)AttrType.AT_IgnoreMagicParryPer] = cltUnit.RoleAttr.magic_ignore_parry_per;
        }

        private Dictionary<int, int> _attrs = new Dictionary<int, int>();

        /// <summary>
        /// The getter indexes the dictionary directly, so a type that was never filled throws
        /// KeyNotFoundException rather than returning zero.
        /// </summary>
        public int this[AttrType type]
        {
            get { return _attrs[(int)type]; }
            set
            {
                // A value cast to AttrType that matches no declared member is dropped without
                // being stored.
                if (!Enum.IsDefined(typeof(AttrType), type))
                {
                    return;
                }

                // Because the current value is read before the write, only a type that already has
                // an entry can be set; a declared type the constructor never filled throws here
                // and is not added.
                var old = _attrs[(int)type];
                _attrs[(int)type] = value;
            }
        }
    }


    /// <summary>
    /// A single buff on a role: its config id, its Overlap value and its lifetime in milliseconds
    /// as received from the server.
    /// </summary>
    public class Buff
    {
        private int _id;
        /// <summary>
        /// _startTime holds DateTime.Now.Ticks taken at construction, so elapsed time counts from
        /// when this object was created on the client.
        /// </summary>
        private long _startTime;
        private int _totalTime;

        public int Overlap { get; set; }


        public Buff(int id, int overlap, int leftMilliseconds)
        {
            _id = id;
            Overlap = overlap;
            _totalTime = leftMilliseconds;
            _startTime = DateTime.Now.Ticks;
        }

        public float GeteElapseSeconds()
        {
            // Ticks are 100-nanosecond units, 10,000,000 per second, so 25,000,000 ticks since
            // creation gives 2.5. The result is not capped at GetTotalSecondTime.
            return ((DateTime.Now.Ticks - _startTime) / 10000000.0f);
        }

        public float GetTotalSecondTime()
        {
            // _totalTime is in milliseconds, so 4500 gives 4.5 seconds.
            return _totalTime / 1000.0f;
        }

        public BuffData GetData()
        {
            // The buff's config is looked up by id on every call; nothing is cached here.
            return DataMgr.Wrapper.BuffHash.GetUnit(_id);
        }
    }


    /// <summary>
    /// Holds the buffs of every role the client has been told about, in one instance obtained
    /// through Singleton.
    /// </summary>
    public class BuffMgr : Singleton<BuffMgr>
    {
        /// <summary>
        /// The outer key is the role id and the inner key the buff id, so a role holds at most one
        /// Buff per buff id.
        /// </summary>
        private Dictionary<ulong, Dictionary<int, Buff>> _roleBuffs;

        public BuffMgr()

        {
            _roleBuffs = new Dictionary<ulong, Dictionary<int, Buff>>();
        }

        /// <summary>
        /// For a known role this returns the stored dictionary itself, so callers share it and can
        /// change it.
        /// </summary>
        public Dictionary<int, Buff> GetBUffs(ulong roleID)
        {
            if (_roleBuffs.ContainsKey(roleID))
            {
                return _roleBuffs[roleID];
            }
            else
            {
                // An unknown role gets a new empty dictionary that is not stored, so adding to it
                // registers nothing in the manager.
                return new Dictionary<int, Buff>();
            }
        }

        public Buff GetBuff(ulong roleID, int buffID)
        {
            // Throws KeyNotFoundException when either the role or the buff id is absent; GetBUffs
            // can be used to test first.
            return _roleBuffs[roleID][buffID];
        }

        public void FightBuffAdd(FightBuffAddTrap trap, ulong roleID)
        {
            Dictionary<int, Buff> buffdic = null;
            // The new map is added before the lookup below, so buffdic always ends up as the
            // stored instance.
            if (_roleBuffs.ContainsKey(roleID) == false)
            {
                buffdic = new Dictionary<int, Buff>();
                _roleBuffs.Add(roleID, buffdic);
            }

            buffdic = _roleBuffs[roleID];
            int buffID = trap.buff.buff_id;
            if (buffdic.ContainsKey(buffID) == false)
            {
                var buff = new Buff(buffID, trap.buff.overlap, trap.buff.downtime);
                buffdic[buffID] = buff;
                Base.EvtDispatcher.Dispatch((int)EvtType.FightBuffAdd, buffID, roleID);
                //根据buffID与roleID
            }
            else
            {
                // A buff id that is already present is replaced by a new Buff. This restarts its
                // elapsed time from now and takes the trap's overlap and downtime, and both
                // branches raise the same FightBuffAdd event.
                buffdic.Remove(buffID);
                Buff buff = new Buff(buffID, trap.buff.overlap, trap.buff.downtime);
                buffdic[buffID] = buff;
                buff.Overlap = trap.buff.overlap;
                Base.EvtDispatcher.Dispatch((int)EvtType.FightBuffAdd, buffID, roleID);
            }
        }

        /// <summary>
        /// Unknown roles are ignored and raise no event.
        /// </summary>
        public void FightBuffDelete(FightBuffDeleteTrap trap, ulong roleID)
        {
            if (_roleBuffs.ContainsKey(roleID))
            {
                _roleBuffs[roleID].Remove(trap.buff_id);
                // For a known role the event is raised whether or not the buff id was in its map.
                Base.EvtDispatcher.Dispatch((int)EvtType.FightBuffDelete, trap.buff_id, roleID);
            }
        }

        /// <summary>
        /// Drops every buff of the role at once; no FightBuffDelete events are raised for them.
        /// </summary>
        public void OnRoleDelete(ulong roleID)
        {
            if (_roleBuffs.ContainsKey(roleID))
            {
                _roleBuffs.Remove(roleID);
            }
        }
    }
}
