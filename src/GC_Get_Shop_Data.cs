/// <summary>
/// What the team already bought in the shop: the team's guid and, for the daily, total and weekly
/// limits, the bought counts as text "index,count|index,count".
/// </summary>
public struct GC_Get_Shop_Data
{
	public ulong team_guid;

	public string daily_item;

	public string total_item;

	public string week_item;
}
