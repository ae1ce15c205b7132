/// <summary>
/// Holds a private 64-bit character guid and a reconnection flag.
/// </summary>
public struct Login_Role
{
	private long characterGuid;

	private bool _isReconnection;
}
