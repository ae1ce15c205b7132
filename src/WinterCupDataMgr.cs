/*
 * Holds the client's winter cup state and decodes its server packets. One shared instance is
 * created on the first GetInstance call, and its constructor binds three network callbacks. The
 * bracket and ranking packets arrive through the public OnGolednCupInfo and
 * OnGoldenCupRankingInfo. The decoders fill the entrant list and one guid list per stage, and they
 * raise the INI, IRI and IRW flags that screens poll. Query methods find the latest stage, the
 * player's paired opponent and whether the player is out, and the send methods put that opponent's
 * guid on the wire.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 冬季杯赛管理类
/// </summary>
public class WinterCupDataMgr
{
    private NetWorkManager m_netManager;
    private RoleManager roleMgr;
    private gold_cup_info m_winterCupInfo;      //杯赛界面信息
    public win_gold_cup_info m_winInfo;   //胜利界面信息
    public gold_cup_intergral_info m_wgc_intergral_info;  //冬季杯赛的排行榜数据

    /// <summary>
    /// Starts at 0xFF and is overwritten by stage packets; its value both selects the stage list
    /// and gives how many guids those packets carry.
    /// </summary>
    private ushort iType = 0xFF;            //杯赛在哪个阶段
    /// <summary>
    /// 1 means out and 0 means still in; the two stage decoders set it together with whether_out.
    /// </summary>
    private ushort isOut;            //自己是否已经出局
    /// <summary>
    /// Set true here when a challenge reply carries non-empty text, at the same time as the war
    /// text path is handed to StandardDataScript.
    /// </summary>
    public bool getRequestChallenge = false;  //是否需要请求挑战比赛 只有新的比赛才需要


    private bool isNewInfo = false;       //是否收到数据包  用于显示
    private bool IsRequestInfo = false;
    private bool IsReward = false;     //是否领取过比赛奖励

    public ushort ITYPE { get { return iType; } set { iType = value; } }
    public ushort ISOUT { get { return isOut; } set { isOut = value; } }
    public bool INI { get { return isNewInfo; } set { isNewInfo = value; } }
    public bool IRI { get { return IsRequestInfo; } set { IsRequestInfo = value; } }

    public bool IRW { get { return IsReward; } set { IsReward = value; } }


    //单例模式
    private static WinterCupDataMgr _instance = null;
    public static WinterCupDataMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new WinterCupDataMgr();
            Debug.Log("冬季杯赛数据");
        }
        return _instance;
    }

    /// <summary>
    /// Clears the bracket data, the win data and the INI flag; the ranking data and the other flags
    /// keep their values.
    /// </summary>
    public void Reset()
    {
        INI = false;
        m_winterCupInfo.init();
        m_winInfo.Init();
    }

    public static void DisposeInstance()
    {
        // Dropping the reference makes the next GetInstance build a fresh manager, whose
        // constructor binds the network callbacks again.
        _instance = null;
    }
    public WinterCupDataMgr()
    {
        m_winterCupInfo = new gold_cup_info();
        m_winInfo = new win_gold_cup_info();
        m_wgc_intergral_info = new gold_cup_intergral_info();

        m_netManager = NetWorkManager.GetInstance();
        roleMgr = RoleManager.getInstance();
        // Plain assignment replaces whatever handler the network manager held, so the most
        // recently built instance receives these packets.
        m_netManager.OnGoldenCupStart = new NetWorkManager.GC_GOLD_CUP_START_P(OnGolednCupStart);
        m_netManager.OnStartGoldenCup = new NetWorkManager.GC_START_GOLD_CUP_P(OnStartGoldenCup);
        m_netManager.OnWinGoldenCup = new NetWorkManager.GC_WIN_GOLD_CUP_P(OnWinGoldenCup);
    }

    /// <summary>
    /// 请求冬季杯赛的界面数据
    /// </summary>
    public void WinterGoldenCupReset()
    {
        m_netManager.SendToGameServer(GLOBAL_OPCODE.CG_GOLD_CUP_START_P, null);
        Debug.Log("请求黄金杯赛的消息");
    }

    /// <summary>
    /// 请求冬季杯赛的排名消息
    /// </summary>
    public void WinterGoldenCupRankingRequest()
    {
        m_netManager.SendToGameServer(GLOBAL_OPCODE.CG_GOLD_CUP_INTERGRAL_P, null);
        Debug.Log("请求黄金杯赛的排名消息");
    }
    /// <summary>
    /// 挑战对手
    /// </summary>
    public void ChallengeRival()
    {
        // The request body is only the opponent's 8-byte guid, written by BitConverter in the
        // platform's byte order.
        byte[] buffer = new byte[8];
        gold_cup_team_info info = getRivalIndex();
        // index -1 is the not-found marker from getRivalIndex, so nothing is sent when no opponent
        // can be resolved.
        if (info.index < 0) return;
        BitConverter.GetBytes(info.playerguid).CopyTo(buffer, 0);
        m_netManager.SendToGameServer(GLOBAL_OPCODE.CG_START_GOLD_CUP_P, buffer);
        Debug.Log("挑战对手" );

    }

    /// <summary>
    /// 直接胜利
    /// </summary>
    public void WinRival()
    {
        byte[] buffer = new byte[8];
        BitConverter.GetBytes(getRivalIndex().playerguid).CopyTo(buffer, 0);
        m_netManager.SendToGameServer(GLOBAL_OPCODE.CG_WIN_GOLD_CUP_P, buffer);
        Debug.Log("直接赢对手");
    }

    /// <summary>
    /// 请求挑战结果
    /// </summary>
    /// <param name="buffer"></param>
    private void OnStartGoldenCup(byte[] buffer)
    {
        // Layout: 4-byte result, 8-byte value, 100-byte UTF-8 text, 2-byte stage value, then one
        // 8-byte guid per unit of the stage value; the stage value sits at offset 112 and the
        // guids start at 114.
        int offset = 0;
        uint result = BitConverter.ToUInt32(buffer, offset); offset += 4;
        // A non-zero result stops decoding and leaves all state unchanged.
        if (result != 0) return;
        ulong content = BitConverter.ToUInt64(buffer, offset); offset += 8;
        byte[] str = new byte[100];
        Buffer.BlockCopy(buffer, offset, str, 0, 100); offset += 100;
        string warTex = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(str));
        ushort num = BitConverter.ToUInt16(buffer, offset); offset += 2;
        ITYPE = num;
        // The stage's list is emptied before it is refilled, so a repeated packet replaces the
        // list instead of appending to it.
        if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_8)
        {
            m_winterCupInfo.ls_TheFinalEight.Clear();
        }
        else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_4)
        {
            m_winterCupInfo.ls_SemiFinal.Clear();
        }
        else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_2)
        {
            m_winterCupInfo.ls_FinalS.Clear();
        }
        else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_1)
        {
            m_winterCupInfo.ls_Winner.Clear();
        }
        // The loop count is the stage value itself; for example, a stage value of 4 reads four
        // guids at offsets 114, 122, 130 and 138.
        for (int i = 0; i < ITYPE; i++)
        {
            ulong id = BitConverter.ToUInt64(buffer, offset); offset += 8;
            if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_8)
            {
                m_winterCupInfo.ls_TheFinalEight.Add(id);
            }
            else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_4)
            {
                m_winterCupInfo.ls_SemiFinal.Add(id);
            }
            else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_2)
            {
                m_winterCupInfo.ls_FinalS.Add(id);
            }
            else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_1)
            {
                m_winterCupInfo.ls_Winner.Add(id);
            }
        }
        // Starts as out and flips to in only if the player's guid appears in the stage list that
        // was just decoded.
        ushort isout = 1;
        List<ulong> lst = getRaceInfoByType(ITYPE);
        foreach (ulong item in lst)
        {
            if (item == (ulong)roleMgr.m_userInfo.characterGuid)
            {
                isout = 0;
                break;
            }
        }
        // The final stage marks the player as out even when listed, which makes NewOrEndRace treat
        // the cup as finished.
        if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_1) //如果是冠军直接赋值
        {
            m_winterCupInfo.whether_out = 1;
            ISOUT = 1;
        }else
        {
            m_winterCupInfo.whether_out = isout;
            ISOUT = isout;
        }
        // Empty text after RemoveZero means there is no war text; otherwise the path goes to
        // StandardDataScript and a challenge request is flagged.
        if (warTex != string.Empty)
        {
            StandardDataScript.GetInstance().isLoadWarText = true;
            StandardDataScript.GetInstance().WarTextPath = warTex;
            getRequestChallenge = true;
        }
    }

    /// <summary>
    /// 收到胜利奖励
    /// </summary>
    /// <param name="buffer"></param>
    private void OnWinGoldenCup(byte[] buffer)
    {
        // Layout: 4-byte result, 8-byte player id, 2-byte reward count, then 9 bytes per reward (1
        // type, 4 item id, 4 count), followed by the same stage value and guid list as the
        // challenge reply. With 2 rewards the stage value sits at 14 + 18 = 32.
        int offset = 0;
        uint result = BitConverter.ToUInt32(buffer, offset); offset += 4;
        if (result != 0) return;
        // Init clears the previous rewards before the new ones are appended.
        m_winInfo.Init();
        m_winInfo.PlayerId = BitConverter.ToUInt64(buffer, offset); offset += 8;
        m_winInfo.rewardNum = BitConverter.ToUInt16(buffer, offset); offset += 2;
        for (ushort i = 0; i < m_winInfo.rewardNum; i++)
        {
            win_gold_list info = new win_gold_list();
            info.type = buffer[offset]; offset++;
            info.ItemId = BitConverter.ToUInt32(buffer, offset); offset += 4;
            info.Num = BitConverter.ToInt32(buffer, offset); offset += 4;
            m_winInfo.ls_item.Add(info);
        }
        ushort num = BitConverter.ToUInt16(buffer, offset); offset += 2;
        ITYPE = num;
        if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_8)
        {
            m_winterCupInfo.ls_TheFinalEight.Clear();
        }
        else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_4)
        {
            m_winterCupInfo.ls_SemiFinal.Clear();
        }
        else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_2)
        {
            m_winterCupInfo.ls_FinalS.Clear();
        }
        else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_1)
        {
            m_winterCupInfo.ls_Winner.Clear();
        }
        for (int i = 0; i < ITYPE; i++)
        {
            ulong id = BitConverter.ToUInt64(buffer, offset); offset += 8;
            if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_8)
            {
                m_winterCupInfo.ls_TheFinalEight.Add(id);
            }
            else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_4)
            {
                m_winterCupInfo.ls_SemiFinal.Add(id);
            }
            else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_2)
            {
                m_winterCupInfo.ls_FinalS.Add(id);
            }
            else if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_1)
            {
                m_winterCupInfo.ls_Winner.Add(id);
            }
        }
        ushort isout = 1;
        List<ulong> lst = getRaceInfoByType(ITYPE);
        foreach (ulong item in lst)
        {
            if (item == (ulong)roleMgr.m_userInfo.characterGuid)
            {
                isout = 0;
                break;
            }
        }
        if (ITYPE == (ushort)GOLD_CUP_TYPE.FIGHT_1)
        {
            m_winterCupInfo.whether_out = 1;
            ISOUT = 1;
        }
        else
        {
            m_winterCupInfo.whether_out = isout;
            ISOUT = isout;
        }
        // Set only after a successful decode; it stays true until some caller clears it.
        IRW = true;
    }

    /// <summary>
    /// 服务器返回冬季杯赛开启
    /// </summary>
    private void OnGolednCupStart(byte[] buffer)
    {
        int offset = 0;
        uint result = BitConverter.ToUInt32(buffer, offset); offset += 4;
        if (result != 0) return;
        // Only the success flag is taken from this packet; nothing after the result is read.
        INI = true;
    }

    /// <summary>
    /// 判断黄金杯赛是否结束或者是新比赛
    /// </summary>
    /// <returns></returns>
    public bool NewOrEndRace()
    {
        // True when there is no entrant list yet, when the player is out (which the final stage
        // forces), or when a winner has been recorded.
        if (m_winterCupInfo.ls_teamInfo.Count == 0 || m_winterCupInfo.whether_out == 1)
        {
            return true;
        }
        else
        {
            if (m_winterCupInfo.ls_Winner.Count != 0) 
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// //返回冬季杯赛比赛玩家对象
    /// </summary>
    /// <returns></returns>
    public List<gold_cup_team_info> getWinterCupTeamInfo()
    {
        return m_winterCupInfo.ls_teamInfo;
    }

    /// <summary>
    /// 获取黄金杯赛排行榜数据数据
    /// </summary>
    /// <param name="buffer"></param>
    public void OnGoldenCupRankingInfo(byte[] buffer)
    {
        // Layout: 2-byte own rank, 4-byte own points, 4-byte count, then 36 bytes per entry (2
        // rank, 8 guid, 20 name, 2 level, 4 points); 3 entries make 10 + 108 = 118 bytes.
        int offset = 0;
        // init empties the previous entries, so each reply replaces the whole board.
        m_wgc_intergral_info.init();
        m_wgc_intergral_info.rank = BitConverter.ToUInt16(buffer, offset); offset += 2;
        m_wgc_intergral_info.intergral = BitConverter.ToUInt32(buffer, offset); offset += 4;
        uint iCount = BitConverter.ToUInt32(buffer,offset); offset += 4;
        // A single 20-byte scratch buffer is reused; each entry overwrites all 20 bytes, so no
        // earlier name carries over into the next.
        byte[] str = new byte[20];
        for (ushort i = 0; i < iCount; i++)
        {
            player_intergral_gold_cup_info itemInfo = new player_intergral_gold_cup_info();
            itemInfo.rank = BitConverter.ToUInt16(buffer,offset);offset += 2;
            itemInfo.guid = BitConverter.ToUInt64(buffer,offset);offset += 8;
            Buffer.BlockCopy(buffer,offset,str,0,20); 
            string nameStr = Encoding.UTF8.GetString(str);
            itemInfo.name = PublicFunction.GetInstance().RemoveZero(nameStr);
            offset += 20;
            itemInfo.lv = BitConverter.ToUInt16(buffer,offset);offset += 2;
            itemInfo.intergral = BitConverter.ToUInt32(buffer,offset);offset += 4;
            m_wgc_intergral_info.ls_playerinfo.Add(itemInfo);
        }
        // Raised only after the list is complete; WGCRankingUI polls this flag and clears it
        // before building rows.
        IRI = true;
    }
    /// <summary>
    /// 获取对手列表
    /// </summary>
    /// <returns></returns>
    public List<ulong> getRivalTeamInfo()
    {
        // Picks the most advanced non-empty stage: finals, then semifinals, then the final eight,
        // and otherwise the full entrant guids; the winner list is not consulted.
        if (m_winterCupInfo.ls_FinalS.Count != 0)
        {
            return m_winterCupInfo.ls_FinalS;
        }
        if (m_winterCupInfo.ls_SemiFinal.Count != 0)
        {
            return m_winterCupInfo.ls_SemiFinal;
        }
        if (m_winterCupInfo.ls_TheFinalEight.Count != 0)
        {
            return m_winterCupInfo.ls_TheFinalEight;
        }
        return m_winterCupInfo.ls_TheTeam;
    }

    /// <summary>
    /// 获取某唯一Id选手的信息
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public gold_cup_team_info getTeamInfoByID(ulong uid)
    {
        // Searches linearly by guid; a miss returns a new record whose index of -1 marks it as not
        // found.
        List<gold_cup_team_info> lst = getWinterCupTeamInfo();
        if (lst.Count != 0)
        {
            foreach (gold_cup_team_info item in lst)
            {
                if (item.playerguid == uid)
                {
                    return item;
                }
            }
        }
        gold_cup_team_info info = new gold_cup_team_info();
        info.index = -1;
        return info;
    }
    /// <summary>
    /// 获取自己数组里面对线的信息
    /// </summary>
    /// <returns></returns>
    public gold_cup_team_info getRivalIndex()
    {
        List<ulong> lst = getRivalTeamInfo();
        if (lst.Count != 0)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i] == (ulong)roleMgr.m_userInfo.characterGuid)
                {
                    // Slots pair as (0,1), (2,3) and so on: an even slot takes the next slot and
                    // an odd slot the previous one, so slot 4 faces 5 and slot 3 faces 2.
                    int j = i % 2 == 0 ? i + 1 : i - 1;
                    return getTeamInfoByID(lst[j]);
                }
            }
        }
        gold_cup_team_info info = new gold_cup_team_info();
        info.index = -1;
        return info;
    }
    /// <summary>
    /// 获取对应类型的战况表
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<ulong> getRaceInfoByType(ushort type)
    {
        if (type == (ushort)GOLD_CUP_TYPE.FIGHT_8)
        {
            return m_winterCupInfo.ls_TheFinalEight;
        }
        else if (type == (ushort)GOLD_CUP_TYPE.FIGHT_4)
        {
            return m_winterCupInfo.ls_SemiFinal;
        }
        else if (type == (ushort)GOLD_CUP_TYPE.FIGHT_2)
        {
            return m_winterCupInfo.ls_FinalS;
        }
        else if (type == (ushort)GOLD_CUP_TYPE.FIGHT_1)
        {
            return m_winterCupInfo.ls_Winner;
        }
        // Unknown stage values get a new empty list, so callers can iterate over the result, but
        // anything added to it is not kept.
        List<ulong> lst = new List<ulong>();
        return lst;
    }

    /// <summary>
    /// 接受冬季杯赛数据
    /// </summary>
    /// <param name="buffer"></param>
    public void OnGolednCupInfo(byte[] buffer)
    {
        // Layout: 2-byte round, 2-byte out flag, three 4-byte values, 2-byte entrant count, 30
        // bytes per entrant (8 guid, 20 name, 2 level), then four blocks, each a 2-byte count
        // followed by 8-byte guids, for the final eight, semifinals, finals and winner.
        int offset = 0;
        // init clears the previous bracket, so this packet replaces it entirely.
        m_winterCupInfo.init();
        m_winterCupInfo.round = BitConverter.ToUInt16(buffer, offset); offset += 2;
        m_winterCupInfo.whether_out = BitConverter.ToUInt16(buffer, offset); offset += 2;
        m_winterCupInfo.new_times = BitConverter.ToUInt32(buffer, offset); offset += 4;
        m_winterCupInfo.integral = BitConverter.ToUInt32(buffer, offset); offset += 4;
        m_winterCupInfo.wind = BitConverter.ToUInt32(buffer, offset); offset += 4;
        ushort teamNum = BitConverter.ToUInt16(buffer, offset); offset += 2;
        byte[] str = new byte[20];
        for (short i = 0; i < teamNum; i++)
        {
            gold_cup_team_info info = new gold_cup_team_info();
            // index is the entrant's position in the packet, counting from 0, so it stays distinct
            // from the -1 not-found marker.
            info.index = i;
            info.playerguid = BitConverter.ToUInt64(buffer, offset); offset += 8;

            Buffer.BlockCopy(buffer, offset, str, 0, 20);
            string nameStr = System.Text.Encoding.UTF8.GetString(str);
            info.name = PublicFunction.GetInstance().RemoveZero(nameStr);
            offset += 20;
            info.lv = BitConverter.ToUInt16(buffer, offset); offset += 2;
            // Each guid also goes into ls_TheTeam, the fallback list that getRivalTeamInfo returns
            // while every stage list is empty.
            m_winterCupInfo.ls_TheTeam.Add(info.playerguid);
            m_winterCupInfo.ls_teamInfo.Add(info);
        }
        // With 2 entrants, this first stage count is read at offset 18 + 60 = 78.
        teamNum = BitConverter.ToUInt16(buffer, offset); offset += 2;
        for (ushort i = 0; i < teamNum; i++)
        {
            ulong uid = BitConverter.ToUInt64(buffer, offset); offset += 8;
            m_winterCupInfo.ls_TheFinalEight.Add(uid);
        }
        teamNum = BitConverter.ToUInt16(buffer, offset); offset += 2;
        for (ushort i = 0; i < teamNum; i++)
        {
            ulong uid = BitConverter.ToUInt64(buffer, offset); offset += 8;
            m_winterCupInfo.ls_SemiFinal.Add(uid);
        }
        teamNum = BitConverter.ToUInt16(buffer, offset); offset += 2;
        for (ushort i = 0; i < teamNum; i++)
        {
            ulong uid = BitConverter.ToUInt64(buffer, offset);
            m_winterCupInfo.ls_FinalS.Add(uid);
            offset += 8;
        }
        teamNum = BitConverter.ToUInt16(buffer, offset); offset += 2;
        for (ushort i = 0; i < teamNum; i++)
        { 
            m_winterCupInfo.ls_Winner.Add(BitConverter.ToUInt64(buffer, offset));
            offset += 8;
        }
    }
}
