/// <summary>
/// Reply to a player's level-up: the error number (0 = done), the player and the new level.
/// </summary>
public struct GC_Player_LVUP
{
	public uint ErrorNo;

	public ulong PlayerID;

	public short PlayerLV;
}
