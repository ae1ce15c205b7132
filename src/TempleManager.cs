/*
 * Client-side state for shop 3. Each Request method sends the shop id 3 to the game server. The
 * matching reply handlers are bound by SetOnMsgFunc, which must run before replies can be handled.
 * Handlers set errorNum and public flags that callers poll. They never clear those flags. The shop
 * listing goes into shopServerInfo and exchanged slots into exchangePosList. HasGoodsList checks
 * that a reply is long enough before its goods entries are read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TempleManager {
	
	private NetWorkManager m_netManager;
	
	public uint errorNum;
	
	public MysteriousShopServerInfo shopServerInfo;
	
	public bool isGetTempleInfo;
	public bool isExchanged;
	public bool isReceivedMsg;
	public bool isReceivedOpenRes;

	public List<int> exchangePosList;
	
	public AdvancedShopInfo advancedShopInfo;
	
	public TempleManager(){
		exchangePosList = new List<int>();
		// Shop id 1 is read from static data here, separately from the shop 3 that the network
		// calls use.
		advancedShopInfo=StandardDataScript.GetInstance().GetAdvancedShopInfoByShopId(1u);
	}
	
	private static TempleManager _instance=null;
	
	/// <summary>
	/// Created lazily on first use. After DisposeInstance, the next call builds a new instance with
	/// an empty exchange list and reloads advancedShopInfo.
	/// </summary>
	public static TempleManager GetInstance(){
		if(_instance == null){
			_instance = new TempleManager();
		}
		return _instance;
	}
	
	public static void DisposeInstance(){
		_instance = null;
	}
	
	public void SetOnMsgFunc(){
		m_netManager = NetWorkManager.GetInstance();
		m_netManager.OnReceiveMysteriousInfo = new NetWorkManager.GC_GETMYSTERIOUS_INFO_P(OnReceiveTempleInfo);
		m_netManager.OnExchangeMysteriousItem = new NetWorkManager.GC_EXCHANGE_ITEM_P(OnExchangeTempleItem);
		m_netManager.OnRefreshMysteriousShop = new NetWorkManager.GC_REFRESH_SHOP_P(OnRefreshTemple);
		m_netManager.OnOpenForever= new NetWorkManager.GC_OPEN_ADVANCE_P(OnOpenForever);
	}
	//获取神秘商店
	public void RequestTempleInfo(){
		byte[] buffer = new byte[4];
		BitConverter.GetBytes(3u).CopyTo(buffer,0);
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P,buffer);
	}
	/// <summary>
	/// Reply layout: shop id, refresh limit, refresh count, last refresh time (8 bytes), entry
	/// count, then 6-byte entries, then is_forever (2 bytes) and close_time (8 bytes). Replies for
	/// any other shop only set isReceivedMsg.
	/// </summary>
	private void OnReceiveTempleInfo(byte[] buffer){
		isReceivedMsg = true;
		MysteriousShopServerInfo shopInfo = new MysteriousShopServerInfo();
		int position=0;
		uint shopId = BitConverter.ToUInt32(buffer,position);
		if (shopId == 3u) {
			position+=sizeof(uint);
			shopInfo.refresh_limit = BitConverter.ToUInt32(buffer,position);
			position+=sizeof(uint);
			shopInfo.refresh_times = BitConverter.ToUInt32(buffer,position);
			position+=sizeof(uint);
			shopInfo.last_refresh_time = BitConverter.ToUInt64(buffer,position);
			position+=sizeof(ulong);
			shopInfo.num = BitConverter.ToUInt32(buffer,position);
			position+=sizeof(uint);
			// The 10-byte tail covers is_forever and close_time. For example, 3 entries need 24 +
			// 18 + 10 = 52 bytes. A shorter buffer returns here, leaving the old shopServerInfo
			// and isGetTempleInfo unchanged.
			if (!HasGoodsList(buffer, position, shopInfo.num, sizeof(short) + sizeof(ulong))) {
				return;
			}
			shopInfo.goodsList = new MysteriousGoodsServerInfo[shopInfo.num];
			for (int i=0; i<shopInfo.num; i++) {
				MysteriousGoodsServerInfo goodsInfo = new MysteriousGoodsServerInfo();
				goodsInfo.position = buffer[position];
				position+=sizeof(byte);
				goodsInfo.goods_id = BitConverter.ToUInt32(buffer,position);
				position+=sizeof(uint);
				goodsInfo.exchange = buffer[position];
				position+=sizeof(byte);
				shopInfo.goodsList[i] = goodsInfo;
			}
			// Any nonzero value counts as true.
			shopInfo.is_forever = BitConverter.ToInt16(buffer,position)==0?false:true;
			position+=sizeof(short);
			shopInfo.close_time=BitConverter.ToUInt64(buffer,position);

			// The stored info is replaced only after the whole reply has been parsed.
			shopServerInfo = shopInfo;
			isGetTempleInfo = true;
		}
	}

	//请求开启永久
	public void RequestOpenForever(){
		byte[] buffer = new byte[4];
		BitConverter.GetBytes(3u).CopyTo(buffer,0);
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_OPEN_ADVANCE_P,buffer);
	}
	private void OnOpenForever(byte[] buffer){
		isReceivedMsg = true;
		int position = 0;
		// A zero error code sets isReceivedOpenRes. Otherwise errorNum holds the code.
		errorNum = BitConverter.ToUInt32(buffer,position);
		if (errorNum == 0) {
			isReceivedOpenRes = true;
		}
	}
	
	//请求兑换神秘商品
	public void RequestExchangeGoods(byte exchangePos){
		// Five bytes: the 4-byte shop id followed by the slot byte.
		byte[] buffer = new byte[5];
		int position = 0;
		BitConverter.GetBytes(3u).CopyTo(buffer,position);
		position +=sizeof(uint);
		buffer[position] = exchangePos;
		position+=sizeof(byte);
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_EXCHANGE_ITEM_P,buffer);
	}
	
	private void OnExchangeTempleItem(byte[] buffer){
		isReceivedMsg = true;
		int position = 0;
		
		// Reply layout: error code, shop id, then the exchanged slot byte. Slots are appended
		// without a duplicate check, so the list keeps growing until the instance is disposed.
		errorNum = BitConverter.ToUInt32(buffer,position);
		position += sizeof(uint);
		if (errorNum==0) {
			uint shopId = BitConverter.ToUInt32(buffer,position);
			if (shopId == 3u) {
				position+=sizeof(uint);
				exchangePosList.Add((int)buffer[position]);
				isExchanged = true;
			}
		}
	}
	
	//刷新神秘商店
	public void RequestRefreshTemple(){
		byte[] buffer = new byte[4];
		BitConverter.GetBytes(3u).CopyTo(buffer,0);
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_REFRESH_SHOP_P,buffer);
	}
	/// <summary>
	/// Reply layout: error code, shop id, entry count, then the entries, with nothing after them,
	/// hence a tail of 0. The existing shopServerInfo is updated in place, so a RequestTempleInfo
	/// reply must already have filled it.
	/// </summary>
	private void OnRefreshTemple(byte[] buffer){
		isReceivedMsg = true;
		int position = 0;
		errorNum = BitConverter.ToUInt32(buffer,position);
		position+=sizeof(uint);
		if (errorNum == 0) {
			uint shopId = BitConverter.ToUInt32(buffer,position);
			if (shopId == 3u) {
				position+=sizeof(uint);
				uint goodsNum = BitConverter.ToUInt32(buffer,position);
				position+=sizeof(uint);
				if (!HasGoodsList(buffer, position, goodsNum, 0)) {
					return;
				}
				shopServerInfo.num = goodsNum;
				shopServerInfo.goodsList = new MysteriousGoodsServerInfo[shopServerInfo.num];
				for (int i=0; i<shopServerInfo.num; i++) {
					MysteriousGoodsServerInfo goodsInfo = new MysteriousGoodsServerInfo();
					goodsInfo.position = buffer[position];
					position+=sizeof(byte);
					goodsInfo.goods_id = BitConverter.ToUInt32(buffer,position);
					position+=sizeof(uint);
					goodsInfo.exchange = buffer[position];
					position+=sizeof(byte);
					shopServerInfo.goodsList[i] = goodsInfo;
				}
				// The refresh count is incremented locally rather than read from the reply.
				shopServerInfo.refresh_times++;
				isGetTempleInfo = true;
			}
		}
	}

	/// <summary>
	/// The arithmetic is done in long so that count times 6 cannot overflow. For example, with
	/// length 52, position 24 and tail 10, there are 18 bytes left: a count of 3 passes (18 ≤ 18)
	/// and a count of 4 fails (24 &gt; 18). When position plus tail exceeds the length, remaining
	/// goes negative and the check fails.
	/// </summary>
	private static bool HasGoodsList(byte[] buffer, int position, uint count, int tailSize){
		const long entrySize = sizeof(byte) + sizeof(uint) + sizeof(byte);
		long remaining = (long)buffer.Length - position - tailSize;
		return remaining >= 0 && (long)count * entrySize <= remaining;
	}
}
