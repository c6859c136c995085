/*
 * Keeps the client's mail cache, keyed by mail id, in step with the server. Init must run first:
 * it takes Helper.Channel and registers the reply and trap handlers. After that, MailGetReq
 * fetches the list, the read, send, attachment-fetch and delete calls send messages, and the
 * handlers fold replies back into the cache. A mail list reply is stored only once the social info
 * of every type 2 mail's sender is cached. A send trap raises the new-mail flag, which stays up
 * until the next list request.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Net;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Herm;

namespace Lannono.Logic.Social {
	public class MailMgr : Singleton<MailMgr> {
		private Dictionary<ulong, MailInfo> _mailInfos = new Dictionary<ulong, MailInfo>();
		private bool _getNewMail;
		private Channel _channel;
		public Dictionary<ulong, MailInfo> MailInfos => _mailInfos;
		public bool GetNewMail => _getNewMail;

		public void Init() {
			_channel = Helper.Channel;
			_channel.Register(MsgCmd.GetMailRes, OnMailGetRes);
			_channel.Register(MsgCmd.MailSendRes, OnMailSendRes);
			_channel.Register(MsgCmd.MailSendTrap, OnMailSendTrap);
			_channel.Register(MsgCmd.MailAttachFetchRes, MailAttachFetchRes);
			_channel.Register(MsgCmd.MailAttachFetchTrap, MailAttachFetchRes);
		}

		public void MailGetReq() {
			_channel.Send(MsgCmd.GetMailReq);
			// The new-mail flag is cleared as soon as the list is asked for, not when the reply
			// arrives.
			_getNewMail = false;
		}

		private void OnMailGetRes(MsgBody mb, int extId) {
			MailGetRes rsp = mb.GetValue<MailGetRes>(extId);
			List<ulong> ids = new List<ulong>();
			foreach (MailInfo info in rsp.mail_infos) {
				if (info.type == 2) {
					ids.Add(info.sender_id);
				}
			}
			// If any of those senders is missing from SocialInfoHash, nothing is stored this time;
			// PeekSocialInfos has sent the lookup along with this command and message. Mails
			// already cached are overwritten by id.
			if (SocialInfoHash.PeekSocialInfos(ids, MsgCmd.GetMailRes, mb)) {
				foreach (MailInfo info in rsp.mail_infos) {
					if (!_mailInfos.ContainsKey(info.id)) {
						_mailInfos.Add(info.id, info);
					} else {
						_mailInfos[info.id] = info;
					}
				}
			}
			// Dispatched with true whether or not the mails were stored.
			EvtDispatcher.Dispatch((int)EvtType.MailAttachFetch, true);

		}
		public void MailReadNtf(MailInfo info) {
			MailReadNtf ntf = new MailReadNtf();
			ntf.mail_id = info.id;
			_channel.Send(MsgCmd.ReadMailNtf, ntf);
			// The mail must already be cached, or the indexer throws KeyNotFoundException.
			_mailInfos[info.id].is_open = false;
		}
		public void MailSendReq(MailInfo info,MailType type,MailSendTarget target,ulong id) {
			MailSendReq ntf = new MailSendReq();
			ntf.mail_info = info;
			ntf.type = (int)type;
			ntf.target = (int)target;
			ntf.receiver_id = id;
			_channel.Send(MsgCmd.MailSendReq, ntf);
		}
		private void OnMailSendRes(MsgBody mb, int extId) {
			mb.GetValue<MailSendRes>(extId);
		}
		private void OnMailSendTrap(MsgBody mb, int extId) {
			_getNewMail = true;
			EvtDispatcher.Dispatch((int)EvtType.ErrorTips, "ui_mail_trap");
		}

		public void MailAttachFetchReq(ulong id) {
			MailAttachFetchReq req = new MailAttachFetchReq();
			req.mail_id = id;
			_channel.Send(MsgCmd.MailAttachFetchReq, req);
		}
		/// <summary>
		/// Serves both the fetch reply and the fetch trap, and every id must already be cached. A
		/// count of 0 sets that mail's attach_state to 3 and empties its attachments, while any
		/// nonzero count makes the event carry false. E.g. counts 0 and 2 clear the first mail and
		/// dispatch false.
		/// </summary>
		private void MailAttachFetchRes(MsgBody mb, int extId) {
			bool GetRewardsFromAll = true;
			MailAttachFetchRes rsp = mb.GetValue<MailAttachFetchRes>(extId);
			for (int i = 0; i < rsp.mail_ids.Count; i++) {
				if (rsp.mail_ids[i].count == 0) {
					_mailInfos[rsp.mail_ids[i].id].attach_state = 3;
					_mailInfos[rsp.mail_ids[i].id].equips.Clear();
					_mailInfos[rsp.mail_ids[i].id].generals.Clear();
					_mailInfos[rsp.mail_ids[i].id].items.Clear();
				} else {
					GetRewardsFromAll = false;
				}
			}
			EvtDispatcher.Dispatch((int)EvtType.MailAttachFetch, GetRewardsFromAll);
		}
		public void MailDeleteNtf(ulong id) {
			MailDelNtf ntf = new MailDelNtf();
			ntf.mail_id = id;
			// The mail leaves the cache before the server is told.
			_mailInfos.Remove(id);
			_channel.Send(MsgCmd.MailDelNtf, ntf);

		}
	}
}
