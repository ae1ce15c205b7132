/*
 * Drives the winter cup ranking screen. Start labels the header and asks WinterCupDataMgr for
 * ranking data. The reply arrives later and raises the manager's IRI flag, which Update polls
 * every fifth frame. Once the flag is seen, it is cleared and CreateView fills the player's own
 * rank block and clones one WGCRankingItem row per ranked player into the grid. Show and Hide tie
 * the screen's lifetime to the page manager's hide event, and the two buttons open other function
 * screens by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class WGCRankingUI : UIRootControl
{
    private RoleManager roleMgr;
    private WinterCupDataMgr winterCupMgr;
    private Transform tf_title, tf_myIcon, tf_myRank, tf_myNum;
    private Transform tf_Rank, tf_Num;
    private Transform grid, tfModel;
    /// <summary>
    /// Resolves the child transforms and the two singletons from Awake, so they exist before Start
    /// sends the ranking request.
    /// </summary>
    void init()
    {
        roleMgr = RoleManager.getInstance();
        winterCupMgr = WinterCupDataMgr.GetInstance();
        tf_title = transform.Find("title");
        tf_myIcon = tf_title.Find("icon");
        tf_myRank = tf_title.Find("rankinfo/rank");
        tf_myNum = tf_title.Find("numinfo/num");
        grid = transform.Find("Scroll_View/Grid");
        tfModel = transform.Find("Scroll_View/Item_model");
        tf_Rank = tf_title.Find("rankinfo");
        tf_Num = tf_title.Find("numinfo");
        transform.Find("btn_reward/lb_name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12050);
    }
	// Use this for initialization
	void Awake () {
        init();
	}

    void Start()
    {
        tf_Rank.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2052);
        tf_Num.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2183);
        winterCupMgr.WinterGoldenCupRankingRequest();
    }
	
	// Update is called once per frame
	void Update () {
        // Checks only on frames whose count is a multiple of 5, so a reply is noticed up to four
        // frames late.
        if (Time.frameCount % 5 != 0) return;
        if (winterCupMgr.IRI)
        {
            // Clearing the flag before building keeps a single reply from producing the rows
            // twice.
            winterCupMgr.IRI = false;
            CreateView();
        }
	}

    void CreateView()
    {
        setMyInfo();
        List<player_intergral_gold_cup_info> ls = winterCupMgr.m_wgc_intergral_info.ls_playerinfo;
        foreach (player_intergral_gold_cup_info info in ls)
        {
            // Each row is a copy of the hidden template; it is activated and parented under the
            // grid, and its own Start later reads the record handed over through SetInfo.
            Transform assets = (Instantiate(tfModel)) as Transform;
            assets.GetComponent<WGCRankingItem>().SetInfo(info);
            assets.gameObject.SetActive(true);
            assets.parent = grid;
            assets.localScale = Vector3.one;
            assets.localPosition = Vector3.zero;
        }
        // Asks UIGrid to lay out the new children, which were all placed at the local origin.
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    void setMyInfo()
    {
        // Uses the same icon rule as the rows: ranks 1 to 5 each have an icon, ranks above 5 share
        // one, and 0 leaves the icon unchanged.
        ushort rank = winterCupMgr.m_wgc_intergral_info.rank;
        if (rank == 1)
        {
            tf_myIcon.GetComponent<UISprite>().spriteName = "grank_06";
        }
        else if (rank == 2)
        {
            tf_myIcon.GetComponent<UISprite>().spriteName = "grank_05";
        }
        else if (rank == 3)
        {
            tf_myIcon.GetComponent<UISprite>().spriteName = "grank_04";
        }
        else if (rank == 4)
        {
            tf_myIcon.GetComponent<UISprite>().spriteName = "grank_03";
        }
        else if (rank == 5)
        {
            tf_myIcon.GetComponent<UISprite>().spriteName = "grank_02";
        }
        else if (rank > 5)
        {
            tf_myIcon.GetComponent<UISprite>().spriteName = "grank_01";
        }
        tf_myRank.GetComponent<UILabel>().text = string.Format(UnityHelp.GetTipsStringById(31037), rank);
        tf_myNum.GetComponent<UILabel>().text = winterCupMgr.m_wgc_intergral_info.intergral.ToString();
    }

    public void Show(object param = null)
    {
        UIPageManager.GetInstance().HideUiPages();
        // Hide is subscribed here and unsubscribed inside Hide; removal with a fresh delegate
        // works because C# delegates compare equal by target and method.
        UIPageManager.GetInstance().OnUIPageHide +=new UIPageManager.UI_PAGE_HIDE(Hide);
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(Hide);
        Destroy(this.gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "btn_back":
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("WinterGoldenCupUI");
                break;
            case "btn_reward":
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("WGCAwardUI");
                break;
            default:
                break;
        }
    }
}
