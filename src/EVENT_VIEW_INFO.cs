/// <summary>
/// The details of one event: the event, the sender team's level, VIP level and power, the
/// message text, and for a friend challenge its result (0 = the player won).
/// </summary>
public struct EVENT_VIEW_INFO
{
	public EVENT_INFO eventInfo;

	public uint playerLevel;

	public uint playerVip;

	public uint teamPower;

	public string eventMessage;

	public byte challengeRes;
}
