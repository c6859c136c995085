using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Social.Guild
{
    /// <summary>
    /// Event ids of the guild list, taken from EvtType; the refresh nothing raises has an own
    /// value.
    /// </summary>
    public static class EvtConsts
    {
        public const int UI_REFRESH = 22500;
        public const int UI_ERR_PROMPT_MSG = (int)EvtType.Error;
    }
}
