/// <summary>
/// The server's record of one daily training activity: its index, the team, the activity, the
/// kind of limit, how many times it was played and when last (seconds).
/// </summary>
public struct GC_GET_PVE_INFO
{
	public uint Active_Index;

	public ulong team_guid;

	public uint Activities_id;

	public uint times_type;

	public uint Activities_times;

	public uint last_time;
}
