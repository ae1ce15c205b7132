/*
 * Runs the club member window, which has a tab bar above a scrolling grid of ClubMemberItem rows.
 * The applicant tab is offered only to the club manager. Show plays the opening animation, then
 * builds the tabs and requests the selected list, and it asks for the friend list when none is
 * held. Update polls the managers' reply flags and closes the block layer. It then rebuilds the
 * rows through the UpdateMemberItems coroutine and repositions the grid when that finishes. Club
 * operations started from rows are reported here: success shows a note and then either switches to
 * the main window or rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClubMemberUI : UIRootControl {

    private ClubDataManager clubDataManager;
    private DataManager commonDataManager;

    /// <summary>
    /// These child objects serve as templates. Each clone is activated explicitly after it is
    /// parented.
    /// </summary>
    private Transform FormalMemberPrefab;
    private Transform CandidateMemberPrefab;
    private UIGrid memberItemGrid;
    /// <summary>
    /// Holds the rows from the latest rebuild. HideAllMemberItemDetailBtn iterates over it.
    /// </summary>
    private List<Transform> memberItemsList;

	private ClubDataManager.ClubMemberType curShowMemberType;
    private Transform TabBtnPrefab;
    private UIGrid tabBtnGrid;

    /// <summary>
    /// Tab labels in tab order: index 0 goes with FORMAL_MEMBER and index 1 with CANDIDATE_MEMBER,
    /// matching the order of tabBtnTypes.
    /// </summary>
    private string[] tabBtnNames = new string[2]{ UnityHelp.GetTipsStringById(2192),UnityHelp.GetTipsStringById(2193)};
    /// <summary>
    /// Filled in CreateTabBtns with one entry, or two when the local player manages the club.
    /// </summary>
    private int[] tabBtnTypes;

    /// <summary>
    /// When this is true, Update holds back the member-list rebuild until the friend list reply has
    /// also arrived.
    /// </summary>
    private bool isRequestFriendListPack = false;   //是否需要请求好友列表

    /// <summary>
    /// param selects the starting tab. When it is null, the formal member tab is shown.
    /// </summary>
    public void Show(object param = null)
    {
        InitUI();

		// This runs after the opening animation finishes, so the tabs and requests are set up only
		// once the window is in place.
		EventDelegate.Callback callback = delegate
        {
            //点击回来防止BUG
            transform.Find("Mask").GetComponent<UISprite>().alpha = 0.6f;

            CreateTabBtns();

            commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);

            curShowMemberType = param != null ? (ClubDataManager.ClubMemberType)param : ClubDataManager.ClubMemberType.FORMAL_MEMBER;
            // UpdateTabBtns also sends the member list request. The block layer it opens is closed
            // in Update when the reply arrives.
            UpdateTabBtns(curShowMemberType);

            // Rows read FriendManager to label their add-friend button, so an empty friend list is
            // requested first.
            if (FriendManager.GetInstance().AllFriendInfo.Count == 0)
            {
                isRequestFriendListPack = true;
                FriendManager.GetInstance().SendRequestFriendListPack();
            } 
		};

        UnityHelp.PlayWindowScaleInAniamtion(this.gameObject, callback, null,UnityHelp.GetFitScreenScale());
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubMemberUI);
    }

    /// <summary>
    /// Caches the managers, templates and grids. Show calls this before anything else touches them.
    /// </summary>
    private void InitUI() {

        clubDataManager = ClubDataManager.GetInstance();
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        FormalMemberPrefab = transform.FindChild("FormalMemberItem");
        CandidateMemberPrefab = transform.FindChild("CandidateMemberItem");
        TabBtnPrefab = transform.FindChild("TabBtn_Channel");

        memberItemGrid = transform.FindChild("ScrollView_Member/Grid").GetComponent<UIGrid>();
        tabBtnGrid = transform.FindChild("TabBtn_Channels").GetComponent<UIGrid>();
    }

    public void Hide()
    {
        // Removing the window from CurShowUIList also stops Update from handling club operation
        // replies.
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubMemberUI);
        UnityHelp.PlayWindowScaleOutAnimation(this.gameObject);
    }

    void Update()
    {
        if (ClubDataManager.GetInstance().bGetMemberListMsgReturn)
        {
            // When the friend list was requested, the member list is not consumed until both
            // replies are in. Until then its flag stays set and is checked again on the next
            // frame.
            if (isRequestFriendListPack)
            {
                if (FriendManager.GetInstance().getFriendList)
                {
                    isRequestFriendListPack = false;
                    FriendManager.GetInstance().getFriendList = false;
                    //获取成员列表返回
                    ClubDataManager.GetInstance().bGetMemberListMsgReturn = false;
                    commonDataManager.CloseBlocklayer();

                    // Task runs the coroutine. Its Finished handler repositions the grid after all
                    // rows exist.
                    Task updateMemberItemsTask = new Task(UpdateMemberItems());
                    updateMemberItemsTask.Finished += CallbackUpdateMemberItems;
                }
            }
            else
            {
                ClubDataManager.GetInstance().bGetMemberListMsgReturn = false;
                commonDataManager.CloseBlocklayer();

                Task updateMemberItemsTask = new Task(UpdateMemberItems());
                updateMemberItemsTask.Finished += CallbackUpdateMemberItems;
            }
        }

        // Operation replies are handled only while this window is listed as shown.
        if (clubDataManager.bClubOperationMsgReturn && UIPageManager.GetInstance().CurShowUIList.Contains(GameSceneUI.ClubMemberUI))
        {
            clubDataManager.bClubOperationMsgReturn = false;
            commonDataManager.CloseBlocklayer();

            if (clubDataManager.clubOperationErrorId == 0)
            {
                switch (clubDataManager.curClubOperationFlag)
                {
                    // After a dissolve the window closes and the main window opens. Every other
                    // success rebuilds the rows from myClubMemberList.
                    case ClubDataManager.ClubOperationFlag.DISSOLVE_CLUB:
                        UnityHelp.ShowNoteUIByErrorID(this, (short)2255, new string[] { clubDataManager.GetMyClubInfo().club_name });//提示
                        commonDataManager.OpenFunctionUI("MainWindowUI");//进入主界面
                        Hide();
                        break;
                    case ClubDataManager.ClubOperationFlag.FIRE_MEMBER:
                        UnityHelp.ShowNoteUIByErrorID(this, (short)2249, new string[] { clubDataManager.curOperateMemberInfo.player_name });
                        Task updateMemberItemsTask1 = new Task(UpdateMemberItems());
                        updateMemberItemsTask1.Finished += CallbackUpdateMemberItems;
                        break;
                    case ClubDataManager.ClubOperationFlag.CHANGE_MANAGER:
                        UnityHelp.ShowNoteUIByErrorID(this, (short)2251, new string[] { clubDataManager.curOperateMemberInfo.player_name });
                        Task updateMemberItemsTask2 = new Task(UpdateMemberItems());
                        updateMemberItemsTask2.Finished += CallbackUpdateMemberItems;
                        break;
                    case ClubDataManager.ClubOperationFlag.AGREE_APPLY:
                        UnityHelp.ShowNoteUIByErrorID(this, (short)2233, new string[] { clubDataManager.curOperateMemberInfo.player_name });
                        Task updateMemberItemsTask3 = new Task(UpdateMemberItems());
                        updateMemberItemsTask3.Finished += CallbackUpdateMemberItems;
                        break;
                    case ClubDataManager.ClubOperationFlag.REJECT_APPLY:
                        UnityHelp.ShowNoteUIByErrorID(this, (short)2234, new string[] { clubDataManager.curOperateMemberInfo.player_name });
                        Task updateMemberItemsTask4 = new Task(UpdateMemberItems());
                        updateMemberItemsTask4.Finished += CallbackUpdateMemberItems;
                        break;
                }
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)clubDataManager.clubOperationErrorId);
            }
        }
    }

    /// <summary>
    /// A manager gets both tabs, and anyone else gets only the formal tab.
    /// </summary>
    private void CreateTabBtns()
    {
        if (clubDataManager.GetMyClubInfo().club_manager_guid == (ulong)RoleManager.getInstance().GetCurTeamID())
        {
            tabBtnTypes = new int[] { (int)ClubDataManager.ClubMemberType.FORMAL_MEMBER, (int)ClubDataManager.ClubMemberType.CANDIDATE_MEMBER };
        }
        else
        {
            tabBtnTypes = new int[] { (int)ClubDataManager.ClubMemberType.FORMAL_MEMBER };
        }

        for (int i = 0, length = tabBtnTypes.Length; i < length; i++)
        {
            Transform tabBtn = Instantiate(TabBtnPrefab) as Transform;
            tabBtn.parent = tabBtnGrid.transform;
            // The tab's name carries the member type's integer value. UpdateTabBtns finds tabs by
            // this name, and ButtonClick matches clicks against it.
            tabBtn.name = "TabBtn_" + tabBtnTypes[i];
            tabBtn.localPosition = Vector3.zero;
            tabBtn.localScale = Vector3.one;

            tabBtn.gameObject.SetActive(true);
            tabBtn.FindChild("Label").GetComponent<UILabel>().text = tabBtnNames[i];
        }

        tabBtnGrid.Reposition();
    }

    /// <summary>
    /// Highlights the selected tab and then requests its list. The request reads curShowMemberType,
    /// so callers set that field before calling.
    /// </summary>
    private void UpdateTabBtns(ClubDataManager.ClubMemberType _curMemberType)
    {
        for (int i = 0; i < tabBtnTypes.Length; i++)
        {
            Transform tabBtnTrans = tabBtnGrid.transform.FindChild("TabBtn_" + tabBtnTypes[i]);

            if (tabBtnTypes[i] == (int)_curMemberType)
            {
                AssetsManager.GetInstance().SetUIAtlas(tabBtnTrans.GetComponent<UISprite>(), "NAtlas", "navbtn_chat_on", false);

                tabBtnTrans.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + tabBtnNames[i] + "[-]";
            }
            else
            {
                AssetsManager.GetInstance().SetUIAtlas(tabBtnTrans.GetComponent<UISprite>(), "NAtlas", "navbtn_chat_off", false);

                tabBtnTrans.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + tabBtnNames[i] + "[-]";
            }
        }

        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);

        ClubDataManager.GetInstance().RequestClubMemberInfoList(curShowMemberType, clubDataManager.GetMyClubInfo().club_guid);
    }

    //更新成员列表
    private IEnumerator UpdateMemberItems()
    {
        //删除原来的所有成员项
        for (int i = 0; i < memberItemGrid.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same and every
            // child is visited. DetachChildren then removes all of them from the grid at once, so
            // Reposition and the new rows do not see them.
            Destroy(memberItemGrid.transform.GetChild(i).gameObject);
        }
        memberItemGrid.transform.DetachChildren();

        //滚动条复位
        transform.FindChild("ScrollBar").GetComponent<UIScrollBar>().value = 0;

        // A new list is created on each rebuild, so it never holds destroyed rows.
        memberItemsList = new List<Transform>();

        //添加新的项
        foreach (Club_member_info info in clubDataManager.myClubMemberList)
        {
            // The template is chosen by curMemberListType, the type of the list the manager holds,
            // rather than by the selected tab.
            if (clubDataManager.curMemberListType == ClubDataManager.ClubMemberType.FORMAL_MEMBER)
            {
                Transform memberItem = Instantiate(FormalMemberPrefab) as Transform;
                memberItem.parent = memberItemGrid.transform;
                memberItem.localPosition = Vector3.zero;
                memberItem.localScale = Vector3.one;

                memberItem.gameObject.SetActive(true);
                // This window is passed in so the row can close the other rows' action lists.
                memberItem.GetComponent<ClubMemberItem>().SetClubMemberInfo(ClubDataManager.ClubMemberType.FORMAL_MEMBER, info, this);
                memberItemsList.Add(memberItem);
            }
            else if (clubDataManager.curMemberListType == ClubDataManager.ClubMemberType.CANDIDATE_MEMBER)
            {
                Transform memberItem = Instantiate(CandidateMemberPrefab) as Transform;
                memberItem.parent = memberItemGrid.transform;
                memberItem.localPosition = Vector3.zero;
                memberItem.localScale = Vector3.one;

                memberItem.gameObject.SetActive(true);
                memberItem.GetComponent<ClubMemberItem>().SetClubMemberInfo(ClubDataManager.ClubMemberType.CANDIDATE_MEMBER, info, this);
                memberItemsList.Add(memberItem);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Runs when the rebuild coroutine finishes. Reposition lays out the new rows, and the manual
    /// argument is not used.
    /// </summary>
    private void CallbackUpdateMemberItems(bool manual = true)
    {
        memberItemGrid.Reposition();
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);

        switch (btnName)
        {
            case "Btn_Close":
            case "Mask":
                Hide();
                break;
            case "TabBtn_1":
                // A new request is sent only when the tab actually changes.
                if (curShowMemberType != ClubDataManager.ClubMemberType.FORMAL_MEMBER)
                {
                    curShowMemberType = ClubDataManager.ClubMemberType.FORMAL_MEMBER;
                    UpdateTabBtns(curShowMemberType);
                }
                break;
            case "TabBtn_2":
                if (curShowMemberType != ClubDataManager.ClubMemberType.CANDIDATE_MEMBER)
                {
                    curShowMemberType = ClubDataManager.ClubMemberType.CANDIDATE_MEMBER;
                    UpdateTabBtns(curShowMemberType);
                }
                break;
            case "BG":
                //如果是候选名单，不设置隐藏信息层，因为ScrollView会把弹出点击当成点击背景
                if (curShowMemberType != ClubDataManager.ClubMemberType.CANDIDATE_MEMBER)
                {
                    HideAllMemberItemDetailBtn();
                }
                break;
        }
    }

    /// <summary>
    /// Calls ShowHideDetailBtn(false) on every current row. This also resets each row's open flag.
    /// </summary>
    public void HideAllMemberItemDetailBtn()
    {
        foreach (Transform tf in memberItemsList)
        {
            tf.GetComponent<ClubMemberItem>().ShowHideDetailBtn(false, false);
        }
    }
}
