/// <summary>
/// Player quality as compared with the quality column of the player table, numbered like
/// EPLAYERQUALITY: purple 4, orange (gold) 5.
/// </summary>
public enum tagPlayerQuality
{
	PLAYER_QUALITY_PURPLE = 4,
	PLAYER_QUALITY_ORANGE = 5
}
