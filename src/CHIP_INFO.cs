/// <summary>
/// An owned fragment group joined with its row of the fragment compound table: what the group is
/// and how many the team has, and what the fragments make, for how much gold and how many
/// fragments.
/// </summary>
public struct CHIP_INFO
{
	public byte bType;

	public long iScrapGuid;

	public int iScrapID;

	public short iScrapNum;

	public uint fragment_id;

	public uint compound_target_id;

	public uint consume_gold;

	public ushort consume_fragment;
}
