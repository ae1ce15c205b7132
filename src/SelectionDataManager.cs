/*
 * Keeps the client's cached card-pool definitions and the ranking data of limited-time pools in a
 * lazily created singleton. The constructor creates the empty pool list and hooks
 * OnLimitSelectInfo to the network manager, so the first GetInstance call is what starts
 * listening. RequestLimitSelectInfo asks the server for rankings. The reply is parsed into one
 * sorted list per pool type, and bGetLimitSelectInfo tells callers that the data has arrived.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;


public class SelectionDataManager  {
	private static SelectionDataManager _instance;    
    private List<SelectPlayer_Info> m_allSelectionData;
    private ushort curLuckyValue;

    /// <summary>
    /// 卡池类型
    /// </summary>
    public enum ESelectionType
    {
        Normal = 1,
        Advanced = 2,
        Top = 3,
        Activity = 4,
        TopTen = 5,
        /// <summary>
        /// Lucky pools are priced from price_gold and shown with the luck icon in
        /// SelectionCardUI.setNeedMoney.
        /// </summary>
        Lucky = 6
    }


    //行数
    public float lastScrollValue;


	#region 新限时活动获取信息
	//合并活动存储的卡池id            活动卡池 相关接口
	public uint curActivitySelectionID;

    /// <summary>
    /// Raised after a complete ranking reply has been parsed; nothing in this class lowers it
    /// again.
    /// </summary>
    public bool bGetLimitSelectInfo = false;

    /// <summary>
    /// One total per pool type, in the same order as the lists in m_serverLimitSelectInfoList.
    /// </summary>
    public uint[] mySelectTotalTimes;
    public List<List<GC_LIMIT_SELECT_INFO>> m_serverLimitSelectInfoList;


	/// <summary>
	/// Initializes a new instance of the <see cref="SelectionDataManager"/> class.
	/// </summary>
	public SelectionDataManager()
	{
        InitData();
		AddEvent();
	}
    
    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>The instance.</returns>
    public static SelectionDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SelectionDataManager();
        }
        return _instance;
    }
    
    /// <summary>
    /// Disposes the instance.
    /// </summary>
    public static void DisposeInstance()
    {
        // A later GetInstance builds a fresh object whose constructor assigns its own handler,
        // replacing the one set by the dropped instance.
        _instance = null;
    }

    /// <summary>
    /// Gets or sets the curl uck value.
    /// </summary>
    /// <value>The curl uck value.</value>
    public ushort CurLuckyValue
    {
        get { return curLuckyValue; }
        set { curLuckyValue = value; }
    }

	/// <summary>
	/// Adds the event.
	/// </summary>
	private void AddEvent()
	{
        // Plain assignment, so the network manager holds only one handler at a time.
        NetWorkManager.GetInstance().OnLimitSelectInfo = OnLimitSelectInfo;
	}


	/// <summary>
	/// Inits the data.
	/// </summary>
	private void InitData()
	{
        //初始化所有卡池数据集合
        m_allSelectionData = new List<SelectPlayer_Info>();
	}

    /// <summary>
    /// 更新卡池数据
    /// </summary>
    /// <param name="info">卡池信息</param>
    public void UpdateSelectionData(SelectPlayer_Info info)
    {
        // Entries are keyed by select_id: a match is replaced in place, otherwise the info is
        // appended, so the list holds at most one entry per id.
        for (int i = 0; i < m_allSelectionData.Count; i++)
        {
            if (m_allSelectionData[i].select_id == info.select_id)
            {
                m_allSelectionData[i] = info;
                return;
            }
        }
        
        m_allSelectionData.Add(info);
    }

    /// <summary>
    /// 根据卡池Id 获取卡池信息
    /// </summary>
    /// <param name="id">卡池Id</param>
    /// <returns></returns>
    public SelectPlayer_Info GetSelectionDataBySelectId(uint id)
    {
        foreach (SelectPlayer_Info info in m_allSelectionData)
        {
            if (info.select_id == id)
            {
                return info;
            }
        }
        // A missing id yields a fresh default object rather than null, so callers must check its
        // fields to tell a miss.
        return new SelectPlayer_Info();
    }

    /// <summary>
    /// 获取所有卡池集合
    /// </summary>
    /// <returns></returns>
    public List<SelectPlayer_Info> GetAllSelectionDataList()
    {
        // Returns the cached list itself, so changes made by callers alter the cache.
        return m_allSelectionData;
    }

    /// <summary>
    /// 发送请求卡池排序信息底层包
    /// </summary>
    public void RequestLimitSelectInfo()
    {
        //发送包
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_LIMIT_SELECT_INFO_P);
    }

    /// <summary>
    /// 解析合并活动卡池数据
    /// </summary>
    /// <param name="buffer"></param>
    private void OnLimitSelectInfo(byte[] buffer)
    {
        //实例化限时卡池集合
        m_serverLimitSelectInfoList = new List<List<GC_LIMIT_SELECT_INFO>>();

        // Layout: a ushort type count, then for each type a uint32 total and a uint32 record
        // count, followed by 48-byte records (4 + 8 + 4 + 4 + 4 + 4 + 20). Two types with three
        // records each take 2 + 2 × (8 + 3 × 48) = 306 bytes. Reads use the machine's byte order,
        // and a short buffer throws inside BitConverter before the ready flag is set.
        int l_off = 0;
        //nCnt
        ushort typeCount = BitConverter.ToUInt16(buffer, l_off);
        l_off += 2;

        //分配缓存
        mySelectTotalTimes = new uint[typeCount];
        for (int j = 0; j < typeCount; j++)
        {
            // 抽的总数量
            uint totalTimes = BitConverter.ToUInt32(buffer, l_off);
            l_off += 4;
            mySelectTotalTimes[j] = totalTimes;

            // count(排行数量)
            uint count = BitConverter.ToUInt32(buffer, l_off);
            l_off += 4;

            //创建当前卡池排序集合，（各个计数卡池排行集合集）
            List<GC_LIMIT_SELECT_INFO> selectInfoList = new List<GC_LIMIT_SELECT_INFO>();
            for (int i = 0; i < count; i++)
            {
                //实例化限时新卡池
                GC_LIMIT_SELECT_INFO info = new GC_LIMIT_SELECT_INFO();

                //select_index
                info.select_index = BitConverter.ToUInt32(buffer, l_off);
                l_off += 4;
                //team_id
                info.team_guid = BitConverter.ToUInt64(buffer, l_off);
                l_off += 8;
                //select_id 卡池id
                info.select_id = BitConverter.ToUInt32(buffer, l_off);
                l_off += 4;
                //last_select_time 
                info.last_select_time = BitConverter.ToUInt32(buffer, l_off);
                l_off += 4;
                //total_select_times 
                info.total_select_times = BitConverter.ToUInt32(buffer, l_off);
                l_off += 4;
                //lucky_select_times 
                info.lucky_select_times = BitConverter.ToUInt32(buffer, l_off);
                l_off += 4;
                //name[20] 
                byte[] nameByte = new byte[20];
                //全局拷贝缓存
                Buffer.BlockCopy(buffer, l_off, nameByte, 0, 20);
                //名字
                string name = Encoding.UTF8.GetString(nameByte);
                // The 20 name bytes are decoded as UTF-8 before RemoveZero runs; a multi-byte
                // character cut off at byte 20 decodes as a replacement character.
                info.name = PublicFunction.GetInstance().RemoveZero(name);
                l_off += 20;
                //推入当前卡池完整排序集合
                selectInfoList.Add(info);
            }
            //对当前卡池排行数据集进行排序
            SortSelectRankInfoList(selectInfoList);
            //推入合并活动数据集合
            m_serverLimitSelectInfoList.Add(selectInfoList);
        }
        bGetLimitSelectInfo = true;
    }

    /// <summary>
    /// 对排序数据进行整理优化
    /// </summary>
    /// <param name="list"></param>
    private void SortSelectRankInfoList(List<GC_LIMIT_SELECT_INFO> list)
    {
        // Bubble sort in place: a larger total_select_times comes first, and among equal totals
        // the earlier last_select_time comes first. Totals [5, 9] become [9, 5]; equal totals with
        // times [30, 10] become [10, 30]. Pairs equal on both keys are swapped on every pass.
        int _listCount = list.Count;
        for (int i = 1; i < _listCount; i++)
        {
            for (int j = 0; j < _listCount - i; ++j)
            {
                ///////////////////抽取次数降序//////////////////////////
                if (list[j].total_select_times < list[j + 1].total_select_times)
                {
                    GC_LIMIT_SELECT_INFO tmpInfo = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = tmpInfo;
                }
                else if(list[j].total_select_times == list[j + 1].total_select_times)
                {
                    ///////////////////抓取时间升序//////////////////////////
                    if (list[j].last_select_time >= list[j + 1].last_select_time)
                    {
                        GC_LIMIT_SELECT_INFO tmpInfo = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = tmpInfo;
                    }
                }
            }
        }
    }
    #endregion
}
