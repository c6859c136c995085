/*
 * An online-time gift tab built on TabWelfareWidget. It gives the base class the online-type
 * welfare entries. Each entry's unit is divided by 60 for display, for the gift level, and for
 * comparison with the role's total online time. Awake asks the server for online info and
 * subscribes to DailyActLevelFetchRes; OnDestroy removes that subscription. OnRefresh adds a
 * header line with the total online time.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class OnlineGiftWidget : TabWelfareWidget<OnlineGiftWidget>
    {
        /// <summary>
        /// Header text showing the role's total online time.
        /// </summary>
        private Text _time;
        private float _timer;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> {
                (int)MsgIDCS.DailyActGetOnlineInfoRes, 
                (int)MsgID.CommonRes });
        }

        public override void Awake()
        {
            base.Awake();
            Utils.FindComponent<Text>(transform, "bg/title/text").text = Language.GetStr("ui_welfare_online_title");
            this._time = Utils.FindComponent<Text>(transform, "bg/title/time");

            Helper.MainRole.Welfare.GetOnlineInfoReq();

            EvtDispatcher.Register((int)MsgIDCS.DailyActLevelFetchRes, SetCurItemState);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            EvtDispatcher.Remove((int)MsgIDCS.DailyActLevelFetchRes, SetCurItemState);
        }
        void SetCurItemState(object obj)
        {
            if (this.IsActive)
                Helper.MainRole.Welfare.SetOnlineItemState(obj);
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            // The base refresh runs first, then the header is formatted with the total online
            // time.
            this._time.text = string.Format(Language.GetStr("ui_welfare_online_time"), Helper.MainRole.Welfare.GetTotalOnlineTime().ToString());
        }

        protected override EvtType SetRefresh()
        {
            return EvtType.WelfareOnlineRes;
        }

        protected override List<object> GetWDatas()
        {
            List<object> datas = new List<object>();
            datas.AddRange(WelfareDaily.GetUnit((int)WelfareType.Online));
            return datas;
        }

        protected override void PickUp(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            // The raw unit, not the divided value, is sent to identify the gift.
            Helper.MainRole.Welfare.SendDailyActOnlineFetchNtf(tempData.unit);
        }

        protected override CondFetch GetGiftCondFetch(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            return Helper.MainRole.Welfare.GetOnlineTimeCond(tempData.unit);
        }

        protected override string GetLimintText(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            // Integer division drops any remainder: a unit of 3600 gives 60, and a unit of 90
            // gives 1.
            return string.Format(Language.GetStr("ui_welfare_online_time"), tempData.unit / 60);
        }

        protected override int GetGiftLevel(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            return tempData.unit / 60;
        }

        protected override string GetTipsText(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            
            string strKey = "ui_welfare_online_howlong";

            // A unit of 1800 needs 30: a total of 29 gives the notintime key, and 30 gives the
            // howlong key.
            if(Helper.MainRole.Welfare.GetTotalOnlineTime() < (tempData.unit / 60))
            {
                strKey = "ui_welfare_online_notintime"; 
            }

            return strKey;
        }

        protected override string GetUnablePickUpBtnText()
        {
            return "ui_welfare_online_notintime";
        }
    }
}
