/*
 * Runs the club, legend, ranking, equipment, bag, guide and reconnect code against the network
 * layer. Most tests send a request through a manager or a screen, read the frame it put on the
 * Wire, answer with a reply frame built with Body, and check the state or labels that follow. The
 * managers are shared singletons, so tests first dispose and rebuild them (FreshClub, FreshEquip,
 * FreshRanking, StartGuide) and put back in finally any shared flag they change. ClubEquipTables
 * writes small binary tables into a new document folder for the code to load and puts the old
 * paths back on Dispose. Screens are built on EngineLoop.NewPlaceholder objects and moved on frame
 * by frame with EngineLoop; the reconnect tests use real loopback sockets instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// The club jobs (area 30) as ClubDataManager runs them for its screens: the request frame the
// client sends, the reply handed to MsgProc, and the state the screens then read.
public class ClubEquipClubTests
{
	/// <summary>
	/// Every test that calls this starts with no club list, no own club and no applying club, which
	/// the asserts on zero guids and empty lists rely on; the new ClubDataManager is returned so
	/// the test reads the same instance the replies reach.
	/// </summary>
	internal static ClubDataManager FreshClub()
	{
		// A fresh team (no lineup) and a fresh club manager, whose constructor binds the replies.
		RoleManager.DisposeInstance();
		RoleManager.getInstance();
		ClubDataManager.DisposeInstance();
		return ClubDataManager.GetInstance();
	}

	/// <summary>
	/// Appends one club row as the list reply lays it out: status byte, guid, 30-byte name, manager
	/// guid (guid + 1000), 20-byte manager name "boss" + guid, level, members, strength and
	/// construction. Club 22 thus has manager 1022, the player the agree and fire tests act as. It
	/// returns the same Body so rows can be chained.
	/// </summary>
	internal static Body Club(Body b, int status, long guid, string name, int level, int members, uint strength, uint construction = 0)
	{
		return b.I8(status).I64(guid).Text(name, 30).I64(guid + 1000).Text("boss" + guid, 20)
			.I16(level).I16(members).U32(strength).U32(construction);
	}

	/// <summary>
	/// The operation reply: flag byte, an error code of 0, player, club, 30-byte name and the other
	/// player's guid. The request the client sends has the same fields without the error code, so
	/// there the player sits at 1, the club at 9, the name at 17 and the other guid at 47 (1 + 8 +
	/// 8 + 30), 55 bytes in all.
	/// </summary>
	internal static byte[] Operation(ClubDataManager.ClubOperationFlag flag, long player, long club, string name, long other)
	{
		return new Body().I8((int)flag).I32(0).I64(player).I64(club).Text(name, 30).I64(other).ToArray();
	}

	/// <summary>
	/// Reads a fixed-width UTF-8 field out of a sent frame and drops the zero padding behind the
	/// text.
	/// </summary>
	internal static string Text(byte[] data, int offset, int width)
	{
		return Encoding.UTF8.GetString(data, offset, width).TrimEnd('\0');
	}

	/// <summary>The list reply: clubs 21 and 23, and 22 with the given status (2 own club, 1 applied to).</summary>
	internal static void ListWithOwnClub(Wire wire, int ownStatus = 2)
	{
		// The row count goes first as an I16; the three rows follow in this order, so index 1 of
		// the list is club 22.
		Body b = new Body().I16(3);
		Club(b, 0, 21, "Eagles", 3, 10, 900);
		// Club 22 carries the status asked for and 150 construction, the value the lobby tests
		// measure against the level's need.
		Club(b, ownStatus, 22, "Mine", 2, 5, 400, 150);
		Club(b, 0, 23, "Owls", 1, 3, 100);
		wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_LIST_P, b.ToArray());
	}

	/// <summary>A member list reply: formal rows (type 1) carry score, contribution and last-seen time, applicant rows an apply time.</summary>
	internal static byte[] Members(int type, long club, params (long guid, int lv, uint strength, uint score, int online)[] rows)
	{
		// Header: list type, club guid and row count; the row width depends on the type, so the
		// type byte must match the rows written below.
		Body b = new Body().I8(type).I64(club).I16(rows.Length);
		foreach (var r in rows)
		{
			// Each row starts with guid, a 20-byte name "p" + guid, level, a zero I16 and
			// strength.
			b.I64(r.guid).Text("p" + r.guid, 20).I16(r.lv).I16(0).U32(r.strength);
			// Formal rows add score, a contribution fixed at 7 and a zero last-seen time;
			// applicant rows add only one zero U32, so formal rows are 8 bytes longer.
			if (type == 1) b.U32(r.score).U32(7).U32(0);
			else b.U32(0);
			// The online byte closes each row; 1 marks the member online.
			b.I8(r.online);
		}
		return b.ToArray();
	}

	[Fact]
	public void SearchByNameSendsTheNameAndListsTheClubs()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			// Search type 3 with a name: the request is the type byte, 8 bytes, then the 30-byte
			// name, 1 + 8 + 30 = 39 bytes, with the name at offset 9.
			club.RequestClubInfoList(3, 0, "Eagles");
			byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_LIST_P);
			Assert.Equal(39, sent.Length);
			Assert.Equal(3, sent[0]);
			Assert.Equal("Eagles", Text(sent, 9, 30));

			// Status 1 on club 22 marks it as the club applied to, not as the own club, so
			// applyingClubGUID becomes 22 and GetMyClubInfo finds no club (guid 0).
			ListWithOwnClub(wire, 1);
			Assert.True(club.bRuquestClubInfoReturn);
			Assert.Equal(3, club.allClubInfoList.Count);
			Assert.Equal("Mine", club.allClubInfoList[1].club_name);
			Assert.Equal("boss22", club.allClubInfoList[1].club_manager_name);
			Assert.Equal(22ul, club.applyingClubGUID);
			Assert.Equal(0ul, club.GetMyClubInfo().club_guid);
		}
	}

	[Fact]
	public void ClubsSortByLevelThenStrengthThenMembers()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			// Rows as guid: level, members, strength are 1: 1, 9, 500; 2: 2, 1, 100; 3: 1, 4, 800;
			// 4: 1, 9, 800.
			Body b = new Body().I16(4);
			Club(b, 0, 1, "a", 1, 9, 500);
			Club(b, 0, 2, "b", 2, 1, 100);
			Club(b, 0, 3, "c", 1, 4, 800);
			Club(b, 0, 4, "d", 1, 9, 800);
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_LIST_P, b.ToArray());
			// Level puts 2 first; among level 1, strength 800 puts 3 and 4 ahead of 1 with 500; 3
			// and 4 tie on strength and 4's nine members beat 3's four, giving 2, 4, 3, 1.
			List<ulong> order = club.GetClubSortInfoList().ConvertAll(c => c.club_guid);
			Assert.Equal(new List<ulong> { 2, 4, 3, 1 }, order);
		}
	}

	[Fact]
	public void CreatingAClubMakesItTheOwnClub()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			// An empty list reply (count 0) comes first, so the manager holds a list before the
			// operation.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_LIST_P, new Body().I16(0).ToArray());
			// Player 77 creates "Hawks"; club guid 0 and other guid 0 since neither exists yet.
			club.RequestClubOperation(ClubDataManager.ClubOperationFlag.CREATECLUB, 77, 0, "Hawks", 0);
			byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_OPERATION_P);
			Assert.Equal(55, sent.Length);
			Assert.Equal((byte)ClubDataManager.ClubOperationFlag.CREATECLUB, sent[0]);
			Assert.Equal(77ul, BitConverter.ToUInt64(sent, 1));
			Assert.Equal("Hawks", Text(sent, 17, 30));

			// The reply carries the new club guid 500; the own club is expected to be built from
			// it: guid 500, the name, the player as manager, level 1 and one member.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, Operation(ClubDataManager.ClubOperationFlag.CREATECLUB, 77, 500, "Hawks", 0));
			Assert.True(club.bClubOperationMsgReturn);
			Assert.Equal(0u, club.clubOperationErrorId);
			GC_Club_Info mine = club.GetMyClubInfo();
			Assert.Equal(500ul, mine.club_guid);
			Assert.Equal("Hawks", mine.club_name);
			Assert.Equal(77ul, mine.club_manager_guid);
			Assert.Equal(1, (int)mine.club_level);
			Assert.Equal(1, (int)mine.club_member_num);
		}
	}

	[Fact]
	public void AFailedOperationCarriesOnlyTheErrorAndChangesNothing()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_LIST_P, new Body().I16(0).ToArray());
			// No request goes out here, so the operation being answered is set by hand; the reply
			// stops after the error code 2238, with no player, club or name.
			club.curClubOperationFlag = ClubDataManager.ClubOperationFlag.CREATECLUB;
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, new Body().I8(1).I32(2238).ToArray());
			Assert.True(club.bClubOperationMsgReturn);
			Assert.Equal(2238u, club.clubOperationErrorId);
			Assert.Empty(club.allClubInfoList);
			Assert.Equal(0ul, club.GetMyClubInfo().club_guid);
		}
	}

	[Fact]
	public void ApplyingMarksTheClubAndCancellingClearsIt()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			// A single club, 21, with status 0.
			Body b = new Body().I16(1);
			Club(b, 0, 21, "Eagles", 3, 10, 900);
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_LIST_P, b.ToArray());

			// Applying to club 21: the club guid sits at offset 9, behind the flag and the player
			// guid.
			club.RequestClubOperation(ClubDataManager.ClubOperationFlag.APPLY, 77, 21, string.Empty, 0);
			byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_OPERATION_P);
			Assert.Equal((byte)ClubDataManager.ClubOperationFlag.APPLY, sent[0]);
			Assert.Equal(21ul, BitConverter.ToUInt64(sent, 9));
			// The reply marks 21 as the club applied to: applyingClubGUID 21 and my_status 1 on
			// its row, the name unchanged.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, Operation(ClubDataManager.ClubOperationFlag.APPLY, 77, 21, "Eagles", 0));
			Assert.Equal(21ul, club.applyingClubGUID);
			Assert.Equal(1, club.allClubInfoList[0].my_status);
			Assert.Equal("Eagles", club.allClubInfoList[0].club_name);

			// Cancelling sends the CANCEL_APPLY flag; its reply clears applyingClubGUID and sets
			// the row's status back to 0.
			club.RequestClubOperation(ClubDataManager.ClubOperationFlag.CANCEL_APPLY, 77, 21, string.Empty, 0);
			Assert.Equal((byte)ClubDataManager.ClubOperationFlag.CANCEL_APPLY, wire.Next(GLOBAL_OPCODE.CG_GROUP_OPERATION_P)[0]);
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, Operation(ClubDataManager.ClubOperationFlag.CANCEL_APPLY, 77, 21, "Eagles", 0));
			Assert.Equal(0ul, club.applyingClubGUID);
			Assert.Equal(0, club.allClubInfoList[0].my_status);
		}
	}

	[Fact]
	public void MemberListSortsOnlineFirstAndSumsTheClubStrength()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			// The default status 2 makes club 22 the own club.
			ListWithOwnClub(wire);
			Assert.Equal(22ul, club.GetMyClubInfo().club_guid);

			// The member list request is 9 bytes: the type byte (1 for formal members) then the
			// club guid.
			club.RequestClubMemberInfoList(ClubDataManager.ClubMemberType.FORMAL_MEMBER, 22);
			byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_MEMBER_LIST_P);
			Assert.Equal(9, sent.Length);
			Assert.Equal(1, sent[0]);
			Assert.Equal(22ul, BitConverter.ToUInt64(sent, 1));

			// Rows as (guid, level, strength, score, online): 41 is offline, 42 and 43 online.
			// Online rows come first, 43 ahead of 42, and 41 last. The club strength becomes the
			// rows' sum, 100 + 200 + 300 = 600, in place of the list's 400.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_MEMBER_LIST_P, Members(1, 22,
				(41, 5, 100, 10, 0), (42, 3, 200, 5, 1), (43, 9, 300, 5, 1)));
			Assert.True(club.bGetMemberListMsgReturn);
			Assert.Equal(new List<ulong> { 43, 42, 41 }, club.myClubMemberList.ConvertAll(m => m.player_guid));
			Assert.Equal("p43", club.myClubMemberList[0].player_name);
			// The contribution read back is the 7 that Members writes into every formal row.
			Assert.Equal(7u, club.myClubMemberList[0].player_contribution);
			Assert.Equal(600u, club.GetMyClubInfo().club_strength);
		}
	}

	[Fact]
	public void ApplicantListUsesTheShorterRowsAndKeepsTheClubStrength()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			ListWithOwnClub(wire);
			club.GetMyClubInfo();
			// An applicant list (type 2) with the shorter rows: 32 is online and comes first.
			// Applicants' strength is not added up, so the club keeps the list's 400.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_MEMBER_LIST_P, Members(2, 22, (31, 4, 500, 0, 0), (32, 6, 250, 0, 1)));
			Assert.Equal(ClubDataManager.ClubMemberType.CANDIDATE_MEMBER, club.curMemberListType);
			Assert.Equal(new List<ulong> { 32, 31 }, club.myClubMemberList.ConvertAll(m => m.player_guid));
			Assert.Equal(500u, club.myClubMemberList[1].player_strength);
			Assert.Equal(400u, club.GetMyClubInfo().club_strength);
		}
	}

	[Fact]
	public void AgreeingAnApplicantAddsTheMemberToTheClub()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			ListWithOwnClub(wire);
			club.GetMyClubInfo();
			// Applicant 31 (strength 500) is online and so first in the list; it becomes the
			// member the operation acts on.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_MEMBER_LIST_P, Members(2, 22, (31, 4, 500, 0, 1), (32, 6, 250, 0, 0)));

			club.curOperateMemberInfo = club.myClubMemberList[0];
			// Player 1022, manager of club 22, agrees to 31, whose guid goes out as the other guid
			// at offset 47.
			club.RequestClubOperation(ClubDataManager.ClubOperationFlag.AGREE_APPLY, 1022, 22, string.Empty, 31);
			byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_OPERATION_P);
			Assert.Equal((byte)ClubDataManager.ClubOperationFlag.AGREE_APPLY, sent[0]);
			Assert.Equal(31ul, BitConverter.ToUInt64(sent, 47));
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, Operation(ClubDataManager.ClubOperationFlag.AGREE_APPLY, 1022, 22, "Mine", 31));

			// Agreeing takes 31 off the applicant list, adds one member (5 to 6) and adds its 500
			// to the club strength (400 to 900).
			Assert.Equal(new List<ulong> { 32 }, club.myClubMemberList.ConvertAll(m => m.player_guid));
			Assert.Equal(6, (int)club.GetMyClubInfo().club_member_num);
			Assert.Equal(900u, club.GetMyClubInfo().club_strength);
		}
	}

	[Fact]
	public void FiringAMemberTakesOffItsStrength()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			ListWithOwnClub(wire);
			club.GetMyClubInfo();
			// Formal members 41 (strength 100) and 42 (strength 300), both online; the club
			// strength becomes 400.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_MEMBER_LIST_P, Members(1, 22, (41, 5, 100, 10, 1), (42, 3, 300, 5, 1)));
			// Index 1 is the member whose fire reply follows; no request is sent, only the reply
			// naming 42.
			club.curOperateMemberInfo = club.myClubMemberList[1];
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, Operation(ClubDataManager.ClubOperationFlag.FIRE_MEMBER, 1022, 22, "Mine", 42));
			// Firing 42 leaves 41; the count drops 5 to 4 and the strength 400 to 100.
			Assert.Equal(new List<ulong> { 41 }, club.myClubMemberList.ConvertAll(m => m.player_guid));
			Assert.Equal(4, (int)club.GetMyClubInfo().club_member_num);
			Assert.Equal(100u, club.GetMyClubInfo().club_strength);
		}
	}

	[Fact]
	public void ChallengingAMemberLoadsTheMatchRecord()
	{
		// StandardDataScript is shared by every test, so its war-text flag and path are saved here
		// and put back in finally.
		StandardDataScript data = StandardDataScript.GetInstance();
		bool wasLoad = data.isLoadWarText;
		string wasPath = data.WarTextPath;
		try
		{
			using (Wire wire = new Wire())
			{
				ClubDataManager club = FreshClub();
				// The challenge request is only the member's 8-byte guid.
				club.RequestClubMemberChallenge(42);
				Assert.Equal(42ul, BitConverter.ToUInt64(wire.Next(GLOBAL_OPCODE.CG_GROUP_MEMBER_WAR_P), 0));
				// Cleared before the reply so the assert below sees the value this reply sets.
				data.isLoadWarText = false;
				// Reply: error 0, a guid, then a 100-byte war text path that the test expects to
				// land in StandardDataScript with the load flag set.
				wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_MEMBER_WAR_P, new Body().I32(0).I64(77).Text("war/duel_42.txt", 100).ToArray());
				Assert.True(club.bClubMemberChallengeMsgReturn);
				Assert.Equal(0u, club.clubMemberChallengeErrorId);
				Assert.True(data.isLoadWarText);
				Assert.Equal("war/duel_42.txt", data.WarTextPath);
			}
		}
		finally
		{
			data.isLoadWarText = wasLoad;
			data.WarTextPath = wasPath;
		}
	}

	[Fact]
	public void DonateReplyKeepsTheLastIdOnError()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			// Reply: error 0, a guid, then donation id 3.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_DONATE_P, new Body().I32(0).I64(77).U32(3).ToArray());
			Assert.True(club.bClubDonateMsgReturn);
			Assert.Equal(3u, club.curDonateId);

			// Reset so the next assert shows the error reply sets the flag again.
			club.bClubDonateMsgReturn = false;
			// An error reply is only the 4-byte code; the last donation id, 3, stays.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_DONATE_P, new Body().I32(2282).ToArray());
			Assert.True(club.bClubDonateMsgReturn);
			Assert.Equal(2282u, club.clubDonateErrorId);
			Assert.Equal(3u, club.curDonateId);
		}
	}

	[Fact]
	public void LeavingKeepsTheClubListedAsAStranger()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			ListWithOwnClub(wire);
			club.GetMyClubInfo();
			// Set by hand so the assert below shows that leaving resets it to 0.
			RoleManager.getInstance().MyClubLv = 2;
			club.RequestClubOperation(ClubDataManager.ClubOperationFlag.LEAVE_CLUB, 77, 22, string.Empty, 0);
			Assert.Equal((byte)ClubDataManager.ClubOperationFlag.LEAVE_CLUB, wire.Next(GLOBAL_OPCODE.CG_GROUP_OPERATION_P)[0]);
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, Operation(ClubDataManager.ClubOperationFlag.LEAVE_CLUB, 77, 22, "Mine", 0));

			// Club 22 stays listed with status 0 but moves to the end: 21, 23, 22; it can still be
			// found by guid.
			Assert.Equal(new List<ulong> { 21, 23, 22 }, club.allClubInfoList.ConvertAll(c => c.club_guid));
			Assert.Equal(0, club.allClubInfoList[2].my_status);
			Assert.Equal(0ul, club.GetMyClubInfo().club_guid);
			Assert.Equal(0u, RoleManager.getInstance().MyClubLv);
			Assert.Equal("Mine", club.GetClubInfoByClubGUID(22).club_name);
		}
	}

	[Fact]
	public void DissolvingRemovesTheOwnClub()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			ListWithOwnClub(wire);
			club.GetMyClubInfo();
			RoleManager.getInstance().MyClubLv = 2;
			// No request is sent; the dissolve reply alone takes 22 out of the list, clears the
			// own club and resets MyClubLv.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, Operation(ClubDataManager.ClubOperationFlag.DISSOLVE_CLUB, 77, 22, "Mine", 0));
			Assert.Equal(new List<ulong> { 21, 23 }, club.allClubInfoList.ConvertAll(c => c.club_guid));
			Assert.Equal(0ul, club.GetMyClubInfo().club_guid);
			Assert.Equal(0u, RoleManager.getInstance().MyClubLv);
		}
	}

	/// <summary>The money push: gold, diamonds, then six other currencies.</summary>
	internal static void Money(Wire wire, uint gold, uint diamonds)
	{
		// Eight U32 values: gold, diamonds and six zero currencies.
		wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_MONEYINFO_P, new Body().U32(gold).U32(diamonds).U32(0).U32(0).U32(0).U32(0).U32(0).U32(0).ToArray());
	}

	[Fact]
	public void CreateScreenNeedsANameOfTwoToTwelveCharactersAndTheDiamonds()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			ClubDataManager club = FreshClub();
			ClubEquipEquipmentTests.SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("ClubApplyUI");
			try
			{
				ClubApplyUI ui = screen.AddComponent<ClubApplyUI>();
				// Show asks for the club list with first byte 1; the empty reply lets the screen
				// carry on.
				ui.Show();
				Assert.Equal(1, wire.Next(GLOBAL_OPCODE.CG_GROUP_LIST_P)[0]);
				wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_LIST_P, new Body().I16(0).ToArray());
				UIInput name = screen.transform.FindChild("ClubCreateUI/Tex_CreateClubName/Input").GetComponent<UIInput>();

				// The player has 0 diamonds until Money below, against the 300 the table makes a
				// club cost, so neither of the next two clicks sends a request and the flag stays
				// NULL.
				name.value = "ab";
				ui.ButtonClick("Btn_CreateClub");
				Assert.Equal(ClubDataManager.ClubOperationFlag.NULL, club.curClubOperationFlag);

				name.value = "猎鹰";
				ui.ButtonClick("Btn_CreateClub");
				Assert.Equal(ClubDataManager.ClubOperationFlag.NULL, club.curClubOperationFlag);

				// 300 diamonds meet the cost, so the click sends CREATECLUB with the name as UTF-8
				// in the 30-byte field at 17.
				Money(wire, 0, 300);
				ui.ButtonClick("Btn_CreateClub");
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_OPERATION_P);
				Assert.Equal((byte)ClubDataManager.ClubOperationFlag.CREATECLUB, sent[0]);
				Assert.Equal("猎鹰", Text(sent, 17, 30));
			}
			finally
			{
				// HideUiPages clears the shared page list before the screen is destroyed, so later
				// screens start from none shown.
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void DissolvingFromTheClubHomeNamesTheClubInItsNote()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			// the shipped texts
			File.Copy(Path.Combine(GameServer.ServerSettings.FindAssetsDir(AppContext.BaseDirectory), "file", "TipsOverallInfo.dat"),
				define.GetLocalDocumentDirAssetsPath() + "file/TipsOverallInfo.dat", true);
			// Drops the list of loaded tables so the copied TipsOverallInfo.dat is read instead of
			// the empty one ClubEquipTables wrote.
			StandardDataScript.GetInstance().ClearConfigFileNameList();
			ClubDataManager club = FreshClub();
			// a new team's guide: the first is due
			GuideDataManager.DisposeInstance();
			// The scene manager object runs the coroutines this test starts.
			DataManager dm = ClubEquipEquipmentTests.SceneManager();
			// The NoteUI bundle is loaded only if an earlier test has not left it loaded; the
			// three frames below let the coroutine finish.
			if (!AssetsManager.GetInstance().IsExistUIObjectAsset("NoteUI"))
			{
				dm.StartCoroutine(AssetsManager.LoadAssetBundle("NoteUI", "sceneUI/Common/NoteUI.unity3d", true));
			}
			EngineLoop.Run(3);
			// Own club 22, named "Mine", which the note must name.
			ListWithOwnClub(wire);
			// The screen sits under a UI Root, so the note and the main window it opens appear
			// under root, where the asserts look and which finally destroys.
			GameObject root = new GameObject("UI Root");
			root.AddComponent<UIRoot>();
			GameObject screen = EngineLoop.NewPlaceholder("ClubMainUI");
			screen.transform.parent = root.transform;
			try
			{
				screen.AddComponent<ClubMainUI>().Show();
				// Set by hand as the dissolve button would set it before the reply.
				club.curClubOperationFlag = ClubDataManager.ClubOperationFlag.DISSOLVE_CLUB;
				wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_OPERATION_P, Operation(ClubDataManager.ClubOperationFlag.DISSOLVE_CLUB, 77, 22, "Mine", 0));
				// One frame lets the note appear under root.
				EngineLoop.Run(1);
				Transform note = root.transform.Find("NoteUI(Clone)/WindowsBg/TextBoxBg/Label");
				Assert.Contains("Mine", note.GetComponent<UILabel>().text);
				// and back to the main window, with the guide where one is due: both open over a few
				// frames (under this root, taken away below), the guide once its atlas is loaded and
				// its first step shown
				for (int i = 0; i < 100 && (root.transform.Find("MainWindowUI") == null || root.GetComponentsInChildren<GuideController>(true).Length == 0
					|| GuideDataManager.GetInstance().GuideStatus != EGuideStatus.WaitForComplete || root.transform.Find("NewGuideUI/FullMask_AvoidError").gameObject.activeSelf); i++) EngineLoop.Frame();
				// The loop gives up after 100 frames, so if the main window never opened this
				// assert fails rather than the test hanging.
				Assert.NotNull(root.transform.Find("MainWindowUI"));
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(root);
				// The guide started here is disposed so it does not run on into later tests.
				GuideDataManager.DisposeInstance();
			}
		}
	}

	[Fact]
	public void ClubHomeShowsTheOwnClubAndItsLevel()
	{
		using (Wire wire = new Wire())
		{
			// Only the reset matters here; the manager is read through the screen.
			FreshClub();
			ClubEquipEquipmentTests.SceneManager();
			// the level comes with the own club of the list
			ListWithOwnClub(wire);
			GameObject screen = EngineLoop.NewPlaceholder("ClubMainUI");
			try
			{
				screen.AddComponent<ClubMainUI>().Show();
				// The screen shows the own club's name and its level 2 from the list row.
				Assert.Equal("Mine", screen.transform.FindChild("Sp_ClubName/Label").GetComponent<UILabel>().text);
				Assert.Equal("2", screen.transform.FindChild("Sp_ClubName/Sp_Lv/Label").GetComponent<UILabel>().text);
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void CompetitionWaitsForTheClubLevelItAsksFor()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			// parameter 6002: the competition asks for club level 3; the own club is level 2
			List<byte> parameters = new List<byte>(BitConverter.GetBytes(1));
			// The parameter table is a row count, then per row a U32 id, a U16 and a U32 value;
			// this file replaces the one ClubEquipTables wrote, so parameter 6001 is absent in
			// this test.
			parameters.AddRange(BitConverter.GetBytes(6002u));
			parameters.AddRange(BitConverter.GetBytes((ushort)1));
			parameters.AddRange(BitConverter.GetBytes(3u));
			File.WriteAllBytes(define.GetLocalDocumentDirAssetsPath() + "file/overallparameterinfo.dat", parameters.ToArray());
			// Cleared after the write so the new parameter table is the one loaded.
			StandardDataScript.GetInstance().ClearConfigFileNameList();
			FreshClub();
			ClubEquipEquipmentTests.SceneManager();
			ListWithOwnClub(wire);
			GameObject root = new GameObject("UI Root");
			root.AddComponent<UIRoot>();
			GameObject screen = EngineLoop.NewPlaceholder("ClubMainUI");
			screen.transform.parent = root.transform;
			try
			{
				screen.AddComponent<ClubMainUI>().Show();
				// Level 2 is below the 3 asked for; the 30 frames give a screen time to open, and
				// none may.
				screen.GetComponent<ClubMainUI>().ButtonClick("Btn_Competition");
				EngineLoop.Run(30);
				Assert.Null(root.transform.Find("ClubLegendMissionProgressUI"));
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(root);
			}
		}
	}

	[Fact]
	public void RankScreenListsTheClubsInOrderWithTheirMemberLimit()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			FreshClub();
			ClubEquipEquipmentTests.SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("ClubRankUI");
			try
			{
				screen.AddComponent<ClubRankUI>().Show();
				// The list request is read only after the frames, so the screen may send it on a
				// later frame than Show.
				EngineLoop.Run(30);
				Assert.Equal(1, wire.Next(GLOBAL_OPCODE.CG_GROUP_LIST_P)[0]);
				// Rows go out lowest level first (Owls 1, Mine 2, Eagles 3); the grid is expected
				// highest level first.
				Body b = new Body().I16(3);
				Club(b, 0, 23, "Owls", 1, 3, 100);
				Club(b, 2, 22, "Mine", 2, 5, 400);
				Club(b, 0, 21, "Eagles", 3, 10, 900);
				wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_LIST_P, b.ToArray());
				EngineLoop.Run(3);

				Transform grid = screen.transform.FindChild("ScrollView/Grid");
				List<string> names = new List<string>();
				for (int i = 0; i < grid.childCount; i++) names.Add(grid.GetChild(i).FindChild("MainInfo/Lb_MemberName").GetComponent<UILabel>().text);
				// Each name is wrapped in the dark yellow colour tag and closed with [-].
				Assert.Equal(new List<string> { "Eagles", "Mine", "Owls" }.ConvertAll(n => UnityHelp.COLORString_DarkYellow + n + "[-]"), names);
				// Mine is level 2; guildlvupinfo gives level lv a member limit of lv × 10, so 20,
				// shown after its 5 members.
				Assert.EndsWith("5/20[-]", grid.GetChild(1).FindChild("Lb_MemberNum").GetComponent<UILabel>().text);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
				// This screen is taken off CurShowUIList by hand rather than through HideUiPages.
				UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubRankUI);
			}
		}
	}

	[Fact]
	public void LobbyDonatesWhatThePlayerCanPayAndShowsTheConstructionStillNeeded()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			FreshClub();
			ClubEquipEquipmentTests.SceneManager();
			// Club 22 is level 2 with 150 construction; the money push gives 500 gold and 100
			// diamonds.
			ListWithOwnClub(wire);
			Money(wire, 500, 100);
			ClubDataManager.GetInstance().GetMyClubInfo();
			GameObject screen = EngineLoop.NewPlaceholder("ClubLobbyUI");
			try
			{
				screen.AddComponent<ClubLobbyUI>().Show();
				EngineLoop.Run(3);
				// Level 2 needs lv × 100 = 200 construction in guildlvupinfo; the club has 150, so
				// 50 remain.
				Assert.EndsWith("     50", screen.transform.FindChild("LeftPanel/NeedConstructionInfo/Sp_Construction/Lb_Construction").GetComponent<UILabel>().text);
				Transform grid = screen.transform.FindChild("RightPanel/ScrollView/Grid");
				// One row for each of the two donations in guiddonateinfo.dat.
				Assert.Equal(2, grid.childCount);

				// 1000 gold is more than the player has: nothing goes out; 50 diamonds are there
				grid.GetChild(0).GetComponent<ClubDonateItem>().ButtonClick("Btn_Donate");
				grid.GetChild(1).GetComponent<ClubDonateItem>().ButtonClick("Btn_Donate");
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_DONATE_P);
				// The donation request: club guid 22 at 0, then donation id 2 at 8; only this one
				// went out.
				Assert.Equal(22ul, BitConverter.ToUInt64(sent, 0));
				Assert.Equal(2u, BitConverter.ToUInt32(sent, 8));

				// the donation's 5 contribution and 10 construction reach the left panel
				wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_DONATE_P, new Body().I32(0).I64(77).U32(2).ToArray());
				EngineLoop.Run(1);
				// The contribution label ends with the donation's 5.
				Assert.EndsWith("     5[-]", screen.transform.FindChild("LeftPanel/ContributionInfo/Sp_Contribution/Lb_Contribution").GetComponent<UILabel>().text);
				// The construction still needed drops by the donation's 10: 50 − 10 = 40.
				Assert.EndsWith("     40", screen.transform.FindChild("LeftPanel/NeedConstructionInfo/Sp_Construction/Lb_Construction").GetComponent<UILabel>().text);
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void LobbyNeedsNoMoreConstructionOnceTheClubHasEnough()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			FreshClub();
			ClubEquipEquipmentTests.SceneManager();
			// level 2 asks for 200 construction; the club has 250
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_LIST_P, Club(new Body().I16(1), 2, 22, "Mine", 2, 5, 400, 250).ToArray());
			ClubDataManager.GetInstance().GetMyClubInfo();
			GameObject screen = EngineLoop.NewPlaceholder("ClubLobbyUI");
			try
			{
				screen.AddComponent<ClubLobbyUI>().Show();
				EngineLoop.Run(3);
				Assert.EndsWith("     0", screen.transform.FindChild("LeftPanel/NeedConstructionInfo/Sp_Construction/Lb_Construction").GetComponent<UILabel>().text);
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}
}

// The club legend missions (area 31): campaign map, next mission, challenge, bought times, rankings.
public class ClubEquipLegendTests
{
	[Fact]
	public void CampaignMapFallsBackToTheSelectedMission()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = ClubEquipClubTests.FreshClub();
			// The request has an empty body.
			club.RequestClubLegendPassedMissionInfo();
			Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GROUP_DONE_CHAPTER_P));
			// Reply: last passed mission 4, selected 5, next 0; a next of 0 falls back to the
			// selected mission, 5.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_DONE_CHAPTER_P, new Body().I16(4).I16(5).I16(0).ToArray());
			Assert.True(club.bClubLegendPassedMissionInfoMsgReturn);
			Assert.Equal(4, club.clubLegend_curPassedMostLastMissionId);
			Assert.Equal(5, club.clubLegend_curSelectMissionId);
			Assert.Equal(5, club.clubLegend_nextMissionId);

			// A non-zero next mission, 6, is taken as sent.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_DONE_CHAPTER_P, new Body().I16(4).I16(5).I16(6).ToArray());
			Assert.Equal(6, club.clubLegend_nextMissionId);
		}
	}

	[Fact]
	public void ChoosingTheNextMissionKeepsTheOldOneOnError()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = ClubEquipClubTests.FreshClub();
			// Club 22 and mission 7: the guid at 0, the mission as a U32 at 8.
			club.RequestClubLegendSetNextMission(22, 7);
			byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_NEXT_CHAPTER_P);
			Assert.Equal(22ul, BitConverter.ToUInt64(sent, 0));
			Assert.Equal(7u, BitConverter.ToUInt32(sent, 8));
			// Reply: error 0 then the mission as an I16.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_NEXT_CHAPTER_P, new Body().I32(0).I16(7).ToArray());
			Assert.True(club.bClubLegendSetNextMissionMsgReturn);
			Assert.Equal(7, club.clubLegend_nextMissionId);

			// An error reply is only the code; the next mission stays 7.
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_NEXT_CHAPTER_P, new Body().I32(2301).ToArray());
			Assert.Equal(2301u, club.clubLegend_setNextMissionMsgErrorId);
			Assert.Equal(7, club.clubLegend_nextMissionId);
		}
	}

	[Fact]
	public void ChallengeRefusedLeavesTheMatchRecordAlone()
	{
		StandardDataScript data = StandardDataScript.GetInstance();
		// Saved because StandardDataScript is shared with other tests.
		bool wasLoad = data.isLoadWarText;
		try
		{
			using (Wire wire = new Wire())
			{
				ClubDataManager club = ClubEquipClubTests.FreshClub();
				// The mission goes out as a 4-byte U32.
				club.RequestClubLegendChallenge(9001);
				Assert.Equal(9001u, BitConverter.ToUInt32(wire.Next(GLOBAL_OPCODE.CG_GROUP_WAR_CHAPTER_P), 0));
				// Cleared before the reply so the assert shows the refused reply leaves it unset.
				data.isLoadWarText = false;
				wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_WAR_CHAPTER_P, new Body().I32(2305).ToArray());
				Assert.True(club.bClubLegendChallengeMsgReturn);
				Assert.Equal(2305u, club.clubLegend_challengeMsgErrorId);
				Assert.False(data.isLoadWarText);
			}
		}
		finally
		{
			data.isLoadWarText = wasLoad;
		}
	}

	[Fact]
	public void BuyingChallengeTimesReportsTheResult()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = ClubEquipClubTests.FreshClub();
			// Buying tries sends an empty body; the reply is only the error code.
			club.RequestClubLegendBuyChallengeTimes();
			Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GROUP_BUY_CHALLENGE_TIMES_P));
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_BUY_CHALLENGE_TIMES_P, new Body().I32(0).ToArray());
			Assert.True(club.bClubLegendChallengeTimesBuyMsgReturn);
			Assert.Equal(0u, club.clubLegend_challengeTimesBuyMsgErrorId);
		}
	}

	/// <summary>The team frame as the server sends it at login and again when the legend's values
	/// change: the team (VIP 0), 17 counters and the guide, then my legend score, the club's score,
	/// the tries left and the tries bought today.</summary>
	static void TeamFrame(Wire wire, uint myScore, uint clubScore, uint triesLeft, uint bought)
	{
		// Team part: guid 1, a zero I32, the 20-byte name, bytes 20 and 0, then 17 zero counters.
		Body team = new Body().I64(1).I32(0).Text("Tester", 20).I8(20).I8(0);
		for (int i = 0; i < 17; i++) team.U32(0);
		// The guide id sent is the manager's own ServerBigId, so the frame hands the current value
		// back.
		team.U32((uint)GuideDataManager.GetInstance().ServerBigId);
		// The four legend values close the frame, which goes out under the login opcode.
		wire.Reply((int)OPCODE.nCG_CHARACTER_LOGIN_P, team.U32(myScore).U32(clubScore).U32(triesLeft).U32(bought).ToArray());
	}

	/// <summary>The shipped tables named, in the document folder of the tables in use.</summary>
	static void Shipped(params string[] files)
	{
		foreach (string f in files)
		{
			// Overwrites any file of that name, since ClubEquipTables already wrote some of them.
			File.Copy(Path.Combine(ClubEquipTables.ShippedFiles(), f), define.GetLocalDocumentDirAssetsPath() + "file/" + f, true);
		}
		// Cleared so the copied tables are the ones loaded next.
		StandardDataScript.GetInstance().ClearConfigFileNameList();
	}

	[Fact]
	public void ChallengeScreenShowsTheServersLegendValuesAndOffersABuyWithNoTriesLeft()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			// The shipped tables replace the test's guildlegendinfo.dat for this test.
			Shipped("guildlegendinfo.dat", "NpcTeamInfo.dat", "npcplayerinfo.dat", "VipLvInfo.dat", "OverallTimeInfo.dat");
			ClubDataManager club = ClubEquipClubTests.FreshClub();
			// Mission 1 is set as selected by hand, as the map screen would.
			club.clubLegend_curSelectMissionId = 1;
			DataManager dm = ClubEquipEquipmentTests.SceneManager();
			// The prompt box bundle is loaded only if not already loaded; the buy offer below
			// opens it.
			if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonPromptBox"))
			{
				dm.StartCoroutine(AssetsManager.LoadAssetBundle("CommonPromptBox", "sceneUI/Common/CommonPromptBox.unity3d", true));
			}
			// My score 80, club score 500, one try left, none bought.
			TeamFrame(wire, 80, 500, 1, 0);
			GameObject root = new GameObject("UI Root");
			root.AddComponent<UIRoot>();
			GameObject screen = EngineLoop.NewPlaceholder("ClubLegendMissionChallengeUI");
			screen.transform.parent = root.transform;
			try
			{
				ClubLegendMissionChallengeUI ui = screen.AddComponent<ClubLegendMissionChallengeUI>();
				ui.Show(1u);
				EngineLoop.Run(30);
				Assert.Equal(UnityHelp.COLORString_Yellow + "80[-]", screen.transform.FindChild("BottomInfo/Bg_MyScore/Value_MyScore").GetComponent<UILabel>().text);
				// The club score 500 against the 2000 the test expects as mission 1's goal.
				Assert.Equal("500/2000", screen.transform.FindChild("BottomInfo/Progress/Value_Progress").GetComponent<UILabel>().text);

				// a try left: mission 1's NPC team is challenged
				ui.ButtonClick("Btn_StartChallenge");
				// With a try left the button sends the mission id, 1, as a U32.
				Assert.Equal(1u, BitConverter.ToUInt32(wire.Next(GLOBAL_OPCODE.CG_GROUP_WAR_CHAPTER_P), 0));
				// the server's frame after the match: the club's score grown, no try left
				TeamFrame(wire, 150, 570, 0, 0);
				// One frame is enough for the screen to show the new club score, 570.
				EngineLoop.Run(1);
				Assert.Equal("570/2000", screen.transform.FindChild("BottomInfo/Progress/Value_Progress").GetComponent<UILabel>().text);
				ui.ButtonClick("Btn_StartChallenge");
				// With no try left the same button opens the prompt box under root.
				Assert.NotNull(root.transform.Find("CommonPromptBox(Clone)"));
			}
			finally
			{
				// The block layer on the scene manager is closed before root goes.
				dm.CloseBlocklayer();
				UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubLegendMissionChallengeUI);
				UnityEngine.Object.DestroyImmediate(root);
			}
		}
	}

	[Fact]
	public void BuyTriesBoxPricesTheNextTryAndCountsTheBuysTheVipLevelLeaves()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			Shipped("VipLvInfo.dat", "OverallTimeInfo.dat");
			ClubEquipClubTests.FreshClub();
			ClubEquipEquipmentTests.SceneManager();
			// VIP 0 buys one try a day (guild_challenge_times), the first for 10 diamonds
			TeamFrame(wire, 0, 0, 0, 0);
			GameObject screen = EngineLoop.NewPlaceholder("BuyClubLegendTimesUI");
			try
			{
				screen.AddComponent<BuyClubLegendTimesUI>().Show();
				// The price of the next try, 10, in light green.
				Assert.Equal(UnityHelp.COLORString_LightGreen + "10[-]", screen.transform.FindChild("Sp_WinBodyBg/CenterInfo/Label_3").GetComponent<UILabel>().text);
				// The buys left today, 1, in yellow.
				Assert.Equal(UnityHelp.COLORString_Yellow + "1[-]", screen.transform.FindChild("Sp_WinHeadBg/Label_TodayTimes_2").GetComponent<UILabel>().text);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void ClubRankingOrdersByFarthestMissionThenStrength()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = ClubEquipClubTests.FreshClub();
			// The request has an empty body.
			club.RequestClubLegendPassedMissionIdList();
			Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GROUP_CHALLENGE_GROUP_RANK_P));
			// Rows: guid, 30-byte name, an I16 1, strength, and the farthest mission.
			Body b = new Body().I32(3);
			foreach (var c in new[] { (guid: 1L, strength: 900u, mission: 3), (guid: 2L, strength: 100u, mission: 8), (guid: 3L, strength: 950u, mission: 3) })
			{
				b.I64(c.guid).Text("club" + c.guid, 30).I16(1).U32(c.strength).I16(c.mission);
			}
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_CHALLENGE_GROUP_RANK_P, b.ToArray());
			Assert.True(club.bClubLegendPassedmissionIdListMsgReturn);
			// Club 2 reached mission 8 and leads despite strength 100; 3 and 1 both reached 3, and
			// 3's 950 beats 1's 900.
			Assert.Equal(new List<ulong> { 2, 3, 1 }, club.clubLegend_passedMissionIdList.ConvertAll(c => c.club_guid));
			Assert.Equal("club3", club.clubLegend_passedMissionIdList[1].club_name);
		}
	}

	[Fact]
	public void PersonRankingFillsTheServerOrTheClubList()
	{
		using (Wire wire = new Wire())
		{
			ClubDataManager club = ClubEquipClubTests.FreshClub();
			ClubEquipClubTests.ListWithOwnClub(wire);
			club.RequestClubLegendPersonScoreList(2);
			byte[] sent = wire.Next(GLOBAL_OPCODE.CG_GROUP_CHALLENGE_MEMBER_RANK_P);
			Assert.Equal(22ul, BitConverter.ToUInt64(sent, 0));
			// The request: own club guid 22 at 0, then type byte 2 at 8.
			Assert.Equal(2, sent[8]);

			// Reply: type 2, a U32 row count, then rows of club guid, player guid, 20-byte name,
			// two I16, strength 100 and legend score.
			Body b = new Body().I8(2).U32(2);
			b.I64(22).I64(41).Text("low", 20).I16(3).I16(0).U32(100).U32(10);
			b.I64(22).I64(42).Text("high", 20).I16(3).I16(0).U32(100).U32(60);
			wire.Reply((int)GLOBAL_OPCODE.GC_GROUP_CHALLENGE_MEMBER_RANK_P, b.ToArray());
			Assert.True(club.bClubLegendPersonScoreListMsgReturn);
			// Sorted by legend score: 42 with 60 ahead of 41 with 10.
			Assert.Equal(new List<ulong> { 42, 41 }, club.clubLegend_personScoreClubList.ConvertAll(m => m.player_guid));
			Assert.Equal(60u, club.clubLegend_personScoreClubList[0].legend_score);
			// Type 2 fills only the club list; the server list stays null.
			Assert.Null(club.clubLegend_personScoreServerList);
		}
	}

	[Fact]
	public void GiftPreviewListsThePassGiftThenEachBracketOfTheMission()
	{
		using (new ClubEquipTables())
		using (new Wire())
		{
			ClubEquipEquipmentTests.SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("ClubLegendMissionGiftUI");
			try
			{
				// Mission 5's gifts.
				screen.AddComponent<ClubLegendMissionGiftUI>().Show(5u);
				EngineLoop.Run(30);
				Transform grid = screen.transform.FindChild("List/Scroll View/Grid");
				List<string> names = new List<string>();
				List<int> goods = new List<int>();
				for (int i = 0; i < grid.childCount; i++)
				{
					names.Add(grid.GetChild(i).FindChild("GiftName").GetComponent<UILabel>().text);
					goods.Add(grid.GetChild(i).FindChild("Scroll View/Grid").childCount);
				}
				// The pass gift comes first with its empty name, then mission 5's two brackets;
				// mission 6's bracket is not listed.
				Assert.Equal(new List<string> { "[3a2806][-]", "[3a2806]Top 1[-]", "[3a2806]2-10[-]" }, names);
				// Gift 700 has one slot and 701 two; 702's first slot has item 0, so only its
				// second shows, one good.
				Assert.Equal(new List<int> { 1, 2, 1 }, goods);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
				UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubLegendMissionGiftUI);
			}
		}
	}
}

// The server leaderboards (area 32): RankingListManager pages per board.
public class ClubEquipRankingTests
{
	static RankingListManager FreshRanking()
	{
		RankingListManager.DisposeInstance();
		return RankingListManager.GetInstance();
	}

	static byte[] Page(uint myRank, uint myValue, params (long id, uint rank, string name)[] rows)
	{
		// Header: error 0, row count, my rank, my value, and the row count again.
		Body b = new Body().I32(0).I16(rows.Length).U32(myRank).U32(myValue).I16(rows.Length);
		foreach (var r in rows)
		{
			// Row: id, U32 10003, level 12, 30-byte name, U32 2, rank, U32 5, strength 3000, other
			// value 42, then five pairs of member and 3, members 100 to 104.
			b.I64(r.id).U32(10003).I16(12).Text(r.name, 30).U32(2).U32(r.rank).U32(5).U32(3000).U32(42);
			for (int j = 0; j < 5; j++) b.U32((uint)(100 + j)).U32(3);
		}
		return b.ToArray();
	}

	[Fact]
	public void OpeningABoardListsItsFirstPage()
	{
		using (Wire wire = new Wire())
		{
			RankingListManager ranking = FreshRanking();
			// The four bytes sent are the page, then the board: page 0 of RANK_LV gives 0, 0, 1,
			// 0.
			ranking.RequestRankingListInfo(0, (short)PlayerRankInfoType.RANK_LV);
			byte[] sent = wire.Next(GLOBAL_OPCODE.CG_PLAYER_RANKINFO_P);
			Assert.Equal(new byte[] { 0, 0, 1, 0 }, sent);

			wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(7, 88, (501, 1, "Alpha"), (502, 2, "Beta")));
			Assert.True(ranking.isReceivedMsg);
			Assert.True(ranking.isGetRankingListInfo);
			// A page with rows does not end the board.
			Assert.False(ranking.isGetAll);
			Assert.Equal(7u, ranking.rank);
			Assert.Equal(88u, ranking.value);
			List<RankingListManager.PlayerInfo> rows = ranking.listDic[PlayerRankInfoType.RANK_LV];
			Assert.Equal(2, rows.Count);
			Assert.Equal("Beta", rows[1].name);
			Assert.Equal(502, rows[1].id);
			Assert.Equal(12, rows[1].level);
			Assert.Equal(42u, rows[1].otherValue);
			Assert.Equal(new uint[] { 100, 101, 102, 103, 104 }, rows[1].member);
		}
	}

	[Fact]
	public void PagesGoToTheBoardShownAndAnEmptyPageEndsIt()
	{
		using (Wire wire = new Wire())
		{
			RankingListManager ranking = FreshRanking();
			// No board chosen yet: the page goes to RANK_LV.
			wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(1, 1, (501, 1, "Alpha")));
			// The next pages go to the board chosen here.
			ranking.curInfoType = PlayerRankInfoType.RANK_STRENGTH;
			wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(3, 9, (601, 1, "Gamma")));
			wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(3, 9, (602, 2, "Delta")));
			Assert.False(ranking.isGetAll);
			// A page with no rows sets isGetAll; the strength board holds the two rows, RANK_LV
			// keeps its one.
			wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(3, 9));
			Assert.True(ranking.isGetAll);
			Assert.Single(ranking.listDic[PlayerRankInfoType.RANK_LV]);
			Assert.Equal(new List<long> { 601, 602 }, ranking.listDic[PlayerRankInfoType.RANK_STRENGTH].ConvertAll(p => p.id));
		}
	}

	[Fact]
	public void AnErrorReplyOnlyReleasesTheScreen()
	{
		using (Wire wire = new Wire())
		{
			RankingListManager ranking = FreshRanking();
			// Only the error code 5: the screen is released, and no list is made.
			wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, new Body().I32(5).ToArray());
			Assert.True(ranking.isReceivedMsg);
			Assert.False(ranking.isGetRankingListInfo);
			Assert.Empty(ranking.listDic);
		}
	}

	[Fact]
	public void ScreenAsksForTheNextPageAndRestartsABoardItSwitchesBackTo()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			RankingListManager ranking = FreshRanking();
			ClubEquipEquipmentTests.SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("RankingListUI");
			try
			{
				RankingListUI ui = screen.AddComponent<RankingListUI>();
				ui.Show();
				Assert.Equal(new byte[] { 0, 0, 1, 0 }, wire.Next(GLOBAL_OPCODE.CG_PLAYER_RANKINFO_P));
				wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(7, 88, (501, 1, "Alpha"), (502, 2, "Beta")));
				EngineLoop.Run(1);

				// the rows and a last "more" row, which asks for page 1
				CommonList list = screen.transform.FindChild("ScrollView").GetComponent<CommonList>();
				// Two rows plus the "more" row make three; the third has addMore set.
				Assert.Equal(3, list.GetDataList().Count);
				Assert.True(((RankingListManager.PlayerInfo)list.GetDataList()[2]).addMore);
				// Clicking Item2, the "more" row, asks for page 1 of the same board: 1, 0, 1, 0.
				list.ButtonClick("Item", screen.transform.FindChild("ScrollView/Grid/Item2").gameObject);
				Assert.Equal(new byte[] { 1, 0, 1, 0 }, wire.Next(GLOBAL_OPCODE.CG_PLAYER_RANKINFO_P));
				wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(7, 88, (503, 3, "Gamma")));
				EngineLoop.Run(1);
				// The new page is appended: 3 rows.
				Assert.Equal(3, ranking.listDic[PlayerRankInfoType.RANK_LV].Count);

				// Btn_1 asks for page 0 of board 2.
				ui.ButtonClick("Btn_1");
				Assert.Equal(new byte[] { 0, 0, 2, 0 }, wire.Next(GLOBAL_OPCODE.CG_PLAYER_RANKINFO_P));
				wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(9, 3000, (601, 1, "Delta")));
				EngineLoop.Run(1);
				// Going back to Btn_0 empties the RANK_LV list and asks for its page 0 again,
				// while the strength board keeps its row.
				ui.ButtonClick("Btn_0");
				Assert.Equal(new byte[] { 0, 0, 1, 0 }, wire.Next(GLOBAL_OPCODE.CG_PLAYER_RANKINFO_P));
				Assert.Empty(ranking.listDic[PlayerRankInfoType.RANK_LV]);
				Assert.Single(ranking.listDic[PlayerRankInfoType.RANK_STRENGTH]);
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void ARowOpensThePlayerCard()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			FreshRanking();
			ClubEquipEquipmentTests.SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("RankingListUI");
			try
			{
				screen.AddComponent<RankingListUI>().Show();
				wire.Next(GLOBAL_OPCODE.CG_PLAYER_RANKINFO_P);
				// Alpha is sent with rank 12 and the row's level 12 and strength 3000.
				wire.Reply((int)GLOBAL_OPCODE.GC_PLAYER_RANKINFO_P, Page(7, 88, (501, 12, "Alpha")));
				EngineLoop.Run(2);
				CommonList list = screen.transform.FindChild("ScrollView").GetComponent<CommonList>();
				list.ButtonClick("Item", screen.transform.FindChild("ScrollView/Grid/Item0").gameObject);
				// 30 frames let the card open under the screen.
				EngineLoop.Run(30);

				PlayerInfoUI card = screen.GetComponentInChildren<PlayerInfoUI>();
				Assert.NotNull(card);
				Assert.Equal("Alpha", card.transform.FindChild("Top/Lb_Name").GetComponent<UILabel>().text);
				Assert.Equal("12", card.transform.FindChild("Top/Level/Lb_Level").GetComponent<UILabel>().text);
				Assert.Equal("3000", card.transform.FindChild("Top/TeamStrenth/Title/Lb_Value").GetComponent<UILabel>().text);
				// Rank 12 is shown one digit per sprite from the lowest: Rank_0 is 2, Rank_1 is 1,
				// and Rank_2 is hidden.
				Assert.Equal("N_2", card.transform.FindChild("Rank/RankNum/Rank_0").GetComponent<UISprite>().spriteName);
				Assert.Equal("N_1", card.transform.FindChild("Rank/RankNum/Rank_1").GetComponent<UISprite>().spriteName);
				Assert.False(card.transform.FindChild("Rank/RankNum/Rank_2").gameObject.activeSelf);
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}
}

/// <summary>
/// The tables the equipment, bag and guide jobs read, written to a fresh document folder; the
/// paths and the loaded-table list are put back on Dispose.
/// </summary>
sealed class ClubEquipTables : IDisposable
{
	// gear: id, name, slot type, quality, suit
	public static readonly (uint id, string name, byte type, byte quality, uint suit)[] Gear =
	{
		(7001, "Cuff A", 1, 3, 0),
		(7002, "Shoes B", 2, 5, 900),
		(7003, "Band C", 1, 4, 900),
		(7004, "Shirt D", 3, 2, 900),
	};

	/// <summary>
	/// The paths in use before the constructor, which Dispose puts back.
	/// </summary>
	private readonly string streaming;
	private readonly string persistent;

	public ClubEquipTables()
	{
		streaming = Application.streamingAssetsPath;
		persistent = Application.persistentDataPath;
		// A new folder for each instance, so tables written by another test never reach this one.
		string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(root);
		// Only the persistent path moves; the streaming path stays as it was.
		Application.SetPaths(streaming, root);
		// Called after SetPaths so the document path used below is taken from the new folder.
		define.InitDataPath();
		string dir = define.GetLocalDocumentDirAssetsPath() + "file/";
		Directory.CreateDirectory(dir);

		// The row count first: four gear rows and three items, 7.
		List<byte> items = new List<byte>(BitConverter.GetBytes(Gear.Length + 3));
		// Gear rows are item type 10.
		foreach (var g in Gear) ItemRow(items, g.id, g.name, 10, g.quality, 0);
		ItemRow(items, 9001, "Oil", 3, 1, 0);
		ItemRow(items, 9002, "Gold bag", 4, 2, 0, 1);
		// The pick box's use value, 61, is the pack id in itemchooseinfo.dat.
		ItemRow(items, 8001, "Pick box", 5, 3, 61);
		File.WriteAllBytes(dir + "ItemBaseInfo.dat", items.ToArray());

		List<byte> equips = new List<byte>(BitConverter.GetBytes(Gear.Length));
		foreach (var g in Gear)
		{
			// Equip row: id, 50-byte name, slot type, two zero bytes, four attribute slots, six
			// zero bytes, suit id and two 128-byte texts.
			equips.AddRange(BitConverter.GetBytes(g.id));
			Put(equips, g.name, 50);
			equips.Add(g.type);
			equips.AddRange(new byte[2]);
			// 7003 grows attribute 1 from 10 by 2.5 a level and attribute 2 from 4 by 1
			foreach (var a in g.id == 7003 ? new[] { (1u, 10, 2.5f), (2u, 4, 1f), (0u, 0, 0f), (0u, 0, 0f) } : new[] { (0u, 0, 0f), (0u, 0, 0f), (0u, 0, 0f), (0u, 0, 0f) })
			{
				equips.AddRange(BitConverter.GetBytes(a.Item1));
				equips.AddRange(BitConverter.GetBytes((ushort)a.Item2));
				// Each attribute slot is a U32 id, a U16 base and a float growth; at level 5, 7003
				// gives 10 + 2.5 × 5 = 22.5 speed and 4 + 1 × 5 = 9 shot.
				equips.AddRange(BitConverter.GetBytes(a.Item3));
			}
			equips.AddRange(new byte[2 + 4]);
			// Suit 0 leaves 7001 out of every suit.
			equips.AddRange(BitConverter.GetBytes(g.suit));
			Put(equips, "", 128);
			Put(equips, "", 128);
		}
		File.WriteAllBytes(dir + "EquipInfo.dat", equips.ToArray());

		List<byte> suits = new List<byte>(BitConverter.GetBytes(1));
		// Suit 900, named "Street".
		suits.AddRange(BitConverter.GetBytes(900u));
		Put(suits, "Street", 64);
		// The three pieces of the suit.
		Put(suits, "7002|7003|7004", 64);
		// Attribute groups keyed by pieces worn: two groups need 2 pieces, one needs 3.
		Put(suits, "2,11,5|2,12,6|3,13,9", 64);
		// Strength by pieces worn: 150 at 2, 260 at 3.
		Put(suits, "2,150|3,260", 64);
		Put(suits, "", 256);
		File.WriteAllBytes(dir + "equipsuitinfo.dat", suits.ToArray());

		List<byte> choose = new List<byte>(BitConverter.GetBytes(1));
		choose.AddRange(BitConverter.GetBytes(61u));
		// Pack 61 lets the player pick 2 of items 11, 12 and 13.
		choose.AddRange(BitConverter.GetBytes((ushort)2));
		Put(choose, "3,11,1|3,12,1|3,13,1", 256);
		Put(choose, "Pick two", 64);
		File.WriteAllBytes(dir + "itemchooseinfo.dat", choose.ToArray());

		// guide 1: a key step, then a last step, both a centre text waiting for a click;
		// guide 2: the intro video
		List<byte> guide = new List<byte>(BitConverter.GetBytes(3));
		// Arguments are index, step, guide id, key-step flag, show and text.
		GuideRow(guide, 1, 1, 1, 1, "1", "Welcome");
		GuideRow(guide, 2, 2, 1, 0, "1", "Go");
		// Guide 2, show "4": the row the intro video test starts from.
		GuideRow(guide, 3, 1, 2, 0, "4", "");
		File.WriteAllBytes(dir + "NewbeeGuideInfo.dat", guide.ToArray());

		// recipe 55: piece 7003 plus two oil and 500 gold make 7004
		List<byte> recipes = new List<byte>(BitConverter.GetBytes(1));
		// Recipe id, base piece, result and gold cost.
		foreach (uint v in new uint[] { 55, 7003, 7004, 500 }) recipes.AddRange(BitConverter.GetBytes(v));
		// The other material: type 3, item 9001, count 2.
		Put(recipes, "3,9001,2", 128);
		File.WriteAllBytes(dir + "equipcompoundinfo.dat", recipes.ToArray());

		// legend mission 5: pass gift 700, brackets "Top 1" (gift 701) and "2-10" (gift 702); mission 6 has its own
		List<byte> legend = new List<byte>(BitConverter.GetBytes(1));
		// Mission id 5.
		legend.AddRange(BitConverter.GetBytes((ushort)5));
		Put(legend, "Harbor", 64);
		legend.AddRange(new byte[4 + 4 + 2 + 4 + 2]);
		Put(legend, "", 255);
		legend.AddRange(new byte[4]);
		// Pass gift 700.
		legend.AddRange(BitConverter.GetBytes(700u));
		Put(legend, "", 255);
		Put(legend, "", 255);
		File.WriteAllBytes(dir + "guildlegendinfo.dat", legend.ToArray());

		List<byte> ranks = new List<byte>(BitConverter.GetBytes(3));
		foreach (var r in new[] { (1, 5, "Top 1", 701), (2, 5, "2-10", 702), (3, 6, "Top 1", 703) })
		{
			// Bracket row: bracket id, mission, two zero bytes, 64-byte name, four zero bytes,
			// gift id.
			ranks.AddRange(BitConverter.GetBytes((ushort)r.Item1));
			ranks.AddRange(BitConverter.GetBytes((ushort)r.Item2));
			ranks.AddRange(new byte[2]);
			Put(ranks, r.Item3, 64);
			ranks.AddRange(new byte[4]);
			ranks.AddRange(BitConverter.GetBytes((ushort)r.Item4));
		}
		File.WriteAllBytes(dir + "guildrankinfo.dat", ranks.ToArray());

		// gift slots (type, item, count); a slot of type 0 is empty
		List<byte> gifts = new List<byte>(BitConverter.GetBytes(3));
		foreach (var g in new[] { (700u, new[] { (3, 9001u, 2u) }), (701u, new[] { (3, 9001u, 5u), (4, 9002u, 1u) }), (702u, new[] { (3, 0u, 0u), (3, 9001u, 1u) }) })
		{
			// Gift row: id, 64-byte name, a zero byte, then six slots.
			gifts.AddRange(BitConverter.GetBytes(g.Item1));
			Put(gifts, "", 64);
			gifts.Add(0);
			for (int i = 0; i < 6; i++)
			{
				// Slots beyond those given are padded with type 0, empty.
				var slot = i < g.Item2.Length ? g.Item2[i] : (0, 0u, 0u);
				gifts.Add((byte)slot.Item1);
				gifts.AddRange(BitConverter.GetBytes(slot.Item2));
				gifts.AddRange(BitConverter.GetBytes(slot.Item3));
			}
		}
		File.WriteAllBytes(dir + "GiftRewardInfo.dat", gifts.ToArray());

		// club levels 1 to 3: 10, 20 and 30 members
		List<byte> clubLevels = new List<byte>(BitConverter.GetBytes(3));
		for (uint lv = 1; lv <= 3; lv++)
		{
			// Level row: level, construction needed lv × 100, member limit lv × 10, then 5 and 0;
			// level 2 needs 200 and holds 20.
			foreach (uint v in new uint[] { lv, lv * 100, lv * 10, 5, 0 }) clubLevels.AddRange(BitConverter.GetBytes(v));
			Put(clubLevels, "", 255);
		}
		File.WriteAllBytes(dir + "guildlvupinfo.dat", clubLevels.ToArray());

		// donations: 1 costs 1000 gold, 2 costs 50 diamonds
		List<byte> donations = new List<byte>(BitConverter.GetBytes(2));
		foreach (var d in new[] { (1u, "Small", 0u, 1000u), (2u, "Big", 50u, 0u) })
		{
			donations.AddRange(BitConverter.GetBytes(d.Item1));
			Put(donations, d.Item2, 60);
			// Diamond cost, gold cost, then 10, 5 and 1; the lobby test reads the 10 as
			// construction and the 5 as contribution.
			foreach (uint v in new uint[] { d.Item3, d.Item4, 10, 5, 1 }) donations.AddRange(BitConverter.GetBytes(v));
		}
		File.WriteAllBytes(dir + "guiddonateinfo.dat", donations.ToArray());

		// parameter 6001: the diamonds a new club costs
		List<byte> parameters = new List<byte>(BitConverter.GetBytes(1));
		// Parameter row: U32 id, U16, U32 value.
		parameters.AddRange(BitConverter.GetBytes(6001u));
		parameters.AddRange(BitConverter.GetBytes((ushort)1));
		parameters.AddRange(BitConverter.GetBytes(300u));
		File.WriteAllBytes(dir + "overallparameterinfo.dat", parameters.ToArray());

		List<byte> attributes = new List<byte>(BitConverter.GetBytes(2));
		foreach (var a in new[] { (1u, "Speed"), (2u, "Shot") })
		{
			attributes.AddRange(BitConverter.GetBytes(a.Item1));
			Put(attributes, "", 32);
			Put(attributes, a.Item2, 64);
			attributes.AddRange(new byte[2]);
			Put(attributes, "", 128);
		}
		File.WriteAllBytes(dir + "PlayerAttributeInfo.dat", attributes.ToArray());

		// Tables with a row count of 0.
		File.WriteAllBytes(dir + "sensitivewordsinfo.dat", BitConverter.GetBytes(0));
		File.WriteAllBytes(dir + "TipsOverallInfo.dat", BitConverter.GetBytes(0));
		// Copied without overwrite: the folder is new, so the file is not there yet.
		File.Copy(Path.Combine(ShippedFiles(), "playerinfo.dat"), dir + "playerinfo.dat");
		// Cleared so the tables written here are the ones loaded, not those of the previous
		// folder.
		StandardDataScript.GetInstance().ClearConfigFileNameList();
	}

	/// <summary>The shipped tables (StreamingAssets/file of the repository).</summary>
	internal static string ShippedFiles([System.Runtime.CompilerServices.CallerFilePath] string here = "")
	{
		// CallerFilePath gives this source file's path; two folders up is the repository's
		// StreamingAssets.
		return Path.Combine(Path.GetDirectoryName(here), "..", "..", "StreamingAssets", "file");
	}

	/// <summary>
	/// Fixed-width guide row: three U32, the key-step byte and zero padding, the 255-byte show
	/// field, the 512-byte text, then empty fields.
	/// </summary>
	static void GuideRow(List<byte> data, uint index, uint step, uint guideId, byte keyStep, string show, string text)
	{
		data.AddRange(BitConverter.GetBytes(index));
		data.AddRange(BitConverter.GetBytes(step));
		data.AddRange(BitConverter.GetBytes(guideId));
		data.Add(keyStep);
		data.Add(0);
		data.AddRange(new byte[8]);
		data.Add(0);
		data.AddRange(new byte[4]);
		Put(data, show, 255);
		Put(data, text, 512);
		Put(data, "", 512);
		Put(data, "", 255);
		Put(data, "", 255);
		data.AddRange(new byte[4]);
		Put(data, "", 512);
		for (int i = 0; i < 4; i++) Put(data, "", 255);
	}

	/// <summary>
	/// Fixed-width item row: id, 64-byte name, type, quality, padding, use flag, padding, use value
	/// and empty texts.
	/// </summary>
	static void ItemRow(List<byte> data, uint id, string name, byte type, byte quality, int useValue, byte isUse = 0)
	{
		data.AddRange(BitConverter.GetBytes(id));
		Put(data, name, 64);
		data.Add(type);
		data.Add(quality);
		data.AddRange(new byte[4 + 2 + 4]);
		data.Add(isUse);
		data.AddRange(new byte[2]);
		data.AddRange(BitConverter.GetBytes(useValue));
		data.AddRange(new byte[4]);
		Put(data, "", 256);
		data.AddRange(new byte[4]);
		Put(data, "", 255);
		Put(data, "", 255);
	}

	/// <summary>
	/// Zero-padded UTF-8 text of a fixed width; a text of more bytes than the width makes
	/// Array.Copy throw.
	/// </summary>
	static void Put(List<byte> row, string text, int width)
	{
		byte[] b = new byte[width];
		byte[] t = Encoding.UTF8.GetBytes(text);
		Array.Copy(t, b, t.Length);
		row.AddRange(b);
	}

	/// <summary>One pushed item: guid, item id, type (10 gear), position, count, level, sell price.</summary>
	public static Body Item(Body b, long guid, uint id, int type, int pos, uint num, int level, uint price)
	{
		// Field order: guid, id, I8 type, I8 position, U32 count, I16 level, U32 price.
		return b.I64(guid).U32(id).I8(type).I8(pos).U32(num).I16(level).U32(price);
	}

	/// <summary>
	/// Puts the paths back and makes define and the table list follow them again.
	/// </summary>
	public void Dispose()
	{
		Application.SetPaths(streaming, persistent);
		define.InitDataPath();
		StandardDataScript.GetInstance().ClearConfigFileNameList();
	}
}

// Equipment (area 33): list, dress, intensify, sell, resolve, chips, suits; EquipSystemMgr and ChipMgr.
public class ClubEquipEquipmentTests
{
	internal static EquipSystemMgr FreshEquip()
	{
		EquipSystemMgr.DisposeInstance();
		return EquipSystemMgr.GetInstance();
	}

	/// <summary>
	/// Finds or makes the "_SceneManager" object with a DataManager; the coroutines in these tests
	/// run on it.
	/// </summary>
	internal static DataManager SceneManager()
	{
		GameObject go = GameObject.Find("_SceneManager") ?? new GameObject("_SceneManager");
		return go.GetComponent<DataManager>() ?? go.AddComponent<DataManager>();
	}

	/// <summary>Pushes 7001 (lv 2) and 7003 (lv 5) unequipped, 7002 on position 1, and 12 oil.</summary>
	internal static void PushGear(Wire wire)
	{
		// Four pushed entries; position 0 means not worn.
		Body b = new Body().I32(4);
		ClubEquipTables.Item(b, 101, 7001, 10, 0, 1, 2, 50);
		ClubEquipTables.Item(b, 102, 7002, 10, 1, 1, 0, 80);
		ClubEquipTables.Item(b, 103, 7003, 10, 0, 1, 5, 60);
		ClubEquipTables.Item(b, 104, 9001, 3, 0, 12, 0, 0);
		wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_ADD_P, b.ToArray());
	}

	[Fact]
	public void PushedGearIsListedEquippedFirstThenBySlotAndQuality()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			PushGear(wire);
			List<EquipListInfo> list = equip.GetExistEquipList();
			// 102 is worn so first; 103 and 101 share slot type 1, and 103's quality 4 beats 101's
			// 3.
			Assert.Equal(new List<ulong> { 102, 103, 101 }, list.ConvertAll(e => e.equip_Guid));
			Assert.Equal("Band C", list[1].equip_name);
			Assert.Equal(4, list[1].equip_quility);
			Assert.Equal(0.05f, list[1].equip_intensify_scale);
			Assert.Equal(900u, list[0].suit_id);
			// The oil goes to the bag list, not the equipment list.
			BagItemInfo oil = Assert.Single(equip.GetBagList());
			Assert.Equal(9001u, oil.itemID);
			Assert.Equal(12u, oil.num);
		}
	}

	[Fact]
	public void DressSwapTakesOffTheWornPieceAndPutsOnTheNew()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			PushGear(wire);
			Assert.Equal(102ul, equip.FindExistEquipGuidByPosAndType(1, (Equip_Type)2));
			// Reply: error 0, two entries of guid and a byte; 102 goes to position 0 and 103 to 1,
			// and 103 is first as the worn piece.
			wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_EQUIP_P, new Body().I32(0).I32(2).I64(102).I8(1).I64(103).I8(1).ToArray());
			Assert.True(equip.IsUpdataFinish);
			Assert.Equal(0, equip.FindExistEquipInfoByGuid(102).equip_eposition);
			Assert.Equal(1, equip.FindExistEquipInfoByGuid(103).equip_eposition);
			Assert.Equal(1, equip.FindExistEquipByGuid(103).bItem_Position);
			Assert.Equal(103ul, equip.GetExistEquipList()[0].equip_Guid);
		}
	}

	[Fact]
	public void DressScreenSendsTheChosenPieceForTheSlot()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			SceneManager();
			PushGear(wire);
			GameObject screen = EngineLoop.NewPlaceholder("EquipDressUI");
			try
			{
				EquipDressUI ui = screen.AddComponent<EquipDressUI>();
				ui.Show();
				// Position 1, cuff slot.
				ui.OnEquipDressUIShow(0, Equip_Type.equip_cuff, 1, false);
				EngineLoop.Run(3);

				// the cuffs only, the higher level first; "Self_Btn" on a row dresses it
				CommonList list = screen.transform.FindChild("Middle/List/ScrollView").GetComponent<CommonList>();
				// Only cuffs are listed, 103 (level 5) ahead of 101 (level 2).
				Assert.Equal(new List<ulong> { 103, 101 }, list.GetDataList().ConvertAll(d => ((EquipListInfo)d).equip_Guid));
				list.ButtonClick("Self_Btn", screen.transform.FindChild("Middle/List/ScrollView/Grid/Item0").gameObject);
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_ITEM_EQUIP_P);
				// 17 bytes: guid 0 at 0 with no cuff worn on position 1, 103 at 8, position byte 1
				// at 16.
				Assert.Equal(17, sent.Length);
				Assert.Equal(0ul, BitConverter.ToUInt64(sent, 0));
				Assert.Equal(103ul, BitConverter.ToUInt64(sent, 8));
				Assert.Equal(1, sent[16]);

				wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_EQUIP_P, new Body().I32(0).I32(1).I64(103).I8(1).ToArray());
				Assert.True(equip.IsUpdataFinish);
				Assert.Equal(103ul, equip.FindExistEquipGuidByPosAndType(1, Equip_Type.equip_cuff));
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
				// IsUpdataFinish is shared state, reset for later tests.
				equip.IsUpdataFinish = false;
			}
		}
	}

	[Fact]
	public void AFailedDressReplyChangesNothing()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			PushGear(wire);
			// Error 14 only: no piece moves.
			wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_EQUIP_P, new Body().I32(14).ToArray());
			Assert.False(equip.IsUpdataFinish);
			Assert.Equal(1, equip.FindExistEquipInfoByGuid(102).equip_eposition);
		}
	}

	[Fact]
	public void IntensifyStepsRaiseTheLevelAndTheSellPrice()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			PushGear(wire);
			// Reply: error 0, guid 103, two steps, each two I16 levels and a U32 price: 5 and 6
			// with 100, 6 and 8 with 300.
			wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_EQUIP_STRENGTH_P,
				new Body().I32(0).I64(103).U32(2).I16(5).I16(6).U32(100).I16(6).I16(8).U32(300).ToArray());
			Assert.True(equip.IsEquipIntenDataFinish);
			Assert.Equal(2, equip.GetEquipIntenDataCount());
			ushort gained = 0;
			// Each call applies one stored step and adds 1 to the counter.
			equip.SetEquipIntenData(ref gained);
			Assert.Equal(1, gained);
			equip.SetEquipIntenData(ref gained);
			Assert.Equal(2, gained);
			Assert.Equal(8, equip.FindExistEquipInfoByGuid(103).equip_inten_Lv);
			// 460 is the pushed 60 plus the steps' 100 and 300.
			Assert.Equal(460u, equip.FindExistEquipInfoByGuid(103).equip_sale_price);
			Assert.Equal(460u, equip.FindExistEquipByGuid(103).SellPrice);
		}
	}

	[Fact]
	public void MoreThanTenIntensifyStepsAreRefused()
	{
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			// 11 steps is over the limit: nothing is stored.
			wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_EQUIP_STRENGTH_P, new Body().I32(0).I64(103).U32(11).ToArray());
			Assert.False(equip.IsEquipIntenDataFinish);
			Assert.Equal(0, equip.GetEquipIntenDataCount());
		}
	}

	[Fact]
	public void SellingSendsTheChosenPiecesAndTheReplyRemovesThem()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			SceneManager();
			PushGear(wire);
			GameObject screen = EngineLoop.NewPlaceholder("EquipSystemUI");
			try
			{
				EquipSystemUI ui = screen.AddComponent<EquipSystemUI>();
				equip.AddSaleEquipItem(new sSaleEquipItem { uItem_ID = 7001, uItem_GuiD = 101 });
				ui.ButtonClick("Btn_ToSale", screen);
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_ITEM_EQUIP_SELL_P);
				// The sale request: count 1 then guid 101.
				Assert.Equal(1, BitConverter.ToInt32(sent, 0));
				Assert.Equal(101ul, BitConverter.ToUInt64(sent, 4));
				// The sale list is emptied once the request is sent.
				Assert.Empty(equip.GetEquipSaleList());

				wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_EQUIP_SELL_P, new Body().I32(0).I32(1).I64(101).ToArray());
				Assert.True(equip.isReceivedMsg);
				Assert.True(equip.IsEquipSaleFinish);
				// The reply removes 101 from the equipment list.
				Assert.Equal(new List<ulong> { 102, 103 }, equip.GetEquipList().ConvertAll(e => e.ItemGuid));
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void SellingAPurplePieceAsksFirstAndSendsNothing()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			SceneManager();
			PushGear(wire);
			GameObject screen = EngineLoop.NewPlaceholder("EquipSystemUI");
			try
			{
				EquipSystemUI ui = screen.AddComponent<EquipSystemUI>();
				equip.AddSaleEquipItem(new sSaleEquipItem { uItem_ID = 7001, uItem_GuiD = 101 });
				equip.AddSaleEquipItem(new sSaleEquipItem { uItem_ID = 7003, uItem_GuiD = 103 });
				ui.ButtonClick("Btn_ToSale", screen);
				// With 7003 (quality 4) among the pieces, the screen asks first; nothing is sent
				// and both stay in the sale list.
				Assert.Equal(2, equip.GetEquipSaleList().Count);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void ResolvingSendsThePiecesAndListsTheReturnsWithTheGold()
	{
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			// EquipSystemUI.Show subscribes the handler to the shared resolve reply.
			wire.Net.OnGetPlayerResolve += equip.OnEquipResolved;
			try
			{
				// Pieces 101 and 103 queued by hand, as the screen would.
				equip._EquipResolveList.Add(101);
				equip._EquipResolveList.Add(103);
				equip.SendResolveMessage();
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_DEC_SCRAP_P);
				// 21 bytes: type byte 10, I32 count 2, guids at 5 and 13.
				Assert.Equal(21, sent.Length);
				Assert.Equal(10, sent[0]);
				Assert.Equal(2, BitConverter.ToInt32(sent, 1));
				Assert.Equal(103ul, BitConverter.ToUInt64(sent, 13));

				// Reply: error 0, a byte, gold 250, then one item: 9001, count 3.
				wire.Reply((int)GLOBAL_OPCODE.GC_DEC_SCRAP_P, new Body().I32(0).I8(1).I64(250).U32(1).U32(9001).I32(3).ToArray());
				Assert.True(equip.isReceivedMsg);
				Assert.True(equip.isResolvedSuccess);
				Assert.Equal(250, equip.resolvedBackItemInfo.goldNum);
				// After the item comes a second row, id 40001, whose count equals the 250 gold.
				Assert.Equal(new List<uint> { 9001, 40001 }, equip.resolvedBackItemInfo.itemList.ConvertAll(i => i.id));
				Assert.Equal(250, equip.resolvedBackItemInfo.itemList[1].num);
			}
			finally
			{
				// Unsubscribed so the shared event does not keep this manager.
				wire.Net.OnGetPlayerResolve -= equip.OnEquipResolved;
			}
		}
	}

	[Fact]
	public void ChipCompoundSendsTheScrapAndReportsTheResult()
	{
		using (Wire wire = new Wire())
		{
			ChipMgr chips = ChipMgr.GetInstance();
			// ChipMgr is not rebuilt, so its flags are reset here and in finally.
			chips.bCompoundSuccess = false;
			chips.errorID = 0;
			try
			{
				chips.SendComScrapPack(SCRAPTYPE.SCRAPTYPE_EQUIP, 3301);
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_COM_SCRAP_P);
				// 9 bytes: the scrap type byte then the guid, which ChipMgr also keeps.
				Assert.Equal(9, sent.Length);
				Assert.Equal((byte)SCRAPTYPE.SCRAPTYPE_EQUIP, sent[0]);
				Assert.Equal(3301L, BitConverter.ToInt64(sent, 1));
				Assert.Equal(3301L, chips.iCompoundScrapGuid);

				// Reply: error 0, type, guid and item id.
				wire.Reply((int)GLOBAL_OPCODE.GC_COM_SCRAP_P, new Body().I32(0).I8(2).I64(120).I32(7001).ToArray());
				Assert.True(chips.bCompoundSuccess);

				chips.bCompoundSuccess = false;
				// Error 14012 is stored and the success flag stays false.
				wire.Reply((int)GLOBAL_OPCODE.GC_COM_SCRAP_P, new Body().I32(14012).I8(2).I64(0).I32(0).ToArray());
				Assert.Equal(14012, chips.errorID);
				Assert.False(chips.bCompoundSuccess);
			}
			finally
			{
				chips.bCompoundSuccess = false;
				chips.errorID = 0;
				chips.iCompoundScrapGuid = 0;
			}
		}
	}

	[Fact]
	public void ScrapPushesKeepTheEquipmentChipListUntilNoneIsLeft()
	{
		using (Wire wire = new Wire())
		{
			ChipMgr chips = ChipMgr.GetInstance();
			// A scrap frame: type byte, guid, id and an I16 count.
			Func<int, long, int, int, byte[]> scrap = (type, guid, id, num) => new Body().I8(type).I64(guid).I32(id).I16(num).ToArray();
			Body list = new Body().I32(2);
			// A type 2 row goes to the equipment list, a type 1 row to the athlete list.
			list.I8(2).I64(3301).I32(801).I16(5);
			list.I8(1).I64(3401).I32(901).I16(3);
			wire.Reply((int)GLOBAL_OPCODE.GC_SCRAP_LIST_P, list.ToArray());
			Assert.Equal(5, Assert.Single(chips.GetEquipScrapList()).iScrapNum);
			Assert.Equal(3401L, Assert.Single(chips.GetAthleteScrapList()).iScrapGuid);

			// A delete push with count 2 sets the count to 2 (from 5); it does not subtract.
			wire.Reply((int)GLOBAL_OPCODE.GC_SCRAP_DEL_P, scrap(2, 3301, 801, 2));
			Assert.Equal(2, chips.GetEquipScrapInfo(801).iScrapNum);
			// A count of 0 removes the entry.
			wire.Reply((int)GLOBAL_OPCODE.GC_SCRAP_DEL_P, scrap(2, 3301, 801, 0));
			Assert.Empty(chips.GetEquipScrapList());
			wire.Reply((int)GLOBAL_OPCODE.GC_SCRAP_DEL_P, scrap(1, 3401, 901, 0));
			Assert.Empty(chips.GetAthleteScrapList());
		}
	}

	[Fact]
	public void SuitTiersLightUpToTheEquippedCount()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			Body b = new Body().I32(2);
			ClubEquipTables.Item(b, 102, 7002, 10, 1, 1, 0, 80);
			// Both pieces worn on position 1.
			ClubEquipTables.Item(b, 103, 7003, 10, 1, 1, 0, 60);
			wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_ADD_P, b.ToArray());

			// One suit active on position 1.
			Suit_Info suit = Assert.Single(equip.GetSuitInfoByPos(1)).Value;
			Assert.Equal(900u, suit.suit_id);
			Assert.Equal(2u, suit.activeEquipNum);
			Assert.True(suit.attributeGroupDic[2].isActive);
			// Tier 2 is lit with its two attributes; tier 3 needs three pieces.
			Assert.Equal(2, suit.attributeGroupDic[2].attrList.Count);
			Assert.False(suit.attributeGroupDic[3].isActive);
			// The strength of tier 2 in equipsuitinfo.dat.
			Assert.Equal(150u, suit.strenth);
			// 7002 and 7003 are worn; 7004 is not.
			Assert.Equal(new List<bool> { true, true, false }, suit.requiredEquipList.ConvertAll(r => r.isActive));

		}
	}

	[Fact]
	public void DroppedGearJoinsTheListOnlyWhenItIsRebuilt()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			PushGear(wire);
			// 105 comes in under a different opcode: GetEquipList counts it with 101 to 103, but
			// FindExistEquipInfoByGuid finds nothing (guid 0) until GetExistEquipList builds the
			// list again.
			wire.Reply((int)OPCODE.nGC_GET_OFF_EQUIP, ClubEquipTables.Item(new Body(), 105, 7004, 10, 0, 1, 0, 20).ToArray());
			Assert.Equal(4, equip.GetEquipList().Count);
			Assert.Equal(0ul, equip.FindExistEquipInfoByGuid(105).equip_Guid);
			Assert.Equal("Shirt D", equip.GetExistEquipList().Find(e => e.equip_Guid == 105).equip_name);
		}
	}

	[Fact]
	public void SuitCompoundSendsTheRecipeAndTheBasePieceOnlyWithTheGold()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = FreshEquip();
			// A fresh team with 0 gold, short of the recipe's 500.
			RoleManager.DisposeInstance();
			RoleManager.getInstance();
			// the suits screen loads the card bundle before it opens the compound screen
			SceneManager().StartCoroutine(AssetsManager.LoadAssetBundle("EquipCardUI", "sceneUI/MainUI/EquipCardUI.unity3d", false));
			// Three frames let the card bundle coroutine finish.
			EngineLoop.Run(3);
			PushGear(wire);
			GameObject screen = EngineLoop.NewPlaceholder("SuitCompoundUI");
			try
			{
				SuitCompoundUI ui = screen.AddComponent<SuitCompoundUI>();
				// Result 7004, recipe 55, whose base piece is 7003.
				ui.Show(new EquipListInfo { equip_ItemID = 7004 });

				// short of gold: nothing goes out, so the next frame is the resolve request
				ui.ButtonClick("Btn_Compound");
				// A resolve queued and sent: if the compound click had sent a frame, wire.Next
				// would meet that frame first.
				equip._EquipResolveList.Add(101);
				equip.SendResolveMessage();
				wire.Next(GLOBAL_OPCODE.CG_DEC_SCRAP_P);

				// 500 gold, the recipe's cost.
				ClubEquipClubTests.Money(wire, 500, 0);
				ui.ButtonClick("Btn_Compound");
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_SYNTHESIS_EQUIP_P);
				// 12 bytes: recipe 55 as a U32, then base piece 103 as a U64.
				Assert.Equal(12, sent.Length);
				Assert.Equal(55u, BitConverter.ToUInt32(sent, 0));
				Assert.Equal(103ul, BitConverter.ToUInt64(sent, 4));

				Transform grid = screen.transform.FindChild("EquipGroup/ScrollView/Grid");
				// Rows are named "guid|item id".
				Func<List<string>> rows = () =>
				{
					List<string> names = new List<string>();
					for (int i = 0; i < grid.childCount; i++) names.Add(grid.GetChild(i).name);
					return names;
				};
				Assert.Contains("103|7003", rows());
				// A success reply takes 103's row off after a frame.
				wire.Reply((int)GLOBAL_OPCODE.GC_SYNTHESIS_EQUIP_P, new Body().I32(0).ToArray());
				EngineLoop.Run(1);
				Assert.DoesNotContain("103|7003", rows());
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
				// The screen set this handler; cleared so it does not outlive the screen.
				wire.Net.OnCompoundSuit = null;
			}
		}
	}

	[Fact]
	public void SuitCompoundThatUsesTheOnlyBasePieceEndsItsEffectWithTheNote()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			// the shipped texts
			File.Copy(Path.Combine(GameServer.ServerSettings.FindAssetsDir(AppContext.BaseDirectory), "file", "TipsOverallInfo.dat"),
				define.GetLocalDocumentDirAssetsPath() + "file/TipsOverallInfo.dat", true);
			// Cleared so the shipped texts are loaded instead of the empty table.
			StandardDataScript.GetInstance().ClearConfigFileNameList();
			FreshEquip();
			RoleManager.DisposeInstance();
			RoleManager.getInstance();
			DataManager dm = SceneManager();
			// The card bundle the compound screen uses.
			dm.StartCoroutine(AssetsManager.LoadAssetBundle("EquipCardUI", "sceneUI/MainUI/EquipCardUI.unity3d", false));
			if (!AssetsManager.GetInstance().IsExistUIObjectAsset("NoteUI"))
			{
				dm.StartCoroutine(AssetsManager.LoadAssetBundle("NoteUI", "sceneUI/Common/NoteUI.unity3d", true));
			}
			EngineLoop.Run(3);
			PushGear(wire);
			ClubEquipClubTests.Money(wire, 500, 0);
			GameObject screen = EngineLoop.NewPlaceholder("SuitCompoundUI");
			try
			{
				SuitCompoundUI ui = screen.AddComponent<SuitCompoundUI>();
				ui.Show(new EquipListInfo { equip_ItemID = 7004 });
				ui.ButtonClick("Btn_Compound");
				wire.Next(GLOBAL_OPCODE.CG_SYNTHESIS_EQUIP_P);
				// Success: 103 was the only base piece.
				wire.Reply((int)GLOBAL_OPCODE.GC_SYNTHESIS_EQUIP_P, new Body().I32(0).ToArray());

				// 103 was the recipe's only base piece: when the 14-second effect ends no row is left
				// to choose, and the success note shows
				EngineLoop.Run(14 * 30 + 5);
				// The note is expected under the screen once the effect has run out.
				Transform note = screen.transform.Find("NoteUI(Clone)/WindowsBg/TextBoxBg/Label");
				// Tip 2135, the success text.
				Assert.Contains(UnityHelp.GetTipsStringById(2135), note.GetComponent<UILabel>().text);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
				wire.Net.OnCompoundSuit = null;
			}
		}
	}

	[Fact]
	public void EquipmentCardShowsTheAttributesGrownByTheIntensifyLevel()
	{
		using (new ClubEquipTables())
		{
			SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("EquipInfoUI");
			try
			{
				// Piece 7003 at level 5.
				screen.AddComponent<EquipInfoUI>().Show(new EquipListInfo { equip_ItemID = 7003, equip_Guid = 103, equip_inten_Lv = 5 });
				Func<string, string> label = path => screen.transform.FindChild(path).GetComponent<UILabel>().text;
				// The name in the colour of quality 4.
				Assert.Equal("[d75aff]Band C[-]", label("EquipInfo/Lb_Name"));
				Assert.Equal("Lv5", label("EquipInfo/Lb_Lv"));
				// 10 + 2.5 × 5 = 22.5 shown as 22; 4 + 1 × 5 = 9 below.
				Assert.Equal("Speed +22", label("EquipInfo/Attribute/Lb_Attr_1"));
				Assert.Equal("Shot +9", label("EquipInfo/Attribute/Lb_Attr_2"));
				// The third attribute slot is empty.
				Assert.Equal(string.Empty, label("EquipInfo/Attribute/Lb_Attr_3"));
				// The intensify button is hidden on this card.
				Assert.False(screen.transform.FindChild("Btn_Inten").gameObject.activeSelf);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void SuitScreenShowsEachSuitsPiecesAndFiltersBySlot()
	{
		using (new ClubEquipTables())
		{
			SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("SuitInfoUI");
			try
			{
				SuitInfoUI ui = screen.AddComponent<SuitInfoUI>();
				ui.Show();
				EngineLoop.Run(3);
				Transform grid = screen.transform.FindChild("Cards/ScrollView/Grid");
				Func<List<List<uint>>> pages = () =>
				{
					List<List<uint>> result = new List<List<uint>>();
					for (int i = 0; i < grid.childCount; i++)
					{
						List<uint> cards = new List<uint>();
						Transform group = grid.GetChild(i);
						for (int j = 0; j < group.childCount; j++) cards.Add(group.GetChild(j).GetComponent<EquipCardUI>().equipListInfo.equip_ItemID);
						result.Add(cards);
					}
					return result;
				};
				// One page with the suit's three pieces; 7001 is in no suit.
				Assert.Equal(new List<uint> { 7002, 7003, 7004 }, Assert.Single(pages()));

				// The cuff filter leaves 7003, the only slot type 1 piece of the suit.
				ui.ButtonClick("Btn_Cuff", screen.transform.FindChild("PosButtonList/Btn_Cuff").gameObject);
				EngineLoop.Run(2);
				Assert.Equal(new List<uint> { 7003 }, Assert.Single(pages()));
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}
}

// Bag and items (area 34): bag counts from pushes, choose-a-reward packs.
public class ClubEquipBagTests
{
	[Fact]
	public void BagCountsDropByTheSentAmountAndEmptyEntriesGo()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = ClubEquipEquipmentTests.FreshEquip();
			ClubEquipEquipmentTests.PushGear(wire);
			// Guid 104 pushed again with 15: the count becomes 15, not 27.
			wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_ADD_P, ClubEquipTables.Item(new Body().I32(1), 104, 9001, 3, 0, 15, 0, 0).ToArray());
			Assert.Equal(15u, Assert.Single(equip.GetBagList()).num);
			Assert.Equal(15, equip.GetExistItemCountByEquipId(9001));
			// The worn piece 7002 counts 0.
			Assert.Equal(0, equip.GetExistItemCountByEquipId(7002));

			// Use push with 5: 15 − 5 = 10.
			wire.Reply((int)GLOBAL_OPCODE.GC_SEND_ITEM_NUM_P, new Body().I64(104).U32(5).ToArray());
			Assert.Equal(10u, Assert.Single(equip.GetBagList()).num);
			// 10 − 10 = 0 removes the entry.
			wire.Reply((int)GLOBAL_OPCODE.GC_SEND_ITEM_NUM_P, new Body().I64(104).U32(10).ToArray());
			Assert.Empty(equip.GetBagList());
		}
	}

	[Fact]
	public void AnUsedUpGuidOutsideTheBagRemovesTheGear()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			EquipSystemMgr equip = ClubEquipEquipmentTests.FreshEquip();
			ClubEquipEquipmentTests.PushGear(wire);
			// A guid not in the bag, gear 101, is removed from the equipment.
			wire.Reply((int)GLOBAL_OPCODE.GC_SEND_ITEM_NUM_P, new Body().I64(101).U32(1).ToArray());
			Assert.Equal(new List<ulong> { 102, 103 }, equip.GetEquipList().ConvertAll(e => e.ItemGuid));
			Assert.Equal(0ul, equip.FindExistEquipInfoByGuid(101).equip_Guid);
		}
	}

	[Fact]
	public void ChoosingRewardsSendsThePackAndThePicks()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			ClubEquipEquipmentTests.SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("UseSelectGoodsUI");
			try
			{
				UseSelectGoodsUI ui = screen.AddComponent<UseSelectGoodsUI>();
				// "guid|item id": guid 555 and pack item 8001.
				ui.Show("555|8001");
				EngineLoop.Run(3);
				// Picks 11 and 13, the two the pack asks for.
				ui.Control(11);
				ui.Control(13);
				ui.ButtonClick("btn_send");
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_USE_ITEM_SELECT_P);
				// 18 bytes: guid 555, U16 count 2, then items 11 and 13.
				Assert.Equal(18, sent.Length);
				Assert.Equal(555ul, BitConverter.ToUInt64(sent, 0));
				Assert.Equal(2, BitConverter.ToUInt16(sent, 8));
				Assert.Equal(11u, BitConverter.ToUInt32(sent, 10));
				Assert.Equal(13u, BitConverter.ToUInt32(sent, 14));
				// Sending hides the screen.
				Assert.False(screen.activeSelf);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void FewerPicksThanThePackAsksForSendNothing()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			ClubEquipEquipmentTests.SceneManager();
			GameObject screen = EngineLoop.NewPlaceholder("UseSelectGoodsUI");
			try
			{
				UseSelectGoodsUI ui = screen.AddComponent<UseSelectGoodsUI>();
				ui.Show("555|8001");
				EngineLoop.Run(3);
				ui.Control(11);
				ui.Control(12);
				// After this, Check is false: fewer picks than the pack asks for.
				ui.Control(12);
				Assert.False(ui.Check());
				ui.ButtonClick("btn_send");
				// Nothing goes out and the screen stays shown.
				Assert.True(screen.activeSelf);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void BagScreenMergesStacksAndUsesASingleItemAtOnce()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			ClubEquipEquipmentTests.FreshEquip();
			ClubEquipEquipmentTests.SceneManager();
			// Two stacks of 9001 (12 and 3) and one 9002.
			Body b = new Body().I32(3);
			ClubEquipTables.Item(b, 104, 9001, 3, 0, 12, 0, 0);
			ClubEquipTables.Item(b, 106, 9002, 4, 0, 1, 0, 0);
			ClubEquipTables.Item(b, 107, 9001, 3, 0, 3, 0, 0);
			wire.Reply((int)GLOBAL_OPCODE.GC_ITEM_ADD_P, b.ToArray());
			GameObject screen = EngineLoop.NewPlaceholder("BagListUI");
			try
			{
				screen.AddComponent<BagListUI>().Show();
				EngineLoop.Run(3);
				CommonList list = screen.transform.FindChild("List/ScrollView").GetComponent<CommonList>();
				List<BagListUI.MergedBagitem> rows = list.GetDataList().ConvertAll(d => (BagListUI.MergedBagitem)d);
				// The two 9001 stacks merge into one row of 12 + 3 = 15, listed after 9002.
				Assert.Equal(new List<uint> { 9002, 9001 }, rows.ConvertAll(r => r.itemID));
				Assert.Equal(15u, rows[1].num);

				// Item0 is 9002, a single item, so one click sends its use at once: guid 106,
				// count 1.
				list.ButtonClick("Self_Btn", screen.transform.FindChild("List/ScrollView/Grid/Item0").gameObject);
				byte[] sent = wire.Next(GLOBAL_OPCODE.CG_USE_ITEM_P);
				Assert.Equal(106ul, BitConverter.ToUInt64(sent, 0));
				Assert.Equal(1u, BitConverter.ToUInt32(sent, 8));
			}
			finally
			{
				UIPageManager.GetInstance().HideUiPages();
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}
	}

	[Fact]
	public void UsingMoreThanAStackTakesTheRestFromTheNext()
	{
		using (Wire wire = new Wire())
		{
			BagListUI.MergedBagitem oil = new BagListUI.MergedBagitem { itemID = 9001, num = 15 };
			oil.guidList.AddRange(new ulong[] { 104, 107 });
			oil.numList.AddRange(new uint[] { 12, 3 });
			// Using 14 from stacks of 12 and 3.
			BagListUI.SendUseItem(oil, 14);
			byte[] first = wire.Next(GLOBAL_OPCODE.CG_USE_ITEM_P);
			byte[] second = wire.Next(GLOBAL_OPCODE.CG_USE_ITEM_P);
			// 104 gives all 12, then 107 the remaining 2.
			Assert.Equal((104ul, 12u), (BitConverter.ToUInt64(first, 0), BitConverter.ToUInt32(first, 8)));
			Assert.Equal((107ul, 2u), (BitConverter.ToUInt64(second, 0), BitConverter.ToUInt32(second, 8)));
		}
	}
}

// The newbie guide (area 35): GuideController steps through NewbeeGuideInfo.dat and saves key steps.
public class ClubEquipGuideTests
{
	/// <summary>
	/// Rebuilds the guide manager, sets the server's guide id and adds a GuideController to a new
	/// "NewGuideUI" object; the guide is marked as running.
	/// </summary>
	static GameObject StartGuide(out GuideDataManager guide, int serverGuide = 1)
	{
		GuideDataManager.DisposeInstance();
		guide = GuideDataManager.GetInstance();
		guide.ServerBigId = serverGuide;
		ClubEquipEquipmentTests.SceneManager();
		GameObject ui = EngineLoop.NewPlaceholder("NewGuideUI");
		ui.AddComponent<GuideController>();
		guide.IsGuideProcessing = true;
		return ui;
	}

	[Fact]
	public void GuideShowsEachStepAndSavesKeySteps()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			GameObject ui = StartGuide(out GuideDataManager guide);
			try
			{
				// The client starts at the server's guide 1.
				Assert.Equal(1, guide.ClientBigId);
				// Four frames bring step 1 up and waiting for its click.
				EngineLoop.Run(4);
				Assert.Equal(1, guide.ClientSmallId);
				Assert.Equal(EGuideStatus.WaitForComplete, guide.GuideStatus);
				// Twenty more frames let the centre label show the step's text.
				EngineLoop.Run(20);
				Assert.Equal("Welcome", ui.transform.FindChild("CenterLabel").GetComponent<UILabel>().text);

				guide.ClickTriggerNextGuide();
				EngineLoop.Run(1);
				// Step 1 is a key step, so its click sends guide 1 to be saved.
				Assert.Equal(1, BitConverter.ToInt32(wire.Next(GLOBAL_OPCODE.CG_NEW_STEP_P), 0));
				EngineLoop.Run(4);
				Assert.Equal(2, guide.ClientSmallId);
				Assert.Equal("Go", ui.transform.FindChild("CenterLabel").GetComponent<UILabel>().text);

				// the last step of a guide leads to the first step of the next
				guide.ClickTriggerNextGuide();
				// Two frames move on to guide 2, step 1.
				EngineLoop.Run(2);
				Assert.Equal(2, guide.ClientBigId);
				Assert.Equal(1, guide.ClientSmallId);
				Assert.True(guide.IsGuideProcessing);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(ui);
				GuideDataManager.DisposeInstance();
			}
		}
	}

	[Fact]
	public void SkippingSavesTheLastGuideAndStops()
	{
		using (new ClubEquipTables())
		using (Wire wire = new Wire())
		{
			GameObject ui = StartGuide(out GuideDataManager guide);
			try
			{
				EngineLoop.Run(4);
				// The skip prompt answered with DETERMINE sends guide 2, the last in the table.
				ui.GetComponent<GuideController>().PromptBoxResponse(1, PROMPTBOXTAG.DETERMINE);
				Assert.Equal(2, BitConverter.ToInt32(wire.Next(GLOBAL_OPCODE.CG_NEW_STEP_P), 0));
				EngineLoop.Run(1);
				Assert.False(guide.IsGuideProcessing);
				// The guide stops and ServerBigId becomes 0.
				Assert.Equal(0, guide.ServerBigId);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(ui);
				GuideDataManager.DisposeInstance();
			}
		}
	}

	[Fact]
	public void ClosingTheIntroVideoEndsTheLastGuide()
	{
		using (new ClubEquipTables())
		using (new Wire())
		{
			LoginDataManager login = LoginDataManager.getInstance();
			// LoginDataManager is shared, so the video flag is saved and put back in finally.
			bool wasOver = login.bBattleVideoOver;
			// Server guide 2 starts at the intro video row (show "4").
			GameObject ui = StartGuide(out GuideDataManager guide, 2);
			try
			{
				login.bBattleVideoOver = false;
				EngineLoop.Run(4);
				Assert.Equal(2, guide.ClientBigId);
				Assert.Equal(EGuideStatus.WaitForComplete, guide.GuideStatus);
				// Clicking FullMask closes the video, sets bBattleVideoOver and ends the guide.
				ui.GetComponent<GuideController>().ButtonClick("FullMask");
				EngineLoop.Run(2);
				Assert.True(login.bBattleVideoOver);
				Assert.False(guide.IsGuideProcessing);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(ui);
				GuideDataManager.DisposeInstance();
				login.bBattleVideoOver = wasOver;
			}
		}
	}
}

// Reconnect (area 36): a game server that hangs up closes the client's game connection, so the next
// send asks ReConnectServerUI for the reconnect; an account server that hangs up, or a reply whose
// handler throws, closes the account connection the same way; a frame cut off by the drop is not
// carried into the next connection.
public class ClubEquipReconnectTests
{
	[Fact]
	public void AServerThatHangsUpClosesTheGameConnection()
	{
		// Port 0 lets the system pick a free port.
		System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		NetWorkManager net = NetWorkManager.GetInstance();
		try
		{
			Assert.True(net.ConnectGameServer("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port));
			// Accepting then closing the socket is the server hanging up.
			listener.AcceptSocket().Close();
			// Waits up to 3000 × 20 ms = 60 s for the client to see the drop.
			for (int i = 0; i < 3000 && net.GetServerConnectState(); i++) System.Threading.Thread.Sleep(20);
			Assert.False(net.GetServerConnectState());
			// Cleared so the next assert shows the failed send set it.
			net.isStartReConnectImmediately = false;
			// The send fails on the closed connection.
			Assert.False(net.SendToGameServer(GLOBAL_OPCODE.CG_NEW_STEP_P, new byte[4]));
			Assert.True(net.isStartReConnectImmediately);
		}
		finally
		{
			net.isStartReConnectImmediately = false;
			listener.Stop();
		}
	}

	[Fact]
	public void AFrameCutOffByADropIsNotJoinedToTheNextConnectionsFirstFrame()
	{
		System.Net.Sockets.TcpListener first = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		System.Net.Sockets.TcpListener second = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		first.Start();
		second.Start();
		NetWorkManager net = NetWorkManager.GetInstance();
		byte[] heartbeat = new byte[8];
		// The 8-byte frame: a U32 at 0, length 4 as a short at 4, the heartbeat opcode at 6.
		BitConverter.GetBytes(0x12345678).CopyTo(heartbeat, 0);
		BitConverter.GetBytes((short)4).CopyTo(heartbeat, 4);
		BitConverter.GetBytes((short)OPCODE.Heartbeat).CopyTo(heartbeat, 6);
		try
		{
			Assert.True(net.ConnectGameServer("127.0.0.1", ((System.Net.IPEndPoint)first.LocalEndpoint).Port));
			using (System.Net.Sockets.Socket peer = first.AcceptSocket())
			{
				// Only 5 of the 8 bytes, then the peer closes after 200 ms, cutting the frame.
				peer.Send(heartbeat, 5, System.Net.Sockets.SocketFlags.None);
				System.Threading.Thread.Sleep(200);
			}
			for (int i = 0; i < 3000 && net.GetServerConnectState(); i++) System.Threading.Thread.Sleep(20);
			// Set as a reconnect in progress would set it.
			net.isReConnectActive = true;
			Assert.True(net.ConnectGameServer("127.0.0.1", ((System.Net.IPEndPoint)second.LocalEndpoint).Port));
			using (System.Net.Sockets.Socket peer = second.AcceptSocket())
			{
				// A whole heartbeat on the new connection.
				peer.Send(heartbeat);
				// Up to 250 × 20 ms = 5 s; the flag clears only if this frame is read from its own
				// first byte, not joined to the 5 left from before.
				for (int i = 0; i < 250 && net.isReConnectActive; i++) System.Threading.Thread.Sleep(20);
				Assert.False(net.isReConnectActive);
				// Closes the game connection before the peer socket is disposed.
				net.DisGameServerConnect(0);
			}
		}
		finally
		{
			net.isReConnectActive = false;
			net.isStartReConnectImmediately = false;
			first.Stop();
			second.Stop();
		}
	}

	[Fact]
	public void AnAccountServerThatHangsUpClosesTheAccountConnection()
	{
		System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		NetWorkManager net = NetWorkManager.GetInstance();
		// The shared server address and port, put back in finally.
		string ip = GlobalSetting.server_ip_address;
		int port = GlobalSetting.server_port;
		try
		{
			GlobalSetting.server_ip_address = "127.0.0.1";
			GlobalSetting.server_port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			// Connects to the listener set above.
			Assert.True(net.ConnectGlobalServer());
			listener.AcceptSocket().Close();
			for (int i = 0; i < 3000 && net.GetGlobalConnectState(); i++) System.Threading.Thread.Sleep(20);
			Assert.False(net.GetGlobalConnectState());
		}
		finally
		{
			GlobalSetting.server_ip_address = ip;
			GlobalSetting.server_port = port;
			listener.Stop();
		}
	}

	[Fact]
	public void AReplyWhoseHandlerThrowsClosesTheAccountConnection()
	{
		System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		NetWorkManager net = NetWorkManager.GetInstance();
		string ip = GlobalSetting.server_ip_address;
		int port = GlobalSetting.server_port;
		// The login handler is kept so finally can restore it.
		NetWorkManager.ACCOUNT_LOGIN_RESP_EVENT handler = net.OnAccount_Login_Resp;
		try
		{
			GlobalSetting.server_ip_address = "127.0.0.1";
			GlobalSetting.server_port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			// A handler that throws on any reply.
			net.OnAccount_Login_Resp = delegate(byte[] body) { throw new InvalidOperationException("handler fault"); };
			Assert.True(net.ConnectGlobalServer());
			using (System.Net.Sockets.Socket peer = listener.AcceptSocket())
			{
				// 12 bytes: the header with length 8 and the login response opcode, then four zero
				// body bytes.
				byte[] frame = new byte[12];
				BitConverter.GetBytes(0x12345678).CopyTo(frame, 0);
				BitConverter.GetBytes((short)8).CopyTo(frame, 4);
				BitConverter.GetBytes((short)GLOBAL_OPCODE.GC_ACCOUNT_LOGIN_RESP).CopyTo(frame, 6);
				peer.Send(frame);
				for (int i = 0; i < 3000 && net.GetGlobalConnectState(); i++) System.Threading.Thread.Sleep(20);
				Assert.False(net.GetGlobalConnectState());
			}
		}
		finally
		{
			net.OnAccount_Login_Resp = handler;
			GlobalSetting.server_ip_address = ip;
			GlobalSetting.server_port = port;
			listener.Stop();
		}
	}
}
