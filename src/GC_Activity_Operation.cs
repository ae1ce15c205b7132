/// <summary>
/// How often the player may take part in an operation activity (or claim from it).
/// </summary>
public struct GC_Activity_Operation
{
	public uint event_id;

	public uint total_times;
}
