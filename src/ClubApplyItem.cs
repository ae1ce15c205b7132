/*
 * Fills one row of the club application list from a GC_Club_Info. SetItemInfo keeps the info so
 * that a later click can read it. It writes the rank, the name with its member count against the
 * level's cap, the manager, the level and the strength, then sets Btn_Apply's state from
 * ClubDataManager's shared membership and application state. Rows must be rebuilt to show a change
 * in that state.
 */
using UnityEngine;

public class ClubApplyItem : UIRootControl
{

    public GC_Club_Info clubInfo;

    /// <summary>
    /// 根据俱乐部信息设置俱乐部条目内容
    /// </summary>
    /// <param name="info"></param>
    public void SetItemInfo(GC_Club_Info info, int order)
    {
        this.clubInfo = info;
        club_lvup_info levelUpInfo = StandardDataScript.GetInstance().GetClubLvUpInfoByLv(info.club_level);
        // The rank offset is 0 for orders below 9 and -6 from 9 on: order 8 gives 0 and order 12
        // gives -6.
        int labelLeft = 0;
        if (order < 9)
        {
            labelLeft = 0;
        }
        else
        {
            labelLeft = -6;
        }
        UnityHelp.CreateNumSpriteByValue(this.transform.FindChild("Sp_Rank"), "NAtlas", "rank_", order, "N_", 22, 22, 6, labelLeft, 14, 6, 0,1);//排名
        // The cap comes from the level-up config for the club's level. For example, 12 members at
        // a level with a cap of 30 shows "(12/30)", inside the dark-yellow colour code that NGUI's
        // [-] closes.
        this.transform.FindChild("MainInfo/Lb_ClubName").GetComponent<UILabel>().text = UnityHelp.COLORString_DarkYellow + info.club_name + "(" + info.club_member_num + "/" + levelUpInfo.members_toplimit + ")" + "[-]";  //俱乐部名称和当前人数 
        this.transform.FindChild("MainInfo/Lb_ManagerName").GetComponent<UILabel>().text = info.club_manager_name;  //会长名称
        this.transform.FindChild("MainInfo/Sp_ClubLv/Lb_lv").GetComponent<UILabel>().text = info.club_level.ToString();    //俱乐部等级
        this.transform.FindChild("Sp_ClubStrength/Label").GetComponent<UILabel>().text = info.club_strength.ToString(); //俱乐部战力
        
        //需要显示按钮状态，是否申请
        if (ClubDataManager.GetInstance().GetMyClubInfo().club_guid != 0)
        {
            // If the player is already in a club, every row's button is greyed and its collider
            // disabled, so no row can be clicked.
            this.transform.FindChild("Btn_Apply").GetComponent<UISprite>().color = UnityHelp.COLOR_GRAY;
            this.transform.FindChild("Btn_Apply").GetComponent<BoxCollider>().enabled = false;
            this.transform.FindChild("Btn_Apply/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2229) + "[-]";
        }
        else if (ClubDataManager.GetInstance().applyingClubGUID != 0)
        {
            // While an application is pending, only the row of the club applied to stays clickable
            // and shows tip 11001. Every other row is greyed and disabled.
            if (clubInfo.club_guid == ClubDataManager.GetInstance().applyingClubGUID)
            {
                this.transform.FindChild("Btn_Apply/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(11001) + "[-]";
            }
            else
            {
                this.transform.FindChild("Btn_Apply").GetComponent<UISprite>().color = UnityHelp.COLOR_GRAY;
                this.transform.FindChild("Btn_Apply").GetComponent<BoxCollider>().enabled = false;
                this.transform.FindChild("Btn_Apply/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2229) + "[-]";
            }
        }
        else
        {
            this.transform.FindChild("Btn_Apply/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2229) + "[-]";
        }
    }
}
