/// <summary>
/// A team's level and experience after experience was added: the level, the experience inside
/// that level, the experience the level needs, and the share of it reached (0..1) for the bar.
/// </summary>
public struct ExpAndLevelChangeInfo
{
	public int level;

	public int tempExpValue;

	public int fullExpValue;

	public float progressBarValue;
}
