/*
 * Goods detail popup for a listing that can be pulled off the market or put up again. The cancel
 * button pulls the goods off and closes the popup. The function button pulls them off and waits
 * for the RecallRepuy event, which opens the matching put-on-sale widget for the returned id and
 * then closes this popup.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Trade;
using Lannono.Proto.Com;
using Lannono.UI.Trade;
using UnityEngine;
using UnityEngine.Events;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Trade
{
    public class GetBackGoodsActWidget : GoodsActWidget<GetBackGoodsActWidget>
    {
        private bool _reSale = false;
        public override void Start()
        {
            base.Start();
            _txtTitle.text = Language.GetStr("ui_buy_text_commodityinfo");
            _txtFuncCap.text = Language.GetStr("ui_buy_text_backoncommodity");
            _txtCancelCap.text = Language.GetStr("ui_buy_text_soldout");
            _txtFirstCap.text = Language.GetStr("ui_playing_remainingtime");
            _txtTips.text = "";
            _txtFirstVal.text = Language.GetStr("ui_buy_text_outofdata");
            // This must come after base.Start, which added a plain close listener to this button;
            // removing it leaves only the pull-off handler.
            _btnCancel.onClick.RemoveAllListeners();
            this._btnCancel.onClick.AddListener(OnClickPullOff);
            EvtDispatcher.Register((int)EventEnum.RecallRepuy, OnMarketRePutOn);          //撤回后重新上架
        }
        
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EventEnum.RecallRepuy, OnMarketRePutOn);     
        }

        private void OnMarketRePutOn(object param)
        {
            // Ignores recalls that this popup's function button did not start; resetting the flag
            // keeps a repeated event from opening a second sale widget.
            if(param==null || !_reSale)
                return;
            _reSale = false;
            ulong itemId = (ulong) param;
            // Plain items are checked before equipment; if the id is in neither, no sale widget
            // opens but the popup still closes.
            if (Helper.MainRole.Items.Gets().ContainsKey(itemId))
            {
                OnSaleItemWidget widget2 = Widget<OnSaleItemWidget>.Create("Trade/OnSaleWidget");
                widget2.Id = itemId;
                widget2.SinkWidget(false);
            }
            else if (Helper.MainRole.Equips.Gets().ContainsKey(itemId))
            {
                OnSaleEquipWidget widget = Widget<OnSaleEquipWidget>.Create("Trade/OnSaleWidget");
                widget.Id = itemId;
                widget.SinkWidget(false);
            }
            DestroyMyself();
        }

        //直接取消上架
        private void OnClickPullOff()
        {
            _reSale = false;
            Helper.MainRole.Market.ReqExchangePullOff(GoodsInfo.item_info.id);
            DestroyMyself();
        }

        //取消上架，之后重新发起上架请求
        protected override void OnClickFuncBtn()
        {
            _reSale = true;
            // Unlike the cancel path, the popup stays open until the recall event arrives.
            Helper.MainRole.Market.ReqExchangePullOff(GoodsInfo.item_info.id);
        }

    }
}
