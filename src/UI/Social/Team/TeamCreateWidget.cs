/*
 * Form for creating a team or editing the current team's settings: name, activity, minimum level,
 * auto-accept and recruiting. When a team exists, Awake fills the fields from the main role's
 * TeamConfig. It builds one level cell per ten levels and selects the cell for the role's own
 * level or for the team's required level. Tab and cell callbacks store the activity id and level
 * as the user picks them. CreateTeam copies every field into _teamConfig, hands off to
 * OnCreateButtonClick for subclasses to act on, and closes the widget.
 */
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Team
{
    public class TeamCreateWidget<T> : Widget<T> where T:TeamCreateWidget<T>, new()
    {
        public static string Path = "Social/Team/TeamCreateWidget";

        protected Text _title;
        protected Text _target;
        protected Text _level;
        protected InputField _teamName;
        protected Transform _curChoice;
        protected Toggle _autoAgree;
        protected Toggle _recruit;
        protected Button _createTeam;
        /// <summary>
        /// Starts as a new config and is replaced by the object MainRole.Team.TeamConfig returns
        /// when a team exists; InitTeamConfig writes into whichever object it holds.
        /// </summary>
        protected TeamConfig _teamConfig;
        private int _playingID;
        private int _lv;
        private ScrollSelect _scrollSelect;
        private Transform _content;
        private PlayingTabs _playingTabs;
        private Button _close;
        
        public override void Awake()
        {
            _teamConfig   = new TeamConfig();
            _teamName     = Utils.FindComponent<InputField>(transform,  "bg/teamname");
            Utils.FindComponent<Text>(_teamName.transform, "tip").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_teamname");
            if(MainRole.Team.TeamInfo != null)
            {
                _teamConfig = MainRole.Team.TeamConfig;
                _teamName.text = _teamConfig.name;
                // Seeds _lv from the existing config, so an edit keeps the current level
                // requirement until another cell is picked.
                _lv = _teamConfig.require_level;
            }
            _scrollSelect = new ScrollSelect();
            
            _playingTabs = new PlayingTabs();
            _playingTabs.Init(transform.Find("bg/element/ScrollView").gameObject, InitPlayingID, @"Prefabs/UI/Social/Team/RecruitBigTab", @"Prefabs/UI/Social/Team/RecruitSmallTab", 5f);
            
            Utils.FindComponent<Button>(transform,"bg/close").onClick.AddListener(DestroyMyself);
            
            _title = Utils.FindComponent<Text>(transform, "bg/text/title");
            _target = Utils.FindComponent<Text>(transform, "bg/text/target");
            _level = Utils.FindComponent<Text>(transform, "bg/text/lvlimint");

            _autoAgree = Utils.FindComponent<Toggle>(transform, "bg/autoTeam");
            // Both toggles read TeamConfig even when there is no team, so they then show whatever
            // values that config holds.
            _autoAgree.isOn = MainRole.Team.TeamConfig.is_auto_agree;
            Utils.FindComponent<Text>(_autoAgree.transform, "Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_autoaccept");

            _recruit = Utils.FindComponent<Toggle>(transform, "bg/recruit");
            _recruit.isOn = MainRole.Team.TeamConfig.is_recruit;
            Utils.FindComponent<Text>(_recruit.transform, "Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_createrecruit");

            _createTeam   = Utils.FindComponent<Button>(transform,  "bg/createTeam");
            _createTeam.onClick.AddListener(CreateTeam);
            Utils.FindComponent<Text>(_createTeam.transform, "Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_createteam");

            _content = transform.Find("bg/lv/scrollview/content");
            _scrollSelect.Init(_content, transform.Find("bg/lv/scrollview/selectPoint"), InitLevelSelectCell, OnCellSelect);

            _close = Utils.FindComponent<Button>(transform, "bg/close");
            _close.onClick.AddListener(OnClose);
            
            // The default cell holds the role's own level: level 37 / 10 gives cell 3, labelled
            // with level 30. An existing team's required level overrides this just below.
            int lv = MainRole.RoleInfo.level/ _levelPerCell;
            _scrollSelect.SelectCell(lv);

            if (MainRole.Team.TeamInfo != null)
            {
                _scrollSelect.SelectCell(_teamConfig.require_level / _levelPerCell);
                // Opens the form on the team's current activity tab.
                _playingTabs.SelectTab(_teamConfig.playing_id);
            }
        }
        
        private void InitPlayingID(int playingID)
        {
            _playingID = playingID;
        }
        
        private void InitLevelSelectCell()
        {
            // One cell per 10 levels from 0; a max level of 85 gives 9 cells (0 to 80), integer
            // division dropping the remainder.
            var num = Hades.DataMgr.Wrapper.MiscHash.GetUnit("RoleMaxLevel").value/_levelPerCell + 1;
            for (int i = 0; i < num; i++)
            {
                var obj = Lannono.Base.ResourceMgr.Instantiate("Prefabs/UI/Social/Team/LevelTab");
                Utils.SetParent(_content, obj.transform);
                // Cell i is labelled with level i*10 and joins the content's ToggleGroup, so only
                // one cell is on at a time.
                Utils.FindComponent<Text>(obj.transform, "Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_team_lv") + " " + (i*_levelPerCell).ToString();
                obj.transform.GetComponent<Toggle>().group = _content.GetComponent<ToggleGroup>();
            }
        }
        /// <summary>
        /// One value drives the cell labels, the default cell choice and OnCellSelect, so changing
        /// it keeps all three consistent.
        /// </summary>
        private int _levelPerCell = 10;
        
        private void CreateTeam()
        {
            // A name with sensitive words stops creation completely: no config is written, nothing
            // is handed off and the form stays open.
            if(Lannono.UI.Base.Utils.HaveSensitiveWords(_teamName))
            {
                return;
            }
            
            InitTeamConfig();
            OnCreateButtonClick();
            // The form closes right after the hand-off, whatever the result of the request.
            OnClose();
        }

        private void InitTeamConfig()
        {
            _teamConfig.name                 = _teamName.text;
            _teamConfig.is_auto_agree        = _autoAgree.isOn;
            _teamConfig.is_recruit           = _recruit.isOn;
            _teamConfig.require_level        = _lv;
            _teamConfig.playing_id           = _playingID;
        }

        private void OnCellSelect(int num)
        {
            // Cell index to level: selecting cell 4 sets a required level of 40.
            _lv = num*_levelPerCell;
        }
        
        private void OnClose()
        {
            DestroyMyself();
        }

        /// <summary>
        /// Empty here; a subclass uses the filled _teamConfig to send its own request.
        /// </summary>
        protected virtual void OnCreateButtonClick()
        {
            
        }
    }
}
