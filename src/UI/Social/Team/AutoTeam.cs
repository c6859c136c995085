/*
 * Two team modes, Auto = 0 and Manual = 1, so Auto is the default value.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.UI.Base;
using Lannono.UI.Culture.Role;
using Lannono.View.Fight;
using Lannono.Logic;
using Lannono.Proto;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Team
{
    public enum AutoTeam
    {
        Auto,
        Manual
    }
}
