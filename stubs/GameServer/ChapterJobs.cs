// Plain stand-in for the game server: the PVE chapters (area 15) through the war request 300:
// fight a stage (a simulated match against the stage's NPC team, served as a match file), quick-
// fight a three-star stage, reset a stage's tries for diamonds, claim a chapter's star chest. Layouts:
// CheckPointUI.OnReceiveFightBufferFinished / On_Reset / On_getreward, PVPManager.GetFightMessage.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class GameService
	{
		/// <summary>Error codes CheckPointUI.DealError handles: 29 physical short, 35 no tries left
		/// today, 11 diamonds short, 74 roster full; 1 anything else.</summary>
		public const int WarNoPhysical = 29, WarNoTries = 35, WarNoDiamond = 11, WarRosterFull = 74, WarRefused = 1;

		/// <summary>A GameInfo.dat row (2194 bytes).</summary>
		private class StageRow
		{
			public short GameId, ChapterId, TimeLimit, Stamina, NpcTeam, AchieveValue, Exp, Gold, OddsOrange;
			public byte AchieveType;
			public bool IsEnd, DrawPlayer;
			public uint Orange;
			public string Purple, Items;
		}

		private StageRow ChapterStage(uint gameId)
		{
			foreach (BodyReader r in tables.Rows("GameInfo.dat", 2194))
			{
				StageRow s = new StageRow { GameId = r.Int16(), ChapterId = r.Int16() };
				if (s.GameId != gameId) continue;
				r.Skip(64 + 4);
				s.IsEnd = r.Byte() == 1; s.TimeLimit = r.Int16(); s.Stamina = r.Int16(); s.NpcTeam = r.Int16();
				s.AchieveType = r.Byte(); s.AchieveValue = r.Int16(); r.Skip(100);
				s.Exp = r.Int16(); s.Gold = r.Int16(); s.Items = r.Fixed(255);
				s.DrawPlayer = r.Byte() > 0; s.OddsOrange = r.Int16(); r.Int16(); s.Orange = r.UInt32(); s.Purple = r.Fixed(32);
				return s;
			}
			return null;
		}

		/// <summary>Body: uint32 chapter, uint32 stage, byte war type (2 fight, 3 quick fight, 4 reset,
		/// 5 star chest), byte chest type.</summary>
		[Handles(MsgId.CG_WAR_P)]
		private void OnChapterWar(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint chapter = reader.UInt32();
			uint gameId = reader.UInt32();
			byte warType = reader.Byte();
			byte chest = reader.Remaining > 0 ? reader.Byte() : (byte)0;
			if (warType == 5)
			{
				ChapterChest(conn, team, chapter, chest);
				return;
			}
			StageRow stage = ChapterStage(gameId);
			Team.StageRecord rec = team.ChapterStage(gameId);
			if (warType == 4)
			{
				// the n-th reset of a stage costs OverallTimeInfo.dat's cost_diamond_reset, within the
				// VIP level's game_reset_times (VipLvInfo.dat)
				uint cost = TimePrice((uint)rec.Resets + 1, 4);
				int code = stage == null || rec.Resets >= VipValue(team.VipLevel, 34, true) ? WarRefused : team.Diamond < cost ? WarNoDiamond : 0;
				if (code == 0)
				{
					rec.Tries = 0;
					rec.Resets++;
					GiveGoods(conn, team, Diamond, -(long)cost);
					SendMoney(conn, team);
				}
				conn.Send(MsgId.GC_CHAPTER_RESET_P, new BodyWriter().UInt32((uint)code).ToArray());
				return;
			}
			int error = stage == null || (warType == 3 && rec.Star < 3) ? WarRefused
				: team.Phy < stage.Stamina ? WarNoPhysical
				: stage.TimeLimit > 0 && rec.Tries >= stage.TimeLimit ? WarNoTries
				: team.Players.Count >= 100 && stage.IsEnd && stage.DrawPlayer ? WarRosterFull : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_WAR_P, new BodyWriter().UInt32((uint)error).ToArray());
				return;
			}

			Random rnd = new Random(MatchSeed(team));
			// the experience CheckPointItem shows: reward_exp times the team level
			int exp = stage.Exp * team.Level;
			int[] card = null;
			byte star;
			WarResult result = null;
			string url = null;
			if (warType == 3)
			{
				star = rec.Star;
			}
			else
			{
				WarSide npc = MatchNpcSide(stage.NpcTeam) ?? new WarSide { Id = stage.NpcTeam };
				WarSide mine = MatchTeamSide(team);
				result = WarSimulation.Play(2, 1, mine, npc, MatchSeed(team));
				star = ChapterStar(result, stage);
				List<int[]> rewards = new List<int[]>();
				if (star > 0)
				{
					rewards.Add(new int[] { 1, 0, stage.Gold });
					rewards.Add(new int[] { 2, 0, exp });
					rewards.Add(new int[] { 3, 0, star });
					card = ChapterCard(team, stage, rec, rnd);
				}
				url = result.Publish(settings, rewards, card);
			}
			team.Phy -= (uint)stage.Stamina;
			List<Player> added = new List<Player>();
			if (star > 0)
			{
				rec.Tries++;
				rec.Star = Math.Max(rec.Star, star);
				MatchGive(team, stage.Gold, exp, 0);
				ChapterTeamValue(conn, team);
				if (warType == 3) card = ChapterCard(team, stage, rec, rnd);
				if (card != null)
				{
					Player player = MatchNewPlayer(team, (uint)card[1]);
					team.Players.Add(player);
					added.Add(player);
				}
			}
			MatchSendMoney(conn, team);
			if (added.Count > 0) MatchSendAddedPlayers(conn, added);

			BodyWriter w = new BodyWriter().UInt32(0).UInt32(chapter).UInt32(gameId).Byte(warType);
			if (warType == 3)
			{
				w.UInt32(card != null ? (uint)card[1] : 0).Byte(0).Byte(3);
				w.Byte(1).Int32(0).Int32(stage.Gold).Byte(2).Int32(0).Int32(exp).Byte(3).Int32(0).Int32(star);
			}
			else
			{
				w.Byte(star).Byte(0).Fixed(url, 100);
			}
			conn.Send(MsgId.GC_WAR_P, w.ToArray());
		}

		/// <summary>Levels the team up while its experience reaches the level's exp_required
		/// (TeamLvUpInfo.dat), then the push 321 RoleManager.OnTeamValueAdd reads: byte level, uint32
		/// experience within the level.</summary>
		private void ChapterTeamValue(Connection conn, Team team)
		{
			for (uint need = TeamLevelExp(team.Level); need > 0 && team.Exp >= need; need = TeamLevelExp(team.Level))
			{
				team.Exp -= need;
				team.Level++;
			}
			conn.Send(MsgId.GC_TEAMVALUE_ADD_P, new BodyWriter().Byte(team.Level).UInt32(team.Exp).ToArray());
		}

		private uint TeamLevelExp(byte level)
		{
			foreach (BodyReader row in tables.Rows("TeamLvUpInfo.dat", TeamLevelRow))
			{
				if (row.UInt32() == level) return row.UInt32();
			}
			return 0;
		}

		/// <summary>Stars of a match (CheckPointItem.SetWinCondition): none for a loss, 1 for a win,
		/// 2 when it meets half the stage's achieve_vuale, 3 when it meets all of it; achieve_type 1
		/// is the winning margin, 4 the team's shooting percentage (from the record's statistics).</summary>
		private static byte ChapterStar(WarResult r, StageRow stage)
		{
			if (!r.Won) return 0;
			int value = r.OffenseScore - r.DefenceScore;
			if (stage.AchieveType == 4)
			{
				// the record ends with ten players' position and eight statistics; the offense comes first
				int made = 0, tried = 0;
				for (int i = 0, at = r.Body.Length - 90; i < 5 && at >= 0; i++, at += 9)
				{
					made += r.Body[at + 1] + r.Body[at + 3];
					tried += r.Body[at + 2] + r.Body[at + 4];
				}
				value = tried > 0 ? made * 100 / tried : 0;
			}
			return (byte)(value >= stage.AchieveValue ? 3 : value >= stage.AchieveValue / 2 ? 2 : 1);
		}

		/// <summary>The card a chapter's finale gives when it is won the first time: its orange player
		/// by odds_orange (in 1000), else one of its purple players.</summary>
		private int[] ChapterCard(Team team, StageRow stage, Team.StageRecord rec, Random rnd)
		{
			if (!stage.IsEnd || !stage.DrawPlayer || rec.Carded)
			{
				return null;
			}
			List<uint> purple = new List<uint>();
			foreach (string part in stage.Purple.Split('|'))
			{
				uint id;
				if (uint.TryParse(part.Trim(), out id)) purple.Add(id);
			}
			uint player = stage.Orange != 0 && (purple.Count == 0 || rnd.Next(1000) < stage.OddsOrange) ? stage.Orange
				: purple.Count > 0 ? purple[rnd.Next(purple.Count)] : 0;
			if (player == 0)
			{
				return null;
			}
			rec.Carded = true;
			return new int[] { stage.GameId, (int)player };
		}

		/// <summary>Chest type 3 needs 6 stars in the chapter (9 in chapter 1), 2 needs 12, 1 needs 18;
		/// its reward is ChapterInfo.dat's reward_1..3 ("type,id,count|..."). Reply 317: uint32
		/// code, then on success byte chest type.</summary>
		private void ChapterChest(Connection conn, Team team, uint chapter, byte chest)
		{
			int stars = 0;
			foreach (BodyReader r in tables.Rows("GameInfo.dat", 2194))
			{
				short gameId = r.Int16();
				if (r.Int16() == chapter) stars += team.ChapterStage((uint)gameId).Star;
			}
			int need = chest == 3 ? (chapter == 1 ? 9 : 6) : chest == 2 ? 12 : chest == 1 ? 18 : int.MaxValue;
			string reward = null;
			foreach (BodyReader r in tables.Rows("ChapterInfo.dat", 206))
			{
				if (r.Int16() != chapter) continue;
				r.Skip(16 + 32 + 2 + (3 - chest) * 50);
				reward = r.Fixed(50);
			}
			if (stars < need || reward == null || !team.ChapterChests.Add(chapter * 10 + chest))
			{
				conn.Send(MsgId.GC_DOUBLE_REWARD_P, new BodyWriter().UInt32(WarRefused).ToArray());
				return;
			}
			GiveGoodsList(conn, team, reward);
			MatchSendMoney(conn, team);
			conn.Send(MsgId.GC_DOUBLE_REWARD_P, new BodyWriter().UInt32(0).Byte(chest).ToArray());
		}

		/// <summary>The client tells that it showed a chapter's unlock; nothing to answer.</summary>
		[Handles(MsgId.CG_USE_ANIMATION_P)]
		private void OnChapterUnlockShown(Connection conn, BodyReader reader)
		{
		}
	}

	public partial class Team
	{
		public class StageRecord
		{
			public byte Star;
			public int Tries;
			public int Resets;
			/// <summary>The finale's card was given.</summary>
			public bool Carded;
		}

		private readonly Dictionary<uint, StageRecord> chapterStages = new Dictionary<uint, StageRecord>();
		public readonly HashSet<uint> ChapterChests = new HashSet<uint>();

		public StageRecord ChapterStage(uint gameId)
		{
			StageRecord r;
			if (!chapterStages.TryGetValue(gameId, out r)) chapterStages[gameId] = r = new StageRecord();
			return r;
		}
	}
}
