/*
 * Builds one consumption grid per entry. Type is the item id and param is the needed count. A
 * nonzero value adds a checkbox wired to the shared IsSelect state and the OnCheckClickEvent
 * callback. The owned count comes from the bag and includes bound items when IsIncBind is set.
 */
using System;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;


namespace Lannono.UI.Common
{
    public class ConsumeItemsWidget : BaseItemsWidget<ConsumeItemsWidget>
    {
        public bool IsSelect { get; set; }

        public bool IsIncBind { get; set; }

        protected override void CreateGridWidget(int nType, int nParam, int nValue)
        {
            var item = Lannono.UI.Base.Widget<ConsumeBagGridWidget>.Create(BagGridPath);
            if (Convert.ToBoolean(nValue))
            {
                item.IsCheckBox = true;
                item.IsSelect = IsSelect;
                item.OnCheckClickEvent = OnCheckClickEvent;
            }
            item.NeedCount = nParam;
            item.OwnedCount = Lannono.UI.Base.Utils.GetItemCountByDataId(nType, IsIncBind);
            item.Id = (ulong)nType;
            Lannono.UI.Base.Utils.SetParent(_itemRoot, item.transform);
        }
    }
}
