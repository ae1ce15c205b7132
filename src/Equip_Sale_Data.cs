/// <summary>
/// What one entry of the equipment sale list shows. equip_cur_inten_lv is display text that holds
/// only the level's digits; equip_cur_dress is set for an item that is worn.
/// </summary>
public struct Equip_Sale_Data
{
	public uint equip_itemID;

	public ulong equip_itemGuiD;

	public string equip_name;

	public string equip_desc;

	public string equip_icon_atlas;

	public string equip_icon_name;

	public byte equip_quility;

	public string equip_cur_inten_lv;

	public uint equip_sale_price;

	public bool equip_cur_dress;
}
