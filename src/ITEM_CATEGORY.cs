/// <summary>
/// Goods type for a head icon. ItemGoodsUI shows it from the item table like any plain item
/// (goods type 1).
/// </summary>
public enum ITEM_CATEGORY
{
	HEAD_ICON = 1
}
