/*
 * Pray lottery tab built on LuckyWidget. The left button prays once and the right five times, each
 * costing a misc-table amount, and the grid shows PhasePray lotto entries in pray-styled cells.
 * Init adds one cumulative-reward cell per PhaseLottery welfare entry. Each refresh reads the key
 * currency and pray count and fills the progress bar against the largest unit among those entries.
 * OnPrayRes turns the returned award ids into lotto data and starts the lottery animation, and
 * OnLottoingOver adds each finished award to a single pray award popup.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.UI.Welfare
{
    internal class PrayWidget : LuckyWidget<PrayWidget>
    {
        private Transform _cumulativeAwardcontent;
        private Text _keyCount;
        private Text _tipsCount;
        private Text _tipsText;
        private Image _progress;
        private int _keyNum;
        /// <summary>
        /// Highest unit among PhaseLottery entries. It only grows, because GetMaxCount keeps the
        /// larger value across calls.
        /// </summary>
        private int _maxLottoCount;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                3216,
                5607
            });
        }

        public override void Awake()
        {
            base.Awake();
            // The refresh and limit tips of the shared prefab are hidden for this tab.
            transform.Find("bg/bg2/pray/refreshTip").gameObject.SetActive(false);
            transform.Find("bg/bg2/pray/limitTip").gameObject.SetActive(false);

            _keyCount = Base.Utils.FindComponent<Text>(transform, "bg/bg2/pray/keyInfo/luckyCount");
            _tipsCount = Base.Utils.FindComponent<Text>(transform, "bg/cumulativeRewards/tipsCoutBg/tipsCount");
            _tipsText = Base.Utils.FindComponent<Text>(transform, "bg/cumulativeRewards/tipsCoutBg/tipsText");
            _progress = Base.Utils.FindComponent<Image>(transform, "bg/cumulativeRewards/progress");

            _keyNum = 0;
            _maxLottoCount = 0;
            // Paired with the Remove call in OnDestroy.
            EvtDispatcher.Register((int)Logic.EvtType.PhasePrayRes, OnPrayRes);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Logic.EvtType.PhasePrayRes, OnPrayRes);
        }

        protected override void SendReq()
        {
            MainRole.OpenSuitActivity.GetPrayInfoReq();
        }

        protected override void OnRefresh()
        {
            _keyNum = Helper.MainRole.OpenSuitActivity.GetPrayCurrency();
            float currValue = Helper.MainRole.OpenSuitActivity.GetPrayCount();
            GetMaxCount();
            // GetMaxCount must run first, because _maxLottoCount starts at 0. For example, 15
            // prays against a largest tier of 60 fills a quarter of the bar.
            _progress.fillAmount = currValue / _maxLottoCount;


            _keyCount.text = _keyNum.ToString();
            _tipsCount.text = Helper.MainRole.OpenSuitActivity.GetPrayCount().ToString();
            GetMaxCount();
        }

        protected override string GetConsumeIcon()
        {
            return Helper.Language.GetStr("ui_pray_sign_icon");
        }

        protected override void OnTipClick()
        {
            PrayRuleWidget rule = PrayRuleWidget.Create();
            rule.SetTitle("ui_phase_pray_ruleTip", "ui_phase_pray_rule");
            rule.SinkWidget();
        }

        private void GetMaxCount()
        {
            // An entry whose unit is not above the current maximum leaves it unchanged.
            var welfareDatas = DataMgr.Wrapper.WelfarePhase.GetUnit((int)Proto.FM.WelfareType.PhaseLottery, true);
            for (var i = 0; i < welfareDatas.Count; i++)
            {
                if (welfareDatas[i].unit > _maxLottoCount)
                {
                    _maxLottoCount = welfareDatas[i].unit;
                }
            }
        }

        protected override void Init()
        {
            base.Init();

            _cumulativeAwardcontent = transform.Find("bg/cumulativeRewards/AddUpPrayCount");
            // One cumulative cell per entry, in the order the data returns them.
            var welfareDatas = DataMgr.Wrapper.WelfarePhase.GetUnit((int)Proto.FM.WelfareType.PhaseLottery, true);
            for (var i = 0; i < welfareDatas.Count; i++)
            {
                AddCumulativeAwards(welfareDatas[i]);
            }

            _tipsText.text = Helper.Language.GetStr("ui_phase_pray_addUpPray");
        }

        private void AddCumulativeAwards(WelfareData welfareData)
        {
            var payAddUpGrid = PrayAddUpCumulativeGridWidget.Create();
            payAddUpGrid.Init(welfareData);
            Base.Utils.SetParent(_cumulativeAwardcontent, payAddUpGrid.transform);
        }

        protected override void OnLeftClick()
        {
            // Single pray; OnPrayRes later picks the popup type from how many ids the reply holds.
            MainRole.OpenSuitActivity.PhaseActPrayReq((int)Proto.PhasePrayType.PPT_One);
        }
        protected override void OnRightClick()
        {
            MainRole.OpenSuitActivity.PhaseActPrayReq((int)Proto.PhasePrayType.PPT_Five);
        }

        protected override int GetLeftCost()
        {
            return DataMgr.Wrapper.MiscHash.GetUnit("pray_expend_one", true).value;
        }
        protected override int GetRightCost()
        {
            return DataMgr.Wrapper.MiscHash.GetUnit("pray_expend_five", true).value;
        }

        protected override string GetLeftBtnStr()
        {
            return Helper.Language.GetStr("ui_welfare_pray_text");
        }

        protected override string GetRightBtnStr()
        {
            return Helper.Language.GetStr("ui_welfare_pray_text");
        }

        protected override ICollection<LottoData> GetItems()
        {
            return DataMgr.Wrapper.PhasePray.GetUnits();
        }

        protected override LuckyGridWidget GetGridWidget()
        {
            // Uses the derived prayGridWidget with the pray grid prefab instead of the base cell.
            return LuckyGridWidget.CreateDerived<prayGridWidget>("Welfare/PrayGridWidget");
        }

        private void OnPrayRes(object obj)
        {
            var res = obj as Proto.CS.PhaseActPrayRes;
            // One id gives LT_One and two or more give LT_Five, so the type follows the reply, not
            // which button was pressed.
            _lottoType = LottoType.LT_One;
            if (res.ids.Count > 1)
            {
                _lottoType = LottoType.LT_Five;
            }

            // An empty id list starts no animation.
            if (res.ids.Count > 0)
            {
                List<LottoData> awards = new List<LottoData>();
                for (int i = 0; i < res.ids.Count; i++)
                {
                    awards.Add(DataMgr.Wrapper.PhasePray.GetUnit(res.ids[i], true));
                }

                Lottoing(awards);
            }
        }

        protected override void OnLottoingOver(int awardID)
        {
           
            // The popup is reused while it exists, so every award of a five-pray run lands in the
            // same widget; Init and SinkWidget run only when it is created.
            var awardsWidget = WelfareLottoAwardWidget.GetDerivedWidget<WelfarePrayAwardWidget>();
            if (awardsWidget == null)
            {
                awardsWidget = WelfareLottoAwardWidget.CreateDerived<WelfarePrayAwardWidget>();
                awardsWidget.Init(_lottoType);

                awardsWidget.SinkWidget();
            }

            var lottoData = DataMgr.Wrapper.PhasePray.GetUnit(awardID, false);

            // An unknown award id adds nothing, but a popup created above stays open.
            if (lottoData == null)
            {
                return;
            }

            awardsWidget.AddItem(lottoData);
        }
    }
}
