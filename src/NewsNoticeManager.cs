/*
 * A lazily created singleton that sets itself as NetWorkManager's notice callback and parses each
 * fixed-layout notice packet into GC_Notice_Data. Type 1 notices go into newsDataList and raise
 * bShowNewsNoticeUI. Types 2 and 3 are queued in broadcastIdList and broadcastDataDic, raise
 * bShowBroadcastUI, and are also passed to ChatSystemManager as system messages. UIs poll these
 * public flags and collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
/// <summary>
/// 收到的游戏公告数据
/// </summary>
public class NewsNoticeManager
{
    private static NewsNoticeManager _instance;

    public uint errorNum;
    public List<GC_Notice_Data> newsDataList;       // 消息数据列表（main message）
    public bool bShowNewsNoticeUI;                  // 是否需要显示消息界面（main message）     
    public List<string> broadcastIdList;             // 消息id列表（broadcast）
    public Dictionary<string, GC_Notice_Data> broadcastDataDic;     // <消息数据，广播数据>（broadcast）
    public bool bShowBroadcastUI;                   // 是否需求显示跑马灯(broadcast)
    public bool bShowingBroadcastUI;                // 是否正在显示跑马灯(broadcast)

    /// <summary>
    /// Each construction replaces NetWorkManager's notice callback, so only the newest instance
    /// receives packets.
    /// </summary>
    public NewsNoticeManager()
    {
        InitData();
    }

    public static NewsNoticeManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NewsNoticeManager();
        }

        return _instance;
    }

    public static void DisposeInstance()
    {
        // Only the static reference is dropped. The callback still points at the old instance
        // until the next GetInstance creates a new one.
        _instance = null;
    }

    private void InitData()
    {
        NetWorkManager.GetInstance().OnNoticeData = new NetWorkManager.GC_NOTICE_DATA_P(OnNoticeData);
        newsDataList = new List<GC_Notice_Data>();
        broadcastIdList = new List<string>();
        broadcastDataDic = new Dictionary<string, GC_Notice_Data>();

    }

    /// <summary>
    /// Packet layout, with offsets in bytes: notice_id is a uint32 at 0, msg_id is a 255-byte text
    /// field at 4, notice_type is at 259, the title is 255 bytes at 263, the content is 3072 bytes
    /// at 518, repeat_period is at 3590 and repeat_count is at 3594. That makes 3598 bytes in
    /// total. The integers are read with BitConverter, so they use the machine's byte order.
    /// </summary>
    private void OnNoticeData(byte[] buffer)
    {
        GC_Notice_Data data = new GC_Notice_Data();
        int currIndex = 0;
        data.notice_id = BitConverter.ToUInt32(buffer, currIndex);
        currIndex += 4;

        byte[] byte_temp = new byte[255];
        System.Buffer.BlockCopy(buffer, currIndex, byte_temp, 0, 255 * sizeof(byte));
        String str_temp = System.Text.Encoding.UTF8.GetString(byte_temp);
        
        data.msg_id = PublicFunction.GetInstance().RemoveZero(str_temp);

        currIndex += 255;

        data.notice_type = BitConverter.ToUInt32(buffer, currIndex);
        currIndex += 4;

        byte_temp = new byte[255];
        System.Buffer.BlockCopy(buffer, currIndex, byte_temp, 0, 255 * sizeof(byte));
        str_temp = System.Text.Encoding.UTF8.GetString(byte_temp);
        data.notice_title = PublicFunction.GetInstance().RemoveZero(str_temp);

        currIndex += 255;

        byte_temp = new byte[3072];
        System.Buffer.BlockCopy(buffer, currIndex, byte_temp, 0, 3072 * sizeof(byte));
        // Literal backslash-n sequences in the content become real line breaks.
        str_temp = System.Text.Encoding.UTF8.GetString(byte_temp).Replace("\\n", "\n");
        data.notice_content = PublicFunction.GetInstance().RemoveZero(str_temp);
        currIndex += 3072;

        data.repeat_period = BitConverter.ToUInt32(buffer, currIndex);
        currIndex += 4;
        data.repeat_count = BitConverter.ToUInt32(buffer, currIndex);
        currIndex += 4;

        // Any other notice type is only logged.
        if (data.notice_type == 1)          // 消息展示，跑马灯消息除外
        {
            AddNewsData(data);
            bShowNewsNoticeUI = true;
        }
        else if (data.notice_type == 2 || data.notice_type == 3)
        {
            AddBroadcastData(data.msg_id, data);
            bShowBroadcastUI = true;
            ChatSystemManager.GetInstance().AddSystemNoticeData(data);
        }

        Debug.Log("收到公告通知");
    }

    public void AddNewsData(GC_Notice_Data data)
    {
        // The same data is not added twice, as judged by List.Contains.
        if (!newsDataList.Contains(data)) 
        {
            newsDataList.Add(data);
        }
    }

    public void DeleteNewsDataById(uint noticeId) 
    {
        int count = 0;
        int index = 0;
        // index ends up as the number of non-matching entries seen before the match. With unique
        // ids, that is the match's position.
        foreach (GC_Notice_Data data in newsDataList)
        {
            if (data.notice_id == noticeId)
            {
                index = count;
            }
            else
            {
                count++;
            }
        }

        newsDataList.RemoveAt(index);
    }

    public void AddBroadcastData(string msgId, GC_Notice_Data data) 
    {
        // The id list keeps arrival order, so GetFirstBroadcastData returns the oldest entry. If
        // an id repeats, the data first stored for it is kept.
        if (!broadcastIdList.Contains(msgId))
        {
            broadcastIdList.Add(msgId);
        }

        if (!broadcastDataDic.ContainsKey(msgId))
        {
            broadcastDataDic.Add(msgId, data);
        }
    }

    public void DeleteBroadcastDataById(string msgId) 
    {
        broadcastIdList.Remove(msgId);
        broadcastDataDic.Remove(msgId);
    }

    public GC_Notice_Data GetFirstBroadcastData()
    {
        // The caller must ensure broadcastIdList is not empty.
        return broadcastDataDic[broadcastIdList[0]];
    }

    public bool CanShowBroadcastBarUI() 
    {
        // Any queued broadcast re-raises the flag. The bar may show only if nothing is currently
        // showing and a card draw is not still unfinished.
        if (broadcastIdList.Count > 0)
        {
            bShowBroadcastUI = true;
        }

        return bShowBroadcastUI && !bShowingBroadcastUI && !ExtractCardManager.GetInstance().isDrawCardNotFinish;
    }
}
