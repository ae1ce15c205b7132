/*
 * Keeps a TCP connection to an account server and another to a game server, frames outgoing
 * messages with an eight-byte header, and cuts incoming bytes back into messages that go to
 * per-message delegate fields. GetInstance makes one shared manager whose constructor connects to
 * the account server; ConnectGameServer opens the second socket later. For each socket, a receive
 * callback joins leftover bytes with the new read, ParsePacket dispatches the whole packets
 * through MsgProc, and a partial tail waits for the next read. Sends check the connection, write
 * through a short-lived NetworkStream and close the socket on failure.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

public class NetWorkManager
{
    /// <summary>
    /// Holds the single instance that GetInstance hands out. DisposeInstance sets it back to null,
    /// so the next GetInstance builds a new manager and connects it again.
    /// </summary>
    private static NetWorkManager _instance = null;
    /// <summary>
    /// Socket for the account server. Each ConnectGlobalServer call replaces it.
    /// DisGlobalServerConnect closes it but leaves the closed object in this field, so code must
    /// check the connection through GetGlobalConnectState rather than by comparing the field with
    /// null.
    /// </summary>
    private Socket globalSocket = null;
    /// <summary>
    /// Stays null until ConnectGameServer first runs. Before then, SendToGameServer fails its
    /// connection check, raises isStartReConnectImmediately and returns false.
    /// </summary>
    private Socket gameSocket = null;
    /// <summary>
    /// Field initializers run before this constructor body, so the read and carry buffers already
    /// exist when ConnectGlobalServer uses them. The connect is a blocking Socket.Connect, so the
    /// first GetInstance call waits for it. A failed connect is only logged, and the instance is
    /// created anyway.
    /// </summary>
    public NetWorkManager() { ConnectGlobalServer();}

    #region FROM_DELEGATE
    #region RECONNECT_FROM_DELEGATE
    /// <summary>
    /// Each ReConnect_ delegate gets the same reply body as its normal counterpart further down.
    /// MsgProc calls this one instead of that counterpart while isReConnecting is true, so one
    /// message never reaches both.
    /// </summary>
    public delegate void RECONNECT_ACCOUNT_LOGIN_RESP_EVENT(byte[] buffer);
    public RECONNECT_ACCOUNT_LOGIN_RESP_EVENT ReConnect_OnAccount_Login_Resp = null;

    public delegate void RECONNECT_GC_ACCOUNT_LOGIN_GS_RESP_EVENT(byte[] buffer);
    public RECONNECT_GC_ACCOUNT_LOGIN_GS_RESP_EVENT ReConnect_OnAccount_Login_Gs_Resp = null;

    public delegate void RECONNECT_GC_CHARACTER_LIST_RESP_EVENT(byte[] buffer);
    public RECONNECT_GC_CHARACTER_LIST_RESP_EVENT ReConnect_OnGetCharacter_List_Resp = null;
    #endregion
    #region GLOBAL_FROM_DELEGATE

    /// <summary>
    /// Every handler here is a plain public delegate field, not an event. Assigning with = drops
    /// any handler already attached, while += chains them. MsgProc checks each field for null, so
    /// an unassigned field means the message is parsed and then ignored. Each handler gets only the
    /// message body, without the eight-byte header.
    /// </summary>
    public delegate void ACCOUNT_LOGIN_RESP_EVENT(byte[] buffer);
    public ACCOUNT_LOGIN_RESP_EVENT OnAccount_Login_Resp = null;

    public delegate void ACCOUNT_LOGOUT_RESP_EVENT(byte[] buffer);
    public ACCOUNT_LOGOUT_RESP_EVENT OnAccount_LogOut_Resp = null;

    public delegate void ACCOUNT_REGISTER_RESP_EVENT(byte[] buffer);
    public ACCOUNT_REGISTER_RESP_EVENT OnAccount_Register_Resp = null;

    public delegate void GET_SERVER_LIST_RESP_EVENT(byte[] buffer);
    public GET_SERVER_LIST_RESP_EVENT OnGetServer_List_Resp = null;

    //账号和客户端通信

    public delegate void ENTER_MAP_EVENT(byte[] buffer);
    /// <summary>
    /// MsgProc calls this when a message with the ID LC_ENTER_GAMESERVER_REQ arrives. The switch in
    /// MsgProc is the place to see which ID reaches which field, because field names and ID names
    /// do not always match.
    /// </summary>
    public ENTER_MAP_EVENT OnEnter_Map = null;

    public delegate void GC_ACCOUNT_LOGIN_GS_RESP_EVENT(byte[] buffer);
    public GC_ACCOUNT_LOGIN_GS_RESP_EVENT OnAccount_Login_Gs_Resp = null;

    public delegate void GC_CHARACTER_LIST_RESP_EVENT(byte[] buffer);
    public GC_CHARACTER_LIST_RESP_EVENT OnGetCharacter_List_Resp = null;

    public delegate void GC_CHARACTER_CREATE_RESP_EVENT(byte[] buffer);
    public GC_CHARACTER_CREATE_RESP_EVENT OnCharacter_Create_Resp = null;

    public delegate void GC_CHARACTER_LOGIN_RESP_EVENT(byte[] buffer);
    public GC_CHARACTER_LOGIN_RESP_EVENT OnCharacter_Login_Resp = null;

    public delegate void GC_CHARACTER_LOGIN_INFO_RESP_EVENT(byte[] buffer);
    /// <summary>
    /// Called for OPCODE.nCG_CHARACTER_LOGIN_P. OnCharacter_Login_Resp above is called for
    /// GLOBAL_OPCODE.GC_CHARACTER_LOGIN_RESP instead, so the two character-login fields answer
    /// different IDs.
    /// </summary>
    public GC_CHARACTER_LOGIN_INFO_RESP_EVENT OnCharacter_LoginInfo_Resp = null;

    public delegate void LC_GET_RES_PATH_P_EVENT(byte[] buffer);
    /// <summary>
    /// This handler and OnGet_Server_Version are keyed on OPCODE values, though they sit among the
    /// account-server fields. Both sockets feed the same MsgProc, and the switch does not ask which
    /// server sent a message, so either connection can trigger them.
    /// </summary>
    public LC_GET_RES_PATH_P_EVENT OnGet_ResRemote_Path = null;

    public delegate void LC_GET_APP_VER_P_EVENT(byte[] buffer);
    public LC_GET_APP_VER_P_EVENT OnGet_Server_Version = null;

    public delegate void GC_SEND_PLAYERINFO_P_EVENT(byte[] buffer);
    public GC_SEND_PLAYERINFO_P_EVENT OnPlayer_Info = null;

    public delegate void GC_All_PLAYERINFO_P_EVENT(byte[] buffer);
    public GC_All_PLAYERINFO_P_EVENT OnAllPlayer_Info = null;

    public delegate void CG_PLAYER_CHANGE_P_EVENT(byte[] buffer);
    public CG_PLAYER_CHANGE_P_EVENT OnChangePlayer_Info = null;

    public delegate void GC_PLAYER_ADD_P_EVENT(byte[] buffer);
    public GC_PLAYER_ADD_P_EVENT OnAddPlayer = null;

    public delegate void GC_PLAYER_EVOLVE_P_EVENT(byte[] buffer);
    public GC_PLAYER_EVOLVE_P_EVENT OnEvolve = null;

    public delegate void GC_PLAYER_MONEYINFO_P_EVENT(byte[] buffer);
    public GC_PLAYER_MONEYINFO_P_EVENT OnPlayerMoneyInfo = null;

    public delegate void GC_SEND_SELECTINFO_P_EVENT(byte[] buffer);
    public GC_SEND_SELECTINFO_P_EVENT OnSelectInfo = null;

    public delegate void GC_SELECT_RESULT_P_EVENT(byte[] buffer);
    public GC_SELECT_RESULT_P_EVENT OnSelectResultInfo = null;

    public delegate void GC_GET_ALL_PLAYER_TRAINING_EVENT(byte[] buffer);
    public GC_GET_ALL_PLAYER_TRAINING_EVENT OnGetAllPlayerTraning = null;

    public delegate void GC_GET_PLAYER_TRAINING_EVENT(byte[] buffer);
    public GC_GET_PLAYER_TRAINING_EVENT OnGetPlayerTraning = null;

    public delegate void GC_PLAYER_LVUP_EVENT(byte[] buffer);
    public GC_PLAYER_LVUP_EVENT OnGetPlayerLVUp = null;

    public delegate void GC_LVUP_DIAMOND_EVENT(byte[] buffer);
    public GC_LVUP_DIAMOND_EVENT OnGetLVUPDiamond = null;

    public delegate void GC_SEND_CHAPTER(byte[] buffer);
    public GC_SEND_CHAPTER OnCHAPTERInfor = null;

    public delegate void GC_SEND_MessAge(byte[] buffer);
    /// <summary>
    /// Three fields share the GC_SEND_MessAge type. Each has its own case in MsgProc, so the shared
    /// type only means they take the same signature, not that they fire together.
    /// </summary>
    public GC_SEND_MessAge Ongetreward = null;
    public GC_SEND_MessAge OnReSet = null;
    public GC_SEND_MessAge OnGetWar = null;

    public delegate void GC_GET_PLAYER_SELL_EVENT(byte[] buffer);
    public GC_GET_PLAYER_SELL_EVENT OnGetPlayerSell = null;

    public delegate void GC_GET_PLAYER_RESOLVE_EVENT(byte[] buffer);
    public GC_GET_PLAYER_RESOLVE_EVENT OnGetPlayerResolve = null;

    public delegate void GC_GET_DEL_PLAYER_EVENT(byte[] buffer);
    public GC_GET_DEL_PLAYER_EVENT OnGetDelPlayer = null;

    public delegate void GC_GET_POS_INFO(byte[] buffer);
    public GC_GET_POS_INFO OnGetPosInfo = null;

    public delegate void GC_POSITION_TRAIN_INFO(byte[] buffer);
    public GC_POSITION_TRAIN_INFO OnGetPOSTrainInfo = null;

    public delegate void GC_RECEIVE_PHYSICAL_INFO(byte[] buffer);
    public GC_RECEIVE_PHYSICAL_INFO OnReceivePhyTimeInfo = null;

    public delegate void GC_ITEM_LIST_INFO(byte[] buffer);
    public GC_ITEM_LIST_INFO OnGcItemList = null;

    /// <summary>
    /// The friend handlers below are called one per friend-related ID, each from its own case.
    /// Chaining several listeners on one field with += gives each of them the same body in turn.
    /// </summary>
    public delegate void GC_GET_FRIEND_LIST_EVENT(byte[] buffer);
    public GC_GET_FRIEND_LIST_EVENT OnGetFriendList = null;
    public delegate void GC_GET_RECOMMEND_FRIEND_LIST_EVENT(byte[] buffer);
    public GC_GET_RECOMMEND_FRIEND_LIST_EVENT OnGetRecommendFriendList = null;
    public delegate void GC_GET_REQUEST_ADD_FRIEND_EVENT(byte[] buffer);
    public GC_GET_REQUEST_ADD_FRIEND_EVENT OnGetRequestAddFriend = null;
    public delegate void GC_GET_REQUEST_DEL_FRIEND_EVENT(byte[] buffer);
    public GC_GET_REQUEST_DEL_FRIEND_EVENT OnGetRequestDelFriend = null;
    public delegate void GC_GET_SEND_MESSAGE_TO_FRIEND_EVENT(byte[] buffer);
    public GC_GET_SEND_MESSAGE_TO_FRIEND_EVENT OnGetSendMessageToFriend = null;

    public delegate void GC_GET_REQUEST_CHALLENGE_FRIEND_EVENT(byte[] buffer);
    public GC_GET_REQUEST_CHALLENGE_FRIEND_EVENT OnRequestChallengeFriend = null;
    public delegate void GC_GET_ENCOURAGE_FRIEND_EVENT(byte[] buffer);
    public GC_GET_ENCOURAGE_FRIEND_EVENT OnGetEncourageFriend = null;

    public delegate void GC_GET_MAINBUY_INFO(byte[] buffer);
    public GC_GET_MAINBUY_INFO OnGetMainBuyInfo = null;

    public delegate void GC_GET_EVENT_LIST(byte[] buffer);
    public GC_GET_EVENT_LIST OnGetEventList = null;
    public delegate void GC_GET_EVENT_VIEW_INFO(byte[] buffer);
    public GC_GET_EVENT_VIEW_INFO OnGetEventViewInfo = null;
    public delegate void GC_GET_EVENT_DEAL_RESULT(byte[] buffer);
    public GC_GET_EVENT_DEAL_RESULT OnGetEventDealResult = null;

    public delegate void GC_GET_NEW_EVENT_PROMPT(byte[] buffer);
    public GC_GET_NEW_EVENT_PROMPT OnGetNewEventPrompt = null;

    public delegate void GC_GIFT_RECEIVE(byte[] buffer);
    public GC_GIFT_RECEIVE OnGiftReceive = null;

    public delegate void GC_GIFT_INFO(byte[] buffer);
    public GC_GIFT_INFO OnGiftInfo = null;
    /// <summary>
    /// Shares its delegate type with OnGiftInfo but is called for a different message ID,
    /// nGC_PAYMENT_GIFT_INFOP, so assigning one does not affect the other.
    /// </summary>
    public GC_GIFT_INFO OnPaymentGiftInfo = null;            //消费礼包

    public delegate void GC_TEAMVALUE_ADD(byte[] buffer);
    public GC_TEAMVALUE_ADD OnTeamValueAdd = null;
    //===============================巅峰之路==============================
    public delegate void GC_GET_PEAK_ROAD_INFO(byte[] buffer);
    /// <summary>
    /// The four peak-road handlers each answer their own nGC_GET_PEAK_ROAD_ ID. They follow the
    /// same null-check-then-call pattern as the rest, so leaving one unassigned silently drops that
    /// reply.
    /// </summary>
    public GC_GET_PEAK_ROAD_INFO OnGetPeakRoadInfo = null;

    public delegate void GC_GET_PEAK_ROAD_SWEEP_INFO(byte[] buffer);
    public GC_GET_PEAK_ROAD_SWEEP_INFO OnGetPeakRoadSweepInfo = null;

    public delegate void GC_GET_PEAK_ROAD_CHALLENGE_INFO(byte[] buffer);
    public GC_GET_PEAK_ROAD_CHALLENGE_INFO OnGetPeakRoadChallengeInfo = null;

    public delegate void GC_GET_PEAK_ROAD_RESET_INFO(byte[] buffer);
    public GC_GET_PEAK_ROAD_RESET_INFO OnGetPeakRoadResetInfo = null;
    //===============================奖励中心==============================
    public delegate void GC_GET_INIT_REWARD_CENTER_INFO(byte[] buffer);
    public GC_GET_INIT_REWARD_CENTER_INFO OnGetInitAwardCenterInfo = null;

    public delegate void GC_GET_REWARD_CENTER_INFO(byte[] buffer);
    public GC_GET_REWARD_CENTER_INFO OnGetAwardCenterInfo = null;

    public delegate void GC_RECEIVE_REWARD(byte[] buffer);
    public GC_RECEIVE_REWARD OnReceiveReward = null;

    //==============================神秘商店===============================
    public delegate void GC_GETMYSTERIOUS_INFO_P(byte[] buffer);
    public GC_GETMYSTERIOUS_INFO_P OnReceiveMysteriousInfo = null;

    public delegate void GC_EXCHANGE_ITEM_P(byte[] buffer);
    public GC_EXCHANGE_ITEM_P OnExchangeMysteriousItem = null;

    public delegate void GC_REFRESH_SHOP_P(byte[] buffer);
    public GC_REFRESH_SHOP_P OnRefreshMysteriousShop = null;

    //==============================挑战系统===============================
    public delegate void GC_RECEIVE_CHALLENGE_PLAYER_INFO(byte[] buffer);
    /// <summary>
    /// The challenge handlers through OnReceiveHonorshopExchangeRes are each tied to one
    /// nGC_GET_CHALLENGE_ or honor-shop ID in MsgProc. Only OnClearChallengeTime is keyed on a
    /// different pattern, nGC_CLEAR_CHALLENGE_TIME.
    /// </summary>
    public GC_RECEIVE_CHALLENGE_PLAYER_INFO OnReceiveChallengePlayerInfo = null;

    public delegate void GC_CLEAR_CHALLENGE_TIME_P(byte[] buffer);
    public GC_CLEAR_CHALLENGE_TIME_P OnClearChallengeTime = null;

    public delegate void GC_RECEIVE_CHALLENGE(byte[] buffer);
    public GC_RECEIVE_CHALLENGE OnReceiveChallenge = null;

    public delegate void GC_RECEIVE_CHALLENGE_RANK_INFO(byte[] buffer);
    public GC_RECEIVE_CHALLENGE_RANK_INFO OnReceiveChallengeRankInfo = null;

    public delegate void GC_RECEIVE_CHALLENGE_RECORD_INFO(byte[] buffer);
    public GC_RECEIVE_CHALLENGE_RECORD_INFO OnReceiveChallengeRecordInfo = null;

    public delegate void GC_RECEIVE_HONORSHOP_INFO(byte[] buffer);
    public GC_RECEIVE_HONORSHOP_INFO OnReceiveHonorshopInfo = null;

    public delegate void GC_RECEIVE_HONORSHOP_EXCHANGE_RES(byte[] buffer);
    public GC_RECEIVE_HONORSHOP_EXCHANGE_RES OnReceiveHonorshopExchangeRes = null;
    //=====================================================================
    public delegate void GC_USE_ITEM_P(byte[] buffer);
    public GC_USE_ITEM_P OnUseBagItem = null;
    public delegate void GC_SEND_ITEM_NUM_P(byte[] buffer);
    /// <summary>
    /// MsgProc sends the item-count message directly to EquipSystemMgr rather than through this
    /// field.
    /// </summary>
    public GC_SEND_ITEM_NUM_P OnSendBagItemNum = null;

    public delegate void GC_SEND_GROWUP_REWARD(byte[] buffer);
    /// <summary>
    /// The field initializer presets this handler to a static UI method, so the growth-plan initial
    /// message is handled as soon as the manager exists, before any screen subscribes. Assigning
    /// with = later replaces this default; += adds to it.
    /// </summary>
    public GC_SEND_GROWUP_REWARD OnGetInitPlanInfo = GrowUpPlanUI.GetInitPlanInfo;

    public delegate void GC_BUY_GROWUP_REWARD(byte[] buffer);
    public GC_BUY_GROWUP_REWARD OnBuyPlan = null;

    public delegate void GC_GET_GROWUP_REWARD(byte[] buffer);
    public GC_GET_GROWUP_REWARD OnReceivedPlanReward = null;

    public delegate void GC_GET_LIVENESS_REWARD(byte[] buffer);
    public GC_GET_LIVENESS_REWARD OnReceivedLivenessReward = null;

    public delegate void GC_GET_LIVENESS_INFO(byte[] buffer);
    public GC_GET_LIVENESS_INFO OnGetLivenessInfo = null;

    public delegate void GC_GET_INIT_LIVENESS_REWARD(byte[] buffer);
    /// <summary>
    /// Like OnGetInitPlanInfo, this starts with a static UI handler, so the initial liveness reward
    /// message always has a receiver unless it is reassigned.
    /// </summary>
    public GC_GET_INIT_LIVENESS_REWARD OnGetInitLivenessReward = LivenessUI.OnGetInitLivenessReward;

    public delegate void CG_GET_PLAYER_RANKINFO(byte[] buffer);
    /// <summary>
    /// Despite the CG prefix on the type name, MsgProc calls it when the incoming ranking message
    /// nCG_GET_PLAYER_RANKINFO is parsed.
    /// </summary>
    public CG_GET_PLAYER_RANKINFO OnGetRankingListInfo = null;

    public delegate void GC_SEND_SHOP_ITEM(byte[] buffer);
    public GC_SEND_SHOP_ITEM OnGetShopCityItemsInfo = null;
    public delegate void GC_GET_SHOPCITY_DATA_INFO(byte[] buffer);
    public GC_GET_SHOPCITY_DATA_INFO OnGetShopCityInfo = null;
    public delegate void GC_BUY_SHOPCITY_ITEM(byte[] buffer);
    public GC_BUY_SHOPCITY_ITEM OnBuyShopCityItem = null;

    public delegate void GC_EXCHANGE_CODE(byte[] buffer);
    public GC_EXCHANGE_CODE OnGiftExchanged = null;

    public delegate void GC_NOTICE_DATA_P(byte[] buffer);
    public GC_NOTICE_DATA_P OnNoticeData = null;

    public delegate void GC_SEND_OPERATION_P(byte[] buffer);
    public GC_SEND_OPERATION_P OnSendOperation = null;

    public delegate void GC_SEND_OPERATION_DATA_P(byte[] buffer);
    public GC_SEND_OPERATION_DATA_P OnSendOperationData = null;

    public delegate void GC_SEND_EXCHANGE_DATA_P(byte[] buffer);
    public GC_SEND_EXCHANGE_DATA_P OnSendExchangeData = null;
    public delegate void GC_EXCHANGE_EVENT_P(byte[] buffer);
    public GC_EXCHANGE_EVENT_P OnExchangeEvent = null;

    public delegate void GC_BENCH_PLAYERINFO_P(byte[] buffer);
    public GC_BENCH_PLAYERINFO_P OnBenchPlayerInfo = null;
    public delegate void GC_PLAYER_BENCH_CHANGE_P(byte[] buffer);
    public GC_PLAYER_BENCH_CHANGE_P OnChangeBenchPlayer = null;

    public delegate void GC_ODER_INFO_P(byte[] buffer);
    /// <summary>
    /// Both fields are called for the same order message: OnOrderInfoLY first, then OnOrderInfoTD.
    /// This lets two separate listeners each see every order report. If the first throws, the
    /// second is not reached.
    /// </summary>
    public GC_ODER_INFO_P OnOrderInfoTD = null, OnOrderInfoLY = null;

    public delegate void GC_GET_PVE_INFO_P(byte[] buffer);
    public GC_GET_PVE_INFO_P OnGetPVEInfo = null;

    public delegate void GC_CHALLENGE_PVE_P(byte[] buffer);
    public GC_CHALLENGE_PVE_P OnChallengePVE = null;

    public delegate void GC_CHANGE_NAME_P(byte[] buffer);
    public GC_CHANGE_NAME_P OnChangeName = null;

    public delegate void GC_LIMIT_SELECT_INFO_P(byte[] buffer);
    public GC_LIMIT_SELECT_INFO_P OnLimitSelectInfo = null;

    public delegate void GC_PLAYER_LOCK_P(byte[] buffer);
    public GC_PLAYER_LOCK_P OnPlayerLock = null;

    public delegate void GC_OPEN_ADVANCE_P(byte[] buffer);
    public GC_OPEN_ADVANCE_P OnOpenForever = null;

    public delegate void GC_SYNTHESIS_EQUIP_P(byte[] buffer);
    public GC_SYNTHESIS_EQUIP_P OnCompoundSuit = null;

    public delegate void GC_SEND_CHAT_P(byte[] buffer);
    public GC_SEND_CHAT_P OnSendChatMsgReturn = null;

    //月卡
    public delegate void GC_MONTHCARD_INFO_P(byte[] buffer);
    public GC_MONTHCARD_INFO_P OnMonthCardinfo = null;

    //星球数据返回
    public delegate void GC_GET_STAR_PLAYER_DATA_P(byte[] buffer);
    public GC_GET_STAR_PLAYER_DATA_P OnStarPlayerData = null;

    public delegate void GC_LVUP_STAR_PLAYER_P(byte[] buffer);
    public GC_LVUP_STAR_PLAYER_P OnStarPlayerLvUp = null;

    public delegate void GC_SWAP_EXP_STAR_P(byte[] buffer);
    public GC_SWAP_EXP_STAR_P OnStarPlayerExchangeExp = null;

    //bingo
    public delegate void GC_BINGO_INFO_P(byte[] buffer);
    public GC_BINGO_INFO_P OnBingoInfo = null;
    /// <summary>
    /// OnBingoInfo and OnBingoInfoNew get the same first-info message, in that order. The two
    /// flash-info fields below work the same way for their message.
    /// </summary>
    public GC_BINGO_INFO_P OnBingoInfoNew = null;

    public delegate void GC_BINGO_FLASH_INFO_P(byte[] buffer);
    public GC_BINGO_FLASH_INFO_P OnBingoFlashInfo = null;
    public GC_BINGO_FLASH_INFO_P OnBingoFlashInfoNew = null;

    public delegate void GC_BINGO_LIGHT_P(byte[] buffer);
    public GC_BINGO_LIGHT_P OnBingoLightInfo = null;

    public delegate void GC_BINGO_REWARD_P(byte[] buffer);
    public GC_BINGO_REWARD_P OnBingoRewardInfo = null;

    //社团相关
    public delegate void GC_GROUP_LIST_P(byte[] buffer);
    /// <summary>
    /// The group handlers from here to OnGroupBuyChallengeTimes each answer one group-related ID.
    /// Several of those IDs carry a CG prefix in MsgProc even though they are incoming replies.
    /// </summary>
    public GC_GROUP_LIST_P OnGroupListReturn = null;

    public delegate void GC_GROUP_OPERATION_P(byte[] buffer);
    public GC_GROUP_OPERATION_P OnGroupOperationReturn = null;

    public delegate void GC_GROUP_MEMBER_LIST_P(byte[] buffer);
    public GC_GROUP_MEMBER_LIST_P OnGroupMemberList = null;

    public delegate void GC_USE_ITEM_SELECT_P(byte[] buffer);
    public GC_USE_ITEM_SELECT_P OnUseItemSelectInfo = null;

    public delegate void GC_GROUP_DONATE_P(byte[] buffer);
    public GC_GROUP_DONATE_P OnGroupDonate = null;

    public delegate void GC_RELIVE_PLAYER_P(byte[] buffer);
    public GC_RELIVE_PLAYER_P OnPlayerRelive = null;

    public delegate void GC_GOLD_CUP_START_P(byte[] buffer);
    public GC_GOLD_CUP_START_P OnGoldenCupStart = null;

    public delegate void GC_START_GOLD_CUP_P(byte[] buffer);
    public GC_START_GOLD_CUP_P OnStartGoldenCup = null;

    public delegate void GC_WIN_GOLD_CUP_P(byte[] buffer);
    public GC_WIN_GOLD_CUP_P OnWinGoldenCup = null;

    public delegate void GC_GROUP_MEMBER_WAR_P(byte[] buffer);
    public GC_GROUP_MEMBER_WAR_P OnGroupMemberWar = null;

    public delegate void GC_MONTH_LOGIN_INFO_P(byte[] buffer);
    /// <summary>
    /// Preset to a static UI method like the growth-plan and liveness defaults, so monthly sign-in
    /// data is handled even with no screen subscribed.
    /// </summary>
    public GC_MONTH_LOGIN_INFO_P OnGetMonthLoginInfo = MonthlySignInUI.OnGetMonthlySignInInfo;

    public delegate void GC_MONTH_LOGIN_P(byte[] buffer);
    public GC_MONTH_LOGIN_P OnMonthSignIn = null;

    public delegate void GC_GROUP_DONE_CHAPTER_P(byte[] buffer);
    public GC_GROUP_DONE_CHAPTER_P OnGroupLegendPassedMissionInfo = null;

    public delegate void GC_GROUP_NEXT_CHAPTER_P(byte[] buffer);
    public GC_GROUP_NEXT_CHAPTER_P OnGroupLegendNextMission = null;

    public delegate void GC_GROUP_WAR_CHAPTER_P(byte[] buffer);
    public GC_GROUP_WAR_CHAPTER_P OnGroupLegendWar = null;

    public delegate void GC_GROUP_CHALLENGE_CLUB_RANK_P(byte[] buffer);
    public GC_GROUP_CHALLENGE_CLUB_RANK_P OnGroupLegendTotalScoreList = null;
    public delegate void GC_GROUP_CHALLENGE_MEMBER_RANK_P(byte[] buffer);
    public GC_GROUP_CHALLENGE_MEMBER_RANK_P OnGroupLegendPersonScoreList = null;
    public delegate void GC_GROUP_BUY_CHALLENGE_TIMES_P(byte[] buffer);
    public GC_GROUP_BUY_CHALLENGE_TIMES_P OnGroupBuyChallengeTimes = null;
    #endregion FROM_DELEGATE

    #endregion

    /// <summary>
    /// The first call both creates the manager and waits on the account-server connect made in the
    /// constructor. Later calls return the same object until DisposeInstance clears it.
    /// </summary>
    static public NetWorkManager GetInstance()
    {
        if (_instance == null)
            _instance = new NetWorkManager();
        return _instance;
    }

    /// <summary>
    /// Expects an instance to exist: with _instance null, the first assignment throws
    /// NullReferenceException. It gives the current instance fresh 10240-byte buffers and zero
    /// carry lengths, then drops the reference. It does not touch either socket.
    /// </summary>
    public static void DisposeInstance()
    {
        _instance.GlobalReadPacket = new byte[10240];
        _instance.ParseBuf = new byte[10240];
        _instance.GameReadPacket = new byte[10240];
        _instance.ParseBuf2 = new byte[10240];
        _instance.ParseBufleng = 0;
        _instance.ParseBufleng2 = 0;
        _instance = null;
    }

    #region NET_WORK
    /// <summary>
    /// Only ConnectGameServer sets this flag: true on success, false on a SocketException. Closing
    /// the game socket does not clear it, so GetServerConnectState is the live check.
    /// </summary>
    public bool isConnectToGS = false;
    /// <summary>
    /// Logged as the seconds since the last heartbeat. MsgProc resets it to 0 on each heartbeat
    /// message; nothing in this class increases it.
    /// </summary>
    public float heartbeatTime = 0;
    /// <summary>
    /// Raised by both send paths when their socket is not connected. The message being sent is
    /// dropped, not queued. This class sets the flag but never reads or clears it.
    /// </summary>
    public bool isStartReConnectImmediately = false;
    /// <summary>
    /// Cleared when a heartbeat arrives; this class never sets it to true.
    /// </summary>
    public bool isReConnectActive = false;
    /// <summary>
    /// While true, MsgProc routes the account login, game-server login and character list replies
    /// to the ReConnect_ delegates instead of the normal ones. Only code outside this class sets
    /// it.
    /// </summary>
    public bool isReConnecting = false;
    public bool canReupdateFunctionUI = false;

    /// <summary>
    /// Builds a new IPv4 TCP socket, connects synchronously to the address and port in
    /// GlobalSetting, and posts the first asynchronous read into GlobalReadPacket. Returns false
    /// only for a SocketException; any other exception from Connect or BeginReceive reaches the
    /// caller.
    /// </summary>
    public bool ConnectGlobalServer()
    {
        ParseBuf.Initialize();
        // Setting the carry length to zero is what discards bytes left from an earlier connection.
        // The receive callback copies only the first ParseBufleng bytes of ParseBuf, so stale
        // contents beyond that are never parsed.
        ParseBufleng = 0;
        try
        {
            globalSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            globalSocket.Connect(GlobalSetting.server_ip_address, GlobalSetting.server_port);
            // The state object passed here is the read buffer, and ReceiveGlobalServerCallBack
            // does not use it. The callback reads the globalSocket field, so it always works on
            // whichever account socket is current at completion time.
            globalSocket.BeginReceive(GlobalReadPacket, 0, GlobalReadPacket.Length, 0, new AsyncCallback(ReceiveGlobalServerCallBack), GlobalReadPacket);
            Debug.Log("连接账号服务器成功！");
            return true;
        }
        catch (SocketException)
        {
            Debug.Log("连接账号服务器失败！！！");
            return false;
        }
    }

    /// <summary>
    /// Fixed 10240-byte landing buffer for one account-server read. A single read never returns
    /// more than this length; larger packets arrive over several reads and build up in ParseBuf.
    /// </summary>
    private byte[] GlobalReadPacket = new byte[1024 * 10];
    /// <summary>
    /// Holds the tail of an incomplete packet between reads. It starts at 10240 bytes and is
    /// replaced by a larger array when a tail would not fit, so its length can exceed ParseBufleng.
    /// Only the first ParseBufleng bytes mean anything.
    /// </summary>
    private byte[] ParseBuf = new byte[1024 * 10];
    private int ParseBufleng = 0;

    /// <summary>
    /// Opens the game-server socket to the given host and port synchronously and posts its first
    /// read. It resets the game carry length first, so nothing from an earlier game connection is
    /// joined onto the new stream. The outcome is recorded in isConnectToGS.
    /// </summary>
    public bool ConnectGameServer(string sIpAddress, int iPort)
    {
        ParseBuf2.Initialize();
        ParseBufleng2 = 0;
        try
        {
            gameSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            gameSocket.Connect(sIpAddress, iPort);
            // Passing the socket itself as state, unlike the account read, lets
            // ReceiveGameServerCallBack compare it against the current gameSocket field.
            gameSocket.BeginReceive(GameReadPacket, 0, GameReadPacket.Length, 0, new AsyncCallback(ReceiveGameServerCallBack), gameSocket);
            isConnectToGS = true;
            Debug.Log("连接游戏服务器成功！");
            return true;
        }
        catch (SocketException)
        {
            isConnectToGS = false;
            Debug.Log("连接游戏服务器失败！！！");
            return false;
        }
    }

    /// <summary>
    /// True only when the socket exists and Socket.Connected, which reflects its most recent
    /// operation, reports connected. After DisGlobalServerConnect closes the socket this becomes
    /// false. sendToAccountServer then raises the reconnect flag.
    /// </summary>
    public bool GetGlobalConnectState()
    {
        return globalSocket != null && globalSocket.Connected;
    }

    /// <summary>
    /// Game-side twin of GetGlobalConnectState. SendToGameServer uses it to refuse sends, and
    /// DisGameServerConnect uses it to choose between a shutdown-then-close and a plain close.
    /// </summary>
    public bool GetServerConnectState()
    {
        return gameSocket != null && gameSocket.Connected;
    }

    /// <summary>
    /// Game-side twins of GlobalReadPacket, ParseBuf and ParseBufleng, with the same starting sizes
    /// and the same rule for growing the carry array.
    /// </summary>
    private byte[] GameReadPacket = new byte[1024 * 10];
    private byte[] ParseBuf2 = new byte[1024 * 10];
    private int ParseBufleng2 = 0;

    /// <summary>
    /// Completes one game-server read, parses every whole packet in the carried plus new bytes,
    /// saves any partial tail, and only then posts the next read. Because the next read starts
    /// after parsing ends, one read at a time is outstanding per socket. The carry buffer is
    /// therefore never touched by two callbacks at once.
    /// </summary>
    public void ReceiveGameServerCallBack(IAsyncResult ar)
    {
        int recLen = 0;
        // The read's own socket: a read of a socket closed here may end after a new one is made.
        Socket socket = (Socket)ar.AsyncState;
        try
        {
            recLen = socket.EndReceive(ar);
            // Total bytes to parse is the carried tail plus this read. Example: 5 carried bytes
            // and a 20-byte read give 25.
            int iTotalBLeng = ParseBufleng2 + recLen;
            // A read of 0 bytes means the server closed the connection: it is closed here too and
            // no further read is posted, as on a socket error.
            if (recLen <= 0)
            {
                if (socket == gameSocket) DisGameServerConnect(0);
                return;
            }

            // A new array sized exactly to the total gives ParsePacket one contiguous run: carried
            // bytes first, then new bytes, in arrival order.
            Byte[] ParsePacketBuf = new Byte[iTotalBLeng];
            int iTempLen = 0;
            if (ParseBufleng2 > 0)
            {
                Buffer.BlockCopy(ParseBuf2, 0, ParsePacketBuf, 0, ParseBufleng2);
                iTempLen = ParseBufleng2;
            }
            Buffer.BlockCopy(GameReadPacket, 0, ParsePacketBuf, iTempLen, recLen);
            int usedBufLen = 0;
            // ParsePacket returns how many leading bytes it consumed as whole packets. In the
            // 25-byte example, if one 18-byte packet fits, it returns 18.
            usedBufLen = ParsePacket(ParsePacketBuf, iTotalBLeng);
            ParseBuf2.Initialize();
            // The carry is emptied before any remainder is stored, so a read that parses
            // completely leaves no tail behind.
            ParseBufleng2 = 0;
            // Keeps the unconsumed tail. With 25 bytes total and 18 used, the 7 bytes from offset
            // 18 move to the start of ParseBuf2, and ParseBufleng2 becomes 7.
            if (usedBufLen < iTotalBLeng)
            {
                // Grows the carry array when the tail is longer than it, for example while a
                // packet longer than 10240 bytes arrives over several reads. The array is never
                // shrunk afterwards.
                if (iTotalBLeng - usedBufLen > ParseBuf2.Length)
                    ParseBuf2 = new byte[iTotalBLeng - usedBufLen];
                Buffer.BlockCopy(ParsePacketBuf, usedBufLen, ParseBuf2, 0, iTotalBLeng - usedBufLen);
                ParseBufleng2 = (iTotalBLeng - usedBufLen);
            }
            
        }
        catch (SocketException)
        {
            // On a socket error the connection is closed, if it is still the current one, and no
            // further read is posted. This socket stops reading until ConnectGameServer makes a new one.
            if (socket == gameSocket) DisGameServerConnect(0);
            return;
        }
        catch (ObjectDisposedException)
        {
            // 连接已被本端关闭,不再侦听
            return;
        }
        catch (Exception e)
        {
            // A message handler that throws leaves the read unparsed: the connection is closed as
            // on a socket error, so the next send asks for the reconnect.
            Debug.LogException(e);
            if (socket == gameSocket) DisGameServerConnect(0);
            return;
        }
        try
        {
            // The next read goes to the same socket object that just completed, not to the
            // gameSocket field. If that socket has been closed meanwhile, the
            // ObjectDisposedException below ends this read loop.
            socket.BeginReceive(GameReadPacket, 0, GameReadPacket.Length, 0, new AsyncCallback(ReceiveGameServerCallBack), socket);
        }
        catch (ObjectDisposedException)
        {
            // 连接已被本端关闭,不再侦听
        }

    }

    /// <summary>
    /// Account-server version of the read loop, with the same join, parse and carry steps on
    /// GlobalReadPacket and ParseBuf. It always reads the globalSocket field, so on any error it
    /// closes whatever socket that field holds at that moment.
    /// </summary>
    private void ReceiveGlobalServerCallBack(IAsyncResult ar)
    {
        int recLen = 0;
        try
        {
            recLen = globalSocket.EndReceive(ar);
            int iTotalBLeng = ParseBufleng + recLen;
            // A read of 0 bytes means the server closed the connection: it is closed here too and
            // no further read is posted, as on a socket error.
            if (recLen <= 0)
            {
                DisGlobalServerConnect(0);
                return;
            }
            if (iTotalBLeng <= 0)
            {
                globalSocket.BeginReceive(GlobalReadPacket, 0, GlobalReadPacket.Length, 0, new AsyncCallback(ReceiveGlobalServerCallBack), GlobalReadPacket);
                return;
            }

            // As in the game callback, the carry and the new bytes are joined in order into one
            // array of exact size before parsing.
            Byte[] ParsePacketBuf = new Byte[iTotalBLeng];
            int iTempLen = 0;
            if (ParseBufleng > 0)
            {
                Buffer.BlockCopy(ParseBuf, 0, ParsePacketBuf, 0, ParseBufleng);
                iTempLen = ParseBufleng;
            }
            Buffer.BlockCopy(GlobalReadPacket, 0, ParsePacketBuf, iTempLen, recLen);
            int usedBufLen = 0;
            // Both sockets feed this same ParsePacket and MsgProc, so a message ID is handled the
            // same way whichever server sent it.
            usedBufLen = ParsePacket(ParsePacketBuf, iTotalBLeng);
            ParseBuf.Initialize();
            ParseBufleng = 0;
            // The tail is saved with the same rules as on the game side, growing ParseBuf when the
            // remainder is longer than it.
            if (usedBufLen < iTotalBLeng)
            {
                if (iTotalBLeng - usedBufLen > ParseBuf.Length)
                    ParseBuf = new byte[iTotalBLeng - usedBufLen];
                Buffer.BlockCopy(ParsePacketBuf, usedBufLen, ParseBuf, 0, iTotalBLeng - usedBufLen);
                ParseBufleng = (iTotalBLeng - usedBufLen);
            }
        }
        catch (SocketException)
        {
            // With the account socket closed and no read posted, the next sendToAccountServer
            // finds it disconnected and raises isStartReConnectImmediately.
            DisGlobalServerConnect(0);
            return;
        }
        catch (ObjectDisposedException)
        {
            // 连接已被本端关闭,不再侦听
            return;
        }
        catch (Exception e)
        {
            // A message handler that throws: closed as on a socket error, so the next send
            // reconnects.
            Debug.LogException(e);
            DisGlobalServerConnect(0);
            return;
        }
        //开始下一轮数据侦听
        try
        {
            // GlobalReadPacket can be filled again here because its bytes were already copied into
            // ParsePacketBuf above.
            globalSocket.BeginReceive(GlobalReadPacket, 0, GlobalReadPacket.Length, 0, new AsyncCallback(ReceiveGlobalServerCallBack), GlobalReadPacket);
        }
        catch (ObjectDisposedException)
        {
            // 连接已被本端关闭,不再侦听
        }
    }

    /// <summary>
    /// Walks buf from the start and dispatches each complete packet to MsgProc. It returns the
    /// offset where an incomplete packet begins, or buflen when every byte was used. A packet is 8
    /// header bytes followed by PackLeng - 4 body bytes, so its full size is PackLeng + 4. The
    /// return value tells the callers how much to carry into the next read.
    /// </summary>
    private int ParsePacket(Byte[] buf, int buflen)
    {
        int index = 0;
        while (true)
        {
            byte[] ER_buf = new byte[buflen - index];
            ER_buf.Initialize();
            Array.Copy(buf, index, ER_buf, 0, buflen - index);

            // Bytes still unread from index onward.
            int ER_len = buflen - index;
            // Fewer than 8 bytes cannot hold a header, so parsing stops and these bytes are
            // carried. With 7 bytes left after index 18 in a 25-byte buffer, it returns 18.
            if (ER_len < 8)
                return index;

            int indexCheckCode;
            Int16 indexPackLeng;
            Int16 indexMsgID;
            ParsePacketHead(buf, index, out indexCheckCode, out indexPackLeng, out indexMsgID);
            // A length below 4 would give a negative body size and no way to advance. The whole
            // buffer is given up instead: returning buflen makes the caller keep no tail, and
            // parsing restarts at the next read's first byte as if a packet began there.
            if (indexPackLeng < 4)
            {
                Debug.Log("消息长度无效，丢弃缓存数据，消息号：" + indexMsgID);
                return buflen;
            }
            // The header is here but the body is not complete yet. Returning index carries the
            // header too, so it is read again once more bytes arrive. Example: PackLeng 14 needs
            // 18 bytes, so 12 available bytes stop here.
            if (ER_len < indexPackLeng + 4)
                return index;

            // Body length is PackLeng - 4 because PackLeng counts the two 2-byte fields after the
            // check value plus the body. PackLeng 14 gives a 10-byte body copied from index + 8.
            byte[] data_buf = new byte[indexPackLeng - 4];
            data_buf.Initialize();
            Array.Copy(buf, index + 8, data_buf, 0, indexPackLeng - 4);
            Debug.Log("准备分发消息，消息号：" + indexMsgID);
            // MsgProc runs synchronously inside the receive callback. If a handler throws, the
            // exception leaves ParsePacket and the caller's general catch closes the socket.
            // Packets later in this buffer are then not dispatched.
            MsgProc(indexMsgID,data_buf);
            
            // Advances past header and body together: 14 + 4 = 18 bytes in the example.
            index += (indexPackLeng + 4);
            Debug.Log("消息处理完成，消息号：" + indexMsgID);
        }
    }

    /// <summary>
    /// Reads the 8-byte header at index with BitConverter, which uses the machine's byte order,
    /// just as the send methods do when writing. The fields are a 4-byte check value, a signed
    /// 16-bit length and a signed 16-bit message ID. Because the length is signed, a value above
    /// 32767 written by the UInt16 send side reads back negative and falls under the below-4 rule
    /// in ParsePacket.
    /// </summary>
    void ParsePacketHead(byte[] buf, int index, out int Checkcode, out Int16 PackLeng, out Int16 MsgID)
    {
        Checkcode = BitConverter.ToInt32(buf, index);
        PackLeng = BitConverter.ToInt16(buf, index + 4);
        MsgID = BitConverter.ToInt16(buf, index + 6);
    }
    /**
     * 发送消息到账号服务器
     */
    public void sendToAccountServer(GLOBAL_OPCODE _OperaterCode, byte[] paraBytes = null)
    {
        // Frames an account-server message in a 1024-byte array: check value at 0, length at 4,
        // message ID at 6, then paraBytes from 8. The stored length is _offPos - 4, which is 4
        // plus the payload size, matching ParsePacket. A 10-byte payload gives _offPos 18 and a
        // length of 14. paraBytes must fit in the 1016 bytes after the header, or CopyTo throws
        // before anything is sent.
        NetBitStream BitStream = new NetBitStream();
        byte[] m_Buf = new byte[1024];
        m_Buf.Initialize();
        // 设置校验
        BitConverter.GetBytes(0x12345678).CopyTo(m_Buf, 0);
        // 设置包头长度
        int _offPos = 0;
        // Skips the check value and the length field. The length is filled in only once the
        // payload size is known.
        _offPos += 6;
        // 设置协议号
        BitConverter.GetBytes((UInt16)_OperaterCode).CopyTo(m_Buf, _offPos);
        // From here, _offPos is the write position for the payload and, after it, the total packet
        // size.
        _offPos += 2;
        if (paraBytes != null)
        {
            paraBytes.CopyTo(m_Buf, _offPos);
            _offPos += paraBytes.Length;
        }

        // 设置结尾
        if (_offPos >= 4)
            BitConverter.GetBytes((UInt16)(_offPos - 4)).CopyTo(m_Buf, 4);
        else
            return;

        // The whole 1024-byte array is handed over. BodyLength holds the same number as the length
        // field, and the number of bytes actually written comes from the stream object's Length.
        BitStream.BYTES = m_Buf;
        BitStream.BodyLength = _offPos - 4;
        // Goes to the private overload, which drops the message without an error when the account
        // socket is down.
        sendToAccountServer(BitStream);
    }

    /// <summary>
    /// Writes the framed bytes asynchronously. When the account socket is not connected, it only
    /// raises isStartReConnectImmediately and returns. A new NetworkStream wraps the socket for
    /// each send and is closed in SendCallBack. With the single-argument constructor the stream
    /// does not own the socket, so closing the stream leaves the connection open.
    /// </summary>
    private void sendToAccountServer(NetBitStream bts)
    {
        if (!GetGlobalConnectState())
        {
            isStartReConnectImmediately = true;
            return;
        }
        NetworkStream nStream;
        // The lock on the socket object covers only creating the stream, not the write that
        // follows.
        lock (globalSocket)
            nStream = new NetworkStream(globalSocket);
        // If the stream reports it cannot write, nothing is sent and no flag is raised.
        if (nStream.CanWrite == true)
        {
            try
            {
                // The stream travels as the state object, so the callback can finish the write and
                // close this same stream.
                nStream.BeginWrite(bts.BYTES, 0, bts.Length, new AsyncCallback(SendCallBack), nStream);
            }
            catch (Exception)        // 如果连接断开就退出此过程
            {
                // A failure to start the write is treated as a broken connection. The account
                // socket is closed, so the next send fails the connection check.
                DisGlobalServerConnect(0);
            }
        }
    }

    /// <summary>
    /// Finishes an account-server write, then flushes and closes the per-send stream. Any exception
    /// here, including one from EndWrite, closes the account socket. The pending read then ends and
    /// the next send raises the reconnect flag.
    /// </summary>
    private void SendCallBack(IAsyncResult ar)
    {
        NetworkStream Stream = (NetworkStream)ar.AsyncState;
        try
        {
            Stream.EndWrite(ar);
            Stream.Flush();
            Stream.Close();//关闭数据流
        }
        catch (Exception)        // 如果连接断开就退出此过程
        {
            DisGlobalServerConnect(0);
        }
    }

    /// <summary>
    /// Game-server counterpart of the public sendToAccountServer, with the same layout and the same
    /// 1016-byte payload limit. It reports the result: false when the socket is down or the write
    /// could not start, true otherwise.
    /// </summary>
    public bool SendToGameServer(GLOBAL_OPCODE _OperaterCode, byte[] paraBytes = null)
    {
        NetBitStream BitStream = new NetBitStream();
        byte[] m_Buf = new byte[1024];

        m_Buf.Initialize();
        // 设置校验
        BitConverter.GetBytes(0x12345678).CopyTo(m_Buf, 0);
        // 设置包头长度
        int _offPos = 0;
        _offPos += 6;
        // 设置协议号
        BitConverter.GetBytes((UInt16)_OperaterCode).CopyTo(m_Buf, _offPos);
        _offPos += 2;
        if (paraBytes != null)
        {
            paraBytes.CopyTo(m_Buf, _offPos);
            _offPos += paraBytes.Length;
        }

        // 设置结尾
        if (_offPos >= 4)
            BitConverter.GetBytes((UInt16)(_offPos - 4)).CopyTo(m_Buf, 4);
        else
            return false;

        BitStream.BYTES = m_Buf;
        BitStream.BodyLength = _offPos - 4;

        // The length written above is written again by the overload from BodyLength, which holds
        // the same value here, so both paths agree.
        if (SendToGameServer(BitStream))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Public, so a caller holding a prebuilt NetBitStream can send it directly. The length field
    /// at offset 4 is overwritten from BodyLength before writing, so BodyLength must be payload
    /// size plus 4, as the builder above sets it. Returns true also when the stream cannot write,
    /// because in that case nothing is attempted.
    /// </summary>
    public bool SendToGameServer(NetBitStream bts)
    {
        if (!GetServerConnectState())
        {
            isStartReConnectImmediately = true;
            return false;
        }
        NetworkStream nStream;
        lock (gameSocket)
            nStream = new NetworkStream(gameSocket);
        if (nStream.CanWrite == true)
        {
            try
            {
                // BodyLength is cast to UInt16, so only its low 16 bits reach the length field.
                BitConverter.GetBytes((UInt16)bts.BodyLength).CopyTo(bts.BYTES, 4);     //写进包数据长度
                nStream.BeginWrite(bts.BYTES, 0, bts.Length, new AsyncCallback(SendToGameServerCallBack), nStream);
            }
            catch (Exception)        // 如果连接断开就退出此过程
            {
                // With the game socket closed, later sends fail GetServerConnectState and raise
                // isStartReConnectImmediately.
                DisGameServerConnect(0);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same steps as SendCallBack for a game-server write, except that a failure closes the game
    /// socket instead of the account socket.
    /// </summary>
    private void SendToGameServerCallBack(IAsyncResult ar)
    {
        NetworkStream Stream = (NetworkStream)ar.AsyncState;
        try
        {
            Stream.EndWrite(ar);
            Stream.Flush();
            Stream.Close();
        }
        catch (Exception)        // 如果连接断开就退出此过程
        {
            DisGameServerConnect(0);
        }
    }

    /// <summary>
    /// Closes the account socket. When it is still connected, receiving is shut down first and
    /// Close waits up to timeout seconds for queued data to go out; otherwise it only closes. Every
    /// caller in this class passes 0. The pending read then completes with ObjectDisposedException
    /// or a socket error, and the receive callback posts no further read.
    /// </summary>
    public void DisGlobalServerConnect(int timeout = 0)
    {
        // Null means ConnectGlobalServer has not yet created a socket, so there is nothing to
        // close.
        if (globalSocket == null)
            return;
        if (GetGlobalConnectState())
        {
            globalSocket.Shutdown(SocketShutdown.Receive);
            globalSocket.Close(timeout);
            Debug.Log("关闭了账号服务器的连接！");
        }
        else
        {
            globalSocket.Close();
        }
    }

    /// <summary>
    /// Game-side twin of DisGlobalServerConnect. The receive callback calls it only when the failed
    /// socket is still the current gameSocket, so a late completion from an old socket cannot close
    /// its replacement.
    /// </summary>
    public void DisGameServerConnect(int timeout = 0)
    {
        if (gameSocket == null)
        {
            return;
        }
        if (GetServerConnectState())
        {
            gameSocket.Shutdown(SocketShutdown.Receive);
            gameSocket.Close(timeout);
            Debug.Log("关闭了游戏服务器的连接！");
        }
        else
        {
            gameSocket.Close();
        }
    }

    /// <summary>
    /// Dispatches one message body by ID. IDs from two enums, OPCODE and GLOBAL_OPCODE, share one
    /// switch, and the Int16 msgid is compared after widening to int. An ID with no case is dropped
    /// without a log line. Most cases call the matching delegate field if it is set and then log.
    /// Some call a manager object's method directly, and a few call a manager's GetInstance before
    /// checking the delegate.
    /// </summary>
    public void MsgProc(Int16 msgid,byte[] buffer)
    {
        
        switch (msgid)
        {
            // A heartbeat has no delegate. It only logs the gap, zeroes heartbeatTime and clears
            // isReConnectActive.
            case (int)OPCODE.Heartbeat:
                {
                    Debug.Log("距离上次心跳：" + heartbeatTime + "秒");
                    heartbeatTime = 0;
                    isReConnectActive = false;
                    break;
                }

            // Which delegate runs depends on isReConnecting when the reply is parsed, not when the
            // request was sent.
            case (int)GLOBAL_OPCODE.GC_ACCOUNT_LOGIN_RESP:  //账号客户端通信
                {
                    if (!isReConnecting)
                    {
                        if (OnAccount_Login_Resp != null)
                            OnAccount_Login_Resp(buffer);
                        Debug.Log("正常登录返回了数据");
                    }
                    else
                    {
                        if (ReConnect_OnAccount_Login_Resp != null)
                            ReConnect_OnAccount_Login_Resp(buffer);
                        Debug.Log("断线重连过程中登录返回了数据");
                    }
                    break;
                }
            case (int)GLOBAL_OPCODE.GC_ACCOUNT_LOGOUT_RESP:
                {
                    if (OnAccount_LogOut_Resp != null)
                        OnAccount_LogOut_Resp(buffer);
                    Debug.Log("注销返回了数据");
                    break;
                }
            case (int)GLOBAL_OPCODE.GC_ACCOUNT_REGISTER_RESP:
                {
                    if (OnAccount_Register_Resp != null)
                        OnAccount_Register_Resp(buffer);
                    Debug.Log("注册返回了数据");
                    break;
                }
            case (int)GLOBAL_OPCODE.GC_GET_SERVER_LIST_RESP:
                {
                    if (OnGetServer_List_Resp != null)
                        OnGetServer_List_Resp(buffer);
                    Debug.Log("服务器列表返回了数据");
                    break;
                }
            // Although this ID is named like a request, here it is an incoming message from the
            // server that triggers OnEnter_Map.
            case (int)GLOBAL_OPCODE.LC_ENTER_GAMESERVER_REQ:
                {
                    if (OnEnter_Map != null)
                        OnEnter_Map(buffer);
                    Debug.Log("进入服务器返回了数据");
                    break;
                }
            case (int)OPCODE.LC_GET_RES_PATH_P:
                {
                    if (OnGet_ResRemote_Path != null)
                        OnGet_ResRemote_Path(buffer);
                    Debug.Log("资源远程路径消息返回");
                    break;
                }
            case (int)OPCODE.LC_GET_APP_VER_P:
                {
                    if (OnGet_Server_Version != null)
                        OnGet_Server_Version(buffer);
                    Debug.Log("服务器版本号返回");
                    break;
                }
            // Same routing by isReConnecting as the account login reply: normal handler otherwise,
            // ReConnect_ handler during a reconnect.
            case (int)GLOBAL_OPCODE.GC_ACCOUNT_LOGIN_GS_RESP:  //客户端游戏服务器
                {
                    if (!isReConnecting)
                    {
                        if (OnAccount_Login_Gs_Resp != null)
                            OnAccount_Login_Gs_Resp(buffer);
                        Debug.Log("登录游戏服务器返回了数据");
                    }
                    else
                    {
                        if (ReConnect_OnAccount_Login_Gs_Resp != null)
                            ReConnect_OnAccount_Login_Gs_Resp(buffer);
                        Debug.Log("断线重连登录游戏服务器返回了数据");
                    }
                    break;
                }
            // nCG_CHARACTER_LOGIN_P goes to OnCharacter_LoginInfo_Resp. OnCharacter_Login_Resp
            // answers GC_CHARACTER_LOGIN_RESP further down.
            case (int)OPCODE.nCG_CHARACTER_LOGIN_P:
                {
                    if (OnCharacter_LoginInfo_Resp != null)
                        OnCharacter_LoginInfo_Resp(buffer);
                    Debug.Log("登录游戏服务器角色信息数据返回");
                    break;
                }
            // Third reply that switches on isReConnecting. The character list goes to
            // ReConnect_OnGetCharacter_List_Resp while a reconnect is under way.
            case (int)GLOBAL_OPCODE.GC_CHARACTER_LIST_RESP:
                {
                    if (!isReConnecting)
                    {
                        if (OnGetCharacter_List_Resp != null)
                            OnGetCharacter_List_Resp(buffer);
                        Debug.Log("取得角色列表返回了数据");
                    }
                    else
                    {
                        if (ReConnect_OnGetCharacter_List_Resp != null)
                            ReConnect_OnGetCharacter_List_Resp(buffer);
                        Debug.Log("断线重连取得角色列表返回了数据");
                    }
                    break;
                }
            case (int)GLOBAL_OPCODE.GC_CHARACTER_CREATE_RESP:
                {
                    if (OnCharacter_Create_Resp != null)
                        OnCharacter_Create_Resp(buffer);
                    Debug.Log("创建角色返回了数据");
                    break;
                }
            case (int)GLOBAL_OPCODE.GC_CHARACTER_LOGIN_RESP:
                {
                    if (OnCharacter_Login_Resp != null)
                        OnCharacter_Login_Resp(buffer);
                    Debug.Log("角色登录返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_PLAYERINFO_P:
                {
                    if (OnPlayer_Info != null)
                        OnPlayer_Info(buffer);
                    Debug.Log("上阵球员返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_ALL_PLAYERINFO_P:
                {
                    if (OnAllPlayer_Info != null)
                        OnAllPlayer_Info(buffer);
                    Debug.Log("未上阵球员返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_PLAYER_ADD_P:
                {
                    if (OnAddPlayer != null)
                        OnAddPlayer(buffer);
                    break;
                }
            case (int)OPCODE.nGC_PLAYER_EVOLVE_P:
                {
                    if (OnEvolve != null)
                        OnEvolve(buffer);
                    break;
                }
            case (int)OPCODE.nCG_PLAYER_CHANGE_P:
                {
                    if (OnChangePlayer_Info != null)
                        OnChangePlayer_Info(buffer);
                    Debug.Log("更换球员返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_PLAYER_MONEYINFO_P:
                {
                    if (OnPlayerMoneyInfo != null)
                        OnPlayerMoneyInfo(buffer);
                    Debug.Log("get player money 返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_SEND_SELECTINFO_P:
                {
                    if (OnSelectInfo != null)
                        OnSelectInfo(buffer);
                    Debug.Log("获取选秀信息返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_SELECT_RESULT_P:
                {
                    if (OnSelectResultInfo != null)
                        OnSelectResultInfo(buffer);
                    Debug.Log("选秀结果信息返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_GET_ALL_PLAYER_TRAINING:
                {
                    // GetInstance is called before the delegate check. If creating that manager
                    // attaches a handler to OnGetAllPlayerTraning, this same message already
                    // reaches it.
                    PlayerUpgradeManager.GetInstance();
                    if (OnGetAllPlayerTraning != null)
                        OnGetAllPlayerTraning(buffer);
                    Debug.Log("所有球员升级返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_GET_PLAYER_TRAINiNG:
                {
                    if (OnGetPlayerTraning != null)
                        OnGetPlayerTraning(buffer);
                    Debug.Log("球员训练返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_PLAYER_LVUP:
                {
                    if (OnGetPlayerLVUp != null)
                        OnGetPlayerLVUp(buffer);
                    Debug.Log("球员升级返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_LVUP_DIAMOND:
                {
                    if (OnGetLVUPDiamond != null)
                        OnGetLVUPDiamond(buffer);
                    Debug.Log("球员快速升级返回了数据");
                    break;
                }
            case (int)OPCODE.nGC_SEND_CHAPTER:
                {
                    if (OnCHAPTERInfor != null)
                        OnCHAPTERInfor(buffer);
                    Debug.Log("返回全国大赛信息");
                    break;
                }
            // This case and the next two go to Ongetreward, OnReSet and OnGetWar, the three fields
            // of type GC_SEND_MessAge, one per ID.
            case (int)OPCODE.nCG_ADVANCEREWARD:
                {
                    if (Ongetreward != null)
                        Ongetreward(buffer);
                    Debug.Log("领取全国大赛奖励");
                    break;
                }
            case (int)OPCODE.nCG_CLEARALLMESSAGE:
                {
                    if (OnReSet != null)
                        OnReSet(buffer);
                    Debug.Log("全国大赛重置");
                    break;
                }
            case (int)OPCODE.nCG_CITY_WAR:
                {
                    if (OnGetWar != null)
                        OnGetWar(buffer);
                    Debug.Log("全国大赛战斗信息");
                    break;
                }
            case (int)OPCODE.nGC_SELL_PLAYER:
                {
                    if (OnGetPlayerSell != null)
                        OnGetPlayerSell(buffer);
                    Debug.Log("球员出售");
                    break;
                }
            case (int)OPCODE.nGC_RESOLVE_PLAYER:
                {
                    if (OnGetPlayerResolve != null)
                        OnGetPlayerResolve(buffer);
                    Debug.Log("球员分解");
                    break;
                }
            case (int)OPCODE.nGC_PLAYER_DEL:
                {
                    if (OnGetDelPlayer != null)
                        OnGetDelPlayer(buffer);
                    Debug.Log("删除球员");
                    break;
                }

            case (int)OPCODE.nGC_POS_INFO:
                {
                    if (OnGetPosInfo != null)
                        OnGetPosInfo(buffer);
                    Debug.Log("位置信息返回");
                    break;
                }
            case (int)OPCODE.nGC_GET_POS_TRAIN_RESULT:
                {
                    if (OnGetPOSTrainInfo != null)
                        OnGetPOSTrainInfo(buffer);
                    Debug.Log("位置训练结果返回");
                    break;
                }
            case (int)OPCODE.nGC_RECEIVE_PHYSICAL:
                {
                    if (OnReceivePhyTimeInfo != null)
                        OnReceivePhyTimeInfo(buffer);
                    Debug.Log("获取体力");
                    break;
                }
            #region EQUIP_SYSTERM
            // Equipment messages skip the delegate fields and go straight to methods on
            // EquipSystemMgr.GetInstance().
            case (int)OPCODE.nGC_ADD_EQUIPLIST_P:       //增加装备				创建角色服务器就会发送创建该角色的装备
                {
                    EquipSystemMgr.GetInstance().OnAddEquipListInfo(buffer);
                    Debug.Log("接收角色装备信息");
                    break;
                }
            #endregion
            #region FRIENDS_SYSTERM
            case (int)OPCODE.nGC_GET_FRIEND_LIST:
                {
                    if (OnGetFriendList != null)
                        OnGetFriendList(buffer);
                    Debug.Log("接收好友列表");
                    break;
                }
            case (int)OPCODE.nGC_GET_RECOMMEND_FRIEND_LIST:
                {
                    if (OnGetRecommendFriendList != null)
                        OnGetRecommendFriendList(buffer);
                    Debug.Log("接收好友推荐列表");
                    break;
                }
            case (int)OPCODE.nGC_REQUEST_ADD_FRIEND:
                {
                    if (OnGetRequestAddFriend != null)
                        OnGetRequestAddFriend(buffer);
                    Debug.Log("接收请求添加好友的回复");
                    break;
                }
            case (int)OPCODE.nGC_REQUEST_DEL_FRIEND:
                {
                    if (OnGetRequestDelFriend != null)
                        OnGetRequestDelFriend(buffer);
                    Debug.Log("接收请求删除好友的回复");
                    break;
                }
            case (int)OPCODE.nGC_SEND_MESSAGE_TO_FRIEND:
                {
                    if (OnGetSendMessageToFriend != null)
                        OnGetSendMessageToFriend(buffer);
                    Debug.Log("接收发小纸条给好友的回复");
                    break;
                }
            case (int)OPCODE.nGC_ENCOURAGE_FRIEND:
                {
                    if (OnGetEncourageFriend != null)
                        OnGetEncourageFriend(buffer);
                    Debug.Log("接收鼓励好友的回复");
                    break;
                }
            case (int)OPCODE.nGC_REQUEST_CHALLENGE_FRIEND:
                {
                    if (OnRequestChallengeFriend != null)
                        OnRequestChallengeFriend(buffer);
                    Debug.Log("接收挑战好友结果");
                    break;
                }

            #endregion FRIENDS_SYSTEM
            case (int)OPCODE.nGC_MAINBUY_INFO:
                {
                    if (OnGetMainBuyInfo != null)
                        OnGetMainBuyInfo(buffer);
                    Debug.Log("主界面购买信息返回");
                    break;
                }
            #region RANDOM_EVENT_SYSTMER
            case (int)OPCODE.nGC_GET_EVENT_LIST:
                {
                    if (OnGetEventList != null)
                        OnGetEventList(buffer);
                    Debug.Log("接收请求事件列表返回");
                    break;
                }
            case (int)OPCODE.nGC_GET_EVENT_VIEW_INFO:
                {
                    if (OnGetEventViewInfo != null)
                        OnGetEventViewInfo(buffer);
                    Debug.Log("接收请求事件详细信息返回");
                    break;
                }
            case (int)OPCODE.nGC_NEW_EVENT_PROMPT:
                {
                    // As with the training case, the manager's GetInstance runs before
                    // OnGetNewEventPrompt is checked, so a handler attached while that call runs
                    // still gets this message.
                    EventManager.GetInstance();
                    if (OnGetNewEventPrompt != null)
                        OnGetNewEventPrompt(buffer);
                    Debug.Log("接收服务器主动通知有新事件");
                    break;
                }
            case (int)OPCODE.nGC_EVENT_DEAL_RESULT:
                {
                    if (OnGetEventDealResult != null)
                        OnGetEventDealResult(buffer);
                    Debug.Log("接收处理事件结果信息返回");
                    break;
                }
            #endregion RANDOM_EVENT_SYSTEM
            #region EQUIP_SYSTERM
            // The equipment cases are split between two regions of this switch. Case order has no
            // effect in a C# switch, so where a case sits changes nothing.
            case (int)OPCODE.nGC_UPDATA_EQUIPLIST_P:        //更新装备信息   一般是强化或进化时，一个装备被消耗，然后这个装备信息发生变化
                {
                    Debug.Log("更新装备信息");
                    EquipSystemMgr.GetInstance().OnUpdataEquipListInfo(buffer);
                    break;
                }
            case (int)OPCODE.nGC_GET_INTENRESULT_P:         //强化的时候就会发送这个数据，包括基础属性和附加属性
                {
                    Debug.Log("接收到装备强化结果数据");
                    EquipSystemMgr.GetInstance().OnUpdataEquipIntenInfo(buffer);
                    break;
                }
            case (int)OPCODE.nGC_GIFT_AFTERLOGIN:
                {
                    if (OnGiftInfo != null)
                        OnGiftInfo(buffer);
                    Debug.Log("登陆后礼包信息返回");
                    break;
                }
            case (int)OPCODE.nGC_PAYMENT_GIFT_INFOP:
                {
                    if (OnPaymentGiftInfo != null)
                        OnPaymentGiftInfo(buffer);
                    Debug.Log("消费礼包");
                    break;
                }
            case (int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE:
                {
                    if (OnGiftReceive != null)
                        OnGiftReceive(buffer);
                    Debug.Log("礼包领取返回");
                    break;
                }
            case (int)OPCODE.nGC_GET_OFF_EQUIP:
                {
                    Debug.Log("获得掉落装备");
                    EquipSystemMgr.GetInstance().OnGetOffEquip(buffer);
                    break;
                }
            case (int)OPCODE.nGC_CURRENCY_CHANGE:
                {
                    Debug.Log("装备卖出消息");
                    EquipSystemMgr.GetInstance().OnSaleEquipUpdate(buffer);
                    break;
                }
            #endregion
            case (int)OPCODE.nCG_ADD_TEAMVALUE:
                {
                    if (OnTeamValueAdd != null)
                        OnTeamValueAdd(buffer);
                    Debug.Log("队伍数据添加");
                    break;
                }

            #region CHIP_SYSTERM
            // The four scrap messages go straight to ChipMgr methods, with no delegate field in
            // between.
            case (int)OPCODE.nGC_RECEIVE_SCRAP:
                {
                    ChipMgr.GetInstance().OnRecvScrapInfo(buffer);
                    Debug.Log("碎片接收数据");
                    break;
                }
            case (int)OPCODE.nGC_ADD_SCRAP:
                {
                    ChipMgr.GetInstance().OnAddScrapInfo(buffer);
                    Debug.Log("列表获得增加碎片");
                    break;
                }
            case (int)OPCODE.nGC_DEL_SCRAP:
                {
                    ChipMgr.GetInstance().OnDelScrapInfo(buffer);
                    Debug.Log("从列表删除碎片");
                    break;
                }
            case (int)OPCODE.nGC_COM_SCRAP:
                {
                    ChipMgr.GetInstance().OnComScrap(buffer);
                    Debug.Log("碎片合成返回信息");
                    break;
                }
            #endregion CHIP_SYSTEM
            #region PEAK_ROAD
            case (int)OPCODE.nGC_GET_PEAK_ROAD_INFO:
                {
                    if (OnGetPeakRoadInfo != null)
                        OnGetPeakRoadInfo(buffer);
                    Debug.Log("巅峰之路返回信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_PEAK_ROAD_SWEEP_INFO:
                {
                    if (OnGetPeakRoadSweepInfo != null)
                        OnGetPeakRoadSweepInfo(buffer);
                    Debug.Log("巅峰之路扫荡返回信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_PEAK_ROAD_CHALLENGE_INFO:
                {
                    if (OnGetPeakRoadChallengeInfo != null)
                        OnGetPeakRoadChallengeInfo(buffer);
                    Debug.Log("巅峰之路挑战返回信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_PEAK_ROAD_RESET_INFO:
                {
                    if (OnGetPeakRoadResetInfo != null)
                        OnGetPeakRoadResetInfo(buffer);
                    Debug.Log("巅峰之路重置返回信息");
                    break;
                }

            #endregion PEAK_ROAD
            #region REWARD_CENTER
            // Both award-center cases call AwardCenterManager.GetInstance first, for the same
            // reason as the other GetInstance-before-delegate cases.
            case (int)OPCODE.nGC_GET_INIT_AWARD_CENTER_INFO:
                {
                    AwardCenterManager.GetInstance();
                    if (OnGetInitAwardCenterInfo != null)
                        OnGetInitAwardCenterInfo(buffer);
                    Debug.Log("返回初始奖励中心信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_AWARD_CENTER_INFO:
                {
                    AwardCenterManager.GetInstance();
                    if (OnGetAwardCenterInfo != null)
                        OnGetAwardCenterInfo(buffer);
                    Debug.Log("返回奖励中心信息");
                    break;
                }
            case (int)OPCODE.nGC_RECEIVE_REWARD:
                {
                    if (OnReceiveReward != null)
                        OnReceiveReward(buffer);
                    Debug.Log("领取奖励物品返回信息");
                    break;
                }
            #endregion REWARD_CENTER
            #region MYSTERIOUS_SHOP
            case (int)OPCODE.nGC_GET_MYSTERIOUS_INFO:
                {
                    if (OnReceiveMysteriousInfo != null)
                        OnReceiveMysteriousInfo(buffer);
                    Debug.Log("神秘商店商品信息列表返回");
                    break;
                }
            case (int)OPCODE.nGC_EXCHANGE_MYSTERIOUS_ITEM:
                {
                    if (OnExchangeMysteriousItem != null)
                        OnExchangeMysteriousItem(buffer);
                    Debug.Log("兑换神秘商品返回");
                    break;
                }
            case (int)OPCODE.nGC_REFRESH_MYSTERIOUS_SHOP:
                {
                    if (OnRefreshMysteriousShop != null)
                        OnRefreshMysteriousShop(buffer);
                    Debug.Log("刷新神秘商店返回");
                    break;
                }
            #endregion MYSTERIOUS_SHOP
            #region CHALLENGE
            case (int)OPCODE.nGC_GET_CHALLENGE_INFO:
                {
                    if (OnReceiveChallengePlayerInfo != null)
                        OnReceiveChallengePlayerInfo(buffer);
                    Debug.Log("获取挑战对象列表信息");
                    break;
                }
            case (int)OPCODE.nGC_CLEAR_CHALLENGE_TIME:
                {
                    if (OnClearChallengeTime != null)
                        OnClearChallengeTime(buffer);
                    Debug.Log("清除挑战冷却时间");
                    break;
                }
            case (int)OPCODE.nGC_GET_CHALLENGE_RESULT_INFO:
                {
                    if (OnReceiveChallenge != null)
                        OnReceiveChallenge(buffer);
                    Debug.Log("获取挑战返回信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_CHALLENGE_RANK_INFO:
                {
                    if (OnReceiveChallengeRankInfo != null)
                        OnReceiveChallengeRankInfo(buffer);
                    Debug.Log("获取挑战排行榜信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_CHALLENGE_RECORD_INFO:
                {
                    if (OnReceiveChallengeRecordInfo != null)
                        OnReceiveChallengeRecordInfo(buffer);
                    Debug.Log("获取挑战记录信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_HONORSHOP_INFO:
                {
                    if (OnReceiveHonorshopInfo != null)
                        OnReceiveHonorshopInfo(buffer);
                    Debug.Log("获取荣誉商店信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_HONORSHOP_EXCHANGERES:
                {
                    if (OnReceiveHonorshopExchangeRes != null)
                        OnReceiveHonorshopExchangeRes(buffer);
                    Debug.Log("获取荣誉兑换结果信息");
                    break;
                }
            #endregion CHALLENGE
            #region SHOT_TRAINING
            // Shot-training rewards go straight to ShotTrainingManager, not through a delegate
            // field.
            case (int)OPCODE.nGC_GET_SHOT_TRAINING_REWARD:
                {
                    ShotTrainingManager.GetInstance().OnGetReward(buffer);
                    Debug.Log("收到投篮特训获取奖励消息");
                    break;
                }
            #endregion SHOT_TRAINING
            case (int)OPCODE.nGC_USE_ITEM:
                {
                    if (OnUseBagItem != null)
                        OnUseBagItem(buffer);
                    Debug.Log("收到使用背包物品消息");
                    break;
                }
            case (int)OPCODE.nGC_SEND_ITEM_NUM:
                {
                    // The item-count message goes to EquipSystemMgr directly, so assigning
                    // OnSendBagItemNum has no effect on it.
                    EquipSystemMgr.GetInstance().OnSendBagItemNum(buffer);
                    Debug.Log("收到背包物品消耗数量消息");
                    break;
                }
            //时间成长计划
            case (int)OPCODE.nGC_SEND_GROWUP_REWARD:
                {
                    // OnGetInitPlanInfo starts out preset, so this message is handled even when no
                    // screen has subscribed.
                    if (OnGetInitPlanInfo != null)
                        OnGetInitPlanInfo(buffer);
                    Debug.Log("收到成长计划初始信息消息");
                    break;
                }
            case (int)OPCODE.nGC_BUY_GROWUP_REWARD:
                {
                    if (OnBuyPlan != null)
                        OnBuyPlan(buffer);
                    Debug.Log("收到购买成长计划消息");
                    break;
                }
            case (int)OPCODE.nGC_GET_GROWUP_REWARD:
                {
                    if (OnReceivedPlanReward != null)
                        OnReceivedPlanReward(buffer);
                    Debug.Log("收到领取成长计划奖品消息");
                    break;
                }
            //活跃度相关
            case (int)OPCODE.nGC_GET_LIVENESS_INFO:
                {
                    if (OnGetLivenessInfo != null)
                        OnGetLivenessInfo(buffer);
                    Debug.Log("收到活跃度信息消息");
                    break;
                }
            case (int)OPCODE.nGC_GET_LIVENESS_REWARD:
                {
                    if (OnReceivedLivenessReward != null)
                        OnReceivedLivenessReward(buffer);
                    Debug.Log("收到领取活跃度奖励消息");
                    break;
                }
            case (int)OPCODE.nGC_GET_INIT_LIVENESS_REWARD:
                {
                    // OnGetInitLivenessReward also starts with a static default, so this null
                    // check passes unless the field was set to null.
                    if (OnGetInitLivenessReward != null)
                        OnGetInitLivenessReward(buffer);
                    Debug.Log("收到活跃度初始奖励消息");
                    break;
                }
            case (int)OPCODE.nCG_GET_PLAYER_RANKINFO:
                {
                    if (OnGetRankingListInfo != null)
                        OnGetRankingListInfo(buffer);
                    Debug.Log("收到排行榜消息");
                    break;
                }
            case (int)OPCODE.nGC_SEND_SHOP_ITEM:
                {
                    if (OnGetShopCityItemsInfo != null)
                        OnGetShopCityItemsInfo(buffer);
                    Debug.Log("收到商城数据消息");
                    break;
                }
            case (int)OPCODE.nGC_GET_SHOPCITY_DATAINFO:
                {
                    if (OnGetShopCityInfo != null)
                        OnGetShopCityInfo(buffer);
                    Debug.Log("收到商城已购买数据消息");
                    break;
                }
            case (int)OPCODE.nGC_BUY_SHOPCITY_ITEM:
                {
                    if (OnBuyShopCityItem != null)
                        OnBuyShopCityItem(buffer);
                    Debug.Log("收到购买商城道具消息");
                    break;
                }
            case (int)OPCODE.nCG_GIFT_EXCHANGECODE:
                {
                    if (OnGiftExchanged != null)
                        OnGiftExchanged(buffer);
                    Debug.Log("收到礼包兑换消息");
                    break;
                }
            case (int)OPCODE.nCG_NOTICE_DATA_P:
                {
                    // NewsNoticeManager.GetInstance runs before OnNoticeData is checked, so a
                    // handler attached while that call runs still gets this message.
                    NewsNoticeManager.GetInstance();
                    if (OnNoticeData != null)
                        OnNoticeData(buffer);
                    Debug.Log("收到公告通知消息");
                    break;
                }
            case (int)OPCODE.nGC_SEND_OPERATION_P:
                {
                    // This case and the next both call ActivityCenterDataManager.GetInstance
                    // before their delegate check, the same way the notice case does.
                    ActivityCenterDataManager.GetInstance();
                    if (OnSendOperation != null)
                        OnSendOperation(buffer);
                    Debug.Log("收到当前活动信息");
                    break;
                }
            case (int)OPCODE.nGC_SEND_OPERATION_DATA_P:
                {
                    ActivityCenterDataManager.GetInstance();
                    if (OnSendOperationData != null)
                        OnSendOperationData(buffer);
                    Debug.Log("收到活动参与信息");
                    break;
                }
            case (int)OPCODE.nGC_SEND_EXCHANGE_DATA_P:
                {
                    ExchangeActivityManager.GetInstance();
                    if (OnSendExchangeData != null)
                        OnSendExchangeData(buffer);
                    Debug.Log("收到兑换活动信息");
                    break;
                }
            case (int)OPCODE.nGC_EXCHANGE_EVENT_P:
                {
                    if (OnExchangeEvent != null)
                        OnExchangeEvent(buffer);
                    Debug.Log("收到兑换活动兑换信息");
                    break;
                }
            case (int)OPCODE.nGC_BENCH_PLAYERINFO_P:
                {
                    if (OnBenchPlayerInfo != null)
                        OnBenchPlayerInfo(buffer);
                    Debug.Log("收到替补球员信息");
                    break;
                }
            case (int)OPCODE.nGC_PLAYER_BENCH_CHANGE_P:
                {
                    if (OnChangeBenchPlayer != null)
                        OnChangeBenchPlayer(buffer);
                    Debug.Log("收到替补球员上阵返回信息");
                    break;
                }
            case (int)OPCODE.nGC_ODER_INFO:
                {
                    // OnOrderInfoLY runs first. If it throws, OnOrderInfoTD is skipped and the
                    // receive callback closes the game socket.
                    if (OnOrderInfoLY != null)
                        OnOrderInfoLY(buffer);
                    if (OnOrderInfoTD != null)
                        OnOrderInfoTD(buffer);
                    Debug.Log("统计订单信息");
                    break;
                }
            case (int)OPCODE.nGC_GET_PVE_INFO:
                {
                    if (OnGetPVEInfo != null)
                        OnGetPVEInfo(buffer);
                    Debug.Log("收到PVE活动信息");
                    break;
                }
            case (int)OPCODE.nGC_PVE_CHALLENGE:
                {
                    if (OnChallengePVE != null)
                        OnChallengePVE(buffer);
                    Debug.Log("收到PVE挑战返回");
                    break;
                }
            case (int)OPCODE.nGC_RECV_PLAYER_NAME:
                {
                    if (OnChangeName != null)
                        OnChangeName(buffer);
                    Debug.Log("收到改名返回");
                    break;
                }
            case (int)OPCODE.nGC_LIMIT_SELECT_INFO:
                {
                    if (OnLimitSelectInfo != null)
                        OnLimitSelectInfo(buffer);
                    Debug.Log("收到限时选拔信息返回");
                    break;
                }
            case (int)OPCODE.nGC_NEW_PLAYER_ADD:
                {
                    if (OnPlayerLock != null)
                        OnPlayerLock(buffer);
                    Debug.Log("收到球员加解锁返回");
                    break;
                }
            case (int)OPCODE.nGC_OPEN_ADVANCE_FOREVER:
                {
                    if (OnOpenForever != null)
                        OnOpenForever(buffer);
                    Debug.Log("收到新神秘商店信息");
                    break;
                }
            case (int)OPCODE.nGC_SYNTHESIS_EQUIP:
                {
                    if (OnCompoundSuit != null)
                        OnCompoundSuit(buffer);
                    Debug.Log("收到套装合成信息");
                    break;
                }
            case (int)OPCODE.nGC_SEND_CHAT_RETURN:
                {
                    if (OnSendChatMsgReturn != null)
                        OnSendChatMsgReturn(buffer);
                    Debug.Log("收到聊天信息返回");
                    break;
                }
            case (int)OPCODE.nGC_MONTHCARD_INFO:
                {
                    if (OnMonthCardinfo != null)
                        OnMonthCardinfo(buffer);
                    Debug.Log("收到月卡回执消息");
                    break;
                }
            case (int)OPCODE.nGC_GET_STAR_PLAYER_DATA:
                {
                    if (OnStarPlayerData != null)
                        OnStarPlayerData(buffer);
                    Debug.Log("收到球星数据返回");
                    break;
                }
            case (int)OPCODE.nGC_LVUP_STAR_PLAYER:
                {
                    if (OnStarPlayerLvUp != null)
                        OnStarPlayerLvUp(buffer);
                    Debug.Log("收到球星好感度升级返回");
                    break;
                }
            case (int)OPCODE.nGC_SWAP_EXP_WITH_STAR:
                {
                    if (OnStarPlayerExchangeExp != null)
                        OnStarPlayerExchangeExp(buffer);
                    Debug.Log("收到球星好感互换返回");
                    break;
                }
            case (int)OPCODE.nGC_BINGO_FIRST_INFO:
                {
                    // The first-info and flash-info bingo cases each call two fields in order,
                    // original before New, with the same body.
                    if (OnBingoInfo != null)
                        OnBingoInfo(buffer);
                    if (OnBingoInfoNew != null)
                        OnBingoInfoNew(buffer);
                    Debug.Log("收到宾果返回");
                    break;
                }
            case (int)OPCODE.nGC_BINGO_FLASH_INFO:
                {
                    if (OnBingoFlashInfo != null)
                        OnBingoFlashInfo(buffer);
                    if (OnBingoFlashInfoNew != null)
                        OnBingoFlashInfoNew(buffer);
                    Debug.Log("收到刷新的五个数");
                    break;
                }
            case (int)OPCODE.nGC_BINGO_LIGHT:
                {
                    if (OnBingoLightInfo != null)
                        OnBingoLightInfo(buffer);
                    Debug.Log("点亮的消息来了");
                    break;
                }
            case (int)OPCODE.nGC_BINGO_FINAL_REWARD:
                {
                    if (OnBingoRewardInfo != null)
                        OnBingoRewardInfo(buffer);
                    Debug.Log("bingo奖励");
                    break;
                }
            case (int)OPCODE.nGC_GROUP_LIST:
                {
                    if (OnGroupListReturn != null)
                        OnGroupListReturn(buffer);
                    Debug.Log("社团列表信息返回");
                    break;
                }
            case (int)OPCODE.nGC_GROUP_OPERATION:
                {
                    if (OnGroupOperationReturn != null)
                        OnGroupOperationReturn(buffer);
                    Debug.Log("社团操作返回");
                    break;
                }
            case (int)OPCODE.nGC_GROUP_MEMBER_LIST:
                {
                    if (OnGroupMemberList != null)
                        OnGroupMemberList(buffer);
                    Debug.Log("社团成员列表信息返回");
                    break;
                }
            case (int)OPCODE.nGC_SELECT_ITEM:
                {
                    if (OnUseItemSelectInfo != null)
                        OnUseItemSelectInfo(buffer);
                    Debug.Log("物品使用选择包");
                    break;
                }
            case (int)OPCODE.nGC_GROUP_DONATE:
                {
                    if (OnGroupDonate != null)
                        OnGroupDonate(buffer);
                    Debug.Log("社团捐献返回");
                    break;
                }
            case (int)OPCODE.nGC_RELIVE_PLAYER:
                {
                    if (OnPlayerRelive != null)
                        OnPlayerRelive(buffer);
                    Debug.Log("球员重生返回");
                    break;
                }
            case (int)OPCODE.nCG_REQUEST_GLODEN_CUP:
                {
                    // All three golden-cup result cases get WinterCupDataMgr first. The info and
                    // ranking cases below call its methods directly instead of using a delegate.
                    WinterCupDataMgr.GetInstance();
                    if (OnGoldenCupStart != null)
                        OnGoldenCupStart(buffer);
                    Debug.Log("黄金联赛请求结束");
                    break;
                }
            case (int)OPCODE.nCG_REALY_START_MATCH:
                {
                    WinterCupDataMgr.GetInstance();
                    if (OnStartGoldenCup != null)
                        OnStartGoldenCup(buffer);
                    Debug.Log("真打");
                    break;
                }
            case (int)OPCODE.nCG_WIN_MATCH:
                {
                    WinterCupDataMgr.GetInstance();
                    if (OnWinGoldenCup != null)
                        OnWinGoldenCup(buffer);
                    Debug.Log("直接赢别个");
                    break;
                }
            case (int)OPCODE.nGC_GLODEN_CUP_INFO:
                {
                    WinterCupDataMgr.GetInstance().OnGolednCupInfo(buffer);
                    Debug.Log("黄金联赛信息");
                    break;
                }
            case (int)OPCODE.nCG_GET_GLODEN_CUP_RANKINFO:
                {
                    WinterCupDataMgr.GetInstance().OnGoldenCupRankingInfo(buffer);
                    Debug.Log("黄金联赛排名信息");
                    break;
                }
            case (int)OPCODE.nGC_GROUP_MEMBER_WAR:
                {
                    if (OnGroupMemberWar != null)
                        OnGroupMemberWar(buffer);
                    Debug.Log("社团成员挑战信息返回");
                    break;
                }
            case (int)OPCODE.nGC_GET_MONTH_LOGIN_INFO:
                {
                    // OnGetMonthLoginInfo starts as a static UI handler, so monthly sign-in data
                    // is handled even before any screen subscribes.
                    if (OnGetMonthLoginInfo != null)
                        OnGetMonthLoginInfo(buffer);
                    Debug.Log("获取月签数据");
                    break;
                }
            case (int)OPCODE.nGC_MONTH_LOGIN_RESULT:
                {
                    if (OnMonthSignIn != null)
                        OnMonthSignIn(buffer);
                    Debug.Log("月签签到结果返回");
                    break;
                }
            case (int)OPCODE.nGC_GROUP_DONE_CHAPTER:
                {
                    if (OnGroupLegendPassedMissionInfo != null)
                        OnGroupLegendPassedMissionInfo(buffer);
                    Debug.Log("社团传奇已通过信息返回");
                    break;
                }
            case (int)OPCODE.nGC_GROUP_NEXT_CHAPTER:
                {
                    if (OnGroupLegendNextMission != null)
                        OnGroupLegendNextMission(buffer);
                    Debug.Log("社团传奇设置下次挑战关卡返回");
                    break;
                }
            case (int)OPCODE.nGC_GROUP_WAR_CHAPTER:
                {
                    if (OnGroupLegendWar != null)
                        OnGroupLegendWar(buffer);
                    Debug.Log("社团传奇挑战返回");
                    break;
                }
            case (int)OPCODE.nCG_GROUP_CHALLENGE_CLUB_RANK:
                {
                    if (OnGroupLegendTotalScoreList != null)
                        OnGroupLegendTotalScoreList(buffer);
                    Debug.Log("社团传奇 社团得分列表返回");
                    break;
                }
            case (int)OPCODE.nCG_GROUP_CHALLENGE_MEMBER_RANK:
                {
                    if (OnGroupLegendPersonScoreList != null)
                        OnGroupLegendPersonScoreList(buffer);
                    Debug.Log("社团传奇 个人得分列表返回");
                    break;
                }
            case (int)OPCODE.nCG_CHANGE_GROUP_CHALLENGE_TIMESP:
                {
                    // Last case in the switch. Any ID not listed above falls through the switch
                    // and is ignored.
                    if (OnGroupBuyChallengeTimes != null)
                        OnGroupBuyChallengeTimes(buffer);
                    Debug.Log("社团传奇 购买挑战次数返回");
                    break;
                }
        }
    }

    #endregion
}
