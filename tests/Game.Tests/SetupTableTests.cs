/*
 * Checks that the game's startup readers take their input from disk and from a running server.
 * GlobalSetting.InitGlobalConfigInfo reads an XML written into a fresh streaming folder, and
 * StandardDataScript reads binary .dat tables from the document folder that define computes in
 * InitDataPath. Each test first points Application at fresh temp folders and sets the language,
 * because the data paths are built from them and all of this state is static and shared across the
 * engine collection. Tests that change GlobalSetting or the loaded-table list put them back in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GameServer;
using UnityEngine;
using Xunit;

// The setup tables and settings that the start reads: GlobalSetting.xml through XMLParser, and a
// .dat table that StandardDataScript opens under the document folder that define names.
[Collection("engine")]
public class SetupTableTests
{
	/// <summary>
	/// Returns a new empty folder under the system temp path. The GUID in "N" format is 32 hex
	/// digits, so every call gets its own folder and tests never see each other's files.
	/// </summary>
	static string NewDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	[Fact]
	public void GlobalSettingReadsTheSettingsAndTheServerAddress()
	{
		ServerSettings settings = new ServerSettings();
		settings.AccountPort = 0;
		settings.GamePort = 0;
		// Binds a listener to loopback port 0 so the system picks a free port. The test reads that
		// port into HttpPort and releases it before the server starts, so the HTTP side gets a
		// port that nothing else held a moment earlier.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		settings.HttpPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		StandInServer server = new StandInServer(settings);
		server.Start();
		// The server address and port are static and shared by the whole collection. They are
		// saved here and put back in finally, so later tests see the values they had before.
		string ip = GlobalSetting.server_ip_address;
		int port = GlobalSetting.server_port;
		try
		{
			string streaming = NewDir();
			// The XML holds no server address. GlobalInfoURL points at the started server, so the
			// address and port asserted below can only come from what InitGlobalConfigInfo fetches
			// there.
			File.WriteAllText(Path.Combine(streaming, "GlobalSetting.xml"),
				"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<!-- settings -->\n<GlobalSetting>\n" +
				"  <GlobalInfoId value=\"3\"/>\n  <GlobalInfoURL value=\"" + settings.HttpRoot + "GlobalInfo/\"/>\n" +
				"  <SDKPltform value=\"0\"/>\n  <GameLanguage value=\"2\"/>\n" +
				"  <SetupFileSuffix value=\".apk\"/>\n  <UpdateAppFromOfficialURL value=\"1\"/>\n</GlobalSetting>\n");
			Application.SetPaths(streaming, NewDir());

			// This runs only after SetPaths, because it looks for GlobalSetting.xml under the
			// streaming folder set just above.
			GlobalSetting.InitGlobalConfigInfo();

			Assert.Equal("3", GlobalSetting.global_info_id);
			// The XML's GameLanguage value 2 arrives as (GameLanguage)2, and
			// UpdateAppFromOfficialURL value 1 arrives as true.
			Assert.Equal((GameLanguage)2, GlobalSetting.game_Language);
			Assert.Equal(".apk", GlobalSetting.setupFileSuffix);
			Assert.True(GlobalSetting.isUpdateAppFromOfficialURL);
			Assert.Equal("127.0.0.1", GlobalSetting.server_ip_address);
			Assert.Equal(settings.AccountPort, GlobalSetting.server_port);
		}
		finally
		{
			server.Stop();
			// The language goes back to SimplifiedChinese, the value the table tests set before
			// InitDataPath.
			GlobalSetting.game_Language = GameLanguage.SimplifiedChinese;
			GlobalSetting.server_ip_address = ip;
			GlobalSetting.server_port = port;
		}
	}

	/// <summary>
	/// Writes text as UTF-8 into a zero-filled field exactly width bytes long, which is the
	/// fixed-width string layout of the table files. Text longer than width makes Array.Copy throw.
	/// </summary>
	static void Put(List<byte> row, string text, int width)
	{
		byte[] b = new byte[width];
		byte[] t = Encoding.UTF8.GetBytes(text);
		Array.Copy(t, b, t.Length);
		row.AddRange(b);
	}

	/// <summary>
	/// Appends one 482-byte row: uint level, four uints level*100+i, three ushorts level+i, a
	/// 50-byte name, ushort 7, three pairs of empty 30- and 100-byte strings, six zero ushorts, and
	/// the substitute count last. For level 2 that gives uints 200..203 and ushorts 2, 3, 4, which
	/// is where the asserted 201 and 4 come from.
	/// </summary>
	static void TeamLevelRow(List<byte> data, uint lv, ushort substitutes, string name)
	{
		data.AddRange(BitConverter.GetBytes(lv));
		for (int i = 0; i < 4; i++) data.AddRange(BitConverter.GetBytes(lv * 100 + (uint)i));
		for (int i = 0; i < 3; i++) data.AddRange(BitConverter.GetBytes((ushort)(lv + i)));
		Put(data, name, 50);
		data.AddRange(BitConverter.GetBytes((ushort)7));
		for (int i = 0; i < 3; i++) { Put(data, "", 30); Put(data, "", 100); }
		for (int i = 0; i < 6; i++) data.AddRange(BitConverter.GetBytes((ushort)0));
		data.AddRange(BitConverter.GetBytes(substitutes));
	}

	[Fact]
	public void TeamLevelTableLoadsFromTheDocumentFolder()
	{
		// Fresh folders and the language are set before InitDataPath, so the document path it
		// computes lands inside this test's folders.
		Application.SetPaths(NewDir(), NewDir());
		GlobalSetting.game_Language = GameLanguage.SimplifiedChinese;
		define.InitDataPath();
		string fileDir = define.GetLocalDocumentDirAssetsPath() + "file/";
		Assert.StartsWith(define.GetLocalDocumentDirAssetsRootPath(), fileDir);
		Directory.CreateDirectory(fileDir);

		// The table starts with an int row count, 4 here, followed by the rows back to back.
		List<byte> data = new List<byte>(BitConverter.GetBytes(4));
		TeamLevelRow(data, 1, 0, "Rookie");
		TeamLevelRow(data, 2, 1, "Starter");
		TeamLevelRow(data, 3, 1, "Pro");
		TeamLevelRow(data, 4, 2, "Star");
		File.WriteAllBytes(fileDir + "TeamLvUpInfo.dat", data.ToArray());

		TeamLevelUpInfo row = StandardDataScript.GetInstance().GetTeamLvUpFormId(2);
		Assert.Equal(2u, row.team_lv);
		Assert.Equal(201u, row.gold_toplimit);
		Assert.Equal((ushort)4, row.equip_lv_toplimit);
		Assert.Equal("Starter", row.level_ui_name);
		Assert.Equal((ushort)7, row.reward_diamond);
		// The bench grows one place at the first level whose count reaches 1, then 2.
		Assert.Equal(new List<short> { 2, 4 }, StandardDataScript.GetInstance().GetLvListForSubstitute());
		// An id with no row gives back a row whose team_lv is 0 rather than throwing.
		Assert.Equal(0u, StandardDataScript.GetInstance().GetTeamLvUpFormId(9).team_lv);
	}

	/// <summary>Every table that ResConfig.xml ships, and so the game copies, loads through its
	/// loader: the layout of each shipped file is the one that StandardDataScript reads.</summary>
	[Fact]
	public void EveryShippedTableLoadsThroughItsLoader()
	{
		// Finds the shipped assets folder, starting from the test binaries' folder. ResConfig.xml
		// and its file/ subfolder are read from there.
		string shipped = ServerSettings.FindAssetsDir(AppContext.BaseDirectory);
		Application.SetPaths(NewDir(), NewDir());
		GlobalSetting.game_Language = GameLanguage.SimplifiedChinese;
		define.InitDataPath();
		string fileDir = define.GetLocalDocumentDirAssetsPath() + "file/";
		Directory.CreateDirectory(fileDir);
		StandardDataScript tables = StandardDataScript.GetInstance();
		// The loaded-table list is cleared before and after the test. That way each
		// LoadResolveConfigFileByName reads from this test's folder, and later tests reload their
		// own tables.
		tables.ClearConfigFileNameList();
		try
		{
			// Files>0>File selects the File elements of the first Files node. The count pins the
			// shipped list at 66 entries, so adding or dropping a table changes this number.
			XMLNodeList files = new XMLParser().Parse(File.ReadAllText(Path.Combine(shipped, "ResConfig.xml"))).GetNodeList("Files>0>File");
			Assert.Equal(66, files.Count);
			foreach (XMLNode file in files)
			{
				// Every file is copied before any is loaded. File.Copy throws if a name appears
				// twice in the list, because the target would already exist.
				File.Copy(Path.Combine(shipped, "file", file.GetValue("@FileName")), fileDir + file.GetValue("@FileName"));
			}
			foreach (XMLNode file in files)
			{
				tables.LoadResolveConfigFileByName(file.GetValue("@FileName"));
			}
			// A non-empty player base info list shows that this table was parsed into rows, not
			// just opened.
			Assert.NotEmpty(tables.GetPlayerBaseInfoList());
		}
		finally
		{
			tables.ClearConfigFileNameList();
		}
	}
}
