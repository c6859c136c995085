/*
 * Money cost entry that shows the needed amount in short form, in red when the owned amount is
 * less. The background shows only for a zero cost.
 */
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
    public class MoneyCostWidget : CostWidget<MoneyCostWidget> 
    {
 

        public override void Start()
        {
            base.Start();
            _imgBg.gameObject.SetActive(NeedNum == 0);
        }

   

        /// <summary>
        /// Redraws the amount, so SetNeedNum also updates the text.
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();
            SetNumStr();
        }

        protected override void SetNumStr()
        {
            _num.text = Lannono.UI.Base.Utils.GetShortCoinStr(NeedNum);
            if (HaveNum < NeedNum) _num.color = Color.red;
        }
    }
}
