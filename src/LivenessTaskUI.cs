/// <summary>
/// Task jump targets. The numbering is implicit from 0, so inserting an entry shifts every later
/// value.
/// </summary>
public enum LivenessTaskUI
{
	NULL_UI,//NULL
	Chapter_UI,//主线章节
	ToPeak_UI,//登峰路
	Challenge_UI,//挑战
	Friend_UI,//好友
	Equip_UI,//装备界面
	Buy_Coin_UI,//购买金币
	Buy_Energy_UI,//购买战力
	Buy_Physical_UI,//购买体力
	Selection_UI,//选秀
	PlayerUp_UI,//球员升级
	PosTraining_UI,//球员进阶
	ShootTraining_UI,//投篮训练界面
	LoginGift_UI,//连续登录奖励界面
}
