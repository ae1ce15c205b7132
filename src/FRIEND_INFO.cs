/// <summary>
/// A friend of the player: the friend's base information, the five players of the friend's team,
/// and the luck reward the last encouragement brought.
/// </summary>
public struct FRIEND_INFO
{
	public FRIEND_BASE_INFO friendBaseInfo;

	public FRIEND_PLAYER_INFO[] friendPlayerInfo;

	public ushort rewardValue;
}
