/// <summary>
/// One item shown in a prompt box or reward list: its type (ITEM_TYPE / GOODS_TYPE value), id,
/// count, its guid when it is an owned equipment item, and for a shop item its price and its
/// index in the shop.
/// </summary>
public class PromptGoodsInfoStruct
{
	public int goods_type;

	public uint goods_id;

	public int goods_num;

	public ulong goods_guid;

	public int goods_price;

	public uint goods_index;
}
