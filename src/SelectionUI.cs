/*
 * Runs the player-draw selection screen. It asks the game server for the list of draw entries,
 * builds one card button for each entry the player may open, and sends a draw request once a
 * button is confirmed. The network callbacks OnSelectInfo and OnSelectResultInfo only parse
 * replies into shared fields and raise flags. Update then acts on those flags: it rebuilds the
 * grid, reports a purchase and loads the result screen, or shows an error prompt. Show must run
 * first, because it calls Init to cache the child transforms and subscribes the handlers that Hide
 * removes before it destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectionUI : UIRootControl
{
	/// <summary>
	/// Guards Init so the child lookups run only once per instance.
	/// </summary>
	private bool bInit;

	private DataManager commonDataManager;

	private SelectionDataManager selectionDataManager;

	private Transform prefab_selectionPlayer;

	private UIGrid selectionGrid;

	private List<SelectionPlayerItem> selectionBtnList;

	private UIScrollBar scrollBar;

	/// <summary>
	/// Counts the buttons ShowSelecePlayerList adds; the arrow buttons use it to size each scroll
	/// step.
	/// </summary>
	private uint curOpenSelectionItemNum;

	private UISprite leftArrowBtnSprite;

	private UISprite rightArrowBtnSprite;

	private TweenAlpha leftArrowBtnAlphaTweener;

	private TweenAlpha rightArrowBtnAlphaTweener;

	private Transform btn_ActivitySelectionRankUI;

	private UILabel label_goldCoinNum;

	/// <summary>
	/// Zero means no coin value has been shown yet, so the first update sets the label without
	/// playing the change animation; lastDiamond and lastLuckyValue work the same way.
	/// </summary>
	private uint lastCoin;

	private UILabel label_diamondNum;

	private uint lastDiamond;

	private UILabel label_luckyValue;

	private uint lastLuckyValue;

	private MainUIScence mainUiScence;

	private Transform CardSelectUI;

	private Transform PreSelectionUI;

	/// <summary>
	/// Set by OnSelectInfo and consumed by Update, which rebuilds the buttons and closes the
	/// blocking layer.
	/// </summary>
	private bool bOnSelectInfo;

	/// <summary>
	/// Set by OnSelectResultInfo only when a successful reply lists at least one player; Update
	/// then reports the purchase and opens the result screen.
	/// </summary>
	private bool bOnselectResult;

	/// <summary>
	/// Set when a draw reply carries a non-zero error number; Update clears it and shows a prompt
	/// chosen by m_playerSelectResult.ErrorNo.
	/// </summary>
	private bool hadSelectResultError;

	/// <summary>
	/// Holds the last parsed draw reply, which is read by Update and LoadCardAtlas.
	/// </summary>
	private SelectResult m_playerSelectResult;

	/// <summary>
	/// Stores the entry the player last clicked, so the later confirmation in PromptBoxResponse can
	/// send the draw for that same entry.
	/// </summary>
	private short selectId;

	/// <summary>
	/// Caches the panels, grid, scroll bar, arrows and header labels by hierarchy path, and sets
	/// two label texts from tip strings; every other method assumes these fields are filled.
	/// </summary>
	private void Init()
	{
		if (!bInit)
		{
			bInit = true;
			PreSelectionUI = base.transform.Find("Window_SelectionUI");
			PreSelectionUI.gameObject.SetActive(true);
			CardSelectUI = base.transform.FindChild("CardSelectUI");
			prefab_selectionPlayer = PreSelectionUI.FindChild("Selection_Player");
			selectionGrid = PreSelectionUI.Find("CenterScrollView/Grid").GetComponent<UIGrid>();
			scrollBar = PreSelectionUI.Find("CenterProgressBar").GetComponent<UIScrollBar>();
			leftArrowBtnSprite = PreSelectionUI.FindChild("LeftArrowBtn").GetComponent<UISprite>();
			rightArrowBtnSprite = PreSelectionUI.FindChild("RightArrowBtn").GetComponent<UISprite>();
			leftArrowBtnAlphaTweener = PreSelectionUI.FindChild("LeftArrowBtn").GetComponent<TweenAlpha>();
			rightArrowBtnAlphaTweener = PreSelectionUI.FindChild("RightArrowBtn").GetComponent<TweenAlpha>();
			label_diamondNum = base.transform.Find("header/MoneyInfo/PayUI_diamond/Text_Box/Label").GetComponent<UILabel>();
			label_goldCoinNum = base.transform.Find("header/MoneyInfo/PayUI_money/Text_Box/Label").GetComponent<UILabel>();
			label_luckyValue = base.transform.Find("header/MoneyInfo/PayUI_luckyValue/Text_Box/Label").GetComponent<UILabel>();
			btn_ActivitySelectionRankUI = PreSelectionUI.FindChild("Btn_ActivitySelectionRankUI");
			btn_ActivitySelectionRankUI.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2059);
			base.transform.FindChild("header/Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11025);
			commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
			selectionDataManager = SelectionDataManager.GetInstance();
		}
	}

	/// <summary>
	/// Hides the other UI pages and registers Hide so it runs when pages are hidden. It then opens
	/// a blocking layer and requests the entry list; the layer stays up until Update handles the
	/// reply.
	/// </summary>
	public void Show(object param = null)
	{
		UIPageManager.GetInstance().HideUiPages();
		UIPageManager.GetInstance().OnUIPageHide += Hide;
		base.gameObject.SetActive(true);
		// On the first Show the field is still null, so this check fails; Init then finds the
		// panel and activates it itself.
		if ((bool)PreSelectionUI)
		{
			PreSelectionUI.gameObject.SetActive(true);
		}
		Init();
		addEvent();
		commonDataManager.OpenBlocklayer(NGUITools.GetRoot(base.gameObject).transform, UnityHelp.GetTipsStringById(136), 1f, 100);
		sendSelectPacket();
	}

	/// <summary>
	/// Undoes Show in the reverse order: it unsubscribes from the page and network events, empties
	/// the grid, destroys this object and unloads the screen's atlas.
	/// </summary>
	public void Hide()
	{
		UIPageManager.GetInstance().OnUIPageHide -= Hide;
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.SelectionUI);
		CleanEvent();
		CleanGrid();
		base.gameObject.SetActive(false);
		CardSelectUI.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(base.gameObject);
		MainWindowManager.GetInstance().noMainBtnPage = true;
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("SelectUIAtlas");
	}

	/// <summary>
	/// Rebuilds the grid from the current entry list and refreshes the money and lucky labels; it
	/// runs as a coroutine started from Update.
	/// </summary>
	public IEnumerator UpdateSelectBtns()
	{
		CleanGrid();
		ShowSelecePlayerList();
		// The grid fits three buttons, so the arrows are activated only when more than three
		// entries exist.
		if (StandardDataScript.GetInstance().GetSelectPlayaerInfoList().Count > 3)
		{
			PreSelectionUI.FindChild("LeftArrowBtn").gameObject.SetActive(true);
			PreSelectionUI.FindChild("RightArrowBtn").gameObject.SetActive(true);
		}
		UpdateMoneyInfo();
		UpdateSelectBtnMoneyInfo();
		yield return null;
	}

	/// <summary>
	/// Creates a button for each entry that passes the time and unlock checks, in the order set by
	/// ToSort. It also toggles the rank button and wires the scroll bar to the arrow fade tweens.
	/// </summary>
	private void ShowSelecePlayerList()
	{
		List<SelectPlayer_Info> selectPlayaerInfoList = StandardDataScript.GetInstance().GetSelectPlayaerInfoList();
		selectPlayaerInfoList = ToSort(selectPlayaerInfoList);
		selectionBtnList = new List<SelectionPlayerItem>();
		bool flag = false;
		for (int i = 0; i < selectPlayaerInfoList.Count; i++)
		{
			SelectPlayer_Info selectionDataBySelectId = SelectionDataManager.GetInstance().GetSelectionDataBySelectId(selectPlayaerInfoList[i].select_id);
			// Skips entries that have an opening time but whose activity time has run out.
			if (selectionDataBySelectId.activityRestTime <= 0 && selectPlayaerInfoList[i].open_time != 0)
			{
				continue;
			}
			// A type-4 entry enables the rank button and is recorded as the current activity
			// entry.
			if (selectPlayaerInfoList[i].select_type == 4)
			{
				flag = true;
				SelectionDataManager.GetInstance().curActivitySelectionID = selectPlayaerInfoList[i].select_id;
			}
			// Requirement 0 is always open, 1 needs the VIP level and 2 needs the group level to
			// reach requirement_value; any other requirement is never shown.
			if (selectPlayaerInfoList[i].open_requirement == 0)
			{
				AddItem(selectPlayaerInfoList[i].select_id);
				curOpenSelectionItemNum++;
			}
			else if (selectPlayaerInfoList[i].open_requirement == 1 && RoleManager.getInstance().GetVipLV() >= selectPlayaerInfoList[i].requirement_value)
			{
				AddItem(selectPlayaerInfoList[i].select_id);
				curOpenSelectionItemNum++;
			}
			else if (selectPlayaerInfoList[i].open_requirement == 2 && RoleManager.getInstance().GetGroupLv() >= selectPlayaerInfoList[i].requirement_value)
			{
				AddItem(selectPlayaerInfoList[i].select_id);
				curOpenSelectionItemNum++;
			}
		}
		selectionGrid.Reposition();
		btn_ActivitySelectionRankUI.gameObject.SetActive(flag);
		// Restores the scroll position saved by the listener below, so reopening the screen keeps
		// the previous position.
		scrollBar.value = selectionDataManager.lastScrollValue;
		EventDelegate.Add(scrollBar.onChange, delegate
		{
			selectionDataManager.lastScrollValue = scrollBar.value;
			int count = selectionBtnList.Count;
			// With five buttons the left arrow fades in once the value passes 0.2, and the right
			// arrow stays visible while the value is below 0.8.
			if (count > 3 && scrollBar.value > 1f / (float)count)
			{
				if (!leftArrowBtnAlphaTweener.enabled)
				{
					leftArrowBtnSprite.alpha = 0f;
					leftArrowBtnAlphaTweener.ResetToBeginning();
					leftArrowBtnAlphaTweener.PlayForward();
				}
			}
			else if (leftArrowBtnAlphaTweener.enabled)
			{
				leftArrowBtnAlphaTweener.enabled = false;
				leftArrowBtnSprite.alpha = 0f;
			}
			if (count > 3 && scrollBar.value < 1f - 1f / (float)count)
			{
				if (!rightArrowBtnAlphaTweener.enabled)
				{
					rightArrowBtnSprite.alpha = 0f;
					rightArrowBtnAlphaTweener.ResetToBeginning();
					rightArrowBtnAlphaTweener.PlayForward();
				}
			}
			else if (rightArrowBtnAlphaTweener.enabled)
			{
				rightArrowBtnAlphaTweener.enabled = false;
				rightArrowBtnSprite.alpha = 0f;
			}
		});
	}

	/// <summary>
	/// Clones the hidden template button into the grid and lets SelectionPlayerItem fill in the
	/// card for the given entry.
	/// </summary>
	private void AddItem(uint selectId)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab_selectionPlayer.gameObject) as GameObject;
		gameObject.transform.parent = selectionGrid.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = new Vector3(0f, -15.5f, 0f);
		gameObject.SetActive(true);
		SelectionPlayerItem component = gameObject.GetComponent<SelectionPlayerItem>();
		component.SetCardImg(this, selectId);
		selectionBtnList.Add(component);
	}

	/// <summary>
	/// Refreshes each button's cost and the lucky-value label, and marks this screen as shown in
	/// the page manager's list.
	/// </summary>
	public void UpdateSelectBtnMoneyInfo()
	{
		for (int i = 0; i < selectionBtnList.Count; i++)
		{
			selectionBtnList[i].SetCardCostInfo(this, selectionBtnList[i].selectPlayerID);
		}
		UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.SelectionUI);
		if (lastLuckyValue != 0 && lastLuckyValue != selectionDataManager.CurLuckyValue)
		{
			UnityHelp.PlayValueChangeAnimation(label_luckyValue);
		}
		label_luckyValue.text = selectionDataManager.CurLuckyValue.ToString();
		lastLuckyValue = selectionDataManager.CurLuckyValue;
	}

	/// <summary>
	/// Shows diamonds and coins. Values from ten million up are divided by 10000 and followed by a
	/// tip-string suffix; for example, 12,345,678 becomes "1234" plus that suffix.
	/// </summary>
	public void UpdateMoneyInfo()
	{
		uint playerDiamond = RoleManager.getInstance().GetPlayerDiamond();
		if (lastDiamond != 0 && lastDiamond != playerDiamond)
		{
			UnityHelp.PlayValueChangeAnimation(label_diamondNum);
		}
		if (playerDiamond >= 10000000)
		{
			label_diamondNum.text = (int)(playerDiamond / 10000) + UnityHelp.GetTipsStringById(1018);
		}
		else
		{
			label_diamondNum.text = playerDiamond.ToString();
		}
		lastDiamond = playerDiamond;
		uint playerMoney = RoleManager.getInstance().GetPlayerMoney();
		if (lastCoin != 0 && lastCoin != playerMoney)
		{
			UnityHelp.PlayValueChangeAnimation(label_goldCoinNum);
		}
		if (playerMoney >= 10000000)
		{
			label_goldCoinNum.text = (int)(playerMoney / 10000) + UnityHelp.GetTipsStringById(1018);
		}
		else
		{
			label_goldCoinNum.text = playerMoney.ToString();
		}
		lastCoin = playerMoney;
	}

	/// <summary>
	/// Destroys every grid child and detaches them all at once, because Destroy takes effect only
	/// at the end of the frame and Reposition would otherwise still see the old children.
	/// </summary>
	private void CleanGrid()
	{
		for (int i = 0; i < selectionGrid.transform.childCount; i++)
		{
			selectionBtnList.Clear();
			UnityEngine.Object.Destroy(selectionGrid.transform.GetChild(i).gameObject);
		}
		selectionGrid.transform.DetachChildren();
	}

	private void addEvent()
	{
		NetWorkManager.GetInstance().OnSelectInfo += OnSelectInfo;
		NetWorkManager.GetInstance().OnSelectResultInfo += OnSelectResultInfo;
	}

	private void CleanEvent()
	{
		NetWorkManager.GetInstance().OnSelectInfo -= OnSelectInfo;
		NetWorkManager.GetInstance().OnSelectResultInfo -= OnSelectResultInfo;
	}

	/// <summary>
	/// Builds the entry-list request. The four-byte constant goes at offset 0, the body length at
	/// offset 4, the message number 200 at offset 6, and one zero byte after that.
	/// </summary>
	public void sendSelectPacket()
	{
		NetBitStream netBitStream = new NetBitStream();
		byte[] array = new byte[1024];
		array.Initialize();
		BitConverter.GetBytes(305419896u).CopyTo(array, 0);
		int num = 0;
		num += 6;
		BitConverter.GetBytes((ushort)200).CopyTo(array, num);
		num += 2;
		array[num] = 0;
		num++;
		if (num >= 4)
		{
			// With num at 9, the length written at offset 4 is 5, which counts the bytes that
			// follow the first four.
			BitConverter.GetBytes((ushort)(num - 4)).CopyTo(array, 4);
		}
		else
		{
			return;
		}
		netBitStream.BYTES = array;
		netBitStream.BodyLength = num - 4;
		NetWorkManager.GetInstance().SendToGameServer(netBitStream);
		Debug.Log("sendSelectPacket");
	}

	/// <summary>
	/// Parses a two-byte entry count. Each record that follows is 19 bytes: id, luck, daily free
	/// times (two bytes each), a first-draw flag (one byte), then free_time, activityRestTime and
	/// countDownTime (four bytes each).
	/// </summary>
	private void OnSelectInfo(byte[] buffer)
	{
		int startIndex = 0;
		short num = BitConverter.ToInt16(buffer, startIndex);
		Debug.Log("OnSelectInfo num = " + num);
		if (num <= 0)
		{
			return;
		}
		startIndex += 2;
		for (int i = 0; i < num; i++)
		{
			short num2 = BitConverter.ToInt16(buffer, startIndex);
			startIndex += 2;
			SelectPlayer_Info selectPlayer_Info = new SelectPlayer_Info();
			selectPlayer_Info.select_id = (uint)num2;
			selectPlayer_Info.reward_luck = BitConverter.ToUInt16(buffer, startIndex);
			startIndex += 2;
			// Every record overwrites the shared lucky value, so the last record's value is the
			// one that stays.
			selectionDataManager.CurLuckyValue = selectPlayer_Info.reward_luck;
			selectPlayer_Info.free_times_everyday = BitConverter.ToUInt16(buffer, startIndex);
			startIndex += 2;
			selectPlayer_Info.bFirstSelect = buffer[startIndex];
			startIndex++;
			selectPlayer_Info.free_time = BitConverter.ToUInt32(buffer, startIndex);
			startIndex += 4;
			// A non-zero free_time is increased by 10; zero stays zero, so free_time checks
			// elsewhere still treat it as zero.
			if (selectPlayer_Info.free_time > 0)
			{
				selectPlayer_Info.free_time += 10;
			}
			selectPlayer_Info.activityRestTime = BitConverter.ToUInt32(buffer, startIndex);
			startIndex += 4;
			selectPlayer_Info.countDownTime = BitConverter.ToUInt32(buffer, startIndex);
			startIndex += 4;
			SelectionDataManager.GetInstance().UpdateSelectionData(selectPlayer_Info);
		}
		bOnSelectInfo = true;
		Debug.Log("getOnseleInfo");
	}

	/// <summary>
	/// Acts on the flags raised by the network callbacks and on RoleManager's refresh flag. Each
	/// flag is cleared before its work runs, so each reply is handled once.
	/// </summary>
	private void Update()
	{
		if (RoleManager.getInstance().isRefreshPlayerInfo)
		{
			RoleManager.getInstance().isRefreshPlayerInfo = false;
			UpdateMoneyInfo();
		}
		if (bOnSelectInfo)
		{
			bOnSelectInfo = false;
			StartCoroutine(UpdateSelectBtns());
			commonDataManager.CloseBlocklayer();
		}
		if (bOnselectResult)
		{
			bOnselectResult = false;
			SelectPlayer_Info selectInfoBySelectId = StandardDataScript.GetInstance().GetSelectInfoBySelectId(selectId);
			// Draw types 3, 4 and 5 are reported to the TalkingData plugin as one purchase at
			// price_now; other types are not reported.
			if (selectInfoBySelectId.select_type == 3)
			{
				GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.Selection_LowOne.ToString(), 1u, selectInfoBySelectId.price_now);
			}
			else if (selectInfoBySelectId.select_type == 4)
			{
				GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.Selection_HighOne.ToString(), 1u, selectInfoBySelectId.price_now);
			}
			else if (selectInfoBySelectId.select_type == 5)
			{
				GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.Selection_Perfect.ToString(), 1u, selectInfoBySelectId.price_now);
			}
			StartCoroutine(LoadCardAtlas());
		}
		if (!hadSelectResultError)
		{
			return;
		}
		hadSelectResultError = false;
		commonDataManager.CloseBlocklayer();
		// Error 74 reuses the prompt that ChooseCardClien shows when the roster is full (tag 2),
		// and error 11 reuses the low-diamond prompt (tag 11). Any other error gets a prompt that
		// can only be closed.
		switch (m_playerSelectResult.ErrorNo)
		{
		case 74:
			UnityHelp.ShowPromptBoxByErrorID(this, 2, (short)m_playerSelectResult.ErrorNo, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE, -1, -1, UnityHelp.GetTipsStringById(1020), UnityHelp.GetTipsStringById(1021), string.Empty);
			break;
		case 11:
			UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029));
			break;
		default:
			UnityHelp.ShowPromptBoxByErrorID(this, (short)m_playerSelectResult.ErrorNo, (short)m_playerSelectResult.ErrorNo, null, null, PROMPTBOXTYPE.ONLY_CLOSE, -1, -1, string.Empty, string.Empty, string.Empty);
			break;
		}
	}

	/// <summary>
	/// Opens the blocking layer and sends message 204 with the two-byte entry id. The layer stays
	/// up until LoadCardAtlas or the error branch in Update closes it.
	/// </summary>
	public void sendPlayerSelectPacket(short selectId)
	{
		Debug.Log("sendPlayerSelectPacket " + selectId);
		commonDataManager.OpenBlocklayer(NGUITools.GetRoot(base.gameObject).transform, string.Empty, 1f, 100);
		NetBitStream netBitStream = new NetBitStream();
		byte[] array = new byte[1024];
		array.Initialize();
		BitConverter.GetBytes(305419896u).CopyTo(array, 0);
		int num = 0;
		num += 6;
		BitConverter.GetBytes((ushort)204).CopyTo(array, num);
		num += 2;
		BitConverter.GetBytes(selectId).CopyTo(array, num);
		num += 2;
		array[num] = 0;
		num++;
		if (num >= 4)
		{
			// Here num ends at 11, so the length field is 7.
			BitConverter.GetBytes((ushort)(num - 4)).CopyTo(array, 4);
		}
		else
		{
			return;
		}
		netBitStream.BYTES = array;
		netBitStream.BodyLength = num - 4;
		NetWorkManager.GetInstance().SendToGameServer(netBitStream);
	}

	/// <summary>
	/// Reads a four-byte error number. On success it then reads the id (2 bytes), freetime (4),
	/// luck (2), a one-byte player count, and 13 bytes per player: id (8), model id (4) and a card
	/// flag (1).
	/// </summary>
	private void OnSelectResultInfo(byte[] buffer)
	{
		Debug.Log("get OnSelectResultInfo");
		m_playerSelectResult = default(SelectResult);
		int startIndex = 0;
		m_playerSelectResult.ErrorNo = BitConverter.ToInt32(buffer, startIndex);
		if (m_playerSelectResult.ErrorNo != 0)
		{
			hadSelectResultError = true;
			return;
		}
		startIndex += 4;
		m_playerSelectResult.select_id = BitConverter.ToInt16(buffer, startIndex);
		startIndex += 2;
		m_playerSelectResult.freetime = BitConverter.ToInt32(buffer, startIndex);
		startIndex += 4;
		m_playerSelectResult.CurrentLuck = BitConverter.ToInt16(buffer, startIndex);
		startIndex += 2;
		m_playerSelectResult.PlayerNum = buffer[startIndex];
		startIndex++;
		Debug.Log("OnSelectResultInfo num = " + m_playerSelectResult.PlayerNum);
		// A successful reply with no players raises no flag, so the screen does nothing further.
		if (m_playerSelectResult.PlayerNum <= 0)
		{
			return;
		}
		m_playerSelectResult.player = new PlayerSelectInfo[m_playerSelectResult.PlayerNum];
		for (int i = 0; i < m_playerSelectResult.PlayerNum; i++)
		{
			m_playerSelectResult.player[i].PlayerID = BitConverter.ToUInt64(buffer, startIndex);
			startIndex += 8;
			m_playerSelectResult.player[i].PlayerModelID = BitConverter.ToUInt32(buffer, startIndex);
			startIndex += 4;
			m_playerSelectResult.player[i].bCardFlag = BitConverter.ToBoolean(buffer, startIndex);
			startIndex++;
		}
		bOnselectResult = true;
	}

	/// <summary>
	/// Bubble-sorts the list in place and returns the same list. Type-6 entries swap only with each
	/// other, so higher ids come first, and they never swap with other types. Otherwise a higher
	/// type moves ahead, except that type 3 yields only to type 5; for example [4,5] swaps, [3,5]
	/// swaps, and [3,4] stays as it is.
	/// </summary>
	public List<SelectPlayer_Info> ToSort(List<SelectPlayer_Info> selectList)
	{
		for (int i = 1; i < selectList.Count; i++)
		{
			for (int j = 0; j < selectList.Count - i; j++)
			{
				if (selectList[j].select_type == 6 || selectList[j + 1].select_type == 6)
				{
					if (selectList[j].select_id < selectList[j + 1].select_id && selectList[j].select_type == 6 && selectList[j + 1].select_type == 6)
					{
						SelectPlayer_Info value = default(SelectPlayer_Info);
						value = selectList[j];
						selectList[j] = selectList[j + 1];
						selectList[j + 1] = value;
					}
					continue;
				}
				if (selectList[j].select_type < selectList[j + 1].select_type && (selectList[j].select_type != 3 || selectList[j + 1].select_type == 5))
				{
					SelectPlayer_Info value2 = default(SelectPlayer_Info);
					value2 = selectList[j];
					selectList[j] = selectList[j + 1];
					selectList[j + 1] = value2;
				}
			}
		}
		return selectList;
	}

	/// <summary>
	/// Dispatches NGUI button clicks by object name; clone buttons come from AddItem.
	/// </summary>
	public override void ButtonClick(string btnName, GameObject gameobjcet)
	{
		switch (btnName)
		{
		case "Selection_Player(Clone)":
		{
			SelectionPlayerItem component = gameobjcet.GetComponent<SelectionPlayerItem>();
			if (component != null)
			{
				selectId = (short)component.selectPlayerID;
				ChooseCardClien(component);
			}
			break;
		}
		case "Btn_PrevCards":
		{
			// The preview button sits two levels below its card, so the card component is found on
			// the grandparent.
			SelectionPlayerItem component = gameobjcet.transform.parent.parent.GetComponent<SelectionPlayerItem>();
			if (component != null)
			{
				commonDataManager.OpenFunctionUI("SelectionPrevUI", component.local_select_info);
			}
			break;
		}
		case "Btn_Add_diamond":
			commonDataManager.OpenFunctionUI("Recharge_UI");
			break;
		case "Btn_Add_money":
			commonDataManager.OpenFunctionUI("BuyGoldCoinUI");
			break;
		case "LeftArrowBtn":
			// Each click moves the bar by one button: with five open entries the step is 1/(5-3) =
			// 0.5.
			scrollBar.value -= 1f / (float)(curOpenSelectionItemNum - 3);
			break;
		case "RightArrowBtn":
			scrollBar.value += 1f / (float)(curOpenSelectionItemNum - 3);
			break;
		case "Btn_ActivitySelectionRankUI":
			if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1333)
			{
				commonDataManager.OpenFunctionUI("SelectionRankUI", null, null, new float[3] { 0f, -39.8f, 0f }, new float[3] { 0.9f, 0.9f, 0.9f });
			}
			else
			{
				commonDataManager.OpenFunctionUI("SelectionRankUI", null, null, new float[3] { 0f, -39.8f, 0f });
			}
			break;
		}
	}

	/// <summary>
	/// Checks the roster size and the player's funds for the entry's payment type before sending.
	/// Entry types 3 and 4 send at once only when countDownTime is positive and free_time is zero;
	/// otherwise they ask for confirmation under tag 1, as type 5 always does.
	/// </summary>
	private void ChooseCardClien(SelectionPlayerItem selectplayerItem)
	{
		SelectPlayer_Info local_select_info = selectplayerItem.local_select_info;
		SelectPlayer_Info select_Info = selectplayerItem.select_Info;
		// With 100 or more roles, it shows the same three-button prompt (tag 2) that the server's
		// error 74 triggers.
		int count = RoleManager.getInstance().m_AllRole.Count;
		if (count >= 100)
		{
			UnityHelp.ShowPromptBoxByErrorID(this, 2, 74, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE, -1, -1, UnityHelp.GetTipsStringById(1020), UnityHelp.GetTipsStringById(1021), string.Empty);
			return;
		}
		int seleMoneyType = selectplayerItem.seleMoneyType;
		if (seleMoneyType == 1)
		{
			// Payment type 1 is blocked when no daily free draws remain and the gold price is
			// non-zero, and also when the player's coins are below price_gold.
			if (select_Info.free_times_everyday <= 0 && local_select_info.price_gold != 0)
			{
				UnityHelp.ShowNoteUIByErrorID(this, 77);
				return;
			}
			if (RoleManager.getInstance().GetPlayerMoney() < local_select_info.price_gold)
			{
				UnityHelp.ShowPromptBoxByErrorID(this, 12, 12, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(19001), UnityHelp.GetTipsStringById(119), string.Empty);
				return;
			}
		}
		else if (seleMoneyType == 2)
		{
			// Payment type 2 blocks only when diamonds are below price_now and either free_time is
			// non-zero or the entry is type 5.
			if (RoleManager.getInstance().GetPlayerDiamond() < local_select_info.price_now && (select_Info.free_time != 0 || local_select_info.select_type == 5))
			{
				UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029));
				return;
			}
		}
		else if (seleMoneyType == 3 && selectionDataManager.CurLuckyValue < local_select_info.price_gold)
		{
			UnityHelp.ShowNoteUIByErrorID(this, 162);
			return;
		}
		// If the type-3 entry sends directly, the guide is advanced first.
		if (local_select_info.select_type == 3)
		{
			if (select_Info.countDownTime > 0 && select_Info.free_time <= 0)
			{
				GuideDataManager.GetInstance().ClickTriggerNextGuide();
				sendPlayerSelectPacket(selectId);
			}
			else
			{
				string text = local_select_info.price_now.ToString();
				UnityHelp.ShowPromptBoxByErrorID(this, 1, 13, new string[1] { text });
			}
		}
		else if (local_select_info.select_type == 5)
		{
			string text2 = local_select_info.price_now.ToString();
			UnityHelp.ShowPromptBoxByErrorID(this, 1, 14, new string[1] { text2 });
		}
		else if (local_select_info.select_type == 4)
		{
			if (select_Info.countDownTime > 0 && select_Info.free_time <= 0)
			{
				sendPlayerSelectPacket(selectId);
			}
			else
			{
				string text3 = local_select_info.price_now.ToString();
				UnityHelp.ShowPromptBoxByErrorID(this, 1, 130, new string[2]
				{
					text3,
					local_select_info.select_name
				});
			}
		}
		else
		{
			// Entry types other than 3, 4 and 5 send without any confirmation.
			sendPlayerSelectPacket(selectId);
		}
	}

	/// <summary>
	/// Handles prompt answers by tag. Tag 1 confirms a draw for selectId, tag 2 opens training or a
	/// player list, tag 11 opens recharge, and tag 12 opens coin purchase. Any other tag is
	/// ignored.
	/// </summary>
	public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
	{
		if (msgTag == 1)
		{
			switch (resultTag)
			{
			case PROMPTBOXTAG.CLOSE:
				break;
			case PROMPTBOXTAG.DETERMINE:
				sendPlayerSelectPacket(selectId);
				break;
			case PROMPTBOXTAG.CANCLE:
				break;
			}
		}
		else if (msgTag == 2)
		{
			switch (resultTag)
			{
			case PROMPTBOXTAG.CLOSE:
				break;
			case PROMPTBOXTAG.DETERMINE:
				commonDataManager.OpenFunctionUI("PosTraining");
				break;
			case PROMPTBOXTAG.CANCLE:
				commonDataManager.OpenFunctionUI("PlayerChooseListUI", 2);
				break;
			case PROMPTBOXTAG.MIDDLE:
				commonDataManager.OpenFunctionUI("PlayerChooseListUI", 4);
				break;
			}
		}
		else if (msgTag == 11)
		{
			switch (resultTag)
			{
			case PROMPTBOXTAG.CANCLE:
				break;
			case PROMPTBOXTAG.DETERMINE:
				commonDataManager.OpenFunctionUI("Recharge_UI", 1);
				break;
			}
		}
		else
		{
			if (msgTag != 12)
			{
				return;
			}
			switch (resultTag)
			{
			case PROMPTBOXTAG.CANCLE:
				break;
			case PROMPTBOXTAG.DETERMINE:
				commonDataManager.OpenFunctionUI("BuyGoldCoinUI");
				break;
			}
		}
	}

	/// <summary>
	/// Loads the result atlases and card UI bundles only if they are missing, then swaps the
	/// selection panel for the card panel and closes the blocking layer.
	/// </summary>
	private IEnumerator LoadCardAtlas()
	{
		if (!AssetsManager.GetInstance().IsExistUIAtlas("SelectionResultBgAtlas"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectionResultBgAtlas", "ui/SelectionResultBgAtlas.unity3d"));
		}
		if (!AssetsManager.GetInstance().IsExistUIAtlas("SelectionResultFXAtlas"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectionResultFXAtlas", "ui/SelectionResultFXAtlas.unity3d"));
		}
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SelectCard"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectCard", "sceneUI/MainUI/SelectCard.unity3d"));
		}
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.SelectionUI);
		commonDataManager.CloseBlocklayer();
		PreSelectionUI.gameObject.SetActive(false);
		CardSelectUI.GetComponent<SelectionCardUI>().Show();
		// A one-player result uses the single-card reveal and its sound; any other count uses the
		// ShowTenCardMove path with its own sound.
		if (m_playerSelectResult.PlayerNum == 1)
		{
			if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_draw"))
			{
				yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_draw", "sound/sfx_draw.unity3d"));
			}
			CardSelectUI.GetComponent<SelectionCardUI>().showCard(this, m_playerSelectResult);
		}
		else
		{
			if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_draw_10"))
			{
				yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_draw_10", "sound/sfx_draw_10.unity3d"));
			}
			CardSelectUI.GetComponent<SelectionCardUI>().ShowTenCardMove(m_playerSelectResult, this);
		}
	}
}
