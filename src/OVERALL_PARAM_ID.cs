/// <summary>
/// Parameter ids of the overall parameter table. The club parameters are the 6000 block (6002 is
/// the highest club level, ClubMainUI), so the club creation cost is 6001.
/// </summary>
public enum OVERALL_PARAM_ID
{
	ClubCreateCost = 6001
}
