/*
 * Survival-competition tab on TabWelfareWidget. Tiers come from PhaseDungeon welfare entries, and
 * each entry's unit is a target compared against RoleInfo.match_exp. Claims go through the dungeon
 * fetch notice. Awake asks for dungeon info and joins the shared item-state event, which is
 * forwarded only while this tab is active and removed in OnDestroy.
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
    /// 生存竞赛
    /// </summary>
    public class SurvivalCompetitionWidget : TabWelfareWidget<SurvivalCompetitionWidget>
    {
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> { 3211, 5607 });
        }

        public override void Awake()
        {
            base.Awake();

            Helper.MainRole.OpenSuitActivity.GetDungeonInfoReq();
            EvtDispatcher.Register((int)EvtType.SetSurvivalCompetitionItem, SetCurItemState);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EvtType.SetSurvivalCompetitionItem, SetCurItemState);
        }


        void SetCurItemState(object obj)
        {
            // The same event reaches the growth fund and level contest tabs; IsActive keeps the
            // tabs that are not shown from acting on it.
            if (IsActive)
            {
                Helper.MainRole.OpenSuitActivity.SetSurvivalCompetitionItemState(obj);
            }
        }

        protected override string GetPath()
        {
            // Same prefab as UpgradeGameWidget; only the data and texts differ.
            return "Prefabs/UI/Welfare/OpenSuitGiftWidget";
        }

        protected override EvtType SetRefresh()
        {
            return EvtType.PhaseDungeonRes;
        }

        protected override List<object> GetWDatas()
        {
            List<object> datas= new List<object>();
            datas.AddRange(WelfarePhase.GetUnit((int)WelfareType.PhaseDungeon, true));
            return datas;
        }

        protected override void PickUp(object welfareData)
        {
            var data = welfareData as WelfareData;
            // The entry's unit is the tier key sent with the claim.
            Helper.MainRole.OpenSuitActivity.SendPhaseActDungeonFetchNtf(data.unit);
        }

        protected override CondFetch GetGiftCondFetch(object welfareData)
        {
            var data = welfareData as WelfareData;
            return Helper.MainRole.OpenSuitActivity.GetDungeonGift(data.unit);
        }

        protected override string GetLimintText(object welfareData)
        {
            var data = welfareData as WelfareData;
            // Shows the target number followed by the dungeon word.
            return string.Format("{0}{1}", data.unit, Helper.Language.GetStr("ui_phase_open_suit_dungeOn"));
        }

        protected override int GetGiftLevel(object welfareData)
        {
            var data = welfareData as WelfareData;
            return data.unit;
        }

        protected override string GetTipsText(object welfareData)
        {
            var data = welfareData as WelfareData;
            var s = "ui_integral_unReach";
            // A match_exp exactly equal to the unit counts as reached: 200 against a target of 200
            // picks ui_integral_reach.
            if (Helper.MainRole.RoleInfo.match_exp >= data.unit)
            {
                s = "ui_integral_reach";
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
