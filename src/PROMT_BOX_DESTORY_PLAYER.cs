/// <summary>
/// Message tag of the box that lists what resolving players gave. It shows goods, not a tip, so its
/// tag only has to differ from the other tags of PlayerChooseListUI (24, 74, 97).
/// </summary>
public enum PROMT_BOX_DESTORY_PLAYER
{
	WAR_END_GAIN_GOODS = 1
}
