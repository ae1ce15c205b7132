/*
 * Holds the star-player list entry and a shared manager for intimacy gifts and experience swaps.
 * StarPlayerDataManager is created lazily as a singleton, and its constructor assigns its two
 * reply handlers on NetWorkManager. Request methods pack fields into a BitConverter buffer and
 * send it to the game server. Each reply handler decodes the reply, updates RoleManager and the
 * selection fields on success, and always sets its return flag. The curSelect…ToSendGift fields
 * must hold the chosen player before a gift reply arrives, because the gain calculation reads
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * 明星玩家界面逻辑类
 **/

public class StarPlayerChooseItem : UIRootControl
{
	private DataManager commonDataManager;
	[HideInInspector]
	public Star_Player_Info server_info;
	[HideInInspector]
	public star_players_info client_info;

	void Awake()
	{
		commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
	}
	
	void Update()
	{
		
	}
	
	public void SetItemInfo(Star_Player_Info _serverInfo, star_players_info _clientInfo)
	{
		server_info = _serverInfo;
		client_info = _clientInfo;
		
		// Quality is 1-based, so max_quality 1 picks QualityColorArray[0]; the intimacy label
		// shows the server-side level.
		transform.FindChild("Label_Name").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[client_info.max_quality - 1] + client_info.star_player_name + "[-]";
		transform.FindChild("Icon_Intimacy/Label").GetComponent<UILabel>().text = server_info.intimacyLevel.ToString();
		
		UISprite iconSprite = transform.FindChild("ItemGoodsUI/Sp_Item").GetComponent<UISprite>();
		Task task = new Task(commonDataManager.LoadImgAndSetInSprite(client_info.head_image_id, iconSprite, string.Empty));
		task.Finished += delegate(bool manual) {
			iconSprite.width = 74;
			iconSprite.height = 74;
		};

		PublicFunction.SetHeadIconBg(transform.FindChild("ItemGoodsUI/Sp_ItemBg"), (EPLAYERQUALITY)(int)client_info.max_quality);
	}
}

public class StarPlayerDataManager
{
	private static StarPlayerDataManager _instance;

	public GameSceneUI lastGameSceneUI;
	public uint lastSelectUniqueId;
	/// <summary>
	/// Gift-request selection: the handler reads the old level and experience from the server
	/// record and the position from the client record, then writes the new values back into the
	/// server record.
	/// </summary>
	public Star_Player_Info curSelectStarPlayerServerInfoToSendGift;
	public star_players_info curSelectStarPlayerClientInfoToSendGift;
	/// <summary>
	/// The return flags are set whether or not the request succeeded; the matching error id is 0 on
	/// success.
	/// </summary>
	public bool isRequestSendGiftMsgReturn;
	public uint errorIdRequestSendGift;
	/// <summary>
	/// Results of the last successful gift reply: the levels gained, the total experience gained
	/// across those levels, and the crit count from the server.
	/// </summary>
	public uint lvAdd;
	public uint expAdd;
	public ushort critNum;

	public Star_Player_Info curSelectStarPlayerServerInfoToExchange;
	public star_players_info curSelectStarPlayerClientInfoToExchange;
	public bool isRequestExchangeExpMsgReturn;
	public uint errorIdRequestExchangeExp;

	public StarPlayerDataManager()
	{
		// Assignment replaces any handler set earlier, so each new instance takes over both
		// replies.
		AddEvent();
	}
	
	public static StarPlayerDataManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new StarPlayerDataManager();
		}
		
		return _instance;
	}
	
	public static void DisposeInstance()
	{
		// Only clears the reference; both handlers stay bound to the old instance until
		// GetInstance builds a new one.
		_instance = null;
	}

	private void AddEvent()
	{
		NetWorkManager.GetInstance().OnStarPlayerLvUp = OnStarPlayerSendGift;
		NetWorkManager.GetInstance().OnStarPlayerExchangeExp = OnStarPlayerExchangeExp;
	}

	public void RequestSendGift(uint unique_id, List<PromptGoodsInfoStruct> giftList)
	{
		int length = giftList.Count;
		// Layout: the target id as a uint (4 bytes), the gift count as a ushort (2 bytes), then
		// per gift an 8-byte guid and a 2-byte count. Two gifts make 6 + 2 * 10 = 26 bytes, in the
		// machine byte order BitConverter uses.
		byte[] buffer = new byte[6 + 10 * length];
		int index = 0;
		
		BitConverter.GetBytes(unique_id).CopyTo(buffer, index);
		index += 4;
		BitConverter.GetBytes((ushort)length).CopyTo(buffer, index);
		index += 2;
		for (int i = 0; i < length; i++)
		{
			BitConverter.GetBytes(giftList[i].goods_guid).CopyTo(buffer, index);
			index += 8;
			BitConverter.GetBytes((Int16)giftList[i].goods_num).CopyTo(buffer, index);
			index += 2;
		}
		
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_LVUP_STAR_PLAYER_P, buffer);
	}

	public void OnStarPlayerSendGift(byte[] buffer)
	{
		int index = 0;
		
		// Reply layout: the error id comes first; on 0 it is followed by the id, the new level
		// (ushort), the new experience (uint), the crit count (ushort) and one more ushort.
		errorIdRequestSendGift = BitConverter.ToUInt32(buffer, index);
		index += 4;
		
		if (errorIdRequestSendGift == 0)
		{
			uint unique_id = BitConverter.ToUInt32(buffer, index);
			index += 4;
			ushort levelNew = BitConverter.ToUInt16(buffer, index);
			index += 2;
			uint expNew = BitConverter.ToUInt32(buffer, index);
			index += 4;
			critNum = BitConverter.ToUInt16(buffer, index);
			index += 2;
			ushort cur_exp_lv = BitConverter.ToUInt16(buffer, index);
			index += 2;


			// The gains are computed from the selected record's old level and experience, so they
			// must come before the two assignments below overwrite them.
			lvAdd = (uint)levelNew - curSelectStarPlayerServerInfoToSendGift.intimacyLevel;
			expAdd = GetExpAddFromLastLvToNextLv(curSelectStarPlayerServerInfoToSendGift.intimacyLevel, curSelectStarPlayerServerInfoToSendGift.intimacyExp, 
				levelNew, expNew);

			RoleManager.getInstance().UpdateStarPlayerData(unique_id, levelNew, expNew);
			curSelectStarPlayerServerInfoToSendGift.intimacyLevel = levelNew;
			curSelectStarPlayerServerInfoToSendGift.intimacyExp = expNew;
		}

		isRequestSendGiftMsgReturn = true;
	}

	/// <summary>
	/// Adds the required intimacy of each level from lastLv up to nextLv - 1, then adds nextExp and
	/// subtracts lastExp. For example, going from level 2 at 30 exp to level 3 at 10 exp, with 100
	/// required at level 2, gives 100 + 10 - 30 = 80. The requirement lookup uses the gift
	/// selection's position.
	/// </summary>
	private uint GetExpAddFromLastLvToNextLv(uint lastLv, uint lastExp, uint nextLv, uint nextExp)
	{
		uint lvGap = nextLv - lastLv;
		uint expGap = 0;
		if (lvGap > 0)
		{
			for (uint i = 0; i < lvGap; i++)
			{
				expGap = expGap + StandardDataScript.GetInstance().GetStarIntimacyInfoByIntimacyLvAndPos(lastLv + i, curSelectStarPlayerClientInfoToSendGift.position).requeired_intimacy;
			}
			expGap = expGap + nextExp - lastExp;
		}
		else
		{
			expGap = nextExp - lastExp;
		}
		
		return expGap;
	}

	public void RequestStarPlayerExchangeExp(uint unique_id, uint other_unique_id)
	{
		// Two uints, the player's id and the other player's id, for 8 bytes in total.
		byte[] buffer = new byte[8];
		int index = 0;
		
		BitConverter.GetBytes(unique_id).CopyTo(buffer, index);
		index += 4;
		BitConverter.GetBytes(other_unique_id).CopyTo(buffer, index);
		index += 4;
		
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_SWAP_EXP_STAR_P, buffer);
	}
	
	private void OnStarPlayerExchangeExp(byte[] buffer)
	{
		int index = 0;
		
		errorIdRequestExchangeExp = BitConverter.ToUInt32(buffer, index);
		index += 4;
		
		if (errorIdRequestExchangeExp == 0)
		{
			uint the_uniqueId = BitConverter.ToUInt32(buffer, index);
			index += 4;
			uint other_uniqueId = BitConverter.ToUInt32(buffer, index);
			index += 4;

			// Both records are fetched before either update, and then each player receives the
			// other's level and experience.
			Star_Player_Info the_info = RoleManager.getInstance().GetStarPlayerDataByUniqueId(the_uniqueId);
			Star_Player_Info other_info =  RoleManager.getInstance().GetStarPlayerDataByUniqueId(other_uniqueId);

			RoleManager.getInstance().UpdateStarPlayerData(the_uniqueId, other_info.intimacyLevel, other_info.intimacyExp);
			RoleManager.getInstance().UpdateStarPlayerData(other_uniqueId, the_info.intimacyLevel, the_info.intimacyExp);

			// After the swap, the first player becomes the gift selection and the other becomes
			// the exchange selection, both re-read from RoleManager and the base table.
			curSelectStarPlayerServerInfoToSendGift = RoleManager.getInstance().GetStarPlayerDataByUniqueId(the_uniqueId);
			curSelectStarPlayerClientInfoToSendGift = StandardDataScript.GetInstance().GetStarPlayerBaseInfoByUniqueId(the_uniqueId);

			curSelectStarPlayerServerInfoToExchange = RoleManager.getInstance().GetStarPlayerDataByUniqueId(other_uniqueId);
			curSelectStarPlayerClientInfoToExchange = StandardDataScript.GetInstance().GetStarPlayerBaseInfoByUniqueId(other_uniqueId);
		}
		
		isRequestExchangeExpMsgReturn = true;
	}

	/// <summary>
	/// 获取背包中的亲密物品
	/// </summary>
	/// <returns></returns>
	public List<PromptGoodsInfoStruct> GetIntimacyGiftGoodsInBagList()
	{
		// Each bag stack whose item type is the intimacy-goods type becomes one entry, with its
		// guid, count, and use_result_value as goods_price.
		List<PromptGoodsInfoStruct> giftList = new List<PromptGoodsInfoStruct>();
		
		List<BagItemInfo> list = EquipSystemMgr.GetInstance().GetBagList();
		foreach(BagItemInfo info in list)
		{
			Item_Base_Info baseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(info.itemID);
			if (baseInfo.item_type == (int)ITEMMAINTYPE.Item_Intimacy_Goods)
			{
				PromptGoodsInfoStruct goodsinfo = new PromptGoodsInfoStruct();
				goodsinfo.goods_guid = info.guid;
				goodsinfo.goods_num = (int)info.num;
				goodsinfo.goods_id = info.itemID;
				goodsinfo.goods_type = (int)GOODS_TYPE.GT_ITEM;
				goodsinfo.goods_price = baseInfo.use_result_value;
				
				giftList.Add(goodsinfo);
			}
		}

		// 从小到大排序
		for (int i = 1; i < giftList.Count; i++)
		{
			for (int j = 0; j < giftList.Count - i; j++)
			{
				if (giftList[j].goods_price > giftList[j+1].goods_price)
				{
					PromptGoodsInfoStruct tempInfo = giftList[j];
					giftList[j]=giftList[j+1];
					giftList[j+1]=tempInfo;
				}
			}
		}

		return giftList;
	}
}
