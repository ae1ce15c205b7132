/*
 * Runs the main game screen: it keeps the main-menu buttons, badge icons and a sliding "more"
 * panel in step with state held in manager singletons, and sends button clicks on to other screens
 * through DataManager.OpenFunctionUI. The grid buttons and the PVP button do not open screens
 * themselves; they store a page in MainWindowManager._OpenPage and raise bOpenSelectPage, and the
 * next Update opens that page, advances the guide and clears the request. Show must run before
 * Update, since Update uses _mainWindowManager and _dataManager, which Init and Show assign. Init
 * also raises isUpdateMainButtonIconNow so the first Update refreshes every icon through
 * SetMainButtonIcon. Hide is hooked to UIPageManager's page-hide event and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainWindowUI : UIRootControl
{
    /// <summary>
    /// Guards Init so the child lookups and level gating run once per instance, however many times
    /// Show is called.
    /// </summary>
    private bool bInit = false;
    /// <summary>
    /// Assigned in Init; Update and SetMainButtonIcon read and clear its one-shot flags every
    /// frame.
    /// </summary>
    private MainWindowManager _mainWindowManager;
    /// <summary>
    /// Assigned in Show from the _SceneManager object; every screen opened from this class goes
    /// through it.
    /// </summary>
    private DataManager _dataManager;
    /// <summary>
    /// Effect instance that SetUIEffect creates under Button_004; Hide clears it before the asset
    /// is unloaded.
    /// </summary>
    private GameObject selectionBtnEffect = null;
    //服务器列表
    private ServerLstData _svrLsData;
    /// <summary>
    /// Awake reads the server id chosen at login from this to look up the server name.
    /// </summary>
    private LoginDataManager _lgDataMgr;
    /// <summary>
    /// Init fills only indices 0 to 4: 0 is the MenuListTrigger, and 1 to 4 are the buttons that
    /// Show and SetMainMenuListState switch on and off. Indices 5 to 7 stay null.
    /// </summary>
    private GameObject[] MenuButtonList = new GameObject[8];

    #region 主按钮
    //奖励中心按钮
    private GameObject awardCenterBtn;
    //开服礼包按钮
    private GameObject serverGiftBtn;
    //等级礼包按钮
    private GameObject levelGiftBtn;
    //充值礼包按钮
    private GameObject firstChargeBtn;
    //更多
    private GameObject moreButton;
    //打开的更多Panel
    private GameObject morePanel;
    //商城按钮
    private GameObject shopBtn;
    //活跃按钮
    private GameObject livenessBtn;
    //通知按钮
    private GameObject eventBtn;
    //签到按钮
    private GameObject loginAwardBtn;
    /// <summary>
    /// Flash effect that SetUIEffect places under MainInform/Menu_PVP.
    /// </summary>
    private GameObject PVPBtnEffect;
    #endregion


    public MainWindowUI()
    {}

    /// <summary>
    /// Runs when the component is created, before Show. It passes the selected server's name, the
    /// user level, the current team id and the team name to TDSetAccount on the _SceneManager
    /// object.
    /// </summary>
    void Awake()
    {
        _svrLsData = ServerLstData.GetInstance();
        _lgDataMgr = LoginDataManager.getInstance();
        string svrName = _svrLsData.GetServerListInfoByID(_lgDataMgr.SelectGameServerId).Name;

        //初始化TalkingData
        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDSetAccount(RoleManager.getInstance().m_userInfo.lev, 
            RoleManager.getInstance().GetCurTeamID().ToString(),
            RoleManager.getInstance().GetCurTeamName(),
            svrName,
            AccountType.REGISTERED);
    }

    void Start()
    {
    }

    /// <summary>
    /// Caches the child objects that the other methods use and applies the level gates. If a child
    /// path is renamed in the hierarchy, FindChild returns null and the following .gameObject
    /// access throws.
    /// </summary>
    private void Init()
    {
        if (bInit)
        {
            return;
        }
        bInit = true;

        _mainWindowManager = MainWindowManager.GetInstance();
        // Makes the first Update after Show call SetMainButtonIcon, so the badges match current
        // data.
        _mainWindowManager.isUpdateMainButtonIconNow = true;

        //主菜单按钮
        Transform mainMenuTf = transform.FindChild("MainMenuList");
        // Slot 0 holds the trigger, which is never hidden. The loops elsewhere start at 1, so they
        // only switch the four menu entries.
        MenuButtonList[0] = mainMenuTf.FindChild("MenuListTrigger").gameObject;
        MenuButtonList[1] = mainMenuTf.FindChild("Menu_Player").gameObject;
        MenuButtonList[2] = mainMenuTf.FindChild("Menu_Equip").gameObject;
        MenuButtonList[3] = mainMenuTf.FindChild("Menu_Bag").gameObject;
        MenuButtonList[4] = mainMenuTf.FindChild("Menu_Friend").gameObject;

        // The award, gift and more buttons live under MainInform. Shop, liveness, sign-in and
        // notification live inside More_Panel, so they are only visible while that panel is
        // expanded.
        Transform mainInform = transform.FindChild("MainInform");
        //奖励中心按钮
        awardCenterBtn = mainInform.FindChild("Menu_AwardCenter").gameObject;

        //开服礼包按钮
        serverGiftBtn = mainInform.FindChild("Menu_ServerAward").gameObject;

        //等级礼包按钮
        levelGiftBtn = mainInform.FindChild("Menu_LevelAward").gameObject;

        //充值礼包按钮
        firstChargeBtn = mainInform.FindChild("Menu_FirstCharge").gameObject;

        //更多按钮
        moreButton = mainInform.FindChild("Menu_More").gameObject;
        //更多界面
        morePanel = mainInform.FindChild("More_Panel").gameObject;
        //商城按钮
        shopBtn = morePanel.transform.FindChild("Menu_Shop").gameObject;
        //活跃按钮
        livenessBtn = morePanel.transform.FindChild("Menu_Liveness").gameObject;
        //签到按钮
        loginAwardBtn = morePanel.transform.FindChild("Menu_LoginAward").gameObject;
        //通知按钮
        eventBtn = morePanel.transform.FindChild("Menu_Notification").gameObject;

        // The group level is read once here. For example, at level 19 Button_005 is hidden and the
        // chat icon keeps its hierarchy default; at level 20 Button_005 keeps its default and the
        // chat icon is switched on.
        uint groupLv = RoleManager.getInstance().GetGroupLv();
        //经纪人等级等于20级，开启排行榜
        if (groupLv < 20)
        {
            // Button_005 is the grid button that ButtonClick maps to AssociationPage. Init runs
            // once per instance, so reaching level 20 while this UI exists does not bring it back;
            // it returns only when a new instance is shown.
            this.transform.FindChild("ScrollView/UIGrid/MainUI_Button_List/Button_005").gameObject.SetActive(false);
        }

        //经纪人等级等于20级，开启聊天系统
        if (groupLv >= 20)
        {
            //初始化聊天系统
            ChatSystemManager _chatSysMgr = ChatSystemManager.GetInstance();

            // Chat entry point shown from level 20; ShakeChatIcon and the Menu_ChatSystem click
            // both work on this same object.
            this.transform.FindChild("MainInform/Menu_ChatSystem").gameObject.SetActive(true);
        }

		 _svrLsData = ServerLstData.GetInstance();
		  _lgDataMgr = LoginDataManager.getInstance();
    }
	
    // Update is called once per frame
    void Update()
    {
        // A page request is a pair: _OpenPage says which page, and bOpenSelectPage says it is
        // pending. Both are set by ButtonClick, or by any other code holding MainWindowManager.
        if (MainWindowManager.GetInstance().bOpenSelectPage)
        {
            // Cleared before the switch runs, so each request is handled on one frame only.
            MainWindowManager.GetInstance().bOpenSelectPage = false;
            if (MainWindowManager.GetInstance()._OpenPage != OPEN_PAGE.noPage)
            {
                // Read here only for the BusinessPage level gate below.
                uint groupLv = RoleManager.getInstance().GetGroupLv();

                switch (MainWindowManager.GetInstance()._OpenPage)
                {
                    case OPEN_PAGE.TeamInfoPage:
                        _dataManager.OpenFunctionUI("TeamInfoListUI", null, null, null, null, null);
                        Debug.Log("MainUIAnimatinEvent:打开球队阵容界面");
                        break;
                    case OPEN_PAGE.CardSelectionPage:
                        _dataManager.OpenFunctionUI("SelectionUI", null, null, null, null, null);
                        Debug.Log("MainUIAnimatinEvent:打开球员选拔界面");
                        break;
                    case OPEN_PAGE.PlayerUpPage:
                        _dataManager.OpenFunctionUI("PlayerUpUI", null, null, null, null, null);
                        Debug.Log("MainUIAnimatinEvent:打开球员养成界面");
                        break;
                    case OPEN_PAGE.BlackMarketPage:
                        // DailyActivityUI is the one page in this switch that receives a non-null
                        // first argument.
                        _dataManager.OpenFunctionUI("DailyActivityUI", 3, null, null, null, null);
                        Debug.Log("MainUIAnimatinEvent:打开黑市及活动界面");
                        break;
                    case OPEN_PAGE.ChapterPanelPage:
                        _dataManager.OpenFunctionUI("ChapterUI", null, null, null, null, null);
                        Debug.Log("MainUIAnimatinEvent:打开全国大赛界面");
                        break;
                    // With MyClubLv 0 the apply screen opens. Otherwise ClubMainUI opens at once
                    // when cached club info has a non-zero club_guid. If club_guid is 0, the list
                    // is requested and Update's bRuquestClubInfoReturn branch opens ClubMainUI
                    // later.
                    case OPEN_PAGE.AssociationPage:
                        //==此处修改请慎重，修改失误可能停止社团功能自动推送新手
						if (RoleManager.getInstance().MyClubLv == 0)
                        {
                            _dataManager.OpenFunctionUI("ClubApplyUI", null, null, null, null, null);
                        }
                        else
                        {
                            if (ClubDataManager.GetInstance().GetMyClubInfo().club_guid != 0)
                            {
                                _dataManager.OpenFunctionUI("ClubMainUI", null, null, null, null, null);
                            }
                            else
                            {
                                //先请求社团列表，等待刷新后再打开社团主界面
                                ClubDataManager.GetInstance().RequestClubInfoList(1);
                            }
                        }
                        // Logged on all three association branches, including the ones that open a
                        // screen right away.
                        Debug.Log("MainUIAnimatinEvent:请求社团列表,准备打开社团界面");
                        break;
                    case OPEN_PAGE.BusinessPage:
                        // Below group level 10 only a tip is shown, and no screen opens.
                        if(groupLv<10)
                        {

                            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(113),transform);
                        }
                        else
                        {
                            _dataManager.OpenFunctionUI("PosTraining", null, null, null, null, null);
                            Debug.Log("MainUIAnimatinEvent:打开经营界面");
                        }
                        break;
                    case OPEN_PAGE.CompetitionPage:
                        _dataManager.OpenFunctionUI("MatchEntranceUI", null, null, null, null, null);

                        Debug.Log("MainUIAnimatinEvent:打开赛事界面");
                        break;
                    case OPEN_PAGE.TopeakPage:
                        _dataManager.OpenFunctionUI("ToPeakUI", null, null, null, null, null);
                        Debug.Log("MainUIAnimatinEvent:打开巅峰之路界面");
                        break;	
                }

                // Runs after every request that is not noPage, including the BusinessPage tip
                // branch and any page with no case here, so the guide advances even when no screen
                // opened.
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                // Resetting to noPage means raising bOpenSelectPage again without setting a page
                // does nothing.
                MainWindowManager.GetInstance()._OpenPage = OPEN_PAGE.noPage;
            }


        }
       
        // One-shot refresh request. Init raises it, and so can any other holder of
        // MainWindowManager; it is cleared before SetMainButtonIcon runs.
        if (_mainWindowManager.isUpdateMainButtonIconNow)
        {
            _mainWindowManager.isUpdateMainButtonIconNow = false;
            SetMainButtonIcon();
        }

        //晃动聊天图标
        if (ChatSystemManager.GetInstance().isGetChatMsgReturn && !ChatSystemManager.GetInstance().isChatIconShake && !UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.ChatSystemUI))
        {
            // Starts the shake only when a chat reply has arrived, the icon is not already shaking
            // and the chat page is closed. ShakeChatIcon sets isChatIconShake, which stops this
            // from restarting the tween every frame.
            ShakeChatIcon(true);
        }
        // Completes the association path that called RequestClubInfoList. The flag is cleared and
        // the block layer closed whatever the result, and ClubMainUI opens only when the refreshed
        // club_guid is non-zero.
        if (ClubDataManager.GetInstance().bRuquestClubInfoReturn)
        {
            ClubDataManager.GetInstance().bRuquestClubInfoReturn = false;
            _dataManager.CloseBlocklayer();
            if (ClubDataManager.GetInstance().GetMyClubInfo().club_guid != 0)
            {
                _dataManager.OpenFunctionUI("ClubMainUI", null, null, null, null, null);
            }
        }
    }

    //打开此UI
    public void Show(object param = null)
    {
        // Hides the other registered pages first, then subscribes Hide, so hiding pages later
        // tears this UI down.
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        MainWindowManager.GetInstance().noMainBtnPage = false;
		
        // Looked up on every Show, before Init, so later calls from Update and ButtonClick have a
        // DataManager.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        GuideDataManager _guideDataMgr = GuideDataManager.GetInstance();

        // Init returns at once on any later Show of this instance, so the cached objects and level
        // gating are kept.
        Init();

        // Activated before the coroutine below, because StartCoroutine needs an active GameObject.
        this.gameObject.SetActive(true);

        if (NewsNoticeManager.GetInstance().bShowNewsNoticeUI)
        {
            NewsNoticeManager.GetInstance().bShowNewsNoticeUI = false;
            // One-shot news popup: the flag is cleared first, so later Shows don't open it again
            // unless it is set once more.
            _dataManager.OpenFunctionUI("NewsNoticeUI", UnityHelp.GetTipsStringById(12004), null, null, null, null);
        }
        //开启新手引导
        if (UnityHelp.CanCreateNewGuideUI())
        {
            _dataManager.OpenFunctionUI("NewGuideUI", null, null, null, null, null);
            // Marks the guide as running, which SetMainButtonIcon uses to hide the award and
            // server-gift buttons for low-level players.
            _guideDataMgr.IsGuideProcessing = true;
        }

        // Effect loading may wait for asset bundles, so it runs as a coroutine and does not hold
        // up Show.
        StartCoroutine(SetUIEffect());

        // Restores the menu's shown or hidden state from MainWindowManager, so the four entries
        // look as the player last left them.
        for (int i = 1; i < 5; i++)
        {
            MenuButtonList[i].SetActive(_mainWindowManager.bMainMenuIsShow);
        }

        transform.FindChild("MainMenuList/Sp_ButtonListBg").gameObject.SetActive(_mainWindowManager.bMainMenuIsShow);

        // Registers this screen in UIPageManager's list of shown UIs.
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.MainWindowUI);

        // If the panel was expanded before, the flag is cleared first. ShowOrHideMorePanel then
        // takes its expand branch 0.5 s later and sets the flag back to true when the tween
        // finishes.
        if (_mainWindowManager.isMorePanelExp)
        {
            _mainWindowManager.isMorePanelExp = false;
            Invoke("ShowOrHideMorePanel",0.5f);
        }
        
    }

    /// <summary>
    /// Each effect is loaded from its bundle only when AssetsManager does not already hold it. It
    /// is then instantiated and reset to zero local position and rotation with unit scale under its
    /// button.
    /// </summary>
    private IEnumerator SetUIEffect()
    {
        if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_SelectionBtnEffect"))
        {
            yield return StartCoroutine
                (AssetsManager.LoadAssetBundle
                ("FX_SelectionBtnEffect",
                "effect/FX_SelectionBtnEffect.unity3d", false));
        }
        GameObject SelectionBtnEffectPrefab =
            AssetsManager.GetInstance().GetObject
                ("FX_SelectionBtnEffect", string.Empty) as GameObject;
        selectionBtnEffect =
            Instantiate(SelectionBtnEffectPrefab, Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;

        // Button_004 is the grid button that ButtonClick maps to CardSelectionPage.
        selectionBtnEffect.transform.parent = transform.Find("ScrollView/UIGrid/MainUI_Button_List/Button_004");
        selectionBtnEffect.transform.localPosition = Vector3.zero;
        selectionBtnEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
        selectionBtnEffect.transform.localScale = Vector3.one;

        if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_QGDS_BtnFlash"))      //主界面 红色特效光
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_QGDS_BtnFlash", "effect/FX_QGDS_BtnFlash.unity3d", false));
        }
        // Same load-or-reuse sequence as above, but for the effect placed on the PVP button.
        PVPBtnEffect = Instantiate(AssetsManager.GetInstance().GetObject("FX_QGDS_BtnFlash", string.Empty), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
        PVPBtnEffect.transform.parent = transform.Find("MainInform/Menu_PVP");
        PVPBtnEffect.transform.localPosition = Vector3.zero;
        PVPBtnEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
        PVPBtnEffect.transform.localScale = Vector3.one;

    }
    //隐藏UI
    public void Hide()
    {
        // Unsubscribes first, so a later page-hide event does not call into this destroyed object.
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        MainWindowManager.GetInstance().noMainBtnPage = true;
        // Cancels any delayed Invoke of SetMainButtonIcon on this component.
        CancelInvoke("SetMainButtonIcon");
        this.gameObject.SetActive(false);
        selectionBtnEffect = null;
        // Only the selection-button effect asset is released here.
        AssetsManager.GetInstance().UnloadObjectAsset("FX_SelectionBtnEffect");
        // The object is destroyed, not just deactivated, so the next Show needs a new instance,
        // with bInit false and new lookups.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 设置主界面按钮图标显示
    /// </summary>
    public void SetMainButtonIcon()
    {
        //引导时尽量不要弹
        if (GuideDataManager.GetInstance().IsGuideProcessing && 
            GuideDataManager.GetInstance().ServerBigId < 12 &&
            RoleManager.getInstance().GetGroupLv() < 20)
        {
            // All three must hold: guide running, ServerBigId below 12 and group level below 20.
            // For example, a level-15 player at guide step 8 has no award button.
            awardCenterBtn.SetActive(false);
        }
        else
        {
            if (AwardCenterManager.GetInstance().awardInfoList.Count > 0)
            {
                awardCenterBtn.SetActive(true);
                Transform icon = awardCenterBtn.transform.Find("Sp_Icon");
                icon.GetComponent<UISprite>().gameObject.SetActive(true);
                // The spark effect is only requested when the icon has no IconEffect child, so
                // repeated refreshes don't add more copies.
                if (icon.Find("IconEffect") == null)
                {
                    _dataManager.PlayEffect(icon, "FX_ManyStarSpark", new Vector3(-33.5f, -30f, 0f), Vector3.one, 0f);
                }
            }
            else
            {
                // With an empty award list the button stays visible and only its badge icon is
                // hidden. Clicking it then shows the error note in ButtonClick.
                awardCenterBtn.SetActive(true);
                awardCenterBtn.transform.Find("Sp_Icon").GetComponent<UISprite>().gameObject.SetActive(false);
            }
        }

        //开服礼包按钮
        //引导时尽量不要弹
        if ((GuideDataManager.GetInstance().IsGuideProcessing
            && GuideDataManager.GetInstance().ServerBigId < 12 &&
            RoleManager.getInstance().GetGroupLv() < 20)
            || !ServerGiftUI.IsShow())
        {
            // Hidden either by the same guide condition as the award button or when
            // ServerGiftUI.IsShow() is false.
            serverGiftBtn.SetActive(false);
        }
        else
        {
            serverGiftBtn.SetActive(true);

            //开服礼包提示不晃动
            Transform icon = serverGiftBtn.transform.FindChild("Sp_Icon");
            // The button's visibility and its badge are decided apart: IsShow controls the button
            // and IsShowIcon controls the badge.
            if (ServerGiftUI.IsShowIcon())
            {
                icon.gameObject.SetActive(true);
                if (icon.Find("IconEffect") == null)
                {
                    _dataManager.PlayEffect(icon, "FX_ManyStarSpark", new Vector3(-33.5f, -30f, 0f), Vector3.one, 0f);
                }
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
        }

        //等级礼包按钮
        if (RoleManager.getInstance().GetGroupLv() < 5 || !LvGiftUI.IsShow())
        {
            // Below group level 5 the level gift button is hidden whatever LvGiftUI reports.
            levelGiftBtn.SetActive(false);
        }
        else
        {
            levelGiftBtn.SetActive(true);
            Transform icon = levelGiftBtn.transform.FindChild("Sp_Icon");
            if (LvGiftUI.IsShowIcon())
            {
                icon.gameObject.SetActive(true);
                if (icon.Find("IconEffect") == null)
                {
                    _dataManager.PlayEffect(icon, "FX_ManyStarSpark", new Vector3(-33.5f, -30f, 0f), Vector3.one, 0f, -1f, false);
                }
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
        }

        //通知按钮
        bool lastIsShow = eventBtn.activeSelf;
        // eventBtn is switched on in both branches and only its badge differs. So the shift below
        // happens only if the button was inactive before this call, and then disX is +100.
        float disX = 0f;
            if (EventManager.GetInstance().hasNewFriendEvent || EventManager.GetInstance().hasNewSystemEvent)
            {
                eventBtn.SetActive(true);
                Transform sprIcon = eventBtn.transform.Find("Sp_Icon");
                sprIcon.GetComponent<UISprite>().gameObject.SetActive(true);
            }
            else
            {
                eventBtn.SetActive(true);
                eventBtn.transform.Find("Sp_Icon").GetComponent<UISprite>().gameObject.SetActive(false);
            }
        // Only while the more panel is expanded, since the panel layout then depends on how many
        // children are active. For example, with the button at x 200 it moves to 300.
        if (_mainWindowManager.isMorePanelExp && lastIsShow != eventBtn.activeSelf)
        {
            disX = eventBtn.activeSelf ? 100 : -100;
            morePanel.GetComponent<UIGrid>().repositionNow = true;
            moreButton.transform.localPosition = new Vector3(moreButton.transform.localPosition.x + disX, moreButton.transform.localPosition.y, moreButton.transform.localPosition.z);
        }

        //月签到按钮
        Transform SignIcon = loginAwardBtn.transform.FindChild("Sp_Icon");
        // The sign-in badge needs both group level 20 or more and MonthlySignInUI.IsShowIcon();
        // otherwise it is hidden.
        bool isShowSignIcon = MonthlySignInUI.IsShowIcon();
        if (RoleManager.getInstance().GetGroupLv() >= 20
            && isShowSignIcon)
        {
            SignIcon.gameObject.SetActive(true);
            if (SignIcon.Find("IconEffect") == null)
            {
                _dataManager.PlayEffect(SignIcon, "FX_ManyStarSpark", new Vector3(-33.5f, -30f, 0f), Vector3.one, 0f);
            }
        }
        else
        {
            SignIcon.gameObject.SetActive(false);
        }

        //活跃度按钮
        Transform livenessIcon = livenessBtn.transform.FindChild("Sp_Icon");
        // Badge shown at level 20 or more while liveness is below 100. For example, 80 at level 25
        // shows it, and 100 hides it.
        if (RoleManager.getInstance().GetGroupLv() >= 20 &&
            RoleManager.getInstance().GetCurLiveness() < 100)
        {
            livenessIcon.gameObject.SetActive(true);
        }
        else
        {
            livenessIcon.gameObject.SetActive(false);
        }
        //活跃度按钮特效(闪闪发光)
        Transform vfx = livenessBtn.transform.Find("IconEffect");
        // This effect sits on the button itself, not on its icon. An existing one is re-enabled
        // rather than created again, and it is only hidden when the condition fails.
        if (RoleManager.getInstance().GetGroupLv() >= 20 
            && LivenessUI.IsShowVFX())
        {
            if (vfx == null)
            {
                _dataManager.PlayEffect(livenessBtn.transform, "FX_ManyStarSpark", new Vector3(0f, 0f, 0f), Vector3.one, 0f);
            }
            else
            {
                vfx.gameObject.SetActive(true);
            }
        }
        else if (vfx != null)
        {
            vfx.gameObject.SetActive(false);
        }
        //充值礼包按钮
        if (!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_FIRST, 1001))
        {
            // Unlike the badges above, PlayEffect is called on every refresh while the gift is not
            // received, with no IconEffect check.
            firstChargeBtn.SetActive(true);
            _dataManager.PlayEffect(firstChargeBtn.transform, "FX_ManyStarSpark", Vector3.zero, Vector3.one, 0f, -1f, false);
        }
        else
        {
            firstChargeBtn.SetActive(false);
        }

    }

    /// <summary>
    /// Plays the click sound, logs the click and calls the base handler, then acts on the button
    /// name. Grid buttons and Menu_PVP only queue a page for Update to open.
    /// </summary>
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);
        Debug.Log("点击了按钮：" + gameobjcet.name);
        base.ButtonClick(btnName, gameobjcet);
        switch (btnName)
        {
            case "Btn_Add_money":
                _dataManager.OpenFunctionUI("BuyGoldCoinUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:点击了增加金币");
                break;
            case "Btn_Add_diamond":
                _dataManager.OpenFunctionUI("Recharge_UI", 1, null, null, null, null);
                Debug.Log("MainWindowUI:点击了增加钻石");
                break;
            case "Btn_Add_physical":
                // Both buy buttons open the same screen, so the buy type must be set before it
                // opens.
                MainBuyManager.GetInstance().SetBuyType(moneyType.PHYSICAL);
                _dataManager.OpenFunctionUI("BuyEnergyPhysicalUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:点击了增加体力");
                break;
            case "Btn_Add_energy":
                MainBuyManager.GetInstance().SetBuyType(moneyType.ENERGY);
                _dataManager.OpenFunctionUI("BuyEnergyPhysicalUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:点击了增加精力");
                break;
            case "MenuListTrigger":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                // Advances the guide before toggling, matching the guide steps for Equip and Bag
                // below.
                SetMainMenuListState();
                Debug.Log("MainWindowUI:点击了主菜单列表开关");
                break;
            case "Menu_Player":
                _dataManager.OpenFunctionUI("PlayerChooseListUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:打开球员界面");
                break;
            case "Menu_Equip":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.OpenFunctionUI("EquipSystemUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:打开装备界面");
                break;
            case "Menu_Bag":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.OpenFunctionUI("BagListUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:打开背包界面");
                break;
            case "Menu_Friend":
                _dataManager.OpenFunctionUI("FriendListUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:打开好友界面");
                break;
            case "NameAndLevel":
                _dataManager.OpenFunctionUI("TeamSurveyUI", transform, null, null, null, null);
                Debug.Log("MainWindowUI:打开球队信息界面");
                break;
            case "Menu_AwardCenter":
                // Same check as the award badge. With no awards, a note is shown and the guide is
                // not advanced.
                if (AwardCenterManager.GetInstance().awardInfoList.Count > 0)
                {
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
                    _dataManager.OpenFunctionUI("AwardCenterUI", transform, null, null, null, null);
                    Debug.Log("MainWindowUI:打开奖励中心");
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 99);
                }
                break;
            case "Menu_LatestActivity":
                _dataManager.OpenFunctionUI("OprViewUI", null, null, new float[]{0f,192f,0f}, null, null);
                break;
            case "Menu_FirstCharge":
                _dataManager.OpenFunctionUI("FirstRechargeGiftUI", null, null, null, null, null);
                break;
            case "Menu_Notification":
                // Same condition that controls the notification badge in SetMainButtonIcon.
                if (EventManager.GetInstance().hasNewFriendEvent || EventManager.GetInstance().hasNewSystemEvent)
                {
                    _dataManager.OpenFunctionUI("EventListUI", null, null, null, null, null);
                    Debug.Log("MainWindowUI:打开事件通知");
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 14105);
                }
                break;
            case "Menu_Liveness":
                // Tip text is formatted with the level 20 gate. Ranking and sign-in use the same
                // pattern with their own tip ids.
                if (RoleManager.getInstance().GetGroupLv() < 20)
                {
                    UnityHelp.ShowNoteUIByMsg(this, string.Format(UnityHelp.GetTipsStringById(133),20));
                }
                else
                {
                    _dataManager.OpenFunctionUI("LivenessUI", transform, null, null, null, null);
                }
                break;
            case "Menu_ServerAward":
                // Opens a block layer over the UI root before the gift screen opens.
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                _dataManager.OpenFunctionUI("ServerGiftUI", transform);
                Debug.Log("MainWindowUI:打开开服礼包");
                break;
            case "Menu_LevelAward":
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.OpenFunctionUI("LvGiftUI", transform);
                Debug.Log("MainWindowUI:打开等级礼包");
                break;
            case "Menu_PVP":
                // Deferred through Update, which opens ChapterUI on the next frame.
                _mainWindowManager._OpenPage = OPEN_PAGE.ChapterPanelPage;
                _mainWindowManager.bOpenSelectPage = true;
                Debug.Log("MainWindowUI:打开全国大赛");
                break;
            case "Menu_Shop":
                _dataManager.OpenFunctionUI("ShoppingCityUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:打开商城");
                break;
            case "Menu_Ranking":
                if (RoleManager.getInstance().GetGroupLv() < 20)
                {
                    UnityHelp.ShowNoteUIByMsg(this, string.Format(UnityHelp.GetTipsStringById(134),20));
                }
                else
                {
                    _dataManager.OpenFunctionUI("RankingListUI", transform, null, null, null, null);
                }
                break;
            case "Menu_LoginAward":
                if (RoleManager.getInstance().GetGroupLv() < 20)
                {
                    UnityHelp.ShowNoteUIByMsg(this, string.Format(UnityHelp.GetTipsStringById(132),20));
                }
                else
                {
                    _dataManager.OpenFunctionUI("MonthlySignInUI", transform, null, null, null ,null);
                }
                break;
            case "Menu_Setting":
                _dataManager.OpenFunctionUI("SystemSettingUI", null, null, null, null, null);
                Debug.Log("MainWindowUI:打开设置界面");
                break;
            case "Menu_More":
                ShowOrHideMorePanel();
                break;
            case "Menu_ChatSystem":
                // Clears the arrival flag before stopping the shake, so Update's check does not
                // start it again on the next frame.
                ChatSystemManager.GetInstance().isGetChatMsgReturn = false;
                ShakeChatIcon(false);
                _dataManager.OpenFunctionUI("ChatSystemUI", ChatSystemUI.ChannelType.CHANNEL_WORLD);
                Debug.Log("打开聊天窗口");
                break;
            // Button_001 to Button_007 each queue one OPEN_PAGE for Update and open nothing
            // directly.
            case "Button_001":
                _mainWindowManager._OpenPage = OPEN_PAGE.BlackMarketPage;
                _mainWindowManager.bOpenSelectPage = true;
                break;
            case "Button_002":
                _mainWindowManager._OpenPage = OPEN_PAGE.PlayerUpPage;
                _mainWindowManager.bOpenSelectPage = true;
                break;
            case "Button_003":
                _mainWindowManager._OpenPage = OPEN_PAGE.BusinessPage;
                _mainWindowManager.bOpenSelectPage = true;
                break;
            case "Button_004":
                _mainWindowManager._OpenPage = OPEN_PAGE.CardSelectionPage;
                _mainWindowManager.bOpenSelectPage = true;
                break;
            case "Button_005":
                _mainWindowManager._OpenPage = OPEN_PAGE.AssociationPage;
                _mainWindowManager.bOpenSelectPage = true;
                break;
            case "Button_006":
                _mainWindowManager._OpenPage = OPEN_PAGE.CompetitionPage;
                _mainWindowManager.bOpenSelectPage = true;
                break;
            case "Button_007":
                _mainWindowManager._OpenPage = OPEN_PAGE.TeamInfoPage;
                _mainWindowManager.bOpenSelectPage = true;
                break;
            default: break;
        }
    }

    /// <summary>
    /// Slides the more panel in or out, using 100 units per active child n. Expanding from button
    /// x: the button moves x to x+100n and turns 180°, and the panel moves x-100n to x. Collapsing:
    /// the button moves x to x-100n, and the panel moves x-100n to x-200n and is then hidden. For
    /// example, with n=3 and x=0 on expand, the button goes to 300 and the panel from -300 to 0.
    /// isMorePanelExp flips only when the panel tween finishes, so a click during the 0.3 s tween
    /// takes the same branch again.
    /// </summary>
    private void ShowOrHideMorePanel()
    {
        // Only children with activeSelf set are counted, since the grid lays out only those.
        int childCount = morePanel.transform.childCount;
        int activeChildCount = 0;
        for (int i = 0; i < childCount; i++)
        {
            if (morePanel.transform.GetChild(i).gameObject.activeSelf)
            {
                activeChildCount++;
            }
        }
        // Asks the UIGrid to re-lay out its children, which may have changed visibility since the
        // last toggle.
        morePanel.GetComponent<UIGrid>().repositionNow = true;
        if (_mainWindowManager.isMorePanelExp == true)
        {
            Vector3 startPos = moreButton.transform.localPosition;
            Vector3 centrePos1 = new Vector3(startPos.x - 100 * activeChildCount, startPos.y, startPos.z);
            Vector3 centrePos2 = new Vector3(startPos.x - 100 * activeChildCount, startPos.y, startPos.z);
            Vector3 endPos = new Vector3(centrePos1.x - 100 * activeChildCount,centrePos1.y,centrePos1.z);

            MoveUiPosition(moreButton.transform, startPos, centrePos1, 0.3f,0f,
                delegate()
                {
                    moreButton.transform.localRotation = Quaternion.Euler(0,0,0);
                });
            MoveUiPosition(morePanel.transform, centrePos2, endPos, 0.3f, 0f,
                delegate()
                {
                    _mainWindowManager.isMorePanelExp = false;
                    morePanel.SetActive(false);
                });
        }
        else
        {
            Vector3 startPos = moreButton.transform.localPosition;
            Vector3 centrePos1 = new Vector3(startPos.x + 100 * activeChildCount, startPos.y, startPos.z);
            Vector3 centrePos2 = new Vector3(startPos.x - 100 * activeChildCount, startPos.y, startPos.z);
            Vector3 endPos = new Vector3(centrePos1.x - 100 * activeChildCount, centrePos1.y, centrePos1.z);

            MoveUiPosition(moreButton.transform, startPos, centrePos1, 0.3f,0f,
                delegate()
                {
                    moreButton.transform.localRotation = Quaternion.Euler(0,180,0);
                });
            morePanel.SetActive(true);
            MoveUiPosition(morePanel.transform, centrePos2, endPos, 0.3f, 0f,
                delegate()
                {
                    _mainWindowManager.isMorePanelExp = true;
                });
        }
    }

    private delegate void CallbackShowUI(Transform obj);
    /// <summary>
    /// Reuses the TweenPosition on the object or adds one, then sets its endpoints and timing and
    /// restarts it from the start.
    /// </summary>
    private void MoveUiPosition(Transform gameUi, Vector3 startPos, Vector3 endPos, float durationTime, float delayTime = 0f, EventDelegate.Callback finishedEvent = null)
    {
        TweenPosition _myTweenPos;
        if (gameUi.GetComponent<TweenPosition>() == null)
        {
            _myTweenPos = gameUi.gameObject.AddComponent<TweenPosition>();
        }
        else
        {
            _myTweenPos = gameUi.GetComponent<TweenPosition>();
        }
        _myTweenPos.from = startPos;
        _myTweenPos.to = endPos;
        _myTweenPos.duration = durationTime;
        _myTweenPos.delay = delayTime;

        if (finishedEvent != null)
        {
            // Earlier callbacks are cleared only when a new one is given. A call without
            // finishedEvent keeps whatever callback the last call left.
            _myTweenPos.onFinished.Clear();
            EventDelegate.Add(_myTweenPos.onFinished, finishedEvent);
        }

        // Resetting first makes the tween start at from, even if an earlier run already finished.
        _myTweenPos.ResetToBeginning();
        _myTweenPos.PlayForward();
        _myTweenPos.enabled = true;
    }

    /// <summary>
    /// Toggles bMainMenuIsShow and switches entries 1 to 4 to match. The trigger is rotated 90°
    /// when hidden and back to zero when shown, and the background follows the flag.
    /// </summary>
    public void SetMainMenuListState() {
        if (_mainWindowManager.bMainMenuIsShow) {
            _mainWindowManager.bMainMenuIsShow = false;
            for (int i = 1; i < 5; i++) {
                MenuButtonList[i].SetActive(false);
            }
            transform.FindChild("MainMenuList/MenuListTrigger").localEulerAngles = new Vector3(0,0,90);
        } else {
            _mainWindowManager.bMainMenuIsShow = true;
            for (int i = 1; i < 5; i++) {
                MenuButtonList[i].SetActive(true);
            }
            transform.FindChild("MainMenuList/MenuListTrigger").localEulerAngles = Vector3.zero;
        }
        transform.FindChild("MainMenuList/Sp_ButtonListBg").gameObject.SetActive(_mainWindowManager.bMainMenuIsShow);
    }
    /// <summary>
    /// 晃动聊天图标
    /// </summary>
    /// <param name="isShake"></param>
    private void ShakeChatIcon(bool isShake)
    {
        // Stored first so Update's shake check sees the new state on the next frame.
        ChatSystemManager.GetInstance().isChatIconShake = isShake;
        Transform chatIcon = transform.FindChild("MainInform/Menu_ChatSystem");
        TweenScale _chatIconTweenScale = chatIcon.GetComponent<TweenScale>();

        //如果右小角有新消息提示，并且聊天版块没有打开,则设置聊天图标抖动效果
        if (isShake)
        {
            // The TweenScale is added the first time and removed again when shaking stops.
            if (_chatIconTweenScale == null)
            {
                _chatIconTweenScale = chatIcon.gameObject.AddComponent<TweenScale>();
            }

            _chatIconTweenScale.enabled = isShake;
            _chatIconTweenScale.from = Vector3.one;
            // Scales between 1 and 0.9 over 0.4 s.
            _chatIconTweenScale.to = Vector3.one * 0.9f;
            _chatIconTweenScale.duration = 0.4f;

            _chatIconTweenScale.PlayForward();
        }
        else if (_chatIconTweenScale != null)
        {
            // Removing the component stops the tween.
            Destroy(_chatIconTweenScale);
        }

        if (!isShake)
        {
            // Restores full size, since the tween may have stopped partway, for example at 0.95.
            chatIcon.localScale = Vector3.one;
        }
    }
}
