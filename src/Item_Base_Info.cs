/// <summary>
/// Holds the fixed data for one item: its name, type, quality and strength, overlay count, sale
/// price, use flag and effect, icon, and description. It also holds the level and VIP level needed
/// to use it, and any item or player it requires.
/// </summary>
public struct Item_Base_Info
{
	public uint item_id;
	
	public string item_name;
	
	public byte item_type;
	
	public byte item_quality;
	
	public uint item_strength;
	
	public ushort overlay_num;
	
	public uint price_sale;
	
	public byte is_use;
	
	public ushort use_result_type;
	
	public int use_result_value;
	
	public uint icon_id;
	
	public string item_describe;
	
	public ushort use_require_lv;
	
	public ushort use_require_vip_lv;
	
	public string use_require_item;
	
	public string use_require_player;
}
