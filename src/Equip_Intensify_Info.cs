/// <summary>
/// One row of EquipIntensifyInfo.dat: the gold a strengthening level costs and the strength it adds.
/// </summary>
public struct Equip_Intensify_Info
{
	public ushort intensify_lv;

	public uint gold_cost;

	public uint add_strength;
}
