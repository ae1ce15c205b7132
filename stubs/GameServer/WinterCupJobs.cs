// Plain stand-in for the game server: the winter golden cup (area 19: start a run, the cup state,
// play or win the next rival, the points ranking, tickets). A run is the team and the seven NPC
// teams of lowest level in NpcTeamInfo.dat (not ToPeak's floor teams, 10001 on), seated by a
// seeded draw, in a bracket of eight: the quarterfinal list, then the winners of each stage (4, 2,
// 1). The team's own pair is played as a seeded match (MatchRecord.cs) or won outright; the other
// pairs are seeded matches of NPC teams. A won stage gives the Participation Reward (GiftRewardInfo
// 30095) and 10 points, the cup the Champion Reward (30091), a lost final the Runner-up Reward
// (30092). A run starts free (the client checks nothing); cup tickets (WGCTicketUI, a buy request
// of ShopJobs) bring entries that the cup state reports. Layouts: WinterCupDataMgr
// OnGolednCupStart / OnGolednCupInfo / OnStartGoldenCup / OnWinGoldenCup / OnGoldenCupRankingInfo.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class GameService
	{
		public const uint CupChampionGift = 30091, CupRunnerUpGift = 30092, CupStageGift = 30095, CupStagePoints = 10;
		/// <summary>Cup errors: 1 no run or not the team's rival.</summary>
		public const uint CupNoRival = 1;

		/// <summary>No body: a new run. Reply 751: uint32 code; the cup state (753) before it.</summary>
		[Handles(MsgId.CG_GOLD_CUP_START_P)]
		private void OnCupStart(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			Random rnd = new Random(MatchSeed(team));
			List<KeyValuePair<int, long>> npcs = new List<KeyValuePair<int, long>>();
			foreach (BodyReader row in tables.Rows("NpcTeamInfo.dat", 360))
			{
				long id = row.Int32();
				if (id > 10000) continue; // ToPeak's floors
				row.Skip(32);
				npcs.Add(new KeyValuePair<int, long>(row.Int32(), id));
			}
			npcs.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : a.Value.CompareTo(b.Value));
			List<long> seats = new List<long>();
			for (int i = 0; i < 7 && i < npcs.Count; i++) seats.Insert(rnd.Next(seats.Count + 1), npcs[i].Value);
			seats.Insert(rnd.Next(seats.Count + 1), team.Guid);
			team.CupStages = new List<List<long>> { seats };
			team.CupRuns++;
			CupSendInfo(conn, team);
			conn.Send(MsgId.GC_GOLD_CUP_START_P, new BodyWriter().UInt32(0).ToArray());
		}

		/// <summary>Push 753: uint16 round, whether out, uint32 entries bought, points, wins, uint16 team
		/// count, teams (guid, name 20, level), then the stage lists of 8, 4, 2, 1 (uint16 count, guids).</summary>
		private void CupSendInfo(Connection conn, Team team)
		{
			List<List<long>> stages = team.CupStages ?? new List<List<long>>();
			List<long> seats = stages.Count > 0 ? stages[0] : new List<long>();
			BodyWriter w = new BodyWriter().UInt16((ushort)stages.Count).UInt16((ushort)(CupOut(team) ? 1 : 0))
				.UInt32(team.CupEntries).UInt32(team.CupPoints).UInt32(team.CupWins).UInt16((ushort)seats.Count);
			foreach (long id in seats)
			{
				WarSide side = CupSide(team, id);
				w.Int64(id).Fixed(side.Name, 20).UInt16(side.Level);
			}
			for (int i = 0; i < 4; i++)
			{
				List<long> stage = i < stages.Count ? stages[i] : new List<long>();
				w.UInt16((ushort)stage.Count);
				foreach (long id in stage) w.Int64(id);
			}
			conn.Send(MsgId.GC_GOLD_CUP_INFO_P, w.ToArray());
		}

		private static bool CupOut(Team team)
		{
			return team.CupStages == null || !team.CupStages[team.CupStages.Count - 1].Contains(team.Guid)
				|| team.CupStages[team.CupStages.Count - 1].Count == 1;
		}

		private WarSide CupSide(Team team, long id)
		{
			return id == team.Guid ? MatchTeamSide(team) : MatchNpcSide((int)id) ?? new WarSide { Id = id };
		}

		/// <summary>Body: uint64 the rival's guid. Reply 756: uint32 code, uint64 rival, the match file's
		/// URL (100 bytes), uint16 next stage's count, its guids.</summary>
		[Handles(MsgId.CG_START_GOLD_CUP_P)]
		private void OnCupChallenge(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			long rival = (long)reader.UInt64();
			if (!CupIsRival(team, rival))
			{
				conn.Send(MsgId.GC_START_GOLD_CUP_P, new BodyWriter().UInt32(CupNoRival).ToArray());
				return;
			}
			WarResult result = WarSimulation.Play(2, 1, MatchTeamSide(team), CupSide(team, rival), MatchSeed(team));
			List<int[]> rewards = new List<int[]>();
			List<long> next = CupAdvance(conn, team, result.Won, rewards);
			string url = result.Publish(settings, rewards, null);
			BodyWriter w = new BodyWriter().UInt32(0).Int64(rival).Fixed(url, 100).UInt16((ushort)next.Count);
			foreach (long id in next) w.Int64(id);
			conn.Send(MsgId.GC_START_GOLD_CUP_P, w.ToArray());
		}

		/// <summary>Body: uint64 the rival's guid: the stage won without a match. Reply 759: uint32
		/// code, uint64 rival, uint16 reward count, rewards (byte type, uint32 id, int32 count), uint16
		/// next stage's count, its guids.</summary>
		[Handles(MsgId.CG_WIN_GOLD_CUP_P)]
		private void OnCupWin(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			long rival = (long)reader.UInt64();
			if (!CupIsRival(team, rival))
			{
				conn.Send(MsgId.GC_WIN_GOLD_CUP_P, new BodyWriter().UInt32(CupNoRival).ToArray());
				return;
			}
			List<string> goods = new List<string>();
			List<long> next = CupAdvance(conn, team, true, null, goods);
			BodyWriter w = new BodyWriter().UInt32(0).Int64(rival).UInt16((ushort)goods.Count);
			foreach (string entry in goods)
			{
				string[] parts = entry.Split(',');
				w.Byte(byte.Parse(parts[0])).UInt32(uint.Parse(parts[1])).Int32(int.Parse(parts[2]));
			}
			w.UInt16((ushort)next.Count);
			foreach (long id in next) w.Int64(id);
			conn.Send(MsgId.GC_WIN_GOLD_CUP_P, w.ToArray());
		}

		/// <summary>The rival is the team's pair in the last stage of a run it is still in.</summary>
		private static bool CupIsRival(Team team, long rival)
		{
			if (CupOut(team)) return false;
			List<long> stage = team.CupStages[team.CupStages.Count - 1];
			int i = stage.IndexOf(team.Guid);
			return stage[i % 2 == 0 ? i + 1 : i - 1] == rival;
		}

		/// <summary>Plays the stage's other pairs, adds the winners as the next stage and gives the
		/// team's reward (the match file's rewards: 1 gold, 5 item, 7 points; goods: the gift's).</summary>
		private List<long> CupAdvance(Connection conn, Team team, bool won, List<int[]> rewards, List<string> goods = null)
		{
			List<long> stage = team.CupStages[team.CupStages.Count - 1];
			List<long> next = new List<long>();
			for (int i = 0; i + 1 < stage.Count; i += 2)
			{
				long a = stage[i], b = stage[i + 1];
				if (a == team.Guid || b == team.Guid)
				{
					next.Add(won ? team.Guid : a == team.Guid ? b : a);
					continue;
				}
				WarResult match = WarSimulation.Play(2, 1, CupSide(team, a), CupSide(team, b), (int)(team.Guid * 31 + team.CupRuns * 7 + i));
				next.Add(match.Won ? a : b);
			}
			team.CupStages.Add(next);
			bool final = next.Count == 1;
			uint gift = won ? (final ? CupChampionGift : CupStageGift) : final ? CupRunnerUpGift : 0;
			if (won)
			{
				team.CupWins++;
				team.CupPoints += CupStagePoints;
				if (rewards != null) rewards.Add(new int[] { 7, 0, (int)CupStagePoints });
			}
			if (gift != 0)
			{
				string list = GiftGoods(gift);
				if (goods != null) goods.AddRange(Array.FindAll(list.Split('|'), entry => entry.Split(',').Length >= 3));
				if (rewards != null) MatchRewards(rewards, list);
				GiveGoodsList(conn, team, list);
				MatchSendMoney(conn, team);
			}
			return next;
		}

		/// <summary>The buy type of a cup ticket (moneyType.ACTIVITYNUM) in a buy request (431, ShopJobs).</summary>
		public const byte CupTicketBuyType = 37;

		/// <summary>Buys cup tickets as WGCTicketUI asks: each costs the diamonds of its place in
		/// today's buys (OverallTimeInfo.dat, cost_dimond_activity) within the VIP level's cup_times
		/// (VipLvInfo.dat) and brings overallparameterinfo 2001 entries (the 753 push's new_times).
		/// Reply: int32 error (0, 11 too few diamonds, 77 no buys left), uint32 buys made; then the
		/// money push.</summary>
		private void CupTicketBuy(Connection conn, Team team, int times)
		{
			long cost = 0;
			for (int i = 1; i <= times; i++) cost += TimePrice(team.CupTicketBuys + (uint)i, 10);
			int error = times <= 0 || team.CupTicketBuys + times > VipValue(team.VipLevel, 364, true) ? BuyNoTimes : cost > team.Diamond ? BuyShort : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_CONSUME_BUY_P, new BodyWriter().Int32(error).UInt32(0).ToArray());
				return;
			}
			GiveGoods(conn, team, Diamond, -cost);
			team.CupTicketBuys += (uint)times;
			team.CupEntries += Parameter(2001) * (uint)times;
			conn.Send(MsgId.GC_CONSUME_BUY_P, new BodyWriter().Int32(0).UInt32((uint)times).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>No body. Reply 762: uint16 my rank, uint32 my points, uint32 count, entries (uint16
		/// rank, uint64 guid, name 20, uint16 level, uint32 points): the teams with points, best first.</summary>
		[Handles(MsgId.CG_GOLD_CUP_INTERGRAL_P)]
		private void OnCupRanking(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			List<Team> ranked = new List<Team>();
			foreach (Team t in teams.Values)
			{
				if (t.CupPoints > 0) ranked.Add(t);
			}
			ranked.Sort((a, b) => a.CupPoints != b.CupPoints ? b.CupPoints.CompareTo(a.CupPoints) : a.Guid.CompareTo(b.Guid));
			int mine = ranked.IndexOf(team);
			BodyWriter w = new BodyWriter().UInt16((ushort)(mine + 1)).UInt32(team.CupPoints).UInt32((uint)ranked.Count);
			for (int i = 0; i < ranked.Count; i++)
			{
				w.UInt16((ushort)(i + 1)).Int64(ranked[i].Guid).Fixed(ranked[i].Name, 20).UInt16(ranked[i].Level).UInt32(ranked[i].CupPoints);
			}
			conn.Send(MsgId.GC_GOLD_CUP_INTERGRAL_P, w.ToArray());
		}
	}

	public partial class Team
	{
		/// <summary>The current cup run: the eight seats, then each stage's winners (null: none yet).</summary>
		public List<List<long>> CupStages;
		public uint CupRuns, CupPoints, CupWins, CupTicketBuys, CupEntries;
	}
}
