/// <summary>
/// The npc_flag of a challenge opponent: 1 is an NPC team, 0 a real player (PlayerInfoUI).
/// </summary>
public enum PVP_BOT_TYPE
{
	PVP_BOT_TYPE_PLAYER = 0,
	PVP_BOT_TYPE_NPC = 1
}
