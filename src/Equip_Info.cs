/// <summary>
/// One row of EquipInfo.dat: an equipment item, its type and level, four attributes (base value
/// and gain per strengthening), strength, grade, suit, recommended positions, and the item and count
/// it can be exchanged for (0 = none).
/// </summary>
public struct Equip_Info
{
	public uint equiq_id;

	public string equip_name;

	public byte equip_type;

	public ushort equip_base_lv;

	public uint attribute_1_id;

	public ushort attribute_1_value_base;

	public float attribute_1_value_intensity;

	public uint attribute_2_id;

	public ushort attribute_2_value_base;

	public float attribute_2_value_intensity;

	public uint attribute_3_id;

	public ushort attribute_3_value_base;

	public float attribute_3_value_intensity;

	public uint attribute_4_id;

	public ushort attribute_4_value_base;

	public float attribute_4_value_intensity;

	public ushort equip_lv_strength;

	public uint grade;

	public uint suit_id;

	public string position_recommend;

	public uint exchange_item_id;

	public uint exchange_item_num;
}
