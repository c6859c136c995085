// Stand-in for the game server: guilds (list, create, join, info, notice, members, leave), teams (create, config, leave, apply, approve, invite, kick, captain, nearby, recruit) and the roles' social info.
using System;
using System.Collections.Generic;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace GameServer
{
    /// <summary>
    /// A guild: its info as the client shows it, its members, and the roles waiting for approval.
    /// </summary>
    internal class ServerGuild
    {
        public GuildInfo Info;
        public List<GuildMemberInfo> Members = new List<GuildMemberInfo>();
        public List<ulong> Enrolls = new List<ulong>();
    }

    /// <summary>
    /// A team: its info as the client shows it, its members (in joining order) and the roles waiting for approval.
    /// </summary>
    internal class ServerTeam
    {
        public TeamInfo Info;
        public TeamConfig Config;
        public List<ulong> Members = new List<ulong>();
        public List<ulong> Applies = new List<ulong>();
    }

    public partial class Server
    {
        // Answer to GuildGetReq for a role in no guild (CSErr.ErrAlreadyInGuild).
        private const int NoGuild = (int)CSErr.ErrAlreadyInGuild;

        private readonly List<ServerGuild> _guilds = new List<ServerGuild>();
        private readonly Dictionary<ulong, ServerGuild> _guildOf = new Dictionary<ulong, ServerGuild>();
        private ulong _nextGuildId = 1;
        private readonly List<ServerTeam> _teams = new List<ServerTeam>();
        private readonly Dictionary<ulong, ServerTeam> _teamOf = new Dictionary<ulong, ServerTeam>();
        private int _nextTeamId = 1;
        private static readonly Lazy<List<GuildData>> _guildRows = new Lazy<List<GuildData>>(() => ServerData.Read<GuildData>("GuildHash"));
        // Per role: its guild contribution, guild quest and guild awards taken.
        private readonly Dictionary<ulong, RoleInfoAlways> _always = new Dictionary<ulong, RoleInfoAlways>();

        // The connection that plays the role, or null while it is offline.
        private Session SessionOf(ulong roleId)
        {
            return _sessions.Find(s => s.Role != null && s.Role.Id == roleId);
        }

        private RoleInfoAlways AlwaysOf(Role role)
        {
            RoleInfoAlways always;
            if (!_always.TryGetValue(role.Id, out always))
            {
                always = new RoleInfoAlways();
                // The first guild quest to do, and no guild chest opened.
                always.quest_id = _guildQuestRows.Value[0].id;
                always.awards.AddRange(new bool[_misc.Value["guild_quest_award_count"]]);
                _always.Add(role.Id, always);
            }
            return always;
        }

        // SocialInfoGetReq -> SocialInfoGetRes: name, class, level, fight value, guild and online state of each known role.
        private void OnSocialInfoGetReq(Session session, MsgBody mb)
        {
            Send(session, MsgNo.SocialInfoGetRes, SocialInfos(mb.GetValue<SocialInfoGetReq>(MsgNo.SocialInfoGetReq).role_ids));
        }

        private SocialInfoGetRes SocialInfos(List<ulong> roleIds)
        {
            SocialInfoGetRes res = new SocialInfoGetRes();
            foreach (ulong id in roleIds)
            {
                Role role;
                if (!_roles.TryGetValue(id, out role))
                {
                    continue;
                }
                ServerGuild guild;
                SocialInfo info = new SocialInfo();
                info.id = id;
                info.name = role.Info.name;
                info.career = role.Info.classes;
                info.gender = role.Info.gender;
                info.hair = role.Info.hair;
                info.level = role.Info.level;
                info.fight_value = role.Attr.fight_power;
                info.guild_name = _guildOf.TryGetValue(id, out guild) ? guild.Info.name : "";
                info.online = SessionOf(id) != null;
                res.social_infos.Add(info);
            }
            return res;
        }

        // GuildGetReq -> GuildGetRes: the role's guild and its own member row; NoGuild when it has none.
        private void OnGuildGetReq(Session session, MsgBody mb)
        {
            ServerGuild guild;
            if (session.Role == null || !_guildOf.TryGetValue(session.Role.Id, out guild))
            {
                Send(session, MsgNo.GuildGetRes, null, 0, NoGuild);
                return;
            }
            GuildGetRes res = new GuildGetRes();
            res.guild_info = guild.Info;
            res.self_member_info = guild.Members.Find(m => m.id == session.Role.Id);
            res.member_count = guild.Members.Count;
            // The level-up and the research under way: which (building, skill index) and the seconds left.
            GuildWork build, research;
            _builds.TryGetValue(guild, out build);
            _researches.TryGetValue(guild, out research);
            res.build_timer = new TypeVal { type = build == null ? 0 : build.Idx, val = SecondsLeft(build) };
            res.skill_timer = new TypeVal { type = research == null ? 0 : research.Idx, val = SecondsLeft(research) };
            Send(session, MsgNo.GuildGetRes, res);
        }

        // RankFetchReq -> RankFetchRes: count guilds from beg_pos, by level, then by members; the roles' ranks as Social ranks them.
        private void OnRankFetchReq(Session session, MsgBody mb)
        {
            RankFetchReq req = mb.GetValue<RankFetchReq>(MsgNo.RankFetchReq);
            RankFetchRes res = new RankFetchRes();
            res.type = req.type;
            if (req.type == RankType.Guild)
            {
                List<ServerGuild> ranked = new List<ServerGuild>(_guilds);
                ranked.Sort((a, b) => a.Info.level != b.Info.level ? b.Info.level - a.Info.level : b.Members.Count - a.Members.Count);
                for (int i = (int)req.beg_pos; i < ranked.Count && i < req.beg_pos + req.count; i++)
                {
                    res.rank_items.Add(new RankItem { id = ranked[i].Info.id, rank = i + 1, value = ranked[i].Info.level });
                }
            }
            else
            {
                res.rank_items.AddRange(RoleRank(req.type, req.beg_pos, req.count));
            }
            Send(session, MsgNo.RankFetchRes, res);
        }

        // GuildListGetReq -> GuildListGetRes: the asked guilds that exist, in the order asked.
        private void OnGuildListGetReq(Session session, MsgBody mb)
        {
            GuildListGetRes res = new GuildListGetRes();
            foreach (ulong id in mb.GetValue<GuildListGetReq>(MsgNo.GuildListGetReq).guild_ids)
            {
                ServerGuild guild = _guilds.Find(g => g.Info.id == id);
                if (guild != null)
                {
                    res.guild_ex_infos.Add(new GuildExInfo { guild_info = guild.Info, member_count = guild.Members.Count });
                }
            }
            Send(session, MsgNo.GuildListGetRes, res);
        }

        // GuildCreateReq -> GuildCreateRes: a level-1 guild led by the role; refused (GuildNameExist) when the
        // name is held by another guild.
        private void OnGuildCreateReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null || _guildOf.ContainsKey(role.Id))
            {
                return;
            }
            string name = mb.GetValue<GuildCreateReq>(MsgNo.GuildCreateReq).guild_name;
            if (_guilds.Exists(g => g.Info.name == name))
            {
                Send(session, MsgNo.GuildCreateRes, null, 0, (int)ErrorCode.GuildNameExist);
                return;
            }
            // The creation's requirement (the create panel shows it): guildLevelLimit and createGuildConsume coupons, paid.
            if (role.Info.level < _misc.Value["guildLevelLimit"])
            {
                Send(session, MsgNo.GuildCreateRes, null, 0, (int)ErrorCode.GuildLevelLimit);
                return;
            }
            if (MoneyOf(role, (int)MoneyType.MtCoupon) < _misc.Value["createGuildConsume"])
            {
                Send(session, MsgNo.GuildCreateRes, null, 0, (int)ErrorCode.MoneyUnenough);
                return;
            }
            AddMoney(role, (int)MoneyType.MtCoupon, -_misc.Value["createGuildConsume"]);
            SendMoney(session, role);
            ServerGuild guild = new ServerGuild();
            // A new guild takes whoever applies until an officer turns that off.
            guild.Info = new GuildInfo { id = _nextGuildId++, name = name, chair_man = role.Info.name, level = 1, auto_agree = true };
            // One level per building (the hall first) and per guild skill, all at the start.
            guild.Info.build_levels.AddRange(new[] { 1, 1, 1, 1 });
            guild.Info.skill_levels.AddRange(new[] { 0, 0, 0, 0 });
            guild.Info.build_timer = new GuildTimer();
            guild.Info.skill_timer = new GuildTimer();
            _guilds.Add(guild);
            Join(guild, role, GuildOfficial.Chairman);
            Send(session, MsgNo.GuildCreateRes, new GuildCreateRes());
        }

        // GuildEnrollReq -> GuildEnrollRes: a guild that agrees by itself takes the role at once; another
        // keeps the application and tells its online members (GuildEnrollTrap).
        private void OnGuildEnrollReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            ulong id = mb.GetValue<GuildEnrollReq>(MsgNo.GuildEnrollReq).guild_id;
            ServerGuild guild = _guilds.Find(g => g.Info.id == id);
            if (role == null || guild == null || _guildOf.ContainsKey(role.Id))
            {
                return;
            }
            if (guild.Info.auto_agree && guild.Members.Count < GuildRow(guild).num)
            {
                Join(guild, role, GuildOfficial.Member);
            }
            else if (!guild.Enrolls.Contains(role.Id))
            {
                guild.Enrolls.Add(role.Id);
                foreach (GuildMemberInfo member in guild.Members)
                {
                    Session other = SessionOf(member.id);
                    if (other != null)
                    {
                        Send(other, MsgNo.GuildEnrollTrap, null);
                    }
                }
            }
            Send(session, MsgNo.GuildEnrollRes, new GuildEnrollRes { guild_id = id, auto_agree = guild.Info.auto_agree });
        }

        // GuildMemberGetReq -> GuildMemberGetRes: the members of the role's guild and which are online.
        private void OnGuildMemberGetReq(Session session, MsgBody mb)
        {
            ServerGuild guild;
            if (session.Role == null || !_guildOf.TryGetValue(session.Role.Id, out guild))
            {
                return;
            }
            GuildMemberGetRes res = new GuildMemberGetRes();
            res.guild_member_infos.AddRange(guild.Members);
            res.member_count = guild.Members.Count;
            foreach (GuildMemberInfo member in guild.Members)
            {
                if (SessionOf(member.id) != null)
                {
                    res.online_member_ids.Add(member.id);
                }
            }
            res.online_member_count = res.online_member_ids.Count;
            Send(session, MsgNo.GuildMemberGetRes, res);
        }

        // GuildNoticePublishNtf: the chairman's notice becomes the guild's; every online member gets the new info.
        private void OnGuildNoticePublishNtf(Session session, MsgBody mb)
        {
            ServerGuild guild = OfficerGuild(session, GuildOfficial.Chairman);
            if (guild == null)
            {
                return;
            }
            guild.Info.notice = mb.GetValue<GuildNoticePublishNtf>(MsgNo.GuildNoticePublishNtf).notice;
            foreach (GuildMemberInfo member in guild.Members)
            {
                Session other = SessionOf(member.id);
                if (other != null)
                {
                    Send(other, MsgNo.GuildInfoTrap, new GuildInfoTrap { guild_info = guild.Info });
                }
            }
        }

        // GuildLeaveReq -> GuildLeaveRes: the role leaves; a chairman hands the guild to the highest office
        // left (the earliest of them), and the last member's leaving ends the guild.
        private void OnGuildLeaveReq(Session session, MsgBody mb)
        {
            ServerGuild guild;
            if (session.Role == null || !_guildOf.TryGetValue(session.Role.Id, out guild))
            {
                return;
            }
            GuildMemberInfo self = guild.Members.Find(m => m.id == session.Role.Id);
            guild.Members.Remove(self);
            _guildOf.Remove(self.id);
            if (guild.Members.Count == 0)
            {
                _guilds.Remove(guild);
            }
            else if (self.official == (int)GuildOfficial.Chairman)
            {
                GuildMemberInfo next = guild.Members[0];
                foreach (GuildMemberInfo member in guild.Members)
                {
                    if (member.official < next.official)
                    {
                        next = member;
                    }
                }
                next.official = (int)GuildOfficial.Chairman;
                guild.Info.chair_man = _roles[next.id].Info.name;
            }
            Send(session, MsgNo.GuildLeaveRes, null);
        }

        // GuildEnrollListGetReq -> GuildEnrollListGetRes: the roles waiting to join the role's guild.
        private void OnGuildEnrollListGetReq(Session session, MsgBody mb)
        {
            ServerGuild guild;
            if (session.Role == null || !_guildOf.TryGetValue(session.Role.Id, out guild))
            {
                return;
            }
            GuildEnrollListGetRes res = new GuildEnrollListGetRes { auto_agree = guild.Info.auto_agree };
            res.enroll_ids.AddRange(guild.Enrolls);
            Send(session, MsgNo.GuildEnrollListGetRes, res);
        }

        // GuildEnrollListClearNtf: an officer drops every application.
        private void OnGuildEnrollListClearNtf(Session session, MsgBody mb)
        {
            ServerGuild guild = OfficerGuild(session, GuildOfficial.Elder);
            if (guild != null)
            {
                guild.Enrolls.Clear();
            }
        }

        // GuildApprovalReq -> GuildApprovalRes: an officer takes (while there is room) or turns down an applicant,
        // who is told (GuildApprovalTrap).
        private void OnGuildApprovalReq(Session session, MsgBody mb)
        {
            GuildApprovalReq req = mb.GetValue<GuildApprovalReq>(MsgNo.GuildApprovalReq);
            ServerGuild guild = OfficerGuild(session, GuildOfficial.Elder);
            if (guild == null || !guild.Enrolls.Remove(req.enroll_role_id))
            {
                return;
            }
            bool agree = req.is_agree && !_guildOf.ContainsKey(req.enroll_role_id) && guild.Members.Count < GuildRow(guild).num;
            if (agree)
            {
                Join(guild, _roles[req.enroll_role_id], GuildOfficial.Member);
            }
            Send(session, MsgNo.GuildApprovalRes, new GuildApprovalRes { enroll_role_id = req.enroll_role_id });
            Session other = SessionOf(req.enroll_role_id);
            if (other != null)
            {
                Send(other, MsgNo.GuildApprovalTrap, new GuildApprovalTrap { guild_id = guild.Info.id, agree = agree });
            }
        }

        // GuildAutoAgreeSetReq -> GuildAutoAgreeSetRes: an officer sets whether applicants join at once.
        private void OnGuildAutoAgreeSetReq(Session session, MsgBody mb)
        {
            ServerGuild guild = OfficerGuild(session, GuildOfficial.Elder);
            if (guild != null)
            {
                guild.Info.auto_agree = mb.GetValue<GuildAutoAgreeSetReq>(MsgNo.GuildAutoAgreeSetReq).auto_agree;
                Send(session, MsgNo.GuildAutoAgreeSetRes, new GuildAutoAgreeSetRes { auto_agree = guild.Info.auto_agree });
            }
        }

        // GuildKickoffReq -> GuildKickoffRes: the chairman or a vice-chairman puts out a member of a lower office,
        // who is told (GuildKickoffTrap).
        private void OnGuildKickoffReq(Session session, MsgBody mb)
        {
            ulong target = mb.GetValue<GuildKickoffReq>(MsgNo.GuildKickoffReq).kickoffed_role_id;
            ServerGuild guild = OfficerGuild(session, GuildOfficial.ViceChairman);
            GuildMemberInfo member = guild == null ? null : guild.Members.Find(m => m.id == target);
            if (member == null || member.official <= guild.Members.Find(m => m.id == session.Role.Id).official)
            {
                return;
            }
            guild.Members.Remove(member);
            _guildOf.Remove(target);
            Send(session, MsgNo.GuildKickoffRes, new GuildKickoffRes { kickoffed_role_id = target });
            Session other = SessionOf(target);
            if (other != null)
            {
                Send(other, MsgNo.GuildKickoffTrap, null);
            }
        }

        // GuildOfficialAppointReq -> GuildOfficialAppointRes: the chairman or a vice-chairman gives a member of a
        // lower office another one below its own, while the guild level has a seat left; the chairman may hand
        // over the chair and becomes a vice-chairman.
        private void OnGuildOfficialAppointReq(Session session, MsgBody mb)
        {
            GuildOfficialAppointReq req = mb.GetValue<GuildOfficialAppointReq>(MsgNo.GuildOfficialAppointReq);
            ServerGuild guild = OfficerGuild(session, GuildOfficial.ViceChairman);
            GuildMemberInfo member = guild == null ? null : guild.Members.Find(m => m.id == req.target_role_id);
            if (member == null)
            {
                return;
            }
            GuildMemberInfo self = guild.Members.Find(m => m.id == session.Role.Id);
            bool handOver = req.official == (int)GuildOfficial.Chairman && self.official == (int)GuildOfficial.Chairman;
            int seats = -1;
            foreach (TypeVal office in GuildRow(guild).offices)
            {
                if (office.type == req.official)
                {
                    seats = office.val;
                }
            }
            if (member.official <= self.official || (!handOver && req.official <= self.official) ||
                (req.official != (int)GuildOfficial.Member && !handOver && guild.Members.FindAll(m => m.official == req.official).Count >= seats))
            {
                return;
            }
            if (handOver)
            {
                self.official = (int)GuildOfficial.ViceChairman;
                guild.Info.chair_man = _roles[member.id].Info.name;
            }
            member.official = req.official;
            Send(session, MsgNo.GuildOfficialAppointRes, new GuildOfficialAppointRes { target_role_id = member.id, official = member.official });
        }

        // The role's guild when it holds that office or a higher one; null otherwise.
        private ServerGuild OfficerGuild(Session session, GuildOfficial lowest)
        {
            ServerGuild guild;
            if (session.Role == null || !_guildOf.TryGetValue(session.Role.Id, out guild) ||
                guild.Members.Find(m => m.id == session.Role.Id).official > (int)lowest)
            {
                return null;
            }
            return guild;
        }

        // The Guild table's row of the guild's level (member cap, office seats).
        private static GuildData GuildRow(ServerGuild guild)
        {
            return _guildRows.Value.Find(r => r.id == guild.Info.level);
        }

        // TeamCreateNtf: a team of the config, led by the role, unless it is in one already.
        private void OnTeamCreateNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null || _teamOf.ContainsKey(role.Id))
            {
                return;
            }
            ServerTeam team = new ServerTeam();
            team.Info = new TeamInfo { id = _nextTeamId++, captain_id = role.Id };
            Configure(team, mb.GetValue<TeamCreateNtf>(MsgNo.TeamCreateNtf).team_config);
            _teams.Add(team);
            JoinTeam(team, role.Id);
        }

        // TeamGetReq -> TeamGetRes: the role's team and its members; an empty answer while it has none.
        private void OnTeamGetReq(Session session, MsgBody mb)
        {
            TeamGetRes res = new TeamGetRes();
            ServerTeam team;
            if (session.Role != null && _teamOf.TryGetValue(session.Role.Id, out team))
            {
                res.team_info = team.Info;
                res.member_ids.AddRange(team.Members);
            }
            Send(session, MsgNo.TeamGetRes, res);
        }

        // TeamConfigNtf: the captain changes the team's name, level and auto-agree; every member gets the new info.
        private void OnTeamConfigNtf(Session session, MsgBody mb)
        {
            ServerTeam team;
            if (session.Role != null && _teamOf.TryGetValue(session.Role.Id, out team) && team.Info.captain_id == session.Role.Id)
            {
                Configure(team, mb.GetValue<TeamConfigNtf>(MsgNo.TeamConfigNtf).team_config);
                TeamGetRes res = new TeamGetRes { team_info = team.Info };
                res.member_ids.AddRange(team.Members);
                SendToTeam(team, MsgNo.TeamGetRes, res);
            }
        }

        // TeamLeaveNtf: the role leaves; the others are told (TeamLeaveTrap), the earliest of them leads when the
        // captain left, and the team ends with its last member.
        private void OnTeamLeaveNtf(Session session, MsgBody mb)
        {
            ServerTeam team;
            if (session.Role == null || !_teamOf.TryGetValue(session.Role.Id, out team))
            {
                return;
            }
            ulong leaver = session.Role.Id;
            team.Members.Remove(leaver);
            _teamOf.Remove(leaver);
            team.Info.member_count = team.Members.Count;
            if (team.Members.Count == 0)
            {
                _teams.Remove(team);
                return;
            }
            if (team.Info.captain_id == leaver)
            {
                team.Info.captain_id = team.Members[0];
            }
            SendToTeam(team, MsgNo.TeamLeaveTrap, new TeamLeaveTrap { leaver_id = leaver });
        }

        // TeamApplyReq -> TeamApplyRes: each team asked for takes the role at once when it agrees by itself, or
        // tells its captain (TeamApplyTrap); a full team or a too high level is a failure of the answer.
        private void OnTeamApplyReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            TeamApplyRes res = new TeamApplyRes();
            foreach (int id in mb.GetValue<TeamApplyReq>(MsgNo.TeamApplyReq).team_ids)
            {
                ApplyTo(_teams.Find(t => t.Info.id == id), role, res);
            }
            Send(session, MsgNo.TeamApplyRes, res);
        }

        // The role applies to the team (null: a team gone, nothing to do).
        private void ApplyTo(ServerTeam team, Role role, TeamApplyRes res)
        {
            if (team == null || _teamOf.ContainsKey(role.Id))
            {
                return;
            }
            if (team.Members.Count >= _misc.Value["teamMaxCount"])
            {
                res.fail_rets.Add(new ApplyFailRet { ret = (int)ErrorCode.TeamMemberFull });
            }
            else if (role.Info.level < team.Info.require_level)
            {
                res.fail_rets.Add(new ApplyFailRet { ret = (int)ErrorCode.TeamLevelLimit });
            }
            else if (team.Info.is_auto_agree)
            {
                JoinTeam(team, role.Id);
            }
            else if (!team.Applies.Contains(role.Id))
            {
                team.Applies.Add(role.Id);
                Session captain = SessionOf(team.Info.captain_id);
                if (captain != null)
                {
                    Send(captain, MsgNo.TeamApplyTrap, new TeamApplyTrap { applyer_id = role.Id });
                }
            }
        }

        // TeamApplyByRoleIdReq -> TeamApplyRes: the role applies to the team of the role asked, as TeamApplyReq
        // does; a role in no team is a failure of the answer (ERR_SYSTEM).
        private void OnTeamApplyByRoleIdReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            TeamApplyRes res = new TeamApplyRes();
            ServerTeam team;
            if (_teamOf.TryGetValue(mb.GetValue<TeamApplyByRoleIdReq>(MsgNo.TeamApplyByRoleIdReq).role_id, out team))
            {
                ApplyTo(team, role, res);
            }
            else
            {
                res.fail_rets.Add(new ApplyFailRet { ret = (int)ErrorCode.ERR_SYSTEM });
            }
            Send(session, MsgNo.TeamApplyRes, res);
        }

        // TeamKickoffNtf: the captain puts a member out; every member, the one put out too, is told (TeamLeaveTrap).
        private void OnTeamKickoffNtf(Session session, MsgBody mb)
        {
            ServerTeam team;
            ulong target = mb.GetValue<TeamKickoffNtf>(MsgNo.TeamKickoffNtf).kickoffed_id;
            if (session.Role == null || !_teamOf.TryGetValue(session.Role.Id, out team) || team.Info.captain_id != session.Role.Id ||
                target == session.Role.Id || !team.Members.Contains(target))
            {
                return;
            }
            SendToTeam(team, MsgNo.TeamLeaveTrap, new TeamLeaveTrap { leaver_id = target });
            team.Members.Remove(target);
            _teamOf.Remove(target);
            team.Info.member_count = team.Members.Count;
        }

        // TeamTransferCaptainNtf: the captain hands the team to another member; every member is told
        // (TeamTransferCaptainTrap).
        private void OnTeamTransferCaptainNtf(Session session, MsgBody mb)
        {
            ServerTeam team;
            ulong captain = mb.GetValue<TeamTransferCaptainNtf>(MsgNo.TeamTransferCaptainNtf).new_captain_id;
            if (session.Role == null || !_teamOf.TryGetValue(session.Role.Id, out team) || team.Info.captain_id != session.Role.Id ||
                !team.Members.Contains(captain))
            {
                return;
            }
            team.Info.captain_id = captain;
            SendToTeam(team, MsgNo.TeamTransferCaptainTrap, new TeamTransferCaptainTrap { new_captain_id = captain });
        }

        // TeamApprovalNtf: the captain takes (if there is room) or turns down an applicant.
        private void OnTeamApprovalNtf(Session session, MsgBody mb)
        {
            ServerTeam team;
            TeamApprovalNtf ntf = mb.GetValue<TeamApprovalNtf>(MsgNo.TeamApprovalNtf);
            if (session.Role == null || !_teamOf.TryGetValue(session.Role.Id, out team) || team.Info.captain_id != session.Role.Id ||
                !team.Applies.Remove(ntf.applyer_id))
            {
                return;
            }
            if (ntf.is_agree && !_teamOf.ContainsKey(ntf.applyer_id) && team.Members.Count < _misc.Value["teamMaxCount"])
            {
                JoinTeam(team, ntf.applyer_id);
            }
        }

        // TeamApplyListClearNtf: the captain drops every application.
        private void OnTeamApplyListClearNtf(Session session, MsgBody mb)
        {
            ServerTeam team;
            if (session.Role != null && _teamOf.TryGetValue(session.Role.Id, out team) && team.Info.captain_id == session.Role.Id)
            {
                team.Applies.Clear();
            }
        }

        // TeamInviteReq: a member invites an online role in no team (TeamInviteTrap).
        private void OnTeamInviteReq(Session session, MsgBody mb)
        {
            ServerTeam team;
            ulong target = mb.GetValue<TeamInviteReq>(MsgNo.TeamInviteReq).role_id;
            Session other = SessionOf(target);
            if (session.Role != null && _teamOf.TryGetValue(session.Role.Id, out team) && other != null && !_teamOf.ContainsKey(target))
            {
                Send(other, MsgNo.TeamInviteTrap, new TeamInviteTrap { inviter_id = session.Role.Id, team_id = team.Info.id });
            }
        }

        // TeamBeInvitedReq: the invited role joins the team if it agrees and there is room.
        private void OnTeamBeInvitedReq(Session session, MsgBody mb)
        {
            TeamBeInvitedReq req = mb.GetValue<TeamBeInvitedReq>(MsgNo.TeamBeInvitedReq);
            ServerTeam team = _teams.Find(t => t.Info.id == req.team_id);
            if (req.is_agree && session.Role != null && team != null && !_teamOf.ContainsKey(session.Role.Id) && team.Members.Count < _misc.Value["teamMaxCount"])
            {
                JoinTeam(team, session.Role.Id);
            }
        }

        // NearByTeamListGetReq -> NearByTeamListGetRes: the other teams whose captain is in the role's scene.
        private void OnNearByTeamListGetReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            TeamListGetRes res = new TeamListGetRes();
            foreach (ServerTeam team in _teams)
            {
                if (!team.Members.Contains(role.Id) && _roles[team.Info.captain_id].SceneId == role.SceneId)
                {
                    res.team_infos.Add(team.Info);
                }
            }
            Send(session, MsgNo.NearByTeamListGetRes, res);
        }

        // TeamListGetByRecruitReq -> TeamListGetRes: from beg_pos, at most count of the other teams that recruit for
        // the playing asked (TeamConfig is_recruit and playing_id), in the order they were made.
        private void OnTeamListGetByRecruitReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            TeamListGetByRecruitReq req = mb.GetValue<TeamListGetByRecruitReq>(MsgNo.TeamListGetByRecruitReq);
            TeamListGetRes res = new TeamListGetRes();
            res.playing_id = req.playing_id;
            List<ServerTeam> recruiting = _teams.FindAll(t => !t.Members.Contains(role.Id) && t.Config.is_recruit && t.Config.playing_id == req.playing_id);
            for (int i = req.beg_pos; i < recruiting.Count && i < req.beg_pos + req.count; i++)
            {
                res.team_infos.Add(recruiting[i].Info);
            }
            Send(session, MsgNo.TeamListGetRes, res);
        }

        private void Configure(ServerTeam team, TeamConfig config)
        {
            team.Config = config;
            team.Info.name = config.name;
            team.Info.require_level = config.require_level;
            team.Info.is_auto_agree = config.is_auto_agree;
        }

        // The role joins; every member, the new one too, is told (TeamJoinTrap).
        private void JoinTeam(ServerTeam team, ulong roleId)
        {
            team.Members.Add(roleId);
            team.Info.member_count = team.Members.Count;
            _teamOf[roleId] = team;
            foreach (ServerTeam other in _teams)
            {
                other.Applies.Remove(roleId);
            }
            SendToTeam(team, MsgNo.TeamJoinTrap, new TeamJoinTrap { joiner_id = roleId, team_id = team.Info.id });
        }

        private void SendToTeam(ServerTeam team, int id, object msg)
        {
            foreach (ulong member in team.Members)
            {
                Session other = SessionOf(member);
                if (other != null)
                {
                    Send(other, id, msg);
                }
            }
        }

        private void Join(ServerGuild guild, Role role, GuildOfficial official)
        {
            guild.Members.Add(new GuildMemberInfo { id = role.Id, official = (int)official });
            guild.Enrolls.Remove(role.Id);
            _guildOf[role.Id] = guild;
            foreach (ServerGuild other in _guilds)
            {
                other.Enrolls.Remove(role.Id);
            }
        }
    }
}
