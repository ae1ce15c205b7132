/*
 * Drives the bag window. It merges bag stacks by item ID, fills a CommonList with the merged rows
 * and routes each row click by item type: intimacy gift, detail view, choice pack, batch use or a
 * direct single use. Show registers the window with the page manager and takes over two item-use
 * reply callbacks; Hide releases them only if they still point here. Replies only store the error
 * and gained goods and then set isUseItemReturn. Update consumes that flag and also rebuilds the
 * list whenever the bag's stack count or total quantity differs from the last build.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 背包界面：把 EquipSystemMgr 背包中同一物品ID的各堆合并成一行显示（MergedBagitem），
/// 点击一行使用物品：亲密度礼物去球星界面送礼，多选礼包打开 UseSelectGoodsUI，数量多于一个时打开 BatchUseGoodsUI 选数量，
/// 否则直接使用一个。使用的回复由本界面处理，显示获得的物品；背包数量由服务器的物品数量推送（EquipSystemMgr.OnSendBagItemNum）扣除。
/// </summary>
public class BagListUI : UIRootControl
{
    /// <summary>
    /// 合并后的背包物品：同一物品ID的所有堆
    /// </summary>
    public class MergedBagitem
    {
        public uint itemID;
        /// <summary>
        /// Sum of the quantities in numList.
        /// </summary>
        public uint num;
        /// <summary>
        /// guidList and numList are parallel: index i holds one stack's guid and that stack's
        /// quantity.
        /// </summary>
        public List<ulong> guidList = new List<ulong>();
        public List<uint> numList = new List<uint>();
    }

    private CommonList commonList;
    private DataManager _dataManager;
    /// <summary>
    /// Snapshot of the bag taken by ShowList. The value -1 means no build has happened yet, which
    /// keeps Update from rebuilding before the first ShowList.
    /// </summary>
    private int lastBagCount = -1;
    private uint lastBagTotal = 0;

    private bool isUseItemReturn = false;
    private uint useItemErrorNo = 0;
    private List<PromptGoodsInfoStruct> useItemGoodsList = new List<PromptGoodsInfoStruct>();

    public void Show(object param = null)
    {
        gameObject.SetActive(true);
        UIPageManager.GetInstance().HideUiPages();
        // Hide is subscribed to the page manager's hide event and removes itself again in Hide.
        UIPageManager.GetInstance().OnUIPageHide += this.Hide;
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.BagListUI);
        NetWorkManager.GetInstance().OnUseBagItem = OnUseBagItem;
        NetWorkManager.GetInstance().OnUseItemSelectInfo = OnUseItemSelectInfo;

        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        commonList = transform.FindChild("List/ScrollView").GetComponent<CommonList>();

        StartCoroutine(ShowList());
    }

    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
        // Comparing against a delegate made from this method clears the callback only if no other
        // window has replaced it since Show.
        if (NetWorkManager.GetInstance().OnUseBagItem == (NetWorkManager.GC_USE_ITEM_P)OnUseBagItem)
        {
            NetWorkManager.GetInstance().OnUseBagItem = null;
        }
        if (NetWorkManager.GetInstance().OnUseItemSelectInfo == (NetWorkManager.GC_USE_ITEM_SELECT_P)OnUseItemSelectInfo)
        {
            NetWorkManager.GetInstance().OnUseItemSelectInfo = null;
        }
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    void Update()
    {
        if (isUseItemReturn)
        {
            isUseItemReturn = false;
            _dataManager.CloseBlocklayer();
            if (useItemErrorNo == 0)
            {
                if (useItemGoodsList.Count > 0)
                {
                    UnityHelp.ShowPromptBoxByGoods(this, 0, useItemGoodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE);
                }
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)useItemErrorNo);
            }
        }

        //背包变化后重建列表
        if (commonList != null && lastBagCount >= 0 && IsBagChanged())
        {
            // The current scroll offset is passed on so the rebuilt list keeps its position.
            StartCoroutine(ShowList(commonList.GetOffset()));
        }
    }

    /// <summary>
    /// Compares the stack count and summed quantity with the snapshot from ShowList. For example, 3
    /// stacks totalling 10 that become 3 stacks totalling 9 count as a change.
    /// </summary>
    private bool IsBagChanged()
    {
        List<BagItemInfo> bagList = EquipSystemMgr.GetInstance().GetBagList();
        uint total = 0;
        foreach (BagItemInfo info in bagList)
        {
            total += (uint)info.num;
        }
        return bagList.Count != lastBagCount || total != lastBagTotal;
    }

    /// <summary>
    /// 按物品ID合并背包，按品质从高到低、ID从小到大排序
    /// </summary>
    public static List<MergedBagitem> GetMergedBagList()
    {
        List<MergedBagitem> list = new List<MergedBagitem>();
        Dictionary<uint, MergedBagitem> dic = new Dictionary<uint, MergedBagitem>();
        foreach (BagItemInfo info in EquipSystemMgr.GetInstance().GetBagList())
        {
            // Stacks with zero or negative quantity are skipped, so an item whose stacks are all
            // empty gets no row.
            if (info.num <= 0)
                continue;
            MergedBagitem merged;
            if (!dic.TryGetValue(info.itemID, out merged))
            {
                merged = new MergedBagitem();
                merged.itemID = info.itemID;
                dic.Add(info.itemID, merged);
                // Each item ID enters the list once, in first-seen order, before sorting; the
                // dictionary is only used to find that entry again.
                list.Add(merged);
            }
            merged.num += (uint)info.num;
            merged.guidList.Add(info.guid);
            merged.numList.Add((uint)info.num);
        }
        // Quality is compared b against a, which sorts it descending; ties fall back to ascending
        // ID. For example, quality 3 item 200 comes before quality 3 item 500, and both come
        // before any quality 2 item.
        list.Sort((a, b) =>
        {
            int qa = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(a.itemID).item_quality;
            int qb = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(b.itemID).item_quality;
            if (qa != qb)
                return qb.CompareTo(qa);
            return a.itemID.CompareTo(b.itemID);
        });
        return list;
    }

    IEnumerator ShowList(int offset = 0)
    {
        List<BagItemInfo> bagList = EquipSystemMgr.GetInstance().GetBagList();
        // The snapshot is taken before anything else, even when the bag is empty, so Update does
        // not keep triggering rebuilds.
        lastBagCount = bagList.Count;
        lastBagTotal = 0;
        foreach (BagItemInfo info in bagList)
        {
            lastBagTotal += (uint)info.num;
        }

        commonList.Clear();
        List<MergedBagitem> list = GetMergedBagList();
        if (list.Count <= 0)
        {
            // When there is nothing to show, the list has already been cleared; a note is
            // displayed and the coroutine stops.
            UnityHelp.ShowNoteUIByErrorID(this, 10023, null, transform, 2f);
            yield break;
        }

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d"));
        }
        // The list's row prefab is instantiated only once, under the name Item; later rebuilds
        // find it and reuse it.
        if (commonList.transform.FindChild("Item") == null)
        {
            GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
            Transform listItem = Instantiate(listItemPre.transform) as Transform;
            listItem.name = "Item";
            listItem.parent = commonList.transform;
            listItem.localPosition = Vector3.zero;
            listItem.localScale = Vector3.one;
        }
        foreach (MergedBagitem item in list)
        {
            commonList.AddData(item);
        }
        // SetItem fills a row from its MergedBagitem, and OnClickItem handles the row's buttons.
        commonList.Init(SetItem, OnClickItem, offset);
    }

    private void SetItem(Transform item, object data)
    {
        MergedBagitem info = (MergedBagitem)data;
        CommonListItemUI.Custom_Pattern pattern = new CommonListItemUI.Custom_Pattern();
        pattern.list_type = CommonListItemUI.eLIST_TYPE.eLIST_COMMON;
        pattern.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_SELF;
        item.GetComponent<CommonListItemUI>().ShowGoods(info, pattern, commonList);
    }

    private void OnClickItem(Transform item, object data, string btnName)
    {
        MergedBagitem info = (MergedBagitem)data;
        Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(info.itemID);

        //亲密度礼物：去球星界面送礼
        if (itemBaseInfo.item_type == (int)ITEMMAINTYPE.Item_Intimacy_Goods)
        {
            // Records the bag as the screen to return to before opening the star player window.
            StarPlayerDataManager.GetInstance().lastGameSceneUI = GameSceneUI.BagListUI;
            _dataManager.OpenFunctionUI("StarPlayerUI");
            return;
        }

        // Items that cannot be used only open the detail window, showing the merged quantity.
        if (itemBaseInfo.is_use == 0)
        {
            PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
            goodsInfo.goods_id = info.itemID;
            goodsInfo.goods_type = itemBaseInfo.item_type;
            goodsInfo.goods_num = (int)info.num;
            _dataManager.OpenFunctionUI("GoodsDetailInfoUI", goodsInfo, null, null, null, transform);
            return;
        }

        //多选一礼包
        if (StandardDataScript.GetInstance().GetItemChooseInfoByIndex((ushort)itemBaseInfo.use_result_value).choose_id > 0)
        {
            // A positive choose_id in the choice entry selected by use_result_value marks a choice
            // pack. Only the first stack's guid is passed, joined to the item ID with '|'.
            _dataManager.OpenFunctionUI("UseSelectGoodsUI", info.guidList[0] + "|" + info.itemID, null, null, null, transform);
            return;
        }

        if (info.num > 1)
        {
            _dataManager.OpenFunctionUI("BatchUseGoodsUI", info, null, null, null, transform);
        }
        else
        {
            // A single unit is used directly, and the blocking layer stays open until Update
            // handles the reply.
            _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
            SendUseItem(info, 1);
        }
    }

    /// <summary>
    /// 使用合并物品中的 num 个：从第一堆开始，每堆发一条 CG_USE_ITEM_P（guid u64, num u32）。
    /// </summary>
    public static void SendUseItem(MergedBagitem info, uint num)
    {
        uint remain = num;
        // Stacks are drained in list order, one request per stack, until num is covered. For
        // example, stacks of 3 and 5 with num 4 send 3 for the first guid and 1 for the second. If
        // num exceeds the total, the loop ends after the last stack and the remainder is not sent.
        for (int i = 0; i < info.guidList.Count && remain > 0; i++)
        {
            uint useNum = Math.Min(remain, info.numList[i]);
            // Each request is 12 bytes: the guid at offset 0 and the quantity at offset 8.
            byte[] buffer = new byte[sizeof(ulong) + sizeof(uint)];
            BitConverter.GetBytes(info.guidList[i]).CopyTo(buffer, 0);
            BitConverter.GetBytes(useNum).CopyTo(buffer, sizeof(ulong));
            NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_USE_ITEM_P, buffer);
            remain -= useNum;
        }
    }

    /// <summary>
    /// GC_USE_ITEM_P：error u32, guid u64, num u32, goods_count int32，然后每个获得物品 goods_type u32, goods_id u32, goods_num u32。
    /// </summary>
    private void OnUseBagItem(byte[] buffer)
    {
        // A use reply has the guid and num (12 bytes) between the error code and the goods count.
        ReadUseItemReturn(buffer, sizeof(ulong) + sizeof(uint));
    }

    /// <summary>
    /// GC_USE_ITEM_SELECT_P（UseSelectGoodsUI 的多选礼包）：error u32, guid u64, goods_count int32，然后每个获得物品同上。
    /// </summary>
    private void OnUseItemSelectInfo(byte[] buffer)
    {
        // A choice reply has only the guid (8 bytes) in that position.
        ReadUseItemReturn(buffer, sizeof(ulong));
    }

    private void ReadUseItemReturn(byte[] buffer, int skipAfterError)
    {
        int position = 0;
        useItemErrorNo = BitConverter.ToUInt32(buffer, position);
        position += sizeof(uint);
        List<PromptGoodsInfoStruct> goodsList = new List<PromptGoodsInfoStruct>();
        if (useItemErrorNo == 0)
        {
            // The middle fields are skipped only on success; a failure reply is read as the error
            // code alone, and the goods list stays empty.
            position += skipAfterError;
            int count = BitConverter.ToInt32(buffer, position);
            position += sizeof(int);
            for (int i = 0; i < count; i++)
            {
                PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
                goods.goods_type = (int)BitConverter.ToUInt32(buffer, position);
                position += sizeof(uint);
                goods.goods_id = BitConverter.ToUInt32(buffer, position);
                position += sizeof(uint);
                goods.goods_num = (int)BitConverter.ToUInt32(buffer, position);
                position += sizeof(uint);
                goodsList.Add(goods);
            }
        }
        // The goods list and error code are written before the flag, so Update always sees a
        // complete result.
        useItemGoodsList = goodsList;
        isUseItemReturn = true;
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Btn_Back":
            case "Btn_Close":
                // Both back and close leave by opening the main window rather than calling Hide
                // here.
                _dataManager.OpenFunctionUI("MainWindowUI");
                break;
        }
    }
}
