/// <summary>
/// State of one event in the event (mail) lists. The client does not fix the numbers; they follow
/// the order in which EventListItemUI handles the states.
/// </summary>
public enum EVENT_STATE
{
	FRIEND_APPLY_UNTREATED = 0,		//好友申请未读
	FRIEND_APPLY_ACCEPTED = 1,		//好友申请已接受
	FRIEND_APPLY_DECLINED = 2,		//好友申请已拒绝
	FRIEND_REQUEST_UNTREATED = 3,	//好友请求未读
	FRIEND_REQUEST_TREATED = 4,		//好友请求已读
	FRIEND_ENCOURAGE_UNTREATED = 5,	//好友鼓励未读
	FRIEND_ENCOURAGE_FEEDBACK = 6,	//好友鼓励反馈
	FRIEND_ENCOURAGE_TREATED = 7,	//好友鼓励已处理
	FRIEND_CHALLENGE_UNTREATED = 8,	//好友挑战未处理
	FRIEND_CHALLENGE_TREATED = 9,	//好友挑战已处理
	FRIEND_MESSAGE_UNTREATED = 10,	//好友小纸条未读
	FRIEND_MESSAGE_TREATED = 11,	//好友小纸条已读
	SYSYTEM_REWARD_UNTREATED = 12,	//系统奖励未领取
	SYSYTEM_REWARD_ACCEPTED = 13	//系统奖励已领取
}
