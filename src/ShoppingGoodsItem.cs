/*
 * Drives one entry in the shop list. SetShopItemInfo stores the server record in itemInfoServer
 * and draws the name, remaining purchase count, sold-out state, and the plain or discounted price
 * with currency icons. ButtonClick and CheckConditionForBuyItem later read that same record, so
 * SetShopItemInfo must run before any click. A click either opens the batch-buy dialog or runs the
 * balance and VIP checks. Those checks either raise a prompt box, whose tag PromptBoxResponse maps
 * to the screen opened on confirm, or send a one-unit purchase request.
 */
using UnityEngine;

public class ShoppingGoodsItem : UIRootControl
{
	/// <summary>
	/// Filled by SetShopItemInfo; the buy button, both checks and the price-icon switches read
	/// price, currency type and VIP condition from here rather than from a parameter.
	/// </summary>
	private GC_SEND_SHOP_ITEM itemInfoServer;

	//按钮回调
	public override void ButtonClick( string btnName )
	{
		base.ButtonClick( btnName );

		switch (btnName)
		{
		case "Btn_Buy":

			// conditions_type 1 is the VIP-level condition, the same one SetShopItemInfo shows on
			// the Limit_vipNum badge. A player below conditions_value goes through
			// CheckConditionForBuyItem; every other case opens the batch-buy dialog directly.
			if (itemInfoServer.conditions_type == 1 && RoleManager.getInstance().GetVipLV() < itemInfoServer.conditions_value)
			{
				CheckConditionForBuyItem(itemInfoServer.item_id);
			}
			else
			{
				// The dialog starts at one unit. actual_price is truncated to int, and the slot's
				// shop index is passed along with the item id and type.
				PromptGoodsInfoStruct infoStruct = new PromptGoodsInfoStruct();
				infoStruct.goods_id = itemInfoServer.item_id;
				infoStruct.goods_type = itemInfoServer.item_type;
				infoStruct.goods_num = 1;
				infoStruct.goods_price = (int)itemInfoServer.actual_price;
				infoStruct.goods_index = itemInfoServer.index;

				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("BatchBuyGoodsUI", infoStruct, null, new float[]{ 0, -20, 0 });
			}
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// 购买道具的前置检查
	/// </summary>
	private void CheckConditionForBuyItem(uint goodsId)
	{
		// 购买消耗的检查
		switch (itemInfoServer.currency_type)
		{
		// Each currency type compares its balance with actual_price. On a shortfall it shows a
		// prompt whose tag equals the error ID, which PromptBoxResponse switches on. Types 2 and 3
		// count a specific item held in inventory as the balance. Unlisted types skip the balance
		// check entirely.
		case 1: // 钻石
			// For example, an actual_price of 100 with 80 diamonds raises tag 11; confirming it
			// opens the recharge UI.
			if (RoleManager.getInstance().GetPlayerDiamond() < itemInfoServer.actual_price)
			{
				UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118),
				                                 UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0); 
				return;
			}
			break;
		case 2: // 精绝虚空
			// The balance is the held count of one item id; confirming tag 2107 opens
			// EquipSystemUI with argument 3.
			if (EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(140001) < itemInfoServer.actual_price)
			{
				UnityHelp.ShowPromptBoxByErrorID(this, 2107, 2107, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(11002),
				                                 UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0); 
				return;
			}
			break;
		case 3: // 天梯勋章
			// Same check against a different item id; confirming tag 2236 opens BingoUI only for
			// players at level 25 or above.
			if (EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10003) < itemInfoServer.actual_price)
			{
				UnityHelp.ShowPromptBoxByErrorID(this, 2236, 2236, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(11037),
				                                 UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0); 
				return;
			}
			break;
		case 4: // 公会贡献
			if (RoleManager.getInstance().MyClubContribution < itemInfoServer.actual_price)
			{
				// A note rather than a prompt box, and PromptBoxResponse has no case for it, so
				// nothing follows once the note is closed.
				UnityHelp.ShowNoteUIByErrorID(this, 2286); 
				return;
			}
			break;
		default:
			break;
		}

		// 购买次数的检查；
		if (itemInfoServer.conditions_type == 1 && RoleManager.getInstance().GetVipLV() < itemInfoServer.conditions_value)
		{
			UnityHelp.ShowPromptBoxByErrorID(this, 26027, 26027, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), 
			                                 UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0); 
			return;
		}

		// With both checks passed, the buy count on the shared shop manager is set to 1. A block
		// layer is then opened on this item's UI root before the request for this shop index and
		// one unit is sent.
		ShoppingCityDataManager.GetInstance().itemBuyNum = 1;
		GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty);
		ShoppingCityDataManager.GetInstance().RequestBuyShopCityItem(itemInfoServer.index,1);
	}

	public override void PromptBoxResponse( short msgTag, PROMPTBOXTAG resultTag )
	{
		// msgTag carries the same IDs passed to ShowPromptBoxByErrorID in the checks. Only a
		// DETERMINE result acts; cancel and any unlisted tag do nothing.
		switch (msgTag)
		{
		case 11:
			switch (resultTag)
			{
			case PROMPTBOXTAG.DETERMINE:		// 确定
				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("Recharge_UI");
				break;
			}
			break;
		case 26027:
			switch (resultTag)
			{
			case PROMPTBOXTAG.DETERMINE:		// 确定
				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("VipLVL_UI", this.gameObject);
				break;
			}
			break;

		case 2107:
			switch (resultTag)
			{
			case PROMPTBOXTAG.DETERMINE:		// 确定
				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipSystemUI", 3);
				break;
			}
			break;

		case 2236:
			switch (resultTag)
			{
			case PROMPTBOXTAG.DETERMINE:		// 确定
				// Below level 25, confirming just closes the prompt and opens no screen.
				if(RoleManager.getInstance().m_userInfo.lev >= 25)
				{
					GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("BingoUI");
				}
				break;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 设置商品信息
	/// </summary>
	/// <param name="info">商城商品信息</param>
	public void SetShopItemInfo(GC_SEND_SHOP_ITEM info)
	{
		ShoppingCityDataManager sooppingCityDataManager = ShoppingCityDataManager.GetInstance();
		// Stored before anything else because the currency switches further down read
		// itemInfoServer, not info.
		itemInfoServer = info;

		string goodsName = string.Empty;
		PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
		goodsInfo.goods_id = info.item_id;
		goodsInfo.goods_num = 0;
		goodsInfo.goods_index = info.index;

		int itemQuality = 0;
		// item_type is compared with CURRENCY_TYPE values. Gifts read the gift table and get a
		// fixed EPQ_UNIQUE quality for the name color. Item-like types and any unlisted type read
		// the item table for name and quality. Gifts are tagged GT_GIFT and everything else
		// GT_ITEM.
		switch (info.item_type)
		{
		case (int)CURRENCY_TYPE.CT_ITEM:
		case (int)CURRENCY_TYPE.CT_EQUIP:
		case (int)CURRENCY_TYPE.CT_EQUIP_STRENG_STONE:
		case (int)CURRENCY_TYPE.CT_EQUIP_WASH_STONE:
			Item_Base_Info tempBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsInfo.goods_id);
			itemQuality = tempBaseInfo.item_quality;
			goodsName = tempBaseInfo.item_name;
			goodsInfo.goods_type = (int)GOODS_TYPE.GT_ITEM;
			break;
			
		case (int)CURRENCY_TYPE.CT_GIFT:
			Gift_reward_info giftBaseInfo = StandardDataScript.GetInstance().GetGiftRewardById(info.item_id);
			goodsName = giftBaseInfo.gift_name;
			itemQuality = (int)EPLAYERQUALITY.EPQ_UNIQUE;
			goodsInfo.goods_type = (int)GOODS_TYPE.GT_GIFT;
			break;

		default:
			Item_Base_Info defaultBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsInfo.goods_id);
			itemQuality = defaultBaseInfo.item_quality;
			goodsName = defaultBaseInfo.item_name;
			goodsInfo.goods_type = (int)GOODS_TYPE.GT_ITEM;
			break;
		}

		// 道具物品UI赋值
		transform.FindChild("ItemGoodsUI").GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsInfo);

		// VIP等级限制
		if (info.conditions_type == 1 && info.conditions_value > 0)
		{
			transform.FindChild("Limit_vipNum").gameObject.SetActive(true);
			transform.FindChild("Limit_vipNum/Value").GetComponent<UILabel>().text = info.conditions_value.ToString();
		}

		// Quality is 1-based: quality 1 picks QualityColorArray[0], and "[-]" closes the color
		// tag.
		transform.FindChild("Label_Name").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[itemQuality - 1] + goodsName + "[-]";

		// Each count stays 0 when the manager's dictionary for that period has no entry for this
		// slot's index.
		int total_buy_num = 0;
		if (sooppingCityDataManager.total_already_buy.TryGetValue((int)info.index, out total_buy_num))
			total_buy_num = sooppingCityDataManager.total_already_buy[(int)info.index];

		int week_buy_num = 0;
		if (sooppingCityDataManager.week_already_buy.TryGetValue((int)info.index, out week_buy_num))
			week_buy_num = sooppingCityDataManager.week_already_buy[(int)info.index];
		
		int daily_buy_num = 0;
		if (sooppingCityDataManager.daily_already_buy.TryGetValue((int)info.index, out daily_buy_num))
			daily_buy_num = sooppingCityDataManager.daily_already_buy[(int)info.index];

		// 是否可以购买
		bool isCanBuy = true;

		int numOfCanBuy = 0;	// 初始化为0的原因，如果是永久类型，进行VIP购买判断时才不会出错
		// Fixed limits, where a limit of 0 means none. The total limit is checked first, then the
		// weekly, then the daily, and the first one reached marks the item unbuyable. For example,
		// num_limit 5 with 5 already bought is sold out even if the weekly and daily limits
		// remain.
		if (info.vip_limit_num == 0)		// 非VIP，但可主动判断可否购买
		{
			if (info.num_limit > 0 && info.num_limit <= total_buy_num)
				isCanBuy = false;
			else if (info.week_num_limit > 0 && info.week_num_limit <= week_buy_num)
				isCanBuy = false;
			else if (info.daily_num_limit > 0 && info.daily_num_limit <= daily_buy_num)
				isCanBuy = false;
		}
		else	// VIP，需判断可购买携带完成
		{
			// VIPNUM is read as "level,count" pairs separated by '|'. The pair whose level equals
			// the player's VIP level gives the daily allowance, which is compared with today's
			// count. For example, "1,2|2,5" at VIP 2 allows 5, and 5 bought today makes it
			// unbuyable. An empty VIPNUM, or no matching level, leaves numOfCanBuy at 0 and
			// isCanBuy true.
			string[] vipStrArr = info.VIPNUM == string.Empty ? null : info.VIPNUM.Split('|');
			if (vipStrArr != null && vipStrArr.Length > 0)
			{
				string[][] vipNumArr = new string[vipStrArr.Length][];
				for (int i = 0; i < vipStrArr.Length; i++)
				{
					vipNumArr[i] = vipStrArr[i].Split(',');
				}
				if (vipNumArr.Length > 0)
				{
					for (int k = 0; k < vipNumArr.Length; k++)
					{
						if (int.Parse(vipNumArr[k][0]) == RoleManager.getInstance().GetVipLV())
						{
							numOfCanBuy = int.Parse(vipNumArr[k][1]);

							if (daily_buy_num >= numOfCanBuy)
							{
								isCanBuy = false;
							}
							break;
						}
					}
				}
			}
		}

		// Buyable items get the buy label and, if time_limit is nonzero, the time-limit badge.
		// Unbuyable items hide the button and show the sold-out icon with tip text 27015 instead.
		if (isCanBuy)	// 当前可以购买
		{
			transform.FindChild("Btn_Buy/Label").GetComponent<UILabel>().text = "[000000]" + UnityHelp.GetTipsStringById(19010) + "[-]";

			// 限时
			if (info.time_limit != 0)
			{
				transform.FindChild("Limit_time").gameObject.SetActive(true);
			}
		}
		else
		{
			// 不可购买
			transform.FindChild("Btn_Buy").gameObject.SetActive(false);
			transform.FindChild("Icon_SoldOut").gameObject.SetActive(true);
			transform.FindChild("Icon_SoldOut/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(27015);
		}

		// VIP限制
		if (info.vip_limit_num == 1)
		{
			transform.FindChild("Limit_totalNum").gameObject.SetActive(true);
			int leftNum = (numOfCanBuy - daily_buy_num >= 0 ? numOfCanBuy - daily_buy_num : 0);
			transform.FindChild("Limit_totalNum/Value").GetComponent<UILabel>().text = (leftNum > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) + leftNum.ToString() + "[-]";
		}
		// 总限时间
		else if(info.num_limit != 0)
		{
			transform.FindChild("Limit_totalNum").gameObject.SetActive(true);
			int leftNum = (info.num_limit - total_buy_num >= 0 ? (int)info.num_limit - total_buy_num : 0);
			transform.FindChild("Limit_totalNum/Value").GetComponent<UILabel>().text = (leftNum > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) + leftNum.ToString() + "[-]";
		}
		// 周限时间
		else if (info.week_num_limit != 0)
		{
			transform.FindChild("Limit_totalNum").gameObject.SetActive(true);
			int leftNum = (info.week_num_limit - week_buy_num >= 0 ? (int)info.week_num_limit - week_buy_num : 0);
			transform.FindChild("Limit_totalNum/Value").GetComponent<UILabel>().text = (leftNum > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) + leftNum.ToString() + "[-]";
		}
		// 日限时间
		else if (info.daily_num_limit != 0)
		{
			transform.FindChild("Limit_totalNum").gameObject.SetActive(true);
			int leftNum = (info.daily_num_limit - daily_buy_num >= 0 ? (int)info.daily_num_limit - daily_buy_num : 0);
			transform.FindChild("Limit_totalNum/Value").GetComponent<UILabel>().text = (leftNum > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) + leftNum.ToString() + "[-]";
		}

		// 价格
		if (info.original_price == 0)	// 无原价，表示无折扣
		{
			Transform curPrice = transform.FindChild("Sp_Price/Sp_curPrice");
			curPrice.FindChild("Label_curPrice").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + info.actual_price.ToString() + "[-]";
			curPrice.localPosition = new Vector3(-20, -2, 0);

			UISprite costIcon = curPrice.FindChild("Sp_diamondIcon").GetComponent<UISprite>();
			switch (itemInfoServer.currency_type)
			{
			case 1:	//钻石，
				AssetsManager.GetInstance().SetUIAtlas(curPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win34");
				AssetsManager.GetInstance().SetUIAtlas(costIcon, "NAtlas", "icon_diamond");
				break;
			case 2:	//精绝虚空
				AssetsManager.GetInstance().SetUIAtlas(curPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win34");
				AssetsManager.GetInstance().SetUIAtlas(costIcon, "NAtlas", "EquipSoul");
				break;
			case 3:	//天梯勋章，暂用随机商店
				AssetsManager.GetInstance().SetUIAtlas(curPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win33");
				AssetsManager.GetInstance().SetUIAtlas(costIcon, "NAtlas", "icon_jifen");
				break;
			case 4:	//公会贡献
				AssetsManager.GetInstance().SetUIAtlas(curPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win33");
				AssetsManager.GetInstance().SetUIAtlas(costIcon, "NAtlas", "icon_donate");
				break;
			}
		}
		else	// 有原价，折扣显示
		{
			// Discount layout: the original price is shown in gray, with a gray diamond icon for
			// currency 1. The current price is moved to (86,-3) beside it, and the discount badge
			// is added.
			Transform prevPrice = transform.FindChild("Sp_Price/Sp_prevPrice");
			prevPrice.gameObject.SetActive(true);
			prevPrice.FindChild("Label_prevPrice").GetComponent<UILabel>().text = UnityHelp.COLORString_GRAY + info.original_price + "[-]";
			UISprite prevPriceIcon = prevPrice.FindChild("Sp_diamondIcon").GetComponent<UISprite>();
			switch (itemInfoServer.currency_type)
			{
			case 1:	//钻石，
				AssetsManager.GetInstance().SetUIAtlas(prevPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win34");
				AssetsManager.GetInstance().SetUIAtlas(prevPriceIcon, "NAtlas", "icon_diamond_gray");
				break;
			case 2:	//精绝虚空
				AssetsManager.GetInstance().SetUIAtlas(prevPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win34");
				AssetsManager.GetInstance().SetUIAtlas(prevPriceIcon, "NAtlas", "EquipSoul");
				break;
			case 3:	//天梯勋章
				AssetsManager.GetInstance().SetUIAtlas(prevPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win33");
				AssetsManager.GetInstance().SetUIAtlas(prevPriceIcon, "NAtlas", "icon_jifen");
				break;
			case 4:	//公会贡献
				AssetsManager.GetInstance().SetUIAtlas(prevPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win33");
				AssetsManager.GetInstance().SetUIAtlas(prevPriceIcon, "NAtlas", "icon_donate");
				break;
			}

			Transform curPrice = transform.FindChild("Sp_Price/Sp_curPrice");
			curPrice.FindChild("Label_curPrice").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + info.actual_price.ToString() + "[-]";
			curPrice.localPosition = new Vector3(86, -3, 0);
			UISprite curPriceIcon = curPrice.FindChild("Sp_diamondIcon").GetComponent<UISprite>();
			switch (itemInfoServer.currency_type)
			{
			case 1:	//钻石，
				AssetsManager.GetInstance().SetUIAtlas(curPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win34");
				AssetsManager.GetInstance().SetUIAtlas(curPriceIcon, "NAtlas", "icon_diamond");
				break;
			case 2:	//精绝虚空
				AssetsManager.GetInstance().SetUIAtlas(curPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win34");
				AssetsManager.GetInstance().SetUIAtlas(curPriceIcon, "NAtlas", "EquipSoul");
				break;
			case 3:	//天梯勋章，暂用随机商店
				AssetsManager.GetInstance().SetUIAtlas(curPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win33");
				AssetsManager.GetInstance().SetUIAtlas(curPriceIcon, "NAtlas", "icon_jifen");
				break;
			case 4:	//公会贡献
				AssetsManager.GetInstance().SetUIAtlas(curPrice.GetComponent<UISprite>(), "NAtlas", "pro_Win33");
				AssetsManager.GetInstance().SetUIAtlas(curPriceIcon, "NAtlas", "icon_donate");
				break;
			}

			Transform priceDiscount = transform.FindChild("Sp_Price/Sp_priceDiscount1");
			priceDiscount.gameObject.SetActive(true);
			// The badge digit is ceil(actual / original * 10). For example, 80 of 100 gives 8 and
			// the sprite "chineseNum_8"; 75 of 100 gives 7.5, which rounds up to 8.
			int discountInt = Mathf.CeilToInt((float)info.actual_price / 1.0f / (float)info.original_price * 10);
			AssetsManager.GetInstance().SetUIAtlas(priceDiscount.GetComponent<UISprite>(), "NAtlas", "chineseNum_" + discountInt);
		}
	}
}
