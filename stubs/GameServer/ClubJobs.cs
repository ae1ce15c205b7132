// Plain stand-in for the game server: the clubs (areas 30 and 31): the list, create, apply, agree,
// members, donation, a member fought, leave or dissolve, and the club legend missions (chosen,
// challenged, tries bought). Layouts are the ones ClubDataManager reads; the legend's values reach
// RoleManager in the team frame (RoleData). Matches are the seeded simulation of MatchRecord.cs.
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
		public const ushort CG_GROUP_MEMBER_WAR_P = 284;
		public const ushort GC_GROUP_MEMBER_WAR_P = 285;
		public const ushort CG_GROUP_DONE_CHAPTER_P = 287;
		public const ushort GC_GROUP_DONE_CHAPTER_P = 288;
		public const ushort CG_GROUP_NEXT_CHAPTER_P = 290;
		public const ushort GC_GROUP_NEXT_CHAPTER_P = 291;
		public const ushort CG_GROUP_WAR_CHAPTER_P = 293;
		public const ushort GC_GROUP_WAR_CHAPTER_P = 294;
		public const ushort CG_GROUP_BUY_CHALLENGE_TIMES_P = 539;
		public const ushort GC_GROUP_BUY_CHALLENGE_TIMES_P = 540;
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
		/// <summary>Each member's donations on the day of DonationDay.</summary>
		public Dictionary<long, uint> DonationsToday = new Dictionary<long, uint>();
		public DateTime DonationDay = DateTime.Today;
		/// <summary>The legend mission the leader chose (guildlegendinfo.dat id; 0 none yet) and the last passed.</summary>
		public ushort LegendMission;
		public ushort LegendPassed;
		/// <summary>The chosen mission's score: the club's and each member's.</summary>
		public uint LegendScore;
		public Dictionary<long, uint> LegendScores = new Dictionary<long, uint>();
	}

	public partial class Team
	{
		/// <summary>The legend matches played and the tries bought on LegendDay.</summary>
		public uint LegendPlayed, LegendBought;
		public DateTime LegendDay = DateTime.Today;
	}

	public partial class GameService
	{
		private static readonly List<Club> clubs = new List<Club>();
		private static ulong nextClubGuid = 5001;

		private static Club ClubOf(Team team)
		{
			return clubs.Find(c => c.Members.Contains(team.Guid));
		}

		// operation flags (ClubDataManager.ClubOperationFlag)
		const byte OpCreate = 1, OpApply = 2, OpAgree = 3, OpReject = 4, OpFire = 5, OpChangeLeader = 6, OpDissolve = 7,
			OpLeave = 8, OpCancelApply = 9;
		// refusals, by the texts the screens show: 2238 no such club, 2314 join a club first, 2227 enter a
		// club name, 11 not enough diamonds, 82 not enough gold
		// 2317 "{0} donations a day": the donations a member may make a day at the club's level are made
		const uint NoClub = 2238, NotMember = 2314, NoName = 2227, DonationLimit = 2317;

		private static Club FindClub(ulong guid)
		{
			return clubs.Find(c => c.Guid == guid);
		}

		/// <summary>79 bytes: byte my status (1 applied, 2 member), uint64 club, char[30] name, uint64 leader,
		/// char[20] leader name, uint16 level, uint16 members, uint32 strength, uint32 construction.</summary>
		private static void WriteClub(BodyWriter w, Club c, Team team)
		{
			Team leader = FindTeam(c.Members[0]);
			uint strength = 0;
			foreach (long m in c.Members)
			{
				Team t = FindTeam(m);
				if (t != null) strength += t.Strength;
			}
			byte status = (byte)(c.Members.Contains(team.Guid) ? 2 : c.Applicants.Contains(team.Guid) ? 1 : 0);
			w.Byte(status).UInt64(c.Guid).Fixed(c.Name, 30).Int64(leader.Guid).Fixed(leader.Name, 20).UInt16(c.Level)
				.UInt16((ushort)c.Members.Count).UInt32(strength).UInt32(c.Exp);
		}

		/// <summary>Body: byte type (1 the list, 3 by name), uint64 team, char[30] name. Reply: uint16 count,
		/// count x club (79 bytes).</summary>
		[Handles(MsgId.CG_GROUP_LIST_P)]
		private void OnClubList(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte type = reader.Byte();
			reader.Skip(8);
			string name = reader.Fixed(30);
			List<Club> found = clubs.FindAll(c => type != 3 || c.Name == name);
			BodyWriter w = new BodyWriter().UInt16((ushort)found.Count);
			foreach (Club c in found) WriteClub(w, c, team);
			conn.Send(MsgId.GC_GROUP_LIST_P, w.ToArray());
		}

		/// <summary>Body: byte flag, uint64 team, uint64 club, char[30] name, uint64 other team. Reply: byte flag,
		/// uint32 error; on 0 uint64 team, uint64 club, char[30] club name, uint64 other team. Creating costs the
		/// diamonds of parameter 6001; the leader agrees, refuses, fires or hands over; a leader leaving
		/// dissolves the club.</summary>
		[Handles(MsgId.CG_GROUP_OPERATION_P)]
		private void OnClubOperation(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte flag = reader.Byte();
			reader.Skip(8);
			ulong clubGuid = reader.UInt64();
			string name = reader.Fixed(30);
			long other = reader.Int64();
			Club mine = ClubOf(team);
			Club club = flag == OpCreate ? null : (mine ?? FindClub(clubGuid));
			bool leader = mine != null && mine.Members[0] == team.Guid;
			uint error = 0;
			switch (flag)
			{
				case OpCreate:
					uint cost = Parameter(6001);
					if (mine != null) error = 2238;
					else if (name.Trim().Length == 0) error = NoName;
					else if (team.Diamond < cost) error = 11;
					else
					{
						GiveGoods(conn, team, Diamond, -(long)cost);
						SendMoney(conn, team);
						club = new Club { Guid = nextClubGuid++, Name = name, Level = settings.ClubLevel };
						club.Members.Add(team.Guid);
						clubs.Add(club);
						foreach (Club c in clubs) c.Applicants.Remove(team.Guid);
					}
					break;
				case OpApply:
				case OpCancelApply:
					club = FindClub(clubGuid);
					if (club == null) error = NoClub;
					else if (mine != null) error = 2238;
					else if (flag == OpApply && !club.Applicants.Contains(team.Guid)) club.Applicants.Add(team.Guid);
					else if (flag == OpCancelApply) club.Applicants.Remove(team.Guid);
					break;
				case OpAgree:
				case OpReject:
					if (!leader || !mine.Applicants.Contains(other)) error = NotMember;
					else
					{
						mine.Applicants.Remove(other);
						Team joined = FindTeam(other);
						if (flag == OpAgree && joined != null && ClubOf(joined) == null)
						{
							mine.Members.Add(other);
							foreach (Club c in clubs) c.Applicants.Remove(other);
						}
					}
					break;
				case OpFire:
				case OpChangeLeader:
					if (!leader || other == team.Guid || !mine.Members.Contains(other)) error = NotMember;
					else if (flag == OpFire) mine.Members.Remove(other);
					else
					{
						mine.Members.Remove(other);
						mine.Members.Insert(0, other);
					}
					break;
				case OpDissolve:
				case OpLeave:
					if (mine == null || (flag == OpDissolve && !leader)) error = NotMember;
					else if (flag == OpDissolve || (leader && mine.Members.Count == 1)) clubs.Remove(mine);
					else
					{
						mine.Members.Remove(team.Guid);
						mine.Contribution.Remove(team.Guid);
					}
					break;
				default:
					error = NotMember;
					break;
			}
			BodyWriter w = new BodyWriter().Byte(flag).UInt32(error);
			if (error == 0)
			{
				w.Int64(team.Guid).UInt64(club == null ? 0 : club.Guid).Fixed(club == null ? name : club.Name, 30).Int64(other);
			}
			conn.Send(MsgId.GC_GROUP_OPERATION_P, w.ToArray());
		}

		/// <summary>Body: byte type (1 members, 2 applicants), uint64 club. Reply: byte type, uint64 club, uint16
		/// count, count x (uint64 team, char[20] name, uint16 level, uint16 vip, uint32 strength, then for members
		/// uint32 score, uint32 contribution, uint32 offline time, for applicants uint32 apply time; byte online).</summary>
		[Handles(MsgId.CG_GROUP_MEMBER_LIST_P)]
		private void OnClubMembers(Connection conn, BodyReader reader)
		{
			byte type = reader.Byte();
			ulong guid = reader.UInt64();
			Club club = FindClub(guid);
			List<long> list = club == null ? new List<long>() : type == 1 ? club.Members : club.Applicants;
			BodyWriter w = new BodyWriter().Byte(type).UInt64(guid).UInt16((ushort)list.Count);
			foreach (long m in list)
			{
				Team t = FindTeam(m);
				w.Int64(t.Guid).Fixed(t.Name, 20).UInt16(t.Level).UInt16(t.VipLevel).UInt32(t.Strength);
				if (type == 1)
				{
					uint given;
					club.Contribution.TryGetValue(m, out given);
					w.UInt32(0).UInt32(given).UInt32(0);
				}
				else
				{
					w.UInt32((uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
				}
				w.Byte((byte)(Online(t) != null ? 1 : 0));
			}
			conn.Send(MsgId.GC_GROUP_MEMBER_LIST_P, w.ToArray());
		}

		/// <summary>Body: uint64 club, uint32 donation (guiddonateinfo.dat, 84 bytes a row: uint32 id, char[60]
		/// name, uint32 diamonds, gold, construction, contribution, daily limit). The team pays, the club gains
		/// the construction (levelling up by guildlvupinfo.dat) and the team the contribution, as many times a day as
		/// the club level's row allows. Reply: uint32 error (0, 11 diamonds, 82 gold, 2314 not a member, 2317 the
		/// day's donations made); on 0 uint64 team, uint32 donation.</summary>
		[Handles(MsgId.CG_GROUP_DONATE_P)]
		private void OnClubDonate(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			reader.Skip(8);
			uint id = reader.UInt32();
			Club club = ClubOf(team);
			BodyReader row = tables.Rows("guiddonateinfo.dat", 84).Find(r => r.Copy().UInt32() == id);
			uint error = 0, diamonds = 0, gold = 0, construction = 0, contribution = 0;
			if (row != null)
			{
				row.Skip(64);
				diamonds = row.UInt32();
				gold = row.UInt32();
				construction = row.UInt32();
				contribution = row.UInt32();
			}
			uint today = 0, limit = 0;
			if (club != null)
			{
				if (club.DonationDay != DateTime.Today)
				{
					club.DonationsToday.Clear();
					club.DonationDay = DateTime.Today;
				}
				club.DonationsToday.TryGetValue(team.Guid, out today);
				BodyReader lv = tables.Rows("guildlvupinfo.dat", 275).Find(r => r.Copy().UInt32() == club.Level);
				if (lv != null)
				{
					lv.Skip(12);
					limit = lv.UInt32();
				}
			}
			if (club == null || row == null) error = NotMember;
			else if (today >= limit) error = DonationLimit;
			else if (team.Diamond < diamonds) error = 11;
			else if (team.Money < gold) error = 82;
			if (error == 0)
			{
				GiveGoods(conn, team, Diamond, -(long)diamonds);
				GiveGoods(conn, team, Gold, -(long)gold);
				uint given;
				club.Contribution.TryGetValue(team.Guid, out given);
				club.Contribution[team.Guid] = given + contribution;
				club.DonationsToday[team.Guid] = today + 1;
				club.Exp += construction;
				foreach (BodyReader lv in tables.Rows("guildlvupinfo.dat", 275))
				{
					uint level = lv.UInt32(), need = lv.UInt32();
					if (level == club.Level && club.Exp >= need && need > 0)
					{
						club.Exp -= need;
						club.Level++;
					}
				}
			}
			BodyWriter w = new BodyWriter().UInt32(error);
			if (error == 0) w.Int64(team.Guid).UInt32(id);
			conn.Send(MsgId.GC_GROUP_DONATE_P, w.ToArray());
			// after the reply: the money push refreshes the lobby, which then shows the donation
			if (error == 0) SendMoney(conn, team);
		}

		// ---------------- 31. club legend ----------------

		/// <summary>No body (the screen asks when it opens). The team frame with the legend's values,
		/// then the reply: uint16 last passed mission, uint16 chosen mission, uint16 next mission.</summary>
		[Handles(MsgId.CG_GROUP_DONE_CHAPTER_P)]
		private void OnLegendInfo(Connection conn, BodyReader reader)
		{
			Club club = ClubOf(conn.Account.Team);
			SendLegendValues(conn, conn.Account.Team);
			ushort passed = club == null ? (ushort)0 : club.LegendPassed, chosen = club == null ? (ushort)0 : club.LegendMission;
			conn.Send(MsgId.GC_GROUP_DONE_CHAPTER_P, new BodyWriter().UInt16(passed).UInt16(chosen).UInt16(chosen).ToArray());
		}

		/// <summary>Body: uint64 club, uint32 mission (guildlegendinfo.dat). The leader chooses the mission the
		/// club plays. Reply: uint32 error (0, 2314 not the leader or no such mission); on 0 uint16 mission.</summary>
		[Handles(MsgId.CG_GROUP_NEXT_CHAPTER_P)]
		private void OnLegendNext(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			reader.Skip(8);
			uint mission = reader.UInt32();
			Club club = ClubOf(team);
			bool known = tables.Rows("guildlegendinfo.dat", 855).Exists(r => r.UInt16() == mission);
			if (club == null || club.Members[0] != team.Guid || !known)
			{
				conn.Send(MsgId.GC_GROUP_NEXT_CHAPTER_P, new BodyWriter().UInt32(NotMember).ToArray());
				return;
			}
			if (club.LegendMission != mission)
			{
				club.LegendScore = 0;
				club.LegendScores.Clear();
			}
			club.LegendMission = (ushort)mission;
			SendLegendValues(conn, team);
			conn.Send(MsgId.GC_GROUP_NEXT_CHAPTER_P, new BodyWriter().UInt32(0).UInt16((ushort)mission).ToArray());
		}

		/// <summary>The chosen mission's guildlegendinfo.dat row (855 bytes: uint16 id, char[64] name,
		/// uint32 npc team, uint32 head, uint16 tries a day, uint32 pass value, ...), or null.</summary>
		private BodyReader LegendRow(Club club)
		{
			ushort mission = club == null ? (ushort)0 : club.LegendMission;
			BodyReader row = tables.Rows("guildlegendinfo.dat", 855).Find(r => r.Copy().UInt16() == mission);
			if (row != null) row.Skip(66);
			return row;
		}

		/// <summary>The legend's values of the team frame: my score, the club's score, tries left today
		/// (the mission's tries a day and those bought, less those played), tries bought today.</summary>
		private uint[] LegendValues(Team team)
		{
			if (team.LegendDay != DateTime.Today)
			{
				team.LegendDay = DateTime.Today;
				team.LegendPlayed = team.LegendBought = 0;
			}
			Club club = ClubOf(team);
			BodyReader row = LegendRow(club);
			uint tries = 0, mine = 0;
			if (row != null)
			{
				row.Skip(8);
				tries = row.UInt16();
			}
			if (club != null) club.LegendScores.TryGetValue(team.Guid, out mine);
			tries += team.LegendBought;
			return new uint[] { mine, club == null ? 0 : club.LegendScore, tries > team.LegendPlayed ? tries - team.LegendPlayed : 0, team.LegendBought };
		}

		/// <summary>The team frame again, with the legend's values as they now stand.</summary>
		private void SendLegendValues(Connection conn, Team team)
		{
			conn.Send(MsgId.nCG_CHARACTER_LOGIN_P, RoleData.TeamInfo(team, LegendValues(team)));
		}

		/// <summary>Body: uint64 member. A match with a member of the club. Reply: uint32 error (0, 2314
		/// not in the club), uint64 member, the match file's URL (100 bytes).</summary>
		[Handles(MsgId.CG_GROUP_MEMBER_WAR_P)]
		private void OnClubMemberWar(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			long guid = reader.Int64();
			Club club = ClubOf(team);
			Team rival = FindTeam(guid);
			if (club == null || rival == null || rival == team || !club.Members.Contains(guid))
			{
				conn.Send(MsgId.GC_GROUP_MEMBER_WAR_P, new BodyWriter().UInt32(NotMember).ToArray());
				return;
			}
			WarResult result = WarSimulation.Play(1, 7, MatchTeamSide(team), MatchTeamSide(rival), MatchSeed(team));
			string url = result.Publish(settings, new List<int[]>(), null);
			conn.Send(MsgId.GC_GROUP_MEMBER_WAR_P, new BodyWriter().UInt32(0).Int64(guid).Fixed(url, 100).ToArray());
		}

		/// <summary>Body: uint32 npc team of the chosen mission. A try: the match against the mission's
		/// NPC team; the points the team scored add to its score and the club's (guildlegendinfo.dat
		/// extra_grade_type 1, the team's total), which pass the mission at its pass value. Reply: uint32
		/// error (0; 2314 no club or not the chosen mission's team; 2382 no tries left; 2379 passed),
		/// uint64 team, the match file's URL (100 bytes); the team frame before it.</summary>
		[Handles(MsgId.CG_GROUP_WAR_CHAPTER_P)]
		private void OnLegendWar(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint npcTeam = reader.UInt32();
			Club club = ClubOf(team);
			BodyReader row = LegendRow(club);
			uint missionTeam = 0, pass = 0;
			if (row != null)
			{
				missionTeam = row.UInt32();
				row.Skip(6);
				pass = row.UInt32();
			}
			uint error = row == null || missionTeam != npcTeam ? NotMember : LegendValues(team)[2] == 0 ? 2382u : club.LegendScore >= pass ? 2379u : 0;
			WarSide npc = error == 0 ? MatchNpcSide((int)npcTeam) : null;
			if (npc == null)
			{
				conn.Send(MsgId.GC_GROUP_WAR_CHAPTER_P, new BodyWriter().UInt32(error == 0 ? NotMember : error).ToArray());
				return;
			}
			WarResult result = WarSimulation.Play(2, 6, MatchTeamSide(team), npc, MatchSeed(team));
			uint score = (uint)result.OffenseScore, mine;
			club.LegendScores.TryGetValue(team.Guid, out mine);
			club.LegendScores[team.Guid] = mine + score;
			club.LegendScore += score;
			if (club.LegendScore >= pass) club.LegendPassed = club.LegendMission;
			team.LegendPlayed++;
			string url = result.Publish(settings, new List<int[]>(), null);
			SendLegendValues(conn, team);
			conn.Send(MsgId.GC_GROUP_WAR_CHAPTER_P, new BodyWriter().UInt32(0).Int64(team.Guid).Fixed(url, 100).ToArray());
		}

		/// <summary>No body: one more try today for the n-th price (OverallTimeInfo.dat
		/// cost_challenge_times) within the VIP level's guild_challenge_times. Reply: uint32 error (0,
		/// 36 no buys left, 11 diamonds short, 2314 no club); the money and the team frame before it.</summary>
		[Handles(MsgId.CG_GROUP_BUY_CHALLENGE_TIMES_P)]
		private void OnLegendBuyTries(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint bought = LegendValues(team)[3];
			uint cost = TimePrice(bought + 1, 11);
			uint error = ClubOf(team) == null ? NotMember : bought >= VipValue(team.VipLevel, 368, false) ? 36u : team.Diamond < cost ? 11u : 0;
			if (error == 0)
			{
				team.LegendBought++;
				GiveGoods(conn, team, Diamond, -(long)cost);
				SendMoney(conn, team);
				SendLegendValues(conn, team);
			}
			conn.Send(MsgId.GC_GROUP_BUY_CHALLENGE_TIMES_P, new BodyWriter().UInt32(error).ToArray());
		}
	}
}
