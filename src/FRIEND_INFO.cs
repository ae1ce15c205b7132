/// <summary>
/// A friend of the player: the friend's base information, the five players of the friend's team,
/// and the luck reward the last encouragement brought. A friend not in the list has ID 0.
/// </summary>
public class FRIEND_INFO
{
	public FRIEND_BASE_INFO friendBaseInfo = new FRIEND_BASE_INFO();

	public FRIEND_PLAYER_INFO[] friendPlayerInfo;

	public ushort rewardValue;
}
