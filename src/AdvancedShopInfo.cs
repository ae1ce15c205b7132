/// <summary>
/// One row of advancedshopinfo.dat: an advanced shop, its chance to open, how long it stays open,
/// the requirement to open it for good, and its diamond cost and refresh multiple.
/// </summary>
public struct AdvancedShopInfo
{
	public uint shop_id;

	public string shop_name;

	public uint random_open_probability;

	public uint duration_time;

	public uint forever_open_requirement;

	public uint requirement_value;

	public uint diamond_cost;

	public uint refresh_multiple;
}
