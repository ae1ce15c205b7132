/*
 * A popup that shows the player's club summary and lets them leave the club, or dissolve it when
 * they manage it. Show plays the scale-in animation, fills the labels through InitUI and registers
 * the window with UIPageManager; Hide removes it again. The leave button compares the club's
 * manager guid with the current team id and opens a confirm prompt tagged 2254 or 2252.
 * PromptBoxResponse answers a confirmed prompt by opening a block layer, sending
 * RequestClubOperation with DISSOLVE_CLUB or LEAVE_CLUB, and hiding the window. Both managers are
 * assigned only in InitUI, so Show must run before any button or prompt is handled.
 */
using UnityEngine;
public class ClubLeaveUI : UIRootControl
{
    /// <summary>
    /// Assigned in InitUI rather than Awake, so both stay null until the first Show.
    /// </summary>
    DataManager commonDataManager;
    ClubDataManager clubDataManager;
	
	void InitUI()
	{
		clubDataManager = ClubDataManager.GetInstance() as ClubDataManager;
		commonDataManager = GameObject.Find ("_SceneManager").GetComponent<DataManager>();
		
		// InitUI reads this once; the click and prompt handlers call GetMyClubInfo again so they
		// act on the latest club data.
		GC_Club_Info curClubInfo = clubDataManager.GetMyClubInfo();
		
		// 设置名称
		this.transform.FindChild ("Lb_Title").GetComponent<UILabel>().text = curClubInfo.club_name;
		
		// 设置等级
		this.transform.FindChild ("Sp_Lv/Label").GetComponent<UILabel>().text = RoleManager.getInstance().MyClubLv.ToString();
		
		// 设置会长
		this.transform.FindChild ("Sp_ManagerName/Label_Title").GetComponent<UILabel>().text = "[eae2d3]" + UnityHelp.GetTipsStringById(2190) + "[-]";
		this.transform.FindChild ("Sp_ManagerName/Label_Value").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + curClubInfo.club_manager_name + "[-]";
		
		// 设置成员
		this.transform.FindChild ("Sp_MemberNum/Label_Title").GetComponent<UILabel>().text = "[eae2d3]" + UnityHelp.GetTipsStringById(2192) + "[-]";
		
		// The member cap comes from the static level-up row for the current club level; for
		// example 12 members and a members_toplimit of 30 display as "12/30".
		club_lvup_info club_lvup_info = StandardDataScript.GetInstance().GetClubLvUpInfoByLv(RoleManager.getInstance().MyClubLv);
		
		this.transform.FindChild ("Sp_MemberNum/Label_Value").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + curClubInfo.club_member_num + 
																						"/" + club_lvup_info.members_toplimit + "[-]";
		
		// 设置实力
		this.transform.FindChild ("Sp_Strength/Label_Title").GetComponent<UILabel>().text = "[eae2d3]" + UnityHelp.GetTipsStringById(16001) + "[-]";
		this.transform.FindChild ("Sp_Strength/Label_Value").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + curClubInfo.club_strength + "[-]";
		
		// 设置按钮文字
		if((long)curClubInfo.club_manager_guid == RoleManager.getInstance().GetCurTeamID())
		{
			// The current team id equals the manager guid, so the player manages the club and the
			// button shows a different tip text than for ordinary members.
			this.transform.FindChild ("Btn_LeaveClub/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK+UnityHelp.GetTipsStringById(2198) + "[-]";
		}
		else
		{
			this.transform.FindChild ("Btn_LeaveClub/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK+UnityHelp.GetTipsStringById(2197) + "[-]";
		}
	}

	// Use this for initialization
	public void Show (object param = null)
    {
        // The animation is started before InitUI, but both run in the same call, so the labels are
        // filled before the window is seen.
        UnityHelp.PlayWindowScaleInAniamtion(this.gameObject);
		
		InitUI();
				
		// Each Show adds the window to CurShowUIList and each Hide removes it, so every Show
		// should be paired with a Hide.
		UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubLeaveUI);
	}
	
	public void Hide ()
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubLeaveUI);
        UnityHelp.PlayWindowScaleOutAnimation(this.gameObject);
	}
	
	 public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
		case "Btn_LeaveClub":
			// The manager check is repeated at click time; the chosen tag, 2254 or 2252, comes
			// back to PromptBoxResponse as msgTag and decides which operation is sent.
			if((long)clubDataManager.GetMyClubInfo().club_manager_guid == RoleManager.getInstance().GetCurTeamID())
			{
				//解散工会
				UnityHelp.ShowPromptBoxByErrorID(this,(short)2254,(short)2254,new string[]{clubDataManager.GetMyClubInfo().club_name});
			}
			else
			{
				//退出工会
				UnityHelp.ShowPromptBoxByErrorID(this,(short)2252,(short)2252,new string[]{clubDataManager.GetMyClubInfo().club_name});
			}
			
			break;
		// Tapping the mask or the close button both dismiss the panel without any request.
		case "Mask":
		case "Btn_CloseLeavePanel":
			this.Hide();
			break;
		}
	}
	
	 public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        base.PromptBoxResponse(msgTag, resultTag);
		switch (msgTag)
        {
		case 2254:
			// Only a confirm sends the request; any other answer leaves the panel open.
			if(resultTag == PROMPTBOXTAG.DETERMINE)
			{
				//解散工会
				commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, "");
				// The request carries the current team id and the player's own club guid, with an
				// empty string and 0 for the remaining arguments.
				clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.DISSOLVE_CLUB,
													(ulong)RoleManager.getInstance().GetCurTeamID(),
													clubDataManager.GetMyClubInfo().club_guid,"",(ulong)0);
				// The panel hides right after sending; this class has no Update, so closing the
				// block layer opened above happens elsewhere.
				this.Hide();
			}
			break;
		case 2252:
			if(resultTag == PROMPTBOXTAG.DETERMINE)
			{
				//退出工会
				commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, "");
				clubDataManager.RequestClubOperation(ClubDataManager.ClubOperationFlag.LEAVE_CLUB,
													(ulong)RoleManager.getInstance().GetCurTeamID(),
													clubDataManager.GetMyClubInfo().club_guid,"",(ulong)0);
				this.Hide();
			}
			break;
		}
    }
}
