/*
 * Keeps the logged-in team's data in one lazily made instance. Its constructor points
 * NetWorkManager's reply callbacks at the private parsers below, which read fixed layouts with
 * running offsets and the Read helpers at the end. The parsers store what they read and raise
 * flags that screens poll. m_AllRole holds each player once; its bInTeam and bSubstitutePlayer
 * flags are kept in step with m_teamPosDic and the bench list, and changes to it run under a lock
 * on the list. sendLoginPacketToServer clears the four login flags, and getAllData turns true only
 * after the team, money, starting five and other players have all been parsed. Lookups that find
 * nothing return empty default values, not null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 角色(球队)数据管理: the logged-in team's own state that every screen reads (team, players,
/// currencies, chapters, gifts...). It sends the character login and parses the team's own
/// data replies, which it takes from NetWorkManager's reply fields when it is made.
/// The handlers run on the socket thread; screens poll the flags.
/// All numbers are little-endian; names are fixed-width UTF-8, NUL-padded.
/// </summary>
public class RoleManager
{
    private static RoleManager _instance = null;

    /// <summary>宾果信息</summary>
    public class BingoInfo
    {
        public uint img_que_id = 0;                                 // 头像队列ID(宾果头像表)
        public List<ushort> bingo_active_status = new List<ushort>();   // 已标记的格子(1-25)
        public List<byte> refresh_record = new List<byte>();        // 五个刷新位当前的格子
        public List<ushort> bingo_Reward = new List<ushort>();      // 已领取的奖励(完成的宾果数)
    }

    public const int TEAM_NAME_LENGTH = 20;     // 球队名字节数
    /// <summary>
    /// 球员记录 53 bytes: uint64 PlayerID, uint32 PlayerModelID, byte PlayerLv,
    /// float Dunk, TwoPoint, ThreePoint, ControlBall, Steal, Rebound, Block, Interference, Speed,
    /// uint16 PlayerValue, byte PlayerStar, byte PlayerLockState.
    /// </summary>
    public const int PLAYER_RECORD_LENGTH = 8 + 4 + 1 + 9 * 4 + 2 + 1 + 1;
    public const int TEAM_POS_NUM = 5;          // 上阵位置数(1-5)

    #region 数据

    public UserInfo m_userInfo;                                             // 玩家信息
    public List<TeamPlayerInfo> m_AllRole = new List<TeamPlayerInfo>();     // 全部球员(含上阵与替补)
    public List<ChapterInfor> m_ChapterInfor = new List<ChapterInfor>();    // 关卡记录
    public List<GC_GIFT_INFO> m_GiftInfoList = new List<GC_GIFT_INFO>();    // 礼包领取记录
    public List<GC_GIFT_INFO> m_PayGiftInfoList = new List<GC_GIFT_INFO>(); // 消费(充值)礼包领取记录
    public List<PositionTrain_BaseInfo> m_PosInfo = new List<PositionTrain_BaseInfo>();    // 位置培养
    public MonthCardData m_monthcardinfo;                                   // 月卡
    public List<Star_Player_Info> m_myStarPlayerList = new List<Star_Player_Info>();      // 明星球员亲密度

    public BingoInfo m_bingoinfo = new BingoInfo();                         // 宾果(每日使命)
    public bingo_flash_info bingoFlash;                                     // 宾果刷新结果
    public uint BingoLightNum = 0;          // 今日标记次数
    public uint BingoFreeFlashNum = 0;      // 今日刷新次数
    public uint BingoFreeResetNum = 0;      // 今日重置次数

    /// <summary>
    /// OnPlayerInfo replaces this map wholesale, and OnChangePlayerInfo edits one position at a
    /// time; a position with no entry reads as an empty PlayerInfo.
    /// </summary>
    private Dictionary<short, UInt64> m_teamPosDic = new Dictionary<short, UInt64>();     // 上阵位置 -> 球员GUID
    /// <summary>
    /// Each bench push swaps in a new dictionary instead of editing this one, so the old contents
    /// are never seen half updated.
    /// </summary>
    private Dictionary<UInt64, float> m_substituteFactorDic = new Dictionary<UInt64, float>();  // 替补球员 -> 属性加成
    /// <summary>
    /// Filled only by SetPlayerSuitInfoByPos, one position at a time.
    /// </summary>
    public Dictionary<byte, Dictionary<uint, Suit_Info>> m_SuitInfoByPos = new Dictionary<byte, Dictionary<uint, Suit_Info>>();   // 上阵位置 -> 套装

    private uint m_money = 0;           // 金币
    private uint m_diamond = 0;         // 钻石
    private uint m_honor = 0;           // 荣誉
    private uint m_soul = 0;            // 球魂
    private uint m_evolve = 0;          // 进化材料
    private uint m_phy = 0;             // 体力
    private uint m_energy = 0;          // 精力
    private uint m_addSpeedCard = 0;    // 加速卡

    private uint m_groupExp = 0;        // 球队经验
    private uint m_totalRecharge = 0;   // 总充值
    private uint m_phyTimes = 0;        // 今日购买体力次数
    private uint m_energyTimes = 0;     // 今日购买精力次数
    private uint m_buyGoldTimes = 0;    // 今日购买金币次数
    private uint m_recePhyTime = 0;     // 上次领取体力时间
    private uint m_continueLoginNum = 0;    // 连续登录天数
    private uint m_totalLoginNum = 0;   // 累计登录天数
    private uint m_todaySendMsgNum = 0; // 今日世界聊天次数
    private uint m_shotGameNum = 0;     // 今日投篮训练次数
    private uint m_curLiveness = 0;     // 当前活跃度
    private uint m_challengeCoolDownCount = 0;  // 今日清除挑战冷却次数
    private uint m_eventChargeNum = 0;      // 活动期间充值
    private uint m_eventChargeNumDaily = 0; // 活动今日充值
    private uint m_eventPayNum = 0;         // 活动期间消费
    private uint m_eventPayNumDaily = 0;    // 活动今日消费

    public uint WGCTIME = 0;                // 今日冬季金杯次数
    public uint MyClubLv = 0;               // 俱乐部等级(0 未加入)
    public uint MyClubContribution = 0;     // 俱乐部贡献
    public uint MyClubCurConstruction = 0;  // 俱乐部建设度
    public uint MyClubLegendScore = 0;      // 传奇任务个人积分
    public uint ClubLegendTotalScore = 0;   // 传奇任务总积分
    public uint ClubLegendRestChallengeTiems = 0;    // 传奇任务剩余挑战次数
    public uint ClubLegendChallengeTimesBuyNum = 0;  // 传奇任务购买次数
    public short curFightTimes = 0;         // 当前关卡已挑战次数
    public float SubstitutePlayersPropAddFactor = 0;    // 替补属性加成

    /// <summary>
    /// Read by GetGameCurrentTime; it stays 0 until SetGameStartTime is called.
    /// </summary>
    private uint m_gameStartTime = 0;   // 游戏开始时刻的服务器时间(秒)
    /// <summary>
    /// Starts at position 1, the first of the five positions.
    /// </summary>
    private short m_curChoosePos = 1;   // 当前选中的上阵位置
    private short m_curChooseSubstitutePos = 0; // 当前选中的替补位置
    private BackToPage m_backPageType;  // 返回的界面

    // 收到的登录数据
    private bool bGetCharacterInfo = false;
    /// <summary>
    /// Each parser sets its own login flag, and Reset and sendLoginPacketToServer clear all four;
    /// getAllData needs all of them.
    /// </summary>
    private bool bGetPlayerInfo = false;
    private bool bGetAllPlayerInfo = false;
    private bool bGetMoneyInfo = false;

    #endregion

    #region 标记

    /// <summary>
    /// The flags in this region are only raised in this class, never lowered; the screens that read
    /// them must clear them.
    /// </summary>
    public bool isRefreshPlayerInfo = false;            // 球队信息有变化,界面需刷新
    public bool bLockRefreshPlayerList = false;         // 锁定状态有变化,列表需刷新
    public bool bIniButtonPos = false;                  // 主界面按钮位置需重置
    public bool bGetTeamPlayerChangeMsgReturn = false;  // 更换上阵球员返回
    public int m_changeTeamPlayerErrorId = 0;           // 更换上阵球员的错误号(0成功)
    public bool bGetSubstitutePlayerChangeMsgReturn = false;    // 更换替补返回
    public int m_changeSubstitutePlayerErrorId = 0;     // 更换替补的错误号(0成功)
    /// <summary>
    /// Only OnPlayerLock writes this here; setting it back to -1 before the next lock request is up
    /// to the caller.
    /// </summary>
    public int bGetLockPlayerInfo = -1;                 // 锁定球员返回: -1 未返回, 0 成功, 其他 错误号
    public short curPosShowBenchMainPlayerRelation = 1;   // 替补界面当前显示关系的位置

    #endregion

    public RoleManager()
    {
        // Each callback is assigned, not added, so the most recently made RoleManager gets the
        // replies; DisposeInstance does not unhook them.
        NetWorkManager net = NetWorkManager.GetInstance();
        net.OnCharacter_LoginInfo_Resp = OnCharacterLoginInfo;
        net.OnPlayer_Info = OnPlayerInfo;
        net.OnAllPlayer_Info = OnAllPlayerInfo;
        net.OnPlayerMoneyInfo = OnPlayerMoneyInfo;
        net.OnBenchPlayerInfo = OnBenchPlayerInfo;
        net.OnChangePlayer_Info = OnChangePlayerInfo;
        net.OnChangeBenchPlayer = OnChangeBenchPlayer;
        net.OnAddPlayer = OnAddPlayer;
        net.OnGetDelPlayer = OnDelPlayer;
        net.OnPlayerLock = OnPlayerLock;
        net.OnCHAPTERInfor = OnChapterInfo;
        net.OnGiftInfo = OnGiftInfo;
        net.OnPaymentGiftInfo = OnPaymentGiftInfo;
        net.OnMonthCardinfo = OnMonthCardInfo;
        net.OnStarPlayerData = OnStarPlayerData;
        net.OnGetPosInfo = OnPosInfo;
        net.OnTeamValueAdd = OnTeamValueAdd;
        net.OnBingoInfo = OnBingoInfo;
        net.OnBingoFlashInfo = OnBingoFlashInfo;
    }

    public static RoleManager getInstance()
    {
        // Created lazily, with no locking around the check.
        if (_instance == null)
        {
            _instance = new RoleManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        // The next getInstance builds a new manager, which assigns every NetWorkManager callback
        // again.
        _instance = null;
    }

    /// <summary>清空登录数据(重新登录前)</summary>
    public void Reset()
    {
        // Only the login data is rebuilt here. Currencies, daily counters, bingo, bench factors
        // and club values keep their old values until new packets overwrite them.
        m_userInfo = new UserInfo();
        m_AllRole.Clear();
        m_teamPosDic.Clear();
        m_ChapterInfor.Clear();
        m_GiftInfoList.Clear();
        m_PayGiftInfoList.Clear();
        m_PosInfo.Clear();
        m_myStarPlayerList.Clear();
        m_monthcardinfo = new MonthCardData();
        // Clearing the flags makes getAllData false until the new login's replies have arrived.
        bGetCharacterInfo = false;
        bGetPlayerInfo = false;
        bGetAllPlayerInfo = false;
        bGetMoneyInfo = false;
    }

    #region 登录

    /// <summary>
    /// 角色登录 CG_CHARACTER_LOGIN (107), 9 bytes:
    ///   int64 characterGuid (the one chosen in SeveralCharactersUI, else AccountInfo.IRoleID),
    ///   byte reconnect flag (1 reconnect, 0 normal).
    /// Replies: GC_CHARACTER_LOGIN_RESP (LoginDataManager), then the team's data:
    /// nCG_CHARACTER_LOGIN_P, nGC_PLAYER_MONEYINFO_P, nGC_PLAYERINFO_P, nGC_ALL_PLAYERINFO_P
    /// (all four are needed before the main window, see getAllData), and optionally
    /// nGC_BENCH_PLAYERINFO_P, nGC_SEND_CHAPTER, nGC_GIFT_AFTERLOGIN, nGC_PAYMENT_GIFT_INFOP,
    /// nGC_MONTHCARD_INFO, nGC_GET_STAR_PLAYER_DATA, nGC_POS_INFO.
    /// </summary>
    public void sendLoginPacketToServer()
    {
        LoginDataManager loginData = LoginDataManager.getInstance();
        // A nonzero guid chosen in the character list wins; 0 falls back to the account's role id.
        long guid = loginData.roleGuidSelectedInSeveralCharactersUI != 0 ?
            (long)loginData.roleGuidSelectedInSeveralCharactersUI : AccountInfo.GetInstance().IRoleID;

        // The flags are cleared before sending so data from an earlier login cannot satisfy
        // getAllData.
        bGetCharacterInfo = false;
        bGetPlayerInfo = false;
        bGetAllPlayerInfo = false;
        bGetMoneyInfo = false;

        // Guid at bytes 0-7 and the reconnect flag at byte 8.
        byte[] buffer = new byte[9];
        BitConverter.GetBytes(guid).CopyTo(buffer, 0);
        buffer[8] = loginData.isReConnectState ? (byte)1 : (byte)0;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_CHARACTER_LOGIN, buffer);
        Debug.Log("发送角色登录包: guid = " + guid);
    }

    /// <summary>角色登录返回的角色GUID</summary>
    public void setM_RoleID(ulong roleGuid)
    {
        // The cast keeps the same 64 bits, so a guid above long.MaxValue becomes negative.
        m_userInfo.characterGuid = (Int64)roleGuid;
    }

    /// <summary>进入主界面前所需数据(球队,金钱,上阵球员,全部球员)是否都已收到</summary>
    public bool getAllData()
    {
        return bGetCharacterInfo && bGetMoneyInfo && bGetPlayerInfo && bGetAllPlayerInfo;
    }

    /// <summary>
    /// 球队信息 nCG_CHARACTER_LOGIN_P, 106 bytes:
    ///   int64 characterGuid, int32 captainGuid, byte[20] teamName, byte lev, byte vipLev,
    ///   uint32 groupExp, totalRecharge, phyTimes, energyTimes, buyGoldTimes, recePhyTime,
    ///   continueLoginNum, totalLoginNum, todaySendMsgNum, shotGameNum, curLiveness,
    ///   challengeCoolDownCount, wgcTimes, eventChargeNum, eventChargeNumDaily, eventPayNum,
    ///   eventPayNumDaily, guideBigId (新手指引进度: the big guide id to go on with, 0 when
    ///   every guide is done); then, 122 bytes in all, the club legend's uint32 myLegendScore,
    ///   legendTotalScore, legendRestChallengeTimes, legendChallengeTimesBuyNum. The server sends
    ///   it again when these change (a try bought, a legend match played).
    /// </summary>
    private void OnCharacterLoginInfo(byte[] buffer)
    {
        // A short packet changes nothing and does not set bGetCharacterInfo. The minimum of 106 is
        // 8 + 4 + 20 + 1 + 1 bytes plus 18 uint32 values (72 bytes).
        if (buffer == null || buffer.Length < 106)
        {
            Debug.LogError("球队信息长度错误");
            return;
        }
        int index = 0;
        m_userInfo.characterGuid = BitConverter.ToInt64(buffer, index);
        index += 8;
        m_userInfo.captain_Guid = BitConverter.ToInt32(buffer, index);
        index += 4;
        // The name takes the 20 bytes from offset 12, so lev is read at offset 32.
        m_userInfo.RoleName = ReadString(buffer, index, TEAM_NAME_LENGTH);
        index += TEAM_NAME_LENGTH;
        m_userInfo.lev = buffer[index];
        index += 1;
        m_userInfo.VipLev = buffer[index];
        index += 1;
        // The uint32 run starts at offset 34; each ReadUInt moves the index 4 bytes.
        m_groupExp = ReadUInt(buffer, ref index);
        m_totalRecharge = ReadUInt(buffer, ref index);
        m_phyTimes = ReadUInt(buffer, ref index);
        m_energyTimes = ReadUInt(buffer, ref index);
        m_buyGoldTimes = ReadUInt(buffer, ref index);
        m_recePhyTime = ReadUInt(buffer, ref index);
        m_continueLoginNum = ReadUInt(buffer, ref index);
        m_totalLoginNum = ReadUInt(buffer, ref index);
        m_todaySendMsgNum = ReadUInt(buffer, ref index);
        m_shotGameNum = ReadUInt(buffer, ref index);
        m_curLiveness = ReadUInt(buffer, ref index);
        m_challengeCoolDownCount = ReadUInt(buffer, ref index);
        WGCTIME = ReadUInt(buffer, ref index);
        m_eventChargeNum = ReadUInt(buffer, ref index);
        m_eventChargeNumDaily = ReadUInt(buffer, ref index);
        m_eventPayNum = ReadUInt(buffer, ref index);
        m_eventPayNumDaily = ReadUInt(buffer, ref index);
        // The guide id is the 18th uint32, at offset 102, and is cast to int.
        GuideDataManager.GetInstance().ServerBigId = (int)ReadUInt(buffer, ref index);
        // After the guide id the index is 106. The four club legend values need 16 more bytes (122
        // in all); a 106-byte packet leaves them at their earlier values.
        if (buffer.Length >= index + 16)
        {
            MyClubLegendScore = ReadUInt(buffer, ref index);
            ClubLegendTotalScore = ReadUInt(buffer, ref index);
            ClubLegendRestChallengeTiems = ReadUInt(buffer, ref index);
            ClubLegendChallengeTimesBuyNum = ReadUInt(buffer, ref index);
        }
        // The flag is set again on every re-send, which does no harm once login is done.
        bGetCharacterInfo = true;
        isRefreshPlayerInfo = true;
    }

    /// <summary>
    /// 金钱信息 nGC_PLAYER_MONEYINFO_P, 32 bytes (sent at login and after every change):
    ///   uint32 money, diamond, honor, soul, evolve, phy, energy, addSpeedCard.
    /// </summary>
    private void OnPlayerMoneyInfo(byte[] buffer)
    {
        // 32 bytes is 8 uint32 values.
        if (buffer == null || buffer.Length < 32)
        {
            Debug.LogError("金钱信息长度错误");
            return;
        }
        int index = 0;
        m_money = ReadUInt(buffer, ref index);
        m_diamond = ReadUInt(buffer, ref index);
        m_honor = ReadUInt(buffer, ref index);
        m_soul = ReadUInt(buffer, ref index);
        m_evolve = ReadUInt(buffer, ref index);
        m_phy = ReadUInt(buffer, ref index);
        m_energy = ReadUInt(buffer, ref index);
        m_addSpeedCard = ReadUInt(buffer, ref index);
        bGetMoneyInfo = true;
        isRefreshPlayerInfo = true;
    }

    /// <summary>
    /// 上阵球员 nGC_PLAYERINFO_P: int32 count, count × (int16 pos 1-5, player record 53 bytes).
    /// The starting five are replaced by the list.
    /// </summary>
    private void OnPlayerInfo(byte[] buffer)
    {
        // Each record is the 2-byte position plus the 53-byte player record, 55 bytes in all. A
        // 114-byte body holds 4 + 2 × 55 bytes, so the count is capped at 2 whatever the header
        // says.
        int count = ReadCount(buffer, 2 + PLAYER_RECORD_LENGTH);
        lock (m_AllRole)
        {
            // Every player is first taken out of the team so one who is missing from the new list
            // loses the flag.
            for (int i = 0; i < m_AllRole.Count; i++)
            {
                TeamPlayerInfo old = m_AllRole[i];
                old.bInTeam = false;
                m_AllRole[i] = old;
            }
            m_teamPosDic.Clear();
            // Records start right after the 4-byte count.
            int index = 4;
            for (int i = 0; i < count; i++)
            {
                short pos = BitConverter.ToInt16(buffer, index);
                index += 2;
                TeamPlayerInfo info = new TeamPlayerInfo();
                info.player = ReadPlayer(buffer, ref index);
                info.bInTeam = true;
                // Only lock state 1 counts as locked.
                info.bLock = info.player.PlayerLockState == 1;
                // Positions are keyed by the packet's position value; if a position appears twice,
                // the later guid wins.
                m_teamPosDic[pos] = info.player.PlayerID;
                // SetTeamPlayer keeps the bench fields of a player that is already listed.
                SetTeamPlayer(info);
            }
        }
        bGetPlayerInfo = true;
        isRefreshPlayerInfo = true;
    }

    /// <summary>
    /// 未上阵球员 nGC_ALL_PLAYERINFO_P: int32 count, count × player record (53 bytes).
    /// </summary>
    private void OnAllPlayerInfo(byte[] buffer)
    {
        // The layout matches the add-player packet, so that parser is reused; only this path sets
        // the login flag.
        OnAddPlayer(buffer);
        bGetAllPlayerInfo = true;
    }

    /// <summary>
    /// 新增球员 nGC_PLAYER_ADD_P: int32 count, count × player record (53 bytes).
    /// </summary>
    private void OnAddPlayer(byte[] buffer)
    {
        // Records are the bare 53-byte player records, starting after the 4-byte count.
        int count = ReadCount(buffer, PLAYER_RECORD_LENGTH);
        lock (m_AllRole)
        {
            int index = 4;
            for (int i = 0; i < count; i++)
            {
                TeamPlayerInfo info = new TeamPlayerInfo();
                info.player = ReadPlayer(buffer, ref index);
                // bInTeam is left false here; SetTeamPlayer ORs it with the stored flag or with a
                // position lookup, so a starter sent again in this list stays in the team.
                info.bLock = info.player.PlayerLockState == 1;
                SetTeamPlayer(info);
            }
        }
        isRefreshPlayerInfo = true;
    }

    /// <summary>
    /// 删除球员 nGC_PLAYER_DEL: int32 count, count × uint64 playerGuid.
    /// </summary>
    private void OnDelPlayer(byte[] buffer)
    {
        // One 8-byte guid per entry.
        int count = ReadCount(buffer, 8);
        lock (m_AllRole)
        {
            int index = 4;
            for (int i = 0; i < count; i++)
            {
                UInt64 guid = BitConverter.ToUInt64(buffer, index);
                index += 8;
                // Removes every entry with that guid; m_teamPosDic and the bench factors are not
                // touched.
                m_AllRole.RemoveAll(p => p.player.PlayerID == guid);
            }
        }
        isRefreshPlayerInfo = true;
    }

    /// <summary>
    /// 替补球员 nGC_BENCH_PLAYERINFO_P: int32 count, count × 16 bytes (uint32 benchPos,
    /// uint64 playerGuid, float propAddFactor: the player's share of the bench bonus), then
    /// float totalPropAddFactor (0.15 = 15%). The bench is replaced by the list.
    /// </summary>
    private void OnBenchPlayerInfo(byte[] buffer)
    {
        // Each entry is 4 + 8 + 4 = 16 bytes.
        int count = ReadCount(buffer, 16);
        int index = 4;
        // Built separately and swapped in at the end, so readers of m_substituteFactorDic see the
        // old or the new bench, never a mix.
        Dictionary<UInt64, float> factors = new Dictionary<UInt64, float>();
        lock (m_AllRole)
        {
            // Every player is taken off the bench first so one who is missing from the list loses
            // the flag.
            for (int i = 0; i < m_AllRole.Count; i++)
            {
                TeamPlayerInfo old = m_AllRole[i];
                old.bSubstitutePlayer = false;
                old.SubstitutePosNo = 0;
                m_AllRole[i] = old;
            }
            for (int i = 0; i < count; i++)
            {
                uint benchPos = BitConverter.ToUInt32(buffer, index);
                index += 4;
                UInt64 guid = BitConverter.ToUInt64(buffer, index);
                index += 8;
                factors[guid] = BitConverter.ToSingle(buffer, index);
                index += 4;
                // SetBenchPos flags only a guid already in m_AllRole; an unknown guid keeps its
                // factor in the dictionary but no player is marked.
                SetBenchPos(guid, benchPos);
            }
            m_substituteFactorDic = factors;
        }
        // The trailing total is read only if 4 bytes remain after the records; otherwise the
        // previous total stays. For example, count 3 leaves the index at 52, so the buffer needs
        // at least 56 bytes.
        if (buffer != null && index + 4 <= buffer.Length)
        {
            SubstitutePlayersPropAddFactor = BitConverter.ToSingle(buffer, index);
        }
        isRefreshPlayerInfo = true;
    }

    #endregion

    #region 阵容

    /// <summary>
    /// 更换上阵球员 CG_PLAYER_CHANGE_P (134), 10 bytes: uint64 playerGuid, int16 pos (1-5).
    /// </summary>
    public void sendPlayerChangePacket(UInt64 playerID, short pos)
    {
        // Cleared before sending so a waiting screen reacts only to this request's reply.
        bGetTeamPlayerChangeMsgReturn = false;
        // Player guid at bytes 0-7 and position at bytes 8-9.
        byte[] buffer = new byte[10];
        BitConverter.GetBytes(playerID).CopyTo(buffer, 0);
        BitConverter.GetBytes(pos).CopyTo(buffer, 8);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_PLAYER_CHANGE_P, buffer);
    }

    /// <summary>
    /// 更换上阵球员返回 nCG_PLAYER_CHANGE_P: int32 result (0 success, else error id);
    /// on success int16 pos, uint64 newPlayerGuid (14 bytes).
    /// </summary>
    private void OnChangePlayerInfo(byte[] buffer)
    {
        // A reply shorter than 4 bytes returns without raising the return flag, so a screen
        // waiting for it keeps waiting.
        if (buffer == null || buffer.Length < 4)
        {
            return;
        }
        // The error id is stored even on failure; a nonzero id leaves the lineup unchanged.
        m_changeTeamPlayerErrorId = BitConverter.ToInt32(buffer, 0);
        // Success with fewer than 14 bytes still raises the return flag but changes no roster
        // data.
        if (m_changeTeamPlayerErrorId == 0 && buffer.Length >= 14)
        {
            short pos = BitConverter.ToInt16(buffer, 4);
            UInt64 guid = BitConverter.ToUInt64(buffer, 6);
            lock (m_AllRole)
            {
                UInt64 oldGuid;
                // The previous occupant is cleared before the new one is set, so putting the same
                // player back in the same position leaves him flagged as in the team.
                if (m_teamPosDic.TryGetValue(pos, out oldGuid))
                {
                    SetInTeam(oldGuid, false);
                }
                m_teamPosDic[pos] = guid;
                SetInTeam(guid, true);
            }
            isRefreshPlayerInfo = true;
        }
        bGetTeamPlayerChangeMsgReturn = true;
    }

    /// <summary>
    /// 更换替补 CG_PLAYER_BENCH_CHANGE_P (140), 10 bytes: uint64 playerGuid (0 takes the
    /// player off), int16 benchPos.
    /// </summary>
    public void sendBenchPlayerChangePacket(UInt64 playerID, short benchPos)
    {
        // Cleared before sending, as for the starting-five request.
        bGetSubstitutePlayerChangeMsgReturn = false;
        byte[] buffer = new byte[10];
        BitConverter.GetBytes(playerID).CopyTo(buffer, 0);
        BitConverter.GetBytes(benchPos).CopyTo(buffer, 8);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_PLAYER_BENCH_CHANGE_P, buffer);
    }

    /// <summary>
    /// 更换替补返回 nGC_PLAYER_BENCH_CHANGE_P: int32 result (0 success, else error id);
    /// on success int16 benchPos, uint64 newPlayerGuid (0 = empty) (14 bytes).
    /// </summary>
    private void OnChangeBenchPlayer(byte[] buffer)
    {
        if (buffer == null || buffer.Length < 4)
        {
            return;
        }
        // The error id is stored even on failure; a nonzero id leaves the bench unchanged.
        m_changeSubstitutePlayerErrorId = BitConverter.ToInt32(buffer, 0);
        if (m_changeSubstitutePlayerErrorId == 0 && buffer.Length >= 14)
        {
            short benchPos = BitConverter.ToInt16(buffer, 4);
            UInt64 guid = BitConverter.ToUInt64(buffer, 6);
            lock (m_AllRole)
            {
                // Whoever held this bench slot is taken off it before the new player is set.
                for (int i = 0; i < m_AllRole.Count; i++)
                {
                    if (m_AllRole[i].bSubstitutePlayer && m_AllRole[i].SubstitutePosNo == (uint)benchPos)
                    {
                        TeamPlayerInfo old = m_AllRole[i];
                        old.bSubstitutePlayer = false;
                        old.SubstitutePosNo = 0;
                        m_AllRole[i] = old;
                    }
                }
                // Guid 0 leaves the slot empty. The per-player factors are not updated here, so
                // they stay as the last bench push left them.
                if (guid != 0)
                {
                    SetBenchPos(guid, (uint)benchPos);
                }
            }
            isRefreshPlayerInfo = true;
        }
        bGetSubstitutePlayerChangeMsgReturn = true;
    }

    /// <summary>
    /// 锁定球员返回 nGC_NEW_PLAYER_ADD: int32 result (0 success, else error id);
    /// on success uint64 playerGuid, byte lockState (1 locked) (13 bytes).
    /// </summary>
    private void OnPlayerLock(byte[] buffer)
    {
        // A reply shorter than 4 bytes leaves bGetLockPlayerInfo untouched.
        if (buffer == null || buffer.Length < 4)
        {
            return;
        }
        int result = BitConverter.ToInt32(buffer, 0);
        // 13 bytes is the 4-byte result, the 8-byte guid and the 1-byte state.
        if (result == 0 && buffer.Length >= 13)
        {
            UInt64 guid = BitConverter.ToUInt64(buffer, 4);
            byte lockState = buffer[12];
            lock (m_AllRole)
            {
                for (int i = 0; i < m_AllRole.Count; i++)
                {
                    if (m_AllRole[i].player.PlayerID == guid)
                    {
                        TeamPlayerInfo info = m_AllRole[i];
                        info.bLock = lockState == 1;
                        info.player.PlayerLockState = lockState;
                        m_AllRole[i] = info;
                    }
                }
            }
            // The list refresh flag is raised only on a successful change.
            bLockRefreshPlayerList = true;
        }
        // The result is stored for every reply of at least 4 bytes, success or not.
        bGetLockPlayerInfo = result;
    }

    /// <summary>按GUID取球员; 没有时返回PlayerID为0的空信息</summary>
    public TeamPlayerInfo GetTeamPlayerByID(UInt64 playerID)
    {
        // A linear search under the list lock; the first entry with the guid wins.
        lock (m_AllRole)
        {
            for (int i = 0; i < m_AllRole.Count; i++)
            {
                if (m_AllRole[i].player.PlayerID == playerID)
                {
                    return m_AllRole[i];
                }
            }
        }
        // A missing guid gives a default entry, so callers test player.PlayerID for 0 rather than
        // null.
        return new TeamPlayerInfo();
    }

    public PlayerInfo GetPlayerInfoById(UInt64 playerID)
    {
        return GetTeamPlayerByID(playerID).player;
    }

    /// <summary>球员的当前数据</summary>
    public PlayerInfo GetPlayerRealDataByID(UInt64 playerID)
    {
        return GetTeamPlayerByID(playerID).player;
    }

    /// <summary>上阵位置上的球员(1-5)</summary>
    public PlayerInfo GetPlayerInfoByPos(short pos)
    {
        UInt64 guid;
        lock (m_AllRole)
        {
            // The lock covers only the position lookup; GetPlayerInfoById takes the lock again for
            // the player itself.
            if (!m_teamPosDic.TryGetValue(pos, out guid))
            {
                return new PlayerInfo();
            }
        }
        return GetPlayerInfoById(guid);
    }

    public PlayerInfo GetTeamPlayerInfoByPos(short pos)
    {
        return GetPlayerInfoByPos(pos);
    }

    /// <summary>上阵球员,按位置1-5排列</summary>
    public List<PlayerInfo> GetInTeamPlayerInfos()
    {
        List<PlayerInfo> list = new List<PlayerInfo>();
        // Checks positions 1 to 5 and skips empty ones, including positions whose guid is no
        // longer in m_AllRole. The list can therefore hold fewer than five players, and an entry's
        // index is not its position.
        for (short pos = 1; pos <= TEAM_POS_NUM; pos++)
        {
            PlayerInfo info = GetPlayerInfoByPos(pos);
            if (info.PlayerID != 0)
            {
                list.Add(info);
            }
        }
        return list;
    }

    /// <summary>替补球员,按替补位置排列</summary>
    public List<TeamPlayerInfo> GetSubstitutePlayerList()
    {
        List<TeamPlayerInfo> list = new List<TeamPlayerInfo>();
        lock (m_AllRole)
        {
            for (int i = 0; i < m_AllRole.Count; i++)
            {
                if (m_AllRole[i].bSubstitutePlayer)
                {
                    list.Add(m_AllRole[i]);
                }
            }
        }
        // The sort runs on the local copy after the lock is released.
        list.Sort((a, b) => a.SubstitutePosNo.CompareTo(b.SubstitutePosNo));
        return list;
    }

    /// <summary>是否有既不上阵也不替补的球员</summary>
    public bool IsHaveNotTeamOrSubstitutePlayer()
    {
        lock (m_AllRole)
        {
            for (int i = 0; i < m_AllRole.Count; i++)
            {
                if (!m_AllRole[i].bInTeam && !m_AllRole[i].bSubstitutePlayer)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>更新一名球员的数据(按GUID)</summary>
    public void UpdateTeamPlayer(TeamPlayerInfo info)
    {
        lock (m_AllRole)
        {
            // SetTeamPlayer ORs bInTeam and keeps the stored bench fields, so this call cannot
            // take a player out of the team or move him on the bench.
            SetTeamPlayer(info);
        }
    }

    /// <summary>替补球员的属性加成(替补信息中的值)</summary>
    public float GetSubstitutePlayerPropAddFactorByPlayerId(TeamPlayerInfo info)
    {
        float factor;
        // Returns a factor only for a player flagged on the bench whose guid is in the last bench
        // push; any other player gets 0.
        if (info.bSubstitutePlayer && m_substituteFactorDic.TryGetValue(info.player.PlayerID, out factor))
        {
            return factor;
        }
        return 0;
    }

    /// <summary>更新上阵位置的套装信息(穿戴变化后)</summary>
    public void SetPlayerSuitInfoByPos(byte pos)
    {
        m_SuitInfoByPos[pos] = EquipSystemMgr.GetInstance().GetSuitInfoByPos(pos);
    }

    public short GetCurrentChoosePos()
    {
        return m_curChoosePos;
    }

    public void SetCurrentChoosePos(short pos)
    {
        m_curChoosePos = pos;
    }

    public short GetCurChooseSubstitutePos()
    {
        return m_curChooseSubstitutePos;
    }

    public void SetCurChooseSubstitutePos(short pos)
    {
        m_curChooseSubstitutePos = pos;
    }

    public BackToPage GetBackPageType()
    {
        return m_backPageType;
    }

    public void SetBackPageType(BackToPage page)
    {
        m_backPageType = page;
    }

    // 加入或替换一名球员,保留其上阵与替补状态
    private void SetTeamPlayer(TeamPlayerInfo info)
    {
        // Callers must already hold the lock on m_AllRole; every caller in this class does.
        for (int i = 0; i < m_AllRole.Count; i++)
        {
            if (m_AllRole[i].player.PlayerID == info.player.PlayerID)
            {
                TeamPlayerInfo old = m_AllRole[i];
                // An incoming true wins, and an incoming false keeps the stored flag.
                info.bInTeam = info.bInTeam || old.bInTeam;
                info.bSubstitutePlayer = old.bSubstitutePlayer;
                info.SubstitutePosNo = old.SubstitutePosNo;
                m_AllRole[i] = info;
                return;
            }
        }
        // A new player whose guid some position already points to is flagged as in the team. This
        // covers the case where the starting-five packet arrives before the full player list.
        info.bInTeam = info.bInTeam || IsInTeamPos(info.player.PlayerID);
        m_AllRole.Add(info);
    }

    private bool IsInTeamPos(UInt64 guid)
    {
        foreach (UInt64 id in m_teamPosDic.Values)
        {
            if (id == guid)
            {
                return true;
            }
        }
        return false;
    }

    private void SetInTeam(UInt64 guid, bool inTeam)
    {
        // Every entry with the guid is updated.
        for (int i = 0; i < m_AllRole.Count; i++)
        {
            if (m_AllRole[i].player.PlayerID == guid)
            {
                TeamPlayerInfo info = m_AllRole[i];
                info.bInTeam = inTeam;
                m_AllRole[i] = info;
            }
        }
    }

    private void SetBenchPos(UInt64 guid, uint benchPos)
    {
        for (int i = 0; i < m_AllRole.Count; i++)
        {
            if (m_AllRole[i].player.PlayerID == guid)
            {
                TeamPlayerInfo info = m_AllRole[i];
                info.bSubstitutePlayer = true;
                info.SubstitutePosNo = benchPos;
                m_AllRole[i] = info;
            }
        }
    }


    /// <summary>
    /// 球员实力值 = 基础实力(球员表) + 等级奖励实力(按品质与等级) + 升阶奖励实力(按星级)
    /// </summary>
    public int GetPlayerStrength(UInt64 playerID, long level, long starLv)
    {
        // Only the model id is taken from the stored player; level and star come from the
        // arguments, so callers can price a level or star the player does not have yet.
        PlayerInfo info = GetPlayerInfoById(playerID);
        PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.PlayerModelID);
        // A model not found in the player table gives strength 0.
        if (baseInfo.player_id < 0)
        {
            return 0;
        }
        int strength = baseInfo.strength_base;
        // The level bonus depends on the model's quality and the given level, and the star bonus
        // on the evolve row for starLv. For example, base 100 + level bonus 30 + star bonus 20 =
        // 150.
        strength += StandardDataScript.GetInstance().GetPlayerStrengthByLV((byte)baseInfo.quality, (uint)level);
        strength += (int)StandardDataScript.GetInstance().GetPlayerEvolve_Info((UInt16)starLv).reward_strength;
        return strength;
    }

    /// <summary>球队实力 = 上阵球员实力之和</summary>
    public int GetTeamStrength()
    {
        int strength = 0;
        foreach (PlayerInfo info in GetInTeamPlayerInfos())
        {
            // Each starter is priced at his own stored level and star.
            strength += GetPlayerStrength(info.PlayerID, info.PlayerLv, info.PlayerStar);
        }
        return strength;
    }

    /// <summary>
    /// 球员升到某星级后的数据: each attribute but speed rises by the difference of the evolve
    /// base attribute between that star level and the current one.
    /// </summary>
    public PlayerInfo GetPlayerRealDataByIDAndStarLv(UInt64 playerID, uint starLv)
    {
        PlayerInfo info = GetPlayerRealDataByID(playerID);
        // The added amount is the target star's base attribute minus the current star's. With rows
        // of 50 and 30, eight attributes each rise by 20 and speed is unchanged; a lower target
        // star gives a negative amount.
        float add = (float)StandardDataScript.GetInstance().GetPlayerEvolve_Info((UInt16)starLv).reward_base_attribute
            - (float)StandardDataScript.GetInstance().GetPlayerEvolve_Info(info.PlayerStar).reward_base_attribute;
        info.PlayerDunk += add;
        info.PlayerTwoPoint += add;
        info.PlayerThreePoint += add;
        info.PlayerControlBall += add;
        info.PlayerSteal += add;
        info.PlayerRebound += add;
        info.PlayerBlock += add;
        info.PlayerInterference += add;
        info.PlayerStar = (byte)starLv;
        return info;
    }

    /// <summary>球员表中一个球员的初始数据(未拥有的球员,用于展示)</summary>
    public PlayerInfo GetPlayerBaseDataByModleId(uint modelId)
    {
        // A model not found in the table returns an all-default PlayerInfo, with PlayerModelID
        // still 0.
        PlayerInfo info = new PlayerInfo();
        PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(modelId);
        if (baseInfo.player_id < 0)
        {
            return info;
        }
        info.PlayerModelID = modelId;
        // PlayerID, PlayerValue and the star stay at their defaults because this player is not
        // owned.
        info.PlayerLv = (byte)baseInfo.player_lv_base;
        info.PlayerDunk = baseInfo.dunk_base;
        info.PlayerTwoPoint = baseInfo.shot_base;
        info.PlayerThreePoint = baseInfo.tpshot_base;
        info.PlayerControlBall = baseInfo.control_base;
        info.PlayerSteal = baseInfo.steal_base;
        info.PlayerRebound = baseInfo.rebound_base;
        info.PlayerBlock = baseInfo.block_base;
        info.PlayerInterference = baseInfo.disturb_base;
        info.PlayerSpeed = baseInfo.speed_base;
        return info;
    }

    /// <summary>
    /// 球员关系: one entry per relation id of the player (relation_id "id|id|..."). A relation
    /// is active when every group of its player list ("a,b|c": a or b, and c) has a player in
    /// the team's starting five.
    /// </summary>
    public PlayerNexusTextInfo[] GetPlayerNexusByPlayerID(uint modelId)
    {
        List<PlayerNexusTextInfo> list = new List<PlayerNexusTextInfo>();
        PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(modelId);
        // A model with no relation ids gives an empty array, not null.
        if (baseInfo.player_id < 0 || string.IsNullOrEmpty(baseInfo.relation_id))
        {
            return list.ToArray();
        }
        // The starters' model ids are gathered once and reused for every relation.
        List<uint> teamModelIds = new List<uint>();
        foreach (PlayerInfo info in GetInTeamPlayerInfos())
        {
            teamModelIds.Add(info.PlayerModelID);
        }
        string[] nexusIds = PublicFunction.GetInstance().GetSplitStr(baseInfo.relation_id, '|');
        for (int i = 0; i < nexusIds.Length; i++)
        {
            UInt16 nexusId;
            // Ids that do not parse, and id 0, are skipped.
            if (!UInt16.TryParse(nexusIds[i], out nexusId) || nexusId == 0)
            {
                continue;
            }
            PlayerNexus nexus = StandardDataScript.GetInstance().GetPlayerNexus(nexusId);
            // A relation id missing from the relation table is skipped.
            if (nexus.PlayerNexusID == 0)
            {
                continue;
            }
            PlayerNexusTextInfo text = new PlayerNexusTextInfo();
            text.NexusName = nexus.NexusName;
            text.Attribute = nexus.Attribute;
            text.PlayerNexusText = nexus.PlayerNexusText;
            text.RelationStrength = nexus.RelationStrength;
            // A relation starts as active and is switched off by the first group that has no
            // starter.
            text.bActiveFlag = true;
            List<string> names = new List<string>();
            // "a,b|c" splits into groups "a,b" and "c". With b and c among the starters the
            // relation is active; with only a, group "c" fails and the relation is inactive.
            string[] groups = PublicFunction.GetInstance().GetSplitStr(nexus.PlayerID, '|');
            for (int j = 0; j < groups.Length; j++)
            {
                bool hasPlayer = false;
                string[] ids = PublicFunction.GetInstance().GetSplitStr(groups[j], ',');
                for (int k = 0; k < ids.Length; k++)
                {
                    uint id;
                    if (!uint.TryParse(ids[k], out id))
                    {
                        continue;
                    }
                    PlayerInfoBase nexusPlayer = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(id);
                    if (nexusPlayer.player_id >= 0)
                    {
                        // Every listed player found in the player table is named, whether or not
                        // he is in the team.
                        names.Add(nexusPlayer.player_name);
                    }
                    if (teamModelIds.Contains(id))
                    {
                        hasPlayer = true;
                    }
                }
                if (!hasPlayer)
                {
                    text.bActiveFlag = false;
                }
            }
            text.PlayerNameStr = string.Join(",", names.ToArray());
            list.Add(text);
        }
        return list.ToArray();
    }

    /// <summary>球员的技能(球员表 skill_id "id|id|...", one per star level; 0 = none)</summary>
    public SkillBaseInfo[] GetPlayerSkillBaseInfoByPlayerModelID(uint modelId)
    {
        PlayerInfoBase baseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(modelId);
        if (baseInfo.player_id < 0 || string.IsNullOrEmpty(baseInfo.skill_id))
        {
            return new SkillBaseInfo[0];
        }
        string[] skillIds = PublicFunction.GetInstance().GetSplitStr(baseInfo.skill_id, '|');
        // There is one slot per '|' field, and an id that is invalid or 0 gets an empty
        // SkillBaseInfo, so index i still matches the i-th field.
        SkillBaseInfo[] skills = new SkillBaseInfo[skillIds.Length];
        for (int i = 0; i < skillIds.Length; i++)
        {
            uint skillId;
            if (uint.TryParse(skillIds[i], out skillId) && skillId != 0)
            {
                skills[i] = StandardDataScript.GetInstance().GetSkillBaseInfoById(skillId);
            }
            else
            {
                skills[i] = new SkillBaseInfo();
            }
        }
        return skills;
    }

    /// <summary>
    /// 同型号球员数量. A player in the team, on the bench or in training counts only when the
    /// matching flag is true; a locked player is left out when bExceptLocked is true.
    /// </summary>
    public uint GetSameModelPlayerNum(uint modelId, bool bCountInTeam, bool bCountSubstitute, bool bCountTraining, bool bExceptLocked)
    {
        uint num = 0;
        lock (m_AllRole)
        {
            for (int i = 0; i < m_AllRole.Count; i++)
            {
                TeamPlayerInfo info = m_AllRole[i];
                if (info.player.PlayerModelID != modelId)
                {
                    continue;
                }
                // A player in the team is skipped unless bCountInTeam is set, and a bench player
                // unless bCountSubstitute is set. A locked player is skipped only when
                // bExceptLocked is set.
                if ((info.bInTeam && !bCountInTeam) || (info.bSubstitutePlayer && !bCountSubstitute)
                    || (info.bLock && bExceptLocked))
                {
                    continue;
                }
                // The training check is made only when training players are excluded, and it runs
                // while m_AllRole is locked.
                if (!bCountTraining && PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(info.player.PlayerID))
                {
                    continue;
                }
                num++;
            }
        }
        return num;
    }
    #endregion

    #region 球队与货币

    public long GetCurTeamID()
    {
        return m_userInfo.characterGuid;
    }

    public string GetCurTeamName()
    {
        return m_userInfo.RoleName;
    }

    /// <summary>球队等级</summary>
    public uint GetGroupLv()
    {
        return m_userInfo.lev;
    }

    /// <summary>设置球队等级; isRefresh: 通知界面刷新</summary>
    public void SetGroupLv(uint lv, bool isRefresh)
    {
        // The level is cast to byte, so values above 255 wrap.
        m_userInfo.lev = (byte)lv;
        if (isRefresh)
        {
            isRefreshPlayerInfo = true;
        }
    }

    public uint GetGroupExp()
    {
        return m_groupExp;
    }

    /// <summary>
    /// 球队经验等级变化 nCG_ADD_TEAMVALUE, 5 bytes: byte lev, uint32 groupExp.
    /// </summary>
    private void OnTeamValueAdd(byte[] buffer)
    {
        if (buffer == null || buffer.Length < 5)
        {
            return;
        }
        // Level byte at offset 0 and experience at offset 1.
        m_userInfo.lev = buffer[0];
        m_groupExp = BitConverter.ToUInt32(buffer, 1);
        isRefreshPlayerInfo = true;
    }

    public ushort GetVipLV()
    {
        return m_userInfo.VipLev;
    }

    public uint GetPlayerMoney() { return m_money; }
    public uint GetPlayerDiamond() { return m_diamond; }
    public uint getPlayerHonor() { return m_honor; }
    public uint getPlayerSoul() { return m_soul; }
    public uint getPlayerEvolve() { return m_evolve; }
    public uint GetPlayerPhy() { return m_phy; }
    public uint GetPlayerEnergy() { return m_energy; }
    public uint GetPlayerAddSpeedCard() { return m_addSpeedCard; }
    public uint GetTotalRecharge() { return m_totalRecharge; }
    public uint GetPlayerRecePhyTime() { return m_recePhyTime; }
    public uint GetContinueLoginNum() { return m_continueLoginNum; }
    public uint GetTotalLoginNum() { return m_totalLoginNum; }
    public uint GetTodaySendMsgNum() { return m_todaySendMsgNum; }
    public uint GetShotGameNum() { return m_shotGameNum; }
    public uint GetCurLiveness() { return m_curLiveness; }
    public uint GetChallengeCoolDownCount() { return m_challengeCoolDownCount; }
    public uint GetEventChargeNum() { return m_eventChargeNum; }
    public uint GetEventChargeNumDaily() { return m_eventChargeNumDaily; }
    public uint GetEventPayNum() { return m_eventPayNum; }
    public uint GetEventPayNumDaily() { return m_eventPayNumDaily; }

    public uint GetPlayerPhyTimes() { return m_phyTimes; }
    public uint GetPlayerEnergyTimes() { return m_energyTimes; }
    public uint GetPlayerBuyGoldTimes() { return m_buyGoldTimes; }

    /// <summary>
    /// With isRefresh false the value changes without asking the screens to redraw; the two setters
    /// below do the same.
    /// </summary>
    public void SetPlayerPhyTimes(uint times, bool isRefresh)
    {
        m_phyTimes = times;
        if (isRefresh)
        {
            isRefreshPlayerInfo = true;
        }
    }

    public void SetPlayerEnergyTimes(uint times, bool isRefresh)
    {
        m_energyTimes = times;
        if (isRefresh)
        {
            isRefreshPlayerInfo = true;
        }
    }

    public void SetPlayerBuyGoldTimes(uint times, bool isRefresh)
    {
        m_buyGoldTimes = times;
        if (isRefresh)
        {
            isRefreshPlayerInfo = true;
        }
    }

    /// <summary>游戏开始时刻的服务器时间 = 登录时服务器时间 - 已运行秒数</summary>
    public void SetGameStartTime(uint startTime)
    {
        m_gameStartTime = startTime;
    }

    /// <summary>当前服务器时间(自1970年的秒数)</summary>
    public int GetGameCurrentTime(float realtimeSinceStartup)
    {
        // The start time plus whole seconds since startup. For example, start 1000 and 25.7 s
        // since startup give 1025, because the fraction is cut before the uint addition.
        return (int)(m_gameStartTime + (uint)realtimeSinceStartup);
    }

    #endregion

    #region 关卡

    /// <summary>
    /// 关卡记录 nGC_SEND_CHAPTER: int32 count, count × 20 bytes:
    ///   uint32 chapterId, uint32 gameId, int16 star, int16 challengeNum, uint32 resetNum,
    ///   byte receive6, byte receive12, byte receive18, byte unlockAnimation.
    /// A record replaces the one of the same game id.
    /// </summary>
    private void OnChapterInfo(byte[] buffer)
    {
        // Each record is 4 + 4 + 2 + 2 + 4 + 4 × 1 = 20 bytes.
        int count = ReadCount(buffer, 20);
        lock (m_ChapterInfor)
        {
            int index = 4;
            for (int i = 0; i < count; i++)
            {
                ChapterInfor info = new ChapterInfor();
                info.uChapterID = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.uGameID = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.iStar = BitConverter.ToInt16(buffer, index);
                index += 2;
                info.iChallengeNum = BitConverter.ToInt16(buffer, index);
                index += 2;
                info.hadReSetNum = BitConverter.ToUInt32(buffer, index);
                index += 4;
                info.bReceive6 = buffer[index++];
                info.bReceive12 = buffer[index++];
                info.bReceive18 = buffer[index++];
                info.bPlayerUnlockAnimation = buffer[index++];
                // A record replaces the one with the same game id. The list is never cleared here,
                // so records not in a packet stay.
                m_ChapterInfor.RemoveAll(c => c.uGameID == info.uGameID);
                m_ChapterInfor.Add(info);
            }
        }
    }

    /// <summary>关卡的服务器记录; 没有记录时iChallengeNum为-1</summary>
    public ChapterInfor GetServerChapterInfoByGameId(uint gameId)
    {
        lock (m_ChapterInfor)
        {
            for (int i = 0; i < m_ChapterInfor.Count; i++)
            {
                if (m_ChapterInfor[i].uGameID == gameId)
                {
                    return m_ChapterInfor[i];
                }
            }
        }
        ChapterInfor empty = new ChapterInfor();
        // -1 marks "no server record", so callers can tell a missing game from one with 0 tries.
        empty.iChallengeNum = -1;
        return empty;
    }

    /// <summary>一章已获得的星数</summary>
    public int GetChapterPassStarByChapterId(uint chapterId)
    {
        int star = 0;
        lock (m_ChapterInfor)
        {
            for (int i = 0; i < m_ChapterInfor.Count; i++)
            {
                if (m_ChapterInfor[i].uChapterID == chapterId)
                {
                    // Each game's stars count once, because records are unique per game id.
                    star += m_ChapterInfor[i].iStar;
                }
            }
        }
        return star;
    }

    #endregion

    #region 礼包,月卡,明星球员,位置

    /// <summary>
    /// 礼包领取记录 nGC_GIFT_AFTERLOGIN: int32 count, count × 6 bytes:
    ///   byte bType (GIFTTYPE), uint32 GiftID, byte bReceive (1 received). Replaces the list.
    /// </summary>
    private void OnGiftInfo(byte[] buffer)
    {
        // The list is parsed outside the lock and swapped in under it.
        List<GC_GIFT_INFO> list = ReadGiftList(buffer);
        lock (m_GiftInfoList)
        {
            m_GiftInfoList.Clear();
            m_GiftInfoList.AddRange(list);
        }
    }

    /// <summary>
    /// 消费礼包领取记录 nGC_PAYMENT_GIFT_INFOP: the same layout as nGC_GIFT_AFTERLOGIN.
    /// </summary>
    private void OnPaymentGiftInfo(byte[] buffer)
    {
        List<GC_GIFT_INFO> list = ReadGiftList(buffer);
        lock (m_PayGiftInfoList)
        {
            m_PayGiftInfoList.Clear();
            m_PayGiftInfoList.AddRange(list);
        }
    }

    private List<GC_GIFT_INFO> ReadGiftList(byte[] buffer)
    {
        List<GC_GIFT_INFO> list = new List<GC_GIFT_INFO>();
        // Each record is 1 + 4 + 1 = 6 bytes.
        int count = ReadCount(buffer, 6);
        int index = 4;
        for (int i = 0; i < count; i++)
        {
            GC_GIFT_INFO info = new GC_GIFT_INFO();
            info.bType = buffer[index];
            index += 1;
            info.GiftID = BitConverter.ToUInt32(buffer, index);
            index += 4;
            info.bReceive = buffer[index];
            index += 1;
            list.Add(info);
        }
        return list;
    }

    /// <summary>礼包是否已领取</summary>
    public bool IsReceived(GIFTTYPE giftType, uint giftId)
    {
        lock (m_GiftInfoList)
        {
            foreach (GC_GIFT_INFO info in m_GiftInfoList)
            {
                // Only bReceive 1 counts; any other value reads as not received.
                if (info.bType == (byte)giftType && info.GiftID == giftId && info.bReceive == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>每日充值/消费礼包是否已领取(记录在消费礼包列表中)</summary>
    public bool IsDaylyRechargeGiftReceived(GIFTTYPE giftType, uint giftId)
    {
        // Only the payment gift list is searched.
        lock (m_PayGiftInfoList)
        {
            foreach (GC_GIFT_INFO info in m_PayGiftInfoList)
            {
                if (info.bType == (byte)giftType && info.GiftID == giftId && info.bReceive == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 月卡 nGC_MONTHCARD_INFO, 26 bytes: uint16 commond, uint64 team_guid,
    /// uint64 last_buy_time, uint32 day_reward, uint32 purchase_frequency.
    /// </summary>
    private void OnMonthCardInfo(byte[] buffer)
    {
        // A short packet leaves the previous month card data in place.
        if (buffer == null || buffer.Length < 26)
        {
            return;
        }
        MonthCardData data = new MonthCardData();
        // Fields sit at offsets 0, 2, 10, 18 and 22, ending at 26.
        data.commond = BitConverter.ToUInt16(buffer, 0);
        data.team_guid = BitConverter.ToUInt64(buffer, 2);
        data.last_buy_time = BitConverter.ToUInt64(buffer, 10);
        data.day_reward = BitConverter.ToUInt32(buffer, 18);
        data.purchase_frequency = BitConverter.ToUInt32(buffer, 22);
        m_monthcardinfo = data;
    }

    /// <summary>
    /// 明星球员亲密度 nGC_GET_STAR_PLAYER_DATA: int32 count, count × 10 bytes:
    ///   uint32 unique_id, uint16 intimacyLevel, uint32 intimacyExp. Replaces the list.
    /// </summary>
    private void OnStarPlayerData(byte[] buffer)
    {
        // Each record is 4 + 2 + 4 = 10 bytes.
        int count = ReadCount(buffer, 10);
        List<Star_Player_Info> list = new List<Star_Player_Info>();
        int index = 4;
        for (int i = 0; i < count; i++)
        {
            Star_Player_Info info = new Star_Player_Info();
            info.unique_id = BitConverter.ToUInt32(buffer, index);
            index += 4;
            info.intimacyLevel = BitConverter.ToUInt16(buffer, index);
            index += 2;
            info.intimacyExp = BitConverter.ToUInt32(buffer, index);
            index += 4;
            list.Add(info);
        }
        // A new list object replaces the old one instead of the old one being edited.
        m_myStarPlayerList = list;
    }

    public Star_Player_Info GetStarPlayerDataByUniqueId(uint uniqueId)
    {
        for (int i = 0; i < m_myStarPlayerList.Count; i++)
        {
            if (m_myStarPlayerList[i].unique_id == uniqueId)
            {
                return m_myStarPlayerList[i];
            }
        }
        // A missing id gives a default entry with unique_id 0.
        return new Star_Player_Info();
    }

    /// <summary>更新明星球员亲密度(没有时加入)</summary>
    public void UpdateStarPlayerData(uint uniqueId, ushort intimacyLevel, uint intimacyExp)
    {
        // Updates the entry in place when the id is found; otherwise it appends a new one.
        for (int i = 0; i < m_myStarPlayerList.Count; i++)
        {
            if (m_myStarPlayerList[i].unique_id == uniqueId)
            {
                Star_Player_Info info = m_myStarPlayerList[i];
                info.intimacyLevel = intimacyLevel;
                info.intimacyExp = intimacyExp;
                m_myStarPlayerList[i] = info;
                return;
            }
        }
        Star_Player_Info newInfo = new Star_Player_Info();
        newInfo.unique_id = uniqueId;
        newInfo.intimacyLevel = intimacyLevel;
        newInfo.intimacyExp = intimacyExp;
        m_myStarPlayerList.Add(newInfo);
    }

    /// <summary>
    /// 位置培养 nGC_POS_INFO: int32 count, count × 7 bytes:
    ///   byte postionID, uint16 level, uint32 remainExp. Replaces the list.
    /// </summary>
    private void OnPosInfo(byte[] buffer)
    {
        // Each record is 1 + 2 + 4 = 7 bytes.
        int count = ReadCount(buffer, 7);
        List<PositionTrain_BaseInfo> list = new List<PositionTrain_BaseInfo>();
        int index = 4;
        for (int i = 0; i < count; i++)
        {
            PositionTrain_BaseInfo info = new PositionTrain_BaseInfo();
            info.postionID = buffer[index];
            index += 1;
            info.level = BitConverter.ToUInt16(buffer, index);
            index += 2;
            info.remainExp = BitConverter.ToUInt32(buffer, index);
            index += 4;
            list.Add(info);
        }
        m_PosInfo = list;
    }

    #endregion

    #region 宾果

    /// <summary>
    /// 宾果信息 nGC_BINGO_FIRST_INFO (pushed at login, and the reply to CG_BINGO_CREATE_P):
    ///   uint32 errorId; on 0: uint32 img_que_id (0 = no bingo), uint32 lightNum,
    ///   uint32 flashNum, uint32 resetNum, byte activeCount, activeCount × uint16 cellId (1-25),
    ///   byte recordCount, recordCount × byte cellId, byte rewardCount,
    ///   rewardCount × uint16 bingoNum (rewards received).
    /// </summary>
    private void OnBingoInfo(byte[] buffer)
    {
        // 23 bytes is the error id, four uint32 values and three count bytes, the size with every
        // list empty. A nonzero error id, or a shorter packet, leaves the current bingo untouched.
        if (buffer == null || buffer.Length < 23 || BitConverter.ToUInt32(buffer, 0) != 0)
        {
            return;
        }
        int index = 4;
        BingoInfo info = new BingoInfo();
        info.img_que_id = ReadUInt(buffer, ref index);
        BingoLightNum = ReadUInt(buffer, ref index);
        BingoFreeFlashNum = ReadUInt(buffer, ref index);
        BingoFreeResetNum = ReadUInt(buffer, ref index);
        // The count comes from the packet, but each loop also stops at the end of the buffer, so a
        // short packet keeps only the entries that fit.
        int count = buffer[index++];
        for (int i = 0; i < count && index + 2 <= buffer.Length; i++)
        {
            info.bingo_active_status.Add(BitConverter.ToUInt16(buffer, index));
            index += 2;
        }
        // If the buffer ends before this count byte, the count is taken as 0.
        count = index < buffer.Length ? buffer[index++] : 0;
        for (int i = 0; i < count && index < buffer.Length; i++)
        {
            info.refresh_record.Add(buffer[index++]);
        }
        count = index < buffer.Length ? buffer[index++] : 0;
        for (int i = 0; i < count && index + 2 <= buffer.Length; i++)
        {
            info.bingo_Reward.Add(BitConverter.ToUInt16(buffer, index));
            index += 2;
        }
        // The whole bingo record is replaced, and any earlier refresh result is reset to a fresh
        // bingo_flash_info.
        m_bingoinfo = info;
        bingoFlash = new bingo_flash_info();
    }

    /// <summary>
    /// 宾果刷新 nGC_BINGO_FLASH_INFO (reply to CG_BINGO_FLASH_P):
    ///   uint32 errorId; on 0: uint32 flashNum, byte num, num × byte cellId (the five heads).
    /// </summary>
    private void OnBingoFlashInfo(byte[] buffer)
    {
        // 9 bytes is the error id, the uint32 refresh count and the count byte.
        if (buffer == null || buffer.Length < 9 || BitConverter.ToUInt32(buffer, 0) != 0)
        {
            return;
        }
        bingo_flash_info flash = new bingo_flash_info();
        BingoFreeFlashNum = BitConverter.ToUInt32(buffer, 4);
        flash.num = buffer[8];
        // The count is limited to the bytes left; num 5 in a 12-byte buffer copies 3 cells.
        int num = Math.Min(flash.num, buffer.Length - 9);
        flash.refresh_record = new byte[num];
        Buffer.BlockCopy(buffer, 9, flash.refresh_record, 0, num);
        // The current bingo's refresh cells are replaced by a new list built from the copied
        // bytes.
        m_bingoinfo.refresh_record = new List<byte>(flash.refresh_record);
        // blflash marks a new refresh result for screens that poll bingoFlash.
        flash.blflash = true;
        bingoFlash = flash;
    }

    /// <summary>
    /// 格子是否已标记; bSetActive: mark it now (a mark made counts as one of today's marks)
    /// </summary>
    public bool getBingoActiveById(int cellId, bool bSetActive)
    {
        // Returns the state before any marking, so the call that marks a cell returns false; only
        // that call adds to BingoLightNum.
        bool isActive = m_bingoinfo.bingo_active_status.Contains((ushort)cellId);
        if (!isActive && bSetActive)
        {
            m_bingoinfo.bingo_active_status.Add((ushort)cellId);
            BingoLightNum++;
        }
        return isActive;
    }

    /// <summary>完成该宾果数的奖励是否已领取</summary>
    public bool getBingoRewardByType(ushort bingoNum)
    {
        // True when the reward for that bingo count is in the received list.
        return m_bingoinfo.bingo_Reward.Contains(bingoNum);
    }

    #endregion

    #region 解析

    // int32 count at 0, cut to the records the body holds
    private static int ReadCount(byte[] buffer, int recordLength)
    {
        // A null buffer, or one shorter than 4 bytes, gives count 0.
        if (buffer == null || buffer.Length < 4)
        {
            return 0;
        }
        int count = BitConverter.ToInt32(buffer, 0);
        // The number of whole records the body can hold: length 114 with 55-byte records gives
        // (114 - 4) / 55 = 2.
        int max = (buffer.Length - 4) / recordLength;
        // A negative count gives 0, so the parsers' loops do not run.
        if (count < 0)
        {
            return 0;
        }
        return count > max ? max : count;
    }

    private static uint ReadUInt(byte[] buffer, ref int index)
    {
        uint value = BitConverter.ToUInt32(buffer, index);
        index += 4;
        return value;
    }

    private static string ReadString(byte[] buffer, int index, int length)
    {
        // Decodes all 20 bytes as UTF-8, then passes the result through RemoveZero.
        return PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(buffer, index, length));
    }

    // 球员记录(53字节)
    private static PlayerInfo ReadPlayer(byte[] buffer, ref int index)
    {
        // Reads exactly PLAYER_RECORD_LENGTH bytes, moving index past the whole record for the
        // caller's next read.
        PlayerInfo info = new PlayerInfo();
        info.PlayerID = BitConverter.ToUInt64(buffer, index);
        index += 8;
        info.PlayerModelID = BitConverter.ToUInt32(buffer, index);
        index += 4;
        info.PlayerLv = buffer[index];
        index += 1;
        info.PlayerDunk = ReadFloat(buffer, ref index);
        info.PlayerTwoPoint = ReadFloat(buffer, ref index);
        info.PlayerThreePoint = ReadFloat(buffer, ref index);
        info.PlayerControlBall = ReadFloat(buffer, ref index);
        info.PlayerSteal = ReadFloat(buffer, ref index);
        info.PlayerRebound = ReadFloat(buffer, ref index);
        info.PlayerBlock = ReadFloat(buffer, ref index);
        info.PlayerInterference = ReadFloat(buffer, ref index);
        info.PlayerSpeed = ReadFloat(buffer, ref index);
        info.PlayerValue = BitConverter.ToUInt16(buffer, index);
        index += 2;
        info.PlayerStar = buffer[index];
        index += 1;
        info.PlayerLockState = buffer[index];
        index += 1;
        return info;
    }

    private static float ReadFloat(byte[] buffer, ref int index)
    {
        float value = BitConverter.ToSingle(buffer, index);
        index += 4;
        return value;
    }

    #endregion
}
