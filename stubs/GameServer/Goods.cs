// Plain stand-in for the game server: the goods that the shop, activity and reward jobs hand out
// or take, by the client's goods ids (30001 diamonds, 40001 gold, 50001 physical, 60001 energy,
// any other id an item of ItemBaseInfo.dat kept in the bag), and the pushes that show them: the
// money push (80) for the top bar and the item push (412) for the bag.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Team
	{
		/// <summary>Items in the bag: item id, count.</summary>
		public Dictionary<uint, uint> Goods = new Dictionary<uint, uint>();
		public uint Honor;
		/// <summary>Diamonds recharged in all (the billing stand-in pays nothing, so this stays 0).</summary>
		public uint TotalRecharge;
		/// <summary>Today's buys of physical, energy and gold (MainBuyManager).</summary>
		public uint PhyBuys, EnergyBuys, GoldBuys;
		/// <summary>Unix time of the last free snack (DailyActivity01).</summary>
		public uint SnackTime;
		/// <summary>Equipment bought, one guid each.</summary>
		public ulong NextEquipGuid;
	}

	public static partial class MsgId
	{
		public const ushort GC_ITEM_ADD_P = 412;
	}

	public partial class GameService
	{
		public const uint Diamond = 30001, Gold = 40001, Physical = 50001, Energy = 60001;
		/// <summary>ItemBaseInfo.dat: 861 bytes a row, item id first, item type at byte 68.</summary>
		private const int ItemRow = 861;

		/// <summary>The type of an item of ItemBaseInfo.dat (10 equipment, 2 gift pack...), 1 when the
		/// table lacks it.</summary>
		private byte ItemType(uint itemId)
		{
			foreach (BodyReader row in tables.Rows("ItemBaseInfo.dat", ItemRow))
			{
				if (row.UInt32() == itemId)
				{
					row.Skip(64);
					return row.Byte();
				}
			}
			return 1;
		}

		/// <summary>How many of the goods the team holds.</summary>
		private static uint Held(Team team, uint goodsId)
		{
			switch (goodsId)
			{
				case Diamond: return team.Diamond;
				case Gold: return team.Money;
				case Physical: return team.Phy;
				case Energy: return team.Energy;
			}
			uint count;
			return team.Goods.TryGetValue(goodsId, out count) ? count : 0;
		}

		/// <summary>Adds (or, with a negative count, takes) goods; items go to the bag and are pushed.
		/// The caller sends the money push after it.</summary>
		private void GiveGoods(Connection conn, Team team, uint goodsId, long count)
		{
			switch (goodsId)
			{
				case Diamond: team.Diamond = (uint)(team.Diamond + count); team.DiamondsSpent += count < 0 ? (uint)-count : 0; return;
				case Gold: team.Money = (uint)(team.Money + count); return;
				case Physical: team.Phy = (uint)(team.Phy + count); return;
				case Energy: team.Energy = (uint)(team.Energy + count); return;
			}
			byte type = ItemType(goodsId);
			if (type == 10 && count > 0)
			{
				// equipment: each piece its own guid
				BodyWriter equip = new BodyWriter().Int32((int)count);
				for (long i = 0; i < count; i++)
				{
					ulong guid = 0x4000000000000000UL + (ulong)team.Guid * 1000000UL + 500000UL + team.NextEquipGuid++;
					equip.UInt64(guid).UInt32(goodsId).Byte(type).Byte(0).UInt32(1).UInt16(1).UInt32(0);
				}
				conn.Send(MsgId.GC_ITEM_ADD_P, equip.ToArray());
				return;
			}
			uint total = (uint)(Held(team, goodsId) + count);
			team.Goods[goodsId] = total;
			// the bag takes the total of an item under one guid
			ulong itemGuid = 0x4000000000000000UL + (ulong)team.Guid * 1000000UL + goodsId;
			conn.Send(MsgId.GC_ITEM_ADD_P, new BodyWriter().Int32(1)
				.UInt64(itemGuid).UInt32(goodsId).Byte(type).Byte(0).UInt32(total).UInt16(1).UInt32(0).ToArray());
		}

		/// <summary>Goods written "type,id,count|type,id,count" (UnityHelp.GetGoodsListFromString).</summary>
		private void GiveGoodsList(Connection conn, Team team, string goods, int times = 1)
		{
			foreach (string entry in (goods ?? string.Empty).Split('|'))
			{
				string[] parts = entry.Split(',');
				uint id, count;
				if (parts.Length < 3 || !uint.TryParse(parts[1], out id) || !uint.TryParse(parts[2], out count) || id == 0)
				{
					continue;
				}
				if (parts[0] == "2")
				{
					// a gift pack: its goods
					GiveGoodsList(conn, team, GiftGoods(id), (int)count * times);
				}
				else
				{
					GiveGoods(conn, team, id, (long)count * times);
				}
			}
		}

		/// <summary>The money push (80) the top bar reads: money, diamonds, honor, soul, evolve, phy,
		/// energy, speed-up cards.</summary>
		private static void SendMoney(Connection conn, Team team)
		{
			conn.Send(MsgId.nGC_PLAYER_MONEYINFO_P, new BodyWriter().UInt32(team.Money).UInt32(team.Diamond)
				.UInt32(team.Honor).UInt32(0).UInt32(0).UInt32(team.Phy).UInt32(team.Energy).UInt32(0).ToArray());
		}

		/// <summary>The goods of a gift of GiftRewardInfo.dat (123 bytes a row: uint32 id, char[64]
		/// name, byte type, six times byte type, uint32 id, uint32 count), as "type,id,count|...".</summary>
		private string GiftGoods(uint giftId)
		{
			foreach (BodyReader row in tables.Rows("GiftRewardInfo.dat", 123))
			{
				if (row.UInt32() != giftId)
				{
					continue;
				}
				row.Skip(65);
				List<string> goods = new List<string>();
				for (int i = 0; i < 6; i++)
				{
					byte type = row.Byte();
					uint id = row.UInt32();
					uint count = row.UInt32();
					if (type != 0)
					{
						goods.Add(type + "," + id + "," + count);
					}
				}
				return string.Join("|", goods);
			}
			return string.Empty;
		}

		/// <summary>A row of overallparameterinfo.dat (uint32 id, uint16 type, uint32 value).</summary>
		private uint Parameter(uint id)
		{
			foreach (BodyReader row in tables.Rows("overallparameterinfo.dat", 10))
			{
				if (row.UInt32() == id)
				{
					row.Skip(2);
					return row.UInt32();
				}
			}
			return 0;
		}
	}
}
