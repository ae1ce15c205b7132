/// <summary>
/// One row of equipcompoundinfo.dat: the equipment needed, what it is compounded into, and the gold
/// and items (text) it costs.
/// </summary>
public struct Equip_compound_Info
{
	public uint index;

	public uint need_epuip_id;

	public uint compound_target;

	public uint consume_gold;

	public string consume_item;
}
