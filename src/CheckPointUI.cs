/*
 * Drives the stage-selection screen of one chapter. It builds the scrollable stage list from
 * static chapter data and the player's per-stage records, draws the chapter cover and the
 * star-reward gift boxes, and sends battle, quick-fight, reset and reward-claim requests through
 * SendWar. Replies arrive in On_getreward, On_Reset and On_Fight, which only store flags, codes or
 * the raw buffer. Update polls those fields each frame, parses fight replies, and does the UI
 * work: closing the block layer, showing results or prompts, or starting the pre-battle dialogue.
 * Init(Local_ChapterDescription) must run first, since it finds every widget and subscribes the
 * handlers that ClearEvent removes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ButtonClick, MatchResultResponse and PromptBoxResponse override UIRootControl members, which
/// other UI code calls back into with button names and prompt tags.
/// </summary>
public class CheckPointUI : UIRootControl {

    private DataManager _dataManager;
    /// <summary>
    /// Set once Init() has found the header and cover widgets, so later
    /// Init(Local_ChapterDescription) calls skip those lookups.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// Same singleton as MainBuyManager.GetInstance(); Update polls its errorNo and buy type for
    /// the results of buy requests started from this screen.
    /// </summary>
    MainBuyManager mainBuyMgr;
    private UILabel Label_DiamondNum;
    private UILabel Label_MoneyNum;
    private UILabel Label_EnergyNum;
    private UILabel Label_PhysicalNum;

    /// <summary>
    /// Last values written to the header labels; 0 counts as nothing shown yet, so UpdateMoneyInfo
    /// skips the change animation on the first fill.
    /// </summary>
    private uint lastDiamond = 0;
    private uint lastMoney = 0;
    private uint lastEnergy = 0;
    private uint lastPhysical = 0;

    /// <summary>
    /// Root of every widget on this screen; it is hidden while the match result window is up and
    /// shown again when the player returns or an error arrives.
    /// </summary>
    private Transform Tournament_NodeUI;
    private Transform Prefab_CheckPointItem;
    private UISprite Sp_ChapterName;
    private UISprite Sp_ChapterCover;
    private Transform Tran_ChapterNum;
    private UILabel Label_ChapterNum2;
    private UILabel Label_StarPassed;
    /// <summary>
    /// Chapter id taken from the description given to Init; used in every SendWar call and to find
    /// this chapter's record in m_ChapterInfor.
    /// </summary>
    public short Chapterid;
    /// <summary>
    /// The chapter being shown, then the selected stage's static data and its player record; the
    /// last two are set when a stage item is clicked.
    /// </summary>
    private Local_ChapterDescription c_bigChapterDesc;
    private Local_ChapterSmallDescription c_smallChapterDesc;
    private ChapterInfor c_smallChapterDetailInfo;
    /// <summary>
    /// queue_no of the first stage without a star record, or the stage count when all have stars;
    /// CreateCheckPointItems builds only stages up to it, and item clicks use it to turn this_index
    /// into a list position.
    /// </summary>
    private int notChallengeIndex;
    /// <summary>
    /// Selection recorded by the item-click overload; requests, reset handling, dialogue and
    /// results all read it.
    /// </summary>
    private short curSelectGameID;
    private CheckPointItem curSelectCheckPointItemScript;

    /// <summary>
    /// Left and right dialogue widgets found under DialogueUI in Init; a talk_type of 0 uses the
    /// left set, any other value the right set.
    /// </summary>
    private Transform DialogueUI;
    private UILabel Talk_Label_L;
    private UILabel Name_Label_L;
    private UISprite Sp_Bg_Name_L;
    private UISprite Sp_Arrow_L;
    private UISprite Actor_Sprite_L;
    private UISprite Actor_Bg_L;
    private UISprite HeadBox_Sprite_L;
    private UISprite ContentBox_Sprite_L;
    private UILabel Talk_Label_R;
    private UILabel Name_Label_R;
    private UISprite Sp_Bg_Name_R;
    private UISprite Sp_Arrow_R;
    private UISprite Actor_Sprite_R;
    private UISprite Actor_Bg_R;
    private UISprite HeadBox_Sprite_R;
    private UISprite ContentBox_Sprite_R;
    /// <summary>
    /// Index of the dialogue line on screen; ShowTalk reads it and sets it back to 0 when the
    /// dialogue ends.
    /// </summary>
    private int talknum;

    /// <summary>
    /// Header fields of the latest fight reply, filled in OnReceiveFightBufferFinished.
    /// </summary>
    public Fight curfightinfor;
    /// <summary>
    /// Tier of the gift box last clicked; ShowStarRewardWindow passes it to the window and the
    /// GetEARN prompt sends it with the claim.
    /// </summary>
    private ChapterStarRewardType openWindowRewardType;
    /// <summary>
    /// Tier confirmed by the server in On_getreward, read by TipGetStarReward to choose which
    /// reward string to show.
    /// </summary>
    private ChapterStarRewardType getRewardType;
    /// <summary>
    /// Flags raised by the network handlers and cleared by Update when it handles them on the next
    /// frame.
    /// </summary>
    private bool hasGetReceiveMessage;
    private bool isgetReSet;
    private bool isgetNomalFight;
    private bool isgetQuickFight;

    /// <summary>
    /// Snapshots taken by SendWar just before a request, so the result screen can show level and
    /// experience from before the battle.
    /// </summary>
    private uint levelBeforeWar;
    private uint expBeforeWar;
    private uint moneyBeforeWar;
    /// <summary>
    /// True after a PVE reply that added a new stage record; Update then plays the pre-battle
    /// dialogue instead of entering battle at once.
    /// </summary>
    private bool isnewwar;

    /// <summary>
    /// Static, so it outlives this screen; set from fight replies and cleared when the temple
    /// entrance UI is opened.
    /// </summary>
    public static bool IsTempleOpened = false;

    /// <summary>
    /// Clears the static flag, which otherwise carries over into the next instance of this screen.
    /// </summary>
    public static void Reset()
    {
        IsTempleOpened = false;
    }
	/// <summary>
	/// Polls state written by the network handlers and by MainBuyManager and acts on it here, so UI
	/// changes and scene loads happen inside the frame loop. Each flag is cleared as it is handled,
	/// so the work runs once per reply.
	/// </summary>
	void Update(){
        // An errorNo of -1 means no buy result is waiting; a DEFAULT buy type means no buy was
        // started from this screen.
        if (mainBuyMgr.errorNo != -1 && mainBuyMgr.GetBuyType() != moneyType.DEFAULT)
        {
            // Zero is success: the bought amount is shown in a goods prompt, the buy panel is
            // reset and the buy window closed. Only ENERGY and PHYSICAL fill the prompt entry;
            // other buy types leave it as constructed.
            if (mainBuyMgr.errorNo == 0)
            {
                PromptGoodsInfoStruct info = new PromptGoodsInfoStruct();
                switch (mainBuyMgr.GetBuyType())
                {
                    case moneyType.ENERGY:
                        info.goods_id = 60001;
                        info.goods_type = 6;
						info.goods_num = (int)MainBuyManager.GetInstance().GetSuccessBuyNum();
                        break;
                    case moneyType.PHYSICAL:
                        info.goods_id = 50001;
                        info.goods_type = 5;
						info.goods_num = (int)MainBuyManager.GetInstance().GetSuccessBuyNum();
                        break;
                }
                List<PromptGoodsInfoStruct> OwnGoodsList = new List<PromptGoodsInfoStruct>();
                OwnGoodsList.Add(info);
                UnityHelp.ShowPromptBoxByGoods(this, 0, OwnGoodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty);
                mainBuyMgr.ResetBuyPanelInfo();
                _dataManager.CloseFunctionUI("BuyEnergyPhysicalUI");
            }
            else if (mainBuyMgr.errorNo == 11) //钻石不足
            {
                UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118),UnityHelp.GetTipsStringById(119),UnityHelp.GetTipsStringById(12029));
            }
            else
            {
                string str = ErrorManger.GetTextByErrorNO((int)mainBuyMgr.errorNo);
                UnityHelp.ShowNoteUIByMsg(this, str, null, 2.0f, true, false);
            }
            // Clearing errorNo marks the result handled so the prompt is not shown again next
            // frame; the block layer opened for the request is closed for every outcome.
            mainBuyMgr.errorNo = -1;
            _dataManager.CloseBlocklayer();
        }

        
        if(isChangeExpBar)
        {
            PlayNumGrowAnimation();
        }
        // The server confirmed a star-reward claim: the gift boxes are redrawn with the new
        // receive flag, then the received goods are shown.
        if(hasGetReceiveMessage)
        {
            hasGetReceiveMessage = false;
            _dataManager.CloseBlocklayer();
            SetRightStarRewardItemInfo(c_bigChapterDesc);
			TipGetStarReward();
        }
        // Reset confirmed: one more reset is counted as used, then the challenge count is cleared
        // both on the stage's list item and in RoleManager's record, each loop stopping at its
        // first match.
        if(isgetReSet)
        {
            isgetReSet = false;
            _dataManager.CloseBlocklayer();
			c_smallChapterDetailInfo.hadReSetNum ++;
            for (int i = 0; i < CheckPointItemList.Count; i++)
            {
                if (curSelectGameID == CheckPointItemList[i].GetComponent<CheckPointItem>().game_id)
                {
                    CheckPointItemList[i].GetComponent<CheckPointItem>().resetPassNum();
                    break;
                }
            }
            for(int i = 0;i < RoleManager.getInstance().m_ChapterInfor.Count; i++)
            {
                if(curSelectGameID == RoleManager.getInstance().m_ChapterInfor[i].uGameID)
                {
                    RoleManager.getInstance().m_ChapterInfor[i].iChallengeNum = 0;
                    break;
                }
            }
            UnityHelp.ShowNoteUIByErrorID(this, 125, null, null, 2.0f, true, false);
        }
        // PVE fight accepted. A stage played for the first time (isnewwar) shows the dialogue, and
        // ShowTalk enters battle when it runs out; otherwise battle starts at once.
        if(isgetNomalFight)
        {
            isgetNomalFight = false;
            talknum = 0;
            if (!isnewwar)
            {
                _dataManager.CloseBlocklayer();
                EnterBattlefield();
            }
            else
            {
                _dataManager.CloseBlocklayer();
                DialogueUI.gameObject.SetActive(true);
                ShowTalk();
            }
            isnewwar = false;
        }
        // Quick fight accepted; the result screen is built in a coroutine because it may have to
        // load an atlas first.
        if(isgetQuickFight)
        {       
            isgetQuickFight = false;
            _dataManager.CloseBlocklayer();
            StartCoroutine(ShowMatchResult());
        }
        // A nonzero response code from any reply: DealError shows the message, and the stage list
        // and main-button flag are restored.
        if(backError != 0)
        {
            _dataManager.CloseBlocklayer();
            DealError(backError);
            backError = 0;
            Tournament_NodeUI.gameObject.SetActive(true);
            MainWindowManager.GetInstance().noMainBtnPage = true;
        }
		// Header totals are redrawn on RoleManager's refresh flag, but not while bLogicInPVPUI is
		// set for an outgoing battle request; the refresh flag stays raised meanwhile, so the
		// redraw happens once that is cleared.
		if(RoleManager.getInstance ().isRefreshPlayerInfo && !ChapterDataManager.GetInstance().bLogicInPVPUI)
		{
			RoleManager.getInstance ().isRefreshPlayerInfo = false;
			UpdateMoneyInfo ();	
		}

        // Fight replies are parsed here rather than in On_Fight. Any open match-result or
        // card-extraction window is closed first, since a repeat quick fight can be requested from
        // either of them.
        if (isReceiveOnFigthFinished)
        {
            isReceiveOnFigthFinished = false;
            if (_dataManager.matchResultUI != null)
            {
                _dataManager.CloseMatchResultUI();
            }
            if (_dataManager.extractCardUI != null)
            {
                _dataManager.CloseExtractCardUI();
            }
            OnReceiveFightBufferFinished(FightBuffer);
        }

	}

    /// <summary>
    /// Builds the MatchResult for a quick fight from PlayRewardInfo, parsed in
    /// OnReceiveFightBufferFinished, and the before-battle snapshots from SendWar, then opens the
    /// result window in place of the stage list. Nothing happens when no stage has been selected.
    /// </summary>
    IEnumerator ShowMatchResult() {
		MainWindowManager.GetInstance().noMainBtnPage = false;
        if (c_smallChapterDesc != null)
        {        
            MatchResult resultDat;
            resultDat = default(MatchResult);
            resultDat.rewardItemList = new List<RewardItem>();
            resultDat.buttonsVisiable = new List<bool>();
            resultDat.isWinMatch = true;
            resultDat.isShowLevel = false;
            resultDat.isShowScore = false;
            resultDat.isShowStarRate = true;
            resultDat.isShowLevel_Exp_Money = true;
            resultDat.isShowRewardList = true;
            // A card can be extracted only when the reply carried a nonzero card id.
            resultDat.isCanExtractCard = curCardID !=0;
            resultDat.isShowLevelUpUI = true;
            resultDat.offenceName = RoleManager.getInstance().GetCurTeamName();
            resultDat.defenceName = StandardDataScript.GetInstance().GetNpcteamFormId(c_smallChapterDesc.npc_team_id).teamname;
            resultDat.offenceLevel = (int)levelBeforeWar;
            resultDat.defenceLevel = 0;
            resultDat.offenceScore = 0;
            resultDat.defenceScore = 0;
            resultDat.StarRate = PlayRewardInfo.bStar;
            resultDat.resultLevel = PlayRewardInfo.uiTeamLv;
            // The bar shows the pre-battle experience plus the gain, e.g. 300 before and 45 gained
            // gives 345, measured against the requirement of the level from the reply.
            resultDat.percentExp = (int)expBeforeWar + PlayRewardInfo.iAddExp;
            resultDat.maxExp = (int)StandardDataScript.GetInstance().GetTeamLvUpFormId((int)PlayRewardInfo.uiTeamLv).exp_required;
            resultDat.resultExp = PlayRewardInfo.iAddExp;
            resultDat.resultMoney = PlayRewardInfo.iAddMoney;
            resultDat.resultHonor = PlayRewardInfo.iAddHonor;
            resultDat.resultUIFlag = 2;
            resultDat.rewardItemList = PlayRewardInfo.ItemList;
            // Four button flags in order: the first is shown only when no card is to be extracted
            // (resultUIFlag is fixed at 2 above), the next two are hidden, and the fourth is
            // always shown.
            resultDat.buttonsVisiable.Add(!resultDat.isCanExtractCard && resultDat.resultUIFlag == 2);
            resultDat.buttonsVisiable.Add(false);
            resultDat.buttonsVisiable.Add(false);
            resultDat.buttonsVisiable.Add(true);
            // The result window needs PVPUiAtlas; it is loaded here if missing and unloaded again
            // in OnReturnMain.
            if(!AssetsManager.GetInstance().IsExistUIAtlas("PVPUiAtlas"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("PVPUiAtlas", "ui/" + "PVPUiAtlas" + ".unity3d",false));
            }
            // This screen leaves the shown-page list while the result window is up; OnReturnMain
            // adds it back.
            UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.CheckPointUI);
            _dataManager.OpenMatchResultUI(this.transform, this, resultDat);
            Tournament_NodeUI.gameObject.SetActive(false);
            // Refreshes the selected item's counter with the count already raised while the reply
            // was parsed.
            if (curSelectCheckPointItemScript != null)
            {
                curSelectCheckPointItemScript.changeChallengeNum(curSelectCheckPointItemScript.chapterinfor.iChallengeNum);
            }
        }
    }

    /// <summary>
    /// Called back with the name of the result-window button pressed; only MatchAgain and
    /// RetrunMain do anything.
    /// </summary>
    public override void MatchResultResponse(string buttonName)
    {
        switch (buttonName)
        {
            case "ChallengAgain":
                break;
            case "DataSum":
                break;
            case "MatchAgain":
                OnReSpecial();
                break;
            case "RetrunMain":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.CloseLevelUpUI();
                // With a card id from the reply, the card-extraction window opens before leaving:
                // its continue callback repeats the quick fight and its quit callback returns to
                // the list. The result window is closed after the new window is opened.
                if (curCardID > 0)
                {
                    CardSelect select;
                    select.iGame_Id = (short)curSelectGameID;
                    select.iPlayer_Id = (int)curCardID;
                    int rewardTag = 2;
                    ExtractCardManager.ContinueCallBack continueCallBack = new ExtractCardManager.ContinueCallBack(OnReSpecial);
                    ExtractCardManager.QuitCallBack quitCallBack = new ExtractCardManager.QuitCallBack(OnReturnMain);
                    _dataManager.OpenExtractCardUI(this.transform, this, select, rewardTag, continueCallBack, quitCallBack);
                    _dataManager.CloseMatchResultUI();
                }
                else
                {
                    OnReturnMain();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Repeats a quick fight (war type 3) for the same stage; the reply goes through On_Fight and
    /// Update again.
    /// </summary>
    private void OnReSpecial()
    {
        _dataManager.CloseLevelUpUI();
        _dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
        SendWar((uint)Chapterid, (uint)curSelectGameID, 3);
    }

    /// <summary>
    /// Undoes what ShowMatchResult changed: closes the result window, shows the stage list, puts
    /// this screen back in the shown-page list and unloads the result atlas. A pending temple flag
    /// opens the temple entrance once and is cleared.
    /// </summary>
    private void OnReturnMain()
    {
        _dataManager.CloseMatchResultUI();
        MainWindowManager.GetInstance().noMainBtnPage = true;
        ChapterDataManager.GetInstance().bLogicInPVPUI = false;
        Tournament_NodeUI.gameObject.SetActive(true);
		MainWindowManager.GetInstance().noMainBtnPage = true;
		UIPageManager.GetInstance ().CurShowUIList.Add (GameSceneUI.CheckPointUI);
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("PVPUiAtlas");
        if (IsTempleOpened)
        {
            IsTempleOpened = false;
            _dataManager.OpenFunctionUI("TempleEntranceUI");
        }
    }

    /// <summary>
    /// Entry point that must run before anything else: it finds the data manager, subscribes the
    /// network handlers, finds the widgets, then builds the cover, gift boxes and stage list for
    /// the chapter. Order matters: Init() sets Tournament_NodeUI used below, the dialogue widgets
    /// must be found before HideTalkButtons, and itemsTable and CheckPointItemList must exist
    /// before DestroyCheckPointList.
    /// </summary>
    public void Init(Local_ChapterDescription _chapterDesc) {
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        c_bigChapterDesc = _chapterDesc;
        mainBuyMgr = MainBuyManager.GetInstance();
        base.gameObject.SetActive(true);
        // AddEvent has no guard, so each call adds the handlers again while ClearEvent removes one
        // of each; calls need to be paired.
        AddEvent();
        Init();
        Tournament_NodeUI.gameObject.SetActive(true);
		MainWindowManager.GetInstance().noMainBtnPage = true;
		UIPageManager.GetInstance ().CurShowUIList.Add (GameSceneUI.CheckPointUI);

        DialogueUI = Tournament_NodeUI.FindChild("DialogueUI");
        DialogueUI.gameObject.SetActive(false);
        Talk_Label_L = Tournament_NodeUI.FindChild("DialogueUI/Talk_Label_L").GetComponent<UILabel>();
        Name_Label_L = Tournament_NodeUI.FindChild("DialogueUI/Name_Label_L").GetComponent<UILabel>();
        Sp_Bg_Name_L = Tournament_NodeUI.FindChild("DialogueUI/Sp_Bg_Name_L").GetComponent<UISprite>();
        Sp_Arrow_L = Tournament_NodeUI.FindChild("DialogueUI/Sp_Arrow_L").GetComponent<UISprite>();
        Actor_Sprite_L = Tournament_NodeUI.FindChild("DialogueUI/Actor_Sprite_L").GetComponent<UISprite>();
        Actor_Bg_L = Tournament_NodeUI.FindChild("DialogueUI/Actor_Bg_L").GetComponent<UISprite>();
        HeadBox_Sprite_L = Tournament_NodeUI.FindChild("DialogueUI/HeadBox_Sprite_L").GetComponent<UISprite>();
        ContentBox_Sprite_L = Tournament_NodeUI.FindChild("DialogueUI/Sprite_L").GetComponent<UISprite>();

        Talk_Label_R = Tournament_NodeUI.FindChild("DialogueUI/Talk_Label_R").GetComponent<UILabel>();
        Name_Label_R = Tournament_NodeUI.FindChild("DialogueUI/Name_Label_R").GetComponent<UILabel>();
        Sp_Bg_Name_R = Tournament_NodeUI.FindChild("DialogueUI/Sp_Bg_Name_R").GetComponent<UISprite>();
        Sp_Arrow_R = Tournament_NodeUI.FindChild("DialogueUI/Sp_Arrow_R").GetComponent<UISprite>();
        Actor_Sprite_R = Tournament_NodeUI.FindChild("DialogueUI/Actor_Sprite_R").GetComponent<UISprite>();
        Actor_Bg_R = Tournament_NodeUI.FindChild("DialogueUI/Actor_Bg_R").GetComponent<UISprite>();
        HeadBox_Sprite_R = Tournament_NodeUI.FindChild("DialogueUI/HeadBox_Sprite_R").GetComponent<UISprite>();
        ContentBox_Sprite_R = Tournament_NodeUI.FindChild("DialogueUI/Sprite_R").GetComponent<UISprite>();

        HideTalkButtons();
        Prefab_CheckPointItem = Tournament_NodeUI.FindChild("Checkpointitem");
        itemsTable = Tournament_NodeUI.FindChild("Scrollview/Grid");
        CheckPointItemList = new List<Transform>();
        // Removes items left from an earlier build of this screen before new ones are made.
        DestroyCheckPointList();
        c_smallChapterDesc = null;
        talknum = 0;
        Chapterid = (short)_chapterDesc.chapter_id;
        SetLeftBookCoverInfo(c_bigChapterDesc);
        SetRightStarRewardItemInfo(c_bigChapterDesc);
        // Reset here; CreateCheckPointItems sets it to the position of the item the list is
        // anchored on.
        showpos = new Vector3();
        CreateCheckPointItems(c_bigChapterDesc);
        UpdateMoneyInfo();
        if (UnityHelp.CanCreateNewGuideUI())
        {
            _dataManager.OpenFunctionUI("NewGuideUI");
            GuideDataManager.GetInstance().IsGuideProcessing = true;
        }
        // Atlas names queued on ChapterDataManager's ToBeDestroyedList for later release.
        ChapterDataManager.GetInstance().ToBeDestroyedList.Add("TournamenUIAtlas");
        ChapterDataManager.GetInstance().ToBeDestroyedList.Add("TournamentBgAtlas");
    }

	/// <summary>
	/// m_netManager is kept so ClearEvent unsubscribes from the same instance.
	/// </summary>
	public void AddEvent()
    {
		m_netManager = NetWorkManager.GetInstance();
		m_netManager.Ongetreward += new NetWorkManager.GC_SEND_MessAge (On_getreward);
        m_netManager.OnReSet += new NetWorkManager.GC_SEND_MessAge (On_Reset);
		m_netManager.OnGetWar += new NetWorkManager.GC_SEND_MessAge (On_Fight);
	}

    /// <summary>
    /// Removing a new delegate for the same method and target drops the earlier subscription, since
    /// delegates compare equal by target and method. The stage items are destroyed here too.
    /// </summary>
    public void ClearEvent()
    {
		m_netManager.Ongetreward -= new NetWorkManager.GC_SEND_MessAge (On_getreward);
        m_netManager.OnReSet -= new NetWorkManager.GC_SEND_MessAge (On_Reset);
		m_netManager.OnGetWar -= new NetWorkManager.GC_SEND_MessAge (On_Fight);
        DestroyCheckPointList();
        CheckPointItemList.Clear();
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the children are also detached:
    /// childCount drops to 0 at once and items built in the same frame are not mixed with the old
    /// ones.
    /// </summary>
    private void DestroyCheckPointList()
    {
        if (itemsTable.childCount == 0)
            return;
        for (int i = 0; i < itemsTable.childCount; i++)
            GameObject.Destroy(itemsTable.GetChild(i).gameObject);
        itemsTable.transform.DetachChildren();
        CheckPointItemList.Clear();
    }

    /// <summary>
    /// Finds the widgets that are the same for every chapter; guarded by isInit so it runs once per
    /// object.
    /// </summary>
    private void Init() {
        
        if (isInit)
            return;
        Tournament_NodeUI = this.transform.FindChild("Tournament_NodeUI");
        Sp_ChapterCover = Tournament_NodeUI.FindChild("Node/LeftChapterDesc/Sp_ChapterCover").GetComponent<UISprite>();
        Sp_ChapterName = Tournament_NodeUI.FindChild("Node/LeftChapterDesc/Sp_ChapterName").GetComponent<UISprite>();
        Tran_ChapterNum = Tournament_NodeUI.FindChild("Node/LeftChapterDesc/ChapterNum");
        Label_ChapterNum2 = Tournament_NodeUI.FindChild("Node/LeftChapterDesc/Label_ChapterNum2").GetComponent<UILabel>();
        Label_StarPassed = Tournament_NodeUI.FindChild("Node/LeftChapterDesc/Label_StarValue").GetComponent<UILabel>();
        thiscard = new CardSelect();
        // CreateCheckPointItems and item clicks call Press(false) on this scroll view after moving
        // items.
        Scrollview = this.transform.Find("Tournament_NodeUI/Scrollview").GetComponent<UIScrollView>();

        Label_DiamondNum = Tournament_NodeUI.FindChild("header/MoneyInfo/PayUI_diamond/Text_Box/Label").GetComponent<UILabel>();
        Label_MoneyNum = Tournament_NodeUI.FindChild("header/MoneyInfo/PayUI_money/Text_Box/Label").GetComponent<UILabel>();
        Label_EnergyNum = Tournament_NodeUI.FindChild("header/MoneyInfo/PayUI_energy/Text_Box/Label").GetComponent<UILabel>();
        Label_PhysicalNum = Tournament_NodeUI.FindChild("header/MoneyInfo/PayUI_physical/Text_Box/Label").GetComponent<UILabel>();

        isInit = true;
        this.transform.Find("Tournament_NodeUI/header/Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12036);
    }

    /// <summary>
    /// Local position of the cover sprite for each chapter, indexed by chapter_id - 1; the 34
    /// entries cover chapter ids 1 to 34.
    /// </summary>
    private Vector3[] chapterCoverPos = new Vector3[] {
        new Vector3(52.7f, -22.3f,0),            new Vector3(16f,-16f,0),
        new Vector3(30f, -27.3f,0),         new Vector3(18f, -28.5f,0),
        new Vector3(17f,-28.7f,0),          new Vector3(26f,-28.2f,0),
        new Vector3(49.6f,-23.2f,0),                 new Vector3(16f,-29f,0),
        new Vector3(24f,-34f,0),                     new Vector3(19.5f,-34.6f,0),
        new Vector3(19f,-22.3f,0),                    new Vector3(50.5f,-18f,0),
        new Vector3(21f,-12f,0),                      new Vector3(20f,-29.6f,0),
        new Vector3(19f,0,0),                            new Vector3(16.8f,-38f,0),
        new Vector3(18f,-11f,0),                       new Vector3(19.5f,-37.3f,0),
        new Vector3(15.2f,1f,0),                      new Vector3(18f,-20.7f,0),
        new Vector3(18f,-26.8f,0),                    new Vector3(18f,-33.51f,0),
        new Vector3(18f,2.8f,0),                        new Vector3(18f,-28.3f,0),
        new Vector3(18f,0,0),                              new Vector3(18f,0,0),
        new Vector3(18f,-17.33f,0),                   new Vector3(18f,-20.8f,0),
        new Vector3(18f,0,0),                             new Vector3(18f,-39.8f,0),
        new Vector3(18f,-37.41f,0),             new Vector3(41.8f,-30.6f,0),
        new Vector3(32.5f,-38.4f,0),             new Vector3(18f,-38.4f,0)
    };
    /// <summary>
    /// Fills the left page: cover and title images loaded by image id with suffixes _1 and _0, the
    /// chapter number, and the passed stars over the maximum.
    /// </summary>
    private void SetLeftBookCoverInfo(Local_ChapterDescription _chapterDesc)
    {
        Sp_ChapterCover.transform.localPosition = chapterCoverPos[_chapterDesc.chapter_id - 1];
        StartCoroutine(_dataManager.LoadImgAndSetInSprite(_chapterDesc.chapter_img_id, Sp_ChapterCover, _chapterDesc.chapter_img_id + "_1"));
        // Chapter 1 uses a fixed sprite; other chapters show chapter_id - 1 built from digit
        // sprites, e.g. chapter_id 12 displays 11, and two-digit numbers get their Num_1 and Num_2
        // digits moved to x -8 and 6.
        if (_chapterDesc.chapter_id == 1)
        {
            Tournament_NodeUI.FindChild("Node/LeftChapterDesc/Sp_ChapterFontBg").GetComponent<UISprite>().spriteName = "first_chapter";
        }
        else
        {
            UnityHelp.CreateNumSpriteByValue(Tran_ChapterNum, "TournamenUIAtlas", "Num_", _chapterDesc.chapter_id - 1, "D_", 24, 27, 21, 0, 20, 0);
            if (_chapterDesc.chapter_id - 1 >= 10)
            {
                Tran_ChapterNum.FindChild("Num_1").localPosition = new Vector3(-8, 0, 0);
                Tran_ChapterNum.FindChild("Num_2").localPosition = new Vector3(6, 0, 0);
            }
        }
        // For these three languages the number node is moved to a fixed position.
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
        {
            Tran_ChapterNum.localPosition = new Vector3(-12.4f, 187.63f, 0);
        }
        Label_ChapterNum2.text = (_chapterDesc.chapter_id - 1).ToString();
        StartCoroutine(_dataManager.LoadImgAndSetInSprite(_chapterDesc.chapter_img_id, Sp_ChapterName, _chapterDesc.chapter_img_id + "_0"));

        // Each stage is worth three stars, so a chapter of 8 stages has a maximum of 24 and the
        // label reads e.g. 17/24.
        int totalStar = StandardDataScript.GetInstance().GetGameInfoListByBigChapterId(c_bigChapterDesc.chapter_id).Count * 3;
        Label_StarPassed.text = RoleManager.getInstance().GetChapterPassStarByChapterId((uint)_chapterDesc.chapter_id) + "/" + totalStar;
    }
    /// <summary>
    /// Finds the player's record for this chapter (the first with a matching uChapterID) and passes
    /// it with the chapter's passed stars to SetRewardItemsState; without a match a freshly
    /// constructed ChapterInfor is used.
    /// </summary>
    private void SetRightStarRewardItemInfo(Local_ChapterDescription _chapterDesc)
    {
        Transform uiTransform = Tournament_NodeUI.FindChild("StarRewardItem");
        ChapterInfor info = new ChapterInfor();
        foreach (ChapterInfor cInfor in RoleManager.getInstance().m_ChapterInfor)
        {
            if ((int)cInfor.uChapterID == _chapterDesc.chapter_id)
            {
                info = cInfor;
                break;
            }
        }

        SetRewardItemsState(uiTransform, info, RoleManager.getInstance().GetChapterPassStarByChapterId((uint)_chapterDesc.chapter_id));
    }
    /// <summary>
    /// Draws the gift boxes for 6, 12 and 18 stars. The chapter's maximum stars decide how many
    /// boxes exist; passStar and the receive flags decide whether each reached box shows opened
    /// (claimed) or open with a spark effect (claimable). Boxes not reached show closed and sit 5
    /// units lower.
    /// </summary>
    private void SetRewardItemsState(Transform item, ChapterInfor chapterInfo, int passStar)
    {
        Transform goodsIcon_3 = item.FindChild("GoodsList/Goods_3");
        Transform goodsIcon_2 = item.FindChild("GoodsList/Goods_2");
        Transform goodsIcon_1 = item.FindChild("GoodsList/Goods_1");

        // Positions are reset on every call because earlier calls may have lowered unreached boxes
        // to y = -5.
        goodsIcon_3.localPosition = new Vector3(320, 0, 0);
        goodsIcon_2.localPosition = new Vector3(160, 0, 0);
        goodsIcon_1.localPosition = Vector3.zero;

        int totalStar = StandardDataScript.GetInstance().GetGameInfoListByBigChapterId(c_bigChapterDesc.chapter_id).Count * 3;
        // In chapter 1 the first box is labelled 9 and needs 9 stars instead of 6, checked in the
        // passStar >= 6 branch below.
        if(chapterInfo.uChapterID == 1)
        {
            goodsIcon_1.FindChild("Sp_TextBg/StarValue").GetComponent<UILabel>().text = "9";
        }
        // Boxes shown by maximum stars: 18 or more shows all three, 12 to 17 two, 6 to 11 one,
        // below 6 none; e.g. 5 stages (15 stars) shows boxes 1 and 2.
        if (totalStar >= 18)
        {
            goodsIcon_3.gameObject.SetActive(true);
            goodsIcon_2.gameObject.SetActive(true);
            goodsIcon_1.gameObject.SetActive(true);
        }
        else if (totalStar >= 12)
        {
            goodsIcon_3.gameObject.SetActive(false);
            goodsIcon_2.gameObject.SetActive(true);
            goodsIcon_1.gameObject.SetActive(true);
        }
        else if (totalStar >= 6)
        {
            goodsIcon_3.gameObject.SetActive(false);
            goodsIcon_2.gameObject.SetActive(false);
            goodsIcon_1.gameObject.SetActive(true);
        }
        else
        {
            goodsIcon_3.gameObject.SetActive(false);
            goodsIcon_2.gameObject.SetActive(false);
            goodsIcon_1.gameObject.SetActive(false);
        }

        // At 18 stars all three boxes are reached. A claimed box removes any spark still playing
        // under its named key before switching to the opened sprite; an unclaimed one starts the
        // spark under that key so it can be found and removed after the claim.
        if (passStar >= 18)
        {
            if (chapterInfo.bReceive18 == 1)
            {
                if(_dataManager.GetEffectsByName("FX_ManyStarSpark","Sp_Icon_3_StarSpark").Count != 0)
                {
                    _dataManager.DestroyEffectsByName("FX_ManyStarSpark", "Sp_Icon_3_StarSpark");
                }
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_3.FindChild("Sp_Icon_3").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_3_opened", true);
            }
            else
            {
				_dataManager.PlayEffect(goodsIcon_3.FindChild("Sp_Icon_3"),"FX_ManyStarSpark", Vector3.zero, Vector3.one, 0.0f, -1f, false, "Sp_Icon_3_StarSpark",false,null,null,3020);
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_3.FindChild("Sp_Icon_3").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_3_open", true);
            }
            if (chapterInfo.bReceive12 == 1)
            {
                if(_dataManager.GetEffectsByName("FX_ManyStarSpark","Sp_Icon_2_StarSpark").Count != 0)
                {
                    _dataManager.DestroyEffectsByName("FX_ManyStarSpark", "Sp_Icon_2_StarSpark");
                }
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_2.FindChild("Sp_Icon_2").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_2_opened", true);
            }
            else
            {
				_dataManager.PlayEffect(goodsIcon_2.FindChild("Sp_Icon_2"),"FX_ManyStarSpark", Vector3.zero, Vector3.one, 0.0f, -1f, false, "Sp_Icon_2_StarSpark",false,null,null,3020);
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_2.FindChild("Sp_Icon_2").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_2_open", true);
            }
            if (chapterInfo.bReceive6 == 1)
            {
                if (_dataManager.GetEffectsByName("FX_ManyStarSpark", "Sp_Icon_1_StarSpark").Count != 0)
                {
                    _dataManager.DestroyEffectsByName("FX_ManyStarSpark", "Sp_Icon_1_StarSpark");
                }
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_opened", true);
            }
            else
            {
				_dataManager.PlayEffect(goodsIcon_1.FindChild("Sp_Icon_1"),"FX_ManyStarSpark", Vector3.zero, Vector3.one, 0.0f, -1f, false, "Sp_Icon_1_StarSpark",false,null,null,3020);
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_open", true);
            }
        }
        else if (passStar >= 12)
        {
            // At 12 to 17 stars box 3 is closed and lowered, while boxes 2 and 1 follow their
            // receive flags.
            AssetsManager.GetInstance().SetUIAtlas(goodsIcon_3.FindChild("Sp_Icon_3").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_3_close", true);
            goodsIcon_3.localPosition = new Vector3(320, -5, 0);

            if (chapterInfo.bReceive12 == 1)
            {
                if (_dataManager.GetEffectsByName("FX_ManyStarSpark", "Sp_Icon_2_StarSpark").Count != 0)
                {
                    _dataManager.DestroyEffectsByName("FX_ManyStarSpark", "Sp_Icon_2_StarSpark");
                }
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_2.FindChild("Sp_Icon_2").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_2_opened", true);
            }
            else
            {
				_dataManager.PlayEffect(goodsIcon_2.FindChild("Sp_Icon_2"),"FX_ManyStarSpark", Vector3.zero, Vector3.one, 0.0f, -1f, false, "Sp_Icon_2_StarSpark",false,null,null,3020);
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_2.FindChild("Sp_Icon_2").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_2_open", true);
            }
            if (chapterInfo.bReceive6 == 1)
            {
                if (_dataManager.GetEffectsByName("FX_ManyStarSpark", "Sp_Icon_1_StarSpark").Count != 0)
                {
                    _dataManager.DestroyEffectsByName("FX_ManyStarSpark", "Sp_Icon_1_StarSpark");
                }
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_opened", true);
            }   
            else
            {
				_dataManager.PlayEffect(goodsIcon_1.FindChild("Sp_Icon_1"),"FX_ManyStarSpark", Vector3.zero, Vector3.one, 0.0f, -1f, false, "Sp_Icon_1_StarSpark",false,null,null,3020);
                AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_open", true);
            }
        }
        else if (passStar >= 6)
        {
            // At 6 to 11 stars boxes 3 and 2 are closed and lowered; box 1 follows the chapter
            // rule below.
            AssetsManager.GetInstance().SetUIAtlas(goodsIcon_3.FindChild("Sp_Icon_3").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_3_close", true);
            AssetsManager.GetInstance().SetUIAtlas(goodsIcon_2.FindChild("Sp_Icon_2").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_2_close", true);
            goodsIcon_3.localPosition = new Vector3(320, -5, 0);
            goodsIcon_2.localPosition = new Vector3(160, -5, 0);
            if (chapterInfo.uChapterID == 1)
            {
                // Chapter 1 with 6 to 8 stars keeps box 1 closed; with 9 to 11 it follows
                // bReceive6.
                if (passStar >= 9)
                {
                    if (chapterInfo.bReceive6 == 1)
                    {
                        if (_dataManager.GetEffectsByName("FX_ManyStarSpark", "Sp_Icon_1_StarSpark").Count != 0)
                        {
                            _dataManager.DestroyEffectsByName("FX_ManyStarSpark", "Sp_Icon_1_StarSpark");
                        }
                        AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_opened", true);
                    }
                    else
                    {
						_dataManager.PlayEffect(goodsIcon_1.FindChild("Sp_Icon_1"),"FX_ManyStarSpark", Vector3.zero, Vector3.one, 0.0f, -1f, false, "Sp_Icon_1_StarSpark",false,null,null,3020);
                        AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_open", true);
                    }
                }
                else
                {
                    AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_close", true);
                }
            }
            else
            {
                if (chapterInfo.bReceive6 == 1)
                {
                    if (_dataManager.GetEffectsByName("FX_ManyStarSpark", "Sp_Icon_1_StarSpark").Count != 0)
                    {
                        _dataManager.DestroyEffectsByName("FX_ManyStarSpark", "Sp_Icon_1_StarSpark");
                    }
                    AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_opened", true);
                }
                else
                {
					_dataManager.PlayEffect(goodsIcon_1.FindChild("Sp_Icon_1"),"FX_ManyStarSpark",Vector3.zero,Vector3.one,0.0f,-1f, true,"Sp_Icon_1_StarSpark", false, null, null, 3020);
                    AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_open", true);
                }
            }
        }
        else
        {
            // Fewer than 6 stars: all three boxes closed and lowered.
            AssetsManager.GetInstance().SetUIAtlas(goodsIcon_3.FindChild("Sp_Icon_3").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_3_close", true);
            AssetsManager.GetInstance().SetUIAtlas(goodsIcon_2.FindChild("Sp_Icon_2").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_2_close", true);
            AssetsManager.GetInstance().SetUIAtlas(goodsIcon_1.FindChild("Sp_Icon_1").GetComponent<UISprite>(), "TournamenUIAtlas", "ico_giftbox_1_close", true);
            goodsIcon_3.localPosition = new Vector3(320, -5, 0);
            goodsIcon_2.localPosition = new Vector3(160, -5, 0);
            goodsIcon_1.localPosition = new Vector3(0, -5, 0);
        }
    }

    /// <summary>
    /// Callback type handed to OpenFunctionUI; it receives the opened window's transform, as
    /// ShowStarRewardWindow does.
    /// </summary>
    private delegate void CallbackShowUI(Transform obj);
    private delegate void FXANIMATION_TEAM_LEVEL(Transform target);
    private delegate void FXCALLBACK_TEAM_LEVEL();
    /// <summary>
    /// Runs once ChapterStarRewardUI is open and fills it with the chapter id, the player's record
    /// for this chapter and the tier set by the clicked gift box; without a record a freshly
    /// constructed ChapterInfor is passed.
    /// </summary>
    private void ShowStarRewardWindow(Transform uiTransform){
        ChapterStarRewardUI rewardUI = uiTransform.GetComponent<ChapterStarRewardUI>();
        ChapterInfor info = new ChapterInfor();
        foreach(ChapterInfor cInfor in RoleManager.getInstance().m_ChapterInfor)
        {
            if((int)cInfor.uChapterID == c_bigChapterDesc.chapter_id)
            {
                info = cInfor;
                break;
            }
        }
        rewardUI.SetRewardInfo((short)c_bigChapterDesc.chapter_id, info,openWindowRewardType);
    }

    /// <summary>
    /// Closes the reward window and shows the goods just claimed. The reward string for the
    /// confirmed tier is split on '|' into entries and each entry on ',' into type, id and count,
    /// so "1,2,3|4,5,6" yields two goods. An unmatched tier leaves the list empty; an entry with
    /// fewer than three parts or non-numeric text makes the parse throw.
    /// </summary>
    private void TipGetStarReward() 
    {
        _dataManager.CloseFunctionUI("ChapterStarRewardUI");

        String[] rewardStrs = new String[0];
        switch (getRewardType)
        {
            case ChapterStarRewardType.StarReward_6:
                rewardStrs = PublicFunction.GetInstance().GetSplitStr(c_bigChapterDesc.reward_1, '|');
                break;
            case ChapterStarRewardType.StarReward_12:
                rewardStrs = PublicFunction.GetInstance().GetSplitStr(c_bigChapterDesc.reward_2, '|');
                break;
            case ChapterStarRewardType.StarReward_18:
                rewardStrs = PublicFunction.GetInstance().GetSplitStr(c_bigChapterDesc.reward_3, '|');
                break;
        }
        List<PromptGoodsInfoStruct> OwnGoodsList = new List<PromptGoodsInfoStruct>();
        for (int i = 0, length = rewardStrs.Length; i < length; i++)
        {
            PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();
            string[] thisReward = PublicFunction.GetInstance().GetSplitStr(rewardStrs[i], ',');
            itemInfo.goods_type = int.Parse(thisReward[0]);
            itemInfo.goods_id = uint.Parse(thisReward[1]);
            itemInfo.goods_num = int.Parse(thisReward[2]);
            OwnGoodsList.Add(itemInfo);
        }
        UnityHelp.ShowPromptBoxByGoods(this, 0, OwnGoodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty);
        // Only the first claimed entry with goods id 30001 is reported, with its count, to the
        // component on _SceneManager.
        foreach (PromptGoodsInfoStruct info in OwnGoodsList)
        {
            if (info.goods_id == 30001)
            {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(info.goods_num, TalkingDataPlug.Reward.ChapterStarReward);
                break;
            }
        }
    }

	/// <summary>
	/// Every war request this screen makes goes through here. Level, experience and money are read
	/// before sending so the result screen can compare against them. This screen sends war type 2
	/// for a normal stage, 3 for a quick fight, 4 for a reset, and 5 with a reward tier for a
	/// star-reward claim.
	/// </summary>
	public void SendWar(uint chapterid, uint checkpointid, byte wartype, ChapterStarRewardType rewardType = ChapterStarRewardType.StarReward_NULL)
    {
		levelBeforeWar = RoleManager.getInstance().GetGroupLv();
		expBeforeWar = RoleManager.getInstance().GetGroupExp();
		moneyBeforeWar = RoleManager.getInstance().GetPlayerMoney();
		UnityHelp.SendWar(chapterid, checkpointid, wartype, rewardType);
	}

    // 请求领取星级奖励的返回
	private void On_getreward(byte[] buffer)
    {
        // Reply layout: a 4-byte response code, then on success one tier byte. 1 marks the 18-star
        // box claimed, 2 the 12-star box and 3 the 6-star box, on the record whose uChapterID
        // equals Chapterid; other tier values change nothing. The UI update waits for Update.
        Debug.Log("返回领取星级奖励");
		int readoffset = 0;
		//回包：响应码
		short retcode = (short)BitConverter.ToUInt32 (buffer, readoffset);
		readoffset += 4;
		if (retcode == 0) 
		{
			byte receteveType = buffer [readoffset];
			foreach(ChapterInfor chapinfor in RoleManager.getInstance().m_ChapterInfor)
			{
				if( chapinfor.uChapterID == Chapterid)
				{					
					switch (receteveType) 
					{
					case 1:
						chapinfor.bReceive18 = 1;
                        getRewardType = ChapterStarRewardType.StarReward_18;
						hasGetReceiveMessage = true;
						break;
					case 2:
                        getRewardType = ChapterStarRewardType.StarReward_12;
						chapinfor.bReceive12 = 1;
						hasGetReceiveMessage = true;
						break;
					case 3:
                        getRewardType = ChapterStarRewardType.StarReward_6;
						chapinfor.bReceive6 = 1;
						hasGetReceiveMessage = true;
						break;
					}
					break;
				}
               
			}

		} else 
		{
            // A nonzero code reaches Update through backError, which shows it with DealError.
            backError = retcode;
		}
	}
    // 重置返回
    private void On_Reset(byte[] buffer)
    {
        // Only the response code is read: zero flags a successful reset for Update, anything else
        // becomes backError.
        int readoffset = 0;
        //回包：响应码
        short retcode = (short)BitConverter.ToUInt32(buffer, readoffset);
        if (retcode == 0)
        {
            isgetReSet = true;
        }
        else
        {
            backError = retcode;
        }
        Debug.Log("收到重置返回的信息了！");
    }

    /// <summary>
    /// Raw fight reply kept until Update parses it; a second reply arriving before the next frame
    /// replaces the first.
    /// </summary>
    private byte[] FightBuffer;
    private bool isReceiveOnFigthFinished = false;
	/// <summary>
	/// Only stores the buffer and raises the flag; the parsing in OnReceiveFightBufferFinished is
	/// started from Update.
	/// </summary>
	private void On_Fight(byte[] buffer)
    {
        Debug.Log("收到战斗信息返回");
        FightBuffer = buffer;
        isReceiveOnFigthFinished = true;
    }

    /// <summary>
    /// Quick-fight rewards parsed from the reply and read by ShowMatchResult; PVE replies write
    /// their star to PVPManager's copy instead.
    /// </summary>
    private PlayReward PlayRewardInfo;

    /// <summary>
    /// Parses a fight reply. Common header: response code in bytes 0-3, chapter id 4-7, stage id
    /// 8-11, war type at 12. PVE adds a star byte (13), a temple byte (14) and a 100-byte war text
    /// path (15-114); a quick fight adds a card id (13-16), a temple byte (17), an item count (18)
    /// and 9-byte items from 19. Multi-byte fields are read with BitConverter in the platform's
    /// byte order.
    /// </summary>
    private void OnReceiveFightBufferFinished(byte[] buffer)
    {
        //开始解战斗包
        int readoffset = 0;
        // Cleared first, so a failed or PVE reply leaves no card to extract.
        curCardID = 0;

        //回包：响应码
        short retcode = (short)BitConverter.ToUInt32(buffer, readoffset);
        readoffset += 4;
        if (retcode == 0)
        {
            curfightinfor.chapterid = BitConverter.ToUInt32(buffer, readoffset);
            readoffset += 4;
            curfightinfor.checkpointid = BitConverter.ToUInt32(buffer, readoffset);
            readoffset += 4;
            curfightinfor.wartype = (WARTYPE)buffer[readoffset];
            readoffset += 1;

            //PVE
            if (curfightinfor.wartype == WARTYPE.WARTYPE_PVE)
            {
                byte star = buffer[readoffset];
				PVPManager.GetInstance ().PlayRewardInfo.bStar = star;
                isnewwar = true;
                readoffset += 1;

                // The temple byte is only taken when the flag is not already set, the group level
                // is at least 25 and no guide is running; it is skipped either way so later
                // offsets stay right.
                if (!IsTempleOpened && RoleManager.getInstance().GetGroupLv() >= 25 && !GuideDataManager.GetInstance().IsGuideProcessing)
                {
                    IsTempleOpened = buffer[readoffset] == 1 ? true : false;
                }
                readoffset += 1;

                string FileName = UnityHelp.GetStringFromBytes(buffer, readoffset, 100);
                readoffset += 100;
                // A path is recorded for the battle scene to load its war text from.
                if (FileName != null)
                {
                    StandardDataScript.GetInstance().isLoadWarText = true;
                    StandardDataScript.GetInstance().WarTextPath = FileName;
                }
                Debug.LogWarning("挑战文件路径：" + StandardDataScript.GetInstance().WarTextPath);
                // An existing record for the selected stage: a win (star > 0) counts one more
                // challenge, copies the count to curFightTimes and raises the best star, never
                // lowering it. Finding one clears isnewwar, so the dialogue is skipped.
                foreach (ChapterInfor chapinfor in RoleManager.getInstance().m_ChapterInfor)
                {
                    if (chapinfor.uGameID == curSelectGameID)
                    {
                        if (star > 0)
                        {
                            chapinfor.iChallengeNum++;
                            RoleManager.getInstance().curFightTimes = chapinfor.iChallengeNum;
                            if (chapinfor.iStar < star)
                            {
                                chapinfor.iStar = star;
                            }
                        }
                        isnewwar = false;
                    }
                }
                // No record yet: one is added with the star from the reply, so a first play, won
                // or lost, goes through the dialogue.
                if (isnewwar)
                {
                    ChapterInfor chapterInfor = new ChapterInfor();
                    chapterInfor.uChapterID = (uint)Chapterid;
                    chapterInfor.uGameID = (uint)curSelectGameID;
                    chapterInfor.iStar = star;
                    Local_ChapterSmallDescription smallInfo = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId(curSelectGameID);
                    // Winning the chapter's last stage (is_end 1) raises the flag that
                    // CreateCheckPointItems reads on the next build to offer the next chapter.
                    if (smallInfo.is_end == 1)
                    {
                        if (star > 0)
                        {
                            ChapterDataManager.GetInstance().bMostLastSmallChapterFirstPass = true;
                        }
                        chapterInfor.bPlayerUnlockAnimation = 0;
                    }
                    // The first challenge is counted only on a stage with a nonzero time_limit
                    // that was won: with a time limit, star 2 gives 1 and star 0 gives 0.
                    if (smallInfo.time_limit != 0)
                    {
                        if (star > 0)
                        {
                            chapterInfor.iChallengeNum = 1;
                        }
                        else
                        {
                            chapterInfor.iChallengeNum = 0;
                        }
                    }
                    else
                    {
                        chapterInfor.iChallengeNum = 0;
                    }
                    chapterInfor.bReceive6 = 0;
                    chapterInfor.bReceive12 = 0;
                    chapterInfor.bReceive18 = 0;
                    RoleManager.getInstance().m_ChapterInfor.Add(chapterInfor);
                    GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDMission(chapterInfor.iStar.ToString(), chapterInfor.uChapterID.ToString(), chapterInfor.uGameID.ToString());                    
                }
                isgetNomalFight = true;
            }
            //快速战斗
            else if (curfightinfor.wartype == WARTYPE.WARTYPE_SPECIAL)
            {
                // A nonzero card id enables card extraction on the result screen.
                curCardID = BitConverter.ToUInt32(buffer, readoffset);
                readoffset += 4;
                if (!IsTempleOpened && RoleManager.getInstance().GetGroupLv() >= 25 && !GuideDataManager.GetInstance().IsGuideProcessing)
                {
                    IsTempleOpened = buffer[readoffset] == 1 ? true : false;
                }
                readoffset += 1;
                // Rewards from the previous quick fight are cleared, keeping the item list object
                // when one exists.
                PlayRewardInfo.iAddMoney = 0;
                PlayRewardInfo.iAddExp = 0;
                PlayRewardInfo.bStar = 0;
                PlayRewardInfo.uiTeamLv = 0;
                PlayRewardInfo.iAddHonor = 0;
                if(PlayRewardInfo.ItemList != null)
                {
                    PlayRewardInfo.ItemList.Clear();
                }
                else
                {
                    PlayRewardInfo.ItemList = new List<RewardItem>();
                }

                // Each item is 9 bytes: a type byte, a 4-byte id and a 4-byte value, so a count of
                // 2 reads bytes 19-27 and 28-36. Types 1 to 6 fill money, experience, star, team
                // level (also pushed to RoleManager), an item (the id is used only for this type)
                // and honor; other types are read and ignored.
                byte itemNum = buffer[readoffset];
                readoffset += 1;
                for (int i = 0; i < itemNum; i++)
                {
                    byte type = buffer[readoffset];
                    readoffset += 1;
                    int Mid = BitConverter.ToInt32(buffer, readoffset);
                    readoffset += 4;
                    int Value = BitConverter.ToInt32(buffer, readoffset);
                    readoffset += 4;
                    switch (type)
                    {
                        case 1:
                            PlayRewardInfo.iAddMoney = Value;
                            break;
                        case 2:
                            PlayRewardInfo.iAddExp = Value;
                            break;
                        case 3:
                            PlayRewardInfo.bStar = (byte)Value;
                            break;
                        case 4:
				            PlayRewardInfo.uiTeamLv = (ushort)Value;
				            RoleManager.getInstance().SetGroupLv (PlayRewardInfo.uiTeamLv, false);				            
                            break;
                        case 5:
                            RewardItem item = new RewardItem();
                            item.item_id = (uint)Mid;
					        item.item_name = PublicFunction.GetInstance().GetColorNameByQuality( 
						        StandardDataScript.GetInstance().GetItemBaseInfoByItemID(item.item_id).item_name,
						        StandardDataScript.GetInstance().GetItemBaseInfoByItemID(item.item_id).item_quality);
                            item.item_Num = Value;
                            PlayRewardInfo.ItemList.Add(item);
                            break;
                        case 6:
                            PlayRewardInfo.iAddHonor = Value;
                            break;
                    }
                }

                // The selected stage counts one more challenge, which ShowMatchResult then
                // displays.
                if (curSelectCheckPointItemScript.chapterinfor != null)
                {
                    curSelectCheckPointItemScript.chapterinfor.iChallengeNum++;
                }
                isgetQuickFight = true;
            }
        }
        else
        {
            backError = retcode;
        }
    }
    
    /// <summary>
    /// Builds stage items for the chapter, highest queue_no first, but only up to the first stage
    /// without stars, so later stages stay hidden. E.g. 10 stages where that first stage has
    /// queue_no 4: notChallengeIndex is 4, positions 10 to 5 are skipped, items with this_index 4,
    /// 3, 2, 1 land at list positions 0 to 3, and showpos takes position 3. Afterwards it may offer
    /// the next chapter or the temple entrance.
    /// </summary>
    private void CreateCheckPointItems(Local_ChapterDescription bigChapter) 
    {
        List<Local_ChapterSmallDescription> list = StandardDataScript.GetInstance().GetGameInfoListByBigChapterId(bigChapter.chapter_id);
        int no = list.Count;
        notChallengeIndex = list.Count;
        // The first stage in list order with a star of -1 or 0 sets notChallengeIndex; with none
        // it stays at the stage count and every stage is built.
        foreach (Local_ChapterSmallDescription small in list) 
        {
            ChapterInfor ci = RoleManager.getInstance().GetServerChapterInfoByGameId((uint)small.game_id);
            if (ci.iStar == -1 || ci.iStar == 0) 
            {
                notChallengeIndex = small.queue_no;
                break;
            }
        }
        list.Sort(ReverseCheckItems);
        foreach (Local_ChapterSmallDescription small in list)
        {
            Local_ChapterSmallDescription smallChapterInfo = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId(small.game_id);
            ChapterInfor chapterInfor = RoleManager.getInstance().GetServerChapterInfoByGameId((uint)small.game_id);
            // no counts down from the stage count once per stage in sorted order, so it is the
            // stage's position from the end of the sorted list.
            if (no <= notChallengeIndex)
            {
                Transform itemTrans = Instantiate(Prefab_CheckPointItem) as Transform;
                InitTFItem(itemTrans.gameObject);
                itemTrans.gameObject.SetActive(true);
                // The instantiated item is parented to the grid and its scale and position reset.
                itemTrans.transform.parent = itemsTable;
                itemTrans.transform.localScale = Vector3.one;
                itemTrans.transform.localPosition = Vector3.zero;
                itemTrans.GetComponent<CheckPointItem>().smallChapterDesc = smallChapterInfo;
                itemTrans.GetComponent<CheckPointItem>().this_index = no;
                itemTrans.GetComponent<CheckPointItem>().chapterinfor = chapterInfor;
                itemTrans.GetComponent<CheckPointItem>().game_id = small.game_id;
                itemTrans.GetComponent<CheckPointItem>().SetCheckPointItemData();
                CheckPointItemList.Add(itemTrans);
            }
            no--;
        }
        showpos = CheckPointItemList[notChallengeIndex - 1].transform.localPosition;

        Scrollview.Press(false);
        // The level needed for the next chapter is looked up by chapter_id + 1.
        uint nextChapterRequestLv = (uint)StandardDataScript.GetInstance().GetChapterDescriptionFormId((short)(c_bigChapterDesc.chapter_id + 1)).request_tema_lv;
        // The last-stage flag is consumed once. With no guide running or a guide id above 11, and
        // when this is not the final chapter: the temple entrance takes priority, otherwise a
        // level below the next chapter's requirement gets a prompt naming that level, otherwise a
        // prompt offers to move on.
        if(ChapterDataManager.GetInstance().bMostLastSmallChapterFirstPass)
        {
            ChapterDataManager.GetInstance().bMostLastSmallChapterFirstPass = false;
            if (!GuideDataManager.GetInstance().IsGuideProcessing || GuideDataManager.GetInstance().CurGuideInfo.guide_id > 11)
            {
                if(c_bigChapterDesc.chapter_id < StandardDataScript.GetInstance().GetChapterDescription().Count)
                {
                    if (IsTempleOpened)
                    {
                        IsTempleOpened = false;
                        _dataManager.OpenFunctionUI("TempleEntranceUI");
                    }
                    else if(RoleManager.getInstance().GetGroupLv() < nextChapterRequestLv){
                        String formatstr = UnityHelp.GetTipsStringById(23005);
                        // The tip text goes through RemoveZero before the required level is
                        // formatted into it.
                        UnityHelp.ShowPromptBoxByMsg(this, 1010, string.Format(PublicFunction.GetInstance().RemoveZero(formatstr),nextChapterRequestLv), null, PROMPTBOXTYPE.ONLY_DETERMINE, -1, -1, UnityHelp.GetTipsStringById(11000), string.Empty, UnityHelp.GetTipsStringById(23007));
                    }
                    else
                    {
                        UnityHelp.ShowPromptBoxByMsg(this, 1009, UnityHelp.GetTipsStringById(23006), null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(1022), UnityHelp.GetTipsStringById(1023), UnityHelp.GetTipsStringById(23007));
                    }
                }                
            }
        }

        // A temple flag not used above still opens the entrance and is cleared.
        if (IsTempleOpened)
        {
            IsTempleOpened = false;
            _dataManager.OpenFunctionUI("TempleEntranceUI");
        }
    }

    /// <summary>
    /// Sets localized captions on a new item's detail box before its data is filled.
    /// </summary>
    private void InitTFItem(GameObject gmObj) 
    {
        Transform trans = gmObj.transform;
        Transform bgWhite = trans.Find("TextBox/Bg_White");
        Transform bgBlack = trans.Find("TextBox/Bg_Black");
        bgWhite.Find("Bg_ChallengeNum/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(23000);
        bgWhite.Find("Bg_Physical/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(23001);
        bgWhite.Find("Bg_Exp/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(23002);
        bgWhite.Find("Bg_Money/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(23003);
        bgBlack.Find("GO_GoodsReward/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(23004);
    }

    //按关卡从高到低排
    private int ReverseCheckItems(Local_ChapterSmallDescription obj1, Local_ChapterSmallDescription obj2)
    {
        // Comparison for List.Sort: nulls sort after every non-null entry, and queue_no 5 against
        // 3 returns -1, so 5 comes first.
        int los = 0;
        if (obj1 == null && obj2 == null)
        {
            return 0;
        }
        else if (obj1 != null && obj2 == null)
        {
            return -1;
        }
        else if (obj1 == null && obj2 != null)
        {
            return 1;
        }
        else
        {
            if (obj1.queue_no > obj2.queue_no)
            {
                los = -1;
            }
            else if (obj1.queue_no < obj2.queue_no)
            {
                los = 1;
            }
        }
        return los;
    }

    /// <summary>
    /// Handles header and dialogue clicks by widget name. The buy buttons set the buy type on
    /// MainBuyManager before opening a buy window, which is what Update later checks. The gift
    /// boxes set openWindowRewardType before opening the reward window, whose callback
    /// ShowStarRewardWindow reads it. A DialogueUI click advances to the next line.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_Add_diamond":
                _dataManager.OpenFunctionUI("Recharge_UI");
                break;
            case "Btn_Add_money":
                MainBuyManager.GetInstance().SetBuyType(moneyType.MONEY);
                _dataManager.OpenFunctionUI("BuyGoldCoinUI");
                break;
            case "Btn_Add_energy":
                MainBuyManager.GetInstance().SetBuyType(moneyType.ENERGY);
                _dataManager.OpenFunctionUI("BuyEnergyPhysicalUI");
                break;
            case "Btn_Add_physical":
                MainBuyManager.GetInstance().SetBuyType(moneyType.PHYSICAL);
                _dataManager.OpenFunctionUI("BuyEnergyPhysicalUI");
                break;
            case "Btn_Back":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.OpenFunctionUI("ChapterUI");
                break;
            case "DialogueUI":
                talknum++;
                ShowTalk();
                break;
            case "Sp_Icon_1":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                openWindowRewardType = ChapterStarRewardType.StarReward_6;
                CallbackShowUI delegateShowUI = ShowStarRewardWindow;
                _dataManager.OpenFunctionUI("ChapterStarRewardUI",null,delegateShowUI);
                break;
            case "Sp_Icon_2":
                openWindowRewardType = ChapterStarRewardType.StarReward_12;
                CallbackShowUI delegateShowUI2 = ShowStarRewardWindow;
                _dataManager.OpenFunctionUI("ChapterStarRewardUI", null, delegateShowUI2);
                break;
            case "Sp_Icon_3":
                openWindowRewardType = ChapterStarRewardType.StarReward_18;
                CallbackShowUI delegateShowUI3 = ShowStarRewardWindow;
                _dataManager.OpenFunctionUI("ChapterStarRewardUI", null, delegateShowUI3);
                break;
        }
    }
    /// <summary>
    /// Handles clicks inside a stage item; the sender's parent carries its CheckPointItem. The
    /// selection is recorded first, since requests, resets, dialogue and results all read it.
    /// </summary>
    public override void ButtonClick(string btnName, GameObject ogameobjcet)
    {
        curSelectCheckPointItemScript = ogameobjcet.transform.parent.GetComponent<CheckPointItem>();
        curSelectGameID = curSelectCheckPointItemScript.smallChapterDesc.game_id;
        // Static data comes from the item's game_id and the player record from the item itself.
        c_smallChapterDesc = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId(curSelectCheckPointItemScript.game_id);
        c_smallChapterDetailInfo = curSelectCheckPointItemScript.chapterinfor;

        // Btn starts the stage by its curType. PVE and quick fight block input, set bLogicInPVPUI
        // (which holds back header refreshes in Update) and send war type 2 or 3; a stage needing
        // a reset shows the reset prompt locally through DealError(35) without a request.
        if (btnName == "Btn")
        {
            StandardDataScript.GetInstance().CurChapterID = Chapterid;
            StandardDataScript.GetInstance().CurSmallChapterID = curSelectGameID;
            PVPManager.GetInstance().PerLevel = RoleManager.getInstance().GetGroupLv();
            PVPManager.GetInstance().PerExp = RoleManager.getInstance().GetGroupExp();

            switch (curSelectCheckPointItemScript.curType)
            {
                case WARTYPE.WARTYPE_PVE:
                    _dataManager.OpenBlocklayer(this.transform, UnityHelp.GetTipsStringById(138));
                    ChapterDataManager.GetInstance().bLogicInPVPUI = true;
                    SendWar((uint)Chapterid, (uint)curSelectGameID, 2);
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
                    break;
                case WARTYPE.WARTYPE_SPECIAL:
                    _dataManager.OpenBlocklayer(this.transform);
                    ChapterDataManager.GetInstance().bLogicInPVPUI = true;
                    SendWar((uint)Chapterid, (uint)curSelectGameID, 3);
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
                    break;
                case WARTYPE.WARTYPE_RESET:
                    DealError(35);
                    break;
            }
        }
        // ItemBg toggles the detail box: the previously expanded item is collapsed, the list
        // shifted so the clicked item sits at showpos, and the item is expanded only if it was
        // closed. curSelectIndex turns this_index into a list position: with notChallengeIndex 4,
        // this_index 4 is position 0 and this_index 1 is position 3.
        if (btnName == "ItemBg")
        {
            curSelectIndex = notChallengeIndex - ogameobjcet.transform.parent.GetComponent<CheckPointItem>().this_index;
            if (curSelectCheckPointItemScript.isShowDesc)
            {
                ResetDetailInfoList();
                AutoMakePoint();

            }
            else
            {
                ResetDetailInfoList();
                AutoMakePoint();
                ExpandDetailInfoList();
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
            }
            Scrollview.Press(false);
            preSelectIndex = curSelectIndex;
        }
    }

    /// <summary>
    /// Collapses the item expanded last and moves every item below it back up by smallcontentH plus
    /// its dark box height, e.g. 90 + 120 = 210 units. Nothing happens when nothing was selected or
    /// that item is already closed.
    /// </summary>
    private void ResetDetailInfoList()
    {
        if (preSelectIndex == -1)
            return;
        if (CheckPointItemList[preSelectIndex].GetComponent<CheckPointItem>().isShowDesc)
        {
            CheckPointItemList[preSelectIndex].GetComponent<CheckPointItem>().isShowDesc = false;
            CheckPointItemList[preSelectIndex].FindChild("ItemBg").GetComponent<UIPlayTween>().enabled = true;
            CheckPointItemList[preSelectIndex].FindChild("ItemBg").GetComponent<UIPlayTween>().Play(true);
            CheckPointItemList[preSelectIndex].FindChild("ItemBg").GetComponent<UIPlayTween>().enabled = false;
            int changeboxh = CheckPointItemList[preSelectIndex].FindChild("TextBox/Bg_Black").GetComponent<UISprite>().height;
            CheckPointItemList[preSelectIndex].FindChild("TextBox").gameObject.SetActive(false);
            for (int i = preSelectIndex + 1; i < CheckPointItemList.Count; i++)
            {
                CheckPointItemList[i].localPosition += new Vector3(0, smallcontentH + changeboxh, 0);
            }
        }
    }

    /// <summary>
    /// Moves all items by the same amount so the selected item lands at showpos's height: showpos.y
    /// -200 and item y -500 shift everything by +300. showpos then takes the item's position, so
    /// later clicks anchor to the same height.
    /// </summary>
    private void AutoMakePoint()
    {
        float deltaH = 0;
        if (curSelectIndex == -1)
            return;
        deltaH = showpos.y - CheckPointItemList[curSelectIndex].transform.localPosition.y; 
        for (int i = 0; i < CheckPointItemList.Count; i++)
        {
            CheckPointItemList[i].transform.localPosition += new Vector3(0.0f, deltaH, 0f);
        }
        showpos = CheckPointItemList[curSelectIndex].transform.localPosition;
    }

    /// <summary>
    /// Opens the selected item's detail box, fills its win condition and rewards, plays its tween
    /// and pushes every later item down by smallcontentH plus the dark box height, the reverse of
    /// ResetDetailInfoList. Does nothing if the box is already open.
    /// </summary>
    private void ExpandDetailInfoList()
    {
        if (curSelectIndex == -1)
            return;
        CheckPointItem itemscript = CheckPointItemList[curSelectIndex].GetComponent<CheckPointItem>();
        if (!itemscript.isShowDesc)
        {
            itemscript.isShowDesc = true;
            CheckPointItemList[curSelectIndex].FindChild("TextBox").gameObject.SetActive(true);
            itemscript.SetWinCondition();
            itemscript.SetWinWillReward();

            UIPlayTween playTween = CheckPointItemList[curSelectIndex].FindChild("ItemBg").GetComponent<UIPlayTween>();
            playTween.enabled = true;
            playTween.Play(true);
            playTween.enabled = false;
            int changeboxh = CheckPointItemList[curSelectIndex].FindChild("TextBox/Bg_Black").GetComponent<UISprite>().height;
            for (int i = curSelectIndex + 1; i < CheckPointItemList.Count; i++)
            {
                CheckPointItemList[i].transform.localPosition -= new Vector3(0.0f, smallcontentH + changeboxh, 0f);

            }
        }

    }

    /// <summary>
    /// Shows dialogue line talknum, on the left when talk_type is 0 and on the right otherwise. At
    /// most six lines are shown, and a line with talk_player_id 0 ends it early; at the end talknum
    /// resets, the dialogue hides and battle starts. checkpoint_talk must reach index talknum: six
    /// entries unless an earlier one has id 0.
    /// </summary>
    public void ShowTalk() {
        // Both sides are hidden first so only the current speaker's side is visible.
        HideTalkButtons();

        if (talknum < 6)
        {
            if (curSelectCheckPointItemScript != null)
            {
                if (curSelectCheckPointItemScript.smallChapterDesc.checkpoint_talk[talknum].talk_player_id == 0)
                {
                    talknum = 0;
                    DialogueUI.gameObject.SetActive(false);
                    EnterBattlefield();
                    return;
                }
				MainWindowManager.GetInstance().noMainBtnPage = false;
                NPCPlayerInfo _npc = StandardDataScript.GetInstance().GetNpcInfoByID((short)curSelectCheckPointItemScript.smallChapterDesc.checkpoint_talk[talknum].talk_player_id);

                if (curSelectCheckPointItemScript.smallChapterDesc.checkpoint_talk[talknum].talk_type == 0)
                {
                    Name_Label_L.text = _npc.player_name;
                    Talk_Label_L.text = curSelectCheckPointItemScript.smallChapterDesc.checkpoint_talk[talknum].talk_content;
                    var typewriter = Talk_Label_L.gameObject.GetComponent<TypewriterEffect>();
                    if (typewriter)
                    {
                        if (!typewriter.enabled)
                        {
                            typewriter.enabled = true;
                        }
                    }

                    // The speaker's head image loads in a coroutine by the NPC's image id.
                    StartCoroutine(_dataManager.LoadImgAndSetInSprite(_npc.head_img_id, Actor_Sprite_L, string.Empty, false));

                    Talk_Label_L.gameObject.SetActive(true);
                    Name_Label_L.gameObject.SetActive(true);
                    Sp_Bg_Name_L.gameObject.SetActive(true);
                    Sp_Arrow_L.gameObject.SetActive(true);
                    Actor_Sprite_L.gameObject.SetActive(true);
                    Actor_Bg_L.gameObject.SetActive(true);
                    HeadBox_Sprite_L.gameObject.SetActive(true);
                    ContentBox_Sprite_L.gameObject.SetActive(true);
                }
                else
                {
                    Name_Label_R.text = _npc.player_name;
                    Talk_Label_R.text = curSelectCheckPointItemScript.smallChapterDesc.checkpoint_talk[talknum].talk_content;
                    var typewriter = Talk_Label_R.gameObject.GetComponent<TypewriterEffect>();
                    if (typewriter)
                    {
                        if (!typewriter.enabled)
                        {
                            typewriter.enabled = true;
                        }
                    }

                    StartCoroutine(_dataManager.LoadImgAndSetInSprite(_npc.head_img_id, Actor_Sprite_R, string.Empty, false));

                    Talk_Label_R.gameObject.SetActive(true);
                    Name_Label_R.gameObject.SetActive(true);
                    Sp_Bg_Name_R.gameObject.SetActive(true);
                    Sp_Arrow_R.gameObject.SetActive(true);
                    Actor_Sprite_R.gameObject.SetActive(true);
                    Actor_Bg_R.gameObject.SetActive(true);
                    HeadBox_Sprite_R.gameObject.SetActive(true);
                    ContentBox_Sprite_R.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            talknum = 0;
            DialogueUI.gameObject.SetActive(false);
            EnterBattlefield();
        }
    }

    /// <summary>
    /// Hides every widget of both dialogue sides; the widgets must have been found in Init first.
    /// </summary>
    private void HideTalkButtons()
    {
        Talk_Label_L.gameObject.SetActive(false);
        Name_Label_L.gameObject.SetActive(false);
        Sp_Bg_Name_L.gameObject.SetActive(false);
        Sp_Arrow_L.gameObject.SetActive(false);
        Actor_Sprite_L.gameObject.SetActive(false);
        Actor_Bg_L.gameObject.SetActive(false);
        HeadBox_Sprite_L.gameObject.SetActive(false);
        ContentBox_Sprite_L.gameObject.SetActive(false);

        Talk_Label_R.gameObject.SetActive(false);
        Name_Label_R.gameObject.SetActive(false);
        Sp_Bg_Name_R.gameObject.SetActive(false);
        Sp_Arrow_R.gameObject.SetActive(false);
        Actor_Sprite_R.gameObject.SetActive(false);
        Actor_Bg_R.gameObject.SetActive(false);
        HeadBox_Sprite_R.gameObject.SetActive(false);
        ContentBox_Sprite_R.gameObject.SetActive(false);
    }
    //在战斗返回 挑战次数判断 
    private void DealError(short id)
    {
        // Shows the message for a server or local code. bLogicInPVPUI is cleared so header
        // refreshes resume. Codes 35, 74, 92, 29, 30 and 11 have their own handling; any other
        // shows its tip text in a prompt with a close button.
        _dataManager.CloseBlocklayer();
        STTipsText tip = StandardDataScript.GetInstance().GetTipsById(id);

        ChapterDataManager.GetInstance().bLogicInPVPUI = false;
        switch (id)
        {
            case 35://	小关重置
                // The price is that of the next reset (used count + 1). If the VIP reset limit is
                // already reached a note shows; else a paid reset shows a prompt filled with the
                // cost and the used count; else the prompt uses tip 114. E.g. 2 resets used with a
                // limit of 2 shows the note.
                Overall_time_info overall = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(c_smallChapterDetailInfo.hadReSetNum + 1);
                uint cost_diamond = overall.cost_diamond_reset;
                Vip_lv_info vipinfo = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());
                if(vipinfo.game_reset_times <= c_smallChapterDetailInfo.hadReSetNum)
                {
                    UnityHelp.ShowNoteUIByErrorID(this,129,null,this.transform,3.0f,true,false);
                }
                else if (cost_diamond > 0)
                {
                    string[] dialog_text = new string[2];
                    dialog_text[0] = cost_diamond.ToString();
                    dialog_text[1] = c_smallChapterDetailInfo.hadReSetNum.ToString();
                    UnityHelp.ShowPromptBoxByErrorID(this, tip.tips_id, tip.tips_id, dialog_text, null, PROMPTBOXTYPE.ONLY_CLOSE);
                }
                else
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, tip.tips_id, 114, null, null, PROMPTBOXTYPE.ONLY_CLOSE);
                }
                break;
            case 74:
                UnityHelp.ShowPromptBoxByErrorID(this, tip.tips_id, tip.tips_id, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE, -1, -1, UnityHelp.GetTipsStringById(1020),UnityHelp.GetTipsStringById(1021));
                break;
            case 92:
                UnityHelp.ShowNoteUIByErrorID(this, tip.tips_id, null, null, 2.0f, true, false);
                break;
            // Code 29 shows a note and opens the buy window set to PHYSICAL.
            case 29:
                UnityHelp.ShowNoteUIByErrorID(this, 13029, null, null, 2.0f, true, false);
                MainBuyManager.GetInstance().SetBuyType(moneyType.PHYSICAL);
                _dataManager.OpenFunctionUI("BuyEnergyPhysicalUI");
                break;
            // Code 30 fills the prompt with the cost of one ENERGY purchase and the player's
            // energy times.
            case 30:
                string[] dialog_text2 = new string[2];
                dialog_text2[0] = MainBuyManager.GetInstance().GetCostNumByType(moneyType.ENERGY, 1).ToString();
                dialog_text2[1] = RoleManager.getInstance().GetPlayerEnergyTimes().ToString(); ;
                UnityHelp.ShowPromptBoxByErrorID(this, tip.tips_id, tip.tips_id, dialog_text2, null, PROMPTBOXTYPE.ONLY_CLOSE);
                break;
           
            case 11:
                UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029));
                break;
            default:
                UnityHelp.ShowPromptBoxByErrorID(this, tip.tips_id, tip.tips_id, null, null, PROMPTBOXTYPE.ONLY_CLOSE);
                break;
        }
    }

    /// <summary>
    /// Handles the button chosen in a prompt, matched by the tag it was opened with. Confirmed
    /// requests go through SendWar or MainBuyManager and their replies are handled in Update:
    /// resets via On_Reset, star-reward claims (war type 5 with the tier in openWindowRewardType)
    /// via On_getreward, and stamina purchases via the buy result.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch ((TipNum)msgTag)
        {
            case TipNum.SendReSet:
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    Debug.LogWarning("发送重置信息");
                    SendWar((uint)Chapterid, (uint)curSelectGameID, 4);
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
                }
                break;
            case TipNum.GetEARN:
                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        SendWar((uint)Chapterid, (uint)curSelectGameID, 5, openWindowRewardType);
                        break;
                    case PROMPTBOXTAG.CANCLE:
                        break;
                    case PROMPTBOXTAG.MIDDLE:
                        break;
                }
                break;
            case TipNum.BuyStamina:
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    // The purchase is only sent, and input blocked, when CheckAndSendBuyPack
                    // returns true.
                    if (MainBuyManager.GetInstance().CheckAndSendBuyPack(moneyType.PHYSICAL, 1))
                    {
                        _dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
                        MainBuyManager.GetInstance().SendBuyPack(moneyType.PHYSICAL, 1);
                    }
                }
                break;
            case TipNum.CardFull:
                // Each CardFull button opens a different UI; the two list views get parameters 2
                // and 4.
                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        _dataManager.OpenFunctionUI("PosTraining");
                        break;
                    case PROMPTBOXTAG.CANCLE:
                        _dataManager.OpenFunctionUI("PlayerChooseListUI", 2);
                        break;
                    case PROMPTBOXTAG.MIDDLE:
                        _dataManager.OpenFunctionUI("PlayerChooseListUI", 4);
                        break;
                }
                break;
            case TipNum.SkipToNextChapter:
                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        _dataManager.OpenFunctionUI("ChapterUI");
                        break;
                    case PROMPTBOXTAG.CANCLE:

                        break;
                    case PROMPTBOXTAG.MIDDLE:

                        break;
                }
                break;
            case TipNum.DiamondNotEnougth:
                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        _dataManager.OpenFunctionUI("Recharge_UI", 1);
                        break;
                    case PROMPTBOXTAG.CANCLE:
                        break;
                    case PROMPTBOXTAG.MIDDLE:
                        break;
                }
                break;
        }
    }

    private void showQuickFight(Hashtable args=null)
    {   
        if (c_smallChapterDesc != null)
        {
            Tournament_NodeUI.gameObject.SetActive(false);
            UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.CheckPointUI);
            if (curCardID > 0)
            {
                SelectCardButton.gameObject.SetActive(true);
                RetrunMain.gameObject.SetActive(false);
            }
            else
            {
                SelectCardButton.gameObject.SetActive(false);
                RetrunMain.gameObject.SetActive(true);
            }
            ChallengAgain.gameObject.SetActive(false);
            NPCTeamInformation teamInformation = StandardDataScript.GetInstance().GetNpcteamFormId(c_smallChapterDesc.npc_team_id);
            OffenseTeamName.text = RoleManager.getInstance().GetCurTeamName();
            if (teamInformation.teamid != -1) {
                DefenseTeamName.text = teamInformation.teamname;
            }
            
            short addExp = (short)(RoleManager.getInstance().GetGroupLv() * 10);
            short addMoney = (short)(c_smallChapterDesc.reward_gold * 1.5);
            m_tempExp = 0;
            m_totalExp = addExp;
            m_tempMoney = 0;
            m_totalMoney = addMoney;
            m_tempExpPercent = 0;
            m_totalExpPercent = 80;
            m_tempMoneyPercent = 0;
            m_totalMoneyPercent = 80;
            
            Debug.Log("addExp" + addExp);
            curexp = PVPManager.GetInstance().PerExp + (uint)addExp;   
            int maxexp = (int)StandardDataScript.GetInstance().GetTeamLvUpFormId((int)RoleManager.getInstance().GetGroupLv()).exp_required;
            Debug.Log("maxexp" + maxexp);
            isChangeExpBar = true;
            
            endExpbarvalue = (float)PVPManager.GetInstance().PerExp / maxexp;
            if (endExpbarvalue > 0.99f)
                endExpbarvalue = 0.01f;
            ExpBar.value = endExpbarvalue;
        
            TeamLevel.text = "Lv " + RoleManager.getInstance().GetGroupLv().ToString();
            endlv = (int)RoleManager.getInstance().GetGroupLv();
		}
        
    }


    private void PlayNumGrowAnimation()
    {
        if(m_tempExp < m_totalExp)
        {
            m_tempExp+=5;
        }
        if(m_tempExpPercent < m_totalExpPercent)
        {
            m_tempExpPercent++;
        }
        if(m_tempMoney < m_totalMoney)
        {
            m_tempMoney+=5;
        }
        if(m_tempMoneyPercent < m_totalMoneyPercent)
        {
            m_tempMoneyPercent++;
        }
        AddExp_Scale.text = "+" + m_tempExp.ToString();
        AddMoney_Scale.text = "+" + m_tempMoney.ToString();
        AddExp.text = "+" + m_tempExpPercent + "%";
        AddMoney.text = "+" + m_tempMoneyPercent + "%";
    }
    /// <summary>
    /// Unsubscribes the network handlers and destroys the stage items before leaving, then loads
    /// the loading scene with PVPScene as its target; AutoToShowUI asks for the chapter UI on the
    /// way back.
    /// </summary>
    private void EnterBattlefield()
    {
        ClearEvent();

        StandardDataScript.GetInstance().AutoToShowUI = MainSceneUI.Chapter_UI;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        Application.LoadLevel("LoadingSence");
    }



	/// <summary>
	/// Hides the other pages and subscribes Hide to OnUIPageHide, so a later page-hide event tears
	/// this screen down.
	/// </summary>
	public void Show(object param = null)
    {
        UnityEngine.Debug.Log("CheckPointUI's Real Show is Init()");
        UIPageManager.GetInstance().HideUiPages();
        ChapterDataManager.GetInstance().bLogicInPVPUI = false;
        UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(Hide);
        MainWindowManager.GetInstance().noMainBtnPage = true;
    }

    /// <summary>
    /// Unsubscribes itself and the network handlers, then destroys the whole object; showing the
    /// screen again needs a fresh Init.
    /// </summary>
    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(Hide);
        ClearEvent();
        base.gameObject.SetActive(false);
        Destroy(base.gameObject);
    }

    /// <summary>
    /// Writes the four header totals and plays the change animation when a value differs from the
    /// last one shown. A last value of 0 counts as first display, so a change from 0 does not
    /// animate. Diamonds and money of 10,000,000 or more are shown divided by 10,000 with the
    /// suffix from tip 1018: 12,345,678 shows 1234 and the suffix.
    /// </summary>
    private void UpdateMoneyInfo()
    {
        uint curDiamond = RoleManager.getInstance().GetPlayerDiamond();
        if (lastDiamond != 0 && lastDiamond != curDiamond)
        {
            UnityHelp.PlayValueChangeAnimation(Label_DiamondNum);
        }
        if (curDiamond >= 10000000)
        {
            Label_DiamondNum.text = ((int)(curDiamond / 10000)).ToString() + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            Label_DiamondNum.text = curDiamond.ToString();
        }
        lastDiamond = curDiamond;

        uint curMoney = RoleManager.getInstance().GetPlayerMoney();
        if (lastMoney != 0 && lastMoney != curMoney)
        {
            UnityHelp.PlayValueChangeAnimation(Label_MoneyNum);
        }
        if (curMoney >= 10000000)
        {
            Label_MoneyNum.text = ((int)(curMoney / 10000)).ToString() + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            Label_MoneyNum.text = curMoney.ToString();
        }
        lastMoney = curMoney;

        uint curEnergy = RoleManager.getInstance().GetPlayerEnergy();
        if (lastEnergy != 0 && lastEnergy != curEnergy)
        {
            UnityHelp.PlayValueChangeAnimation(Label_EnergyNum);
        }
        Label_EnergyNum.text = curEnergy.ToString();
        lastEnergy = curEnergy;

        uint curPhysical = RoleManager.getInstance().GetPlayerPhy();
        if (lastPhysical != 0 && lastPhysical != curPhysical)
        {
            UnityHelp.PlayValueChangeAnimation(Label_PhysicalNum);
        }
        Label_PhysicalNum.text = curPhysical.ToString();
        lastPhysical = curPhysical;
    }
    
    #region variable

    /// <summary>
    /// List positions of the current and previous clicked item; -1 means none, which the layout
    /// methods check before indexing.
    /// </summary>
    private int curSelectIndex = -1;
	private int preSelectIndex = -1;

	/// <summary>
	/// Height the clicked item is moved to; first set to the last built item's position.
	/// </summary>
	private Vector3 showpos;
	/// <summary>
	/// Added to the dark box height when an item expands or collapses.
	/// </summary>
	public float smallcontentH = 90.0f;
	private UIScrollView Scrollview;
    Transform itemsTable;

	/// <summary>
	/// Built items in display order, highest queue_no first; an item's position is
	/// notChallengeIndex - this_index.
	/// </summary>
	List<Transform> CheckPointItemList;

    NetWorkManager m_netManager;

    //界面变量
    private UILabel OffenseTeamName;
    private Transform OffenseTeamInfo;

    private UILabel DefenseTeamName;
    private Transform DefenseTeamInfo;

    private UILabel AddExp_Scale;
    private UILabel AddMoney_Scale;

    private UILabel TeamLevel;
    private UIProgressBar ExpBar;
    private Transform ChallengAgain;
    private UILabel AddExp;
    private UILabel AddMoney;
    /// <summary>
    /// Card id from the latest quick-fight reply; 0 means no card extraction.
    /// </summary>
    private uint curCardID = 0;
    private Transform RetrunMain;
    private Transform SelectCardButton;
    private CardControl m_CardControl;
    private CardSelect thiscard;
    /// <summary>
    /// Nonzero response code from a handler, shown and cleared by Update.
    /// </summary>
    private short backError = 0;
    int endlv;
    float endExpbarvalue;

    Transform[] ExpStar = new Transform[3];
    Transform[] MoneyStar = new Transform[3];
    bool isChangeExpBar;

    SelectClass selectcardClass;

    private uint curlv;
    private uint curexp;
    
    private int m_tempExp;
    private int m_totalExp;
    private int m_tempExpPercent;
    private int m_totalExpPercent;
    private int m_tempMoney;
    private int m_totalMoney;
    private int m_tempMoneyPercent;
    private int m_totalMoneyPercent;
    private bool isLvupPauseEffect = false;
    private int waitFrams = 0;
    Transform TeamLvUpUI;
    private string[] PosNameArr = { "控球后卫：", "得分后卫：", "小前锋：", "大前锋：", "中锋：" };

    #endregion
}
