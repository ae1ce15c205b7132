/*
 * Runs an in-game shop page whose item list comes from ShoppingCityDataManager. Show hides other
 * pages, runs InitUI, raises a block layer and starts a server request. Update then polls the
 * manager's flags each frame: new item info leads to an already-bought request, and that reply
 * rebuilds the grid for curGoodsType through DestroyItems and CreateShopItems. A purchase reply
 * closes the block layer and shows either an error note or a success prompt, followed by analytics
 * and a face flash. Category clicks move the two header buttons, pick a new random look for the
 * character, and rebuild the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShoppingCityUI : UIRootControl
{
    DataManager commonDataManager;
    ShoppingCityDataManager _shopDataManager;
    /// <summary>
    /// Index 0 and 1 of the slot arrays are header slots, not categories. ButtonList is indexed by
    /// category minus one, while the position, scale, color and sprite arrays hold what slot 0 and
    /// slot 1 look like.
    /// </summary>
    GameObject[]			ButtonList = new GameObject[2];
    string[]				BtnTextList = new string[2];
    Vector3[]				ButtonPosList = new Vector3[2];
    Vector3[]				ButtonScaleList = new Vector3[2];
    string[]				BtnTextColorList = new string[2];
    string[]				BtnBgSpriteNameList = new string[2];
    float					moveTime = 1.0f;
    /// <summary>
    /// The appearance variants are 1-based: cloth runs 1 to 4, face 1 to 3, haircut 1 to 2,
    /// matching the Random.Range calls in ButtonClick.
    /// </summary>
    int						curClothType = 1;
    int						curFaceType = 1;
    int						curHairCutType = 1;
    /// <summary>
    /// Value 3 is also used: SetCurGoodsType(3) turns the page into an equip-soul shop with its own
    /// title, currency and return page.
    /// </summary>
    public int				curGoodsType = 1;	//<! 购买物品类型，1 = 特惠热卖 2=实用超值
    UIGrid					itemGrid;
    List<GameObject>		itemInstanceList;	//<! 商店条目实例列表
    Transform				bgTransform;
    Transform				clothTransform;
    Transform				faceTransform;
    int						faceFlashTimes = 0;		//<! 人物头像的交替闪动的次数
    Transform				hairCutTransform;
    UILabel					lb_myDiamond;
    /// <summary>
    /// Zero means no reading has been taken yet, so the first UpdateMoneyInfo call sets the label
    /// without the change animation.
    /// </summary>
    uint					lastDiamond = 0;		//<! 上次的钻石数量
    
    //scrollBar, 记录滚动条数值
    UIScrollBar scrollBar;
    /// <summary>
    /// Kept across grid rebuilds so a refresh after a purchase keeps the scroll position; a
    /// category switch resets it to zero.
    /// </summary>
    float curScrollBarValue = 0.0f;


    private void InitUI()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        _shopDataManager = ShoppingCityDataManager.GetInstance();

        Transform tran			= transform.FindChild("Windows_UI");
        Transform topTran		= transform.FindChild("header");
        itemGrid				= tran.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
        
        // With type 3 the title has already been set by SetCurGoodsType, so it is not overwritten
        // here.
        if(curGoodsType != 3)
        {
            topTran.FindChild("Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(27000);
        }
        lb_myDiamond = topTran.FindChild("MoneyInfo/PayUI_diamond/Text_Box/Label").GetComponent<UILabel>();

        //scrollBar
        scrollBar = tran.FindChild("ScrollBar").GetComponent<UIScrollBar>();
        scrollBar.value = 0.0f;
        // Every scrollbar move is copied into curScrollBarValue; CreateShopItems reads it back
        // after rebuilding the grid.
        EventDelegate.Add(scrollBar.onChange, () =>{ OnScrollBarValueChange(); });

        bgTransform		= tran.FindChild("Bg/Bg_2");
        clothTransform	= tran.FindChild("Role/Cloth");
        faceTransform	= tran.FindChild("Role/Face");
        hairCutTransform= tran.FindChild("Role/Haircut");

        // Applies the current field values so the background and character match curGoodsType and
        // the stored variants before any click.
        SetBgType(curGoodsType);

        SetClothType(curClothType);
        SetFaceType(curFaceType);
        SetHairCutType(curHairCutType);

        //menu button even
        ButtonList[0]	= topTran.FindChild("CategoryBtnList/Btn_Category_1").gameObject;
        ButtonList[1]	= topTran.FindChild("CategoryBtnList/Btn_Category_2").gameObject;

        BtnTextList[0]		= UnityHelp.GetTipsStringById(27014);
        BtnTextList[1]		= UnityHelp.GetTipsStringById(27013);

        // The slot looks are taken from the prefab's starting layout. Whatever Btn_Category_1
        // looks like at start becomes the look of slot 0, which SetCategoryButtonState later gives
        // to the selected category.
        ButtonPosList[0]	= ButtonList[0].transform.position;
        ButtonPosList[1]	= ButtonList[1].transform.position;
        ButtonScaleList[0]	= ButtonList[0].transform.localScale;
        ButtonScaleList[1]	= ButtonList[1].transform.localScale;
        BtnTextColorList[0] = UnityHelp.COLORString_BLACK;
        BtnTextColorList[1] = UnityHelp.COLORString_WHITE;
        BtnBgSpriteNameList[0] = ButtonList[0].GetComponent<UISprite>().spriteName;
        BtnBgSpriteNameList[1] = ButtonList[1].GetComponent<UISprite>().spriteName;
    }
    
    public void Show(object param = null)
    {
        // Cleared first so the check at the end of Update does not send a second already-bought
        // request right after the one below.
        NetWorkManager.GetInstance().canReupdateFunctionUI = false;
        gameObject.SetActive(true);

        UIPageManager.GetInstance().HideUiPages();
        // Hide removes this subscription itself, so a page-hide event calls it at most once for
        // this instance.
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ShoppingCityUI);

        InitUI();
        
        //open block layer, till server return info
        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 0.0f, 100);

        // A cached item list only needs the bought counts refreshed. Otherwise the full list is
        // requested, and Update chains the already-bought request once isGetShopCityInfo is set.
        if(_shopDataManager.shopCityServerInfoList.Count > 0)
        {
            _shopDataManager.RequestShopCityAlreadyBuyInfo();
        }
        else
        {
            _shopDataManager.RequestShopCityItemsInfo();
        }


        StartCoroutine(LodadAndPlaySoundEffect());
    }
    
    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;

        DestroyItems();
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ShoppingCityUI);
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("ShoppingCityUIAtlas");
        gameObject.SetActive(false);
        GameObject.Destroy(gameObject);
    }
    
    IEnumerator LodadAndPlaySoundEffect()
    {
        // The asset bundle is loaded only when the clip is missing, and playback waits for that
        // load to finish.
        if(!AssetsManager.GetInstance().IsExistAudioClip("sfx_welcome"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_welcome", 
                                                                      "sound/sfx_welcome.unity3d", false));
        }
        
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_welcome", false, false, false);
    }
    
    void Update()
    {
        // Each flag is cleared before it is acted on, so every server reply is handled exactly
        // once even though Update runs every frame.
        if (_shopDataManager.isGetShopCityInfo)
        {
            _shopDataManager.isGetShopCityInfo = false;
            _shopDataManager.RequestShopCityAlreadyBuyInfo();
        }
        if(_shopDataManager.isGetShopCityAlreadyBuyInfo)
        {
            _shopDataManager.isGetShopCityAlreadyBuyInfo = false;
            
            //create shop items

            //destroy items first
            DestroyItems();


            // Old items are removed first so the rebuild does not add duplicates. The buttons,
            // grid and diamond label are then refreshed for the same category.
            SetCategoryButtonState(curGoodsType);
            StartCoroutine(CreateShopItems((ushort)curGoodsType));
			UpdateMoneyInfo();
        }
        if(RoleManager.getInstance().isRefreshPlayerInfo)
        {
			RoleManager.getInstance().isRefreshPlayerInfo = false;
			UpdateMoneyInfo();
        }
        if(_shopDataManager.isGetBuyShopItemMsg)
        {
            _shopDataManager.isGetBuyShopItemMsg = false;
            commonDataManager.CloseBlocklayer();
            // errorNum 0 means success. Values 1 to 3 map to tip ids 27007 to 27009; for example,
            // errorNum 2 shows 27008. Larger values are used directly as the error id.
            if(_shopDataManager.errorNum <= 3)
            {
                //error from 1-3, diamond not sufficient, already buy reach limit time, can't refresh time atm
                if(_shopDataManager.errorNum > 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, (short)(_shopDataManager.errorNum + 27006), null, null, 2.0f, true);
                }
                else//no error, buy finished;
                {
                    //show buy success
                    List<PromptGoodsInfoStruct> promptGoodsInfoList = new List<PromptGoodsInfoStruct>();

                    // The prompt is built from the server entry for itemIdBuy, with the quantity
                    // taken from itemBuyNum.
                    GC_SEND_SHOP_ITEM shopItemInfo = _shopDataManager.GetShopItemServerInfoByItemIndex(_shopDataManager.itemIdBuy);

                    //gift
                    if(shopItemInfo.item_type == 2)
                    {
                        // A gift (item_type 2) expands into its contents, each count multiplied by
                        // the number bought. A gift holding 5 of one item bought 3 times shows 15.
                        promptGoodsInfoList = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(shopItemInfo.item_id);
                        foreach(PromptGoodsInfoStruct goodItem in promptGoodsInfoList)
                        {
                            goodItem.goods_num = goodItem.goods_num * _shopDataManager.itemBuyNum;
                        }
                    }
                    else
                    {
                        Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(shopItemInfo.item_id);
                        PromptGoodsInfoStruct promptGoodsInfo = new PromptGoodsInfoStruct();
                        promptGoodsInfo.goods_id = itemInfo.item_id;
                        promptGoodsInfo.goods_type = itemInfo.item_type;
                        promptGoodsInfo.goods_num = _shopDataManager.itemBuyNum;
                        promptGoodsInfoList.Add(promptGoodsInfo);
                    }
                    
                    // Analytics follow the prompt. A gift purchase is reported with quantity 1;
                    // any other item is reported with itemBuyNum.
                    UnityHelp.ShowPromptBoxByGoods(this, 27010, promptGoodsInfoList, null, PROMPTBOXTYPE.ONLY_DETERMINE, UnityHelp.GetTipsStringById(27010));
                    //统计消费
                    if (shopItemInfo.item_type == 2) 
                    {
                        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>()
                            .TDOnPurchase(TalkingDataPlug.Consume.ShoppingItem_.ToString() + shopItemInfo.item_id.ToString(),
                                          1u,
                                          shopItemInfo.actual_price);
						//统计赠送
						foreach(PromptGoodsInfoStruct goodItem in promptGoodsInfoList)
						{
							//赠送礼券
							if(goodItem.goods_id == 30001u)
							{
								GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>()
									.TDOnReward(goodItem.goods_num, TalkingDataPlug.Reward.ShoppingCityBuy);
								break;
							}
						}
                    }
                    else
                    {
                        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>()
                            .TDOnPurchase(TalkingDataPlug.Consume.ShoppingItem_.ToString() + shopItemInfo.item_id.ToString(),
                                          (uint)_shopDataManager.itemBuyNum,
                                          shopItemInfo.actual_price);
                    }

                    // Calls PlayFaceAnimation every 0.2 s. It toggles the face three times and
                    // cancels itself on the fourth call.
                    InvokeRepeating("PlayFaceAnimation", 0.2f, 0.2f);
                }
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)_shopDataManager.errorNum, null, null, 2.0f, true);
            }
        }
        // When this flag is set, the page refetches the bought counts, and the reply then rebuilds
        // the grid through the flag handled above.
        if(NetWorkManager.GetInstance().canReupdateFunctionUI == true)
        {
            NetWorkManager.GetInstance().canReupdateFunctionUI = false;
            _shopDataManager.RequestShopCityAlreadyBuyInfo();
        }
    }

    //set top button with current state
    void SetCategoryButtonState(int pos)
    {
        for(int i = 0; i < 2; ++i)
        {
            // The index (pos + i - 1) % 2 puts the selected category's button in slot 0. For pos
            // 2: i=0 gives button 1 to slot 0, and i=1 gives button 0 to slot 1. For pos 1 each
            // button keeps its own slot.
            iTween.MoveTo(ButtonList[(pos + i - 1) % 2], ButtonPosList[i], moveTime);
            iTween.ScaleTo(ButtonList[(pos + i - 1) % 2], ButtonScaleList[i], moveTime);
            // The slot's color prefix goes before the category text, and "[-]" closes that NGUI
            // color tag.
            ButtonList[(pos + i - 1) % 2].transform.FindChild("Label").GetComponent<UILabel>().text = BtnTextColorList[i]
                                                                                                    + BtnTextList[(pos + i - 1) % 2]
                                                                                                    + "[-]";
            ButtonList[(pos + i - 1) % 2].GetComponent<UISprite>().spriteName = BtnBgSpriteNameList[i];
        }
    }

    void DestroyItems()
    {
        //destory past item
        for(int i = 0; i < itemGrid.transform.childCount; ++i)
        {
            // Destroy is deferred to the end of the frame, so childCount does not change inside
            // this loop and every child is visited.
            GameObject.Destroy(itemGrid.transform.GetChild(i).gameObject);
        }

        // Detaching removes the doomed children at once, so the new items and the grid's
        // reposition do not count them.
        itemGrid.transform.DetachChildren();

        itemGrid.repositionNow = true;

        // The list is rebuilt by the next CreateShopItems call.
        itemInstanceList = null;
    }
    
    //instantiate item
    IEnumerator CreateShopItems(ushort goodsType)
    {
        itemInstanceList = new List<GameObject>();
        Transform itemPrefab = transform.FindChild("Windows_UI/ShoppingGoodsItem");

        // The current game time is compared against each entry's limit_start_time and time_limit.
        int curServerTimeLenFrom1970 = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
        foreach (GC_SEND_SHOP_ITEM info in _shopDataManager.shopCityServerInfoList) 
        {
            if (info.item_type == goodsType) 
            {
                // A zero start time means the entry is always listed. Otherwise it is listed only
                // strictly inside its window: with start 1000 and limit 4600, a time of 2000 gives
                // offset 1000, which is below 3600, so the entry shows; a time of exactly 1000
                // gives offset 0, so it does not.
                if(info.limit_start_time != 0)
                {
                    int timeOffset = curServerTimeLenFrom1970 - (int)info.limit_start_time;
                    uint timeDuration = info.time_limit - info.limit_start_time;
                    if(timeOffset > 0 && timeOffset < timeDuration)
                    {
                        // Each clone copies the hidden template under Windows_UI, so any change
                        // made to the template (see SetCurGoodsType) carries into every item.
                        GameObject item = Instantiate(itemPrefab.gameObject) as GameObject;
                        item.transform.parent = itemGrid.transform;
                        item.transform.localScale = Vector3.one;
                        item.transform.localPosition = Vector3.zero;
                        item.SetActive(true);
                        item.transform.FindChild("ItemGoodsUI").GetComponent<BoxCollider>().size = new Vector3(95.0f, 95.0f, 0.0f);
                        item.GetComponent<ShoppingGoodsItem>().SetShopItemInfo(info);
                        itemInstanceList.Add(item);
                    }
                }
                else
                {
                    GameObject item = Instantiate(itemPrefab.gameObject) as GameObject;
                    item.transform.parent = itemGrid.transform;
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                    item.SetActive(true);
                    item.transform.FindChild("ItemGoodsUI").GetComponent<BoxCollider>().size = new Vector3(95.0f, 95.0f, 0.0f);
                    item.GetComponent<ShoppingGoodsItem>().SetShopItemInfo(info);
                    itemInstanceList.Add(item);
                }
            }
        }

        // Restores the saved scroll position, then repositions the grid so the new children are
        // laid out.
        scrollBar.value = curScrollBarValue;

        itemGrid.Reposition();
        transform.FindChild("Windows_UI/Scroll View").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        // This closes the block layer raised by Show or by a refresh. All the work runs before the
        // single yield, inside the StartCoroutine call.
        commonDataManager.CloseBlocklayer();

        yield return null;
    }
    
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        
        switch(btnName)
        {
        case "Btn_Category_1":
            // Clicking the category already shown does nothing, which keeps the grid and the
            // character as they are.
            if(curGoodsType != 1)
            {
                curGoodsType = 1;
                SetCategoryButtonState(curGoodsType);

                SetBgType(curGoodsType);

                // Random.Range with int bounds excludes the maximum, so face is 1 to 3, cloth 1 to
                // 4 and haircut 1 to 2.
                curFaceType = UnityEngine.Random.Range(1, 4);
                curClothType = UnityEngine.Random.Range(1, 5);
                curHairCutType = UnityEngine.Random.Range(1, 3);
                SetFaceType(curFaceType);
                SetClothType(curClothType);
                SetHairCutType(curHairCutType);

                DestroyItems();
                // The scroll position is zeroed before the rebuild so the new category opens at
                // its top.
                curScrollBarValue = 0.0f;
                StartCoroutine(CreateShopItems((ushort)curGoodsType));
            }
            break;
        case "Btn_Category_2":
            if(curGoodsType != 2)
            {
                curGoodsType = 2;
                SetCategoryButtonState(curGoodsType);
                
                SetBgType(curGoodsType);
                
                curFaceType = UnityEngine.Random.Range(1, 4);
                curClothType = UnityEngine.Random.Range(1, 5);
                curHairCutType = UnityEngine.Random.Range(1, 3);
                SetFaceType(curFaceType);
                SetClothType(curClothType);
                SetHairCutType(curHairCutType);

                DestroyItems();
                curScrollBarValue = 0.0f;
                StartCoroutine(CreateShopItems((ushort)curGoodsType));
                
            }
            break;
        case "Cloth":
            curClothType = UnityEngine.Random.Range(1, 5);
            SetClothType(curClothType);
            break;
        case "FaceCollider":
            curFaceType = UnityEngine.Random.Range(1, 4);
            SetFaceType(curFaceType);
            break;
        case "Haircut":
            // The haircut flips between its two variants instead of being chosen at random.
            curHairCutType = curHairCutType == 1 ? 2 : 1;
            SetHairCutType(curHairCutType);
            break;
        case "Btn_Close":
            // The equip-soul shop (type 3) returns to SuitInfoUI; the other categories return to
            // the main window.
            if (curGoodsType == 3)
            {
                commonDataManager.OpenFunctionUI("SuitInfoUI");
            }
            else
            {
                commonDataManager.OpenFunctionUI("MainWindowUI");
            }
            Hide();
            break;
        case "Btn_Add_diamond":
            commonDataManager.OpenFunctionUI("Recharge_UI", 1);
            break;
        case "Btn_Add_EquipSoul":
            commonDataManager.OpenFunctionUI("EquipSystemUI", 3);
            break;
        }
    }
    
	void UpdateMoneyInfo()
	{
		uint diamond = RoleManager.getInstance().GetPlayerDiamond();
		string strDiamond = string.Empty;
		// Ten million or more is shown in units of ten thousand with suffix tip 1018, truncated:
		// 12,345,678 becomes 1234 plus the suffix.
		if(diamond >= 10000000)
		{
			strDiamond = (int)(diamond / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
			strDiamond = diamond.ToString();
		}

		// The label animates only when a previous reading exists and the amount has changed.
		if(lastDiamond != 0 && 
		   lastDiamond != diamond)
		{
			UnityHelp.PlayValueChangeAnimation(lb_myDiamond);
		}
		lb_myDiamond.text = strDiamond;
		lastDiamond = diamond;

        //equip soul
        if(curGoodsType == 3)
        {
            // In type 3 the equip-soul balance is the count of item 140001, the same source
            // SetCurGoodsType reads.
            transform.FindChild("header/MoneyInfo/PayUI_EquipSoul/Text_Box/Label").GetComponent<UILabel>().text = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(140001u).ToString();
        }
	}

    void OnScrollBarValueChange()
    {
        curScrollBarValue = scrollBar.value;
    }

    void SetBgType(int bgType)
    {
        // The sprite name is built from the type, so type 2 looks up "bg_2" in the shop atlas.
        AssetsManager.GetInstance().SetUIAtlas(bgTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas", "bg_" + bgType);
    }

    void SetFaceType(int faceType)
    {
        // Face 1 clears the atlas so no face sprite is drawn. Faces 2 and 3 set a sprite and their
        // own offset.
        if(faceType == 1)
        {
            faceTransform.GetComponent<UISprite>().atlas = null;
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(faceTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas", "ico_face_" + faceType);
            if(faceType == 2)
            {
                faceTransform.localPosition = new Vector3(-16.18f, 168.9f, 0);
            }
            else if(faceType == 3)
            {
                faceTransform.localPosition = new Vector3(-15f, 185.3f, 0);
            }
        }
    }

    void PlayFaceAnimation()
    {
        // faceFlashTimes counts toggles. Starting from face 1 the sequence is 2, 1, 2, and then
        // the counter resets for the next purchase. Starting from face 3 it goes 1, 2, 1.
        if(faceFlashTimes == 3)
        {
            CancelInvoke("PlayFaceAnimation");
            faceFlashTimes = 0;
        }
        else
        {
            faceFlashTimes ++;
            curFaceType = curFaceType == 1 ? 2 : 1;
            SetFaceType(curFaceType);
        }
    }

    void SetClothType(int clothType)
    {
        AssetsManager.GetInstance().SetUIAtlas(clothTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas", "shop_role_cloth_" + clothType);
        // Each cloth sprite has its own offset. A value outside 1 to 4 still sets the sprite name
        // but leaves the position unchanged.
        switch(clothType) 
        {
        case 1:
            clothTransform.localPosition = new Vector3(26.2f, -72.0f, 0);
            break;
        case 2:
            clothTransform.localPosition = new Vector3(-2.89f, -77.0f, 0);
            break;
        case 3:
            clothTransform.localPosition = new Vector3(-2.5f, -75.55f, 0);
            break;
        case 4:
            clothTransform.localPosition = new Vector3(2.4f, -82.0f, 0);
            break;
        }

    }

    void SetHairCutType(int hairCutType)
    {
        // Haircut variant 1 shows the flower sprite and every other value shows the haircut
        // sprite.
        if(hairCutType == 1)
        {
            AssetsManager.GetInstance().SetUIAtlas(hairCutTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas", "ico_flower");
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(hairCutTransform.GetComponent<UISprite>(), "ShoppingCityUIAtlas", "ico_haircut");
        }
    }

    public void SetCurGoodsType(int type)
    {
        curGoodsType = type;
        switch (curGoodsType)
        {
            case 1:
            case 2:
                break;
            case 3:
                // Type 3 replaces the title, hides the diamond display and the category buttons,
                // and shows the equip-soul balance instead.
                transform.FindChild("header/Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2102);
                transform.FindChild("header/MoneyInfo/PayUI_diamond").gameObject.SetActive(false);
                transform.FindChild("header/CategoryBtnList").gameObject.SetActive(false);

                // The price icon is changed on the template item, so every item cloned afterwards
                // by CreateShopItems shows the equip-soul icon. DynamicSetAtlas is disabled before
                // the atlas and sprite are set by hand.
                Transform item = transform.FindChild("Windows_UI/ShoppingGoodsItem");
                Transform icon = item.FindChild("Sp_Price/Sp_curPrice/Sp_diamondIcon");
                icon.GetComponent<DynamicSetAtlas>().enabled = false;
                icon.GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas");
                icon.GetComponent<UISprite>().spriteName = "EquipSoul";

                transform.FindChild("header/MoneyInfo/PayUI_EquipSoul").gameObject.SetActive(true);
                transform.FindChild("header/MoneyInfo/PayUI_EquipSoul/Text_Box/Label").GetComponent<UILabel>().text = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(140001u).ToString();
                break;
            case 4:
                break;
            default:
                break;
        }
    }
}
