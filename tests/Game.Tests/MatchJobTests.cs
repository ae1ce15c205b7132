using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

// The match jobs as the first commit's managers run them over the game socket: training (position
// training, shot training, training match), the draft ranking, the chapter war requests, the war
// record of the match scene and its rematch, the challenge arena, ToPeak and the winter golden cup.
// Each manager is made afresh (DisposeInstance) so that the reply callbacks it binds are its own.
namespace MatchJobTests
{
	/// <summary>
	/// Helpers shared by every test class here: the war record name field, and the one way each
	/// test opens its socket harness.
	/// </summary>
	static class War
	{
		/// <summary>The 100-byte, NUL-padded war record name the fight replies carry.</summary>
		public static Body Path(this Body body, string path)
		{
			// A 100-byte field means a path of any length takes the same room, so the fields after
			// it in a reply start at a fixed offset.
			return body.Text(path, 100);
		}

		/// <summary>
		/// The harness on the game socket, opened once the read still pending on the socket of the
		/// test before has ended: that read, failing late, closes whichever game socket is current.
		/// </summary>
		public static Wire Open()
		{
			// The 100 ms wait happens before the new Wire exists. If it came after, the earlier
			// test's failing read could close this test's socket.
			System.Threading.Thread.Sleep(100);
			return new Wire();
		}
	}

	public class TrainingTests
	{
		[Fact]
		public void TrainingMatchListsActivitiesThenChallengeGivesTheWarRecord()
		{
			// The using block ends the socket when the test finishes, pass or fail, so the next
			// test's War.Open waits on that close.
			using (Wire wire = War.Open())
			{
				TrainingMatchManager.DisposeInstance();
				TrainingMatchManager mgr = TrainingMatchManager.GetInstance();
				mgr.RequestPVEInfo();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GET_PVE_INFO_P));
				// The two rows are 28 bytes each: an int, a long, the activity id, an int, the
				// times played and an int. Activity 5001 carries 2 in the fifth field, which the
				// next check reads back.
				wire.Reply((int)OPCODE.nGC_GET_PVE_INFO, new Body().I16(2)
					.I32(1).I64(77).I32(5001).I32(1).I32(2).I32(1000)
					.I32(2).I64(77).I32(5002).I32(1).I32(0).I32(0).ToArray());
				Assert.True(mgr.isGetPVEInfo);
				// The lookup goes by activity id, not by row order.
				Assert.Equal(2u, mgr.GetPVEInfoByActivityId(5001).Activities_times);
				// an activity the server did not list reads as never played
				Assert.Equal(0u, mgr.GetPVEInfoByActivityId(9999).Activities_times);

				mgr.RequestChallengePVEByDifficultyIndex(3);
				// The difficulty index travels as a bare 4-byte int at offset 0, so index 3 reads
				// back as 3.
				Assert.Equal(3, BitConverter.ToInt32(wire.Next(GLOBAL_OPCODE.CG_CHALLENGE_PVE_P), 0));
				// Error 0, a short, difficulty 3, then the 100-byte war record name. The path
				// lands in StandardDataScript, which is shared, so the next checks read it from
				// there.
				wire.Reply((int)OPCODE.nGC_PVE_CHALLENGE, new Body().I32(0).I16(1).I32(3).Path("war/train_3.dat").ToArray());
				Assert.True(mgr.isPVEChallengeInfo);
				Assert.Equal(3u, mgr.serverPVEChallenge.difficultyID);
				Assert.True(StandardDataScript.GetInstance().isLoadWarText);
				Assert.Equal("war/train_3.dat", StandardDataScript.GetInstance().WarTextPath);
			}
		}

		[Fact]
		public void TrainingMatchRefusalCarriesOnlyTheErrorAndKeepsTheOldRecord()
		{
			// StandardDataScript outlives every test, so a known earlier path is set here to prove
			// the refusal below leaves it untouched.
			StandardDataScript.GetInstance().WarTextPath = "war/earlier.dat";
			using (Wire wire = War.Open())
			{
				TrainingMatchManager.DisposeInstance();
				TrainingMatchManager mgr = TrainingMatchManager.GetInstance();
				// a refusal is 4 bytes long: nothing past the error number is read
				wire.Reply((int)OPCODE.nGC_PVE_CHALLENGE, new Body().I32(42).ToArray());
				// The flag rises even on a refusal, so the screen waiting on it can show ErrorNo
				// 42.
				Assert.True(mgr.isPVEChallengeInfo);
				Assert.Equal(42u, mgr.serverPVEChallenge.ErrorNo);
				// The path is unchanged because the 4-byte body has no record name to load.
				Assert.Equal("war/earlier.dat", StandardDataScript.GetInstance().WarTextPath);
			}
		}

		[Fact]
		public void PositionTrainingSendsThePositionAndTheCardsConsumed()
		{
			using (Wire wire = War.Open())
			{
				PosTrainingMgr.DisposeInstance();
				PosTrainingMgr mgr = PosTrainingMgr.GetInstance();
				mgr.SetSpecialPos(3);
				mgr.m_selectPlayerList.AddRange(new ulong[] { 101, 102 });
				mgr.SendPosTrainPack();
				byte[] body = wire.Next(GLOBAL_OPCODE.CG_POSTION_TRAIN_P);
				// 21 bytes: position 3 as one byte at 0, card count 2 as an int at 1, then the two
				// 8-byte card ids at 5 and 13.
				Assert.Equal(1 + 4 + 16, body.Length);
				Assert.Equal(3, body[0]);
				Assert.Equal(2, BitConverter.ToInt32(body, 1));
				Assert.Equal(101ul, BitConverter.ToUInt64(body, 5));
				Assert.Equal(102ul, BitConverter.ToUInt64(body, 13));

				// Error 0, a short count of 2, then the ids of the two cards used up. The reply
				// also clears the in-flight flag checked below.
				wire.Reply((int)OPCODE.nGC_GET_POS_TRAIN_RESULT, new Body().I32(0).I16(2).I64(101).I64(102).ToArray());
				Assert.Equal(0, mgr.GetErrorNum());
				Assert.Equal(new List<ulong> { 101, 102 }, mgr.trainSuccessCostPlayerIdList);
				Assert.False(mgr.bHasSendTrainRequest);
			}
		}

		[Fact]
		public void PositionTrainingSendsOneRequestAtATimeAndAFailureFreesTheNext()
		{
			using (Wire wire = War.Open())
			{
				PosTrainingMgr.DisposeInstance();
				PosTrainingMgr mgr = PosTrainingMgr.GetInstance();
				// Positions 1, 2 and 4 are sent in turn, so the queue read at the end shows which
				// of them reached the wire.
				mgr.SetSpecialPos(1);
				mgr.SendPosTrainPack();
				mgr.SetSpecialPos(2);
				mgr.SendPosTrainPack();     // refused: the first has no answer yet
				// A failure body is only the 4-byte error 17. It frees the pending slot but lists
				// no cards.
				wire.Reply((int)OPCODE.nGC_GET_POS_TRAIN_RESULT, new Body().I32(17).ToArray());
				Assert.Equal(17, mgr.GetErrorNum());
				Assert.Empty(mgr.trainSuccessCostPlayerIdList);

				// After the refusal, a new send goes out again.
				mgr.SetSpecialPos(4);
				mgr.SendPosTrainPack();
				// The queue holds 1 then 4 and nothing for position 2, because that send was
				// dropped while the first waited.
				Assert.Equal(1, wire.Next(GLOBAL_OPCODE.CG_POSTION_TRAIN_P)[0]);
				Assert.Equal(4, wire.Next(GLOBAL_OPCODE.CG_POSTION_TRAIN_P)[0]);
			}
		}

		[Fact]
		public void ShotTrainingRewardClaimAndRefusal()
		{
			using (Wire wire = War.Open())
			{
				ShotTrainingManager.DisposeInstance();
				ShotTrainingManager mgr = ShotTrainingManager.GetInstance();
				mgr.SendGetRewardInfo(7, 1, 0);
				byte[] body = wire.Next(GLOBAL_OPCODE.CG_SHOT_GAME_GET_REWARD_P);
				// 7 is written as a 4-byte int, then 1 and 0 as one byte each, giving 6 bytes.
				Assert.Equal(new byte[] { 7, 0, 0, 0, 1, 0 }, body);

				// Error 0, an int 3001 and two single bytes.
				wire.Reply((int)OPCODE.nGC_GET_SHOT_TRAINING_REWARD, new Body().I32(0).I32(3001).I8(1).I8(2).ToArray());
				Assert.True(mgr.isOnGetReward);
				Assert.Equal(0u, mgr.OnGetRewardErrorId);

				// a refusal still raises the flag, with the error for the screen's note
				mgr.isOnGetReward = false;
				wire.Reply((int)OPCODE.nGC_GET_SHOT_TRAINING_REWARD, new Body().I32(64).ToArray());
				Assert.True(mgr.isOnGetReward);
				Assert.Equal(64u, mgr.OnGetRewardErrorId);
			}
		}
	}
	public class ChallengeTests
	{
		/// <summary>
		/// One opponent record: an 8-byte id, an int 0, a short 30, a 30-byte name, four ints,
		/// rank, then five member ids (200 to 204), each followed by an int 1. That is 104 bytes,
		/// the same layout in the opponent list and the rank page.
		/// </summary>
		static Body Opponent(Body b, long id, string name, int rank)
		{
			b.I64(id).I32(0).I16(30).Text(name, 30).I32(2).I32(rank).I32(11).I32(900).I32(0);
			for (int j = 0; j < 5; j++) b.I32(200 + j).I32(1);
			return b;
		}

		[Fact]
		public void OpponentsThenChallengeGivesTheWarRecord()
		{
			using (Wire wire = War.Open())
			{
				ChallengeManager.DisposeInstance();
				ChallengeManager mgr = ChallengeManager.GetInstance();
				mgr.SendRequestPlayerInfo();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_CHALLENGE_LIST_P));
				// Header: last challenge time 1000 as a long, current rank 57 as an int, then a
				// one-byte count of 2 records.
				Body list = new Body().I64(1000).I32(57).I8(2);
				Opponent(list, 31, "Wolves", 55);
				Opponent(list, 32, "Bears", 56);
				wire.Reply((int)OPCODE.nGC_GET_CHALLENGE_INFO, list.ToArray());
				Assert.True(mgr.isGetPlayerInfo);
				Assert.Equal(57u, mgr.currentRank);
				Assert.Equal(1000ul, mgr.lastChallengeTime);
				Assert.Equal(2, mgr.playerList.Count);
				Assert.Equal("Bears", mgr.playerList[1].name);
				Assert.Equal(56u, mgr.playerList[1].rank);
				// The fifth member of the second record was written as 200 + 4.
				Assert.Equal(204u, mgr.playerList[1].member[4]);

				ChallengeManager.PlayerInfo rival = mgr.playerList[1];
				mgr.SendRequestChallenge(rival.id, (ushort)rival.npc_flag, rival.rank);
				byte[] body = wire.Next(GLOBAL_OPCODE.CG_CHALLENGE_P);
				// 14 bytes: the long id at 0, npc_flag as a ushort at 8 (0 here), and the rank as
				// a uint at 10. That is 8 + 2 + 4.
				Assert.Equal(14, body.Length);
				Assert.Equal(32L, BitConverter.ToInt64(body, 0));
				Assert.Equal(0, BitConverter.ToUInt16(body, 8));
				Assert.Equal(56u, BitConverter.ToUInt32(body, 10));

				// Error 0 then the record name. Success sets isEnterPveScene and loads the path,
				// with isGetError left false.
				wire.Reply((int)OPCODE.nGC_GET_CHALLENGE_RESULT_INFO, new Body().I32(0).Path("war/arena_1.dat").ToArray());
				Assert.True(mgr.isEnterPveScene);
				Assert.False(mgr.isGetError);
				Assert.Equal("war/arena_1.dat", StandardDataScript.GetInstance().WarTextPath);
			}
		}

		[Fact]
		public void RefusedChallengeRaisesTheErrorAndEntersNoMatch()
		{
			using (Wire wire = War.Open())
			{
				ChallengeManager.DisposeInstance();
				ChallengeManager mgr = ChallengeManager.GetInstance();
				// The reply arrives with no request sent first, so only its 4-byte error 36 is
				// read.
				wire.Reply((int)OPCODE.nGC_GET_CHALLENGE_RESULT_INFO, new Body().I32(36).ToArray());
				Assert.True(mgr.isGetError);
				Assert.Equal(36u, mgr.errorNo);
				Assert.False(mgr.isEnterPveScene);
			}
		}

		[Fact]
		public void RankPageAndBattleRecordsWithTheReplayFile()
		{
			using (Wire wire = War.Open())
			{
				ChallengeManager.DisposeInstance();
				ChallengeManager mgr = ChallengeManager.GetInstance();
				mgr.SendRequestRankInfo(2);
				// The page number goes as a 2-byte little-endian value, so page 2 is {2, 0}.
				Assert.Equal(new byte[] { 2, 0 }, wire.Next(GLOBAL_OPCODE.CG_CHALLENGE_RANK_P));
				// A rank page opens with an int 0 and a short count 1, then opponent records in
				// the same 104-byte layout as the list.
				Body page = new Body().I32(0).I16(1);
				Opponent(page, 40, "Hawks", 11);
				wire.Reply((int)OPCODE.nGC_GET_CHALLENGE_RANK_INFO, page.ToArray());
				Assert.True(mgr.isGetRankInfo);
				Assert.Equal("Hawks", Assert.Single(mgr.rankList).name);

				mgr.SendRequestRecordInfo();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_CHALLENGE_GAME_P));
				// One record: three ints (the last is the attacker id 40), a 30-byte attacker
				// name, an int, the defender id 41, a 30-byte defender name, an int, a short, rank
				// change 3 as an int, then the 100-byte replay file name.
				wire.Reply((int)OPCODE.nGC_GET_CHALLENGE_RECORD_INFO, new Body().I16(1)
					.I32(11).I32(5000).I32(40).Text("Hawks", 30).I32(20)
					.I32(41).Text("Me", 30).I32(18).I16(1).I32(3).Path("war/rec_9.dat").ToArray());
				Assert.True(mgr.isGetRecordInfo);
				ChallengeManager.RecordInfo rec = Assert.Single(mgr.recordList);
				Assert.Equal("Hawks", rec.atk_team_name);
				Assert.Equal("Me", rec.def_team_name);
				Assert.Equal(3u, rec.rank_changed);
				Assert.Equal("war/rec_9.dat", rec.match_file_name);
			}
		}

		[Fact]
		public void ClearCooldownSendsAndReportsTheAnswer()
		{
			using (Wire wire = War.Open())
			{
				ChallengeManager.DisposeInstance();
				ChallengeManager mgr = ChallengeManager.GetInstance();
				mgr.SendResetMsg();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_CLEAR_CHALLENGE_TIME_P));
				// The whole body is the error, so isReset rises even with errorNo 11.
				wire.Reply((int)OPCODE.nGC_CLEAR_CHALLENGE_TIME, new Body().I32(11).ToArray());
				Assert.True(mgr.isReset);
				Assert.Equal(11u, mgr.errorNo);
			}
		}
	}

	public class ToPeakTests
	{
		[Fact]
		public void FloorInfoThenChallengeWinRaisesTheBestFloor()
		{
			using (Wire wire = War.Open())
			{
				ToPeakManager.DisposeInstance();
				ToPeakManager mgr = ToPeakManager.GetInstance();
				mgr.SendRequestPeakRoadInfo();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_REPEAK_ROAD_INFO_P));
				// Four shorts in order: tries left 3, resets left 1, best floor 12, current floor
				// 10, then an int 0.
				wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_INFO, new Body().I16(3).I16(1).I16(12).I16(10).I32(0).ToArray());
				Assert.True(mgr.isGetPeakRoadInfoFinish);
				Assert.Equal(3, mgr.restChallengeCount);
				Assert.Equal(1, mgr.restResetCount);
				Assert.Equal(12, mgr.topLevel);
				Assert.Equal(10, mgr.curLevel);

				mgr.OnChallenge();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_REPEAK_ROAD_CHALLENGE_P));
				// Error 0, a win flag of 1, floor 13, then the record name. A win raises the best
				// floor to 13 and leaves the 3 tries alone.
				wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_CHALLENGE_INFO, new Body().I32(0).I16(1).I16(13).Path("war/peak_13.dat").ToArray());
				Assert.Equal(13, mgr.topLevel);
				Assert.Equal(3, mgr.restChallengeCount);
				Assert.True(mgr.isEnterPveScene);
				Assert.Equal("war/peak_13.dat", StandardDataScript.GetInstance().WarTextPath);
			}
		}

		[Fact]
		public void ALossUsesATryAndAFloorPastTheTopEndsTheClimb()
		{
			using (Wire wire = War.Open())
			{
				ToPeakManager.DisposeInstance();
				ToPeakManager mgr = ToPeakManager.GetInstance();
				// The info reply sets 2 tries. The challenge reply that follows has win flag 0, so
				// it takes one try, leaving 1, and keeps floor 20 as the best.
				wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_INFO, new Body().I16(2).I16(0).I16(20).I16(20).I32(0).ToArray());
				wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_CHALLENGE_INFO, new Body().I32(0).I16(0).I16(20).Path("war/peak_lost.dat").ToArray());
				Assert.Equal(1, mgr.restChallengeCount);
				Assert.Equal(20, mgr.topLevel);
				Assert.False(mgr.isOver);

				// Best floor 99 and current floor 100: the current floor reads back as 99 and
				// isOver is set.
				wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_INFO, new Body().I16(2).I16(0).I16(99).I16(100).I32(0).ToArray());
				Assert.Equal(99, mgr.curLevel);
				Assert.True(mgr.isOver);
			}
		}

		[Fact]
		public void ResetIsSentOnlyWhileResetsAreLeftAndRestartsTheClimb()
		{
			using (Wire wire = War.Open())
			{
				ToPeakManager.DisposeInstance();
				ToPeakManager mgr = ToPeakManager.GetInstance();
				// No tries left at floor 100 of 100, so the climb reads as over before any reset.
				wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_INFO, new Body().I16(0).I16(1).I16(100).I16(100).I32(0).ToArray());
				Assert.True(mgr.isOver);
				// OnReset takes a reset from the count at once, before any answer, so the second
				// call finds none left.
				mgr.OnReset();
				Assert.Equal(0, mgr.restResetCount);
				mgr.OnReset();          // none left: nothing is sent
				mgr.OnSweep();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_REPEAK_ROAD_RESET_P));
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_REPEAK_ROAD_QUICK_CHALLENGE_P));

				// A reset answer with error 0 puts the current floor back to 0, sets tries to 2
				// and clears isOver.
				wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_RESET_INFO, new Body().I32(0).ToArray());
				Assert.Equal(0, mgr.curLevel);
				Assert.Equal(2, mgr.restChallengeCount);
				Assert.False(mgr.isOver);

				// Error 0, then two uints. The sweep end time is their sum: 5000 + 600 = 5600.
				wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_SWEEP_INFO, new Body().I32(0).U32(5000).U32(600).ToArray());
				Assert.True(mgr.isSweeping);
				Assert.Equal(5600u, mgr.sweepEndTime);
			}
		}

		[Fact]
		public void ResetPromptHasAConfirmButtonThatSendsTheReset()
		{
			HubJobTests.Hub.Tables();
			using (Wire wire = War.Open())
			{
				ToPeakManager.DisposeInstance();
				ToPeakUI ui = HubJobTests.Hub.Screen<ToPeakUI>("ToPeakUI");
				try
				{
					ui.Show();
					Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_REPEAK_ROAD_INFO_P));
					// One reset left, so the button opens the confirm prompt instead of refusing.
					wire.Reply((int)OPCODE.nGC_GET_PEAK_ROAD_INFO, new Body().I16(2).I16(1).I16(1).I16(1).I32(0).ToArray());
					ui.ButtonClick("Btn_Reset", null);
					UnityEngine.Transform root = NGUITools.GetRoot(ui.gameObject).transform;
					UnityEngine.Transform box = null;
					// The prompt box is created under the UI root with a name that only starts
					// with CommonPromptBox, so the children are matched by prefix.
					for (int i = 0; i < root.childCount; i++)
						if (root.GetChild(i).name.StartsWith("CommonPromptBox")) box = root.GetChild(i);
					UnityEngine.Transform ok = box.Find("Panel/Btn_PromptBox_Determine");
					Assert.True(ok.gameObject.activeSelf);
					// The reset request goes out only through the prompt's confirm button, not
					// from the first click.
					box.GetComponent<PromptBoxUI>().ButtonClick(ok.name);
					Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_REPEAK_ROAD_RESET_P));
				}
				finally
				{
					// The screen is closed in finally so a failed check does not leave it under
					// the shared root.
					HubJobTests.Hub.Close(ui);
				}
			}
		}
	}

	public class WinterCupTests
	{
		/// <summary>
		/// The guid set as the current character, so the cup logic can find my team among the
		/// listed teams.
		/// </summary>
		const long Me = 900;

		static Body Cup(Body b, params long[] teams)
		{
			// Cup header: a short 1, a short 0, three ints and a short team count. Each team is an
			// 8-byte guid, a 20-byte name "T" plus the guid, and a short 10. Callers append four
			// stage lists, each a short count followed by guids.
			b.I16(1).I16(0).I32(2).I32(30).I32(1).I16(teams.Length);
			foreach (long t in teams) b.I64(t).Text("T" + t, 20).I16(10);
			return b;
		}

		[Fact]
		public void CupStartStatePushThenChallengeTheRival()
		{
			// RoleManager is shared by every test, so the real guid is kept and put back in
			// finally.
			long savedGuid = RoleManager.getInstance().m_userInfo.characterGuid;
			try
			{
				using (Wire wire = War.Open())
				{
					RoleManager.getInstance().m_userInfo.characterGuid = Me;
					WinterCupDataMgr.DisposeInstance();
					WinterCupDataMgr mgr = WinterCupDataMgr.GetInstance();
					mgr.WinterGoldenCupReset();
					Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GOLD_CUP_START_P));
					// The start reply is only an int; error 0 sets INI.
					wire.Reply((int)OPCODE.nCG_REQUEST_GLODEN_CUP, new Body().I32(0).ToArray());
					Assert.True(mgr.INI);

					// the cup state: four teams, no stage played yet
					wire.Reply((int)OPCODE.nGC_GLODEN_CUP_INFO, Cup(new Body(), 903, Me, 901, 902).I16(0).I16(0).I16(0).I16(0).ToArray());
					Assert.Equal(4, mgr.getWinterCupTeamInfo().Count);
					Assert.False(mgr.NewOrEndRace());
					Assert.Equal("T903", mgr.getRivalIndex().name);

					mgr.ChallengeRival();
					Assert.Equal(903L, BitConverter.ToInt64(wire.Next(GLOBAL_OPCODE.CG_START_GOLD_CUP_P), 0));
					wire.Reply((int)OPCODE.nCG_REALY_START_MATCH, new Body().I32(0).I64(1).Path("war/cup_1.dat")
						.I16(2).I64(Me).I64(902).ToArray());
					Assert.Equal((ushort)GOLD_CUP_TYPE.FIGHT_2, mgr.ITYPE);
					Assert.Equal(0, mgr.ISOUT);
					Assert.True(mgr.getRequestChallenge);
					Assert.Equal("war/cup_1.dat", StandardDataScript.GetInstance().WarTextPath);
					// the final is now the stage the rival is taken from
					Assert.Equal("T902", mgr.getRivalIndex().name);
				}
			}
			finally
			{
				RoleManager.getInstance().m_userInfo.characterGuid = savedGuid;
			}
		}

		[Fact]
		public void NoRivalSendsNothingAndTheWinnerStageEndsTheCup()
		{
			long savedGuid = RoleManager.getInstance().m_userInfo.characterGuid;
			try
			{
				using (Wire wire = War.Open())
				{
					RoleManager.getInstance().m_userInfo.characterGuid = Me;
					WinterCupDataMgr.DisposeInstance();
					WinterCupDataMgr mgr = WinterCupDataMgr.GetInstance();
					// knocked out in the last eight: my guid is not among the semifinalists
					wire.Reply((int)OPCODE.nGC_GLODEN_CUP_INFO, Cup(new Body(), Me, 901, 902, 903)
						.I16(4).I64(Me).I64(901).I64(902).I64(903).I16(2).I64(901).I64(902).I16(0).I16(0).ToArray());
					Assert.Equal(-1, mgr.getRivalIndex().index);
					// With index -1, this call has nothing to send.
					mgr.ChallengeRival();

					// a direct win in the final: rewards, then the winner stage, which ends the cup
					wire.Reply((int)OPCODE.nCG_WIN_MATCH, new Body().I32(0).I64(Me).I16(1).I8(1).I32(0).I32(500)
						.I16(1).I64(Me).ToArray());
					Assert.True(mgr.IRW);
					Assert.Equal(500, Assert.Single(mgr.m_winInfo.ls_item).Num);
					Assert.Equal((ushort)GOLD_CUP_TYPE.FIGHT_1, mgr.ITYPE);
					Assert.Equal(1, mgr.ISOUT);
					Assert.True(mgr.NewOrEndRace());

					mgr.WinterGoldenCupRankingRequest();
					Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_GOLD_CUP_INTERGRAL_P));
				}
			}
			finally
			{
				RoleManager.getInstance().m_userInfo.characterGuid = savedGuid;
			}
		}

		[Fact]
		public void PointsRankingReplacesTheEarlierList()
		{
			using (Wire wire = War.Open())
			{
				WinterCupDataMgr.DisposeInstance();
				WinterCupDataMgr mgr = WinterCupDataMgr.GetInstance();
				// Rank 4 as a short, a uint 120 and a count of 2. Each row is a short position, an
				// 8-byte guid, a 20-byte name, a short and the points as a uint.
				byte[] ranking = new Body().I16(4).U32(120).U32(2)
					.I16(1).I64(901).Text("Lions", 20).I16(30).U32(300)
					.I16(2).I64(902).Text("Tigers", 20).I16(28).U32(250).ToArray();
				wire.Reply((int)OPCODE.nCG_GET_GLODEN_CUP_RANKINFO, ranking);
				// The same list is sent twice. A count of 2, not 4, shows the second reply
				// replaces the first.
				wire.Reply((int)OPCODE.nCG_GET_GLODEN_CUP_RANKINFO, ranking);
				Assert.True(mgr.IRI);
				Assert.Equal(4, mgr.m_wgc_intergral_info.rank);
				Assert.Equal(2, mgr.m_wgc_intergral_info.ls_playerinfo.Count);
				Assert.Equal("Tigers", mgr.m_wgc_intergral_info.ls_playerinfo[1].name);
				Assert.Equal(250u, mgr.m_wgc_intergral_info.ls_playerinfo[1].intergral);
			}
		}
	}

	public class SelectionTests
	{
		[Fact]
		public void DrawScreenAsksForThePoolsAndKeepsEach()
		{
			Stages.Use();
			using (Wire wire = War.Open())
			{
				// A _SceneManager object is made only when none exists, and only one made here is
				// destroyed in finally.
				bool ownScene = UnityEngine.GameObject.Find("_SceneManager") == null;
				UnityEngine.GameObject scene = ownScene ? UnityEngine.EngineLoop.NewPlaceholder("_SceneManager") : null;
				SelectionDataManager.DisposeInstance();
				SelectionUI ui = UnityEngine.EngineLoop.NewPlaceholder("SelectionUI").AddComponent<SelectionUI>();
				try
				{
					ui.Show();
					// Showing the screen sends the pool request at once, with a single zero byte
					// as its body.
					Assert.Equal(new byte[] { 0 }, wire.Next(GLOBAL_OPCODE.CG_GET_SELECTINFO_P));
					// id, luck, free times a day, first draw, seconds to the free draw, activity left, countdown
					wire.Reply((int)OPCODE.nGC_SEND_SELECTINFO_P, new Body().I16(2)
						.I16(1).I16(5).I16(1).I8(0).U32(0).U32(0).U32(0)
						.I16(3).I16(8).I16(0).I8(1).U32(120).U32(3600).U32(60).ToArray());
					SelectionDataManager pools = SelectionDataManager.GetInstance();
					Assert.Equal(2, pools.GetAllSelectionDataList().Count);
					Assert.Equal(0u, pools.GetSelectionDataBySelectId(1).free_time);
					// a wait for the free draw is shown 10 seconds longer than the server counts
					Assert.Equal(130u, pools.GetSelectionDataBySelectId(3).free_time);
					Assert.Equal(3600u, pools.GetSelectionDataBySelectId(3).activityRestTime);
					// 8 is the luck written for pool 3; pool 1 carried 5.
					Assert.Equal(8, pools.CurLuckyValue);

					ui.sendPlayerSelectPacket(3);
					// The draw request carries pool 3 as two bytes, then a zero byte.
					Assert.Equal(new byte[] { 3, 0, 0 }, wire.Next(GLOBAL_OPCODE.CG_PLAYER_SELECT_P));
				}
				finally
				{
					ui.Hide();
					UnityEngine.Object.DestroyImmediate(ui.gameObject);
					if (ownScene) UnityEngine.Object.DestroyImmediate(scene);
				}
			}
		}

		static Body Row(Body b, long team, uint total, uint last, string name)
		{
			// One ranking row: an int 1, the team id, an int 7, the last draw time, the total
			// draws, an int 0 and a 20-byte name.
			return b.I32(1).I64(team).I32(7).U32(last).U32(total).I32(0).Text(name, 20);
		}

		[Fact]
		public void LimitedDrawRankingIsSortedByDrawsThenByTheEarlierDraw()
		{
			using (Wire wire = War.Open())
			{
				SelectionDataManager.DisposeInstance();
				SelectionDataManager mgr = SelectionDataManager.GetInstance();
				mgr.RequestLimitSelectInfo();
				Assert.Empty(wire.Next(GLOBAL_OPCODE.CG_LIMIT_SELECT_INFO_P));
				// Header: a short 1, my own total of 40 draws, then 3 rows.
				Body reply = new Body().I16(1).U32(40).U32(3);
				Row(reply, 1, 10, 500, "Late");
				Row(reply, 2, 30, 900, "Most");
				Row(reply, 3, 10, 200, "Early");
				wire.Reply((int)OPCODE.nGC_LIMIT_SELECT_INFO, reply.ToArray());
				Assert.True(mgr.bGetLimitSelectInfo);
				Assert.Equal(40u, mgr.mySelectTotalTimes[0]);
				List<GC_LIMIT_SELECT_INFO> rank = Assert.Single(mgr.m_serverLimitSelectInfoList);
				// Most has 30 draws and comes first. Early and Late tie at 10, so Early (last draw
				// 200) comes before Late (last draw 500).
				Assert.Equal(new[] { "Most", "Early", "Late" }, rank.ConvertAll(r => r.name).ToArray());
			}
		}
	}
	/// <summary>
	/// The chapter stages (GameInfo.dat) the war requests and the card draw look up, and the shipped
	/// player table, under a document folder of this file's own; the same rows every time.
	/// </summary>
	static class Stages
	{
		/// <summary>
		/// Stage ids written into GameInfo.dat below. Plain is not a finale, Finale grants player
		/// 3001, and FinaleWithOdds shows player 3003 with odds 1000.
		/// </summary>
		public const short Plain = 101;
		public const short Finale = 105;
		public const short FinaleWithOdds = 106;
		/// <summary>
		/// Null until the first Use; then it holds the folder for the rest of the run, so the
		/// tables are written once.
		/// </summary>
		static string dir;

		public static List<PlayerInfoBase> Use()
		{
			bool fresh = dir == null;
			if (fresh)
			{
				// A new GUID per run keeps this folder apart from other runs and from other test
				// files' folders.
				dir = Path.Combine(Path.GetTempPath(), "game-tests-t3-" + Guid.NewGuid().ToString("N"));
			}
			// The paths are set on every call, not only the first, because other tests may point
			// the application at other folders in between.
			UnityEngine.Application.SetPaths(Path.Combine(dir, "streaming"), Path.Combine(dir, "persistent"));
			GlobalSetting.game_Language = GameLanguage.SimplifiedChinese;
			define.InitDataPath();
			if (fresh)
			{
				string fileDir = define.GetLocalDocumentDirAssetsPath() + "file/";
				Directory.CreateDirectory(fileDir);
				// Each table opens with its row count as a 4-byte int, here 3, followed by the
				// fixed-size rows.
				List<byte> players = new List<byte>(BitConverter.GetBytes(3));
				players.AddRange(Player(3001, "Guard", 3));
				players.AddRange(Player(3002, "Center", 2));
				players.AddRange(Player(3003, "Ace", 5));
				File.WriteAllBytes(fileDir + "playerinfo.dat", players.ToArray());
				List<byte> stages = new List<byte>(BitConverter.GetBytes(3));
				stages.AddRange(Stage(Plain, 0, 0, 0));
				stages.AddRange(Stage(Finale, 1, 0, 3001));
				stages.AddRange(Stage(FinaleWithOdds, 1, 1000, 3003));
				File.WriteAllBytes(fileDir + "GameInfo.dat", stages.ToArray());
				// The shipped assets are looked for from the test binaries first, then from this
				// source file's folder.
				string shipped = GameServer.ServerSettings.FindAssetsDir(AppContext.BaseDirectory)
					?? GameServer.ServerSettings.FindAssetsDir(Path.GetDirectoryName(SourceFile()));
				File.Copy(Path.Combine(shipped, "file", "TipsOverallInfo.dat"), fileDir + "TipsOverallInfo.dat");
			}
			StandardDataScript data = StandardDataScript.GetInstance();
			// tables read before from another folder are read again from this one
			if (data.GetChapterSmallDescriptionFormId(FinaleWithOdds).player_id_orange != 3003
				|| data.GetPlayerBaseInfoByID(3003).player_id != 3003)
			{
				data.ClearConfigFileNameList();
			}
			return data.GetPlayerQualityList(3);
		}

		/// <summary>One 337-byte playerinfo.dat row: id, name, quality.</summary>
		static byte[] Player(int id, string name, short quality)
		{
			// Id at 0, UTF-8 name at 4 and quality as a short at 72. Fields not set stay zero, so
			// grade reads 0 until a test sets it.
			byte[] row = new byte[337];
			BitConverter.GetBytes(id).CopyTo(row, 0);
			Encoding.UTF8.GetBytes(name).CopyTo(row, 4);
			BitConverter.GetBytes(quality).CopyTo(row, 72);
			return row;
		}

		/// <summary>
		/// The compiler fills in the path of this source file, giving a start for the asset search
		/// when the binaries' folder has none.
		/// </summary>
		static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "")
		{
			return path;
		}

		/// <summary>One 2194-byte GameInfo.dat row: id, chapter 1, the finale flag, the odds and player shown.</summary>
		static byte[] Stage(short gameId, byte isEnd, short oddsShow, uint orange)
		{
			// Id as a short at 0, chapter 1 as a short at 2, the finale flag at 72, a 1 at 441,
			// the odds as a short at 444 and the shown player as a uint at 446.
			byte[] row = new byte[2194];
			BitConverter.GetBytes(gameId).CopyTo(row, 0);
			BitConverter.GetBytes((short)1).CopyTo(row, 2);
			row[72] = isEnd;
			row[441] = 1;
			BitConverter.GetBytes(oddsShow).CopyTo(row, 444);
			BitConverter.GetBytes(orange).CopyTo(row, 446);
			return row;
		}
	}

	public class ChapterTests
	{
		[Fact]
		public void FightAStageSendsChapterStageAndWarType()
		{
			Stages.Use();
			using (Wire wire = War.Open())
			{
				ExtractCardManager.DisposeInstance();
				UnityEngine.GameObject screen = new UnityEngine.GameObject("CheckPointUI");
				// SendWar is called on a screen object made just for the call and destroyed at
				// once. The packet is already queued when it is read back.
				screen.AddComponent<CheckPointUI>().SendWar(1, (uint)Stages.Plain, 2);
				UnityEngine.Object.DestroyImmediate(screen);
				byte[] body = wire.Next(GLOBAL_OPCODE.CG_WAR_P);
				// 10 bytes: chapter as a uint at 0, stage as a uint at 4, war type at 8 and the
				// star reward type at 9, which is 0 for an ordinary fight.
				Assert.Equal(10, body.Length);
				Assert.Equal(1u, BitConverter.ToUInt32(body, 0));
				Assert.Equal((uint)Stages.Plain, BitConverter.ToUInt32(body, 4));
				Assert.Equal(2, body[8]);
				Assert.Equal(0, body[9]);
				// Stage 101 has finale flag 0, so no card draw is left pending.
				Assert.False(ExtractCardManager.GetInstance().isDrawCardNotFinish);
			}
		}

		[Fact]
		public void StarChestCarriesItsTypeAndAFinaleLeavesACardToDraw()
		{
			Stages.Use();
			using (Wire wire = War.Open())
			{
				ExtractCardManager.DisposeInstance();
				// A star chest is sent with stage 0 and war mode 5. The reward type fills byte 9.
				UnityHelp.SendWar(1, 0, (byte)WarModeType.ForChapterStarReward_5, ChapterStarRewardType.StarReward_12);
				byte[] chest = wire.Next(GLOBAL_OPCODE.CG_WAR_P);
				Assert.Equal(5, chest[8]);
				Assert.Equal((byte)ChapterStarRewardType.StarReward_12, chest[9]);
				Assert.False(ExtractCardManager.GetInstance().isDrawCardNotFinish);

				UnityHelp.SendWar(1, (uint)Stages.Finale, 3);
				Assert.Equal(3, wire.Next(GLOBAL_OPCODE.CG_WAR_P)[8]);
				// Stage 105 has its finale flag set, so the send marks a card draw as pending.
				Assert.True(ExtractCardManager.GetInstance().isDrawCardNotFinish);
			}
		}
	}

	public class MatchSceneTests
	{
		/// <summary>A team header: count, id, level, score (two bytes, first read), 30-byte name.</summary>
		static void Team(Body b, byte n, long id, byte level, byte score, string name, byte firstPos)
		{
			// Score is written as two bytes, and only the first carries the value 66 or 58. Each
			// player is an int id (5000 + team id × 10 + slot), a short, a byte 3 and the
			// position.
			b.I8(n).I64(id).I8(level).I8(score).I8(0).Text(name, 30);
			for (int i = 0; i < n; i++) b.I32(5000 + (int)id * 10 + i).I16(20 + i).I8(3).I8(firstPos + i);
		}

		/// <summary>One player's round: 17 bytes, then the skills released.</summary>
		static void Round(Body b, byte pos, ushort added, params uint[] skillEffects)
		{
			// 50, the added score and 60 surround the position. The last byte here and the first
			// on the next line both flag whether skills follow.
			b.I8(1).I8(2).I8(3).I8(4).I8(pos).I8(0).I8(0).I8(0).I8(0).I8(0).I8(50).I16(added).I8(60).I8(skillEffects.Length > 0 ? 1 : 0);
			b.I8(skillEffects.Length > 0 ? 1 : 0);
			if (skillEffects.Length > 0)
			{
				// Skill 700 with the count of effects, each a uint.
				b.I32(700).I8(skillEffects.Length);
				foreach (uint e in skillEffects) b.U32(e);
			}
		}

		static void Rewards(Body b, int money, int exp, int star, int honor)
		{
			// Four entries, each a type byte, an int 0 and the amount: 1 money, 2 experience, 3
			// stars, 6 honor.
			b.I8(4).I8(1).I32(0).I32(money).I8(2).I32(0).I32(exp).I8(3).I32(0).I32(star).I8(6).I32(0).I32(honor);
		}

		/// <summary>2 against 2, one leg of two rounds; with sums unless the sides differ.</summary>
		static byte[] TwoOnTwo(byte defenders, int money)
		{
			// War type PVP and two zero bytes open the record.
			Body b = new Body().I8((int)WARTYPE.WARTYPE_PVP).I8(0).I8(0);
			Team(b, 2, 1, 12, 66, "Home", 1);
			Team(b, defenders, 2, 11, 58, "Away", 1);
			// One leg of two rounds. Each round holds both offense players, pos 2 releasing skills
			// 81 and 82, then one entry per defender.
			b.I8(1).I8(2);
			for (int r = 0; r < 2; r++)
			{
				Round(b, 1, 1);
				Round(b, 2, 0, 81, 82);
				for (int d = 0; d < defenders; d++) Round(b, (byte)(1 + d), 0);
			}
			// The per-player statistics block is written only when both sides field two players.
			if (defenders == 2)
			{
				// position, two-point made/tried, three-point made/tried, rebound, steal, assist, block
				b.I8(1).I8(5).I8(9).I8(2).I8(4).I8(3).I8(1).I8(2).I8(0);
				b.I8(2).I8(4).I8(8).I8(0).I8(1).I8(6).I8(0).I8(1).I8(1);
				b.I8(1).I8(3).I8(7).I8(1).I8(5).I8(2).I8(2).I8(0).I8(0);
				b.I8(2).I8(6).I8(9).I8(1).I8(2).I8(4).I8(1).I8(3).I8(2);
			}
			Rewards(b, money, 40, 3, 5);
			// Card flag 1, then the game id and player 777 that the card draw is offered.
			b.I8(1).I32(Stages.Finale).I32(777);
			return b.ToArray();
		}

		/// <summary>
		/// Counts the rounds left to play by taking packets until none remain.
		/// </summary>
		static int Drain(PVPManager pvp)
		{
			int n = 0;
			while (pvp.GetPacket() != null) n++;
			return n;
		}

		[Fact]
		public void WarRecordGivesTeamsRoundsStatisticsRewardAndCard()
		{
			// PVPManager is shared and never disposed, so its war data is cleared before and after
			// the test.
			PVPManager pvp = PVPManager.GetInstance();
			pvp.ClearWarData();
			pvp.LoadWarFile(TwoOnTwo(2, 300));

			Assert.Equal("Home", pvp.GetOffenseTeamName());
			Assert.Equal("Away", pvp.GetDefenceTeamName());
			// Home scored 66 against Away's 58, so the offense side wins.
			Assert.Equal(66, pvp.GetOffenseMatchSocre());
			Assert.Equal(EachSide.Offense_Side, pvp.GetMatchWinSide());
			Assert.Equal(1, pvp.GetLegNum);
			Assert.Equal(2, Drain(pvp));
			// personal score: added score over the rounds plus 2 a two and 3 a three
			RaceSumInfo guard = pvp.GetOffenseNumDataSum((EPlayPosition)1);
			Assert.Equal(2, guard.bAddScore);
			// Added score is 1 in each of two rounds, so 2. The first statistics row gives 5 twos
			// and 2 threes, so the personal score is 2 + 10 + 6 = 18.
			Assert.Equal(2 + 5 * 2 + 2 * 3, guard.bPersonalScore);
			Assert.Equal(9, pvp.GetOffenseDataSum().bShot);
			Assert.Equal(300, pvp.GetAddMoney());
			Assert.Equal(40, pvp.GetAddExp());
			Assert.Equal(3, pvp.GetStar());
			Assert.Equal(5, pvp.GetAddHonor());
			Assert.Equal(1, pvp.CheckCardFlag);
			Assert.Equal(777, pvp.PlayCardSelect.iPlayer_Id);
			pvp.ClearWarData();
		}

		[Fact]
		public void ReplayingTheMatchPlaysTheSameRoundsAgain()
		{
			PVPManager pvp = PVPManager.GetInstance();
			pvp.ClearWarData();
			pvp.LoadWarFile(TwoOnTwo(2, 300));
			Assert.Equal(2, Drain(pvp));
			// Reloading rewinds to the first round, so the same two rounds drain again.
			pvp.reLoadRecord();
			Assert.Equal(2, Drain(pvp));
			pvp.ClearWarData();
		}

		[Fact]
		public void UnevenSidesHaveNoSummaryAndTheRewardFollowsTheRounds()
		{
			PVPManager pvp = PVPManager.GetInstance();
			pvp.ClearWarData();
			pvp.LoadWarFile(TwoOnTwo(2, 999));
			// The second record replaces the first: one defender, money 120 instead of 999, and no
			// statistics block in between.
			pvp.LoadWarFile(TwoOnTwo(1, 120));
			Assert.Equal(1, pvp.GetDefenceMatchNum());
			Assert.Equal(120, pvp.GetAddMoney());
			Assert.Equal(777, pvp.PlayCardSelect.iPlayer_Id);
			pvp.ClearWarData();
		}
	}
	public class CardDrawAndRematchTests
	{
		/// <summary>
		/// Each call disposes the draw manager, so the card list checked afterwards comes only from
		/// this screen's Show.
		/// </summary>
		static ExtractCardUI Screen()
		{
			ExtractCardManager.DisposeInstance();
			return UnityEngine.EngineLoop.NewPlaceholder("ExtractCardUI").AddComponent<ExtractCardUI>();
		}

		[Fact]
		public void CardDrawAfterAFinaleDealsTheGrantedCardFirst()
		{
			Stages.Use();
			ExtractCardUI ui = Screen();
			CardSelect won = new CardSelect { iGame_Id = Stages.Finale, iPlayer_Id = 3001 };
			ui.Show(won, 1, new ExtractCardManager.ContinueCallBack(() => { }), new ExtractCardManager.QuitCallBack(() => { }));
			List<uint> cards = ExtractCardManager.GetInstance().cardPlayerIdList;
			// Five cards are dealt and the granted card 3001 leads.
			Assert.Equal(5, cards.Count);
			Assert.Equal(3001u, cards[0]);
			// the rest are drawn from the players of quality 3 and below
			Assert.All(cards, id => Assert.Contains(id, new uint[] { 3001, 3002 }));
			ui.CloseExtractCardUI();
			UnityEngine.Object.DestroyImmediate(ui.gameObject);
		}

		[Fact]
		public void ACardClickedAsTheCardsTurnClickableStillFlipsThemAll()
		{
			Stages.Use();
			bool ownScene = UnityEngine.GameObject.Find("_SceneManager") == null;
			UnityEngine.GameObject scene = ownScene ? UnityEngine.EngineLoop.NewPlaceholder("_SceneManager") : null;
			// The placeholder scene gets a DataManager, which the card screen relies on while it
			// runs.
			if (ownScene) scene.AddComponent<DataManager>();
			ExtractCardUI ui = Screen();
			// the cards show a two-digit grade, as the shipped players have
			StandardDataScript.GetInstance().GetPlayerBaseInfoByID(3001).grade = 75;
			StandardDataScript.GetInstance().GetPlayerBaseInfoByID(3002).grade = 68;
			try
			{
				ui.Show(new CardSelect { iGame_Id = Stages.Finale, iPlayer_Id = 3001 }, 1, null, null);
				UnityEngine.BoxCollider last = null;
				// Up to 60 frames are run until the fifth card's collider is enabled, which marks
				// the cards as clickable.
				for (int i = 0; i < 60 && (last == null || !last.enabled); i++)
				{
					UnityEngine.EngineLoop.Frame();
					UnityEngine.Transform card = ui.transform.Find("CardList/Card_05");
					last = card != null ? card.GetComponent<UnityEngine.BoxCollider>() : null;
				}
				// the cards turn clickable before the draw's effects have loaded; a click then does not
				// use up the draw
				ui.ButtonClick("Card_01");
				UnityEngine.EngineLoop.Run(30);
				ui.ButtonClick("Card_01");
				UnityEngine.EngineLoop.Run(30);
				// The button list is shown only after the draw has finished, so the second click
				// completed it.
				Assert.True(ui.transform.Find("ButtonList").gameObject.activeSelf);
			}
			finally
			{
				// The grades are set back to 0, as written in the table rows, so later tests see
				// the same table.
				StandardDataScript.GetInstance().GetPlayerBaseInfoByID(3001).grade = 0;
				StandardDataScript.GetInstance().GetPlayerBaseInfoByID(3002).grade = 0;
				UnityEngine.Object.DestroyImmediate(ui.gameObject);
				if (ownScene) UnityEngine.Object.DestroyImmediate(scene);
			}
		}

		[Fact]
		public void TheShownPlayerJoinsByItsOddsAndNoGrantedCardDealsNothing()
		{
			Stages.Use();
			ExtractCardUI ui = Screen();
			ui.Show(new CardSelect { iGame_Id = Stages.FinaleWithOdds, iPlayer_Id = 3002 }, 1, null, null);
			List<uint> cards = ExtractCardManager.GetInstance().cardPlayerIdList;
			// The granted 3002 comes first, then 3003, the player this stage shows with odds 1000.
			Assert.Equal(new uint[] { 3002, 3003 }, cards.GetRange(0, 2).ToArray());
			Assert.Equal(5, cards.Count);

			// A granted player id of 0 leaves the card list empty.
			ui.Show(new CardSelect { iGame_Id = Stages.Finale, iPlayer_Id = 0 }, 1, null, null);
			Assert.Empty(ExtractCardManager.GetInstance().cardPlayerIdList);
			ui.CloseExtractCardUI();
			UnityEngine.Object.DestroyImmediate(ui.gameObject);
		}

		static byte[] FightReply(uint stage, byte star, string path)
		{
			// Error 0, chapter 1, the stage, war type PVE, the stars won, a zero byte and the
			// record name.
			return new Body().I32(0).U32(1).U32(stage).I8((int)WARTYPE.WARTYPE_PVE).I8(star).I8(0).Path(path).ToArray();
		}

		[Fact]
		public void RematchAsksAgainAndTheReplyGivesTheNewRecordAndCountsTheTry()
		{
			Stages.Use();
			PVPManager pvp = PVPManager.GetInstance();
			// RoleManager's chapter list is shared; this row is added for the test and removed in
			// finally.
			ChapterInfor record = new ChapterInfor { uChapterID = 1, uGameID = (uint)Stages.Plain, iStar = 1, iChallengeNum = 2 };
			RoleManager.getInstance().m_ChapterInfor.Add(record);
			using (Wire wire = War.Open())
			{
				// The fight handler is hooked to this socket's war event only for this test, and
				// unhooked in finally.
				wire.Net.OnGetWar += pvp.GetFightMessage;
				try
				{
					// isFightAgainActive marks that a rematch was asked for, so the reply is taken
					// as this scene's.
					pvp.isFightAgainActive = true;
					pvp.isFightAgain = false;
					UnityHelp.SendWar(1, (uint)Stages.Plain, 2);
					Assert.Equal((uint)Stages.Plain, BitConverter.ToUInt32(wire.Next(GLOBAL_OPCODE.CG_WAR_P), 4));
					wire.Reply((int)OPCODE.nCG_CITY_WAR, FightReply((uint)Stages.Plain, 3, "war/again_1.dat"));
					Assert.True(pvp.isFightAgain);
					Assert.Equal("war/again_1.dat", StandardDataScript.GetInstance().WarTextPath);
					Assert.Equal(3, pvp.GetStar());
					// The try count goes from 2 to 3 and the stars from 1 to 3, because this
					// rematch won 3 stars.
					Assert.Equal(3, record.iChallengeNum);
					Assert.Equal(3, record.iStar);
					Assert.Equal(3, RoleManager.getInstance().curFightTimes);
				}
				finally
				{
					wire.Net.OnGetWar -= pvp.GetFightMessage;
					RoleManager.getInstance().m_ChapterInfor.Remove(record);
				}
			}
		}

		[Fact]
		public void OneReplyARematchAndAnErrorOrALossCountsNoTry()
		{
			PVPManager pvp = PVPManager.GetInstance();
			ChapterInfor record = new ChapterInfor { uChapterID = 1, uGameID = (uint)Stages.Plain, iStar = 2, iChallengeNum = 1 };
			RoleManager.getInstance().m_ChapterInfor.Add(record);
			using (Wire wire = War.Open())
			{
				wire.Net.OnGetWar += pvp.GetFightMessage;
				try
				{
					pvp.isFightAgain = false;
					pvp.isFightAgainActive = true;
					// An error reply sets WarErrorType to 35 and does not start the rematch.
					wire.Reply((int)OPCODE.nCG_CITY_WAR, new Body().I32(35).ToArray());
					Assert.Equal(35, pvp.WarErrorType);
					Assert.False(pvp.isFightAgain);
					// no rematch asked for: the reply is not this scene's
					wire.Reply((int)OPCODE.nCG_CITY_WAR, FightReply((uint)Stages.Plain, 3, "war/other.dat"));
					// The try count stays 1, so this reply was not taken as the scene's rematch
					// after the error.
					Assert.Equal(1, record.iChallengeNum);

					// a lost rematch (no star) is played but neither counted nor starred
					pvp.isFightAgainActive = true;
					// With 0 stars the rematch is still played (isFightAgain), but the try count
					// stays 1 and the stars stay 2.
					wire.Reply((int)OPCODE.nCG_CITY_WAR, FightReply((uint)Stages.Plain, 0, "war/lost.dat"));
					Assert.True(pvp.isFightAgain);
					Assert.Equal(1, record.iChallengeNum);
					Assert.Equal(2, record.iStar);
				}
				finally
				{
					wire.Net.OnGetWar -= pvp.GetFightMessage;
					RoleManager.getInstance().m_ChapterInfor.Remove(record);
					// WarErrorType is put back to -1 so the 35 does not carry into later tests.
					pvp.WarErrorType = -1;
				}
			}
		}
	}
}
