using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 聊天系统管理: the chat messages received (world, club and system), the send request of the
/// chat screen and its reply, which it takes from NetWorkManager.OnSendChatMsgReturn when made.
/// The handler runs on the socket thread; the screens poll isGetChatMsgReturn.
/// </summary>
public class ChatSystemManager
{
    private static ChatSystemManager _instance = null;

    public const int CHAT_NAME_LENGTH = 20;
    public const int CHAT_CONTENT_LENGTH = 256;

    public List<GC_SEND_CHAT> chatMsgDataList = new List<GC_SEND_CHAT>();  // 收到的消息,最新的在最后
    public bool isGetChatMsgReturn = false;     // 收到新消息(或发送的回复)
    public bool isChatIconShake = false;        // 主界面聊天图标是否在抖动
    public int errorNum = 0;                    // 发送的错误号(0成功)
    public int lastSendMsgTimestamp = 0;        // 上次发送的服务器时间

    public ChatSystemManager()
    {
        NetWorkManager.GetInstance().OnSendChatMsgReturn = OnSendChatMsgReturn;
    }

    public static ChatSystemManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChatSystemManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// 发送聊天 CG_SEND_CHAT_P (930): byte channelType (1 world, 2 club),
    /// byte[256] content (UTF-8, NUL-padded) — 257 bytes.
    /// </summary>
    public void RequestSendChatMessage(byte channelType, string msg)
    {
        byte[] buffer = new byte[1 + CHAT_CONTENT_LENGTH];
        buffer[0] = channelType;
        byte[] content = Encoding.UTF8.GetBytes(msg);
        Buffer.BlockCopy(content, 0, buffer, 1, Math.Min(content.Length, CHAT_CONTENT_LENGTH));
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_SEND_CHAT_P, buffer);
    }

    /// <summary>
    /// 聊天消息 nGC_SEND_CHAT_RETURN (the reply to a send, and every message pushed to the team):
    /// int32 errorNum; on 0: byte channelType (0 system, 1 world, 2 club), uint64 playerGUID,
    /// byte[20] name, uint16 level, byte vipLevel, uint32 teamStrength, byte[256] content
    /// (4 + 292 bytes). The message goes to the end of chatMsgDataList.
    /// </summary>
    private void OnSendChatMsgReturn(byte[] buffer)
    {
        if (buffer == null || buffer.Length < 4)
        {
            return;
        }
        int error = BitConverter.ToInt32(buffer, 0);
        if (error == 0)
        {
            if (buffer.Length < 4 + 1 + 8 + CHAT_NAME_LENGTH + 2 + 1 + 4 + CHAT_CONTENT_LENGTH)
            {
                return;
            }
            int index = 4;
            GC_SEND_CHAT chat = new GC_SEND_CHAT();
            chat.channelType = buffer[index];
            index += 1;
            chat.playerGUID = BitConverter.ToUInt64(buffer, index);
            index += 8;
            chat.name = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(buffer, index, CHAT_NAME_LENGTH));
            index += CHAT_NAME_LENGTH;
            chat.level = BitConverter.ToUInt16(buffer, index);
            index += 2;
            chat.vipLevel = buffer[index];
            index += 1;
            chat.teamStrength = BitConverter.ToUInt32(buffer, index);
            index += 4;
            chat.content = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(buffer, index, CHAT_CONTENT_LENGTH));
            AddMsgData(chat);
        }
        errorNum = error;
        isGetChatMsgReturn = true;
    }

    /// <summary>系统公告加入聊天(系统频道0)</summary>
    public void AddSystemNoticeData(GC_Notice_Data data)
    {
        GC_SEND_CHAT chat = new GC_SEND_CHAT();
        chat.channelType = 0;
        chat.name = data.notice_title;
        chat.content = data.notice_content;
        AddMsgData(chat);
        errorNum = 0;
        isGetChatMsgReturn = true;
    }

    /// <summary>一个频道的消息; 全部频道含所有消息, 系统消息出现在每个频道</summary>
    public List<GC_SEND_CHAT> GetMsgDataListByChannel(ChatSystemUI.ChannelType channelType)
    {
        List<GC_SEND_CHAT> list = new List<GC_SEND_CHAT>();
        lock (chatMsgDataList)
        {
            for (int i = 0; i < chatMsgDataList.Count; i++)
            {
                if (channelType == ChatSystemUI.ChannelType.CHANNEL_ALL
                    || chatMsgDataList[i].channelType == (byte)channelType
                    || chatMsgDataList[i].channelType == 0)
                {
                    list.Add(chatMsgDataList[i]);
                }
            }
        }
        return list;
    }

    private void AddMsgData(GC_SEND_CHAT chat)
    {
        lock (chatMsgDataList)
        {
            chatMsgDataList.Add(chat);
        }
    }
}
