using UnityEngine;

/// <summary>
/// Controlled PVE player (the user's PlayerContorl and the computer's AIPlayer): the animator
/// actions of PlayerBase plus run/stand animations, ball possession, the actions of the match
/// buttons and the automatic move toward a defend position.
/// </summary>
public class PlayerBaseContorl : PlayerBase {

    /// <summary>
    /// Below this distance an automatic move counts as arrived.
    /// </summary>
    private const float ArriveDistance = 0.2f;
    /// <summary>
    /// A defender stands this far from the ball holder, on the line from the holder to the basket.
    /// </summary>
    private const float DefendDistance = 1.5f;
    /// <summary>
    /// A steal, rebound or pickup reaches the ball or its holder within this distance.
    /// </summary>
    private const float ReachDistance = 2.0f;

    public bool CanMove = true;             //是否允许玩家操作移动
    public float CanMoveTime = 0;           //大于0时只转向不移动（秒）
    public float PlayerMoveSpeed = 5f;      //移动速度（每秒）

    protected ANIMASTATUS animaStatus;      //当前播放的跑动/站立动作
    protected Ball basketBall;              //篮球

    // 自动移动（自动防守、AI）
    protected bool AICanMove = false;       //是否正在自动移动
    protected Vector3 AIMoveDir;            //自动移动参照的位置（持球人）
    protected float m_AITime = 0;           //距上次重新定位的时间
    protected float m_AIFrequencyTime = 0.5f;  //重新定位的间隔（秒）
    private Vector3 m_AIMoveTarget;         //自动移动的目标点

    protected CharacterController m_Character;

    // 一次性动作结束后要做的事
    private bool m_bOnceAnimStarted = false;
    private bool m_bShotPending = false;
    private bool m_bStealPending = false;
    private bool m_bReboundPending = false;

    protected ROLETYPE roleType
    {
        get { return _aRoleType; }
        set { _aRoleType = value; }
    }

    /// <summary>
    /// Takes the animator, the character controller and the ball named "Basketball" of the scene.
    /// </summary>
    protected void Init()
    {
        _aRoleAnimator = GetComponent<Animator>();
        m_Character = GetComponent<CharacterController>();
        basketBall = GameObject.Find("Basketball").GetComponent<Ball>();
        m_Ball = basketBall;
        CanMove = true;
        CanMoveTime = 0;
        AICanMove = false;
        m_AITime = 0;
    }

    /// <summary>
    /// Gives this player the ball (start of the PVE match).
    /// </summary>
    public void SetHadBall()
    {
        GetBall();
    }

    public bool GetPlayerHoldBallFlag()
    {
        return IsHoldingBall();
    }

    public virtual void GetBall()
    {
        OnHoldingBall(true);
        basketBall.holdBallPlayer = gameObject;
        basketBall.BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
        Transform hand = transform.FindChild("Bone01");
        if (hand == null)
        {
            hand = transform;
        }
        basketBall.transform.parent = hand;
        basketBall.transform.localPosition = Vector3.zero;
        PveMgr.GetInstance().BallInRolePos = hand;
        animaStatus = ANIMASTATUS.B_STAND_1;
        Role_B_Stand();
    }

    public virtual void LoseBall()
    {
        OnHoldingBall(false);
        if (basketBall.holdBallPlayer == gameObject)
        {
            basketBall.transform.parent = null;
        }
        Role_N_Stand();
    }

    /// <summary>
    /// A steal succeeded: the holder loses the ball and this player takes it. Movement stays
    /// locked for a moment while the holder turns.
    /// </summary>
    public virtual void StealTrue()
    {
        Transform holder = basketBall.GetHoldBallPlayer();
        if (holder != null && holder != transform)
        {
            PlayerBaseContorl holderCtrl = holder.GetComponent<PlayerBaseContorl>();
            if (holderCtrl != null)
            {
                holderCtrl.LoseBall();
                holderCtrl.CanMoveTime = 1.0f;
            }
        }
        GetBall();
    }

    /******************run and stand animations*******************/
    public void Role_N_Stand()
    {
        animaStatus = ANIMASTATUS.N_STAND;
        SetCurrentAnimation("n_stand");
    }

    public void Role_N_Run()
    {
        animaStatus = ANIMASTATUS.N_RUN;
        SetCurrentAnimation("n_run");
    }

    public void Role_N_Run_De()
    {
        animaStatus = ANIMASTATUS.N_RUN_DE;
        SetCurrentAnimation("n_run_de");
    }

    public void Role_B_Stand()
    {
        animaStatus = ANIMASTATUS.B_STAND_1;
        SetCurrentAnimation("b_stand_1");
    }

    public void Role_B_Stand_Dribble()
    {
        animaStatus = ANIMASTATUS.B_STAND_DRIBBLE;
        SetCurrentAnimation("b_stand_dribble_right");
    }

    public void Role_B_Run()
    {
        animaStatus = ANIMASTATUS.B_RUN;
        SetCurrentAnimation("b_run_dribble_right");
    }

    /******************button actions*******************/
    /// <summary>
    /// 突破：持球时运球变向突破。
    /// </summary>
    public void CossOver()
    {
        OnBreak();
    }

    /// <summary>
    /// QTE：持球时扣篮，不持球时防守。
    /// </summary>
    public void QteBtn()
    {
        if (GetPlayerHoldBallFlag())
        {
            // OnDunk does not mark a one-shot action itself; it is accepted from the three
            // holding states only.
            AnimatorStateInfo info = _aRoleAnimator.GetCurrentAnimatorStateInfo(0);
            bool accepted = info.IsName("Base Layer.b_stand_1")
                || info.IsName("Base Layer.b_run_dribble_right")
                || info.IsName("Base Layer.b_stand_dribble_right");
            OnLookatBasket();
            OnDunk();
            if (accepted)
            {
                SetOnceAnimPlayFinished(true);
                m_bShotPending = true;
            }
        }
        else
        {
            OnDeffece();
        }
    }

    /// <summary>
    /// 投篮：持球时面向篮筐出手，球在投篮动作结束时离手。
    /// </summary>
    public void Attact()
    {
        if (GetPlayerHoldBallFlag())
        {
            OnLookatBasket();
            OnShotBall();
            m_bShotPending = IsOnceAnimPlayFinished();
        }
    }

    /// <summary>
    /// 跳起抢篮板。
    /// </summary>
    public void Jump_Btn()
    {
        Rebound(0.5f);
        m_bReboundPending = IsOnceAnimPlayFinished();
    }

    /// <summary>
    /// 抢断。
    /// </summary>
    public void Steal()
    {
        OnSteal();
        m_bStealPending = IsOnceAnimPlayFinished();
    }

    /// <summary>
    /// Per-frame base update: while a one-shot action plays the player cannot move; when the
    /// animator is back in a run or stand state the action's result is applied.
    /// </summary>
    protected void Update1()
    {
        if (!IsOnceAnimPlayFinished())
        {
            return;
        }
        CanMove = false;
        if (!IsInLoopState())
        {
            m_bOnceAnimStarted = true;
            return;
        }
        if (m_bOnceAnimStarted)
        {
            m_bOnceAnimStarted = false;
            SetOnceAnimPlayFinished(false);
            CanMove = true;
            OnOnceAnimEnd();
        }
    }

    private bool IsInLoopState()
    {
        AnimatorStateInfo info = _aRoleAnimator.GetCurrentAnimatorStateInfo(0);
        return info.IsName("Base Layer.root")
            || info.IsName("Base Layer.n_stand")
            || info.IsName("Base Layer.n_run")
            || info.IsName("Base Layer.n_run_de")
            || info.IsName("Base Layer.n_stand_de_1")
            || info.IsName("Base Layer.n_stand_de_2")
            || info.IsName("Base Layer.b_stand_1")
            || info.IsName("Base Layer.b_stand_dribble_right")
            || info.IsName("Base Layer.b_run_dribble_right");
    }

    private void OnOnceAnimEnd()
    {
        if (m_bShotPending)
        {
            m_bShotPending = false;
            if (GetPlayerHoldBallFlag())
            {
                OnGetTarget();
                LoseBall();
                basketBall.ShootBall(m_Target);
            }
        }
        if (m_bStealPending)
        {
            m_bStealPending = false;
            Transform holder = basketBall.GetHoldBallPlayer();
            if (basketBall.BallState == EnumBasketBallState.BASKETBALL_ON_HAND && holder != null && holder != transform
                && Vector3.Distance(holder.position, transform.position) < ReachDistance)
            {
                StealTrue();
            }
        }
        if (m_bReboundPending)
        {
            m_bReboundPending = false;
            if (bReboundSuccess && basketBall.BallState == EnumBasketBallState.BASKETBALL_REBOUND
                && Vector3.Distance(basketBall.transform.position, transform.position) < ReachDistance)
            {
                GetBall();
            }
        }
    }

    /******************automatic move*******************/
    /// <summary>
    /// Starts an automatic move to the defend position in front of the ball holder at
    /// holderPos (x, z): DefendDistance from the holder toward the basket at the court origin.
    /// </summary>
    protected void MoveToDefendPosByPlayer(Vector2 holderPos)
    {
        Vector2 toBasket = Vector2.zero - holderPos;
        Vector2 defendPos = holderPos;
        if (toBasket.magnitude > DefendDistance)
        {
            defendPos = holderPos + toBasket.normalized * DefendDistance;
        }
        MoveToPos(new Vector3(defendPos.x, transform.position.y, defendPos.y));
    }

    protected void MoveToPos(Vector3 pos)
    {
        m_AIMoveTarget = pos;
        AICanMove = true;
    }

    /// <summary>
    /// Runs the automatic move one frame toward its target at PlayerMoveSpeed; on arrival the
    /// player stops and faces the ball holder.
    /// </summary>
    protected void MoveToDirver()
    {
        if (!AICanMove)
        {
            return;
        }
        Vector3 offset = m_AIMoveTarget - transform.position;
        offset.y = 0;
        if (offset.magnitude <= ArriveDistance)
        {
            AICanMove = false;
            Vector3 look = AIMoveDir - transform.position;
            look.y = 0;
            if (look != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(look);
            }
            if (GetPlayerHoldBallFlag())
            {
                Role_B_Stand_Dribble();
            }
            else
            {
                Role_N_Stand();
            }
            return;
        }
        Vector3 dir = offset.normalized;
        transform.rotation = Quaternion.LookRotation(dir);
        float step = Mathf.Min(Time.deltaTime * PlayerMoveSpeed, offset.magnitude);
        if (m_Character != null)
        {
            m_Character.Move(dir * step);
        }
        else
        {
            transform.position += dir * step;
        }
    }
}
