/// <summary>
/// Reply to a training match challenge: the error number (0 = done) and, when done, whether the
/// match was won, the difficulty and the name of the match record file to play.
/// </summary>
public struct GC_PVE_CHALLENGE
{
	public uint ErrorNo;

	public short bSuccess;

	public uint difficultyID;

	public string game_log_name;
}
