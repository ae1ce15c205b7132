/// <summary>
/// Goods type of the rewards of resolving players, in the numbering of ITEM_TYPE: items 1, gold
/// (40001) 4, players 8, soul stones (120001) 12.
/// </summary>
public enum tagAwardType
{
	AWARD_TYPE_ITEM = 1,
	AWARD_TYPE_MONEY = 4,
	AWARD_TYPE_ATHLETE = 8,
	AWARD_TYPE_SOUL = 12
}
