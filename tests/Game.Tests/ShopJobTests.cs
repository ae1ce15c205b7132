/*
 * Drives the shop and activity managers and screens over a scripted connection. Wire.Next returns
 * the body of a request sent under an opcode, and Wire.Reply feeds a reply that the registered
 * handler has already processed when the call returns. Tables() writes one fixed set of small .dat
 * tables whose rows many asserts count on, and Team() replays the login and money replies that set
 * level, VIP, buy counts and diamonds. Screen<T>() builds each screen under its own UI root and
 * Close() destroys it, while EngineLoop.Run and Frame advance frames so that coroutines and Update
 * run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// The daily activity hub (snack, black market, NaFeng gift, honor shop, month card), the temple,
// bingo, the shops and the buying of gold / physical / energy, as the first commit's screens and
// managers run them: the request the client sends, the reply through NetWorkManager.MsgProc to the
// handler the program registers, and the state the screen then reads.
[Collection("engine")]
public class ShopJobTests : IDisposable
{
	// ---------------- shared set-up ----------------

	public ShopJobTests()
	{
		// The read posted on the last test's game socket ends only after that socket is closed; its
		// callback reads NetWorkManager's socket field, so a new connection made before it has run
		// is the one it closes. Let it run first, before and after each test here.
		System.Threading.Thread.Sleep(100);
	}

	public void Dispose()
	{
		System.Threading.Thread.Sleep(100);
	}

	/// <summary>
	/// Root of the one table folder shared by every test in this class. It is made on the first
	/// Tables() call and reused afterwards, since the rows written are the same each time.
	/// </summary>
	static string tableDir;

	/// <summary>The setup tables these jobs read, the same rows every time, under one document
	/// folder; the loaded-table list is cleared so that they are read from here.</summary>
	static void Tables()
	{
		if (tableDir == null)
		{
			string root = Path.Combine(Path.GetTempPath(), "game-tests-shop-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "streaming"));
			Directory.CreateDirectory(Path.Combine(root, "persistent"));
			tableDir = root;
		}
		// Paths are set again on every call because other tests point Application elsewhere. The
		// language is set before InitDataPath so the document path comes out the same each time.
		Application.SetPaths(Path.Combine(tableDir, "streaming"), Path.Combine(tableDir, "persistent"));
		GlobalSetting.game_Language = GameLanguage.SimplifiedChinese;
		define.InitDataPath();
		string fileDir = define.GetLocalDocumentDirAssetsPath() + "file/";
		Directory.CreateDirectory(fileDir);
		// Every table is rewritten on each call, so a file changed by one test still gives the
		// next test the fixed rows.
		File.WriteAllBytes(fileDir + "TipsOverallInfo.dat", TipsTable());
		// advancedshopinfo and GiftRewardInfo are written as a bare zero row count, so they load
		// but hold no rows.
		File.WriteAllBytes(fileDir + "advancedshopinfo.dat", BitConverter.GetBytes(0));
		File.WriteAllBytes(fileDir + "OverallTimeInfo.dat", OverallTimeTable());
		File.WriteAllBytes(fileDir + "VipLvInfo.dat", VipTable());
		File.WriteAllBytes(fileDir + "overallparameterinfo.dat", ParameterTable());
		File.WriteAllBytes(fileDir + "ItemBaseInfo.dat", ItemTable());
		File.WriteAllBytes(fileDir + "GiftRewardInfo.dat", BitConverter.GetBytes(0));
		File.WriteAllBytes(fileDir + "bingoimgqueue.dat", BingoHeadTable());
		File.WriteAllBytes(fileDir + "bingorewardinfo.dat", BingoRewardTable());
		File.WriteAllBytes(fileDir + "paybaseinfo.dat", PackTable());
		File.WriteAllBytes(fileDir + "MysteriousShopInfo.dat", MysteriousGoodsTable());
		File.WriteAllBytes(fileDir + "guildlvupinfo.dat", ClubLevelTable());
		StandardDataScript.GetInstance().ClearConfigFileNameList();
	}

	/// <summary>
	/// Each tips row is a short id, a zero short, then the text in a 256-byte field. The payment
	/// test expects the text of 1032 as its note, and the VIP rows name tip 2001, whose text the
	/// VIP page shows.
	/// </summary>
	static byte[] TipsTable()
	{
		string[][] tips = { new[] { "22007", "+{0}" }, new[] { "1032", "no payment here" }, new[] { "2001", "more buys" } };
		List<byte> data = new List<byte>(BitConverter.GetBytes(tips.Length));
		foreach (string[] tip in tips)
		{
			data.AddRange(BitConverter.GetBytes(short.Parse(tip[0])));
			data.AddRange(BitConverter.GetBytes((short)0));
			Put(data, tip[1], 256);
		}
		return data.ToArray();
	}

	/// <summary>Diamond price of the n-th buy of the day: physical 50n, energy 40n, gold 10n;
	/// bingo flash and reset cost nothing the first time, then 20.</summary>
	static byte[] OverallTimeTable()
	{
		// Three rows, one per buy of the day, each twelve uints; row 2 reads 2, 100, 80, 20, 0, 0,
		// 0, 20, 20, 5, 0, 0. There is no fourth row, so a fourth buy or refresh finds no price
		// row, which the honor-shop and gold tests rely on.
		List<byte> data = new List<byte>(BitConverter.GetBytes(3));
		for (uint n = 1; n <= 3; n++)
		{
			uint bingo = n == 1 ? 0u : 20u;
			foreach (uint v in new uint[] { n, 50 * n, 40 * n, 10 * n, 0, 0, 0, bingo, bingo, 5, 0, 0 })
			{
				data.AddRange(BitConverter.GetBytes(v));
			}
		}
		return data.ToArray();
	}

	/// <summary>VIP 0 buys physical, energy and gold 3 times a day, VIP 1 four times, VIP 4 five
	/// times; each level asks for 100 diamonds recharged a level.</summary>
	static byte[] VipTable()
	{
		// Holds levels 0, 1 and 4 only; the VIP page test depends on there being no level 2. Each
		// row is eight uints (level, level*100, times, times, four zeros), ushort times, six zero
		// ushorts, tip id "2001" in 256 bytes, a zero ushort, an empty 32-byte string, seven uints
		// ending in times three times, two zero ushorts and a zero uint.
		List<byte> data = new List<byte>(BitConverter.GetBytes(3));
		foreach (uint lv in new uint[] { 0, 1, 4 })
		{
			// VIP 4 gets 5 buys a day. The gold test's team is at VIP 4 with 2 gold buys done, so
			// it has 3 left.
			uint times = lv == 0 ? 3u : lv == 1 ? 4u : 5u;
			foreach (uint v in new uint[] { lv, lv * 100, times, times, 0, 0, 0, 0 }) data.AddRange(BitConverter.GetBytes(v));
			data.AddRange(BitConverter.GetBytes((ushort)times));
			for (int i = 0; i < 6; i++) data.AddRange(BitConverter.GetBytes((ushort)0));
			Put(data, "2001", 256);
			data.AddRange(BitConverter.GetBytes((ushort)0));
			Put(data, "", 32);
			foreach (uint v in new uint[] { 0, 0, 0, 0, times, times, times }) data.AddRange(BitConverter.GetBytes(v));
			data.AddRange(BitConverter.GetBytes((ushort)0));
			data.AddRange(BitConverter.GetBytes((ushort)0));
			data.AddRange(BitConverter.GetBytes(0u));
		}
		return data.ToArray();
	}

	/// <summary>Head queue 1: heads 1..25 in order.</summary>
	static byte[] BingoHeadTable()
	{
		// The table holds a row count of 1, queue id 1, and the heads as one comma-separated
		// string. Cell k (counted from 0) shows head k+1, so grid child "6" shows head "7". Queue
		// 2 has no row, which one bingo test makes use of.
		List<byte> data = new List<byte>(BitConverter.GetBytes(1));
		data.AddRange(BitConverter.GetBytes(1u));
		string[] heads = new string[25];
		for (int i = 0; i < 25; i++) heads[i] = (i + 1).ToString();
		Put(data, string.Join(",", heads), 1024);
		return data.ToArray();
	}

	/// <summary>One reward: for the first line.</summary>
	static byte[] BingoRewardTable()
	{
		// One row: a ushort 1 and a zero uint.
		List<byte> data = new List<byte>(BitConverter.GetBytes(1));
		data.AddRange(BitConverter.GetBytes((ushort)1));
		data.AddRange(BitConverter.GetBytes(0u));
		return data.ToArray();
	}

	/// <summary>Six recharge packs (pack n: 60n diamonds + 6n, price 6n) and the month card.</summary>
	static byte[] PackTable()
	{
		// Each row is uint n, a zero uint, float price 6n, then uints 60n, 6n, two zeros and a
		// flag set only on row 7. Row 6 gives the "360+36" the recharge page shows, and row 7
		// gives the 420 + 42 for 42 of the month-card order.
		List<byte> data = new List<byte>(BitConverter.GetBytes(7));
		for (uint n = 1; n <= 7; n++)
		{
			data.AddRange(BitConverter.GetBytes(n));
			data.AddRange(BitConverter.GetBytes(0u));
			data.AddRange(BitConverter.GetBytes(6f * n));
			foreach (uint v in new uint[] { 60 * n, 6 * n, 0, 0, n == 7 ? 1u : 0u }) data.AddRange(BitConverter.GetBytes(v));
		}
		return data.ToArray();
	}

	/// <summary>Mysterious-shop goods: a rare temple item, a common temple item, a rare black-market item.</summary>
	static byte[] MysteriousGoodsTable()
	{
		List<byte> data = new List<byte>(BitConverter.GetBytes(3));
		// Each triple is the goods id, the shop type (1 for the black market and 3 for the temple,
		// matching the request bodies) and the byte written after the name. Each row is uint id,
		// uint type, an empty 255-byte name, that byte, item 30001, the id again, short 0 and
		// short 10.
		foreach (uint[] row in new[] { new uint[] { 1, 3, 6 }, new uint[] { 2, 3, 5 }, new uint[] { 3, 1, 7 } })
		{
			data.AddRange(BitConverter.GetBytes(row[0]));
			data.AddRange(BitConverter.GetBytes(row[1]));
			Put(data, "", 255);
			data.Add((byte)row[2]);
			data.AddRange(BitConverter.GetBytes(30001u));
			data.AddRange(BitConverter.GetBytes(row[0]));
			data.AddRange(BitConverter.GetBytes((short)0));
			data.AddRange(BitConverter.GetBytes((short)10));
		}
		return data.ToArray();
	}

	/// <summary>Club level 2 opens the club shop with goods 9 and 7.</summary>
	static byte[] ClubLevelTable()
	{
		List<byte> data = new List<byte>(BitConverter.GetBytes(1));
		// One row for club level 2: five uints, then the goods list "9|7" in 255 bytes. The club
		// shop test's goods 7, 8 and 9 therefore show as two, with goods 8 left out.
		foreach (uint v in new uint[] { 2, 0, 20, 0, 1 }) data.AddRange(BitConverter.GetBytes(v));
		Put(data, "9|7", 255);
		return data.ToArray();
	}

	/// <summary>2007: gold got per buy.</summary>
	static byte[] ParameterTable()
	{
		// One row: id 2007, a zero ushort and the value 1000. Three gold buys therefore show 3000
		// gold in the gold dialog.
		List<byte> data = new List<byte>(BitConverter.GetBytes(1));
		data.AddRange(BitConverter.GetBytes(2007u));
		data.AddRange(BitConverter.GetBytes((ushort)0));
		data.AddRange(BitConverter.GetBytes(1000u));
		return data.ToArray();
	}

	/// <summary>Item 30001, quality 2.</summary>
	static byte[] ItemTable()
	{
		// One row: id 30001, the name "Card" in 64 bytes, bytes 1 and 2, 21 zero bytes, an empty
		// 256-byte text, four zero bytes and two empty 255-byte texts. Every shop and mysterious
		// goods row in these tests points at this item.
		List<byte> data = new List<byte>(BitConverter.GetBytes(1));
		data.AddRange(BitConverter.GetBytes(30001u));
		Put(data, "Card", 64);
		data.Add(1);
		data.Add(2);
		data.AddRange(new byte[4 + 2 + 4 + 1 + 2 + 4 + 4]);
		Put(data, "", 256);
		data.AddRange(new byte[4]);
		Put(data, "", 255);
		Put(data, "", 255);
		return data.ToArray();
	}

	/// <summary>The team's data as the character login sends it: VIP level, today's buy counts and
	/// the last snack time; then its money.</summary>
	static void Team(Wire wire, int vip, int phyTimes, int goldTimes, uint recePhyTime, int diamond, int phy = 0, int energy = 0, int recharge = 0, int level = 30, int money = 0)
	{
		// The RoleManager instance is created before the two replies below are dispatched.
		RoleManager.getInstance();
		// The login body is I64 1, I32 0, the name padded to TEAM_NAME_LENGTH, level and VIP as
		// bytes, I32 0, total recharge, phyTimes written twice, the gold buy count, the last snack
		// time, eleven zero ints and the server id GuideDataManager holds. Sending it again later
		// replaces these values, which is how tests raise the level or VIP partway through.
		Body login = new Body().I64(1).I32(0).Text("Tester", RoleManager.TEAM_NAME_LENGTH).I8(level).I8(vip)
			.I32(0).I32(recharge).I32(phyTimes).I32(phyTimes).I32(goldTimes).U32(recePhyTime);
		for (int i = 0; i < 11; i++) login.I32(0);
		login.I32(GuideDataManager.GetInstance().ServerBigId);
		wire.Reply((int)OPCODE.nCG_CHARACTER_LOGIN_P, login.ToArray());
		// The money body is money, diamonds, three zero ints, physical, energy and a final zero.
		wire.Reply((int)OPCODE.nGC_PLAYER_MONEYINFO_P, new Body().I32(money).I32(diamond).I32(0).I32(0).I32(0).I32(phy).I32(energy).I32(0).ToArray());
	}

	/// <summary>
	/// Writes the same fixed-width UTF-8 field the table files use: the text is copied into a
	/// zeroed buffer of width bytes, and longer text throws.
	/// </summary>
	static void Put(List<byte> row, string text, int width)
	{
		byte[] b = new byte[width];
		byte[] t = Encoding.UTF8.GetBytes(text);
		Array.Copy(t, b, t.Length);
		row.AddRange(b);
	}

	/// <summary>The scene's manager object that every screen looks up.</summary>
	static DataManager SceneManager()
	{
		// Looks the object up by name first, so repeated calls reuse one _SceneManager and one
		// DataManager instead of adding a second component.
		GameObject go = GameObject.Find("_SceneManager");
		if (go == null)
		{
			go = EngineLoop.NewPlaceholder("_SceneManager");
		}
		DataManager dm = go.GetComponent<DataManager>();
		return dm != null ? dm : go.AddComponent<DataManager>();
	}

	/// <summary>A screen as its bundle brings it: the art (a placeholder) with the screen's script,
	/// put under an NGUI root that holds no other screen.</summary>
	static T Screen<T>(string name) where T : Component
	{
		// what the loading screen loads for the main scene (its sounds among them)
		DataManager scene = SceneManager();
		// The bundles load as coroutines on the scene object. Run(3) gives them frames to finish
		// before the screen is built.
		scene.StartCoroutine(AssetsManager.LoadAssetBundle("MainUI"));
		// and what the login scene loads for every later screen: the note and the prompt box
		scene.StartCoroutine(AssetsManager.LoadAssetBundle("NoteUI", "sceneUI/Common/NoteUI.unity3d", true));
		scene.StartCoroutine(AssetsManager.LoadAssetBundle("CommonPromptBox", "sceneUI/Common/CommonPromptBox.unity3d", true));
		EngineLoop.Run(3);
		// Each screen gets its own UIRoot. Notes and Close both go through NGUITools.GetRoot, so
		// they see only this screen and what it opened.
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject go = EngineLoop.NewPlaceholder(name);
		go.transform.parent = root.transform;
		return go.AddComponent<T>();
	}

	/// <summary>The text of the notes shown under the screen's root.</summary>
	static List<string> Notes(Component screen)
	{
		List<string> texts = new List<string>();
		// Inactive notes are included (GetComponentsInChildren with true), so a note that has
		// already hidden itself is still read.
		foreach (NoteUI note in NGUITools.GetRoot(screen.gameObject).GetComponentsInChildren<NoteUI>(true))
		{
			texts.Add(note.transform.Find("WindowsBg/TextBoxBg/Label").GetComponent<UILabel>().text);
		}
		return texts;
	}

	static void Close(Component screen)
	{
		// Destroying the root removes the screen and everything opened under it. The frame lets
		// the destruction take effect before the next test.
		UnityEngine.Object.Destroy(NGUITools.GetRoot(screen.gameObject));
		EngineLoop.Frame();
	}

	// ---------------- 20. daily activity hub ----------------

	/// <summary>Mysterious-shop goods: position (from 1), goods id, exchanged flag 0.</summary>
	static Body Goods(Body body, params int[] goodsIds)
	{
		// The body is the count as I32, then for each goods a position byte counted from 1, the
		// goods id as I32 and a zero exchanged byte. For example, Goods(body, 101, 102) appends 2,
		// (1, 101, 0), (2, 102, 0).
		body.I32(goodsIds.Length);
		for (int i = 0; i < goodsIds.Length; i++)
		{
			body.I8(i + 1).I32(goodsIds[i]).I8(0);
		}
		return body;
	}

	/// <summary>A shop-info reply: type, refresh limit, refresh times, last refresh time, goods.</summary>
	static Body ShopInfo(int type, params int[] goodsIds)
	{
		// The header is the shop type, refresh limit 5, refresh times 0 and a last refresh time of
		// 1000 as I64, followed by the goods.
		return Goods(new Body().I32(type).I32(5).I32(0).I64(1000), goodsIds);
	}

	[Fact]
	public void BlackMarketListsBuysAndRefreshes()
	{
		using (Wire wire = new Wire())
		{
			BlackMarketManager.DisposeInstance();
			BlackMarketManager market = BlackMarketManager.GetInstance();
			// SetOnMsgFunc registers this manager's reply handlers; the replies below are read
			// only after it has run.
			market.SetOnMsgFunc();

			market.RequestMysteriousInfo();
			// The info request body is just the shop type, 1 for the black market.
			Assert.Equal(new Body().I32(1).ToArray(), wire.Next(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P));
			wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, ShopInfo(1, 101, 102).ToArray());
			Assert.True(market.isGetServerShopInfo);
			MysteriousShopServerInfo info = market.GetMysteriousShopServerInfo();
			Assert.Equal(5u, info.refresh_limit);
			Assert.Equal(new uint[] { 101, 102 }, Array.ConvertAll(info.goodsList, g => g.goods_id));

			market.RequestExchangeGoods(2);
			Assert.Equal(new Body().I32(1).I8(2).ToArray(), wire.Next(GLOBAL_OPCODE.CG_EXCHANGE_ITEM_P));
			// The exchange reply is result 0, shop type 1 and position 2; the position is added to
			// exchangePosList.
			wire.Reply((int)OPCODE.nGC_EXCHANGE_MYSTERIOUS_ITEM, new Body().I32(0).I32(1).I8(2).ToArray());
			Assert.True(market.bExchangeGoods);
			Assert.Equal(new List<int> { 2 }, market.exchangePosList);

			// The flag is cleared first, so the assert below shows that the refresh reply is what
			// sets it again.
			market.isGetServerShopInfo = false;
			market.RequestRefreshMysteriousShop();
			Assert.Equal(new Body().I32(1).ToArray(), wire.Next(GLOBAL_OPCODE.CG_REFRESH_SHOP_P));
			// The refresh reply is result 0, shop type 1, then the new goods. It carries no
			// refresh count: refresh_times goes from 0 to 1 inside the manager itself.
			wire.Reply((int)OPCODE.nGC_REFRESH_MYSTERIOUS_SHOP, Goods(new Body().I32(0).I32(1), 103).ToArray());
			Assert.True(market.isGetServerShopInfo);
			info = market.GetMysteriousShopServerInfo();
			Assert.Equal(1u, info.refresh_times);
			Assert.Equal(103u, info.goodsList[0].goods_id);
		}
	}

	[Fact]
	public void BlackMarketRefreshRefusedKeepsTheGoodsAndReportsTheError()
	{
		using (Wire wire = new Wire())
		{
			BlackMarketManager.DisposeInstance();
			BlackMarketManager market = BlackMarketManager.GetInstance();
			market.SetOnMsgFunc();
			wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, ShopInfo(1, 101).ToArray());
			market.isGetServerShopInfo = false;

			// 11: too few diamonds; the page shows the recharge prompt for it
			wire.Reply((int)OPCODE.nGC_REFRESH_MYSTERIOUS_SHOP, new Body().I32(11).ToArray());
			// Even a refused refresh raises the flag. refresh_times and the goods stay as the info
			// reply left them.
			Assert.True(market.isGetServerShopInfo);
			Assert.Equal(11u, market.errorNum);
			Assert.Equal(0u, market.GetMysteriousShopServerInfo().refresh_times);
			Assert.Equal(101u, market.GetMysteriousShopServerInfo().goodsList[0].goods_id);
		}
	}

	[Fact]
	public void BlackMarketPageShowsTheGoodsAfterOneTheTableLacks()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			BlackMarketManager.DisposeInstance();
			DailyActivity03 page = Screen<DailyActivity03>("DailyActivity03");
			try
			{
				// InitActivityData sends the info request. Run(30) gives its coroutine frames
				// before the request is taken off the wire.
				page.StartCoroutine(page.InitActivityData());
				EngineLoop.Run(30);
				wire.Next(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P);
				// position 1 holds goods 99, which the table lacks; position 2 holds goods 1
				wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, ShopInfo(1, 99, 1).ToArray());
				EngineLoop.Run(5);
				// Goods 99 yields no item, so only goods 1 is built and Assert.Single finds
				// exactly one.
				Transform item = Assert.Single(page.transform.Find("ItemsBox").GetComponentsInChildren<BlackMarketItem>(true)).transform;
				Assert.Equal(0.2f, item.Find("Sp_Light").GetComponent<TweenAlpha>().delay);
			}
			finally
			{
				Close(page);
			}
		}
	}

	[Fact]
	public void HonorShopListsBuysAndRefreshes()
	{
		using (Wire wire = new Wire())
		{
			HonorshopMgr.DisposeInstance();
			HonorshopMgr honor = HonorshopMgr.GetInstance();
			honor.SetOnMsgFunc();

			honor.RequestHonorshopInfo();
			// The honor shop uses type 2 in the same messages the black market uses.
			Assert.Equal(new Body().I32(2).ToArray(), wire.Next(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P));
			wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, ShopInfo(2, 201, 202, 203).ToArray());
			Assert.True(honor.isGetServerShopInfo);
			// num is the goods count of the reply, 3 here.
			Assert.Equal(3u, honor.shopServerInfo.num);
			Assert.Equal(203u, honor.shopServerInfo.goodsList[2].goods_id);

			honor.RequestExchangeGoods(3);
			Assert.Equal(new Body().I32(2).I8(3).ToArray(), wire.Next(GLOBAL_OPCODE.CG_EXCHANGE_ITEM_P));
			wire.Reply((int)OPCODE.nGC_EXCHANGE_MYSTERIOUS_ITEM, new Body().I32(0).I32(2).I8(3).ToArray());
			// Unlike the black market's list, the honor shop keeps only the last exchanged
			// position.
			Assert.True(honor.isExchanged);
			Assert.Equal(3, honor.exchangedPos);

			honor.isGetServerShopInfo = false;
			honor.RequestRefreshHonorShop();
			Assert.Equal(new Body().I32(2).ToArray(), wire.Next(GLOBAL_OPCODE.CG_REFRESH_SHOP_P));
			wire.Reply((int)OPCODE.nGC_REFRESH_MYSTERIOUS_SHOP, Goods(new Body().I32(0).I32(2), 204).ToArray());
			Assert.True(honor.isGetServerShopInfo);
			Assert.Equal(1u, honor.shopServerInfo.refresh_times);
			Assert.Equal(204u, honor.shopServerInfo.goodsList[0].goods_id);
		}
	}

	[Fact]
	public void EachMysteriousShopTakesOnlyRepliesOfItsOwnType()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			// the last page opened owns the three reply slots; a reply for another shop type is left alone
			HonorshopMgr.DisposeInstance();
			HonorshopMgr.GetInstance().SetOnMsgFunc();
			wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, ShopInfo(1, 101).ToArray());
			// The honor shop saw the type 1 reply (isReceivedMsg is true) but took no info from
			// it.
			Assert.True(HonorshopMgr.GetInstance().isReceivedMsg);
			Assert.False(HonorshopMgr.GetInstance().isGetServerShopInfo);

			TempleManager.DisposeInstance();
			TempleManager.GetInstance().SetOnMsgFunc();
			// An exchange reply for type 2 reaching the temple, which is type 3, leaves its
			// exchange state empty.
			wire.Reply((int)OPCODE.nGC_EXCHANGE_MYSTERIOUS_ITEM, new Body().I32(0).I32(2).I8(1).ToArray());
			Assert.False(TempleManager.GetInstance().isExchanged);
			Assert.Empty(TempleManager.GetInstance().exchangePosList);

			BlackMarketManager.DisposeInstance();
			BlackMarketManager.GetInstance().SetOnMsgFunc();
			wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, ShopInfo(3, 301).ToArray());
			Assert.False(BlackMarketManager.GetInstance().isGetServerShopInfo);
		}
	}

	[Fact]
	public void HubTabsOpenAtTheirTeamLevel()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			// Level 19 is one below what the honor tab needs.
			Team(wire, 0, 0, 0, 0, 0, level: 19);
			DailyActivityUI hub = Screen<DailyActivityUI>("DailyActivityUI");
			try
			{
				// Show(6) opens the hub on activity page 6. The assert after the refused click
				// checks that this page stays shown.
				hub.Show(6);
				EngineLoop.Frame();
				Transform honorPage = hub.transform.Find("ActivityList/Activity_4");
				Transform honorTab = hub.transform.Find("ActivityItemList/Grid/Item_4");

				// the honor shop needs level 20
				hub.ButtonClick("Item_4", honorTab.gameObject);
				Assert.False(honorPage.gameObject.activeSelf);
				Assert.True(hub.transform.Find("ActivityList/Activity_6").gameObject.activeSelf);

				// Replaying the login at level 20 raises the team's level before the second click.
				Team(wire, 0, 0, 0, 0, 0, level: 20);
				hub.ButtonClick("Item_4", honorTab.gameObject);
				EngineLoop.Run(5);
				Assert.True(honorPage.gameObject.activeSelf);
				Assert.Equal("itemBg_02", honorTab.GetComponent<UISprite>().spriteName);
				// Opening the honor page asks for honor shop info, type 2.
				Assert.Equal(new Body().I32(2).ToArray(), wire.Next(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P));
			}
			finally
			{
				Close(hub);
				// OnGiftReceive is set back to null so that no later test runs a gift-reply
				// callback left over from this hub.
				NetWorkManager.GetInstance().OnGiftReceive = null;
			}
		}
	}

	[Fact]
	public void HonorShopRefreshIsOffAtItsLimit()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			DailyActivity06 page = Screen<DailyActivity06>("DailyActivity06");
			try
			{
				HonorshopMgr.GetInstance().SetOnMsgFunc();
				Transform pay = page.transform.Find("Buttons/Btn_Refresh/Pro_Pay");

				// limit 2 reached
				wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, Goods(new Body().I32(2).I32(2).I32(2).I64(1000)).ToArray());
				EngineLoop.Frame();
				Assert.False(pay.gameObject.activeSelf);

				// limit 5, refreshed 1 time: the next refresh is on sale
				wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, Goods(new Body().I32(2).I32(5).I32(1).I64(1000)).ToArray());
				EngineLoop.Frame();
				Assert.True(pay.gameObject.activeSelf);

				// limit 5, but the price table ends at the 3rd refresh
				wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, Goods(new Body().I32(2).I32(5).I32(3).I64(1000)).ToArray());
				EngineLoop.Frame();
				Assert.False(pay.gameObject.activeSelf);
			}
			finally
			{
				Close(page);
			}
		}
	}

	[Fact]
	public void NaFengDailyGiftIsClaimed()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			Team(wire, 0, 0, 0, 0, 0, money: 500);
			DailyActivity04 page = Screen<DailyActivity04>("DailyActivity04");
			try
			{
				Transform receive = page.transform.Find("View/Btn_Receive");
				// The receive button is shown by hand so that the test can see it hide on success.
				receive.gameObject.SetActive(true);

				// a refusal leaves the gift to take
				page.ButtonClick("Btn_Receive");
				// The claim request body is gift type 7 as a byte followed by two zero bytes.
				Assert.Equal(new byte[] { 7, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				// Result 58 is a refusal: the button stays and no gift is marked.
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().I32(58).ToArray());
				EngineLoop.Frame();
				Assert.True(receive.gameObject.activeSelf);

				page.ButtonClick("Btn_Receive");
				Assert.Equal(new byte[] { 7, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().I32(0).ToArray());
				EngineLoop.Frame();
				Assert.False(receive.gameObject.activeSelf);
				// Success records a gift of type 7 as received in RoleManager's list.
				Assert.Contains(RoleManager.getInstance().m_GiftInfoList, g => g.bType == 7 && g.bReceive == 1);
			}
			finally
			{
				Close(page);
				NetWorkManager.GetInstance().OnGiftReceive = null;
			}
		}
	}

	[Fact]
	public void SnackClaimGreysTheButton()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			DailyActivity01 page = Screen<DailyActivity01>("DailyActivity01");
			try
			{
				page.ButtonClick("Bt_EatSnack");
				// The snack request carries no body.
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_RECEIVE_PHYSICAL_P));

				wire.Reply((int)OPCODE.nGC_RECEIVE_PHYSICAL, new Body().I32(0).ToArray());
				EngineLoop.Frame();
				Assert.Equal("lmt_eatover", page.transform.Find("Bt_EatSnack").GetComponent<UISprite>().spriteName);
				Assert.False(DailyActivityManager.GetInstance().bReceivePhyTimeInfo);
				// [000000] is the NGUI colour code put in front of the note's text.
				Assert.Equal(new List<string> { "[000000]+50" }, Notes(page));
			}
			finally
			{
				Close(page);
			}
		}
	}

	/// <summary>Seconds since 1970 of day 20000 at h:mm.</summary>
	static uint At(int hour, int minute)
	{
		// Day 20000 starts at 20000 * 86400 = 1,728,000,000 seconds. At(13, 0) adds 46,800 to give
		// 1,728,046,800, well inside the uint range.
		return (uint)(20000 * 86400 + hour * 3600 + minute * 60);
	}

	[Fact]
	public void SnackIsFreeOncePerMealWindow()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			DailyActivity01 page = Screen<DailyActivity01>("DailyActivity01");
			try
			{
				// Game start is set to 13:00 minus the time already run, so start time plus
				// realtimeSinceStartup reads as 13:00 on day 20000.
				RoleManager.getInstance().SetGameStartTime(At(13, 0) - (uint)Time.realtimeSinceStartup);
				UISprite button = page.transform.Find("Bt_EatSnack").GetComponent<UISprite>();

				// taken in this window already
				Team(wire, 0, 0, 0, At(12, 10), 0);
				// StartCoroutine runs the coroutine up to its first yield at once, which is why
				// the sprite can be checked with no frame in between.
				page.StartCoroutine(page.InitActivityData());
				Assert.Equal("lmt_eatover", button.spriteName);

				// last taken in the morning
				Team(wire, 0, 0, 0, At(9, 0), 0);
				page.StartCoroutine(page.InitActivityData());
				Assert.Equal("lmt_eat", button.spriteName);

				// between the windows
				RoleManager.getInstance().SetGameStartTime(At(15, 0) - (uint)Time.realtimeSinceStartup);
				page.StartCoroutine(page.InitActivityData());
				Assert.Equal("lmt_eatover", button.spriteName);
			}
			finally
			{
				Close(page);
			}
		}
	}

	[Fact]
	public void MonthCardDailyDiamondsAreClaimed()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			DailyActivity05 page = Screen<DailyActivity05>("DailyActivity05");
			try
			{
				EngineLoop.Frame();
				RoleManager roles = RoleManager.getInstance();
				MonthCardData card = roles.m_monthcardinfo;
				// m_monthcardinfo is copied out, changed and stored back, so the change holds even
				// if MonthCardData is a value type. day_reward is 0 before the claim and 1 after
				// it.
				card.day_reward = 0;
				roles.m_monthcardinfo = card;

				page.ButtonClick("Btn_Receive");
				// Month card claims go out as gift type 14.
				Assert.Equal(new byte[] { 14, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P));
				wire.Reply((int)OPCODE.nGC_FIRSTRECHARGE_GIFT_RECEIVE, new Body().I32(0).ToArray());
				Assert.Equal(1, (int)roles.m_monthcardinfo.day_reward);
				// Success also records gift 16001 of type 14 as received.
				Assert.Contains(roles.m_GiftInfoList, g => g.bType == 14 && g.GiftID == 16001 && g.bReceive == 1);
			}
			finally
			{
				Close(page);
				NetWorkManager.GetInstance().OnGiftReceive = null;
			}
		}
	}

	/// <summary>A test's own Java side of the SF platform's activity: it keeps the orders it is given.</summary>
	public class OrderKeepingActivity
	{
		public readonly List<string> Orders = new List<string>();

		/// <summary>
		/// Keeps the goods id, diamonds, price, and fields 2 to 4 of cpUserInfo split on '|'. A
		/// cpUserInfo with fewer than five fields throws IndexOutOfRangeException.
		/// </summary>
		public void ToPay(string orderNum, string cpUserInfo, string goodsId, string goodsName, int gold, int payAmount, int roleLv, string roleName, string roleUID, string serverID)
		{
			// the pack's part of the game's own order data: amount, bonus, month card flag
			string[] cp = cpUserInfo.Split('|');
			Orders.Add(goodsId + " " + gold + " " + payAmount + " " + cp[2] + "|" + cp[3] + "|" + cp[4]);
		}
	}

	[Fact]
	public void MonthCardIsPaidThroughTheSFPlatformOnAndroid()
	{
		Tables();
		// The kit, the platform, the Java activity and the SDK component are all process-wide.
		// Each is saved or undone in finally so later tests run as before.
		GameSDKPltform kit = GlobalSetting.game_SDKPltform;
		GlobalSetting.game_SDKPltform = GameSDKPltform.SFPLATFORMSDK;
		Application.SetPlatform(RuntimePlatform.Android);
		// AndroidJavaObject calls to com.unity3d.player.UnityPlayer go to the UnityPlayer type
		// here. Its currentActivity is the order-keeping object, so ToPay lands in Orders.
		AndroidJavaObject.RegisterClass("com.unity3d.player.UnityPlayer", typeof(UnityPlayer));
		OrderKeepingActivity activity = new OrderKeepingActivity();
		UnityPlayer.currentActivity = activity;
		// as LoginSceneUI adds it on Android
		SFPlatformSDK sdk = SceneManager().gameObject.AddComponent<SFPlatformSDK>();
		using (Wire wire = new Wire())
		{
			DailyActivity05 page = Screen<DailyActivity05>("DailyActivity05");
			try
			{
				EngineLoop.Frame();
				page.ButtonClick("Btn_Buy");
				// pack 7 of the test tables: 420 diamonds and 42 more for 42, the month card marked by the last 1
				Assert.Equal(new List<string> { "7 462 42 420|42|1" }, activity.Orders);
			}
			finally
			{
				Close(page);
				UnityEngine.Object.Destroy(sdk);
				UnityPlayer.currentActivity = null;
				Application.SetPlatform(RuntimePlatform.WindowsEditor);
				GlobalSetting.game_SDKPltform = kit;
				NetWorkManager.GetInstance().OnGiftReceive = null;
			}
		}
	}

	// ---------------- 21. temple ----------------

	static Body TempleInfo(bool forever, params int[] goodsIds)
	{
		// Temple info is the shop info body for type 3, followed by an I16 forever flag and an I64
		// close time of 99999.
		return Goods(new Body().I32(3).I32(5).I32(0).I64(1000), goodsIds).I16(forever ? 1 : 0).I64(99999);
	}

	[Fact]
	public void TempleTeaserShowsOnlyTheTemplesRareGoods()
	{
		Tables();
		TempleEntranceUI teaser = Screen<TempleEntranceUI>("TempleEntranceUI");
		try
		{
			teaser.Show();
			EngineLoop.Run(5);
			Transform grid = teaser.transform.Find("Grid");
			// Of the three mysterious goods rows only goods 1 is shown: goods 3 belongs to the
			// black market, and goods 2 is the common temple item.
			Assert.Equal(1, grid.childCount);
		}
		finally
		{
			Close(teaser);
		}
	}

	[Fact]
	public void TempleListsOpensForeverBuysAndRefreshes()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			TempleManager.DisposeInstance();
			TempleManager temple = TempleManager.GetInstance();
			temple.SetOnMsgFunc();

			temple.RequestTempleInfo();
			Assert.Equal(new Body().I32(3).ToArray(), wire.Next(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P));
			wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, TempleInfo(false, 301, 302).ToArray());
			Assert.True(temple.isGetTempleInfo);
			Assert.False(temple.shopServerInfo.is_forever);
			Assert.Equal(99999ul, temple.shopServerInfo.close_time);
			Assert.Equal(302u, temple.shopServerInfo.goodsList[1].goods_id);

			temple.RequestOpenForever();
			// Opening forever sends only the shop type.
			Assert.Equal(new Body().I32(3).ToArray(), wire.Next(GLOBAL_OPCODE.CG_OPEN_ADVANCE_P));
			wire.Reply((int)OPCODE.nGC_OPEN_ADVANCE_FOREVER, new Body().I32(0).ToArray());
			Assert.True(temple.isReceivedOpenRes);

			temple.RequestExchangeGoods(1);
			Assert.Equal(new Body().I32(3).I8(1).ToArray(), wire.Next(GLOBAL_OPCODE.CG_EXCHANGE_ITEM_P));
			wire.Reply((int)OPCODE.nGC_EXCHANGE_MYSTERIOUS_ITEM, new Body().I32(0).I32(3).I8(1).ToArray());
			Assert.True(temple.isExchanged);
			Assert.Equal(new List<int> { 1 }, temple.exchangePosList);

			temple.isGetTempleInfo = false;
			temple.RequestRefreshTemple();
			Assert.Equal(new Body().I32(3).ToArray(), wire.Next(GLOBAL_OPCODE.CG_REFRESH_SHOP_P));
			// As with the other shops, the refresh reply carries only the type and goods, and the
			// manager raises refresh_times itself.
			wire.Reply((int)OPCODE.nGC_REFRESH_MYSTERIOUS_SHOP, Goods(new Body().I32(0).I32(3), 303).ToArray());
			Assert.True(temple.isGetTempleInfo);
			Assert.Equal(1u, temple.shopServerInfo.refresh_times);
			Assert.Equal(303u, temple.shopServerInfo.goodsList[0].goods_id);
		}
	}

	[Fact]
	public void TempleDropsAListShorterThanItsCountAndARefusedOpening()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			TempleManager.DisposeInstance();
			TempleManager temple = TempleManager.GetInstance();
			temple.SetOnMsgFunc();

			byte[] whole = TempleInfo(true, 301, 302).ToArray();
			// Cutting off one byte leaves the I64 close time incomplete. The reply still counts as
			// received, but the info is not taken.
			wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, whole.AsSpan(0, whole.Length - 1).ToArray());
			Assert.True(temple.isReceivedMsg);
			Assert.False(temple.isGetTempleInfo);

			// A refused opening records the error and leaves isReceivedOpenRes false.
			wire.Reply((int)OPCODE.nGC_OPEN_ADVANCE_FOREVER, new Body().I32(11).ToArray());
			Assert.Equal(11u, temple.errorNum);
			Assert.False(temple.isReceivedOpenRes);
		}
	}

	[Fact]
	public void TempleShopShowsTheGoodsAfterOneTheTableLacks()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			TempleManager.DisposeInstance();
			TempleManager.GetInstance().SetOnMsgFunc();
			DailyActivity07 page = Screen<DailyActivity07>("DailyActivity07");
			try
			{
				// position 1 holds goods 99, which the table lacks; position 2 holds goods 1
				wire.Reply((int)OPCODE.nGC_GET_MYSTERIOUS_INFO, TempleInfo(true, 99, 1).ToArray());
				EngineLoop.Run(5);
				// Only goods 1 builds an item under Shop/ItemsBox.
				Transform item = Assert.Single(page.transform.Find("Shop/ItemsBox").GetComponentsInChildren<BlackMarketItem>(true)).transform;
				Assert.Equal(0.2f, item.Find("Sp_Light").GetComponent<TweenAlpha>().delay);
			}
			finally
			{
				Close(page);
			}
		}
	}

	// ---------------- 22. bingo ----------------

	/// <summary>The bingo board push (first info, or the reply to a reset): head queue 1, today's
	/// counts, the lit cells, the five flash heads and the rewards taken.</summary>
	static byte[] BingoBoard(int[] lit, int[] rewards, int lightNum = 0)
	{
		// The board body is result 0, queue id 1, the lit count, two zero ints, the lit cells as a
		// byte count plus I16 cells counted from 1, a zero byte, and then the taken rewards as a
		// byte count plus I16 types.
		Body body = new Body().I32(0).I32(1).I32(lightNum).I32(0).I32(0).I8(lit.Length);
		foreach (int cell in lit) body.I16(cell);
		body.I8(0).I8(rewards.Length);
		foreach (int r in rewards) body.I16(r);
		return body.ToArray();
	}

	static BingoUI OpenBingo(Wire wire, int[] lit, int[] rewards)
	{
		Tables();
		Team(wire, 0, 0, 0, 0, 100);
		// lightNum is the number of lit cells, so BingoLightNum starts at lit.Length.
		wire.Reply((int)OPCODE.nGC_BINGO_FIRST_INFO, BingoBoard(lit, rewards, lit.Length));
		BingoUI board = Screen<BingoUI>("BingoUI");
		board.Show();
		EngineLoop.Run(5);
		return board;
	}

	[Fact]
	public void BingoBoardShowsTheLitCellsOfThePush()
	{
		using (Wire wire = new Wire())
		{
			BingoUI board = OpenBingo(wire, new[] { 1, 7 }, new int[0]);
			try
			{
				Assert.Equal(1u, RoleManager.getInstance().m_bingoinfo.img_que_id);
				Transform grid = board.transform.Find("gameBg/touch_rect/Grid");
				// Cells in the push count from 1 and grid children from 0: cell 1 is child "0" and
				// cell 7 is child "6". Child "6" shows the 7th entry of queue 1, which is "7".
				Assert.Equal("bingbox_click", grid.Find("0").GetComponent<UISprite>().spriteName);
				Assert.Equal("bingbox_normal", grid.Find("1").GetComponent<UISprite>().spriteName);
				Assert.Equal("bingbox_click", grid.Find("6").GetComponent<UISprite>().spriteName);
				Assert.Equal("7", grid.Find("6/head").GetComponent<UISprite>().spriteName);
			}
			finally
			{
				Close(board);
			}
		}
	}

	[Fact]
	public void BingoBoardOpensOnAHeadQueueTheTableLacks()
	{
		using (Wire wire = new Wire())
		{
			Tables();
			Team(wire, 0, 0, 0, 0, 100);
			// head queue 2: no row of bingoimgqueue
			wire.Reply((int)OPCODE.nGC_BINGO_FIRST_INFO, new Body().I32(0).I32(2).I32(0).I32(0).I32(0).I8(0).I8(0).I8(0).ToArray());
			BingoUI board = Screen<BingoUI>("BingoUI");
			try
			{
				board.Show();
				EngineLoop.Run(5);
				// The diamond label shows the team's 100, which means the page was built even
				// though queue 2 has no heads.
				Assert.Equal("100", board.transform.Find("gameBg/PayUI_diamond/Text_Box/Label").GetComponent<UILabel>().text);
			}
			finally
			{
				Close(board);
			}
		}
	}

	[Fact]
	public void BingoLightMarksTheCellAndCompletesTheLine()
	{
		using (Wire wire = new Wire())
		{
			BingoUI board = OpenBingo(wire, new[] { 1, 2, 3, 4 }, new int[0]);
			try
			{
				Assert.Empty(board.list_Bingo);
				// Child "4" is cell 5, so the request is I16 5. With cells 1 to 4 already lit,
				// this completes the first line.
				board.SendClickLight("4");
				Assert.Equal(new Body().I16(5).ToArray(), wire.Next(GLOBAL_OPCODE.CG_BINGO_LIGHT_P));
				wire.Reply((int)OPCODE.nGC_BINGO_LIGHT, new Body().I32(0).I16(5).ToArray());
				EngineLoop.Run(5);

				Assert.True(RoleManager.getInstance().getBingoActiveById(5, false));
				// 4 lit cells from the push plus this one gives 5.
				Assert.Equal(5u, RoleManager.getInstance().BingoLightNum);
				Assert.Equal(new List<int> { 1 }, board.list_Bingo);
			}
			finally
			{
				Close(board);
			}
		}
	}

	[Fact]
	public void BingoLightRefusedMarksNothing()
	{
		using (Wire wire = new Wire())
		{
			BingoUI board = OpenBingo(wire, new[] { 1 }, new int[0]);
			try
			{
				wire.Reply((int)OPCODE.nGC_BINGO_LIGHT, new Body().I32(2211).I16(5).ToArray());
				// The refusal code stays in ErrorId until the screen's frames have handled it and
				// reset it to 0.
				Assert.Equal(2211u, board.ErrorId);
				EngineLoop.Run(5);
				Assert.Equal(0u, board.ErrorId);
				Assert.False(RoleManager.getInstance().getBingoActiveById(5, false));
			}
			finally
			{
				Close(board);
			}
		}
	}

	[Fact]
	public void BingoFlashBringsFiveHeads()
	{
		using (Wire wire = new Wire())
		{
			BingoUI board = OpenBingo(wire, new[] { 1 }, new int[0]);
			try
			{
				board.ButtonClick("rightBtn");
				// The flash request carries no body.
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_BINGO_FLASH_P));
				// The flash reply is result 0, then 1 (read back as BingoFreeFlashNum), a count of
				// 5, and the five heads 6 to 10.
				wire.Reply((int)OPCODE.nGC_BINGO_FLASH_INFO, new Body().I32(0).I32(1).I8(5).I8(6).I8(7).I8(8).I8(9).I8(10).ToArray());
				RoleManager roles = RoleManager.getInstance();
				Assert.Equal(new byte[] { 6, 7, 8, 9, 10 }, roles.bingoFlash.refresh_record);
				Assert.Equal(1u, roles.BingoFreeFlashNum);
				EngineLoop.Run(5);
				Assert.False(roles.bingoFlash.blflash);
			}
			finally
			{
				Close(board);
			}
		}
	}

	[Fact]
	public void BingoResetAsksTheServerForAFreshBoard()
	{
		using (Wire wire = new Wire())
		{
			BingoUI board = OpenBingo(wire, new[] { 1, 2, 3, 4, 5 }, new[] { 1 });
			try
			{
				Assert.Equal(new List<int> { 1 }, board.list_Bingo);
				board.ButtonClick("resetBtn");
				// the prompt's OK
				board.PromptBoxResponse(3, PROMPTBOXTAG.DETERMINE);
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_BINGO_CREATE_P));
				// The fresh board has no lit cells and no rewards, which empties both the stored
				// status and the line list.
				wire.Reply((int)OPCODE.nGC_BINGO_FIRST_INFO, BingoBoard(new int[0], new int[0]));
				EngineLoop.Run(5);
				Assert.Empty(RoleManager.getInstance().m_bingoinfo.bingo_active_status);
				Assert.Empty(board.list_Bingo);
			}
			finally
			{
				Close(board);
			}
		}
	}

	[Fact]
	public void BingoResetWaitsForTheLineRewardToBeTaken()
	{
		using (Wire wire = new Wire())
		{
			BingoUI board = OpenBingo(wire, new[] { 1, 2, 3, 4, 5 }, new int[0]);
			try
			{
				Assert.Equal(1u, board.CheckReward());
				board.ButtonClick("resetBtn");
				// nothing went out before the next request
				board.SendClickLight("9");
				Assert.Equal(new Body().I16(10).ToArray(), wire.Next(GLOBAL_OPCODE.CG_BINGO_LIGHT_P));
			}
			finally
			{
				Close(board);
			}
		}
	}

	[Fact]
	public void BingoLineRewardsAreClaimed()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			wire.Reply((int)OPCODE.nGC_BINGO_FIRST_INFO, BingoBoard(new[] { 1, 2, 3, 4, 5 }, new int[0]));
			BingoAwardUI awards = Screen<BingoAwardUI>("BingoAwardUI");
			try
			{
				awards.ButtonClick("Sp_ReceiveAll", awards.transform.Find("Sp_ReceiveAll").gameObject);
				Assert.Equal(new Body().I16(100).ToArray(), wire.Next(GLOBAL_OPCODE.CG_BINGO_REWARD_P));
				// The reward reply is the result, then two I16s. With result 0, reward type 1 is
				// marked taken.
				wire.Reply((int)OPCODE.nGC_BINGO_FINAL_REWARD, new Body().I32(0).I16(1).I16(1).ToArray());
				Assert.True(RoleManager.getInstance().getBingoRewardByType(1));

				// a refusal records nothing
				wire.Reply((int)OPCODE.nGC_BINGO_FINAL_REWARD, new Body().I32(7).I16(1).I16(3).ToArray());
				Assert.False(RoleManager.getInstance().getBingoRewardByType(3));
			}
			finally
			{
				Close(awards);
			}
		}
	}

	// ---------------- 23. shops ----------------

	/// <summary>A catalogue entry: index, item, type 1, diamonds, price, limits (total, daily,
	/// weekly), VIP condition, VIP limit rows.</summary>
	static Body ShopItem(Body body, int index, int price, int total = 0, int daily = 0, int week = 0, int vipLevel = 0, string vipRows = "", uint dealStart = 0, uint dealEnd = 0, int type = 1)
	{
		// The item body is index, item 30001, type as I16, a second I16 (1 for type 1, else 2),
		// the original price (twice the price), the actual price, the total, daily and weekly
		// limits, the deal end before the deal start, a VIP flag and level, and a VIP-rows flag
		// with the rows in 300 bytes. For example, ShopItem(items, 8, 20) gives actual_price 20
		// and 40 before it.
		return body.I32(index).I32(30001).I16(type).I16(type == 1 ? 1 : 2).I32(price * 2).I32(price).I32(total).I32(daily).I32(week)
			.U32(dealEnd).U32(dealStart).I32(vipLevel > 0 ? 1 : 0).I32(vipLevel).I32(vipRows.Length > 0 ? 1 : 0).Text(vipRows, 300);
	}

	static byte[] Bought(string daily, string total, string week)
	{
		// The bought-counts body is I64 1 followed by three 256-byte texts (daily, total and
		// weekly), each holding "index,count" pairs joined by '|'.
		return new Body().I64(1).Text(daily, 256).Text(total, 256).Text(week, 256).ToArray();
	}

	[Fact]
	public void ShoppingCityLoadsTheCatalogueThenTheBoughtCounts()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			Team(wire, 0, 0, 0, 0, 100);
			ShoppingCityDataManager.DisposeInstance();
			ShoppingCityDataManager shop = ShoppingCityDataManager.GetInstance();
			ShoppingCityUI city = Screen<ShoppingCityUI>("ShoppingCityUI");
			try
			{
				// With the clock at 13:00 on day 20000, deal 8 (9:00 to 12:00) is over and deal 9
				// (12:00 to 14:00) is on, so the list shows items 7 and 9.
				RoleManager.getInstance().SetGameStartTime(At(13, 0) - (uint)Time.realtimeSinceStartup);
				city.Show();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_SEND_SHOP_ITEM_P));
				// The catalogue header is an item count of 3 as I16, then the end flag 1 as a
				// byte.
				Body items = new Body().I16(3).I8(1);
				ShopItem(items, 7, 10, total: 5);
				ShopItem(items, 8, 10, dealStart: At(9, 0), dealEnd: At(12, 0));   // a deal that is over
				ShopItem(items, 9, 10, dealStart: At(12, 0), dealEnd: At(14, 0));  // a deal on now
				wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, items.ToArray());
				EngineLoop.Frame();
				// The bought-counts request follows once the catalogue reply is in.
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GET_SHOP_DATA_P));
				wire.Reply((int)OPCODE.nGC_GET_SHOPCITY_DATAINFO, Bought("", "7,1", ""));
				EngineLoop.Run(5);
				// The reply raised this flag, and it has been cleared again during the frames that
				// followed.
				Assert.False(shop.isGetShopCityAlreadyBuyInfo);
				// The total limit of 5 less 1 bought leaves 4.
				Assert.Equal(4, shop.GetInventoryByShopGoodsIndex(7));
				Assert.Equal(2, city.transform.Find("Windows_UI/Scroll View/Grid").childCount);
			}
			finally
			{
				Close(city);
			}
		}
	}

	[Fact]
	public void EquipCityShowsItsGoodsTypeFromTheCachedCatalogue()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			Team(wire, 0, 0, 0, 0, 100);
			ShoppingCityDataManager.DisposeInstance();
			ShoppingCityDataManager shop = ShoppingCityDataManager.GetInstance();
			Body items = new Body().I16(3).I8(1);
			ShopItem(items, 7, 10, type: 3);
			ShopItem(items, 8, 10, type: 4);
			ShopItem(items, 9, 10, type: 3);
			wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, items.ToArray());
			// The catalogue is already held by the manager before the screen opens; only the flag
			// is cleared.
			shop.isGetShopCityInfo = false;
			EquipCityUI city = Screen<EquipCityUI>("EquipCityUI");
			try
			{
				// opened from a suit: the equipment goods (3)
				city.Show(3);
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GET_SHOP_DATA_P));
				wire.Reply((int)OPCODE.nGC_GET_SHOPCITY_DATAINFO, Bought("", "", ""));
				EngineLoop.Run(5);
				// Of the goods types 3, 4 and 3, only the two type-3 goods, 7 and 9, are listed.
				Assert.Equal(2, city.transform.Find("Windows_UI/Scroll View/Grid").childCount);
			}
			finally
			{
				Close(city);
			}
		}
	}

	[Fact]
	public void EquipCityBuyOpensTheBatchBuyForAPlayerOfTheVipLevel()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			Team(wire, 1, 0, 0, 0, 100);
			ShoppingCityDataManager.DisposeInstance();
			ShoppingCityDataManager shop = ShoppingCityDataManager.GetInstance();
			wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, ShopItem(new Body().I16(1).I8(1), 7, 10, vipLevel: 1, type: 3).ToArray());
			shop.isGetShopCityInfo = false;
			EquipCityUI city = Screen<EquipCityUI>("EquipCityUI");
			try
			{
				city.Show(3);
				wire.Next(GLOBAL_OPCODE.CG_GET_SHOP_DATA_P);
				wire.Reply((int)OPCODE.nGC_GET_SHOPCITY_DATAINFO, Bought("", "", ""));
				EngineLoop.Run(5);
				Transform row = city.transform.Find("Windows_UI/Scroll View/Grid").GetChild(0);

				// VIP 1 meets the item's VIP condition of 1
				row.GetComponent<EquipItemUI>().ButtonClick("Btn_Buy");
				EngineLoop.Run(5);
				Assert.NotNull(NGUITools.GetRoot(city.gameObject).transform.Find("BatchBuyGoodsUI"));
			}
			finally
			{
				// The batch-buy page is removed from the page manager's open list, so a later test
				// does not find its destroyed instance.
				UIPageManager.GetInstance().curShowUIInstanceDic.Remove("BatchBuyGoodsUI");
				Close(city);
			}
		}
	}

	[Fact]
	public void ClubShopShowsTheGoodsOfTheClubLevel()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			Team(wire, 0, 0, 0, 0, 100);
			RoleManager roles = RoleManager.getInstance();
			// The club level is saved and restored in finally because RoleManager outlives this
			// test.
			uint clubLevel = roles.MyClubLv;
			roles.MyClubLv = 2;
			ShoppingCityDataManager.DisposeInstance();
			ClubShoppingCityUI club = Screen<ClubShoppingCityUI>("ClubShoppingCityUI");
			try
			{
				club.Show();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_SEND_SHOP_ITEM_P));
				Body items = new Body().I16(3).I8(1);
				ShopItem(items, 7, 10, type: 5);
				ShopItem(items, 8, 10, type: 5);
				ShopItem(items, 9, 10, type: 5);
				wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, items.ToArray());
				EngineLoop.Frame();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GET_SHOP_DATA_P));
				wire.Reply((int)OPCODE.nGC_GET_SHOPCITY_DATAINFO, Bought("", "", ""));
				EngineLoop.Run(5);
				Assert.Equal(2, club.transform.Find("Center/ScrollView/Grid").childCount);
			}
			finally
			{
				Close(club);
				roles.MyClubLv = clubLevel;
			}
		}
	}

	[Fact]
	public void ShopCatalogueArrivesInPartsUntilTheEndFlag()
	{
		using (Wire wire = new Wire())
		{
			ShoppingCityDataManager.DisposeInstance();
			ShoppingCityDataManager shop = ShoppingCityDataManager.GetInstance();

			shop.RequestShopCityItemsInfo();
			Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_SEND_SHOP_ITEM_P));
			// With end flag 0, the first part is stored but the catalogue does not count as
			// complete yet.
			wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, ShopItem(new Body().I16(1).I8(0), 7, 10).ToArray());
			Assert.False(shop.isGetShopCityInfo);
			// The second part has count 2 and end flag 1. It is appended after the first, giving
			// 7, 8, 9 in order.
			wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, ShopItem(ShopItem(new Body().I16(2).I8(1), 8, 20), 9, 30, vipRows: "3,5").ToArray());
			Assert.True(shop.isGetShopCityInfo);
			Assert.Equal(new uint[] { 7, 8, 9 }, shop.shopCityServerInfoList.ConvertAll(i => i.index).ToArray());
			Assert.Equal(20u, shop.GetShopItemServerInfoByItemIndex(8).actual_price);
			Assert.Equal("3,5", shop.GetShopItemServerInfoByItemIndex(9).VIPNUM);
		}
	}

	[Fact]
	public void ShopBoughtCountsGiveTheStockLeft()
	{
		using (Wire wire = new Wire())
		{
			ShoppingCityDataManager.DisposeInstance();
			ShoppingCityDataManager shop = ShoppingCityDataManager.GetInstance();
			wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, ShopItem(new Body().I16(1).I8(1), 7, 10, total: 10).ToArray());

			shop.RequestShopCityAlreadyBuyInfo();
			Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GET_SHOP_DATA_P));
			// Daily is "7,1", total is "7,4|8,2" and weekly is empty. Item 7's total limit of 10
			// less 4 leaves 6.
			wire.Reply((int)OPCODE.nGC_GET_SHOPCITY_DATAINFO, Bought("7,1", "7,4|8,2", ""));
			Assert.True(shop.isGetShopCityAlreadyBuyInfo);
			Assert.Equal(2, shop.total_already_buy[8]);
			Assert.Empty(shop.week_already_buy);
			Assert.Equal(6, shop.GetInventoryByShopGoodsIndex(7));
		}
	}

	[Fact]
	public void ShopStockFollowsTheFirstLimitSetOrTheVipRow()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			ShoppingCityDataManager.DisposeInstance();
			ShoppingCityDataManager shop = ShoppingCityDataManager.GetInstance();
			Body items = new Body().I16(5).I8(1);
			ShopItem(items, 1, 10, total: 10, daily: 2);      // the total limit comes first
			ShopItem(items, 2, 10, week: 3, daily: 2);        // then the weekly one
			ShopItem(items, 3, 10, vipRows: "3,5|4,8");       // the row of the player's VIP level, against today's buys
			ShopItem(items, 4, 10, vipRows: "3,5");           // no row for the level: no limit
			ShopItem(items, 5, 10);                           // no limit
			wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, items.ToArray());
			wire.Reply((int)OPCODE.nGC_GET_SHOPCITY_DATAINFO, Bought("1,2|2,2|3,2", "1,4", "2,1"));
			// The VIP level arrives after the bought counts. Stock is worked out when it is asked
			// for, using VIP 4.
			Team(wire, 4, 0, 0, 0, 0);

			// Item 1: total 10 less 4 = 6. Item 2: weekly 3 less 1 = 2. Item 3: VIP 4's row of 8
			// less today's 2 = 6. Items 4 and 5 have no limit and report 999.
			Assert.Equal(6, shop.GetInventoryByShopGoodsIndex(1));
			Assert.Equal(2, shop.GetInventoryByShopGoodsIndex(2));
			Assert.Equal(6, shop.GetInventoryByShopGoodsIndex(3));
			Assert.Equal(999, shop.GetInventoryByShopGoodsIndex(4));
			Assert.Equal(999, shop.GetInventoryByShopGoodsIndex(5));
		}
	}

	[Fact]
	public void ShopBuyReplyNamesTheItemOrTheRefusal()
	{
		using (Wire wire = new Wire())
		{
			ShoppingCityDataManager.DisposeInstance();
			ShoppingCityDataManager shop = ShoppingCityDataManager.GetInstance();

			shop.RequestBuyShopCityItem(7, 1);
			// The buy request is the shop index, then the count.
			Assert.Equal(new Body().I32(7).I32(1).ToArray(), wire.Next(GLOBAL_OPCODE.CG_BUY_SHOP_ITEM_P));
			wire.Reply((int)OPCODE.nGC_BUY_SHOPCITY_ITEM, new Body().I32(0).I32(30001).ToArray());
			Assert.True(shop.isGetBuyShopItemMsg);
			Assert.Equal(0u, shop.errorNum);
			Assert.Equal(30001u, shop.itemIdBuy);

			// The flags are reset so the refusal below has to set them itself. itemIdBuy stays 0
			// because a refusal carries no item.
			shop.isGetBuyShopItemMsg = false;
			shop.itemIdBuy = 0;
			wire.Reply((int)OPCODE.nGC_BUY_SHOPCITY_ITEM, new Body().I32(11).ToArray());
			Assert.True(shop.isGetBuyShopItemMsg);
			Assert.Equal(11u, shop.errorNum);
			Assert.Equal(0u, shop.itemIdBuy);
		}
	}

	[Fact]
	public void BatchBuyClampsToTheStockAndSendsTheCount()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			ShoppingCityDataManager.DisposeInstance();
			ShoppingCityDataManager shop = ShoppingCityDataManager.GetInstance();
			wire.Reply((int)OPCODE.nGC_SEND_SHOP_ITEM, ShopItem(new Body().I16(1).I8(1), 7, 10, total: 5).ToArray());
			wire.Reply((int)OPCODE.nGC_GET_SHOPCITY_DATAINFO, Bought("", "7,1", ""));
			Team(wire, 0, 0, 0, 0, 100);

			BatchBuyGoodsUI dialog = Screen<BatchBuyGoodsUI>("BatchBuyGoodsUI");
			try
			{
				PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
				goods.goods_id = 30001;
				goods.goods_type = 1;
				goods.goods_num = 1;
				goods.goods_price = 10;
				goods.goods_index = 7;
				dialog.Show(goods);

				// Stock is 5 less 1 bought = 4, so 1 + 10 is clamped to 4, costing 4 × 10 = 40
				// diamonds.
				dialog.ButtonClick("Btn_TenAdd");
				Assert.Equal("4", dialog.transform.Find("Body/Bg_GoodsNum/Lb_num").GetComponent<UILabel>().text);
				Assert.Equal("40", dialog.transform.Find("Body/Bg_DiamondCost/Lb_diamond").GetComponent<UILabel>().text);
				// Taking ten from 4 would go below 1, so the count stays at 4.
				dialog.ButtonClick("Btn_TenReduce");
				Assert.Equal("4", dialog.transform.Find("Body/Bg_GoodsNum/Lb_num").GetComponent<UILabel>().text);

				dialog.ButtonClick("Btn_Determine");
				Assert.Equal(new Body().I32(7).I32(4).ToArray(), wire.Next(GLOBAL_OPCODE.CG_BUY_SHOP_ITEM_P));
				// The manager keeps the count as the request goes out.
				Assert.Equal(4, shop.itemBuyNum);
			}
			finally
			{
				Close(dialog);
			}
		}
	}

	// ---------------- 24. recharge and VIP ----------------

	[Fact]
	public void RechargeShowsThePacksAndTheWayToTheNextVipLevel()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			// VIP 0 has 40 recharged, and VIP 1 needs 100 (level × 100 in the VIP table). So the
			// bar reads 40/100, its value is 0.4, and the next level is 1.
			Team(wire, 0, 0, 0, 0, 0, recharge: 40);
			RechargeUI recharge = Screen<RechargeUI>("Recharge_UI");
			try
			{
				recharge.Show();
				// the month card is not among the packs
				Assert.Contains("360+36", recharge.transform.Find("bg_ItemList/bg_Item5/textDim").GetComponent<UILabel>().text);
				// bg_Item0 is pack 1, priced 6.
				Assert.Equal("6", recharge.transform.Find("bg_ItemList/bg_Item0/priceDim").GetComponent<UILabel>().text);
				Assert.Equal("40/100", recharge.transform.Find("Pb_VipProgress/Lb_exp").GetComponent<UILabel>().text);
				Assert.Equal(0.4f, recharge.transform.Find("Pb_VipProgress").GetComponent<UIProgressBar>().value, 3);
				Assert.Equal("1", recharge.transform.Find("sp_dscbg/sp_vip/lb_lv").GetComponent<UILabel>().text);
			}
			finally
			{
				Close(recharge);
			}
		}
	}

	[Fact]
	public void PayingWithoutAPaymentKitOnlyShowsANote()
	{
		Tables();
		GameSDKPltform kit = GlobalSetting.game_SDKPltform;
		// NONE means no payment kit; the saved value is restored in finally.
		GlobalSetting.game_SDKPltform = GameSDKPltform.NONE;
		using (Wire wire = new Wire())
		{
			Team(wire, 0, 0, 0, 0, 0, recharge: 40);
			RechargeUI recharge = Screen<RechargeUI>("Recharge_UI");
			try
			{
				recharge.Show();
				recharge.ButtonClick("bg_Item0");
				// The note is tip 1032's text. No recharge happens, and the VIP level stays 0.
				Assert.Equal(new List<string> { "[000000]no payment here" }, Notes(recharge));
				Assert.Equal(0, (int)RoleManager.getInstance().GetVipLV());
			}
			finally
			{
				Close(recharge);
				GlobalSetting.game_SDKPltform = kit;
			}
		}
	}

	[Fact]
	public void VipPrivilegesAreBrowsedOnlyToLevelsTheTableHolds()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			Team(wire, 0, 0, 0, 0, 0);
			VipLVL_UI vip = Screen<VipLVL_UI>("VipLVL_UI");
			try
			{
				vip.Show();
				// Run(30) lets the page's coroutine fill in the level and the description.
				EngineLoop.Run(30);
				UILabel level = vip.transform.Find("bg_black/viewBg/title_icon/sp_vip/lb_lv").GetComponent<UILabel>();
				Assert.Equal("0", level.text);
				// VIP 0's row names tip 2001, so that tip's text appears in the description.
				Assert.Contains("more buys", vip.transform.Find("bg_black/viewBg/dsc_view/view_dsc").GetComponent<UILabel>().text);
				Assert.False(vip.transform.Find("bt_leftview").gameObject.activeSelf);

				vip.ButtonClick("bt_rightview");
				Assert.Equal("1", level.text);
				// no level 2 in the table: the page stays on 1 and the right arrow goes
				vip.ButtonClick("bt_rightview");
				Assert.Equal("1", level.text);
				Assert.False(vip.transform.Find("bt_rightview").gameObject.activeSelf);
				Assert.True(vip.transform.Find("bt_leftview").gameObject.activeSelf);
			}
			finally
			{
				Close(vip);
			}
		}
	}

	// ---------------- 24. buying gold / physical / energy ----------------

	[Fact]
	public void BuyPhysicalSendsTheBuyRequest()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			// The team has one physical buy made, 10 physical and 100 diamonds, so neither the buy
			// limit nor the price stops this buy.
			Team(wire, 0, 1, 0, 0, 100, phy: 10);
			MainBuyManager.DisposeInstance();
			MainBuyManager.GetInstance().SetBuyType(moneyType.PHYSICAL);
			BuyEnergyPhysicalUI dialog = Screen<BuyEnergyPhysicalUI>("BuyEnergyPhysicalUI");
			try
			{
				dialog.Show();
				// the dialog shows the buy type it was opened for
				Assert.Equal(UnityHelp.GetTipsStringById(19007), dialog.transform.Find("Sp_WinHeadBg/Label_Title").GetComponent<UILabel>().text);
				dialog.ButtonClick("Btn_OK");
				// The buy request is the money type as one byte, then the count 1 as a four-byte
				// little-endian int.
				Assert.Equal(new byte[] { (byte)moneyType.PHYSICAL, 1, 0, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_CONSUME_BUY_P));
				// errorNo is -1 while no result is known.
				Assert.Equal(-1, MainBuyManager.GetInstance().errorNo);

				// the reply gives the result and the physical bought; the screen takes it in its Update
				wire.Reply((int)OPCODE.nGC_MAINBUY_INFO, new Body().I32(0).U32(60).ToArray());
				Assert.Equal(0, MainBuyManager.GetInstance().errorNo);
				Assert.Equal(60u, MainBuyManager.GetInstance().GetSuccessBuyNum());
				UnityEngine.EngineLoop.Frame();
				// After one frame the screen has handled the result and errorNo is back to -1.
				Assert.Equal(-1, MainBuyManager.GetInstance().errorNo);
			}
			finally
			{
				Close(dialog);
			}
		}
	}

	[Fact]
	public void BuyChecksRefuseBeforeSending()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			MainBuyManager.DisposeInstance();
			MainBuyManager buy = MainBuyManager.GetInstance();

			// out of today's buys: 77, even when also short of diamonds
			Team(wire, 0, 3, 3, 0, 0);
			// VIP 0 allows 3 buys a day and all 3 are used, so the buy is refused with 77 before
			// diamonds are checked.
			Assert.False(buy.CheckAndSendBuyPack(moneyType.PHYSICAL));
			Assert.Equal(77, buy.errorNo);

			// physical already at the top: 33; energy: 34
			Team(wire, 0, 0, 0, 0, 1000, phy: 949, energy: 949);
			Assert.False(buy.CheckAndSendBuyPack(moneyType.PHYSICAL));
			Assert.Equal(33, buy.errorNo);
			Assert.False(buy.CheckAndSendBuyPack(moneyType.ENERGY));
			Assert.Equal(34, buy.errorNo);

			// two gold buys after one today cost 20 + 30 diamonds: 49 is too few (11), 50 will do
			Team(wire, 0, 0, 1, 0, 49);
			// Gold buys 2 and 3 cost 10×2 + 10×3 = 50 diamonds from the time table.
			Assert.Equal(50u, buy.GetMultiCostByTypeNum(moneyType.MONEY, 2));
			Assert.False(buy.CheckAndSendBuyPack(moneyType.MONEY, 2));
			Assert.Equal(11, buy.errorNo);
			Team(wire, 0, 0, 1, 0, 50);
			// errorNo is reset by hand because a buy that passes leaves it as it was.
			buy.errorNo = -1;
			Assert.True(buy.CheckAndSendBuyPack(moneyType.MONEY, 2));
			Assert.Equal(-1, buy.errorNo);
			buy.errorNo = -1;
		}
	}

	[Fact]
	public void BuyGoldCountStaysWithinTodaysBuysLeft()
	{
		Tables();
		using (Wire wire = new Wire())
		{
			// VIP 4 allows 5 gold buys a day; 2 are used, leaving 3.
			Team(wire, 4, 0, 2, 0, 1000);
			MainBuyManager.DisposeInstance();
			BuyGoldCoinUI dialog = Screen<BuyGoldCoinUI>("BuyGoldCoinUI");
			try
			{
				dialog.Show();
				UILabel count = dialog.transform.Find("Body/Bg_GoodsNum/Lb_num").GetComponent<UILabel>();
				// Starting from 1, adding ten clamps to the 3 buys left.
				dialog.ButtonClick("Btn_TenAdd");
				Assert.Equal("3", count.text);
				// the 3rd, 4th and 5th buys of the day: 30 + 0 + 0 diamonds (no table row past 3)
				Assert.Contains("30", dialog.transform.Find("Body/Bg_GoodsIcon/CenterInfo/Label_3").GetComponent<UILabel>().text);
				// 3 buys at 1000 gold each, the value of parameter 2007.
				Assert.Contains("3000", dialog.transform.Find("Body/Bg_GoodsIcon/CenterInfo/Label_1").GetComponent<UILabel>().text);
				dialog.ButtonClick("Btn_TenReduce");
				// Taking ten from 3 stops at 1.
				Assert.Equal("1", count.text);

				dialog.ButtonClick("Btn_Determine");
				// The request sends the count now shown, which is 1.
				Assert.Equal(new byte[] { (byte)moneyType.MONEY, 1, 0, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_CONSUME_BUY_P));
			}
			finally
			{
				Close(dialog);
			}
		}
	}
}
