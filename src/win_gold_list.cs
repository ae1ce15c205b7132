/// <summary>
/// One reward of a won golden cup match: its type, item id and count.
/// </summary>
public struct win_gold_list
{
	public byte type;

	public uint ItemId;

	public int Num;
}
