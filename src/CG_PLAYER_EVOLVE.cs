/// <summary>
/// Reply to a player's evolve: the error number (ERROR_ID, 0 = done) and, when done, the player
/// and the new evolve (star) level.
/// </summary>
public struct CG_PLAYER_EVOLVE
{
	public uint ErrorNo;

	public ulong PlayerID;

	public ushort PlayerLvEvolve;
}
