using System.Collections.Generic;

/// <summary>
/// The golden cup ranking: the team's own rank and points, and the ranked players. init()
/// empties it before a reply is read in.
/// </summary>
public class gold_cup_intergral_info
{
	public ushort rank;

	public uint intergral;

	public List<player_intergral_gold_cup_info> ls_playerinfo = new List<player_intergral_gold_cup_info>();

	public void init()
	{
		rank = 0;
		intergral = 0;
		ls_playerinfo.Clear();
	}
}
