// Plain stand-in for the account and game servers: the message ids it reads and writes.
// The numbers are the client's own (GLOBAL_OPCODE and OPCODE in src/); they are repeated here so that
// the stand-in builds on its own.
namespace GameServer
{
	public static partial class MsgId
	{
		// account socket
		public const ushort CL_ACCOUNT_LOGIN = 7;
		public const ushort LC_ACCOUNT_LOGIN_RESP = 8;
		public const ushort CL_ACCOUNT_LOGOUT = 9;
		public const ushort LC_ACCOUNT_LOGOUT_RESP = 10;
		public const ushort CL_ACCOUNT_REGISTER = 11;
		public const ushort CL_ACCOUNT_REGISTER_RESP = 12;
		public const ushort CL_GET_SERVER_LIST = 13;
		public const ushort LC_GET_SERVER_LIST_RESP = 14;
		public const ushort CL_GET_RES_PATH_P = 17;
		public const ushort LC_GET_RES_PATH_P = 18;
		public const ushort CL_GET_APP_VER_P = 19;
		public const ushort LC_GET_APP_VER_P = 20;

		// game socket
		public const ushort CG_ACCOUNT_LOGIN_GS = 34;
		public const ushort GC_ACCOUNT_LOGIN_GS_RESP = 35;
		public const ushort CG_CHARACTER_CREATE = 101;
		public const ushort GC_CHARACTER_CREATE_RESP = 102;
		public const ushort CG_CHARACTER_LIST = 105;
		public const ushort GC_CHARACTER_LIST_RESP = 106;
		public const ushort CG_CHARACTER_LOGIN = 107;
		public const ushort GC_CHARACTER_LOGIN_RESP = 108;
		public const ushort CG_NEW_STEP_P = 903;

		// game socket: the team's data after the character login
		public const ushort nGC_PLAYER_MONEYINFO_P = 80;
		public const ushort nCG_CHARACTER_LOGIN_P = 114;
		public const ushort nGC_PLAYERINFO_P = 130;
		public const ushort nGC_ALL_PLAYERINFO_P = 132;

		// both sockets
		public const ushort Heartbeat = 992;
	}
}
