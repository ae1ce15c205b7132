/*
 * Shows a scrollable list of the team's players so that one can be chosen for the training slot
 * passed to Show. Show resets the list and starts a coroutine that loads the CommonListItemUI
 * asset bundle if needed. SetData then builds TrainingPlayerInfo rows from RoleManager, tags them
 * from PlayerUpgradeManager's training records, bubble-sorts them and binds them to CommonList
 * with SetItem and OnClickItem as callbacks. A chosen row goes through findNowClickPlayer, which
 * accepts at once or asks for confirmation answered in PromptBoxResponse, and acceptance ends in
 * ClickedPlayer, which hides this window and hands the ID to the parent PlayerUpUI. Update redraws
 * the current row whenever RoleManager raises its refresh flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerUpGradeChooseUI : UIRootControl
{
	/// <summary>
	/// CommonList calls this to draw one row. A row keeps its select button when the player has a
	/// training record with status 1 or more (listSortStatus 1) or TrainingClick is 1; otherwise
	/// the pattern hides the button. trainingStatus 1 and 2 each add a different tip text, and 0
	/// adds none.
	/// </summary>
	private void SetItem(Transform item, object data)
	{
		TrainingPlayerInfo trainingPlayerInfo = (TrainingPlayerInfo)data;
		CommonListItemUI.Custom_Pattern pattern = new CommonListItemUI.Custom_Pattern();
		if (trainingPlayerInfo.listSortStatus == 1 || trainingPlayerInfo.TrainingClick == 1)
		{
			item.Find("Button/Select_Btn").gameObject.SetActive(true);
		}
		else
		{
			pattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_HIDE;
		}
		if (trainingPlayerInfo.trainingStatus > 0)
		{
			if (trainingPlayerInfo.trainingStatus == 1)
			{
				pattern.Info_Text = UnityHelp.GetTipsStringById(105);
			}
			else if (trainingPlayerInfo.trainingStatus == 2)
			{
				pattern.Info_Text = UnityHelp.GetTipsStringById(57);
			}
		}
		// The icon flag is OR-ed in so it combines with the hide flag set above instead of
		// replacing it.
		pattern.button_type |= CommonListItemUI.eBUTTON_TYPE.eBTN_ICON;
		item.GetComponent<CommonListItemUI>().ShowPlayer(trainingPlayerInfo.teamPlayer.player.PlayerID, pattern, this.commonList, null);
		// With its collider disabled, the row object itself no longer receives clicks.
		item.GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	/// Dispatches on the button name: Icon opens the player detail window with the player's real
	/// data, Self_Btn starts the selection flow, and any other name or null is ignored.
	/// </summary>
	private void OnClickItem(Transform item, object data, string btnName)
	{
		string text = btnName;
		if (text != null)
		{
			if (!(text == "Icon"))
			{
				if (text == "Self_Btn")
				{
					this.findNowClickPlayer(item);
				}
			}
			else
			{
				PlayerInfo playerRealDataByID = RoleManager.getInstance().GetPlayerRealDataByID(item.GetComponent<CommonListItemUI>().playerID);
				this.commonDataManager.OpenFunctionUI("PlayerDetailInfoUI", playerRealDataByID, null, null, null, null);
			}
		}
	}

	/// <summary>
	/// PlayerUpUI is refreshed after Hide has already shown it again.
	/// </summary>
	public override void ButtonClick(string btnName)
	{
		if (btnName == "Btn_Back")
		{
			this.Hide();
			base.transform.parent.GetComponent<PlayerUpUI>().SetPlayerUpUIInfo();
		}
	}

	/// <summary>
	/// Only a slot whose record has TrainingStatus 2 asks for confirmation before its player is
	/// replaced; every other status accepts the chosen player at once. The toggle is switched off
	/// while the prompt is open and switched back on only on confirmation, so cancelling leaves the
	/// row unchecked.
	/// </summary>
	private void findNowClickPlayer(Transform selectedItem)
	{
		PlayerTrainingInfo trainingPosInfoByPos = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(this.oldPlayerTranPos);
		int trainingStatus = trainingPosInfoByPos.TrainingStatus;
		if (trainingStatus != 2)
		{
			this.ClickedPlayer(selectedItem.GetComponent<CommonListItemUI>().playerID);
		}
		else
		{
			this.selectedListItem = selectedItem;
			TeamPlayerInfo teamPlayerByID = RoleManager.getInstance().GetTeamPlayerByID(this.selectedListItem.GetComponent<CommonListItemUI>().playerID);
			PlayerInfoBase playerBaseInfoByID = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamPlayerByID.player.PlayerModelID);
			// The name in the prompt is taken from the player currently in the slot.
			PlayerInfoBase playerBaseInfoByID2 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(RoleManager.getInstance().GetTeamPlayerByID(trainingPosInfoByPos.TrainingPlayerID).player.PlayerModelID);
			string colorNameByQuality = PublicFunction.GetInstance().GetColorNameByQuality(playerBaseInfoByID2.player_name, playerBaseInfoByID2.quality);
			string colorNameByQuality2 = PublicFunction.GetInstance().GetColorNameByQuality(playerBaseInfoByID.player_name, playerBaseInfoByID.quality);
			// Tip 24014 is the format string: argument 0 is the slot player's coloured name and
			// argument 1 the newly chosen player's.
			string msg = string.Format(PublicFunction.GetInstance().RemoveZero(UnityHelp.GetTipsStringById(24014)), colorNameByQuality, colorNameByQuality2);
			// Tag 1 is the value PromptBoxResponse matches to recognise this request.
			UnityHelp.ShowPromptBoxByMsg(this, 1, msg, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, string.Empty, string.Empty, string.Empty, 0);
			this.selectedListItem.GetComponent<UIToggle>().value = false;
		}
	}

	/// <summary>
	/// Only DETERMINE acts: it restores the toggle and commits the row stored by
	/// findNowClickPlayer, so selectedListItem must still point at that row.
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
				this.selectedListItem.GetComponent<UIToggle>().value = true;
				this.ClickedPlayer(this.selectedListItem.GetComponent<CommonListItemUI>().playerID);
				break;
			case PROMPTBOXTAG.CANCLE:
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Hide runs first, which also shows PlayerUpUI again, before the parent receives the new ID.
	/// The slot's previous player is removed from SelectPlayerNotTrainIdList, so SortRoleList
	/// includes them again the next time the list is built.
	/// </summary>
	public void ClickedPlayer(ulong playerID)
	{
		GuideDataManager.GetInstance().ClickTriggerNextGuide();
		this.Hide();
		PlayerTrainingInfo trainingPosInfoByPos = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(this.oldPlayerTranPos);
		if (trainingPosInfoByPos.TrainingPlayerID != 0uL)
		{
			PlayerUpgradeManager.GetInstance().SelectPlayerNotTrainIdList.Remove(trainingPosInfoByPos.TrainingPlayerID);
		}
		base.transform.parent.GetComponent<PlayerUpUI>().SetPlayerInfoAfterChoosePlayer(playerID);
	}

	/// <summary>
	/// oldPosID must name a slot that PlayerUpgradeManager can return, because findNowClickPlayer
	/// and ClickedPlayer look it up. The list is cleared before the coroutine refills it, so rows
	/// from an earlier opening are dropped.
	/// </summary>
	public void Show(int oldPosID)
	{
		base.gameObject.SetActive(true);
		this.oldPlayerTranPos = oldPosID;
		UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerUpChooseUI);
		MainWindowManager.GetInstance().noMainBtnPage = false;
		this.commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		this.commonList = base.transform.FindChild("Windows_Bg/ScrollView").GetComponent<CommonList>();
		this.commonList.Clear();
		base.StartCoroutine(this.LoadPlayerUpChooseItemRes());
		base.transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14099);
		base.transform.FindChild("Btn_Back/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1017);
	}

	/// <summary>
	/// Declared with new, so a call made through a UIRootControl reference runs the base Hide and
	/// skips this cleanup.
	/// </summary>
	public new void Hide()
	{
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PlayerUpChooseUI);
		MainWindowManager.GetInstance().noMainBtnPage = true;
		base.transform.parent.GetComponent<PlayerUpUI>().ShowPlayerUpUI();
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// The bundle is loaded only when the item asset is absent, and SetData waits until that load
	/// has finished.
	/// </summary>
	private IEnumerator LoadPlayerUpChooseItemRes()
	{
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
		{
			yield return base.StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d", false));
		}
		this.SetData();
		yield break;
	}

	/// <summary>
	/// Rows with PlayerID 0 are logged and skipped. A template child named Item is created from the
	/// loaded prefab once, and later openings reuse it because the lookup finds it.
	/// </summary>
	private void SetData()
	{
		this.SortRoleList();
		for (int i = 0; i < this.trainingPlayerList.Count; i++)
		{
			if (this.trainingPlayerList[i].teamPlayer.player.PlayerID <= 0ul)
			{
				Debug.LogError("球员列表存在ID为0的球员数据，已经忽略！");
			}
			else
			{
				this.commonList.AddData(this.trainingPlayerList[i]);
			}
		}
		if (this.trainingPlayerList.Count > 0)
		{
			if (this.commonList.transform.FindChild("Item") == null)
			{
				GameObject itemPrefab = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
				if (itemPrefab == null)
				{
					Debug.Log("CommonListItemUI 加载失败");
				}
				Transform itemTransform = UnityEngine.Object.Instantiate(itemPrefab.transform) as Transform;
				itemTransform.name = "Item";
				itemTransform.parent = this.commonList.transform;
				itemTransform.localPosition = Vector3.zero;
				itemTransform.localScale = Vector3.one;
			}
			this.commonList.Init(new CommonList.Delegate_SetListItemFunc(this.SetItem), new CommonList.Delegate_OnClickItem(this.OnClickItem), 0);
		}
	}

	/// <summary>
	/// Starts from every role in RoleManager except IDs in SelectPlayerNotTrainIdList. For each
	/// training record, its player is then marked with trainingStatus and listSortStatus: status 0
	/// gives (0,0), 1 gives (1,1), and anything above 1 gives (2,1). Players without a record keep
	/// the defaults of a new TrainingPlayerInfo.
	/// </summary>
	private void SortRoleList()
	{
		this.trainingPlayerList = new List<TrainingPlayerInfo>();
		for (int i = 0; i < RoleManager.getInstance().m_AllRole.Count; i++)
		{
			TrainingPlayerInfo trainingPlayerInfo = new TrainingPlayerInfo();
			trainingPlayerInfo.teamPlayer = RoleManager.getInstance().m_AllRole[i];
			if (!PlayerUpgradeManager.GetInstance().SelectPlayerNotTrainIdList.Contains(trainingPlayerInfo.teamPlayer.player.PlayerID))
			{
				this.trainingPlayerList.Add(trainingPlayerInfo);
			}
		}
		for (int j = 0; j < PlayerUpgradeManager.GetInstance().m_TrainingInfo.Count; j++)
		{
			for (int k = 0; k < this.trainingPlayerList.Count; k++)
			{
				if (PlayerUpgradeManager.GetInstance().m_TrainingInfo[j].TrainingPlayerID == this.trainingPlayerList[k].teamPlayer.player.PlayerID)
				{
					int trainingStatus = PlayerUpgradeManager.GetInstance().m_TrainingInfo[j].TrainingStatus;
					if (trainingStatus == 0)
					{
						this.trainingPlayerList[k].trainingStatus = 0;
						this.trainingPlayerList[k].listSortStatus = 0;
					}
					else if (trainingStatus == 1)
					{
						this.trainingPlayerList[k].trainingStatus = 1;
						this.trainingPlayerList[k].listSortStatus = 1;
					}
					else if (trainingStatus > 1)
					{
						this.trainingPlayerList[k].trainingStatus = 2;
						this.trainingPlayerList[k].listSortStatus = 1;
					}
				}
			}
		}
		this.trainingPlayerList = this.ToSort(this.trainingPlayerList);
	}

	/// <summary>
	/// Bubble sort in place on the given list, which is also returned. Adjacent rows are ordered by
	/// TrainingClick, high first, and on a tie by listSortStatus, high first. Only when
	/// trainingStatus also matches do further keys apply: team members first, then substitutes,
	/// then higher quality, higher level and lower PlayerID. Example: two rows equal up to quality,
	/// with quality 3 followed by 4, are swapped so that quality 4 comes first.
	/// </summary>
	public List<TrainingPlayerInfo> ToSort(List<TrainingPlayerInfo> trainPlayerInfoList)
	{
		for (int i = 1; i < trainPlayerInfoList.Count; i++)
		{
			for (int j = 0; j < trainPlayerInfoList.Count - i; j++)
			{
				if (trainPlayerInfoList[j].TrainingClick < trainPlayerInfoList[j + 1].TrainingClick)
				{
					this.moveListSort(j, ref trainPlayerInfoList);
				}
				else if (trainPlayerInfoList[j].TrainingClick == trainPlayerInfoList[j + 1].TrainingClick)
				{
					if (trainPlayerInfoList[j].listSortStatus < trainPlayerInfoList[j + 1].listSortStatus)
					{
						TrainingPlayerInfo value = trainPlayerInfoList[j];
						trainPlayerInfoList[j] = trainPlayerInfoList[j + 1];
						trainPlayerInfoList[j + 1] = value;
					}
					else if (trainPlayerInfoList[j].trainingStatus == trainPlayerInfoList[j + 1].trainingStatus)
					{
						if (!trainPlayerInfoList[j].teamPlayer.bInTeam && trainPlayerInfoList[j + 1].teamPlayer.bInTeam)
						{
							this.moveListSort(j, ref trainPlayerInfoList);
						}
						else if (trainPlayerInfoList[j].teamPlayer.bInTeam == trainPlayerInfoList[j + 1].teamPlayer.bInTeam)
						{
							if (!trainPlayerInfoList[j].teamPlayer.bSubstitutePlayer && trainPlayerInfoList[j + 1].teamPlayer.bSubstitutePlayer)
							{
								this.moveListSort(j, ref trainPlayerInfoList);
							}
							else if (trainPlayerInfoList[j].teamPlayer.bSubstitutePlayer == trainPlayerInfoList[j + 1].teamPlayer.bSubstitutePlayer)
							{
								PlayerInfoBase playerBaseInfoByID = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(trainPlayerInfoList[j].teamPlayer.player.PlayerModelID);
								PlayerInfoBase playerBaseInfoByID2 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(trainPlayerInfoList[j + 1].teamPlayer.player.PlayerModelID);
								if (playerBaseInfoByID.quality < playerBaseInfoByID2.quality)
								{
									TrainingPlayerInfo value = trainPlayerInfoList[j];
									trainPlayerInfoList[j] = trainPlayerInfoList[j + 1];
									trainPlayerInfoList[j + 1] = value;
								}
								else if (playerBaseInfoByID.quality == playerBaseInfoByID2.quality)
								{
									if (trainPlayerInfoList[j].teamPlayer.player.PlayerLv < trainPlayerInfoList[j + 1].teamPlayer.player.PlayerLv)
									{
										TrainingPlayerInfo value = trainPlayerInfoList[j];
										trainPlayerInfoList[j] = trainPlayerInfoList[j + 1];
										trainPlayerInfoList[j + 1] = value;
									}
									else if (trainPlayerInfoList[j].teamPlayer.player.PlayerLv == trainPlayerInfoList[j + 1].teamPlayer.player.PlayerLv && trainPlayerInfoList[j].teamPlayer.player.PlayerID > trainPlayerInfoList[j + 1].teamPlayer.player.PlayerID)
									{
										this.moveListSort(j, ref trainPlayerInfoList);
									}
								}
							}
						}
					}
				}
			}
		}
		return trainPlayerInfoList;
	}

	/// <summary>
	/// Swaps the rows at index and index + 1; each caller keeps index + 1 inside the list.
	/// </summary>
	private void moveListSort(int index, ref List<TrainingPlayerInfo> trainPlayerInfoList)
	{
		TrainingPlayerInfo value = trainPlayerInfoList[index];
		trainPlayerInfoList[index] = trainPlayerInfoList[index + 1];
		trainPlayerInfoList[index + 1] = value;
	}

	/// <summary>
	/// Polls the RoleManager flag every frame and clears it at once, so each raise causes one
	/// refresh. Only the lock state of CommonList's current row is copied from RoleManager, and
	/// only that row is redrawn.
	/// </summary>
	private void Update()
	{
		if (RoleManager.getInstance().bLockRefreshPlayerList)
		{
			RoleManager.getInstance().bLockRefreshPlayerList = false;
			TrainingPlayerInfo curInfo = (TrainingPlayerInfo)this.commonList.curData;
			curInfo.teamPlayer.bLock = RoleManager.getInstance().GetTeamPlayerByID(curInfo.teamPlayer.player.PlayerID).bLock;
			this.commonList.curData = curInfo;
			this.SetItem(this.commonList.curItem, curInfo);
		}
	}

	private DataManager commonDataManager;

	public List<TrainingPlayerInfo> trainingPlayerList;

	private Transform selectedListItem;

	private CommonList commonList;

	/// <summary>
	/// Stays -1 until Show stores the slot being filled.
	/// </summary>
	public int oldPlayerTranPos = -1;
}
