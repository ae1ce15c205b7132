/*
 * Shows a scrolling list of the team's players who can still evolve, meaning their base
 * evolve_limit is above their current star, sorted by the rules listed above ToSort. From each row
 * the user can open a player's detail page or the strengthen page. Show builds the filtered,
 * sorted list first, then a coroutine makes sure the row asset is loaded before SetData fills
 * CommonList and registers SetItem and OnClickItem as its callbacks. Update redraws the current
 * row whenever RoleManager raises its refresh flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerEvolveChooseUI : UIRootControl {
    bool bInit = false;
    /// <summary>
    /// Set when a row's Self_Btn is clicked and read by CallbackShowPlayerStrenthUI, so that
    /// callback depends on a click having set it first.
    /// </summary>
    Transform selectedListItem = null;

    GameObject listItemModel;
    CommonList commonList;

    /// <summary>
    /// Built by CreateShowPlayer before SetData reads it; rows with PlayerID 0 stay in it even
    /// though they are never added to the list view.
    /// </summary>
    List<TeamPlayerInfo> TeamPlayerInfoList;

    /// <summary>
    /// CommonList calls this for each row once Init has registered it; it draws the player with the
    /// strengthen button pattern and turns off the row's own BoxCollider.
    /// </summary>
    private void SetItem(Transform item, object data)
    {
        TeamPlayerInfo teamPlayerInfo = (TeamPlayerInfo)data;

        CommonListItemUI.Custom_Pattern pattern = new CommonListItemUI.Custom_Pattern();
        pattern.button_type = CommonListItemUI.eBUTTON_TYPE.BUTTON_PlAYER_STRENTH;
        item.GetComponent<CommonListItemUI>().ShowPlayer(teamPlayerInfo.player.PlayerID, pattern, commonList);
        item.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Dispatches on the name of the clicked child button; any other name does nothing.
    /// </summary>
    private void OnClickItem(Transform item, object data, string btnName)
    {
        switch (btnName)
        {
            case "Icon":
                // Looks up the full player data from the row's playerID so the detail page gets
                // current values.
                PlayerInfo playerRealData = RoleManager.getInstance().GetPlayerRealDataByID(item.GetComponent<CommonListItemUI>().playerID);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerDetailInfoUI", playerRealData);
                break;
            case "Self_Btn":
                // Stored before opening the page because the open callback reads the player id
                // from this row.
                selectedListItem = item;
                CallbackShowUI cb = new CallbackShowUI(CallbackShowPlayerStrenthUI);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerStrenthUI", null, cb);
                break;
        }
    }

    private void Init()
    {
        // Both labels come from localized tip text looked up by numeric id.
        transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById( 14099);
        transform.FindChild("Btn_Back/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById( 1017);
    }

    /// <summary>
    /// The param argument is not read; commonList must be assigned here before the coroutine calls
    /// SetData.
    /// </summary>
    public void Show(object param = null)
    {

        UIPageManager.GetInstance().HideUiPages();
        // Lets a global page hide close this page; Hide removes the handler again.
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        MainWindowManager.GetInstance().noMainBtnPage = false;
        
        commonList = transform.FindChild("Windows_Bg/ScrollView").GetComponent<CommonList>();

        gameObject.SetActive(true);
        Init();
        CreateShowPlayer();
        // SetData may run on a later frame, once the row asset is available.
        StartCoroutine(LoadEvoleItemRes());
    }

    System.Collections.IEnumerator LoadEvoleItemRes() {
        // The bundle is loaded only when the asset is not already cached.
        if (AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI") == false) {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
        }
        SetData();
    }
    
    /// <summary>
    /// Unsubscribes before destroying, so a later page hide does not call into a destroyed object;
    /// each Show works on a newly created page.
    /// </summary>
    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        gameObject.SetActive(false);
        MainWindowManager.GetInstance().noMainBtnPage = true;
        Destroy(transform.gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        if (btnName == "Btn_Back")
        {
            // Back reopens the strengthen page with no player data and no callback.
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerStrenthUI");
        }
    }


    #region 获得数据

    private void CreateShowPlayer()
    {
        TeamPlayerInfoList = new List<TeamPlayerInfo>();
        foreach (TeamPlayerInfo teamPlayerInfo in RoleManager.getInstance().m_AllRole) {
            PlayerInfoBase playerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamPlayerInfo.player.PlayerModelID);
            // A player is kept only when evolve room remains: evolve_limit 5 with star 3 gives 2
            // and is listed, while star 5 gives 0 and is left out.
            if (playerInfo.evolve_limit - teamPlayerInfo.player.PlayerStar > 0) {
                TeamPlayerInfoList.Add(teamPlayerInfo);
            }
        }
        //排序
        TeamPlayerInfoList = ToSort(TeamPlayerInfoList);
    }

    /// <summary>
    /// The callback is handed a Transform that carries a PlayerStrenthUI, as
    /// CallbackShowPlayerStrenthUI expects.
    /// </summary>
    delegate void CallbackShowUI(Transform obj);

    #endregion

    void SetData()
    {
        for (int i = 0; i < TeamPlayerInfoList.Count; ++i)
        {
            TeamPlayerInfo tempData = TeamPlayerInfoList[i];
            // A PlayerID of 0 is logged and skipped for display only.
            if (tempData.player.PlayerID == 0)
            {
                Debug.LogError("球员列表存在ID为0的球员数据，已经忽略！");
            }
            else
            {
                commonList.AddData(TeamPlayerInfoList[i]);
            }
        }

        // With an empty list no row template is created and no callbacks are registered.
        if (TeamPlayerInfoList.Count > 0)
        {
            // The child named "Item" is the row template; it is created once from the loaded asset
            // and reused after that.
            if (commonList.transform.FindChild("Item") == null) {
                GameObject itemObj = AssetsManager.GetInstance().GetUIObject("CommonListItemUI");
                if (itemObj == null) {
                    Debug.Log("CommonListItemUI 加载失败");
                }
                Transform item = Instantiate(itemObj.transform) as Transform;
                item.name = "Item";
                item.parent = commonList.transform;
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;
            }
            // Callbacks are registered last, after the data and the template are in place.
            commonList.Init(SetItem, OnClickItem);//注册回调
        }
    }

    #region 排序

    //球员列表排序
    //1、出战球员
    //2、替补球员
    //3、品阶
    //4、星级
    //5、等级
    //6、ID
    public List<TeamPlayerInfo> ToSort(List<TeamPlayerInfo> teamPlayerInfoList)
    {
        //冒泡排序
        for (int i = 1; i < teamPlayerInfoList.Count; i++)
        {
            // This is a bubble pass: after pass i the last i entries are in their final place, and
            // a pair is swapped when the later entry should come first. The list is sorted in
            // place and the same list is returned.
            for (int j = 0; j < teamPlayerInfoList.Count - i; j++)
            {
                // Each tier decides only when the pair differs on it; a pair already in the right
                // order on that tier is left alone.
                if (teamPlayerInfoList[j].bInTeam == false && teamPlayerInfoList[j + 1].bInTeam == true)
                {
                    moveListSort(j, ref teamPlayerInfoList);
                }
                else if (teamPlayerInfoList[j].bInTeam == teamPlayerInfoList[j + 1].bInTeam)
                {
                    if (teamPlayerInfoList[j].bSubstitutePlayer == false && teamPlayerInfoList[j + 1].bSubstitutePlayer == true)
                    {
                        moveListSort(j, ref teamPlayerInfoList);
                    }
                    else if (teamPlayerInfoList[j].bSubstitutePlayer == teamPlayerInfoList[j + 1].bSubstitutePlayer)
                    {
                        // Quality is not stored on the player, so it is read from base data on
                        // every comparison.
                        PlayerInfoBase cPlayerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamPlayerInfoList[j].player.PlayerModelID);
                        PlayerInfoBase nPlayerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamPlayerInfoList[j + 1].player.PlayerModelID);
                        // Higher quality comes first, then higher star, then higher level. For
                        // example, two bench players of equal quality with stars 3 and 4 are
                        // swapped so the 4-star player leads.
                        if (cPlayerInfo.quality < nPlayerInfo.quality)
                        {
                            moveListSort(j, ref teamPlayerInfoList);
                        }
                        else if (cPlayerInfo.quality == nPlayerInfo.quality)
                        {
                            if (teamPlayerInfoList[j].player.PlayerStar < teamPlayerInfoList[j + 1].player.PlayerStar)
                            {
                                moveListSort(j, ref teamPlayerInfoList);
                            }
                            else if (teamPlayerInfoList[j].player.PlayerStar == teamPlayerInfoList[j + 1].player.PlayerStar)
                            {
                                if (teamPlayerInfoList[j].player.PlayerLv < teamPlayerInfoList[j + 1].player.PlayerLv)
                                {
                                    moveListSort(j, ref teamPlayerInfoList);
                                }
                                else if (teamPlayerInfoList[j].player.PlayerLv == teamPlayerInfoList[j + 1].player.PlayerLv)
                                {
                                    // The last tie-break puts the lower PlayerModelID first.
                                    if (teamPlayerInfoList[j].player.PlayerModelID > teamPlayerInfoList[j + 1].player.PlayerModelID)
                                    {
                                        moveListSort(j, ref teamPlayerInfoList);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return teamPlayerInfoList;
    }

    //排序交换
    void moveListSort(int index, ref List<TeamPlayerInfo> teamPlayerInfoList)
    {
        // Swaps two adjacent entries; index+1 always exists because j stays below Count - i.
        TeamPlayerInfo temp = teamPlayerInfoList[index];
        teamPlayerInfoList[index] = teamPlayerInfoList[index + 1];
        teamPlayerInfoList[index + 1] = temp;
    }

    #endregion

    void CallbackShowPlayerStrenthUI(Transform obj)
    {
        // Passes the id of the row whose button opened the page.
        obj.GetComponent<PlayerStrenthUI>().setData(selectedListItem.GetComponent<CommonListItemUI>().playerID);
    }

    void Update()
    {
        if (RoleManager.getInstance().bLockRefreshPlayerList)
        {
            // The flag is cleared at once so the redraw happens once for each time it is raised.
            RoleManager.getInstance().bLockRefreshPlayerList = false;
            TeamPlayerInfo curTeamPlayerInfo = (TeamPlayerInfo)commonList.curData;
            // Reloads the row CommonList currently holds from RoleManager by PlayerID, then
            // redraws only that row.
            curTeamPlayerInfo = RoleManager.getInstance().GetTeamPlayerByID(curTeamPlayerInfo.player.PlayerID);
            commonList.curData = curTeamPlayerInfo;
            SetItem(commonList.curItem, curTeamPlayerInfo);
        }
    }
}
