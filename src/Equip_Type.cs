/// <summary>
/// Equipment slot, compared with the equip_type byte of the equipment table. The handbook lists the
/// types in the order cuff, jersey, shoes, headwear and takes each value minus 1 as the button
/// index, so they are numbered 1 to 4 in that order.
/// </summary>
public enum Equip_Type
{
	equip_cuff = 1,
	equip_jersey = 2,
	equip_shoes = 3,
	equip_headwear = 4
}
