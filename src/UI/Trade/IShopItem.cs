/*
 * A shop entry that can show a quantity. SetCount takes an int count and an int upper limit.
 */
using Lannono.DataMgr ;
using Lannono.Logic ;
using Lannono.Proto ;
using Lannono.View ;
using Lannono.UI.Culture.Role ;
using Lannono.UI.Trade;

using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Scene;

namespace Lannono.UI.Trade
{
    public interface IShopItem
	{
        void SetCount(int num, int maxNum);
	}
}
