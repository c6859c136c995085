/*
 * Defines the client-side scene objects and the small context records passed with combat, movement
 * and creation events. Entity wraps a Culture.Unit, reading its id and data id from it, and binds
 * to a Unity Transform once its view exists. Setting the Transform runs the OnAddUnits hook and
 * caches the object's NavMeshAgent, and OnViewDelete unbinds the view again. Portal, DropItem and
 * Trap derive from Entity, and Trap also keeps the id of its source unit. Entities send
 * SpaceEntityEnterNtf and SpaceEntityExitNtf over the channel captured at construction.
 */
using Lannono.Base;
using Lannono.Net;
using Lannono.Proto.CS;
using UnityEngine;
using Lannono.Proto.FM;
using System;
using Lannono.Proto.Com;

namespace Lannono.Logic.Fight
{
    public class Portal : Entity
    {
        public Portal(Culture.Unit cltUnit) : base(cltUnit)
        {
        }
    }

    public class DropItem : Entity
    {
        public DropItem(Culture.Unit cltUnit) : base(cltUnit)
        {
        }
    }

    public class Trap : Entity
    {
        public ulong SrcUnitId { get; private set; }

        //伤害子弹 科研中心 工坊
        public Trap(Culture.Unit cltUnit, ulong srcUnitId) : base(cltUnit)
        {
            SrcUnitId = srcUnitId;
        }
    }

    public class Context
    {
        public Context()
        {

        }

        public Context(Unit attacker, Unit target, SkillData curSkill,
                       PhaseData phase, Vec3 vPos, Vec3 vDir)
        {
            Target = target;
            CurSkill = curSkill;
            Phase = phase;
            Pos = vPos;
            Dir = vDir;
        }

        public Unit Target { get; set; }
        public SkillData CurSkill { get; set; }
        public PhaseData Phase { get; set; }
        public Vec3 Pos { get; set; }
        public Vec3 Dir { get; set; }
    }

    public class HitContext
    {
        public HitContext(uint seq, PhaseData phase, int times)
        {
            Seq = seq;
            Phase = phase;
            Times = times;
        }

        public uint Seq { get; set; }
        public PhaseData Phase { get; set; }
        public int Times { get; set; }
    }

    public class HurtContext
    {
        public HurtContext(ulong attackerId, PhaseData phase, bool flyText, HitInfo hitInfo)
        {
            AttackerId = attackerId;
            Phase = phase;
            FlyText = flyText;
            HitInfo = hitInfo;
        }

        public ulong AttackerId { get; set; }
        public PhaseData Phase { get; set; }
        public bool FlyText { get; set; }
        public HitInfo HitInfo { get; set; }
    }

    /// <summary>
    /// 主角才需要追随摄像机 怪物不需要
    /// </summary>
    public class MoveContext
    {
        public bool IsTranslate { get; private set; }
        public bool IsMove { get; private set; }
        public Vector3 Position { get; private set; }
        /// <summary>
        /// -360 - 0 - 360
        /// </summary>
        public float FaceDegree { get; private set; }
        /// <summary>
        /// 0 -止步动画无时间 其他才有
        /// </summary>
        public int SmoothEndMoveTime { get; private set; }
        public int TranslateEaseType { get; private set; }

        /// <summary>
        /// Move or translate request; TranslateEaseType is always 0 when built through this
        /// constructor.
        /// </summary>
        public MoveContext(bool isMove, bool isTrans, Vector3 position, float faceDegree = 0, int smoothEndMoveTime = 0)
        {
            IsTranslate = isTrans;
            IsMove = isMove;
            Position = position;
            FaceDegree = faceDegree;
            SmoothEndMoveTime = smoothEndMoveTime;
            TranslateEaseType = 0;
        }

        /// <summary>
        /// Translate-only form: IsTranslate is true, IsMove is false and facing is 0. The translate
        /// duration is stored in SmoothEndMoveTime, which this form uses to carry translateTime.
        /// </summary>
        public MoveContext(Vector3 position, int translateTime = 0, int translateEaseType = 0)
        {
            IsTranslate = true;
            IsMove = false;
            Position = position;
            FaceDegree = 0;
            SmoothEndMoveTime = translateTime;
            TranslateEaseType = translateEaseType;

        }

    }

    public class AutoMoveContext
    {
        public Vector3 Position { get; private set; }
        public float StoppingDistance { get; private set; }
        public Action AutoMoveSucceedAction { get; private set; }
        public Action AutoMoveBreakAction { get; private set; }

        /// <summary>
        /// Target position and stopping distance for an automatic move, with the success and break
        /// callbacks kept for whatever runs the move.
        /// </summary>
        public AutoMoveContext(Vector3 position, float stoppingDistance,
                               Action autoMoveSucceedAction, Action autoMoveBreakAction)
        {
            Position = position;
            StoppingDistance = stoppingDistance;
            AutoMoveSucceedAction = autoMoveSucceedAction;
            AutoMoveBreakAction = autoMoveBreakAction;
        }
    }

    public class BattleStateSetContext
    {
        public float speed { get; private set; }
        public int battleState { get; private set; }

        public BattleStateSetContext(float Speed, int BattleState)
        {
            speed = Speed;
            battleState = BattleState;
        }
    }

    //实体的创建
    public class UnitCreateContext
    {
        public Entity Entity { get; private set; }
        public Vector3 Position { get; private set; }
        public float FaceDegree { get; private set; }
        public bool IsDefaultRole { get; private set; }

        public UnitCreateContext(Entity entity, Vector3 position, float faceDegree, bool isDefaultRole = false)
        {
            Entity = entity;
            Position = position;
            FaceDegree = faceDegree;
            IsDefaultRole = isDefaultRole;
        }
    }

    /// <summary>
    /// Plain mutable fields with no constructor; callers fill them directly.
    /// </summary>
    public class SpecialAttackContext
    {
        public Unit attacker;
        public int skillId;
        public int teamIdx;
        public bool last;
    }

    //对象被创建后 管理
    public class Entity
    {
        /// <summary>
        /// The creation position and AngleOfCreate are set from outside and are not tied to the
        /// Transform.
        /// </summary>
        private Vector3 _positionOfCreate;
        public bool IsCreated;

        //attr
        public Channel Channel { get; private set; }
        public Culture.Unit CltUnit { get; private set; }

        /// <summary>
        /// Id and DataId are read through CltUnit on every access rather than copied.
        /// </summary>
        public ulong Id
        {
            get { return CltUnit.Id; }
        }

        public int DataId
        {
            get { return CltUnit.DataId; }
        }

        private Transform _transform;

        public Transform Transform
        {
            get
            {
                return _transform;
            }
            // Assigning runs OnAddUnits before NavMeshAgent is refreshed, so an override still
            // sees the agent of the previous Transform, or null the first time. The value must not
            // be null, since GetComponent is called on it.
            set
            {
                _transform = value;
                OnAddUnits();
                NavMeshAgent = _transform.GetComponent<UnityEngine.AI.NavMeshAgent>();
            }
        }

        /// <summary>
        /// Position, Angle and Local2WorldMatrix read the live Transform, so they need a bound
        /// view. Position is local, relative to the parent, and Angle is the yaw in degrees taken
        /// from eulerAngles.y, from 0 to 360.
        /// </summary>
        public Vector3 Position
        {
            get { return Transform.localPosition; }
        }

        public float AngleOfCreate { get; set; }

        public Vector3 PositionOfCreate
        {
            get { return _positionOfCreate; }
            set { _positionOfCreate = value; }
        }

        public float Angle
        {
            get { return Transform.localRotation.eulerAngles.y; }
        }

        public Matrix4x4 Local2WorldMatrix
        {
            get { return Transform.localToWorldMatrix; }
        }

        public UnityEngine.AI.NavMeshAgent NavMeshAgent { get; private set; }

        public bool Distort { get; set; }

        protected virtual void OnAddUnits()
        {
        }

        public Entity(Culture.Unit cltUnit)
        {
            // The channel is read once from Culture.RoleHash at construction and kept for the
            // entity's lifetime.
            Channel = Culture.RoleHash.Channel;
            CltUnit = cltUnit;
            Distort = false;
        }

        /// <summary>
        /// Entity
        /// </summary>
        /// <returns></returns>
        public virtual bool IsEntity()
        {
            return true;
        }

        /// <summary>
        /// Clamps a target to the navigation mesh. The agent is enabled for the raycast and then
        /// restored to its previous state. When NavMeshAgent.Raycast reports that the straight line
        /// from the agent is blocked, the target becomes the hit point. With resetHeight, y is then
        /// replaced by the scene height at that point.
        /// </summary>
        public Vector3 GetWalkablePos(Vector3 targetPos, bool resetHeight = true)
        {
            var prev = NavMeshAgent.enabled;
            NavMeshAgent.enabled = true;
            UnityEngine.AI.NavMeshHit navMeshHit;
            if (NavMeshAgent.Raycast(targetPos, out navMeshHit))
            {
                targetPos = navMeshHit.position;
            }
            NavMeshAgent.enabled = prev;

            if (resetHeight)
            {
                bool isFind = false;
                targetPos.y = Scene.Instance.Height(targetPos, out isFind);
            }

            return targetPos;
        }

        public virtual string Name()
        {
            return "Entity";
        }

        /// <summary> 发送实体加入场景消息 </summary>
        /// <param name="unitId"></param>
        public void EnterNtf(ulong unitId)
        {
            // Sends this entity's id together with the given unit id; ExitNtf below sends the
            // matching leave message with the same two ids.
            var req = new SpaceEntityEnterNtf();
            req.entity_id = Id;
            req.unit_id = unitId;
            Channel.Send(MsgNo.SpaceEntityEnterNtf, req);
        }

        /// <summary> 发送实体离开场景消息 </summary>
        /// <param name="unitId"></param>
        public void ExitNtf(ulong unitId)
        {
            var req = new SpaceEntityExitNtf();
            req.entity_id = Id;
            req.unit_id = unitId;
            Channel.Send(MsgNo.SpaceEntityExitNtf, req);
        }

        /// <summary>
        /// Clears the backing field directly, so the Transform setter and OnAddUnits do not run and
        /// NavMeshAgent keeps its last reference. Position and Angle need a new Transform before
        /// they can be read again.
        /// </summary>
        public void OnViewDelete()
        {
            _transform = null;
            IsCreated = false;
        }
    }
}
