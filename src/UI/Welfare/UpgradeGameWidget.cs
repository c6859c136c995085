/*
 * Level-contest tab on TabWelfareWidget. Tiers are PhaseLevel welfare entries whose unit is a
 * character level compared with RoleInfo.level, and claims go through SendPhaseActLevelFetchNtf.
 * Awake requests level info and registers for the shared item-state event, which OnDestroy removes
 * and which is forwarded only while the tab is active. PhaseLevelRes is its refresh event.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.UI.Welfare
{

    /// <summary>
    /// 升级竞赛
    /// </summary>
    public class UpgradeGameWidget : TabWelfareWidget<UpgradeGameWidget>
    {
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> { 3201, 5607 });
        }

        public override void Awake()
        {
            base.Awake();
            Helper.MainRole.OpenSuitActivity.GetLvInfoReq();
            EvtDispatcher.Register((int)EvtType.SetSurvivalCompetitionItem, SetCurItemState);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EvtType.SetSurvivalCompetitionItem, SetCurItemState);
        }

        void SetCurItemState(object obj)
        {
            // Shared event with the other tabs, so only the active tab passes it to
            // SetUpgradeGameItemState.
            if (IsActive)
            {
                Helper.MainRole.OpenSuitActivity.SetUpgradeGameItemState(obj);
            }
        }

        protected override string GetPath()
        {
            // Shares this prefab with SurvivalCompetitionWidget.
            return "Prefabs/UI/Welfare/OpenSuitGiftWidget";
        }

        protected override EvtType SetRefresh()
        {
            return EvtType.PhaseLevelRes;
        }

        protected override List<object> GetWDatas()
        {
            List<object> datas = new List<object>();
            datas.AddRange(WelfarePhase.GetUnit((int)WelfareType.PhaseLevel, true));
            return datas;
        }

        protected override void PickUp(object welfareData)
        {
            var data = welfareData as WelfareData;
            // The entry's unit, a level, is the tier key sent with the claim.
            Helper.MainRole.OpenSuitActivity.SendPhaseActLevelFetchNtf(data.unit);
        }

        protected override CondFetch GetGiftCondFetch(object welfareData)
        {
            var data = welfareData as WelfareData;
            return Helper.MainRole.OpenSuitActivity.GetLvGift(data.unit);
        }

        protected override string GetLimintText(object welfareData)
        {
            var data = welfareData as WelfareData;
            // Shows, for example, 30 followed by the level word.
            return string.Format("{0}{1}", data.unit, Helper.Language.GetStr("ui_text_level"));
        }

        protected override int GetGiftLevel(object welfareData)
        {
            var data = welfareData as WelfareData;
            return data.unit;
        }

        protected override string GetTipsText(object welfareData)
        {
            var data = welfareData as WelfareData;
            var s = "ui_welfare_lv_lvlow";
            // Level 29 against a unit of 30 stays on ui_welfare_lv_lvlow; 30 or higher switches to
            // ui_welfare_lv_lvequal.
            if (Helper.MainRole.RoleInfo.level >= data.unit)
            {
                s = "ui_welfare_lv_lvequal";
            }
            return s;
        }

        protected override string GetUnablePickUpBtnText()
        {
            // Returns the same key whatever the role's state.
            return "ui_phase_open_suit_belowTarget";
        }
    }

}
