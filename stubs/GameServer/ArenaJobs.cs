// Plain stand-in for the game server: the challenge (area 17: opponents, challenge, cooldown,
// ranking, battle records) and ToPeak (area 18: floor info, challenge a floor, sweep, reset).
// Opponents are the shipped NPC teams (NpcTeamInfo.dat): teams 10-1 hold challenge ranks 1-10 (the
// strongest first), floor n of ToPeak is team 10001 + n.
// Each match is the seeded simulation of MatchRecord.cs, served as a match file. Layouts:
// ChallengeManager.GetPlayerInfo / GetChallengeRes / GetRankInfo / GetRecordInfo,
// ToPeakManager.GetPeakRoadInfo / GetPeakRoadChallengeInfo / GetSweepInfo / GetPeakRoadResetInfo.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class GameService
	{
		/// <summary>Energy a challenge takes (ChallengePlayerUI checks 10 before it sends).</summary>
		public const uint ChallengeEnergy = 10;
		/// <summary>Challenge errors: 1 no energy, 2 no such opponent.</summary>
		public const uint ChallengeNoEnergy = 1, ChallengeNoOpponent = 2;
		/// <summary>ToPeak: two tries and one reset a day (ToPeakManager resets to 2 tries).</summary>
		public const ushort PeakTries = 2, PeakResets = 1;

		/// <summary>The challenge ranks: NPC teams 10-1 on ranks 1-10, then the teams in the order they came.</summary>
		private static readonly List<long> challengeRanks = new List<long>();

		private uint ChallengeRank(Team team)
		{
			if (challengeRanks.Count == 0)
			{
				for (long id = 10; id >= 1; id--) challengeRanks.Add(-id);
			}
			int i = challengeRanks.IndexOf(team.Guid);
			if (i < 0)
			{
				challengeRanks.Add(team.Guid);
				i = challengeRanks.Count - 1;
			}
			return (uint)(i + 1);
		}

		/// <summary>One 114-byte entry of a list: id, npc flag, level, name, vip, rank, captain,
		/// strength, other value, five (card id, evolve level).</summary>
		private void ArenaEntry(BodyWriter w, long id, uint rank)
		{
			WarSide side = id < 0 ? MatchNpcSide((int)-id) : null;
			Team team = id < 0 ? null : FindTeam(id);
			if (side == null)
			{
				side = team != null ? MatchTeamSide(team) : new WarSide();
			}
			int strength = 0;
			foreach (WarPlayer p in side.Players) if (p.Attr != null) foreach (float f in p.Attr) strength += (int)f;
			w.Int64(id < 0 ? -id : id).UInt32(id < 0 ? 1u : 0u).UInt16(side.Level).Fixed(side.Name, 30).UInt32(team != null ? team.VipLevel : 0u)
				.UInt32(rank).UInt32(side.Players.Count > 0 ? (uint)side.Players[0].Id : 0).UInt32((uint)strength).UInt32(0);
			for (int i = 0; i < 5; i++)
			{
				w.UInt32(i < side.Players.Count ? (uint)side.Players[i].Id : 0).UInt32(0);
			}
		}

		/// <summary>No body. Reply: uint64 last challenge time, uint32 my rank, byte count, entries (the
		/// five ranks above mine).</summary>
		[Handles(MsgId.CG_CHALLENGE_LIST_P)]
		private void OnChallengeList(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint rank = ChallengeRank(team);
			int first = Math.Max(0, (int)rank - 6);
			BodyWriter w = new BodyWriter().UInt64(team.LastChallenge).UInt32(rank).Byte((byte)(rank - 1 - first));
			for (int i = first; i < rank - 1; i++)
			{
				ArenaEntry(w, challengeRanks[i], (uint)i + 1);
			}
			conn.Send(MsgId.GC_CHALLENGE_LIST_P, w.ToArray());
		}

		/// <summary>Body: int64 id, uint16 npc flag, uint32 rank. Reply: uint32 code, then the match
		/// file's URL (100 bytes). A win takes the opponent's rank when it is better.</summary>
		[Handles(MsgId.CG_CHALLENGE_P)]
		private void OnChallenge(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			long id = reader.Int64();
			ushort npc = reader.UInt16();
			uint myRank = ChallengeRank(team);
			long key = npc == 1 ? -id : id;
			int at = challengeRanks.IndexOf(key);
			uint error = team.Energy < ChallengeEnergy ? ChallengeNoEnergy : at < 0 || key == team.Guid ? ChallengeNoOpponent : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_CHALLENGE_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			Team rival = npc == 1 ? null : FindTeam(id);
			WarSide other = npc == 1 ? MatchNpcSide((int)id) : rival != null ? MatchTeamSide(rival) : null;
			WarResult result = WarSimulation.Play(npc == 1 ? (byte)2 : (byte)1, 1, MatchTeamSide(team), other ?? new WarSide(), MatchSeed(team));
			team.Energy -= ChallengeEnergy;
			team.LastChallenge = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			int honor = result.Won ? 20 : 5;
			if (result.Won && at < myRank - 1)
			{
				challengeRanks[(int)myRank - 1] = key;
				challengeRanks[at] = team.Guid;
			}
			MatchGive(team, 0, 0, honor);
			string url = result.Publish(settings, new List<int[]> { new int[] { 6, 0, honor } }, null);
			// the battle record, for both teams: rank now, time, attacker, defender, result, rank change, file
			uint newRank = ChallengeRank(team);
			BodyWriter record = new BodyWriter().UInt32(newRank).UInt32((uint)team.LastChallenge)
				.UInt32((uint)team.Guid).Fixed(team.Name, 30).UInt32(team.Level)
				.UInt32((uint)id).Fixed(other != null ? other.Name : "", 30).UInt32(other != null ? other.Level : 0u)
				.Int16((short)(result.Won ? 1 : 0)).UInt32(myRank - newRank).Fixed(url, 100);
			team.ChallengeRecords.Insert(0, record.ToArray());
			if (rival != null) rival.ChallengeRecords.Insert(0, record.ToArray());
			MatchSendMoney(conn, team);
			conn.Send(MsgId.GC_CHALLENGE_P, new BodyWriter().UInt32(0).Fixed(url, 100).ToArray());
		}

		/// <summary>No body. Reply: byte count, a skipped byte, the team's battle records (newest first,
		/// ten at most; 190 bytes each).</summary>
		[Handles(MsgId.CG_CHALLENGE_GAME_P)]
		private void OnChallengeRecords(Connection conn, BodyReader reader)
		{
			List<byte[]> records = conn.Account.Team.ChallengeRecords;
			int count = Math.Min(10, records.Count);
			BodyWriter w = new BodyWriter().Byte((byte)count).Byte(0);
			for (int i = 0; i < count; i++) w.Raw(records[i]);
			conn.Send(MsgId.GC_CHALLENGE_GAME_P, w.ToArray());
		}

		/// <summary>Body: int16 page (from 1). Reply: uint32 code, uint16 count, entries (ten ranks a page).</summary>
		[Handles(MsgId.CG_CHALLENGE_RANK_P)]
		private void OnChallengeRank(Connection conn, BodyReader reader)
		{
			ChallengeRank(conn.Account.Team);
			int page = Math.Max(1, (int)reader.Int16());
			int first = (page - 1) * 10;
			int count = Math.Max(0, Math.Min(10, challengeRanks.Count - first));
			BodyWriter w = new BodyWriter().UInt32(0).UInt16((ushort)count);
			for (int i = first; i < first + count; i++)
			{
				ArenaEntry(w, challengeRanks[i], (uint)i + 1);
			}
			conn.Send(MsgId.GC_CHALLENGE_RANK_P, w.ToArray());
		}

		/// <summary>No body: clears the cooldown after a challenge for today's n-th price (OverallTimeInfo.dat
		/// cost_diamond_clear_cd) within the VIP level's clear_cd_times. Reply: uint32 code (36 no times
		/// left, 11 diamonds short).</summary>
		[Handles(MsgId.CG_CLEAR_CHALLENGE_TIME_P)]
		private void OnClearChallengeTime(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint cost = TimePrice(team.ChallengeClears + 1, 6);
			uint error = team.ChallengeClears >= VipValue(team.VipLevel, 340, false) ? 36u : team.Diamond < cost ? 11u : 0;
			if (error == 0)
			{
				team.ChallengeClears++;
				team.LastChallenge = 0;
				GiveGoods(conn, team, Diamond, -(long)cost);
				SendMoney(conn, team);
			}
			conn.Send(MsgId.GC_CLEAR_CHALLENGE_TIME_P, new BodyWriter().UInt32(error).ToArray());
		}

		/// <summary>No body. Reply: uint16 tries left, resets left, best floor, current floor, uint32
		/// start of the sweep running (0: none).</summary>
		[Handles(MsgId.CG_REPEAK_ROAD_INFO_P)]
		private void OnPeakInfo(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			conn.Send(MsgId.GC_REPEAK_ROAD_INFO_P, new BodyWriter().UInt16((ushort)(PeakTries - team.PeakLosses))
				.UInt16((ushort)(PeakResets - team.PeakResetsUsed)).UInt16(team.PeakTop).UInt16(team.PeakFloor)
				.UInt32(DateTimeOffset.UtcNow.ToUnixTimeSeconds() < team.PeakSweepEnd ? team.PeakSweepStart : 0).ToArray());
		}

		/// <summary>No body: the current floor's NPC team (10001 + floor). Reply: uint32 code, int16
		/// won (1) or lost (0), int16 the floor reached, the match file's URL (100 bytes). A win gives
		/// the floor's coin (RoadPeakInfo.dat, 344-byte rows: id, two skipped, coin).</summary>
		[Handles(MsgId.CG_REPEAK_ROAD_CHALLENGE_P)]
		private void OnPeakChallenge(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			WarSide npc = MatchNpcSide(10001 + team.PeakFloor);
			if (team.PeakLosses >= PeakTries || npc == null)
			{
				conn.Send(MsgId.GC_REPEAK_ROAD_CHALLENGE_P, new BodyWriter().UInt32(1).Int16(0).Int16((short)team.PeakFloor).Fixed("", 100).ToArray());
				return;
			}
			WarResult result = WarSimulation.Play(2, 1, MatchTeamSide(team), npc, MatchSeed(team));
			List<int[]> rewards = new List<int[]>();
			if (result.Won)
			{
				team.PeakFloor++;
				team.PeakTop = Math.Max(team.PeakTop, team.PeakFloor);
				foreach (BodyReader r in tables.Rows("RoadPeakInfo.dat", 344))
				{
					if (r.UInt32() != team.PeakFloor) continue;
					r.Skip(8);
					int coin = (int)r.UInt32();
					MatchGive(team, coin, 0, 0);
					rewards.Add(new int[] { 1, 0, coin });
				}
			}
			else
			{
				team.PeakLosses++;
			}
			string url = result.Publish(settings, rewards, null);
			MatchSendMoney(conn, team);
			conn.Send(MsgId.GC_REPEAK_ROAD_CHALLENGE_P, new BodyWriter().UInt32(0).Int16((short)(result.Won ? 1 : 0))
				.Int16((short)team.PeakFloor).Fixed(url, 100).ToArray());
		}

		/// <summary>No body: sweeps from the current floor to the best one, each floor's coin given
		/// (RoadPeakInfo.dat: consume time at 271). Reply: uint32 code (1: nothing to sweep, 2: a sweep
		/// runs), uint32 start, uint32 duration (the floors' consume times).</summary>
		[Handles(MsgId.CG_REPEAK_ROAD_QUICK_CHALLENGE_P)]
		private void OnPeakSweep(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint now = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			uint error = team.PeakFloor >= team.PeakTop ? 1u : now < team.PeakSweepEnd ? 2u : 0u;
			uint duration = 0;
			if (error == 0)
			{
				foreach (BodyReader r in tables.Rows("RoadPeakInfo.dat", 344))
				{
					uint floor = r.UInt32();
					if (floor <= team.PeakFloor || floor > team.PeakTop) continue;
					r.Skip(8);
					MatchGive(team, (int)r.UInt32(), 0, 0);
					r.Skip(255);
					duration += r.UInt32();
				}
				team.PeakFloor = team.PeakTop;
				team.PeakSweepStart = now;
				team.PeakSweepEnd = now + duration;
				MatchSendMoney(conn, team);
			}
			conn.Send(MsgId.GC_REPEAK_ROAD_QUICK_CHALLENGE_P, new BodyWriter().UInt32(error).UInt32(now).UInt32(duration).ToArray());
		}

		/// <summary>No body: back to floor 0 with the tries restored. Reply: uint32 code (1: no reset left).</summary>
		[Handles(MsgId.CG_REPEAK_ROAD_RESET_P)]
		private void OnPeakReset(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			if (team.PeakResetsUsed >= PeakResets)
			{
				conn.Send(MsgId.GC_REPEAK_ROAD_RESET_P, new BodyWriter().UInt32(1).ToArray());
				return;
			}
			team.PeakResetsUsed++;
			team.PeakFloor = 0;
			team.PeakLosses = 0;
			conn.Send(MsgId.GC_REPEAK_ROAD_RESET_P, new BodyWriter().UInt32(0).ToArray());
		}
	}

	public partial class Team
	{
		public ulong LastChallenge;
		public uint ChallengeClears;
		public ushort PeakFloor, PeakTop, PeakLosses, PeakResetsUsed;
		public uint PeakSweepStart, PeakSweepEnd;
		/// <summary>The challenge's battle records, newest first.</summary>
		public List<byte[]> ChallengeRecords = new List<byte[]>();
	}
}
