/*
 * Drives one row of the challenge opponent list. Init fills the row from a PlayerInfo, clicking
 * the row asks the parent ChallengeUI to show details, and clicking the challenge button checks
 * energy and sends the challenge request through ChallengeManager. A button sprite of
 * pro_Challenge02, set by EnableBtn(false), switches that click to the parent's restore action
 * instead.
 */
using UnityEngine;

public class ChallengePlayerUI : UIRootControl
{
    PVPManager PVPMgrIns;
    //挑战列表条目数据
    public ChallengeManager.PlayerInfo playerInfo;
    public Transform trans_parent;
    public UISprite sp_rank_123;  //排名前三
    public UISprite sp_rank;      //排名大于三
    public Transform trans_rank;
    public Transform trans_challengeBtn;
    public UILabel lb_Lv;
    public UILabel lb_name;
    public UILabel lb_strenth;
	#region 挑战按钮
    //挑战列表初始化
	public void Init(ChallengeManager.PlayerInfo info, Transform parent) 
	{
        PVPMgrIns = PVPManager.GetInstance();
        trans_parent = parent;
        //获取对手情报
        playerInfo = info;
        //获取排名
        if (playerInfo.rank > 3)
        {
            // Ranks above 3 are drawn as digit sprites by ShowRank and the top-three sprite is
            // hidden.
            sp_rank_123.gameObject.SetActive(false);
            trans_rank.gameObject.SetActive(true);
            ShowRank(playerInfo.rank);
            sp_rank.gameObject.SetActive(true);
            
        }
        else
        {
            // Any rank of 3 or below, 0 included, uses the single sprite named "rank_" plus the
            // rank, such as rank_2.
            sp_rank_123.gameObject.SetActive(true);
            trans_rank.gameObject.SetActive(false);
            sp_rank.gameObject.SetActive(false);
            sp_rank_123.atlas = AtlasManager.GetInstance().GetAtlas("ChallengeCompetitionUIAtlas");
            sp_rank_123.spriteName = "rank_" + playerInfo.rank;
        }
        lb_Lv.text = info.level.ToString();
        lb_name.text = playerInfo.name;
        lb_strenth.text = info.strenth.ToString();
	}
    //设置挑战排名图片
    private void ShowRank(uint rank)
    {
        // Same digit layout as the details panel but starting at -42.5; rank 45 shows N_5 and N_4
        // and gives x = -42.5 + 17 = -25.5. The offset is added to trans_rank's current position
        // rather than assigned, so it is relative to where the transform sits when this is called.
        Vector3 position = new Vector3(-42.5f, 0, 0);

        for (int i = 0; i < 5; i++)
        {
            if (rank > 0)
            {
                trans_rank.FindChild("Rank_" + i).GetComponent<UISprite>().GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                trans_rank.FindChild("Rank_" + i).GetComponent<UISprite>().spriteName = "N_" + (rank % 10);
                rank /= 10;
                trans_rank.FindChild("Rank_" + i).gameObject.SetActive(true);
                position.x += 8.5f;
            }
            else
                trans_rank.FindChild("Rank_" + i).gameObject.SetActive(false);
        }

        trans_rank.localPosition += position;
    }

    //发送攻击请求
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            //点击按钮
            case "Btn_Challenge":
                //--直接回战
                if (trans_challengeBtn.GetComponent<UISprite>().spriteName == "pro_Challenge02")
                {
                    // Returns early, so a row marked by EnableBtn(false) does no energy check and
                    // sends no new request.
                    trans_parent.GetComponent<ChallengeUI>().ButtonClick("Btn_Restore", null);
                    return;
                }
                // A challenge needs at least 10 energy. Below that, prompt box tag 30 offers to
                // buy energy, showing the cost of one purchase and the energy times value, and the
                // answer arrives in PromptBoxResponse.
                if (RoleManager.getInstance().GetPlayerEnergy() < 10) 
                {
                    string[] para = new string[2] { MainBuyManager.GetInstance().GetCostNumByType(moneyType.ENERGY, 1).ToString(), RoleManager.getInstance().GetPlayerEnergyTimes().ToString() };
                    UnityHelp.ShowPromptBoxByErrorID(this, 30, 30, para, null, PROMPTBOXTYPE.ONLY_CLOSE, -1, -1, string.Empty, string.Empty, string.Empty, 0);
                    return;
                }
                //开始新手引导
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                //开启阻挡页面
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(base.gameObject).transform, UnityHelp.GetTipsStringById(138), 1f, 100);
                //保存启动战斗之前的用户信息
                PVPMgrIns.PerLevel = (ushort)RoleManager.getInstance().GetGroupLv();
                PVPMgrIns.PerExp = RoleManager.getInstance().GetGroupExp();
                //发送pve请求
                ChallengeManager.GetInstance().SendRequestChallenge(playerInfo.id, (ushort)playerInfo.npc_flag, playerInfo.rank);
                break;
            //对手列表条目
            case "ChallengePlayerItem":
                trans_parent.GetComponent<ChallengeUI>().ShowPlayerInfo(playerInfo);
                break;
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
	{
		switch (msgTag)
		{
            // Tag 30 matches the low-energy prompt from ButtonClick. Only the confirm answer acts,
            // and the purchase is sent only when CheckAndSendBuyPack returns true, with a block
            // layer opened first.
            case 30:
                switch(resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        {
                            //优先扣钻
                            if (MainBuyManager.GetInstance().CheckAndSendBuyPack(moneyType.ENERGY, 1))
                            {//如果成功
                                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(base.gameObject).transform, string.Empty, 1f, 100);
                                //发送请求
                                MainBuyManager.GetInstance().SendBuyPack(moneyType.ENERGY, 1);
                            }
                        }break;   
                }
                break;
		}
	}

    //设置挑战按钮状态
	public void EnableBtn(bool isEnable) 
	{
        // Disabling changes only the sprite and leaves the collider as it is, so clicks still
        // reach ButtonClick, which reads the sprite name to route them to restore; enabling also
        // turns the collider on.
        if (isEnable)
        {
            trans_challengeBtn.GetComponent<UISprite>().spriteName = "pro_Challenge01";
            trans_challengeBtn.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            trans_challengeBtn.GetComponent<UISprite>().spriteName = "pro_Challenge02";
        }
	}
	#endregion
}
