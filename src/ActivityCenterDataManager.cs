/*
 * Keeps two per-activity tables that the server fills by pushes. The constructor installs
 * OnSendOperation and OnSendOperationData as the network manager's callbacks. Each handler parses
 * a count-prefixed list of fixed-size records into its own dictionary keyed by event_id, and the
 * two getters read entries back by ID. Pushes are stored only once GetInstance has created the
 * singleton, because that is when the callbacks are installed. DisposeInstance only drops the
 * static reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 运营活动数据管理类：保存服务器推送的活动开启信息（GC_SEND_OPERATION_P）和活动参与信息（GC_SEND_OPERATION_DATA_P），
/// 按活动ID查询。没有收到的活动返回默认值（event_id 为 0，未开启）。
/// </summary>
public class ActivityCenterDataManager
{
    private static ActivityCenterDataManager _instance = null;

    private Dictionary<uint, GC_Send_Operation> activityOpenInfoDic = new Dictionary<uint, GC_Send_Operation>();
    private Dictionary<uint, GC_Activity_Operation> activityOperationInfoDic = new Dictionary<uint, GC_Activity_Operation>();

    /// <summary>
    /// The callbacks are assigned, not added, so they replace any earlier handler for these two
    /// messages, and the most recently constructed instance receives them.
    /// </summary>
    public ActivityCenterDataManager()
    {
        NetWorkManager netManager = NetWorkManager.GetInstance();
        netManager.OnSendOperation = OnSendOperation;
        netManager.OnSendOperationData = OnSendOperationData;
    }

    public static ActivityCenterDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ActivityCenterDataManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// Empties both tables at once, so lookups return the default value until the server pushes
    /// again.
    /// </summary>
    public void ClearaActivityOpenInfoList()
    {
        activityOpenInfoDic.Clear();
        activityOperationInfoDic.Clear();
    }

    /// <summary>
    /// When the ID is absent, TryGetValue leaves info at its type's default, so a missing activity
    /// yields the default value rather than an exception.
    /// </summary>
    public GC_Send_Operation GetActivityOpenInfoByActivityID(uint eventId)
    {
        GC_Send_Operation info;
        activityOpenInfoDic.TryGetValue(eventId, out info);
        return info;
    }

    public GC_Activity_Operation GetActivityOperationInfoByActivityID(uint eventId)
    {
        GC_Activity_Operation info;
        activityOperationInfoDic.TryGetValue(eventId, out info);
        return info;
    }

    /// <summary>
    /// GC_SEND_OPERATION_P：count int32，然后每个活动 event_id u32, is_open byte, start_time u64, over_time u64（秒，0 表示不限）。
    /// 同一活动再次推送时覆盖。
    /// </summary>
    private void OnSendOperation(byte[] buffer)
    {
        int position = 0;
        int count = BitConverter.ToInt32(buffer, position);
        position += sizeof(int);
        // Each record is 21 bytes (4 + 1 + 8 + 8), so with count 2 the records span bytes 4 to 45.
        // The indexer overwrites an existing event_id where Add would throw.
        for (int i = 0; i < count; i++)
        {
            GC_Send_Operation info = new GC_Send_Operation();
            info.event_id = BitConverter.ToUInt32(buffer, position);
            position += sizeof(uint);
            info.is_open = buffer[position];
            position += sizeof(byte);
            info.start_time = BitConverter.ToUInt64(buffer, position);
            position += sizeof(ulong);
            info.over_time = BitConverter.ToUInt64(buffer, position);
            position += sizeof(ulong);
            activityOpenInfoDic[info.event_id] = info;
        }
    }

    /// <summary>
    /// GC_SEND_OPERATION_DATA_P：count int32，然后每个活动 event_id u32, total_times u32（可参与/可领取的次数）。
    /// </summary>
    private void OnSendOperationData(byte[] buffer)
    {
        int position = 0;
        int count = BitConverter.ToInt32(buffer, position);
        position += sizeof(int);
        // Each record is 8 bytes, so with count 3 position ends at 28. Entries whose IDs are not
        // in this push are left untouched.
        for (int i = 0; i < count; i++)
        {
            GC_Activity_Operation info = new GC_Activity_Operation();
            info.event_id = BitConverter.ToUInt32(buffer, position);
            position += sizeof(uint);
            info.total_times = BitConverter.ToUInt32(buffer, position);
            position += sizeof(uint);
            activityOperationInfoDic[info.event_id] = info;
        }
    }
}
