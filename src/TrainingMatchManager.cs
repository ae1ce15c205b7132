/*
 * Holds training-match network state in a lazily created singleton whose constructor wires two
 * NetWorkManager callbacks. Requests go out as raw opcodes, and the handlers parse replies by hand
 * into serverPVEInfoList and serverPVEChallenge. Each handler then sets a bool flag, isGetPVEInfo
 * or isPVEChallengeInfo, that readers can check.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class TrainingMatchManager {
    private static TrainingMatchManager _instance = null;
    //Server
    public uint curSelectActivitiyId = 0;//当前选择的活动ID

    public List<GC_GET_PVE_INFO> serverPVEInfoList;
    public bool isGetPVEInfo = false;

    public GC_PVE_CHALLENGE serverPVEChallenge;
    public bool isPVEChallengeInfo = false;

    /// <summary>
    /// Handlers are assigned with '=', replacing whatever callbacks NetWorkManager held before.
    /// </summary>
    public TrainingMatchManager() {
        AddEvent();
    }

    public static TrainingMatchManager GetInstance() {
        if (_instance == null) {
            _instance = new TrainingMatchManager();
        }
        return _instance;
    }

    /// <summary>
    /// Clearing the reference leaves NetWorkManager pointing at the old instance's handlers until
    /// the next GetInstance builds a new one.
    /// </summary>
    public static void DisposeInstance() {
        _instance = null;
    }

    void AddEvent() {
        NetWorkManager.GetInstance().OnGetPVEInfo = new NetWorkManager.GC_GET_PVE_INFO_P(OnGetPVEInfo);
        NetWorkManager.GetInstance().OnChallengePVE = new NetWorkManager.GC_CHALLENGE_PVE_P(OnChallengePVE);
    }

    public void RequestPVEInfo() {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GET_PVE_INFO_P, null);
    }

    /// <summary>
    /// Reply layout is a 2-byte record count followed by 28 bytes per record (4+8+4+4+4+4), so two
    /// records need 58 bytes. BitConverter reads in the machine's byte order. Every reply replaces
    /// the list.
    /// </summary>
    void OnGetPVEInfo(byte[] buffer) {
        this.serverPVEInfoList = new List<GC_GET_PVE_INFO>();
        int start = 0;
        ushort count = System.BitConverter.ToUInt16(buffer, start);
        start += 2;
        for (int i = 0; i < count; i++) {
            GC_GET_PVE_INFO info = new GC_GET_PVE_INFO();
            info.Active_Index = System.BitConverter.ToUInt32(buffer, start);
            start += 4;
            info.team_guid = System.BitConverter.ToUInt64(buffer, start);
            start += 8;
            info.Activities_id = System.BitConverter.ToUInt32(buffer, start);
            start += 4;
            info.times_type = System.BitConverter.ToUInt32(buffer, start);
            start += 4;
            info.Activities_times = System.BitConverter.ToUInt32(buffer, start);
            start += 4;
            info.last_time = System.BitConverter.ToUInt32(buffer, start);
            start += 4;
            serverPVEInfoList.Add(info);
        }
        this.isGetPVEInfo = true;
    }

    /// <summary>
    /// 通过活动ID获取日常活动服务器记录数据
    /// </summary>
    /// <param name="activity_id"></param>
    /// <returns></returns>
    public GC_GET_PVE_INFO GetPVEInfoByActivityId(uint activity_id) {
        // Needs OnGetPVEInfo to have run first, because the list is null before that; an unknown
        // id yields a new default record, not null.
        foreach (GC_GET_PVE_INFO item in this.serverPVEInfoList) {
            if (item.Activities_id == activity_id)
                return item;
        }
        return new GC_GET_PVE_INFO();
    }

    /// <summary>
    /// The payload is the 4-byte difficulty index alone.
    /// </summary>
    public void RequestChallengePVEByDifficultyIndex(uint difficultIndex) {
        byte[] buffer = new byte[4];
        int start = 0;
        System.BitConverter.GetBytes(difficultIndex).CopyTo(buffer, start);
        start += 4;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHALLENGE_PVE_P, buffer);
    }

    /// <summary>
    /// Reply layout is a 4-byte ErrorNo, and only when it is 0 come bSuccess, difficultyID and a
    /// 100-byte UTF-8 name, 110 bytes in all. The flag is set even for an error reply, so readers
    /// should check ErrorNo.
    /// </summary>
    void OnChallengePVE(byte[] buffer) {
        serverPVEChallenge = new GC_PVE_CHALLENGE();
        int start = 0;
        serverPVEChallenge.ErrorNo = System.BitConverter.ToUInt32(buffer, start);
        start += 4;
        if (serverPVEChallenge.ErrorNo == 0) {
            serverPVEChallenge.bSuccess = System.BitConverter.ToInt16(buffer, start);
            start += 2;
            serverPVEChallenge.difficultyID = System.BitConverter.ToUInt32(buffer, start);
            start += 4;
            byte[] challenge_game_log = new byte[100];
            System.Buffer.BlockCopy(buffer, start, challenge_game_log, 0, 100);
            string game_log_name = Encoding.UTF8.GetString(challenge_game_log);
            serverPVEChallenge.game_log_name = PublicFunction.GetInstance().RemoveZero(game_log_name);
            if (serverPVEChallenge.game_log_name != null) {
                StandardDataScript.GetInstance().isLoadWarText = true;
                StandardDataScript.GetInstance().WarTextPath = serverPVEChallenge.game_log_name;
                Debug.LogWarning("训练赛战斗文件路径：" + StandardDataScript.GetInstance().WarTextPath);
            }
        }
        this.isPVEChallengeInfo = true;
    }
}
