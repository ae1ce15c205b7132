/// <summary>
/// Court positions. They are numbered 1 to 5 like PlayerPos, and postion_null (0) is no position:
/// the handbook counts these values from 1 (HandbookSystemUI), and the match reads a position
/// straight from a byte of the match data (PVPManager).
/// </summary>
public enum EPlayPosition
{
	postion_null = 0,
	postion_pg = 1,
	postion_sg = 2,
	postion_sf = 3,
	postion_pf = 4,
	postion_c = 5
}
