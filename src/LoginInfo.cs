/// <summary>
/// Carries the username and password as byte arrays, plus a version number.
/// </summary>
public struct LoginInfo
{
	public byte[] username;

	public byte[] password;

	public uint version;
}
