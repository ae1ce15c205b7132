using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Per-match result shown on the result screen; each isShow flag gates one section of that screen.
/// </summary>
public struct MatchResult
{
	public bool isWinMatch;	//是否胜利//		
	public bool isShowLevel;//剩余耐力值	
    public bool isShowScore;//比分
	public bool isShowStarRate;//五角星评级
	public bool isShowLevel_Exp_Money;//等级，经验值，游戏币
	public bool isShowRewardList;//获得的道具
	public bool isCanExtractCard; //是否能够抽卡
	public bool isShowLevelUpUI; //是否显示升级界面
	
	/// <summary>
	/// offence/defence pairs describe the two teams of the match and are read together by side.
	/// </summary>
	public string offenceName;//球队AABB
	public string defenceName;//球队AABB
	public int offenceLevel;//球队AABB的球队等级
	public int defenceLevel;//球队AABB的球队等级
	public int offenceScore;//球队AABB的球队得分
	public int defenceScore;//球队AABB的球队得分
	public int StarRate;//评级
    public int resultLevel; //球员等级
    /// <summary>
    /// A whole-number percent of maxExp, so with resultExp 30 and maxExp 120 it would read 25.
    /// </summary>
    public int percentExp;//经验百分比
    public int maxExp;//最大经验
	public int resultExp;//经验值
	public int resultMoney;//游戏币
	public int resultHonor;//荣誉
    public int resultUIFlag; //是否显示升级UI;
    public List<RewardItem> rewardItemList; //道具列表
    /// <summary>
    /// One entry per return button on the result screen; the index is the button position.
    /// </summary>
    public List<bool> buttonsVisiable;//返回UI按钮 
}

/// <summary>
/// Values start at NULL = 0, so a default-initialised Recharge_Item_Info has no currency.
/// </summary>
public enum MoneyType : int
{
    NULL = 0,
    USD,
    RMB,
    VND,
    THB
}

public struct MonthCardData
{
    /// <summary>
    /// The packet command number is carried in the struct itself, not only in a header.
    /// </summary>
    public ushort commond;  //封包命令号0x761
    public UInt64 team_guid;   //玩家guid
    /// <summary>
    /// A timestamp of the last purchase; day_reward applies from that purchase onward.
    /// </summary>
    public UInt64 last_buy_time;//上次购买时间戳
    public uint day_reward; //每日奖励
    public uint purchase_frequency; //购买次数

}

public struct MysteriousGoodsServerInfo
{
    /// <summary>
    /// Zero-based slot in the mysterious shop list, so the first item shown is position 0.
    /// </summary>
    public byte position; //神秘商店商品列表位置，从0开始
    public uint goods_id; //神秘商店商品ID
    /// <summary>
    /// 1 means already exchanged and 0 means not; any other value is outside that rule.
    /// </summary>
    public byte exchange; //该物品是否已经兑换 1：是 0：否
   
}
public struct MysteriousShopInfo
{
    public uint goods_id;   //神秘商店唯一ID
    public uint shop_type;        //神秘商店关键字
    public byte goods_rarity;       //道具品质
    public uint item_id;   //物品ID
    public uint item_num;  //物品数量
    public short soul_cost; //灵魂石兑换价格
    public short diamond_cost;//钻石兑换价格
}
public struct MysteriousShopServerInfo
{
    public uint refresh_limit; //免费刷新次数
    public uint refresh_times; //免费刷新次数
    /// <summary>
    /// Milliseconds, unlike the second-based times used elsewhere in these tables.
    /// </summary>
    public UInt64 last_refresh_time; //上次刷新时间戳，单位：毫秒
    /// <summary>
    /// Count of valid entries in goodsList; the array may hold more slots than this.
    /// </summary>
    public uint num;             //服务器发回来的显示商品个数
	public MysteriousGoodsServerInfo[] goodsList; //商品信息
    /// <summary>
    /// When true the shop stays open and close_time does not apply.
    /// </summary>
    public bool is_forever; //是否永久显示
    public UInt64 close_time; //商店关闭时间
}
/******************************NpcPlayerInfo表******************************/
public struct NPCPlayerInfo
{
	public short npc_player_id; //ID
	public string player_name; //姓名
	public short position; //位置类型
	public short quality;//球员品质	
    public short grade;//球员评分	
    public int strength; //球员实力值
    public short npc_player_lv; //球员星级	
    public short evolve_lv; //球员星级	
    public string genius_id;//特征ID列表	
    public float dunk;//球员扣篮	
    public float shot;//球员投篮	
    public float tpshot;//球员三分	
    public float disturb;//球员干扰	
    public float steal;// 球员抢断	
    public float block;//球员盖帽	
    public float control;//球员控球	
    public float rebound;//球员篮板	
    public float speed; //球员移速	
    public uint model_id; //模型ID
    public uint card_img_id;//球员卡片图
    public uint head_img_id;//球员头像
    public uint hair_max_id;//最大发型ID
};//NPC球员info	

/**************************************NPC队伍**********************************/
public struct NPCTeamInformation
{	
	public int teamid;//球队ID	
	public string teamname;//球队名称	
	public int lv;//球队等级	
	public int pg_id;//PG控卫ID	
	public string pg_relation_id;//控卫关系ID	
	public int sg_id;//SG分卫ID	
	public string sg_relation_id;//分卫关系ID	
	public int sf_id;//SF小前锋ID	
	public string sf_relation_id;//小前锋关系ID	
	public int pf_id;//PF大前锋ID	
	public string pf_relation_id;//大前锋关系ID	
	public int c_id;//C中锋ID	
	public string c_relation_id;//中锋关系ID
};
public struct NetPacketHeader
{
    /// <summary>
    /// The size counts this header as well as the body, so the body length is size minus the header
    /// length.
    /// </summary>
    public short size;       // 包大小 ,包括网络封包头,小于等于NETWOERK_MAX_PACKET
    public short cmd;        // 命令ID
};
/***************************** 新手指引表 ***********************************/
public struct Newbee_Guide_Info
{
    public uint index;     //序列号 行索引
    public uint step_id;       //步骤( id )	，新手指引系统表格
    public uint guide_id;      //【新手指引表】键值索引    
    /// <summary>
    /// 1 marks a key step that cannot be skipped; 0 marks a step that can.
    /// </summary>
    public byte is_key_step;      //【填1】 表示关键步骤，不允许跳过  【填0】表示非关键步骤，允许跳过
    public byte trigger_type;      //指引触发条件 1、战斗结束 2、完成任务 3、UI开启  4 、点击按钮 5、特殊条件 7、间隔自动触发 8、触发事件 9、剧情对话 10、BOSS战完成一回合
    public uint trigger_value;   //任务表ID，引导ID/按钮ID/点击ID domain_info表ID 间隔自动引导时间
    public uint trigger_delay;       //延迟引导时间
    public byte complete_type;      //完成类型 1、步骤结束自动执行 2、条件达成自动执行 3、触发对话自动执行  4、点击自动执行
    public uint complete_value;  //完成类型对应的值 出征次数N，item_info物品ID，Guid_info ID；up_dialog_flag（第一行对话）down_dialog_flag（第二行对话）；达成引导对应的guid
    public string show_type;    //显示类型： 文字：1	框：2	箭头：3 组合uiframe名();}头像：4
    public string center_text;    //内容
    public string guider_text;     //内容
    public string click_zone_position;   //点击区域坐标  
    public string click_zone_size;  //点击区域尺寸
    /// <summary>
    /// 1 and 2 point along the x axis as (-1,0) and (1,0); 3 to 6 use the half and quarter offsets
    /// listed.
    /// </summary>
    public uint arrow_direction;  //箭头方向指向 1-2方向： （-1,0）（1,0）3-6方向：（-0.5,0）（-0.25,0）（0.5,0）（0.25,0）
    public string click_desc;   //点击指导
    public string offset_pad;      //pad偏移量
    public string offset_iphone4;   //iphone4偏移量
    public string offset_android_big;     //android大分辨率下偏移量
    public string offset_android_small;    //android小分辨率下偏移量
};
/***************************** 特别UI枚举 ***********************************/
public enum OPEN_PAGE : int
{
    /// <summary>
    /// Starts at 1, so a zero value matches no page, not even noPage.
    /// </summary>
    noPage = 1,
    AssociationPage, //【公会UI】
    BusinessPage, //【商城UI】
    TeamInfoPage, //【球队UI】
    PlayerUpPage, //【升级UI】
    CardSelectionPage, //【卡片选择界面UI】
    BlackMarketPage,   //神秘商店
    ChapterPanelPage, //【剧情界面UI】
    CompetitionPage,  //【比赛选择界面UI】
    LevelGiftPage,    //【etc】
    TopeakPage,  //【巅峰之路UI】
}

/******************************消耗钻石统一表table_overall_time******************************/
public struct  Overall_time_info
{
    /// <summary>
    /// Zero-based sequence that must follow the table index order exactly, because rows are matched
    /// by position.
    /// </summary>
    public uint m_time;		//系统统一配置表table_overall_time从0开始计数的一个序列号，填表时候严格按照配置表表格index顺序填写。
    public uint cost_diamond_stamina;	//购买体力消耗钻石		小于等于vip等级对应的耐力/活力购买次数，活力总和扣除购买的耐力/活力次数，得到剩余可购买的次数，横向循环到vip等级封顶。
    public uint cost_diamond_energy;	//购买精力消耗钻石		
    public uint cost_diamond_gold;	//购买游戏币消耗钻石		
    public uint cost_diamond_reset;	//重置消耗钻石	秘密商店、训练比赛、藏宝图		 
    public uint cost_diamond_refresh;	//刷新消耗钻石	秘密商店、训练比赛、藏宝图
    public uint cost_diamond_clear_cd;	//消除技能CD消耗钻石		
    public uint cost_bingo_reset;	//每日使命重置钻石消耗		
    public uint cost_bingo_refresh;	//每日使命刷新钻石消耗		
    public uint cost_bingo_mark;	//每日使命标记钻石消耗		
    public uint cost_dimond_activity;	//每日活跃钻石消耗		
    public uint cost_challenge_times; //购买挑战次数等（公会传说）
    public uint cost_inspire_times; //公会限时传说 - 鼓舞费用 钻石数
};			//消耗钻石
/**************************训练比赛属性等级配置************************/
public enum PLAYERQUALITYCOLOR:int
{
	/// <summary>
	/// Starts at 1, so 0 is not a valid quality colour.
	/// </summary>
	card_Grey = 1, 	// 灰色
	card_Green, 	// 绿色
	card_Blue, 		// 蓝色
	card_Purple, 	// 紫色
	card_Gold, 		// 金色
    card_Red,		// 红色 
	card_Polar,		// 极地色
} ;
/*球员名称／图标*/
public struct PLAYER_NAME_ICON
{
	public string playerName;
	public UIAtlas iconAtlas;
	public string iconName;		
};///球员名称或图标
/***************************** 具体比赛过程步骤 ***************************/

/* 篮板状态*/
public enum PLAY_ACTION_RESULT : int
{
	PLAY_RESULT_NULL = 0,		// 没有状态
	PLAY_RESULT_NOHIT,			// 投篮没有进
	PLAY_RESULT_TWOPOINT,		// 投篮两分进
	PLAY_RESULT_TREEPOINT,		// 投篮三分进
	PLAY_RESULT_CAPBALL,		// 盖帽成功
	PLAY_RESULT_MAX,
};
/* 比赛进攻状态*/
public enum PLAY_ACTION_STATUS : int
{
	PLAY_ACTION_NULL = 0,				// 没有状态
	PLAY_ACTION_SHOOTBASKET,			// 投篮
	PLAY_ACTION_CAP,					// 盖帽
	PLAY_ACTION_PASSING,				// 传球
	PLAY_ACTION_SERVE,					// 发球
	PLAY_ACTION_JUMPBALL,				// 跳球
	PLAY_ACTION_DUNK,					// 扣篮
	PLAY_ACTION_CATCH,					// 接球
	PLAY_ACTION_BREAK,					// 爆破
    PLAY_ACTION_REBOUND,				// 篮板他人
	PLAY_ACTION_REBOUND_MYSELF,			// 篮板自己
	PLAY_ACTION_JUMP_DISTURB,			// 跳投干扰
	PLAY_ACTION_MAX,
};
/* 抢断状态*/
public enum PLAY_HOLDING_STATUS : int
{
	PLAY_HOLDING_NULL = 0,		// 没有状态
	PLAY_HOLDING,				// 成功抢断&插球
	PLAY_HOLDING_NO,			// 没有抢断
	PLAY_HOLDING_DEFEND,		// 防守成功
	PLAY_HOLDING_STOP,			// 破坏
	PLAY_HOLDING_MAX,
};
/* 投篮动作*/
public enum PLAY_SHOOT_ACTION : int
{
	PLAY_RESULT_NULL = 0,				// 没有状态
	PLAY_SHOOT_TWOPOINT,				// 两分球
	PLAY_SHOOT_THREEPOINT,				// 三分球
	PLAY_SHOOT_DUNK,					// 扣篮
	PLAY_RESULT_MAX,
};
/* 技能状态*/
public enum PLAY_SKILL_STATUS : int
{
	PLAY_SKILL_NULL = 0,		// 没有技能
	PLAY_SKILL_BREAK,			// 爆破技能
	PLAY_SKILL_GIDDY,			// 眩晕技能
};
/*提示复选框*/

public enum PROMPTBOXTAG : int
{
    /// <summary>
    /// Tag of the button pressed; MIDDLE only exists in the three-button box types below.
    /// </summary>
    CLOSE = 1, DETERMINE = 2, CANCLE = 3, MIDDLE = 4,
}
/*提示框按钮组合类型*/
public enum PROMPTBOXTYPE : int
{
    /// <summary>
    /// Each value names the buttons shown; only type 5 omits the close button.
    /// </summary>
    ONLY_CLOSE = 1, ONLY_DETERMINE = 2, DETERMINE_AND_CANCLE = 3,
    DETERMINE_AND_CANCLE_AND_MIDDLE = 4, DETERMINE_AND_CANCLE_WITHOUT_CLOSE = 5,
}
public enum PVEROLESTATE : int
{
	epverolestate_stand = 0,
	epverolestate_run,
	epverolestate_shot,
	epverolestate_shotfake,
	epverolestate_jump,    
	epverolestate_steal,
	epverolestate_break,
	epverolestate_deffence,
	epverolestate_qte,
	epverolestate_max,
};//人物状态枚举 

enum ParserToken {
	/// <summary>
	/// Starts one past System.Char.MaxValue (65535 + 1 = 65536), so every token here is greater
	/// than any char value and both can share one int-valued space without clashing.
	/// </summary>
	None = System.Char.MaxValue + 1,
	Number,
	True,
	False, 
	Null,
	CharSeq,
	Char,
	Text,
	Object,
	ObjectPrime,
	Pair,
	PairRest,
	Array,
	ArrayPrime, 
	Value,
	ValueRest, 
	String,
	End,
	Epsilon
};



public struct Peak_Road_Level_Info
{
	public uint levelID;			//表示节点ID唯一	
	public uint coin;			//达到该节点的奖励金钱	
	public string gadget; //达到该节点的道具
	public string prerequisite; //达到前置条件
	/// <summary>
	/// Each node costs one more day than the node before it.
	/// </summary>
	public uint consume_time; 			//消耗时间 = 上一节点 + 1天	
};				//巅峰之路等级表


/*【战术布阵】*/
public struct PlanInfo
{
    public uint plan_id;   //布阵方案唯一ID
    public uint plan_cost;     //方案花费
    public ushort vip_level;  //激活达阵方案所需VIP条件
    /// <summary>
    /// Expected to hold five entries, one per offensive position.
    /// </summary>
    public ushort[] levelArray;   //position_lv_array[5];进攻布阵各位置等级Array
    /// <summary>
    /// Five diamond costs that line up index by index with levelArray.
    /// </summary>
    public uint[] diamondArray;   //position_cost_array[5]; 各位置花费钻石Array
};

public struct PlayReward
{
    public int iAddMoney; //增加的金钱数量
    public int iAddExp; //增加的经验值
    public byte bStar; //星级
    public ushort uiTeamLv; //球队等级
    public int iAddHonor; //增加的荣耀值数量
    public int iIntergral; //增加的积分
    public List<RewardItem> ItemList; //额外道具掉落的List

}
public struct PlayerAnimation
{
	public EnumSprotManSex Sex;								//球员的性别
	public EnumSprotManAction EnumAction;				//动画ID 
	public AnimationClip AnimClip;						//动画片段
};
/*【球员】*/
public struct PlayerData
{
	public int playerID;
	public short playerLevel; //NPC球员评级
	public byte playerStar; //球员星级
	public EPlayPosition ePostion;//球员的位置
}
/*球员属性*/
public struct PlayerInfo
{
	public UInt64 PlayerID;			// 球员GUID
	public uint PlayerModelID; 		// 球员信息表中的球员ID	
	public byte PlayerLv;			// 经验等级
	public float PlayerDunk;			// 球员扣篮
	public float PlayerTwoPoint;		// 球员投篮
	public float PlayerThreePoint;	// 球员三分
	public float PlayerControlBall;	// 球员控球能力
	public float PlayerSteal;			// 球员抢断
	public float PlayerRebound;		// 球员篮板
	public float PlayerBlock;			// 球员盖帽
	public float PlayerInterference;	// 球员干扰
	public float PlayerSpeed;			// 球员移速	
	public UInt16 PlayerValue;		// 球员评分
	public byte PlayerStar;			// 球员星级
	public byte PlayerLockState;		// 是否锁定
}
/* 【球员关系】 */
public struct PlayerNexus
{
    public uint PlayerNexusID;      //球员关系ID
    public string NexusName;        //球员关系名
    /// <summary>
    /// Several player IDs joined by a colon, split on that character when read.
    /// </summary>
    public string PlayerID;         //球员ID,“：”进行分割
    public string Attribute;        //球员属性分类
    public string PlayerNexusText;  //球员关系描述
    public float RelationStrength;  //关系度
};
/***************************** 球员关系中符合球队条件的文本信息 *****************************/
public struct PlayerNexusTextInfo
{
	public string NexusName;					//球员关系名
	public string PlayerNameStr;				//球员ID
	public string Attribute;					//球员属性分类
	public bool bActiveFlag;					//是否符合获取球员关系文本条件 
	public string PlayerNexusText;				//球员关系文本
	public float RelationStrength;				//球员关系度
}
public enum PlayerPos : int
{
	/// <summary>
	/// Positions are numbered 1 to 5, so 0 is not a position.
	/// </summary>
	PG = 1,
	SG = 2,
	SF = 3,
	PF = 4,
	C = 5
}
public enum PlayerRankInfoType:int
{
    RANK_NULL = 0,
    RANK_LV = 1,			// 等级排行榜
    RANK_STRENGTH,	// 实力排行榜
    RANK_CAPTERGAME,	// 剧情排行榜
    RANK_PEAKROAD, // 巅峰之路排行版
    RANK_CHALLENGEGAME, // 比赛挑战排行榜
    RANK_MAX
}
public struct PlayerSelectInfo
{
	public UInt64 PlayerID;
	public uint PlayerModelID;
	public bool bCardFlag;
}
public struct PlayerTrainingInfo
{
	public byte pos;
	public byte PosStatus;
	public UInt64 TrainingPlayerID;
	public uint TrainingTime;		// 训练时间
	/// <summary>
	/// 1 means only a training time is set; 2 means training experience has been earned.
	/// </summary>
	public int TrainingStatus; 	// 1:只有训练时间 2: 有训练经验
}
/* 球员属性配置表 ( player_attribute_info )*/
public struct Player_attribute_info
{
	public uint attribute_id;	//属性ID
	public string attribute_keywords; //属性关键字
	public string attribute_name; //属性名
	public byte attribute_type; //属性类型
	public byte attribute_class; //属性类别
	public string attribute_describe; //属性描述
};		 //球员属性配置表
/* 球员升级配置表 ( player_lvup_info ) */
public struct Player_lvup_info
{
	public short index;			//序列号
	public byte player_quality;			//球员的品质
	public uint player_lv;		//当前球员的等级
	public uint required_time;		//升级所需时间		
	public uint required_gold;		//升级所需要的金钱		
	public uint reward_strength;		//升级奖励的实力值		
	public uint position_exp;		//升级后获得位置经验值		
	public uint exchange_return_time;			//兑换时间返还道具数量		
	public uint exchange_return_gold;		//兑换金币返还道具数量
};		//球员升级配置表
/* 位置属性配置 ( position_add_table )*/
public struct PosAttributeAddition
{
	public ushort positionIndex;	//位置唯一值
	public ushort attributeId;		//属性ID
	public ushort attributeValue;	//数值	
};	//位置属性附加数据
/************************ 位置辅助类 *************************/
public struct PosID
{
	public byte pos;			//位置
	public UInt64 id;			//唯一ID
};			/// 位置辅助类

public struct PosTrainGrowExpLevel
{
	public ushort growLevel;
	public uint growExp;
};	//位置培育等级与经验值关系

public struct PositionTrain_BaseInfo
{
	public byte postionID;//位置ID
	public ushort level;	//等级
	public uint remainExp;	//剩余经验
};
public struct PositionTrain_SelectCard
{
	public byte postionID;//位置ID
	public int num;
	public uint[] cardIDList;
};
/* 球员位置升级配置表 ( position_lvup_info )*/
public struct Position_lvup_info
{
	public uint index;		// 序列号	
	public byte position_id;		// 球员位置_ID	
	public string position_name;		// 球员位置_名称	
	public short position_lv;		//当前位置等级	
	public uint required_exp;		//所需要经验值	
	public uint required_gold_base;//升级需要金钱的一个基础	
	public uint attribute_1_id;		// 属性1_ID	
	public short attribute_1_value;	//属性1_数值	
	public uint attribute_2_id;		//属性2_ID	
	public short attribute_2_value;	//属性2_数值	
	public uint attribute_3_id;		//属性3_ID	
	public short attribute_3_value;	//属性3_数值	
	public uint attribute_4_id;		//属性4_ID		
	public short attribute_4_value;	//属性4_数值		
	public short add_strength;	//位置战力	
};

internal struct PropertyMetadata
{
	public System.Reflection.MemberInfo Info;
	public bool IsField;
	public Type Type;
}
public enum ROLESTATUS:int
{
	B_RUN_STATE = 0,
	B_STAND_STATE,			// 攻击方站立等待状态
	B_STAND_TURN_STATE,		// 攻击方侧身
	B_STAND_JUMPSHOT_FAKE,	// 攻击方急停假动作
	B_STAND_SHOT,			// 攻击方投篮
	B_STAND_DUNK,
	B_THROUGH_CROSSOVER, //运球突破
	B_PASS_BALL, //传球
	B_STAND_DRIBBLE,		// 攻击方运球状态
	B_STAND_PASS_SERVE,		// 攻击方发球
	N_STAND,				// 防守方站立状态
	N_RUN,					// 防守方跳动
	N_COLLISION_D_SLIP,		// 防守方侧滑状态
	N_CAP_RIGHT,			// 跳投干扰（跳动）
	N_BLOCK,				// 防守方盖帽
	N_STAND_DE,				// 防守方防守
	N_RUN_DE,				// 防守方移动
	N_STEAL,				// 防守方抢断状态
	N_BLOCK_BAN,			// 防守方封盖帽
	N_STAND_INTERCEPT_HIGH,	// 防守方拦截高球
	N_STAND_FASTPASS,		// 防守方快攻回防
	N_STAND_GET_BALL,		// 防守方快攻接抢断球
	B_LAYUP_DRIVEIN  //上篮
};
public enum ROLETYPE:int
{
	eroletype_player = 0,	// 球员类型
	emain = eroletype_player,	// 主角：玩家操控的球员（PlayerContorl）
	eroletype_npc,			// NPC类型
	eroletype_max
};

public struct RaceSumInfo
{
	public byte bPostion;//球员位置
	public byte bShot;//射门次数
	/// <summary>
	/// Counted in a byte, so any count above 255 does not fit.
	/// </summary>
	public byte bShotbegin;//成功进球次数
	public byte bTpshot;//三分次数
	public byte bTpshotbegin;//三分成功
	public byte bRebound;//篮板次数
	public byte bSteal;//抢断次数
	public byte bHelpnum;//助攻次数
	public byte bBlock;//盖帽次数
	/// <summary>
	/// ushort, so the score range here is 0 to 65535.
	/// </summary>
	public ushort bAddScore;//分数增加
	public ushort bPersonalScore;//总分数
}
/************************************************ 随机名称库 ********************************************/
public struct Random_Name_Text
{
	public string Name_Text;		//文字	
	public ushort Type;		//类型
}; //随机名称库
/*【道具购买充值】*/
public struct Recharge_Item_Info
{
    public uint index;   //序列号
    public string gameCurrencyName;     //游戏币免费，钻石免费，耐力免费，精力免费，挑战次数免费，卡片免费，材料免费
    public uint rechargeNum;    //充值数量
    public uint giveNum;       //增送数量
    public MoneyType moneyTye;    //游戏币类型
    public float price;      //价格
    public bool isRecommend;     //是否推荐
    public bool isFirseDouble;	//是否支持首冲双倍
    public bool isMonthCard;		//是否为月卡
};//充值信息

// 登录界面注册信息
public struct RegisterInfo
{
	public string username;	//用户名
	public string password;	//密码
}

//注册回应代理
public enum RegisterReturnCode : int
{
	Success = 0,	// 注册成功，可以进入下一级菜单
	SuccessWaitForServerList,	//	注册成功，等待回传服务器列表
	Account_Exit,	//	账户重复
	eAccValidErr_AccEmpty,	//	账户为空
	eAccValidErr_AccLenLess,	//	账户小于6位
	eAccValidErr_AccLenMore,	//	账户大于20位
	eAccValidErr_AccChar,	//	账户中包含非法字符
	eAccValidErr_PwdEmpty,	//	密码为空
	eAccValidErr_PwdLenLess,	//	密码小于6位
	eAccValidErr_PwdLenMore,	//	密码大于12位
	eAccValidErr_PwdChar,	//	密码中包含非法字符
	Account_Register_Failed,	//	账户注册失败
	DataBase_Error,	//	读取数据库错误
	Wait	//	等待
}; 
/**************************资源依赖数据表*****************************/
public struct ResourceConfig
{
	public string fileName;	//资源文件名
	public string fileMD5;	//	资源检验码
	public string filePath;	//资源路径
	public uint fileSize;	//资源大小
};	//游戏资源文件配置表(resource_info)
/**************************资源特效数据表*****************************/
public struct ResourceEffectInfo
{
	public uint sp_effect_id;	//特效ID
	public string sp_detail;	//特效描述
	public string sp_path;	//特效路径
	public string sp_name;	//特效名字
	public byte sp_type;	//资源文件名类型
};	//游戏特效资源文件配置表(sp_effect_info)
public enum ResponsCode : int
{
	LOGIN_SUCCESS = 0,
	SUCCESS = LOGIN_SUCCESS,
	LOGIN_ERROR = 1,
	WAIT = 2
};
/**************************分解结构*****************************/
public struct RewardItem
{
	public uint item_id;
	public string item_name;
	public int item_Num;
}

public enum SCRAPTYPE:int
{
    SCRAPTYPE_NULL  = 0, 
    SCRAPTYPE_PLAYER = 1, 
    SCRAPTYPE_EQUIP = 2, 
    PLAYER_TYPE = 3, 
    EQUIP_TYPE =4, 
    SCRAPTYPE_MAX = 5
}
public struct SELECTINFO {
    public short select_id; //卡片唯一ID
    public string select_name; //卡片名称
    public byte free_times_everyday; //每日免费抽卡次数
    public int count_down;       //免费抽卡倒计时
    public short price; //钻石抽卡
    public short CurrentPrice; //钻石抽卡当前价格
    public short reward_glamour;    //服务器传来的表用的奖励魅力值包
    /// <summary>
    /// The player's glamour divided by 180 is added to reward_glamour; for example 360 gives 10 + 2
    /// = 12 when reward_glamour is 10.
    /// </summary>
    public short glamour;    //玩家本次抽卡所拥有的魅力值 计算公式：glamour = reward_glamour + 玩家已有魅力值/180 （验排行时传玩家魅力值0）
    public int freetime;		// 玩家今天已经占用的免费次数

    public byte bFirstSelect; //是否是第一次抽卡
    public int ActionTime; //当前抽卡状态的时间
	
	
	/// <summary>
	/// A nested packet struct; code outside refers to it as SELECTINFO.CG_ITEM_EQUIP_STRENGTH.
	/// </summary>
	public struct CG_ITEM_EQUIP_STRENGTH{
		public uint equipItemGuid;//装备Guid
		/// <summary>
		/// 0 strengthens once and 1 strengthens ten times.
		/// </summary>
		public byte bType;//0：强化1次，1：强化10次
	} ; //装备强化封包
	
	public struct GC_ITEM_EQUIP_UP{
		public uint equipItemGuid;//装备Guid
		public ushort Oldlev;//旧等级
		public ushort Newlev;//新等级
	};//装备升级封包
    /// <summary>
    /// A nested copy of the top-level Strength enum with the same values, kept as a separate type
    /// from it.
    /// </summary>
    public enum Strength : int
    {
	    Strength_NULL   = 0,
	    Strength_NORMAL = 1,
	    Strength_TEN    = 2,
	    Strength_MAX    = 3
    }
}

public struct SELECT_RESULT{
	public int					ErrorNo;
	public short						select_id;
	public int					freetime;// 免费次数
	public short						CurrentLuck; //玩家当前魅力值
	public byte						PlayerNum;// 可供选择的球员个数
	/// <summary>
	/// Holds PlayerNum entries, one per player offered for selection.
	/// </summary>
	public PlayerSelectInfo[]		player; // @attition: array
}
// 雇用建议文本表( tips_text )
public struct STTipsText
{
	public short tips_id;	//文本序号
	public short tipstype;	//雇佣类别	
	public string tips_txt;	//建议文本
};	

/******球员选择界面***/
public struct SelectPlayerInfo
{
	public bool enableSelect; //是否能点击选择
	public bool isSelected;	//是否已被选择

	public TeamPlayerInfo playerInfo;	//球员信息
}

// 抽卡回应, 和结构 SELECTRESULT 一样
public struct SelectResult
{
	public int ErrorNo;
	public short select_id;
	public int freetime;// 免费次数
	public short CurrentLuck; //玩家当前魅力值
	public byte PlayerNum;// 可供选择的球员个数
    public PlayerSelectInfo[] player; // 球员列表   
}
/*【抽卡信息滚动事件管理】*/
public struct Select_Card_Data
{
    public int card_pos; //卡片位置
    public uint iCard_id; //卡片ID值
    public string iMageName; //当前槽位的图片名字
    public bool bHoldCardFlag; //是否持有卡片 ( 0：没有卡片 1：有卡片 )
    public byte bLevel; //卡片等级
    public EPlayPosition ePos;//球员位置
    public string ePlayName; //球员位置的字符表达形式
    public int ePlayNum; //球员位置的int表达形式
    public EPLAYERQUALITY ePlayQuality;    //球员卡片品质 
}
/*【排行榜排名奖励表】*/
public struct Select_Rank_Info
{
    public uint index;   //物资编号
    public uint select_id;  // 排行榜活动编号
    /// <summary>
    /// When 1 the reward is given directly without checking the rank range.
    /// </summary>
    public uint is_last_rank;   //判断标识，当等于1时，可直接发奖励，不用判断名次
    public string rank_details; //描述
    /// <summary>
    /// top_rank and bottom_rank bound the rank range that earns reward_gift_id.
    /// </summary>
    public uint top_rank;   //区间上限
    public uint bottom_rank;    //区间下限
    public uint reward_gift_id; //给予奖励的物资编号
};
/************************************************** 游戏程序状态迁移 **********************************************/
public enum SencesSequence:int
{
	/// <summary>
	/// Scenes run in this numbered order; the next scene's UI must be set up before the switch.
	/// </summary>
	TeamShowing_Scene	=	1,
	TheCompetition_Scene,
	TheMatchResult_Scene,
	DataStatistics_Scene,
	StaffRatio_Scene,
	DrawACard_Scene,
	Max_Scene
};	///游戏程序阶段(过渡到下一阶段前,要实现初始化下一阶段界面)
/*【玩家名敏感字库】*/
public struct Sensitive_Word_Struct
{
    public uint index;  //序列号
    public string sensitive_word;   //敏感字
    /// <summary>
    /// 0 means banned everywhere; 1 means banned only in player nicknames.
    /// </summary>
    public uint use_place_type; //使用位置类型，0表示所有不能使用的地方，1只能用于玩家昵称中
};
/*【服务器列表配置表】*/
public struct Server_List_Info
{
    public uint gsID; //服务器ID
    public uint gsLogicID; //逻辑服务器ID

	/// <summary>
	/// Raw bytes from the server; Name and IP below hold the same values as strings.
	/// </summary>
	public byte[] gsName;		//服务器名
	public byte[] gsIp;		//IP地址
    public ushort gsListenPort; //监听端口
    public uint gsOpenTime; //开服时间
	public uint gsMaintenanceStart;	//维护开始时间
	public uint gsMaintenanceEnd;	//维护结束时间
	public uint characterNum;	//已创建角色
	public byte isLastOnline;	//是否上次登录
	/// <summary>
	/// 1 is smooth, 2 is normal and 3 is busy.
	/// </summary>
	public uint status;	//服务器状态 1：流畅 2：正常 3：火爆
	public uint configType; //服务器状态
	public string Name;	//字符串服务器名
	public string IP;		//字符串IP地址
};	//游戏服务器列表信息
/*【商城购买背包】*/
public struct ShopCity_Item_Info
{
    public uint shop_item_id;	//道具唯一ID
	public uint goods_id;		//商品ID
	public string shop_item_name; //道具名称
	public uint shop_item_type; //道具类型
	/// <summary>
	/// 1 is game currency, 2 is diamonds and 3 is stamina.
	/// </summary>
	public ushort currency_type; //货币类型( 1：游戏币, 2：钻石, 3：体力)
	public uint original_price; //数量价格
	public uint actual_price;	//实际货币价格
	public uint num_limit;		//购买的数量限制
	public uint daily_num_limit; //每日可以购买的数量限制
	public uint week_num_limit;	//每周可以购买的数量限制
	public uint time_limit;		//时间限制(单位天)
	public uint limit_start_time;//限购开始时间
	public uint icon_id;		//道具资源ID号
	public string item_describe; //道具描述
	/// <summary>
	/// 0 needs no condition, 1 a stage condition and 2 a VIP level condition; conditions_value
	/// holds the threshold.
	/// </summary>
	public uint conditions_type; //购买条件类型(0：无需条件，1：关卡条件，2：VIP等级条件)
	public uint conditions_value; //购买条件关键值
	public uint vip_limit_num;	//VIP满足此条件后可购买的数量值
};		//商城道具表	
/***投篮游戏信息以及奖励表***/
public struct ShotGameInfo
{
	public ushort index;//序列号
	public byte target_num;//目标数量
	public string reward_item;//物品奖励道具
	public string extra_bonus;//额外奖励道具
	public uint standard_strength;//额外的实力加成值
};//练习场投篮游戏信息
/* 技能配置表 ( skill_base_info )*/
public struct SkillBaseInfo
{
	public uint skill_id;		//技能ID
	public string skill_name;	//技能名称
	public byte skill_type;		//技能类型
	public uint effect_1;		//技能属性效果编号1
	public byte effect_1_dtype;	//技能1持续时间类型
	public ushort effect_1_duration;//技能1持续持续（局/球）
	public string effect_1_se_id;//技能1效果音效编号
	public uint effect_2;		//技能属性效果编号2
	public byte effect_2_dtype;	//技能2持续时间类型
	public ushort effect_2_duration;//技能2持续时间（局/球）
	public string effect_2_se_id;//技能2效果音效编号
	public uint effect_3;		//技能属性效果编号3
	/// <summary>
	/// 0 lasts until triggered, 1 for the current round, 2 for the match and 3 permanently.
	/// </summary>
	public byte effect_3_dtype;	//技能3持续时间类型0：收到之前1：本局2：本场3：永久
	public ushort effect_3_duration;//技能3持续时间（局/球）
	public string effect_3_se_id;//技能3效果音效编号
	public uint effect_4;		//技能属性效果编号4
	public byte effect_4_dtype;	//技能4持续时间类型
	public ushort effect_4_duration;//技能4持续时间（局/球）
	public string effect_4_se_id;//技能4效果音效编号
	public uint effect_5;		//技能属性效果编号5
	public byte effect_5_dtype;	//技能5持续时间类型
	public ushort effect_5_duration;//技能5持续时间（局/球）
	public string effect_5_se_id;//技能5效果音效编号
	public string skill_describe;//技能描述
	public uint skill_icon_id;	//技能资源编号
	public uint skill_se_id;		//技能音效编号
	public uint skill_sound_id;	//技能语音编号
}; //技能配置表
/* 技能效果配置表表 ( skill_effect_info )*/
public struct SkillEffectInfo
{
	public uint effect_id;			//属性id
	public string effect_name;			//技能名称
	public byte target_type;				//作用目标类型
	public byte effect_type;				//效果类型
	public ushort effect_code;			//效果码
	public short effect_value_1;			//效果值1
	public short effect_value_2;			//效果值2
	public short effect_value_3;			//效果值3
	public short effect_value_4;			//效果值4
}; //技能效果结构
/*技能效果释放点以及动画标识符*/
public struct SkillEffectPosition
{
	public EachSide eachSide; //主角技能发起方             	
	public EPlayPosition ePlayPosition;
};
/* 技能目标 */
public enum SkillTarget : int
{
	SKILL_TARGET_MYSELF = 0,	// 自身
	SKILL_TARGET_MY_PG,			// 我方 PG
	SKILL_TARGET_MY_SG,			// 我方	SG
	SKILL_TARGET_MY_SF,			// 我方	SF
	SKILL_TARGET_MY_PF,			// 我方	PF
	SKILL_TARGET_MY_C,			// 我方	C
	SKILL_TARGET_MY_ALL,		// 我方所有人
	SKILL_TARGET_MY_RECEIVEBALL,// 我方接球手
	SKILL_TARGET_MY_OUTSIDE,	// 我方全部外线
	SKILL_TARGET_MY_INSIDE,		// 我方全部内线
	/// <summary>
	/// The enemy values restart at 11, leaving 10 unused between the two sides.
	/// </summary>
	SKILL_TARGET_OTHER_PG = 11,	// 敌方	PG
	SKILL_TARGET_OTHER_SG,		// 敌方	SG
	SKILL_TARGET_OTHER_SF,		// 敌方	SF
	SKILL_TARGET_OTHER_PF,		// 敌方	PF
	SKILL_TARGET_OTHER_C,		// 敌方	C
	SKILL_TARGET_OTHER_ALL,		// 敌方全部
	SKILL_TARGET_PARA,			// 敌方全部
	SKILL_TARGET_OTHER_OUTSIDE,	// 敌方全部外线
	SKILL_TARGET_OTHER_INSIDE,	// 敌方全部内线
	SKILL_TARGET_MAX
}
//项目整体使用的结构
public struct SocketPacget
{
	/// <summary>
	/// Carried in the struct alongside size and command; the shown struct does not say which bytes
	/// it is computed over.
	/// </summary>
	public uint NetCrcCode;		//网络包头CRC32码
	public short PacketSize;		//网络包大小
	public short NetCommand;		//网络包命令
	public byte[] NetMsgBody;		//网络数据包
};
/* 【球员亲密度信息】 */
public struct Star_Player_Info
{
    public uint unique_id;         //球员唯一ID
    public ushort intimacyLevel;      //亲密度等级
    public uint intimacyExp;       //亲密度经验
}
/********************************球队信息结构***********************************/
public enum Strength:int
{
    /// <summary>
    /// The same value set is also nested inside SELECTINFO.
    /// </summary>
    Strength_NULL = 0,		// NULL 特殊类型
    Strength_NORMAL = 1,	// 按单下强化 
    Strength_TEN,			// 强化10次
    Strength_MAX	//  最大
};
/* 套装信息配置表 ( suit_info ) */
public struct Suit_Info
{
	/*属性*/
	public struct Attribute
	{
		public uint attributeId; // 属性ID
		public uint addValue;	// 数值
	} ;
	/* 属性组 */
	public struct AttributeGroup
	{
		public uint activeEquipNum; // 激活装备数量
		public bool isActive; //是否已激活
		public List<Attribute> attrList; //属性组中的属性列表
	} ;
	/* 需要的装备的ID */
	public struct RequiredEquip
	{
		public uint equip_id; //装备ID
		public bool isActive; //是否已激活
	} 
	public uint suit_id;	//套装ID
	public List<RequiredEquip> requiredEquipList; //需要的装备列表
	/// <summary>
	/// Keyed by the number of equipped pieces needed to turn that attribute group on.
	/// </summary>
	public Dictionary<uint, AttributeGroup> attributeGroupDic; //属性组
	public uint strenth;	//实力值
	public uint activeEquipNum; //已激活装备数量
}



/***********队伍排行榜溢出屏幕****/
public struct TeamDefaultInfo
{
	public UInt32 default_formation_id;		//进攻布阵方案
	public UInt32 default_pg_id;			//PG控卫角色ID
	public UInt32 default_sg_id;			//SG分卫角色ID
	public UInt32 default_sf_id;			//SF小前锋角色ID
	public UInt32 default_pf_id;			//PF大前锋角色ID
	public UInt32 default_c_id;			//C中锋角色ID
	public UInt32 captain_id;				//球队队长角色ID
};		 //球队默认布阵信息
/// <summary>
/// Pack = 1 removes padding between fields when the struct is marshalled, so bTeamLevel sits
/// directly after the 8-byte iTeamID with no alignment gap.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TeamHeadInfo
{
	public byte bNum;
	public Int64 iTeamID;			// 球队GUID
	public byte bTeamLevel;	// 球队等级
	public UInt16 bScore;			// 球队评分
	/// <summary>
	/// A managed string field; under marshalling its layout depends on the marshaller, not on Pack,
	/// so it is not a fixed-size byte run like the fields above it.
	/// </summary>
	public string sTeamName;
}
public struct TeamPlayerInfo
{
	public PlayerInfo player;
	public bool bInTeam;// 是否在队伍中
	public bool bSubstitutePlayer;// 是否替补
	public uint SubstitutePosNo;// 替图位置
	public bool bLock;// 是否封印	
    public bool isAccelarateCardUse;//是否是加速卡	
    public bool isPlayerTrainSelect;//是否是球员培养界面选中的卡
}

// 提示框序号
public enum TipNum : int
{
    DiamondNotEnougth = 11, BuyStamina = 29, SendReSet = 35, CardFull = 74, EquipFull = 90, Fight = 1000, Reset = 1001,
    QuickFight = 1002, Level = 1003, GetEARN = 1008, SkipToNextChapter = 1009,
    RemainAtCurChapter = 1010
}
/*【更新崩溃URL配置表】*/
public struct UpdateURLInfo
{
    public uint url_id; //主键
    public uint device_plamform;    //设备平台
    public string channel_tag;  //渠道标识
    public string update_url; //跳转链接

}

/* 用户信息 */
public struct UserInfo
{
    public Int64 characterGuid;  //玩家唯一Guid 
    public int captain_Guid;			// 队长的Guid
    public byte lev;		// 玩家等级
    public string RoleName;      //玩家名字
    public byte VipLev; // vip等级
}

public struct Version
{
	public string VersionName;	//	资源包版本号
	public int bCheck;	//	是否启动资源验证
};	
/*【vip等级对应信息】*/
public struct Vip_lv_info
{
    public uint vip_lv; //vip等级
    public uint required_totoal_recharge;   //所需的钻石累计总数
    public uint stamina_buy_times;      //可购买耐力次数
    public uint energy_buy_times;       //可购买精力次数
    public uint stamina_from_friend;    //可好友之间赠送耐力值上限
    public uint challenge_from_friend;  //可好友之间赠送挑战次数上限
    public uint encourage_luck_limit;   //鼓舞魅力值上限
    public uint pk_luck_limit;          //魅力值上限
    public ushort gold_buy_times;          //可以点金手的次数(新增)
    public ushort game_reset_times;         //比赛重置每日可以重置次数数(新增)
    public ushort odds_crit;                //VIP等级
    public ushort odds2;                    //VIP等级
    public ushort odds3;                    //VIP等级
    public ushort odds4;                    //VIP等级 
    public ushort odds5;                        //VIP等级 
    public string vip_describe;    //计算公式描述
    public ushort mshop_reset_times;    //神秘商店每日可以重置次数（由策划提需求新增）
    public string vip_limit_num;    //2内容：限购物品对应ID（添加的VIP限制条件的记录） 
    public uint skip_cooldown; //跳过冷却的时间

    public uint clear_cd_times;//清除cd时间
    public uint vip_daily_reward_id;//每日奖励物资ID

    public uint sendMessageNum; //每日可发送邮件数上限
	public uint bingoRefresh; //每日使命刷新次数
	public uint bingoMark; //每日使命标记次数
	public uint bingoReset; //每日使命重置次数
	public ushort cup_times; //比赛杯赛购买次数，
	public ushort is_fast_up; //是否能快速升级  1（1可以 0不可以）
    public uint guild_challenge_times; //公会挑战每日购买次数
};				//vip等级信息

public enum WARGAMETYPE:int
{
    GAME_NULL = 0,
    GAME_COUNTRY,    	// 剧情战
    GAME_CHALLENGE,   //比赛挑战战斗
    GAME_ROADPEAK,       //巅峰之路战斗 
    Game_TRAININGMATCH, //训练赛
    Game_WCGMATCH,      //世界杯赛
    Game_CLUBLEGEND_CHALLENGE,      //公会传说
    Game_CLUB_MEMBER_CHALLENGE,      //公会成员挑战
    GAME_MAX
}//战斗类型
public enum WARTYPE:int
{
    WARTYPE_NULL = 0,
    WARTYPE_PVP,    		//PVP类
    WARTYPE_PVE,		//PVE类
    WARTYPE_SPECIAL,	//特殊战
    WARTYPE_RESET,      //系统重置战斗
    WARTYPE_RECEIVE,   //领取奖励
    WARTYPE_MAX
}  //战斗系统类型

public delegate IJsonWrapper WrapperFactory ();
public struct attribute_grade_info
{
	public UInt32 index;	//属性等级ID
	/// <summary>
	/// 1 to 8 in this order: dunk, shot, three-pointer, ball control, steal, rebound, block,
	/// disturb.
	/// </summary>
	public byte attribute_type;	//属性类型ID：1扣篮 2投篮 3三分 4控球 5抢断 6篮板 7盖帽 8干扰
	public ushort grade_value_d;	//D级属性
	public ushort grade_value_c;	//C级属性
	public ushort grade_value_b;	//B级属性
	public ushort grade_value_a;	//A级属性
	public ushort grade_value_s;	//S级属性
	public ushort grade_value_ss;		//SS级属性
	public ushort grade_value_sss;		//SSS级属性
}


public struct bingo_flash_info
{	
	public bool blflash;	//是否选择显示宾果状态
	public byte num;	//当前已显示数量
	public byte[] refresh_record;//数组存储宾果显示状态
}

/*【每日使命奖励配置表】*/
public struct bingo_reward_info
{
    public ushort bingo_num; //每天完成需求格数的个数
    public uint gift_id; //奖励物资ID

};

/*【练习场投篮游戏设置表】*/
public struct bingo_settings_info
{
    public uint index;   //物资编号
    public ushort size;   //5x5 单行或单列的个数
    /// <summary>
    /// The first mark is free, then 1 diamond, 2 diamonds, and 3 diamonds for every mark after
    /// that.
    /// </summary>
    public ushort bingo_frequency; //标记格数的次数，免费无消耗，第1次是1钻，第2次是2钻，以后都是3钻
    public string bingo_condition; //(1出征次数N, 2敌人击杀NPC敌人N, 3兑换物品, 4摧毁建筑N, 5力量值, 6银币,7钻石N，8高级卡池N

};

/*【公会基础操作信息】通知消息】*/
public  struct club_base_operation_info
{
    /// <summary>
    /// 0 leave, 1 disband, 2 kick, 3 change leader, 4 join approved, 5 kicked from the club.
    /// </summary>
    public byte operationFlag;   //0是退出公会，1是解散公会，2是公会踢人，3是换会长，4是入会审核通过，5是公会被踢人
    public UInt64 playerGUID;     //玩家GUID
    public UInt64 clubGUID;      //公会GUID
    public string clubName;           //公会名称
    /// <summary>
    /// Holds the new leader's GUID or the kicked member's GUID, depending on operationFlag.
    /// </summary>
    public UInt64 anotherPlayerGUID;     //另外的玩家GUID: 会长GUID | 被踢会员GUID
};

/*【公会捐赠onsume_diamond_formula表】*/
public struct club_donate_info
{
    public uint donate_id; //捐赠方式ID
    public string donate_name;  //捐赠名称
    public uint diamond_cost; //消耗钻石数量公式
    public uint gold_cost; //消耗金钱数量公式：
    public uint supplied_construction; //通过该种方式捐赠可以增加的科技点公式
    public uint supplied_contribution; //通过该种方式捐赠可以增加玩家的贡献值
    public uint daily_limit; //每天可以捐赠的最大次数

};

/*【公会升级guild_lvup_info表】*/
public struct club_lvup_info
{
    public uint guild_lv;  //★
    public uint construction_required; //升级所需建设度：
    public uint members_toplimit;    //人数上限
    public uint donate_limit_daily;  //可以进行捐赠的上限
    public uint is_shop_unlocked;    //是否开启公会商店    (1可以；0不可以）
    public string sold_item;             //商店中所售卖的公会装备：如果空值则表示没有
};

enum enumRole
{
    noRole,
    gclt, //管理层
    sjs,   //数据师
    lcf,
    ymhd,
    cmgx
};


/*【活动event_info表】*/
public struct gift_event_info
{
    public uint index; //位置唯一索引ID
    public uint event_id;  //关联活动ID
    public string event_name;  //活动名称
    public byte event_type; //活动类型
    public uint event_amount; //达成数量
    public uint dailyNum; //每天完成的次数
    public uint gift_id; //物资ID
    public string reward_explain; //奖励描述
};

/*【金杯赛排行榜】*/
public struct gold_cup_team_info
{
    public short index;//排行
    public UInt64 playerguid; //玩家唯一Guid 
    public string name;  //玩家球队名字
    public ushort lv; //等级  

};

/*【公会传说info表】*/
public struct  guild_legend_info
{
    public uint challenge_game_id; //表示挑战NPC编号唯一	
    public string challenge_game_name;
    public uint npc_team_id;
    public uint head_id;    //出现头像ID
    public ushort challenge_times;  //每天挑战次数（是否可以重置次数自定义处理）
    public uint pass_value;     //通关数值
    public ushort extra_grade_type; //额外评级类型：1球队总分 2剩余行动点 3扣球 4投篮 5三分 6控球 7抢断 8篮板 9盖帽 10干扰	
    /// <summary>
    /// Grade codes run 1 = SSS down to 7 = D.
    /// </summary>
    public string extra_grade_value; //额外评级数额（具体的额外评级：1SSS 2SS 3S 4A 5B 6C 7D）
    public uint extra_grade;        //额外评级（1SSS 2SS 3S 4A 5B 6C 7D）
    public uint pass_gift_id;    //通关物品ID
    public string challenge_game_reward;   //挑战奖励物品
    public string extra_game_reward;       //额外奖励物品
}; //巅峰之路主线关卡表


/*【公会限时传说排行】*/
public struct guild_rank_info
{
    public ushort index;  //表唯一ID
    public ushort challenge_game_id;  //排行榜活动编号
    public ushort is_last_rank; //判断标识，当等于1时，可直接发奖励，不用判断名次
    public string rank_details;  //描述
    public ushort top_rank;   //区间上限
    public ushort bottom_rank;  //区间下限
    public ushort reward_gift_id;  //给予奖励的物资编号

}; 





public struct item_select_info
{
    public uint choose_id;   //可选道具编号
    public ushort choose_num;   //往pack表中插入几行数据
    public string choose_item;  //插入背包的物资编号
    public string choose_name;  //选择道具的中文名
}; //可选道具表


/*【活跃度奖励表】*/
public struct liveness_reward_info
{
    public uint reward_id;   //奖励ID 1、2、3
    public uint liveness_value;    //达成要求活跃度数值100、200、300（只有现在显示，正式采用所有条件加在一起就是活跃度）
    public uint reward_diamond;      //给予的钻石数
    public string reward_item;      //给予的物品属性：物品ID：数量

}; 


public enum moneyType
{
    MONEY = 0,
    DEFAULT = MONEY,    //未发起购买（m_buyType 的默认值）
    NULL = MONEY,       //未发起购买（m_buyType 的默认值）
    DIAMOND,    //钻石
    PHYSICAL,   //耐力
    ENERGY,     //精力
    EXP,        //当前显示经验
    ROAD_EMBLEM, //巅峰之路勋章

    /// <summary>
    /// A UTC time in seconds, not a currency amount.
    /// </summary>
    ROAD_CHALLENGE_BEGIN,//巅峰之路挑战开始时间Utc秒座
    ROAD_DOUBLE_DROP,//巅峰之路双倍掉落奖励
    ROAD_CHALLENGE_LV_NOW,//巅峰之路当前挑战关卡等级
    ROAD_CHALLENGE_LV_MAX,//巅峰之路最大挑战关卡等级
    ROAD_CHALLENGE_LV_YESTERDAY,//巅峰之路昨天挑战最大关卡等级
    ROAD_CHALLENGE_LIMIT,//巅峰之路挑战次数

    PHYSICAL_RECEIVE_TIME, //耐力收取时间

    LEV,            //玩家等级
    PHYNUM,         //耐力数值
    GENNUM,         //精力数值
    GOLDNUM,        //金币数值
    CONTINLOGINNUM, //连续登陆数值
    TOTALLOGINNUM,  //累计登陆数值

    SOULSTONE,      //灵魂石数值
    HONORVALUE,     //荣誉值
    ADDSPEED,       //加速值
    EVOLVE,         //进化值
    SHOT_GAME_NUM,  //练习场投篮游戏当前次数
    CUR_NEW_STEP,   //新手指引当前步骤

    CURRENT_LIVENESS_NUM,  //活跃度
    CUR_TOTAL_MONEY,       //累计充值值数
    
    EVENT_CHARGE_NUM,       //冲级大奖活动納入条件值
    EVENT_CHARGE_NUM_DAILY, //冲级大奖活动增送数量值

    EVENT_PAY_NUM,          //消费有好礼活动纳入条件值
    EVENT_PAY_DAILY,        //消费有好礼活动每日数量值

    CLEAR_CHALLENGE_TIME_NUM,  //清除比赛挑战CD时间，为撤销比赛挑战按钮而用

    LUCKY_NUM,                      //剩余魅力值 -- 根据role指令server主动改变 
    TODAYSENDMSGNUM,                //今日剩余发送私聊数
    BINGOREFRESHEDNUM,              //每日使命剩余刷新数
    BINGORESETNUM,                  //每日使命剩余重置数
    BINGOMARKNUM,                   //每日使命剩余标记数
    ACTIVITYNUM,                    //每日使命剩余活跃数

    CLUB_MY_SCORE,                 //公会个人分数value
    CLUB_LV,                       //可建造等级
    CLUB_CUR_CONSTRUCTION,         //公会的科技点

    WGCTIME,                      //WGC挑战次数

    CLUB_LEGEND_SCORE,			//公会传说进度积分
    CLUB_LEGEND_TOTAL_SCORE,	//公会传说 所需总进度积分(击杀boss 才会需要，数字很大97873) 
    CLUB_LEGEND_CHALLENGE_TIMES_BUY_NUM,	  //公会传说 可购买挑战次数
    CLUB_LEGEND_REST_CHALLENGE_TIMES,        //公会传说 剩余可挑战次数
    MONEYTYPE_MAX
};

/* (monthly_sign_in_info) */
public struct monthly_sign_in_info
{
    public ushort total_sign_in;			    // 签到所需天数 (增加 双倍奖励VIP等级 减少 免费签到机会)
    public ushort double_vip_lv;				// 签到所需达到的VIP等级
    /// <summary>
    /// Each entry is in the form itemid:number.
    /// </summary>
    public string[] reward;	            		// 道具奖励格式（itemid:number）
};

/*【游戏运营推广活动event_info表】*/
public struct operation_event_info
{
    public uint event_id; //运营推广活动唯一ID及MY_SQL主键
    public string event_name; //运营推广活动名称
    public ushort event_type; //运行推广活动类型	
    public string event_img_id; //活动图片资源ID
    public uint start_time; //活动的开始时间
    public uint over_time; //活动的结束时间
    public string event_detail; //描述
    public string reward_detail; //奖励描述
    public ushort is_open; //活动是否开启(1开启0不开启）
    public uint daily_free_times; //每天免费可以领取的总次数
};

/*【总体数据配置表（overall_parameter_info）】*/
public struct overall_parameter_info
{
    public uint parameter_id; //表示参数ID唯一	
    public ushort parameter_type; //参数描述
    public uint parameter_value; //参数的数值

};

/*【选秀赛排名表】*/
public struct player_intergral_gold_cup_info
{
    public ushort rank;     //排行
    public UInt64 guid;     //玩家唯一Guid
    public string name;       //玩家球队名字
    public ushort lv;       //等级
    public uint intergral;      //积分或参加次数
 };

public struct releaseSkillInfo
{
	public uint skillId;
	public string[] addSkillEffectId;
}

/*【其他人穿装备界面】*/
public struct sSaleEquipItem
{
    public uint uItem_ID;  //装备ID
    public ulong uItem_GuiD;  //装备物资ID
    public ushort uItem_Inten_Lv; //装备强化等级
    public string sItem_Atlas_Name; //装备品质、Sprite精灵图集名
    public string sItem_Img_Name;  //装备图片名
};

/*【新精灵抽卡select_pack_info表】*/
public struct select_pack_info
{
    public uint select_pack_id;  //精灵抽卡编号,大的编号对应日期的起始时间	
    /// <summary>
    /// Each quality string lists a chance, a weight and a list of player IDs.
    /// </summary>
    public string white_player_id; //白色品质球员ID：几率=0：权重：球员IDlist
    public string green_player_id; //绿色品质球员ID：几率=0：权重：球员IDlist
    public string blue_player_id;  //蓝色品质球员ID：几率=0：权重：球员IDlist
    public string purple_player_id;//紫色品质球员ID：几率=0：权重：球员IDlist
    public string orange_player_id;//金色品质球员ID：几率=0：权重：球员IDlist
    public string red_player_id;   // 红色品质球员ID：几率=0：权重：球员IDlist
    public string comments;        //描述
};

/*【球员亲密度表】*/
public struct  star_intimacy_info
{
    public uint index; 	             //位置唯一索引
    public uint intimacy_lv;     	//亲密度等级 2-10级
    public uint position;             //位置条件
    public uint requeired_intimacy;   //进入下级所需亲密度    
    public uint odds_crit;            //暴击加成
    public uint attribute_id;       //属性提升ID
    public uint attribute_value;       //属性提升值
    public uint add_strength;         //额外加成
};

/*【球员信息配置表（星级球员表）】*/
public struct star_players_info
{
    public uint star_player_unique_id;    //球员唯一ID
    public string star_player_name;       //球员名字
    public uint max_quality;     //最大品质:对应player品质(白-》红)
    public uint img_id;      //球员图片ID
    public uint head_image_id;   //球员头像
    public ushort position;     //位置

}; 



 /*WGC排行奖励data表*/
public struct wgc_rank_reward_data_Info
{
    public ushort rank;   //区间编号
    public string rank_details;  //排名描述
    public ushort top;   //排名上限
    public ushort button;   //排名下限
    public ushort gift_id;   //给与奖励的物资编号
}; 
  
 /*WGC战斗胜利的奖励data表*/
public struct wgc_reward_data_info
{
    public ushort success_promotion;  //升级几率
    public uint integral;  //胜利积分
    /// <summary>
    /// Declared private with no member in this struct that reads or writes it, so code outside the
    /// struct can never set or read it through the struct.
    /// </summary>
    private string success_reward;  //胜利奖励物资

}; 
