/*
 * Runs the five-slot player training screen. Show requests every slot's training data and blocks
 * input. Update then polls flags that the manager and the three network handlers set, so the
 * parsed results are turned into UI changes there. Each refresh fills the slot boxes and the
 * centre panel, and the panel sets buttonType, which decides both the visible buttons and the
 * request UpgradeBtnPro sends. A once-per-second repeat counts down the slots. After a level-up, a
 * per-frame progress-bar animation takes over until the value-up effect ends. Slots are 1-based
 * positions mapped to arrays at pos-1, and the manager's chosen PosID plus CurrentSelectID
 * identify the selection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerUpUI : UIRootControl
{
    private DataManager _dataManager;                          //数据管理器

    /// <summary>
    /// Sizes every per-slot array built in InitUI. InitLabel, GetDefaultSelectPos and bStartMTime
    /// still hard-code 5, so all of these must change together.
    /// </summary>
    private int playerNum = 5;                                  //球员数量

    /// <summary>
    /// Set from Show's argument; 0 means nothing was preselected. PreSelectPlayerToTrain reads it
    /// once all slot data has arrived.
    /// </summary>
    private ulong preSelectPlayerId;                            //预选择球员的ID

    /// <summary>
    /// The chooser sub-view; it is shown while this view's roots are hidden by HidePlayerUpUI.
    /// </summary>
    private PlayerUpGradeChooseUI playerUpGradeChooseui;        //界面升级前选择球员界面

    /// <summary>
    /// Its activeSelf gates both the per-second countdown and the per-frame speed-up animation, so
    /// hiding Windows_Bg pauses all timing.
    /// </summary>
    private GameObject windowsBg;                               //背景

    /// <summary>
    /// Switches between two timing modes. When true, UpdatePerSeconds counts down; when false,
    /// Update runs ShowExpBarSpeedUpAnimation every frame. The level-up path in Update sets it
    /// false, and AfterFadeOutAnimation and ResponseUniversalButton set it back to true.
    /// </summary>
    private bool bCalculateRuntime = true;                      //是否计算训练时间

    /// <summary>
    /// Keeps AddTweenAnimation to a single run; each run adds new tween components, so a second run
    /// would stack them.
    /// </summary>
    private bool bAddTweenAnimation = false;                    //是否添加TWEEN动画

    /// <summary>
    /// Index i holds PlayerBox_(i+1), so slot position p is playerBoxs[p-1].
    /// </summary>
    private Transform[] playerBoxs;                             //球员的训练框

    /// <summary>
    /// Filled per slot by ShowPlayerBoxInfoList; UpdateSetRuntimeList reads the level from it for
    /// each recomputation.
    /// </summary>
    private PlayerInfo[] playerinfoList;                        //球员的详细信息列表

    private PlayerInfoBase[] playerinfoBaseList;                //基础信息列表

    /// <summary>
    /// Snapshot of each slot's training record from the last ShowPlayerBoxInfoList;
    /// GetDefaultSelectPos and the countdown read TrainingTime from here.
    /// </summary>
    private PlayerTrainingInfo[] playerTrainInfoList;           //训练信息列表

    /// <summary>
    /// Remaining training seconds per slot from ComputeTrainingTime. A value above 0 means the slot
    /// is still counting down.
    /// </summary>
    private int[] runtimeList;                                  //正在训练的时间列表

    /// <summary>
    /// Seeded from RemainTime when a level-up result arrives, then reduced by 10% of updatetime
    /// each frame to drive the fast-fill progress animation.
    /// </summary>
    private int remainTimeWhenAccelatate = 0;                   //在进度条加速时剩余的秒数

    private GameObject CenterInfoBox;                           //中间详细信息BOX
    private UIProgressBar bottomExpProgress;                    //进度条
    private UILabel lb_costAccelerateCardNum;                   //消耗加速卡的数量
    private UILabel lb_counteractTime;                          //抵消的时间
    private GameObject Btn_Start;                               //开始按钮
    private GameObject Btn_OneKeyStart;                         //开始升级按钮
    private GameObject Btn_Accelerate;                          //加速按钮
    private GameObject Btn_LvUp;                                //直接升级按钮
    private GameObject Btn_Change;                              //切换球员按钮

    private GameObject GO_GoldCoin;                             //金币
    private GameObject GO_Diamond;                              //钻石
    private GameObject GO_AccelerateCard;                       //加速卡

    /// <summary>
    /// A zero here means nothing has been shown yet, so the first UpdateMoneyInfo call writes the
    /// value without playing the change animation.
    /// </summary>
    private uint lastCoin;                                      //上一次金币
    private uint lastDiamond;                                   //上一次钻石
    private uint lastAccelerateCard;                            //上一次加速卡

    /// <summary>
    /// Number of levels gained, shown as "+N" on the level row by ShowValueUpEffect. It is 1 for
    /// the single-level buttons and target minus current level for the one-key path.
    /// </summary>
    private uint ResultAddPlayerLv;                             //球员等级加到上限的球员变化值

    /// <summary>
    /// ID of the player in the selected slot. Prompt responses, the one-key cost check and the
    /// finish test in UpdateSetRuntimeList read it.
    /// </summary>
    private ulong CurrentSelectID;                              //预选id
    /// <summary>
    /// Lets EndUpAllLevelUpEffect know there are value-up labels to reset.
    /// </summary>
    private bool isPlayingValueUpEffect = false;                //是否正在播属性提升的效果
    /// <summary>
    /// Set by GetEffectInstance once the particle effect exists; until then it is null, which is
    /// why every use checks it first.
    /// </summary>
    private Transform yellowStarTrans = null;                   //黄色星星飞舞的物体

    #region 训练信息
    /// <summary>
    /// Total training seconds for the selected player's quality and level, filled by getUpgradeInfo
    /// in ShowCenterPlayerBoxInfo.
    /// </summary>
    private uint updatetime;                                    //更新时间
    /// <summary>
    /// Gold price of starting training at the current level; UpgradeBtnPro compares the player's
    /// gold against it.
    /// </summary>
    private uint UpdateGold;                                    //更新消耗

    /// <summary>
    /// Remaining seconds for the selected slot, set by ShowCenterPlayerBoxInfo and refreshed from
    /// runtimeList by SetQuickTime.
    /// </summary>
    private int RemainTime;                                     //剩余时间
    /// <summary>
    /// Each error flag below is paired with the packet object that holds its ErrorNo. The handler
    /// sets the flag, and Update shows the error and clears the flag.
    /// </summary>
    private bool bm_GC_PlayerLVUPError = false;                 //直接升级失败
    private GC_Player_LVUP m_GC_PlayerLVUP;                     //直接升级返回的值
    /// <summary>
    /// Set by the level-up handlers; Update starts the sound, light and value-up effects when it
    /// sees it.
    /// </summary>
    private bool brefshLv = false;

    private bool bm_GC_LVUP_DiamondError = false;               //钻石直接升级
    private GC_LVUP_Diamond m_GC_LVUP_Diamond;
    private GC_Player_Training m_GC_PlayerTrain;
    /// <summary>
    /// Any code path may set this to ask the next Update for a full SetPlayerUpUIInfo refresh.
    /// </summary>
    private bool bReRefsh = false;
    private bool bm_GC_PlayerTrain = false;                     //球员训练
    /// <summary>
    /// Player whose value-up figures ShowValueUpEffect displays.
    /// </summary>
    private ulong UpLvPlayerID;
    #endregion

    #region 快速完成
    /// <summary>
    /// 1 = not training, 2 = counting down, 3 = finished. ShowCenterPlayerBoxInfo and
    /// UpdateSetRuntimeList write it; InitButton and UpgradeBtnPro read it.
    /// </summary>
    private int buttonType = 0;                                 //状态位标志
    /// <summary>
    /// Time.time when training was last started via SetQuickUp; SetQuickTime measures the
    /// one-second accelerate cooldown from it.
    /// </summary>
    private float oldQuickTime;                                 //前次时间
    private float nowQuickTime;                                 //现时间
    private int thisQuickTime;                                  //还剩余训练时间
    /// <summary>
    /// Diamond price last computed by QuickUpNeedDiamond; UpgradeBtnPro checks it against the
    /// player's diamonds before sending a fast upgrade.
    /// </summary>
    private int diamond;                                        //需要的钻石数目
    private int tranIndexID = -1;
    /// <summary>
    /// InitButton resets it to 0. It is 1 during the post-start cooldown and 2 while the accelerate
    /// price should keep refreshing.
    /// </summary>
    private int quickTimeType = 0;                              //快速完成时间的状态值
    /// <summary>
    /// Per-slot cooldown flags indexed pos-1, set by SetQuickUp and cleared by SetQuickTime once a
    /// second has passed.
    /// </summary>
    private bool[] bStartMTime = new bool[5];                   //五个球员开始更新时间
    #endregion

    private static Dictionary<string, int> sx;

    /// <summary>
    /// 初始化界面
    /// </summary>
    void InitUI()
    {
        //引用数据管理器
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        //引用五个底框的物体
        playerBoxs = new Transform[playerNum];
        //创建五个球员信息
        playerinfoList = new PlayerInfo[playerNum];
        //初始化球员基础信息
        playerinfoBaseList = new PlayerInfoBase[playerNum];
        //初始化球员训练信息
        playerTrainInfoList = new PlayerTrainingInfo[playerNum];
        //训练列表的剩余时间
        runtimeList = new int[playerNum];
        // Every later lookup depends on these fixed child paths, so renaming a prefab node breaks
        // InitUI with a null reference.
        windowsBg = transform.FindChild("Windows_Bg").gameObject;
        CenterInfoBox = transform.FindChild("Windows_Bg/PlayerUpInfoBox/CenterInfoBox").gameObject;
        bottomExpProgress = CenterInfoBox.transform.FindChild("Bottom/Exp").GetComponent<UIProgressBar>();
        lb_costAccelerateCardNum = CenterInfoBox.transform.FindChild("Bottom/GO_AccelarateCard/Label_Num").GetComponent<UILabel>();
        lb_counteractTime = CenterInfoBox.transform.FindChild("Bottom/GO_AccelarateCard/Label_DeTime").GetComponent<UILabel>();

        int index = 0;
        //遍历球员训练框
        for (int i = 0; i < playerNum; i++)
        {
            // Box objects are named from 1, so the loop converts the 0-based array index to the
            // slot number.
            index = i + 1;
            playerBoxs[i] = transform.FindChild("Windows_Bg/Bg_Box/PlayerBox_" + index);
        }
        Btn_Start = CenterInfoBox.transform.FindChild("Btn_Start").gameObject;
        Btn_OneKeyStart = CenterInfoBox.transform.FindChild("Btn_OneKeyStart").gameObject;
        Btn_Accelerate = CenterInfoBox.transform.FindChild("Btn_Accelerate").gameObject;
        Btn_LvUp = CenterInfoBox.transform.FindChild("Btn_LvUp").gameObject;
        Btn_Change = CenterInfoBox.transform.FindChild("Btn_Change").gameObject;

        playerUpGradeChooseui = transform.FindChild("PlayerUpGradeChooseUI").transform.GetComponent<PlayerUpGradeChooseUI>();

        GO_GoldCoin = transform.FindChild("header/MoneyInfo/PayUI_money").gameObject;
        GO_Diamond = transform.FindChild("header/MoneyInfo/PayUI_diamond").gameObject;
        GO_AccelerateCard = transform.FindChild("header/MoneyInfo/PayUI_card").gameObject;

        //特效回调
        CallbackShowEffect callback = new CallbackShowEffect(GetEffectInstance);
        // The star effect starts at x = 555 times the bar value (e.g. 0.5 gives 277.5). Once the
        // instance exists, the callback stores it and makes it the bar's thumb.
        _dataManager.PlayEffect(bottomExpProgress.transform, "FX_ExpProgressBar_YellowStar", new Vector3(555 * bottomExpProgress.value, 0, 0), Vector3.one, -1, -1, true, string.Empty, false, callback);

        // Calls UpdatePerSeconds at once and then every second; the repeat stops only when Hide
        // destroys this object.
        InvokeRepeating("UpdatePerSeconds", 0, 1);
    }

    /// <summary>
    /// 初始化多语言
    /// </summary>
    public void InitLabel()
    {
        //标题  球员升级
        transform.Find("header/Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11021);

        //左侧按钮列表
        Transform BtnList = transform.Find("Windows_Bg/BtnList");
        // Every text comes from the tips table by ID, so changing wording means editing the table,
        // not this code.
        BtnList.Find("Btn_PlayerAcces/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11023);
        BtnList.Find("Btn_PlayerUp/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11022);
        BtnList.Find("Btn_StarPlayer/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2112);
        BtnList.Find("Btn_PlayerRespawn/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2288);

        //中间信息状态
        Transform centerInfoBox = transform.Find("Windows_Bg/PlayerUpInfoBox/CenterInfoBox");
        centerInfoBox.Find("Btn_Accelerate/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16005);
        centerInfoBox.Find("Btn_Change/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11005);
        centerInfoBox.Find("Btn_LvUp/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16010);
        centerInfoBox.Find("Btn_Start/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16004);
        centerInfoBox.FindChild("Btn_OneKeyStart/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2284);

        Transform cardProperty = centerInfoBox.Find("Top/Player_Property");
        cardProperty.Find("GO_Property_0/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16000);
        cardProperty.Find("GO_Property_1/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11010);
        cardProperty.Find("GO_Property_2/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11011);
        cardProperty.Find("GO_Property_3/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11012);
        cardProperty.Find("GO_Property_4/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11016);
        cardProperty.Find("GO_Property_5/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16001);
        cardProperty.Find("GO_Property_6/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11014);
        cardProperty.Find("GO_Property_7/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11015);
        cardProperty.Find("GO_Property_8/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11013);
        cardProperty.Find("GO_Property_9/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11017);

        Transform Bottom = centerInfoBox.Find("Bottom");
        Bottom.Find("GO_AccelarateCard/Label_Use").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16006);
        Bottom.Find("GO_TrainingTime/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16008);

        //底框信息状态
        Transform playerBoxs = transform.Find("Windows_Bg/Bg_Box");
        // Fills the five "training complete" labels, PlayerBox_1 through PlayerBox_5.
        for (uint i = 1; i <= 5; i++)
        {
            string path = "PlayerBox_{0}/Label_TrainComplete";
            // The path template goes through RemoveZero before string.Format inserts the slot
            // number.
            playerBoxs.Find(string.Format(PublicFunction.GetInstance().RemoveZero(path), i)).GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16009);
        }
    }

    #region 动画
    /// <summary>
    /// 增加动画
    /// </summary>
    void AddTweenAnimation()
    {
        // Set first so that any later refresh in Update sees the tweens as already added.
        bAddTweenAnimation = true;
        //所有的动画统一延时几秒
        float delayAll = 0f;
        //五个底球框动画
        Transform bgBoxTrans = transform.FindChild("Windows_Bg/Bg_Box");
        // Drops the slot row from y 672 to y -32 over 0.4 s, keeping its current x.
        TweenPosition bgBoxTween = bgBoxTrans.gameObject.AddComponent<TweenPosition>();
        bgBoxTween.from = new Vector3(bgBoxTrans.localPosition.x, 672, 0);
        bgBoxTween.to = new Vector3(bgBoxTrans.localPosition.x, -32, 0);
        bgBoxTween.delay = delayAll;
        bgBoxTween.duration = 0.4f;
        bgBoxTween.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        bgBoxTween.PlayForward();

        //中心内容框动画
        Transform centerBoxTrans = transform.FindChild("Windows_Bg/PlayerUpInfoBox");
        // The centre panel follows the slot row 0.1 s later over 0.5 s.
        TweenPosition centerBoxTween = centerBoxTrans.gameObject.AddComponent<TweenPosition>();
        centerBoxTween.from = new Vector3(0, 672, 0);
        centerBoxTween.to = new Vector3(0, 6.667f, 0);
        centerBoxTween.delay = delayAll + 0.1f;
        centerBoxTween.duration = 0.5f;
        // The curve reaches the end at 70% of the time, dips back to 0.95 at 85% and settles at 1,
        // giving a small bounce.
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(new Keyframe(0, 0));
        curve.AddKey(new Keyframe(0.7f, 1));
        curve.AddKey(new Keyframe(0.85f, 0.95f));
        curve.AddKey(new Keyframe(1f, 1f));
        centerBoxTween.animationCurve = curve;
        centerBoxTween.PlayForward();
        // Runs once the centre slide ends at about 0.6 s, after the row slide (0.4 s) has already
        // finished, so both anchors can be removed.
        EventDelegate.Add(centerBoxTween.onFinished, OnAnimationFinishRemoveUIAnchorComponent);

        //左侧按钮
        Transform playerUpBtn = transform.FindChild("Windows_Bg/BtnList/Btn_PlayerUp");
        // Left-column buttons fade in one after another at 0.7, 0.8, 0.9 and 1.0 s.
        TweenAlpha playerUpBtnTween = playerUpBtn.gameObject.AddComponent<TweenAlpha>();
        playerUpBtnTween.from = 0;
        playerUpBtnTween.to = 1;
        playerUpBtnTween.delay = delayAll + 0.7f;
        playerUpBtnTween.duration = 0.5f;
        playerUpBtnTween.PlayForward();

        Transform accessBtn = transform.FindChild("Windows_Bg/BtnList/Btn_PlayerAcces");
        TweenAlpha accessBtnTween = accessBtn.gameObject.AddComponent<TweenAlpha>();
        accessBtnTween.from = 0;
        accessBtnTween.to = 1;
        accessBtnTween.delay = delayAll + 0.8f;
        accessBtnTween.duration = 0.5f;
        accessBtnTween.PlayForward();

        Transform starBtn = transform.FindChild("Windows_Bg/BtnList/Btn_StarPlayer");
        TweenAlpha starBtnTween = starBtn.gameObject.AddComponent<TweenAlpha>();
        starBtnTween.from = 0;
        starBtnTween.to = 1;
        starBtnTween.delay = delayAll + 0.9f;
        starBtnTween.duration = 0.5f;
        starBtnTween.PlayForward();

        Transform respawnBtn = transform.FindChild("Windows_Bg/BtnList/Btn_PlayerRespawn");
        TweenAlpha respawnBtnTween = respawnBtn.gameObject.AddComponent<TweenAlpha>();
        respawnBtnTween.from = 0;
        respawnBtnTween.to = 1;
        respawnBtnTween.delay = delayAll + 1.0f;
        respawnBtnTween.duration = 0.5f;
        respawnBtnTween.PlayForward();

        //右侧按钮
        TweenAlpha changeTween = Btn_Change.AddComponent<TweenAlpha>();
        // Right-hand buttons fade in after the left column: Change at 1.0 s, then Start,
        // OneKeyStart, Accelerate and LvUp together at 1.1 s.
        changeTween.from = 0;
        changeTween.to = 1;
        changeTween.delay = delayAll + 1.0f;
        changeTween.duration = 0.5f;
        changeTween.PlayForward();

        TweenAlpha startTween = Btn_Start.AddComponent<TweenAlpha>();
        startTween.from = 0;
        startTween.to = 1;
        startTween.delay = delayAll + 1.1f;
        startTween.duration = 0.5f;
        startTween.PlayForward();

        TweenAlpha onStartTween = Btn_OneKeyStart.AddComponent<TweenAlpha>();
        onStartTween.from = 0;
        onStartTween.to = 1;
        onStartTween.delay = delayAll + 1.1f;
        onStartTween.duration = 0.5f;
        onStartTween.PlayForward();

        TweenAlpha accelerateTween = Btn_Accelerate.AddComponent<TweenAlpha>();
        accelerateTween.from = 0;
        accelerateTween.to = 1;
        accelerateTween.delay = delayAll + 1.1f;
        accelerateTween.duration = 0.5f;
        accelerateTween.PlayForward();

        TweenAlpha lvUpTween = Btn_LvUp.AddComponent<TweenAlpha>();
        lvUpTween.from = 0;
        lvUpTween.to = 1;
        lvUpTween.delay = delayAll + 1.1f;
        lvUpTween.duration = 0.5f;
        lvUpTween.PlayForward();

        Transform centerInfoTop = CenterInfoBox.transform.FindChild("Top/GO_Tip");
        TweenAlpha centerInfoTTween = centerInfoTop.gameObject.AddComponent<TweenAlpha>();
        centerInfoTTween.from = 0;
        centerInfoTTween.to = 1;
        centerInfoTTween.delay = delayAll + 0.7f;
        centerInfoTTween.duration = 0.5f;
        centerInfoTTween.PlayForward();

        Transform playerProperty = CenterInfoBox.transform.FindChild("Top/Player_Property");
        TweenAlpha pPTween = playerProperty.gameObject.AddComponent<TweenAlpha>();
        pPTween.from = 0;
        pPTween.to = 1;
        pPTween.delay = delayAll + 0.7f;
        pPTween.duration = 0.5f;
        pPTween.PlayForward();

        // The add-card hint uses PingPong between 0.02 and 1 over 1 s, so it keeps pulsing rather
        // than stopping.
        Transform addCard = CenterInfoBox.transform.FindChild("Top/Sp_CardBg_2/font_addCard");
        TweenAlpha addCardTween = addCard.gameObject.AddComponent<TweenAlpha>();
        addCardTween.from = 0.02f;
        addCardTween.to = 1;
        addCardTween.delay = delayAll + 0.7f;
        addCardTween.duration = 1f;
        addCardTween.style = UITweener.Style.PingPong;
        addCardTween.PlayForward();

        Transform spCard = CenterInfoBox.transform.FindChild("Top/Card");
        TweenAlpha spCardTween = spCard.gameObject.AddComponent<TweenAlpha>();
        spCardTween.from = 0;
        spCardTween.to = 1;
        spCardTween.delay = delayAll + 0.7f;
        spCardTween.duration = 0.5f;
        spCardTween.PlayForward();

        Transform Bottom = CenterInfoBox.transform.FindChild("Bottom");
        TweenAlpha bottomTween = Bottom.gameObject.AddComponent<TweenAlpha>();
        bottomTween.from = 0;
        bottomTween.to = 1;
        bottomTween.delay = delayAll + 0.8f;
        bottomTween.duration = 0.5f;
        bottomTween.PlayForward();
    }

    /// <summary>
    /// 动画完成 移除没用的组件  旧的动画组件的值改变新的动画组件无法改变
    /// </summary>
    void OnAnimationFinishRemoveUIAnchorComponent()
    {
        // The UIAnchor components on these two objects are what the tweens moved; destroying them
        // leaves the objects at the positions the tweens reached.
        Destroy(transform.FindChild("Windows_Bg/Bg_Box").GetComponent<UIAnchor>());
        Destroy(transform.FindChild("Windows_Bg/PlayerUpInfoBox").GetComponent<UIAnchor>());
    }
    #endregion

    /// <summary>
    /// 显示界面
    /// </summary>
    public void Show(object param = null)
    {
        // A non-null param must be a boxed ulong; any other boxed type makes the unboxing cast
        // throw.
        preSelectPlayerId = (ulong)(param == null ? 0 : (ulong)param);//预先选择的值
        UIPageManager.GetInstance().HideUiPages();
        // Subscribing Hide lets a global page hide close this view; Hide removes the subscription
        // first.
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        this.gameObject.SetActive(true);
        // InitUI must come before OpenBlocklayer, because it sets _dataManager.
        InitUI();
        InitLabel();
        //打开模态框
        _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
        //请求获取所有玩家的训练信息包
        PlayerUpgradeManager.GetInstance().SendGetAllPlayerTrainInfoPack();
        // The all-slot reply is not one of these events; Update detects it through the manager's
        // bGetAllPlayerTraning flag.
        AddEvent();
    }

    /// <summary>
    /// 隐藏界面
    /// </summary>
    public void Hide()
    {
        // Unsubscribing first keeps a second global hide from calling Hide on a destroyed object.
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PlayerUpUI);
        //遍历所有球员 清空未训练的位置
        for (int i = 0; i < playerNum; i++)
        {
            // Slots are read by 1-based position here, unlike the 0-based loop index.
            PlayerTrainingInfo playerTranInfo = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)(i + 1));
            // A player placed in a slot whose training never started still has TrainingTime 0;
            // such slots are emptied so the placement is not kept after leaving.
            if (playerTranInfo.TrainingTime == 0)
            {
                playerTranInfo.TrainingPlayerID = 0;
                playerTranInfo.TrainingTime = 0;
                PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo(playerTranInfo.pos, playerTranInfo);
            }
        }

        //如果界面打开动画还未放完就退出播动画的转星星会再次显示在界面上
        if (yellowStarTrans && yellowStarTrans.gameObject)
        {
            // The star is a separate instance made through PlayEffect, so it is destroyed
            // explicitly along with the view.
            GameObject.Destroy(yellowStarTrans.gameObject);
            yellowStarTrans = null;
        }

        // Resets the choice to slot 1 with ID 0. GetDefaultSelectPos ignores a choice whose ID is
        // 0, so the next open falls back to the first slot that has training time.
        PosID p = new PosID();
        p.pos = 1;
        p.id = 0;
        PlayerUpgradeManager.GetInstance().m_currentChoosePlayer = p;
		// Entries are added by SetPlayerInfoAfterChoosePlayer; clearing here matches the untrained
		// slots emptied above.
		PlayerUpgradeManager.GetInstance().SelectPlayerNotTrainIdList.Clear();

        // Network handlers are removed before Destroy, so no later packet reaches this instance;
        // its invokes and coroutines stop with the object.
        CelanEvent();
        this.gameObject.SetActive(false);
        GameObject.Destroy(this.gameObject);     //隐藏界面
    }

    /// <summary>
    /// 显示base UI
    /// </summary>
    public void ShowPlayerUpUI()
    {
        // Keeps the page manager's visible list in step with the three root objects toggled below.
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerUpUI);

        transform.FindChild("Bg").gameObject.SetActive(true);
        transform.FindChild("header").gameObject.SetActive(true);
        transform.FindChild("Windows_Bg").gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏base UI
    /// </summary>
    public void HidePlayerUpUI()
    {
        // Deactivating Windows_Bg also pauses the countdown and speed-up animation, since both
        // check windowsBg.activeSelf.
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PlayerUpUI);

        transform.FindChild("Bg").gameObject.SetActive(false);
        transform.FindChild("header").gameObject.SetActive(false);
        transform.FindChild("Windows_Bg").gameObject.SetActive(false);
    }
    #region 包事件
    /// <summary>
    /// 添加包事件
    /// </summary>
    private void AddEvent()
    {
        // Each handler only parses its packet and sets fields; Update does the UI work. CelanEvent
        // must remove exactly these three.
        NetWorkManager.GetInstance().OnGetPlayerTraning += OnGetPlayerTraning;
        NetWorkManager.GetInstance().OnGetLVUPDiamond += OnGetLVUPDiamond;
        NetWorkManager.GetInstance().OnGetPlayerLVUp += OnGetPlayerLVUp;
    }

    /// <summary>
    /// 取消包事件
    /// </summary>
    private void CelanEvent()
    {
        NetWorkManager.GetInstance().OnGetPlayerTraning -= OnGetPlayerTraning;
        NetWorkManager.GetInstance().OnGetLVUPDiamond -= OnGetLVUPDiamond;
        NetWorkManager.GetInstance().OnGetPlayerLVUp -= OnGetPlayerLVUp;
    }
    #endregion

    #region 中间信息框
    /// <summary>
    /// 展示中央球员信息
    /// </summary>
    /// <param name="posIndex"></param>
    private void ShowCenterPlayerBoxInfo(int posIndex)
    {
        // Reads the slot's record fresh from the manager, not from the cached arrays.
        PlayerTrainingInfo playerTrainInfo = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)posIndex);
        PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerRealDataByID(playerTrainInfo.TrainingPlayerID);
        // An empty slot or an unknown model leaves the panel exactly as it was; the caller must
        // show the default box itself if needed.
        if (playerTrainInfo.TrainingPlayerID == 0 || playerInfo.PlayerModelID == 0)
        {
            return;
        }
        //加载之前先激活对应的cardBox
        CenterInfoBox.transform.FindChild("Top/Card").gameObject.SetActive(true);
        // Hides the add-card hint and no-player tip and resets the card checkbox before filling
        // the panel for a real player.
        CenterInfoBox.transform.FindChild("Top/Sp_CardBg_2/font_addCard").gameObject.SetActive(false);
        CenterInfoBox.transform.FindChild("Top/Player_Property").gameObject.SetActive(true);
        CenterInfoBox.transform.FindChild("Top/GO_Tip").gameObject.SetActive(false);
        CenterInfoBox.transform.FindChild("Bottom/GO_AccelarateCard/Sp_CheckBoxItem").gameObject.SetActive(false);
        // The Change button label switches to the "swap" text here; ShowCenterDefaultBox switches
        // it back.
        CenterInfoBox.transform.FindChild("Btn_Change/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11024);
        GameObject Card = CenterInfoBox.transform.FindChild("Top/Card").gameObject;
        GameObject Top = CenterInfoBox.transform.FindChild("Top/Player_Property").gameObject;
        GameObject Bottom = CenterInfoBox.transform.FindChild("Bottom/Exp").gameObject;
        GameObject GO_AccelarateCard = CenterInfoBox.transform.FindChild("Bottom/GO_AccelarateCard").gameObject;
        GameObject GO_TrainingTime = CenterInfoBox.transform.FindChild("Bottom/GO_TrainingTime").gameObject;
        // The base-table entry supplies quality, which the upgrade time and price lookups need.
        PlayerInfoBase playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerInfo.PlayerModelID);
        //显示卡片详细信息
        _dataManager.SetCardInfoByModelId(Card.transform, playerInfo.PlayerModelID, playerInfo.PlayerLv, playerInfo.PlayerStar);//cardBox
        // Attribute values are cast to int, so fractional stats show truncated (e.g. 45.8 shows
        // 45).
        Top.transform.FindChild("GO_Property_0/Label_Value").GetComponent<UILabel>().text = playerInfo.PlayerLv.ToString();//等级
        Top.transform.FindChild("GO_Property_1/Label_Value").GetComponent<UILabel>().text = ((int)playerInfo.PlayerDunk).ToString();//扣篮
        Top.transform.FindChild("GO_Property_2/Label_Value").GetComponent<UILabel>().text = ((int)playerInfo.PlayerTwoPoint).ToString();//二分
        Top.transform.FindChild("GO_Property_3/Label_Value").GetComponent<UILabel>().text = ((int)playerInfo.PlayerThreePoint).ToString();//三分
        Top.transform.FindChild("GO_Property_4/Label_Value").GetComponent<UILabel>().text = ((int)playerInfo.PlayerControlBall).ToString();//控球
        // Strength is computed from ID, level and star rather than read from a stored field.
        Top.transform.FindChild("GO_Property_5/Label_Value").GetComponent<UILabel>().text = RoleManager.getInstance().GetPlayerStrength(playerInfo.PlayerID, playerInfo.PlayerLv, playerInfo.PlayerStar).ToString();//体力
        Top.transform.FindChild("GO_Property_6/Label_Value").GetComponent<UILabel>().text = ((int)playerInfo.PlayerInterference).ToString();//干扰
        Top.transform.FindChild("GO_Property_7/Label_Value").GetComponent<UILabel>().text = ((int)playerInfo.PlayerSteal).ToString();//抢断
        Top.transform.FindChild("GO_Property_8/Label_Value").GetComponent<UILabel>().text = ((int)playerInfo.PlayerBlock).ToString();//盖帽
        Top.transform.FindChild("GO_Property_9/Label_Value").GetComponent<UILabel>().text = ((int)playerInfo.PlayerRebound).ToString();//篮板
        // The checkbox mirrors the team player's stored card-use choice, which the Sp_CheckBox
        // click toggles.
        CenterInfoBox.transform.FindChild("Bottom/GO_AccelarateCard/Sp_CheckBoxItem").gameObject.SetActive(RoleManager.getInstance().GetTeamPlayerByID(playerInfo.PlayerID).isAccelarateCardUse);

        //显示剩余时间
        StandardDataScript.GetInstance().getUpgradeInfo((byte)playerInfoBase.quality, playerInfo.PlayerLv, ref updatetime, ref UpdateGold);//球员升级信息
        // Derives remaining seconds from quality, level and the slot's TrainingTime; the result
        // drives which of the branches below runs.
        RemainTime = PlayerUpgradeManager.GetInstance().ComputeTrainingTime(playerInfoBase.quality, playerInfo.PlayerLv, playerTrainInfo.TrainingTime);
        if (playerTrainInfo.TrainingTime > 0)
        {
            // Still counting down: buttonType 2, and the card box stays visible so the card offset
            // can be shown.
            if (RemainTime > 0)
            {
                buttonType = 2;
                string time = PublicFunction.GetInstance().FormatTimeString((uint)RemainTime);
                // The bar is only updated when remaining is below the full duration. Example:
                // updatetime 3600 and RemainTime 900 give 1 - 900/3600 = 0.75.
                if (RemainTime < updatetime)
                {
                    float value = 1 - RemainTime * 1f / updatetime;
                    Bottom.GetComponent<UIProgressBar>().value = value;
                }

                GO_TrainingTime.transform.FindChild("Sp_TimeBg/Label_Time").GetComponent<UILabel>().text = time;
                // Starting is already paid for, so the start price label shows 0.
                CenterInfoBox.transform.FindChild("Btn_Start/Pro_Pay/Label").GetComponent<UILabel>().text = "0";
                Bottom.SetActive(true);

                GO_AccelarateCard.SetActive(true);
                GO_TrainingTime.SetActive(true);
            }
            else if (RemainTime <= 0)
            {
                // Time has run out but the level-up has not been claimed: buttonType 3, full bar,
                // zero time.
                buttonType = 3;
                Bottom.GetComponent<UIProgressBar>().value = 1;
                GO_TrainingTime.transform.FindChild("Sp_TimeBg/Label_Time").GetComponent<UILabel>().text = "00:00:00";
                CenterInfoBox.transform.FindChild("Btn_Start/Pro_Pay/Label").GetComponent<UILabel>().text = "0";
                Bottom.SetActive(true);

                GO_AccelarateCard.SetActive(true);
                GO_TrainingTime.SetActive(true);
            }
        }
        else if (playerTrainInfo.TrainingTime == 0)
        {
            // Not started: buttonType 1, the full duration and the gold price are shown, and the
            // bar is empty.
            buttonType = 1;
            string time = PublicFunction.GetInstance().FormatTimeString(updatetime);
            GO_TrainingTime.transform.FindChild("Sp_TimeBg/Label_Time").GetComponent<UILabel>().text = time;
            Bottom.GetComponent<UIProgressBar>().value = 0;
            CenterInfoBox.transform.FindChild("Btn_Start/Pro_Pay/Label").GetComponent<UILabel>().text = UpdateGold.ToString();
            Bottom.SetActive(true);

            // Cards only shorten a running timer, so the card box is hidden before training
            // starts.
            GO_AccelarateCard.SetActive(false);
            GO_TrainingTime.SetActive(true);
        }
        else if (playerTrainInfo.TrainingTime < 0)
        {
            // A negative training time is shown as finished, like the run-out case, but with the
            // card box hidden.
            buttonType = 3;
            Bottom.GetComponent<UIProgressBar>().value = 1;
            GO_TrainingTime.transform.FindChild("Sp_TimeBg/Label_Time").GetComponent<UILabel>().text = "00:00:00";
            CenterInfoBox.transform.FindChild("Btn_Start/Pro_Pay/Label").GetComponent<UILabel>().text = "0";
            Bottom.SetActive(true);

            // This is the only difference from the run-out branch above.
            GO_AccelarateCard.SetActive(false);
            GO_TrainingTime.SetActive(true);
        }
        // Refreshed in every branch; the helper clamps values at or below 0, so a finished slot
        // shows zero cards.
        CalAcceleCardReplaceTime(RemainTime);
        //其他按钮状态处理
        InitButton(buttonType);
    }

    /// <summary>
    /// 显示加号框没选择球员
    /// </summary>
    private void ShowCenterDefaultBox()
    {
        // Shown when no slot is selected: the card and stats are hidden and the pulsing add-card
        // hint invites a choice.
        CenterInfoBox.transform.FindChild("Top/Card").gameObject.SetActive(false);
        CenterInfoBox.transform.FindChild("Top/Player_Property").gameObject.SetActive(false);

        // The tip text is built from four joined tips entries.
        Transform noChooseTip = CenterInfoBox.transform.FindChild("Top/GO_Tip");

        noChooseTip.gameObject.SetActive(true);
        noChooseTip.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31001);//强化球员属性
        noChooseTip.FindChild("Label_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31002) + UnityHelp.GetTipsStringById(31003) + UnityHelp.GetTipsStringById(31004) + UnityHelp.GetTipsStringById(31005);//升级提升 加速加固 减少实际升级时间
        CenterInfoBox.transform.FindChild("Top/Sp_CardBg_2/font_addCard").gameObject.SetActive(true);
        CenterInfoBox.transform.FindChild("Btn_Change/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11005);//选择球员
        CenterInfoBox.transform.FindChild("Bottom/Exp").gameObject.SetActive(false);
        CenterInfoBox.transform.FindChild("Bottom/GO_AccelarateCard").gameObject.SetActive(false);
        CenterInfoBox.transform.FindChild("Bottom/GO_TrainingTime").gameObject.SetActive(false);
        // All four action buttons are hidden, leaving Change as the only way forward from an empty
        // selection.
        Btn_Start.SetActive(false);
        Btn_OneKeyStart.SetActive(false);
        Btn_Accelerate.SetActive(false);
        Btn_LvUp.SetActive(false);
    }
    #endregion

    /// <summary>
    /// 初始化button
    /// </summary>
    /// <param name="type"></param>
    private void InitButton(int type)
    {
        // Resetting here means the accelerate price only keeps refreshing in SetQuickTime after a
        // type-2 refresh.
        quickTimeType = 0;

        // Finished: only LvUp stays, and Change is hidden, so the player cannot be swapped out
        // before claiming the level.
        if (type == 3)//Cd完成
        {
            Btn_Start.SetActive(false);
            Btn_OneKeyStart.SetActive(false);
            Btn_Accelerate.SetActive(false);
            Btn_Change.SetActive(false);

            Btn_LvUp.SetActive(true);
        }
        else if (type == 2)//Cd未完成
        {
            Btn_Start.SetActive(false);
            Btn_OneKeyStart.SetActive(false);
            Btn_Accelerate.SetActive(true);
            Btn_Change.SetActive(true);

            Btn_LvUp.SetActive(false);

            // Lets SetQuickTime keep recomputing the diamond price as the timer runs down.
            quickTimeType = 2;
        }
        else if (type == 1)//未训练
        {
            // Not started: both start options and Change are shown; any other type leaves the
            // buttons as they were.
            Btn_Start.SetActive(true);
            Btn_OneKeyStart.SetActive(true);
            Btn_Accelerate.SetActive(false);
            Btn_Change.SetActive(true);

            Btn_LvUp.SetActive(false);
        }

    }
    #region 直接升级
    /// <summary>
    /// Packet layout: bytes 0-3 error code, 4-11 player ID, 12-13 new level, read with the platform
    /// byte order of BitConverter.
    /// </summary>
    private void OnGetPlayerLVUp(byte[] buffer)
    {
        // A fresh packet object per reply; Update reads ErrorNo from it when the error flag is
        // set.
        m_GC_PlayerLVUP = new GC_Player_LVUP();
        int ibegin = 0;
        m_GC_PlayerLVUP.ErrorNo = BitConverter.ToUInt32(buffer, ibegin);
        ibegin += 4;
        // On error only ErrorNo is filled and the flag set; team and slot data stay untouched.
        if (m_GC_PlayerLVUP.ErrorNo != 0)
        {
            bm_GC_PlayerLVUPError = true;
            return;
        }
        m_GC_PlayerLVUP.PlayerID = BitConverter.ToUInt64(buffer, ibegin);
        ibegin += 8;
        m_GC_PlayerLVUP.PlayerLV = BitConverter.ToInt16(buffer, ibegin);

        // The new level is written into the stored team player before the real data is read back,
        // so the recomputed record reflects the new level.
        TeamPlayerInfo temp = new TeamPlayerInfo();
        temp = RoleManager.getInstance().GetTeamPlayerByID(m_GC_PlayerLVUP.PlayerID);
        // The level is narrowed to a byte, so the 16-bit value must be between 0 and 255.
        temp.player.PlayerLv = (byte)m_GC_PlayerLVUP.PlayerLV;
        RoleManager.getInstance().UpdateTeamPlayer(temp);

        // The record is then replaced by what GetPlayerRealDataByID returns for that ID and saved
        // a second time.
        PlayerInfo pi = RoleManager.getInstance().GetPlayerRealDataByID(temp.player.PlayerID);
        temp.player = pi;
        RoleManager.getInstance().UpdateTeamPlayer(temp);
        
        //training当前选中的球员训练部分
        PlayerTrainingInfo PlayerTran = PlayerUpgradeManager.GetInstance().GetTrainingInfoByPlayerID(m_GC_PlayerLVUP.PlayerID);
        // Zero training time frees the slot to start the next level's training.
        PlayerTran.TrainingTime = 0;
        PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo(PlayerTran.pos, PlayerTran);
        // brefshLv hands the effect work to Update; UpLvPlayerID tells ShowValueUpEffect whose
        // figures to show.
        UpLvPlayerID = temp.player.PlayerID;
        brefshLv = true;
    }


    /// <summary>
    /// 展示球员升级特效
    /// </summary>
    private void ShowPlayerUpLightEffect()
    {
        // Both effects are parented to the card. Their offsets and timings are layout values tied
        // to the card art.
        Transform cardTrans = CenterInfoBox.transform.FindChild("Top/Card");

        _dataManager.PlayEffect(cardTrans, "FX_Card_LvUp_Frame", Vector3.zero, Vector3.one, 0.1f, 0.7f, true, string.Empty, true);
        _dataManager.PlayEffect(cardTrans, "FX_Card_LvUp_Fire", new Vector3(-4.17f, -23.2f, 0), Vector3.one, 0.1f, 1f, true, string.Empty, true);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <returns></returns>
    IEnumerator LodadAndPlaySoundEffect()
    {
        // The clip's bundle is loaded only when it is not already present; the yield holds
        // playback until loading completes.
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_lvup"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_lvup", "sound/sfx_lvup.unity3d",false));
        }
        // Plays at the UI root so the sound does not depend on this panel's objects.
        UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_lvup", false);
    }

    /// <summary>
    /// 展示属性变化效果
    /// </summary>
    private void ShowValueUpEffect()
    {
        // Set before any tween starts so a slot switch during the effect can reset the labels.
        isPlayingValueUpEffect = true;
        // The bar restarts from empty; ShowExpBarSpeedUpAnimation then fills it over the next
        // frames.
        CenterInfoBox.transform.FindChild("Bottom/Exp").GetComponent<UIProgressBar>().value = 0;
        //获取升级后的球员信息
        PlayerInfo pi = RoleManager.getInstance().GetPlayerInfoById(UpLvPlayerID);
        // The per-level gains below come from the base table by model ID.
        PlayerInfoBase pib = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(pi.PlayerModelID);

        GameObject Top = CenterInfoBox.transform.FindChild("Top/Player_Property").gameObject;
        Transform Label_ValueAdd_Lv = Top.transform.FindChild("GO_Property_0/Label_ValueAdd");
        Transform Label_ValueAdd_Lv_OldValue = Top.transform.FindChild("GO_Property_0/Label_Value");
        // The level row is always animated, using ResultAddPlayerLv (1 for a single upgrade, more
        // for one-key).
        ShowTweenEffect(Label_ValueAdd_Lv_OldValue, Label_ValueAdd_Lv, ResultAddPlayerLv);

        // Each attribute row is animated only when its per-level gain is positive; the others stay
        // hidden.
        if (pib.dunk_lvup > 0)
        {
            Transform Label_ValueAdd_Dunk = Top.transform.FindChild("GO_Property_1/Label_ValueAdd");
            Transform Label_ValueAdd_Dunk_OldValue = Top.transform.FindChild("GO_Property_1/Label_Value");
            ShowTweenEffect(Label_ValueAdd_Dunk_OldValue, Label_ValueAdd_Dunk, pib.dunk_lvup);
        }

        if (pib.shot_lvup > 0)
        {
            Transform Label_ValueAdd_Shot = Top.transform.FindChild("GO_Property_2/Label_ValueAdd");
            Transform Label_ValueAdd_Shot_OldValue = Top.transform.FindChild("GO_Property_2/Label_Value");
            ShowTweenEffect(Label_ValueAdd_Shot_OldValue, Label_ValueAdd_Shot, pib.shot_lvup);
        }

        if (pib.tpshot_lvup > 0)
        {
            Transform Label_ValueAdd_TPShot = Top.transform.FindChild("GO_Property_3/Label_ValueAdd");
            Transform Label_ValueAdd_TPShot_OldValue = Top.transform.FindChild("GO_Property_3/Label_Value");
            ShowTweenEffect(Label_ValueAdd_TPShot_OldValue, Label_ValueAdd_TPShot, pib.tpshot_lvup);
        }

        if (pib.control_lvup > 0)
        {
            Transform Label_ValueAdd_Control = Top.transform.FindChild("GO_Property_4/Label_ValueAdd");
            Transform Label_ValueAdd_Control_OldValue = Top.transform.FindChild("GO_Property_4/Label_Value");
            ShowTweenEffect(Label_ValueAdd_Control_OldValue, Label_ValueAdd_Control, pib.control_lvup);
        }

        Transform Label_ValueAdd_Stren = Top.transform.FindChild("GO_Property_5/Label_ValueAdd");
        Transform Label_ValueAdd_Stren_OldValue = Top.transform.FindChild("GO_Property_5/Label_Value");
        // The strength gain is the difference between the current level and one level below.
        // Example: 120 at the new level and 115 at the previous gives +5. This row is always
        // shown, even for +0.
        int stren = RoleManager.getInstance().GetPlayerStrength(UpLvPlayerID, pi.PlayerLv, pi.PlayerStar) - RoleManager.getInstance().GetPlayerStrength(UpLvPlayerID, pi.PlayerLv - 1, pi.PlayerStar);
        ShowTweenEffect(Label_ValueAdd_Stren_OldValue, Label_ValueAdd_Stren, stren);//体力

        if (pib.disturb_lvup > 0)
        {
            Transform Label_ValueAdd_Disturb = Top.transform.FindChild("GO_Property_6/Label_ValueAdd");
            Transform Label_ValueAdd_Disturb_OldValue = Top.transform.FindChild("GO_Property_6/Label_Value");
            ShowTweenEffect(Label_ValueAdd_Disturb_OldValue, Label_ValueAdd_Disturb, pib.disturb_lvup);
        }

        if (pib.steal_lvup > 0)
        {
            Transform Label_ValueAdd_Steal = Top.transform.FindChild("GO_Property_7/Label_ValueAdd");
            Transform Label_ValueAdd_Steal_OldValue = Top.transform.FindChild("GO_Property_7/Label_Value");
            ShowTweenEffect(Label_ValueAdd_Steal_OldValue, Label_ValueAdd_Steal, pib.steal_lvup);
        }

        if (pib.block_lvup > 0)
        {
            Transform Label_ValueAdd_Hat = Top.transform.FindChild("GO_Property_8/Label_ValueAdd");
            Transform Label_ValueAdd_Hat_OldValue = Top.transform.FindChild("GO_Property_8/Label_Value");
            ShowTweenEffect(Label_ValueAdd_Hat_OldValue, Label_ValueAdd_Hat, pib.block_lvup);
        }

        if (pib.rebound_lvup > 0)
        {
            Transform Label_ValueAdd_Ball = Top.transform.FindChild("GO_Property_9/Label_ValueAdd");
            Transform Label_ValueAdd_Ball_OldValue = Top.transform.FindChild("GO_Property_9/Label_Value");
            ShowTweenEffect(Label_ValueAdd_Ball_OldValue, Label_ValueAdd_Ball, pib.rebound_lvup);
        }
    }

    /// <summary>
    /// 设置动画
    /// </summary>
    /// <param name="valueLabel"></param>
    /// <param name="addValueLabel"></param>
    /// <param name="addValue"></param>
    void ShowTweenEffect(Transform valueLabel, Transform addValueLabel, float addValue)
    {
        // The text is "+" plus the float, so 3 shows "+3" and 1.5 shows "+1.5".
        addValueLabel.gameObject.SetActive(true);
        addValueLabel.GetComponent<UILabel>().text = "+" + addValue;

        // Tween components are reused if a previous run added them, so repeated level-ups do not
        // pile up components.
        TweenAlpha valueAddAlpha = addValueLabel.GetComponent<TweenAlpha>();
        if (valueAddAlpha == null)
        {
            valueAddAlpha = addValueLabel.gameObject.AddComponent<TweenAlpha>();
        }
        // Resetting before changing from/to restarts the tween from the new start values.
        valueAddAlpha.ResetToBeginning();
        valueAddAlpha.from = 0;
        valueAddAlpha.to = 1;
        valueAddAlpha.delay = 0;
        valueAddAlpha.duration = 0.2f;
        valueAddAlpha.PlayForward();

        TweenPosition valueAddPosition = addValueLabel.GetComponent<TweenPosition>();
        if (valueAddPosition == null)
        {
            valueAddPosition = addValueLabel.gameObject.AddComponent<TweenPosition>();
        }
        valueAddPosition.ResetToBeginning();
        // Fade-in phase: the label rises from y -15.5 to y 2 at x 73 over 0.2 s while going from
        // transparent to opaque.
        valueAddPosition.from = new Vector3(73, -15.5f, 0);
        valueAddPosition.to = new Vector3(73, 2, 0);
        valueAddPosition.delay = 0;
        valueAddPosition.duration = 0.2f;
        valueAddPosition.PlayForward();

        // The fade-out phase runs in a coroutine so this method returns at once for the next row.
        StartCoroutine(AfterFadeInAimation(valueLabel, addValueLabel, addValue));
    }

    /// <summary>
    /// 增加效果播放完成后
    /// </summary>
    /// <returns></returns>
    IEnumerator AfterFadeInAimation(Transform valueLabel, Transform addValueLabel, float addValue)
    {
        // Waits 0.5 s from the fade-in start, so the gain stays fully visible for about 0.3 s.
        yield return new WaitForSeconds(0.5f);
        TweenAlpha valueAddAlpha = addValueLabel.GetComponent<TweenAlpha>();
        if (valueAddAlpha == null)
        {
            valueAddAlpha = addValueLabel.gameObject.AddComponent<TweenAlpha>();
        }
        valueAddAlpha.ResetToBeginning();
        // Fade-out phase: the same components now run from opaque to transparent and from y 2 to y
        // 27.
        valueAddAlpha.from = 1;
        valueAddAlpha.to = 0;
        valueAddAlpha.delay = 0;
        valueAddAlpha.duration = 0.2f;
        valueAddAlpha.PlayForward();

        TweenPosition valueAddPosition = addValueLabel.GetComponent<TweenPosition>();
        if (valueAddPosition == null)
        {
            valueAddPosition = addValueLabel.gameObject.AddComponent<TweenPosition>();
        }
        valueAddPosition.ResetToBeginning();
        valueAddPosition.from = new Vector3(73, 2, 0);
        valueAddPosition.to = new Vector3(73, 27, 0);
        valueAddPosition.delay = 0;
        valueAddPosition.duration = 0.2f;
        valueAddPosition.PlayForward();

        // The true argument makes the registration one-shot; AfterFadeOutAnimation runs when this
        // row's rise finishes, once for each animated row.
        EventDelegate.Add(valueAddPosition.onFinished, AfterFadeOutAnimation, true);
    }

    /// <summary>
    /// 展示进度条加速提升动画过程
    /// </summary>
    private void ShowExpBarSpeedUpAnimation()
    {
        // Without a positive duration and remaining time there is nothing to animate, so a
        // level-up claimed after the timer ran out skips this.
        if (updatetime > 0 && RemainTime > 0)
        {
            // The bar fraction is computed before the decrement, so each frame shows the previous
            // step's value.
            float value = 1 - remainTimeWhenAccelatate * 1f / updatetime;
            if (value < 1)
            {
                // Each frame removes 10% of the full duration. Example: updatetime 3600 and 1800 s
                // left go 1800, 1440, 1080, 720, 360, 0, and the frame after reaching 0 gives
                // value 1.
                remainTimeWhenAccelatate -= (int)(0.1f * updatetime);
                if (remainTimeWhenAccelatate < 0)
                {
                    remainTimeWhenAccelatate = 0;
                }
            }
            PosID pos = PlayerUpgradeManager.GetInstance().GetChoosePlayer();
            // Once full, the star is parked at the bar's end and the slot is marked finished with
            // zero time. This branch repeats every frame until AfterFadeOutAnimation re-enables
            // the countdown.
            if (value >= 1)
            {
                remainTimeWhenAccelatate = 0;//将剩余的时间赋初值
                if (yellowStarTrans != null)
                {
                    yellowStarTrans.localPosition = new Vector3(550, 0, 0);
                }
                bottomExpProgress.value = 1;
                // The chosen slot's box is re-read from the manager each time; its position must
                // be at least 1 for the index.
                playerBoxs[PlayerUpgradeManager.GetInstance().GetChoosePlayer().pos - 1].GetComponent<PlayerTrainingBox>().SetLeftTime(0);
                PlayerTrainingInfo pi = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(pos.pos);
                // Status 3 with TrainingTime 0 records the slot as finished and reset in the
                // manager.
                pi.TrainingStatus = 3;//把升级完成的球员状态改变
                pi.TrainingTime = 0;
                PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo(pos.pos, pi);
            }
            else
            {
                bottomExpProgress.value = value;
                // The slot box counts down together with the bar, using the shrinking accelerated
                // remaining time.
                playerBoxs[PlayerUpgradeManager.GetInstance().GetChoosePlayer().pos - 1].GetComponent<PlayerTrainingBox>().SetLeftTime((uint)remainTimeWhenAccelatate);

                // The star is shown while filling, since it may have been hidden when the slot
                // stopped counting.
                if (yellowStarTrans != null && yellowStarTrans.gameObject.activeSelf == false)
                {
                    yellowStarTrans.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 获取特效事例
    /// </summary>
    /// <param name="trans"></param>
    void GetEffectInstance(Transform trans)
    {
        // Called once by PlayEffect after the star effect is created; the stored instance is what
        // the show/hide checks elsewhere test.
        yellowStarTrans = trans;
        // As the bar's thumb, the star follows the bar value without being moved by code.
        CenterInfoBox.transform.FindChild("Bottom/Exp").GetComponent<UIProgressBar>().thumb = yellowStarTrans;
        // Sets the particle's render queue through LzParticleRenderQueue.
        trans.GetComponent<LzParticleRenderQueue>().renderQueue = 3015;
    }

    /// <summary>
    /// 结束所有球员的升级效果
    /// </summary>
    private void EndUpAllLevelUpEffect()
    {
        // Resets all ten property rows 0..9. Rows that never received tweens from ShowTweenEffect
        // are only hidden.
        if (isPlayingValueUpEffect)
        {
            // Runs only while a value-up effect is playing, so switching slots at other times
            // costs nothing.
            GameObject Top = CenterInfoBox.transform.FindChild("Top/Player_Property").gameObject;
            // Covers all ten rows, because rows with a zero gain never received tweens and only
            // need hiding.
            for (int i = 0; i < 10; i++)
            {
                Transform Label_ValueAdd_Lv = Top.transform.FindChild("GO_Property_" + i + "/Label_ValueAdd");
                TweenAlpha rowAlpha = Label_ValueAdd_Lv.GetComponent<TweenAlpha>();
                if (rowAlpha != null) rowAlpha.ResetToBeginning();
                TweenPosition rowPosition = Label_ValueAdd_Lv.GetComponent<TweenPosition>();
                if (rowPosition != null) rowPosition.ResetToBeginning();
                Label_ValueAdd_Lv.gameObject.SetActive(false);
            }
            // Called directly so the accelerate button, the star and the timing mode are restored
            // at once instead of waiting for the tweens.
            AfterFadeOutAnimation();
        }
    }

    /// <summary>
    /// 动画播完后
    /// </summary>
    private void AfterFadeOutAnimation()
    {
        //碎屏逻辑bug 此处添加冗余处理
        UIButton button = Btn_Accelerate.GetComponent<UIButton>();
        // Re-enables the accelerate button that UpgradeBtnPro grays out and disables when it sends
        // a fast upgrade.
        button.enabled = true;
        button.GetComponent<BoxCollider>().enabled = true;
        Btn_Accelerate.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        Btn_Accelerate.transform.FindChild("Pro_Pay").gameObject.SetActive(true);
        // Clearing the flag here makes later EndUpAllLevelUpEffect calls do nothing until a new
        // effect starts.
        isPlayingValueUpEffect = false;
        // The star is hidden until the countdown or a new speed-up shows it again.
        if (yellowStarTrans != null && yellowStarTrans.gameObject.activeSelf == true)
        {
            yellowStarTrans.gameObject.SetActive(false);
        }
        // Requests a full refresh on the next Update and returns to per-second counting, which
        // also stops the per-frame speed-up animation.
        bReRefsh = true;
        bCalculateRuntime = true;
    }
    #endregion

    #region 钻石直接升级
    /// <summary>
    /// Packet layout: bytes 0-3 error code, 4-11 player ID, byte 12 slot position, 13-14 new level.
    /// </summary>
    private void OnGetLVUPDiamond(byte[] buffer)
    {
        m_GC_LVUP_Diamond = new GC_LVUP_Diamond();
        int ibegin = 0;
        // On error only ErrorNo is filled and Update shows it.
        m_GC_LVUP_Diamond.ErrorNo = BitConverter.ToUInt32(buffer, ibegin);
        ibegin += 4;
        if (m_GC_LVUP_Diamond.ErrorNo != 0)
        {
            bm_GC_LVUP_DiamondError = true;
            return;
        }
        m_GC_LVUP_Diamond.PlayerID = BitConverter.ToUInt64(buffer, ibegin);
        ibegin += 8;
        // The slot position is a single byte, so the level starts one byte later at offset 13.
        m_GC_LVUP_Diamond.pos = buffer[ibegin];
        ibegin += 1;
        m_GC_LVUP_Diamond.PlayeLV = BitConverter.ToInt16(buffer, ibegin);

        TeamPlayerInfo temp = new TeamPlayerInfo();
        temp = RoleManager.getInstance().GetTeamPlayerByID(m_GC_LVUP_Diamond.PlayerID);
        // Team data is updated even when the slot check below fails.
        temp.player.PlayerLv = (byte)m_GC_LVUP_Diamond.PlayeLV;
        RoleManager.getInstance().UpdateTeamPlayer(temp);

        PlayerInfo pi = RoleManager.getInstance().GetPlayerRealDataByID(temp.player.PlayerID);
        temp.player = pi;
        RoleManager.getInstance().UpdateTeamPlayer(temp);
        
        // Looks the slot up by the reported position and acts only if that slot still holds the
        // upgraded player.
        PlayerTrainingInfo trainPlayer = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(m_GC_LVUP_Diamond.pos);
        if (trainPlayer.TrainingPlayerID == m_GC_LVUP_Diamond.PlayerID)
        {
            // Clearing the time frees the slot, and brefshLv starts the level-up effects in
            // Update.
            trainPlayer.TrainingTime = 0;
            PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo(m_GC_LVUP_Diamond.pos, trainPlayer);
            UpLvPlayerID = temp.player.PlayerID;
            brefshLv = true;
        }
    }
    #endregion

    #region 球员训练
    private void OnGetPlayerTraning(byte[] buffer)
    {
        // Packet layout: bytes 0-3 error code, byte 4 slot position, 5-12 player ID, 13-16
        // training time.
        int ibegin = 0;
        m_GC_PlayerTrain = new GC_Player_Training();
        // On error Update closes the block layer and shows error 95 as a prompt box and any other
        // code as a note.
        m_GC_PlayerTrain.ErrorNo = BitConverter.ToUInt32(buffer, ibegin);
        ibegin += 4;
        if (m_GC_PlayerTrain.ErrorNo != 0)
        {
            bm_GC_PlayerTrain = true;
            return;
        }
        m_GC_PlayerTrain.pos = buffer[ibegin];
        ibegin += 1;
        m_GC_PlayerTrain.TrainingPlayerID = BitConverter.ToUInt64(buffer, ibegin);
        ibegin += 8;
        m_GC_PlayerTrain.TrainingTime = BitConverter.ToUInt32(buffer, ibegin);
        
        // The reply is applied only if the slot still holds the same player.
        PlayerTrainingInfo playerTranInfo = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(m_GC_PlayerTrain.pos);
        if (playerTranInfo.TrainingPlayerID == m_GC_PlayerTrain.TrainingPlayerID)
        {
            // The stored time is what ComputeTrainingTime later turns into remaining seconds.
            playerTranInfo.TrainingTime = m_GC_PlayerTrain.TrainingTime;
            PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo(m_GC_PlayerTrain.pos, playerTranInfo);
            // Once training has started, the player is no longer an unstarted placement, so Hide
            // will not empty its slot.
            PlayerUpgradeManager.GetInstance().SelectPlayerNotTrainIdList.Remove(playerTranInfo.TrainingPlayerID);
            // A full refresh rebuilds slots and the centre panel, which moves the buttons to the
            // countdown state.
            bReRefsh = true;
        }
    }
    #endregion

    /// <summary>
    /// 每帧时间操作
    /// </summary>
    void Update()
    {
        // Set by the manager when the all-slot reply from Show arrives; it is cleared here so the
        // work runs once per reply.
        if (PlayerUpgradeManager.GetInstance().bGetAllPlayerTraning == true)
        {
            PlayerUpgradeManager.GetInstance().bGetAllPlayerTraning = false;
            // Closes the block layer that Show opened.
            _dataManager.CloseBlocklayer();
            // SetPlayerUpUIInfo fills the slot arrays and a default selection first;
            // PreSelectPlayerToTrain then overrides the selection with the preselected player.
            SetPlayerUpUIInfo();
            PreSelectPlayerToTrain();
            // The entrance animation is added only after the first data arrives, so it plays over
            // filled content.
            if (!bAddTweenAnimation)
            {
                AddTweenAnimation();
            }
        }

        //改变球员金钱币
        if (RoleManager.getInstance().isRefreshPlayerInfo == true)
        {
            // The flag belongs to RoleManager and is cleared here after the three currency labels
            // are redrawn.
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            UpdateMoneyInfo();
        }
        // bReRefsh is set by the training reply and by AfterFadeOutAnimation; both also need the
        // block layer closed.
        if(bReRefsh == true)
        {
            bReRefsh = false;
            _dataManager.CloseBlocklayer();
            // 刷新
            SetPlayerUpUIInfo();
        }
        // Runs after either level-up reply.
        if (brefshLv == true) //更新teamPlayer 等级接口
        {
            brefshLv = false;
            // Seeds the fast-fill animation from the selected slot's current remaining time.
            remainTimeWhenAccelatate = RemainTime; //记录最开始的剩余的时间
            // Setting this false stops the per-second countdown and starts the per-frame fast fill
            // below.
            bCalculateRuntime = false;
            _dataManager.CloseBlocklayer();
            UpdateMoneyInfo(); //更新金钱币
            // Sound loading runs as a coroutine so the visual effects start in the same frame.
            StartCoroutine(LodadAndPlaySoundEffect());
            ShowPlayerUpLightEffect();
            ShowValueUpEffect();
        }
        // Error codes are narrowed to short for the note lookup.
        if (bm_GC_PlayerLVUPError == true)
        {
            bm_GC_PlayerLVUPError = false;
            _dataManager.CloseBlocklayer();
            UnityHelp.ShowNoteUIByErrorID(this, (short)m_GC_PlayerLVUP.ErrorNo);
        }
        if (bm_GC_LVUP_DiamondError == true)
        {
            bm_GC_LVUP_DiamondError = false;
            _dataManager.CloseBlocklayer();
            UnityHelp.ShowNoteUIByErrorID(this, (short)m_GC_LVUP_Diamond.ErrorNo);
        }
        if (bm_GC_PlayerTrain == true)
        {
            bm_GC_PlayerTrain = false; 
            _dataManager.CloseBlocklayer();
            // Code 95 gets a confirm box tagged 95; PromptBoxResponse opens ChapterUI when that
            // box is confirmed.
            if (m_GC_PlayerTrain.ErrorNo == 95)
            {
                UnityHelp.ShowPromptBoxByErrorID(this, 95, 95, null, null, PROMPTBOXTYPE.ONLY_DETERMINE, -1, -1, UnityHelp.GetTipsStringById(1024));
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)m_GC_PlayerTrain.ErrorNo);
            }
        }
        //加速完成
        if (windowsBg && windowsBg.activeSelf && !bCalculateRuntime)
        {
            // Runs every frame while counting is paused, which animates the bar after a level-up.
            ShowExpBarSpeedUpAnimation();
        }
    }

    /// <summary>
    /// 每秒执行
    /// </summary>
    void UpdatePerSeconds()
    {
        // Both the countdown and the quick-time price refresh stop while a level-up animates or
        // the window is hidden.
        if (bCalculateRuntime && windowsBg && windowsBg.activeSelf)
        {
            UpdateSetRuntimeList();
            SetQuickTime();
        }
    }

    /// <summary>
    /// 判断是否有需要升级的球员 设置球员信息
    /// </summary>
    private void PreSelectPlayerToTrain()
    {
        // A zero ID skips preselection and keeps the selection from SetPlayerUpUIInfo.
        if (preSelectPlayerId != 0)
        {
            int flagIndex = 0;
            // First pass: if the player already sits in a slot, that slot is selected instead of
            // placing the player again.
            for (int i = 1; i <= playerNum; i++)
            {
                PlayerTrainingInfo playTranInfo = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)i);
                if (preSelectPlayerId == playTranInfo.TrainingPlayerID)
                {
                    PosID p = new PosID();
                    PlayerTrainingInfo info = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)i);
                    p.id = info.TrainingPlayerID;
                    p.pos = info.pos;
                    PosID pos = PlayerUpgradeManager.GetInstance().GetChoosePlayer();
                    // The old box is unhighlighted only when it is a different slot; the chosen
                    // position must be at least 1 here.
                    if (pos.pos != i)
                    {
                        playerBoxs[pos.pos - 1].GetComponent<PlayerTrainingBox>().IsSelected = false;
                    }
                    // Selection state is changed in the manager, the box and CurrentSelectID
                    // together so they stay consistent.
                    PlayerUpgradeManager.GetInstance().SetChoosePlayer(p);
                    playerBoxs[i - 1].GetComponent<PlayerTrainingBox>().IsSelected = true;
                    ShowCenterPlayerBoxInfo(i);
                    CurrentSelectID = info.TrainingPlayerID;
                    return;
                }
            }
            //如果依然不存在说明id比较有问题 选择一个空卡位添加id
            for (int i = 1; i <= playerNum; i++)
            {
                // Second pass: the first slot with PosStatus 1 and no player receives the
                // preselected player.
                PlayerTrainingInfo playerCur = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)i);
                if (playerCur.PosStatus == 1 && playerCur.TrainingPlayerID == 0)
                {
                    flagIndex = i;
                    break;
                }
            }
            //添加
            if (flagIndex != 0)
            {
                // If no such slot exists, flagIndex stays 0 and the preselected player is not
                // placed.
                PosID p = new PosID();
                p.id = preSelectPlayerId;
                p.pos = (byte)flagIndex;
                PlayerUpgradeManager.GetInstance().SetChoosePlayer(p);
                playerBoxs[flagIndex - 1].GetComponent<PlayerTrainingBox>().IsSelected = true;
                // Writes an unstarted training record for the slot and shows the player in the
                // centre panel.
                SetPlayerInfoAfterChoosePlayer(preSelectPlayerId);
            }
        }
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public void SetPlayerUpUIInfo()
    {
        //设置自己的五个框球员信息
        for (int i = 1; i <= playerNum; i++)
        {
            // Positions run from 1 to 5, and each call fills the arrays at pos-1.
            ShowPlayerBoxInfoList(PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)i));
        }

        UpdateMoneyInfo();

        // 0 means nothing should be selected.
        int index = GetDefaultSelectPos();
        //如果ID为0  就不显示选择上一次的球员 如果都为0则显示默认框
        if (index == 0)
        {
            // No selection: the panel shows the add-player prompt instead of stats.
            ShowCenterDefaultBox();
        }
        else
        {
            // The chosen PosID is rebuilt from the slot's current record, so its ID matches what
            // the slot holds now.
            PosID posID = new PosID();
            PlayerTrainingInfo playerTranInfo = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)index);
            posID.id = playerTranInfo.TrainingPlayerID;
            posID.pos = playerTranInfo.pos;
            PlayerUpgradeManager.GetInstance().SetChoosePlayer(posID);
            playerBoxs[index - 1].GetComponent<PlayerTrainingBox>().IsSelected = true;
            ShowCenterPlayerBoxInfo(index);
            CurrentSelectID = playerTranInfo.TrainingPlayerID;
        }
    }

    /// <summary>
    /// 设置底下训练信息列表
    /// </summary>
    private void ShowPlayerBoxInfoList(PlayerTrainingInfo playerTrainInfo)
    {
        // Converts the 1-based slot position into the array index shared by playerBoxs and the
        // cached arrays.
        int index = playerTrainInfo.pos - 1;
        PlayerInfo pi = RoleManager.getInstance().GetPlayerInfoById(playerTrainInfo.TrainingPlayerID);
        PlayerInfoBase pib = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(pi.PlayerModelID);

        // The slot box draws itself from the training record.
        playerBoxs[index].GetComponent<PlayerTrainingBox>().SetUIByTrainingInfo(playerTrainInfo);
        playerinfoList[index] = pi;
        playerinfoBaseList[index] = pib;
        playerTrainInfoList[index] = playerTrainInfo;
        //实时计算球员训练时间 
        runtimeList[index] = PlayerUpgradeManager.GetInstance().ComputeTrainingTime(pib.quality, pi.PlayerLv, playerTrainInfo.TrainingTime);
    }

    /// <summary>
    /// 返回默认被选球员位置
    /// </summary>
    /// <returns></returns>
    private int GetDefaultSelectPos()
    {
        // The first rule that matches decides the result; 0 means no slot qualifies.
        int curIndex = 0;
        //如果有预选值
        if (PlayerUpgradeManager.GetInstance().GetChoosePlayer().id != 0)
        {
            // A chosen player with a non-zero ID wins regardless of training state; Hide's reset
            // to ID 0 switches this rule off.
            curIndex = PlayerUpgradeManager.GetInstance().GetChoosePlayer().pos;//转换为索引
            return curIndex;
        }
        //couLdn't find Current One Key LvUp But Has Player Training
        for (int i = 0; i < 5; i++)
        {
            // Otherwise the first slot with any training time wins. Example: times [0, 0, 120, 0,
            // 50] return 3. This needs playerTrainInfoList already filled by SetPlayerUpUIInfo.
            if (playerTrainInfoList[i].TrainingTime != 0)
            {
                curIndex = i + 1;
                return curIndex;
            }
        }
        return curIndex;
    }

    /// <summary>
    /// 更新 设置时间信息
    /// </summary>
    private void UpdateSetRuntimeList()
    {
        // Runs once a second: slots still counting down are recomputed and redrawn; the others are
        // checked for having finished.
        for (int i = 0; i < runtimeList.Length; i++)
        {
            // Both the cached remaining time and the stored training time must be positive; once a
            // slot reaches 0 it moves to the else branch for good.
            if (runtimeList[i] > 0 && playerTrainInfoList[i].TrainingTime > 0)
            {
                // Recomputed from the stored training time each tick rather than decremented, so a
                // missed tick does not cause drift.
                runtimeList[i] = PlayerUpgradeManager.GetInstance().ComputeTrainingTime(playerinfoBaseList[i].quality, playerinfoList[i].PlayerLv, playerTrainInfoList[i].TrainingTime);

                playerBoxs[i].GetComponent<PlayerTrainingBox>().SetLeftTime((uint)runtimeList[i]);

                PosID pos = PlayerUpgradeManager.GetInstance().GetChoosePlayer();

                // The centre panel objects are looked up each tick for every counting slot.
                GameObject GO_TrainingTime = CenterInfoBox.transform.FindChild("Bottom/GO_TrainingTime").gameObject;
                GameObject Bottom = CenterInfoBox.transform.FindChild("Bottom/Exp").gameObject;
                // The centre panel is updated only for the selected slot.
                if (pos.pos > 0 && (pos.pos - 1) == i)
                {
                    GO_TrainingTime.transform.FindChild("Sp_TimeBg/Label_Time").GetComponent<UILabel>().text = PublicFunction.GetInstance().FormatTimeString((uint)runtimeList[pos.pos - 1]);
                    if (yellowStarTrans != null && yellowStarTrans.gameObject.activeSelf == false)
                    {
                        yellowStarTrans.gameObject.SetActive(true);

                    }
                    //开始计算进度条
                    if (pos.pos > 0 && (pos.pos - 1) == i)
                    {
                        // The full duration for the progress fraction is fetched per tick from the
                        // player's quality and level.
                        uint sumtime = 0; uint cost = 0;

                        StandardDataScript.GetInstance().getUpgradeInfo((byte)playerinfoBaseList[i].quality, playerinfoList[i].PlayerLv, ref sumtime, ref cost);//球员升级信息
                        if (runtimeList[i] > 0)
                        {
                            // Example: sumtime 600 and 150 s left give 1 - 150/600 = 0.75.
                            float value = 1 - runtimeList[i] * 1f / sumtime;
                            Bottom.GetComponent<UIProgressBar>().value = value;
                        }

                    }
                    // Recomputes how many cards would cover the selected slot's remaining time.
                    CalAcceleCardReplaceTime(runtimeList[pos.pos - 1]);
                }
                PlayerTrainingInfo p = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)(i + 1));
                // Every counting slot is marked status 2 on each tick before the finish check.
                p.TrainingStatus = 2;//同时触发升级进度条动画
                PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo((byte)(i + 1), p);
                // One second or less counts as finished: status 3 and a full bar; the buttons
                // switch only if the finishing slot holds the selected player.
                if (runtimeList[i] <= 1)
                {
                    buttonType = 3;//按钮状态改变
                    p = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)(i + 1));
                    p.TrainingStatus = 3;
                    PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo((byte)(i + 1), p);
                    Bottom.GetComponent<UIProgressBar>().value = 1;
                    if (p.TrainingPlayerID == CurrentSelectID)
                    {
                        InitButton(buttonType);
                    }
                }
                // Redraws the box from the record just written, so the box matches status 2 or 3.
                playerBoxs[i].GetComponent<PlayerTrainingBox>().SetUIByTrainingInfo(p);
            }
            else
            {
                // A selected slot that is not counting hides the star so it does not sit on an
                // idle bar.
                PosID pos = PlayerUpgradeManager.GetInstance().GetChoosePlayer();
                if (pos.pos > 0 && (pos.pos - 1) == i)
                {
                    if (yellowStarTrans != null && yellowStarTrans.gameObject.activeSelf == true)
                    {
                        yellowStarTrans.gameObject.SetActive(false);
                    }
                }

                PlayerTrainingInfo info = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)(i + 1));

                // A slot with a player and non-zero stored time but no remaining seconds is marked
                // finished.
                if (info.TrainingPlayerID != 0 && info.TrainingTime != 0)
                {
                    info.TrainingStatus = 3;
                    PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo((byte)(i + 1), info);
                    playerBoxs[i].GetComponent<PlayerTrainingBox>().SetUIByTrainingInfo(info);
                }
            }
        }
    }
    #region 按钮事件处理
    private void ResponseUniversalButton(int index)
    {
        // Shared handler for the five slot buttons; index is the 1-based slot position.
        PlayerTrainingInfo playTranInfo = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos((byte)index);
        //如果选中的是空下面不响应
        if (playTranInfo.PosStatus == 0 || (PlayerUpgradeManager.GetInstance().GetChoosePlayer().pos == index && playerBoxs[index - 1].GetComponent<PlayerTrainingBox>().GetBoxStatus() != 5))
        {
            // Ignores slots with PosStatus 0, and clicks on the slot already chosen unless its box
            // reports status 5.
            return;
        }
        // Any running value-up effect is cleared before the panel changes to another player.
        EndUpAllLevelUpEffect();
        PosID posID = new PosID();
        posID.id = playTranInfo.TrainingPlayerID;
        posID.pos = playTranInfo.pos;
        // A slot switch also leaves the speed-up mode and restarts the per-second countdown.
        bCalculateRuntime = true;
        // Position 0 means no box is highlighted, so nothing is unhighlighted.
        if (PlayerUpgradeManager.GetInstance().GetChoosePlayer().pos != 0)
        {
            playerBoxs[PlayerUpgradeManager.GetInstance().GetChoosePlayer().pos - 1].GetComponent<PlayerTrainingBox>().IsSelected = false;
        }
        // The new choice is stored before branching, so the chooser opened below sees this slot.
        PlayerUpgradeManager.GetInstance().SetChoosePlayer(posID);
        playerBoxs[index - 1].GetComponent<PlayerTrainingBox>().IsSelected = true;
        //如果是默认框
        if (playTranInfo.TrainingPlayerID == 0)
        {
            // An empty slot opens the chooser with -1 and hides this view's roots.
            GuideDataManager.GetInstance().ClickTriggerNextGuide();
            playerUpGradeChooseui.Show(-1);
            HidePlayerUpUI();
        }
        else
        {
            // An occupied slot just refreshes the centre panel for its player.
            ShowCenterPlayerBoxInfo(playTranInfo.pos);
            CurrentSelectID = playTranInfo.TrainingPlayerID;
        }
    }
    #endregion
    #region 提示框反馈
    /// <summary>
    /// 提示框返回操作
    /// </summary>
    /// <param name="msgTag"></param>
    /// <param name="resultTag"></param>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        // msgTag is the ID passed to ShowPromptBoxByErrorID when the box was opened, and each case
        // acts only on confirmation.
        PlayerInfo playerInfor;
        switch (msgTag)
        {
            // Raised when the player's level has reached the club level, by the start button and
            // by the training reply's error.
            case 95:
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    _dataManager.OpenFunctionUI(GameSceneUI.ChapterUI.ToString());
                }
                break;
            // Raised by UpgradeBtnPro when diamonds are short for a fast upgrade.
            case 11:
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    _dataManager.OpenFunctionUI(GameSceneUI.Recharge_UI.ToString(), 1);
                }
                break;
            // Raised when gold is short for starting training.
            case 12:
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    _dataManager.OpenFunctionUI(GameSceneUI.BuyGoldCoinUI.ToString());
                }
                break;
            case 131://球员已达当前星级最高等级
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    playerInfor = RoleManager.getInstance().GetPlayerInfoById(CurrentSelectID);
                    // The strengthening view requires club level 7; below that a note is shown
                    // instead.
                    if (RoleManager.getInstance().GetGroupLv() < 7)
                    {
                        UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(107));
                        return;
                    }
                    // Star 7 or more, or no evolve headroom left in the base table, blocks
                    // strengthening with note 79.
                    if (playerInfor.PlayerStar >= 7 || StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerInfor.PlayerModelID).evolve_limit - playerInfor.PlayerStar <= 0)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this,79);
                    }
                    else
                    {
                        // The callback receives the opened view and passes it the selected player.
                        CallbackShowEffect callback = new CallbackShowEffect(CallbackShowPlayerStrenthUI);
                        _dataManager.OpenFunctionUI(GameSceneUI.PlayerStrenthUI.ToString(), null, callback);
                    }
                }
                break;
            // Confirmation from the one-key prompt; the second argument is 1 here and 0 in the
            // single LvUp path.
            case 2285://直接升级到玩家可升级最高等级
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                    // The reply arrives through OnGetPlayerLVUp, which closes the block layer in
                    // Update.
                    PlayerUpgradeManager.GetInstance().SendPlayerUpgradePack(CurrentSelectID, 1);
                }
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// 打开强化球员界面
    /// </summary>
    /// <param name="obj"></param>
    void CallbackShowPlayerStrenthUI(Transform obj)
    {
        PlayerInfo pInfo = RoleManager.getInstance().GetPlayerInfoById(CurrentSelectID);
        // Reads the player by CurrentSelectID at callback time, so the selection must not change
        // while the view opens.
        obj.GetComponent<PlayerStrenthUI>().setData(pInfo.PlayerID);
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    /// <param name="btnName"></param>
    public override void ButtonClick(string btnName)
    {
        // btnName is the name of the clicked object, so renaming an object in the prefab breaks
        // its case here.
        switch (btnName)
        {
            case "Btn_Add_money":
                _dataManager.OpenFunctionUI(GameSceneUI.BuyGoldCoinUI.ToString());
                break;
            case "Btn_Add_diamond":
                _dataManager.OpenFunctionUI(GameSceneUI.Recharge_UI.ToString());
                break;
            case "Btn_Add_card":
                UnityHelp.ShowNoteUIByErrorID(this,87);
                break;
            // The Change button and the add-card hint both open the chooser for the chosen slot.
            case "Btn_Change":
            case "font_addCard":
                PosID PosUp = PlayerUpgradeManager.GetInstance().GetChoosePlayer();
                playerUpGradeChooseui.Show(PosUp.pos);
                HidePlayerUpUI();
                // The choice read before opening the chooser is written back afterwards.
                PlayerUpgradeManager.GetInstance().SetChoosePlayer(PosUp);
                break;
            case "Card":
                PosID Pos = PlayerUpgradeManager.GetInstance().GetChoosePlayer();
                _dataManager.OpenFunctionUI(GameSceneUI.PlayerDetailInfoUI.ToString(), RoleManager.getInstance().GetPlayerRealDataByID(Pos.id));
                break;
            // Toggles card use for the chosen player, updates the checkbox and saves the team
            // record.
            case "Sp_CheckBox":
                TeamPlayerInfo PosID1 = RoleManager.getInstance().GetTeamPlayerByID(PlayerUpgradeManager.GetInstance().GetChoosePlayer().id);
                PosID1.isAccelarateCardUse = !PosID1.isAccelarateCardUse;
                CenterInfoBox.transform.FindChild("Bottom/GO_AccelarateCard/Sp_CheckBoxItem").gameObject.SetActive(PosID1.isAccelarateCardUse);
                RoleManager.getInstance().UpdateTeamPlayer(PosID1);
                break;
            // These three buttons share one handler; buttonType, not the clicked name, decides
            // which request goes out.
            case "Btn_LvUp":
            case "Btn_Start":
            case "Btn_Accelerate":
                UpgradeBtnPro();
                break;
            case "Btn_OneKeyStart":
                // One-key upgrading needs the VIP level's is_fast_up set to 1; otherwise a note is
                // shown.
                Vip_lv_info pi = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());
                if (pi.is_fast_up == 1)
                {
                    PlayerInfo birthInfo = RoleManager.getInstance().GetPlayerInfoById(CurrentSelectID);

                    PlayerInfoBase pib_upgrade = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(birthInfo.PlayerModelID);
                    // type records which limit stops the upgrade, so the matching note can be
                    // shown when no level can be gained.
                    short type = 0;//不满足的条件
                    uint tem;//最终填充到哪一级
                    // The target starts at the lower of the club level and the star's level cap.
                    // Example: club 30 and cap 40 give target 30 with type 95; club 45 and cap 40
                    // give 40 with type 131.
                    uint groupLv = RoleManager.getInstance().GetGroupLv();//俱乐部等级
                    uint groupUpgradeLv = StandardDataScript.GetInstance().GetPlayerEvolve_Info(birthInfo.PlayerStar).player_lvlimit_unlock;
                    if (groupLv < groupUpgradeLv)
                    {
                        tem = groupLv;
                        type = 95;
                    }
                    else
                    {
                        tem = groupUpgradeLv;
                        type = 131;
                    }
                    // The loop searches for the first level whose cumulative gold or card cost
                    // exceeds what the player owns.
                    uint moneyLv = 0;
                    uint cardTempLv = 0;
                    uint curAllMoney = 0;
                    uint costMoney = 0;
                    uint curAllCard = 0;
                    uint costCard = 0;
                    // GetUpgradeTotalLvCost is treated as giving running totals per level; a false
                    // return skips that level.
                    for (uint i = birthInfo.PlayerLv; i <= tem; i++)
                    {
                        if (StandardDataScript.GetInstance().GetUpgradeTotalLvCost((byte)pib_upgrade.quality, i, ref curAllCard, ref curAllMoney))
                        {
                            // The totals at the current level are the baseline, so later costs are
                            // measured from here.
                            if (i == birthInfo.PlayerLv)
                            {
                                costMoney = curAllMoney;
                                costCard = curAllCard;
                            }
                            // Example: baseline gold 5000, player gold 3000; level 11 total 7000
                            // does not exceed 8000, level 12 total 9000 does, so moneyLv becomes
                            // 11.
                            if (curAllMoney > RoleManager.getInstance().GetPlayerMoney() + costMoney && moneyLv == 0)
                            {
                                moneyLv = i - 1;

                                // The cost is re-read at the last affordable level and the
                                // baseline subtracted. In the example this gives 7000 - 5000 =
                                // 2000 gold.
                                uint curAllMoneytt = 0; uint curAllCardtt = 0;
                                StandardDataScript.GetInstance().GetUpgradeTotalLvCost((byte)pib_upgrade.quality, moneyLv, ref curAllCardtt, ref curAllMoneytt);
                                costMoney = curAllMoneytt - costMoney;
                                costCard = curAllCardtt - costCard;
                                break;
                            }
                            // Same test for acceleration cards. The gold test runs first, so when
                            // both are short at one level, gold decides.
                            if (curAllCard > RoleManager.getInstance().GetPlayerAddSpeedCard() + costCard && cardTempLv == 0)
                            {
                                cardTempLv = i - 1;

                                uint curAllMoneytt = 0; uint curAllCardtt = 0;
                                StandardDataScript.GetInstance().GetUpgradeTotalLvCost((byte)pib_upgrade.quality, cardTempLv, ref curAllCardtt, ref curAllMoneytt);
                                costMoney = curAllMoneytt - costMoney;
                                costCard = curAllCardtt - costCard;
                                break;
                            }
                            if (moneyLv != 0 || cardTempLv != 0)
                            {
                                break;
                            }
                        }
                    }

                    // True when the loop reached the target without running out of gold or cards.
                    bool noLimitHit = moneyLv == 0 && cardTempLv == 0;
                    // A level of 0 means "not limited", so it is replaced by the target.
                    moneyLv = (moneyLv == 0) ? tem : moneyLv;

                    // When the loop never hit a limit, costMoney and costCard still hold the
                    // baseline. In that case the cost is taken from the cumulative total at the
                    // capped level.
                    if (noLimitHit)
                    {
                        // Cost when nothing ran out: the totals at the target minus the baseline.
                        StandardDataScript.GetInstance().GetUpgradeTotalLvCost((byte)pib_upgrade.quality, moneyLv, ref curAllCard, ref curAllMoney);
                        costMoney = curAllMoney - costMoney;
                    }

                    // Same replacement for the card limit.
                    cardTempLv = (cardTempLv == 0) ? tem : cardTempLv;

                    if (noLimitHit)
                    {
                        StandardDataScript.GetInstance().GetUpgradeTotalLvCost((byte)pib_upgrade.quality, cardTempLv, ref curAllCard, ref curAllMoney);
                        costCard = curAllCard - costCard;
                    }

                    // The final target is the lowest of the three caps, and type names the last
                    // one that lowered it: 12 for gold, 2287 for cards.
                    if (moneyLv < tem)
                    {
                        tem = moneyLv;
                        type = 12;
                    }
                    // Continuing the example: target 30 and moneyLv 11 give target 11 with type
                    // 12; the card cap, replaced by 30, does not lower it.
                    if (cardTempLv < tem)
                    {
                        tem = cardTempLv;
                        type = 2287;
                    }
                    // Only a real gain opens the confirmation; otherwise a note names the limit in
                    // type.
                    if (tem > birthInfo.PlayerLv)
                    {
                        // Stored so ShowValueUpEffect shows the full gain on the level row.
                        ResultAddPlayerLv = tem - birthInfo.PlayerLv;
                        // Arguments are gold cost, card cost, quality-coloured name, current level
                        // and target level. Quality is 1-based, hence the -1 index.
                        UnityHelp.ShowPromptBoxByErrorID(this, 2285, 2285, new string[] { costMoney.ToString(), costCard.ToString(), UnityHelp.QualityColorArray[pib_upgrade.quality - 1] + pib_upgrade.player_name + "[-]", birthInfo.PlayerLv.ToString(), tem.ToString() }, null, PROMPTBOXTYPE.ONLY_CLOSE);//直接升级
                    }
                    else
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, type);
                    }
                }
                else
                {
                    // Shown when the VIP level does not allow one-key upgrading.
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(36) + "," + UnityHelp.GetTipsStringById(14062) + "3");
                }
                break;
            // Each slot button passes its 1-based position.
            case "Btn_Universal_1":
                ResponseUniversalButton(1);
                break;
            case "Btn_Universal_2":
                ResponseUniversalButton(2);
                break;
            case "Btn_Universal_3":
                ResponseUniversalButton(3);
                break;
            case "Btn_Universal_4":
                ResponseUniversalButton(4);
                break;
            case "Btn_Universal_5":
                ResponseUniversalButton(5);
                break;
            case "Btn_PlayerAcces":
                // The strengthening view needs club level 7.
                if (RoleManager.getInstance().GetGroupLv() < 7)
                {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(107));
                    return;
                }
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.OpenFunctionUI(GameSceneUI.PlayerStrenthUI.ToString());
                break;
            case "Btn_Close":
                _dataManager.OpenFunctionUI(GameSceneUI.MainWindowUI.ToString());
                break;
            // The star player view needs club level 25; below that note 2131 is shown.
            case "Btn_StarPlayer":
                if (RoleManager.getInstance().GetGroupLv() < 25)
                {
                    UnityHelp.ShowNoteUIByErrorID(this,2131);
                    return;
                }
                // Records this page on StarPlayerDataManager before opening the star player view.
                StarPlayerDataManager.GetInstance().lastGameSceneUI = GameSceneUI.PlayerUpUI;
                _dataManager.OpenFunctionUI(GameSceneUI.StarPlayerUI.ToString());
                break;
            case "Btn_PlayerRespawn":
                _dataManager.OpenFunctionUI(GameSceneUI.PlayerRespawnUI.ToString());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 升级事件按钮
    /// </summary>
    private void UpgradeBtnPro()
    {
        // The single-level paths always gain one level; the one-key path sets its own value before
        // its prompt.
        ResultAddPlayerLv = 1;
        GuideDataManager.GetInstance().ClickTriggerNextGuide();
        PosID pos = PlayerUpgradeManager.GetInstance().GetChoosePlayer();
        // Counting down: a fast upgrade is paid in diamonds, using the price SetQuickTime last
        // computed.
        if (buttonType == 2)//Cd未完成
        {
            if (pos.pos!=0)
            {
                //钻石加速
                if (diamond > RoleManager.getInstance().GetPlayerDiamond())
                {
                    //钻石不足
                    UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029));
                    return;
                }
                // The block layer stays up until Update handles the reply.
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                // The reply arrives through OnGetLVUPDiamond.
                PlayerUpgradeManager.GetInstance().SendFastUpgradePack(pos.id, pos.pos);

                //碎屏逻辑bug
                UIButton button = Btn_Accelerate.GetComponent<UIButton>();
                // The accelerate button is grayed and made unclickable; AfterFadeOutAnimation
                // restores it after the level-up effect.
                button.enabled = false;
                button.GetComponent<BoxCollider>().enabled = false;
                Btn_Accelerate.GetComponent<UISprite>().color = new Color(130.0f / 255, 130.0f / 255, 130.0f / 255);
                Btn_Accelerate.transform.FindChild("Pro_Pay").gameObject.SetActive(false);
            }
        }
        else if (buttonType == 3)//Cd完成
        {
            // Finished: the level-up is claimed with mode 0; the reply goes to OnGetPlayerLVUp.
            if (pos.pos != 0)
            {
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                PlayerUpgradeManager.GetInstance().SendPlayerUpgradePack(pos.id, 0);
            }
        }
        else if (buttonType == 1)//未训练
        {
            // Not started: three checks run in order and the first that fails opens its prompt.
            if (pos.pos != 0)
            {
                // The player comes from CurrentSelectID, so the selection must be current here.
                PlayerInfo cs = RoleManager.getInstance().GetPlayerInfoById(CurrentSelectID);   //获取当前选择的球员
                // At the star's level cap the 131 prompt offers strengthening instead.
                if (cs.PlayerLv >= StandardDataScript.GetInstance().GetPlayerEvolve_Info(cs.PlayerStar).player_lvlimit_unlock)     //球员等级已达到最大等级(当前星级的)
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, 131, 131, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(1037), UnityHelp.GetTipsStringById(119));
                    return;
                }
                // A player already at the club level cannot train; the 95 prompt offers ChapterUI.
                if (cs.PlayerLv >= RoleManager.getInstance().GetGroupLv())         //选择的球员等级大于当前俱乐部等级
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, 95, 95, null, null, PROMPTBOXTYPE.ONLY_DETERMINE, -1, -1, UnityHelp.GetTipsStringById(1024), UnityHelp.GetTipsStringById(119));
                    return;
                }
                // Gold below UpdateGold opens the 12 prompt, which offers the gold shop.
                if (RoleManager.getInstance().GetPlayerMoney() < UpdateGold)      //如果金币不够消耗
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, 12, 12, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(19001), UnityHelp.GetTipsStringById(119));//金币不足
                    return;
                }
                // Training is requested by slot position and player ID; the reply goes to
                // OnGetPlayerTraning.
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                PlayerUpgradeManager.GetInstance().SendPlayerTrainPack(pos.pos, pos.id);
                // Starts the one-second accelerate cooldown for this slot's 0-based index.
                SetQuickUp(pos.pos - 1);
            }
        }
    }

    /// <summary>
    /// 金钱币消耗改变
    /// </summary>
    private void UpdateMoneyInfo()
    {
        // Amounts of 10,000,000 or more are divided by 10,000 and given a unit suffix from the
        // tips table. Example: 12,345,678 shows as 1234 plus the suffix.
        uint money = RoleManager.getInstance().GetPlayerMoney();
        string str_money;
        if (money >= 10000000)
        {
            str_money = (int)(money / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            str_money = money.ToString();
        }
        uint diamond = RoleManager.getInstance().GetPlayerDiamond();
        string str_dia;
        if (diamond >= 10000000)
            str_dia = (int)(diamond / 10000) + UnityHelp.GetTipsStringById(1018);
        else
            str_dia = diamond.ToString();

        uint accelerateCard = RoleManager.getInstance().GetPlayerAddSpeedCard();
        string str_card;
        if (accelerateCard >= 10000000)
        {
            str_card = (int)(accelerateCard / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            str_card = accelerateCard.ToString();
        }


        // The change animation needs a previous non-zero value that differs, so the first draw
        // after opening is not animated.
        if (lastCoin != 0 && lastCoin != money)
            UnityHelp.PlayValueChangeAnimation(GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = str_money;
        // Stored after drawing so the next call compares against what is on screen.
        lastCoin = money;

        if (lastDiamond != 0 && lastDiamond != diamond)
            UnityHelp.PlayValueChangeAnimation(GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = str_dia;
        lastDiamond = diamond;

        if (lastAccelerateCard != 0 && lastAccelerateCard != accelerateCard)
            UnityHelp.PlayValueChangeAnimation(GO_AccelerateCard.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        GO_AccelerateCard.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = str_card;
        lastAccelerateCard = accelerateCard;
    }
    #region 升级快速完成
    /// <summary>
    /// 设置按钮状态值
    /// </summary>
    /// <param name="posID"></param>
    private void SetQuickUp(int posID)
    {
        // posID is a 0-based slot index here.
        bStartMTime[posID] = true;
        // The cooldown start time is a single shared field, so a later start in another slot
        // resets it for all flagged slots.
        oldQuickTime = Time.time;
        tranIndexID = posID;
        // Repeats every 0.2 s for a smooth countdown label, in addition to the once-per-second
        // call from UpdatePerSeconds.
        InvokeRepeating("SetQuickTime", 0, 0.2f);
    }

    /// <summary>
    /// 设置快速完成值
    /// </summary>
    private void SetQuickTime()
    {
        // For each slot in cooldown, the label shows a countdown and the button stays inactive
        // until one second has passed.
        for (int i = 0; i < bStartMTime.Length; i++)
        {
            if (bStartMTime[i])
            {
                nowQuickTime = Time.time;
                // Whole seconds since the start. At 0.6 s this is 0 and the label reads "1S".
                thisQuickTime = (int)Mathf.Floor((nowQuickTime - oldQuickTime));
                Btn_Accelerate.transform.FindChild("Pro_Pay/Label").GetComponent<UILabel>().text = (1 - thisQuickTime).ToString() + "S";

                // During the cooldown the button is grayed and its UIButton and collider are
                // disabled.
                UIButton button =  Btn_Accelerate.GetComponent<UIButton>();
                button.enabled = false;
                button.GetComponent<BoxCollider>().enabled = false;
                Btn_Accelerate.GetComponent<UISprite>().color = new Color(130.0f / 255, 130.0f / 255, 130.0f / 255);
                Btn_Accelerate.transform.FindChild("Pro_Pay/Sprite").GetComponent<UISprite>().enabled = false;
                quickTimeType = 1;
                //开启CD进度监听 Cd完成
                if (thisQuickTime >= 1)
                {
                    // After one second the diamond price replaces the countdown and the collider
                    // is re-enabled, while the UIButton component itself stays disabled.
                    quickTimeType = 2;
                    diamond = QuickUpNeedDiamond(RemainTime);
                    Btn_Accelerate.transform.FindChild("Pro_Pay/Label").GetComponent<UILabel>().text = diamond.ToString();

                    button.enabled = false;
                    button.GetComponent<BoxCollider>().enabled = true;
                    Btn_Accelerate.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    Btn_Accelerate.transform.FindChild("Pro_Pay/Sprite").GetComponent<UISprite>().enabled = true;
                    bStartMTime[i] = false;
                    // Stops only the 0.2 s repeat; UpdatePerSeconds keeps calling this method.
                    CancelInvoke("SetQuickTime");
                }
            }
            // In price mode, RemainTime follows the selected slot's countdown and the price is
            // recomputed as it drops.
            if (quickTimeType == 2)
            {
                PosID posID = PlayerUpgradeManager.GetInstance().GetChoosePlayer();
                if (i == posID.pos - 1)
                {
                    RemainTime = runtimeList[i];
                }

                diamond = QuickUpNeedDiamond(RemainTime);
                Btn_Accelerate.transform.FindChild("Pro_Pay/Label").GetComponent<UILabel>().text = diamond.ToString();
            }
        }
    }

    /// <summary>
    /// 钻石升级到快升所需钻石数目
    /// </summary>
    /// <param name="remainTime"></param>
    /// <returns></returns>
    private int QuickUpNeedDiamond(int remainTime)
    {
        // Each started 300 s block costs 2 diamonds: (remainTime - 1) / 300 full blocks, times 2.
        // Example: 1000 s gives 999/300 = 3 blocks, so 6 diamonds; 300 s gives 0.
        uint result = (uint)((remainTime - 1) / 300);
        //里面有球员信息
        if (RoleManager.getInstance().GetTeamPlayerByID(PlayerUpgradeManager.GetInstance().GetChoosePlayer().id).isAccelarateCardUse)
        {
            // With card use on, each owned card cancels one block. Example: 3 blocks and 2 cards
            // leave 1 block, so 2 diamonds; 5 cards bring the price to 0.
            uint flag = (uint)((remainTime - 1) / 300);
            uint cardNum = RoleManager.getInstance().GetPlayerAddSpeedCard();
            result = cardNum > flag ? 0 : flag - cardNum;
        }
        return (int)result * 2;
    }

    /// <summary>
    /// 加速卡计算相应时间
    /// </summary>
    /// <param name="remainTime"></param>
    private void CalAcceleCardReplaceTime(int remainTime)
    {
        // Clamping to 0 makes (0 - 1) / 300 truncate to 0 in C# integer division, so no cards are
        // shown.
        if (remainTime <= 0)
        {
            remainTime = 0;
        }
        // Same block count as QuickUpNeedDiamond: one card per 300 s.
        uint result = (uint)((remainTime - 1) / 300);
        uint cardNum = RoleManager.getInstance().GetPlayerAddSpeedCard();
        // Uses the smaller of cards owned and blocks needed. Example: 1000 s left and 5 cards
        // owned use 3 cards.
        cardNum = cardNum > result ? result : cardNum;
        lb_costAccelerateCardNum.text = "x "+ cardNum;
        // The offset time is cards times 300 s; in the example 900 s, formatted as a time string.
        lb_counteractTime.text = UnityHelp.GetTipsStringById(16007) + PublicFunction.GetInstance().FormatTimeString(cardNum * 300);
    }

    /// <summary>
    /// 选择新的球员之后改变信息坐标
    /// </summary>
    /// <param name="playerId"></param>
    public void SetPlayerInfoAfterChoosePlayer(ulong playerID)
    {
        //变为默认值
        PlayerTrainingInfo pi = new PlayerTrainingInfo();
        // Builds a fresh record for the chosen slot: open, holding the player, with zero training
        // time, so the centre panel shows the not-started state.
        pi.pos = PlayerUpgradeManager.GetInstance().GetChoosePlayer().pos;
        pi.PosStatus = 1;
        pi.TrainingPlayerID = playerID;
        pi.TrainingTime = 0;
        // The manager is updated before the view so the lookups below read the new record.
        PlayerUpgradeManager.GetInstance().UpdatePlayerTrainingInfo(pi.pos, pi);
        PosID p = new PosID();
        p.id = playerID;
        p.pos = pi.pos;
        PlayerUpgradeManager.GetInstance().SetChoosePlayer(p);
        // Refreshes that slot's box and cached arrays, including its runtime entry.
        ShowPlayerBoxInfoList(pi);
        CurrentSelectID = pi.TrainingPlayerID;
        // CurrentSelectID is set before the panel is drawn, so the start checks in UpgradeBtnPro
        // read this player.
        ShowCenterPlayerBoxInfo(pi.pos);
        // Marks the player as placed but not started; OnGetPlayerTraning removes the entry when
        // training begins, and Hide clears the list.
        PlayerUpgradeManager.GetInstance().SelectPlayerNotTrainIdList.Add(CurrentSelectID);
    }
    #endregion
    #region 实体类
    /// <summary>
    /// 回调事件的show特效
    /// </summary>
    /// <param name="trans"></param>
    private delegate void CallbackShowEffect(Transform trans);
    #endregion
}
