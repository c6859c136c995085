/*
 * Server-driven role whose moves, jumps and motions arrive as messages registered under its own Id
 * and are re-dispatched as RoleMove, RoleJump and ChangeMotion events. DestroySelf removes the
 * same three registrations. Subclasses adjust incoming moves through OnDestPos.
 */
using Lannono.Net;
using Lannono.Proto.CS;
using Herm;
using Lannono.Base;
using ProtoBuf;
using UnityEngine;
using Utils = Lannono.View.Base.Utils;

namespace Lannono.Logic.Fight
{
    public class Role : Unit
    {
        public Role(Culture.Unit cltUnit) : base(cltUnit)
        {
            Channel.Register(Id, (int) Cs.CSMsgId.SPACE_MOVE_RLY, OnSpaceMoveRly);
            Channel.Register(Id, (int) Cs.CSMsgId.SPACE_JUMP_RLY, OnSpaceJumpRly);
            Channel.Register(Id, (int) Cs.CSMsgId.SPACE_MOTION_RLY, OnSpaceMotionRly);
        }

        public override void DestroySelf()
        {
            Channel.Remove(Id, (int) Cs.CSMsgId.SPACE_JUMP_RLY, OnSpaceJumpRly);
            Channel.Remove(Id, (int) Cs.CSMsgId.SPACE_MOVE_RLY, OnSpaceMoveRly);
            Channel.Remove(Id, (int) Cs.CSMsgId.SPACE_MOTION_RLY, OnSpaceMotionRly);
            base.DestroySelf();
        }

        /// <summary>
        /// OnDestPos runs before the MoveContext is built, so a subclass that rewrites destPos
        /// changes both the event and PositionOfCreate, which tracks the latest server destination.
        /// </summary>
        private void OnSpaceMoveRly(MsgBody mb, int extId)
        {
            SpaceMoveRly spaceMoveRly = Extensible.GetValue<SpaceMoveRly>(mb, extId);
            Vector3 destPos = Utils.GenVector3(spaceMoveRly.dest_pos);
            OnDestPos(ref destPos, spaceMoveRly.is_pursue);
            MoveContext moveContext = new MoveContext(spaceMoveRly.is_move, spaceMoveRly.is_trans, destPos, spaceMoveRly.angle);
            PositionOfCreate = destPos;
            EvtDispatcher.Dispatch((int) GameEventType.RoleMove, moveContext, Id);
        }

        private void OnSpaceJumpRly(MsgBody mb, int extId)
        {
            EvtDispatcher.Dispatch((int) GameEventType.RoleJump, null, Id);
        }

        private void OnSpaceMotionRly(MsgBody mb, int extId)
        {
            SpaceMotionRly spaceMotionRly = Extensible.GetValue<SpaceMotionRly>(mb, extId);
            EvtDispatcher.Dispatch((int) GameEventType.ChangeMotion, spaceMotionRly.motion_id, Id);
        }

        /// <summary>
        /// Empty by default; destPos is passed by ref so an override may replace it.
        /// </summary>
        protected virtual void OnDestPos(ref Vector3 destPos, bool isPursue)
        {
        }

        public override string Name()
        {
            return CltUnit.RoleInfo.name;
        }
    }
}
