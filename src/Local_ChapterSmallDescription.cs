/// <summary>
/// One game (small chapter) of a chapter, with its six checkpoint talks.
/// </summary>
public class Local_ChapterSmallDescription
{
	public short game_id;

	public short chapter_id;

	public string game_name;

	public short unlock_requirement;

	public short queue_no;

	/// <summary>
	/// This flag is a byte, unlike the bool is_draw_player.
	/// </summary>
	public byte is_end;

	public short time_limit;

	public short consume_stamina;

	public short npc_team_id;

	public byte achieve_type;

	public short achieve_vuale;

	public string achieve_describe;

	public short reward_exp;

	public short reward_gold;

	public string reward_item;

	public bool is_draw_player;

	public short odds_orange;

	public short odds_show;

	public uint player_id_orange;

	public string player_id_purple;

	public string game_describe;

	/// <summary>
	/// The array is always allocated with six slots when the object is created, so indexes 0 to 5
	/// exist unless the array is replaced.
	/// </summary>
	public Talk_checkpoint[] checkpoint_talk = new Talk_checkpoint[6];
}
