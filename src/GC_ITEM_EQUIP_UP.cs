/// <summary>
/// One strengthening step of an equipment item as the server reports it: the item's guid, its
/// level before and after the step, and the price paid for the step.
/// </summary>
public struct GC_ITEM_EQUIP_UP
{
	public ulong equipItemGuid;

	public ushort Oldlev;

	public ushort Newlev;

	public uint StronthPrice;
}
