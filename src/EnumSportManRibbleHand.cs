/// <summary>
/// The hand a player dribbles with.
/// </summary>
public enum EnumSportManRibbleHand
{
	DRIBBLE_LEFT = 0,
	DRIBBLE_RIGHT = 1
}
