/// <summary>
/// One row of dailytraininginfo.dat: a daily training activity, its type, the kind of limit and
/// how many times, how it opens and the opening values (text).
/// </summary>
public struct Daily_Train_Info
{
	public uint activities_id;

	public uint activities_type;

	public uint times_type;

	public uint activities_times;

	public uint open_type;

	public string type_amount;
}
