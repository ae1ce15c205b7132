/// <summary>
/// Message tag of the prompt that confirms selling purple or better players. The tag is the id of
/// the tip it shows (TisplayID.BROWSE_TIPS_WORD_24), as PlayerChooseListUI does for the card-full
/// prompt (tag 74).
/// </summary>
public enum PROMT_BOX_SALE_SELECT_TOO_MANY_ATHLETE
{
	SALE_PLAYER = 24
}
