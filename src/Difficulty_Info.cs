/// <summary>
/// One row of difficultyinfo.dat: one difficulty of a daily training activity, its requirement,
/// the NPC team and the rewards (text).
/// </summary>
public struct Difficulty_Info
{
	public uint index;

	public uint activities_id;

	public uint difficulty_id;

	public uint activities_require;

	public uint difficulty_amount;

	public uint activities_team;

	public string activities_reward;
}
