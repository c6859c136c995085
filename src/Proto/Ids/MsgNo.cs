/*
 * Gives every protocol message a four-digit int id, grouped by module in ranges from 1801 up to
 * 7211, and each module's values rise in declaration order. NtfCode, ProtoDefine, Protocal and
 * SSPacketID define their members from these fields, so each alias carries the same number as the
 * MsgNo entry it names. The fields are const, so the compiler copies each value into every use,
 * enum members included. After a renumbering, every assembly that reads a value must be rebuilt,
 * or it keeps the old number. The enums that alias these ids need constant initializers, so the
 * fields must stay const rather than static readonly.
 */
namespace Lannono.Proto.CS
{
    /// <summary>
    /// The one numbering of the protocol's messages. Every message-id name of the code (MsgCmd,
    /// MID, CSAction, Cs.CSMsgId, ...) takes its values from here, so a message sent under one name
    /// reaches the handler registered under another. A constant is named after the message class
    /// it carries (or after the message, when it has no body class).
    /// Rules: ids are four digits grouped by module (1000-9999, clear of protobuf's reserved
    /// 19000-19999 and above MsgBody's header fields); the answer to a request is numbered
    /// request + 1 (Channel.SendRepeat relies on it).
    /// </summary>
    public static class MsgNo
    {
        // 18xx login, server list, anti-addiction
        public const int LoginListReq = 1801;
        /// <summary>
        /// LoginListReq 1801 + 1 = 1802. The number 1802 is also CSErr.ErrAlreadyInGuild, but that
        /// value travels in MsgBody.err_code rather than as a message id, so the two never meet.
        /// </summary>
        public const int LoginListRes = 1802;
        public const int LoginReq = 1803;
        public const int LoginRes = 1804;
        public const int LoginEnterReq = 1805;
        public const int LoginEnterRes = 1806;
        /// <summary>
        /// The request + 1 pairing gives LoginReConnectReq 1807 and LoginReConnectRes 1808.
        /// </summary>
        public const int LoginReConnectReq = 1807;
        public const int LoginReConnectRes = 1808;
        public const int ServerGetReq = 1809;
        public const int ServerGetRes = 1810;
        public const int AntiAddictionRegisterReq = 1811;
        /// <summary>
        /// The names of this pair differ, but the number still pairs them: AntiAddictionRegisterReq
        /// 1811 + 1 = 1812. This constant is therefore the answer awaited for that request.
        /// </summary>
        public const int AntiAddctionInfoRes = 1812;

        // 20xx role
        public const int RoleCreateReq = 2013;
        /// <summary>
        /// RoleCreateReq 2013 + 1 = 2014. The role module's numbers then skip ahead to 2020, so ids
        /// between them are free for new role messages.
        /// </summary>
        public const int RoleCreateRes = 2014;
        public const int RoleInfoRes = 2020;
        public const int RoleAttrRes = 2021;
        public const int RoleInfoTrap = 2022;       // money, exp and level changes
        public const int RoleAttrTrap = 2024;       // attributes and fight power
        public const int RoleRandNameReq = 2027;
        public const int RoleRandNameRes = 2028;
        public const int RoleAttrPointAddReq = 2031;
        public const int RoleAttrPointAddRes = 2032;
        public const int RoleGoldToBindGoldReq = 2041;
        public const int SocialAlwaysRoleNtf = 2043;

        // 24xx skill
        public const int SkillGetComboSkillInfosReq = 2401;
        /// <summary>
        /// SkillGetComboSkillInfosReq 2401 is answered by 2402. Skill requests use odd numbers and
        /// their answers the next even one, up to SkillSlotUpdateRes 2408.
        /// </summary>
        public const int SkillGetComboSkillInfosRes = 2402;
        public const int SkillLearnReq = 2403;
        public const int SkillLearnRes = 2404;
        public const int SkillUpReq = 2405;
        public const int SkillUpRes = 2406;
        public const int SkillSlotUpdateReq = 2407;
        public const int SkillSlotUpdateRes = 2408;
        public const int SkillInfosTrap = 2410;
        /// <summary>
        /// SkillInfosTrap is 2410 and SkillInfoTrap is 2411. The names differ by one letter, but
        /// they are separate ids, and a handler registered for one is not called for the other.
        /// </summary>
        public const int SkillInfoTrap = 2411;
        public const int SkillSlotInfosTrap = 2412;

        // 25xx item
        public const int ItemGetRes = 2502;
        public const int ItemUseReq = 2503;
        public const int ItemUseRes = 2504;
        public const int ItemSortReq = 2505;
        public const int ItemSaleReq = 2507;
        public const int ItemDelReq = 2509;
        public const int EndNewFlagReq = 2511;
        public const int ItemAddTrap = 2514;
        /// <summary>
        /// Protocal.EquipDelTrap takes this value, 2515. Equipment code and item code therefore
        /// register for the same deletion message.
        /// </summary>
        public const int ItemDelTrap = 2515;
        public const int ItemComposeReq = 2517;
        public const int ItemComposeRes = 2518;
        /// <summary>
        /// The name order differs from ItemComposeReq, but the pairing is the same:
        /// DecomposeItemReq 2519 + 1 = DecomposeItemRes 2520.
        /// </summary>
        public const int DecomposeItemReq = 2519;
        public const int DecomposeItemRes = 2520;

        // 26xx equipment
        public const int EquipWearReq = 2601;
        public const int EquipGridsTrap = 2602;
        public const int EquipPosLevelTrap = 2604;
        public const int EquipGridTrap = 2606;
        public const int EquipsTrap = 2608;
        /// <summary>
        /// EquipsTrap 2608 and EquipTrap 2609 are consecutive values, and both are mirrored by
        /// Protocal. Each is still a distinct id, so registering one does not catch the other.
        /// </summary>
        public const int EquipTrap = 2609;
        public const int EquipDurableTrap = 2610;
        public const int EquipDurableFixReq = 2611;
        public const int EquipDurableFixRes = 2612;
        /// <summary>
        /// EquipStrengthReq 2613 is answered by 2614. Both ProtoDefine.EquipStrengthRes and
        /// Protocal.EquipStrengthRes equal 2614, so a handler under either enum gets the same
        /// answer.
        /// </summary>
        public const int EquipStrengthReq = 2613;
        public const int EquipStrengthRes = 2614;
        /// <summary>
        /// EquipNextStrengthenLevelAttrsReq 2615 is answered by 2616, which
        /// ProtoDefine.EquipNextStrengthenLevelAttrsRes also carries. Protocal lists the request,
        /// 2615, under the same name.
        /// </summary>
        public const int EquipNextStrengthenLevelAttrsReq = 2615;
        public const int EquipNextStrengthenLevelAttrsRes = 2616;
        public const int EquipRefineNewReq = 2619;
        public const int EquipRefineNewRes = 2620;
        public const int EquipRefineDeleteReq = 2621;
        public const int EquipRefineDeleteRes = 2622;
        public const int EquipRefineUpgradeReq = 2623;
        public const int EquipRefineUpgradeRes = 2624;
        public const int EquipRefineRandomRes = 2626;
        /// <summary>
        /// This request, 2631, is a different message from EquipViewReq 5521 in the chat range.
        /// Each is paired with its own answer, 2632 and 5522.
        /// </summary>
        public const int EquipViewOtherReq = 2631;
        public const int EquipViewOtherRes = 2632;

        // 30xx quest
        public const int QuestGetRes = 3002;
        public const int QuestAcceptReq = 3003;
        public const int QuestAcceptRes = 3004;
        public const int QuestCommitReq = 3005;
        /// <summary>
        /// SSPacketID.ID_SS2CL_GAME_REMOVE_QUEST_NTF equals this commit answer, 3006.
        /// SSPacketID.ID_SS2CL_GAME_COMMIT_QUEST_REQ equals the request above it, 3005.
        /// </summary>
        public const int QuestCommitRes = 3006;
        public const int QuestNewTrap = 3007;
        public const int QuestCompleteTrap = 3008;
        /// <summary>
        /// Five SSPacketID members equal this value, 3009, so they are equal enum values. A C#
        /// switch over SSPacketID can hold only one case label for 3009, because two labels with
        /// the same constant do not compile.
        /// </summary>
        public const int QuestCondTrap = 3009;
        public const int QuestEvtNtf = 3010;
        public const int QuestActiveAwardGetReq = 3011;
        public const int QuestActiveAwardGetRes = 3012;
        public const int QuestActiveCountTrap = 3013;
        /// <summary>
        /// SSPacketID.ID_SS2CL_GAME_CHANGE_SCENE_SCRIPT_AREA_STATE_NTF is defined from this value,
        /// 3015.
        /// </summary>
        public const int QuestSceneScriptAreaStateNtf = 3015;

        // 31xx daily activities
        public const int DailyActLottoReq = 3120;
        /// <summary>
        /// DailyActLottoReq 3120 + 1 = 3121. The daily-activity module starts at 3120, clear of the
        /// quest ids that end at 3015.
        /// </summary>
        public const int DailyActLottoRes = 3121;
        public const int DailyActGrowthFundBuyReq = 3124;
        public const int DailyActGrowthFundFetchNtf = 3126;
        public const int DailyActLevelFetchNtf = 3128;
        public const int DailyActOnlineFetchNtf = 3130;
        public const int DailyActRechargeFetchNtf = 3132;
        public const int DailyActSevenDaysFetchNtf = 3134;
        public const int DailyActSignInAddUpFetchNtf = 3136;
        /// <summary>
        /// Here an Ntf name is paired with a Res name through the numbering:
        /// DailyActSignInAddUpFetchNtf 3136 + 1 = 3137.
        /// </summary>
        public const int DailyActSignInAddUpFetchRes = 3137;
        public const int DailyActSignInEveryDayFetchNtf = 3138;
        public const int DailyActMysteryShopBuyReq = 3140;
        public const int DailyActMysteryShopBuyRes = 3141;
        public const int DailyActGetSignInInfoReq = 3150;
        /// <summary>
        /// The Get...Info requests from 3150 to 3164 each take an even number, and their answers
        /// take the next odd one. For example, DailyActGetSignInInfoReq 3150 is answered by 3151.
        /// </summary>
        public const int DailyActGetSignInInfoRes = 3151;
        public const int DailyActGetLevelInfoReq = 3152;
        public const int DailyActGetLevelInfoRes = 3153;
        public const int DailyActGetOnlineInfoReq = 3154;
        public const int DailyActGetOnlineInfoRes = 3155;
        public const int DailyActGetSevenDayInfoReq = 3156;
        public const int DailyActGetSevenDayInfoRes = 3157;
        public const int DailyActGetGrowthFundInfoReq = 3158;
        public const int DailyActGetGrowthFundInfoRes = 3159;
        public const int DailyActGetRechargeInfoReq = 3160;
        public const int DailyActGetRechargeInfoRes = 3161;
        public const int DailyActGetLottoInfoReq = 3162;
        public const int DailyActGetLottoInfoRes = 3163;
        public const int DailyActGetMysteryShopInfoReq = 3164;
        public const int DailyActGetMysteryShopInfoRes = 3165;
        public const int CommonRes = 3170;          // the answer to a reward fetch

        // 32xx opening (phase) activities
        public const int PhaseActGetLevelInfoReq = 3200;
        /// <summary>
        /// Each phase activity uses a block that starts on a multiple of five: Req, then Res one
        /// higher, then FetchNtf. For example, level uses 3200, 3201 and 3202, and attack uses
        /// 3205, 3206 and 3207. Pray adds PrayReq and PrayRes at 3218 and 3219.
        /// </summary>
        public const int PhaseActGetLevelInfoRes = 3201;
        public const int PhaseActLevelFetchNtf = 3202;
        public const int PhaseActGetAttackInfoReq = 3205;
        public const int PhaseActGetAttackInfoRes = 3206;
        public const int PhaseActAttackFetchNtf = 3207;
        public const int PhaseActGetDungeonInfoReq = 3210;
        public const int PhaseActGetDungeonInfoRes = 3211;
        public const int PhaseActDungeonFetchNtf = 3212;
        public const int PhaseActGetPrayInfoReq = 3215;
        public const int PhaseActGetPrayInfoRes = 3216;
        public const int PhaseActPrayFetchNtf = 3217;
        public const int PhaseActPrayReq = 3218;
        public const int PhaseActPrayRes = 3219;
        public const int PhaseActGetInfoReq = 3230;
        public const int PhaseActGetInfoRes = 3231;

        // 40xx fight
        public const int FightAttackRly = 4001;
        public const int FightHitTrap = 4002;
        public const int FightAttrTrap = 4003;
        public const int FightBuffAddTrap = 4004;
        public const int FightBuffDeleteTrap = 4005;
        public const int FightRoleKillTrap = 4006;
        public const int FightReviveNtf = 4007;
        /// <summary>
        /// NtfCode.C2S_FIGHT_PK_NTF is an int const with this value, 4008. It can be passed where
        /// an int id is expected without a cast, which the enum aliases cannot.
        /// </summary>
        public const int FightPKNtf = 4008;
        public const int FightGroupColorTrap = 4009;
        public const int FightRestartNtf = 4010;

        // 41xx space (scene)
        public const int SpaceEnterReq = 4101;
        /// <summary>
        /// SpaceEnterReq 4101 + 1 = 4102. SpaceEnterCompletely takes the next number, 4103.
        /// </summary>
        public const int SpaceEnterRes = 4102;
        public const int SpaceEnterCompletely = 4103;
        public const int SpaceExitTrap = 4104;
        public const int SpaceVisibleTrap = 4105;
        public const int SpaceInvisibleTrap = 4106;
        public const int SpaceMoveRly = 4110;
        public const int SpaceJumpRly = 4111;
        public const int SpaceMotionRly = 4112;
        /// <summary>
        /// NtfCode.C2S_SPACE_TRANSFER_REQ is defined from this value, 4120.
        /// </summary>
        public const int SpaceTransferReq = 4120;
        public const int SpaceTransferTrap = 4121;
        public const int SpaceMapSwitchNtf = 4157;
        public const int SpaceEntityEnterNtf = 4163;
        public const int SpaceEntityExitNtf = 4168;

        // 45xx shops
        public const int ShopGetReq = 4501;
        public const int ShopGetRes = 4502;
        public const int ShopBuyRes = 4504;
        public const int ShopRefreshReq = 4505;
        public const int ShopRefreshRes = 4506;
        public const int NPCShopBuyReq = 4507;
        public const int NPCShopBuyRes = 4508;

        // 46xx playing (instances)
        public const int PlayingReadyReq = 4601;
        /// <summary>
        /// PlayingReadyReq 4601 + 1 = 4602. The playing module runs on to 4693, so new playing ids
        /// belong inside 46xx.
        /// </summary>
        public const int PlayingReadyRes = 4602;
        public const int PlayingReadyTrap = 4603;
        public const int PlayingStartTrap = 4604;
        public const int PlayingJoinTrap = 4605;
        public const int PlayingActionAddTrap = 4606;
        public const int PlayingActionCompleteTrap = 4607;
        public const int PlayingFinishTrap = 4608;
        public const int LeavePlayingRes = 4609;
        /// <summary>
        /// PlayingLeaveProtoReq 4611 is answered by 4612. LeavePlayingRes, 4609, is a separate id,
        /// and a handler for one is not called for the other.
        /// </summary>
        public const int PlayingLeaveProtoReq = 4611;
        public const int PlayingLeaveProtoRes = 4612;
        public const int PlayingCancelNtf = 4613;
        public const int PlayingCountGetReq = 4615;
        public const int PlayingCountGetRes = 4616;
        public const int PlayingMemberCountTrap = 4617;
        public const int PlayingFightReportGetReq = 4619;
        public const int PlayingFightReportGetRes = 4620;
        public const int PlayingBossReq = 4621;
        public const int PlayingBossRes = 4622;
        public const int PlayingGetCityGuildAwardListReq = 4623;
        public const int PlayingGetCityGuildAwardListRes = 4624;
        public const int PlayingGetCityGuildAwardReq = 4625;
        public const int PlayingGetCityGuildAwardRes = 4626;
        public const int PlayingAttackCityEndTimeTrap = 4627;
        public const int PlayingDeadBossTrap = 4628;
        public const int PlayingTowerFloorTrap = 4630;
        public const int PlayingTowerNextFloorNtf = 4631;
        public const int PlayingTowerNextFloorTrap = 4632;
        public const int PlayingDropTrap = 4640;
        public const int PlayingGhostExpeditionTokenTrap = 4660;
        public const int PlayingGhostJustHaveFunTrap = 4661;
        public const int PlayingTeamReadyTrap = 4690;
        public const int PlayingTeamReadyNtf = 4691;
        public const int PlayingTeamReadyRly = 4692;
        public const int PlayingTeamReadyErrorTrap = 4693;

        // 48xx exchange (market) and face-to-face swap
        public const int ExchangeListReq = 4841;
        public const int ExchangeListRes = 4842;
        public const int ExchangeListLogReq = 4843;
        public const int ExchangeListLogRes = 4844;
        public const int ExchangeListSelfReq = 4845;
        public const int ExchangeListSelfRes = 4846;
        public const int ExchangePutOnReq = 4847;
        public const int ExchangePutOnRes = 4848;
        public const int ExchangeBuyReq = 4849;
        public const int ExchangeBuyRes = 4850;
        public const int ExchangePullOffReq = 4853;
        public const int ExchangePullOffRes = 4854;
        public const int ExchangeSoldNtf = 4855;
        public const int ExchangeInfoNtf = 4856;
        public const int ExchangeStateNtf = 4857;
        public const int ExchangePageResultNtf = 4858;
        public const int FTFSwapStartUpReq = 4861;
        public const int FTFSwapStartUpTrap = 4862;
        /// <summary>
        /// Each face-to-face swap step after start-up takes three numbers: Req, then Res one
        /// higher, then Trap two higher. For example, Agree uses 4863, 4864 and 4865. A new step
        /// must reserve three unused values.
        /// </summary>
        public const int FTFSwapAgreeReq = 4863;
        public const int FTFSwapAgreeRes = 4864;
        public const int FTFSwapAgreeTrap = 4865;
        public const int FTFSwapUpdateGoodsReq = 4866;
        public const int FTFSwapUpdateGoodsRes = 4867;
        public const int FTFSwapUpdateGoodsTrap = 4868;
        public const int FTFSwapLockReq = 4869;
        public const int FTFSwapLockRes = 4870;
        public const int FTFSwapLockTrap = 4871;
        public const int FTFSwapEnterReq = 4872;
        public const int FTFSwapEnterRes = 4873;
        public const int FTFSwapEnterTrap = 4874;
        public const int FTFSwapEnddingTrap = 4875;
        public const int FTFSwapCancelReq = 4876;
        public const int FTFSwapCancelRes = 4877;
        public const int FTFSwapCancelTrap = 4878;

        // 50xx social info
        public const int SocialInfoGetReq = 5001;
        public const int SocialInfoGetRes = 5002;
        public const int SocialMappingIdReq = 5005;
        public const int SocialMappingIdRes = 5006;

        // 51xx team
        public const int TeamCreateNtf = 5101;
        public const int TeamGetReq = 5103;
        public const int TeamGetRes = 5104;
        public const int NearByTeamListGetReq = 5105;
        /// <summary>
        /// Two requests lead to team-list answers with distinct ids. NearByTeamListGetReq 5105 is
        /// answered by 5106, and TeamListGetByRecruitReq 5107 is answered by 5108. Each request is
        /// paired with its own answer, even though both carry the same body.
        /// </summary>
        public const int NearByTeamListGetRes = 5106;   // body: TeamListGetRes
        public const int TeamListGetByRecruitReq = 5107;
        public const int TeamListGetRes = 5108;
        public const int TeamConfigNtf = 5109;
        public const int TeamApplyReq = 5111;
        public const int TeamApplyRes = 5112;
        public const int TeamApplyByRoleIdReq = 5113;
        public const int TeamJoinTrap = 5115;
        public const int TeamApplyTrap = 5116;
        public const int TeamApplyListClearNtf = 5117;
        public const int TeamApprovalNtf = 5118;
        public const int TeamInviteReq = 5121;
        public const int TeamInviteTrap = 5122;
        public const int TeamBeInvitedReq = 5123;
        public const int TeamMusterNtf = 5131;
        public const int TeamMusterTrap = 5132;
        public const int TeamKickoffNtf = 5141;
        public const int TeamLeaveNtf = 5151;
        public const int TeamLeaveTrap = 5152;
        public const int TeamTransferCaptainNtf = 5154;
        public const int TeamTransferCaptainTrap = 5155;
        public const int TeamMemberOnlineInfoTrap = 5158;

        // 52xx guild
        public const int GuildGetReq = 5201;
        public const int GuildGetRes = 5202;
        public const int GuildCreateReq = 5203;
        public const int GuildCreateRes = 5204;
        public const int GuildListGetReq = 5205;
        public const int GuildListGetRes = 5206;
        public const int GuildMemberGetReq = 5207;
        public const int GuildMemberGetRes = 5208;
        public const int GuildEnrollListGetReq = 5209;
        public const int GuildEnrollListGetRes = 5210;
        public const int GuildEnrollListClearNtf = 5211;
        public const int GuildEnrollReq = 5231;
        /// <summary>
        /// Guild enrollment takes three consecutive numbers, 5231 to 5233. GuildEnrollReq is
        /// answered by GuildEnrollRes at 5232, and GuildEnrollTrap is 5233.
        /// </summary>
        public const int GuildEnrollRes = 5232;
        public const int GuildEnrollTrap = 5233;
        public const int GuildApprovalReq = 5234;
        public const int GuildApprovalRes = 5235;
        public const int GuildApprovalTrap = 5236;
        public const int GuildKickoffReq = 5237;
        public const int GuildKickoffRes = 5238;
        public const int GuildKickoffTrap = 5239;
        public const int GuildLeaveReq = 5240;
        public const int GuildLeaveRes = 5241;
        public const int GuildOfficialAppointReq = 5242;
        public const int GuildOfficialAppointRes = 5243;
        public const int GuildAutoAgreeSetReq = 5244;
        public const int GuildAutoAgreeSetRes = 5245;
        public const int GuildNoticePublishNtf = 5246;
        /// <summary>
        /// Here the request side is named Ntf: GuildNoticePublishNtf 5246 + 1 =
        /// GuildNoticePublishRes 5247.
        /// </summary>
        public const int GuildNoticePublishRes = 5247;
        public const int GuildInfoTrap = 5250;
        public const int GuildEventTrap = 5251;
        public const int GuildExpelRefuseNtf = 5252;
        public const int GuildListAddTrap = 5253;
        public const int GuildBuildUpLevelReq = 5260;
        public const int GuildBuildUpLevelRes = 5261;
        public const int GuildBuildUpLevelImmReq = 5262;
        /// <summary>
        /// GuildBuildUpLevelImmReq 5262 is answered by 5263. The plain level-up, 5260 and 5261, is
        /// a separate pair.
        /// </summary>
        public const int GuildBuildUpLevelImmRes = 5263;
        public const int GuildBuildUpLevelNtf = 5264;
        public const int GuildSkillUpLevelReq = 5270;
        public const int GuildSkillUpLevelRes = 5271;
        public const int GuildSkillUpLevelImmReq = 5272;
        public const int GuildSkillUpLevelNtf = 5274;
        public const int GuildQuestSubmitReq = 5280;
        public const int GuildQuestSubmitRes = 5281;
        public const int GuildGetAwardReq = 5282;
        public const int GuildGetAwardRes = 5283;
        public const int GuildShopBuyReq = 5284;
        public const int GuildShopBuyRes = 5285;
        public const int GuildItemListTrap = 5286;
        public const int GuildNameGetReq = 5290;

        // 53xx friends
        public const int FriendListReq = 5301;
        public const int FriendListRes = 5302;
        public const int FriendAddNtf = 5303;
        public const int FriendAddTrap = 5304;
        public const int FriendBeAddNtf = 5305;
        public const int FriendBeAddTrap = 5306;
        public const int FriendApplyNewTrap = 5307;
        public const int FriendRemoveNtf = 5309;
        public const int FriendPullBlackNtf = 5311;

        // 55xx chat
        public const int IMChatRly = 5511;
        /// <summary>
        /// The equipment view request sits in the 55xx chat range with its answer, 5522. It is a
        /// different id from EquipViewOtherReq 2631.
        /// </summary>
        public const int EquipViewReq = 5521;
        public const int EquipViewRes = 5522;

        // 56xx mail
        public const int MailGetReq = 5601;
        public const int MailGetRes = 5602;
        public const int MailReadNtf = 5603;
        public const int MailDelNtf = 5604;
        public const int MailSendReq = 5605;
        public const int MailSendRes = 5606;
        public const int MailSendTrap = 5607;       // a new mail has arrived
        public const int MailAttachFetchReq = 5608;
        public const int MailAttachFetchRes = 5609;
        /// <summary>
        /// MailAttachFetchReq 5608 is answered by 5609. This trap is 5610, two above the request,
        /// so the request + 1 pairing does not treat it as the request's answer, even though it
        /// carries the same body.
        /// </summary>
        public const int MailAttachFetchTrap = 5610; // body: MailAttachFetchRes

        // 57xx rank
        public const int RankFetchReq = 5711;
        /// <summary>
        /// RankFetchReq 5711 is answered by 5712, and RankFetchSelfReq 5713 by 5714. GmCmdExeReq
        /// follows alone at 7211, in its own range.
        /// </summary>
        public const int RankFetchRes = 5712;
        public const int RankFetchSelfReq = 5713;
        public const int RankFetchSelfRes = 5714;

        // 72xx gm
        public const int GmCmdExeReq = 7211;
    }
}
