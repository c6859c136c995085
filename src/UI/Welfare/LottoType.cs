/*
 * Draw kinds whose value matches the count in the name, so (int)LT_Five is 5. No member is 0.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.View.Base;
using Lannono.View;
using Lannono.UI.Base;
using Lannono.UI.Login;
using Lannono.UI.Culture.Role;
using Lannono.Logic;
using Lannono.Proto;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Logic.Culture;

namespace Lannono.UI.Welfare
{
    // 摇奖类型
    public enum LottoType
    {
        LT_One = 1,
        LT_Five = 5
    }
}
