/// <summary>
/// Whether an operation activity is open (is_open 1 = open) and its start and end time (seconds,
/// 0 = no limit).
/// </summary>
public struct GC_Send_Operation
{
	public uint event_id;

	public byte is_open;

	public ulong start_time;

	public ulong over_time;
}
