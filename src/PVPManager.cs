/*
 * Holds the state of one basketball match replay in a lazily created shared instance: the role
 * GameObjects on court, two team headers, per-player data, per-leg game records, summary
 * statistics, rewards and a card-selection result. LoadWarFile parses a byte buffer through a
 * fixed sequence of readers; each reports how many bytes it consumed so the next starts at the
 * right offset, and later readers depend on the team sizes, war type and leg count set by earlier
 * ones. Parsed GameRecords go into a static queue drained by GetPacket and into a static list that
 * reLoadRecord uses to refill the queue. The many ratio methods turn the summary arrays into
 * proportions of the larger side's total, and GetFightMessage handles a separate reply buffer for
 * a repeat challenge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// It declares no base class, so it is a plain object reached through GetInstance rather than a
/// component attached to a GameObject.
/// </summary>
public class PVPManager 
{

    public bool jumpball;
    /// <summary>
    /// Created on the first GetInstance call and dropped by DisposeInstance; the next GetInstance
    /// then builds a fresh object with default field values.
    /// </summary>
    private static PVPManager _instance = null;
    /// <summary>
    /// Static, so it is shared by every instance and survives DisposeInstance; it holds GameRecords
    /// in file order for playback and is emptied by reLoadRecord and ClearWarData.
    /// </summary>
    static Queue RoundPackets = new Queue();
    /// <summary>
    /// Static copy of every record parsed by readLegData, kept after the queue is drained so
    /// reLoadRecord can replay the match from the start.
    /// </summary>
    static List<GameRecord> RoundPacketsList = new List<GameRecord>();
    public ETRUNCARDNUM CheckCurNum;
    /// <summary>
    /// Set by readTrunCard; when it is 1, PlayCardSelect holds the game and player IDs read right
    /// after it.
    /// </summary>
    public byte CheckCardFlag = (byte)0;
    public GameObject Ball;
    public GameObject BallShadow;
    public int DataSumCurIndex = 0;

    /// <summary>
    /// On-court role objects in insertion order; every lookup below returns the first match in this
    /// order and expects each entry to carry a Player component.
    /// </summary>
    private List<GameObject> _RoleList;
    /// <summary>
    /// Team headers filled by readOffense and readDefense; their bNum fields fix the sizes of the
    /// per-player arrays and the index ranges every statistic method reads.
    /// </summary>
    private TeamHeadInfo OffenseInfo;
    private TeamHeadInfo DefenceInfo;
    /// <summary>
    /// One entry per team member in file order, allocated with the matching team's bNum when a war
    /// file is loaded.
    /// </summary>
    private PlayerData[] OffensePlayDataInfo;
    private PlayerData[] DefencePlayDataInfo;
    public PlayReward PlayRewardInfo;//奖励
    /// <summary>
    /// Gate for GetFightMessage, which returns at once while this is false and clears it when a
    /// reply is processed.
    /// </summary>
    public bool isFightAgainActive = false;//再次挑战激活
    /// <summary>
    /// Set by GetFightMessage after a successful reply when a war text path is present;
    /// GetFightMessage never clears it.
    /// </summary>
    public bool isFightAgain = false;//是否再次挑战
    public CardSelect PlayCardSelect;
    public uint PerLevel = 0;//上次经验
    public uint PerExp = 0;//经验附属
    public GameObject ListPanel;//球员列表
    public int HoldBall_ID = 0;

    public GameObject PassBallObj;

    /// <summary>
    /// Third byte of the war file, also reachable through the NvN property.
    /// </summary>
    private byte IsNVN;
    /// <summary>
    /// Number of legs in the war file, written by readLegNum and used by readLegData as its outer
    /// loop count.
    /// </summary>
    private byte LegNum;
    /// <summary>
    /// Offense entries sit at indices 0 to OffenseInfo.bNum - 1 and defence entries follow them;
    /// the array is only rebuilt when both teams have the same size.
    /// </summary>
    private RaceSumInfo[] PVPRaceSumInfo;
    /// <summary>
    /// Add-score totals summed over all records, with the same layout as PVPRaceSumInfo: offense
    /// slots first, defence slots starting at OffenseInfo.bNum.
    /// </summary>
    private ushort[] AddScoreSumInfo;
    /// <summary>
    /// Stays -1 until GetFightMessage receives a non-zero error code, which is stored here.
    /// </summary>
    public short WarErrorType = -1;
    /// <summary>
    /// WarType and WarGameType come from the first two bytes of the war file; WarType also decides
    /// how readDefense names the defence team and how GetDefencePlayerIDs maps IDs.
    /// </summary>
    public WARTYPE WarType;		// 挑战类型
    public WARGAMETYPE WarGameType; //比赛类型
    public int currentMatchTimes;								// 文件中记录当前比赛场次
    public int theTimesWhenPassBall;
    /// <summary>
    /// Counts successful GetPacket dequeues; reLoadRecord and ClearWarData leave it unchanged.
    /// </summary>
    private int ReadTimes = 0;
    public List<GameObject> ToBeDestroyedList = new List<GameObject>();
    public Hashtable hashPlayerScore = new Hashtable();
    public Hashtable hashPlayerRebound = new Hashtable();
    public Hashtable hashPlayerSteal = new Hashtable();
	public Hashtable hashPlayerCap = new Hashtable();
	public Hashtable hashPlayerDunk = new Hashtable();
	public Hashtable hashPlayerAssist = new Hashtable();
	public Hashtable hashPlayerSkill = new Hashtable();

    public int OffenseSocre = 0;                  // 1队当前得分
    public int DefenseSocre = 0;                  // 2队当前得分
    public bool isGoal = false;                // 进球标志
    public bool isRebound = false;              // 篮板标志
    public bool isSteal = false;                // 抢断标志
    public bool isCap = false;                  // 盖帽标志
    public bool isDunk = false;                 // 扣篮标志
    public bool isAssist = false;               // 助攻标志
 
	// start 所有关于球员的Effect特效变量
	public GameObject fxRoleHoldBall;		// 球员运球特效
	public GameObject fxDunkEnd;//空中持球动作结束特效
   
    public GameObject fxDunkStartParticleHips;//空中持球动作开始特效--HIPS
    public GameObject fxDunkStartParticleHead;//空中持球动作开始特效--HEAD
    public GameObject fxDunkStartParticleFootLeft;//空中持球动作开始特效--Left_Foot
    public GameObject fxDunkStartParticleFootRight;//空中持球动作开始特效--Right_Foot
    public GameObject fxDunkStartParticleHandLeft;//空中持球动作开始特效--Left_Hand
	public GameObject fxDunkStartParticleHandRight;//空中持球动作开始特效--Right_Hand
	public GameObject fxRoleCrossover;//球员变向运球特效
	public GameObject fxRoleDizziness;	// 球员眩晕特效
	public GameObject fxCompetitionSkillReleaseFire;  //球员技能施展火特效
	public GameObject fxCompetitionSkillReleaseFlash;  //球员技能施展闪电特效

	public BackBoardEffectPosEnum dunkBackBoardEffectPos;	
	public bool isPlayDunkBackBoardEffect = false;
	
	// end

    public bool shotCameraMode = false;
    public bool dunkCameraMode = false;
    public bool normalCameraMode = false;
	public bool isOnHalfTimePause = false;			// 是否中场休息

    public Transform PvpUiCamera;
    public float gameTimeScale = 1.5f;


    /// <summary>
    /// Only the role list is created here; team data, arrays and the reward item list stay unset
    /// until LoadWarFile runs.
    /// </summary>
    public PVPManager() 
    {
        _RoleList = new List<GameObject>();
    }

    /// <summary>
    /// The first call creates the instance and later calls return the same one until
    /// DisposeInstance clears the reference.
    /// </summary>
    public static PVPManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PVPManager();
        }
        return _instance;
    }

    /// <summary>
    /// Drops the reference only; the static RoundPackets queue and RoundPacketsList keep their
    /// records, so ClearWarData is needed as well to empty them.
    /// </summary>
    public static void DisposeInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// Duplicates are not checked, so adding the same object twice makes it appear twice in the
    /// list and in GetRboundBall results.
    /// </summary>
    public void AddObject(GameObject obj)
    {
        _RoleList.Add(obj);
    }

    /// <summary>
    /// 添加获得物件数量方法
    /// </summary>
    /// <returns></returns>
    public int GetObjectCount()
    {
        return _RoleList.Count;
    }

    public List<GameObject> GetRoleList()
    {
        return _RoleList;
    }

    /// <summary>
    /// 获得物件
    /// </summary>
    /// <returns></returns>
    public GameObject GetGameObject(EachSide side, EPlayPosition ePos)
    {
        GameObject Obj = null;

        foreach (GameObject go in _RoleList)
        {
            if (go.GetComponent<Player>().GameSystemsPos == ePos && go.GetComponent<Player>().MySide == side)
            {
                Obj = go;
                break;
            }
        }

        return Obj;
    }

    /// <summary>
    /// 根据攻防方，来获取对方球队中一个位置为ePos的球员
    /// </summary>
    public GameObject GetPlayerFormOtherTeam(EachSide side, EPlayPosition ePos)
    {
        GameObject gPlayer = null;
        EachSide eOtherSide;

        if (side == EachSide.Defence_Side)
        {
            eOtherSide = EachSide.Offense_Side;
        }
        else
        {
            eOtherSide = EachSide.Defence_Side;
        }

        foreach (GameObject go in _RoleList)
        {
            if (go.GetComponent<Player>().GameSystemsPos == ePos && go.GetComponent<Player>().MySide == eOtherSide)
            {
                gPlayer = go;
                break;
            }
        }
        return gPlayer;
    }

    //获取持球者Obj
    public GameObject GetHoldingBallObj()
    {
        GameObject retObj = null;
        foreach (GameObject obj in _RoleList)
        {
            if (obj.GetComponent<Player>().HoldingBallStatus == PLAY_HOLDING_STATUS.PLAY_HOLDING)
            {
                retObj = obj;
                break;
            }
        }
        if (retObj == null)
        {
            Debug.Log("PVPManager类,GetHoldingBallObj方法：没有成功获得持球者对象！");
        }

        return retObj;
    }

    //是否看着持球人位置
    public bool IsLookAtHoldingBallPos(EPlayPosition pos)
    {
        GameObject holderObj = GetHoldingBallObj();
        if (holderObj == null)
        {
            return false;
        }
        else
        {
            if (holderObj.GetComponent<Player>().GameSystemsPos == pos)
                return true;
            else
                return false;
        }
    }

    //获取当前攻方
    public EachSide GetCurOffense()
    {
        // The offense side is inferred from who holds the ball, not from OffenseInfo, so it can
        // change during playback; with no holder the result is Max_Side.
        GameObject holderObj = GetHoldingBallObj();
        if (holderObj == null)
        {
            return EachSide.Max_Side;
        }
        return holderObj.GetComponent<Player>().MySide;

    }

    /// <summary>
    /// Returns the first role in list order whose action state is the cap action, or null;
    /// GetBreakPlayer and GetShotPlayer follow the same pattern for their states.
    /// </summary>
    public Player GetCapPlayer()
    {
        for (int i = _RoleList.Count, j = 0; j < i; ++j)
        {
            if (_RoleList[j].GetComponent<Player>().ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_CAP)
            {
                return _RoleList[j].GetComponent<Player>();
            }
        }
        return null;
    }

    public Player GetBreakPlayer()
    {
        for (int i = _RoleList.Count, j = 0; j < i; ++j)
        {
            if (_RoleList[j].GetComponent<Player>().ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_BREAK)
            {
                return _RoleList[j].GetComponent<Player>();
            }
        }
        return null;
    }

    //获取正在争抢篮板的玩家
    public List<Player> GetRboundBall()
    {
        List<Player> RoleList_Temp = new List<Player>();
        for (int i = _RoleList.Count, j = 0; j < i; ++j)
        {
            if (
                (_RoleList[j].GetComponent<Player>().ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_REBOUND ||
                _RoleList[j].GetComponent<Player>().ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_REBOUND_MYSELF)
                )
            {
                RoleList_Temp.Add(_RoleList[j].GetComponent<Player>());
            }
        }

        return RoleList_Temp;
    }

    /// <summary>
    /// Shooting and dunking both count as a shot here, so a dunking role is returned if it comes
    /// first in the list.
    /// </summary>
    public Player GetShotPlayer()
    {
        for (int i = _RoleList.Count, j = 0; j < i; ++j)
        {
            if (_RoleList[j].GetComponent<Player>().ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_SHOOTBASKET ||
                _RoleList[j].GetComponent<Player>().ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_DUNK)
            {
                return _RoleList[j].GetComponent<Player>();
            }
        }
        return null;
    }

    /// <summary>
    /// Null entries are skipped; every other role must carry both a Skill and a Player component.
    /// </summary>
    public void OnUpdataPlayerActionAndSkill()
    {
        foreach (GameObject go in _RoleList)
        {
            if (go != null)
            {
                go.GetComponent<Skill>().UpdateSkillAndEffect();
                go.GetComponent<Player>().isUpdateAction = true;
            }
        }
    }

    /// <summary>
    /// Wraps IsNVN; readFlag writes the field directly rather than through this property.
    /// </summary>
    public byte NvN
    {
        get { return IsNVN; }//N对N标志
        set { IsNVN = value; }
    }
    /// <summary>
    /// The leg count has separate write-only and read-only properties; readLegNum sets it and
    /// readLegData loops over it.
    /// </summary>
    public byte SetLegNum
    {
        set { LegNum = value; }
    }
    public byte GetLegNum
    {
        get { return LegNum; }// 设置战报数
    }

    /// <summary>
    /// Records still waiting in the queue, not the total parsed; RoundPacketsList keeps the full
    /// set.
    /// </summary>
    public int PacketSize
    {
        get { return RoundPackets.Count; }
    }

    public int ReadRecordTimes
    {
        get { return ReadTimes; }
    }

    public void AddPacket(GameRecord packet)
    {
        RoundPackets.Enqueue(packet);
    }
    /// <summary>
    /// Returns null once the queue is drained; only successful reads increase ReadTimes, so it
    /// counts records handed out.
    /// </summary>
    public GameRecord GetPacket()
    {
        if (RoundPackets.Count == 0)
        {
            return null;
        }
        ReadTimes++;
        return (GameRecord)RoundPackets.Dequeue();
    }

    /// <summary>
    /// These reward getters read fields written by readRewardInfo for the most recently loaded
    /// file, except bStar, which GetFightMessage can also overwrite.
    /// </summary>
    public ushort GetTeamLv()
    {
        return PlayRewardInfo.uiTeamLv;
    }

    public int GetAddExp()
    {
        return PlayRewardInfo.iAddExp;
    }

    public int GetAddMoney()
    {
        return PlayRewardInfo.iAddMoney;
    }

    public int GetAddHonor()
    {
        return PlayRewardInfo.iAddHonor;
    }

    public byte GetStar()
    {
        return PlayRewardInfo.bStar;
    }

    public List<RewardItem> GetItemList()
    {
        return PlayRewardInfo.ItemList;
    }

    /// <summary>
    /// Adds up the offense block of PVPRaceSumInfo, indices 0 to OffenseInfo.bNum - 1, plus the
    /// matching add-score slots. It needs PVPRaceSumInfo, which readRaceSumInfo only fills when
    /// both teams have the same size. The counters are bytes, so a total above 255 wraps: three
    /// players with 100 shots each sum to 44.
    /// </summary>
    public RaceSumInfo GetOffenseDataSum()
    {
        RaceSumInfo sumInfo = new RaceSumInfo();
        for (byte i = 0; i < OffenseInfo.bNum; ++i)
        {
            sumInfo.bShot += PVPRaceSumInfo[i].bShot;
            sumInfo.bShotbegin += PVPRaceSumInfo[i].bShotbegin;
            sumInfo.bTpshot += PVPRaceSumInfo[i].bTpshot;
            sumInfo.bTpshotbegin += PVPRaceSumInfo[i].bTpshotbegin;
            sumInfo.bRebound += PVPRaceSumInfo[i].bRebound;
            sumInfo.bSteal += PVPRaceSumInfo[i].bSteal;
            sumInfo.bHelpnum += PVPRaceSumInfo[i].bHelpnum;
            sumInfo.bBlock += PVPRaceSumInfo[i].bBlock;
            sumInfo.bAddScore += AddScoreSumInfo[i];
        }
        return sumInfo;
    }

    /// <summary>
    /// Same sum over the defence block, which starts right after the offense entries; with 3
    /// players per side it reads indices 3, 4 and 5.
    /// </summary>
    public RaceSumInfo GetDefenceDataSum()
    {
        RaceSumInfo sumInfo = new RaceSumInfo();
        for (byte i = OffenseInfo.bNum; i < OffenseInfo.bNum + DefenceInfo.bNum; ++i)
        {
            sumInfo.bShot += PVPRaceSumInfo[i].bShot;
            sumInfo.bShotbegin += PVPRaceSumInfo[i].bShotbegin;
            sumInfo.bTpshot += PVPRaceSumInfo[i].bTpshot;
            sumInfo.bTpshotbegin += PVPRaceSumInfo[i].bTpshotbegin;
            sumInfo.bRebound += PVPRaceSumInfo[i].bRebound;
            sumInfo.bSteal += PVPRaceSumInfo[i].bSteal;
            sumInfo.bHelpnum += PVPRaceSumInfo[i].bHelpnum;
            sumInfo.bBlock += PVPRaceSumInfo[i].bBlock;
            sumInfo.bAddScore += AddScoreSumInfo[i];
        }
        return sumInfo;
    }

    /// <summary>
    /// Takes the first offense entry whose bPostion equals pos, copies its counts and stops; if
    /// none matches every field stays zero. The add score is taken from slot bPostion - 1, by
    /// position value rather than entry index. Personal score adds 2 per shot and 3 per
    /// three-pointer: add score 3, 4 shots and 2 three-pointers give 3 + 8 + 6 = 17.
    /// </summary>
    public RaceSumInfo GetOffenseNumDataSum(EPlayPosition pos)
    {
        RaceSumInfo sumInfo = new RaceSumInfo();
        for (byte i = 0; i < OffenseInfo.bNum; ++i)
        {
            if ((byte)pos == PVPRaceSumInfo[i].bPostion)
            {
                sumInfo.bShot += PVPRaceSumInfo[i].bShot;
                sumInfo.bShotbegin += PVPRaceSumInfo[i].bShotbegin;
                sumInfo.bTpshot += PVPRaceSumInfo[i].bTpshot;
                sumInfo.bTpshotbegin += PVPRaceSumInfo[i].bTpshotbegin;
                sumInfo.bRebound += PVPRaceSumInfo[i].bRebound;
                sumInfo.bSteal += PVPRaceSumInfo[i].bSteal;
                sumInfo.bHelpnum += PVPRaceSumInfo[i].bHelpnum;
                sumInfo.bBlock += PVPRaceSumInfo[i].bBlock;
                sumInfo.bAddScore = AddScoreSumInfo[PVPRaceSumInfo[i].bPostion - 1];
                sumInfo.bPersonalScore = (ushort)(AddScoreSumInfo[PVPRaceSumInfo[i].bPostion - 1] + sumInfo.bShot * 2 + sumInfo.bTpshot * 3);
                break;
            }
        }
        return sumInfo;
    }

    /// <summary>
    /// Defence counterpart; the add-score slot is OffenseInfo.bNum + bPostion - 1, so with 5
    /// offense players a defender at position 2 reads slot 6.
    /// </summary>
    public RaceSumInfo GetDefenseNumDataSum(EPlayPosition pos)
    {
        RaceSumInfo sumInfo = new RaceSumInfo();
        for (byte i = OffenseInfo.bNum; i < OffenseInfo.bNum + DefenceInfo.bNum; ++i)
        {
            if ((byte)pos == PVPRaceSumInfo[i].bPostion)
            {
                sumInfo.bShot += PVPRaceSumInfo[i].bShot;
                sumInfo.bShotbegin += PVPRaceSumInfo[i].bShotbegin;
                sumInfo.bTpshot += PVPRaceSumInfo[i].bTpshot;
                sumInfo.bTpshotbegin += PVPRaceSumInfo[i].bTpshotbegin;
                sumInfo.bRebound += PVPRaceSumInfo[i].bRebound;
                sumInfo.bSteal += PVPRaceSumInfo[i].bSteal;
                sumInfo.bHelpnum += PVPRaceSumInfo[i].bHelpnum;
                sumInfo.bBlock += PVPRaceSumInfo[i].bBlock;
                sumInfo.bAddScore = AddScoreSumInfo[OffenseInfo.bNum + PVPRaceSumInfo[i].bPostion - 1];
                sumInfo.bPersonalScore = (ushort)(AddScoreSumInfo[OffenseInfo.bNum + PVPRaceSumInfo[i].bPostion - 1] + sumInfo.bShot * 2 + sumInfo.bTpshot * 3);
                break;
            }
        }
        return sumInfo;
    }

    /// <summary>
    /// Each side's ratio divides its total by the larger of the two totals, so the leading side
    /// gets 1.0 and the other a fraction: offense 6 and defence 4 give 1.0 here and 0.667 from
    /// GetDefenceTwoSocreRatio. Both zero returns 0 instead of dividing. The other team-wide ratio
    /// methods repeat this for one field each, recomputing both sums on every call.
    /// </summary>
    public float GetOffenceTwoSocreRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bShot > defenceSum.bShot ? offenceSum.bShot : defenceSum.bShot;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bShot) / ((float)ratio);
    }

    public float GetOffenceThreeSocreRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bTpshot > defenceSum.bTpshot ? offenceSum.bTpshot : defenceSum.bTpshot;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bTpshot) / ((float)ratio);
    }

    public float GetOffenceReboundRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bRebound > defenceSum.bRebound ? offenceSum.bRebound : defenceSum.bRebound;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bRebound) / ((float)ratio);
    }

    public float GetOffenceStealRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bSteal > defenceSum.bSteal ? offenceSum.bSteal : defenceSum.bSteal;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bSteal) / ((float)ratio);
    }

    public float GetOffenceAssistRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bHelpnum > defenceSum.bHelpnum ? offenceSum.bHelpnum : defenceSum.bHelpnum;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bHelpnum) / ((float)ratio);
    }

    public float GetOffenceBlockRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bBlock > defenceSum.bBlock ? offenceSum.bBlock : defenceSum.bBlock;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bBlock) / ((float)ratio);
    }

    /// <summary>
    /// The add-score totals are ushort, so this comparison is not bounded by 255 like the byte
    /// counters above.
    /// </summary>
    public float GetOffenceAddScoreRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        ushort ratio = offenceSum.bAddScore > defenceSum.bAddScore ? offenceSum.bAddScore : defenceSum.bAddScore;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bAddScore) / ((float)ratio);
    }

    /// <summary>
    /// Uses the same larger-of-two denominator as the offence version, so for any stat at least one
    /// of the two results is 1.0 whenever either total is non-zero.
    /// </summary>
    public float GetDefenceTwoSocreRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bShot > defenceSum.bShot ? offenceSum.bShot : defenceSum.bShot;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bShot) / ((float)ratio);
    }

    public float GetDefenceThreeSocreRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bTpshot > defenceSum.bTpshot ? offenceSum.bTpshot : defenceSum.bTpshot;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bTpshot) / ((float)ratio);
    }

    public float GetDefenceReboundRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bRebound > defenceSum.bRebound ? offenceSum.bRebound : defenceSum.bRebound;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bRebound) / ((float)ratio);
    }

    public float GetDefenceStealRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bSteal > defenceSum.bSteal ? offenceSum.bSteal : defenceSum.bSteal;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bSteal) / ((float)ratio);
    }

    public float GetDefenceAssistRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bHelpnum > defenceSum.bHelpnum ? offenceSum.bHelpnum : defenceSum.bHelpnum;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bHelpnum) / ((float)ratio);
    }

    public float GetDefenceBlockRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        byte ratio = offenceSum.bBlock > defenceSum.bBlock ? offenceSum.bBlock : defenceSum.bBlock;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bBlock) / ((float)ratio);
    }

    public float GetDefenceAddScoreRatio()
    {
        RaceSumInfo offenceSum = GetOffenseDataSum();
        RaceSumInfo defenceSum = GetDefenceDataSum();
        ushort ratio = offenceSum.bAddScore > defenceSum.bAddScore ? offenceSum.bAddScore : defenceSum.bAddScore;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bAddScore) / ((float)ratio);
    }

    /// <summary>
    /// Team header getters return what readOffense and readDefense parsed; in PVE the defence name
    /// comes from the NPC team table rather than the file.
    /// </summary>
    public string GetOffenseTeamName()
    {
        return OffenseInfo.sTeamName;
    }

    public string GetDefenceTeamName()
    {
        return DefenceInfo.sTeamName;
    }

    public byte GetOffenseTeamLevel()
    {
        return OffenseInfo.bTeamLevel;
    }

    public byte GetDefenceTeamLevel()
    {
        return DefenceInfo.bTeamLevel;
    }

    public long GetOffenseTeamID()
    {
        return OffenseInfo.iTeamID;
    }

    /// <summary>
    /// 获取NPC的ID
    /// </summary>
    /// <returns></returns>
    public long  GetDefenceTeamID()
    {
        return DefenceInfo.iTeamID;
    }

    public ushort GetOffenseMatchSocre()
    {
        return OffenseInfo.bScore;
    }

    public byte GetOffenseMatchNum()
    {
        return OffenseInfo.bNum;
    }

    public ushort GetDefenceMatchSocre()
    {
        return DefenceInfo.bScore;
    }

    public byte GetDefenceMatchNum()
    {
        return DefenceInfo.bNum;
    }

    public EachSide GetSelfSideOfMatch()
    {
        if (OffenseInfo.iTeamID == RoleManager.getInstance().GetCurTeamID())
        {
            return EachSide.Offense_Side;
        }
        else if (DefenceInfo.iTeamID == RoleManager.getInstance().GetCurTeamID())
        {
            return EachSide.Defence_Side;
        }
        return EachSide.Max_Side;
    }

    /// <summary>
    /// A tie counts as a defence win, since only a strictly higher offense score returns
    /// Offense_Side.
    /// </summary>
    public EachSide GetMatchWinSide()
    {
        if (OffenseInfo.bScore > DefenceInfo.bScore)
        {
            return EachSide.Offense_Side;
        }
        else
        {
            return EachSide.Defence_Side;
        }
    }

    /// <summary>
    /// Iterates the array length, which equals OffenseInfo.bNum after loading; each int ID is cast
    /// to uint, so a negative ID becomes a large value.
    /// </summary>
    public List <uint> GetOffensePlayerIDs()
    {
        List<uint> _PlayerIDs = new List<uint>();
        for (int i = 0; i < OffensePlayDataInfo.Length; i++)
            _PlayerIDs.Add((uint)OffensePlayDataInfo[i].playerID);
        return _PlayerIDs;
    }

    /// <summary>
    /// bNum is an index into the file-order array, not a position; an index past the team size
    /// throws.
    /// </summary>
    public int GetOffensePlayerID(byte bNum)
    {
        return OffensePlayDataInfo[bNum].playerID;
    }

    /// <summary>
    /// Returns 0 when no offense player holds that position, the same value a stored ID of 0 would
    /// give.
    /// </summary>
    public int GetOffensePlayerIDByPos(EPlayPosition pos)
    {
        for (byte i = 0; i < OffenseInfo.bNum; i++)
        {
            if (OffensePlayDataInfo[i].ePostion == pos)
                return OffensePlayDataInfo[i].playerID;
        }
        return 0;
    }

    public short GetOffensePlayerLevel(byte bNum)
    {
        return OffensePlayDataInfo[bNum].playerLevel;
    }

    public byte GetOffensePlayerStar(byte bNum)
    {
        return OffensePlayDataInfo[bNum].playerStar;
    }

    public EPlayPosition GetOffensePlayerPostion(byte bNum)
    {
        return OffensePlayDataInfo[bNum].ePostion;
    }

    /// <summary>
    /// The IDs returned depend on the war type: in PVE each stored ID is an NPC ID and that NPC's
    /// model_id is returned; otherwise the ID goes through the player base table and its player_id
    /// is returned.
    /// </summary>
    public List<uint> GetDefencePlayerIDs()
    {
        List<uint> _PlayerIDs = new List<uint>();
        if (WarType == WARTYPE.WARTYPE_PVE)
        {
            for (int i = 0; i < DefencePlayDataInfo.Length; i++)
            {
                NPCPlayerInfo nPlayerInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)DefencePlayDataInfo[i].playerID);
                _PlayerIDs.Add(nPlayerInfo.model_id);
            }
        }
        else
        {
            for (int i = 0; i < DefencePlayDataInfo.Length; i++)
            {
                PlayerInfoBase pbi = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)DefencePlayDataInfo[i].playerID);
                _PlayerIDs.Add((uint)pbi.player_id);
            }
        }
        return _PlayerIDs;
    }

    public int GetDefencePlayerID(byte bNum)
    {
        Debug.Log("守方球员ID " + DefencePlayDataInfo[bNum].playerID);
        return DefencePlayDataInfo[bNum].playerID;
    }

    public int GetDefencePlayerIDByPos(EPlayPosition pos)
    {
        for (byte i = 0; i < DefenceInfo.bNum; i++)
        {
            if (DefencePlayDataInfo[i].ePostion == pos)
                return DefencePlayDataInfo[i].playerID;
        }
        return 0;
    }

    public short GetDefencePlayerLevel(byte bNum)
    {
        return DefencePlayDataInfo[bNum].playerLevel;
    }

    public byte GetDefencePlayerStar(byte bNum)
    {
        return DefencePlayDataInfo[bNum].playerStar;
    }

    public EPlayPosition GetDefencePlayerPostion(byte bNum)
    {
        return DefencePlayDataInfo[bNum].ePostion;
    }

    /// <summary>
    /// Per-position ratios compare the players at the same position on each side, using the larger
    /// value as denominator; a side with no player there contributes zeros.
    /// </summary>
    public float GetOffenseNumTwoSocreRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bShot > defenceSum.bShot ? offenceSum.bShot : defenceSum.bShot;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bShot) / ((float)ratio);
    }

    public float GetOffenseNumThreeSocreRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bTpshot > defenceSum.bTpshot ? offenceSum.bTpshot : defenceSum.bTpshot;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bTpshot) / ((float)ratio);
    }

    public float GetOffenceNumReboundRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bRebound > defenceSum.bRebound ? offenceSum.bRebound : defenceSum.bRebound;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bRebound) / ((float)ratio);
    }

    public float GetOffenceNumStealRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bSteal > defenceSum.bSteal ? offenceSum.bSteal : defenceSum.bSteal;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bSteal) / ((float)ratio);
    }

    public float GetOffenceNumAssistRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bHelpnum > defenceSum.bHelpnum ? offenceSum.bHelpnum : defenceSum.bHelpnum;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bHelpnum) / ((float)ratio);
    }

    public float GetOffenceNumBlockRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bBlock > defenceSum.bBlock ? offenceSum.bBlock : defenceSum.bBlock;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bBlock) / ((float)ratio);
    }

    /// <summary>
    /// Shares its name with the team-wide GetOffenceAddScoreRatio; the EPlayPosition argument
    /// selects this per-position overload.
    /// </summary>
    public float GetOffenceAddScoreRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        ushort ratio = offenceSum.bAddScore > defenceSum.bAddScore ? offenceSum.bAddScore : defenceSum.bAddScore;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)offenceSum.bAddScore) / ((float)ratio);
    }

    public float GetDefenceNumTwoSocreRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bShot > defenceSum.bShot ? offenceSum.bShot : defenceSum.bShot;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bShot) / ((float)ratio);
    }

    public float GetDefenceThreeSocreRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bTpshot > defenceSum.bTpshot ? offenceSum.bTpshot : defenceSum.bTpshot;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bTpshot) / ((float)ratio);
    }

    public float GetDefenceReboundRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bRebound > defenceSum.bRebound ? offenceSum.bRebound : defenceSum.bRebound;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bRebound) / ((float)ratio);
    }

    public float GetDefenceStealRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bSteal > defenceSum.bSteal ? offenceSum.bSteal : defenceSum.bSteal;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bSteal) / ((float)ratio);
    }

    public float GetDefenceAssistRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bHelpnum > defenceSum.bHelpnum ? offenceSum.bHelpnum : defenceSum.bHelpnum;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bHelpnum) / ((float)ratio);
    }

    public float GetDefenceBlockRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        byte ratio = offenceSum.bBlock > defenceSum.bBlock ? offenceSum.bBlock : defenceSum.bBlock;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bBlock) / ((float)ratio);
    }

    public float GetDefenceAddScoreRatio(EPlayPosition pos)
    {
        RaceSumInfo offenceSum = GetOffenseNumDataSum(pos);
        RaceSumInfo defenceSum = GetDefenseNumDataSum(pos);
        ushort ratio = offenceSum.bAddScore > defenceSum.bAddScore ? offenceSum.bAddScore : defenceSum.bAddScore;
        if (ratio == 0)
        {
            return 0;
        }
        return ((float)defenceSum.bAddScore) / ((float)ratio);
    }

    /// <summary>
    /// Readers run in a fixed order matching the file layout, and each returns through sum the
    /// bytes it consumed, so sn advances to the next section. The order is also a data dependency:
    /// readDefense needs WarType from readFlag, the data readers need each team's bNum, and
    /// readLegData needs LegNum. A buffer shorter than the layout raises an exception partway, with
    /// earlier sections already applied.
    /// </summary>
    public void LoadWarFile(byte[] buffer)
    {
        int sn = 0, sum = 0;
        readFlag(buffer, sn, out sum);
        sn += sum;
        readOffense(buffer, sn, out sum);
        sn += sum;
        readOffenseData(buffer, sn, out sum);
        sn += sum;
        readDefense(buffer, sn, out sum);
        sn += sum;
        readDefenceData(buffer, sn, out sum);
        sn += sum;
        readLegNum(buffer, sn, out sum);
        sn += sum;
        readLegData(buffer, sn, out sum);
        sn += sum;
        readRaceSumInfo(buffer, sn, out sum);
        sn += sum;
        readRewardInfo(buffer, sn, out sum);
        sn += sum;
        readTrunCard(buffer, sn, out sum);
        sn += sum;
    }

    /// <summary>
    /// Three single bytes: war type, game type and the N-versus-N flag, so this section always
    /// consumes 3 bytes.
    /// </summary>
    private void readFlag(byte[] buffer, int index, out int sn)
    {
        sn = index;
        WarType = (WARTYPE)buffer[index];
        ++index;
        WarGameType = (WARGAMETYPE)buffer[index];
        ++index;
        IsNVN = buffer[index];
        ++index;
        sn = index - sn;
    }

    /// <summary>
    /// Layout is count (1), team ID (8, in the platform byte order BitConverter uses), level (1),
    /// score (2) and name (30), 42 bytes in all. Only the first score byte is stored, so bScore
    /// ranges 0 to 255, while the index skips both bytes to stay aligned.
    /// </summary>
    private void readOffense(byte[] buffer, int index, out int sn)
    {
        sn = index;
        OffenseInfo.bNum = buffer[index];
        ++index;
        OffenseInfo.iTeamID = System.BitConverter.ToInt64(buffer, index);
        index += 8;
        OffenseInfo.bTeamLevel = buffer[index];
        ++index;
        OffenseInfo.bScore = buffer[index];
        index += 2;
        OffenseInfo.sTeamName = UnityHelp.GetStringFromBytes(buffer, index, 30);
        index += 30;
        sn = index - sn;
    }

    /// <summary>
    /// Allocates a fresh array of OffenseInfo.bNum entries, each 8 bytes: ID (4), level (2), star
    /// (1) and position (1); 5 players consume 40 bytes.
    /// </summary>
    private void readOffenseData(byte[] buffer, int index, out int sn)
    {
        sn = index;
        OffensePlayDataInfo = new PlayerData[OffenseInfo.bNum];
        for (int i = 0; i < OffenseInfo.bNum; i++)
        {
            OffensePlayDataInfo[i].playerID = System.BitConverter.ToInt32(buffer, index);
            index += 4;
            OffensePlayDataInfo[i].playerLevel = System.BitConverter.ToInt16(buffer, index);
            index += 2;
            OffensePlayDataInfo[i].playerStar = buffer[index];
            ++index;
            OffensePlayDataInfo[i].ePostion = (EPlayPosition)buffer[index];
            ++index;
        }
        sn = index - sn;
    }

    /// <summary>
    /// Same 42-byte layout as readOffense. In PVE the name comes from the NPC team table keyed by
    /// the team ID, but the 30 name bytes are still skipped so the following sections stay aligned.
    /// </summary>
    private void readDefense(byte[] buffer, int index, out int sn)
    {
        sn = index;
        DefenceInfo.bNum = buffer[index];
        ++index;
        DefenceInfo.iTeamID = System.BitConverter.ToInt64(buffer, index);
        index += 8;
        DefenceInfo.bTeamLevel = buffer[index];
        ++index;
        DefenceInfo.bScore = buffer[index];
        index += 2;

        if (WarType == WARTYPE.WARTYPE_PVE)
            DefenceInfo.sTeamName = StandardDataScript.GetInstance().GetNpcteamFormId((int)DefenceInfo.iTeamID).teamname;
        else
            DefenceInfo.sTeamName = UnityHelp.GetStringFromBytes(buffer, index, 30);

        index += 30;
        sn = index - sn;
    }

    /// <summary>
    /// Same 8-byte-per-player layout as readOffenseData, sized by DefenceInfo.bNum.
    /// </summary>
    private void readDefenceData(byte[] buffer, int index, out int sn)
    {
        sn = index;
        DefencePlayDataInfo = new PlayerData[DefenceInfo.bNum];
        for (int i = 0; i < DefenceInfo.bNum; i++)
        {
            DefencePlayDataInfo[i].playerID = System.BitConverter.ToInt32(buffer, index);
			index += 4;
            DefencePlayDataInfo[i].playerLevel = System.BitConverter.ToInt16(buffer, index);
			index += 2;
            DefencePlayDataInfo[i].playerStar = buffer[index];
            ++index;
            DefencePlayDataInfo[i].ePostion = (EPlayPosition)buffer[index];
            ++index;
        }
        sn = index - sn;
    }

    /// <summary>
    /// One byte; the value becomes the outer loop count of readLegData.
    /// </summary>
    private void readLegNum(byte[] buffer, int index, out int sn)
    {
        sn = index;
        SetLegNum = buffer[index];
        ++index;
        sn = index - sn;
    }

    /// <summary>
    /// For each leg: a one-byte record count, then that many records. Each record holds every
    /// offense player's block followed by every defence player's block; GameRecord parses each
    /// block and reports its length through sn_sum. Each block's add score, looked up by that
    /// player's game position, is summed into slot k for offense and OffenseInfo.bNum + k for
    /// defence. Records go to both the queue and the list, neither emptied here, so ClearWarData
    /// belongs before loading another file.
    /// </summary>
    private void readLegData(byte[] buffer, int index, out int sn)
    {
        // A new array on every load, so add-score totals start from zero even if the static stores
        // still hold old records.
        AddScoreSumInfo = new ushort[OffenseInfo.bNum + DefenceInfo.bNum];
        int sn_sum = 0;

        sn = index;
        for (byte i = 0; i < GetLegNum; i++)
        {
            byte bNum = buffer[index];
            ++index;
            for (byte j = 0; j < bNum; j++)
            {
                GameRecord gameRecord = new GameRecord(OffenseInfo.bNum, DefenceInfo.bNum);
                for (byte k = 0; k < OffenseInfo.bNum; k++)
                {
                    sn_sum = 0;
                    gameRecord.setOffenseLegData(buffer, index, out sn_sum, k, i);
                    index += sn_sum;
                    AddScoreSumInfo[k] += gameRecord.GetOffenseAddScore(gameRecord.GetOffenseGameSystemsPos(k));
                }
                for (byte k = 0; k < DefenceInfo.bNum; k++)
                {
                    sn_sum = 0;

                    gameRecord.setDefenceLegData(buffer, index, out sn_sum, k, i);
                    index += sn_sum;
                    AddScoreSumInfo[OffenseInfo.bNum + k] += gameRecord.GetDefenceAddScore(gameRecord.GetDefenceGameSystemsPos(k));
                }
                AddPacket(gameRecord);
                RoundPacketsList.Add(gameRecord);
            }
        }
        sn = index - sn;
    }

    /// <summary>
    /// Parsed only when both teams have the same size. Each entry is 9 single bytes, a position
    /// followed by eight counters, and offense entries come first to match the ranges the sum
    /// methods read; 5 versus 5 gives 10 entries and 90 bytes.
    /// </summary>
    private void readRaceSumInfo(byte[] buffer, int index, out int sn)
    {
        sn = index;
        if (OffenseInfo.bNum != DefenceInfo.bNum)
        {
            // Overwrites sn with 0 so LoadWarFile does not advance, and PVPRaceSumInfo keeps its
            // previous value, which is null after ClearWarData.
            sn = 0;
            return;
        }
        byte bNum = (byte)(OffenseInfo.bNum + DefenceInfo.bNum);
        PVPRaceSumInfo = new RaceSumInfo[bNum];
        for (byte i = 0; i < bNum; ++i)
        {
            PVPRaceSumInfo[i].bPostion = buffer[index];
            ++index;
            PVPRaceSumInfo[i].bShot = buffer[index];
            ++index;
            PVPRaceSumInfo[i].bShotbegin = buffer[index];
            ++index;
            PVPRaceSumInfo[i].bTpshot = buffer[index];
            ++index;
            PVPRaceSumInfo[i].bTpshotbegin = buffer[index];
            ++index;
            PVPRaceSumInfo[i].bRebound = buffer[index];
            ++index;
            PVPRaceSumInfo[i].bSteal = buffer[index];
            ++index;
            PVPRaceSumInfo[i].bHelpnum = buffer[index];
            ++index;
            PVPRaceSumInfo[i].bBlock = buffer[index];
            ++index;
        }
        sn = index - sn;
    }

    /// <summary>
    /// Starts with a one-byte entry count; each entry is 9 bytes: type (1), item ID (4) and amount
    /// (4). The five scalar rewards are zeroed and the item list emptied or created first, so a
    /// type absent from the file reads as zero. Scalar types overwrite, so a repeated type keeps
    /// its last amount, while item entries accumulate. Unknown types still consume their 9 bytes.
    /// </summary>
    private void readRewardInfo(byte[] buffer, int index, out int sn)
    {
        sn = index;

        byte bNum = buffer[index];
        ++index;
        PlayRewardInfo.iAddMoney = 0;
        PlayRewardInfo.iAddExp = 0;
        PlayRewardInfo.bStar = 0;
        PlayRewardInfo.uiTeamLv = 0;
        PlayRewardInfo.iAddHonor = 0;

        if (PlayRewardInfo.ItemList != null)
            PlayRewardInfo.ItemList.Clear();
        else
            PlayRewardInfo.ItemList = new List<RewardItem>();
        for (int i = 0; i < bNum; i++)
        {
            byte _Type = buffer[index];
            ++index;
            int item_id = System.BitConverter.ToInt32(buffer, index);
            index += 4;
            int item_Num = System.BitConverter.ToInt32(buffer, index);
            index += 4;
            switch (_Type)
            {
                case 1://金钱
                    PlayRewardInfo.iAddMoney = item_Num;
                    break;
                case 2://经验
                    PlayRewardInfo.iAddExp = item_Num;
                    break;
                case 3://通关星
                    PlayRewardInfo.bStar = (byte)item_Num;
                    break;
                case 4://球队等级
                    PlayRewardInfo.uiTeamLv = (ushort)item_Num;
                    // Besides storing it, the team level is pushed to RoleManager immediately,
                    // during parsing.
                    RoleManager.getInstance().SetGroupLv(PlayRewardInfo.uiTeamLv, false);
                    break;
                case 5://道具奖励
                    RewardItem _rItem = new RewardItem();
                    _rItem.item_id = (uint)item_id;
                    // The display name combines the item table's name and quality for this ID,
                    // both looked up through the same table call.
                    _rItem.item_name = PublicFunction.GetInstance().GetColorNameByQuality(StandardDataScript.GetInstance().GetItemBaseInfoByItemID(_rItem.item_id).item_name, StandardDataScript.GetInstance().GetItemBaseInfoByItemID(_rItem.item_id).item_quality);
                    _rItem.item_Num = item_Num;
                    PlayRewardInfo.ItemList.Add(_rItem);

                    break;
                case 6:
                    PlayRewardInfo.iAddHonor = item_Num;//荣誉
                   
                    break;

                case 7:
                    PlayRewardInfo.iIntergral = item_Num;//积分

                    break;
                default:
                    break;

            }
        }
        sn = index - sn;
    }

    /// <summary>
    /// One flag byte, followed by two 4-byte IDs only when the flag is 1, so this section is 1 or 9
    /// bytes long; for other flag values PlayCardSelect keeps its earlier contents.
    /// </summary>
    private void readTrunCard(byte[] buffer, int index, out int sn)
    {
        sn = index;
        CheckCardFlag = buffer[index];
        ++index;
        if (CheckCardFlag == 1)
        {
            PlayCardSelect.iGame_Id = System.BitConverter.ToInt32(buffer, index);
            index += 4;
            PlayCardSelect.iPlayer_Id = System.BitConverter.ToInt32(buffer, index);
            index += 4;
        }
        sn = index - sn;
    }

    /// <summary>
    /// Rebuilds the playback queue from the full record list so playback restarts from the first
    /// record; ReadTimes keeps counting from its current value.
    /// </summary>
    public void reLoadRecord()
    {
        RoundPackets.Clear();
        for (int i = 0; i < RoundPacketsList.Count; i++)
        {
            AddPacket(RoundPacketsList[i]);
        }
    }

    /// <summary>
    /// Empties both static record stores and drops the per-player and summary arrays; team headers,
    /// add-score totals, reward data and ReadTimes are left as they are.
    /// </summary>
    public void ClearWarData()
    {
        RoundPackets.Clear();
        RoundPacketsList.Clear();
        OffensePlayDataInfo = null;
        DefencePlayDataInfo = null;
        PVPRaceSumInfo = null;
    }

    /// <summary>
    /// Formats a count of seconds as minutes and seconds with one leading zero on the minutes and a
    /// padded second: 75 gives 01:15 and 5 gives 00:05. Zero or negative input returns 00:00.
    /// </summary>
    public string getTime(int ti)
    {
        int minute = 0;
        int second = 0;
        string time = string.Empty;
        minute = (int)( ti / 60);
        second = ti % 60;
        if (ti <= 0)
        {
            return "00:00";
        }
        if (second < 10)
        {
            time = "0" + minute + ":0" + second;
        }
        else
        {
            time = "0" + minute + ":" + second;
        }
        return time;
    }
 
    //再次挑战调用
    public void GetFightMessage(byte[] buffer)
    {
        if (!isFightAgainActive)
            return;
        isFightAgainActive = false;
        int index = 0;
        Fight fight = new Fight();

        // The error code occupies 4 bytes but is narrowed to short; zero means success, and any
        // other value is kept in WarErrorType with nothing more read.
        short errcode = (short)(System.BitConverter.ToUInt32(buffer, index));
        index += 4;
        if (errcode == 0)
        {
            fight.chapterid = (uint)(System.BitConverter.ToUInt32(buffer, index));
            index += 4;
            fight.checkpointid = (uint)(System.BitConverter.ToUInt32(buffer, index));
            index += 4;
            // Success layout: chapter ID (4), checkpoint ID (4) and war type (1); PVE replies add
            // a star byte, a flag byte and a 100-byte path string.
            fight.wartype = (WARTYPE)buffer[index];
            ++index;
            if (fight.wartype == WARTYPE.WARTYPE_PVE)
            {
                byte star = buffer[index];
                PVPManager.GetInstance().PlayRewardInfo.bStar = star;
                ++index;
                // The flag byte is applied only while the temple is closed, the team level is at
                // least 25 and no guide is running, but it is skipped either way so the path
                // string is read from the right offset.
                if (!CheckPointUI.IsTempleOpened && RoleManager.getInstance().GetGroupLv() >= 25 && !GuideDataManager.GetInstance().IsGuideProcessing)
                {
                    CheckPointUI.IsTempleOpened = (buffer[index] == 1) ? true : false;
                }
                ++index;

                string warTextPath = UnityHelp.GetStringFromBytes(buffer, index, 100);
                index += 100;
                // The path is cleared before being set, so a null string from the reader leaves it
                // empty.
                StandardDataScript.GetInstance().WarTextPath = string.Empty;
                if (warTextPath != null)
                {
                    StandardDataScript.GetInstance().WarTextPath = warTextPath;
                }

                // Every chapter entry matching the checkpoint is updated when the star count is
                // positive: its challenge count rises by one, that count is copied to RoleManager,
                // and the stored star is raised but never lowered; stored 2 with new 3 becomes 3,
                // stored 3 with new 1 stays 3.
                foreach (ChapterInfor ci in RoleManager.getInstance().m_ChapterInfor)
                {
                    if (ci.uGameID == fight.checkpointid && star > 0)
                    {
                        ci.iChallengeNum++;
                        RoleManager.getInstance().curFightTimes = ci.iChallengeNum;
                        if (ci.iStar < star)
                        {
                            ci.iStar = star;
                        }
                        Debug.LogWarning(" 挑战文件路径：" + StandardDataScript.GetInstance().WarTextPath);
                    }
                }
            }

            // Checked for every war type; outside PVE the path is not touched in this method, so a
            // value left from an earlier call also sets isFightAgain.
            if (StandardDataScript.GetInstance().WarTextPath != string.Empty)//读取数据
            {
                isFightAgain = true;
            }

        }
        else
        {

            WarErrorType = errcode;
        }
    }

    /// <summary>
    /// Returns the fill fraction for an experience bar: exp divided by the level's required exp
    /// from the team level table. An exp that is negative as an int, 2^31 or more as uint, is
    /// treated as 0, level 0 gives 0, and the result is capped at 0.99 so the bar never shows full:
    /// 450 of 1000 gives 0.45, 1000 of 1000 gives 0.99.
    /// </summary>
    public float ExpBarFromExpandLv(uint lv, uint exp)
    {
        float t = 0;
        if ((int)exp < 0)
        {
            exp = 0;
        }
        if (lv > 0)
        {
            uint ExpRequired = StandardDataScript.GetInstance().GetTeamLvUpFormId((int)lv).exp_required;
            t = (float)exp / (float)ExpRequired;
        }
        if (t >= 0.99f)
        {
            t = 0.99f;
        }
        return t;
    }
}
