/*
 * Drives an end-of-match result screen. Show stores the caller and the result data, activates the
 * object, and runs Init, which caches child transforms by path and then calls SetMatchResultData
 * to fill in names, scores, stars, reward slots and the pre-match level and experience bar.
 * Coroutines load the background atlas, the win or lose sound, the item prefab and a lose-screen
 * button effect when they are not already present. FixedUpdate then counts experience, money and
 * honor up from zero toward the result values and recomputes the team level as experience crosses
 * level boundaries; it reveals the button list only after all three counters finish. Clicks are
 * routed by resultUIFlag either to a main-scene load, to DataManager function UIs, or back to the
 * caller's MatchResultResponse, and Hide unloads what this screen loaded and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;

public class MatchResultUI : UIRootControl
{
    /// <summary>
    /// Divisor for the count-up speed: each FixedUpdate tick adds resultX / stepFactor, raised to
    /// at least 1. For example, resultExp 120 gives a step of 2 and finishes in 60 ticks, while
    /// resultExp 30 gives 30/50 = 0, which is raised to 1, so it takes 30 ticks.
    /// </summary>
    private int            stepFactor      = 50;                                       //进度条等步进值参数
    /// <summary>
    /// The three running totals start at 0. SetMatchResultData compares them with the result values
    /// to decide which counters animate, and FixedUpdate grows them until they equal those values.
    /// </summary>
    private int             tempAddExp      = 0;                                        //临时进度条增值
    private int             tempAddMoney    = 0;                                        //临时金钱增值
    private int             tempAddHonor    = 0;                                        //临时荣誉增值
    /// <summary>
    /// Holds experience within the current level. It starts as the pre-match value (percentExp -
    /// resultExp). Each tick adds the step and then replaces the value with CountExpAndLevel's
    /// tempExpValue, so after a level-up it is counted relative to the new level.
    /// </summary>
    private int             tempExpValue    = 0;                                        //临时经验进度条的当前经验数值
    /// <summary>
    /// Set only by the GetEffectInstance callback, which installs it as the experience bar's thumb.
    /// </summary>
    private Transform       yellowStarTrans = null;

    /// <summary>
    /// The three flags become true in SetMatchResultData when a result value exceeds its running
    /// total, and FixedUpdate clears each one when its total is reached. The button list appears
    /// only once all three are false.
    /// </summary>
    private bool            playExpChange   = false;                                    //播放经验改变值标志位
    private bool            playMoneyChange = false;                                    //播放金钱改变值标志位
    private bool            playHonorChange = false;                                    //播放荣誉改变值标志位

    /// <summary>
    /// Replaced on every CountExpAndLevel call. Its level is fed back as the input level on the
    /// next FixedUpdate tick, so level-ups build on each other across ticks.
    /// </summary>
    private ExpAndLevelChangeInfo   expAndLevelInfo     = new ExpAndLevelChangeInfo();  //球队等级和经验变化信息
    private DataManager             _DataManager        = null;                         //DataManager公有类
    private Transform       _MatchResultUI  = null;                                     //主背景根节点
    private UISprite        _BackGround     = null;                                     //背景
    private Transform       _WinUIRoot      = null;                                     //胜利情况下根节点
    private Transform       _LoseUIRoot     = null;                                     //失败情况下根节点
    private Transform       _OffenceInfo    = null;                                     //进攻方信息
    private Transform       _DefenceInfo    = null;                                     //防守方信息
    private Transform       _OffenceLevel   = null;                                     //进攻方球队等级
    private Transform       _DefenceLevel   = null;                                     //防守方球队等级
    private Transform       _OffenceScore   = null;                                     //进攻方积分
    private Transform       _DefenceScore   = null;                                     //防守方积分
    private UILabel         lb_OffenceName  = null;                                     //进攻方名字
    private UILabel         lb_DefenceName  = null;                                     //防守方名字
    private UILabel         lb_OffenceLevel = null;                                     //进攻方等级值
    private UILabel         lb_DefenceLevel = null;                                     //防守方等级值
    private UISprite[]      sp_OffenceScore = null;                                     //进攻方积分
    private UISprite[]      sp_DefenceScore = null;                                     //防守方积分
    private Transform       _ResultLevel    = null;                                     //比赛球队等级变化
    private UIProgressBar   pb_ExpBar       = null;                                     //经验条
    private UILabel         lb_ResultLevel  = null;                                     //胜利后球队等级
    private UILabel         lb_LevelExp     = null;                                     //当前等级经验值
    private Transform       _ResultAward    = null;                                     //比赛奖励
    private UILabel         lb_ExpNum       = null;                                     //球队经验奖励
    private UILabel         lb_MoneyNum     = null;                                     //游戏货币奖励
    private UILabel         lb_HonorNum     = null;                                     //荣誉晶石奖励
    private Transform       _ResultGoods    = null;                                     //奖励物品滑动列表
    private Transform       itemBlankModel  = null;                                     //物品栏填补空白Item模板
    private Transform       _ResultStarRate = null;                                     //星级评分
    private Transform[]     _Title_Star     = null;                                     //星节点数组
    private Transform       buttonListRoot  = null;                                     //按钮列表根节点
    private Transform[]     _Buttons        = null;                                     //按钮列表
    /// <summary>
    /// Only atlases that this instance loads itself are added here. Hide therefore unloads just
    /// those and leaves atlases that were already loaded elsewhere.
    /// </summary>
    private List<string>    loadedAtlasList = null;                                     //已加载的图集列表
    private UISprite        sp_ResultTitle  = null;                                     //胜利或失败标题
    /// <summary>
    /// Replaced by the data passed to Show before Init reads any of its fields.
    /// </summary>
    private MatchResult     matchResultData = new MatchResult();                                     //比赛结果数据
    private GameObject      selectionBtnEffect = null;                                  //选择阵型按钮特效
    /// <summary>
    /// Receives MatchResultResponse for buttons this class does not handle, and is passed on to the
    /// level-up UI.
    /// </summary>
    private UIRootControl   _uiRootControl      = null;                                 //调用者的UIRootControl组件

    private void Awake()
    {
		// If the object starts inactive, Awake runs inside Show's SetActive(true). That creates
		// the list and finds DataManager before Init and the coroutines use them.
		loadedAtlasList = new List<string>();
        _DataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
    }

    //  OnDisable	: This function is called when the behaviour becomes disabled or inactive.
    void OnDisable()
    {
        // Forces a full garbage collection each time the component is disabled, which includes the
        // deactivation step in Hide.
        System.GC.Collect();
    }

    /// <summary>
    /// 显示比赛结果界面
    /// </summary>
    public void Show(UIRootControl uiRootControl, MatchResult resultDate)
    {
        // Order matters: the object must be active before StartCoroutine can run coroutines on it.
        // Init must also run first, because both coroutines use transforms that Init caches, such
        // as _BackGround and _LoseUIRoot.
        _uiRootControl = uiRootControl;
        matchResultData = resultDate;
        gameObject.SetActive(true);
        Init();
        StartCoroutine(SetAtlasAndSprite());
        // The button highlight effect exists only on the lose layout, so it is loaded and created
        // only for a lost match. Hide releases it under the same condition.
        if (!matchResultData.isWinMatch)
        {
            StartCoroutine(SetUIEffect());
        }
    }

    /// <summary>
    /// 隐藏比赛结果界面
    /// </summary>
    public void Hide()
    {
        // Undoes the registration that SetAtlasAndSprite adds to CurShowUIList.
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PVPUI_ResultUI);
        gameObject.SetActive(false);
        foreach (string UIName in loadedAtlasList)
        {
            AssetsManager.GetInstance().UnloadUIAtlasbyUIName(UIName);
        }
        // Mirrors Show: the effect asset was loaded only for a lost match, so it is released only
        // then.
        if (!matchResultData.isWinMatch)
        {
            selectionBtnEffect = null;
            AssetsManager.GetInstance().UnloadObjectAsset("FX_SelectionBtnEffect");
        }
        // The instance is destroyed rather than kept, so every Show works on a freshly created
        // screen.
        Destroy(gameObject);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // Every path looked up below must exist in the prefab. A missing child returns null, and
        // the GetComponent or SetActive that follows throws.
        _MatchResultUI      = transform;
        _BackGround         = _MatchResultUI.Find("Bg").GetComponent<UISprite>();
        _WinUIRoot          = _MatchResultUI.FindChild("WinCenter");
        _LoseUIRoot         = _MatchResultUI.Find("LoseCenter");
        _ResultStarRate     = _MatchResultUI.Find("ResultStarRate");
        _ResultAward        = _MatchResultUI.Find("ResultAward");
        sp_ResultTitle      = _MatchResultUI.FindChild("ResultPic").GetComponent<UISprite>();
        // The four sections start hidden; SetMatchResultData decides which of them to show for
        // this result.
        _WinUIRoot.gameObject.SetActive(false);
        _LoseUIRoot.gameObject.SetActive(false);
        _ResultStarRate.gameObject.SetActive(false);
        _ResultAward.gameObject.SetActive(false);
        //初始化进攻和防守数值及等级
        _OffenceInfo        = _MatchResultUI.FindChild("OffenseInfo");
        _DefenceInfo        = _MatchResultUI.FindChild("DefenseInfo");
        _OffenceLevel       = _OffenceInfo.FindChild("OffenseTeamLevel");
        _DefenceLevel       = _DefenceInfo.FindChild("DefenseTeamLevel");
        _OffenceScore       = _OffenceInfo.FindChild("OffenseTeamScore");
        _DefenceScore       = _DefenceInfo.FindChild("DefenseTeamScore");
        lb_OffenceName      = _OffenceInfo.FindChild("OffenseTeamName").GetComponent<UILabel>();
        lb_DefenceName      = _DefenceInfo.FindChild("DefenseTeamName").GetComponent<UILabel>();
        lb_OffenceLevel     = _OffenceLevel.FindChild("LevelValue").GetComponent<UILabel>();
        lb_DefenceLevel     = _DefenceLevel.FindChild("LevelValue").GetComponent<UILabel>();
        // The three digit sprites are ordered hundreds, tens, ones, matching the left-padded score
        // string built in SetMatchResultData.
        sp_OffenceScore     = new UISprite[3];
        sp_OffenceScore[0]  = _OffenceScore.FindChild("ScorePanel/ScoreX100").GetComponent<UISprite>();
        sp_OffenceScore[1]  = _OffenceScore.FindChild("ScorePanel/ScoreX10").GetComponent<UISprite>();
        sp_OffenceScore[2]  = _OffenceScore.FindChild("ScorePanel/ScoreX1").GetComponent<UISprite>();
        sp_DefenceScore     = new UISprite[3];
        sp_DefenceScore[0]  = _DefenceScore.FindChild("ScorePanel/ScoreX100").GetComponent<UISprite>();
        sp_DefenceScore[1]  = _DefenceScore.FindChild("ScorePanel/ScoreX10").GetComponent<UISprite>();
        sp_DefenceScore[2]  = _DefenceScore.FindChild("ScorePanel/ScoreX1").GetComponent<UISprite>();
        //初始化球队升级
        _ResultGoods        = _WinUIRoot.FindChild("ResultGoods");
        _ResultLevel        = _WinUIRoot.FindChild("ResultLevel");
        pb_ExpBar           = _ResultLevel.FindChild("ExpBar").GetComponent<UIProgressBar>();
        lb_LevelExp         = _ResultLevel.FindChild("ExpBar/TeamLevelExp").GetComponent<UILabel>();
        lb_ResultLevel      = _ResultLevel.FindChild("LevelBg/TeamLevel").GetComponent<UILabel>();
        // The blank slot template stays inactive so the grid does not lay it out.
        // AddBlankAwardItem clones it and activates each copy.
        itemBlankModel      = _ResultGoods.Find("GoodsGrid/Item_blank_model");
        itemBlankModel.gameObject.SetActive(false);
        //初始化经验条及进度显示
        CallbackShowEffect callback = new CallbackShowEffect(GetEffectInstance);
        // Plays the yellow star effect under the bar's foreground. The callback hands its
        // transform to GetEffectInstance, which makes it the progress bar's thumb.
        GameObject.Find("_SceneManager").GetComponent<DataManager>().PlayEffect(pb_ExpBar.transform.Find("ExpBar_Foreground"), "FX_ExpProgressBar_YellowStar", Vector3.zero, Vector3.one, -1f, -1f, true, string.Empty, false, callback);
        //初始化结果星
        _Title_Star    = new Transform[3];
        _Title_Star[0] = _ResultStarRate.FindChild("Title_Star_1");
        _Title_Star[1] = _ResultStarRate.FindChild("Title_Star_2");
        _Title_Star[2] = _ResultStarRate.FindChild("Title_Star_3");
        //初始化比赛奖励
        lb_ExpNum   = _ResultAward.FindChild("Grid/ExpIcon/Value").GetComponent<UILabel>();
        lb_MoneyNum = _ResultAward.FindChild("Grid/MoneyIcon/Value").GetComponent<UILabel>();
        lb_HonorNum = _ResultAward.FindChild("Grid/HonorIcon/Value").GetComponent<UILabel>();
        //初始化按钮列表
        buttonListRoot  = _MatchResultUI.Find("ButtonList");
        // Indices 0 to 3 here line up with matchResultData.buttonsVisiable in SetMatchResultData
        // and with the label ids set below.
        _Buttons        = new Transform[4];
        _Buttons[0]     = buttonListRoot.Find("MatchAgain");
        _Buttons[1]     = buttonListRoot.Find("DataSum");
        _Buttons[2]     = buttonListRoot.Find("ChallengAgain");
        _Buttons[3]     = buttonListRoot.Find("RetrunMain");
        //初始化按钮指向
        foreach (Transform button in _Buttons)
        {
            // Points each button's UIButtonControl at this screen, so its clicks arrive in
            // ButtonClick below.
            button.GetComponent<UIButtonControl>().uiRootControl = this;
        }

        _LoseUIRoot.Find("ShortcutBtList/Tips").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13017);
        //设置标题文字
        _Buttons[0].Find("Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13007);
        _Buttons[1].Find("Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13006);
        _Buttons[2].Find("Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13005);
        _Buttons[3].Find("Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13018);
        //设置战果面板及比赛结果
        SetMatchResultData();
    }

    /// <summary>
    /// 结算界面设置图集及Sprite设置
    /// </summary>
    /// <returns></returns>
    IEnumerator SetAtlasAndSprite()
    {
        // Only for resultUIFlag 2 is the background switched to a BaseUIAtlas sprite. The atlas is
        // added to loadedAtlasList only when it had to be loaded here.
        if (matchResultData.resultUIFlag == 2)
        {
            if (!AssetsManager.GetInstance().IsExistUIAtlas("BaseUIAtlas"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("BaseUIAtlas", "ui/BaseUIAtlas.unity3d"));
                loadedAtlasList.Add("BaseUIAtlas");
            }
            _BackGround.atlas = AssetsManager.GetInstance().GetUIAtlas("BaseUIAtlas", string.Empty);
            _BackGround.spriteName = "TeamUI_BG_02";
        }
        // Registration comes after the possible atlas load, so when a load was needed the screen
        // is listed a frame or more after it appears.
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PVPUI_ResultUI);
        if (matchResultData.isWinMatch)
        {
            if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_match_win"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_match_win", "sound/sfx_match_win.unity3d"));
            }
            UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_match_win");
            // Win and lose paths differ only in the clip and the pause length: 6 seconds after the
            // win sound, 5 after the lose sound.
            _DataManager.PauseAudioSomeTime(NGUITools.GetRoot(gameObject), 6f);
        }
        else
        {
            if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_match_lose"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_match_lose", "sound/sfx_match_lose.unity3d"));
            }
            UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_match_lose");
            _DataManager.PauseAudioSomeTime(NGUITools.GetRoot(gameObject), 5f);
        }
    }

    /// <summary>
    /// 结算界面UI特效
    /// </summary>
    /// <returns></returns>
    IEnumerator SetUIEffect()
    {
        // Loads the effect bundle only if it is missing, then creates one instance under the lose
        // screen's Bt_QYXB button.
        if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_SelectionBtnEffect"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_SelectionBtnEffect", "effect/FX_SelectionBtnEffect.unity3d"));
        }
        selectionBtnEffect = Instantiate(AssetsManager.GetInstance().GetObject("FX_SelectionBtnEffect", string.Empty), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
        selectionBtnEffect.transform.parent = _LoseUIRoot.Find("ShortcutBtList/Bt_QYXB");
        // Local position, rotation and scale are reset after parenting because reparenting keeps
        // the world transform. The scale is then enlarged by 1.25.
        selectionBtnEffect.transform.localPosition = Vector3.zero;
        selectionBtnEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
        selectionBtnEffect.transform.localScale = Vector3.one * 1.25f;
        // Sets a fixed render queue of 2999 on the particle child.
        selectionBtnEffect.transform.FindChild("FX_xuanbaeffect_").GetComponent<LzParticleRenderQueue>().renderQueue = 2999;
    }

    /// <summary>
    /// 根据已得到的比赛结果数据设置比赛结果界面
    /// </summary>
    private void SetMatchResultData()
    {
        // The win and lose roots are mutually exclusive here. The star rating requires both a win
        // and isShowStarRate.
        _WinUIRoot.gameObject.SetActive(matchResultData.isWinMatch);
        _LoseUIRoot.gameObject.SetActive(!matchResultData.isWinMatch);
        _ResultStarRate.gameObject.SetActive(matchResultData.isWinMatch && matchResultData.isShowStarRate);
        sp_ResultTitle.atlas = AssetsManager.GetInstance().GetUIAtlas("PVPUiAtlas", "PVPUiAtlas");
        sp_ResultTitle.spriteName = matchResultData.isWinMatch ? "5v5_Btn_Win" : "5v5_Btn_Lose";
        _ResultAward.localPosition = matchResultData.isWinMatch ? new Vector3(0f, 35f, 0f) : new Vector3(0f, -160f, 0f);
        // Assumes buttonsVisiable has at least four entries, one per cached button.
        for (int i = 0; i < 4; i++)
        {
            _Buttons[i].gameObject.SetActive(matchResultData.buttonsVisiable[i]);
        }
        //允许抽卡的情况下更换下方第四个按钮的文字
        if (matchResultData.isCanExtractCard)
        {
            _Buttons[3].Find("Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13016);
        }
        //不允许抽卡时更换下方第一个按钮的样式、图标和文字
        if (matchResultData.resultUIFlag == 2 && !matchResultData.isCanExtractCard)
        {
            _Buttons[0].GetComponent<DynamicLoadResources>().enabled = false;
            _Buttons[0].GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas", string.Empty);
            _Buttons[0].GetComponent<UISprite>().spriteName = "btn_yol";
            _Buttons[0].Find("Btn_Icon").GetComponent<DynamicLoadResources>().enabled = false;
            _Buttons[0].Find("Btn_Icon").GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas", string.Empty);
            _Buttons[0].Find("Btn_Icon").GetComponent<UISprite>().spriteName = "icon_02";
            _Buttons[0].Find("Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13021);
        }
        //设置球队名字，球队和等级的显示标志与内容，球队分数和显示标志与显示内容
        lb_OffenceName.text = matchResultData.offenceName;
        lb_DefenceName.text = matchResultData.defenceName;
        _OffenceLevel.gameObject.SetActive(matchResultData.isShowLevel);
        _DefenceLevel.gameObject.SetActive(matchResultData.isShowLevel);
        // Only the defence level label is set here. The offence level label is filled later from
        // the computed pre-match level.
        if (matchResultData.isShowLevel)
        {
            lb_DefenceLevel.text    = matchResultData.defenceLevel.ToString();
        }
        _OffenceScore.gameObject.SetActive(matchResultData.isShowScore);
        _DefenceScore.gameObject.SetActive(matchResultData.isShowScore);
        if (matchResultData.isShowScore)
        {
            // Padding to three digits fills each sprite slot. For example, a score of 7 becomes
            // "007" and shows pNum_0, pNum_0, pNum_7. This fits the three-element sprite arrays
            // only for scores from 0 to 999.
            string offenceScore = matchResultData.offenceScore.ToString().PadLeft(3, '0'); ;
            char[] offenceScoreArray = offenceScore.ToCharArray();
            for (int i = 0; i < offenceScoreArray.Length; i++)
            {
                sp_OffenceScore[i].atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                sp_OffenceScore[i].spriteName = "pNum_" + offenceScoreArray[i].ToString();
            }
            string defenceScore = matchResultData.defenceScore.ToString().PadLeft(3, '0');
            char[] defenceScoreArray = defenceScore.ToCharArray();
            for (int i = 0; i < defenceScoreArray.Length; i++)
            {
                sp_DefenceScore[i].atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                sp_DefenceScore[i].spriteName = "pNum_" + defenceScoreArray[i].ToString();
            }
        }
        //设置胜利后星级显示
        for (int i = 0; i < 3; i++)
        {
            // All stars are cleared first, then the first StarRate stars are shown. For example,
            // StarRate 2 enables _Title_Star[0] and [1]. StarRate must not exceed 3.
            _Title_Star[i].gameObject.SetActive(false);
        }
        if (matchResultData.isShowStarRate && matchResultData.StarRate >= 1)
        {
            for (int i = 0; i < matchResultData.StarRate; i++)
            {
                _Title_Star[i].gameObject.SetActive(true);
            }
        }
        //设置奖励
        List<RewardItem> RewardItemList = matchResultData.rewardItemList;
        // On a win with a reward list, the items are built by coroutine. If the list is empty,
        // four blank slots fill the grid, the slide markers are hidden and the goods panel is
        // moved.
        if (matchResultData.isWinMatch && matchResultData.isShowRewardList) //比赛胜利情况
        {
            if (RewardItemList.Count > 0)
            {
                StartCoroutine(SetResultReward(RewardItemList));
            }
            else
            {
                AddBlankAwardItem(4, _ResultGoods.Find("GoodsGrid"));
                _WinUIRoot.Find("SlideFlags").gameObject.SetActive(false);
                _ResultGoods.localPosition = new Vector3(-200f, -110f, 0f);
            }
        }
        else if (!matchResultData.isWinMatch && matchResultData.isShowRewardList && PVPManager.GetInstance().WarGameType == WARGAMETYPE.Game_CLUBLEGEND_CHALLENGE && RewardItemList.Count > 0)//系列赛比赛失败情况
        {
            _WinUIRoot.gameObject.SetActive(!matchResultData.isWinMatch);
            _LoseUIRoot.gameObject.SetActive(matchResultData.isWinMatch);
            StartCoroutine(SetResultReward(RewardItemList));
        }
        // The award panel shows if any of the three rewards is positive, and each icon shows only
        // when its own value is positive.
        _ResultAward.gameObject.SetActive(matchResultData.resultExp > 0 || matchResultData.resultMoney > 0 || matchResultData.resultHonor > 0);
        lb_ExpNum.transform.parent.gameObject.SetActive(matchResultData.resultExp > 0);
        lb_MoneyNum.transform.parent.gameObject.SetActive(matchResultData.resultMoney > 0);
        lb_HonorNum.transform.parent.gameObject.SetActive(matchResultData.resultHonor > 0);
        //调整ResultAward的位置和大小，并重新生成Grid里的内容
        _ResultAward.Find("Grid").GetComponent<UIGrid>().repositionNow = true;
        float showItemNum   = 0;
        float posOffset     = 0f;
        if (matchResultData.resultExp > 0)
        {
            showItemNum ++;
        }
        if (matchResultData.resultMoney > 0)
        {
            showItemNum ++;
        }
        if (matchResultData.resultHonor > 0)
        {
            showItemNum ++;
        }
        // Centers the visible award icons. For example, with a cell width of 100 and all three
        // rewards shown, posOffset = -50 * 2 - 35 = -135; with one reward it is just -35.
        posOffset = - _ResultAward.Find("Grid").GetComponent<UIGrid>().cellWidth / 2 * (showItemNum - 1) - 35f;
        _ResultAward.localPosition = matchResultData.isWinMatch ? new Vector3(posOffset, 35f, 0f) : new Vector3(posOffset, -160f, 0f);

        // Hidden here; FixedUpdate turns the list on once no counter is still running.
        buttonListRoot.gameObject.SetActive(false);
        _ResultLevel.gameObject.SetActive(matchResultData.isShowLevel_Exp_Money);
        // The labels start at "+0" only when the level section is shown. FixedUpdate overwrites
        // them as the counters run.
        if (matchResultData.isShowLevel_Exp_Money)
        {
            //重置经验奖励、金钱奖励、荣誉奖励初始值为0
            lb_ExpNum.text      = "+0";
            lb_MoneyNum.text    = "+0";
            lb_HonorNum.text    = "+0";
        }
        //获取增加本场经验之前的经验数值
        tempExpValue            = matchResultData.percentExp - matchResultData.resultExp;
        expAndLevelInfo         = UnityHelp.CountExpAndLevel(matchResultData.offenceLevel, tempExpValue);
        //设置球队等级和等级经验
        lb_OffenceLevel.text    = expAndLevelInfo.level.ToString();
        lb_ResultLevel.text     = expAndLevelInfo.level.ToString();
        lb_LevelExp.text        = expAndLevelInfo.tempExpValue.ToString() + "/" + expAndLevelInfo.fullExpValue.ToString();
        //设置球队当前等级的经验进度条的前景填充状态
        pb_ExpBar.value         = expAndLevelInfo.progressBarValue;
        // An empty bar (value 0) hides its foreground sprite instead of drawing a sliver.
        SetExpBarFgVisibale(pb_ExpBar.value > 0f);
        //初始化比值的初始值
        playExpChange           = tempAddExp < matchResultData.resultExp;
        playMoneyChange         = tempAddMoney < matchResultData.resultMoney;
        playHonorChange         = tempAddHonor < matchResultData.resultHonor;
    }

    /// <summary>
    /// 经验条前进类型影藏控制
    /// </summary>
    /// <param name="isVisibale"></param>
    void SetExpBarFgVisibale(bool isVisibale)
    {
        // Looks up the foreground by name on each call rather than caching it.
        pb_ExpBar.transform.Find("ExpBar_Foreground").gameObject.SetActive(isVisibale);
    }

    /// <summary>
    /// 委托调用获得加载的特效实例
    /// </summary>
    /// <param name="trans"></param>
    void GetEffectInstance(Transform trans)
    {
        yellowStarTrans = trans;
        // Chooses the particle render queue by screen variant: 3005 when resultUIFlag is 1,
        // otherwise 3009.
        yellowStarTrans.GetComponent<LzParticleRenderQueue>().renderQueue = matchResultData.resultUIFlag == 1? 3005:3009;
        pb_ExpBar.thumb = yellowStarTrans;
        pb_ExpBar.thumb.gameObject.SetActive(true);
        // Maps the bar value from the range 0..1 to a local x from -250 to 250. For example, a
        // value of 0.4 gives 500 * 0.4 - 250 = -50.
        pb_ExpBar.thumb.localPosition = new Vector3(500f * pb_ExpBar.value - 250f, 0f, 0f);
    }

    /// <summary>
    /// 设置比赛结果奖励信息
    /// </summary>
    /// <param name="RewardItemList"></param>
    /// <returns></returns>
    IEnumerator SetResultReward(List<RewardItem> RewardItemList)
    {
        // Loads the item prefab bundle only when it is not already present, then clones one
        // ItemGoodsUI per reward into the goods grid.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
        //实例化物品道具ItemGoods
        GameObject tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);
        Transform goodsListGrid = _ResultGoods.Find("GoodsGrid");

        if (matchResultData.isShowRewardList)
        {
            _ResultGoods.gameObject.SetActive(matchResultData.isShowRewardList && RewardItemList.Count > 0);
            // The slide markers appear only when there are more than four rewards, the number of
            // slots shown without scrolling. The award title follows the goods panel's visibility.
            _WinUIRoot.Find("SlideFlags").gameObject.SetActive(matchResultData.isShowRewardList && RewardItemList.Count > 4);
            _WinUIRoot.Find("Sp_AwardTitle").gameObject.SetActive(_ResultGoods.gameObject.activeSelf);
            
            for (int i = 0; i < RewardItemList.Count; ++i)
            {
                RewardItem itemInfo = RewardItemList[i];
                Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemInfo.item_id);
                // An item_id of 0 in the returned base info means the lookup failed. That reward
                // is logged and skipped, but the blank padding below still counts it.
                if (itemBaseInfo.item_id == 0)
                {
                    Debug.LogError("未找到道具基础信息，道具ID：" + itemInfo.item_id);
                    continue;
                }
                PromptGoodsInfoStruct goosInfoStruct = new PromptGoodsInfoStruct();
                goosInfoStruct.goods_type = itemBaseInfo.item_type;
                goosInfoStruct.goods_id = itemInfo.item_id;
                goosInfoStruct.goods_num = itemInfo.item_Num;
                
                Transform ItemGoodsUI             = Instantiate(tempItemGoodsUI.transform) as Transform;
                ItemGoodsUI.parent                = goodsListGrid;
                ItemGoodsUI.name                  = "ItemGoods_0" + (i + 1);
                ItemGoodsUI.gameObject.SetActive(true);
                ItemGoodsUI.GetComponent<ItemGoodsUI>().SetGoodsInfo(goosInfoStruct, true, NGUITools.GetRoot(gameObject).transform, true, true);
                // Local transforms are reset after parenting so each clone sits at the grid's
                // origin with unit scale until the grid repositions it.
                ItemGoodsUI.localPosition         = Vector3.zero;
                ItemGoodsUI.localRotation         = Quaternion.Euler(Vector3.zero);
                ItemGoodsUI.localScale            = Vector3.one;
            }
            // Pads the grid up to four slots. For example, 2 rewards add 2 blanks; with 4 or more
            // rewards the count is zero or negative and no blanks are added.
            AddBlankAwardItem(4 - RewardItemList.Count, goodsListGrid);
            //调整Grid和ScrollView
            goodsListGrid.GetComponent<UIGrid>().repositionNow = true;
            _ResultGoods.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// 添加空白奖励
    /// </summary>
    /// <param name="num"></param>
    /// <param name="parentGrid"></param>
    void AddBlankAwardItem(int num, Transform parentGrid)
    {
        // With num at zero or below the loop adds nothing, but the grid and scroll view are still
        // reset.
        for (int i = 0; i < num; ++i)
        {
            Transform blankItem = Instantiate(itemBlankModel) as Transform;
            blankItem.parent = parentGrid;
            // Names are numbered from 01 within this call only, so blanks from separate calls can
            // share names.
            blankItem.name = "BlankItem_0" + (i + 1);
            blankItem.gameObject.SetActive(true);
            blankItem.localPosition = Vector3.zero;
            blankItem.localRotation = Quaternion.Euler(Vector3.zero);
            blankItem.localScale = Vector3.one;
        }
        parentGrid.GetComponent<UIGrid>().repositionNow = true;
         _ResultGoods.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 物理更新周期性动画效果
    /// </summary>
    void FixedUpdate()
    {
        #region 界面滚动数字变化
        //设置球队经验相关变化
        if (playExpChange)
        {
            // The step is resultExp / stepFactor, at least 1. The second line trims the final step
            // so the total lands exactly on resultExp. For example, 101 gives steps of 2 until
            // 100, then one step of 1.
            int tempStepFactor = matchResultData.resultExp / stepFactor < 1 ? 1 : matchResultData.resultExp / stepFactor;
            tempStepFactor     = (tempAddExp + tempStepFactor < matchResultData.resultExp) ? tempStepFactor : (matchResultData.resultExp - tempAddExp);
            tempAddExp += tempStepFactor;

            lb_ExpNum.text      = "+" + tempAddExp.ToString();

            // Adds the step to the in-level experience, lets CountExpAndLevel carry any overflow
            // into higher levels, and stores the remainder, so the bar refills from the new
            // level's start.
            tempExpValue        += tempStepFactor;
            expAndLevelInfo     = UnityHelp.CountExpAndLevel(expAndLevelInfo.level, tempExpValue);
            //前一级的剩余值加上新级的经验值得到新等级的临时进度条数值
            tempExpValue        = expAndLevelInfo.tempExpValue;
            //设置球队当前级别当前经验数值
            lb_OffenceLevel.text            = expAndLevelInfo.level.ToString();
            lb_ResultLevel.text             = expAndLevelInfo.level.ToString();
            lb_LevelExp.text                = expAndLevelInfo.tempExpValue.ToString() + "/" + expAndLevelInfo.fullExpValue.ToString();
            //设置当前球队等级经验槽
            pb_ExpBar.value                 = expAndLevelInfo.progressBarValue;
            SetExpBarFgVisibale(pb_ExpBar.value > 0f);
            //当前球队经验经验值改变已到达已得到的比赛结果值，则停止经验值改变
            if (tempAddExp >= matchResultData.resultExp)
            {
                playExpChange = false;
                //如果经验值的改变导致球队等级的提升，则弹出球队升级界面提示
                if (expAndLevelInfo.level > matchResultData.offenceLevel && matchResultData.isShowLevelUpUI)
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenLevelUpUI(transform.parent, _uiRootControl, (uint)expAndLevelInfo.level);
                }
            }
        }
        //设置球队金钱相关变化
        if (playMoneyChange)
        {
            // Money and honor use the same stepping and last-step clamp as experience, but they
            // have no level logic.
            int tempStepFactor = (matchResultData.resultMoney / stepFactor < 1) ? 1 : (matchResultData.resultMoney / stepFactor);
            tempStepFactor = (tempAddMoney + tempStepFactor < matchResultData.resultMoney) ? tempStepFactor : (matchResultData.resultMoney - tempAddMoney);
            tempAddMoney += tempStepFactor;
            lb_MoneyNum.text = "+" + tempAddMoney.ToString();
            if (tempAddMoney >= matchResultData.resultMoney)
            {
                playMoneyChange = false;
            }
        }
        //设置球队荣誉相关变化
        if (playHonorChange)
        {
            int tempStepFactor = (matchResultData.resultHonor / stepFactor < 1) ? 1 : (matchResultData.resultHonor / stepFactor);
            tempStepFactor = (tempAddHonor + tempStepFactor < matchResultData.resultHonor) ? tempStepFactor : (matchResultData.resultHonor - tempAddHonor);
            tempAddHonor += tempStepFactor;
            lb_HonorNum.text = "+" + tempAddHonor.ToString();
            if (tempAddHonor >= matchResultData.resultHonor)
            {
                playHonorChange = false;
            }
        }
        #endregion
        
        // Checked every tick until the list appears. Once it is active, it is never hidden again
        // here.
        if (!buttonListRoot.gameObject.activeSelf)
        {
            buttonListRoot.gameObject.SetActive(!playExpChange && !playMoneyChange && !playHonorChange);
        }
    }

    public override void ButtonClick(string btnName)
    {
        // The click sound plays for every button, even when resultUIFlag matches neither branch
        // below.
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1");
        //PVP比赛UI根节点为PVPSceneControl的情况
        if (matchResultData.resultUIFlag == 1)
        {
            switch (btnName)
            {
                case "Bt_QYSJ":                                         //球员升级
                    EnterMainScene(MainSceneUI.PlayerUp_UI);
                    break;
                case "Bt_QYJJ":                                         //球员进阶
                    EnterMainScene(MainSceneUI.PlayerStrenth_UI);
                    break;
                case "Bt_QYXB":                                         //球员选拔
                    EnterMainScene(MainSceneUI.Selection_UI);
                    break;
                case "Bt_ZBSJ":                                         //装备升级
                    EnterMainScene(MainSceneUI.EquipSystem_UI);
                    break;
                case "Bt_WZTX":                                         //位置提醒
                    EnterMainScene(MainSceneUI.PosTraining_UI);
                    break;
                default:
                    _uiRootControl.MatchResultResponse(btnName);
                    break;
            }
        }
        //PVP比赛UI根节点为PVPControl的情况
        if (matchResultData.resultUIFlag == 2)
        {
            switch (btnName)
            {
                case "Bt_QYSJ":                                         //球员升级
                    _DataManager.OpenFunctionUI("PlayerUpUI");
                    break;
                case "Bt_QYJJ":                                         //球员进阶
                    _DataManager.OpenFunctionUI("PlayerStrenthUI");
                    break;
                case "Bt_QYXB":                                         //球员选拔
                    _DataManager.OpenFunctionUI("SelectionUI");
                    break;
                case "Bt_ZBSJ":                                         //装备升级
                    _DataManager.OpenFunctionUI("EquipSystemUI");
                    break;
                case "Bt_WZTX":                                         //位置提醒
                    _DataManager.OpenFunctionUI("PosTraining");
                    break;
                default:
                    _uiRootControl.MatchResultResponse(btnName);
                    break;
            }
        }
    }

    /// <summary>
    /// 回到主场景
    /// </summary>
    void EnterMainScene(MainSceneUI _autoToShowUI = MainSceneUI.NULL_UI)
    {
        // Records which main-scene UI to show, names MainUI as the load target, then replaces the
        // current scene with LoadingSence.
        StandardDataScript.GetInstance().AutoToShowUI = _autoToShowUI;

        LoadingSenceName.GetInstance().SetLoadName("MainUI");
        Application.LoadLevel("LoadingSence");
    }

    /// <summary>
    /// Matches GetEffectInstance's signature; Init passes an instance of it to
    /// DataManager.PlayEffect.
    /// </summary>
    private delegate void CallbackShowEffect(Transform trans);
}
