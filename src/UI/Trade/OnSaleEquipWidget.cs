/*
 * Listing form for equipment: the quantity text is fixed at 1, and each finished price edit sets
 * the fee to the price times the exchange factor, rounded up to a whole number.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Trade
{
	public class OnSaleEquipWidget : OnSaleWidget<OnSaleEquipWidget>
	{
		protected override void ShowSaleNumUI()
		{
			_txtSellNum.gameObject.SetActive(value: true);
			_txtSellNum.text = "1";
		}

		protected override void OnEndEdit(string obj)
		{
			if (_moneyCharge != null && obj != string.Empty)
			{
				int num = int.Parse(obj);
				int num2 = (int)((float)num * _exchangeFactorage);
				if ((float)num * _exchangeFactorage > (float)num2)
				{
					num2++;
				}
				_moneyCharge.SetNeedNum(num2);
			}
		}
	}
}
