/*
 * Makes a role's auto-move start navigation and then poll each frame until it is close enough to
 * the target, running the success callback on arrival.
 */
using System.Collections;
using Lannono.Base;

using Lannono.Logic.Fight;
using Lannono.Proto.FM;

using Lannono.View.Base;
using UnityEngine;
using UnityEngine.AI;

namespace Lannono.View.Fight
{
    public class Role : Actor
    {
        protected override void OnAutoMove(AutoMoveContext context)
        {
            base.OnAutoMove(context);
            MoveTo(context.Position);
            // Only one polling coroutine runs per role; a new auto-move stops the previous one, so
            // its success callback never runs.
            if (null != autoMoveCoroutine)
            {
                CSHotFixMain.Instance.StopCoroutine(autoMoveCoroutine);
            }
            autoMoveCoroutine = CSHotFixMain.Instance.StartCoroutine(AutoMove(context.Position, context.StoppingDistance, context.AutoMoveSucceedAction, context.AutoMoveBreakAction));
        }

        Coroutine autoMoveCoroutine;

        /// <summary>
        /// Distance is measured on x and z only, from the local position; with a stopping distance
        /// of 1.0 and 0.8 units left, the loop is skipped and the callback runs at once. If the
        /// transform is gone the loop ends and no callback runs.
        /// </summary>
        public IEnumerator AutoMove(Vector3 targetPos, float stoppingDistance, System.Action autoMoveSucceedAction, System.Action autoMoveBreakAction)
        {
            var target2D = new Vector2(targetPos.x, targetPos.z);
            float dis = Vector2.Distance(new Vector2(transform.localPosition.x, transform.localPosition.z), target2D);
            while (dis > stoppingDistance)
            {
                if (null == transform)
                {
                    break;
                }

                dis = Vector2.Distance(new Vector2(transform.localPosition.x, transform.localPosition.z), target2D);
                yield return null;
            }

            if (null != transform)
            {
                autoMoveSucceedAction();
            }
        }
    }
}
