/*
 * Fills one rank row from a player record. It marks the player's own row, uses a framed icon for
 * ranks up to 3 and a number label otherwise, and shows level, name and strength. Clicking the row
 * passes the record to the ChallengeUI on the stored parent.
 */
using UnityEngine;

public class RankListItemUI : UIRootControl 
{  //排行榜的每一行
    public ChallengeManager.PlayerInfo playerInfo; 
    public Transform trans_parent;
    public void Init(ChallengeManager.PlayerInfo info, Transform parent)
    {
        trans_parent = parent;
        playerInfo = info;
        // The flag is set in both branches, so a reused row never keeps a stale self marker.
        if (playerInfo.id == RoleManager.getInstance().GetCurTeamID())
        {
            transform.FindChild("Info/SelfFlag").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("Info/SelfFlag").gameObject.SetActive(false);
        }
        string index = playerInfo.rank.ToString();
        // Any rank of 3 or less takes this branch, including 0 or a negative value. For example,
        // rank 2 gives the sprites "Frame_2" and "rank_2".
        if (playerInfo.rank <= 3)
        {
            transform.FindChild("Info/Top3").gameObject.SetActive(true);
            transform.FindChild("Info/RankIcon").gameObject.SetActive(false);
            transform.FindChild("Info/Top3").GetComponent<UISprite>().spriteName = "Frame_" + index;
            transform.FindChild("Info/Top3/Icon").GetComponent<UISprite>().spriteName = "rank_" + index;
            transform.FindChild("Info/Top3/Icon").GetComponent<DynamicLoadResources>().enabled = false;
        }
        else
        {
            transform.FindChild("Info/Top3").gameObject.SetActive(false);
            transform.FindChild("Info/RankIcon").gameObject.SetActive(true);
            transform.FindChild("Info/RankIcon/Label").GetComponent<UILabel>().text = index;
        }
        transform.FindChild("Info/Lv/Num").GetComponent<UILabel>().text = playerInfo.level.ToString();
        transform.FindChild("Info/TeamName").GetComponent<UILabel>().text = playerInfo.name;
        transform.FindChild("Info/TeamStrenth").gameObject.SetActive(true);
        transform.FindChild("Info/TeamStrenth/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26019);
        transform.FindChild("Info/TeamStrenth/Num").GetComponent<UILabel>().text = playerInfo.strenth.ToString();
    }


    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            // This matches the default name Unity gives instantiated copies of the prefab, since
            // RankBoardUI does not rename its rows. trans_parent must carry a ChallengeUI.
            case "RankListItemUI(Clone)":
            trans_parent.GetComponent<ChallengeUI>().ShowPlayerInfo(playerInfo);
            break;
        }
    }
}
