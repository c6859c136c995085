/*
 * Smithing tab indices from Upgrade = 0 to Decompose = 3, with Max = 4 as the count of tabs.
 */
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.UI.Culture.Role;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.DataMgr;
using Lannono.View.Base;

namespace Lannono.UI.Culture.Role
{
    public enum SmithingTabIdx
    {
        Upgrade,        // 升级
        Refine,         // 精炼. --> 索引不能变化，接口是接受的索引，因此只能更改reference、link、widget
        Compose,        // 合成
        Decompose,      // 分解
        Max
    }
}
