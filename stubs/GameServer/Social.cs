// Stand-in for the game server: mail, friends, chat (with its GM commands and emotes) and the roles' rank lists.
using System;
using System.Collections.Generic;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;

namespace GameServer
{
    public partial class Server
    {
        // Mail boxes by role id, made at the role's first mail request (or first mail received).
        private readonly Dictionary<ulong, List<MailInfo>> _mailBoxes = new Dictionary<ulong, List<MailInfo>>();
        private ulong _nextMailId = 1;

        // The welcome mail every role finds in its box (the server's own rule): a system mail whose sender id
        // is its MailContentHash row, with a few potions and a stone attached.
        private const int WelcomeMailContent = 1;
        private static readonly int[][] _welcomeItems = { new[] { 20001, 3 }, new[] { 20002, 3 }, new[] { 30001, 1 } };
        // attach_state of a mail whose attachments are still to be claimed (0: none, 3: claimed, MailMgr).
        private const int AttachWaiting = 1;
        private const int AttachClaimed = 3;

        private List<MailInfo> MailBox(Role role)
        {
            List<MailInfo> box;
            if (!_mailBoxes.TryGetValue(role.Id, out box))
            {
                box = new List<MailInfo>();
                _mailBoxes.Add(role.Id, box);
                MailInfo welcome = NewMail((int)MailType.SYSTEM, WelcomeMailContent);
                foreach (int[] stack in _welcomeItems)
                {
                    ItemInfo item = new ItemInfo();
                    item.data_id = stack[0];
                    item.overlap_count = stack[1];
                    welcome.items.Add(item);
                }
                welcome.attach_state = AttachWaiting;
                box.Add(welcome);
            }
            return box;
        }

        private MailInfo NewMail(int type, ulong senderId)
        {
            MailInfo mail = new MailInfo();
            mail.id = _nextMailId++;
            mail.type = type;
            mail.sender_id = senderId;
            mail.time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // is_open marks a mail not read yet: reading clears it (MailMgr.MailReadNtf, MailItem.SetMailState).
            mail.is_open = true;
            return mail;
        }

        // GetMailReq (no body) -> MailGetRes: the role's whole box.
        private void OnMailGetReq(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            MailGetRes res = new MailGetRes();
            res.mail_infos.AddRange(MailBox(session.Role));
            Send(session, MsgNo.MailGetRes, res);
        }

        // ReadMailNtf: the mail is read.
        private void OnMailReadNtf(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            ulong id = mb.GetValue<MailReadNtf>(MsgNo.MailReadNtf).mail_id;
            MailInfo mail = MailBox(session.Role).Find(m => m.id == id);
            if (mail != null)
            {
                mail.is_open = false;
            }
        }

        // MailDelNtf: the mail leaves the box, attachments and all.
        private void OnMailDelNtf(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            ulong id = mb.GetValue<MailDelNtf>(MsgNo.MailDelNtf).mail_id;
            MailBox(session.Role).RemoveAll(m => m.id == id);
        }

        // MailAttachFetchReq (mail id, 0: every mail) -> the attached items enter the bag (ItemAddTrap), then
        // MailAttachFetchRes: per mail with attachments, count 0 when claimed, else the number of stacks that
        // found no room in the bag (the mail keeps them).
        private void OnMailAttachFetchReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ulong id = mb.GetValue<MailAttachFetchReq>(MsgNo.MailAttachFetchReq).mail_id;
            MailAttachFetchRes res = new MailAttachFetchRes();
            ItemAddTrap added = new ItemAddTrap();
            foreach (MailInfo mail in MailBox(role))
            {
                if ((id != 0 && mail.id != id) || mail.attach_state != AttachWaiting)
                {
                    continue;
                }
                IdCount result = new IdCount();
                result.id = mail.id;
                if (role.Items.Count + mail.items.Count > BagSize)
                {
                    result.count = mail.items.Count;
                }
                else
                {
                    foreach (ItemInfo attached in mail.items)
                    {
                        ItemInfo item = NewItem(attached.data_id, attached.overlap_count);
                        role.Items.Add(item);
                        added.item_infos.Add(item);
                    }
                    mail.items.Clear();
                    mail.attach_state = AttachClaimed;
                }
                res.mail_ids.Add(result);
            }
            if (added.item_infos.Count > 0)
            {
                Send(session, MsgNo.ItemAddTrap, added);
            }
            Send(session, MsgNo.MailAttachFetchRes, res);
        }

        // MailSendReq -> MailSendRes; the mail goes to the receiver's box, and MailSendTrap tells the receiver
        // if it is playing.
        private void OnMailSendReq(Session session, MsgBody mb)
        {
            Role role;
            MailSendReq req = mb.GetValue<MailSendReq>(MsgNo.MailSendReq);
            if (session.Role == null || req.mail_info == null || !_roles.TryGetValue(req.receiver_id, out role))
            {
                Send(session, MsgNo.MailSendRes, null, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            MailInfo mail = NewMail((int)MailType.ROLE, session.Role.Id);
            mail.title = req.mail_info.title;
            mail.content = req.mail_info.content;
            MailBox(role).Add(mail);
            Send(session, MsgNo.MailSendRes, new MailSendRes());
            SendToRole(role.Id, MsgNo.MailSendTrap, null);
        }

        // Friend lists by role id, then by list (FriendType's values: 1 friends, 2 applications, 3 blacklist, ...).
        private readonly Dictionary<ulong, Dictionary<int, List<ulong>>> _friendLists = new Dictionary<ulong, Dictionary<int, List<ulong>>>();

        private List<ulong> FriendList(ulong roleId, FriendType type)
        {
            Dictionary<int, List<ulong>> lists;
            if (!_friendLists.TryGetValue(roleId, out lists))
            {
                lists = new Dictionary<int, List<ulong>>();
                _friendLists.Add(roleId, lists);
            }
            List<ulong> list;
            if (!lists.TryGetValue((int)type, out list))
            {
                list = new List<ulong>();
                lists.Add((int)type, list);
            }
            return list;
        }

        private void SendToRole(ulong roleId, int id, object msg)
        {
            Session session = SessionOf(roleId);
            if (session != null)
            {
                Send(session, id, msg);
            }
        }

        // FriendListReq -> FriendListRes: the role's list of that type.
        private void OnFriendListReq(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            FriendListRes res = new FriendListRes();
            res.friend_type = mb.GetValue<FriendListReq>(MsgNo.FriendListReq).friend_type;
            res.role_ids.AddRange(FriendList(session.Role.Id, (FriendType)res.friend_type));
            Send(session, MsgNo.FriendListRes, res);
        }

        // FriendAddNtf: the request joins the other role's applications (FriendAddTrap tells it if it plays),
        // unless that role has blacklisted this one or they are friends already.
        private void OnFriendAddNtf(Session session, MsgBody mb)
        {
            ulong to = mb.GetValue<FriendAddNtf>(MsgNo.FriendAddNtf).role_id;
            if (session.Role == null || to == session.Role.Id || !_roles.ContainsKey(to) ||
                FriendList(to, FriendType.Black).Contains(session.Role.Id) || FriendList(to, FriendType.Friend).Contains(session.Role.Id))
            {
                return;
            }
            List<ulong> applies = FriendList(to, FriendType.Apply);
            if (!applies.Contains(session.Role.Id))
            {
                applies.Add(session.Role.Id);
            }
            FriendAddTrap trap = new FriendAddTrap();
            trap.apply_role_id = session.Role.Id;
            SendToRole(to, MsgNo.FriendAddTrap, trap);
        }

        // FriendBeAddNtf: the application leaves the list; agreed, each role joins the other's friends and
        // FriendBeAddTrap names the new friend to each (the one that plays); refused, the applicant is told.
        private void OnFriendBeAddNtf(Session session, MsgBody mb)
        {
            Role role = session.Role;
            FriendBeAddNtf ntf = mb.GetValue<FriendBeAddNtf>(MsgNo.FriendBeAddNtf);
            if (role == null || !FriendList(role.Id, FriendType.Apply).Remove(ntf.apply_role_id))
            {
                return;
            }
            FriendBeAddTrap toApplicant = new FriendBeAddTrap();
            toApplicant.be_add_role_id = role.Id;
            toApplicant.is_agree = ntf.is_agree;
            if (ntf.is_agree)
            {
                FriendList(role.Id, FriendType.Friend).Add(ntf.apply_role_id);
                FriendList(ntf.apply_role_id, FriendType.Friend).Add(role.Id);
                FriendBeAddTrap toSelf = new FriendBeAddTrap();
                toSelf.be_add_role_id = ntf.apply_role_id;
                toSelf.is_agree = true;
                Send(session, MsgNo.FriendBeAddTrap, toSelf);
            }
            SendToRole(ntf.apply_role_id, MsgNo.FriendBeAddTrap, toApplicant);
        }

        // FriendRemoveNtf: the role leaves the list; a friendship ends on both sides.
        private void OnFriendRemoveNtf(Session session, MsgBody mb)
        {
            FriendRemoveNtf ntf = mb.GetValue<FriendRemoveNtf>(MsgNo.FriendRemoveNtf);
            if (session.Role == null)
            {
                return;
            }
            FriendList(session.Role.Id, (FriendType)ntf.type).Remove(ntf.role_id);
            if ((FriendType)ntf.type == FriendType.Friend)
            {
                FriendList(ntf.role_id, FriendType.Friend).Remove(session.Role.Id);
            }
        }

        // FriendPullBlackNtf: the role is blacklisted; it stops being a friend (on both sides) or an applicant.
        private void OnFriendPullBlackNtf(Session session, MsgBody mb)
        {
            ulong id = mb.GetValue<FriendPullBlackNtf>(MsgNo.FriendPullBlackNtf).role_id;
            if (session.Role == null || !_roles.ContainsKey(id))
            {
                return;
            }
            FriendList(session.Role.Id, FriendType.Friend).Remove(id);
            FriendList(id, FriendType.Friend).Remove(session.Role.Id);
            FriendList(session.Role.Id, FriendType.Apply).Remove(id);
            List<ulong> black = FriendList(session.Role.Id, FriendType.Black);
            if (!black.Contains(id))
            {
                black.Add(id);
            }
        }

        // SocialMappingIdReq (a role name) -> SocialMappingIdRes: the id of the role of that name, 0 when none.
        private void OnSocialMappingIdReq(Session session, MsgBody mb)
        {
            string name = mb.GetValue<SocialMappingIdReq>(MsgNo.SocialMappingIdReq).name;
            SocialMappingIdRes res = new SocialMappingIdRes();
            foreach (Role role in _roles.Values)
            {
                if (role.Info.name == name)
                {
                    res.id = role.Id;
                }
            }
            Send(session, MsgNo.SocialMappingIdRes, res);
        }

        // IM_Chat_Rly: the message, signed with the sender's role, goes to the other roles that play and may hear
        // it (the sender shows its own at once): the world (and the system channel) to all, a whisper to its
        // receiver, the guild channel to the guild's members; none reaches a role that blacklisted the sender.
        private void OnIMChatRly(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            IMChatRly rly = mb.GetValue<IMChatRly>(MsgNo.IMChatRly);
            rly.sender_id = role.Id;
            rly.sender_name = role.Info.name;
            rly.sender_classes = role.Info.classes;
            rly.sender_gender = role.Info.gender;
            ServerGuild guild;
            _guildOf.TryGetValue(role.Id, out guild);
            foreach (Session other in _sessions)
            {
                ServerGuild otherGuild;
                if (other == session || other.Role == null || FriendList(other.Role.Id, FriendType.Black).Contains(role.Id))
                {
                    continue;
                }
                switch ((ChannelType)rly.channel)
                {
                    case ChannelType.World:
                    case ChannelType.System:
                        break;
                    case ChannelType.Whisper:
                        if (other.Role.Id != rly.receiver_id)
                        {
                            continue;
                        }
                        break;
                    case ChannelType.Guild:
                        if (guild == null || !_guildOf.TryGetValue(other.Role.Id, out otherGuild) || otherGuild != guild)
                        {
                            continue;
                        }
                        break;
                    default:
                        continue;
                }
                Send(other, MsgNo.IMChatRly, rly);
            }
        }

        // The GM commands' money (ItemHash's money rows): gold, bind gold, points (diamonds) and bind points (coupons).
        private static readonly Dictionary<string, MoneyType> _gmMoney = new Dictionary<string, MoneyType>
        {
            { "-AddGold", MoneyType.MtGold }, { "-AddBindGold", MoneyType.MtBind }, { "-AddPoint", MoneyType.MtDiamondBind }, { "-AddBindPoint", MoneyType.MtCoupon },
        };

        // GmCmdExeReq: the command the chat sends ("-Name arg ..."), run on the role: -AddGold/-AddBindGold/-AddPoint/
        // -AddBindPoint n add money, -SetLevel n sets the level (1 to RoleMaxLevel, offering the quests it lets the role
        // take), both told by RoleInfoTrap; -AddItem id count bind puts an ItemHash item in the bag (or its money),
        // -AddSkill id level gives a SkillHash skill at that level (SkillInfoTrap). An unknown command, or one with
        // arguments out of the rows, is refused: the money as it stands, status ERR_SYSTEM.
        private void OnGmCmdExeReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            string[] words = mb.GetValue<GmCmdExeReq>(MsgNo.GmCmdExeReq).gm_cmd.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int[] args = new int[words.Length];
            for (int i = 1; i < words.Length; i++)
            {
                if (!int.TryParse(words[i], out args[i]))
                {
                    words[0] = "";
                }
            }
            MoneyType money;
            if (words.Length == 2 && _gmMoney.TryGetValue(words[0], out money) && args[1] > 0)
            {
                AddMoney(role, (int)money, args[1]);
            }
            else if (words.Length == 2 && words[0] == "-SetLevel" && args[1] >= 1 && args[1] <= _misc.Value["RoleMaxLevel"])
            {
                role.Info.level = args[1];
                OfferQuests(session, role);
            }
            else if (words.Length == 4 && words[0] == "-AddItem" && _itemRows.Value.ContainsKey(args[1]) && args[2] > 0)
            {
                GiveItem(session, role, args[1], args[2], args[3] != 0);
            }
            else if (words.Length == 3 && words[0] == "-AddSkill" && _data.Skills.ContainsKey(args[1]) && args[2] > 0)
            {
                SkillInfo skill = role.Skills.Find(s => s.id == args[1]);
                if (skill == null)
                {
                    skill = new SkillInfo();
                    skill.id = args[1];
                    role.Skills.Add(skill);
                }
                skill.level = args[2];
                SkillInfoTrap trap = new SkillInfoTrap();
                trap.skill_info = skill;
                Send(session, MsgNo.SkillInfoTrap, trap, role.Id);
                return;
            }
            else
            {
                SendMoney(session, role, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            SendMoney(session, role);
        }

        // SPACE_MOTION_RLY: the role plays an emote; the other roles in its view see it (the message for that role's unit).
        private void OnSpaceMotionRly(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            SpaceMotionRly rly = mb.GetValue<SpaceMotionRly>(MsgNo.SpaceMotionRly);
            rly.id = role.Id;
            foreach (Session other in InSight(session))
            {
                Send(other, MsgNo.SpaceMotionRly, rly, role.Id);
            }
        }

        // Equip_View_Req (an item link in chat) -> Equip_View_Res: that equipment of that role, worn or in its bag.
        private void OnEquipViewReq(Session session, MsgBody mb)
        {
            EquipViewReq req = mb.GetValue<EquipViewReq>(MsgNo.EquipViewReq);
            Role role;
            if (!_roles.TryGetValue(req.role_id, out role))
            {
                return;
            }
            EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == req.equip_id);
            if (equip != null)
            {
                EquipViewRes res = new EquipViewRes();
                res.equip = equip;
                Send(session, MsgNo.EquipViewRes, res);
            }
        }

        // The roles' rank list of the type from beg_pos (0-based), at most count rows: by level (RANK_EXP) or by fight
        // power (RANK_FIGHT), the higher first, then the older role; other types rank no roles.
        private List<RankItem> RoleRank(RankType type, long begPos, long count)
        {
            List<Role> ranked = new List<Role>(_roles.Values);
            Func<Role, long> value;
            switch (type)
            {
                case RankType.RANK_EXP:
                    value = r => r.Info.level;
                    break;
                case RankType.RANK_FIGHT:
                    value = r => r.Attr.fight_power;
                    break;
                default:
                    return new List<RankItem>();
            }
            ranked.Sort((a, b) => value(a) != value(b) ? value(b).CompareTo(value(a)) : a.Id.CompareTo(b.Id));
            List<RankItem> items = new List<RankItem>();
            for (long i = begPos; i < ranked.Count && i < begPos + count; i++)
            {
                items.Add(new RankItem { id = ranked[(int)i].Id, rank = (int)i + 1, value = value(ranked[(int)i]) });
            }
            return items;
        }

        // RankFetchSelfReq -> RankFetchSelfRes: the role's place in that rank list, 0 when it has none.
        private void OnRankFetchSelfReq(Session session, MsgBody mb)
        {
            if (session.Role == null)
            {
                return;
            }
            RankFetchSelfRes res = new RankFetchSelfRes();
            RankItem self = RoleRank(mb.GetValue<RankFetchSelfReq>(MsgNo.RankFetchSelfReq).type, 0, _roles.Count).Find(i => i.id == session.Role.Id);
            res.rank = self != null ? self.rank : 0;
            Send(session, MsgNo.RankFetchSelfRes, res);
        }
    }
}
