/*
 * Keeps the client's copy of club state and exchanges fixed-size binary messages about clubs with
 * the game server. Each public Request method packs its arguments into a byte array with
 * BitConverter and a running offset and sends it through NetWorkManager under one opcode. The
 * matching __Request handler, registered as a NetWorkManager callback in the constructor, reads
 * the reply back in the same field order, fills the public lists and ids, and sets a b...Return
 * flag that other code can poll. The operation handler patches allClubInfoList, myClubInfo and
 * myClubMemberList in place rather than fetching them again, so those lists must already hold a
 * reply, and curOperateMemberInfo must name the member being acted on. Lists are ordered by
 * hand-written bubble sorts, descending, each with its own chain of tie-breaks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Reached through the lazy singleton in GetInstance; all network replies for clubs land on
/// whichever instance last ran the constructor.
/// </summary>
public class ClubDataManager  {

    /// <summary>
    /// Sent as the first byte of a CG_GROUP_OPERATION_P request; __RequestClubOperation switches on
    /// the same numbers as raw bytes, so renumbering a member here would no longer match that
    /// switch.
    /// </summary>
    public enum ClubOperationFlag
    {
        NULL = 0,
        CREATECLUB,
        APPLY,
        AGREE_APPLY,
        REJECT_APPLY,
        FIRE_MEMBER,
        CHANGE_MANAGER,
        DISSOLVE_CLUB,
        LEAVE_CLUB,
        CANCEL_APPLY,
        
    }

    public enum ClubMemberJobType
    {
        MANAGER = 1,
        NORMAL_MEMBER,
    }

    /// <summary>
    /// Sent as one byte to choose which member list to fetch and echoed back in the reply, where
    /// any value other than FORMAL_MEMBER is parsed with the shorter candidate record layout.
    /// </summary>
    public enum ClubMemberType
    {
        FORMAL_MEMBER = 1,
        CANDIDATE_MEMBER,
    }


    public enum ClubLegendMissionStatus
    {
        OPEN = 1,
        CUR_SELECT,
        NOT_OPEN,
    }

    public enum ClubLegendMissionSelectItemStatus
    {
        OPEN_NOT_SELECT = 1,
        OPEN_SELECTED,
        NOT_OPEN,
    }

    /// <summary>
    /// Backing field for GetInstance; DisposeInstance sets it back to null.
    /// </summary>
    private static ClubDataManager _instance;
    /// <summary>
    /// Set true once a club list reply has been parsed; like the other b...Return flags below, this
    /// class only ever sets it to true and never clears it.
    /// </summary>
    public bool bRuquestClubInfoReturn;

    /// <summary>
    /// Cached entry for the player's own club; a club_guid of 0 makes GetMyClubInfo search
    /// allClubInfoList again.
    /// </summary>
    private GC_Club_Info myClubInfo;
    /// <summary>
    /// Null until the first club list reply arrives; entries carry my_status, which this class
    /// treats as 2 for the player's club, 1 for a club being applied to and 0 otherwise.
    /// </summary>
    public List<GC_Club_Info> allClubInfoList;
    /// <summary>
    /// True once GetClubSortInfoList has ordered allClubInfoList; only __RequestClubInfoList sets
    /// it back to false.
    /// </summary>
    private bool bSortClubInfoList;

    /// <summary>
    /// GUID of the club with my_status 1 in the latest list, set by APPLY and cleared by
    /// CANCEL_APPLY or a new list reply.
    /// </summary>
    public ulong applyingClubGUID;

    /// <summary>
    /// Records the flag at send time; the reply handler instead switches on the flag byte the
    /// server echoes back.
    /// </summary>
    public ClubOperationFlag curClubOperationFlag;
    /// <summary>
    /// Zero means the operation succeeded and the reply carries its payload; any other value leaves
    /// clubBaseOperationResult as it was.
    /// </summary>
    public uint clubOperationErrorId;
    public bool bClubOperationMsgReturn;
    public club_base_operation_info clubBaseOperationResult;

    /// <summary>
    /// Taken from the first byte of the member list reply, not from the request.
    /// </summary>
    public ClubMemberType curMemberListType;
    /// <summary>
    /// Holds whichever list, formal or candidate, was fetched last; the FIRE, AGREE and REJECT
    /// branches remove entries from it by player GUID.
    /// </summary>
    public List<Club_member_info> myClubMemberList;
    public bool bGetMemberListMsgReturn;

    /// <summary>
    /// Callers set this before sending FIRE_MEMBER, AGREE_APPLY or CHANGE_MANAGER, because the
    /// reply handler reads its strength and name to patch myClubInfo.
    /// </summary>
    public Club_member_info curOperateMemberInfo;

    public bool bClubMemberChallengeMsgReturn;
    public uint clubMemberChallengeErrorId;
    

    /// <summary>
    /// Donate id echoed by the server on a successful donation; it keeps its old value when the
    /// reply carries an error.
    /// </summary>
    public uint curDonateId;
    public bool bClubDonateMsgReturn;
    public uint clubDonateErrorId;

    public bool bClubLegendPassedMissionInfoMsgReturn;
    public ushort clubLegend_curSelectMissionId;
    /// <summary>
    /// Filled from the first ushort of the passed-mission reply, ahead of the current and next ids.
    /// </summary>
    public ushort clubLegend_curPassedMostLastMissionId;
    /// <summary>
    /// Never left at 0 by the passed-mission reply, which falls back to the current selection; a
    /// successful set-next reply replaces it.
    /// </summary>
    public ushort clubLegend_nextMissionId;


    public bool bClubLegendSetNextMissionMsgReturn;
    public uint clubLegend_setNextMissionMsgErrorId;

    public bool bClubLegendChallengeMsgReturn;
    public uint clubLegend_challengeMsgErrorId;

    public bool bClubLegendPassedmissionIdListMsgReturn;
    /// <summary>
    /// Holds the club ranking for legend missions, each entry carrying passed_mission_id, sorted by
    /// SortClubLegendPassedMissionIdList.
    /// </summary>
    public List<GC_Club_Info> clubLegend_passedMissionIdList;

    public bool bClubLegendPersonScoreListMsgReturn;
    /// <summary>
    /// Filled when the person score reply has type byte 1.
    /// </summary>
    public List<Club_member_info> clubLegend_personScoreServerList;
    /// <summary>
    /// Filled for any other person score type byte.
    /// </summary>
    public List<Club_member_info> clubLegend_personScoreClubList;

    public bool bClubLegendChallengeTimesBuyMsgReturn;
    public uint clubLegend_challengeTimesBuyMsgErrorId;


    /// <summary>
    /// Fifteen fixed positions, all with z = 0, exposed for other code to index.
    /// </summary>
    public Vector3[] clubLegendMissionPosList = new Vector3[]
    {
        new Vector3(-367.34f,90.0f,0),
        new Vector3(-375.73f,0.0f,0f),
        new Vector3(-388.5f,-46.0f,0f),
        new Vector3(-382.0f,-129.2f,0f),
        new Vector3(-247.4f,-133.2f,0f),
        new Vector3(-230.0f,-62.7f,0.0f),
        new Vector3(-213.0f,37.0f,0f),
        new Vector3(-138.4f,-70.0f,0f),
        new Vector3(-72.0f,64.2f,0f),
        new Vector3(3.7f,93.2f,0f),
        new Vector3(79.0f, 64.2f, 0.0f),
        new Vector3(84.8f,8.7f,0f),
        new Vector3(125.5f,-39.2f,0f),
        new Vector3(195.2f,18.7f,0f),
        new Vector3(284.0f,54.0f,0f),
    };

    /// <summary>
    /// Hooks each reply handler onto NetWorkManager; these are plain assignments, so a later
    /// instance replaces the handlers of an earlier one.
    /// </summary>
    public ClubDataManager()
    {
        NetWorkManager netWorkManager = NetWorkManager.GetInstance();
        myClubInfo = new GC_Club_Info();
        netWorkManager.OnGroupListReturn = __RequestClubInfoList;

        netWorkManager.OnGroupOperationReturn = __RequestClubOperation;

        netWorkManager.OnGroupMemberList = __RequestClubMemberInfoList;

        netWorkManager.OnGroupDonate = __RequestClubDonate;

        netWorkManager.OnGroupMemberWar = __RequestClubMemberChallenge;


        netWorkManager.OnGroupLegendPassedMissionInfo = __RequestClubLegendPassedMissionInfo;

        netWorkManager.OnGroupLegendNextMission = __RequestClubLegendSetNextMission;

        netWorkManager.OnGroupLegendWar = __RequestClubLegendChallenge;

        netWorkManager.OnGroupLegendTotalScoreList = __RequestClubLegendPassedMissionIdList;

        netWorkManager.OnGroupLegendPersonScoreList = __RequestClubLegendPersonScoreList;

        netWorkManager.OnGroupBuyChallengeTimes = __RequestClubLegendBuyChallengeTimes;

    }

    /// <summary>
    /// Lazily creates the single instance, which also registers the network handlers on first use.
    /// </summary>
    public static ClubDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ClubDataManager();
        }
        return _instance;
    }

    /// <summary>
    /// Only drops the reference; the handlers stay registered on NetWorkManager and keep writing
    /// into the old object until a new instance's constructor replaces them.
    /// </summary>
    public static void DisposeInstance()
    {
        _instance = null;
    }
    #region 社团列表

    /// <summary>
    /// Request layout, 39 bytes: type byte, 8-byte player GUID, 30-byte UTF-8 club name padded with
    /// zeros.
    /// </summary>
    public void RequestClubInfoList(byte requestType, ulong playerGUID = 0, string clubName = "" )
    {
        byte[] buffer = new byte[39];
        int offset = 0;
        buffer[offset] = requestType;
        offset++;

        BitConverter.GetBytes(playerGUID).CopyTo(buffer, offset);
        offset += 8;

        // The name must fit in 30 UTF-8 bytes; a longer one makes CopyTo throw, because the buffer
        // has room for only 30 from offset 9.
        Encoding.UTF8.GetBytes(clubName).CopyTo(buffer, offset);
        offset += 30;

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_LIST_P, buffer);
    }

    /// <summary>
    /// Reply layout: a 2-byte count, then per club 79 bytes (status 1, club GUID 8, name 30,
    /// manager GUID 8, manager name 20, level 2, members 2, strength 4, contribution 4); three
    /// clubs make 2 + 3 × 79 = 239 bytes.
    /// </summary>
    public void __RequestClubInfoList(byte[] buffer)
    {
        // Clears the applying club and the cached own club first, so both are rebuilt from this
        // list alone and GetMyClubInfo searches again.
        applyingClubGUID = 0;

        myClubInfo = new GC_Club_Info();
        allClubInfoList = new List<GC_Club_Info>();


        int offset = 0;
        // The count is read as a 16-bit value here, unlike the 32-bit count in the legend ranking
        // reply.
        int clubNum = BitConverter.ToUInt16(buffer, offset);
        offset += 2;
        for (int i = 0; i < clubNum;  i++)
        {
            GC_Club_Info clubInfo = new GC_Club_Info();
            clubInfo.my_status = buffer[offset];
            offset++;

            clubInfo.club_guid = BitConverter.ToUInt64(buffer, offset);
            offset +=8;

            // Status 1 marks the club being applied to; if several have it, the last one read
            // wins.
            if(clubInfo.my_status == 1)
            {
                applyingClubGUID = clubInfo.club_guid;
            }

               
            // Names occupy fixed 30-byte slots; the bytes are decoded as UTF-8 and passed through
            // RemoveZero before storing.
            byte[] clubName = new byte[30];
            Buffer.BlockCopy(buffer, offset, clubName, 0, 30);
            clubInfo.club_name = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(clubName));

            offset += 30;

            clubInfo.club_manager_guid = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            byte[] managerName = new byte[20];
            Buffer.BlockCopy(buffer, offset, managerName, 0, 20);
            clubInfo.club_manager_name = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(managerName));
            offset += 20;

            clubInfo.club_level = BitConverter.ToUInt16(buffer, offset);
            offset += 2;

            clubInfo.club_member_num = BitConverter.ToUInt16(buffer, offset);
            offset += 2;

            clubInfo.club_strength = BitConverter.ToUInt32(buffer, offset);
            offset += 4;


            clubInfo.club_contribution_exp = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            allClubInfoList.Add(clubInfo);
        }

        // The fresh list arrives unsorted, so the next GetClubSortInfoList call sorts it again.
        bSortClubInfoList = false;
        bRuquestClubInfoReturn = true;
    }

    /// <summary>
    /// Sorts allClubInfoList in place and returns that same list, so callers holding the list see
    /// the new order too; it expects a list reply to have filled allClubInfoList.
    /// </summary>
    public List<GC_Club_Info> GetClubSortInfoList()
    {
        // Sorts only once per received list; later calls return the stored order.
        if (!bSortClubInfoList)
        {
            // Bubble sort, descending by level, then strength, then member count; for [A lv2
            // str100, B lv2 str300, C lv5] the passes give [B,C,A] and then [C,B,A]; clubs equal
            // on all three keys keep their received order.
            for (int i = 1; i < allClubInfoList.Count; ++i)
            {
                for (int j = 0; j < allClubInfoList.Count - i; ++j)
                {
                    GC_Club_Info lastClubInfo = allClubInfoList[j];
                    GC_Club_Info nextClubInfo = allClubInfoList[j + 1];
                    if (lastClubInfo.club_level < nextClubInfo.club_level)
                    {
                        GC_Club_Info tempClubInfo = allClubInfoList[j];
                        allClubInfoList[j] = allClubInfoList[j + 1];
                        allClubInfoList[j + 1] = tempClubInfo;
                    }
                    else if(lastClubInfo.club_level == nextClubInfo.club_level)
                    {
                        if(lastClubInfo.club_strength <  nextClubInfo.club_strength)
                        {
                            GC_Club_Info tempClubInfo = allClubInfoList[j];
                            allClubInfoList[j] = allClubInfoList[j + 1];
                            allClubInfoList[j + 1] = tempClubInfo;
                        }
                        else if (lastClubInfo.club_strength == nextClubInfo.club_strength)
                        {
                            if (lastClubInfo.club_member_num < nextClubInfo.club_member_num)
                            {
                                GC_Club_Info tempClubInfo = allClubInfoList[j];
                                allClubInfoList[j] = allClubInfoList[j + 1];
                                allClubInfoList[j + 1] = tempClubInfo;
                            }
                        }
                        
                    }
                }
            }

            bSortClubInfoList = true;
        }

        return allClubInfoList;
    }

    /// <summary>
    /// Returns the cached club if it has a GUID; otherwise finds the entry with my_status 2, caches
    /// it and pushes its level and construction to RoleManager.
    /// </summary>
    public GC_Club_Info GetMyClubInfo()
    {
        if (myClubInfo.club_guid != 0)
        {
            return myClubInfo;
        }

        if (allClubInfoList != null)
        {
            foreach (GC_Club_Info info in allClubInfoList)
            {
                if (info.my_status == 2)
                {
                    myClubInfo = info;
                    // the club's level and construction, which the club screens read from RoleManager
                    RoleManager.getInstance().MyClubLv = info.club_level;
                    RoleManager.getInstance().MyClubCurConstruction = info.club_contribution_exp;
                    return info;
                }
            }

        }
        // This empty result is not cached, so every call until a status-2 entry appears searches
        // the list again.
        return new GC_Club_Info();
    }

    /// <summary>
    /// Linear search of allClubInfoList by GUID; a miss gives a new empty GC_Club_Info, and the
    /// list must already exist.
    /// </summary>
    public GC_Club_Info GetClubInfoByClubGUID(ulong _clubGUID)
    {
        
        foreach (GC_Club_Info info in allClubInfoList)
        {
            if (info.club_guid == _clubGUID)
            {
                return info;
            }
        }
        return new GC_Club_Info();

    }

    #endregion

    #region 社团操作
    /// <summary>
    /// Request layout, 55 bytes: flag byte, player GUID 8, club GUID 8, club name 30, other player
    /// GUID 8; every operation sends all fields.
    /// </summary>
    public void RequestClubOperation(
        ClubOperationFlag operationFlag,
        ulong playerGUID,
        ulong clubGUID,
        string clubName,
        ulong anotherPlayerGUID)
    {
        curClubOperationFlag = operationFlag;

        byte[] buffer = new byte[55];
        int offset = 0;

        buffer[offset] = (byte)operationFlag;
        offset++;

        BitConverter.GetBytes(playerGUID).CopyTo(buffer, offset);
        offset += 8;

        BitConverter.GetBytes(clubGUID).CopyTo(buffer, offset);
        offset += 8;

        // As in RequestClubInfoList, the name has to fit in 30 UTF-8 bytes.
        Encoding.UTF8.GetBytes(clubName).CopyTo(buffer, offset);
        offset += 30;

        BitConverter.GetBytes(anotherPlayerGUID).CopyTo(buffer, offset);
        offset += 8;

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_OPERATION_P, buffer);
    }

    /// <summary>
    /// Reply layout: flag byte and 4-byte error id, then on success 54 bytes mirroring the request
    /// fields; the local lists are changed only when the error id is 0.
    /// </summary>
    private void __RequestClubOperation(byte[] buffer)
    {
        int offset = 0;
        byte operationFlag = buffer[offset];
        offset++;

        clubOperationErrorId = BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        if (clubOperationErrorId == 0)
        {
            clubBaseOperationResult = new club_base_operation_info();

            clubBaseOperationResult.operationFlag = operationFlag;

            clubBaseOperationResult.playerGUID = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            clubBaseOperationResult.clubGUID = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            byte[] newClubName = new byte[30];
            Buffer.BlockCopy(buffer, offset, newClubName, 0, 30);
            clubBaseOperationResult.clubName = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(newClubName));
            offset += 30;

            clubBaseOperationResult.anotherPlayerGUID = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            // The case labels are the numeric values of ClubOperationFlag, matched against the raw
            // byte.
            switch (operationFlag)
            {
                // Builds the new club locally from the player's own data with level 1 and one
                // member, marked as the player's club with status 2.
                case 1://CREATECLUB = 1,
                    
                    GC_Club_Info newClubInfo = new GC_Club_Info();
                    newClubInfo.my_status = 2;
                    newClubInfo.club_guid = clubBaseOperationResult.clubGUID;
                    newClubInfo.club_name = clubBaseOperationResult.clubName;
                    newClubInfo.club_manager_guid = clubBaseOperationResult.playerGUID;
                    newClubInfo.club_manager_name = RoleManager.getInstance().GetCurTeamName();
                    newClubInfo.club_level = 1;
                    newClubInfo.club_member_num = 1;
                    // club_contribution_exp is not set here, so the new entry keeps the type's
                    // default for it.
                    newClubInfo.club_strength = (uint)RoleManager.getInstance().GetTeamStrength();

                    allClubInfoList.Add(newClubInfo);

                break;
                // Drops the player's club from the list and resets the cached club; the break
                // right after Remove stops the foreach before it would move on over a changed
                // list, which List would reject with an exception.
                case 7: //DISSOLVE_CLUB = 7,
                    {
                        foreach (GC_Club_Info clubInfo in allClubInfoList)
                        {
                            if (clubInfo.my_status == 2)
                            {
                                allClubInfoList.Remove(clubInfo);

                                myClubInfo = new GC_Club_Info();

                                RoleManager.getInstance().MyClubLv = 0;
                                break;
                            }
                        }
                    }
                    break;
                // Marks the player's old club as status 0 and moves it to the end of the list; the
                // break again ends the foreach right after the list changes.
                case 8://LEAVE_CLUB = 8,
                    {
                        foreach (GC_Club_Info clubInfo in allClubInfoList)
                        {
                            if (clubInfo.my_status == 2)
                            {
                                GC_Club_Info reCreateGCClubInfo = clubInfo;
                                reCreateGCClubInfo.my_status = 0;

                                allClubInfoList.Remove(clubInfo);
                                allClubInfoList.Add(reCreateGCClubInfo);

                                myClubInfo = new GC_Club_Info();

                                RoleManager.getInstance().MyClubLv = 0;
                                break;
                            }
                        }
                    }
                    break;
                // Removes the fired member from the fetched list and lowers the cached club's
                // member count and strength.
                case 5://FIRE_MEMBER = 5,
                    {
                        foreach (Club_member_info memInfo in myClubMemberList)
                        {
                            if (memInfo.player_guid == clubBaseOperationResult.anotherPlayerGUID)
                            {
                                myClubMemberList.Remove(memInfo);
                                myClubInfo.club_member_num--;
                                // Strength comes from curOperateMemberInfo rather than the removed
                                // entry, so that field must hold the fired member.
                                myClubInfo.club_strength -= curOperateMemberInfo.player_strength;
                                break;
                            }
                        }
                    }

                    break;
                // Replaces the player's club entry with a rebuilt one whose manager GUID comes
                // from the reply and whose manager name comes from curOperateMemberInfo.
                case 6://CHANGE_MANAGER = 6,
                    {
                        int cnt = allClubInfoList.Count;
                        for (int i = 0; i < cnt; i++)
                        {
                            if (allClubInfoList[i].my_status == 2)
                            {
                                GC_Club_Info reCreateGCClubInfo = new GC_Club_Info();
                                reCreateGCClubInfo.my_status = 2;
                                reCreateGCClubInfo.club_guid = allClubInfoList[i].club_guid;
                                reCreateGCClubInfo.club_name = allClubInfoList[i].club_name;
                                reCreateGCClubInfo.club_manager_guid = clubBaseOperationResult.anotherPlayerGUID;
                                reCreateGCClubInfo.club_manager_name = curOperateMemberInfo.player_name;
                                reCreateGCClubInfo.club_level = allClubInfoList[i].club_level;
                                reCreateGCClubInfo.club_member_num = allClubInfoList[i].club_member_num;
                                reCreateGCClubInfo.club_strength = allClubInfoList[i].club_strength;
                                reCreateGCClubInfo.club_contribution_exp = allClubInfoList[i].club_contribution_exp;

                                allClubInfoList[i] = reCreateGCClubInfo;
                                break;
                            }
                        }

                        // myClubInfo is patched too, because GetMyClubInfo returns the cached
                        // object rather than the list entry.
                        myClubInfo.club_manager_guid = clubBaseOperationResult.anotherPlayerGUID;
                        myClubInfo.club_manager_name = curOperateMemberInfo.player_name;
                    }
                    break;
                // Records the club applied to and rebuilds its entry with status 1, keeping every
                // other field.
                case 2://APPLY=2,
                    {
                        applyingClubGUID = clubBaseOperationResult.clubGUID;

                        int cnt = allClubInfoList.Count;
                        for (int i = 0; i < cnt; i++)
                        {
                            if (allClubInfoList[i].club_guid == clubBaseOperationResult.clubGUID)
                            {
                                GC_Club_Info reCreateGCClubInfo = new GC_Club_Info();
                                reCreateGCClubInfo.my_status = 1;
                                reCreateGCClubInfo.club_guid = allClubInfoList[i].club_guid;
                                reCreateGCClubInfo.club_name = allClubInfoList[i].club_name;
                                reCreateGCClubInfo.club_manager_guid = allClubInfoList[i].club_manager_guid;
                                reCreateGCClubInfo.club_manager_name = allClubInfoList[i].club_manager_name;
                                reCreateGCClubInfo.club_level = allClubInfoList[i].club_level;
                                reCreateGCClubInfo.club_member_num = allClubInfoList[i].club_member_num;
                                reCreateGCClubInfo.club_strength = allClubInfoList[i].club_strength;
                                reCreateGCClubInfo.club_contribution_exp = allClubInfoList[i].club_contribution_exp;

                                allClubInfoList[i] = reCreateGCClubInfo;
                                break;
                            }
                        }
                    }
                    break;
                // Clears the applying club and rebuilds its entry with status 0.
                case 9://CANCEL_APPLY = 9,
                    {
                        applyingClubGUID = 0;

                        int cnt = allClubInfoList.Count;
                        for (int i = 0; i < cnt; i++)
                        {
                            if (allClubInfoList[i].club_guid == clubBaseOperationResult.clubGUID)
                            {
                                GC_Club_Info reCreateGCClubInfo = new GC_Club_Info();
                                reCreateGCClubInfo.my_status = 0;
                                reCreateGCClubInfo.club_guid = allClubInfoList[i].club_guid;
                                reCreateGCClubInfo.club_name = allClubInfoList[i].club_name;
                                reCreateGCClubInfo.club_manager_guid = allClubInfoList[i].club_manager_guid;
                                reCreateGCClubInfo.club_manager_name = allClubInfoList[i].club_manager_name;
                                reCreateGCClubInfo.club_level = allClubInfoList[i].club_level;
                                reCreateGCClubInfo.club_member_num = allClubInfoList[i].club_member_num;
                                reCreateGCClubInfo.club_strength = allClubInfoList[i].club_strength;
                                reCreateGCClubInfo.club_contribution_exp = allClubInfoList[i].club_contribution_exp;

                                allClubInfoList[i] = reCreateGCClubInfo;
                                break;
                            }
                        }
                    }
                    break;

                // The accepted applicant leaves the fetched candidate list, and the cached club
                // gains one member and curOperateMemberInfo's strength.
                case 3://AGREE_APPLY = 3,
                    {
                        foreach (Club_member_info memberInfo in myClubMemberList)
                        {
                            if (memberInfo.player_guid == clubBaseOperationResult.anotherPlayerGUID)
                            {
                                myClubMemberList.Remove(memberInfo);
                                myClubInfo.club_member_num++;
                                myClubInfo.club_strength += curOperateMemberInfo.player_strength;
                                break;
                            }
                        }
                    }
                    break;
                // A rejected applicant is only removed from the fetched list; the club's totals
                // stay unchanged.
                case 4://REJECT_APPLY=4,
                    {
                        foreach (Club_member_info memberInfo in myClubMemberList)
                        {
                            if (memberInfo.player_guid == clubBaseOperationResult.anotherPlayerGUID)
                            {
                                myClubMemberList.Remove(memberInfo);
                                break;
                            }
                        }
                    }
                    break;

            }
        }

        // Set whether or not the operation succeeded; readers check clubOperationErrorId to tell
        // which.
        bClubOperationMsgReturn = true;
    }
    #endregion


    #region 社团成员列表
    /// <summary>
    /// Request layout, 9 bytes: list type byte, then the 8-byte club GUID.
    /// </summary>
    public void RequestClubMemberInfoList(ClubMemberType memberType, ulong clubGUID)
    {
        byte[] buffer = new byte[9];
        int offset = 0;
        buffer[offset] = (byte)memberType;
        offset++;

        BitConverter.GetBytes(clubGUID).CopyTo(buffer, offset);
        offset += 8;

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_MEMBER_LIST_P, buffer);
    }

    /// <summary>
    /// Reply header, 11 bytes: list type, club GUID and a 2-byte record count, followed by records
    /// whose layout depends on the type.
    /// </summary>
    void __RequestClubMemberInfoList(byte[] buffer)
    {
        int offset = 0;

        int listType = buffer[offset];
        curMemberListType = (ClubMemberType)listType;
        offset++;

        ulong clubGUID = BitConverter.ToUInt64(buffer, offset);
        offset += 8;

        ushort count = BitConverter.ToUInt16(buffer, offset);
        offset += 2;

        uint totalStrength = 0;

        // The previous list is replaced, not merged.
        myClubMemberList = new List<Club_member_info>();

        

        //为成员
        if(curMemberListType == ClubMemberType.FORMAL_MEMBER)
        {
            // Formal member record, 49 bytes: GUID 8, name 20, level 2, VIP level 2, strength 4,
            // score 4, contribution 4, offline time 4, online byte 1.
            for (int i = 0; i < count; i++)
            {
                Club_member_info memInfo = new Club_member_info();
                memInfo.club_guid = clubGUID;

                memInfo.player_guid = BitConverter.ToUInt64(buffer, offset);
                offset += 8;

                byte[] name = new byte[20];
                Buffer.BlockCopy(buffer, offset, name, 0, 20);
                memInfo.player_name = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(name));
                offset += 20;

                memInfo.player_lv = BitConverter.ToUInt16(buffer, offset);
                offset += 2;

                memInfo.player_vipLv = BitConverter.ToUInt16(buffer, offset);
                offset += 2;


                memInfo.player_strength = BitConverter.ToUInt32(buffer, offset);
                offset += 4;

                totalStrength += memInfo.player_strength;

                memInfo.player_score = BitConverter.ToUInt32(buffer, offset);
                offset += 4;

                memInfo.player_contribution = BitConverter.ToUInt32(buffer, offset);
                offset += 4;

                memInfo.offline_timestamp = BitConverter.ToUInt32(buffer, offset);
                offset += 4;

                memInfo.is_online = buffer[offset];
                offset++;

                myClubMemberList.Add(memInfo);


            }

            // The cached club's strength is replaced by the sum over the members just read, e.g.
            // members of 1200 and 800 give 2000.
            myClubInfo.club_strength = totalStrength;
        }
        else   //为候选
        {
            // Candidate record, 41 bytes: the same fields up to strength, then the 4-byte apply
            // time and the online byte, with no score, contribution or offline time.
            for (int i = 0; i < count; i++)
            {
                Club_member_info memInfo = new Club_member_info();
                memInfo.club_guid = clubGUID;

                memInfo.player_guid = BitConverter.ToUInt64(buffer, offset);
                offset += 8;

                byte[] name = new byte[20];
                Buffer.BlockCopy(buffer, offset, name, 0, 20);
                memInfo.player_name = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(name));
                offset += 20;

                memInfo.player_lv = BitConverter.ToUInt16(buffer, offset);
                offset += 2;

                memInfo.player_vipLv = BitConverter.ToUInt16(buffer, offset);
                offset += 2;


                memInfo.player_strength = BitConverter.ToUInt32(buffer, offset);
                offset += 4;


                memInfo.apply_timestamp = BitConverter.ToUInt32(buffer, offset);
                offset += 4;

                memInfo.is_online = buffer[offset];
                offset++;

                myClubMemberList.Add(memInfo);
            }
        }
        

        // Bubble sort, descending by online byte, then score, then level; candidates never have
        // player_score read, so it is the same for all of them and ties go straight to level. For
        // [X offline 90, Y online 50, Z online 80] the passes give [Y,Z,X] and then [Z,Y,X].
        if(myClubMemberList.Count > 1)
        {
            for (int i = 1; i < myClubMemberList.Count; ++i)
            {
                for (int j = 0; j < myClubMemberList.Count - i; ++j)
                {
                    if (myClubMemberList[j].is_online < myClubMemberList[j + 1].is_online)
                    {
                        Club_member_info tempInfo = myClubMemberList[j];
                        myClubMemberList[j] = myClubMemberList[j + 1];
                        myClubMemberList[j + 1] = tempInfo;
                    }
                    else if (myClubMemberList[j].is_online == myClubMemberList[j + 1].is_online)
                    {
                        if (myClubMemberList[j].player_score < myClubMemberList[j + 1].player_score)
                        {
                            Club_member_info tempInfo = myClubMemberList[j];
                            myClubMemberList[j] = myClubMemberList[j + 1];
                            myClubMemberList[j + 1] = tempInfo;
                        }
                        else if (myClubMemberList[j].player_score == myClubMemberList[j + 1].player_score)
                        {
                            if (myClubMemberList[j].player_lv < myClubMemberList[j + 1].player_lv)
                            {
                                Club_member_info tempInfo = myClubMemberList[j];
                                myClubMemberList[j] = myClubMemberList[j + 1];
                                myClubMemberList[j + 1] = tempInfo;
                            }
                        }

                    }
                }
            }

           
        }

        bGetMemberListMsgReturn = true;
    }

    #endregion

    #region 社团捐献
    /// <summary>
    /// Request layout, 12 bytes: club GUID 8, then the 4-byte donate id.
    /// </summary>
    public void RequestClubDonate(uint donateId, ulong clubGUID)
    {
        byte[] buffer = new byte[12];
        int offset = 0;

        BitConverter.GetBytes(clubGUID).CopyTo(buffer, offset);
        offset += 8;

        BitConverter.GetBytes(donateId).CopyTo(buffer, offset);
        offset += 4;


        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_DONATE_P, buffer);
    }

    /// <summary>
    /// Reply: a 4-byte error id, then on success the player GUID and the donate id.
    /// </summary>
    public void __RequestClubDonate(byte[] buffer)
    {
        int offset = 0;
        clubDonateErrorId = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        if (clubDonateErrorId == 0)
        {
            // The player GUID is read only to move the offset past it to the donate id.
            ulong playerGuid = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            curDonateId = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

        }

        bClubDonateMsgReturn = true;
    }

    #endregion

    #region 社团成员切磋
    /// <summary>
    /// Request is only the 8-byte GUID of the member to fight.
    /// </summary>
    public void RequestClubMemberChallenge(ulong defencerGUID)
    {
        byte[] buffer = new byte[8];
        int offset = 0;

        BitConverter.GetBytes(defencerGUID).CopyTo(buffer, offset);
        offset += 8;


        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_MEMBER_WAR_P, buffer);
    }

    /// <summary>
    /// Reply: a 4-byte error id, then on success the challenger GUID and a 100-byte text path for
    /// the fight.
    /// </summary>
    public void __RequestClubMemberChallenge(byte[] buffer)
    {
        int offset = 0;
        clubMemberChallengeErrorId = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        if(clubMemberChallengeErrorId == 0)
        {
            ulong challengeGUID = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            byte[] warText = new byte[100];
            Buffer.BlockCopy(buffer, offset, warText, 0, 100);
            string warTextFilePath = Encoding.UTF8.GetString(warText);
            warTextFilePath = PublicFunction.GetInstance().RemoveZero(warTextFilePath);

            // The loading flag and path are handed to StandardDataScript only when the path has
            // characters left after RemoveZero.
            if (warTextFilePath != string.Empty)
            {
                StandardDataScript.GetInstance().isLoadWarText = true;
                StandardDataScript.GetInstance().WarTextPath = warTextFilePath;
            }
            
        }

        bClubMemberChallengeMsgReturn = true;
    }

    #endregion

    #region 社团豪侠振飒扬 传奇战
    //请求社团传奇界面信息
    public void RequestClubLegendPassedMissionInfo()
    {
        // This request has no payload; the server answers with the legend mission ids.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_DONE_CHAPTER_P, null);
    }

    /// <summary>
    /// Reply is three ushorts in order: last passed mission, current selection, next mission.
    /// </summary>
    public void __RequestClubLegendPassedMissionInfo(byte[] buffer)
    {
        int offset = 0;
        clubLegend_curPassedMostLastMissionId = BitConverter.ToUInt16(buffer, offset);
        offset += 2;

        clubLegend_curSelectMissionId = BitConverter.ToUInt16(buffer, offset);
        offset += 2;

        clubLegend_nextMissionId = BitConverter.ToUInt16(buffer, offset);
        offset += 2;

        // A next id of 0 falls back to the current selection, so a reply of (4, 5, 0) leaves next
        // = 5.
        if (clubLegend_nextMissionId == 0)
        {
            clubLegend_nextMissionId = clubLegend_curSelectMissionId;
        }

        bClubLegendPassedMissionInfoMsgReturn = true;
    }

    //请求设置社团传奇下次的关卡id
    public void RequestClubLegendSetNextMission(ulong clubGUID, uint nextMissionId)
    {
        // Request layout, 12 bytes: club GUID 8, then the mission id as 4 bytes, although the
        // reply returns it in 2.
        byte[] buffer = new byte[12];
        int offset = 0;
        BitConverter.GetBytes(clubGUID).CopyTo(buffer, offset);
        offset += 8;

        BitConverter.GetBytes(nextMissionId).CopyTo(buffer, offset);
        offset += 4;

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_NEXT_CHAPTER_P, buffer);
    }

    /// <summary>
    /// Reply: a 4-byte error id, then on success the 2-byte mission id that becomes the next
    /// mission.
    /// </summary>
    public void __RequestClubLegendSetNextMission(byte[] buffer)
    {
        int offset = 0;
        clubLegend_setNextMissionMsgErrorId = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        if (clubLegend_setNextMissionMsgErrorId == 0)
        {
            clubLegend_nextMissionId = BitConverter.ToUInt16(buffer, offset);
            offset += 2;
        }

        bClubLegendSetNextMissionMsgReturn = true;
    }

    //请求进行传奇战切磋
    public void RequestClubLegendChallenge(uint npcTeamId)
    {
        // Request is only the 4-byte id of the team to fight.
        byte[] buffer = new byte[4];
        int offset = 0;

        BitConverter.GetBytes(npcTeamId).CopyTo(buffer, offset);
        offset += 4;

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_WAR_CHAPTER_P, buffer);
    }

    /// <summary>
    /// Same reply layout and text-path handling as __RequestClubMemberChallenge.
    /// </summary>
    public void __RequestClubLegendChallenge(byte[] buffer)
    {
        int offset = 0;
        clubLegend_challengeMsgErrorId = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        if (clubLegend_challengeMsgErrorId == 0)
        {
            ulong attackerGUID = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            byte[] warText = new byte[100];
            Buffer.BlockCopy(buffer, offset, warText, 0, 100);
            string warTextFilePath = Encoding.UTF8.GetString(warText);
            warTextFilePath = PublicFunction.GetInstance().RemoveZero(warTextFilePath);

            if (warTextFilePath != string.Empty)
            {
                StandardDataScript.GetInstance().isLoadWarText = true;
                StandardDataScript.GetInstance().WarTextPath = warTextFilePath;
            }
        }

        bClubLegendChallengeMsgReturn = true;
    }

    //请求社团传奇战社团排行
    public void RequestClubLegendPassedMissionIdList()
    {
        // This request has no payload; the reply lists clubs with their passed mission ids.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_CHALLENGE_GROUP_RANK_P, null);
    }

    /// <summary>
    /// Reply: a 4-byte count, then per club 46 bytes (GUID 8, name 30, level 2, strength 4, passed
    /// mission id 2); the list is replaced and then sorted.
    /// </summary>
    private void __RequestClubLegendPassedMissionIdList(byte[] buffer)
    {
        int offset = 0;
        uint clubNum = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        clubLegend_passedMissionIdList = new List<GC_Club_Info>();

        for (int i = 0; i < clubNum; i++)
        {
            GC_Club_Info clubInfo = new GC_Club_Info();
            
            clubInfo.club_guid = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            byte[] clubName = new byte[30];
            Buffer.BlockCopy(buffer, offset, clubName, 0, 30);
            clubInfo.club_name = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(clubName));
            offset += 30;

            clubInfo.club_level = BitConverter.ToUInt16(buffer, offset);
            offset += 2;

            clubInfo.club_strength = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            clubInfo.passed_mission_id = BitConverter.ToUInt16(buffer, offset);
            offset += 2;

            clubLegend_passedMissionIdList.Add(clubInfo);

        }

        SortClubLegendPassedMissionIdList(clubLegend_passedMissionIdList);
        
        bClubLegendPassedmissionIdListMsgReturn = true;
    }

    /// <summary>
    /// Bubble sort, descending by passed mission id, then strength, then level, then member count;
    /// the ranking reply never fills member count, so it is equal for all entries and clubs equal
    /// on the first three keys keep their received order.
    /// </summary>
    private void SortClubLegendPassedMissionIdList(List<GC_Club_Info> list)
    {
        for (int i = 1; i < list.Count; i++)
        {
            for (int j = 0; j < list.Count - i; j++)
            {
                GC_Club_Info lastClubInfo = list[j];
                GC_Club_Info nextClubInfo = list[j + 1];
                if (lastClubInfo.passed_mission_id < nextClubInfo.passed_mission_id)
                {
                    GC_Club_Info tempClubInfo = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = tempClubInfo;
                }
                else if (lastClubInfo.passed_mission_id == nextClubInfo.passed_mission_id)
                {
                    if (lastClubInfo.club_strength < nextClubInfo.club_strength)
                    {
                        GC_Club_Info tempClubInfo = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = tempClubInfo;
                    }
                    else if (lastClubInfo.club_strength == nextClubInfo.club_strength)
                    {
                        if (lastClubInfo.club_level < nextClubInfo.club_level)
                        {
                            GC_Club_Info tempClubInfo = list[j];
                            list[j] = list[j + 1];
                            list[j + 1] = tempClubInfo;
                        }
                        else if (lastClubInfo.club_level == nextClubInfo.club_level)
                        {
                            if (lastClubInfo.club_member_num < nextClubInfo.club_member_num)
                            {
                                GC_Club_Info tempClubInfo = list[j];
                                list[j] = list[j + 1];
                                list[j + 1] = tempClubInfo;
                            }
                        }

                    }
                }
            }
        }
    }

    //请求社团传奇战人员积分排行
    public void RequestClubLegendPersonScoreList(byte personScoreListType)
    {
        // Request layout, 9 bytes: the player's club GUID, then the list type byte that the reply
        // echoes.
        byte[] buffer = new byte[9];
        int offset = 0;

        // GetMyClubInfo may search allClubInfoList here and update RoleManager as a side effect.
        BitConverter.GetBytes(GetMyClubInfo().club_guid).CopyTo(buffer, offset);
        offset += 8;

        buffer[offset] = personScoreListType;
        offset++;

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_CHALLENGE_MEMBER_RANK_P, buffer);
    }

    /// <summary>
    /// Reply: type byte and 4-byte count, then per person 48 bytes (club GUID 8, player GUID 8,
    /// name 20, level 2, VIP level 2, strength 4, legend score 4).
    /// </summary>
    private void __RequestClubLegendPersonScoreList(byte[] buffer)
    {
        int offset = 0;
        byte personListType = buffer[offset];
        offset++;

        uint personNum = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        // Type 1 replaces the server-wide list and any other value replaces the club list; the
        // list not selected keeps its previous contents.
        if (personListType == 1)
        {
            clubLegend_personScoreServerList = new List<Club_member_info>();
        }
        else
        {
            clubLegend_personScoreClubList = new List<Club_member_info>();
        }

        for (int i = 0; i < personNum; i++)
        {
            Club_member_info memInfo = new Club_member_info();

            memInfo.club_guid = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            memInfo.player_guid = BitConverter.ToUInt64(buffer, offset);
            offset += 8;

            byte[] name = new byte[20];
            Buffer.BlockCopy(buffer, offset, name, 0, 20);
            memInfo.player_name = PublicFunction.GetInstance().RemoveZero(Encoding.UTF8.GetString(name));
            offset += 20;

            memInfo.player_lv = BitConverter.ToUInt16(buffer, offset);
            offset += 2;

            memInfo.player_vipLv = BitConverter.ToUInt16(buffer, offset);
            offset += 2;


            memInfo.player_strength = BitConverter.ToUInt32(buffer, offset);
            offset += 4;


            memInfo.legend_score = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            if (personListType == 1)
            {
                clubLegend_personScoreServerList.Add(memInfo);
            }
            else
            {
                clubLegend_personScoreClubList.Add(memInfo);
            }

        }

        if(personListType == 1)
        {
            SortClubLegendPersonRankList(clubLegend_personScoreServerList);
        }
        else
        {
            SortClubLegendPersonRankList(clubLegend_personScoreClubList);
        }

        bClubLegendPersonScoreListMsgReturn = true;
    }


    /// <summary>
    /// Bubble sort, descending by legend score, then strength, then level; people equal on all
    /// three keep their received order.
    /// </summary>
    private void SortClubLegendPersonRankList(List<Club_member_info> list)
    {
        for (int i = 1; i < list.Count; i++)
        {
            for (int j = 0; j < list.Count - i; j++)
            {
                Club_member_info lastMemInfo = list[j];
                Club_member_info nextMemInfo = list[j + 1];

                if (lastMemInfo.legend_score < nextMemInfo.legend_score)
                {
                    Club_member_info tempMemInfo = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = tempMemInfo;
                }
                else if (lastMemInfo.legend_score == nextMemInfo.legend_score)
                {
                    if (lastMemInfo.player_strength < nextMemInfo.player_strength)
                    {
                        Club_member_info tempMemInfo = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = tempMemInfo;
                    }
                    else if (lastMemInfo.player_strength == nextMemInfo.player_strength)
                    {
                        if (lastMemInfo.player_lv < nextMemInfo.player_lv)
                        {
                            Club_member_info tempMemInfo = list[j];
                            list[j] = list[j + 1];
                            list[j + 1] = tempMemInfo;
                        }
                    }

                }
            }
        }
    }

    //请求购买社团传奇战挑战次数
    public void RequestClubLegendBuyChallengeTimes()
    {
        // This request has no payload; the reply carries only an error id.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GROUP_BUY_CHALLENGE_TIMES_P, null);
    }

    /// <summary>
    /// Reads the 4-byte error id, 0 meaning the purchase went through, and raises the flag either
    /// way.
    /// </summary>
    public void __RequestClubLegendBuyChallengeTimes(byte[] buffer)
    {
        int offset = 0;
        clubLegend_challengeTimesBuyMsgErrorId = BitConverter.ToUInt32(buffer, offset);
        offset += 4;

        bClubLegendChallengeTimesBuyMsgReturn = true;
    }

#endregion
}
