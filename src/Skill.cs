/*
 * Skill is a per-role component that keeps the list of spell effects playing on one character, and
 * the singleton SkillManager turns each round's released skills into entries on that list.
 * UpdateSkillAndEffect sends releaseSkillList to DealReleaseSkillList. That method matches each
 * added effect id against the skill's five effect slots, resolves the target positions, and calls
 * SetRoleSkillEffect on the Skill of every matching role; those calls merge or append entries
 * through UpdateOnPlayingEffectList. OnUpdateSkill then records active-skill trigger details on
 * SkillManager and in PVPManager.hashPlayerSkill. UpdateAllRoleSkillEffect later runs
 * UpdateEffectDisplay on every role, which spawns new effects, destroys expired ones and toggles
 * the shadow.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill : MonoBehaviour {

    /// <summary>
    /// This is a struct, so list entries are copied out, changed, and written back by index
    /// wherever they are updated.
    /// </summary>
    public struct OnPlayingEffectInfo
    {
        public uint resourceEffectId;		//法术表现的资源ID	
        public ResourceEffectInfo resourceEffectInfo;		//法术表现的资源信息
        public byte durationType;	//持续类型
        /// <summary>
        /// Round at which a timed effect expires, computed as duration plus the current RecordNum;
        /// for example, duration 3 applied on round 10 gives 13.
        /// </summary>
        public int unDurationRecord;	//记录非持续伤法术释放的回合
        /// <summary>
        /// True until UpdateEffectDisplay has spawned the effect once; only newly appended entries
        /// set it.
        /// </summary>
        public bool isNewAddEffect;
    }

	#region Read From Completer
	private PVPManager	PVPMgrIns;
	private SkillManager	SkillMgrIns;
    private DataManager dataMgrIns;            //场景表现类实例
	public byte releaseSkillFlag = 0;
	public byte releaseSkillNum = 0;			//本回合有几个技能同时释放
	public List<releaseSkillInfo> releaseSkillList;	//本回合释放的技能列表
	public string[] skillIdArray;
    public string[] addSkillEffectIdArray;
	public string[] delSkillEffectIdArray;
    /// <summary>
    /// roleHead, roleSpine and roleModel are the parents UpdateEffectDisplay picks for sp_type 1, 2
    /// and 3; roleShadow is hidden while effect 7 or 8 is in the list.
    /// </summary>
    public Transform roleModel;
    public Transform roleSpine;
    public Transform roleHead;
    public Transform roleShadow;
	#endregion
	
	#region public-define
	private Player	curPlayer;
    List<OnPlayingEffectInfo> OnPlayingEffectList;			//一个角色同时播放的法术表现列表
	#endregion
	

	// Use this for initialization
	void Awake () {
        PVPMgrIns = PVPManager.GetInstance();
        SkillMgrIns = SkillManager.GetInstance();
        // Requires a scene object named _SceneManager carrying a DataManager; otherwise dataMgrIns
        // is null and PlayEffect calls fail.
        dataMgrIns = GameObject.Find("_SceneManager").GetComponent<DataManager>(); //获取场景表现类DataManager实例
		// Created in Awake rather than Start so other roles' SkillManager calls can add entries as
		// soon as this component exists.
		OnPlayingEffectList = new List<OnPlayingEffectInfo>();
		skillIdArray				= new string[]{};
        addSkillEffectIdArray = new string[] { };
		delSkillEffectIdArray		= new string[]{};
        roleModel = this.transform;
        // Bone paths into the Bip01 rig; Find returns null if the rig differs, leaving effects
        // with sp_type 1 or 2 with no parent.
        roleSpine = this.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2");
        roleHead = this.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");
        // UpdateEffectDisplay uses roleShadow without a null check, so each role needs a T_Shadow
        // child.
        roleShadow = this.transform.Find("T_Shadow");
	}
	void Start () {
		// curPlayer is set only here, so SetRoleSkillEffect, OnUpdateSkill and UpdateEffectDisplay
		// must not run before Start.
		curPlayer = GetComponent<Player>();
	}
	void Update () {
	}
	#region public-method
	/// <summary>
	/// releaseSkillList must be assigned before this is called because its Count is read; with an
	/// empty list nothing happens.
	/// </summary>
	public void UpdateSkillAndEffect(){
		//释放技能
		if(releaseSkillList.Count > 0) {
		    // Applies effects to every targeted role, not just this one, before the trigger
		    // details are recorded.
		    SkillMgrIns.DealReleaseSkillList(curPlayer, releaseSkillList);
			OnUpdateSkill();
		    }
		}	

//角色添加法术效果
    public void SetRoleSkillEffect(SkillEffectInfo skillEffectInfo, byte effectType, ushort effectDuration, string effectResourceIds)
    {
        // Resource ids are separated by '|', so "12|15" adds two entries.
        string[] effectResourceIdArray = effectResourceIds.Split('|');						//法术表现id数组
        int skillEffectIndex;
        skillEffectIndex = 0;
        while (skillEffectIndex < effectResourceIdArray.Length)
        {
            // Stops at the first empty or "0" id, so "12|0|15" adds only 12; an empty input splits
            // to one empty id and adds nothing.
            if (effectResourceIdArray[skillEffectIndex] == string.Empty || effectResourceIdArray[skillEffectIndex] == "0")
            {
                return;
            }
            else
            {
                uint resourceEffectId;
                ResourceEffectInfo resourceEffectInfo;
                // uint.Parse throws on a non-numeric id.
                resourceEffectId = uint.Parse(effectResourceIdArray[skillEffectIndex]);
                resourceEffectInfo = StandardDataScript.GetInstance().GetResourceEffectInfoById(resourceEffectId);
                // The ushort duration is widened to int and turned into an absolute expiry round.
                UpdateOnPlayingEffectList(resourceEffectId, resourceEffectInfo, effectType, effectDuration + curPlayer.RecordNum);
            }
            skillEffectIndex++;
        }
    }

    /* 更新正在播放特效列表 */
    void UpdateOnPlayingEffectList(uint _resourceEffectId, ResourceEffectInfo _resourceEffectInfo, byte _effectType, int _unDurationRecord)
    {
        // Ids above 6 merge into an existing entry with the same id; ids 0–6 are always appended,
        // so repeated plays stack as separate entries.
        if (_resourceEffectId > 6)
        {
            for (int i = 0; i < this.OnPlayingEffectList.Count; i++)
            {
                if (this.OnPlayingEffectList[i].resourceEffectId == _resourceEffectId)
                {
                    OnPlayingEffectInfo tempEffectInfo = this.OnPlayingEffectList[i];
                    // Once an entry has durationType 0 it keeps it, because UpdateEffectDisplay
                    // never expires durationType 0; otherwise it takes the new type.
                    tempEffectInfo.durationType = tempEffectInfo.durationType == 0 ? (byte)0 : _effectType;
                    // Expiry is only ever extended: an existing 13 with a new 12 stays 13.
                    if (tempEffectInfo.unDurationRecord < _unDurationRecord)
                    {
                        tempEffectInfo.unDurationRecord = _unDurationRecord;
                    }
                    this.OnPlayingEffectList[i] = tempEffectInfo;
                    // Returning here stops the merged id from also being appended; the merged
                    // entry keeps its isNewAddEffect, so it is not spawned again.
                    return;
                }
            }
        }
        OnPlayingEffectInfo tempEffectInfo1;
        tempEffectInfo1 = new OnPlayingEffectInfo();
        tempEffectInfo1.resourceEffectId = _resourceEffectId;
        tempEffectInfo1.resourceEffectInfo = _resourceEffectInfo;
        tempEffectInfo1.durationType = _effectType;
        tempEffectInfo1.unDurationRecord = _unDurationRecord;
        // Marks the entry for spawning on the next UpdateEffectDisplay.
        tempEffectInfo1.isNewAddEffect = true;
        this.OnPlayingEffectList.Add(tempEffectInfo1);

    }

    /* 更新技能播放 */
    void OnUpdateSkill()
    {
        // Defence-side roles in PVE read their name from the NPC table keyed by a short RoleID;
        // all other roles use the player table keyed by uint.
        string _playerName = string.Empty;
        //触发技能的球员名称
        if ((this.curPlayer.MySide == EachSide.Defence_Side) && (this.PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE))
        {
            NPCPlayerInfo TempPlayerInfo;
            TempPlayerInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)curPlayer.RoleID);
            _playerName = TempPlayerInfo.player_name;
        }
        else
        {
            PlayerInfoBase TempPlayerInfo;
            TempPlayerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)curPlayer.RoleID);
            _playerName = TempPlayerInfo.player_name;
        }
        //有主动技能触发
        for (int i = 0; i < this.releaseSkillList.Count; i++)
        {
            SkillBaseInfo tempSkillInfo =
            StandardDataScript.GetInstance().GetSkillBaseInfoById(this.releaseSkillList[i].skillId);
            // Type 1 (active) records trigger details, type 2 (passive) does nothing, and any
            // other type is ignored.
            switch (tempSkillInfo.skill_type)
            {
                case 1: //主动技能
                    PlayerInfoBase tempPlayerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)this.curPlayer.RoleID);
                    //技能提示信息
                    Debug.Log("球员：" + _playerName + " ID = " + curPlayer.RoleID +  "  第 " + this.curPlayer.RecordNum + " 回合释放主动技能：" + tempSkillInfo.skill_name);
                    // Each active skill in the list overwrites the same fields, so when several
                    // fire in one round the last one wins.
                    SkillMgrIns.triggeringSkillName = tempSkillInfo.skill_name;	//记录触发技能者名称
                    SkillMgrIns.triggeringSkillPlayerId = this.curPlayer.RoleID;	//记录触发技能者id
                    SkillMgrIns.triggeringSkillSide = this.curPlayer.MySide;				//记录触发技能者一方
                    SkillMgrIns.isShowSkillPrompt = true;
                    SkillMgrIns.isSkillTriggering = true;
                    // Cleared first so the table holds only this skill's three entries.
                    PVPMgrIns.hashPlayerSkill.Clear();
                    PVPMgrIns.hashPlayerSkill.Add("teamSide", this.curPlayer.MySide);
                    PVPMgrIns.hashPlayerSkill.Add("playerId", (int)SkillMgrIns.triggeringSkillPlayerId);
                    PVPMgrIns.hashPlayerSkill.Add("skillName", SkillMgrIns.triggeringSkillName);
                    break;
                case 2:  //被动技能
                    break;
            }
        }
    }

    //更新特效显示
    public void UpdateEffectDisplay()
    {
        // Removals use RemoveAt(i--) so the element shifted into slot i is not skipped.
        for (int i = 0; i < this.OnPlayingEffectList.Count; i++)
        {
            OnPlayingEffectInfo tempInfo = this.OnPlayingEffectList[i];
            //添加
            if (tempInfo.isNewAddEffect)
            {
                // Equivalent to durationType == 0 or an expiry round still ahead; an entry
                // expiring on round 13 that is first shown on round 13 is removed without being
                // spawned.
                if (tempInfo.durationType == 0 || (tempInfo.durationType != 0 && tempInfo.unDurationRecord > this.curPlayer.RecordNum))
                {
                    Transform effectTransform = null;
                    // An sp_type other than 1, 2 or 3 leaves effectTransform null.
                    switch (tempInfo.resourceEffectInfo.sp_type)
                    {
                        case 1:
                            effectTransform = this.roleHead;
                            break;
                        case 2:
                            effectTransform = this.roleSpine;
                            break;
                        case 3:
                            effectTransform = this.roleModel;
                            break;
                    }
                    Vector3 tempScale = Vector3.one;
                    Vector3 tempPosition = Vector3.zero;
                    float tempDelayTime = 0;							          //特效延迟播放时间
                    float durationTime = -1;										          //持续时间
                    // Ids up to 5 start after a 2-second delay with duration 1; all others start
                    // at once with duration -1.
                    if (tempInfo.resourceEffectId <= 5)
                    {
                        tempDelayTime = 2f;
                        durationTime = 1;
                    }

                    // The last argument is true for ids up to 6, the same group that gets a fixed
                    // two-round life below.
                    this.dataMgrIns.PlayEffect(effectTransform, tempInfo.resourceEffectInfo.sp_name, tempPosition, tempScale, tempDelayTime, durationTime, tempInfo.isNewAddEffect, tempInfo.resourceEffectInfo.sp_name, tempInfo.resourceEffectId <= 6);

                    if (tempInfo.resourceEffectId <= 6)
                    {
                        tempInfo.isNewAddEffect = false;
                        // For ids up to 6 the expiry is reset to the current round plus 2; for
                        // example, shown on round 10, it is removed on round 12 unless
                        // durationType is 0.
                        tempInfo.unDurationRecord = this.curPlayer.RecordNum + 2;
                        this.OnPlayingEffectList[i] = tempInfo;
                    }
                    else
                    {
                        tempInfo.isNewAddEffect = false;
                        this.OnPlayingEffectList[i] = tempInfo;
                    }
                }
                else
                {
                    // An entry that has already expired is removed without ever being shown.
                    this.OnPlayingEffectList.RemoveAt(i--);
                }
            }
            else if (tempInfo.durationType != 0 && tempInfo.unDurationRecord == this.curPlayer.RecordNum)
            {
                //到期删除
                Transform particlesTransfrom;
                // An expired entry's spawned object is located by sp_name under the same parent
                // chosen at spawn time.
                Transform effectTransform = null;
                switch (tempInfo.resourceEffectInfo.sp_type)
                {
                    case 1:
                        effectTransform = this.roleHead;
                        break;
                    case 2:
                        effectTransform = this.roleSpine;
                        break;
                    case 3:
                        effectTransform = this.roleModel;
                        break;
                }
                // Only the first child with that name is destroyed; if it is missing, the entry is
                // still dropped.
                particlesTransfrom = effectTransform.Find(tempInfo.resourceEffectInfo.sp_name);
                if (particlesTransfrom != null)
                {
                    Destroy(particlesTransfrom.gameObject);
                }
                this.OnPlayingEffectList.RemoveAt(i--);
            }
        }
        // The shadow ends hidden if any entry has id 7 or 8, because the loop breaks there; it is
        // shown when the list has none or is empty.
        if (OnPlayingEffectList.Count > 0)
        {
            foreach (OnPlayingEffectInfo skillEffect in OnPlayingEffectList)
            {
                if (skillEffect.resourceEffectId == 7 ||
                        skillEffect.resourceEffectId == 8)
                {
                    roleShadow.gameObject.SetActive(false);
                    break;
                }
                else
                {
                    roleShadow.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            roleShadow.gameObject.SetActive(true);
        }

    }
	#endregion
}
/* 法术管理类 */
public class SkillManager{
	/// <summary>
	/// SkillManager holds the round-wide trigger fields and routes skill effects to roles.
	/// </summary>
	PVPManager	PVPMgrIns;
	
	#region	singleton	
	public SkillManager()
	{
		this.PVPMgrIns = PVPManager.GetInstance();
	}
	static SkillManager _instance = null;
	public static SkillManager GetInstance()
	{
		if(_instance == null)
		{
			_instance = new SkillManager();
		}
		return _instance;
	}
	/// <summary>
	/// Clears the singleton; the next GetInstance builds a fresh manager with reset fields and
	/// fetches PVPManager again.
	/// </summary>
	public static void DisposeInstance()
	{
		_instance = null;
	}
	#endregion
	
		//全局技能变量
		public  string triggeringSkillName = string.Empty;						//触发技能名，显示用。
		/// <summary>
		/// Together with the fields around it, written by Skill.OnUpdateSkill when an active skill
		/// fires.
		/// </summary>
		public int triggeringSkillPlayerId;								//本回合触发技能的球员id
		public EachSide triggeringSkillSide = EachSide.Max_Side;						//触发技能者所属者(0:attack, 1:defence)
		/// <summary>
		/// OnUpdateSkill sets both flags to true; nothing in this class resets them.
		/// </summary>
		public bool isShowSkillPrompt;											//是否提示本回合某球员释放了主动技能
		public bool isSkillTriggering;											//当前有某球员释放主动技能
     #region public-method
	/* 处理每回合释放的技能列表 */
	public void DealReleaseSkillList(Player skillPlayer, List<releaseSkillInfo> skillList)
	{
		//技能。一个技能里有效果，效果作用在某个位置上:我方/敌方，PG、SG、SF、PF、C
		foreach(releaseSkillInfo skillInfo in skillList)	
		{
			SkillBaseInfo skillBaseInfo = StandardDataScript.GetInstance().GetSkillBaseInfoById(skillInfo.skillId); 
			foreach(string addSkillEffectId in skillInfo.addSkillEffectId)
			{
				if(addSkillEffectId == string.Empty)
				{
					// This return ends the whole method, skipping the remaining ids and any
					// remaining skills in the list.
					return;
				}
				else
				{
					byte dtype = 0;	
					ushort duration = 0;	
					string seId = string.Empty;		
					byte target_type = 0;	
					// The checks are not chained with else, so if several slots hold the same id
					// the last matching slot wins; with no match, seId stays empty and
					// SetRoleSkillEffect adds nothing.
					if(addSkillEffectId == skillBaseInfo.effect_1.ToString())
					{
						dtype = skillBaseInfo.effect_1_dtype;
						duration = skillBaseInfo.effect_1_duration;
						seId = skillBaseInfo.effect_1_se_id;
					}if(addSkillEffectId == skillBaseInfo.effect_2.ToString())
					{
						dtype = skillBaseInfo.effect_2_dtype;
						duration = skillBaseInfo.effect_2_duration;
						seId = skillBaseInfo.effect_2_se_id;
					}if(addSkillEffectId == skillBaseInfo.effect_3.ToString())
					{
						dtype = skillBaseInfo.effect_3_dtype;
						duration = skillBaseInfo.effect_3_duration;
						seId = skillBaseInfo.effect_3_se_id;
					}if(addSkillEffectId == skillBaseInfo.effect_4.ToString())
					{
						dtype = skillBaseInfo.effect_4_dtype;
						duration = skillBaseInfo.effect_4_duration;
						seId = skillBaseInfo.effect_4_se_id;
					}if(addSkillEffectId == skillBaseInfo.effect_5.ToString())
					{
						dtype = skillBaseInfo.effect_5_dtype;
						duration = skillBaseInfo.effect_5_duration;
						seId = skillBaseInfo.effect_5_se_id;
					}
					// uint.Parse throws if the id is not numeric.
					SkillEffectInfo skillEffectInfo = StandardDataScript.GetInstance().GetSkillEffectInfoById(uint.Parse(addSkillEffectId));
					target_type = skillEffectInfo.target_type;
				 	// The effect table, not the skill, decides which positions are targeted.
				 	this.SetAllRoleSkillEffect(this.GetSkillEffectPositionList(skillPlayer, target_type), skillEffectInfo, dtype, duration, seId);
								
				}
			}		
		}	
	}		
			
	/* 获取目标位置列表 */
	public List<SkillEffectPosition> GetSkillEffectPositionList(Player skillPlayer, byte effectTargetType)
	{
		List<SkillEffectPosition> tempList = new List<SkillEffectPosition>();
		SkillEffectPosition myPG = new SkillEffectPosition();
		SkillEffectPosition mySG = new SkillEffectPosition();
		SkillEffectPosition mySF = new SkillEffectPosition();
		SkillEffectPosition myPF = new SkillEffectPosition();
		SkillEffectPosition myC = new SkillEffectPosition();
		SkillEffectPosition otherPG = new SkillEffectPosition();
		SkillEffectPosition otherSG = new SkillEffectPosition();
		SkillEffectPosition otherSF = new SkillEffectPosition();
		SkillEffectPosition otherPF = new SkillEffectPosition();
		SkillEffectPosition otherC = new SkillEffectPosition();
		SkillEffectPosition mySelf = new SkillEffectPosition();
		SkillEffectPosition myReceiveBall = new SkillEffectPosition();
		SkillEffectPosition myPara = new SkillEffectPosition();
		// Any side other than Offense_Side, including Max_Side, takes the defence branch.
		if((int)skillPlayer.MySide == (byte)EachSide.Offense_Side)
		{
			myPG.eachSide = EachSide.Offense_Side;
			mySG.eachSide = EachSide.Offense_Side;
			mySF.eachSide = EachSide.Offense_Side;
			myPF.eachSide = EachSide.Offense_Side;
			myC.eachSide = EachSide.Offense_Side;
			otherPG.eachSide = EachSide.Defence_Side;
			otherSG.eachSide = EachSide.Defence_Side;
			otherSF.eachSide = EachSide.Defence_Side;
			otherPF.eachSide = EachSide.Defence_Side;
			otherC.eachSide = EachSide.Defence_Side;
			mySelf.eachSide = EachSide.Offense_Side;
			myReceiveBall.eachSide = EachSide.Offense_Side;
			// myPara gets the opposing side but the caster's own position, so SKILL_TARGET_PARA
			// hits the opponent at the same spot.
			myPara.eachSide = EachSide.Defence_Side;
		}
		else
		{
			myPG.eachSide = EachSide.Defence_Side;
			mySG.eachSide = EachSide.Defence_Side;
			mySF.eachSide = EachSide.Defence_Side;
			myPF.eachSide = EachSide.Defence_Side;
			myC.eachSide = EachSide.Defence_Side;
			otherPG.eachSide = EachSide.Offense_Side;
			otherSG.eachSide = EachSide.Offense_Side;
			otherSF.eachSide = EachSide.Offense_Side;
			otherPF.eachSide = EachSide.Offense_Side;
			otherC.eachSide = EachSide.Offense_Side;
			mySelf.eachSide = EachSide.Defence_Side;
			myReceiveBall.eachSide = EachSide.Defence_Side;
			myPara.eachSide = EachSide.Offense_Side;
		}
		myPG.ePlayPosition = EPlayPosition.postion_pg;
		mySG.ePlayPosition = EPlayPosition.postion_sg;
		mySF.ePlayPosition = EPlayPosition.postion_sf;
		myPF.ePlayPosition = EPlayPosition.postion_pf;
		myC.ePlayPosition = EPlayPosition.postion_c;
		otherPG.ePlayPosition = EPlayPosition.postion_pg;
		otherSG.ePlayPosition = EPlayPosition.postion_sg;
		otherSF.ePlayPosition = EPlayPosition.postion_sf;
		otherPF.ePlayPosition = EPlayPosition.postion_pf;
		otherC.ePlayPosition = EPlayPosition.postion_c;
		mySelf.ePlayPosition =	skillPlayer.GameSystemsPos;
		// The receiver uses the ball holder's position on the caster's side; with no holder it
		// falls back to the caster.
		if(PVPMgrIns.GetHoldingBallObj() != null){
			myReceiveBall.ePlayPosition = PVPMgrIns.GetHoldingBallObj().GetComponent<Player>().GameSystemsPos;
		}else{
		    myReceiveBall = mySelf;
		}
		myPara.ePlayPosition = skillPlayer.GameSystemsPos;
		// Target types not listed here return an empty list, so no role is affected.
		switch((SkillTarget)effectTargetType)
		{
			case SkillTarget.SKILL_TARGET_MYSELF:		//我自己
				tempList.Add(mySelf);
			break;
			case SkillTarget.SKILL_TARGET_MY_PG:		//我方PG
					tempList.Add(myPG);
				break;
			case SkillTarget.SKILL_TARGET_MY_SG:		//我方SG
					tempList.Add(mySG);
				break;
			case SkillTarget.SKILL_TARGET_MY_SF:		//我方SF
					tempList.Add(mySF);
				break;
			case SkillTarget.SKILL_TARGET_MY_PF:		//我方PF
					tempList.Add(myPF);
				break;
			case SkillTarget.SKILL_TARGET_MY_C:		//我方C
					tempList.Add(myC);
				break;
			case SkillTarget.SKILL_TARGET_MY_ALL:		//我方全部	
					tempList.Add(myPG);
					tempList.Add(mySG);
					tempList.Add(mySF);
					tempList.Add(myPF);
					tempList.Add(myC);					
				break;
			case SkillTarget.SKILL_TARGET_MY_RECEIVEBALL://我方接球者
				tempList.Add(myReceiveBall);	
				break;
			// Outside targets are PG, SG and SF; inside targets are PF and C.
			case SkillTarget.SKILL_TARGET_MY_OUTSIDE:	 	//我方外线			
				tempList.Add(myPG);
				tempList.Add(mySG);
				tempList.Add(mySF);
				break;
			case SkillTarget.SKILL_TARGET_MY_INSIDE:		//我方内线
				tempList.Add(myPF);
				tempList.Add(myC);
				break;
			case SkillTarget.SKILL_TARGET_OTHER_PG:			//敌方PG
				tempList.Add(otherPG);
				break;
			case SkillTarget.SKILL_TARGET_OTHER_SG:			//敌方SG
				tempList.Add(otherSG);
				break;
			case SkillTarget.SKILL_TARGET_OTHER_SF:			//敌方SF
				tempList.Add(otherSF);
				break;
			case SkillTarget.SKILL_TARGET_OTHER_PF:			//敌方PF
				tempList.Add(otherPF);
				break;
			case SkillTarget.SKILL_TARGET_OTHER_C:			//敌方C
				tempList.Add(otherC);
				break;		
			case SkillTarget.SKILL_TARGET_OTHER_ALL:		//敌方全部
				tempList.Add(otherPG);
				tempList.Add(otherSG);
				tempList.Add(otherSF);
				tempList.Add(otherPF);
				tempList.Add(otherC);
				break;							
			case SkillTarget.SKILL_TARGET_PARA:				//技能参数位置
				tempList.Add(myPara);
				break;		
			case SkillTarget.SKILL_TARGET_OTHER_OUTSIDE:	//敌方外线			
				tempList.Add(otherPG);
				tempList.Add(otherSG);
				tempList.Add(otherSF);
				break;
			case SkillTarget.SKILL_TARGET_OTHER_INSIDE:		//敌方内线
				tempList.Add(otherPF);
				tempList.Add(otherC);
				break;
		}
		
		return tempList;
	}	
		
	/* 把技能效果施加到目标位置的球员身上 */
	void SetAllRoleSkillEffect(List<SkillEffectPosition> skillEffectPositionList, SkillEffectInfo skillEffectInfo, byte effectType, ushort effectDuration, string effectResourceIds)
	{
		// Every role matching both position and side gets the effect, so a position listed twice
		// applies it twice.
		foreach( SkillEffectPosition skillEffectPosition in skillEffectPositionList)
		{
			foreach(GameObject role in this.PVPMgrIns.GetRoleList())
			{
				if((role.GetComponent<Player>().GameSystemsPos == skillEffectPosition.ePlayPosition) && (role.GetComponent<Player>().MySide == skillEffectPosition.eachSide))
				{
					// Each role in the list needs both Player and Skill components.
					role.GetComponent<Skill>().SetRoleSkillEffect(skillEffectInfo, effectType, effectDuration, effectResourceIds);	
				}
			}	
		}
	}
	
	/* 更新所有球员的特效显示 */
	public void UpdateAllRoleSkillEffect()
	{
		// Runs the per-role display pass; every role needs a Skill component.
		for(int i = 0; i < this.PVPMgrIns.GetRoleList().Count; i ++)
		{
			this.PVPMgrIns.GetRoleList()[i].GetComponent<Skill>().UpdateEffectDisplay();
		}
	}
    #endregion
}
