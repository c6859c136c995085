namespace Lannono.Proto
{
    /// <summary>
    /// Playing message ids as the playing widgets use them. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum Game
    {
        PlayingJoinCountRsp = Lannono.Proto.CS.MsgNo.PlayingCountGetRes,
        PlayingJoinCountCast = Lannono.Proto.CS.MsgNo.PlayingMemberCountTrap,
        PlayingDrop = Lannono.Proto.CS.MsgNo.PlayingDropTrap,
        PlayingGetCityGuildAward = Lannono.Proto.CS.MsgNo.PlayingGetCityGuildAwardRes,
        PlayingTowerNextFloorReq = Lannono.Proto.CS.MsgNo.PlayingTowerNextFloorNtf,
    }
}
