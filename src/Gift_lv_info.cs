/// <summary>
/// Links a team level to a gift id and its reward text.
/// </summary>
public struct Gift_lv_info
{
	public uint team_lv;
	
	public uint gift_id;
	
	public string reward_explain;
}
