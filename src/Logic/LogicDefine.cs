/*
 * Shared logic enums: NPC kinds, monster ranks, attachment points on a unit, and EvtType, the
 * event ids that each EvtDispatcher call shown here casts to uint as its key. Registration,
 * dispatch and removal must use the same member, or any member with the same value, because only
 * the number reaches the dispatcher. Payload types are not part of the enum. In this code,
 * SceneAdditiveProgress carries a boxed float, SceneTransition a string, SceneTransitioning a bool
 * and PlayBGM a scene Id, and the handlers cast to those types.
 */
using ProtoBuf;
using Lannono.Base;
using Lannono.Proto ;
using UnityEngine;

namespace Lannono.Logic
{
	/// <summary>
	/// Values run from 0 to 7 with no gaps, and NPCNormal is what an unset field reads as. The
	/// numbers are explicit, so reordering lines does not change them.
	/// </summary>
	public enum NPCType
	{
		NPCNormal = 0,
		NPCPlaying = 1,
		NPCShop = 2,
		NPCReward = 3,
		NPCTransfer = 4,
		NPCLeave = 5,
        NPCGuildRevenue = 6,
        NPCEquipDurable = 7,
	}

	/// <summary>
	/// Ranks 0 to 2 with explicit numbers. A zero-initialised value reads as MT_Normal.
	/// </summary>
	public enum MonsterRank
	{
		MT_Normal = 0,		// 普通
		MT_Elite = 1,		// 精英
		MT_Boss = 2,		// Boss
	}

	/// <summary>
	/// Attachment points are numbered by body region in tens: 1x for the head, 2x for the chest and
	/// back, 3x for the shoulders, arms and wrists, 4x for the waist and shanks, and 5x for the
	/// bottom and the ground. MountPos repeats thirteen of these names with the same numbers.
	/// HeadBuff, Back2, Back3, both shoulders, Waist and Origin exist only here.
	/// </summary>
	public enum UnitMount
	{
		None = 0,			// 无
		Head = 10,			// 头盔(头发、头盔富文本)
		HeadBuff = 12,		// Buff(头盔富文本)
		Helmet = 14,		// 头盔(头盔模型)
		Hair = 16,			// 头发(武将头发模型)
		Chest = 20,			// 前胸装饰
		Back = 21,			// 背部一
		Back2 = 22,			// 背部二
		Back3 = 23,			// 背部三
		ShoulderLeft = 33,	// 左肩
		ShoulderRight = 34,	// 右肩
		LeftArm = 35,		// 左大臂
		RightArm = 36,		// 右大臂
		LeftHand = 37,		// 左手腕
		RightHand = 38,		// 右手腕
		Waist = 41,			// 腰
		LeftShank = 45,		// 左小腿
		RightShank = 46,	// 右小腿
		Bottom = 50,		// 底部
		Origin = 51,		// 地上的USER
	}

    /// <summary>
    /// Event ids grouped by feature in numeric blocks, from 10000 up to 16102. Several names share
    /// a value (see the alias block at the end), and this has two effects. A switch over EvtType
    /// cannot list an event and its alias as two case labels, because that is a compile error.
    /// Enum.ToString or Enum.GetName on a shared value may also return either name. A new id needs
    /// a value that no other member uses, unless an alias is intended.
    /// </summary>
    public enum EvtType
    {
        LoginServerGetRes               = 10000,        //登陆服务器返回信息
        OnCreateRoleWidgetDestroy       = 10001,        //创建角色界面退出
        RoleListRes                     = 10002,        
        CloseGuildMainUI                = 10003,        
        CloseGuildListUI                = 10004,        
        UIRefresh                       = 10005,        
        RoleNameExisted                 = 10006,        //角色名存在
        RoleCreateSuccess               = 10007,        //角色创建成功
        LoginServerTimeOut              = 10008,        //登录服务器登录超时
        LoginReconnect                  = 10009,        //登陆服重连
        LoginReconnectSuccess           = 10010,        //登陆服重连成功
        AntiAddictionPrompt             = 10011,        //防沉迷提示信息
        LoginReLogin                    = 10012,        //重新登陆
        /// <summary>
        /// Dispatched by LoginSceneState.OnEnter right after the Login widget is pushed, with no
        /// payload.
        /// </summary>
        LoginCreated                    = 10013,        //登录界面

        /// <summary>
        /// Connection and wait events take 10020 to 10022, apart from the login block.
        /// </summary>
        TcpClientError                  = 10020,        //Socket连接错误
        CreateWaitingWidget             = 10021,        //等待
        WaitCMDBack                     = 10022,        //接到CMD返回

        /// <summary>
        /// Role growth events start at 10102. RoleLevelUp also answers to the Level and
        /// MainRoleLvUp aliases, and RoleGoldToBindGold answers to QuickBuy.
        /// </summary>
        RoleLevelUp                     = 10102,        //角色升级
        HeroStarCrit                    = 10103,        //伙伴星级暴击
        HeroAwakeUp                     = 10104,        //伙伴觉醒
        HeroEquipArm                    = 10105,        //伙伴装备武器
        RoleGoldToBindGold              = 10110,        //玉->金锭
        RoleOutOfRange                  = 10190,        //主角失效
        RoleJump                        = 10191,        //跳跃
        RoleMotion                      = 10192,        //指令

        /// <summary>
        /// Bag events take 10200 to 10205 with no gaps.
        /// </summary>
        ResetBagInfo                    = 10200,        //刷新背包格子数量
        ResetBagFocus                   = 10201,        //刷新背包格子焦点
        ResetBagContent                 = 10202,        //刷新背包格子内容
        BagItemCountChange              = 10203,        //背包道具数量改变
        BagItemDelete                   = 10204,        //背包删除道具
        BagItemAdd                      = 10205,        //背包增加道具
        
        /// <summary>
        /// Equip events. No member uses 10302, so the numbers jump from EquipRefreshAvatar to
        /// EquipShowEquipEffect.
        /// </summary>
        EquipUpgrade                    = 10300,        //装备升级
        EquipRefreshAvatar              = 10301,        //装备刷新逻辑模型
        EquipShowEquipEffect            = 10303,        //装备显示特效
        EquipWearEquip                  = 10304,        // 装备穿上
        EquipTackOffEquip               = 10305,        // 装备脱下

        /// <summary>
        /// Refine, decompose and compose events take 10350 to 10364 without gaps.
        /// RefineFullScaleTip doubles as System_Message, and RefineSetID doubles as
        /// MATERIAL_REFINE_CHANGE.
        /// </summary>
        RefineDelete                    = 10350,        //精炼接口,删除属性
        RefineNew                       = 10351,        //精炼接口,新增属性
        RefineUpgrade                   = 10352,        //精炼接口,升级属性
        RefineUnchange                  = 10353,        //精炼接口,状态不改变
        RefineDestroy                   = 10354,        //精炼接口,删除所有属性
        RefineStrengthLevelDown         = 10355,        //精炼接口,强化度下降
        RefineRefineAttrRemoved         = 10356,        //精炼接口,精练属性移除
        RefineSuccess                   = 10357,        //精炼，精炼成功
        RefineGridClick                 = 10358,        //精炼，精炼属性点击格子
        RefineSetID                     = 10359,
        RefineTabRefresh                = 10360,        //精炼属性tab 刷新
        DecomposeSuccess                = 10361,        //回收
        ComposeSuccess                  = 10362,        //合成
        RefineFullScaleTip              = 10363,        //进度加满提示文字
        RefineInitSetID                 = 10364,

        /// <summary>
        /// Skill casting events. No member uses 10401.
        /// </summary>
        PrepareSkill                    = 10400,        //技能准备
        UpdateSkillLoading              = 10402,        //更新技能条CD
        SkillIconPressed                = 10403,        //按住技能图标
        SkillCasted                     = 10404,        //成功释放技能
        SkillInterrupted                = 10405,        //被打断技能
        
        /// <summary>
        /// Quest events start at 10502. QuestInsertList through EncourageRec in the alias block
        /// continue this range at 10515 to 10519, and QuestAuto is also QuestTransfer.
        /// </summary>
        QuestNew                        = 10502,        //有新任务
        QuestAccept                     = 10503,        //接取了任务
        QuestComplete                   = 10504,        //任务完成
        QuestCommit                     = 10506,        //任务提交
        GatherQuestCompleted            = 10507,        //采集任务完成
        QuestAddSign                    = 10508,        //任务标记物添加
        QuestUpdateSign                 = 10509,        //刷新任务标志
        QuestRemoveQuest                = 10510,        //移除当前任务
        QeustInsert                     = 10511,        //插入当前任务栏
        QuestAuto                       = 10512,        //自动寻路到任务点
        QuestActiveCount                = 10513,        //检测活跃度
        QuestActiveGetAward             = 10514,        //活跃度领取奖励
        /// <summary>
        /// Its payload is the target scene name, which SceneTransition's handler casts to string.
        /// SceneTransitioning is dispatched with false once Transited has switched states.
        /// </summary>
        SceneTransition                 = 10600,        //场景切换
        SceneEnter                      = 10601,        //场景进入
        SceneVisionEnter                = 10602,        //传送
        SetBattleState                  = 10603,        //战斗切换
        AutoMove                        = 10604,        //自动寻路(目前只有任务寻路)
        SceneTransfer                   = 10605,        //传送点传送
        SceneTransitioning              = 10606,        //传送完成
        AutoSucceed                     = 10607,        //自动寻路完成

        /// <summary>
        /// When this arrives, the Progress widget calls DestroyWidget and removes both of its
        /// handlers.
        /// </summary>
        SceneAdditiveLoadOver = 10608,

        OnLoadRawImageModel             = 10650,        // 加载Image模型(UITexture模型)
        /// <summary>
        /// The payload is a boxed float that Progress multiplies by 100, and any other boxed type
        /// fails its cast.
        /// </summary>
        SceneAdditiveProgress = 10651,			//进度条

        /// <summary>
        /// Combat events. FightUnitCreate, FightUnitRemove and FightDie can also be reached as
        /// CREATE_UNIT, DESTROY_UNIT and ActorDie.
        /// </summary>
        FightUnitCreate = 10700,			// 角色创建
        FightUnitRemove = 10701,			// 角色销毁
		FightMove       = 10702,			// 战斗移动
        FightTargetSelect   = 10703,        // 选择目标
        FightTargetCancel = 10704,          // 取消目标选择
        FightAttack       = 10705,          // 攻击
        FightGroupColorChange = 10706,      // 切换阵营颜色
        FightHurt=10711,                    // 战斗受伤
        FightHeal=10712,                    // 战斗治疗
        FightDie = 10714,					// 战斗死亡
        FightRevive = 10715,				// 战斗复活
        FightBuffAdd = 10726,				// Buff添加
        FightBuffModify = 10727,			// Buff修改
        FightBuffDelete = 10728,			// Buff删除
		FightBuffHitInfo = 10729,			// Buff盾牌(富文本)
		FightSpeed = 10739,					// 速度
		FightUsingSkill = 10756,			// 使用技能
		FightUseComboSkill = 10757,			// 使用合击技能
		FightUseSkill = 10758,				// 使用技能
        AutoFight = 10759,
        FightDropItem = 10760,
        FightDropItemPick = 10761,
        FightComboSkillNeedSP = 10762,
        
        /// <summary>
        /// Kill and PK-state events. CHANGE_NAME_FLAGE at 10805 extends this block.
        /// </summary>
        FightMonsterKilled = 10801,         //怪物死亡
        FightRoleKill = 10802,              //角色Kill角色
        FightCanNotAttack = 10803,          //无法攻击
        FightChangeFlag = 10804,            //pk状态修改
        
        NPCTalk = 10840,                    //玩家与NPC对话开始
        
        /// <summary>
        /// Trigger events take 10871 to 10873 in order: enter, leave, stay.
        /// </summary>
        TriggerEnter=10871,                 //进入Trigger
        TriggerLeave=10872,                 //离开Trigger
        TriggerStand=10873,                 //停留在Trigger

        /// <summary>
        /// Instance events take 11200 to 11222. No member uses 11207, and PlayingError takes 11223
        /// in the alias block.
        /// </summary>
        PlayingBegin = 11200,               //副本开始
        PlayingFinish = 11201,              //副本结束
        PlayingMemberCount = 11202,         //玩家参加副本时玩家数量加上当时的的人数
        PlayingReady  = 11203,              //准备副本
        PlayingCount  = 11204,              //副本读条
        PlayingCancel = 11205,              //取消副本
        PlayingLeave = 11206,               //离开副本
        PlayingBoss = 11208,                //切换Boss目标
        PlayingTowerFloor = 11209,          //设置栈层
        PlayingTowerNext = 11210,           //连续战斗事件
        PlayingTowerToNext = 11211,         //进入下一层
        PlayingEnterGhostCity = 11212,      //冥界之潮进入幻境
        PlayingAttackCityEndTime = 11213,   //攻城剩余时间
        PlayingTeamReady = 11214,           //组队副本准备
        PlayingAutoFightTraget = 11215,     //设置战斗目标
        PlayingAutoCallBack = 11216,        //召回
        PlayingAutoOpen = 11217,            //副本中启动自动战斗
        PlayingAutoExit = 11218,            //副本中退出自动战斗
        PlayingAutoDeadBoss = 11219,        //玩家死亡时副本自动战斗时自动攻击Boss
        PlayingAutoBeIdle = 11220,          //副本中自动战斗发呆计时器执行逻辑
        PlayingLeavePlaying = 11221,        //通知副本玩家主动离开仙盟幻境
        PlayingTeamReadyErrorTrap = 11222,  //缩团

        GuildCreateSucceeded = 11300,       //公会创建成功
        GuildListUpdate = 11301,            //获取公会列表成功
        GuildApplySucceeded = 11302,        //申请加入公会
        GuildCancelApplySucceeded = 11303,  //取消申请加入公会
        GuildInfoUpdate = 11304,	        //公会信息修改成功
        GuildKickOff = 11305,               //驱逐出公会
        
        /// <summary>
        /// SOCIAL_INFO_GET_RSP takes 11335, right after GuildContributionChange, and
        /// OnSocialInfoGet shares its id with SocialInfoGetAck.
        /// </summary>
        OnSocialInfoGet             = 11333,        //获取社会化相关信息
        
        GuildContributionChange     = 11334,        //公会贡献度改变

        /// <summary>
        /// Chat events. ChatBubbleOther, ChatBubbleSelf and ChatShowEquip share their ids with
        /// User_Chat_Rly, User_Chat_Self and User_EquipView_Res, and User_Chat_GuildLevelRly takes
        /// 11354.
        /// </summary>
        ChatHrefClick = 11350,
        ChatShowEquip = 11351,
        ChatBubbleOther = 11352,
        ChatBubbleSelf = 11353,

        MailAttachFetch = 11380,            //提取邮件附件

        /// <summary>
        /// Team events. No member uses 11404. TeamListRefresh has two aliases, TeamCaptainReq and
        /// TeamLeaveAck, so all three names reach the same listeners.
        /// </summary>
        TeamMuster = 11400,     //集合
        TeamInvite = 11401,     //邀请
        TeamLeave = 11402,      //离开队伍
        TeamConfig = 11403,     //配置队伍信息
        TeamGetNearTeam = 11405,    //获取附近小队信息
        TeamGetNearPlayer = 11406,  //获取附近玩家信息
        TeamCreate = 11407,  //队伍创建成功
        TeamListRefresh = 11408, //队伍列表刷新
		TeamOnInvite = 11409,
        TeamApplyTrap = 11410,      //队伍申请失败
        TeamOnApplyTrap = 11411,    //队长申请加入通知
        
        /// <summary>
        /// Friend events take 11500 to 11507, and FriendListRefresh is also TeamFriendAddAck.
        /// </summary>
        FriendAdd = 11500,     //添加好友
        FriendRemove = 11501,  //删除好友
        FriendExistContacts = 11502, //手机通讯录
        RoleFind = 11503,           //搜索角色
        FriendListRefresh = 11504,   //好友列表刷新
        FriendAddTrap = 11505,       //好友添加失败
        FriendBeAddNtf = 11506,      //有玩家请求添加好友
        FriendFindWidgetIsOpen = 11507,  //寻找角色界面开启

        /// <summary>
        /// Welfare events take 11550 to 11565, and the alias block continues them at 11566 to
        /// 11569.
        /// </summary>
        WelfareLottoRes              = 11550,    //大转盘信息
        PhasePrayRes                 = 11551,    //祈祷礼包
        PhaseLevelRes                = 11552,    //等级礼包
        PhaseAttackRes               = 11553,    //争霸礼包
        PhaseDungeonRes              = 11554,    //副本礼包
        WelfareLevelRes              = 11555,    //新等级礼包
        WelfareGrowthFundRes         = 11556,    //成长基金
        WlefareGrowthBuyRes          = 11557,    //成长基金购买
        WelfareOnlineRes             = 11558,    //在线礼包
        MysticalBuyRes               = 11559,    //神秘商店
        WelfareSignInRes             = 11560,    //签到
        WelfareLottoInfoRes          = 11561,    //摇奖
        PhaseGetInfoRes              = 11562,    //获取界面信息
        WelfareMysticalShopInfoRes   = 11563,    //神秘商店物品信息
        WelfareItemStateRefresh      = 11564,    //礼包状态刷新
        WelfareSetItemState          = 11565,    //礼包物品状态设置

        /// <summary>
        /// Story, dialog and guide events. CharCreate fills 11601, and OnLoadGuide and PopGuide
        /// fill 11697 and 11698, just below FirstGuide.
        /// </summary>
        StoryStart                      = 11600,        //剧情开始
        DialogAccept                    = 11610,        //对话确定
        DialogCancel                    = 11611,        //对话取消
        DialogOpenShop                  = 11612,        //对话打开商店
        DialogPlaying                   = 11613,        //对话打开副本
        DialogQuest                     = 11614,        //接受任务
        DialogTransfer                  = 11615,        //对话传送
        DialogGuildRevenue              = 11616,        //打开仙盟贡献界面
        DialogEquipDurable              = 11617,        //对话pop装备耐久界面
        FirstGuide                      = 11699,        //新手引导

        CommonMsgBox                    = 11700,        //通用弹出框
        Error                           = 11800,        //错误
        ErrorTips                       = 11801,        //错误提示

        PlayerHandling                  = 11900,        //玩家操作

        LayOutGetFocus                 = 11951,        //UI刷新
        /// <summary>
        /// Compose, decompose, bag and warehouse index events. No member uses 11954.
        /// </summary>
        ChangeComposeType = 11952,
        ChangeComposeFilter = 11953,
        ChangeDeComposeType = 11955,

        ChangeBagIdx = 11956,
        ChangeWarehouseIdx = 11957,
        ChangeDecomposeGoodCount = 11958,
        DecomposeGoodFinishRefresh = 11959, 
        
        /* Trade */
        MarketGoodsRefresh  = 15000,        //拍卖物品刷新
        /// <summary>
        /// Market ids run from 15000 to 15006. Every one except MarketSearch has an alias, for
        /// example RefreshMarket equals MarketBuyRes at 15004.
        /// </summary>
        MarketSearch        = 15001,        //拍卖搜索
        MarketPutOn         = 15002,        //拍卖上架
        MarketPullOff       = 15003,        //拍卖下架
        MarketBuyRes        = 15004,        //购买返回
        MarketGetIncome     = 15005,        //领取分红
        MarketRePutOn       = 15006,        //拍卖重新上架
        
        /// <summary>
        /// Face-to-face trade events take 15010 to 15016. FTFSwapTrap, FTFSwapOn, FTFSwapEnding and
        /// FTFSwapItemGoldChange each have an alias.
        /// </summary>
        FTFSwapTrap = 15010,        //交互点击无响应
        FTFSwapOn = 15011,          //面对交互
        FTFSwapLock = 15012,        //交互锁定
        FTFSwapEnter = 15013,       //交易进入双方锁定
        FTFSwapEnding = 15014,      //双方交易确定
        FTFSwapCancel = 15015,      //交互取消
        FTFSwapItemGoldChange = 15016,      //交易界面物品,金额修改

        /// <summary>
        /// Role data change events take 16000 to 16015 with no gaps.
        /// </summary>
        AddMoney = 16000,        //增加货币
        AddExp = 16001,          //增加经验
        AddItem = 16002,         //增加物品
        LvUp = 16003,            //升级
        LearnSkill = 16004,      //学习了技能
        UpSkill = 16005,         //技能升级
        AttrPoint = 16006,       //属性点
        AddEquip = 16007,        //角色获得装备
        ChangeEquipBar = 16008,  //换装备栏
        PreventAddiction = 16009,  //防沉迷状态改变
        ChangeQuest = 16010,     //角色任务数据改变
        ChangePotionSlot = 16011,  //药槽
        ChangeChatSlot = 16012,   // 聊天
        ChangeFightPower = 16013,//战力改变

        SkillPotionChange=16014,
        SkillSPRecover=16015,        //技能绿条
        
        /// <summary>
        /// 一些角色的状态
        /// </summary>
        ChangeSkillSlot = 16100,//换技能槽
        ChangeSkillPage = 16101,   //换主动技能页
        
        PlayBGM = 16102,      //播放指定场景的音效

        /// <summary>
        /// Names the code reads under EvtType. An alias carries the id of the event it stands for,
        /// so its dispatch reaches that event's listeners; the others take free ids in their range.
        /// </summary>
        OnLoadGuide = 11697,                //场景加载完成后加载引导
        PopGuide = 11698,                   //关闭引导
        CharCreate = 11601,                 //剧情角色模型创建
        PlayingError = 11223,               //副本错误
        User_Chat_GuildLevelRly = 11354,    //聊天消息(他人各频道及自己的公会消息)
        SOCIAL_INFO_GET_RSP = 11335,        //角色社交信息返回
        CHANGE_NAME_FLAGE = 10805,          //名字旗帜刷新
        QuestInsertList = 10515,
        QuestUpdate = 10516,
        Quest_ActiveAward_Get_Res = 10517,
        User_Clicked_Transfer_Btn = 10518,
        EncourageRec = 10519,
        WeExchangeCardRes = 11566,
        WelfareExtraRes = 11567,
        PhaseActPrayFetchRes = 11568,
        PhaseSevenGiftFetchRes = 11569,
        /// <summary>
        /// ActorDie is FightDie, 10714. A handler registered under either name is reached by a
        /// dispatch under the other, because both cast to the same uint.
        /// </summary>
        ActorDie = FightDie,
        CREATE_UNIT = FightUnitCreate,
        DESTROY_UNIT = FightUnitRemove,
        Level = RoleLevelUp,
        MainRoleLvUp = RoleLevelUp,
        QuestTransfer = QuestAuto,
        User_Play_Story = StoryStart,
        System_Message = RefineFullScaleTip,
        User_Chat_Rly = ChatBubbleOther,
        User_Chat_Self = ChatBubbleSelf,
        User_EquipView_Res = ChatShowEquip,
        /// <summary>
        /// LogErrorCode and Message both equal ErrorTips, 11801, so the three names are one event.
        /// </summary>
        LogErrorCode = ErrorTips,
        Message = ErrorTips,
        QuickBuy = RoleGoldToBindGold,
        MATERIAL_REFINE_CHANGE = RefineSetID,
        TeamCaptainReq = TeamListRefresh,
        TeamLeaveAck = TeamListRefresh,
        TeamFriendAddAck = FriendListRefresh,
        SocialInfoGetAck = OnSocialInfoGet,
        PhaseActGetInfoRes = PhaseGetInfoRes,
        SetSurvivalCompetitionItem = WelfareSetItemState,
        WesignInRes = WelfareSignInRes,
        RefreshMarket = MarketBuyRes,
        RefreshMySell = MarketPutOn,
        PullOffMarket = MarketPullOff,
        PullOffSellMarketSuccess = MarketGetIncome,
        PullOffSellClearitem = MarketRePutOn,
        ReqMarketList = MarketGoodsRefresh,
        FTFSwapStatus = FTFSwapOn,
        FTFSwapAgreeSuccessfulTrap = FTFSwapTrap,
        FTFSwapEndding = FTFSwapEnding,
        RefreshFTFUpdateMoney = FTFSwapItemGoldChange,
    }

}
