/*
 * Runs the team's ready check before a playing and closes when time runs out or every reply is in.
 * Awake builds one TeamReadyRole per panel child and starts a 1000 ms timer on Update. The caller
 * must set OverTime before Init, which derives the deadline and the tick budget. Accept or refuse
 * sends the local choice once. Commands 4690 and 4692 are registered with the base, and OnRefresh
 * redraws the slots from MainRole.Playing.TeamReadyInfo and checks whether everyone has answered.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Playing
{
    public class TeamReadyWidget : Widget<TeamReadyWidget>
    {
        private PlayingData _curPlaying;
        /// <summary>
        /// Start of the ready window. It must be assigned before Init, because GetTime adds the
        /// configured seconds to it.
        /// </summary>
        public DateTime OverTime;
        private bool _isReady;
        private bool _isClick;
        private Text _title;
        private Text _time;
        private Transform _plane;
        private Button _refuse;
        private Button _accept;
        private Button _close;
        private DateTime _overTime;
        private List<TeamReadyRole> _teamReadyRoles;
        /// <summary>
        /// Tick budget taken from the PlayingTeamReadyTime setting, counted down once per Update
        /// call.
        /// </summary>
        private int _times;
        private Timer _timer;

        public override void Awake()
        {
            _title = Utils.FindComponent<Text>(transform, "bg/title/text");
            Text time = Utils.FindComponent<Text>(transform, "bg/time");
            time.text = Language.GetStr("ui_playing_team_count_down") + ":";
            _time = time.transform.Find("text").GetComponent<Text>();
            _plane = transform.Find("bg/panel");
            _refuse = Utils.FindComponent<Button>(transform, "bg/refuse");
            Utils.FindComponent<Text>(_refuse.transform, "Text").text =
                Language.GetStr("ui_playing_team_noReady");
            _accept = Utils.FindComponent<Button>(transform, "bg/accept");
            Utils.FindComponent<Text>(_accept.transform, "Text").text = Language.GetStr("ui_playing_team_ready");
            _refuse.onClick.AddListener(() =>
            {
                _isReady = false;
                Click(false);
            });
            _accept.onClick.AddListener(() =>
            {
                _isReady = true;
                Click(true);
            });
            _close = Utils.FindComponent<Button>(transform, "bg/close");
            _close.onClick.AddListener(PopLayout);
            _isReady = false;
            _isClick = false;
            _teamReadyRoles = new List<TeamReadyRole>();
            // Replies from an earlier check are cleared, so IsTeamReady sees an empty list and
            // keeps the window open until new replies arrive.
            MainRole.Playing.TeamReadyInfo.Clear();
            for (int i = 0; i < _plane.childCount; i++)
            {
                TeamReadyRole teamReadyRole = new TeamReadyRole();
                teamReadyRole.InitGameObject(_plane.GetChild(i).gameObject);
                _teamReadyRoles.Add(teamReadyRole);
            }

            _timer = Helper.TimerHeap.CreateTimer(1000, Update, null, true);
        }

        ~TeamReadyWidget()
        {
            foreach (TeamReadyRole teamReadyRole in _teamReadyRoles)
            {
                // The slot objects are released through WidgetHotFixMgr when this widget is
                // finalized.
                WidgetHotFixMgr.Instance.Destroy(teamReadyRole);
            }
            _teamReadyRoles.Clear();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> { 4690, 4692 });
        }

        public void Update(object obj)
        {
            // The budget is decremented before the check, so a budget of 30 shows the countdown on
            // 30 ticks and closes the window on the 31st.
            _times--;
            if (_times >= 0)
            {
                // With under a minute left the text looks like "00:00:07.6000000". The leading
                // "00" makes the first six characters go, leaving "07.6000000".
                string overTime = (_overTime - DateTime.Now).ToString();
                if (overTime.Substring(0, 3).IndexOf("00") != -1)
                {
                    overTime = overTime.Substring(6);
                }

                if (!overTime.StartsWith("-"))
                {
                    // Index 3 is the first fraction digit. Above 5 the seconds round up, so
                    // "07.6…" shows "08" and "09.7…" shows "10"; at 5 or below they are truncated,
                    // so "07.5…" shows "07".
                    if (overTime[3] > '5')
                    {
                        int changeOne = 0;
                        string fDayTime = "";
                        changeOne = int.Parse(overTime.Substring(0, 2)) + 1;
                        if (changeOne < 10)
                        {
                            fDayTime = "0" + changeOne;
                        }
                        else
                        {
                            fDayTime = changeOne.ToString();
                        }

                        _time.text = fDayTime;
                    }
                    else
                    {
                        _time.text = overTime.Remove(overTime.LastIndexOf("."));
                    }
                }

                // A colon remains only when the first three characters held no "00", as in
                // "01:00:05.0000000" with an hour or more left; the window then closes.
                if (overTime.IndexOf(":") != -1)
                {
                    PopLayout();
                }
            }
            else
            {
                PopLayout();
            }
        }

        public void Init(PlayingData playingData)
        {
            _curPlaying = playingData;
            _title.text = _curPlaying.name;
            _overTime = GetTime();
            List<ulong> teamMembers = Helper.MainRole.Team.TeamMembers;
            int index = 0;
            // Slot 0 is kept for the captain, whom RefreshTeamWidget fills. The other members take
            // slots 1 upward, starting as not ready and not answered.
            int teamMemberIndex = 1;
            for (; index < teamMembers.Count; index++)
            {
                if (teamMembers[index] != Helper.MainRole.Team.TeamInfo.captain_id)
                {
                    _teamReadyRoles[teamMemberIndex].Init(teamMembers[index],false,false);
                    teamMemberIndex++;
                }
            }
        }

        private DateTime GetTime()
        {
            _times = DataMgr.Wrapper.MiscHash.GetUnit("PlayingTeamReadyTime")
                .value;
            // Example: a setting of 30 gives _times 30 and a deadline 30 seconds after OverTime.
            return OverTime.AddSeconds(_times);
        }

        private void Click(bool isReady)
        {
            _isClick = true;
            _refuse.gameObject.SetActive(false);
            _accept.gameObject.SetActive(false);
            if (isReady)
            {
                // Ready is sent as 1 and refusal as 2, matching the is_ready values
                // RefreshTeamWidget reads back for other members.
                MainRole.Playing.OnPlayingTeamReadyNtf(Helper.MainRole.Team.TeamInfo.id,1,_curPlaying.id);
            }
            else
            {
                MainRole.Playing.OnPlayingTeamReadyNtf(Helper.MainRole.Team.TeamInfo.id,2,_curPlaying.id);
            }
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            // Without a team, every slot is emptied and no ready check is evaluated.
            if (Helper.MainRole.Team.TeamInfo == null)
            {
                for (int i = 0; i < _plane.childCount; i++)
                {
                    _teamReadyRoles[i].Close();
                }
                return;
            }
            RefreshTeamWidget();
            IsTeamReady();
        }

        private void RefreshTeamWidget()
        {
            List<ulong> teamMembers = Helper.MainRole.Team.TeamMembers;
            //队长先进来
            _teamReadyRoles[0].Init(Helper.MainRole.Team.TeamInfo.captain_id,true,true);
            int index = 0;
            int teamMemberIndex = 1;
            for (; index < teamMembers.Count; index++)
            {
                // The buttons stay visible until the local player answers, and the captain never
                // sees them.
                _refuse.gameObject.SetActive(!_isClick);
                _accept.gameObject.SetActive(!_isClick);
                if (MainRole.RoleInfo.id == Helper.MainRole.Team.TeamInfo.captain_id)
                {
                    _refuse.gameObject.SetActive(false);
                    _accept.gameObject.SetActive(false);
                }
                if (teamMembers[index] != Helper.MainRole.Team.TeamInfo.captain_id)
                {
                    if (teamMembers[index] == MainRole.RoleInfo.id)
                    {
                        // The local player's slot uses this widget's own flags instead of the
                        // reply list.
                        _teamReadyRoles[teamMemberIndex].Init(teamMembers[index],_isReady,_isClick);
                    }
                    else
                    {
                        // A member with no matching reply keeps whatever its slot showed before.
                        foreach (TeamReadyInfo teamReadyInfo in MainRole.Playing.TeamReadyInfo)
                        {
                            if ((long)teamMembers[index] == teamReadyInfo.role_id)
                            {
                                // is_ready 2 shows the refused mark, 1 shows the ready mark, and
                                // any other value shows neither.
                                if (teamReadyInfo.is_ready == 2)
                                {
                                    _teamReadyRoles[teamMemberIndex].Init(teamMembers[index],false,true);
                                }
                                else if (teamReadyInfo.is_ready == 1)
                                {
                                    _teamReadyRoles[teamMemberIndex].Init(teamMembers[index],true,true);
                                }
                                else
                                {
                                    _teamReadyRoles[teamMemberIndex].Init(teamMembers[index],false,false);
                                }
                            }
                        }
                        
                    }
                    teamMemberIndex++;
                }
            }

            // If the member list includes the captain, slots 0 to Count-1 are in use, so every
            // slot from Count upward is emptied. With 3 members, for example, slot 3 and above
            // close.
            for (int index1 = teamMembers.Count; index1 < _plane.childCount; index1++)
            {
                _teamReadyRoles[index1].Close();
            }
        }

        public void IsTeamReady()
        {
            // With no replies yet, the check stays open.
            if (MainRole.Playing.TeamReadyInfo.Count == 0)
            {
                return;
            }
            foreach (TeamReadyInfo teamReadyInfo in MainRole.Playing.TeamReadyInfo)
            {
                // One unanswered entry (0) keeps the window open. Once every entry is 1 or 2,
                // ready or refused, the window closes.
                if (teamReadyInfo.is_ready == 0)
                {
                    return;
                }
            }
            
            PopLayout();

        }
        public override void OnDestroy()
        {
            _timer.DeleteTag = true;
            base.OnDestroy();
        }
    }
}
