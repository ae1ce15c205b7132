/// <summary>
/// The team-mate an action aims at, read from the actiontarget byte of the match data. The targets
/// are the five positions, numbered like EPlayPosition.
/// </summary>
public enum ACTION_TARGET
{
	ACTION_TARGET_PG = 1,
	ACTION_TARGET_SG = 2,
	ACTION_TARGET_SF = 3,
	ACTION_TARGET_PF = 4,
	ACTION_TARGET_C = 5
}
