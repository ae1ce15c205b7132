/*
 * Builds and fills a ranking panel for the current selection activity. Show activates the panel
 * and runs InitUI, which sets the static labels and resolves curAcitivitySelectionInfo. InitUI
 * then starts one coroutine that places a preview card and another that lists the rewards. Show
 * also opens a block layer and asks SelectionDataManager for rank data. Update polls that
 * manager's bGetLimitSelectInfo flag and, once it is set, fills in the player's own rank and the
 * top rows from the first list in m_serverLimitSelectInfoList. Hide unloads the ranking atlas and
 * destroys the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectionRankUI : UIRootControl
{
    /// <summary>
    /// Found on the "_SceneManager" object in InitUI and used for the block layer, card setup and
    /// opening other UI.
    /// </summary>
    DataManager commonDataManager;
    /// <summary>
    /// Set in InitUI and read by the preview card, the reward filter and the preview buttons, so
    /// InitUI must run before any of them.
    /// </summary>
    SelectPlayer_Info curAcitivitySelectionInfo;

    /// <summary>
    /// A template row that is cloned once per rank. Each clone is set active, so the template's own
    /// active state does not affect the rows.
    /// </summary>
    Transform rankItem_prefab;

    void InitUI()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        rankItem_prefab = transform.FindChild("Sp_RightTop/SelectionRankItem") as Transform;

        //bg
        transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE +
                                                                UnityHelp.GetTipsStringById(2051) + "[-]";

        transform.FindChild("Sp_MyInfo/Label_MyRank").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2052);

        transform.FindChild("Sp_MyInfo/Label_MyTimes").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2054);

        //preview card
        transform.FindChild("Sp_Left/Btn_Preview/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2055) + "[-]";

        transform.FindChild("Sp_RightTop/Title/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2056);

        // Looks up the rank entry for the current activity ID, then the player info by that
        // entry's select_id. Both coroutines below depend on the result.
        Select_Rank_Info selectRankInfo = StandardDataScript.GetInstance().GetSelectRankInfoBySelectId(SelectionDataManager.GetInstance().curActivitySelectionID);
        curAcitivitySelectionInfo = StandardDataScript.GetInstance().GetSelectPlayerInfoBySelectId(selectRankInfo.select_id);
        // StartCoroutine runs the body right away until its first yield, so the card appears late
        // only when the bundle has to be loaded first.
        StartCoroutine(SetLeftPreviewCard());

        StartCoroutine(SetRightBottomRewardInfo());
    }

    IEnumerator SetLeftPreviewCard()
    {
        // Loads the bundle only when the asset is not cached yet, and waits for that load before
        // using it.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SelectCard"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectCard", "sceneUI/MainUI/SelectCard.unity3d", false));
        }

        var CardPrefab = AssetsManager.GetInstance().GetUIObject("SelectCard", string.Empty);
        var card = Instantiate(CardPrefab.gameObject, new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 1f)) as GameObject;

        // The parent is set first, so the scale and localPosition below are relative to Sp_Left.
        card.transform.parent = transform.FindChild("Sp_Left");
        card.transform.localScale = Vector3.one * 0.7f;
        card.transform.localPosition = new Vector3(0f, 60f, 0f);
        // ButtonClick has a "SelectCard" case that matches this name.
        card.transform.name = "SelectCard";
        card.transform.GetComponent<UISprite>().depth = 2;
        commonDataManager.SetCardInfoByModelId(card.transform, curAcitivitySelectionInfo.select_player_img_id, 1);


        var btnControlScript = card.AddComponent<UIButtonControl>();
        btnControlScript.uiRootControl = this;
        btnControlScript.bSendObject = false;
        // Turns the card's tweens off so they do not animate the alpha, scale or position that
        // were just set.
        card.GetComponent<TweenAlpha>().enabled = false;
        card.GetComponent<TweenScale>().enabled = false;
        card.GetComponent<TweenPosition>().enabled = false;


    }

    IEnumerator SetRightBottomRewardInfo()
    {
        List<Select_Rank_Info> selectRankInfoList = StandardDataScript.GetInstance().GetSelectRankInfoList();

        string resultRewardString = string.Empty;
        string wordPaiming = UnityHelp.GetTipsStringById(18007);
        string wordKeHuoDe = UnityHelp.GetTipsStringById(2045);
        // Only entries whose select_id matches the current activity add a line. Two matching
        // entries give two lines, each ending in a newline.
        foreach (Select_Rank_Info rewardInfo in selectRankInfoList)
        {
            if (rewardInfo.select_id == curAcitivitySelectionInfo.select_id)
            {
                Gift_reward_info gift_reward_info = StandardDataScript.GetInstance().GetGiftRewardById(rewardInfo.reward_gift_id);
                resultRewardString += "[978573]" + wordPaiming + "[-]  [695a43]" + rewardInfo.rank_details + "[-]"
                    + "  [978573]" + wordKeHuoDe + "[-] [695a43]" + gift_reward_info.gift_name + "[-]" + "\n";
            }
        }

        UILabel rewardLabel = transform.FindChild("Sp_RightBottom/Scroll View/Label_Reward").GetComponent<UILabel>();
        // The line limit and the collider are sized by the full list count. With 5 entries the
        // collider is 574 wide and 110 high, centred at (287, -55).
        rewardLabel.maxLineCount = selectRankInfoList.Count;
        rewardLabel.text = resultRewardString;
        rewardLabel.GetComponent<BoxCollider>().center = new Vector3(287, selectRankInfoList.Count * (-11), 0);
        rewardLabel.GetComponent<BoxCollider>().size = new Vector3(574, selectRankInfoList.Count * 22, 0);
        yield return null;
    }

    void Update()
    {
        // Checked every frame. The flag is cleared straight away, so each response is handled
        // once.
        if (SelectionDataManager.GetInstance().bGetLimitSelectInfo)
        {
            SelectionDataManager.GetInstance().bGetLimitSelectInfo = false;
            commonDataManager.CloseBlocklayer();
            StartCoroutine(UpdateMyRankInfo());
             // Rows are built only when at least one list exists. UpdateMyRankInfo handles the
             // empty case by itself.
             if (SelectionDataManager.GetInstance().m_serverLimitSelectInfoList.Count > 0)
            {
                StartCoroutine(UpdateRankItems());
            }

        }

    }

    IEnumerator UpdateRankItems()
    {
        //rank items
        int selectActivityNum = SelectionDataManager.GetInstance().m_serverLimitSelectInfoList.Count;
        // Only the first list is shown.
        List<GC_LIMIT_SELECT_INFO> oneActivitySelectRankInfoList = SelectionDataManager.GetInstance().m_serverLimitSelectInfoList[0];
        int length = oneActivitySelectRankInfoList.Count;

        // Caps the rows at 21: rank 1 in the top slot plus up to 20 in the grid.
        if (length > 21)
        {
            length = 21;
        }

        for (int i = 0; i < length; i++)
        {
            Transform rankItem = GameObject.Instantiate(rankItem_prefab) as Transform;
            rankItem.gameObject.SetActive(true);

            SetRankItemInfoByRankOrder(rankItem, i);
        }

        transform.FindChild("Sp_RightTop/ProgressBar").GetComponent<UIProgressBar>().value = 0f;

        yield return null;
    }

    void SetRankItemInfoByRankOrder(Transform rankItem, int order)
    {
        // Indexes the first list. The caller keeps order below that list's length.
        GC_LIMIT_SELECT_INFO gC_LIMIT_SELECT_INFO = SelectionDataManager.GetInstance().m_serverLimitSelectInfoList[0][order];


        

        // Rank 1 goes into its own slot at y 92.9 with wings and a gold frame. Ranks 2 and 3 go
        // into the grid with their own frame colours and sprites.
        if (order == 0)
        {
            rankItem.parent = transform.FindChild("Sp_RightTop");
            rankItem.localScale = Vector3.one;
            rankItem.localPosition = new Vector3(0f, 92.9f, 0f);

            rankItem.FindChild("bg_leftWing").gameObject.SetActive(true);
            rankItem.FindChild("bg_rightWing").gameObject.SetActive(true);

            rankItem.FindChild("freamwork").GetComponent<UISprite>().color = new Color(255.0f / 255.0f, 216.0f / 255.0f, 0.0f / 255.0f);
            AssetsManager.GetInstance().SetUIAtlas(rankItem.FindChild("rankNum").GetComponent<UISprite>(), "RankingListUIAtlas", "rank_1");
        }
        else if (order == 1)
        {
            rankItem.parent = transform.FindChild("Sp_RightTop/Scroll View/Grid");
            rankItem.localScale = Vector3.one;
            rankItem.FindChild("freamwork").GetComponent<UISprite>().color = new Color(222.0f / 255.0f, 222.0f / 255.0f, 222.0f / 255.0f);

            AssetsManager.GetInstance().SetUIAtlas(rankItem.FindChild("rankNum").GetComponent<UISprite>(), "RankingListUIAtlas", "rank_2");
        }
        else if (order == 2)
        {
            rankItem.parent = transform.FindChild("Sp_RightTop/Scroll View/Grid");
            rankItem.localScale = Vector3.one;
            rankItem.FindChild("freamwork").GetComponent<UISprite>().color = new Color(249.0f / 255.0f, 137.0f / 255.0f, 5.0f / 255.0f);

            AssetsManager.GetInstance().SetUIAtlas(rankItem.FindChild("rankNum").GetComponent<UISprite>(), "RankingListUIAtlas", "rank_3");
        }
        else
        {
            rankItem.parent = transform.FindChild("Sp_RightTop/Scroll View/Grid");
            rankItem.localScale = Vector3.one;
            // From rank 4 on, the frame atlas is cleared and the rank is drawn with number sprites
            // on a generic background.
            rankItem.FindChild("freamwork").GetComponent<UISprite>().atlas = null;
            AssetsManager.GetInstance().SetUIAtlas(rankItem.FindChild("rankNum").GetComponent<UISprite>(), "RankingListUIAtlas", "rank", true);

            int offsetY = 0;
            // This branch only sees order 3 or more. Orders 3 to 8 show the single digits 4 to 9,
            // and from order 9 (rank 10) offsetY becomes -6.
            if (order < 9)
            {
                offsetY = 0;
            }
            else
            {
                offsetY = -6;
            }

            // Shows order + 1, so order 3 displays 4.
            UnityHelp.CreateNumSpriteByValue(rankItem.FindChild("rankNum"), "NAtlas", "rank_", order + 1, "N_", 22, 22, 9, offsetY, 14, 0, 0, 1);
        }

        rankItem.FindChild("Label_name").GetComponent<UILabel>().text = gC_LIMIT_SELECT_INFO.name;

        rankItem.FindChild("Label_num").GetComponent<UILabel>().text = gC_LIMIT_SELECT_INFO.total_select_times + UnityHelp.GetTipsStringById(2060);

        // Runs after every row, so the grid layout includes each row as it is added.
        transform.FindChild("Sp_RightTop/Scroll View/Grid").GetComponent<UIGrid>().Reposition();
    }

    IEnumerator UpdateMyRankInfo()
    {
        // 0 means the team was not found, since ranks are 1-based.
        int order = 0;
        uint myTimes = 0;
        if (SelectionDataManager.GetInstance().m_serverLimitSelectInfoList.Count > 0)
        {
            List<GC_LIMIT_SELECT_INFO> oneActivitySelectRankInfoList = SelectionDataManager.GetInstance().m_serverLimitSelectInfoList[0];
            for (int i = 0; i < oneActivitySelectRankInfoList.Count; i++)
            {
                // The loop does not break, so if the team appears more than once, the last match
                // sets the rank.
                if (oneActivitySelectRankInfoList[i].team_guid == (ulong)RoleManager.getInstance().GetCurTeamID())
                {
                    order = i + 1;
                }
            }

            // Read only when a list exists. Otherwise myTimes stays 0.
            myTimes = SelectionDataManager.GetInstance().mySelectTotalTimes[0];
        }

        // An unranked team shows tip 2053 instead of a number. The times label is the same in both
        // branches.
        if (order == 0)
        {
            transform.FindChild("Sp_MyInfo/Value_MyRank").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2053);
            transform.FindChild("Sp_MyInfo/Value_MyTimes").GetComponent<UILabel>().text = myTimes + UnityHelp.GetTipsStringById(2060);
        }
        else
        {
            transform.FindChild("Sp_MyInfo/Value_MyRank").GetComponent<UILabel>().text = order.ToString();
            transform.FindChild("Sp_MyInfo/Value_MyTimes").GetComponent<UILabel>().text = myTimes + UnityHelp.GetTipsStringById(2060);
        }

        yield return null;
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);

        switch (btnName)
        {
            case "Btn_Close":
            // Close and Mask both lead to Hide.
            case "Mask": Hide(); break;

            case "SelectCard":
            case "Btn_Preview":
                {
                    // Uses the activity's player image id as a model id and opens the detail UI
                    // for that player.
                    PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerBaseDataByModleId(curAcitivitySelectionInfo.select_player_img_id);
                    commonDataManager.OpenFunctionUI("PlayerDetailInfoUI", playerInfo);
                }
                break;
        }
    }

    public void Show(object param = null)
    {
        gameObject.SetActive(true);

        // InitUI runs before the request, so the template row and the selection info are ready
        // when Update handles the response.
        InitUI();

        // Opened at the NGUI root and closed in Update once the response flag is seen.
        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
        SelectionDataManager.GetInstance().RequestLimitSelectInfo();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // The panel is destroyed after the atlas is unloaded, so after Hide a new instance is
        // needed to show it again.
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("RankingListUIAtlas");
        Destroy(gameObject);
    }
}
