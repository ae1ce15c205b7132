/// <summary>
/// One row of equipsuitinfo.dat: a suit, the equipment it needs, the attributes and strength it
/// activates (split at '|'), and its description.
/// </summary>
public struct Equip_Suit_Info
{
	public uint suit_id;

	public string suit_name;

	public string[] need_equip_id;

	public string[] activate_attribute;

	public string[] suit_strength;

	public string suit_describe;
}
