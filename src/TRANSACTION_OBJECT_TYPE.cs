/// <summary>
/// Goods type of what a player respawn gives back. Gold is goods type 4 wherever gold (item 40001)
/// is shown. The money and experience items (10002, 10001) and the returned items are item-table
/// entries, shown as plain items (goods type 1).
/// </summary>
public enum TRANSACTION_OBJECT_TYPE
{
	TO_ITEM = 1,
	TO_MONEY = 1,
	TO_PERSON_EXP = 1,
	TO_GOLD = 4
}
