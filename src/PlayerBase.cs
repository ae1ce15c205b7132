/*
 * Holds a basketball player's shared state and turns gameplay requests into animator transitions.
 * Each animation method checks m_IsHoldingBall and reads the current Base Layer state on layer 0.
 * Only from the states it lists does it write a code into the integer parameter IsAnimState, which
 * the animator controller uses to pick the next clip; from any other state it logs or does
 * nothing. The one-shot actions also set m_IsOnceAnimPlayFinished, which callers read back and
 * clear through its accessors. The ball is reached either through m_Ball or by a scene search for
 * the object named Basketball(Clone).
 */
using UnityEngine;

public class PlayerBase : MonoBehaviour {
	/******************private*******************/

	// base properties of sportman

    protected bool m_IsHoldingBall = false;
    /// <summary>
    /// Last layer-0 state read by SetCurrentAnimation; the other methods query the animator
    /// directly each time instead of using this cache.
    /// </summary>
    protected AnimatorStateInfo curAnimatorstateinfo;

    /// <summary>
    /// Set to true by break, shot, pick-up, jump and steal when they trigger a transition; nothing
    /// in this class sets it back to false except SetOnceAnimPlayFinished.
    /// </summary>
    private bool m_IsOnceAnimPlayFinished = false;
    /// <summary>
    /// Written by SetAttackSideFlag and returned by GetAttackSideFlag; no other member of this
    /// class reads it.
    /// </summary>
    private bool m_bAttackSide = false;

    private GamePlayerInfo m_PlayerData;
    /// <summary>
    /// Never assigned in this class. OnDeffeceStand returns early when it is null, but OnPickUpBall
    /// and OnSteal read its BallState directly, so it must be set before those two are called.
    /// </summary>
    protected Ball m_Ball;
    /// <summary>
    /// Starts as right-hand dribble; it changes only through SetPlayerRibbleType.
    /// </summary>
    private EnumSportManRibbleHand m_CurRibbleType = EnumSportManRibbleHand.DRIBBLE_RIGHT;

	/******************public*******************/

	// base properties of sportman
	protected Animator _aRoleAnimator = null;
	/// <summary>
	/// Starts as eroletype_max; OnHoldingBall forwards the holding flag to PveMgr only when this is
	/// emain.
	/// </summary>
	protected ROLETYPE _aRoleType = ROLETYPE.eroletype_max;
	/// <summary>
	/// Written only by OnGetTarget; nothing in this class reads it back.
	/// </summary>
	protected Vector3 m_Target = new Vector3();

	// base flag of sportman
	public bool bOut = false;
	/// <summary>
	/// Overwritten on every Rebound call, so it only reflects the latest roll.
	/// </summary>
	public bool bReboundSuccess = false;

	protected long _iRoleID;
	public ROLETYPE Roletype{
		get{
			return _aRoleType;
		}
		set{
			_aRoleType = value;
		}
	}
	// a sportman's proporties of run,move etc.
	protected bool bActionMove = false;
	protected bool bActionRun = false;
	protected float fActionRunSpeed;
	
	public bool ActionMove{
		get{
			return bActionMove;
		}
		set{
			bActionMove = value;
		}
	}
	public bool ActionRun{
		get{
			return bActionRun;
		}
		set{
			bActionRun = value;
		}
	}
	public float ActionRunSpeed{
		get{
			return fActionRunSpeed;
		}
		set{
			fActionRunSpeed = value;
		}
	}

    /// <summary>
    /// The only way in this class to clear the flag that the one-shot actions set.
    /// </summary>
    public void SetOnceAnimPlayFinished(bool bfinish) 
    {
        m_IsOnceAnimPlayFinished = bfinish;
    }

    public bool GetOnceAnimPlayFinished()
    {
        return m_IsOnceAnimPlayFinished;
    }


	public long iRoleID{
		get{
			return _iRoleID;
		}
		set{
			_iRoleID = value;
		}
	}

    

	/// <summary>
	/// Returns m_Ball as it is, which is null until a ball has been assigned.
	/// </summary>
	public Ball GetBallOBJ()
	{
        if (m_Ball != null)
        {
            return m_Ball;
        }
        return null;
	}

  	/// <summary>
  	/// Read-only view of the animator, which every animation method here uses without a null check,
  	/// so it must be assigned before any of them run.
  	/// </summary>
  	public Animator aRoleAnimator
	{
		get
		{
			return _aRoleAnimator;
		}
	}

    public void SetAttackSideFlag(bool bAttack)
    {
        m_bAttackSide = bAttack;
    }

    /// <summary>
    /// The bAttack argument is not used; the value stored by SetAttackSideFlag is returned.
    /// </summary>
    public bool GetAttackSideFlag(bool bAttack)
    {
        return m_bAttackSide;
    }

    /// <summary>
    /// Returns the same flag as GetOnceAnimPlayFinished.
    /// </summary>
    public bool IsOnceAnimPlayFinished()
    {
        return m_IsOnceAnimPlayFinished;
    }

    public void SetPlayerRibbleType(EnumSportManRibbleHand eribbletype)
    {
        m_CurRibbleType = eribbletype;
    }

    public EnumSportManRibbleHand GetPlayerRibbleType()
    {
        return m_CurRibbleType;
    }

    /// <summary>
    /// Returns DRIBBLE_LEFT on every call, whatever m_CurRibbleType holds.
    /// </summary>
    public EnumSportManRibbleHand JudgePlayerRibbleType()
    {
        EnumSportManRibbleHand eribbletype = EnumSportManRibbleHand.DRIBBLE_LEFT;
        return eribbletype;
    }

    protected bool SetPlayerStatus(PLAY_HOLDING_STATUS Status)
    {
        return true;
    }

    protected PLAY_HOLDING_STATUS GetPlayerStatusByPlayerID(long PlayerID)
    {
        PLAY_HOLDING_STATUS eStatus = PLAY_HOLDING_STATUS.PLAY_HOLDING;
        return eStatus;
    }

    //影响攻防转换的动作
    public void AttackStand()
    {
    }
    public void DefendStand()
    {
    }
    public void DefendMove()
    {
        // Same path as PlayerRun: both go only through On_n_run, so neither changes the animation
        // while the player holds the ball.
        On_n_run();
    }
    public void AttackMove()
    {
    }
    //影响攻防转换的动作--end

    //影响攻防转换的移动
    public void PlayerRun()
    {
        On_n_run();
    }
    //跳起，准备投篮之类的
    public virtual void Rebound(float ReboundSuccessRate)
    {
        // Random.value lies in [0, 1], so a rate of 0.3 succeeds about three times in ten, a rate
        // of 0 or less never succeeds and a rate above 1 always does.
        if (Random.value < ReboundSuccessRate)
        {
            bReboundSuccess = true;
        }
        else
        {
            bReboundSuccess = false;
        }
        // The jump is requested whatever the roll; OnJump itself does nothing while this player
        // holds the ball or while the ball has a parent.
        OnJump();
    }
    public void Steal(float StealSuccessRate)
    {

    }
    public void OnCap(float BlockSuccess)
    {

    }

    public void OnBreak()
    {
        if (m_IsHoldingBall)
        {
            // Only the right-hand dribble states can start a break: running dribble sends code 25
            // and standing dribble sends 24, and either one marks the one-shot flag.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_run_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 25);
                m_IsOnceAnimPlayFinished = true;
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 24);
                m_IsOnceAnimPlayFinished = true;
            }
            else
            {
                Debug.Log("当前动画不能执行持球突破动画");
            }
        }
        else
        {
            Debug.Log("当前玩家未突破状态");
        }
    }
    public PLAY_SHOOT_ACTION GetShootAction()
    {
        PLAY_SHOOT_ACTION eShootAction = PLAY_SHOOT_ACTION.PLAY_RESULT_NULL;

        return eShootAction;
    }

    public void OnHoldingBall(bool bHolding)
    {
        // For the emain role the holding flag is mirrored into PveMgr before the local copy is
        // updated, so both hold the same value.
        if (_aRoleType == ROLETYPE.emain) {
            PveMgr.GetInstance().PveHoldBall = bHolding;
        }
        m_IsHoldingBall = bHolding;
    }

    public bool IsHoldingBall()
    {
        return m_IsHoldingBall;
    }

    protected void AutoMoveToDefendPos()
    {
    }

    public void SetPlayerData(GamePlayerInfo PlayerData)
    {
        m_PlayerData = PlayerData;
    }

    public GamePlayerInfo GetPlayerData()
    {
        return m_PlayerData;
    }

    public void SetCurrentAnimation(string animName)
    {
        // Skips the cross-fade when the animator's current state already is animName.
        curAnimatorstateinfo = _aRoleAnimator.GetCurrentAnimatorStateInfo(0);
        if (curAnimatorstateinfo.IsName(animName))
        {
            Debug.Log("动画相等");
            return;
        }
        Debug.Log("播放动画" + animName + Time.deltaTime);

        // The 0.1 is a normalized transition duration, so the blend lasts a tenth of the current
        // state's length, not a tenth of a second.
        _aRoleAnimator.CrossFade(animName, 0.1f);
    }

    public void OnLookatBasket()
    {
        //锁定方向
        Vector3 targetPos = new Vector3(0, 3.5f, 0);
        Vector3 targetDir = targetPos - transform.position;
        // The direction's y becomes the player's own height rather than the height difference;
        // e.g. a player at (4, 1, 0) looks along (-4, 1, 0), not (-4, 2.5, 0).
        targetDir.y = transform.position.y;

        transform.rotation = Quaternion.LookRotation(targetDir);
    }

    public void OnSetForwordBasket()
    {
        // Faces the world origin with the full 3D direction, so height is not flattened; e.g. from
        // (3, 0, 4) forward becomes (-0.6, 0, -0.8).
        transform.forward = (Vector3.zero - transform.position).normalized;
    }

    public void OnLookAtBall()
    {
        // The search result is used without a null check, so an object named Basketball(Clone)
        // must exist in the scene when this runs.
        GameObject ball = GameObject.Find("Basketball(Clone)");
        Vector3 targetPos = ball.transform.position;
        Vector3 targetDir = targetPos - transform.position;
        targetDir.y = transform.position.y;
        transform.rotation = Quaternion.LookRotation(targetDir);

    }

    public void OnHoldBallStand()
    {
        if (m_IsHoldingBall)
        {
            // root and the fake jump shot both go to code 1, and n_stand_loseball goes to code 16.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.root"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 1);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_jumpshot_fake"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 1);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_stand_loseball"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 16);
            }
            else
            {
                Debug.Log("当前动画不能执行持球站立动画");
            }
        }
        else
        {
            Debug.Log("当前玩家未持球状态");
        }
    }

    public void OnRunDribbleRight()
    {
        if (m_IsHoldingBall)
        {

            // Standing still (b_stand_1) sends code 3, standing dribble sends 6 and the fake jump
            // shot sends 18, all into a running right-hand dribble.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_1"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 3);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 6);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_jumpshot_fake"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 18);
            }
            else
            {
                Debug.Log("当前动画不能驱动跑动运球动画");
            }
        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能运球跑动");
        }
    }

    public void OnShotBall()
    {
        if (m_IsHoldingBall)
        {
            // Each of the four source states has its own shot code (5, 8, 9, 22), and every one of
            // them marks the one-shot flag.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_1"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 5);
                m_IsOnceAnimPlayFinished = true;
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_run_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 8);
                m_IsOnceAnimPlayFinished = true;
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 9);
                m_IsOnceAnimPlayFinished = true;
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_jumpshot_fake"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 22);
                m_IsOnceAnimPlayFinished = true;
            }
            else
            {
                Debug.Log("当前动画不能驱动投篮动画");
            }
        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能执行投篮动作");
        }
    }

    public void OnJumpShotBallFake()
    {
        if (m_IsHoldingBall)
        {
            // The fake jump shot state is not a source here, so a fake cannot follow a fake; the
            // codes are 10, 11 and 17.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_run_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 10);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 11);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_1"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 17);
            }
            else
            {
                Debug.Log("当前动画不能驱动假投篮动画");
            }
        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能执行投篮动作");
        }
    }

    public void OnDeffeceStand()
    {
        if (!m_IsHoldingBall)
        {
            // Codes 2, 20 and 14 by source state; unlike the other methods there is no log when no
            // state matches, and the rebound check below runs in every case.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.root"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 2);
            }
            //投篮起身重新防守
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_jumpshot_short"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 20);
            }
            //攻防转换，重新防守
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_run"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 14);
            }

            if (m_Ball == null)
            {
                return;
            }

            // Within 2 units of a rebounding ball, code 15 replaces any code written above in the
            // same call; e.g. a player in n_run 1.5 units away first gets 14 and then 15.
            if (m_Ball.BallState == EnumBasketBallState.BASKETBALL_REBOUND)
            {
                GameObject ball = GameObject.Find("Basketball(Clone)");
                if (ball == null)
                {
                    Debug.Log("未找到篮球对象");
                    return;
                }
                if (Vector3.Distance(transform.position, ball.transform.position) < 2.0f)
                {
                    _aRoleAnimator.SetInteger("IsAnimState", 15); //防守篮板动作
                }
            }
        }
        else
        {
            Debug.Log("当前玩家持球状态--不能执行防守动作");
        }
    }

    public void On_n_run()
    {
        // Each listed non-holding state has its own run code: shot recovery 19, n_stand 13, the
        // two n_stand_de states 28 and 34, Dunk 38; any other state writes nothing and logs
        // nothing.
        if (!m_IsHoldingBall)
        {
            //投篮起身重新跑动
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_jumpshot_short"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 19);
            }
            //攻防转换，重新跑动
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_stand"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 13);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_stand_de_1"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 28);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_stand_de_2"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 34);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Dunk"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 38);
            }
        }
        else
        {
            Debug.Log("当前玩家持球状态--不能执行无球动作");
        }
    }

    public void OnPickUpBall()
    {
        // A pick-up needs the ball to be neither in a hand nor leaving one; m_Ball is read here
        // without a null check.
        if (m_IsHoldingBall == false && m_Ball.BallState != EnumBasketBallState.BASKETBALL_ON_HAND 
            && m_Ball.BallState != EnumBasketBallState.BASKETBALL_LEAVE_HAND)
        {
            GameObject ball = GameObject.Find("Basketball(Clone)");
            if (ball == null)
            {
                Debug.Log("未找到篮球对象");
                return;
            }
			Debug.Log("asdfadsf");
            // A ball with a parent transform is attached to something else, so the pick-up is
            // abandoned.
            if(ball.transform.parent !=null)
            {
                Debug.Log("dang qian qiu keyi shi qu");
                return;
            }
			
            // These two checks are separate ifs, but the current state has only one name, so at
            // most one of them writes: code 15 from n_run, 21 from n_stand.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_run"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 15);
                m_IsOnceAnimPlayFinished = true;
            }
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_stand"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 21);
                m_IsOnceAnimPlayFinished = true;
            }
        }
        else
        {
            Debug.Log("当前玩家持球状态--不能执行拾取动作");
        }
    }

    public void OnStandDribble()
    {
        if (m_IsHoldingBall)
        {
            // Running dribble sends code 7 and b_stand_1 sends code 4; other states write nothing
            // and log nothing.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_run_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 7);
             }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_1"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 4);
             }
        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能执行原地运球动作");
        }
    }

    public void OnJump()
    {
        if (!m_IsHoldingBall)
        {
            GameObject ball = GameObject.Find("Basketball(Clone)");
            if (ball == null)
            {
                Debug.Log("未找到篮球对象");
                return;
            }
            // Same guard as OnPickUpBall: a ball attached to a parent stops the jump.
            if(ball.transform.parent !=null)
            {
                Debug.Log("dang qian qiu keyi shi qu");
                return;
            }

            // A running jump sends code 26 and a standing jump sends 27, and both mark the
            // one-shot flag.
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_run"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 26);
                m_IsOnceAnimPlayFinished = true;
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_stand"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 27);
                m_IsOnceAnimPlayFinished = true;
            }
            else
            {
                Debug.Log("当前动画不能驱动跳跃动画");
            }
        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能执行跳跃动作");
        }
    }

    public void OnSteal()
    {
        // A steal is tried only when the ball is in someone's hand and not this player's; m_Ball
        // is read here without a null check.
        if (!m_IsHoldingBall && m_Ball.BallState == EnumBasketBallState.BASKETBALL_ON_HAND)
        {
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_run"))
            {
                // Codes 30 from n_run, 29 from n_stand and 31 from n_block_1, each marking the
                // one-shot flag.
                _aRoleAnimator.SetInteger("IsAnimState", 30);
                m_IsOnceAnimPlayFinished = true;
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_stand"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 29);
                m_IsOnceAnimPlayFinished = true;
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_block_1"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 31);
                m_IsOnceAnimPlayFinished = true;
            }
            else
            {
                Debug.Log("当前动画不能驱动抢断动画");
            }
        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能执行抢断动作");
        }
    }

    public void OnDeffece()
    {
        if (!m_IsHoldingBall)
        {
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.n_stand"))
            {
                // Only n_stand can enter this action, with code 33.
                _aRoleAnimator.SetInteger("IsAnimState", 33);                
            }
            else
            {
                Debug.Log("当前动画不能驱动抢断动画");
            }
        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能执行抢断动作");
        }
    }

    public void OnDunk()
    {
        if (m_IsHoldingBall)
        {
            // One value between 0 and 3 is drawn per call and written to the DunkState float next
            // to the state code (36, 37 or 39 by source state).
            float fRandom = Random.RandomRange(0f, 3f);
            if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_1"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 36);
                _aRoleAnimator.SetFloat("DunkState", fRandom);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_run_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 37);
                _aRoleAnimator.SetFloat("DunkState", fRandom);
            }
            else if (_aRoleAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.b_stand_dribble_right"))
            {
                _aRoleAnimator.SetInteger("IsAnimState", 39);
                _aRoleAnimator.SetFloat("DunkState", fRandom);
            }
        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能执行扣篮动作");
        }

    }

    public void OnLayupTheShot()
    {
        if (m_IsHoldingBall)
        {

        }
        else
        {
            Debug.Log("当前玩家未持球状态--不能执行上篮动作");
        }
    }

    public void OnGetTarget()
    {
        // For any z other than 0, x is z / -z = -1, so radian is -π/4 and the target is about
        // (0.141, 3.02, -0.141); at z = 0 the division gives NaN, and both coordinates become NaN.
        float x = transform.position.z / (0 - transform.position.z);
        float radian = Mathf.Atan(x);
        float x_postion = Mathf.Cos(radian) * 0.2f;
        float z_postion = Mathf.Sin(radian) * 0.2f;
        m_Target = new Vector3(x_postion, 3.02f, z_postion);
    }
}
