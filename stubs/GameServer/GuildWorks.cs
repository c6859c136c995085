// Stand-in for the game server: the guild's works (building levels and skill research, each on a timer or finished
// at once for points), the members' learning of its skills, its shop, its quests and their awards, and the guild
// names of roles. A refusal comes as the role's money again with the status (RoleInfoTrap): the answers' handlers
// read no status (the skills' refusals are the skill requests' own).
using System;
using System.Collections.Generic;
using System.Threading;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace GameServer
{
    public partial class Server
    {
        private static readonly Lazy<List<GuildQuestData>> _guildQuestRows = new Lazy<List<GuildQuestData>>(() => ServerData.Read<GuildQuestData>("GuildQuestHash"));
        private static readonly Lazy<List<GuildSkillData>> _guildSkillRows = new Lazy<List<GuildSkillData>>(() => ServerData.Read<GuildSkillData>("GuildSkill"));
        // The contribution's price type in the shop rows (GeneralShopHash, Guild.OnGuildShopBuyRes).
        private const int ContributionPrice = 999;

        // A building's level-up or a skill's research under way: which one, when it ends, and its timer.
        private class GuildWork
        {
            public int Idx;
            public long End;
            public Timer Timer;
        }

        private readonly Dictionary<ServerGuild, GuildWork> _builds = new Dictionary<ServerGuild, GuildWork>();
        private readonly Dictionary<ServerGuild, GuildWork> _researches = new Dictionary<ServerGuild, GuildWork>();

        // The work's seconds left and its timer set to finish it then.
        private GuildWork StartWork(Dictionary<ServerGuild, GuildWork> works, ServerGuild guild, int idx, int sec, Action<ServerGuild, int> finish)
        {
            GuildWork work = new GuildWork();
            work.Idx = idx;
            work.End = Now() + sec;
            work.Timer = new Timer(_ =>
            {
                lock (_lock)
                {
                    GuildWork running;
                    if (works.TryGetValue(guild, out running) && running == work)
                    {
                        finish(guild, idx);
                    }
                }
            }, null, sec * 1000L, Timeout.Infinite);
            works[guild] = work;
            return work;
        }

        private static int SecondsLeft(GuildWork work)
        {
            return work == null ? 0 : (int)Math.Max(0, work.End - Now());
        }

        private void SendToGuild(ServerGuild guild, int id, object msg)
        {
            foreach (GuildMemberInfo member in guild.Members)
            {
                SendToRole(member.id, id, msg);
            }
        }

        // The building is one level up: guild_info's level follows the hall's (idx 0); the members hear it.
        private void FinishBuild(ServerGuild guild, int idx)
        {
            _builds[guild].Timer.Dispose();
            _builds.Remove(guild);
            guild.Info.build_levels[idx]++;
            if (idx == 0)
            {
                guild.Info.level = guild.Info.build_levels[0];
            }
            SendToGuild(guild, MsgNo.GuildBuildUpLevelNtf, new GuildBuildUpLevelNtf { idx = idx, level = guild.Info.build_levels[idx] });
        }

        private void FinishResearch(ServerGuild guild, int idx)
        {
            _researches[guild].Timer.Dispose();
            _researches.Remove(guild);
            guild.Info.skill_levels[idx]++;
            SendToGuild(guild, MsgNo.GuildSkillUpLevelNtf,
                        new GuildSkillUpLevelNtf { skillid = _guildSkillRows.Value.Find(r => r.idx == idx).skill_id, level = guild.Info.skill_levels[idx] });
        }

        // GuildBuildUpLevelReq -> GuildBuildUpLevelRes (idx, seconds): an officer (vice-chairman or higher) starts the
        // building's next level, paid from the guild's money (the next level's GuildHash buildspend; the members get
        // the guild's info again, GuildInfoTrap), ready after its buildtimer. A building at guild_max_level, another level-up under way, or too little guild money is refused
        // (ERR_SYSTEM, MoneyUnenough).
        private void OnGuildBuildUpLevelReq(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            ServerGuild guild = OfficerGuild(session, GuildOfficial.ViceChairman);
            int idx = mb.GetValue<GuildBuildUpLevelReq>(MsgNo.GuildBuildUpLevelReq).idx;
            if (guild == null || idx < 0 || idx >= guild.Info.build_levels.Count || _builds.ContainsKey(guild) ||
                guild.Info.build_levels[idx] >= _misc.Value["guild_max_level"])
            {
                SendMoney(session, session.Role, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            GuildData next = _guildRows.Value.Find(r => r.id == guild.Info.build_levels[idx] + 1);
            if (guild.Info.money < next.buildspend[idx])
            {
                SendMoney(session, session.Role, (int)ErrorCode.MoneyUnenough);
                return;
            }
            guild.Info.money -= next.buildspend[idx];
            StartWork(_builds, guild, idx, next.buildtimer[idx], FinishBuild);
            SendToGuild(guild, MsgNo.GuildInfoTrap, new GuildInfoTrap { guild_info = guild.Info });
            Send(session, MsgNo.GuildBuildUpLevelRes, new GuildBuildUpLevelRes { idx = idx, sec = next.buildtimer[idx] });
        }

        // The points (diamonds) that finish a work now: guild_imm_uplevel_cost for each minute begun of what is left.
        private static int FinishCost(GuildWork work)
        {
            return (SecondsLeft(work) + 59) / 60 * _misc.Value["guild_imm_uplevel_cost"];
        }

        // Pays the points that finish the work from the role's diamonds; false (MoneyUnenough sent) when it has too few.
        private bool PayFinish(Session session, GuildWork work)
        {
            int cost = FinishCost(work);
            if (MoneyOf(session.Role, (int)MoneyType.MtDiamondBind) < cost)
            {
                SendMoney(session, session.Role, (int)ErrorCode.MoneyUnenough);
                return false;
            }
            AddMoney(session.Role, (int)MoneyType.MtDiamondBind, -cost);
            SendMoney(session, session.Role);
            return true;
        }

        // GuildBuildUpLevelImmReq: a member finishes the building's level-up under way at once, paying its points; the
        // level comes as it would at its time (GuildBuildUpLevelNtf). No such level-up, or too few diamonds, is refused.
        private void OnGuildBuildUpLevelImmReq(Session session, MsgBody mb)
        {
            ServerGuild guild;
            GuildWork work = null;
            int idx = mb.GetValue<GuildBuildUpLevelImmReq>(MsgNo.GuildBuildUpLevelImmReq).idx;
            if (session.Role == null || !_guildOf.TryGetValue(session.Role.Id, out guild) || !_builds.TryGetValue(guild, out work) || work.Idx != idx)
            {
                if (session.Role != null)
                {
                    SendMoney(session, session.Role, (int)ErrorCode.ERR_SYSTEM);
                }
                return;
            }
            if (PayFinish(session, work))
            {
                FinishBuild(guild, idx);
            }
        }

        // GuildSkillUpLevelReq -> GuildSkillUpLevelRes (skill, seconds): an officer starts the guild skill's next
        // level, paid from the guild's money (guild_research_skill_spend_value plus _add per level), ready after
        // guild_skill_time_value plus _add per level; up to the guild's level. Another research under way, a skill at
        // the guild's level, or too little guild money is refused (ERR_SYSTEM, MoneyUnenough).
        private void OnGuildSkillUpLevelReq(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            ServerGuild guild = OfficerGuild(session, GuildOfficial.ViceChairman);
            int skillId = mb.GetValue<GuildSkillUpLevelReq>(MsgNo.GuildSkillUpLevelReq).skillid;
            GuildSkillData row = _guildSkillRows.Value.Find(r => r.skill_id == skillId);
            if (guild == null || row == null || _researches.ContainsKey(guild) || guild.Info.skill_levels[row.idx] >= guild.Info.level)
            {
                SendMoney(session, session.Role, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            int next = guild.Info.skill_levels[row.idx] + 1;
            int cost = _misc.Value["guild_research_skill_spend_value"] + next * _misc.Value["guild_research_skill_spend_add"];
            if (guild.Info.money < cost)
            {
                SendMoney(session, session.Role, (int)ErrorCode.MoneyUnenough);
                return;
            }
            guild.Info.money -= cost;
            int sec = _misc.Value["guild_skill_time_value"] + next * _misc.Value["guild_skill_time_add"];
            StartWork(_researches, guild, row.idx, sec, FinishResearch);
            SendToGuild(guild, MsgNo.GuildInfoTrap, new GuildInfoTrap { guild_info = guild.Info });
            Send(session, MsgNo.GuildSkillUpLevelRes, new GuildSkillUpLevelRes { skillid = skillId, sec = sec });
        }

        // GuildSkillUpLevelImmReq: the research under way of that skill ends at once, paid as a building's.
        private void OnGuildSkillUpLevelImmReq(Session session, MsgBody mb)
        {
            ServerGuild guild;
            GuildWork work = null;
            GuildSkillData row = _guildSkillRows.Value.Find(r => r.skill_id == mb.GetValue<GuildSkillUpLevelImmReq>(MsgNo.GuildSkillUpLevelImmReq).skillid);
            if (session.Role == null || row == null || !_guildOf.TryGetValue(session.Role.Id, out guild) || !_researches.TryGetValue(guild, out work) ||
                work.Idx != row.idx)
            {
                if (session.Role != null)
                {
                    SendMoney(session, session.Role, (int)ErrorCode.ERR_SYSTEM);
                }
                return;
            }
            if (PayFinish(session, work))
            {
                FinishResearch(guild, row.idx);
            }
        }

        // SkillLearnReq and SkillUpReq of a guild skill (GuildSkill) -> SkillLearnRes or SkillUpRes: a member learns it at
        // level 1, or takes a learned one a level up, up to the level its guild has researched, paid from its contribution
        // (guild_learn_skill_spend_value plus _add per level, as Guild.OnBuildSkillLearn takes it off). A learned skill
        // asked again, an unlearned one raised, a level above the guild's or too little contribution is refused as the
        // class skills are (the error alone, under the request's id).
        private void LevelGuildSkill(Session session, Role role, GuildSkillData row, SkillInfo skill, bool learn)
        {
            ServerGuild guild;
            int level = skill == null ? 1 : skill.level + 1;
            int cost = _misc.Value["guild_learn_skill_spend_value"] + level * _misc.Value["guild_learn_skill_spend_add"];
            RoleInfoAlways always = AlwaysOf(role);
            if (learn != (skill == null) || !_guildOf.TryGetValue(role.Id, out guild) || level > guild.Info.skill_levels[row.idx] ||
                always.cur_contribution < cost)
            {
                Send(session, learn ? MsgNo.SkillLearnReq : MsgNo.SkillUpReq, null, role.Id, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            always.cur_contribution -= cost;
            if (learn)
            {
                role.Skills.Add(new SkillInfo { id = row.skill_id, level = level });
                Send(session, MsgNo.SkillLearnRes, new SkillLearnRes { skill_id = row.skill_id, level = level }, role.Id);
            }
            else
            {
                skill.level = level;
                Send(session, MsgNo.SkillUpRes, new SkillUpRes { skill_id = row.skill_id, level = level }, role.Id);
            }
        }

        // GuildShopBuyReq -> GuildShopBuyRes: a member buys count of the guild shop's goods, paid in contribution (price
        // type 999) or in that money; the goods enter the bag and the role's contribution is sent again
        // (SocialAlwaysRoleNtf). Goods not sold there, or a price above what the role has, is refused.
        private void OnGuildShopBuyReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            GuildShopBuyReq req = mb.GetValue<GuildShopBuyReq>(MsgNo.GuildShopBuyReq);
            GeneralShopData row = _shopRows.Value.Find(r => r.id == req.shop_id && r.goods_idx == req.goods_data_idx);
            if (role == null)
            {
                return;
            }
            if (!_guildOf.ContainsKey(role.Id) || row == null || req.shop_id != _misc.Value["guild_shop_id"] || req.count <= 0)
            {
                SendMoney(session, session.Role, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            long cost = (long)row.price.val * req.count;
            RoleInfoAlways always = AlwaysOf(role);
            if ((row.price.type == ContributionPrice ? always.cur_contribution : MoneyOf(role, row.price.type)) < cost)
            {
                SendMoney(session, session.Role, (int)ErrorCode.MoneyUnenough);
                return;
            }
            if (row.price.type == ContributionPrice)
            {
                always.cur_contribution -= cost;
            }
            else
            {
                AddMoney(role, row.price.type, -cost);
            }
            GiveItem(session, role, row.item, req.count, row.is_bind);
            SendMoney(session, role);
            Send(session, MsgNo.GuildShopBuyRes, new GuildShopBuyRes { shop_id = req.shop_id, goods_data_idx = req.goods_data_idx, count = req.count });
            Send(session, MsgNo.SocialAlwaysRoleNtf, new SocialAlwaysRoleNtf { role_info = always });
        }

        // GuildQuestSubmitReq -> GuildQuestSubmitRes (the next quest): a member hands in the items of its guild quest
        // (GuildQuestHash), at most guild_quest_4time_count times; its award is added to the role's contribution and
        // to the guild's money, and the guild's quest count grows (GuildInfoTrap to the members). Another quest, too
        // few items or no turns left is refused (ERR_SYSTEM).
        private void OnGuildQuestSubmitReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            ServerGuild guild;
            if (role == null || !_guildOf.TryGetValue(role.Id, out guild))
            {
                return;
            }
            RoleInfoAlways always = AlwaysOf(role);
            GuildQuestData quest = _guildQuestRows.Value.Find(q => q.id == always.quest_id);
            GuildQuestSubmitReq req = mb.GetValue<GuildQuestSubmitReq>(MsgNo.GuildQuestSubmitReq);
            int held = 0;
            role.Items.FindAll(i => quest != null && i.data_id == quest.item).ForEach(i => held += i.overlap_count);
            if (quest == null || req.quest_id != quest.id || held < quest.count || always.quest_count >= _misc.Value["guild_quest_4time_count"])
            {
                SendMoney(session, session.Role, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            int left = quest.count;
            foreach (ItemInfo stack in role.Items.FindAll(i => i.data_id == quest.item))
            {
                int take = Math.Min(left, stack.overlap_count);
                TakeItem(session, role, stack, take);
                left -= take;
                if (left == 0)
                {
                    break;
                }
            }
            always.cur_contribution += quest.award;
            always.quest_count++;
            guild.Info.money += quest.award;
            guild.Info.quest_count++;
            GuildQuestData next = _guildQuestRows.Value[(_guildQuestRows.Value.IndexOf(quest) + 1) % _guildQuestRows.Value.Count];
            always.quest_id = next.id;
            Send(session, MsgNo.GuildQuestSubmitRes, new GuildQuestSubmitRes { next_quest_id = next.id });
            Send(session, MsgNo.SocialAlwaysRoleNtf, new SocialAlwaysRoleNtf { role_info = always });
            SendToGuild(guild, MsgNo.GuildInfoTrap, new GuildInfoTrap { guild_info = guild.Info });
        }

        // GuildGetAwardReq -> GuildGetAwardRes: the role opens chest idx once its guild has done (idx + 1) * 10 quests;
        // the chest's item (the guild level's GuildHash award) enters the bag. A chest not reached or opened already
        // is refused (ERR_SYSTEM).
        private void OnGuildGetAwardReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            ServerGuild guild;
            if (role == null || !_guildOf.TryGetValue(role.Id, out guild))
            {
                return;
            }
            int idx = mb.GetValue<GuildGetAwardReq>(MsgNo.GuildGetAwardReq).idx;
            RoleInfoAlways always = AlwaysOf(role);
            if (idx < 0 || idx >= always.awards.Count || always.awards[idx] || guild.Info.quest_count < (idx + 1) * 10)
            {
                SendMoney(session, session.Role, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            always.awards[idx] = true;
            GiveItem(session, role, GuildRow(guild).award[idx], 1, true);
            Send(session, MsgNo.GuildGetAwardRes, new GuildGetAwardRes { idx = idx });
        }

        // GuildNameGetReq: the roles' social info again (SocialInfoGetRes), which carries their guild's name.
        private void OnGuildNameGetReq(Session session, MsgBody mb)
        {
            Send(session, MsgNo.SocialInfoGetRes, SocialInfos(mb.GetValue<GuildNameGetReq>(MsgNo.GuildNameGetReq).role_ids));
        }
    }
}
