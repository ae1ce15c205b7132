/// <summary>
/// The two teams of a match: 0 attacks, 1 defends (Skill). Max_Side is "no side".
/// </summary>
public enum EachSide
{
	Offense_Side = 0,
	Defence_Side = 1,
	Max_Side = 2
}
