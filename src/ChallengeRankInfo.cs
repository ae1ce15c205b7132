/// <summary>
/// One row of ChallengeRankInfo.dat: a challenge rank band (top to bottom rank), its text, the most
/// ranks a win moves up, and the daily reward gift.
/// </summary>
public struct ChallengeRankInfo
{
	public ushort challenge_rank;

	public string rank_details;

	public uint top_rank;

	public uint bottom_rank;

	public uint rank_up_max;

	public uint daily_reward_gift_id;
}
