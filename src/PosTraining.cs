/*
 * Runs a two-screen position training window: a main screen with five position cards, and a choose
 * screen where spare players are picked as material to raise one position's level. Show hides
 * other pages and subscribes Hide, then calls Init, InitUI and LoadUIRes; LoadUIRes ends in
 * FadeInMainUI, sometimes after an atlas-loading coroutine. A card click stores the position in
 * PosTrainingMgr and FadeInChooseUI copies its real level and exp into preview fields. When the
 * back button's fade ends, the property list and then the player card grid are rebuilt. Every
 * frame Update steps the preview toward the manager's pending growth and polls its reply status,
 * where 0 commits the preview, a positive value is shown as an error, and both are then set to -1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Overrides ButtonClick, ButtonClickCheck and PromptBoxResponse from UIRootControl, which routes
/// NGUI button names and prompt-box answers here.
/// </summary>
public class PosTraining : UIRootControl
{
    /// <summary>
    /// Taken from the "_SceneManager" object in Show; used for the input block layer, effects and
    /// opening other function windows.
    /// </summary>
    private DataManager commonDataManager;

    /// <summary>
    /// Singleton taken in Show. It holds the chosen position, the selection lists, the pending
    /// growth in m_curGrow and the reply status that Update polls.
    /// </summary>
    private PosTrainingMgr m_TrainDataMgr;

    //主界面UI的根节点
    private GameObject go_mainUI;

    //选择UI的根节点
    private GameObject go_chooseUI;

    //货币对象
    private GameObject GO_GoldCoin, GO_Diamond;

    //上一次更新的金币
    private uint lastCoin;

    //上一次更新的钻石
    private uint lastDiamond;

    //标题游戏精粹
    private GameObject go_tip;

    //5个卡片
    private List<GameObject> go_CardList;

    /// <summary>
    /// Filled in Init with five tip strings; read as posName[posID - 1], so it has to line up with
    /// positions 1 to 5.
    /// </summary>
    private string[] posName;

    //卡片List(卡片，爆虎卡光，青龙拉线，爆炸的特效)
    private List<GameObject> go_huxiEffectList;
    private List<GameObject> go_greenTrailList;
    private List<GameObject> go_saoGuangList;
    private int saoGuangIndex = 0;
    private int effResLoadNum = 0;

    /// <summary>
    /// Index i is the sprite for card Pos_(i+1) and its button Btn_Card_(i+1); both atlas paths in
    /// LoadUIRes and LoadAtlas use it.
    /// </summary>
    private string[] cardSpriteName = new string[]{ "pro_PG", "pro_SG", "pro_SF", "pro_PF", "pro_C" };

    /// <summary>
    /// Six delays in seconds: index 0 is for the tip and indices 1 to 5 are for the cards in
    /// go_CardList order. Card 1 starts after 0.1 and card 5 after 0.9, so the tip at 1.2 comes in
    /// last.
    /// </summary>
    private float[] easeInDelay = new float[] { 1.2f, 0.1f, 0.3f, 0.5f, 0.7f, 0.9f };

    /// <summary>
    /// Same five names as cardSpriteName, read with posID - 1 to pick the big card sprite on the
    /// choose screen.
    /// </summary>
    private string[] m_strNameArr = new string[] { "pro_PG", "pro_SG", "pro_SF", "pro_PF", "pro_C" };
    #region PropertyItems
    private List<Transform> propertyItemsList;
    //单个属性项
    private Transform propertyItemPrefab;
    //整体属性列表
    private UITable propertyItemTable;

    private bool bPropertyItemsInit = false;
    #endregion

    #region Exp Bar
    //升级后的等级
    private UILabel curLvLabel;
    //下个等级
    private UILabel nextLvLabel;

    /// <summary>
    /// Shows the committed exp inside the real level; its width is also where expBar2 starts while
    /// the preview stays on that level.
    /// </summary>
    private UISprite expBar1;
    /// <summary>
    /// Shows the previewed gain. It sits right after expBar1 while the preview level equals the
    /// real level, and alone from the bar's start once the preview passes it.
    /// </summary>
    private UISprite expBar2;
    #endregion


    //总消耗
    private UILabel totalCostLabel;

    /// <summary>
    /// Parent of the player head cards created by AddGridItems; DestroyGridItems empties it.
    /// </summary>
    private UIGrid m_cardGrid;

    //位置ID
    private int posID;

    /// <summary>
    /// One slot per filtered player. Players skipped for a zero ID leave trailing null slots, which
    /// UpdateBatchSelectItems passes over.
    /// </summary>
    private GameObject[] m_allRoleCard;

    /// <summary>
    /// Snapshot of the chosen position taken in FadeInChooseUI; the real level and exp fields are
    /// copied from it.
    /// </summary>
    private PositionTrain_BaseInfo m_curPosBaseInfo;
    //实时等级
    private ushort m_curRealLevel;
    //实时经验值
    private int m_curRealExp;

    #region Temporary data
    //等级变更后的临时值
    private bool swapToChooseUI;
    //变化中升多少级
    private int m_tempTotalGrowExp;
    //使用升级卡的变量
    private int m_tempAlreadyGrowExp;
    //临时的经验值
    private int m_tempShowExp;
    //下个等级升级需求经验值
    private int m_tempRequiredExp;

    private int m_tempTotalGrowLv;//变化中升多少级
    private int m_tempAlreadyGrowLv;//变化中当前升了多少级
    private ushort m_tempShowLevel;
    /// <summary>
    /// Cost of the previewed growth from CalculateCost. It is shown in totalCostLabel, passed to
    /// the manager with SetTotalCost, and zeroed after a success reply or when the batch window
    /// opens.
    /// </summary>
    private uint m_tempRequirdTotalMoney;
    #endregion

    #region Batch Select
    //批量选择标志变量
    public List<int> batchSelectQualityList;//批量选择中，用来存储，文本对应的品质
    /// <summary>
    /// Update reads this flag only while the choose screen is active, clears it and applies
    /// batchSelectQualityList to the cards, so each set is acted on once.
    /// </summary>
    public bool b_isBatchSelected;
    #endregion

    private bool isPlayingValueUpEffect;

    /// <summary>
    /// Localizes fixed labels by tip id and builds posName. Show calls it on every open before
    /// InitUI, and it must run before Update can read posName.
    /// </summary>
    public void Init()
    {
        // Every lookup below is relative to this child; Find returns null if a path is missing and
        // the chained GetComponent then fails.
        Transform UIRootTrans = transform.Find("Window_VipUI");

        Transform chooseUITran = UIRootTrans.Find("GO_ChooseUI/Sp_WindowBg");

        //初始化时，刷新窗口文字
        UIRootTrans.Find("header/Sp_Title").
                    GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17000);

        chooseUITran.Find("Btn_BatchSelect/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17005);

        chooseUITran.Find("Btn_Train/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17006);

        chooseUITran.Find("Panel_Property/CurFXList/Sp_Title/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17002);

        UIRootTrans.Find("GO_MainUI/BtnList/Btn_PosTrain/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17001);

        UIRootTrans.Find("GO_MainUI/GO_Tip/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17007);

        UIRootTrans.Find("GO_MainUI/GO_Tip/Label_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17008);

        posName = new string[]{UnityHelp.GetTipsStringById(52),
                               UnityHelp.GetTipsStringById(53), 
                               UnityHelp.GetTipsStringById(54), 
                               UnityHelp.GetTipsStringById(55), 
                               UnityHelp.GetTipsStringById(56)};
    }

    public void Show(object param = null)
    {
        // Other pages are hidden first; the subscription makes this window tear itself down when
        // the page manager raises OnUIPageHide.
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;

        m_TrainDataMgr = PosTrainingMgr.GetInstance();

        // GameObject.Find searches the active scene by name each time the window opens.
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        this.gameObject.SetActive(true);

        MainWindowManager.GetInstance().noMainBtnPage = true;



        // The order matters: InitUI builds go_CardList and go_tip, which LoadUIRes and
        // FadeInMainUI use straight away.
        Init();
        InitUI();
        LoadUIRes();
    }

    public void Hide()
    {
        // Unsubscribing before Destroy keeps the page manager from calling Hide on a destroyed
        // object.
        UIPageManager.GetInstance().OnUIPageHide -= Hide;

        this.gameObject.SetActive(false);

        // Unity performs Destroy at the end of the frame, so the code after it still runs this
        // frame.
        Destroy(this.gameObject);

        // Frees the atlas that LoadUIRes loads, so the next Show finds it missing and loads it
        // again behind the block layer.
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("UpgradeUIAtlas");
    }


    /// <summary>
    /// Caches the scene nodes the rest of the class uses; the paths must match the prefab layout
    /// under "Window_VipUI".
    /// </summary>
    private void InitUI()
    {
        go_mainUI = transform.FindChild("Window_VipUI/GO_MainUI").gameObject;

        go_tip = go_mainUI.transform.FindChild("GO_Tip").gameObject;


        go_CardList = new List<GameObject>();

        // Builds the list in order Pos_1 to Pos_5, so index 0 is position 1; UpdatePosLevel and
        // LoadUIRes depend on this mapping.
        for (int i = 1; i <= 5; i++)
        {
            go_CardList.Add(transform.Find("Window_VipUI/GO_MainUI/Pos_" + i).gameObject);
        }

        

        go_chooseUI = transform.FindChild("Window_VipUI/GO_ChooseUI").gameObject;

        // A template row kept in the hierarchy; UpdatePropertyItems clones it once per level.
        propertyItemPrefab = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Property/CurFXList/PropertyItem");
        propertyItemTable = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Property/CurFXList/Scroll View/Table").
                                       GetComponent<UITable>();

        //金钱信息
        GO_GoldCoin = transform.FindChild("Window_VipUI/header/MoneyInfo/PayUI_money").gameObject;
        GO_Diamond = transform.FindChild("Window_VipUI/header/MoneyInfo/PayUI_diamond").gameObject;

        curLvLabel = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Choose/GO_Top/Sp_CurLv/Label").GetComponent<UILabel>();
        nextLvLabel = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Choose/GO_Top/Sp_NextLv/Label").GetComponent<UILabel>();
        expBar1 = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Choose/GO_Top/Progress_UI/Fg").GetComponent<UISprite>();
        expBar2 = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Choose/GO_Top/Progress_UI/FgPrev").GetComponent<UISprite>();

        m_cardGrid = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Choose/GO_Middle/ScrollView/Grid").GetComponent<UIGrid>();

        totalCostLabel = go_chooseUI.transform.FindChild("Sp_WindowBg/Btn_Train/Pro_Pay/Label").GetComponent<UILabel>();

        // lastCoin and lastDiamond start at 0, so this first call shows the values without the
        // change animation.
        UpdateMoneyInfo();
    }

    /// <summary>
    /// 淡入主界面
    /// </summary>
    private void FadeInMainUI()
    {
        //回到主界面 需要删除赋值后的item
        if (go_chooseUI && go_chooseUI.activeSelf)
        {
            // Instantiated cards and property rows are removed before the screen is hidden, so the
            // next visit to the choose screen starts empty.
            DestroyGridItems();
            DestroyPropertyItems();
            go_chooseUI.SetActive(false);
        }

        go_mainUI.SetActive(true);

        //标题
        //精粹
        TweenPosition tpos = go_tip.GetComponent<TweenPosition>();
        // Tween components are added only on the first run and reused afterwards, so each property
        // is set again every time.
        if (tpos == null)
        {
            tpos = go_tip.gameObject.AddComponent<TweenPosition>();
        }
        // The tip uses index 0 (1.2 s), so it appears after all five cards have landed.
        tpos.delay = easeInDelay[0];
        tpos.duration = 0.2f;
        Vector3 pos = go_tip.transform.localPosition;
        // The tip slides from y -700 to -250 and keeps its x, so its horizontal place in the
        // layout is unchanged.
        tpos.from = new Vector3(pos.x, -700, 0);
        tpos.to = new Vector3(pos.x, -250, 0);
        tpos.method = UITweener.Method.EaseInOut;
        // Rewinds to from; without it a second visit would start at the end of the earlier run and
        // not move.
        tpos.ResetToBeginning();
        tpos.enabled = true;
        tpos.PlayForward();

        TweenAlpha alp = go_tip.GetComponent<TweenAlpha>();
        if (alp == null)
        {
            alp = go_tip.gameObject.AddComponent<TweenAlpha>();
        }
        alp.delay = easeInDelay[0];
        alp.duration = 0.2f;
        alp.from = 0.0f;
        alp.to = 1;
        alp.ResetToBeginning();
        alp.enabled = true;
        tpos.PlayForward();

        EventDelegate.Add(alp.onFinished, OnAnimationFinishRemoveUIAnchorComponent);

        //卡片上下滑动
        int index = 1;
        // Within this loop index runs 1 to 5 alongside the cards and picks easeInDelay[index].
        foreach (GameObject obj in go_CardList)
        {
            // Odd cards start above the screen and even cards below. Card 2 gives st = -1, starts
            // at y -700, rises to -80 and waits 0.3 s; card 1 falls from 700 to 40 after 0.1 s.
            int st = index % 2 == 0 ? -1 : 1;
            Vector3 tempPos = obj.transform.localPosition;
            obj.transform.localPosition = new Vector3(tempPos.x, 700 * st, 0);
            TweenPosition pos2 = obj.GetComponent<TweenPosition>();
            if (pos2 == null)
            {
                pos2 = obj.AddComponent<TweenPosition>();
            }
            pos2.delay = easeInDelay[index];
            pos2.from = new Vector3(tempPos.x, 700 * st, 0);
            int topVal = index % 2 == 0 ? -80 : 40;
            pos2.to = new Vector3(tempPos.x, topVal, 0);
            pos2.method = UITweener.Method.EaseIn;
            pos2.duration = 0.2f;
            pos2.PlayForward();

            // Alpha is zeroed right away so a card stays invisible during its delay before the
            // fade starts.
            obj.GetComponent<UISprite>().alpha = 0;
            TweenAlpha alpha = obj.GetComponent<TweenAlpha>();
            if (alpha == null)
            {
                alpha = obj.AddComponent<TweenAlpha>();
            }
            alpha.delay = easeInDelay[index];
            alpha.from = 0f;
            alpha.to = 1;
            alpha.duration = 0.2f;
            alpha.ResetToBeginning();
            alpha.enabled = true;
            alpha.PlayForward();

            index++;
        }

        // Reloads the five level labels because a training success may have changed one while the
        // choose screen was open.
        UpdatePosLevel();

        // Swaps the page manager's record of the visible sub-screen from choose to main.
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PosTrainingChooseUI);//更改各个UI界面管理
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PosTrainingMainUI);//更改各个UI界面管理
    }
    // 移除UIAnchor 否则会遮挡游戏精粹
    void OnAnimationFinishRemoveUIAnchorComponent()
    {
        // Only the tip's UIAnchor is removed, and only after the fade that the callback is
        // attached to has finished.
        Destroy(go_tip.GetComponent<UIAnchor>());
    }

    #region Load Resource

    /// <summary>
    /// Both branches assign the five card sprites from the atlas and then play FadeInMainUI. When
    /// the atlas is missing, the work moves into LoadAtlas behind a block layer.
    /// </summary>
    private void LoadUIRes()
    {
        if (!AssetsManager.GetInstance().IsExistUIAtlas("UpgradeUIAtlas"))
        {
            // Blocks input under the UI root while the bundle loads; LoadAtlas closes it.
            commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
            StartCoroutine(LoadAtlas("UpgradeUIAtlas"));
        }
        else
        {
            // The atlas is already loaded, so the sprites are set at once.
            for (int i = 0; i < 5; i++)
            {
                UISprite cardBtnSprite = go_CardList[i].transform.FindChild("Btn_Card_" + (i + 1)).GetComponent<UISprite>();
                cardBtnSprite.atlas = AtlasManager.GetInstance().GetAtlas("UpgradeUIAtlas");
                cardBtnSprite.spriteName = cardSpriteName[i];
            }

            saoGuangIndex = 0;
            FadeInMainUI();


        }
    }

    private IEnumerator LoadAtlas(string StrAtlas)
    {
        // Checks again before loading, so no second bundle load starts if the atlas is already
        // there when the coroutine runs.
        if (!AssetsManager.GetInstance().IsExistUIAtlas("UpgradeUIAtlas"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("UpgradeUIAtlas", "ui/UpgradeUIAtlas.unity3d"));
        }
        // 关闭阻挡UI
        commonDataManager.CloseBlocklayer();

        for (int i = 0; i < 5; i++)
        {
            UISprite cardBtnSprite = go_CardList[i].transform.FindChild("Btn_Card_" + (i + 1)).GetComponent<UISprite>();
            // Looks up the atlas named by the parameter, while the existence check above uses the
            // literal name; LoadUIRes passes the same name.
            cardBtnSprite.atlas = AtlasManager.GetInstance().GetAtlas(StrAtlas);
            cardBtnSprite.spriteName = cardSpriteName[i];
        }
     
        saoGuangIndex = 0;
        FadeInMainUI();

    }
    #endregion

    //更新位置等级，首次初始化界面时调用
    public void UpdatePosLevel()
    {
        // i is the position id (1 to 5) and i - 1 the card index, matching how InitUI filled
        // go_CardList.
        for (int i = 1; i <= 5; i++)
        {
            UILabel desLable = go_CardList[i - 1].transform.FindChild("Btn_Card_" + i).FindChild("LV").GetComponent<UILabel>() as UILabel;
            PositionTrain_BaseInfo posInfo = m_TrainDataMgr.GetPosInfoByID((byte)i);
            desLable.text = posInfo.level.ToString();
        }



        Debug.Log("位置等级信息显示成功！");
    }

    #region Update

    /// <summary>
    /// Does per-frame work: on the choose screen it refreshes the right panel, steps the exp
    /// animation and applies a pending batch selection. It then reacts to money changes and to the
    /// training reply status.
    /// </summary>
    void Update()
    {
        if (go_chooseUI && go_chooseUI.activeSelf)
        {
            // The bar and labels are redrawn before the animation step, so each frame shows the
            // values from the step before.
            UpdateChooseRightUIData();

            PlayGrowExpAnimation();

            if (b_isBatchSelected)
            {
                b_isBatchSelected = false;

                UpdateBatchSelectItems();
            }
            
            
        }


        // RoleManager's refresh flag is cleared here, so the money labels update once for each
        // raised flag.
        if (RoleManager.getInstance().isRefreshPlayerInfo)
        {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            UpdateMoneyInfo();
        }


        // Status protocol as read here: 0 means the training reply succeeded, a positive value is
        // an error id, and -1 is idle. Setting -1 first makes each reply handled only once.
        if (m_TrainDataMgr.GetErrorNum() == 0)
        {
            m_TrainDataMgr.SetErrorNum(-1);

            // Closes the block layer that CheckTrainingCondition opened before sending the
            // request.
            commonDataManager.CloseBlocklayer();

            // The preview level differs from the real level only when the consumed exp crossed at
            // least one level. A real level of 5 and a preview of 7 give "+2" in the note.
            if (m_curRealLevel != m_tempShowLevel)
            {
                StartCoroutine(LodadAndPlaySoundEffect());

                commonDataManager.PlayEffect(go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Property/PlayerCard/Btn_Card"),
                    "FX_PosTrain_LvUp", new Vector3(-1.6f, -17.35f, 0), Vector3.one, 0, 0.8f, true, "FX_PosTrain_LvUp", true, null, null);

                // posName[posID - 1] needs posID in 1..5, which FadeInChooseUI took from the
                // manager.
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(17052) + "," + posName[posID - 1] + UnityHelp.GetTipsStringById(16000) + "+" + (m_tempShowLevel - m_curRealLevel), null, 2f);

            }
            else
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(17052), null, 2f);
            }
            
            

            // The preview becomes the committed state, so the bar and labels are rebuilt from the
            // new level and exp.
            m_curRealLevel = m_tempShowLevel;
            m_curRealExp = m_tempShowExp;
            Debug.Log("成功时，赋值 m_tempShowExp ..." + m_tempShowExp);

            // After commit, no gain is pending, so only the committed part of the bar is shown.
            expBar1.gameObject.SetActive(true);
            expBar2.gameObject.SetActive(false);

            m_tempAlreadyGrowExp = 0;
            m_tempTotalGrowExp = 0;

            // Required exp comes from the new real level's row, the same row CalculateCost uses
            // for exp inside the current level.
            Position_lvup_info posLvUpInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv((byte)posID, m_curRealLevel);
            m_tempRequiredExp = (int)posLvUpInfo.required_exp;

            m_tempAlreadyGrowLv = 0;
            m_tempTotalGrowLv = 0;
            m_tempRequirdTotalMoney = 0;

            // Rebuilding the left side also runs UpdateCardList, which clears the selections and
            // drops consumed players from the grid.
            UpdateChooseLeftUIData();
            UpdateChooseRightUIData();

            UpdateMoneyInfo();

            //更新当前成长的物品状态,显示成功后才清空
            m_TrainDataMgr.m_curGrow = default(PosTrainGrowExpLevel);
        }
        else if (m_TrainDataMgr.GetErrorNum() > 0)
        {
            // The error id is read before the reset to -1 and passed on as a short.
            short errorNum = (short)m_TrainDataMgr.GetErrorNum();
            m_TrainDataMgr.SetErrorNum(-1);

            commonDataManager.CloseBlocklayer();

            UnityHelp.ShowNoteUIByErrorID(this, errorNum);
        }

    }

    /// <summary>
    /// Loads the sound bundle on first use and plays the clip under the UI root.
    /// </summary>
    private IEnumerator LodadAndPlaySoundEffect()
    {
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_lvup"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_lvup", "sound/sfx_lvup.unity3d"));
        }

        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_lvup");
    }
   

    #endregion

    /// <summary>
    /// Btn_Card_1 to Btn_Card_5 set the manager's position to that number before opening the choose
    /// screen, which reads it back.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_Card_1":
                m_TrainDataMgr.SetSpecialPos(1);

                FadeInChooseUI();
                break;
            case "Btn_Card_2":
                m_TrainDataMgr.SetSpecialPos(2);

                FadeInChooseUI();
                break;
            case "Btn_Card_3":
                // Only card 3 advances the guide before opening.
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                m_TrainDataMgr.SetSpecialPos(3);

                FadeInChooseUI();
                break;
            case "Btn_Card_4":
                m_TrainDataMgr.SetSpecialPos(4);

                FadeInChooseUI();
                break;
            case "Btn_Card_5":
                m_TrainDataMgr.SetSpecialPos(5);

                FadeInChooseUI();
                break;
            case "Btn_Back":
                // Resetting the tweens returns the choose panel and its buttons to their hidden
                // start, so the next FadeInChooseUI replays its entrance.
                if (go_chooseUI && go_chooseUI.activeSelf)
                {
                    DestroyGridItems();
                    DestroyPropertyItems();
                    ChooseUIResetTweenAnimation();

                    go_chooseUI.SetActive(false);
                }
                // Leaving the choose screen refreshes the card levels, but unlike FadeInMainUI it
                // plays no entrance tweens.
                UpdatePosLevel();

                go_mainUI.SetActive(true);
                break;

            case "Btn_Add_diamond":
                commonDataManager.OpenFunctionUI("Recharge_UI");
                break;

            case "Btn_Add_money":
                commonDataManager.OpenFunctionUI("BuyGoldCoinUI");
                break;

            case "Btn_Train":
                CheckTrainingCondition();
                break;
            case "Btn_BatchSelect"://批量选择按钮
                // Batch selection is refused when either the real or the previewed level has
                // reached the group level. Prompt 1038 leads to "ChapterUI" through
                // PromptBoxResponse.
                if (m_TrainDataMgr.GetPosInfoByID((byte)m_TrainDataMgr.GetSpecialPos()).level >= RoleManager.getInstance().GetGroupLv() ||
                    m_tempShowLevel >= RoleManager.getInstance().GetGroupLv())
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, (short)1038, 1038, null, null, PROMPTBOXTYPE.ONLY_DETERMINE, -1, -1,UnityHelp.GetTipsStringById(1024),UnityHelp.GetTipsStringById(119));
                }
                else
                {
                    StartCoroutine(OpenBatchSelectWindow());
                }
                break;
        }
    }


    #region Choose Window


    /// <summary>
    /// Switches to the choose screen and copies the chosen position's real level and exp into the
    /// preview fields. It clears all growth counters and the manager's pending growth, then starts
    /// the entrance tweens.
    /// </summary>
    private void FadeInChooseUI()
    {
        if (go_mainUI && go_mainUI.activeSelf)
        {
            go_mainUI.SetActive(false);
        }

        // The next UpdateChooseRightUIData call takes m_tempRequiredExp from the real level's row
        // and then clears this flag.
        swapToChooseUI = true;

        bPropertyItemsInit = false;

        go_chooseUI.SetActive(true);


        go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Property/CurFXList/ScrollBar").GetComponent<UIScrollBar>().value = 0.0001f;

        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PosTrainingMainUI);//更改各个UI界面管理
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PosTrainingChooseUI);//更改各个UI界面管理
      

        //获取当前位置ID
        posID = PosTrainingMgr.GetInstance().GetSpecialPos();
        //获取当前位置等级数据
        m_curPosBaseInfo = PosTrainingMgr.GetInstance().GetPosInfoByID((byte)posID);

        m_curRealLevel = m_curPosBaseInfo.level;

        m_curRealExp = (int)m_curPosBaseInfo.remainExp;

        m_tempShowLevel = m_curRealLevel;
        m_tempShowExp = m_curRealExp;

        // With the pending growth at 0, PlayGrowExpAnimation has nothing to move toward until
        // players are selected.
        m_TrainDataMgr.m_curGrow.growLevel = 0;
        m_TrainDataMgr.m_curGrow.growExp = 0;

        m_tempTotalGrowExp = 0;
        m_tempAlreadyGrowExp = 0;

        m_tempTotalGrowLv = 0;
        m_tempAlreadyGrowLv = 0;

        // This reads the level + 1 row, but UpdateChooseRightUIData below runs with swapToChooseUI
        // set and replaces the value with the real level's row.
        Position_lvup_info posLvUpInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv((byte)posID, m_curRealLevel + 1u);
        m_tempRequiredExp = (int)posLvUpInfo.required_exp;

        UISprite posSprite = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Property/PlayerCard/Btn_Card").GetComponent<UISprite>();
        posSprite.atlas = AtlasManager.GetInstance().GetAtlas("UpgradeUIAtlas");
        // posID - 1 maps position 1..5 to the sprite names.
        posSprite.spriteName = m_strNameArr[posID - 1];

        UpdateChooseRightUIData();

        UpdateMoneyInfo();

        // The left side is filled later by OnBtnAlphaFinish, once the back button has finished
        // fading in.
        ChooseUIAddTweenAnimation();
    }

    /// <summary>
    /// Slides the panel from x -1100 to 0 in 0.2 s. It then fades in the player card (delay 0.4),
    /// back (0.6), batch (0.7) and train (0.8), and adds components only if they are missing.
    /// </summary>
    private void ChooseUIAddTweenAnimation()
    {
        Transform chooseRoot = go_chooseUI.transform.FindChild("Sp_WindowBg");

        TweenPosition tpos = chooseRoot.GetComponent<TweenPosition>();

        if (tpos == null)
            tpos = chooseRoot.gameObject.AddComponent<TweenPosition>();
        tpos.from = new Vector3(-1100.0f, 0f, 0f);
        tpos.to = Vector3.zero;
        tpos.duration = 0.2f;
        tpos.delay = 0f;
        tpos.enabled = true;
        tpos.PlayForward();

        TweenAlpha alp = chooseRoot.FindChild("Panel_Property/PlayerCard").GetComponent<TweenAlpha>();
         
        if (alp == null)
            alp = chooseRoot.FindChild("Panel_Property/PlayerCard").gameObject.AddComponent<TweenAlpha>();
        alp.from = 0f;
        alp.to = 1f;
        alp.duration = 0.4f;
        alp.delay = 0.4f;
        alp.enabled = true;
        alp.PlayForward();


        TweenAlpha alp2 = chooseRoot.FindChild("Btn_BatchSelect").GetComponent<TweenAlpha>();

        if (alp2 == null)
            alp2 = chooseRoot.FindChild("Btn_BatchSelect").gameObject.AddComponent<TweenAlpha>();
        alp2.from = 0f;
        alp2.to = 1f;
        alp2.duration = 0.5f;
        alp2.delay = 0.7f;
        alp2.enabled = true;
        alp2.PlayForward();



        TweenAlpha alp3 = chooseRoot.FindChild("Btn_Train").GetComponent<TweenAlpha>();
         
        if (alp3 == null)
            alp3 = chooseRoot.FindChild("Btn_Train").gameObject.AddComponent<TweenAlpha>();
        alp3.from = 0f;
        alp3.to = 1f;
        alp3.duration = 0.5f;
        alp3.delay = 0.8f;
        alp3.enabled = true;
        alp3.PlayForward();


        TweenAlpha alp4 = go_chooseUI.transform.FindChild("Btn_Back").GetComponent<TweenAlpha>();
         
        if (alp4 == null)
            alp4 = go_chooseUI.transform.FindChild("Btn_Back").gameObject.AddComponent<TweenAlpha>();
        alp4.from = 0f;
        alp4.to = 1f;
        alp4.duration = 0.5f;
        alp4.delay = 0.6f;
        alp4.enabled = true;
        alp4.PlayForward();

        // When the back button's fade ends, OnBtnAlphaFinish makes the buttons opaque and builds
        // the left side.
        EventDelegate.Add(alp4.onFinished, OnBtnAlphaFinish);
    }

    /// <summary>
    /// Restores opaque default colors that ChooseUIResetTweenAnimation set to alpha 0, then fills
    /// the property list, which goes on to the card grid.
    /// </summary>
    void OnBtnAlphaFinish()
    {
        Transform chooseRoot = go_chooseUI.transform.FindChild("Sp_WindowBg");
        chooseRoot.FindChild("Btn_BatchSelect").GetComponent<UIButtonColor>().defaultColor = new Color(1, 1, 1, 1);
        chooseRoot.FindChild("Btn_Train").GetComponent<UIButtonColor>().defaultColor = new Color(1, 1, 1, 1);
        go_chooseUI.transform.FindChild("Btn_Back").GetComponent<UIButtonColor>().defaultColor = new Color(1, 1, 1, 1);

        UpdateChooseLeftUIData();
    }

    /// <summary>
    /// Puts every tweened element back at its start and makes the buttons' default colors
    /// transparent. It needs the tweens that ChooseUIAddTweenAnimation added, so the choose screen
    /// must have been shown once.
    /// </summary>
    private void ChooseUIResetTweenAnimation()
    {
        Transform chooseRoot = go_chooseUI.transform.FindChild("Sp_WindowBg");

        chooseRoot.localPosition = new Vector3(-1100.0f, 0f, 0f);
        chooseRoot.GetComponent<TweenPosition>().ResetToBeginning();

        chooseRoot.FindChild("Panel_Property/PlayerCard").GetComponent<TweenAlpha>().ResetToBeginning();
        chooseRoot.FindChild("Panel_Property/PlayerCard").GetComponent<UISprite>().alpha = 0;

        chooseRoot.FindChild("Btn_BatchSelect").GetComponent<TweenAlpha>().ResetToBeginning();
        chooseRoot.FindChild("Btn_BatchSelect").GetComponent<UIButtonColor>().defaultColor = new Color(1, 1, 1, 0);


        chooseRoot.FindChild("Btn_Train").GetComponent<TweenAlpha>().ResetToBeginning();
        chooseRoot.FindChild("Btn_Train").GetComponent<UIButtonColor>().defaultColor = new Color(1, 1, 1, 0);


        go_chooseUI.transform.FindChild("Btn_Back").GetComponent<TweenAlpha>().ResetToBeginning();
        go_chooseUI.transform.FindChild("Btn_Back").GetComponent<UIButtonColor>().defaultColor = new Color(1, 1, 1, 0);

    }

    #region Left : PropertyItems
    /// <summary>
    /// Sets the level label from the real level. The property rebuild runs as a coroutine Task
    /// whose Finished event calls CallbackUpdatePropertyItems, so the card grid is rebuilt only
    /// after the rows.
    /// </summary>
    private void UpdateChooseLeftUIData()
    {
        UILabel levelLbl = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Property/PlayerCard/LV").GetComponent<UILabel>();
        levelLbl.text = m_curRealLevel.ToString();

        //仅更新属性列表
        Task updatePropertyItemsTask = new Task(UpdatePropertyItems(), true);
        updatePropertyItemsTask.Finished += CallbackUpdatePropertyItems;
    }

    /// <summary>
    /// Makes one row per level from the real level up to 100; the current level is marked achieved
    /// and the higher levels are not. With real level 98 you get rows 98, 99 and 100; with level 0
    /// none of levels 1..100 match, so all are gray.
    /// </summary>
    private IEnumerator UpdatePropertyItems()
    {


        // Old rows are removed first, so repeated calls do not stack rows.
        DestroyPropertyItems();
        
        for (uint i = 1; i <= 100; ++i)
        {
            if (i >= m_curRealLevel)
            {
                Position_lvup_info lvupInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv((byte)posID, i);

                Transform propertyItemInstance = Instantiate(propertyItemPrefab) as Transform;
                propertyItemInstance.parent = propertyItemTable.transform;
                propertyItemInstance.localPosition = Vector3.zero;
                propertyItemInstance.localScale = Vector3.one;
                propertyItemInstance.gameObject.SetActive(true);

                if (i == m_curRealLevel)
                {
                    SetPropertyItemInfo(propertyItemInstance, posID, i, true);
                }
                else if (i > m_curRealLevel)
                {
                    SetPropertyItemInfo(propertyItemInstance, posID, i, false);
                }
            }
            
        }
        // All rows are made in one frame; the single yield lets the Task finish and fire its
        // callback.
        yield return null;
    }

    /// <summary>
    /// The table is laid out after all rows exist; then the player grid is rebuilt.
    /// </summary>
    private void CallbackUpdatePropertyItems(bool manual = true)
    {
        propertyItemTable.Reposition();
        StartCoroutine(UpdateCardList());
    }

    /// <summary>
    /// Fills one level row with up to four attribute lines from that level's table row, green when
    /// isAchive and gray otherwise; attributes with value 0 get no line.
    /// </summary>
    private void SetPropertyItemInfo(Transform item, int posID, uint level, bool isAchive)
    {
        item.FindChild("Level/Label").GetComponent<UILabel>().text = level.ToString();

        uint[] typeArray;

        Position_lvup_info lvupInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv((byte)posID, level);
        typeArray = new uint[] { lvupInfo.attribute_1_id, lvupInfo.attribute_2_id, lvupInfo.attribute_3_id, lvupInfo.attribute_4_id };

        Transform propertyDescItemPrefab = item.FindChild("LevelDesc");

        UIGrid gridTable = item.FindChild("Grid").GetComponent<UIGrid>();

        // The attribute values are separate fields, so the switch picks the i-th one to match
        // typeArray[i].
        for (int i = 0; i < 4; ++i)
        {
            short effectVal = 0;
            switch (i)
            {
                case 0:
                    effectVal = lvupInfo.attribute_1_value;
                    break;
                case 1:
                    effectVal = lvupInfo.attribute_2_value;
                    break;
                case 2:
                    effectVal = lvupInfo.attribute_3_value;
                    break;
                case 3:
                    effectVal = lvupInfo.attribute_4_value;
                    break;
            }
            if (effectVal != 0)
            {
                Transform descItem = Instantiate(propertyDescItemPrefab) as Transform;
                descItem.parent = gridTable.transform;
                descItem.localPosition = Vector3.zero;
                descItem.localScale = Vector3.one;
                descItem.gameObject.SetActive(true);

                string val = "+ " + effectVal;
                // Attribute ids of 11 and above are shown as percentages. For id 12 with value 5
                // the text is "+ 5%".
                if (typeArray[i] >= 11)
                {
                    val = val + "%";
                }
                // The color prefix opens an NGUI color tag and "[-]" closes it.
                descItem.FindChild("Label_Value").GetComponent<UILabel>().text = (isAchive ? UnityHelp.COLORString_Green : UnityHelp.COLORString_GRAY)
                    + val + "[-]";
                descItem.FindChild("Label").GetComponent<UILabel>().text = (isAchive ? UnityHelp.COLORString_Green : UnityHelp.COLORString_GRAY)
                    + GetEffectNameById(typeArray[i]) + "[-]";
            }
        }

        gridTable.Reposition();
    }

    private string GetEffectNameById(uint effectId)
    {
        // A record whose attribute_id is 0 is taken as not found and gives an empty name.
        Player_attribute_info pa_info = StandardDataScript.GetInstance().GetPlayerAttrById(effectId);
        if (pa_info.attribute_id != 0)
        {
            return pa_info.attribute_name;
        }

        return string.Empty;
    }
 
    private void DestroyPropertyItems()
    {
        // Destroy only takes effect at the end of the frame; DetachChildren at once sets
        // childCount to 0, so new rows and Reposition do not count the dying ones.
        for (int i = 0; i < propertyItemTable.transform.childCount; i++)
        {
            Destroy(propertyItemTable.transform.GetChild(i).gameObject);
        }
        propertyItemTable.transform.DetachChildren();
    }
    #endregion

    #region Right: Process bar
    /// <summary>
    /// 获取计算出的经验值,更新选择界面右面进度条
    /// </summary>
    private void UpdateChooseRightUIData()
    {
        // Labels show the preview level. The next level is capped at 100, so level 100 shows 100
        // on both labels.
        curLvLabel.text = m_tempShowLevel.ToString();
        nextLvLabel.text = (m_tempShowLevel >= 100 ? 100 : m_tempShowLevel + 1).ToString();

        // The committed bar is measured against the real level's row, not the preview level's.
        Position_lvup_info curLvupInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv((byte)posID, m_curRealLevel);

        if (swapToChooseUI)
        {
            swapToChooseUI = false;
            m_tempRequiredExp = (int)curLvupInfo.required_exp;
        }

        if (expBar1.gameObject.activeSelf)
        {
            // 262 is used as the full bar width. With real exp 30 of 120 the width is 30 / 120 *
            // 262 = 65.5, truncated to 65. The bar is only resized while visible.
            expBar1.width = (int)((float)m_curRealExp / (float)curLvupInfo.required_exp * 262);
        }

        //显示总消耗
        totalCostLabel.text = m_tempRequirdTotalMoney.ToString();
    }

    #endregion

    #region GridItems
    /// <summary>
    /// Clears the manager's selection state (selected and purple lists, count, cost) so the new
    /// grid starts with nothing selected, then refills it.
    /// </summary>
    private IEnumerator UpdateCardList()
    {
        //需要清空原有列表
        m_TrainDataMgr.m_selectPlayerList.Clear();
        m_TrainDataMgr.lastSelectNum = 0;

        m_TrainDataMgr.m_purplePlayerList.Clear();
        m_TrainDataMgr.m_totalCostMoney = 0;

        DestroyGridItems();

        // With no roles there is nothing to add, and m_allRoleCard keeps its earlier contents.
        if (RoleManager.getInstance().m_AllRole.Count > 0)
        {
            //添加物品
            AddGridItems(RoleManager.getInstance().m_AllRole);
        }

        //重设拖拽条位置
        go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Choose/GO_Middle/ScrollBar").GetComponent<UIScrollBar>().value = 0f;

        //suc情况下，才清空该数组
        m_TrainDataMgr.trainSuccessCostPlayerIdList.Clear();

        // trainSuccessCostPlayerIdList has already been used by AddGridItems to hide consumed
        // players, so it can now be cleared.
        yield return null;
    }

    /// <summary>
    /// Keeps players who are not in the team, not training, not substitutes, not locked and not
    /// consumed by the last success. It sorts them and clones one head card each into the grid.
    /// </summary>
    private void AddGridItems(List<TeamPlayerInfo> PlayerList)
    {
        List<TeamPlayerInfo> ownerPlayerList = new List<TeamPlayerInfo>();
        for (int i = 0, len = PlayerList.Count; i < len; i++)
        {
            // A lookup that throws for one entry is logged and skipped, so the other players still
            // show.
            try
            {
                TeamPlayerInfo playerInfo = PlayerList[i];
                bool isInTeam = playerInfo.bInTeam;
                bool isTraining = PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(playerInfo.player.PlayerID);
                bool isTrainSuccessCost = false;
                // Players in this list were used by a successful training, so they are kept out
                // even if the role list still has them.
                for (int j = 0; j < m_TrainDataMgr.trainSuccessCostPlayerIdList.Count; j++)
                {
                    if (m_TrainDataMgr.trainSuccessCostPlayerIdList[j] == playerInfo.player.PlayerID)
                    {
                        isTrainSuccessCost = true;
                    }
                }

                if (!isInTeam && !isTraining && !playerInfo.bSubstitutePlayer && !isTrainSuccessCost && !playerInfo.bLock)
                {
                    ownerPlayerList.Add(playerInfo);
                }
            }
            catch (System.Exception)
            {
                Debug.Log("There is no this player.");
            }
        }

        // Bubble sort in ascending order by quality, then by player level, then by PlayerID. Two
        // quality 2 players at levels 5 and 3 swap, so level 3 comes first.
        if (ownerPlayerList.Count >= 2)
        {
            for (int i = 1; i < ownerPlayerList.Count; i++)
            {
                for (int j = 0; j < ownerPlayerList.Count - i; j++)
                {
                    TeamPlayerInfo teamPlayer01 = RoleManager.getInstance().GetTeamPlayerByID(ownerPlayerList[j].player.PlayerID);
                    PlayerInfoBase player01 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(ownerPlayerList[j].player.PlayerModelID);

                    TeamPlayerInfo teamPlayer02 = RoleManager.getInstance().GetTeamPlayerByID(ownerPlayerList[j + 1].player.PlayerID);
                    PlayerInfoBase player02 = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(ownerPlayerList[j + 1].player.PlayerModelID);

                    if (player01.quality > player02.quality)
                    {
                        TeamPlayerInfo tempTeamInfo = ownerPlayerList[j];
                        ownerPlayerList[j] = ownerPlayerList[j + 1];
                        ownerPlayerList[j + 1] = tempTeamInfo;
                    }
                    else if (player01.quality == player02.quality)
                    {
                        if (teamPlayer01.player.PlayerLv > teamPlayer02.player.PlayerLv)
                        {
                            TeamPlayerInfo tempTeamInfo = ownerPlayerList[j];
                            ownerPlayerList[j] = ownerPlayerList[j + 1];
                            ownerPlayerList[j + 1] = tempTeamInfo;
                        }
                        else if (teamPlayer01.player.PlayerLv == teamPlayer02.player.PlayerLv)
                        {
                            if (teamPlayer01.player.PlayerID > teamPlayer02.player.PlayerID)
                            {
                                TeamPlayerInfo tempTeamInfo = ownerPlayerList[j];
                                ownerPlayerList[j] = ownerPlayerList[j + 1];
                                ownerPlayerList[j + 1] = tempTeamInfo;
                            }
                        }
                    }
                }
            }
        }

        //添加球员头像
        m_allRoleCard = new GameObject[ownerPlayerList.Count];
        // The array is sized by the filtered count, but only cards with nonzero IDs take slots, so
        // any skipped players leave null slots at the end.
        int startCardIndex = 0;
        int currentXIndex = 0;
        int currentYIndex = 0;
        Transform cardTran = go_chooseUI.transform.FindChild("Sp_WindowBg/Panel_Choose/GO_Middle/PlayerHeadCard");
        foreach (TeamPlayerInfo info in ownerPlayerList)
        {
            if (info.player.PlayerID != 0 &&
                info.player.PlayerModelID != 0)
            {
                currentXIndex = startCardIndex % 4;
                currentYIndex = startCardIndex / 4;
                GameObject go = Instantiate(cardTran.gameObject, new Vector3(0, 0, 0), new Quaternion(0,0,0,1)) as GameObject;
                m_allRoleCard[startCardIndex] = go;
                go.transform.parent = m_cardGrid.transform;

                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.SetActive(true);


                // The card gets this window as its owner along with the player ID.
                go.GetComponent<ChooseCardItem>().SetCardInfo(info.player.PlayerID, this);
                ++startCardIndex;

            }
        }

        // Asks the grid to lay out its children on its next update, not at once.
        m_cardGrid.repositionNow = true;
    }

    /// <summary>
    /// Same deferred Destroy plus DetachChildren pattern as DestroyPropertyItems, so the grid is
    /// empty in the same frame.
    /// </summary>
    private void DestroyGridItems()
    {
        for (int i = 0; i < m_cardGrid.transform.childCount; i++)
        {
            Destroy(m_cardGrid.transform.GetChild(i).gameObject);
        }
        m_cardGrid.transform.DetachChildren();
        m_cardGrid.repositionNow = true;
    }

    #endregion
    #endregion

    #region Money
    /// <summary>
    /// A change animation plays only when the earlier value was nonzero and differs from the new
    /// one; 0 counts as not yet set. Values of 10,000,000 and above are shown in units of 10,000
    /// with the suffix from tip 1018.
    /// </summary>
    private void UpdateMoneyInfo()
    {

        uint curDiamond = RoleManager.getInstance().GetPlayerDiamond();

        if (lastDiamond != 0 && lastDiamond != curDiamond)
        {
            UnityHelp.PlayValueChangeAnimation(GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        }

        string curDiamondStr = string.Empty;
        if (curDiamond >= 10000000)
        {
            // For example 12,345,678 becomes 1234 plus the suffix; integer division drops the
            // rest.
            curDiamondStr = ((uint)(curDiamond / 10000)).ToString() + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            curDiamondStr = curDiamond.ToString();
        }

        UILabel labelDiamond = GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>();
        labelDiamond.text = curDiamondStr;

        lastDiamond = curDiamond;


        uint curMoney = RoleManager.getInstance().GetPlayerMoney();
        if (lastCoin != 0 && lastCoin != curMoney)
        {
            UnityHelp.PlayValueChangeAnimation(GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        }

        string curMoneyStr = string.Empty;
        if (curMoney >= 10000000)
        {
            curMoneyStr = ((uint)(curMoney / 10000)).ToString() + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            curMoneyStr = curMoney.ToString();
        }

        UILabel labelMoney = GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>();

        labelMoney.text = curMoneyStr;
        lastCoin = curMoney;
    }
    #endregion

    /// <summary>
    /// Replaced on every PlayGrowExpAnimation call, so the initial 20 is never used there.
    /// </summary>
    private int m_stepValue = 20;
    //99%增长效果不完整修改为95%
    private void PlayGrowExpAnimation()
    {
        //全局变量lastSelectNum 新增判断，用来判断是否为遍历循环中；
        int deltaNum = m_TrainDataMgr.GetSelectedCount() - m_TrainDataMgr.lastSelectNum;

        // Each frame moves 5% of the current required exp. With 200 required the step is 10, so a
        // level takes about 20 frames.
        m_stepValue = (int)(m_tempRequiredExp * 0.05f);

        // lastSelectNum is reset to 0 in UpdateCardList, so the animation runs whenever any player
        // is selected.
        if (deltaNum != 0)
        {
            // Growing: the displayed total climbs toward the manager's growExp in steps. With step
            // 10 and a target of 25, it goes 10, 20, then the step is clamped to 5 to reach 25.
            if (m_tempTotalGrowExp < m_TrainDataMgr.m_curGrow.growExp)
            {
                // The clamp changes m_stepValue itself, so in that frame the already-grown and
                // shown exp also advance only by the clamped amount.
                if (m_tempTotalGrowExp + m_stepValue > m_TrainDataMgr.m_curGrow.growExp)
                {
                    m_stepValue = (int)m_TrainDataMgr.m_curGrow.growExp - m_tempTotalGrowExp;
                }
                m_tempTotalGrowExp += m_stepValue;

                if (m_tempAlreadyGrowExp < m_tempTotalGrowExp)
                {
                    byte curPosID = (byte)m_TrainDataMgr.GetSpecialPos();

                    Position_lvup_info curLvUpInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv(curPosID, m_tempShowLevel);
                    m_tempRequiredExp = (int)curLvUpInfo.required_exp;
                    // The cost is recomputed once per click flag from the committed level and exp
                    // plus the whole target growth, then passed to the manager for the money
                    // check.
                    if (m_TrainDataMgr.isClick)
                    {
                        m_TrainDataMgr.isClick = false;
                        m_tempRequirdTotalMoney = (uint)CalculateCost(m_curRealLevel, (uint)m_curRealExp, m_TrainDataMgr.m_curGrow.growExp);
                        m_TrainDataMgr.SetTotalCost(m_tempRequirdTotalMoney);
                    }

                    m_tempAlreadyGrowExp += m_stepValue;

                    if (m_tempAlreadyGrowExp > m_tempTotalGrowExp)
                    {
                        m_tempAlreadyGrowExp = m_tempTotalGrowExp;
                    }

                    // If another full step still fits in the level, exp rises. Otherwise the
                    // preview moves up a level and exp restarts at 0. With 200 required and step
                    // 10, 190 becomes 200, and the next step gives the next level at 0.
                    if (m_tempShowExp <= (m_tempRequiredExp - m_stepValue))
                    {
                        m_tempShowExp += m_stepValue;
                        Debug.Log("m_tempShowExp" + m_tempShowExp);
                    }
                    else
                    {
                        //升级，经验值归零 
                        ++m_tempShowLevel;
                        // The row for the new preview level gives the required exp for the steps
                        // that follow.
                        Position_lvup_info newLvUpInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv(curPosID, m_tempShowLevel);

                        m_tempRequiredExp = (int)newLvUpInfo.required_exp;

                        m_tempShowExp = 0;
                    }
                }
                else
                {
                    if (m_tempTotalGrowExp > m_TrainDataMgr.m_curGrow.growExp)
                    {
                        m_tempTotalGrowExp = (int)m_TrainDataMgr.m_curGrow.growExp;
                    }
                }
            }
            else
            {
                // Shrinking after a deselect: the total steps down, never below 0, and the shown
                // exp and level are unwound the same way.
                if (m_tempTotalGrowExp > m_TrainDataMgr.m_curGrow.growExp)
                {
                    m_tempTotalGrowExp -= m_stepValue;

                    if (m_tempTotalGrowExp < 0)
                    {
                        m_tempTotalGrowExp = 0;
                    }

                    if (m_tempAlreadyGrowExp > m_tempTotalGrowExp)
                    {
                        byte curPosID = (byte)m_TrainDataMgr.GetSpecialPos();

                        Position_lvup_info curLvUpInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv(curPosID, m_tempShowLevel);
                        m_tempRequiredExp = (int)curLvUpInfo.required_exp;

                        if (m_TrainDataMgr.isClick)
                        {
                            m_tempRequirdTotalMoney = (uint)CalculateCost(m_curRealLevel, (uint)m_curRealExp, m_TrainDataMgr.m_curGrow.growExp);
                            m_TrainDataMgr.SetTotalCost(m_tempRequirdTotalMoney);
                            m_TrainDataMgr.isClick = false;
                        }


                        // On the real level the shown exp never drops below the committed exp, so
                        // the bar cannot fall below what is already owned.
                        if (m_tempShowLevel == m_curRealLevel)
                        {
                            if (m_tempShowExp >= (m_curRealExp + m_stepValue))
                            {
                                m_tempShowExp -= m_stepValue;
                            }
                            else
                            {
                                m_tempShowExp = m_curRealExp;
                            }
                        }
                        else
                        {
                            if (m_tempShowExp >= m_stepValue)
                            {
                                m_tempShowExp -= m_stepValue;
                            }
                            else
                            {
                                // Below 0 in a higher preview level, the preview drops a level and
                                // shows that level's full required exp.
                                --m_tempShowLevel;

                                Position_lvup_info newLvUpInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv(curPosID, m_tempShowLevel);

                                m_tempRequiredExp = (int)newLvUpInfo.required_exp;
                                m_tempShowExp = (int)newLvUpInfo.required_exp;
                            }
                        }

                        m_tempAlreadyGrowExp -= m_stepValue;

                        // Keeps the already-grown amount from falling below the total, and sets it
                        // to the total when the total reaches 0.
                        if (m_tempAlreadyGrowExp < m_tempTotalGrowExp || m_tempTotalGrowExp == 0)
                        {
                            m_tempAlreadyGrowExp = m_tempTotalGrowExp;
                        }
                    }
                    else
                    {
                        if (m_tempTotalGrowExp < m_TrainDataMgr.m_curGrow.growExp)
                        {
                            m_tempTotalGrowExp = (int)m_TrainDataMgr.m_curGrow.growExp;
                        }
                    }
                }
            }

            // On the real level, expBar2 is placed after expBar1 and covers only the previewed
            // part; past it, expBar1 is hidden and expBar2 shows the progress inside the preview
            // level from its own start.
            if (m_tempShowLevel == m_curRealLevel)
            {
                expBar1.gameObject.SetActive(true);
                expBar2.transform.localPosition = new Vector3(-141f + expBar1.width, 0f, 0f);

                if (m_tempAlreadyGrowExp <= 0)
                {
                    expBar2.gameObject.SetActive(false);
                }
                else
                {
                    expBar2.gameObject.SetActive(true);
                }

                // Width is (shown - real) / required * 262 plus 10. With shown 60, real 30 and
                // required 120 that is 65 + 10 = 75.
                expBar2.width = (int)(((float)(m_tempShowExp - m_curRealExp) / (float)m_tempRequiredExp) * 262) + 10;
            }
            else
            {
                expBar1.gameObject.SetActive(false);
                expBar2.gameObject.SetActive(true);

                expBar2.transform.localPosition = new Vector3(-131f, 0f, 0f);

                expBar2.width = (int)(((float)m_tempShowExp / (float)m_tempRequiredExp) * 262);
            }
        }
    }
    private int expBarFlashTimes = 7;
    /// <summary>
    /// Each call toggles expBar2's visibility and counts down from 7; CancelInvoke by name stops a
    /// repeating invoke of this method at 0. The count is not reset here.
    /// </summary>
    private void PlayExpBarFlashAnimation()
    {

        if (expBar2.gameObject.activeSelf)
        {
            expBar2.gameObject.SetActive(false);
        }
        else
        {
            expBar2.gameObject.SetActive(true);
        }

        expBarFlashTimes--;
        if (expBarFlashTimes <= 0)
        {
            CancelInvoke("PlayExpBarFlashAnimation");
        }
    }


    /// <summary>
    /// Adds up gold level by level, with each level charging required_gold_base in proportion to
    /// the part of its required_exp that is filled. It recurses into the next level at exp 0 for
    /// the rest, and expects curExp not above required_exp because the difference is unsigned.
    /// </summary>
    private float CalculateCost(ushort curLevel, uint curExp, uint expChange)
    {
        byte curPosID = (byte)m_TrainDataMgr.GetSpecialPos();

        Position_lvup_info curLvUpInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv(curPosID, curLevel);

        float cost = 0;


        // Fits in the current level: cost is a proportional share only. Level required 100, gold
        // 50, curExp 40 and change 30 give 50 * 30 / 100 = 15.
        if (expChange <= (curLvUpInfo.required_exp - curExp))
        {

            cost += ((float)curLvUpInfo.required_gold_base) * ((float)expChange / (float)curLvUpInfo.required_exp);

            return cost;
        }

        // With curExp 40 and change 100, filling level 5 costs 50 * 60 / 100 = 30. The other 40 go
        // to level 6; if it needs 200 for 80 gold, that adds 16, for 46 in total.
        cost += ((float)curLvUpInfo.required_gold_base) * ((float)(curLvUpInfo.required_exp - curExp) / (float)curLvUpInfo.required_exp);

        cost += CalculateCost((ushort)(curLevel + 1), 0, expChange - (curLvUpInfo.required_exp - curExp));

        return cost;
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch (msgTag)
        {
            // Answer to the purple-card confirmation opened by CheckTrainingCondition; only
            // DETERMINE sends the training request.
            case 1:          //是否使用紫卡Tips
                switch (resultTag)
                {
                    case PROMPTBOXTAG.CLOSE:
                        break;
                    case PROMPTBOXTAG.DETERMINE:
                        //发送锻炼成功 服务器回应结果到达目标！！
                        m_TrainDataMgr.SendPosTrainPack();
                        break;
                    case PROMPTBOXTAG.CANCLE:
                        break;
                }
                break;

            // Answer to the not-enough-gold prompt; confirming opens the gold purchase window.
            case 12:      //金币不足
                if (resultTag == PROMPTBOXTAG.DETERMINE)    //点击去充值
                {
                    commonDataManager.OpenFunctionUI("BuyGoldCoinUI");
                }
                break;
 

            // Shared by the level-cap prompts from the batch button and from
            // CheckTrainingCondition; confirming opens "ChapterUI".
            case 1038:
                if (resultTag == PROMPTBOXTAG.DETERMINE)    //点击确认按钮
                {
                    commonDataManager.OpenFunctionUI("ChapterUI");
                }
                break;

        }
    }

    /// <summary>
    /// 检测提交前的条件
    /// 1、是否大于队长等级。
    /// 2、是否选择卡
    /// 3、是否金币足够
    /// 4、是否存在紫卡
    /// </summary>
    private void CheckTrainingCondition()
    {
       

        // Checks run in order and the first failure stops the send: preview above group level, no
        // selection, not enough gold, then a purple card needing confirmation. This uses > while
        // the batch button uses >=.
        if (m_tempShowLevel > RoleManager.getInstance().GetGroupLv())
        {
            UnityHelp.ShowPromptBoxByErrorID(this, 1038, 1038, null, null, PROMPTBOXTYPE.ONLY_DETERMINE, -1, -1, UnityHelp.GetTipsStringById(1024), UnityHelp.GetTipsStringById(119));
        }
        else if (m_TrainDataMgr.GetSelectedCount() <= 0)
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(17056), null, 2f);
        }
        else if (RoleManager.getInstance().GetPlayerMoney() < m_TrainDataMgr.GetTotalCost())
        {
            // The comparison uses the cost that PlayGrowExpAnimation passed to the manager, so it
            // depends on that recomputation having run.
            UnityHelp.ShowPromptBoxByErrorID(this, 12, 12, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(19001), UnityHelp.GetTipsStringById(119));
        }
        else if (m_TrainDataMgr.GetSelectPurpleCount() > 0)
        {
            UnityHelp.ShowPromptBoxByErrorID(this, 1, 26, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, string.Empty, string.Empty);
        }
		else
        {
            // Blocks input until Update sees the reply status become 0 or positive and closes the
            // layer.
            commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(136), 1f, 100);
            m_TrainDataMgr.SendPosTrainPack();
        }
    }

    public override void ButtonClickCheck(string btnName)
    {
		// Runs the base check first; for Btn_Train it then shows note 45.
		base.ButtonClickCheck (btnName);
        switch (btnName)
        {
            case "Btn_Train":
                UnityHelp.ShowNoteUIByErrorID(this, 45);
                break;
        }
    }




    #region BatchSelect Operation

    /// <summary>
    /// Loads the batch bundle if needed, clones it under "UI Root" and gives it three quality
    /// choices. It then resets the preview and clears selections so the batch result applies to a
    /// clean state.
    /// </summary>
    private IEnumerator OpenBatchSelectWindow()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("BatchSelectUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("BatchSelectUI", "sceneUI/MainUI/BatchSelectUI.unity3d"));
        }

        GameObject BatchSelectUIPrefab = AssetsManager.GetInstance().GetUIObject("BatchSelectUI");
        Transform batchSelectUI = Instantiate(BatchSelectUIPrefab.transform) as Transform;
        // GameObject.Find needs an active object named "UI Root" in the scene.
        batchSelectUI.parent = GameObject.Find("UI Root").transform;
        batchSelectUI.localScale = Vector3.one;
        batchSelectUI.localPosition = Vector3.zero;

        BatchSelectUI batchUIScript = batchSelectUI.GetComponent<BatchSelectUI>();
        batchUIScript.Show();


        //白色 绿色 蓝色
        int[] qualityIndexArray = new int[] { 1, 2, 3 };

        // Texts and colors are matched by index to qualityIndexArray, so all three arrays must
        // keep the same length and order.
        string[] textArray = new string[] { UnityHelp.GetTipsStringById(1027), UnityHelp.GetTipsStringById(1028), UnityHelp.GetTipsStringById(1029) };
        Color[] colorArray = new Color[] { UnityHelp.COLOR_WHITE, UnityHelp.COLOR_GREEN, UnityHelp.COLOR_BLUE };
        batchUIScript.CreateItems(qualityIndexArray, textArray, colorArray);
        // Registers this window as the parent, so the batch window can reach
        // batchSelectQualityList and b_isBatchSelected.
        batchUIScript.SetParentUIScript(this, "PosTraining");

        //==========Reload Impendent Variables============
        m_tempShowLevel = m_curRealLevel;
        // The preview goes back to the committed level and exp, since every selection is about to
        // be cleared.
        m_tempShowExp = m_curRealExp;

        m_TrainDataMgr.ClearSelectedPlayer();

        m_tempAlreadyGrowExp = 0;

        Position_lvup_info lvUpInfo = StandardDataScript.GetInstance().
                                             GetPosLvUpInfoByIDLv((byte)posID, m_curRealLevel + 1u);
        // Uses the level + 1 row, unlike the real-level row in FadeInChooseUI;
        // PlayGrowExpAnimation reloads it from the preview level on its next growing step.
        m_tempRequiredExp = (int)lvUpInfo.required_exp;
        m_tempRequirdTotalMoney = 0; 


    }

    /// <summary>
    /// For every non-null card, tries each chosen quality in turn and calls OnClick on the first
    /// match with BSelected cleared. With qualities [1, 3] and a quality 3 card, j = 0 only resets
    /// it, and j = 1 resets it and then clicks.
    /// </summary>
    private void UpdateBatchSelectItems()
    {
        int qualityListCount = batchSelectQualityList.Count;

        if (qualityListCount > 0)
        {
            //找出卡片列表中，有相同品质的文本，将其选中
            for (int i = 0, len = m_allRoleCard.Length; i < len; ++i)
            {
                // Null slots come from players with zero IDs skipped in AddGridItems.
                if (m_allRoleCard[i] == null)
                {
                    continue;
                }
                ChooseCardItem currentCard = m_allRoleCard[i].GetComponent<ChooseCardItem>();
                for (int j = 0; j < qualityListCount; j++)
                {
                    // The reset runs on every inner pass, so a card that matches no quality ends
                    // up reset and not selected.
                    currentCard.ResetCardItem();
                    if (currentCard.GetCardQuality() == batchSelectQualityList[j])
                    {
                        currentCard.BSelected = false;
                        currentCard.OnClick();
                        break;
                    }
                    
                    
                }
            }
        }
    }

    #endregion



}
