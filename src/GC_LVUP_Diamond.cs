/// <summary>
/// Reply to finishing a player's training at once with diamonds: the error number (0 = done), the
/// player, the training slot and the player's new level.
/// </summary>
public struct GC_LVUP_Diamond
{
	public uint ErrorNo;

	public ulong PlayerID;

	public byte pos;

	public short PlayeLV;
}
