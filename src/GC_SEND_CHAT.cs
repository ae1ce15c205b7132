/// <summary>
/// One chat message: the channel (ChannelType value, 0 = system message), the speaker's guid,
/// team name, level, VIP level and team strength, and the message text.
/// </summary>
public struct GC_SEND_CHAT
{
	public byte channelType;

	public ulong playerGUID;

	public string name;

	public ushort level;

	public byte vipLevel;

	public uint teamStrength;

	public string content;
}
