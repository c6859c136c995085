/*
 * Tracks the client's view of one instance run and turns server messages into UI events. The
 * constructor hooks response and push handlers onto the shared channel. Request methods send on
 * that same channel, and each handler unpacks its typed payload, stores it in a field or property
 * and usually dispatches an event. A ready request, or a start, tower-floor or team-ready push,
 * selects the current instance record that later handlers and getters read, so one of these must
 * come first. Start and end times are kept as local clock values derived from server seconds, and
 * the in-instance flag is set on start and cleared on finish and leave.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Social;
using Lannono.Net;
using Herm;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using ProtoBuf;
using UnityEngine;
using Lannono.Proto.Com;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.Logic.Playing
{
    public class Playing
    {
        /// <summary>
        /// Shared message channel taken from Helper; every request below is sent on it and every
        /// handler is registered on it.
        /// </summary>
        private Channel _channel;

        /// <summary>
        /// Instance table record for the instance being readied or played; null until ReadyReq or a
        /// start, tower-floor or team-ready push sets it, so members reading its id or name fail
        /// before then.
        /// </summary>
        private PlayingData _curPlaying;

        /// <summary>
        /// Local clock time of the instance start: in the future after a successful ready reply,
        /// which makes it a countdown target, and in the past once the start push arrives.
        /// </summary>
        private DateTime _playingStartTime;

        // 最近的战报
        public List<PlayingFightReport> PlayingFightReport { get; private set; }

        // 副本内人数情况
        public List<TypeVal> MemberCount { get; private set; }

        // 记录最近的一次副本时间完成Trap
        public PlayingFinishTrap CurPlayingFinishTrap { get; private set; }

        /// <summary>
        /// Seconds until the siege ends, as last pushed by the server; GetEndTime() turns it into a
        /// clock time, and GetEndTime(float) overwrites it with its argument.
        /// </summary>
        private float _remainingTime;

        /// <summary>
        /// Award list from the last guild award list reply; null until that reply arrives.
        /// </summary>
        public List<TypeParamVal> GuildRevenue { get; private set; }
        
        // 记录最近的一次攻城人数
        public int CurJoinCount { get; private set; }

        // 记录最近的一次添加陷阱的Trap
        public PlayingActionAddTrap CurActionAddTrap { get; private set; }

        //玩家是否在副本中
        public bool InPlaying { get; private set; }

        // 战队报名情况
        public List<TeamReadyInfo> TeamReadyInfo { get; private set; }

        /// <summary>
        /// Boss ids from the last dead-boss push; the same list object is refilled each time, so a
        /// reference passed out with the event stays current.
        /// </summary>
        public List<int> AutoPlayingDeadBoss;

        /// <summary>
        /// Seconds left before start, copied unchanged from the last successful ready reply and not
        /// counted down.
        /// </summary>
        public int _startTime;

        /// <summary>
        /// Handlers must be registered before their messages arrive; the channel calls each with
        /// the message body and the extension id used to unpack the typed payload.
        /// </summary>
        public Playing()
        {
            // 初始化Channel
            _channel = Helper.Channel;

            // Starts as an empty list, so a ready reply can clear it before any count push has
            // arrived.
            MemberCount = new List<TypeVal>();

            // 注册模块的消息处理函数
            _channel.Register((int)EMsgLogic.CMDTrapPlayingActionAdd, OnActionAddTrap);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingJoin, OnPlayingJoinTrap);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingActionComplete, OnActionCompleteTrap);
            _channel.Register((int)EMsgLogic.CMDLeavePlayingRes, OnExitRes);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingFinish, OnFinishTrap);

            _channel.Register((int)EMsgLogic.CMDPlayingReadyRes, OnPlayingReadyRes);
            _channel.Register((int)EMsgLogic.CMDPlayingReadyTrap, OnPlayingReadyTrap);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingStart, OnPlayingStartTrap);

            _channel.Register((int)EMsgLogic.CMDPlayingFightReportGetRes, OnPlayingFightReportGetRes); //战报
            _channel.Register((int)EMsgLogic.CMDPlayingMemberCountTrap, OnPlayingMemberCountTrap); //人数

            _channel.Register((int)EMsgLogic.CMDPlayingCountGetRes, OnPlayingCountGetRes); //副本状态
            _channel.Register((int)EMsgLogic.CMDPlayingBossRes, OnPlayingBossRes); 
            _channel.Register((int)EMsgLogic.CMDPlayingLeaveProtoRes, OnPlayingLeaveRes); //离开副本
            _channel.Register((int)EMsgLogic.CMDPlayingGetCityGuildAwardListRes, OnPlayingGetCityGuildAwardListRes); //领取建设度奖励
            _channel.Register((int)EMsgLogic.CMDTrapPlayingTowerFloor, OnPlayingTowerFloorTrap);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingTowerNextFloor, OnPlayingTowerNextFloorTrap);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingAttackCityEndTime, OnPlayingAttackCityEndTimeTrap); //获取当前副本剩余时间
            _channel.Register((int)EMsgLogic.CMDTrapPlayingTeamReady, OnPlayingTeamReadyTrap);
            _channel.Register((int)EMsgLogic.CMDPlayingTeamReadyRly, OnPlayingTeamReadyRly);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingGhostExpeditionToken, OnPlayingGhostExpeditionTokenTrap);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingDeadBoss, OnPlayingDeadBossTrap);
            _channel.Register((int)EMsgLogic.CMDTrapPlayingTeamReadyError, OnPlayingTeamReadyErrorTrap);
            // TeamReadyInfo and AutoPlayingDeadBoss start empty, but GuildRevenue starts null, so
            // readers of the award list must check for null.
            InPlaying = false;
            GuildRevenue = null;
            TeamReadyInfo = new List<TeamReadyInfo>();
            AutoPlayingDeadBoss = new  List<int>();
        }

        /// <summary>
        /// Unhooks the handlers only when the garbage collector finalizes this object, so removal
        /// does not happen at any fixed point in the program.
        /// </summary>
        ~Playing()
        {
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingActionAdd, OnActionAddTrap);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingJoin, OnPlayingJoinTrap);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingActionComplete, OnActionCompleteTrap);
            _channel.Remove((int)EMsgLogic.CMDLeavePlayingRes, OnExitRes);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingFinish, OnFinishTrap);

            _channel.Remove((int)EMsgLogic.CMDPlayingReadyRes, OnPlayingReadyRes);
            _channel.Remove((int)EMsgLogic.CMDPlayingReadyTrap, OnPlayingReadyTrap);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingStart, OnPlayingStartTrap);

            _channel.Remove((int)EMsgLogic.CMDPlayingFightReportGetRes, OnPlayingFightReportGetRes); //战报
            _channel.Remove((int)EMsgLogic.CMDPlayingMemberCountTrap, OnPlayingMemberCountTrap); //人数

            _channel.Remove((int)EMsgLogic.CMDPlayingCountGetRes, OnPlayingCountGetRes); //副本状态

            _channel.Remove((int)EMsgLogic.CMDPlayingLeaveProtoRes, OnPlayingLeaveRes); //离开副本
            _channel.Remove((int)EMsgLogic.CMDPlayingBossRes, OnPlayingBossRes);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingTowerFloor, OnPlayingTowerFloorTrap);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingTowerNextFloor, OnPlayingTowerNextFloorTrap);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingAttackCityEndTime, OnPlayingAttackCityEndTimeTrap); //获取当前副本剩余时间
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingTeamReady, OnPlayingTeamReadyTrap);
            _channel.Remove((int)EMsgLogic.CMDPlayingTeamReadyRly, OnPlayingTeamReadyRly);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingGhostExpeditionToken, OnPlayingGhostExpeditionTokenTrap);
            _channel.Remove((int)EMsgLogic.CMDTrapPlayingTeamReadyError, OnPlayingTeamReadyErrorTrap);
            TeamReadyInfo.Clear();
        }

        /// <summary>
        /// Throws while no instance is selected, because _curPlaying is still null.
        /// </summary>
        public int GetCurPlaying()
        {
            return _curPlaying.id;
        }
        /// <summary>
        /// Returns the record itself, which is null before any instance is selected.
        /// </summary>
        public PlayingData GetPlayingData()
        {
            return _curPlaying;
        }

        /// <summary>
        /// The reply is handled by OnPlayingBossRes, which forwards it to the UI unchanged.
        /// </summary>
        public void PlayingBossReq(int playingID)
        {
            var msg = new PlayingBossReq();
            msg.playing_id = playingID;
            _channel.Send((int)EMsgLogic.CMDPlayingBossReq, msg);
        }

        /// <summary>
        /// The reply is handled by OnPlayingCountGetRes, which forwards it to the UI unchanged.
        /// </summary>
        public void PlayingCountGetReq(int playingID)
        {
            var msg = new PlayingCountGetReq();
            msg.playing_id = playingID;
            _channel.Send((int)EMsgLogic.CMDPlayingCountGetReq, msg);
        }

        /// <summary>
        /// 副本准备
        /// </summary>
        public void ReadyReq(int playingId)
        {
            var msg = new PlayingReadyReq();
            msg.playing_id = playingId;
            // The record is chosen before the reply arrives, so OnPlayingReadyRes can read its
            // name and category; a second ReadyReq sent before the first reply replaces it.
            _curPlaying = Wrapper.PlayingHash.GetUnit(playingId);
            _channel.Send((int)EMsgLogic.CMDPlayingReadyReq, msg);
        }

        // 准备结果
        private void OnPlayingReadyRes(MsgBody mb, int extId)
        {
            var err = (ErrorCode)mb.err_code;

            // Each error code leads to a single branch; only success resets the state left over
            // from a previous run.
            switch (err)
            {
                case ErrorCode.PRIORITY_NOT_REACHED:
                    // The text is the localized instance name followed by the localized string
                    // whose key is the enum member's name.
                    EvtDispatcher.Dispatch(PlayingUI.PlayingPriorityLowEvt, Wrapper.Language.GetStr(_curPlaying.name) + Wrapper.Language.GetStr(ErrorCode.PRIORITY_NOT_REACHED.ToString()));
                    break;
                case ErrorCode.CROSS_BATTLE_NO_PASS:
                    EvtDispatcher.Dispatch(PlayingUI.PassLeve);
                    break;
                case ErrorCode.ERR_SUCCESS:
                    var res = Extensible.GetValue<PlayingReadyRes>(mb, extId);

                    // Clearing the last add-trap push, the finish push and the member counts keeps
                    // values from an earlier run out of the new one.
                    CurActionAddTrap = null;
                    CurPlayingFinishTrap = null;
                    MemberCount.Clear();

                    // For example, start_left_secs 10 received at 12:00:00 gives a start time of
                    // 12:00:10 on the local clock.
                    _playingStartTime = System.DateTime.Now.AddSeconds(res.start_left_secs);
                    _startTime = res.start_left_secs;

                    // Tower instances skip the enter event. Any other category raises it, and a
                    // raid also raises the raid start event.
                    if (_curPlaying.category != (int)ECategory.TowerPlaying)
                    {
                        EvtDispatcher.Dispatch(PlayingUI.PlayingEnterEvt); //进入副本界面
                    }
                    if (_curPlaying.category == (int)ECategory.RaidPlaying)
                    {
                        EvtDispatcher.Dispatch(PlayingUI.PlayingRaidStartEvt); //进入副本界面 
                    }

                    break;
                default:
                    // Any other error code goes to the UI as the enter-error event, carrying the
                    // code.
                    EvtDispatcher.Dispatch(PlayingUI.PlayingEnterErrEvt, (ErrorCode)mb.err_code);
                    break;
            }
        }

        //准备人数通知
        private void OnPlayingReadyTrap(MsgBody mb, int extId)
        {
            var ntf = Extensible.GetValue<PlayingReadyTrap>(mb, extId);

            // The count is only stored, with no event; readers poll CurJoinCount.
            CurJoinCount = ntf.join_count;
        }

        private void OnPlayingJoinTrap(MsgBody mb, int extId)
        {
            var ntf = Extensible.GetValue<PlayingJoinTrap>(mb, extId);

            Debug.Log("PlayingJoinTrap");
        }

        // 副本中添加陷阱通知，这是普通的广播通知
        private void OnActionAddTrap(MsgBody mb, int extId)
        {
            // Kept as the latest add-trap push until a successful ready reply resets it to null.
            CurActionAddTrap = Extensible.GetValue<PlayingActionAddTrap>(mb, extId);

            Debug.Log("CMDPlayingActionAddTrap");
        }

        private void OnActionCompleteTrap(MsgBody mb, int extId)
        {
            var ntf = Extensible.GetValue<PlayingActionCompleteTrap>(mb, extId);

            Wrapper.PlayingActionHash.GetUnit(ntf.id);

            Debug.Log("CMDPlayingActionCompleteTrap  : " + ntf.id);
        }

        //进入副本
        private void OnJoinRes(MsgBody mb, int extId)
        {
            Debug.Log("CmdJoinPlayingRes");
        }

        // 离开副本
        private void OnExitRes(MsgBody mb, int extId)
        {
            // Clearing the flag also raises the land-choose event through InPlayingChangeFlag.
            InPlayingChangeFlag(false);

            Debug.Log("CmdLeavePlayingRes");
        }

        private void OnFinishTrap(MsgBody mb, int extId)
        {
            Debug.Log("FinishTrap");
            // The finish push is stored first, then sent to both the report and last-boss
            // listeners, and only after that is the flag cleared.
            CurPlayingFinishTrap= Extensible.GetValue<PlayingFinishTrap>(mb, extId);
            EvtDispatcher.Dispatch(PlayingUI.PlayingReport, CurPlayingFinishTrap); //显示副本报告
            EvtDispatcher.Dispatch(PlayingUI.PlayingKillLastBoss, CurPlayingFinishTrap); // 副本通关显示

            InPlayingChangeFlag(false);
        }

        /// <summary>
        /// The single place where InPlaying changes; each change also raises LandChoseEnableEvt, so
        /// land-choice listeners hear of every entry and exit.
        /// </summary>
        private void InPlayingChangeFlag(bool inPlaying)
        {
            InPlaying = inPlaying;

            EvtDispatcher.Dispatch(LandActionEvt.LandChoseEnableEvt);
        }

        //副本开始
        private void OnPlayingStartTrap(MsgBody mb, int extId)
        {
            // The start event goes out before the payload is read and before the current instance
            // is switched.
            EvtDispatcher.Dispatch(MessageID.PlayingStart);

            var ntf = Extensible.GetValue<PlayingStartTrap>(mb, extId);

            _curPlaying = Wrapper.PlayingHash.GetUnit(ntf.playing_id);
            Singleton<ChatMgr>.Instance.AddSelfMessage(ChannelType.System,Wrapper.Language.GetStr(_curPlaying.name) + "副本启动");

            // DateTime ticks are 100 ns, so seconds times 10,000,000 gives ticks. With 30 elapsed
            // seconds, the start time is set 30 seconds before now.
            _playingStartTime = new DateTime(DateTime.Now.Ticks - ntf.playing_elapsed_time * 10000000L);
            InPlayingChangeFlag(true);
            EvtDispatcher.Dispatch(LandActionEvt.LandChoseEnableEvt);

            // The event payload carries the event id as type and the instance id as val; the
            // tower-floor and team-ready handlers build the same shape.
            TypeParamVal type = new TypeParamVal();
            type.type = PlayingUI.PlayingEnterSussfulEvt;
            type.val = _curPlaying.id;

            EvtDispatcher.Dispatch(PlayingUI.PlayingEnterSussfulEvt,type);

            Debug.Log($"副本{ntf.playing_id}开始时间:{_playingStartTime}");
        }
        
        public void PlayingFightReportReq()
        {
            // Sent without a body; the reply replaces PlayingFightReport in
            // OnPlayingFightReportGetRes.
            _channel.Send((int)EMsgLogic.CMDPlayingFightReportGetReq);
            Debug.Log("CmdPlayingFightReportGetReq");
        }

        private void OnPlayingFightReportGetRes(MsgBody mb, int extId)
        {
            List<PlayingFightReport> msg = Extensible.GetValue<List<PlayingFightReport>>(mb, extId);
            // The whole list is replaced by the reply's list, which GetGroupColor later searches.
            PlayingFightReport = msg;
            Debug.Log("OnPlayingFightReportGetRes");
        }

        private void OnPlayingMemberCountTrap(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingMemberCountTrap>(mb, extId);
            // The list is replaced by the message's list rather than refilled, so a reference
            // taken earlier keeps the old counts.
            MemberCount = msg.members;
            Debug.Log("CmdPlayingMemberCountTrap");
        }

        private void OnPlayingGhostExpeditionTokenTrap(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingGhostExpeditionTokenTrap>(mb, extId);
            // Ghost expedition token pushes write MemberCount too, overwriting whatever the last
            // count push stored.
            MemberCount = msg.members;
            Debug.Log("CmdPlayingGhostExpeditionTokenTrap");
        }

        public DateTime GetStartTime()
        {
            return _playingStartTime;
        }
        public int GetTime()
        {
            return _startTime;
        }
        public DateTime GetEndTime(float remainingTime)
        {
            // The argument is added as milliseconds and also stored in _remainingTime, which
            // GetEndTime() then reads as seconds until the next siege end-time push. For example,
            // 60000 gives the start time plus one minute.
            _remainingTime = remainingTime;
            return _playingStartTime.AddMilliseconds(_remainingTime);
        }
        /// <summary>
        /// A linear search through every report group, where the first group whose fight reports
        /// contain the role wins and GroupColorNone is returned when none do. PlayingFightReport
        /// must have been filled by a reply first, since it starts null.
        /// </summary>
        public GroupColor GetGroupColor(ulong roleID)
        {
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (PlayingFightReport element in PlayingFightReport)
            {
                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (var fightReport in element.fight_reports)
                {
                    if (fightReport.id == roleID)
                    {
                        return (GroupColor)element.group_color;
                    }
                }
            }
            return GroupColor.GroupColorNone;
        }

        //副本状态
        public void OnPlayingCountGetRes(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingCountGetRes>(mb, extId);
            EvtDispatcher.Dispatch(PlayingUI.PlayingCountShowEvt, msg);
        }

        public void OnPlayingCancelNtf()
        {
            var ntf=new PlayingCancelNtf();
            // Needs _curPlaying to be set; the cancel notice carries the current instance id.
            ntf.playing_id = _curPlaying.id;
            _channel.Send((int) EMsgLogic.CMDPlayingCancelNtf,ntf);
        }

        public void OnPlayingLeaveReq()
        {
            // The team clear event is dispatched right after sending, without waiting for the
            // reply; the reply only clears the in-instance flag.
            _channel.Send((int)EMsgLogic.CMDPlayingLeaveProtoReq);

            //檫除队伍
            EvtDispatcher.Dispatch(PlayingUI.PlayingTeamClear);
        }

        //副本离开
        public void OnPlayingLeaveRes(MsgBody mb, int extId)
        {
             InPlayingChangeFlag(false);
        }

        // 副本Boss
        public void OnPlayingBossRes(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingBossRes>(mb, extId);
            // Forwards the boss reply unchanged under the PlayingBoss event type.
            EvtDispatcher.Dispatch((int)EvtType.PlayingBoss, msg);
        }


        // 领取建设度奖励
        public void GetCityGuildAwardListReq()
        {
            _channel.Send((int)EMsgLogic.CMDPlayingGetCityGuildAwardListReq);
        }

        // 领取建设度奖励
        public void GetCityGuildAwardReq()
        {
            // The claim request carries no body, and no reply handler for it is registered in this
            // class; only the list reply is stored, into GuildRevenue.
            _channel.Send((int)EMsgLogic.CMDPlayingGetCityGuildAwardReq);
        }

        //CMDPlayingGetCityGuildAwardListRes
        public void OnPlayingGetCityGuildAwardListRes(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingGetCityGuildAwardListRes>(mb, extId);
            GuildRevenue = msg.awards;
        }

        private void OnPlayingTowerFloorTrap(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingTowerFloorTrap>(mb, extId);
            // Each floor push switches the current instance to the floor's record. It then raises
            // the boss description and enter-success events with that record's id.
            _curPlaying = Wrapper.PlayingHash.GetUnit(msg.playing_id);
            EvtDispatcher.Dispatch(BossUI.bigBoss_textDesc,_curPlaying.id);
            TypeParamVal type = new TypeParamVal();
            type.type = PlayingUI.PlayingEnterSussfulEvt;
            type.val = _curPlaying.id;
            EvtDispatcher.Dispatch(PlayingUI.PlayingEnterSussfulEvt,type);
        }

        public void OnPlayingTowerNextFloorNtf()
        {
            // Sent with no body; OnPlayingTowerNextFloorTrap handles the next-floor push.
            _channel.Send((int)EMsgLogic.CMDPlayingTowerNextFloorNtf);
        }

        public void OnPlayingTowerNextFloorTrap(MsgBody mb, int extId)
        {
            TypeParamVal type = new TypeParamVal();
            type.type =PlayingUI.ContinueTower;
            // Reuses the current instance id, so a floor push or ready request must already have
            // set _curPlaying.
            type.val = _curPlaying.id;
            EvtDispatcher.Dispatch(PlayingUI.ContinueTower,type);
        }

        public void OnPlayingTeamReadyTrap(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingTeamReadyTrap>(mb, extId);
            // Switches the current instance to the one named in the push before announcing the
            // team ready check.
            _curPlaying = Wrapper.PlayingHash.GetUnit(msg.playing_id);
            TypeParamVal type = new TypeParamVal();
            type.type = PlayingUI.PlayingTeamReadyTrapEvt;
            type.val = _curPlaying.id;

            EvtDispatcher.Dispatch(PlayingUI.PlayingTeamReadyTrapEvt,type);
        }

        public void OnPlayingTeamReadyNtf(int id, int isReady, int playingId)
        {
            // The arguments map straight onto the message: team id, ready flag as an int, and
            // instance id.
            var msg = new PlayingTeamReadyNtf();
            msg.team_id = id;
            msg.is_ready = isReady;
            msg.playing_id = playingId;
            _channel.Send((int)EMsgLogic.CMDPlayingTeamReadyNtf,msg);
        }

        public void OnPlayingTeamReadyRly(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingTeamReadyRly>(mb, extId);
            // Ready roles are stored before the error check, so an error reply still replaces
            // TeamReadyInfo.
            TeamReadyInfo = msg.ready_roles;
            
            if (mb.err_code != (int)ErrorCode.ERR_SUCCESS)
            {
                EvtDispatcher.Dispatch(PlayingUI.PlayingEnterErrEvt, (ErrorCode)mb.err_code);
            }
        }

        public void OnPlayingTeamReadyErrorTrap(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingTeamReadyErrorTrap>(mb, extId);
            // The role's name comes from the social cache by role id, and the message text is
            // built only when the push carries an error code.
            SocialInfo roleInfo = SocialInfoHash.Get((ulong) msg.role_id);
            if (mb.err_code != (int)ErrorCode.ERR_SUCCESS)
            {
                var str = roleInfo.name+ Wrapper.Language.GetStr(((ErrorCode)mb.err_code).ToString());
                EvtDispatcher.Dispatch(PlayingUI.PlayingTeamReadyErrorTrap, str);
            }
        }

        public void OnPlayingEnterGhostCityTarp(MsgBody mb,int extId)
        {
            // Reads nothing from the message; it raises the pass-level event with a fixed value.
            TypeParamVal type = new TypeParamVal();
            type.type = PlayingUI.PassLeve;
            type.val = 21001;
            EvtDispatcher.Dispatch(PlayingUI.PassLeve,type);
        }

        public void OnPlayingGoGhoatNtf()
        {
            _channel.Send((int)EMsgLogic.CMDPlayingGhostJustHaveFunTrap);
        }

        public void OnPlayingAttackCityEndTimeTrap(MsgBody mb, int extId)
        {
            var msg = Extensible.GetValue<PlayingAttackCityEndTimeTrap>(mb, extId);
            // end_time is kept as seconds remaining; GetEndTime() adds it in seconds to the
            // current time.
            _remainingTime = (float)msg.end_time;
        }
        // 攻城副本的倒计时
        public DateTime GetEndTime() {
            // Each call adds the stored seconds to the current time, so the result moves forward
            // with the clock until a new push changes the value. For example, 90 read at 12:00:00
            // gives 12:01:30.
            return DateTime.Now.AddSeconds(_remainingTime);
        }


        // 自动挑战boss异步通知
        public void OnPlayingDeadBossTrap(MsgBody mb, int extId) {
            var msg = Extensible.GetValue<PlayingDeadBossTrap>(mb, extId);
            // The list is cleared and refilled in place so it keeps its identity, and the event
            // passes that same list.
            AutoPlayingDeadBoss.Clear();
            AutoPlayingDeadBoss.AddRange(msg.boss_ids);
            EvtDispatcher.Dispatch(PlayingUI.AutoSwitchToNextBoss,AutoPlayingDeadBoss);
        }
    }
}
