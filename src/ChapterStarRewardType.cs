/// <summary>
/// Which star reward of a chapter is claimed. It is the byte that SendWar adds for war type 5, and
/// the reply names the rewards as 1 for 18 stars, 2 for 12 and 3 for 6 (CheckPointUI). NULL (0) is
/// no reward.
/// </summary>
public enum ChapterStarRewardType
{
	StarReward_NULL = 0,
	StarReward_18 = 1,
	StarReward_12 = 2,
	StarReward_6 = 3
}
