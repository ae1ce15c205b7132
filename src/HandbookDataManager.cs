/*
 * Holds the handbook's shared selection state and builds the lists the handbook shows. These lists
 * are the owned player model IDs or equipment item IDs for one position or equipment type, and the
 * distinct quality values that static data holds for that category. The page and each row reach it
 * through one lazily created instance, so curBigType and curSmallType live as long as that
 * instance does. Quality lists are sorted largest first, in place, by SortQualityList before they
 * are returned.
 */
using System;
using System.Collections.Generic;

public class HandbookDataManager
{

    private static HandbookDataManager _instance;
    /// <summary>
    /// Zero-based position of the selected sub-type in the page's type arrays; starts at 0.
    /// </summary>
    public int curSmallType;
    /// <summary>
    /// Only a new instance made after DisposeInstance brings this back to 1; the page reads 2 as
    /// equipment.
    /// </summary>
    public int curBigType = 1;//为了和EPlayPosition同 1位开始计数

    public static HandbookDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new HandbookDataManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        // The next GetInstance call builds a fresh instance with the default selection.
        _instance = null;
    }

    public List<uint> GetOwnEquipModelIdListByEquipType(Equip_Type type)
    {
        List<Gc_Item_Add> ownEquipList = EquipSystemMgr.GetInstance().GetEquipList();
        List<uint> resultList = new List<uint>();

        foreach (Gc_Item_Add item in ownEquipList)
        {
            if (StandardDataScript.GetInstance().GetEquipInfoByID(item.ItemID).equip_type == (byte)type)
            {
                // Several owned copies of one item ID are counted once, so Count is the number of
                // distinct owned models.
                if (!resultList.Contains(item.ItemID))
                {
                    resultList.Add(item.ItemID);
                }
            }
        }
        return resultList;
    }

    /// <summary>
    /// 根据装备类型得到唯一小类装备品质列表(品质颜色值，不是品质下标值)
    /// </summary>
    public List<int> GetEquipQualityListByEquipType(Equip_Type type)
    {
        List<int> resulltList = new List<int>();

        List<Equip_Info> equipInfos = StandardDataScript.GetInstance().GetEquipInfoListByEquipType(type);

        foreach (var item in equipInfos)
        {
            Item_Base_Info baseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(item.equiq_id);
            // Stored quality values are kept as they are: equipment with qualities 2, 5, 2, 3
            // yields 2, 5, 3 here, and 5, 3, 2 after sorting.
            if (!resulltList.Contains(baseInfo.item_quality))
            {
                resulltList.Add(baseInfo.item_quality);
            }
        }

        // The list is sorted in place, so the return value is not needed.
        this.SortQualityList(resulltList);

        return resulltList;
    }

    public List<uint> GetOwnPlayerModelIdListByPlayerPos(EPlayPosition pos)
    {
        List<TeamPlayerInfo> playerList = RoleManager.getInstance().m_AllRole;

        List<uint> resultList = new List<uint>();
        foreach (var item in playerList)
        {
            PlayerInfoBase playerBaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(item.player.PlayerModelID);
            if (playerBaseInfo.position == (short)pos)
            {
                if (!resultList.Contains(item.player.PlayerModelID))
                {
                    resultList.Add(item.player.PlayerModelID);
                }
            }
        }

        return resultList;
    }


    /// <summary>
    /// 根据球员位置得到唯一小类球员品质列表(品质颜色值，不是品质下标值)
    /// </summary>
    public List<int> GetPlayerQualityListByPlayerPos(EPlayPosition pos)
    {
        List<int> resulltList = new List<int>();
        List<PlayerInfoBase> playerInfos = StandardDataScript.GetInstance().GetPlayerBaseInfoListByPos(pos);

        foreach (var item in playerInfos)
        {
            // Quality 7 never gets a row of its own; HandbookItem shows those players in the row
            // for stored quality 6.
            if (!resulltList.Contains(item.quality) && item.quality != 7)//7为传奇球员  不显示品质颜色
            {
                resulltList.Add(item.quality);
            }
        }
        this.SortQualityList(resulltList);

        return resulltList;
    }

    /// <summary>
    /// 颜色冒泡排序
    /// </summary>
    private List<int> SortQualityList(List<int> original)
    {
        //传入的list不为null
        for (int i = 1; i < original.Count; i++)
        {//n-1躺
            // Each pass i moves the smallest remaining value to index Count - i. For [2,5,3], pass
            // 1 gives [5,2,3] and then [5,3,2], and pass 2 swaps nothing.
            for (int j = 0; j < original.Count - i; j++)
            {//每躺比较n-i次
                if (original[j] < original[j + 1])
                {//后面的数大则交换 从大排到小
                    int temp = original[j];
                    original[j] = original[j + 1];
                    original[j + 1] = temp;
                }
            }
        }
        return original;
    }
}
