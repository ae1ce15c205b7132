/*
 * Holds no logic; a shop cell keeps its slot and its table row here.
 */
using UnityEngine;

/// <summary>
/// 黑市/神殿商品格子：保存该格子在服务器列表中的位置和商品表信息。
/// </summary>
public class BlackMarketItem : MonoBehaviour {
	public byte position;             //服务器商品位置（从1开始）
	public MysteriousShopInfo info;   //神秘商店表信息
}
