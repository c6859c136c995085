/*
 * Fills a two-column special offer panel, one column for daily and one for weekly. Awake sets the
 * fixed labels through Language.GetStr, passing literal text as keys, and caches the value, extra,
 * and price labels. Start writes fixed numbers and price strings into those labels and hooks the
 * two buy buttons to their click handlers.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class SpecialGiftWidget : Widget<SpecialGiftWidget>
    {
        private Text _dayValue;
        private Text _weekValue;
        private Text _dayExter;
        private Text _weekExter;
        private Text _dayMoney;
        private Text _weekMoney;

        /// <summary>
        /// The same literal key is used for both column titles, and for each shared value and extra
        /// label.
        /// </summary>
        public override void Awake()
        {
            Utils.FindComponent<Text>(transform, "bg/day/title").text = Language.GetStr("每日特惠");
            Utils.FindComponent<Text>(transform, "bg/week/title").text = Language.GetStr("每日特惠");
            Utils.FindComponent<Text>(transform, "bg/day/text").text = Language.GetStr("每日只可购一次");
            Utils.FindComponent<Text>(transform, "bg/week/text").text = Language.GetStr("每周只可购一次");
            Utils.FindComponent<Text>(transform, "bg/day/value").text = Language.GetStr("特惠礼包价值");
            Utils.FindComponent<Text>(transform, "bg/week/value").text = Language.GetStr("特惠礼包价值");
            Utils.FindComponent<Text>(transform, "bg/day/exter").text = Language.GetStr("额外获得：");
            Utils.FindComponent<Text>(transform, "bg/week/exter").text = Language.GetStr("额外获得：");
            // These num and btn/text labels are cached here and filled in Start.
            _dayValue = Utils.FindComponent<Text>(transform, "bg/day/value/num");
            _dayMoney = Utils.FindComponent<Text>(transform, "bg/day/btn/text");
            _dayExter = Utils.FindComponent<Text>(transform, "bg/day/exter/num");
            _weekValue = Utils.FindComponent<Text>(transform, "bg/week/value/num");
            _weekMoney = Utils.FindComponent<Text>(transform, "bg/week/btn/text");
            _weekExter = Utils.FindComponent<Text>(transform, "bg/week/exter/num");
        }

        public override void Start()
        {
            base.Start();

            // The value and extra amounts are fixed numbers written as plain text, without going
            // through Language.
            _dayValue.text = 888.ToString();
            _dayExter.text = 888.ToString();
            _dayMoney.text = Language.GetStr("充值25元");
            _weekValue.text = 888.ToString();
            _weekExter.text = 888.ToString();
            _weekMoney.text = Language.GetStr("充值125元");

            // Listeners are added in Start rather than Awake, so they are attached once the widget
            // starts.
            Utils.FindComponent<Button>(transform, "bg/day/btn").onClick.AddListener(OnClickDayRecharge);
            Utils.FindComponent<Button>(transform, "bg/week/btn").onClick.AddListener(OnClickWeekRecharge);
        }

        private void OnClickDayRecharge()
        {

        }

        private void OnClickWeekRecharge()
        {

        }
    }
}
