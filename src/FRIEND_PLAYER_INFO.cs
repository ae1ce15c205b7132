/// <summary>
/// One player of a friend's team: the player's model id and level.
/// </summary>
public struct FRIEND_PLAYER_INFO
{
	public uint playerModelId;

	public uint playerLevel;
}
