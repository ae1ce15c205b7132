/// <summary>
/// Constants of the client's frame header. CLIENT_EXT_ID is written where the other hand-built
/// frames write the check code 0x12345678 that starts every frame.
/// </summary>
public enum ClientExtDefine
{
	CLIENT_EXT_ID = 0x12345678
}
