/*
 * Runs the club lobby window, which has three parts. The header shows the club level and the gold
 * and diamond balances. The left panel shows the player's contribution, the club's construction
 * and what the next club level brings, and the right panel lists one ClubDonateItem per
 * donate-table entry. Show registers the page with UIPageManager, calls InitUI to cache managers
 * and transforms, then builds the donation rows in a coroutine and fills the left panel. Update
 * polls two shared flags: the ClubDataManager donate reply flag, which closes the block layer a
 * row opened and applies the rewards, and RoleManager.isRefreshPlayerInfo, which redraws both
 * panels. Hide undoes the registration and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClubLobbyUI : UIRootControl
{
    private ClubDataManager clubDataManager;

    private DataManager commonDataManager;

    private Transform leftPanel;

    private Transform rightPanel;

    /// <summary>
    /// A template row under the scroll view; CreateDonateItems clones it once per donate entry.
    /// </summary>
    private Transform DonateItemPrefab;

    private UIGrid donateItemGrid;

    private GameObject GO_GoldCoin;

    private GameObject GO_Diamond;

    /// <summary>
    /// Last balances shown, used to detect a change. Zero means there is nothing to compare yet, so
    /// the first draw, or a draw after a zero balance, plays no change animation.
    /// </summary>
    private uint lastCoin;

    private uint lastDiamond;

    private uint oldScore;

    private uint oldConstruction;

    private uint oldClubLv;

    public ClubLobbyUI()
    {
    }

    public void Show(object param = null)
    {
        // Hide is subscribed here and unsubscribed inside Hide itself. The CurShowUIList entry
        // added below is also removed there, so both pairs must stay matched.
        UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(this.Hide);
        this.InitUI();
        base.gameObject.SetActive(true);
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubLobbyUI);
        // Runs after InitUI because it needs DonateItemPrefab and donateItemGrid to be cached.
        base.StartCoroutine(this.CreateDonateItems());
        this.UpdateLeftPanelInfo();
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        string str = btnName;
        if (str != null)
        {
            if (str == "Btn_Add_diamond")
            {
                this.commonDataManager.OpenFunctionUI("Recharge_UI", null, null, null, null, null);
                return;
            }
            else if (str == "Btn_Add_money")
            {
                this.commonDataManager.OpenFunctionUI("BuyGoldCoinUI", null, null, null, null, null);
                return;
            }
            else if (str == "Btn_Close")
            {
                this.Hide();
                return;
            }
        }
    }

    private IEnumerator CreateDonateItems()
    {
        // Each row's icon coroutine asks AssetsManager for the ItemGoodsUI object, so the bundle
        // is loaded and awaited before any row is cloned.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return base.StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }
        foreach (club_donate_info info in StandardDataScript.GetInstance().GetClubDonateInfoList())
        {
            Transform donateItem = UnityEngine.Object.Instantiate(this.DonateItemPrefab) as Transform;
            donateItem.parent = this.donateItemGrid.transform;
            donateItem.name = "donateItem";
            donateItem.localPosition = Vector3.zero;
            donateItem.localScale = Vector3.one;
            donateItem.gameObject.SetActive(true);
            // Called after the clone is parented and activated: the row finds its labels under its
            // own transform, and its StartCoroutine needs an active object.
            donateItem.GetComponent<ClubDonateItem>().SetItemInfo(info);
        }
        // A single reposition after all rows are added lays them out in grid order; without it
        // every clone stays at the zero position set above.
        this.donateItemGrid.Reposition();
        yield return null;
    }

    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(this.Hide);
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubLobbyUI);
        // Raising the flag as this window closes lets the page that polls it next redraw player
        // info; ClubMainUI does so when it is the only open page.
        RoleManager.getInstance().isRefreshPlayerInfo = true;
        base.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private void InitUI()
    {
        this.clubDataManager = ClubDataManager.GetInstance();
        this.commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        this.transform.FindChild("header/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2267);
        this.leftPanel = this.transform.FindChild("LeftPanel");
        this.rightPanel = this.transform.FindChild("RightPanel");
        // The three factors scale x, y and z of both panels alike.
        float[] fitScreenScale = UnityHelp.GetFitScreenScale();
        this.leftPanel.localScale = new Vector3(fitScreenScale[0], fitScreenScale[1], fitScreenScale[2]);
        this.rightPanel.localScale = new Vector3(fitScreenScale[0], fitScreenScale[1], fitScreenScale[2]);
        this.DonateItemPrefab = this.transform.FindChild("RightPanel/ScrollView/DonateItem");
        this.donateItemGrid = this.transform.FindChild("RightPanel/ScrollView/Grid").GetComponent<UIGrid>();
        this.GO_GoldCoin = this.transform.FindChild("header/MoneyInfo/PayUI_money").gameObject;
        this.GO_Diamond = this.transform.FindChild("header/MoneyInfo/PayUI_diamond").gameObject;
        // Called last, because it writes to labels under GO_GoldCoin and GO_Diamond, which are
        // cached just above.
        this.UpdateMoneyInfo();
    }

    private void Update()
    {
        // The flag is cleared before handling so each donate reply is processed once.
        // CloseBlocklayer releases the layer ClubDonateItem opened when it sent the request.
        if (this.clubDataManager.bClubDonateMsgReturn)
        {
            this.clubDataManager.bClubDonateMsgReturn = false;
            this.commonDataManager.CloseBlocklayer();
            if (this.clubDataManager.clubDonateErrorId != 0)
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)this.clubDataManager.clubDonateErrorId, null, null, 2f, true, false);
            }
            else
            {
                // The note's two arguments are the supplied contribution and construction of the
                // donated entry, found by curDonateId.
                club_donate_info clubDonateInfoByDonateId = StandardDataScript.GetInstance().GetClubDonateInfoByDonateId(this.clubDataManager.curDonateId);
                UnityHelp.ShowNoteUIByErrorID(this, (short)2283, new string[] { clubDonateInfoByDonateId.supplied_contribution.ToString(), clubDonateInfoByDonateId.supplied_construction.ToString() }, null, 2f, true, false);
                // the contribution and construction the note tells of reach the left panel
                RoleManager.getInstance().MyClubContribution += clubDonateInfoByDonateId.supplied_contribution;
                RoleManager.getInstance().MyClubCurConstruction += clubDonateInfoByDonateId.supplied_construction;
                this.UpdateLeftPanelInfo();
            }
        }
        // Hide also sets this flag. Here it triggers a redraw of the left panel and the balances,
        // and is cleared so one request gives one redraw.
        if (RoleManager.getInstance().isRefreshPlayerInfo)
        {
            RoleManager.getInstance().isRefreshPlayerInfo = false;
            this.UpdateLeftPanelInfo();
            this.UpdateMoneyInfo();
        }
    }

    private void UpdateLeftPanelInfo()
    {
        this.transform.FindChild("header/Sp_Lv/Label").GetComponent<UILabel>().text = RoleManager.getInstance().MyClubLv.ToString();
        this.leftPanel.FindChild("ContributionInfo/Sp_Contribution/Lb_Contribution").GetComponent<UILabel>().text = string.Concat(UnityHelp.COLORString_Yellow, UnityHelp.GetTipsStringById(2257), "     ", RoleManager.getInstance().MyClubContribution, "[-]");
        this.leftPanel.FindChild("CurConstructionInfo/Sp_Construction/Lb_Construction").GetComponent<UILabel>().text = string.Concat(UnityHelp.COLORString_Yellow, UnityHelp.GetTipsStringById(2273), "     ", RoleManager.getInstance().MyClubCurConstruction, "[-]");
        List<club_lvup_info> clubLvUpInfoList = StandardDataScript.GetInstance().GetClubLvUpInfoList();
        club_lvup_info clubLvUpInfoByLv = StandardDataScript.GetInstance().GetClubLvUpInfoByLv(RoleManager.getInstance().MyClubLv);
        string str = string.Empty;
        // A level at or above the guild_lv of the list's last entry counts as the top level: the
        // next-level text becomes tips 2338 and the needed construction shows as 0.
        if (RoleManager.getInstance().MyClubLv >= clubLvUpInfoList[(int)clubLvUpInfoList.Count - 1].guild_lv)
        {
            str = string.Concat(UnityHelp.COLORString_Yellow, UnityHelp.GetTipsStringById(2338), "[-]");
            this.leftPanel.FindChild("NeedConstructionInfo/Sp_Construction/Lb_Construction").GetComponent<UILabel>().text = string.Concat(UnityHelp.GetTipsStringById(2274), "     0");
        }
        else
        {
            // The next level's entry describes what the upgrade grants; the current level's entry
            // supplies the construction still required.
            uint myClubLv = RoleManager.getInstance().MyClubLv + 1;
            club_lvup_info clubLvUpInfoByLv1 = StandardDataScript.GetInstance().GetClubLvUpInfoByLv(myClubLv);
            string tipsStringById = UnityHelp.GetTipsStringById(2315);
            // Nine parts joined in order: a heading, the member-limit line, an optional
            // daily-donate line, then two optional texts, each after three spaces. Slots 4, 6 and
            // 8 are filled below.
            string[] mString = new string[] { tipsStringById, "\n   ", string.Format(UnityHelp.GetTipsStringById(2316), clubLvUpInfoByLv1.members_toplimit), "\n", null, null, null, null, null };
            // The daily donate limit line appears only when that limit exceeds 1; at 0 or 1 it is
            // left out.
            mString[4] = (clubLvUpInfoByLv1.donate_limit_daily > 1 ? string.Concat("   ", string.Format(UnityHelp.GetTipsStringById(2317), clubLvUpInfoByLv1.donate_limit_daily), "\n") : string.Empty);
            mString[5] = "   ";
            // The shop text appears only when the unlock flag differs between the current and next
            // level.
            mString[6] = (clubLvUpInfoByLv1.is_shop_unlocked != clubLvUpInfoByLv.is_shop_unlocked ? UnityHelp.GetTipsStringById(2318) : string.Empty);
            mString[7] = "   ";
            // Tips 2319 appears only when the next level equals parameter 6002's value, the same
            // value ClubMainUI checks before opening the competition screen.
            mString[8] = (clubLvUpInfoByLv1.guild_lv != StandardDataScript.GetInstance().GetOverallParameterInfoByParameterId(6002).parameter_value ? string.Empty : UnityHelp.GetTipsStringById(2319));
            str = string.Concat(mString);
            // Both values are uint, so when current construction exceeds the requirement the
            // needed construction is shown as 0.
            this.leftPanel.FindChild("NeedConstructionInfo/Sp_Construction/Lb_Construction").GetComponent<UILabel>().text = string.Concat(UnityHelp.GetTipsStringById(2274), "     ", (clubLvUpInfoByLv.construction_required > RoleManager.getInstance().MyClubCurConstruction ? clubLvUpInfoByLv.construction_required - RoleManager.getInstance().MyClubCurConstruction : 0u));
        }
        // At the top level this gets the single tips line; otherwise it gets the joined next-level
        // description.
        this.leftPanel.FindChild("NextLvEffect/Scroll View/Lb_Construction").GetComponent<UILabel>().text = str;
    }

    private void UpdateMoneyInfo()
    {
        uint playerMoney = RoleManager.getInstance().GetPlayerMoney();
        string str = string.Empty;
        // Balances under 10,000,000 show in full; larger ones are divided by 10000 (integer
        // division) and followed by tips 1018. Example: 12,345,678 shows as 1234 plus that text.
        if (playerMoney < 10000000)
        {
            str = playerMoney.ToString();
        }
        else
        {
            uint num = playerMoney / 10000;
            str = string.Concat((int)num, UnityHelp.GetTipsStringById(1018));
        }
        uint playerDiamond = RoleManager.getInstance().GetPlayerDiamond();
        string str1 = string.Empty;
        if (playerDiamond < 10000000)
        {
            str1 = playerDiamond.ToString();
        }
        else
        {
            uint num1 = playerDiamond / 10000;
            str1 = string.Concat((int)num1, UnityHelp.GetTipsStringById(1018));
        }
        // The animation plays before the new text is set, and lastCoin is updated afterwards, so
        // the next call compares against this balance.
        if (this.lastCoin != 0 && this.lastCoin != playerMoney)
        {
            UnityHelp.PlayValueChangeAnimation(this.GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        }
        this.GO_GoldCoin.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = str;
        this.lastCoin = playerMoney;
        if (this.lastDiamond != 0 && this.lastDiamond != playerDiamond)
        {
            UnityHelp.PlayValueChangeAnimation(this.GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
        }
        this.GO_Diamond.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = str1;
        this.lastDiamond = playerDiamond;
    }
}
