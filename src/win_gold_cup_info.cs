using System.Collections.Generic;

/// <summary>
/// The reward of a won golden cup match: the player it is for, the number of rewards and the
/// rewards. Init() empties it before a reply is read in.
/// </summary>
public class win_gold_cup_info
{
	public ulong PlayerId;

	public ushort rewardNum;

	public List<win_gold_list> ls_item = new List<win_gold_list>();

	public void Init()
	{
		PlayerId = 0;
		rewardNum = 0;
		ls_item.Clear();
	}
}
