using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Social.Chat
{
    /// <summary>
    /// Event ids of the chat bubbles and chat links, taken from EvtType.
    /// </summary>
    public enum AllEvents
    {
        SOCIAL_CHAT_ITEM_HREF = (int)EvtType.ChatHrefClick,
        SOCIAL_CHAT_SHOW_EQUIP = (int)EvtType.ChatShowEquip,
        SOCIAL_CHAT_BUBBLE_OTHER = (int)EvtType.ChatBubbleOther,
        SOCIAL_CHAT_BUBBLE_SELF = (int)EvtType.ChatBubbleSelf,
        FIGHTUNIT_REMOVE = (int)EvtType.FightUnitRemove,
    }
}
