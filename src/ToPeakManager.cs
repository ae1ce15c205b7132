/*
 * Keeps the client's state for a level-climbing mode: remaining challenges and resets, highest and
 * current level, and sweep start, length and end. GetInstance creates one shared manager on first
 * use. Its constructor assigns the four reply handlers on NetWorkManager with =, replacing
 * whatever was there. DisposeInstance clears only the static reference. Each Send method fires a
 * request without waiting, and each reply handler reads fixed-offset fields and sets
 * isReceivedMsg, plus other flags that callers poll.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class ToPeakManager {

    PVPManager PVPMgrIns;
    
    //剩余挑战次数
    public int restChallengeCount;

    //剩余重置次数
    public int restResetCount = 2;

    //当前所通过的最高关
    public int topLevel;

    //当前关
    public int curLevel;

    //奖励
    public int reward;


    public bool isGetPeakRoadInfoFinish;

    public List<Peak_Road_Level_Info> levelInfoList = new List<Peak_Road_Level_Info>();

    public uint sweepBeginTime;
    public uint sweepDurationTime;
    public uint sweepEndTime;

    public bool isSweeping;

    public bool isDataLoaded;

    public bool isEnterPveScene;
    public bool isOver;

    public bool isReceivedMsg;

    NetWorkManager m_netManager;

    public ToPeakManager()
    {
        PVPMgrIns = PVPManager.GetInstance();

        m_netManager = NetWorkManager.GetInstance();
        m_netManager.OnGetPeakRoadInfo = new NetWorkManager.GC_GET_PEAK_ROAD_INFO(GetPeakRoadInfo);
        m_netManager.OnGetPeakRoadSweepInfo = new NetWorkManager.GC_GET_PEAK_ROAD_SWEEP_INFO(GetSweepInfo);
        m_netManager.OnGetPeakRoadChallengeInfo = new NetWorkManager.GC_GET_PEAK_ROAD_CHALLENGE_INFO(GetPeakRoadChallengeInfo);
        m_netManager.OnGetPeakRoadResetInfo = new NetWorkManager.GC_GET_PEAK_ROAD_RESET_INFO(GetPeakRoadResetInfo);
    }

    private static ToPeakManager m_instance = null;
    public static ToPeakManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new ToPeakManager();
        }
        return m_instance;
    }

    /// <summary>
    /// 对象实例的释放
    /// </summary>
    public static void DisposeInstance()
    {
        m_instance = null;
    }

    //重置按钮
    public void OnReset()
    {
        // A reset is sent only while restResetCount is above 0, and the count drops at once
        // instead of after the reply; a failed reply does not restore it, though the next info
        // reply overwrites it.
        if (restResetCount > 0)
        {
            SendRequestReset();
            restResetCount--;
        }

    }

    //进行挑战
    public void OnChallenge()
    {
        // Level and exp are stored on the PVP manager before the request goes out; the level is
        // narrowed to 16 bits.
        PVPMgrIns.PerLevel = (UInt16)RoleManager.getInstance().GetGroupLv();

        PVPMgrIns.PerExp = RoleManager.getInstance().GetGroupExp();

        SendRequestChallenge();
    }

    //一键扫荡
    public void OnSweep()
    {
        // 发送给服务器消息
        SendRequestSweep();
    }

    #region 获取&重置

    //请求巅峰之路信息
    public void SendRequestPeakRoadInfo()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_REPEAK_ROAD_INFO_P);
        Debug.Log("发送请求巅峰之路信息的消息包至服务器");
    }

    //接受巅峰之路信息
    public void GetPeakRoadInfo(byte[] buffer)
    {
        isReceivedMsg = true;
        // Info reply: four 16-bit values (challenges, resets, top level, current level), then a
        // 32-bit sweep start, 12 bytes in all.
        int offset = 0;

        //剩余挑战次数
        restChallengeCount = BitConverter.ToUInt16(buffer, offset);
        offset += 2;
        //剩余重置次数
        restResetCount = BitConverter.ToUInt16(buffer, offset);
        offset += 2;


        //最高关
        topLevel = BitConverter.ToUInt16(buffer, offset);
        offset += 2;

        //上次打到的关
        curLevel = BitConverter.ToUInt16(buffer, offset);
        // Levels above 99 are clamped to 99 and mark the climb as over; isOver is never cleared
        // here, only by a successful reset.
        if (curLevel > 99)
        {
            curLevel = 99;
            isOver = true;
        }
        offset += 2;
        //扫荡开始时间
        sweepBeginTime = BitConverter.ToUInt32(buffer, offset);

        isGetPeakRoadInfoFinish = true;
    }

    //每次登录游戏检查是否正在扫荡
    public void CheckIsSweeping()
    {
        //如果没有收到扫荡开始的回复，并且不是刚打完pvp关卡
        if (!isSweeping && !isEnterPveScene)
        {
            //取得关卡类表
            List<Peak_Road_Level_Info> levelInfoList = StandardDataScript.GetInstance().GetPeakRoadLevelInfoList();

            // The local levelInfoList hides the public field, which this method leaves untouched.
            uint curServerTime = (uint)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);

            //从开始时间到当前时间为止的经过时间
            uint passTime = (uint)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup) - sweepBeginTime;

            //扫荡持续的总时间
            sweepDurationTime = 0;

            // Walks the first topLevel table entries. It sums consume_time into the duration and
            // spends passTime level by level to place curLevel. With times 30, 40 and 50, topLevel
            // 3 and passTime 50: 50 exceeds 30, leaving 20; 20 is under 40, so curLevel becomes 1;
            // the duration is 120. An exact match sets curLevel to i + 1. If passTime outlasts
            // every level, curLevel stays as it was.
            for (int i = 0; i < topLevel && i < levelInfoList.Count; i++)
            {
                sweepDurationTime += levelInfoList[i].consume_time;

                if (passTime > 0)
                {
                    if (passTime == levelInfoList[i].consume_time)
                    {
                        curLevel = i + 1;
                        passTime = 0;
                    }
                    else if (passTime < levelInfoList[i].consume_time)
                    {
                        curLevel = i;
                        passTime = 0;
                    }
                    else
                    {
                        passTime -= levelInfoList[i].consume_time;
                    }
                }
            }

            //计算结束时间
            sweepEndTime = sweepBeginTime + sweepDurationTime;

            //如果当前时间 小于扫荡结束时间，说明正在扫荡
            if (curServerTime < sweepEndTime)
            {
                // isSweeping is set true only here and in the sweep reply; nothing in this class
                // clears it.
                isSweeping = true;
            }
        }
    }

    //请求重置
    public void SendRequestReset()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_REPEAK_ROAD_RESET_P);
        Debug.Log("发送请求重置的消息包至服务器");
    }

    //接受返回结果
    public void GetPeakRoadResetInfo(byte[] buffer)
    {
        isReceivedMsg = true;

        int offset = 0;

        //返回的错误信息（0 为正常请求，回 其他 为出错信息）
        uint errorCode = BitConverter.ToUInt32(buffer, offset);

        // Only the 4-byte error code is read; on failure nothing changes beyond isReceivedMsg. On
        // success curLevel returns to 0, isOver clears and isGetPeakRoadInfoFinish is raised as
        // after an info reply.
        if (errorCode == 0)
        {
            restChallengeCount--;

            restChallengeCount = 2;
            //重置当前关卡为0
            curLevel = 0;
            isGetPeakRoadInfoFinish = true;
            isOver = false;
        }
    }
    #endregion

    #region 快速挑战

    public void SendRequestSweep()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_REPEAK_ROAD_QUICK_CHALLENGE_P);
        Debug.Log("发送请求扫荡的消息包至服务器");
    }

    public void GetSweepInfo(byte[] buffer)
    {
        isReceivedMsg = true;

        // Sweep reply: a 32-bit status, start time and duration. The times and end are stored even
        // when status is non-zero; only isSweeping depends on success.
        int offset = 0;

        //如果状态是 0：表示快速挑战成功 ; 其他情况表示出错
        uint status = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        //快速挑战开始时间
        sweepBeginTime = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        sweepDurationTime = BitConverter.ToUInt32(buffer, offset);
        sweepEndTime = sweepBeginTime + sweepDurationTime;

        if (status == 0)
        {
            isSweeping = true;
        }
    }
    #endregion

    #region 开始挑战
    //发送请求开始挑战
    public void SendRequestChallenge()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_REPEAK_ROAD_CHALLENGE_P);
        Debug.Log("发送请求挑战的消息包至服务器");
    }

    public void GetPeakRoadChallengeInfo(byte[] buffer)
    {
        isReceivedMsg = true;
        int offset = 0;
        // Challenge reply: a 32-bit status, a 16-bit win flag, a 16-bit level, then a 100-byte
        // UTF-8 path, 108 bytes at least, or BlockCopy throws.
        uint status = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        int winOrLose = BitConverter.ToInt16(buffer, offset);
        offset += 2;

        // curLevel and its 99 clamp are applied before status is checked, so a failed reply still
        // moves the current level.
        curLevel = BitConverter.ToInt16(buffer, offset);

        if (curLevel > 99)
        {
            curLevel = 99;
            isOver = true;
        }

        offset += 2;


        byte[] warTextPathBytes = new byte[100];
        Buffer.BlockCopy(buffer, offset, warTextPathBytes, 0, 100);
        String warTextpath = System.Text.Encoding.UTF8.GetString(warTextPathBytes);

        warTextpath = PublicFunction.GetInstance().RemoveZero(warTextpath);
        if (status == 0)
        {
            //胜负
            if (winOrLose == 0)
            {
                // A win flag of 0 costs one challenge; any other value counts as a win and raises
                // topLevel to curLevel when that is higher.
                restChallengeCount--;
            }
            //战斗胜利
            else
            {
                topLevel = curLevel > topLevel ? curLevel : topLevel;
            }

            //进入战斗界面
            if (warTextpath != String.Empty)
            {
                StandardDataScript.GetInstance().isLoadWarText = true;
                StandardDataScript.GetInstance().WarTextPath = warTextpath;
                // isEnterPveScene makes CheckIsSweeping skip its recalculation; nothing in this
                // class clears it.
                isEnterPveScene = true;
            }

        }
    }

#endregion


}
