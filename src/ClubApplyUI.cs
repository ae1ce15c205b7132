/*
 * Runs the club application screen. Show registers the page with UIPageManager, raises a block
 * layer and asks ClubDataManager for a random club list (type 1). Update then polls
 * ClubDataManager's return flags to close the block layer, rebuild the rows, or react to create,
 * apply and cancel results. Click handlers validate input and send list or operation requests,
 * each behind a block layer that the next polled return closes. Rows are ClubApplyItem clones of a
 * template under a UIGrid, and DestroyItems clears them before each rebuild. Hide undoes Show's
 * registration and destroys the whole object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClubApplyUI : UIRootControl
{
    #region 相关变量声明

    private DataManager commonDataManager;
    private ClubDataManager clubDataManager;

    //俱乐部条目预制体
    private Transform clubItemPrefab;
    //俱乐部列表Grid节点
    private UIGrid clubItemsGrid;
    //创建俱乐部界面
    private GameObject clubCreateUI;
    //创建俱乐部名称输入框
    private UIInput clubCreateClubNameInput;
    /// <summary>
    /// Placeholder kept in the create input's value while it is unselected. InitUI loads it from
    /// tip 2227, and validation treats a name equal to it as empty.
    /// </summary>
    private string defaultCreateClubNameString;
    //搜索俱乐部名称输入框
    private UIInput clubSearchClubNameInput;
    /// <summary>
    /// Search placeholder from tip 2235. A search holding it counts as empty.
    /// lastRequestClubListType below records 1 for a random list and 3 for a name search.
    /// </summary>
    private string defaultSearchClubNameString;
    //记录上次的请求列表类型
    private int lastRequestClubListType;
    #endregion

    /// <summary>
    /// InitUI runs before activation, so the fields that Update and FixedUpdate read are already
    /// set when they first run.
    /// </summary>
    public void Show(object param = null)
    {
        /******防止子项和刷新冲突****/
        NetWorkManager.GetInstance().canReupdateFunctionUI = false;

        InitUI();
        this.gameObject.SetActive(true);
        UIPageManager.GetInstance().HideUiPages();
        // Hide is subscribed so that a global page hide also tears this screen down. Hide
        // unsubscribes itself so the event keeps no handler on the destroyed object.
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubApplyUI);

        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1.0f);
        // Type 1 is remembered so that an empty search right after it shows a note instead of
        // re-requesting the same random list.
        lastRequestClubListType = 1;
        clubDataManager.RequestClubInfoList(1, 0, string.Empty);
    }

    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        DestroyItems();
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubApplyUI);
        // Destroy takes effect at the end of the frame, so deactivating first stops Update and
        // rendering in the meantime.
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    private void InitUI()
    {
        // DataManager lives on the _SceneManager object. It opens and closes block layers and
        // other function UIs.
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        clubDataManager = ClubDataManager.GetInstance();

        clubItemPrefab = transform.FindChild("ClubList/ClubApplyItem");
        clubItemsGrid = transform.FindChild("ClubList/Scroll View/Grid").GetComponent<UIGrid>();
        clubCreateUI = transform.FindChild("ClubCreateUI").gameObject;

        //标题
        transform.FindChild("header/Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2087);
        //随机列表按钮
        transform.FindChild("BtnList/Btn_ClubList/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2187) + "[-]";
        //按钮文字
        transform.FindChild("Btn_OpenCreatePanel/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2188) + "[-]";
        //搜索俱乐部名称输入框
        clubSearchClubNameInput = transform.FindChild("Tex_SearchClubName/Input").GetComponent<UIInput>();
        clubSearchClubNameInput.value = defaultSearchClubNameString;
        //默认文本
        defaultSearchClubNameString = UnityHelp.GetTipsStringById(2235);
        defaultCreateClubNameString = UnityHelp.GetTipsStringById(2227);
        //创建俱乐部的输入框
        clubCreateClubNameInput = clubCreateUI.transform.FindChild("Tex_CreateClubName/Input").GetComponent<UIInput>();
    }

    private IEnumerator CreateClubItems()
    {
        // The index starts at 1, so ranks are 1-based and follow the order of GetClubSortInfoList.
        int index = 1;
        //实例化俱乐部条目
        foreach (GC_Club_Info info in clubDataManager.GetClubSortInfoList())
        {
            // Each clone is reparented under the grid with its local position and scale reset, and
            // activated whatever the template's active state.
            Transform itemInstance = Instantiate(clubItemPrefab) as Transform;
            itemInstance.parent = clubItemsGrid.transform;
            itemInstance.localPosition = Vector3.zero;
            itemInstance.localScale = Vector3.one;
            itemInstance.gameObject.SetActive(true);
            itemInstance.GetComponent<ClubApplyItem>().SetItemInfo(info, index);
            ++index;
        }
        // Reposition runs once, after every row is parented, so the grid lays them all out
        // together.
        clubItemsGrid.Reposition();

        // StartCoroutine runs the whole body up to this first yield, so the rows exist when it
        // returns. The yield only ends the coroutine.
        yield return null;
    }

    private void DestroyItems()
    {
        //1.请空Grid中的子项
        int childCount = clubItemsGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(clubItemsGrid.transform.GetChild(i).gameObject);
        }
        //2.解除Grid中子项的父子关系
        clubItemsGrid.transform.DetachChildren();
        clubItemsGrid.repositionNow = true;
    }

    #region UI组件的响应事件

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);

        switch (btnName)
        {
            case "Btn_OpenCreatePanel":
                //打开创建俱乐部的界面
                EventDelegate.Callback showCallback = delegate()
                {
                    InitCreateClubPanel();
                    clubCreateUI.transform.FindChild("Mask").GetComponent<UISprite>().alpha = 0.6f;
                };
                // The create panel is filled, and its mask dimmed to 0.6 alpha, in the scale-in
                // animation's callback.
                UnityHelp.PlayWindowScaleInAniamtion(clubCreateUI, showCallback, null, null, 2);
                break;
            case "Btn_SearchClub":
                //根据名称搜索俱乐部
                string searchClubName = clubSearchClubNameInput.value;
                // An empty input or the placeholder means no name. Then a random list is
                // requested, unless the last request was already random, in which case note 2227
                // is shown and nothing is sent.
                if (searchClubName == string.Empty || searchClubName == defaultSearchClubNameString)
                {
                    //如果没有输入俱乐部名称,那么随机刷新20个
                    if (lastRequestClubListType != 1)
                    {
                        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
                        lastRequestClubListType = 1;
                        clubDataManager.RequestClubInfoList(1, 0, string.Empty);
                    }
                    else
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 2227);
                        return;
                    }
                }
                else
                {
                    // A name containing a sensitive word is rejected before any request. A valid
                    // name requests list type 3 with that name.
                    if (UnityHelp.HasSensitiveWordInMsg(searchClubName, (uint)SENSITIVE_TARGETSYS.SENDEVENT))
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 2092);
                        return;
                    }
                    //如果输入了俱乐部名称，那么根据名称查询
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
                    lastRequestClubListType = 3;
                    clubDataManager.RequestClubInfoList(3, 0, searchClubName);
                }
                break;
            case "Btn_CloseCreatePanel":
                EventDelegate.Callback hideCallback = delegate()
                {
                    // After the scale-out, the input is emptied. FixedUpdate then puts the
                    // placeholder back while the input is unselected.
                    clubCreateUI.transform.FindChild("Tex_CreateClubName/Input").GetComponent<UIInput>().value = string.Empty;
                };
                UnityHelp.PlayWindowScaleOutAnimation(clubCreateUI, hideCallback);
                break;
            case "Btn_CreateClub":
                // Only a player with no club (club_guid 0) may create one. Otherwise note 2238 is
                // shown.
                if (clubDataManager.GetMyClubInfo().club_guid == 0)
                {
                    //如果没有描述俱乐部，那么可以创建
                    string clubName =
                        clubCreateUI.transform.FindChild("Tex_CreateClubName/Input").GetComponent<UIInput>().value;

                    // Checks run in this order: empty or placeholder gives note 2227, a bad length
                    // gives 2381, a sensitive word or either placeholder gives 2092, and too few
                    // diamonds gives prompt 11. Each failure returns before any request.
                    if (clubName == string.Empty || clubName == defaultCreateClubNameString)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 2227);
                        return;
                    }
                    else
                    {
                        if (!CheckClubName(clubName))
                        {
                            UnityHelp.ShowNoteUIByErrorID(this, 2381);
                            return;
                        }
                    }
                    //检查下是否含有屏蔽字
                    if (UnityHelp.HasSensitiveWordInMsg(clubName, (uint)SENSITIVE_TARGETSYS.SENDEVENT) || clubName == defaultCreateClubNameString || clubName == defaultSearchClubNameString)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 2092);
                        return;
                    }


                    //当前钻石是否够用

                    if (RoleManager.getInstance().GetPlayerDiamond() < StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId((uint)OVERALL_PARAM_ID.ClubCreateCost).parameter_value)
                    {
                        // Tag 11 links this prompt to PromptBoxResponse, which opens Recharge_UI
                        // on confirm.
                        UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1,
                            UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById((int)GAME_ERROR.NotEnoughDiamond));
                        return;
                    }
                    // The block layer stays up until Update sees bClubOperationMsgReturn.
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
                    //发送创建俱乐部请求到数据管理端，之后摧毁所有界面
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.CREATECLUB, (ulong)RoleManager.getInstance().GetCurTeamID(), 0, clubName, 0);
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2238);
                }
                break;
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        base.PromptBoxResponse(msgTag, resultTag);
        switch (msgTag)
        {
            // Only tag 11's confirm is handled here. Other results and tags do nothing in this
            // override.
            case 11:
                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("Recharge_UI");
                        break;
                }
                break;
        }
    }
    private bool CheckClubName(string name)
    {
        // Accepts 2 to 12 characters and 4 to 24 bytes in the system default encoding. With one
        // byte per ASCII character, "abcd" (4 characters, 4 bytes) passes and "abc" (3, 3) fails
        // the byte minimum.
        int cnCount = (int)name.Length;
        int engCount = System.Text.Encoding.Default.GetBytes(name).Length;
        if (engCount >= 4 && engCount <= 24 && cnCount >= 2 && cnCount <= 12)
            return true;
        else
            return false;
    }


    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        base.ButtonClick(btnName, gameobjcet);

        switch (btnName)
        {
            case "Btn_Apply":
                //申请或者取消申请
                ClubApplyItem clubApplyItem = gameobjcet.transform.parent.GetComponent<ClubApplyItem>();
                // my_status 1 sends CANCEL_APPLY and any other value sends APPLY, both for that
                // row's club guid.
                if (clubApplyItem.clubInfo.my_status != 1)
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.APPLY, (ulong)RoleManager.getInstance().GetCurTeamID(), clubApplyItem.clubInfo.club_guid, string.Empty, 0);

                }
                else if (clubApplyItem.clubInfo.my_status == 1)
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.CANCEL_APPLY, (ulong)RoleManager.getInstance().GetCurTeamID(), clubApplyItem.clubInfo.club_guid, string.Empty, 0);

                }
                break;
        }
    }

    #endregion

    /// <summary>
    /// 初始化创建俱乐部界面
    /// </summary>
    private void InitCreateClubPanel()
    {
        clubCreateUI.transform.FindChild("Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2188);//标题
        // The placeholder goes into the value so that the swap logic in OnInputTextSelected starts
        // from the unselected state.
        clubCreateClubNameInput.value = defaultCreateClubNameString; //输入框初始文本
        Transform btnTrans = clubCreateUI.transform.FindChild("Btn_CreateClub");
        btnTrans.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2226) + "[-]"; //文字
        UILabel labelAmountText = btnTrans.FindChild("Pro_Pay/Label").GetComponent<UILabel>();
        // This is the same overall parameter that the diamond check in ButtonClick compares
        // against, so the shown cost matches the required one.
        overall_parameter_info parameterInfo = StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId((uint)OVERALL_PARAM_ID.ClubCreateCost);
        labelAmountText.text = parameterInfo.parameter_value.ToString();//钻石
        AssetsManager.GetInstance().SetUIAtlas(btnTrans.FindChild("Pro_Pay/Sprite").GetComponent<UISprite>(), "NAtlas", "pro_Diamond");
    }

    void Update()
    {
        if (clubDataManager.bClubOperationMsgReturn)
        {
            // Each flag is cleared before it is handled, so each server return is processed once.
            clubDataManager.bClubOperationMsgReturn = false;
            commonDataManager.CloseBlocklayer();

            // Error id 0 means success. Any other id is shown as a note, and the rows stay as they
            // are.
            if (clubDataManager.clubOperationErrorId == 0)
            {
                switch (clubDataManager.curClubOperationFlag)
                {
                    case ClubDataManager.ClubOperationFlag.CREATECLUB:
                        UnityHelp.ShowNoteUIByErrorID(this, 2228, new string[] { clubDataManager.clubBaseOperationResult.clubName });
                        // A successful create opens ClubMainUI and closes this screen.
                        this.commonDataManager.OpenFunctionUI("ClubMainUI");
                        Hide();
                        break;
                    case ClubDataManager.ClubOperationFlag.APPLY:
                        UnityHelp.ShowNoteUIByErrorID(this, 2230, new string[] { clubDataManager.clubBaseOperationResult.clubName });
                        // Apply and cancel rebuild the rows so that each button reflects
                        // ClubDataManager's current application state.
                        DestroyItems();
                        StartCoroutine(CreateClubItems());
                        break;
                    case ClubDataManager.ClubOperationFlag.CANCEL_APPLY:
                        UnityHelp.ShowNoteUIByErrorID(this, 2247, new string[] { clubDataManager.clubBaseOperationResult.clubName });
                        DestroyItems();
                        StartCoroutine(CreateClubItems());

                        break;
                }
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)clubDataManager.clubOperationErrorId);
            }
        }

        if (ClubDataManager.GetInstance().bRuquestClubInfoReturn)
        {
            ClubDataManager.GetInstance().bRuquestClubInfoReturn = false;
            commonDataManager.CloseBlocklayer();
            // A list return replaces all rows with the newly sorted list.
            DestroyItems();
            StartCoroutine(CreateClubItems());
        }
    }

    //当选中输入框的时候将初始显示的文本置为空
    void FixedUpdate()
    {
        OnInputTextSelected();
    }
    private void OnInputTextSelected()
    {
        // Selected and showing the placeholder: cleared for typing. Unselected and empty:
        // placeholder restored. Typed text is left alone in both cases.
        if (clubCreateClubNameInput.isSelected)
        {
            if (clubCreateClubNameInput.value == defaultCreateClubNameString)
                clubCreateClubNameInput.value = string.Empty;
        }
        else
        {
            if (clubCreateClubNameInput.value == string.Empty)
                clubCreateClubNameInput.value = defaultCreateClubNameString;
        }

        if (clubSearchClubNameInput.isSelected)
        {
            if (clubSearchClubNameInput.value == defaultSearchClubNameString)
                clubSearchClubNameInput.value = string.Empty;
        }
        else
        {
            if (clubSearchClubNameInput.value == string.Empty)
                clubSearchClubNameInput.value = defaultSearchClubNameString;
        }
    }
}
