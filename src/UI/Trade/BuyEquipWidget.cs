/*
 * Widget for buying equipment whose wake-up and refresh hooks do nothing, so it shows its prefab
 * without binding any data.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.Logic.Social;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using Utils = Lannono.UI.Base.Utils;
using Lannono.UI.Scene;
using Lannono.UI.Common;
using Lannono.Proto.Com;
using Lannono.UI.Culture.Item;
using Lannono.Proto.CS;

namespace Lannono.UI.Trade
{
    public class BuyEquipWidget : Widget<BuyEquipWidget>
    {
        public override void Awake()
        {
           
        }
        protected override void OnRefresh()
        {
        }
    }
}
