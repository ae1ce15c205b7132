/*
 * Runs the winter cup page as request-and-poll: a button opens a block layer and sends a request
 * through WinterCupDataMgr, and Update later sees the manager's flag for that reply, clears it,
 * closes the block layer and redraws. Show hooks Hide onto the page manager's hide event, and Hide
 * removes it before destroying the page, so each Show pairs with one Hide. RefreshView reads
 * everything from the manager: which buttons show, the entered teams, each round's names and the
 * current rival.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 冬季杯赛主界面：显示参赛球队、八强/四强/决赛/冠军各轮名单和本轮对手，
/// 可开始新一届杯赛、挑战对手（进入比赛场景）、直接胜利、查看排行、购买门票。数据在 WinterCupDataMgr 中。
/// </summary>
public class WinterGoldenCupUI : UIRootControl
{
    private DataManager _dataManager;
    private WinterCupDataMgr cupMgr;

    public void Show(object param = null)
    {
        gameObject.SetActive(true);
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += this.Hide;
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.WinterGoldenCupUI);

        // Looked up by object name on every Show; if no active "_SceneManager" exists,
        // GetComponent is called on null and this throws.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        cupMgr = WinterCupDataMgr.GetInstance();

        ticketInfo();
        RefreshView();
    }

    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("WinterGoldenCupAtlas");
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    void Update()
    {
        if (cupMgr == null)
            return;

        //杯赛开启返回
        if (cupMgr.INI)
        {
            // Each flag is cleared before it is handled, so one reply is handled once; the three
            // checks are independent, so replies that arrive in the same frame are all handled.
            cupMgr.INI = false;
            _dataManager.CloseBlocklayer();
            RefreshView();
        }

        //挑战返回，战报路径已设置
        if (cupMgr.getRequestChallenge)
        {
            cupMgr.getRequestChallenge = false;
            _dataManager.CloseBlocklayer();
            EnterPVEScene(MainSceneUI.WinterGoldenCupUI);
        }

        //直接胜利返回，显示奖励
        if (cupMgr.IRW)
        {
            cupMgr.IRW = false;
            _dataManager.CloseBlocklayer();
            // Reward rows from the win reply become prompt goods one for one; an empty reward list
            // shows no box but still refreshes the view.
            List<PromptGoodsInfoStruct> goodsList = new List<PromptGoodsInfoStruct>();
            foreach (win_gold_list item in cupMgr.m_winInfo.ls_item)
            {
                PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
                goods.goods_type = item.type;
                goods.goods_id = item.ItemId;
                goods.goods_num = item.Num;
                goodsList.Add(goods);
            }
            if (goodsList.Count > 0)
            {
                UnityHelp.ShowPromptBoxByGoods(this, 0, goodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE);
            }
            RefreshView();
        }
    }

    /// <summary>
    /// 刷新今天还能购买的门票次数
    /// </summary>
    public void ticketInfo()
    {
        // Reads the remaining buys for ACTIVITYNUM each time it is called; within this class only
        // Show calls it.
        transform.FindChild("Ticket/Lb_Times").GetComponent<UILabel>().text = MainBuyManager.GetInstance().GetBuyLeftTimes(moneyType.ACTIVITYNUM).ToString();
    }

    private void RefreshView()
    {
        // Start shows only when NewOrEndRace is true and Challenge and Win only when it is false,
        // so the two groups are never visible together.
        bool isNewOrEnd = cupMgr.NewOrEndRace();
        transform.FindChild("Btn_Start").gameObject.SetActive(isNewOrEnd);
        transform.FindChild("Btn_Challenge").gameObject.SetActive(!isNewOrEnd);
        transform.FindChild("Btn_Win").gameObject.SetActive(!isNewOrEnd);

        //参赛球队
        List<gold_cup_team_info> teamList = cupMgr.getWinterCupTeamInfo();
        Transform teams = transform.FindChild("Bracket/Teams");
        // The prefab's child count drives the rows: with 8 rows and 6 teams, rows 6 and 7 are
        // hidden, and teams beyond the row count are not shown.
        for (int i = 0; i < teams.childCount; i++)
        {
            Transform team = teams.GetChild(i);
            if (i < teamList.Count)
            {
                team.gameObject.SetActive(true);
                team.FindChild("Lb_Name").GetComponent<UILabel>().text = teamList[i].name;
                team.FindChild("Lb_Lv").GetComponent<UILabel>().text = teamList[i].lv.ToString();
            }
            else
            {
                team.gameObject.SetActive(false);
            }
        }

        //各轮名单
        SetStage("Bracket/Stage_8", (ushort)GOLD_CUP_TYPE.FIGHT_8);
        SetStage("Bracket/Stage_4", (ushort)GOLD_CUP_TYPE.FIGHT_4);
        SetStage("Bracket/Stage_2", (ushort)GOLD_CUP_TYPE.FIGHT_2);
        SetStage("Bracket/Stage_1", (ushort)GOLD_CUP_TYPE.FIGHT_1);

        //本轮对手
        gold_cup_team_info rival = cupMgr.getRivalIndex();
        UILabel rivalLabel = transform.FindChild("Rival/Lb_Name").GetComponent<UILabel>();
        // A negative index means there is no rival and blanks the label; ButtonClick uses the same
        // test.
        rivalLabel.text = rival.index < 0 ? string.Empty : rival.name;
    }

    /// <summary>
    /// Slot i of a stage shows the team whose id is entry i of that round's list, and slots without
    /// an entry or whose team index is negative are blanked. Example: a list of 2 ids on a stage
    /// with 4 slots fills slots 0 and 1 and blanks slots 2 and 3.
    /// </summary>
    private void SetStage(string path, ushort type)
    {
        List<ulong> idList = cupMgr.getRaceInfoByType(type);
        Transform stage = transform.FindChild(path);
        for (int i = 0; i < stage.childCount; i++)
        {
            UILabel label = stage.GetChild(i).FindChild("Lb_Name").GetComponent<UILabel>();
            if (i < idList.Count)
            {
                gold_cup_team_info info = cupMgr.getTeamInfoByID(idList[i]);
                label.text = info.index < 0 ? string.Empty : info.name;
            }
            else
            {
                label.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Called from Update once the challenge reply arrives; it stores the page for the main scene
    /// to reopen, then loads LoadingSence with PVPScene set as the level name.
    /// </summary>
    private void EnterPVEScene(MainSceneUI _autoToShowUI = MainSceneUI.NULL_UI)
    {
        // 比赛结束后主场景重新打开本界面
        StandardDataScript.GetInstance().AutoToShowUI = _autoToShowUI;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        Application.LoadLevel("LoadingSence");
    }

    public override void ButtonClick(string btnName)
    {
        // Every click, including an unknown name, plays the button sound first.
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);
        switch (btnName)
        {
            case "Btn_Start":
                // This block layer stays up until Update sees the matching reply flag; Ranking,
                // Ticket and Back only open other pages and use no block layer.
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                cupMgr.WinterGoldenCupReset();
                break;
            case "Btn_Challenge":
                // With no rival, Challenge and Win return before opening a block layer, so no
                // layer is left waiting for a request that was never sent.
                if (cupMgr.getRivalIndex().index < 0)
                    return;
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                cupMgr.ChallengeRival();
                break;
            case "Btn_Win":
                if (cupMgr.getRivalIndex().index < 0)
                    return;
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                cupMgr.WinRival();
                break;
            case "Btn_Ranking":
                _dataManager.OpenFunctionUI("WGCRankingUI");
                break;
            case "Btn_Ticket":
                _dataManager.OpenFunctionUI("WGCTicketUI", transform);
                break;
            case "Btn_Back":
                _dataManager.OpenFunctionUI("MatchEntranceUI");
                break;
        }
    }
}
