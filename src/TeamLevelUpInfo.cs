/// <summary>
/// One row of TeamLvUpInfo.dat: what a team level needs and unlocks (limits, training places,
/// substitutes, the texts shown on level-up) and the diamonds it gives.
/// </summary>
public struct TeamLevelUpInfo
{
	public uint team_lv;

	public uint exp_required;

	public uint gold_toplimit;

	public uint stamina_toplimit;

	public uint energy_toplimit;

	public ushort friends_toplimit;

	public ushort train_fence_num;

	public ushort equip_lv_toplimit;

	public string level_ui_name;

	public ushort reward_diamond;

	public string explain_1;

	public string explain_path_1;

	public string explain_2;

	public string explain_path_2;

	public string explain_3;

	public string explain_path_3;

	public ushort team_lv_strenth;

	public ushort player_position;

	public ushort attribute1_id;

	public ushort attribute1_value;

	public ushort attribute2_id;

	public ushort attribute2_value;

	public ushort substitute_num;
}
