/*
 * Runs a fight mode's score panel, leave button and remaining-time clock from a repeating
 * one-second timer. Awake finds the UI parts, starts the timer and subscribes to the finish,
 * member-count and kill events, and Start wires the leave button. SetOverTime has to load the
 * countdown right after creation. Update destroys the widget once the second counter drops below
 * zero or the finish event has set the over flag. OnDestroy stops the timer and removes the same
 * three subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.FM;
using Lannono.Logic;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Scene;
using System;
using Lannono.Proto.CS;
using UnityEngine.UI;

namespace Lannono.UI.Playing
{
    /// <summary>
    /// T is the concrete subclass itself, so the Widget&lt;T&gt; helpers return that subclass.
    /// </summary>
    public class FightPlaying<T> : PlayingBase<T> where T : FightPlaying<T>, new()
    {
        protected Text _time;
        /// <summary>
        /// Seconds left, lowered by Update once per tick; it starts at 0 and only SetOverTime sets
        /// it.
        /// </summary>
        protected float _timer;
        protected bool _playingOver;
        protected Button _checkScore;
        protected Text _blueScore;
        protected Text _redScore;
        /// <summary>
        /// Wall-clock end of the match; the clock text is worked out from it on each tick, while
        /// _timer only decides when to stop.
        /// </summary>
        protected DateTime _overTime;
        protected Image _left;
        protected Image _right;
        protected Button _leave;
        private Timer _times;

        #region mono
        public override void Awake()
        {
            base.Awake();
            _blueScore = Utils.FindComponent<Text>(transform, "bg/score/blue");
            _blueScore.text = "0";
            _redScore = Utils.FindComponent<Text>(transform, "bg/score/red");
            _redScore.text = "0";
            _left = Utils.FindComponent<Image>(transform, "bg/score/bg/blue");
            _right = Utils.FindComponent<Image>(transform, "bg/score/bg/red");
            _leave = Utils.FindComponent<Button>(transform, "bg/leave");
            Utils.FindComponent<Text>(_leave.transform, "Text").text = Language.GetStr("ui_playing_leave");
            _time = Utils.FindComponent<Text>(transform, "bg/score/time/time");
            _time.text = Language.GetStr("ui_playing_remainingtime");
            _timer = 0;
            // Repeating 1000 ms timer that calls Update(object); it is flagged deleted both on
            // leave and in OnDestroy.
            _times = TimerHeap.CreateTimer(1000, Update, null, true);
            ButtonWidget button = Widget<ButtonWidget>.GetWidget();
            if (button != null)
            {
                // The widget is attached to the shared ButtonWidget when one exists.
                Utils.SetParent(button.transform, transform);
                Utils.ResetRectTransform(this);
            }

            Lannono.Base.EvtDispatcher.Register(EventDefine.ePlayingFinish, OnPlayingFinish);
            Lannono.Base.EvtDispatcher.Register(EventDefine.ePlayingMemberCount, OnPlayingMemberCount);
            // Event FightRoleKill carries a FightRoleKillTrap; OnDestroy removes it with the same id,
            // so both must change together.
            EvtDispatcher.Register((int)EvtType.FightRoleKill, OnFightRoleKill);
        }

        public override void Start()
        {
            base.Start();
            // Leaving sends the request, disables the button so it cannot be sent twice, stops the
            // tick and destroys the widget.
            _leave.onClick.AddListener(() => { Helper.MainRole.Playing.OnPlayingLeaveReq(); _leave.interactable = false; _times.DeleteTag = true; DestroyWidget(true);});
            OnRefresh();
            SetTeamUI();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> { (int)Game.PlayingDrop });//击杀信息
        }

        public void Update(object obj)
        {
            // The counter drops before the check, so if _timer is still 0 from Awake the first
            // tick gives -1 and the widget is destroyed.
            _timer--;
            if (!_playingOver && _timer >= 0)
            {
                // TimeSpan text has the form hh:mm:ss.fffffff; a zero hour part is cut, so
                // "00:04:37.61" becomes "04:37.61", while a non-zero hour stays.
                string str = (_overTime - DateTime.Now).ToString();
                if (str.StartsWith("00:"))
                {
                    str = str.Substring(3);
                }
                // pos is the first fractional digit; at 5 or more the seconds are rounded up by
                // hand instead of truncated.
                int pos = str.IndexOf(".") + 1;
                if (str[pos] >= '5')
                {
                    int second = 0;
                    string strP = "";
                    // The two digits before the dot are the seconds: "04:37.61" gives 37 + 1 = 38
                    // and the text "04:" + "38".
                    second = int.Parse(str.Substring(pos - 3, 2)) + 1;
                    // Rounding 59 up carries into the minutes: "04:59.7" gives minutes 5. Below 10
                    // the kept prefix keeps its leading "0", giving "05:00"; at 10 or more the new
                    // two digits replace the old ones.
                    if (second == 60)
                    {
                        int minutes = int.Parse(str.Substring(pos - 6, 2)) + 1;
                        if (minutes < 10)
                        {
                            strP = str.Substring(0, pos - 5) + minutes + ":00";
                        }
                        else
                        {
                            strP = str.Substring(0, pos - 6) + minutes + ":00";
                        }
                    }
                    else
                    {
                        // A one-digit result keeps the tens "0" of the old seconds, so "04:08.9"
                        // becomes "04:0" + "9".
                        if (second < 10)
                        {
                            strP = str.Substring(0, pos - 2) + second;
                        }
                        else
                        {
                            strP = str.Substring(0, pos - 3) + second;
                        }
                    }
                    _time.text = strP;
                    return;
                }
                // Below half a second the fraction is simply dropped: "04:37.2" shows "04:37".
                _time.text = str.Remove(str.LastIndexOf("."));
            }
            else
            {
                DestroyMyself();
            }
        }

        public void SetOverTime(PlayingData curPlaying)
        {
            // Takes the first chain action whose effect is complete with value 0. Its delay, in
            // seconds, sets the tick counter and, times 1000, the end time. With no such action
            // the counter stays 0 and the widget closes on the first tick.
            List<PlayingActionChainData> list = PlayingActionChainHash.GetUnit(curPlaying.id);
            for (int i = 0; i < list.Count; i++)
            {
                PlayingActionData action = PlayingActionHash.GetUnit(list[i].action_id);
                if (action.effect.type == (int)PlayingActionType.complete && action.effect.val == 0)
                {
                    _timer = action.delay;
                    _overTime = Helper.MainRole.Playing.GetEndTime(action.delay * 1000);
                    break;
                }
            }
        }

        /// <summary>
        /// Marks the match over so the next tick destroys the widget; subclasses may override to
        /// add their own handling.
        /// </summary>
        public virtual void OnPlayingFinish(object obj)
        {
            _playingOver = true;
        }

        private void OnPlayingMemberCount(object obj)
        {

        }

        /// <summary>
        /// Each kill event opens its own kill notice built from the attacker and victim ids.
        /// </summary>
        private void OnFightRoleKill(object obj)
        {
            //在玩法过程中才去显示死亡信息
            if (Helper.MainRole.Playing.InPlaying)
            {
                FightRoleKillTrap fightRoleKillTrap = obj as FightRoleKillTrap;
                SurvivalArenaKillWidget killWidget = Widget<SurvivalArenaKillWidget>.Create("");
                killWidget.SinkWidget(false);
                killWidget.Init(fightRoleKillTrap.attacker_id, fightRoleKillTrap.dead_id);
            }
        }

        /// <summary>
        /// Mirrors Awake: stops the tick and removes every subscription it added before the base
        /// cleanup.
        /// </summary>
        public override void OnDestroy()
        {
            _times.DeleteTag = true;
            Lannono.Base.EvtDispatcher.Remove(EventDefine.ePlayingFinish, OnPlayingFinish);
            Lannono.Base.EvtDispatcher.Remove(EventDefine.ePlayingMemberCount, OnPlayingMemberCount);
            EvtDispatcher.Remove((int)EvtType.FightRoleKill, OnFightRoleKill);
            base.OnDestroy();
        }
        #endregion mono

        /// <summary>
        /// Hook for subclasses to build team-specific UI, called once at the end of Start.
        /// </summary>
        protected virtual void SetTeamUI()
        { }
    }
}
