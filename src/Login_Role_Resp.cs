/// <summary>
/// Holds a private error code, a 64-bit character guid and a 32-bit captain guid.
/// </summary>
public struct Login_Role_Resp
{
	private uint GError;

	private long characterGuid;

	private uint captain_Guid;
}
