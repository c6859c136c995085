/*
 * Shop purchase dialog: after creating it, the caller passes Init the goods entry, shop id and a
 * send callback. Init loads the item record, shows the item's grid icon, name and price currency,
 * and limits the count to the item's max_count. Each count change recomputes the total and
 * recolours it by whether the player can afford it. Accepting runs the callback with shop id,
 * goods index and count unless a bind-gold price fails its check, and the panel closes either way.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.UI.Culture.Item;
using Lannono.Proto.Com;
using Lannono.Base;
using Lannono.UI.Common;
using Lannono.Logic.Culture;
using System;
using Lannono.Proto.CS;
using Utils = Lannono.UI.Base.Utils;
using Lannono.Logic.Social;
using static Lannono.UI.Base.Utils;
using UnityEngine.Events;

namespace Lannono.UI.Trade
{
    internal class BuyItemPanel : BuyItem<BuyItemPanel>
    {
        private GeneralShopData _item;

        private ItemData _itemData;

        private Action<int, int, int> _onSend;

        protected override void OnNumUpDownValueChanged(int value)
        {
            // Multiplies in long so large totals do not overflow int: count 3 at price 200 shows
            // 600.
            long cost = ((long)value) * _price;
            _cost.text = cost.ToString();
            ChangePriceColor();
        }

        protected override void OnRefresh()
        {
            ChangePriceColor();
        }

        private void OnInit()
        {
            _itemData = DataMgr.Wrapper.ItemHash.GetUnit(_item.item, true);
            AwardItemGrid awardItemGrid = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            awardItemGrid.Id = (ulong)(_item.item);
            awardItemGrid.Count = 0;
            awardItemGrid.IsBind = _item.is_bind;
            Utils.SetParent(_icon, awardItemGrid.transform);
            _price = _item.price.val;
            _name.text = Language.GetStr(_itemData.name);
            _udNum.NowNum = 1;
            long limitEveryTimes = _itemData.max_count;
            // A max_count of zero or below allows buying one at a time.
            limitEveryTimes = (limitEveryTimes <= 0 ? 1 : (int)limitEveryTimes);
            _udNum.MaxNum = (int)limitEveryTimes;
            _moneyIcon.sprite = Utils.GetItemIconByDataId(_item.price.type);
        }

        private void OnNPCShopBuyRes(Herm.MsgBody mb, int exId)
        {
            DestroyMyself();
        }

        public void Init(GeneralShopData item, int shopId, Action<int, int, int> onSend)
        {
            _shopId = shopId;
            _item = item;
            _onSend = onSend;
            OnInit();
        }

        protected override void OnAcceptClicked()
        {
            if (CheckBindGold())
            {
                _onSend?.Invoke(_shopId, _item.goods_idx, _udNum.NowNum);
            }
            DestroyMyself();
        }

        private bool CheckBindGold()
        {
            // Only price type 4 goes through Utils.CheckBindGold; every other currency passes
            // here.
            if (_item.price.type != 4)
            {
                return true;
            }

            return Utils.CheckBindGold(_item.price.val, _udNum.NowNum);
        }
        /// <summary>
        /// Acts only when the cost text parses as a number. The price type picks the balance to
        /// compare: a defined MoneyType uses that currency's balance, 999 the role's current
        /// contribution, anything else the count of the item with that data id. Affordable totals
        /// are wrapped in the yellow colour format, others turn the text red.
        /// </summary>
        private void ChangePriceColor()
        {
            long nPrice = 0;
            bool bRes = Int64.TryParse(_cost.text, out nPrice);
            if (bRes)
            {
                bool bDeposit = false;
                if (Enum.IsDefined(typeof(MoneyType), _item.price.type))
                {
                    bDeposit = nPrice <= GetCurrencyByType(_item.price.type); 
                }
                else if(_item.price.type == 999)
                {
                    bDeposit = nPrice <= MainRole.RoleAlways.RoleInfoAlways.cur_contribution;
                }
                else
                {
                    bDeposit = nPrice <= Utils.GetItemCountByDataId(_item.price.type);
                }
                if (bDeposit)
                {
                    _cost.text = string.Format(Language.GetStr("ui_font_color_Yellow"), _cost.text);
                }
                else
                {
                    _cost.color = Color.red;
                }
            }
        }
    }
}
