using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Culture.Equip
{
    /// <summary>
    /// Event ids of the decompose panel, taken from EvtType.
    /// </summary>
    public enum MessageName
    {
        MN_Culture_ChangeDeComposeType = (int)EvtType.ChangeDeComposeType,
        MN_Culture_DecomposeInit = (int)EvtType.DecomposeGoodFinishRefresh,
        MN_CommonPopInfo = (int)EvtType.Error,
        MN_Culture_RefreshDecomposeGoodsShow = (int)EvtType.ChangeDecomposeGoodCount,
    }
}
