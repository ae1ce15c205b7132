/// <summary>
/// An equipment item the team owns, as the equipment screens show it: the server's item record
/// joined with the item and equipment tables. equip_eposition is the player position it is worn
/// at (0 = not worn); equip_intensify_scale is the strengthening level / 100.
/// </summary>
public class EquipListInfo
{
	public ulong equip_Guid;

	public uint equip_ItemID;

	public byte btype;

	public byte equip_eposition;

	public ushort equip_inten_Lv;

	public float equip_intensify_scale;

	public uint equip_icon;

	public string equip_name;

	public string equip_desc;

	public byte equip_quility;

	public uint equip_sale_price;

	public uint suit_id;
}
