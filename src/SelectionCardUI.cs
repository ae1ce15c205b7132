/*
 * Plays the reveal animations for card-draw results and lets the player draw again or go back to
 * the pool screen. A single draw runs showCard, then SeveralCardsAni, which flies five cards (four
 * random previews plus the real one) out of the centre. The last card's fade ends in
 * OnAlphaAniFinished, which spawns the real card; FixedUpdate spins it through RotateLastCard, and
 * OnLastCardScaleFinished then shows the bottom buttons. A ten draw runs ShowTenCardMove, then
 * SetTenCardTenMove, spins one card in RotateLastCardTen, and setCardMove sends it to
 * movePoints[tenCardIndex]. Both paths share oldSeleResule, bottomInfoBox and the price label; the
 * single path clears both kinds of card before it starts, while the ten path clears only the
 * ten-draw cards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Button events reach this object through UIButtonControl components whose uiRootControl is set to
/// it. Cards built at runtime get bSendObject, so the two-argument ButtonClick receives the tapped
/// card itself.
/// </summary>
public class SelectionCardUI : UIRootControl
{
	/// <summary>
	/// The need money. content
	/// </summary>
	private UILabel need_money;

	/// <summary>
	/// money_sprite is the currency icon for Top, Activity and TopTen pools, money_sprite_money for
	/// Normal and Advanced, and money_sprite_luck for Lucky; setNeedMoney turns on one of them for
	/// those types.
	/// </summary>
	private UISprite money_sprite;

	private UISprite money_sprite_money;

	private UISprite money_sprite_luck;

	/// <summary>
	/// Ten landing spots, point00 to point09 under MovePoint, indexed by tenCardIndex, so a
	/// ten-draw result may hold at most ten players.
	/// </summary>
	private Transform[] movePoints;

	/// <summary>
	/// Parent of every ten-draw card; cleanTenCard empties it.
	/// </summary>
	private Transform tencardMoveTran;

	/// <summary>
	/// Pool screen that opened this page; Btn_Receive makes it send its select packet and shows its
	/// window again.
	/// </summary>
	private SelectionUI oldSelecUI;

	/// <summary>
	/// Last draw result. After a single draw it holds only the real card at player[0]; after a ten
	/// draw it is the server result itself. Btn_Continue draws again from its select_id.
	/// </summary>
	private SelectResult oldSeleResule;

	private DataManager dataManager;

	private GameObject bottomInfoBox;

	/// <summary>
	/// Real card of a single draw, spun by RotateLastCard and destroyed by cleanOneCard or the next
	/// SeveralCardsAni.
	/// </summary>
	private GameObject selectCard;

	/// <summary>
	/// Raised by OnAlphaAniFinished, polled on every FixedUpdate, and lowered when the spin reaches
	/// 360 degrees.
	/// </summary>
	private bool canRotateLastCard;

	private float rotateAngle;

    /// <summary>
    /// Counter read by OnLastCardRotateFinished; its starting value of 2 sends that method straight
    /// to showing the bottom box.
    /// </summary>
    private int rotateNum2 = 2;

	private float[] tenLuckyPos = new float[] { -548f, -380f, -220f, -21f, 178f };

	/// <summary>
	/// The five flying cards of a single draw, destroyed together in OnAlphaAniFinished.
	/// </summary>
	private List<GameObject> showCardList;

	private PlayerInfo playerInfo;

	private PlayerInfoBase playerInfoBase;

	private float thisBrValue;

	//-------------------------------原10连抽代码--------
	private GameObject rotateCard;

	/// <summary>
	/// Y angle of the ten-draw card being flipped, raised 30 degrees per fixed step.
	/// </summary>
	private float rotationAngle;

	private bool bRotateTenCard;

	/// <summary>
	/// Slot of the ten-draw card now shown; it picks both the result entry and the move point. Only
	/// AddIndexNum advances it.
	/// </summary>
	private int tenCardIndex;

	/// <summary>
	/// Ten-draw result; it is the same object as oldSeleResule after ShowTenCardMove.
	/// </summary>
	private SelectResult playerInfoList;
	//----------------------------------------------------

	private SelectResult m_playerSelectResult;

	/// <summary>
	/// Polled in Update together with m_playerSelectResult to raise one error prompt.
	/// </summary>
	private bool hadSelectResultError;

	/// <summary>
	/// Initial the data
	/// </summary>
	void Awake()
	{
        // One transform per ten-draw card; the loop builds the names point00 to point09.
        movePoints = new Transform[10];
        for(int i=0; i<movePoints.Length; i++)
        {
            movePoints[i] = transform.Find("MovePoint/point0" + i);
        }

		//获取DataManager
		dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

		//Find the card object and cache it.
		tencardMoveTran = transform.FindChild("TenCardMove");
		//Find the buttom Ui
		bottomInfoBox = transform.FindChild("Bottom_CardSelectUI").gameObject;
		need_money = bottomInfoBox.transform.FindChild("Btn_Continue/Child/need_money").GetComponent<UILabel>();

		money_sprite = bottomInfoBox.transform.FindChild("Btn_Continue/Child/Child").GetComponent<UISprite>();
		money_sprite_money = bottomInfoBox.transform.FindChild("Btn_Continue/Child/Childmoney").GetComponent<UISprite>();
		money_sprite_luck = bottomInfoBox.transform.FindChild("Btn_Continue/Child/ChildLuck").GetComponent<UISprite>();


		transform.FindChild("Bottom_CardSelectUI/Btn_Receive/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
	}

	public void Show()
	{
		// noMainBtnPage is false while this page is open, and Hide sets it back to true.
		MainWindowManager.GetInstance().noMainBtnPage = false;
		gameObject.SetActive(true);

		// Registers the result page in the list of open pages; Hide removes the same entry, so
		// Show and Hide calls should stay paired.
		UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.SelectionResultUI);
	}
	
	public void Hide()
	{
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.SelectionResultUI);

		gameObject.SetActive(false);
		MainWindowManager.GetInstance().noMainBtnPage = true;
	}
	
	/// <summary>
	/// UI buttons that can be issued an event
	/// </summary>
	/// <param name="btnName">Button name</param>
	public override void ButtonClick(string btnName)
	{
		// Continue draws again from the pool in oldSeleResule, so a draw must have been shown
		// first or oldSeleResule is null.
		if (btnName == "Btn_Continue")
		{
            dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);

            sendPlayerSelectPacket(oldSeleResule.select_id);
		}

		// Receive clears both kinds of card and hides this page, then asks the pool screen to
		// resend its own select packet and shows its window. Hide drops SelectionResultUI from the
		// open-page list before SelectionUI is added back.
		if (btnName == "Btn_Receive")   //Do not save, again re-campaign
		{
            //通知引导
            GuideDataManager.GetInstance().ClickTriggerNextGuide();

            cleanTenCard();

            cleanOneCard();

			Hide();

            dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
            //向sever端发送包  
            oldSelecUI.GetComponent<SelectionUI>().sendSelectPacket();
            //Show Selection Ui
            oldSelecUI.transform.Find("Window_SelectionUI").gameObject.SetActive(true);

            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.SelectionUI);
		}
	}

	public override void ButtonClick(string btnName, GameObject gameobjcet)
	{
		// Cards built in OnAlphaAniFinished and SetTenCardTenMove carry bSendObject, so a tap
		// arrives here with the card, and its CardBackface id picks the player for the detail
		// page. The flying preview cards get no button component.
		if(btnName=="SelectCard(Clone)")  //打开球员的详细信息
		{
			PlayerInfo thisPlayerInfo = RoleManager.getInstance().GetPlayerRealDataByID( gameobjcet.GetComponent<CardBackface>().CardPlayerId);
			dataManager.OpenFunctionUI("PlayerDetailInfoUI", thisPlayerInfo);
		}
	}

	/// <summary>
	/// Title of the incident.
	/// </summary>
	/// <param name="msgTag">Message tag</param>
	/// <param name="resultTag">Resust tag</param>
	public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
	{
		// Tag 11 is the one Update uses for error 11; confirming that box opens the recharge page
		// with argument 1.
		if (msgTag == 11)
		{
			switch (resultTag)
			{
			case PROMPTBOXTAG.DETERMINE:
				{
					dataManager.OpenFunctionUI("Recharge_UI", 1);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Takes the price and the currency icon from the pool's table row. Normal and Advanced pools
	/// show price_gold with money_sprite_money; Top, Activity and TopTen show price_now cast to int
	/// with money_sprite; Lucky shows price_gold with money_sprite_luck. Any other type leaves the
	/// label and the icons as they were.
	/// </summary>
	private void setNeedMoney (UILabel uilabel,SelectResult select,UISprite sprite)
	{
		//set  the sprite which type or show
		SelectPlayer_Info selectPlayer_Info = StandardDataScript.GetInstance().GetSelectInfoBySelectId(select.select_id);
		int select_type = selectPlayer_Info.select_type;     //卡池类型，1普通卡池，2高级，3传奇，4活动卡池,5十连抽
		int needMoney = selectPlayer_Info.price_gold;
		int needDiamonds = (int)selectPlayer_Info.price_now;

		if(select_type == (int)SelectionDataManager.ESelectionType.Normal || select_type == (int)SelectionDataManager.ESelectionType.Advanced)
		{
			money_sprite.gameObject.SetActive(false);
			money_sprite_luck.gameObject.SetActive(false);
			money_sprite_money.gameObject.SetActive(true);

			uilabel.text =needMoney.ToString();
		}
		else if(select_type == (int)SelectionDataManager.ESelectionType.Top  ||  select_type == (int)SelectionDataManager.ESelectionType.Activity || select_type == (int)SelectionDataManager.ESelectionType.TopTen)
		{
			money_sprite.gameObject.SetActive(true);
			money_sprite_money.gameObject.SetActive(false);
			money_sprite_luck.gameObject.SetActive(false);

			uilabel.text =needDiamonds.ToString();
		}
		else if(select_type == (int)SelectionDataManager.ESelectionType.Lucky)//持运抽卡
		{
			money_sprite.gameObject.SetActive(false);
			money_sprite_money.gameObject.SetActive(false);
			money_sprite_luck.gameObject.SetActive(true);

			uilabel.text =needMoney.ToString();
		}
		
	}

	/// <summary>
	/// Sends the select request for the card pool.
	/// </summary>
	/// <param name="selectId">Card pool id</param>
	public void sendPlayerSelectPacket(short selectId)
	{
        Debug.Log("sendPlayerSelectPacket " + selectId);
		// Builds the request by hand in a 1024-byte buffer: a fixed 4-byte value at 0, a 2-byte
		// body length at 4, the opcode at 6, selectId at 8 and a zero byte at 10. BitConverter
		// writes in the machine's byte order.
		NetBitStream stream = new NetBitStream();
		byte[] vBuf = new byte[1024];
		vBuf.Initialize();
		BitConverter.GetBytes(0x12345678).CopyTo(vBuf, 0);
		
		int Offset = 0;
		// Bytes 4 and 5 are skipped here and filled with the length once the body is complete.
		Offset += 6;
		BitConverter.GetBytes((short)EOpcode.CG_PLAYER_SELECT_P).CopyTo(vBuf, Offset);
		Offset += 2;
		BitConverter.GetBytes(selectId).CopyTo(vBuf, Offset);
		Offset += 2;
		vBuf[Offset] = 0;
		Offset++;
		
		if (Offset < 4)
			return;
		// Offset ends at 11, so the length written is 11 - 4 = 7, and BodyLength gets the same
		// value.
		BitConverter.GetBytes((ushort)(Offset - 4)).CopyTo(vBuf, 4);

		stream.BYTES = vBuf;
		stream.BodyLength = Offset - 4;
		NetWorkManager.GetInstance().SendToGameServer(stream);
	}

    void Update()
    {
        // Lowering the flag before showing the box makes each error raise a single prompt. Error
        // 11 gets a confirm-and-cancel box tagged 11, which PromptBoxResponse turns into the
        // recharge page; any other code shows a close-only box for that error id.
        if (hadSelectResultError)
        {
            hadSelectResultError = false;
            if (m_playerSelectResult.ErrorNo == 11)
            {
                UnityHelp.ShowPromptBoxByErrorID(this,
                                                11,
                                                11,
                                                null,
                                                null,
                                                PROMPTBOXTYPE.DETERMINE_AND_CANCLE,
                                                -1,
                                                -1,
                                                UnityHelp.GetTipsStringById(118),
                                                UnityHelp.GetTipsStringById(119),
                                                UnityHelp.GetTipsStringById(12029)
                                                );
            }
            else
            {
                UnityHelp.ShowPromptBoxByErrorID(this,
                                                2,
                                                (short)m_playerSelectResult.ErrorNo,
                                                null,
                                                null,
                                                PROMPTBOXTYPE.ONLY_CLOSE,
                                                -1,
                                                -1,
                                                string.Empty,
                                                string.Empty,
                                                string.Empty);
            }
        }
    }

	void FixedUpdate()
	{
		// Both spins run here, so they advance at the fixed time step: 30 degrees a step reaches
		// 360 after 12 steps, about 0.24 s at Unity's default 0.02 s step.
		DelayUpdate();
	}

	void DelayUpdate()
	{
		if(canRotateLastCard)
		{
			RotateLastCard();
		}

		if ( bRotateTenCard )
		{
			RotateLastCardTen();
		}
	}
	
	/// <summary>
	/// Pick five card effects
	/// </summary>
	/// <param name="playerInfoList">Player information</param>
	/// <param name="selectionUI">Select window UI</param>
	public void SeveralCardsAni(SelectResult playerInfoList, SelectionUI selectionUI)
	{
		// Needs oldSeleResule to be set by showCard first, because the effect check below and
		// OnAlphaAniFinished read its player[0].
		cleanTenCard();
		cleanOneCard();

		oldSelecUI = selectionUI;
		
		if(bottomInfoBox.activeSelf)
		{
			bottomInfoBox.SetActive(false);
		}
		
		if (selectCard != null)
		{
			Destroy(selectCard);
		}

		float delay = 0;
		// The lucky-out effect plays when the real card has bCardFlag set; delay stays 0 on both
		// paths, so every later timing uses its base value.
		if (oldSeleResule.player[0].bCardFlag)
		{
			dataManager.PlayEffect(transform, "FX_LuckyOut_New", new Vector3(-225, 100, 0), new Vector3(320, 320, 320), 1.5f, 7, false, "FX_LuckyOut_New");
			delay = 0.0f;
		}

		showCardList = new List<GameObject>();
		//对5张卡进行动画处理
		int numOfPlayers = playerInfoList.player.Length;
		for (int i = 0; i < numOfPlayers; i++)
		{
			//Instantiate Card
			GameObject targetCard = AssetsManager.GetInstance().GetUIObject("SelectCard");
			GameObject goTargetCard = Instantiate(targetCard.gameObject, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as GameObject;
			goTargetCard.transform.localScale = new Vector3(1f, 1f, 1f);
            goTargetCard.transform.localPosition = new Vector3(0, 0, 0);
			dataManager.SetCardInfoByModelId(goTargetCard.transform, playerInfoList.player[i].PlayerModelID,1);
			goTargetCard.transform.parent = transform;
			//深度改变的事情要尽量避免

			//添加Alpha过度动画
			goTargetCard.GetComponent<UISprite>().alpha = 0;
			TweenAlpha tweenAlpha = goTargetCard.GetComponent<TweenAlpha>();
			tweenAlpha.from = 0;
			tweenAlpha.to = 1;
			tweenAlpha.style = UITweener.Style.Once;
            // Cards start 0.2 s apart after a 0.7 s wait: card 0 at 0.7 s and card 4 at 1.5 s,
            // each fading for 0.6 s, so the last one ends at 2.1 s.
            tweenAlpha.delay = 0.2f * i + 0.7f + delay;
			tweenAlpha.duration = 0.6f;
            //对最后一张卡做接收器，即在这卡的Alpha动画之后，展示抽中的卡
            if (i==4)
            {
                EventDelegate.Add(tweenAlpha.onFinished, OnAlphaAniFinished,true);
            }
			tweenAlpha.enabled = true;

			//添加Scale过度动画
			TweenScale tweenScale = goTargetCard.GetComponent<TweenScale>();
			tweenScale.from = new Vector3(0.2f, 0.2f, 1);
			tweenScale.to = new Vector3(1.1f, 1.1f, 1);
			tweenScale.style = UITweener.Style.Once;
			tweenScale.duration = 0.6f;
            tweenScale.delay = 0.2f * i + 0.7f + delay;

			tweenScale.enabled = true;

			TweenPosition tweenPosition = goTargetCard.GetComponent<TweenPosition>();
			tweenPosition.from = new Vector3(0, 0, 0);
			// Even slots fly right to x = 200 and odd slots fly left to x = -200.
			float x = i % 2 == 0 ? 200 : -200;
			tweenPosition.to = new Vector3(x, -0.5f, 0);
			tweenPosition.duration = 0.6f;
            tweenPosition.delay = 0.2f * i + 0.7f + delay;
			tweenPosition.style = UITweener.Style.Once;

			tweenPosition.enabled = true;

			//标记弹出的卡，当所有动画播放结束后，将这5张卡Destroy掉
			showCardList.Add(goTargetCard);

			//激活卡
			goTargetCard.SetActive(true);
		}

		dataManager.PlayEffect(transform, "FX_DrawCard_Explosion", Vector3.zero, Vector3.one * 2, 0.6f + delay, 2.5f, true);
		dataManager.TurnDownMusicVolumeSomeTime(NGUITools.GetRoot(gameObject), 3.5f + delay, 0.5f);
		// The draw sound is scheduled 0.5 s after the animation begins.
		dataManager.DelayDoSomething(delegate()
		{
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_draw", false, false, false);
		}, 0.5f + delay);
	}

	/// <summary>
	/// Callback: 抽5张卡效果时Alpha动画播放结束的回调
	/// </summary>
	void OnAlphaAniFinished()
	{
		//把之前弹出的5张卡Destroy掉，并播放旋转动画
		if (showCardList != null && showCardList.Count > 0)
		{
			// Removes the five flying cards, then builds the real card from
			// oldSeleResule.player[0].
			int numOfCards = showCardList.Count;
			for (int n = 0; n < numOfCards; n++)
			{
				Destroy(showCardList[n]);
			}
		}

		GameObject targetCard = AssetsManager.GetInstance().GetUIObject("SelectCard");
		selectCard = Instantiate(targetCard.gameObject, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as GameObject;
		// The card starts at 1/320 scale and is turned by RotateLastCard; the scale tween there
		// later runs from 1 to 0.8.
		selectCard.transform.localScale = new Vector3(0.003125f, 0.003125f, 1);
		selectCard.transform.localPosition = Vector3.zero;
		selectCard.transform.FindChild("WhiteMask").gameObject.SetActive(true);
		// This component sends the card to ButtonClick(string, GameObject), which opens the
		// player's details.
		UIButtonControl uiButtonControl = selectCard.AddComponent<UIButtonControl>();
		uiButtonControl.uiRootControl = this;
		uiButtonControl.bSendObject = true;

		playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(oldSeleResule.player[0].PlayerModelID);
		selectCard.GetComponent<CardBackface>().cardPlayerQuality = (EPLAYERQUALITY)playerInfoBase.quality;
		selectCard.GetComponent<CardBackface>().CardPlayerId = oldSeleResule.player[0].PlayerID;
	

		setNeedMoney(need_money,oldSeleResule,money_sprite);
		//set the card show
		dataManager.SetCardInfoByModelId(selectCard.transform, oldSeleResule.player[0].PlayerModelID,1);
		selectCard.transform.FindChild("WhiteMask").GetComponent<UISprite>().alpha = 1;
		//执行卡底白光动画
		selectCard.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().PlayForward();

		selectCard.transform.parent = transform;
		// Turning off the prefab's alpha, scale and position tweens keeps the flight animation
		// from replaying on this card.
		selectCard.GetComponent<TweenAlpha>().enabled = false;
		selectCard.GetComponent<TweenScale>().enabled = false;
		selectCard.GetComponent<TweenPosition>().enabled = false;

		// The angle is reset before the flag is raised, so the spin always starts from 0.
		rotateAngle = 0;
        canRotateLastCard = true;
	}

	/// <summary>
	/// Callback: 最后一张卡旋转动画
	/// </summary>
	void RotateLastCard()
	{
		// One full turn takes 12 fixed steps; at 360 degrees the card gets a short scale tween
		// from 1 to 0.8 after 0.45 s, and its finish shows the bottom buttons.
		rotateAngle += 30f;
		selectCard.transform.eulerAngles = new Vector3(0, rotateAngle, 0);
		//当旋转完成时，控制最后一张卡下蹲 
		if (rotateAngle >= 360f)
		{
			canRotateLastCard = false;
            selectCard.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().PlayForward();

			TweenScale cardTS = selectCard.GetComponent<TweenScale>();
			cardTS.duration = 0.01f;
			cardTS.delay = 0.45f;
			cardTS.from = new Vector3(1, 1, 1);
			cardTS.to = new Vector3(0.8f, 0.8f, 1);
			// A new card is created for every draw, so this handler is added once per card.
			EventDelegate.Add(cardTS.onFinished, OnLastCardScaleFinished);
			cardTS.PlayForward();
		}
	}

    /// <summary>
    /// While rotateNum2 differs from 2 it counts up and spins the card once more; at 2 it only
    /// shows the bottom box if that box is hidden.
    /// </summary>
    void OnLastCardRotateFinished()
    {
        if (rotateNum2 != 2)
        {
            rotateNum2++;
            RotateLastCard();
        }
        else
        {
            if (!bottomInfoBox.activeSelf)
            {
                bottomInfoBox.SetActive(true);
            }
        }
    }

	/// <summary>
	/// show effect
	/// </summary>
	/// <param name="selectionui">Selectionui</param>
	/// <param name="m_playerSelectResults">EPLAYERQUALITY.Player select results</param>
	public void showCard(SelectionUI selectionui, SelectResult m_playerSelectResults)
	{
		// Builds a five-slot spread: four random pool ids with PlayerID 0 in slots 0, 1, 3 and 4,
		// and the server's real card in slot 2. Create4RandomModelId returns five ids, and only
		// the first four are used.
		List<uint> modelIdList = Create4RandomModelId(m_playerSelectResults);

		PlayerSelectInfo[] playerList = new PlayerSelectInfo[5];

		PlayerSelectInfo playerinfo = new PlayerSelectInfo();
		PlayerSelectInfo playerinfo1 = new PlayerSelectInfo();
		PlayerSelectInfo playerinfo2 = new PlayerSelectInfo();
		PlayerSelectInfo playerinfo3 = new PlayerSelectInfo();
		PlayerSelectInfo playerinfo4 = new PlayerSelectInfo();

		playerinfo.PlayerID = 0;
		playerinfo.PlayerModelID = modelIdList[0];

		playerinfo1.PlayerID = 0;
		playerinfo1.PlayerModelID = modelIdList[1];

		playerinfo2 = m_playerSelectResults.player[0];

		playerinfo3.PlayerID = 0;
		playerinfo3.PlayerModelID = modelIdList[2];

		playerinfo4.PlayerID = 0;
		playerinfo4.PlayerModelID = modelIdList[3];
	
		playerList[0] = playerinfo;
		playerList[1] = playerinfo1;
		playerList[2] = playerinfo2;
		playerList[3] = playerinfo3;
		playerList[4] = playerinfo4;

		// The server result's player array is replaced by the spread, so the real card then sits
		// at index 2.
		m_playerSelectResults.player = playerList;

		SelectResult oldRecord = new SelectResult();

		oldRecord.select_id = m_playerSelectResults.select_id;
		oldRecord.PlayerNum = m_playerSelectResults.PlayerNum;
		oldRecord.ErrorNo = m_playerSelectResults.ErrorNo;
		oldRecord.CurrentLuck = m_playerSelectResults.CurrentLuck;
		oldRecord.freetime = m_playerSelectResults.freetime;
        // oldRecord keeps only the real card at player[0]. The array is sized by PlayerNum, which
        // must be at least 1, and any further slots keep their default value.
        oldRecord.player = new PlayerSelectInfo[oldRecord.PlayerNum];
		oldRecord.player[0] = m_playerSelectResults.player[2];

		oldSeleResule = oldRecord;

		PreDownloadPlayerCard(m_playerSelectResults.player);

		// After the shuffle the real card can land in any of the five flight slots.
		m_playerSelectResults.player = UnorderArray(m_playerSelectResults.player);

		SeveralCardsAni(m_playerSelectResults, selectionui);

	}

	/// <summary>
	/// Unorders the array.
	/// </summary>
	/// <param name="arr">Serverdata</param>
	public PlayerSelectInfo[] UnorderArray(PlayerSelectInfo[] arr)
	{
		// Shuffles by drawing from a shrinking front part of arr: each pick copies arr[r] out and
		// moves the last unpicked element into slot r. With [A,B,C,D,E] and r = 1, B is taken and
		// arr becomes [A,E,C,D,E], and the next r comes from 0..3. arr is overwritten along the
		// way. It must not be empty, because the do loop runs its body once before the test.
		PlayerSelectInfo[] arrayInfo = new PlayerSelectInfo[arr.Length];

		int numbers = arr.Length;  
		int factNum = 0;
		int randomNum = 0;
		int index = 0;

		do 
		{   
			randomNum = UnityEngine.Random.Range(0, numbers - factNum);
			int lastindex = numbers - factNum;
			arrayInfo[index++] = arr[randomNum];  
			++factNum;  
			arr[randomNum] = arr[lastindex - 1];
			
		}  while(factNum < numbers);

		return arrayInfo;
	}

	/// <summary>
	/// Pres the preload texture.
	/// </summary>
	/// <param name="players">Players.</param>
	void PreDownloadPlayerCard(PlayerSelectInfo[] players)
	{
		// Starts one image-loading coroutine per player on this component, so the loads stop if
		// this object is deactivated or destroyed.
		foreach (PlayerSelectInfo player in players)
		{
			PlayerInfoBase thisPlayerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(player.PlayerModelID);

			// 因为需要截图克隆，所以这里才用自己独立的图片资源
			StartCoroutine(dataManager.LoadImgAndSetInSprite(thisPlayerInfo.card_img_id));
		}
	}
    
	/// <summary>
	/// Create4s the modelId.
	/// </summary>
	/// <returns>The modelId.</returns>
	/// <param name="result">Result.</param>
	private List<uint> Create4RandomModelId(SelectResult result)
	{
		// Picks ids from the pool's pack list at random with replacement, so repeats are possible.
		// The loop runs while the list holds 4 or fewer, which leaves five ids. An empty pack list
		// makes selectList[0] throw.
		List<uint> modelIdList = new List<uint>();

		SelectPlayer_Info Select_Info = StandardDataScript.GetInstance().GetSelectInfoBySelectId(result.select_id);
		List<uint> selectList = StandardDataScript.GetInstance().GetSelectPackIdListByPackId(Select_Info.select_pack_id);
		int sum = selectList.Count;

		while (modelIdList.Count <= 4)
		{
			int Ranmodelid = UnityEngine.Random.Range(0 , sum);
			modelIdList.Add(selectList[Ranmodelid]);
			Debug.Log("Preview Card Model id = " + selectList[Ranmodelid]);
		}

		return modelIdList;
	}

	/// <summary>
	/// Raises the last card scale finished event.
	/// </summary>
	void OnLastCardScaleFinished()
	{
		//卡片confirm消失的更新
		if (!bottomInfoBox.activeSelf)
		{
			// A single draw labels Continue with tips entry 1025, while the ten draw uses 1026 in
			// CardMoveFinished.
			bottomInfoBox.transform.FindChild("Btn_Continue/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1025);
			bottomInfoBox.SetActive(true);
		}
	}

	/// <summary>
	/// 清除卡牌
	/// </summary>
	private void cleanOneCard()
	{
		// Unity's overloaded bool check skips a card that has already been destroyed.
		if (selectCard) {
			Destroy (selectCard);
		}
	}

	//------------------10连抽特效相关---------------
	/// <summary>
	/// 十连抽
	/// </summary>
	/// <param name="playerInfoQueu"></param>
	/// <param name="selectionUI"></param>
	public void ShowTenCardMove( SelectResult playerInfoQueu , SelectionUI selectionUI )
	{
		// oldSeleResule and playerInfoList both point at the server result. tenCardIndex resets to
		// 0, and the previous ten cards are cleared before the first card is built; the
		// single-draw card is not cleared here.
		oldSeleResule = playerInfoQueu;

        playerInfoList = playerInfoQueu;
		tenCardIndex = 0;
		oldSelecUI = selectionUI;
		cleanTenCard ();
		
		SetTenCardTenMove ();
	}

	//----------------------------清理10连抽卡牌--------------------------------
	/// <summary>
	/// 清理卡牌
	/// </summary>
	private void cleanTenCard()
	{
		// Destroy is deferred to the end of the frame, so childCount does not shrink while this
		// loop walks the children.
		for( int i = 0; i < tencardMoveTran.childCount; i++ )
		{
			Destroy( tencardMoveTran.GetChild( i ).gameObject );
		}
		
		bottomInfoBox.SetActive( false );
	}
	
	//               ****  其中一张卡片出现的特效 *****
	public void SetTenCardTenMove ()
	{
		// An index past the last player means every card has been shown, so nothing is built.
		if( tenCardIndex > playerInfoList.player.Length -1 )
		{
			return;
		}



		//创建卡片，更改位置，应用返回的卡片信息，以及添加触碰事件
		GameObject targetCard = AssetsManager.GetInstance().GetUIObject("SelectCard");
		GameObject goTargetCard = Instantiate(targetCard.gameObject, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as GameObject;
		// Parenting each card under TenCardMove lets cleanTenCard remove it.
		goTargetCard.transform.parent = tencardMoveTran;
		goTargetCard.transform.position = new Vector3 (0, 0, 0);
		goTargetCard.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
		UIButtonControl uiButtonControl = goTargetCard.AddComponent<UIButtonControl>();
		uiButtonControl.uiRootControl = this;
		uiButtonControl.bSendObject = true;
		
		// CardPlayerId is read back in ButtonClick to open the player's details.
		goTargetCard.GetComponent<CardBackface>().CardPlayerId = oldSeleResule.player[tenCardIndex].PlayerID;
		dataManager.SetCardInfoByModelId(goTargetCard.transform, playerInfoList.player[tenCardIndex].PlayerModelID,1);

		//设置选择抽卡消耗的物品类型和数目
		setNeedMoney (need_money, playerInfoList, money_sprite);

		// pereper turn card
		rotateCard = goTargetCard;
		// Child depths are raised by 10 before the flip, and CardMoveFinished lowers them by 10
		// again.
		ChangeRotatingCardDepth( true );
		rotationAngle = 0;
		bRotateTenCard = true;
	}
	
	/// <summary>
	/// Rotates the last card ten.
	/// </summary>
	void RotateLastCardTen() 
	{
		// Uses the same 30-degree steps as RotateLastCard; after 12 steps setCardMove sends the
		// card to its slot.
		rotationAngle += 30f;
		rotateCard.transform.eulerAngles = new Vector3(0, rotationAngle, 0);
		//当旋转完成时，控制最后一张卡下蹲 
		if (rotationAngle >= 360f)
		{
			bRotateTenCard = false;
			setCardMove();
		}

	}

	private void setCardMove()
	{
		// 移动
		Hashtable ht = new Hashtable();
		// The target is movePoints[tenCardIndex], so tenCardIndex must stay below 10.
		ht.Add ( "position", movePoints[tenCardIndex].position );  // movePoints
		ht.Add ( "time", 0.2f );
		// iTween calls the named method by message when the move ends; the scale tween below names
		// ChangeRotatingCardDepth the same way.
		ht.Add ( "oncomplete", "CardMoveFinished" );
		
		iTween.MoveTo( rotateCard, ht );
		
		// 缩放 0.8 - 0.5
		Hashtable ht2 = new Hashtable();
		ht2.Add ( "scale", new Vector3( 0.5f, 0.5f, 0.5f ) );
		ht2.Add ( "time", 0.2f );
		ht2.Add ( "oncomplete", "ChangeRotatingCardDepth" );
		iTween.ScaleTo( rotateCard, ht2 );
		
		// A delay of 0 plays the ten-draw sound right away through the shared delay helper.
		dataManager.DelayDoSomething(delegate()
		                             {
			UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_draw_10", false, false, false);
		}, 0);
	}
	
	// beginRotate 表示是否开始翻牌
	private void ChangeRotatingCardDepth( bool beginRotate )
	{
		// ForwardDepth and BackwardDepth get the same fixed values on every call, while the
		// children shift by +10 or -10. A star at depth 5 sits at 15 during the flip and returns
		// to 5 after the matching false call, so true and false calls must stay paired.
		CardBackface cb = rotateCard.GetComponent<CardBackface>();
		cb.ForwardDepth = 28;
		cb.BackwardDepth = 50;

		int temp = beginRotate ? 10 : -10;
		for( int i = 1; i <= 7; i++ )
		{
			rotateCard.transform.FindChild( "StarList/Star_" + i ).GetComponent< UISprite >().depth += temp;
		}
		rotateCard.transform.FindChild( "num0" ).GetComponent< UISprite >().depth += temp;
		rotateCard.transform.FindChild( "num1" ).GetComponent< UISprite >().depth += temp;
		
		rotateCard.transform.FindChild( "LVText" ).GetComponent< UILabel >().depth += temp;
		rotateCard.transform.FindChild( "Name" ).GetComponent< UILabel >().depth += temp;
		
		rotateCard.transform.FindChild( "Player" ).GetComponent< UISprite >().depth += temp;
		rotateCard.transform.FindChild( "Lv_Bg" ).GetComponent< UISprite >().depth += temp;
		rotateCard.transform.FindChild( "pos" ).GetComponent< UISprite >().depth += temp;
		rotateCard.transform.FindChild( "LV" ).GetComponent< UISprite >().depth += temp;
		rotateCard.transform.FindChild( "Frame" ).GetComponent< UISprite >().depth += temp;
		rotateCard.transform.FindChild( "Backface" ).GetComponent< UISprite >().depth += temp;
	}
	
	// 卡片到达直线点后
	public void AddIndexNum()
	{
		// Only changes the index; the next card appears only when SetTenCardTenMove runs again.
		tenCardIndex++;
	}
	
	// 卡片移动弧形完成
	public void CardMoveFinished()
	{
		// Restores the depths raised in SetTenCardTenMove before any index check.
		ChangeRotatingCardDepth( false );

		//最后1张卡展示完毕(setCardMove()结束，十连抽卡片动画 全部 执行完毕)
		if ( tenCardIndex > playerInfoList.player.Length -1 )
		{
			return;
		}
		
		//卡片confirm消失的更新
		if (tenCardIndex == playerInfoList.player.Length -1)
		{
			// When the card just moved is the last one in the result, Continue is relabelled with
			// tips entry 1026 and the bottom box appears. With ten players, an index of 9 shows it
			// and an index of 10 returns early above.
			bottomInfoBox.transform.FindChild("Btn_Continue/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1026);
			bottomInfoBox.SetActive(true);
		}
	}
	//-----------------------------
}
