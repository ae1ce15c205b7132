// Plain stand-in for the game server: one player of a team, kept in memory.
namespace GameServer
{
	public class Player
	{
		public ulong Guid;
		public uint ModelId;
		public byte Level = 1;
		/// <summary>Dunk, two-point, three-point, ball control, steal, rebound, block, interference,
		/// speed.</summary>
		public float[] Attributes = new float[] { 50, 50, 50, 50, 50, 50, 50, 50, 50 };
		public ushort Value = 100;
		public byte Star;
		public byte LockState;
		/// <summary>Starting position 1-5, or 0 for a player who does not start.</summary>
		public short Position;
	}
}
