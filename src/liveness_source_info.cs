/// <summary>
/// One row of LivenessSourceInfo.dat: a liveness task, how often it can be done, the liveness it
/// gives and the screen its button leads to.
/// </summary>
public struct liveness_source_info
{
	public uint liveness_action_id;

	public string liveness_action_describe;

	public ushort complete_frequency;

	public uint liveness_value;

	public ushort button_chaining;
}
