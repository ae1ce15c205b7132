// Plain stand-in for the game server: the training jobs (area 13): position training (spare players
// consumed for a position's exp and level), the shot training's reward and the training matches
// (a seeded match against a difficulty's NPC team, served as a match file). Layouts:
// PosTrainingMgr.OnGetPosTrainInfo, RoleManager.OnPosInfo, ShotTrainingManager.OnGetReward,
// TrainingMatchManager.OnGetPVEInfo / OnChallengePVE.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class MsgId
	{
		public const ushort GC_POSTION_INFO_P = 423;
	}

	public partial class GameService
	{
		/// <summary>Tips the training screens show: 12 gold short, 1038 past the team level, 2402 not
		/// open, 22021 no tries left, 11 diamonds short.</summary>
		public const int TrainNoGold = 12, TrainPastTeamLevel = 1038, TrainNotOpen = 2402, TrainNoTries = 22021, TrainNoDiamond = 11;
		/// <summary>The shot card that pays a shot game past the free tries, and the diamonds of an
		/// easier second stage (ShotTrainingUI.ReduceDifficultyNeedMoney).</summary>
		public const uint ShotCard = 10097, ShotEasierDiamonds = 200;

		/// <summary>A PositionInfo.dat row (57 bytes: uint32 index, byte position, char[16] name, int16
		/// level, uint32 required exp, uint32 gold base, ...): required exp and gold base.</summary>
		private uint[] PositionLevel(int pos, int level)
		{
			foreach (BodyReader r in tables.Rows("PositionInfo.dat", 57))
			{
				r.Skip(4);
				byte p = r.Byte();
				r.Skip(16);
				if (p == pos && r.Int16() == level) return new uint[] { r.UInt32(), r.UInt32() };
			}
			return null;
		}

		/// <summary>The position exp of a card: PlayerLvupInof.dat (31 bytes: int16 index, byte quality,
		/// uint32 level, time, gold, strength, position exp, ...) by its quality and level.</summary>
		private uint PositionExp(Player player)
		{
			int quality = Quality(player);
			foreach (BodyReader r in tables.Rows("PlayerLvupInof.dat", 31))
			{
				r.Skip(2);
				byte q = r.Byte();
				if (q == quality && r.UInt32() == player.Level)
				{
					r.Skip(12);
					return r.UInt32();
				}
			}
			return 0;
		}

		/// <summary>The positions push (423): int32 count, count x (byte position, uint16 level, uint32 exp).</summary>
		private static void SendPositions(Connection conn, Team team)
		{
			BodyWriter w = new BodyWriter().Int32(5);
			for (int pos = 1; pos <= 5; pos++)
			{
				w.Byte((byte)pos).UInt16(team.PositionLevel[pos]).UInt32(team.PositionExp[pos]);
			}
			conn.Send(MsgId.GC_POSTION_INFO_P, w.ToArray());
		}

		/// <summary>Body: byte position, int32 count, count x uint64 guid (spare, unlocked players). Their
		/// exp goes to the position: a level while the exp is above the level's need (PosTrainingMgr's
		/// rule), the gold of each level by the share of its need filled. Reply (419): int32 code, then
		/// on 0 int16 count, the guids consumed; before it the delete, positions and money pushes.</summary>
		[Handles(MsgId.CG_POSTION_TRAIN_P)]
		private void OnPositionTrain(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte pos = reader.Byte();
			List<Player> cards = pos >= 1 && pos <= 5 ? Spendable(team, reader) : null;
			int level = pos >= 1 && pos <= 5 ? team.PositionLevel[pos] : 0;
			uint exp = pos >= 1 && pos <= 5 ? team.PositionExp[pos] : 0;
			uint gained = 0;
			foreach (Player card in cards ?? new List<Player>()) gained += PositionExp(card);
			float gold = 0;
			uint[] row;
			for (uint left = gained, into = exp, at = (uint)level; left > 0 && (row = PositionLevel(pos, (int)at)) != null; at++, into = 0)
			{
				uint step = Math.Min(left, row[0] - Math.Min(into, row[0]));
				gold += row[1] * ((float)step / row[0]);
				left -= step;
			}
			for (exp += gained; (row = PositionLevel(pos, level)) != null && exp > row[0]; level++)
			{
				exp -= row[0];
			}
			int error = cards == null ? TrainNotOpen : level > team.Level ? TrainPastTeamLevel : team.Money < (uint)gold ? TrainNoGold : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_POSTION_TRAIN_P, new BodyWriter().Int32(error).ToArray());
				return;
			}
			team.PositionLevel[pos] = (ushort)level;
			team.PositionExp[pos] = exp;
			team.Money -= (uint)gold;
			RemovePlayers(conn, team, cards);
			SendPositions(conn, team);
			MatchSendMoney(conn, team);
			BodyWriter w = new BodyWriter().Int32(0).Int16((short)cards.Count);
			foreach (Player card in cards) w.UInt64(card.Guid);
			conn.Send(MsgId.GC_POSTION_TRAIN_P, w.ToArray());
		}

		/// <summary>Body: uint32 goals, byte finished (1: a stage cleared), byte easier (200 diamonds).
		/// The goods of ShotGameInfo.dat (517 bytes: uint16 index, byte target, char[255] reward,
		/// char[255] stage bonus, uint32 strength) of goals 1..n, with the stage bonuses reached when
		/// finished. The free tries a day are DailyEventInfo.dat's event 1 (259 bytes: uint16 index,
		/// char[255] name, byte times); past them a shot card pays. Reply (710): uint32 code (1: no
		/// goal), then uint32 goods id, byte kind, byte count of the first goods.</summary>
		[Handles(MsgId.CG_SHOT_GAME_GET_REWARD_P)]
		private void OnShotReward(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint goals = reader.UInt32();
			bool finished = reader.Byte() == 1;
			bool easier = reader.Byte() == 1;
			int freeTries = 0;
			foreach (BodyReader r in tables.Rows("DailyEventInfo.dat", 259))
			{
				if (r.UInt16() == 1) { r.Skip(255); freeTries = r.Byte(); }
			}
			bool paysCard = team.ShotGames >= freeTries;
			int error = paysCard && Held(team, ShotCard) == 0 ? TrainNoTries
				: easier && team.Diamond < ShotEasierDiamonds ? TrainNoDiamond : goals == 0 ? 1 : 0;
			List<string> goods = new List<string>();
			foreach (BodyReader r in tables.Rows("ShotGameInfo.dat", 517))
			{
				ushort index = r.UInt16();
				r.Skip(1);
				string reward = r.Fixed(255), bonus = r.Fixed(255);
				if (index > goals) continue;
				if (reward.Length > 0) goods.Add(reward);
				if (finished && bonus.Length > 0) goods.Add(bonus);
			}
			if (error == 0 || error == 1)
			{
				team.ShotGames++;
				if (paysCard) GiveGoods(conn, team, ShotCard, -1);
				if (easier) GiveGoods(conn, team, Diamond, -ShotEasierDiamonds);
				GiveGoodsList(conn, team, string.Join("|", goods));
				MatchSendMoney(conn, team);
			}
			BodyWriter w = new BodyWriter().UInt32((uint)error);
			if (error == 0)
			{
				string[] first = goods.Count > 0 ? goods[0].Split('|')[0].Split(',') : new string[] { "0", "0", "0" };
				w.UInt32(uint.Parse(first[1])).Byte(byte.Parse(first[0])).Byte((byte)Math.Min(255, int.Parse(first[2])));
			}
			conn.Send(MsgId.GC_SHOT_GAME_GET_REWARD_P, w.ToArray());
		}

		/// <summary>dailytraininginfo.dat (275 bytes: uint32 activity id, type, times type, times a
		/// day, open type, char[255] days): per activity its times type and times.</summary>
		private List<uint[]> TrainingActivities()
		{
			List<uint[]> list = new List<uint[]>();
			foreach (BodyReader r in tables.Rows("dailytraininginfo.dat", 275))
			{
				uint id = r.UInt32();
				r.Skip(4);
				list.Add(new uint[] { id, r.UInt32(), r.UInt32() });
			}
			return list;
		}

		/// <summary>No body. Reply (633): uint16 count, per activity uint32 index, uint64 team guid,
		/// uint32 activity id, times type, times played today, last time.</summary>
		[Handles(MsgId.CG_GET_PVE_INFO_P)]
		private void OnTrainingInfo(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			List<uint[]> activities = TrainingActivities();
			BodyWriter w = new BodyWriter().UInt16((ushort)activities.Count);
			for (int i = 0; i < activities.Count; i++)
			{
				uint played;
				team.TrainingPlayed.TryGetValue(activities[i][0], out played);
				w.UInt32((uint)i + 1).UInt64((ulong)team.Guid).UInt32(activities[i][0]).UInt32(activities[i][1]).UInt32(played).UInt32(team.TrainingLast);
			}
			conn.Send(MsgId.GC_GET_PVE_INFO_P, w.ToArray());
		}

		/// <summary>Body: uint32 difficultyinfo.dat index (279 bytes: uint32 index, activity id,
		/// difficulty id, require type (1 team level), amount, NPC team, char[255] reward). A match
		/// against the NPC team; a win gives the reward ("type,id,count": 1 item, 4 gold). Reply (636):
		/// uint32 code, then on 0 int16 won, uint32 difficulty id, the match file's URL (100 bytes).</summary>
		[Handles(MsgId.CG_CHALLENGE_PVE_P)]
		private void OnTrainingChallenge(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint index = reader.UInt32();
			uint activity = 0, difficulty = 0, require = 0, amount = 0;
			int npcTeam = 0;
			string reward = "";
			foreach (BodyReader r in tables.Rows("difficultyinfo.dat", 279))
			{
				if (r.UInt32() != index) continue;
				activity = r.UInt32(); difficulty = r.UInt32(); require = r.UInt32(); amount = r.UInt32();
				npcTeam = r.Int32(); reward = r.Fixed(255);
			}
			uint[] act = TrainingActivities().Find(a => a[0] == activity);
			uint played;
			team.TrainingPlayed.TryGetValue(activity, out played);
			WarSide npc = MatchNpcSide(npcTeam);
			int error = act == null || npc == null || require == 1 && team.Level < amount ? TrainNotOpen
				: played >= act[2] ? TrainNoTries : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_CHALLENGE_PVE_P, new BodyWriter().UInt32((uint)error).ToArray());
				return;
			}
			WarResult result = WarSimulation.Play(2, 4, MatchTeamSide(team), npc, MatchSeed(team));
			team.TrainingPlayed[activity] = played + 1;
			team.TrainingLast = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			List<int[]> rewards = new List<int[]>();
			if (result.Won)
			{
				MatchRewards(rewards, reward);
				GiveGoodsList(conn, team, reward);
			}
			string url = result.Publish(settings, rewards, null);
			MatchSendMoney(conn, team);
			conn.Send(MsgId.GC_CHALLENGE_PVE_P, new BodyWriter().UInt32(0).Int16((short)(result.Won ? 1 : 0)).UInt32(difficulty).Fixed(url, 100).ToArray());
		}
	}

	public partial class Team
	{
		/// <summary>Positions 1-5 (PG..C): level (from 1) and exp into it.</summary>
		public ushort[] PositionLevel = { 0, 1, 1, 1, 1, 1 };
		public uint[] PositionExp = new uint[6];
		/// <summary>Shot games rewarded today.</summary>
		public int ShotGames;
		/// <summary>Training matches played today by activity, and when the last was.</summary>
		public Dictionary<uint, uint> TrainingPlayed = new Dictionary<uint, uint>();
		public uint TrainingLast;
	}
}
