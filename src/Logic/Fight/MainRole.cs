/*
 * Drives the locally controlled player. Pad input becomes a predicted move plus a throttled move
 * sync to the server, and a per-frame skill flow picks a target, walks into range, then sends one
 * attack message per skill phase. TriggerSkill(int) arms _curSkill. Update calls UpdateSkill each
 * tick, which either sets _isInSkillRange or hands movement to AutoMove, and once in range fires
 * the private TriggerSkill and clears the flow. ResetAttackFlow is blocked while _movingSkill is
 * set, so a skill requested during pad movement survives until OnStopMove. Server move replies and
 * transfer notices arrive through Channel handlers and are re-emitted as RoleMove events.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI;
using Herm;
using ProtoBuf;
using UnityEngine;
using UnityEngine.AI;
using Utils = Lannono.View.Base.Utils;

namespace Lannono.Logic.Fight
{
    public class MainRole : Unit
    {
        /// <summary>
        /// Sequence number stamped on each FightAttackRly; it starts at 1 and grows by one per
        /// phase actually sent.
        /// </summary>
        private uint _attackSeq = 1;

        /// <summary>
        /// Skill waiting to be cast; null means no attack flow is running.
        /// </summary>
        private SkillData _curSkill;
        /// <summary>
        /// Set once the skill may fire; UpdateSkill casts on the call after it turns true.
        /// </summary>
        private bool _isInSkillRange;
        /// <summary>
        /// Raised by NoHinder when the line to the target is blocked, and read and cleared at the
        /// end of TriggerSkill to show a toast.
        /// </summary>
        private bool _haveHinder;

        /// <summary>
        /// Stored on the Scene singleton rather than here, so code that reads the scene's target
        /// sees the same unit.
        /// </summary>
        public Unit SelectedTarget
        {
            get { return Singleton<Scene>.Instance.SelectedTarget; }
            set { Singleton<Scene>.Instance.SelectedTarget = value; }
        }

        public bool PickItem { get; set; }

        private SceneLoader _sceneLoader = new SceneLoader();
        /// <summary>
        /// Absolute Time.time value until which OnStartMove ignores pad input; it is set through
        /// StopMove.
        /// </summary>
        private float _moveBlockTime;

        /// <summary>
        /// True while the pad is held; UpdateSkill does not start AutoMove while it is set.
        /// </summary>
        private bool _playerMoving;

        /// <summary>
        /// True when a skill was requested while the pad was held; it blocks ResetAttackFlow and
        /// makes AutoSelectTarget ignore facing.
        /// </summary>
        private bool _movingSkill;
        /// <summary>
        /// Position at the last move sync sent from OnStartMove, used to report small drifts when
        /// the role barely moves.
        /// </summary>
        private Vector3 _prePos;

        private List<Vector3> _path = new List<Vector3>();
        /// <summary>
        /// Last move sync that went out; SendMoveRly compares new moves against it, and null forces
        /// the next one to be sent.
        /// </summary>
        private MoveSyncComparator moveSyncComparator;
        private bool _startPathMove;

        public MainRole(Culture.Unit cltUnit) : base(cltUnit)
        {
            // The transfer notice is registered without an Id, unlike the move reply below, which
            // is registered for this unit's Id only.
            Channel.Register((int) Cs.CSMsgId.SPACE_GOD_TRANSFER_TRAP_NTF, SpaceTransferTrap);
            Channel.Register(Id, (int) Cs.CSMsgId.SPACE_MOVE_RLY, OnSpaceMoveRly);
            EvtDispatcher.Register((int) GameEventType.AvatarUpdate, OnRefreshAvatar);
            EvtDispatcher.Register((int) GameEventType.PlayerHandling, OnPlayerHandling);
            EvtDispatcher.Register((int) GameEventType.LoginReconnectSuccess, OnLoginReconnectSuccess);
            PickItem = true;
        }

        /// <summary>
        /// The server's move reply is forwarded as a RoleMove event built only from its
        /// destination.
        /// </summary>
        public void OnSpaceMoveRly(MsgBody mb, int extId)
        {
            SpaceMoveRly spaceMoveRly = Extensible.GetValue<SpaceMoveRly>(mb, extId);
            MoveContext moveContext = new MoveContext(Utils.GenVector3(spaceMoveRly.dest_pos));
            EvtDispatcher.Dispatch((int) GameEventType.RoleMove, moveContext, Id);
        }

        /// <summary>
        /// Detaches the pad handlers and event listeners before the base teardown, so input and
        /// events stop reaching this destroyed role.
        /// </summary>
        public override void DestroySelf()
        {
            Singleton<InputManager>.Instance.InputPadMove -= OnStartMove;
            Singleton<InputManager>.Instance.InputPadUp -= OnStopMove;

            Channel.Remove((int) Cs.CSMsgId.SPACE_GOD_TRANSFER_TRAP_NTF, SpaceTransferTrap);
            EvtDispatcher.Remove((int) GameEventType.PlayerHandling, OnPlayerHandling);
            EvtDispatcher.Remove((int) GameEventType.AvatarUpdate, OnRefreshAvatar);
            EvtDispatcher.Remove((int) GameEventType.LoginReconnectSuccess, OnLoginReconnectSuccess);

            SkillController.OnDestroy();

            base.DestroySelf();
        }

        private void OnPlayerHandling(object obj)
        {
            ResetAttackFlow();
        }

        /// <summary>
        /// Only reacts to avatar updates carrying this unit's Id, and unsubscribes the pad handlers
        /// that OnAddUnits subscribed.
        /// </summary>
        private void OnRefreshAvatar(object obj)
        {
            if ((ulong) obj != Id)
                return;
            Singleton<InputManager>.Instance.InputPadMove -= OnStartMove;
            Singleton<InputManager>.Instance.InputPadUp -= OnStopMove;
        }

        public override bool IsMainRole()
        {
            return true;
        }

        /// <summary>
        /// Runs when the role joins the scene. It becomes the scene's main role, hooks pad input,
        /// initialises skills and sends a stationary move sync whose source and destination are
        /// both the current position.
        /// </summary>
        protected override void OnAddUnits()
        {
            base.OnAddUnits();
            Singleton<Scene>.Instance.MainRole = this;
            Singleton<InputManager>.Instance.InputPadMove += OnStartMove;
            Singleton<InputManager>.Instance.InputPadUp += OnStopMove;
            SkillController.Init();
            DoSendMoveRly(true, false, Position, Position);
            // SceneLoadComplete is dispatched from a TimerHeap timer of 2000 rather than
            // immediately.
            Helper.TimerHeap.CreateTimer(2000, obj =>
            {
                EvtDispatcher.Dispatch((int) GameEventType.SceneLoadComplete, Singleton<Scene>.Instance.Id);
            });
        }

        public void EnterScene(int sceneId)
        {
            _sceneLoader.SceneId(sceneId);
        }

        /// <summary>
        /// Only arms the skill; the cast happens in later UpdateSkill calls. Pressing it during pad
        /// movement sets _movingSkill, so movement does not clear the flow.
        /// </summary>
        public void TriggerSkill(int skillId)
        {
            _curSkill = DataMgr.Wrapper.SkillHash.GetUnit(skillId);
            if (_playerMoving)
                _movingSkill = true;
        }

        /// <summary>
        /// Runs the skill flow first, then feeds the current transform position to the scene
        /// loader.
        /// </summary>
        public void Update()
        {
            UpdateSkill();
            var pos = Transform.position;
            _sceneLoader.Move(pos);
        }

        /// <summary>
        /// One step of the attack flow per call. Example: with attack_distance 5, the target 8 away
        /// and the pad released, it starts AutoMove with stopping distance 4; the success callback
        /// sets _isInSkillRange and the next call casts. A skill with attack_distance 0 needs no
        /// target check and casts on the following call.
        /// </summary>
        private void UpdateSkill()
        {
            if (!IsAlive || _curSkill == null)
                return;
            if (!_isInSkillRange)
            {
                if (_curSkill.attack_distance == 0)
                {
                    _isInSkillRange = true;
                }
                else
                {
                    if (_movingSkill)
                    {
                        //容错处理
                        bool needRefreshTarget = true;
                        // The current target is kept only if it is not a Monster and is still
                        // attackable; otherwise a new one is chosen, excluding this role.
                        if (SelectedTarget != null && !(SelectedTarget is Monster) &&
                            GroupMask.CanAttack(this, SelectedTarget))
                            needRefreshTarget = false;
                        if (needRefreshTarget)
                            AutoSelectTarget(this);
                    }

                    if (SelectedTarget != null)
                    {
                        if (Vector3.Distance(SelectedTarget.Position, Position) > _curSkill.attack_distance)
                        {
                            // While the pad is held the flow waits instead of walking, so the
                            // player's steering is not overridden.
                            if (!_playerMoving)
                            {
                                // Stops one unit short of attack_distance; the break callback
                                // abandons the attack flow.
                                AutoMove(SelectedTarget.Position, _curSkill.attack_distance - 1, () =>
                                {
                                    if (SelectedTarget != null)
                                    {
                                        _isInSkillRange = true;
                                    }
                                }, () =>
                                {
                                    ResetAttackFlow();
                                });
                            }
                        }
                        else
                        {
                            _isInSkillRange = true;
                        }
                    }
                    else
                    {
                        // Without a target, must_target skills try to pick one unless auto fight
                        // is running; skills that need no target cast anyway.
                        bool must_target = _curSkill.must_target;
                        if (must_target && !Helper.MainRole.AutoFight.InAutoFight)
                            AutoSelectTarget(this);
                        if (SelectedTarget == null)
                        {
                            if (must_target)
                            {
                                ResetAttackFlow();
                            }
                            else
                            {
                                _isInSkillRange = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Movement is stopped and a stop event dispatched before casting, and the flow is
                // cleared right after.
                OnStopMove();
                TriggerSkill();
                ResetAttackFlow();
            }
        }


        /// <summary>
        /// Does nothing while _movingSkill is set, so OnStartMove's call on every pad input keeps a
        /// skill requested during movement; OnStopMove clears that flag first.
        /// </summary>
        private void ResetAttackFlow()
        {
            if (_movingSkill)
                return;
            _curSkill = null;
            _isInSkillRange = false;
        }

        /// <summary>
        /// timer is an absolute time compared with Time.time; a value equal to the current time is
        /// ignored.
        /// </summary>
        public void StopMove(float timer)
        {
            if (timer != Time.time)
            {
                _moveBlockTime = timer;
            }
        }

        /// <summary>
        /// Resolves targets for every phase now and schedules each phase at the sum of the earlier
        /// phases' periods. Example: periods 300, 500 and 200 give delays of 0, 300 and 800. A
        /// phase whose targets can't be determined dispatches TargetPosError and is not scheduled,
        /// but its period still delays the phases after it.
        /// </summary>
        private void TriggerSkill()
        {
            List<PhaseData> phaseDatas = new List<PhaseData>();
            for (var i = 0; i < _curSkill.phase_ids.Count; i++)
            {
                var phaseData = PhaseHash.GetUnit(_curSkill.phase_ids[i]);
                phaseDatas.Add(phaseData);
            }

            int period = 0;
            int time = 0;
            for (int i = 0; i < phaseDatas.Count; i++)
            {
                if (i > 0)
                {
                    time += phaseDatas[i - 1].period;
                }

                List<ulong> selectedTargetIds = new List<ulong>();
                Vector3 targetPos;
                Vector3 targetDir;
                bool result = DetermineTargets(phaseDatas[i], selectedTargetIds, out targetPos, out targetDir);
                if (result == false)
                {
                    EvtDispatcher.Dispatch((int) GameEventType.TargetPosError);
                }
                else
                {
                    Helper.TimerHeap.CreateTimer(time, OnTriggerSkill, new object[]
                    {
                        _curSkill, phaseDatas[i], selectedTargetIds, targetPos, targetDir
                    });
                }
            }

            // The toast shows once per cast, if a NoHinder call flagged a blocked line and no
            // later area phase cleared the flag.
            if (_haveHinder)
            {
                _haveHinder = false;
                EvtDispatcher.Dispatch((int) GameEventType.ToastTips, "ui_fight_have_hinder");
            }
        }

        /// <summary>
        /// Runs when a phase timer fires, using the values captured at cast time. For target_type 1
        /// this role is removed from the target list before sending.
        /// </summary>
        private void OnTriggerSkill(object param)
        {
            object[] objs = (object[]) param;
            SkillData curSkill = (SkillData) objs[0];
            PhaseData curPhase = (PhaseData) objs[1];
            List<ulong> selectedTargetIds = (List<ulong>) objs[2];
            if (curPhase.target_type == 1)
            {
                if (selectedTargetIds.Contains(this.Id))
                {
                    selectedTargetIds.Remove(this.Id);
                }
            }

            Vector3 targetPos = (Vector3) objs[3];
            Vector3 targetDir = (Vector3) objs[4];
            SendAttackRly(curSkill, curPhase, _attackSeq, selectedTargetIds, targetPos, targetDir);
            // Incremented after each send, so each phase message carries its own sequence.
            _attackSeq++;
        }


        private void SendAttackRly(SkillData curSkill, PhaseData curPhase, uint seq,
            List<ulong> targetIds, Vector3 vPos, Vector3 vDir)
        {
            FightAttackRly fightAttackRly = new FightAttackRly();
            fightAttackRly.phase_id = curPhase.id;
            fightAttackRly.attacker_id = Id;
            fightAttackRly.attack_seq = seq;
            fightAttackRly.target_pos = Utils.GenProtoVector3(vPos);
            fightAttackRly.target_dir = Utils.GenProtoVector3(vDir);
            fightAttackRly.defer_ids.AddRange(targetIds);
            Channel.Send((int) Cs.CSMsgId.FIGHT_ATTACK_RLY, fightAttackRly);
        }


        /// <summary>
        /// Fills targetIds and the aim point for one phase, and returns false when the phase can't
        /// be cast. Whenever a target is selected the role first turns to face it, on yaw only,
        /// even if the method then fails.
        /// </summary>
        private bool DetermineTargets(PhaseData curPhase,
            List<ulong> targetIds, out Vector3 targetPos, out Vector3 targetDir)
        {
            targetPos = Vector3.zero;
            targetDir = Vector3.zero;
            if (SelectedTarget != null)
            {
                Vector3 dir = SelectedTarget.Position - this.Transform.position;
                if (dir != Vector3.zero)
                {
                    Transform.rotation = Quaternion.Euler(new Vector3(0,
                        Quaternion.FromToRotation(Vector3.forward, dir).eulerAngles.y, 0));
                }
            }

            // must_target phases: target_type 2 aims at this role itself; otherwise the selected
            // unit must be attackable. target_range 1 hits that one unit if the line to it is
            // clear. target_range 2 hits every attackable unit within attack_range_params[0] of
            // this role or of the target, as attack_origin chooses. Other target_range values
            // return true with no ids.
            if (_curSkill.must_target)
            {
                if (SelectedTarget == null)
                {
                    return false;
                }

                Unit curTarget = SelectedTarget;
                if (curPhase.target_type == 2)
                {
                    curTarget = this;
                }
                else
                {
                    if (!GroupMask.CanAttack(this, curTarget))
                    {
                        return false;
                    }
                }

                if (curTarget == null)
                {
                    return false;
                }

                if (curPhase.target_range == 1)
                {
                    if (NoHinder(curTarget))
                    {
                        targetIds.Add(curTarget.Id);
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (curPhase.target_range == 2)
                {
                    if (curPhase.attack_origin)
                    {
                        targetPos = Position;
                    }
                    else
                    {
                        targetPos = curTarget.Position;
                    }

                    float radius = curPhase.attack_range_params[0];
                    DetermineTargetsFromRound(targetPos, radius, targetIds);
                }
            }
            else
            {
                // Phases without a required target: target_type 3 is a ground point at this role's
                // position with no ids. target_range 1 is valid only with target_type 2 and hits
                // self. target_range 2 is a circle around self, 3 is a fan starting half a unit
                // behind self with radius params[0] and full angle params[1], and 4 is a rectangle
                // of width params[0] and height params[1].
                if (curPhase.target_type == 3)
                {
                    targetPos = Position; //选点
                    return true;
                }

                if (curPhase.target_range == 1)
                {
                    if (curPhase.target_type == 2)
                    {
                        targetPos = Position;
                        targetIds.Add(Id);
                    }
                    else
                        return false;
                }
                else if (curPhase.target_range == 2)
                {
                    targetPos = Position;
                    float radius = curPhase.attack_range_params[0];
                    DetermineTargetsFromRound(targetPos, radius, targetIds);
                }
                else if (curPhase.target_range == 3)
                {
                    targetPos = Position - Transform.forward * 0.5f;
                    targetDir = Transform.forward;
                    float radius = curPhase.attack_range_params[0];
                    float angle = curPhase.attack_range_params[1];
                    DetermineTargetsFromFan(targetPos, targetDir, angle, radius, targetIds);
                }
                else if (curPhase.target_range == 4)
                {
                    targetPos = Position;
                    targetDir = Transform.forward;
                    var w = curPhase.attack_range_params[0];
                    var h = curPhase.attack_range_params[1];
                    DetermineTargetsFromRect(targetPos, targetDir, w, h, targetIds);
                }
            }


            return true;
        }

        /// <summary>
        /// Keeps attackable units that lie within the distance band and within half the full angle
        /// of the role's forward direction, measured against Transform.forward. Example: an angle
        /// of 90 keeps units up to 45 degrees off forward.
        /// </summary>
        private void DetermineTargetsFromFan(Vector3 attackPos, Vector3 attackDir, float angle, float radius,
            List<ulong> targetIds)
        {
            foreach (Unit unit in Singleton<Scene>.Instance.Units())
            {
                if (!GroupMask.CanAttack(this, unit))
                {
                    continue;
                }

                float distance = Vector3.Distance(unit.Transform.position, attackPos);
                // Both terms keep units whose distance is below radius+0.5, so a unit at distance
                // 2 with radius 5 is included.
                if (!(distance - 0.5 < radius && distance - radius < 0.5))
                {
                    continue;
                }

                if (Mathf.Abs(Vector3.Angle(unit.Transform.position - attackPos, Transform.forward)) < angle / 2)
                {
                    targetIds.Add(unit.Id);
                }
            }

            // Clearing the flag here drops a toast for an earlier NoHinder failure once an area
            // phase runs.
            _haveHinder = false;
        }

        private void DetermineTargetsFromRect(Vector3 attackPos, Vector3 attackDir, float w, float h,
            List<ulong> targetIds)
        {
        }

        /// <summary>
        /// Keeps attackable units whose transform is strictly closer than radius to attackPos; a
        /// unit exactly at radius is left out.
        /// </summary>
        private void DetermineTargetsFromRound(Vector3 attackPos, float radius, List<ulong> targetIds)
        {
            foreach (Unit unit in Singleton<Scene>.Instance.Units())
            {
                if (!GroupMask.CanAttack(this, unit))
                {
                    continue;
                }

                if (Vector3.Distance(unit.Transform.position, attackPos) < radius)
                {
                    targetIds.Add(unit.Id);
                }
            }

            _haveHinder = false;
        }

        /// <summary>
        /// Picks the nearest attackable unit within the configured target_select_range, preferring
        /// units in front of the role. Only units whose FORBID_AUTO_FIGHT attribute is above zero
        /// are considered, and except is skipped. Example: with one unit behind at 2 and one in
        /// front at 6, the one in front is chosen. With no candidate the selection becomes null.
        /// </summary>
        public void AutoSelectTarget(Unit except = null)
        {
            float selectRange = MiscHash.GetUnit("target_select_range").value;
            Unit selectedTarget = null;
            float dis = -1;
            bool selectedIsFront = false;
            foreach (var unit in Singleton<Scene>.Instance.Units())
            {
                if (unit == except || !GroupMask.CanAttack(this, unit) || unit.Attr[AttrType.FORBID_AUTO_FIGHT] <= 0)
                {
                    continue;
                }

                var forward = Transform.forward;
                var nor = (unit.Position - Position).normalized;
                bool afront = Vector3.Dot(forward, nor) > 0;
                float distance = Vector3.Distance(unit.Position, Position);
                if (distance > selectRange)
                {
                    continue;
                }

                // A unit on the same side as the current pick, or any unit during a moving skill,
                // replaces the pick only if it is nearer; a front unit always replaces a pick from
                // behind.
                if (afront == selectedIsFront || _movingSkill)
                {
                    if (dis < 0 || dis > distance)
                    {
                        dis = distance;
                        selectedTarget = unit;
                        selectedIsFront = afront;
                    }
                }
                else if (afront)
                {
                    dis = distance;
                    selectedTarget = unit;
                    selectedIsFront = afront;
                }
            }

            SelectedTarget = selectedTarget;
        }

        /// <summary>
        /// Handles each pad move. It predicts a destination ahead of the role and turns the role
        /// toward it, then either starts a move or nudges the agent when the ground allows almost
        /// no travel.
        /// </summary>
        public void OnStartMove(Vector3 dir)
        {
            if (!IsAlive)
            {
                return;
            }

            // Input is ignored until the block time set by StopMove has passed.
            if (_moveBlockTime > Time.time)
            {
                return;
            }

            _playerMoving = true;
            ResetAttackFlow();
            // The pad vector converts to a Vector4 with w 0, so only the camera's rotation and
            // scale apply; zeroing y keeps the move on the ground plane.
            Vector3 movedir = Camera.main.transform.localToWorldMatrix * dir;
            movedir.y = 0;
            float degree = Quaternion.FromToRotation(Vector3.forward, movedir).eulerAngles.y;
            float extendLength = MiscHash.GetUnit("sync_move_prejudge").value;
            // Example: a prejudge of 2 with MOVE_SPEED 15000 places the destination 3 units ahead.
            extendLength = extendLength * Attr[AttrType.MOVE_SPEED] / 10000f; //按移速比例增加预判
            var extendPos = movedir.normalized * extendLength;
            extendPos.y = 0;
            Vector3 destPos = Position + extendPos;
            destPos = this.GetWalkablePos(destPos);

            Transform.rotation = Quaternion.FromToRotation(Vector3.forward, movedir);
            // If the walkable point is more than 0.2 away, a move event and a throttled sync go
            // out. Otherwise the agent is re-enabled and given the offset as its velocity, and any
            // drift since the last sync is reported.
            if (Vector3.Distance(destPos, Position) > 0.2f)
            {
                MoveContext moveContext = new MoveContext(true, false, destPos, degree);
                EvtDispatcher.Dispatch((int) GameEventType.RoleMove, moveContext, Id);
                SendMoveRly(true, destPos, degree);
                _prePos = Position;
            }
            else
            {
                NavMeshAgent.enabled = false;
                NavMeshAgent.enabled = true;
                NavMeshAgent.velocity = extendPos;
                if (_prePos != Position)
                {
                    DoSendMoveRly(true, false, _prePos, Position);
                    _prePos = Position;
                }
            }
        }

        /// <summary>
        /// Ends pad movement and any moving skill; clearing moveSyncComparator makes the next move
        /// sync always go out.
        /// </summary>
        public void OnStopMove()
        {
            _playerMoving = false;
            _movingSkill = false;
            moveSyncComparator = null;
            MoveContext moveContext = new MoveContext(false, false, Position, Angle);
            EvtDispatcher.Dispatch((int) GameEventType.RoleMove, moveContext, Id);
        }

        /// <summary>
        /// Throttles move syncs. A move is sent only if there is no previous one, its direction
        /// differs enough from the last sent move, or its start has drifted more than
        /// sync_move_prejudge minus 0.5 from the last sent start. Example: with a prejudge of 3, a
        /// move along the same heading goes out after 2.5 units. Stop syncs always go out and reset
        /// the baseline.
        /// </summary>
        public void SendMoveRly(bool isMove, Vector3 destPos, float faceDegree)
        {
            if (isMove)
            {
                float extendLength = MiscHash.GetUnit("sync_move_prejudge").value;
                var comparator = new MoveSyncComparator(Position, destPos);
                if (moveSyncComparator == null || moveSyncComparator.DirDifference(comparator) < 0.8 //夹角在37度以上同步
                    || moveSyncComparator.PosDifference(comparator) > (extendLength - 0.5))
                {
                    moveSyncComparator = comparator;
                }
                else
                {
                    return;
                }
            }
            else
            {
                moveSyncComparator = null;
            }

            DoSendMoveRly(isMove, false, Position, destPos);
        }

        public void SendStopMoveRly()
        {
            DoSendMoveRly(false, false, Position, Position);
        }


        /// <summary>
        /// Single builder for SpaceMoveRly; the facing angle always comes from the current Angle,
        /// not from the caller.
        /// </summary>
        private void DoSendMoveRly(bool isMove, bool isTrans, Vector3 srcPos, Vector3 destPos)
        {
            var spaceMoveRly = new SpaceMoveRly();
            spaceMoveRly.id = Id;
            spaceMoveRly.is_move = isMove;
            spaceMoveRly.is_trans = isTrans;
            spaceMoveRly.src_pos = Utils.GenProtoVector3(srcPos);
            spaceMoveRly.dest_pos = Utils.GenProtoVector3(destPos);
            spaceMoveRly.angle = Angle;
            Channel.Send((int) Cs.CSMsgId.SPACE_MOVE_RLY, spaceMoveRly);
        }

        /// <summary>
        /// Hands path finding to whatever listens for RoleAutoMove, carrying both callbacks in the
        /// context; nothing happens when the role is dead.
        /// </summary>
        public void AutoMove(Vector3 targetPos, float stoppingDistance, Action moveSucceedAction = null,
            Action moveBreakAction = null)
        {
            if (!IsAlive)
            {
                return;
            }

            AutoMoveContext context = new AutoMoveContext(targetPos, stoppingDistance, moveSucceedAction, moveBreakAction);
            EvtDispatcher.Dispatch((int) GameEventType.RoleAutoMove, context, Id);
        }

        /// <summary>
        /// Returns false only when a path exists and path movement has started.
        /// </summary>
        public bool AutoMoveLastPos()
        {
            if (_path.Count > 0 && _startPathMove)
            {
                //继续自动上路
                return false;
            }
            return true;
        }

        /// <summary>
        /// A transfer within the current scene clears the target, teleports through a RoleMove with
        /// the transfer flag, stops any path move and tells the server. A transfer naming another
        /// scene logs an error and reinitialises the scene.
        /// </summary>
        private void SpaceTransferTrap(MsgBody mb, int extId)
        {
            SpaceTransferTrap spaceTransferTrap = Extensible.GetValue<SpaceTransferTrap>(mb, extId);
            if (spaceTransferTrap.scene_id == Singleton<Scene>.Instance.Id)
            {
                Singleton<Scene>.Instance.SelectedTarget = null;
                var destPos = Utils.GenVector3(spaceTransferTrap.pos);
                MoveContext moveContext = new MoveContext(false, true, destPos, spaceTransferTrap.angle);
                //主动传送
                EvtDispatcher.Dispatch((int) GameEventType.RoleMove, moveContext, Id);
                EvtDispatcher.Dispatch((int)GameEventType.ForceStopPathMove, false);
                DoSendMoveRly(false, true, Position, destPos);
            }
            else
            {
                Debug.LogError("SpaceTransferTrap");
                Singleton<Scene>.Instance.Init();
            }
        }

        public override string Name()
        {
            return CltUnit.RoleInfo.name;
        }

        /// <summary>
        /// Sends the chosen revive position to the server.
        /// </summary>
        public void FightReviveNtf(FightRevivePos revivePos)
        {
            FightReviveNtf reviveNtf = new FightReviveNtf();
            reviveNtf.revive_pos = revivePos;
            Channel.Send((int) Cs.CSMsgId.FIGHT_REVIVE_NTF, reviveNtf);
        }

        /// <summary>
        /// Returns true when nothing blocks the chest-to-chest line. When the blocking hit is on
        /// the Default or Terrain layer, it returns true only if the nav mesh offers a path with at
        /// most two corners, a straight run; otherwise it sets _haveHinder and returns false. Both
        /// units need a Chest mount under their first child.
        /// </summary>
        bool NoHinder(Unit unit)
        {
            RaycastHit hit;
            Vector3 from = this.Transform.GetChild(0).Find(UnitMount.Chest.ToString()).position;
            Vector3 to = unit.Transform.GetChild(0).Find(UnitMount.Chest.ToString()).position;
            Vector3 direction = to - from;
            float distance = Vector3.Distance(from, to);
            // Units closer than 0.5 count as unobstructed without a raycast.
            if (distance < 0.5f)
            {
                return true;
            }

            if (Physics.Raycast(from, direction, out hit, distance))
            {
                if (hit.transform.gameObject.layer == LayerName.DefaultLayer ||
                    hit.transform.gameObject.layer == LayerName.TerrainLayer)
                {
                    NavMeshPath path = new NavMeshPath();
                    NavMeshAgent.enabled = true;
                    bool canarrive = NavMeshAgent.CalculatePath(unit.Transform.position, path);
                    if (canarrive && path.corners.Length <= 2)
                    {
                        return true;
                    }
                    else
                    {
                        _haveHinder = true;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// After a successful reconnect the current position is resent as a stationary sync; a
        /// false payload is ignored.
        /// </summary>
        private void OnLoginReconnectSuccess(object obj)
        {
            if (!(bool)obj)
                return;
            Debug.LogError("重连成功.发送移动消息");
            DoSendMoveRly(true, false, Position, Position);
        }
    }
}
