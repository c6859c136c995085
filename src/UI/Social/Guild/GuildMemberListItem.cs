/*
 * One row of the guild member list. Init stores the GuildMemberInfo and, if SocialInfoHash already
 * holds that member's info, fills name, level, class, official post, fight value, contributions
 * and online state. Offline members get grey text and a relative last-seen time. Turning on the
 * row of any member other than the main role opens a GuildMenuList for that member.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Logger = Lannono.Base.Logger;

namespace Lannono.UI.Social.Guild
{
    internal class GuildMemberListItem : HotFixBase
    {
        
        private Text _name;
        private Text _level;
        private Text _class;
        private Text _work;
        private Text _fight;
        private Text _week;
        private Text _history;
        private Text _state;
        private Image _bgImg;
        private Image _offLine;
        private Toggle _toggle;
        private GuildMemberInfo _member;
        public GuildMemberInfo Member
        {
            set =>  _member = value;
            get => _member;
        }

        public override void Awake()
        {
            _name     = Utils.FindComponent<Text>(transform,     "element/Text_name");
            _level    = Utils.FindComponent<Text>(transform,    "element/Text_level");
            _class  = Utils.FindComponent<Text>(transform,  "element/Text_class");
            _work = Utils.FindComponent<Text>(transform, "element/Text_work");
            _fight   = Utils.FindComponent<Text>(transform,   "element/Text_fight");
            _week   = Utils.FindComponent<Text>(transform,   "element/Text_week");
            _history      = Utils.FindComponent<Text>(transform,      "element/Text_history");
            _state   = Utils.FindComponent<Text>(transform,   "element/Text_state");
            _toggle   = transform.GetComponent<Toggle>();
            _bgImg    = Utils.FindComponent<Image>(transform, "nochoose");
            _offLine  = Utils.FindComponent<Image>(transform, "offLine");

            _toggle.onValueChanged.AddListener(OnTabChange);
        }

        private void OnTabChange(bool isOn)
        {
            // The player's own row and toggle-off events never open the menu.
            if ( _member.id != Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.Id && isOn)
            {
                MenuListWidget<GuildMenuList>.CreateMenuList<GuildMenuList>().SetMenu(_member);
            }
        }

        /// <summary>
        /// Picks the largest unit that fits at least once: years of 31536000 s (365 days), months
        /// of 2592000 s (30 days), then days, hours and minutes; 90000 s gives 90000 / 86400 = 1,
        /// so "1天前", and under 60 s gives "刚刚".
        /// </summary>
        private static string GetStringFromTime(UInt64 time)
        {
            UInt64 n = time / 31536000;
            if (n >= 1)
            {
                return string.Format("{0}年前", n);
            }
            n = time / 2592000;
            if (n >= 1)
            {
                return string.Format("{0}月前", n);
            }
            n = time / 86400;
            if (n >= 1)
            {
                return string.Format("{0}天前", n);
            }
            n = time / 3600;
            if (n >= 1)
            {
                return string.Format("{0}小时前", n);
            }
            n = time / 60;
            if (n >= 1)
            {
                return string.Format("{0}分钟前", n);
            }
            return "刚刚";
        }

        private void SetTextColor(bool bOnline)
        {
            if (!bOnline)
            {
                // The chained assignment sets all eight texts to grey.
                _name.color  = _level.color = _class.color
                                = _work.color = _fight.color
                                    = _week.color = _history.color
                                        = _state.color = Color.gray;
            }
            else
            {
                string.Format(Language.GetStr("ui_font_color_Defult"), _name, _level,
                    _class, _work, _fight,
                    _week, _history, _state);
            }
        }

        public void Init(GuildMemberInfo member, int index)
        {
            _member = member;
            // When the member's info is not cached, the row keeps its prefab texts, though _member
            // is already set for the toggle.
            SocialInfo info = SocialInfoHash.SocialInfo(_member.id);
            if (info == null)
            {
                return;
            }
            _name.text     = info.name;
            _level.text    = info.level.ToString();
            // A career of 0 has no class row to look up, so it shows "未知".
            if (info.career == 0)
            {
                _class.text       = "未知";
            }
            else
            {
                string str = Career.GetUnit<ClassesData>(info.career).name;
                _class.text       = Language.GetStr(str);
            }
            // The post's text key is built from its number: official 2 reads "ui_guild_off_2".
            _work.text      = Language.GetStr("ui_guild_off_" + member.official);
            _fight.text    = info.fight_value.ToString();
            _week.text   = _member.week_contribution.ToString();
            _history.text      = _member.total_contribution.ToString();
            if (info.online)
            {
                _state.text = "在线";
            }
            else
            {
                var dt = DateTime.Now;
                // last_time is compared in ticks against DateTime.Now: a gap of 36,000,000,000
                // ticks is 3600 seconds, shown as "1小时前".
                UInt64 t = (UInt64) (dt.Ticks - (long) info.last_time) / (UInt64) TimeSpan.TicksPerSecond;
                _state.text = GetStringFromTime(t);
            }
            // _offLine is shown on odd rows by index, not by the member's online state.
            _offLine.gameObject.SetActive(index % 2 == 1);
            
            SetTextColor(info.online);
        }
    }
}
