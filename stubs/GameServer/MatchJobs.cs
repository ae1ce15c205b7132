// Plain stand-in for the game server: what the match jobs (training, draft, chapters, the match
// scene, challenge, ToPeak, winter cup) share: their message ids, the team state they keep, the
// money push, the player record and the match sides built from the shipped tables.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class MsgId
	{
		public const ushort CG_GET_SELECTINFO_P = 200;
		public const ushort GC_SEND_SELECTINFO_P = 202;
		public const ushort CG_PLAYER_SELECT_P = 204;
		public const ushort GC_SELECT_RESULT_P = 206;
		public const ushort CG_LIMIT_SELECT_INFO_P = 230;
		public const ushort GC_LIMIT_SELECT_INFO_P = 231;
		public const ushort CG_WAR_P = 300;
		public const ushort GC_WAR_P = 303;
		public const ushort GC_DOUBLE_REWARD_P = 317;
		public const ushort GC_TEAMVALUE_ADD_P = 321;
		public const ushort CG_POSTION_TRAIN_P = 418;
		public const ushort GC_POSTION_TRAIN_P = 419;
		public const ushort GC_DEL_PLAYER_P = 421;
		public const ushort GC_CHAPTER_RESET_P = 425;
		public const ushort GC_PLAYER_ADD_P = 497;
		public const ushort CG_CHALLENGE_LIST_P = 600;
		public const ushort GC_CHALLENGE_LIST_P = 601;
		public const ushort CG_CHALLENGE_P = 603;
		public const ushort GC_CHALLENGE_P = 604;
		public const ushort CG_CHALLENGE_RANK_P = 606;
		public const ushort GC_CHALLENGE_RANK_P = 607;
		public const ushort CG_CHALLENGE_GAME_P = 609;
		public const ushort GC_CHALLENGE_GAME_P = 610;
		public const ushort CG_REPEAK_ROAD_INFO_P = 620;
		public const ushort GC_REPEAK_ROAD_INFO_P = 621;
		public const ushort CG_REPEAK_ROAD_CHALLENGE_P = 623;
		public const ushort GC_REPEAK_ROAD_CHALLENGE_P = 624;
		public const ushort CG_REPEAK_ROAD_QUICK_CHALLENGE_P = 626;
		public const ushort GC_REPEAK_ROAD_QUICK_CHALLENGE_P = 627;
		public const ushort CG_REPEAK_ROAD_RESET_P = 629;
		public const ushort GC_REPEAK_ROAD_RESET_P = 630;
		public const ushort CG_GET_PVE_INFO_P = 632;
		public const ushort GC_GET_PVE_INFO_P = 633;
		public const ushort CG_CHALLENGE_PVE_P = 635;
		public const ushort GC_CHALLENGE_PVE_P = 636;
		public const ushort CG_SHOT_GAME_GET_REWARD_P = 709;
		public const ushort GC_SHOT_GAME_GET_REWARD_P = 710;
		public const ushort CG_GOLD_CUP_START_P = 750;
		public const ushort GC_GOLD_CUP_START_P = 751;
		public const ushort GC_GOLD_CUP_INFO_P = 753;
		public const ushort CG_START_GOLD_CUP_P = 755;
		public const ushort GC_START_GOLD_CUP_P = 756;
		public const ushort CG_WIN_GOLD_CUP_P = 758;
		public const ushort GC_WIN_GOLD_CUP_P = 759;
		public const ushort CG_GOLD_CUP_INTERGRAL_P = 761;
		public const ushort GC_GOLD_CUP_INTERGRAL_P = 762;
		public const ushort CG_USE_ANIMATION_P = 800;
		public const ushort CG_CLEAR_CHALLENGE_TIME_P = 922;
		public const ushort GC_CLEAR_CHALLENGE_TIME_P = 923;
	}

	public partial class GameService
	{
		/// <summary>The money push (80) that the top bar reads after a change.</summary>
		private static void MatchSendMoney(Connection conn, Team team)
		{
			SendMoney(conn, team);
		}

		/// <summary>Players the team gained (push 497): int32 count, 53-byte player records.</summary>
		private static void MatchSendAddedPlayers(Connection conn, List<Player> players)
		{
			BodyWriter w = new BodyWriter().Int32(players.Count);
			foreach (Player player in players)
			{
				w.UInt64(player.Guid).UInt32(player.ModelId).Byte(player.Level);
				foreach (float attribute in player.Attributes)
				{
					w.Single(attribute);
				}
				w.UInt16(player.Value).Byte(player.Star).Byte(player.LockState);
			}
			conn.Send(MsgId.GC_PLAYER_ADD_P, w.ToArray());
		}

		/// <summary>Players the team lost (push 421): int32 count, uint64 guids.</summary>
		private static void MatchSendRemovedPlayers(Connection conn, List<ulong> guids)
		{
			BodyWriter w = new BodyWriter().Int32(guids.Count);
			foreach (ulong guid in guids)
			{
				w.UInt64(guid);
			}
			conn.Send(MsgId.GC_DEL_PLAYER_P, w.ToArray());
		}

		/// <summary>playerinfo.dat: 337-byte rows (id at 0, position 68, quality 72, base attributes
		/// at 241, their level-up steps at 277: dunk, two, three, interference, steal, block,
		/// control, rebound, speed).</summary>
		private BodyReader MatchPlayerRow(int id)
		{
			foreach (BodyReader row in tables.Rows("playerinfo.dat", 337))
			{
				if (row.Int32() == id)
				{
					return row.Copy();
				}
			}
			return null;
		}

		/// <summary>The nine attributes in the player record's order (dunk, two, three, control,
		/// steal, rebound, block, interference, speed) from a table row's nine floats at offset
		/// (in the tables' order: dunk, two, three, interference, steal, block, control, rebound,
		/// speed), plus level-1 steps from stepOffset when it is not negative.</summary>
		private static float[] MatchAttributes(BodyReader row, int offset, int stepOffset, int level)
		{
			float[] t = new float[9];
			row.Skip(offset);
			for (int i = 0; i < 9; i++) t[i] = row.Single();
			if (stepOffset >= 0)
			{
				row.Skip(stepOffset - offset - 36);
				for (int i = 0; i < 9; i++) t[i] += row.Single() * (level - 1);
			}
			return new float[] { t[0], t[1], t[2], t[6], t[4], t[7], t[5], t[3], t[8] };
		}

		/// <summary>A new player of the team from its playerinfo.dat row (attributes from the table).</summary>
		private Player MatchNewPlayer(Team team, uint modelId)
		{
			Player player = new Player { Guid = team.MatchNextPlayerGuid(), ModelId = modelId };
			BodyReader row = MatchPlayerRow((int)modelId);
			if (row != null)
			{
				player.Attributes = MatchAttributes(row, 241, 277, 1);
			}
			return player;
		}

		/// <summary>The team's starting five as a match side, attributes from playerinfo.dat.</summary>
		private WarSide MatchTeamSide(Team team)
		{
			WarSide side = new WarSide { Id = team.Guid, Level = team.Level, Name = team.Name };
			foreach (Player player in team.Players)
			{
				if (player.Position <= 0)
				{
					continue;
				}
				BodyReader row = MatchPlayerRow((int)player.ModelId);
				side.Players.Add(new WarPlayer
				{
					Id = (int)player.ModelId, Level = player.Level, Star = player.Star, Pos = (byte)player.Position,
					Attr = row != null ? MatchAttributes(row, 241, 277, player.Level) : player.Attributes,
				});
			}
			side.Players.Sort((a, b) => a.Pos.CompareTo(b.Pos));
			return side;
		}

		/// <summary>An NPC team (NpcTeamInfo.dat, 360-byte rows: id, 32-byte name, level, then per
		/// position PG..C an npc player id and 60 bytes of relations) as a match side, its players
		/// from npcplayerinfo.dat (177-byte rows: id int16, level at 42, attributes at 125).</summary>
		private WarSide MatchNpcSide(int npcTeamId)
		{
			foreach (BodyReader row in tables.Rows("NpcTeamInfo.dat", 360))
			{
				if (row.Int32() != npcTeamId)
				{
					continue;
				}
				WarSide side = new WarSide { Id = npcTeamId, Name = row.Fixed(32) };
				side.Level = (byte)row.Int32();
				for (byte pos = 1; pos <= 5; pos++)
				{
					int npcId = row.Int32();
					row.Skip(60);
					WarPlayer player = new WarPlayer { Id = npcId, Pos = pos };
					foreach (BodyReader npc in tables.Rows("npcplayerinfo.dat", 177))
					{
						if (npc.Int16() == npcId)
						{
							npc.Skip(40);
							player.Level = npc.Int16();
							player.Attr = MatchAttributes(npc.Copy(), 125, -1, 1);
							break;
						}
					}
					side.Players.Add(player);
				}
				return side;
			}
			return null;
		}

		/// <summary>The seed of the team's next match: the team and how many it has played.</summary>
		private static int MatchSeed(Team team)
		{
			return (int)(team.Guid * 31 + (++team.MatchCount));
		}

		/// <summary>A goods list ("type,id,count|...") as a match record's rewards: gold (type 4, or
		/// goods 40001) as money, items (type 1) as items.</summary>
		private static void MatchRewards(List<int[]> rewards, string goods)
		{
			foreach (string entry in goods.Split('|'))
			{
				string[] f = entry.Split(',');
				if (f.Length < 3) continue;
				if (f[0] == "4" || f[1] == Gold.ToString()) rewards.Add(new int[] { 1, 0, int.Parse(f[2]) });
				else if (f[0] == "1") rewards.Add(new int[] { 5, int.Parse(f[1]), int.Parse(f[2]) });
			}
		}

		/// <summary>Gives a match's money and exp rewards to the team.</summary>
		private static void MatchGive(Team team, int money, int exp, int honor)
		{
			team.Money += (uint)Math.Max(0, money);
			team.Exp += (uint)Math.Max(0, exp);
			team.Honor += (uint)Math.Max(0, honor);
		}
	}

	public partial class Team
	{
		/// <summary>How many matches the team has played (the seed of the next one).</summary>
		public int MatchCount;
		private ulong matchPlayerCounter;

		public ulong MatchNextPlayerGuid()
		{
			return (ulong)Guid * 1000 + 100 + (++matchPlayerCounter);
		}
	}
}
