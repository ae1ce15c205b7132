/*
 * Drives the client's player managers and screens over the game connection that Wire opens. Each
 * test builds server pushes byte by byte with Body and hands them to Wire.Reply, then compares the
 * requests the client sent, taken with Wire.Next for an opcode, with bodies built the same way.
 * Roster builds the packets and a RoleManager holding five starters, guids 101 to 501, plus any
 * extra players. Tables writes the setup tables the screens read. Screens places a screen and
 * fills its unset references. Tests that open a screen call Tables.Use first, open the Wire before
 * Roster.Fresh and close the screen in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The player jobs as the first commit's code runs them over the game socket: the lineup and the
// bench (PlayerChangeListUI over RoleManager), the player collection (PlayerChooseListUI's list,
// sale and resolve, PlayerDetailInfoUI's lock, ChipMgr's chips), the upgrade slots (PlayerUpUI over
// PlayerUpgradeManager), evolve (PlayerStrenthUI), respawn (PlayerRespawnDataManager) and the star
// players (StarPlayerDataManager). Each manager is made afresh (DisposeInstance) so that the reply
// callbacks it binds are its own; each screen is closed as the next page would close it.
namespace PlayerJobTests
{
	/// <summary>
	/// Every record written here has a fixed layout, so a field added to or dropped from a push
	/// must be changed here, or every following field is read at the wrong offset.
	/// </summary>
	static class Roster
	{
		/// <summary>A player record as the player pushes carry it (53 bytes).</summary>
		public static Body Player(this Body body, ulong guid, uint model, int lv, int star = 0, int locked = 0)
		{
			// The fields are the guid (8 bytes), the model (4), the level (1) and nine floats 10
			// to 18 (36), then an I16 of 60 and the star and lock bytes: 8+4+1+36+2+1+1 = 53.
			body.I64((long)guid).U32(model).I8(lv);
			for (int i = 0; i < 9; i++) body.F32(10 + i);
			// Star and locked are single bytes. Fresh's extra players get star 1, and Player(903,
			// 3003, 1, 0, 1) in the collection test sets the lock byte that bLock is then checked
			// against.
			return body.I16(60).I8(star).I8(locked);
		}

		/// <summary>The harness's game connection, once the connection of the test before is gone (the
		/// client's read of a socket it closed ends later, on a pool thread).</summary>
		public static Wire Open()
		{
			System.Threading.Thread.Sleep(100);
			return new Wire();
		}

		/// <summary>A chip group as the chip pushes carry it (15 bytes).</summary>
		public static Body Chip(this Body body, int type, long guid, int id, int num)
		{
			// Type 1 groups land in the athlete chip list and type 2 groups in the equipment list,
			// as the chip push test shows.
			return body.I8(type).I64(guid).I32(id).I16(num);
		}

		/// <summary>A fresh RoleManager holding the starting five (guid pos*100+1 at pos) and the
		/// players given as not in the lineup.</summary>
		public static RoleManager Fresh(Wire wire, params ulong[] others)
		{
			// The instance is disposed before getInstance so that the pushes sent next go to the
			// new manager and not to one left from an earlier test.
			RoleManager.DisposeInstance();
			RoleManager roles = RoleManager.getInstance();
			Body five = new Body().I32(5);
			// The count of 5 comes first, then each record is prefixed by its I16 position: pos 1
			// gives guid 101 and model 1001, through pos 5 with guid 501 and model 1005, all at
			// level 10.
			for (int pos = 1; pos <= 5; pos++) five.I16(pos).Player((ulong)(pos * 100 + 1), 1000u + (uint)pos, 10);
			wire.Reply((int)OPCODE.nGC_PLAYERINFO_P, five.ToArray());
			// The extras go out as the all-players push. Each has model 2000+guid (901 gives
			// 2901), level 3 and star 1. The count is others.Length, so Fresh(wire) alone sends an
			// empty list.
			Body rest = new Body().I32(others.Length);
			foreach (ulong guid in others) rest.Player(guid, 2000u + (uint)guid, 3, 1);
			wire.Reply((int)OPCODE.nGC_ALL_PLAYERINFO_P, rest.ToArray());
			return roles;
		}
	}

	/// <summary>The setup tables these jobs read, written under a document folder of their own; the
	/// loaded-table list is cleared so that StandardDataScript reads these rows.</summary>
	static class Tables
	{
		/// <summary>
		/// This field is set once, when the class is first used, so every Use call in a run
		/// rewrites the same files in the same folder.
		/// </summary>
		static readonly string Root = Path.Combine(Path.GetTempPath(), "player-job-tests-" + Guid.NewGuid().ToString("N"));

		public static void Use()
		{
			// The paths are set before define.InitDataPath, in the same order as the login test's
			// setup, and the file folder is then taken from define rather than built here.
			Application.SetPaths(Path.Combine(Root, "streaming"), Path.Combine(Root, "persistent"));
			define.InitDataPath();
			string fileDir = define.GetLocalDocumentDirAssetsPath() + "file/";
			Directory.CreateDirectory(fileDir);

			// star players: unique id, name (30), max quality, image, head image, position
			Body stars = new Body().I32(2);
			// Ace is unique id 7 and Blaze is id 8, the ids the Stars push in StarPlayerTests
			// uses. Their positions 1 and 2 choose which intimacy rows below apply to them.
			stars.U32(7).Text("Ace", 30).U32(5).U32(71).U32(72).I16(1);
			stars.U32(8).Text("Blaze", 30).U32(4).U32(81).U32(82).I16(2);
			File.WriteAllBytes(fileDir + "starplayersinfo.dat", stars.ToArray());

			// intimacy levels: index, level, position, intimacy needed, crit odds, attribute, value, strength
			// (position 2's level 1 adds nothing, so its property panel has no row for it)
			Body intimacy = new Body().I32(4);
			// Every table starts with an I32 row count that must equal the rows written after it:
			// 4 here, 2 for the stars and 9 for the players.
			intimacy.U32(1).U32(1).U32(1).U32(50).U32(0).U32(1).U32(1).U32(1);
			// Position 1's level 2 row needs 100. The gift test's expAdd comes from it: 100 - 30 +
			// 10 = 80.
			intimacy.U32(2).U32(2).U32(1).U32(100).U32(0).U32(1).U32(2).U32(2);
			intimacy.U32(4).U32(1).U32(2).U32(50).U32(0).U32(1).U32(0).U32(0);
			// Index 3 is written after index 4. Position 2's level 2 row needs 999 and has value
			// 2, and it is the property row the gift level-up test expects to turn green.
			intimacy.U32(3).U32(2).U32(2).U32(999).U32(0).U32(1).U32(2).U32(2);
			File.WriteAllBytes(fileDir + "starintimacyinfo.dat", intimacy.ToArray());

			// texts the screens show or compare: id, type, text (256)
			Body tips = new Body().I32(4);
			// Ids 2047 and 2048 are the lock button's two labels. Ids 14007 and 14008 are the
			// resolve button's labels before and after the first press.
			tips.I16(2047).I16(1).Text("Lock", 256);
			tips.I16(2048).I16(1).Text("Unlock", 256);
			tips.I16(14007).I16(1).Text("Pick purples", 256);
			tips.I16(14008).I16(1).Text("Resolve", 256);
			File.WriteAllBytes(fileDir + "TipsOverallInfo.dat", tips.ToArray());

			// players: model, quality, evolve limit, sale price, soul, position, star player id (the
			// starter at position 2 and 2903 are the same star)
			Body players = new Body().I32(9);
			// The starters' models 1001 to 1005 have quality 3, evolve limit 5 and a position
			// equal to their slot. Only 1002 carries star id 77.
			for (int pos = 1; pos <= 5; pos++) PlayerRow(players, 1000 + pos, 3, 5, 100, 1, pos, pos == 2 ? 77u : 0u);
			// Models 2901 to 2904 belong to guids 901 to 904. Quality 4 is the purple of the level
			// table, so 2901, 2903 and 2904 are purple. 2902 is quality 2 at position 2.
			PlayerRow(players, 2901, 4, 7, 900, 30, 1, 0);
			PlayerRow(players, 2902, 2, 5, 50, 2, 2, 0);
			// 2903 plays position 1 but shares star 77 with the position 2 starter. That is why
			// the change list for position 1 leaves it out while 201 is on the team.
			PlayerRow(players, 2903, 4, 7, 800, 30, 1, 77);
			PlayerRow(players, 2904, 4, 7, 800, 30, 1, 0);
			File.WriteAllBytes(fileDir + "playerinfo.dat", players.ToArray());

			// stars 0-7: star, level needed, soul, base gold, cards, level cap, attribute gain, strength
			Body evolve = new Body().I32(8);
			for (int star = 0; star < 8; star++)
			{
				// Star s needs level 5*s, so star 3 needs level 15. The evolve refusal test relies
				// on this: its player at star 2 is level 10. The level cap is 10+10*s.
				evolve.I16(star).I16(5 * star).U32(0).U32(100).I16(0).I16(10 + 10 * star).I16(2 * star).U32(10u * (uint)star);
			}
			File.WriteAllBytes(fileDir + "PlayerEvolveInfo.dat", evolve.ToArray());

			// purple levels 1-20: index, quality, level, time, gold, strength, position exp, refunds
			Body levels = new Body().I32(20);
			for (int lv = 1; lv <= 20; lv++)
			{
				// Quality 4 at level lv takes 60*lv seconds and 100*lv gold. Level 3 gives 180 s
				// and 300 gold, and level 19 gives 1140 s, the figures the upgrade tests use.
				levels.I16(lv).I8(4).U32((uint)lv).U32(60u * (uint)lv).U32(100u * (uint)lv).U32(0).U32(0).U32(0).U32(0);
			}
			File.WriteAllBytes(fileDir + "PlayerLvupInof.dat", levels.ToArray());

			// tables whose rows these jobs do not need
			foreach (string empty in new[] { "ResourceImageInfo.dat", "AttributeGradeInfo.dat", "PlayerAttributeInfo.dat" })
			{
				// A table with no rows is only the four bytes of an I32 count of 0, so these files
				// exist and load empty.
				File.WriteAllBytes(fileDir + empty, BitConverter.GetBytes(0));
			}

			// The list is cleared only after every file is written, so the next lookup finds all
			// of them in place.
			StandardDataScript.GetInstance().ClearConfigFileNameList();
		}

		/// <summary>
		/// The parameters fill the columns that the header comment names. The other I16, I32 and
		/// text fields are fixed values that these jobs do not check.
		/// </summary>
		static void PlayerRow(Body b, int model, int quality, int evolveLimit, uint price, int soul, int position, uint star)
		{
			// The evolve limit is the I8 after the I16 of 80. The sale price is the U32 after two
			// I16s, and the soul is the fourth I32 after the price.
			b.I32(model).Text("P" + model, 32).Text("Club", 32).I16(position).I16(1).I16(quality).I16(80).I8(evolveLimit)
				.I16(100).I16(1).U32(price).I32(0).I32(0).I32(0).I32(soul).Text("", 60).Text("0|0|0|0|0|0|0", 80);
			for (int i = 0; i < 17; i++) b.F32(10);
			for (int i = 0; i < 5; i++) b.U32(0);
			// Seventeen attribute floats of 10 and five zero words come before these fields. The
			// last U32 is 1 exactly when a star id is set.
			b.U32(star).U32(star != 0 ? 1u : 0u);
		}
	}

	/// <summary>A screen as its prefab is put in the scene: the scene manager, then the screen's
	/// object with its script under the NGUI root; the references the prefab sets are its children
	/// named after them.</summary>
	static class Screens
	{
		// the roots opened since the last Close: a screen that closes itself (Destroy) leaves its root
		static readonly List<GameObject> opened = new List<GameObject>();

		/// <summary>
		/// T must be the type of a component on the placeholder named name. The screen object is
		/// parented to a new root created for this call only.
		/// </summary>
		public static T Open<T>(string name) where T : MonoBehaviour
		{
			// the scene's manager object stands for art too: it holds DataManager and the plug-ins
			GameObject scene = GameObject.Find("_SceneManager") ?? EngineLoop.NewPlaceholder("_SceneManager");
			scene.GetComponent<DataManager>();
			// opening a page hides the pages shown before (those of an earlier test too)
			UIPageManager.GetInstance().HideUiPages();
			// Open and Close both hide and clear the shown pages, so each screen starts with, and
			// leaves behind, an empty shown-page list.
			UIPageManager.GetInstance().CurShowUIList.Clear();
			GameObject root = EngineLoop.NewPlaceholder("UI Root");
			root.AddComponent<UIRoot>();
			opened.Add(root);
			GameObject go = EngineLoop.NewPlaceholder(name);
			go.transform.parent = root.transform;
			T ui = go.GetComponent<T>();
			// Only public instance fields declared on T itself that are still null are filled. A
			// Transform gets the like-named child, a GameObject gets that child's object, and any
			// other Component gets GetComponent of the field's type on that child. The last two
			// dereference Find's result, so such a child has to be there.
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(ui) != null) continue;
				if (f.FieldType == typeof(Transform)) f.SetValue(ui, go.transform.Find(f.Name));
				else if (f.FieldType == typeof(GameObject)) f.SetValue(ui, go.transform.Find(f.Name).gameObject);
				else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(ui, go.transform.Find(f.Name).GetComponent(f.FieldType));
			}
			return ui;
		}

		/// <summary>Hides the pages as the next page would (their Hide drops their reply handlers),
		/// then takes the roots opened, with whatever they still hold, away.</summary>
		public static void Close(MonoBehaviour ui)
		{
			UIPageManager.GetInstance().HideUiPages();
			UIPageManager.GetInstance().CurShowUIList.Clear();
			// ui is null when the test failed before Open returned, because the finally blocks
			// pass the variable as it stands. The recorded roots are still destroyed in that case.
			if (ui != null) UnityEngine.Object.Destroy(NGUITools.GetRoot(ui.gameObject));
			foreach (GameObject root in opened) if (root != null) UnityEngine.Object.Destroy(root);
			opened.Clear();
			// In Unity, Destroy takes effect after the current frame, so a frame is run once all
			// the calls are made.
			EngineLoop.Frame();
		}

		/// <summary>A window the screen opened through DataManager.OpenFunctionUI (it is put under the
		/// first "UI Root" of the scene), taken away again; null if none was opened.</summary>
		public static Transform TakeOpened(string name)
		{
			// The entry is taken out of curShowUIInstanceDic before the pages are hidden and the
			// object is destroyed. The Transform is returned afterwards, so callers only test it
			// against null.
			Transform opened;
			if (!UIPageManager.GetInstance().curShowUIInstanceDic.TryGetValue(name, out opened)) return null;
			UIPageManager.GetInstance().curShowUIInstanceDic.Remove(name);
			UIPageManager.GetInstance().HideUiPages();
			UnityEngine.Object.Destroy(opened.gameObject);
			EngineLoop.Frame();
			return opened;
		}
	}

	/// <summary>
	/// Each test here feeds RoleManager pushes directly, with no screen and no setup tables.
	/// </summary>
	public class LineupTests
	{
		[Fact]
		public void LineupPushShowsTheFiveByPositionAndANewPushReplacesThem()
		{
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901, 902);
				// The list follows the positions in the lineup push: 101 at 1 through 501 at 5.
				// Extras from the all-players push are not in it.
				Assert.Equal(new ulong[] { 101, 201, 301, 401, 501 }, roles.GetInTeamPlayerInfos().ConvertAll(p => p.PlayerID));
				Assert.False(roles.GetTeamPlayerByID(901).bInTeam);

				// The second push holds only 902 at position 2, then 901 at position 1. The
				// expected order 901, 902 is by position, not push order. The starters not named
				// are dropped, and position 3 reads as PlayerID 0.
				wire.Reply((int)OPCODE.nGC_PLAYERINFO_P, new Body().I32(2).I16(2).Player(902, 2902, 3).I16(1).Player(901, 2901, 3).ToArray());
				Assert.Equal(new ulong[] { 901, 902 }, roles.GetInTeamPlayerInfos().ConvertAll(p => p.PlayerID));
				Assert.False(roles.GetTeamPlayerByID(101).bInTeam);
				Assert.Equal(0ul, roles.GetTeamPlayerInfoByPos(3).PlayerID);
			}
		}

		[Fact]
		public void RefusedChangeKeepsTheLineupAndReportsTheError()
		{
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901);
				// The flag is cleared first so that only the reply can set it. This refusal
				// carries just the error number 1203, with no position or guid after it.
				roles.bGetTeamPlayerChangeMsgReturn = false;
				wire.Reply((int)OPCODE.nCG_PLAYER_CHANGE_P, new Body().I32(1203).ToArray());
				Assert.True(roles.bGetTeamPlayerChangeMsgReturn);
				Assert.Equal(1203, roles.m_changeTeamPlayerErrorId);
				Assert.Equal(301ul, roles.GetTeamPlayerInfoByPos(3).PlayerID);
				Assert.False(roles.GetTeamPlayerByID(901).bInTeam);
			}
		}

		[Fact]
		public void PlayerPutOnTheBenchFillsThatBox()
		{
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901, 902);
				// The request body is the guid as an I64, then the box number as an I16.
				roles.sendBenchPlayerChangePacket(902, 2);
				Assert.Equal(new Body().I64(902).I16(2).ToArray(), wire.Next(GLOBAL_OPCODE.CG_PLAYER_BENCH_CHANGE_P));
				// The flag stays false until the reply to the bench request arrives.
				Assert.False(roles.bGetSubstitutePlayerChangeMsgReturn);
				// The reply is result 0, then box 2 and guid 902, the reverse of the request's
				// order.
				wire.Reply((int)OPCODE.nGC_PLAYER_BENCH_CHANGE_P, new Body().I32(0).I16(2).I64(902).ToArray());
				Assert.True(roles.bGetSubstitutePlayerChangeMsgReturn);
				TeamPlayerInfo bench = Assert.Single(roles.GetSubstitutePlayerList());
				Assert.Equal(902ul, bench.player.PlayerID);
				Assert.Equal(2u, bench.SubstitutePosNo);
				// Benching 902 does not touch 901, which stays a free player.
				Assert.False(roles.GetTeamPlayerByID(901).bSubstitutePlayer);
			}
		}

		[Fact]
		public void BenchPlayerTakenOffEmptiesTheBoxAndAnotherBoxKeepsItsPlayer()
		{
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901, 902);
				// the bench push: two boxes with each player's share of the bonus, then the total bonus
				wire.Reply((int)OPCODE.nGC_BENCH_PLAYERINFO_P, new Body().I32(2)
					.U32(1).I64(901).F32(0.05f).U32(2).I64(902).F32(0.1f).F32(0.15f).ToArray());
				// The push is read as an I32 count, then for each box a U32 box number, an I64
				// guid and an F32 share, then one F32 total.
				Assert.Equal(0.15f, roles.SubstitutePlayersPropAddFactor);
				Assert.Equal(0.1f, roles.GetSubstitutePlayerPropAddFactorByPlayerId(roles.GetTeamPlayerByID(902)));
				// This is false while every player is a starter or benched. It turns true once 901
				// is neither.
				Assert.False(roles.IsHaveNotTeamOrSubstitutePlayer());

				// id 0 in box 1 (PlayerDetailInfoUI's Btn_DemountSubstitutePlayer) takes 901 off
				wire.Reply((int)OPCODE.nGC_PLAYER_BENCH_CHANGE_P, new Body().I32(0).I16(1).I64(0).ToArray());
				// Only box 1 is emptied, and 902 stays in box 2.
				Assert.Equal(902ul, Assert.Single(roles.GetSubstitutePlayerList()).player.PlayerID);
				Assert.False(roles.GetTeamPlayerByID(901).bSubstitutePlayer);
				// A player with no box reads a share of 0.
				Assert.Equal(0f, roles.GetSubstitutePlayerPropAddFactorByPlayerId(roles.GetTeamPlayerByID(901)));
				Assert.True(roles.IsHaveNotTeamOrSubstitutePlayer());
			}
		}
	}

	public class LineupScreenTests
	{
		[Fact]
		public void ChangeListOffersFreePlayersOfThePositionAndTheChosenOneReplacesTheStarter()
		{
			// The tables are written before the screen opens, since the list reads player
			// positions and star ids from them.
			Tables.Use();
			PlayerChangeListUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire, 901, 902);
					// 903 is model 2903 at level 5, and 904 is model 2904 at level 2.
					wire.Reply((int)OPCODE.nGC_PLAYER_ADD_P, new Body().I32(2).Player(903, 2903, 5).Player(904, 2904, 2).ToArray());
					// TeamInfoUI's card at position 1 opens the list for its starter
					roles.SetCurrentChoosePos(1);
					// This back page is what makes TakeOpened find TeamInfoUI after the change.
					roles.SetBackPageType(BackToPage.TeamInfoUI);
					ui = Screens.Open<PlayerChangeListUI>("PlayerChangeListUI");
					// The entry is removed here so that the TakeOpened at the end can only find a
					// window this screen opened on the way back.
					UIPageManager.GetInstance().curShowUIInstanceDic.Remove("TeamInfoUI");
					// Show is given the starter being replaced, 101 at position 1.
					ui.Show(101ul);
					EngineLoop.Run(2);
					CommonList list = ui.transform.Find("Windows_Bg/ScrollView").GetComponent<CommonList>();
					// 902 plays position 2; 903 is the same star as the starter at 2
					List<ulong> rows = list.GetDataList().ConvertAll(o => ((TeamPlayerInfo)o).player.PlayerID);
					// The rows are sorted because the test checks which players are offered, not
					// the screen's order.
					rows.Sort();
					// 101 itself is offered, and 901 and 904 play position 1. 902 plays position
					// 2, and 903 shares star 77 with starter 201.
					Assert.Equal(new ulong[] { 101, 901, 904 }, rows);

					// Rows are the children Grid/Item<index>, named by their index in the data
					// list, so 901's row is found through its index.
					Transform row = list.transform.Find("Grid/Item" + list.GetDataList().FindIndex(o => ((TeamPlayerInfo)o).player.PlayerID == 901));
					list.ButtonClick("Self_Btn", row.Find("Button/Self_Btn").gameObject);
					// The request is the chosen guid as an I64, then the position as an I16.
					Assert.Equal(new Body().I64(901).I16(1).ToArray(), wire.Next(GLOBAL_OPCODE.CG_PLAYER_CHANGE_P));
					// The reply adds result 0 in front of the position and guid.
					wire.Reply((int)OPCODE.nCG_PLAYER_CHANGE_P, new Body().I32(0).I16(1).I64(901).ToArray());
					EngineLoop.Run(2);
					Assert.Equal(901ul, roles.GetTeamPlayerInfoByPos(1).PlayerID);
					Assert.True(roles.GetTeamPlayerByID(901).bInTeam);
					Assert.False(roles.GetTeamPlayerByID(101).bInTeam);
					// back to the position's window
					Assert.NotNull(Screens.TakeOpened("TeamInfoUI"));
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}
	}

	public class CollectionTests
	{
		[Fact]
		public void RefusedLockLeavesThePlayerAsItWas()
		{
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901);
				// The flag is set false first, so any change to it would show. The refused reply
				// holds only error 2060.
				roles.bLockRefreshPlayerList = false;
				// The lock reply comes in on nGC_NEW_PLAYER_ADD, the same opcode the detail screen
				// test answers its lock request with.
				wire.Reply((int)OPCODE.nGC_NEW_PLAYER_ADD, new Body().I32(2060).ToArray());
				// bGetLockPlayerInfo keeps the reply's result: the error number here, and -1 once
				// a screen has taken it.
				Assert.Equal(2060, roles.bGetLockPlayerInfo);
				Assert.False(roles.bLockRefreshPlayerList);
				Assert.False(roles.GetTeamPlayerByID(901).bLock);
			}
		}

		[Fact]
		public void PlayerAddAndDeletePushesChangeTheCollection()
		{
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901, 902);
				// The add push carries one player with lock byte 1. The total is 5 starters, plus
				// 901 and 902, plus 903: 8.
				wire.Reply((int)OPCODE.nGC_PLAYER_ADD_P, new Body().I32(1).Player(903, 3003, 1, 0, 1).ToArray());
				Assert.True(roles.GetTeamPlayerByID(903).bLock);
				Assert.Equal(8, roles.m_AllRole.Count);

				// after a sale or a resolve the server deletes the players it took
				wire.Reply((int)OPCODE.nGC_PLAYER_DEL, new Body().I32(2).I64(901).I64(903).ToArray());
				// Deleting 901 and 903 leaves 6. GetTeamPlayerByID then returns an entry whose
				// PlayerID is 0, not null.
				Assert.Equal(6, roles.m_AllRole.Count);
				Assert.Equal(0ul, roles.GetTeamPlayerByID(901).player.PlayerID);
				// The player not named in the delete push stays.
				Assert.Equal(902ul, roles.GetTeamPlayerByID(902).player.PlayerID);
			}
		}

		/// <summary>
		/// ChipMgr is never disposed in these tests, so its compose fields are zeroed before and
		/// after each compose test.
		/// </summary>
		static void ResetChips(ChipMgr chips)
		{
			chips.bCompoundSuccess = false;
			chips.errorID = 0;
			chips.iCompoundScrapGuid = 0;
		}

		[Fact]
		public void ChipsComposeIntoAPlayer()
		{
			ChipMgr chips = ChipMgr.GetInstance();
			ResetChips(chips);
			using (Wire wire = Roster.Open())
			{
				// SCRAPTYPE_PLAYER goes out as the byte 1, in front of the chip guid.
				chips.SendComScrapPack(SCRAPTYPE.SCRAPTYPE_PLAYER, 7001);
				Assert.Equal(new Body().I8(1).I64(7001).ToArray(), wire.Next(GLOBAL_OPCODE.CG_COM_SCRAP_P));
				// The guid is stored when the request is sent, before any reply.
				Assert.Equal(7001, chips.iCompoundScrapGuid);
				// The reply is result 0 followed by a type byte, an I64 and an I32. Only the
				// result is checked, through bCompoundSuccess.
				wire.Reply((int)OPCODE.nGC_COM_SCRAP, new Body().I32(0).I8(1).I64(8001).I32(3005).ToArray());
			}
			Assert.True(chips.bCompoundSuccess);
			Assert.Equal(0, chips.errorID);
			ResetChips(chips);
		}

		[Fact]
		public void RefusedComposeRaisesOnlyTheError()
		{
			ChipMgr chips = ChipMgr.GetInstance();
			ResetChips(chips);
			using (Wire wire = Roster.Open())
			{
				// A refused reply still carries the full layout: error 74 first, then zeros.
				wire.Reply((int)OPCODE.nGC_COM_SCRAP, new Body().I32(74).I8(1).I64(0).I32(0).ToArray());
			}
			// A refusal sets only errorID. The success flag stays false.
			Assert.False(chips.bCompoundSuccess);
			Assert.Equal(74, chips.errorID);
			ResetChips(chips);
		}

		[Fact]
		public void ChipPushesKeepPlayerAndEquipmentChipsApartAndAnEmptiedGroupLeaves()
		{
			ChipMgr chips = ChipMgr.GetInstance();
			using (Wire wire = Roster.Open())
			{
				// The receive push is count 2, then a type 1 group (guid 7001, id 3005, number 10)
				// and a type 2 group (7002, 4001, 4).
				wire.Reply((int)OPCODE.nGC_RECEIVE_SCRAP, new Body().I32(2).Chip(1, 7001, 3005, 10).Chip(2, 7002, 4001, 4).ToArray());
				Assert.Equal(10, Assert.Single(chips.GetAthleteScrapList()).iScrapNum);
				Assert.Equal(7002, Assert.Single(chips.GetEquipScrapList()).iScrapGuid);

				// Add and delete pushes carry one group with no count in front.
				wire.Reply((int)OPCODE.nGC_ADD_SCRAP, new Body().Chip(1, 7003, 3006, 1).ToArray());
				wire.Reply((int)OPCODE.nGC_DEL_SCRAP, new Body().Chip(1, 7001, 3005, 6).ToArray());
				// The delete push's number is what is left, so 3005 drops from 10 to 6.
				Assert.Equal(6, chips.GetAthleteScrapInfo(3005).iScrapNum);
				// A group left at 0 is removed, and looking it up returns an empty info with id 0.
				wire.Reply((int)OPCODE.nGC_DEL_SCRAP, new Body().Chip(1, 7003, 3006, 0).ToArray());
				Assert.Equal(0, chips.GetAthleteScrapInfo(3006).iScrapID);

				// an empty list (an account whose chips are all used up) empties both lists
				wire.Reply((int)OPCODE.nGC_RECEIVE_SCRAP, new Body().I32(0).ToArray());
				// The receive push replaces both lists, so a count of 0 leaves nothing in either
				// one.
				Assert.Empty(chips.GetAthleteScrapList());
				Assert.Empty(chips.GetEquipScrapList());
			}
		}
	}

	public class RespawnTests
	{
		[Fact]
		public void RespawnRefundsTheGoodsAndResetsThePlayer()
		{
			// The manager is remade before the Wire opens, so it does not carry an earlier test's
			// refund list or flags.
			PlayerRespawnDataManager.DisposeInstance();
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901, 902);
				PlayerRespawnDataManager respawn = PlayerRespawnDataManager.GetInstance();
				respawn.RequestRespawnPlayerByIdList(new List<ulong> { 901 });
				// The request is an I16 count, then each guid as an I64.
				Assert.Equal(new Body().I16(1).I64(901).ToArray(), wire.Next(GLOBAL_OPCODE.CG_RELIVE_PLAYER_P));
				// The reply is result 0, then the amounts 500, 20 and 300, then an I16 item count
				// with item 30001 times 2, then an I16 count of reset players with guid 901.
				wire.Reply((int)OPCODE.nGC_RELIVE_PLAYER, new Body().I32(0).U32(500).U32(20).U32(300)
					.I16(1).U32(30001).U32(2).I16(1).I64(901).ToArray());

				Assert.True(respawn.bGetRespawnMsgReturn);
				Assert.Equal(0u, respawn.respawnMsgErrorId);
				// The three amounts come first as goods 40001, 10002 and 10001, typed gold, money
				// and person exp. The items follow.
				Assert.Equal(new uint[] { 40001, 10002, 10001, 30001 }, respawn.respawnReturnGoodsList.ConvertAll(g => g.goods_id));
				Assert.Equal(new int[] { 500, 20, 300, 2 }, respawn.respawnReturnGoodsList.ConvertAll(g => g.goods_num));
				Assert.Equal(new int[] { (int)TRANSACTION_OBJECT_TYPE.TO_GOLD, (int)TRANSACTION_OBJECT_TYPE.TO_MONEY,
					(int)TRANSACTION_OBJECT_TYPE.TO_PERSON_EXP, (int)TRANSACTION_OBJECT_TYPE.TO_ITEM },
					respawn.respawnReturnGoodsList.ConvertAll(g => g.goods_type));
				// Only 901 goes back to level 1, star 0. 902 keeps the level 3 and star 1 that
				// Fresh gave it.
				Assert.Equal(1, roles.GetPlayerInfoById(901).PlayerLv);
				Assert.Equal(0, roles.GetPlayerInfoById(901).PlayerStar);
				Assert.Equal(3, roles.GetPlayerInfoById(902).PlayerLv);
				Assert.Equal(1, roles.GetPlayerInfoById(902).PlayerStar);
			}
		}

		[Fact]
		public void RespawnCandidatesAreTrainedFreePlayersBestFirst()
		{
			Tables.Use();
			PlayerRespawnDataManager.DisposeInstance();
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901, 902);
				// 903 comes in at level 1 and 904 at level 5, both with star 0.
				wire.Reply((int)OPCODE.nGC_PLAYER_ADD_P, new Body().I32(2).Player(903, 2903, 1).Player(904, 2904, 5).ToArray());
				// 902 is put in bench box 1.
				wire.Reply((int)OPCODE.nGC_BENCH_PLAYERINFO_P, new Body().I32(1).U32(1).I64(902).F32(0.05f).F32(0.05f).ToArray());
				// starters and the bench player stay out, and 903 has nothing to give back
				List<PlayerInfo> candidates = PlayerRespawnDataManager.GetInstance().GetPlayerRespawnCandidateList();
				// 904 at level 5 comes before 901 at level 3.
				Assert.Equal(new ulong[] { 904, 901 }, candidates.ConvertAll(p => p.PlayerID));

				TeamPlayerInfo locked = roles.GetTeamPlayerByID(904);
				locked.bLock = true;
				// The lock is stored back through UpdateTeamPlayer, and the candidate list then
				// drops 904.
				roles.UpdateTeamPlayer(locked);
				Assert.Equal(901ul, Assert.Single(PlayerRespawnDataManager.GetInstance().GetPlayerRespawnCandidateList()).PlayerID);
			}
		}

		[Fact]
		public void RefusedRespawnGivesNoGoodsAndKeepsThePlayer()
		{
			PlayerRespawnDataManager.DisposeInstance();
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Roster.Fresh(wire, 901);
				PlayerRespawnDataManager respawn = PlayerRespawnDataManager.GetInstance();
				// The refusal carries only error 1501.
				wire.Reply((int)OPCODE.nGC_RELIVE_PLAYER, new Body().I32(1501).ToArray());
				Assert.True(respawn.bGetRespawnMsgReturn);
				Assert.Equal(1501u, respawn.respawnMsgErrorId);
				// After a refusal the refund list stays null, not empty, because the manager was
				// remade before this test.
				Assert.Null(respawn.respawnReturnGoodsList);
				Assert.Equal(3, roles.GetPlayerInfoById(901).PlayerLv);
			}
		}
	}

	public class StarPlayerTests
	{
		static RoleManager Stars(Wire wire)
		{
			RoleManager.DisposeInstance();
			RoleManager roles = RoleManager.getInstance();
			// The push is count 2, then per star a U32 unique id, an I16 intimacy level and a U32
			// intimacy exp: 7 at level 2 with 30, and 8 at level 1 with 5.
			wire.Reply((int)OPCODE.nGC_GET_STAR_PLAYER_DATA, new Body().I32(2).U32(7).I16(2).U32(30).U32(8).I16(1).U32(5).ToArray());
			return roles;
		}

		[Fact]
		public void GiftRaisesTheIntimacyAndTheGainCountsTheLevelsPassed()
		{
			Tables.Use();
			StarPlayerDataManager.DisposeInstance();
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Stars(wire);
				StarPlayerDataManager star = StarPlayerDataManager.GetInstance();
				// The gift target is set on both the server side and the table side before the
				// request.
				star.curSelectStarPlayerServerInfoToSendGift = roles.GetStarPlayerDataByUniqueId(7);
				star.curSelectStarPlayerClientInfoToSendGift = StandardDataScript.GetInstance().GetStarPlayerBaseInfoByUniqueId(7);
				List<PromptGoodsInfoStruct> gifts = new List<PromptGoodsInfoStruct> { new PromptGoodsInfoStruct { goods_guid = 900, goods_num = 3 } };

				star.RequestSendGift(7, gifts);
				// The request is the star id, an I16 gift count, then each gift's guid as an I64
				// and number as an I16.
				Assert.Equal(new Body().U32(7).I16(1).I64(900).I16(3).ToArray(), wire.Next(GLOBAL_OPCODE.CG_LVUP_STAR_PLAYER_P));
				// level 2 with 30 to level 3 with 10: the 100 that level 2 needs, less 30, plus 10
				wire.Reply((int)OPCODE.nGC_LVUP_STAR_PLAYER, new Body().I32(0).U32(7).I16(3).U32(10).I16(2).I16(0).ToArray());

				Assert.True(star.isRequestSendGiftMsgReturn);
				// lvAdd is the reply's level 3 minus the old level 2.
				Assert.Equal(1u, star.lvAdd);
				Assert.Equal(80u, star.expAdd);
				// critNum is the reply's first I16 after the new exp: 2.
				Assert.Equal(2, star.critNum);
				Assert.Equal(3, roles.GetStarPlayerDataByUniqueId(7).intimacyLevel);
				Assert.Equal(10u, star.curSelectStarPlayerServerInfoToSendGift.intimacyExp);
			}
		}

		[Fact]
		public void RefusedGiftChangesNoIntimacy()
		{
			StarPlayerDataManager.DisposeInstance();
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Stars(wire);
				StarPlayerDataManager star = StarPlayerDataManager.GetInstance();
				star.curSelectStarPlayerServerInfoToSendGift = roles.GetStarPlayerDataByUniqueId(7);
				// The refusal carries only error 2132, and star 7 keeps its level 2 and exp 30.
				wire.Reply((int)OPCODE.nGC_LVUP_STAR_PLAYER, new Body().I32(2132).ToArray());
				Assert.True(star.isRequestSendGiftMsgReturn);
				Assert.Equal(2132u, star.errorIdRequestSendGift);
				Assert.Equal(0u, star.lvAdd);
				Assert.Equal(2, roles.GetStarPlayerDataByUniqueId(7).intimacyLevel);
				Assert.Equal(30u, star.curSelectStarPlayerServerInfoToSendGift.intimacyExp);
			}
		}

		/// <summary>An intimacy gift (item type 7) worth 10, three of them (guid 900) in the bag.</summary>
		static void GiftInBag()
		{
			// The item table goes into the folder Tables.Use made, so Use has to run first.
			string fileDir = define.GetLocalDocumentDirAssetsPath() + "file/";
			File.WriteAllBytes(fileDir + "ItemBaseInfo.dat", new Body().I32(1).U32(6001).Text("Rose", 64).I8(7).I8(1).U32(0).I16(0).U32(0)
				.I8(1).I16(0).I32(10).U32(0).Text("", 256).I16(0).I16(0).Text("", 255).Text("", 255).ToArray());
			// The bag manager is remade so the bag holds only this gift.
			EquipSystemMgr.DisposeInstance();
			EquipSystemMgr.GetInstance().AddBagListItem(new Gc_Item_Add { ItemGuid = 900, ItemID = 6001, bNum = 3 });
		}

		[Fact]
		public void RefusedGiftLeavesTheSendButtonWorking()
		{
			Tables.Use();
			GiftInBag();
			StarPlayerDataManager.DisposeInstance();
			StarPlayerUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					Stars(wire);
					// lastSelectUniqueId picks Ace (7) before Show reads it.
					StarPlayerDataManager.GetInstance().lastSelectUniqueId = 7;
					ui = Screens.Open<StarPlayerUI>("StarPlayerUI");
					ui.Show();
					EngineLoop.Run(2);
					// The send button sends all three gifts from the bag, the same body the
					// manager-level gift test builds.
					ui.ButtonClick("Btn_Send");
					Assert.Equal(new Body().U32(7).I16(1).I64(900).I16(3).ToArray(), wire.Next(GLOBAL_OPCODE.CG_LVUP_STAR_PLAYER_P));
					wire.Reply((int)OPCODE.nGC_LVUP_STAR_PLAYER, new Body().I32(2132).ToArray());
					EngineLoop.Run(2);

					// the player sends again after the refusal
					ui.ButtonClick("Btn_Send");
					// A second identical request after the refusal shows the button was not left
					// disabled.
					Assert.Equal(new Body().U32(7).I16(1).I64(900).I16(3).ToArray(), wire.Next(GLOBAL_OPCODE.CG_LVUP_STAR_PLAYER_P));
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void GiftLevelUpTurnsTheNewLevelsPropertyRowGreen()
		{
			Tables.Use();
			GiftInBag();
			StarPlayerDataManager.DisposeInstance();
			StarPlayerUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					// Blaze (position 2) at level 1: one property row, for level 2
					Stars(wire);
					// Blaze (8) at level 1 has one property row, for level 2.
					StarPlayerDataManager.GetInstance().lastSelectUniqueId = 8;
					ui = Screens.Open<StarPlayerUI>("StarPlayerUI");
					ui.Show();
					EngineLoop.Run(2);
					ui.ButtonClick("Btn_Property");
					EngineLoop.Run(2);
					Transform row = ui.transform.Find("GiveGiftUI/PropertyPanel/PropertyAdd/Grid").GetChild(0);
					// The row is gray while its level has not been reached.
					Assert.StartsWith(UnityHelp.COLORString_GRAY, row.Find("Label_Value").GetComponent<UILabel>().text);

					ui.ButtonClick("Btn_Send");
					wire.Next(GLOBAL_OPCODE.CG_LVUP_STAR_PLAYER_P);
					// The reply raises 8 to level 2 with exp 0. One frame later the same row is
					// green.
					wire.Reply((int)OPCODE.nGC_LVUP_STAR_PLAYER, new Body().I32(0).U32(8).I16(2).U32(0).I16(0).I16(0).ToArray());
					EngineLoop.Run(1);
					Assert.StartsWith(UnityHelp.COLORString_Green, row.Find("Label_Value").GetComponent<UILabel>().text);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void ExchangeSwapsTheIntimacyOfTwoStars()
		{
			Tables.Use();
			StarPlayerDataManager.DisposeInstance();
			using (Wire wire = Roster.Open())
			{
				RoleManager roles = Stars(wire);
				StarPlayerDataManager star = StarPlayerDataManager.GetInstance();
				star.RequestStarPlayerExchangeExp(7, 8);
				// The exchange request is the two unique ids as U32s, and the reply echoes them
				// after result 0.
				Assert.Equal(new Body().U32(7).U32(8).ToArray(), wire.Next(GLOBAL_OPCODE.CG_SWAP_EXP_STAR_P));
				wire.Reply((int)OPCODE.nGC_SWAP_EXP_WITH_STAR, new Body().I32(0).U32(7).U32(8).ToArray());

				Assert.True(star.isRequestExchangeExpMsgReturn);
				// The levels and exps are swapped: 7 now has level 1 with 5, and 8 has level 2
				// with 30.
				Assert.Equal(1, roles.GetStarPlayerDataByUniqueId(7).intimacyLevel);
				Assert.Equal(5u, roles.GetStarPlayerDataByUniqueId(7).intimacyExp);
				Assert.Equal(2, roles.GetStarPlayerDataByUniqueId(8).intimacyLevel);
				Assert.Equal(30u, roles.GetStarPlayerDataByUniqueId(8).intimacyExp);
				// the gift side now shows the first star, the exchange side the second
				Assert.Equal("Ace", star.curSelectStarPlayerClientInfoToSendGift.star_player_name);
				Assert.Equal(1, star.curSelectStarPlayerServerInfoToSendGift.intimacyLevel);
				Assert.Equal("Blaze", star.curSelectStarPlayerClientInfoToExchange.star_player_name);
				Assert.Equal(2, star.curSelectStarPlayerServerInfoToExchange.intimacyLevel);
			}
		}
	}

	public class CollectionScreenTests
	{
		static List<ulong> Rows(PlayerChooseListUI ui)
		{
			CommonList list = ui.transform.Find("Windows_Bg/List/ScrollView").GetComponent<CommonList>();
			return list.GetDataList().ConvertAll(o => ((SelectPlayerInfo)o).playerInfo.player.PlayerID);
		}

		[Fact]
		public void PlayerListPutsStartersThenBenchThenQualityThenLevel()
		{
			Tables.Use();
			PlayerChooseListUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire, 901, 902);
					wire.Reply((int)OPCODE.nGC_PLAYER_ADD_P, new Body().I32(1).Player(903, 2903, 5).ToArray());
					wire.Reply((int)OPCODE.nGC_BENCH_PLAYERINFO_P, new Body().I32(1).U32(1).I64(902).F32(0.05f).F32(0.05f).ToArray());
					ui = Screens.Open<PlayerChooseListUI>("PlayerChooseListUI");
					ui.Show();
					EngineLoop.Run(2);
					// 902 is the weakest but on the bench; 903 and 901 are both purple, 903 the higher level
					Assert.Equal(new ulong[] { 101, 201, 301, 401, 501, 902, 903, 901 }, Rows(ui));
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void SaleListOffersOnlyFreePlayersAndTheSoldOnesLeaveIt()
		{
			Tables.Use();
			PlayerUpgradeManager.DisposeInstance();
			PlayerChooseListUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire, 901, 902);
					wire.Reply((int)OPCODE.nGC_PLAYER_ADD_P, new Body().I32(2).Player(903, 2903, 5).Player(904, 2904, 2, 0, 1).ToArray());
					// 903 trains in slot 1, 904 is locked
					Body slots = new Body();
					for (int pos = 1; pos <= 5; pos++) slots.I8(pos).I8(1).I64(pos == 1 ? 903 : 0).U32(pos == 1 ? 600u : 0u);
					wire.Reply((int)OPCODE.nGC_GET_ALL_PLAYER_TRAINING, slots.ToArray());
					ui = Screens.Open<PlayerChooseListUI>("PlayerChooseListUI");
					ui.Show((int)ePLAYER_CHOOSE_OPER.SALE_PLAYER);
					EngineLoop.Run(2);
					Assert.Equal(new ulong[] { 902, 901 }, Rows(ui));

					// the row's toggle adds the player; the sale button sends the selection
					ui.AddSelectPlayerList(902);
					ui.ButtonClick("Btn_ToSale");
					Assert.Equal(new Body().I32(1).I64(902).ToArray(), wire.Next(GLOBAL_OPCODE.CG_PLAYER_SELL_P));
					wire.Reply((int)OPCODE.nGC_PLAYER_DEL, new Body().I32(1).I64(902).ToArray());
					wire.Reply((int)OPCODE.nGC_SELL_PLAYER, new Body().I32(0).ToArray());
					EngineLoop.Run(2);
					Assert.Equal(new ulong[] { 901 }, Rows(ui));
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void ResolvePicksTheFreshPurplesAndSendsThem()
		{
			Tables.Use();
			PlayerUpgradeManager.DisposeInstance();
			PlayerChooseListUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire, 901, 902);
					wire.Reply((int)OPCODE.nGC_PLAYER_ADD_P, new Body().I32(2).Player(903, 2903, 1).Player(904, 2904, 1).ToArray());
					ui = Screens.Open<PlayerChooseListUI>("PlayerChooseListUI");
					ui.Show((int)ePLAYER_CHOOSE_OPER.RESOLVE_PLAYER);
					EngineLoop.Run(2);
					// 901 is purple but trained (level 3, a star), 902 is not purple
					Assert.Equal(new ulong[] { 903, 904 }, Rows(ui));
					Transform resolve = ui.transform.Find("Btn_Resolve");
					Assert.Equal("Pick purples", resolve.Find("Label").GetComponent<UILabel>().text);

					ui.ButtonClick("Btn_Resolve");
					Assert.Equal("Resolve", resolve.Find("Label").GetComponent<UILabel>().text);
					ui.ButtonClick("Btn_Resolve");
					Assert.Equal(new Body().I8(1).I32(2).I64(903).I64(904).ToArray(), wire.Next(GLOBAL_OPCODE.CG_DEC_SCRAP_P));
					wire.Reply((int)OPCODE.nGC_RESOLVE_PLAYER, new Body().I32(0).I8(1).I32(100).I32(0).I32(60).I32(0).I32(1).U32(2903).U32(1).ToArray());
					EngineLoop.Run(2);
					Assert.False(resolve.gameObject.activeSelf);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}
	}

	public class DetailScreenTests
	{
		[Fact]
		public void LockButtonAsksForTheOppositeStateAndTheReplyTurnsTheLabel()
		{
			Tables.Use();
			PlayerDetailInfoUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire, 901);
					ui = Screens.Open<PlayerDetailInfoUI>("PlayerDetailInfoUI");
					// the prefab's seven skill rows
					Transform skills = ui.transform.Find("Scroll View/Player_Skill/ItemGrid");
					for (int i = 0; i < 7; i++) skills.Find("Skill" + i);
					ui.Show(roles.GetPlayerInfoById(901));
					EngineLoop.Run(30);
					UILabel label = ui.transform.Find("Btn_LockPlayer/Label").GetComponent<UILabel>();
					Assert.Equal(UnityHelp.COLORString_BLACK + "Lock" + UnityHelp.COLORString_END, label.text);
					ui.ButtonClick("Btn_LockPlayer");
					Assert.Equal(new Body().I64(901).I8(1).ToArray(), wire.Next(GLOBAL_OPCODE.CG_PLAYER_LOCK_P));
					wire.Reply((int)OPCODE.nGC_NEW_PLAYER_ADD, new Body().I32(0).I64(901).I8(1).ToArray());
					EngineLoop.Run(1);
					Assert.Equal(UnityHelp.COLORString_BLACK + "Unlock" + UnityHelp.COLORString_END, label.text);
					// the reply is taken once
					Assert.Equal(-1, roles.bGetLockPlayerInfo);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}
	}

	public class EvolveScreenTests
	{
		static PlayerStrenthUI Open(Wire wire)
		{
			// money, diamond, honor, soul, evolve items, physical, energy, accelerate cards
			wire.Reply((int)OPCODE.nGC_PLAYER_MONEYINFO_P, new Body().U32(5000).U32(0).U32(0).U32(0).U32(0).U32(0).U32(0).U32(0).ToArray());
			// The strength manager is remade after the money push and before the screen opens.
			PlayerStrenthManager.DisposeInstance();
			PlayerStrenthUI ui = Screens.Open<PlayerStrenthUI>("PlayerStrenthUI");
			ui.Show();
			EngineLoop.Run(1);
			return ui;
		}

		/// <summary>
		/// The star is written into the team entry and stored back through UpdateTeamPlayer, the
		/// path the screen reads from.
		/// </summary>
		static void SetStar(RoleManager roles, ulong guid, int star)
		{
			TeamPlayerInfo player = roles.GetTeamPlayerByID(guid);
			player.player.PlayerStar = (byte)star;
			roles.UpdateTeamPlayer(player);
		}

		[Fact]
		public void EvolveSendsTheChosenStarterAndTheReplyGivesItsNewStar()
		{
			Tables.Use();
			PlayerStrenthUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire);
					ui = Open(wire);
					// Btn_Universal_1 picks the starter at position 1, 101. The evolve request is
					// only its guid.
					ui.ButtonClick("Btn_Universal_1");
					ui.ButtonClick("Btn_Access");
					Assert.Equal(new Body().I64(101).ToArray(), wire.Next(GLOBAL_OPCODE.CG_PLAYER_EVOLVE_P));
					// The reply is result 0, then guid 101 and the new star 1.
					wire.Reply((int)OPCODE.nGC_PLAYER_EVOLVE_P, new Body().I32(0).I64(101).I16(1).ToArray());
					EngineLoop.Run(1);
					Assert.Equal(1, roles.GetPlayerInfoById(101).PlayerStar);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void EvolveIsRefusedAtTheStarLimitAndBelowTheLevelTheNextStarNeeds()
		{
			Tables.Use();
			PlayerStrenthUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire);
					SetStar(roles, 201, 2);     // star 3 needs level 15, 201 is level 10
					SetStar(roles, 301, 5);     // the limit of its model
					ui = Open(wire);

					// 301 is at its model's limit of 5, so it cannot be chosen and selectIndex
					// stays 0.
					ui.ButtonClick("Btn_Universal_3");
					Assert.Equal(0, PlayerStrenthManager.GetInstance().selectIndex);

					ui.ButtonClick("Btn_Universal_2");
					// 201 at star 2 can be chosen, but Access sends nothing, because level 10 is
					// below the 15 that star 3 needs.
					Assert.Equal(2, PlayerStrenthManager.GetInstance().selectIndex);
					ui.ButtonClick("Btn_Access");
					// nothing went out before the next request
					PlayerUpgradeManager.GetInstance().SendGetAllPlayerTrainInfoPack();
					wire.Next(GLOBAL_OPCODE.CG_GET_PLAYER_TRAINING_P);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void ReopenedAfterTheRememberedPlayerReachedItsStarLimitTheScreenOpensEmpty()
		{
			Tables.Use();
			PlayerStrenthUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire);
					// Star 4 is below the limit, so 101 can be picked, and it is remembered after
					// Close.
					SetStar(roles, 101, 4);
					ui = Open(wire);
					ui.ButtonClick("Btn_Universal_1");
					Screens.Close(ui);
					// the remembered starter reaches the limit of its model before the screen opens again
					SetStar(roles, 101, 5);
					ui = Screens.Open<PlayerStrenthUI>("PlayerStrenthUI");
					ui.Show();
					EngineLoop.Run(1);
					// The access button is hidden when the remembered player can no longer evolve.
					Assert.False(ui.transform.Find("Windows_Bg/PlayerStrenthInfoBox/Btn_Access").gameObject.activeSelf);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}
	}

	public class UpgradeScreenTests
	{
		/// <summary>
		/// This is the server time the tests treat as now. Training start times are given relative
		/// to it.
		/// </summary>
		const uint Now = 1000000;

		/// <summary>The team's level (team push: guid, captain, name, level, VIP, 19 counters) and its
		/// gold, diamonds and accelerate cards (money push).</summary>
		static void Team(Wire wire, int groupLv, uint money, uint diamonds = 0, uint cards = 0)
		{
			// The team push comes in on nCG_CHARACTER_LOGIN_P. Its fifth field, the level byte, is
			// what the upgrade checks compare with the player's level.
			Body team = new Body().I64(1).I32(0).Text("Tester", 20).I8(groupLv).I8(0);
			for (int i = 0; i < 19; i++) team.U32(0);
			wire.Reply((int)OPCODE.nCG_CHARACTER_LOGIN_P, team.ToArray());
			// Diamonds are the second U32 and accelerate cards the eighth.
			wire.Reply((int)OPCODE.nGC_PLAYER_MONEYINFO_P, new Body().U32(money).U32(diamonds).U32(0).U32(0).U32(0).U32(0).U32(0).U32(cards).ToArray());
		}

		/// <summary>The screen opened for a player (PlayerChooseListUI's row button passes it), with
		/// slot 1 holding that player since the given server time (0: slot 1 empty).</summary>
		static PlayerUpUI Open(Wire wire, ulong player, uint since = 0)
		{
			// The game start time is set so that the server time read later is about Now: Now
			// minus the seconds since startup.
			RoleManager.getInstance().SetGameStartTime(Now - (uint)Time.realtimeSinceStartup);
			PlayerUpUI ui = Screens.Open<PlayerUpUI>("PlayerUpUI");
			// the prefab's five slot boxes, each set to its slot
			for (int pos = 1; pos <= 5; pos++)
			{
				// Each box is given its slot number before Show.
				ui.transform.Find("Windows_Bg/Bg_Box/PlayerBox_" + pos).GetComponent<PlayerTrainingBox>().trainingPos = pos;
			}
			ui.Show(player);
			// Show first asks for all slots, with a body of one zero byte, and the slot push below
			// answers it.
			Assert.Equal(new byte[] { 0 }, wire.Next(GLOBAL_OPCODE.CG_GET_PLAYER_TRAINING_P));
			Body slots = new Body();
			for (int pos = 1; pos <= 5; pos++)
			{
				bool held = pos == 1 && since != 0;
				// Each slot is a slot byte, a byte 1, a guid and a start time. Only slot 1 holds
				// the player, and only when since is not 0.
				slots.I8(pos).I8(1).I64(held ? (long)player : 0).U32(held ? since : 0u);
			}
			wire.Reply((int)OPCODE.nGC_GET_ALL_PLAYER_TRAINING, slots.ToArray());
			EngineLoop.Run(2);
			return ui;
		}

		static void SetLevel(RoleManager roles, ulong guid, int lv)
		{
			TeamPlayerInfo player = roles.GetTeamPlayerByID(guid);
			player.player.PlayerLv = (byte)lv;
			roles.UpdateTeamPlayer(player);
		}

		[Fact]
		public void ChosenPlayerGoesIntoAFreeSlotAndStartsTraining()
		{
			Tables.Use();
			PlayerUpgradeManager.DisposeInstance();
			PlayerUpUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					Roster.Fresh(wire, 901);
					Team(wire, 20, 5000);
					ui = Open(wire, 901);
					// Opening for 901 puts it in slot 1, the first free one, before any request is
					// sent.
					Assert.Equal(901ul, PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(1).TrainingPlayerID);
					ui.ButtonClick("Btn_Start");
					// The start request is the slot byte 1, the guid, and a byte 0.
					Assert.Equal(new Body().I8(1).I64(901).I8(0).ToArray(), wire.Next(GLOBAL_OPCODE.CG_PLAYER_TRAINING_P));
					// The reply's time becomes slot 1's TrainingTime.
					wire.Reply((int)OPCODE.nGC_GET_PLAYER_TRAINiNG, new Body().I32(0).I8(1).I64(901).U32(Now).ToArray());
					EngineLoop.Run(1);
					Assert.Equal(Now, PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(1).TrainingTime);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void StartIsRefusedUnlessTheClubLevelIsAboveThePlayersAndTheGoldIsThere()
		{
			Tables.Use();
			PlayerUpgradeManager.DisposeInstance();
			PlayerUpUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					Roster.Fresh(wire, 901);
					// 901 is level 3: the club must be above it, and level 3 costs 300 gold
					Team(wire, 3, 5000);
					ui = Open(wire, 901);
					ui.ButtonClick("Btn_Start");
					// Level 4 passes, but 299 gold is one short of the 300 that level 3 costs.
					Team(wire, 4, 299);
					ui.ButtonClick("Btn_Start");
					// nothing went out before this request
					PlayerUpgradeManager.GetInstance().SendGetAllPlayerTrainInfoPack();
					wire.Next(GLOBAL_OPCODE.CG_GET_PLAYER_TRAINING_P);
					// With exactly 300 gold the start request goes out.
					Team(wire, 4, 300);
					ui.ButtonClick("Btn_Start");
					Assert.Equal(new Body().I8(1).I64(901).I8(0).ToArray(), wire.Next(GLOBAL_OPCODE.CG_PLAYER_TRAINING_P));
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void FinishedTrainingLevelsUpAndFreesTheSlotTime()
		{
			Tables.Use();
			PlayerUpgradeManager.DisposeInstance();
			PlayerUpUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire, 901);
					Team(wire, 20, 5000);
					// level 3 takes 180 s: started an hour ago, it is done
					ui = Open(wire, 901, Now - 3600);
					ui.ButtonClick("Btn_LvUp");
					// The level-up request is a byte 0, the guid, and a byte 0. The reply then
					// gives level 4.
					Assert.Equal(new Body().I8(0).I64(901).I8(0).ToArray(), wire.Next(GLOBAL_OPCODE.CG_PLAYER_LVUP_P));
					wire.Reply((int)OPCODE.nGC_PLAYER_LVUP, new Body().I32(0).I64(901).I16(4).ToArray());
					EngineLoop.Run(1);
					Assert.Equal(4, roles.GetPlayerInfoById(901).PlayerLv);
					// A TrainingTime of 0 marks slot 1 as no longer training.
					Assert.Equal(0u, PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(1).TrainingTime);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}

		[Fact]
		public void SpeedUpPaysDiamondsForTheTimeLeftAndLevelsUp()
		{
			Tables.Use();
			PlayerUpgradeManager.DisposeInstance();
			PlayerUpUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire, 901);
					SetLevel(roles, 901, 19);
					Team(wire, 30, 5000, 6);
					// level 19 takes 1140 s, just started: four 300 s blocks less the first second, 2 diamonds each
					ui = Open(wire, 901, Now);
					EngineLoop.Run(40);
					UILabel price = ui.transform.Find("Windows_Bg/PlayerUpInfoBox/CenterInfoBox/Btn_Accelerate/Pro_Pay/Label").GetComponent<UILabel>();
					// 6 diamonds is exactly what the team push gave.
					Assert.Equal("6", price.text);
					ui.ButtonClick("Btn_Accelerate");
					// The last byte is 0 when no accelerate cards are used. It is 1 in the card
					// test.
					Assert.Equal(new Body().I64(901).I8(1).I8(0).ToArray(), wire.Next(GLOBAL_OPCODE.CG_LVUP_DIAMOND_P));
					// The reply is result 0, then the guid, a byte and the new level 20.
					wire.Reply((int)OPCODE.nGC_LVUP_DIAMOND, new Body().I32(0).I64(901).I8(1).I16(20).ToArray());
					EngineLoop.Run(1);
					Assert.Equal(20, roles.GetPlayerInfoById(901).PlayerLv);
					Assert.Equal(0u, PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(1).TrainingTime);
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}
	
		[Fact]
		public void AccelerateCardsCoverBlocksOfTheSpeedUpAndTooFewDiamondsSendNothing()
		{
			Tables.Use();
			PlayerUpgradeManager.DisposeInstance();
			PlayerUpUI ui = null;
			using (Wire wire = Roster.Open())
			{
				try
				{
					RoleManager roles = Roster.Fresh(wire, 901);
					SetLevel(roles, 901, 19);
					// The team has 1 diamond and 2 accelerate cards.
					Team(wire, 30, 5000, 1, 2);
					ui = Open(wire, 901, Now);
					// the card box: two cards cover two of the three blocks
					ui.ButtonClick("Sp_CheckBox");
					EngineLoop.Run(40);
					UILabel price = ui.transform.Find("Windows_Bg/PlayerUpInfoBox/CenterInfoBox/Btn_Accelerate/Pro_Pay/Label").GetComponent<UILabel>();
					// The two cards take 2 x 2 diamonds off the 6, leaving 2.
					Assert.Equal("2", price.text);

					// With 1 diamond against a price of 2, Accelerate sends nothing, and the
					// training request sent next is the first packet on the wire.
					ui.ButtonClick("Btn_Accelerate");
					PlayerUpgradeManager.GetInstance().SendGetAllPlayerTrainInfoPack();
					wire.Next(GLOBAL_OPCODE.CG_GET_PLAYER_TRAINING_P);
					// With 2 diamonds the request goes out, its last byte 1 because the cards are
					// used.
					Team(wire, 30, 5000, 2, 2);
					ui.ButtonClick("Btn_Accelerate");
					Assert.Equal(new Body().I64(901).I8(1).I8(1).ToArray(), wire.Next(GLOBAL_OPCODE.CG_LVUP_DIAMOND_P));
				}
				finally
				{
					Screens.Close(ui);
				}
			}
		}
	}
}
