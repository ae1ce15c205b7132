/// <summary>
/// Tip ids of game errors. Diamond shortage is tip 11, as TipNum.DiamondNotEnougth.
/// </summary>
public enum GAME_ERROR
{
	NotEnoughDiamond = 11
}
