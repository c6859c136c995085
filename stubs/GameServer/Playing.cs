// Stand-in for the game server: dungeons (ready, team ready, start, finish, leave, tower floors, tries, boss list,
// fight reports, the free-for-all's member counts, guild city revenue) and the daily goals' activeness and its
// awards.
using System;
using System.Collections.Generic;
using System.IO;
using Herm;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using ProtoBuf;
using ProtoBuf.Meta;

namespace GameServer
{
    /// <summary>
    /// A role's run of a playing: where it came from, whether the start trap went out, the kills it made and
    /// whether its target is down.
    /// </summary>
    internal class RolePlaying
    {
        public PlayingData Row;
        public int FromScene;
        public Vec3 FromPos;
        public bool Started;
        // The timer of the run's start, or of its close after its finish.
        public System.Threading.Timer Start;
        public bool Cleared;
        public int Kills;
    }

    public partial class Server
    {
        // Seconds from the ready answer to the run's start (the server's own rule): the client builds its HUD in
        // the scene in the meantime.
        private const int PlayingStartSecs = 2;
        // Seconds a free-for-all playing (Danluandou) gathers its players where they stand before it takes them in
        // (the server's own rule).
        private const int PlayingGatherSecs = 10;

        private static readonly Lazy<List<PlayingData>> _playingRows = new Lazy<List<PlayingData>>(() => ServerData.Read<PlayingData>("PlayingHash"));
        private static readonly Lazy<List<PlayingMapData>> _playingMapRows = new Lazy<List<PlayingMapData>>(() => ServerData.Read<PlayingMapData>("PlayingMapHash"));
        private static readonly Lazy<List<PlayingTriesLimitData>> _triesRows = new Lazy<List<PlayingTriesLimitData>>(() => ServerData.Read<PlayingTriesLimitData>("PlayingTriesLimit"));
        private static readonly Lazy<List<QuestActiveAwardData>> _activeAwardRows = new Lazy<List<QuestActiveAwardData>>(() => ServerData.Read<QuestActiveAwardData>("QuestActiveAward"));

        // The run each role is in, by role id.
        private readonly Dictionary<ulong, RolePlaying> _inPlaying = new Dictionary<ulong, RolePlaying>();
        // Tries used, by role, tries-limit row and period (the day, or the week's first day).
        private readonly Dictionary<(ulong, int, DateTime), int> _triesUsed = new Dictionary<(ulong, int, DateTime), int>();
        // The team-ready rounds by team id: the playing and each member's answer (1 ready, 2 refused).
        private readonly Dictionary<int, (PlayingData, Dictionary<ulong, int>)> _readyRounds = new Dictionary<int, (PlayingData, Dictionary<ulong, int>)>();
        // The roles' activeness (the daily goals they did) and the activeness awards they took.
        private readonly Dictionary<ulong, int> _activeness = new Dictionary<ulong, int>();
        private readonly Dictionary<ulong, List<uint>> _activeAwards = new Dictionary<ulong, List<uint>>();

        // The daily goals (active quests) a role may take, already accepted: they count from the start.
        private List<PendingQuestInfo> ActiveQuests(Role role)
        {
            List<PendingQuestInfo> quests = new List<PendingQuestInfo>();
            foreach (QuestData quest in _data.Quests.Values)
            {
                if (quest.type == (int)QuestType.ActiveQuest && CanAccept(role, quest))
                {
                    PendingQuestInfo info = PendingQuest(quest);
                    info.cur_state = (int)QuestState.QST_PENDING;
                    quests.Add(info);
                }
            }
            return quests;
        }

        private int Activeness(Role role)
        {
            int active;
            return _activeness.TryGetValue(role.Id, out active) ? active : 0;
        }

        private List<uint> ActiveAwards(Role role)
        {
            List<uint> awards;
            if (!_activeAwards.TryGetValue(role.Id, out awards))
            {
                awards = new List<uint>();
                _activeAwards[role.Id] = awards;
            }
            return awards;
        }

        // A daily goal done: its activeness (the quest row's exp) is added to the role's (QuestActiveCountTrap).
        private void ActiveQuestDone(Session session, QuestData quest)
        {
            if (quest.type != (int)QuestType.ActiveQuest)
            {
                return;
            }
            _activeness[session.Role.Id] = Activeness(session.Role) + quest.exp;
            Send(session, MsgNo.QuestActiveCountTrap, new QuestActiveCountTrap { active_count = Activeness(session.Role) });
        }

        // Quest_ActiveAward_Get_Req -> the award's items into the bag, then Res with the awards taken; an unknown
        // award or one whose activeness is not reached is refused (OpenBox_Id_Invalid), one taken before too
        // (OpenBox_HaveGot).
        private void OnQuestActiveAwardGetReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            int id = mb.GetValue<QuestActiveAwardGetReq>(MsgNo.QuestActiveAwardGetReq).award_id;
            QuestActiveAwardData row = _activeAwardRows.Value.Find(r => r.id == id);
            int err = 0;
            if (row == null || Activeness(role) < row.id)
            {
                err = (int)ErrorCode.OpenBox_Id_Invalid;
            }
            else if (ActiveAwards(role).Contains((uint)row.id))
            {
                err = (int)ErrorCode.OpenBox_HaveGot;
            }
            else
            {
                ActiveAwards(role).Add((uint)row.id);
                foreach (int item in row.items)
                {
                    GiveItem(session, role, item, 1, false);
                }
            }
            QuestActiveAwardGetRes res = new QuestActiveAwardGetRes();
            res.award_ids.AddRange(ActiveAwards(role));
            Send(session, MsgNo.QuestActiveAwardGetRes, res, 0, err);
        }

        // The tries-limit row of the playing (its Total entry condition), or null.
        private static PlayingTriesLimitData TriesLimit(PlayingData row)
        {
            TypeParamVal total = row.enter_conds.Find(c => c.type == (int)GenralType.Total);
            return total == null ? null : _triesRows.Value.Find(t => t.id == total.param);
        }

        // The tries of the playing the role has left today (daily) and this week (weekly).
        private int TriesLeft(Role role, PlayingData row, bool weekly)
        {
            PlayingTriesLimitData limit = TriesLimit(row);
            if (limit == null)
            {
                return 0;
            }
            int used;
            _triesUsed.TryGetValue((role.Id, limit.id, Period(weekly)), out used);
            return (weekly ? limit.weekly_count : limit.daily_count) - used;
        }

        private static DateTime Period(bool weekly)
        {
            return weekly ? DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek) : DateTime.Today;
        }

        // Why the role may not enter the playing (0 if it may): its level outside the playing's levels
        // (PRIORITY_NOT_REACHED), no tries left (PLAYING_TRIES_USED_UP), a team above the member count.
        private int EnterError(Role role, PlayingData row)
        {
            PlayingTriesLimitData limit = TriesLimit(row);
            ServerTeam team;
            _teamOf.TryGetValue(role.Id, out team);
            foreach (TypeParamVal cond in row.enter_conds)
            {
                if ((cond.type == (int)GenralType.MinLevel && role.Info.level < cond.val) ||
                    (cond.type == (int)GenralType.MaxLevel && role.Info.level > cond.val))
                {
                    return (int)ErrorCode.PRIORITY_NOT_REACHED;
                }
                if (cond.type == (int)GenralType.MemberMaxCount && team != null && team.Members.Count > cond.val)
                {
                    return (int)ErrorCode.TeamMemberFull;
                }
            }
            if (limit != null && ((limit.daily_count > 0 && TriesLeft(role, row, false) <= 0) || (limit.weekly_count > 0 && TriesLeft(role, row, true) <= 0)))
            {
                return (int)ErrorCode.PLAYING_TRIES_USED_UP;
            }
            return 0;
        }

        // PlayingReadyReq -> a team's captain starts the team's ready round (PlayingTeamReadyTrap to every member), in
        // which the captain is ready; any other role enters at once. A role that may not enter is answered with the
        // error.
        private void OnPlayingReadyReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            int id = mb.GetValue<PlayingReadyReq>(MsgNo.PlayingReadyReq).playing_id;
            PlayingData row = _playingRows.Value.Find(p => p.id == id);
            if (role == null || row == null || _inPlaying.ContainsKey(role.Id))
            {
                return;
            }
            int err = EnterError(role, row);
            ServerTeam team;
            if (err != 0)
            {
                Send(session, MsgNo.PlayingReadyRes, new PlayingReadyRes(), 0, err);
            }
            else if (_teamOf.TryGetValue(role.Id, out team) && team.Info.captain_id == role.Id)
            {
                _readyRounds[team.Info.id] = (row, new Dictionary<ulong, int>());
                SendToTeam(team, MsgNo.PlayingTeamReadyTrap, new PlayingTeamReadyTrap { playing_id = row.id });
                TeamReadyAnswer(role, 1);
            }
            else
            {
                Enter(session, row);
            }
        }

        // PlayingTeamReadyNtf -> every member is told each member's answer so far (PlayingTeamReadyRly: 0 for none yet,
        // 1 ready, 2 refused); a refusal ends the round (PlayingTeamReadyErrorTrap naming who refused), and once every
        // member is ready the team enters.
        private void OnPlayingTeamReadyNtf(Session session, MsgBody mb)
        {
            PlayingTeamReadyNtf ntf = mb.GetValue<PlayingTeamReadyNtf>(MsgNo.PlayingTeamReadyNtf);
            if (session.Role != null)
            {
                TeamReadyAnswer(session.Role, ntf.is_ready);
            }
        }

        private void TeamReadyAnswer(Role role, int isReady)
        {
            ServerTeam team;
            (PlayingData, Dictionary<ulong, int>) round;
            if (!_teamOf.TryGetValue(role.Id, out team) || !_readyRounds.TryGetValue(team.Info.id, out round))
            {
                return;
            }
            round.Item2[role.Id] = isReady;
            PlayingTeamReadyRly rly = new PlayingTeamReadyRly();
            foreach (ulong member in team.Members)
            {
                int answer;
                round.Item2.TryGetValue(member, out answer);
                rly.ready_roles.Add(new TeamReadyInfo { role_id = (long)member, is_ready = answer });
            }
            SendToTeam(team, MsgNo.PlayingTeamReadyRly, rly);
            bool allReady = team.Members.TrueForAll(m => round.Item2.ContainsKey(m) && round.Item2[m] == 1);
            if (isReady != 1 || allReady)
            {
                _readyRounds.Remove(team.Info.id);
            }
            foreach (ulong member in team.Members)
            {
                Session other = SessionOf(member);
                if (other != null && isReady != 1)
                {
                    Send(other, MsgNo.PlayingTeamReadyErrorTrap, new PlayingTeamReadyErrorTrap { role_id = (long)role.Id }, 0, (int)ErrorCode.PLAYING_TEAM_NOT_READY);
                }
                else if (other != null && allReady)
                {
                    Enter(other, round.Item1);
                }
            }
        }

        // The role enters the playing: PlayingReadyRes, then it goes to the playing's scene (ToPlayingScene). A
        // free-for-all playing first gathers its players for PlayingGatherSecs where they stand, each waiting one told
        // how many wait (PlayingReadyTrap, before the answer, whose screen shows the count).
        private void Enter(Session session, PlayingData row)
        {
            Role role = session.Role;
            RolePlaying run = new RolePlaying { Row = row, FromScene = role.SceneId, FromPos = role.Pos };
            _inPlaying[role.Id] = run;
            bool gathers = row.category == (int)Lannono.DataMgr.PlayingCategory.Danluandou;
            if (!gathers)
            {
                Send(session, MsgNo.PlayingReadyRes, new PlayingReadyRes { start_left_secs = PlayingStartSecs });
                ToPlayingScene(session, row);
                return;
            }
            List<ulong> waiting = new List<ulong>();
            foreach (KeyValuePair<ulong, RolePlaying> other in _inPlaying)
            {
                if (other.Value.Row.id == row.id && !other.Value.Started)
                {
                    waiting.Add(other.Key);
                }
            }
            foreach (ulong id in waiting)
            {
                Session other = SessionOf(id);
                if (other != null)
                {
                    Send(other, MsgNo.PlayingReadyTrap, new PlayingReadyTrap { join_count = waiting.Count });
                }
            }
            Send(session, MsgNo.PlayingReadyRes, new PlayingReadyRes { start_left_secs = PlayingGatherSecs + PlayingStartSecs });
            run.Start = new System.Threading.Timer(_ =>
            {
                lock (_lock)
                {
                    RolePlaying now;
                    if (_inPlaying.TryGetValue(role.Id, out now) && now == run)
                    {
                        run.Start = null;
                        ToPlayingScene(session, row);
                        SendArenaCount(row);
                    }
                }
            }, null, PlayingGatherSecs * 1000, System.Threading.Timeout.Infinite);
        }

        // The free-for-all's member counts, which its screen shows (PlayingMemberCountTrap), to each role in it: the
        // roles taken in (type 5) and those still gathering for it (type 6).
        private void SendArenaCount(PlayingData row)
        {
            List<Session> taken = new List<Session>();
            int gathering = 0;
            foreach (KeyValuePair<ulong, RolePlaying> run in _inPlaying)
            {
                Session other = SessionOf(run.Key);
                if (other == null || run.Value.Row.id != row.id)
                {
                    continue;
                }
                if (other.Role.SceneId == row.scene_id)
                {
                    taken.Add(other);
                }
                else
                {
                    gathering++;
                }
            }
            PlayingMemberCountTrap count = new PlayingMemberCountTrap();
            count.members.Add(new TypeVal { type = 5, val = taken.Count });
            count.members.Add(new TypeVal { type = 6, val = gathering });
            foreach (Session other in taken)
            {
                Send(other, MsgNo.PlayingMemberCountTrap, count);
            }
        }

        // The role goes to the playing's scene at the map point of the playing's first map row, or at the scene's
        // first map point where that row leads straight to a monster (the auto run's kill node), where the playing's
        // target stands (StandTarget); the start trap follows once the scene is loaded (PlayingEntered).
        private void ToPlayingScene(Session session, PlayingData row)
        {
            Role role = session.Role;
            StandTarget(row);
            PlayingMapData map = _playingMapRows.Value.Find(m => m.id == row.id && m.from_scene == 0);
            SceneData scene = _data.Scenes.Find(s => s.id == row.scene_id);
            List<LayoutData> points = _data.Layouts.FindAll(l => l.id == scene.layout_id && l.entity_type == (int)SpaceEntityType.SpaceEntityType_Map_Point);
            LayoutData point = points.Find(l => map != null && l.entity_val == map.to_scene) ?? (points.Count > 0 ? points[0] : null);
            MoveRole(session, scene.id, point == null ? role.Pos : new Vec3 { x = point.x, y = point.y, z = point.z });
        }

        // The playing's target stands in its scene: one that a run's clearing kill left down is brought back at its
        // layout place. The units brought back (none if it stood).
        private List<WorldUnit> StandTarget(PlayingData row)
        {
            List<WorldUnit> units = WorldUnits(row.scene_id);
            SceneData scene = _data.Scenes.Find(s => s.id == row.scene_id);
            LayoutData place = _data.Layouts.Find(l => l.id == scene.layout_id && l.entity_type == (int)SpaceEntityType.Monster && l.entity_val == row.target_id);
            List<WorldUnit> back = new List<WorldUnit>();
            if (place != null && !units.Exists(u => u.Info.classes == row.target_id))
            {
                back.Add(Spawn(units, SpaceEntityType.Monster, row.target_id, new Vec3 { x = place.x, y = place.y, z = place.z }));
            }
            return back;
        }

        // The scene is loaded: a run waiting in this scene starts PlayingStartSecs later (PlayingStartTrap), if the
        // role is still in it. A started run whose role has gone to another scene (a playing with no screen to leave
        // it, walked out of after its finish) is left.
        private void PlayingEntered(Session session)
        {
            RolePlaying run;
            if (_inPlaying.TryGetValue(session.Role.Id, out run) && run.Started && session.Role.SceneId != run.Row.scene_id)
            {
                _inPlaying.Remove(session.Role.Id);
            }
            else if (_inPlaying.TryGetValue(session.Role.Id, out run) && !run.Started && run.Start == null && session.Role.SceneId == run.Row.scene_id)
            {
                run.Start = new System.Threading.Timer(_ =>
                {
                    lock (_lock)
                    {
                        RolePlaying now;
                        if (_inPlaying.TryGetValue(session.Role.Id, out now) && now == run)
                        {
                            run.Started = true;
                            Send(session, MsgNo.PlayingStartTrap, new PlayingStartTrap { playing_id = run.Row.id, playing_elapsed_time = 0 });
                        }
                    }
                }, null, PlayingStartSecs * 1000, System.Threading.Timeout.Infinite);
            }
        }

        // A monster the role killed: in a started run, killing the playing's target clears it. A tower floor with a
        // floor after it opens the way on (PlayingTowerNextFloorTrap); any other run finishes: the shown items into
        // the bag, a try used, PlayingFinishTrap with the rewards, and the run counts for quests (PlayingLeave). A
        // cleared survival arena (Danluandou) run adds one to the role's match score (RoleInfoTrap), which the
        // survival shop and the opening-server survival competition read. Whether the kill cleared the run.
        private bool PlayingKill(Session session, int monsterId)
        {
            Role role = session.Role;
            RolePlaying run;
            if (!_inPlaying.TryGetValue(role.Id, out run) || !run.Started || run.Cleared)
            {
                return false;
            }
            run.Kills++;
            if (monsterId != run.Row.target_id)
            {
                return false;
            }
            run.Cleared = true;
            if (NextFloor(run.Row) != null)
            {
                Send(session, MsgNo.PlayingTowerNextFloorTrap, null);
                return true;
            }
            PlayingFinishTrap finish = new PlayingFinishTrap();
            foreach (TypeParamVal item in run.Row.show_items)
            {
                GiveItem(session, role, item.type, item.val, false);
                finish.rewards.Add(new TypeParamVal { type = (int)GenralType.Item, param = item.type, val = item.val });
            }
            PlayingTriesLimitData limit = TriesLimit(run.Row);
            if (limit != null)
            {
                var key = (role.Id, limit.id, Period(limit.daily_count <= 0));
                int used;
                _triesUsed.TryGetValue(key, out used);
                _triesUsed[key] = used + 1;
            }
            Send(session, MsgNo.PlayingFinishTrap, finish);
            if (run.Row.category == (int)Lannono.DataMgr.PlayingCategory.Danluandou)
            {
                role.Info.match_exp++;
                SendMoney(session, role);
            }
            QuestEvent(session, (int)EvtType.PlayingLeave, run.Row.id, 1);
            // A free-for-all or ghost town run's screen, with its leave button, goes on its finish: the server closes
            // the run WaitForPlayingFinishTime seconds later (the scene change clears the clearing's layout) and takes
            // the role back where it came from (LeavePlayingRes), if it is still in it.
            if (run.Row.category == (int)Lannono.DataMgr.PlayingCategory.Danluandou || run.Row.category == (int)Lannono.DataMgr.PlayingCategory.GhostTown)
            {
                run.Start = new System.Threading.Timer(_ =>
                {
                    lock (_lock)
                    {
                        RolePlaying now;
                        if (_inPlaying.TryGetValue(role.Id, out now) && now == run)
                        {
                            _inPlaying.Remove(role.Id);
                            Send(session, MsgNo.LeavePlayingRes, null);
                            MoveRole(session, run.FromScene, run.FromPos);
                        }
                    }
                }, null, _misc.Value["WaitForPlayingFinishTime"] * 1000, System.Threading.Timeout.Infinite);
            }
            return true;
        }

        // The tower floor after the playing (the next id of the same category), or null.
        private static PlayingData NextFloor(PlayingData row)
        {
            return row.category != (int)Lannono.DataMgr.PlayingCategory.SkyTower ? null : _playingRows.Value.Find(p => p.id == row.id + 1 && p.category == row.category);
        }

        // PlayingTowerNextFloorNtf -> a cleared floor's run goes on to the next floor (PlayingTowerFloorTrap), whose target
        // stands (StandTarget, shown to the role).
        private void OnPlayingTowerNextFloorNtf(Session session, MsgBody mb)
        {
            RolePlaying run;
            if (session.Role == null || !_inPlaying.TryGetValue(session.Role.Id, out run) || !run.Cleared || NextFloor(run.Row) == null)
            {
                return;
            }
            run.Row = NextFloor(run.Row);
            run.Cleared = false;
            Show(session, StandTarget(run.Row));
            Send(session, MsgNo.PlayingTowerFloorTrap, new PlayingTowerFloorTrap { playing_id = run.Row.id });
        }

        // PlayingLeaveProtoReq -> PlayingLeaveProtoRes and the role goes back where it came from.
        private void OnPlayingLeaveProtoReq(Session session, MsgBody mb)
        {
            RolePlaying run;
            if (session.Role == null || !_inPlaying.TryGetValue(session.Role.Id, out run))
            {
                return;
            }
            _inPlaying.Remove(session.Role.Id);
            Send(session, MsgNo.PlayingLeaveProtoRes, null);
            MoveRole(session, run.FromScene, run.FromPos);
        }

        // PlayingCancelNtf: a role waiting in its team's ready round withdraws (as a refusal); one whose run has
        // not started yet leaves it.
        private void OnPlayingCancelNtf(Session session, MsgBody mb)
        {
            RolePlaying run;
            if (session.Role == null)
            {
                return;
            }
            TeamReadyAnswer(session.Role, 2);
            if (_inPlaying.TryGetValue(session.Role.Id, out run) && !run.Started)
            {
                OnPlayingLeaveProtoReq(session, mb);
            }
        }

        // PlayingCountGetReq -> the tries of the playing the role has left today and this week.
        private void OnPlayingCountGetReq(Session session, MsgBody mb)
        {
            int id = mb.GetValue<PlayingCountGetReq>(MsgNo.PlayingCountGetReq).playing_id;
            PlayingData row = _playingRows.Value.Find(p => p.id == id);
            PlayingCountGetRes res = new PlayingCountGetRes();
            res.playing_id = id;
            if (session.Role != null && row != null)
            {
                res.playing_daily_count = TriesLeft(session.Role, row, false);
                res.playing_weekly_count = TriesLeft(session.Role, row, true);
            }
            Send(session, MsgNo.PlayingCountGetRes, res);
        }

        // PlayingGetCityGuildAwardListReq -> the revenue of the cities the role's guild holds. A city is held by the
        // guild that won its siege (a GongChengZhan playing); the data has none, so no guild holds a city and the list
        // is empty.
        private void OnPlayingGetCityGuildAwardListReq(Session session, MsgBody mb)
        {
            Send(session, MsgNo.PlayingGetCityGuildAwardListRes, new PlayingGetCityGuildAwardListRes());
        }

        // PlayingGetCityGuildAwardReq -> with no city revenue to take, the claim is refused (ERR_SYSTEM).
        private void OnPlayingGetCityGuildAwardReq(Session session, MsgBody mb)
        {
            Send(session, MsgNo.PlayingGetCityGuildAwardRes, null, 0, (int)ErrorCode.ERR_SYSTEM);
        }

        // PlayingBossReq -> the boss of the playing and the milliseconds until it is back: 0, since a run finds its
        // target standing (StandTarget).
        private void OnPlayingBossReq(Session session, MsgBody mb)
        {
            int id = mb.GetValue<PlayingBossReq>(MsgNo.PlayingBossReq).playing_id;
            if (_playingRows.Value.Exists(p => p.id == id))
            {
                Send(session, MsgNo.PlayingBossRes, new PlayingBossRes { id = id, expiry = 0 });
            }
        }

        // PlayingFightReportGetReq -> the kills of the role's run, as its group's report (none outside a run). The
        // answer is a list of reports: each one is its own occurrence of the message's field, as a list is read.
        private void OnPlayingFightReportGetReq(Session session, MsgBody mb)
        {
            RolePlaying run;
            MsgBody res = new MsgBody();
            res.msg_id = MsgNo.PlayingFightReportGetRes;
            if (session.Role != null && _inPlaying.TryGetValue(session.Role.Id, out run))
            {
                PlayingFightReport report = new PlayingFightReport();
                report.fight_reports.Add(new IdCount { id = session.Role.Id, count = run.Kills });
                Extensible.AppendValue(RuntimeTypeModel.Default, res, res.msg_id, DataFormat.Default, report);
            }
            MemoryStream body = new MemoryStream();
            Serializer.Serialize(body, res);
            session.Send(body.ToArray());
        }
    }
}
