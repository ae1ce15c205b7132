/*
 * Shows a challenge opponent's profile in a popup. Show stores the player data and plays the
 * scale-in animation; when it ends, InitUI fills name, VIP, level, team strength, rank digits and
 * five team head icons, then the mask alpha is set to 0.95. Hide plays the scale-out with the same
 * mask.
 */
using UnityEngine;

public class PlayerInfoUI : UIRootControl
{
    private ChallengeManager.PlayerInfo playerInfo;

    public void Show(ChallengeManager.PlayerInfo _playerInfo)
    {
        playerInfo = _playerInfo;
        UISprite maskSprite = transform.Find("BG/Mask").GetComponent<UISprite>();
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, delegate(){
            InitUI();
            maskSprite.alpha = 0.95f;
        }, maskSprite);
    }

    private void InitUI()
    {
        transform.FindChild("Top/Lb_Name").GetComponent<UILabel>().text = playerInfo.name;
        transform.FindChild("Top/VIP/Lb_VIP").GetComponent<UILabel>().text = playerInfo.vipLevel.ToString();
        UnityHelp.SetVipIcon((ushort)playerInfo.vipLevel, transform.FindChild("Top/VIP").GetComponent<UISprite>());
        transform.FindChild("Top/Level/Lb_Level").GetComponent<UILabel>().text = playerInfo.level.ToString();

        transform.FindChild("Top/TeamStrenth/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26019);
        transform.FindChild("Top/TeamStrenth/Title/Lb_Value").GetComponent<UILabel>().text = playerInfo.strenth.ToString();

        transform.FindChild("Rank/Title/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18007);
        // Digits are 8.5 apart; the offset starts at half of 57 to the left and grows by 8.5 for
        // each shown digit, and the digit row is placed at that offset so the shown digits stay centred.
        Vector3 numOffset = new Vector3(-28.5f, 0, 0);//背景宽度57
        transform.FindChild("Rank/RankNum").localPosition = new Vector3(0, 0, 0);
        // Rank 123 gives Rank_0 N_3, Rank_1 N_2 and Rank_2 N_1, hides Rank_3 and Rank_4, and moves
        // the row to -28.5 + 3 × 8.5 = -3. Digits fill lowest first, so at most the last five
        // show. A rank of 0 or less hides all five and leaves the offset at -28.5.
        for (int i = 0; i < 5; i++)
        {
            GameObject numSprite = transform.FindChild("Rank/RankNum/Rank_" + i).gameObject;
            if (playerInfo.rank > 0)
            {
                numSprite.SetActive(true);
                numSprite.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                numSprite.GetComponent<UISprite>().spriteName = "N_" + playerInfo.rank % 10;
                // This divides the stored playerInfo.rank itself, so after the loop it no longer
                // holds the original rank.
                playerInfo.rank /= 10;
                numOffset.x += 8.5f;
            }
            else
            {
                numSprite.SetActive(false);
            }
            transform.FindChild("Rank/RankNum").localPosition = numOffset;

            
        }

        transform.FindChild("TeamArray/Sprite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18016);
        // npc_flag 1 reads the five positions from the NPC team row for this ID, and 0 uses the
        // member array. Any other value sets no icons.
        if (playerInfo.npc_flag == 1)
        {
            NPCTeamInformation npcTeam = StandardDataScript.GetInstance().GetNpcteamFormId((int)playerInfo.id);//取NPCID
            NPCPlayerInfo npcInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.pg_id);
            transform.FindChild("TeamArray/Icon_0").GetComponent<HeadIconUI>().Show(npcInfo.quality, npcInfo.head_img_id);
            npcInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.sg_id);
            transform.FindChild("TeamArray/Icon_1").GetComponent<HeadIconUI>().Show(npcInfo.quality, npcInfo.head_img_id);
            npcInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.sf_id);
            transform.FindChild("TeamArray/Icon_2").GetComponent<HeadIconUI>().Show(npcInfo.quality, npcInfo.head_img_id);
            npcInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.pf_id);
            transform.FindChild("TeamArray/Icon_3").GetComponent<HeadIconUI>().Show(npcInfo.quality, npcInfo.head_img_id);
            npcInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.c_id);
            transform.FindChild("TeamArray/Icon_4").GetComponent<HeadIconUI>().Show(npcInfo.quality, npcInfo.head_img_id);
        }
        else if (playerInfo.npc_flag == 0)
        {
            // At most five members are shown, one per icon slot. Slots past the member count are
            // not set here.
            for (int i = 0; i < playerInfo.member.Length && i < 5; i++)
            {
                PlayerInfoBase playerBaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerInfo.member[i]);
                transform.FindChild("TeamArray/Icon_" + i).GetComponent<HeadIconUI>().Show(playerBaseInfo.quality, playerBaseInfo.head_img_id);
            }
        }
    }

    public void Hide()
    {
        // Passes no completion callback, so nothing further runs here once the animation ends.
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, null, transform.Find("BG/Mask").GetComponent<UISprite>());
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":
                Hide();
                break;
        }
    }
}
