/*
 * Lists the players in RoleManager.m_AllRole so one can be picked for a bench slot, and sends the
 * bench change packet for the pick. Show records the player being replaced and runs Init once. A
 * coroutine then loads the list item asset bundle if needed, and AddGridListItem filters and sorts
 * the players and feeds them into the CommonList, which calls SetItem to draw rows and OnClickItem
 * on taps. A selectable tap opens a blocking layer and sends the packet; FixedUpdate polls
 * RoleManager's reply flag, closes the layer and either returns to the substitute team list or
 * shows the error. Hide unhooks from UIPageManager and destroys the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Games.GlobeDefine;

public class SubstitutePlayerChangeListUI :UIRootControl
{
    //gameobject
    private DataManager commonDataManager;
    private UIButton BtnCancle;

    //当前球员id
    private ulong m_CurrentPlayerID;

    private Transform[] RoleArray;
    /// <summary>
    /// Set by Init so the lookups and label setup in Init run only once per instance.
    /// </summary>
    private bool bInit = false;
    /// <summary>
    /// Stays null until Init runs, so FixedUpdate skips the reply check before the first Show.
    /// </summary>
    private RoleManager _roleMa;
    private CommonList commonList;

	void SetItem(Transform item, object data)
	{
		TeamPlayerInfo playerInfo = (TeamPlayerInfo)data;
		CommonListItemUI.Custom_Pattern customPattern = new CommonListItemUI.Custom_Pattern(); 
		// Players already in the team or on the bench get an icon-style button with an info text
		// instead of a normal button; OnClickItem only sends a change packet for "Self_Btn" when
		// the row's UIToggle is enabled.
		if (playerInfo.bInTeam || playerInfo.bSubstitutePlayer)
		{
			customPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON;
			customPattern.Info_Text = UnityHelp.GetTipsStringById(14067);
		}
		else
		{
			customPattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL;
			customPattern.button_text = "选择";
		}
		item.GetComponent<CommonListItemUI>().ShowPlayer(playerInfo.player.PlayerID, customPattern ,commonList);	
		// Turns off the collider on the row root, so under NGUI the row itself no longer takes
		// raycast clicks and input goes to its child buttons.
		item.GetComponent<BoxCollider>().enabled = false;	
	}

	void OnClickItem(Transform item, object data, string btnName)
	{
		switch (btnName)
		{
		case "Self_Btn":
			if (item.GetComponent<UIToggle>().enabled)
			{
				// Covers the whole UI root with the blocking layer until FixedUpdate sees the
				// reply and calls CloseBlocklayer, which stops a second tap from sending another
				// packet.
				commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1, 100);
				ulong playeridlong = item.GetComponent<CommonListItemUI>().playerID;
				// Pairs the tapped player with the bench position RoleManager holds as the current
				// choice; the result comes back through RoleManager's flags, not through a return
				// value.
				RoleManager.getInstance().sendBenchPlayerChangePacket(playeridlong,RoleManager.getInstance().GetCurChooseSubstitutePos());
			}
			break;
		case "Icon":
			PlayerInfo playerinfo = RoleManager.getInstance().GetPlayerRealDataByID(item.GetComponent<CommonListItemUI>().playerID);
			GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerDetailInfoUI", playerinfo);
			break;
        }  
	}	
	
    void Awake()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        BtnCancle = transform.Find("Btn_Cancle").GetComponent<UIButton>();
    }

	/// <summary>
	/// Polls RoleManager state on each fixed step instead of taking a callback. The reply flag is
	/// cleared before it is handled, so each reply is processed only once. An error id of 0 means
	/// success.
	/// </summary>
	void FixedUpdate ()
	{
        if (_roleMa != null)
        {
            if (_roleMa.bGetSubstitutePlayerChangeMsgReturn)
            {
                _roleMa.bGetSubstitutePlayerChangeMsgReturn = false;

                commonDataManager.CloseBlocklayer();
                if (_roleMa.m_changeSubstitutePlayerErrorId == 0)
                {
                    //切换成功
                    //switch替补球员名单
                    commonDataManager.OpenFunctionUI("TeamInfoListUI",UIPageManager.TEAM_TYPE.TEAM_SUBSTITUTE);						
                }
                else
                {
                    //切换失败
                    UnityHelp.ShowNoteUIByErrorID((UIRootControl)this, (short)_roleMa.m_changeSubstitutePlayerErrorId, null, null);
                }             
            }
        }
        // When RoleManager asks for a list refresh, only the current row is redrawn: its data is
        // fetched again by player id and written back to commonList.curData before SetItem redraws
        // commonList.curItem.
        if (RoleManager.getInstance().bLockRefreshPlayerList)
        {
            RoleManager.getInstance().bLockRefreshPlayerList = false;
            TeamPlayerInfo playerInfo = (TeamPlayerInfo)commonList.curData;
            playerInfo = RoleManager.getInstance().GetTeamPlayerByID(playerInfo.player.PlayerID);
            commonList.curData = playerInfo;
            SetItem(commonList.curItem , playerInfo);
        }
	}

    void Init()
    {
        if (bInit)
            return;

        _roleMa = RoleManager.getInstance();
        // Clears any reply flag left from an earlier change, so FixedUpdate does not act on an old
        // reply as soon as this window opens.
        _roleMa.bGetSubstitutePlayerChangeMsgReturn = false;

        bInit = true;
        transform.Find("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11005);
        transform.Find("Btn_Cancle/Lb_Cancle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1017);

        commonList = transform.FindChild("Windows_Bg/ScrollView").GetComponent<CommonList>();
        
    }

    public void Show(object param = null)
    {
		// Hides the other UI pages and hooks Hide into OnUIPageHide; Hide removes that hook, so
		// each Show should be matched by one Hide.
		UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        MainWindowManager.GetInstance().noMainBtnPage = false;
        
        gameObject.SetActive(true);

        Init();

        ulong nPlayerId = 0;
        if (param == null)
        {
            nPlayerId = 0;
        }
        else
        {
            // A non-null parameter must be a boxed ulong; a boxed value of any other type makes
            // this unboxing cast throw.
            nPlayerId = (ulong)param;
        }
        m_CurrentPlayerID = nPlayerId;
        StartCoroutine(LoadItemPrefabResource());
    }

    public void Hide()
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.SubstitutePlayerChangeListUI);
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        MainWindowManager.GetInstance().noMainBtnPage = true;
        gameObject.SetActive(false);
        // The window destroys itself after it is deactivated, so a later Show needs a fresh
        // instance.
        Destroy(gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        { 
            case "Btn_Cancle":
            // Cancel sends no packet and goes straight back to the substitute view of the team
            // list.
            commonDataManager.OpenFunctionUI("TeamInfoListUI", UIPageManager.TEAM_TYPE.TEAM_SUBSTITUTE);
            break;
            default:
                break;
		}
	}
    IEnumerator LoadItemPrefabResource()
    {
		// Loads the item bundle only when it is not already present, waiting for it before
		// AddGridListItem needs the prefab.
		if(!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
		{			
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
		 }
		AddGridListItem(); 
	}
    public void AddGridListItem()
    {
		// With an empty m_AllRole nothing is added and commonList.Init is not called.
		if (RoleManager.getInstance().m_AllRole.Count>0)
        {
            // The child named "Item" is created from the prefab only when it is missing, so a
            // second build does not add another one.
            if(commonList.transform.FindChild("Item") == null)
            {
				GameObject SpriturePrefab = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
				Transform itemTransfrom = Instantiate(SpriturePrefab.transform) as Transform;
				itemTransfrom.name = "Item";
				itemTransfrom.parent = commonList.transform;
				itemTransfrom.localPosition = Vector3.zero;
				itemTransfrom.localScale = Vector3.one;
			}       
			
            RoleArray = new Transform[RoleManager.getInstance().m_AllRole.Count];

			List<TeamPlayerInfo> exceptPlayerList =  new List<TeamPlayerInfo>();
			List<uint> listOnlyBaseInfoId = new List<uint>();
			//先获得正式比赛阵容中要显示的所有球员的唯一ID，用于比较当前是否有同一球员（如主力和替补中均有相同的球员）
			foreach (TeamPlayerInfo player in RoleManager.getInstance().m_AllRole)
			{//多次循环下注意效率
				TeamPlayerInfo realplayer = RoleManager.getInstance().GetTeamPlayerByID(player.player.PlayerID);
				PlayerInfoBase playerBaseinfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(realplayer.player.PlayerModelID);
				// 替补阵容中的球员不能出现在替补上场名单中
				if (realplayer.bInTeam || realplayer.bSubstitutePlayer)
				{
					listOnlyBaseInfoId.Add(playerBaseinfo.unique_id);
				}
			}


            foreach (TeamPlayerInfo player in RoleManager.getInstance().m_AllRole)
            {
				TeamPlayerInfo realplayer = RoleManager.getInstance().GetTeamPlayerByID(player.player.PlayerID);
				PlayerInfoBase playerBaseinfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(realplayer.player.PlayerModelID);

				// The current player skips every filter below. Any other player is dropped if it
				// is in the team, on the bench, or shares a non-zero unique_id with one who is.
				// For example, if a bench player has unique_id 7, an unused player with unique_id
				// 7 is not listed. A unique_id of 0 is not checked for duplicates.
				if (player.player.PlayerID != m_CurrentPlayerID)
				{
					if (playerBaseinfo.unique_id != 0)
					{
						if (listOnlyBaseInfoId.IndexOf(playerBaseinfo.unique_id) >= 0)
						{
							continue;
						}
					}

					if (realplayer.bInTeam)
					{
						continue;
					}
					if (realplayer.bSubstitutePlayer)
					{
						continue;
					}
				}

				// Entries with PlayerID 0 are never listed, even when m_CurrentPlayerID is also 0.
				if (player.player.PlayerID != 0)
				{
					exceptPlayerList.Add(player);
				}
            }
			exceptPlayerList = ToSortPlayerList(exceptPlayerList);
            foreach (TeamPlayerInfo player in exceptPlayerList)
            {

				commonList.AddData(player);
			}

			commonList.Init(this.SetItem, this.OnClickItem);
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if (msgTag == (short)1)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.CLOSE:
                    //关闭窗口
                    
                    break;
                case PROMPTBOXTAG.DETERMINE:
                    //确定
                    
                    break;
                case PROMPTBOXTAG.CANCLE:
                    //取消
                    
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Bubble sort that swaps neighbours in place and returns the same list. The order is: the
    /// current player first, then players in the team, then bench players, then higher base
    /// quality, then higher level, and finally lower base player_id. Flags are read from fresh
    /// GetTeamPlayerByID lookups, while quality comes from the list entries' model ids. For
    /// example, two plain players with quality 3 and 5 are swapped so that the quality 5 player
    /// comes first. Each of the n(n-1)/2 comparisons makes four lookups.
    /// </summary>
    public List<TeamPlayerInfo> ToSortPlayerList(List<TeamPlayerInfo> PlayerList)
    {
        for (int i = 1; i < PlayerList.Count; ++i)
        {
            for (int j = 0; j < PlayerList.Count - i; ++j)
            {
				TeamPlayerInfo playerinfo1 = RoleManager.getInstance().GetTeamPlayerByID(PlayerList[j].player.PlayerID);
				PlayerInfoBase playerBaseinfo1 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(PlayerList[j].player.PlayerModelID);

				TeamPlayerInfo playerinfo2 = RoleManager.getInstance().GetTeamPlayerByID(PlayerList[j + 1].player.PlayerID);
				PlayerInfoBase playerBaseinfo2 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(PlayerList[j + 1].player.PlayerModelID);

                int _playerinfo1bInTeam = playerinfo1.bInTeam ? 1 : 0;
                int _playerinfo2bInTeam = playerinfo2.bInTeam ? 1 : 0;
                int _playerinfo1PlayerID = playerinfo1.player.PlayerID == m_CurrentPlayerID ? 1 : 0;
                int _playerinfo2PlayerID = playerinfo2.player.PlayerID == m_CurrentPlayerID ? 1 : 0;
                int _playerinfo1Sub = playerinfo1.bSubstitutePlayer ? 1 : 0;
                int _playerinfo2Sub = playerinfo2.bSubstitutePlayer ? 1 : 0;

                if (_playerinfo1PlayerID < _playerinfo2PlayerID)//有当前选择的球员
                {
                    TeamPlayerInfo temp = PlayerList[j];
                    PlayerList[j] = PlayerList[j + 1];
                    PlayerList[j + 1] = temp;
                }
                else if (_playerinfo1PlayerID == _playerinfo2PlayerID)
                {
                    if (_playerinfo1bInTeam < _playerinfo2bInTeam)//已经上阵的在列表中的位置靠前
                    {
                        TeamPlayerInfo temp = PlayerList[j];
                        PlayerList[j] = PlayerList[j + 1];
                        PlayerList[j + 1] = temp;
                    }
                    else if (_playerinfo1bInTeam == _playerinfo2bInTeam)
                    {
                        if (_playerinfo1Sub < _playerinfo2Sub)//当前在替补阵容上的球员
                        {
                            TeamPlayerInfo temp = PlayerList[j];
                            PlayerList[j] = PlayerList[j + 1];
                            PlayerList[j + 1] = temp;
                        }
                        else if(_playerinfo1Sub == _playerinfo2Sub)
                        {
                            if (playerBaseinfo1.quality < playerBaseinfo2.quality)//球员品质越高越靠前
                            {
                                TeamPlayerInfo temp = PlayerList[j];
                                PlayerList[j] = PlayerList[j + 1];
                                PlayerList[j + 1] = temp;
                            }
                            else if (playerBaseinfo1.quality == playerBaseinfo2.quality)//品质相同
                            {
                                if (playerinfo1.player.PlayerLv < playerinfo2.player.PlayerLv)//球员等级越高越靠前
                                {
                                    TeamPlayerInfo temp = PlayerList[j];
                                    PlayerList[j] = PlayerList[j + 1];
                                    PlayerList[j + 1] = temp;
                                }
                                else if (playerinfo1.player.PlayerLv == playerinfo2.player.PlayerLv &&
                                    playerBaseinfo1.player_id > playerBaseinfo2.player_id)
                                {
                                    TeamPlayerInfo temp = PlayerList[j];
                                    PlayerList[j] = PlayerList[j + 1];
                                    PlayerList[j + 1] = temp;
                                }
                            }
                        }
                    }
                }
            }
        }

        return PlayerList;
    }
}
