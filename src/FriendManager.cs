/*
 * Keeps the client's friend and recommended-player lists and carries the friend protocol with the
 * game server. Send methods build fixed-layout request packets (4 fixed bytes, a UInt16 length at
 * offset 4, a UInt16 opcode at offset 6, then the body) and pass them to NetWorkManager. The
 * response handlers registered in the constructor parse the server's byte buffers, update the two
 * lists and raise public flags for the UI to read. dealFriendId carries the target id from an add
 * or encourage request to its response. A friend-list request empties AllFriendInfo so that the
 * paged responses can append to a fresh list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FriendManager 
{
    /// <summary>
    /// Accepted friends. OnGetFriendList fills it across one or more response pages, and encourage
    /// responses move an entry to the end.
    /// </summary>
    public List<FRIEND_INFO> AllFriendInfo;
    /// <summary>
    /// Recommended or searched players. Each recommendation response replaces the whole list, and
    /// add requests re-append their target marked Applied.
    /// </summary>
    public List<FRIEND_BASE_INFO> AllRecommendFriendInfo;

    /// <summary>
    /// The completion flags below are only ever set to true by this class's response handlers.
    /// </summary>
    public bool getFriendList;
    public bool getRecommendFriendList;

    public bool getRequestAddFriend;
    /// <summary>
    /// Error id taken from the first 4 bytes of the add-friend response; it is set in the same call
    /// as getRequestAddFriend.
    /// </summary>
    public uint requestAddFriendErrorId;

    public bool getRequestDelFriend;
    public bool getSendMessageToFriend;

    public bool getRequestChallengeFriend;
    public uint requestChallengeFriendErrorId;

    public bool getEncourageFriend;

    /// <summary>
    /// Id of the last add or encourage target. OnGetRequestAddFriend reads it because its response
    /// buffer carries only an error id.
    /// </summary>
    public ulong dealFriendId;

    /// <summary>
    /// Set to true by the friend-list handler (only on its last or empty page) and by the
    /// recommendation, add, delete and challenge handlers.
    /// </summary>
    public bool isReceivedMsg;

    NetWorkManager m_netManager;


    public FriendManager()
    {
        AllFriendInfo = new List<FRIEND_INFO>();
        AllRecommendFriendInfo = new List<FRIEND_BASE_INFO>();

        //初始化网络管理器
        m_netManager = NetWorkManager.GetInstance();
        // Plain assignment replaces any handler already on NetWorkManager, so only the most
        // recently constructed FriendManager receives these responses.
        m_netManager.OnGetFriendList = new NetWorkManager.GC_GET_FRIEND_LIST_EVENT(OnGetFriendList);
        m_netManager.OnGetRecommendFriendList = new NetWorkManager.GC_GET_RECOMMEND_FRIEND_LIST_EVENT(OnGetRecommendFriendList);
        m_netManager.OnGetRequestAddFriend = new NetWorkManager.GC_GET_REQUEST_ADD_FRIEND_EVENT(OnGetRequestAddFriend);
        m_netManager.OnGetRequestDelFriend = new NetWorkManager.GC_GET_REQUEST_DEL_FRIEND_EVENT(OnGetRequestDelFriend);
        m_netManager.OnGetSendMessageToFriend = new NetWorkManager.GC_GET_SEND_MESSAGE_TO_FRIEND_EVENT(OnGetSendMessageToFriend);
        m_netManager.OnRequestChallengeFriend = new NetWorkManager.GC_GET_REQUEST_CHALLENGE_FRIEND_EVENT(OnRequestChallengeFriend);
        m_netManager.OnGetEncourageFriend = new NetWorkManager.GC_GET_ENCOURAGE_FRIEND_EVENT(OnGetEncourageFriend);
    }

    private static FriendManager _instance = null;

    /// <summary>
    /// Lazily creates the shared instance. After DisposeInstance, the next call builds a new one
    /// with empty lists, and its constructor reassigns the network handlers.
    /// </summary>
    public static FriendManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new FriendManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// Linear search by id. On a miss it returns a newly constructed FRIEND_INFO rather than null,
    /// so callers always get a value.
    /// </summary>
    public FRIEND_INFO GetFriendInfoById(UInt64 friendId)
    {
        foreach (FRIEND_INFO item in AllFriendInfo)
        {
            if (item.friendBaseInfo.ID == friendId)
            {
                return item;
            }
        }
        return new FRIEND_INFO();
    }

    /// <summary>
    /// Same lookup over the recommendation list, also returning a new default record on a miss.
    /// </summary>
    public FRIEND_BASE_INFO GetRecommendFriendById(UInt64 friendId)
    {
        foreach (FRIEND_BASE_INFO item in AllRecommendFriendInfo)
        {
            if (item.ID == friendId)
            {
                return item;
            }
        }
        return new FRIEND_BASE_INFO();
    }

    /// <summary>
    /// Formats an interval in seconds as the largest whole unit. 0 gives tip 14038 alone. 90000
    /// gives 90000/86400 = 1 followed by tip 14046. 7200 gives 2 with tip 14047. 125 gives 2 with
    /// tip 14048.
    /// </summary>
    public string GetPlayerLoginState(UInt32 Interval)
    {
        string strTime = UnityHelp.GetTipsStringById(14038);
        if (Interval == 0)
        {
            return strTime;
        }
        if (Interval/86400 > 0)
        {
            return (Interval / 86400).ToString() + UnityHelp.GetTipsStringById(14046);
        }
        if (Interval / 3600 > 0)
        {
            return (Interval / 3600).ToString() + UnityHelp.GetTipsStringById(14047);
        }
        if (Interval / 60 > 0)
        {
            return (Interval / 60).ToString() + UnityHelp.GetTipsStringById(14048);
        }
        // Intervals of 1 to 59 round up to one of the smallest unit; for example, 45 gives "1"
        // plus tip 14048.
        if (Interval > 0)
        {
            return "1" + UnityHelp.GetTipsStringById(14048);
        } 
        return strTime;
    }

    /// <summary>
    /// Removes the first entry with this id, searching accepted friends before recommendations, and
    /// reports whether anything was removed. Returning straight after Remove keeps the foreach from
    /// iterating over a modified list.
    /// </summary>
    public bool DelFriendByID(UInt64 friendId)
    {
        foreach (FRIEND_INFO item in AllFriendInfo)
        {
            if (item.friendBaseInfo.ID == friendId)
            {
                AllFriendInfo.Remove(item);
                return true;
            }
        }
        foreach (FRIEND_BASE_INFO item in AllRecommendFriendInfo)
        {
            if (item.ID == friendId)
            {
                AllRecommendFriendInfo.Remove(item);
                return true;
            }
        }
        return false;
    }

    //发送请求好友列表的消息包至服务器
    public void SendRequestFriendListPack()
    {
        NetBitStream netBitStream = new NetBitStream();
        byte[] pMsg = new byte[1024];
        Array.Clear(pMsg, 0, 1024);

        // Header: a fixed 4-byte value at offset 0, then the length slot at offset 4. len jumps to
        // 6 so the opcode lands after that slot.
        BitConverter.GetBytes((UInt32)0x12345678).CopyTo(pMsg, 0);
        int len = 0;
        len += 6;
        BitConverter.GetBytes((UInt16)DEF_MSG_OP.MSG_GC_GET_FRIEND_LIST).CopyTo(pMsg, len);
        len += 2;

        if (len >= 4)
        {
            // The length field counts every byte after the first 4. Here that is 8 - 4 = 4,
            // covering the length slot itself and the opcode.
            BitConverter.GetBytes((UInt16)(len - 4)).CopyTo(pMsg, 4);
        }
        else
        {
            return;
        }

        netBitStream.BYTES = pMsg;
        // BodyLength holds the same value as the header length field.
        netBitStream.BodyLength = len - 4;

        NetWorkManager.GetInstance().SendToGameServer(netBitStream);

        Debug.Log("发送请求好友列表的消息包至服务器");

        // Responses append to AllFriendInfo page by page, so the old list is emptied whenever a
        // new request goes out.
        AllFriendInfo.Clear();
    }

    //发送请求推荐好友列表的消息包至服务器
    public void SendRequestRecommendListPack(string strSearchText)
    {
        NetBitStream netBitStream = new NetBitStream();
        byte[] pMsg = new byte[1024];
        Array.Clear(pMsg, 0, 1024);

        BitConverter.GetBytes((UInt32)0x12345678).CopyTo(pMsg, 0);
        int len = 0;
        len += 6;
        BitConverter.GetBytes((UInt16)DEF_MSG_OP.MSG_GC_GET_RECOMMEND_FRIEND_LIST).CopyTo(pMsg, len);
        len += 2;
        // The search text is copied as UTF-8 at offset 8 into the zeroed buffer. len then steps
        // over a full 20-byte slot whatever the text length, giving a header length of 28 - 4 =
        // 24.
        Encoding.UTF8.GetBytes(strSearchText).CopyTo(pMsg, len);

        //最大容量
        len += 20;

        if (len >= 4)
        {
            BitConverter.GetBytes((UInt16)(len - 4)).CopyTo(pMsg, 4);
        }
        else
        {
            return;
        }

        netBitStream.BYTES = pMsg;
        netBitStream.BodyLength = len - 4;

        NetWorkManager.GetInstance().SendToGameServer(netBitStream);

        Debug.Log("发送请求推荐好友列表的消息包至服务器");
    }

    //发送请求加为好友的消息包
    public void SendRequestAddFriendPack(UInt64 friendId, string message)
    {
        // Remembered for OnGetRequestAddFriend, whose response does not repeat the id.
        dealFriendId = friendId;

        NetBitStream netBitStream = new NetBitStream();
        byte[] pMsg = new byte[1024];
        Array.Clear(pMsg, 0, 1024);

        BitConverter.GetBytes((UInt32)0x12345678).CopyTo(pMsg, 0);
        int len = 0;
        len += 6;
        BitConverter.GetBytes((UInt16)DEF_MSG_OP.MSG_GC_REQUEST_ADD_FRIEND).CopyTo(pMsg, len);
        len += 2;

        //填充msg
        BitConverter.GetBytes(friendId).CopyTo(pMsg, len);
        len += 8;
        // The body is the 8-byte id at offset 8, then the UTF-8 message in a zero-padded 300-byte
        // slot at offset 16. That makes len = 316 and the length field 312.
        Encoding.UTF8.GetBytes(message).CopyTo(pMsg, len);

        //最大容量
        len += 300;

        if (len >= 4)
        {
            BitConverter.GetBytes((UInt16)(len - 4)).CopyTo(pMsg, 4);
        }
        else
        {
            return;
        }

        netBitStream.BYTES = pMsg;
        netBitStream.BodyLength = len - 4;

        NetWorkManager.GetInstance().SendToGameServer(netBitStream);

        Debug.Log("发送请求加为好友的消息包至服务器");
    }

    //发送好友短小纸条的消息包
    public void SendMessageToFriendPack(UInt64 friendId, string message)
    {
        NetBitStream netBitStream = new NetBitStream();
        byte[] pMsg = new byte[1024];
        Array.Clear(pMsg, 0, 1024);

        BitConverter.GetBytes((UInt32)0x12345678).CopyTo(pMsg, 0);
        int len = 0;
        len += 6;
        // Same layout as the add-friend request (id, then a 300-byte message slot) under its own
        // opcode; unlike that request, it leaves dealFriendId unchanged.
        BitConverter.GetBytes((UInt16)DEF_MSG_OP.MSG_GC_SEND_MESSAGE_TO_FRIEND).CopyTo(pMsg, len);
        len += 2;

        //填充msg
        BitConverter.GetBytes(friendId).CopyTo(pMsg, len);
        len += 8;
        Encoding.UTF8.GetBytes(message).CopyTo(pMsg, len);

        //最大容量
        len += 300;

        if (len >= 4)
        {
            BitConverter.GetBytes((UInt16)(len - 4)).CopyTo(pMsg, 4);
        }
        else
        {
            return;
        }

        netBitStream.BYTES = pMsg;
        netBitStream.BodyLength = len - 4;

        NetWorkManager.GetInstance().SendToGameServer(netBitStream);

        Debug.Log("发送好友短小纸条的消息包至服务器");
    }

    //发送请求删除好友的消息包
    public void SendRequestDeleteFriendPack(UInt64 friendId)
    {
        NetBitStream netBitStream = new NetBitStream();
        byte[] pMsg = new byte[1024];
        Array.Clear(pMsg, 0, 1024);

        BitConverter.GetBytes((UInt32)0x12345678).CopyTo(pMsg, 0);
        int len = 0;
        len += 6;
        // The body is only the 8-byte id, so len = 16 and the length field is 12.
        BitConverter.GetBytes((UInt16)DEF_MSG_OP.MSG_GC_REQUEST_DEL_FRIEND).CopyTo(pMsg, len);
        len += 2;

        //填充msg
        BitConverter.GetBytes(friendId).CopyTo(pMsg, len);
        len += 8;

        if (len >= 4)
        {
            BitConverter.GetBytes((UInt16)(len - 4)).CopyTo(pMsg, 4);
        }
        else
        {
            return;
        }

        netBitStream.BYTES = pMsg;
        netBitStream.BodyLength = len - 4;

        NetWorkManager.GetInstance().SendToGameServer(netBitStream);

        Debug.Log("发送请求删除好友的消息包至服务器");
    }


    //挑战好友
    public void SendRequestChallengeFriend(UInt64 friendId)
    {
        // Uses NetWorkManager's opcode-plus-payload overload instead of building the header here;
        // the payload is just the 8-byte id.
        byte[] tempBuf = BitConverter.GetBytes(friendId);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHALLENGE_FRIEND_P, tempBuf);
        Debug.Log("发送请求挑战好友的消息包至服务器");
    }

    //发送鼓励好友的消息包
    public void SendEncourageFriendPack(UInt64 friendId)
    {
        // Stored as in the add request, although the encourage response carries its own id.
        dealFriendId = friendId;

        NetBitStream netBitStream = new NetBitStream();
        byte[] pMsg = new byte[1024];
        Array.Clear(pMsg, 0, 1024);

        BitConverter.GetBytes((UInt32)0x12345678).CopyTo(pMsg, 0);
        int len = 0;
        len += 6;
        // Same 16-byte, id-only layout as the delete request.
        BitConverter.GetBytes((UInt16)DEF_MSG_OP.MSG_GC_ENCOURAGE_FRIEND).CopyTo(pMsg, len);
        len += 2;

        //填充msg
        BitConverter.GetBytes(friendId).CopyTo(pMsg, len);
        len += 8;

        if (len >= 4)
        {
            BitConverter.GetBytes((UInt16)(len - 4)).CopyTo(pMsg, 4);
        }
        else
        {
            return;
        }

        netBitStream.BYTES = pMsg;
        netBitStream.BodyLength = len - 4;

        NetWorkManager.GetInstance().SendToGameServer(netBitStream);

        Debug.Log("发送鼓励好友的消息包至服务器");
    }

    //获得所有好友列表消息包成功的响应
    private void OnGetFriendList(byte[] buffer)
    {
        int nOffset = 0;

        // Response layout: a UInt16 count, a 1-byte last-page marker, then count fixed-size
        // records.
        UInt16 friendNum = BitConverter.ToUInt16(buffer, nOffset);

        nOffset += 2;//将buffer下标后移两位
        // A page with a zero count, or one with no marker byte, ends the exchange at once.
        if(friendNum <= 0 || nOffset >= buffer.Length)
        {
            isReceivedMsg = true;
            getFriendList = true;
            return;
        }

        // byOpt == 1 marks the final page. The flags are raised before its records are parsed, but
        // the parsing still finishes within this same call.
        byte byOpt = buffer[nOffset];
        nOffset++;

        //最后一次响应消息
        if (byOpt == 1)
        {
            isReceivedMsg = true;
            getFriendList = true;
        }

        // Record size is 8 + 30 + 4 + 4 + 4 + 1 + 4 + 40 = 95 bytes. The loop stops early when
        // fewer than 95 bytes remain; for example, a 193-byte page (3 header bytes + 190) holds
        // exactly two records.
        const int friendInfoSize = 8 + 30 + 4 + 4 + 4 + 1 + 4 + 5 * 8;
        for (int i=0; i < friendNum && nOffset + friendInfoSize <= buffer.Length; ++i)
        {
            FRIEND_INFO friendInfo = new FRIEND_INFO();
            friendInfo.friendBaseInfo = new FRIEND_BASE_INFO();
            // Five player slots of two UInt32 values each (model id, then level) make up the
            // trailing 40 bytes.
            friendInfo.friendPlayerInfo = new FRIEND_PLAYER_INFO[5];

            friendInfo.friendBaseInfo.ID = BitConverter.ToUInt64(buffer, nOffset);
            nOffset += 8;

            byte[] pPlayerName = new byte[30];
            Buffer.BlockCopy(buffer, nOffset, pPlayerName, 0, 30);
            // The 30-byte name is decoded whole, so any trailing zero bytes stay in the string as
            // NUL characters.
            friendInfo.friendBaseInfo.Name = Encoding.UTF8.GetString(pPlayerName);
            nOffset += 30;

            friendInfo.friendBaseInfo.Level = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendInfo.friendBaseInfo.VipLevel = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendInfo.friendBaseInfo.Time_Interval = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendInfo.friendBaseInfo.Received = buffer[nOffset];
            nOffset++;

            friendInfo.friendBaseInfo.CombatPower = BitConverter.ToUInt32(buffer, nOffset); 
            nOffset += 4;

            friendInfo.friendPlayerInfo[0].playerModelId = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;
            friendInfo.friendPlayerInfo[0].playerLevel = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendInfo.friendPlayerInfo[1].playerModelId = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;
            friendInfo.friendPlayerInfo[1].playerLevel = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendInfo.friendPlayerInfo[2].playerModelId = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;
            friendInfo.friendPlayerInfo[2].playerLevel = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendInfo.friendPlayerInfo[3].playerModelId = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;
            friendInfo.friendPlayerInfo[3].playerLevel = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendInfo.friendPlayerInfo[4].playerModelId = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;
            friendInfo.friendPlayerInfo[4].playerLevel = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            //向链表后追加新的好友
            AllFriendInfo.Add(friendInfo);
        }
    }

    //获得推荐好友列表消息包成功的响应
    private void OnGetRecommendFriendList(byte[] buffer)
    {
        // The recommendation list is replaced, not appended to, on every response.
        isReceivedMsg = true;

        AllRecommendFriendInfo.Clear();

        int nOffset = 0;

        UInt16 friendNum = BitConverter.ToUInt16(buffer, nOffset);
        nOffset += 2;//将buffer下标后移两位
        // Unlike the friend list, there is no page marker; records start right after the count, at
        // offset 2.
        if (friendNum <= 0)
        {
            getRecommendFriendList = true;
            return;
        }

        // Record size is 55 bytes: the friend record without the 40 bytes of player slots.
        const int friendBaseInfoSize = 8 + 30 + 4 + 4 + 4 + 1 + 4;
        for (int i = 0; i < friendNum && nOffset + friendBaseInfoSize <= buffer.Length; ++i)
        {
            FRIEND_BASE_INFO friendBaseInfo = new FRIEND_BASE_INFO();

            friendBaseInfo.ID = BitConverter.ToUInt64(buffer, nOffset);
            nOffset += 8;

            byte[] pPlayerName = new byte[30];
            Buffer.BlockCopy(buffer, nOffset, pPlayerName, 0, 30);
            friendBaseInfo.Name = Encoding.UTF8.GetString(pPlayerName);
            nOffset += 30;

            friendBaseInfo.Level = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendBaseInfo.VipLevel = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendBaseInfo.Time_Interval = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            friendBaseInfo.Received = buffer[nOffset];
            nOffset++;

            friendBaseInfo.CombatPower = BitConverter.ToUInt32(buffer, nOffset);
            nOffset += 4;

            // Applied starts false; OnGetRequestAddFriend sets it on the request's target.
            friendBaseInfo.Applied = false;

            AllRecommendFriendInfo.Add(friendBaseInfo);
        }

        getRecommendFriendList = true;
    }

    //获得请求添加为好友消息包成功的响应
    private void OnGetRequestAddFriend(byte[] buffer)
    {
        isReceivedMsg = true;

        // Looks up the remembered dealFriendId. DelFriendByID then removes the old entry and the
        // Applied copy is appended, so the target moves to the end of the list. This happens
        // whatever error id the server returns.
        FRIEND_BASE_INFO targeFriend = GetRecommendFriendById(dealFriendId);
        targeFriend.Applied = true;

        DelFriendByID(dealFriendId);
        AllRecommendFriendInfo.Add(targeFriend);

        getRequestAddFriend = true;

        int nOffset = 0;
        // Only the 4-byte error id is read from this buffer.
        requestAddFriendErrorId = BitConverter.ToUInt32(buffer, nOffset);
        nOffset += 4;
    }

    //获得发送好友短小纸条消息包的响应
    private void OnGetSendMessageToFriend(byte[] buffer)
    {
        int nOffset = 0;
        UInt64 friendId = BitConverter.ToUInt64(buffer, nOffset);
        nOffset += 8;

        // Only raises getSendMessageToFriend; isReceivedMsg is left as it was.
        getSendMessageToFriend = true;
    }

    //获得请求删除好友消息包成功的响应
    private void OnGetRequestDelFriend(byte[] buffer)
    {
        isReceivedMsg = true;

        int nOffset = 0;

        UInt64 friendId = BitConverter.ToUInt64(buffer, nOffset);
        nOffset += 8;

        // False when the id is in neither list.
        getRequestDelFriend = DelFriendByID(friendId);
    }

    private void OnRequestChallengeFriend(byte[] buffer)
    {
        isReceivedMsg = true;

        int offset = 0;
        // Layout: a UInt32 error id; when it is 0, an 8-byte friend id and a 100-byte UTF-8 text
        // follow.
        UInt32 errorId = BitConverter.ToUInt32(buffer, offset);
        offset += sizeof(UInt32);
        if (errorId == 0)
        {
            UInt64 uFriendID = BitConverter.ToUInt64(buffer, offset);
            offset += sizeof(UInt64);

            byte[] pWarDetailText = new byte[100];
            Buffer.BlockCopy(buffer, offset, pWarDetailText, 0, 100);
            string sWarDetailText = Encoding.UTF8.GetString(pWarDetailText);
            // The text passes through PublicFunction's RemoveZero before the check, and only a
            // non-empty result sets the war-text flag and path on StandardDataScript.
            sWarDetailText = PublicFunction.GetInstance().RemoveZero(sWarDetailText);
            if (sWarDetailText != string.Empty)
            {
                StandardDataScript.GetInstance().isLoadWarText = true;
                StandardDataScript.GetInstance().WarTextPath = sWarDetailText;
            }
        }
        // The error id and the done flag are stored on success and on failure alike.
        requestChallengeFriendErrorId = errorId;
        getRequestChallengeFriend = true;
    }

    //请求鼓励好友成功的响应
    private void OnGetEncourageFriend(byte[] buffer)
    {
        int nOffset = 0;

        // Layout: an 8-byte friend id, then a UInt16 reward.
        UInt64 friendId = BitConverter.ToUInt64(buffer, nOffset);
        nOffset += 8;

        UInt16 reward = BitConverter.ToUInt16(buffer, nOffset);
        nOffset += 2;

        // The entry is removed and re-added after Received and rewardValue are updated, so an
        // encouraged friend moves to the end of AllFriendInfo.
        FRIEND_INFO targeFriend = GetFriendInfoById(friendId);
        DelFriendByID(friendId);

        targeFriend.friendBaseInfo.Received = 1;
        targeFriend.rewardValue = reward;
        AllFriendInfo.Add(targeFriend);

        getEncourageFriend = true;
    }
}
