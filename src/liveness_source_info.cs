/// <summary>
/// One row of LivenessSourceInfo.dat: a liveness task, how often it can be done, the liveness it
/// gives and the screen its button leads to. LivenessUI sorts the rows by task id.
/// </summary>
public struct liveness_source_info : System.IComparable<liveness_source_info>
{
	public uint liveness_action_id;

	public string liveness_action_describe;

	public ushort complete_frequency;

	public uint liveness_value;

	public ushort button_chaining;

	public int CompareTo(liveness_source_info other)
	{
		return liveness_action_id.CompareTo(other.liveness_action_id);
	}
}
