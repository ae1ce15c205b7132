// Plain stand-in for the account and game servers: a team (the client's "character"), kept in
// memory, with what the client shows of it after the login.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Team
	{
		public long Guid;
		public string Name;
		/// <summary>The manager chosen on the role selection page (enumRole: 1 to 5).</summary>
		public int RoleId;
		public byte Level = 1;
		public uint Exp;
		public byte VipLevel;
		public uint Money = 10000;
		public uint Diamond = 100;
		public uint Energy = 60;
		public uint Phy = 60;
		/// <summary>The guide progress the client last saved; 0 (no guide to show) for a new team.</summary>
		public uint GuideBigId;

		/// <summary>A new team starts with five players, one on each position.</summary>
		public List<Player> Players = new List<Player>();
	}
}
