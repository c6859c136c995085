/*
 * Shows a monster in a fight using the MonsterData row for the unit's data id. That row supplies
 * the model path, scale, move speed and collider fallback. Each move start or stop records its
 * target. An attack pauses the NavMeshAgent, and after the phase's attack animation time it
 * resumes by stopping at that recorded target. While the pause lasts, Update keeps the agent
 * disabled every frame.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.View.Base;
using UnityEngine;

namespace Lannono.View.Fight
{
    /// <summary>
    /// 怪
    /// </summary>
	public class Monster : Role
	{
        MonsterData _dMonster;
        Logic.Fight.Unit _attackTarget = null;
        bool _isMovePause = false;
        bool _isDestroyed = false;
        Vector3 moveTarget;

        protected override void OnModelCreate()
        {
            // _dMonster is set before base.OnModelCreate because OnModelPath, OnScale and
            // OnColliderParam all read it.
            int mId = FightUnit.CltUnit.DataId;
            _dMonster = MonsterHash.GetUnit(mId);
            base.OnModelCreate();

            NavMeshAgent.speed = _dMonster.move_speed_per;

            Utils.SetLayer(transform, LayerName.Monster);
        }

        protected override Flag GetFlag()
        {
            return MonsterFlag.Create<MonsterFlag>(this);
        }

        protected override string RootName()
        {
            return "Monsters";
        }

        protected override void OnColliderParam(ref float centerY, ref float radius, ref float height)
        {
            // With no collider row, the ref values keep whatever the caller passed in.
            MonsterColliderData monsterCradiuas = MonsterColliderHash.GetUnit(_dMonster.id, false);
            if (monsterCradiuas != null)
            {
                centerY = monsterCradiuas.center_y;
                radius = monsterCradiuas.raduis;
                height = monsterCradiuas.height;
            }
        }

        public override void Update()
        {
            // Disables the agent on every frame of the pause, so it stays off even if re-enabled
            // elsewhere.
            if(_isMovePause)
                NavMeshAgent.enabled = false;
        }

        protected override string OnModelPath()
        {
            return "Character/Monster/" + _dMonster.art_path;
        }

        protected override string AnimatorControllerPath()
        {
            return string.Empty;
        }

        protected override float OnScale()
        {
            // The configured scale is halved, so a scale of 2 shows the model at 1.
            return _dMonster.scale*0.5f;
        }

        protected override void OnHurt(object param)
        {
            HurtContext hurtData = (param as HurtContext);
            Entity entity = SingletonBehaviour<Scene>.Instance.GetEntity(hurtData.AttackerId);
            if (entity != null)
            {
                transform.LookAt(entity.transform);
            }
            // Keeps only yaw, so the monster does not tilt toward an attacker above or below it.
            // This is applied even when the attacker is not found.
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            base.OnHurt(param);

        }

        protected override void OnStartMove(Vector3 targetPos, float faceDegree)
        {
            // Recorded so that MoveContinue can resume toward the last known target.
            moveTarget = targetPos;
            base.OnStartMove(targetPos, faceDegree);
        }
        
        protected override void OnStopMove(Vector3 targetPos, float faceDegree, int inTime)
        {
            moveTarget = targetPos;
            base.OnStopMove(targetPos, faceDegree, inTime);
        }

        void MovePause()
        {
            _isMovePause = true;
            NavMeshAgent.enabled = false;
        }

        void MoveContinue()
        {
            _isMovePause = false;
            NavMeshAgent.enabled = true;
            // Re-issues the last move target as a stop with zero facing and zero time.
            OnStopMove(moveTarget, 0, 0);
        }

        public override void OnDestroy()
        {
            // Set first so that a pending attack timer does nothing once the monster is gone.
            _isDestroyed = true;
            base.OnDestroy();
            _attackTarget = null;
        }

        protected override void OnAttack(object param)
        {
            Context ctx = param as Context;
            PhaseData phases = ctx.Phase;
            if(ctx.Target != null)
            {
                _attackTarget = ctx.Target;
            }
            // The pause below starts immediately. After attack_animation_time, the monster resumes
            // moving and drops its attack target.
            Helper.TimerHeap.CreateTimer(phases.attack_animation_time, (p) => 
            {
                if (_isDestroyed)
                    return;
                MoveContinue();
                _attackTarget = null;
            }, null);
            MovePause();
            base.OnAttack(param);
        }
    }
}
