/*
 * Listing form for stackable items: ShowSaleNumUI builds a quantity selector from 1 to the stack
 * size. The fee is the last typed price times the quantity times the exchange factor, rounded up,
 * and it is recomputed whenever either value changes.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;

namespace Lannono.UI.Trade
{
	public class OnSaleItemWidget : OnSaleWidget<OnSaleItemWidget>
	{
		/// <summary>
		/// Last price parsed by OnEndEdit. Quantity changes reuse it, and it is 0 until a price
		/// edit ends.
		/// </summary>
		private int _price;

		protected override int GetSaleNum()
		{
			if (_udNum == null)
			{
				return 0;
			}
			return _udNum.NowNum;
		}

		protected override void ShowSaleNumUI()
		{
			Utils.DestroyChilds(_tfUpDownNum);
			_udNum = Widget<MaxUpDownWidget>.Create("Common/UpDownWidget");
			_udNum.OnValueChanged = OnNumUpDownValueChanged;
			_udNum.MaxNum = GetGoodsItemInfo().overlap_count;
			_udNum.MinNum = 1;
			_udNum.NowNum = 1;
			Utils.SetParent(_tfUpDownNum, _udNum.transform);
		}

		protected override void OnNumUpDownValueChanged(int obj)
		{
			OnEndEdit(_price.ToString());
		}

		protected override void OnEndEdit(string obj)
		{
			if (_moneyCharge != null && obj != string.Empty)
			{
				_price = int.Parse(obj);
				int num = _price;
				// E.g. price 250, quantity 3, factor 0.05: 750 × 0.05 = 37.5, which truncates to
				// 37 and is then raised to 38.
				num *= _udNum.NowNum;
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
