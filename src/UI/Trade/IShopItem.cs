using Lannono.DataMgr ;
using Lannono.Logic ;
using Lannono.Proto ;
using Lannono.Culture;
using Lannono.View ;
using Lannono.UI.Culture.Role ;
using Lannono.UI.Culture.Role.SubWidget;
using Lannono.UI.Trade;

using Lannono.Utility;
using Lannono.UI.Base;
using TableTool;
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Layer.PopSpecialModel;
using Lannono.Bag;
using Lannono.Base;
using Lannono.UI.Scene;

namespace Lannono.UI.Trade
{
    /// <summary>
    /// The count shown is expected to stay between 0 and maxNum.
    /// </summary>
    public interface IShopItem
	{
        void SetCount(int num, int maxNum);
	}
}
