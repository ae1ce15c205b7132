/*
 * Runs the black market panel, whose stock and refresh counts come from the server through
 * BlackMarketManager. InitActivityData sets the static labels and plays the intro tweens. When the
 * money panel tween finishes, InitUI opens a block layer, requests the shop info and sets
 * openWindowRequestedInfo. From then on Update polls the response flags the manager sets,
 * rebuilding the item slots, the refresh cost, the countdown and the balance labels. The buy and
 * refresh buttons check the player's balances locally before sending a request. A once-per-second
 * countdown requests the shop info again when the next refresh hour arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


//黑市
public class DailyActivity03 : UIRootControl {
	/// <summary>
	/// Assigned only in InitUI. The guard at the top of Update keeps it, and marketManager, from
	/// being read before then.
	/// </summary>
	private DataManager commonDataManager;
	private BlackMarketManager marketManager;
	/// <summary>
	/// Stays false through the intro animation. It becomes true after the first shop request is
	/// sent, which lets Update start polling the manager's flags.
	/// </summary>
	private bool openWindowRequestedInfo = false;
	private Transform prefab_marketItem;
	/// <summary>
	/// Indexed by the server slot position minus one, and sized by the server's slot count. A slot
	/// stays null when its table row has goods_id 0, so every reader must null-check.
	/// </summary>
	private Transform[] marketItems;
	private Transform itemsParent;

	/// <summary>
	/// Copied from the server info in UpdateRefreshNeedDiamond and read by the refresh button's
	/// limit check.
	/// </summary>
	private uint refreshLimit = 0;      //刷新上限
	private uint refreshTimes = 0;      //已经刷新次数

	private UILabel lb_myDiamond;
	/// <summary>
	/// Zero means no value shown yet. UpdateMoneyInfo skips the change animation while this is
	/// zero, so the first display does not flash.
	/// </summary>
	private uint lastDiamond = 0;       //在未打开界面之前玩家拥有的钻石数量
	private UILabel lb_mySoul;
	private uint lastSoul = 0;          //在未打开界面之前玩家拥有的灵魂石数量

	//刷新消耗钻石显示的控件
	private UISprite diamondCostBg;       
	private UISprite diamondCoseIcon;     
	private UILabel	diamondCostLabel;	
	
	private UILabel lb_time;
	/// <summary>
	/// Seconds left until the next scheduled refresh. SetNextRefreshTime sets it and
	/// UpdateNextRefreshTime counts it down by one per tick.
	/// </summary>
	private int restUpdateTime = 24 * 60 * 60;      //刷新商店物品信息时间

	private Transform tr_MoneyInfo = null;
	private Transform tr_SpgroundBg = null;
	private Transform tr_Spcelling = null;
	private Transform tr_Spstage = null;
	private Transform tr_BoxRefresh = null;

    /// <summary>
    /// Caches the transforms the intro animation moves, since UIAnimation runs before InitUI has
    /// run.
    /// </summary>
    void Awake()
    {
        itemsParent = transform.FindChild("ItemsBox");
        tr_MoneyInfo = transform.Find("MoneyInfo");
        tr_BoxRefresh = transform.Find("Box_Refresh");
        tr_SpgroundBg = transform.Find("Sp_stageBg");
        tr_Spcelling = transform.Find("Sp_stageBg/Sp_celling");
        tr_Spstage = transform.Find("Sp_stageBg/Sp_stage");
    }

	/// <summary>
	/// Each response flag is cleared before it is handled, so a reply is processed once even though
	/// Update runs every frame.
	/// </summary>
	void Update() {
		if(openWindowRequestedInfo == false) {
			return;
		}
	
		
        //请求商店信息返回
		if(marketManager.isGetServerShopInfo == true) {
			marketManager.isGetServerShopInfo = false;
			// Removes the block layer opened before the request was sent.
			commonDataManager.CloseBlocklayer();
			// Error 11 gets a prompt box tagged 11, which PromptBoxResponse routes to the recharge
			// screen. Other codes get a timed note.
			if(marketManager.errorNum != 0) {
				if(marketManager.errorNum == 11)       //钻石不足
				{
                    UnityHelp.ShowPromptBoxByErrorID(this,11,11,null,null,PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1,-1,UnityHelp.GetTipsStringById(118),UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                }
				else {
					UnityHelp.ShowNoteUIByErrorID(this,(short)marketManager.errorNum, null, null, 2.0f);
				}
				
				// Cleared so a later flag does not report the same error again.
				marketManager.errorNum = 0;               
			}
			else       //没有错误数值
			{
				// Order matters here. The old objects are destroyed before CreateMarketItems
				// replaces the array. UpdateRefreshNeedDiamond also sets
				// bRequestRefreshServerShopInfoByDiamond, which the refresh button reads.
				DestroyMarketItems();             
				CreateMarketItems();              
				UpdateRefreshNeedDiamond();       
				SetNextRefreshTime();             
				UpdateMoneyInfo();                
				marketManager.exchangePosList.Clear();   
			}
		}
		
        //兑换物品返回
		if(marketManager.bExchangeGoods == true) {
			marketManager.bExchangeGoods = false;
			commonDataManager.CloseBlocklayer();
			if (marketManager.errorNum == 0) {
				// Exchange positions are 1-based slot numbers, hence the minus one when indexing
				// marketItems.
				for (int i = 0; i < marketManager.exchangePosList.Count; i++) {
					Transform marketItem = marketItems[marketManager.exchangePosList[i]-1];
					MysteriousShopInfo info = marketItem.GetComponent<BlackMarketItem>().info;
					// Passing 1 greys the slot and disables its buy collider, so it cannot be
					// bought again until the slots are rebuilt.
					SetMarketItemInfo(marketItem, info, 1);        
					UpdateMoneyInfo();

					Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(info.item_id);
                    // The colour array is indexed by quality minus one, so quality 1 uses element
                    // 0.
                    UnityHelp.ShowNoteUIByErrorID(this,21003,new string[]{UnityHelp.QualityColorArray[itemInfo.item_quality-1] + PublicFunction.GetInstance().RemoveZero(itemInfo.item_name) +"[-]"}, null, 2.0f);
					//在交易记录中添加数据
					if (info.diamond_cost != 0) //使用钻石交易
					{	GameObject.Find ("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.BlackStreet_.ToString() + info.item_id,  info.item_num, info.diamond_cost);
					}
				}
				marketManager.exchangePosList.Clear();			
			}
			else if(marketManager.errorNum == 11)       //钻石不足
			{
                UnityHelp.ShowPromptBoxByErrorID(this,11,11,null,null,PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1,-1,UnityHelp.GetTipsStringById(118),UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
			}
			else {
				UnityHelp.ShowNoteUIByErrorID(this, (short)marketManager.errorNum, null, null, 2.0f);
			}
		}
		
        //购买了钻石，可以重新请求商店信息
		if (NetWorkManager.GetInstance().canReupdateFunctionUI == true) {
			NetWorkManager.GetInstance().canReupdateFunctionUI = false;
			GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty, 1.0f, 100);
			commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty, 1.0f, 100);
			marketManager.RequestMysteriousInfo();   
		}

		// Redraws the balances whenever the role manager reports new player data.
		if(RoleManager.getInstance().isRefreshPlayerInfo == true) {
			RoleManager.getInstance().isRefreshPlayerInfo = false;
			UpdateMoneyInfo();
		}
	}

	/// <summary>
	/// Entry point for showing the panel. The network request does not start here; it starts from
	/// OnFinishedBG once the money panel tween ends.
	/// </summary>
	public IEnumerator InitActivityData () {
		InitLabel();
		yield return StartCoroutine(UIAnimation());
	}

	/// <summary>
	/// Runs from the money tween's onFinished. commonDataManager must be assigned before
	/// OpenBlocklayer is called on it, and openWindowRequestedInfo is set only after the request
	/// goes out.
	/// </summary>
	void InitUI() {
		NetWorkManager.GetInstance().canReupdateFunctionUI = false;		
		commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		
		prefab_marketItem = transform.FindChild("BlackMarketItem");
		//对应UI界面中进行对转盘数字显示的Label的引用
		lb_myDiamond = transform.FindChild("MoneyInfo/PayUI_diamond/Text_Box/Label").GetComponent<UILabel>();
		lb_mySoul = transform.FindChild("MoneyInfo/PayUI_soul/Text_Box/Label").GetComponent<UILabel>();
		lb_time = transform.FindChild ("Sp_stageBg/Sp_celling/Lb_Time").GetComponent<UILabel> ();
		
		commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty, 0.0f, 100);
		marketManager = BlackMarketManager.GetInstance();         //获得转转商店数据管理类
		marketManager.RequestMysteriousInfo();                 //向服务器请求转转商店物品信息
		openWindowRequestedInfo = true;
		marketManager.SetOnMsgFunc();
    }
	
	/// <summary>
	/// Fills the fixed labels from tip strings by id and does not depend on server data.
	/// </summary>
	public void InitLabel()
	{
		transform.Find("Sp_stageBg/Sp_celling/Lb_TimeDesc").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(21000);
		//"黑市商店"；
		transform.Find("Box_Refresh/Btn_GoFragment/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11002);
		//"碎片商店"；
		transform.Find("Box_Refresh/Btn_Refresh/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11004);
		//刷新
	}

	/// <summary>
	/// Btn_Refresh checks, in order, the diamond cost and then the daily limit, and only then sends
	/// the refresh request. Any failed check returns before the block layer opens.
	/// </summary>
	public override void ButtonClick (string btnName) {
		UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);
		base.ButtonClick (btnName);
		switch (btnName) {
			case "Btn_Refresh":
				MysteriousShopServerInfo info = marketManager.GetMysteriousShopServerInfo();
				refreshTimes = info.refresh_times;
				// Looks up the config row for the next refresh: after 2 refreshes it reads row 3.
				Overall_time_info overallInfo = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(refreshTimes + 1);
				uint cost = 0;
				// The cost stays 0 while the flag is false. UpdateRefreshNeedDiamond sets it false
				// while item 10096 is held, so the diamond check always passes then.
				if(marketManager.bRequestRefreshServerShopInfoByDiamond == true) {
                    cost = overallInfo.cost_diamond_refresh;
                }
				if( cost > RoleManager.getInstance().GetPlayerDiamond() ) {
                    UnityHelp.ShowPromptBoxByErrorID(this,11,11,null,null,PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1,-1,UnityHelp.GetTipsStringById(118),UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
					return;
				}
				// The daily limit is enforced only when the player holds no item 10096.
				if(EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10096) <= 0) {
					// Refresh is refused once either the server limit or the number of config rows
					// is reached.
					if( refreshTimes >= refreshLimit || refreshTimes >= StandardDataScript.GetInstance().GetOverallTimeInfoList().Count) {
						UnityHelp.ShowNoteUIByErrorID(this, 85, null, null, 2.0f);
						return;
					}
				}
				commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty, 1.0f, 100);
				marketManager.RequestRefreshMysteriousShop();
				break;
			case "Btn_GoFragment":
                commonDataManager.OpenFunctionUI("PlayerChooseListUI", 4);
				break;
			case "Btn_Add_diamond":
                commonDataManager.OpenFunctionUI("Recharge_UI", 1);
				break;
			case "Btn_Add_soul":
				commonDataManager.OpenFunctionUI("PlayerChooseListUI", 4);
				break;
		}
	}
	                                                                                                       
	/// <summary>
	/// The buy button is a child of the slot, so the slot's BlackMarketItem is read from the
	/// button's parent.
	/// </summary>
	public override void ButtonClick (string btnName, GameObject gameobjcet) {
		base.ButtonClick (btnName, gameobjcet);
		switch (btnName) {
			case "Btn_Buy":
				MysteriousShopInfo info = gameobjcet.transform.parent.GetComponent<BlackMarketItem>().info;
				if(CheckBuyCondition(info)) {
					commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty, 1.0f, 100);
					marketManager.RequestExchangeGoods(gameobjcet.transform.parent.GetComponent<BlackMarketItem>().position);
				}
				break;
		}
	}
	
	/// <summary>
	/// Tag 11 matches every insufficient-diamond prompt this class shows. Only the confirm result
	/// opens the recharge screen.
	/// </summary>
	public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag) {
		switch (msgTag) {
			case 11:   //钻石不足跳转到充值界面
				switch (resultTag) {
					case PROMPTBOXTAG.DETERMINE:
						commonDataManager.OpenFunctionUI("Recharge_UI", 1);
                        break;
					default: 
		               	break;
				}
		        break;
		        
			default:
		        break;
		}
	}
	//create market items
	void CreateMarketItems() {
		itemsParent.gameObject.SetActive(true);
		
		MysteriousShopServerInfo serverInfo = marketManager.GetMysteriousShopServerInfo();
		marketItems = new Transform[serverInfo.num];		

		int visibleItemNum = 0;		
	
		//创建显示的物体图片信息			
		foreach (MysteriousGoodsServerInfo goods in serverInfo.goodsList) {
			MysteriousShopInfo info = StandardDataScript.GetInstance().GetBlackMarketInfoByGoodsId(goods.goods_id);
			//检查表格数据是不是正确的
			if (info.goods_id > 0) {
				Transform marketItem = (GameObject.Instantiate(prefab_marketItem)) as Transform;	
				marketItem.parent = itemsParent;
				marketItem.localPosition = new Vector3(visibleItemNum * 150, 0, 0);
				marketItem.localScale = Vector3.one;
				marketItem.gameObject.SetActive(true);
				marketItems[goods.position - 1] = marketItem;
				marketItem.GetComponent<BlackMarketItem>().position = goods.position;	
				marketItem.GetComponent<BlackMarketItem>().info = info;
				SetMarketItemInfo (marketItem,info,goods.exchange);
				visibleItemNum++;
			}
			
		}
		// Passes the full slot count; the animation walks every slot, skipping empty ones.
		StartCoroutine(UIAnimationItem(marketItems.Length));
	}
	//show info
	void SetMarketItemInfo (Transform marketItem,MysteriousShopInfo info,byte isExchanged) {
		Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(info.item_id);
		
		PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
		goodsInfo.goods_id = info.item_id;
		goodsInfo.goods_type = itemInfo.item_type;
		goodsInfo.goods_num = (int)info.item_num;
        marketItem.FindChild("ItemGoodsUI").GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsInfo, true, null, true, true);
		
		//设置物体的花费
		UISprite	secondNeedIcon = marketItem.FindChild("Sp_NeedSoul/Text_Box/Text_Box_Pic").GetComponent<UISprite>();
		UILabel		secondaryNeed = marketItem.FindChild("Sp_NeedSoul/Text_Box/Label").GetComponent<UILabel>();
		UISprite    moneyBg = marketItem.FindChild("Sp_NeedSoul/Bg").GetComponent<UISprite>();
		if(info.soul_cost != 0) {
			AssetsManager.GetInstance().SetUIAtlas(secondNeedIcon, "NAtlas", "pro_Fragment");
			secondNeedIcon.width = 39;
			secondNeedIcon.height = 39;
			secondaryNeed.text = info.soul_cost.ToString();
			AssetsManager.GetInstance().SetUIAtlas(moneyBg, "NAtlas", "pro_Win33");
		}
		else {
			AssetsManager.GetInstance().SetUIAtlas(secondNeedIcon, "NAtlas", "pro_Diamond");
			secondNeedIcon.width = 38;
			secondNeedIcon.height = 37;
			secondaryNeed.text = info.diamond_cost.ToString();
			AssetsManager.GetInstance().SetUIAtlas(moneyBg, "NAtlas", "pro_Win34");
		}

		//设置兑换按钮名称(已经兑换和未兑换)
		Transform buyButton = marketItem.FindChild("Btn_Buy");
		// A value of 1 marks the slot as already exchanged. Any other value leaves it buyable with
		// the light and shadow on.
		if(isExchanged == 1) {
			marketItem.FindChild("Sp_Light").gameObject.SetActive(false);
			marketItem.FindChild("Sp_Shadow").gameObject.SetActive(false);
			buyButton.GetComponent<BoxCollider>().enabled = false;
			AssetsManager.GetInstance().SetUIAtlas(buyButton.GetComponent<UISprite>(), "BlackMarketUIAtlas", "btn_exchange_0");
            buyButton.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + UnityHelp.GetTipsStringById(21001) + "[-]";
		}
		else {
			marketItem.FindChild("Sp_Light").gameObject.SetActive(true);
			marketItem.FindChild("Sp_Shadow").gameObject.SetActive(true);
			buyButton.GetComponent<BoxCollider>().enabled = true;
			AssetsManager.GetInstance().SetUIAtlas(buyButton.GetComponent<UISprite>(), "BlackMarketUIAtlas", "btn_exchange_1");
            buyButton.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(21002) + "[-]";
		}
	}
	
	//destory market items
	void DestroyMarketItems() {
		for(int i = 0; i < 5; i++) {
			if(marketItems != null &&  marketItems[i] != null) {
				Destroy(marketItems[i].gameObject);
			}
		}
		marketItems = null;
	}

	//update diamond and soul
	void UpdateMoneyInfo() {
		//钻石数量
		uint diamondNumber = RoleManager.getInstance().GetPlayerDiamond();
		string str_myDiamond = string.Empty;
		if(diamondNumber >= 10000000) {
            str_myDiamond = (int)(diamondNumber/10000) + UnityHelp.GetTipsStringById(1018);
		}
		else{
			str_myDiamond = diamondNumber.ToString();
		}
		//灵魂数量
		uint soulNumber = RoleManager.getInstance().getPlayerSoul();
		string str_mySoul = string.Empty;
		if(soulNumber >= 10000000) {
            str_mySoul = (int)(soulNumber/10000) + UnityHelp.GetTipsStringById(1018);
		}
		else{
			str_mySoul = soulNumber.ToString();
		}

		// Animates only on a real change from a non-zero previous value, then stores the new value
		// for the next comparison.
		if (lastDiamond != 0 && lastDiamond != diamondNumber) {
			UnityHelp.PlayValueChangeAnimation(lb_myDiamond);
		}
		lb_myDiamond.text = str_myDiamond;
		lastDiamond = diamondNumber;

		if (lastSoul != 0 && lastSoul != soulNumber) {
			UnityHelp.PlayValueChangeAnimation(lb_mySoul);
		}
		lb_mySoul.text = str_mySoul;
        lastSoul = soulNumber;
	}
	
	//update refresh need diamond
	void UpdateRefreshNeedDiamond() {
		diamondCostBg    = tr_BoxRefresh.FindChild("Btn_Refresh/Pro_Pay").GetComponent<UISprite>();
		diamondCoseIcon  = tr_BoxRefresh.FindChild("Btn_Refresh/Pro_Pay/Sprite").GetComponent<UISprite>();
		diamondCostLabel = tr_BoxRefresh.FindChild("Btn_Refresh/Pro_Pay/Label").GetComponent<UILabel>();
		//vip取消消耗钻石
		int num = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10096);
		if( num > 0) {
            diamondCostLabel.text = UnityHelp.GetTipsStringById(1015)+":"+UnityHelp.COLORString_Green+num+"[-]";
			diamondCostLabel.transform.localPosition = new Vector3(21, 0, 0);
			AssetsManager.GetInstance().SetUIAtlas(diamondCoseIcon, "NAtlas", "icon_vipCard");
			diamondCoseIcon.width = 40;
			diamondCoseIcon.height = 38;
			diamondCoseIcon.transform.localScale = Vector3.one;
			diamondCoseIcon.transform.localPosition = new Vector3(-48.18f,1.84f,0.0f);
			diamondCostBg.width = 157;
			// Read by ButtonClick, where false leaves the refresh cost at 0.
			BlackMarketManager.GetInstance().bRequestRefreshServerShopInfoByDiamond = false;
		}
		else {
			MysteriousShopServerInfo	serverInfo = marketManager.GetMysteriousShopServerInfo();
			//每天刷新次数上限
			refreshLimit = serverInfo.refresh_limit;
			//已经刷新次数
			refreshTimes = serverInfo.refresh_times;
			int count = StandardDataScript.GetInstance().GetOverallTimeInfoList().Count;
			//达到许刷新次数，置灰
			if(refreshTimes >= count || refreshTimes >= refreshLimit) {
				diamondCostBg.gameObject.SetActive(false);
				tr_BoxRefresh.FindChild("Btn_Refresh").GetComponent<UISprite>().color = UnityHelp.COLOR_GRAY;
			}
			else {
				diamondCostBg.gameObject.SetActive(true);
				tr_BoxRefresh.FindChild("Btn_Refresh").GetComponent<UISprite>().color = UnityHelp.COLOR_WHITE;
				Overall_time_info overallInfo = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(refreshTimes + 1);
	            diamondCostLabel.text = overallInfo.cost_diamond_refresh.ToString();
			}
			BlackMarketManager.GetInstance().bRequestRefreshServerShopInfoByDiamond = true;
			diamondCostLabel.transform.localPosition = new Vector3(15.6f, 0, 0);
			AssetsManager.GetInstance().SetUIAtlas(diamondCoseIcon, "NAtlas", "icon_diamond", true);
			diamondCoseIcon.width = 40;
			diamondCoseIcon.height = 40;
			diamondCoseIcon.transform.localScale = Vector3.one * 0.7f;
			diamondCoseIcon.transform.localPosition = new Vector3(-20.73f,1.84f,0.0f);
			diamondCostBg.width = 85;
		}
	}
	//设置下次刷新时间
	void SetNextRefreshTime()
	{
		int currentTime = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);	
		DateTime dt = new DateTime(1970, 1, 1);
		dt = dt.AddSeconds(currentTime);
		//获取时分秒
		int curHour = dt.Hour;
		int curMinute = dt.Minute;
		int curSecond = dt.Second;
		int secondsPass = curHour * 60 * 60 + curMinute * 60 + curSecond;
		if(curHour < 9) {
			restUpdateTime = 9 * 60 * 60 - secondsPass;
			lb_time.text = "[00cc00]09:00:00";
		}
		else if(curHour >= 9 && curHour < 12) {
			restUpdateTime = 12 * 60 * 60 - secondsPass;
			lb_time.text = "[00cc00]12:00:00";
		}
		else if(curHour >= 12 && curHour < 18) {
			restUpdateTime = 18 * 60 * 60 - secondsPass;
			lb_time.text = "[00cc00]18:00:00";
		}
		else if(curHour >= 18 && curHour < 21) {
			restUpdateTime = 21 * 60 * 60 - secondsPass;
			lb_time.text = "[00cc00]21:00:00";
		}
		else if(curHour >= 21) {
			restUpdateTime = 24 * 60 * 60 - secondsPass;
			lb_time.text = "[00cc00]24:00:00";
		}
		// Starts the one-second tick immediately. The tick stops itself when it sends a new
		// request, and the reply calls this method again.
		InvokeRepeating("UpdateNextRefreshTime", 0f, 1f);
	}
	
	//更新下次刷新时间
	void UpdateNextRefreshTime() {
		if(restUpdateTime > 0) {
			restUpdateTime--;
		}
		else {
			if((ulong)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup)!= marketManager.GetMysteriousShopServerInfo().last_refresh_time) {
				CancelInvoke("UpdateNextRefreshTime");
				commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty, 1.0f, 100);
				marketManager.RequestMysteriousInfo();   //向服务器请求转转商店物品信息
			}
		}
	}

	//检测是否可以购买
	bool CheckBuyCondition(MysteriousShopInfo info) {
		if(info.diamond_cost > 0 && RoleManager.getInstance().GetPlayerDiamond() < info.diamond_cost) {
            UnityHelp.ShowPromptBoxByErrorID(this,11,11,null,null,PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1,-1,UnityHelp.GetTipsStringById(118),UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
			return false;
		}
		
		if(info.soul_cost > 0 && RoleManager.getInstance().getPlayerSoul() < info.soul_cost) {
            UnityHelp.ShowNoteUIByErrorID(this, 84, null, null, 2.0f);
			return false;
		}
		
		return true;
	}


	/// <summary>
	/// Hides the animated parts and moves them to their tween start points, so the intro plays from
	/// a known state each time.
	/// </summary>
	IEnumerator UIAnimation() {
		//按钮行
		tr_BoxRefresh.gameObject.SetActive(true);
		tr_BoxRefresh.localPosition = new Vector3(-199, -270, 0);

		tr_MoneyInfo.gameObject.SetActive(false);
		tr_SpgroundBg.gameObject.SetActive(false);
		tr_Spcelling.gameObject.SetActive(false);
		tr_Spstage.gameObject.SetActive(false);
		itemsParent.gameObject.SetActive(false);

		tr_SpgroundBg.GetComponent<UISprite>().alpha = 1.0f;
		tr_MoneyInfo.localPosition = new Vector3(152, 236, 0);
		tr_Spcelling.localPosition = new Vector3(0, 250, 0);
		tr_Spstage.localPosition = new Vector3(0, 338, 0);
		yield return StartCoroutine(UIAnimationBG());
	}

	/// <summary>
	/// The tweens are staggered by delay: background fade at 0 s, stage at 0.2 s, ceiling and money
	/// panel at 0.5 s. The money tween's onFinished chains into InitUI.
	/// </summary>
	IEnumerator UIAnimationBG() {
		tr_SpgroundBg.gameObject.SetActive(true);
		TweenAlpha BGtpr = tr_SpgroundBg.GetComponent<TweenAlpha>();
		BGtpr.from = 0;
		BGtpr.to = 1.0f;
		BGtpr.delay = 0;
		BGtpr.duration = 0.2f;
		BGtpr.ResetToBeginning();
		BGtpr.PlayForward();
		
		//Bg
		tr_Spstage.gameObject.SetActive(true);
		TweenPosition BGPtr = tr_Spstage.GetComponent<TweenPosition>();
		BGPtr.from = new Vector3(0f, 338, 0);
		BGPtr.to = new Vector3(0f, 48, 0);
		BGPtr.delay = 0.2f;
		BGPtr.duration = 0.2f;
		BGPtr.ResetToBeginning();
		BGPtr.PlayForward();
		//celling
		tr_Spcelling.gameObject.SetActive(true);
		TweenPosition celPtr = tr_Spcelling.GetComponent<TweenPosition>();
		celPtr.from = new Vector3(0f, 250, 0);
		celPtr.to = new Vector3(0, 185, 0);
		celPtr.delay = 0.5f;
		celPtr.duration = 0.2f;
		celPtr.ResetToBeginning();
		celPtr.PlayForward();

		tr_MoneyInfo.gameObject.SetActive(true);
		TweenPosition moneyPtr = tr_MoneyInfo.GetComponent<TweenPosition>();
		EventDelegate.Add(moneyPtr.onFinished, OnFinishedBG);
		moneyPtr.from = new Vector3(152, 236, 0);
		moneyPtr.to = new Vector3( 152, 191, 0);
		moneyPtr.delay = 0.5f;
		moneyPtr.duration = 0.1f;
		moneyPtr.ResetToBeginning();
		moneyPtr.PlayForward();
        
		// Yields one frame and does not wait for the tweens to finish.
		yield return null;
	}

	void OnFinishedBG() {
		InitUI();
	}

	/// <summary>
	/// The index advances only for slots whose Sp_Light is active, meaning slots not yet exchanged.
	/// These fade in 0.15 s apart, with each light 0.2 s later. Exchanged slots appear without a
	/// fade.
	/// </summary>
	IEnumerator UIAnimationItem(int goodsItemNum) {
		int index = 0;
		
		for (int i = 0; i < goodsItemNum; i++) {
			if (marketItems[i] == null) {
				continue;
			}
			marketItems[i].gameObject.SetActive(true);
			Transform tf = marketItems[i].transform.Find("Sp_Light");
			if(tf.gameObject.activeSelf)
			{
				//BG
				TweenAlpha itemPtr = marketItems[i].GetComponent<TweenAlpha>();
				itemPtr.from = 0;
				itemPtr.to = 1;
				itemPtr.duration = 0.1f;
				itemPtr.delay = index * 0.15f;
				itemPtr.ResetToBeginning();
				itemPtr.PlayForward();
				//Light
				TweenAlpha itemPtr1 = tf.GetComponent<TweenAlpha>();
				itemPtr1.from = 0;
				itemPtr1.to = 1;
				itemPtr1.duration = 0.1f;
				itemPtr1.delay = index * 0.15f + 0.2f;
				itemPtr1.ResetToBeginning();
				itemPtr1.PlayForward();
				index++;
			}
		}
		yield return StartCoroutine(UIAnimationButtonMove());
	}

	/// <summary>
	/// Slides the refresh button row up from y -270 to -156 after the slots start their fade.
	/// </summary>
	IEnumerator UIAnimationButtonMove() {
		tr_BoxRefresh.gameObject.SetActive(true);
		TweenPosition boxPtr = tr_BoxRefresh.GetComponent<TweenPosition>();
		boxPtr.from = new Vector3(-199, -270, 0);
		boxPtr.to = new Vector3(-199, -156, 0);
		boxPtr.delay = 0.1f;
		boxPtr.duration = 0.1f;
		boxPtr.ResetToBeginning();
		boxPtr.PlayForward();
		yield return null;
	}
}
