/*
 * Shows one row of the winter cup ranking list. The ranking screen clones a template row and
 * passes it a player record through SetInfo, and Start then fills the labels and the rank icon
 * from that record. SetInfo must therefore run before the clone's first frame, because Start reads
 * the stored record.
 */
using UnityEngine;

public class WGCRankingItem : UIRootControl
{
    Transform title;
    Transform name;
    Transform levelNum;
    Transform pointNum;
    Transform rank_icon;
    player_intergral_gold_cup_info info;

    /// <summary>
    /// Caches the child transforms under Sp_BG once, from Awake, so setViewInfo can fill them
    /// later.
    /// </summary>
    void init()
    {
        title = transform.Find("Sp_BG/title");
        name = transform.Find("Sp_BG/name");
        levelNum = transform.Find("Sp_BG/level/num");
        pointNum = transform.Find("Sp_BG/point/num");
        rank_icon = transform.Find("Sp_BG/rank_icon");
    }
	// Use this for initialization
	void Awake() {
        init();	
	}

    void Start()
    {
        setViewInfo();
    }
	// Update is called once per frame
	void Update () {
	
	}

    public void SetInfo(player_intergral_gold_cup_info tmp)
    {
        info = tmp;
    }

    /// <summary>
    /// Ranks 1 to 5 each get their own icon and every rank above 5 shares one; rank 0 matches no
    /// branch and keeps whatever sprite the template had.
    /// </summary>
    private void setViewInfo()
    {
        title.GetComponent<UILabel>().text = string.Format(UnityHelp.GetTipsStringById(31037), info.rank);
        if (info.rank == 1)
        {
            rank_icon.GetComponent<UISprite>().spriteName = "grank_06";
        }
        else if (info.rank == 2)
        {
            rank_icon.GetComponent<UISprite>().spriteName = "grank_05";
        }
        else if (info.rank == 3)
        {
            rank_icon.GetComponent<UISprite>().spriteName = "grank_04";
        }
        else if (info.rank == 4)
        {
            rank_icon.GetComponent<UISprite>().spriteName = "grank_03";
        }
        else if (info.rank == 5)
        {
            rank_icon.GetComponent<UISprite>().spriteName = "grank_02";
        }
        else if (info.rank > 5)
        {
            rank_icon.GetComponent<UISprite>().spriteName = "grank_01";
        }
        name.GetComponent<UILabel>().text = info.name;
        levelNum.GetComponent<UILabel>().text = info.lv.ToString();
        pointNum.GetComponent<UILabel>().text = info.intergral.ToString();
    }
}
