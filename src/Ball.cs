/*
 * Moves the ball along timed arcs between players and hoops and reports outcomes to the PVP
 * manager. Every throw goes through Fly, which detaches the ball and stores start, end, an
 * optional moving target, duration, arc height and a completion callback. Update advances the
 * flight each frame and runs the callback once on arrival; callbacks often start a second flight,
 * such as the drop through the net. On arrival at a player, the ball is parented to Bone01 only if
 * that player is already marked as holding. Goals, dunks and assists are only set as flags on
 * PVPManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 篮球。持球时挂在球员手上的 "Bone01" 节点下；离手后沿一条抛物线飞行（跳球、传球、投篮、
/// 篮板、盖帽、扣篮），到达后通知接球的球员，并在进球时给 PVPManager 置进球、扣篮、助攻标志。
/// </summary>
public class Ball : MonoBehaviour
{
    public EnumBasketBallState BallState;           //篮球当前状态
    public PLAY_ACTION_STATUS Action_Status;        //最后一次作用在球上的动作（扣篮、盖帽、抢断）
    /// <summary>
    /// 最后持球的球员（投篮、扣篮时是出手的球员）
    /// </summary>
    public GameObject holdBallPlayer;

    /// <summary>
    /// The two hoops differ only in the sign of z.
    /// </summary>
    private static readonly Vector3 OffenceHoopPos = new Vector3(-0.023f, 3.05f, -12f);    //进攻方投向的篮框
    private static readonly Vector3 DefenceHoopPos = new Vector3(-0.023f, 3.05f, 12f);     //防守方投向的篮框
    private const float JumpBallHeight = 4.5f;      //跳球抛起的高度
    private const float PassSpeed = 12f;            //传球速度（每秒）
    private const float ShotTime = 1.0f;            //投篮飞行时间
    private const float ShotArcHeight = 2.5f;       //投篮弧线高出直线的高度
    private const float HandHeight = 1.2f;          //接球时手的高度

    private delegate void FlightFinished();

    /// <summary>
    /// Fly sets all of the flight fields below together, and Update reads them only while isFlying
    /// is true.
    /// </summary>
    private bool isFlying = false;
    private Vector3 flightStart;
    private Vector3 flightEnd;
    private Transform flightTarget;                 //飞向的目标，飞行中跟随它移动；为空时飞向 flightEnd
    private float flightArc;
    private float flightTime;
    private float flightElapsed;
    private FlightFinished onFlightFinished;

    private PVPManager PVPMgrIns;

    void Awake()
    {
        PVPMgrIns = PVPManager.GetInstance();
    }

    void Update()
    {
        if (!isFlying)
        {
            return;
        }
        flightElapsed += Time.deltaTime;
        // A duration of zero or less puts t at 1, so the flight finishes on its first frame.
        float t = flightTime > 0 ? Mathf.Clamp01(flightElapsed / flightTime) : 1f;
        if (flightTarget != null)
        {
            flightEnd = flightTarget.position;
        }
        // 直线插值再加上抛物线高度：t = 0.5 时高出直线 flightArc
        Vector3 pos = Vector3.Lerp(flightStart, flightEnd, t);
        // The factor 4·t·(1−t) is 0 at both ends and 1 at t = 0.5. With arc 2.5, the ball passes
        // 2.5 above the straight line at the midpoint and lands exactly on flightEnd.
        pos.y += flightArc * 4f * t * (1f - t);
        transform.position = pos;
        if (t >= 1f)
        {
            isFlying = false;
            flightTarget = null;
            // The callback is taken out and cleared before it runs, because it may call Fly and
            // set a new callback that must survive.
            FlightFinished finished = onFlightFinished;
            onFlightFinished = null;
            if (finished != null)
            {
                finished();
            }
        }
    }

    /// <summary>
    /// 从当前位置飞向 end（或 target），用时 time 秒，弧线高 arc。飞行时球不挂在任何人手上。
    /// </summary>
    private void Fly(Vector3 end, Transform target, float time, float arc, FlightFinished finished)
    {
        // Detaching stops the ball from following a player's hand while Update sets its world
        // position.
        transform.parent = null;
        flightStart = transform.position;
        flightEnd = end;
        flightTarget = target;
        flightTime = time;
        flightArc = arc;
        flightElapsed = 0;
        onFlightFinished = finished;
        isFlying = true;
    }

    /// <summary>
    /// 球员接球的位置：手上的 "Bone01" 节点，没有时取球员脚下加手的高度。
    /// </summary>
    private Transform GetHand(GameObject player)
    {
        // FindChild with a plain name searches only direct children, so Bone01 must sit directly
        // under the player's root; otherwise the result is null.
        return player.transform.FindChild("Bone01");
    }

    private Vector3 GetHandPos(GameObject player)
    {
        Transform hand = GetHand(player);
        if (hand != null)
        {
            return hand.position;
        }
        // Fallback when there is no Bone01: a point 1.2 above the player's root.
        return player.transform.position + new Vector3(0, HandHeight, 0);
    }

    private Vector3 GetHoopPos(EachSide side)
    {
        if (side == EachSide.Offense_Side)
        {
            return OffenceHoopPos;
        }
        return DefenceHoopPos;
    }

    /// <summary>
    /// 持球人（最后碰球的球员）
    /// </summary>
    public Transform GetHoldBallPlayer()
    {
        if (holdBallPlayer == null)
        {
            return null;
        }
        return holdBallPlayer.transform;
    }

    /// <summary>
    /// 开场跳球：球放在中圈，向上抛起。
    /// </summary>
    public void JumpBall_5v5()
    {
        // The holder is cleared both on the manager and locally, so nobody owns the ball during
        // the toss.
        PVPMgrIns.jumpball = false;
        PVPMgrIns.HoldBall_ID = 0;
        holdBallPlayer = null;
        transform.parent = null;
        transform.position = new Vector3(0, HandHeight, 0);
        BallState = EnumBasketBallState.BASKETBALL_LEAVE_HAND;
        if (PVPMgrIns.BallShadow != null)
        {
            PVPMgrIns.BallShadow.SetActive(true);
        }
        // Rises straight from 1.2 to 4.5 in 0.6 s with no arc and no callback. The ball then stays
        // there until JumpBall_RunToPlayer starts a new flight.
        Fly(new Vector3(0, JumpBallHeight, 0), null, 0.6f, 0, null);
    }

    /// <summary>
    /// 跳球被拍出后，球飞向得球的球员，到达时落到他手上。
    /// </summary>
    public void JumpBall_RunToPlayer(GameObject player)
    {
        if (player == null)
        {
            return;
        }
        // Passing the hand transform makes the flight track the player while he moves.
        Fly(GetHandPos(player), GetHand(player), 0.5f, 0.5f, delegate()
        {
            CatchByPlayer(player);
        });
    }

    /// <summary>
    /// 传球给队友，球到达时队友做接球动作。
    /// </summary>
    public void PassBall(GameObject target)
    {
        BallState = EnumBasketBallState.BASKETBALL_LEAVE_HAND;
        Vector3 end = GetHandPos(target);
        // Duration is distance divided by 12, so a 6-unit pass takes 0.5 s.
        float time = Vector3.Distance(transform.position, end) / PassSpeed;
        Fly(end, GetHand(target), time, 0.3f, delegate()
        {
            Player player = target.GetComponent<Player>();
            if (player != null)
            {
                // CatchBall runs first; CatchByPlayer then attaches the ball only if the receiver
                // is marked as holding by that point.
                player.CatchBall();
            }
            CatchByPlayer(target);
        });
    }

    /// <summary>
    /// 投篮被盖帽：球飞向盖帽的球员。
    /// </summary>
    public void OnCapBall(Player capPlayer)
    {
        if (capPlayer == null)
        {
            return;
        }
        // There is no callback, so the ball ends at the blocker's hand without being parented to
        // it.
        Fly(GetHandPos(capPlayer.gameObject), GetHand(capPlayer.gameObject), 0.3f, 0.2f, null);
    }

    /// <summary>
    /// 投篮不中：球飞到篮框弹出，变成篮板球，抢篮板的球员起跳，球落向拿到篮板的球员。
    /// </summary>
    public void ShootRboundBall(EachSide side, Transform shooter)
    {
        Vector3 hoop = GetHoopPos(side);
        Fly(hoop, null, ShotTime, ShotArcHeight, delegate()
        {
            ShootFinish();
            BallState = EnumBasketBallState.BASKETBALL_REBOUND;
            List<Player> rebounders = PVPMgrIns.GetRboundBall();
            Player catcher = null;
            foreach (Player player in rebounders)
            {
                // Every rebounder reacts, and the last one in the list that is marked as holding
                // afterwards becomes the catcher.
                player.OnReoundBall();
                if (player.HoldingBallStatus == PLAY_HOLDING_STATUS.PLAY_HOLDING)
                {
                    catcher = player;
                }
            }
            // With a catcher, the ball drops into his hand. Otherwise it lands on the floor at 0.8
            // × the hoop's z; for example, z 12 gives 9.6, toward mid-court.
            if (catcher != null)
            {
                Fly(GetHandPos(catcher.gameObject), GetHand(catcher.gameObject), 0.6f, 1f, null);
            }
            else
            {
                // 没人抢到时球弹到篮下地面
                Fly(new Vector3(hoop.x, 0, hoop.z * 0.8f), null, 0.6f, 1f, null);
            }
        });
    }

    /// <summary>
    /// 投篮命中：球沿弧线进框，穿过篮网落地，并置进球标志。
    /// </summary>
    public void ShootBalliTween(EachSide side)
    {
        Vector3 hoop = GetHoopPos(side);
        Fly(hoop, null, ShotTime, ShotArcHeight, delegate()
        {
            ShootFinish();
            // The goal flag is set on reaching the hoop, before the drop through the net starts.
            PVPMgrIns.isGoal = true;
            CheckAssist(side);
            Fly(new Vector3(hoop.x, 0, hoop.z), null, 0.4f, 0, null);
        });
    }

    /// <summary>
    /// 扣篮：球从手上直接压进篮框落地，置扣篮和篮板特效标志。
    /// </summary>
    public void OnDunk_Ball()
    {
        // Falls back to the offence hoop when the holder is missing or has no Player component.
        EachSide side = EachSide.Offense_Side;
        if (holdBallPlayer != null && holdBallPlayer.GetComponent<Player>() != null)
        {
            side = holdBallPlayer.GetComponent<Player>().MySide;
        }
        Vector3 hoop = GetHoopPos(side);
        Fly(hoop, null, 0.2f, 0, delegate()
        {
            ShootFinish();
            PVPMgrIns.isDunk = true;
            PVPMgrIns.isPlayDunkBackBoardEffect = true;
            CheckAssist(side);
            Fly(new Vector3(hoop.x, 0, hoop.z), null, 0.4f, 0, null);
        });
    }

    /// <summary>
    /// 出手的球员不再持球。
    /// </summary>
    private void ShootFinish()
    {
        if (holdBallPlayer != null && holdBallPlayer.GetComponent<Player>() != null)
        {
            holdBallPlayer.GetComponent<Player>().OnShootBallFinish();
        }
    }

    /// <summary>
    /// 进球前的最后一次传球是本方传出、且就在上一回合或本回合时，算助攻。
    /// </summary>
    private void CheckAssist(EachSide side)
    {
        // An empty hashPlayerAssist means no pass has been recorded.
        if (PVPMgrIns.hashPlayerAssist.Count == 0)
        {
            return;
        }
        if ((EachSide)PVPMgrIns.hashPlayerAssist["teamSide"] != side)
        {
            PVPMgrIns.hashPlayerAssist.Clear();
            return;
        }
        // A difference of 0 or 1 counts as an assist, and the record is kept. For example, a pass
        // at 5 and a goal at 6 qualifies, while a goal at 7 does not and clears the record.
        if (PVPMgrIns.currentMatchTimes - PVPMgrIns.theTimesWhenPassBall <= 1)
        {
            PVPMgrIns.isAssist = true;
        }
        else
        {
            PVPMgrIns.hashPlayerAssist.Clear();
        }
    }

    /// <summary>
    /// 球到达持球的球员时落到他手上（他的接球动作事件若已先处理，这里不再重复）。
    /// </summary>
    private void CatchByPlayer(GameObject target)
    {
        Player player = target.GetComponent<Player>();
        if (player == null || player.HoldingBallStatus != PLAY_HOLDING_STATUS.PLAY_HOLDING)
        {
            return;
        }
        Transform hand = GetHand(target);
        // Skipping when the ball is already under the hand avoids attaching it and setting its
        // state twice.
        if (hand == null || transform.parent == hand)
        {
            return;
        }
        transform.parent = hand;
        transform.localPosition = Vector3.zero;
        BallState = EnumBasketBallState.BASKETBALL_ON_HAND;
        holdBallPlayer = target;
        PVPMgrIns.HoldBall_ID = player.RoleID;
    }

    /// <summary>
    /// PVE：持球人把球投向目标点（篮框）。
    /// </summary>
    public void ShootBall(Vector3 target)
    {
        BallState = EnumBasketBallState.BASKETBALL_LEAVE_HAND;
        Fly(target, null, ShotTime, ShotArcHeight, delegate()
        {
            BallState = EnumBasketBallState.BASKETBALL_REBOUND;
            // The holder is cleared only on reaching the target, so the shooter stays
            // holdBallPlayer for the whole flight.
            holdBallPlayer = null;
            Fly(new Vector3(target.x, 0, target.z), null, 0.5f, 0, null);
        });
    }
}
