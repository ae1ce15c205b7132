/*
 * Runs a two-view activity panel: a temple view while the shop is closed, and a shop view of
 * exchangeable goods while it is open or permanently unlocked. InitActivityData loads the item
 * prefab and asks TempleManager for the shop state. Update then polls TempleManager's flags every
 * frame through RcvMsg, picks the view from is_forever and close_time, and rebuilds the goods,
 * money labels and refresh cost. Button handlers check VIP level, diamonds and soul locally before
 * sending requests, and the results come back through the same flags. Both views play chained NGUI
 * and iTween animations whose start positions are reset before each run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// The Temple and Shop children of this object are the two view roots, and after each state message
/// only one of them is left active.
/// </summary>
public class DailyActivity07 : UIRootControl {
	#region objects and variables
	private int restUpdateTime = 86400;//每天通知一次，通知间隔秒数
    private TempleManager templeManagerIns;
    private DataManager _dataManager;
    private List<string> SisterDialogueList;
    private GameObject itemobj;
    private Transform lb_title;
    private Transform spNpc;
    private Transform bgSprite;
    private Transform WealViewBg;
    private Transform scrollView;
    private Transform btOpen;
    /// <summary>
    /// Counts the reward icons AddItem has placed in the temple scroll view; ShowWeal also reads it
    /// as a flag that the list is already built.
    /// </summary>
    private int index = 0;
    private bool openWindowRequestedInfo;
	private Transform prefab_marketItem;
	/// <summary>
	/// Indexed by server slot position minus one, so slot 1 is element 0; slots whose goods are not
	/// found in the table stay null.
	/// </summary>
	private Transform[] marketItems;
	private Transform itemsParent;
	private uint refreshLimit = 0;
	private uint refreshTimes = 0;
	private UILabel lb_myDiamond;
	/// <summary>
	/// Last shown balance. Zero means nothing has been shown yet, so UpdateMoneyInfo does not
	/// animate the label.
	/// </summary>
	private uint lastDiamond = 0;
	private UILabel lb_mySoul;
	private uint lastSoul = 0;
	private UILabel diamondCostLabel;
	private Transform   tr_MoneyInfo;
	private Transform	tr_SpgroundBg;
	private Transform	tr_Spcelling;
	private Transform	tr_Spstage;
	private Transform	tr_BtnGroup;
	private Transform	tr_Arrow_Up;
	private Transform	tr_Arrow_Down;
	private UILabel     lb_timeInfo;
	private Transform   npcDialogueLabel;
	#endregion

	#region init
	/// <summary>
	/// templeManagerIns must be set before the two Init calls, because both read advancedShopInfo
	/// for the VIP icon and the open cost.
	/// </summary>
	void Awake(){
		templeManagerIns = TempleManager.GetInstance();
		_dataManager = GameObject.Find ("_SceneManager").GetComponent<DataManager>();
		InitTempleUI();//供奉界面
		InitShopUI();//商城界面
	}

	private void InitTempleUI(){
		SisterDialogueList = new List<string>();
  		spNpc = gameObject.transform.Find("Temple/View/Sp_NPC");
  		bgSprite = gameObject.transform.Find("Temple/Sp_Bg");
  		btOpen = gameObject.transform.Find("Temple/View/Btn_Open");
  		WealViewBg = gameObject.transform.Find("Temple/View/WealView");
  		scrollView = WealViewBg.Find("ScrollView");
  		// Arrow visibility is updated from OnMomentumMove while the temple reward list is dragged.
  		scrollView.GetComponent<UIScrollView>().onMomentumMove = OnMomentumMove;
		tr_Arrow_Up = gameObject.transform.FindChild("Temple/View/WealView/Sp_Arrow_Up");
		tr_Arrow_Up.gameObject.SetActive(false);
		tr_Arrow_Down = gameObject.transform.FindChild("Temple/View/WealView/Sp_Arrow_Down");
		tr_Arrow_Down.gameObject.SetActive(false);

		npcDialogueLabel = spNpc.FindChild("Sp_DialogueBox/Lb_Dialogue");
		npcDialogueLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2066);
		WealViewBg.Find("Sp_title/lb_title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2148);
		btOpen.FindChild("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2065);
		UISprite iconSprite = gameObject.transform.FindChild("Temple/View/Btn_Open/Prerequisite/Sp_Vip").GetComponent<UISprite>();
		UILabel costLabel = gameObject.transform.FindChild("Temple/View/Btn_Open/Prerequisite/Lb_Cost").GetComponent<UILabel>();
		iconSprite.atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas");
		// The VIP sprite name is built from the requirement, so a requirement_value of 3 gives
		// "vip3".
		iconSprite.spriteName = "vip"+templeManagerIns.advancedShopInfo.requirement_value;
		costLabel.text = templeManagerIns.advancedShopInfo.diamond_cost.ToString();

 		// These three tips feed SetRandomDialogue; the first is also the initial dialogue text set
 		// above.
 		SisterDialogueList.Add(UnityHelp.GetTipsStringById(2066));
		SisterDialogueList.Add(UnityHelp.GetTipsStringById(2067));
		SisterDialogueList.Add(UnityHelp.GetTipsStringById(2068));
	}

	private void InitShopUI(){
		NetWorkManager.GetInstance().canReupdateFunctionUI = false;
		itemsParent = gameObject.transform.FindChild("Shop/ItemsBox");
		tr_MoneyInfo = transform.Find("Shop/MoneyInfo");
		tr_BtnGroup = transform.Find("Shop/BtnGroup");
		tr_SpgroundBg = transform.Find("Shop/Sp_stageBg");
		tr_Spcelling = transform.Find("Shop/Sp_stageBg/Sp_celling");
		tr_Spstage = transform.Find("Shop/Sp_stageBg/Sp_stage");
		prefab_marketItem = 			gameObject.transform.FindChild("Shop/BlackMarketItem");
		lb_myDiamond = 					gameObject.transform.FindChild("Shop/MoneyInfo/PayUI_diamond/Text_Box/Label").GetComponent<UILabel>();
		lb_mySoul = 					gameObject.transform.FindChild("Shop/MoneyInfo/PayUI_soul/Text_Box/Label").GetComponent<UILabel>();
		diamondCostLabel = 				tr_BtnGroup.FindChild("Btn_Refresh/Pro_Pay/Label").GetComponent<UILabel>();
		lb_timeInfo = 					gameObject.transform.FindChild("Shop/Sp_stageBg/Sp_celling/Lb_TimeInfo").GetComponent<UILabel>();

		gameObject.transform.FindChild("Shop/BtnGroup/Btn_Open/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2065);
		gameObject.transform.FindChild("Shop/BtnGroup/Btn_Refresh/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11004);
		UISprite iconSprite = gameObject.transform.FindChild("Shop/BtnGroup/Btn_Open/Prerequisite/Sp_Vip").GetComponent<UISprite>();
		UILabel costLabel = gameObject.transform.FindChild("Shop/BtnGroup/Btn_Open/Prerequisite/Lb_Cost").GetComponent<UILabel>();
		iconSprite.atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas");
		iconSprite.spriteName = "vip"+templeManagerIns.advancedShopInfo.requirement_value;
		costLabel.text = templeManagerIns.advancedShopInfo.diamond_cost.ToString();
	}
	#endregion

	#region msg
	/// <summary>
	/// Server replies are not handled in callbacks; they are polled here once per frame.
	/// </summary>
	void Update () {
		RcvMsg();
    }

	private void RcvMsg(){
		// Each flag is cleared before it is handled, so every raised flag is acted on once.
		if(templeManagerIns.isReceivedMsg){
			templeManagerIns.isReceivedMsg = false;
			_dataManager.CloseBlocklayer();
		}
		if(templeManagerIns.isGetTempleInfo){
			templeManagerIns.isGetTempleInfo = false;
			// Permanent shop: the open button is hidden and the refresh button is moved, since
			// there is nothing left to unlock.
			if(templeManagerIns.shopServerInfo.is_forever){
				gameObject.transform.FindChild("Temple").gameObject.SetActive(false);
				gameObject.transform.FindChild("Shop").gameObject.SetActive(true);
				gameObject.transform.FindChild("Shop/BtnGroup/Btn_Open").gameObject.SetActive(false);
				gameObject.transform.FindChild("Shop/BtnGroup/Btn_Refresh").localPosition = new Vector3(200.0f,0.0f,0.0f);
				//子物体动画设定
				StartCoroutine(UIAnimation());
				// UIAnimation runs up to its first yield inside StartCoroutine and hides
				// itemsParent, and CreateShopItems then shows it again; swapping these calls would
				// leave the goods hidden.
				DestroyMarketItems();
				CreateShopItems();
				UpdateMoneyInfo();
				// Stops any countdown started by an earlier timed-open state, since a permanent
				// shop has no close time.
				CancelInvoke ("UpdateCloseTime");
				// The cost shown is for the next refresh. For example, with refresh_times 2 the
				// entry for 3 is read, and a cost_diamond_refresh of 20 with a multiple of 2 shows
				// 40.
				Overall_time_info otinfo = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes (templeManagerIns.shopServerInfo.refresh_times + 1);
				uint temp = templeManagerIns.advancedShopInfo.refresh_multiple;
				diamondCostLabel.text = ( otinfo.cost_diamond_refresh * temp ).ToString();
				//初始化
				templeManagerIns.exchangePosList.Clear();
				// A permanent shop shows only the first line of the label, without the countdown
				// line UpdateCloseTime adds.
				lb_timeInfo.text = UnityHelp.GetTipsStringById(21000) + "[00cc00] " + UnityHelp.GetTipsStringById(2147) + "00:00:00[-]";
			}else if((ulong)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup) < templeManagerIns.shopServerInfo.close_time){
				gameObject.transform.FindChild("Temple").gameObject.SetActive(false);
				gameObject.transform.FindChild("Shop").gameObject.SetActive(true);
				StartCoroutine(UIAnimation());
				DestroyMarketItems();
				CreateShopItems();
				UpdateMoneyInfo();
				Overall_time_info otinfo = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes (templeManagerIns.shopServerInfo.refresh_times + 1);
				uint temp =	StandardDataScript.GetInstance().GetAdvancedShopInfoByShopId(1).refresh_multiple;
				diamondCostLabel.text = ( otinfo.cost_diamond_refresh * temp ).ToString();
				//初始化
				templeManagerIns.exchangePosList.Clear();
				// A zero delay fills the countdown line immediately, and the label is then
				// refreshed every second.
				InvokeRepeating("UpdateCloseTime",0.0f,1.0f);
			}else{//关闭状态
				// Closed state: the temple view with its unlock button is shown instead.
				gameObject.transform.FindChild("Shop").gameObject.SetActive(false);
				gameObject.transform.FindChild("Temple").gameObject.SetActive(true);
				StartCoroutine(UIFadeInAnimation());
			}
		}
		if(templeManagerIns.isReceivedOpenRes){
			templeManagerIns.isReceivedOpenRes = false;
			// A reply to the open request only triggers a new info request, so the view switch
			// happens later in the isGetTempleInfo branch.
			templeManagerIns.RequestTempleInfo();
		}
		if(templeManagerIns.isExchanged){
			templeManagerIns.isExchanged = false;
			_dataManager.CloseBlocklayer();
			if(templeManagerIns.errorNum == 0){
				// Each position is one-based like marketItems' slots, so pos-1 picks the matching
				// item.
				foreach(int pos in templeManagerIns.exchangePosList){
					Transform obj = marketItems[pos-1];
					MysteriousShopInfo info = obj.GetComponent<BlackMarketItem>().info;
					// Passing 1 redraws the item as already exchanged, which greys it and disables
					// its buy button.
					SetMarketItemInfo( obj, info, 1 );
					UpdateMoneyInfo();
					Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID( info.item_id );
					// item_quality is one-based here, so quality 1 picks the first colour in
					// QualityColorArray.
					UnityHelp.ShowNoteUIByErrorID(this, 21003, new string[]{UnityHelp.QualityColorArray[itemInfo.item_quality-1]+ PublicFunction.GetInstance().RemoveZero(itemInfo.item_name) + "[-]"}
						, null, 2.0f , true , false);
					// The purchase is reported to TalkingData only for diamond-priced goods;
					// soul-priced exchanges are not reported.
					if(info.diamond_cost != 0){
						GameObject.Find ("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase( TalkingDataPlug.Consume.Temple_.ToString()+ info.item_id, info.item_num, info.diamond_cost );
					}
				}
				templeManagerIns.exchangePosList.Clear();
			}else if(templeManagerIns.errorNum == 11){
				UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1, -1
				 , UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
			}else{
				// Any other non-zero error is shown as a timed note keyed by the error number.
				UnityHelp.ShowNoteUIByErrorID(this, (short)templeManagerIns.errorNum, null, null, 2.0f , true , false);
			}
		}
	}

	private void UpdateCloseTime(){
		// Both times are narrowed to uint before they are compared and subtracted.
		uint st = (uint)templeManagerIns.shopServerInfo.close_time;
		uint now = (uint)(RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup));
        if(now<st){
			// Only reached while now is below st, so the difference cannot wrap; for example
			// close_time 1000 and now 940 format 60 seconds.
			string TimeStr = PublicFunction.GetInstance().FormatTimeString (st - now);
            lb_timeInfo.text = UnityHelp.GetTipsStringById(21000) + "[00cc00] " + UnityHelp.GetTipsStringById(2147) + "00:00:00[-]\n"+
                UnityHelp.GetTipsStringById(2064) + "[00cc00] " + TimeStr + "[-]";
		}else{
			// Once the close time passes, fresh state is requested and the repeating call stops,
			// so the next info reply can switch the view to the temple.
			templeManagerIns.RequestTempleInfo();
			CancelInvoke ("UpdateCloseTime");
		}
	}
	#endregion

	#region animation
	//初始化动画
	private IEnumerator InitAnimation(){
		// Everything is reset to the start values used by the tweens in OnBgFillComplete, so the
		// tweens begin without a visible jump.
		bgSprite.GetComponent<UISprite>().fillAmount = 0;
		spNpc.gameObject.SetActive(false);
		WealViewBg.gameObject.SetActive(false);
		btOpen.gameObject.SetActive(false);
		WealViewBg.localPosition = new Vector3(134, 450, 0);
		spNpc.localPosition = new Vector3(-258f, -507f, 0);
		showItem(false);
		yield return new WaitForSeconds(0.05f);
	}

	/// <summary>
	/// Entry point for opening the activity: both views stay hidden until the first info reply
	/// picks one.
	/// </summary>
	public IEnumerator InitActivityData(){
		gameObject.transform.FindChild("Temple").gameObject.SetActive(false);
		gameObject.transform.FindChild("Shop").gameObject.SetActive(false);
		DestroyMarketItems();
		templeManagerIns.SetOnMsgFunc();
		// The ItemGoodsUI prefab is loaded before the info request, because ShowWeal later
		// instantiates it through GetUIObject.
		yield return StartCoroutine(LoadItemGoodsUI());
		templeManagerIns.RequestTempleInfo();
	}

	//供奉界面Fade in动画
	private IEnumerator UIFadeInAnimation(){
		yield return StartCoroutine(InitAnimation());
   		// iTween calls UpdateBgFillAmount and OnBgFillComplete by their string names, so renaming
   		// either method silently breaks the fade.
   		iTween.ValueTo(bgSprite.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "onupdate", "UpdateBgFillAmount", "onupdatetarget", base.gameObject, "oncomplete", "OnBgFillComplete", "oncompleteparams", true, "oncompletetarget", base.gameObject));
	}

	private void UpdateBgFillAmount(float value){
		bgSprite.GetComponent<UISprite>().fillAmount = value;
	}

	/// <summary>
	/// Second step of the temple animation chain: the NPC slides up and the reward panel slides
	/// down together, and each tween's onFinished starts the next step.
	/// </summary>
	private void OnBgFillComplete(bool bret = true){
		//NPC动画
		spNpc.gameObject.SetActive(true);
		TweenPosition position1 = spNpc.GetComponent<TweenPosition>();
		EventDelegate.Add(position1.onFinished, OnFinishedNPC);
		position1.from = new Vector3(-258f, -507f, 0);
		position1.to = new Vector3(-258f, -39f, 0);
		position1.delay = 0.1f;
		position1.duration = 0.2f;
		position1.ResetToBeginning();
		position1.PlayForward();

		//奉仙界面动画
		WealViewBg.gameObject.SetActive(true);
		TweenPosition position2 = WealViewBg.GetComponent<TweenPosition>();
		EventDelegate.Add(position2.onFinished, OnFinishedBG);
		position2.from = new Vector3(134, 450, 0);
		position2.to = new Vector3(134, 45, 0);
		position2.delay = 0.1f;
		position2.duration = 0.2f;
		position2.ResetToBeginning();
		position2.PlayForward();
	}

	/// <summary>
	/// Third step: the unlock button rises into place after the NPC tween ends.
	/// </summary>
	private void OnFinishedNPC(){
		btOpen.gameObject.SetActive(true);
		TweenPosition position1 = btOpen.GetComponent<TweenPosition>();
		position1.from = new Vector3(205, -381, 0);
		position1.to = new Vector3(205, -160f, 0);
		position1.delay = 0.1f;
		position1.duration = 0.2f;
		position1.ResetToBeginning();
		position1.PlayForward();
	}

	private IEnumerator LoadItemGoodsUI(){
		if(!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI")){
			// The bundle is loaded only when AssetsManager does not already hold the asset, so
			// reopening the panel skips the load.
			yield return StartCoroutine(AssetsManager.LoadAssetBundle( "ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
		}
	}

	/// <summary>
	/// Final step of the temple chain: the reward icons are shown only after the panel has finished
	/// sliding in.
	/// </summary>
	private void OnFinishedBG(){
		ShowWeal();
	}

	private void ShowWeal(){
		// Later openings only re-show the icons that InitAnimation hid. If no icon was added
		// before, index is still 0 and the list is built again.
		if(index!=0){
			showItem(true);
		}else{
			index=0;
			itemobj = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
			List<MysteriousShopInfo> items = StandardDataScript.GetInstance().GetBlackMarketInfo();
			foreach(MysteriousShopInfo info in items){
				// Only table rows with shop_type 3 and goods_rarity of 6 or more are listed.
				if(info.shop_type==3 && info.goods_rarity>=6){//必出的,品质为传说
					Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(info.item_id);
					AddItem(itemInfo.item_type , info.item_id , info.item_num);
				}
			}
			// The scroll view is reset after the new children are added, so it starts at the first
			// row.
			scrollView.GetComponent<UIScrollView>().ResetPosition();
		}
		// With three icons per row, more than six children means a third row exists, so only the
		// down arrow is shown at first.
		if(scrollView.childCount>6){
			tr_Arrow_Up.gameObject.SetActive(false);
			tr_Arrow_Down.gameObject.SetActive(true);
		}
	}

	private void showItem(bool bl){
		// Toggles every child of the scroll view, which are the reward icons AddItem created.
		foreach (Transform child in scrollView) {
			child.gameObject.SetActive(bl);
		}
	}

	private void AddItem(byte item_type , uint item_id , uint item_num){
		// Items of type 0 are skipped without advancing index, so they leave no gap in the grid.
		if(item_type==0)
			return;
		Transform obj = (Instantiate(itemobj.transform) as Transform);
		obj.parent = scrollView;
		obj.localScale = Vector3.one;
		// Lays out three columns 120 apart, with rows 120 lower each: index 0 goes to (-100,0), 2
		// to (140,0) and 3 to (-100,-120).
		obj.localPosition = new Vector3(-100 + index%3*120 ,-120*(index/3) ,0);
		obj.GetComponent<BoxCollider>().size = new Vector3(80.0f , 80.0f , 1.0f);
		PromptGoodsInfoStruct info = new PromptGoodsInfoStruct();
		info.goods_type = item_type;
		info.goods_id = item_id;
		info.goods_num = (int)item_num;
		obj.gameObject.SetActive(true);
		obj.GetComponent<ItemGoodsUI>().SetGoodsInfo(info , true , null, true, true);
		obj.GetComponent<BoxCollider>().size = new Vector3(700.0f , 200.0f , 1.0f);
		// Advancing index here also marks the list as built for ShowWeal.
		index ++;
	}

	/// <summary>
	/// 设置npc随机对白
	/// </summary>
	private void SetRandomDialogue(){
		// This local index is separate from the field of the same name. Random.Range with ints
		// excludes the upper bound, so with three lines it returns 0, 1 or 2.
		int index = (int)UnityEngine.Random.Range(0, SisterDialogueList.Count);
		TypewriterEffect twEffect = npcDialogueLabel.GetComponent<TypewriterEffect>();
		if(twEffect == null){
			twEffect = npcDialogueLabel.gameObject.AddComponent<TypewriterEffect>();;
		}
		// The typewriter effect is disabled and re-enabled around the text change so the new line
		// plays from its start.
		twEffect.enabled = false;
		npcDialogueLabel.GetComponent<UILabel>().text = SisterDialogueList[index];
		twEffect.enabled = true;
	}
	#endregion

	#region other 
	public override void ButtonClick(string btnName){
		UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false);
		base.ButtonClick (btnName);
		switch(btnName){
			case "Sp_NPC":
				UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_girl_ymd", false, false);
				SetRandomDialogue();
                break;
			case "Btn_Open":
				// Checks run in order: VIP level first, then diamonds, and only if both pass is
				// the confirmation box shown.
				if(RoleManager.getInstance().GetVipLV() < templeManagerIns.advancedShopInfo.requirement_value){
					UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(36), null, 2.0f , true , false);
				}else if(RoleManager.getInstance().GetPlayerDiamond() < templeManagerIns.advancedShopInfo.diamond_cost){
					UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(11), null, 2.0f , true , false);
				}else{
					// Prompt tag 1 is what PromptBoxResponse matches to send the permanent-open
					// request.
					string msg = string.Format(UnityHelp.GetTipsStringById(2145), templeManagerIns.advancedShopInfo.diamond_cost);
					UnityHelp.ShowPromptBoxByMsg(this, 1, msg, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1, -1
				 , string.Empty, string.Empty, string.Empty, 0);
				}
				break;
			case "Btn_Refresh":
				MysteriousShopServerInfo mysInfo = templeManagerIns.shopServerInfo;
				refreshTimes = mysInfo.refresh_times;
				// Looks up the cost of the next refresh, refresh_times plus one, without the shop
				// multiple used for the label.
				Overall_time_info otinfo = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes (refreshTimes + 1);
				uint needDMD = otinfo.cost_diamond_refresh;
				// The diamond check runs before the limit check, so a player out of both sees the
				// diamond prompt.
				if(needDMD > RoleManager.getInstance().GetPlayerDiamond()){
					UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1, -1
					, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
					return;
				}
				// Refreshing is refused once the server limit is reached or the table has no entry
				// for the next count.
				if( refreshTimes >= templeManagerIns.shopServerInfo.refresh_limit
					|| refreshTimes >= StandardDataScript.GetInstance().GetOverallTimeInfoList().Count ){
					UnityHelp.ShowNoteUIByErrorID(this , 85 , null, null, 2.0f, true, false);
			    	return;
			    }
				// The block layer covers the UI until RcvMsg closes it on a reply flag.
				_dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
				templeManagerIns.RequestRefreshTemple();
				break;
			case "Btn_Add_diamond":
				_dataManager.OpenFunctionUI("Recharge_UI", 1);
				break;
			case "Btn_Add_soul":
				_dataManager.OpenFunctionUI("PlayerChooseListUI", 4);
				break;
		}
	}

	public override void ButtonClick(string btnName , GameObject gameobjcet){
		base.ButtonClick (btnName , gameobjcet);
		switch (btnName){
		case "Btn_Buy":
			// Btn_Buy is a child of the market item, so the parent holds the BlackMarketItem with
			// its goods data and slot position.
			MysteriousShopInfo info = gameobjcet.transform.parent.GetComponent<BlackMarketItem>().info;
			if(CheckBuyCondition(info)){
				_dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
				templeManagerIns.RequestExchangeGoods(gameobjcet.transform.parent.GetComponent<BlackMarketItem>().position);
			}
			break;
		}
	}

	//检测购买条件
	private bool CheckBuyCondition(MysteriousShopInfo info){
		// A cost of zero skips that currency's check, and diamonds are checked before soul.
		if(info.diamond_cost>0 && RoleManager.getInstance().GetPlayerDiamond() < info.diamond_cost){
			UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1, -1
			 , UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
			return false;
		}
		if(info.soul_cost>0 && RoleManager.getInstance().getPlayerSoul() < info.soul_cost){
			UnityHelp.ShowNoteUIByErrorID(this, 84, null, null, 2.0f, true, false);
			return false;
		}
		// Goods with both costs at zero pass and are requested.
		return true;
	}

	public override void PromptBoxResponse(short msgTag , PROMPTBOXTAG resultTag){
		// Only the unlock confirmation uses tag 1, and only the confirm result acts on it; cancel
		// does nothing.
		if(msgTag == 1){
			if(resultTag == PROMPTBOXTAG.DETERMINE){
				templeManagerIns.RequestOpenForever();
				_dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1.0f, 100);
			}
		}
	}
	#endregion

	#region shop
	private void CreateShopItems (){
		//准备
		itemsParent.gameObject.SetActive(true);
		MysteriousShopServerInfo info = templeManagerIns.shopServerInfo;
		// The array is sized by the server slot count, not by the number of goods created.
		marketItems = new Transform[ info.num];
		int index = 0;
		foreach(MysteriousGoodsServerInfo mgsInfo in info.goodsList){
			MysteriousShopInfo mysInfo = StandardDataScript.GetInstance().GetBlackMarketInfoByGoodsId (mgsInfo.goods_id);
			// Goods whose id is not found in the table, read here as goods_id 0, are not created,
			// and their slot stays null.
			if(mysInfo.goods_id > 0){
				Transform marketItem = (Instantiate(prefab_marketItem) as Transform);
				marketItem.parent = itemsParent;
				// The x offset counts created items only, so items sit 150 apart in goodsList
				// order, while the array slot follows the server position.
				marketItem.localPosition = new Vector3(150*index, 0.0f,0.0f);
				marketItem.localScale = Vector3.one;
				marketItem.gameObject.SetActive(true);
				// Positions are one-based; a position of 0 or above num would fall outside the
				// array.
				marketItems[mgsInfo.position-1] =  marketItem;
				marketItem.GetComponent<BlackMarketItem>().position = mgsInfo.position;
				marketItem.GetComponent<BlackMarketItem>().info = mysInfo;
				SetMarketItemInfo(marketItem, mysInfo, mgsInfo.exchange);
				index ++;
			}
		}
		// Receives the full slot count and walks every slot of marketItems, skipping empty ones.
		UIAnimationItem(marketItems.Length);
	}
		
	private void SetMarketItemInfo(Transform marketItem,MysteriousShopInfo info, byte isExchanged){
		//获取道具信息
		Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID( info.item_id );
		//显示物品信息
		PromptGoodsInfoStruct data = new PromptGoodsInfoStruct();
		data.goods_id = info.item_id;
		data.goods_type = itemInfo.item_type;
		data.goods_num = (int)info.item_num;
		marketItem.FindChild("ItemGoodsUI").GetComponent<ItemGoodsUI>().SetGoodsInfo(data, true, null, true, true);
		UISprite icon = marketItem.FindChild("Sp_NeedSoul/Text_Box/Text_Box_Pic").GetComponent<UISprite>();
		UILabel cost = marketItem.FindChild("Sp_NeedSoul/Text_Box/Label").GetComponent<UILabel>();
		UISprite pic = marketItem.FindChild("Sp_NeedSoul/Bg").GetComponent<UISprite>();
		// A non-zero soul cost selects the soul icon and price; anything else shows the diamond
		// price, even when it is zero.
		if(info.soul_cost!=0){
			AssetsManager.GetInstance().SetUIAtlas(icon ,"NAtlas", "pro_Fragment", false);
			icon.width = 39;
			icon.height = 39;
			cost.text = info.soul_cost.ToString();
			AssetsManager.GetInstance().SetUIAtlas(pic, "NAtlas", "pro_Win33", false);
		}else{
			AssetsManager.GetInstance().SetUIAtlas(icon ,"NAtlas", "pro_Diamond", false);
			icon.width = 38;
			icon.height = 37;
			cost.text = info.diamond_cost.ToString();
			AssetsManager.GetInstance().SetUIAtlas(pic, "NAtlas", "pro_Win34", false);
		}
		///更改兑换按钮状态
		Transform buyButton = marketItem.FindChild("Btn_Buy");
		// Only the value 1 counts as exchanged. Any other value leaves the item lit and its buy
		// button clickable.
		if(isExchanged==1){
			marketItem.FindChild("Sp_Light").gameObject.SetActive(false);
			marketItem.FindChild("Sp_Shadow").gameObject.SetActive(false);
			buyButton.GetComponent<BoxCollider>().enabled = false;
			AssetsManager.GetInstance().SetUIAtlas(buyButton.GetComponent<UISprite>(), "BlackMarketUIAtlas", "btn_exchange_0", false);
			buyButton.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE+ UnityHelp.GetTipsStringById(21001) + "[-]";
		}else{
			marketItem.FindChild("Sp_Light").gameObject.SetActive(true);
			marketItem.FindChild("Sp_Shadow").gameObject.SetActive(true);
			buyButton.GetComponent<BoxCollider>().enabled = true;
			AssetsManager.GetInstance().SetUIAtlas(buyButton.GetComponent<UISprite>(), "BlackMarketUIAtlas", "btn_exchange_1", false);
			buyButton.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK+ UnityHelp.GetTipsStringById(21002) + "[-]";
		}
	}

	private void DestroyMarketItems(){
		// Works when marketItems is null and skips empty slots.
		for(int i = 0; marketItems != null && i < marketItems.Length; i++){
			if(marketItems[i] != null){
				Destroy(marketItems[i].gameObject);
			}
		}
		// Cleared so that CreateShopItems always fills a freshly sized array.
		marketItems = null;
	}

	private void UpdateMoneyInfo(){
		uint player_diamond = RoleManager.getInstance().GetPlayerDiamond();
		string diamond_str = string.Empty;
		// Balances of ten million or more are shown divided by 10000 with a suffix, so 12,345,678
		// becomes 1234 followed by the suffix text.
		if(player_diamond >= 10000000){
			diamond_str = ((int)(player_diamond/10000)).ToString() + UnityHelp.GetTipsStringById(1018);
		}else{
			diamond_str = player_diamond.ToString();
		}
		uint player_soul = RoleManager.getInstance().getPlayerSoul();
		string soul_str = string.Empty;
		if(player_soul >= 10000000){
			soul_str = ((int)(player_soul/10000)).ToString() + UnityHelp.GetTipsStringById(1018);
		}else{
			soul_str = player_soul.ToString();
		}
		//发现数据和上一次不一样时，显示动画
		if(lastDiamond!=0 && lastDiamond!=player_diamond){
			UnityHelp.PlayValueChangeAnimation(lb_myDiamond);
		}
		lb_myDiamond.text = diamond_str;
		lastDiamond = player_diamond;
		//发现数据和上一次不一样时，显示动画
		if(lastSoul!=0 && lastSoul!=player_soul){
			UnityHelp.PlayValueChangeAnimation(lb_mySoul);
		}
		lb_mySoul.text = soul_str;
		lastSoul = player_soul;
	}

	/// <summary>
	/// UI动画
	/// </summary>
	private IEnumerator UIAnimation(){
		//初始化
		tr_BtnGroup.gameObject.SetActive(true);
		// These start positions match the from values of the tweens that follow, so each element
		// slides from where it was placed.
		tr_BtnGroup.localPosition = new Vector3(-199f, -270f, 0.0f);
		tr_MoneyInfo.gameObject.SetActive(false);
		tr_SpgroundBg.gameObject.SetActive(false);
		tr_Spcelling.gameObject.SetActive(false);
		tr_Spstage.gameObject.SetActive(false);
		itemsParent.gameObject.SetActive(false);
		tr_SpgroundBg.GetComponent<UISprite>().alpha =1f;
		tr_MoneyInfo.localPosition = new Vector3(152, 236, 0);
		tr_Spcelling.localPosition = new Vector3(0, 250, 0);
		tr_Spstage.localPosition = new Vector3(0, 338, 0);
		yield return StartCoroutine(UIAnimationBG());
	}

	/// <summary>
	/// Staggers the shop intro: background fade from 0 to 0.2s, stage drop from 0.2 to 0.4s,
	/// ceiling from 0.5 to 0.7s and money panel from 0.5 to 0.6s.
	/// </summary>
	private IEnumerator UIAnimationBG(){
		//商城界面渐入动画
		tr_SpgroundBg.gameObject.SetActive(true);
		TweenAlpha tpr = tr_SpgroundBg.GetComponent<TweenAlpha>();
		tpr.from = 0f;
		tpr.to = 1f;
		tpr.delay = 0f;
		tpr.duration = 0.2f;
		tpr.ResetToBeginning();
		tpr.PlayForward();
		tr_Spstage.gameObject.SetActive(true);
		TweenPosition BGPtr = tr_Spstage.GetComponent<TweenPosition>();
		BGPtr.from = new Vector3(0, 338, 0);
		BGPtr.to = new Vector3(0, 48, 0);
		BGPtr.delay = 0.2f;
		BGPtr.duration = 0.2f;
		BGPtr.ResetToBeginning();
		BGPtr.PlayForward();
		tr_Spcelling.gameObject.SetActive(true);
		TweenPosition celPtr = tr_Spcelling.GetComponent<TweenPosition>();
		celPtr.from = new Vector3(0, 250, 0);
		celPtr.to = new Vector3(0, 185, 0);
		celPtr.delay = 0.5f;
		celPtr.duration = 0.2f;
		celPtr.ResetToBeginning();
		celPtr.PlayForward();

		tr_MoneyInfo.gameObject.SetActive(true);
		TweenPosition	moneyPtr = tr_MoneyInfo.GetComponent<TweenPosition>();
		// The money tween's onFinished is wired to OnFinishedShopBG, whose body is empty.
		EventDelegate.Add(moneyPtr.onFinished, OnFinishedShopBG);
		moneyPtr.from = new Vector3(152, 236, 0);
		moneyPtr.to = new Vector3(152, 191, 0);
		moneyPtr.delay = 0.5f;
		moneyPtr.duration = 0.1f;
		moneyPtr.ResetToBeginning();
		moneyPtr.PlayForward();
		yield return null;
	}

	private void OnFinishedShopBG(){
	}

	private void UIAnimationItem(int goodsItemNum){
		int j = 0;
		for(int i = 0; i < goodsItemNum; i++ ){
			// Null slots come from goods that were not created, and they are skipped.
			if(marketItems[i] == null){
				continue;
			}
			marketItems[i].gameObject.SetActive(true);
			Transform spLight = marketItems[i].Find("Sp_Light");
			// Only items whose Sp_Light is active fade in, so items already exchanged appear at
			// once without a tween.
			if(spLight.gameObject.activeSelf){
				TweenAlpha tpr = marketItems[i].GetComponent<TweenAlpha>();
				tpr.from = 0f;
				tpr.to = 1f;
				tpr.duration = 0.1f;
				// j counts animated items only. The third lit item (j 2) fades in at 0.3s and its
				// light at 0.5s.
				tpr.delay = (j)*0.15f;
				tpr.ResetToBeginning();
				tpr.PlayForward();
				TweenAlpha tprLight = spLight.GetComponent<TweenAlpha>();
				tprLight.from = 0f;
				tprLight.to = 1f;
				tprLight.duration = 0.1f;
				tprLight.delay = (j)*0.15f + 0.2f;
				tprLight.ResetToBeginning();
				tprLight.PlayForward();
				j++;
			}
		}
		// The buttons pop in after the item fades are scheduled, with a delay of their own.
		UIAnimationButtonMove();
	}

	void UIAnimationButtonMove(){
		//按钮组件弹出
		tr_BtnGroup.gameObject.SetActive(true);
		TweenPosition bPtr = tr_BtnGroup.GetComponent<TweenPosition>();
		bPtr.from = new Vector3(-199f, -270f, 0);
		bPtr.to = new Vector3(-199f, -156f, 0.0f);
		// A 0.8s delay lets the buttons arrive after the stage, the ceiling and the first items.
		bPtr.delay = 0.8f;
		bPtr.duration = 0.1f;
		bPtr.ResetToBeginning();
		bPtr.PlayForward();
	}

	void OnMomentumMove(){
		if(scrollView.GetComponent<UIScrollView>().constrainOffset.y < 0){//已到顶部
			tr_Arrow_Down.gameObject.SetActive( false );
			tr_Arrow_Up.gameObject.SetActive( true );
		}else if(scrollView.GetComponent<UIScrollView>().constrainOffset.y > 0){//已到底部
			tr_Arrow_Up.gameObject.SetActive( false );
			tr_Arrow_Down.gameObject.SetActive( true );
		}else if(scrollView.childCount>6){//中间
			tr_Arrow_Down.gameObject.SetActive( true );
			tr_Arrow_Up.gameObject.SetActive( true );
		}
	}
	#endregion
}
