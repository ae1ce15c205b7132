/*
 * Runs the game's operations, gift, reward-center, liveness, friend, event and chat screens
 * without a device and checks both the requests they send and what they show. Each test builds a
 * screen on a placeholder object through Screen, calls Show or ButtonClick, reads the request body
 * with wire.Next, and feeds a reply with wire.Reply. Several asserts follow Reply with no frame in
 * between, so the reply's handler has already run by the time Reply returns. Managers such as
 * RoleManager, FriendManager, ChatSystemManager and EventManager are singletons shared by every
 * test, so each test undoes its own changes in its finally block. The table files are rewritten
 * before every test, into one temporary folder per run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;

// Operations activities, gifts and sign-in, the reward center, liveness, friends and notification
// events, and chat, as the first commit's screens and managers run them: the request the screen
// sends, the reply through NetWorkManager.MsgProc to the handler the program registers, and what
// the screen then shows.
[Collection("engine")]
public class SocialJobTests : IDisposable
{
	// ---------------- shared set-up ----------------

	readonly string oldStreaming = Application.streamingAssetsPath;
	/// <summary>
	/// The streaming and persistent paths as they were before the test. Tables points both of them
	/// elsewhere, and Dispose puts them back.
	/// </summary>
	readonly string oldPersistent = Application.persistentDataPath;
	// sound effects off: the clips are loaded at the start of the game, which these tests skip
	readonly bool oldSoundFx = GlobalSetting.isSoundFxOn;

	// the scene's NGUI root, where DataManager opens its windows: one a test, taken away after it
	readonly UIRoot sceneRoot = UiRoot();

	/// <summary>
	/// xUnit builds a new instance for every fact, so the pause, the sound switch and the table
	/// rewrite all happen before each test.
	/// </summary>
	public SocialJobTests()
	{
		// the receive callback of the last test's game connection reads NetWorkManager's current
		// socket: let it end before a new connection takes that place
		System.Threading.Thread.Sleep(150);
		GlobalSetting.isSoundFxOn = false;
		// Every table is written again here, so a test that overwrites a file, such as the
		// daily-recharge test's GiftEventInfo.dat, leaves nothing behind for the next test.
		Tables();
	}

	/// <summary>The paths as they were, and the tables read again from there when next asked for.</summary>
	public void Dispose()
	{
		// sceneRoot came from UiRoot when the instance was built. Destroying it drops every window
		// a test opened under it, so the next test's UiRoot has to make a fresh one. The
		// _SceneManager object is not destroyed and carries over.
		UnityEngine.Object.DestroyImmediate(sceneRoot.gameObject);
		GlobalSetting.isSoundFxOn = oldSoundFx;
		Application.SetPaths(oldStreaming, oldPersistent);
		// The order matters. The paths come back first, then define.InitDataPath builds its data
		// paths from them, and then the loaded-table list is cleared so the next request reads the
		// tables from the restored place.
		define.InitDataPath();
		StandardDataScript.GetInstance().ClearConfigFileNameList();
	}

	/// <summary>
	/// One temporary document folder for the whole run. It is made on the first Tables call and
	/// reused afterwards, and its files are overwritten each time.
	/// </summary>
	static string docDir;

	/// <summary>The shipped streaming assets (texts) and a document folder holding the tables these
	/// jobs read, the same rows every time; the loaded-table list is cleared so they are read from here.</summary>
	static void Tables()
	{
		// Only the first call creates the folder. The random GUID in its name keeps parallel or
		// earlier runs out of it.
		if (docDir == null)
		{
			docDir = Path.Combine(Path.GetTempPath(), "game-tests-social-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(docDir);
		}
		// Streaming assets come from the shipped folder and the persistent (document) path is the
		// temp folder, so texts come from the game while the tables come from the rows written
		// below.
		Application.SetPaths(ShippedAssets(), docDir);
		GlobalSetting.game_Language = GameLanguage.SimplifiedChinese;
		// The language is set before define.InitDataPath builds the paths that
		// GetLocalDocumentDirAssetsPath returns.
		define.InitDataPath();
		string dir = define.GetLocalDocumentDirAssetsPath() + "file/";
		Directory.CreateDirectory(dir);
		// Two liveness tasks, written with id 2 ahead of id 1. The window still lists them as 01
		// then 02. The sign-in task carries screen value 13, and that row's Btn_Go is the one the
		// task-button test follows to the sign-in calendar.
		File.WriteAllBytes(dir + "LivenessSourceInfo.dat", Rows(2, LivenessTask(2, "Win {0} matches", 5, 10, 1), LivenessTask(1, "Sign in {0} days", 2, 5, 13)));
		byte[][] days = new byte[31][];
		// Day i+1 gives "3,30001,<10+i>" in every month, and only day 2 (i == 1) doubles from VIP
		// 9. For example, day 3 is i = 2, which gives 12 diamonds; that is the goods_num
		// MonthlySignInClaimsTheNextDay expects after two signed days.
		for (int i = 0; i < 31; i++) days[i] = SignInDay((ushort)(i + 1), (ushort)(i == 1 ? 9 : 0), "3,30001," + (10 + i));
		File.WriteAllBytes(dir + "monthlysignininfo.dat", Rows(31, days));
		// Item 30001, "Diamond", is the only item row. Every gift, award and reward in these
		// tables names it.
		File.WriteAllBytes(dir + "ItemBaseInfo.dat", Rows(1, Item(30001, "Diamond", 3)));
		// An empty table: just the four-byte count 0, with no rows.
		File.WriteAllBytes(dir + "ResourceImageInfo.dat", Rows(0));
		// Gift packs 901, 902, 911 and 1001 hold 50, 60, 70 and 80 diamonds. Tests read 50 back
		// for 901 and 60 for 902.
		File.WriteAllBytes(dir + "GiftRewardInfo.dat", Rows(4, GiftPack(901, 50), GiftPack(902, 60), GiftPack(911, 70), GiftPack(1001, 80)));
		// Level gifts: level 0 gives pack 901 and level 200 gives pack 902. The level-gift test
		// expects the second row to be disabled.
		File.WriteAllBytes(dir + "GiftLvInfo.dat", Rows(2, GiftRow(0, 901), GiftRow(200, 902)));
		// Opening-day gifts for day 0 and day 30. Because day 30 is still ahead,
		// ServerGiftUI.IsShow stays true after day 0 is claimed.
		File.WriteAllBytes(dir + "GiftServersInfo.dat", Rows(2, GiftRow(0, 911), GiftRow(30, 912)));
		byte[][] loginDays = new byte[8][];
		// Login days 0 to 7 map to gifts 920 to 927. For example, three login days open only row
		// 3, whose gift is 923.
		for (int d = 0; d < 8; d++) loginDays[d] = GiftRow((uint)d, 920u + (uint)d);
		File.WriteAllBytes(dir + "GiftLoginInfo.dat", Rows(8, loginDays));
		// One banned word, "darn". The chat test sends "Well Darn it" and expects "well **** it"
		// on the wire.
		File.WriteAllBytes(dir + "sensitivewordsinfo.dat", Rows(1, new Body().U32(1).Text("darn", 512).U32(1).ToArray()));
		byte[][] levels = new byte[31][];
		// Team levels 0 to 30, each with a friend limit of 3. That limit is the "/3" in the friend
		// screen's counter.
		for (int lv = 0; lv < 31; lv++) levels[lv] = TeamLevel((uint)lv, 3);
		File.WriteAllBytes(dir + "TeamLvUpInfo.dat", Rows(31, levels));
		// Operation events 11, 12, 13 and 3 with types 0, 1, 0 and 4. Event 3 is the one the
		// daily-recharge test opens with Show(3u).
		File.WriteAllBytes(dir + "operationeventinfo.dat", Rows(4, Operation(11, "Welcome", 0), Operation(12, "Top up", 1), Operation(13, "Closed", 0), Operation(3, "Daily top up", 4)));
		// Tiers for events 12, 13 and 15, two per event, under types 1, 7 and 2. A tier with
		// amount 0 is reached at once, while one at 1000000 is not; that is why the recharge and
		// spending tests see tiers 1 and 5 open and tiers 2 and 6 disabled.
		File.WriteAllBytes(dir + "GiftEventInfo.dat", Rows(6, GiftTier(1, 12, 1, 0, 901), GiftTier(2, 12, 1, 1000000, 902),
			GiftTier(3, 13, 7, 0, 901), GiftTier(4, 13, 7, 0, 902), GiftTier(5, 15, 2, 0, 901), GiftTier(6, 15, 2, 1000000, 902)));
		// VIP levels 0 and 1, with a daily chat count of 3 and 5.
		File.WriteAllBytes(dir + "VipLvInfo.dat", Rows(2, VipLevel(0, 3), VipLevel(1, 5)));
		// Chests need 0, 60 and 100 points, and chest 1 holds 20 diamonds. With 35 points from the
		// server only chest 1 is reached, and against the last chest's 100 the bar reads 0.35.
		File.WriteAllBytes(dir + "LivenessRewardInfo.dat", Rows(3, LivenessChest(1, 0, 20), LivenessChest(2, 60, 0), LivenessChest(3, 100, 0)));
		// The plan table is built directly rather than through Rows; its leading I32(1) is the row
		// count. Plan 77 costs 500, which is the divisor behind the 60% profit figure.
		Body plan = new Body().I32(1).U32(77).Text("", 20).U32(500).I16(99);
		// Twelve reward slots. Slot 0 holds 100 and slot 1 holds 200, the rest 0. The screen lists
		// two rows, and 100 + 200 against a cost of 500 gives 60%.
		for (int i = 0; i < 12; i++) plan.I16(0).U32(i < 2 ? 100u * (uint)(i + 1) : 0u);
		File.WriteAllBytes(dir + "PlanInfo.dat", plan.ToArray());
		// Exchange index 1 has a limit of 2. Index 2, with a limit of 1, is the row the exchange
		// test expects to be short of three items.
		File.WriteAllBytes(dir + "exchangeformula.dat", Rows(2, new Body().U32(1).Text("1,40001,0=3,30001,5", 80).U32(2).ToArray(),
			new Body().U32(2).Text("1,30001,3=3,30001,9", 80).U32(1).ToArray()));
		// the shipped player table (the first-recharge gift's card)
		if (!File.Exists(dir + "playerinfo.dat")) File.Copy(Path.Combine(ShippedAssets(), "file", "playerinfo.dat"), dir + "playerinfo.dat");
		// Cleared last, so the first table request of the test reads the rows just written.
		StandardDataScript.GetInstance().ClearConfigFileNameList();
	}

	/// <summary>
	/// CallerFilePath fills path with this source file's location. The shipped asset folder is
	/// searched first from the test binaries' folder, then from the source folder; the result is
	/// null if neither search finds it.
	/// </summary>
	static string ShippedAssets([CallerFilePath] string path = "")
	{
		return GameServer.ServerSettings.FindAssetsDir(AppContext.BaseDirectory)
			?? GameServer.ServerSettings.FindAssetsDir(Path.GetDirectoryName(path));
	}

	/// <summary>
	/// Writes a four-byte count from BitConverter, then the rows back to back. The count is written
	/// as given and never checked against rows.Length, which lets Rows(0, record) put a zero error
	/// code ahead of a record in the event-deal reply.
	/// </summary>
	static byte[] Rows(int count, params byte[][] rows)
	{
		List<byte> data = new List<byte>(BitConverter.GetBytes(count));
		foreach (byte[] row in rows) data.AddRange(row);
		return data.ToArray();
	}

	/// <summary>A day of the sign-in calendar, with the same reward in every month.</summary>
	static byte[] SignInDay(ushort day, ushort doubleVip, string reward)
	{
		// Day number and double-VIP level as two-byte values, then twelve fixed 60-byte reward
		// texts, one per month.
		Body row = new Body().I16(day).I16(doubleVip);
		for (int m = 0; m < 12; m++) row.Text(reward, 60);
		return row.ToArray();
	}

	/// <summary>A gift pack of diamonds.</summary>
	static byte[] GiftPack(uint id, uint diamonds)
	{
		// One filled goods slot (item 30001 with the given count) followed by five empty slots,
		// each a byte and two four-byte zeros.
		Body row = new Body().U32(id).Text("Pack", 64).I8(1).I8(3).U32(30001).U32(diamonds);
		for (int i = 0; i < 5; i++) row.I8(0).U32(0).U32(0);
		return row.ToArray();
	}

	/// <summary>A row of the level, login-day or opening-day gift tables: the level or day, the pack.</summary>
	static byte[] GiftRow(uint when, uint giftId)
	{
		// The trailing 255-byte text is left empty.
		return new Body().U32(when).U32(giftId).Text("", 255).ToArray();
	}

	/// <summary>A team level with its friend limit.</summary>
	static byte[] TeamLevel(uint lv, int friends)
	{
		// The friend limit is the first two-byte field, after five four-byte ones. Every other
		// field is zero or empty.
		Body row = new Body().U32(lv).U32(0).U32(0).U32(0).U32(0).I16(friends).I16(0).I16(0).Text("", 50).I16(0);
		for (int i = 0; i < 3; i++) row.Text("", 30).Text("", 100);
		for (int i = 0; i < 7; i++) row.I16(0);
		return row.ToArray();
	}

	static byte[] Operation(uint id, string name, int type)
	{
		// Id, 255-byte name and type, then the texts that OprActDscUI shows. The test reads "Play
		// more" back from the description.
		return new Body().U32(id).Text(name, 255).I16(type).Text("7|bg", 64).U32(0).U32(0)
			.Text("Play more", 1024).Text("Diamonds", 1024).I16(1).U32(0).ToArray();
	}

	/// <summary>A reward tier of a recharge or spending event: amount to reach, gift pack.</summary>
	static byte[] GiftTier(uint index, uint eventId, int type, uint amount, uint giftId, uint day = 0)
	{
		// day defaults to 0. Only the daily-recharge test passes one, to tie a tier to a day of
		// the event.
		return new Body().U32(index).U32(eventId).Text("", 255).I8(type).U32(amount).U32(day).U32(giftId).Text("", 255).ToArray();
	}

	static byte[] Item(uint id, string name, int type)
	{
		// Id, 64-byte name and type. The remaining fields are fixed filler.
		return new Body().U32(id).Text(name, 64).I8(type).I8(1).U32(0).I16(1).U32(0).I8(0).I16(0).I32(0).U32(5)
			.Text("", 256).I16(0).I16(0).Text("", 255).Text("", 255).ToArray();
	}

	static byte[] VipLevel(uint lv, uint chatsADay)
	{
		Body row = new Body().U32(lv);
		for (int i = 0; i < 7; i++) row.U32(0);
		for (int i = 0; i < 7; i++) row.I16(0);
		// The daily chat count sits after a 256-byte text, a two-byte zero, a 32-byte text and
		// three four-byte zeros.
		row.Text("", 256).I16(0).Text("", 32).U32(0).U32(0).U32(0).U32(chatsADay);
		return row.U32(0).U32(0).U32(0).I16(0).I16(0).U32(0).ToArray();
	}

	static byte[] LivenessTask(uint id, string text, ushort times, uint points, ushort screen)
	{
		// Id, empty 50-byte text, description with a "{0}" that the window fills with times, then
		// times, points and screen.
		return new Body().U32(id).Text("", 50).Text(text, 255).I16(times).U32(points).I16(screen).ToArray();
	}

	static byte[] LivenessChest(uint id, uint points, uint diamonds)
	{
		// Points needed and diamonds, each followed by empty fixed-width text.
		return new Body().U32(id).U32(points).Text("", 16).U32(diamonds).Text("", 32).ToArray();
	}

	/// <summary>The scene's manager object that every screen looks up.</summary>
	static DataManager SceneManager()
	{
		// The manager object is found or made once and then survives between tests, because
		// Dispose destroys only the UI root.
		GameObject go = GameObject.Find("_SceneManager");
		if (go == null) go = EngineLoop.NewPlaceholder("_SceneManager");
		DataManager dm = go.GetComponent<DataManager>();
		if (dm == null) dm = go.AddComponent<DataManager>();
		// the prompt box and the note, loaded by the login scene at the start
		foreach (string common in new[] { "CommonPromptBox", "NoteUI" })
		{
			// Each common bundle starts loading only when its asset is not held yet, so later
			// calls cost nothing.
			if (!AssetsManager.GetInstance().IsExistUIObjectAsset(common))
			{
				dm.StartCoroutine(AssetsManager.LoadAssetBundle(common, "sceneUI/Common/" + common + ".unity3d", true));
			}
		}
		// Runs at most ten frames and stops early once both common assets are held.
		for (int i = 0; i < 10 && !(AssetsManager.GetInstance().IsExistUIObjectAsset("CommonPromptBox") && AssetsManager.GetInstance().IsExistUIObjectAsset("NoteUI")); i++)
		{
			EngineLoop.Frame();
		}
		return dm;
	}

	/// <summary>A screen as its bundle brings it: the art (a placeholder) with the screen's script.</summary>
	static T Screen<T>(string name) where T : Component
	{
		// Called for its side effect, so that the manager and the common prompt and note assets
		// exist before the screen's script runs.
		SceneManager();
		return EngineLoop.NewPlaceholder(name).AddComponent<T>();
	}

	/// <summary>A prefab from its bundle, loaded as the screens load it.</summary>
	static GameObject Prefab(string name)
	{
		// Loads the bundle only once; after that GetUIObject returns the same held object.
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset(name))
		{
			// Loads from sceneUI/MainUI, unlike the common bundles' sceneUI/Common, and waits up
			// to ten frames.
			SceneManager().StartCoroutine(AssetsManager.LoadAssetBundle(name, "sceneUI/MainUI/" + name + ".unity3d", false));
			for (int i = 0; i < 10 && !AssetsManager.GetInstance().IsExistUIObjectAsset(name); i++) EngineLoop.Frame();
		}
		return AssetsManager.GetInstance().GetUIObject(name);
	}

	/// <summary>A gift row prefab with the references its art sets: goods grid, claim button, text.</summary>
	static void GiftRowPrefab(string name)
	{
		// The references are set on the object AssetsManager holds for that name, so every gift
		// row a screen makes from it has its grid, button and label.
		Transform p = Prefab(name).transform;
		GiftListItemUI row = p.GetComponent<GiftListItemUI>();
		row.grid = p.Find("Grid").GetComponent<UIGrid>();
		row.trans_btn_receive = p.Find("Btn_Receive");
		row.lb_Text = p.Find("Lb_Text").GetComponent<UILabel>();
	}

	static void Close(Component screen)
	{
		// Destroy takes effect at the end of a frame, so one frame runs before the next test
		// begins.
		UnityEngine.Object.Destroy(screen.gameObject);
		EngineLoop.Frame();
	}

	/// <summary>Runs frames; a script that throws (the engine logs it and goes on) fails the test.</summary>
	static void Frames(int n = 1)
	{
		// Console.Error is swapped for a synchronized writer while the frames run, and put back in
		// finally even if Run throws.
		TextWriter old = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(TextWriter.Synchronized(log));
		try { EngineLoop.Run(n); }
		finally { Console.SetError(old); }
		string text = log.ToString();
		// Any logged text containing "Exception:" fails the test, with up to 600 characters from
		// that point as the message.
		int at = text.IndexOf("Exception:");
		Assert.True(at < 0, at < 0 ? "" : text.Substring(at, Math.Min(600, text.Length - at)));
	}

	static string Text(Component screen, string path)
	{
		// A wrong path makes Find return null, and the GetComponent call then fails the test.
		return screen.transform.Find(path).GetComponent<UILabel>().text;
	}

	// ---------------- 27. liveness ----------------

	/// <summary>The liveness window after the server's info: 35 points, the first chest reached.</summary>
	static LivenessUI OpenLiveness(Wire wire, Transform mainWindow = null)
	{
		// Show with a main window that may be null. The info request it sends has an empty body.
		LivenessUI ui = Screen<LivenessUI>("LivenessUI");
		ui.Show(mainWindow);
		Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GET_LIVENESS_INFO_P));
		// the first chest's sprite with the atlas its art gives it
		GameObject atlas = new GameObject("atlas");
		// Parented to the window, so the atlas object is destroyed together with it.
		atlas.transform.parent = ui.transform;
		ui.transform.Find("Progress/Exp/Reward_1").GetComponent<UISprite>().atlas = atlas.AddComponent<UIAtlas>();
		// The reply holds 35 points, then the task progress text, then an empty text. The two task
		// rows and the first chest read from this.
		wire.Reply((int)OPCODE.nGC_GET_LIVENESS_INFO, new Body().U32(35).Text("2,5,1|1,1,0", 256).Text("", 256).ToArray());
		Frames();
		return ui;
	}

	[Fact]
	public void LivenessShowsTheServersPointsAndTaskProgress()
	{
		using (Wire wire = new Wire())
		{
			LivenessUI ui = OpenLiveness(wire);
			try
			{
				Assert.Equal("35", Text(ui, "Progress/value/Lb_Num"));
				// 35 of the last chest's 100 points, compared to three decimals.
				Assert.Equal(0.35f, ui.transform.Find("Progress/Exp").GetComponent<UIProgressBar>().value, 3);
				List<LivenessActivityListIterm> rows = new List<LivenessActivityListIterm>(ui.transform.Find("ScrollView/Grid").GetComponentsInChildren<LivenessActivityListIterm>(true));
				Assert.Equal(2, rows.Count);
				// Rows are ordered by id, with a two-digit number and the times filled into "{0}".
				// The sign-in task, with id 1, comes first.
				Assert.Equal("01 Sign in 2 days", Text(rows[0], "describe"));
				// Progress 1 of 2 times, from the server's text.
				Assert.Equal("1/2", Text(rows[0], "Exp/Label"));
				Assert.Equal("02 Win 5 matches", Text(rows[1], "describe"));
				Assert.Equal("5/5", Text(rows[1], "Exp/Label"));
				// a finished task's button is off
				Assert.False(rows[1].transform.Find("Btn_Go").GetComponent<BoxCollider>().enabled);
				// the first chest (0 points) is reached and unclaimed: it opens
				Assert.Equal("Box_Gray_2", ui.transform.Find("Progress/Exp/Reward_1").GetComponent<UISprite>().spriteName);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	/// <summary>
	/// Matches by prefix, so a suffixed name still counts.
	/// </summary>
	static bool HasChild(Transform parent, string prefix)
	{
		for (int i = 0; i < parent.childCount; i++)
			if (parent.GetChild(i).name.StartsWith(prefix)) return true;
		return false;
	}

	[Fact]
	public void LivenessChestClaimEmptiesTheChestAndShowsTheReward()
	{
		// LivenessUI keeps static state between windows, so it is reset before and after the test.
		LivenessUI.Reset();
		using (Wire wire = new Wire())
		{
			LivenessUI ui = OpenLiveness(wire);
			try
			{
				Transform chest = ui.transform.Find("Progress/Exp/Reward_1");
				ui.ButtonClick("Reward_1", chest.gameObject);
				// The request body begins with chest id 1 as a four-byte value.
				Assert.Equal(1u, BitConverter.ToUInt32(wire.Next(GLOBAL_OPCODE.CG_GET_LIVENESS_REWARD_P), 0));

				// Error 0, then the claimed chest's id.
				wire.Reply((int)OPCODE.nGC_GET_LIVENESS_REWARD, new Body().U32(0).U32(1).ToArray());
				Frames();
				// The claimed chest changes sprite, from Box_Gray_2 to Box_Gray_3, and the reward
				// prompt opens.
				Assert.Equal("Box_Gray_3", chest.GetComponent<UISprite>().spriteName);
				Assert.True(HasChild(ui.transform, "CommonPromptBox"));
				// Chests 2 and 3 need 60 and 100 points, so no chest is left reached and
				// unclaimed, and the main effect goes off.
				Assert.False(LivenessUI.IsShowVFX());
			}
			finally
			{
				LivenessUI.Reset();
				Close(ui);
			}
		}
	}

	[Fact]
	public void LivenessChestRefusedStaysOpen()
	{
		LivenessUI.Reset();
		using (Wire wire = new Wire())
		{
			LivenessUI ui = OpenLiveness(wire);
			try
			{
				Transform chest = ui.transform.Find("Progress/Exp/Reward_1");
				ui.ButtonClick("Reward_1", chest.gameObject);
				wire.Next(GLOBAL_OPCODE.CG_GET_LIVENESS_REWARD_P);

				// The refusal carries only the error, with no chest id.
				wire.Reply((int)OPCODE.nGC_GET_LIVENESS_REWARD, new Body().U32(7).ToArray());
				Frames();
				Assert.Equal("Box_Gray_2", chest.GetComponent<UISprite>().spriteName);
				Assert.False(HasChild(ui.transform, "CommonPromptBox"));
				// The chest is still reached and unclaimed, so the effect stays on.
				Assert.True(LivenessUI.IsShowVFX());
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void LivenessLoginPushOfClaimedChestsTurnsTheMainEffectOff()
	{
		LivenessUI.Reset();
		using (Wire wire = new Wire())
		{
			try
			{
				// no points yet: only the first chest (0 points) is reached
				Assert.True(LivenessUI.IsShowVFX());
				// No frames run between the push and the check. The third text, "1", is the
				// claimed-chest list that the test name refers to.
				wire.Reply((int)OPCODE.nGC_GET_INIT_LIVENESS_REWARD, new Body().U32(0).Text("", 256).Text("1", 256).ToArray());
				Assert.False(LivenessUI.IsShowVFX());
			}
			finally
			{
				LivenessUI.Reset();
			}
		}
	}

	[Fact]
	public void LivenessTaskButtonOpensItsScreenAndClosesTheWindow()
	{
		using (Wire wire = new Wire())
		{
			// A UI Root placeholder that contains a MainWindowUI child. The window is shown under
			// that child so the task button can open the calendar there.
			GameObject root = EngineLoop.NewPlaceholder("UI Root");
			Transform main = root.transform.Find("MainWindowUI");
			LivenessUI ui = OpenLiveness(wire, main);
			try
			{
				// Row 0 is the sign-in task, whose screen value leads to MonthlySignInUI.
				LivenessActivityListIterm row = ui.transform.Find("ScrollView/Grid").GetComponentsInChildren<LivenessActivityListIterm>(true)[0];

				ui.ButtonClick("Btn_Go", row.gameObject);
				Frames(3);
				Assert.NotNull(main.GetComponentInChildren<MonthlySignInUI>());
				// Unity's == reports a destroyed object as null, so this checks that the liveness
				// window closed itself.
				Assert.True(ui == null);
			}
			finally
			{
				// The calendar is destroyed with root, so its page-manager entry is taken out by
				// hand.
				UIPageManager.GetInstance().curShowUIInstanceDic.Remove("MonthlySignInUI");
				LivenessUI.Reset();
				UnityEngine.Object.Destroy(root);
				Frames();
			}
		}
	}

	// ---------------- 26. gifts, sign-in, reward center ----------------

	/// <summary>The sign-in calendar under the main window, after the login push of the month's state.</summary>
	static MonthlySignInUI OpenSignIn(ushort days, ushort today)
	{
		// The month push goes straight through MsgProc before the screen exists, with the
		// signed-day count and a second two-byte value. (2, 0) focuses day 3 as receivable, and
		// (2, 1) focuses day 2 as waiting on VIP.
		NetWorkManager.GetInstance().MsgProc((short)OPCODE.nGC_GET_MONTH_LOGIN_INFO, new Body().I16(days).I16(today).ToArray());
		MonthlySignInUI ui = Screen<MonthlySignInUI>("MonthlySignInUI");
		ui.Show(null);
		Frames(3);
		return ui;
	}

	[Fact]
	public void MonthlySignInClaimsTheNextDay()
	{
		using (Wire wire = new Wire())
		{
			// Two days signed, so the focus is day 3, whose reward is 12 diamonds.
			MonthlySignInUI ui = OpenSignIn(2, 0);
			try
			{
				MonthlySignInItemUI today = ui.focusItemUI;
				Assert.Equal(MonthlySignInItemUI.STATE.RECEIVIABLE, today.itemInfo.state);
				Assert.Equal(12, today.itemInfo.info.goods_num);
				Assert.True(MonthlySignInUI.IsShowIcon());
				// Hidden first, so that the later check proves the claim's reply showed it.
				ui.transform.Find("Award").gameObject.SetActive(false);

				today.ButtonClick("Item");
				// The sign-in request is a single byte.
				Assert.Equal(new byte[] { 1 }, wire.Next(GLOBAL_OPCODE.CG_MONTH_LOGIN_P));
				wire.Reply((int)OPCODE.nGC_MONTH_LOGIN_RESULT, new Body().U32(0).I16(3).I16(2).ToArray());
				Frames();

				Assert.Equal(MonthlySignInItemUI.STATE.RECEIVED, today.itemInfo.state);
				Assert.Equal("ms_sbox_done", today.transform.Find("Sp_BG").GetComponent<UISprite>().spriteName);
				Assert.True(ui.transform.Find("Award").gameObject.activeSelf);
				// With the day claimed, the icon check turns off.
				Assert.False(MonthlySignInUI.IsShowIcon());
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void MonthlySignInVipDoubleBelowTheLevelShowsTheHint()
	{
		using (Wire wire = new Wire())
		{
			// day 2 (double from VIP 9) signed, its VIP top-up still open
			MonthlySignInUI ui = OpenSignIn(2, 1);
			try
			{
				MonthlySignInItemUI today = ui.focusItemUI;
				Assert.Equal(MonthlySignInItemUI.STATE.RECEIVIABLE_VIP, today.itemInfo.state);
				Assert.Equal(9, today.itemInfo.double_vip);
				// Hidden first, so that the click is what brings the hint up.
				ui.transform.Find("DoubleHint").gameObject.SetActive(false);

				today.ButtonClick("Item");
				Assert.True(ui.transform.Find("DoubleHint").gameObject.activeSelf);
				// The sprite name is "vip" followed by the day's double_vip value.
				Assert.Equal("vip9", ui.transform.Find("DoubleHint/Sp_DoubleVIP").GetComponent<UISprite>().spriteName);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void LevelGiftClaimMarksTheRowReceived()
	{
		// The row prefab has to carry its references before the screen builds rows from it.
		GiftRowPrefab("LvGiftListItemUI");
		using (Wire wire = new Wire())
		{
			LvGiftUI ui = Screen<LvGiftUI>("LvGiftUI");
			// Set by hand: this is the grid reference the screen's art would give it.
			ui.grid = ui.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
			try
			{
				ui.Show(null);
				Frames(5);
				GiftListItemUI[] rows = ui.grid.GetComponentsInChildren<GiftListItemUI>();
				Assert.Equal(2, rows.Length);
				// The level-200 row cannot be claimed at the team's level.
				Assert.Equal("btn_disable", rows[1].trans_btn_receive.GetComponent<UISprite>().spriteName);
				Assert.Equal(50, rows[0].itemList[0].goods_num);
				Assert.True(LvGiftUI.IsShowIcon());

				ui.ButtonClick("Btn_Receive", rows[0].gameObject);
				// The claim body is three bytes. The other gift tests send the same shape with
				// their own values.
				Assert.Equal(new byte[] { 3, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				// Every gift kind here is answered on this one reply opcode, with error 0.
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().U32(0).ToArray());
				Frames();

				Assert.Equal("btn_received", rows[0].trans_btn_receive.GetComponent<UISprite>().spriteName);
				Assert.True(RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_LEV, 901));
				Assert.False(LvGiftUI.IsShowIcon());
			}
			finally
			{
				// RoleManager keeps the claim across tests. Removing it lets the gift-records test
				// see level gift 901 unclaimed.
				RoleManager.getInstance().m_GiftInfoList.RemoveAll(g => g.GiftID == 901);
				Close(ui);
			}
		}
	}

	[Fact]
	public void ServerOpeningGiftClaimMarksTheDayReceived()
	{
		GiftRowPrefab("ServerGiftListItemUI");
		using (Wire wire = new Wire())
		{
			ServerGiftUI ui = Screen<ServerGiftUI>("ServerGiftUI");
			ui.grid = ui.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
			try
			{
				ui.Show(null);
				Frames(5);
				GiftListItemUI[] rows = ui.grid.GetComponentsInChildren<GiftListItemUI>();
				Assert.Equal(2, rows.Length);
				Assert.Equal("btn_disable", rows[1].trans_btn_receive.GetComponent<UISprite>().spriteName);
				Assert.True(ServerGiftUI.IsShowIcon());

				ui.ButtonClick("Btn_Receive", rows[0].gameObject);
				Assert.Equal(new byte[] { 4, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().U32(0).ToArray());
				Frames();

				Assert.Equal("btn_received", rows[0].trans_btn_receive.GetComponent<UISprite>().spriteName);
				Assert.True(RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_OPEN, 911));
				Assert.False(ServerGiftUI.IsShowIcon());
				// the thirtieth day is still to come
				Assert.True(ServerGiftUI.IsShow());
			}
			finally
			{
				// Pack 911's claim record is removed so later tests start with the opening gift
				// unclaimed.
				RoleManager.getInstance().m_GiftInfoList.RemoveAll(g => g.GiftID == 911);
				Close(ui);
			}
		}
	}

	[Fact]
	public void LoginGiftClaimsOnlyTodaysDay()
	{
		GiftRowPrefab("LvGiftListItemUI");
		using (Wire wire = new Wire())
		{
			// The login rows cover days 0 to 7, so the day is capped at 7.
			uint today = Math.Min(RoleManager.getInstance().GetContinueLoginNum(), 7u);
			LoginGiftUI ui = Screen<LoginGiftUI>("LoginGiftUI");
			try
			{
				ui.Show(null);
				Frames(3);
				GiftListItemUI[] rows = ui.transform.Find("MainUI/ScrollView/Grid").GetComponentsInChildren<GiftListItemUI>();
				Assert.Equal(8, rows.Length);
				// Exactly one row is not disabled, and that row's gift is 920 plus today.
				List<GiftListItemUI> open = new List<GiftListItemUI>(Array.FindAll(rows, r => r.trans_btn_receive.GetComponent<UISprite>().spriteName != "btn_disable"));
				GiftListItemUI row = Assert.Single(open);
				Assert.Equal(920u + today, row.giftId);
				Assert.True(LoginGiftUI.IsShowIcon());

				ui.ButtonClick("Btn_Receive", row.gameObject);
				// The second byte carries today's day.
				Assert.Equal(new byte[] { 2, (byte)today, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().U32(0).ToArray());
				Frames();

				Assert.Equal("btn_received", row.trans_btn_receive.GetComponent<UISprite>().spriteName);
				Assert.False(LoginGiftUI.IsShowIcon());
			}
			finally
			{
				// All login gifts 920 to 927 are cleared, whichever day was claimed.
				RoleManager.getInstance().m_GiftInfoList.RemoveAll(g => g.GiftID >= 920 && g.GiftID < 928);
				Close(ui);
			}
		}
	}

	[Fact]
	public void GiftRecordsOfTheLoginPushDecideWhatIsClaimed()
	{
		using (Wire wire = new Wire())
		{
			// A copy of the shared list, put back in finally.
			List<GC_GIFT_INFO> before = new List<GC_GIFT_INFO>(RoleManager.getInstance().m_GiftInfoList);
			try
			{
				// the opening gift of day 0 claimed; the level-0 gift listed but not claimed; a login gift
				wire.Reply((int)OPCODE.nGC_GIFT_AFTERLOGIN, new Body().I32(3)
					.I8(4).U32(911).I8(1).I8(3).U32(901).I8(0).I8(2).U32(901).I8(1).ToArray());
				// Gift 901 appears under two type bytes. It is claimed under one and unclaimed
				// under the other, and IsReceived answers per type.
				Assert.True(RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_OPEN, 911));
				Assert.False(RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_LEV, 901));
				Assert.False(ServerGiftUI.IsShowIcon());
				// The level-0 gift is listed but unclaimed, so its icon stays on.
				Assert.True(LvGiftUI.IsShowIcon());
			}
			finally
			{
				RoleManager.getInstance().m_GiftInfoList.Clear();
				RoleManager.getInstance().m_GiftInfoList.AddRange(before);
			}
		}
	}

	[Fact]
	public void GiftPackContentsListThePacksGoods()
	{
		// Makes sure a UI root exists for OpenFunctionUI to open the window under.
		UiRoot();
		using (new Wire())
		{
			try
			{
				// Opens the detail window for pack 902, which holds 60 diamonds.
				SceneManager().OpenFunctionUI("GiftPackDetailInfoUI", 902u);
				Frames(5);
				Transform pack = UIPageManager.GetInstance().curShowUIInstanceDic["GiftPackDetailInfoUI"];
				// The pack name comes wrapped in the quality-5 colour tag and NGUI's closing
				// "[-]".
				Assert.Equal(UnityHelp.COLORString_Quality_5 + "Pack[-]", Text(pack, "HeadBg/Label"));
				ItemGoodsUI goods = Assert.Single(pack.Find("Sp_Goods").GetComponentsInChildren<ItemGoodsUI>());
				Assert.Equal("60", Text(goods, "Lb_Num"));
			}
			finally
			{
				CloseOpened("GiftPackDetailInfoUI");
			}
		}
	}

	static byte[] Award(uint id, string title, uint diamonds)
	{
		// Id, 64-byte title, time 86400, one goods entry of item 30001 with the count.
		return new Body().U32(id).Text(title, 64).U32(86400).I32(1).U32(3).U32(30001).U32(diamonds).ToArray();
	}

	static List<int> Notes(Component screen)
	{
		List<int> notes = new List<int>();
		// The note's error number is a private short field, read by reflection from every note
		// under the screen's NGUI root, inactive ones included.
		FieldInfo number = typeof(NoteUI).GetField("m_ErrorNo", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (NoteUI note in NGUITools.GetRoot(screen.gameObject).GetComponentsInChildren<NoteUI>(true))
			notes.Add((short)number.GetValue(note));
		return notes;
	}

	/// <summary>The reward center after the login push of two awards.</summary>
	static AwardCenterUI OpenAwardCenter()
	{
		// A four-byte count of 2, then two awards back to back.
		List<byte> push = new List<byte>(BitConverter.GetBytes(2));
		push.AddRange(Award(71, "Season reward", 100));
		push.AddRange(Award(72, "Apology", 5));
		// The push is delivered straight to MsgProc before the screen opens, so the list already
		// holds both awards when Show runs.
		NetWorkManager.GetInstance().MsgProc((short)OPCODE.nGC_GET_INIT_AWARD_CENTER_INFO, push.ToArray());
		AwardCenterUI ui = Screen<AwardCenterUI>("AwardCenterUI");
		ui.Show(null);
		Frames(3);
		return ui;
	}

	[Fact]
	public void RewardCenterClaimTakesTheAwardOffTheList()
	{
		using (Wire wire = new Wire())
		{
			AwardCenterUI ui = OpenAwardCenter();
			try
			{
				Transform grid = ui.transform.Find("MainUI/ScrollView/Grid");
				Assert.Equal("Season reward", Text(grid.Find("71"), "Lb_Title"));
				// Rows are named by award id. A time of 86400 seconds shows as 1970-01-02 00:00.
				Assert.Equal("1970-01-02 00:00", Text(grid.Find("72"), "Lb_Time"));

				ui.ButtonClick("Btn_Receive", grid.Find("71").gameObject);
				Assert.Equal(71u, BitConverter.ToUInt32(wire.Next(GLOBAL_OPCODE.CG_GET_REWARD_P), 0));
				// Error 0, then the claimed award's id.
				wire.Reply((int)OPCODE.nGC_RECEIVE_REWARD, new Body().U32(0).U32(71).ToArray());
				Frames(2);

				Assert.True(HasChild(ui.transform, "CommonPromptBox"));
				AwardCenterManager.AwardInfo left = Assert.Single(AwardCenterManager.GetInstance().awardInfoList);
				Assert.Equal(72u, left.award_id);
				// Only award 72 remains in the manager, and row 71 has left the grid.
				Assert.False(HasChild(grid, "71"));
			}
			finally
			{
				// AwardCenterManager is a singleton, so its list is emptied for the next test.
				AwardCenterManager.GetInstance().Reset();
				Close(ui);
			}
		}
	}

	[Fact]
	public void RewardCenterRefusedClaimKeepsTheAwardAndShowsTheError()
	{
		using (Wire wire = new Wire())
		{
			AwardCenterUI ui = OpenAwardCenter();
			try
			{
				Transform grid = ui.transform.Find("MainUI/ScrollView/Grid");
				ui.ButtonClick("Btn_Receive", grid.Find("72").gameObject);
				wire.Next(GLOBAL_OPCODE.CG_GET_REWARD_P);
				// Error 12 for award 72.
				wire.Reply((int)OPCODE.nGC_RECEIVE_REWARD, new Body().U32(12).U32(72).ToArray());
				Frames();

				// The refusal raises one note carrying the reply's error number, and neither award
				// is removed.
				Assert.Equal(new List<int> { 12 }, Notes(ui));
				Assert.Equal(2, AwardCenterManager.GetInstance().awardInfoList.Count);
			}
			finally
			{
				AwardCenterManager.GetInstance().Reset();
				Close(ui);
			}
		}
	}

	// ---------------- 29. chat ----------------

	static byte[] Chat(int channel, ulong guid, string name, string text)
	{
		// An I32 0, then channel, sender guid, 20-byte name, fixed sender fields and a 256-byte
		// text.
		return new Body().I32(0).I8(channel).I64((long)guid).Text(name, 20).I16(12).I8(1).U32(3456).Text(text, 256).ToArray();
	}

	/// <summary>The chat window on a channel, after its friend-list request.</summary>
	static ChatSystemUI OpenChat(Wire wire, ChatSystemUI.ChannelType channel)
	{
		ChatSystemUI ui = Screen<ChatSystemUI>("ChatSystemUI");
		// Show asks for the friend list. Taking that request here leaves the test's own Next calls
		// for later requests.
		ui.Show(channel);
		wire.Next(GLOBAL_OPCODE.CG_FRIEND_LIST_P);
		Frames();
		return ui;
	}

	static List<ChatMsgItem> ChatItems(ChatSystemUI ui)
	{
		return new List<ChatMsgItem>(ui.transform.Find("ScrollView_ChatBox/Table").GetComponentsInChildren<ChatMsgItem>());
	}

	static string SentChat(Wire wire, out byte channel)
	{
		byte[] body = wire.Next(GLOBAL_OPCODE.CG_SEND_CHAT_P);
		// 257 bytes: a channel byte, then the text padded with zeros to 256 bytes, which are
		// trimmed.
		Assert.Equal(257, body.Length);
		channel = body[0];
		return Encoding.UTF8.GetString(body, 1, 256).TrimEnd('\0');
	}

	[Fact]
	public void ChatWorldChannelShowsWorldAndSystemMessages()
	{
		using (Wire wire = new Wire())
		{
			ChatSystemManager chat = ChatSystemManager.GetInstance();
			chat.chatMsgDataList.Clear();
			// Two messages already held before the window opens, on channels 1 and 2.
			wire.Reply((int)OPCODE.nGC_SEND_CHAT_RETURN, Chat(1, 501, "Ann", "hi all"));
			wire.Reply((int)OPCODE.nGC_SEND_CHAT_RETURN, Chat(2, 502, "Bob", "club only"));
			ChatSystemUI ui = OpenChat(wire, ChatSystemUI.ChannelType.CHANNEL_WORLD);
			try
			{
				wire.Reply((int)OPCODE.nGC_SEND_CHAT_RETURN, Chat(0, 0, "Notice", "maintenance"));
				Frames(2);
				List<ChatMsgItem> items = ChatItems(ui);
				// The world view lists the channel-1 message and the channel-0 notice, and leaves
				// out Bob's channel-2 message.
				Assert.Equal(new[] { "hi all", "maintenance" }, items.ConvertAll(i => i.speakerData.content));
				// The speaker's name appears in light blue.
				Assert.Equal(UnityHelp.COLORString_LightBlue + "Ann[-]", Text(items[0], "Speaker/Lb_Name"));
			}
			finally
			{
				chat.chatMsgDataList.Clear();
				Close(ui);
			}
		}
	}

	[Fact]
	public void ChatSendGoesToTheChannelWithBannedWordsMasked()
	{
		using (Wire wire = new Wire())
		{
			ChatSystemManager.GetInstance().chatMsgDataList.Clear();
			ChatSystemUI ui = OpenChat(wire, ChatSystemUI.ChannelType.CHANNEL_WORLD);
			try
			{
				ui.transform.Find("Tex_MyContent/Input").GetComponent<UIInput>().value = "Well Darn it";
				ui.ButtonClick("Btn_ConfirmSend");
				byte channel;
				Assert.Equal("well **** it", SentChat(wire, out channel));
				// The world channel goes out as channel byte 1.
				Assert.Equal(1, channel);
				// The input is emptied once the message is sent.
				Assert.Equal(string.Empty, ui.transform.Find("Tex_MyContent/Input").GetComponent<UIInput>().value);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void ChatRefusesAMessageOverSixtyCharacters()
	{
		using (Wire wire = new Wire())
		{
			ChatSystemUI ui = OpenChat(wire, ChatSystemUI.ChannelType.CHANNEL_WORLD);
			UIInput input = ui.transform.Find("Tex_MyContent/Input").GetComponent<UIInput>();
			try
			{
				// 61 characters raise note 2153 and send nothing.
				input.value = new string('a', 61);
				ui.ButtonClick("Btn_ConfirmSend");
				Assert.Equal(new List<int> { 2153 }, Notes(ui));

				// At exactly 60 characters the message goes out unchanged.
				input.value = new string('a', 60);
				ui.ButtonClick("Btn_ConfirmSend");
				byte channel;
				Assert.Equal(new string('a', 60), SentChat(wire, out channel));
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void ChatAsksToAddTheSenderAsFriend()
	{
		using (Wire wire = new Wire())
		{
			ChatSystemManager chat = ChatSystemManager.GetInstance();
			chat.chatMsgDataList.Clear();
			ChatSystemUI ui = OpenChat(wire, ChatSystemUI.ChannelType.CHANNEL_WORLD);
			try
			{
				// An empty friend list (count 0), so Ann is not a friend and the popup offers to
				// add her.
				wire.Reply((int)OPCODE.nGC_GET_FRIEND_LIST, new Body().I16(0).ToArray());
				wire.Reply((int)OPCODE.nGC_SEND_CHAT_RETURN, Chat(1, 501, "Ann", "anyone?"));
				Frames(2);
				ChatMsgItem item = Assert.Single(ChatItems(ui));
				// Hidden first, so the click on her message is what opens it.
				ui.transform.Find("PopupMenu").gameObject.SetActive(false);

				ui.ButtonClick("ChatMsgItem", item.gameObject);
				Assert.True(ui.transform.Find("PopupMenu").gameObject.activeSelf);
				Assert.Equal("Ann", Text(ui, "PopupMenu/Info/Lb_Name"));
				ui.ButtonClick("Btn_Friend");
				byte[] body = wire.Next(GLOBAL_OPCODE.CG_FRIEND_ADD_P);
				Assert.Equal(501ul, BitConverter.ToUInt64(body, 0));
				// The add request is the 8-byte guid followed by a 300-byte message field.
				Assert.Equal(8 + 300, body.Length);

				wire.Reply((int)OPCODE.nGC_REQUEST_ADD_FRIEND, new Body().U32(0).ToArray());
				Frames();
				// Error 0 on the add request raises note 10020.
				Assert.Equal(new List<int> { 10020 }, Notes(ui));
			}
			finally
			{
				chat.chatMsgDataList.Clear();
				Close(ui);
			}
		}
	}

	[Fact]
	public void ChatFriendButtonOpensTheFriendListForAFriend()
	{
		// The friend screen prefab is loaded, made inactive, and given its art references before
		// the chat window opens it.
		GameObject friendScreen = Prefab("FriendListUI");
		friendScreen.SetActive(false);
		FriendScreenParts(friendScreen.GetComponent<FriendListUI>());
		UiRoot();
		using (Wire wire = new Wire())
		{
			ChatSystemManager chat = ChatSystemManager.GetInstance();
			chat.chatMsgDataList.Clear();
			ChatSystemUI ui = OpenChat(wire, ChatSystemUI.ChannelType.CHANNEL_WORLD);
			try
			{
				// A list with Ann as a friend, then her message. The popup's button switches to
				// tip 2089.
				wire.Reply((int)OPCODE.nGC_GET_FRIEND_LIST, FriendList(Friend(501, "Ann", 0)));
				wire.Reply((int)OPCODE.nGC_SEND_CHAT_RETURN, Chat(1, 501, "Ann", "hi friend"));
				Frames(2);
				ui.ButtonClick("ChatMsgItem", Assert.Single(ChatItems(ui)).gameObject);
				Assert.Equal(UnityHelp.GetTipsStringById(2089), Text(ui, "PopupMenu/Btn_Friend/Label"));

				ui.ButtonClick("Btn_Friend");
				// The click opens the friend list and takes the chat window off the shown list.
				// The friend list in turn sends its own friend-list request.
				Frames(10);
				Assert.True(UIPageManager.GetInstance().curShowUIInstanceDic.ContainsKey("FriendListUI"));
				Assert.DoesNotContain(GameSceneUI.ChatSystemUI, UIPageManager.GetInstance().CurShowUIList);
				wire.Next(GLOBAL_OPCODE.CG_FRIEND_LIST_P);
			}
			finally
			{
				chat.chatMsgDataList.Clear();
				CloseOpened("FriendListUI");
				Close(ui);
			}
		}
	}

	// ---------------- 28. friends and notification events ----------------

	static byte[] Friend(ulong id, string name, int received)
	{
		// Id, 30-byte name, fixed fields, the received flag, then five pairs of four-byte zeros.
		// The flag chooses between the buttons with tips 14043 and 14044.
		Body row = new Body().I64((long)id).Text(name, 30).U32(10).U32(1).U32(0).I8(received).U32(999);
		for (int i = 0; i < 5; i++) row.U32(0).U32(0);
		return row.ToArray();
	}

	static byte[] FriendList(params byte[][] friends)
	{
		// A two-byte count, plus a byte 1 only when the list is not empty, then the friend
		// records.
		List<byte> body = new List<byte>(BitConverter.GetBytes((short)friends.Length));
		if (friends.Length > 0) body.Add(1);
		foreach (byte[] f in friends) body.AddRange(f);
		return body.ToArray();
	}

	static byte[] Player(ulong id, string name)
	{
		// Id, 30-byte name and fixed fields for a recommended player.
		return new Body().I64((long)id).Text(name, 30).U32(8).U32(0).U32(120).I8(0).U32(500).ToArray();
	}

	/// <summary>The references the friend screen's art sets.</summary>
	static void FriendScreenParts(FriendListUI ui)
	{
		// Every path here must exist in the placeholder, or Find returns null and the test fails.
		Transform t = ui.transform;
		ui.BtnMyFriend = t.Find("Btn_MyFriends").gameObject;
		ui.BtnAddFriend = t.Find("Btn_AddFriends").gameObject;
		ui.BtnInviteFriend = t.Find("Btn_InviteFriends").gameObject;
		ui.BtnRecommend = t.Find("Btn_Recommend");
		ui.BtnSearch = t.Find("Btn_Search");
		ui.LbUpperLimite = t.Find("FriendUpperLimit/Lb_Num").GetComponent<UILabel>();
		ui.LbInvieteNumber = t.Find("InviteNumber/Lb_Num").GetComponent<UILabel>();
		ui.GridList = t.Find("ScrollView/Grid").GetComponent<UIGrid>();
		ui.TextSearch = t.Find("TextSearch").gameObject;
		ui.LbTitle = t.Find("Lb_Title").GetComponent<UILabel>();
	}

	/// <summary>The friend screen after its friend list: Ann (not yet encouraged) and Bob.</summary>
	static FriendListUI OpenFriends(Wire wire)
	{
		// Show sends an empty friend-list request after up to ten frames. The reply lists Ann with
		// received 0 and Bob with received 1.
		FriendListUI ui = Screen<FriendListUI>("FriendListUI");
		FriendScreenParts(ui);
		ui.Show(null);
		Frames(10);
		Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_FRIEND_LIST_P));
		wire.Reply((int)OPCODE.nGC_GET_FRIEND_LIST, FriendList(Friend(601, "Ann", 0), Friend(602, "Bob", 1)));
		Frames();
		return ui;
	}

	static List<CommonListItemUI> Rows(FriendListUI ui)
	{
		List<CommonListItemUI> rows = new List<CommonListItemUI>();
		for (int i = 0; i < ui.GridList.transform.childCount; i++)
			rows.Add(ui.GridList.transform.GetChild(i).GetComponent<CommonListItemUI>());
		return rows;
	}

	static string Button(CommonListItemUI row)
	{
		return Text(row, "Button/Normal_Btn/Lb_Text");
	}

	[Fact]
	public void FriendListShowsTheFriendsAndTheLimit()
	{
		using (Wire wire = new Wire())
		{
			FriendListUI ui = OpenFriends(wire);
			try
			{
				List<CommonListItemUI> rows = Rows(ui);
				Assert.Equal(2, rows.Count);
				Assert.Equal("Ann", Text(rows[0], "Friend/Main_Info/Lb_Name").TrimEnd('\0'));
				Assert.Equal(UnityHelp.GetTipsStringById(14043), Button(rows[0]));
				Assert.Equal(UnityHelp.GetTipsStringById(14044), Button(rows[1]));
				// Two friends against the team level's limit of 3.
				Assert.Equal("2/3", ui.LbUpperLimite.text);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	/// <summary>The message box prefab with the references its art sets.</summary>
	static void MessageBoxPrefab()
	{
		// Made inactive once loaded, with the references set on the held object, so a box made
		// from it carries them.
		GameObject prefab = Prefab("FriendMessageBox");
		prefab.SetActive(false);
		FriendMessageBoxUI box = prefab.GetComponent<FriendMessageBoxUI>();
		Transform t = prefab.transform;
		box.Lb_FriendName = t.Find("Top/Lb_Name").GetComponent<UILabel>();
		box.Lb_Level = t.Find("Top/Level/Lb_Level").GetComponent<UILabel>();
		box.Lb_Vip = t.Find("Top/VIP/Lb_VIP").GetComponent<UILabel>();
		box.Lb_TeamStrength = t.Find("Top/TeamStrenth/Lb_Value").GetComponent<UILabel>();
		box.Lb_MessageBox = t.Find("Input_Message/Label").GetComponent<UILabel>();
		box.Input_Message = t.Find("Input_Message").gameObject;
		box.Btn_Close = t.Find("Btn_Sp_Close").gameObject;
		box.Btn_Send = t.Find("Btn_Sp_Send").gameObject;
		box.Btn_Cancle = t.Find("Btn_Sp_Cancle").gameObject;
		box.Lb_Send = t.Find("Btn_Sp_Send/Label").GetComponent<UILabel>();
		box.Lb_Cancle = t.Find("Btn_Sp_Cancle/Label").GetComponent<UILabel>();
	}

	/// <summary>The recommended players: Cid and Dee.</summary>
	static void Recommend(FriendListUI ui, Wire wire)
	{
		ui.ButtonClick("Btn_AddFriends");
		// The recommend request is 20 zero bytes; the search sends the typed name in the same 20
		// bytes.
		Assert.Equal(new byte[20], wire.Next(GLOBAL_OPCODE.CG_FRIEND_RECOMMEND_P));
		List<byte> body = new List<byte>(BitConverter.GetBytes((short)2));
		body.AddRange(Player(701, "Cid"));
		body.AddRange(Player(702, "Dee"));
		wire.Reply((int)OPCODE.nGC_GET_RECOMMEND_FRIEND_LIST, body.ToArray());
		Frames();
	}

	[Fact]
	public void RecommendedPlayersAreListedToAdd()
	{
		using (Wire wire = new Wire())
		{
			FriendListUI ui = OpenFriends(wire);
			try
			{
				Recommend(ui, wire);
				List<CommonListItemUI> rows = Rows(ui);
				Assert.Equal(2, rows.Count);
				Assert.Equal("Dee", Text(rows[1], "Friend/Main_Info/Lb_Name").TrimEnd('\0'));
				// The grid now lists the recommended players rather than friends, and the search
				// panel is visible.
				Assert.Equal(UnityHelp.GetTipsStringById(14042), Button(rows[1]));
				Assert.True(ui.TextSearch.activeSelf);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void FriendSearchNeedsANameTyped()
	{
		using (Wire wire = new Wire())
		{
			FriendListUI ui = OpenFriends(wire);
			try
			{
				Recommend(ui, wire);
				ui.ButtonClick("Btn_Search");
				// With no name typed, the search raises note 10019 and sends nothing.
				Assert.Contains(10019, Notes(ui));

				ui.TextSearch.transform.Find("Lb_Search").GetComponent<UILabel>().text = "Eve";
				ui.ButtonClick("Btn_Search");
				// The request carries the typed name padded with zeros.
				Assert.Equal("Eve", Encoding.UTF8.GetString(wire.Next(GLOBAL_OPCODE.CG_FRIEND_RECOMMEND_P)).TrimEnd('\0'));
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void AddFriendSendsTheMessageAndMarksThePlayerAsked()
	{
		MessageBoxPrefab();
		using (Wire wire = new Wire())
		{
			FriendListUI ui = OpenFriends(wire);
			try
			{
				Recommend(ui, wire);
				CommonListItemUI dee = Rows(ui)[1];
				ui.ButtonClick("Normal_Btn", dee.gameObject);
				FriendMessageBoxUI box = ui.GetComponentInChildren<FriendMessageBoxUI>();
				Assert.Equal("Dee", box.Lb_FriendName.text.TrimEnd('\0'));
				// The message is trimmed of its spaces before it goes on the wire.
				box.Lb_MessageBox.text = " Play with me ";
				box.ButtonClick("Btn_Sp_Send");
				byte[] body = wire.Next(GLOBAL_OPCODE.CG_FRIEND_ADD_P);
				Assert.Equal(702ul, BitConverter.ToUInt64(body, 0));
				Assert.Equal("Play with me", Encoding.UTF8.GetString(body, 8, body.Length - 8).TrimEnd('\0'));

				wire.Reply((int)OPCODE.nGC_REQUEST_ADD_FRIEND, new Body().U32(0).ToArray());
				Frames();
				Assert.Contains(10020, Notes(ui));
				Assert.Equal(UnityHelp.GetTipsStringById(14045), Button(dee));
				// The reply marks the recommended player as applied, and the row's label changes
				// to tip 14045.
				Assert.True(FriendManager.GetInstance().GetRecommendFriendById(702).Applied);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void AddFriendAtTheLimitOpensNoMessageBox()
	{
		MessageBoxPrefab();
		using (Wire wire = new Wire())
		{
			FriendListUI ui = OpenFriends(wire);
			try
			{
				// A second friend-list reply, with Fay. The test counts on this bringing the
				// friends up to the team limit of 3, after which the add button opens no message
				// box.
				wire.Reply((int)OPCODE.nGC_GET_FRIEND_LIST, FriendList(Friend(603, "Fay", 0)));
				Frames();
				Recommend(ui, wire);
				ui.ButtonClick("Normal_Btn", Rows(ui)[0].gameObject);
				Assert.Empty(ui.GetComponentsInChildren<FriendMessageBoxUI>(true));
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void EncourageFriendShowsTheLuckGained()
	{
		using (Wire wire = new Wire())
		{
			FriendListUI ui = OpenFriends(wire);
			try
			{
				CommonListItemUI ann = Rows(ui)[0];
				ui.ButtonClick("Normal_Btn", ann.gameObject);
				// The encourage request begins with the friend's eight-byte id.
				Assert.Equal(601ul, BitConverter.ToUInt64(wire.Next(GLOBAL_OPCODE.CG_FRIEND_ENCOURAGE_P), 0));

				// The friend's id, then 5, which the row shows after tip 14080.
				wire.Reply((int)OPCODE.nGC_ENCOURAGE_FRIEND, new Body().I64(601).I16(5).ToArray());
				Frames();
				Assert.Equal(UnityHelp.GetTipsStringById(14044), Button(ann));
				Assert.Equal(UnityHelp.GetTipsStringById(14080) + " + 5", Text(ann, "Friend/Main_Info/Lb_AddReward"));
				// Ann's received flag turns to 1, so her button shows the 14044 tip like Bob's.
				Assert.Equal(1, FriendManager.GetInstance().GetFriendInfoById(601).friendBaseInfo.Received);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void DeleteFriendTakesTheRowOff()
	{
		using (Wire wire = new Wire())
		{
			FriendListUI ui = OpenFriends(wire);
			try
			{
				// Called directly rather than through a button.
				ui.DelFriend(602);
				Assert.Equal(602ul, BitConverter.ToUInt64(wire.Next(GLOBAL_OPCODE.CG_FRIEND_DEL_P), 0));

				wire.Reply((int)OPCODE.nGC_REQUEST_DEL_FRIEND, new Body().I64(602).ToArray());
				Frames();
				CommonListItemUI left = Assert.Single(Rows(ui));
				Assert.Equal(601ul, left.friendInfo.ID);
				Assert.Contains(10021, Notes(ui));
				// One friend against the limit of 3.
				Assert.Equal("1/3", ui.LbUpperLimite.text);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void ChallengeFriendGetsTheMatchToWatch()
	{
		using (Wire wire = new Wire())
		{
			FriendListUI ui = OpenFriends(wire);
			StandardDataScript tables = StandardDataScript.GetInstance();
			try
			{
				ui.ChallengeFriend(601);
				Assert.Equal(601ul, BitConverter.ToUInt64(wire.Next(GLOBAL_OPCODE.CG_CHALLENGE_FRIEND_P), 0));
				// The request stores the team's group level in PVPManager before any reply
				// arrives.
				Assert.Equal((ushort)RoleManager.getInstance().GetGroupLv(), PVPManager.GetInstance().PerLevel);

				// the reply names the match record; the screen then loads the match scene (not run here)
				wire.Reply((int)OPCODE.nGC_REQUEST_CHALLENGE_FRIEND, new Body().U32(0).I64(601).Text("war/601.txt", 100).ToArray());
				Assert.True(FriendManager.GetInstance().getRequestChallengeFriend);
				Assert.Equal(0u, FriendManager.GetInstance().requestChallengeFriendErrorId);
				Assert.True(tables.isLoadWarText);
				Assert.Equal("war/601.txt", tables.WarTextPath);
			}
			finally
			{
				// Manager and table flags are put back so later tests start clear.
				FriendManager.GetInstance().getRequestChallengeFriend = false;
				tables.isLoadWarText = false;
				Close(ui);
			}
		}
	}

	static byte[] EventRecord(uint id, EVENT_STATE state, string title, ulong sender, string name)
	{
		// Id, state byte, 64-byte title, sender guid, 20-byte name, 20-byte time text and a
		// four-byte zero.
		return new Body().U32(id).I8((int)state).Text(title, 64).I64((long)sender).Text(name, 20).Text("12-14 06:00", 20).U32(0).ToArray();
	}

	static byte[] EventList(EVENT_TYPE type, params byte[][] records)
	{
		// A single type byte, then a four-byte record count.
		List<byte> body = new List<byte> { (byte)type };
		body.AddRange(BitConverter.GetBytes(records.Length));
		foreach (byte[] r in records) body.AddRange(r);
		return body.ToArray();
	}

	/// <summary>The event window as the main window opens it, with no event flags left from before.</summary>
	static EventListUI OpenEvents(bool newFriendEvents, Action beforeFrames = null)
	{
		EventManager events = EventManager.GetInstance();
		// EventManager is a singleton, so every flag from an earlier test is cleared before the
		// window opens.
		events.getFriendEventList = events.getSystemEventList = events.getEventDealResult = events.isReceivedMsg = false;
		events.hasNewFriendEvent = newFriendEvents;
		events.hasNewSystemEvent = false;
		events.getNewEventPrompt = false;
		EventListUI ui = Screen<EventListUI>("EventListUI");
		ui.BtnFriend = ui.transform.Find("Btn_Group/Btn_Friend").gameObject;
		ui.BtnSystem = ui.transform.Find("Btn_Group/Btn_System").gameObject;
		ui.Show(null);
		// Runs after Show but before any frame. The prefab test uses it to deliver the reply
		// before the row bundle can load.
		if (beforeFrames != null) beforeFrames();
		Frames(5);
		return ui;
	}

	[Fact]
	public void EventListReplyBeforeTheRowPrefabIsShownOnceItHasLoaded()
	{
		// the row prefab's bundle is not loaded yet when the reply comes
		typeof(AssetsManager).GetMethod("RemoveAsset", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AssetsManager.GetInstance(), new object[] { "CommonListItemUI" });
		using (Wire wire = new Wire())
		{
			EventListUI ui = OpenEvents(true, () =>
			{
				wire.Next(GLOBAL_OPCODE.CG_MAIL_LIST_P);
				wire.Reply((int)OPCODE.nGC_GET_EVENT_LIST, EventList(EVENT_TYPE.FRIEND_EVENT,
					EventRecord(31, EVENT_STATE.FRIEND_APPLY_UNTREATED, "Friend request", 601, "Ann")));
			});
			try
			{
				// Once the bundle has loaded, the reply's single event is shown.
				Assert.Equal("Ann", Text(Assert.Single(EventRows(ui)), "Event/MainInfo/Lb_Content"));
			}
			finally
			{
				Close(ui);
			}
		}
	}

	static List<CommonListItemUI> EventRows(EventListUI ui)
	{
		List<CommonListItemUI> rows = new List<CommonListItemUI>();
		Transform grid = ui.transform.Find("Windows_Bg/ScrollView/Grid");
		for (int i = 0; i < grid.childCount; i++) rows.Add(grid.GetChild(i).GetComponent<CommonListItemUI>());
		return rows;
	}

	[Fact]
	public void EventListShowsTheFriendEventsNewestFirst()
	{
		using (Wire wire = new Wire())
		{
			EventListUI ui = OpenEvents(true);
			try
			{
				// With new friend events flagged, Show asks for the list with a single byte 1.
				Assert.Equal(new byte[] { 1 }, wire.Next(GLOBAL_OPCODE.CG_MAIL_LIST_P));
				wire.Reply((int)OPCODE.nGC_GET_EVENT_LIST, EventList(EVENT_TYPE.FRIEND_EVENT,
					EventRecord(31, EVENT_STATE.FRIEND_APPLY_UNTREATED, "Friend request", 601, "Ann"),
					EventRecord(32, EVENT_STATE.FRIEND_ENCOURAGE_UNTREATED, "Cheer", 602, "Bob")));
				Frames();

				List<CommonListItemUI> rows = EventRows(ui);
				Assert.Equal(2, rows.Count);
				// Event 32 comes before event 31, so the newer id is listed first.
				Assert.Equal("Cheer", Text(rows[0], "Event/MainInfo/Title/Lb_Title"));
				Assert.Equal("Ann", Text(rows[1], "Event/MainInfo/Lb_Content"));
				Assert.Equal(UnityHelp.GetTipsStringById(14074), Text(rows[1], "Button/Normal_Btn/Lb_Text"));
				// Showing the friend events clears the new-event flag.
				Assert.False(EventManager.GetInstance().hasNewFriendEvent);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void FriendRequestEventAcceptedFromItsMessageBox()
	{
		MessageBoxPrefab();
		using (Wire wire = new Wire())
		{
			EventListUI ui = OpenEvents(true);
			try
			{
				wire.Next(GLOBAL_OPCODE.CG_MAIL_LIST_P);
				wire.Reply((int)OPCODE.nGC_GET_EVENT_LIST, EventList(EVENT_TYPE.FRIEND_EVENT,
					EventRecord(31, EVENT_STATE.FRIEND_APPLY_UNTREATED, "Friend request", 601, "Ann")));
				Frames();
				CommonListItemUI row = Assert.Single(EventRows(ui));
				CommonList list = ui.transform.Find("Windows_Bg/ScrollView").GetComponent<CommonList>();

				// The row's button goes through the list's CommonList handler, not the window's.
				list.ButtonClick("Normal_Btn", row.transform.Find("Button/Normal_Btn").gameObject);
				Assert.Equal(31u, BitConverter.ToUInt32(wire.Next(GLOBAL_OPCODE.CG_MAIL_VIEW_P), 0));
				// Error 0, the event record, then fixed fields, the team strength 4321, the
				// message text and a closing byte.
				wire.Reply((int)OPCODE.nGC_GET_EVENT_VIEW_INFO, new Body().I32(0)
					.U32(31).I8(0).Text("Friend request", 64).I64(601).Text("Ann", 20).Text("12-14 06:00", 20).U32(0)
					.U32(12).U32(2).U32(4321).Text("Be my friend", 256).I8(0).ToArray());
				Frames();
				FriendMessageBoxUI box = ui.GetComponentInChildren<FriendMessageBoxUI>();
				Assert.Equal("Be my friend", box.Lb_MessageBox.text);
				Assert.Equal("4321", box.Lb_TeamStrength.text);

				box.ButtonClick("Btn_Sp_Send");
				// The event id as four bytes, then action byte 1 for accept; deleting uses 3.
				Assert.Equal(new byte[] { 31, 0, 0, 0, 1 }, wire.Next(GLOBAL_OPCODE.CG_MAIL_DEAL_P));
				// error 0, then the event as it now stands
				wire.Reply((int)OPCODE.nGC_EVENT_DEAL_RESULT, Rows(0, EventRecord(31, EVENT_STATE.FRIEND_APPLY_ACCEPTED, "Friend request", 601, "Ann")));
				Frames();
				Assert.Equal(UnityHelp.GetTipsStringById(14075), Text(row, "Button/Normal_Btn/Lb_Text"));
				Assert.Equal("btn_disable", row.transform.Find("Button/Normal_Btn").GetComponent<UISprite>().spriteName);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void ReadMessageDeletedFromItsMessageBoxLeavesTheList()
	{
		MessageBoxPrefab();
		using (Wire wire = new Wire())
		{
			EventListUI ui = OpenEvents(true);
			try
			{
				wire.Next(GLOBAL_OPCODE.CG_MAIL_LIST_P);
				wire.Reply((int)OPCODE.nGC_GET_EVENT_LIST, EventList(EVENT_TYPE.FRIEND_EVENT,
					EventRecord(31, EVENT_STATE.FRIEND_APPLY_ACCEPTED, "Friend request", 601, "Ann"),
					EventRecord(32, EVENT_STATE.FRIEND_MESSAGE_UNTREATED, "Message", 601, "Ann")));
				Frames();
				CommonList list = ui.transform.Find("Windows_Bg/ScrollView").GetComponent<CommonList>();
				// Newest first, so row 0 is event 32, the message.
				list.ButtonClick("Normal_Btn", EventRows(ui)[0].transform.Find("Button/Normal_Btn").gameObject);
				Assert.Equal(32u, BitConverter.ToUInt32(wire.Next(GLOBAL_OPCODE.CG_MAIL_VIEW_P), 0));
				wire.Reply((int)OPCODE.nGC_GET_EVENT_VIEW_INFO, new Body().I32(0)
					.U32(32).I8(10).Text("Message", 64).I64(601).Text("Ann", 20).Text("12-14 06:00", 20).U32(0)
					.U32(12).U32(2).U32(4321).Text("See you", 256).I8(0).ToArray());
				Frames();

				ui.GetComponentInChildren<FriendMessageBoxUI>().ButtonClick("Btn_Sp_Cancle");
				Assert.Equal(new byte[] { 32, 0, 0, 0, 3 }, wire.Next(GLOBAL_OPCODE.CG_MAIL_DEAL_P));
				// error 0: the event is gone
				wire.Reply((int)OPCODE.nGC_EVENT_DEAL_RESULT, new Body().I32(0).ToArray());
				Frames();
				Assert.Equal("Friend request", Text(Assert.Single(EventRows(ui)), "Event/MainInfo/Title/Lb_Title"));
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void NewEventPushLightsTheTabFlags()
	{
		using (Wire wire = new Wire())
		{
			EventListUI ui = OpenEvents(false);
			try
			{
				// The first byte leaves the friend flag off and the second lights the system flag.
				wire.Reply((int)OPCODE.nGC_NEW_EVENT_PROMPT, new byte[] { 0, 1 });
				Frames();
				Assert.True(EventManager.GetInstance().hasNewSystemEvent);
				Assert.False(ui.transform.Find("Btn_Group/Btn_Friend/Sp_Friend_NewFlag").gameObject.activeSelf);
				Assert.True(ui.transform.Find("Btn_Group/Btn_System/Sp_System_NewFlag").gameObject.activeSelf);
			}
			finally
			{
				EventManager.GetInstance().hasNewSystemEvent = false;
				Close(ui);
			}
		}
	}

	// ---------------- 25. operations activities ----------------

	static byte[] OpenEvent(uint id, int open, ulong start, ulong end)
	{
		// Id, open byte, then start and end as eight-byte seconds.
		return new Body().U32(id).I8(open).I64((long)start).I64((long)end).ToArray();
	}

	static UIRoot UiRoot()
	{
		// Finds the existing UI Root, or makes one with a UIRoot component.
		GameObject root = GameObject.Find("UI Root");
		if (root == null) root = EngineLoop.NewPlaceholder("UI Root");
		return root.GetComponent<UIRoot>();
	}

	/// <summary>A window that the main window opens by name, closed with what it opened.</summary>
	static void CloseOpened(params string[] names)
	{
		// An entry held as null is only removed. Every name is handled before the one frame that
		// carries out the destroys.
		foreach (string name in names)
		{
			Transform opened;
			if (UIPageManager.GetInstance().curShowUIInstanceDic.TryGetValue(name, out opened))
			{
				UIPageManager.GetInstance().curShowUIInstanceDic.Remove(name);
				if (opened != null) UnityEngine.Object.Destroy(opened.gameObject);
			}
		}
		EngineLoop.Frame();
	}

	[Fact]
	public void OperationsListShowsTheOpenEventsAndOpensTheirText()
	{
		List<byte> push = new List<byte>(BitConverter.GetBytes(3));
		// Event 11 is open with no times, event 12 is open from second 1 to 4000000000, and event
		// 13 is closed.
		push.AddRange(OpenEvent(11, 1, 0, 0));
		push.AddRange(OpenEvent(12, 1, 1, 4000000000));
		push.AddRange(OpenEvent(13, 0, 0, 0));
		UiRoot();
		using (Wire wire = new Wire())
		{
			// the game clock past the timed event's start (second 1)
			while (RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup) < 1) EngineLoop.Frame();
			wire.Reply((int)OPCODE.nGC_SEND_OPERATION_P, push.ToArray());
			OprViewUI ui = Screen<OprViewUI>("OprViewUI");
			try
			{
				ui.Show(null);
				Frames(30);
				Transform grid = ui.transform.Find("Sp_Body/Scroll View/Grid");
				Assert.Equal(2, grid.childCount);
				// Only the two open events are listed, with the timed event 12 ahead of event 11.
				Assert.Equal("12", grid.GetChild(0).name);
				Assert.Equal("11", grid.GetChild(1).name);
				// the timed event counts down
				Assert.Matches("^\\d+:\\d+:\\d+$", Text(grid.GetChild(0), "sp_timebg/lb_time"));

				// Event buttons are named by the event id.
				ui.ButtonClick("11");
				Frames(30);
				Transform text = UIPageManager.GetInstance().curShowUIInstanceDic["OprActDscUI"];
				Assert.Equal("Welcome", Text(text, "BG/Label"));
				Assert.Contains("Play more", Text(text, "dsc_view/_dsc"));
			}
			finally
			{
				// The activity open list is shared state, so it is cleared for the next test.
				ActivityCenterDataManager.GetInstance().ClearaActivityOpenInfoList();
				CloseOpened("OprActDscUI");
				Close(ui);
			}
		}
	}

	[Fact]
	public void RechargeEventTierClaimedWhenReached()
	{
		using (Wire wire = new Wire())
		{
			RechargeActivityUI ui = Screen<RechargeActivityUI>("RechargeActivityUI");
			try
			{
				// Opens event 12, whose tiers 1 and 2 need 0 and 1000000.
				ui.Show(12u);
				Frames(30);
				Transform grid = ui.transform.Find("ScrollView/Grid");
				Transform reached = grid.Find("RewardItem_1/Bt_GetAward");
				Assert.Equal("btn_Normal_02", reached.GetComponent<UISprite>().spriteName);
				Assert.Equal("btn_disable", grid.Find("RewardItem_2/Bt_GetAward").GetComponent<UISprite>().spriteName);

				ui.ButtonClick("Bt_GetAward", reached.gameObject);
				// The second byte is the tier's index, 1.
				Assert.Equal(new byte[] { 8, 1, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().U32(0).ToArray());
				Frames();
				Assert.Equal("btn_received", reached.GetComponent<UISprite>().spriteName);
				Assert.True(HasChild(ui.transform, "CommonPromptBox"));
			}
			finally
			{
				// Event tiers are recorded in m_PayGiftInfoList, separate from the m_GiftInfoList
				// used by the gift screens.
				RoleManager.getInstance().m_PayGiftInfoList.RemoveAll(g => g.bType == (uint)GIFTTYPE.GIFTTYPE_RECHARGE);
				Close(ui);
			}
		}
	}

	[Fact]
	public void SpendingEventTierStaysClaimedWhenTheWindowReopens()
	{
		using (Wire wire = new Wire())
		{
			ConsumptionActivityUI ui = Screen<ConsumptionActivityUI>("ConsumptionActivityUI");
			ConsumptionActivityUI again = null;
			try
			{
				ui.Show(null);
				Frames(30);
				// Tier 5 needs 0 and is reached, while tier 6, at 1000000, is not.
				Transform reached = ui.transform.Find("ScrollView/Grid/RewardItem_5/Bt_GetAward");
				Assert.Equal("btn_Normal_02", reached.GetComponent<UISprite>().spriteName);
				Assert.Equal("btn_disable", ui.transform.Find("ScrollView/Grid/RewardItem_6/Bt_GetAward").GetComponent<UISprite>().spriteName);

				ui.ButtonClick("Bt_GetAward", reached.gameObject);
				Assert.Equal(new byte[] { (byte)GIFTTYPE.GIFTTYPE_CONSUMPTION, 5, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().U32(0).ToArray());
				Frames();
				Assert.Equal("btn_received", reached.GetComponent<UISprite>().spriteName);

				// A second window built after the claim. It has no state of its own, so its
				// received sprite must come from RoleManager's record.
				again = Screen<ConsumptionActivityUI>("ConsumptionActivityUI");
				again.Show(null);
				Frames(30);
				Assert.Equal("btn_received", again.transform.Find("ScrollView/Grid/RewardItem_5/Bt_GetAward").GetComponent<UISprite>().spriteName);
			}
			finally
			{
				// Tier 5's claim record is removed so later tests find it unclaimed.
				RoleManager.getInstance().m_PayGiftInfoList.RemoveAll(g => g.GiftID == 5);
				if (again != null) UnityEngine.Object.Destroy(again.gameObject);
				Close(ui);
			}
		}
	}

	[Fact]
	public void OnlineGiftClaimsAsManyRowsAsTheServerCounts()
	{
		GiftRowPrefab("LvGiftListItemUI");
		using (Wire wire = new Wire())
		{
			// One record for event 13 with value 1, so only the first of its tiers, 3 and 4, can
			// be claimed.
			wire.Reply((int)OPCODE.nGC_SEND_OPERATION_DATA_P, new Body().I32(1).U32(13).U32(1).ToArray());
			OnlineGiftUI ui = Screen<OnlineGiftUI>("OnlineGiftUI");
			// The art's template row also carries GiftListItemUI, so it gets its references here
			// and is then removed from the row list.
			Transform template = ui.transform.Find("MainUI/ScrollView/Grid/Item");
			GiftListItemUI parts = template.GetComponent<GiftListItemUI>();
			parts.grid = template.Find("Grid").GetComponent<UIGrid>();
			parts.trans_btn_receive = template.Find("Btn_Receive");
			try
			{
				ui.Show(13u);
				Frames(5);
				List<GiftListItemUI> rows = new List<GiftListItemUI>(ui.transform.Find("MainUI/ScrollView/Grid").GetComponentsInChildren<GiftListItemUI>());
				rows.Remove(parts);
				Assert.Equal(2, rows.Count);
				Assert.Equal("btn_disable", rows[1].trans_btn_receive.GetComponent<UISprite>().spriteName);

				ui.ButtonClick("Btn_Receive", rows[0].gameObject);
				// The second byte is tier index 3, the first of event 13's tiers.
				Assert.Equal(new byte[] { 5, 3, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().U32(0).ToArray());
				Frames();
				Assert.Equal("btn_received", rows[0].trans_btn_receive.GetComponent<UISprite>().spriteName);
				Assert.True(RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_DAYLIY_LOGIN, 3));
			}
			finally
			{
				// Both the daily-login claim records and the activity open list are cleared for
				// later tests.
				RoleManager.getInstance().m_GiftInfoList.RemoveAll(g => g.bType == (uint)GIFTTYPE.GIFTTYPE_DAYLIY_LOGIN);
				ActivityCenterDataManager.GetInstance().ClearaActivityOpenInfoList();
				Close(ui);
			}
		}
	}

	[Fact]
	public void DailyRechargeGiftOfTheDayIsClaimed()
	{
		using (Wire wire = new Wire())
		{
			// the event (start 0) is on its day d: today's gift and tomorrow's
			uint now = (uint)RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
			// The event's day counts from its start at 0 and rounds up. For example, now = 90000
			// gives 1 remainder 3600, hence day 2; now = 86400 gives exactly day 1; and now = 0
			// gives day 0.
			uint day = now % 86400 > 0 ? now / 86400 + 1 : now / 86400;
			// Today's tier 7 pays pack 901 and tomorrow's tier 8 pays 902. The constructor's
			// Tables restores the full file for the next test.
			File.WriteAllBytes(define.GetLocalDocumentDirAssetsPath() + "file/GiftEventInfo.dat",
				Rows(2, GiftTier(7, 3, 0, 0, 901, day), GiftTier(8, 3, 0, 0, 902, day + 1)));
			StandardDataScript.GetInstance().ClearConfigFileNameList();
			DailyChargeRewardUI ui = Screen<DailyChargeRewardUI>("DailyChargeRewardUI");
			try
			{
				ui.Show(3u);
				Frames(3);
				// Only today's tier is shown, and it holds pack 901's 50 diamonds.
				Assert.Equal(50, Assert.Single(ui.itemList).goods_num);
				Transform button = ui.transform.Find("Btn_Receive");
				Assert.Equal("btn_Normal_02", button.GetComponent<UISprite>().spriteName);

				ui.ButtonClick("Btn_Receive");
				Assert.Equal(new byte[] { (byte)GIFTTYPE.GIFTTYPE_DAYLIY_RECHARGE, 7, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().U32(0).ToArray());
				Frames();
				// After this claim the button is disabled rather than shown as received.
				Assert.Equal("btn_disable", button.GetComponent<UISprite>().spriteName);
				Assert.True(RoleManager.getInstance().IsDaylyRechargeGiftReceived(GIFTTYPE.GIFTTYPE_DAYLIY_RECHARGE, 7));
			}
			finally
			{
				RoleManager.getInstance().m_PayGiftInfoList.RemoveAll(g => g.GiftID == 7);
				Close(ui);
			}
		}
	}

	[Fact]
	public void FirstRechargeGiftClaimIsRecorded()
	{
		using (Wire wire = new Wire())
		{
			// Whether the team has recharged decides which of the two buttons is shown. The claim
			// button is pressed in either case.
			bool recharged = RoleManager.getInstance().GetTotalRecharge() != 0;
			FirstRechargeGiftUI ui = Screen<FirstRechargeGiftUI>("FirstRechargeGiftUI");
			try
			{
				ui.Show(null);
				Frames(30);
				Transform claim = ui.transform.Find("Btn_GetGift");
				Assert.Equal(recharged, claim.gameObject.activeSelf);
				Assert.Equal(!recharged, ui.transform.Find("Btn_Recharge").gameObject.activeSelf);

				ui.ButtonClick("Btn_GetGift");
				Assert.Equal(new byte[] { 1, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().U32(0).ToArray());
				Frames();
				Assert.Equal("btn_received", claim.GetComponent<UISprite>().spriteName);
				// Pack 1001 is the first-recharge pack in the gift table.
				Assert.True(RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_FIRST, 1001));
			}
			finally
			{
				RoleManager.getInstance().m_GiftInfoList.RemoveAll(g => g.GiftID == 1001);
				Close(ui);
			}
		}
	}

	static byte[] PlanBought(params uint[] plans)
	{
		// A four-byte count, then per plan three four-byte zeros, the plan id and a 64-byte text.
		Body body = new Body().I32(plans.Length);
		foreach (uint id in plans) body.U32(0).U32(0).U32(0).U32(id).Text("", 64);
		return body.ToArray();
	}

	[Fact]
	public void GrowthPlanRewardClaimedAfterTheBuy()
	{
		using (Wire wire = new Wire())
		{
			// Plan 77 is reported bought before the window opens.
			wire.Reply((int)OPCODE.nGC_SEND_GROWUP_REWARD, PlanBought(77));
			GrowUpPlanUI ui = Screen<GrowUpPlanUI>("GrowUpPlanUI");
			try
			{
				ui.Show(null);
				Frames(10);
				List<PlanRewardListItem> rows = new List<PlanRewardListItem>(ui.transform.Find("ScrollView/Grid").GetComponentsInChildren<PlanRewardListItem>());
				Assert.Equal(2, rows.Count);
				Assert.Equal(200, rows[1].goosInfoStruct.goods_num);
				// With rewards bought but unclaimed, the plan's check shows.
				Assert.True(GrowUpPlanUI.IsShow());

				ui.ButtonClick("Bt_GetAward", rows[1].gameObject);
				byte[] body = wire.Next(GLOBAL_OPCODE.CG_GET_GROWUP_REWARD_P);
				Assert.Equal(77u, BitConverter.ToUInt32(body, 0));
				// The plan id, then 2 for the second row, so the slot number sent counts from 1.
				Assert.Equal(2, BitConverter.ToInt32(body, 4));
				wire.Reply((int)OPCODE.nGC_GET_GROWUP_REWARD, new Body().U32(0).ToArray());
				Frames();
				Assert.Equal("btn_received", rows[1].transform.Find("Bt_GetAward").GetComponent<UISprite>().spriteName);
				// No bought plan has an unclaimed reward left after the claim.
				Assert.False(GrowUpPlanUI.IsShow());
			}
			finally
			{
				// An empty bought list puts the shared plan state back for later tests.
				wire.Reply((int)OPCODE.nGC_SEND_GROWUP_REWARD, PlanBought());
				Close(ui);
			}
		}
	}

	[Fact]
	public void GrowthPlanShowsItsRewardsAsAPercentOfItsCost()
	{
		using (new Wire())
		{
			GrowUpPlanUI ui = Screen<GrowUpPlanUI>("GrowUpPlanUI");
			try
			{
				ui.Show(null);
				Frames(10);
				// 100 + 200 diamonds for a cost of 500
				Assert.Equal("60%", Text(ui.transform, "BuyLayer/Hide/Profit/Label"));
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void GrowthPlanBuyBelowItsVipLevelAsksToRecharge()
	{
		using (Wire wire = new Wire())
		{
			GrowUpPlanUI ui = Screen<GrowUpPlanUI>("GrowUpPlanUI");
			try
			{
				ui.Show(null);
				Frames(10);
				ui.ButtonClick("Btn_Buy", ui.transform.Find("BuyLayer/Hide/Btn_Buy").gameObject);
				// Plan 77 is not bought here, and pressing buy only opens a prompt.
				Assert.True(HasChild(ui.transform, "CommonPromptBox"));

				// nothing was sent: the next frame is the claim
				ui.ButtonClick("Bt_GetAward", ui.transform.Find("ScrollView/Grid").GetComponentsInChildren<PlanRewardListItem>()[0].gameObject);
				wire.Next(GLOBAL_OPCODE.CG_GET_GROWUP_REWARD_P);
			}
			finally
			{
				Close(ui);
			}
		}
	}

	[Fact]
	public void ExchangeEventCountsTheDaysExchanges()
	{
		// The manager is disposed before and after the test, so its exchange counts start empty.
		ExchangeActivityManager.DisposeInstance();
		using (Wire wire = new Wire())
		{
			// One record: index 1 exchanged once.
			wire.Reply((int)OPCODE.nGC_SEND_EXCHANGE_DATA_P, new Body().I32(1).U32(1).U32(1).ToArray());
			ExchangeActivityUI ui = Screen<ExchangeActivityUI>("ExchangeActivityUI");
			// the row template of the art is hidden
			ui.transform.Find("MainUI/ScrollView/Grid/Item").gameObject.SetActive(false);
			try
			{
				ui.Show(14u);
				Frames(5);
				List<ExchangeActivityItemUI> rows = new List<ExchangeActivityItemUI>(ui.transform.Find("MainUI/ScrollView/Grid").GetComponentsInChildren<ExchangeActivityItemUI>());
				Assert.Equal(2, rows.Count);
				ExchangeActivityItemUI open = rows.Find(r => r.exchangeGiftInfo.index == 1);
				// The row shows what is left of the limit: 2 minus the 1 used gives 1/2, and 0/2
				// after this exchange.
				Assert.Equal("1/2", Text(open, "Lb_Times"));
				Assert.True(open.canExchange);
				// three of an item the team does not hold: the cost's number shows none held of three
				ExchangeActivityItemUI shortRow = rows.Find(r => r.exchangeGiftInfo.index == 2);
				Assert.False(shortRow.canExchange);
				Transform held = shortRow.GetComponentInChildren<ItemGoodsUI>().transform.Find("Lb_Num");
				Assert.True(held.gameObject.activeSelf);
				Assert.EndsWith("0[-]/3", held.GetComponent<UILabel>().text);

				ui.ButtonClick("Btn_Exchange", open.gameObject);
				Assert.Equal(1u, BitConverter.ToUInt32(wire.Next(GLOBAL_OPCODE.CG_EXCHANGE_EVENT_P), 0));
				// Error 0 for the exchange, which uses up the last of index 1's limit and opens
				// the reward prompt.
				wire.Reply((int)OPCODE.nGC_EXCHANGE_EVENT_P, new Body().U32(0).ToArray());
				Frames();
				Assert.Equal("0/2", Text(open, "Lb_Times"));
				Assert.False(open.canExchange);
				Assert.True(HasChild(ui.transform, "CommonPromptBox"));
			}
			finally
			{
				ExchangeActivityManager.DisposeInstance();
				Close(ui);
			}
		}
	}
}
