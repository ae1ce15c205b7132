/*
 * Runs the challenge screen by checking, once per frame in Update, flags that singleton managers
 * set from network replies, and redrawing the matching part of the UI. Show wires up the managers,
 * hides the main content behind a block layer and starts a coroutine that loads three UI bundles
 * and then requests the opponent list. That reply makes Update clone one row per opponent and fill
 * in the player's own rank and stats. A countdown from ChallengeManager.GetRestTime turns the
 * rows' challenge buttons on or off through Reset. A paid reset goes from the button to a confirm
 * box, then PromptBoxResponse, then the isReset reply; Hide removes the page registration and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeUI : UIRootControl
{
    /// <summary>
    /// Found on _SceneManager in Show, like mainBuyMgr and m_challengeManager. Update reads all
    /// three, so Show must run before the first Update of an active object.
    /// </summary>
    private DataManager commonDataManager;
    private MainBuyManager mainBuyMgr;

    //排名
    public UISprite sp_rank_123;
    public UISprite sp_rank;
    public Transform trans_resetBtn;
    public Transform trans_rank;

    //Player Info UI
    public UILabel lb_Lv;
    public UILabel lb_name;
    public UILabel lb_strenth;
    public UILabel lb_energy;
    public UILabel lb_honor;
    public UILabel lb_countdown;

    private ChallengeManager m_challengeManager;

    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    /// <summary>
    /// True when the opponents' challenge buttons are on and the countdown is hidden. Only Reset
    /// writes it, and Update refreshes the countdown only while it is false.
    /// </summary>
    private bool isChallengeEnable;

	/// <summary>
	/// Each branch resets the flag it handles, so a reply is dealt with on one frame only. The
	/// scene-change branch returns early, so nothing else runs on that frame.
	/// </summary>
	void Update ()
    {
        if (ChallengeManager.GetInstance().isEnterPveScene)
        {
            ChallengeManager.GetInstance().isEnterPveScene = false;
            commonDataManager.CloseBlocklayer();
            EnterPVEScene(MainSceneUI.Challenge_UI);
            return;
        }

        #region 购买
        // An errorNo of -1 means no purchase reply is waiting; it is set back to -1 below after
        // any result.
        if (mainBuyMgr.errorNo != -1) //购买返回
        {
            if (mainBuyMgr.errorNo == 0)
            {
                // Only an energy purchase fills the goods struct; other buy types show it with its
                // default values.
                PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
                moneyType buyType = mainBuyMgr.GetBuyType();
                switch (buyType)
                {
                    case moneyType.ENERGY:
                        goods.goods_id = 60001;
                        goods.goods_type = 6;
                        goods.goods_num = (int)MainBuyManager.GetInstance().GetSuccessBuyNum();
                        break;

                    default:
                        break;
                }

                List<PromptGoodsInfoStruct> goodsList = new List<PromptGoodsInfoStruct>();
                goodsList.Add(goods);
                UnityHelp.ShowPromptBoxByGoods(this, 0, goodsList, null);

                mainBuyMgr.ResetBuyPanelInfo();
            }
            else if (mainBuyMgr.errorNo == 11)   //钻石不足
            {
                // The 11 passed first is the tag PromptBoxResponse checks to open Recharge_UI on
                // confirm. The reset replies below use the same tag.
                UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029));
            }
            else
            {
                string text = ErrorManger.GetTextByErrorNO(mainBuyMgr.errorNo);
                UnityHelp.ShowNoteUIByMsg(this, text, null, 2f, true, false);
            }
            mainBuyMgr.errorNo = -1;

            //关闭屏蔽层
            commonDataManager.CloseBlocklayer();
        }
        #endregion

        #region 竞技场数据
        // On a failed arena request, close the block layer opened for it and show the error. Then
        // set errorNo back to 0, the value the reset branch below treats as success.
        if (m_challengeManager.isGetError)
        {
            m_challengeManager.isGetError = false;
            commonDataManager.CloseBlocklayer();
            UnityHelp.ShowNoteUIByErrorID(this, (short)m_challengeManager.errorNo);
            m_challengeManager.errorNo = 0;
        }

        if (m_challengeManager.isGetPlayerInfo)
        {
            // Rows from an earlier reply are destroyed first, so a repeated reply, for example
            // after a network re-update, does not stack duplicate rows.
            ClearPlayerList();

            ShowUI(true);
            m_challengeManager.isGetPlayerInfo = false;
            // The template row is switched on only while it is cloned, so the copies start active,
            // and then it is switched off again. It keeps the name Item, so ClearPlayerList never
            // removes it.
            Transform go = transform.FindChild("Main/Center/ScrollView/Grid/Item");
            go.gameObject.SetActive(true);
            m_challengeManager.playerList.Sort(ChallengeManager.PlayerInfo.compare);

            // The player's own team is skipped: ten sorted entries that include the player give
            // nine rows.
            for (int i = 0; i < m_challengeManager.playerList.Count; ++i)
            {
                if (m_challengeManager.playerList[i].id == RoleManager.getInstance().GetCurTeamID())
                {
                    continue;
                }

                Transform item = Instantiate(go) as Transform;
                item.parent = m_grid.transform;
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;
                item.name = "ChallengePlayerItem";
                item.GetComponent<ChallengePlayerUI>().Init(m_challengeManager.playerList[i], transform);

            }
            go.gameObject.SetActive(false);

            m_grid.repositionNow = true;
            m_scrollView.ResetPosition();

            ShowMe();

            //关闭屏蔽层
            commonDataManager.CloseBlocklayer();

            // Rows start enabled when no time is left. While GetRestTime is still positive they
            // start disabled, with the countdown shown.
            Reset(m_challengeManager.GetRestTime() <= 0?true:false);
        }

        #endregion

        #region 体力值刷新
        if (RoleManager.getInstance().isRefreshPlayerInfo)
        {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            lb_energy.text = RoleManager.getInstance().GetPlayerEnergy().ToString();
        }

        // After a network re-update the opponent list is requested again. This block layer gets an
        // empty message, unlike the one opened in Show.
        if (NetWorkManager.GetInstance().canReupdateFunctionUI)
        {
            NetWorkManager.GetInstance().canReupdateFunctionUI = false;
            m_challengeManager.SendRequestPlayerInfo();

            commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty);
        }
        #endregion

        #region 倒计时
        // If the time runs out while buttons are disabled, Reset(true) turns them on. The check
        // below then sees isChallengeEnable true, so the countdown stops updating on that same
        // frame.
        int restTime = m_challengeManager.GetRestTime();
        if (restTime <= 0)
        {
            if (!isChallengeEnable)
            {
                Reset(true);
            }
        }
        
        if (!isChallengeEnable)
        {
            // This is only reached with restTime above zero, because a value of zero or less has
            // just switched to enabled, so the uint cast keeps the value. The fill is
            // restTime/300: 150 gives 0.5 and 300 gives a full circle.
            trans_resetBtn.FindChild("TimeCircle").GetComponent<UISprite>().fillAmount = (float)restTime / 300f;
            lb_countdown.text = PublicFunction.GetInstance().FormatTimeString((uint)restTime);
        }

        
        #endregion

        #region 重置 回调
        // Reply to SendResetMsg. Success zeroes lastChallengeTime and turns the rows on. Errors 36
        // and 11 each open a confirm box tagged 11.
        if(m_challengeManager.isReset)
        {
            m_challengeManager.isReset = false;
            commonDataManager.CloseBlocklayer();
            if (m_challengeManager.errorNo == 0)
            {
                m_challengeManager.lastChallengeTime = 0;
                Reset(true);

            }else if (m_challengeManager.errorNo == 36)
            {
                UnityHelp.ShowPromptBoxByErrorID(this, 11, 26027, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029));

            }else if (m_challengeManager.errorNo == 11)
            {
                UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029));

            }
        }
        #endregion
    }

    /// <summary>
    /// Destroys only the clones named ChallengePlayerItem and leaves the template row in the grid.
    /// </summary>
    private void ClearPlayerList()
    {
        List<Transform> list = m_grid.GetChildList();
        for (int i = 0; i < list.Count; ++i)
        {
            if(list[i].name == "ChallengePlayerItem")
            {
                m_grid.RemoveChild(list[i]);
                Destroy(list[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Switches between challenge mode, where row buttons are on and the reset button and countdown
    /// are hidden, and cooldown mode, which is the reverse. Every grid child must carry
    /// ChallengePlayerUI, because the GetComponent result is used directly.
    /// </summary>
    private void Reset(bool isEnable)
    {
        isChallengeEnable = isEnable;
        trans_resetBtn.gameObject.SetActive(!isEnable);

        List<Transform> list = m_grid.GetChildList();
        for (int i = 0; i < list.Count; ++i )
        {
            list[i].GetComponent<ChallengePlayerUI>().EnableBtn(isEnable);
        }

        transform.FindChild("Main/Center/Info/CountDown").gameObject.SetActive(!isEnable);
    }

    #region 公共接口
    /// <summary>
    /// Entry point. It assigns the managers Update reads, so it must run before the first Update.
    /// Content stays hidden by ShowUI(false) and the block layer until the opponent list reply
    /// arrives.
    /// </summary>
    public void Show(object param = null)
    {

        //网络状态
        NetWorkManager.GetInstance().canReupdateFunctionUI = false;

        //初始化
        mainBuyMgr = MainBuyManager.GetInstance();
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(136));   //小屏蔽层,加速数据传输

        //展示部分初始化
        ResetLabel();
        ShowUI(false);


        //兼容底下的模式界面
        gameObject.SetActive(true);
        UIPageManager.GetInstance().HideUiPages();
        // Hide is subscribed here and unsubscribed in Hide, so the page manager's hide event
        // closes this screen through Hide.
        UIPageManager.GetInstance().OnUIPageHide += this.Hide;

        m_challengeManager = ChallengeManager.GetInstance();

        //资源加载
        new Task(DynamicLoadPrefabs());

        // A ratio near 4:3 shrinks the centre panel. 1024x768 gives 1.333 and is scaled to 0.9,
        // while 16:9 gives 1.778, outside the window of 1.233 to 1.433.
        float ratio = (float)Screen.width / (float)Screen.height;
        if (Mathf.Abs(ratio - 1.333f) < 0.1f)
        {
            //ipad1
            transform.FindChild("Main/Center").localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }

        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ChallengeUI);
    }

    /// <summary>
    /// Shows or hides the four content groups together; they are hidden while data loads.
    /// </summary>
    private void ShowUI(bool isShow)
    {
        transform.FindChild("Main/Center").gameObject.SetActive(isShow);
        transform.FindChild("Main/BtnGroup").gameObject.SetActive(isShow);
        transform.FindChild("Main/Top/Energy").gameObject.SetActive(isShow);
        transform.FindChild("Main/Top/Honor").gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 显示文本
    /// </summary>
    private void ResetLabel()
    {
        transform.FindChild("Main/Top/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18000);
        transform.FindChild("Main/BtnGroup/Sp_Rule_Btn/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18001);
        transform.FindChild("Main/BtnGroup/Sp_Rank_Btn/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18002);
        transform.FindChild("Main/BtnGroup/Sp_Record_Btn/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18003);
        transform.FindChild("RankBoard/ScrollView/Grid/Sp_GetMore/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18004);
        transform.FindChild("Main/Center/Info/CountDown/Lb_CountDown_Begin").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18019);
        transform.FindChild("Main/Center/Info/CountDown/Lb_CountDown_End").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18020);
    }

    /// <summary>
    /// Ranks above 3 show a number label. Ranks 1 to 3 use a sprite named rank_ plus the rank, so
    /// rank 2 uses rank_2, and a rank of 0 also takes this sprite branch.
    /// </summary>
    private void ShowMe()
    {
        uint currentRank = ChallengeManager.GetInstance().currentRank;
        if (currentRank > 3)
        {
            sp_rank_123.gameObject.SetActive(false);
            trans_rank.gameObject.SetActive(true);
            sp_rank.gameObject.SetActive(true);
            sp_rank.transform.FindChild("Lb_Rank").GetComponent<UILabel>().text = currentRank.ToString();
        }
        else
        {
            sp_rank_123.gameObject.SetActive(true);
            trans_rank.gameObject.SetActive(false);
            sp_rank.gameObject.SetActive(false);
            sp_rank_123.atlas = AtlasManager.GetInstance().GetAtlas("ChallengeCompetitionUIAtlas");
            sp_rank_123.spriteName = "rank_" + currentRank;
        }
        

        lb_Lv.text = RoleManager.getInstance().GetGroupLv().ToString();
        lb_name.text = RoleManager.getInstance().GetCurTeamName();
        lb_strenth.text = RoleManager.getInstance().GetTeamStrength().ToString();
        lb_energy.text = RoleManager.getInstance().GetPlayerEnergy().ToString();
        lb_honor.text = RoleManager.getInstance().getPlayerHonor().ToString();
    }

    /// <summary>
    /// Writes the rank's digits, lowest first, into Rank_0 to Rank_4, hides the unused ones and
    /// moves the group 8.5 right per digit. Rank 123 puts N_3, N_2 and N_1 in Rank_0 to Rank_2 and
    /// gives x = -42.5 + 3*8.5 = -17. Only the lowest five digits fit.
    /// </summary>
    private void ShowRank(uint rank)
    {
        Vector3 pos = new Vector3(-42.5f, 0, 0);

        for (int i = 0; i < 5; ++i)
        {
            if(rank > 0)
            {
                trans_rank.FindChild("Rank_" + i).GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                trans_rank.FindChild("Rank_" + i).GetComponent<UISprite>().spriteName = "N_" + ( rank % 10 );
                rank /= 10;
                trans_rank.FindChild("Rank_" + i).gameObject.SetActive(true);

                pos.x += 8.5f;
            }
            else
            {
                trans_rank.FindChild("Rank_" + i).gameObject.SetActive(false);
            }
        }
        trans_rank.localPosition = pos;
    }

    /// <summary>
    /// Leaves the page manager's list and event before destroying, so the hide event keeps no
    /// reference to this object. It also unloads the three atlases this screen uses.
    /// </summary>
    public void Hide()
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ChallengeUI);
        UIPageManager.GetInstance().OnUIPageHide -= this.Hide;

        gameObject.SetActive(false);
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("ChallengeCompetitionUIAtlas");
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("RankingListUIAtlas");
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("TournamenUIAtlas");
        Destroy(gameObject);
        
    }

    #endregion

    #region 按键回调

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Sp_HonorShop_Btn":            //荣誉商店
                {
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
                    commonDataManager.OpenFunctionUI("DailyActivityUI", 4);
                }
                break;

            //Btn Middle
            case "Sp_Rank_Btn":
                transform.FindChild("RankBoard").GetComponent<RankBoardUI>().Show();
                break;

            case "Sp_Record_Btn":
                transform.FindChild("RecordBoard").GetComponent<RecordBoardUI>().Show();
                break;

            case "Sp_Rule_Btn":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                transform.FindChild("RuleBoard").GetComponent<RuleBoardUI>().Show();
                break;

            case "Btn_BuyEnergy":
                // The buy type is set before the buy UI opens, so the purchase reply handled in
                // Update builds an energy prompt.
                MainBuyManager.GetInstance().SetBuyType(moneyType.ENERGY);
                commonDataManager.OpenFunctionUI("BuyEnergyPhysicalUI");
                break;

            case "Btn_Back":
                // The entrance UI opens before Hide destroys this object.
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("MatchEntranceUI");
                Hide();
                break;

            case "Btn_Restore":
                {
                    // resetTimes counts the cooldown clears already used, and the cost comes from
                    // the table row for the next clear. With a VIP allowance of 3 and 3 used,
                    // error 36 is shown. With 1 used, row 2's diamond cost is shown, and the 147
                    // tag makes PromptBoxResponse send the reset. A cost of 0 does nothing.
                    uint resetTimes = RoleManager.getInstance().GetChallengeCoolDownCount() ;
                    Overall_time_info overallInfo = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(resetTimes + 1);
                    uint cost = overallInfo.cost_diamond_clear_cd;

                    Vip_lv_info vipInfo = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());
                    if (vipInfo.clear_cd_times <= resetTimes)
                    {
                        //不可以购买
                        UnityHelp.ShowNoteUIByErrorID(this, 36, null, transform, 3f);
                    }
                    else if (cost > 0)
                    {
                        string[] paramList = new string[1];
                        paramList[0] = cost.ToString();
                        UnityHelp.ShowPromptBoxByErrorID(this, 147, 147, paramList, null, PROMPTBOXTYPE.ONLY_CLOSE);
                    }
                }
                break;
            default:
                break;
        }
    }

    #endregion

    #region 战斗处理

    /// <summary>
    /// Needs the PlayerInfoUI prefab that DynamicLoadPrefabs loads; if it is not loaded, the call
    /// only logs and returns. Each call adds a new instance under this screen.
    /// </summary>
    public void ShowPlayerInfo(ChallengeManager.PlayerInfo playerInfo)
    {
        GameObject rolePrefab = AssetsManager.GetInstance().GetUIObject("PlayerInfoUI");
        if (rolePrefab == null)
        {
            Debug.Log("加载好友信息界面失败");
            return;
        }
        Transform rolePrefabTransform = Instantiate(rolePrefab.transform) as Transform;
        rolePrefabTransform.parent = transform;
        rolePrefabTransform.localPosition = Vector3.zero;
        rolePrefabTransform.localScale = new Vector3(1, 1, 1);

        rolePrefabTransform.GetComponent<PlayerInfoUI>().Show(playerInfo);
    }

    #endregion

    #region 资源加载
    /// <summary>
    /// Loads each missing bundle in turn and sends the opponent-list request only after all three
    /// have finished.
    /// </summary>
    IEnumerator DynamicLoadPrefabs()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ChallengePlayerUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ChallengePlayerUI", @"sceneUI/MainUI/ChallengePlayerUI.unity3d"));
        }

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("PlayerInfoUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("PlayerInfoUI", @"sceneUI/MainUI/PlayerInfoUI.unity3d"));
        }

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", @"sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }

        m_challengeManager.SendRequestPlayerInfo();
    }
    #endregion

    #region 进入PVP

    /// <summary>
    /// Stores _autoToShowUI in StandardDataScript and sets PVPScene as the loading target before
    /// switching to LoadingSence.
    /// </summary>
    private void EnterPVEScene(MainSceneUI _autoToShowUI = MainSceneUI.NULL_UI)
    {
        StandardDataScript.GetInstance().AutoToShowUI = _autoToShowUI;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        Application.LoadLevel("LoadingSence");
    }
    #endregion


    #region 对话框，回调函数

    /// <summary>
    /// Only confirmations act. Tag 11 opens Recharge_UI, and tag 147 sends the reset request behind
    /// a block layer that the isReset branch in Update closes.
    /// </summary>
    override public void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if (resultTag != PROMPTBOXTAG.DETERMINE)
        {
            return;
        }

        //充值
        if (msgTag == 11)
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("Recharge_UI", 1);
        }
        else if (msgTag == 147)
        {
            m_challengeManager.SendResetMsg();
            commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(136));   //小屏蔽层,加速数据传输
        }
    }

    #endregion
}
