/*
 * Keeps client state for shop type 1. It builds the three request packets, parses the matching
 * replies into shopServerInfo, and reports completion only through public flags and errorNum,
 * which a poller reads and resets. SetOnMsgFunc must run before any request, because it wires up
 * the reply handlers. A reply whose type field is not 1 is ignored without touching the flags.
 * Packets are read with BitConverter at fixed offsets, so they follow the machine's byte order.
 * All state lives in a lazily created singleton, which DisposeInstance drops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 黑市（神秘商店 类型1）数据管理类。回复只设置标志和数据，由 DailyActivity03 在 Update 中轮询。
/// 与神殿（类型3）、荣誉商店（类型2）共用 NetWorkManager 的三个回复字段，SetOnMsgFunc 会覆盖之前的处理函数。
/// </summary>
public class BlackMarketManager {

	private const uint SHOP_TYPE = 1u;

	private static BlackMarketManager _instance = null;

	private NetWorkManager m_netManager;

	public uint errorNum;

	private MysteriousShopServerInfo shopServerInfo;

	public bool isGetServerShopInfo;      //商店信息（或刷新）返回
	public bool bExchangeGoods;           //兑换返回（成功或失败）
	public bool bRequestRefreshServerShopInfoByDiamond;   //刷新是否消耗钻石

	/// <summary>
	/// Positions are appended on each successful exchange and are never removed in this class.
	/// </summary>
	public List<int> exchangePosList;     //已兑换的位置（从1开始）

	public BlackMarketManager() {
		exchangePosList = new List<int>();
	}

	public static BlackMarketManager GetInstance() {
		if (_instance == null) {
			_instance = new BlackMarketManager();
		}
		return _instance;
	}

	public static void DisposeInstance() {
		_instance = null;
	}

	public void SetOnMsgFunc() {
		m_netManager = NetWorkManager.GetInstance();
		m_netManager.OnReceiveMysteriousInfo = new NetWorkManager.GC_GETMYSTERIOUS_INFO_P(OnReceiveMysteriousInfo);
		m_netManager.OnExchangeMysteriousItem = new NetWorkManager.GC_EXCHANGE_ITEM_P(OnExchangeGoods);
		m_netManager.OnRefreshMysteriousShop = new NetWorkManager.GC_REFRESH_SHOP_P(OnRefreshMysteriousShop);
	}

	public MysteriousShopServerInfo GetMysteriousShopServerInfo() {
		return shopServerInfo;
	}

	//请求黑市信息：商店类型 uint32
	public void RequestMysteriousInfo() {
		byte[] buffer = new byte[4];
		// The 4-byte payload holds only the shop type.
		BitConverter.GetBytes(SHOP_TYPE).CopyTo(buffer, 0);
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P, buffer);
	}

	/// <summary>
	/// GC_GETMYSTERIOUS_INFO_P：type u32, refresh_limit u32, refresh_times u32, last_refresh_time u64,
	/// num u32, 然后每个商品 position byte, goods_id u32, exchange byte。
	/// </summary>
	private void OnReceiveMysteriousInfo(byte[] buffer) {
		// Offsets: type at 0, refresh_limit at 4, refresh_times at 8, last_refresh_time at 12, num
		// at 20, and goods from 24, each goods entry taking 6 bytes.
		int position = 0;
		uint shopType = BitConverter.ToUInt32(buffer, position);
		// Returns before any field or flag changes, so a reply for another shop type leaves this
		// shop's state as it was.
		if (shopType != SHOP_TYPE) {
			return;
		}
		position += sizeof(uint);
		MysteriousShopServerInfo info = new MysteriousShopServerInfo();
		info.refresh_limit = BitConverter.ToUInt32(buffer, position);
		position += sizeof(uint);
		info.refresh_times = BitConverter.ToUInt32(buffer, position);
		position += sizeof(uint);
		info.last_refresh_time = BitConverter.ToUInt64(buffer, position);
		position += sizeof(ulong);
		info.num = BitConverter.ToUInt32(buffer, position);
		position += sizeof(uint);
		info.goodsList = ReadGoodsList(buffer, ref position, info.num);
		// The stored info is replaced only after the whole buffer has parsed, so a buffer that is
		// too short throws before shopServerInfo changes.
		shopServerInfo = info;
		errorNum = 0;
		isGetServerShopInfo = true;
	}

	//请求兑换：商店类型 uint32 + 位置 byte
	public void RequestExchangeGoods(byte exchangePos) {
		// Five bytes: the type in offsets 0 to 3 and the position at offset 4.
		byte[] buffer = new byte[5];
		int position = 0;
		BitConverter.GetBytes(SHOP_TYPE).CopyTo(buffer, position);
		position += sizeof(uint);
		buffer[position] = exchangePos;
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_EXCHANGE_ITEM_P, buffer);
	}

	/// <summary>
	/// GC_EXCHANGE_ITEM_P：error u32；成功时 type u32, position byte。
	/// </summary>
	private void OnExchangeGoods(byte[] buffer) {
		int position = 0;
		errorNum = BitConverter.ToUInt32(buffer, position);
		position += sizeof(uint);
		// On a nonzero error code only bExchangeGoods is set; the position list and the goods list
		// stay unchanged.
		if (errorNum == 0) {
			uint shopType = BitConverter.ToUInt32(buffer, position);
			if (shopType != SHOP_TYPE) {
				return;
			}
			position += sizeof(uint);
			exchangePosList.Add((int)buffer[position]);
			//本地同步兑换状态
			if (shopServerInfo.goodsList != null) {
				for (int i = 0; i < shopServerInfo.goodsList.Length; i++) {
					// Every entry with the matching slot is marked as exchanged; when no entry
					// matches, nothing changes.
					if (shopServerInfo.goodsList[i].position == buffer[position]) {
						shopServerInfo.goodsList[i].exchange = 1;
					}
				}
			}
		}
		bExchangeGoods = true;
	}

	//请求刷新：商店类型 uint32
	public void RequestRefreshMysteriousShop() {
		byte[] buffer = new byte[4];
		BitConverter.GetBytes(SHOP_TYPE).CopyTo(buffer, 0);
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_REFRESH_SHOP_P, buffer);
	}

	/// <summary>
	/// GC_REFRESH_SHOP_P：error u32；成功时 type u32, num u32, 然后每个商品 position byte, goods_id u32, exchange byte。
	/// 刷新次数在本地加一。
	/// </summary>
	private void OnRefreshMysteriousShop(byte[] buffer) {
		int position = 0;
		errorNum = BitConverter.ToUInt32(buffer, position);
		position += sizeof(uint);
		if (errorNum == 0) {
			uint shopType = BitConverter.ToUInt32(buffer, position);
			if (shopType != SHOP_TYPE) {
				return;
			}
			position += sizeof(uint);
			// A refresh reuses the existing info object, so refresh_limit and last_refresh_time
			// keep the values from the last info reply.
			shopServerInfo.num = BitConverter.ToUInt32(buffer, position);
			position += sizeof(uint);
			shopServerInfo.goodsList = ReadGoodsList(buffer, ref position, shopServerInfo.num);
			shopServerInfo.refresh_times++;
		}
		// The flag is set on error too, so the poller must check errorNum to tell a failed refresh
		// from a good one.
		isGetServerShopInfo = true;
	}

	private MysteriousGoodsServerInfo[] ReadGoodsList(byte[] buffer, ref int position, uint num) {
		MysteriousGoodsServerInfo[] list = new MysteriousGoodsServerInfo[num];
		// Each entry takes 6 bytes, so num entries need 6 * num bytes from position; position ends
		// just past the last entry, ready for the caller.
		for (int i = 0; i < num; i++) {
			MysteriousGoodsServerInfo goods = new MysteriousGoodsServerInfo();
			goods.position = buffer[position];
			position += sizeof(byte);
			goods.goods_id = BitConverter.ToUInt32(buffer, position);
			position += sizeof(uint);
			goods.exchange = buffer[position];
			position += sizeof(byte);
			list[i] = goods;
		}
		return list;
	}
}
