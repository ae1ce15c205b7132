/// <summary>
/// Reply to putting a player into training: the error number (0 = done), the training slot, the
/// player and the training time.
/// </summary>
public struct GC_Player_Training
{
	public uint ErrorNo;

	public byte pos;

	public ulong TrainingPlayerID;

	public uint TrainingTime;
}
