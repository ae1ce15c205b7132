// Plain stand-in for the game server: the player jobs (jobs.md areas 9-12): lock, sell, resolve,
// compose from chips; the training slots, level-up and the diamond speed-up; evolve and respawn;
// gifts to star players and the intimacy swap. Costs, prices, refunds and limits come from
// playerinfo.dat, PlayerLvupInof.dat, PlayerEvolveInfo.dat, FragmentCompoundInfo.dat,
// starintimacyinfo.dat and overallparameterinfo.dat; the layouts are those the client's managers read.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class MsgId
	{
		public const ushort CG_GET_PLAYER_TRAINING_P = 208;
		public const ushort GC_GET_PLAYER_TRAINING_P = 210;
		public const ushort CG_PLAYER_TRAINING_P = 212;
		public const ushort GC_PLAYER_TRAINING_P = 214;
		public const ushort CG_PLAYER_LVUP_P = 216;
		public const ushort GC_PLAYER_LVUP_P = 218;
		public const ushort CG_LVUP_DIAMOND_P = 220;
		public const ushort GC_LVUP_DIAMOND_P = 222;
		public const ushort CG_LVUP_STAR_PLAYER_P = 242;
		public const ushort GC_LVUP_STAR_PLAYER_P = 243;
		public const ushort CG_SWAP_EXP_STAR_P = 245;
		public const ushort GC_SWAP_EXP_STAR_P = 246;
		public const ushort CG_PLAYER_SELL_P = 350;
		public const ushort GC_PLAYER_SELL_P = 351;
		public const ushort CG_PLAYER_LOCK_P = 354;
		public const ushort GC_PLAYER_LOCK_P = 355;
		public const ushort CG_PLAYER_EVOLVE_P = 499;
		public const ushort GC_PLAYER_EVOLVE_P = 500;
		public const ushort MSG_ID_FRAGMENT_COMPOUND_REQ = 512;
		public const ushort nGC_COM_SCRAP = 513;
		/// <summary>The client's CG_DEC_SCRAP_P (players here; equipment sends it too).</summary>
		public const ushort CG_DEC_SCRAP_PLAYERS = 519;
		public const ushort nGC_RESOLVE_PLAYER = 520;
		public const ushort CG_RELIVE_PLAYER_P = 530;
		public const ushort GC_RELIVE_PLAYER_P = 531;
	}

	public partial class GameService
	{
		/// <summary>Tip ids of ERROR_ID (PlayerStrenthUI): too few evolve stones, cards, the star limit.</summary>
		public const uint TipNoStones = 2403, TipNoCards = 2404, TipStarLimit = 2405, TipLevelLow = 2401;

		private static uint Now() { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		/// <summary>PlayerLvupInof.dat (31 bytes: int16 index, byte quality, uint32 level, time, gold,
		/// strength, position exp, accelerate cards and gold returned up to this level) for the
		/// player's quality and level: time, gold, cards back, gold back.</summary>
		private uint[] LevelRow(int quality, uint level)
		{
			foreach (BodyReader row in tables.Rows("PlayerLvupInof.dat", 31))
			{
				row.Int16();
				byte q = row.Byte();
				uint lv = row.UInt32();
				if (q == quality && lv == level)
				{
					uint time = row.UInt32(), gold = row.UInt32();
					row.Skip(8);
					return new uint[] { time, gold, row.UInt32(), row.UInt32() };
				}
			}
			return new uint[4];
		}

		/// <summary>PlayerEvolveInfo.dat (22 bytes: uint16 star, level needed, uint32 stones, base
		/// gold, uint16 cards, level cap) for a star: level needed, stones, base gold, cards, level cap;
		/// null past the table.</summary>
		private uint[] StarRow(uint star)
		{
			foreach (BodyReader row in tables.Rows("PlayerEvolveInfo.dat", 22))
			{
				if (row.UInt16() == star)
				{
					return new uint[] { row.UInt16(), row.UInt32(), row.UInt32(), row.UInt16(), row.UInt16() };
				}
			}
			return null;
		}

		private uint EvolveGold(Player player, uint[] star)
		{
			return (uint)(star[2] * Math.Min(Quality(player), 6) / 2);
		}

		/// <summary>Lock (354): uint64 guid, byte state. Reply (355): int32 result, uint64 guid, byte state.</summary>
		[Handles(MsgId.CG_PLAYER_LOCK_P)]
		private void OnPlayerLock(Connection conn, BodyReader reader)
		{
			ulong guid = reader.UInt64();
			byte lockState = reader.Byte();
			Player player = FindPlayer(conn.Account.Team, guid);
			if (player == null)
			{
				conn.Send(MsgId.GC_PLAYER_LOCK_P, new BodyWriter().Int32((int)TipRefused).ToArray());
				return;
			}
			player.LockState = lockState;
			conn.Send(MsgId.GC_PLAYER_LOCK_P, new BodyWriter().Int32(0).UInt64(guid).Byte(lockState).ToArray());
		}

		/// <summary>The free, unlocked players of the guids, or null if any is not.</summary>
		private List<Player> Spendable(Team team, BodyReader reader)
		{
			int count = reader.Int32();
			List<Player> players = new List<Player>();
			for (int i = 0; i < count && reader.Remaining >= 8; i++)
			{
				Player player = FindPlayer(team, reader.UInt64());
				if (player == null || !IsFree(team, player) || player.LockState == 1 || players.Contains(player))
				{
					return null;
				}
				players.Add(player);
			}
			return players.Count > 0 ? players : null;
		}

		private static void RemovePlayers(Connection conn, Team team, List<Player> players)
		{
			List<ulong> guids = new List<ulong>();
			foreach (Player player in players)
			{
				team.Players.Remove(player);
				guids.Add(player.Guid);
			}
			PushDeletePlayers(conn, guids);
		}

		/// <summary>Sell (350): int32 count, count x uint64 guid, at the sale price of playerinfo.dat.
		/// Reply (351): int32 result; the delete and money pushes before it.</summary>
		[Handles(MsgId.CG_PLAYER_SELL_P)]
		private void OnPlayerSell(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			List<Player> players = Spendable(team, reader);
			if (players == null)
			{
				conn.Send(MsgId.GC_PLAYER_SELL_P, new BodyWriter().Int32((int)TipRefused).ToArray());
				return;
			}
			foreach (Player player in players)
			{
				team.Money += (uint)PlayerField(player.ModelId, 81, 4);
			}
			RemovePlayers(conn, team, players);
			PushTeamMoney(conn, team);
			conn.Send(MsgId.GC_PLAYER_SELL_P, new BodyWriter().Int32(0).ToArray());
		}

		/// <summary>Resolve (519, answered by EquipJobs.OnResolveEquip for equipment): byte type (1 players), int32 count, count x uint64 guid. Each gives
		/// its soul (playerinfo.dat) and back the gold and accelerate cards its levels took. Reply
		/// (520): uint32 result, byte type, int32 gold, evolve stones, soul, cards, player count (0).</summary>
		private void OnResolve(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte type = reader.Byte();
			List<Player> players = type == 1 ? Spendable(team, reader) : null;
			if (players == null)
			{
				conn.Send(MsgId.nGC_RESOLVE_PLAYER, new BodyWriter().UInt32(TipRefused).ToArray());
				return;
			}
			uint gold = 0, soul = 0, cards = 0;
			foreach (Player player in players)
			{
				uint[] back = LevelRow(Quality(player), player.Level);
				gold += back[3];
				cards += back[2];
				soul += (uint)PlayerField(player.ModelId, 97, 4);
			}
			team.Money += gold;
			team.Soul += soul;
			team.AccelerateCards += cards;
			RemovePlayers(conn, team, players);
			PushTeamMoney(conn, team);
			conn.Send(MsgId.nGC_RESOLVE_PLAYER, new BodyWriter().UInt32(0).Byte(type).Int32((int)gold).Int32(0).Int32((int)soul)
				.Int32((int)cards).Int32(0).ToArray());
		}

		/// <summary>Compose (512, answered by EquipJobs.OnCompoundChips for equipment chips): byte type, int64 chip group guid. Takes the chips and gold of
		/// FragmentCompoundInfo.dat and adds the player. Reply (513): int32 result, byte type, int64
		/// new player guid, int32 model id; the chip, player and money pushes before it.</summary>
		private void OnComposeChips(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte type = reader.Byte();
			long guid = reader.Int64();
			uint chipId = 0, held = 0;
			foreach (KeyValuePair<uint, uint> chip in team.Chips)
			{
				if (ChipGuid(team, chip.Key) == guid)
				{
					chipId = chip.Key;
					held = chip.Value;
				}
			}
			uint[] compound = chipId == 0 ? null : Compound(chipId);
			uint result = compound == null ? TipRefused : held < compound[2] ? TipRefused : team.Money < compound[1] ? TipNoGold : 0;
			if (result != 0)
			{
				conn.Send(MsgId.nGC_COM_SCRAP, new BodyWriter().UInt32(result).Byte(type).Int64(0).Int32(0).ToArray());
				return;
			}
			team.Money -= compound[1];
			team.Chips[chipId] = held - compound[2];
			conn.Send(MsgId.nGC_DEL_SCRAP, WriteChip(new BodyWriter(), team, chipId, held - compound[2]).ToArray());
			if (held == compound[2])
			{
				team.Chips.Remove(chipId);
			}
			Player player = NewPlayer(team, compound[0], 1);
			PushAddPlayer(conn, player);
			PushTeamMoney(conn, team);
			conn.Send(MsgId.nGC_COM_SCRAP, new BodyWriter().UInt32(0).Byte(type).Int64((long)player.Guid).Int32((int)player.ModelId).ToArray());
		}

		/// <summary>Training slots (208): reply (210) five x (byte slot, byte open (slots the team's
		/// level opens), uint64 player, uint32 start time).</summary>
		[Handles(MsgId.CG_GET_PLAYER_TRAINING_P)]
		private void OnGetTraining(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			int open = TeamLevelField(team, 22);
			BodyWriter w = new BodyWriter();
			for (int i = 0; i < 5; i++)
			{
				w.Byte((byte)(i + 1)).Byte((byte)(i < open ? 1 : 0)).UInt64(team.SlotPlayer[i]).UInt32(team.SlotStart[i]);
			}
			conn.Send(MsgId.GC_GET_PLAYER_TRAINING_P, w.ToArray());
		}

		/// <summary>Start training (212): byte slot, uint64 guid. The player's level stays below its
		/// star's cap and the team's level; costs the level's gold. Reply (214): uint32 result, byte
		/// slot, uint64 guid, uint32 start time.</summary>
		[Handles(MsgId.CG_PLAYER_TRAINING_P)]
		private void OnStartTraining(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte slot = reader.Byte();
			ulong guid = reader.UInt64();
			Player player = FindPlayer(team, guid);
			int index = slot - 1;
			uint result = 0;
			uint[] level = null;
			if (player == null || index < 0 || index >= TeamLevelField(team, 22) || team.SlotStart[index] != 0
				|| team.SlotPlayer[index] != 0 && team.SlotPlayer[index] != guid || Array.IndexOf(team.SlotPlayer, guid) >= 0 && team.SlotPlayer[index] != guid)
			{
				result = TipRefused;
			}
			else
			{
				uint[] star = StarRow(player.Star);
				level = LevelRow(Quality(player), player.Level);
				result = star == null || player.Level >= star[4] || player.Level >= team.Level || level[0] == 0 ? TipLevelLow
					: team.Money < level[1] ? TipNoGold : 0;
			}
			if (result != 0)
			{
				conn.Send(MsgId.GC_PLAYER_TRAINING_P, new BodyWriter().UInt32(result).Byte(slot).UInt64(guid).UInt32(0).ToArray());
				return;
			}
			team.Money -= level[1];
			team.SlotPlayer[index] = guid;
			team.SlotStart[index] = Now();
			PushTeamMoney(conn, team);
			conn.Send(MsgId.GC_PLAYER_TRAINING_P, new BodyWriter().UInt32(0).Byte(slot).UInt64(guid).UInt32(team.SlotStart[index]).ToArray());
		}

		/// <summary>Seconds left of the player's training, or -1 if it is not training.</summary>
		private int TrainingLeft(Team team, Player player, out int index)
		{
			index = Array.IndexOf(team.SlotPlayer, player.Guid);
			if (index < 0 || team.SlotStart[index] == 0)
			{
				return -1;
			}
			uint time = LevelRow(Quality(player), player.Level)[0];
			return Math.Max(0, (int)(team.SlotStart[index] + time - Now()));
		}

		/// <summary>Level up (216): byte mode (0 a finished training, 1 up to the cap at once, as far
		/// as the gold and speed-up cards go), uint64 guid. Reply (218): uint32 result, uint64 guid, int16 level.</summary>
		[Handles(MsgId.CG_PLAYER_LVUP_P)]
		private void OnPlayerLevelUp(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte mode = reader.Byte();
			Player player = FindPlayer(team, reader.UInt64());
			uint result = player == null ? TipRefused : 0;
			int index;
			if (result == 0 && mode == 0)
			{
				result = TrainingLeft(team, player, out index) != 0 ? TipRefused : 0;
				if (result == 0)
				{
					player.Level++;
					team.SlotStart[index] = 0;
				}
			}
			else if (result == 0)
			{
				// the levels' gold and speed-up cards, as the totals up to a level (the columns a
				// return gives back) less those up to the player's level, as PlayerUpUI asks for them
				uint[] star = StarRow(player.Star);
				uint[] from = LevelRow(Quality(player), player.Level);
				uint[] to = from;
				while (star != null && player.Level < star[4] && player.Level < team.Level)
				{
					uint[] next = LevelRow(Quality(player), (uint)player.Level + 1);
					if (next[0] == 0 || next[3] - from[3] > team.Money || next[2] - from[2] > team.AccelerateCards)
					{
						break;
					}
					to = next;
					player.Level++;
				}
				team.Money -= to[3] - from[3];
				team.AccelerateCards -= to[2] - from[2];
				result = to == from ? TipNoGold : 0;
				PushTeamMoney(conn, team);
			}
			conn.Send(MsgId.GC_PLAYER_LVUP_P, new BodyWriter().UInt32(result).UInt64(player == null ? 0 : player.Guid)
				.Int16((short)(player == null ? 0 : player.Level)).ToArray());
		}

		/// <summary>Speed-up (220): uint64 guid, byte slot, byte use accelerate cards. Two diamonds a
		/// started 300 s left after the first second, less one block a card used (PlayerUpUI's price);
		/// the player levels up. Reply (222): uint32 result, uint64 guid, byte slot, int16 level.</summary>
		[Handles(MsgId.CG_LVUP_DIAMOND_P)]
		private void OnSpeedUp(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			Player player = FindPlayer(team, reader.UInt64());
			byte slot = reader.Byte();
			bool useCards = reader.Remaining > 0 && reader.Byte() == 1;
			int index = -1;
			int left = player == null ? -1 : TrainingLeft(team, player, out index);
			uint blocks = left <= 0 ? 0 : (uint)((left - 1) / 300);
			uint cards = useCards ? Math.Min(team.AccelerateCards, blocks) : 0;
			uint diamonds = (blocks - cards) * 2;
			uint result = left < 0 ? TipRefused : team.Diamond < diamonds ? TipNoDiamond : 0;
			if (result != 0)
			{
				conn.Send(MsgId.GC_LVUP_DIAMOND_P, new BodyWriter().UInt32(result).ToArray());
				return;
			}
			team.Diamond -= diamonds;
			team.AccelerateCards -= cards;
			team.SlotStart[index] = 0;
			player.Level++;
			PushTeamMoney(conn, team);
			conn.Send(MsgId.GC_LVUP_DIAMOND_P, new BodyWriter().UInt32(0).UInt64(player.Guid).Byte(slot).Int16(player.Level).ToArray());
		}

		/// <summary>Evolve (499): uint64 guid. The next star's row: the level needed, evolve stones,
		/// gold (base x min(quality, 6) / 2, as PlayerStrenthUI shows it) and free copies of the
		/// model, up to the model's evolve limit. Reply (500): uint32 result, uint64 guid, uint16 star.</summary>
		[Handles(MsgId.CG_PLAYER_EVOLVE_P)]
		private void OnEvolve(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			Player player = FindPlayer(team, reader.UInt64());
			uint[] next = player == null ? null : StarRow((uint)player.Star + 1);
			List<Player> copies = new List<Player>();
			uint result;
			if (player == null)
			{
				result = TipRefused;
			}
			else if (next == null || player.Star >= PlayerField(player.ModelId, 76, 1))
			{
				result = TipStarLimit;
			}
			else
			{
				copies = team.Players.FindAll(p => p != player && p.ModelId == player.ModelId && IsFree(team, p) && p.LockState != 1);
				result = player.Level < next[0] ? TipLevelLow : team.Money < EvolveGold(player, next) ? TipNoGold
					: team.EvolveStones < next[1] ? TipNoStones : copies.Count < next[3] ? TipNoCards : 0;
			}
			if (result != 0)
			{
				conn.Send(MsgId.GC_PLAYER_EVOLVE_P, new BodyWriter().UInt32(result).ToArray());
				return;
			}
			team.Money -= EvolveGold(player, next);
			team.EvolveStones -= next[1];
			if (next[3] > 0)
			{
				RemovePlayers(conn, team, copies.GetRange(0, (int)next[3]));
			}
			player.Star++;
			PushTeamMoney(conn, team);
			conn.Send(MsgId.GC_PLAYER_EVOLVE_P, new BodyWriter().UInt32(0).UInt64(player.Guid).UInt16(player.Star).ToArray());
		}

		/// <summary>Respawn (530): uint16 count, count x uint64 guid: free, unlocked players above level
		/// 1 or with stars go back to level 1 and no star, for the diamonds of overallparameterinfo
		/// (5001-5004 for qualities 4-7). Back come the gold of their levels and stars, the evolve
		/// stones of their stars and the accelerate cards of their levels. Reply (531): uint32 result,
		/// uint32 gold, evolve stones, cards, uint16 item count (0), uint16 count, count x uint64 guid.</summary>
		[Handles(MsgId.CG_RELIVE_PLAYER_P)]
		private void OnRespawn(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			int count = reader.UInt16();
			List<Player> players = new List<Player>();
			uint diamonds = 0;
			bool ok = count > 0;
			for (int i = 0; i < count && ok; i++)
			{
				Player player = FindPlayer(team, reader.UInt64());
				ok = player != null && IsFree(team, player) && player.LockState != 1 && (player.Level > 1 || player.Star > 0);
				if (ok)
				{
					int quality = Quality(player);
					diamonds += quality >= 4 && quality <= 7 ? Parameter(5001 + (uint)quality - 4) : 0;
					players.Add(player);
				}
			}
			uint result = !ok ? TipRefused : team.Diamond < diamonds ? TipNoDiamond : 0;
			if (result != 0)
			{
				conn.Send(MsgId.GC_RELIVE_PLAYER_P, new BodyWriter().UInt32(result).ToArray());
				return;
			}
			uint gold = 0, stones = 0, cards = 0;
			BodyWriter guids = new BodyWriter().UInt16((ushort)players.Count);
			foreach (Player player in players)
			{
				uint[] back = LevelRow(Quality(player), player.Level);
				gold += back[3];
				cards += back[2];
				for (uint star = 1; star <= player.Star; star++)
				{
					uint[] row = StarRow(star);
					gold += EvolveGold(player, row);
					stones += row[1];
				}
				player.Level = 1;
				player.Star = 0;
				guids.UInt64(player.Guid);
			}
			team.Diamond -= diamonds;
			team.Money += gold;
			team.EvolveStones += stones;
			team.AccelerateCards += cards;
			PushTeamMoney(conn, team);
			conn.Send(MsgId.GC_RELIVE_PLAYER_P, new BodyWriter().UInt32(0).UInt32(gold).UInt32(stones).UInt32(cards).UInt16(0)
				.Raw(guids.ToArray()).ToArray());
		}

		/// <summary>starintimacyinfo.dat (32 bytes: uint32 index, level, position, intimacy to the next
		/// level, ...): what the level needs at the star's position; 0 past the table.</summary>
		private uint IntimacyNeeded(uint level, uint position)
		{
			foreach (BodyReader row in tables.Rows("starintimacyinfo.dat", 32))
			{
				row.UInt32();
				if (row.UInt32() == level && row.UInt32() == position)
				{
					return row.UInt32();
				}
			}
			return 0;
		}

		/// <summary>starplayersinfo.dat (48 bytes: uint32 unique id, char[30] name, uint32 quality,
		/// images, uint16 position at 46).</summary>
		private uint StarPosition(uint unique)
		{
			foreach (BodyReader row in tables.Rows("starplayersinfo.dat", 48))
			{
				if (row.UInt32() == unique)
				{
					row.Skip(42);
					return row.UInt16();
				}
			}
			return 0;
		}

		/// <summary>Gifts to a star (242): uint32 unique id, uint16 count, count x (uint64 item guid,
		/// int16 count). Each gives the intimacy of its item (use result value); the levels of
		/// starintimacyinfo follow. Reply (243): uint32 result, uint32 unique id, uint16 level, uint32
		/// exp, uint16 crits (none), uint16 level.</summary>
		[Handles(MsgId.CG_LVUP_STAR_PLAYER_P)]
		private void OnStarGift(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint unique = reader.UInt32();
			int count = reader.UInt16();
			uint[] star;
			bool ok = team.Intimacy.TryGetValue(unique, out star) && count > 0;
			Dictionary<uint, uint> spend = new Dictionary<uint, uint>();
			uint gain = 0;
			for (int i = 0; i < count && ok; i++)
			{
				ulong guid = reader.UInt64();
				uint num = (uint)reader.Int16();
				ItemStack stack = FindStack(team, guid);
				uint itemId = stack == null ? 0 : stack.Id;
				uint spent;
				spend.TryGetValue(itemId, out spent);
				ok = itemId != 0 && ItemField(itemId, 68, 1) == 7 && Held(team, itemId) >= spent + num;
				spend[itemId] = spent + num;
				gain += num * (uint)Math.Max(0, ItemField(itemId, 83, 4));
			}
			if (!ok)
			{
				conn.Send(MsgId.GC_LVUP_STAR_PLAYER_P, new BodyWriter().UInt32(TipRefused).ToArray());
				return;
			}
			foreach (KeyValuePair<uint, uint> item in spend)
			{
				GiveGoods(conn, team, item.Key, -(long)item.Value);
			}
			uint position = StarPosition(unique);
			star[1] += gain;
			for (uint need = IntimacyNeeded(star[0], position); need > 0 && star[1] >= need; need = IntimacyNeeded(star[0], position))
			{
				star[1] -= need;
				star[0]++;
			}
			conn.Send(MsgId.GC_LVUP_STAR_PLAYER_P, new BodyWriter().UInt32(0).UInt32(unique).UInt16((ushort)star[0]).UInt32(star[1])
				.UInt16(0).UInt16((ushort)star[0]).ToArray());
		}

		/// <summary>Intimacy swap (245): uint32 unique id, uint32 other unique id. Reply (246): uint32
		/// result, uint32 unique id, uint32 other.</summary>
		[Handles(MsgId.CG_SWAP_EXP_STAR_P)]
		private void OnStarSwap(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint one = reader.UInt32(), other = reader.UInt32();
			uint[] a, b;
			if (one == other || !team.Intimacy.TryGetValue(one, out a) || !team.Intimacy.TryGetValue(other, out b))
			{
				conn.Send(MsgId.GC_SWAP_EXP_STAR_P, new BodyWriter().UInt32(TipRefused).ToArray());
				return;
			}
			team.Intimacy[one] = b;
			team.Intimacy[other] = a;
			conn.Send(MsgId.GC_SWAP_EXP_STAR_P, new BodyWriter().UInt32(0).UInt32(one).UInt32(other).ToArray());
		}
	}
}
