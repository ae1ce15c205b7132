/// <summary>
/// A notice the server pushes: its id, the message id that keys repeats, its type (1 = news,
/// 2 and 3 = broadcast), title and text, and how often (seconds) and how many times it repeats.
/// </summary>
public struct GC_Notice_Data
{
	public uint notice_id;

	public string msg_id;

	public uint notice_type;

	public string notice_title;

	public string notice_content;

	public uint repeat_period;

	public uint repeat_count;
}
