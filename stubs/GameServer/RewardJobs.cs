// Plain stand-in for the game server: gifts, sign-in and the reward center (area 26), the gift claims
// of the daily hub and the operations activities (areas 20, 25: one request, 490, by gift type) and
// liveness (area 27), in the layouts the gift screens, MonthlySignInUI, AwardCenterManager and
// LivenessUI read; and the state pushes these screens wait for after the login.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public partial class Team
	{
		/// <summary>Days logged in (a new team: its first).</summary>
		public uint LoginDays = 1;
		/// <summary>Gifts taken: (gift type, gift id).</summary>
		public List<KeyValuePair<byte, uint>> GiftsTaken = new List<KeyValuePair<byte, uint>>();
		/// <summary>Monthly sign-in: days signed, today's state (0 to sign, 1 VIP double open, 2 done).</summary>
		public ushort SignedDays, SignToday;
		/// <summary>Reward center: award id, gift of GiftRewardInfo.dat. A new team holds one
		/// (award 1: gift 30093, Top 10 Reward).</summary>
		public Dictionary<uint, uint> Awards = new Dictionary<uint, uint> { { 1, 30093 } };
		/// <summary>Liveness: task id, times done today; chests opened.</summary>
		public Dictionary<uint, uint> LivenessDone = new Dictionary<uint, uint>();
		public List<uint> LivenessChests = new List<uint>();
		/// <summary>Diamonds spent (the spending events count them).</summary>
		public uint DiamondsSpent;
	}

	public static partial class MsgId
	{
		public const ushort CG_GIFT_RECEIVE_P = 490;
		public const ushort GC_GIFT_RECEIVE_P = 491;
		public const ushort GC_GIFT_INFO_P = 493;
		public const ushort GC_REWARD_CENTER_INFO_P = 640;
		public const ushort GC_INIT_REWARD_CENTER_INFO_P = 642;
		public const ushort CG_GET_REWARD_P = 644;
		public const ushort GC_GET_REWARD_P = 645;
		public const ushort GC_MONTH_LOGIN_INFO_P = 660;
		public const ushort CG_MONTH_LOGIN_P = 662;
		public const ushort GC_MONTH_LOGIN_P = 663;
		public const ushort CG_GET_LIVENESS_INFO_P = 818;
		public const ushort GC_GET_LIVENESS_INFO_P = 819;
		public const ushort CG_GET_LIVENESS_REWARD_P = 821;
		public const ushort GC_GET_LIVENESS_REWARD_P = 822;
		public const ushort GC_SEND_LIVENESS_REWARD_P = 824;
	}

	public partial class GameService
	{
		/// <summary>Refusals of a gift, a sign-in, an award or a chest: not yet reached (or nothing to
		/// take), already taken.</summary>
		public const uint RewardNotReached = 59, RewardTaken = 58;
		/// <summary>Liveness tasks (LivenessSourceInfo.dat action ids) done through these jobs.</summary>
		public const uint TaskBuyGold = 6, TaskBuyEnergy = 7, TaskBuyPhysical = 8, TaskDraft = 9, TaskLogin = 13;

		/// <summary>What the reward screens read after the login: the gifts taken (493: int32 count,
		/// count x (byte type, uint32 gift id, byte 1)), the month's sign-in (660: uint16 days, uint16
		/// today), the reward center (642: int32 count, awards) and the chests opened (824: as 819).</summary>
		public void SendRewardState(Connection conn, Team team)
		{
			BodyWriter gifts = new BodyWriter().Int32(team.GiftsTaken.Count);
			foreach (KeyValuePair<byte, uint> gift in team.GiftsTaken)
			{
				gifts.Byte(gift.Key).UInt32(gift.Value).Byte(1);
			}
			conn.Send(MsgId.GC_GIFT_INFO_P, gifts.ToArray());
			conn.Send(MsgId.GC_MONTH_LOGIN_INFO_P, new BodyWriter().UInt16(team.SignedDays).UInt16(team.SignToday).ToArray());
			if (!team.LivenessDone.ContainsKey(TaskLogin))
			{
				team.LivenessDone[TaskLogin] = 1;
			}
			conn.Send(MsgId.GC_SEND_LIVENESS_REWARD_P, new BodyWriter().UInt32(0).Fixed(string.Empty, 256)
				.Fixed(Join(team.LivenessChests), 256).ToArray());
			SendAwards(conn, team);
			SendOperationState(conn, team);
		}

		private static string Join(List<uint> ids)
		{
			return string.Join("|", ids.ConvertAll(i => i.ToString()).ToArray());
		}

		private bool Taken(Team team, byte type, uint giftId)
		{
			return team.GiftsTaken.Contains(new KeyValuePair<byte, uint>(type, giftId));
		}

		/// <summary>Body: byte gift type, uint16 key (a level, a day, a tier...). The gift of the key,
		/// by type: 1 first recharge (1001, once something is recharged), 2 login days
		/// (GiftLoginInfo.dat), 3 team level (GiftLvInfo.dat), 4 server days (GiftServersInfo.dat), 7
		/// the VIP level's daily gift (VipLvInfo.dat), 14 the month card (none without a paid card),
		/// others a row of GiftEventInfo.dat (index = key) whose amount is reached. Reply: uint32 error;
		/// then the goods, the gifts taken and the money push.</summary>
		[Handles(MsgId.CG_GIFT_RECEIVE_P)]
		private void OnGiftReceive(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte type = reader.Byte();
			ushort key = reader.Remaining >= 2 ? reader.UInt16() : (ushort)0;
			uint giftId = 0;
			bool reached = false;
			switch (type)
			{
				case 1: giftId = 1001; reached = team.TotalRecharge > 0; break;
				case 2: giftId = DayGift("GiftLoginInfo.dat", key); reached = key <= team.LoginDays; break;
				case 3: giftId = DayGift("GiftLvInfo.dat", key); reached = key <= team.Level; break;
				case 4: giftId = DayGift("GiftServersInfo.dat", key); reached = key <= team.LoginDays; break;
				case 7: giftId = VipValue(team.VipLevel, 344, false); reached = true; break;
				case 14: giftId = 16001; break;
				default:
					foreach (BodyReader row in tables.Rows("GiftEventInfo.dat", 531))
					{
						if (row.UInt32() == key)
						{
							row.Skip(4 + 255);
							byte eventType = row.Byte();
							uint amount = row.UInt32();
							row.Skip(4);
							giftId = row.UInt32();
							// spending events (2, 5) count the diamonds spent, online gifts (7) the minutes
							// online; recharge ones what was recharged
							reached = (eventType == 2 || eventType == 5 ? team.DiamondsSpent : eventType == 7 ? MinutesOnline(team) : team.TotalRecharge) >= amount;
						}
					}
					break;
			}
			// an event's gift is known to the client by its index (the key)
			uint taken = type >= 5 && type != 7 && type != 14 ? key : giftId;
			uint error = giftId == 0 || !reached ? RewardNotReached : Taken(team, type, taken) ? RewardTaken : 0;
			conn.Send(MsgId.GC_GIFT_RECEIVE_P, new BodyWriter().UInt32(error).ToArray());
			if (error != 0)
			{
				return;
			}
			team.GiftsTaken.Add(new KeyValuePair<byte, uint>(type, taken));
			GiveGoodsList(conn, team, GiftGoods(giftId));
			SendMoney(conn, team);
		}

		/// <summary>The gift of a row (uint32 level or day, uint32 gift id, char[255]) of
		/// GiftLvInfo.dat, GiftLoginInfo.dat or GiftServersInfo.dat.</summary>
		private uint DayGift(string table, uint key)
		{
			foreach (BodyReader row in tables.Rows(table, 263))
			{
				if (row.UInt32() == key)
				{
					return row.UInt32();
				}
			}
			return 0;
		}

		/// <summary>Body: byte 1 sign today, 2 take the VIP double of today. Today's day is the next of
		/// monthlysignininfo.dat (uint16 day, uint16 VIP level of the double, char[60] reward per
		/// month); the reward is doubled at that VIP level. Reply: uint32 error, uint16 days signed,
		/// uint16 today's state; then the goods and the money push.</summary>
		[Handles(MsgId.CG_MONTH_LOGIN_P)]
		private void OnMonthSignIn(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte kind = reader.Byte();
			ushort day = kind == 1 ? (ushort)(team.SignedDays + 1) : team.SignedDays;
			string reward = null;
			ushort doubleVip = 0;
			foreach (BodyReader row in tables.Rows("monthlysignininfo.dat", 724))
			{
				if (row.UInt16() == day)
				{
					doubleVip = row.UInt16();
					row.Skip((DateTime.Now.Month - 1) * 60);
					reward = row.Fixed(60);
				}
			}
			bool vipDouble = doubleVip > 0 && team.VipLevel >= doubleVip;
			uint error = string.IsNullOrEmpty(reward) ? RewardNotReached
				: kind == 1 ? (team.SignToday == 0 ? 0 : RewardTaken)
				: team.SignToday == 1 && vipDouble ? 0 : RewardNotReached;
			if (error != 0)
			{
				conn.Send(MsgId.GC_MONTH_LOGIN_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			team.SignedDays = day;
			// signed; the VIP double stays open below its level
			team.SignToday = (ushort)(kind == 1 && doubleVip > 0 && !vipDouble ? 1 : 2);
			GiveGoodsList(conn, team, reward, kind == 1 && vipDouble ? 2 : 1);
			conn.Send(MsgId.GC_MONTH_LOGIN_P, new BodyWriter().UInt32(0).UInt16(team.SignedDays).UInt16(team.SignToday).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>An award of the reward center: uint32 id, char[64] title, uint32 time, int32 goods
		/// count, count x (uint32 type, uint32 id, uint32 count).</summary>
		private void WriteAward(BodyWriter w, uint awardId, uint giftId)
		{
			string goods = GiftGoods(giftId);
			List<string> entries = new List<string>(goods.Length == 0 ? new string[0] : goods.Split('|'));
			w.UInt32(awardId).Fixed(GiftName(giftId), 64).UInt32((uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds()).Int32(entries.Count);
			foreach (string entry in entries)
			{
				string[] parts = entry.Split(',');
				w.UInt32(uint.Parse(parts[0])).UInt32(uint.Parse(parts[1])).UInt32(uint.Parse(parts[2]));
			}
		}

		private string GiftName(uint giftId)
		{
			foreach (BodyReader row in tables.Rows("GiftRewardInfo.dat", 123))
			{
				if (row.UInt32() == giftId)
				{
					return row.Fixed(64);
				}
			}
			return string.Empty;
		}

		/// <summary>The reward center's awards after the login (642).</summary>
		private void SendAwards(Connection conn, Team team)
		{
			BodyWriter w = new BodyWriter().Int32(team.Awards.Count);
			foreach (KeyValuePair<uint, uint> award in team.Awards)
			{
				WriteAward(w, award.Key, award.Value);
			}
			conn.Send(MsgId.GC_INIT_REWARD_CENTER_INFO_P, w.ToArray());
		}

		/// <summary>Body: uint32 award id. Reply: uint32 error, uint32 award id; then the goods and the
		/// money push.</summary>
		[Handles(MsgId.CG_GET_REWARD_P)]
		private void OnGetReward(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint awardId = reader.UInt32();
			uint giftId;
			if (!team.Awards.TryGetValue(awardId, out giftId))
			{
				conn.Send(MsgId.GC_GET_REWARD_P, new BodyWriter().UInt32(RewardTaken).UInt32(awardId).ToArray());
				return;
			}
			team.Awards.Remove(awardId);
			conn.Send(MsgId.GC_GET_REWARD_P, new BodyWriter().UInt32(0).UInt32(awardId).ToArray());
			GiveGoodsList(conn, team, GiftGoods(giftId));
			SendMoney(conn, team);
		}

		/// <summary>Counts a liveness task (LivenessSourceInfo.dat action id) done once more today.</summary>
		public static void LivenessTask(Team team, uint actionId)
		{
			uint done;
			team.LivenessDone[actionId] = (team.LivenessDone.TryGetValue(actionId, out done) ? done : 0) + 1;
		}

		/// <summary>Points of today's tasks: each task's value once done as often as it asks
		/// (LivenessSourceInfo.dat: uint32 id, char[50], char[255], uint16 times, uint32 points, uint16).
		/// The tasks as "id,times,finished" joined by '|'.</summary>
		private uint LivenessPoints(Team team, out string tasks)
		{
			uint points = 0;
			List<string> rows = new List<string>();
			foreach (BodyReader row in tables.Rows("LivenessSourceInfo.dat", 317))
			{
				uint id = row.UInt32();
				row.Skip(50 + 255);
				ushort times = row.UInt16();
				uint value = row.UInt32();
				uint done;
				if (team.LivenessDone.TryGetValue(id, out done))
				{
					bool finished = done >= times;
					points += finished ? value : 0;
					rows.Add(id + "," + Math.Min(done, times) + "," + (finished ? 1 : 0));
				}
			}
			tasks = string.Join("|", rows.ToArray());
			return points;
		}

		/// <summary>Reply: uint32 points, char[256] tasks, char[256] chests opened ("id|id").</summary>
		[Handles(MsgId.CG_GET_LIVENESS_INFO_P)]
		private void OnLivenessInfo(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			string tasks;
			uint points = LivenessPoints(team, out tasks);
			conn.Send(MsgId.GC_GET_LIVENESS_INFO_P, new BodyWriter().UInt32(points).Fixed(tasks, 256).Fixed(Join(team.LivenessChests), 256).ToArray());
		}

		/// <summary>Body: uint32 chest id of LivenessRewardInfo.dat (uint32 id, uint32 points, 16 bytes,
		/// uint32 diamonds, char[32] goods). Reply: uint32 error, uint32 chest id; then the goods and
		/// the money push.</summary>
		[Handles(MsgId.CG_GET_LIVENESS_REWARD_P)]
		private void OnLivenessReward(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint chest = reader.UInt32();
			string tasks;
			uint points = LivenessPoints(team, out tasks);
			foreach (BodyReader row in tables.Rows("LivenessRewardInfo.dat", 60))
			{
				if (row.UInt32() != chest)
				{
					continue;
				}
				uint needed = row.UInt32();
				row.Skip(16);
				uint diamonds = row.UInt32();
				string goods = row.Fixed(32);
				uint error = team.LivenessChests.Contains(chest) ? RewardTaken : points < needed ? RewardNotReached : 0;
				if (error != 0)
				{
					conn.Send(MsgId.GC_GET_LIVENESS_REWARD_P, new BodyWriter().UInt32(error).ToArray());
					return;
				}
				team.LivenessChests.Add(chest);
				conn.Send(MsgId.GC_GET_LIVENESS_REWARD_P, new BodyWriter().UInt32(0).UInt32(chest).ToArray());
				GiveGoods(conn, team, Diamond, diamonds);
				GiveGoodsList(conn, team, goods);
				SendMoney(conn, team);
				return;
			}
			conn.Send(MsgId.GC_GET_LIVENESS_REWARD_P, new BodyWriter().UInt32(RewardNotReached).ToArray());
		}
	}
}
