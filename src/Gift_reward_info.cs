/// <summary>
/// Describes one gift by its id, name and type byte, followed by six fixed reward slots. Each slot,
/// reward_item1 through reward_item6, is a type byte, an item id and a count. A gift with fewer
/// rewards still carries all six slots.
/// </summary>
public struct Gift_reward_info
{
	public uint gift_id;
	
	public string gift_name;
	
	public byte gift_type;
	
	public byte reward_item1_type;
	
	public uint reward_item1_id;
	
	public uint reward_item1_num;
	
	public byte reward_item2_type;
	
	public uint reward_item2_id;
	
	public uint reward_item2_num;
	
	public byte reward_item3_type;
	
	public uint reward_item3_id;
	
	public uint reward_item3_num;
	
	public byte reward_item4_type;
	
	public uint reward_item4_id;
	
	public uint reward_item4_num;
	
	public byte reward_item5_type;
	
	public uint reward_item5_id;
	
	public uint reward_item5_num;
	
	public byte reward_item6_type;
	
	public uint reward_item6_id;
	
	public uint reward_item6_num;
}
