/*
 * Lists the teams recruiting for a chosen activity, one page at a time, on top of the team list
 * base class. Picking a tab in PlayingTabs calls InitTeamList, which stores the activity id,
 * empties the rows and resets paging. GetTeamList and OnButtonClick then both pass that id to the
 * main role's team data: one reads a page and the other requests it. Reopening the widget after
 * Start resets the page again.
 */
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Lannono.UI.Social.Team
{
    public class RecruitWidget : TeamListWidget<RecruitWidget>
    {
        private PlayingTabs _playingTabs;
        private int _playingID;
        private bool _inited;

        public override void Awake()
        {
            _playingTabs = new PlayingTabs();
            // InitTeamList receives the activity id of each selected tab, so _playingID is set
            // before any page is requested for that activity.
            _playingTabs.Init(transform.Find("element/ScrollView").gameObject, InitTeamList, @"Prefabs/UI/Playing/Instance/InstanceActivityWidgetBigTab", @"Prefabs/UI/Playing/Instance/InstanceActivityWidgetSmallTab", 0f);
            base.Awake();
            _pagingWidget.SetPosition(new Vector3(155,100));
        }

        public override void Start()
        {
            base.Start();
            _inited = true;
        }
        
        protected override List<TeamInfo> GetTeamList(int page)
        {
            return Helper.MainRole.Team.GetRecruitTeams(_playingID, page);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            if(_inited)
            {
                // _inited keeps this out of the first OnEnable, which runs before Start has handed
                // the paging widget its request callback.
                _pagingWidget.ResetPage();
            }
        }

        private void InitTeamList(int playingID)
        {
            _playingID = playingID;
            Lannono.UI.Base.Utils.DestroyChilds(_content);
            _teamList.Clear();
            _pagingWidget.ResetPage();
        }
        
        protected override bool OnButtonClick(int page)
        {
            return Helper.MainRole.Team.TeamRecruitListGetReq(_playingID, page);
        }

        protected override void InitButton()
        {
            var allApply = transform.Find("allApply");
            var text = Lannono.UI.Base.Utils.FindComponent<Text>(allApply, "Text");
            text.text = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_allapply");

            // "Apply to all" sends requests for the teams shown at click time.
            allApply.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The ids returned by TeamApplyReq join _enrolled, so AddTeamListButton builds
                // those teams with a disabled, enrolled-labelled button on the next refresh.
                _enrolled.AddRange(Helper.MainRole.Team.TeamApplyReq(_teamList));
            });
        }
    }
}
