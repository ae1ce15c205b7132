/*
 * Runs a four-tab equipment screen: owned equipment, picking equipment to sell, equipment
 * fragments that can be compounded, and picking equipment to resolve. Each tab refills the shared
 * commonList from a coroutine. The coroutine loads the list-item bundle if it is missing, adds one
 * data object per row and calls Init with SetItem and OnClickItem, and ePage tells those two
 * callbacks which data type each row holds. Selections are stored in EquipSystemMgr (the sale list
 * and _EquipResolveList), and sale, resolve and compound requests are sent while a block layer
 * covers the screen. Update polls flags on ChipMgr, EquipSystemMgr and RoleManager every frame to
 * react to server results. Show must run first, because it assigns commonList and subscribes the
 * handlers that Hide removes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Receives tab and action clicks through the ButtonClick override and prompt-box answers through
/// PromptBoxResponse. Prompt tags 1, 2 and 3 link each prompt it opens back to the matching branch
/// there.
/// </summary>
public class EquipSystemUI : UIRootControl
{
    /// <summary>
    /// Assigned in Awake from the object named _SceneManager; block layers, effects, delayed calls
    /// and sub-page openings in this class all go through it.
    /// </summary>
    private DataManager _dataManager;                                   //管理页面跳转的管理器
    /// <summary>
    /// The numeric values matter: Show casts its object parameter to this enum and GetCurPage
    /// returns it as a byte, so reordering the members changes which tab a caller's number opens.
    /// </summary>
    private enum EEquipSystemPage
    {
        equip_list = 0,                                                 //装备列表
        equip_sale_list,                                                //装备列表出售
        equip_chip_list,                                                //装备碎片列表
        equip_resolve_list,                                             //装备列表分解

        equip_max,                    
    }
    /// <summary>
    /// A struct, so a copy taken from commonList.curData or GetDataList is a separate value; every
    /// change to isSelected or enableSelect has to be written back into the list before it shows up
    /// on screen.
    /// </summary>
    struct SelectEquipInfo
    {
        /// <summary>
        /// Cleared on unselected resolve rows once ten rows are selected, which makes SetItem draw
        /// those rows without their equipment button.
        /// </summary>
        public bool enableSelect;
        public bool isSelected;
        public EquipListInfo equipInfo;
    }
    /// <summary>
    /// Used as the end callback handed to PlayEffect for the compound start effect.
    /// </summary>
    public delegate void CALLBACK();
    /// <summary>
    /// Passed to OpenFunctionUI so the opened page's transform can be set up right after it
    /// appears.
    /// </summary>
    private delegate void CallbackShowUI(Transform obj);

    #region UI组件
    public Transform btn_ToSale;                                      //确认出售按钮
    public Transform equip_Sale_total;                                //出售总价对象
    public Transform equip_Count;                                     //装备数量对象
    public Transform btn_resolve;                                     //分解按钮
    public Transform note_resolve;                                    //分解终止条件显示
    public UILabel  lb_money;                                         //钞票  
    public UILabel  lb_title;                                         //页面标题
    public Transform btn_EquipList;                                   //装备列表页按钮
    public Transform btn_EquipSaleList;                               //装备出售列表页按钮
    public Transform btn_EquipChipList;                               //装备碎片页按钮
    public Transform btn_EquipResolveList;                            //装备分解列表页按钮
    public UILabel lb_EquipNum;                                       //叠加装备列表文本：装备数量
    public UILabel lb_TotalPrice;                                     //叠加装备列表文本：结算价格
    #endregion
    /// <summary>
    /// Decides which branch SetItem, OnClickItem, ToSortEquipList and ResetBtn take, so it has to
    /// be set before a list is loaded or a tab button is highlighted.
    /// </summary>
    private EEquipSystemPage ePage = EEquipSystemPage.equip_list;
    /// <summary>
    /// Sale count and total. OnUpdataSelectEquip reloads both from their labels on each click, so
    /// the labels hold the real values and these fields only carry them between reads.
    /// </summary>
    uint iCount = 0;
    uint iTotal = 0;
    /// <summary>
    /// Show sets this to true, and while it is true Hide empties the manager's sale list.
    /// </summary>
    bool bIsNeedClearSelect = true;
    /// <summary>
    /// Set when a row's Normal_Btn is clicked; the intensify callback, the compound check in Update
    /// and the compound animation all read it, and DestroyCompoundObject resets it to null.
    /// </summary>
    CommonListItemUI selectedListItem;                                  //当前选中的列表
    /// <summary>
    /// The instantiated card shown during a compound animation; DestroyCompoundObject destroys it
    /// after the final delay.
    /// </summary>
    GameObject compoundObject;                                          //装备合成容器
    /// <summary>
    /// Holds only the equipment-list loader started by Show or Btn_EquipList.
    /// </summary>
    Coroutine curCoroutine;                                             //当前协程句柄
    /// <summary>
    /// Looked up in Show, so every loader and click handler depends on Show having run.
    /// </summary>
    CommonList commonList;

    /// <summary>
    /// Index 0 counts selected resolve rows of quality 5 or higher that belong to a suit, index 1
    /// those that do not; CheckResolveList reads both before sending a resolve.
    /// </summary>
    int[] specialEquipNum = new int[2];                                 //分解选择列表中特殊装备的数量

    /// <summary>
    /// Row fill callback given to commonList.Init; data is whatever the current tab's loader added,
    /// so each branch casts to that tab's type.
    /// </summary>
    private void SetItem(Transform item, object data)
    {
        // The row root's BoxCollider is disabled on every tab; only the buttons set in each branch
        // react to clicks.
        item.GetComponent<BoxCollider>().enabled = false;
        if (ePage == EEquipSystemPage.equip_list)
        {
            // Equipment-list rows hold raw EquipListInfo, unlike the sale and resolve rows, which
            // wrap it in SelectEquipInfo.
            EquipListInfo temp = (EquipListInfo)data;
            CommonListItemUI.Custom_Pattern itemInfo = new CommonListItemUI.Custom_Pattern();
            itemInfo.list_type = CommonListItemUI.eLIST_TYPE.eLIST_GADGET;
            itemInfo.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON | CommonListItemUI.eBUTTON_TYPE.eBTN_EQUIPMENT;
            itemInfo.button_text = UnityHelp.GetTipsStringById(14027);
            itemInfo.Info_Num = 0;
            item.GetComponent<CommonListItemUI>().isShowDragEffect = false;
            item.GetComponent<CommonListItemUI>().ShowGadget(temp, itemInfo, commonList); 

        }
        else if (ePage == EEquipSystemPage.equip_sale_list)
        {
            SelectEquipInfo temp = (SelectEquipInfo)data;
            CommonListItemUI.Custom_Pattern itemInfo = new CommonListItemUI.Custom_Pattern();
            itemInfo.list_type = CommonListItemUI.eLIST_TYPE.eLIST_GADGET;
            itemInfo.Info_Num = 0;
            // Equipped items (equip_eposition above zero) get a greyed note in NGUI colour markup
            // and only the icon button, so they cannot be picked for sale.
            if (temp.equipInfo.equip_eposition > 0)
            {
                itemInfo.Info_Text = "[828282]" + UnityHelp.GetTipsStringById(14024) + "[-]";
                itemInfo.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON;
            }
            else
            {
                itemInfo.Info_Text = string.Empty;
                itemInfo.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON | CommonListItemUI.eBUTTON_TYPE.eBTN_EQUIPMENT;
            }
            item.GetComponent<CommonListItemUI>().isShowDragEffect = false;
            item.GetComponent<CommonListItemUI>().ShowGadget(temp.equipInfo, itemInfo, commonList);

            // The toggle is rewritten from isSelected on every fill, so what the row shows follows
            // the stored data and not whatever state the row had before.
            if (temp.isSelected == true)
                item.GetComponent<UIToggle>().value = true;
            else
                item.GetComponent<UIToggle>().value = false;
        }
        else if (ePage == EEquipSystemPage.equip_chip_list)
        {
            // Fragment rows hold the server's GC_SCRAP_LIST entries added by LoadEquipChipRes.
            GC_SCRAP_LIST temp = (GC_SCRAP_LIST)data;
            CommonListItemUI.Custom_Pattern itemInfo = new CommonListItemUI.Custom_Pattern();
            itemInfo.list_type = CommonListItemUI.eLIST_TYPE.eLIST_CHIP;
            // The compound button is enabled only when the owned count reaches consume_fragment;
            // for example 7 owned against 10 needed gives the disabled button and its tip text,
            // while 10 or more gives the normal one.
            if (ChipMgr.GetInstance().GetScrapBaseInfo(SCRAPTYPE.SCRAPTYPE_EQUIP, temp.iScrapID).iScrapNum < ChipMgr.GetInstance().GetScrapBaseInfo(SCRAPTYPE.SCRAPTYPE_EQUIP, temp.iScrapID).consume_fragment)
            {
                itemInfo.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_DISABLE;
                itemInfo.button_text = UnityHelp.GetTipsStringById(14018);
            }
            else
            {
                itemInfo.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL;
                itemInfo.button_text = UnityHelp.GetTipsStringById(14017);
            }
            item.GetComponent<CommonListItemUI>().isShowDragEffect = false;
            item.GetComponent<CommonListItemUI>().ShowChip((uint)temp.iScrapID, SCRAPTYPE.SCRAPTYPE_EQUIP, itemInfo, commonList);
        }
        else if (ePage == EEquipSystemPage.equip_resolve_list)
        {
            // Resolve rows hold SelectEquipInfo built by SetEquipResolveItemData, with
            // enableSelect starting true.
            SelectEquipInfo temp = (SelectEquipInfo)data;

            CommonListItemUI.Custom_Pattern itemInfo = new CommonListItemUI.Custom_Pattern();
            itemInfo.list_type = CommonListItemUI.eLIST_TYPE.eLIST_GADGET;
            itemInfo.Info_Num = 0;
            itemInfo.Info_Text = null;
            // enableSelect turns false only after ten rows are selected, so the remaining rows
            // lose their equipment button until the count drops again.
            if (temp.enableSelect == true)
                itemInfo.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_ICON | CommonListItemUI.eBUTTON_TYPE.eBTN_EQUIPMENT;
            else
                itemInfo.button_type |= CommonListItemUI.eBUTTON_TYPE.eBTN_NONE;
            item.GetComponent<CommonListItemUI>().isShowDragEffect = false;
            item.GetComponent<CommonListItemUI>().ShowGadget(temp.equipInfo, itemInfo, commonList);

            if (temp.isSelected == true)
                item.GetComponent<UIToggle>().value = true;
            else
                item.GetComponent<UIToggle>().value = false;


            // These three lines rearrange the gadget layout for resolve rows: the information
            // block is shown, the progress bar is hidden and the level label is moved to the
            // origin.
            item.FindChild("Gadget/Information").gameObject.SetActive(true);                                        
            item.FindChild("Gadget/Second_Info/Pb_Progress").gameObject.SetActive(false);                           
            item.FindChild("Gadget/Second_Info/Level").localPosition = Vector3.zero;     
                                        

            UILabel numText = item.FindChild("Gadget/Information/Num/Lb_Num").GetComponent<UILabel>();
            numText.text = string.Empty;
            // The Num label shows the exchange_item_num that the equipment table lists for this
            // item.
            Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(temp.equipInfo.equip_ItemID);
            numText.text = equipInfo.exchange_item_num.ToString();
            // With a quality-4 row on screen and nothing selected yet, the resolve button shows
            // tip 14007; ButtonClick treats that label as the auto-select mode.
            if (temp.equipInfo.equip_quility == 4 && EquipSystemMgr.GetInstance()._EquipResolveList.Count == 0)
            {
                btn_resolve.gameObject.SetActive(true);
                btn_resolve.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14007);
            }
        }
    }
    /// <summary>
    /// Routes a row click by the name of the pressed button; commonList passes the row transform,
    /// its data and that name.
    /// </summary>
    private void OnClickItem(Transform item, object data, string btnName)
    {
        // Self_Btn toggles selection and has an effect only on the sale and resolve tabs.
        if (btnName == "Self_Btn")
        {
            if (ePage == EEquipSystemPage.equip_sale_list)
            {
                //更新价格和数量
                OnUpdataSelectEquip(item);
            }
            else if(ePage == EEquipSystemPage.equip_resolve_list)
            {
                OnClickResolveItem(item);
            }
        }
        else if (btnName == "Normal_Btn")
        {
            // Stored before branching, because both the intensify callback and the compound result
            // in Update read this row later.
            selectedListItem = item.GetComponent<CommonListItemUI>();
            if (ePage == EEquipSystemPage.equip_list)
            {
                // The callback receives the opened EquipIntenfyUI transform and initialises it
                // from the stored row.
                CallbackShowUI callback = CallbackShowEquipIntensifyUI;
                _dataManager.OpenFunctionUI("EquipIntenfyUI", null, callback, null,null,null);
            }
            else if(ePage == EEquipSystemPage.equip_chip_list)
            {
                SCRAPTYPE scrapType = selectedListItem.scrapType;
                long scrapID = selectedListItem.chipGuid;
                // The block layer stays up until Update sees either an error ID or the compound
                // success for this row's chipGuid.
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty,1,100);
                ChipMgr.GetInstance().SendComScrapPack(scrapType, scrapID);
                Debug.Log("点击了合成按钮,碎片ID为：" + scrapID);
            }
        }
        else if (btnName == "Icon")
        {
            // Icon clicks open the detail page for the row's equipment.
            OnShowPromptBox_UI(item);
        }
    }

    void Awake()
    {
        // GameObject.Find returns null when no object is named _SceneManager, and the GetComponent
        // call then throws, so the scene must contain that object before this screen wakes.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
    }

    /// <summary>
    /// Polls flags that the managers set when server replies arrive; each flag is reset once
    /// handled, so each reply acts only once.
    /// </summary>
    void Update()
    {
        //处理错误ID，包括合成或装备列表发送请求错误
        if (ChipMgr.GetInstance().errorID != 0)
        {
            _dataManager.CloseBlocklayer();
            UnityHelp.ShowNoteUIByErrorID(this, (short)ChipMgr.GetInstance().errorID, null, transform, 2.5f);
            ChipMgr.GetInstance().errorID = 0;
        }

        //处理碎片合成结果
        if (ChipMgr.GetInstance().bCompoundSuccess == true && ChipMgr.GetInstance().iCompoundScrapGuid == selectedListItem.chipGuid)
        {
            _dataManager.CloseBlocklayer();
            ChipMgr.GetInstance().bCompoundSuccess = false;
            ChipMgr.GetInstance().iCompoundScrapGuid = 0;
            BeginComSucAnimation();
        }

        //处理装备出售返回消息，防止数据返回慢的情况下可以删除数据
        if (EquipSystemMgr.GetInstance().isReceivedMsg)
        {
            EquipSystemMgr.GetInstance().isReceivedMsg = false;
            _dataManager.CloseBlocklayer();
        }

        //处理装备出售后刷新列表
        if (EquipSystemMgr.GetInstance().IsEquipSaleFinish == true)
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(25), null, 2f);
            btn_ToSale.gameObject.SetActive(false);
            EquipSystemMgr.GetInstance().IsEquipSaleFinish = false;
            StartCoroutine(SetEquipSaleItemData(commonList.GetOffset()));
        }

        //处理装备分解成功信息
        if (EquipSystemMgr.GetInstance().isResolvedSuccess)
        {
            btn_resolve.gameObject.SetActive(false);
            EquipSystemMgr.GetInstance().isResolvedSuccess = false;
            StartCoroutine(LodadAndPlayResolveSoundEffect());

            List<PromptGoodsInfoStruct> items = new List<PromptGoodsInfoStruct>();

            foreach (EquipSystemMgr.ResolvedBackItemInfo.ItemInfo temp in EquipSystemMgr.GetInstance().resolvedBackItemInfo.itemList)
            {
                PromptGoodsInfoStruct info = new PromptGoodsInfoStruct();
                info.goods_id = (uint)temp.id;
                info.goods_num = (int)temp.num;
                // The goods type comes from each returned item's base info, looked up by its id.
                info.goods_type = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(temp.id).item_type;

                items.Add(info);
            }
            UnityHelp.ShowPromptBoxByGoods(this, 3, items, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);
        }

        //检测玩家钞票的变动
        if (RoleManager.getInstance().isRefreshPlayerInfo)
        {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            uint money = RoleManager.getInstance().GetPlayerMoney();
            // Large amounts are shown as money / 10000 with the tip-1018 suffix, with integer
            // division: 12,345,678 shows 1234 plus the suffix, while 9,999,999 is shown in full.
            if (money >= 10000000)
            {
                lb_money.text = (int)(money / 10000) + UnityHelp.GetTipsStringById(1018);
            }
            else
            {
                lb_money.text = money.ToString();
            }
        }
    }

    /// <summary>
    /// Exposes the current tab as its enum number, 0 to 3 for the four tabs.
    /// </summary>
    public byte GetCurPage()
    {
        return (byte)ePage;
    }
    /// <summary>
    /// 加载装备分解音效
    /// </summary>
    IEnumerator LodadAndPlayResolveSoundEffect()
    {
        // The sound bundle is loaded only the first time; later resolves play the cached clip
        // straight away.
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_decompose"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_decompose", "sound/sfx_decompose.unity3d"));
        }
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_decompose");
    }
    ///<summary>
    ///显示装备系统主界面
    ///</summary>
    public void Show(object param = null)
    {
        gameObject.SetActive(true);
        //通过事件来通知隐藏Ui，将自己挂起
        UIPageManager.GetInstance().HideUiPages();
        // Hiding pages through UIPageManager now calls Hide; Hide removes this handler, so each
        // Show has to be matched by a Hide.
        UIPageManager.GetInstance().OnUIPageHide += this.Hide;
        // Resolve replies from the network are routed to EquipSystemMgr only while this screen is
        // open.
        NetWorkManager.GetInstance().OnGetPlayerResolve += EquipSystemMgr.GetInstance().OnEquipResolved;
        bIsNeedClearSelect = true;
        ResetLabel();

        // Must be assigned before any loader coroutine starts, since each of them clears and fills
        // this list.
        commonList = transform.FindChild("List/ScrollView").GetComponent<CommonList>();
        ePage = param == null ? EEquipSystemPage.equip_list : (EEquipSystemPage)param;
        if (ePage == EEquipSystemPage.equip_list)
        {
            // The coroutine handle is kept only for the equipment list. The sale, chip and resolve
            // tabs stop it so a late load cannot overwrite their lists.
            curCoroutine = StartCoroutine(SetEquipItemData());
            
        }
        else if (ePage == EEquipSystemPage.equip_sale_list)
        {
           
            ResetBtn(btn_EquipSaleList.gameObject);
            StartCoroutine(SetEquipSaleItemData());
        }
        else if (ePage == EEquipSystemPage.equip_resolve_list)
        {
            ResetBtn(btn_EquipResolveList.gameObject);
            StartCoroutine(SetEquipResolveItemData());
            
        }
        // Records this screen as the page to return to.
        RoleManager.getInstance().SetBackPageType(BackToPage.EquipSystemUI);


    }

    /// <summary>
    /// Fills every tab, button and title label with localised text by tip ID.
    /// </summary>
    void ResetLabel()
    {
        btn_EquipList.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14019);
        btn_EquipSaleList.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14020);
        btn_EquipChipList.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14021);
        btn_ToSale.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14006);
        lb_EquipNum.text = UnityHelp.GetTipsStringById(14028);
        lb_TotalPrice.text = UnityHelp.GetTipsStringById(14026);
        lb_title.text = UnityHelp.GetTipsStringById(14019);
        btn_EquipResolveList.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2100);
        transform.FindChild("TopContent/Btn_Group/Btn_SuitCompound/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2095);
        transform.FindChild("TopContent/EquipResolveNote/Sprite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2101);
    }

    /// <summary>
    /// Removes both subscriptions made in Show, then destroys the whole screen, so opening it again
    /// needs a new instance.
    /// </summary>
    public void Hide()
    {
        //注销监听,隐藏的时候
        UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
        NetWorkManager.GetInstance().OnGetPlayerResolve -= EquipSystemMgr.GetInstance().OnEquipResolved;
        if (bIsNeedClearSelect)
        {
            // Empties any unsent sale selection so it is not carried into the next visit.
            EquipSystemMgr.GetInstance().ClearEquipSaleList();
        }
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("MaskBGAtlas");

        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 赋值获得装备的物品列表
    /// </summary>
    public IEnumerator SetEquipItemData()
    {
        commonList.Clear();
        List<EquipListInfo> equipList = ToSortEquipList(EquipSystemMgr.GetInstance().GetExistEquipList());

        equip_Count.Find("Equip_Count_Front/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14028);
        equip_Count.Find("Equip_Count_Bg/Lb_CountValue").GetComponent<UILabel>().text = "[ffc119]"+equipList.Count.ToString() + "/" + 100+"[-]";
        equip_Count.gameObject.SetActive(true);
        transform.FindChild("TopContent/Windows_Bg/ScrollBar").GetComponent<UIScrollBar>().value = 0;
        // With no equipment the note is shown and the coroutine ends before Init, which leaves the
        // list empty.
        if (equipList.Count <= 0)
        {
            UnityHelp.ShowNoteUIByErrorID(this, 10023, null, transform, 2f);
            yield break;
        }

        // The list-item bundle loads only once; later tab switches go straight on.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
        }

        // A template child named Item is created once under the list and then reused on later
        // loads.
        if (commonList.transform.FindChild("Item") == null)
        {
            GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
            Transform listItem = Instantiate(listItemPre.transform) as Transform;
            listItem.name = "Item";
            listItem.transform.parent = commonList.transform;
            listItem.localPosition = Vector3.zero;
            listItem.localScale = Vector3.one;
        }
        foreach (var info in equipList)
        {
            commonList.AddData(info);
        }
        // Offset 0 starts this list at the top.
        commonList.Init(SetItem, OnClickItem, 0);
    }

    /// <summary>
    /// 排序已有装备列表 -- 主页和出售只是排列均不相同
    /// </summary>
    /// <param name="equipList"></param>
    /// <returns></returns>
    public List<EquipListInfo> ToSortEquipList(List<EquipListInfo> equipList)
    {
        for (int i = 1; i < equipList.Count; i++)
        {
            for (int j = 0; j < equipList.Count - i; j++)
            {
                // Example: the pair (eposition 0, eposition 2) is swapped, so the equipped item
                // comes first; (1, 0) stays as it is.
                if (equipList[j].equip_eposition == 0)
                {
                    if(equipList[j+1].equip_eposition > 0)
                    {
                        EquipListInfo tempInfo = equipList[j];
                        equipList[j] = equipList[j + 1];
                        equipList[j + 1] = tempInfo;
                        continue;
                    }
                }
                if (equipList[j].equip_eposition > 0)
                {
                    if (equipList[j+1].equip_eposition == 0)
                        continue;
                }
                // On the sale tab, quality 3 before quality 2 is swapped, and equal qualities
                // priced 500 then 200 are swapped, so cheaper items rise.
                if (ePage == EEquipSystemPage.equip_sale_list)
                {
                    if (equipList[j].equip_quility > equipList[j + 1].equip_quility)
                    {
                        EquipListInfo tempInfo = equipList[j];
                        equipList[j] = equipList[j + 1];
                        equipList[j + 1] = tempInfo;
                        continue;
                    }
                    else if (equipList[j].equip_quility == equipList[j + 1].equip_quility)
                    {
                        if (equipList[j].equip_sale_price > equipList[j + 1].equip_sale_price)
                        {
                            EquipListInfo tempInfo = equipList[j];
                            equipList[j] = equipList[j + 1];
                            equipList[j + 1] = tempInfo;
                            continue;
                        }
                    }
                }
                else if (equipList[j].equip_quility < equipList[j + 1].equip_quility)
                {
                    EquipListInfo tempInfo = equipList[j];
                    equipList[j] = equipList[j + 1];
                    equipList[j + 1] = tempInfo;
                    continue;
                }

                // Reached only by pairs that no earlier rule swapped; these look up both items'
                // base info to compare item_type.
                Item_Base_Info itemTypeInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(equipList[j].equip_ItemID);
                Item_Base_Info itemTypeInfo2 = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(equipList[j + 1].equip_ItemID);
                if (itemTypeInfo.item_type < itemTypeInfo2.item_type)
                {
                    EquipListInfo tempInfo = equipList[j];
                    equipList[j] = equipList[j + 1];
                    equipList[j + 1] = tempInfo;
                }
            }

        }
        return equipList;
    }

    /// <summary>
    /// 更新装备列表的数据，用于item自行刷新
    /// </summary>
    public void UpdateEquipItemData()
    {
        EquipListInfo equipInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(selectedListItem.equipInfo.equip_Guid);
        commonList.curData = equipInfo;
        SetItem(commonList.curItem, equipInfo);
    }

    /// <summary>
    /// 赋值可出售物品列表
    /// </summary>
    public IEnumerator SetEquipSaleItemData(int offset = 0)
    {
        commonList.Clear();
        equip_Sale_total.gameObject.SetActive(true);
        equip_Count.Find("Equip_Count_Front/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14025);
        // Both labels are reset to "0" because OnUpdataSelectEquip parses them with
        // Convert.ToUInt32, and text that is not a number would throw.
        equip_Count.Find("Equip_Count_Bg/Lb_CountValue").GetComponent<UILabel>().text = 0.ToString();
        equip_Sale_total.Find("Equip_Sale_Total_Bg/Lb_CountValue").GetComponent<UILabel>().text = 0.ToString();
        equip_Count.gameObject.SetActive(true);
        transform.FindChild("TopContent/PayUI_money").gameObject.SetActive(true);
        // Shows the player's money with the same 10,000,000 cutoff and suffix format that Update
        // uses.
        uint money = RoleManager.getInstance().GetPlayerMoney();
        if (money >= 10000000)
        {
            lb_money.text = (int)(money / 10000) + UnityHelp.GetTipsStringById(1018);
        }
        else
        {
            lb_money.text = money.ToString();
        }

        transform.FindChild("TopContent/Windows_Bg/ScrollBar").GetComponent<UIScrollBar>().value = 0;
        List<EquipListInfo> m_EquipSaleList = ToSortEquipList(EquipSystemMgr.GetInstance().GetExistEquipList());

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
        }

        if (commonList.transform.FindChild("Item") == null)
        {
            GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
            Transform listItem = Instantiate(listItemPre.transform) as Transform;
            listItem.name = "Item";
            listItem.transform.parent = commonList.transform;
            listItem.localPosition = Vector3.zero;
            listItem.localScale = Vector3.one;
        }

        foreach (EquipListInfo info in m_EquipSaleList)
        {
            // Equipped items are left out of the sale list.
            if (info.equip_eposition > 0)
                continue;
            SelectEquipInfo selectEquipInfo = new SelectEquipInfo();
            selectEquipInfo.equipInfo = info;
            selectEquipInfo.isSelected = false;
            commonList.AddData(selectEquipInfo);
        }
        // New rows start unselected, so the toggles and the zeroed labels agree.
        commonList.Init(SetItem, OnClickItem, offset);
    }

    /// <summary>
    /// Toggles a sale row, updates the running count and total, and adds or removes the matching
    /// entry in the manager's sale list. commonList.curData is taken to be the clicked row's data.
    /// Example: labels 2 and 300 with a row priced 150 become 3 and 450 on select, and go back to 2
    /// and 300 on deselect.
    /// </summary>
    private void OnUpdataSelectEquip(Transform listItem)
    {
        EquipListInfo equipInfo = listItem.GetComponent<CommonListItemUI>().equipInfo;
        uint itemPrice = equipInfo.equip_sale_price;
        UILabel lb_count = equip_Count.Find("Equip_Count_Bg/Lb_CountValue").GetComponent<UILabel>();
        UILabel lb_total = equip_Sale_total.Find("Equip_Sale_Total_Bg/Lb_CountValue").GetComponent<UILabel>();
        iCount = System.Convert.ToUInt32(lb_count.text);
        iTotal = System.Convert.ToUInt32(lb_total.text);

        resource_image_info temp = StandardDataScript.GetInstance().GetResourceImagePathByImageID(equipInfo.equip_icon);

        if (listItem.GetComponent<UIToggle>().value == false)       //未被选中
        {
            listItem.GetComponent<UIToggle>().value = true;
            // The struct copy is changed and then written back to curData so that SetItem sees the
            // new isSelected.
            SelectEquipInfo selectEquipInfo = (SelectEquipInfo)commonList.curData;
            selectEquipInfo.isSelected = true;
            commonList.curData = selectEquipInfo;
            iCount += 1;
            iTotal += itemPrice;

            //出售数据增加
            sSaleEquipItem item = new sSaleEquipItem();
            item.sItem_Atlas_Name = temp.iMageName;
            item.sItem_Img_Name = temp.image_id.ToString();
            item.uItem_ID = equipInfo.equip_ItemID;
            item.uItem_GuiD = equipInfo.equip_Guid;
            item.uItem_Inten_Lv = equipInfo.equip_inten_Lv;

            EquipSystemMgr.GetInstance().AddSaleEquipItem(item);
        }
        else if (listItem.GetComponent<UIToggle>().value == true)   //被选中
        {
            listItem.GetComponent<UIToggle>().value = false;
            SelectEquipInfo selectEquipInfo = (SelectEquipInfo)commonList.curData;
            selectEquipInfo.isSelected = false;
            commonList.curData = selectEquipInfo;
            iCount -= 1;
            iTotal -= itemPrice;

            //出售数据减少
            sSaleEquipItem item = new sSaleEquipItem();
            item.sItem_Atlas_Name = temp.iMageName;
            item.sItem_Img_Name = temp.image_id.ToString();
            item.uItem_ID = equipInfo.equip_ItemID;
            item.uItem_GuiD = equipInfo.equip_Guid;
            item.uItem_Inten_Lv = equipInfo.equip_inten_Lv;

            EquipSystemMgr.GetInstance().DelSaleEquipItem(item);
        }

        // The sell button is shown only while at least one item is selected.
        if (iCount > 0)
            btn_ToSale.gameObject.SetActive(true);
        else
            btn_ToSale.gameObject.SetActive(false);

        lb_count.text = iCount.ToString();
        lb_total.text = iTotal.ToString();

    }
    /// <summary>
    /// Opens the detail page for a row after checking its data against the manager's current list.
    /// </summary>
    private void OnShowPromptBox_UI(Transform listItem)
    {
        uint temp_equip_ItemID = listItem.GetComponent<CommonListItemUI>().equipInfo.equip_ItemID;
        ulong temp_equip_Guid = listItem.GetComponent<CommonListItemUI>().equipInfo.equip_Guid;
        // An item ID of zero means the row carries no equipment data, so nothing opens.
        if (temp_equip_ItemID == 0)
        {
            Debug.Log("获得装备ID失败");
            return;
        }

        EquipListInfo temp_equipInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(temp_equip_Guid);
        // Looks the equipment up again by Guid; if the stored item ID differs, the row is out of
        // date and the page is not opened.
        if (temp_equipInfo.equip_ItemID != temp_equip_ItemID)
        {
            Debug.Log("获得装备信息失败");
            return;
        }

        _dataManager.OpenFunctionUI("EquipInfoUI", temp_equipInfo, null, null, null,transform);
    }

    /// <summary>
    /// 赋值碎片列表
    /// </summary>
    IEnumerator LoadEquipChipRes(int offset = 0)
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
        }
        commonList.Clear();
        transform.FindChild("TopContent/Windows_Bg/ScrollBar").GetComponent<UIScrollBar>().value = 0;
        if (ChipMgr.GetInstance().GetEquipScrapList().Count > 0)
        {
            if (commonList.transform.FindChild("Item") == null)
            {
                GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
                Transform listItem = Instantiate(listItemPre.transform) as Transform;
                listItem.name = "Item";
                listItem.transform.parent = commonList.transform;
                listItem.localPosition = Vector3.zero;
                listItem.localScale = Vector3.one;
            }
            List<GC_SCRAP_LIST> ChipList = ToSortChipList(ChipMgr.GetInstance().GetEquipScrapList());
            foreach (var temp in ChipList)
            {
                // Entries with an ID of zero or below are logged and left out of the list.
                if (temp.iScrapID <= 0)
                {
                    Debug.LogError("球员碎片列表存在ID为0的球员数据，已经忽略！");
                    continue;
                }
                commonList.AddData(temp);
            }
            commonList.Init(SetItem, OnClickItem, offset);
        }
        else
        {
            // With no fragments the note is shown and no Init runs.
            UnityHelp.ShowNoteUIByErrorID(this, 10024, null, transform, 2f);
            yield break;
        }

    }

    /// <summary>
    /// 碎片排序
    /// </summary>
    public List<GC_SCRAP_LIST> ToSortChipList(List<GC_SCRAP_LIST> chipList)
    {

        for(int i=1; i<chipList.Count;i++)
        {
            for (int j = 0; j < chipList.Count - i; j++)
            {
                // Each comparison looks up both entries' base info by iScrapID, which supplies the
                // owned count, the fragments needed and the fragment item id.
                CHIP_INFO scrapBaseInfo1 = ChipMgr.GetInstance().GetScrapBaseInfo(SCRAPTYPE.SCRAPTYPE_EQUIP, chipList[j].iScrapID);
                CHIP_INFO scrapBaseInfo2 = ChipMgr.GetInstance().GetScrapBaseInfo(SCRAPTYPE.SCRAPTYPE_EQUIP, chipList[j + 1].iScrapID);
                if (scrapBaseInfo1.iScrapNum < scrapBaseInfo1.consume_fragment &&
                    scrapBaseInfo2.iScrapNum >= scrapBaseInfo2.consume_fragment)
                {
                    GC_SCRAP_LIST temp = chipList[j];
                    chipList[j] = chipList[j + 1];
                    chipList[j + 1] = temp;
                    continue;
                }
                else if (scrapBaseInfo1.iScrapNum >= scrapBaseInfo1.consume_fragment &&
                    scrapBaseInfo2.iScrapNum < scrapBaseInfo2.consume_fragment)
                {
                    continue;
                }
                else
                {
                    Item_Base_Info itemInfo1 = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(scrapBaseInfo1.fragment_id);
                    Item_Base_Info itemInfo2 = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(scrapBaseInfo2.fragment_id);
                    if (itemInfo1.item_quality < itemInfo2.item_quality)
                    {
                        GC_SCRAP_LIST temp = chipList[j];
                        chipList[j] = chipList[j + 1];
                        chipList[j + 1] = temp;
                        continue;
                    }
                    else if (itemInfo1.item_quality == itemInfo2.item_quality)
                    {
                        if (chipList[j].iScrapNum < chipList[j + 1].iScrapNum)
                        {
                            GC_SCRAP_LIST temp = chipList[j];
                            chipList[j] = chipList[j + 1];
                            chipList[j + 1] = temp;
                            continue;
                        }
                    }
                }
            }
        }

        return chipList;
    }


    /// <summary>
    /// Loads the resolve tab and resets every piece of selection state: the special counters, the
    /// manager's resolve list and the rows themselves.
    /// </summary>
    public IEnumerator SetEquipResolveItemData(int offset = 0)
    {
        note_resolve.gameObject.SetActive(true);
        lb_title.text = UnityHelp.GetTipsStringById(2100);
        commonList.Clear();
        specialEquipNum[0] = specialEquipNum[1] = 0;
        EquipSystemMgr.GetInstance()._EquipResolveList.Clear();
        transform.FindChild("TopContent/Windows_Bg/ScrollBar").GetComponent<UIScrollBar>().value = 0;
        
        transform.FindChild("TopContent/EquipSoulCount").gameObject.SetActive(true);
        UILabel lbEquipsoulCount = transform.FindChild("TopContent/EquipSoulCount/Sprite/Lb_CountValue").GetComponent<UILabel>();
        // Shows how many of item 140001 the player owns.
        int count = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(140001);
        lbEquipsoulCount.text = count.ToString();
    

        #region //////////////////////分解可选列表////////////////////////
        List<EquipListInfo> m_EquipResolveList = ToSortEquipList(EquipSystemMgr.GetInstance().GetExistEquipList());
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
        }
        if (commonList.transform.FindChild("Item") == null)
        {
            GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
            Transform listItem = Instantiate(listItemPre.transform) as Transform;
            listItem.name = "Item";
            listItem.transform.parent = commonList.transform;
            listItem.localPosition = Vector3.zero;
            listItem.localScale = Vector3.one;
            // Only this loader creates the template in an inactive state.
            listItem.gameObject.SetActive(false);
        }

        foreach (EquipListInfo info in m_EquipResolveList)
        {
            Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(info.equip_ItemID);
            // Equipped items and items whose table lists no exchange_item_id are left out.
            if (info.equip_eposition > 0 || equipInfo.exchange_item_id == 0)
                continue;
            SelectEquipInfo selectEquipInfo = new SelectEquipInfo();
            selectEquipInfo.equipInfo = info;
            selectEquipInfo.enableSelect = true;
            selectEquipInfo.isSelected = false;
            commonList.AddData(selectEquipInfo);

            //判断是否出现分解按钮
            if (info.equip_quility == 4)
            {
                btn_resolve.gameObject.SetActive(true);
                btn_resolve.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14007);
            }
        }

        // The empty check counts only the rows added here, so a player whose equipment is all
        // filtered out gets note 2106.
        if (commonList.GetDataList().Count > 0)
        {
            commonList.Init(SetItem, OnClickItem, offset);
        }
        else
        {
            UnityHelp.ShowNoteUIByErrorID(this, 2106, null, transform, 2f);
            yield break;
        }
        #endregion
        
    }
    /// <summary>
    /// Toggles a resolve row, keeps _EquipResolveList and specialEquipNum in step, and caps the
    /// selection at ten rows.
    /// </summary>
    void OnClickResolveItem(Transform item)
    {
        EquipListInfo info = item.GetComponent<CommonListItemUI>().equipInfo;
        // The struct is cast from curData and written back after its isSelected change, so the
        // redraw shows the toggle.
        SelectEquipInfo curSelectInfo = (SelectEquipInfo)commonList.curData;
        if (item.GetComponent<UIToggle>().value == false)
        {
            item.GetComponent<UIToggle>().value = true;
            curSelectInfo.isSelected = true;
            commonList.curData = curSelectInfo;
            EquipSystemMgr.GetInstance()._EquipResolveList.Add(curSelectInfo.equipInfo.equip_Guid);
            SetSpecialEquipNum(curSelectInfo, 1);

            // When the tenth row is selected, every unselected row is marked not selectable and
            // the list is re-initialised at the same offset to redraw it.
            if (EquipSystemMgr.GetInstance()._EquipResolveList.Count >= 10)
            {
                List<object> selectEquipInfoList = commonList.GetDataList();
                for (int i = 0; i < selectEquipInfoList.Count; i++)
                {
                    curSelectInfo = (SelectEquipInfo)selectEquipInfoList[i];
                    if (curSelectInfo.enableSelect == true && curSelectInfo.isSelected == false)
                    {
                        curSelectInfo.enableSelect = false;
                        selectEquipInfoList[i] = curSelectInfo;
                    }
                }
                commonList.Init(SetItem, OnClickItem, commonList.GetOffset());
            }
        }
        else
        {

            item.GetComponent<UIToggle>().value = false;
            curSelectInfo.isSelected = false;
            commonList.curData = curSelectInfo;
            EquipSystemMgr.GetInstance()._EquipResolveList.Remove(curSelectInfo.equipInfo.equip_Guid);
            SetSpecialEquipNum(curSelectInfo, -1);

            // The check is for exactly nine, so rows are re-enabled only when a deselect drops the
            // count from ten.
            if (EquipSystemMgr.GetInstance()._EquipResolveList.Count == 9)
            {
                List<object> selectEquipInfoList = commonList.GetDataList();
                for (int i = 0; i < selectEquipInfoList.Count; i++)
                {
                    curSelectInfo = (SelectEquipInfo)selectEquipInfoList[i];
                    curSelectInfo.enableSelect = true;
                    selectEquipInfoList[i] = curSelectInfo;
                }
                commonList.Init(SetItem, OnClickItem, commonList.GetOffset());
            }
        }

        // The label tells ButtonClick which mode is active: tip 14008 confirms the current
        // selection, tip 14007 auto-selects quality-4 rows, and with neither the button is hidden.
        if (EquipSystemMgr.GetInstance()._EquipResolveList.Count > 0)
        {
            btn_resolve.gameObject.SetActive(true);
            btn_resolve.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14008);
        }
        else
        {
            List<object> selectEquipInfoList = commonList.GetDataList();
            bool haveQuality4=false;
            for (int i = 0; i < selectEquipInfoList.Count; i++)
            {
                curSelectInfo = (SelectEquipInfo)selectEquipInfoList[i];
                if(curSelectInfo.equipInfo.equip_quility == 4)
                {
                    btn_resolve.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14007);
                    haveQuality4 = true;
                    break;
                }
            }

            btn_resolve.gameObject.SetActive(haveQuality4);
        }
    }

    /// <summary>
    /// op is +1 on select and -1 on deselect; items below quality 5 are not counted.
    /// </summary>
    void SetSpecialEquipNum(SelectEquipInfo selectEquipInfo, int op)
    {
        if(selectEquipInfo.equipInfo.equip_quility >= 5)
        {
            // Items whose suit info has a suit_id above zero count in index 0, all others in index
            // 1.
            if(StandardDataScript.GetInstance().GetEquipSuitInfoById(selectEquipInfo.equipInfo.equip_ItemID).suit_id > 0)
                specialEquipNum[0]= specialEquipNum[0]+op;
            else
                specialEquipNum[1]= specialEquipNum[1]+op;
        }
    }

    /// <summary>
    /// Sends the resolve straight away only when no special items are selected. Suit items bring up
    /// warning 2105 first, other quality-5-or-higher items bring up 2104, and both prompts use tag
    /// 2, whose confirm sends the resolve.
    /// </summary>
    void CheckResolveList()
    {
        if (specialEquipNum[0] > 0)
        {
            UnityHelp.ShowPromptBoxByErrorID(this, 2, 2105, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, string.Empty, string.Empty, string.Empty, 0);          
        }
        else if (specialEquipNum[1] > 0)
        {
            UnityHelp.ShowPromptBoxByErrorID(this, 2, 2104, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, string.Empty, string.Empty, string.Empty, 0);
        }
        else
        {
            _dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty,1,100);
            EquipSystemMgr.GetInstance().SendResolveMessage();
        }
    }

    /// <summary>
    /// Disables the clicked tab's collider so the active tab cannot be pressed again, and lights
    /// only ePage's highlight, so ePage must be set before this call.
    /// </summary>
    private void ResetBtn(GameObject ClickedBtn)
    {
        btn_EquipList.GetComponent<BoxCollider>().enabled = true;
        btn_EquipSaleList.GetComponent<BoxCollider>().enabled = true;
        btn_EquipChipList.GetComponent<BoxCollider>().enabled = true;
        btn_EquipResolveList.GetComponent<BoxCollider>().enabled = true;
        ClickedBtn.GetComponent<BoxCollider>().enabled = false;

        transform.FindChild("TopContent/Btn_Group/Sp_Light_EquipList").GetComponent<UISprite>().enabled = false;
        transform.FindChild("TopContent/Btn_Group/Sp_Light_EquipSale").GetComponent<UISprite>().enabled = false;
        transform.FindChild("TopContent/Btn_Group/Sp_Light_EquipChip").GetComponent<UISprite>().enabled = false;
        transform.FindChild("TopContent/Btn_Group/Sp_Light_EquipResolve").GetComponent<UISprite>().enabled = false;
        if (ePage == EEquipSystemPage.equip_list)
            transform.FindChild("TopContent/Btn_Group/Sp_Light_EquipList").GetComponent<UISprite>().enabled = true;
        else if (ePage == EEquipSystemPage.equip_sale_list)
            transform.FindChild("TopContent/Btn_Group/Sp_Light_EquipSale").GetComponent<UISprite>().enabled = true;
        else if (ePage == EEquipSystemPage.equip_chip_list)
            transform.FindChild("TopContent/Btn_Group/Sp_Light_EquipChip").GetComponent<UISprite>().enabled = true;
        else if (ePage == EEquipSystemPage.equip_resolve_list)
            transform.FindChild("TopContent/Btn_Group/Sp_Light_EquipResolve").GetComponent<UISprite>().enabled = true;
    }


    /// <summary>
    /// Hides the widgets every tab might show; each loader turns back on the ones it needs.
    /// </summary>
    private void HideElements()
    {
        btn_ToSale.gameObject.SetActive(false);
        equip_Sale_total.gameObject.SetActive(false);
        equip_Count.gameObject.SetActive(false);
        btn_resolve.gameObject.SetActive(false);
        note_resolve.gameObject.SetActive(false);
        transform.FindChild("TopContent/PayUI_money").gameObject.SetActive(false);
        transform.FindChild("TopContent/EquipSoulCount").gameObject.SetActive(false);
    }

    ////按钮点击事件，其中btnName是按钮的名称，gameobject是按钮的游戏物体
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        //切换至装备列表界面
        if (btnName == "Btn_EquipList")
        {
            // Switches only when leaving another tab; with no equipment the note is shown and
            // ePage stays as it was.
            if (ePage != EEquipSystemPage.equip_list)
            {
                HideElements();
                if (EquipSystemMgr.GetInstance().GetExistEquipList().Count > 0)
                {
                    ePage = EEquipSystemPage.equip_list;
                    curCoroutine = StartCoroutine(SetEquipItemData());
                    lb_title.text = gameobjcet.transform.FindChild("Label").GetComponent<UILabel>().text;
                    ResetBtn(gameobjcet);
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 10023, null, transform, 4f);
                }
            }
        }

        else if (btnName == "Btn_EquipSale")
        {
            // Stops any running equipment-list load before the page check, so a late load cannot
            // fill the sale list.
            if (curCoroutine != null)
            {
                StopCoroutine(curCoroutine);
                curCoroutine = null;
            }
            if (ePage != EEquipSystemPage.equip_sale_list)
            {
                HideElements();
                //判断出售列表是否为空
                List<EquipListInfo> equipList = EquipSystemMgr.GetInstance().GetExistEquipList();
                // The sale tab opens only if at least one item is unequipped; the first one found
                // switches the tab and returns, skipping note 10030.
                for(int i=0;i<equipList.Count;i++)
                {
                    if(equipList[i].equip_eposition == 0)
                    {
                        ePage = EEquipSystemPage.equip_sale_list;
                        StartCoroutine(SetEquipSaleItemData());
                        lb_title.text = gameobjcet.transform.FindChild("Label").GetComponent<UILabel>().text;
                        ResetBtn(gameobjcet);
                        return;
                    }
                }

                UnityHelp.ShowNoteUIByErrorID(this, 10030, null, transform, 2f);
            }
        }
        //切换至碎片列表界面
        else if (btnName == "Btn_EquipChip")
        {
            if (ePage != EEquipSystemPage.equip_chip_list)
            {
                HideElements();
                if (ChipMgr.GetInstance().GetEquipScrapList().Count > 0)
                {
                    if (curCoroutine != null)
                    {
                        StopCoroutine(curCoroutine);
                        curCoroutine = null;
                    }
                    ePage = EEquipSystemPage.equip_chip_list;
                    StartCoroutine(LoadEquipChipRes());
                    lb_title.text = gameobjcet.transform.FindChild("Label").GetComponent<UILabel>().text;
                    ResetBtn(gameobjcet);
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 10024, null, transform, 2f);
                }
            }
        }

        else if (btnName == "Btn_EquipResolve")
        {
            // Needs an unequipped item, like the sale tab; the title is set by
            // SetEquipResolveItemData and not here.
            if (ePage != EEquipSystemPage.equip_resolve_list)
            {
                HideElements();
                List<EquipListInfo> equipList = EquipSystemMgr.GetInstance().GetExistEquipList();
                for(int i=0;i<equipList.Count;i++)
                {
                    if (equipList[i].equip_eposition == 0)
                    {
                        if (curCoroutine != null)
                        {
                            StopCoroutine(curCoroutine);
                            curCoroutine = null;
                        }
                        ePage = EEquipSystemPage.equip_resolve_list;
                        StartCoroutine(SetEquipResolveItemData());
                        ResetBtn(gameobjcet);
                        return;
                    }
                }
                UnityHelp.ShowNoteUIByErrorID(this, 2106, null, transform, 2f);
            }
        }

        else if (btnName == "Btn_SuitCompound")
        {
            _dataManager.OpenFunctionUI("SuitInfoUI", null, null, null, null, null);
        }

        else if (btnName == "Btn_ToSale")
        {
            //判断选中的出售列表中是否包含紫色以上品质装备
            foreach (sSaleEquipItem itemInfo in EquipSystemMgr.GetInstance().GetEquipSaleList())
            {
                if (StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemInfo.uItem_ID).item_quality >= 4)
                {
                    UnityHelp.ShowPromptBoxByMsg(this, 1,UnityHelp.GetTipsStringById(23), null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, string.Empty, string.Empty, string.Empty,0);

                    return;
                }
            }

            // Must come before ClearEquipSaleList, because SendSaleMessage reads the sale list to
            // build the packet.
            SendSaleMessage();
            EquipSystemMgr.GetInstance().ClearEquipSaleList();
        }
        else if (btnName == "Btn_Resolve")
        {

            // The button's label text selects the mode: tip 14008 means send the current
            // selection, anything else means auto-select.
            if (btn_resolve.FindChild("Label").GetComponent<UILabel>().text == UnityHelp.GetTipsStringById(14008))
            {
                CheckResolveList();
            }
            else
            {
                // Auto-select marks quality-4 rows as selected until ten are in the resolve list,
                // then disables every row after that. Example: with twelve quality-4 rows, the
                // first ten are selected and the rest lose their button. offset is the index of
                // the first row picked, or -1 if none were picked. Quality 4 is below
                // SetSpecialEquipNum's threshold, so the special counters need no change.
                List<object> selectEquipInfoList = commonList.GetDataList();
                int offset = -1;
                for (int i = 0; i < selectEquipInfoList.Count; i++)
                {
                    SelectEquipInfo curSelectInfo = (SelectEquipInfo)selectEquipInfoList[i];
                    if (curSelectInfo.equipInfo.equip_quility == 4 && EquipSystemMgr.GetInstance()._EquipResolveList.Count < 10)
                    {
                        if (offset < 0)
                            offset = i;

                        curSelectInfo.isSelected = true;
                        selectEquipInfoList[i] = curSelectInfo;
                        EquipSystemMgr.GetInstance()._EquipResolveList.Add(curSelectInfo.equipInfo.equip_Guid); 
                    }
                    else if (EquipSystemMgr.GetInstance()._EquipResolveList.Count >= 10)
                    {
                        curSelectInfo.enableSelect = false;
                        selectEquipInfoList[i] = curSelectInfo;
                    }

                    
                }
                // Re-initialises the list at the first auto-selected row.
                commonList.Init(SetItem, OnClickItem, offset);

                // Switching the label to tip 14008 makes the next press send the resolve.
                btn_resolve.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14008);
            }
        }

        else if (btnName == "Btn_Add_money")
        {
            _dataManager.OpenFunctionUI("BuyGoldCoinUI", null, null, null, null, null);
            Debug.Log("MainWindowUI:点击了增加金币");
        }

        Debug.Log("父类对象的名称 " + gameobjcet.name);
        //打印被点击了的选项卡按钮
        Debug.Log("点击击了Icon图标: " + btnName);


    }

    /// <summary>
    /// Looks the equipment up again by Guid, so the intensify page starts from current data and not
    /// from the row's copy.
    /// </summary>
    void CallbackShowEquipIntensifyUI(Transform obj)
    {
        ulong equipGuid = selectedListItem.equipInfo.equip_Guid;
        EquipListInfo info = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(equipGuid);
        obj.GetComponent<EquipIntenfyUI>().Init(info.equip_Guid, info.equip_eposition);
    }

    /// <summary>
    /// Passes the current sale count and total to an EquipSaleUI page.
    /// </summary>
    void CallbackShowSaleUI(Transform uiPage)
    {
        uiPage.GetComponent<EquipSaleUI>().Init(iCount, iTotal);
    }

#region 协程
    /// <summary>
    /// 协程：加载音效音频资源, 播放音效
    /// </summary>
    /// <returns></returns>
    IEnumerator LodadAndPlaySoundEffect()
    {
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_compose"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_compose", "sound/sfx_compose.unity3d"));
        }

        _dataManager.DelayDoSomething(()=>{ UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_compose", false, false, false);},0.5f);
    }
#endregion

#region 碎片合成动画
    /// <summary>
    /// Runs only for equipment fragments; it shows the compound panel, which is reached from the UI
    /// root through the child named EquipSystemUI, so this screen's object must keep that name.
    /// </summary>
    private void BeginComSucAnimation()
    {
        if (selectedListItem.scrapType == SCRAPTYPE.SCRAPTYPE_EQUIP)
        {
            GameObject objcompoundPanel = NGUITools.GetRoot(this.gameObject).transform.Find("EquipSystemUI").FindChild("TopContent/CompoundPanel").gameObject;
            objcompoundPanel.SetActive(true);
            StartCoroutine(LoadCardPrefabRes());
        }
    }

    /// <summary>
    /// 协程：加载装备合成动画资源，播放装备合成动画
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadCardPrefabRes()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("EquipCardUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("EquipCardUI", "sceneUI/MainUI/EquipCardUI.unity3d"));
        }
        PlayCardComAnimation();
        StartCoroutine(LodadAndPlaySoundEffect());
    }

    /// <summary>
    /// Plays the start effect, whose callback plays the end effect, and builds a card for
    /// compoundTargetID. The card fades in and scales from 0 to 0.8 over one second; when the scale
    /// tween finishes, OnCardScaleFinished starts the cleanup.
    /// </summary>
    private void PlayCardComAnimation()
    {
        GameObject compoundPanel = transform.FindChild("TopContent/CompoundPanel").gameObject;

        CALLBACK call = PlayCompoundEndEffect;
        _dataManager.PlayEffect(compoundPanel.transform, "FX_Cart_Combing_Start", new Vector3(0, 0, 0), new Vector3(1, 1, 1),0,2,true,string.Empty,true,null,call,-1);

        //load model
        GameObject m_CompoundPanel = AssetsManager.GetInstance().GetUIObject("EquipCardUI", string.Empty);
        // If the card prefab is missing, the start effect is already playing but no card or
        // cleanup follows.
        if (m_CompoundPanel == null)
        {
            Debug.Log("加载SelectCard失败");
            return;
        }
        compoundObject = Instantiate(m_CompoundPanel.gameObject, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as GameObject;
        compoundObject.transform.localScale = new Vector3(0.5f/320, 0.5f/320, 1f/320);
        compoundObject.transform.localPosition = new Vector3(0, 0, 0);
        // The white mask starts fully opaque and its alpha tween starts after two seconds and runs
        // for 0.3 s.
        compoundObject.transform.FindChild("WhiteMask").GetComponent<UISprite>().alpha = 1.0f;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().delay = 2.0f;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().duration = 0.3f;
        compoundObject.transform.FindChild("WhiteMask").GetComponent<TweenAlpha>().enabled = true;
        compoundObject.transform.FindChild("WhiteMask").gameObject.SetActive(true);

        // A separate UIPanel starting at render queue 3160 with depth 8 sets where the card draws
        // among the other widgets; the Rigidbody is kinematic and ignores gravity.
        GameObject lpObj = new GameObject();      //给卡牌的放大添加一个面板控制UI层级
        UIPanel panel = lpObj.AddComponent<UIPanel>();
        panel.renderQueue = UIPanel.RenderQueue.StartAt;
        panel.startingRenderQueue = 3160;
        panel.depth = 8;
        Rigidbody rigidBody = lpObj.AddComponent<Rigidbody>();
        rigidBody.isKinematic = true;
        rigidBody.useGravity = false;

        Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(selectedListItem.compoundTargetID);

        Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(selectedListItem.compoundTargetID);

        // Builds display data for the compounded item from the table: unequipped, at the
        // equipment's base level.
        EquipListInfo info = new EquipListInfo();
        info.equip_ItemID = itemInfo.item_id;
        info.equip_quility = itemInfo.item_quality;
        info.equip_eposition = 0;
        info.equip_icon = itemInfo.icon_id;
        info.equip_inten_Lv = equipInfo.equip_base_lv;
        info.equip_name = itemInfo.item_name;

        compoundObject.GetComponent<EquipCardUI>().Show(info);
        lpObj.transform.parent = compoundPanel.transform;
       
        lpObj.transform.localScale = Vector3.one;
        lpObj.transform.localPosition = Vector3.zero;

        compoundObject.transform.parent = lpObj.transform;

        TweenAlpha alphaBg = compoundObject.GetComponent<TweenAlpha>();
        // A linear curve from (0,0) to (1,1) makes the one-second fade change evenly.
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(new Keyframe(0f, 0f));
        curve.AddKey(new Keyframe(1f, 1f));
        alphaBg.animationCurve = curve; //设置透明度按时间的变化曲线
        alphaBg.duration = 1f;
        alphaBg.delay = 0f;
        alphaBg.enabled = true;

        TweenScale scalebCompoundPanel = compoundObject.GetComponent<TweenScale>();    //放大缩小卡牌的动画
        scalebCompoundPanel.from = new Vector3(0, 0, 1);
        scalebCompoundPanel.to = new Vector3(0.8f, 0.8f, 1f);
        scalebCompoundPanel.delay = 0f;
        scalebCompoundPanel.duration = 1f;
        scalebCompoundPanel.enabled = true;
        scalebCompoundPanel.PlayForward();

        EventDelegate.Add(scalebCompoundPanel.onFinished, OnCardScaleFinished);    //设置回调方法OnCardScaleFinished，控制生成卡牌100%亮度闪烁，黑色背景渐隐动画的播放

    }

    //回调函数 卡牌动画播放结束，开始播放粒子效果
    private void PlayCompoundEndEffect()
    {
        if (selectedListItem.scrapType == SCRAPTYPE.SCRAPTYPE_EQUIP)
        {
            GameObject objcompoundPanel = NGUITools.GetRoot(this.gameObject).transform.Find("EquipSystemUI").FindChild("TopContent/CompoundPanel").gameObject;

            _dataManager.PlayEffect(objcompoundPanel.transform, "FX_Cart_Combing_End", new Vector3(0, 0, 5), new Vector3(1, 1, 1));
        }
    }

    //仅用于支持雇佣球员碎片未到开启等级出现的合成动画，
    private void PlayEquipComAnimation()
    {
        compoundObject = new GameObject();
        GameObject equiplogoObject = new GameObject();
        equiplogoObject.transform.parent = compoundObject.transform;
        UISprite logoSprite = equiplogoObject.AddComponent<UISprite>();
        Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(selectedListItem.compoundTargetID);
        resource_image_info temp = StandardDataScript.GetInstance().GetResourceImagePathByImageID(itemInfo.icon_id);
        logoSprite.atlas = AtlasManager.GetInstance().GetAtlas(temp.iMageName);
        logoSprite.spriteName = temp.image_id.ToString();
        logoSprite.depth = 25;
        logoSprite.width = 90;
        logoSprite.height = 90;

        compoundObject.transform.parent = transform.FindChild("CompoundPanel").transform;
        compoundObject.transform.localScale = Vector3.one;
        UIPanel panel = compoundObject.AddComponent<UIPanel>();
        panel.renderQueue = UIPanel.RenderQueue.StartAt;
        panel.startingRenderQueue = 3100;
        panel.depth = 8;

        logoSprite.alpha = 0.0f;
        TweenAlpha alphaLogo = equiplogoObject.AddComponent<TweenAlpha>();
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(new Keyframe(0f, 0f));
        curve.AddKey(new Keyframe(1f, 1f));
        alphaLogo.animationCurve = curve;
        alphaLogo.duration = 0.3f;
        alphaLogo.delay = 2f;
        alphaLogo.@from = 0;
        alphaLogo.to = 1;
        alphaLogo.enabled = true;

        EventDelegate.Add(alphaLogo.onFinished, OnCardScaleFinished);
    }

    //卡牌动画，粒子效果播放结束
    void OnCardScaleFinished()//点击后动画播放结束
    {
        StartCoroutine(DestroyCompoundObject());
    }

    /// <summary>
    /// Waits three seconds, then reloads the fragment list and destroys the card, hides the panel
    /// and shows a one-item prompt for the compounded target.
    /// </summary>
    IEnumerator DestroyCompoundObject()
    {
        yield return new WaitForSeconds(3.0f);

        // The list reload happens only when a card exists, which ties the refresh to a finished
        // animation.
        if (compoundObject != null)
        {
            ReSetChipNumInfo();
            Destroy(compoundObject);
        }


        GameObject compoundPanel = transform.FindChild("TopContent/CompoundPanel").gameObject;
        compoundPanel.SetActive(false);
        List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();
        PromptGoodsInfoStruct itemInfo=new PromptGoodsInfoStruct();
        // The prompt lists one unit of compoundTargetID with goods_type 10; it uses tag 0, which
        // PromptBoxResponse does not handle.
        itemInfo.goods_id=(uint)selectedListItem.compoundTargetID;
        itemInfo.goods_num=1;
        itemInfo.goods_type = 10;
        itemList.Add(itemInfo);   

        UnityHelp.ShowPromptBoxByGoods(this, 0, itemList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);
        // Cleared last, because the prompt above still reads compoundTargetID from this row.
        selectedListItem = null;
    }

    /// <summary>
    /// 更新列表中数据
    /// </summary>
    public void ReSetChipNumInfo()
    {
        StartCoroutine(LoadEquipChipRes(commonList.GetOffset()));

    }
    #endregion

    /// <summary>
    /// 发送出售装备请求
    /// </summary>
    void SendSaleMessage()
    {
        _dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1, 100);
        NetBitStream bitStream = new NetBitStream();
        byte[] buffer = new byte[1024];
        buffer.Initialize();
        BitConverter.GetBytes(305419896).CopyTo(buffer, 0);
        int nOffset = 0;
        nOffset += 6;
        BitConverter.GetBytes((ushort)408).CopyTo(buffer, nOffset);
        nOffset += 2;
        int nEquipCount = EquipSystemMgr.GetInstance().GetEquipSaleList().Count;
        BitConverter.GetBytes(nEquipCount).CopyTo(buffer, nOffset);
        nOffset += 4;
        foreach (sSaleEquipItem itemInfo in EquipSystemMgr.GetInstance().GetEquipSaleList())
        {
            BitConverter.GetBytes(itemInfo.uItem_GuiD).CopyTo(buffer, nOffset);
            nOffset += 8;
        }
        if (nOffset >= 4)
            BitConverter.GetBytes((ushort)(nOffset - 4)).CopyTo(buffer, 4);
        else
            return;
        bitStream.BYTES = buffer;
        // BodyLength matches the length written at offset 4, leaving out the first four bytes.
        bitStream.BodyLength = nOffset - 4;
        NetWorkManager.GetInstance().SendToGameServer(bitStream);
        Debug.Log("发送出售装备的消息包至服务器");
    }

    //消息提示框的响应函数
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if (msgTag == 1)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.CLOSE:
                    break;
                // Confirming the quality warning sends the sale and then clears the selection, in
                // the same order as the direct path in ButtonClick.
                case PROMPTBOXTAG.DETERMINE:
                    {
                        //点击出售
                        SendSaleMessage();
                        EquipSystemMgr.GetInstance().ClearEquipSaleList();
                        break;
                    }
                case PROMPTBOXTAG.CANCLE: break;
            }
        }
        else if (msgTag == 2)
        {
            // Confirming a special-item resolve warning covers the screen and sends the resolve.
            if (resultTag == PROMPTBOXTAG.DETERMINE)
            {
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1, 100);
                EquipSystemMgr.GetInstance().SendResolveMessage();
            }
        }
        else if(msgTag == 3)
        {
            // Dismissing the resolve reward prompt reloads the resolve tab, which also resets the
            // selection state.
            if(resultTag == PROMPTBOXTAG.DETERMINE)
            {
                StartCoroutine(SetEquipResolveItemData());
            }
        }
    }
}
