/// <summary>
/// Marks which half is in play; NoHalfTime is the zero default.
/// </summary>
public enum HalfTime
{
	NoHalfTime,
	FirstHalf,
	SecondHalf
}
