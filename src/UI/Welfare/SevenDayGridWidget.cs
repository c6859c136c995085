/*
 * A single day cell of the seven-day add-up panel. Init stores the welfare entry, shows the day
 * label and the per-day name, and shows the entry's first prize as the icon. Clicking the icon
 * calls the callback with the entry and writes the add-up tip into SevenDayWidget's static _upTips
 * text. OnRefresh shows the claim hint only for days the role has reached: the get sprite if the
 * gift was fetched, canGet otherwise.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.Com;

namespace Lannono.UI.Welfare
{
    public class SevenDayGridWidget : Widget<SevenDayGridWidget>
    {
        private Transform _icon;
        private Text _day;
        private Text _name;
        private Image _getHint;
        private Image _bgFocus;
        /// <summary>
        /// The entry's unit, used as the day number in the texts and in the add-up and condition
        /// lookups.
        /// </summary>
        private int _curDay;
        private Action<WelfareData> _callBack;
        private WelfareData _welfareData;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>{
                (int)MsgIDCS.DailyActAddUpRes,
                (int)MsgID.CommonRes});
        }

        public override void Awake()
        {
            _icon = transform.Find("icon");
            _day = Utils.FindComponent<Text>(transform, "day");
            _name = Utils.FindComponent<Text>(transform, "name");
            _bgFocus = Utils.FindComponent<Image>(transform, "bgFocus");
            _getHint = Utils.FindComponent<Image>(transform, "getHint");
            // The hint starts hidden; only OnRefresh shows it.
            _getHint.gameObject.SetActive(false);
        }

        public void Init(WelfareData welfareData,Action<WelfareData> callBack)
        {
            this._welfareData = welfareData;
            this._curDay = welfareData.unit;
            this._callBack = callBack;
            this._day.text = string.Format(Language.GetStr("ui_welfare_seven_addup_day"), welfareData.unit.ToString());
            // The name key is built from the day: unit 3 gives "ui_welfare_seven_3".
            this._name.text = Language.GetStr("ui_welfare_seven_" + welfareData.unit.ToString());
            // Only the first prize is shown, so the entry needs at least one prize.
            AwardItemGrid awardItemGrid = AwardItemGrid.CreateAwardItemGrid(welfareData.prizes[0], "Culture/Item/BagGridWidget");
            Utils.SetParent(_icon, awardItemGrid.transform);
            awardItemGrid.OnClickEvent += OnGridClick;
            // Called directly so the hint state is shown as soon as the cell is filled.
            OnRefresh();
        }

        protected override void OnRefresh()
        {
            int addUp = Helper.MainRole.Welfare.GetSevenAddUpDay();
            // For day 3, an add-up of 2 shows no hint and an add-up of 3 does; a day with no
            // condition record also shows none.
            if (this._curDay <= addUp)
            {
                CondFetch tempCondFetch = Helper.MainRole.Welfare.GetSevenDayCond(this._curDay);
                if (tempCondFetch != null)
                {
                    this._getHint.gameObject.SetActive(true);
                    if (tempCondFetch.is_fetch)
                    {
                        _getHint.sprite = ResourceMgr.LoadSprite("Welfare/get");
                    }
                    else
                    {
                        _getHint.sprite = ResourceMgr.LoadSprite("Welfare/canGet");
                    }
                }
            }
        }

        void OnGridClick(AwardItemGrid widget)
        {
            this._callBack?.Invoke(this._welfareData);
            // _upTips is static on SevenDayWidget, so every cell writes to the same tip text.
            SevenDayWidget._upTips.text = string.Format(Language.GetStr("ui_welfare_seven_addup"), this._curDay.ToString());
        }
    }
}
