/*
 * Draws one row of the club member list and carries out the actions offered on it. ClubMemberUI
 * clones a row template and calls SetClubMemberInfo once. That call fills the labels for either a
 * formal member or an applicant, and it records whether the local player manages the club. A
 * button click either sends a club request at once or opens a prompt box, whose confirmation
 * arrives in PromptBoxResponse. Each request opens the block layer, and Update polls flags on the
 * shared managers to close it and show the result.
 */
using UnityEngine;
using System.Collections;

public class ClubMemberItem : UIRootControl {

    /// <summary>
    /// Looked up by scene object name in SetClubMemberInfo, so it stays null until that call. It
    /// supplies the block layer that is opened around each request.
    /// </summary>
    private DataManager commonDataManager;
    private ClubDataManager clubDataManager;

    /// <summary>
    /// Set by the caller. It picks which labels get filled, because formal and candidate rows read
    /// different child paths.
    /// </summary>
    private ClubDataManager.ClubMemberType memberType;
    /// <summary>
    /// This row's data. The button handlers also use it as the target player of every request.
    /// </summary>
    public Club_member_info memberInfo;
    /// <summary>
    /// Describes the local player, not this row's member. It is MANAGER when the local team ID
    /// equals the club's manager GUID.
    /// </summary>
    private ClubDataManager.ClubMemberJobType memberJobType;

    /// <summary>
    /// Tracks whether this row's DetailBtnList is open. Only ShowHideDetailBtn writes it.
    /// </summary>
    private bool bDetailBtnShow = false;

    /// <summary>
    /// The list window that owns this row. It is used to close every other row's action list before
    /// this one opens.
    /// </summary>
    public ClubMemberUI parentUI;

	// Use this for initialization
    void Awake()
    {
        clubDataManager = ClubDataManager.GetInstance();
    }

    /// <summary>
    /// Call this once, right after the row is cloned. Rows of both types fill MainInfo and
    /// Sp_online. Every other child path is read only inside its own type's branch.
    /// </summary>
    public void SetClubMemberInfo(ClubDataManager.ClubMemberType _memberType, Club_member_info _memberInfo,ClubMemberUI _parentUI) {

        parentUI = _parentUI;
        
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        memberType = _memberType;
        memberInfo = _memberInfo;

        // The club's manager GUID is compared with the local team ID cast to ulong. The result
        // fixes the Detail button label here and the click behaviour in ButtonClick.
        if (clubDataManager.GetMyClubInfo().club_manager_guid == (ulong)RoleManager.getInstance().GetCurTeamID())
        {
            memberJobType = ClubDataManager.ClubMemberJobType.MANAGER;
        }
        else {
            memberJobType = ClubDataManager.ClubMemberJobType.NORMAL_MEMBER;
        }

        Transform mainInfoTrans = transform.FindChild("MainInfo");
        // [d6b106] and [-] are NGUI colour tags. The [-] tag restores the previous colour after
        // the name.
        mainInfoTrans.FindChild("Lb_MemberName").GetComponent<UILabel>().text = "[d6b106]" + _memberInfo.player_name + "[-]";
        mainInfoTrans.FindChild("Sp_Lv/Label").GetComponent<UILabel>().text = _memberInfo.player_lv.ToString();
        UISprite spVipLv = mainInfoTrans.FindChild("Sp_vipLv").GetComponent<UISprite>();
        // The badge sprite name is "vip" followed by the level. For example, level 3 selects vip3
        // from NAtlas.
        AssetsManager.GetInstance().SetUIAtlas(spVipLv, "NAtlas", "vip" + _memberInfo.player_vipLv, true);

        if (_memberType == ClubDataManager.ClubMemberType.FORMAL_MEMBER)
        {
            transform.FindChild("Sp_Strength/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16001) +"   "+ UnityHelp.COLORString_DarkYellow + _memberInfo.player_strength.ToString() + "[-]";
            mainInfoTrans.FindChild("Lb_MemberScore").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2257) + "  " + UnityHelp.COLORString_LightBlue + _memberInfo.player_score.ToString() + "[-]";
            transform.FindChild("Lb_TodayBuild").GetComponent<UILabel>().text = UnityHelp.COLORString_LightBlue + UnityHelp.GetTipsStringById(2258) + "[-]";
            transform.FindChild("Lb_TodayBuildValue").GetComponent<UILabel>().text = UnityHelp.COLORString_LightBlue + _memberInfo.player_contribution.ToString() + UnityHelp.GetTipsStringById(2259) + "[-]";

            // Only an is_online value of 0 shows hours offline. Any other value shows the online
            // text.
            if (memberInfo.is_online == 0)
            {
                int serverTime = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
                // The seconds since going offline are divided by 3600 to give hours, and the cast
                // drops the fraction. For example, 9000 seconds gives 2.5, which is shown as 2.
                float offLineMin = (serverTime - (int)_memberInfo.offline_timestamp) / 3600f;
                transform.FindChild("Lb_OfflineHour").GetComponent<UILabel>().text = UnityHelp.COLORString_GRAY + string.Format(UnityHelp.GetTipsStringById(2262), (int)offLineMin) + "[-]";
            }
            else {
                transform.FindChild("Lb_OfflineHour").GetComponent<UILabel>().text = UnityHelp.COLORString_Green + UnityHelp.GetTipsStringById(14038) + "[-]";
            }

            // The label depends on both the viewer's role and whether the row is the viewer. On
            // their own row a manager gets a separate label that leads to the dissolve prompt in
            // ButtonClick. A normal member's own row has no Detail button at all.
            if (memberJobType == ClubDataManager.ClubMemberJobType.MANAGER)
            {
                if (memberInfo.player_guid == (ulong)RoleManager.getInstance().GetCurTeamID())
                {
                    transform.FindChild("Btn_Detail/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2198)+ "[-]";
                }
                else {
                    transform.FindChild("Btn_Detail/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2201) + "[-]";
                }
            }
            else {
                if (memberInfo.player_guid == (ulong)RoleManager.getInstance().GetCurTeamID())
                {
                    transform.FindChild("Btn_Detail").gameObject.SetActive(false);
                }
                else
                {
                    transform.FindChild("Btn_Detail/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2201) + "[-]";
                }
            }

			Transform DetailBtnTrans = transform.FindChild("DetailBtnList/Grid");
            DetailBtnTrans.FindChild("Btn_Challenge/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2260) + "[-]";

            // The AddFriend button label switches on whether this player already appears in
            // FriendManager's list. This is why ClubMemberUI can wait for the friend list before
            // it builds rows.
            FRIEND_INFO friendInfo = FriendManager.GetInstance().GetFriendInfoById(memberInfo.player_guid);
            // A nonzero ID is treated as an existing friend.
            if (friendInfo.friendBaseInfo.ID != 0)
            {
                DetailBtnTrans.FindChild("Btn_AddFriend/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(14050) + "[-]";
            }
            else {
                DetailBtnTrans.FindChild("Btn_AddFriend/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2261) + "[-]";
            }

            DetailBtnTrans.FindChild("Btn_Fire/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2199) + "[-]";
			DetailBtnTrans.FindChild("Btn_Transfer/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2200) + "[-]";
        }
        else if (_memberType == ClubDataManager.ClubMemberType.CANDIDATE_MEMBER)
        {
            mainInfoTrans.FindChild("Label_Strength").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16001) + "   " + UnityHelp.COLORString_DarkYellow + _memberInfo.player_strength.ToString() + "[-]";


            // apply_timestamp is counted in seconds from 1 January 1970. The DateTime has
            // Unspecified kind, so no time-zone shift is applied before ToString.
            System.DateTime startDate = new System.DateTime(1970, 1, 1);
            startDate = startDate.AddSeconds(_memberInfo.apply_timestamp);
            transform.FindChild("Lb_ApplyTime").GetComponent<UILabel>().text = UnityHelp.COLORString_GRAY + UnityHelp.GetTipsStringById(2196) + "  " + startDate.ToString() + "[-]";

			transform.FindChild("Btn_Reject/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(14058) + "[-]";
			transform.FindChild("Btn_Agree/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2194) + "[-]";
        }

        // The online flag sprite applies to both row types. Only the value 1 shows flag_online,
        // and every other value shows flag_offline.
        if (memberInfo.is_online == 1)
        {
            UISprite spOnline = transform.FindChild("MainInfo/Sp_online").GetComponent<UISprite>();
            AssetsManager.GetInstance().SetUIAtlas(spOnline, "NAtlas", "flag_online", true);
        }
        else
        {
            UISprite spOnline = transform.FindChild("MainInfo/Sp_online").GetComponent<UISprite>();
            AssetsManager.GetInstance().SetUIAtlas(spOnline, "NAtlas", "flag_offline", true);
        }
    }
	
    /// <summary>
    /// Nothing runs while the local club GUID is 0; a note is shown instead. Every branch below
    /// needs that GUID for its request.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);

        if (clubDataManager.GetMyClubInfo().club_guid != 0)
        {
            switch (btnName)
            {
                case "Btn_Detail":
                    // A manager clicking their own row gets the dissolve prompt. On any other row
                    // the action list opens, with Fire and Transfer shown only for a manager.
                    if (memberJobType == ClubDataManager.ClubMemberJobType.MANAGER)
                    {
                        if (memberInfo.player_guid == (ulong)RoleManager.getInstance().GetCurTeamID())
                        {
                            // The prompt tag comes back through PromptBoxResponse, whose matching
                            // case sends DISSOLVE_CLUB. The club name fills the prompt text.
                            UnityHelp.ShowPromptBoxByErrorID(this, (short)2254, (short)2254, new string[] { clubDataManager.GetMyClubInfo().club_name }, null);
                        }
                        else {
                            // This hides every row's list, which also clears this row's flag. The
                            // call below therefore receives true and shows this row's list.
                            parentUI.GetComponent<ClubMemberUI>().HideAllMemberItemDetailBtn();
                            ShowHideDetailBtn(!bDetailBtnShow, true);
                        }
                    }
                    else {
                        parentUI.GetComponent<ClubMemberUI>().HideAllMemberItemDetailBtn();
                        ShowHideDetailBtn(!bDetailBtnShow, false);
                    }
                    break;
                case "Btn_Challenge":
                    // The block layer stays up until Update sees the challenge reply flag.
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);
                    clubDataManager.RequestClubMemberChallenge(memberInfo.player_guid);
                    break;
                case "Btn_AddFriend":
                    // This runs as a coroutine because the message box asset may have to be loaded
                    // first.
                    StartCoroutine(AddFriendAndSendMessage());
                    break;
                case "Btn_Fire":
                    // Fire and Transfer only open a confirmation here. The request is sent from
                    // PromptBoxResponse when the player confirms.
                    UnityHelp.ShowPromptBoxByErrorID(this, (short)2248, (short)2248, new string[] {memberInfo.player_name }, null);
                    break;
                case "Btn_Transfer":
                    UnityHelp.ShowPromptBoxByErrorID(this, (short)2250, (short)2250, new string[] { memberInfo.player_name }, null);
                    break;

                case "Btn_Reject":
                    // The target is stored before sending so that ClubMemberUI can name this
                    // player in the result note.
                    clubDataManager.curOperateMemberInfo = memberInfo;
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.REJECT_APPLY, clubDataManager.GetMyClubInfo().club_manager_guid, clubDataManager.GetMyClubInfo().club_guid, string.Empty, memberInfo.player_guid);
                    break;
                case "Btn_Agree":
                    clubDataManager.curOperateMemberInfo = memberInfo;
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.AGREE_APPLY, clubDataManager.GetMyClubInfo().club_manager_guid, clubDataManager.GetMyClubInfo().club_guid, string.Empty, memberInfo.player_guid);
                    break;

                default:
                    break;
            }
        }
        else
        {
            UnityHelp.ShowNoteUIByErrorID(this, (short)2314);
        }
    }

    /// <summary>
    /// Each case sends its request only on DETERMINE. Any other result closes the prompt without a
    /// request. msgTag is the ID that was passed to ShowPromptBoxByErrorID.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        base.PromptBoxResponse(msgTag, resultTag);
        switch (msgTag)
        {
            case (short)2248://开除
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    // The fire and transfer requests pass the club's manager GUID as the operator
                    // and this row's player as the target.
                    clubDataManager.curOperateMemberInfo = memberInfo;
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.FIRE_MEMBER, clubDataManager.GetMyClubInfo().club_manager_guid, clubDataManager.GetMyClubInfo().club_guid, string.Empty, memberInfo.player_guid);
                }
                break;
            case (short)2250://转移
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    clubDataManager.curOperateMemberInfo = memberInfo;
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.CHANGE_MANAGER, clubDataManager.GetMyClubInfo().club_manager_guid, clubDataManager.GetMyClubInfo().club_guid, string.Empty, memberInfo.player_guid);
                }
                break;
            case (short)2252://离开俱乐部
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);
                    // Leaving and dissolving send the local team as the operator and 0 as the
                    // target. They do not set curOperateMemberInfo.
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.LEAVE_CLUB, (ulong)RoleManager.getInstance().GetCurTeamID(), clubDataManager.GetMyClubInfo().club_guid, string.Empty, 0);
                }
                break;
            case (short)2254://解散俱乐部
                if (resultTag == PROMPTBOXTAG.DETERMINE)
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f);
                    clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.DISSOLVE_CLUB, (ulong)RoleManager.getInstance().GetCurTeamID(), clubDataManager.GetMyClubInfo().club_guid, string.Empty, 0);
                }
                break;
        }
    }

    /// <summary>
    /// This shows or hides this row's action list and records the state in bDetailBtnShow. Fire and
    /// Transfer are toggled only when the list is shown, so hiding leaves their state as it was.
    /// </summary>
    public void ShowHideDetailBtn(bool isShow,bool isClubManager = false) {
        bDetailBtnShow = isShow;
        Transform detailBtnListTrans = transform.FindChild("DetailBtnList");

        detailBtnListTrans.gameObject.SetActive(isShow);

        if (isShow) {
            detailBtnListTrans.FindChild("Grid/Btn_Fire").gameObject.SetActive(isClubManager);
            detailBtnListTrans.FindChild("Grid/Btn_Transfer").gameObject.SetActive(isClubManager);

            // The list panel holds four buttons for a manager and two for anyone else. Its width
            // and the grid offset are fixed layout values for each of those cases.
            detailBtnListTrans.GetComponent<UISprite>().width = isClubManager ? 600 : 310;
            detailBtnListTrans.FindChild("Grid").localPosition = isClubManager ? new Vector3(-528.3f, -33.8f, 0) : new Vector3(-253.8f, -33.8f, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {

        // Every row polls the same manager flag. The first row whose Update sees it clears it, so
        // each reply is handled once instead of once per row.
        if (clubDataManager.bClubMemberChallengeMsgReturn) {
            clubDataManager.bClubMemberChallengeMsgReturn = false;

            // Closes the block layer that Btn_Challenge opened.
            commonDataManager.CloseBlocklayer();

            if (clubDataManager.clubMemberChallengeErrorId == 0)
            {
                // A zero error ID means the challenge was accepted, and the scene is changed.
                EnterPVEScene(MainSceneUI.ClubMember_UI);
            }
            else {
                UnityHelp.ShowNoteUIByErrorID(this, (short)clubDataManager.clubMemberChallengeErrorId);
            }
        }

        // This handles the add-friend reply. isReceivedMsg is reset together with the reply flag.
        if (FriendManager.GetInstance().getRequestAddFriend)
        {
            FriendManager.GetInstance().getRequestAddFriend = false;
            FriendManager.GetInstance().isReceivedMsg = false;

            commonDataManager.CloseBlocklayer();

            if (FriendManager.GetInstance().requestAddFriendErrorId == 0)
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)10020);
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)FriendManager.GetInstance().requestAddFriendErrorId);
            }
        }

        // Shows a fixed note once the friend message has been sent.
        if (FriendManager.GetInstance().getSendMessageToFriend)
        {
            FriendManager.GetInstance().getSendMessageToFriend = false;

            commonDataManager.CloseBlocklayer();

            UnityHelp.ShowNoteUIByErrorID(this, (short)10022);
        }

    }

    IEnumerator AddFriendAndSendMessage()
    {
        // The friend cap comes from the team level-up row for the current group level. At or above
        // the cap, only a note is shown and no box opens.
        if (FriendManager.GetInstance().AllFriendInfo.Count >= StandardDataScript.GetInstance().GetTeamLvUpFormId((int)RoleManager.getInstance().GetGroupLv()).friends_toplimit)
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(27));
        }
        else
        {
            if (!AssetsManager.GetInstance().IsExistUIObjectAsset("FriendMessageBox"))
            {
                // The bundle is loaded only when the asset is not already cached. The yield waits
                // for that load to finish before the asset is read.
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FriendMessageBox", "sceneUI/MainUI/FriendMessageBox.unity3d", false));
            }
            GameObject FriendMessageBoxPrefab = AssetsManager.GetInstance().GetUIObject("FriendMessageBox");
            Transform msgBox = Instantiate(FriendMessageBoxPrefab.transform) as Transform;
            // The box is parented to the NGUI root so it draws over the whole UI. Position and
            // scale are reset after reparenting because the parent change alters the local values.
            msgBox.parent = NGUITools.GetRoot(this.gameObject).transform;
            msgBox.localPosition = new Vector3(-0, 0, 0);
            msgBox.localScale = new Vector3(1, 1, 1);

            FRIEND_INFO friendInfo = FriendManager.GetInstance().GetFriendInfoById(memberInfo.player_guid);
            // An existing friend gets the plain message box, and anyone else gets the friend
            // request box.
            if (friendInfo.friendBaseInfo.ID != 0)
            {
                msgBox.GetComponent<FriendMessageBoxUI>().Show(memberInfo.player_guid, FriendMessageBoxUI.FRIEND_MESSAGE_TYPE.SEND_NORMAL_MESSAGE);
                //发送消息
            }
            else {
                msgBox.GetComponent<FriendMessageBoxUI>().Show(memberInfo.player_guid,FriendMessageBoxUI.FRIEND_MESSAGE_TYPE.ADD_FRIEND_REQUEST);
            }
        }
        
        yield return null;
    }

    //跳转到试炼场
    private void EnterPVEScene(MainSceneUI _autoToShowUI = MainSceneUI.NULL_UI)
    {
        // This records which UI should show automatically, then loads LoadingSence with PVPScene
        // as the scene to load next.
        StandardDataScript.GetInstance().AutoToShowUI = _autoToShowUI;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        Application.LoadLevel("LoadingSence");
    }

}
