// Plain stand-in for the game server: the draft (area 14): the draw pools of PlayerSelectInfo.dat,
// a draw of one or ten players (paid in gold, diamonds or luck, or free), and the limited-time
// draw ranking. Layouts: SelectionUI.OnSelectInfo / OnSelectResultInfo and
// SelectionDataManager.OnLimitSelectInfo.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public partial class GameService
	{
		/// <summary>Error codes SelectionUI handles: 11 diamonds short, 12 gold short, 74 roster
		/// full, 77 no gold draws left today, 162 luck short.</summary>
		public const int DraftNoDiamond = 11, DraftNoGold = 12, DraftRosterFull = 74, DraftNoTimes = 77, DraftNoLuck = 162;
		/// <summary>A pool with a free draw gives it again this long after the last one.</summary>
		public const uint DraftFreeSeconds = 24 * 3600;

		/// <summary>The teams that drew from an activity pool, for its ranking.</summary>
		private readonly Dictionary<uint, List<Team>> draftRankers = new Dictionary<uint, List<Team>>();

		/// <summary>One PlayerSelectInfo.dat row (331 bytes).</summary>
		private class DraftPoolRow
		{
			public uint Id; public byte Type; public uint OpenTime, Duration; public ushort FreeTimes, PriceNow, PriceGold, RewardLuck;
			public uint[] Odds = new uint[6]; public uint FirstPlayer, PackId;
		}

		private List<DraftPoolRow> DraftPools()
		{
			List<DraftPoolRow> pools = new List<DraftPoolRow>();
			foreach (BodyReader r in tables.Rows("PlayerSelectInfo.dat", 331))
			{
				DraftPoolRow p = new DraftPoolRow { Id = r.UInt32(), Type = r.Byte() };
				r.Skip(64);
				p.OpenTime = r.UInt32(); p.Duration = r.UInt32(); p.FreeTimes = r.UInt16(); r.UInt16();
				p.PriceNow = r.UInt16(); p.PriceGold = r.UInt16();
				for (int i = 0; i < 6; i++) p.Odds[i] = r.UInt32();
				p.RewardLuck = r.UInt16();
				r.Skip(4 + 64 + 4 + 4 + 128 + 4 + 4);
				p.FirstPlayer = r.UInt32(); p.PackId = r.UInt32();
				pools.Add(p);
			}
			return pools;
		}

		private static uint DraftNow() { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		/// <summary>Whether the pool has a free draw (diamond pools of types 3 and 4).</summary>
		private static bool DraftHasFree(DraftPoolRow p) { return (p.Type == 3 || p.Type == 4) && p.PriceNow > 0; }

		/// <summary>Body: one zero byte. Reply 202: int16 count, per pool int16 id, uint16 luck,
		/// uint16 gold draws left today, byte first draw, uint32 seconds to the free draw, uint32
		/// activity time left, uint32 free-draw period.</summary>
		[Handles(MsgId.CG_GET_SELECTINFO_P)]
		private void OnDraftPools(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			List<DraftPoolRow> pools = DraftPools();
			uint now = DraftNow();
			BodyWriter w = new BodyWriter().Int16((short)pools.Count);
			foreach (DraftPoolRow p in pools)
			{
				Team.DraftPoolState s = team.DraftPool(p.Id, p.FreeTimes);
				uint rest = p.OpenTime != 0 && p.OpenTime + p.Duration > now ? p.OpenTime + p.Duration - now : 0;
				w.Int16((short)p.Id).UInt16(team.DraftLuck).UInt16(s.TimesLeft).Byte((byte)(s.Draws == 0 ? 1 : 0))
					.UInt32(s.FreeAt > now ? s.FreeAt - now : 0).UInt32(rest).UInt32(DraftHasFree(p) ? DraftFreeSeconds : 0);
			}
			conn.Send(MsgId.GC_SEND_SELECTINFO_P, w.ToArray());
		}

		/// <summary>Body: int16 pool id, one zero byte. Pays (free draw, gold, diamonds or luck), draws
		/// one player (ten from a type 5 pool) by the pool's quality odds from its pack
		/// (selectpackinfo.dat) or from playerinfo.dat, adds them to the team (push 497) and
		/// answers 206: int32 error, int16 pool id, int32 seconds to the free draw, int16 luck,
		/// byte count, per player uint64 guid, uint32 model id, byte luck-draw flag.</summary>
		[Handles(MsgId.CG_PLAYER_SELECT_P)]
		private void OnDraftDraw(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint id = (uint)reader.Int16();
			DraftPoolRow p = DraftPools().Find(x => x.Id == id);
			uint now = DraftNow();
			int count = p != null && p.Type == 5 ? 10 : 1;
			int error = 0;
			bool paid = false;
			Team.DraftPoolState s = p == null ? null : team.DraftPool(p.Id, p.FreeTimes);
			if (p == null)
			{
				error = 1;
			}
			else if (team.Players.Count + count > 100)
			{
				error = DraftRosterFull;
			}
			else if (DraftHasFree(p) && s.FreeAt <= now)
			{
				s.FreeAt = now + DraftFreeSeconds;
				paid = true;
			}
			else if (p.Type == 6)
			{
				error = team.DraftLuck < p.PriceGold ? DraftNoLuck : 0;
			}
			else if (p.PriceGold > 0)
			{
				error = s.TimesLeft == 0 ? DraftNoTimes : team.Money < p.PriceGold ? DraftNoGold : 0;
			}
			else
			{
				error = team.Diamond < p.PriceNow ? DraftNoDiamond : 0;
			}
			if (error != 0)
			{
				conn.Send(MsgId.GC_SELECT_RESULT_P, new BodyWriter().Int32(error).ToArray());
				return;
			}
			if (!paid)
			{
				if (p.Type == 6) team.DraftLuck = (ushort)(team.DraftLuck - p.PriceGold);
				else if (p.PriceGold > 0) { team.Money -= p.PriceGold; s.TimesLeft--; }
				else team.Diamond -= p.PriceNow;
			}
			team.DraftLuck = (ushort)(team.DraftLuck + p.RewardLuck);

			Random rnd = new Random(MatchSeed(team));
			List<Player> drawn = new List<Player>();
			for (int i = 0; i < count; i++)
			{
				uint modelId = s.Draws == 0 && i == 0 && p.FirstPlayer != 0 ? p.FirstPlayer : DraftPick(p, rnd);
				if (modelId == 0)
				{
					break;
				}
				Player player = MatchNewPlayer(team, modelId);
				team.Players.Add(player);
				drawn.Add(player);
			}
			s.Draws += count;
			if (p.Type == 4)
			{
				s.LastDraw = now;
				List<Team> rankers;
				if (!draftRankers.TryGetValue(p.Id, out rankers)) draftRankers[p.Id] = rankers = new List<Team>();
				if (!rankers.Contains(team)) rankers.Add(team);
			}
			LivenessTask(team, TaskDraft);
			MatchSendMoney(conn, team);
			MatchSendAddedPlayers(conn, drawn);
			BodyWriter w = new BodyWriter().Int32(0).Int16((short)p.Id).Int32((int)(s.FreeAt > now ? s.FreeAt - now : 0))
				.Int16((short)team.DraftLuck).Byte((byte)drawn.Count);
			foreach (Player player in drawn)
			{
				w.UInt64(player.Guid).UInt32(player.ModelId).Byte((byte)(p.Type == 6 ? 1 : 0));
			}
			conn.Send(MsgId.GC_SELECT_RESULT_P, w.ToArray());
		}

		/// <summary>A quality by the pool's odds (white..red = quality 1..6), then a player of that
		/// quality from the pool's pack, else from playerinfo.dat; any player when none has it.</summary>
		private uint DraftPick(DraftPoolRow p, Random rnd)
		{
			long total = 0;
			foreach (uint o in p.Odds) total += o;
			int quality = 1;
			if (total > 0)
			{
				long roll = (long)(rnd.NextDouble() * total);
				for (int q = 0; q < 6; q++)
				{
					if (roll < p.Odds[q]) { quality = q + 1; break; }
					roll -= p.Odds[q];
				}
			}
			List<uint> ids = new List<uint>();
			foreach (BodyReader r in tables.Rows("selectpackinfo.dat", 4 + 7 * 1024))
			{
				if (r.UInt32() != p.PackId) continue;
				r.Skip((quality - 1) * 1024);
				foreach (string part in r.Fixed(1024).Split('|'))
				{
					uint pid;
					if (uint.TryParse(part.Trim(), out pid) && MatchPlayerRow((int)pid) != null) ids.Add(pid);
				}
			}
			List<uint> any = new List<uint>();
			if (ids.Count == 0)
			{
				foreach (BodyReader r in tables.Rows("playerinfo.dat", 337))
				{
					uint pid = (uint)r.Int32();
					r.Skip(64);
					r.Int16(); r.Int16();
					if (r.Int16() == quality) ids.Add(pid);
					any.Add(pid);
				}
			}
			List<uint> from = ids.Count > 0 ? ids : any;
			return from.Count == 0 ? 0 : from[rnd.Next(from.Count)];
		}

		/// <summary>Reply 231: uint16 activity pool count, per pool uint32 my draws, uint32 count,
		/// per team uint32 rank, uint64 team guid, uint32 pool id, uint32 last draw time, uint32
		/// draws, uint32 luck draws, char[20] name.</summary>
		[Handles(MsgId.CG_LIMIT_SELECT_INFO_P)]
		private void OnDraftRanking(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			List<DraftPoolRow> pools = DraftPools().FindAll(x => x.Type == 4);
			BodyWriter w = new BodyWriter().UInt16((ushort)pools.Count);
			foreach (DraftPoolRow p in pools)
			{
				List<Team> rankers;
				draftRankers.TryGetValue(p.Id, out rankers);
				rankers = rankers ?? new List<Team>();
				w.UInt32((uint)team.DraftPool(p.Id, p.FreeTimes).Draws).UInt32((uint)rankers.Count);
				for (int i = 0; i < rankers.Count; i++)
				{
					Team.DraftPoolState s = rankers[i].DraftPool(p.Id, p.FreeTimes);
					w.UInt32((uint)(i + 1)).UInt64((ulong)rankers[i].Guid).UInt32(p.Id).UInt32(s.LastDraw).UInt32((uint)s.Draws).UInt32(0).Fixed(rankers[i].Name, 20);
				}
			}
			conn.Send(MsgId.GC_LIMIT_SELECT_INFO_P, w.ToArray());
		}
	}

	public partial class Team
	{
		public ushort DraftLuck;

		public class DraftPoolState
		{
			public ushort TimesLeft;
			public int Draws;
			public uint FreeAt;
			public uint LastDraw;
		}

		private readonly Dictionary<uint, DraftPoolState> draftPools = new Dictionary<uint, DraftPoolState>();

		public DraftPoolState DraftPool(uint id, ushort freeTimes)
		{
			DraftPoolState s;
			if (!draftPools.TryGetValue(id, out s))
			{
				draftPools[id] = s = new DraftPoolState { TimesLeft = freeTimes };
			}
			return s;
		}
	}
}
