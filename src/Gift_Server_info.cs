/// <summary>
/// Has the same three fields as Gift_Login_info: a day count, a gift id and reward text.
/// </summary>
public struct Gift_Server_info
{
	public uint continue_login_day;
	
	public uint gift_id;
	
	public string reward_explain;
}
