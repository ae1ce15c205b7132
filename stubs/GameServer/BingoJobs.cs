// Plain stand-in for the game server: bingo (area 22), a 5x5 board of heads (bingoimgqueue.dat) whose
// cells are lit by draws of five (flash) or one at a time (mark), with gifts for lines completed
// (bingorewardinfo.dat), in the layouts RoleManager, BingoUI and BingoAwardUI read. A draw lights the
// next five unlit cells in board order (the stand-in draws nothing at random).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Team
	{
		/// <summary>Bingo: the board's image queue (1 at first), cells lit (1-25), the last draw,
		/// line rewards taken (lines), today's marks, draws and resets.</summary>
		public uint BingoQueue = 1, BingoMarks, BingoFlashes, BingoResets;
		public List<ushort> BingoLit = new List<ushort>();
		public List<byte> BingoDraw = new List<byte>();
		public List<ushort> BingoRewards = new List<ushort>();
	}

	public static partial class MsgId
	{
		public const ushort CG_BINGO_CREATE_P = 260;
		public const ushort GC_BINGO_CREATE_P = 261;
		public const ushort CG_BINGO_FLASH_P = 263;
		public const ushort GC_BINGO_FLASH_P = 264;
		public const ushort CG_BINGO_REWARD_P = 266;
		public const ushort GC_BINGO_REWARD_P = 267;
		public const ushort CG_BINGO_LIGHT_P = 269;
		public const ushort GC_BINGO_LIGHT_P = 270;
	}

	public partial class GameService
	{
		/// <summary>Bingo refusals the board shows as notes: too few diamonds (27007), no more today (77).</summary>
		public const uint BingoShort = 27007, BingoNoTimes = 77;

		/// <summary>The board (261, also pushed after the login): uint32 error, image queue, marks,
		/// draws, resets today, byte n, n x uint16 lit cell, byte m, m x byte cell of the last draw,
		/// byte k, k x uint16 lines of the rewards taken.</summary>
		public void SendBingo(Connection conn, Team team)
		{
			BodyWriter w = new BodyWriter().UInt32(0).UInt32(team.BingoQueue).UInt32(team.BingoMarks).UInt32(team.BingoFlashes)
				.UInt32(team.BingoResets).Byte((byte)team.BingoLit.Count);
			foreach (ushort cell in team.BingoLit) w.UInt16(cell);
			w.Byte((byte)team.BingoDraw.Count);
			foreach (byte cell in team.BingoDraw) w.Byte(cell);
			w.Byte((byte)team.BingoRewards.Count);
			foreach (ushort lines in team.BingoRewards) w.UInt16(lines);
			conn.Send(MsgId.GC_BINGO_CREATE_P, w.ToArray());
		}

		/// <summary>The price of today's n-th time (OverallTimeInfo.dat column) within the VIP level's
		/// times (VipLvInfo.dat at the offset); an error where not allowed or not paid.</summary>
		private uint BingoPay(Connection conn, Team team, uint done, int column, int vipOffset)
		{
			if (done >= VipValue(team.VipLevel, vipOffset, false)) return BingoNoTimes;
			uint cost = TimePrice(done + 1, column);
			if (team.Diamond < cost) return BingoShort;
			GiveGoods(conn, team, Diamond, -(long)cost);
			return 0;
		}

		/// <summary>No body: a new board (the next image queue of bingoimgqueue.dat), its cells dark,
		/// for the reset's price (column 7, VIP bingoReset). Reply: the board (261); then the money.</summary>
		[Handles(MsgId.CG_BINGO_CREATE_P)]
		private void OnBingoReset(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint error = BingoPay(conn, team, team.BingoResets, 7, 360);
			if (error != 0)
			{
				conn.Send(MsgId.GC_BINGO_CREATE_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			team.BingoResets++;
			int queues = Math.Max(1, tables.Rows("bingoimgqueue.dat", 1028).Count);
			team.BingoQueue = team.BingoQueue % (uint)queues + 1;
			team.BingoLit.Clear();
			team.BingoDraw.Clear();
			team.BingoRewards.Clear();
			SendBingo(conn, team);
			SendMoney(conn, team);
		}

		/// <summary>No body: draws five cells, lit from then on, for the draw's price (column 8, VIP
		/// bingoRefresh). Reply: uint32 error, uint32 draws today, byte 5, 5 x byte cell; then the money.</summary>
		[Handles(MsgId.CG_BINGO_FLASH_P)]
		private void OnBingoFlash(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint error = team.BingoLit.Count >= 25 ? BingoNoTimes : BingoPay(conn, team, team.BingoFlashes, 8, 352);
			if (error != 0)
			{
				conn.Send(MsgId.GC_BINGO_FLASH_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			team.BingoFlashes++;
			team.BingoDraw.Clear();
			for (ushort cell = 1; cell <= 25 && team.BingoDraw.Count < 5; cell++)
			{
				if (team.BingoLit.Contains(cell)) continue;
				team.BingoDraw.Add((byte)cell);
				team.BingoLit.Add(cell);
			}
			BodyWriter w = new BodyWriter().UInt32(0).UInt32(team.BingoFlashes).Byte((byte)team.BingoDraw.Count);
			foreach (byte cell in team.BingoDraw) w.Byte(cell);
			conn.Send(MsgId.GC_BINGO_FLASH_P, w.ToArray());
			SendMoney(conn, team);
		}

		/// <summary>Body: int16 cell (1-25), lit for the mark's price (column 9, VIP bingoMark). Reply:
		/// uint32 error, uint16 cell; then the money.</summary>
		[Handles(MsgId.CG_BINGO_LIGHT_P)]
		private void OnBingoLight(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			ushort cell = (ushort)reader.Int16();
			uint error = cell < 1 || cell > 25 || team.BingoLit.Contains(cell) ? RewardTaken : BingoPay(conn, team, team.BingoMarks, 9, 356);
			if (error != 0)
			{
				conn.Send(MsgId.GC_BINGO_LIGHT_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			team.BingoMarks++;
			team.BingoLit.Add(cell);
			conn.Send(MsgId.GC_BINGO_LIGHT_P, new BodyWriter().UInt32(0).UInt16(cell).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>Lines completed: five rows, five columns, two diagonals.</summary>
		private static int BingoLines(Team team)
		{
			int lines = 0;
			for (int i = 0; i < 12; i++)
			{
				int start = i < 5 ? 1 + 5 * i : i < 10 ? i - 4 : i == 10 ? 1 : 5;
				int step = i < 5 ? 1 : i < 10 ? 5 : i == 10 ? 6 : 4;
				bool full = true;
				for (int j = 0; j < 5; j++) full &= team.BingoLit.Contains((ushort)(start + j * step));
				lines += full ? 1 : 0;
			}
			return lines;
		}

		/// <summary>Body: uint16 lines of a reward of bingorewardinfo.dat (uint16 lines, uint32 gift),
		/// or 100 for all reached. Reply: uint32 error (59 none reached), uint16 n, n x uint16 lines;
		/// then the gifts' goods and the money.</summary>
		[Handles(MsgId.CG_BINGO_REWARD_P)]
		private void OnBingoReward(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			ushort key = reader.UInt16();
			int lines = BingoLines(team);
			List<ushort> taken = new List<ushort>();
			foreach (BodyReader row in tables.Rows("bingorewardinfo.dat", 6))
			{
				ushort need = row.UInt16();
				uint gift = row.UInt32();
				if ((key != 100 && key != need) || need > lines || team.BingoRewards.Contains(need)) continue;
				team.BingoRewards.Add(need);
				taken.Add(need);
				GiveGoodsList(conn, team, GiftGoods(gift));
			}
			if (taken.Count == 0)
			{
				conn.Send(MsgId.GC_BINGO_REWARD_P, new BodyWriter().UInt32(RewardNotReached).ToArray());
				return;
			}
			BodyWriter w = new BodyWriter().UInt32(0).UInt16((ushort)taken.Count);
			foreach (ushort need in taken) w.UInt16(need);
			conn.Send(MsgId.GC_BINGO_REWARD_P, w.ToArray());
			SendMoney(conn, team);
		}
	}
}
