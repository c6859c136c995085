/*
 * Drives the view of the locally controlled role in a fight. Model creation points the camera at
 * the role, creates the safe-zone checker and registers the role with ViewHotFixBaseMgr's update
 * list. Update drops a selected target that has moved out of range, then ticks the logic MainRole.
 * An auto-move runs one coroutine on CSHotFixMain that sends the position to the logic role every
 * frame until the role arrives or the move breaks, and then runs the matching callback. Stops and
 * attacks are forwarded to the logic role, which sends the stop reply or holds movement for the
 * attack animation.
 */
using Lannono.Base;
using Lannono.Logic;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.View.Base;
using System.Collections;
using UnityEngine;

namespace Lannono.View.Fight
{
    /// <summary>
    /// 主角
    /// </summary>
    public class MainRole : Actor
    {
        /// <summary>
        /// Created in OnModelCreate and cleared in OnDestroy. Zones are checked when a move starts
        /// and on every auto-move frame.
        /// </summary>
        CheckSafeZone _checkSafeZone;
        /// <summary>
        /// Holds the single running AutoMove loop. It runs on CSHotFixMain rather than on this
        /// role, so it has to be stopped explicitly.
        /// </summary>
        private Coroutine autoMoveCoroutine;

        public void Up()
        {
            PlayAnimation("RideIdle", false, 1f);
        }

        protected override Flag GetFlag()
        {
            Flag flag = UnitFlag.Create<RoleFlag>(this);
            Helper.UIRoot.Find("UICamera/MainRoleFlagRoot").transform.SetParent2(flag.transform);

            return flag;
        }

        protected override void OnModelCreate()
        {
            base.OnModelCreate();
            // The camera follows the child named after the Origin mount, not the role's root
            // transform.
            CameraController.Instance.Target = base.transform.FindChildRecursively(UnitMount.Origin.ToString());

            _checkSafeZone = new CheckSafeZone();
            ViewHotFixBaseMgr.Instance.AddToUpdate(this);
        }

        protected override string GetLayerName()
        {
            return LayerName.MainRole;
        }

        protected override void OnStartMove(Vector3 targetPos, float faceDegree)
        {
            base.OnStartMove(targetPos, faceDegree);
            _checkSafeZone.CheckZone();
        }

        protected override void OnTranslate(Vector3 position, int time, int easeType)
        {
            base.OnTranslate(position, time, easeType);
            // A jump within the scene ends with the role at its point after its time: the area
            // transition is over and the loading screen over it (MoveToTarget, MapItem) closes.
            global::Helper.TimerHeap.CreateTimer(time, param => EvtDispatcher.Dispatch(EventID.AreatTransitionProgress, 1f));
        }

        public override void Update()
        {
            // Clears the selection once the target is farther than the configured
            // target_select_range, using 3D distance. During auto-fight the target is kept at any
            // distance.
            if (Singleton<Lannono.Logic.Fight.Scene>.Instance.SelectedTarget != null && Vector3.Distance(Singleton<Lannono.Logic.Fight.Scene>.Instance.SelectedTarget.Position, transform.localPosition) > Hades.DataMgr.Wrapper.MiscHash.GetUnit("target_select_range").value && !Helper.MainRole.AutoFight.InAutoFight)
                Singleton<Lannono.Logic.Fight.Scene>.Instance.SelectedTarget = null;

            // Ticks the logic role once per view update.
            Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.Update();
        }
        
        protected override void OnAutoMove(AutoMoveContext context)
        {
            base.OnAutoMove(context);
            MoveTo(context.Position);
            
            // Stops the previous loop first, so two loops never send moves for the same role.
            if (autoMoveCoroutine != null)
            {
                CSHotFixMain.Instance.StopCoroutine(autoMoveCoroutine);
            }
            
            autoMoveCoroutine = CSHotFixMain.Instance.StartCoroutine(AutoMove(context.Position, context.StoppingDistance, context.AutoMoveSucceedAction, context.AutoMoveBreakAction));
        }

        public IEnumerator AutoMove(Vector3 targetPos, float stoppingDistance, System.Action autoMoveSucceedAction, System.Action autoMoveBreakAction)
        {
            autoMove = true;
            Vector2 target2D = new Vector2(targetPos.x, targetPos.z);

            // With no transform, autoMove is cleared, the loop body never runs and the break
            // action fires.
            if (transform == null)
            {
                autoMove = false;
            }
            while (autoMove && (Vector2.Distance(new Vector2(transform.localPosition.x, transform.localPosition.z), target2D) > stoppingDistance
                && autoMove))
            {
                // A missing logic role clears autoMove, so the loop exits at the next check and
                // ends as a break.
                if (Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole == null)
                {
                    autoMove = false;
                    yield return null;
                    continue;
                }

                // A dead role still checks zones and sends this frame's position. The loop then
                // ends as a break.
                if (!Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.IsAlive)
                {
                    autoMove = false;
                }

                _checkSafeZone.CheckZone();

                // No position is sent while the scene is transitioning.
                if (Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole != null && !Singleton<Lannono.Logic.Fight.Scene>.Instance.SceneTransitioning)
                    Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.SendMoveRly(true, transform.localPosition, transform.localRotation.eulerAngles.y);

                yield return null;
            }

            // autoMove still being true means the loop ended inside stoppingDistance on the x/z
            // plane. For example, a role 0.4 from the target with a stopping distance of 0.5
            // counts as arrived.
            if(autoMove)
            {
                if (autoMoveSucceedAction != null)
                {
                    autoMoveSucceedAction();
                }
            }
            else
            {
                if (autoMoveBreakAction != null)
                {
                    autoMoveBreakAction();
                }
            }

            // The logic OnStopMove is called only when AutoMoveLastPos returns true, whether the
            // move succeeded or broke.
            if (Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole != null && Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.AutoMoveLastPos())
                Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.OnStopMove();

        }

        protected override void OnStopMove(Vector3 targetPos, float faceDegree, int inTime)
        {
            // Moves the view to the stop point over inTime, then the logic role sends its stop
            // reply.
            SetPoint(targetPos, inTime, 1);

            if (Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole != null)
                Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.SendStopMoveRly();
        }

        private Vector3 moveDir = Vector3.zero;
        protected override void OnAttack(object contextParam)
        {
            PhaseData phases = (contextParam as Lannono.Logic.Fight.Context).Phase;
            if(phases != null)
            {
                if (phases.cam_anim_name != "" )
                    CameraController.Instance.camAnimator.Play(phases.cam_anim_name);
                // Finds the clip whose name matches attack_animation. If none matches, animTime
                // stays 0 and the value passed is just Time.time.
                AnimationClip[] clips = _animator.runtimeAnimatorController.animationClips;
                float animTime = 0;
                for (int i = 0; i < clips.Length; i++)
                {
                    if (clips[i].name.Equals(phases.attack_animation))
                    {
                        animTime = clips[i].length;
                        break;
                    }
                }
                // Passes the absolute time at which the attack animation ends, scaled by speed. A
                // 1.2 s clip at speed 2 gives Time.time + 0.6.
                Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.StopMove(Time.time + animTime / phases.attack_animation_speed);
            }
            base.OnAttack(contextParam);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Required because CSHotFixMain keeps running after this role is destroyed.
            if (autoMoveCoroutine != null)
            {
                CSHotFixMain.Instance.StopCoroutine(autoMoveCoroutine);
                autoMoveCoroutine = null;
            }

            _checkSafeZone = null;
        }
    }
}
