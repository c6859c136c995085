/*
 * Role panel tab indices from Bag = 0 to Warehouse = 5. The values are implicit, so inserting a
 * member renumbers every later tab.
 */
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Lannono.View.Fight;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.View.Base;
using Lannono.DataMgr;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lannono.UI.Fight;
using Lannono.UI.Login;
using Lannono.UI.Welfare;


namespace Lannono.UI.Culture.Role
{
    public enum RoleTabIdx
    {
        Bag,
        Attr,
        Amulet,
        Info,
        Card,
        Warehouse,
    }
}
