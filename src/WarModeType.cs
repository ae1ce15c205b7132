/// <summary>
/// War type byte of a CG_WAR_P request. SendWar adds the star reward byte for type 5 only.
/// </summary>
public enum WarModeType
{
	ForChapterStarReward_5 = 5
}
