// Plain stand-in for the game server: the shops (area 23: shopping city, equipment city, club shop,
// batch buy; one catalogue, ItemShopInfo.dat) and the buying of gold, physical and energy for
// diamonds (area 24, MainBuyManager), in the layouts ShoppingCityDataManager and MainBuyManager read.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public partial class Team
	{
		/// <summary>Shop goods bought: shop index, count (in all, today, this week).</summary>
		public Dictionary<uint, uint> ShopBoughtTotal = new Dictionary<uint, uint>();
		public Dictionary<uint, uint> ShopBoughtDaily = new Dictionary<uint, uint>();
		public Dictionary<uint, uint> ShopBoughtWeek = new Dictionary<uint, uint>();
	}

	public static partial class MsgId
	{
		public const ushort CG_CONSUME_BUY_P = 431;
		public const ushort GC_CONSUME_BUY_P = 432;
		public const ushort CG_GET_SHOP_DATA_P = 717;
		public const ushort GC_GET_SHOP_DATA_P = 718;
		public const ushort CG_BUY_SHOP_ITEM_P = 720;
		public const ushort GC_BUY_SHOP_ITEM_P = 721;
		public const ushort CG_SEND_SHOP_ITEM_P = 723;
		public const ushort GC_SEND_SHOP_ITEM_P = 724;
	}

	public partial class GameService
	{
		/// <summary>The shops' currency items: equip soul (currency 2), bingo jewel (currency 3).</summary>
		public const uint EquipSoul = 140001, BingoJewel = 10003;
		/// <summary>The equipment soul a new team gets, for a piece of the equipment city.</summary>
		public const uint NewTeamEquipSoul = 200;
		/// <summary>Buy refusals the shop screens show (tips 27007-27009): too few diamonds (or other
		/// currency), the limit reached.</summary>
		public const uint ShopShort = 1, ShopLimit = 2;
		/// <summary>MainBuyManager's refusals: too few diamonds, no buys left today.</summary>
		public const int BuyShort = 11, BuyNoTimes = 77;

		/// <summary>A row of ItemShopInfo.dat (236 bytes).</summary>
		private class ShopRow
		{
			public uint Index, GoodsId, Type, Original, Price, Total, Daily, Week, TimeLimit, Start, ConditionType, ConditionValue, VipLimit;
		}

		private List<ShopRow> ShopRows()
		{
			List<ShopRow> rows = new List<ShopRow>();
			foreach (BodyReader r in tables.Rows("ItemShopInfo.dat", 236))
			{
				ShopRow row = new ShopRow { Index = r.UInt32(), GoodsId = r.UInt32() };
				r.Skip(30);
				row.Type = r.UInt32(); row.Original = r.UInt32(); row.Price = r.UInt32();
				row.Total = r.UInt32(); row.Daily = r.UInt32(); row.Week = r.UInt32();
				row.TimeLimit = r.UInt32(); row.Start = r.UInt32();
				r.Skip(4 + 150);
				row.ConditionType = r.UInt32(); row.ConditionValue = r.UInt32(); row.VipLimit = r.UInt32();
				rows.Add(row);
			}
			return rows;
		}

		/// <summary>The currency of a shop's goods type: 1, 2 shopping city (diamonds), 3 equipment city
		/// (equip soul), 4 equipment city (bingo jewels), 5 club shop (club contribution).</summary>
		private static ushort ShopCurrency(uint shopType)
		{
			switch (shopType)
			{
				case 3: return 2;
				case 4: return 3;
				case 5: return 4;
				default: return 1;
			}
		}

		private static uint CurrencyGoods(ushort currency)
		{
			return currency == 2 ? EquipSoul : currency == 3 ? BingoJewel : Diamond;
		}

		/// <summary>Reply: uint16 count, byte end flag, then per goods index, item id (a gift id for goods
		/// type 2), uint16 goods type (the screens' tab),
		/// uint16 currency, original and actual price, limits (total, daily, weekly), time limit, start,
		/// condition type and value, VIP limit flag, char[300] VIP limits.</summary>
		[Handles(MsgId.CG_SEND_SHOP_ITEM_P)]
		private void OnShopCatalogue(Connection conn, BodyReader reader)
		{
			List<ShopRow> rows = ShopRows();
			BodyWriter w = new BodyWriter().UInt16((ushort)rows.Count).Byte(1);
			foreach (ShopRow row in rows)
			{
				w.UInt32(row.Index).UInt32(row.GoodsId).UInt16((ushort)row.Type).UInt16(ShopCurrency(row.Type))
					.UInt32(row.Original).UInt32(row.Price).UInt32(row.Total).UInt32(row.Daily).UInt32(row.Week)
					.UInt32(row.TimeLimit).UInt32(row.Start).UInt32(row.ConditionType).UInt32(row.ConditionValue)
					.UInt32(0).Fixed(string.Empty, 300);
			}
			conn.Send(MsgId.GC_SEND_SHOP_ITEM_P, w.ToArray());
		}

		/// <summary>Reply: uint64 team guid, char[256] each of today's, all and this week's buys
		/// ("index,count|index,count"). The shop currencies held go to the bag first, as the equipment
		/// city shows them.</summary>
		[Handles(MsgId.CG_GET_SHOP_DATA_P)]
		private void OnShopBought(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			foreach (uint currency in new uint[] { EquipSoul, BingoJewel })
			{
				if (Held(team, currency) > 0)
				{
					GiveGoods(conn, team, currency, 0);
				}
			}
			conn.Send(MsgId.GC_GET_SHOP_DATA_P, new BodyWriter().UInt64((ulong)team.Guid)
				.Fixed(Counts(team.ShopBoughtDaily), 256).Fixed(Counts(team.ShopBoughtTotal), 256).Fixed(Counts(team.ShopBoughtWeek), 256).ToArray());
		}

		private static string Counts(Dictionary<uint, uint> counts)
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<uint, uint> pair in counts)
			{
				text.Append(text.Length > 0 ? "|" : string.Empty).Append(pair.Key).Append(',').Append(pair.Value);
			}
			return text.ToString();
		}

		private static uint Count(Dictionary<uint, uint> counts, uint index)
		{
			uint count;
			return counts.TryGetValue(index, out count) ? count : 0;
		}

		/// <summary>Body: uint32 shop index, uint32 count. Reply: int32 error (0, 1 too little
		/// currency, 2 limit reached), then on success uint32 shop index; then the money push.</summary>
		[Handles(MsgId.CG_BUY_SHOP_ITEM_P)]
		private void OnShopBuy(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint index = reader.UInt32();
			uint count = reader.UInt32();
			ShopRow row = ShopRows().Find(r => r.Index == index);
			uint error = 0;
			ushort currency = row == null ? (ushort)0 : ShopCurrency(row.Type);
			if (row == null || count == 0
				|| (row.ConditionType == 1 && team.VipLevel < row.ConditionValue)
				|| (row.Total != 0 && Count(team.ShopBoughtTotal, index) + count > row.Total)
				|| (row.Total == 0 && row.Week != 0 && Count(team.ShopBoughtWeek, index) + count > row.Week)
				|| (row.Total == 0 && row.Week == 0 && row.Daily != 0 && Count(team.ShopBoughtDaily, index) + count > row.Daily))
			{
				error = ShopLimit;
			}
			else if (currency == 4 || Held(team, CurrencyGoods(currency)) < (ulong)row.Price * count)
			{
				error = ShopShort;
			}
			if (error != 0)
			{
				conn.Send(MsgId.GC_BUY_SHOP_ITEM_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			GiveGoods(conn, team, CurrencyGoods(currency), -(long)row.Price * count);
			team.ShopBoughtTotal[index] = Count(team.ShopBoughtTotal, index) + count;
			team.ShopBoughtDaily[index] = Count(team.ShopBoughtDaily, index) + count;
			team.ShopBoughtWeek[index] = Count(team.ShopBoughtWeek, index) + count;
			if (row.Type == 2)
			{
				GiveGoodsList(conn, team, GiftGoods(row.GoodsId), (int)count);
			}
			else
			{
				GiveGoods(conn, team, row.GoodsId, count);
			}
			conn.Send(MsgId.GC_BUY_SHOP_ITEM_P, new BodyWriter().UInt32(0).UInt32(index).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>Body: byte buy type (0 gold, 2 physical, 3 energy), int16 number of buys, 2 bytes.
		/// Each buy costs the diamonds of its place in today's buys (OverallTimeInfo.dat) within the
		/// buys of the VIP level (VipLvInfo.dat) and brings overallparameterinfo 2007 gold, 2005
		/// physical or 2003 energy. Reply: int32 error (0, 11 too few diamonds, 77 no buys left), uint32
		/// what the client shows: the buys made for gold, the physical or energy given; then the money
		/// push.</summary>
		[Handles(MsgId.CG_CONSUME_BUY_P)]
		private void OnConsumeBuy(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte type = reader.Byte();
			int times = reader.Int16();
			uint done, limit, goods, amount;
			int priceColumn, limitOffset;
			switch (type)
			{
				case 0: done = team.GoldBuys; goods = Gold; amount = Parameter(2007); priceColumn = 3; limitOffset = 32; break;
				case 2: done = team.PhyBuys; goods = Physical; amount = Parameter(2005); priceColumn = 1; limitOffset = 8; break;
				case 3: done = team.EnergyBuys; goods = Energy; amount = Parameter(2003); priceColumn = 2; limitOffset = 12; break;
				case CupTicketBuyType: CupTicketBuy(conn, team, times); return;
				default: conn.Send(MsgId.GC_CONSUME_BUY_P, new BodyWriter().Int32(BuyNoTimes).UInt32(0).ToArray()); return;
			}
			limit = VipValue(team.VipLevel, limitOffset, limitOffset == 32);
			long cost = 0;
			for (int i = 1; i <= times; i++)
			{
				cost += TimePrice(done + (uint)i, priceColumn);
			}
			int error = times <= 0 || done + times > limit ? BuyNoTimes : cost > team.Diamond ? BuyShort : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_CONSUME_BUY_P, new BodyWriter().Int32(error).UInt32(0).ToArray());
				return;
			}
			GiveGoods(conn, team, Diamond, -cost);
			GiveGoods(conn, team, goods, (long)amount * times);
			switch (type)
			{
				case 0: team.GoldBuys += (uint)times; LivenessTask(team, TaskBuyGold); break;
				case 2: team.PhyBuys += (uint)times; LivenessTask(team, TaskBuyPhysical); break;
				default: team.EnergyBuys += (uint)times; LivenessTask(team, TaskBuyEnergy); break;
			}
			conn.Send(MsgId.GC_CONSUME_BUY_P, new BodyWriter().Int32(0).UInt32(type == 0 ? (uint)times : amount * (uint)times).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>A column (uint32, from 0) of the OverallTimeInfo.dat row (48 bytes) for the n-th
		/// time: 1 physical, 2 energy, 3 gold, 5 shop refresh, 7 bingo reset, 8 bingo flash, 11 a club
		/// legend try.</summary>
		private uint TimePrice(uint times, int column)
		{
			foreach (BodyReader row in tables.Rows("OverallTimeInfo.dat", 48))
			{
				if (row.UInt32() == times)
				{
					row.Skip((column - 1) * 4);
					return row.UInt32();
				}
			}
			return 0;
		}

		/// <summary>A field of the VipLvInfo.dat row (372 bytes) of a VIP level, at a byte offset:
		/// uint32, or uint16 where asked.</summary>
		private uint VipValue(uint vipLevel, int offset, bool uint16)
		{
			foreach (BodyReader row in tables.Rows("VipLvInfo.dat", 372))
			{
				if (row.UInt32() == vipLevel)
				{
					row.Skip(offset - 4);
					return uint16 ? row.UInt16() : row.UInt32();
				}
			}
			return 0;
		}
	}
}
