/*
 * Shows club and member leaderboards in a popup with tab buttons. Show caches scene references
 * through InitUI, plays the open animation and hands it a callback that builds the tabs and
 * selects the club tab. UpdateTabBtns restyles the tabs, then either asks ClubDataManager for a
 * list behind a blocking layer or redraws at once from a cached list. Update polls the manager's
 * reply flags, clears each one, closes the block layer and rebuilds the rows. UpdateRankItems
 * fills the grid from the list matching curShowRankType, and the Set...Info methods fill each row
 * and show its 1-based rank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClubRankUI : UIRootControl
{
    DataManager commonDataManager;
    ClubDataManager clubDataManager;
	//创建的碎片预设体
    Transform ClubRankItemRendererPrefab;
    Transform MemberRankItemRendererPrefab;

    /// <summary>
    /// Parent of the rank rows. Rows are cloned into it and laid out by Reposition after each
    /// rebuild.
    /// </summary>
    UIGrid rankItemGrid;
	//页签创建的碎片预设体
    List<Transform> rankItemsList;

    Transform TabBtnPrefab;
    UIGrid tabBtnGrid;

    /// <summary>
    /// Tab captions, indexed in step with tabBtnTypes. The strings are looked up when the component
    /// instance is created.
    /// </summary>
    string[] tabBtnNames = { UnityHelp.GetTipsStringById(2323), UnityHelp.GetTipsStringById(2371), UnityHelp.GetTipsStringById(2372), UnityHelp.GetTipsStringById(2373) };
    /// <summary>
    /// The numeric values form the tab object names "TabBtn_1" to "TabBtn_4", so they must match
    /// the cases in ButtonClick.
    /// </summary>
    enum RankListType
    {
        CLUB_NORMAL = 1,
        CLUB_PASS_MISSION = 2,
        PERSON_SCORE_IN_SERVER = 3,
        PERSON_SCORE_IN_CLUB = 4,
    }
    /// <summary>
    /// Only the types listed here get a tab button, because CreateTabBtns and UpdateTabBtns both
    /// loop over this array. With one entry, only TabBtn_1 is built.
    /// </summary>
    RankListType[] tabBtnTypes = { RankListType.CLUB_NORMAL };
    /// <summary>
    /// Selected list type. UpdateTabBtns sets it, and UpdateRankItems and SetMemberRankItemInfo
    /// read it, so it must be set before any redraw.
    /// </summary>
    RankListType curShowRankType;

    public void Show(object param = null)
    {
        InitUI();

        // Passed to the scale-in animation as its callback, so the mask, the tabs and the first
        // data request are set up there rather than immediately.
        EventDelegate.Callback playWindowScaleInCallBack = delegate
        {
            transform.Find("Mask").GetComponent<UISprite>().alpha = 0.6f;
            CreateTabBtns();
            UpdateTabBtns(RankListType.CLUB_NORMAL);
        };


        //播放弹出动效
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, playWindowScaleInCallBack, null, UnityHelp.GetFitScreenScale());
        // Registers the window as shown. Hide removes the same entry.
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubRankUI);
    }

    void InitUI()
    {
        clubDataManager = ClubDataManager.GetInstance();
        // DataManager sits on the scene's _SceneManager object and supplies the blocking layer
        // opened around each server request.
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        // The row and tab templates are children of this window and are cloned for each row or
        // tab.
        ClubRankItemRendererPrefab = transform.FindChild("ClubRankItem");       
        MemberRankItemRendererPrefab = transform.FindChild("ClubRankMemberItem");
        rankItemGrid = transform.FindChild("ScrollView/Grid").GetComponent<UIGrid>();

        TabBtnPrefab = transform.FindChild("TabBtn_Channel");
        tabBtnGrid = transform.FindChild("TabBtn_Channels").GetComponent<UIGrid>();
        

    }

    /// <summary>
    /// Polls the three reply flags that ClubDataManager raises when a request returns. Each flag is
    /// cleared first, so one reply causes one redraw. Then the block layer opened in UpdateTabBtns
    /// is closed.
    /// </summary>
    void Update()
    {
        if (clubDataManager.bRuquestClubInfoReturn)
        {
            clubDataManager.bRuquestClubInfoReturn = false;

            commonDataManager.CloseBlocklayer();

            // The redraw runs as a Task over the UpdateRankItems coroutine. Its Finished handler
            // repositions the grid once the rows exist.
            Task task1 = new Task(UpdateRankItems());
            task1.Finished += this.CallbackUpdateRankItems;
        }

        if (clubDataManager.bClubLegendPassedmissionIdListMsgReturn)
        {
            clubDataManager.bClubLegendPassedmissionIdListMsgReturn = false;

            commonDataManager.CloseBlocklayer();

            Task task1 = new Task(UpdateRankItems());
            task1.Finished += this.CallbackUpdateRankItems;
        }

        if (clubDataManager.bClubLegendPersonScoreListMsgReturn)
        {
            clubDataManager.bClubLegendPersonScoreListMsgReturn = false;

            commonDataManager.CloseBlocklayer();

            Task task1 = new Task(UpdateRankItems());
            task1.Finished += this.CallbackUpdateRankItems;
        }
    }

    void CreateTabBtns()
    {       
		// Uses the shorter of the two arrays, so neither array is indexed past its end. With 4
		// names and 1 type, one button is built.
		int iCount = Mathf.Min(tabBtnNames.Length, tabBtnTypes.Length);
		for (int i = 0; i < iCount; i++)
	    {
	        Transform tabBtnInstance = Instantiate(TabBtnPrefab) as Transform;
	        tabBtnInstance.parent = tabBtnGrid.transform;
	        // The object name carries the enum value. UpdateTabBtns uses it to find the button,
	        // and ButtonClick uses it to map a click back to a list type.
	        tabBtnInstance.name = "TabBtn_" + (int)tabBtnTypes[i];
	        tabBtnInstance.localPosition = Vector3.zero;
	        tabBtnInstance.localScale = Vector3.one;
	        // Clones copy the template's active state, so each one is switched on explicitly.
	        tabBtnInstance.gameObject.SetActive(true);

	        tabBtnInstance.FindChild("Label").GetComponent<UILabel>().text = tabBtnNames[i];
	    }
		// Lays out the buttons once all of them are parented.
		tabBtnGrid.Reposition();
    }

    /// <summary>
    /// Selects a tab: restyles every built tab, then loads or redraws the matching list.
    /// </summary>
    void UpdateTabBtns(RankListType _btnType)
    {
        curShowRankType = _btnType;
        for (int i = 0; i < tabBtnTypes.Length; i++)
        {
            Transform tabBtnInstance = tabBtnGrid.transform.FindChild("TabBtn_" + (int)tabBtnTypes[i]);
            // The selected tab gets the on sprite and black text, and the others get the off
            // sprite and white text. "[-]" closes the NGUI color tag.
            if (tabBtnTypes[i] == _btnType)
            {
                AssetsManager.GetInstance().SetUIAtlas(tabBtnInstance.GetComponent<UISprite>(), "NAtlas", "navbtn_chat_on", false);
                tabBtnInstance.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + tabBtnNames[i] + "[-]";
            }
            else
            {
                AssetsManager.GetInstance().SetUIAtlas(tabBtnInstance.GetComponent<UISprite>(), "NAtlas", "navbtn_chat_off", false);
                tabBtnInstance.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + tabBtnNames[i] + "[-]";
            }
        }

        // Club rankings are requested every time. The other lists are requested only when their
        // cached list is null or empty; otherwise the rows are redrawn straight away. Each request
        // opens a block layer that Update closes when the matching reply flag is raised.
        switch (_btnType)
        {
            case RankListType.CLUB_NORMAL:
                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f);
                // The reply raises bRuquestClubInfoReturn, which Update handles.
                ClubDataManager.GetInstance().RequestClubInfoList(1, 0, "");
                break;
            case RankListType.CLUB_PASS_MISSION:
                if ((clubDataManager.clubLegend_passedMissionIdList == null) || (clubDataManager.clubLegend_passedMissionIdList.Count == 0))
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f);
                    ClubDataManager.GetInstance().RequestClubLegendPassedMissionIdList();
                }
                else
                {
                    Task task1 = new Task(UpdateRankItems());
                    task1.Finished += this.CallbackUpdateRankItems;
                }
                break;
            case RankListType.PERSON_SCORE_IN_SERVER:
                if ((clubDataManager.clubLegend_personScoreServerList == null) || (clubDataManager.clubLegend_personScoreServerList.Count == 0))
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f);
                    // Both person-score tabs use this call, with 1 for the server tab and 2 for
                    // the club tab. Either reply raises bClubLegendPersonScoreListMsgReturn.
                    ClubDataManager.GetInstance().RequestClubLegendPersonScoreList(1);
                }
                else
                {
                    Task task1 = new Task(UpdateRankItems());
                    task1.Finished += this.CallbackUpdateRankItems;
                }
                break;
            case RankListType.PERSON_SCORE_IN_CLUB:
                if ((clubDataManager.clubLegend_personScoreClubList == null) || (clubDataManager.clubLegend_personScoreClubList.Count == 0))
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f);
                    ClubDataManager.GetInstance().RequestClubLegendPersonScoreList(2);
                }
                else
                {
                    Task task1 = new Task(UpdateRankItems());
                    task1.Finished += this.CallbackUpdateRankItems;
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the rows for curShowRankType. All work runs before the single yield, and layout is
    /// left to CallbackUpdateRankItems.
    /// </summary>
    IEnumerator UpdateRankItems()
    {
        //清空上一次遗留界面
        for (int i = 0; i < rankItemGrid.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and every old row is visited.
            Destroy(rankItemGrid.transform.GetChild(i).gameObject);
        }
        // Detaching removes the dying rows from the grid at once, so the coming Reposition lays
        // out only the new rows.
        rankItemGrid.transform.DetachChildren();

        //滚动条滚到顶

        transform.FindChild("ScrollBar").GetComponent<UIScrollBar>().value = 0.0f;


        //根据请求把信息内容写进去
        rankItemsList = new List<Transform>();
        // Each case clones one row per list entry in list order and passes a zero-based index that
        // becomes the rank. An empty list shows note 2380 instead and leaves the grid empty.
        switch (curShowRankType)
        {
            case RankListType.CLUB_NORMAL:
                int orderIndex = 0;
                // Club rows come from GetClubSortInfoList, while the other three cases read a list
                // field directly.
                List<GC_Club_Info> clubInfoList = clubDataManager.GetClubSortInfoList();
                if (clubInfoList.Count > 0)
                {
                    foreach (GC_Club_Info info in clubInfoList)
                    {
                        Transform rankItemInstance = Instantiate(ClubRankItemRendererPrefab) as Transform;
                        rankItemInstance.parent = rankItemGrid.transform;
                        rankItemInstance.localPosition = Vector3.zero;
                        rankItemInstance.localScale = Vector3.one;
                        rankItemInstance.gameObject.SetActive(true);

                        SetRankItemInfo(rankItemInstance, info, orderIndex);

                        rankItemsList.Add(rankItemInstance);

                        orderIndex++;
                    }
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2380);
                }
                break;
            case RankListType.CLUB_PASS_MISSION:
                int orderIndex1 = 0;
                if (clubDataManager.clubLegend_passedMissionIdList.Count > 0)
                {
                    // Passed-mission rows reuse the club row template and are filled by
                    // SetClubPassedMissionItemInfo.
                    foreach (GC_Club_Info info in clubDataManager.clubLegend_passedMissionIdList)
                    {
                        Transform rankItemInstance = Instantiate(ClubRankItemRendererPrefab) as Transform;
                        rankItemInstance.parent = rankItemGrid.transform;
                        rankItemInstance.localPosition = Vector3.zero;
                        rankItemInstance.localScale = Vector3.one;
                        rankItemInstance.gameObject.SetActive(true);

                        SetClubPassedMissionItemInfo(rankItemInstance, info, orderIndex1);

                        rankItemsList.Add(rankItemInstance);

                        orderIndex1++;
                    }
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2380);
                }
                break;
            case RankListType.PERSON_SCORE_IN_SERVER:
                int orderIndex2 = 0;
                if (clubDataManager.clubLegend_personScoreServerList.Count > 0)
                {
                    foreach (Club_member_info info in clubDataManager.clubLegend_personScoreServerList)
                    {
                        // Both person-score lists use the member row template.
                        Transform rankItemInstance = Instantiate(MemberRankItemRendererPrefab) as Transform;
                        rankItemInstance.parent = rankItemGrid.transform;
                        rankItemInstance.localPosition = Vector3.zero;
                        rankItemInstance.localScale = Vector3.one;
                        rankItemInstance.gameObject.SetActive(true);

                        SetMemberRankItemInfo(rankItemInstance, info, orderIndex2);

                        rankItemsList.Add(rankItemInstance);

                        orderIndex2++;
                    }
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2380);
                }
                break;
            case RankListType.PERSON_SCORE_IN_CLUB:
                int orderIndex3 = 0;
                if (clubDataManager.clubLegend_personScoreClubList.Count > 0)
                {
                    foreach (Club_member_info info in clubDataManager.clubLegend_personScoreClubList)
                    {
                        Transform rankItemInstance = Instantiate(MemberRankItemRendererPrefab) as Transform;
                        rankItemInstance.parent = rankItemGrid.transform;
                        rankItemInstance.localPosition = Vector3.zero;
                        rankItemInstance.localScale = Vector3.one;
                        rankItemInstance.gameObject.SetActive(true);

                        SetMemberRankItemInfo(rankItemInstance, info, orderIndex3);

                        rankItemsList.Add(rankItemInstance);

                        orderIndex3++;
                    }
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2380);
                }
                break;

        }

        yield return null;
    }

    /// <summary>
    /// Finished handler of the redraw task. The bool argument is not read.
    /// </summary>
    void CallbackUpdateRankItems(bool manual = true)
    {
		rankItemGrid.Reposition();
    }

    /// <summary>
    /// Fills a club row. The member cap comes from the club level-up table for info.club_level, so
    /// 18 members at a level capped at 30 shows 18/30.
    /// </summary>
    void SetRankItemInfo(Transform item, GC_Club_Info info, int order)
    {
        //公会名
        item.FindChild("MainInfo/Lb_MemberName").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + info.club_name + "[-]";

        //公会等级
        item.FindChild("MainInfo/Sp_Lv/Label").GetComponent<UILabel>().text = info.club_level.ToString();

        //公会战力
        item.FindChild("Sp_Strength/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + info.club_strength + "[-]";

        //公会人员数
        club_lvup_info lvUpInfo = StandardDataScript.GetInstance().GetClubLvUpInfoByLv(info.club_level);
        item.FindChild("Lb_MemberNum").GetComponent<UILabel>().text = UnityHelp.COLORString_Green + UnityHelp.GetTipsStringById(2192) + "  "
                                                                      + info.club_member_num + "/" + lvUpInfo.members_toplimit + "[-]";
        //公会会长名
        item.FindChild("Lb_ManagerName").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2190) + "  " + info.club_manager_name;

        //排名
        int plusBias = 0;
        // order is zero-based, so orders 0 to 8 are ranks 1 to 9 with one digit and bias 0. From
        // order 9 (rank 10) the rank has two digits and gets bias -6.
        if (order < 9)
        {
            plusBias = 0;
        }
        else
        {
            plusBias = -6;
        }

        // Builds the rank digits under Sp_Rank from sprites prefixed "rank_" and shows order + 1,
        // so order 9 shows 10.
        UnityHelp.CreateNumSpriteByValue(item.FindChild("Sp_Rank"), "NAtlas", "rank_", (order + 1), "N_", 22, 22, 9, plusBias, 14.0f);
    }

	//通关进度
	void SetClubPassedMissionItemInfo(Transform item, GC_Club_Info info, int order)
	{
		//公会名
		item.FindChild("MainInfo/Lb_MemberName").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + info.club_name + "[-]";
		
		//公会等级
		item.FindChild("MainInfo/Sp_Lv/Label").GetComponent<UILabel>().text = info.club_level.ToString();
		
		//公会战力
		item.FindChild("Sp_Strength/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + info.club_strength + "[-]";
		
		//通关关卡
		club_lvup_info lvUpInfo = StandardDataScript.GetInstance().GetClubLvUpInfoByLv(info.club_level);
		// The member-count label is reused to show passed_mission_id and moved to x 191.2, and the
		// manager name label is cleared.
		item.FindChild("Lb_MemberNum").GetComponent<UILabel>().text = UnityHelp.COLORString_Green + UnityHelp.GetTipsStringById(2374) + "  "
			+ info.passed_mission_id + "[-]";
		//公会会长名
		item.FindChild("Lb_MemberNum").localPosition = new Vector3(191.2f, 0 , 0);
		item.FindChild("Lb_ManagerName").GetComponent<UILabel>().text = string.Empty ;
		
		//排名
		int plusBias = 0;
		// Same rank bias as SetRankItemInfo: 0 up to rank 9, and -6 from rank 10.
		if (order < 9)
		{
			plusBias = 0;
		}
		else
		{
			plusBias = -6;
		}
		
		UnityHelp.CreateNumSpriteByValue(item.FindChild("Sp_Rank"), "NAtlas", "rank_", (order + 1), "N_", 22, 22, 9, plusBias, 14.0f);
	}
    /// <summary>
    /// Fills a member row for either person-score tab. curShowRankType decides whether the club
    /// name is shown.
    /// </summary>
    void SetMemberRankItemInfo(Transform item, Club_member_info info, int order)
    {
        //名称
        Transform Lb_MemberName = item.FindChild("MainInfo/Lb_MemberName");
        Lb_MemberName.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + info.player_name + "[-]";

        // The player's club is looked up by GUID in ClubDataManager, and only the server-wide tab
        // reads it.
        GC_Club_Info clubInfo = clubDataManager.GetClubInfoByClubGUID(info.club_guid);
        if (curShowRankType == RankListType.PERSON_SCORE_IN_SERVER)
        {
            //所属公会
            item.FindChild("MainInfo/Lb_MemberScore").GetComponent<UILabel>().text = UnityHelp.COLORString_LightBlue + UnityHelp.GetTipsStringById(2087) + ":  " + clubInfo.club_name + "[-]";
        }
        else
        {
            // In the in-club tab the club line is emptied and the name label is moved to x -143.
            Lb_MemberName.localPosition = new Vector3(-143, 0, 0);
            item.FindChild("MainInfo/Lb_MemberScore").GetComponent<UILabel>().text = string.Empty;
        }

        //等级
        item.FindChild("MainInfo/Sp_Lv/Label").GetComponent<UILabel>().text = info.player_lv.ToString();

        //vip等级
        UISprite sprite = item.FindChild("MainInfo/Sp_vipLv").GetComponent<UISprite>();
        // The VIP badge sprite name is "vip" followed by the level, so level 3 uses "vip3".
        AssetsManager.GetInstance().SetUIAtlas(sprite, "NAtlas", "vip" + info.player_vipLv, true);

        //战力
        if (info.player_guid == (ulong)RoleManager.getInstance().GetCurTeamID())
        {
            // On the local player's own row, the live team strength from RoleManager is shown
            // instead of the value stored in the list entry.
            item.FindChild("Sp_Strength/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + RoleManager.getInstance().GetTeamStrength() + "[-]";
        }
        else
        {
            item.FindChild("Sp_Strength/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + info.player_strength + "[-]";
        }

        //积分
        item.FindChild("Lb_Score").GetComponent<UILabel>().text = UnityHelp.COLORString_Green + UnityHelp.GetTipsStringById(2375) + "  " + info.legend_score + "[-]";

        //排名
        int plusBias = 0;
        // Same rank bias as the club rows: 0 up to rank 9, and -6 from rank 10.
        if (order < 9)
        {
            plusBias = 0;
        }
        else
        {
            plusBias = -6;
        }

        UnityHelp.CreateNumSpriteByValue(item.FindChild("Sp_Rank"), "NAtlas", "rank_", (order + 1), "N_", 22, 22, 9, plusBias, 14.0f);
    }

	/// <summary>
	/// Tab clicks arrive as the object names built in CreateTabBtns, so "TabBtn_N" maps to the list
	/// type with value N. The close button and the mask both close the window.
	/// </summary>
	public override void ButtonClick(string btnName)
    {
		base.ButtonClick (btnName);

		switch (btnName)
		{
		case "Btn_Close":
		case "Mask":
			Hide();
			break;
		case "TabBtn_1":
			UpdateTabBtns(RankListType.CLUB_NORMAL);
			break;
		case "TabBtn_2":
			UpdateTabBtns(RankListType.CLUB_PASS_MISSION);
			break;
		case "TabBtn_3":
			UpdateTabBtns(RankListType.PERSON_SCORE_IN_SERVER);
			break;
		case "TabBtn_4":
			UpdateTabBtns(RankListType.PERSON_SCORE_IN_CLUB);
			break;
		default:
			break;
		}
    }

    /// <summary>
    /// Undoes the registration done in Show, then plays the scale-out animation.
    /// </summary>
    public void Hide()
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubRankUI);

        UnityHelp.PlayWindowScaleOutAnimation(gameObject);       
    } 
}
