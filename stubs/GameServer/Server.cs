// Stand-in for the game server: accepts the client's frames on 127.0.0.1 and answers them from its in-memory state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Herm;
using Lannono.Proto.CS;
using ProtoBuf;
using ProtoBuf.Meta;

namespace GameServer
{
    /// <summary>
    /// The server: one handler per request id, all state (accounts, roles) in this instance. Frames are
    /// handled one at a time under one lock, whichever connection they come from.
    /// </summary>
    public partial class Server
    {
        private readonly object _lock = new object();
        private readonly Dictionary<int, Action<Session, MsgBody>> _handlers = new Dictionary<int, Action<Session, MsgBody>>();
        private readonly List<Session> _sessions = new List<Session>();
        private readonly TcpListener _listener;
        private readonly ServerData _data;
        private volatile bool _stopped;

        // State: accounts by name, roles by id.
        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        private readonly Dictionary<ulong, Role> _roles = new Dictionary<ulong, Role>();
        private ulong _nextRoleId = 1;
        private readonly Random _random = new Random();

        private Server(int port, ServerData data)
        {
            _data = data;
            _handlers[MsgNo.LoginReq] = OnLoginReq;
            _handlers[MsgNo.LoginListReq] = OnLoginListReq;
            _handlers[MsgNo.RoleCreateReq] = OnRoleCreateReq;
            _handlers[MsgNo.RoleRandNameReq] = OnRoleRandNameReq;
            _handlers[MsgNo.LoginEnterReq] = OnLoginEnterReq;
            _handlers[MsgNo.LoginReConnectReq] = OnLoginReConnectReq;
            _handlers[MsgNo.SkillGetComboSkillInfosReq] = OnSkillGetComboSkillInfosReq;
            _handlers[MsgNo.SpaceEnterReq] = OnSpaceEnterReq;
            _handlers[MsgNo.SpaceMoveRly] = OnSpaceMoveRly;
            _handlers[MsgNo.SocialInfoGetReq] = OnSocialInfoGetReq;
            _handlers[MsgNo.RankFetchReq] = OnRankFetchReq;
            _handlers[MsgNo.GuildGetReq] = OnGuildGetReq;
            _handlers[MsgNo.GuildListGetReq] = OnGuildListGetReq;
            _handlers[MsgNo.GuildCreateReq] = OnGuildCreateReq;
            _handlers[MsgNo.GuildEnrollReq] = OnGuildEnrollReq;
            _handlers[MsgNo.GuildMemberGetReq] = OnGuildMemberGetReq;
            _handlers[MsgNo.GuildNoticePublishNtf] = OnGuildNoticePublishNtf;
            _handlers[MsgNo.GuildLeaveReq] = OnGuildLeaveReq;
            _handlers[MsgNo.GuildEnrollListGetReq] = OnGuildEnrollListGetReq;
            _handlers[MsgNo.GuildEnrollListClearNtf] = OnGuildEnrollListClearNtf;
            _handlers[MsgNo.GuildApprovalReq] = OnGuildApprovalReq;
            _handlers[MsgNo.GuildAutoAgreeSetReq] = OnGuildAutoAgreeSetReq;
            _handlers[MsgNo.GuildKickoffReq] = OnGuildKickoffReq;
            _handlers[MsgNo.GuildOfficialAppointReq] = OnGuildOfficialAppointReq;
            _handlers[MsgNo.GuildBuildUpLevelReq] = OnGuildBuildUpLevelReq;
            _handlers[MsgNo.GuildBuildUpLevelImmReq] = OnGuildBuildUpLevelImmReq;
            _handlers[MsgNo.GuildSkillUpLevelReq] = OnGuildSkillUpLevelReq;
            _handlers[MsgNo.GuildSkillUpLevelImmReq] = OnGuildSkillUpLevelImmReq;
            _handlers[MsgNo.GuildShopBuyReq] = OnGuildShopBuyReq;
            _handlers[MsgNo.GuildQuestSubmitReq] = OnGuildQuestSubmitReq;
            _handlers[MsgNo.GuildGetAwardReq] = OnGuildGetAwardReq;
            _handlers[MsgNo.GuildNameGetReq] = OnGuildNameGetReq;
            _handlers[MsgNo.TeamCreateNtf] = OnTeamCreateNtf;
            _handlers[MsgNo.TeamGetReq] = OnTeamGetReq;
            _handlers[MsgNo.TeamConfigNtf] = OnTeamConfigNtf;
            _handlers[MsgNo.TeamLeaveNtf] = OnTeamLeaveNtf;
            _handlers[MsgNo.TeamApplyReq] = OnTeamApplyReq;
            _handlers[MsgNo.TeamApprovalNtf] = OnTeamApprovalNtf;
            _handlers[MsgNo.TeamApplyListClearNtf] = OnTeamApplyListClearNtf;
            _handlers[MsgNo.TeamInviteReq] = OnTeamInviteReq;
            _handlers[MsgNo.TeamBeInvitedReq] = OnTeamBeInvitedReq;
            _handlers[MsgNo.NearByTeamListGetReq] = OnNearByTeamListGetReq;
            _handlers[MsgNo.TeamListGetByRecruitReq] = OnTeamListGetByRecruitReq;
            _handlers[MsgNo.TeamApplyByRoleIdReq] = OnTeamApplyByRoleIdReq;
            _handlers[MsgNo.TeamKickoffNtf] = OnTeamKickoffNtf;
            _handlers[MsgNo.TeamTransferCaptainNtf] = OnTeamTransferCaptainNtf;
            _handlers[MsgNo.SpaceEnterCompletely] = OnSpaceEnterCompletely;
            _handlers[MsgNo.QuestAcceptReq] = OnQuestAcceptReq;
            _handlers[MsgNo.QuestEvtNtf] = OnQuestEvtNtf;
            _handlers[MsgNo.QuestCommitReq] = OnQuestCommitReq;
            _handlers[MsgNo.SpaceMapSwitchNtf] = OnSpaceMapSwitchNtf;
            _handlers[MsgNo.SpaceTransferReq] = OnSpaceTransferReq;
            _handlers[MsgNo.FightAttackRly] = OnFightAttackRly;
            _handlers[MsgNo.FightReviveNtf] = OnFightReviveNtf;
            _handlers[MsgNo.FightRestartNtf] = OnFightRestartNtf;
            _handlers[MsgNo.FightPKNtf] = OnFightPKNtf;
            _handlers[MsgNo.ItemUseReq] = OnItemUseReq;
            _handlers[MsgNo.ItemSortReq] = OnItemSortReq;
            _handlers[MsgNo.ItemSaleReq] = OnItemSaleReq;
            _handlers[MsgNo.EndNewFlagReq] = OnEndNewFlagReq;
            _handlers[MsgNo.EquipWearReq] = OnEquipWearReq;
            _handlers[MsgNo.SkillSlotUpdateReq] = OnSkillSlotUpdateReq;
            _handlers[MsgNo.EquipNextStrengthenLevelAttrsReq] = OnEquipNextStrengthenLevelAttrsReq;
            _handlers[MsgNo.EquipStrengthReq] = OnEquipStrengthReq;
            _handlers[MsgNo.SkillLearnReq] = OnSkillLearnReq;
            _handlers[MsgNo.SkillUpReq] = OnSkillUpReq;
            _handlers[MsgNo.RoleAttrPointAddReq] = OnRoleAttrPointAddReq;
            _handlers[MsgNo.MailGetReq] = OnMailGetReq;
            _handlers[MsgNo.MailReadNtf] = OnMailReadNtf;
            _handlers[MsgNo.MailDelNtf] = OnMailDelNtf;
            _handlers[MsgNo.MailAttachFetchReq] = OnMailAttachFetchReq;
            _handlers[MsgNo.MailSendReq] = OnMailSendReq;
            _handlers[MsgNo.FriendListReq] = OnFriendListReq;
            _handlers[MsgNo.FriendAddNtf] = OnFriendAddNtf;
            _handlers[MsgNo.FriendBeAddNtf] = OnFriendBeAddNtf;
            _handlers[MsgNo.FriendRemoveNtf] = OnFriendRemoveNtf;
            _handlers[MsgNo.FriendPullBlackNtf] = OnFriendPullBlackNtf;
            _handlers[MsgNo.SocialMappingIdReq] = OnSocialMappingIdReq;
            _handlers[MsgNo.IMChatRly] = OnIMChatRly;
            _handlers[MsgNo.GmCmdExeReq] = OnGmCmdExeReq;
            _handlers[MsgNo.SpaceMotionRly] = OnSpaceMotionRly;
            _handlers[MsgNo.EquipViewReq] = OnEquipViewReq;
            _handlers[MsgNo.RankFetchSelfReq] = OnRankFetchSelfReq;
            _handlers[MsgNo.DailyActGetRechargeInfoReq] = OnDailyActGetRechargeInfoReq;
            _handlers[MsgNo.DailyActRechargeFetchNtf] = OnDailyActRechargeFetchNtf;
            _handlers[MsgNo.PhaseActGetInfoReq] = OnPhaseActGetInfoReq;
            _handlers[MsgNo.PhaseActGetLevelInfoReq] = OnPhaseActGetLevelInfoReq;
            _handlers[MsgNo.PhaseActLevelFetchNtf] = OnPhaseActLevelFetchNtf;
            _handlers[MsgNo.DailyActGetLevelInfoReq] = OnDailyActGetLevelInfoReq;
            _handlers[MsgNo.DailyActLevelFetchNtf] = OnDailyActLevelFetchNtf;
            _handlers[MsgNo.DailyActGetSignInInfoReq] = OnDailyActGetSignInInfoReq;
            _handlers[MsgNo.DailyActSignInEveryDayFetchNtf] = OnDailyActSignInEveryDayFetchNtf;
            _handlers[MsgNo.DailyActSignInAddUpFetchNtf] = OnDailyActSignInAddUpFetchNtf;
            _handlers[MsgNo.DailyActGetOnlineInfoReq] = OnDailyActGetOnlineInfoReq;
            _handlers[MsgNo.DailyActOnlineFetchNtf] = OnDailyActOnlineFetchNtf;
            _handlers[MsgNo.DailyActGetSevenDayInfoReq] = OnDailyActGetSevenDayInfoReq;
            _handlers[MsgNo.DailyActSevenDaysFetchNtf] = OnDailyActSevenDaysFetchNtf;
            _handlers[MsgNo.DailyActGetGrowthFundInfoReq] = OnDailyActGetGrowthFundInfoReq;
            _handlers[MsgNo.DailyActGrowthFundBuyReq] = OnDailyActGrowthFundBuyReq;
            _handlers[MsgNo.DailyActGrowthFundFetchNtf] = OnDailyActGrowthFundFetchNtf;
            _handlers[MsgNo.DailyActGetLottoInfoReq] = OnDailyActGetLottoInfoReq;
            _handlers[MsgNo.DailyActLottoReq] = OnDailyActLottoReq;
            _handlers[MsgNo.DailyActGetMysteryShopInfoReq] = OnDailyActGetMysteryShopInfoReq;
            _handlers[MsgNo.DailyActMysteryShopBuyReq] = OnDailyActMysteryShopBuyReq;
            _handlers[MsgNo.PhaseActGetAttackInfoReq] = OnPhaseActGetAttackInfoReq;
            _handlers[MsgNo.PhaseActAttackFetchNtf] = OnPhaseActAttackFetchNtf;
            _handlers[MsgNo.PhaseActGetDungeonInfoReq] = OnPhaseActGetDungeonInfoReq;
            _handlers[MsgNo.PhaseActDungeonFetchNtf] = OnPhaseActDungeonFetchNtf;
            _handlers[MsgNo.PhaseActGetPrayInfoReq] = OnPhaseActGetPrayInfoReq;
            _handlers[MsgNo.PhaseActPrayReq] = OnPhaseActPrayReq;
            _handlers[MsgNo.PhaseActPrayFetchNtf] = OnPhaseActPrayFetchNtf;
            _handlers[MsgNo.ShopGetReq] = OnShopGetReq;
            _handlers[MsgNo.NPCShopBuyReq] = OnNPCShopBuyReq;
            _handlers[MsgNo.RoleGoldToBindGoldReq] = OnRoleGoldToBindGoldReq;
            _handlers[MsgNo.ExchangeListReq] = OnExchangeListReq;
            _handlers[MsgNo.ExchangeListSelfReq] = OnExchangeListSelfReq;
            _handlers[MsgNo.ExchangeListLogReq] = OnExchangeListLogReq;
            _handlers[MsgNo.ExchangePutOnReq] = OnExchangePutOnReq;
            _handlers[MsgNo.ExchangeBuyReq] = OnExchangeBuyReq;
            _handlers[MsgNo.ExchangePullOffReq] = OnExchangePullOffReq;
            _handlers[MsgNo.FTFSwapStartUpReq] = OnFTFSwapStartUpReq;
            _handlers[MsgNo.FTFSwapAgreeReq] = OnFTFSwapAgreeReq;
            _handlers[MsgNo.FTFSwapUpdateGoodsReq] = OnFTFSwapUpdateGoodsReq;
            _handlers[MsgNo.FTFSwapLockReq] = OnFTFSwapLockReq;
            _handlers[MsgNo.FTFSwapEnterReq] = OnFTFSwapEnterReq;
            _handlers[MsgNo.FTFSwapCancelReq] = OnFTFSwapCancelReq;
            _handlers[MsgNo.QuestActiveAwardGetReq] = OnQuestActiveAwardGetReq;
            _handlers[MsgNo.PlayingReadyReq] = OnPlayingReadyReq;
            _handlers[MsgNo.PlayingTeamReadyNtf] = OnPlayingTeamReadyNtf;
            _handlers[MsgNo.PlayingCancelNtf] = OnPlayingCancelNtf;
            _handlers[MsgNo.PlayingLeaveProtoReq] = OnPlayingLeaveProtoReq;
            _handlers[MsgNo.PlayingTowerNextFloorNtf] = OnPlayingTowerNextFloorNtf;
            _handlers[MsgNo.PlayingCountGetReq] = OnPlayingCountGetReq;
            _handlers[MsgNo.PlayingBossReq] = OnPlayingBossReq;
            _handlers[MsgNo.PlayingFightReportGetReq] = OnPlayingFightReportGetReq;
            _handlers[MsgNo.PlayingGetCityGuildAwardListReq] = OnPlayingGetCityGuildAwardListReq;
            _handlers[MsgNo.PlayingGetCityGuildAwardReq] = OnPlayingGetCityGuildAwardReq;
            _handlers[MsgNo.EquipRefineNewReq] = OnEquipRefineNewReq;
            _handlers[MsgNo.EquipRefineUpgradeReq] = OnEquipRefineUpgradeReq;
            _handlers[MsgNo.EquipRefineDeleteReq] = OnEquipRefineDeleteReq;
            _handlers[MsgNo.ItemComposeReq] = OnItemComposeReq;
            _handlers[MsgNo.DecomposeItemReq] = OnDecomposeItemReq;
            _handlers[MsgNo.EquipDurableFixReq] = OnEquipDurableFixReq;
            _handlers[MsgNo.EquipViewOtherReq] = OnEquipViewOtherReq;

            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Name = "GameServer accept";
            accept.Start();
        }

        /// <summary>
        /// Listens on 127.0.0.1 at the port of the Dir table's server row (the data files in the output
        /// folder's Resources/Data).
        /// </summary>
        public static Server StartFromData()
        {
            ServerData data = ServerData.Load();
            return new Server(data.Port, data);
        }

        /// <summary>
        /// Listens on 127.0.0.1 at port; the tables are read as StartFromData reads them.
        /// </summary>
        public static Server Start(int port)
        {
            return new Server(port, ServerData.Load());
        }

        /// <summary>
        /// Stops listening and closes every connection.
        /// </summary>
        public void Stop()
        {
            _stopped = true;
            _listener.Stop();
            lock (_lock)
            {
                foreach (Session session in _sessions.ToArray())
                {
                    session.Close();
                }
                _sessions.Clear();
            }
        }

        private void Accept()
        {
            while (!_stopped)
            {
                Socket socket;
                try
                {
                    socket = _listener.AcceptSocket();
                }
                catch (Exception)
                {
                    return;
                }
                socket.NoDelay = true;
                Session session = new Session(this, socket);
                lock (_lock)
                {
                    _sessions.Add(session);
                }
                session.Start();
            }
        }

        internal void OnFrame(Session session, MsgBody mb)
        {
            lock (_lock)
            {
                Action<Session, MsgBody> handler;
                if (!_stopped && _handlers.TryGetValue(mb.msg_id, out handler))
                {
                    handler(session, mb);
                }
            }
        }

        internal void OnClosed(Session session)
        {
            lock (_lock)
            {
                LeaveSight(session);
                _sessions.Remove(session);
            }
        }

        /// <summary>
        /// Sends msg (null: no body) as message id, for the unit unitId, with the status err.
        /// </summary>
        private static void Send(Session session, int id, object msg, ulong unitId = 0, int err = 0)
        {
            MsgBody mb = new MsgBody();
            mb.msg_id = id;
            mb.unit_id = unitId;
            mb.err_code = err;
            if (msg != null)
            {
                Extensible.AppendValue(RuntimeTypeModel.Default, mb, id, DataFormat.Default, msg);
            }
            MemoryStream body = new MemoryStream();
            Serializer.Serialize(body, mb);
            session.Send(body.ToArray());
        }
    }
}
