/// <summary>
/// A friend (or a recommended player) as the server lists it: id, name, team level, VIP level,
/// seconds since the last login (0 = online), whether the friend's encouragement was received
/// today (1 = received), combat power, and whether the player already asked to add them.
/// </summary>
public class FRIEND_BASE_INFO
{
	public ulong ID;

	public string Name;

	public uint Level;

	public uint VipLevel;

	public uint Time_Interval;

	public byte Received;

	public uint CombatPower;

	public bool Applied;
}
