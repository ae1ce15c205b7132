/// <summary>
/// One entry of a limited-time draw pool's ranking: its index, the team, the pool, the time of the
/// last draw, the draws in all and the lucky draws, and the team's name.
/// </summary>
public struct GC_LIMIT_SELECT_INFO
{
	public uint select_index;

	public ulong team_guid;

	public uint select_id;

	public uint last_select_time;

	public uint total_select_times;

	public uint lucky_select_times;

	public string name;
}
