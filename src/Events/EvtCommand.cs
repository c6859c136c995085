using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Playing.Instance
{
    /// <summary>
    /// Event id heard by the wild-boss widget (cast to ushort): the boss reply of the playing logic.
    /// </summary>
    public enum EvtCommand
    {
        PlayingBoss = (int)EvtType.PlayingBoss,
    }
}
