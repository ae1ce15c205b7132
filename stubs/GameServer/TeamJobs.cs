// Plain stand-in for the game server: the team jobs (jobs.md areas 7 and 8): renaming the team with a
// rename card, gift codes, the starting five and the bench; and what the team and player jobs keep
// of a team (items, chips, soul and evolve stones, accelerate cards, bench, training slots, star
// intimacy), pushed after each character login in the layouts RoleManager, EquipSystemMgr and
// ChipMgr read. A new team gets a few goods from the shipped tables to try these jobs with.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Team
	{
		/// <summary>Player chips held: chip item id (FragmentCompoundInfo), count.</summary>
		public Dictionary<uint, uint> Chips = new Dictionary<uint, uint>();
		public uint Soul;
		/// <summary>Evolve stones (item 10002), what evolving a player costs.</summary>
		public uint EvolveStones;
		public uint AccelerateCards;
		/// <summary>Bench place (1-5), player guid.</summary>
		public Dictionary<short, ulong> Bench = new Dictionary<short, ulong>();
		/// <summary>The gift codes this team has redeemed.</summary>
		public HashSet<string> RedeemedCodes = new HashSet<string>();
		/// <summary>Training slots 1-5: the player in it (0 none) and the Unix time its training
		/// started (0: not training).</summary>
		public ulong[] SlotPlayer = new ulong[5];
		public uint[] SlotStart = new uint[5];
		/// <summary>Star player unique id, intimacy level and exp.</summary>
		public Dictionary<uint, uint[]> Intimacy = new Dictionary<uint, uint[]>();
		public ulong NextPlayerNo;
	}

	public static partial class MsgId
	{
		public const ushort CG_CHANGE_NAME_P = 120;
		public const ushort GC_CHANGE_NAME_P = 121;
		public const ushort CG_PLAYER_CHANGE_P = 134;
		public const ushort GC_PLAYER_CHANGE_P = 136;
		public const ushort GC_BENCH_PLAYERINFO_P = 138;
		public const ushort CG_PLAYER_BENCH_CHANGE_P = 140;
		public const ushort GC_PLAYER_BENCH_CHANGE_P = 141;
		public const ushort GC_GET_STAR_PLAYER_DATA_P = 240;
		public const ushort nGC_PLAYER_DEL = 421;
		public const ushort nGC_ADD_EQUIPLIST_P = 412;
		public const ushort nGC_PLAYER_ADD_P = 497;
		public const ushort nGC_ADD_SCRAP = 515;
		public const ushort nGC_DEL_SCRAP = 517;
		public const ushort CG_EXCHANGE_CODE_P = 906;
		public const ushort GC_EXCHANGE_CODE_P = 907;
	}

	public partial class GameService
	{
		/// <summary>Tip ids the screens show for a refusal: gold 12, diamonds 11 (ERROR_ID), a name
		/// taken 2046, too short 2043, no rename card 2062 (TeamRenameUI), and 2402 ("not open") for a
		/// player that cannot take part (ERROR_ID.ERROR_UNOPEN).</summary>
		public const uint TipNoDiamond = 11, TipNoGold = 12, TipNameShort = 2043, TipNameTaken = 2046, TipNoRenameCard = 2062,
			TipRefused = 2402;
		public const uint RenameCard = 10104;
		private const int PlayerRow = 337, ItemBaseRow = 861, TeamLevelRow = 482;

		/// <summary>What a new team gets to try the team and player jobs with (README): besides the
		/// starting five, players 1006 (PG), 1007 (SG), 1008 (SF), 1010 and 1011 (white, blue), 1016
		/// (purple, it can be broken down), 1009 at level 20 (it can evolve), 1012 and 1013 (blue) at level
		/// 5 (they can return: the client offers green or better players above level 1) and the star player
		/// 1021; one rename card, five of each intimacy gift (10101-10103), the chips that compose 1006,
		/// 30 evolve stones.</summary>
		private void GiveNewTeamGoods(Team team)
		{
			foreach (uint model in new uint[] { 1006, 1007, 1008, 1010, 1011, 1016, 1021 })
			{
				NewPlayer(team, model, 1);
			}
			NewPlayer(team, 1009, 20);
			NewPlayer(team, 1012, 5);
			NewPlayer(team, 1013, 5);
			AddGoods(team, GoodsItem, RenameCard, 1, null);
			for (uint gift = 10101; gift <= 10103; gift++)
			{
				AddGoods(team, GoodsItem, gift, 5, null);
			}
			uint[] compound = Compound(11006);
			if (compound != null)
			{
				team.Chips[11006] = compound[2];
			}
			team.EvolveStones = 30;
			AddGoods(team, GoodsItem, EquipSoul, NewTeamEquipSoul, null);
		}

		/// <summary>A player of the model (playerinfo.dat), with the table's attributes, added to the
		/// team (not in the lineup).</summary>
		private Player NewPlayer(Team team, uint model, byte level)
		{
			Player player = new Player { Guid = (ulong)team.Guid * 100000UL + 1000UL + team.NextPlayerNo++, ModelId = model, Level = level };
			BodyReader row = PlayerInfo(model);
			if (row != null)
			{
				row.Skip(241);
				for (int i = 0; i < 9; i++)
				{
					player.Attributes[i] = row.Single();
				}
			}
			team.Players.Add(player);
			return player;
		}

		/// <summary>The player's row of playerinfo.dat (337 bytes: int32 id, name, team, int16
		/// position at 68, quality at 72, byte evolve limit at 76, uint32 sale price at 81, chip id,
		/// chip count, soul item, int32 soul count at 97, ..., uint32 unique id at 329, is-star at 333).</summary>
		private BodyReader PlayerInfo(uint model)
		{
			foreach (BodyReader row in tables.Rows("playerinfo.dat", PlayerRow))
			{
				if (row.UInt32() == model)
				{
					return row.Copy();
				}
			}
			return null;
		}

		private int PlayerField(uint model, int offset, int size)
		{
			BodyReader row = PlayerInfo(model);
			if (row == null)
			{
				return 0;
			}
			row.Skip(offset);
			return size == 1 ? row.Byte() : size == 2 ? row.Int16() : row.Int32();
		}

		private int Quality(Player player) { return Math.Max(1, PlayerField(player.ModelId, 72, 2)); }

		private static Player FindPlayer(Team team, ulong guid)
		{
			return team.Players.Find(p => p.Guid == guid);
		}

		/// <summary>Neither starting, on the bench nor in a training slot.</summary>
		private static bool IsFree(Team team, Player player)
		{
			return player.Position == 0 && !team.Bench.ContainsValue(player.Guid) && Array.IndexOf(team.SlotPlayer, player.Guid) < 0;
		}

		/// <summary>A row of TeamLvUpInfo.dat for the team's level; the training slots (uint16 at 22)
		/// and bench places (uint16 at 480) it opens.</summary>
		private int TeamLevelField(Team team, int offset)
		{
			foreach (BodyReader row in tables.Rows("TeamLvUpInfo.dat", TeamLevelRow))
			{
				if (row.UInt32() == team.Level)
				{
					row.Skip(offset - 4);
					return row.UInt16();
				}
			}
			return 0;
		}

		/// <summary>FragmentCompoundInfo.dat (15 bytes: uint32 chip id, byte type, uint32 target id,
		/// uint32 gold, uint16 chips needed): target, gold, chips needed.</summary>
		private uint[] Compound(uint chipId)
		{
			foreach (BodyReader row in tables.Rows("FragmentCompoundInfo.dat", 15))
			{
				if (row.UInt32() == chipId)
				{
					row.Byte();
					return new uint[] { row.UInt32(), row.UInt32(), row.UInt16() };
				}
			}
			return null;
		}

		private static long ChipGuid(Team team, uint chipId) { return 0x2000000000000000L + team.Guid * 1000000L + chipId; }

		/// <summary>ItemBaseInfo.dat (861 bytes): byte type at 68, int32 use result value at 83.</summary>
		private int ItemField(uint itemId, int offset, int size)
		{
			foreach (BodyReader row in tables.Rows("ItemBaseInfo.dat", ItemBaseRow))
			{
				if (row.UInt32() == itemId)
				{
					row.Skip(offset - 4);
					return size == 1 ? row.Byte() : row.Int32();
				}
			}
			return 0;
		}

		/// <summary>The money push (80) the top bar reads (Goods.cs).</summary>
		private static void PushTeamMoney(Connection conn, Team team)
		{
			SendMoney(conn, team);
		}

		/// <summary>53 bytes, as RoleManager.ReadPlayer takes them.</summary>
		private static BodyWriter WritePlayerRecord(BodyWriter w, Player player)
		{
			w.UInt64(player.Guid).UInt32(player.ModelId).Byte(player.Level);
			foreach (float attribute in player.Attributes)
			{
				w.Single(attribute);
			}
			return w.UInt16(player.Value).Byte(player.Star).Byte(player.LockState);
		}

		/// <summary>Player add push (497): int32 count, count x player.</summary>
		private static void PushAddPlayer(Connection conn, Player player)
		{
			conn.Send(MsgId.nGC_PLAYER_ADD_P, WritePlayerRecord(new BodyWriter().Int32(1), player).ToArray());
		}

		/// <summary>Player delete push (421): int32 count, count x uint64 guid.</summary>
		private static void PushDeletePlayers(Connection conn, List<ulong> guids)
		{
			BodyWriter w = new BodyWriter().Int32(guids.Count);
			foreach (ulong guid in guids)
			{
				w.UInt64(guid);
			}
			conn.Send(MsgId.nGC_PLAYER_DEL, w.ToArray());
		}

		/// <summary>Bench push (138): int32 count, count x (uint32 place, uint64 guid, float share of
		/// the bonus), float total bonus (0.15 is 15%). No table names the bonus; the stand-in's own
		/// rule: a benched player's share is his grade (playerinfo.dat, shown beside it) / 2000, so
		/// grade 60 gives 0.03 (3%), and the total is the sum of the shares.</summary>
		private void PushBench(Connection conn, Team team)
		{
			BodyWriter w = new BodyWriter().Int32(team.Bench.Count);
			double total = 0;
			foreach (KeyValuePair<short, ulong> place in team.Bench)
			{
				Player player = team.Players.Find(p => p.Guid == place.Value);
				BodyReader row = player == null ? null : MatchPlayerRow((int)player.ModelId);
				double share = 0;
				if (row != null)
				{
					row.Skip(74);
					share = row.Int16() / 2000.0;
				}
				total += share;
				w.UInt32((uint)place.Key).UInt64(place.Value).Single((float)share);
			}
			conn.Send(MsgId.GC_BENCH_PLAYERINFO_P, w.Single((float)total).ToArray());
		}

		/// <summary>Star player push (240): int32 count, count x (uint32 unique id, uint16 intimacy
		/// level, uint32 exp): the star players the team holds (playerinfo is-star), from level 1.</summary>
		private void PushStarPlayers(Connection conn, Team team)
		{
			foreach (Player player in team.Players)
			{
				if (PlayerField(player.ModelId, 333, 4) == 1)
				{
					uint unique = (uint)PlayerField(player.ModelId, 329, 4);
					if (!team.Intimacy.ContainsKey(unique))
					{
						team.Intimacy[unique] = new uint[] { 1, 0 };
					}
				}
			}
			BodyWriter w = new BodyWriter().Int32(team.Intimacy.Count);
			foreach (KeyValuePair<uint, uint[]> star in team.Intimacy)
			{
				w.UInt32(star.Key).UInt16((ushort)star.Value[0]).UInt32(star.Value[1]);
			}
			conn.Send(MsgId.GC_GET_STAR_PLAYER_DATA_P, w.ToArray());
		}

		/// <summary>A chip group as ChipMgr reads it (15 bytes): byte type (1 player), int64 guid,
		/// int32 chip id, int16 count.</summary>
		private static BodyWriter WriteChip(BodyWriter w, Team team, uint chipId, uint count)
		{
			return w.Byte(1).Int64(ChipGuid(team, chipId)).Int32((int)chipId).Int16((short)count);
		}

		/// <summary>After the team's data of a character login: the money with soul, stones and
		/// cards, the bag's items, the chips, the bench and the star players.</summary>
		private void SendTeamJobsState(Connection conn, Team team)
		{
			lock (state.Lock)
			{
				PushTeamMoney(conn, team);
				// one add push a chip group: the list push (510) would drop the equipment chips
				foreach (KeyValuePair<uint, uint> chip in team.Chips)
				{
					conn.Send(MsgId.nGC_ADD_SCRAP, WriteChip(new BodyWriter(), team, chip.Key, chip.Value).ToArray());
				}
				PushBench(conn, team);
				PushStarPlayers(conn, team);
			}
		}

		/// <summary>Rename (120): char[20] name. Spends a rename card. Reply (121): uint32 result
		/// (0 or a tip id), char[20] name.</summary>
		[Handles(MsgId.CG_CHANGE_NAME_P)]
		private void OnChangeName(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			string name = reader.Fixed(20).Trim();
			uint cards = Held(team, RenameCard);
			uint result = cards == 0 ? TipNoRenameCard : name.Length < 2 ? TipNameShort
				: name != team.Name && state.IsTeamNameTaken(name) ? TipNameTaken : 0;
			if (result == 0)
			{
				team.Name = name;
				GiveGoods(conn, team, RenameCard, -1);
			}
			conn.Send(MsgId.GC_CHANGE_NAME_P, new BodyWriter().UInt32(result).Fixed(name, 20).ToArray());
		}

		/// <summary>Gift code (906), as the SDK channel writes it: uint16-counted channel, code and
		/// key (the "nosdk" channel: char[33] code). A code of the settings' list, once a team, gives
		/// its gift of GiftRewardInfo.dat. Reply (907): uint32 result (0, or 1 for a code unknown or
		/// used), then int32 count and count x (byte type, uint32 id, int32 count) (nosdk: uint32 gift id).</summary>
		[Handles(MsgId.CG_EXCHANGE_CODE_P)]
		private void OnExchangeCode(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			bool sdk = reader.Remaining != 33;
			string code;
			if (sdk)
			{
				reader.Counted();
				code = reader.Counted();
			}
			else
			{
				code = reader.Fixed(33);
			}
			code = code.Trim().ToUpperInvariant();
			uint giftId;
			List<uint[]> goods = null;
			if (settings.GiftCodes.TryGetValue(code, out giftId) && !team.RedeemedCodes.Contains(code))
			{
				goods = GiftRewards(giftId);
			}
			if (goods == null)
			{
				conn.Send(MsgId.GC_EXCHANGE_CODE_P, new BodyWriter().UInt32(1).ToArray());
				return;
			}
			team.RedeemedCodes.Add(code);
			BodyWriter reply = new BodyWriter().UInt32(0).Int32(goods.Count);
			foreach (uint[] g in goods)
			{
				reply.Byte((byte)g[0]).UInt32(g[1]).Int32((int)g[2]);
				switch (g[0])
				{
					case 3: team.Diamond += g[2]; break;
					case 4: team.Money += g[2]; break;
					case 5: team.Phy += g[2]; break;
					case 6: team.Energy += g[2]; break;
					case 12: team.Soul += g[2]; break;
					case 8:
						for (uint i = 0; i < g[2]; i++)
						{
							PushAddPlayer(conn, NewPlayer(team, g[1], 1));
						}
						break;
					case 9:
						uint chips;
						team.Chips.TryGetValue(g[1], out chips);
						team.Chips[g[1]] = chips + g[2];
						conn.Send(MsgId.nGC_ADD_SCRAP, WriteChip(new BodyWriter(), team, g[1], chips + g[2]).ToArray());
						break;
					default:
						GiveGoods(conn, team, g[1], g[2]);
						break;
				}
			}
			PushTeamMoney(conn, team);
			conn.Send(MsgId.GC_EXCHANGE_CODE_P, sdk ? reply.ToArray() : new BodyWriter().UInt32(0).UInt32(giftId).ToArray());
		}

		/// <summary>The goods of a gift of GiftRewardInfo.dat (Goods.cs GiftGoods) as (type, id, count);
		/// null if the gift has none.</summary>
		private List<uint[]> GiftRewards(uint giftId)
		{
			List<uint[]> goods = new List<uint[]>();
			foreach (string entry in GiftGoods(giftId).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = entry.Split(',');
				uint[] g = { uint.Parse(parts[0]), uint.Parse(parts[1]), uint.Parse(parts[2]) };
				if (g[1] != 0 && g[2] != 0)
				{
					goods.Add(g);
				}
			}
			return goods.Count > 0 ? goods : null;
		}

		/// <summary>Starter change (134): uint64 player guid, int16 position 1-5. A player who does not
		/// start and is not training takes the place (off the bench if on it). Reply (136): int32
		/// result, int16 position, uint64 guid.</summary>
		[Handles(MsgId.CG_PLAYER_CHANGE_P)]
		private void OnPlayerChange(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			ulong guid = reader.UInt64();
			short pos = reader.Int16();
			Player player = FindPlayer(team, guid);
			int slot = Array.IndexOf(team.SlotPlayer, guid);
			if (player == null || player.Position != 0 || pos < 1 || pos > 5 || slot >= 0 && team.SlotStart[slot] != 0)
			{
				conn.Send(MsgId.GC_PLAYER_CHANGE_P, new BodyWriter().Int32((int)TipRefused).ToArray());
				return;
			}
			foreach (Player old in team.Players)
			{
				if (old.Position == pos)
				{
					old.Position = 0;
				}
			}
			player.Position = pos;
			bool wasOnBench = RemoveFromBench(team, guid);
			conn.Send(MsgId.GC_PLAYER_CHANGE_P, new BodyWriter().Int32(0).Int16(pos).UInt64(guid).ToArray());
			if (wasOnBench)
			{
				PushBench(conn, team);
			}
		}

		private static bool RemoveFromBench(Team team, ulong guid)
		{
			foreach (KeyValuePair<short, ulong> place in team.Bench)
			{
				if (place.Value == guid)
				{
					team.Bench.Remove(place.Key);
					return true;
				}
			}
			return false;
		}

		/// <summary>Bench change (140): uint64 player guid (0 takes the place's player off), int16
		/// place, of those the team's level opens. Reply (141): int32 result, int16 place, uint64
		/// guid; then the bench push.</summary>
		[Handles(MsgId.CG_PLAYER_BENCH_CHANGE_P)]
		private void OnBenchChange(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			ulong guid = reader.UInt64();
			short place = reader.Int16();
			Player player = guid == 0 ? null : FindPlayer(team, guid);
			bool ok = place >= 1 && place <= TeamLevelField(team, 480) && (guid == 0 || player != null && player.Position == 0);
			if (!ok)
			{
				conn.Send(MsgId.GC_PLAYER_BENCH_CHANGE_P, new BodyWriter().Int32((int)TipRefused).ToArray());
				return;
			}
			if (guid != 0)
			{
				RemoveFromBench(team, guid);
				team.Bench[place] = guid;
			}
			else
			{
				team.Bench.Remove(place);
			}
			conn.Send(MsgId.GC_PLAYER_BENCH_CHANGE_P, new BodyWriter().Int32(0).Int16(place).UInt64(guid).ToArray());
			PushBench(conn, team);
		}
	}
}
