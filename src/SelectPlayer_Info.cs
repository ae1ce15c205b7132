/// <summary>
/// One draw pool: the row of PlayerSelectInfo.dat (prices, odds, conditions, images) and, for a
/// pool the server reports, its state (first draw flag, seconds to the next free draw, rest time of
/// the activity, countdown).
/// </summary>
public struct SelectPlayer_Info
{
	public uint select_id;

	public byte select_type;

	public string select_name;

	public uint open_time;

	public uint duration_time;

	public ushort free_times_everyday;

	public ushort price_base;

	public ushort price_now;

	public ushort price_gold;

	public uint odds_white_player;

	public uint odds_green_player;

	public uint odds_blue_player;

	public uint odds_purple_player;

	public uint odds_orange_player;

	public uint odds_red_player;

	public ushort reward_luck;

	public uint sp_select_condition;

	public string sp_select_value;

	public uint select_img_id;

	public uint select_player_img_id;

	public string select_describe;

	public uint open_requirement;

	public uint requirement_value;

	public uint first_select_player_id;

	public uint select_pack_id;

	public byte bFirstSelect;

	public uint free_time;

	public uint activityRestTime;

	public uint countDownTime;
}
