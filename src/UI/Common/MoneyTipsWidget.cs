/*
 * Money amount display without the shortage color. SetMoneyNum updates the amount and the text
 * together, and the background shows only when the amount is zero at Start.
 */
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
    public class MoneyTipsWidget : CostWidget<MoneyTipsWidget>
    {
        public override void Start()
        {
            base.Start();
            _imgBg.gameObject.SetActive(NeedNum == 0);
        }


        protected override void SetNumStr()
        {
            _num.text = Lannono.UI.Base.Utils.GetShortCoinStr(NeedNum);
        }

        public void SetMoneyNum(long num)
        {
            NeedNum = num;
            SetNumStr();
        }
    }
}
