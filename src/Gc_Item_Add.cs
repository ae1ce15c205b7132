/// <summary>
/// Describes one item by a 64-bit guid and an item id, with its type, position, count, level and
/// sell price.
/// </summary>
public struct Gc_Item_Add
{
	public ulong ItemGuid;
	
	public uint ItemID;
	
	public byte bType;
	
	public byte bItem_Position;
	
	public uint bNum;
	
	public ushort sLev;
	
	public uint SellPrice;
}
