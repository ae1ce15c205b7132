// Plain stand-in for the game server: the equipment and bag jobs (areas 33 and 34): dress, intensify,
// sell, resolve, chip and suit compound, use an item, open a choose-a-reward pack. A new team gets
// a few pieces, items and chips from the shipped tables; its equipment, bag and chips are pushed after
// each character login. The layouts are the ones EquipSystemMgr, ChipMgr, SuitCompoundUI and
// BagListUI read.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class MsgId
	{
		public const ushort CG_ITEM_EQUIP_P = 400;
		public const ushort GC_ITEM_EQUIP_P = 401;
		public const ushort CG_ITEM_EQUIP_STRENGTH_P = 404;
		public const ushort GC_ITEM_EQUIP_STRENGTH_P = 405;
		public const ushort CG_ITEM_EQUIP_SELL_P = 408;
		public const ushort GC_ITEM_EQUIP_SELL_P = 409;
		public const ushort GC_ITEM_ADD_P = 412;
		public const ushort CG_SYNTHESIS_EQUIP_P = 440;
		public const ushort GC_SYNTHESIS_EQUIP_P = 441;
		public const ushort GC_SCRAP_LIST_P = 510;
		public const ushort CG_COM_SCRAP_P = 512;
		public const ushort GC_COM_SCRAP_P = 513;
		public const ushort GC_SCRAP_ADD_P = 515;
		public const ushort GC_SCRAP_DEL_P = 517;
		public const ushort CG_DEC_SCRAP_P = 519;
		public const ushort GC_DEC_SCRAP_P = 520;
		public const ushort CG_USE_ITEM_P = 712;
		public const ushort GC_USE_ITEM_P = 713;
		public const ushort GC_SEND_ITEM_NUM_P = 716;
		public const ushort CG_USE_ITEM_SELECT_P = 740;
		public const ushort GC_USE_ITEM_SELECT_P = 741;
	}

	/// <summary>One stack of the team's goods: a piece of equipment (type 10, count 1) or a bag item.</summary>
	public class ItemStack
	{
		public ulong Guid;
		public uint Id;
		public byte Type;
		/// <summary>Position 1-5 of the player wearing it, 0 when nobody does.</summary>
		public byte Pos;
		public uint Num;
		public ushort Level;
		public uint SellPrice;
	}

	/// <summary>A stack of equipment chips (FragmentCompoundInfo.dat, fragment type 2).</summary>
	public class ChipStack
	{
		public long Guid;
		public int Id;
		public short Num;
	}

	public partial class Team
	{
		public List<ItemStack> ItemStacks = new List<ItemStack>();
		public List<ChipStack> EquipChips = new List<ChipStack>();
		public ulong NextItemGuid = 1;
	}

	public partial class GameService
	{
		public const byte GearType = 10;
		public const byte ChipTypeEquip = 2;
		/// <summary>Tip ids the screens show for a refusal: gold short (12), goods short (14012).</summary>
		public const int ErrGold = 12;
		public const int ErrGoods = 14012;
		public const int ErrFailed = 1;
		/// <summary>Goods types of the tables' "type,id,count" lists and of the reward prompts: 1 item,
		/// 3 diamonds (30001), 4 gold (40001), 5 stamina (50001), 6 energy (60001), 10 equipment,
		/// 11 equipment chips.</summary>
		public const uint GoodsItem = 1;
		public const uint GoodsEquipChip = 11;
		/// <summary>Item use types (use_result_type of ItemBaseInfo.dat) the stand-in carries out:
		/// 3 diamonds, 4 gold, 5 stamina, 6 energy; 8 is a choose-a-reward pack.</summary>
		public const ushort UseChoosePack = 8;

		/// <summary>Intensify cost by quality 1-6 (the client's EquipSystemMgr.CostScaleByQuality).</summary>
		private static readonly float[] CostScaleByQuality = { 0.5f, 0.5f, 0.8f, 1, 1.5f, 2 };

		// ---- tables (rows in StandardDataScript's layouts) ----

		private class ItemRow { public uint Id; public byte Type; public byte Quality; public uint Price; public byte IsUse; public ushort UseType; public int UseValue; }

		/// <summary>ItemBaseInfo.dat, 861 bytes a row.</summary>
		private ItemRow FindItem(uint id)
		{
			foreach (BodyReader r in tables.Rows("ItemBaseInfo.dat", 861))
			{
				ItemRow row = new ItemRow { Id = r.UInt32() };
				if (row.Id != id) continue;
				r.Skip(64);
				row.Type = r.Byte(); row.Quality = r.Byte(); r.Skip(4 + 2);
				row.Price = r.UInt32(); row.IsUse = r.Byte(); row.UseType = r.UInt16(); row.UseValue = r.Int32();
				return row;
			}
			return null;
		}

		/// <summary>EquipInfo.dat, 363 bytes a row: the "item,count" a resolved piece gives.</summary>
		private bool FindEquipExchange(uint id, out uint item, out uint count)
		{
			item = 0; count = 0;
			foreach (BodyReader r in tables.Rows("EquipInfo.dat", 363))
			{
				if (r.UInt32() != id) continue;
				r.Skip(50 + 1 + 2 + 40 + 2 + 4 + 4 + 128);
				string[] parts = r.Fixed(128).Split(',');
				return parts.Length == 2 && uint.TryParse(parts[0], out item) && uint.TryParse(parts[1], out count);
			}
			return false;
		}

		/// <summary>The equipment level cap of the team level (TeamLvUpInfo.dat, 482 bytes a row).</summary>
		private ushort EquipLevelCap(Team team)
		{
			foreach (BodyReader r in tables.Rows("TeamLvUpInfo.dat", 482))
			{
				if (r.UInt32() != team.Level) continue;
				r.Skip(4 * 4 + 2 + 2);
				return r.UInt16();
			}
			return 0;
		}

		/// <summary>EquipIntensifyInfo.dat, 10 bytes a row: the gold to reach a level.</summary>
		private uint IntensifyCost(ushort level)
		{
			foreach (BodyReader r in tables.Rows("EquipIntensifyInfo.dat", 10))
			{
				if (r.UInt16() == level) return r.UInt32();
			}
			return 0;
		}

		/// <summary>"type,id,count|..." goods lists of the tables.</summary>
		private static List<uint[]> ParseGoods(string text)
		{
			List<uint[]> goods = new List<uint[]>();
			foreach (string part in text.Split('|'))
			{
				string[] f = part.Split(',');
				uint type, id, num;
				if (f.Length == 3 && uint.TryParse(f[0], out type) && uint.TryParse(f[1], out id) && uint.TryParse(f[2], out num))
				{
					goods.Add(new uint[] { type, id, num });
				}
			}
			return goods;
		}

		// ---- the team's goods ----

		/// <summary>Called by OnCreate for a new team, and by OnCharacterLogin after the team's data.</summary>
		partial void OnTeamCreated(Team team);
		partial void OnTeamDataSent(Connection conn, Team team);

		/// <summary>A new team: the first six pieces of EquipInfo.dat, one of each item of
		/// ItemBaseInfo.dat whose use the stand-in carries out (currencies, choose-a-reward packs), five of
		/// each item the suit recipes consume, and the chips for one compound of the first equipment chip
		/// of FragmentCompoundInfo.dat.</summary>
		partial void OnTeamCreated(Team team)
		{
			StartGuide(team);
			int pieces = 0;
			foreach (BodyReader r in tables.Rows("EquipInfo.dat", 363))
			{
				if (pieces++ < 6) AddGoods(team, GearType, r.UInt32(), 1, null);
			}
			foreach (BodyReader r in tables.Rows("ItemBaseInfo.dat", 861))
			{
				uint id = r.UInt32();
				r.Skip(64);
				byte type = r.Byte();
				r.Skip(1 + 4 + 2 + 4);
				byte isUse = r.Byte();
				ushort use = r.UInt16();
				if (isUse == 1 && type != GearType && ((use >= 3 && use <= 6) || use == UseChoosePack)) AddGoods(team, GoodsItem, id, 1, null);
			}
			foreach (BodyReader r in tables.Rows("equipcompoundinfo.dat", 144))
			{
				r.Skip(16);
				foreach (uint[] g in ParseGoods(r.Fixed(128))) AddGoods(team, g[0], g[1], 5, null);
			}
			foreach (BodyReader r in tables.Rows("FragmentCompoundInfo.dat", 15))
			{
				int id = r.Int32();
				byte type = r.Byte();
				r.Skip(8);
				if (type == ChipTypeEquip && team.EquipChips.Count == 0) team.EquipChips.Add(new ChipStack { Guid = (long)NewItemGuid(team), Id = id, Num = r.Int16() });
			}
		}

		/// <summary>After the team's data: all its goods (412) and its equipment chips (510).</summary>
		partial void OnTeamDataSent(Connection conn, Team team)
		{
			lock (state.Lock)
			{
				BodyWriter w = new BodyWriter().Int32(team.ItemStacks.Count);
				foreach (ItemStack s in team.ItemStacks) WriteStack(w, s);
				conn.Send(MsgId.GC_ITEM_ADD_P, w.ToArray());
				BodyWriter chips = new BodyWriter().Int32(team.EquipChips.Count);
				foreach (ChipStack c in team.EquipChips) WriteChip(chips, c);
				conn.Send(MsgId.GC_SCRAP_LIST_P, chips.ToArray());
			}
		}

		private ulong NewItemGuid(Team team)
		{
			return (ulong)team.Guid * 100000 + team.NextItemGuid++;
		}

		/// <summary>24 bytes: guid, item id, type, position, count, level, sell price.</summary>
		private static void WriteStack(BodyWriter w, ItemStack s)
		{
			w.UInt64(s.Guid).UInt32(s.Id).Byte(s.Type).Byte(s.Pos).UInt32(s.Num).UInt16(s.Level).UInt32(s.SellPrice);
		}

		/// <summary>15 bytes: type, guid, chip id, count.</summary>
		private static void WriteChip(BodyWriter w, ChipStack c)
		{
			w.Byte(ChipTypeEquip).Int64(c.Guid).Int32(c.Id).Int16(c.Num);
		}

		/// <summary>Adds goods of a table's "type,id,count": a currency to the team, a piece of equipment
		/// (a stack of its own), equipment chips (pushed 515), an item onto its stack; a changed stack is
		/// pushed (412) when conn is given. Goods of other kinds (players) are not the stand-in's here.</summary>
		private void AddGoods(Team team, uint type, uint id, uint num, Connection conn)
		{
			switch (type)
			{
				case 3: team.Diamond += num; return;
				case 4: team.Money += num; return;
				case 5: team.Phy += num; return;
				case 6: team.Energy += num; return;
				case GoodsEquipChip:
					ChipStack chips = team.EquipChips.Find(c => c.Id == (int)id);
					if (chips == null)
					{
						chips = new ChipStack { Guid = (long)NewItemGuid(team), Id = (int)id };
						team.EquipChips.Add(chips);
					}
					chips.Num += (short)num;
					if (conn != null)
					{
						BodyWriter w = new BodyWriter();
						WriteChip(w, chips);
						conn.Send(MsgId.GC_SCRAP_ADD_P, w.ToArray());
					}
					return;
				case GoodsItem:
				case GearType:
					break;
				default:
					return;
			}
			ItemRow row = FindItem(id);
			if (row == null) return;
			if (row.Type == GearType)
			{
				for (uint i = 0; i < num; i++)
				{
					ItemStack piece = new ItemStack { Guid = NewItemGuid(team), Id = id, Type = GearType, Num = 1, SellPrice = row.Price };
					team.ItemStacks.Add(piece);
					Push(conn, piece);
				}
				return;
			}
			ItemStack stack = team.ItemStacks.Find(s => s.Id == id && s.Type != GearType);
			if (stack == null)
			{
				stack = new ItemStack { Guid = NewItemGuid(team), Id = id, Type = row.Type };
				team.ItemStacks.Add(stack);
			}
			stack.Num += num;
			Push(conn, stack);
		}

		private static void Push(Connection conn, ItemStack s)
		{
			if (conn == null) return;
			BodyWriter w = new BodyWriter().Int32(1);
			WriteStack(w, s);
			conn.Send(MsgId.GC_ITEM_ADD_P, w.ToArray());
		}

		/// <summary>Takes num off a stack (the whole piece for equipment) and pushes the count taken (716).</summary>
		private static void TakeGoods(Connection conn, Team team, ItemStack stack, uint num)
		{
			stack.Num -= num;
			if (stack.Num == 0) team.ItemStacks.Remove(stack);
			conn.Send(MsgId.GC_SEND_ITEM_NUM_P, new BodyWriter().UInt64(stack.Guid).UInt32(num).ToArray());
		}

		private ItemStack FindStack(Team team, ulong guid)
		{
			return team.ItemStacks.Find(s => s.Guid == guid);
		}

		// ---- area 33: equipment ----

		/// <summary>Body: uint64 worn piece (0 when the slot is empty), uint64 new piece, byte position.
		/// Reply: int32 0, int32 1 and (guid, position) of the piece put on; or int32 2 and the worn
		/// piece then the new one at the position (the worn one comes off).</summary>
		[Handles(MsgId.CG_ITEM_EQUIP_P)]
		private void OnDressEquip(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			ulong oldGuid = reader.UInt64();
			ulong newGuid = reader.UInt64();
			byte pos = reader.Byte();
			ItemStack piece = FindStack(team, newGuid);
			ItemStack worn = oldGuid == 0 ? null : FindStack(team, oldGuid);
			if (piece == null || piece.Type != GearType || pos < 1 || pos > 5 || (oldGuid != 0 && (worn == null || worn.Pos != pos)))
			{
				conn.Send(MsgId.GC_ITEM_EQUIP_P, new BodyWriter().Int32(ErrFailed).ToArray());
				return;
			}
			piece.Pos = pos;
			BodyWriter w = new BodyWriter().Int32(0);
			if (worn == null)
			{
				w.Int32(1).UInt64(piece.Guid).Byte(pos);
			}
			else
			{
				worn.Pos = 0;
				w.Int32(2).UInt64(worn.Guid).Byte(pos).UInt64(piece.Guid).Byte(pos);
			}
			conn.Send(MsgId.GC_ITEM_EQUIP_P, w.ToArray());
		}

		/// <summary>Body: uint64 piece, byte 1 (one level) or 2 (up to ten). Each level costs the gold of
		/// EquipIntensifyInfo.dat scaled by the quality, up to the team level's cap. Reply: int32 0,
		/// uint64 piece, uint32 n, n x (uint16 old level, uint16 new level, uint32 gold paid); or int32 12
		/// (gold short) / 46 (at the cap).</summary>
		[Handles(MsgId.CG_ITEM_EQUIP_STRENGTH_P)]
		private void OnIntensifyEquip(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			ItemStack piece = FindStack(team, reader.UInt64());
			int times = reader.Byte() == 2 ? 10 : 1;
			ItemRow row = piece == null || piece.Type != GearType ? null : FindItem(piece.Id);
			if (row == null)
			{
				conn.Send(MsgId.GC_ITEM_EQUIP_STRENGTH_P, new BodyWriter().Int32(ErrFailed).ToArray());
				return;
			}
			ushort cap = EquipLevelCap(team);
			BodyWriter steps = new BodyWriter();
			uint count = 0;
			int error = 0;
			while (count < times)
			{
				uint cost = (uint)(IntensifyCost((ushort)(piece.Level + 1)) * CostScaleByQuality[Math.Max(1, Math.Min(6, (int)row.Quality)) - 1]);
				if (piece.Level >= cap) { error = 46; break; }
				if (cost == 0 || team.Money < cost) { error = ErrGold; break; }
				team.Money -= cost;
				steps.UInt16(piece.Level).UInt16((ushort)(piece.Level + 1)).UInt32(cost);
				piece.Level++;
				piece.SellPrice += cost;
				count++;
			}
			if (count == 0)
			{
				conn.Send(MsgId.GC_ITEM_EQUIP_STRENGTH_P, new BodyWriter().Int32(error).ToArray());
				return;
			}
			conn.Send(MsgId.GC_ITEM_EQUIP_STRENGTH_P, new BodyWriter().Int32(0).UInt64(piece.Guid).UInt32(count).Raw(steps.ToArray()).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>Body: int32 n, n x uint64 piece. Each piece not worn is sold for its sell price.
		/// Reply: int32 0, int32 n, n x uint64 piece sold; then the money.</summary>
		[Handles(MsgId.CG_ITEM_EQUIP_SELL_P)]
		private void OnSellEquip(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			int n = reader.Int32();
			List<ulong> sold = new List<ulong>();
			for (int i = 0; i < n && reader.Remaining >= 8; i++)
			{
				ItemStack piece = FindStack(team, reader.UInt64());
				if (piece == null || piece.Type != GearType || piece.Pos != 0) continue;
				team.Money += piece.SellPrice;
				team.ItemStacks.Remove(piece);
				sold.Add(piece.Guid);
			}
			if (sold.Count == 0)
			{
				conn.Send(MsgId.GC_ITEM_EQUIP_SELL_P, new BodyWriter().Int32(ErrFailed).ToArray());
				return;
			}
			BodyWriter w = new BodyWriter().Int32(0).Int32(sold.Count);
			foreach (ulong guid in sold) w.UInt64(guid);
			conn.Send(MsgId.GC_ITEM_EQUIP_SELL_P, w.ToArray());
			SendMoney(conn, team);
		}

		/// <summary>Body: byte 10 (equipment), int32 n, n x uint64 piece. Each piece not worn goes (716)
		/// and gives the "item,count" of its EquipInfo.dat row (412). Reply: uint32 0, byte 1, int64 gold
		/// (none), uint32 m, m x (uint32 item, int32 count).</summary>
		[Handles(MsgId.CG_DEC_SCRAP_P)]
		private void OnResolveEquip(Connection conn, BodyReader reader)
		{
			if (reader.Copy().Byte() == 1)
			{
				OnResolve(conn, reader);
				return;
			}
			Team team = conn.Account.Team;
			byte type = reader.Byte();
			int n = reader.Int32();
			Dictionary<uint, uint> gained = new Dictionary<uint, uint>();
			for (int i = 0; i < n && reader.Remaining >= 8 && type == GearType; i++)
			{
				ItemStack piece = FindStack(team, reader.UInt64());
				if (piece == null || piece.Type != GearType || piece.Pos != 0) continue;
				uint item, count;
				bool gives = FindEquipExchange(piece.Id, out item, out count);
				TakeGoods(conn, team, piece, 1);
				if (!gives) continue;
				AddGoods(team, GoodsItem, item, count, conn);
				uint sum;
				gained.TryGetValue(item, out sum);
				gained[item] = sum + count;
			}
			if (gained.Count == 0)
			{
				conn.Send(MsgId.GC_DEC_SCRAP_P, new BodyWriter().UInt32(ErrFailed).ToArray());
				return;
			}
			BodyWriter w = new BodyWriter().UInt32(0).Byte(1).Int64(0).UInt32((uint)gained.Count);
			foreach (KeyValuePair<uint, uint> g in gained) w.UInt32(g.Key).Int32((int)g.Value);
			conn.Send(MsgId.GC_DEC_SCRAP_P, w.ToArray());
		}

		/// <summary>Body: byte 2 (equipment chips; 1, player chips, goes to PlayerJobs.OnComposeChips), int64 chip stack. FragmentCompoundInfo.dat names the
		/// piece, the chips and the gold. The chips go (517), the piece comes (412), then the money.
		/// Reply: int32 0, byte 2, int64 new piece, int32 its id; or int32 14012 (chips short) / 12.</summary>
		[Handles(MsgId.CG_COM_SCRAP_P)]
		private void OnCompoundChips(Connection conn, BodyReader reader)
		{
			if (reader.Copy().Byte() == 1)
			{
				OnComposeChips(conn, reader);
				return;
			}
			Team team = conn.Account.Team;
			byte type = reader.Byte();
			long guid = reader.Int64();
			ChipStack chips = team.EquipChips.Find(c => c.Guid == guid);
			uint target = 0, gold = 0;
			short need = 0;
			foreach (BodyReader r in tables.Rows("FragmentCompoundInfo.dat", 15))
			{
				if (chips == null || r.Int32() != chips.Id) continue;
				r.Skip(1);
				target = r.UInt32(); gold = r.UInt32(); need = r.Int16();
			}
			int error = chips == null || type != ChipTypeEquip || target == 0 ? ErrFailed
				: chips.Num < need ? ErrGoods : team.Money < gold ? ErrGold : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_COM_SCRAP_P, new BodyWriter().Int32(error).Byte(type).Int64(0).Int32(0).ToArray());
				return;
			}
			team.Money -= gold;
			chips.Num -= need;
			if (chips.Num <= 0) team.EquipChips.Remove(chips);
			BodyWriter del = new BodyWriter();
			WriteChip(del, chips);
			conn.Send(MsgId.GC_SCRAP_DEL_P, del.ToArray());
			AddGoods(team, GearType, target, 1, conn);
			ItemStack piece = team.ItemStacks[team.ItemStacks.Count - 1];
			conn.Send(MsgId.GC_COM_SCRAP_P, new BodyWriter().Int32(0).Byte(type).Int64((long)piece.Guid).Int32((int)target).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>Body: uint32 recipe (equipcompoundinfo.dat index), uint64 base piece (not worn). The
		/// recipe's gold and items and the base piece go (716), the new piece comes (412), then the
		/// money. Reply: uint32 0; or 12 (gold short), 14012 (items short), 1.</summary>
		[Handles(MsgId.CG_SYNTHESIS_EQUIP_P)]
		private void OnCompoundSuit(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint index = reader.UInt32();
			ItemStack piece = FindStack(team, reader.UInt64());
			uint need = 0, target = 0, gold = 0;
			List<uint[]> consume = null;
			foreach (BodyReader r in tables.Rows("equipcompoundinfo.dat", 144))
			{
				if (r.UInt32() != index) continue;
				need = r.UInt32(); target = r.UInt32(); gold = r.UInt32();
				consume = ParseGoods(r.Fixed(128));
			}
			uint error = consume == null || piece == null || piece.Id != need || piece.Pos != 0 ? (uint)ErrFailed
				: team.Money < gold ? (uint)ErrGold : 0;
			if (error == 0)
			{
				foreach (uint[] g in consume)
				{
					ItemStack stack = team.ItemStacks.Find(s => s.Id == g[1] && s.Type != GearType);
					if (stack == null || stack.Num < g[2]) error = ErrGoods;
				}
			}
			if (error != 0)
			{
				conn.Send(MsgId.GC_SYNTHESIS_EQUIP_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			team.Money -= gold;
			foreach (uint[] g in consume)
			{
				TakeGoods(conn, team, team.ItemStacks.Find(s => s.Id == g[1] && s.Type != GearType), g[2]);
			}
			TakeGoods(conn, team, piece, 1);
			AddGoods(team, GearType, target, 1, conn);
			conn.Send(MsgId.GC_SYNTHESIS_EQUIP_P, new BodyWriter().UInt32(0).ToArray());
			SendMoney(conn, team);
		}

		// ---- area 34: bag ----

		/// <summary>Body: uint64 stack, uint32 count. A usable item (is_use 1 in ItemBaseInfo.dat) of use
		/// type 3-6 gives use_result_value diamonds, gold, stamina or energy each (a choose-a-reward pack
		/// goes through 740). The count goes (716). Reply: uint32 0, uint64 stack, uint32 count, int32 m,
		/// m x (uint32 goods type, uint32 id, uint32 count); or 14012 (not that many), 1 (not usable
		/// here).</summary>
		[Handles(MsgId.CG_USE_ITEM_P)]
		private void OnUseItem(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			ItemStack stack = FindStack(team, reader.UInt64());
			uint num = reader.UInt32();
			ItemRow row = stack == null ? null : FindItem(stack.Id);
			uint error = row == null || row.IsUse != 1 || row.UseType < 3 || row.UseType > 6 || stack.Type == GearType || row.UseValue <= 0 ? (uint)ErrFailed
				: num == 0 || stack.Num < num ? (uint)ErrGoods : 0;
			if (error != 0)
			{
				conn.Send(MsgId.GC_USE_ITEM_P, new BodyWriter().UInt32(error).ToArray());
				return;
			}
			uint gained = (uint)row.UseValue * num;
			AddGoods(team, row.UseType, row.UseType * 10000u + 1, gained, conn);
			TakeGoods(conn, team, stack, num);
			conn.Send(MsgId.GC_USE_ITEM_P, new BodyWriter().UInt32(0).UInt64(stack.Guid).UInt32(num)
				.Int32(1).UInt32(row.UseType).UInt32(row.UseType * 10000u + 1).UInt32(gained).ToArray());
			SendMoney(conn, team);
		}

		/// <summary>Body: uint64 pack stack, uint16 n, n x uint32 item picked. The pack's
		/// itemchooseinfo.dat row (its use_result_value) says how many to pick and from which goods;
		/// one pack goes (716), the picks come (412, or the money). Reply: uint32 0, uint64 stack, int32
		/// m, m x (uint32 goods type, uint32 id, uint32 count); or 1.</summary>
		[Handles(MsgId.CG_USE_ITEM_SELECT_P)]
		private void OnUseItemSelect(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			ItemStack stack = FindStack(team, reader.UInt64());
			int n = reader.UInt16();
			List<uint> picks = new List<uint>();
			for (int i = 0; i < n && reader.Remaining >= 4; i++) picks.Add(reader.UInt32());
			ItemRow row = stack == null ? null : FindItem(stack.Id);
			List<uint[]> chosen = new List<uint[]>();
			int pickCount = -1;
			foreach (BodyReader r in tables.Rows("itemchooseinfo.dat", 326))
			{
				if (row == null || r.UInt32() != (uint)row.UseValue) continue;
				pickCount = r.UInt16();
				List<uint[]> goods = ParseGoods(r.Fixed(256));
				foreach (uint pick in picks)
				{
					uint[] g = goods.Find(x => x[1] == pick);
					if (g != null && !chosen.Contains(g)) chosen.Add(g);
				}
			}
			if (row == null || row.UseType != UseChoosePack || pickCount != picks.Count || chosen.Count != picks.Count)
			{
				conn.Send(MsgId.GC_USE_ITEM_SELECT_P, new BodyWriter().UInt32(ErrFailed).ToArray());
				return;
			}
			TakeGoods(conn, team, stack, 1);
			BodyWriter w = new BodyWriter().UInt32(0).UInt64(stack.Guid).Int32(chosen.Count);
			foreach (uint[] g in chosen)
			{
				AddGoods(team, g[0], g[1], g[2], conn);
				w.UInt32(g[0]).UInt32(g[1]).UInt32(g[2]);
			}
			conn.Send(MsgId.GC_USE_ITEM_SELECT_P, w.ToArray());
			SendMoney(conn, team);
		}
	}
}
