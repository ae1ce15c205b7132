using UnityEngine;

/// <summary>
/// 球员卡的翻面组件：PVPCardBackface 的翻面换层级，再加上这张卡所代表的球员（ID和品质）。
/// 抽卡界面在卡片旋转时用 ForwardDepth/BackwardDepth 设置正反面的层级。
/// </summary>
public class CardBackface : PVPCardBackface
{
	public ulong CardPlayerId;                  //卡片对应的球员GUID

	public EPLAYERQUALITY cardPlayerQuality;    //卡片对应的球员品质

	/// <summary>
	/// 正面朝前时背面精灵的层级
	/// </summary>
	public int ForwardDepth
	{
		get { return forewardFaceDepth; }
		set { forewardFaceDepth = value; }
	}

	/// <summary>
	/// 背面朝前时背面精灵的层级
	/// </summary>
	public int BackwardDepth
	{
		get { return backfaceDepth; }
		set { backfaceDepth = value; }
	}
}
