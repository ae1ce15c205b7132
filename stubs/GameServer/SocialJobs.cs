// Plain stand-in for the game server: the social jobs (areas 28, 29, 32 and the news of area 6):
// friends (a friend challenged with the seeded simulation of MatchRecord.cs) and their events, chat,
// the rankings, and the news and broadcast pushed when a team enters. Layouts are the ones
// FriendManager, EventManager, ChatSystemManager, RankingListManager and NewsNoticeManager read.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class MsgId
	{
		public const ushort CG_FRIEND_LIST_P = 450;
		public const ushort GC_FRIEND_LIST_P = 451;
		public const ushort CG_FRIEND_RECOMMEND_P = 453;
		public const ushort GC_FRIEND_RECOMMEND_P = 454;
		public const ushort CG_FRIEND_ADD_P = 456;
		public const ushort GC_FRIEND_ADD_P = 457;
		public const ushort CG_FRIEND_DEL_P = 459;
		public const ushort GC_FRIEND_DEL_P = 460;
		public const ushort CG_FRIEND_ENCOURAGE_P = 462;
		public const ushort GC_FRIEND_ENCOURAGE_P = 463;
		public const ushort CG_FRIEND_NOTE_P = 465;
		public const ushort GC_FRIEND_NOTE_P = 466;
		public const ushort GC_MAIL_NOTICE_P = 468;
		public const ushort CG_MAIL_LIST_P = 470;
		public const ushort GC_MAIL_LIST_P = 471;
		public const ushort CG_MAIL_VIEW_P = 473;
		public const ushort GC_MAIL_VIEW_P = 474;
		public const ushort CG_MAIL_DEAL_P = 476;
		public const ushort GC_MAIL_DEAL_P = 477;
		public const ushort CG_CHALLENGE_FRIEND_P = 479;
		public const ushort GC_CHALLENGE_FRIEND_P = 480;
		public const ushort CG_PLAYER_RANKINFO_P = 909;
		public const ushort GC_PLAYER_RANKINFO_P = 910;
		public const ushort GC_NOTICE_DATA_P = 920;
		public const ushort CG_SEND_CHAT_P = 930;
		public const ushort GC_SEND_CHAT_P = 931;
	}

	/// <summary>A friend or system event (EVENT_STATE numbers) kept for the team it was sent to.</summary>
	public class TeamEvent
	{
		public uint Id;
		public byte State;
		public string Title;
		public long SenderGuid;
		public string SenderName;
		public string Date;
		public uint Reward;
		public string Message;

		public bool IsSystem { get { return State >= 12; } }
	}

	public partial class Team
	{
		public List<long> Friends = new List<long>();
		/// <summary>The friends cheered today (the friend row's "received" flag).</summary>
		public List<long> Cheered = new List<long>();
		public List<TeamEvent> Events = new List<TeamEvent>();
		/// <summary>Luck gained from cheering friends.</summary>
		public uint Luck;

		/// <summary>The team's strength: the value of its players.</summary>
		public uint Strength
		{
			get
			{
				uint sum = 0;
				foreach (Player p in Players) sum += p.Value;
				return sum;
			}
		}
	}

	public partial class GameService
	{
		// friend apply / encourage / message event states (EVENT_STATE)
		const byte ApplyUntreated = 0, ApplyAccepted = 1, ApplyDeclined = 2, EncourageUntreated = 5, EncourageTreated = 7,
			MessageUntreated = 10, MessageTreated = 11;
		/// <summary>Luck a cheer gives.</summary>
		const ushort CheerLuck = 1;
		const int RankPage = 20;
		/// <summary>Refusals, by the texts the screens show (ChatSystemUI: 2313 MSG_ISFRIEND).</summary>
		const uint NoSuchTeam = 2042, AlreadyFriends = 2313;

		/// <summary>Every team that has entered the game since the stand-in started, and the
		/// connection it is on now (null when it has gone).</summary>
		private static readonly Dictionary<long, Team> teams = new Dictionary<long, Team>();
		private static readonly Dictionary<long, Connection> online = new Dictionary<long, Connection>();
		private static uint nextEventId = 1;

		/// <summary>A team has entered (character login): it is known to the social jobs from now on, and
		/// gets the news and the broadcast of the settings (NewsNoticeManager: type 1 news, type 2 broadcast).</summary>
		private void OnTeamEntered(Connection conn, Team team)
		{
			lock (state.Lock)
			{
				teams[team.Guid] = team;
				online[team.Guid] = conn;
			}
			if (!string.IsNullOrEmpty(settings.News))
			{
				conn.Send(MsgId.GC_NOTICE_DATA_P, Notice(1, "news-1", 1, settings.NewsTitle, settings.News));
			}
			if (!string.IsNullOrEmpty(settings.Broadcast))
			{
				conn.Send(MsgId.GC_NOTICE_DATA_P, Notice(2, "broadcast-1", 2, settings.NewsTitle, settings.Broadcast));
			}
			bool friendEvent = team.Events.Exists(e => !e.IsSystem && IsUntreated(e.State));
			bool systemEvent = team.Events.Exists(e => e.IsSystem && IsUntreated(e.State));
			if (friendEvent || systemEvent)
			{
				conn.Send(MsgId.GC_MAIL_NOTICE_P, new byte[] { (byte)(friendEvent ? 1 : 0), (byte)(systemEvent ? 1 : 0) });
			}
		}

		/// <summary>3594 bytes: uint32 id, char[255] msg id, uint32 type, char[255] title, char[3072]
		/// content, uint32 repeat period, uint32 repeat count.</summary>
		private static byte[] Notice(uint id, string msgId, uint type, string title, string content)
		{
			return new BodyWriter().UInt32(id).Fixed(msgId, 255).UInt32(type).Fixed(title, 255).Fixed(content, 3072)
				.UInt32(0).UInt32(1).ToArray();
		}

		private static Team FindTeam(long guid)
		{
			Team team;
			teams.TryGetValue(guid, out team);
			return team;
		}

		/// <summary>The connection of a team that is in the game now, or null.</summary>
		private static Connection Online(Team team)
		{
			Connection conn;
			return online.TryGetValue(team.Guid, out conn) && conn.IsOpen ? conn : null;
		}

		private static bool IsUntreated(byte state)
		{
			return state == ApplyUntreated || state == 3 || state == EncourageUntreated || state == 8 || state == MessageUntreated || state == 12;
		}

		// ---------------- 28. friends ----------------

		/// <summary>Reply: uint16 count, byte last (1), count x (int64 id, char[30] name, uint32 level, uint32 vip,
		/// uint32 seconds since seen (0 online), byte cheered, uint32 strength, 5 x (uint32 model, uint32 level)).</summary>
		[Handles(MsgId.CG_FRIEND_LIST_P)]
		private void OnFriendList(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			BodyWriter w = new BodyWriter().UInt16((ushort)team.Friends.Count);
			if (team.Friends.Count > 0)
			{
				w.Byte(1);
			}
			foreach (long guid in team.Friends)
			{
				Team friend = FindTeam(guid);
				WriteFriendBase(w, friend, (byte)(team.Cheered.Contains(guid) ? 1 : 0));
				for (int i = 0; i < 5; i++)
				{
					Player p = i < friend.Players.Count ? friend.Players[i] : null;
					w.UInt32(p == null ? 0 : p.ModelId).UInt32(p == null ? 0u : p.Level);
				}
			}
			conn.Send(MsgId.GC_FRIEND_LIST_P, w.ToArray());
		}

		private static void WriteFriendBase(BodyWriter w, Team t, byte cheered)
		{
			w.Int64(t.Guid).Fixed(t.Name, 30).UInt32(t.Level).UInt32(t.VipLevel).UInt32(Online(t) != null ? 0u : 3600u)
				.Byte(cheered).UInt32(t.Strength);
		}

		/// <summary>Body: char[20] name searched (empty: recommend). Reply: uint16 count, count x the friend's
		/// base (55 bytes): the teams of that name, or the other teams that are not friends yet.</summary>
		[Handles(MsgId.CG_FRIEND_RECOMMEND_P)]
		private void OnFriendRecommend(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			string name = reader.Fixed(20);
			List<Team> found = new List<Team>();
			foreach (Team t in teams.Values)
			{
				if (t == team || team.Friends.Contains(t.Guid)) continue;
				if (name.Length > 0 ? t.Name == name : found.Count < 10) found.Add(t);
			}
			BodyWriter w = new BodyWriter().UInt16((ushort)found.Count);
			foreach (Team t in found)
			{
				WriteFriendBase(w, t, 0);
			}
			conn.Send(MsgId.GC_FRIEND_RECOMMEND_P, w.ToArray());
		}

		/// <summary>Body: int64 team, char[300] message. The team gets a friend request event.
		/// Reply: uint32 error (0 sent; 2042 no such team, 2313 already a friend).</summary>
		[Handles(MsgId.CG_FRIEND_ADD_P)]
		private void OnFriendAdd(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			Team target = FindTeam(reader.Int64());
			string message = reader.Fixed(300);
			if (target == null || target == team || team.Friends.Contains(target.Guid))
			{
				conn.Send(MsgId.GC_FRIEND_ADD_P, new BodyWriter().UInt32(target == null ? NoSuchTeam : AlreadyFriends).ToArray());
				return;
			}
			AddEvent(target, team, ApplyUntreated, "Friend request", message, 0);
			conn.Send(MsgId.GC_FRIEND_ADD_P, new BodyWriter().UInt32(0).ToArray());
		}

		/// <summary>Body: int64 friend. Both stop being friends. Reply: int64 friend.</summary>
		[Handles(MsgId.CG_FRIEND_DEL_P)]
		private void OnFriendDel(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			long guid = reader.Int64();
			team.Friends.Remove(guid);
			Team friend = FindTeam(guid);
			if (friend != null) friend.Friends.Remove(team.Guid);
			conn.Send(MsgId.GC_FRIEND_DEL_P, new BodyWriter().Int64(guid).ToArray());
		}

		/// <summary>Body: int64 friend. A cheer (once a day a friend): the team gains luck, the friend gets
		/// an event. Reply: int64 friend, uint16 luck gained (0 when already cheered).</summary>
		[Handles(MsgId.CG_FRIEND_ENCOURAGE_P)]
		private void OnFriendEncourage(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			long guid = reader.Int64();
			Team friend = FindTeam(guid);
			ushort luck = 0;
			if (friend != null && team.Friends.Contains(guid) && !team.Cheered.Contains(guid))
			{
				team.Cheered.Add(guid);
				luck = CheerLuck;
				team.Luck += luck;
				AddEvent(friend, team, EncourageUntreated, "Cheer", string.Empty, luck);
			}
			conn.Send(MsgId.GC_FRIEND_ENCOURAGE_P, new BodyWriter().Int64(guid).UInt16(luck).ToArray());
		}

		/// <summary>Body: int64 friend, char[300] message: the friend gets a message event. Reply: int64 friend.</summary>
		[Handles(MsgId.CG_FRIEND_NOTE_P)]
		private void OnFriendNote(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			long guid = reader.Int64();
			string message = reader.Fixed(300);
			Team friend = FindTeam(guid);
			if (friend != null)
			{
				AddEvent(friend, team, MessageUntreated, "Message", message, 0);
			}
			conn.Send(MsgId.GC_FRIEND_NOTE_P, new BodyWriter().Int64(guid).ToArray());
		}

		/// <summary>Body: uint64 friend. A match with the friend's starting five. Reply: uint32 error (0,
		/// 2042 not a friend), uint64 friend, the match file's URL (100 bytes).</summary>
		[Handles(MsgId.CG_CHALLENGE_FRIEND_P)]
		private void OnChallengeFriend(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			long guid = reader.Int64();
			Team friend = FindTeam(guid);
			if (friend == null || !team.Friends.Contains(guid))
			{
				conn.Send(MsgId.GC_CHALLENGE_FRIEND_P, new BodyWriter().UInt32(NoSuchTeam).ToArray());
				return;
			}
			WarResult result = WarSimulation.Play(1, 2, MatchTeamSide(team), MatchTeamSide(friend), MatchSeed(team));
			string url = result.Publish(settings, new List<int[]>(), null);
			conn.Send(MsgId.GC_CHALLENGE_FRIEND_P, new BodyWriter().UInt32(0).Int64(guid).Fixed(url, 100).ToArray());
		}

		/// <summary>Keeps the event for the team and pushes the new-event flags if it is in the game.</summary>
		private static void AddEvent(Team to, Team from, byte eventState, string title, string message, uint reward)
		{
			TeamEvent e = new TeamEvent { Id = nextEventId++, State = eventState, Title = title, SenderGuid = from.Guid,
				SenderName = from.Name, Date = DateTime.Now.ToString("MM-dd HH:mm"), Reward = reward, Message = message };
			to.Events.Add(e);
			Connection conn = Online(to);
			if (conn != null)
			{
				conn.Send(MsgId.GC_MAIL_NOTICE_P, new byte[] { (byte)(e.IsSystem ? 0 : 1), (byte)(e.IsSystem ? 1 : 0) });
			}
		}

		// ---------------- 28. notification events ----------------

		/// <summary>121 bytes: uint32 id, byte state, char[64] title, int64 sender, char[20] name, char[20] date, uint32 reward.</summary>
		private static void WriteEvent(BodyWriter w, TeamEvent e)
		{
			w.UInt32(e.Id).Byte(e.State).Fixed(e.Title, 64).Int64(e.SenderGuid).Fixed(e.SenderName, 20).Fixed(e.Date, 20).UInt32(e.Reward);
		}

		/// <summary>Body: byte type (1 friend, 2 system). Reply: byte type, int32 count, count x event.</summary>
		[Handles(MsgId.CG_MAIL_LIST_P)]
		private void OnEventList(Connection conn, BodyReader reader)
		{
			byte type = reader.Byte();
			List<TeamEvent> list = conn.Account.Team.Events.FindAll(e => e.IsSystem == (type == 2));
			BodyWriter w = new BodyWriter().Byte(type).Int32(list.Count);
			foreach (TeamEvent e in list) WriteEvent(w, e);
			conn.Send(MsgId.GC_MAIL_LIST_P, w.ToArray());
		}

		/// <summary>Body: uint32 event. Reply: int32 error (0, or 14105 no such event); the event, the sender's
		/// uint32 level, uint32 vip, uint32 strength, char[256] message, byte challenge result.</summary>
		[Handles(MsgId.CG_MAIL_VIEW_P)]
		private void OnEventView(Connection conn, BodyReader reader)
		{
			uint id = reader.UInt32();
			TeamEvent e = conn.Account.Team.Events.Find(x => x.Id == id);
			if (e == null)
			{
				conn.Send(MsgId.GC_MAIL_VIEW_P, new BodyWriter().Int32(14105).ToArray());
				return;
			}
			Team sender = FindTeam(e.SenderGuid);
			BodyWriter w = new BodyWriter().Int32(0);
			WriteEvent(w, e);
			w.UInt32(sender == null ? 0u : sender.Level).UInt32(sender == null ? 0u : sender.VipLevel)
				.UInt32(sender == null ? 0 : sender.Strength).Fixed(e.Message, 256).Byte(0);
			conn.Send(MsgId.GC_MAIL_VIEW_P, w.ToArray());
		}

		/// <summary>Body: uint32 event, byte deal (1 accept/read, 2 refuse, 3 delete). Accepting a friend
		/// request makes both teams friends. Reply: int32 error; the event as it now stands (none when
		/// deleted).</summary>
		[Handles(MsgId.CG_MAIL_DEAL_P)]
		private void OnEventDeal(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			uint id = reader.UInt32();
			byte deal = reader.Byte();
			TeamEvent e = team.Events.Find(x => x.Id == id);
			if (e == null)
			{
				conn.Send(MsgId.GC_MAIL_DEAL_P, new BodyWriter().Int32(14105).ToArray());
				return;
			}
			Team sender = FindTeam(e.SenderGuid);
			if (deal == 3)
			{
				team.Events.Remove(e);
				conn.Send(MsgId.GC_MAIL_DEAL_P, new BodyWriter().Int32(0).ToArray());
				return;
			}
			else if (e.State == ApplyUntreated)
			{
				e.State = deal == 1 ? ApplyAccepted : ApplyDeclined;
				if (deal == 1 && sender != null && !team.Friends.Contains(sender.Guid))
				{
					team.Friends.Add(sender.Guid);
					sender.Friends.Add(team.Guid);
				}
			}
			else if (e.State == EncourageUntreated)
			{
				e.State = EncourageTreated;
			}
			else if (IsUntreated(e.State))
			{
				e.State++;
			}
			BodyWriter w = new BodyWriter().Int32(0);
			WriteEvent(w, e);
			conn.Send(MsgId.GC_MAIL_DEAL_P, w.ToArray());
		}

		// ---------------- 29. chat ----------------

		/// <summary>Body: byte channel (1 world, 2 club), char[256] text. The message goes to every team in the
		/// game on that channel (the club's members for 2), the sender included: int32 error 0, byte channel,
		/// int64 sender, char[20] name, uint16 level, byte vip, uint32 strength, char[256] text.
		/// A blank text or a club message without a club: error 2153 to the sender.</summary>
		[Handles(MsgId.CG_SEND_CHAT_P)]
		private void OnSendChat(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			byte channel = reader.Byte();
			string text = reader.Fixed(256);
			if (text.Trim().Length == 0 || (channel == 2 && ClubOf(team) == null) || (channel != 1 && channel != 2))
			{
				conn.Send(MsgId.GC_SEND_CHAT_P, new BodyWriter().Int32(2153).ToArray());
				return;
			}
			byte[] body = new BodyWriter().Int32(0).Byte(channel).Int64(team.Guid).Fixed(team.Name, 20).UInt16(team.Level)
				.Byte(team.VipLevel).UInt32(team.Strength).Fixed(text, 256).ToArray();
			foreach (Team t in teams.Values)
			{
				Connection to = Online(t);
				if (to != null && (channel == 1 || ClubOf(t) == ClubOf(team)))
				{
					to.Send(MsgId.GC_SEND_CHAT_P, body);
				}
			}
		}

		// ---------------- 32. rankings ----------------

		/// <summary>Body: int16 page, int16 board (1 level, 2 strength, 3 chapters, 4 road to the peak, 5 challenge).
		/// Reply: uint32 error 0, int16 count, uint32 own rank, uint32 own value, int16 count, count x 104 bytes
		/// (int64 team, uint32 chapter, uint16 level, char[30] name, uint32 vip, uint32 rank, uint32 captain,
		/// uint32 strength, uint32 value, 5 x (uint32 player model, uint32 quality)); 20 a page.</summary>
		[Handles(MsgId.CG_PLAYER_RANKINFO_P)]
		private void OnRankInfo(Connection conn, BodyReader reader)
		{
			Team team = conn.Account.Team;
			short page = reader.Int16();
			short board = reader.Int16();
			List<Team> order = new List<Team>(teams.Values);
			order.Sort((a, b) =>
			{
				int c = RankValue(b, board).CompareTo(RankValue(a, board));
				if (c == 0 && board == 1) c = b.Exp.CompareTo(a.Exp);
				return c != 0 ? c : a.Guid.CompareTo(b.Guid);
			});
			int first = Math.Max(0, (int)page) * RankPage;
			int count = Math.Max(0, Math.Min(RankPage, order.Count - first));
			BodyWriter w = new BodyWriter().UInt32(0).Int16((short)count).UInt32((uint)(order.IndexOf(team) + 1))
				.UInt32(RankValue(team, board)).Int16((short)count);
			for (int i = first; i < first + count; i++)
			{
				Team t = order[i];
				w.Int64(t.Guid).UInt32(0).UInt16(t.Level).Fixed(t.Name, 30).UInt32(t.VipLevel).UInt32((uint)(i + 1))
					.UInt32(0).UInt32(t.Strength).UInt32(board == 1 ? t.Strength : RankValue(t, board));
				for (int j = 0; j < 5; j++)
				{
					w.UInt32(j < t.Players.Count ? t.Players[j].ModelId : 0).UInt32(j < t.Players.Count ? t.Players[j].Star : 0u);
				}
			}
			conn.Send(MsgId.GC_PLAYER_RANKINFO_P, w.ToArray());
		}

		/// <summary>What a board ranks by: the level, the strength; the chapter, peak and challenge progress,
		/// which the stand-in does not keep, are 0 for every team.</summary>
		private static uint RankValue(Team t, short board)
		{
			switch (board)
			{
				case 1: return t.Level;
				case 2: return t.Strength;
				default: return 0;
			}
		}
	}
}
