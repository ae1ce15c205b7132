/// <summary>
/// Describes one honor-shop entry: a player id, the required rank and honor, a daily limit and an
/// on-sale byte.
/// </summary>
public struct HonorshopCardInfo
{
	public ushort index;
	
	public uint playerId;
	
	public uint required_Rank;
	
	public uint required_Honor;
	
	public ushort num_limit_daily;
	
	public byte isOnSale;
}
