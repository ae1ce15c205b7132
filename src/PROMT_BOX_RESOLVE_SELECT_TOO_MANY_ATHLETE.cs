/// <summary>
/// Message tag of the prompt that confirms resolving orange or better players. The tag is the id of
/// the tip it shows (TisplayID.BROWSE_TIPS_WORD_97).
/// </summary>
public enum PROMT_BOX_RESOLVE_SELECT_TOO_MANY_ATHLETE
{
	RESOLVE_PLAYER = 97
}
