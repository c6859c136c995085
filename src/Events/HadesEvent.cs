namespace Lannono.Logic.Welfare
{
    /// <summary>
    /// Event ids raised by the welfare logic (always cast to uint), taken from the EvtType ids the
    /// welfare widgets hear.
    /// </summary>
    public enum HadesEvent
    {
        GetLvDataRes = (int)EvtType.PhaseLevelRes,
        GetFightingRes = (int)EvtType.PhaseAttackRes,
        GetSurvivalRes = (int)EvtType.PhaseDungeonRes,
        PrayRes = (int)EvtType.PhasePrayRes,
        DailyActLottoInfoRes = (int)EvtType.WelfareLottoInfoRes,
        DailyActLottoRes = (int)EvtType.WelfareLottoRes,
        DailyActGrowthFundInfoRes = (int)EvtType.WelfareGrowthFundRes,
        DailyActOnlineInfoRes = (int)EvtType.WelfareOnlineRes,
        DailyActLevelInfoRes = (int)EvtType.WelfareLevelRes,
        DailyActSignInInfoRes = (int)EvtType.WelfareSignInRes,
        MysteryShopInfoRes = (int)EvtType.WelfareMysticalShopInfoRes,
    }
}
