/*
 * Runs the star player intimacy screen, which has three pages: a list to pick a star player, a
 * gift page that spends intimacy gift items on the picked player, and an exchange page that pairs
 * that player with a second one for a diamond cost. Button clicks start requests on the shared
 * StarPlayerDataManager and open a block layer. Update polls that manager's reply flags each
 * frame, closes the block layer and either plays success effects or shows an error note. Effect
 * callbacks then redraw the page. lastGameSceneUI records where the player came from, and it
 * decides both which star players the list offers and what a click on a list item does.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class StarPlayerUI : UIRootControl
{
    /// <summary>
    /// Signature of the completion callbacks handed to DataManager.PlayEffect, so a method runs
    /// when its effect ends.
    /// </summary>
    public delegate void CALLBACK();


    /// <summary>
    /// Scene-wide DataManager found on "_SceneManager" in InitUI; it supplies the block layer,
    /// effects, image loading and opening other function screens.
    /// </summary>
    private DataManager commonDataManager;
    /// <summary>
    /// Singleton holding the current selections, the request methods and the reply flags and error
    /// ids that Update polls.
    /// </summary>
    private StarPlayerDataManager starPlayerDataManager;

    private Transform mainUI;
    /// <summary>
    /// Hidden template row under MainUI; each star player row in the list is cloned from it.
    /// </summary>
    private Transform starPlayerChooseItemPrefab;
    /// <summary>
    /// Rows built by CreateStarPlayerItems; DestroyItems sets this to null when the list page
    /// closes.
    /// </summary>
    private List<Transform> starPlayerItems;
    private UIGrid itemsGrid;

    private Transform giveGiftUI;
    /// <summary>
    /// Most gift units one press of Btn_Send collects from the bag; UpdateRightBottom fills
    /// sendGiftListInfo until this total is reached.
    /// </summary>
    private int oneKeySendGiftTopLimit = 50;
    /// <summary>
    /// Running total of gift units already placed in sendGiftListInfo, compared against
    /// oneKeySendGiftTopLimit.
    /// </summary>
    private int curCollectSendNum;
    /// <summary>
    /// Payload for RequestSendGift: the capped bundle built by UpdateRightBottom, or a single entry
    /// when one gift item is clicked. PlayGiftItemsEffects also reads it to find which rows to
    /// animate.
    /// </summary>
    private List<PromptGoodsInfoStruct> sendGiftListInfo;
    /// <summary>
    /// Gift item rows in grid order. PlayGiftItemsEffects matches them to sendGiftListInfo entries
    /// by goods_guid.
    /// </summary>
    private List < Transform > giftItemsList ;

    /// <summary>
    /// True once the property rows for the current player exist. ShowGiveGiftUI clears it so the
    /// rows are rebuilt for a newly picked player.
    /// </summary>
    private bool isPropertyPanelInit;
    /// <summary>
    /// Whether the property panel is slid out; the Btn_Property handler flips it after starting the
    /// slide tween.
    /// </summary>
    private bool isPropertyPanelShowing;
    /// <summary>
    /// Property rows in the order GetPropertyItemIndex counts them, so a row index found there
    /// points at the matching row here.
    /// </summary>
    private List<Transform> propertyItems;

    public CALLBACK callBack;
    /// <summary>
    /// True from a successful gift reply until UpdateRightBottom finishes redrawing; while it is
    /// set, Btn_Send and gift item clicks do nothing.
    /// </summary>
    bool isGiveGiftSuccessEffectPlaying;

    private Transform exchangeUI;
    /// <summary>
    /// Diamond cost of one exchange, shown on Btn_Exchange and checked against the player's balance
    /// before the request is sent.
    /// </summary>
    private uint exchangeNeedDiamond = 50;
    /// <summary>
    /// True while the exchange success animation runs. The animation callback acts only if this is
    /// still set, so leaving the page early stops the redraw.
    /// </summary>
    bool isExchangeIntimacySuccessAnimationPlaying;


    /// <summary>
    /// Polls the two reply flags the data manager raises. Each flag and its error id are reset
    /// here, so a reply is handled exactly once. The block layer opened when the request was sent
    /// is closed whatever the result.
    /// </summary>
    void Update()
    {
        if (starPlayerDataManager.isRequestSendGiftMsgReturn)
        {
            starPlayerDataManager.isRequestSendGiftMsgReturn = false;
            commonDataManager.CloseBlocklayer();
            if (starPlayerDataManager.errorIdRequestSendGift == 0)
            {
                // Set on success, so Btn_Send and gift clicks stay blocked until
                // UpdateRightBottom clears it.
                isGiveGiftSuccessEffectPlaying = true;
                // Animates the sent items. The effect on the last entry calls
                // UpdateRightBottomCallback, which redraws the page and clears the busy flag.
                PlayGiftItemsEffects();

                // level change
                if (starPlayerDataManager.lvAdd > 0)
                {
                    // propertyItems exists only after ShowPropertyPanel has run, so the rows are
                    // re-coloured only once the panel has been built.
                    if (isPropertyPanelShowing || isPropertyPanelInit)
                    {
                        // Example: with intimacyLevel now 12 and lvAdd 3, the rows for levels 12,
                        // 11 and 10 turn from gray to green through SetPropertyItemInfo.
                        for (uint i = 0; i < starPlayerDataManager.lvAdd; i++)
                        {
                            // Each level gained re-colours its property row, walking down from the
                            // new level. Levels without a row are skipped.
                            star_intimacy_info lvInfo = StandardDataScript.GetInstance().GetStarIntimacyInfoByIntimacyLvAndPos(starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel - i,
                                    starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.position);
                            // Looks up the row index from the table rather than from the level
                            // number, because rows exist only for levels whose attribute_value is
                            // non-zero.
                            int row = GetPropertyItemIndex(lvInfo);
                            if (row >= 0 && row < propertyItems.Count)
                            {
                                SetPropertyItemInfo(propertyItems[row], lvInfo);
                            }
                        }
                    }
                }
            }
            else
            {
                // A non-zero error id is shown as a note. The busy flag was never set on this
                // path, so sending stays available.
                UnityHelp.ShowNoteUIByErrorID(this, (short)starPlayerDataManager.errorIdRequestSendGift, null, null);
            }
            starPlayerDataManager.errorIdRequestSendGift = 0;
        }

        if (starPlayerDataManager.isRequestExchangeExpMsgReturn)
        {
            starPlayerDataManager.isRequestExchangeExpMsgReturn = false;
            commonDataManager.CloseBlocklayer();

            if (starPlayerDataManager.errorIdRequestExchangeExp == 0)
            {
                // show success effect
                isExchangeIntimacySuccessAnimationPlaying = true;
                // The coroutine starts both card tweens and effects at once. The right card's
                // effect ends in PlayExchageAnimationCallback, which shows the success note and
                // redraws the page.
                StartCoroutine(PlayExchangeIntimacySuccessAnimation());
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)starPlayerDataManager.errorIdRequestExchangeExp, null, null);
            }
            starPlayerDataManager.errorIdRequestExchangeExp = 0;
        }
    }


    #region InitUI
    /// <summary>
    /// Looks up the scene objects and child transforms that the page methods use, and sets the
    /// fixed label texts. Show calls it before any page is opened, because every page method relies
    /// on these fields.
    /// </summary>
    void InitUI()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        starPlayerDataManager = StarPlayerDataManager.GetInstance();

        // title
       transform.FindChild("header/Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2112);

        starPlayerChooseItemPrefab = transform.FindChild("MainUI/StarPlayerChooseItem");  
        itemsGrid = transform.FindChild("MainUI/Scroll View/Grid").GetComponent<UIGrid>();
        mainUI = transform.FindChild("MainUI");

        giveGiftUI = transform.FindChild("GiveGiftUI");

        exchangeUI = transform.FindChild("ExchangeIntimacyUI");

        // button
        transform.FindChild("BtnList/Btn_GiveGift/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2113);
        transform.FindChild("BtnList/Btn_ExchangeIntimacy/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2114);
        giveGiftUI.FindChild("Btn_Change/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2115);
        giveGiftUI.FindChild("Btn_Send/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2116);
        giveGiftUI.FindChild("Btn_GoChapter/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2121);
        giveGiftUI.FindChild("Btn_GoShoppingCity/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2122);

        // Created here once per screen instance; UpdateRightBottom only clears and refills it.
        giftItemsList = new List < Transform > ();
    }

    /// <summary>
    /// Opens the screen. A stored selection (lastSelectUniqueId not 0) goes straight to the gift
    /// page; otherwise the pick list is shown first.
    /// </summary>
    public void Show(object param = null)
    {
        NetWorkManager.GetInstance().canReupdateFunctionUI = false;
        gameObject.SetActive(true);
        UIPageManager.GetInstance().HideUiPages();
        // Hide is registered so that a global page hide closes and destroys this screen. Hide
        // removes the handler itself, so the manager keeps no reference to the destroyed object.
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        InitUI();

        if (starPlayerDataManager.lastSelectUniqueId == 0)
        {
            ShowMainUI();
        }
        else
        {
            ShowGiveGiftUI();
        }
    }

    /// <summary>
    /// Clears the exchange partner to empty structs, whose unique_id reads as 0, so the next
    /// exchange page starts with an empty right card. It then unloads this screen's atlas and
    /// destroys the object.
    /// </summary>
    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        starPlayerDataManager.curSelectStarPlayerServerInfoToExchange = new Star_Player_Info();
        starPlayerDataManager.curSelectStarPlayerClientInfoToExchange = new star_players_info();
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("StarPlayerUIAtlas");
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
    #endregion

    #region MainUI
    /// <summary>
    /// Scales the list page to the screen and hides the gift/exchange tab buttons, because the list
    /// page is reached only while choosing a player.
    /// </summary>
    void ShowMainUI()
    {
        float[] fireScale = UnityHelp.GetFitScreenScale();
        mainUI.localScale = new Vector3(fireScale[0], fireScale[1], fireScale[2]);

        mainUI.gameObject.SetActive(true);
        transform.FindChild("BtnList").gameObject.SetActive(false);
        StartCoroutine(CreateStarPlayerItems());

        // Registering the page name lets IsPageOpenedByName in the Btn_Prev handler detect that
        // the list is showing.
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.StarPlayerMainUI);
    }

    void HideMainUI()
    {
        // Removes the rows before the page is hidden, so the next ShowMainUI builds a fresh list
        // without duplicates.
        DestroyItems();

        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.StarPlayerMainUI);
        transform.FindChild("MainUI").gameObject.SetActive(false);
    }


    /// <summary>
    /// Builds one row per owned star player, sorted by ToSortStarPlayerList. It does all its work
    /// before its single yield, so the rows exist right after StartCoroutine returns.
    /// </summary>
    IEnumerator CreateStarPlayerItems()
    {
        starPlayerItems = new List<Transform>();

        // Coming from the gift page or from another screen, the list is used to choose the gift
        // target, so every star player is listed.
        if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.StarPlayerGiveGiftUI ||
            starPlayerDataManager.lastGameSceneUI == GameSceneUI.PlayerUpUI ||
            starPlayerDataManager.lastGameSceneUI == GameSceneUI.PlayerStrengthUI ||
            starPlayerDataManager.lastGameSceneUI == GameSceneUI.BagListUI)
        {
            List<Star_Player_Info> starPlayerList = ToSortStarPlayerList(RoleManager.getInstance().m_myStarPlayerList);
            foreach (Star_Player_Info server_info in starPlayerList)
            {
                star_players_info client_info = StandardDataScript.GetInstance().GetStarPlayerBaseInfoByUniqueId(server_info.unique_id);
                Transform starPlayerItem = Instantiate(starPlayerChooseItemPrefab) as Transform;
                starPlayerItem.name = "StarPlayerChooseItem";
                starPlayerItem.parent = itemsGrid.transform;
                starPlayerItem.localScale = Vector3.one;
                starPlayerItem.localPosition = Vector3.zero;
                starPlayerItem.gameObject.SetActive(true);

                starPlayerItem.GetComponent<StarPlayerChooseItem>().SetItemInfo(server_info, client_info);

                starPlayerItems.Add(starPlayerItem);
            }
        }
        else if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.StarPlayerExchangeIntimacyUI)
        {
            List<Star_Player_Info> starPlayerList = ToSortStarPlayerList(RoleManager.getInstance().m_myStarPlayerList);
            foreach (Star_Player_Info server_info in starPlayerList)
            {
                // When choosing an exchange partner, the current gift target is left out so a
                // player can't be paired with itself.
                if (starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.unique_id != server_info.unique_id)
                {
                    star_players_info client_info = StandardDataScript.GetInstance().GetStarPlayerBaseInfoByUniqueId(server_info.unique_id);
                    Transform starPlayerItem = Instantiate(starPlayerChooseItemPrefab) as Transform;
                    starPlayerItem.name = "StarPlayerChooseItem";
                    starPlayerItem.parent = itemsGrid.transform;
                    starPlayerItem.localScale = Vector3.one;
                    starPlayerItem.localPosition = Vector3.zero;
                    starPlayerItem.gameObject.SetActive(true);

                    starPlayerItem.GetComponent<StarPlayerChooseItem>().SetItemInfo(server_info, client_info);

                    starPlayerItems.Add(starPlayerItem);
                }
            }
        }

        itemsGrid.Reposition();
        yield return null;
    }

    /// <summary>
    /// Bubble sort on max_quality, highest first by default, or lowest first when
    /// isSortByQualityReverse is set. It sorts the passed list in place and returns the same list,
    /// so callers passing RoleManager's list reorder that list. Example: qualities 3,5,4 become
    /// 5,4,3 after two passes. Equal qualities are never swapped, so their order is kept. The
    /// quality is looked up twice per comparison, once for each neighbour.
    /// </summary>
    List<Star_Player_Info> ToSortStarPlayerList(List<Star_Player_Info> starPlayerList, bool isSortByQualityReverse = false)
    {
        for (int i = 1; i < starPlayerList.Count; i++)
        {
            // sort by quality
            for (int j = 0; j < starPlayerList.Count - i; j++)
            {
                star_players_info star_player_info_first = StandardDataScript.GetInstance().GetStarPlayerBaseInfoByUniqueId(starPlayerList[j].unique_id);
                star_players_info star_player_info_second = StandardDataScript.GetInstance().GetStarPlayerBaseInfoByUniqueId(starPlayerList[j + 1].unique_id);
                if (isSortByQualityReverse ? (star_player_info_first.max_quality > star_player_info_second.max_quality) : (star_player_info_first.max_quality < star_player_info_second.max_quality))
                {
                    // swap
                    Star_Player_Info infoTemp = starPlayerList[j];
                    starPlayerList[j] = starPlayerList[j + 1];
                    starPlayerList[j + 1] = infoTemp;
                }
            }
        }

        return starPlayerList;
    }

    /// <summary>
    /// Destroy only removes objects at the end of the frame, so childCount is stable during the
    /// loop. DetachChildren then empties the grid at once, and repositionNow makes the grid lay
    /// itself out again.
    /// </summary>
    void DestroyItems()
    {
        for (int i = 0; i < itemsGrid.transform.childCount; i++)
        {
            Destroy(itemsGrid.transform.GetChild(i).gameObject);
        }
        itemsGrid.transform.DetachChildren();
        itemsGrid.repositionNow = true;

        starPlayerItems = null;
    }
    #endregion


    #region GiveGiftUI
    /// <summary>
    /// Builds the gift page for lastSelectUniqueId. If nothing was stored, the first owned star
    /// player is used, which needs a non-empty star player list. Both the server record and the
    /// table record of the target are cached on the data manager; the exchange page and the
    /// property rows read them later.
    /// </summary>
    void ShowGiveGiftUI()
    {
        if (starPlayerDataManager.lastSelectUniqueId == 0)
        {
            starPlayerDataManager.lastSelectUniqueId = RoleManager.getInstance().m_myStarPlayerList[0].unique_id;
        }

        starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift = RoleManager.getInstance().GetStarPlayerDataByUniqueId(starPlayerDataManager.lastSelectUniqueId);
        starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift = StandardDataScript.GetInstance().GetStarPlayerBaseInfoByUniqueId(starPlayerDataManager.lastSelectUniqueId);
        // Cleared so that opening the property panel builds rows for this player, not for one
        // picked earlier.
        isPropertyPanelInit = false;

        float[] fireScale = UnityHelp.GetFitScreenScale();
        giveGiftUI.localScale = new Vector3(fireScale[0], fireScale[1], fireScale[2]);

        giveGiftUI.gameObject.SetActive(true);
        transform.FindChild("BtnList").gameObject.SetActive(true);
        // Highlights the gift tab by giving it the sprite the exchange tab gets when that page is
        // active; ShowExchangeIntimacyUI swaps the two sprites.
        AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("BtnList/Btn_GiveGift").GetComponent<UISprite>(), "NAtlas", "btn_Normal_06", true);
        AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("BtnList/Btn_ExchangeIntimacy").GetComponent<UISprite>(), "NAtlas", "btn_Normal_07", true);

        // Guarded so that redrawing the page doesn't add the page name to the list twice.
        if (!UIPageManager.GetInstance().CurShowUIList.Contains(GameSceneUI.StarPlayerGiveGiftUI))
        {
            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.StarPlayerGiveGiftUI);
        }

        // A new list each time; UpdateRightBottom fills it with the one-press bundle.
        sendGiftListInfo = new List<PromptGoodsInfoStruct>();


        // left card
        giveGiftUI.FindChild("LeftCard/Level/Label").GetComponent<UILabel>().text = starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel.ToString();
        UISprite iconSprite = giveGiftUI.FindChild("LeftCard/Scroll View/Player").GetComponent<UISprite>();
        Task task = new Task(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.img_id, iconSprite));
        // The portrait is resized only after the image has loaded, so the fixed 384x510 size at
        // scale 0.68 is applied to the loaded sprite.
        task.Finished += (bool manual) =>
        {
            iconSprite.width = 384;
            iconSprite.height = 510;
            iconSprite.transform.localScale = 0.68f * Vector3.one;
        };
        giveGiftUI.FindChild("LeftCard/Label_Name").GetComponent<UILabel>().text = starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.star_player_name;
        StartCoroutine(LoadResourceAndShowTitle());
        // propertys
        StartCoroutine(CreateIntimacyBeneficiaryItems());
        StartCoroutine(UpdateRightBottom());


        giveGiftUI.FindChild("PropertyPanel/Btn_Property/Label").GetComponent<UILabel>().text = UnityHelp.BreakStringIntoLinesByLength(UnityHelp.GetTipsStringById(16014), 1);
    }

    /// <summary>
    /// Loads the RankingListUIAtlas bundle only if it isn't present yet, and shows the title only
    /// after the load, so the title never shows without its sprites.
    /// </summary>
    IEnumerator LoadResourceAndShowTitle()
    {
        if (!AssetsManager.GetInstance().IsExistUIAtlas("RankingListUIAtlas"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("RankingListUIAtlas", "ui/RankingListUIAtlas.unity3d", false));
        }
        Transform title = giveGiftUI.FindChild("RightTop/title");
        title.gameObject.SetActive(true);
        title.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2118) + "[-]";
    }

    /// <summary>
    /// Lists the player cards tied to the selected star player through
    /// GetPlayerBaseInfoListByUniqueIdAboveQuality with 4 as the quality bound, one row per card.
    /// </summary>
    IEnumerator CreateIntimacyBeneficiaryItems()
    {
        List<PlayerInfoBase> playerBaseInfoList = StandardDataScript.GetInstance().GetPlayerBaseInfoListByUniqueIdAboveQuality(starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.star_player_unique_id, 4);

        Transform beneficiaryItemPrefab = giveGiftUI.FindChild("RightTop/IntimacyBeneficiaryItem");
        UIGrid itemGrid = giveGiftUI.FindChild("RightTop/Grid").GetComponent<UIGrid>();
        foreach (PlayerInfoBase info in playerBaseInfoList)
        {
            Transform beneficiaryItem = Instantiate(beneficiaryItemPrefab) as Transform;
            beneficiaryItem.name = "IntimacyBeneficiaryItem";
            beneficiaryItem.parent = itemGrid.transform;
            beneficiaryItem.localScale = Vector3.one;
            beneficiaryItem.localPosition = Vector3.zero;
            beneficiaryItem.gameObject.SetActive(true);

            beneficiaryItem.GetComponent<IntimacyBeneficiaryItem>().SetItemInfo(info);
        }
        itemGrid.Reposition();

        yield return null;
    }

    /// <summary>
    /// Redraws the level, the experience bar and the gift grid, and rebuilds the one-press send
    /// bundle from the bag. It runs on first display and after every successful gift, and it clears
    /// the busy flag at its end.
    /// </summary>
    IEnumerator UpdateRightBottom()
    {
        // left card
        giveGiftUI.FindChild("LeftCard/Level/Label").GetComponent<UILabel>().text = starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel.ToString();

        Transform rightBottom = giveGiftUI.FindChild("RightBottom");
        // level
        rightBottom.FindChild("Level/Label").GetComponent<UILabel>().text = starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel.ToString();
        // exp
        if (starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel < 100)
        {
            star_intimacy_info curLevelIntimacyInfo = StandardDataScript.GetInstance().GetStarIntimacyInfoByIntimacyLvAndPos(starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel, starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.position);
            uint curExp = starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyExp;
            uint lvUpRequiredExp = curLevelIntimacyInfo.requeired_intimacy;
            float expPercent = curExp * 1.0f / lvUpRequiredExp;
            rightBottom.FindChild("Exp").GetComponent<UIProgressBar>().value = expPercent;
            rightBottom.FindChild("Exp/Label").GetComponent<UILabel>().text = curExp + "/" + lvUpRequiredExp;

            rightBottom.FindChild("NextLevel/Label").GetComponent<UILabel>().text = (starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel + 1).ToString();
            // odds_crit is scaled by 0.1 for display, so a table value of 125 shows as 12.5%.
            rightBottom.FindChild("Label_CurPossibility").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2117) + UnityHelp.COLORString_Green + (curLevelIntimacyInfo.odds_crit * 0.1f) + "%[-]";
        }
        else
        {
            // At level 100 or above there is no next level, so the level 99 requirement is shown
            // as a full bar (for example "120/120"), with 100 as the next level and a fixed 100%
            // chance.
            star_intimacy_info curLevelIntimacyInfo = StandardDataScript.GetInstance().GetStarIntimacyInfoByIntimacyLvAndPos(99, starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.position);
            uint lvUpRequiredExp = curLevelIntimacyInfo.requeired_intimacy;
            float expPercent = 1.0f;
            rightBottom.FindChild("Exp").GetComponent<UIProgressBar>().value = expPercent;
            rightBottom.FindChild("Exp/Label").GetComponent<UILabel>().text = lvUpRequiredExp + "/" + lvUpRequiredExp;

            rightBottom.FindChild("NextLevel/Label").GetComponent<UILabel>().text = 100.ToString();
            rightBottom.FindChild("Label_CurPossibility").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2117) + UnityHelp.COLORString_Green + "100%[-]";
        }

        // lvAdd is still set from the gift reply here; it is zeroed further down, so these
        // level-up effects play once per reply.
        if (starPlayerDataManager.lvAdd > 0)
        {
            commonDataManager.PlayEffect(giveGiftUI.FindChild("LeftCard/Level"), "FX_Intimacy_Heart", Vector3.zero, Vector3.one, 0, 4, true, "FX_Intimacy_Heart_Left");
            commonDataManager.PlayEffect(rightBottom.FindChild("Level"), "FX_Intimacy_Heart", Vector3.zero, Vector3.one, 0, 4, true, "FX_Intimacy_Heart_Right");
            commonDataManager.PlayEffect(giveGiftUI.FindChild("LeftCard/Scroll View/Player"), "FX_Card_LvUp_Fire", new Vector3(0, 137.4f, 0), new Vector3(1.08f, 2f, 1f), 0.1f, 1f, true, string.Empty);
        }

        // gift goods list
        Transform intimacyGiftItemPrefab = rightBottom.FindChild("IntimacyGiftItem");
        UIGrid intimacyGiftItemGrid = rightBottom.FindChild("GoodsScrollView/Grid").GetComponent<UIGrid>();
        // get bag list
        List<PromptGoodsInfoStruct> giftGoodsInfoList = starPlayerDataManager.GetIntimacyGiftGoodsInBagList();

        // The bundle and the row list are rebuilt from the current bag contents. Stale entries
        // would refer to items that were already spent.
        sendGiftListInfo.Clear();
        curCollectSendNum = 0;
        // clear all items
        for (int i = 0; i < intimacyGiftItemGrid.transform.childCount; i++)
        {
            Destroy(intimacyGiftItemGrid.transform.GetChild(i).gameObject);
        }
        intimacyGiftItemGrid.transform.DetachChildren();
        giftItemsList.Clear();

        // create item
        foreach (PromptGoodsInfoStruct goodsInfo in giftGoodsInfoList)
        {
            Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID (goodsInfo.goods_id);

            Transform intimacyGiftItem = Instantiate(intimacyGiftItemPrefab) as Transform;
            intimacyGiftItem.name = "IntimacyGiftItem";
            intimacyGiftItem.parent = intimacyGiftItemGrid.transform;
            intimacyGiftItem.localScale = Vector3.one;
            intimacyGiftItem.localPosition = Vector3.zero;
            intimacyGiftItem.gameObject.SetActive(true);

            intimacyGiftItem.GetComponent<IntimacyGiftItem>().SetItemInfo(goodsInfo,itemBaseInfo);

            giftItemsList.Add(intimacyGiftItem);

            // Example with a limit of 50 and bag stacks of 30, 15 and 20: the first two stacks go
            // in whole (total 45), and the third goes in as 5 units (total 50). Every later stack
            // is skipped. A whole stack is copied as is, while a partial entry is built field by
            // field, with goods_price taken from the item table's use_result_value.
            if (curCollectSendNum < oneKeySendGiftTopLimit)
            {
                PromptGoodsInfoStruct goodsInfoForSend = new PromptGoodsInfoStruct();
                if (curCollectSendNum + goodsInfo.goods_num <= oneKeySendGiftTopLimit)
                {
                    curCollectSendNum += goodsInfo.goods_num;
                    goodsInfoForSend = goodsInfo;
                }
                else
                {
                    goodsInfoForSend.goods_guid = goodsInfo.goods_guid;
                    goodsInfoForSend.goods_num = oneKeySendGiftTopLimit - curCollectSendNum;
                    goodsInfoForSend.goods_id = goodsInfo.goods_id;
                    goodsInfoForSend.goods_type = goodsInfo.goods_type;
                    goodsInfoForSend.goods_price = itemBaseInfo.use_result_value;

                    curCollectSendNum = oneKeySendGiftTopLimit;
                }
                sendGiftListInfo.Add(goodsInfoForSend);
            }
        }

        if (giftGoodsInfoList.Count > 0)
        {
            transform.FindChild("GiveGiftUI/RightBottom/ArrowLeft").gameObject.SetActive(true);
            transform.FindChild("GiveGiftUI/RightBottom/ArrowRight").gameObject.SetActive(true);
            giveGiftUI.FindChild("Btn_GoChapter").gameObject.SetActive(false);
            giveGiftUI.FindChild("Btn_GoShoppingCity").gameObject.SetActive(false);

            Transform Label_NoGift = giveGiftUI.FindChild("RightBottom/Label_NoGift");
            Label_NoGift.gameObject.SetActive(false);            
        }
        else
        {
            transform.FindChild("GiveGiftUI/RightBottom/ArrowLeft").gameObject.SetActive(false);
            transform.FindChild("GiveGiftUI/RightBottom/ArrowRight").gameObject.SetActive(false);
            // With an empty bag the send button is hidden and the buttons leading to the chapter
            // and shopping screens are shown instead.
            giveGiftUI.FindChild("Btn_Send").gameObject.SetActive(false);
            giveGiftUI.FindChild("Btn_GoChapter").gameObject.SetActive(true);
            giveGiftUI.FindChild("Btn_GoShoppingCity").gameObject.SetActive(true);

            Transform Label_NoGift = giveGiftUI.FindChild("RightBottom/Label_NoGift");
            Label_NoGift.gameObject.SetActive(true);
            Label_NoGift.GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2120) + "[-]";
        }

        // Zeroed after their last readers: UpdateRightBottomCallback shows expAdd before it starts
        // this coroutine, and the level-up effects above read lvAdd.
        starPlayerDataManager.lvAdd = 0;
        starPlayerDataManager.expAdd = 0;
        intimacyGiftItemGrid.Reposition();


        // Cleared last, so sends stay blocked until the new bundle and rows exist.
        isGiveGiftSuccessEffectPlaying = false;
        yield return null;
    }

    /// <summary>
    /// For each sent entry, plays a send effect on the first row with the same goods_guid. Effect
    /// names carry the row index so that effects running at the same time stay distinct. Only the
    /// last entry's effect carries the callback, so the page redraws once, after that effect.
    /// </summary>
    void PlayGiftItemsEffects()
    {
        for (int i = 0; i < sendGiftListInfo.Count; i++)
        {
            for (int j = 0; j < giftItemsList.Count; j++)
            {
                if (sendGiftListInfo[i].goods_guid == giftItemsList[j].GetComponent<IntimacyGiftItem>().goodsInfo.goods_guid)
                {
                    if (i == sendGiftListInfo.Count - 1)
                    {
                        CALLBACK callBack = UpdateRightBottomCallback;
                        commonDataManager.PlayEffect(giftItemsList[j], "FX_Intimacy_Gift_Send", Vector3.zero, Vector3.one, 0, 1.5f, true, "FX_Intimacy_Gift_Send" + j, true, null, callBack);
                    }
                    else
                    {
                        commonDataManager.PlayEffect(giftItemsList[j], "FX_Intimacy_Gift_Send", Vector3.zero, Vector3.one, 0, 1.5f, true, "FX_Intimacy_Gift_Send" + j);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows how much intimacy the gift gave, with the crit count if there was one. The note is
    /// shown before UpdateRightBottom starts, because that coroutine zeroes expAdd during its first
    /// step.
    /// </summary>
    void UpdateRightBottomCallback()
    {

        if (starPlayerDataManager.critNum == 0)
        {
            UnityHelp.ShowNoteUIByErrorID(this, 2136, new string[] { starPlayerDataManager.expAdd.ToString() });
        }
        else
        {
            UnityHelp.ShowNoteUIByErrorID(this, 2143, new string[] { starPlayerDataManager.expAdd.ToString(),starPlayerDataManager.critNum.ToString() });
        }
        StartCoroutine(UpdateRightBottom());
    }

    /// <summary>
    /// Tears the gift page down so that the next ShowGiveGiftUI builds everything fresh. Effects
    /// still running are destroyed and the busy flag is cleared, so a pending send doesn't leave
    /// the page locked.
    /// </summary>
    void HideGiveGiftUI()
    {
        if (isGiveGiftSuccessEffectPlaying)
        {
            isGiveGiftSuccessEffectPlaying = false;
            commonDataManager.DestroyAllEffects();
        }

        // clear all items
        Transform intimacyBeneficiaryItemContainer = giveGiftUI.FindChild("RightTop/Grid");
        for (int i = 0; i < intimacyBeneficiaryItemContainer.childCount; i++)
        {
            Destroy(intimacyBeneficiaryItemContainer.GetChild(i).gameObject);
        }
        intimacyBeneficiaryItemContainer.DetachChildren();

        Transform intimacyGiftItemGrid = giveGiftUI.FindChild("RightBottom/GoodsScrollView/Grid");
        for (int i = 0; i < intimacyGiftItemGrid.childCount; i++)
        {
            Destroy(intimacyGiftItemGrid.GetChild(i).gameObject);
        }
        intimacyGiftItemGrid.DetachChildren();

        // show property panel back
        giveGiftUI.FindChild("PropertyPanel").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.115f, 0);
        // clear all property items
        Transform propertyItemGrid = giveGiftUI.FindChild("PropertyPanel/PropertyAdd/Grid");
        for (int i = 0; i < propertyItemGrid.childCount; i++)
        {
            Destroy(propertyItemGrid.GetChild(i).gameObject);
        }
        propertyItemGrid.DetachChildren();
        isPropertyPanelShowing = false;

        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.StarPlayerGiveGiftUI);

        giveGiftUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the property rows on first use. It then tweens from 0 to 1 to slide the panel out, or
    /// from 1 to 0 to slide it back, over 0.2 s after a 0.1 s delay.
    /// </summary>
    IEnumerator ShowPropertyPanel(bool isShow)
    {
        // show all property list
        if (!isPropertyPanelInit)
        {
            isPropertyPanelInit = true;

            giveGiftUI.FindChild("PropertyPanel/Title").GetComponent<UILabel>().text = starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.star_player_name + UnityHelp.GetTipsStringById(16014);

            Transform propertyItemPrefab = giveGiftUI.FindChild("PropertyPanel/PropertyItem");
            UIGrid propertyItemGrid = giveGiftUI.FindChild("PropertyPanel/PropertyAdd/Grid").GetComponent<UIGrid>();

            propertyItems = new List<Transform>();

            foreach (star_intimacy_info info in StandardDataScript.GetInstance().GetStarIntimacyInfoList())
            {
                // Rows are kept only for this player's position and for levels whose
                // attribute_value is not 0. GetPropertyItemIndex must apply the same filter, or
                // its row numbers stop lining up with propertyItems.
                if (info.position == starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.position && info.attribute_value != 0)
                {
                    Transform propertyItem = Instantiate(propertyItemPrefab) as Transform;
                    propertyItem.parent = propertyItemGrid.transform;
                    propertyItem.localScale = Vector3.one;
                    propertyItem.localPosition = Vector3.zero;
                    propertyItem.gameObject.SetActive(true);

                    SetPropertyItemInfo(propertyItem, info);
                    propertyItems.Add(propertyItem);
                }
            }
            propertyItemGrid.Reposition();
        }

        // iTween calls UpdateCardAnchor by name on this object, so renaming that method breaks the
        // slide.
        iTween.ValueTo(giveGiftUI.FindChild("PropertyPanel").gameObject, iTween.Hash("from", isShow ? 0 : 1, "to", isShow ? 1 : 0, "time", 0.2f, "delay", 0.1f,
            "easeType", iTween.EaseType.easeOutQuad, "onupdate", "UpdateCardAnchor", "onupdatetarget", this.gameObject));

        yield return null;
    }

    /// <summary>
    /// Maps the tween value to the panel's anchor offset: value 0 gives 0.115 and value 1 gives
    /// about 0.24.
    /// </summary>
    void UpdateCardAnchor(float value)
    {

        UIAnchor cardAnchor = giveGiftUI.FindChild("PropertyPanel").GetComponent<UIAnchor>();
        cardAnchor.relativeOffset = new Vector2(0.12499999f * value + 0.115f, 0);
    }

    /// <summary>
    /// Counts the filtered rows in table order until it reaches the target's level, so the count
    /// equals that level's row position in propertyItems. It returns -1 when the level has no row.
    /// </summary>
    private int GetPropertyItemIndex(star_intimacy_info target)
    {
        int row = 0;
        foreach (star_intimacy_info info in StandardDataScript.GetInstance().GetStarIntimacyInfoList())
        {
            if (info.position == starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.position && info.attribute_value != 0)
            {
                if (info.intimacy_lv == target.intimacy_lv)
                {
                    return row;
                }
                row++;
            }
        }
        return -1;
    }

    /// <summary>
    /// The value is drawn green once the player's intimacy level has reached the row's level, and
    /// gray before that.
    /// </summary>
    void SetPropertyItemInfo(Transform item, star_intimacy_info info)
    {
        item.FindChild("Level/Label").GetComponent<UILabel>().text = info.intimacy_lv.ToString();
        Player_attribute_info attributeInfo = StandardDataScript.GetInstance().GetPlayerAttrById(info.attribute_id);
        item.FindChild("Label_Name").GetComponent<UILabel>().text = attributeInfo.attribute_name;

        item.FindChild("Label_Value").GetComponent<UILabel>().text = (starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel >= info.intimacy_lv ? UnityHelp.COLORString_Green : UnityHelp.COLORString_GRAY)
           + "+" + info.attribute_value + "[-]";
    }

    #endregion


    #region ExchangeIntimacyUI

    /// <summary>
    /// Draws the exchange page. The left card is the current gift target, and the right card is the
    /// chosen partner, or an add prompt when the partner's unique_id is 0.
    /// </summary>
    void ShowExchangeIntimacyUI()
    {
        float[] fireScale = UnityHelp.GetFitScreenScale();
        exchangeUI.localScale = new Vector3(fireScale[0], fireScale[1], fireScale[2]);

        exchangeUI.gameObject.SetActive(true);
        transform.FindChild("BtnList").gameObject.SetActive(true);
        // Swaps the two tab sprites relative to the gift page, marking this tab as active.
        AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("BtnList/Btn_GiveGift").GetComponent<UISprite>(), "NAtlas", "btn_Normal_07", true);
        AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("BtnList/Btn_ExchangeIntimacy").GetComponent<UISprite>(), "NAtlas", "btn_Normal_06", true);

        if (!UIPageManager.GetInstance().CurShowUIList.Contains(GameSceneUI.StarPlayerExchangeIntimacyUI))
        {
            UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.StarPlayerExchangeIntimacyUI);
        }


        // left card
        exchangeUI.FindChild("LeftCard/Level/Label").GetComponent<UILabel>().text = starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel.ToString();
        UISprite iconSprite = exchangeUI.FindChild("LeftCard/Scroll View/Player").GetComponent<UISprite>();
        Task task = new Task(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.img_id, iconSprite));
        task.Finished += (bool manual) =>
        {
            iconSprite.width = 384;
            iconSprite.height = 510;
            iconSprite.transform.localScale = 0.68f * Vector3.one;
        };
        UILabel nameLabel = exchangeUI.FindChild("LeftCard/Label_Name").GetComponent<UILabel>();
        nameLabel.text = starPlayerDataManager.curSelectStarPlayerClientInfoToSendGift.star_player_name;
        nameLabel.width = 190;
        nameLabel.transform.localPosition = new Vector3(-24.5f, -178.5f, 0);

        // right card
        GameObject spAdd = exchangeUI.FindChild("RightCard/Sp_Add").gameObject;
        GameObject nameObj = exchangeUI.FindChild("RightCard/Label_Name").gameObject;
        GameObject levelObj = exchangeUI.FindChild("RightCard/Level").gameObject;
        UISprite iconSpriteRight = exchangeUI.FindChild("RightCard/Scroll View/Player").GetComponent<UISprite>();
        // unique_id 0 means no partner is chosen. In that case the add sprite is shown, the prompt
        // label is widened and centred, the level is hidden and the portrait atlas is cleared.
        if (starPlayerDataManager.curSelectStarPlayerServerInfoToExchange.unique_id == 0)
        {
            spAdd.SetActive(true);
            UILabel label = nameObj.GetComponent<UILabel>();
            label.text = UnityHelp.GetTipsStringById(2123);
            label.width = 236;
            label.transform.localPosition = new Vector3(0, -178.5f, 0);
            levelObj.SetActive(false);
            iconSpriteRight.atlas = null;
        }
        else
        {
            spAdd.SetActive(false);
            Task taskRight = new Task(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(starPlayerDataManager.curSelectStarPlayerClientInfoToExchange.img_id, iconSpriteRight));
            taskRight.Finished += (bool manual) =>
            {
                iconSpriteRight.width = 384;
                iconSpriteRight.height = 510;
                iconSpriteRight.transform.localScale = 0.68f * Vector3.one;
            };

            UILabel label = nameObj.GetComponent<UILabel>();
            label.text = starPlayerDataManager.curSelectStarPlayerClientInfoToExchange.star_player_name;
            label.width = 190;
            label.transform.localPosition = new Vector3(-24.5f, -178.5f, 0);
            levelObj.SetActive(true);
            levelObj.transform.FindChild("Label").GetComponent<UILabel>().text = starPlayerDataManager.curSelectStarPlayerServerInfoToExchange.intimacyLevel.ToString();
        }

        // btn
        exchangeUI.FindChild("Btn_Exchange/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2124);
        exchangeUI.FindChild("Btn_Exchange/Pro_Pay/Label").GetComponent<UILabel>().text = exchangeNeedDiamond.ToString();
    }

    /// <summary>
    /// Replays both card rotation tweens from their start and puts an effect on each card. Only the
    /// right card's effect carries the completion callback.
    /// </summary>
    IEnumerator PlayExchangeIntimacySuccessAnimation()
    {
        Transform leftCard = exchangeUI.FindChild("LeftCard");
        TweenRotation tweenRotationLeft = leftCard.GetComponent<TweenRotation>();
        tweenRotationLeft.ResetToBeginning();
        tweenRotationLeft.PlayForward();
        commonDataManager.PlayEffect(leftCard, "FX_Intimacy_Card", new Vector3(320.8f, 0, 0), Vector3.one, 0, 6, true, "FX_Intimacy_Card_left");

        Transform rightCard = exchangeUI.FindChild("RightCard");
        TweenRotation tweenRotationRight = rightCard.GetComponent<TweenRotation>();
        tweenRotationRight.ResetToBeginning();
        tweenRotationRight.PlayForward();
        CALLBACK callBack = PlayExchageAnimationCallback;
        commonDataManager.PlayEffect(rightCard, "FX_Intimacy_Card", new Vector3(320.8f, 0, 0), Vector3.one, 0, 6, true, "FX_Intimacy_Card_right", true, null, callBack);

        yield return null;
    }

    /// <summary>
    /// Acts only if the flag is still set. HideExchangeIntimacyUI clears it, so an animation ending
    /// after the page has closed doesn't reopen the page.
    /// </summary>
    void PlayExchageAnimationCallback()
    {
        if (isExchangeIntimacySuccessAnimationPlaying)
        {
            isExchangeIntimacySuccessAnimationPlaying = false;

            UnityHelp.ShowNoteUIByErrorID(this, 2137, null);
            ShowExchangeIntimacyUI();
        }
    }

    /// <summary>
    /// Stops a running success animation: it destroys the effects and disables and rewinds both
    /// tweens, so the cards start upright next time. It also clears the partner selection.
    /// </summary>
    void HideExchangeIntimacyUI()
    {
        if (isExchangeIntimacySuccessAnimationPlaying)
        {
            isExchangeIntimacySuccessAnimationPlaying = false;

            commonDataManager.DestroyAllEffects();
            TweenRotation tweenRotationLeft = exchangeUI.FindChild("LeftCard").GetComponent<TweenRotation>();
            tweenRotationLeft.enabled = false;
            tweenRotationLeft.ResetToBeginning();

            TweenRotation tweenRotationRight = exchangeUI.FindChild("RightCard").GetComponent<TweenRotation>();
            tweenRotationRight.enabled = false;
            tweenRotationRight.ResetToBeginning();
        }

        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.StarPlayerExchangeIntimacyUI);
        starPlayerDataManager.curSelectStarPlayerServerInfoToExchange = new Star_Player_Info();
        starPlayerDataManager.curSelectStarPlayerClientInfoToExchange = new star_players_info();

        exchangeUI.gameObject.SetActive(false);
    }
    #endregion


    /// <summary>
    /// Handles taps by button name. Each tab opens its page only if that page isn't already open,
    /// so a repeated tap doesn't rebuild the same page.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);

        switch (btnName)
        {
            case "Btn_GiveGift":
                if (!UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.StarPlayerGiveGiftUI))
                {
                    HideExchangeIntimacyUI();
                    ShowGiveGiftUI();
                }
                break;

            case "Btn_ExchangeIntimacy":
                if (!UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.StarPlayerExchangeIntimacyUI))
                {
                    HideGiveGiftUI();
                    ShowExchangeIntimacyUI();
                }
                break;

            case "Btn_Property":
                // The new state is passed before the flag is flipped, so the first tap slides the
                // panel out.
                StartCoroutine(ShowPropertyPanel(!isPropertyPanelShowing));
                isPropertyPanelShowing = !isPropertyPanelShowing;
                break;

            case "Btn_Change":
                // Recording the gift page as the origin makes the list show all players, and a
                // pick there opens the gift page for the new target.
                starPlayerDataManager.lastGameSceneUI = GameSceneUI.StarPlayerGiveGiftUI;
                HideGiveGiftUI();
                ShowMainUI();
                break;

            case "Btn_Send":
                if (!isGiveGiftSuccessEffectPlaying)
                {
                    // The level 100 cap is checked on the client, so no request is sent for a
                    // maxed player.
                    if (starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel >= 100)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 2132, null);
                    }
                    else
                    {
                        // The block layer stays up until Update sees the reply flag and closes it.
                        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 0.2f, 100);
                        giveGiftUI.FindChild("RightBottom/ScrollBar").GetComponent<UIScrollBar>().value = 0;
                        starPlayerDataManager.RequestSendGift(starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.unique_id, sendGiftListInfo);
                    }
                }
                break;

            case "Btn_GoChapter":
                commonDataManager.OpenFunctionUI(FunctionUI.ChapterUI.ToString());
                break;

            case "Btn_GoShoppingCity":
                commonDataManager.OpenFunctionUI(FunctionUI.ShoppingCityUI.ToString());
                break;
            case "Btn_Prev":
                
                // The back target depends on the open page. From the gift page it goes to the
                // screen recorded in lastGameSceneUI, falling back to PlayerUpUI. From the list
                // page it returns to the gift or exchange page when the list was opened from one
                // of them.
                if (UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.StarPlayerGiveGiftUI))
                {
                    if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.PlayerUpUI)
                    {
                        commonDataManager.OpenFunctionUI(FunctionUI.PlayerUpUI.ToString());
                    }
                    else if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.PlayerStrengthUI)
                    {
                        commonDataManager.OpenFunctionUI(FunctionUI.PlayerStrenthUI.ToString());
                    }
                    else if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.BagListUI)
                    {
                        commonDataManager.OpenFunctionUI(FunctionUI.BagListUI.ToString());
                    }
                    else
                    {
                        commonDataManager.OpenFunctionUI(FunctionUI.PlayerUpUI.ToString());
                    }
                }
                else if (UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.StarPlayerExchangeIntimacyUI))
                {
                    commonDataManager.OpenFunctionUI(FunctionUI.PlayerUpUI.ToString());
                }
                else if (UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.StarPlayerMainUI))
                {
                    if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.PlayerUpUI)
                    {
                        commonDataManager.OpenFunctionUI(FunctionUI.PlayerUpUI.ToString());
                    }
                    else if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.PlayerStrengthUI)
                    {
                        commonDataManager.OpenFunctionUI(FunctionUI.PlayerStrenthUI.ToString());
                    }
                    else if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.StarPlayerGiveGiftUI)
                    {
                        HideMainUI();
                        ShowGiveGiftUI();
                    }
                    else if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.StarPlayerExchangeIntimacyUI)
                    {
                        HideMainUI();
                        ShowExchangeIntimacyUI();
                    }
                }
               
                break;

            case "RightCard":
                if (!isExchangeIntimacySuccessAnimationPlaying)
                {
                    // The exchange page is recorded as the origin, so the list leaves out the gift
                    // target and a pick sets the exchange partner.
                    starPlayerDataManager.lastGameSceneUI = GameSceneUI.StarPlayerExchangeIntimacyUI;
                    HideExchangeIntimacyUI();
                    ShowMainUI();
                }
                break;

            case "Btn_Exchange":
                if (isExchangeIntimacySuccessAnimationPlaying)
                {
                    return;
                }
                // Checks run in order: a partner must be chosen, the two players can't both be at
                // intimacy level 0, and the balance must cover exchangeNeedDiamond. Only then is
                // the request sent.
                if (starPlayerDataManager.curSelectStarPlayerServerInfoToExchange.unique_id == 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2134, null);
                }
                else if (starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel == 0 && starPlayerDataManager.curSelectStarPlayerServerInfoToExchange.intimacyLevel == 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2154, null);
                }
                else if (exchangeNeedDiamond > 0 && RoleManager.getInstance().GetPlayerDiamond() < exchangeNeedDiamond)
                {
                    // Tag 11 is the prompt that PromptBoxResponse answers by opening the recharge
                    // screen.
                    UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                }
                else
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 0.2f, 100);
                    starPlayerDataManager.RequestStarPlayerExchangeExp(starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.unique_id, starPlayerDataManager.curSelectStarPlayerServerInfoToExchange.unique_id);
                }
                break;
        }
    }

    /// <summary>
    /// Only prompt tag 11 from the exchange diamond check is handled; confirming it opens the
    /// recharge screen, and any other answer does nothing.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if (msgTag == 11)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.DETERMINE:
                    commonDataManager.OpenFunctionUI("Recharge_UI", 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Handles taps on cloned rows, where the tapped object carries the row's data.
    /// </summary>
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        base.ButtonClick(btnName, gameobjcet);

        switch (btnName)
        {
            case "StarPlayerChooseItem":
                // The same origin test as in CreateStarPlayerItems decides whether the pick
                // becomes the gift target or the exchange partner.
                if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.StarPlayerGiveGiftUI ||
                    starPlayerDataManager.lastGameSceneUI == GameSceneUI.PlayerUpUI ||
                    starPlayerDataManager.lastGameSceneUI == GameSceneUI.PlayerStrengthUI ||
                    starPlayerDataManager.lastGameSceneUI == GameSceneUI.BagListUI)
                {
                    starPlayerDataManager.lastSelectUniqueId = gameobjcet.GetComponent<StarPlayerChooseItem>().server_info.unique_id;
                    HideMainUI();
                    ShowGiveGiftUI();
                }
                else if (starPlayerDataManager.lastGameSceneUI == GameSceneUI.StarPlayerExchangeIntimacyUI)
                {
                    starPlayerDataManager.curSelectStarPlayerServerInfoToExchange = gameobjcet.GetComponent<StarPlayerChooseItem>().server_info;
                    starPlayerDataManager.curSelectStarPlayerClientInfoToExchange = gameobjcet.GetComponent<StarPlayerChooseItem>().client_info;
                    HideMainUI();
                    ShowExchangeIntimacyUI();
                }
                break;

            case "IntimacyGiftItem":
                // Sends a single unit of the tapped gift in place of the bundle. sendGiftListInfo
                // is replaced, so PlayGiftItemsEffects animates just that row, and
                // UpdateRightBottom rebuilds the bundle afterwards.
                if (!isGiveGiftSuccessEffectPlaying)
                {
                    if (starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.intimacyLevel >= 100)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 2132, null);
                    }
                    else
                    {
                        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 0.2f, 100);

                        IntimacyGiftItem intimacyGiftItem = gameobjcet.GetComponent<IntimacyGiftItem>();
                        sendGiftListInfo.Clear();
                        curCollectSendNum = 0;
                        PromptGoodsInfoStruct goodsInfoForSend = new PromptGoodsInfoStruct();
                        goodsInfoForSend.goods_guid = intimacyGiftItem.goodsInfo.goods_guid;
                        goodsInfoForSend.goods_num = 1;
                        sendGiftListInfo.Add(goodsInfoForSend);
                        starPlayerDataManager.RequestSendGift(starPlayerDataManager.curSelectStarPlayerServerInfoToSendGift.unique_id, sendGiftListInfo);
                    }
                }
                break;
        }
    }
}
