/*
 * Shows one slot of a face-to-face swap offer: InitItem fills it with an item grid and a localized
 * name, Clear empties it, and a click on the slot withdraws the item. Only slots filled with
 * isSelf true react to clicks, so the partner's offer stays read-only.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Trade;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
    public class FTFSwapItemWidget : Widget<FTFSwapItemWidget>
    {
        private Transform _itemPos;
        private Text _itemName;
        private EquipInfo _item;
        private bool _isSelf;

        public override void Awake()
        {
            _item = null;
            _itemPos = transform.Find("itemPos");
            _itemName = Lannono.UI.Base.Utils.FindComponent<Text>(transform, "itemName");
            _itemName.text = string.Empty;
            // The whole slot is the button, so a click anywhere on it reaches OnItemGridClick.
            transform.GetComponent<Button>().onClick.AddListener(OnItemGridClick);
        }

        public void InitItem(EquipInfo item, bool isSelf = false)
        {
            _isSelf = isSelf;
            _item = item;
            // The old grid is destroyed first so that refilling a slot never stacks two icons
            // under itemPos.
            Lannono.UI.Base.Utils.DestroyChilds(_itemPos);
            FTFSwapGridWidget widget = AwardItemGrid.CreateDerived<FTFSwapGridWidget>("Culture/Item/BagGridWidget");
            widget.InitItemInfo(item);
            _itemName.text = Hades.DataMgr.Wrapper.Language.GetStr(DataMgr.Wrapper.ItemHash.GetUnit(item.item_info.data_id).name);

            Lannono.UI.Base.Utils.SetParent(_itemPos, widget.transform);
        }

        private void OnItemGridClick()
        {
            if (_item == null || !_isSelf) return;

            // Withdraws the whole stack by passing overlap_count, then empties the slot at once
            // without waiting for a reply.
            Helper.MainRole.FTFSwap.SwapUpdateGoodsReq(FTFSwap.SwapOpType.SOT_Minus, _item.item_info.id, (uint)_item.item_info.overlap_count);
            Clear();
        }

        public void Clear()
        {
            _itemName.text = string.Empty;
            _item = null;
            Lannono.UI.Base.Utils.DestroyChilds(_itemPos);
        }
    }
}
