namespace Lannono.Logic.Fight
{
    /// <summary>
    /// Event ids of the fight roles, taken from EvtType; ids with no partner take own values from
    /// 20500.
    /// </summary>
    public enum GameEventType
    {
        AvatarUpdate = (int)EvtType.EquipRefreshAvatar,
        PlayerHandling = (int)EvtType.PlayerHandling,
        LoginReconnectSuccess = (int)EvtType.LoginReconnectSuccess,
        RoleMove = (int)EvtType.FightMove,
        SceneLoadComplete = (int)EvtType.OnLoadGuide,
        TargetPosError = 20500,
        ToastTips = (int)EvtType.ErrorTips,
        RoleAutoMove = (int)EvtType.AutoMove,
        ForceStopPathMove = 20501,
        ChangeBattleState = (int)EvtType.SetBattleState,
        MonsterDie = (int)EvtType.FightMonsterKilled,
        RoleJump = (int)EvtType.RoleJump,
        ChangeMotion = (int)EvtType.RoleMotion,
    }
}
