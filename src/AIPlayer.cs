using UnityEngine;

/// <summary>
/// Computer-controlled PVE opponent (tag "AIPlayer"). With the ball it drives toward the basket
/// at the court origin and shoots from ShotDistance; without it, it keeps to the defend position
/// in front of the ball holder, retargeting every m_AIFrequencyTime seconds, and tries a steal
/// when the holder is close.
/// </summary>
public class AIPlayer : PlayerBaseContorl {

    /// <summary>
    /// Shoots from this distance to the basket.
    /// </summary>
    private const float ShotDistance = 4.0f;
    /// <summary>
    /// Tries a steal when the holder is this close.
    /// </summary>
    private const float StealDistance = 1.0f;

    void Awake()
    {
        Init();
        roleType = ROLETYPE.eroletype_npc;
        Role_N_Stand();
    }

    void Update()
    {
        Update1();
        if (!CanMove)
        {
            return;
        }

        m_AITime += Time.deltaTime;
        if (m_AITime >= m_AIFrequencyTime)
        {
            m_AITime = 0;
            if (GetPlayerHoldBallFlag())
            {
                Attack();
            }
            else
            {
                Defend();
            }
        }
        MoveToDirver();
    }

    private void Attack()
    {
        Vector3 pos = transform.position;
        Vector2 toBasket = Vector2.zero - new Vector2(pos.x, pos.z);
        if (toBasket.magnitude <= ShotDistance)
        {
            AICanMove = false;
            Attact();
            return;
        }
        Vector2 shotPos = toBasket.normalized * (toBasket.magnitude - ShotDistance) + new Vector2(pos.x, pos.z);
        AIMoveDir = Vector3.zero;
        Role_B_Run();
        MoveToPos(new Vector3(shotPos.x, pos.y, shotPos.y));
    }

    private void Defend()
    {
        Transform holder = basketBall.GetHoldBallPlayer();
        if (basketBall.BallState != EnumBasketBallState.BASKETBALL_ON_HAND || holder == null)
        {
            // A loose ball: run to it and jump for it when close.
            Vector3 ballPos = basketBall.transform.position;
            AIMoveDir = ballPos;
            if (Vector3.Distance(new Vector3(ballPos.x, transform.position.y, ballPos.z), transform.position) < StealDistance)
            {
                AICanMove = false;
                Jump_Btn();
            }
            else
            {
                Role_N_Run();
                MoveToPos(new Vector3(ballPos.x, transform.position.y, ballPos.z));
            }
            return;
        }
        AIMoveDir = holder.position;
        if (Vector3.Distance(holder.position, transform.position) < StealDistance)
        {
            AICanMove = false;
            Steal();
            return;
        }
        Role_N_Run_De();
        MoveToDefendPosByPlayer(new Vector2(AIMoveDir.x, AIMoveDir.z));
    }
}
