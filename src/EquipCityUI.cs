/*
 * Runs a two-tab shop window for goods types 3 and 4. It has a decorative character whose face,
 * cloth and hair-accessory sprites can be swapped, and a scrolling grid of item cells. Show stores
 * the goods type, registers Hide with the page manager and calls InitUI to resolve child
 * transforms and cache the tab layout. It then opens a blocking layer and asks the shop data
 * manager for either the item list or the already-bought counts. Update polls the data manager's
 * reply flags every frame: the item list triggers a bought-count request, bought counts rebuild
 * the grid through CreateShopItems, and a purchase reply shows an error note or a reward prompt.
 * curGoodsType and curScrollBarValue are shared by the grid builder, the tab buttons and the money
 * display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 仙灵商城
/// </summary>
public class EquipCityUI : UIRootControl
{
    #region Field

    private DataManager commonDataManager;                   //数值管理脚本
    private ShoppingCityDataManager _shopDataManager;        //商城数值管理脚本
    private UIGrid itemGrid = null;                          //_ Grid脚本
    private List<GameObject> itemInstanceList = null;        //生成的Item列表
    private Transform bgTransform = null;                    //背景Transform
    private Transform clothTransform = null;                 //衣服Transform
    private Transform faceTransform = null;                  //脸Transform
    /// <summary>
    /// Number of face toggles PlayFaceAnimation has done in the current flash run; it goes back to
    /// 0 when the run stops after three toggles.
    /// </summary>
    private int faceFlashTimes = 0;                          //瞬间一下计数
    private Transform hairCutTransform = null;               //配饰Transform
    private Transform tfEquipSoul = null;                    //装备之灵信息
    private Transform tfBingoCount = null;                   //宾果数信息
    private UIScrollBar scrollBar = null;                    //滚动条脚本
    /// <summary>
    /// Copied from the scroll bar on every change and written back after each grid rebuild, so a
    /// refresh from Update keeps the list position; a tab switch sets it to 0 before rebuilding.
    /// </summary>
    private float curScrollBarValue = 0f;                    //当前滚动条值

    /// <summary>
    /// Cloth stays within 1–4, face within 1–3 and accessory within 1–2, because ButtonClick draws
    /// them with Random.Range whose integer upper bound is exclusive; each starts at 1.
    /// </summary>
    private int curClothType = 1;            //当前衣服类型
    private int curFaceType = 1;             //当前脸类型
    private int curHairCutType = 1;          //当前配饰类型
    /// <summary>
    /// Either 3 or 4 in the branches below; it picks the active tab, the background, the price
    /// sprites, the money display and the close target.
    /// </summary>
    public int curGoodsType = 3;             //当前主题类型

    /// <summary>
    /// Slot arrays (positions, scales, text colours, sprite names) are indexed by display slot,
    /// where slot 0 is the selected look, while BtnTextList is indexed by button;
    /// SetCategoryButtonState maps buttons onto slots.
    /// </summary>
    private GameObject[] ButtonList = new GameObject[2];                    //Table Button数组
    private string[] BtnTextList = new string[2];                           //Table Button显示文本
    private Vector3[] ButtonPosList = new Vector3[2];                       //Table Button位置
    private Vector3[] ButtonScaleList = new Vector3[2];                     //Table Button放大倍率
    private string[] BtnTextColorList = new string[2];                      //Table Button文本颜色值
    private string[] BtnBgSpriteNameList = new string[2];                               //Table Button背景名字
    /// <summary>
    /// Duration passed to iTween for each tab's move and scale.
    /// </summary>
    private float moveTime = 1f;                                            //Table Button移动时间

    #endregion

    #region Function

    #region 界面生命周期函数

    //--初始化界面
    void InitUI()
    {
        //进行设置
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        _shopDataManager = ShoppingCityDataManager.GetInstance();
        var UIRoot = transform.FindChild("Windows_UI");
        var headerRoot = transform.FindChild("header");
        // Cells are parented under this grid; DestroyItems and CreateShopItems both work on its
        // children.
        itemGrid = UIRoot.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
        //界面标题
        headerRoot.FindChild("Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(27019);

        //ScrollBar
        scrollBar = UIRoot.FindChild("ScrollBar").GetComponent<UIScrollBar>();
        // The bar is zeroed before the change handler is added, so this reset does not pass
        // through OnScrollBarValueChange.
        scrollBar.value = 0f;
        EventDelegate.Add(scrollBar.onChange, () =>
        {
            OnScrollBarValueChange();
        });

        //--Bg
        bgTransform = UIRoot.FindChild("Bg/Bg_2");
        //--Role
        clothTransform = UIRoot.FindChild("Role/Cloth");
        faceTransform = UIRoot.FindChild("Role/Face");
        hairCutTransform = UIRoot.FindChild("Role/Haircut");
        //--Money
        tfEquipSoul = headerRoot.Find("MoneyInfo/PayUI_EquipSoul");
        tfBingoCount = headerRoot.Find("MoneyInfo/PayUI_Bingo");
        //背景设置
        SetBgType(curGoodsType);
        //衣服设置
        SetClothType(curClothType);
        //脸部设置
        SetFaceType(curFaceType);
        //配饰设置
        SetHairCutType(curHairCutType);
        //Table初始化
        ButtonList[0] = headerRoot.FindChild("CategoryBtnList/Btn_Category_1").gameObject;
        ButtonList[1] = headerRoot.FindChild("CategoryBtnList/Btn_Category_2").gameObject;
        BtnTextList[0] = UnityHelp.GetTipsStringById(27017);
        BtnTextList[1] = UnityHelp.GetTipsStringById(27018);

        // The tabs' positions, scales and sprite names as laid out in the scene become the two
        // slot looks, with black text for slot 0 and white for slot 1; SetCategoryButtonState
        // later moves whichever tab is active into the slot 0 look.
        ButtonPosList[0] = ButtonList[0].transform.position;
        ButtonPosList[1] = ButtonList[1].transform.position;
        ButtonScaleList[0] = ButtonList[0].transform.localScale;
        ButtonScaleList[1] = ButtonList[1].transform.localScale;
        BtnTextColorList[0] = UnityHelp.COLORString_BLACK;
        BtnTextColorList[1] = UnityHelp.COLORString_WHITE;
        BtnBgSpriteNameList[0] = ButtonList[0].GetComponent<UISprite>().spriteName;
        BtnBgSpriteNameList[1] = ButtonList[1].GetComponent<UISprite>().spriteName;
    }

    /// <summary>
    /// --显示界面,param为GoodsType
    /// </summary>
    /// <param name="param"></param>
    public void Show(System.Object param = null)
    {
        //保存商品类型
        curGoodsType = (int)param;
        //标记不刷新UI界面
        NetWorkManager.GetInstance().canReupdateFunctionUI = false;
        //节点打开
        gameObject.SetActive(true);
        //隐藏其他界面
        UIPageManager.GetInstance().HideUiPages();
        //注册隐藏委托
        UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(Hide);
        //记录显示的界面
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.EquipCityUI);
        //初始化UI
        InitUI();
        //显示阻挡层，蒙蔽网络消息
        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 0, 100);

        //如果已经商城有数据
        if (_shopDataManager.shopCityServerInfoList.Count > 0)
        {
            // The item list is already cached from an earlier opening, so only the per-item bought
            // counts are requested; Update rebuilds the grid when that reply flag is set.
            _shopDataManager.RequestShopCityAlreadyBuyInfo();
        }
        else
        {
            // The item list is empty, so it is fetched first; when its flag arrives, Update chains
            // the bought-count request, and the grid is built only after that.
            _shopDataManager.RequestShopCityItemsInfo();
        }

        //加载并播放欢迎音效
        StartCoroutine(LodadAndPlaySoundEffect());
    }

    /// <summary>
    /// --隐藏此界面
    /// </summary>
    public void Hide()
    {
        //移除隐藏委托
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(Hide);
        // Removes the grid cells before the window object is destroyed below.
        DestroyItems();
        //移除页面显示列表的数据
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.EquipCityUI);
        //卸载资源
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("ShoppingCityUIAtlas");
        // The Hide delegate was removed at the top of this method, so the page manager no longer
        // calls into this object once it is destroyed.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    //--加载并播放欢迎音效
    IEnumerator LodadAndPlaySoundEffect()
    {
        //判断是否已加载该音效
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_welcome"))
        {
            // Loads the bundle only when the clip is not cached yet, and waits for that load so
            // PlaySound runs after the clip exists.
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_welcome", "sound/sfx_welcome.unity3d"));
        }
        //播放欢迎音效
        UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_welcome");
    }

    //--更新函数
    void Update()
    {
        // Each flag is raised by the data manager when a reply arrives and is cleared here before
        // acting on it, so every reply is handled in exactly one frame.
        if (_shopDataManager.isGetShopCityInfo)
        {
            _shopDataManager.isGetShopCityInfo = false;
            _shopDataManager.RequestShopCityAlreadyBuyInfo();
        }
        if (_shopDataManager.isGetShopCityAlreadyBuyInfo)
        {
            _shopDataManager.isGetShopCityAlreadyBuyInfo = false;

            // Old cells are removed before the tabs are restyled and the grid is rebuilt from the
            // cached list with the new bought counts.
            DestroyItems();
            //分页按钮状态设置
            SetCategoryButtonState(curGoodsType);
            //创建当前类型的Item
            StartCoroutine(CreateShopItems((ushort)curGoodsType));
        }
        // Purchase reply: the block layer opened for the purchase is closed in every outcome. On
        // success a reward prompt is shown and the face flash runs through PlayFaceAnimation every
        // 0.2 units.
        if (_shopDataManager.isGetBuyShopItemMsg)
        {
            _shopDataManager.isGetBuyShopItemMsg = false;
            //关闭界面阻挡层
            commonDataManager.CloseBlocklayer();
            // errorNum 0 is success. Values 1–3 are turned into tip ids by adding 27006, so 2
            // becomes 27008, and larger values are shown directly as error ids.
            if (_shopDataManager.errorNum <= 3)
            {
                if (_shopDataManager.errorNum > 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, (short)(_shopDataManager.errorNum + 27006));
                }
                else
                {
                    List<PromptGoodsInfoStruct> goodsIndexInfoList = new List<PromptGoodsInfoStruct>();
                    // itemIdBuy and itemBuyNum are read from the data manager to describe what was
                    // just bought.
                    var shopItem = _shopDataManager.GetShopItemServerInfoByItemIndex(_shopDataManager.itemIdBuy);
                    // For a gift, the prompt lists the gift's contents with each count multiplied
                    // by the number bought; for example, a gift holding 5 of something bought 3
                    // times shows 15.
                    if (shopItem.item_type == 2)//礼包物品
                    {
                        goodsIndexInfoList = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(shopItem.item_id);
                        foreach (var iter in goodsIndexInfoList)
                        {
                            iter.goods_num = iter.goods_num * _shopDataManager.itemBuyNum;
                        }
                    }
                    else//杂项物品
                    {
                        // Any other type becomes one prompt entry whose count is the number
                        // bought.
                        var itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(shopItem.item_id);

                        PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
                        goodsInfo.goods_id = itemBaseInfo.item_id;
                        goodsInfo.goods_type = itemBaseInfo.item_type;
                        goodsInfo.goods_num = _shopDataManager.itemBuyNum;
                        goodsIndexInfoList.Add(goodsInfo);
                    }

                    //显示系统提示框（只显示“确认”按钮）
                    UnityHelp.ShowPromptBoxByGoods(this, 27010, goodsIndexInfoList, null, PROMPTBOXTYPE.ONLY_DETERMINE,
                                                    UnityHelp.GetTipsStringById(27010), 0);

                    //播放面部动画
                    InvokeRepeating("PlayFaceAnimation", 0.2f, 0.2f);
                }
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)_shopDataManager.errorNum);
            }
        }
        // When the network manager raises this flag, only the bought counts are re-requested; the
        // resulting reply flag then rebuilds the grid through the branch above.
        if (NetWorkManager.GetInstance().canReupdateFunctionUI)
        {
            //马上对界面进行刷新
            NetWorkManager.GetInstance().canReupdateFunctionUI = false;
            _shopDataManager.RequestShopCityAlreadyBuyInfo();
        }
    }

    #endregion

    #region ItemGrid操作函数

    /// <summary>
    /// //按钮类型状态切换
    /// </summary>
    /// <param name="pos">位置</param>
    void SetCategoryButtonState(int pos)
    {
        // Button index (pos + i - 1) % 2 takes slot i. For pos 3, button 0 takes slot 0 and button
        // 1 takes slot 1; for pos 4, button 1 takes slot 0 and button 0 takes slot 1, so the two
        // tabs swap places, sizes, text colours and backgrounds.
        for (int i = 0; i < 2; i++)
        {
            iTween.MoveTo(ButtonList[(pos + i - 1) % 2], ButtonPosList[i], moveTime);
            iTween.ScaleTo(ButtonList[(pos + i - 1) % 2], ButtonScaleList[i], moveTime);
            // Each button keeps its own label text but takes the slot's colour prefix, closed by
            // NGUI's "[-]" colour end tag.
            ButtonList[(pos + i - 1) % 2].transform.FindChild("Label").GetComponent<UILabel>().text = BtnTextColorList[i] + BtnTextList[(pos + i - 1) % 2] + "[-]";
            ButtonList[(pos + i - 1) % 2].GetComponent<UISprite>().spriteName = BtnBgSpriteNameList[i];
        }
    }

    /// <summary>
    /// --销毁界面上的所有item
    /// </summary>
    void DestroyItems()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during this
        // loop and every child is reached.
        for (int i = 0; i < itemGrid.transform.childCount; i++)
        {
            Destroy(itemGrid.transform.GetChild(i).gameObject);
        }
        // Detaching removes the cells from the grid at once, so a rebuild started in the same
        // frame, as in Update and ButtonClick, does not lay out cells that are still waiting to be
        // destroyed.
        itemGrid.transform.DetachChildren();
        itemGrid.repositionNow = true;
        // Stays null until CreateShopItems creates a new list.
        itemInstanceList = null;
    }

    /// <summary>
    /// //生成商城的每件物品
    /// </summary>
    /// <param name="goodsType">goods类型</param>
    /// <returns></returns>
    IEnumerator CreateShopItems(ushort goodsType)
    {
        // There is no yield before the final line, so all cells are built and the block layer is
        // closed during the StartCoroutine call itself.
        itemInstanceList = new List<GameObject>();
        // A template cell inside the window is cloned once for every item shown.
        Transform itemPrefab = transform.FindChild("Windows_UI/ShoppingGoodsItem");
        // The current game time is compared with each item's limit_start_time below.
        int curServerTimeLenFrom1970 = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
        // Only items whose item_type equals the requested goods type are shown; others in the
        // cached list are skipped.
        foreach (var info in _shopDataManager.shopCityServerInfoList)
        {
            //选择当前显示类型的物品
            if (info.item_type == goodsType)
            {
                //判断是否为限时物品
                if (info.limit_start_time != 0)
                {
                    // A timed item shows only while the elapsed time is strictly between 0 and its
                    // window. With start 1000 and time_limit 4600 the window is 3600: at time 2000
                    // the offset is 1000 and the item shows, and at 5000 the offset is 4000 and it
                    // is skipped.
                    int timeOffset = curServerTimeLenFrom1970 - (int)info.limit_start_time;
                    uint timeDuration = info.time_limit - info.limit_start_time;
                    //有效限时物品
                    if (timeOffset > 0 && timeOffset < timeDuration)
                    {
                        GameObject item = (GameObject)Instantiate(itemPrefab.gameObject);
                        item.transform.parent = itemGrid.transform;
                        item.transform.localScale = Vector3.one;
                        item.transform.localPosition = Vector3.zero;
                        item.SetActive(true);
                        // Sets the clickable area of the goods icon to 95 by 95 on each clone.
                        item.transform.FindChild("ItemGoodsUI").GetComponent<BoxCollider>().size = new Vector3(95, 95, 0);
                        SetShopItemInfo(item, info);
                        itemInstanceList.Add(item);
                    }
                }
                else//永久性物品
                {
                    GameObject item = (GameObject)Instantiate(itemPrefab.gameObject);
                    item.transform.parent = itemGrid.transform;
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                    item.SetActive(true);
                    item.transform.FindChild("ItemGoodsUI").GetComponent<BoxCollider>().size = new Vector3(95, 95, 0);
                    SetShopItemInfo(item, info);
                    itemInstanceList.Add(item);
                }
            }
        }
        //保存滚动条当前value
        scrollBar.value = curScrollBarValue;
        itemGrid.Reposition();
        transform.FindChild("Windows_UI/Scroll View").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        // Closes the block layer that Show opened for the initial load.
        commonDataManager.CloseBlocklayer();
        //更新金额状态
        UpdateMoneyInfo();
        yield return null;
    }

    /// <summary>
    /// //设置每个item上的信息
    /// </summary>
    /// <param name="item"></param>
    /// <param name="info"></param>
    void SetShopItemInfo(GameObject item, GC_SEND_SHOP_ITEM info)
    {
        // Price plate and currency icon sprites depend on the active tab (3 or 4); other values
        // leave the template's sprites as they are.
        var sp_curPrice = item.transform.Find("Sp_Price/Sp_curPrice");
        Transform sp_diamondIcon = sp_curPrice.transform.Find("Sp_diamondIcon");
        //@param 商店类型:3.装备之灵商店 4.宾果商店
        if (curGoodsType == 3)
        {
            sp_curPrice.GetComponent<UISprite>().spriteName = "pro_Win34";
            sp_diamondIcon.GetComponent<UISprite>().spriteName = "EquipSoul";
        }
        else if (curGoodsType == 4)
        {
            sp_curPrice.GetComponent<UISprite>().spriteName = "pro_Win33";
            sp_diamondIcon.GetComponent<UISprite>().spriteName = "icon_jifen";
        }

        //具体信息设置
        EquipItemUI itemInfo = item.GetComponent<EquipItemUI>();
        // Gives the cell its server record, which its buy button uses later.
        itemInfo.SetItemInfo(info);
        string name = string.Empty;
        PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
        goodsInfo.goods_type = info.item_type;
        goodsInfo.goods_id = info.item_id;
        goodsInfo.goods_num = 0;
        int quality = 0;//显示名称品质颜色
        // Name and quality come from a different table for each type: type 8 uses the player
        // table, type 2 uses the gift table with quality fixed at 5, and every other type uses the
        // item table.
        switch (goodsInfo.goods_type)
        {
            case 8://主角
                {
                    var playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(goodsInfo.goods_id);
                    quality = playerInfoBase.quality;
                    name = playerInfoBase.player_name;
                }
                break;
            case 2://礼包
                var shopItemInfo = info;
                var giftInfo = StandardDataScript.GetInstance().GetGiftRewardById(shopItemInfo.item_id);
                name = giftInfo.gift_name;
                quality = 5; //礼包设定最高品质
                break;
            default:
                var itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsInfo.goods_id);
                quality = itemBaseInfo.item_quality;
                name = itemBaseInfo.item_name;
                break;
        }

        // The icon is given a count of 0; the quality found above is used later as a 1-based index
        // into QualityColorArray, so quality 1 selects entry 0.
        item.transform.FindChild("ItemGoodsUI").GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsInfo, true);
        //vip限制显示
        if (info.conditions_type == 1 && info.conditions_value > 0)
        {
            // The requirement label appears only for condition type 1 with a positive value;
            // EquipItemUI checks the same fields when the buy button is pressed.
            item.transform.FindChild("Limit_vipNum").gameObject.SetActive(true);
            item.transform.FindChild("Limit_vipNum/Value").GetComponent<UILabel>().text = info.conditions_value.ToString();
        }
        //物品名字显示及颜色设置
        item.transform.FindChild("Label_Name").GetComponent<UILabel>().text =
            UnityHelp.QualityColorArray[quality - 1] + name + "[-]";
        //try 为保证已经购买过的物品始终能获得信息
        //获取此物品总购买数量
        int total_buy = _shopDataManager.total_already_buy.TryGetValue((int)info.index, out total_buy) ? total_buy : 0;
        //获取此物品每周购买数量
        int week_buy = _shopDataManager.week_already_buy.TryGetValue((int)info.index, out week_buy) ? week_buy : 0;
        //获取此物品每日购买数量
        int day_buy = _shopDataManager.daily_already_buy.TryGetValue((int)info.index, out day_buy) ? day_buy : 0;
        // Missing dictionary entries count as 0 bought, so an item with no purchases is never
        // marked sold out by its counts.
        bool isCanBuy = true;
        var vipMaxBuyCount = 0; //vip特定档位能购买的最大值
        // Without a VIP schedule, the first nonzero limit that has been reached marks the item
        // sold out, checking total, then weekly, then daily. For example, num_limit 5 with 5
        // bought in total sells it out.
        if (info.vip_limit_num == 0)
        {
            if (info.num_limit > 0 && info.num_limit <= total_buy)
            {
                isCanBuy = false;
            }
            else if (info.week_num_limit > 0 && info.week_num_limit <= week_buy)
            {
                isCanBuy = false;
            }
            else if (info.daily_num_limit > 0 && info.daily_num_limit <= day_buy)
            {
                isCanBuy = false;
            }
        }
        else //此判断为 vip_limit_num == 1的情况
        {
            // VIPNUM holds "level,count" pairs separated by '|'. The pair whose level equals the
            // player's VIP level sets the daily maximum. For example, with "3,2|4,5" at VIP 4 the
            // maximum is 5, and 5 bought today sells the item out. When no pair matches, the
            // maximum stays 0 and the item stays buyable.
            var vipNumSplits = info.VIPNUM == string.Empty ? null : info.VIPNUM.Split('|');

            if (vipNumSplits != null && vipNumSplits.Length > 0)
            {
                var vipNumArr = new string[vipNumSplits.Length][];
                for (int i = 0; i < vipNumSplits.Length; i++)
                {
                    vipNumArr[i] = vipNumSplits[i].Split(',');
                }
                if (vipNumArr.Length > 0)
                {
                    for (int i = 0; i < vipNumArr.Length; i++)
                    {
                        if (int.Parse(vipNumArr[i][0]) == RoleManager.getInstance().GetVipLV())
                        {
                            vipMaxBuyCount = int.Parse(vipNumArr[i][1]);
                            if (day_buy >= vipMaxBuyCount)
                            {
                                isCanBuy = false;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // Buyable cells get black button text, plus a time-limit tag when time_limit is nonzero.
        if (isCanBuy)//物品可以购买
        {
            item.transform.FindChild("Btn_Buy/Label").GetComponent<UILabel>().text =
                "[000000]" + UnityHelp.GetTipsStringById(19010) + "[-]";
            if (info.time_limit != 0)
            {
                item.transform.FindChild("Limit_time").gameObject.SetActive(true);
            }
        }
        else//物品不可以购买
        {
            // Sold-out cells swap the buy button for a sold-out badge.
            item.transform.FindChild("Btn_Buy").gameObject.SetActive(false);
            item.transform.FindChild("Icon_SoldOut").gameObject.SetActive(true);
            item.transform.FindChild("Icon_SoldOut/Label").GetComponent<UILabel>().text =
                UnityHelp.GetTipsStringById(27015);
        }

        //购买次数描述共同用此节点
        if (info.vip_limit_num == 1) // VIP限制解锁(使用特权解锁的item)
        {
            // Only one remaining-count line is shown, chosen in this order: VIP daily maximum,
            // then total, weekly and daily limits. The count is clamped at 0 and turns red at 0;
            // for example, daily_num_limit 3 with 1 bought today shows a white 2.
            item.transform.FindChild("Limit_totalNum").gameObject.SetActive(true);
            int countLeftActuallyCanBuy = vipMaxBuyCount - day_buy >= 0 ? vipMaxBuyCount - day_buy : 0;
            item.transform.FindChild("Limit_totalNum/Value").GetComponent<UILabel>().text =
                        (countLeftActuallyCanBuy > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) +
                        countLeftActuallyCanBuy.ToString() + "[-]";
        }
        else if (info.num_limit != 0)//限制购买次数商品(一直都不会消失)
        {
            item.transform.FindChild("Limit_totalNum").gameObject.SetActive(true);
            int countLeftActuallyCanBuy = (int)info.num_limit - total_buy >= 0 ? (int)info.num_limit - total_buy : 0;
            item.transform.FindChild("Limit_totalNum/Value").GetComponent<UILabel>().text =
                        (countLeftActuallyCanBuy > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) +
                        countLeftActuallyCanBuy.ToString() + "[-]";
        }
        else if (info.week_num_limit != 0)//每周购买次数(每周重置)
        {
            item.transform.FindChild("Limit_totalNum").gameObject.SetActive(true);
            int countLeftActuallyCanBuy = (int)info.week_num_limit - week_buy >= 0 ? (int)info.week_num_limit - week_buy : 0;
            item.transform.FindChild("Limit_totalNum/Value").GetComponent<UILabel>().text =
                        (countLeftActuallyCanBuy > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) +
                        countLeftActuallyCanBuy.ToString() + "[-]";
        }
        else if (info.daily_num_limit != 0)//每天购买次数(每天重置)
        {
            item.transform.FindChild("Limit_totalNum").gameObject.SetActive(true);
            int countLeftActuallyCanBuy = (int)info.daily_num_limit - day_buy >= 0 ? (int)info.daily_num_limit - day_buy : 0;
            item.transform.FindChild("Limit_totalNum/Value").GetComponent<UILabel>().text =
                        (countLeftActuallyCanBuy > 0 ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_RED) +
                        countLeftActuallyCanBuy.ToString() + "[-]";
        }

        #region 价格描述设置
        // With no original price, only the current price is shown, shifted to the left.
        if (info.original_price == 0)//没有原价，只显示实际价格
        {
            Transform Sp_curPrice = item.transform.FindChild("Sp_Price/Sp_curPrice");
            Sp_curPrice.FindChild("Label_curPrice").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + info.actual_price.ToString() + "[-]";
            Sp_curPrice.localPosition = new Vector3(-20, -2, 0);
        }
        else
        {
            // With an original price, the old price is shown in grey with a grey icon, the current
            // price moves to the right, and a discount badge appears.
            Transform Sp_prevPrice = item.transform.FindChild("Sp_Price/Sp_prevPrice");
            Sp_prevPrice.gameObject.SetActive(true);
            Sp_prevPrice.FindChild("Label_prevPrice").GetComponent<UILabel>().text = UnityHelp.COLORString_GRAY + info.original_price + "[-]";
            AssetsManager.GetInstance().SetUIAtlas(item.transform.FindChild("Sp_Price/Sp_prevPrice/Sp_diamondIcon").GetComponent<UISprite>(),
                "NAtlas", "icon_diamond_gray", false);
            Transform Sp_curPrice = item.transform.FindChild("Sp_Price/Sp_curPrice");
            Sp_curPrice.FindChild("Label_curPrice").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + info.actual_price.ToString() + "[-]";
            Sp_curPrice.localPosition = new Vector3(86, -3, 0);
            Transform Sp_priceDiscount1 = item.transform.FindChild("Sp_Price/Sp_priceDiscount1");
            Sp_priceDiscount1.gameObject.SetActive(true);
            // The discount is the actual price over the original price times ten, rounded up. For
            // example, 75 against 100 gives 7.5, which becomes 8 and selects sprite
            // "chineseNum_8".
            int discount = Mathf.CeilToInt((float)info.actual_price * 1f / (float)info.original_price * 10);
            AssetsManager.GetInstance().SetUIAtlas(Sp_priceDiscount1.GetComponent<UISprite>(), "NAtlas", "chineseNum_" + discount, true);
        } 
        #endregion
    }

    #endregion

    #region Override functions

    //按钮点击响应
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            //部件选择键
            case "Btn_Category_1":
                // Pressing the tab that is already active does nothing. Switching tabs restyles
                // the tabs and background, redraws the character at random, clears the grid and
                // rebuilds it from the cached list without a server request.
                if (curGoodsType != 3)
                {
                    curGoodsType = 3;
                    //分页按钮状态设置
                    SetCategoryButtonState(curGoodsType);
                    //背景设置
                    SetBgType(curGoodsType);
                    //随机角色装扮
                    curFaceType = UnityEngine.Random.Range(1, 4);
                    curClothType = UnityEngine.Random.Range(1, 5);
                    curHairCutType = UnityEngine.Random.Range(1, 3);
                    //角色换装
                    SetFaceType(curFaceType);
                    SetClothType(curClothType);
                    SetHairCutType(curHairCutType);
                    DestroyItems();
                    //重置滚动条
                    curScrollBarValue = 0f;
                    //创建的具体物品
                    StartCoroutine(CreateShopItems((ushort)curGoodsType));
                }
                break;
            case "Btn_Category_2":
                if (curGoodsType != 4)
                {
                    curGoodsType = 4;
                    //分页按钮状态设置
                    SetCategoryButtonState(curGoodsType);
                    //背景设置
                    SetBgType(curGoodsType);
                    //随机角色装扮
                    curFaceType = UnityEngine.Random.Range(1, 4);
                    curClothType = UnityEngine.Random.Range(1, 5);
                    curHairCutType = UnityEngine.Random.Range(1, 3);
                    //角色换装
                    SetFaceType(curFaceType);
                    SetClothType(curClothType);
                    SetHairCutType(curHairCutType);
                    DestroyItems();
                    //重置滚动条
                    curScrollBarValue = 0f;
                    //创建的具体物品
                    StartCoroutine(CreateShopItems((ushort)curGoodsType));
                }
                break;
            //衣服按钮
            case "Cloth":
                curClothType = UnityEngine.Random.Range(1, 5);
                SetClothType(curClothType);
                break;
            //脸按钮
            case "FaceCollider":
                curFaceType = UnityEngine.Random.Range(1, 4);
                SetFaceType(curFaceType);
                break;
            //配饰按钮
            case "Haircut":
                // The accessory only toggles between its two looks, while cloth and face are
                // redrawn at random and may repeat.
                curHairCutType = curHairCutType == 1 ? 2 : 1;
                SetHairCutType(curHairCutType);
                break;
            //关闭按钮
            case "Btn_Close":
                // Closing opens another function window chosen by the active tab. The tab 4 target
                // depends on the level 25 gate that also guards Btn_Add_Bingo.
                if (curGoodsType == 3)
                {
                    commonDataManager.OpenFunctionUI("SuitInfoUI");
                }
                else if (curGoodsType == 4)
                {
                    if (RoleManager.getInstance().m_userInfo.lev >= 25)//宾果功能权限25级
                    {
                        commonDataManager.OpenFunctionUI("BingoUI");
                    }
                    else
                    {
                        commonDataManager.OpenFunctionUI("MainWindowUI");
                    }
                }
                break;
            //宾果打开按钮
            case "Btn_Add_Bingo":
                if (RoleManager.getInstance().m_userInfo.lev >= 25)//宾果功能权限25级
                {
                    commonDataManager.OpenFunctionUI("BingoUI");
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2220);
                }
                break;
            //装备之灵打开按钮
            case "Btn_Add_EquipSoul":
                commonDataManager.OpenFunctionUI("EquipSystemUI", 3);
                break;
        }
    }

    #endregion

    #region ScrollBar时间

    void OnScrollBarValueChange()
    {
        // Stores every change so that CreateShopItems can restore the position after a rebuild.
        curScrollBarValue = scrollBar.value;
    }

    #endregion

    #region 界面设置

    //--设置背景
    void SetBgType(int bgType)
    {
        // Goods type 3 gives 3 % 2 + 1 = 2 and selects "bg_2"; type 4 gives 1 and selects "bg_1".
        var bgIndex = bgType % 2 + 1; //客户端资源名有规则
        AssetsManager.GetInstance().SetUIAtlas(bgTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas",
                                                   "bg_" + bgIndex, true);
    }

    //--设置Face
    void SetFaceType(int faceType)
    {
        if (faceType == 1)
        {
            // Face type 1 has no overlay sprite, so the atlas is cleared instead of a sprite being
            // set.
            faceTransform.GetComponent<UISprite>().atlas = null;
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(faceTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas",
                                                   "ico_face_" + faceType, true);
            // Types 2 and 3 each have their own offset; other values keep the current position.
            if (faceType == 2)
            {
                faceTransform.localPosition = new Vector3(-16.18f, 168.9f, 0);
            }
            else if (faceType == 3)
            {
                faceTransform.localPosition = new Vector3(-15, 185.3f, 0);
            }
        }
    }

    //--设置脸闪烁动作
    void PlayFaceAnimation()
    {
        // Called repeatedly after a successful purchase. The first three calls toggle the face
        // between 1 and 2, and the fourth call stops the repeat and resets the counter. Starting
        // from face 1, the face shows 2, then 1, then 2, and stays at 2.
        if (faceFlashTimes == 3)
        {
            CancelInvoke("PlayFaceAnimation");
            faceFlashTimes = 0;
        }
        else
        {
            faceFlashTimes += 1;
            curFaceType = curFaceType == 1 ? 2 : 1;
            SetFaceType(curFaceType);
        }
    }

    //--设置Cloth
    void SetClothType(int clothType)
    {
        AssetsManager.GetInstance().SetUIAtlas(clothTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas",
                                               "shop_role_cloth_" + clothType, true);
        // Each cloth sprite from 1 to 4 has its own offset; any other value keeps the previous
        // position.
        switch (clothType)
        {
            case 1:
                clothTransform.localPosition = new Vector3(26.2f, -72f, 0);
                break;
            case 2:
                clothTransform.localPosition = new Vector3(-2.89f, -77f, 0);
                break;
            case 3:
                clothTransform.localPosition = new Vector3(-2.5f, -75.55f, 0);
                break;
            case 4:
                clothTransform.localPosition = new Vector3(2.4f, -82f, 0);
                break;
        }
    }

    //--设置金钱信息
    void UpdateMoneyInfo()
    {
        //装备之灵商店
        if (curGoodsType == 3)
        {
            // Only the currency of the active tab is shown, with its count read from
            // EquipSystemMgr by a fixed id for each tab.
            tfEquipSoul.gameObject.SetActive(true);
            tfBingoCount.gameObject.SetActive(false);
            //设置当前装备之灵数
            tfEquipSoul.FindChild("Text_Box/Label").GetComponent<UILabel>().text = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(140001u).ToString();
        }
        //宾果商店
        else if (curGoodsType == 4)
        {
            tfEquipSoul.gameObject.SetActive(false);
            tfBingoCount.gameObject.SetActive(true);
            //设置当前宾果数
            tfBingoCount.FindChild("Text_Box/Label").GetComponent<UILabel>().text = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10003u).ToString();
        }
    }

    //--设置HairCut
    void SetHairCutType(int hairCutType)
    {
        // Type 1 shows one accessory sprite and any other value shows the second one.
        if (hairCutType == 1)
        {
            AssetsManager.GetInstance().SetUIAtlas(hairCutTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas", "ico_flower", true);
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(hairCutTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas", "ico_haircut", true);
        }
    }
    #endregion

    #endregion
}
