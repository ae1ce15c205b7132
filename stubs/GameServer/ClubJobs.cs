// Plain stand-in for the game server: the clubs (areas 30 and 31): the list, create, apply, agree,
// members, donation, leave or dissolve, and the club legend missions. Layouts are the ones
// ClubDataManager reads.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class MsgId
	{
		public const ushort CG_GROUP_LIST_P = 272;
		public const ushort GC_GROUP_LIST_P = 273;
		public const ushort CG_GROUP_OPERATION_P = 275;
		public const ushort GC_GROUP_OPERATION_P = 276;
		public const ushort CG_GROUP_MEMBER_LIST_P = 278;
		public const ushort GC_GROUP_MEMBER_LIST_P = 279;
		public const ushort CG_GROUP_DONATE_P = 281;
		public const ushort GC_GROUP_DONATE_P = 282;
	}

	/// <summary>A club: its leader, members (first is the leader), applicants, level and construction points.</summary>
	public class Club
	{
		public ulong Guid;
		public string Name;
		public ushort Level = 1;
		public uint Exp;
		public List<long> Members = new List<long>();
		public List<long> Applicants = new List<long>();
		public Dictionary<long, uint> Contribution = new Dictionary<long, uint>();
	}

	public partial class GameService
	{
		private static readonly List<Club> clubs = new List<Club>();
		private static ulong nextClubGuid = 5001;

		private static Club ClubOf(Team team)
		{
			return clubs.Find(c => c.Members.Contains(team.Guid));
		}
	}
}
