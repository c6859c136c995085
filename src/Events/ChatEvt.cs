using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Social.Chat.FM.ev
{
    /// <summary>
    /// Chat message event heard by the HUD chat (written FM.ev.ChatMgrEvtID).
    /// </summary>
    public enum ChatMgrEvtID
    {
        ReciveMsg = (int)EvtType.User_Chat_GuildLevelRly,
    }
}

namespace Lannono.UI.Social.Chat.ev
{
    /// <summary>
    /// Motion event raised by the chat motion buttons (written ev.GameEvent): the role motion.
    /// </summary>
    public enum GameEvent
    {
        MotionPlay = (int)EvtType.RoleMotion,
    }
}
