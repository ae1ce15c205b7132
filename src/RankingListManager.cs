/*
 * Requests ranking pages from the game server and parses the replies into per-category lists of
 * PlayerInfo rows. The constructor registers GetRankingListInfo as the network callback. That
 * handler appends rows to the list of whichever curInfoType is current when the reply arrives, so
 * the category must be set before the request. The UI polls and resets the flags isReceivedMsg,
 * isGetRankingListInfo and isGetAll.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RankingListManager : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	#region 数据查询

    public bool isGetRankingListInfo = false;
    public bool isGetAll = false;
    public PlayerRankInfoType curInfoType = PlayerRankInfoType.RANK_LV;
    public uint rank = 0;
    public uint value = 0;

	//存储当前显示的排行榜信息
	public Dictionary<PlayerRankInfoType, List<PlayerInfo>> listDic = new Dictionary<PlayerRankInfoType, List<PlayerInfo>>();
	
	//请求排行榜信息
	public void RequestRankingListInfo(short num, short type)
	{
		// The request body is 4 bytes: a 2-byte page number, then a 2-byte category.
		byte[] buffer = new byte[4];
		int offset = 0;
		
		BitConverter.GetBytes(num).CopyTo(buffer, offset);
		offset += 2;

        BitConverter.GetBytes(type).CopyTo(buffer, offset);
		
		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_PLAYER_RANKINFO_P, buffer);
		
		Debug.Log("请求排行榜信息");
	}

    public bool isReceivedMsg = false;
	
	//接收到排行榜信息
	public void GetRankingListInfo(byte[] buffer)
	{
        // Set for every reply, errors included, so the UI can remove its blocking layer.
        isReceivedMsg = true;
		int offset = 0;
		uint error;
		
		error = BitConverter.ToUInt32(buffer, offset);
		offset += 4;

		if (error == 0)
		{
            if (!listDic.ContainsKey(curInfoType))
            {
                List<PlayerInfo> list = new List<PlayerInfo>();
                listDic.Add(curInfoType, list);
            }

			short infoNum;
			
			infoNum = BitConverter.ToInt16(buffer, offset);
			offset += 2;

            // rank and value describe the requesting player's own standing, which the UI shows in
            // its Self area.
            rank = BitConverter.ToUInt32(buffer, offset);
			offset += 4;

            value = BitConverter.ToUInt32(buffer, offset);
			offset += 4;
			
			infoNum = buffer[offset];
			offset += 2;
			
			for (int i = 0; i < infoNum; i++)
			{
				PlayerInfo newInfo = new PlayerInfo();
				
				newInfo.id = BitConverter.ToInt64(buffer, offset);
				offset += 8;
				
                newInfo.chapterNum = BitConverter.ToUInt32(buffer, offset);
				offset += 4;
				
				newInfo.level = BitConverter.ToUInt16(buffer, offset);
				offset += 2;
				
				// Names are fixed 30-byte UTF-8 fields; GetString keeps any trailing zero bytes as
				// characters, and the result then goes through RemoveZero.
				byte[] temp = new byte[30];
				System.Buffer.BlockCopy(buffer, offset, temp, 0, 30);
				newInfo.name = System.Text.Encoding.UTF8.GetString(temp);
				newInfo.name = PublicFunction.GetInstance().RemoveZero(newInfo.name);
				offset += 30;
				
				newInfo.vipLevel = BitConverter.ToUInt32(buffer, offset);
				offset += 4;
				
				newInfo.rank = BitConverter.ToUInt32(buffer, offset);
				offset += 4;
				
				newInfo.captainId = BitConverter.ToUInt32(buffer, offset);
				offset += 4;

				newInfo.strenth = BitConverter.ToUInt32(buffer, offset);
				offset += 4;
				
				newInfo.otherValue = BitConverter.ToUInt32(buffer, offset);
				offset += 4;
				
				newInfo.member = new uint[5];

                // Each of the five member entries takes 8 bytes, and only the first 4 are kept.
                for (int j = 0; j < 5; j++)
				{
					newInfo.member[j] = BitConverter.ToUInt32(buffer, offset);
					offset += 4;
					
					uint quality = BitConverter.ToUInt32(buffer, offset);
					offset += 4;
				}

                newInfo.addMore = false;

                listDic[curInfoType].Add(newInfo);
			}

            isGetAll = false;
            // The category counts as complete when a page holds no rows or the list reaches 500;
            // for example, 480 stored plus a page of 20 makes 500.
            if (infoNum == 0 || listDic[curInfoType].Count >= 500)
            {
                isGetAll = true;
            }

            isGetRankingListInfo = true;
		}
	}

    public struct PlayerInfo
    {
        public long id;
        public uint chapterNum;
        public ushort level;
        public string name;
        public uint vipLevel;
        public uint rank;
        public uint captainId;
        public uint strenth;
        public uint otherValue;
        public uint[] member;
        public bool addMore;
        /// <summary>
        /// Orders by ascending rank and fits the Comparison delegate shape.
        /// </summary>
        public static int compare(PlayerInfo player1, PlayerInfo player2)
        {
            return player1.rank.CompareTo(player2.rank);
        }
    }
	#endregion
	
    private static RankingListManager m_instance = null;
    public static RankingListManager GetInstance()
    {
        if (ReferenceEquals(m_instance, null))
        {
            m_instance = new RankingListManager();
        }
        return m_instance;
    }
    public static void DisposeInstance()
    {
        m_instance = null;
    }

    public RankingListManager()
    {
        NetWorkManager.GetInstance().OnGetRankingListInfo = GetRankingListInfo;
    }
}
