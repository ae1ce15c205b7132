/// <summary>
/// Goods type of a PromptGoodsInfoStruct, in the numbering of ITEM_TYPE: 1 is a plain item shown
/// from the item table (CheckPointItem), 2 a gift pack (ItemGoodsUI).
/// </summary>
public enum GOODS_TYPE
{
	GT_ITEM = 1,
	GT_GIFT = 2
}
