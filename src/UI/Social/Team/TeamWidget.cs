/*
 * Team panel that switches between a member list (haveTeam) and a no-team view with create and
 * find buttons. Awake caches the views, wires the buttons, requests team data and registers event
 * 11408. It also starts a 60000 ms timer that requests social info for the current members.
 * OnRefresh runs on enable, on that event and after quitting. It rebuilds the member list with one
 * teammate row per member, the captain moved first, then vacancy rows up to teamMaxCount.
 * OnDestroy unregisters the event, destroys the message manager and flags the timer for deletion.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Logic.Social;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Scene;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;
using RoleHash = Lannono.Logic.Culture.RoleHash;

namespace Lannono.UI.Social.Team
{
    public class TeamWidget : Widget<TeamWidget>
    {
        private Transform _haveTeam;
        private Transform _container;
        private Button _follow;
        private Button _quit;

        private Transform _noTeam;
        private Button _createTeam;
        private Button _mainTeam;
        private List<ulong> _teams;

        private Timer _timer;

        /// <summary>
        /// Exposed so other widgets can reach GetNearTeam; CreateContingentBtnClicked goes through
        /// the LeftTabWidget's TeamWidget to do so.
        /// </summary>
        private TeamMessageMrg _teamMessageMrg;
        public TeamMessageMrg TeamMessageMrg
        {
            get { return _teamMessageMrg; }
        }
        public override void Awake()
        {
            _teamMessageMrg = new TeamMessageMrg();

            _haveTeam = transform.Find("haveTeam");
            _container = _haveTeam.Find("Container");

            _follow = Utils.FindComponent<Button>(_haveTeam, "follow");
            _follow.gameObject.SetActive(false);
            _quit = Utils.FindComponent<Button>(_haveTeam, "quit");
            _quit.onClick.AddListener(OnQuit);

            _noTeam = transform.Find("noTeam");
            _createTeam = Utils.FindComponent<Button>(_noTeam, "createTeam");
            _createTeam.onClick.AddListener(CreateTeam);
            Utils.FindComponent<Text>(_createTeam.transform, "Text").text = DataMgr.Wrapper.Language.GetStr("ui_team_createteam");

            _mainTeam = Utils.FindComponent<Button>(_noTeam, "mainTeam");
            // The find-team button and every vacancy row call the same GetNearTeam.
            _mainTeam.onClick.AddListener(_teamMessageMrg.GetNearTeam);
            Utils.FindComponent<Text>(_mainTeam.transform, "Text").text = DataMgr.Wrapper.Language.GetStr("ui_team_mainteam");

            Utils.FindComponent<Text>(_noTeam, "Text").text = DataMgr.Wrapper.Language.GetStr("ui_team_noteamtips");
            // The request goes out once, when the widget is created. The panel is drawn from
            // cached team data by OnRefresh.
            RoleHash.MainRole.Team.TeamGetReq();

            EvtDispatcher.Register(11408, OnTeamListRefresh);
            // Holds the same list object as Team.TeamMembers; OnDestroy only drops this reference
            // and leaves the team's own member list intact.
            _teams = Helper.MainRole.Team.TeamMembers;
            _timer = Helper.TimerHeap.CreateTimer(60000, GetTeamSocial, null, true);
        }

        private void GetTeamSocial(object obj)
        {
            // No request is sent while the member list is null or empty.
            if (_teams != null && _teams.Count > 0)
            {
                SocialInfoHash.SocialInfoGetReq(_teams);
            }
        }

        void OnTeamListRefresh(object obj)
        {
            OnRefresh();
        }

        void OnQuit()
        {
            Helper.MainRole.Team.TeamLeaveNtf();
            // The view is redrawn right after the leave request, from whatever team data is cached
            // at that moment.
            OnRefresh();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                5104,
                5115,
                5152,
                5155,
                5158,
                2022,
                5002,
            });
        }

        public void CreateContingentBtnClicked()
        {
            Widget<LeftTabWidget>.GetWidget().TeamWidget.TeamMessageMrg.GetNearTeam();
        }

        void ShowMainTeamWidgetUI()
        {
            MainTopWidget.CreateTopAndWidget<MainTeamWidget>("ui_text_team");
        }

        protected override void OnRefresh()
        {
            // Guards against a refresh before Awake has found the two panels.
            if (_haveTeam == null || _noTeam == null) return;
            TeamInfo info = MainRole.Team.TeamInfo;

            _teams = MainRole.Team.TeamMembers;

            // The no-team view is shown when there is no TeamInfo or the member list is empty.
            if (info == null || MainRole.Team.TeamMembers.Count < 1)
            {
                _haveTeam.gameObject.SetActive(false);
                _noTeam.gameObject.SetActive(true);
                return;
            }
            _haveTeam.gameObject.SetActive(true);
            _noTeam.gameObject.SetActive(false);
            HaveTeam();
        }

        private void HaveTeam()
        {
            // Old rows are destroyed first, so each refresh produces exactly one row per member
            // plus vacancies.
            Utils.DestroyChilds(_container);
            if (MainRole.Team.SelfCaptain())
                Utils.FindComponent<Text>(_follow.transform, "Text").text = DataMgr.Wrapper.Language.GetStr("ui_team_gathercaptain");
            else
                Utils.FindComponent<Text>(_follow.transform, "Text").text = DataMgr.Wrapper.Language.GetStr("ui_team_gatherteam");

            foreach (ulong role in MainRole.Team.TeamMembers)
            {
                InitRole(role, (role == MainRole.Team.TeamInfo.captain_id));
            }

            // Example: a teamMaxCount value of 4 with 3 members adds one vacancy row. With as many
            // members as the maximum, or more, the loop adds none.
            for (int i = 0; i < DataMgr.Wrapper.MiscHash.GetUnit("teamMaxCount").value - MainRole.Team.TeamMembers.Count; i++)
            {
                InitEmpty();
            }
        }

        private void InitRole(ulong roleID, bool isLead)
        {
            var go = ResourceMgr.Instantiate("Prefabs/UI/Social/Team/TeamWidgetTeammate");

            SocialInfo info = SocialInfoHash.Get(roleID);
            // Null when the member has no unit in the current scene; that decides between a live
            // HP bar and a dimmed one.
            Unit role = Singleton<Logic.Fight.Scene>.Instance.Unit(roleID);
            // Without cached social info, the prefab is still added to the list with its default
            // contents.
            if (info != null)
            {
                Utils.FindComponent<Image>(go.transform, "head").sprite = Utils.GetRoleHeadIcon(roleID);

                if (roleID == MainRole.Id)
                    SetMyInfo(go);
                else
                {
                    Utils.FindComponent<Text>(go.transform, "Text_name").text = info.name;
                    Utils.FindComponent<Text>(go.transform, "lvbg/lv").text = info.level.ToString();
                }
                // The object named "onLine" carries the offLine sprite and is active only when the
                // member is not online.
                go.transform.Find("onLine").gameObject.SetActive(!info.online);
                go.transform.Find("leader").gameObject.SetActive(isLead);
                Utils.FindComponent<Image>(go.transform, "onLine").sprite = ResourceMgr.LoadSprite("Scene/Head/offLine");
                Slider _hpBar = Utils.FindComponent<Slider>(go.transform, "hpBg/Slider");
                if (role != null)
                {
                    int curHp = role.Attr[AttrType.VITALITY];
                    int maxHp = role.Attr[AttrType.MAX_VITALITY];
                    // Example: 750 of 1000 vitality gives a slider value of 0.75 and the label
                    // "75%"; the int cast truncates, so 0.756 also shows "75%".
                    _hpBar.value = (float)curHp / maxHp;
                    Utils.FindComponent<Text>(_hpBar.transform, "Text_value").text = ((int)(_hpBar.value * 100)).ToString() + "%";
                    Utils.FindComponent<Image>(_hpBar.transform, "FillArea/Fill").color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    // A member outside the scene gets the fill dimmed to alpha 0.3, and the head
                    // icon is reloaded with the second argument false.
                    Utils.FindComponent<Image>(_hpBar.transform, "FillArea/Fill").color = new Color(1f, 1f, 1f, 0.3f);
                    Utils.FindComponent<Image>(go.transform, "head").sprite = Utils.GetRoleHeadIcon(roleID, false);
                }

            }

            Utils.SetParent(_container, go.transform);
            // The captain's row is moved to the top whatever its position in TeamMembers.
            if (isLead)
                go.transform.SetAsFirstSibling();
        }

        private void SetMyInfo(GameObject go)
        {
            Utils.FindComponent<Text>(go.transform, "Text_name").text = MainRole.RoleInfo.name;
            Utils.FindComponent<Text>(go.transform, "lvbg/lv").text = MainRole.RoleInfo.level.ToString();
        }

        private void InitEmpty()
        {
            var go = ResourceMgr.Instantiate("Prefabs/UI/Social/Team/TeamWidgetVacancy");
            Utils.FindComponent<Button>(go.transform, "btn_bg").onClick.AddListener(delegate ()
            {
                _teamMessageMrg.GetNearTeam();
            });
            Utils.SetParent(_container, go.transform);
        }

        private void NoTeam()
        {

        }

        public override void OnEnable()
        {

            OnRefresh();
        }


        #region 操作
        private void FindCaptain()
        {
        }

        /// <summary>
        /// A captain sends a muster with the current scene id and their own position; any other
        /// member calls FindCaptain.
        /// </summary>
        private void Gather()
        {
            if (MainRole.Team.SelfCaptain())
            {
                int sceneID = Singleton<Logic.Fight.Scene>.Instance.Id;
                RoleHash.MainRole.Team.TeamMusterNtf(sceneID, View.Fight.Scene.Instance.MainRole.transform.position);
            }
            else
                FindCaptain();
        }
        #endregion


        /// <summary>
        /// Any open team menu is destroyed first, so only one menu exists at a time.
        /// </summary>
        private void CheckPlayerInfoBtn(ulong roleID)
        {
            Widget<TeamMenuListWidget>.GetWidget()?.DestroyMyself();
            MenuListWidget<TeamMenuListWidget>.CreateMenuList<TeamMenuListWidget>().SetMenu(roleID);
        }

        private void CreateTeam()
        {
            MainTopWidget.CreateTopAndWidget<MainTeamWidget>("ui_text_team", "Common/LeftTabWidget");
        }

        /// <summary>
        /// The message manager is destroyed and dropped, and the timer is flagged for deletion, so
        /// GetTeamSocial stops being scheduled.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(11408, OnTeamListRefresh);
            _teamMessageMrg.Destroy();
            _teamMessageMrg = null;
            _timer.DeleteTag = true;
            if (_teams != null)
                _teams = null;
        }
    }
}
