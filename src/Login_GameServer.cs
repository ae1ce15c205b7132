/// <summary>
/// Holds a username, password, account id and reconnection flag, all private with no accessors.
/// </summary>
public struct Login_GameServer
{
	private byte[] cusername;
	
	private byte[] cpassword;
	
	private uint uaccountID;
	
	private bool bisReconnection;
}
