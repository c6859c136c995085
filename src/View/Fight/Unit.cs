/*
 * Presents a combat unit on screen, driven by a logic unit found through LogicEntity.
 * OnModelCreate adds a NavMeshAgent that starts disabled and subscribes handlers keyed by the
 * unit's id. Units that are not default roles also load an animator controller and replay current
 * buffs. The handlers turn move, attack, hurt, buff, death and selection events into animation,
 * audio, effects and navigation. MoveTo enables the agent and SetPoint, attacks and stop moves
 * disable it. OnDestroy removes the same subscriptions, and RealTimeDestroy flags pending timers
 * for deletion.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.View.Base;
using UnityEngine;
using UnityEngine.AI;
using Vector3 = UnityEngine.Vector3;

namespace Lannono.View.Fight
{
    public class Unit : Entity
    {
        /// <summary>
        /// This is assigned only in the non-default-role branch of OnModelCreate. PlayAnimation
        /// checks it for null, but Busy, JumpDown and the IsBattle setter read it directly.
        /// </summary>
        protected Animator _animator;
        public NavMeshAgent NavMeshAgent { private set; get; }
        private Logic.Fight.Unit _logicUnit;
        protected Flag _flag;
        private Effect _selectedFx;
        private SkinnedMeshRenderer _skinRenderer;
        /// <summary>
        /// Holds 1 for in battle and 0 for out of battle. Other values are stored without any
        /// animator change.
        /// </summary>
        private int _isBattle;
        /// <summary>
        /// Re-enables the main role's NavMeshAgent once its attack animation has had time to
        /// finish.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Maps each buff id to its effect, with at most one per id, since OnBuffAdd deletes any
        /// existing entry first.
        /// </summary>
        private Dictionary<int, BuffEffect> _buffEffects = new Dictionary<int, BuffEffect>();

        /// <summary>
        /// Set only for units whose exact type is MainRole, Role or Monster; the IsBattle setter
        /// invokes it when entering battle.
        /// </summary>
        private Action<bool> _unitUpdateBattle;
        /// <summary>
        /// Pending timer that restores the animator speed to 1 after a clip played at another
        /// speed.
        /// </summary>
        private Timer _animatorTimer;

        /// <summary>
        /// The cast result is cached only when it is non-null. If LogicEntity is not a logic unit,
        /// every call casts again and returns null.
        /// </summary>
        public Logic.Fight.Unit FightUnit
        {
            get
            {
                if (_logicUnit == null)
                {
                    _logicUnit = LogicEntity as Logic.Fight.Unit;
                }

                return _logicUnit;
            }
        }

        /// <summary>
        /// Leaving battle while the animator is in FightRun or FightIdle switches to Run or Idle,
        /// so the unit does not stay in a combat pose.
        /// </summary>
        public int IsBattle
        {
            get { return _isBattle; }
            protected set
            {
                if (value == 1)
                {
                    _animator.SetBool(AnimatorParamName.IsFighting, true);
                    _unitUpdateBattle.Invoke(true);
                    IsBattleOn();
                }
                else if (value == 0)
                {
                    _animator.SetBool(AnimatorParamName.IsFighting, false);

                    if (_animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorName.FightRun))
                    {
                        PlayAnimation(AnimatorName.Run, false, 1);
                    }

                    if (_animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorName.FightIdle))
                    {
                        PlayAnimation(AnimatorName.Idle, false, 1);
                    }

                    IsBattleOff();
                }

                _isBattle = value;
            }
        }

        /// <summary>
        /// The getter reports 0 when the agent is missing or disabled, so it reads as the effective
        /// navigation speed.
        /// </summary>
        public float MoveSpeed
        {
            set
            {
                if (NavMeshAgent != null)
                {
                    NavMeshAgent.speed = value;
                }
                else
                {
                    if (!NavMeshAgent.enabled)
                    {
                        NavMeshAgent.speed = 0;
                    }
                }
            }
            get
            {
                if (NavMeshAgent == null)
                {
                    return 0;
                }

                if (!NavMeshAgent.enabled)
                {
                    return 0;
                }

                return NavMeshAgent.speed;
            }
        }

        /// <summary>
        /// The agent is added disabled; later MoveTo calls enable it. FightUnit.Transform is
        /// pointed at this view's transform so the logic side can read its placement.
        /// </summary>
        protected override void OnModelCreate()
        {
            base.OnModelCreate();
            ulong id = FightUnit.Id;
            NavMeshAgent = gameObject.AddComponent<NavMeshAgent>();
            NavMeshAgent.radius = 0.5f;
            NavMeshAgent.height = 1f;
            NavMeshAgent.enabled = false;
            NavMeshAgent.speed = 5;
            NavMeshAgent.angularSpeed = 720;
            NavMeshAgent.acceleration = 60;
            NavMeshAgent.stoppingDistance = 0.5F;
            FightUnit.Transform = this.transform;

            // UnitMove is subscribed for every unit, default roles included, while the remaining
            // events are subscribed only for other units.
            EvtDispatcher.Register(EventID.UnitMove, OnMove, id);

            if (!_isDefualtRole)
            {
                //跳跃
                EvtDispatcher.Register(EventID.UnitJump, Jump, id);

                //播表情动作
                EvtDispatcher.Register(EventID.RoleMotion, RoleMotion, id);

                //攻击
                EvtDispatcher.Register(EventID.UnitAttackBegin, OnAttack, id);

                //自动移动
                EvtDispatcher.Register(EventID.UnitAutoMove, OnAutoMove, id);

                //受伤
                EvtDispatcher.Register(EventID.UnitHurted, OnHurt, id);

                //选中目标
                EvtDispatcher.Register(EventID.UnitTargetSelected, OnTargetSelect, id);

                //取消选中
                EvtDispatcher.Register(EventID.UnitTargetCancel, OnTargetCancel, id);

                //设置战斗状态
                EvtDispatcher.Register(EventID.SetBattleState, OnSetBattleState, id);

                //buff添加事件
                EvtDispatcher.Register(EventID.AddBuff, OnBuffAdd, id);
                //buff删除事件
                EvtDispatcher.Register(EventID.DeleteBuff, OnBuffDelete, id);

                //死亡
                EvtDispatcher.Register(EventID.UnitDead, OnDie, id);

                //复活
                EvtDispatcher.Register(EventID.UnitRevived, OnRevive, id);

                //改变模型对应阵营颜色
                EvtDispatcher.Register(EventID.UnitFightGroupColorChange, OnFightGroupColorChange, id);

                _animator = ModelTf.GetComponent<Animator>();
                string path = AnimatorControllerPath();
                // Subclasses supply a controller path through AnimatorControllerPath. The base
                // returns empty, which leaves the model's own controller in place.
                if (path != string.Empty)
                {
                    var aniPath = "Prefabs/Character/" + path;
                    _animator.runtimeAnimatorController = ResourceMgr.Load<RuntimeAnimatorController>(path);
                }

                _skinRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
                
                // Buffs the logic unit already carries are replayed, so a unit created mid-buff
                // shows their effects at once.
                var buffs = Singleton<BuffMgr>.Instance.GetBUffs(id);
                foreach (var buff in buffs)
                {
                    OnBuffAdd(buff.Key);
                }

                // These are exact type checks, so subclasses of these types get no UnitUpdater.
                // SetBattleState is handed over as its callback.
                if (GetType() == typeof(MainRole) || GetType() == typeof(Role) || GetType() == typeof(Monster))
                {
                    var unitUpdater = gameObject.AddComponent<UnitUpdater>();
                    unitUpdater.Init(_animator, SetBattleState);
                    _unitUpdateBattle = unitUpdater.IsBattle;
                }
            }

            // The base GetFlag returns null, so only subclasses that override it get a flag.
            _flag = GetFlag();
        }

        private void Jump(object obj)
        {
            // A jump request is ignored while another action is in its first half; see Busy.
            if (Busy()) return;
            PlayAnimation(AnimatorName.Jump);
        }

        /// <summary>
        /// Converts UnitUpdater's bool into the 1/0 value the IsBattle setter expects.
        /// </summary>
        private void SetBattleState(bool battle)
        {
            if (battle)
            {
                IsBattle = 1;
            }
            else
            {
                IsBattle = 0;
            }
        }

        private void RoleMotion(object obj)
        {
            // The event payload must be a boxed uint, because unboxing any other type throws
            // InvalidCastException.
            uint motionId = (uint)obj;
            string aniName = MotionButtonData.GetUnit((int)motionId).animation;
            Debug.LogError("动作:" + aniName);
            PlayAnimation(aniName);
        }

        protected virtual Flag GetFlag()
        {
            return null;
        }

        protected virtual void IsBattleOn()
        {
        }

        protected virtual void IsBattleOff()
        {
        }

        public override void OnDestroy()
        {
            //flag 的销毁时机比其他界面元素晚,需要显式调用基类销毁方法 

            if (_flag != null)
            {
                _flag.Destroy();
                _flag = null;
            }

            // This must undo exactly the subscriptions made in OnModelCreate, under the same
            // default-role condition, with the same handlers and id.
            ulong id = FightUnit.Id;
            EvtDispatcher.Remove(EventID.UnitMove, OnMove, id);

            if (!_isDefualtRole)
            {
                EvtDispatcher.Remove(EventID.UnitJump, Jump, id);
                EvtDispatcher.Remove(EventID.RoleMotion, RoleMotion, id);
                EvtDispatcher.Remove(EventID.UnitAttackBegin, OnAttack, id);
                EvtDispatcher.Remove(EventID.UnitAutoMove, OnAutoMove, id);
                EvtDispatcher.Remove(EventID.UnitHurted, OnHurt, id);
                EvtDispatcher.Remove(EventID.UnitTargetSelected, OnTargetSelect, id);
                EvtDispatcher.Remove(EventID.UnitTargetCancel, OnTargetCancel, id);
                EvtDispatcher.Remove(EventID.SetBattleState, OnSetBattleState, id);
                EvtDispatcher.Remove(EventID.AddBuff, OnBuffAdd, id);
                EvtDispatcher.Remove(EventID.DeleteBuff, OnBuffDelete, id);
                EvtDispatcher.Remove(EventID.UnitDead, OnDie, id);
                EvtDispatcher.Remove(EventID.UnitRevived, OnRevive, id);
                EvtDispatcher.Remove(EventID.UnitFightGroupColorChange, OnFightGroupColorChange, id);
            }
        }

        public override void RealTimeDestroy()
        {
            base.RealTimeDestroy();
            // Flagging the timers for deletion keeps their callbacks from reaching the agent or
            // animator after teardown.
            if (_timer != null)
            {
                _timer.DeleteTag = true;
                _timer = null;
            }

            if (_animatorTimer != null)
            {
                _animatorTimer.DeleteTag = true;
                _animatorTimer = null;
            }
        }

        protected virtual string AnimatorControllerPath()
        {
            return string.Empty;
        }

        /// <summary>
        /// Every attack puts the unit into battle first. The payload must be a Context carrying the
        /// current phase, skill and target.
        /// </summary>
        protected virtual void OnAttack(object param)
        {
            IsBattle = 1;
            Context context = param as Context;
            PhaseData phase = context.Phase;
            SkillData skill = context.CurSkill;
            Logic.Fight.Unit target = context.Target;
            //对于范围攻击和闪现技能，不朝向而且不瞄准，以免出现问题。如果是自动配置，还会导致死循环
            if (phase.target_range == 1)
            {
                if (target != null)
                {
                    Vector3 dir = context.Target.Position - transform.position;
                    if (dir != Vector3.zero)
                    {
                        // Only the yaw is applied, so the unit turns without tilting. Example: a
                        // target offset of (3,0,3) gives a rotation of 45 degrees about the up
                        // axis.
                        transform.rotation = Quaternion.Euler(new Vector3(0, Quaternion.FromToRotation(Vector3.forward, dir).eulerAngles.y, 0));
                    }
                }
            }

            // Phases with an empty animation name reach PlayAnimation, which returns without doing
            // anything.
            PlayAnimation(phase.attack_animation, false, phase.attack_animation_speed);

            if (phase.attack_animation != string.Empty)
            {
                var unit = this.MainRole;
                // For the main role only, movement is locked and the agent disabled for the
                // attack's length. The timer below releases both.
                if (FightUnit.Id == unit.Id)
                {
                    EvtDispatcher.Dispatch(EventID.RoleGotoLock, false);
                    // 攻击时关闭寻路组件
                    NavMeshAgent.enabled = false;

                    float length = 0;
                    AnimationClip[] clips = _animator.runtimeAnimatorController.animationClips;
                    foreach (AnimationClip clip in clips)
                    {
                        if (string.Compare(clip.name, phase.attack_animation) == 0)
                        {
                            // Clip length is scaled by speed and converted to milliseconds.
                            // Example: a 1.2 s clip at speed 2 gives 600 ms. If no clip name
                            // matches, length stays 0 and the release runs at once.
                            length = (int)(clip.length / phase.attack_animation_speed * 1000);
                        }
                    }

                    // A previous attack's release timer is cancelled so it cannot re-enable the
                    // agent partway through this attack.
                    if (_timer != null)
                    {
                        _timer.DeleteTag = true;
                        _timer = null;
                    }

                    _timer = global::Helper.TimerHeap.CreateTimer((int)length, delegate(object obj)
                    {
                        NavMeshAgent.enabled = true;
                        EvtDispatcher.Dispatch(EventID.RoleGotoLock, true);
                    });
                }
            }

            PlayAudio(phase.attack_audio_path);
            //播放起手特效
            Effect.Create(phase.attack_effect_id, ModelTf);
            // Camera shake applies only to the exact Role type. It runs after shake_start_time,
            // with the phase passed as the timer argument.
            if (this.GetType() == typeof (Role))
            {
                global::Helper.TimerHeap.CreateTimer(phase.shake_start_time, p =>
                {
                    var _phaseData = (PhaseData)p;
                    Lannono.Base.SingletonBehaviour<CameraController>.Instance.DoShake(_phaseData.shake_decay, _phaseData.shake_intensity, _phaseData.shake_time);
                }, phase);
            }
            // 根据动作快慢，播放后置特效
            global::Helper.TimerHeap.CreateTimer(phase.effect_wait_animation_time, OnTimerAttack, param);
        }

        /// <summary>
        /// For skills that need no target, the impact point is Pos + normalize(Dir) *
        /// attack_distance. Example: Pos (0,0,0), Dir (0,0,2) and distance 5 give (0,0,5), where a
        /// scarecrow transform is created as the target. For skills that need one, the attack is
        /// dropped if the target or its view entity has gone before the timer fires.
        /// </summary>
        private void OnTimerAttack(object param)
        {
            Context context = param as Context;
            PhaseData dPhase = context.Phase;
            SkillData skill = context.CurSkill;
            PlayAudio(dPhase.track_audio_path);
            Transform targetTf;
            bool bScarecrow = false;
            if (!skill.must_target)
            {
                Vector3 randV = Lannono.View.Base.Utils.GenVector3(context.Pos);
                Vector3 randV1 = Lannono.View.Base.Utils.GenVector3(context.Dir);
                randV = randV + UnityEngine.Vector3.Normalize(randV1)*skill.attack_distance;

                targetTf = Scarecrow.Create(randV);
                bScarecrow = true;
            }
            else
            {
                if (context.Target == null)
                    return;
                var entity = SingletonBehaviour<Scene>.Instance.GetEntity(context.Target.Id);
                if (entity == null)
                    return;
                targetTf = entity.ModelTf;
            }
            // With a track effect, the range effect is created when the track effect arrives, and
            // the scarecrow flag is passed along. Without one, the range effect is created
            // immediately and the scarecrow destroyed right after.
            if (dPhase.track_effect_id != 0)
            {
                TrackEffect.Create(dPhase.track_effect_id, ModelTf, targetTf, dPhase.track_effect_speed, () => { Effect.Create(dPhase.range_effect_id, targetTf); }, bScarecrow);
            }
            else
            {
                Effect.Create(dPhase.range_effect_id, targetTf);

                if (bScarecrow)
                {
                    GameObject.Destroy(targetTf.gameObject);
                }
            }
        }

        /// <summary>
        /// Each move event clears autoMove. Translate takes priority over move, and move over stop.
        /// </summary>
        private void OnMove(object param)
        {
            MoveContext context = param as MoveContext;
            autoMove = false;

            if (context.IsTranslate)
            {
                OnTranslate(context.Position, context.SmoothEndMoveTime, context.TranslateEaseType);
            }
            else if (context.IsMove)
            {
                OnStartMove(context.Position, context.FaceDegree);
            }
            else
            {
                OnStopMove(context.Position, context.FaceDegree, context.SmoothEndMoveTime);
            }
        }

        protected virtual void OnStartMove(Vector3 targetPos, float faceDegree)
        {
            // Only the main role ignores move input while Busy, except during the last quarter of
            // a jump (see JumpDown). Other units always start moving.
            if (FightUnit.Id == this.MainRole.Id && Busy() && !JumpDown())
                return;

            transform.rotation = Quaternion.AngleAxis(faceDegree, Vector3.up);

            // The speed attribute is passed to SetMoveSpeed, which the base class ignores, so
            // subclasses decide how it applies.
            float speed = FightUnit.Attr[AttrType.Speed];

            if (!_isDefualtRole)
            {
                _animator.SetBool(AnimatorParamName.IsMoving, true);
            }

            SetMoveSpeed(speed);

            MoveTo(targetPos);
        }

        /// <summary>
        /// Returns true only past 75% of the Jump state. Example: normalizedTime 0.8 lets movement
        /// cut the landing short.
        /// </summary>
        private bool JumpDown()
        {
            if (_animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorName.Jump))
            {
                if (0.75 < _animator.GetCurrentAnimatorStateInfo(0).normalizedTime) return true;
            }
            return false;
        }

        protected virtual void OnStopMove(Vector3 targetPos, float faceDegree, int inTime)
        {
            // The callback disables the agent, which then acts as a static obstacle once the
            // subclass's auto move completes.
            AutoMoveContext context = new AutoMoveContext(targetPos, 0, delegate
             {
                //切换成静态阻挡
                NavMeshAgent.enabled = false;
             }, null);

            // A very large speed percentage is passed to SetMoveSpeed so the unit settles on the
            // stop position quickly.
            SetMoveSpeed(10000);
            OnAutoMove(context);

            if (!_isDefualtRole)
            {
                _animator.SetBool(AnimatorParamName.IsMoving, false);
            }
        }

        /// <summary>
        /// The unit is placed with SetPoint first. After time milliseconds a stop move runs at the
        /// position and yaw it has then.
        /// </summary>
        protected virtual void OnTranslate(Vector3 position, int time, int easeType)
        {
            SetPoint(position, time, easeType);

            global::Helper.TimerHeap.CreateTimer(time, param =>
            {
                OnStopMove(transform.localPosition, transform.rotation.eulerAngles.y, 0);
            });
        }

        /// <summary>
        /// Object-typed adapter for the dispatcher. The as-cast yields null for any other payload,
        /// and the base overload ignores it.
        /// </summary>
        private void OnAutoMove(object param)
        {
            OnAutoMove(param as AutoMoveContext);
        }

        /// <summary>
        /// Every UnitMove event clears this flag; nothing in this class sets it.
        /// </summary>
        protected bool autoMove;

        protected virtual void OnAutoMove(AutoMoveContext context)
        {
        }

        /// <summary>
        /// The state may exist on layer 0 or 1, but it is always played on layer 0. The animator
        /// speed is changed, and a timer resets it to 1 after the clip's scaled length. Example: a
        /// 1.5 s clip at speed 0.5 gives 3000 ms. Each call cancels the previous reset timer. With
        /// refresh set, the state restarts from normalized time 0.
        /// </summary>
        public void PlayAnimation(string name, bool refresh = false,float speed = 1.0f)
        {
            if (_animator == null || name == "")
                return;
            if (!_animator.HasState(0, Animator.StringToHash(name)))
            {
                if (!_animator.HasState(1, Animator.StringToHash(name)))
                {
                    Debug.LogError("Animation " + name + " is invalid!");
                    return;
                }
            }
            AnimationClip[] clips = _animator.runtimeAnimatorController.animationClips;
            float length = 0;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].name.Equals(name))
                {
                    length = clips[i].length;
                    break;
                }
            }
            _animator.speed = speed;
            if (_animatorTimer != null)
            {
                _animatorTimer.DeleteTag = true;
            }
            _animatorTimer = global::Helper.TimerHeap.CreateTimer((int)(length / speed * 1000), delegate(object obj)
            {
                _animator.speed = 1;
            });

            if (refresh)
                _animator.Play(name, 0, 0f);
            else
                _animator.Play(name, 0);
        }


        private void PlayAttackAudio()
        {
            // This reads _logicUnit directly, which is filled in when OnModelCreate first reads
            // FightUnit.
            string attackAudio = _logicUnit.OnAttackAudioPath();
            if (attackAudio != "")
                Lannono.View.Base.Utils.PlayVoice(attackAudio);
        }

        private void PlayDieAudio()
        {
            var dieAudio = _logicUnit.OnDieAudioPath();
            if (dieAudio != "")
                Lannono.View.Base.Utils.PlayVoice(dieAudio);
        }

        private void PlayHurtAudio()
        {
            var hurtAudio = _logicUnit.OnHurtAudioPath();
            if (hurtAudio != "")
                Lannono.View.Base.Utils.PlayVoice(hurtAudio);
        }

        protected void PlayAudio(string path)
        {
            if (path != "")
                Lannono.View.Base.Utils.PlayVoice("Audio/Effect/Skill/" + path);
        }

        public Animator GetAnimator()
        {
            return _animator;
        }

        /// <summary>
        /// Entering battle and the hit effect always happen. The hurt animation plays only when
        /// Busy reports the unit free, so attacks are not interrupted.
        /// </summary>
        protected virtual void OnHurt(object param)
        {
            IsBattle = 1;
            PhaseData phase = (param as HurtContext).Phase;
            Effect.Create(phase.hurt_effect_id, ModelTf);
            if (!Busy())
                PlayAnimation(phase.hurt_animation);

            PlayAudio(phase.hurt_audio_path);

            PlayHurtAudio();
        }


        private void OnDie(object param)
        {
            PlayAnimation(AnimatorName.Die);

            // Guarded because the agent is often disabled, for example after SetPoint, during
            // main-role attacks or after a stop move.
            if (NavMeshAgent.isActiveAndEnabled)
            {
                NavMeshAgent.isStopped = true;
            }
        }

        public void OnRevive(object param)
        {
            PlayAnimation(AnimatorName.Idle);
        }


        private void OnTargetSelect(object param)
        {
            // At most one selection effect exists; repeated selections keep the first one.
            if (_selectedFx == null)
            {
                _selectedFx = Effect.Create(50110003, ModelTf);
            }
        }

        private void OnTargetCancel(object param)
        {
            if (_selectedFx != null)
            {
                _selectedFx.Stop();
                _selectedFx = null;
            }
        }

        private void OnSetBattleState(object param)
        {
            // The payload must be a BattleStateSetContext; a cast to any other type throws. Its
            // speed is written straight to the agent before the battle state changes.
            var context = (BattleStateSetContext)param;
            NavMeshAgent.speed = context.speed;
            IsBattle = context.battleState;
        }

        public virtual void SetMoveSpeed(float fPer)
        {
        }

        private void OnBuffAdd(object param)
        {

            // Clearing any existing effect for this id first lets a buff be re-added without a
            // duplicate-key error from Dictionary.Add. It also replaces the effect instead of
            // stacking another one.
            OnBuffDelete(param);

            int buffId = (int)param;
            var buff = Singleton<BuffMgr>.Instance.GetBuff(this.LogicEntity.Id, buffId);
            var effect = Effect.CreateT<BuffEffect>(buff.GetData().fx_id, ModelTf);
            // A buff whose effect could not be created is not tracked, so a later delete for that
            // id does nothing.
            if (effect != null)
            {
                _buffEffects.Add(buffId, effect);
            }
        }

        private void OnBuffDelete(object param)
        {
            int buffId = (int)param;
            if (_buffEffects.ContainsKey(buffId))
            {
                _buffEffects[buffId].Stop();
                _buffEffects.Remove(buffId);
            }
        }

        public override void SetPoint(Vector3 targetPos, int inTime = 0, int easeType = 1)
        {
            // Teleports the unit. The agent is disabled first so it does not pull the transform
            // back toward its own position.
            if (NavMeshAgent != null)
                NavMeshAgent.enabled = false;
            transform.position = targetPos;
        }

        public override void MoveTo(Vector3 position)
        {
            if (NavMeshAgent != null)
            {
                NavMeshAgent.enabled = true;
            }

            // The destination is set only once the enabled agent is on a NavMesh; otherwise the
            // call does nothing.
            if (NavMeshAgent.isOnNavMesh)
                NavMeshAgent.SetDestination(position);
        }

        /// <summary>
        /// The unit counts as free (false) in any run, idle or ride state, or once the current
        /// state is past half its length. Example: an attack at normalizedTime 0.3 is busy, and at
        /// 0.6 it is free.
        /// </summary>
        public bool Busy()
        {
            if (_animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorName.FightRun) ||
                _animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorName.Run) ||
                _animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorName.Idle) ||
                _animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorName.FightIdle) ||
                _animator.GetCurrentAnimatorStateInfo(0).IsName("RideRun") ||
                _animator.GetCurrentAnimatorStateInfo(0).IsName("RideIdle") ||
                _animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)//已经超过50%的动作
                return false;
            else
                return true;
        }

        #region 事件操作

        private void OnFightGroupColorChange(object obj)
        {
            // Needs a flag from a GetFlag override, since _flag is null otherwise.
            _flag.SetFlagColor();
        }

        #endregion
    }
}
