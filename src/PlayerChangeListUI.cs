/*
 * Lets the user pick a replacement for the player at the chosen lineup position. Show runs Init,
 * records which player is being replaced and at which position, then a coroutine loads the row
 * prefab before AddGridListItem filters, sorts and feeds the roster into the CommonList. A row's
 * select button sends a change packet to RoleManager and raises a block layer. FixedUpdate polls
 * RoleManager's reply flag, then either returns to the page GetBackPageType names or shows an
 * error note. FixedUpdate also redraws the current row when RoleManager sets its refresh flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerChangeListUI : UIRootControl
{
    private DataManager commonDataManager;
    private UIButton BtnCancle;
    ulong m_CurrentPlayerID;// 需要更换位置的球员ID
    short m_CurrentPlayerPos;// 需要更换位置
    private Transform[] RoleArray = null;
    private bool bInit = false;
    /// <summary>
    /// Cached RoleManager instance; it stays null until Init runs, and FixedUpdate checks for null
    /// before reading the reply flag.
    /// </summary>
    private RoleManager _roleMa;
    private Transform[] instancesList;
    /// <summary>
    /// Scroll list that owns the rows; it is found in Init, so every method that touches it needs
    /// Init to have run first.
    /// </summary>
    CommonList commonList;
    /// <summary>
    /// The param must be a boxed ulong or null. A null param becomes 0, which matches no real
    /// player, since AddGridListItem skips ID 0.
    /// </summary>
    public void Show(object param = null)
    {
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += this.Hide;
        MainWindowManager.GetInstance().noMainBtnPage = false;
        gameObject.SetActive(true);
        // Init must come before the next lines, because it is what assigns _roleMa, which
        // GetCurrentChoosePos is called on.
        Init();
        ulong playerID = param == null ? 0 : (ulong)param;
        m_CurrentPlayerID = playerID;
        m_CurrentPlayerPos = _roleMa.GetCurrentChoosePos();
        // The list is built asynchronously, so it stays empty until the prefab bundle is
        // available.
        StartCoroutine(LoadItemPrefabResource());
    }
    public void Hide()
    {
        // Undoes what Show registered: it drops the handler, restores the main-button flag and
        // destroys the whole object, so the page is built afresh on the next open.
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.TeamListInfoChooseUI);
        UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
        MainWindowManager.GetInstance().noMainBtnPage = true;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Row callback used by CommonList. Players already in the lineup or on the bench get an icon
    /// button and an info label, and everyone else gets a single select button. The row's
    /// BoxCollider is turned off, so clicks are handled through the named buttons rather than the
    /// row itself.
    /// </summary>
    private void SetItem(Transform item, object data)
    {
        TeamPlayerInfo player = (TeamPlayerInfo)data;
        CommonListItemUI.Custom_Pattern CP = new CommonListItemUI.Custom_Pattern();
        if (player.bInTeam || player.bSubstitutePlayer)
        {
            CP.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON;
            CP.Info_Text = UnityHelp.GetTipsStringById(14067);
        }
        else
        {
            CP.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_SINGLE;
            CP.button_text = "选择";
        }

        item.GetComponent<CommonListItemUI>().ShowPlayer(player.player.PlayerID, CP, commonList);
        item.GetComponent<BoxCollider>().enabled = false;
    }
    /// <summary>
    /// Row click callback. "Self_Btn" commits the swap and "Icon" opens the detail page for that
    /// row's player.
    /// </summary>
    private void OnClickItem(Transform item, object data, string btnName)
    {
        switch(btnName)
        {

            case "Self_Btn":
                // The swap is sent only when the row's UIToggle is enabled. The block layer stays
                // up until FixedUpdate sees RoleManager's reply flag and closes it.
                if (item.GetComponent<UIToggle>().enabled == true)
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, String.Empty);
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
                    ulong playerID = item.GetComponent<CommonListItemUI>().playerID;
                    // The target position is read again from RoleManager at click time rather than
                    // from m_CurrentPlayerPos.
                    RoleManager.getInstance().sendPlayerChangePacket(playerID, RoleManager.getInstance().GetCurrentChoosePos());
                    Debug.Log("更换前球员ID;" + RoleManager.getInstance().GetPlayerInfoByPos(RoleManager.getInstance().GetCurrentChoosePos()).PlayerID + "更换后球员ID;" + playerID);
                }
            break;

            case "Icon":
                PlayerInfo player = RoleManager.getInstance().GetPlayerRealDataByID(item.GetComponent<CommonListItemUI>().playerID);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerDetailInfoUI", player);
            break;
        }
    }
    void Awake()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        BtnCancle = transform.Find("Btn_Cancle").GetComponent<UIButton>();
    }

    /// <summary>
    /// Polls for the server reply. The reply flag is cleared before it is handled, so each reply is
    /// processed once.
    /// </summary>
    void FixedUpdate()
    {
        if (_roleMa != null && _roleMa.bGetTeamPlayerChangeMsgReturn == true)
        {
            _roleMa.bGetTeamPlayerChangeMsgReturn = false;
            commonDataManager.CloseBlocklayer();

            // An error id of 0 means success, and the page goes back to whichever screen
            // GetBackPageType reports. Any other back type leaves this page open.
            if (_roleMa.m_changeTeamPlayerErrorId == 0)
            {
                BackToPage tatus = RoleManager.getInstance().GetBackPageType();
                if (tatus == BackToPage.TeamInfoUI)
                {
                    commonDataManager.OpenFunctionUI("TeamInfoUI");
                }
                else if (tatus == BackToPage.TeamInfoListUI)
                {
                    commonDataManager.OpenFunctionUI("TeamInfoListUI");
                }
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)_roleMa.m_changeTeamPlayerErrorId, null, null, 2.0f, true);
            }
        }

        // Refreshes only the row CommonList reports as current. It looks up fresh TeamPlayerInfo
        // by ID, stores it back as curData and redraws that row, which assumes curData holds a
        // TeamPlayerInfo.
        if (RoleManager.getInstance().bLockRefreshPlayerList)
        {
            RoleManager.getInstance().bLockRefreshPlayerList = false;
            TeamPlayerInfo player = (TeamPlayerInfo)commonList.curData;
            player = RoleManager.getInstance().GetTeamPlayerByID(player.player.PlayerID);
            commonList.curData = player;
            SetItem(commonList.curItem, player);
        }
    }

    /// <summary>
    /// Runs once per object. It clears the reply flag so that a reply left over from an earlier
    /// page is not handled here.
    /// </summary>
    private void Init()
    {
        if (bInit)
        {
            return;
        }
        _roleMa = RoleManager.getInstance();
        _roleMa.bGetTeamPlayerChangeMsgReturn = false;
        bInit = true;
        transform.Find("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11005);
        transform.Find("Btn_Cancle/Lb_Cancle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1017);
        commonList = transform.FindChild("Windows_Bg/ScrollView").GetComponent<CommonList>();
    }

    /// <summary>
    /// Cancel goes back to the page GetBackPageType names without sending anything. For other back
    /// types the click does nothing.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_Cancle":
                BackToPage tatus = RoleManager.getInstance().GetBackPageType();
                switch (tatus)
                {
                    case BackToPage.TeamInfoUI:
                        commonDataManager.OpenFunctionUI("TeamInfoUI");
                        break;
                    case BackToPage.TeamInfoListUI:
                        commonDataManager.OpenFunctionUI("TeamInfoListUI");
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Waits for the CommonListItemUI bundle to load only when it is not already cached, and then
    /// builds the list.
    /// </summary>
    IEnumerator LoadItemPrefabResource()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
        }

        AddGridListItem();//加载球员列表

    }
    public void AddGridListItem()
    {
        // With an empty roster nothing is added, and commonList.Init is never called.
        if (RoleManager.getInstance().m_AllRole.Count > 0)
        {
            // A template child named "Item" is created once under the list, from the loaded
            // prefab.
            if (commonList.transform.FindChild("Item") == null)
            {
                GameObject obj = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);

                Transform newGo = GameObject.Instantiate(obj.transform) as Transform;
                newGo.name = "Item";
                newGo.parent = commonList.transform;
                newGo.localPosition = Vector3.zero;
                newGo.localScale = Vector3.one;
            }


            RoleArray = new Transform[RoleManager.getInstance().m_AllRole.Count];

            // 预选球员集合
            List<TeamPlayerInfo> RoleChoose = new List<TeamPlayerInfo>();

            // 已上阵球员组队编号集合
            List<UInt32> ListBusyZubie = new List<UInt32>();

            // First pass. It collects the unique_id of every player who is in the lineup at some
            // other position, or who is a substitute. These ids count as already taken.
            foreach (TeamPlayerInfo Role in RoleManager.getInstance().m_AllRole)
            {
                TeamPlayerInfo teamRole = RoleManager.getInstance().GetTeamPlayerByID(Role.player.PlayerID);
                PlayerInfoBase playerBaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamRole.player.PlayerModelID);

                if ((playerBaseInfo.position != m_CurrentPlayerPos && teamRole.bInTeam == true) // 不是本来上阵的球员 并且 已经上过阵
                    || (teamRole.bSubstitutePlayer == true)) // 或者 是替补球员
                {
                    ListBusyZubie.Add(playerBaseInfo.unique_id); //记录当前队伍已经有的位置
                }
            }
            // Second pass. The player being replaced is always kept. Everyone else is dropped if
            // their non-zero unique_id is taken and they are not a substitute, if they are in the
            // lineup, or if their position differs from m_CurrentPlayerPos. Example: a bench
            // player at the right position passes the unique_id test because they are a
            // substitute, and is listed. A second card with a taken unique_id that is not on the
            // bench is dropped.
            foreach (TeamPlayerInfo Role in RoleManager.getInstance().m_AllRole)
            {
                TeamPlayerInfo teamRole = RoleManager.getInstance().GetTeamPlayerByID(Role.player.PlayerID);
                PlayerInfoBase playerBaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamRole.player.PlayerModelID);

                // (不换转好的球员 并且 阵位重复) 或者 已经在阵中的球员 （并不是替补球员） 或者 不是这个位置的球员 则不添加
                if (Role.player.PlayerID == m_CurrentPlayerID)
                {
                    // 如果是上阵球员 则 添加
                }
                else if (playerBaseInfo.unique_id != 0 && ListBusyZubie.IndexOf(playerBaseInfo.unique_id) >= 0 && teamRole.bSubstitutePlayer == false)
                {
                    // 阵位重复 若是替补球员 则添加
                    continue;
                }
                else if (teamRole.bInTeam == true)
                {
                    // 已经上过阵的球员 若是替补球员 则添加
                    continue;
                }
                else if (playerBaseInfo.position != m_CurrentPlayerPos)
                {
                    // 与当前位置不同的球员
                    continue;
                }

                // Entries with PlayerID 0 are never listed, even the replaced slot when Show got
                // no param.
                if (Role.player.PlayerID != 0)
                {
                    RoleChoose.Add(Role);
                }
            }

            RoleChoose = ToSortPlayerList(RoleChoose);

            foreach (TeamPlayerInfo Player in RoleChoose)
            {
                commonList.AddData(Player);
            }
            // Rows are added before Init is given the draw and click callbacks.
            commonList.Init(SetItem, OnClickItem);
        }
    }

    /// <summary>
    /// 公共提示界面响应
    /// </summary>
    /// <param name="msgTag">UI的tag</param>
    /// <param name="resultTag">返回点击按钮：关闭、确定、取消</param>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if (msgTag == 1)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.CLOSE:
                    break;

                case PROMPTBOXTAG.DETERMINE:
                    break;

                case PROMPTBOXTAG.CANCLE:
                    break;
            }
        }
    }
    /// <summary>
    /// 列表排序 
    /// </summary>
    /// <param name="PlayerList"></param>
    /// <returns></returns>
    public List<TeamPlayerInfo> ToSortPlayerList(List<TeamPlayerInfo> PlayerList)
    {
        // Adjacent-swap bubble sort that sorts the list in place and returns it. Each pass moves
        // the lowest-ranked entry to the end. The order is the replaced player first, then lineup
        // players, then substitutes, then higher quality, then higher level, then lower template
        // player_id.
        for (int index = 1; index < PlayerList.Count; index++)
        {
            for (int b = 0; b < PlayerList.Count - index; b++)
            {
                TeamPlayerInfo TP1 = RoleManager.getInstance().GetTeamPlayerByID(PlayerList[b].player.PlayerID);
                PlayerInfoBase tempPI1 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(PlayerList[b].player.PlayerModelID);

                TeamPlayerInfo TP2 = RoleManager.getInstance().GetTeamPlayerByID(PlayerList[b + 1].player.PlayerID);
                PlayerInfoBase tempPI2 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(PlayerList[b + 1].player.PlayerModelID);
                int TeamState1;
                if (TP1.bInTeam == true)
                {
                    TeamState1 = 1;
                }
                else
                {
                    TeamState1 = 0;
                }
                int TeamState2;
                if (TP2.bInTeam == true)
                {
                    TeamState2 = 1;
                }
                else
                {
                    TeamState2 = 0;
                }
                int PlayerChoose1;
                if(TP1.player.PlayerID == m_CurrentPlayerID)
                {
                    PlayerChoose1 = 1;
                }else
                {
                    PlayerChoose1 = 0;
                }
                int PlayerChoose2;
                if(TP2.player.PlayerID == m_CurrentPlayerID)
                {
                    PlayerChoose2 = 1;
                }else
                {
                    PlayerChoose2 = 0;
                }

                int SubPlayer1;
                if (TP1.bSubstitutePlayer)
                {
                    SubPlayer1 = 1;
                }
                else
                {
                    SubPlayer1 = 0;
                }

                int SubPlayer2;
                if (TP2.bSubstitutePlayer)
                {
                    SubPlayer2 = 1;
                }
                else
                {
                    SubPlayer2 = 0;
                }
                // Keys are compared in priority order, and a lower key is looked at only on a tie.
                // Example: A and B are both unselected, neither is in the team, and both are
                // substitutes with quality 3. If A is level 10 and B is level 12 they swap so B
                // comes first. At equal levels, the one with the smaller player_id goes first.
                if (PlayerChoose1 < PlayerChoose2)
                {
                    TeamPlayerInfo tempPlayer = PlayerList[b];
                    PlayerList[b] = PlayerList[b + 1];
                    PlayerList[b + 1] = tempPlayer;
                }
                else if (PlayerChoose1 == PlayerChoose2)
                {
                    if (TeamState1 < TeamState2)
                    {
                        TeamPlayerInfo tempPlayer = PlayerList[b];
                        PlayerList[b] = PlayerList[b + 1];
                        PlayerList[b + 1] = tempPlayer;
                    }
                    else if (TeamState1 == TeamState2)
                    {
                        if (SubPlayer1 < SubPlayer2)
                        {
                            TeamPlayerInfo tempPlayer = PlayerList[b];
                            PlayerList[b] = PlayerList[b + 1];
                            PlayerList[b + 1] = tempPlayer;
                        }
                        else if (SubPlayer1 == SubPlayer2)
                        {
                            if (tempPI1.quality < tempPI2.quality)
                            {
                                TeamPlayerInfo tempPlayer = PlayerList[b];
                                PlayerList[b] = PlayerList[b + 1];
                                PlayerList[b + 1] = tempPlayer;
                            }
                            else if (tempPI1.quality == tempPI2.quality)
                            {
                                if(TP1.player.PlayerLv < TP2.player.PlayerLv)
                                {
                                    TeamPlayerInfo tempPlayer = PlayerList[b];
                                    PlayerList[b] = PlayerList[b + 1];
                                    PlayerList[b + 1] = tempPlayer;
                                }
                                else if(TP1.player.PlayerLv == TP2.player.PlayerLv)
                                {
                                    if (tempPI1.player_id > tempPI2.player_id)
                                    {
                                        TeamPlayerInfo tempPlayer = PlayerList[b];
                                        PlayerList[b] = PlayerList[b + 1];
                                        PlayerList[b + 1] = tempPlayer;
                                    }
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
