/// <summary>
/// One row of PlayerEvolveInfo.dat: what an evolve level needs (player level, souls, gold, players)
/// and what it gives (level limit, base attribute, strength).
/// </summary>
public struct Player_Evolve_info
{
	public ushort evolve_lv;

	public ushort need_player_lv;

	public uint consume_soul;

	public uint consume_base_gold;

	public ushort consume_player_num;

	public ushort player_lvlimit_unlock;

	public ushort reward_base_attribute;

	public uint reward_strength;
}
