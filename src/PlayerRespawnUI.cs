/*
 * Drives the player respawn screen: it shows the currently selected player's card, the items that
 * respawning would return and the diamond cost, and sends the respawn request when the respawn
 * button is pressed. Show reads the optional player id, looks up every control once in InitUI,
 * fills the center box and currency bar, and then starts the entry tweens. Button presses reach
 * ButtonClick, which either opens other screens or asks PlayerRespawnDataManager to respawn the
 * player. Update polls that manager's reply flag and RoleManager's refresh flag each frame, so
 * results arrive asynchronously and the screen is rebuilt after the success effect ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 球员归队界面
/// </summary>
public class PlayerRespawnUI : UIRootControl {
	/// <summary>
	/// The data manager.
	/// </summary>
	private DataManager _dataManager;
	/// <summary>
	/// The respawn data manager.
	/// </summary>
	private PlayerRespawnDataManager respawnDataManager;
	
	private Transform windowsBg;
	private Transform CenterInfoBox;
	private Transform Btn_PlayerUp;
	private Transform Btn_PlayerStrength;
	private Transform Btn_StarPlayer;
	private Transform Btn_PlayerRespawn;
	private Transform Btn_Respawn;
	private Transform Btn_Change;
	
	//查看货币信息
	private GameObject GO_GoldCoin;
	/// <summary>
	/// Each last*Value field keeps the number last written to its currency label; zero means
	/// nothing is shown yet, so the first update never plays the change animation.
	/// </summary>
	private uint lastGoldCoinValue;
	private GameObject GO_Diamond;
	private uint lastDiamondValue;
	private GameObject GO_AccelerateCard;//加速卡
	private uint lastAccelerateCardValue;
	private GameObject GO_Book;//情报
	private uint lastBookValue;
	
	private bool bAddTweenAnimation = false;
	
	//选中的球员
	private ulong curSelectPlayerId = 0;
	/// <summary>
	/// Looked up from curSelectPlayerId in InitCenterBoxInfo and reused by ShowPlayerRespawnInfo,
	/// CreatePlayerHeadCard and RespawnSuccessAnimation, so it must be set before any of them runs.
	/// </summary>
	private PlayerInfo curSelectPlayerInfo;
	
	private Transform AcclerateCard;
	private Transform Book;
	private Transform GoldCoin;
	private Transform PlayerCard;
	
	/// <summary>
	/// Child panel used to pick another player; this screen hides its own roots rather than being
	/// destroyed while that panel is open.
	/// </summary>
	private PlayerRespawnChooseUI respawnChooseUI;

	//是否正在播放归队成功动画
	private bool isPlayingRespawnSuccessAnimation;

	/// <summary>
	/// 初始化UI
	/// </summary>
	private void InitUI(){
		// Every later method uses the cached fields, so InitUI must run before ShowRespawnUI or
		// AddTweenAnimation touches them.
		_dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		
		respawnDataManager = PlayerRespawnDataManager.GetInstance();
		
		transform.Find("header/Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2288);		//球员归队

		//获取控件
        respawnChooseUI = transform.FindChild("PlayerRespawnChooseUI").GetComponent<PlayerRespawnChooseUI>();
		windowsBg = transform.FindChild("Windows_Bg");
		Transform _RightBtnList = windowsBg.FindChild("BtnList");
		Btn_PlayerUp = _RightBtnList.FindChild("Btn_PlayerUp");
		Btn_PlayerUp.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11022);		//球员进化
		Btn_PlayerStrength = _RightBtnList.FindChild("Btn_PlayerStrength");
		Btn_PlayerStrength.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11023);	//球员强化
		Btn_StarPlayer = _RightBtnList.FindChild("Btn_StarPlayer");
		Btn_StarPlayer.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2112);		//星级球员
		Btn_PlayerRespawn = _RightBtnList.FindChild("Btn_PlayerRespawn");
		Btn_PlayerRespawn.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2288);		//球员归队

        CenterInfoBox = windowsBg.FindChild("PlayerRespawnInfoBox/CenterInfoBox");
		Btn_Change = CenterInfoBox.FindChild("Btn_Change");
		Btn_Change.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11005);	//更换球员
		Btn_Respawn = CenterInfoBox.FindChild("Btn_Respawn");
		Btn_Respawn.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2289);	//归队

		//货币数据资源栏
		Transform _MoneyInfo = transform.FindChild("header/MoneyInfo");
		GO_GoldCoin = _MoneyInfo.FindChild("PayUI_money").gameObject;
		GO_Diamond = _MoneyInfo.FindChild("PayUI_diamond").gameObject;
		GO_AccelerateCard = _MoneyInfo.FindChild("PayUI_card").gameObject;
		GO_Book = _MoneyInfo.FindChild("PayUI_book").gameObject;

		//归队球员花费
		CenterInfoBox.FindChild("Bottom/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2291);	//归队球员所需消耗：
		CenterInfoBox.FindChild("Top/GO_Tip/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2290);	//当前无可归队球员
		// The four explanatory lines are joined with newline characters into one label.
		CenterInfoBox.FindChild("Top/GO_Tip/Label_1").GetComponent<UILabel>().text 
			= UnityHelp.GetTipsStringById(2292)	//归队球员可花费以下物品进行技能升级和突破
			+ '\n' + UnityHelp.GetTipsStringById(2305)	//1、已升级数量可重新获得消耗的书籍和球探数量
			+ '\n' + UnityHelp.GetTipsStringById(2306)	//2、已突破数量可重新获得消耗的书籍数量
			+ '\n' + UnityHelp.GetTipsStringById(2307)	//3、球员升星消耗100%返还球员卡数量
			+ '\n' + UnityHelp.GetTipsStringById(2308);	//4、球员归队不返还突破消耗
		
		Transform costReturn = CenterInfoBox.FindChild("Top/CostReturn");
		costReturn.FindChild("Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2293);	//归队返还
		AcclerateCard = costReturn.FindChild("AccelerateCard");
		Book = costReturn.FindChild("Book");
		GoldCoin = costReturn.FindChild("GoldCoin");
		PlayerCard = costReturn.FindChild("PlayerCard");
	}
	
	/// <summary>
	/// 添加动画
	/// </summary>
	private void AddTweenAnimation() {
		// The info box slides in from y 672 to y 6.667 after 0.1 s, then the side buttons and
		// center parts fade in with delays between 0.7 s and 1.1 s.
		bAddTweenAnimation = true;
		float delay = 0f;
		
		Transform RightInfo = base.transform.FindChild("Windows_Bg/PlayerRespawnInfoBox");
		//信息框-从底部显示出现
		TweenPosition tween = RightInfo.gameObject.AddComponent<TweenPosition>();
		tween.from = new Vector3(0f, 672f, 0f);
		tween.to = new Vector3(0f, 6.667f, 0f);
		tween.delay = delay + 0.1f;
		tween.duration = .5f;
		AnimationCurve animCurve = new AnimationCurve();
		
		// The curve reaches full travel at 0.7 of the duration, falls back to 0.95 at 0.85 and
		// settles at 1, giving a small bounce at the end of the slide.
		animCurve.AddKey(new Keyframe(0f, 0f));
		animCurve.AddKey(new Keyframe(0.7f, 1f));
		animCurve.AddKey(new Keyframe(0.85f, 0.95f));
		animCurve.AddKey(new Keyframe(1f, 1f));
		tween.animationCurve = animCurve;
		tween.PlayForward();
		// The anchor is destroyed only after the slide ends, so it does not fight the tween while
		// the box is moving.
		EventDelegate.Add(tween.onFinished, OnAnimationFinishRemoveUIAnchorComponent);
		
		//右侧操作按钮
		TweenAlpha Alpha1 = Btn_PlayerUp.gameObject.AddComponent<TweenAlpha>();
		Alpha1.from = 0f;
		Alpha1.to = 1f;
		Alpha1.delay = delay + 0.7f;
		Alpha1.duration = 0.5f;
		Alpha1.PlayForward();
		TweenAlpha Alpha2 = Btn_PlayerStrength.gameObject.AddComponent<TweenAlpha>();
		Alpha2.from = 0f;
		Alpha2.to = 1f;
		Alpha2.delay = delay + 0.8f;
		Alpha2.duration = 0.5f;
		Alpha2.PlayForward();
		TweenAlpha Alpha3 = Btn_StarPlayer.gameObject.AddComponent<TweenAlpha>();
		Alpha3.from = 0f;
		Alpha3.to = 1f;
		Alpha3.delay = delay + 0.9f;
		Alpha3.duration = 0.5f;
		Alpha3.PlayForward();
		TweenAlpha Alpha4 = Btn_PlayerRespawn.gameObject.AddComponent<TweenAlpha>();
		Alpha4.from = 0f;
		Alpha4.to = 1f;
		Alpha4.delay = delay + 1.0f;
		Alpha4.duration = 0.5f;
		Alpha4.PlayForward();
		TweenAlpha Alpha5 = Btn_Change.gameObject.AddComponent<TweenAlpha>();
		Alpha5.from = 0f;
		Alpha5.to = 1f;
		Alpha5.delay = delay + 1.0f;
		Alpha5.duration = 0.5f;
		Alpha5.PlayForward();
		TweenAlpha Alpha6 = Btn_Respawn.gameObject.AddComponent<TweenAlpha>();
		Alpha6.from = 0f;
		Alpha6.to = 1f;
		Alpha6.delay = delay + 1.1f;
		Alpha6.duration = 0.5f;
		Alpha6.PlayForward();
		
		//中间部分
		TweenAlpha alpha7 = CenterInfoBox.transform.FindChild("Top/GO_Tip").gameObject.AddComponent<TweenAlpha>();
		alpha7.from = 0f;
		alpha7.to = 1f;
		alpha7.delay = delay + 0.7f;
		alpha7.duration = 0.5f;
		alpha7.PlayForward();
		TweenAlpha alpha8 = CenterInfoBox.transform.FindChild("Top/CostReturn").gameObject.AddComponent<TweenAlpha>();
		alpha8.from = 0f;
		alpha8.to = 1f;
		alpha8.delay = delay + 0.7f;
		alpha8.duration = 0.5f;
		alpha8.PlayForward();
		TweenAlpha alpha9 = CenterInfoBox.transform.FindChild("Top/Sp_CardBg_2/font_addCard").gameObject.AddComponent<TweenAlpha>();
		alpha9.from = 0.02f;
		alpha9.to = 1f;
		alpha9.delay = delay + 0.7f;
		alpha9.duration = 1f;
		// PingPong makes this hint swing between 0.02 and 1 alpha every second without stopping,
		// unlike the other one-shot fades.
		alpha9.style = UITweener.Style.PingPong;//来回显示
		alpha9.PlayForward();
		TweenAlpha alpha10 = CenterInfoBox.transform.FindChild("Top/Card").gameObject.AddComponent<TweenAlpha>();
		alpha10.from = 0f;
		alpha10.to = 1f;
		alpha10.delay = delay + 0.7f;
		alpha10.duration = 0.5f;
		alpha10.PlayForward();
		TweenAlpha alpha11 = CenterInfoBox.transform.FindChild("Bottom").gameObject.AddComponent<TweenAlpha>();
		alpha11.from = 0f;
		alpha11.to = 1f;
		alpha11.delay = delay + 0.8f;
		alpha11.duration = 0.5f;
		alpha11.PlayForward();
	}
	
	/// <summary>
	/// 动画完成后移除UIAnchor 组件 防止有位置偏移
	/// </summary>
	private void OnAnimationFinishRemoveUIAnchorComponent(){
		UnityEngine.Object.Destroy(transform.FindChild("Windows_Bg/PlayerRespawnInfoBox").GetComponent<UIAnchor>());
	}

	/// <summary>
	/// 显示UI
	/// </summary>
	public void Show(object param = null) {
		// A non-null param must be a boxed ulong, otherwise the cast throws InvalidCastException;
		// null means no player is selected and the hint state is shown.
		curSelectPlayerId = param==null? 0: (ulong)param;

		UIPageManager.GetInstance().HideUiPages();
		// Hide is subscribed here so that when the page manager hides its pages this screen
		// unsubscribes and destroys itself.
		UIPageManager.GetInstance().OnUIPageHide += this.Hide;

		InitUI();
		this.gameObject.SetActive(true);
        ShowRespawnUI(curSelectPlayerId);
		AddTweenAnimation();
	}
	
	/// <summary>
	/// 显示球员归队UI
	/// </summary>
	public void ShowRespawnUI(ulong playerId){
		// Restores the roots that HideRespawnUI turned off and rebuilds the center box for the
		// given id, so it also serves to come back from the choose panel.
		UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerRespawnUI);
		transform.FindChild("Bg").gameObject.SetActive(true);
		transform.FindChild("header").gameObject.SetActive(true);
		windowsBg.gameObject.SetActive(true);
		
		curSelectPlayerId = playerId;
		this.InitCenterBoxInfo();
		
		UpdateMoneyInfo();
	}
	
	/// <summary>
	/// 隐藏球员归队UI
	/// </summary>
	private void HideRespawnUI(){
		// Only turns off the visible roots and leaves the component alive, so ShowRespawnUI can
		// bring the screen back without running InitUI again.
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PlayerRespawnUI);
		transform.FindChild("Bg").gameObject.SetActive(false);
		transform.FindChild("header").gameObject.SetActive(false);
		windowsBg.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 初始化中间信息框信息
	/// </summary>
	private void InitCenterBoxInfo(){
		//没有选中归队球员
		if(curSelectPlayerId == 0){
			// With no selection the respawn button, card and return list are hidden and only the
			// empty hint and the pulsing add-card label remain.
			Btn_Respawn.gameObject.SetActive(false);
			CenterInfoBox.FindChild("Top/Card").gameObject.SetActive(false);
			CenterInfoBox.FindChild("Top/CostReturn").gameObject.SetActive(false);
			CenterInfoBox.FindChild("Top/GO_Tip").gameObject.SetActive(true);
			CenterInfoBox.FindChild("Top/Sp_CardBg_2/font_addCard").gameObject.SetActive(true);
		}
		//已经选中球员
		else{
			//根据id获取球员简易信息
			curSelectPlayerInfo = RoleManager.getInstance().GetPlayerInfoById(curSelectPlayerId);
			CenterInfoBox.FindChild("Top/Sp_CardBg_2/font_addCard").gameObject.SetActive(false);
			
			//1级零星不能归队
			if(curSelectPlayerInfo.PlayerLv > 1 || curSelectPlayerInfo.PlayerStar > 0){
				Btn_Respawn.gameObject.SetActive(true);
				CenterInfoBox.FindChild("Top/Card").gameObject.SetActive(true);
				CenterInfoBox.FindChild("Top/CostReturn").gameObject.SetActive(true);
				CenterInfoBox.FindChild("Top/GO_Tip").gameObject.SetActive(false);
				
				ShowPlayerRespawnInfo();
			}else{
				// An ineligible player still has its card drawn, but shows the hint instead of the
				// return list and cannot be respawned.
				Btn_Respawn.gameObject.SetActive(false);
				
				//显示球员卡基础信息
				Transform card = CenterInfoBox.FindChild("Top/Card");
				_dataManager.SetCardInfoByModelId(card, curSelectPlayerInfo.PlayerModelID,
					curSelectPlayerInfo.PlayerLv, curSelectPlayerInfo.PlayerStar);
				
				//不显示归队返还信息
				CenterInfoBox.FindChild("Top/CostReturn").gameObject.SetActive(false);
				
				CenterInfoBox.FindChild("Top/GO_Tip").gameObject.SetActive(true);
			}
		}
		// Clearing the flag here re-enables the respawn button; RespawnSuccessAnimation calls this
		// method at its end, so the button stays blocked until the success effect has finished.
		isPlayingRespawnSuccessAnimation = false;
	}
	
	/// <summary>
	/// 显示球员归队信息
	/// </summary>
	private void ShowPlayerRespawnInfo(){
		//显示球员卡基础信息
		Transform card = CenterInfoBox.FindChild("Top/Card");
		_dataManager.SetCardInfoByModelId(card, curSelectPlayerInfo.PlayerModelID,
			curSelectPlayerInfo.PlayerLv, curSelectPlayerInfo.PlayerStar);
		
		//归队返还
		PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(curSelectPlayerInfo.PlayerModelID);
		
		//计算等级消耗返还数据
		uint goldCost = 0;
		uint acclerateCardCost = 0;
		// Both totals start at zero and are filled through the ref arguments from the player's
		// quality and current level.
		StandardDataScript.GetInstance().GetUpgradeTotalLvCost((byte)baseInfo.quality, curSelectPlayerInfo.PlayerLv, ref acclerateCardCost, ref goldCost);

		//星级返还
		uint bookCost = 0;
		uint cardCost = 0;
		if(curSelectPlayerInfo.PlayerStar > 0){
			// Sums the evolve cost of every star from 1 up to the current star; a player with 2
			// stars adds the book and card costs of entries 1 and 2.
			for(ushort i=1; i<=curSelectPlayerInfo.PlayerStar; i++){
				Player_Evolve_info evolveInfo = StandardDataScript.GetInstance().GetPlayerEvolve_Info(i);
				bookCost += evolveInfo.consume_soul;
				cardCost += evolveInfo.consume_player_num;
			}
		}

		//显示返还的情报数据
		if(bookCost > 0){
			Book.gameObject.SetActive(true);
			Book.FindChild("Name").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + UnityHelp.GetTipsStringById(25014) + "[-]";
			AssetsManager.GetInstance().SetUIAtlas(Book.FindChild("Sprite").GetComponent<UISprite>(), "NAtlas", "icon_book", true);
			Book.FindChild("Value").GetComponent<UILabel>().text = "x " + bookCost;
		}else{
			Book.gameObject.SetActive(false);
		}
		//显示返还的加速卡数据
		if(acclerateCardCost > 0){
			AcclerateCard.gameObject.SetActive(true);
			AcclerateCard.FindChild("Name").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + UnityHelp.GetTipsStringById(1039) + "[-]";
			AssetsManager.GetInstance().SetUIAtlas(AcclerateCard.FindChild("Sprite").GetComponent<UISprite>(), "NAtlas", "icon_speedcard", true);
			AcclerateCard.FindChild("Value").GetComponent<UILabel>().text = "x " + acclerateCardCost;
		}else{
			AcclerateCard.gameObject.SetActive(false);
		}
		//显示返还的金币数据
		if(goldCost > 0){
			GoldCoin.gameObject.SetActive(true);
			GoldCoin.FindChild("Name").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + UnityHelp.GetTipsStringById(1005) + "[-]";
			AssetsManager.GetInstance().SetUIAtlas(GoldCoin.FindChild("Sprite").GetComponent<UISprite>(), "NAtlas", "icon_gold", true);
			GoldCoin.FindChild("Value").GetComponent<UILabel>().text = "x " + goldCost;
		}else{
			GoldCoin.gameObject.SetActive(false);
		}
		//显示返还的球员卡数据
		if(cardCost > 0){
			PlayerCard.gameObject.SetActive(true);
			PlayerCard.FindChild("Name").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + UnityHelp.GetTipsStringById(11006) + "[-]";
			// The icon is built in a coroutine because its prefab may have to be loaded from an
			// asset bundle first; the count label below is set at once.
			StartCoroutine(CreatePlayerHeadCard());
			PlayerCard.FindChild("Value").GetComponent<UILabel>().text = "x " + cardCost;
		}else{
			PlayerCard.gameObject.SetActive(false);
		}
		//显示归队需要消耗的钻石数据
		uint diamondCost = 0;
		// Only qualities 4 to 7 have a configured diamond cost; any other quality leaves the cost
		// at 0.
		switch(baseInfo.quality){
		case 4:
			diamondCost = StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(5001).parameter_value;
			break;
		case 5:
			diamondCost = StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(5002).parameter_value;
			break;
		case 6:
			diamondCost = StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(5003).parameter_value;
			break;
		case 7:
			diamondCost = StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(5004).parameter_value;
			break;
		}
		AssetsManager.GetInstance().SetUIAtlas(Btn_Respawn.FindChild("Pro_Pay/Sprite").GetComponent<UISprite>(), "NAtlas", "icon_diamond", false);
		Btn_Respawn.FindChild("Pro_Pay/Label").GetComponent<UILabel>().text = diamondCost.ToString();
	}
	
	/// <summary>
	/// 创建球员头像卡
	/// </summary>
	private IEnumerator CreatePlayerHeadCard(){
		Transform itemGoodsInstance = PlayerCard.FindChild("PlayerCardIcon");
		// The icon is created once and named PlayerCardIcon, so later calls find and reuse it and
		// only refresh the goods info.
		if(itemGoodsInstance == null){
			// The bundle is loaded only if the prefab is not already cached, and the coroutine
			// waits for the load before instantiating.
			if(!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI")){
				yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", 
				                                                          "sceneUI/MainUI/ItemGoodsUI.unity3d", 
				                                                          false));
			}
			GameObject itemGoodsUIPrefab = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
			itemGoodsInstance = UnityEngine.Object.Instantiate(itemGoodsUIPrefab.transform) as Transform;
			itemGoodsInstance.parent = PlayerCard;
			itemGoodsInstance.name = "PlayerCardIcon";
			itemGoodsInstance.localScale = new Vector3(1f, 1f, 1f);
			itemGoodsInstance.localPosition = new Vector3(86.5f, 0f, 0f);
			itemGoodsInstance.gameObject.SetActive(true);
		}
		//设置可展示物品信息
		PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
		// The icon shows one unit of the selected player's model as a goods item.
		goodsInfo.goods_id = curSelectPlayerInfo.PlayerModelID;
		goodsInfo.goods_num = 1;
		goodsInfo.goods_type = 8;
		itemGoodsInstance.GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsInfo, false, null, false, false);
		
		yield return null;
	}

	/// <summary>
	/// 隐藏UI
	/// </summary>
	public void Hide() {
		// The GameObject is destroyed after this, so the instance cannot be shown again and a new
		// one must be created.
		UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PlayerRespawnUI);
		
		this.gameObject.SetActive(false);
		GameObject.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// 按钮监听(重载UIRootControl类方法)
	/// </summary>
	public override void ButtonClick(string btnName) {
		switch (btnName) {
		case "Btn_Add_money":
			_dataManager.OpenFunctionUI("BuyGoldCoinUI", null, null, null, null, null);
			break;
		case "Btn_Add_diamond":
			_dataManager.OpenFunctionUI("Recharge_UI");
			break;
		case "Btn_Add_card":
			UnityHelp.ShowNoteUIByErrorID(this, 87, null, null, 2f, true, false);
			break;
		case "Btn_Change":
		case "font_addCard":
			// The choose panel opens only when the data manager has candidates; otherwise a note
			// is shown and this screen stays visible.
			List<PlayerInfo> candidateList = respawnDataManager.GetPlayerRespawnCandidateList();
			if(candidateList.Count > 0){
				respawnChooseUI.Show(curSelectPlayerId);
				HideRespawnUI();
			}else{
				UnityHelp.ShowNoteUIByErrorID(this, 155, null, null, 2f, true, false);
			}
			break;
		//查看当前归队球员信息
		case "Card":
			_dataManager.OpenFunctionUI("PlayerDetailInfoUI", RoleManager.getInstance().GetPlayerRealDataByID(curSelectPlayerId));
			break;
		//归队
		case "Btn_Respawn":
			//正在播放归队动画时屏蔽按钮
			if(!isPlayingRespawnSuccessAnimation){
				_dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, "", 1f, 100);
				List<ulong> playerIds = new List<ulong>();
				// The request takes a list of ids, and this screen always sends exactly one.
				playerIds.Add(curSelectPlayerId);
				respawnDataManager.RequestRespawnPlayerByIdList(playerIds);
			}
			break;
		//球员进化
		case "Btn_PlayerUp":
			_dataManager.OpenFunctionUI("PlayerUpUI");
			break;
		//球员强化
		case "Btn_PlayerStrength":
			// Returns before ClickTriggerNextGuide, so the guide only advances when the screen
			// actually opens.
			if (RoleManager.getInstance().GetGroupLv() < 7) {//等级7解锁
				UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(107), null, 2f, true, false);
				return;
			}
			GuideDataManager.GetInstance().ClickTriggerNextGuide();
			_dataManager.OpenFunctionUI("PlayerStrenthUI");
			break;
		//回主界面
		case "Btn_Close":
			_dataManager.OpenFunctionUI("MainWindowUI");
			break;
		//星级球员
		case "Btn_StarPlayer":
			//星级球员是否开启
			if (RoleManager.getInstance().GetGroupLv() < 25) {
				UnityHelp.ShowNoteUIByErrorID(this, 2131, null, null, 2f, true, false);	//主角等级达到25级可开启星级球员系统
				return;
			}
			StarPlayerDataManager.GetInstance().lastGameSceneUI = GameSceneUI.PlayerUpUI;
			_dataManager.OpenFunctionUI("StarPlayerUI");
			break;
		}
	}
	
	/// <summary>
	/// 更新货币信息
	/// </summary>
	void UpdateMoneyInfo() {
		uint Money = RoleManager.getInstance().GetPlayerMoney();
		string MoneyStr = "";
		// Values from 10,000,000 up are shown divided by 10,000 and truncated plus a suffix
		// string; for example 12,345,678 becomes 1234 followed by that suffix.
		if( Money >= 10000000 ){
			MoneyStr = (int)(Money/10000) + UnityHelp.GetTipsStringById(1018);
		}else{
			MoneyStr = Money.ToString();
		}
		uint Diamond = RoleManager.getInstance().GetPlayerDiamond();
		string DiamondStr = "";
		if( Diamond >= 10000000 ){
			DiamondStr = (int)(Diamond/10000) + UnityHelp.GetTipsStringById(1018);
		}else{
			DiamondStr = Diamond.ToString();
		}
		uint AddSpeedCard = RoleManager.getInstance().GetPlayerAddSpeedCard();
		string AddSpeedCardStr = "";
		if( AddSpeedCard >= 10000000 ){
			AddSpeedCardStr = (int)(AddSpeedCard/10000) + UnityHelp.GetTipsStringById(1018);
		}else{
			AddSpeedCardStr = AddSpeedCard.ToString();
		}
		uint getEvolve = RoleManager.getInstance().getPlayerEvolve();
		string getEvolveStr = "";
		if( getEvolve >= 10000000 ){
			getEvolveStr = (int)(getEvolve/10000) + UnityHelp.GetTipsStringById(1018);
		}else{
			getEvolveStr = getEvolve.ToString();
		}
		// The value-change animation plays only when a previous value exists and differs; the new
		// value is then stored for the next comparison.
		if(lastGoldCoinValue != 0 && lastGoldCoinValue != Money){
			UnityHelp.PlayValueChangeAnimation(GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
		}
		GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = MoneyStr;
		lastGoldCoinValue = Money;
		if(lastDiamondValue != 0 && lastDiamondValue != Diamond){
			UnityHelp.PlayValueChangeAnimation(GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
		}
		GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = DiamondStr;
		lastDiamondValue = Diamond;
		if(lastAccelerateCardValue != 0 && lastAccelerateCardValue != AddSpeedCard){
			UnityHelp.PlayValueChangeAnimation(GO_AccelerateCard.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
		}
		GO_AccelerateCard.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = AddSpeedCardStr;
		lastAccelerateCardValue = AddSpeedCard;
		if(lastBookValue != 0 && lastBookValue != getEvolve){
			UnityHelp.PlayValueChangeAnimation(GO_Book.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
		}
		GO_Book.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = getEvolveStr;
		lastBookValue = getEvolve;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		//答复消息
		if(respawnDataManager.bGetRespawnMsgReturn){
			// The flag is cleared before handling so that each reply is processed only once.
			respawnDataManager.bGetRespawnMsgReturn = false;
			_dataManager.CloseBlocklayer();
			
			//归队成功 播放动画
			if(respawnDataManager.respawnMsgErrorId == 0){
				isPlayingRespawnSuccessAnimation = true;
				
				CALLBACK _cb = RespawnSuccessAnimation;
				_dataManager.PlayEffect(CenterInfoBox.FindChild("Top/Card"), "FX_PlayerRespawn_Success", 	//归队成功
				                        Vector3.zero, Vector3.one*1.1f, 0, 2.5f, 
				                        true, "FX_PlayerRespawn_Success", true, null, _cb);
			}
			//归队失败
			else{
				// Any non-zero id is shown as a note, and the button stays enabled because the
				// playing flag was never set.
				UnityHelp.ShowNoteUIByErrorID(this, (short)respawnDataManager.respawnMsgErrorId, null, null, 2f, true, false);
			}
		}
		
		//刷新主角属性
		if(RoleManager.getInstance().isRefreshPlayerInfo){
			// Cleared before refreshing so the currency bar is redrawn once per change signal.
			RoleManager.getInstance().isRefreshPlayerInfo = false;
			UpdateMoneyInfo();
		}
	}
	
	/// <summary>
	/// 播放归队成功动画
	/// </summary>
	private void RespawnSuccessAnimation(){
		PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(curSelectPlayerInfo.PlayerModelID);
		// QualityColorArray is indexed by quality minus one, so quality values are expected to
		// start at 1.
		UnityHelp.ShowNoteUIByErrorID(this, 2294,	//%s归队成功
		                              new string[]{UnityHelp.QualityColorArray[baseInfo.quality - 1] + baseInfo.player_name + "[-]"},
		                              null, 2f, true, false);
		
		//显示归队返还的道具弹框
		UnityHelp.ShowPromptBoxByGoods(this, 10, respawnDataManager.respawnReturnGoodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE);
		
		//刷新中间信息框信息
		this.InitCenterBoxInfo();
	}

	/// <summary>
	/// Parameterless callback type passed to PlayEffect so RespawnSuccessAnimation runs after the
	/// effect ends.
	/// </summary>
	public delegate void CALLBACK();
}
