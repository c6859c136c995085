/*
 * Growth-fund tab on the welfare panel, built on TabWelfareWidget. The overrides supply the prefab
 * path, the refresh event and the tier list, plus per-tier texts, claim state and claim request,
 * all keyed by DailyGrowthFundData.level. Awake caches the price display and buy button and fills
 * static text, and Start shows the diamond icon and the price from the misc table. Each time the
 * widget is enabled it requests fresh fund info, and each refresh toggles the buy button and grey
 * mask by the purchase state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.Proto.Com;
using Lannono.Logic;

namespace Lannono.UI.Welfare
{
    public class GrowthFundWidget : TabWelfareWidget<GrowthFundWidget>
    {
        Image _valueImg;                 //图片
        Text _valueNum;                //数量
        Button _btn;                    //按钮
        /// <summary>
        /// Shown over the buy button whenever the fund state is anything other than WS_CAN_NOT.
        /// </summary>
        Image _mask;                    //灰色遮罩
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
        {
            3159,  //成长基金信息查询返回
            3125,
            5607
        });
        }

        public override void Awake()
        {
            base.Awake();
            _valueImg = Base.Utils.FindComponent<Image>(transform, "bg/title/value");
            _valueNum = Base.Utils.FindComponent<Text>(transform, "bg/title/value/num");
            _mask = Base.Utils.FindComponent<Image>(transform, "bg/title/btn/mask");
            _btn = Base.Utils.FindComponent<Button>(transform, "bg/title/btn");
            _btn.onClick.AddListener(BuyClick);
            //文本
            Base.Utils.FindComponent<Text>(transform, "bg/title/btn/text").text = Helper.Language.GetStr("ui_tab_market_buy");
            Base.Utils.FindComponent<Text>(transform, "bg/title/value/limit").text = Helper.Language.GetStr("ui_lucky_consume");
            //产品要求
            Base.Utils.FindComponent<Image>(transform, "bg/title/bg").sprite =
              Lannono.Base.ResourceMgr.LoadSprite("Welfare/welfare_11");
            Base.Utils.FindComponent<Text>(transform, "bg/title/bg/upText").text =
                Helper.Language.GetStr("ui_growth_fund_widget_title_up_text");
            Base.Utils.FindComponent<Text>(transform, "bg/title/bg/downText").text =
                Helper.Language.GetStr("ui_growth_fund_widget_title_down_text");


            // Registered in Awake and removed in OnDestroy so the handler does not outlive the
            // widget. The same event is also used by the survival and level contest tabs.
            EvtDispatcher.Register((int)EvtType.SetSurvivalCompetitionItem, SetCurItemState);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EvtType.SetSurvivalCompetitionItem, SetCurItemState);
        }

        void SetCurItemState(object obj)
        {
            // Several tabs listen to this one event, so only the active tab forwards it to the
            // welfare module.
            if (IsActive)
            {
                Helper.MainRole.Welfare.SetGrowthFundItemState(obj);
            }
        }

        protected override string GetPath()
        {
            return "Prefabs/UI/Welfare/GrowthFundTabWidget";
        }

        protected override EvtType SetRefresh()
        {
            // Tells the base class which event belongs to this tab's refresh.
            return EvtType.WelfareGrowthFundRes;
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Runs on every enable, not just the first, so the fund state is fetched again each
            // time the tab is shown.
            Helper.MainRole.Welfare.GetGrowthFundInfoReq();
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            // base.OnRefresh runs first, then the buy button is set from GrowthFundState.
            IsBuy();
        }

        public override void Start()
        {
            base.Start();
            _valueImg.sprite = Base.Utils.GetItemIconByDataId((int)MatType.MT_DIAMOND);
            // The misc key growthfund_price also feeds GrowthFundTabWidget's rebate amount, so the
            // price and rebates come from one value.
            _valueNum.text = Hades.DataMgr.Wrapper.MiscHash.GetUnit("growthfund_price", true).value.ToString();
        }

        protected override WelfareGiftWidget GetTab(GameObject go)
        {
            // Each tier GameObject gets its own GrowthFundTabWidget wrapper bound through
            // SetGameObject.
            GrowthFundTabWidget tab = new GrowthFundTabWidget();
            tab.SetGameObject(go);
            return tab;
        }

        protected override System.Collections.Generic.List<object> GetWDatas()
        {
            List<object> datas = new List<object>();

            // Tiers keep whatever order GetUnits returns; nothing here sorts them.
            datas.AddRange(DataMgr.Wrapper.WelfareGrowthFund.GetUnits());
            return datas;
        }

        protected override void PickUp(object welfareData)
        {
            // Expects a DailyGrowthFundData from GetWDatas; the as cast yields null for any other
            // type.
            var data = welfareData as DailyGrowthFundData;
            Helper.MainRole.Welfare.SendDailyActGrowthFundFetchNtf(data.level);
        }

        protected override CondFetch GetGiftCondFetch(object welfareData)
        {
            var data = welfareData as DailyGrowthFundData;
            return Helper.MainRole.Welfare.GetGrowthFund(data.level);
        }

        protected override string GetLimintText(object welfareData)
        {
            var data = welfareData as DailyGrowthFundData;
            return string.Format("{0}{1}", data.level, Helper.Language.GetStr("ui_text_level"));
        }

        protected override int GetGiftLevel(object welfareData)
        {
            var data = welfareData as DailyGrowthFundData;
            return data.level;
        }

        protected override string GetTipsText(object welfareData)
        {
            var data = welfareData as DailyGrowthFundData;
            var s = "ui_welfare_lv_lvlow";
            // Reaching the tier level exactly counts as reached: level 30 against a tier of 30
            // picks ui_welfare_lv_lvequal.
            if (Helper.MainRole.RoleInfo.level >= data.level)
            {
                s = "ui_welfare_lv_lvequal";
            }
            return s;
        }

        protected override string GetUnablePickUpBtnText()
        {
            // Returns a language key, not text. In WS_CAN_BE_DRWANED the key names the level as
            // too low; every other state gives the not-bought key.
            if (Helper.MainRole.Welfare.GrowthFundState == WelfareState.WS_CAN_BE_DRWANED)
            {
                return "ui_welfare_lv_lvlow";
            }
            return "ui_welfare_growth_no_buy";
        }

        private void IsBuy()
        {
            // The button is usable only in WS_CAN_NOT, and the mask shows in every other state, so
            // the two are always opposite.
            _btn.enabled = Helper.MainRole.Welfare.GrowthFundState == WelfareState.WS_CAN_NOT;
            _mask.gameObject.SetActive(Helper.MainRole.Welfare.GrowthFundState != WelfareState.WS_CAN_NOT);
        }

        private void BuyClick()
        {
            Helper.MainRole.Welfare.GetGrowthFundBuyReq();
            // The info request follows the buy request straight away, so a new state is fetched
            // without waiting for the tab to be enabled again.
            Helper.MainRole.Welfare.GetGrowthFundInfoReq();
        }
    }
}
