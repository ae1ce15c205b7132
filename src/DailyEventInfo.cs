/// <summary>
/// One row of DailyEventInfo.dat: a daily event, how many times a day it can be done and whether it
/// is open (1 = open).
/// </summary>
public struct DailyEventInfo
{
	public ushort index;

	public string event_name;

	public byte event_daily_times;

	public byte event_is_open;
}
