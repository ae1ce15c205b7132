/// <summary>
/// Links a number of continuous login days to a gift id and its reward text.
/// </summary>
public struct Gift_Login_info
{
	public uint continue_login_day;
	
	public uint gift_id;
	
	public string reward_explain;
}
