/*
 * Shows an opponent's details panel from a ChallengeManager.PlayerInfo: name, level, strength,
 * rank drawn as digit sprites, and five team head icons. The icons come from the NPC team table or
 * from the member ids, depending on npc_flag. Show activates the panel and Btn_Close hides it.
 */
using UnityEngine;

public class ChallengePlayerInfoUI : UIRootControl {
    public UILabel m_lbName;
    public UILabel m_lbLv;
    public UILabel m_lbStrenth;
	#region 对手情报
	public void Show(ChallengeManager.PlayerInfo playerInfo) {
        m_lbName.text = playerInfo.name;
        m_lbLv.text = playerInfo.level.ToString();
	    transform.FindChild("Rank/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18007);
	    Vector3 position = new Vector3(-28.5f, 0, 0);
		// Reset first; the loop below then sets the group's offset.
		transform.FindChild("Rank/RankNum").localPosition = new Vector3(0, 0, 0);
		// Digits go least significant first into Rank_0..Rank_4, each shown digit moving the group
		// 8.5 to the right. Example: rank 123 gives N_3, N_2, N_1 in slots 0–2, hides slots 3 and
		// 4, and ends at x = -28.5 + 3 × 8.5 = -3. Rank 0 shows no digits, and only the lowest
		// five digits of larger ranks appear. Dividing playerInfo.rank changes only this method's
		// copy of the struct.
		for (int i = 0; i < 5; i++)
		{
			GameObject Rank = transform.FindChild("Rank/RankNum/Rank_"+i).gameObject;

			if(playerInfo.rank >0)
			{
                Rank.SetActive(true);
			    Rank.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                Rank.GetComponent<UISprite>().spriteName = "N_" + (playerInfo.rank%10);
				playerInfo.rank /= 10;
				position.x += 8.5f;
			}
			else
            Rank.SetActive(false);
            // Position is set on every pass, even for hidden digits, so the group ends at the
            // accumulated offset.
            transform.FindChild("Rank/RankNum").localPosition = position;
		}
	    transform.FindChild("Strenth/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(16001);
	    m_lbStrenth.text = playerInfo.strenth.ToString();
		
		gameObject.SetActive(true);
	    transform.FindChild("TeamArray/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18016);
		#region 对手的英雄
		// NPC teams take their five icons from the team record's pg_id, sg_id, sf_id, pf_id and
		// c_id, in that order into Icon_0..Icon_4; a flag that is neither NPC nor PLAYER leaves
		// the icons as they were.
		if (playerInfo.npc_flag == (ushort)PVP_BOT_TYPE.PVP_BOT_TYPE_NPC) {
			NPCTeamInformation teamInfo = StandardDataScript.GetInstance().GetNpcteamFormId((int)playerInfo.id);
			NPCPlayerInfo pginfo1 = StandardDataScript.GetInstance().GetNpcInfoByID((short)teamInfo.pg_id);
			transform.FindChild("TeamArray/Icon_0").GetComponent<HeadIconUI>().Show((int)pginfo1.quality, pginfo1.head_img_id);
			
			NPCPlayerInfo pginfo2 = StandardDataScript.GetInstance().GetNpcInfoByID((short)teamInfo.sg_id);
			transform.FindChild("TeamArray/Icon_1").GetComponent<HeadIconUI>().Show((int)pginfo2.quality, pginfo2.head_img_id);
			
            NPCPlayerInfo pginfo3 = StandardDataScript.GetInstance().GetNpcInfoByID((short)teamInfo.sf_id);
            transform.FindChild("TeamArray/Icon_2").GetComponent<HeadIconUI>().Show((int)pginfo3.quality, pginfo3.head_img_id);
			
            NPCPlayerInfo pginfo4 = StandardDataScript.GetInstance().GetNpcInfoByID((short)teamInfo.pf_id);
            transform.FindChild("TeamArray/Icon_3").GetComponent<HeadIconUI>().Show((int)pginfo4.quality, pginfo4.head_img_id);
			
            NPCPlayerInfo pginfo5 = StandardDataScript.GetInstance().GetNpcInfoByID((short)teamInfo.c_id);
            transform.FindChild("TeamArray/Icon_4").GetComponent<HeadIconUI>().Show((int)pginfo5.quality, pginfo5.head_img_id);
		}
		else if (playerInfo.npc_flag == (ushort)PVP_BOT_TYPE.PVP_BOT_TYPE_PLAYER)
		{
			for (int i = 0; i < playerInfo.member.Length && i < 5; i++)
			{
                PlayerInfoBase playerbaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerInfo.member[i]);
				transform.FindChild("TeamArray/Icon_"+i).GetComponent<HeadIconUI>().Show((int)playerbaseInfo.quality, playerbaseInfo.head_img_id);
			}	
		}
		#endregion
	}
	#endregion



    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            // Only hides the panel; the next Show fills it again.
            case "Btn_Close":gameObject.SetActive(false);
				break;
		}
    }
}
