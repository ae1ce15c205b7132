/*
 * Loads the game's fixed-layout binary configuration tables on demand and answers lookups over
 * them through one shared instance. Most getters first call LoadResolveConfigFileByName with their
 * table's file name. That dispatcher runs the matching Load method only when the name is not yet
 * registered, then records the name, so a table is read from disk once until
 * ClearConfigFileNameList empties the registry. Apart from the tips table, each loader opens a
 * file under define.GetLocalDocumentDirAssetsPath() plus "file/" and reads fixed-width records
 * into a fresh list. Getters scan these lists linearly and return the first match or a default
 * record.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The private table lists stay null until their table is first requested. Code inside the class
/// should reach them through the matching getter or LoadResolveConfigFileByName rather than read
/// them directly.
/// </summary>
public class StandardDataScript
{
    /// <summary>
    /// 表格数据相关
    /// </summary>
    private List<string> hasLoadConfigFileNameList = null;

    public bool isLoadWarText = false;

    public string WarTextPath;

    #region  球员基本信息

    private List<PlayerInfoBase> m_playlst;

    #endregion

    #region  球员升级信息

    /// <summary>
    /// Level-up rows are split by player_quality. List n holds quality n for 1 through 7, and rows
    /// with any other quality byte go into the first list. The three lookups below use the same
    /// fallback, so the split and the lookups have to be changed together.
    /// </summary>
    private List<Player_lvup_info> m_player_lvup_info_1;
    private List<Player_lvup_info> m_player_lvup_info_2;
    private List<Player_lvup_info> m_player_lvup_info_3;
    private List<Player_lvup_info> m_player_lvup_info_4;
    private List<Player_lvup_info> m_player_lvup_info_5;
    private List<Player_lvup_info> m_player_lvup_info_6;
    private List<Player_lvup_info> m_player_lvup_info_7;

    #endregion

    #region 提示语相关

    public List<STTipsText> m_Tips_info = null;

    /// <summary>
    /// Tip rows keyed by tips_id, filled by loadTipsData. When the file repeats an id,
    /// Dictionary.Add throws on the second row, which is logged and dropped, so the first row with
    /// that id is the one kept.
    /// </summary>
    public Dictionary<short, STTipsText> dic_Tips_info = null;

    #endregion

    #region 章节和第几关相关

    private List<Local_ChapterDescription> m_ChapterDescriptionList = null;

    private List<Local_ChapterSmallDescription> m_ChapterSmallDescriptionList = null;

    #endregion

    #region 球员npc信息

    private List<NPCPlayerInfo> m_npc_player_info = null;

    #endregion

    #region 默认球队升级信息

    private List<TeamDefaultInfo> m_Team_Defalut_Info_List;

    /// <summary>
    /// Filled by LoadTeamLvUpInfor in file order. GetLvListForSubstitute depends on that order when
    /// it derives unlockSubstituteLimitLIst.
    /// </summary>
    public List<TeamLevelUpInfo> m_TeamLvUpList;

    /// <summary>
    /// Team levels at which the substitute count first reaches 1, 2, 3 and so on. It is recomputed
    /// every time the team level table is loaded.
    /// </summary>
    public List<short> unlockSubstituteLimitLIst;

    #endregion

    #region 选秀系统 add 20160708

    public List<SelectPlayer_Info> m_SelectPlayerInfoList;

    #endregion

    #region 主场系统 就是只球员间的羁绊 add 20160726

    private List<PlayerNexus> m_PlayerNexus_Info;

    #endregion

    #region 资源图片相关

    private List<resource_image_info> m_Resource_image_info;

    #endregion

    #region 属性相关

    private List<attribute_grade_info> m_Attribute_Level_info;

    #endregion

    #region 技能相关

    private List<SkillBaseInfo> m_Skill_Base_Info;

    private List<SkillEffectInfo> m_Skill_Effect_Info;

    private List<ResourceEffectInfo> m_Resource_Effect_Info;

    #endregion

    #region 选人包

    public List<select_pack_info> m_selectPackInfoList;

    #endregion

    #region 随机名字相关（start）

    public List<Random_Name_Text> m_FirstNameList;

    public List<Random_Name_Text> m_SecondNameList;

    #endregion 随机名字相关（end）

    #region NPC队伍信息表

    private List<NPCTeamInformation> m_NPCteaminfor;

    #endregion

    #region 位置升级信息
    private List<Position_lvup_info> m_Pos_Lvup_info;
    #endregion

    #region 球员属性信息
    private List<Player_attribute_info> m_Player_Attr_info;
    #endregion

    #region 球员图鉴 add 20161118
    private List<Player_Evolve_info> m_Player_Evolve_info;

    /// <summary>
    /// 当前大章节id
    /// </summary>
    public Int16 CurChapterID = 0;

    /// <summary>
    /// 当前的小章节id
    /// </summary>
    public Int16 CurSmallChapterID = 0;

    /// <summary>
    /// 跳转ui
    /// </summary>
    public MainSceneUI AutoToShowUI = MainSceneUI.NONE;

    #endregion

    #region 装备系统 add 20161118

    private List<Equip_Info> m_Equip_Info;

    #endregion

    #region 装备加工表 add 20161118

    private List<Equip_Intensify_Info> m_Equip_Intensify_Info;

    #endregion

    #region 物品基本信息表 add 20161118

    private List<Item_Base_Info> m_Item_Basse_Info;

    #endregion

    #region vip等级属性表 add 20161202
    private List<Vip_lv_info> m_VipLvInfo;
    #endregion

    #region 时间与钻石换算表 add 20161202
    private List<Overall_time_info> m_Overall_Time_Info;
    #endregion

    #region 礼包奖励表 add 20161202
    private List<Gift_reward_info> m_Gift_Reward_Info;
    #endregion

    #region 礼包等级表 add 20161202
    private List<Gift_lv_info> m_Gift_Lv_Info;
    #endregion

    #region 礼包服务器表 add 20161202
    private List<Gift_Server_info> m_Gift_Server_Info;
    #endregion

    #region 礼包登录表 add 20161202
    private List<Gift_Login_info> m_Gift_Login_Info;
    #endregion

    #region 碎片合成表 add 20161206
    private List<FragmentCompoundInfo> m_Fragment_Compound_Info;
    #endregion

    #region 挑战巅峰信息表 add 20170103
    private List<Peak_Road_Level_Info> m_PeakRoad_LevelInfo_List;
    #endregion

    #region 荣耀商店表 add 20170103
    private List<HonorshopCardInfo> m_HonorshopInfo_List;
    #endregion

    #region 挑战系统表 add 20170103
    private List<ChallengeRankInfo> m_ChallengeRankInfo_List;
    #endregion

    #region 神秘商店信息表 add by 20170117
    private List<MysteriousShopInfo> m_Mysterious_Shop_Info_List;
    #endregion

    #region 日常活动信息表 add by 20170117
    private List<DailyEventInfo> m_DailyEventInfoList;
    #endregion

    #region 射击小游戏表 add by 20170117
    private List<ShotGameInfo> m_ShotGameInfoList;
    #endregion

    #region 新手引导信息表 add by 20170120
    private List<Newbee_Guide_Info> m_Newbee_Guide_Info_List;
    #endregion

    #region 计划表 add by 20170119
    /// <summary>
    /// A single record rather than a list, because LoadPlanInfo reads exactly one plan with twelve
    /// level and diamond steps.
    /// </summary>
    private PlanInfo m_PlanInfo;
    #endregion

    #region 活跃奖励表 add by 20170119
    private List<liveness_reward_info> m_LivenessRewardInfoList;
    #endregion

    #region 活跃来源表 add by 20170119
    private List<liveness_source_info> m_LivenessSourceInfoList;
    #endregion

    #region 礼包活动表 add by 20170119
    private List<gift_event_info> m_GiftEventInfoList;
    #endregion

    #region 商城奖励信息表 add by 20170123
    private List<ShopCity_Item_Info> m_ShopCityInfoList;
    #endregion

    #region 运营活动信息表 add by 20170124
    private List<operation_event_info> m_operation_event_infoList;
    #endregion

    #region 兑换公式信息表 add by 20170124
    private List<ExchangeformulaInfo> m_exchange_formula_info_List;
    #endregion

    #region 日常训练信息表 add by 20170126
    private List<Daily_Train_Info> m_training_match_info_list;
    #endregion

    #region 难易程度信息表 add by 20170126
    private List<Difficulty_Info> m_difficulty_info_list;
    #endregion

    #region 支付信息表	add by 20170208
    private List<Recharge_Item_Info> m_rechargeItemInfoList;
    #endregion

    #region 装备套装 add by 20170210
    private List<Equip_Suit_Info> m_equipsuitinfolist;
    #endregion

    #region 装备合成 add by 20170210
    private List<Equip_compound_Info> m_equipCompoundinfolist;
    #endregion

    #region 球员遴选信息表 add by 20170214
    private List<Select_Rank_Info> m_selectRankInfoList;
    #endregion

    #region 高级商店信息表 add by 20170214
    private List<AdvancedShopInfo> m_advancedShopInfoList;
    #endregion

    #region 更新地址表 add by 20170221
    private List<UpdateURLInfo> m_updateUrlInfoList;
    #endregion

    #region 敏感词信息表 add by 20170317
    private List<Sensitive_Word_Struct> m_sensitiveWordList;
    #endregion

    #region 球星基础信息表 add by 20170331
    private List<star_players_info> m_starPlayersInfoList;
    #endregion

    #region 球星默契等级信息表 add by 20170331
    private List<star_intimacy_info> m_starIntiamcyInfoList;
    #endregion

    #region BINGO系统	add by 20170404
    private List<bingo_img_queue> m_bingoQueueList;
    #endregion

    #region 货币系统	add by 20170406
    private List<pay_symbol_info> m_paySymbolList;
    #endregion

    #region BINGO奖励表 add by 20170407
    private List<bingo_reward_info> m_bingoReward;
    #endregion

    #region 物品选择包 add by 20170420
    private List<item_select_info> m_chooseItemList;
    #endregion
    #region 俱乐部升级信息表 add by 20170717

    private List<club_lvup_info> m_clubLvUpInfoList;

    #endregion
    #region 俱乐部捐献花费信息表 add by 20170717

    private List<club_donate_info> m_clubDonateCostInfoList;

    #endregion
    #region add by 20170810
    private List<overall_parameter_info> m_overallParameterInfoList;
    #endregion

    /// <summary>
    /// world cup 第二周活动积分排行奖励信息表
    /// </summary>
    private List<wgc_rank_reward_data_Info> m_wgcRankRewardDataLs;

    #region add by  20171024

    private List<monthly_sign_in_info> m_monthlySignInInfoList = null;

    #endregion

    #region 俱乐部传说模式

    private static Dictionary<string, int> na;
    private List<guild_legend_info> m_guildLegendInfoList;

    #endregion

    #region 俱乐部传说模式排名奖励表

    private List<guild_rank_info> m_guildLegendRankRewardList;

    #endregion
    /// <summary>
    /// The registry is allocated here so that IsConfigFileLoadedByName and
    /// RegisterHasLoadedConfigFile can use it without a null check.
    /// </summary>
    public StandardDataScript()
    {
        hasLoadConfigFileNameList = new List<string>();
    }

    private static StandardDataScript _instance = null;
    /// <summary>
    /// Lazily creates the shared instance on the first call and returns that same object
    /// afterwards. All loaded tables therefore live in this one object for the life of the process.
    /// </summary>
    public static StandardDataScript GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StandardDataScript();
        }
        return _instance;
    }

    /// <summary>
    /// 通过表名称Load按需加载数据
    /// </summary>
    /// <param name="fileName"></param>
    public void LoadResolveConfigFileByName(string fileName)
    {
        // Skips the whole switch when the name is already registered, which is what makes repeated
        // getter calls cheap after the first load.
        if (!IsConfigFileLoadedByName(fileName))
        {
            // The switch compares names exactly and is case-sensitive. Each case string must equal
            // the literal passed by the matching getter; for example "PlayerLvupInof.dat" has to
            // be spelled the same in both places, or the getter reads a list that was never
            // filled.
            switch ((fileName))
            {
                case "SkillBaseInfo.dat"://初始化技能基本信息
                    LoadSkillBaseInfo();
                    break;

                case "SkillEffectInfo.dat"://初始化技能特效信息
                    LoadSkillEffectInfo();
                    break;

                case "ResourceEffectInfo.dat"://初始化特效资源信息
                    LoadResourceEffectInfo();
                    break;

                case "randomname.dat"://初始化随机名称信息
                    LoadRandomNameInfo();
                    break;

                case "AttributeGradeInfo.dat"://初始化属性等级信息
                    LoadAttributeLevelInfo();
                    break;

                case "PlayerRelationInfo.dat"://初始化球员绊信息
                    LoadPlayerNexusInfo();
                    break;

                case "playerinfo.dat"://初始化球员基本信息
                    loadRoleData();
                    break;

                case "PlayerLvupInof.dat"://初始化等级升级信息
                    LoadUpdateData();
                    break;	

                case "npcplayerinfo.dat"://初始化NPC球员信息
                    LoadNpcPlayerInfo();
                    break;

                case "ResourceImageInfo.dat"://初始化资源路径
                    loadResourceImagePath();
                    break;

                case "TipsOverallInfo.dat"://初始化提示信息
                    loadTipsData();
                    break;

                case "TeamLvUpInfo.dat"://初始化球队等级升级信息
                    LoadTeamLvUpInfor();
                    break;

                case "ChapterInfo.dat"://初始化章节和关卡信息
                    loadChapterData();
                    break;

                case "GameInfo.dat"://初始化小游戏信息
                    loadSmallGameInfo();
                    break;

                case "NpcTeamInfo.dat"://初始化NPC球队信息
                    LoadNPCTeamInfo();
                    break;

                case "PlayerSelectInfo.dat"://初始化选秀信息
                    LoadSelectPlayerInfo();
                    break;

                case "PositionInfo.dat"://初始化位置信息
                    LoadPosTrainingData();
                    break;

                case "PlayerAttributeInfo.dat"://初始化球员属性
                    LoadPlayerAttrInfo();
                    break;

                case "PlayerEvolveInfo.dat"://初始化球员图鉴升阶信息 add 20161118
                    LoadPlayer_Evolve_Info();
                    break;

                case "EquipInfo.dat"://装备信息表 add 20161118
                    LoadEquipInfo();
                    break;

                case "EquipIntensifyInfo.dat"://装备加工表 add 20161118
                    LoadEquipIntensifyInfo();
                    break;

                case "ItemBaseInfo.dat"://物品基本信息表 add 20161118
                    LoadItemBaseInfo();
                    break;

                case "FragmentCompoundInfo.dat"://物品碎片表 add 20161206
                    LoadFragmentCompoundInfo();
                    break;

                case "VipLvInfo.dat"://vip等级属性表 add 20161202
                    LoadVipLvInfo();
                    break;

                case "OverallTimeInfo.dat"://时间与钻石换算表 add 20161202
                    LoadOverallTimeInfo();
                    break;

                case "GiftRewardInfo.dat"://礼包奖励表 add 20161202
                    LoadGiftRewardInfo();
                    break;

                case "GiftLvInfo.dat"://礼包等级（vip）表 add 20161202
                    LoadLvGiftInfo();
                    break;

                case "GiftServersInfo.dat"://礼包服务器表 add 20161202
                    LoadServerGiftInfo();
                    break;

                case "GiftLoginInfo.dat"://礼包登录表 add 20161202
                    LoadLoginGiftInfo();
                    break;

                case "RoadPeakInfo.dat"://巅峰信息表 add 20170103
                    LoadPeakRoadLevelInfo();
                    break;

                case "ChallengeRankInfo.dat"://挑战排行信息表 20170103
                    LoadChallengeRankInfo();
                    break;

                case "TeamDefaultFormation.dat"://默认球队阵容信息表
                    LoadTeamDefaultInfo();
                    break;

                case "MysteriousShopInfo.dat"://神秘商店信息表
                    LoadBlackMarketInfo();
                    break;

                case "DailyEventInfo.dat":
                    LoadDailyEventInfo();
                    break;

                case "ShotGameInfo.dat":
                    LoadShotGameInfo();
                    break;

                case "NewbeeGuideInfo.dat"://新手引导信息表
                    LoadNewGuideInfo();
                    break;

                case "PlanInfo.dat"://计划信息表
                    LoadPlanInfo();
                    break;

                case "LivenessRewardInfo.dat"://活跃奖励表
                    LoadLivenessRewardInfo();
                    break;

                case "LivenessSourceInfo.dat"://活跃来源表
                    LoadLivenessSourceInfo();
                    break;

                case "ItemShopInfo.dat"://商城信息表
                    LoadShopCityInfo();
                    break;

                case "GiftEventInfo.dat"://礼包活动表
                    LoadGiftEventInfo();
                    break;

                case "operationeventinfo.dat"://运营活动表
                    LoadOperationEventInfo();
                    break;

                case "exchangeformula.dat"://兑换公式信息表 add by 20170124
                    LoadExchangeformulaInfo();
                    break;

                case "dailytraininginfo.dat"://日常训练信息表 add 20170126
                    LoadTrainingMatchInfo();
                    break;

                case "difficultyinfo.dat"://难易程度信息表
                    LoadDifficultyInfo();
                    break;

                case "paybaseinfo.dat"://支付信息表 add by 20170126
                    LoadRechargeItemInfoList();
                    break;

                case "equipsuitinfo.dat"://装备套装表 add by 20170210
                    LoadEquipSuitInfo();
                    break;

                case "equipcompoundinfo.dat"://装备合成表 add by 20170210
                    LoadEquipCompoundInfo();
                    break;

                case "selectrankinfo.dat"://球员遴选信息表 add by 20170214
                    LoadSelectRankInfo();
                    break;

                case "advancedshopinfo.dat"://高级商店信息表 add by 20170214
                    LoadAdvancedShopInfo();
                    break;

                case "updateurl.dat":
                    LoadUpdateURLInfo();
                    break;

                case "sensitivewordsinfo.dat":
                    LoadSensitiveWordInfo();
                    break;

                case "starplayersinfo.dat"://球星基础信息表 add by 20170331
                    LoadStarPlayersInfo();
                    break;

                case "starintimacyinfo.dat"://球星默契等级表 add by 20170331
                    LoadStarIntimacyInfo();
                    break;

                case "bingoimgqueue.dat":
                    LoadBingoImgQueueInfo();
                    break;

                case "paysymbolinfo.dat":
                    LoadPaySymbolInfoInfo();
                    break;

                case "selectpackinfo.dat"://选秀包由那些星级组成
                    LoadSelectPackInfo();
                    break;

                case "bingorewardinfo.dat":
                    LoadBingoReward();
                    break;

                case "itemchooseinfo.dat"://物品选择包
                    LoadItemChooseInfo();
                    break;
                    
                case "guildlvupinfo.dat":
                    LoadClubLvUpInfo();
                    break;

                case "guiddonateinfo.dat":
                    LoadClubDonateInfo();
                    break;

                case "overallparameterinfo.dat":
                    LoadOverallParameterInfo();
                    break;

                case "cuprankrewardinfo.dat":
                    LoadWGCRankRewardDataInfo();
                    break;

                case "monthlysignininfo.dat":
                    LoadMonthlySignInInfo();
                    break;
                    
                case "guildlegendinfo.dat":
                    LoadClubLegendInfo();
                    break;
                    
                case "guildrankinfo.dat":
                    LoadClubLegendRankRewardInfo();
                    break;
                // An unrecognised name loads nothing but still falls through to registration
                // below, so later requests for that name also do nothing.
                default:

                    break;
            }

            // Registration happens only after the loader returns. If the loader throws, for
            // example FileNotFoundException for a missing file or an ArgumentException from
            // BitConverter when a truncated file returns too few bytes, the exception propagates
            // before this line and the next request tries the load again.
            RegisterHasLoadedConfigFile(fileName);
        }
    }

    #region 数据表Load控制
    /// <summary>
    /// 检查配置文件是否加载过
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    private bool IsConfigFileLoadedByName(string fileName)
    {
        // List.Contains scans the registry linearly with ordinary string equality. The registry
        // holds at most one entry per distinct table name, so the scan stays short.
        return hasLoadConfigFileNameList.Contains(fileName);
    }

    /// <summary>
    /// 注册检查配置文件是否加载过
    /// </summary>
    /// <param name="fileName"></param>
    private void RegisterHasLoadedConfigFile(string fileName)
    {
        // Guards against adding the same name twice, which keeps the registry one entry per table
        // even if this method is called again.
        if (!IsConfigFileLoadedByName(fileName))
            hasLoadConfigFileNameList.Add(fileName);
    }
    /// <summary>
    /// 清空配置文件名字列表
    /// </summary>
    public void ClearConfigFileNameList()
    {
        // After clearing, the next getter call for each table reloads it from disk and assigns a
        // new list. Any list a caller obtained earlier still refers to the old data.
        if (hasLoadConfigFileNameList.Count > 0)
            hasLoadConfigFileNameList.Clear();
    }

    #endregion 

    #region 默认球队信息

    /// <summary>
    /// 加载默认球队信息
    /// </summary>
    /// 
    private void LoadTeamDefaultInfo(bool manual = false)
    {
        // Each record is seven 4-byte unsigned values (formation id, five position player ids,
        // captain id), 28 bytes in all.
        m_Team_Defalut_Info_List = new List<TeamDefaultInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/TeamDefaultFormation.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        // The first four bytes of the file give the record count. A count of zero leaves the list
        // empty, so the getter returns its default record.
        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            TeamDefaultInfo info = new TeamDefaultInfo();
            info.default_formation_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.default_pg_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.default_sg_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.default_sf_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.default_pf_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.default_c_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.captain_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_Team_Defalut_Info_List.Add(info);
        }
    }

    /// <summary>
    /// 根据选择的的类型Id获取对应的默认球队阵容
    /// </summary>
    /// <param name="selectId"></param>
    /// <returns></returns>
    public TeamDefaultInfo GetTeamDefaultInfoBySelectId(int selectId)
    {
        // Returns the first row whose default_formation_id equals selectId. The uint field is
        // compared with the int argument after both are widened, so a negative selectId never
        // matches.
        LoadResolveConfigFileByName("TeamDefaultFormation.dat");
        foreach (TeamDefaultInfo info in m_Team_Defalut_Info_List)
        {
            if (info.default_formation_id == selectId)
            {
                return info;
            }
        }
        // A miss is signalled by default_formation_id 0, and callers test that field to tell a
        // real formation from the fallback.
        return new TeamDefaultInfo() { default_formation_id = 0 };
    }

    #endregion

    #region 技能相关

    #region 加载技能基本信息
    /// <summary>
    /// 加载技能基本信息
    /// </summary>
    private void LoadSkillBaseInfo()
    {
        m_Skill_Base_Info = new List<SkillBaseInfo>();

        // Each record is 542 bytes: a 4-byte id, a 30-byte name, a type byte, five effect groups
        // of 39 bytes each (4-byte effect id, 1-byte dtype, 2-byte duration, 32-byte se id), a
        // 300-byte description, and three 4-byte ids.
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/SkillBaseInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            SkillBaseInfo info = new SkillBaseInfo();

            info.skill_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            // Text fields occupy a fixed number of bytes on disk. The bytes are decoded as UTF-8
            // and passed to RemoveZero. Because the width counts bytes, a 30-byte field holds at
            // most ten characters that each take three bytes in UTF-8.
            info.skill_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(30)));
            info.skill_type = br.ReadByte();
            info.effect_1 = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.effect_1_dtype = br.ReadByte();
            info.effect_1_duration = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.effect_1_se_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            info.effect_2 = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.effect_2_dtype = br.ReadByte();
            info.effect_2_duration = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.effect_2_se_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            info.effect_3 = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.effect_3_dtype = br.ReadByte();
            info.effect_3_duration = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.effect_3_se_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            info.effect_4 = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.effect_4_dtype = br.ReadByte();
            info.effect_4_duration = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.effect_4_se_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            info.effect_5 = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.effect_5_dtype = br.ReadByte();
            info.effect_5_duration = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.effect_5_se_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            info.skill_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(300)));
            info.skill_icon_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.skill_se_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.skill_sound_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_Skill_Base_Info.Add(info);
        }

        // The logged count is the header value, which equals the number of rows added because the
        // loop adds one row per pass.
        Debug.Log("加载技能基本信息完成，共计" + infoNum + "条");
    }
    #endregion

    #region 加载技能特效信息
    /// <summary>
    /// 加载技能特效信息
    /// </summary>
    private void LoadSkillEffectInfo()
    {
        m_Skill_Effect_Info = new List<SkillEffectInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/SkillEffectInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            SkillEffectInfo info = new SkillEffectInfo();
            // Each effect record is 144 bytes: a 4-byte id, a 128-byte name, two type bytes, a
            // 2-byte code, and four signed 2-byte values.
            info.effect_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.effect_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(128)));
            info.target_type = br.ReadByte();
            info.effect_type = br.ReadByte();
            info.effect_code = (UInt16)BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.effect_value_1 = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.effect_value_2 = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.effect_value_3 = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.effect_value_4 = BitConverter.ToInt16(br.ReadBytes(2), 0);

            m_Skill_Effect_Info.Add(info);
        }

        Debug.Log("加载技能特效信息完成，共计" + infoNum + "条");
    }
    #endregion

    #region 加载特效资源信息
    /// <summary>
    /// 加载特效资源信息
    /// </summary>
    private void LoadResourceEffectInfo()
    {
        m_Resource_Effect_Info = new List<ResourceEffectInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/ResourceEffectInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            ResourceEffectInfo info = new ResourceEffectInfo();
            // Each resource effect record is 133 bytes: a 4-byte id, three text fields of 32, 64
            // and 32 bytes, and a type byte.
            info.sp_effect_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.sp_detail = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            info.sp_path = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.sp_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            info.sp_type = br.ReadByte();

            m_Resource_Effect_Info.Add(info);
        }

        Debug.Log("加载特效资源信息完成，共计" + infoNum + "条");
    }
    #endregion

    #region 随机名字相关（start）

    /// <summary>
    /// 加载随机名字库
    /// </summary>
    public void LoadRandomNameInfo()
    {
        // Both name pools are replaced whenever this runs. A direct call outside the dispatcher
        // therefore rebuilds them from the file.
        m_FirstNameList = new List<Random_Name_Text>();
        m_SecondNameList = new List<Random_Name_Text>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/randomname.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int NameNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < NameNum; i++)
        {
            Random_Name_Text namett = new Random_Name_Text();

            // Each name record is a 20-byte text field followed by a 2-byte type, 22 bytes in all.
            namett.Name_Text = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(20)));

            namett.Type = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            // Type 1 goes to the first-name pool. Every other type value, including 0, goes to the
            // second-name pool that GetRandName appends after it.
            if (namett.Type == 1)
                m_FirstNameList.Add(namett);
            else
                m_SecondNameList.Add(namett);
        }
    }

    /// <summary>
    /// 根据技能ID获取技能信息
    /// </summary>
    /// <param name="_skillId"></param>
    /// <returns></returns>
    public SkillBaseInfo GetSkillBaseInfoById(UInt32 _skillId)
    {
        // On a miss this returns a freshly constructed SkillBaseInfo, so callers see that type's
        // default field values instead of an error.
        LoadResolveConfigFileByName("SkillBaseInfo.dat"); 
        foreach (SkillBaseInfo skBaseInfo in m_Skill_Base_Info)
        {
            if (skBaseInfo.skill_id == _skillId)
            {
                return skBaseInfo;
            }
        }
        return new SkillBaseInfo();
    }

    /// <summary>
    /// 根据特效ID获取技能特效信息
    /// </summary>
    /// <param name="_effectId"></param>
    /// <returns></returns>
    public SkillEffectInfo GetSkillEffectInfoById(UInt32 _effectId)
    {
        // Same linear scan over effect rows, keyed by effect_id. A miss returns a new
        // SkillEffectInfo.
        LoadResolveConfigFileByName("SkillEffectInfo.dat"); 
        foreach (SkillEffectInfo skEffectInfo in m_Skill_Effect_Info)
        {
            if (skEffectInfo.effect_id == _effectId)
            {
                return skEffectInfo;
            }
        }
        return new SkillEffectInfo();
    }

    /// <summary>
    /// 根据资源Id获取资源信息
    /// </summary>
    /// <param name="_effectId"></param>
    /// <returns></returns>
    public ResourceEffectInfo GetResourceEffectInfoById(UInt32 _effectId)
    {
        // Looks up by sp_effect_id. A miss returns a new ResourceEffectInfo.
        LoadResolveConfigFileByName("ResourceEffectInfo.dat"); 
        foreach (ResourceEffectInfo reEffectInfo in m_Resource_Effect_Info)
        {
            if (reEffectInfo.sp_effect_id == _effectId)
            {
                return reEffectInfo;
            }
        }
        return new ResourceEffectInfo();
    }
    /// <summary>
    /// 获取随机名字（六个字以内）
    /// </summary>
    /// <returns></returns>
    public string GetRandName()
    {
        LoadResolveConfigFileByName("randomname.dat"); 
        int Fcount = m_FirstNameList.Count;
        int Scount = m_SecondNameList.Count;

        // With either pool empty, no pair can be formed, so an empty string is returned right
        // away.
        if (Fcount == 0 || Scount == 0)
        {
            return string.Empty;
        }
        // Draws a first and a second name independently with UnityEngine.Random.Range, whose upper
        // bound is exclusive for ints. It keeps drawing until their combined length is at most six
        // UTF-16 characters. For example, a 2-character first name with a 3-character second name
        // (5) is returned, while 4 plus 3 (7) causes both indexes to be drawn again.
        while (true)
        {
            int Fcindex = UnityEngine.Random.Range(0, Fcount);

            int Scindex = UnityEngine.Random.Range(0, Scount);

            if (m_FirstNameList[Fcindex].Name_Text.Length + m_SecondNameList[Scindex].Name_Text.Length <= 6)
            {
                return m_FirstNameList[Fcindex].Name_Text + m_SecondNameList[Scindex].Name_Text;
            }
        }

    }
    #endregion 随机名字相关（end）  

    /// <summary>
    /// 加载属性等级表
    /// </summary>
    public void LoadAttributeLevelInfo()
    {

        // Each grade record is 19 bytes: a 4-byte index, a type byte, and seven 2-byte thresholds
        // for grades d, c, b, a, s, ss and sss.
        m_Attribute_Level_info = new List<attribute_grade_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/AttributeGradeInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int Attribute_Level_Num = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < Attribute_Level_Num; i++)
        {
            attribute_grade_info attribute_Level = new attribute_grade_info();

            attribute_Level.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            attribute_Level.attribute_type = br.ReadByte();

            attribute_Level.grade_value_d = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            attribute_Level.grade_value_c = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            attribute_Level.grade_value_b = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            attribute_Level.grade_value_a = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            attribute_Level.grade_value_s = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            attribute_Level.grade_value_ss = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            attribute_Level.grade_value_sss = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            m_Attribute_Level_info.Add(attribute_Level);
        }


    }

    /// <summary>
    /// 获取属性等级信息
    /// </summary>
    /// <param name="AttributeType">属性类型（1.篮板，2.进攻，3.扑防，4.三分，5.投篮，6.防守，7.控球，8.速度</param>
    /// <param name="AttributeValue">具体的属性值</param>
    /// <returns></returns>
    public ushort GetAttributeLevelInfoByAttribute(int AttributeType, float AttributeValue)
    {
        LoadResolveConfigFileByName("AttributeGradeInfo.dat"); 
        // Only the first row whose attribute_type equals AttributeType is used. Its seven
        // thresholds are tested in order from d up to sss.
        foreach (attribute_grade_info Attribute_Level_info in m_Attribute_Level_info)
        {
            if (Attribute_Level_info.attribute_type == AttributeType)
            {
                // The float is truncated toward zero before comparing, so 79.9 is graded as 79.
                UInt16 ValueTT = (UInt16)AttributeValue;

                UInt16 LevelN = 0;

                // Counts thresholds passed and stops at the first one not met. With thresholds 10,
                // 20, 40, 60, 80, 90, 100, a value of 85 passes five and returns 5. The ss step
                // needs the value to be strictly above its threshold, so 90 also returns 5, while
                // 95 returns 6.
                if (ValueTT >= Attribute_Level_info.grade_value_d) LevelN++;
                else return LevelN;

                if (ValueTT >= Attribute_Level_info.grade_value_c) LevelN++;
                else return LevelN;

                if (ValueTT >= Attribute_Level_info.grade_value_b) LevelN++;
                else return LevelN;

                if (ValueTT >= Attribute_Level_info.grade_value_a) LevelN++;
                else return LevelN;

                if (ValueTT >= Attribute_Level_info.grade_value_s) LevelN++;
                else return LevelN;

                if (ValueTT > Attribute_Level_info.grade_value_ss) LevelN++;
                else return LevelN;

                if (ValueTT >= Attribute_Level_info.grade_value_sss) LevelN++;
                else return LevelN;

                return LevelN;
            }
        }
        // An attribute type with no row returns 0, the same result as a value below the d
        // threshold.
        return 0;
    }

    #endregion  

    #region 球员绊相关（start）

    /// <summary>
    /// 加载球员绊信息
    /// </summary>
    public void LoadPlayerNexusInfo()
    {

        // Each relation record is 700 bytes: a 4-byte id, three 64-byte text fields (name, player
        // ids, attribute), a 500-byte description, and a 4-byte float strength.
        m_PlayerNexus_Info = new List<PlayerNexus>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/PlayerRelationInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int PlayerNexusAmount = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < PlayerNexusAmount; i++)
        {
            PlayerNexus PlayerNex = new PlayerNexus();

            PlayerNex.PlayerNexusID = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            PlayerNex.NexusName = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));

            PlayerNex.PlayerID = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));

            PlayerNex.Attribute = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));

            PlayerNex.PlayerNexusText = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(500)));

            PlayerNex.RelationStrength = br.ReadSingle();

            m_PlayerNexus_Info.Add(PlayerNex);
        }



    }

    /// <summary>
    ///  根据ID读取对应PlayerNexus
    /// </summary>
    /// <param name="PlayerNexusID">PlayerNexusID</param>
    /// <returns></returns>
    public PlayerNexus GetPlayerNexus(UInt16 PlayerNexusID)
    {
        // The argument is UInt16 while PlayerNexusID is read as 32 bits, so rows with ids above
        // 65535 cannot be reached through this method. A miss returns a new PlayerNexus.
        LoadResolveConfigFileByName("PlayerRelationInfo.dat");
        foreach (PlayerNexus PlayerNexT in m_PlayerNexus_Info)
        {
            if (PlayerNexT.PlayerNexusID == PlayerNexusID)
            {
                return PlayerNexT;
            }
        }
        return new PlayerNexus();
    }

    #endregion 球员绊相关（end）

    #region 球员基本信息

    /// <summary>
    /// 获取球员基本信息
    /// </summary>
    public PlayerInfoBase GetPlayerBaseInfoByID(UInt32 PlayerID)
    {
        // A miss returns a record with player_id -1, which callers can test for.
        LoadResolveConfigFileByName("playerinfo.dat");
        foreach (PlayerInfoBase lvType in m_playlst)
        {
            if (lvType.player_id == PlayerID)
            {
                return lvType;
            }
        }
        return new PlayerInfoBase() { player_id = -1 };

    }

    /// <summary>
    /// 获取球员位置信息
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public string GetPlayerPosName(EPlayPosition pos)
    {
        // Each of the five positions maps to a fixed tip id, and its display name comes from the
        // tips table. Any other position returns an empty string.
        string strname = string.Empty;
        switch (pos)
        {
            case EPlayPosition.postion_pg:
                strname = GetTipsStringById(52);
                break;
            case EPlayPosition.postion_sg:
                strname = GetTipsStringById(53);
                break;
            case EPlayPosition.postion_sf:
                strname = GetTipsStringById(54);
                break;
            case EPlayPosition.postion_pf:
                strname = GetTipsStringById(55);
                break;
            case EPlayPosition.postion_c:
                strname = GetTipsStringById(56);
                break;
            default:
                break;
        }
        return strname;
    }

    /// <summary>
    /// Each player record is 337 bytes. After the ids, names, small integer fields and two text
    /// lists (60 and 80 bytes) come nine 4-byte float base values, then eight growth floats with no
    /// speed entry, then seven 4-byte ids.
    /// </summary>
    private void loadRoleData()
    {
        m_playlst = new List<PlayerInfoBase>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/playerinfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int playerNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < playerNum; i++)
        {
            PlayerInfoBase pla = new PlayerInfoBase();

            pla.player_id = BitConverter.ToInt32(br.ReadBytes(4), 0);

            pla.player_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));

            pla.original_team_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));

            pla.position = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pla.is_select = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pla.quality = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pla.grade = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pla.evolve_limit = br.ReadByte();

            pla.strength_base = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pla.player_lv_base = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pla.player_Sale_Price = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pla.fragment_id = BitConverter.ToInt32(br.ReadBytes(4), 0);

            pla.consume_fragment_num = BitConverter.ToInt32(br.ReadBytes(4), 0);

            pla.exchange_soul_id = BitConverter.ToInt32(br.ReadBytes(4), 0);

            pla.exchange_soul_num = BitConverter.ToInt32(br.ReadBytes(4), 0);

            // relation_id and skill_id are kept as raw delimited text. Splitting them into ids is
            // left to other code.
            pla.relation_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));

            pla.skill_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(80)));

            // ReadSingle reads a 4-byte little-endian float, while the integer fields use
            // BitConverter on raw bytes. Both read the same bytes in the same way on little-endian
            // devices.
            pla.dunk_base = br.ReadSingle();

            pla.shot_base = br.ReadSingle();

            pla.tpshot_base = br.ReadSingle();

            pla.disturb_base = br.ReadSingle();

            pla.steal_base = br.ReadSingle();

            pla.block_base = br.ReadSingle();

            pla.control_base = br.ReadSingle();

            pla.rebound_base = br.ReadSingle();

            pla.speed_base = br.ReadSingle();

            pla.dunk_lvup = br.ReadSingle();

            pla.shot_lvup = br.ReadSingle();

            pla.tpshot_lvup = br.ReadSingle();

            pla.disturb_lvup = br.ReadSingle();

            pla.steal_lvup = br.ReadSingle();

            pla.block_lvup = br.ReadSingle();

            pla.control_lvup = br.ReadSingle();

            pla.rebound_lvup = br.ReadSingle();

            pla.model_max_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pla.hair_max_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pla.skin_img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pla.card_img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pla.head_img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pla.unique_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pla.is_star_player = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_playlst.Add(pla);
        }
    }

    /// <summary>
    /// 获取球员基本信息列表
    /// </summary>
    public List<PlayerInfoBase> GetPlayerBaseInfoList()
    {
        // Returns the cached list itself, so any change a caller makes is seen by every later
        // caller until the table is reloaded.
        LoadResolveConfigFileByName("playerinfo.dat"); 
        return m_playlst;
    }
    /// <summary>
    /// 获取球员基本信息列表（按位置分类）
    /// </summary>
    public List<PlayerInfoBase> GetPlayerBaseInfoListByPos(EPlayPosition pos)
    {
        // Filters on position equal to the enum's integer value, then sorts the filtered copy. The
        // shared table is left untouched.
        LoadResolveConfigFileByName("playerinfo.dat"); 
        List<PlayerInfoBase> lstret = new List<PlayerInfoBase>();

        foreach (PlayerInfoBase lvType in m_playlst)
        {
            if (lvType.position == (int)pos)
            {
                lstret.Add(lvType);
            }
        }

        // Bubble sort into descending grade. A swap happens only when the later grade is strictly
        // greater, so equal grades keep their file order. For example, grades 3, 5a, 5b, 1 become
        // 5a, 5b, 3, 1.
        for (int i = 1; i < lstret.Count; ++i)
        {
            for (int j = 0; j < lstret.Count - i; ++j)
            {
                if (lstret[j + 1].grade > lstret[j].grade)
                {
                    PlayerInfoBase pt = lstret[j];
                    lstret[j] = lstret[j + 1];
                    lstret[j + 1] = pt;
                }
            }
        }

        return lstret;
    }
    /// <summary>
    /// 获取球员基本信息列表（按品质分类）
    /// </summary>
    public List<PlayerInfoBase> GetPlayerQualityList(Int16 sNum)
    {
        LoadResolveConfigFileByName("playerinfo.dat"); 
        List<PlayerInfoBase> lstret = new List<PlayerInfoBase>();
        foreach (PlayerInfoBase lvType in m_playlst)
        {
            // Keeps every player whose quality is at or below sNum, in file order.
            if (lvType.quality <= sNum)
            {
                lstret.Add(lvType);
            }
        }

        return lstret;
    }

    /// <summary>
    /// Returns every player row that shares unique_id and has quality at or above the given floor.
    /// This gathers the variants of one player from a minimum quality upward.
    /// </summary>
    public List<PlayerInfoBase> GetPlayerBaseInfoListByUniqueIdAboveQuality(uint unique_id, Int16 quality)
    {
        LoadResolveConfigFileByName("playerinfo.dat");
        List<PlayerInfoBase> lstret = new List<PlayerInfoBase>();

        foreach (PlayerInfoBase lvType in m_playlst)
        {
            if (lvType.unique_id == unique_id && lvType.quality >= quality)
            {
                lstret.Add(lvType);
            }
        }
        return lstret;
    }

    #endregion

    #region 球员NPC信息（start）

    /// <summary>
    /// 加载NPC
    /// </summary>
    private void LoadNpcPlayerInfo()
    {
        // Each NPC record is 177 bytes: a 2-byte id, a 30-byte name, short fields, a 4-byte
        // strength, an evolve byte, an 80-byte genius list, nine 4-byte floats, and four 4-byte
        // ids.
        m_npc_player_info = new List<NPCPlayerInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/npcplayerinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);



        int npcplayernum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < npcplayernum; i++)
        {
            NPCPlayerInfo npc = new NPCPlayerInfo();

            npc.npc_player_id = BitConverter.ToInt16(br.ReadBytes(2), 0);

            npc.player_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(30)));

            npc.position = BitConverter.ToInt16(br.ReadBytes(2), 0);

            npc.quality = BitConverter.ToInt16(br.ReadBytes(2), 0);

            npc.grade = BitConverter.ToInt16(br.ReadBytes(2), 0);

            npc.strength = BitConverter.ToInt32(br.ReadBytes(4), 0);

            npc.npc_player_lv = BitConverter.ToInt16(br.ReadBytes(2), 0);

            npc.evolve_lv = br.ReadByte();

            npc.genius_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(80)));

            npc.dunk = br.ReadSingle();

            npc.shot = br.ReadSingle();

            npc.tpshot = br.ReadSingle();

            npc.disturb = br.ReadSingle();

            npc.steal = br.ReadSingle();

            npc.block = br.ReadSingle();

            npc.control = br.ReadSingle();

            npc.rebound = br.ReadSingle();

            npc.speed = br.ReadSingle();

            npc.model_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            npc.card_img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            npc.head_img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            npc.hair_max_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_npc_player_info.Add(npc);
        }
    }

    /// <summary>
    /// 获取NPC信息
    /// </summary>
    /// <param name="npcid">npcid</param>
    /// <returns></returns>
    public NPCPlayerInfo GetNpcInfoByID(Int16 npcid)
    {
        // Matches on the 16-bit npc_player_id. A miss returns a new NPCPlayerInfo.
        LoadResolveConfigFileByName("npcplayerinfo.dat"); 
        foreach (NPCPlayerInfo npctype in m_npc_player_info)
        {
            if (npctype.npc_player_id == npcid)
            {
                return npctype;
            }
        }
        return new NPCPlayerInfo();
    }

    #endregion 球员NPC信息（end）

    #region 球员升级信息（start）

    /// <summary>
    /// Each level-up record is 31 bytes: a 2-byte index, a quality byte, and seven 4-byte unsigned
    /// values.
    /// </summary>
    private void LoadUpdateData()
    {
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/PlayerLvupInof.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        // All seven buckets are recreated before reading, so a reload never mixes old rows with
        // new ones.
        m_player_lvup_info_1 = new List<Player_lvup_info>();
        m_player_lvup_info_2 = new List<Player_lvup_info>();
        m_player_lvup_info_3 = new List<Player_lvup_info>();
        m_player_lvup_info_4 = new List<Player_lvup_info>();
        m_player_lvup_info_5 = new List<Player_lvup_info>();
        m_player_lvup_info_6 = new List<Player_lvup_info>();
        m_player_lvup_info_7 = new List<Player_lvup_info>();

        int player_lvup_num = BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < player_lvup_num; i++)
        {
            Player_lvup_info info = new Player_lvup_info();
            info.index = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.player_quality = br.ReadByte();
            info.player_lv = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.required_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.required_gold = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_strength = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.position_exp = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.exchange_return_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.exchange_return_gold = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            // Puts the row into its quality bucket. Qualities outside 1 to 7 are placed in bucket
            // 1.
            switch (info.player_quality)
            {
                case 1:
                    m_player_lvup_info_1.Add(info);
                    break;
                case 2:
                    m_player_lvup_info_2.Add(info);
                    break;
                case 3:
                    m_player_lvup_info_3.Add(info);
                    break;
                case 4:
                    m_player_lvup_info_4.Add(info);
                    break;
                case 5:
                    m_player_lvup_info_5.Add(info);
                    break;
                case 6:
                    m_player_lvup_info_6.Add(info);
                    break;
                case 7:
                    m_player_lvup_info_7.Add(info);
                    break;
                default:
                    m_player_lvup_info_1.Add(info);
                    break;
            }
        }
    }

    /// <summary>
    /// 获取指定球员升级信息
    /// </summary>
    /// <param name="quality">球员品质时</param>
    /// <returns></returns>
    public List<Player_lvup_info> GetAllPlayerLvUpInfoListByQuality(byte quality)
    {
        // Returns the live bucket for the quality. Quality 0 or above 7 returns bucket 1, matching
        // where such rows were stored.
        LoadResolveConfigFileByName("PlayerLvupInof.dat"); 
        switch (quality)
        {
            case 1:
                return m_player_lvup_info_1;
            case 2:
                return m_player_lvup_info_2;
            case 3:
                return m_player_lvup_info_3;
            case 4:
                return m_player_lvup_info_4;
            case 5:
                return m_player_lvup_info_5;
            case 6:
                return m_player_lvup_info_6;
            case 7:
                return m_player_lvup_info_7;
            default:
                return m_player_lvup_info_1;
        }
    }

    /// <summary>
    /// 任务时间和花费,获取指定品质的球员信息
    /// </summary>
    /// <param name="quality">品质</param>
    /// <param name="lv">等级</param>
    /// <param name="time">任务时间</param>
    /// <param name="gold">花费金币</param>
    public bool getUpgradeInfo(byte quality, uint lv, ref uint time, ref uint gold)
    {
        // Copies required_time and required_gold from the first row in the quality's bucket whose
        // player_lv equals lv, then returns true. On a miss it returns false and leaves both ref
        // arguments as the caller passed them, so callers should initialise them.
        LoadResolveConfigFileByName("PlayerLvupInof.dat"); 
        bool result = false;
        switch (quality)
        {
            case 1:
                foreach (Player_lvup_info lvType in m_player_lvup_info_1)
                {
                    if (lv == lvType.player_lv)
                    {
                        time = lvType.required_time;
                        gold = lvType.required_gold;
                        return true;
                    }
                }
                break;
            case 2:
                foreach (Player_lvup_info gType in m_player_lvup_info_2)
                {
                    if (lv == gType.player_lv)
                    {
                        time = gType.required_time;
                        gold = gType.required_gold;

                        return true;
                    }
                }
                break;
            case 3:
                foreach (Player_lvup_info sType in m_player_lvup_info_3)
                {
                    if (lv == sType.player_lv)
                    {
                        time = sType.required_time;
                        gold = sType.required_gold;

                        return true;
                    }
                }
                break;
            case 4:
                foreach (Player_lvup_info pType in m_player_lvup_info_4)
                {
                    if (lv == pType.player_lv)
                    {
                        time = pType.required_time;
                        gold = pType.required_gold;

                        return true;
                    }
                }
                break;
            case 5:
                foreach (Player_lvup_info aType in m_player_lvup_info_5)
                {
                    if (lv == aType.player_lv)
                    {
                        time = aType.required_time;
                        gold = aType.required_gold;

                        return true;
                    }
                }
                break;
            case 6:
                foreach (Player_lvup_info bType in m_player_lvup_info_6)
                {
                    if (lv == bType.player_lv)
                    {
                        time = bType.required_time;
                        gold = bType.required_gold;

                        return true;
                    }
                }
                break;
            case 7:
                foreach (Player_lvup_info cType in m_player_lvup_info_7)
                {
                    if (lv == cType.player_lv)
                    {
                        time = cType.required_time;
                        gold = cType.required_gold;

                        return true;
                    }
                }
                break;
            default:
                foreach (Player_lvup_info lvType in m_player_lvup_info_1)
                {
                    if (lv == lvType.player_lv)
                    {
                        time = lvType.required_time;
                        gold = lvType.required_gold;

                        return true;
                    }
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// 重置球员等级返回道具和金币
    /// </summary>
    /// <param name="quality">品质</param>
    /// <param name="lv">等级</param>
    /// <param name="cardNum">返回道具数量</param>
    /// <param name="gold">返回金币</param>
    public bool GetUpgradeTotalLvCost(byte quality, uint lv, ref uint cardNum, ref uint gold)
    {
        // Same bucket and level matching as getUpgradeInfo, but it returns the
        // exchange_return_time and exchange_return_gold columns. cardNum receives the time column.
        // On a miss the refs are unchanged and false is returned.
        LoadResolveConfigFileByName("PlayerLvupInof.dat"); 
        bool result = false;
        switch (quality)
        {
            case 1:
                foreach (Player_lvup_info lvType in m_player_lvup_info_1)
                {
                    if (lv == lvType.player_lv)
                    {
                        cardNum = lvType.exchange_return_time;
                        gold = lvType.exchange_return_gold;
                        return true;
                    }
                }
                break;
            case 2:
                foreach (Player_lvup_info gType in m_player_lvup_info_2)
                {
                    if (lv == gType.player_lv)
                    {
                        cardNum = gType.exchange_return_time;
                        gold = gType.exchange_return_gold;

                        return true;
                    }
                }
                break;
            case 3:
                foreach (Player_lvup_info sType in m_player_lvup_info_3)
                {
                    if (lv == sType.player_lv)
                    {
                        cardNum = sType.exchange_return_time;
                        gold = sType.exchange_return_gold;

                        return true;
                    }
                }
                break;
            case 4:
                foreach (Player_lvup_info pType in m_player_lvup_info_4)
                {
                    if (lv == pType.player_lv)
                    {
                        cardNum = pType.exchange_return_time;
                        gold = pType.exchange_return_gold;

                        return true;
                    }
                }
                break;
            case 5:
                foreach (Player_lvup_info aType in m_player_lvup_info_5)
                {
                    if (lv == aType.player_lv)
                    {
                        cardNum = aType.exchange_return_time;
                        gold = aType.exchange_return_gold;

                        return true;
                    }
                }
                break;
            case 6:
                foreach (Player_lvup_info bType in m_player_lvup_info_6)
                {
                    if (lv == bType.player_lv)
                    {
                        cardNum = bType.exchange_return_time;
                        gold = bType.exchange_return_gold;

                        return true;
                    }
                }
                break;
            case 7:
                foreach (Player_lvup_info cType in m_player_lvup_info_7)
                {
                    if (lv == cType.player_lv)
                    {
                        cardNum = cType.exchange_return_time;
                        gold = cType.exchange_return_gold;

                        return true;
                    }
                }
                break;
            default:
                foreach (Player_lvup_info lvType in m_player_lvup_info_1)
                {
                    if (lv == lvType.player_lv)
                    {
                        cardNum = lvType.exchange_return_time;
                        gold = lvType.exchange_return_gold;

                        return true;
                    }
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// 获取当前等级球员的强弱度
    /// </summary>
    /// <param name="quality">品质</param>
    /// <param name="lv">等级</param>
    /// <returns></returns>
    public int GetPlayerStrengthByLV(byte quality, uint lv)
    {
        // The inner break leaves only the foreach, and the following break leaves the switch. The
        // first matching row's reward_strength is returned. A level with no row gives 0.
        LoadResolveConfigFileByName("PlayerLvupInof.dat"); 
        int strength = 0;
        switch (quality)
        {
            case 1:
                foreach (Player_lvup_info lvType in m_player_lvup_info_1)
                {
                    if (lv == lvType.player_lv)
                    {
                        // reward_strength is unsigned. In the default unchecked context, a value
                        // above int.MaxValue would come out negative after this cast.
                        strength = (int)lvType.reward_strength;
                        break;
                    }
                }
                break;
            case 2:
                foreach (Player_lvup_info gType in m_player_lvup_info_2)
                {
                    if (lv == gType.player_lv)
                    {
                        strength = (int)gType.reward_strength;
                        break;
                    }
                }
                break;
            case 3:
                foreach (Player_lvup_info sType in m_player_lvup_info_3)
                {
                    if (lv == sType.player_lv)
                    {
                        strength = (int)sType.reward_strength;
                        break;
                    }
                }
                break;
            case 4:
                foreach (Player_lvup_info pType in m_player_lvup_info_4)
                {
                    if (lv == pType.player_lv)
                    {
                        strength = (int)pType.reward_strength;
                        break;
                    }
                }
                break;
            case 5:
                foreach (Player_lvup_info aType in m_player_lvup_info_5)
                {
                    if (lv == aType.player_lv)
                    {
                        strength = (int)aType.reward_strength;
                        break;
                    }
                }
                break;
            case 6:
                foreach (Player_lvup_info bType in m_player_lvup_info_6)
                {
                    if (lv == bType.player_lv)
                    {
                        strength = (int)bType.reward_strength;
                        break;
                    }
                }
                break;
            case 7:
                foreach (Player_lvup_info cType in m_player_lvup_info_7)
                {
                    if (lv == cType.player_lv)
                    {
                        strength = (int)cType.reward_strength;
                        break;
                    }
                }
                break;
            default:
                foreach (Player_lvup_info lvType in m_player_lvup_info_1)
                {
                    if (lv == lvType.player_lv)
                    {
                        strength = (int)lvType.reward_strength;
                        break;
                    }
                }
                break;
        }
        return strength;
    }
    #endregion 球员升级信息（end）

    #region 图片资源（start）

    /// <summary>
    /// 加载资源图片ID和对应的存储路径
    /// </summary>
    private void loadResourceImagePath()
    {
        // Each image record is a 4-byte id followed by two text fields read with ReadChars. Those
        // fields are 64 and 16 characters decoded with the reader's default UTF-8 encoding, not
        // fixed byte counts, so the record is 84 bytes only when the text is single-byte.
        m_Resource_image_info = new List<resource_image_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/ResourceImageInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int tips_info_num = System.BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < tips_info_num; i++)
        {
            resource_image_info info = new resource_image_info();

            info.image_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.path = new string(br.ReadChars(64));
            info.path = PublicFunction.GetInstance().RemoveZero(info.path);
            info.iMageName = new string(br.ReadChars(16));
            info.iMageName = PublicFunction.GetInstance().RemoveZero(info.iMageName);
            m_Resource_image_info.Add(info);
        }

    }

    /// <summary>
    /// 根据图素ID，获取图片的存储路径和资源名称信息
    /// </summary>
    /// <param name="ImageID">图片ID</param>
    /// <returns></returns>
    public resource_image_info GetResourceImagePathByImageID(uint ImageID)
    {
        // A miss is logged as an error and returns a record with id 0 and empty path and name.
        // This lets callers go on without a null check.
        LoadResolveConfigFileByName("ResourceImageInfo.dat"); 
        foreach (resource_image_info img in m_Resource_image_info)
        {
            if (img.image_id == ImageID)
            {
                return img;
            }
        }

        Debug.LogError("未找到相应的图片存储路径 : ImageID = " + ImageID.ToString());

        resource_image_info img1 = new resource_image_info(0, string.Empty, string.Empty);

        return img1;


    }

    #endregion

    #region 提示语相关（start）

    private void loadTipsData()
    {
        // Android and other platforms read the same 260-byte record layout by different routes. On
        // Android the bytes are fetched with WWW from a URL form of the path. On other platforms a
        // FileStream opens the file directly.
        if (Application.platform == RuntimePlatform.Android)
        {
            dic_Tips_info = new Dictionary<short, STTipsText>();

            string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/TipsOverallInfo.dat";
            // The local document file is checked on disk first. If it exists, the URL form of the
            // document directory is used; otherwise the file is fetched from the main assets URL
            // path.
            if (System.IO.File.Exists(streamingAssetsPath))
            {
                streamingAssetsPath = define.GetLocalDocumentDirAssetsURLPath() + "file/TipsOverallInfo.dat";
            }
            else
            {
                streamingAssetsPath = define.GetLocalMainDirAssetsURLPath() + "file/TipsOverallInfo.dat";
            }

            WWW www = new WWW(streamingAssetsPath);
            // Spins until isDone with no yield, so the call blocks the calling thread for the
            // whole fetch.
            while (!www.isDone) /* 等待www */ { } 

            // Parses the byte array by hand. A 4-byte count is followed by records of 2-byte id,
            // 2-byte type and 256-byte text. Record i starts at 4 + 260 × i, so the third record
            // (i = 2) starts at byte 524.
            int offset = 0;
            int tips_info_num = System.BitConverter.ToInt32(www.bytes, offset);
            offset += 4;
            for (int i = 0; i < tips_info_num; i++)
            {
                STTipsText info = new STTipsText();
                try 
                {
                    info.tips_id = System.BitConverter.ToInt16(www.bytes, offset);
                    offset += 2;
                    info.tipstype = System.BitConverter.ToInt16(www.bytes, offset);
                    offset += 2;

                    // Regex.Unescape turns escape sequences stored in the text, such as \n, into
                    // the real characters before the tip is stored.
                    info.tips_txt = System.Text.RegularExpressions.Regex.Unescape(PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(www.bytes, offset, 256)));
                    offset += 256;

                    // A repeated tips_id makes Add throw after the offset has already moved past
                    // the record. The catch logs it, and parsing continues at the next record with
                    // the first entry kept.
                    dic_Tips_info.Add(info.tips_id , info);
                }
                catch (Exception e)
                {
                    Debug.LogError("加载提示信息出错，tips_id = " + info.tips_id + ", 错误描述：" + e.Message);
                }
            }

        }
        else
        {

            dic_Tips_info = new Dictionary<short, STTipsText>();

            string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/TipsOverallInfo.dat";
            // When no downloaded copy exists in the document directory, this falls back to the
            // copy shipped in the application's streaming assets.
            if (System.IO.File.Exists(streamingAssetsPath) == false)
            {
                streamingAssetsPath = define.GetAppStreamingAssetsPath() + "file/TipsOverallInfo.dat";
            }
            FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            int tips_info_num = System.BitConverter.ToInt32(br.ReadBytes(4), 0);

            for (int i = 0; i < tips_info_num; i++)
            {
                STTipsText info = new STTipsText();
                try 
                {
                    // All 260 bytes of a record are read before Unescape or Add can throw, so a
                    // rejected record still leaves the reader at the start of the next one.
                    info.tips_id = BitConverter.ToInt16(br.ReadBytes(2), 0);
                    info.tipstype = BitConverter.ToInt16(br.ReadBytes(2), 0);

                    info.tips_txt = System.Text.RegularExpressions.Regex.Unescape(PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(256))));

                    dic_Tips_info.Add(info.tips_id , info);
                }
                catch (Exception e)
                {
                    Debug.LogError("加载提示信息出错，tips_id = " + info.tips_id + ", 错误描述：" + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// 根据ID读取对应的提示语信息
    /// </summary>
    /// <param name="_tipsId"></param>
    /// <returns></returns>
    public STTipsText GetTipsById(Int16 _tipsId)
    {
        LoadResolveConfigFileByName("TipsOverallInfo.dat"); 
        // A miss returns a record with tips_id -1 rather than throwing.
        if (dic_Tips_info.ContainsKey(_tipsId))
        {
            return dic_Tips_info[_tipsId];
        }        

        return new STTipsText() { tips_id = -1 };
    }

    /// <summary>
    /// 根据Id读取对应的提示语
    /// </summary>
    /// <param name="_tipsId"></param>
    public string GetTipsStringById(Int16 _tipsId)
    {
        LoadResolveConfigFileByName("TipsOverallInfo.dat");  
        string ret = string.Empty;

        // An unknown id gives an empty string. Callers such as GetPlayerPosName pass that straight
        // on.
        if(dic_Tips_info.ContainsKey(_tipsId))
        {
            ret = dic_Tips_info[_tipsId].tips_txt;
            return ret;
        }  

        return ret;
    }

    /// <summary>
    /// 获取所有loading界面用的提示语list
    /// </summary>
    /// <returns></returns>
    public List<STTipsText> GetLoadingTipList()
    {
        // Collects tips whose tipstype is 4 into a new list. The order follows the dictionary's
        // enumeration, not the file.
        LoadResolveConfigFileByName("TipsOverallInfo.dat"); 
        List<STTipsText> slst = new List<STTipsText>();

        foreach (STTipsText texttip in GetInstance().dic_Tips_info.Values)
        {
            if (texttip.tipstype == 4)
                slst.Add(texttip);
        }

        return slst;
    }

    #endregion 提示语相关 

    #region 章节和对应的内容（start）

    /// <summary>
    /// 加载章节信息
    /// </summary>

    public void loadChapterData()
    {
        // Each chapter record is 206 bytes: a 2-byte id, a 16-byte number text, a 32-byte name, a
        // 2-byte required team level, three 50-byte reward texts, and a 4-byte image id.
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/ChapterInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        m_ChapterDescriptionList = new List<Local_ChapterDescription>();
        int npcplayernum = BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < npcplayernum; i++)
        {
            Local_ChapterDescription npc = new Local_ChapterDescription();
            npc.chapter_id = BitConverter.ToInt16(br.ReadBytes(2), 0);
            npc.chapter_num = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(16)));
            npc.chapter_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            npc.request_tema_lv = BitConverter.ToInt16(br.ReadBytes(2), 0);
            npc.reward_1 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(50)));
            npc.reward_2 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(50)));
            npc.reward_3 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(50)));
            npc.chapter_img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            m_ChapterDescriptionList.Add(npc);
        }
    }

    /// <summary>
    /// 根据Id获取章节描述（大关卡）
    /// </summary>
    /// <param name="chapterid"></param>
    /// <returns></returns>
    public Local_ChapterDescription GetChapterDescriptionFormId(Int16 chapterid)
    {
        // A miss returns a new Local_ChapterDescription.
        LoadResolveConfigFileByName("ChapterInfo.dat");     
        foreach (Local_ChapterDescription npctype in m_ChapterDescriptionList)
        {
            if (npctype.chapter_id == chapterid)
            {
                return npctype;
            }
        }
        return new Local_ChapterDescription();
    }

    /// <summary>
    /// 获取章节描述（大关卡）
    /// </summary>
    /// <returns></returns>
    public List<Local_ChapterDescription> GetChapterDescription()
    {
        LoadResolveConfigFileByName("ChapterInfo.dat"); 
        return m_ChapterDescriptionList;
    }
    /// <summary>
    /// 根据大章节Id获得对应的章节（小章）信息
    /// </summary>
    /// <param name="chapterId">大章节Id</param>
    /// <returns>通关小关卡信息</returns>
    public List<Local_ChapterSmallDescription> GetGameInfoListByBigChapterId(Int16 chapterId)
    {
        // Goes through GetChapterSmallDescription, which loads GameInfo.dat if needed. It then
        // keeps the stages of one chapter in file order.
        List<Local_ChapterSmallDescription> gameInfoList = new List<Local_ChapterSmallDescription>();

        foreach (Local_ChapterSmallDescription gameInfo in GetChapterSmallDescription())
        {
            if (gameInfo.chapter_id == chapterId)
            {
                gameInfoList.Add(gameInfo);
            }
        }

        return gameInfoList;
    }

    #endregion  

    #region 小章节和对应的内容（打第几关）

    /// <summary>
    /// 某个大章节，有哪些小章节ID
    /// 对应 大章节id，CurChapterId   小章节id，CurSmallChapterID
    /// </summary>
    public void loadSmallGameInfo()
    {
        // Each stage record is 2194 bytes. That is 994 bytes of stage fields (ids, a 64-byte name,
        // counters, 100-, 255-, 32- and 512-byte texts) followed by six talk entries of 200 bytes
        // each.
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/GameInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        m_ChapterSmallDescriptionList = new List<Local_ChapterSmallDescription>();
        int npcplayernum = BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < npcplayernum; i++)
        {
            Local_ChapterSmallDescription info = new Local_ChapterSmallDescription();
            info.game_id = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.chapter_id = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.game_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.unlock_requirement = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.queue_no = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.is_end = br.ReadByte();
            info.time_limit = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.consume_stamina = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.npc_team_id = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.achieve_type = br.ReadByte();
            info.achieve_vuale = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.achieve_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(100)));
            info.reward_exp = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.reward_gold = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.reward_item = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            // Any non-zero byte counts as true.
            info.is_draw_player = br.ReadByte() > 0 ? true : false;
            info.odds_orange = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.odds_show = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.player_id_orange = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.player_id_purple = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));
            info.game_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(512)));

            // Writes six talk entries into info.checkpoint_talk, so a newly constructed
            // Local_ChapterSmallDescription must already provide an array with at least six slots.
            for (int j = 0; j < 6; j++)
            {
                info.checkpoint_talk[j] = new Talk_checkpoint();
                info.checkpoint_talk[j].talk_player_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.checkpoint_talk[j].talk_type = BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.checkpoint_talk[j].talk_content = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(192)));
            }
            m_ChapterSmallDescriptionList.Add(info);
        }
    }

    /// <summary>
    /// 根据Id获取章节描述（小章）
    /// </summary>
    /// <param name="gameId"></param>
    /// <returns></returns>
    public Local_ChapterSmallDescription GetChapterSmallDescriptionFormId(Int16 gameId)
    {
        LoadResolveConfigFileByName("GameInfo.dat"); 
        foreach (Local_ChapterSmallDescription gameInfo in m_ChapterSmallDescriptionList)
        {
            if (gameInfo.game_id == gameId)
            {
                return gameInfo;
            }
        }
        // A miss returns game_id -1.
        return new Local_ChapterSmallDescription() { game_id = -1 };
    }

    /// <summary>
    /// 获取章节描述（小章
    /// </summary>
    /// <returns></returns>
    public List<Local_ChapterSmallDescription> GetChapterSmallDescription()
    {
        LoadResolveConfigFileByName("GameInfo.dat"); 
        return m_ChapterSmallDescriptionList;
    }

    #endregion

    #region 读取NPC球队信息
    /// <summary>
    /// 读取NPC球队信息
    /// </summary>
    /// 
    public void LoadNPCTeamInfo()
    {
        // Each NPC team record is 360 bytes: a 4-byte id, a 32-byte name, a 4-byte level, then
        // five position slots of a 4-byte player id and a 60-byte relation list.
        m_NPCteaminfor = new List<NPCTeamInformation>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/NpcTeamInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int NPCteamAmount = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < NPCteamAmount; i++)
        {
            NPCTeamInformation ttt = new NPCTeamInformation();

            ttt.teamid = BitConverter.ToInt32(br.ReadBytes(4), 0);

            ttt.teamname = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));

            ttt.lv = BitConverter.ToInt32(br.ReadBytes(4), 0);

            ttt.pg_id = BitConverter.ToInt32(br.ReadBytes(4), 0);

            ttt.pg_relation_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));

            ttt.sg_id = BitConverter.ToInt32(br.ReadBytes(4), 0);

            ttt.sg_relation_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));

            ttt.sf_id = BitConverter.ToInt32(br.ReadBytes(4), 0);

            ttt.sf_relation_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));

            ttt.pf_id = BitConverter.ToInt32(br.ReadBytes(4), 0);

            ttt.pf_relation_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));

            ttt.c_id = BitConverter.ToInt32(br.ReadBytes(4), 0);

            ttt.c_relation_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));

            m_NPCteaminfor.Add(ttt);
        }
    }
    /// <summary>
    /// 根据数据库中的球队ID读取对应的列表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public NPCTeamInformation GetNpcteamFormId(int id)
    {
        LoadResolveConfigFileByName("NpcTeamInfo.dat"); 
        foreach (NPCTeamInformation npctype in m_NPCteaminfor)
        {
            if (npctype.teamid == id)
            {
                return npctype;
            }
        }
        // A miss returns teamid -1.
        return new NPCTeamInformation() { teamid = -1 };
    }

    /// <summary>
    /// 读取NPC列表
    /// </summary>
    /// <returns></returns>
    public List<NPCTeamInformation> GetNpcTeam()
    {
        LoadResolveConfigFileByName("NpcTeamInfo.dat"); 
        return m_NPCteaminfor;
    }

    #endregion  

    #region 球队等级升级信息（start）

    /// <summary>
    /// 加载球队球队等级升级信息
    /// </summary>
    public void LoadTeamLvUpInfor()
    {
        // Each team level record is 482 bytes: five 4-byte limits, three 2-byte limits, a 50-byte
        // UI name, a 2-byte diamond reward, three explain pairs of 30 and 100 bytes, six 2-byte
        // strength and attribute fields, and a 2-byte substitute count.
        m_TeamLvUpList = new List<TeamLevelUpInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/TeamLvUpInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infonum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infonum; i++)
        {
            TeamLevelUpInfo info = new TeamLevelUpInfo();
            info.team_lv = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.exp_required = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.gold_toplimit = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.stamina_toplimit = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.energy_toplimit = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.friends_toplimit = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.train_fence_num = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.equip_lv_toplimit = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.level_ui_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(50)));
            info.reward_diamond = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.explain_1 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(30)));
            info.explain_path_1 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(100)));
            info.explain_2 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(30)));
            info.explain_path_2 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(100)));
            info.explain_3 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(30)));
            info.explain_path_3 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(100)));

            info.team_lv_strenth = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.player_position = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute1_id = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute1_value = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute2_id = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute2_value = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            info.substitute_num = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            m_TeamLvUpList.Add(info);
        }

        // Derived right after the rows are read. GetLvListForSubstitute reads m_TeamLvUpList
        // directly without going through the dispatcher, so it needs the table to be loaded first.
        unlockSubstituteLimitLIst = GetLvListForSubstitute();
    }

    /// <summary>
    /// 获取替补到达最大上限的球场等级的值
    /// </summary>
    /// <returns></returns>
    public List<short> GetLvListForSubstitute()
    {
        // Walks the levels in file order looking for substitute_num equal to 1, then 2, and so on,
        // taking the first level for each count. With rows lv1 sub0, lv3 sub1, lv4 sub1, lv6 sub2,
        // the result is 3, 6. If the file skips a count, for example 1 then 3, nothing after the
        // gap is added.
        List<short> ret = new List<short>();
        int i = 1;
        foreach (TeamLevelUpInfo info in m_TeamLvUpList)
        {
            if (info.substitute_num == i)
            {
                ret.Add((short)info.team_lv);
                i++;
            }
        }

        return ret;
    }

    /// <summary>
    /// 获取某个等级的球队信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public TeamLevelUpInfo GetTeamLvUpFormId(int id)
    {
        // Matches team_lv against the int argument. A miss returns team_lv 0 with the other fields
        // at their defaults.
        LoadResolveConfigFileByName("TeamLvUpInfo.dat"); 
        foreach (TeamLevelUpInfo npctype in m_TeamLvUpList)
        {
            if (npctype.team_lv == id)
            {
                return npctype;
            }
        }
        return new TeamLevelUpInfo() { team_lv = 0 };
    }

    /// <summary>
    /// 获取球队球队等级升级信息
    /// </summary>
    /// <returns></returns>
    public List<TeamLevelUpInfo> GetTeamLvUpList()
    {
        LoadResolveConfigFileByName("TeamLvUpInfo.dat"); 
        return m_TeamLvUpList;
    }

    #endregion 球队等级升级信息（end）

    #region 获取球队等级中的位置属性加成（start）

    /// <summary>
    /// 获取位置属性加成列表 (已经整理好格式)
    /// </summary>
    /// <param name="TeamLv">球队等级</param>
    /// <returns>位置属性加成列表</returns>
    public List<PosAttributeAddition> GetPosAttributeAdditionByTeamLv(uint TeamLv)
    {
        // Sums the position attribute bonuses of every team level from 1 to TeamLv into one entry
        // per position and attribute pair. For example, level 1 giving position 1 attribute 2
        // value 5 and level 2 giving the same pair value 3 yield a single entry of 8. Each level
        // is found by a fresh linear lookup.
        List<PosAttributeAddition> retList = new List<PosAttributeAddition>();

        for (int i = 1; i <= TeamLv; i++)
        {
            bool isUpdate = false;
            bool isUpdate1 = false;

            // A level missing from the table comes back with zero fields. Those zeros fail the
            // checks below, so the level adds nothing.
            TeamLevelUpInfo info = GetTeamLvUpFormId(i);

            PosAttributeAddition temp1 = new PosAttributeAddition();

            PosAttributeAddition temp2 = new PosAttributeAddition();

            temp1.positionIndex = info.player_position;

            temp1.attributeId = info.attribute1_id;

            temp1.attributeValue = info.attribute1_value;

            temp2.positionIndex = info.player_position;

            temp2.attributeId = info.attribute2_id;

            temp2.attributeValue = info.attribute2_value;

            for (int k = 0; k < retList.Count; k++)
            {

                PosAttributeAddition temp = retList[k];

                // The element is copied out, increased, and written back into its list slot so
                // that the sum is stored.
                if (temp.positionIndex == temp1.positionIndex && temp.attributeId == temp1.attributeId)
                {
                    temp.attributeValue += temp1.attributeValue;
                    retList[k] = temp;
                    isUpdate = true;
                }

                if (temp.positionIndex == temp2.positionIndex && temp.attributeId == temp2.attributeId)
                {
                    temp.attributeValue += temp2.attributeValue;
                    retList[k] = temp;
                    isUpdate1 = true;
                }

                // Stops once both bonuses have been merged into existing entries.
                if (isUpdate && isUpdate1)
                {
                    break;
                }
            }

            // A bonus that matched no existing entry starts a new one, provided both its position
            // and attribute id are non-zero.
            if (temp1.positionIndex != 0 && temp1.attributeId != 0 && !isUpdate)
            {
                retList.Add(temp1);
            }

            if (temp2.positionIndex != 0 && temp2.attributeId != 0 && !isUpdate1)
            {
                retList.Add(temp2);
            }
        }

        return retList;
    }

    #endregion

    #region 选秀系统配置表（选秀活动）add 20160708

    /// <summary>
    /// 加载选秀信息
    /// </summary>
    public void LoadSelectPlayerInfo()
    {
        // Each draft record is 331 bytes: a 4-byte id, a type byte, a 64-byte name, times, 2-byte
        // prices, six 4-byte odds, a 2-byte luck reward, a condition with a 64-byte value, two
        // image ids, a 128-byte description, and four trailing 4-byte fields.
        m_SelectPlayerInfoList = new List<SelectPlayer_Info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/PlayerSelectInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int id_num = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < id_num; i++)
        {
            SelectPlayer_Info info = new SelectPlayer_Info();

            info.select_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.select_type = br.ReadByte();
            info.select_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.open_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.duration_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.free_times_everyday = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.price_base = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.price_now = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.price_gold = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.odds_white_player = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.odds_green_player = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.odds_blue_player = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.odds_purple_player = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.odds_orange_player = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.odds_red_player = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_luck = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.sp_select_condition = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.sp_select_value = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.select_img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.select_player_img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.select_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(128)));

            #region add by 20161121
            info.open_requirement = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.requirement_value = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.first_select_player_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.select_pack_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
            #endregion

            m_SelectPlayerInfoList.Add(info);
        }
    }

    /// <summary>
    /// 获取选秀信息
    /// </summary>
    /// <returns></returns>
    public List<SelectPlayer_Info> GetSelectPlayaerInfoList()
    {
        LoadResolveConfigFileByName("PlayerSelectInfo.dat"); 
        return m_SelectPlayerInfoList;
    }

    /// <summary>
    /// A miss returns select_id 0, which callers can test.
    /// </summary>
    public SelectPlayer_Info GetSelectPlayerInfoBySelectId(uint selectId)
    {
        LoadResolveConfigFileByName("PlayerSelectInfo.dat"); 
        foreach (SelectPlayer_Info info in m_SelectPlayerInfoList)
        {
            if (info.select_id == selectId)
            {
                return info;
            }
        }

        return new SelectPlayer_Info()
        {
            select_id = 0
        };
    }
    
    /// <summary>
    /// 根据id获取选秀配置表信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SelectPlayer_Info GetSelectInfoBySelectId(int id)
    {
        // Same lookup keyed by an int. The uint field and the int argument are compared after
        // widening, so a negative id never matches. A miss returns a plain new record.
        LoadResolveConfigFileByName("PlayerSelectInfo.dat"); 
        foreach (SelectPlayer_Info info in m_SelectPlayerInfoList)
        {
            if (info.select_id == id)
            {
                return info;
            }
        }

        return new SelectPlayer_Info();
    }
    #endregion 选秀系统（end）

	#region 选人包
	
	public void LoadSelectPackInfo()
	{
		// Each pack record is 7172 bytes: a 4-byte pack id followed by seven 1024-byte text
		// fields, six of them player id lists by quality colour plus a comments field.
		m_selectPackInfoList = new List<select_pack_info>();
		
		string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/selectpackinfo.dat";
		FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
		BinaryReader br = new BinaryReader(fs);
		
		int selectNum = BitConverter.ToInt32(br.ReadBytes(4), 0);
		
		for (int i = 0; i < selectNum; i++)
		{
			select_pack_info info = new select_pack_info();
			info.select_pack_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
			info.white_player_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
			info.green_player_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
			info.blue_player_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
			info.purple_player_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
			info.orange_player_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
			info.red_player_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
			info.comments = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
			
			m_selectPackInfoList.Add(info);
		}
	}
	
	/// <summary>
	/// Uses only the first pack with the given id. It gathers its player ids in white, green, blue,
	/// purple, orange, red order into one flat list. The comments field is not parsed, and a
	/// missing pack gives an empty list.
	/// </summary>
	public List<UInt32> GetSelectPackIdListByPackId(uint packId)
	{
		LoadResolveConfigFileByName("selectpackinfo.dat"); 
		List<UInt32> list = new List<uint>();
		
		foreach (select_pack_info item in m_selectPackInfoList)
		{
			if (item.select_pack_id == packId)
			{
				ParseStringToUintArray(item.white_player_id, ref list);
				ParseStringToUintArray(item.green_player_id, ref list);
				ParseStringToUintArray(item.blue_player_id, ref list);
				ParseStringToUintArray(item.purple_player_id, ref list);
				ParseStringToUintArray(item.orange_player_id, ref list);
				ParseStringToUintArray(item.red_player_id, ref list);
				
				break;
			}
		}
		return list;
	}
	
	
	void ParseStringToUintArray(string src, ref List<UInt32> list)
	{
		// Splits on '|' with GetSplitStr and converts each piece with Convert.ToUInt32. A piece
		// that is not an unsigned number makes that call throw.
		string[] tmp = PublicFunction.GetInstance().GetSplitStr(src, '|');
		
		for(int i = 0; i < tmp.Length; i++)
		{
			UInt32 value = Convert.ToUInt32(tmp[i]);
			
			// Zero entries are dropped, so a colour column filled with 0 contributes nothing to
			// the list.
			if (value == 0) continue;
			
			list.Add(value);
		}
	}
	
	#endregion

    #region 位置加成（start）

    /// <summary>
    /// 加载位置培养信息
    /// </summary>
    public void LoadPosTrainingData()
    {
        // Each position level record is 57 bytes: a 4-byte index, a position byte, a 16-byte name,
        // a 2-byte level, two 4-byte costs, four attribute pairs of a 4-byte id and a 2-byte
        // value, and a 2-byte strength bonus.
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/PositionInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        m_Pos_Lvup_info = new List<Position_lvup_info>();
        int posItemNum = BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < posItemNum; i++)
        {
            Position_lvup_info pl = new Position_lvup_info();

            pl.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pl.position_id = br.ReadByte();

            pl.position_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(16)));

            pl.position_lv = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pl.required_exp = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pl.required_gold_base = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pl.attribute_1_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pl.attribute_1_value = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pl.attribute_2_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pl.attribute_2_value = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pl.attribute_3_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pl.attribute_3_value = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pl.attribute_4_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            pl.attribute_4_value = BitConverter.ToInt16(br.ReadBytes(2), 0);

            pl.add_strength = BitConverter.ToInt16(br.ReadBytes(2), 0);

            m_Pos_Lvup_info.Add(pl);
        }
    }

    /// <summary>
    /// 根据ID读取对应的位置强化表的信息
    /// </summary>
    /// <param name="posID">位置ID,</param>
    /// <param name="level">级别</param>
    /// <returns></returns>
    public Position_lvup_info GetPosLvUpInfoByIDLv(byte posID, uint level)
    {
        // Needs both the position byte and the level to match. The level is stored as a signed
        // 16-bit value and compared with the uint argument.
        LoadResolveConfigFileByName("PositionInfo.dat"); 
        foreach (Position_lvup_info pl in m_Pos_Lvup_info)
        {
            if (pl.position_id.Equals(posID) && pl.position_lv == level)
            {
                return pl;
            }
        }

        // A miss returns position_id 0.
        return new Position_lvup_info()

        {
            position_id = (Byte)0
        };
    }

    #endregion 位置加成（end）

    #region 球员属性表（start）

    /// <summary>
    ///  加载球员属性
    /// </summary>
    public void LoadPlayerAttrInfo()
    {
        // Each attribute record is 230 bytes: a 4-byte id, a 32-byte keyword, a 64-byte name, two
        // type bytes, and a 128-byte description.
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/PlayerAttributeInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        m_Player_Attr_info = new List<Player_attribute_info>();
        int attritemnum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < attritemnum; i++)
        {
            Player_attribute_info attr = new Player_attribute_info();

            attr.attribute_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            attr.attribute_keywords = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));

            attr.attribute_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));

            attr.attribute_type = br.ReadByte();

            attr.attribute_class = br.ReadByte();

            attr.attribute_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(128)));
            m_Player_Attr_info.Add(attr);
        }

    }
    /// <summary>
    /// 通过属性Id获取球员配置表信息
    /// </summary>
    /// <param name="attrId"></param>
    /// <returns></returns>
    public Player_attribute_info GetPlayerAttrById(uint attrId)
    {
        LoadResolveConfigFileByName("PlayerAttributeInfo.dat"); 
        foreach (Player_attribute_info attr in m_Player_Attr_info)
        {
            if (attr.attribute_id == attrId)
            {
                return attr;
            }
        }
        // A miss returns attribute_id 0.
        return new Player_attribute_info()
        {
            attribute_id = 0,
        };
    }

    #endregion 球员属性表（end）

    #region 球员图鉴升阶信息表（start）

    /// <summary>
    ///  加载球员图鉴升阶信息
    /// </summary>
    public void LoadPlayer_Evolve_Info()
    {
        // Each evolve record is 22 bytes of small unsigned fields, and the rows are kept in file
        // order.
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/PlayerEvolveInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        m_Player_Evolve_info = new List<Player_Evolve_info>();
        int evolveitemnum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < evolveitemnum; i++)
        {
            Player_Evolve_info evolve = new Player_Evolve_info();
            evolve.evolve_lv = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            evolve.need_player_lv = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            evolve.consume_soul = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            evolve.consume_base_gold = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            evolve.consume_player_num = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            evolve.player_lvlimit_unlock = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            evolve.reward_base_attribute = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            evolve.reward_strength = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            m_Player_Evolve_info.Add(evolve);
        }
    }

    /// <summary>
    /// 获取图鉴信息
    /// </summary>
    /// <param name="starLv"></param>
    /// <returns></returns>
    public Player_Evolve_info GetPlayerEvolve_Info(UInt16 starLv)
    {
        LoadResolveConfigFileByName("PlayerEvolveInfo.dat"); 
        try
        {
            // Indexes the list by position, not by evolve_lv, so starLv n returns the (n + 1)th
            // row of the file. An index past the end throws ArgumentOutOfRangeException, which is
            // logged, and a new record is returned.
            return m_Player_Evolve_info[starLv];
        }
        catch (Exception ex)
        {
            Debug.LogError("获取球员升阶数据出错:" + ex.Message);
            return new Player_Evolve_info();
        }
        
    }
    #endregion

    #region 克扣 add by 20160219
    public string GetPlayerAttrDesc(uint attrId)
    {
        LoadResolveConfigFileByName("PlayerAttributeInfo.dat"); 
        foreach (Player_attribute_info attr in m_Player_Attr_info)
        {
            if (attr.attribute_id == attrId)
            {
                // Returns the stored description after passing it through RemoveZero once more. An
                // unknown id gives an empty string.
                return PublicFunction.GetInstance().RemoveZero(attr.attribute_describe);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Looks up by attribute_id and returns the name, or an empty string for an unknown id.
    /// </summary>
    public string GetPlayerAttrName(uint attrId)
    {
        LoadResolveConfigFileByName("PlayerAttributeInfo.dat"); 
        foreach (Player_attribute_info attr in m_Player_Attr_info)
        {
            if (attr.attribute_id == attrId)
            {
                return attr.attribute_name;
            }
        }
        return string.Empty;
    }
    #endregion

	#region 装备系统配置表 add 20161118

	/// <summary>
	/// 读取装备配置表数据
	/// EquipInfo.dat
	/// </summary>
	public void LoadEquipInfo()
	{
        // Each equipment record is 363 bytes: a 4-byte id, a 50-byte name, a type byte, a 2-byte
        // base level, four attributes of 4-byte id, 2-byte base and 4-byte float growth, then
        // strength, grade, suit id, and two 128-byte texts.
        m_Equip_Info = new List<Equip_Info>();

		string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/EquipInfo.dat";
		FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
		BinaryReader br = new BinaryReader(fs);
		
		int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);
		for (int i = 0; i < infoNum; i++)
		{
            Equip_Info info = new Equip_Info();
            info.equiq_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.equip_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(50)));
            info.equip_type = br.ReadByte();
            info.equip_base_lv = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute_1_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
			info.attribute_1_value_base = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute_1_value_intensity = BitConverter.ToSingle(br.ReadBytes(4), 0);
			info.attribute_2_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
			info.attribute_2_value_base = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute_2_value_intensity = BitConverter.ToSingle(br.ReadBytes(4), 0);
			info.attribute_3_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
			info.attribute_3_value_base = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute_3_value_intensity = BitConverter.ToSingle(br.ReadBytes(4), 0);
			info.attribute_4_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
			info.attribute_4_value_base = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.attribute_4_value_intensity = BitConverter.ToSingle(br.ReadBytes(4), 0);
            info.equip_lv_strength = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.grade = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.suit_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.position_recommend = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(128)));
            
            // The exchange field holds "id,num". Only text that splits into exactly two parts is
            // parsed, and uint.Parse throws if either part is not a number. Any other shape sets
            // the item id to 0 and leaves exchange_item_num at its default.
            string exchangeStr = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(128)));
            string[] items = exchangeStr.Split(new char[] { ',' });

            if (items.Length == 2)
            {
                info.exchange_item_id = uint.Parse(items[0]);
                info.exchange_item_num = uint.Parse(items[1]);
            }
            else
            {
                info.exchange_item_id = 0;
            }
                
            this.m_Equip_Info.Add(info);
				
		}
		
	}

    /// <summary>
    /// 根据装备ID获取装备信息
    /// </summary>
    /// <param name="uEquipID"></param>
    /// <returns></returns>
    public Equip_Info GetEquipInfoByID(uint uEquipID)
    {
        LoadResolveConfigFileByName("EquipInfo.dat"); 
        foreach (Equip_Info eci in m_Equip_Info)
        {
            if (eci.equiq_id == uEquipID)
            {
                return eci;
            }
        }

        // A miss returns equiq_id 0.
        return new Equip_Info()
        {
            equiq_id = 0
        };
    }

    /// <summary>
    /// 根据装备类型获取装备信息列表
    /// </summary>
    /// <param name="equipType"></param>
    /// <returns></returns>
    public List<Equip_Info> GetEquipInfoListByEquipType(Equip_Type equipType)
    {
        // Compares equip_type with the enum value cast to a byte, keeping every match in file
        // order.
        List<Equip_Info> equipInfoList = new List<Equip_Info>();

        LoadResolveConfigFileByName("EquipInfo.dat"); 
        foreach (Equip_Info info in m_Equip_Info)
        {
            if (info.equip_type == (byte)equipType)
            {
                equipInfoList.Add(info);
            }
        }

        return equipInfoList;

    }
	
	#endregion add by 20161118
	
	#region 装备加工表 add 20161118

    public void LoadEquipIntensifyInfo()
    {
        // Each intensify record is 10 bytes: a 2-byte level, a 4-byte gold cost, and a 4-byte
        // strength bonus.
        m_Equip_Intensify_Info = new List<Equip_Intensify_Info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/EquipIntensifyInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < infoNum; i++)
        {
            Equip_Intensify_Info info = new Equip_Intensify_Info();
            info.intensify_lv = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.gold_cost = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.add_strength = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            this.m_Equip_Intensify_Info.Add(info);

        }
    }

    /// <summary>
    /// 获取装备升级所需要的花费
    /// </summary>
    /// <param name="intenLv"></param>
    /// <returns></returns>
    public uint GetEquipIntenCost(UInt16 intenLv)
    {
        // Returns the gold cost of the first row for that level. A level with no row gives 0,
        // which callers cannot tell apart from a free level.
        LoadResolveConfigFileByName("EquipIntensifyInfo.dat"); 
        foreach (Equip_Intensify_Info info in m_Equip_Intensify_Info)
        {
            if (info.intensify_lv == intenLv)
            {
                return info.gold_cost;
            }
        }

        return 0;
    }

	#endregion add by 20161118

    #region 物品基本信息表

    public void LoadItemBaseInfo()
    {
        // Each item record is 861 bytes: a 4-byte id, a 64-byte name, type and quality bytes,
        // strength, stack, price, a use flag and result, an icon id, a 256-byte description, two
        // 2-byte level requirements, and two 255-byte requirement texts.
        m_Item_Basse_Info = new List<Item_Base_Info>();

        string strStreamAssetPath = define.GetLocalDocumentDirAssetsPath() + "file/ItemBaseInfo.dat";
        FileStream fs = new FileStream(strStreamAssetPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);


        int nInfoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < nInfoNum; i++)
        {
            Item_Base_Info info = new Item_Base_Info();

            info.item_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.item_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.item_type = br.ReadByte();
            info.item_quality = br.ReadByte();
            info.item_strength = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.overlay_num = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.price_sale = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.is_use = br.ReadByte();
            info.use_result_type = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.use_result_value = BitConverter.ToInt32(br.ReadBytes(4), 0);
            info.icon_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.item_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(256)));
            info.use_require_lv = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.use_require_vip_lv = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.use_require_item = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.use_require_player = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));


            m_Item_Basse_Info.Add(info);
        }

    }

    /// <summary>
    /// 通过ID获取物品基本信息
    /// </summary>
    /// <param name="uiItemID"></param>
    /// <returns></returns>
    public Item_Base_Info GetItemBaseInfoByItemID(uint uiItemID)
    {
        // A miss returns a new Item_Base_Info.
        LoadResolveConfigFileByName("ItemBaseInfo.dat"); 
        foreach (Item_Base_Info item in m_Item_Basse_Info)
        {
            if (item.item_id == uiItemID)
            {
                return item;
            }
        }

        return new Item_Base_Info();

    }

    /// <summary>
    /// 获取物品基本信息列表
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public List<Item_Base_Info> GetItemBaseInfoListByItemType(byte itemType)
    {
        // Returns a new list of every item of the given type, in file order.
        LoadResolveConfigFileByName("ItemBaseInfo.dat");
        List<Item_Base_Info> info = new List<Item_Base_Info>();

        foreach (Item_Base_Info item in m_Item_Basse_Info)
        {
            if (item.item_type == itemType)
            {
                info.Add(item);
            }
        }

        return info;
    }

    #endregion

    #region 物品碎片信息表(包括整装球员)

    public void LoadFragmentCompoundInfo()
    {
        // Each fragment record is 15 bytes: a 4-byte fragment id, a type byte, a 4-byte target id,
        // a 4-byte gold cost, and a 2-byte fragment count.
        m_Fragment_Compound_Info = new List<FragmentCompoundInfo>();

        string strStreamAssetPath = define.GetLocalDocumentDirAssetsPath() + "file/FragmentCompoundInfo.dat";
        FileStream fs = new FileStream(strStreamAssetPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int nInfoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < nInfoNum; i++)
        {
            FragmentCompoundInfo info = new FragmentCompoundInfo();

            info.fragment_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.fragment_type = br.ReadByte();
            info.compound_target_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.consume_gold = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.consume_fragment = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            m_Fragment_Compound_Info.Add(info);
        }

    }

    /// <summary>
    /// 通过碎片ID获取碎片合成信息
    /// </summary>
    /// <param name="fragmentId"></param>
    /// <returns></returns>
    public FragmentCompoundInfo GetFragmentCompoundInfo(int fragmentId)
    {
        // The uint fragment_id is compared with the int argument after widening, so negative ids
        // never match. A miss returns a new FragmentCompoundInfo.
        LoadResolveConfigFileByName("FragmentCompoundInfo.dat"); 
        foreach (FragmentCompoundInfo item in m_Fragment_Compound_Info)
        {
            if (item.fragment_id == fragmentId)
            {
                return item;
            }
        }

        return new FragmentCompoundInfo();
    }

    #endregion

    #region Vip等级属性表

    public void LoadVipLvInfo()
    {
        // Each VIP record is 372 bytes: eight 4-byte limits, seven 2-byte fields, a 256-byte
        // description, a 2-byte reset count, a 32-byte limit text, then 4-byte and 2-byte fields
        // for cooldown, daily reward, messages, bingo, cup and guild counts.
        m_VipLvInfo = new List<Vip_lv_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/VipLvInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int VipCOunt = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < VipCOunt; i++)
        {
            Vip_lv_info vip = new Vip_lv_info();
            // A record that throws while reading is logged with whatever vip_lv was read so far
            // and is left out. The loop then goes on to the next record.
            try
            {
                vip.vip_lv = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.required_totoal_recharge = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.stamina_buy_times = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.energy_buy_times = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.stamina_from_friend = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.challenge_from_friend = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.encourage_luck_limit = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.pk_luck_limit = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.gold_buy_times = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
                vip.game_reset_times = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
                vip.odds_crit = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
                vip.odds2 = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
                vip.odds3 = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
                vip.odds4 = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
                vip.odds5 = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
                vip.vip_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(256)));
                vip.mshop_reset_times = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
                vip.vip_limit_num = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));

                // 跳过冷却时间
				vip.skip_cooldown = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                // 清除CD最多使用玩几次
				vip.clear_cd_times = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
				vip.vip_daily_reward_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
               
               
				vip.sendMessageNum = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
				vip.bingoRefresh = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
				vip.bingoMark = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
				vip.bingoReset = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                vip.cup_times = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);

				vip.is_fast_up = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
				vip.guild_challenge_times = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
				

                m_VipLvInfo.Add(vip);
            }
            catch (Exception e)
            {
                Debug.LogError("加载VIP等级信息，vip_lv："+ vip.vip_lv +",错误描述：" + e.Message);
            }

        }
    }

    /// <summary>
    /// 获取VIP列表
    /// </summary>
    /// <returns></returns>
    public List<Vip_lv_info> GetVipLvInfo()
    {
        LoadResolveConfigFileByName("VipLvInfo.dat"); 
        return m_VipLvInfo;
    }

    /// <summary>
    /// Matches vip_lv exactly. A miss returns a new Vip_lv_info.
    /// </summary>
    public Vip_lv_info GetVipLvInfoByLv(uint vipLv)
    {
        LoadResolveConfigFileByName("VipLvInfo.dat");
        foreach (Vip_lv_info item in m_VipLvInfo)
        {
            if (item.vip_lv == vipLv)
            {
                return item;
            }
        }

        return new Vip_lv_info();
    }

    /// <summary>
    /// 充值换算得到vip
    /// </summary>
    /// <param name="recharge">充值钻石</param>
    /// <returns></returns>
    public UInt16 GetRecharge2VipLv(uint recharge)
    {
        // Takes the last row whose required total recharge is reached, stopping at the first row
        // that is not, so the table must be in ascending recharge order. With thresholds 0, 100
        // and 500, a recharge of 300 returns the level of the 100 row.
        LoadResolveConfigFileByName("VipLvInfo.dat"); 
        UInt16 retLv = 0;
        foreach (Vip_lv_info item in m_VipLvInfo)
        {
            if (recharge >= item.required_totoal_recharge)
            {
                retLv = (UInt16)item.vip_lv;
            }
            else
            {
                break;
            }
        }

        return retLv;
    }
    #endregion

    #region 时间与钻石换算表

    public void LoadOverallTimeInfo()
    {
        // Each row is twelve 4-byte unsigned values: a count m_time followed by eleven diamond or
        // bingo costs for that count.
        m_Overall_Time_Info = new List<Overall_time_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/OverallTimeInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int Overall_CountNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < Overall_CountNum; i++)
        {
            Overall_time_info infoTT = new Overall_time_info();

            infoTT.m_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_diamond_stamina = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_diamond_energy = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_diamond_gold = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_diamond_reset = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_diamond_refresh = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_diamond_clear_cd = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_bingo_reset = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_bingo_refresh = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_bingo_mark = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_dimond_activity = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            infoTT.cost_challenge_times = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
            m_Overall_Time_Info.Add(infoTT);
        }
    }

    /// <summary>
    /// 通过次数在获取时间与钻石换算表，赠送体力次数
    /// </summary>
    /// <param name="times"></param>
    /// <returns></returns>
    public Overall_time_info GetOverallTimeInfoByTimes(uint times)
    {
        // Matches m_time exactly against the count of uses. A count beyond the table returns a new
        // record.
        LoadResolveConfigFileByName("OverallTimeInfo.dat"); 
        foreach (Overall_time_info item in m_Overall_Time_Info)
        {
            if (item.m_time == times)
            {
                return item;
            }
        }

        return new Overall_time_info();
    }
    public List<Overall_time_info> GetOverallTimeInfoList()
    {
        LoadResolveConfigFileByName("OverallTimeInfo.dat"); 
        return m_Overall_Time_Info;
    }
    #endregion

    #region 礼包奖励表

    public void LoadGiftRewardInfo()
    {

        // Each gift record is 123 bytes: a 4-byte id, a 64-byte name, a type byte, and six reward
        // slots of a type byte, a 4-byte item id and a 4-byte count.
        m_Gift_Reward_Info = new List<Gift_reward_info>();


        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/GiftRewardInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int GiftRewarNum = BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < GiftRewarNum; i++)
        {
            Gift_reward_info info = new Gift_reward_info();
            info.gift_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.gift_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.gift_type = br.ReadByte();
            info.reward_item1_type = br.ReadByte();
            info.reward_item1_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item1_num = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item2_type = br.ReadByte();
            info.reward_item2_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item2_num = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item3_type = br.ReadByte();
            info.reward_item3_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item3_num = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item4_type = br.ReadByte();
            info.reward_item4_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item4_num = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item5_type = br.ReadByte();
            info.reward_item5_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item5_num = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item6_type = br.ReadByte();
            info.reward_item6_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item6_num = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_Gift_Reward_Info.Add(info);
        }
    }

    /// <summary>
    /// 获取GiftReward
    /// </summary>
    /// <returns></returns>
    public List<Gift_reward_info> GetGiftReward()
    {
        LoadResolveConfigFileByName("GiftRewardInfo.dat");
        return m_Gift_Reward_Info;
    }
    /// <summary>
    /// 根据礼包Id查询奖品
    /// </summary>
    /// <param name="giftId"></param>
    /// <returns></returns>
    public Gift_reward_info GetGiftRewardById(uint giftId)
    {
        LoadResolveConfigFileByName("GiftRewardInfo.dat"); 
        foreach (Gift_reward_info gift in m_Gift_Reward_Info)
        {
            if (gift.gift_id == giftId)
            {
                return gift;
            }
        }
        // A miss returns gift_id 0.
        return new Gift_reward_info() { gift_id = 0 };
    }

    /// <summary>
    /// Turns the gift's six reward slots into goods entries, skipping any slot whose type is 0. An
    /// id not in the table gives a record built with gift_id 0, whose slots are filtered the same
    /// way.
    /// </summary>
    public List<PromptGoodsInfoStruct> GetGiftGoodsListByGiftId(uint giftId)
    {
        Gift_reward_info info = GetGiftRewardById(giftId);
        List<PromptGoodsInfoStruct> goodsList = new List<PromptGoodsInfoStruct>();

        if (info.reward_item1_type != 0)
        {
            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_type = info.reward_item1_type;
            goods.goods_id = info.reward_item1_id;
            // The unsigned count is cast to int. In the default unchecked context, a value above
            // int.MaxValue would come out negative.
            goods.goods_num = (int)info.reward_item1_num;
            goodsList.Add(goods);
        }

        if (info.reward_item2_type != 0)
        {
            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_type = info.reward_item2_type;
            goods.goods_id = info.reward_item2_id;
            goods.goods_num = (int)info.reward_item2_num;
            goodsList.Add(goods);
        }

        if (info.reward_item3_type != 0)
        {
            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_type = info.reward_item3_type;
            goods.goods_id = info.reward_item3_id;
            goods.goods_num = (int)info.reward_item3_num;
            goodsList.Add(goods);
        }

        if (info.reward_item4_type != 0)
        {
            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_type = info.reward_item4_type;
            goods.goods_id = info.reward_item4_id;
            goods.goods_num = (int)info.reward_item4_num;
            goodsList.Add(goods);
        }

        if (info.reward_item5_type != 0)
        {
            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_type = info.reward_item5_type;
            goods.goods_id = info.reward_item5_id;
            goods.goods_num = (int)info.reward_item5_num;
            goodsList.Add(goods);
        }
        if (info.reward_item6_type != 0)
        {
            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_type = info.reward_item6_type;
            goods.goods_id = info.reward_item6_id;
            goods.goods_num = (int)info.reward_item6_num;
            goodsList.Add(goods);
        }

        return goodsList;
    }
    #endregion

    #region 等级礼包表

    /// <summary>
    /// 礼包等级（vip）表
    /// </summary>
    public void LoadLvGiftInfo()
    {
        // Each level gift record is 263 bytes: a 4-byte team level, a 4-byte gift id, and a
        // 255-byte explanation.
        m_Gift_Lv_Info = new List<Gift_lv_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/GiftLvInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int GiftLvingNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < GiftLvingNum; i++)
        {
            Gift_lv_info info = new Gift_lv_info();

            info.team_lv = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            info.gift_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            info.reward_explain = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));

            m_Gift_Lv_Info.Add(info);
        }
    }

    /// <summary>
    /// 获取LVGift
    /// </summary>
    /// <returns></returns>
    public Gift_lv_info GetLvGiftdByLv(uint lv)
    {
        // Returns the first row for that team level, or a record with gift_id 0.
        LoadResolveConfigFileByName("GiftLvInfo.dat");
        foreach (Gift_lv_info gift in m_Gift_Lv_Info)
        {
            if (gift.team_lv == lv)
            {
                return gift;
            }
        }
        return new Gift_lv_info() { gift_id = 0 };
    }

    /// <summary>
    /// 获取等级礼包列表
    /// </summary>
    /// <returns></returns>
    public List<Gift_lv_info> GetLvGiftList()
    {
        LoadResolveConfigFileByName("GiftLvInfo.dat");
        return m_Gift_Lv_Info;
    }
    #endregion

    #region 服务器礼包表

    /// <summary>
    /// 礼包服务器表
    /// </summary>
    public void LoadServerGiftInfo()
    {

        // Same 263-byte layout as the level gifts, keyed by continue_login_day instead of team
        // level.
        m_Gift_Server_Info = new List<Gift_Server_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/GiftServersInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int GiftServerNum = System.BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < GiftServerNum; i++)
        {
            Gift_Server_info info = new Gift_Server_info();

            info.continue_login_day = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            info.gift_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            info.reward_explain = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));

            m_Gift_Server_Info.Add(info);
        }
    }

    /// <summary>
    /// 获取服务器礼包列表
    /// </summary>
    /// <returns></returns>

    public List<Gift_Server_info> GetServerGiftList()
    {
        LoadResolveConfigFileByName("GiftServersInfo.dat"); 
        return m_Gift_Server_Info;
    }
    #endregion

    #region 登录礼包表

    /// <summary>
    /// 礼包登录表
    /// </summary>
    public void LoadLoginGiftInfo()
    {

        // Same 263-byte layout again, also keyed by continue_login_day, loaded into its own list.
        m_Gift_Login_Info = new List<Gift_Login_info>();


        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/GiftLoginInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int GiftLoginNum = System.BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < GiftLoginNum; i++)
        {
            Gift_Login_info info = new Gift_Login_info();

            info.continue_login_day = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            info.gift_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            info.reward_explain = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));

            m_Gift_Login_Info.Add(info);
        }
    }

    /// <summary>
    /// 获取登录礼包列表
    /// </summary>
    /// <returns></returns>
    public List<Gift_Login_info> GetLoginGiftList()
    {
        LoadResolveConfigFileByName("GiftLoginInfo.dat"); 
        return m_Gift_Login_Info;
    }

    #endregion

    #region 巅峰之路配置表

    public void LoadPeakRoadLevelInfo()
    {
        // Each level record is 344 bytes. Only the id, coin, gadget text, consume time and
        // prerequisite are kept. The values in between are read and discarded so that the reader
        // stays aligned with the layout.
        m_PeakRoad_LevelInfo_List = new List<Peak_Road_Level_Info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/RoadPeakInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int nLevelNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < nLevelNum; i++)
        {
            Peak_Road_Level_Info info = new Peak_Road_Level_Info();

            info.levelID = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            // Two 4-byte values are skipped here, and later one byte and one more 4-byte value,
            // because their columns are not kept in Peak_Road_Level_Info.
            BitConverter.ToUInt32(br.ReadBytes(4), 0);
            BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.coin = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.gadget = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.consume_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            br.ReadByte();
            BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.prerequisite = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));

            m_PeakRoad_LevelInfo_List.Add(info);
        }
    }

    /// <summary>
    /// 获取巅峰之路列表
    /// </summary>
    /// <returns></returns>
    public List<Peak_Road_Level_Info> GetPeakRoadLevelInfoList()
    {
        LoadResolveConfigFileByName("RoadPeakInfo.dat"); 
        return m_PeakRoad_LevelInfo_List;
    }

    #endregion

    #region 挑战系统配置表

    public void LoadChallengeRankInfo()
    {
        // Each rank band record is 78 bytes: a 2-byte rank, a 60-byte detail text, and four 4-byte
        // values (top, bottom, max rise, daily gift id).
        m_ChallengeRankInfo_List = new List<ChallengeRankInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/ChallengeRankInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int nInfoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < nInfoNum; i++)
        {
            ChallengeRankInfo info = new ChallengeRankInfo();

            info.challenge_rank = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.rank_details = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));
            info.top_rank = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.bottom_rank = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.rank_up_max = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.daily_reward_gift_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_ChallengeRankInfo_List.Add(info);
        }
    }

    public ChallengeRankInfo GetChallengeRankInfoByRank(uint rank)
    {
        LoadResolveConfigFileByName("ChallengeRankInfo.dat"); 
        foreach (ChallengeRankInfo item in m_ChallengeRankInfo_List)
        {
            // Returns the first band with a non-zero bottom and top ≤ rank ≤ bottom. For example,
            // a band from 11 to 50 matches rank 20. Rows with bottom 0 are never matched, and a
            // miss returns challenge_rank 0.
            if (item.bottom_rank > 0 && item.bottom_rank >= rank && item.top_rank <= rank)
            {
                return item;
            }
        }

        return new ChallengeRankInfo()
        {
            challenge_rank = 0
        };
    }

    public List<ChallengeRankInfo> GetChallengeRankInfo()
    {
        LoadResolveConfigFileByName("ChallengeRankInfo.dat"); 
        return m_ChallengeRankInfo_List;
    }

    #endregion

    #region 神秘商店配置表

    private void LoadBlackMarketInfo()
    {
        // Each shop record is 276 bytes. The 255-byte goods name is read into a local variable and
        // not stored, so that the fields after it stay aligned.
        m_Mysterious_Shop_Info_List = new List<MysteriousShopInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/MysteriousShopInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int nBlackMKTNo = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < nBlackMKTNo; i++)
        {
            MysteriousShopInfo info = new MysteriousShopInfo();

            info.goods_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.shop_type = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            string goods_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.goods_rarity = br.ReadByte();
            info.item_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.item_num = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.soul_cost = BitConverter.ToInt16(br.ReadBytes(2), 0);
            info.diamond_cost = BitConverter.ToInt16(br.ReadBytes(2), 0);

            m_Mysterious_Shop_Info_List.Add(info);
        }
    }

    public MysteriousShopInfo GetBlackMarketInfoByGoodsId(uint goods_id)
    {
        LoadResolveConfigFileByName("MysteriousShopInfo.dat"); 
        foreach (MysteriousShopInfo item in m_Mysterious_Shop_Info_List)
        {
            if (item.goods_id == goods_id)
            {
                return item;
            }
        }

        // A miss returns goods_id 0.
        return new MysteriousShopInfo() { goods_id = 0 };
    }

    public List<MysteriousShopInfo> GetBlackMarketInfo()
    {
        LoadResolveConfigFileByName("MysteriousShopInfo.dat"); 
        return m_Mysterious_Shop_Info_List;
    }
    #endregion 神秘商店配置表（end）  

    #region 日常活动

    private void LoadDailyEventInfo()
    {
        // Each event record is 259 bytes: a 2-byte index, a 255-byte name, a daily-times byte, and
        // an open byte.
        m_DailyEventInfoList = new List<DailyEventInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/DailyEventInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int nDailyNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < nDailyNum; i++)
        {
            DailyEventInfo info = new DailyEventInfo();

            info.index = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.event_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.event_daily_times = br.ReadByte();
            info.event_is_open = br.ReadByte();

            m_DailyEventInfoList.Add(info);
        }
    }

    /// <summary>
    /// Matches the 2-byte index. A miss returns a new DailyEventInfo.
    /// </summary>
    public DailyEventInfo GetDailyEventInfoByIndex(ushort index)
    {
        LoadResolveConfigFileByName("DailyEventInfo.dat");
        foreach (DailyEventInfo item in m_DailyEventInfoList)
        {
            if (item.index == index)
            {
                return item;
            }
        }

        return new DailyEventInfo();
    }

    #endregion

    #region 射击小游戏

    private void LoadShotGameInfo()
    {
        // Each shot game record is 517 bytes: a 2-byte index, a target count byte, two 255-byte
        // reward texts, and a 4-byte strength.
        m_ShotGameInfoList = new List<ShotGameInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/ShotGameInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int nDailyNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < nDailyNum; i++)
        {
            ShotGameInfo info = new ShotGameInfo();
            info.index = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.target_num = br.ReadByte();
            info.reward_item = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.extra_bonus = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.standard_strength = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            m_ShotGameInfoList.Add(info);
        }
    }

    public ShotGameInfo GetShotGameInfoByIndex(ushort index)
    {
        LoadResolveConfigFileByName("ShotGameInfo.dat"); 
        foreach (ShotGameInfo item in m_ShotGameInfoList)
        {
            if (item.index == index)
            {
                return item;
            }
        }

        return new ShotGameInfo();
    }

    public List<ShotGameInfo> GetShotGameInfoList()
    {
        LoadResolveConfigFileByName("ShotGameInfo.dat"); 
        return m_ShotGameInfoList;
    }

    #endregion

    #region 自动新手引导信息表

    private void LoadNewGuideInfo()
    {
        // Each guide step record is 3352 bytes: 27 bytes of ids, trigger and completion fields,
        // then text fields for display type, two 512-byte texts, click zone position and size, a
        // 4-byte arrow direction, a 512-byte click description, and four 255-byte device offset
        // texts.
        m_Newbee_Guide_Info_List = new List<Newbee_Guide_Info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/NewbeeGuideInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int nInfoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < nInfoNum; i++)
        {
            Newbee_Guide_Info info = new Newbee_Guide_Info();

            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.step_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.guide_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.is_key_step = br.ReadByte();
            info.trigger_type = br.ReadByte();
            info.trigger_value = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.trigger_delay = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.complete_type = br.ReadByte();
            info.complete_value = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.show_type = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.center_text = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(512)));
            info.guider_text = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(512)));
            info.click_zone_position = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.click_zone_size = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.arrow_direction = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.click_desc = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(512)));
            info.offset_pad = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.offset_iphone4 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.offset_android_big = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.offset_android_small = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));


            m_Newbee_Guide_Info_List.Add(info);
        }
    }

    public Newbee_Guide_Info GetGuideInfoByGuideStepId(int guideId, int stepId)
    {
        LoadResolveConfigFileByName("NewbeeGuideInfo.dat");
        foreach (Newbee_Guide_Info item in m_Newbee_Guide_Info_List)
        {
            // Needs both the guide id and the step id to match. A miss returns a record with both
            // set to 0.
            if (item.guide_id == guideId && item.step_id == stepId)
            {
                return item;
            }
        }

        return new Newbee_Guide_Info() { guide_id = 0, step_id = 0 };
    }

    /// <summary>
    /// Returns every step of one guide in file order, which is the order the file lists them.
    /// </summary>
    public List<Newbee_Guide_Info> GetGuideInfoListByGuideId(int guideId)
    {
        LoadResolveConfigFileByName("NewbeeGuideInfo.dat");
        List<Newbee_Guide_Info> list = new List<Newbee_Guide_Info>();
        foreach (Newbee_Guide_Info item in m_Newbee_Guide_Info_List)
        {
            if (item.guide_id == guideId)
            {
                list.Add(item);
            }
        }

        return list;
    }

    public List<Newbee_Guide_Info> GetAllGuideInfoList()
    {
        LoadResolveConfigFileByName("NewbeeGuideInfo.dat");
        return m_Newbee_Guide_Info_List;
    }
    #endregion

    #region 计划表

    /// <summary>
    /// The arrays are sized twelve to match the fixed twelve steps read below.
    /// </summary>
    private void LoadPlanInfo()
    {
        m_PlanInfo = new PlanInfo();
        m_PlanInfo.levelArray = new UInt16[12];
        m_PlanInfo.diamondArray = new uint[12];

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/PlanInfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        // The file starts with a count like the other tables, but this table holds one plan. The
        // count is read only to move past it, and 20 more bytes after the plan id are skipped the
        // same way.
        BitConverter.ToInt32(br.ReadBytes(4), 0);
        m_PlanInfo.plan_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
        br.ReadBytes(20);
        m_PlanInfo.plan_cost = BitConverter.ToUInt32(br.ReadBytes(4), 0);
        m_PlanInfo.vip_level = BitConverter.ToUInt16(br.ReadBytes(2), 0);

        // The twelve steps are stored interleaved: a 2-byte level then a 4-byte diamond amount, 72
        // bytes in all.
        for (int i = 0; i < 12; i++)
        {
            m_PlanInfo.levelArray[i] = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            m_PlanInfo.diamondArray[i] = BitConverter.ToUInt32(br.ReadBytes(4), 0);
        }
    }

    public PlanInfo GetPlanInfo()
    {
        LoadResolveConfigFileByName("PlanInfo.dat");
        return m_PlanInfo;
    }

    #endregion

    #region 活跃奖励表

    private void LoadLivenessRewardInfo()
    {
        // Each reward record is 60 bytes. The 16 bytes after liveness_value are skipped because no
        // field keeps them.
        m_LivenessRewardInfoList = new List<liveness_reward_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/LivenessRewardInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int bonus_num = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < bonus_num; i++)
        {
            liveness_reward_info info = new liveness_reward_info();
            info.reward_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.liveness_value = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            br.ReadBytes(16);
            info.reward_diamond = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_item = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)));

            m_LivenessRewardInfoList.Add(info);
        }
    }

    public List<liveness_reward_info> GetLivenessRewardInfo()
    {
        LoadResolveConfigFileByName("LivenessRewardInfo.dat");
        return m_LivenessRewardInfoList;
    }

    #endregion

    #region 活跃来源表

    private void LoadLivenessSourceInfo()
    {
        // Each source record is 317 bytes. The 50 bytes after the action id are skipped so that
        // the 255-byte description is read from the right place.
        m_LivenessSourceInfoList = new List<liveness_source_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/LivenessSourceInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int bonus_num = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < bonus_num; i++)
        {
            liveness_source_info info = new liveness_source_info();

            info.liveness_action_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            br.ReadBytes(50);
            info.liveness_action_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.complete_frequency = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.liveness_value = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.button_chaining = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            m_LivenessSourceInfoList.Add(info);
        }
    }

    public List<liveness_source_info> GetLivenessSourceInfo()
    {
        LoadResolveConfigFileByName("LivenessSourceInfo.dat");
        return m_LivenessSourceInfoList;
    }

    #endregion

    #region 礼包活动表

    public void LoadGiftEventInfo()
    {
        // Each event gift record is 531 bytes: index, event id, a 255-byte name, a type byte,
        // amount, daily count, gift id, and a 255-byte explanation.
        m_GiftEventInfoList = new List<gift_event_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/GiftEventInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int GiftRewardNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < GiftRewardNum; i++)
        {
            gift_event_info info = new gift_event_info();

            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.event_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.event_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.event_type = br.ReadByte();
            info.event_amount = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.dailyNum = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.gift_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_explain = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));

            m_GiftEventInfoList.Add(info);
        }
    }

    public List<gift_event_info> GetGiftEventInfo()
    {
        LoadResolveConfigFileByName("GiftEventInfo.dat");
        return m_GiftEventInfoList;
    }

    /// <summary>
    /// Returns every row for one event id in file order. An event can therefore own several gift
    /// tiers.
    /// </summary>
    public List<gift_event_info> GetGiftEventInfoByEventId(uint eventId)
    {
        LoadResolveConfigFileByName("GiftEventInfo.dat");
        List<gift_event_info> list = new List<gift_event_info>();
        foreach (gift_event_info item in m_GiftEventInfoList) 
        {
            if (item.event_id == eventId)
            {
                list.Add(item);
            }
        }

        return list;
    }

    #endregion

    #region 商城信息表 add by 20170120

    public void LoadShopCityInfo()
    {
        // Each shop item record is 236 bytes: two 4-byte ids, a 30-byte name, nine 4-byte price,
        // limit, time and icon fields, a 150-byte description, and three 4-byte condition fields.
        // A record that throws is logged and skipped.
        m_ShopCityInfoList = new List<ShopCity_Item_Info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/ItemShopInfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int ShopItemNum = System.BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < ShopItemNum; i++)
        {
            ShopCity_Item_Info info = new ShopCity_Item_Info();

            try
            {
                info.shop_item_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.goods_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.shop_item_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(30)));
                info.shop_item_type = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.original_price = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.actual_price = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.num_limit = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.daily_num_limit = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.week_num_limit = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.time_limit = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.limit_start_time = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.icon_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.item_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(150)));
                info.conditions_type = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.conditions_value = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                info.vip_limit_num = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
                m_ShopCityInfoList.Add(info);
            }
            catch (Exception e)
            {
                Debug.LogError("加载商城信息表出错，shop_item_id："+ info.shop_item_id +",错误描述：" + e.Message);
            }

        }
    }

    public List<ShopCity_Item_Info> GetLocalShopCityItemsInfo()
    {
        LoadResolveConfigFileByName("ItemShopInfo.dat");
        return m_ShopCityInfoList;
    }

    /// <summary>
    /// Matches shop_item_id against the argument. A miss returns goods_id 0, which callers test.
    /// </summary>
    public ShopCity_Item_Info GetClientShopCityItemInfoByGoodsIndex(uint goodsIndex)
    {
        LoadResolveConfigFileByName("ItemShopInfo.dat");
        foreach (ShopCity_Item_Info item in m_ShopCityInfoList)
        {
            if (item.shop_item_id == goodsIndex)
            {
                return item;
            }
        }

        return new ShopCity_Item_Info() { goods_id = 0};
    }
    #endregion

    #region 运营活动信息表

    public void LoadOperationEventInfo()
    {
        // Each operation event record is 2387 bytes: a 4-byte id, a 255-byte name, a 2-byte type,
        // a 64-byte image text, start and end times, two 1024-byte detail texts, a 2-byte open
        // flag, and a 4-byte free count.
        m_operation_event_infoList = new List<operation_event_info>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/operationeventinfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);

        BinaryReader br = new BinaryReader(fs);

        int OprItemNum = System.BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < OprItemNum; i++)
        {
            operation_event_info info = new operation_event_info();

            info.event_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.event_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.event_type = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.event_img_id = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.start_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.over_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.event_detail = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
            info.reward_detail = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));
            info.is_open = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.daily_free_times = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            m_operation_event_infoList.Add(info);
        }
    }
    /// <summary>
    /// 获取活动信息列表
    /// </summary>
    /// <returns></returns>
    public List<operation_event_info> GetOprEventInfoLst()
    {
        // Calls the loader directly instead of the dispatcher, so each call rereads the file and
        // replaces the shared list. The name is not registered on this path.
        LoadOperationEventInfo();
        return m_operation_event_infoList;
    }

    public operation_event_info GetOperationEventInfoById(uint event_id)
    {
        LoadResolveConfigFileByName("operationeventinfo.dat");
        foreach (operation_event_info info in m_operation_event_infoList)
        {
            if (info.event_id == event_id)
            {
                return info;
            }
        }

        // A miss returns event_id 0.
        return new operation_event_info()
        {
            event_id = 0
        };
    }

    #endregion

    #region 兑换公式信息表 add by 20170124

    public void LoadExchangeformulaInfo()
    {
        // Each formula record is 88 bytes: a 4-byte id, an 80-byte formula text, and a 4-byte
        // daily limit.
        m_exchange_formula_info_List = new List<ExchangeformulaInfo>();

        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/exchangeformula.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int exchange_num = System.BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < exchange_num; i++)
        {
            ExchangeformulaInfo info = new ExchangeformulaInfo();

            info.formula_id = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.fomula_content = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(80)));
            info.daily_exchange_times = System.BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_exchange_formula_info_List.Add(info);
        }
    }

    /// <summary>
    /// 获取兑换公式信息列表
    /// </summary>
    /// <returns></returns>
    public List<ExchangeformulaInfo> GetExchangeformulaInfo()
    {
        LoadResolveConfigFileByName("exchangeformula.dat");
        return m_exchange_formula_info_List;
    }

    #endregion

    #region 日常训练信息表 add by 20170126

    public void LoadTrainingMatchInfo()
    {
        // Each training record is 275 bytes: five 4-byte fields and a 255-byte amount text.
        m_training_match_info_list = new List<Daily_Train_Info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/dailytraininginfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infonum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infonum; i++)
        {
            Daily_Train_Info info = new Daily_Train_Info();
            info.activities_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.activities_type = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.times_type = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.activities_times = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.open_type = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.type_amount = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));

            m_training_match_info_list.Add(info);
        }
    }

    /// <summary>
    /// 获取信息列表
    /// </summary>
    /// <returns></returns>
    public List<Daily_Train_Info> GetTrainingMatchInfoList()
    {
        LoadResolveConfigFileByName("dailytraininginfo.dat"); 
        return m_training_match_info_list;
    }

    #endregion

    #region 难易程度信息表 add by 20170126

    public void LoadDifficultyInfo()
    {
        // Each difficulty record is 279 bytes: six 4-byte fields and a 255-byte reward text.
        m_difficulty_info_list = new List<Difficulty_Info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/difficultyinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infonum = BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < infonum; i++)
        {
            Difficulty_Info info = new Difficulty_Info();
            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.activities_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.difficulty_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.activities_require = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.difficulty_amount = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.activities_team = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.activities_reward = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));

            m_difficulty_info_list.Add(info);
        }
    }

    /// <summary>
    /// 根据活动活动id，获得相应难度的信息
    /// </summary>
    /// <returns></returns>
    public Difficulty_Info[] GetDifficultyInfoArrByActivityID(uint activity_id)
    {
        LoadResolveConfigFileByName("difficultyinfo.dat");
        // The result has three slots filled in file order by matching rows, and slots without a
        // match keep their default value. A fourth matching row would index past the array and
        // throw IndexOutOfRangeException.
        Difficulty_Info[] infos_arr = new Difficulty_Info[3];
        int players_num = 0;
        foreach (Difficulty_Info item in m_difficulty_info_list)
        {
            if (item.activities_id == activity_id)
            {
                infos_arr[players_num] = item;
                players_num++;
            }
        }
        return infos_arr;
    }

    #endregion

    #region 支付的相关信息

    public void LoadRechargeItemInfoList()
    {
        // Each recharge record is 32 bytes: index, money type, a 4-byte float price, recharge and
        // bonus amounts, and three 4-byte flags.
        m_rechargeItemInfoList = new List<Recharge_Item_Info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/paybaseinfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            Recharge_Item_Info info = new Recharge_Item_Info();
            // The currency label is fetched from the tips text through UnityHelp for every row, so
            // loading this table may also trigger the tips lookup.
            info.gameCurrencyName = UnityHelp.GetTipsStringById(1007);
            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            // Casting the stored number to MoneyType accepts any value, including ones that are
            // not defined members of the enum.
            info.moneyTye = (MoneyType)BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.price = BitConverter.ToSingle(br.ReadBytes(4), 0);
            info.rechargeNum = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.giveNum = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            // Each flag is true only when its stored value is exactly 1. Any other value,
            // including 2, reads as false.
            info.isFirseDouble = br.ReadUInt32() == 1;
            info.isRecommend = br.ReadUInt32() == 1;
            info.isMonthCard = br.ReadUInt32() == 1;

            m_rechargeItemInfoList.Add(info);
        }
    }

    public List<Recharge_Item_Info> GetRechargeItemInfoList()
    {
        LoadResolveConfigFileByName("paybaseinfo.dat");
        return m_rechargeItemInfoList;
    }

    #endregion

    #region 装备套装表 add by 20170210

    public void LoadEquipSuitInfo()
    {
        // Each suit record is 516 bytes: a 4-byte id, a 64-byte name, three 64-byte '|' lists, and
        // a 256-byte description.
        m_equipsuitinfolist = new List<Equip_Suit_Info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/equipsuitinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            Equip_Suit_Info info = new Equip_Suit_Info();
            info.suit_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.suit_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            string str2 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            // String.Split on an empty field returns one empty element, not an empty array, so
            // callers see a length of 1 for an empty list.
            info.need_equip_id = str2.Split(new char[] { '|' });
            string str3 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.activate_attribute = str3.Split(new char[] { '|' });
            string str5 = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.suit_strength = str5.Split(new char[] { '|' });
            info.suit_describe = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(256)));

            m_equipsuitinfolist.Add(info);
        }
    }
    public List<Equip_Suit_Info> GetEquipSuitInfo()
    {
        LoadResolveConfigFileByName("equipsuitinfo.dat");
        return m_equipsuitinfolist;
    }

    public Equip_Suit_Info GetEquipSuitInfoById(uint uintId)
    {
        LoadResolveConfigFileByName("equipsuitinfo.dat");
        foreach (Equip_Suit_Info info in m_equipsuitinfolist)
        {
            if (info.suit_id == uintId)
            {
                return info;
            }
        }

        // A miss returns suit_id 0.
        return new Equip_Suit_Info()
        {
            suit_id = 0,
        };
    }

    #endregion

    #region 装备合成表 add by 20170210

    public void LoadEquipCompoundInfo()
    {
        // Each compound record is 144 bytes: four 4-byte ids and costs and a 128-byte consumed
        // item text.
        m_equipCompoundinfolist = new List<Equip_compound_Info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/equipcompoundinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            Equip_compound_Info info = new Equip_compound_Info();
            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.need_epuip_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.compound_target = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.consume_gold = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.consume_item = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(128)));

            m_equipCompoundinfolist.Add(info);
        }
    }

	/// <summary>
	/// Filters on compound_target rather than on the row index, returning every recipe that
	/// produces the given equipment.
	/// </summary>
	public List<Equip_compound_Info> GetEquipCompoundInfoById(uint id)
	{
        LoadResolveConfigFileByName("equipcompoundinfo.dat");
		List<Equip_compound_Info> tmpList = new List<Equip_compound_Info>();

		for (int i = 0; i < m_equipCompoundinfolist.Count; i++)
		{
			if (m_equipCompoundinfolist[i].compound_target == id)
			{
				tmpList.Add(m_equipCompoundinfolist[i]);
			}
		}

		return tmpList;
	}

    #endregion

    #region 球员遴选信息表 add by 20170214

    public void LoadSelectRankInfo()
    {
        // Each rank record is 44 bytes: three 4-byte fields, a 20-byte detail text, and three
        // 4-byte rank and gift fields.
        m_selectRankInfoList = new List<Select_Rank_Info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/selectrankinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            Select_Rank_Info info = new Select_Rank_Info();
            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.select_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.is_last_rank = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.rank_details = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(20)));
            info.top_rank = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.bottom_rank = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.reward_gift_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_selectRankInfoList.Add(info);
        }
    }

    /// <summary>
    /// Returns only the first rank row of the draft. A miss returns index 0.
    /// </summary>
    public Select_Rank_Info GetSelectRankInfoBySelectId(uint selectId)
    {
        LoadResolveConfigFileByName("selectrankinfo.dat");
        foreach (Select_Rank_Info info in m_selectRankInfoList)
        {
            if (info.select_id == selectId)
            {
                return info;
            }
        }
        return new Select_Rank_Info() { index = 0 };
    }

    public List<Select_Rank_Info> GetSelectRankInfoList()
    {
        LoadResolveConfigFileByName("selectrankinfo.dat");
        return m_selectRankInfoList;
    }
    #endregion

    #region 高级商店信息表 add by 20170214

    public void LoadAdvancedShopInfo()
    {
        // Each shop record is 92 bytes: a 4-byte id, a 64-byte name, and six 4-byte fields.
        m_advancedShopInfoList = new List<AdvancedShopInfo>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/advancedshopinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            AdvancedShopInfo info = new AdvancedShopInfo();
            info.shop_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.shop_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.random_open_probability = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.duration_time = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.forever_open_requirement = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.requirement_value = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.diamond_cost = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.refresh_multiple = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_advancedShopInfoList.Add(info);
        }
    }

    public AdvancedShopInfo GetAdvancedShopInfoByShopId(uint shopId)
    {
        LoadResolveConfigFileByName("advancedshopinfo.dat");
        foreach (AdvancedShopInfo info in m_advancedShopInfoList)
        {
            if (info.shop_id == shopId)
            {
                return info;
            }
        }

        // A miss returns shop_id 0.
        return new AdvancedShopInfo()
        {
            shop_id = 0
        };
    }

    #endregion

    #region 更新地址表 add by 20170221

    public void LoadUpdateURLInfo()
    {
        // Each URL record is 648 bytes: two 4-byte ids, a 128-byte channel tag, and a 512-byte
        // URL.
        m_updateUrlInfoList = new List<UpdateURLInfo>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/updateurl.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            UpdateURLInfo info = new UpdateURLInfo();
            info.url_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.device_plamform = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.channel_tag = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(128)));
            info.update_url = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(512)));

            m_updateUrlInfoList.Add(info);
        }
    }

    public string GetUpdateURLInfoByPlamformAndChannel(define.DevicePlamform plamform, string channelTag)
    {
        LoadResolveConfigFileByName("updateurl.dat");
        foreach (UpdateURLInfo info in m_updateUrlInfoList)
        {
            // Needs the platform number to equal the enum value and the channel tag to match
            // exactly, including case. Otherwise an empty string is returned.
            if (info.device_plamform == (uint)plamform && info.channel_tag == channelTag)
            {
                return info.update_url;
            }
        }

        return string.Empty;
    }

    #endregion

    #region 敏感词信息表 add by 20170317

    private void LoadSensitiveWordInfo()
    {
        // Each word record is 520 bytes: a 4-byte index, a 512-byte word text, and a 4-byte use
        // type.
        m_sensitiveWordList = new List<Sensitive_Word_Struct>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/sensitivewordsinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            Sensitive_Word_Struct info = new Sensitive_Word_Struct();
            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.sensitive_word = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(512)));
            info.use_place_type = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_sensitiveWordList.Add(info);
        }
    }

    public List<Sensitive_Word_Struct> GetSensitiveWordListByUseType(uint useType)
    {
        LoadResolveConfigFileByName("sensitivewordsinfo.dat");
        List<Sensitive_Word_Struct> retList = new List<Sensitive_Word_Struct>();
        foreach (Sensitive_Word_Struct info in m_sensitiveWordList)
        {
            // Rows with use type 3 are returned for every requested type, in addition to rows that
            // match useType exactly.
            if (info.use_place_type == useType || info.use_place_type == 3)
            {
                retList.Add(info);
            }
        }

        return retList;
    }
    #endregion

    #region 球星基础信息表 add by 20170331

    private void LoadStarPlayersInfo()
    {
        // Each star record is 48 bytes: a 4-byte unique id, a 30-byte name, three 4-byte fields,
        // and a 2-byte position.
        m_starPlayersInfoList = new List<star_players_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/starplayersinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            star_players_info info = new star_players_info();
            info.star_player_unique_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.star_player_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(30)));
            info.max_quality = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.img_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.head_image_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.position = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            m_starPlayersInfoList.Add(info);
        }
    }

    public star_players_info GetStarPlayerBaseInfoByUniqueId(uint unique_id)
    {
        LoadResolveConfigFileByName("starplayersinfo.dat");
        foreach (star_players_info info in m_starPlayersInfoList)
        {
            if (info.star_player_unique_id == unique_id)
            {
                return info;
            }
        }

        // A miss returns star_player_unique_id 0.
        return new star_players_info() { star_player_unique_id = 0 };
    }
    #endregion

    #region 球星默契等级信息表 add by 20170331

    private void LoadStarIntimacyInfo()
    {
        // Each intimacy record is eight 4-byte unsigned values, 32 bytes in all.
        m_starIntiamcyInfoList = new List<star_intimacy_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/starintimacyinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            star_intimacy_info info = new star_intimacy_info();
            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.intimacy_lv = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.position = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.requeired_intimacy = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.odds_crit = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.attribute_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.attribute_value = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.add_strength = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_starIntiamcyInfoList.Add(info);
        }
    }

    public star_intimacy_info GetStarIntimacyInfoByIntimacyLvAndPos(uint lv, uint position)
    {
        LoadResolveConfigFileByName("starintimacyinfo.dat");
        foreach (star_intimacy_info info in m_starIntiamcyInfoList)
        {
            // Needs both the intimacy level and the position to match. A miss returns a new
            // star_intimacy_info.
            if (info.intimacy_lv == lv && info.position == position)
            {
                return info;
            }
        }

        return new star_intimacy_info();
    }

    public List<star_intimacy_info> GetStarIntimacyInfoList()
    {
        LoadResolveConfigFileByName("starintimacyinfo.dat");
        return m_starIntiamcyInfoList;
    }
    #endregion

    #region BINGO系统 add by 20170404

    private void LoadBingoImgQueueInfo()
    {
        // Each queue record is a 4-byte index and a 1024-byte image queue text. Init is called on
        // each new record before its fields are set.
        m_bingoQueueList = new List<bingo_img_queue>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/bingoimgqueue.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            bingo_img_queue info = new bingo_img_queue();
            info.Init();
            info.index = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.img_queue = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(1024)));

            m_bingoQueueList.Add(info);
        }
    }

    public bingo_img_queue GetBingoImgQueueInfoByIndex(uint index)
    {
        LoadResolveConfigFileByName("bingoimgqueue.dat");
        foreach (bingo_img_queue info in m_bingoQueueList)
        {
            if (info.index == index)
            {
                return info;
            }
        }

        return new bingo_img_queue();
    }

    public List<bingo_img_queue> GetBingoImgQueueList()
    {
        LoadResolveConfigFileByName("bingoimgqueue.dat");
        return m_bingoQueueList;
    }
    #endregion

    #region  BINGO 奖励表 add by 20170407

    public List<bingo_reward_info> GetBingoRewardList()
    {
        // Returns the shared reward list after loading it, so changes a caller makes are kept in
        // the cache.
        LoadResolveConfigFileByName("bingorewardinfo.dat");
        return m_bingoReward;
    }

    public bingo_reward_info GetBingoRewardKey(UInt16 key)
    {
        // Matches bingo_num, the count of completed lines, against the key. A miss returns a new
        // bingo_reward_info.
        LoadResolveConfigFileByName("bingorewardinfo.dat");
        foreach (bingo_reward_info bonus in m_bingoReward)
        {
            if (bonus.bingo_num == key)
            {
                return bonus;
            }
        }
        return new bingo_reward_info();
    }

    public void LoadBingoReward()
    {
        // Each reward record takes six bytes: a 2-byte bingo count followed by the gift id field.
        m_bingoReward = new List<bingo_reward_info>();


        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/bingorewardinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);
        int reward_num = System.BitConverter.ToInt32(br.ReadBytes(4), 0);
        for (int i = 0; i < reward_num; i++)
        {
            bingo_reward_info info = new bingo_reward_info();
            info.bingo_num = System.BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.gift_id = System.BitConverter.ToUInt16(br.ReadBytes(4), 0);
            m_bingoReward.Add(info);
        }
    }

    #endregion

    #region 货币系统 add by 20170406

    public void LoadPaySymbolInfoInfo()
    {
        // Each symbol record is 12 bytes: a 2-byte money type and a 10-byte symbol text.
        m_paySymbolList = new List<pay_symbol_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/paysymbolinfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        pay_symbol_info info = new pay_symbol_info();
        for (int i = 0; i < infoNum; i++)
        {
            info.MoneyType = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.MoneySymbol = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(10)));
            m_paySymbolList.Add(info);
        }
    }

    public pay_symbol_info GetPaySymbolInfoByIndex(UInt16 index)
    {
        LoadResolveConfigFileByName("paysymbolinfo.dat");
        foreach (pay_symbol_info info in m_paySymbolList)
        {
            // Returns the first row whose MoneyType equals the index. A miss returns a new
            // pay_symbol_info.
            if (info.MoneyType == index)
            {
                return info;
            }
        }

        return new pay_symbol_info();
    }
    #endregion

    #region 物品选择包信息表 add by 20170420

    public void LoadItemChooseInfo()
    {
        // Each choose record is 326 bytes: a 4-byte id, a 2-byte choose count, a 256-byte item
        // list, and a 64-byte name.
        m_chooseItemList = new List<item_select_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/itemchooseinfo.dat";

        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            item_select_info info = new item_select_info();
            info.choose_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.choose_num = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.choose_item = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(256)));
            info.choose_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            m_chooseItemList.Add(info);
        }
    }

    public item_select_info GetItemChooseInfoByIndex(UInt16 index)
    {
        LoadResolveConfigFileByName("itemchooseinfo.dat");
        foreach (item_select_info info in m_chooseItemList)
        {
            // The UInt16 argument is compared with the 4-byte choose_id, so ids above 65535 cannot
            // be requested.
            if (info.choose_id == index)
            {
                return info;
            }
        }

        return new item_select_info();
    }
    #endregion

    #region 俱乐部升级信息表 add by 20170717

    /// <summary>
    /// 加载俱乐部升级消耗信息表
    /// </summary>
    public void LoadClubLvUpInfo()
    {
        // Each club level record is 275 bytes: five 4-byte fields and a 255-byte sold item text.
        m_clubLvUpInfoList = new List<club_lvup_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/guildlvupinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            club_lvup_info info = new club_lvup_info();
            info.guild_lv = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.construction_required = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.members_toplimit = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.donate_limit_daily = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.is_shop_unlocked = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.sold_item = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));

            m_clubLvUpInfoList.Add(info);
        }
    }

    public club_lvup_info GetClubLvUpInfoByLv(uint lv)
    {
        LoadResolveConfigFileByName("guildlvupinfo.dat");
        foreach (club_lvup_info info in m_clubLvUpInfoList)
        {
            if (info.guild_lv == lv)
            {
                return info;
            }
        }

        // A miss returns guild_lv 0.
        return new club_lvup_info() { guild_lv = 0 };
    }

    public List<club_lvup_info> GetClubLvUpInfoList()
    {
        LoadResolveConfigFileByName("guildlvupinfo.dat");
        return m_clubLvUpInfoList;
    }

    #endregion

    #region 俱乐部捐献信息表 add by 20170717

    public void LoadClubDonateInfo()
    {
        // Each donate record is 84 bytes: a 4-byte id, a 60-byte name, and five 4-byte cost,
        // supply and limit fields.
        m_clubDonateCostInfoList = new List<club_donate_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/guiddonateinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            club_donate_info info = new club_donate_info();
            info.donate_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.donate_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));
            info.diamond_cost = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.gold_cost = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.supplied_construction = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.supplied_contribution = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.daily_limit = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_clubDonateCostInfoList.Add(info);
        }
    }

    public club_donate_info GetClubDonateInfoByDonateId(uint dotate_id)
    {
        LoadResolveConfigFileByName("guiddonateinfo.dat");
        foreach (club_donate_info info in m_clubDonateCostInfoList)
        {
            if (info.donate_id == dotate_id)
            {
                return info;
            }
        }

        // A miss returns donate_id 0.
        return new club_donate_info() { donate_id = 0 };
    }

    public List<club_donate_info> GetClubDonateInfoList()
    {
        LoadResolveConfigFileByName("guiddonateinfo.dat");
        return m_clubDonateCostInfoList;
    }

    #endregion

    #region 总体参数信息表 add by 20170810

    public void LoadOverallParameterInfo()
    {
        // Each parameter record is 10 bytes: a 4-byte id, a 2-byte type, and a 4-byte value.
        m_overallParameterInfoList = new List<overall_parameter_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/overallparameterinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            overall_parameter_info info = new overall_parameter_info();
            info.parameter_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.parameter_type = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.parameter_value = BitConverter.ToUInt32(br.ReadBytes(4), 0);

            m_overallParameterInfoList.Add(info);
        }
    }

    public overall_parameter_info GetOverallParameterInfoByParameterId(uint parameterId)
    {
        LoadResolveConfigFileByName("overallparameterinfo.dat");
        // Returns the first row with that parameter id. A miss returns a new
        // overall_parameter_info whose value is that type's default.
        foreach (overall_parameter_info info in m_overallParameterInfoList)
        {
            if (info.parameter_id == parameterId)
            {
                return info;
            }
        }
        return new overall_parameter_info();
    }
    #endregion

    #region cup second week reward rank data info add by 20171020

    /// <summary>
    /// 加载墨西哥世界杯排行信息
    /// </summary>
    public void LoadWGCRankRewardDataInfo()
    {
        // Each rank reward record is 68 bytes: a 2-byte rank, a 60-byte detail text, and 2-byte
        // top, bottom and gift id fields.
        m_wgcRankRewardDataLs = new List<wgc_rank_reward_data_Info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/cuprankrewardinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            wgc_rank_reward_data_Info info = new wgc_rank_reward_data_Info();

            info.rank = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.rank_details = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));
            info.top = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.button = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.gift_id = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            m_wgcRankRewardDataLs.Add(info);
        }

    }

    public List<wgc_rank_reward_data_Info> GetWGCRankRewardDataInfo()
    {
        LoadResolveConfigFileByName("cuprankrewardinfo.dat");
        return m_wgcRankRewardDataLs;
    }

    #endregion

    #region add by 20171024

    /// <summary>
    /// 月翻牌活动信息表
    /// </summary>
    public void LoadMonthlySignInInfo()
    {
        // Each sign-in record is 724 bytes: two 2-byte fields and twelve 60-byte reward texts. The
        // reward array is created here with the same twelve slots.
        m_monthlySignInInfoList = new List<monthly_sign_in_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/monthlysignininfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            monthly_sign_in_info info = new monthly_sign_in_info();
            info.reward = new string[12];
            info.total_sign_in = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.double_vip_lv = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            for (int j = 0; j < 12; j++)
            {
                info.reward[j] = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(60)));
            }
            m_monthlySignInInfoList.Add(info);
        }
    }

    /// <summary>
    /// 获取月翻牌活动表信息
    /// </summary>
    public List<monthly_sign_in_info> GetMonthlySignInInfo()
    {
        LoadResolveConfigFileByName("monthlysignininfo.dat");
        return m_monthlySignInInfoList;
    }
    #endregion

    #region 俱乐部的传说模式 by 20170904

    /// <summary>
    ///  加载俱乐部传说模式信息表
    /// </summary>
    public void LoadClubLegendInfo()
    {
        // Each stage record is 855 bytes: a 2-byte id, a 64-byte name, team and head ids, 2-byte
        // times, a pass value, an extra grade with a 255-byte value text, grade and gift ids, and
        // two 255-byte reward texts.
        m_guildLegendInfoList = new List<guild_legend_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/guildlegendinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            guild_legend_info info = new guild_legend_info();
            info.challenge_game_id = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.challenge_game_name = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.npc_team_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.head_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.challenge_times = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.pass_value = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.extra_grade_type = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.extra_grade_value = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.extra_grade = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.pass_gift_id = BitConverter.ToUInt32(br.ReadBytes(4), 0);
            info.challenge_game_reward = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));
            info.extra_game_reward = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(255)));

            m_guildLegendInfoList.Add(info);
        }
    }

    /// <summary>
    /// 获取球会传说模式信息表
    /// </summary>
    public List<guild_legend_info> GetClubLegendInfoList()
    {
        LoadResolveConfigFileByName("guildlegendinfo.dat");
        return m_guildLegendInfoList;
    }

    /// <summary>
    /// 根据ID获取关卡信息
    /// </summary>
    public guild_legend_info GetClubLegendInfoByMissionId(uint missionId)
    {
        LoadResolveConfigFileByName("guildlegendinfo.dat");
        foreach (guild_legend_info legend in m_guildLegendInfoList)
        {
            // The uint argument is compared with the 2-byte challenge_game_id, so only ids up to
            // 65535 can match. A miss returns a new guild_legend_info.
            if (legend.challenge_game_id == missionId)
            {
                return legend;
            }
        }
        return new guild_legend_info();
    }

    #endregion

    #region 俱乐部传说模式排名奖励表关卡

    /// <summary>
    /// 加载俱乐部传说模式排名奖励表
    /// </summary>
    private void LoadClubLegendRankRewardInfo()
    {
        // Each rank reward record is 76 bytes: six 2-byte fields around a 64-byte detail text.
        m_guildLegendRankRewardList = new List<guild_rank_info>();
        string streamingAssetsPath = define.GetLocalDocumentDirAssetsPath() + "file/guildrankinfo.dat";
        FileStream fs = new FileStream(streamingAssetsPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        int infoNum = BitConverter.ToInt32(br.ReadBytes(4), 0);

        for (int i = 0; i < infoNum; i++)
        {
            guild_rank_info info = new guild_rank_info();
            info.index = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.challenge_game_id = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.is_last_rank = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.rank_details = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(br.ReadBytes(64)));
            info.top_rank = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.bottom_rank = BitConverter.ToUInt16(br.ReadBytes(2), 0);
            info.reward_gift_id = BitConverter.ToUInt16(br.ReadBytes(2), 0);

            m_guildLegendRankRewardList.Add(info);
        }
    }

    /// <summary>
    /// 获取俱乐部传说模式排名奖励表
    /// </summary>
    public List<guild_rank_info> GetClubLegendRankRewardInfoList(UInt16 game_id)
    {
        LoadResolveConfigFileByName("guildrankinfo.dat");
        List<guild_rank_info> list = new List<guild_rank_info>();
        // Returns every rank band of one challenge stage in file order as a new list.
        foreach (guild_rank_info info in m_guildLegendRankRewardList)
        {
            if (info.challenge_game_id == game_id)
            {
                list.Add(info);
            }
        }
        return list;
    }
    #endregion
}
