/*
 * Read-only trade record dialog: only the OK button stays, the first row shows the trade time from
 * sell_time, and the charge area shows the stack's total price.
 */
using Lannono.Logic.Trade;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class LogGoodsActWidget<T> : GoodsActWidget<T> where T : GoodsActWidget<T>, new()
    {
        public override void Start()
        {
            base.Start();
            _btnOK.gameObject.SetActive(true);      //  显示确定按钮
            _btnFunc.gameObject.SetActive(false);
            _btnCancel.gameObject.SetActive(false);

            _txtFirstCap.text = Language.GetStr("ui_buy_text_buytime");
            _txtTips.text = "";

            System.DateTime transDate = TimeHelper.UnixToDateTime(GoodsInfo.sell_time);
            _txtFirstVal.text = transDate.ToString("yyyy-MM-dd HH:mm");     //  购买时间
        }

        protected override void CreateMoneyThird()
        {
            Utils.DestroyChilds(_tfCharge);
            // Total is unit price × stack size, e.g. 20 × 5 = 100; need and have are both set to
            // this same total.
            long sumMoney = GoodsInfo.price.m_val * GoodsInfo.item_info.overlap_count;

            MoneyTipsWidget mtw = Widget<MoneyTipsWidget>.Create("Common/CostItemWidget");
            mtw.NeedNum = sumMoney;
            mtw.HaveNum = sumMoney;
            mtw.DataId = GoodsInfo.price.m_type;
            Utils.SetParent(_tfCharge, mtw.transform);
        }
    }


}
