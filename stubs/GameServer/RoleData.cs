// Plain stand-in for the game server: the pushes that follow a character login, one frame for each
// reply that RoleManager.getAllData() waits for, in the layouts RoleManager's parsers read: the
// team, its money, its starting five and its other players. The team frame comes again when the
// club legend's values change (ClubJobs).
namespace GameServer
{
	public static class RoleData
	{
		public static void Send(Connection conn, Team team, uint[] legend)
		{
			conn.Send(MsgId.nCG_CHARACTER_LOGIN_P, TeamInfo(team, legend));

			// money: uint32 money, diamond, honor, soul, evolve, phy, energy, speed-up cards
			conn.Send(MsgId.nGC_PLAYER_MONEYINFO_P, new BodyWriter().UInt32(team.Money).UInt32(team.Diamond)
				.UInt32(team.Honor).UInt32(team.Soul).UInt32(team.EvolveStones).UInt32(team.Phy).UInt32(team.Energy).UInt32(team.AccelerateCards).ToArray());

			// starting five: int32 count, count x (int16 position, player)
			BodyWriter starters = new BodyWriter();
			BodyWriter others = new BodyWriter();
			int starterCount = 0;
			int otherCount = 0;
			foreach (Player player in team.Players)
			{
				if (player.Position > 0)
				{
					starters.Int16(player.Position);
					WritePlayer(starters, player);
					starterCount++;
				}
				else
				{
					WritePlayer(others, player);
					otherCount++;
				}
			}
			conn.Send(MsgId.nGC_PLAYERINFO_P, new BodyWriter().Int32(starterCount).Raw(starters.ToArray()).ToArray());

			// the other players: int32 count, count x player
			conn.Send(MsgId.nGC_ALL_PLAYERINFO_P, new BodyWriter().Int32(otherCount).Raw(others.ToArray()).ToArray());
		}

		/// <summary>The team frame: int64 guid, int32 captain guid, char[20] name, byte level, byte vip
		/// level, then 17 uint32 (exp, total recharge, phy/energy/gold buy counts, phy time, login days,
		/// ...), uint32 guide progress and the club legend's four values (in RoleManager's order: my
		/// score, the club's score, tries left, tries bought today).</summary>
		public static byte[] TeamInfo(Team team, uint[] legend)
		{
			BodyWriter info = new BodyWriter().Int64(team.Guid).Int32(0).Fixed(team.Name, 20).Byte(team.Level).Byte(team.VipLevel);
			info.UInt32(team.Exp).UInt32(team.TotalRecharge).UInt32(team.PhyBuys).UInt32(team.EnergyBuys).UInt32(team.GoldBuys).UInt32(team.SnackTime)
				.UInt32(team.LoginDays).UInt32(team.LoginDays);
			// chat messages, shot games, liveness, challenge cooldown clears, winter cup tickets bought,
			// charge event counts: the shot games and tickets are kept
			for (int i = 0; i < 7; i++)
			{
				info.UInt32(i == 1 ? (uint)team.ShotGames : i == 4 ? team.CupTicketBuys : 0u);
			}
			// diamonds spent in the events' time, in all and today (the spending events)
			info.UInt32(team.DiamondsSpent).UInt32(team.DiamondsSpent);
			info.UInt32(team.GuideBigId);
			foreach (uint value in legend)
			{
				info.UInt32(value);
			}
			return info.ToArray();
		}

		/// <summary>53 bytes: uint64 guid, uint32 model id, byte level, 9 float attributes,
		/// uint16 value, byte star, byte lock state.</summary>
		private static void WritePlayer(BodyWriter w, Player player)
		{
			w.UInt64(player.Guid).UInt32(player.ModelId).Byte(player.Level);
			foreach (float attribute in player.Attributes)
			{
				w.Single(attribute);
			}
			w.UInt16(player.Value).Byte(player.Star).Byte(player.LockState);
		}
	}
}
