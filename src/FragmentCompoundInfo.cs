/// <summary>
/// One row of the fragment compound table: a fragment, its type, what it compounds into, and the
/// gold and fragments that costs.
/// </summary>
public struct FragmentCompoundInfo
{
	public uint fragment_id;

	public byte fragment_type;

	public uint compound_target_id;

	public uint consume_gold;

	public ushort consume_fragment;
}
