/*
 * A popup for one club legend mission that shows its opponent, progress toward the pass value, the
 * total and personal scores, and the NPC team's five player icons, and lets the player start a
 * challenge. Show takes the mission id and defers registration, InitUI and the mask setup to the
 * scale-in animation's completion callback. Scores and progress appear only when this mission is
 * the club's current selected mission; otherwise zeros are shown. Starting a challenge checks
 * remaining attempts, the current mission and the pass status in turn before sending the request.
 * Update polls the reply flag and loads the battle through the loading scene on success, and also
 * redraws progress when RoleManager flags a player-info refresh.
 */
using UnityEngine;
using System.Collections;

public class ClubLegendMissionChallengeUI : UIRootControl
{
	DataManager commonDataManager;				// 公共数据
	ClubDataManager clubDataManager;			// 工会数据
	
	/// <summary>
	/// Taken from Show's param by an unboxing cast, so callers must pass a boxed uint; null or
	/// another boxed type throws.
	/// </summary>
	uint missionId;								// 关卡id
	/// <summary>
	/// Loaded in InitUI and read later by Update and ButtonClick; it stays null until the animation
	/// callback has run.
	/// </summary>
	guild_legend_info legendInfo;				// 商业联赛信息
	
	public void Show (object param = null)
    {
		// 当前关卡ID
		missionId = (uint)param;
		
		// Assigned before the animation, because Update reads it every frame while the window is
		// active, whereas commonDataManager is only set inside InitUI.
		clubDataManager = ClubDataManager.GetInstance() as ClubDataManager;
		
		// 弹出框动画回调
		EventDelegate.Callback callback = 
				delegate () {
					// Registration and InitUI wait for the scale-in to finish, so buttons that use
					// commonDataManager or legendInfo depend on the callback having run.
					UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubLegendMissionChallengeUI);
					
					// 初始化界面
					InitUI();
					
					// The mask is dimmed to 0.6 alpha only after the window has finished scaling
					// in.
					this.transform.Find ("BG/Mask").GetComponent<UISprite>().alpha = 0.6f;
				};
		
		// 播放弹出框动画
		UnityHelp.PlayWindowScaleInAniamtion(this.gameObject, callback, null, UnityHelp.GetFitScreenScale());
	}
	
	// 初始化界面
	private void InitUI()
	{
		// 公共数据
		commonDataManager = GameObject.Find ("_SceneManager").GetComponent<DataManager>();
		
		// 找到当前关的信息
		legendInfo = StandardDataScript.GetInstance().GetClubLegendInfoByMissionId(missionId);
		
		// 第X战：挑战球队
		transform.FindChild("Title/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2260) + legendInfo.challenge_game_name;
		
		// 该战出战球队
		transform.FindChild("TeamInfo/Label").GetComponent<UILabel>().text = "[994f01]" + UnityHelp.GetTipsStringById(2362) + "[-]";
		
		// 底部信息
		Transform BottomInfo = base.transform.FindChild("BottomInfo");
		
		// 达标进度
		BottomInfo.FindChild("Progress/Label_Progress").GetComponent<UILabel>().text = "[994f01]" + UnityHelp.GetTipsStringById(2363) + "[-]";
		
		// 设置进度条
		float progress = (float)RoleManager.getInstance().ClubLegendTotalScore * 1f / (float)legendInfo.pass_value;
		// Progress is total score divided by pass_value; for example 300 of 1200 gives 0.25. A
		// mission other than the current selected one shows an empty bar.
		BottomInfo.FindChild("Progress").GetComponent<UIProgressBar>().value = 
						clubDataManager.clubLegend_curSelectMissionId == missionId ? progress : 0f;
		
		// 达标进度值
		BottomInfo.FindChild("Progress/Value_Progress").GetComponent<UILabel>().text = 
						(clubDataManager.clubLegend_curSelectMissionId == missionId ? RoleManager.getInstance().ClubLegendTotalScore : 0) + 
						"/" + legendInfo.pass_value;
		
		// 总积分
		BottomInfo.FindChild("Bg_TotalScore/Label_TotalScore").GetComponent<UILabel>().text = "[994f01]" + UnityHelp.GetTipsStringById(2364) + "[-]";
		// The total and personal score labels use the same current-mission test, so a non-current
		// mission displays 0 for both.
		BottomInfo.FindChild("Bg_TotalScore/Value_TotalScore").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + 
						(clubDataManager.clubLegend_curSelectMissionId == missionId ? RoleManager.getInstance().ClubLegendTotalScore : 0) + "[-]";
		
		// 我的积分
		BottomInfo.FindChild("Bg_MyScore/Label_MyScore").GetComponent<UILabel>().text = "[994f01]" + UnityHelp.GetTipsStringById(2365) + "[-]";
		BottomInfo.FindChild("Bg_MyScore/Value_MyScore").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + 
						(clubDataManager.clubLegend_curSelectMissionId == missionId ? RoleManager.getInstance().MyClubLegendScore : 0) + "[-]";
		
		// 奖品预览
		transform.FindChild ("Btn_GiftPreview/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(12050) + "[-]";
		
		// 开始挑战
		transform.FindChild ("Btn_StartChallenge/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2366) + "[-]";
		
		// 显示出战球队头像
		StartCoroutine(UpdateChallenTeamIcons());
	}
	
	// 显示出战球队头像
	private IEnumerator UpdateChallenTeamIcons()
    {
        // The ItemGoodsUI bundle is loaded only when not cached, and the yield waits for that
        // loading coroutine to finish before GetUIObject is called below.
        if(!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }

        // npc球队信息
        NPCTeamInformation npcTeamInfo = StandardDataScript.GetInstance().GetNpcteamFormId((int)legendInfo.npc_team_id);
        // npc球队id
        int[] npcTeamIdArray=new int[]{npcTeamInfo.pg_id,npcTeamInfo.sg_id,npcTeamInfo.sf_id,npcTeamInfo.pf_id,npcTeamInfo.c_id};

        var goodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        // One icon per entry in the five-element id array, in the order pg, sg, sf, pf, c.
        for (int i = 0; i < npcTeamIdArray.Length; i++)
        {
            Transform ins_goosUIPre = Instantiate(goodsUIPre.transform) as Transform;

            // The clone is parented to the team grid, then its local position and scale are reset
            // so it sits in the grid at unit size.
            ins_goosUIPre.parent = transform.FindChild("TeamInfo/Grid");
            ins_goosUIPre.localPosition = Vector3.zero;
            ins_goosUIPre.localScale = Vector3.one;
            ins_goosUIPre.gameObject.SetActive(true);

            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_id = (uint)npcTeamIdArray[i];
            goods.goods_type = 98;
            goods.goods_num = 1;
            ins_goosUIPre.GetComponent<ItemGoodsUI>().SetGoodsInfo(goods,false,transform);
        }

        // The grid is repositioned once, after all icons exist, so they are laid out together.
        transform.FindChild("TeamInfo/Grid").GetComponent<UIGrid>().Reposition();

        yield return null;
    }
	
	public void Hide ()
    {
		UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubLegendMissionChallengeUI);
		
        UnityHelp.PlayWindowScaleOutAnimation(this.gameObject);
	}
	
	void Update()
	{
		// 挑战状态返回
		if(clubDataManager.bClubLegendChallengeMsgReturn)
		{
			// The flag is cleared before handling so a single reply is processed only once.
			clubDataManager.bClubLegendChallengeMsgReturn = false;
			
			commonDataManager.CloseBlocklayer();
			// 挑战成功 跳转战斗
			if(clubDataManager.clubLegend_challengeMsgErrorId == 0)
			{
				
				// 进入战斗
				EnterPVEScene(MainSceneUI.ClubLegendProgress_UI); 
			}
			// 提示失败
			else
			{
				// On failure the window stays open and only the error note is shown.
				UnityHelp.ShowNoteUIByErrorID(this, (short)clubDataManager.clubLegend_challengeMsgErrorId);
			}	
		}
		
		// Only the progress bar and the progress label are redrawn here; the total and personal
		// score labels keep the values set in InitUI.
		if(RoleManager.getInstance().isRefreshPlayerInfo)
		{
			RoleManager.getInstance().isRefreshPlayerInfo = false;
			
			// 刷新界面
			Transform BottomInfo = base.transform.FindChild("BottomInfo");
			
			// 设置进度条
			float progress = (float)RoleManager.getInstance().ClubLegendTotalScore * 1f / (float)legendInfo.pass_value;
			BottomInfo.FindChild("Progress").GetComponent<UIProgressBar>().value = 
							clubDataManager.clubLegend_curSelectMissionId == missionId ? progress : 0f;
			
			// 达标进度值
			BottomInfo.FindChild("Progress/Value_Progress").GetComponent<UILabel>().text = 
							(clubDataManager.clubLegend_curSelectMissionId == missionId ? RoleManager.getInstance().ClubLegendTotalScore : 0) + 
							"/" + legendInfo.pass_value;
		}
	}
	
	// 跳转挑战界面
    private void EnterPVEScene(MainSceneUI _autoToShowUI = MainSceneUI.NULL_UI)
    {
        // The UI to show is recorded on StandardDataScript, PVPScene is set as the target name,
        // and then the LoadingSence scene is loaded.
        StandardDataScript.GetInstance().AutoToShowUI = _autoToShowUI;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        Application.LoadLevel("LoadingSence");
    }
	
	public override void ButtonClick(string btnName)
    {
		base.ButtonClick(btnName);
        switch (btnName)
        {
			// 关闭界面按钮
			case "Btn_Close":
				Hide();
			break;
			// 奖品预览
			case "Btn_GiftPreview":
				{
					// The mission id is passed on to the gift preview, which unboxes it as a uint.
					commonDataManager.OpenFunctionUI("ClubLegendMissionGiftUI", missionId);
				}
				break;
			// 开始挑战
			case "Btn_StartChallenge":
				{
					// 挑战次数不足，直接提示
					if(RoleManager.getInstance().ClubLegendRestChallengeTiems <= 0)
					{
						// The prompt shows today's remaining purchases, and the break skips the
						// other checks; confirming it is handled in PromptBoxResponse under the
						// same tag.
						UnityHelp.ShowPromptBoxByErrorID(this, 2382,2382,
							new string[]{MainBuyManager.GetInstance().GetBuyLeftTimes(moneyType.CLUB_LEGEND_CHALLENGE_TIMES_BUY_NUM).ToString()});
						break;
					}
					
					// 挑战的最新关卡
					if(missionId != clubDataManager.clubLegend_curSelectMissionId)
					{
						UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(2377));
					}
					// 已经达标
					else if(RoleManager.getInstance().ClubLegendTotalScore >= legendInfo.pass_value)
					{
						// Reached when the total score meets the pass value, e.g. 1200 against
						// 1200, so no request is sent.
						UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(2379));
					}
					// 发送挑战
					else
					{
						commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, "");
						// The challenge is identified by the mission's NPC team id; the reply is
						// read through bClubLegendChallengeMsgReturn in Update.
						clubDataManager.RequestClubLegendChallenge(legendInfo.npc_team_id);
					}
				}
				break;
        }
	}
	
	// 弹框回调
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        base.PromptBoxResponse(msgTag, resultTag);
		
		switch(msgTag)
		{
			// 挑战次数不足，直接提示
			case 2382:
				{
					// Any answer other than confirm leaves the switch without opening the purchase
					// window.
					if(resultTag != PROMPTBOXTAG.DETERMINE)
					{
						break;
					}
					
					commonDataManager.OpenFunctionUI("BuyClubLegendTimesUI", null);
				}
				break;
		}
    }
}
