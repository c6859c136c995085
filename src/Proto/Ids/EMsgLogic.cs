/*
 * Names the playing (instance) message ids, each member copying a MsgNo constant, so the enum only
 * renames ids. Members mostly come in Req/Res pairs with Trap and Ntf pushes between them. Members
 * named CMDTrapX and CMDXTrap both map to a MsgNo XTrap constant, so the prefix and suffix forms
 * mark the same kind of id.
 */
namespace Lannono.Proto.CS
{
    /// <summary>
    /// Playing (instance) message ids. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum EMsgLogic
    {
        CMDPlayingReadyReq = MsgNo.PlayingReadyReq,
        CMDPlayingReadyRes = MsgNo.PlayingReadyRes,
        CMDPlayingReadyTrap = MsgNo.PlayingReadyTrap,
        /// <summary>
        /// This is a message id, unlike MessageID.PlayingStart, which is a separate EvtDispatcher
        /// event id; the two are not interchangeable.
        /// </summary>
        CMDTrapPlayingStart = MsgNo.PlayingStartTrap,
        CMDTrapPlayingJoin = MsgNo.PlayingJoinTrap,
        CMDTrapPlayingActionAdd = MsgNo.PlayingActionAddTrap,
        CMDTrapPlayingActionComplete = MsgNo.PlayingActionCompleteTrap,
        CMDTrapPlayingFinish = MsgNo.PlayingFinishTrap,
        /// <summary>
        /// CMDLeavePlayingRes and CMDPlayingLeaveProtoRes come from two different MsgNo entries,
        /// LeavePlayingRes and PlayingLeaveProtoRes.
        /// </summary>
        CMDLeavePlayingRes = MsgNo.LeavePlayingRes,
        CMDPlayingLeaveProtoReq = MsgNo.PlayingLeaveProtoReq,
        CMDPlayingLeaveProtoRes = MsgNo.PlayingLeaveProtoRes,
        CMDPlayingCancelNtf = MsgNo.PlayingCancelNtf,
        CMDPlayingCountGetReq = MsgNo.PlayingCountGetReq,
        /// <summary>
        /// Same id as Game.PlayingJoinCountRsp; CMDPlayingMemberCountTrap below equals
        /// Game.PlayingJoinCountCast.
        /// </summary>
        CMDPlayingCountGetRes = MsgNo.PlayingCountGetRes,
        CMDPlayingMemberCountTrap = MsgNo.PlayingMemberCountTrap,
        CMDPlayingFightReportGetReq = MsgNo.PlayingFightReportGetReq,
        CMDPlayingFightReportGetRes = MsgNo.PlayingFightReportGetRes,
        CMDPlayingBossReq = MsgNo.PlayingBossReq,
        CMDPlayingBossRes = MsgNo.PlayingBossRes,
        CMDPlayingGetCityGuildAwardListReq = MsgNo.PlayingGetCityGuildAwardListReq,
        CMDPlayingGetCityGuildAwardListRes = MsgNo.PlayingGetCityGuildAwardListRes,
        CMDPlayingGetCityGuildAwardReq = MsgNo.PlayingGetCityGuildAwardReq,
        CMDTrapPlayingAttackCityEndTime = MsgNo.PlayingAttackCityEndTimeTrap,
        CMDTrapPlayingDeadBoss = MsgNo.PlayingDeadBossTrap,
        CMDTrapPlayingTowerFloor = MsgNo.PlayingTowerFloorTrap,
        /// <summary>
        /// Game.PlayingTowerNextFloorReq holds this same Ntf value, not a request id.
        /// </summary>
        CMDPlayingTowerNextFloorNtf = MsgNo.PlayingTowerNextFloorNtf,
        CMDTrapPlayingTowerNextFloor = MsgNo.PlayingTowerNextFloorTrap,
        CMDTrapPlayingGhostExpeditionToken = MsgNo.PlayingGhostExpeditionTokenTrap,
        CMDPlayingGhostJustHaveFunTrap = MsgNo.PlayingGhostJustHaveFunTrap,
        CMDTrapPlayingTeamReady = MsgNo.PlayingTeamReadyTrap,
        CMDPlayingTeamReadyNtf = MsgNo.PlayingTeamReadyNtf,
        CMDPlayingTeamReadyRly = MsgNo.PlayingTeamReadyRly,
        CMDTrapPlayingTeamReadyError = MsgNo.PlayingTeamReadyErrorTrap,
    }
}
