// Plain stand-in for the account server: answers what LoginDataManager sends on the account
// socket (resource path, version, register, login, logout) and pushes the server list after a
// register or a login. A channel's login (an SDK platform byte other than 0) names the SDK's uid
// and session: the account is made on first sight, keyed by the uid; the session is taken as the
// SDK gave it (there is no SDK server to ask). The reply layouts are the ones LoginDataManager and ServerLstData read.
using System;
using System.IO;
using System.Text;

namespace GameServer
{
	public class AccountService
	{
		/// <summary>Error numbers of the register and login replies. The client shows the tip text of
		/// the same number (ErrorManger.GetTextByErrorNO / UnityHelp.ShowNoteUIByErrorID).</summary>
		public const int ErrAccountTaken = 5;
		public const int ErrNoSuchAccount = 6;
		public const int ErrWrongPassword = 7;

		private readonly ServerSettings settings;
		private readonly ServerState state;

		public AccountService(ServerSettings settings, ServerState state)
		{
			this.settings = settings;
			this.state = state;
		}

		/// <summary>The version this server offers: the client's own app version (major.minor of the
		/// shipped VersionFile.txt, so no new app is asked for) with this server's resource patch.</summary>
		public string Version
		{
			get
			{
				string shipped = ReadShippedVersion(settings.AssetsDir);
				string[] parts = shipped.Split('.');
				return parts[0] + "." + parts[1] + "." + settings.ResourcePatch;
			}
		}

		public static string ReadShippedVersion(string assetsDir)
		{
			byte[] bytes = File.ReadAllBytes(Path.Combine(assetsDir, "VersionFile.txt"));
			string text = Encoding.UTF8.GetString(bytes);
			int zero = text.IndexOf('\0');
			return (zero >= 0 ? text.Substring(0, zero) : text).Trim();
		}

		public void OnFrame(Connection conn, Frame frame)
		{
			BodyReader reader = new BodyReader(frame.Body);
			switch (frame.Id)
			{
				case MsgId.CL_GET_RES_PATH_P:
					// int32 error, char[100] base URL of the resources
					conn.Send(MsgId.LC_GET_RES_PATH_P, new BodyWriter().Int32(0).Fixed(settings.HttpRoot, 100).ToArray());
					break;

				case MsgId.CL_GET_APP_VER_P:
					// int32 error, char[10] "a.b.c"
					conn.Send(MsgId.LC_GET_APP_VER_P, new BodyWriter().Int32(0).Fixed(Version, 10).ToArray());
					break;

				case MsgId.CL_ACCOUNT_REGISTER:
					OnRegister(conn, reader.Fixed(20), reader.Fixed(20));
					break;

				case MsgId.CL_ACCOUNT_LOGIN:
				{
					// account, password, then the bytes device platform, language, SDK platform
					string name = reader.Counted();
					string password = reader.Counted();
					reader.Skip(2);
					byte sdk = reader.Byte();
					if (sdk != 0)
					{
						LoggedIn(conn, state.Channel(sdk, name));
					}
					else
					{
						OnLogin(conn, name, password);
					}
					break;
				}

				case MsgId.CL_GET_SERVER_LIST:
					SendServerList(conn);
					break;

				case MsgId.CL_ACCOUNT_LOGOUT:
					conn.Account = null;
					conn.Send(MsgId.LC_ACCOUNT_LOGOUT_RESP, new byte[] { 1 });
					break;
			}
		}

		private void OnRegister(Connection conn, string name, string password)
		{
			Account account = state.Register(name, password);
			if (account == null)
			{
				conn.Send(MsgId.CL_ACCOUNT_REGISTER_RESP, new BodyWriter().Int32(ErrAccountTaken).ToArray());
				return;
			}
			conn.Account = account;
			conn.Send(MsgId.CL_ACCOUNT_REGISTER_RESP, new BodyWriter().Int32(0).UInt32(account.Id).ToArray());
			SendServerList(conn);
		}

		private void OnLogin(Connection conn, string name, string password)
		{
			Account account = state.Find(name);
			if (account == null)
			{
				conn.Send(MsgId.LC_ACCOUNT_LOGIN_RESP, new BodyWriter().Int32(ErrNoSuchAccount).ToArray());
				return;
			}
			if (account.Password != password)
			{
				conn.Send(MsgId.LC_ACCOUNT_LOGIN_RESP, new BodyWriter().Int32(ErrWrongPassword).ToArray());
				return;
			}
			LoggedIn(conn, account);
		}

		private void LoggedIn(Connection conn, Account account)
		{
			conn.Account = account;
			conn.Send(MsgId.LC_ACCOUNT_LOGIN_RESP, new BodyWriter().Int32(0).UInt32(account.Id).ToArray());
			SendServerList(conn);
		}

		/// <summary>
		/// One entry: this stand-in's game listener. Layout: int32 count, then per server uint32 gsID,
		/// uint32 gsLogicID, char[32] name, char[16] ip, uint16 port, uint32 openTime,
		/// uint32 maintenanceStart, uint32 maintenanceEnd, uint32 characterNum, byte isLastOnline,
		/// uint32 status, uint32 configType.
		/// </summary>
		public void SendServerList(Connection conn)
		{
			uint characters = (uint)(conn.Account != null && conn.Account.Team != null ? 1 : 0);
			BodyWriter w = new BodyWriter().Int32(1);
			w.UInt32(settings.GameServerId).UInt32(settings.GameServerId)
				.Fixed(settings.GameServerName, 32).Fixed(settings.Host, 16).UInt16((ushort)settings.GamePort)
				.UInt32(0).UInt32(0).UInt32(0)
				.UInt32(characters).Byte(1).UInt32(1).UInt32(0);
			conn.Send(MsgId.LC_GET_SERVER_LIST_RESP, w.ToArray());
		}
	}
}
