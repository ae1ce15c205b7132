/*
 * Runs the club shop window: it lists the goods sold at the player's club level, rebuilds them
 * after server replies and reports each purchase. Show requests the item list only when
 * ShoppingCityDataManager has none cached; the bought info is requested either at once or after
 * the item list arrives. Update polls the manager's flags, chaining item info to bought info to a
 * grid rebuild, and it also handles buy results and player-info refreshes. CreateShopItems skips
 * time-limited goods outside their window and restores the saved scroll position, and
 * UpdateMoneyInfo shows the club contribution.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ClubShoppingCityUI : UIRootControl {

    ClubDataManager clubDataManager;
    DataManager commonDataManager;
    ShoppingCityDataManager shoppingCityDataManager;

    Transform shopItemScrollView;
    Transform shopItemPrefab;
    UIGrid shopItemGrid;
    /// <summary>
    /// Rows created by the last CreateShopItems call. A new list replaces it on each rebuild.
    /// </summary>
    List<GameObject> itemInstanceList;

    UIScrollBar scrollBar;
    /// <summary>
    /// Last scroll bar value. OnScrollBarValueChange keeps it, and each rebuild puts it back, so a
    /// rebuild keeps the scroll position.
    /// </summary>
    float curScrollBarValue;

    /// <summary>
    /// Contribution shown last time. It stays 0 until the first UpdateMoneyInfo call, which keeps
    /// the change animation from playing then.
    /// </summary>
    uint lastMyContribution;
    GameObject GO_Contribution;
    
    public void Show(object param = null)
    {
        InitUI();
        
        this.gameObject.SetActive(true);
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubShoppingCityUI);


        // With the item list cached, only the bought info is fetched and no block layer is opened.
        // Otherwise a block layer covers the item list request, and CreateShopItems closes it
        // after the rebuild.
        if (shoppingCityDataManager.shopCityServerInfoList.Count > 0)
        {
            shoppingCityDataManager.RequestShopCityAlreadyBuyInfo();
        }
        else
        {
            commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f);
            shoppingCityDataManager.RequestShopCityItemsInfo();
        }
    }

    void InitUI()
    {
        clubDataManager = ClubDataManager.GetInstance();
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        shoppingCityDataManager = ShoppingCityDataManager.GetInstance();

        transform.FindChild("header/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2268);
        transform.FindChild("header/Sp_Lv/Label").GetComponent<UILabel>().text = RoleManager.getInstance().MyClubLv.ToString();
        shopItemScrollView = transform.FindChild("Center/ScrollView");
        shopItemPrefab = shopItemScrollView.FindChild("ShoppingGoodsItem");
        shopItemGrid = shopItemScrollView.FindChild("Grid").GetComponent<UIGrid>();

        scrollBar = transform.FindChild("Center/ScrollBar").GetComponent<UIScrollBar>();
        // Keeps curScrollBarValue in step with the bar, so the position survives rebuilds.
        EventDelegate.Add(scrollBar.onChange, delegate { OnScrollBarValueChange(); });


        GO_Contribution = transform.FindChild("header/MoneyInfo/PayUI_contribution").gameObject;
    }

    public void Hide()
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubShoppingCityUI);
        // Raises the shared player-info refresh flag on RoleManager before the window is
        // deactivated and destroyed.
        RoleManager.getInstance().isRefreshPlayerInfo = true;

        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    void Update()
    {
        // An item-list reply is followed at once by the bought-info request. The grid is rebuilt
        // only when that second reply arrives.
        if (shoppingCityDataManager.isGetShopCityInfo)
        {
            shoppingCityDataManager.isGetShopCityInfo = false;

            shoppingCityDataManager.RequestShopCityAlreadyBuyInfo();
        }

        if (shoppingCityDataManager.isGetShopCityAlreadyBuyInfo)
        {
            shoppingCityDataManager.isGetShopCityAlreadyBuyInfo = false;

            DestroyItems();
            // Old rows are detached before the new ones are built.
            StartCoroutine(CreateShopItems(5));

            UpdateMoneyInfo();
        }

        if (shoppingCityDataManager.isGetBuyShopItemMsg)
        {
            shoppingCityDataManager.isGetBuyShopItemMsg = false;

            commonDataManager.CloseBlocklayer();

            // errorNum 0 means success. Values 1 to 3 map to notes 27007 to 27009 (errorNum +
            // 27006, so 2 gives 27008), and larger values are used as the note id itself.
            if (shoppingCityDataManager.errorNum <= 3)
            {
                if (shoppingCityDataManager.errorNum > 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, (short)(shoppingCityDataManager.errorNum + 27006));
                }
                else
                {
                    List<PromptGoodsInfoStruct> goodsInfoList = new List<PromptGoodsInfoStruct>();
                    GC_SEND_SHOP_ITEM shopItemServerInfo = shoppingCityDataManager.GetShopItemServerInfoByItemIndex(shoppingCityDataManager.itemIdBuy);
                    // Type 2 is a gift: its contents come from the gift table, and each count is
                    // multiplied by the bought quantity, so a gift with 5 of an item bought 3
                    // times lists 15. Any other type lists the single item with the bought
                    // quantity.
                    if (shopItemServerInfo.item_type == 2)    //礼包
                    {
                        goodsInfoList = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(shopItemServerInfo.item_id);
                        foreach (PromptGoodsInfoStruct goodsInfoStruc in goodsInfoList)
                        {
                            goodsInfoStruc.goods_num *= shoppingCityDataManager.itemBuyNum;
                        }
                    }
                    else
                    {
                        Item_Base_Info itemInfoBase = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(shopItemServerInfo.item_id);
                        PromptGoodsInfoStruct goodsInfoStruc = new PromptGoodsInfoStruct();
                        goodsInfoStruc.goods_id = itemInfoBase.item_id;
                        goodsInfoStruc.goods_type = itemInfoBase.item_type;
                        goodsInfoStruc.goods_num = shoppingCityDataManager.itemBuyNum;
                        goodsInfoList.Add(goodsInfoStruc);
                    }
                    // Shows the received goods in a confirm-only prompt, titled with tip 27010.
                    UnityHelp.ShowPromptBoxByGoods(this, 27010, goodsInfoList, null, PROMPTBOXTYPE.ONLY_DETERMINE, UnityHelp.GetTipsStringById(27010));

                    //talkingdata统计
                    if (shopItemServerInfo.item_type == 2) //礼包
                    {
                        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.ShoppingItem_.ToString() + shopItemServerInfo.item_id,
                        (uint)(1), shopItemServerInfo.actual_price);

                        foreach (PromptGoodsInfoStruct item in goodsInfoList)
                        {
                            if (item.goods_id == 30001)
                            {
                                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(item.goods_num, TalkingDataPlug.Reward.ShoppingCityBuy);
                                break;
                            }
                        }
                    }
                    else
                    {
                        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnPurchase(TalkingDataPlug.Consume.ShoppingItem_.ToString() + shopItemServerInfo.item_id,
                        (uint)(shoppingCityDataManager.itemBuyNum), shopItemServerInfo.actual_price);
                    }

                }
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)(shoppingCityDataManager.errorNum));
            }
        }

        // Cleared before use, so each raise of the flag updates the money label once.
        if (RoleManager.getInstance().isRefreshPlayerInfo)
        {
            RoleManager.getInstance().isRefreshPlayerInfo = false;

            UpdateMoneyInfo();
        }
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);

        switch (btnName)
        {
            case "Btn_Close":
                Hide();
                break;
            default:
                break;
        }
    }

    IEnumerator CreateShopItems(ushort goodsType)
    {
        // Current server time in seconds, narrowed to int and compared below with each item's
        // limit window.
        int curServerTimeLenFrom1970 = (int)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
        itemInstanceList = new List<GameObject>();
        // The goods on sale are the indices listed in sold_item for the player's club level. They
        // are split into strings and converted one by one, and a non-numeric entry makes
        // Convert.ToUInt32 throw.
        string[] goodsIndexArray = PublicFunction.GetInstance().GetSplitStr(StandardDataScript.GetInstance().GetClubLvUpInfoByLv(RoleManager.getInstance().MyClubLv).sold_item);
        for (int i = 0; i < goodsIndexArray.Length; i++)
        {
            uint goodsIndex = System.Convert.ToUInt32(goodsIndexArray[i]);
            GC_SEND_SHOP_ITEM shopItemInfo = shoppingCityDataManager.GetShopItemServerInfoByItemIndex(goodsIndex);
            // A non-zero limit_start_time marks a time-limited item, shown only when start < now <
            // time_limit. With start 1000 and time_limit 4600, now 2000 gives offset 1000 < 3600
            // and is shown, while now 4600 gives offset 3600 and is not. Items with start 0 are
            // always shown.
            if (shopItemInfo.limit_start_time != 0)
            {
                int timeOffset = curServerTimeLenFrom1970 - (int)shopItemInfo.limit_start_time;
                uint timeDuration = shopItemInfo.time_limit - shopItemInfo.limit_start_time;
                if (timeOffset > 0 && timeOffset < timeDuration)
                {
                    GameObject shopItemInstance = Instantiate(shopItemPrefab.gameObject) as GameObject;
                    shopItemInstance.transform.parent = shopItemGrid.transform;
                    shopItemInstance.transform.localScale = Vector3.one;
                    shopItemInstance.transform.localPosition = Vector3.zero;
                    shopItemInstance.SetActive(true);

                    // Sets the item's touch area to 95 by 95 on each clone.
                    shopItemInstance.transform.FindChild("ItemGoodsUI").GetComponent<BoxCollider>().size = new Vector3(95.0f, 95.0f, 0);
                    shopItemInstance.GetComponent<ShoppingGoodsItem>().SetShopItemInfo(shopItemInfo);

                    itemInstanceList.Add(shopItemInstance);
                }
            }
            else
            {
                GameObject shopItemInstance = Instantiate(shopItemPrefab.gameObject) as GameObject;
                shopItemInstance.transform.parent = shopItemGrid.transform;
                shopItemInstance.transform.localScale = Vector3.one;
                shopItemInstance.transform.localPosition = Vector3.zero;
                shopItemInstance.SetActive(true);

                shopItemInstance.transform.FindChild("ItemGoodsUI").GetComponent<BoxCollider>().size = new Vector3(95.0f, 95.0f, 0);
                shopItemInstance.GetComponent<ShoppingGoodsItem>().SetShopItemInfo(shopItemInfo);

                itemInstanceList.Add(shopItemInstance);
            }
           
        }

        // Restores the scroll position saved before the rebuild, then lays out the new rows.
        scrollBar.value = curScrollBarValue;
        shopItemGrid.Reposition();

        // Closes the block layer. Show opens one only when the item list had to be requested.
        commonDataManager.CloseBlocklayer();

        yield return null;
    }

    void OnScrollBarValueChange()
    {
        curScrollBarValue = scrollBar.value;
    }

    void DestroyItems()
    {
        // Destroy takes effect at the end of the frame, so childCount is stable in this loop and
        // every old row is visited. DetachChildren then empties the grid at once, so the new rows
        // are not mixed with the old ones.
        for (int i = 0; i < shopItemGrid.transform.childCount; i++)
        {
            Destroy(shopItemGrid.transform.GetChild(i).gameObject);
        }
        shopItemGrid.transform.DetachChildren();
		// Asks the NGUI grid to lay itself out again on its next update.
		shopItemGrid.repositionNow = true;
    }

    void UpdateMoneyInfo()
    {
        uint myContribution = RoleManager.getInstance().MyClubContribution;

        string contributionText = string.Empty;
        // From 10,000,000 upward, the value is shown in units of 10,000 with the suffix from tip
        // 1018, so 12,345,678 shows 1234 plus the suffix. Smaller values are shown in full.
        if (myContribution >= 10000000)
        {
            contributionText = ((int)(myContribution / 10000)).ToString() + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            contributionText = myContribution.ToString();
        }

        // The change animation plays only when an earlier value was recorded and differs. So the
        // first fill after opening, or a change from 0, does not animate.
        if (lastMyContribution != 0 && lastMyContribution != myContribution)
        {
            UnityHelp.PlayValueChangeAnimation(GO_Contribution.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        }
        GO_Contribution.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = contributionText;

        lastMyContribution = myContribution;
    }
}
