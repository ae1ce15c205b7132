/*
 * Controls the human basketball player each frame. It reads keyboard axes or joystick events into
 * a move direction, picks stand or run animations by who holds the ball, and moves the
 * CharacterController. Awake finds the AI player, the ball and the PVE UI, which the other methods
 * rely on. The defend button turns on an auto-defend mode in which the player runs toward the ball
 * holder at intervals; any manual input, or the player getting the ball, turns it off.
 */
using UnityEngine;
public class PlayerContorl : PlayerBaseContorl {

    private CharacterController m_playerCharacter;
    private Ball m_basketBall;
    public PVEMainUi pveMainUI;
    private AIPlayer aiPlayer;
    public bool B_AutoDefend
    {
        get { return b_autoDefend; }
        set { b_autoDefend = value; }
    }
    private bool b_autoDefend;
    // Use this for initialization
    void Awake()
    {
        // These lookups need an object tagged AIPlayer and objects named Basketball and PVEMianUI
        // in the scene; if one is missing, a NullReferenceException is thrown here.
        aiPlayer = GameObject.FindGameObjectWithTag("AIPlayer").GetComponent<AIPlayer>();
        m_playerCharacter = transform.GetComponent<CharacterController>();

        m_basketBall = GameObject.Find("Basketball").GetComponent<Ball>();
        pveMainUI = GameObject.Find("PVEMianUI").GetComponent<PVEMainUi>();
        pveMainUI.Init();
        Init();
        SetHadBall();
        onAddEvent();
        roleType = ROLETYPE.eroletype_player;
    }

    public override void LoseBall()
    {
        base.LoseBall();
    }
    public override void GetBall()
    {
        base.GetBall();
    }

    public override void StealTrue()
    {
        base.StealTrue();
    }

    private void onAddEvent()
    {
        // Joystick events feed OnSetRoleDir and OnJoyDirExit; the handlers are removed in
        // OnDisable and again in OnDestroy.
        JoyStickMoveTouch.On_JoystickToPlayer += OnSetRoleDir;
        JoyStickMoveTouch.On_JoystickToPlayerEnd += OnJoyDirExit;
    }

    private void OnJoyDirExit()
    {
        bTochMove = false;
    }

    void OnDestroy()
    {
        JoyStickMoveTouch.On_JoystickToPlayer -= OnSetRoleDir;
        JoyStickMoveTouch.On_JoystickToPlayerEnd -= OnJoyDirExit;
    }

    void OnDisable()
    {
        JoyStickMoveTouch.On_JoystickToPlayer -= OnSetRoleDir;
        JoyStickMoveTouch.On_JoystickToPlayerEnd -= OnJoyDirExit;
    }

    private void OnSetRoleDir(Vector2 vec)
    {
        bTochMove = true;
        // The joystick vector is negated on both axes and mapped to x and z, so pushing up (y > 0)
        // points the player toward -z.
        transform.forward = new Vector3(-vec.x, 0, -vec.y);
        tochMoveDir = new Vector3(-vec.x, 0, -vec.y);
    }

    void Update()
    {
        Update1();

        setBtnStatus();
        if (CanMove)
        {
            Move();
        }

        PlayingAutoDefend();
        MoveToDirver();
    }

    void setBtnStatus()
    {
        // Runs every frame, so the button state follows ball possession without any event.
        if (GetPlayerHoldBallFlag())
        {
            pveMainUI.setBtnState(1);
        }
        else
        {
            pveMainUI.setBtnState(2);
        }
    }
    void canMoveTimeer()
    {
        // Counts down only while Move runs, which needs CanMove.
        if (CanMoveTime > 0)
        {
            CanMoveTime -= Time.deltaTime;
        }
    }


    private bool bTochMove;
    private Vector3 tochMoveDir = Vector3.zero;
    private Vector3 movedir = Vector3.zero;
    private Vector3 normal = Vector3.zero;
    void Move()
    {
        canMoveTimeer();
        Vector3 p = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        movedir = p;

        // An active joystick overrides keyboard input.
        if (bTochMove)
        {
            movedir = tochMoveDir;
        }

        // Any input during auto-defend cancels it; setStopAiMove clears B_AutoDefend, so the check
        // below lets this same frame move normally.
        if (B_AutoDefend && movedir != Vector3.zero)
        {
            setStopAiMove();
        }
        if (B_AutoDefend)
        {
            return;
        }

        if (movedir.x == 0 && movedir.y == 0 && movedir.z == 0)
        {
            SetPlayerStand();
        }
        else
        {
            normal = movedir.normalized;
            m_playerCharacter.transform.rotation = Quaternion.LookRotation(normal);
            SetPlayerRun();
            // While CanMoveTime is positive the player turns and plays the run animation but stays
            // in place.
            if (CanMoveTime > 0)
            {
                return;
            }
            m_playerCharacter.Move(normal * Time.deltaTime * PlayerMoveSpeed);
        }
    }
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
    }
    /// <summary>
    /// 获取人物跑动的方向
    /// </summary>
    /// <returns></returns>
    public Vector3 getMoveDirNormal()
    {
        return normal;
    }

    /// <summary>
    /// Set the player's stand action.
    /// </summary>
    void SetPlayerStand()
    {
        if (!GetPlayerHoldBallFlag())
        {
            Role_N_Stand();
        }
        else
        {
            // A ball holder keeps the plain hold stand only when already in B_STAND_1; any other
            // state goes to the dribbling stand.
            if (animaStatus == ANIMASTATUS.B_STAND_1)
            {
                Role_B_Stand();
            }
            else
            {
                Role_B_Stand_Dribble();
            }
        }
    }
    /// <summary>
    /// The method to set two different action with and without basketball.
    /// </summary>
    void SetPlayerRun()
    {
        if (!GetPlayerHoldBallFlag())
        {
            if (setRun_De_State())
            {
                Role_N_Run_De();
            }
            else
            {
                Role_N_Run();
            }
        }
        else
        {
            Role_B_Run();
        }
    }

    bool setRun_De_State()
    {
        // A defensive run is chosen when the AI holds the ball within 3 units.
        if (aiPlayer.GetPlayerHoldBallFlag() && Vector3.Distance(aiPlayer.transform.position, transform.position) < 3f)
        {
            return true;
        }
        return false;
    }

    void PlayingAutoDefend()
    {
        if (B_AutoDefend && basketBall.BallState == EnumBasketBallState.BASKETBALL_ON_HAND)
        {
            // m_AITime grows by the frame time and resets on reaching m_AIFrequencyTime, so with a
            // frequency of 0.5 the target is refreshed about twice a second.
            if (m_AITime <= m_AIFrequencyTime)
            {
                m_AITime += Time.deltaTime;

                if (m_AITime >= m_AIFrequencyTime)
                {
                    m_AITime = 0;
                    if (!GetPlayerHoldBallFlag())
                    {
                        Role_N_Run();
                        // Only the holder's x and z go to MoveToDefendPosByPlayer.
                        AIMoveDir = basketBall.GetHoldBallPlayer().position;
                        Vector2 newPos = new Vector2(AIMoveDir.x, AIMoveDir.z);
                        MoveToDefendPosByPlayer(newPos);
                    }
                    else
                    {
                        B_AutoDefend = false;
                    }
                }
            }
        }
        else
        {
            // When auto-defend is off or the ball is not in a hand, AI-driven movement stops.
            AICanMove = false;
        }
    }

    public void Defend_Btn()
    {
        B_AutoDefend = true;
    }

    void setStopAiMove()
    {
        AICanMove = false;
        B_AutoDefend = false;
        CanMove = true;
    }
}
