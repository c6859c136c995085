/*
 * Fight-power comparison gift tab. It overrides hooks of TabWelfareWidget to supply the gift rows,
 * their labels and the fetch action, all keyed by each WelfareData's unit, which serves as the
 * required fight power. Awake asks the server for attack info. A UIRefreshView subscription,
 * removed in OnDestroy, forwards item-state updates only while the widget is active.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.View.Base;
using UnityEngine;
using UnityEngine.UI;

// 对比大礼
namespace Lannono.UI.Welfare
{
	public class FightingCompareWidget : TabWelfareWidget<FightingCompareWidget>
    {
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int)EvtType.PhaseAttackRes,
				(int)EvtType.PhaseSevenGiftFetchRes
            });
        }

        public override void Awake()
        {
			base.Awake();
			Helper.MainRole.OpenSuitActivity.GetAttackInfoReq();
			// Paired with the Remove in OnDestroy so the dispatcher keeps no handler for a
			// destroyed widget.
			EvtDispatcher.Register(GameEvent.UIRefreshView,SetCurItemState);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
			EvtDispatcher.Remove(GameEvent.UIRefreshView,SetCurItemState);

        }

		void SetCurItemState(object obj)
		{
			if(IsActive)
				Helper.MainRole.OpenSuitActivity.SetFightingCompareItemState(obj);
		}

        protected override string GetPath()
        {
            return "Prefabs/UI/Welfare/OpenSuitGiftWidget";
        }

        protected override EvtType SetRefresh()
        {
            return EvtType.PhaseAttackRes;
        }

        protected override List<object> GetWDatas()
        {
            List<object> list = new List<object>();
            // Takes the entries of welfare phase group 3 from the config tables.
            list.AddRange(DataMgr.Wrapper.WelfarePhase.GetUnit(3, true));
            return list;
        }

        protected override void PickUp(object welfareData)
        {
			WelfareData data = welfareData as WelfareData;
            Helper.MainRole.OpenSuitActivity.SendPhaseActAttackFetchNtf(data.unit);
        }

        protected override CondFetch GetGiftCondFetch(object welfareData)
        {
            // An argument that is not a WelfareData becomes null here, and the .unit access then
            // throws.
            WelfareData data = welfareData as WelfareData;
            return Helper.MainRole.OpenSuitActivity.GetAttackGift(data.unit);
        }

        protected override string GetLimintText(object welfareData)
        {
            WelfareData data = welfareData as WelfareData;
            // Joins the unit number and a localized suffix, so unit 10000 gives "10000" followed
            // by that text.
            return string.Format("{0}{1}", data.unit,DataMgr.Wrapper.Language.GetStr("ui_phase_open_suit_attack"));
        }

		protected override int GetGiftLevel (object welfareData)
		{
			return (welfareData as WelfareData).unit;
		}

        protected override string GetTipsText(object welfareData)
        {
            WelfareData data = welfareData as WelfareData;
            string str = "ui_fighting_unReach";
            // Compares current fight power with the unit: a power of 12000 against 10000 picks the
            // reached key, and a power equal to the unit also counts as reached.
            if (Helper.MainRole.RoleAttr.fight_power >= data.unit)
                str = "ui_fighting_reach";
            return str;
        }

        protected override string GetUnablePickUpBtnText()
        {
            return "ui_phase_open_suit_belowTarget";
        }
    }
}
