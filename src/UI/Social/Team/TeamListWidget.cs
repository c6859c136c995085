/*
 * Shared base for paged team lists with an apply button on each row. Subclasses supply a page of
 * teams through GetTeamList and the page request through OnButtonClick. The paging widget gets its
 * callback in Start, and the TeamListRefresh event rebuilds the rows while the widget is active.
 * _teamList holds the rows shown and _enrolled the team ids applied to; both are emptied on each
 * OnEnable. A search box narrows the current rows by name.
 */
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using System.Collections.Generic;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lannono.UI.Social.Team
{
    public abstract class TeamListWidget<T> : ApplyListWidget<T> where T:TeamListWidget<T>, new()
    {
        protected InputField _inputField;
        protected Button _search;
        protected PagingWidget _pagingWidget; 
        /// <summary>
        /// Team ids applied to from this widget; rows whose id is here show the enrolled label and
        /// a disabled button.
        /// </summary>
        protected List<int> _enrolled = new List<int>();
        protected List<TeamInfo> _teamList;
        
        private bool _inited;

        protected abstract List<TeamInfo> GetTeamList(int page);
        
        public override void Awake()
        {
            base.Awake();
            // The paging widget exists before InitButton and before the subclass code that runs
            // after base.Awake, so both can use it.
            _pagingWidget = Widget<PagingWidget>.Create("");
            Utils.SetParent(transform, _pagingWidget.transform);
            _teamList = new List<TeamInfo>();
            _inputField = Utils.FindComponent<InputField>(transform, "InputField");
            InitButton();
            _search = Utils.FindComponent<Button>(_inputField.transform, "search");
            _search.onClick.AddListener(TeamSearch);

            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_team"), false);
            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_count"), false);
            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_lv"), false);
            // Only the last column, the apply button, is flagged true.
            AddTitle(Hades.DataMgr.Wrapper.Language.GetStr("ui_team_status"), true);
            
            // Event TeamListRefresh triggers a refresh; it must be removed in OnDestroy to keep the handler
            // from outliving the widget.
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.TeamListRefresh, EventRefresh);
        }
        
        private void EventRefresh(object obj)
        {
            if (IsActive)
            {
                OnRefresh();
            }
        }
        
        public override void OnDestroy()
        {
            base.OnDestroy();
            
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.TeamListRefresh, EventRefresh);
            MainRole.Team.ClearTeams();
        }

        public override void Start()
        {
            base.Start();
            _inited = true;
            // Until Start runs, the paging widget has no request callback.
            _pagingWidget.Init(OnButtonClick);
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                5112,
                5115,
                5108,
                5106
            });
        }

        protected virtual bool OnButtonClick(int page)
        {
            return false;
        }

        protected virtual void InitButton()
        {
        }

        public override void OnEnable()
        {
            // Each opening starts with no applied ids and no rows until the next refresh fills
            // them.
            _enrolled.Clear();
            _teamList.Clear();
        }

        protected override void OnRefresh()
        {
            // While the search box holds text, no page is reloaded and the rows left by TeamSearch
            // are shown as they are.
            if (_inputField.text == string.Empty)
            {
                var pageList = _pagingWidget.RefreshPage(GetTeamList);
                // An empty page leaves the previous rows in place instead of clearing them.
                if (pageList.Count > 0)
                {
                    _teamList.Clear();
                    _teamList.AddRange(pageList);
                }
            }
            
            transform.Find("noTeam").gameObject.SetActive(_teamList.Count == 0);
            Utils.DestroyChilds(_content);
            for (int i = 0; i < _teamList.Count; i++)
            {
                var applyItem = GetApplyItem(i);
                var team = _teamList[i];
                AddPart(applyItem, team.name, false, "Blue");
                // Shows the member count against the configured maximum, e.g. "3 / 5" for 3
                // members with a maximum of 5.
                AddPart(applyItem, team.member_count.ToString()+" / "+ Hades.DataMgr.Wrapper.MiscHash.GetUnit("teamMaxCount").value.ToString(), false, "Blue");
                AddPart(applyItem, team.require_level.ToString(), false, "Blue");
                
                var buttonPart = AddTeamListButton(team.id, applyItem, true, "Blue");
                if (MainRole.Team.TeamInfo != null)
                {
                    // The row for the team the main role already belongs to gets a disabled
                    // button.
                    if (MainRole.Team.TeamInfo.id == team.id)
                    {
                        var button = Utils.FindComponent<Button>(buttonPart, "BlueButton(Clone)");
                        button.transition = Selectable.Transition.SpriteSwap;
                        button.interactable = false;
                    }
                }
                Utils.SetParent(_content, applyItem);
            }
        }
        
        protected Transform AddTeamListButton(int id, Transform applyItem, bool isButton = false, string buttonColor = "Blue")
        {
            string str = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_apply");
            if (_enrolled.Contains(id))
            {
                str = Hades.DataMgr.Wrapper.Language.GetStr("ui_guild_enrolled");
            }

            // The part's own callback sends the apply request, and the listener added below marks
            // the id enrolled, relabels the button and disables it, so one click does both.
            var parent = AddPart(applyItem, str, isButton, buttonColor, () =>
            {  
                Helper.MainRole.Team.TeamApplyReq(id);
            });
            var bt = Utils.FindComponent<Button>(parent, buttonColor+"Button(Clone)");
            bt.onClick.AddListener(()=>
            {
                _enrolled.Add(id);
                Utils.FindComponent<Text>(bt.transform, "Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_guild_enrolled");
                bt.interactable = false;
            });
            // A team applied to earlier in this opening comes back disabled after every rebuild.
            if (_enrolled.Contains(id))
            {
                bt.interactable = false;
            }
            
            return parent;
        }

        private void TeamSearch()
        {
            string str = _inputField.text;
            // An empty query does nothing, and a query that matches no row leaves both the rows
            // and the text unchanged. The match is case-sensitive.
            if(str != "")
            {
                var list = new List<TeamInfo>();
                foreach( var tt in _teamList)
                {
                    if(tt.name.Contains(str))
                    {
                        list.Add(tt);
                    }
                }
                if(list.Count < 1) 
                {
                    return;
                }
                _teamList = list;
                // OnRefresh runs while the text is still set, so it shows the matches instead of
                // reloading. Clearing the text afterwards lets the next refresh load the page
                // again.
                OnRefresh();
                _inputField.text = "";
            }
        }
    }
}
