// Plain stand-in for the game server: answers what the client sends on the game socket during the
// login (game-server login, character list, character create, character login, guide progress)
// and then pushes the team's data that RoleManager waits for before the main window opens. The reply layouts are
// the ones LoginDataManager and RoleManager read.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GameServer
{
	public partial class GameService
	{
		/// <summary>Reply codes of the character create (LoginDataManager.OnCreateRoleInfoResp).</summary>
		public const uint CreateOk = 1;
		public const uint CreateFailed = 2;
		public const uint CreateNameTaken = 5;

		private readonly ServerSettings settings;
		private readonly ServerState state;
		private readonly Tables tables;

		/// <summary>The requests after the login, each answered by the method that names it with
		/// [Handles]: one handler a request, in the file of its job area.</summary>
		private readonly Dictionary<ushort, Action<Connection, BodyReader>> handlers = new Dictionary<ushort, Action<Connection, BodyReader>>();

		public GameService(ServerSettings settings, ServerState state)
		{
			this.settings = settings;
			this.state = state;
			this.tables = new Tables(settings.AssetsDir);
			foreach (MethodInfo method in typeof(GameService).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				foreach (Handles handles in method.GetCustomAttributes<Handles>())
				{
					handlers.Add(handles.Id, (Action<Connection, BodyReader>)method.CreateDelegate(typeof(Action<Connection, BodyReader>), this));
				}
			}
		}

		public void OnFrame(Connection conn, Frame frame)
		{
			BodyReader reader = new BodyReader(frame.Body);
			switch (frame.Id)
			{
				case MsgId.CG_ACCOUNT_LOGIN_GS:
					OnLoginGameServer(conn, reader);
					break;

				case MsgId.CG_CHARACTER_LIST:
					SendCharacterList(conn);
					break;

				case MsgId.CG_CHARACTER_CREATE:
					OnCreate(conn, reader.Counted(), reader.Int32());
					break;

				case MsgId.CG_CHARACTER_LOGIN:
					OnCharacterLogin(conn);
					break;

				case MsgId.CG_NEW_STEP_P:
					// int32 guide id reached; no reply
					if (conn.Account != null && conn.Account.Team != null)
					{
						conn.Account.Team.GuideBigId = (uint)reader.Int32();
					}
					break;

				default:
					Action<Connection, BodyReader> handler;
					if (handlers.TryGetValue(frame.Id, out handler) && conn.Account != null && conn.Account.Team != null)
					{
						lock (state.Lock)
						{
							handler(conn, reader);
						}
					}
					break;
			}
		}

		/// <summary>Body: char[64] account name, char[128] password, uint32 account id, byte reconnect;
		/// a channel's client sends its account id as name and password.
		/// Reply: byte 1 = logged in, 0 = refused.</summary>
		private void OnLoginGameServer(Connection conn, BodyReader reader)
		{
			string name = reader.Fixed(64);
			string password = reader.Fixed(128);
			uint accountId = reader.UInt32();
			Account account = state.FindById(accountId);
			if (account == null || (account.Sdk != 0
				? name != accountId.ToString() || password != accountId.ToString()
				: account.Name != name || account.Password != password))
			{
				conn.Send(MsgId.GC_ACCOUNT_LOGIN_GS_RESP, new byte[] { 0 });
				return;
			}
			conn.Account = account;
			conn.Send(MsgId.GC_ACCOUNT_LOGIN_GS_RESP, new byte[] { 1 });
		}

		/// <summary>int32 count, then per character uint64 guid, char[20] name, uint32 level,
		/// uint16 vip level. A new account has none.</summary>
		private void SendCharacterList(Connection conn)
		{
			Team team = conn.Account != null ? conn.Account.Team : null;
			BodyWriter w = new BodyWriter();
			if (team == null)
			{
				w.Int32(0);
			}
			else
			{
				w.Int32(1).Int64(team.Guid).Fixed(team.Name, 20).UInt32(team.Level).UInt16(team.VipLevel);
			}
			conn.Send(MsgId.GC_CHARACTER_LIST_RESP, w.ToArray());
		}

		/// <summary>Body: int16-counted team name, int32 role id, int16-counted channel.
		/// Reply: uint32 code (1 created, 2 failed, 5 name taken).</summary>
		private void OnCreate(Connection conn, string teamName, int roleId)
		{
			uint code;
			lock (state.Lock)
			{
				if (conn.Account == null || conn.Account.Team != null || teamName.Trim().Length == 0)
				{
					code = CreateFailed;
				}
				else if (state.IsTeamNameTaken(teamName))
				{
					code = CreateNameTaken;
				}
				else
				{
					Team team = new Team { Guid = state.NewTeamGuid(), Name = teamName, RoleId = roleId, Level = settings.TeamLevel, VipLevel = settings.TeamVip, Diamond = settings.TeamDiamonds, Honor = NewTeamHonor };
					for (short pos = 1; pos <= 5; pos++)
					{
						team.Players.Add(new Player { Guid = (ulong)(team.Guid * 10 + pos), ModelId = (uint)(1000 + pos), Position = pos });
					}
					OnTeamCreated(team);
					GiveNewTeamGoods(team);
					GiveNewTeamEventGoods(team);
					conn.Account.Team = team;
					code = CreateOk;
				}
			}
			conn.Send(MsgId.GC_CHARACTER_CREATE_RESP, new BodyWriter().UInt32(code).ToArray());
		}

		/// <summary>Reply: int32 result, uint64 team guid, uint32 server time (Unix seconds); then the
		/// team's data.</summary>
		private void OnCharacterLogin(Connection conn)
		{
			Team team = conn.Account != null ? conn.Account.Team : null;
			if (team == null)
			{
				conn.Send(MsgId.GC_CHARACTER_LOGIN_RESP, new BodyWriter().Int32(1).ToArray());
				return;
			}
			uint now = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			conn.Send(MsgId.GC_CHARACTER_LOGIN_RESP, new BodyWriter().Int32(0).UInt64((ulong)team.Guid).UInt32(now).ToArray());
			RoleData.Send(conn, team, LegendValues(team));
			OnTeamDataSent(conn, team);
			SendRewardState(conn, team);
			OnTeamEntered(conn, team);
			SendTeamJobsState(conn, team);
			SendPositions(conn, team);
		}
	}
}
