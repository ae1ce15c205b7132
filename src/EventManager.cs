using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 事件(邮件)管理: the friend and system events of the team. It sends the event requests of
/// the event screens and parses their replies, which it takes from NetWorkManager's reply
/// fields when it is made; the screens poll the flags (the handlers run on the socket thread).
/// All numbers are little-endian; texts are fixed-width UTF-8, NUL-padded.
/// </summary>
public class EventManager
{
    private static EventManager _instance = null;

    /// <summary>好友申请的处理</summary>
    public enum REQUEST_DEAL_RESULT
    {
        AGREE_REQUEST = 1,      // 同意
        REFUSE_REQUEST = 2,     // 拒绝
    }

    /// <summary>消息的处理</summary>
    public enum MESSAGE_DEAL_RESULT
    {
        DELETE_MESSAGE = 3,     // 删除
    }

    public const int EVENT_TITLE_LENGTH = 64;
    public const int EVENT_NAME_LENGTH = 20;
    public const int EVENT_DATE_LENGTH = 20;
    public const int EVENT_MESSAGE_LENGTH = 256;
    /// <summary>
    /// 事件记录 121 bytes: uint32 eventId, byte eventState (EVENT_STATE), byte[64] title,
    /// uint64 senderId, byte[20] senderName, byte[20] date text, uint32 rewardValue.
    /// </summary>
    public const int EVENT_RECORD_LENGTH = 4 + 1 + EVENT_TITLE_LENGTH + 8 + EVENT_NAME_LENGTH + EVENT_DATE_LENGTH + 4;

    public List<EVENT_INFO> FriendEventList = new List<EVENT_INFO>();   // 好友事件
    public List<EVENT_INFO> SystemEventList = new List<EVENT_INFO>();   // 系统事件
    private Dictionary<uint, EVENT_VIEW_INFO> eventViewDic = new Dictionary<uint, EVENT_VIEW_INFO>();

    public bool hasNewFriendEvent = false;      // 有新的好友事件
    public bool hasNewSystemEvent = false;      // 有新的系统事件
    public bool getNewEventPrompt = false;      // 新事件标记需刷新
    public bool isReceivedMsg = false;          // 收到事件回复(关闭等待层)
    public int errorId = 0;                     // 回复的错误号(0成功)
    public bool getFriendEventList = false;     // 收到好友事件列表
    public bool getSystemEventList = false;     // 收到系统事件列表
    public bool getEventDealResult = false;     // 收到处理结果
    public bool getEventFriendApplyInfo = false;        // 收到好友申请详情
    public bool getEventFriendMessageInfo = false;      // 收到好友小纸条详情
    public bool getEventChallengeMessageInfo = false;   // 收到好友挑战详情
    public bool getSystemMessageInfo = false;           // 收到系统事件详情
    public uint dealEventId = 0;                // 当前处理的事件ID
    private byte dealType = 0;                  // 当前处理的方式(3 删除)
    public EVENT_INFO dealEventItem;            // 处理后的事件

    public EventManager()
    {
        NetWorkManager net = NetWorkManager.GetInstance();
        net.OnGetEventList = OnGetEventList;
        net.OnGetEventViewInfo = OnGetEventViewInfo;
        net.OnGetEventDealResult = OnGetEventDealResult;
        net.OnGetNewEventPrompt = OnGetNewEventPrompt;
    }

    public static EventManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EventManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        _instance = null;
    }

    #region 请求

    /// <summary>请求事件列表 CG_MAIL_LIST_P (470), 1 byte: byte eventType (EVENT_TYPE)</summary>
    public void SendRequestEventListPack(EVENT_TYPE eventType)
    {
        byte[] buffer = new byte[1];
        buffer[0] = (byte)eventType;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_MAIL_LIST_P, buffer);
    }

    /// <summary>请求事件详情 CG_MAIL_VIEW_P (473), 4 bytes: uint32 eventId</summary>
    public void SendRequestEventViewInfoPack(uint eventId)
    {
        dealEventId = eventId;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_MAIL_VIEW_P, BitConverter.GetBytes(eventId));
    }

    /// <summary>
    /// 处理事件 CG_MAIL_DEAL_P (476), 5 bytes: uint32 eventId, byte deal
    /// (1 accept/agree/read, 2 refuse/poke back, 3 delete).
    /// </summary>
    public void SendEventDealResultPack(uint eventId, byte deal)
    {
        dealEventId = eventId;
        dealType = deal;
        byte[] buffer = new byte[5];
        BitConverter.GetBytes(eventId).CopyTo(buffer, 0);
        buffer[4] = deal;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_MAIL_DEAL_P, buffer);
    }

    #endregion

    #region 回复

    /// <summary>
    /// 事件列表 nGC_GET_EVENT_LIST: byte eventType (EVENT_TYPE), int32 count,
    /// count × event record (121 bytes). Replaces the list of that type; its new-flag is cleared.
    /// </summary>
    private void OnGetEventList(byte[] buffer)
    {
        if (buffer == null || buffer.Length < 5)
        {
            return;
        }
        EVENT_TYPE eventType = (EVENT_TYPE)buffer[0];
        int count = BitConverter.ToInt32(buffer, 1);
        int max = (buffer.Length - 5) / EVENT_RECORD_LENGTH;
        count = count < 0 ? 0 : (count > max ? max : count);
        List<EVENT_INFO> list = new List<EVENT_INFO>();
        int index = 5;
        for (int i = 0; i < count; i++)
        {
            list.Add(ReadEventInfo(buffer, ref index));
        }
        if (eventType == EVENT_TYPE.FRIEND_EVENT)
        {
            FriendEventList = list;
            hasNewFriendEvent = false;
            getFriendEventList = true;
        }
        else
        {
            SystemEventList = list;
            hasNewSystemEvent = false;
            getSystemEventList = true;
        }
        errorId = 0;
        isReceivedMsg = true;
    }

    /// <summary>
    /// 事件详情 nGC_GET_EVENT_VIEW_INFO: int32 errorId; on 0: event record (121 bytes),
    /// uint32 playerLevel, uint32 playerVip, uint32 teamPower, byte[256] message,
    /// byte challengeRes (0 the team won) — 390 bytes.
    /// </summary>
    private void OnGetEventViewInfo(byte[] buffer)
    {
        if (buffer == null || buffer.Length < 4)
        {
            return;
        }
        errorId = BitConverter.ToInt32(buffer, 0);
        if (errorId == 0 && buffer.Length >= 4 + EVENT_RECORD_LENGTH + 12 + EVENT_MESSAGE_LENGTH + 1)
        {
            int index = 4;
            EVENT_VIEW_INFO view = new EVENT_VIEW_INFO();
            view.eventInfo = ReadEventInfo(buffer, ref index);
            view.playerLevel = BitConverter.ToUInt32(buffer, index);
            index += 4;
            view.playerVip = BitConverter.ToUInt32(buffer, index);
            index += 4;
            view.teamPower = BitConverter.ToUInt32(buffer, index);
            index += 4;
            view.eventMessage = ReadString(buffer, index, EVENT_MESSAGE_LENGTH);
            index += EVENT_MESSAGE_LENGTH;
            view.challengeRes = buffer[index];

            lock (eventViewDic)
            {
                eventViewDic[view.eventInfo.eventId] = view;
            }
            dealEventId = view.eventInfo.eventId;
            switch (view.eventInfo.eventState)
            {
                case EVENT_STATE.FRIEND_APPLY_UNTREATED:
                case EVENT_STATE.FRIEND_APPLY_ACCEPTED:
                case EVENT_STATE.FRIEND_APPLY_DECLINED:
                    getEventFriendApplyInfo = true;
                    break;
                case EVENT_STATE.FRIEND_CHALLENGE_UNTREATED:
                case EVENT_STATE.FRIEND_CHALLENGE_TREATED:
                    getEventChallengeMessageInfo = true;
                    break;
                case EVENT_STATE.SYSYTEM_REWARD_UNTREATED:
                case EVENT_STATE.SYSYTEM_REWARD_ACCEPTED:
                    getSystemMessageInfo = true;
                    break;
                default:
                    getEventFriendMessageInfo = true;
                    break;
            }
        }
        isReceivedMsg = true;
    }

    /// <summary>
    /// 处理结果 nGC_EVENT_DEAL_RESULT: int32 errorId; on 0: the event record after the deal
    /// (121 bytes), which replaces the one in its list. A deleted event (deal 3) leaves its list,
    /// which is then shown again as received (the list flag of its type).
    /// </summary>
    private void OnGetEventDealResult(byte[] buffer)
    {
        if (buffer == null || buffer.Length < 4)
        {
            return;
        }
        errorId = BitConverter.ToInt32(buffer, 0);
        if (errorId == 0 && dealType == (byte)MESSAGE_DEAL_RESULT.DELETE_MESSAGE)
        {
            uint deleted = dealEventId;
            getFriendEventList = FriendEventList.RemoveAll(e => e.eventId == deleted) > 0 || getFriendEventList;
            getSystemEventList = SystemEventList.RemoveAll(e => e.eventId == deleted) > 0 || getSystemEventList;
        }
        else if (errorId == 0 && buffer.Length >= 4 + EVENT_RECORD_LENGTH)
        {
            int index = 4;
            EVENT_INFO info = ReadEventInfo(buffer, ref index);
            ReplaceEvent(FriendEventList, info);
            ReplaceEvent(SystemEventList, info);
            dealEventId = info.eventId;
            dealEventItem = info;
            getEventDealResult = true;
        }
        isReceivedMsg = true;
    }

    /// <summary>
    /// 新事件通知 nGC_NEW_EVENT_PROMPT, 2 bytes: byte hasNewFriendEvent, byte hasNewSystemEvent.
    /// </summary>
    private void OnGetNewEventPrompt(byte[] buffer)
    {
        if (buffer == null || buffer.Length < 2)
        {
            return;
        }
        hasNewFriendEvent = buffer[0] != 0;
        hasNewSystemEvent = buffer[1] != 0;
        getNewEventPrompt = true;
    }

    #endregion

    /// <summary>事件详情; 没有时返回空详情</summary>
    public EVENT_VIEW_INFO GetEventViewInfoById(uint eventId)
    {
        EVENT_VIEW_INFO view;
        lock (eventViewDic)
        {
            if (eventViewDic.TryGetValue(eventId, out view))
            {
                return view;
            }
        }
        return new EVENT_VIEW_INFO();
    }

    private static void ReplaceEvent(List<EVENT_INFO> list, EVENT_INFO info)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].eventId == info.eventId)
            {
                list[i] = info;
            }
        }
    }

    private static EVENT_INFO ReadEventInfo(byte[] buffer, ref int index)
    {
        EVENT_INFO info = new EVENT_INFO();
        info.eventId = BitConverter.ToUInt32(buffer, index);
        index += 4;
        info.eventState = (EVENT_STATE)buffer[index];
        index += 1;
        info.eventTitle = ReadString(buffer, index, EVENT_TITLE_LENGTH);
        index += EVENT_TITLE_LENGTH;
        info.senderId = BitConverter.ToUInt64(buffer, index);
        index += 8;
        info.senderName = ReadString(buffer, index, EVENT_NAME_LENGTH);
        index += EVENT_NAME_LENGTH;
        info.eventDate = ReadString(buffer, index, EVENT_DATE_LENGTH);
        index += EVENT_DATE_LENGTH;
        info.rewardValue = BitConverter.ToUInt32(buffer, index);
        index += 4;
        return info;
    }

    private static string ReadString(byte[] buffer, int index, int length)
    {
        return PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(buffer, index, length));
    }
}
