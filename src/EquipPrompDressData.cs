/// <summary>
/// What the equipment prompt box shows of a worn item: its guid, the position it is worn at, its
/// equipment type, item id, strengthening level and quality.
/// </summary>
public struct EquipPrompDressData
{
	public ulong equipguid;

	public byte bpos;

	public Equip_Type equiptype;

	public uint equip_item_id;

	public ushort equipintenlv;

	public byte equipquality;
}
