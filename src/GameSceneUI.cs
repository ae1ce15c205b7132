/// <summary>
/// Screen identifiers, numbered explicitly from 0 to 60. The number is the identity of each screen,
/// so new screens need fresh values rather than inserted ones.
/// </summary>
public enum GameSceneUI {
	NULL_UI = 0,//NULL
	TeamSelectUI = 1,//选择球队
	TeamNameUI = 2,//取名
	MainWindowUI = 3,//主界面
	ChapterUI = 4,//地图
	CheckPointUI = 5,//关卡详情
	PVPUI_SceneUI = 6,//开始战斗界面
	PVPUI_ResultUI = 7,//战斗结果界面
	SelectionUI = 8,//选秀
	SelectionResultUI = 9,//结果界面
	TeamListInfoUI = 10,//球队阵容界面
	/// <summary>
	/// Each "Choose" entry is the selection mode of the screen listed just before it.
	/// </summary>
	TeamListInfoChooseUI = 11,//球队阵容界面 设置主力
	TeamInfoUI = 12,//阵型界面
	TeamInfoChooseUI = 13,//阵型界面 设置主力
	PlayerUpUI = 14,//球员升级界面
	PlayerUpChooseUI = 15,//球员升级 选择用于增加经验的球员
	PlayerStrengthUI = 16,//球员强化界面
	PlayerStrengthChooseUI = 17,//球员强化界面 选择强化 或 出售球员
	PosTrainingMainUI = 18,//球员位置训练界面
	/// <summary>
	/// The existing comment for this selection screen matches the main-screen wording. Go by the
	/// name, not the comment.
	/// </summary>
	PosTrainingChooseUI = 19,//球员位置训练主界面
	MatchEntranceUI = 20,//赛事选择界面
	ToPeakUI = 21,//登峰系统界面
	ChallengeUI = 22,//挑战系统界面
	TeamLvUpUI = 23,//球队升级界面
	LoginGiftUI = 24,//连续登陆奖励界面
	ExtractCardUI = 25,//装备界面 抽取装备
	EquipListUI = 26,//装备界面 装备列表
	LvGiftUI = 27,//等级礼包界面
	PeakTreasureBoxPreviewUI = 28,//登峰途径游戏 宝箱预览
	ChallengeRuleDescUI = 29,//挑战规则界面
	NewsNoticeUI = 30,//消息公告界面
	ShoppingCityUI = 31,//商城界面
	SubstitutePlayerChangeListUI = 32,//替补球员协防界面
	TrainingMatchUI = 33,//训练赛界面
	PlayerChooseListUI = 34,//球员选择列表界面
	PlayerSaleListUI = 35,//球员出售列表界面
	PlayerFragmentListUI = 36,//球员碎片列表界面
	/// <summary>
	/// The name says "Resolve", but the comment describes an evolution screen.
	/// </summary>
	PlayerResolveListUI = 37,//球员进化界面
	HandbookSystemUI = 38,//球员图鉴界面
	StarPlayerMainUI = 39,//巨星系统
	StarPlayerGiveGiftUI = 40,//巨星赠送礼物
	StarPlayerExchangeIntimacyUI = 41,//巨星经验获取
	ChatSystemUI = 42,//聊天系统
	ClubApplyUI = 43,//俱乐部申请界面
	ClubCreateUI = 44,//俱乐部创建界面
	ClubMainUI = 45,//俱乐部战争主界面
	ClubMemberUI = 46,//俱乐部成员挑战列表
	ClubLeaveUI = 47,//俱乐部退出界面
	ClubRankUI = 48,//俱乐部排行榜
	BagListUI = 49,//背包界面
	EquipCityUI = 50,//装备商城
	/// <summary>
	/// The comment describes a match-selection lobby, like MatchEntranceUI (20), but this is a
	/// separate id.
	/// </summary>
	ClubLobbyUI = 51,//赛事选择界面(联盟大厅)
	ClubShoppingCityUI = 52,//俱乐部商城
	PlayerRespawnUI = 53,//球员复活界面
	PlayerRespawnChooseUI = 54,//球员复活选择主力界面
	WinterGoldenCupUI = 55,//冬季联赛
	PlayerSubstitutePropAddUI = 56,//替补属性加成界面
	ClubLegendMissionProgressUI = 57,//联盟传奇-伟大征途
	ClubLegendMissionChallengeUI = 58,//联盟传奇-征途挑战界面
	ClubLegendMissionSelectUI = 59,//联盟传奇-征途选择界面
	ClubLegendMissionGiftUI = 60,//联盟传奇-征途礼包领取
	/// <summary>
	/// The screens below are opened by name (ToString). PlayerStrenthUI and StarPlayerUI name the
	/// prefabs of the PlayerStrengthUI (16) and StarPlayerMainUI (39) screens, which list themselves
	/// under those ids; they have numbers of their own because two names on one number give back
	/// only one of the names.
	/// </summary>
	BuyGoldCoinUI = 61,//购买金币界面
	PlayerDetailInfoUI = 62,//球员详细信息界面
	PlayerStrenthUI = 63,//球员强化界面 (PlayerStrengthUI 的预设名)
	Recharge_UI = 64,//充值界面
	StarPlayerUI = 65,//巨星系统 (StarPlayerMainUI 的预设名)
	VipLVL_UI = 66,//VIP等级界面
}
