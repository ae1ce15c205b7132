/*
 * Test helpers and xUnit tests that drive the client's hub screens, team rename, settings window,
 * SDK log-ins, reconnect and resource update against the harness's game connection (Wire) and
 * loopback listeners. Hub writes fixed-width table files once per run and points the engine's
 * paths at them, builds a scene manager and NGUI roots for screens, and runs frames while failing
 * on any logged exception. Peer reads the frames the client sends to a server it dials itself, and
 * Bytes cuts fixed-width text out of those bodies. Each test feeds replies by opcode, runs frames,
 * checks labels, flags and sent bytes, and then disposes the singletons it touched so the next
 * test starts clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// The main hub (notices, broadcast bar), the team rename and the settings window, the platform SDK
// log-ins and the reconnect after a network drop, as the first commit's screens and managers run
// them: the request the client sends, the reply through NetWorkManager.MsgProc to the handler the
// program registers, and what the screen then shows.
namespace HubJobTests
{
	static class Hub
	{
		/// <summary>
		/// Null until the first Tables call; afterwards it holds the per-run temp folder, which
		/// every later call reuses.
		/// </summary>
		static string tableDir;

		public const string RenameDone = "renamed to {0}";
		public const int LoadingTipId = 5001;
		public const string LoadingTip = "Pass before you shoot";

		/// <summary>The setup tables these jobs read, the same rows every time, under one document
		/// folder; the loaded-table list is cleared so that they are read from here.</summary>
		public static void Tables()
		{
			// Only the first call creates the folders and writes the files. Later calls only
			// re-point the paths and clear the loaded list.
			bool first = tableDir == null;
			if (first)
			{
				tableDir = Path.Combine(Path.GetTempPath(), "game-tests-hub-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(Path.Combine(tableDir, "streaming"));
				Directory.CreateDirectory(Path.Combine(tableDir, "persistent"));
			}
			// The paths are set on every call, because other tests (the resource update ones)
			// point the engine at folders of their own.
			Application.SetPaths(Path.Combine(tableDir, "streaming"), Path.Combine(tableDir, "persistent"));
			GlobalSetting.game_Language = GameLanguage.SimplifiedChinese;
			define.InitDataPath();
			// Clearing the list makes the next table lookup read its file again rather than reuse
			// rows loaded under another folder.
			StandardDataScript.GetInstance().ClearConfigFileNameList();
			if (!first)
			{
				// the same rows as before (a loader keeps its table file open)
				return;
			}
			// The document folder is derived from the persistent path set above, so InitDataPath
			// must run first.
			string fileDir = define.GetLocalDocumentDirAssetsPath() + "file/";
			Directory.CreateDirectory(fileDir);
			// the tables the game ships, then the texts and words these tests look for
			string shipped = ShippedDir();
			// The shipped tables are copied first and the hand-built files below overwrite those
			// with the same names, with overwrite set to true.
			foreach (string file in Directory.GetFiles(Path.Combine(shipped, "file")))
			{
				File.Copy(file, fileDir + Path.GetFileName(file), true);
			}
			// Each tip row is a 2-byte id, a 2-byte type and 256 bytes of text. The notes the
			// tests read back, such as "[000000]bad name", come from these rows. Row 1018 gives
			// the "W" used for tens of thousands on the top bar.
			File.WriteAllBytes(fileDir + "TipsOverallInfo.dat", Tips(
				(2037, RenameDone), (2062, "no rename card"), (25013, "bad name"), (2092, "bad word"),
				(4001, "name taken"), (14102, "bad code"), (25000, "link lost"), (12044, "new app"), (1018, "W"), (11030, "log out?"), (11026, "quit?"), (1013, "reset?"),
				(LoadingTipId, LoadingTip)));
			// Layout: a 4-byte row count of 1, a 4-byte value, the word in 512 zero-padded bytes,
			// then a second 4-byte value. The rename test expects "darn it all" to be refused
			// through this single word.
			List<byte> words = new List<byte>(BitConverter.GetBytes(1));
			words.AddRange(BitConverter.GetBytes(1u));
			Put(words, "darn", 512);
			words.AddRange(BitConverter.GetBytes(3u));
			File.WriteAllBytes(fileDir + "sensitivewordsinfo.dat", words.ToArray());
			// A count of zero gives the table no rows. The same holds for the item, shop and
			// equipment tables below.
			File.WriteAllBytes(fileDir + "GiftLvInfo.dat", BitConverter.GetBytes(0));
			// team levels 1-4: experience needed, and the position bonus each level adds
			List<byte> levels = new List<byte>(BitConverter.GetBytes(4));
			// Level 1 adds 2 to position 1's attribute 5 and 1 to its attribute 7. Level 2 adds 3
			// more to attribute 5, so a level-3 team shows 5 and 1 for position 1. Level 3 gives
			// position 5 a 6 and a 2. Level 4 adds 50 to both, giving 55 and 51.
			TeamLevel(levels, 1, 100, 1, 5, 2, 7, 1);
			TeamLevel(levels, 2, 200, 1, 5, 3, 9, 4);
			TeamLevel(levels, 3, 600, 5, 1, 6, 6, 2);
			TeamLevel(levels, 4, 900, 1, 5, 50, 7, 50);
			File.WriteAllBytes(fileDir + "TeamLvUpInfo.dat", levels.ToArray());
			File.WriteAllBytes(fileDir + "ItemBaseInfo.dat", BitConverter.GetBytes(0));
			File.WriteAllBytes(fileDir + "ItemShopInfo.dat", BitConverter.GetBytes(0));
			File.WriteAllBytes(fileDir + "EquipInfo.dat", BitConverter.GetBytes(0));
			// four players (337-byte rows: id, name, team, position at 68): two guards, a centre, a forward
			List<byte> players = new List<byte>(BitConverter.GetBytes(4));
			// Positions 1, 1, 5 and 3. The handbook test counts these four rows as the whole
			// table.
			foreach ((int id, short pos) in new[] { (2001, (short)1), (2002, (short)1), (2003, (short)5), (2004, (short)3) })
			{
				// Only the id at offset 0 and the 2-byte position at offset 68 are filled. The
				// rest of each 337-byte row stays zero.
				byte[] row = new byte[337];
				BitConverter.GetBytes(id).CopyTo(row, 0);
				BitConverter.GetBytes(pos).CopyTo(row, 68);
				players.AddRange(row);
			}
			File.WriteAllBytes(fileDir + "playerinfo.dat", players.ToArray());
		}

		/// <summary>The repository's StreamingAssets/ (what the game ships).</summary>
		public static string ShippedDir([System.Runtime.CompilerServices.CallerFilePath] string source = "")
		{
			// Searches upward from the test binary's folder first. When that finds nothing it
			// searches from this source file's folder, which the compiler supplies through
			// CallerFilePath.
			return GameServer.ServerSettings.FindAssetsDir(AppContext.BaseDirectory)
				?? GameServer.ServerSettings.FindAssetsDir(Path.GetDirectoryName(source));
		}

		static byte[] Tips(params (int id, string text)[] rows)
		{
			// The file starts with a 4-byte row count, followed by 260-byte rows.
			List<byte> data = new List<byte>(BitConverter.GetBytes(rows.Length));
			foreach ((int id, string text) in rows)
			{
				data.AddRange(BitConverter.GetBytes((short)id));
				// type 4: a tip of the loading screen
				data.AddRange(BitConverter.GetBytes((short)(id == LoadingTipId ? 4 : 0)));
				Put(data, text, 256);
			}
			return data.ToArray();
		}

		/// <summary>
		/// Appends one 482-byte row: five 4-byte values (level, experience needed, then three fixed
		/// values), three 2-byte 10s, a 50-byte name, a 2-byte zero, three empty 30- and 100-byte
		/// text pairs, and seven 2-byte values. The bonus fields are the middle five of those
		/// seven.
		/// </summary>
		static void TeamLevel(List<byte> data, uint lv, uint exp, int pos, int attr1, int value1, int attr2, int value2)
		{
			// The experience needed is the denominator of the profile's "150/600" label and of its
			// 0.25 bar for a level-3 team.
			foreach (uint v in new uint[] { lv, exp, 1000000, 200, 200 }) data.AddRange(BitConverter.GetBytes(v));
			for (int i = 0; i < 3; i++) data.AddRange(BitConverter.GetBytes((ushort)10));
			Put(data, "Level " + lv, 50);
			data.AddRange(BitConverter.GetBytes((ushort)0));
			for (int i = 0; i < 3; i++) { Put(data, "", 30); Put(data, "", 100); }
			foreach (int v in new[] { 0, pos, attr1, value1, attr2, value2, 0 }) data.AddRange(BitConverter.GetBytes((ushort)v));
		}

		/// <summary>
		/// Writes the UTF-8 bytes at the start of a zeroed field of exactly width bytes. Text of
		/// width or more bytes leaves no terminating zero, and text longer than width makes
		/// Array.Copy throw an ArgumentException.
		/// </summary>
		public static void Put(List<byte> row, string text, int width)
		{
			byte[] b = new byte[width];
			byte[] t = Encoding.UTF8.GetBytes(text);
			Array.Copy(t, b, t.Length);
			row.AddRange(b);
		}

		/// <summary>The scene's manager object that every screen looks up, with the prompt box and the
		/// note that the login scene loads at the start.</summary>
		public static DataManager SceneManager()
		{
			// Reuses the scene's manager object if one exists, so repeated calls across tests
			// share a single DataManager.
			GameObject go = GameObject.Find("_SceneManager");
			if (go == null) go = EngineLoop.NewPlaceholder("_SceneManager");
			DataManager dm = go.GetComponent<DataManager>();
			if (dm == null) dm = go.AddComponent<DataManager>();
			foreach (string common in new[] { "CommonPromptBox", "NoteUI" })
			{
				if (!AssetsManager.GetInstance().IsExistUIObjectAsset(common))
				{
					// The bundles load as coroutines, so they only progress while frames run in
					// the loop below.
					dm.StartCoroutine(AssetsManager.LoadAssetBundle(common, "sceneUI/Common/" + common + ".unity3d", true));
				}
			}
			// the main scene's own bundles (its music and button sounds)
			if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_button_1"))
			{
				dm.StartCoroutine(AssetsManager.LoadAssetBundle("MainUI"));
			}
			// Runs at most 20 frames, stopping early once the prompt box, the note and the button
			// sound are all present. If they never appear it returns anyway, and the later finds
			// fail instead.
			for (int i = 0; i < 20 && !(AssetsManager.GetInstance().IsExistUIObjectAsset("CommonPromptBox") && AssetsManager.GetInstance().IsExistUIObjectAsset("NoteUI") && AssetsManager.GetInstance().IsExistAudioClip("sfx_button_1")); i++)
			{
				EngineLoop.Frame();
			}
			return dm;
		}

		/// <summary>A screen as its bundle brings it (the art, a placeholder, with the screen's script)
		/// under an NGUI root of its own, which stands for the scene's art too.</summary>
		public static T Screen<T>(string name) where T : Component
		{
			SceneManager();
			// Each screen gets its own root, so Close can destroy the screen together with any
			// prompt box or note attached under that root.
			GameObject root = EngineLoop.NewPlaceholder("UI Root");
			root.AddComponent<UIRoot>();
			GameObject go = EngineLoop.NewPlaceholder(name);
			go.transform.parent = root.transform;
			return go.AddComponent<T>();
		}

		public static void Close(Component screen)
		{
			// Destroying an object takes effect at the end of a frame, so Close runs one frame to
			// make it happen before the next test.
			UnityEngine.Object.Destroy(NGUITools.GetRoot(screen.gameObject));
			EngineLoop.Frame();
		}

		/// <summary>Runs frames; a script that throws (the engine logs it and goes on) fails the test.</summary>
		public static void Frames(int n = 1)
		{
			// Console.Error is swapped for a synchronized writer because scripts and socket
			// callbacks on other threads can log while the frames run. The finally block restores
			// the old writer even when a frame throws.
			TextWriter old = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(TextWriter.Synchronized(log));
			try { EngineLoop.Run(n); }
			finally { Console.SetError(old); }
			string text = log.ToString();
			int at = text.IndexOf("Exception:");
			// The failure message shows up to 600 characters from the first "Exception:". When
			// there is no exception the message is left empty.
			Assert.True(at < 0, at < 0 ? "" : text.Substring(at, Math.Min(600, text.Length - at)));
		}

		/// <summary>The text of the note (NoteUI) last shown under the root, or null.</summary>
		public static string Note(Transform root)
		{
			string text = null;
			// Every child is scanned and the last matching NoteUI wins, so an older note still
			// under the root does not hide the newest one.
			for (int i = 0; i < root.childCount; i++)
			{
				Transform c = root.GetChild(i);
				if (c.name.StartsWith("NoteUI")) text = c.Find("WindowsBg/TextBoxBg/Label").GetComponent<UILabel>().text;
			}
			return text;
		}

		public static bool HasChild(Transform parent, string prefix)
		{
			for (int i = 0; i < parent.childCount; i++)
				if (parent.GetChild(i).name.StartsWith(prefix)) return true;
			return false;
		}

		/// <summary>The harness's game connection, once the connection of the test before is gone.</summary>
		public static Wire Open()
		{
			// The 100 ms wait lets the previous test's connection finish closing before a new Wire
			// is opened.
			System.Threading.Thread.Sleep(100);
			return new Wire();
		}
	}

	/// <summary>A loopback listener standing for a server the client connects to by itself (the game
	/// server it reconnects to, the account server): it reads the frames the client sends.</summary>
	sealed class Peer : IDisposable
	{
		readonly TcpListener listener;
		Socket socket;

		public Peer()
		{
			// Port 0 lets the system choose a free loopback port, which Port reports so the client
			// can be pointed at it.
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		/// <summary>
		/// True when a connection is waiting to be accepted. The reconnect test uses it to prove
		/// that no dial was made.
		/// </summary>
		public bool Pending { get { return listener.Pending(); } }

		public void Accept()
		{
			// A second Accept replaces the first connection. This is how a retry after a failed
			// reconnect is read.
			if (socket != null) socket.Close();
			socket = listener.AcceptSocket();
			// With a 5-second timeout, a frame the client never sends makes Receive throw and
			// fails the test instead of hanging it.
			socket.ReceiveTimeout = 5000;
		}

		public byte[] Next(GLOBAL_OPCODE expected)
		{
			// The 8-byte header holds a fixed 4-byte marker, a 2-byte length at offset 4 and a
			// 2-byte opcode at offset 6.
			byte[] head = Read(8);
			Assert.Equal(0x12345678, BitConverter.ToInt32(head, 0));
			Assert.Equal((int)expected, (int)BitConverter.ToUInt16(head, 6));
			// The length counts its own 4 header bytes, so a length of 24 yields the 20-byte
			// rename body. A length of 4 yields an empty body, as for the character list request.
			return Read(BitConverter.ToUInt16(head, 4) - 4);
		}

		byte[] Read(int count)
		{
			byte[] data = new byte[count];
			int got = 0;
			while (got < count)
			{
				// Receive may return fewer bytes than asked, so the loop keeps reading until count
				// is met. A return of 0 means the client closed the connection.
				int n = socket.Receive(data, got, count - got, SocketFlags.None);
				if (n == 0) throw new EndOfStreamException();
				got += n;
			}
			return data;
		}

		public void Dispose()
		{
			if (socket != null) socket.Close();
			listener.Stop();
		}
	}

	static class Bytes
	{
		public static string Text(byte[] data, int offset, int width)
		{
			// Decodes the whole fixed-width field and keeps the text before the first zero byte.
			// For example, "BlueHawks" in 20 bytes comes back without its 11 padding zeros.
			return Encoding.UTF8.GetString(data, offset, width).Split('\0')[0];
		}
	}
}

namespace HubJobTests
{
	// ---------------- 6. main window hub ----------------

	[Collection("engine")]
	public class MainHubTests
	{
		/// <summary>A notice push (GC_NOTICE_DATA_P): id, msg id, type, title, content (the server's
		/// line breaks are the two characters \n), repeat period and count.</summary>
		static byte[] Notice(uint id, string msgId, uint type, string title, string content)
		{
			// Field widths are 4, 255, 4, 255 and 3072 bytes, then a repeat period of 60 and a
			// count of 1. Type 1 is listed as news and type 2 runs on the broadcast bar, as the
			// first test shows.
			return new Body().U32(id).Text(msgId, 255).U32(type).Text(title, 255).Text(content, 3072).U32(60).U32(1).ToArray();
		}

		[Fact]
		public void MainSceneShowsTheNewsOnEnteringAndRunsTheBroadcastAcrossTheBar()
		{
			Hub.Tables();
			NewsNoticeManager news;
			using (Wire wire = Hub.Open())
			{
				// The manager is recreated before the replies arrive, so its handlers hold only
				// these two notices.
				NewsNoticeManager.DisposeInstance();
				news = NewsNoticeManager.GetInstance();
				wire.Reply((int)OPCODE.nCG_NOTICE_DATA_P, Notice(7, "n7", 1, "Season opens", "line one\\nline two"));
				wire.Reply((int)OPCODE.nCG_NOTICE_DATA_P, Notice(8, "b8", 2, "Server", "Maintenance at noon"));
			}
			Hub.SceneManager();
			// a new team's guide, which opens over the main window
			GuideDataManager.DisposeInstance();
			GameObject root = EngineLoop.NewPlaceholder("UI Root");
			root.AddComponent<UIRoot>();
			root.AddComponent<MainUIScence>();
			try
			{
				Hub.Frames(20);
				Assert.True(Hub.HasChild(root.transform, "MainWindowUI"));
				Assert.True(Hub.HasChild(root.transform, "NewsNoticeUI"));
				Transform grid = root.transform.Find("NewsNoticeUI/Body/ScrollView/Grid");
				// Only the type-1 notice is listed. The type-2 one goes to the bar instead.
				Assert.Equal(1, grid.childCount);
				Transform item = grid.GetChild(0);
				Assert.Equal("Season opens", item.Find("Title/Label").GetComponent<UILabel>().text);
				// The two characters backslash and n sent by the server become a real line break
				// in the label.
				Assert.Contains("line one\nline two", item.Find("Content").GetComponent<UILabel>().text);
				Assert.False(news.bShowNewsNoticeUI);

				Assert.True(Hub.HasChild(root.transform, "BroadcastBarUI"));
				UILabel bar = root.transform.Find("BroadcastBarUI/Lb_Message").GetComponent<UILabel>();
				Assert.Equal("Maintenance at noon", bar.text);
				Assert.True(news.bShowingBroadcastUI);
				// Over 400 frames the single broadcast finishes its run across the bar, after
				// which the list is empty and both flags are false.
				Hub.Frames(400);
				Assert.Empty(news.broadcastIdList);
				Assert.False(news.bShowingBroadcastUI);
				Assert.False(news.bShowBroadcastUI);
			}
			finally
			{
				UnityEngine.Object.Destroy(root);
				EngineLoop.Frame();
				NewsNoticeManager.DisposeInstance();
				GuideDataManager.DisposeInstance();
			}
		}

		[Fact]
		public void NewsWithAnOpeningBracketLeftOpenInItsTitleIsListed()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				NewsNoticeManager.DisposeInstance();
				NewsNoticeManager.GetInstance();
				// An unclosed "[" would be read as the start of NGUI colour markup. The test
				// checks that the title is still listed and shown unchanged.
				wire.Reply((int)OPCODE.nCG_NOTICE_DATA_P, Notice(9, "n9", 1, "Finals [day 2", "Tip-off at eight"));
			}
			NewsNoticeUI ui = Hub.Screen<NewsNoticeUI>("NewsNoticeUI");
			try
			{
				ui.Show();
				Hub.Frames(30);
				Transform grid = ui.transform.Find("Body/ScrollView/Grid");
				Assert.Equal(1, grid.childCount);
				Assert.Equal("Finals [day 2", grid.GetChild(0).Find("Title/Label").GetComponent<UILabel>().text);
			}
			finally
			{
				Hub.Close(ui);
				NewsNoticeManager.DisposeInstance();
			}
		}

		[Fact]
		public void LoadingScreenShowsALoadingTipAndThenOpensTheNextScene()
		{
			Hub.Tables();
			Hub.SceneManager();
			// what the loading screen's two bundles hold (it loads them untyped)
			EngineLoop.DeclareAsset("loading_background", typeof(Texture2D));
			EngineLoop.DeclareAsset("loading_foreground", typeof(Texture2D));
			// SetLoadName tells the loading screen which scene to open once it finishes.
			LoadingSenceName.GetInstance().SetLoadName("MainUI");
			// not on the way to a match: no match file to read
			StandardDataScript.GetInstance().isLoadWarText = false;
			GameObject loading = EngineLoop.NewPlaceholder("LoadingSence");
			loading.AddComponent<LoadingSence>();
			string tip = null;
			// Runs up to 300 frames. While a LoadingUI root exists its tip label is read each
			// frame, so the last value seen before the scene switches is the one checked.
			for (int i = 0; i < 300 && Application.loadedLevelName != "MainUI"; i++)
			{
				foreach (GameObject root in EngineLoop.GetRoots())
					if (root.name.StartsWith("LoadingUI")) tip = root.transform.Find("Lb_GameRandomTip").GetComponent<UILabel>().text;
				Hub.Frames();
			}
			Assert.Equal("MainUI", Application.loadedLevelName);
			Assert.NotNull(tip);
			// EndsWith is used because the label may put markup or a prefix before the tip text.
			Assert.EndsWith(Hub.LoadingTip, tip);
		}

		[Fact]
		public void NoticeTypeDecidesBetweenNewsBroadcastAndChatAndOtherTypesAreDropped()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				NewsNoticeManager.DisposeInstance();
				ChatSystemManager.DisposeInstance();
				NewsNoticeManager news = NewsNoticeManager.GetInstance();
				try
				{
					// Type 3 goes both to the broadcast list and to chat channel 0. The second
					// notice reuses msg id "s1" and is not added again. Type 5 is dropped from
					// every list.
					wire.Reply((int)OPCODE.nCG_NOTICE_DATA_P, Notice(1, "s1", 3, "System", "Double gold today"));
					wire.Reply((int)OPCODE.nCG_NOTICE_DATA_P, Notice(2, "s1", 3, "System", "a repeat of s1"));
					wire.Reply((int)OPCODE.nCG_NOTICE_DATA_P, Notice(3, "x3", 5, "Other", "not shown"));

					Assert.Empty(news.newsDataList);
					Assert.False(news.bShowNewsNoticeUI);
					Assert.Equal(new List<string> { "s1" }, news.broadcastIdList);
					Assert.Equal("Double gold today", news.GetFirstBroadcastData().notice_content);
					Assert.True(ChatSystemManager.GetInstance().isGetChatMsgReturn);
					List<GC_SEND_CHAT> chat = ChatSystemManager.GetInstance().GetMsgDataListByChannel((ChatSystemUI.ChannelType)0);
					Assert.Contains(chat, c => c.content == "Double gold today" && c.name == "System");
					Assert.DoesNotContain(chat, c => c.content == "not shown");
				}
				finally
				{
					NewsNoticeManager.DisposeInstance();
					ChatSystemManager.DisposeInstance();
				}
			}
		}

		[Fact]
		public void TopBarShowsTheCurrenciesAndLargeSumsInTensOfThousands()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				RoleManager.DisposeInstance();
				RoleManager.getInstance();
				// money, diamonds, honor, soul, evolve, physical, energy, speed-up cards
				Body money = new Body();
				// 12345678 money shows as "1234W": the value is divided by 10000, dropping the
				// remainder, and the "W" text from tip 1018 is added. The smaller sums 250, 90 and
				// 45 are shown as they are.
				foreach (uint v in new uint[] { 12345678, 250, 0, 0, 0, 90, 45, 0 }) money.U32(v);
				wire.Reply((int)OPCODE.nGC_PLAYER_MONEYINFO_P, money.ToArray());
			}
			Hub.SceneManager();
			GameObject bar = EngineLoop.NewPlaceholder("PlayerInfo");
			UIPlayerInfo info = bar.AddComponent<UIPlayerInfo>();
			// The bar's labels are references normally set in its art, so the test fills them from
			// the placeholder's children by path.
			info.lbTeamName = bar.transform.Find("NameAndLevel/lbTeamName").GetComponent<UILabel>();
			info.lbTeamLv = bar.transform.Find("NameAndLevel/lbTeamLv").GetComponent<UILabel>();
			info.lbVipLv = bar.transform.Find("NameAndLevel/lbVipLv").GetComponent<UILabel>();
			info.lbMoney = bar.transform.Find("lbMoney").GetComponent<UILabel>();
			info.lbTreasure = bar.transform.Find("lbTreasure").GetComponent<UILabel>();
			info.lbPower = bar.transform.Find("lbPower").GetComponent<UILabel>();
			info.lbEnergy = bar.transform.Find("lbEnergy").GetComponent<UILabel>();
			info.pbTeamExp = bar.transform.Find("pbTeamExp").GetComponent<UIProgressBar>();
			info.teamValueParent = bar.transform.Find("teamValueParent");
			try
			{
				Hub.Frames(2);
				Assert.Equal("1234W", info.lbMoney.text);
				Assert.Equal("250", info.lbTreasure.text);
				Assert.Equal("90", info.lbPower.text);
				Assert.Equal("45", info.lbEnergy.text);
			}
			finally
			{
				UnityEngine.Object.Destroy(bar);
				EngineLoop.Frame();
				RoleManager.DisposeInstance();
			}
		}

		[Fact]
		public void ClubButtonAndChatIconWaitForGroupLevelTwenty()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				RoleManager.DisposeInstance();
				// a team past every guide: no guide window opens over the main window
				GuideDataManager.DisposeInstance();
				// A ServerBigId of 0 marks a team past every guide, so no guide window covers the
				// buttons being checked.
				GuideDataManager.GetInstance().ServerBigId = 0;
				foreach (uint lv in new uint[] { 19, 20 })
				{
					// Levels 19 and 20 sit on either side of the unlock. The club button and the
					// chat icon must be inactive at 19 and active at 20.
					RoleManager.getInstance().SetGroupLv(lv, false);
					MainWindowUI ui = Hub.Screen<MainWindowUI>("MainWindowUI");
					try
					{
						// The chat icon is switched off before Show, so a true result at level 20
						// proves that Show itself turned it on.
						ui.transform.Find("MainInform/Menu_ChatSystem").gameObject.SetActive(false);
						ui.Show();
						Assert.Equal(lv >= 20, ui.transform.Find("ScrollView/UIGrid/MainUI_Button_List/Button_005").gameObject.activeSelf);
						Assert.Equal(lv >= 20, ui.transform.Find("MainInform/Menu_ChatSystem").gameObject.activeSelf);
					}
					finally
					{
						Hub.Close(ui);
					}
				}
				RoleManager.DisposeInstance();
				GuideDataManager.DisposeInstance();
			}
		}
	}
}

namespace HubJobTests
{
	// ---------------- 7. team rename, system settings ----------------

	[Collection("engine")]
	public class TeamSettingsTests
	{
		[Fact]
		public void TeamProfileShowsLevelExperienceAndThePositionBonusesOfEveryLevelReached()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				RoleManager.DisposeInstance();
				RoleManager.getInstance().m_userInfo.RoleName = "RedFox";
				// team level 3 with 150 experience
				wire.Reply((int)OPCODE.nCG_ADD_TEAMVALUE, new Body().I8(3).U32(150).ToArray());
				TeamSurveyUI ui = Hub.Screen<TeamSurveyUI>("TeamSurveyUI");
				Transform root = NGUITools.GetRoot(ui.gameObject).transform;
				// the labels are references set in the window's art
				foreach (System.Reflection.FieldInfo f in typeof(TeamSurveyUI).GetFields())
				{
					if (f.FieldType == typeof(UILabel)) f.SetValue(ui, ui.transform.Find(f.Name).GetComponent<UILabel>());
					if (f.FieldType == typeof(UIProgressBar)) f.SetValue(ui, ui.transform.Find(f.Name).GetComponent<UIProgressBar>());
				}
				try
				{
					ui.Show(root);
					Assert.Equal("RedFox", ui.lb_name.text);
					Assert.Equal("3", ui.lb_level.text);
					Assert.Equal("150/600", ui.lb_exp.text);
					Assert.Equal(0.25f, ui.progressBar_exp.value, 3);
					// levels 1 and 2 both add to the point guard's attribute 5; level 4 is not reached
					Assert.Equal(new[] { "5", "1", "6", "2", "0", "0" },
						new[] { ui.lb_pg_attr1.text, ui.lb_pg_attr2.text, ui.lb_c_attr1.text, ui.lb_c_attr2.text, ui.lb_sg_attr1.text, ui.lb_sf_attr1.text });
				}
				finally
				{
					UnityEngine.Object.Destroy(root.gameObject);
					EngineLoop.Frame();
					RoleManager.DisposeInstance();
				}
			}
		}

		[Fact]
		public void TeamProfileAddsALevelsSecondBonusToTheEntryOfAnEarlierLevel()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				RoleManager.DisposeInstance();
				RoleManager.getInstance();
				// team level 4: it adds 50 to the point guard's attributes 5 and 7, which level 1 began
				wire.Reply((int)OPCODE.nCG_ADD_TEAMVALUE, new Body().I8(4).U32(0).ToArray());
				TeamSurveyUI ui = Hub.Screen<TeamSurveyUI>("TeamSurveyUI");
				Transform root = NGUITools.GetRoot(ui.gameObject).transform;
				foreach (System.Reflection.FieldInfo f in typeof(TeamSurveyUI).GetFields())
				{
					if (f.FieldType == typeof(UILabel)) f.SetValue(ui, ui.transform.Find(f.Name).GetComponent<UILabel>());
					if (f.FieldType == typeof(UIProgressBar)) f.SetValue(ui, ui.transform.Find(f.Name).GetComponent<UIProgressBar>());
				}
				try
				{
					ui.Show(root);
					// 55 is level 1's 2, level 2's 3 and level 4's 50 on position 1's attribute 5.
					// 51 is level 1's 1 and level 4's 50 on attribute 7.
					Assert.Equal(new[] { "55", "51" }, new[] { ui.lb_pg_attr1.text, ui.lb_pg_attr2.text });
				}
				finally
				{
					UnityEngine.Object.Destroy(root.gameObject);
					EngineLoop.Frame();
					RoleManager.DisposeInstance();
				}
			}
		}

		[Fact]
		public void HandbookCountsEachOwnedPlayerModelOnceAgainstTheWholeTable()
		{
			Hub.Tables();
			// the table: players 2001-2004
			const int total = 4;
			// Both players are in the table's four rows. Three owned rows hold two distinct
			// models, so the handbook shows "2/4".
			const uint guard = 2001, center = 2003;
			using (Wire wire = Hub.Open())
			{
				RoleManager.DisposeInstance();
				RoleManager.getInstance();
				EquipSystemMgr.DisposeInstance();
				// two copies of one player and another: guid, model, level, 9 attributes, then 60, star, lock
				Body players = new Body().I32(3);
				foreach ((long guid, uint model) in new[] { (11L, guard), (12L, guard), (13L, center) })
				{
					players.I64(guid).U32(model).I8(5);
					for (int i = 0; i < 9; i++) players.F32(10);
					players.I16(60).I8(0).I8(0);
				}
				wire.Reply((int)OPCODE.nGC_ALL_PLAYERINFO_P, players.ToArray());
				HandbookDataManager.DisposeInstance();
				HandbookSystemUI ui = Hub.Screen<HandbookSystemUI>("HandbookSystemUI");
				try
				{
					ui.Show();
					Assert.Equal("2/" + total, ui.transform.Find("Windows_Bg/BtnList/Btn_Player/ProgressBg/Value_Progress").GetComponent<UILabel>().text);
					// The bar value is 2 divided by 4, checked to four decimal places.
					Assert.Equal(2f / total, ui.transform.Find("Windows_Bg/BtnList/Btn_Player/ProgressBg").GetComponent<UIProgressBar>().value, 4);
				}
				finally
				{
					Hub.Close(ui);
					RoleManager.DisposeInstance();
					HandbookDataManager.DisposeInstance();
				}
			}
		}

		/// <summary>
		/// The bag is reset first. A count of 0 leaves no card in it at all, instead of a
		/// zero-count entry.
		/// </summary>
		static void RenameCards(uint count)
		{
			EquipSystemMgr.DisposeInstance();
			if (count > 0)
			{
				Gc_Item_Add card = new Gc_Item_Add();
				card.ItemGuid = 55;
				card.ItemID = 10104;
				card.bNum = count;
				EquipSystemMgr.GetInstance().AddBagListItem(card);
			}
		}

		static void TypeName(TeamRenameUI ui, string name)
		{
			// The label is set directly instead of through the input field, so the screen reads
			// whatever text the label holds.
			ui.transform.Find("Tex_TeamName/Input/LabelAccount").GetComponent<UILabel>().text = name;
		}

		[Fact]
		public void RenameSendsTheNameAndTheServersAnswerRenamesTheTeam()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				RenameCards(1);
				RoleManager.DisposeInstance();
				TeamRenameUI ui = Hub.Screen<TeamRenameUI>("TeamRenameUI");
				Transform root = NGUITools.GetRoot(ui.gameObject).transform;
				try
				{
					ui.Show();
					Assert.Contains("1/1", ui.transform.Find("Btn_Confirm/Cost/label_money").GetComponent<UILabel>().text);
					TypeName(ui, "BlueHawks");
					ui.ButtonClick("Btn_Confirm");
					byte[] body = wire.Next(GLOBAL_OPCODE.CG_CHANGE_NAME_P);
					// The name is sent in a fixed 20-byte field, the whole body.
					Assert.Equal(20, body.Length);
					Assert.Equal("BlueHawks", Bytes.Text(body, 0, 20));

					// The reply is a 4-byte result of 0 followed by the name in 20 bytes. It
					// renames the team, shows tip 2037 with the name filled in, updates the main
					// window's profile title and closes the rename window.
					wire.Reply((int)OPCODE.nGC_RECV_PLAYER_NAME, new Body().U32(0).Text("BlueHawks", 20).ToArray());
					Hub.Frames(2);
					Assert.Equal("BlueHawks", RoleManager.getInstance().GetCurTeamName());
					Assert.Equal("[000000]renamed to BlueHawks", Hub.Note(root));
					Assert.Equal("BlueHawks", root.Find("MainWindowUI/TeamSurveyUI/Title/Lb_Name").GetComponent<UILabel>().text);
					Assert.False(Hub.HasChild(root, "TeamRenameUI"));
				}
				finally
				{
					UnityEngine.Object.Destroy(root.gameObject);
					EngineLoop.Frame();
					EquipSystemMgr.DisposeInstance();
					RoleManager.DisposeInstance();
				}
			}
		}

		[Fact]
		public void RenameIsRefusedWithoutACardOrForABadNameBeforeAnythingIsSent()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				RenameCards(0);
				TeamRenameUI ui = Hub.Screen<TeamRenameUI>("TeamRenameUI");
				Transform root = NGUITools.GetRoot(ui.gameObject).transform;
				try
				{
					ui.Show();
					Assert.Contains("0/1", ui.transform.Find("Btn_Confirm/Cost/label_money").GetComponent<UILabel>().text);
					TypeName(ui, "BlueHawks");
					ui.ButtonClick("Btn_Confirm");
					// With no card, a prompt box opens and nothing is sent. This is shown later
					// when the first frame read is the good name's.
					Assert.True(Hub.HasChild(root, "CommonPromptBox"));

					RenameCards(1);
					TypeName(ui, "A");
					ui.ButtonClick("Btn_Confirm");
					// "A" is refused by length with tip 25013, and "darn it all" by the word table
					// with tip 2092. Both happen on the client.
					Assert.Equal("[000000]bad name", Hub.Note(root));
					TypeName(ui, "darn it all");
					ui.ButtonClick("Btn_Confirm");
					Assert.Equal("[000000]bad word", Hub.Note(root));

					// the first frame the client sends is the good name's
					TypeName(ui, "RedFoxes");
					ui.ButtonClick("Btn_Confirm");
					Assert.Equal("RedFoxes", Bytes.Text(wire.Next(GLOBAL_OPCODE.CG_CHANGE_NAME_P), 0, 20));
				}
				finally
				{
					UnityEngine.Object.Destroy(root.gameObject);
					EngineLoop.Frame();
					EquipSystemMgr.DisposeInstance();
				}
			}
		}

		[Fact]
		public void RenameRefusedByTheServerShowsItsErrorAndKeepsTheName()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				RenameCards(1);
				RoleManager.DisposeInstance();
				RoleManager.getInstance().m_userInfo.RoleName = "OldName";
				TeamRenameUI ui = Hub.Screen<TeamRenameUI>("TeamRenameUI");
				Transform root = NGUITools.GetRoot(ui.gameObject).transform;
				try
				{
					ui.Show();
					TypeName(ui, "BlueHawks");
					ui.ButtonClick("Btn_Confirm");
					wire.Next(GLOBAL_OPCODE.CG_CHANGE_NAME_P);
					// A nonzero result of 4001 shows tip 4001 as a note. The name stays as it was
					// and the window remains open.
					wire.Reply((int)OPCODE.nGC_RECV_PLAYER_NAME, new Body().U32(4001).ToArray());
					Hub.Frames(2);
					Assert.Equal("[000000]name taken", Hub.Note(root));
					Assert.Equal("OldName", RoleManager.getInstance().GetCurTeamName());
					Assert.True(Hub.HasChild(root, "TeamRenameUI"));
				}
				finally
				{
					UnityEngine.Object.Destroy(root.gameObject);
					EngineLoop.Frame();
					EquipSystemMgr.DisposeInstance();
					RoleManager.DisposeInstance();
				}
			}
		}

		/// <summary>The settings window as the manager opens it: the switches are references set in
		/// the window's art, the labels and switch states are set once its scale-in has run.</summary>
		static SystemSettingUI Settings()
		{
			SystemSettingUI ui = Hub.Screen<SystemSettingUI>("SystemSettingUI");
			ui.btn_Music = ui.transform.Find("Music/Btn_Music");
			ui.btn_SoundEffect = ui.transform.Find("SoundEffect/Btn_SoundEffect");
			// the switches' slides wait in the art until a tap plays them
			ui.btn_Music.GetComponent<TweenPosition>().enabled = false;
			ui.btn_SoundEffect.GetComponent<TweenPosition>().enabled = false;
			ui.Show(GameObject.Find("_SceneManager"));
			// 30 frames let the window's scale-in finish, which sets the labels and switch states.
			Hub.Frames(30);
			return ui;
		}

		[Fact]
		public void MusicSwitchIsSavedAndTakesOneTapPerSlide()
		{
			Hub.Tables();
			bool music = GlobalSetting.isMusicOn;
			GlobalSetting.isMusicOn = true;
			SystemSettingUI ui = Settings();
			// the scene's music, as the main scene starts it
			Transform root = NGUITools.GetRoot(ui.gameObject).transform;
			// Playing the music on the root gives it the AudioSource that the switch enables and
			// disables.
			UnityHelp.PlaySound(root, "bgm_main", true, true, true);
			AudioSource bgm = root.GetComponent<AudioSource>();
			try
			{
				ui.ButtonClick("Btn_Music");
				Assert.False(GlobalSetting.isMusicOn);
				Assert.Equal(0, PlayerPrefs.GetInt("isMusicOn"));
				Assert.False(bgm.enabled);
				// a tap while the switch still slides is ignored
				ui.ButtonClick("Btn_Music");
				Assert.False(GlobalSetting.isMusicOn);
				Hub.Frames(10);
				ui.ButtonClick("Btn_Music");
				Assert.True(GlobalSetting.isMusicOn);
				Assert.Equal(1, PlayerPrefs.GetInt("isMusicOn"));
				Assert.True(bgm.enabled);
			}
			finally
			{
				Hub.Close(ui);
				GlobalSetting.isMusicOn = music;
			}
		}

		[Fact]
		public void GiftCodeIsSentInTheChannelLayoutAndTheRewardIsShown()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				SystemSettingUI ui = Settings();
				Transform root = NGUITools.GetRoot(ui.gameObject).transform;
				try
				{
					// The spaces around the code are trimmed before sending, so only "GIFT42" goes
					// out.
					ui.transform.Find("GiftExchangeUI/InputArea/Input/CodeText").GetComponent<UILabel>().text = " GIFT42 ";
					ui.ButtonClick("Btn_Exchange");
					// channel, code, distribution key: each a 2-byte length and its bytes
					byte[] body = wire.Next(GLOBAL_OPCODE.CG_EXCHANGE_CODE_P);
					// Each field is a 2-byte length and its bytes: 12 bytes of channel, 8 of code,
					// 9 of key, 29 in all. The exchange button's collider stays off until the
					// reply comes.
					Assert.Equal(new Body().I16(10).Text("sfplatform", 10).I16(6).Text("GIFT42", 6).I16(7).Text("android", 7).ToArray(), body);
					Assert.False(ui.transform.Find("GiftExchangeUI/Btn_Exchange").GetComponent<BoxCollider>().enabled);

					// two goods: type, id, count
					wire.Reply((int)OPCODE.nCG_GIFT_EXCHANGECODE, new Body().U32(0).U32(2).I8(1).U32(30001).I32(100).I8(2).U32(10104).I32(1).ToArray());
					Hub.Frames(2);
					Assert.Equal(new[] { 30001u, 10104u }, ui.itemList.ConvertAll(g => g.goods_id).ToArray());
					Assert.Equal(new[] { 100, 1 }, ui.itemList.ConvertAll(g => g.goods_num).ToArray());
					Assert.True(Hub.HasChild(root, "CommonPromptBox"));
					Assert.True(ui.transform.Find("GiftExchangeUI/Btn_Exchange").GetComponent<BoxCollider>().enabled);
				}
				finally
				{
					Hub.Close(ui);
				}
			}
		}

		[Fact]
		public void ReLoginClosesBothLinksAndGoesBackToTheLoginSceneThroughLoading()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				SystemSettingUI ui = Settings();
				NetWorkManager net = NetWorkManager.GetInstance();
				try
				{
					ui.ButtonClick("Btn_ReLogin");
					Assert.True(Hub.HasChild(ui.transform, "CommonPromptBox"));
					// Tag 10 is the re-login prompt. DETERMINE closes the box and keeps the links.
					// CANCLE closes both links, marks the logout and points loading at the Login
					// scene.
					ui.PromptBoxResponse(10, PROMPTBOXTAG.DETERMINE);
					Assert.True(net.GetServerConnectState());

					ui.PromptBoxResponse(10, PROMPTBOXTAG.CANCLE);
					Assert.False(net.GetServerConnectState());
					Assert.False(net.GetGlobalConnectState());
					Assert.True(GlobalSetting.isLogouting);
					Assert.Equal("Login", LoadingSenceName.GetInstance().GetLoadName());
					// The switch to the loading scene happens on the next frame, not inside the
					// button handler.
					EngineLoop.Frame();
					Assert.Equal("LoadingSence", Application.loadedLevelName);
				}
				finally
				{
					GlobalSetting.isLogouting = false;
					if (ui != null) Hub.Close(ui);
				}
			}
		}

		[Fact]
		public void BackKeyAsksOnceAndQuitsOnlyOnTheQuitButton()
		{
			Hub.Tables();
			DataManager dm = Hub.SceneManager();
			GameObject root = null;
			try
			{
				Application.LoadLevel("MainUI");
				EngineLoop.Frame();
				root = EngineLoop.NewPlaceholder("UI Root");
				root.AddComponent<UIRoot>();
				// Escape is pressed twice over two frames. Only one CommonPromptBox must exist,
				// since the open box stops a second one.
				Input.PressKey(KeyCode.Escape);
				Hub.Frames();
				Input.PressKey(KeyCode.Escape);
				Hub.Frames();
				int boxes = 0;
				for (int i = 0; i < root.transform.childCount; i++)
					if (root.transform.GetChild(i).name.StartsWith("CommonPromptBox")) boxes++;
				Assert.Equal(1, boxes);

				// Tag 99 is the quit prompt. DETERMINE only closes it and clears the open flag.
				// CANCLE requests the quit.
				dm.PromptBoxResponse(99, PROMPTBOXTAG.DETERMINE);
				Assert.False(GlobalSetting.isExitGameBoxOpend);
				Assert.False(Application.isQuitRequested);
				dm.PromptBoxResponse(99, PROMPTBOXTAG.CANCLE);
				Assert.True(Application.isQuitRequested);
			}
			finally
			{
				GlobalSetting.isExitGameBoxOpend = false;
				if (root != null) UnityEngine.Object.Destroy(root);
				EngineLoop.Frame();
			}
		}

		[Fact]
		public void GiftCodeThatIsBlankOrRefusedShowsTheNote()
		{
			Hub.Tables();
			using (Wire wire = Hub.Open())
			{
				SystemSettingUI ui = Settings();
				Transform root = NGUITools.GetRoot(ui.gameObject).transform;
				UILabel code = ui.transform.Find("GiftExchangeUI/InputArea/Input/CodeText").GetComponent<UILabel>();
				try
				{
					// A code of only spaces trims to nothing and shows tip 14102 without sending
					// anything.
					code.text = "   ";
					ui.ButtonClick("Btn_Exchange");
					Assert.Equal("[000000]bad code", Hub.Note(root));

					code.text = "USED1";
					ui.ButtonClick("Btn_Exchange");
					// The code begins at offset 14, after the 2-byte channel length, the 10-byte
					// channel and the code's own 2-byte length. "USED1" takes 5 bytes.
					Assert.Equal("USED1", Bytes.Text(wire.Next(GLOBAL_OPCODE.CG_EXCHANGE_CODE_P), 14, 5));
					// The first note is removed so that Note can only find the one raised by the
					// refusal.
					UnityEngine.Object.Destroy(root.Find("NoteUI(Clone)").gameObject);
					EngineLoop.Frame();
					// A result of 3 shows the same tip, opens no reward box and turns the exchange
					// button back on.
					wire.Reply((int)OPCODE.nCG_GIFT_EXCHANGECODE, new Body().U32(3).ToArray());
					Hub.Frames(2);
					Assert.Equal("[000000]bad code", Hub.Note(root));
					Assert.False(Hub.HasChild(root, "CommonPromptBox"));
					Assert.True(ui.transform.Find("GiftExchangeUI/Btn_Exchange").GetComponent<BoxCollider>().enabled);
				}
				finally
				{
					Hub.Close(ui);
				}
			}
		}
	}
}

namespace HubJobTests
{
	// ---------------- 36. reconnect after a network drop ----------------

	[Collection("engine")]
	public class ReconnectTests
	{
		/// <summary>The reconnect component of a (non-login) scene, with the game server it goes back
		/// to remembered in the player's settings, as the log-in left it.</summary>
		static ReConnectServerUI Reconnector(Peer server)
		{
			Hub.Tables();
			// The server address and port saved in PlayerPrefs are where a reconnect dials, so the
			// client reaches the Peer.
			PlayerPrefs.SetString("serverIp", "127.0.0.1");
			PlayerPrefs.SetInt("serverPort", server.Port);
			ReConnectServerUI ui = Hub.Screen<ReConnectServerUI>("ReConnect");
			Hub.Frames();
			return ui;
		}

		/// <summary>The link drops: the game socket dies (its pending read ends with it, on a pool
		/// thread), and the client is to reconnect at once, as on resuming with no link.</summary>
		static void Drop(NetWorkManager net)
		{
			// Closing the game socket ends its pending read on a pool thread. The 100 ms wait lets
			// that callback finish before reconnecting is requested.
			net.DisGameServerConnect(0);
			System.Threading.Thread.Sleep(100);
			net.isStartReConnectImmediately = true;
		}

		static void Clean(ReConnectServerUI ui)
		{
			// Every reconnect flag and the heartbeat time are reset, so the next test's
			// NetWorkManager does not start halfway through a reconnect.
			Hub.Close(ui);
			NetWorkManager net = NetWorkManager.GetInstance();
			net.DisGameServerConnect(0);
			net.isReConnecting = false;
			net.isReConnectActive = false;
			net.isStartReConnectImmediately = false;
			net.canReupdateFunctionUI = false;
			net.heartbeatTime = 0;
			LoginDataManager.getInstance().isReConnectState = false;
		}

		/// <summary>The character list reply (GC_CHARACTER_LIST_RESP) with one team.</summary>
		static byte[] OneTeam(long guid)
		{
			// A 4-byte count of 1, an 8-byte guid, a 20-byte name, a 4-byte value and a 2-byte
			// value.
			return new Body().I32(1).I64(guid).Text("RedFox", 20).U32(12).I16(0).ToArray();
		}

		[Fact]
		public void DroppedLinkLogsBackIntoTheGameServerAndTheSameTeam()
		{
			using (Wire wire = Hub.Open())
			using (Peer server = new Peer())
			{
				AccountInfo.GetInstance().AccountID = 4321;
				AccountInfo.GetInstance().IRoleID = 77;
				ReConnectServerUI ui = Reconnector(server);
				NetWorkManager net = NetWorkManager.GetInstance();
				try
				{
					Drop(net);
					Hub.Frames();
					Assert.True(net.isReConnecting);
					server.Accept();
					byte[] login = server.Next(GLOBAL_OPCODE.CG_ACCOUNT_LOGIN_GS);
					// The reconnect login carries the account id as a 4-byte value at offset 192.
					// The test expects the byte at 196 to be 1.
					Assert.Equal(4321u, BitConverter.ToUInt32(login, 192));
					Assert.Equal(1, login[196]);

					// Replies are fed straight into MsgProc because the Peer only reads. Each
					// reply makes the client send the next request: first an empty character list
					// request, then the character login with guid 77.
					net.MsgProc((short)GLOBAL_OPCODE.GC_ACCOUNT_LOGIN_GS_RESP, new byte[] { 1 });
					Assert.Empty(server.Next(GLOBAL_OPCODE.CG_CHARACTER_LIST));
					net.MsgProc((short)GLOBAL_OPCODE.GC_CHARACTER_LIST_RESP, OneTeam(77));
					byte[] character = server.Next(GLOBAL_OPCODE.CG_CHARACTER_LOGIN);
					Assert.Equal(77L, BitConverter.ToInt64(character, 0));
					// After the team logs back in, canReupdateFunctionUI is set, and one more
					// frame clears both reconnect flags without opening a prompt.
					Assert.True(net.canReupdateFunctionUI);

					Hub.Frames();
					Assert.False(net.isReConnecting);
					Assert.False(net.isReConnectActive);
					Assert.False(Hub.HasChild(ui.transform, "CommonPromptBox"));
				}
				finally
				{
					Clean(ui);
				}
			}
		}

		[Fact]
		public void AReadOfTheClosedSocketEndingAfterTheNewConnectionLeavesItOpen()
		{
			using (Wire wire = Hub.Open())
			{
				NetWorkManager net = NetWorkManager.GetInstance();
				TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				Socket old = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				old.Connect((IPEndPoint)listener.LocalEndpoint);
				// A read begun on a socket that is then closed completes late. Passing it to the
				// client's callback copies a stale read finishing after a new connection, which
				// must leave the current game connection up.
				IAsyncResult read = old.BeginReceive(new byte[16], 0, 16, 0, null, old);
				old.Close();
				read.AsyncWaitHandle.WaitOne(1000);
				net.ReceiveGameServerCallBack(read);
				listener.Stop();
				Assert.True(net.GetServerConnectState());
			}
		}

		[Fact]
		public void TeamMissingOnTheServerFailsTheReconnectAndTheNextDropAsksThePlayer()
		{
			using (Wire wire = Hub.Open())
			using (Peer server = new Peer())
			{
				AccountInfo.GetInstance().IRoleID = 77;
				ReConnectServerUI ui = Reconnector(server);
				NetWorkManager net = NetWorkManager.GetInstance();
				try
				{
					Drop(net);
					Hub.Frames();
					server.Accept();
					server.Next(GLOBAL_OPCODE.CG_ACCOUNT_LOGIN_GS);
					net.MsgProc((short)GLOBAL_OPCODE.GC_ACCOUNT_LOGIN_GS_RESP, new byte[] { 1 });
					server.Next(GLOBAL_OPCODE.CG_CHARACTER_LIST);
					// Guid 78 does not match IRoleID 77, so no character login is sent and the
					// reconnect ends without canReupdateFunctionUI.
					net.MsgProc((short)GLOBAL_OPCODE.GC_CHARACTER_LIST_RESP, OneTeam(78));
					Hub.Frames();
					Assert.False(net.isReConnecting);
					Assert.False(net.canReupdateFunctionUI);

					// the next drop asks first: no connection is tried
					net.isStartReConnectImmediately = true;
					Hub.Frames();
					Assert.True(net.isReConnecting);
					System.Threading.Thread.Sleep(100);
					Assert.False(server.Pending);
					Assert.True(Hub.HasChild(ui.transform, "CommonPromptBox"));

					// "retry" connects again
					ui.PromptBoxResponse((short)ReConnectBackMsg.CHOICE_MSG, PROMPTBOXTAG.DETERMINE);
					server.Accept();
					Assert.Equal(1, server.Next(GLOBAL_OPCODE.CG_ACCOUNT_LOGIN_GS)[196]);
				}
				finally
				{
					Clean(ui);
				}
			}
		}
	}
}

namespace HubJobTests
{
	// ---------------- 3. platform SDK log-ins ----------------

	[Collection("engine")]
	public class PlatformLoginTests
	{
		/// <summary>The account server link to a listener of the test's own; what it sent is read
		/// there.</summary>
		static void WithAccountServer(Action<Peer> run)
		{
			// The global address and port are saved here and restored in finally, since other
			// tests read them.
			string ip = GlobalSetting.server_ip_address;
			int port = GlobalSetting.server_port;
			using (Wire wire = Hub.Open())
			using (Peer account = new Peer())
			{
				Hub.Tables();
				GlobalSetting.server_ip_address = "127.0.0.1";
				GlobalSetting.server_port = account.Port;
				LoginDataManager login = LoginDataManager.getInstance();
				login.ReSetLoginTag();
				login.bBlocklayerIsVisiable = false;
				GameObject root = EngineLoop.NewPlaceholder("UI Root");
				root.AddComponent<UIRoot>();
				try
				{
					// The client must connect to the listener before Accept, or Accept blocks
					// until something dials in.
					Assert.True(NetWorkManager.GetInstance().ConnectGlobalServer());
					account.Accept();
					run(account);
				}
				finally
				{
					UnityEngine.Object.Destroy(root);
					EngineLoop.Frame();
					NetWorkManager.GetInstance().DisGlobalServerConnect(0);
					login.ReSetLoginTag();
					login.bBlocklayerIsVisiable = false;
					GlobalSetting.server_ip_address = ip;
					GlobalSetting.server_port = port;
				}
			}
		}

		/// <summary>The account login body (CL_ACCOUNT_LOGIN): account, password, three bytes
		/// (platform, language, SDK), product code, channel; the strings each with a 2-byte length.</summary>
		static string[] LoginStrings(byte[] body)
		{
			List<string> parts = new List<string>();
			int at = 0;
			for (int i = 0; i < 4; i++)
			{
				// Each string has a 2-byte length. After the password (i == 1) three single bytes
				// are skipped. The final check that at equals the body length proves nothing
				// follows the channel.
				int len = BitConverter.ToInt16(body, at);
				parts.Add(Encoding.UTF8.GetString(body, at + 2, len));
				at += 2 + len;
				if (i == 1) at += 3;
			}
			Assert.Equal(body.Length, at);
			return parts.ToArray();
		}

		[Fact]
		public void SFPlatformLoginSendsTheSdkUserAndSessionToTheAccountServer()
		{
			WithAccountServer(account =>
			{
				SFPlatformSDK sdk = Hub.SceneManager().gameObject.AddComponent<SFPlatformSDK>();
				try
				{
					// The SDK's login string is split on "|" into name, user id and session. The
					// id and session become account and password, and the name becomes the account
					// name.
					sdk.SetLoginInfo("Nick|uid-900|sess-abc");
					Hub.Frames(3);
					Assert.Equal(new[] { "uid-900", "sess-abc", "", "sfplatform" }, LoginStrings(account.Next(GLOBAL_OPCODE.CL_ACCOUNT_LOGIN)));
					Assert.Equal("Nick", LoginDataManager.getInstance().s_AccountName);
					Assert.True(LoginDataManager.getInstance().bBlocklayerIsVisiable);
					Assert.True(sdk.isUserLoginIn());
				}
				finally
				{
					UnityEngine.Object.Destroy(sdk);
					EngineLoop.Frame();
				}
			});
		}

		[Fact]
		public void KitLoginCallbackLogsInOnlyOnSuccessWithTheKitsTokenAndCp()
		{
			WithAccountServer(account =>
			{
				GameObject kit = EngineLoop.NewPlaceholder("LYSDK");
				// The kit component is looked up by name in the game's assembly and added by type.
				kit.AddComponent(typeof(LoginDataManager).Assembly.GetType("Asset.LYSDKInvoke"));
				try
				{
					Hub.Frames();
					// Braces are doubled for string.Format, so only status is filled in. Status -1
					// sends nothing, status 1 logs in with the kit's user id, token and cp.
					string json = "{{\"message\":\"m\",\"loginUserId\":\"ly-1\",\"loginOpenId\":\"o-1\",\"loginAuthToken\":\"tok-9\",\"loginUserName\":\"Lee\",\"status\":{0},\"loginServerId\":\"1\",\"cp\":\"cp7\"}}";
					kit.SendMessage("LoginCallBack", string.Format(json, -1));
					Hub.Frames();
					kit.SendMessage("LoginCallBack", string.Format(json, 1));
					Assert.Equal(new[] { "ly-1", "tok-9", "", "cp7" }, LoginStrings(account.Next(GLOBAL_OPCODE.CL_ACCOUNT_LOGIN)));
					Assert.Equal("Lee", LoginDataManager.getInstance().s_AccountName);
				}
				finally
				{
					UnityEngine.Object.Destroy(kit);
					EngineLoop.Frame();
				}
			});
		}

		[Fact]
		public void KitExitAndLogoutClearTheReportsAndLeaveOnlyOnSuccess()
		{
			Hub.Tables();
			Hub.SceneManager();
			// isQuitRequested is set through reflection so each run starts and ends with it false.
			System.Reflection.PropertyInfo quit = typeof(Application).GetProperty("isQuitRequested");
			quit.SetValue(null, false);
			GameObject kit = EngineLoop.NewPlaceholder("LYSDK");
			kit.AddComponent(typeof(LoginDataManager).Assembly.GetType("Asset.LYSDKInvoke"));
			LoginDataManager login = LoginDataManager.getInstance();
			try
			{
				Hub.Frames();
				login.IsSetAccount = login.IsGetRole = true;
				// Status 0 on either callback leaves both report flags, the quit request and the
				// logout flag untouched.
				kit.SendMessage("ExitGameCallBack", "{\"status\":0,\"message\":\"stay\"}");
				kit.SendMessage("LogoutCallBack", "{\"status\":0,\"message\":\"stay\"}");
				Assert.True(login.IsSetAccount && login.IsGetRole);
				Assert.False(Application.isQuitRequested);
				Assert.False(GlobalSetting.isLogouting);

				// Status 1 on exit clears both flags and requests the quit. Status 1 on logout
				// clears them again and points loading at the Login scene, which opens on the next
				// frame.
				kit.SendMessage("ExitGameCallBack", "{\"status\":1,\"message\":\"exit\"}");
				Assert.False(login.IsSetAccount || login.IsGetRole);
				Assert.True(Application.isQuitRequested);

				login.IsSetAccount = login.IsGetRole = true;
				kit.SendMessage("LogoutCallBack", "{\"status\":1,\"message\":\"logout\"}");
				Assert.False(login.IsSetAccount || login.IsGetRole);
				Assert.True(GlobalSetting.isLogouting);
				Assert.Equal("Login", LoadingSenceName.GetInstance().GetLoadName());
				EngineLoop.Frame();
				Assert.Equal("LoadingSence", Application.loadedLevelName);
			}
			finally
			{
				quit.SetValue(null, false);
				GlobalSetting.isLogouting = false;
				UnityEngine.Object.Destroy(kit);
				EngineLoop.Frame();
			}
		}
	}
}

namespace HubJobTests
{
	// ---------------- 1. resource version check and hot update ----------------

	[Collection("engine")]
	public class ResourceUpdateTests
	{
		/// <summary>Runs the login scene from its start against the server stand-in, on a copy of
		/// the shipped files (changed by <paramref name="ship"/>) and an empty data folder.</summary>
		static void RunLoginScene(int resourcePatch, Action<string> ship, Action<GameObject, string> check)
		{
			string shipped = Hub.ShippedDir();
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-update-" + Guid.NewGuid().ToString("N"));
			string streaming = Path.Combine(dir, "streaming");
			string persistent = Path.Combine(dir, "persistent");
			Directory.CreateDirectory(Path.Combine(streaming, "file"));
			Directory.CreateDirectory(persistent);
			// The whole shipped tree is copied, so the ship action can change a file without
			// touching the real assets.
			foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(streaming, Path.GetRelativePath(shipped, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy, true);
			}

			GameServer.ServerSettings settings = new GameServer.ServerSettings();
			settings.AccountPort = 0;
			settings.GamePort = 0;
			// A listener on port 0 finds a free port for the HTTP server. It is stopped at once so
			// the server can bind to that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			settings.HttpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			settings.AssetsDir = shipped;
			settings.ResourcePatch = resourcePatch;
			GameServer.StandInServer server = new GameServer.StandInServer(settings);
			server.Start();

			File.WriteAllText(Path.Combine(streaming, "GlobalSetting.xml"), File.ReadAllText(Path.Combine(shipped, "GlobalSetting.xml"))
				.Replace("http://127.0.0.1:9102/", settings.HttpRoot));
			ship(streaming);
			string ip = GlobalSetting.server_ip_address;
			int port = GlobalSetting.server_port;
			bool reload = AssetsManager.isNeedReLoadAllAssets;
			Application.SetPaths(streaming, persistent);
			Hub.SceneManager();
			// the game's first start: the network manager connects to the account server it is told of
			GlobalSetting.server_ip_address = "127.0.0.1";
			GlobalSetting.server_port = settings.AccountPort;
			NetWorkManager.GetInstance().DisGlobalServerConnect(0);
			NetWorkManager.GetInstance().DisGameServerConnect(0);
			System.Threading.Thread.Sleep(100);
			// The network and login managers are recreated so the login scene starts as on a first
			// launch, with no link and no login state.
			NetWorkManager.DisposeInstance();
			LoginDataManager.DisposeInstance();
			// An empty server version keeps the loop below running until the server's answer
			// arrives.
			GlobalSetting.server_resource_config_version = string.Empty;
			GameObject root = EngineLoop.NewPlaceholder("UI Root");
			root.AddComponent<UIRoot>();
			root.AddComponent<LoginSceneUI>();
			try
			{
				// the frames run on the engine's clock, the answers come over loopback, as slowly as a
				// busy machine serves them
				for (System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 120 && !(GlobalSetting.server_resource_config_version != string.Empty
					&& GlobalSetting.client_resource_config_version == GlobalSetting.server_resource_config_version)
					&& !Hub.HasChild(root.transform, "CommonPromptBox");)
				{
					Hub.Frames();
					System.Threading.Thread.Sleep(5);
				}
				// Downloads land under the persistent folder's StreamingAssets/sc, which the check
				// reads as the documents folder.
				check(root, Path.Combine(persistent, "StreamingAssets", "sc"));
			}
			finally
			{
				UnityEngine.Object.Destroy(root);
				EngineLoop.Frame();
				NetWorkManager.GetInstance().DisGlobalServerConnect(0);
				System.Threading.Thread.Sleep(100);
				server.Stop();
				GlobalSetting.server_ip_address = ip;
				GlobalSetting.server_port = port;
				GlobalSetting.game_Language = GameLanguage.SimplifiedChinese;
				AssetsManager.isNeedReLoadAllAssets = reload;
				LoginDataManager.getInstance().bHotUpdating = false;
				StandardDataScript.GetInstance().ClearConfigFileNameList();
			}
		}

		[Fact]
		public void NewResourcePatchIsFetchedAndBothVersionsAreShown()
		{
			string table = "TeamDefaultFormation.dat";
			RunLoginScene(2,
				// the copy in the app differs from the server's: the server's must win
				streaming => File.WriteAllBytes(Path.Combine(streaming, "file", table), new byte[] { 9, 9, 9, 9 }),
				(root, documents) =>
				{
					Assert.True(root.transform.Find("Login_UI/LoginUI_Login").gameObject.activeSelf);
					Assert.False(root.transform.Find("Login_UI/LoginUI_HotUpdateResource").gameObject.activeSelf);
					// The four bytes written into the app's copy must be replaced by the server's
					// shipped table in the documents folder.
					Assert.Equal(File.ReadAllBytes(Path.Combine(Hub.ShippedDir(), "file", table)), File.ReadAllBytes(Path.Combine(documents, "file", table)));
					Assert.Equal("1.0.2", Bytes.Text(File.ReadAllBytes(Path.Combine(documents, "VersionFile.txt")), 0, 10));
					Assert.Equal("1.0.2", GlobalSetting.client_resource_config_version);
					Transform versions = root.transform.Find("Login_UI/LoginUI_Bg/ClientVersion");
					Assert.Contains("1.0", versions.Find("Lb_LocalVersion").GetComponent<UILabel>().text);
					Assert.EndsWith("2[-]", versions.Find("Lb_LocalVersion").GetComponent<UILabel>().text);
					Assert.EndsWith("2[-]", versions.Find("Lb_ServerVersion").GetComponent<UILabel>().text);
				});
		}

		[Fact]
		public void OlderAppIsAskedToUpdateAndNothingIsDownloaded()
		{
			RunLoginScene(3,
				streaming => File.WriteAllBytes(Path.Combine(streaming, "VersionFile.txt"), Encoding.UTF8.GetBytes("0.9.0\0\0\0\0\0")),
				(root, documents) =>
				{
					Transform box = null;
					for (int i = 0; i < root.transform.childCount; i++)
						if (root.transform.GetChild(i).name.StartsWith("CommonPromptBox")) box = root.transform.GetChild(i);
					Assert.NotNull(box);
					Assert.False(File.Exists(Path.Combine(documents, "ResConfig.xml")));
					Assert.Equal("0.9.0", GlobalSetting.client_resource_config_version);

					// "later": back to the background, whose tap asks again
					root.GetComponent<LoginSceneUI>().PromptBoxResponse(1, PROMPTBOXTAG.CANCLE);
					Assert.True(root.transform.Find("Login_UI/LoginUI_Bg").gameObject.activeSelf);
					Assert.False(root.transform.Find("Login_UI/LoginUI_Login").gameObject.activeSelf);
				});
		}
	}
}
