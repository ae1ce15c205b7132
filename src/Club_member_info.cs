/// <summary>
/// One club member (or applicant) as the server lists it: the club, the player, level, VIP level,
/// strength, score, contribution, last offline time and online flag (1 = online), the time of the
/// application (seconds since 1970) and the player's legend mission score.
/// </summary>
public struct Club_member_info
{
	public ulong club_guid;

	public ulong player_guid;

	public string player_name;

	public ushort player_lv;

	public ushort player_vipLv;

	public uint player_strength;

	public uint player_score;

	public uint player_contribution;

	public uint offline_timestamp;

	public byte is_online;

	public uint apply_timestamp;

	public uint legend_score;
}
