using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using GameServer;
using Xunit;

// The login job as the first commit's code runs it (LoginDataManager over NetWorkManager), against
// the server stand-in started here: resource path and version, a new account, the refusal of the
// same name, the login with its server list, the game server, the team creation and the character
// login up to the data the main window needs.
[Collection("engine")]
public class LoginJobTests : IDisposable
{
	private readonly StandInServer server;

	public LoginJobTests()
	{
		ServerSettings settings = new ServerSettings();
		settings.AccountPort = 0;
		settings.GamePort = 0;
		settings.HttpPort = 0;
		settings.AssetsDir = ServerSettings.FindAssetsDir(AppContext.BaseDirectory)
			?? ServerSettings.FindAssetsDir(Path.GetDirectoryName(SourceFile()));
		server = new StandInServer(settings);
		server.Start();

		// the game's document folder with the shipped tables, which the pushes after the login read
		string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		UnityEngine.Application.SetPaths(settings.AssetsDir, data);
		define.InitDataPath();
		string files = define.GetLocalDocumentDirAssetsPath() + "file/";
		Directory.CreateDirectory(files);
		foreach (string table in Directory.GetFiles(Path.Combine(settings.AssetsDir, "file")))
		{
			File.Copy(table, files + Path.GetFileName(table));
		}
		StandardDataScript.GetInstance().ClearConfigFileNameList();
		// managers of an earlier test may be bound to a network manager that is gone
		RoleManager.DisposeInstance();

		GlobalSetting.server_ip_address = "127.0.0.1";
		GlobalSetting.server_port = settings.AccountPort;
	}

	public void Dispose()
	{
		// The client hangs up first: it takes a connection that the server closes for an empty read
		// and reads again at once, without end.
		NetWorkManager.GetInstance().DisGameServerConnect(0);
		NetWorkManager.GetInstance().DisGlobalServerConnect(0);
		Thread.Sleep(100);
		server.Stop();
		// the next test reads its own tables
		StandardDataScript.GetInstance().ClearConfigFileNameList();
	}

	private static string SourceFile([CallerFilePath] string path = "")
	{
		return path;
	}

	private static void WaitFor(Func<bool> done, string what)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 60000)
		{
			Thread.Sleep(10);
		}
		Assert.True(done(), "no answer: " + what);
	}

	[Fact]
	public void NewAccountReachesTheTeamData()
	{
		LoginDataManager login = LoginDataManager.getInstance();
		NetWorkManager net = NetWorkManager.GetInstance();
		Assert.True(net.GetGlobalConnectState() || net.ConnectGlobalServer());

		// resource path and version: the client's own app version, so no new app is asked for
		login.sendResPathPackToLoginServer();
		login.sendServerVersionToLoginServer();
		WaitFor(() => login.isGetResRemotePath && login.isGetServerVersionState, "resource path and version");
		Assert.StartsWith("http://127.0.0.1:", GlobalSetting.server_resource_folder);
		string shipped = AccountService.ReadShippedVersion(server.Settings.AssetsDir);
		Assert.Equal(shipped.Substring(0, shipped.LastIndexOf('.')), GlobalSetting.server_resource_config_version.Substring(0, GlobalSetting.server_resource_config_version.LastIndexOf('.')));

		// a new account, then the server list with this stand-in's game listener
		string account = "tester" + Environment.TickCount % 100000;
		login.SendRegPacket(account, "secret1");
		WaitFor(() => login.m_regRetrunCod == RegisterReturnCode.Success && ServerLstData.GetInstance().bGetServerListData, "register");
		uint accountId = AccountInfo.GetInstance().AccountID;
		Assert.NotEqual(0u, accountId);
		Assert.Equal(1, ServerLstData.GetInstance().serverNum);
		Server_List_Info gameServer = ServerLstData.GetInstance().serverinfo[0];
		Assert.Equal("127.0.0.1", gameServer.IP);
		Assert.Equal(server.Settings.GamePort, (int)gameServer.gsListenPort);

		// the same name again is refused with the server's error number
		login.m_regRetrunCod = RegisterReturnCode.Wait;
		login.SendRegPacket(account, "secret1");
		WaitFor(() => login.m_regRetrunCod == RegisterReturnCode.Account_Register_Failed, "second register");
		Assert.Equal(AccountService.ErrAccountTaken, (int)login.RigisterErrorNO);

		// a wrong password is refused, the right one logs in
		login.SendLogPacket(account, "wrong12", string.Empty, "sfplatform");
		WaitFor(() => login.m_logReCode == LoginRespReturnCode.Fail, "login with a wrong password");
		Assert.Equal(AccountService.ErrWrongPassword, (int)login.LoginErrorNO);
		login.m_logReCode = LoginRespReturnCode.Wait;
		login.SendLogPacket(account, "secret1", string.Empty, "sfplatform");
		WaitFor(() => login.m_logReCode == LoginRespReturnCode.Success && login.bGetSeverFlag, "login");
		Assert.Equal(accountId, AccountInfo.GetInstance().AccountID);

		// the game server: a new account has no team yet
		AccountInfo.GetInstance().BUserName = account;
		AccountInfo.GetInstance().BPassWord = "secret1";
		Assert.True(net.ConnectGameServer(gameServer.IP, gameServer.gsListenPort));
		net.DisGlobalServerConnect(0);
		login.sendLoginPacketToGameServer(false);
		WaitFor(() => login.m_getRole == LoginDataManager.RoleState.fail, "game server login and character list");

		// the team is created; the character list then holds it
		login.CreateRole("RedFox", 2, "sfplatform");
		WaitFor(() => login.createRoleSuc == ResponsCode.LOGIN_SUCCESS, "team creation");
		Assert.True(login.IsCreate);
		login.m_getRole = LoginDataManager.RoleState.wait;
		login.sendRolePack();
		WaitFor(() => login.m_getRole == LoginDataManager.RoleState.suc, "character list");
		Assert.True(AccountInfo.GetInstance().IRoleID > 0);

		// the character login: server time, then everything the main window waits for
		RoleManager roles = RoleManager.getInstance();
		roles.sendLoginPacketToServer();
		WaitFor(() => login.bGetServerTime, "character login");
		WaitFor(() => roles.getAllData(), "team data");
		Team team = server.State.Find(account).Team;
		Assert.Equal("RedFox", roles.GetCurTeamName());
		Assert.Equal((uint)team.Level, roles.GetGroupLv());
		Assert.Equal(team.Money, roles.GetPlayerMoney());
	}
}
