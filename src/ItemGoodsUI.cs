/*
 * Fills one goods cell (icon, coloured name, count, chip marker and quality background) from a
 * goods description, and opens a detail panel when the cell is clicked. SetGoodsInfo looks up
 * icon, name and quality in the static tables by goods type and starts an async icon load. It then
 * stores the id and description, which OnClick later uses to choose which detail panel to open.
 * Clicking does nothing unless SetGoodsInfo enabled details.
 */
using UnityEngine;

/// <summary>
/// Item goods (包含icon,bg,chip,num), use when do not need indent and sprite only scale xy.
/// </summary>
public class ItemGoodsUI : UIRootControl 
{
	/// <summary>
	/// Set to goods_id by SetGoodsInfo; the gift-pack detail panel is opened with this value.
	/// </summary>
	uint item_id;
	/// <summary>
	/// Stored at the end of SetGoodsInfo, after its type may have been replaced by the item table's
	/// type.
	/// </summary>
	PromptGoodsInfoStruct goodsInfoStruct;

    /// <summary>
    /// Stays false until SetGoodsInfo stores its isPressedDetailInfo argument.
    /// </summary>
    bool isPressShowDetail = false;

    /// <summary>
    /// 添加详细信息面板的父节点, 用于物品的详细界面，中奖结果界面，招募球员详细界面.
    /// </summary>
    Transform _detailUIParent = null;
    DataManager _commonDataManager = null;
	
	void SetGoodsInfoStruct(PromptGoodsInfoStruct GoodsInfo)
	{
		goodsInfoStruct = GoodsInfo;
	}
	
	public PromptGoodsInfoStruct GetGoodsInfoStruct()
	{
		return goodsInfoStruct;
	}
	void Awake()
	{
        _commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
	}
		
	/// <summary>
	/// Routes on the stored goods type. Type 8 looks up a player by model id, gift packs open with
	/// item_id, and equipment builds an EquipListInfo from the item and equip tables. Everything
	/// else opens the generic goods panel.
	/// </summary>
	void OnClick()
	{
        if (isPressShowDetail)
        {
            if (goodsInfoStruct.goods_type == 8)
            {
                PlayerInfo playerBaseData = RoleManager.getInstance().GetPlayerBaseDataByModleId(goodsInfoStruct.goods_id);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerDetailInfoUI", playerBaseData);
            }
            else if (goodsInfoStruct.goods_type == 2) // 大礼包
            {
                _commonDataManager.OpenFunctionUI("GiftPackDetailInfoUI", this.item_id);
            }
            else if (goodsInfoStruct.goods_type == (int)ITEM_TYPE.EQUIP) // 装备
            {
                Item_Base_Info dt = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsInfoStruct.goods_id);
                Equip_Info et = StandardDataScript.GetInstance().GetEquipInfoByID(goodsInfoStruct.goods_id);
                // The item table supplies id, quality, icon and name; the equip table supplies the
                // level; position is fixed at 0.
                EquipListInfo bi = new EquipListInfo();
                bi.equip_ItemID = dt.item_id;
                bi.equip_quility = dt.item_quality;
                bi.equip_eposition = 0;
                bi.equip_icon = dt.icon_id;
                bi.equip_inten_Lv = et.equip_base_lv;
                bi.equip_name = dt.item_name;
                _commonDataManager.OpenFunctionUI("EquipInfoUI", bi, null, null, null, _detailUIParent);
            }
            else
            {
                _commonDataManager.OpenFunctionUI("GoodsDetailInfoUI", goodsInfoStruct, null, null, null, _detailUIParent);
            }
        }
    }
	
	public void SetGoodsItemId(uint id)
	{
		item_id = id;
	}
	
	/// <summary>
	/// Sets the goods info and on main thread set UI.
    /// if type = 其他物品，把goods_type赋值为GetItemBaseInfoByItemID(itemId).item_type;
	/// </summary>
	public void SetGoodsInfo(PromptGoodsInfoStruct promptGoodsInfoStruct, bool isPressedDetailInfo = true, Transform detailUIParent = null, bool isShowName = true, bool isShowNum = true)
	{
		uint iconId = 0;
		string name = string.Empty;
		short quility = 0;
		
		UISprite iconSprite = transform.FindChild("Sp_Item").GetComponent<UISprite>();
		switch (promptGoodsInfoStruct.goods_type)
		{
		case (int)ITEM_TYPE.PLAYER: // 球员
			PlayerInfoBase playerinfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(promptGoodsInfoStruct.goods_id);
			iconId = playerinfo.head_img_id;
			name = playerinfo.player_name;
			quility = playerinfo.quality;
				
			// Player and NPC heads start at 77 pixels; the load task below resizes every icon to
			// 74 once it finishes.
			iconSprite.width = 77;
			iconSprite.height = 77;
			if (iconId == 0)
			{
				Debug.LogError("球员ID = " + promptGoodsInfoStruct.goods_id + ",icon_id = 0");
				// Returning here leaves name, count, background and stored info untouched, so a
				// later click still sees whatever was stored before.
				return;
			}
				break;
		case (int)ITEM_TYPE.NPC:  // NPC数据.
			NPCPlayerInfo npc = StandardDataScript.GetInstance().GetNpcInfoByID((short)promptGoodsInfoStruct.goods_id);
			iconId = npc.head_img_id;
			name = npc.player_name;
			quility = npc.quality;
				
			iconSprite.width = 77;
			iconSprite.height = 77;
			if (iconId == 0)
			{
				Debug.LogError("球员ID = " + promptGoodsInfoStruct.goods_id + ",icon_id = 0");
				return;
			}
				break;
		case 2: // 大礼包
			ShopCity_Item_Info fakeShopInfo = StandardDataScript.GetInstance().GetClientShopCityItemInfoByGoodsIndex(promptGoodsInfoStruct.goods_index);
			iconId = fakeShopInfo.icon_id;
			name = fakeShopInfo.shop_item_name;
			// Gift packs use a fixed quality of 5; with their type left at 2, this picks the
			// "bg_goods_5" background below.
			quility = 5;
				
			if (iconId == 0)
			{
				Debug.LogError("礼包ID = " + promptGoodsInfoStruct.goods_id + ",icon_id = 0");
				return;
			}
				break;
		default:   // 其他物品.
			Item_Base_Info dt = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(promptGoodsInfoStruct.goods_id);
			iconId = dt.icon_id;
			name = dt.item_name;
			quility = dt.item_quality;
			// The table's item type replaces the incoming type, so the chip marker, background and
			// click routing all follow the item table.
			promptGoodsInfoStruct.goods_type = dt.item_type;
			if (iconId == 0)
			{
				Debug.LogError("物品ID = " + promptGoodsInfoStruct.goods_id + ",icon_id = 0");
				return;
			}
				break;
		}
        // Awake does not run on an inactive object, so the manager is looked up again if this
        // method runs first.
        if (_commonDataManager == null)
        {
            _commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        }
		Task task = new Task(_commonDataManager.LoadImgAndSetInSprite(iconId, iconSprite));
        task.Finished += delegate(bool manual)
        {
            iconSprite.width = 74;
            iconSprite.height = 74;
        };

		// 名字.
		if (isShowName)
		{
			UILabel lbName = transform.FindChild("Lb_Name").GetComponent<UILabel>();
            if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
            {
                 lbName.height = 28;
                 lbName.maxLineCount = 2;
                 lbName.text = PublicFunction.GetInstance().GetColorNameByQuality(name, quility);
            }
            else
            {
                lbName.height = 20;
                lbName.maxLineCount = 1;
                lbName.text = PublicFunction.GetInstance().GetColorNameByQuality(name, quility);
            }
		}
		else
		{
			transform.FindChild("Lb_Name").gameObject.SetActive(false);
		}
		
		// 数量.
		if (isShowNum)
			transform.FindChild("Lb_Num").GetComponent<UILabel>().text = promptGoodsInfoStruct.goods_num.ToString();
		else
			transform.FindChild("Lb_Num").gameObject.SetActive(false);

        isPressShowDetail = isPressedDetailInfo;
		// The detail parent is always the NGUI root of this cell.
		_detailUIParent = NGUITools.GetRoot(this.gameObject).transform;

		// 碎片图标.
		transform.FindChild("Sp_ChipIcon").gameObject.SetActive(promptGoodsInfoStruct.goods_type == (int)ITEM_TYPE.PLAYER_CHIP_COMPOUND || promptGoodsInfoStruct.goods_type == (int)ITEM_TYPE.EQUIP_CHIP_COMPOUND); // 球员碎片化.
		
		// 品级背景.
		if (promptGoodsInfoStruct.goods_type == (int)ITEM_TYPE.PLAYER || promptGoodsInfoStruct.goods_type == (int)ITEM_TYPE.PLAYER_CHIP_COMPOUND ||
            promptGoodsInfoStruct.goods_type == (int)ITEM_TYPE.NPC)
		{
            // Player, player-chip and NPC types use a head frame chosen by quality.
            PublicFunction.SetHeadIconBg(transform.FindChild("Sp_ItemBg"), (EPLAYERQUALITY)quility);
		}
		else if (promptGoodsInfoStruct.goods_type == (int)ITEM_TYPE.EQUIP || promptGoodsInfoStruct.goods_type == (int)ITEM_TYPE.EQUIP_CHIP_COMPOUND)
		{
			// Equipment and equipment chips use "bg_equip_" plus the quality, so quality 3 gives
			// "bg_equip_3"; other goods use "bg_goods_" in the same way.
			AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("Sp_ItemBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_equip_" + quility);
		}
		else
		{
			AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("Sp_ItemBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_goods_" + quility);
		}
		// Stored last, so item_id and the struct change only when every lookup before this point
		// succeeded.
		SetGoodsItemId(promptGoodsInfoStruct.goods_id);
		SetGoodsInfoStruct(promptGoodsInfoStruct);
	}
}
