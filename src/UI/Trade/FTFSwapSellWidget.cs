/*
 * Quantity picker opened from the swap bag. Init finds the chosen id among the main role's
 * equipment or items, shows its grid and name, and caps the spinner at the stack size. On accept
 * it hands the id and the picked count to the caller's callback.
 */
using Lannono.Logic.Trade;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
    public class FTFSwapSellWidget : BuyItem<FTFSwapSellWidget>
    {
        private Action<ulong, uint> _callBack;
        private Logic.Culture.Equip _item;
        private int _count;

        public override void Awake()
        {
            base.Awake();
            _udNum.NowNum = 1;
            transform.Find("bg/bg_buy/bg_tips").gameObject.SetActive(false);
        }

        public void Init(Action<ulong, uint> callBack, ulong itemID)
        {
            _callBack = callBack;
            int item_count = 0;
            // Equipment is checked first and always counts as 1. A plain item is wrapped in a new
            // Equip that carries its ItemInfo, so GetName and the bind flag are read the same way,
            // and its stack size sets the cap.
            if (Helper.MainRole.Equips.Gets().ContainsKey(itemID))
            {
                item_count = 1;
                _item = Helper.MainRole.Equips.Get(itemID);
            }
            else if (Helper.MainRole.Items.Gets().ContainsKey(itemID))
            {
                _item = new Logic.Culture.Equip();
                _item.ItemInfo = Helper.MainRole.Items.Get(itemID).ItemInfo;
                item_count = _item.ItemInfo.overlap_count;
            }
            UI.Culture.Item.AwardItemGrid grid = AwardItemGrid.Create("Culture/Item/BagGridWidget");
            grid.Id = itemID;
            grid.Count = item_count;
            grid.IsBind = _item.ItemInfo.is_bind;
            Lannono.UI.Base.Utils.SetParent(_icon.transform, grid.transform);
            _name.text = _item.GetName();
            _udNum.MaxNum = item_count;
        }

        protected override string GetTitle()
        {
            return Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_title");
        }
        protected override void OnNumUpDownValueChanged(int value)
        {
            // _count holds only what the spinner last reported here; it is the count
            // OnAcceptClicked sends.
            _count = value;
            Debug.LogError(value);
        }
        protected override void OnAcceptClicked()
        {
            DestroyMyself();
            _callBack(_item.ItemInfo.id, (uint)_count);
        }
    }
}
