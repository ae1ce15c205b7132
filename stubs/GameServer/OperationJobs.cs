// Plain stand-in for the game server: the operations activities (area 25: the open events of
// operationeventinfo.dat, the growth plan of PlanInfo.dat, the online gifts, the exchange event of
// exchangeformula.dat) and the snack of the daily activities (area 20), in the layouts
// ActivityCenterDataManager, GrowUpPlanUI, ExchangeActivityManager and DailyActivityManager read;
// and their pushes after the login.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Team
	{
		/// <summary>When the team last entered (Unix seconds): the online gifts count from it.</summary>
		public long EnteredAt;
		/// <summary>The online gifts reached when the client was last told (832).</summary>
		public uint OnlineGiftsSent;
		/// <summary>The exchange event: formula id, times exchanged today.</summary>
		public Dictionary<uint, uint> Exchanges = new Dictionary<uint, uint>();
		/// <summary>The growth plan: bought, rewards taken (1-based).</summary>
		public bool PlanBought;
		public List<uint> PlanTaken = new List<uint>();
	}

	public static partial class MsgId
	{
		public const ushort CG_RECEIVE_PHYSICAL_P = 414;
		public const ushort GC_RECEIVE_PHYSICAL_P = 415;
		public const ushort GC_PAYMENT_GIFT_P = 502;
		public const ushort CG_BUY_GROWUP_REWARD_P = 810;
		public const ushort GC_BUY_GROWUP_REWARD_P = 811;
		public const ushort CG_GET_GROWUP_REWARD_P = 813;
		public const ushort GC_GET_GROWUP_REWARD_P = 814;
		public const ushort GC_SEND_GROWUP_REWARD_P = 816;
		public const ushort GC_SEND_OPERATION_P = 830;
		public const ushort GC_SEND_OPERATION_DATA_P = 832;
		public const ushort GC_SEND_EXCHANGE_DATA_P = 834;
		public const ushort CG_EXCHANGE_EVENT_P = 836;
		public const ushort GC_EXCHANGE_EVENT_P = 837;
	}

	public partial class GameService
	{
		/// <summary>The online gifts' event (GiftEventInfo.dat event type 7), the snack's physical
		/// (the client's note says 50).</summary>
		public const uint OnlineGiftEvent = 13, SnackPhysical = 50;
		/// <summary>Refusals: VIP level too low (26027), too few diamonds (11), no snack now (22008).</summary>
		public const uint PlanVip = 26027, PlanShort = 11, SnackClosed = 22008;
		/// <summary>An exchange refused for too few of the goods given ("Not enough materials.").</summary>
		public const uint ExchangeShort = 17055;

		/// <summary>Minutes the team has been in since it entered.</summary>
		private static uint MinutesOnline(Team team)
		{
			return (uint)Math.Max(0, (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - team.EnteredAt) / 60);
		}

		/// <summary>After the login: the open events (830: int32 n, n x (uint32 event, byte open,
		/// uint64 start, uint64 end; 0 = no end), from operationeventinfo.dat rows of 2387 bytes), the
		/// online gifts reached (832: int32 n, n x (uint32 event, uint32 gifts)), the event gifts taken
		/// (502: as 493) and the growth plan (816).</summary>
		public void SendOperationState(Connection conn, Team team)
		{
			team.EnteredAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			List<BodyReader> rows = tables.Rows("operationeventinfo.dat", 2387);
			BodyWriter open = new BodyWriter().Int32(rows.Count);
			foreach (BodyReader row in rows)
			{
				uint id = row.UInt32();
				row.Skip(255 + 2 + 64);
				uint start = row.UInt32(), end = row.UInt32();
				row.Skip(2048);
				open.UInt32(id).Byte((byte)row.UInt16()).UInt64(start).UInt64(end);
			}
			conn.Send(MsgId.GC_SEND_OPERATION_P, open.ToArray());
			SendOnlineGifts(conn, team);
			List<KeyValuePair<byte, uint>> events = team.GiftsTaken.FindAll(g => g.Key >= 8);
			BodyWriter paid = new BodyWriter().Int32(events.Count);
			foreach (KeyValuePair<byte, uint> gift in events) paid.Byte(gift.Key).UInt32(gift.Value).Byte(1);
			conn.Send(MsgId.GC_PAYMENT_GIFT_P, paid.ToArray());
			BodyWriter plan = new BodyWriter().Int32(team.PlanBought ? 1 : 0);
			if (team.PlanBought)
			{
				plan.UInt32(0).UInt32(0).UInt32(0).UInt32(PlanRow().Id).Fixed(string.Join("|", team.PlanTaken.ConvertAll(i => i.ToString()).ToArray()), 64);
			}
			conn.Send(MsgId.GC_SEND_GROWUP_REWARD_P, plan.ToArray());
			SendExchanges(conn, team);
			SendBingo(conn, team);
		}

		/// <summary>The online gifts reached by the minutes online.</summary>
		private uint OnlineGiftsReached(Team team)
		{
			uint reached = 0;
			foreach (uint[] row in EventGifts(7))
			{
				reached += row[1] <= MinutesOnline(team) ? 1u : 0u;
			}
			return reached;
		}

		/// <summary>The online gifts reached (832).</summary>
		private void SendOnlineGifts(Connection conn, Team team)
		{
			team.OnlineGiftsSent = OnlineGiftsReached(team);
			conn.Send(MsgId.GC_SEND_OPERATION_DATA_P, new BodyWriter().Int32(1).UInt32(OnlineGiftEvent).UInt32(team.OnlineGiftsSent).ToArray());
		}

		/// <summary>At each heartbeat of a game connection: the online gifts again once the minutes
		/// online reach the next one.</summary>
		public void OnHeartbeat(Connection conn)
		{
			lock (state.Lock)
			{
				Team team = conn.Account != null ? conn.Account.Team : null;
				if (team != null && team.EnteredAt != 0 && OnlineGiftsReached(team) != team.OnlineGiftsSent) SendOnlineGifts(conn, team);
			}
		}

		/// <summary>exchangeformula.dat (88 bytes a row: uint32 id, char[80] "goods given=goods got",
		/// uint32 times a day).</summary>
		private Dictionary<uint, string[]> ExchangeFormulas()
		{
			Dictionary<uint, string[]> formulas = new Dictionary<uint, string[]>();
			foreach (BodyReader r in tables.Rows("exchangeformula.dat", 88))
			{
				uint id = r.UInt32();
				string[] parts = r.Fixed(80).Split('=');
				if (parts.Length == 2) formulas[id] = new string[] { parts[0].Trim(), parts[1].Trim(), r.UInt32().ToString() };
			}
			return formulas;
		}

		/// <summary>A new team's goods for the exchange event: snowballs and snowmen (an exchange and a
		/// refusal; the client counts the exchanges after the login's push itself).</summary>
		public void GiveNewTeamEventGoods(Team team)
		{
			AddGoods(team, GoodsItem, Snowball, 15, null);
			AddGoods(team, GoodsItem, Snowman, 2, null);
		}

		public const uint Snowball = 10008, Snowman = 10009;

		/// <summary>Body: uint32 formula. Takes the goods given and gives the goods got, as often a day
		/// as the formula says. Reply (837): uint32 error (58 no times left, 17055 too few goods); then
		/// the money push. The times exchanged go with the login's pushes (834: int32 n, n x (uint32
		/// formula, uint32 times)); after a reply the client counts them itself.</summary>
		[Handles(MsgId.CG_EXCHANGE_EVENT_P)]
		private void OnExchange(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint id = reader.UInt32();
			string[] formula;
			uint done;
			team.Exchanges.TryGetValue(id, out done);
			uint error = !ExchangeFormulas().TryGetValue(id, out formula) || done >= uint.Parse(formula[2]) ? RewardTaken
				: ParseGoods(formula[0]).Exists(g => Held(team, g[1]) < g[2]) ? ExchangeShort : 0;
			conn.Send(MsgId.GC_EXCHANGE_EVENT_P, new BodyWriter().UInt32(error).ToArray());
			if (error != 0) return;
			foreach (uint[] g in ParseGoods(formula[0])) GiveGoods(conn, team, g[1], -(long)g[2]);
			GiveGoodsList(conn, team, formula[1]);
			team.Exchanges[id] = done + 1;
			SendMoney(conn, team);
		}

		private static void SendExchanges(Connection conn, Team team)
		{
			BodyWriter w = new BodyWriter().Int32(team.Exchanges.Count);
			foreach (KeyValuePair<uint, uint> e in team.Exchanges) w.UInt32(e.Key).UInt32(e.Value);
			conn.Send(MsgId.GC_SEND_EXCHANGE_DATA_P, w.ToArray());
		}

		/// <summary>Rows of GiftEventInfo.dat (531 bytes) of an event type: index, amount, gift.</summary>
		private List<uint[]> EventGifts(byte eventType)
		{
			List<uint[]> gifts = new List<uint[]>();
			foreach (BodyReader row in tables.Rows("GiftEventInfo.dat", 531))
			{
				uint index = row.UInt32();
				row.Skip(4 + 255);
				byte type = row.Byte();
				uint amount = row.UInt32();
				row.Skip(4);
				if (type == eventType) gifts.Add(new uint[] { index, amount, row.UInt32() });
			}
			return gifts;
		}

		private class Plan
		{
			public uint Id, Cost, Vip;
			public List<uint[]> Rewards = new List<uint[]>();
		}

		/// <summary>PlanInfo.dat: one plan (uint32 id, char[20], uint32 cost, uint16 VIP level, then
		/// to the end uint16 level, uint32 diamonds).</summary>
		private Plan PlanRow()
		{
			Plan plan = new Plan();
			foreach (BodyReader r in tables.Rows("PlanInfo.dat", 102))
			{
				plan.Id = r.UInt32();
				r.Skip(20);
				plan.Cost = r.UInt32();
				plan.Vip = r.UInt16();
				while (r.Remaining >= 6) plan.Rewards.Add(new uint[] { r.UInt16(), r.UInt32() });
			}
			return plan;
		}

		/// <summary>Body: uint32 plan. Bought at its VIP level for its diamonds. Reply: uint32 error;
		/// then the money push.</summary>
		[Handles(MsgId.CG_BUY_GROWUP_REWARD_P)]
		private void OnBuyPlan(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			Plan plan = PlanRow();
			uint error = reader.UInt32() != plan.Id || team.PlanBought ? RewardTaken : team.VipLevel < plan.Vip ? PlanVip : team.Diamond < plan.Cost ? PlanShort : 0;
			conn.Send(MsgId.GC_BUY_GROWUP_REWARD_P, new BodyWriter().UInt32(error).ToArray());
			if (error != 0) return;
			team.PlanBought = true;
			GiveGoods(conn, team, Diamond, -(long)plan.Cost);
			SendMoney(conn, team);
		}

		/// <summary>Body: uint32 plan, int32 reward (1-based). Its diamonds once the plan is bought and
		/// the team has its level. Reply: uint32 error; then the money push.</summary>
		[Handles(MsgId.CG_GET_GROWUP_REWARD_P)]
		private void OnPlanReward(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			Plan plan = PlanRow();
			uint id = reader.UInt32();
			int index = reader.Int32();
			uint[] reward = index >= 1 && index <= plan.Rewards.Count ? plan.Rewards[index - 1] : null;
			uint error = id != plan.Id || reward == null || !team.PlanBought || team.Level < reward[0] ? RewardNotReached
				: team.PlanTaken.Contains((uint)index) ? RewardTaken : 0;
			conn.Send(MsgId.GC_GET_GROWUP_REWARD_P, new BodyWriter().UInt32(error).ToArray());
			if (error != 0) return;
			team.PlanTaken.Add((uint)index);
			GiveGoods(conn, team, Diamond, reward[1]);
			SendMoney(conn, team);
		}

		/// <summary>No body: the snack's physical, once in each of the 12-14, 18-20 and 21-24 o'clock
		/// windows (UTC, as the client counts). Reply: uint32 error; then the money push.</summary>
		[Handles(MsgId.CG_RECEIVE_PHYSICAL_P)]
		private void OnSnack(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			DateTime now = DateTime.UtcNow, last = DateTimeOffset.FromUnixTimeSeconds(team.SnackTime).UtcDateTime;
			int window = now.Hour >= 21 ? 21 : now.Hour >= 18 && now.Hour < 20 ? 18 : now.Hour >= 12 && now.Hour < 14 ? 12 : -1;
			bool eaten = last.Date == now.Date && last.Hour >= window && last.Hour < (window == 21 ? 24 : window + 2);
			uint error = window < 0 || eaten ? SnackClosed : 0;
			conn.Send(MsgId.GC_RECEIVE_PHYSICAL_P, new BodyWriter().UInt32(error).ToArray());
			if (error != 0) return;
			team.SnackTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			GiveGoods(conn, team, Physical, SnackPhysical);
			SendMoney(conn, team);
		}
	}
}
