/// <summary>
/// One club as the server lists it. my_status: 0 = none, 1 = the club the player applies to,
/// 2 = the player's own club. passed_mission_id is the last legend mission the club passed.
/// </summary>
public struct GC_Club_Info
{
	public byte my_status;

	public ulong club_guid;

	public string club_name;

	public ulong club_manager_guid;

	public string club_manager_name;

	public ushort club_level;

	public ushort club_member_num;

	public uint club_strength;

	public uint club_contribution_exp;

	public ushort passed_mission_id;
}
