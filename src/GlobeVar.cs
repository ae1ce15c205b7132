namespace Games.GlobeDefine
{
	/// <summary>
	/// Global values shared by the game's systems.
	/// </summary>
	public class GlobeVar
	{
		/// <summary>
		/// Player quality as in the quality column of the player table, numbered like
		/// PLAYERQUALITYCOLOR (green is 2).
		/// </summary>
		public enum PLAYER_QUALITY
		{
			PQ_GREEN = 2
		}
	}
}
