/*
 * Keeps the client-side state of the ranked challenge mode and the honor shop, and exchanges
 * binary packets with the game server through the NetWorkManager singleton. Each Send method
 * writes one request. The matching Get or On handler is registered as a NetWorkManager callback in
 * the constructor; it parses the reply at fixed byte offsets with BitConverter, refills a list or
 * field, and raises a public bool flag. UI code reads the lists and flags to pick up each reply.
 * Handlers that read an error code store it in errorNo and, when it is non-zero, raise isGetError
 * instead of the success flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
public class ChallengeManager  
{
    /// <summary>
    /// One opponent or leaderboard row, filled by GetPlayerInfo and GetRankInfo from the same
    /// 104-byte entry layout.
    /// </summary>
    public struct PlayerInfo
    {
        public long id;
        public UInt32 npc_flag;
        public UInt16 level;
        public string name;
        public UInt32 vipLevel;
        public UInt32 rank;
        public UInt32 captainId;
        public UInt32 strenth;
        public UInt32 otherValue;
        /// <summary>
        /// Five team member ids, one per slot; the evolution level that follows each id on the wire
        /// is read past and not kept.
        /// </summary>
        public UInt32[] member;

        /// <summary>
        /// Orders rows by rank ascending, so it can be passed to List&lt;PlayerInfo&gt;.Sort as a
        /// Comparison; for example rank 3 sorts before rank 12.
        /// </summary>
        public static int compare(PlayerInfo player1, PlayerInfo player2)
        {
            return player1.rank.CompareTo(player2.rank);
        }
    }

    /// <summary>
    /// One honor shop entry: a card id and how many times it has been exchanged, six bytes on the
    /// wire.
    /// </summary>
    public struct HonorshopCardInfo
    {
        public UInt32 cardId;
        public UInt16 exchangedNum;
    }

    /// <summary>
    /// One battle record, parsed by GetRecordInfo from a 190-byte entry; match_file_name is decoded
    /// from a 100-byte field.
    /// </summary>
    public struct RecordInfo
    {
        public UInt32 rank;
        public UInt32 matchTime;
        public UInt32 atk_team_id;
        public string atk_team_name;
        public UInt32 atk_team_lv;
        public UInt32 def_team_id;
        public string def_team_name;
        public UInt32 def_team_lv; 
        public Int16 result;
        public UInt32 rank_changed;
        public string match_file_name;
    }
    /// <summary>
    /// Set from bytes 8–11 of the opponent list reply.
    /// </summary>
    public UInt32 currentRank;
    /// <summary>
    /// Card id from the last exchange reply, or 0 after a failed one.
    /// </summary>
    public UInt32 exchangedCardId;

    public List<PlayerInfo> playerList = new List<PlayerInfo>();
    public List<PlayerInfo> rankList = new List<PlayerInfo>();
    public List<RecordInfo> recordList = new List<RecordInfo>();
    public List<HonorshopCardInfo> honorshopExchangedCardList = new List<HonorshopCardInfo>();
    /// <summary>
    /// Handlers set these flags to true and nothing in this class sets them back to false, so a
    /// flag that reads true may come from an earlier reply unless the reader clears it.
    /// </summary>
    public bool isGetPlayerInfo = false;
    public bool isGetRankInfo = false;
    public bool isGetRecordInfo = false;
    public bool isEnterPveScene = false;
    public bool isGetHonorshopInfo = false;
    public bool isGetHonorshopExchangeRes = false;
    public bool isGetError = false;
    public bool isReset = false;
    /// <summary>
    /// Shared by the challenge, rank, exchange and reset handlers, so it holds the code from
    /// whichever of those replies arrived last.
    /// </summary>
    public UInt32 errorNo;
    //上次挑战时间
    public ulong lastChallengeTime ;

    /// <summary>
    /// Seven NetWorkManager callbacks are assigned with =, so each construction overwrites whatever
    /// handlers were set there before and points them at this instance.
    /// </summary>
    public ChallengeManager()
    {
        NetWorkManager.GetInstance().OnReceiveChallengePlayerInfo = GetPlayerInfo;
        NetWorkManager.GetInstance().OnReceiveChallenge = GetChallengeRes;
        NetWorkManager.GetInstance().OnReceiveChallengeRankInfo = GetRankInfo;
        NetWorkManager.GetInstance().OnReceiveChallengeRecordInfo = GetRecordInfo;
        NetWorkManager.GetInstance().OnReceiveHonorshopInfo = GetHonorShopInfo;
        NetWorkManager.GetInstance().OnClearChallengeTime = OnReset;
        NetWorkManager.GetInstance().OnReceiveHonorshopExchangeRes = GetHonorHonorExchangeRes;
    }

    private static ChallengeManager m_instance = null;
    /// <summary>
    /// Creates the manager on first use, which is also when the network callbacks get wired;
    /// replies to these opcodes reach this class only after something has called this.
    /// </summary>
    public static ChallengeManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new ChallengeManager();
        }
        return m_instance;
    }

    /// <summary>
    /// Drops the cached instance; the next GetInstance builds a fresh manager with empty lists and
    /// false flags and reassigns the callbacks to it.
    /// </summary>
    public static void DisposeInstance()
    {
        m_instance = null;
    }

    /// <summary>
    /// Returns 300 minus the time elapsed since lastChallengeTime, using RoleManager's game time.
    /// Example: last challenge at 1000 and now 1120 gives 300 - 120 = 180; after more than 300 has
    /// passed the result goes negative rather than stopping at 0.
    /// </summary>
    public int GetRestTime()
    {
        int nowTime = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);

        return 300 - (nowTime - (int)lastChallengeTime);
    }
   
    #region 挑战对手

    //发送刷新对手的消息包
    public void SendRequestPlayerInfo()
    {
        // The opponent list request has no body, so null is passed as the payload.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHALLENGE_LIST_P, null);
        Debug.Log("发送请求挑战对象的消息包至服务器");
    }

    //处理刷新对手的消息包
    public void GetPlayerInfo(byte[] buffer)
    {
        // Reply layout: 8-byte last challenge time, 4-byte current rank, 1-byte count, then count
        // entries of 104 bytes each, so entry i starts at byte 13 + 104 * i.
        int offset = 0;
        //上次挑战时间
        lastChallengeTime = BitConverter.ToUInt64(buffer, offset);
        offset += 8;
        currentRank = BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        byte size = buffer[offset];
        offset += 1;

        // Cleared before parsing so the new list replaces the previous one; a count of 0 leaves it
        // empty.
        playerList.Clear();
        for (int i = 0; i < size; i++)
        {
            PlayerInfo playerInfo = new PlayerInfo();
            playerInfo.id = BitConverter.ToInt64(buffer, offset);
            offset += 8;
            playerInfo.npc_flag = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            playerInfo.level = BitConverter.ToUInt16(buffer, offset);
            offset += 2;
            byte[] nameBytes = new byte[30];
            Buffer.BlockCopy(buffer, offset, nameBytes, 0, 30);
            // For NPC entries (flag 1) the 30 name bytes are still skipped, but the name comes
            // from the NPC team table keyed by id; player entries decode the bytes as UTF-8.
            playerInfo.name = playerInfo.npc_flag == 1
                ? StandardDataScript.GetInstance().GetNpcteamFormId((int)playerInfo.id).teamname
                : Encoding.UTF8.GetString(nameBytes);
            playerInfo.name = PublicFunction.GetInstance().RemoveZero(playerInfo.name);
            offset += 30;
            playerInfo.vipLevel = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            playerInfo.rank = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            playerInfo.captainId = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            playerInfo.strenth = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            playerInfo.otherValue = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            playerInfo.member = new UInt32[5];
            // Each of the five slots is 8 bytes: the member id, then an evolution level read only
            // to advance the offset, 40 bytes in all.
            for (int j = 0; j < 5; j++)
            {
                playerInfo.member[j] = BitConverter.ToUInt32(buffer, offset);
                offset += 4;
                UInt32 tempEvolutionLv = BitConverter.ToUInt32(buffer, offset);
                offset += 4;
            }
            playerList.Add(playerInfo);
        }
        // Raised only after every entry has been parsed and added.
        isGetPlayerInfo = true;
    }
	#endregion

    #region 请求pve战斗
    //发送请求挑战的消息包
    public void SendRequestChallenge(long id, UInt16 npc_flag, UInt32 rank)
    {
        // Builds the frame by hand in a 1024-byte buffer: a fixed 32-bit value in bytes 0–3, the
        // length in bytes 4–5, the opcode in 6–7, then an 8-byte id, 2-byte npc flag and 4-byte
        // rank. With j ending at 22, the length written is 22 - 4 = 18, which covers the length
        // field, the opcode and the 14-byte payload.
        NetBitStream myNetBitStream = new NetBitStream();
        byte[] bufferTemp = new byte[1024];
        Array.Clear(bufferTemp, 0, bufferTemp.Length);
        BitConverter.GetBytes((UInt32)0x12345678).CopyTo(bufferTemp, 0);
        int j = 0;
        j += 6;
        BitConverter.GetBytes((ushort)GLOBAL_OPCODE.CG_CHALLENGE_P).CopyTo(bufferTemp, j);
        j += 2;
        BitConverter.GetBytes(id).CopyTo(bufferTemp, j);
        j += 8;
        BitConverter.GetBytes((UInt16)npc_flag).CopyTo(bufferTemp, j);
        j += 2;
        BitConverter.GetBytes((UInt32)rank).CopyTo(bufferTemp, j);
        j += 4;

        if (j >= 4)
        {
            //消息包长度
            BitConverter.GetBytes((UInt16)(j - 4)).CopyTo(bufferTemp, 4);
        }
        else
            return;

        // BodyLength mirrors the value written at bytes 4–5; the whole 1024-byte buffer is handed
        // over with it.
        myNetBitStream.BYTES = bufferTemp;
        myNetBitStream.BodyLength = j - 4;
        NetWorkManager.GetInstance().SendToGameServer(myNetBitStream);

        Debug.Log("发送请求挑战的消息包至服务器");
    }

    //处理挑战的消息包
    public void GetChallengeRes(byte[] buffer)
    {
        // Reply layout: 4-byte error code, then on success a 100-byte zero-padded battle file
        // name. A non-empty name is handed to StandardDataScript for loading and raises
        // isEnterPveScene; an empty name with error 0 raises no flag at all.
        int offset = 0;
        errorNo = BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        if (errorNo == 0)
        {
            //使用的战斗文件文件名
            byte[] mainTeamName = new byte[100];
            Buffer.BlockCopy(buffer, offset, mainTeamName, 0, 100);
            string dename = Encoding.UTF8.GetString(mainTeamName);
            dename = PublicFunction.GetInstance().RemoveZero(dename);
            if (dename != String.Empty)
            {
                StandardDataScript.GetInstance().WarTextPath = dename;
                StandardDataScript.GetInstance().isLoadWarText = true;

                isEnterPveScene = true;
            }
        }
        else //当返回错误码不为0时
        {
            isGetError = true;
        }
    }
    #endregion

    #region 请求排行榜
    //发送请求排行榜的消息包
    public void SendRequestRankInfo(short rangeID)
    {
        // Same hand-built frame as SendRequestChallenge with a 2-byte range id as the only
        // payload: j ends at 10, so the length field holds 6.
        NetBitStream myNetBitStream = new NetBitStream();
        byte[] bufferTemp = new byte[1024];
        Array.Clear(bufferTemp, 0, bufferTemp.Length);
        BitConverter.GetBytes((UInt32)0x12345678).CopyTo(bufferTemp, 0);
        int j = 0;
        j += 6;
        BitConverter.GetBytes((ushort)GLOBAL_OPCODE.CG_CHALLENGE_RANK_INFO_P).CopyTo(bufferTemp, j);
        j += 2;
        BitConverter.GetBytes(rangeID).CopyTo(bufferTemp, j);
        j += 2;

        if (j >= 4)
        {
            //消息包长度
            BitConverter.GetBytes((UInt16)(j - 4)).CopyTo(bufferTemp, 4);
        }
        else
            return;

        myNetBitStream.BYTES = bufferTemp;
        myNetBitStream.BodyLength = j - 4;
        NetWorkManager.GetInstance().SendToGameServer(myNetBitStream);

        Debug.Log("发送请求挑战的消息包至服务器");
    }

    //处理排行榜的消息包
    public void GetRankInfo(byte[] buffer)
    {
        // Reply layout: 4-byte error code, a 2-byte count field whose first byte is taken as the
        // count, then entries in the same 104-byte layout as GetPlayerInfo, except that names are
        // always decoded from the bytes, NPC or not.
        int offset = 0;
        errorNo = BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        if (errorNo == 0)
        {
            short size = buffer[offset];
            offset += 2;

            // Cleared only on success; an error leaves the previous ranking in place while
            // isGetError is raised.
            rankList.Clear();
            for (int i = 0; i < size; i++)
            {
                PlayerInfo playerInfo = new PlayerInfo();
                playerInfo.id = BitConverter.ToInt64(buffer, offset);
                offset += 8;
                playerInfo.npc_flag = BitConverter.ToUInt32(buffer, offset);
                offset += 4;

                playerInfo.level = BitConverter.ToUInt16(buffer, offset);
                offset += 2;

                byte[] nameBytes = new byte[30];
                Buffer.BlockCopy(buffer, offset, nameBytes, 0, 30);
                playerInfo.name = Encoding.UTF8.GetString(nameBytes);
                playerInfo.name = PublicFunction.GetInstance().RemoveZero(playerInfo.name);
                offset += 30;

                playerInfo.vipLevel = BitConverter.ToUInt32(buffer, offset);
                offset += 4;
                playerInfo.rank = BitConverter.ToUInt32(buffer, offset);
                offset += 4;
                playerInfo.captainId = BitConverter.ToUInt32(buffer, offset);
                offset += 4;
                playerInfo.strenth = BitConverter.ToUInt32(buffer, offset);
                offset += 4;
                playerInfo.otherValue = BitConverter.ToUInt32(buffer, offset);
                offset += 4;
                playerInfo.member = new UInt32[5];
                for (int j = 0; j < 5; j++)
                {
                    playerInfo.member[j] = BitConverter.ToUInt32(buffer, offset);
                    offset += 4;
                    UInt32 tempEvolutionLv = BitConverter.ToUInt32(buffer, offset);
                    offset += 4;
                }
                rankList.Add(playerInfo);
            }
            isGetRankInfo = true;
        }
        else //当返回错误码不为0时
        {
            isGetError = true;
        }   
    }  
    #endregion

    #region 请求战斗记录
    //发送请求记录信息的消息包
    public void SendRequestRecordInfo()
    {
        // No body; the reply comes back through GetRecordInfo.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHALLENGE_GAME_P, null);
        Debug.Log("发送请求记录信息的消息包至服务器");
    }

    //处理记录信息的消息包
    public void GetRecordInfo(byte[] buffer)
    {
        // Reply layout: a 2-byte count field whose first byte is taken as the count, then 190-byte
        // records: three 4-byte ints, 30-byte attacker name, 4-byte level, 4-byte defender id,
        // 30-byte name, 4-byte level, 2-byte result, 4-byte rank change and a 100-byte file name.
        // No error code is read.
        int offset = 0;
        short size = buffer[offset];
        offset += 2;

        recordList.Clear();
        for (short i = 0; i < size; i++)
        {
            RecordInfo recordInfo = new RecordInfo();
            recordInfo.rank = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            recordInfo.matchTime = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            recordInfo.atk_team_id = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            // One 100-byte buffer per record serves all three strings; each 30-byte name copy
            // overwrites only bytes 0–29, and bytes 30–99 stay zero until the file name copy,
            // which comes last.
            byte[] temp = new byte[100];
            Buffer.BlockCopy(buffer, offset, temp, 0, 30);
            recordInfo.atk_team_name = Encoding.UTF8.GetString(temp);
            recordInfo.atk_team_name = PublicFunction.GetInstance().RemoveZero(recordInfo.atk_team_name);
            offset += 30;
            recordInfo.atk_team_lv = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            recordInfo.def_team_id = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            Buffer.BlockCopy(buffer, offset, temp, 0, 30);
            recordInfo.def_team_name = Encoding.UTF8.GetString(temp);
            recordInfo.def_team_name = PublicFunction.GetInstance().RemoveZero(recordInfo.def_team_name);
            offset += 30;
            recordInfo.def_team_lv = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            recordInfo.result = BitConverter.ToInt16(buffer, offset);
            offset += 2;
            recordInfo.rank_changed = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            Buffer.BlockCopy(buffer, offset, temp, 0, 100);
            recordInfo.match_file_name = Encoding.UTF8.GetString(temp);
            recordInfo.match_file_name = PublicFunction.GetInstance().RemoveZero(recordInfo.match_file_name);
            offset += 100;

            recordList.Add(recordInfo);
        }
        isGetRecordInfo = true;
    }
    #endregion

     #region 荣誉商店

    //发送请求荣誉商店信息的消息包
    public void SendRequestHonorShopInfo()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHALLENGE_SHOP_DATA_P, null);
        Debug.Log("发送请求荣誉商店信息的消息包至服务器");
    }

    //处理荣誉商店信息的消息包
    public void GetHonorShopInfo(byte[] buffer)
    {
        // Reply layout: 4-byte count, then 6 bytes per card (4-byte id, 2-byte exchanged count);
        // clearing first means the list holds only the latest reply.
        honorshopExchangedCardList.Clear();
        int offset = 0;
        UInt32 num = BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        for (UInt32 i = 0; i < num; i++)
        {
            HonorshopCardInfo exchangedCardInfo = new HonorshopCardInfo();
            exchangedCardInfo.cardId = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            exchangedCardInfo.exchangedNum = BitConverter.ToUInt16(buffer, offset);
            offset += 2;
            honorshopExchangedCardList.Add(exchangedCardInfo);
        }
        isGetHonorshopInfo = true;
    }

    //发送请求荣誉兑换的消息包
    public void SendRequestHonorExchange(UInt32 cardId)
    {
        // The payload is just the 4-byte card id in the machine's byte order, as BitConverter
        // produces it.
        byte[] bytes = BitConverter.GetBytes(cardId);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHALLENGE_GET_CARD_P, bytes);
        Debug.Log("发送请求荣誉兑换的消息包至服务器");
    }

    //处理荣誉兑换结果的消息包
    public void GetHonorHonorExchangeRes(byte[] buffer)
    {
        // Reply layout: 4-byte error code, then on success the 4-byte exchanged card id; the
        // offset moves past the code only when that id is read.
        int offset = 0;
        errorNo = BitConverter.ToUInt32(buffer, offset);
        if (errorNo == 0)
        {
            offset += 4;
            exchangedCardId = BitConverter.ToUInt32(buffer, offset);
            isGetHonorshopExchangeRes = true;
        }
        else
        {
            exchangedCardId = 0;
            isGetError = true;
        }
    }

    /// <summary>
    /// Bodyless request whose reply is handled by OnReset.
    /// </summary>
    public void SendResetMsg()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CLEAR_CHALLENGE_TIME_P, null);
        Debug.Log("发送请求重置消息包至服务器");
    }

    /// <summary>
    /// The error code is stored, but isReset is raised whatever its value and isGetError is not, so
    /// a reader has to check errorNo to tell success from failure.
    /// </summary>
    public void OnReset(byte[] buffer)
    {
        int offset = 0;
        errorNo = BitConverter.ToUInt32(buffer, offset);

        isReset = true;
    }
    #endregion


}
