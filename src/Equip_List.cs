/// <summary>
/// What one equipment list entry shows: the item, its icon, name, description, quality, the
/// strengthening level as display text and the strengthening progress (0..1).
/// </summary>
public struct Equip_List
{
	public uint equip_itemID;

	public uint equip_guid;

	public string equip_name;

	public string equip_desc;

	public string equip_icon_atlas;

	public string equip_icon_name;

	public byte equip_quility;

	public string equip_cur_inten_lv;

	public float equip_inten_scale;
}
