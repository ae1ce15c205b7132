// Plain stand-in for the game server: the goods that the shop, activity and reward jobs hand out
// or take, by the client's goods ids (30001 diamonds, 40001 gold, 50001 physical, 60001 energy,
// any other id an item of ItemBaseInfo.dat kept in the bag's stacks, see EquipJobs.cs), and the
// pushes that show them: the money push (80) for the top bar and the item pushes for the bag.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Team
	{
		public uint Honor;
		/// <summary>Diamonds recharged in all (the billing stand-in pays nothing, so this stays 0).</summary>
		public uint TotalRecharge;
		/// <summary>Today's buys of physical, energy and gold (MainBuyManager).</summary>
		public uint PhyBuys, EnergyBuys, GoldBuys;
		/// <summary>Unix time of the last free snack (DailyActivity01).</summary>
		public uint SnackTime;
	}

	public partial class GameService
	{
		public const uint Diamond = 30001, Gold = 40001, Physical = 50001, Energy = 60001;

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
			uint count = 0;
			foreach (ItemStack stack in team.ItemStacks)
			{
				count += stack.Id == goodsId ? stack.Num : 0;
			}
			return count;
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
			if (count > 0)
			{
				AddGoods(team, GoodsItem, goodsId, (uint)count, conn);
				return;
			}
			for (long left = -count; left > 0; )
			{
				ItemStack stack = team.ItemStacks.Find(st => st.Id == goodsId);
				if (stack == null)
				{
					return;
				}
				uint taken = (uint)Math.Min(left, stack.Num);
				TakeGoods(conn, team, stack, taken);
				left -= taken;
			}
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
			conn.Send(MsgId.nGC_PLAYER_MONEYINFO_P, new BodyWriter().UInt32(team.Money).UInt32(team.Diamond).UInt32(team.Honor)
				.UInt32(team.Soul).UInt32(team.EvolveStones).UInt32(team.Phy).UInt32(team.Energy).UInt32(team.AccelerateCards).ToArray());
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
