/*
 * Keeps the client's copy of the player's guild and handles the guild messages exchanged with the
 * server. The constructor registers one handler per guild response or push action on
 * Helper.Channel. Public request methods send messages, and the handlers write the replies into
 * shared fields (guild info, member and applicant lists, build and skill timers) or into the main
 * role's data, often followed by a UI event. Some handlers start further requests: a created guild
 * or an accepted application fetches the guild, and member or applicant lists ask for the social
 * info of the listed role ids. Handlers that write into _guildInfo expect a guild fetch to have
 * stored it first.
 */
using Lannono.Net;
using Herm;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;

using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;
using Lannono.Base;

namespace Lannono.Logic.Social.Guild
{
    // 公会相关
    public class Guild
    {
        private GuildInfo _guildInfo;
        public GuildInfo GuildInfo
        {
            set
            {
                _guildInfo = value;
            }
            get
            {
                return _guildInfo;
            }
        }
        /// <summary>
        /// Page size passed to Guilds.Init in the constructor, so each guild list page holds 8
        /// entries.
        /// </summary>
        private int _guildListCountPrePage = 8;
        private List<GuildMemberInfo> _guildMembers; //公会成员
        /// <summary>
        /// Replaced as a whole by each member fetch response rather than filled item by item.
        /// </summary>
        private List<ulong> _onlineMemberIds = new List<ulong>();//在线公会成员的id list
        /// <summary>
        /// Role ids that applied to this guild, filled from the enroll list response and trimmed
        /// after each approval.
        /// </summary>
        private List<ulong> _guildEnrolls=new List<ulong>();//报名的角色id
        private Guilds _guilds;
        private GuildMemberInfo _myself;//自己
        /// <summary>
        /// Guild ids this player applied to: added on each enroll response, cleared on acceptance
        /// or applicant list reload, and trimmed on rejection.
        /// </summary>
        private List<ulong> _enrollGuildIDs=new List<ulong>(); //申请的行会id
        private Channel _channel;
        private int _memberCount;//公会总成员
        private int _onlineMemberCount;//在线公会成员
        /// <summary>
        /// Type holds the building index being upgraded and val the seconds sent by the server;
        /// _buildDt records the local time these were set, so elapsed time can be measured from it.
        /// </summary>
        public TypeVal _buildTv;// 建筑计时器
        public DateTime _buildDt;//建筑开始时间
        /// <summary>
        /// Type holds the guild skill index under research and val the server's seconds; _skillDt
        /// records the local time they were set.
        /// </summary>
        public TypeVal _skillTv;// 技能计时器
        public DateTime _skillDt;//技能开始时间
        /// <summary>
        /// Takes the shared channel, sets up guild list paging, and binds every guild response and
        /// push action to its handler. A message for any of these actions only reaches this object
        /// after this constructor has run.
        /// </summary>
        public Guild()
        {
            _channel = Helper.Channel;
            _guildMembers = new List<GuildMemberInfo>();
            _guilds = new Guilds();
            _guilds.Init(_guildListCountPrePage);
            _channel.Register((int)CSAction.CmdCsGuildCreateRes, CreatGuildRes);
            _channel.Register((int)CSAction.CmdCsGuildGetRes, GetGuildRes);
            _channel.Register((int)CSAction.CmdCsGuildMemberGetRes, GetGuildMemberRes);
            _channel.Register((int)CSAction.CmdCsGuildEnrollRes, EnrollGuildRes);
            _channel.Register((int)CSAction.CmdCsGuildEnrollTrap, GuildEnrollTrap);
            _channel.Register((int)CSAction.CmdCsGuildApprovalRes, SetGuildApprovalRes);
            _channel.Register((int)CSAction.ptGuildApprovalTrap, SetGuildApprovalTrap);
            _channel.Register((int)CSAction.CmdCsGuildKickoffRes, SetGuildKickoffRes);
            _channel.Register((int)CSAction.CmdCsGuildKickoffTrap, SetGuildKickoffTrap);
            _channel.Register((int)CSAction.CmdCsGuildEnrollListGetRes, GetGuildEnrollRes);
            _channel.Register((int)CSAction.CmdCsGuildOfficialAppointRes, SetGuildOfficialAppointRes);
            _channel.Register((int)CSAction.CmdCsGuildAutoAgreeSetRes, SetGuildAutoAgreeRes);
            _channel.Register((int)CSAction.CmdCsGuildBuildUpLevelRes, OnBuildUpLevelRes);
            _channel.Register((int)CSAction.CmdCsGuildBuildUpLevelNtf, OnBuildUpLevelNtf);
            _channel.Register((int)CSAction.CmdCsGuildSkillUpLevelRes, OnSkillUpLevelRes);
            _channel.Register((int)CSAction.CmdCsGuildSkillUpLevelNtf, OnSkillUpLevelNtf);
            _channel.Register((int)CSAction.cmdCsSkillLearnRes, OnBuildSkillLearn);
            _channel.Register((int)CSAction.cmdCsSkillUpRes, OnBuildSkillUpLevel);
            _channel.Register((int)CSAction.cmdCsGuildQuestSubmitRes, OnGuildQuestSubmitRes);
            _channel.Register((int)CSAction.cmdCsGuildInfoTrap, OnGuildInfoTrap);
            _channel.Register((int)CSAction.cmdCsGuildEventTrap, OnGuildEventTrap);
            _channel.Register((int)CSAction.cmdCsGuildGetAwardRes, OnGuildGetAwardRes);
            _channel.Register((int)CSAction.cmdCsGuildShopBuyRes, OnGuildShopBuyRes);
            _channel.Register((int)CSAction.CmdCsGuildLeaveRes, GuildLeaveRes);
        }

        private void OnGuildGetAwardRes(MsgBody mb, int extId)
        {
            GuildGetAwardRes res = mb.GetValue<GuildGetAwardRes>(extId);
            // Marks the award slot res.idx as true in the main role's awards array; an index
            // outside that array throws.
            Helper.MainRole.RoleAlways.RoleInfoAlways.awards[(int)res.idx] = true;
        }

        private void OnGuildShopBuyRes(MsgBody mb, int extId)
        {
            GuildShopBuyRes res = mb.GetValue<GuildShopBuyRes>(extId);
            var priceList = GeneralShopHash.GetUnit(res.shop_id);
            // Only entries with the bought goods index and price type 999 are charged. Each match
            // subtracts val times count, e.g. val 20 and count 3 takes 60 from cur_contribution,
            // then refreshes the contribution display.
            foreach (var price in priceList)
            {
                if (price.goods_idx == res.goods_data_idx && price.price.type == 999)
                {
                    Helper.MainRole.RoleAlways.RoleInfoAlways.cur_contribution -= price.price.val * res.count;
                    EvtDispatcher.Dispatch((ushort)DisEvent.ptRefreshMyContribution,null);
                }
            }
        }

        private void OnGuildInfoTrap(MsgBody mb, int extId)
        {
            var  res  = mb.GetValue<GuildInfoTrap>(extId);
            // Replaces the whole stored guild info with the pushed copy.
            this._guildInfo = res.guild_info;
        }

        /// <summary>
        /// Builds the chat text for one guild event. It returns an empty string when the acting or
        /// target role has no cached social info, or when the event type has no case. Building
        /// names use the key "ui_guild_build_name_" plus target + 1, so building index 0 reads key
        /// 1. Skill events map the guild skill index to a skill id, then take the skill's localized
        /// name.
        /// </summary>
        public static string GetStringFromEventData( GuildEvent ge )
        {
            string str = "";
           switch (ge.optype)
            {
                case (uint)GuildEventType.GuildEventMembeIn:
                    var member = SocialInfoHash.SocialInfo(ge.oper);
                    if( member == null )
                    {
                        return str;

                    }
                    str = string.Format("[{0}]加入行会", member.name);
                    break;

                case (uint)GuildEventType.GuildEventMembeOut:
                    var member1 = SocialInfoHash.SocialInfo(ge.oper);
                    if (member1 == null)
                    {
                        return str;
                    }
                    str = string.Format("[{0}]离开行会", member1.name);
                    break;

                case (uint)GuildEventType.GuildEventMemberOp:
                    var member2 = SocialInfoHash.SocialInfo(ge.oper);
                    if (member2 == null)
                    {
                        return str;
                    }
                    var member3 = SocialInfoHash.SocialInfo(ge.target);
                    if (member3 == null)
                    {
                        return str;
                    }
                    // A CHAIRMAN value in param means the chairmanship was handed over. Any other
                    // value is shown through the key "ui_guild_off_" plus param, e.g. param 2
                    // reads "ui_guild_off_2".
                    if(ge.param == (uint)GuildMember.CHAIRMAN)
                    {
                        str = string.Format("[{0}]将行会会长传位给[{1}]", member2.name, member3.name);
                    }
                    else
                    {
                        str = string.Format("[{0}]将[{1}]调整为{2}", member2.name, member3.name,Language.GetStr("ui_guild_off_" + ge.param));
                    }
                    break;

                case (uint)GuildEventType.GuildEventBuildUpOk:
                    str = string.Format("建筑[{0}]升级到{1}级", Language.GetStr("ui_guild_build_name_" + (ge.target + 1)), ge.param);
                    break;

                case (uint)GuildEventType.GuildEventSkillUpOk:
                    {
                        int skillID = GuildHash.GetSkillIdFromIdx((int)ge.target);
                        SkillData skillData = DataMgr.Wrapper.SkillHash.GetUnit(skillID);
                        string name = Language.GetStr(skillData.name);
                        str = string.Format("技能[{0}]升级到{1}级", name, ge.param);
                        break;
                    }

                case (uint)GuildEventType.GuildEventBuildUpOn:
                    var member4 = SocialInfoHash.SocialInfo(ge.oper);
                    if (member4 == null)
                    {
                        return str;
                    }
                    str = string.Format("[{0}]开始对建筑[{1}]进行升级", member4.name, Language.GetStr("ui_guild_build_name_" + (ge.target + 1)));
                    break;

                case (uint)GuildEventType.GuildEventSkillUpOn:
                    {
                        var member5 = SocialInfoHash.SocialInfo(ge.oper);
                        if (member5 == null)
                        {
                            return str;
                        }
                        int skillID = GuildHash.GetSkillIdFromIdx((int)ge.target);
                        SkillData skillData = DataMgr.Wrapper.SkillHash.GetUnit(skillID);
                        string name = Language.GetStr(skillData.name);
                        str = string.Format("[{0}]开始对技能[{1}]进行升级", member5.name, name);
                        break;
                    }
            }
            return str;
        }
        private void OnGuildEventTrap(MsgBody mb, int extId)
        {
            var evt = mb.GetValue<GuildEventTrap>(extId);
            // The event is appended to the stored guild info and then posted as the player's own
            // message in the guild chat channel; an empty text is posted as well.
            _guildInfo.events.Add(evt.guild_event);
            var notice = GetStringFromEventData(evt.guild_event);

            Singleton<ChatMgr>.Instance.AddSelfMessage(ChannelType.ChatGuild, notice, 0);
        }
        private void OnGuildQuestSubmitRes(MsgBody mb, int extId)
        {
            var res = mb.GetValue<GuildQuestSubmitRes>(extId);
            // The server names the next guild quest, and that id replaces the role's current quest
            // id.
            Helper.MainRole.RoleAlways.RoleInfoAlways.quest_id = (int)res.next_quest_id;
        }
        private void OnBuildSkillLearn(MsgBody mb, int extId)
        {
            var t = mb.GetValue<SkillLearnRes>(extId);
            // Only skills that appear in the guild skill table are handled; GetIdxFromSkillid
            // returns -1 for any other skill and the reply is dropped.
            var idx = GuildHash.GetIdxFromSkillid(t.skill_id);
            if (idx == -1)
            {
                return;
            }
            var baseValue = MiscHash.GetUnit("guild_learn_skill_spend_value").value;
            var spendAdd = MiscHash.GetUnit("guild_learn_skill_spend_add").value;
            // The cost grows linearly with the new level: with a base value of 100 and an add
            // value of 10, learning at level 3 costs 100 + 3 × 10 = 130 contribution.
            var cost = baseValue + t.level * spendAdd;
            Helper.MainRole.RoleAlways.RoleInfoAlways.cur_contribution -= cost;
            var skillInfo = new SkillInfo();
            skillInfo.id = t.skill_id;
            skillInfo.level = t.level;
            // A new Skill is created from the reply and inserted into the main role's skills under
            // its id.
            var skill = Skill.Create(skillInfo);
            Helper.MainRole.Skills.Insert(skillInfo.id, skill);
            var tv = new TypeVal()
            {
                type = t.skill_id,
                val = t.level
            };
            EvtDispatcher.Dispatch((ushort)DisEvent.ptLearnSkillRes, tv);
            EvtDispatcher.Dispatch((ushort)DisEvent.ptRefreshMyContribution, null);
        }
        private void OnBuildSkillUpLevel(MsgBody mb, int extId)
        {
            var t = mb.GetValue<SkillUpRes>(extId);
            var idx = GuildHash.GetIdxFromSkillid(t.skill_id);
            if (idx == -1)
            {
                return;
            }
            var baseValue = MiscHash.GetUnit("guild_learn_skill_spend_value").value;
            var spendAdd = MiscHash.GetUnit("guild_learn_skill_spend_add").value;
            var cost = baseValue + t.level * spendAdd;
            Helper.MainRole.RoleAlways.RoleInfoAlways.cur_contribution -= cost;
            // Upgrading charges with the same formula as learning, using the new level. The skill
            // is then changed in place through the SkillInfo of the skill already stored for this
            // id.
            var skillInfo = Helper.MainRole.Skills.Get(t.skill_id).SkillInfo;
            skillInfo.id = t.skill_id;
            skillInfo.level = t.level;

            var tv = new TypeVal()
            {
                type = t.skill_id,
                val = t.level
            };
            EvtDispatcher.Dispatch((ushort)DisEvent.ptUpSkillRes, tv);
            EvtDispatcher.Dispatch((ushort)DisEvent.ptRefreshMyContribution, null);
        }
        private void OnSkillUpLevelRes(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildSkillUpLevelRes>(extId);

            if (_skillTv != null)
            {
                // The timer names the skill by its guild index, as the guild fetch and the research
                // widget read it (and as OnSkillUpLevelNtf turns the skill id into).
                _skillTv.type = GuildHash.GetIdxFromSkillid(t.skillid);
                _skillTv.val = t.sec;
                _skillDt = DateTime.Now;
            }
        }

        private void OnSkillUpLevelNtf(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildSkillUpLevelNtf>(extId);
            if (_skillTv != null)
            {
                // Completion clears the local timer and the timer inside guild info, then stores
                // the new level at the skill's guild index.
                _skillTv.type = 0;
                _skillTv.val = 0;

                var idx = GuildHash.GetIdxFromSkillid((int)t.skillid);
                _guildInfo.skill_levels[idx] = t.level;
                _guildInfo.skill_timer.idx = 0;
                _guildInfo.skill_timer.time = 0;
            }
        }

        private void OnBuildUpLevelNtf(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildBuildUpLevelNtf>(extId);
            if (_buildTv != null)
            {
                _buildTv.type = 0;
                _buildTv.val = 0;
                // The new level is stored by building index; building 0's level also becomes the
                // guild's own level.
                _guildInfo.build_levels[t.idx] = t.level;
                _guildInfo.build_timer.idx = 0;
                _guildInfo.build_timer.time = 0;
                if (t.idx == 0)
                {
                    _guildInfo.level = t.level;
                }
            }
        }


        private void OnBuildUpLevelRes(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildBuildUpLevelRes>(extId);
          
            if (_buildTv != null)
            {
                // A started upgrade puts the building index and the server's seconds into the
                // timer and restarts the local clock.
                _buildTv.type = (int)t.idx;
                _buildTv.val = t.sec;
                _buildDt = DateTime.Now;
            }
        }
        /// <summary>
        /// Pages come from the Guilds pager; GetGuildListReq below asks it for a page and returns
        /// its bool result.
        /// </summary>
        public List<GuildExInfo> GetGuildsInfo(int page)
        {
            return _guilds.GetList(page);
        }
        public List<GuildMemberInfo> GetMembers()
        {
            return _guildMembers;
        }

        public GuildMemberInfo GetMyInfo()
        {
            return _myself;
        }

        public int GetMemberCount()
        {
            return _memberCount;
        }

        public int GetOnlineMemberCount()
        {
            return _onlineMemberCount;
        }

        public List<ulong> GetGuildEnrolls()
        {
           return _guildEnrolls;
        }
        public bool GetGuildListReq(int page)
        {
            return _guilds.GetReq(page);
        }

        public void GetGuildMemberReq()
        {
            GuildMemberGetReq rm = new GuildMemberGetReq();
            _channel.Send((int)CSAction.CmdCsGuildMemberGetReq, rm);
        }
        private void GetGuildMemberRes(MsgBody mb, int extId)
        {
            // The list is cleared first, so each response fully replaces the previous member list.
            _guildMembers.Clear();
            var t = mb.GetValue<GuildMemberGetRes>(extId);
            _onlineMemberIds = t.online_member_ids;
            _guildMembers.AddRange(t.guild_member_infos);
            // The first ordering puts the main role ahead of everyone. Other members are ordered
            // by ascending official value.
            _guildMembers.Sort((t1, t2)=>{
                if(t1.id!=Helper.MainRole.Id ) //t1 不是我
                {
                    if(t2.id!=Helper.MainRole.Id)// t2 不是我 
                    {
                        if(t1.official!=t2.official)
                            return t1.official > t2.official? 1:-1;
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return t2.id == Helper.MainRole.Id ? 0 : -1;
                }
            });
            // The second ordering places members listed in the online id list before the others.
            // Each comparison scans that list linearly.
            _guildMembers.Sort(delegate(GuildMemberInfo t1, GuildMemberInfo t2)
            {
                bool isInT1 = _onlineMemberIds.Exists(delegate(ulong v1)
                {
                   return v1 == t1.id;
                });

                bool isInT2 = _onlineMemberIds.Exists(delegate(ulong v1)
                {
                   return v1 == t2.id;
                });
                if (isInT1 == isInT2)
                {
                    return 0;
                }
                if (isInT1)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            });

            // The social info request carries the ids of every member in the list's current order.
            // The member and online counts come from the server fields, not from the list length.
            List<ulong> gs = new List<ulong>();
            for (int i = 0; i < _guildMembers.Count; i++)
            {
                gs.Add(_guildMembers[i].id);
            }
            _onlineMemberCount = (int)t.online_member_count;
            _memberCount = (int)t.member_count;
            SocialInfoGetReq mr = new SocialInfoGetReq();
            mr.role_ids.AddRange(gs);
            _channel.Send((int)CSAction.CmdCsScocialInfoGetReq, mr);
           
        }
        private void GetGuildRes(MsgBody mb, int extId)
        {
            // An ErrAlreadyInGuild reply returns before any state is touched.
            if(mb.err_code == (int)CSErr.ErrAlreadyInGuild){
                return;
            }
            GuildGetRes rm = mb.GetValue<GuildGetRes>(extId);
            GuildInfo = rm.guild_info;
            _myself = rm.self_member_info;
            _memberCount = (int)rm.member_count;
           
              
          
             // The timers are taken from the response as they are, and the current local time
             // becomes the start point for both.
             _buildTv = rm.build_timer;
             _buildDt = DateTime.Now;
             _skillTv = rm.skill_timer;
             _skillDt = DateTime.Now;
            
              ResetFlag(GuildInfo.name);  // 行会名在角色属性中
        }
        /// <summary>
        /// Clears the cached guild pages and this guild's applicant list.
        /// </summary>
        public void RefreshGuildList()
        {
            _guilds.Clear();
            _guildEnrolls.Clear();
        }

        // request create 
        public void CreatGuildReq(string name)
        {
            GuildCreateReq rm = new GuildCreateReq();
            // The creator's role id is sent as its decimal string.
            rm.chair_man = Helper.MainRole.Id.ToString();
            rm.guild_name = name;
            _channel.Send((int)CSAction.CmdCsGuildCreateReq, rm);
        }

        private void CreatGuildRes(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildCreateRes>(extId);    
            // The create reply content is not read; a full guild fetch follows so all guild state
            // comes from one response.
            GetGuildReq();
        }

        //被同意时
        public void SetGuildApprovalTrap(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildApprovalTrap>(extId);    
            // 申请被同意
            if (t.agree)
            {
                // An accepted application loads the new guild, and every pending application is
                // dropped. A rejection removes only that guild's id.
                GetGuildReq();
                 _enrollGuildIDs.Clear();
            }
            else
            {
                 _enrollGuildIDs.Remove (t.guild_id);
            }
        }

        public void GetGuildReq()
        {
            _channel.Send((int)CSAction.CmdCsGuildGetReq);
        }



        public void GuildEnrollReq(ulong guildID)
        {
            GuildEnrollReq rm = new GuildEnrollReq();
            rm.guild_id = guildID;
            _channel.Send((int)CSAction.CmdCsGuildEnrollReq, rm);

        }
        private void EnrollGuildRes(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildEnrollRes>(extId);
            // Records the guild id the server confirmed, so the guild list can show it as applied.
            _enrollGuildIDs.Add(t.guild_id);
        }
        private void GuildEnrollTrap(MsgBody mb, int extId)
        {
            // A push about a new applicant reloads the whole applicant list instead of adding one
            // id.
            GetGuildEnrollReq();
        }
        public void SetGuildApprovalReq(ulong id, bool is_agree)
        {
            GuildApprovalReq rm = new GuildApprovalReq();
            rm.enroll_role_id = id;
            rm.is_agree = is_agree;
            _channel.Send((int)CSAction.CmdCsGuildApprovalReq, rm);
        }
        private void SetGuildApprovalRes(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildApprovalRes>(extId);
            // Removes the processed applicant from the local list using the role id returned by
            // the server.
            RemoveEnrollRole(t.enroll_role_id);
        }
        /// <summary>
        ///  removeid after aprover
        /// </summary>
        /// <param name="roleid"></param>
        public void RemoveEnrollRole(ulong roleid)
        {
            // Removes the first matching id only; the break right after Remove ends the loop, so
            // the list is not enumerated after it changes.
            foreach (ulong id in _guildEnrolls)
            {
                if (id == roleid)
                {
                    _guildEnrolls.Remove(id);
                    break;
                }
            }
        }

        public List<ulong> GetEnrollGuildss()
        {
            return _enrollGuildIDs;
        }
        public void GetGuildEnrollReq()
        {
            _channel.Send((int)CSAction.CmdCsGuildEnrollListGetReq);
        }

        private void GetGuildEnrollRes(MsgBody mb, int extId)
        {
            var t = mb.GetValue<GuildEnrollListGetRes>(extId);

            _guildEnrolls.Clear();
            // Both lists are reset here, and the auto-approve flag is synced from the same reply,
            // which requires _guildInfo to be set. Social info is then requested for every
            // applicant id.
            _enrollGuildIDs.Clear();
            _guildEnrolls.AddRange(t.enroll_ids);
            _guildInfo.auto_agree = t.auto_agree;

            SocialInfoGetReq mr = new SocialInfoGetReq();
            mr.role_ids.AddRange(t.enroll_ids);
            _channel.Send((int)CSAction.CmdCsScocialInfoGetReq, mr);
        }


        public void SetGuildKickoffReq(ulong roleId)
        {
            GuildKickoffReq rm = new GuildKickoffReq();
            rm.kickoffed_role_id = roleId;
            _channel.Send((int)CSAction.CmdCsGuildKickoffReq, rm);
        }

        private void SetGuildKickoffRes(MsgBody mb, int extId)
        {
            GuildKickoffRes res = mb.GetValue<GuildKickoffRes>(extId);
            GuildMemberInfo memberInfo = new GuildMemberInfo();
            // Finds the kicked member by id. When none matches, Remove gets a fresh object that is
            // not in the list and removes nothing.
            foreach (GuildMemberInfo item in _guildMembers)
            {
                if (item.id == res.kickoffed_role_id)
                {
                    memberInfo = item;
                    break;
                }
            }
            _guildMembers.Remove(memberInfo);
        }

        private void SetGuildKickoffTrap(MsgBody mb, int extId)
        {
            // Being kicked raises the leave-guild event and clears the guild name shown in the
            // player's own social info.
            EvtDispatcher.Dispatch((ushort)DisEvent.ptLeaveGuild);
            ResetFlag(string.Empty);
            return;
           
        }

        public void SetGuildAutoAgreeReq(bool autoAgree)
        {
            GuildAutoAgreeSetReq rm = new GuildAutoAgreeSetReq();
            rm.auto_agree = autoAgree;
            _channel.Send((int)CSAction.CmdCsGuildAutoAgreeSetReq, rm);
        }
        private void SetGuildAutoAgreeRes(MsgBody mb, int extId)
        {
            GuildAutoAgreeSetRes res = mb.GetValue<GuildAutoAgreeSetRes>(extId);
            // The flag is copied only when err_code is Success, so a failed request leaves the
            // stored setting unchanged.
            if (mb.err_code == (int)CSErr.Success)
            {
                _guildInfo.auto_agree = res.auto_agree;
            }
        }
        public void GuildOfficeAppointReq(ulong id, int office)
        {
            GuildOfficialAppointReq rm = new GuildOfficialAppointReq();
            rm.official = office;
            rm.target_role_id = id;
            _channel.Send((int)CSAction.CmdCsGuildOfficialAppointReq, rm);
        }
        private void SetGuildOfficialAppointRes(MsgBody mb, int extId)
        {
            GuildOfficialAppointRes res = mb.GetValue<GuildOfficialAppointRes>(extId);
            // Appointing someone as chairman is a transfer: the main role's entry drops to
            // VICE_CHAIRMAN, then the target's entry takes the new office.
            if (res.official == (int)LannonoCom.GUILD_MEMBER.CHAIRMAN)
            {
                foreach (GuildMemberInfo item in _guildMembers)
                {
                    if (item.id == Helper.MainRole.Id)
                    {
                        item.official = (int)LannonoCom.GUILD_MEMBER.VICE_CHAIRMAN;
                    }
                }
            }
            foreach (GuildMemberInfo item in _guildMembers)
            {
                if (item.id == res.target_role_id)
                {
                    item.official = res.official;
                    break;
                }
            }
        }
        public void GuildNoticePublish(string notice)
        {
            GuildNoticePublishNtf rm = new GuildNoticePublishNtf();
            rm.notice = notice;
            // Sent as a notification; no reply handler is registered for it here.
            _channel.Send((int)CSAction.CmdCsGuildNoticePublishNtf, rm);
        }
        public void LeaveGuildReq()
        {
            _channel.Send((int)CSAction.CmdCsGuildLeaveReq);
            Debug.Log("CmdGuildLeveReq");
        }

        public void GuildEnrollListClear()
        {
            // The local applicant list is emptied right away, without waiting for any reply.
            _channel.Send((int)CSAction.CmdCsGuildEnrollListClearNtf);
            _guildEnrolls.Clear();
        }

        private void ResetFlag(string guildName)
        {
            // Writes the guild name into the main role's cached social info and refreshes the role
            // display. Leave and kick pass an empty string.
            SocialInfoHash.Get(Helper.MainRole.Id).guild_name = guildName;
            EvtDispatcher.Dispatch((ushort)DisEvent.refreshRoleSetting);
        }
        private void GuildLeaveRes(MsgBody mb, int extId)
        {
            // Confirms the leave by clearing the guild name on the player's social info.
            ResetFlag(string.Empty);
            
        }
    }
}
