/// <summary>
/// One stack of items in the team's bag: its guid, the item and the count.
/// </summary>
public struct BagItemInfo
{
	public ulong guid;

	public uint itemID;

	public uint num;
}
