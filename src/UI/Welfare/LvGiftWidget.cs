/*
 * A level-gift tab built on TabWelfareWidget. It gives the base class the level-type welfare
 * entries and treats each entry's unit as the required level. Its pick-up, condition and text
 * hooks call into the main role's Welfare logic. Awake asks the server for level info and
 * subscribes to the level fetch reply; OnDestroy removes that subscription.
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
    public class LvGiftWidget : TabWelfareWidget<LvGiftWidget>
    {
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> {
                (int)MsgIDCS.DailyActGetLevelInfoRes, 
                (int)MsgID.CommonRes });
        }

        public override void Awake()
        {
            base.Awake();
            Utils.FindComponent<Text>(transform, "bg/title/text").text = Language.GetStr("ui_welfare_lv_gift");

            // The level info is requested once, when the widget awakes, rather than on each
            // enable.
            Helper.MainRole.Welfare.GetLevelInfoReq();

            // The handler is removed in OnDestroy, so each registration is paired with its
            // removal.
            EvtDispatcher.Register((int)MsgIDCS.DailyActLevelFetchRes, SetCurItemState);
        }

        void SetCurItemState(object obj)
        {
            // A fetch reply only updates the item state while this tab is active.
            if (this.IsActive)
                Helper.MainRole.Welfare.SetLvItemState(obj);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)MsgIDCS.DailyActLevelFetchRes, SetCurItemState);
        }

        protected override EvtType SetRefresh()
        {
            return EvtType.WelfareLevelRes;
        }

        protected override List<object> GetWDatas()
        {
            List<object> datas = new List<object>();
            datas.AddRange(WelfareDaily.GetUnit((int)WelfareType.Level));
            return datas;
        }

        protected override void PickUp(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            // The entry's unit, which is the required level, identifies which gift to fetch.
            Helper.MainRole.Welfare.SendDailyActLevelFetchNtf(tempData.unit);
        }

        protected override CondFetch GetGiftCondFetch(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            CondFetch r = Helper.MainRole.Welfare.GetLevelGift(tempData.unit);
            return r;
        }

        protected override string GetLimintText(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            // A unit of 30 gives "30" followed by the localized level word.
            return string.Format("{0}{1}", tempData.unit, Language.GetStr("ui_text_level"));
        }

        protected override int GetGiftLevel(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            return tempData.unit;
        }

        /// <summary>
        /// Returns a language key, not text: the lvequal key when the role's level is at least the
        /// unit, otherwise the lvlow key. For example, level 30 on a unit 30 entry gives lvequal,
        /// and level 29 gives lvlow.
        /// </summary>
        protected override string GetTipsText(object welfareData)
        {
            var tempData = welfareData as WelfareData;
            
            string strKey = "ui_welfare_lv_lvlow";
            if(Helper.MainRole.RoleInfo.level >= tempData.unit)
            {
                strKey = "ui_welfare_lv_lvequal"; 
            }
   
            return strKey;
        }

        protected override string GetUnablePickUpBtnText()
        {
            return "ui_welfare_lv_lvlow";
        }
    }
}
