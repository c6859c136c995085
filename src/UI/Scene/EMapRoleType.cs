/*
 * Role kinds on the scene map, from Npc = 0 to TeamRole = 5. Inserting a member renumbers the ones
 * after it.
 */
using UnityEngine.UI;
using UnityEngine;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.View;
using Lannono.Logic;
using Lannono.Logic.Culture;
using Lannono.UI.Trade;
using Lannono.UI.Playing.Instance;

namespace Lannono.UI.Scene
{
    public enum EMapRoleType
    {
        Npc,
        Monster,
        Transfer,
        MainRole,
        Role,
        TeamRole
    }
}
