/*
 * Drives the club hub screen: a name and level header plus buttons that open club sub-screens
 * through DataManager.OpenFunctionUI. Show hides other pages, registers this one with
 * UIPageManager and calls InitUI, which caches the managers that ButtonClick and Update rely on.
 * Every button first requires a nonzero club guid, and the shop and competition buttons also check
 * the current club level's table entry. Update handles club operation replies shared through
 * ClubDataManager; after a dissolve or leave it opens the main window and closes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClubMainUI : UIRootControl
{
    private DataManager commonDataManager;

    private ClubDataManager clubDataManager;

    public ClubMainUI()
    {
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        // Looked up on every click, even when the player has no club; only the shop and
        // competition branches read it.
        club_lvup_info clubLvUpInfoByLv = StandardDataScript.GetInstance().GetClubLvUpInfoByLv(RoleManager.getInstance().MyClubLv);
        if (this.clubDataManager.GetMyClubInfo().club_guid != 0)
        {
            string str = btnName;
            if (str == "Btn_ShoppingMall")
            {
                // The shop opens only when the current level's entry has is_shop_unlocked equal to
                // 1; otherwise a note names the level that unlocks it.
                if (clubLvUpInfoByLv.is_shop_unlocked != 1)
                {
                    List<club_lvup_info> clubLvUpInfoList = StandardDataScript.GetInstance().GetClubLvUpInfoList();
                    // Default when no entry unlocks the shop: the guild_lv of the list's last
                    // entry.
                    int num = Convert.ToInt32(clubLvUpInfoList[clubLvUpInfoList.Count - 1].guild_lv);
                    int num1 = 0;
                    while (num1 < clubLvUpInfoList.Count)
                    {
                        if (clubLvUpInfoList[num1].is_shop_unlocked != 1)
                        {
                            num1++;
                        }
                        else
                        {
                            // A match at index num1 reports num1 + 1. Example: entries at indexes
                            // 0 and 1 locked and index 2 unlocked gives 3.
                            num = num1 + 1;
                            break;
                        }
                    }
                    UnityHelp.ShowNoteUIByMsg(this, string.Concat(UnityHelp.GetTipsStringById(2268), string.Format(UnityHelp.GetTipsStringById(2018), num)), null, 2f, true, false);
                }
                else
                {
                    this.commonDataManager.OpenFunctionUI("ClubShoppingCityUI", null, null, null, null, null);
                }
            }
            else if (str == "Btn_Member")
            {
                // The member list opens on formal members.
                this.commonDataManager.OpenFunctionUI("ClubMemberUI", ClubDataManager.ClubMemberType.FORMAL_MEMBER, null, null, null, null);
            }
            else if (str == "Btn_Competition")
            {
                uint num2 = StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(6002).parameter_value;
                // guild_lv is compared with the required level from parameter 6002; a lower
                // club level shows the note instead of opening the screen.
                if (Convert.ToInt32(clubLvUpInfoByLv.guild_lv) < num2)
                {
                    object tipsStringById = UnityHelp.GetTipsStringById(2272);
                    uint num3 = num2;
                    UnityHelp.ShowNoteUIByMsg(this, string.Concat(tipsStringById, string.Format(UnityHelp.GetTipsStringById(2018), num3)), null, 2f, true, false);
                }
                else
                {
                    this.commonDataManager.OpenFunctionUI("ClubLegendMissionProgressUI", null, null, null, null, null);
                }
            }
            else if (str == "Btn_Club")
            {
                this.commonDataManager.OpenFunctionUI("ClubLobbyUI", null, null, null, null, null);
            }
            else if (str == "Btn_Mission")
            {
            }
            else if (str == "Btn_Train")
            {
            }
            else if (str == "Btn_Sponsor")
            {
            }
            else if (str == "Btn_Chat")
            {
                // Chat opens on the union channel.
                this.commonDataManager.OpenFunctionUI("ChatSystemUI", ChatSystemUI.ChannelType.CHANNEL_UNION, null, null, null, null);
            }
            else if (str == "Btn_Rank")
            {
                this.commonDataManager.OpenFunctionUI("ClubRankUI", null, null, null, null, null);
            }
            else if (str == "Btn_ActiveEvent")
            {
                // The active-event button only shows note 1032.
                UnityHelp.ShowNoteUIByErrorID(this, (short)1032, null, null, 2f, true, false);
            }
            else if (str == "Sp_ClubName")
            {
                // Clicking the club name header opens ClubLeaveUI.
                this.commonDataManager.OpenFunctionUI("ClubLeaveUI", null, null, null, null, null);
            }
        }
        else
        {
            // With a club guid of 0, every button, including those with empty branches, only shows
            // note 2314.
            UnityHelp.ShowNoteUIByErrorID(this, (short)2314, null, null, 2f, true, false);
        }
    }

    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(this.Hide);
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubMainUI);
        // Releases the two club atlases by UI name before the page object is destroyed.
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("ClubMainUIAtlas");
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("ClubMainBgUIAtlas");
        base.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private void InitUI()
    {
        this.commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        this.clubDataManager = ClubDataManager.GetInstance();
        this.transform.FindChild("Sp_ClubName/Label").GetComponent<UILabel>().text = this.clubDataManager.GetMyClubInfo().club_name;
        this.transform.FindChild("Sp_ClubName/Sp_Lv/Label").GetComponent<UILabel>().text = RoleManager.getInstance().MyClubLv.ToString();
    }

    public void Show(object param = null)
    {
        // HideUiPages runs before Hide is subscribed to OnUIPageHide and before this page joins
        // CurShowUIList.
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(this.Hide);
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubMainUI);
        // InitUI must run before the first Update or click, since both use the managers it caches.
        this.InitUI();
        base.gameObject.SetActive(true);
    }

    private void Update()
    {
        // While ClubMemberUI is in the shown list, the reply flag is left set and untouched here;
        // it is handled once that page leaves the list.
        if (this.clubDataManager.bClubOperationMsgReturn && !UIPageManager.GetInstance().CurShowUIList.Contains(GameSceneUI.ClubMemberUI))
        {
            // Cleared first so each reply is handled once; CloseBlocklayer ends the block layer
            // opened for the request.
            this.clubDataManager.bClubOperationMsgReturn = false;
            this.commonDataManager.CloseBlocklayer();
            if (this.clubDataManager.clubOperationErrorId != 0)
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)this.clubDataManager.clubOperationErrorId, null, null, 2f, true, false);
            }
            else
            {
                ClubDataManager.ClubOperationFlag clubOperationFlag = this.clubDataManager.curClubOperationFlag;
                if (clubOperationFlag == ClubDataManager.ClubOperationFlag.DISSOLVE_CLUB)
                {
                    // Dissolving or leaving returns to the main window and closes the hub, since
                    // the player no longer has a club to show.
                    // the reply's club name: the dissolved club has already left the club list
                    UnityHelp.ShowNoteUIByErrorID(this, (short)2255, new string[] { this.clubDataManager.clubBaseOperationResult.clubName }, null, 2f, true, false);
                    this.commonDataManager.OpenFunctionUI("MainWindowUI", null, null, null, null, null);
                    this.Hide();
                }
                else if (clubOperationFlag == ClubDataManager.ClubOperationFlag.LEAVE_CLUB)
                {
                    // For a leave, the club name is looked up in ClubDataManager by the guid in
                    // the reply.
                    UnityHelp.ShowNoteUIByErrorID(this, (short)2253, new string[] { this.clubDataManager.GetClubInfoByClubGUID(this.clubDataManager.clubBaseOperationResult.clubGUID).club_name }, null, 2f, true, false);
                    this.commonDataManager.OpenFunctionUI("MainWindowUI", null, null, null, null, null);
                    this.Hide();
                }
            }
        }
        // The level label refreshes only when this hub is the only open page; otherwise the flag
        // stays set for another page, such as ClubLobbyUI, to consume.
        if (RoleManager.getInstance().isRefreshPlayerInfo && UIPageManager.GetInstance().IsOnlyPageOpenedByName(GameSceneUI.ClubMainUI))
        {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            this.transform.FindChild("Sp_ClubName/Sp_Lv/Label").GetComponent<UILabel>().text = RoleManager.getInstance().MyClubLv.ToString();
        }
    }
}
