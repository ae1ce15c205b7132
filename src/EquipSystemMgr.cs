/*
 * Holds the client's equipment and bag state as one lazily created instance, filled by handlers
 * that decode server byte buffers with BitConverter at a running offset. Raw equipment records
 * (type 10) go into one list and other items into a bag list keyed by GUID. A second,
 * display-ready list is rebuilt from the raw list using the static item tables and then sorted,
 * and the wear and upgrade handlers patch both lists by GUID. Upgrade replies are queued and
 * applied one step at a time through SetEquipIntenData, while public flags let polling callers see
 * that a reply arrived. Suit queries combine the static suit tables with what is equipped at a
 * position, and resolving encodes a pending GUID list into a request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装备系统数据处理类
/// </summary>
public class EquipSystemMgr
{
    /// <summary>
    /// Created on the first GetInstance call and dropped by DisposeInstance, after which the next
    /// call builds a fresh, empty manager.
    /// </summary>
    private static EquipSystemMgr _instance = null; //装备系统唯一实例

    //服务器返回的各种装备数据结构信息
    private List<Gc_Item_Add> _ExistEquipList;      
    /// <summary>
    /// Display entries derived from the raw equipment list by SetExistEquipInfo; the wear and
    /// upgrade handlers edit matching entries here in step with the raw list, matched by GUID.
    /// </summary>
    private List<EquipListInfo> _ExistEquipInfoList;
    /// <summary>
    /// Non-equipment items, one entry per GUID; AddBagListItem overwrites the count of a known GUID
    /// and RemoveBagListItemByGuid drops an entry once its count reaches zero.
    /// </summary>
    private List<BagItemInfo> _BagList;

    private bool bIsEquipIntenDataFinish;
    private bool bIsEquipSaleFinish;
    /// <summary>
    /// Set to true by both the sale and the resolve reply handlers before their result code is
    /// checked, so it signals that a reply came, not that it succeeded; this class never sets it
    /// back to false.
    /// </summary>
    public bool isReceivedMsg = false;      //是否接收到服务器的回复消息
    public bool isResolvedSuccess = false;  //装备分解是否成功
    /// <summary>
    /// Overwritten field by field by OnEquipResolved on success; its item list is replaced, not
    /// appended to, on each successful reply.
    /// </summary>
    public ResolvedBackItemInfo resolvedBackItemInfo = new ResolvedBackItemInfo(); //按解装备后服务器返回来的信息

    //强化品质与强化费的系数关系表
    public float[] CostScaleByQuality = new float[6] { 0.5f, 0.5f, 0.8f, 1, 1.5f, 2 }; 

    /// <summary>
    /// 装备强化数据请求过程中，缓存的数据
    /// </summary>
    Queue<GC_ITEM_EQUIP_UP> _EquipIntenInfoList = new Queue<GC_ITEM_EQUIP_UP>();

    /// <summary>
    /// Set by OnUpdataEquipListInfo after a successful reply; the handlers never clear it, so
    /// callers reset it through IsUpdataFinish before the next request.
    /// </summary>
    private bool bIsUpdataFinish;
    /// <summary>
    /// 装备穿脱更新是否完成
    /// </summary>
    public bool IsUpdataFinish
    {
        get { return bIsUpdataFinish; }
        set { bIsUpdataFinish = value; }
    }

    /// <summary>
    /// Filled by the UI through AddSaleEquipItem before a bulk sale; IsSaleEquip compares only
    /// uItem_GuiD, while DelSaleEquipItem matches whole entries.
    /// </summary>
    private List<sSaleEquipItem> _EquipSaleList;    //批量出售装备列表

    /// <summary>
    /// 当前是否播放强化爆击
    /// </summary>
    public bool isPlayingQHBJEff = false;

    /// <summary>
    /// Starts with empty lists and every completion flag false; the upgrade queue, resolve list and
    /// resolve result come from their field initialisers instead.
    /// </summary>
    public EquipSystemMgr()
    {
        _ExistEquipList = new List<Gc_Item_Add>();
        _ExistEquipInfoList = new List<EquipListInfo>();
        _BagList = new List<BagItemInfo>();
        Debug.Log("装备系统实例化");
        IsUpdataFinish = false;
        bIsEquipSaleFinish = false;
        IsEquipIntenDataFinish = false;
        _EquipSaleList = new List<sSaleEquipItem>();
    }

    //装备系统单例类实现
    public static EquipSystemMgr GetInstance()
    {
        // Lazy creation: the first caller builds the instance and every later caller gets the same
        // one until DisposeInstance.
        if (_instance == null)
        {
            _instance = new EquipSystemMgr();
            Debug.Log("装备系统返回实例");
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        // Only drops the stored reference; a caller still holding the old instance keeps using its
        // state.
        _instance = null;
    }

    //获取背包里所有材料
    public List<BagItemInfo> GetBagList()
    {
        return _BagList;
    }

    //获取服务器返回的装备强化信息条数
    public int GetEquipIntenDataCount()
    {
        // Number of upgrade steps still waiting for SetEquipIntenData; callers check it is above
        // zero before each call.
        return _EquipIntenInfoList.Count;
    }

    public bool IsEquipIntenDataFinish
    {
        get { return bIsEquipIntenDataFinish; }
        set { bIsEquipIntenDataFinish = value; }
    }

    public bool IsEquipSaleFinish
    {
        get { return bIsEquipSaleFinish; }
        set { bIsEquipSaleFinish = value; }
    }

    //系统重置
    public void Reset()
    {
        // Clears only the raw equipment list and the bag; the display list, sale list, upgrade
        // queue and resolve list keep their contents, and the display list empties on the next
        // GetExistEquipList rebuild.
        _ExistEquipList.Clear();
        _BagList.Clear();
    }

    //获取装备出售列表
    public List<sSaleEquipItem> GetEquipSaleList()
    {
        return _EquipSaleList;
    }

    //判断某个装备是否在批量出售列表中
    public bool IsSaleEquip(ulong uEquipGuid)
    {
        // Linear scan that matches on GUID only.
        foreach (sSaleEquipItem item in _EquipSaleList)
        {
            if (item.uItem_GuiD == uEquipGuid)
            {
                return true;
            }
        }
        return false;
    }

    //一键批量装备添加时先缓存所有需要出售的列表
    public void AddSaleEquipItem(sSaleEquipItem sItem)
    {
        _EquipSaleList.Add(sItem);
    }

    //除去不出售的装备
    public void DelSaleEquipItem(sSaleEquipItem sItem)
    {
        // Removal uses value equality, so sItem must equal a stored entry; only the first equal
        // entry goes, and a missing one is ignored.
        _EquipSaleList.Remove(sItem);
    }

    public void ClearEquipSaleList()
    {
        _EquipSaleList.Clear();
    }

    /// <summary>
    /// 设置已存在装备列表
    /// </summary>
    /// <param name="buffer"></param>
    public void OnAddEquipListInfo(byte[] buffer)
    {
        // Layout: a 4-byte count, then per record an 8-byte GUID, 4-byte item ID, 1-byte type,
        // 1-byte position, 4-byte count, 2-byte level and 4-byte sell price, 24 bytes in all; two
        // records take 4 + 48 = 52 bytes, read in the host's byte order as BitConverter does.
        int nOffset = 0;
        int equipNum = 0;
        equipNum = System.BitConverter.ToInt32(buffer, nOffset);
        Debug.Log("EquipListInfo num = " + equipNum);
        // A zero or negative count returns before the display list is rebuilt.
        if (equipNum <= 0)
        {
            return;
        }

        nOffset += 4;
        for (int i = 0; i < equipNum; ++i)
        {
            Gc_Item_Add equipinfo = new Gc_Item_Add();

            equipinfo.ItemGuid = System.BitConverter.ToUInt64(buffer, nOffset);
            nOffset += sizeof(ulong);

            equipinfo.ItemID = System.BitConverter.ToUInt32(buffer, nOffset);
            nOffset += sizeof(uint);

            equipinfo.bType = buffer[nOffset];
            nOffset += sizeof(byte);

            equipinfo.bItem_Position = buffer[nOffset];
            nOffset += sizeof(byte);

            equipinfo.bNum = System.BitConverter.ToUInt32(buffer, nOffset);
            nOffset += sizeof(uint);

            equipinfo.sLev = System.BitConverter.ToUInt16(buffer, nOffset);
            nOffset += sizeof(ushort);

            equipinfo.SellPrice = System.BitConverter.ToUInt32(buffer, nOffset);
            nOffset += sizeof(uint);

            // Type 10 records are equipment and are appended with no duplicate check, so a
            // repeated GUID yields two entries; every other type is merged into the bag by GUID.
            if (equipinfo.bType == 10)
            {
                _ExistEquipList.Add(equipinfo);
            }
            else
            {
                AddBagListItem(equipinfo);
            }
            
        }
        // Rebuilds and re-sorts the display list from the whole raw list, including records added
        // by earlier calls.
        SetExistEquipInfo();
    }

    //服务器返回批量出售的结果
    public void OnSaleEquipUpdate(byte[] buffer)
    {
        // Flagged before the result code is checked, so a failed sale still counts as a reply.
        isReceivedMsg = true;
        int nOffset = 0;
        int nRet = System.BitConverter.ToInt32(buffer, nOffset);
        nOffset += 4;
        // On success the body is a 4-byte count followed by 8-byte GUIDs; a nonzero result leaves
        // the lists and bIsEquipSaleFinish unchanged.
        if (nRet == 0)
        {
            int nCount = System.BitConverter.ToInt32(buffer, nOffset);
            nOffset += 4;

            for (int i = 0; i < nCount; ++i)
            {
                ulong uEquipId = System.BitConverter.ToUInt64(buffer, nOffset);
                nOffset += 8;
                // Only the raw list is edited here; sold items leave the display list when
                // GetExistEquipList next rebuilds it.
                RemoveExistEquipByGuid(uEquipId);
            }

            bIsEquipSaleFinish = true;

        }
    }

    /// <summary>
    /// 获取脱装备后，处理脱下的装备数据
    /// </summary>
    /// <param name="buffer"></param>
    public void OnGetOffEquip(byte[] buffer)
    {
        // Reads one record in the same 24-byte layout as OnAddEquipListInfo, with no leading
        // count, and leaves the display list to the next rebuild.
        int nOffset = 0;
        Gc_Item_Add equipinfo = new Gc_Item_Add();
        equipinfo.ItemGuid = System.BitConverter.ToUInt64(buffer, nOffset);
        nOffset += sizeof(ulong);
        equipinfo.ItemID = System.BitConverter.ToUInt32(buffer, nOffset);
        nOffset += sizeof(uint);
        equipinfo.bType = buffer[nOffset];
        nOffset += sizeof(byte);
        equipinfo.bItem_Position = buffer[nOffset];
        nOffset += sizeof(byte);
        equipinfo.bNum = System.BitConverter.ToUInt32(buffer, nOffset);
        nOffset += sizeof(uint);
        equipinfo.sLev = System.BitConverter.ToUInt16(buffer, nOffset);
        nOffset += sizeof(ushort);
        equipinfo.SellPrice = System.BitConverter.ToUInt32(buffer, nOffset);
        nOffset += sizeof(uint);

        if (equipinfo.bType == 10)
        {
            _ExistEquipList.Add(equipinfo);
        }
        else
        {
            AddBagListItem(equipinfo);
        }
    }

    /// <summary>
    /// 装备穿脱更新
    /// </summary>
    /// <param name="buffer"></param>
    public void OnUpdataEquipListInfo(byte[] buffer)
    {
        // Layout: 4-byte result, 4-byte type, then one 9-byte record (8-byte GUID, 1-byte
        // position) for type 1 or two such records for type 2.
        int noffset = 0;
        int nRet = System.BitConverter.ToInt32(buffer, noffset);
        noffset += 4;
        if (nRet != 0)
        {
            Debug.Log("更新装备错误");
            return;
        }
        int nType = System.BitConverter.ToInt32(buffer, noffset);
        noffset += 4;
        if (nType == 1) //更新装备 
        {
            ulong uEquipGuid = System.BitConverter.ToUInt64(buffer, noffset);
            noffset += 8;
            byte bEPostion = buffer[noffset];
            noffset += 1;
            //从旧数据中获取该装备信息数据，更新，并把该数据从OldList中移除插入到NewList中
            EquipListInfo item = FindExistEquipInfoByGuid(uEquipGuid);
            Gc_Item_Add tempitem = FindExistEquipByGuid(uEquipGuid);
            // FindExistEquipInfoByGuid returns an empty entry on a miss, so a GUID mismatch means
            // the item is not in the display list and nothing changes.
            if (item.equip_Guid == uEquipGuid)
            {
                item.equip_eposition = bEPostion;
                tempitem.bItem_Position = bEPostion;
                // The changed copies are stored by removing the old entries by GUID and appending
                // the new ones, which moves them to the list ends until SortEquipList reorders the
                // display list.
                RemoveExistEquipInfoByGuid(uEquipGuid);
                RemoveExistEquipByGuid(uEquipGuid);
                _ExistEquipInfoList.Add(item);
                _ExistEquipList.Add(tempitem);
            }
        }
        if (nType == 2)//交换装备
        {
            // Runs exactly twice, since nType is 2 here: one pass per swapped item.
            for (int i = 0; i < nType; ++i)
            {
                ulong uEquipGuid = System.BitConverter.ToUInt64(buffer, noffset);
                noffset += 8;
                byte bEPostion = buffer[noffset];
                noffset += 1;
                EquipListInfo item = FindExistEquipInfoByGuid(uEquipGuid);
                Gc_Item_Add tempitem = FindExistEquipByGuid(uEquipGuid);
                // An item whose stored position already equals the sent one goes to position 0
                // (unequipped); otherwise the sent position is applied. For example, item A at 3
                // with sent 3 becomes 0, while item B at 0 with sent 3 becomes 3.
                if (item.equip_Guid == uEquipGuid && item.equip_eposition == bEPostion)
                {
                    item.equip_eposition = 0;
                    tempitem.bItem_Position = 0;
                    RemoveExistEquipInfoByGuid(uEquipGuid);
                    RemoveExistEquipByGuid(uEquipGuid);
                    _ExistEquipInfoList.Add(item);
                    _ExistEquipList.Add(tempitem);
                }
                else
                {
                    item.equip_eposition = bEPostion;
                    tempitem.bItem_Position = bEPostion;
                    RemoveExistEquipInfoByGuid(uEquipGuid);
                    RemoveExistEquipByGuid(uEquipGuid);
                    _ExistEquipInfoList.Add(item);
                    _ExistEquipList.Add(tempitem);
                }
            }
        }
        // Set after any successful result, including types other than 1 or 2, which change
        // nothing.
        IsUpdataFinish = true;
        // Only the display list is sorted; the raw list keeps its appended order.
        SortEquipList();
    }

    /// <summary>
    /// 处理装备强化返回数据
    /// </summary>
    /// <param name="buffer"></param>
    public void OnUpdataEquipIntenInfo(byte[] buffer)
    {
        // Layout: 4-byte result, 8-byte GUID, 4-byte step count, then 8 bytes per step (2-byte old
        // level, 2-byte new level, 4-byte price); three steps take 4 + 8 + 4 + 24 = 40 bytes.
        int noffset = 0;
        int nRet = System.BitConverter.ToInt32(buffer, noffset);
        noffset += 4;
        if (nRet != 0)
        {
            Debug.Log("更新装备强化信息错误---需要查询相关的描述信息");
            return;
        }
        ulong uEquipId = System.BitConverter.ToUInt64(buffer, noffset);
        // A zero GUID or a count above 10 returns before anything is queued and leaves
        // IsEquipIntenDataFinish as it was.
        if (uEquipId == 0)
        {
            Debug.Log("装备的GUID不能为零");
            return;
        }
        noffset += 8;
        uint nIntenNum = System.BitConverter.ToUInt32(buffer, noffset);
        if (nIntenNum < 0 || nIntenNum > 10)
        {
            Debug.Log("装备强化次数不能为负数或者大于10次");
            return;
        }
        noffset += 4;
        for (int i = 0; i < nIntenNum; ++i)
        {
            ushort sOldLv = System.BitConverter.ToUInt16(buffer, noffset);
            noffset += 2;
            ushort sNewLv = System.BitConverter.ToUInt16(buffer, noffset);
            noffset += 2;
            uint nStronthPrice = System.BitConverter.ToUInt32(buffer, noffset);
            noffset += 4;

            GC_ITEM_EQUIP_UP itemInfo = new GC_ITEM_EQUIP_UP();
            itemInfo.equipItemGuid = uEquipId;
            itemInfo.Oldlev = sOldLv;
            itemInfo.Newlev = sNewLv;
            itemInfo.StronthPrice = nStronthPrice;
            // Steps are queued, not applied; each is applied later by one SetEquipIntenData call,
            // in arrival order.
            _EquipIntenInfoList.Enqueue(itemInfo);
        }
        IsEquipIntenDataFinish = true;
        // The critical-effect flag is cleared whenever a reply has been fully queued.
        isPlayingQHBJEff = false;
    }

    /// <summary>
    /// Precondition: the queue is not empty, since Queue.Dequeue throws InvalidOperationException
    /// otherwise. A step with price 0 is consumed but leaves uLv and both lists unchanged.
    /// Otherwise uLv gets the level gain (old 3 and new 5 give 2), the item takes the new level,
    /// and the price is added to its sale value in both lists.
    /// </summary>
    public void SetEquipIntenData(ref ushort uLv)
    {
        GC_ITEM_EQUIP_UP info = _EquipIntenInfoList.Dequeue();
        if (info.StronthPrice <= 0)
        {
            return;
        }
        uLv = (ushort)(info.Newlev - info.Oldlev);
        EquipListInfo item = FindExistEquipInfoByGuid(info.equipItemGuid);
        Gc_Item_Add tempitem = FindExistEquipByGuid(info.equipItemGuid);
        // Removing and re-appending stores the changed entries and moves them to the list ends;
        // the display list is not re-sorted here.
        RemoveExistEquipInfoByGuid(info.equipItemGuid);
        RemoveExistEquipByGuid(info.equipItemGuid);
        item.equip_sale_price += info.StronthPrice;
        item.equip_inten_Lv = info.Newlev;
        tempitem.sLev = info.Newlev;
        tempitem.SellPrice += info.StronthPrice;
        _ExistEquipInfoList.Add(item);
        _ExistEquipList.Add(tempitem);
    }

    //获取装备背包数据
    public List<Gc_Item_Add> GetEquipList()
    {
        return _ExistEquipList;
    }

    //通过装备id删除
    public bool RemoveExistEquipByID(uint equipid)
    {
        // FindExistEquip returns an empty record on a miss, and a miss returns true without
        // removing anything; otherwise the first record with that item ID is removed.
        Gc_Item_Add item = FindExistEquip(equipid);
        if (item.ItemID != equipid)
            return true;

        return _ExistEquipList.Remove(item);
    }

    //通过装备唯一标识id删除装备
    public bool RemoveExistEquipByGuid(ulong eGuid)
    {
        // A GUID with no record returns true; otherwise the first record equal to the found one is
        // removed.
        Gc_Item_Add item = FindExistEquipByGuid(eGuid);
        if (item.ItemGuid != eGuid)
        {
            return true;
        }
        return _ExistEquipList.Remove(item);
    }

    //获取服务器发送来的全部装备背包物品数据
    public void AddBagListItem(Gc_Item_Add item)
    {
        // A known GUID has its count replaced by the server value, not added to; an unknown GUID
        // is appended. The loop reaching its end with i equal to the count is what marks the miss.
        int i = 0;
        for (; i < _BagList.Count; ++i)
        {
            if (_BagList[i].guid == item.ItemGuid)
            {
                BagItemInfo temp = _BagList[i];
                temp.num = item.bNum;
                _BagList[i] = temp;
                break;
            }
        }
        if (i == _BagList.Count)
        {
            BagItemInfo baginfo = new BagItemInfo();
            baginfo.guid = item.ItemGuid;
            baginfo.itemID = item.ItemID;
            baginfo.num = item.bNum;
            _BagList.Add(baginfo);
        }
    }

    /// <summary>
    /// Subtracts num from the bag entry with this GUID and removes the entry once its count is 0: 5
    /// minus 2 leaves 3, while 2 minus 2 removes it. A GUID absent from the bag is treated as
    /// equipment and removed from both equipment lists.
    /// </summary>
    public void RemoveBagListItemByGuid(ulong eGuid, uint num)
    {
        for (int i = 0; i < _BagList.Count; ++i)
        {
            if (_BagList[i].guid == eGuid)
            {
                BagItemInfo temp = _BagList[i];
                temp.num -= num;
                if (temp.num <= 0)
                {
                    _BagList.Remove(_BagList[i]);
                }
                else
                {
                    _BagList[i] = temp;
                }
                return;
            }
        }

        RemoveExistEquipByGuid(eGuid);
        RemoveExistEquipInfoByGuid(eGuid);
    }

    //处理服务器返回的物品发送数据
    public void OnSendBagItemNum(byte[] buffer)
    {
        // Layout: an 8-byte GUID followed by a 4-byte quantity to take off that item.
        int noffset = 0;
        ulong uItemId = System.BitConverter.ToUInt64(buffer, noffset);
        noffset += 8;
        uint nNum = System.BitConverter.ToUInt32(buffer, noffset);

        RemoveBagListItemByGuid(uItemId, nNum);
    }

    //通过装备ID查找一个装备的全部数据
    public Gc_Item_Add FindExistEquip(uint equipid)
    {
        // Returns the first record with this item ID; on a miss it returns a new default record,
        // so callers detect the miss by comparing ItemID.
        foreach (Gc_Item_Add item in _ExistEquipList)
        {
            if (item.ItemID == equipid)
            {
                return item;
            }
        }
        Gc_Item_Add item2 = new Gc_Item_Add();
        return item2;
    }

    /// <summary>
    /// Counts unequipped equipment (position 0) with this item ID, one per entry, plus the
    /// quantities of bag entries with the same ID; two loose pieces and a bag stack of 3 give 5. It
    /// reads the display list as it stands, without rebuilding it.
    /// </summary>
    public int GetExistItemCountByEquipId(uint equipid)
    {
        int num = 0;
        foreach (EquipListInfo item in _ExistEquipInfoList)
        {
            if (item.equip_ItemID == equipid && item.equip_eposition == 0)
            {
                ++num;
            }
        }

        foreach (BagItemInfo item in _BagList)
        {
            if (item.itemID == equipid)
            {
                num += (int)item.num;
            }
        }

        return num;
    }

    //通过唯一f标识查找装备的所有数据
    public Gc_Item_Add FindExistEquipByGuid(ulong eGuid)
    {
        // Same miss convention as FindExistEquip, matched by GUID.
        foreach (Gc_Item_Add item in _ExistEquipList)
        {
            if (item.ItemGuid == eGuid)
            {
                return item;
            }
        }
        Gc_Item_Add result = new Gc_Item_Add();
        return result;
    }

    //获取已装备装备列表
    public List<EquipListInfo> GetExistEquipList()
    {
        // Rebuilds from the raw list on every call, so raw-list changes such as sales show up and
        // every display field is recomputed from the raw record.
        SetExistEquipInfo();
        return _ExistEquipInfoList;
    }

    //获取已装备装备列表
    public List<EquipListInfo> GetExistEquipListByPos(ushort Pos)
    {
        List<EquipListInfo> mList = new List<EquipListInfo>();
        if (null == mList)
        {
            return null;
        }

        // Positions 1 to 5 are the slots searched; any other value yields an empty list.
        if (Pos < 1 || Pos > 5)
        {
            return mList;
        }

        foreach (EquipListInfo item in _ExistEquipInfoList)
        {
            if (item.equip_eposition == Pos)
            {
                mList.Add(item);
            }
        }
        return mList;
    }

    //通过装备id删除装备
    public bool RemoveExistEquipInfoByID(uint equipid)
    {
        // A miss returns true; otherwise the first entry with this item ID is removed by value
        // equality.
        EquipListInfo item = FindExistEquipInfo(equipid);
        if (item.equip_ItemID != equipid)
        {
            return true;
        }
        return _ExistEquipInfoList.Remove(item);
    }

    //通过装备唯一标识id删除装备
    public bool RemoveExistEquipInfoByGuid(ulong eGuid)
    {
        // A miss returns true; otherwise the entry equal to the found one is removed.
        EquipListInfo item = FindExistEquipInfoByGuid(eGuid);
        if (item.equip_Guid != eGuid)
        {
            return true;
        }
        return _ExistEquipInfoList.Remove(item);
    }

    //通过装备id查找装备
    public EquipListInfo FindExistEquipInfo(uint equipid)
    {
        foreach (EquipListInfo item in _ExistEquipInfoList)
        {
            if (item.equip_ItemID == equipid)
            {
                return item;
            }
        }
        EquipListInfo nullitem = new EquipListInfo();
        return nullitem;
    }

    //通过装备的EquipId查找所有符合条件的装备
    public List<EquipListInfo> FindExistEquipInfoByEquipId(uint equipid)
    {
        // Returns every match in display order; an empty list means none.
        List<EquipListInfo> retItem = new List<EquipListInfo>();
        foreach (EquipListInfo item in _ExistEquipInfoList)
        {
            if (item.equip_ItemID == equipid)
            {
                retItem.Add(item);
            }
        }
        return retItem;
    }

    //通过标识id查找装备
    public EquipListInfo FindExistEquipInfoByGuid(ulong eGuid)
    {
        // Returns an empty entry on a miss, so callers compare equip_Guid to detect it.
        foreach (EquipListInfo item in _ExistEquipInfoList)
        {
            if (item.equip_Guid == eGuid)
            {
                return item;
            }
        }
        EquipListInfo nullitem = new EquipListInfo();
        return nullitem;
    }

    //通过位置和类型寻找id
    public ulong FindExistEquipGuidByPosAndType(byte bPos, Equip_Type eQuipType)
    {
        // Returns the GUID of the first entry at this position with this type, or 0 when none
        // match.
        foreach (EquipListInfo item in _ExistEquipInfoList)
        {
            if (item.equip_eposition == bPos && item.btype == (byte)eQuipType)
            {
                return item.equip_Guid;
            }
        }
        return 0;
    }

    //初始化装备列表
    private void SetExistEquipInfo()
    {
        // Starts from an empty list, so each call fully replaces the display entries with ones
        // built from _ExistEquipList and the static item and equip tables.
        _ExistEquipInfoList.Clear();
        foreach (Gc_Item_Add eInfo in _ExistEquipList)
        {
            EquipListInfo item = new EquipListInfo();
            Item_Base_Info baseinfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(eInfo.ItemID);
            Equip_Info equipbaseinfo = StandardDataScript.GetInstance().GetEquipInfoByID(eInfo.ItemID);
            item.equip_inten_Lv = eInfo.sLev;
            item.equip_eposition = eInfo.bItem_Position;
            item.btype = equipbaseinfo.equip_type;
            item.equip_icon = baseinfo.icon_id;
            item.equip_name = baseinfo.item_name;
            item.equip_quility = baseinfo.item_quality;
            item.equip_sale_price = eInfo.SellPrice;
            // Level divided by 100: level 15 gives 0.15.
            item.equip_intensify_scale = eInfo.sLev / 100.0f;
            item.suit_id = equipbaseinfo.suit_id;
            // Positions outside the five named slots, including 0, keep the single-space label.
            string EPosition = " ";
            switch ((EPlayPosition)item.equip_eposition)
            {
                case EPlayPosition.postion_c:
                    EPosition = UnityHelp.GetTipsStringById(14029);
                    break;
                case EPlayPosition.postion_pf:
                    EPosition = UnityHelp.GetTipsStringById(14030);
                    break;
                case EPlayPosition.postion_pg:
                    EPosition = UnityHelp.GetTipsStringById(14031);
                    break;
                case EPlayPosition.postion_sf:
                    EPosition = UnityHelp.GetTipsStringById(14032);
                    break;
                case EPlayPosition.postion_sg:
                    EPosition = UnityHelp.GetTipsStringById(14033);
                    break;
                default:
                    break;
            }
            item.equip_desc = EPosition;
            item.equip_ItemID = eInfo.ItemID;
            item.equip_Guid = eInfo.ItemGuid;
            _ExistEquipInfoList.Add(item);
        }
        SortEquipList();
    }

    //装备种类品质强化次数排序
    private void SortEquipList()
    {
        int vCount = _ExistEquipInfoList.Count;
        // Bubble sort that swaps neighbours only when strictly out of order, so ties keep their
        // order. Keys in turn: equipped (nonzero position) before unequipped, then ascending
        // btype, ascending position, descending quality, descending upgrade level and ascending
        // item ID. An unequipped item followed by one at position 3 is swapped, since 1 > 0 on the
        // first key.
        for (int i = 1; i < _ExistEquipInfoList.Count; ++i)
        {
            for (int j = 0; j < _ExistEquipInfoList.Count - i; ++j)
            {
                // Convert.ToBoolean maps position 0 to false and any other position to true,
                // giving a 0/1 equipped flag.
                int nEposition = System.Convert.ToBoolean(_ExistEquipInfoList[j + 1].equip_eposition) ? 1 : 0;
                int oldnEposition = System.Convert.ToBoolean(_ExistEquipInfoList[j].equip_eposition) ? 1 : 0;
                if (nEposition > oldnEposition)
                {
                    EquipListInfo temp = _ExistEquipInfoList[j + 1];
                    _ExistEquipInfoList[j + 1] = _ExistEquipInfoList[j];
                    _ExistEquipInfoList[j] = temp;
                    // continue only moves on to the next pair; later keys are compared only when
                    // every earlier key is equal.
                    continue;

                }
                else if (nEposition == oldnEposition)
                {

                    if (_ExistEquipInfoList[j + 1].btype < _ExistEquipInfoList[j].btype)
                    {
                        EquipListInfo temp = _ExistEquipInfoList[j + 1];
                        _ExistEquipInfoList[j + 1] = _ExistEquipInfoList[j];
                        _ExistEquipInfoList[j] = temp;
                        continue;
                    }
                    else if (_ExistEquipInfoList[j + 1].btype == _ExistEquipInfoList[j].btype)
                    {
                        if (_ExistEquipInfoList[j + 1].equip_eposition < _ExistEquipInfoList[j].equip_eposition)
                        {
                            EquipListInfo temp = _ExistEquipInfoList[j + 1];
                            _ExistEquipInfoList[j + 1] = _ExistEquipInfoList[j];
                            _ExistEquipInfoList[j] = temp;
                            continue;
                        }
                        else if (_ExistEquipInfoList[j + 1].equip_eposition == _ExistEquipInfoList[j].equip_eposition)
                        {
                            if (_ExistEquipInfoList[j + 1].equip_quility > _ExistEquipInfoList[j].equip_quility)
                            {
                                EquipListInfo temp = _ExistEquipInfoList[j + 1];
                                _ExistEquipInfoList[j + 1] = _ExistEquipInfoList[j];
                                _ExistEquipInfoList[j] = temp;
                                continue;
                            }
                            else if (_ExistEquipInfoList[j + 1].equip_quility == _ExistEquipInfoList[j].equip_quility)
                            {
                                if (_ExistEquipInfoList[j + 1].equip_inten_Lv > _ExistEquipInfoList[j].equip_inten_Lv)
                                {
                                    EquipListInfo temp = _ExistEquipInfoList[j + 1];
                                    _ExistEquipInfoList[j + 1] = _ExistEquipInfoList[j];
                                    _ExistEquipInfoList[j] = temp;
                                    continue;
                                }
                                else if (_ExistEquipInfoList[j + 1].equip_inten_Lv == _ExistEquipInfoList[j].equip_inten_Lv)
                                {
                                    if (_ExistEquipInfoList[j + 1].equip_ItemID < _ExistEquipInfoList[j].equip_ItemID)
                                    {
                                        EquipListInfo temp = _ExistEquipInfoList[j + 1];
                                        _ExistEquipInfoList[j + 1] = _ExistEquipInfoList[j];
                                        _ExistEquipInfoList[j] = temp;
                                        continue;
                                    }
                                }

                            }
                        }

                    }

                }
            }
        }
    }

    //通过某个装备获取整个套装包括所有装备的激活信息
    public Suit_Info GetSuitInfo(EquipListInfo info)
    {
        Suit_Info mInfo = new Suit_Info();
        Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(info.equip_ItemID);
        // An item outside any suit returns with suit_id 0 and nothing else filled. Otherwise every
        // requirement and tier starts inactive, and only an equipped item (position above 0) has
        // its position scanned to count pieces and mark them.
        if (equipInfo.suit_id == 0)
        {
            mInfo.suit_id = 0;
            return mInfo;
        }
        mInfo.suit_id = equipInfo.suit_id;
        mInfo.activeEquipNum = 0;
        ParseSuit(ref mInfo);
        if (info.equip_eposition > 0)
        {
            ParseSuitByPos(info.equip_eposition, ref mInfo);
        }
        return mInfo;
    }

    //通过部位获取该部位可以激活的套装的信息
    public Dictionary<uint, Suit_Info> GetSuitInfoByPos(byte pos)
    {
        // Collects one entry per distinct suit among equipment at this position; a position
        // outside 1 to 5 gives an empty dictionary.
        Dictionary<uint, Suit_Info> dicList = new Dictionary<uint, Suit_Info>();
        List<EquipListInfo> mList = GetExistEquipListByPos(pos);
        foreach (EquipListInfo equipInfo in mList)
        {
            Equip_Info mEquipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(equipInfo.equip_ItemID);
            if (mEquipInfo.suit_id > 0 && !dicList.ContainsKey(mEquipInfo.suit_id))
            {
                Suit_Info mSuitInfo = GetSuitInfo(equipInfo);
                dicList.Add(mSuitInfo.suit_id, mSuitInfo);
            }
        }
        return dicList;
    }

    //解析装备套装id中所有的数据
    private void ParseSuit(ref Suit_Info suitInfo)
    {
        // Each need_equip_id string must be a decimal number, as uint.Parse throws otherwise. Each
        // activate_attribute string is "count,attributeId,value"; strings with fewer than three
        // fields are skipped, and strings with the same count share one group, so "2,101,50" and
        // "2,102,30" form group 2 with two attributes.
        suitInfo.requiredEquipList = new List<Suit_Info.RequiredEquip>();
        suitInfo.attributeGroupDic = new Dictionary<uint, Suit_Info.AttributeGroup>();
        Equip_Suit_Info equipSuitInfo = StandardDataScript.GetInstance().GetEquipSuitInfoById(suitInfo.suit_id);
        foreach (string EquipName in equipSuitInfo.need_equip_id)
        {
            Suit_Info.RequiredEquip mRequired = new Suit_Info.RequiredEquip();
            mRequired.equip_id = uint.Parse(EquipName);
            mRequired.isActive = false;
            suitInfo.requiredEquipList.Add(mRequired);
        }

        foreach (string subStr in equipSuitInfo.activate_attribute)
        {
            string[] split = subStr.Split(new char[] { ',' });
            if (split.Length >= 3)
            {
                uint activeEquipNum = uint.Parse(split[0]);
                if (suitInfo.attributeGroupDic.ContainsKey(activeEquipNum))
                {
                    // The group is read, extended and written back under the same key.
                    Suit_Info.AttributeGroup mGroup = suitInfo.attributeGroupDic[activeEquipNum];
                    Suit_Info.Attribute mAttr = new Suit_Info.Attribute();
                    mAttr.attributeId = uint.Parse(split[1]);
                    mAttr.addValue = uint.Parse(split[2]);
                    mGroup.attrList.Add(mAttr);
                    suitInfo.attributeGroupDic[activeEquipNum] = mGroup;
                }
                else
                {
                    Suit_Info.AttributeGroup mGroup = new Suit_Info.AttributeGroup();
                    mGroup.activeEquipNum = activeEquipNum;
                    mGroup.isActive = false;
                    Suit_Info.Attribute mAttr = new Suit_Info.Attribute();
                    mAttr.attributeId = uint.Parse(split[1]);
                    mAttr.addValue = uint.Parse(split[2]);
                    mGroup.attrList = new List<Suit_Info.Attribute>();
                    mGroup.attrList.Add(mAttr);
                    suitInfo.attributeGroupDic.Add(activeEquipNum, mGroup);
                }
            }
        }
    }

    //解析套装
    private void ParseSuitByPos(byte pos, ref Suit_Info suitInfo)
    {
        // Counts equipped items at this position whose suit matches, and marks each required entry
        // with the same item ID as active.
        List<EquipListInfo> mList = GetExistEquipListByPos(pos);
        foreach (EquipListInfo eInfo in mList)
        {
            Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(eInfo.equip_ItemID);
            if (equipInfo.suit_id == suitInfo.suit_id)
            {
                suitInfo.activeEquipNum++;
                for (int i = 0; i < suitInfo.requiredEquipList.Count; ++i)
                {
                    if (suitInfo.requiredEquipList[i].equip_id == eInfo.equip_ItemID)
                    {
                        Suit_Info.RequiredEquip mEquip = suitInfo.requiredEquipList[i];
                        mEquip.isActive = true;
                        suitInfo.requiredEquipList[i] = mEquip;
                    }
                }
            }
        }

        // Every defined tier from 2 up to the count is marked active. With tiers 2 and 4, having
        // 4 pieces activates both, while 3 pieces activates only tier 2.
        if (suitInfo.activeEquipNum >= 2)
        {
            for (uint i = 2; i <= suitInfo.activeEquipNum; ++i)
            {
                if (!suitInfo.attributeGroupDic.ContainsKey(i))
                {
                    continue;
                }
                Suit_Info.AttributeGroup mGroup = suitInfo.attributeGroupDic[i];
                mGroup.isActive = true;
                suitInfo.attributeGroupDic[i] = mGroup;
            }
        }
        // Strength comes from "needNum,value" strings only when needNum equals the piece count
        // exactly: with entries for 2 and 4, three pieces set none. A later matching entry
        // overwrites an earlier one.
        Equip_Suit_Info equipSuitInfo = StandardDataScript.GetInstance().GetEquipSuitInfoById(suitInfo.suit_id);
        foreach (string subStr in equipSuitInfo.suit_strength)
        {
            string[] split = subStr.Split(new char[] { ',' });

            if (split.Length >= 2)
            {
                uint needNum = uint.Parse(split[0]);
                if (needNum == suitInfo.activeEquipNum)
                {
                    suitInfo.strenth = uint.Parse(split[1]);
                }
            }
        }
    }

    public void SendResolveMessage()
    {
        // Packet: a 1-byte value 10, a 4-byte count, then an 8-byte GUID per item, 5 + 8n bytes in
        // all, so three GUIDs give 29. An empty list sends nothing, and the list is not cleared
        // after sending.
        if (_EquipResolveList.Count > 0)
        {
            byte[] value = new byte[5 + 8 * _EquipResolveList.Count];

            int offset = 0;
            value[offset] = (byte)10;
            ++offset;

            System.BitConverter.GetBytes(_EquipResolveList.Count).CopyTo(value, offset);
            offset += 4;

            for (int i = 0; i < _EquipResolveList.Count; ++i)
            {
                System.BitConverter.GetBytes(_EquipResolveList[i]).CopyTo(value, offset);
                offset += 8;
            }
            NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_DEC_SCRAP_P, value);

            Debug.Log("发送分解装备的消息包至服务器");
        }
    }

    //客户端待分解装备列表
    public List<ulong> _EquipResolveList = new List<ulong>();
    
    public void OnEquipResolved(byte[] buffer)
    {
        // Set before the result check, as in the sale reply.
        isReceivedMsg = true;
        int offset = 0;
        // Layout on success: 4-byte result, 1-byte gold type, an 8-byte gold field whose first 4
        // bytes are read as goldNum, a 4-byte item count, then 8 bytes per item (4-byte id, 4-byte
        // count).
        uint retValue = System.BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        if (retValue == 0)
        {
            byte goldType = buffer[offset];
            ++offset;
            resolvedBackItemInfo.goldNum = System.BitConverter.ToInt32(buffer, offset);
            offset += 8;

            uint itemListCount = System.BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            resolvedBackItemInfo.itemList = new List<ResolvedBackItemInfo.ItemInfo>();
            for (int i = 0; i < itemListCount; ++i)
            {
                ResolvedBackItemInfo.ItemInfo tempItemInfo = new ResolvedBackItemInfo.ItemInfo();
                tempItemInfo.id = System.BitConverter.ToUInt32(buffer, offset);
                offset += 4;
                tempItemInfo.num = System.BitConverter.ToInt32(buffer, offset);
                offset += 4;
                resolvedBackItemInfo.itemList.Add(tempItemInfo);
            }

            // Positive gold is appended as one more item with id 40001, so callers can show gold
            // and items from one list; zero or negative gold adds nothing.
            if (resolvedBackItemInfo.goldNum > 0)
            {
                ResolvedBackItemInfo.ItemInfo tempItemInfo = new ResolvedBackItemInfo.ItemInfo();
                tempItemInfo.id = 40001;
                tempItemInfo.num = resolvedBackItemInfo.goldNum;
                resolvedBackItemInfo.itemList.Add(tempItemInfo);
            }

            // A nonzero result leaves isResolvedSuccess and resolvedBackItemInfo unchanged, and
            // nothing here sets the flag back to false.
            isResolvedSuccess = true;
        }
    }

    /// <summary>
    /// A value type held in a field, so OnEquipResolved edits the stored copy directly; copies
    /// taken by callers share the same itemList.
    /// </summary>
    public struct ResolvedBackItemInfo
    {
        public List<ItemInfo> itemList;
        public int goldNum;

        public struct ItemInfo
        {
            public uint id;
            public int num;
        }
    }
}
