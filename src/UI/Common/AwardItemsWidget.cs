/*
 * Builds one award grid for each entry that BaseItemsWidget.Start passes in, mapping type to the
 * item id, param to the count and a nonzero value to the bound flag.
 */
using Lannono.UI.Culture.Item;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
    public class AwardItemsWidget : BaseItemsWidget<AwardItemsWidget>
    {
        protected override void CreateGridWidget(int nType, int nParam, int nValue)
        {
            var awardItemGrid = Lannono.UI.Base.Widget<AwardItemGrid>.Create(BagGridPath);
            awardItemGrid.Id = (ulong)nType;
            awardItemGrid.Count = nParam;
            awardItemGrid.IsBind = Convert.ToBoolean(nValue);
            // The mask shows only when an item is set but its count is zero; for example (1001, 0,
            // 1) gives a masked, bound grid.
            awardItemGrid.SetMask(nType != 0 && nParam == 0);
            Lannono.UI.Base.Utils.SetParent(_itemRoot, awardItemGrid.transform);

        }
    }
}
