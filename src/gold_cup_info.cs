using System.Collections.Generic;

/// <summary>
/// The golden cup as the server last sent it: the round, whether the team is out (1 = out), the
/// times and points, the teams taking part and the guids left at each stage (last eight,
/// semifinal, final, winner). init() empties it before a full reply is read in.
/// </summary>
public class gold_cup_info
{
	public ushort round;

	public ushort whether_out;

	public uint new_times;

	public uint integral;

	public uint wind;

	public List<gold_cup_team_info> ls_teamInfo = new List<gold_cup_team_info>();

	public List<ulong> ls_TheTeam = new List<ulong>();

	public List<ulong> ls_TheFinalEight = new List<ulong>();

	public List<ulong> ls_SemiFinal = new List<ulong>();

	public List<ulong> ls_FinalS = new List<ulong>();

	public List<ulong> ls_Winner = new List<ulong>();

	public void init()
	{
		round = 0;
		whether_out = 0;
		new_times = 0;
		integral = 0;
		wind = 0;
		ls_teamInfo.Clear();
		ls_TheTeam.Clear();
		ls_TheFinalEight.Clear();
		ls_SemiFinal.Clear();
		ls_FinalS.Clear();
		ls_Winner.Clear();
	}
}
