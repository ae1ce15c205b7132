// Plain stand-in for the game server: the match record (the "war file") that the match jobs hand the
// client by URL, computed by a plain, seeded simulation from the two teams' players and their
// attributes, in the layout PVPManager.LoadWarFile reads; and the web store that serves it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>One player in a match: table id (playerinfo.dat, or npcplayerinfo.dat for a PVE
	/// opponent), level, star, position 1-5 and the nine attributes (dunk, two-point, three-point,
	/// control, steal, rebound, block, interference, speed).</summary>
	public class WarPlayer
	{
		public int Id;
		public short Level = 1;
		public byte Star;
		public byte Pos;
		public float[] Attr;
	}

	public class WarSide
	{
		public long Id;
		public byte Level = 1;
		public string Name = "";
		public List<WarPlayer> Players = new List<WarPlayer>();
	}

	/// <summary>A simulated match: the two scores, and its file once the rewards are known.</summary>
	public class WarResult
	{
		public int OffenseScore;
		public int DefenceScore;
		public bool Won { get { return OffenseScore > DefenceScore; } }
		/// <summary>The file up to the rewards.</summary>
		public byte[] Body;

		/// <summary>Adds the rewards (type, id, amount) and the card to draw (game id, player id;
		/// none when null), stores the file and gives its URL.</summary>
		public string Publish(ServerSettings settings, List<int[]> rewards, int[] card)
		{
			BodyWriter w = new BodyWriter().Raw(Body).Byte((byte)rewards.Count);
			foreach (int[] reward in rewards)
			{
				w.Byte((byte)reward[0]).Int32(reward[1]).Int32(reward[2]);
			}
			if (card == null)
			{
				w.Byte(0);
			}
			else
			{
				w.Byte(1).Int32(card[0]).Int32(card[1]);
			}
			return WarFiles.Put(settings, w.ToArray());
		}
	}

	/// <summary>The match files, kept in memory and served by HttpService under /war/.</summary>
	public static class WarFiles
	{
		private static readonly ConcurrentDictionary<string, byte[]> files = new ConcurrentDictionary<string, byte[]>();
		private static int next;

		public static string Put(ServerSettings settings, byte[] record)
		{
			string name = "war/match_" + System.Threading.Interlocked.Increment(ref next) + ".dat";
			files[name] = record;
			return settings.HttpRoot + name;
		}

		/// <summary>The file of a request path ("/war/match_1.dat"), or null.</summary>
		public static byte[] Get(string path)
		{
			byte[] record;
			return files.TryGetValue(path.TrimStart('/'), out record) ? record : null;
		}
	}

	public static class WarSimulation
	{
		public const byte Legs = 4;
		public const byte RoundsPerLeg = 12;

		/// <summary>
		/// Plays the match round by round: the sides attack in turn; the attacker with the best
		/// shooting has the ball more often; a shot goes in by the shooter's attribute against the
		/// same position's interference/block; a miss is rebounded by either side. The record holds
		/// the header, the rounds and the per-player statistics (WarResult.Publish adds the rewards).
		/// </summary>
		public static WarResult Play(byte warType, byte gameType, WarSide off, WarSide def, int seed)
		{
			Random rnd = new Random(seed);
			int n = off.Players.Count + def.Players.Count;
			// per player: two made, two tried, three made, three tried, rebound, steal, assist, block
			int[,] sums = new int[n, 8];
			int[] score = new int[2];
			List<List<byte[]>> legs = new List<List<byte[]>>();
			for (int leg = 0; leg < Legs; leg++)
			{
				List<byte[]> rounds = new List<byte[]>();
				int count = RoundsPerLeg;
				for (int r = 0; r < count; r++)
				{
					int side = (leg * RoundsPerLeg + r) % 2;
					rounds.Add(Round(rnd, off, def, side, sums, score));
					// the last leg goes on while the score is level
					if (leg == Legs - 1 && r == count - 1 && score[0] == score[1] && count < 60)
					{
						count++;
					}
				}
				legs.Add(rounds);
			}

			BodyWriter w = new BodyWriter().Byte(warType).Byte(gameType).Byte(0);
			Header(w, off, score[0]);
			Header(w, def, score[1]);
			w.Byte(Legs);
			foreach (List<byte[]> rounds in legs)
			{
				w.Byte((byte)rounds.Count);
				foreach (byte[] round in rounds)
				{
					w.Raw(round);
				}
			}
			if (off.Players.Count == def.Players.Count)
			{
				for (int i = 0; i < n; i++)
				{
					WarPlayer p = i < off.Players.Count ? off.Players[i] : def.Players[i - off.Players.Count];
					w.Byte(p.Pos);
					for (int k = 0; k < 8; k++)
					{
						w.Byte((byte)Math.Min(255, sums[i, k]));
					}
				}
			}
			return new WarResult { Body = w.ToArray(), OffenseScore = score[0], DefenceScore = score[1] };
		}

		/// <summary>Count, team id, level, score (two bytes), 30-byte name, then per player id, level,
		/// star, position.</summary>
		private static void Header(BodyWriter w, WarSide side, int score)
		{
			w.Byte((byte)side.Players.Count).Int64(side.Id).Byte(side.Level).Byte((byte)Math.Min(255, score)).Byte(0).Fixed(side.Name, 30);
			foreach (WarPlayer p in side.Players)
			{
				w.Int32(p.Id).Int16(p.Level).Byte(p.Star).Byte(p.Pos);
			}
		}

		private static float A(WarPlayer p, int k)
		{
			return p.Attr != null && p.Attr.Length > k ? p.Attr[k] : 50f;
		}

		/// <summary>One round: every offense player's data, then every defence player's (17 bytes each,
		/// no skills). side 0: the offense attacks. The assist is counted in the statistics only (a
		/// pass in the record would need its catcher's round before the shot).</summary>
		private static byte[] Round(Random rnd, WarSide off, WarSide def, int side, int[,] sums, int[] score)
		{
			WarSide att = side == 0 ? off : def;
			WarSide dfd = side == 0 ? def : off;
			int attBase = side == 0 ? 0 : off.Players.Count;
			int dfdBase = side == 0 ? off.Players.Count : 0;

			// the shooter: by dunk + two-point + three-point
			float total = 0;
			foreach (WarPlayer p in att.Players) total += A(p, 0) + A(p, 1) + A(p, 2) + 1;
			float pick = (float)rnd.NextDouble() * total;
			int shooter = 0;
			for (int i = 0; i < att.Players.Count; i++)
			{
				WarPlayer p = att.Players[i];
				pick -= A(p, 0) + A(p, 1) + A(p, 2) + 1;
				if (pick <= 0) { shooter = i; break; }
			}
			WarPlayer s = att.Players[shooter];
			WarPlayer guard = dfd.Players.Find(p => p.Pos == s.Pos) ?? dfd.Players[0];
			int guardIndex = dfd.Players.IndexOf(guard);
			double kind = rnd.NextDouble() * (A(s, 0) + A(s, 1) + A(s, 2) + 3);
			bool three = kind < A(s, 2) + 1;
			bool dunk = !three && kind < A(s, 2) + A(s, 0) + 2;
			float attack = three ? A(s, 2) : dunk ? A(s, 0) : A(s, 1);
			float defend = dunk ? A(guard, 6) : A(guard, 7);
			double rate = Math.Max(0.2, Math.Min(0.8, (three ? 0.35 : 0.5) + (attack - defend) / 200.0));
			bool made = rnd.NextDouble() < rate;
			int points = made ? (three ? 3 : 2) : 0;
			score[side] += points;
			sums[attBase + shooter, three ? 3 : 1]++;
			if (made) sums[attBase + shooter, three ? 2 : 0]++;
			int passer = -1;
			if (made && att.Players.Count > 1 && rnd.Next(2) == 0)
			{
				passer = (shooter + 1 + rnd.Next(att.Players.Count - 1)) % att.Players.Count;
				sums[attBase + passer, 6]++;
			}
			bool blocked = !made && dunk && rnd.NextDouble() * 100 < A(guard, 6) / 2;
			if (blocked) sums[dfdBase + guardIndex, 7]++;
			// a miss is rebounded by the side with the better rebound of the shooter's position
			int rebounder = -1;
			bool defenceRebound = false;
			if (!made)
			{
				defenceRebound = rnd.NextDouble() * (A(s, 5) + A(guard, 5) + 2) >= A(s, 5) + 1;
				rebounder = defenceRebound ? guardIndex : shooter;
				sums[(defenceRebound ? dfdBase : attBase) + rebounder, 4]++;
			}

			BodyWriter w = new BodyWriter();
			for (int team = 0; team < 2; team++)
			{
				WarSide t = team == 0 ? off : def;
				bool attacking = (team == 0) == (side == 0);
				for (int i = 0; i < t.Players.Count; i++)
				{
					WarPlayer p = t.Players[i];
					byte x = (byte)(3 + 6 * i);
					byte y = (byte)(attacking ? 40 : 44);
					byte action = 0, holding = 0, result = 0, target = 0, baseRate = 0;
					if (attacking && i == shooter)
					{
						// a dunk that is missed or blocked is recorded as a shot (the client's dunk always goes in)
						action = (byte)(dunk && made ? 6 : 1);
						holding = 1;
						result = (byte)(made ? (three ? 3 : 2) : 1);
						target = (byte)(rate * 100);
						baseRate = target;
					}
					else if (!attacking && i == guardIndex)
					{
						action = (byte)(blocked ? 2 : 11);
						holding = 3;
						result = (byte)(blocked ? 4 : 0);
					}
					if (!made && i == rebounder && attacking != defenceRebound && !(attacking && i == shooter))
					{
						action = (byte)(attacking ? 10 : 9);
					}
					w.Byte(x).Byte(y).Byte(x).Byte((byte)(y + 4)).Byte(p.Pos).Byte(0).Byte(action).Byte(target).Byte(holding)
						.Byte(result).Byte(baseRate).UInt16(0).Byte(50).Byte(0).Byte(0);
				}
			}
			return w.ToArray();
		}
	}
}
