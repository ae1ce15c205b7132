/// <summary>
/// One item of the shop list the server sends: its index in the shop, the item, the currency and
/// prices, the buy limits (in all, per day, per week), the sale time window, the buy condition, the
/// VIP limit, and VIPNUM, the per-VIP-level limits as text.
/// </summary>
public struct GC_SEND_SHOP_ITEM
{
	public uint index;

	public uint item_id;

	public ushort item_type;

	public ushort currency_type;

	public uint original_price;

	public uint actual_price;

	public uint num_limit;

	public uint daily_num_limit;

	public uint week_num_limit;

	public uint time_limit;

	public uint limit_start_time;

	public uint conditions_type;

	public uint conditions_value;

	public uint vip_limit_num;

	public string VIPNUM;
}
