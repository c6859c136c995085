/*
 * Drives a fighting unit from server fight messages: the constructor registers per-unit handlers
 * for attack replies, hit, attribute and buff traps plus a FIGHT_CHECK_DIE listener, and
 * DestroySelf removes them again. An attack reply starts Attack, which schedules OnHit after the
 * phase's animation and travel delay; hit traps for the same attack sequence are stored in
 * _hitInfos and applied to each defender when that timer fires. Hits with sequence 0 skip the
 * timer and go straight to the die check. Attribute traps can revive a unit, and buff traps keep
 * BuffMgr and the Distort flag current.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI;
using Herm;
using ProtoBuf;

namespace Lannono.Logic.Fight
{
    public class Unit : Entity
    {
        #region 属性
        public Attr Attr
        {
            get;
            private set;
        }

        public bool IsAlive
        {
            get;
            private set;
        }

        public int GroupColor
        {
            get
            {
                return CltUnit.GroupColor;
            }
        }
        #endregion

        #region 方法
        public Unit(Culture.Unit cltUnit) :
            base(cltUnit)
        {
            // IsAlive starts true; Die clears it and Revive sets it again.
            Attr = new Attr(cltUnit);
            IsAlive = true;

            // Each handler is keyed by this unit's Id, so DestroySelf must run to drop them once
            // the unit goes away.
            Channel.Register(Id, (int)MSG_IDS_CS.FightAttackRly, OnFightAttackRly);
            Channel.Register(Id, (int)MSG_IDS_CS.FightHitTrap, OnFightHitTrap);
            Channel.Register(Id, (int)MSG_IDS_CS.FightAttrTrap, OnFightAttrTrap);
            Channel.Register(Id, (int)MSG_IDS_CS.FightBuffAddTrap, OnFightBuffAddTrap);
            Channel.Register(Id, (int)MSG_IDS_CS.FightBuffDeleteTrap, OnFightBuffDeleteTrap);

            EvtDispatcher.Register((int)GameEvent.FIGHT_CHECK_DIE, CheckDie, Id);
            // Buffs already held when the unit is created are scanned so Distort matches them
            // before any buff trap arrives.
            Dictionary<int, Buff> buffDic = Singleton<BuffMgr>.Instance.GetBUffs(Id);
            foreach (var buff in buffDic)
            {
                if (buff.Value.GetData().effect.type == 251)
                {
                    Distort = true;
                }
            }
        }

        protected override void OnAddUnits()
        {
            Singleton<Scene>.Instance.AddUnit(this);
        }

        public override bool IsEntity()
        {
            return false;
        }

        public virtual void DestroySelf()
        {
            Channel.Remove(Id, (int)MSG_IDS_CS.FightAttackRly, OnFightAttackRly);
            Channel.Remove(Id, (int)MSG_IDS_CS.FightHitTrap, OnFightHitTrap);
            Channel.Remove(Id, (int)MSG_IDS_CS.FightAttrTrap, OnFightAttrTrap);
            Channel.Remove(Id, (int)MSG_IDS_CS.FightBuffAddTrap, OnFightBuffAddTrap);
            Channel.Remove(Id, (int)MSG_IDS_CS.FightBuffDeleteTrap, OnFightBuffDeleteTrap);
            // Event listeners are removed after the UI_SHOW_UNITBOARD dispatch; the main role
            // keeps its buffs and role record, while other units have both cleared.
            EvtDispatcher.Dispatch((int)GameEvent.UI_SHOW_UNITBOARD, Id);
            EvtDispatcher.Remove((int)GameEvent.FIGHT_CHECK_DIE, CheckDie, Id);
            if (Id != Helper.MainRole.Id)
            {
                Singleton<BuffMgr>.Instance.OnRoleDelete(Id);
                RoleHash.Roles.Destroy(Id);
            }
        }

        public virtual bool IsMainRole()
        {
            return false;
        }

        protected void Attack(SkillData dSkill, PhaseData dPhase, uint seq, ulong targetId, Proto.Com.Vec3 vPos, Proto.Com.Vec3 vDir)
        {
            Unit targetUnit = Singleton<Scene>.Instance.Unit(targetId);

            //意识上线模块 处理伤害也要发送和接收事件
            Context ctx = new Context(this, targetUnit, dSkill, dPhase, vPos, vDir);
            // Listeners of AI_ATTACKEVT get the full context before any hit timing is computed.
            EvtDispatcher.Dispatch((int)GameEvent.AI_ATTACKEVT, ctx, Id);

            //这个写法就是为了处理一个伤害起始动画（BuffEffect）。boss的远程物理动作。
            int nTrackEffectWaitTime = 0;
            if (dPhase.track_effect_id != 0)
            {
                // Travel time is the distance in scene units times 1000, integer-divided by the
                // track speed; for example distance 5.5 gives 5500, and speed 1100 adds 5 to the
                // delay.
                int nDis = (int)(UnityEngine.Vector3.Distance(targetUnit.Transform.position, Transform.position) * 1000);
                nTrackEffectWaitTime = nDis / dPhase.track_effect_speed;
            }

            HitContext ctx2 = new HitContext(seq, dPhase, 0);
            // OnHit fires after attack animation + travel time + effect wait, so only hit infos
            // stored for this seq before then are applied.
            Helper.TimerHeap.CreateTimer(dPhase.attack_animation_time + nTrackEffectWaitTime + dPhase.effect_wait_animation_time, OnHit, ctx2);
        }

        private void OnHit(object param)
        {
            HitContext ctx = param as HitContext;
            uint seq = ctx.Seq;
            // The seq entry is removed whether or not it was found, so each attack's hits are
            // applied at most once.
            if (_hitInfos.ContainsKey(seq))
            {
                foreach (HitInfo hitInfo in _hitInfos[seq])
                {
                    Unit unit = Singleton<Scene>.Instance.Unit(hitInfo.defer_id);
                    if (unit != null)
                    {
                        bool flyText = false;
                        // Floating text is shown only when the main role is the attacker or the
                        // defender.
                        if (IsMainRole() || unit.IsMainRole())
                        {
                            flyText = true;
                        }
                        // Calls Hurt on the defender, not on this unit, so the FIGHT_HURT event is
                        // dispatched under the defender's Id.
                        unit.Hurt(Id, ctx.Phase, flyText, hitInfo);
                    }
                }
            }
            _hitInfos.Remove(seq);
        }

        private void Hurt(ulong attackerId, PhaseData dPhase, bool flyText, HitInfo hitInfo)
        {
            HurtContext ctx2 = new HurtContext(attackerId, dPhase, flyText, hitInfo);
            EvtDispatcher.Dispatch((int)GameEvent.FIGHT_HURT, ctx2, Id);
            //fight player die
            CheckDie(hitInfo);
        }

        private void CheckDie(object obj)
        {
            // The argument is treated as a HitInfo, both from Hurt and from FIGHT_CHECK_DIE
            // dispatches in BuffHitInfo.
            if ((obj as HitInfo).is_dead)
            {
                Die();
            }
        }
        protected void Die()
        {
            IsAlive = false;
            // FIGHT_REMOVE_HITEFFECT goes out twice: at once for this Id, and again after 1000
            // timer units without an Id.
            Helper.TimerHeap.CreateTimer(1000, (object obj) =>
            {
                EvtDispatcher.Dispatch((int)GameEvent.FIGHT_REMOVE_HITEFFECT, null);
            }, null);

            EvtDispatcher.Dispatch((int)GameEvent.FIGHT_REMOVE_HITEFFECT, null, Id);
            // Hook for subclasses; the base version sends nothing.
            SendUnitDieEvt();
        }

        protected virtual void SendUnitDieEvt() { }

        protected void Revive()
        {
            IsAlive = true;
            EvtDispatcher.Dispatch((int)GameEvent.FIGHT_UNIT_REMOVE, null, Id);
        }

        private void OnFightAttackRly(MsgBody mb, int extId)
        {
            // A safety-zone error kills only the main role; any other non-success code shows a
            // notice, and the reply is still processed and attacked with below.
            if (Id == Helper.MainRole.Id && mb.err_code == (int)MSG_STATUS_CODE.SAFETY_ZONE_ERROR)
            {
                Die();
            }
            else
            {
                if (mb.err_code != (int)MSG_STATUS_CODE.SUCCESS)
                {
                    EvtDispatcher.Dispatch((int)GameEvent.SYS_SHOW_NOTICEMSG, mb.err_code);
                }
            }

            FightAttackRly msg = mb.GetValue<FightAttackRly>(extId);
            PhaseData dPhase = PhaseHash.GetUnit(msg.phase_id, true);
            SkillData dSkill = DataMgr.Wrapper.SkillHash.GetUnit(dPhase.skill_id, true);
            // PLAYER_SKILL is sent only for the skill's first phase, so later phases of the same
            // skill do not repeat it.
            if (dSkill.phase_ids[0] == msg.phase_id)
            {
                EvtDispatcher.Dispatch((int)GameEvent.PLAYER_SKILL, dSkill, Id);
            }
            ulong targetId = 0;
            // With no defenders the target id stays 0.
            if (msg.defer_ids.Count > 0)
            {
                targetId = msg.defer_ids[0];
            }
            Attack(dSkill, dPhase, msg.attack_seq, targetId, msg.target_pos, msg.target_dir);
        }
        private Dictionary<uint, List<HitInfo>> _hitInfos = new Dictionary<uint, List<HitInfo>>();
        private void OnFightHitTrap(MsgBody mb, int extId)
        {
            FightHitTrap msg = mb.GetValue<FightHitTrap>(extId);
            List<HitInfo> hitInfos = new List<HitInfo>();
            hitInfos.AddRange(msg.hit_infos);
            // Dictionary.Add throws if the same non-zero attack_seq is added again before OnHit
            // removes it.
            if (msg.attack_seq != 0)
            {
                _hitInfos.Add(msg.attack_seq, hitInfos);
            }
            else
            {
                // Sequence 0 has no pending attack timer, so the die check runs right away.
                BuffHitInfo(hitInfos);
            }
        }
        private void BuffHitInfo(List<HitInfo> hitInfos)
        {
            foreach (HitInfo hitInfo in hitInfos)
            {
                // The check is dispatched to each defender still present in the scene, reaching
                // its CheckDie listener.
                if (Singleton<Scene>.Instance.Unit(hitInfo.defer_id) != null)
                    EvtDispatcher.Dispatch((int)GameEvent.FIGHT_CHECK_DIE, hitInfo, hitInfo.defer_id);
            }
        }

        private void OnFightAttrTrap(MsgBody mb, int extId)
        {
            FightAttrTrap msg = mb.GetValue<FightAttrTrap>(extId);
            // HP is read once before the loop, so the revive test compares against the value
            // before this message; for example HP 0 followed by Hp=120 revives the unit.
            int nHp = Attr[AttrType.Hp];
            foreach (var attr in msg.attrs)
            {
                Attr[(AttrType)attr.type] = attr.val;
                if (attr.type == (int)AttrType.Hp && nHp <= 0 && attr.val > 0)
                {
                    Revive();
                }
            }
        }

        private void OnFightBuffAddTrap(MsgBody mb, int extId)
        {
            FightBuffAddTrap msg = mb.GetValue<FightBuffAddTrap>(extId);
            Singleton<BuffMgr>.Instance.FightBuffAdd(msg, Id);
            DistortBuff(msg.buff.buff_id, true);
        }

        private void DistortBuff(int buffId, bool distort)
        {
            BuffData data = BuffHash.GetUnit(buffId, true);
            // Only buffs of effect type 251 touch Distort; adding sets it, deleting clears it, and
            // CURTAIN_REMOVE carrying Id is dispatched 1500 timer units later.
            if (data.effect.type == 251)
            {
                Distort = distort;
                Helper.TimerHeap.CreateTimer(1500, (object obj) =>
                {
                    EvtDispatcher.Dispatch((int)GameEvent.CURTAIN_REMOVE, Id);
                }, null);
            }
        }

        private void OnFightBuffDeleteTrap(MsgBody mb, int extId)
        {
            FightBuffDeleteTrap msg = mb.GetValue<FightBuffDeleteTrap>(extId);
            Singleton<BuffMgr>.Instance.FightBuffDelete(msg, Id);
            DistortBuff(msg.buff_id, false);
        }

        /// <summary>
        /// 攻击音效,子类重写该方法
        /// </summary>
        /// <returns></returns>
        public virtual string OnAttackAudioPath()
        {
            ClassesData data = Career.GetUnit(DataId, true);
            // The path is the table entry plus a gender suffix; for example entry "sword" with
            // gender 2 gives "Audio/Effect/Role/swordF".
            return "Audio/Effect/Role/" + data.attack_audio_path + GetGenderstr();
        }

        /// <summary>
        /// 死亡音效,子类重写该方法
        /// </summary>
        /// <returns></returns>
        public virtual string  OnDieAudioPath()
        {
            ClassesData data = Career.GetUnit(DataId, true);
            return "Audio/Effect/Role/" + data.die_audio_path + GetGenderstr();
        }

        /// <summary>
        /// 受击音效,子类重写该方法
        /// </summary>
        /// <returns></returns>
        public virtual string OnHurtAudioPath()
        {
            ClassesData data = Career.GetUnit(DataId, true);
            return "Audio/Effect/Role/" + data.hurt_audio_path + GetGenderstr();
        }

        private string GetGenderstr()
        {
            string gender = string.Empty;
            // Gender 1 maps to "M" and 2 to "F"; any other value adds no suffix.
            if (CltUnit.RoleInfo.gender == 1)
                gender = "M";
            else
            if (CltUnit.RoleInfo.gender == 2)
                gender = "F";
            return gender;
        }
        #endregion
    }
}
