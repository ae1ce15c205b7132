/// <summary>
/// Holds private success and reconnection flags for a game-server login.
/// </summary>
public struct Login_GameServer_Resp
{
	private bool isSuccess;

	private bool bisReconnection;
}
