/// <summary>
/// Implicit numbering from 0. Entries cannot be inserted or reordered without shifting later
/// values.
/// </summary>
public enum MainSceneUI
{
	NULL_UI,//NULL
	Chapter_UI,//主线章节
	ToPeak_UI,//登峰路
	Challenge_UI,//挑战
	FriendList_UI,//好友
	PlayerUp_UI,//球员升级
	PlayerStrenth_UI,//球员强化
	Selection_UI,//选秀
	PosTraining_UI,//球员进阶
	EquipSystem_UI,//装备系统界面
	TrainingMatch_UI,//训练赛
	ClubMember_UI,//联盟成员
	WinterGoldenCupUI,//冬季联赛
	ClubLegendProgress_UI,//联盟传奇-伟大征途
	NONE = NULL_UI,//NULL (StandardDataScript.AutoToShowUI 的初始值)
}
