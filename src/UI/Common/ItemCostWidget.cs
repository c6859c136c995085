/*
 * Item cost entry that shows owned over needed, for example 3/5, in red when short. A click shows
 * item tips when enough is owned and a sources widget otherwise, and does nothing for DataId 0.
 */
using Lannono.UI.Culture.Item;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
    public class ItemCostWidget : CostWidget<ItemCostWidget> 
    {
        protected override void SetNumStr()
        {
            _num.text = string.Format("{0}/{1}", HaveNum, NeedNum);
            if (HaveNum < NeedNum) _num.color = Color.red;
        }

        protected override void OnClickItem(GameObject go)
        {
            if (DataId == 0) return;
            if (HaveNum >= NeedNum)
            {
                BagTips.Open((ulong)DataId, false, true, true);
            }
            else
            {
                var bagGridWidget = Lannono.UI.Base.Widget<GainsWidget>.Create("");
                bagGridWidget.DataId = DataId;
                bagGridWidget.SinkWidget(false);
            }
        }
    }
}
