/// <summary>
/// Holds one player's figures under a 64-bit id. It has a base float for each of eight skills:
/// dunk, two-point, three-point, ball control, steal, rebound, block and interference. An AddPoint
/// float and an AddRate float follow for each skill, in the same order, and a speed value comes
/// last.
/// </summary>
public struct GamePlayerInfo
{
	public ulong PlayerID;
	
	public float PlayerDunk;
	
	public float PlayerTwoPoint;
	
	public float PlayerThreePoint;
	
	public float PlayerControlBall;
	
	public float PlayerSteal;
	
	public float PlayerRebound;
	
	public float PlayerBlock;
	
	public float PlayerInterference;
	
	public float PlayerDunkAddPoint;
	
	public float PlayerTwoPointAddPoint;
	
	public float PlayerThreePointAddPoint;
	
	public float PlayerControlBallAddPoint;
	
	public float PlayerStealAddPoint;
	
	public float PlayerReboundAddPoint;
	
	public float PlayerBlockAddPoint;
	
	public float PlayerInterferenceAddPoint;
	
	public float PlayerDunkAddRate;
	
	public float PlayerTwoPointAddRate;
	
	public float PlayerThreePointAddRate;
	
	public float PlayerControlBallAddRate;
	
	public float PlayerStealAddRate;
	
	public float PlayerReboundAddRate;
	
	public float PlayerBlockAddRate;
	
	public float PlayerInterferenceAddRate;
	
	public float PlayerSpeed;
}
