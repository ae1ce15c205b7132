/// <summary>
/// One row of playerinfo.dat: a player card's base data (name, team, position, quality, grade),
/// its sale price, fragment and soul exchange, relation and skill ids (raw text), the base attributes
/// and their gain per level, and its model and image ids. A missing player has player_id -1.
/// </summary>
public class PlayerInfoBase
{
	public int player_id;

	public string player_name;

	public string original_team_name;

	public short position;

	public short is_select;

	public short quality;

	public short grade;

	public byte evolve_limit;

	public short strength_base;

	public short player_lv_base;

	public uint player_Sale_Price;

	public int fragment_id;

	public int consume_fragment_num;

	public int exchange_soul_id;

	public int exchange_soul_num;

	public string relation_id;

	public string skill_id;

	public float dunk_base;

	public float shot_base;

	public float tpshot_base;

	public float disturb_base;

	public float steal_base;

	public float block_base;

	public float control_base;

	public float rebound_base;

	public float speed_base;

	public float dunk_lvup;

	public float shot_lvup;

	public float tpshot_lvup;

	public float disturb_lvup;

	public float steal_lvup;

	public float block_lvup;

	public float control_lvup;

	public float rebound_lvup;

	public uint model_max_id;

	public uint hair_max_id;

	public uint skin_img_id;

	public uint card_img_id;

	public uint head_img_id;

	public uint unique_id;

	public uint is_star_player;
}
