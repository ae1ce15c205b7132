/// <summary>
/// One event (friend or system message) of the event list: its id, its state, title, the sender
/// and the sender's id, the date as display text, and the luck reward it brought.
/// </summary>
public class EVENT_INFO
{
	public uint eventId;

	public EVENT_STATE eventState;

	public string eventTitle;

	public ulong senderId;

	public string senderName;

	public string eventDate;

	public uint rewardValue;
}
