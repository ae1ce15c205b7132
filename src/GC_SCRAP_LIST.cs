/// <summary>
/// One fragment group the team owns, as the server sends it: its type (SCRAPTYPE: 1 = player,
/// 2 = equipment), the group's guid, the fragment id and the count.
/// </summary>
public struct GC_SCRAP_LIST
{
	public byte bType;

	public long iScrapGuid;

	public int iScrapID;

	public short iScrapNum;
}
