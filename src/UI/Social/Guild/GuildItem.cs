/*
 * One row of the guild browser, built and placed by GuildListWidget. Awake finds the row's
 * controls. Init fills them from a GuildExInfo and hooks up the join button and the row toggle.
 * Selecting the row records its guild as GuildListWidget's current guild. Join sends an enrol
 * request unless this guild is already in the player's enrolled list.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Herm;
using UnityEngine;
using UnityEngine.UI;
using Logger = Lannono.Base.Logger;

namespace Lannono.UI.Social.Guild
{
    internal class GuildItem : HotFixBase
    {
        /// <summary>
        /// True until the guild is found among the player's enrolled guilds; after that, join only
        /// shows a prompt.
        /// </summary>
        private bool _applyStatus = true;
        private Text _name;
        private Text _level;
        private Text _number;
        private Text _chairMan;
        private Text _status;
        private Image _bgImg;
        private Button _joinBtn;
        private Toggle _toggle;

        private GuildExInfo _guildExInfo;
        public GuildExInfo GuildExInfo => _guildExInfo;
        public override void Awake()
        {
            _name     = Utils.FindComponent<Text>(transform,     "name");
            _level    = Utils.FindComponent<Text>(transform,    "level");
            _number   = Utils.FindComponent<Text>(transform,  "number");
            _chairMan = Utils.FindComponent<Text>(transform, "leader");
            _status   = Utils.FindComponent<Text>(transform,   "status");
            _toggle   = transform.GetComponent<Toggle>();
            _joinBtn  = Utils.FindComponent<Button>(transform, "Btn_join");
            _bgImg    = Utils.FindComponent<Image>(transform, "nochoose");
        }

        public void Init(GuildExInfo guildExInfo, int index)
        {
            // The listeners are added in Init, and GuildListWidget makes a new item for each row,
            // so each item is wired once.
            _joinBtn.onClick.AddListener(OnJoinClicked);
            _toggle.onValueChanged.AddListener(OnTabChanged);
            
            _guildExInfo   = guildExInfo;
            _name.text     = guildExInfo.guild_info.name;
            _level.text    = guildExInfo.guild_info.level.ToString();
            // Members over capacity, where capacity is the num of the guild level's GuildData row,
            // as in "12/30".
            _number.text   = guildExInfo.member_count + "/" +
                             GuildHash.GetUnit<Proto.FM.GuildData>(guildExInfo.guild_info.level)
                                 .num;
            _chairMan.text = guildExInfo.guild_info.chair_man;
            _status.text = Language.GetStr(guildExInfo.guild_info.auto_agree ? 
                "ui_guild_autoagree" : "ui_guild_needagree");
            if (Helper.MainRole.Guild.GetEnrollGuildss().Contains(guildExInfo.guild_info.id))
            {
                SetJoinStatus();
            }
            // Odd rows get a fully transparent background, giving alternating stripes.
            if (index % 2 == 1)
            {
                _bgImg.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            }
        }

        private void OnTabChanged(bool isOn)
        {
            // Runs on both select and deselect and sets the current guild either way.
            Widget<GuildListWidget>.GetWidget().CurGuildInfo = _guildExInfo.guild_info;
        }
        
        /// <summary>
        /// Public so GuildListWidget's join-all can call it for every row; rows already enrolled
        /// each show the prompt instead.
        /// </summary>
        public void OnJoinClicked()
        {
            if (_applyStatus)
            {
                Helper.MainRole.Guild.GuildEnrollReq(_guildExInfo.guild_info.id);
            }
            else
            {
                 PromptBoxMgr.Open(Language.GetStr("ui_guild_alreadyenroll"),1);
            }
        }

        /// <summary>
        /// Relabels the button as enrolled and blocks further requests from this row.
        /// </summary>
        private void SetJoinStatus()
        {
            Utils.FindComponent<Text>(_joinBtn.transform, "Text").text =  
                Language.GetStr("ui_guild_enrolled");
            _applyStatus = false;
        }
    }
}
