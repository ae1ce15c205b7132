/*
 * Drives one basketball player's animation, movement and ball handling in a command-driven match.
 * When isUpdateAction is set and no skill or half-time pause is running, Update calls OnUpdataCmd,
 * which reads SkillStatus, ActionState, HoldingBallStatus and CurPos/EndPos and picks a clip, an
 * iTween move or a wait. SetAnimation cross-fades the clip and raises one-shot isOn* flags; the
 * matching handlers (OnShotBall, OnPassBall, OnCatchBall and the others) clear them and then move
 * the shared ball between players and the Ball component. Completion comes back through
 * IsActionFinish: from OnAnimationFinished, from iTween's oncomplete callbacks, or from the
 * deferred stance change in Update. Scores, play records, effects and the holder id live on the
 * shared PVPManager instance, so every player writes into the same tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds an Animation component when this script is attached, so the GetComponent call in
/// getRoleAnimationAssemble finds one.
/// </summary>
[RequireComponent (typeof (Animation))]
//角色类
public class Player : MonoBehaviour {
    /// <summary>
    /// Camera hook that receives which camera animation to play and this player's transform.
    /// OnUpdataCmd raises it for shots, passes, jump balls and dribbling moves.
    /// </summary>
    public delegate void CameraControlHandle(CameraAnimEnum anim , Transform trans);
    /// <summary>
    /// Static, so one subscriber list is shared by every player. Each raise site checks for null
    /// first, so nothing happens when no camera has subscribed.
    /// </summary>
    public static event CameraControlHandle OnCamreaControl;

    /// <summary>
    /// Serve-wait state. OnUpdataCmd sets SERVE_BALL when a holder has no move to make but does not
    /// yet own the ball. OnUpdate clears it once PVPManager's HoldBall_ID equals this RoleID.
    /// </summary>
    private enum ActionWaitEnum
    {
        ACTION_WAIT_NULL=0,
        ACTION_WAIT_SERVE_BALL,
        ACTION_WAIT_MAX
    }
    public Transform RoleShaown;        //分出来与角色动作一致的模型放阴影
    private Transform m_InsRoleShadow;  //实例化的角色阴影
    private ActionWaitEnum _actionWait=ActionWaitEnum.ACTION_WAIT_NULL;

    /// <summary>
    /// SetAnimation raises each isOn* flag when a matching clip starts. Its handler clears the flag
    /// before it acts, so each handler acts at most once per clip start.
    /// </summary>
    private bool isOnJumpBall = false;
    private bool isOnShotBall = false;
    private bool isOnDunkBall = false;
    private bool isOnCrossOver = false;
    private bool isOnCapRight = false;
    private bool isOnStealBall = false;
    private bool isOnRboundBall = false;
    private bool isOnPassBall = false;
    /// <summary>
    /// Shared by three handlers. SetAnimation raises it for n_Steal_Right, n_Block_1 and
    /// n_Stand_Fastpass_Front. Whichever of OnCatchBall, OnRboundBall or OnStealBall runs first
    /// clears it, so only that one acts for that clip start.
    /// </summary>
    public bool isOnCatchBall = false;
	//记录球最后一次被动作的时间
	public int RecordNum = 0;


    /// <summary>
    /// Both singletons are fetched once in Awake. PVPMgrIns holds the ball, scores, effects and
    /// holder id shared by all players.
    /// </summary>
    PVPManager PVPMgrIns;
    SkillManager SkillMgrIns;
    /// <summary>
    ///  一方策略更新成功时=true  让双方对应的球员开始走位
    /// </summary>
	public bool isUpdateAction= false;
	/// <summary>
	/// Compared with PVPMgrIns.HoldBall_ID to decide whether this player is the current ball
	/// holder.
	/// </summary>
	public int RoleID = 0;
	public bool IsHoldingBall = false;

    public EachSide MySide;                  //球员所属的队伍

    public EPlayPosition GameSystemsPos;     //在游戏中的位置信息
    public short Level = 0;

    public PLAY_SKILL_STATUS SkillStatus;  //技能状态
    public PLAY_ACTION_STATUS ActionState; //动作状态
    public ACTION_TARGET ActionTarget;     //动作传球目标
    /// <summary>
    /// HitRate is the rate used for the result, and BaseHitRate is the rate shown first. When
    /// BaseHitRate is higher, the label counts down to HitRate (see HitRateChange).
    /// </summary>
    public byte HitRate = new byte();      //投篮命中率
    public byte BaseHitRate = new byte();  //投篮命中率
    /// <summary>
    /// Bonus points added on top of the 2 or 3 in OnUpdataActionResult.
    /// </summary>
    public ushort AddedScore = new ushort();//额外得分
    public byte curMorale = new byte();  //球员当前士气   
    public PLAY_HOLDING_STATUS HoldingBallStatus;  //持球状态
    public PLAY_ACTION_RESULT ActionResult;        //动作结果
    /// <summary>
    /// Court coordinates: x maps to world x and y maps to world z, with world y fixed at 0 (see
    /// SetPosition and MoveTarget).
    /// </summary>
    public Vector2 CurPos;           //当前位置信息
    public Vector2 EndPos;         //目标位置信息

    /// <summary>
    /// Marks that this player's current action is done. Within this class it is set false only in
    /// HoldingBallByJump. Every completion path sets it true.
    /// </summary>
    public bool IsActionFinish;   //动作执行完成 
    /// <summary>
    /// Animation component
    /// </summary>
    protected Animation        _animation            = null;

    /// <summary>
    /// Get current animation clip
    /// </summary>
    protected AnimationClip    _currentAnimation     = null;

    /// <summary>
    /// Assigned in ShowShootHitRate. HitRateChange uses it, and that is safe to do only because
    /// isChangeHitRate is raised in that same method.
    /// </summary>
    private UILabel hitRatelabel;   //球员投篮命中率标签
    /// <summary>
    /// The rate currently shown. It starts at BaseHitRate and HitRateChange lowers it one point at
    /// a time.
    /// </summary>
    private byte tempHitRate = new byte();    //判断球员实际命中率的临时变量
    private bool isChangeHitRate = false;       //命中率是否需要变化
    /// <summary>
    /// Set when the break skill attaches the crossover effect. OnMoveFinish clears it and detaches
    /// the effect.
    /// </summary>
    private bool isCrossoverActive = false; //连续过人特效
    /// <summary>
    /// Set when the dizziness effect is attached to the head. The next non-skill command clears it
    /// and detaches the effect.
    /// </summary>
    private bool isDizzinessActive = false; //打晕特效
    /// <summary>
    /// Records that the dribble sound was started, so the first non-dribble clip that follows stops
    /// it.
    /// </summary>
    private bool isDribbling = false;       //判断是否在运球过程中。。。

    /// <summary>
    /// roleModel is this transform and serves as the parent for the crossover effect. roleHead is
    /// the parent for the dizziness effect.
    /// </summary>
    private Transform roleModel;          //角色模型
    private Transform roleSpine;          //角色模型上的脊椎节点
    private Transform roleHead;           //角色模型上的头节点

    private DataManager dataMgrIns = null;
    /// <summary>
    /// When true, Update polls IsAnimating and calls OnAnimationFinished once the clip stops.
    /// SetAnimation sets it for non-looping clips.
    /// </summary>
    private bool isAutoSetFinished = false;
    /// <summary>
    /// Raised by OnMoveFinish. Update applies the idle stance only once isAllowedChangeAction is
    /// true, so a running non-looping clip is not cut off.
    /// </summary>
    private bool bToChangeAction = false;

    /// <summary>
    /// Both timers add Time.deltaTime. The first sets a 0.3 s delay before any drop, and the second
    /// spaces the one-point drops 0.05 s apart.
    /// </summary>
    private float hitRateChangeTime = new float();   //命中率变化的时间
    private float hitRateHideTime = new float();    //命中率渐变显示的时间

    /// <summary>
    /// Serve spots sit at z = ±14.8 and hoops at z = ±12. The offense side serves from
    /// DefenceServePos (z = 14.8) and attacks OffenceDunkPos (z = -12).
    /// </summary>
    private Vector3 DefenceServePos = new Vector3(-3.5f, 0, 14.8f);    //发球位置
    private Vector3 OffenceServePos = new Vector3(3.5f, 0, -14.8f);
    private Vector3 DefenceDunkPos = new Vector3(-0.023f, 0, 12f);     //篮框位置
    private Vector3 OffenceDunkPos = new Vector3(-0.023f, 0, -12f);
    /// <summary>
    /// True while a looping clip plays. SetAnimation makes it false for a non-looping clip, and
    /// OnAnimationFinished makes it true again.
    /// </summary>
    private bool isAllowedChangeAction = true;      //是否允许切换动作


    /// <summary>
    /// Marks position and side as unassigned. Unity applies serialized field values after
    /// construction, so those override these defaults.
    /// </summary>
    public Player() {
        GameSystemsPos = EPlayPosition.postion_null;
        IsHoldingBall = false;
        MySide = EachSide.Max_Side;
    }

    //是否需要移动到目标位置
    private bool IsNeedMove()
    {
        // Unity's Vector2 inequality treats almost equal positions as equal, so tiny float
        // differences don't trigger a move.
        return CurPos != EndPos;
    }


    //动画播放状态
    public bool IsAnimating {
        get{
            // True while any clip plays on the component. Update relies on this to detect the end
            // of a non-looping clip.
            return _animation.isPlaying;
        }
    }

    /// <summary>
    /// Do some initialize job here
    /// </summary>
    private void Awake()
    {
        PVPMgrIns = PVPManager.GetInstance();
        SkillMgrIns = SkillManager.GetInstance();

        roleModel = transform;
        // Both lookups follow the Bip01 rig hierarchy. FindChild returns null when a path is
        // absent.
        roleSpine = transform.FindChild("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2");
        roleHead = transform.FindChild("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");

        // Looks up the scene object by its exact name.
        dataMgrIns = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        getRoleAnimationAssemble();
    }

    //获得角色动作组件
    public void getRoleAnimationAssemble(){
		_animation = this.GetComponent<Animation>();	
	}

    /// <summary>
    /// Set player's  direction 
    /// </summary>
    /// <param name="vecDirection">direction vector3</param>
    public void SetDirection(Vector3 vecDirection){
        // Normalizing keeps the forward vector at unit length. Only the direction of the argument
        // matters.
        Vector3 direction = vecDirection.normalized;
        transform.forward = new Vector3(direction.x, direction.y, direction.z);
    }	

    /// <summary>
    /// Set the animation of player	
    /// </summary>
    /// <param name="animname">animation's name to be played</param>
    private void SetAnimation( string animname ) {

        // Maps clip names to handler flags; clips not listed raise none. For example,
        // b_Stand_Pass_Serve raises isOnPassBall, so OnPassBall later throws the ball to
        // GetActionTarget.
        switch (animname)
        {
            case "n_Block_2":
                isOnJumpBall = true;
                break;
            case "b_Stand_Jumpshot_Short":
                isOnShotBall = true;
                break;
            case "b_Stand_Dunk_Two_1":
            case "b_Stand_Dunk_Two_2":
            case "b_Stand_Dunk_F01":
            case "b_Stand_Dunk_B01":
                isOnDunkBall = true;
                break;
            case "n_Cap_Right":
                isOnCapRight = true;
                break;
            case "n_Steal_Right":
            case "n_Block_1":
            case "n_Stand_Fastpass_Front":
                isOnCatchBall = true;
                break;
            case "b_Stand_Pass_Chest":
            case "b_Stand_Pass_Serve":
            case "b_Stand_Allyoop_Pass":
            case "b_Stand_Pass_Overhead_Right":
                isOnPassBall = true;
                break;
            case "b_Through_Crossover_Right":
                isOnCrossOver = true;
                break;
            default:
                break;

        }


        // Kept only for the log messages in OnAnimationFinished and Update.
        _currentAnimation = _animation[animname].clip;
        // Rewinding to 0 makes a repeat of the same clip play from its start instead of continuing
        // from where it was.
        _animation[animname].time = 0;                                  

        _animation.CrossFade(animname, 0.1f); 
        // Only looping clips allow an immediate change of action. A non-looping clip blocks
        // changes until OnAnimationFinished. The crossover clip is left out of auto-finishing
        // because OnCrossOver re-runs OnUpdataCmd, which reports completion itself through the
        // move path.
        switch (_animation[animname].clip.wrapMode)
        {                                                         //判断播放方式,播放方式为Loop的动作才允许切换动作指令
            case WrapMode.Loop:
                isAllowedChangeAction = true;
                 break;
            default:
                isAllowedChangeAction = false;
                if (animname == "b_Through_Crossover_Right")
                {           //激流勇进动作外层自动回调处理
                    isAutoSetFinished = false;
                }
                else
                {
                    isAutoSetFinished = true;
                }
                break;
        }

		// The dribble sound starts with either dribble clip. isDribbling records this so a later
		// non-dribble clip stops the sound.
		if (animname == "b_Run_Dribble_Right" || animname == "b_Stand_Dribble_Right")
		{
            UnityHelp.PlaySound(PVPMgrIns.PvpUiCamera, "sfx_dribble", false, true, true);		//运球音效
			isDribbling= true;
		}
		else if (isDribbling)
		{
			isDribbling = false;
			
			// Returns early if there is no UI camera. Nothing else follows in the method, so only
			// the sound cleanup is skipped.
			if (PVPMgrIns.PvpUiCamera == null)
				return;

			AudioSource[] audioSources = PVPMgrIns.PvpUiCamera.GetComponents<AudioSource>();

            if(audioSources != null)
            {
                // Every AudioSource on the UI camera whose clip is named sfx_dribble is stopped
                // and its component destroyed.
                for (int i = 0; i < audioSources.Length; ++i)
                {
                    if(audioSources[i].clip.name == "sfx_dribble")
                    {
                        audioSources[i].Stop();

                        Destroy(audioSources[i]);
                    }
                }
            }
		}
    }

    /// <summary>
    /// Reached from Update when a polled non-looping clip stops. It both marks the action done and
    /// unblocks the deferred stance change in Update.
    /// </summary>
    public void OnAnimationFinished(){
        Debug.LogWarning("OnAnimationFinished ： ID = " + RoleID + " 的球员处理动画 :" + _currentAnimation.name + " 结束事件  Time.time = "+ Time.time);
        IsActionFinish = true;
        // 动作结束后，便允许修改
        isAllowedChangeAction = true;
    }

    /// <summary>
    /// Jump-ball resolution for the n_Block_2 clip. The jumper whose side holds the ball plays the
    /// fast-pass catch, which raises isOnCatchBall so OnCatchBall attaches the ball. Otherwise, the
    /// first non-holder to get here sets PVPMgrIns.jumpball, and that guard makes only one player
    /// send the ball to the holder.
    /// </summary>
    private void OnJumpBall() {
        if (isOnJumpBall) {
            isOnJumpBall = false;
            if(HoldingBallStatus == PLAY_HOLDING_STATUS.PLAY_HOLDING)                //持球人方发球
            {
                HoldingBallByJump();
                PVPMgrIns.Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
            }
            else if (!PVPMgrIns.jumpball)
            {
                PVPMgrIns.jumpball = true;
                PVPMgrIns.Ball.GetComponent<Ball>().JumpBall_RunToPlayer(PVPMgrIns.GetHoldingBallObj());
            }
        }
    }

    public void OnShootBallFinish()
    {
        // Resets the shared holder id to 0 once a shot is finished.
        PVPMgrIns.HoldBall_ID = 0;
    }

	/// <summary>
	/// Example: pos (2, 5) places the player at world (2, 0, 5) and stores it as CurPos.
	/// </summary>
	public void SetPosition(Vector2 pos){
		CurPos = pos;	
		Vector3 position = new Vector3(pos.x, 0, pos.y);	
		transform.position = position;
	}

	/// <summary>
	/// bDibble marks this player as the holder before the move. iTween moves at 5.2 units per
	/// second, so a 10.4-unit run takes 2 s. OnMoveStart picks the run clip and OnMoveFinish,
	/// called on this object, requests the idle stance.
	/// </summary>
	public void MoveTarget(bool bDibble){

		Vector3 positionEnd = new Vector3(EndPos.x, 0, EndPos.y);	

        if (bDibble)
			PVPMgrIns.HoldBall_ID = RoleID;
		transform.LookAt (positionEnd);
		Hashtable arg = new Hashtable ();
        arg.Add("position", positionEnd);
        arg.Add("speed", 5.2f);
        arg.Add("onstart", "OnMoveStart");
        arg.Add("easeType", iTween.EaseType.linear);
        arg.Add("oncomplete", "OnMoveFinish");
        arg.Add("completetarget", this.gameObject);
		iTween.MoveTo (gameObject, arg);

		// The floor sound plays once, as the dribbling run starts.
		if(bDibble)
            UnityHelp.PlaySound(PVPMgrIns.PvpUiCamera, "sfx_floor", false, false, false);
	}

    /// <summary>
    /// Faces the target through the forward vector, then runs at the same 5.2 speed. No
    /// completetarget is given, so iTween sends OnDefendMoveFinish to the moving object itself.
    /// </summary>
    public void DefendMove()
    {
        Vector3 positionEnd = new Vector3(EndPos.x, 0, EndPos.y);
       
        Vector3 orient = positionEnd - transform.position;
        transform.forward = orient.normalized;
        Hashtable arg = new Hashtable();
        arg.Add("position", positionEnd);
        arg.Add("speed", 5.2f);
        arg.Add("onstart", "OnMoveStart");
        arg.Add("easeType", iTween.EaseType.linear);
        arg.Add("oncomplete", "OnDefendMoveFinish");
        iTween.MoveTo(gameObject, arg);
    }

    /// <summary>
    /// Marks the move done, turns to face the opponent at the same position on the other side, then
    /// picks a guarding stance: n_Stand_De_2 when IsLookAtHoldingBallPos holds for this position,
    /// otherwise n_Stand_De_1. A side that is neither offense nor defence skips the turn.
    /// </summary>
    private void OnDefendMoveFinish() {
        IsActionFinish = true;							//换动作前设置完成动作标志
        if (MySide == EachSide.Defence_Side)
        {
            GameObject gb = PVPMgrIns.GetGameObject(EachSide.Offense_Side, GameSystemsPos);
            if (gb != null)
                transform.LookAt(gb.transform.position);
        }
        if (MySide == EachSide.Offense_Side)
        {
            GameObject gb = PVPMgrIns.GetGameObject(EachSide.Defence_Side, GameSystemsPos);
            if (gb != null)
                transform.LookAt(gb.transform.position);
        }
        if (PVPMgrIns.IsLookAtHoldingBallPos(GameSystemsPos))
        {
            SetAnimation("n_Stand_De_2");
        }
        else
        {
            SetAnimation("n_Stand_De_1");
        }
    }
	
	/// <summary>
	/// The offense side heads to DefenceServePos (-3.5, 0, 14.8) and any other side to
	/// OffenceServePos. The move uses a fixed 1 s duration, so longer distances are covered faster.
	/// OnMoveServeFinish then runs the serve.
	/// </summary>
	void MoveServePos(){
        Vector3 position = Vector3.zero;
        if (MySide == EachSide.Offense_Side)
        {
            position = DefenceServePos;
        }
        else
        {
            position = OffenceServePos;
        }
        transform.LookAt(position);
        Hashtable arg = new Hashtable();
        arg.Add("position", position);
        arg.Add("time", 1f);
        arg.Add("easeType", iTween.EaseType.linear);
        arg.Add("onstart", "OnMoveServeStart");
        arg.Add("oncomplete", "OnMoveServeFinish");
        arg.Add("completetarget", this.gameObject);
        iTween.MoveTo(this.gameObject, arg);
	}

	/// <summary>
	/// Chooses the run clip when an iTween move starts. A holder gets the dribble run, which also
	/// starts the dribble sound in SetAnimation.
	/// </summary>
	public void OnMoveStart(){
        //判断球员是否持球,持球与不持球的跑步动作不一样
        if (HoldingBallStatus == PLAY_HOLDING_STATUS.PLAY_HOLDING)
        {
            PVPMgrIns.Ball.transform.position = new Vector3(0, 0, 0);
            SetAnimation("b_Run_Dribble_Right");
        }
        else
        {
            SetAnimation("n_Run");
        }
    }
    public void OnMoveServeStart()
    {
        SetAnimation("n_Run");
    }

    //移动到发球位置后发球
    public void OnMoveServeFinish()
    {
        // Order matters. The ball must be on the hand before the pass clip raises isOnPassBall,
        // because that flag's handler throws the ball. Facing the target comes before the pass so
        // the throw aims at the teammate.
        PickBallToPass();
        OnServeLookAt();
        PassBallToTeamer();
    }

    //发球时面向传球目标
    private void OnServeLookAt()
    {
        // Turns toward the teammate named by ActionTarget. Any other value leaves the facing
        // unchanged.
        switch (ActionTarget)
        {
            case ACTION_TARGET.ACTION_TARGET_PG: transform.LookAt(PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_pg).transform.position); break;
            case ACTION_TARGET.ACTION_TARGET_PF: transform.LookAt(PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_pf).transform.position); break;
            case ACTION_TARGET.ACTION_TARGET_SF: transform.LookAt(PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_sf).transform.position); break;
            case ACTION_TARGET.ACTION_TARGET_SG: transform.LookAt(PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_sg).transform.position); break;
            case ACTION_TARGET.ACTION_TARGET_C: transform.LookAt(PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_c).transform.position); break;
            default:
                break;
        }
    }

    /// <summary>
    /// 每帧判断更新球员动作
    /// </summary>
    void Update()
    {
        // Runs the rate countdown only after ShowShootHitRate has found that the base rate exceeds
        // the final rate.
        if (isChangeHitRate)
        {
            HitRateChange();           //球员命中率变化
        }
        if (isUpdateAction && (!SkillMgrIns.isSkillTriggering) && (!PVPMgrIns.isOnHalfTimePause))
        {
            isUpdateAction = false;
            OnUpdataCmd();                  //读取命令数据更新球员动作
        }

        // The flag is cleared first so OnAnimationFinished runs exactly once per non-looping clip.
        if (isAutoSetFinished && (false == IsAnimating))
        {
            isAutoSetFinished = false;
            OnAnimationFinished();
        }
        // Deferred stance after a move. While a non-looping clip still plays, this logs and
        // returns each frame, keeping the request pending. Once allowed, a player not on the
        // offense side guards with De_2 or De_1, an offense holder dribbles in place, and any
        // other offense player takes De_1.
        if (bToChangeAction)
        {
			if (!isAllowedChangeAction){
				Debug.LogWarning("球员ID: " + RoleID + " 当前动作：" + _currentAnimation.name + "还未完成！不能切换动作！");
				return;
			}else{
				Debug.LogWarning("球员ID: " + RoleID + " 当前动作：" + _currentAnimation.name + "完成！切换动作操作！");
				bToChangeAction = false;
	            IsActionFinish = true;
	            EachSide holdSide = PVPMgrIns.GetCurOffense();
	            if (MySide != holdSide)
	            {
	                if (PVPMgrIns.IsLookAtHoldingBallPos(GameSystemsPos))
	                {
	                    SetAnimation("n_Stand_De_2");
	                }
	                else
	                {
	                    SetAnimation("n_Stand_De_1");
	                }
	            }
	            else if(HoldingBallStatus == PLAY_HOLDING_STATUS.PLAY_HOLDING)
	            {
	                SetAnimation("b_Stand_Dribble_Right");
	            }
	            else
	            {
	                SetAnimation("n_Stand_De_1");
	            }
	            return;
			}
        }
    }


    /// <summary>
    /// 动作移动完毕的判断
    /// </summary>
    public void OnMoveFinish()
    {
		// Only requests the stance change. Update performs it once the current clip permits.
		bToChangeAction = true;

        if (isCrossoverActive)
        {
            isCrossoverActive = false;
            PVPMgrIns.fxRoleCrossover.SetActive(false);
            PVPMgrIns.fxRoleCrossover.transform.parent = null;
        }
    }
    //球员发球
    public void HoldingBallByJump()
    {
        // Marks the action as running, then plays the fast-pass catch. That clip raises
        // isOnCatchBall, so OnCatchBall attaches the ball.
        IsActionFinish = false;							//换动作前设置完成动作标志
        SetAnimation( "n_Stand_Fastpass_Front" );
    }

    /// <summary>
    /// 捡球到可以执行传球（发球）动作
    /// </summary>
    private void PickBallToPass()
    {
        // Parenting the ball to Bone01 at local origin makes it follow the hand bone as the pass
        // clip plays.
        PVPMgrIns.Ball.transform.parent = transform.FindChild("Bone01");
        PVPMgrIns.Ball.transform.localPosition = new Vector3(0, 0, 0);
        PVPMgrIns.Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
        //显示球员光效和姓名
        ShowPlayerName(transform);
    }


    /// <summary>
    /// Places the starting formation by position, relative to the parent. Each defender shares its
    /// opponent's x value, with z mirrored (for example, offense pg at z = 3 and defence pg at z =
    /// -3), except the center at z = 0 versus -1. A position not listed, such as postion_null,
    /// keeps its placement.
    /// </summary>
    void Start(){						
		IsActionFinish = true;							//换动作前设置完成动作标志
        if(MySide == EachSide.Offense_Side)
            switch (GameSystemsPos){
                case EPlayPosition.postion_pf:
                    transform.localPosition = new Vector3(3.5f, 0, 1f);
                    transform.localRotation = new Quaternion(transform.localRotation.x, transform.localRotation.y + 180, transform.localRotation.z, transform.localRotation.w);
                break;
                case EPlayPosition.postion_c:
                    transform.localPosition = new Vector3(-0.5f, 0, 0);
                    transform.localRotation = new Quaternion(transform.localRotation.x, transform.localRotation.y + 180, transform.localRotation.z, transform.localRotation.w);
                break;
                case EPlayPosition.postion_sf:
                    transform.localPosition = new Vector3(-4.5f, 0, 1f);
                    transform.localRotation = new Quaternion(transform.localRotation.x, transform.localRotation.y + 180, transform.localRotation.z, transform.localRotation.w);
                break;
                case EPlayPosition.postion_sg:
                    transform.localPosition = new Vector3(-2.5f, 0, 3f);
                    transform.localRotation = new Quaternion(transform.localRotation.x, transform.localRotation.y + 180, transform.localRotation.z, transform.localRotation.w);
                break;
                case EPlayPosition.postion_pg:
                    transform.localPosition = new Vector3(1.5f, 0, 3f);
                    transform.localRotation = new Quaternion(transform.localRotation.x, transform.localRotation.y + 180, transform.localRotation.z, transform.localRotation.w);
                break;
            }
        else
            switch (GameSystemsPos) {
                case EPlayPosition.postion_pf:
                    transform.localPosition = new Vector3(3.5f, 0, -1f);
                break;
                case EPlayPosition.postion_c:
                    transform.localPosition = new Vector3(-0.5f, 0, -1f);
                break;		
                case EPlayPosition.postion_sf:
                    transform.localPosition = new Vector3(-4.5f, 0, -1f);
                break;
                case EPlayPosition.postion_sg:
                    transform.localPosition = new Vector3(-2.5f, 0, -3f);
                break;
                case EPlayPosition.postion_pg:
                    transform.localPosition = new Vector3(1.5f, 0, -3f);
                break;
            }
	}

	void OnDestroy(){
	}

    /// <summary>
    /// Polled from outside this class. It releases the serve wait, and marks the action done, once
    /// this player has become the holder.
    /// </summary>
    public void OnUpdate()
    {
        switch (_actionWait)
        {
            case ActionWaitEnum.ACTION_WAIT_SERVE_BALL://发球等待
                if (PVPMgrIns.HoldBall_ID == RoleID)				//发球前置球员站位
                {
					IsActionFinish=true;//换动作前设置完成动作标志
                    _actionWait = ActionWaitEnum.ACTION_WAIT_NULL;
                }
                break;
        }
	}

    void FixedUpdate()
    {
        
       
    }

	//显示球员光效和姓名
	void ShowPlayerName(Transform _transform){
		// Restarts the name fade-in from its start, shows the name panel, then attaches the holder
		// glow.
		_transform.FindChild("NamePanel/Lb_Name").GetComponent<TweenAlpha>().ResetToBeginning ();
		_transform.FindChild("NamePanel/Lb_Name").GetComponent<TweenAlpha>().enabled = true;
		_transform.FindChild("NamePanel/Lb_Name").gameObject.SetActive (true);
		_transform.FindChild("NamePanel").gameObject.SetActive (true);

        ShowHoldBallPlayerEffect(_transform);
	}

    //显示出手球员姓名的命中率
    void ShowShootHitRate(Transform _transform)
    {
        //球员命中率（临时表中的数据）为0时，不显示命中率
        if (BaseHitRate == 0 || HitRate == 0)
            return;
        hitRatelabel = _transform.FindChild("NamePanel/Lb_HitRate").GetComponent<UILabel>();
        tempHitRate = BaseHitRate;
        hitRatelabel.text = tempHitRate.ToString() + "%";
        //如果基础命中率比最终用于结算的命中率要高时，让球员的命中率显示为渐变效果
        if (BaseHitRate > HitRate)
        {
            isChangeHitRate = true;
        }
        _transform.FindChild("NamePanel/Lb_HitRate").GetComponent<TweenAlpha>().ResetToBeginning();
        _transform.FindChild("NamePanel/Lb_HitRate").GetComponent<TweenAlpha>().enabled = true;
        _transform.FindChild("NamePanel/Lb_HitRate").gameObject.SetActive(true);
        _transform.FindChild("NamePanel").gameObject.SetActive(true);
    }

    //球员命中率渐变处理
    void HitRateChange()
    {
        //在球员显示其动态命中率时，停止命中率的降低
        hitRateChangeTime += Time.deltaTime;
        if (hitRateChangeTime < 0.3f)
            return;
        hitRateHideTime += Time.deltaTime;
        if (hitRateHideTime < 0.05f)
            return;
        hitRateHideTime = 0;
        tempHitRate--;
        hitRatelabel.text = tempHitRate.ToString() + "%";
        if (tempHitRate <= HitRate)
        {
            isChangeHitRate = false;
        }
    }


    //加载持球球员光效
    IEnumerator LoadHoldBallPlayerEffect(Transform _transform)
    {
        // Loads the asset bundle only if the effect is not already available, and waits for it
        // through the yield. The new instance starts hidden, is queued in ToBeDestroyedList, and
        // is then placed by ShowHoldBallPlayerEffect.
        if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Role_Start"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Role_Start", "effect/FX_Role_Start.unity3d", false));
        }

        PVPMgrIns.fxRoleHoldBall = Instantiate(AssetsManager.GetInstance().GetObject("FX_Role_Start", string.Empty),
                new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)
                ) as GameObject;
        PVPMgrIns.fxRoleHoldBall.SetActive(false);
        PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxRoleHoldBall);

        ShowHoldBallPlayerEffect(_transform);
    }

    //显示持球球员光效
    void ShowHoldBallPlayerEffect(Transform _transform)
    {
        // When no glow exists yet, this starts the loader coroutine and returns. The loader calls
        // this method again once the instance is ready.
        if (PVPMgrIns.fxRoleHoldBall == null)
        {
            Debug.LogError("显示持球球员光圈特效失败：ShowHoldBallPlayerEffect() PVPMgrIns.fxRoleHoldBall == null ,重新加载特效");
            StartCoroutine(LoadHoldBallPlayerEffect(_transform));
            return;
        }

        // Reparents the one shared glow to this player, at unit scale and zero local offset, so it
        // moves from the previous holder.
        PVPMgrIns.fxRoleHoldBall.transform.parent = _transform;
        PVPMgrIns.fxRoleHoldBall.transform.localScale = Vector3.one;
        PVPMgrIns.fxRoleHoldBall.transform.localPosition = Vector3.zero;
        PVPMgrIns.fxRoleHoldBall.SetActive(true);
    }

    //显示球员扣篮特效
    void ShowDunkPlayerEffect(Transform _transform)
    {
        // Hides any leftover dunk-end effect. The six start particles are all-or-nothing: if any
        // one is null, none are attached or shown.
        if (PVPMgrIns.fxDunkEnd != null)
        {
            PVPMgrIns.fxDunkEnd.SetActive(false);
        } 
        
        if (PVPMgrIns.fxDunkStartParticleHips == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleHead == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleFootLeft == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleFootRight == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleHandLeft == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleHandRight == null)
        {
            return;
        }

        // Attaches each particle to a bone found by name, then zeroes its local offset so it sits
        // on that bone.
        PVPMgrIns.fxDunkStartParticleHips.transform.parent = _transform.Find("Bip01");
        PVPMgrIns.fxDunkStartParticleHead.transform.parent = _transform.Find("Bip01 Head");
        PVPMgrIns.fxDunkStartParticleFootLeft.transform.parent = _transform.Find("Bip01 L Foot");
        PVPMgrIns.fxDunkStartParticleFootRight.transform.parent = _transform.Find("Bip01 R Foot");
        PVPMgrIns.fxDunkStartParticleHandLeft.transform.parent = _transform.Find("Bip01 L Hand");
        PVPMgrIns.fxDunkStartParticleHandRight.transform.parent = _transform.Find("Bip01 R Hand");

        PVPMgrIns.fxDunkStartParticleHips.transform.localScale = Vector3.one;
        PVPMgrIns.fxDunkStartParticleHead.transform.localScale = Vector3.one;
        PVPMgrIns.fxDunkStartParticleFootLeft.transform.localScale = Vector3.one;
        PVPMgrIns.fxDunkStartParticleFootRight.transform.localScale = Vector3.one;
        PVPMgrIns.fxDunkStartParticleHandLeft.transform.localScale = Vector3.one;
        PVPMgrIns.fxDunkStartParticleHandRight.transform.localScale = Vector3.one;

        PVPMgrIns.fxDunkStartParticleHips.transform.localPosition = Vector3.zero;
        PVPMgrIns.fxDunkStartParticleHead.transform.localPosition = Vector3.zero;
        PVPMgrIns.fxDunkStartParticleFootLeft.transform.localPosition = Vector3.zero;
        PVPMgrIns.fxDunkStartParticleFootRight.transform.localPosition = Vector3.zero;
        PVPMgrIns.fxDunkStartParticleHandLeft.transform.localPosition = Vector3.zero;
        PVPMgrIns.fxDunkStartParticleHandRight.transform.localPosition = Vector3.zero;

        SetDunkPlayerEffectVisible(true);
    }

    void SetDunkPlayerEffectVisible(bool isVisible)
    {
        // Applies the same all-or-nothing guard as ShowDunkPlayerEffect before switching all six
        // particles.
        if (PVPMgrIns.fxDunkStartParticleHips == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleHead == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleFootLeft == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleFootRight == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleHandLeft == null)
        {
            return;
        }

        if (PVPMgrIns.fxDunkStartParticleHandRight == null)
        {
            return;
        }

        PVPMgrIns.fxDunkStartParticleHips.SetActive(isVisible);
        PVPMgrIns.fxDunkStartParticleHead.SetActive(isVisible);
        PVPMgrIns.fxDunkStartParticleFootLeft.SetActive(isVisible);
        PVPMgrIns.fxDunkStartParticleFootRight.SetActive(isVisible);
        PVPMgrIns.fxDunkStartParticleHandLeft.SetActive(isVisible);
        PVPMgrIns.fxDunkStartParticleHandRight.SetActive(isVisible);
    }


    //具体的操作逻辑
    public void OnUpdataCmd()
    {
        // A pending skill takes precedence over ActionState, and the method returns after handling
        // it. The break skill resets both SkillStatus and ActionState to NULL, so the re-run from
        // OnCrossOver falls through to the default movement branch.
        if (SkillStatus > PLAY_SKILL_STATUS.PLAY_SKILL_NULL)
        {
            switch (SkillStatus)
            {
                case PLAY_SKILL_STATUS.PLAY_SKILL_BREAK:
                    PVPMgrIns.fxRoleCrossover.transform.parent = this.roleModel;
                    PVPMgrIns.fxRoleCrossover.transform.localPosition = Vector3.zero;
                    PVPMgrIns.fxRoleCrossover.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    PVPMgrIns.fxRoleCrossover.transform.localScale = Vector3.one;
                    PVPMgrIns.fxRoleCrossover.SetActive(true);
                    isCrossoverActive = true;
                    SetAnimation("b_Through_Crossover_Right");
                    SkillStatus = PLAY_SKILL_STATUS.PLAY_SKILL_NULL;
                    ActionState = PLAY_ACTION_STATUS.PLAY_ACTION_NULL;
                    break;
                case PLAY_SKILL_STATUS.PLAY_SKILL_GIDDY:
                    PVPMgrIns.fxRoleDizziness.transform.parent = roleHead;
                    PVPMgrIns.fxRoleDizziness.transform.localPosition = Vector3.zero;
                    PVPMgrIns.fxRoleDizziness.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    PVPMgrIns.fxRoleDizziness.transform.localScale = Vector3.one;
                    PVPMgrIns.fxRoleDizziness.SetActive(true);
                    isDizzinessActive = true;

                    SetAnimation("n_Stand_De_1");
                    IsActionFinish = true;
                    break;
            }
            return;
        }

        // The dizziness effect is removed on the first command that carries no skill.
        if(isDizzinessActive)
        {
            isDizzinessActive = false;
            PVPMgrIns.fxRoleDizziness.SetActive(false);
            PVPMgrIns.fxRoleDizziness.transform.parent = null;
        }

        switch (ActionState)
        {
            case PLAY_ACTION_STATUS.PLAY_ACTION_SHOOTBASKET:
			case PLAY_ACTION_STATUS.PLAY_ACTION_REBOUND_MYSELF:
				// Shots and self-rebounds both face this side's attacking hoop. IsNeedMove only
				// logs here; no move is made. The score is applied by OnUpdataActionResult as the
				// clip starts, and the clip raises isOnShotBall for the ball release.
				if(MySide==EachSide.Offense_Side)
                {
					transform.LookAt (OffenceDunkPos);
				}else{
					transform.LookAt (DefenceDunkPos);
				}

                bool needShoot = IsNeedMove();
                if (needShoot == true)
                {
                    Debug.Log(RoleID + " 投篮需要移动哦");
                }

                PVPMgrIns.shotCameraMode = true;
                Debug.Log(RoleID + " 投篮了哦" + Time.fixedTime.ToString());
                //显示球员的实时命中率
                ShowShootHitRate(transform);
                SetAnimation("b_Stand_Jumpshot_Short");
                OnUpdataActionResult();
                if (OnCamreaControl != null) {
                    OnCamreaControl(CameraAnimEnum.eCameraAnimEnum_ShotBall,this.transform);
                }
                break;
            case PLAY_ACTION_STATUS.PLAY_ACTION_DUNK:
                //显示球员扣篮光效
                ShowDunkPlayerEffect(transform);
				// Slides to the hoop over 0.8 s while a random dunk clip plays. Random.Range with
				// an int maximum excludes that maximum, so with 4 clips the index is 0 to 3.
				if(MySide == EachSide.Offense_Side)
                {
                    PVPMgrIns.dunkBackBoardEffectPos = BackBoardEffectPosEnum.PlayInRightPoint;
					transform.LookAt(OffenceDunkPos);
                    iTween.MoveTo(gameObject, OffenceDunkPos, 0.8f);
				}else{
                    PVPMgrIns.dunkBackBoardEffectPos = BackBoardEffectPosEnum.PlayInLeftPoint;
					transform.LookAt(DefenceDunkPos);
                    iTween.MoveTo(gameObject, DefenceDunkPos, 0.8f);
               }
                PVPMgrIns.dunkCameraMode = true;

                Debug.Log(RoleID + "扣篮了哦");

                int Rand = UnityEngine.Random.Range(0, InitAnimation.GetInstance().GetDunkBallActionList.Count);
                SetAnimation(InitAnimation.GetInstance().GetDunkBallActionList[Rand].ToString());
                OnUpdataActionResult();
                break;
			// Rebounds and catches do nothing here; the ball's arrival triggers the player's clip.
			case PLAY_ACTION_STATUS.PLAY_ACTION_REBOUND:
				Debug.Log(RoleID + " OnUpdataCmd : 篮板球，等待篮板球反弹后执行动作");
				break;
            case PLAY_ACTION_STATUS.PLAY_ACTION_CATCH:
                Debug.Log(RoleID + " OnUpdataCmd :接球，等待篮球运行到接球者位置后执行动作");
                break;
			case PLAY_ACTION_STATUS.PLAY_ACTION_PASSING:
                Debug.Log(RoleID + " 传球");
                //实施传球
                PassBallToTeamer();
                if (OnCamreaControl != null) {
                    OnCamreaControl(CameraAnimEnum.eCameraAnimEnum_PassBall,this.transform);
                }
                break;
            case PLAY_ACTION_STATUS.PLAY_ACTION_SERVE:
                Debug.Log(RoleID + " 底线传球");
                MoveServePos();
                break;
            case PLAY_ACTION_STATUS.PLAY_ACTION_CAP:
                Debug.Log(RoleID + " 盖帽了");
                // Turns toward the shooter, then plays the block clip; OnCapAnimation also hides
                // the dunk particles.
                Player shotObj = PVPMgrIns.GetShotPlayer();
                transform.LookAt(shotObj.transform.position);
                OnCapAnimation();
                break;
            case PLAY_ACTION_STATUS.PLAY_ACTION_JUMPBALL:
                Debug.Log(RoleID + " 开局跳球了");
                SetAnimation("n_Block_2");
                if (OnCamreaControl != null) {
                    OnCamreaControl(CameraAnimEnum.eCameraAnimEnum_JumpBall,this.transform);
                }
                break;
            case PLAY_ACTION_STATUS.PLAY_ACTION_BREAK:
				// Uses the player's own height in place of the ball's, so the turn stays level and
				// doesn't tilt.
				transform.LookAt(new Vector3(PVPMgrIns.Ball.transform.position.x, transform.position.y, PVPMgrIns.Ball.transform.position.z));
                SetAnimation("n_Steal_Right");
                Debug.Log(RoleID + " 抢断了");
                break;
            case PLAY_ACTION_STATUS.PLAY_ACTION_JUMP_DISTURB:
                transform.LookAt(PVPMgrIns.GetShotPlayer().transform.position);
                SetAnimation("n_Jump_Disturb");
                Debug.Log(RoleID + " 起跳干扰了");
                break;
			default:
                // If the same-position opponent is shooting, this player contests and skips
                // movement. Otherwise a needed move is chosen by holding status: dribble, run or
                // defend. An unlisted status calls OnMoveFinish straight away.
                Player player = PVPMgrIns.GetPlayerFormOtherTeam(MySide, GameSystemsPos).GetComponent<Player>();
                if (player.ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_SHOOTBASKET)
                {
                    transform.LookAt(PVPMgrIns.GetShotPlayer().transform.position);
                    SetAnimation("n_Jump_Disturb");
                    Debug.Log(RoleID + " 起跳干扰了");
                    return;
                }
                //判断球员是否移动
                if (IsNeedMove() == true)
                {
                    Debug.Log(RoleID + "需要移动HoldingBallStatus = " + HoldingBallStatus);
                    switch (HoldingBallStatus)
                    {
                        case PLAY_HOLDING_STATUS.PLAY_HOLDING:
                            MoveTarget(true);
                            if (OnCamreaControl != null) {
                                OnCamreaControl(CameraAnimEnum.eCameraAnimEnum_DribbleBall,this.transform);
                            }
                            break;
                        case PLAY_HOLDING_STATUS.PLAY_HOLDING_NO:
                            MoveTarget(false);
                            break;
                        case PLAY_HOLDING_STATUS.PLAY_HOLDING_DEFEND:
                            DefendMove();
                            break;
                        default:
                            OnMoveFinish();
                            break;
                    }
                }
                else
                {
                    Debug.Log(RoleID + "不需要移动HoldingBallStatus = " + HoldingBallStatus + "   PVPMgrIns.HoldBall_ID = " + PVPMgrIns.HoldBall_ID);
                    // When no move is needed, a holder that already owns the ball is done at once.
                    // A holder without the ball waits in SERVE_BALL until OnUpdate sees the holder
                    // id change.
                    switch (HoldingBallStatus)
                    {
                        case PLAY_HOLDING_STATUS.PLAY_HOLDING:
                            if (PVPMgrIns.HoldBall_ID == RoleID)
                            {
                                IsActionFinish = true;
                            }
                            else
                                _actionWait = ActionWaitEnum.ACTION_WAIT_SERVE_BALL;
                            break;
                        case PLAY_HOLDING_STATUS.PLAY_HOLDING_NO:
                            IsActionFinish = true;
                            break;
                        case PLAY_HOLDING_STATUS.PLAY_HOLDING_DEFEND:
                            IsActionFinish = true;
                            break;
                        default:
                            OnMoveFinish();
                            break;
                    }
                }

                break;
        }
    }
    //UpdateCmd结束

    //设置球员站立动作
    public void SetPlayerStand(GameObject gb){
        // Plays the basic stand clip. The gb argument is not used.
        SetAnimation("n_Stand_De_1");
    }

    //传球
    public void PassBallToTeamer()
    {
       // Sets PassBallObj to this player so the receiver's CatchBall can face the passer. The
       // random pass clip raises isOnPassBall for the actual throw.
       transform.LookAt(GetActionTarget().transform.position);

       PVPMgrIns.PassBallObj = this.gameObject;
       int Rand = UnityEngine.Random.Range(0, InitAnimation.GetInstance().GetPassBallActionList.Count);

       SetAnimation(InitAnimation.GetInstance().GetPassBallActionList[Rand].ToString());
        Debug.Log("球员ID：" + RoleID + " 传球了：" + Time.fixedTime.ToString() + " 传球动作名称：" + InitAnimation.GetInstance().GetPassBallActionList[Rand]);
        //记录传球助攻
        PVPMgrIns.hashPlayerAssist.Clear();
        PVPMgrIns.hashPlayerAssist.Add("teamSide", MySide);
        PVPMgrIns.hashPlayerAssist.Add("playerId", RoleID);
        PVPMgrIns.theTimesWhenPassBall = PVPMgrIns.currentMatchTimes;
    }

    /// <summary>
    /// 传球后球员接球
    /// </summary>
    public void CatchBall()
    {
        // Faces the passer. The fast-pass clip raises isOnCatchBall, so OnCatchBall then takes the
        // ball.
        this.transform.LookAt(PVPMgrIns.PassBallObj.transform);
        SetAnimation("n_Stand_Fastpass_Front");
        Debug.Log("球员接球了：" + Time.fixedTime.ToString());

    }

    /// <summary>
    /// 得到球员的传球目标（队友）
    /// </summary>
    /// <returns></returns>
    public GameObject GetActionTarget()
    {
        // Returns null when ActionTarget names none of the five positions. OnPassBall checks for
        // that.
        GameObject camp=null;
        switch (ActionTarget) { 
            case ACTION_TARGET.ACTION_TARGET_PG:camp = PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_pg); break;
		    case ACTION_TARGET.ACTION_TARGET_PF:camp = PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_pf); break;
		    case ACTION_TARGET.ACTION_TARGET_SF:camp = PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_sf); break;
            case ACTION_TARGET.ACTION_TARGET_SG:camp = PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_sg); break;
            case ACTION_TARGET.ACTION_TARGET_C:camp = PVPMgrIns.GetGameObject(MySide, EPlayPosition.postion_c); break;
        }
        return camp;
    }
    
    /// <summary>
    /// 球员投篮、扣篮的结果判定
    /// </summary>
    public void OnUpdataActionResult()
    {
        // Example: a three-pointer with AddedScore 2 adds 5 to this side's score. Only the
        // SHOOTBASKET or DUNK state writes a record; other states that reach here, such as
        // REBOUND_MYSELF, add points without one. Any other result, such as a miss or a block,
        // adds nothing.
        switch (ActionResult) { 
               case PLAY_ACTION_RESULT.PLAY_RESULT_TREEPOINT:
                    if(MySide==EachSide.Offense_Side)
                    {
                        PVPMgrIns.OffenseSocre += 3;
                        PVPMgrIns.OffenseSocre += (int)AddedScore;
                    }else{
                        PVPMgrIns.DefenseSocre += 3;
                        PVPMgrIns.DefenseSocre += (int)AddedScore;
                    }
                    if (ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_SHOOTBASKET)
                    {
                        //记录单次投篮操作中球员信息
                        PVPMgrIns.hashPlayerScore.Clear();
                        PVPMgrIns.hashPlayerScore.Add("teamSide", MySide);
                        PVPMgrIns.hashPlayerScore.Add("playerId", RoleID);
                        PVPMgrIns.hashPlayerScore.Add("score", 3);
                        PVPMgrIns.hashPlayerScore.Add("addedScore", (int)AddedScore);
                    }

                    if (ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_DUNK)
                    {
                        //记录单次扣篮操作中球员信息
                        PVPMgrIns.hashPlayerDunk.Clear();
                        PVPMgrIns.hashPlayerDunk.Add("teamSide", MySide);
                        PVPMgrIns.hashPlayerDunk.Add("playerId", RoleID);
                        PVPMgrIns.hashPlayerDunk.Add("score", 3);
                        PVPMgrIns.hashPlayerDunk.Add("addedScore", (int)AddedScore);
                    }
                   break;
               case PLAY_ACTION_RESULT.PLAY_RESULT_TWOPOINT:
                    if(MySide==EachSide.Offense_Side)
                    {
                        PVPMgrIns.OffenseSocre += 2;
                        PVPMgrIns.OffenseSocre += (int)AddedScore;
                    }else{
                        PVPMgrIns.DefenseSocre += 2;
                        PVPMgrIns.DefenseSocre += (int)AddedScore;
                    }

                    if (ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_SHOOTBASKET)
                    {
                        //记录单次投篮操作中球员信息
                        PVPMgrIns.hashPlayerScore.Clear();
                        PVPMgrIns.hashPlayerScore.Add("teamSide", MySide);
                        PVPMgrIns.hashPlayerScore.Add("playerId", RoleID);
                        PVPMgrIns.hashPlayerScore.Add("score", 2);
                        PVPMgrIns.hashPlayerScore.Add("addedScore", (int)AddedScore);
                    }

                    if (ActionState == PLAY_ACTION_STATUS.PLAY_ACTION_DUNK)
                    {
                        //记录单次扣篮操作中球员信息
                        PVPMgrIns.hashPlayerDunk.Clear();
                        PVPMgrIns.hashPlayerDunk.Add("teamSide", MySide);
                        PVPMgrIns.hashPlayerDunk.Add("playerId", RoleID);
                        PVPMgrIns.hashPlayerDunk.Add("score", 2);
                        PVPMgrIns.hashPlayerDunk.Add("addedScore", (int)AddedScore);
                    }
                   break;
               default:
                   break;
        }
    }
	
	/// <summary>
	/// Clears the flag, throws the ball to the teammate through the Ball component, and turns the
	/// receiver to face this passer.
	/// </summary>
	public void OnPassBall(){
		if (isOnPassBall) {
			isOnPassBall = false;
            
            GameObject camp = GetActionTarget();
            if(camp == null)
            {
                Debug.Log("传球没有目标对象");
                return;
            }

            PVPMgrIns.Ball.GetComponent<Ball>().PassBall(camp);
			camp.transform.LookAt(transform.position);
            Debug.Log(RoleID + "传球给队友了，当前时间：Time.time = " + Time.time.ToString());
		}
	}
	
	//接球动作处理
	public void OnCatchBall(){
		// Only a holder takes the ball: it becomes the holder id, is parented to Bone01 and is
		// marked on-hand. A player that is not the holder only clears the flag.
		if (isOnCatchBall) {
			isOnCatchBall=false;
			//接球处理等于持球处理
            if(HoldingBallStatus == PLAY_HOLDING_STATUS.PLAY_HOLDING) {
                PVPMgrIns.HoldBall_ID = RoleID;
                PVPMgrIns.Ball.transform.parent = transform.FindChild("Bone01");
                PVPMgrIns.Ball.transform.localPosition = new Vector3(0, 0, 0);
				PVPMgrIns.Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
                UnityHelp.PlaySound(PVPMgrIns.PvpUiCamera, "sfx_catch", false, false, false);
                Debug.Log("持球人拿住了球，持球人ID：" + PVPMgrIns.HoldBall_ID);
                ShowPlayerName(transform);
            }
		}
	}

    //篮板接球动作处理
    public void OnRboundBall()
    {
        // A holder takes the ball and writes the rebound record with isRebound. A non-holder
        // switches to the guard stance facing whoever now holds the ball, and finishes its action.
        if (isOnCatchBall)
        {
            isOnCatchBall = false;
            //篮板接球  持球处理
            if (HoldingBallStatus == PLAY_HOLDING_STATUS.PLAY_HOLDING)
            {
                PVPMgrIns.HoldBall_ID = RoleID;
                PVPMgrIns.Ball.transform.parent = transform.FindChild("Bone01");
                PVPMgrIns.Ball.transform.localPosition = new Vector3(0, 0, 0);
                PVPMgrIns.Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
                UnityHelp.PlaySound(PVPMgrIns.PvpUiCamera, "sfx_catch", false, false, false);
                Debug.Log(RoleID + " 篮板接球动作事件OnRboundBall: HoldingBallStatus = " + HoldingBallStatus.ToString());
                PVPMgrIns.hashPlayerRebound.Clear();
                PVPMgrIns.hashPlayerRebound.Add("teamSide", MySide);
                PVPMgrIns.hashPlayerRebound.Add("playerId", RoleID);
                PVPMgrIns.isRebound = true;
                ShowPlayerName(transform);
            }
            else //篮板接球  没有持球处理 
            {
                SetAnimation("n_Stand_De_2");
                GameObject gb = PVPMgrIns.GetHoldingBallObj();
                if (gb != null)
                {
                    transform.LookAt(gb.transform);
                }
                IsActionFinish = true;
            }
        }
    }
	
	/// <summary>
	/// Releases the ball from the hand and records the shooter, then sends the ball by result: to
	/// the blocker on a block, a rebound flight on a miss, or a scoring flight on 2 or 3 points.
	/// Any other result launches no flight.
	/// </summary>
	private void OnShotBall(){
		if (isOnShotBall) {  
            Debug.LogWarning("OnShotBall: 投篮时，篮球离手");
            isOnShotBall = false;
			PVPMgrIns.Ball.transform.parent = null;
            PVPMgrIns.Ball.GetComponent<Ball>().holdBallPlayer = gameObject;
            PVPMgrIns.Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_LEAVE_HAND;

            switch (ActionResult)
            {
                case PLAY_ACTION_RESULT.PLAY_RESULT_CAPBALL:
                    //显示盖帽者动作
                    Player capPlayer = PVPMgrIns.GetCapPlayer();
                    //指定被盖球员给自己的盖帽光效设置动作
                    PVPMgrIns.Ball.GetComponent<Ball>().OnCapBall(capPlayer);
                    Debug.LogWarning(RoleID + " 投篮抛球  盖帽动作执行");
                    break;
                case PLAY_ACTION_RESULT.PLAY_RESULT_NOHIT:
                    Debug.LogWarning(RoleID + " 投篮抛球  篮板动作执行");
                    PVPMgrIns.Ball.GetComponent<Ball>().ShootRboundBall(MySide, this.transform);
                    break;
                case PLAY_ACTION_RESULT.PLAY_RESULT_TWOPOINT:
                case PLAY_ACTION_RESULT.PLAY_RESULT_TREEPOINT:
                    Debug.LogWarning(RoleID + " 投篮 正常投篮");
                    PVPMgrIns.Ball.GetComponent<Ball>().ShootBalliTween(MySide);
                    break;
            }

		}
	}
	
	/// <summary>
	/// Releases the ball and marks it as a dunk before OnDunk_Ball runs, then hides the dunk
	/// particles.
	/// </summary>
	public void OnDunkBall(){
		if (isOnDunkBall) {
            Debug.LogWarning("OnDunkBall: 扣篮时，篮球离手");
            isOnDunkBall = false;
			PVPMgrIns.Ball.transform.parent = null;
            PVPMgrIns.Ball.GetComponent<Ball>().holdBallPlayer = gameObject;
            PVPMgrIns.Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_LEAVE_HAND;
            PVPMgrIns.Ball.GetComponent<Ball>().Action_Status = PLAY_ACTION_STATUS.PLAY_ACTION_DUNK;
            PVPMgrIns.Ball.GetComponent<Ball>().OnDunk_Ball();
            SetDunkPlayerEffectVisible(false);
		}
	}
	
    public void OnCrossOver()
    {
        // Re-runs the command once the crossover clip reaches its flag. The break skill cleared
        // SkillStatus and ActionState, so this takes the default movement branch.
        if (isOnCrossOver)
        {
            isOnCrossOver = false;
            OnUpdataCmd();
		}
	}

    //盖帽动作
    public void OnCapAnimation()
    {
        // Hides any dunk particles before the block clip starts.
        SetDunkPlayerEffectVisible(false);
        SetAnimation("n_Cap_Right");
    }
	
    /// <summary>
    /// The blocker takes the ball: it becomes the holder id, the ball is parented to its hand and
    /// marked as a block, and the cap record with isCap is written.
    /// </summary>
    private void OnCapRight()
    {
        if (isOnCapRight)
        {
            isOnCapRight = false;
            PVPMgrIns.HoldBall_ID = RoleID;
            PVPMgrIns.Ball.transform.parent = transform.FindChild("Bone01");
            PVPMgrIns.Ball.transform.localPosition = new Vector3(0, 0, 0);
            PVPMgrIns.Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
            //设置球的状态为盖帽状态
            PVPMgrIns.Ball.GetComponent<Ball>().Action_Status = PLAY_ACTION_STATUS.PLAY_ACTION_CAP;
            PVPMgrIns.hashPlayerCap.Clear();
            PVPMgrIns.hashPlayerCap.Add("teamSide", MySide);
            PVPMgrIns.hashPlayerCap.Add("playerId", RoleID);
            PVPMgrIns.isCap = true;
            ShowPlayerName(transform);
        }
    }

    public void OnReoundBall()
    {
        // The n_Block_1 clip raises isOnCatchBall, so the rebound or catch handler takes the ball.
        SetAnimation("n_Block_1");
    }


    /// <summary>
    /// 球员禁区内球员移动到正对篮框
    /// </summary>
    public void MoveToHoop()
    {
        // Runs flat, with y forced to 0, toward this side's attacking hoop at 15 units per second.
        // No completion callback is set.
        Vector3 position = new Vector3(0, 0, 0);
        if (MySide == EachSide.Offense_Side)
        {
            position = OffenceDunkPos;
        }else{
            position = DefenceDunkPos;
        }
        position.y = 0f;
        transform.LookAt(position);
        Hashtable arg = new Hashtable();
        arg.Add("position", position);
        arg.Add("speed", 15f);
        arg.Add("loopType", iTween.EaseType.linear);
        iTween.MoveTo(gameObject, arg);
    }

    /// <summary>
    /// Only a holder completes the steal. It takes the ball, marks it as stolen, and writes the
    /// steal record with isSteal. A non-holder only clears the flag.
    /// </summary>
    public void OnStealBall()
    {
        if (isOnCatchBall)
        {
            isOnCatchBall = false;

            //接球处理等于持球处理
            //持球人偷球
            if (HoldingBallStatus == PLAY_HOLDING_STATUS.PLAY_HOLDING)
            {
                PVPMgrIns.HoldBall_ID = RoleID;
                PVPMgrIns.Ball.transform.parent = transform.FindChild("Bone01");
                
                PVPMgrIns.Ball.transform.localPosition = new Vector3(0, 0, 0);
                PVPMgrIns.Ball.GetComponent<Ball>().BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
                //设置球的状态为被抢断状态
                PVPMgrIns.Ball.GetComponent<Ball>().Action_Status = PLAY_ACTION_STATUS.PLAY_ACTION_BREAK;
                UnityHelp.PlaySound(PVPMgrIns.PvpUiCamera, "sfx_catch", false, false, false);
                PVPMgrIns.hashPlayerSteal.Clear();
                PVPMgrIns.hashPlayerSteal.Add("teamSide", MySide);
                PVPMgrIns.hashPlayerSteal.Add("playerId", RoleID);
                PVPMgrIns.isSteal = true;
                ShowPlayerName(transform);
            }
        }
    }
}
