/// <summary>
/// The two event lists of the event (mail) window: friend events and system events. The value is
/// sent with the list request; the client does not fix the numbers.
/// </summary>
public enum EVENT_TYPE
{
	FRIEND_EVENT = 1,	//好友事件
	SYSTEM_ENENT = 2	//系统事件
}
