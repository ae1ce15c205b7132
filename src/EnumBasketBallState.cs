/// <summary>
/// State of the ball in a match.
/// </summary>
public enum EnumBasketBallState
{
	BASKETBALL_ON_HAND = 0,		//在手中
	BASKETBALL_LEAVE_HAND = 1,	//离手
	BASKETBALL_REBOUND = 2		//篮板
}
