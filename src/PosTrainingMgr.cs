/*
 * Keeps the state of a position training screen in a lazily created singleton: the player cards
 * picked as training material, the position being trained, and a preview of the experience and
 * levels they would add. Selection calls fill the two ID lists. GetGrowExpAndLevel turns the
 * selection into m_curGrow using the level-up tables, and SendPosTrainPack writes the position and
 * the selected IDs into a game-server packet. The constructor registers OnGetPosTrainInfo as the
 * network callback; it parses the reply, collects the consumed card IDs and records the error
 * code. bHasSendTrainRequest blocks a second send until that reply is handled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PosTrainingMgr
{
    /// <summary>
    /// Created on the first GetInstance call; DisposeInstance clears it, so the next call builds a
    /// fresh instance and registers the network callback again.
    /// </summary>
    private static PosTrainingMgr _instance;

    RoleManager m_roleManager;

    public List<ulong> m_selectPlayerList;      //选择的球员ID列表
    public List<ulong> m_purplePlayerList;      //选择的紫色球员ID列表
    public uint m_totalCostMoney;           //总消耗货币数量

    public uint m_curLevelValue;            //当前等级
    public uint m_curExpValue;              //当前经验值
    public uint m_curRequiredExpValue;      //当前升级所需经验值总量

    /// <summary>
    /// Preview filled by GetGrowExpAndLevel; ClearSelectedPlayer zeroes both of its fields.
    /// </summary>
    public PosTrainGrowExpLevel m_curGrow;  //当前增加的经验

    public bool isClick = false;

    //记录选择的球员卡的ID
    public ulong m_curSelectCardId;

    //记录上一次选择的球员数
    public int lastSelectNum = 0;

    /// <summary>
    /// Position ID used by GetGrowExpAndLevel and SendPosTrainPack, both of which cast it to byte.
    /// </summary>
    private int curSpecialPos;
    private uint lastExp;
    private ushort lastLevel;

    /// <summary>
    /// Set by SendPosTrainPack and cleared in OnGetPosTrainInfo; while it is true, further sends
    /// return early.
    /// </summary>
    public bool bHasSendTrainRequest = false;

    //训练成功后消耗的球员ID列表
    public List<ulong> trainSuccessCostPlayerIdList;
    
    public bool bServerDeleteCostPlayerList = false;     

    public PosTrainingMgr()
    {
        init();
    }

    public static PosTrainingMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PosTrainingMgr();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        _instance = null;
    }

    public void SetSpecialPos(int pos)
    {
        curSpecialPos = pos;
    }

    public int GetSpecialPos()
    {
        return curSpecialPos;
    }

    /// <summary>
    /// Starts at -1; OnGetPosTrainInfo sets it to 0 on success or to the server's nonzero code.
    /// </summary>
    private int m_errorNo = -1;

    public void SetErrorNum(int errorNum)
    {
        m_errorNo = errorNum;
    }

    public int GetErrorNum()
    {
        return m_errorNo;
    }

    public void SetLastExp(uint exp)
    {
        lastExp = exp;
    }

    public uint GetLastExp()
    {
        return lastExp;
    }

    public void init()
    {
        m_roleManager = RoleManager.getInstance();
        m_selectPlayerList = new List<ulong>();
        m_purplePlayerList = new List<ulong>();
        // The handler is assigned rather than added, so the most recently built instance replaces
        // any earlier one as the receiver of replies.
        NetWorkManager.GetInstance().OnGetPOSTrainInfo = OnGetPosTrainInfo;

        trainSuccessCostPlayerIdList = new List<ulong>();
    }

    //获取球队要求的职位列表
    public PositionTrain_BaseInfo GetPosInfoByID(byte posID)
    {
        List<PositionTrain_BaseInfo> posList = m_roleManager.m_PosInfo;
        int iCount = posList.Count;
        for (int index = 0; index < iCount; ++index)
        {
            PositionTrain_BaseInfo tmpInfo = posList[index];
            if (tmpInfo.postionID.Equals(posID))
            {
                return posList[index];
            }
        }
        // When no entry matches, a default-constructed info is returned instead of null, so
        // callers read default fields such as level.
        return new PositionTrain_BaseInfo();
    }

    //设置最新的对应的职位
    public void SetPosInfoByID(byte posID, PositionTrain_BaseInfo info)
    {
        List<PositionTrain_BaseInfo> posList = m_roleManager.m_PosInfo;
        int iCount = posList.Count;
        for (int index = 0; index < iCount; ++index)
        {
            PositionTrain_BaseInfo tmpInfo = posList[index];
            if (tmpInfo.postionID.Equals(posID))
            {
                // Replaces every entry with a matching ID, not only the first one.
                posList[index] = info;
            }
        }
    }

    //添加选择的球员
    public void AddSelectedPlayer(ulong playerId)
    {
        // Records the count before the change; for example, adding a third card leaves
        // lastSelectNum at 2.
        lastSelectNum = m_selectPlayerList.Count;
        m_selectPlayerList.Add(playerId);
        TeamPlayerInfo tmpTeamInfo = RoleManager.getInstance().GetTeamPlayerByID(playerId);
        PlayerInfoBase info = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(tmpTeamInfo.player.PlayerModelID);
        if (info.quality >= 4)      //球员的品质颜色大于等于4紫色
        {
            m_purplePlayerList.Add(playerId);
        }
    }

    //删去选择的球员
    public void DelSelectedPlayer(ulong playerId)
    {
        lastSelectNum = m_selectPlayerList.Count;
        // Remove on an absent ID does nothing, so deleting a non-purple card leaves the purple
        // list unchanged.
        m_selectPlayerList.Remove(playerId);
        m_purplePlayerList.Remove(playerId);
    }

    //清空已选择球员
    public void ClearSelectedPlayer()
    {
        m_selectPlayerList.Clear();
        m_purplePlayerList.Clear();

        m_curGrow.growExp = 0;
        m_curGrow.growLevel = 0;
    }

    public int GetSelectedCount()
    {
        return m_selectPlayerList.Count;
    }

    public int GetSelectPurpleCount()
    {
        return m_purplePlayerList.Count;
    }

    public uint GetTotalCost()
    {
        return m_totalCostMoney;
    }

    public void SetTotalCost(uint cost)
    {
        m_totalCostMoney = cost;
    }

    //计算增加的经验和等级
    public void GetGrowExpAndLevel()
    {
        // Rebuilt from zero on each call, so the result reflects only the current selection.
        m_curGrow = new PosTrainGrowExpLevel();

        foreach (ulong playerId in m_selectPlayerList)
        {
            TeamPlayerInfo tmpTeamInfo = RoleManager.getInstance().GetTeamPlayerByID(playerId);
            PlayerInfoBase info = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(tmpTeamInfo.player.PlayerModelID);
            // A level and quality with no matching row give a zero-level row from
            // GetPlayerUpgradeInfoByLvQuality.
            Player_lvup_info playerUpInfo = GetPlayerUpgradeInfoByLvQuality(tmpTeamInfo.player.PlayerLv, (byte)info.quality);
            m_curGrow.growExp += playerUpInfo.position_exp;
        }

        PositionTrain_BaseInfo posInfo = GetPosInfoByID((byte)curSpecialPos);
        // Example: 30 gained plus 50 current gives 80. If the next level needs 60, growLevel
        // becomes 1 with 20 left, and a following requirement of 20 or more stops the loop.
        uint tmpExp = m_curGrow.growExp + m_curExpValue;
        // Exits through the break once the remaining experience no longer strictly exceeds the
        // requirement of level posInfo.level plus the levels gained so far.
        while (tmpExp >= 0)
        {
            Position_lvup_info posLvUpInfo = StandardDataScript.GetInstance().GetPosLvUpInfoByIDLv((byte)curSpecialPos, (uint)posInfo.level + (uint)m_curGrow.growLevel);
            uint requiredExp = posLvUpInfo.required_exp;
            if (tmpExp > requiredExp)
            {
                m_curGrow.growLevel++;
                tmpExp -= requiredExp;
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Linear search of the quality's table for an exact level match.
    /// </summary>
    public Player_lvup_info GetPlayerUpgradeInfoByLvQuality(uint level, byte quality)
    {
        List<Player_lvup_info> tmpInfoList = StandardDataScript.GetInstance().GetAllPlayerLvUpInfoListByQuality(quality);
        foreach (Player_lvup_info playerLvUpInfo in tmpInfoList)
        {
            if (playerLvUpInfo.player_lv == level)
            {
                return playerLvUpInfo;
            }
        }
        Player_lvup_info retInfo = new Player_lvup_info();
        retInfo.player_lv = 0;
        return retInfo;
    }

    //发送位置特训打包数据
    public void SendPosTrainPack()
    {
        // Guards against duplicate sends; the flag is reset when the reply is handled.
        if (!bHasSendTrainRequest)
        {
            bHasSendTrainRequest = true;
        }
        else return;

        GuideDataManager.GetInstance().ClickTriggerNextGuide();

        byte posIndex = (byte)GetSpecialPos();
        PositionTrain_BaseInfo tmpInfo = GetPosInfoByID(posIndex);

        NetBitStream stream = new NetBitStream();
        byte[] buffer = new byte[1024];
        buffer.Initialize();

        // Fixed value at offset 0. The body length is written at offset 4 later, so the opcode
        // starts at offset 6.
        BitConverter.GetBytes(305419896).CopyTo(buffer, 0);
        int offset = 0;
        offset += 6;
        
        BitConverter.GetBytes((short)GLOBAL_OPCODE.CG_POSITION_TRAIN).CopyTo(buffer, offset);
        offset += 2;      //消息码

        BitConverter.GetBytes((short)posIndex).CopyTo(buffer, offset);
        offset += 1;      //训练的职位号

        int costedPlayerCount = GetSelectedCount();
        // A 4-byte count, followed by one 8-byte card ID for each selected player.
        BitConverter.GetBytes(costedPlayerCount).CopyTo(buffer, offset);
        offset += 4;        //消耗的球员个数
        foreach (ulong playerId in m_selectPlayerList)
        {
            BitConverter.GetBytes(playerId).CopyTo(buffer, offset);
            offset += 8;        //球员卡片ID
        }

        // Stores the size of everything after the first four bytes; with one selected card, offset
        // reaches 21 and 17 is stored, matching BodyLength.
        if (offset >= 4)
        {
            BitConverter.GetBytes((ushort)(offset - 4)).CopyTo(buffer, 4);
        }
        else return;

        stream.BYTES = buffer;
        stream.BodyLength = offset - 4;

        NetWorkManager.GetInstance().SendToGameServer(stream);
        Debug.Log("发送位置训练-消耗球员卡片的消息包至服务器");
    }

    /// <summary>
    /// Reply layout: a 4-byte error code, then, on success, a 2-byte count and that many 8-byte
    /// consumed card IDs.
    /// </summary>
    public void OnGetPosTrainInfo(byte[] buffer)
    {
        int offset = 0;
        int error = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        if (error == 0)             //位置特训成功
        {
            Debug.Log("位置特训成功");
            short costCardCount = BitConverter.ToInt16(buffer, offset);
            offset += 2;
            for (int index = 0; index < costCardCount; ++index)         //位置特训成功后消耗的球员ID列表
            {
                ulong playerId = BitConverter.ToUInt64(buffer, offset);
                offset += 8;
                // The list is only appended to here, so IDs from earlier replies remain in it.
                trainSuccessCostPlayerIdList.Add(playerId);
            }
            SetErrorNum(0);
        }
        else                    //位置特训失败
        {
            Debug.Log("位置特训失败");
            SetErrorNum(error);
        }

        // Reset on both outcomes so another training request can be sent.
        bHasSendTrainRequest = false;
    }
}
