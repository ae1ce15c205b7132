// Plain stand-in for the game server: the three "mysterious" shops of the daily activities (areas
// 20, 21): the black market (shop type 1, soul or diamonds), the honor shop (2, honor) and the temple
// (3, diamonds; advancedshopinfo.dat), in the layouts BlackMarketManager, HonorshopMgr and
// TempleManager read. Their goods are the rows of MysteriousShopInfo.dat of the shop's type.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Team
	{
		/// <summary>A mysterious shop's goods on show (goods id, bought), refreshes today; the temple's
		/// closing time (Unix seconds, 0 before it first opens) and whether it is open for good.</summary>
		public class MysteryShop
		{
			public List<uint> Goods = new List<uint>();
			public List<bool> Bought = new List<bool>();
			public uint Refreshes, Offset;
			public ulong LastRefresh, CloseTime;
			public bool Forever;
		}
		public Dictionary<uint, MysteryShop> MysteryShops = new Dictionary<uint, MysteryShop>();
	}

	public static partial class MsgId
	{
		public const ushort CG_GETMYSTERIOUS_INFO_P = 700;
		public const ushort GC_GETMYSTERIOUS_INFO_P = 701;
		public const ushort CG_EXCHANGE_ITEM_P = 703;
		public const ushort GC_EXCHANGE_ITEM_P = 704;
		public const ushort CG_REFRESH_SHOP_P = 706;
		public const ushort GC_REFRESH_SHOP_P = 707;
		public const ushort CG_OPEN_ADVANCE_P = 730;
		public const ushort GC_OPEN_ADVANCE_P = 731;
	}

	public partial class GameService
	{
		/// <summary>Goods on show in a mysterious shop at once.</summary>
		public const int MysterySlots = 5;
		/// <summary>A new team's honor: a redeem and a refresh of the honor shop (a challenge won gives 20).</summary>
		public const uint NewTeamHonor = 250;
		/// <summary>Refusals the shop pages show: too few diamonds (11), too little soul/honor (84), no
		/// refreshes left (85), VIP level too low (36).</summary>
		public const uint MysteryNoDiamonds = 11, MysteryNoSoul = 84, MysteryNoRefresh = 85, MysteryVip = 36;

		/// <summary>A row of MysteriousShopInfo.dat (276 bytes): goods id, shop type, item id, count,
		/// soul (or honor) cost, diamond cost.</summary>
		private List<uint[]> MysteryRows(uint shopType)
		{
			List<uint[]> rows = new List<uint[]>();
			foreach (BodyReader r in tables.Rows("MysteriousShopInfo.dat", 276))
			{
				uint id = r.UInt32();
				uint type = r.UInt32();
				r.Skip(256);
				uint item = r.UInt32(), num = r.UInt32();
				uint soul = (uint)r.Int16(), diamonds = (uint)r.Int16();
				if (type == shopType) rows.Add(new uint[] { id, item, num, soul, diamonds });
			}
			return rows;
		}

		/// <summary>The shop's state; a new one shows the type's first goods. The temple opens for
		/// its duration (advancedshopinfo.dat) the first time it is asked for.</summary>
		private Team.MysteryShop Mystery(Team team, uint shopType)
		{
			Team.MysteryShop shop;
			if (!team.MysteryShops.TryGetValue(shopType, out shop))
			{
				shop = new Team.MysteryShop();
				team.MysteryShops[shopType] = shop;
				Restock(shop, shopType);
				if (shopType == 3) shop.CloseTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TempleRow()[1];
			}
			return shop;
		}

		/// <summary>The temple's row of advancedshopinfo.dat (92 bytes): duration, VIP level to keep
		/// it open, its diamonds, the refresh price multiple.</summary>
		private uint[] TempleRow()
		{
			foreach (BodyReader r in tables.Rows("advancedshopinfo.dat", 92))
			{
				r.Skip(4 + 64 + 4);
				uint duration = r.UInt32();
				r.Skip(4);
				return new uint[] { 0, duration, r.UInt32(), r.UInt32(), r.UInt32() };
			}
			return new uint[5];
		}

		/// <summary>The next goods of the shop's rows, from where the last stock ended.</summary>
		private void Restock(Team.MysteryShop shop, uint shopType)
		{
			List<uint[]> rows = MysteryRows(shopType);
			shop.Goods.Clear();
			shop.Bought.Clear();
			for (int i = 0; i < Math.Min(MysterySlots, rows.Count); i++)
			{
				shop.Goods.Add(rows[(int)((shop.Offset + i) % rows.Count)][0]);
				shop.Bought.Add(false);
			}
			shop.Offset += (uint)shop.Goods.Count;
			shop.LastRefresh = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static void WriteMysteryGoods(BodyWriter w, Team.MysteryShop shop)
		{
			w.UInt32((uint)shop.Goods.Count);
			for (int i = 0; i < shop.Goods.Count; i++) w.Byte((byte)(i + 1)).UInt32(shop.Goods[i]).Byte((byte)(shop.Bought[i] ? 1 : 0));
		}

		/// <summary>Refreshes a day: the VIP level's (VipLvInfo.dat mshop_reset_times), at most the
		/// rows of OverallTimeInfo.dat.</summary>
		private uint MysteryRefreshLimit(Team team)
		{
			return Math.Min(VipValue(team.VipLevel, 302, true), (uint)tables.Rows("OverallTimeInfo.dat", 48).Count);
		}

		/// <summary>Body: uint32 shop type. Reply: uint32 type, refresh limit, refreshes today, uint64
		/// last refresh, uint32 count, count x (byte position, uint32 goods id, byte bought); the temple
		/// adds int16 open for good, uint64 closing time.</summary>
		[Handles(MsgId.CG_GETMYSTERIOUS_INFO_P)]
		private void OnMysteryInfo(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint type = reader.UInt32();
			Team.MysteryShop shop = Mystery(team, type);
			BodyWriter w = new BodyWriter().UInt32(type).UInt32(MysteryRefreshLimit(team)).UInt32(shop.Refreshes).UInt64(shop.LastRefresh);
			WriteMysteryGoods(w, shop);
			if (type == 3) w.Int16((short)(shop.Forever ? 1 : 0)).UInt64(shop.CloseTime);
			conn.Send(MsgId.GC_GETMYSTERIOUS_INFO_P, w.ToArray());
		}

		/// <summary>Body: uint32 shop type, byte position. Takes the price (soul for the black market,
		/// honor for the honor shop, or diamonds) and gives the goods. Reply: uint32 error (11, 84), then
		/// uint32 type, byte position; then the money push.</summary>
		[Handles(MsgId.CG_EXCHANGE_ITEM_P)]
		private void OnMysteryBuy(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint type = reader.UInt32();
			byte pos = reader.Byte();
			Team.MysteryShop shop = Mystery(team, type);
			uint[] row = pos >= 1 && pos <= shop.Goods.Count && !shop.Bought[pos - 1]
				? MysteryRows(type).Find(r => r[0] == shop.Goods[pos - 1]) : null;
			uint soulHeld = type == 2 ? team.Honor : team.Soul;
			uint error = row == null ? RewardTaken : team.Diamond < row[4] ? MysteryNoDiamonds : soulHeld < row[3] ? MysteryNoSoul : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_EXCHANGE_ITEM_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			shop.Bought[pos - 1] = true;
			GiveGoods(conn, team, Diamond, -(long)row[4]);
			if (type == 2) team.Honor -= row[3]; else team.Soul -= row[3];
			GiveGoods(conn, team, row[1], row[2]);
			conn.Send(MsgId.GC_EXCHANGE_ITEM_P, new BodyWriter().UInt32(0).UInt32(type).Byte(pos).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>Body: uint32 shop type. New goods for the next refresh's diamonds (OverallTimeInfo.dat,
		/// times the temple's multiple; as much honor in the honor shop), or a refresh card (10096)
		/// where one is held. Reply: uint32 error (11, 84, 85), then uint32 type and the goods as in 701; then the money push.</summary>
		[Handles(MsgId.CG_REFRESH_SHOP_P)]
		private void OnMysteryRefresh(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint type = reader.UInt32();
			Team.MysteryShop shop = Mystery(team, type);
			// the honor shop's refresh costs honor (DailyActivity06 checks it), with no refresh card
			bool card = type != 2 && Held(team, RefreshCard) > 0;
			uint cost = card ? 0 : TimePrice(shop.Refreshes + 1, 5) * (type == 3 ? Math.Max(1, TempleRow()[4]) : 1);
			uint error = !card && shop.Refreshes >= MysteryRefreshLimit(team) ? MysteryNoRefresh
				: type == 2 ? (team.Honor < cost ? MysteryNoSoul : 0) : team.Diamond < cost ? MysteryNoDiamonds : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_REFRESH_SHOP_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			if (card) GiveGoods(conn, team, RefreshCard, -1);
			if (type == 2) team.Honor -= cost; else GiveGoods(conn, team, Diamond, -(long)cost);
			shop.Refreshes++;
			Restock(shop, type);
			BodyWriter w = new BodyWriter().UInt32(0).UInt32(type);
			WriteMysteryGoods(w, shop);
			conn.Send(MsgId.GC_REFRESH_SHOP_P, w.ToArray());
			SendMoney(conn, team);
		}

		/// <summary>The black market's refresh card.</summary>
		public const uint RefreshCard = 10096;

		/// <summary>Body: uint32 shop type (3). Keeps the temple open for good at the VIP level and for
		/// the diamonds of advancedshopinfo.dat. Reply: uint32 error (36, 11); then the money push.</summary>
		[Handles(MsgId.CG_OPEN_ADVANCE_P)]
		private void OnTempleForever(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			Team.MysteryShop shop = Mystery(team, 3);
			uint[] temple = TempleRow();
			uint error = team.VipLevel < temple[2] ? MysteryVip : team.Diamond < temple[3] ? MysteryNoDiamonds : 0;
			conn.Send(MsgId.GC_OPEN_ADVANCE_P, new BodyWriter().UInt32(error).ToArray());
			if (error != 0) return;
			shop.Forever = true;
			GiveGoods(conn, team, Diamond, -(long)temple[3]);
			SendMoney(conn, team);
		}
	}
}
