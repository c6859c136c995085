/*
 * Shows the players who have applied to the main role's team, one row per applicant with name,
 * class, level, fight power and an agree button. OnRefresh reads the applicant ids from the team
 * data and rebuilds every row from the role cache. The clear button sends TeamApplyListClearNtf
 * and then rebuilds straight away. Only the team captain sees the agree buttons.
 */
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Social.Team
{
    public class TeamApplyListWidget : ApplyListWidget<TeamApplyListWidget>
    {
        private Transform _noApply;
        
        public override void Awake()
        {
            base.Awake();
            _noApply = transform.Find("noApply");
            Utils.FindComponent<Text>(_noApply, "Image/Image/Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_noapply");
            var btn = Utils.FindComponent<Button>(transform, "clear");
            btn.onClick.AddListener(() =>
            {
                Helper.MainRole.Team.TeamApplyListClearNtf();
                // Rebuilds the rows right after the clear notice, from whatever list the team data
                // holds at that moment.
                OnRefresh();
            });
            Utils.FindComponent<Text>(btn.transform, "Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_clearlist");
            
            // These five column titles follow the same order as the five parts InitApplyItem adds
            // to each row.
            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_name"), false);
            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_job"), false);
            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_lv"), false);
            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_fight"), false);
            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_status"), false);
        }

        protected override void OnRefresh()
        {
            // With no team, nothing is rebuilt, so the earlier rows and the no-apply notice stay
            // as they were.
            if (Helper.MainRole.Team.TeamInfo != null)
            {
                var applyList = Helper.MainRole.Team.GetApplyList();
                _noApply.gameObject.SetActive(applyList.Count < 1);
                
                Utils.DestroyChilds(_content);
                for (int i = 0; i < applyList.Count; i++)
                {
                    var applyItem = GetApplyItem(i);
                    InitApplyItem(applyItem, applyList[i]);
                    Utils.SetParent(_content, applyItem);
                }
            }
        }

        private void InitApplyItem(Transform applyItem, ulong roleID)
        {
            var role = RoleHash.Roles.Get(roleID, true);
            AddPart(applyItem, role.RoleInfo.name, false, "Blue");
            // The class enum name becomes a language key: every "RCT" is removed and the rest is
            // lowercased, so a member named RCTAbc looks up "ui_classes_abc".
            var classes = ((RoleClassesType)role.RoleInfo.classes).ToString();
            classes = classes.Replace("RCT", "").ToLower();
            AddPart(applyItem, Hades.DataMgr.Wrapper.Language.GetStr("ui_classes_" + classes), false, "Blue");
            AddPart(applyItem,  role.RoleInfo.level.ToString(), false, "Blue");
            AddPart(applyItem,  role.RoleAttr.fight_power.ToString(), false, "Blue");
            // The agree part is always built but only shown when the main role is the captain;
            // clicking it approves this applicant's role id.
            AddPart(applyItem, Hades.DataMgr.Wrapper.Language.GetStr("ui_team_agree"), true, "Blue", ()=>
            {
                Helper.MainRole.Team.TeamApprovalNtf(roleID, true);
            }).gameObject.SetActive(Helper.MainRole.Id == Helper.MainRole.Team.TeamInfo.captain_id);
        }
    }
}
