/*
 * Chat link kinds: CHT_ShowItem 0, CHT_ShowEquip 1, CHT_JoinTeam 2. The numbers are implicit, so
 * reordering the members changes the value each kind stores as.
 */
using Lannono.UI.Base;
using UnityEngine;
using Lannono.Base;
using Lannono.Logic;
using Lannono.DataMgr;
using Lannono.Proto;
using Lannono.UI.Social.Team;
using Lannono.UI.Culture.Role;
using Lannono.UI.Fight;
using UnityEngine.UI;
using Lannono.UI.Welfare;
using Lannono.UI.Social.Mail;
using Lannono.UI.Social.Friend;
using Lannono.UI.Social.Guild;
using Lannono.UI.Login;

namespace Lannono.UI.Social.Chat
{
    public enum ChatHrefType
    {
        CHT_ShowItem,
        CHT_ShowEquip,
        CHT_JoinTeam,
    }
}
