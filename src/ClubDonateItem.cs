/*
 * Fills one donation row in the club lobby from a club_donate_info entry: title, contribution and
 * construction rewards, and a price in gold or, when the gold cost is zero, in diamonds.
 * SetItemInfo must be called first, because it stores the entry and the managers that ButtonClick
 * and PromptBoxResponse use later, and it starts the icon coroutine. A click checks club
 * membership and balance. It then either opens a block layer and sends the donate request, or
 * shows a shortage prompt whose tag sends the player to the matching shop.
 */
using System.Collections;
using UnityEngine;

public class ClubDonateItem : UIRootControl
{
    private DataManager commonDataManager;

    private ClubDataManager clubDataManager;

    private club_donate_info donateInfo;

    public ClubDonateItem()
    {
    }

    public void SetItemInfo(club_donate_info info)
    {
        // Set before the coroutine starts, because StartCoroutine runs CreateDoneteItemIcon
        // straight away up to its first yield, and that code reads donateInfo.
        this.donateInfo = info;
        this.commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        this.clubDataManager = ClubDataManager.GetInstance();
        base.StartCoroutine(this.CreateDoneteItemIcon());
        this.transform.FindChild("Lb_Title").GetComponent<UILabel>().text = info.donate_name;
        this.transform.FindChild("Sp_Contribution/Lb_Contribution").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + "+ " + info.supplied_contribution + "[-]";
        this.transform.FindChild("Sp_Construction/Lb_Construction").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + "+ " + info.supplied_construction + "[-]";
        Transform transforms = this.transform.FindChild("Btn_Donate");
        transforms.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2282) + "[-]";
        // Gold takes precedence: when both costs are nonzero, only the gold price and gold sprite
        // are shown, the same gold-first rule CreateDoneteItemIcon uses for the icon. When both
        // costs are zero, the price label and sprite keep their prefab content.
        if (info.gold_cost != 0)
        {
            transforms.FindChild("Pro_Pay/Label").GetComponent<UILabel>().text = info.gold_cost.ToString();
            AssetsManager.GetInstance().SetUIAtlas(transforms.FindChild("Pro_Pay/Sprite").GetComponent<UISprite>(), "NAtlas", "pro_GameMoney", true);
        }
        else if (info.diamond_cost != 0)
        {
            transforms.FindChild("Pro_Pay/Label").GetComponent<UILabel>().text = info.diamond_cost.ToString();
            AssetsManager.GetInstance().SetUIAtlas(transforms.FindChild("Pro_Pay/Sprite").GetComponent<UISprite>(), "NAtlas", "pro_Diamond", true);
        }
    }

    /// <summary>
    /// Clones the ItemGoodsUI prefab as a child placed left of the row and gives it a goods entry
    /// chosen by the same gold-first rule as the price. The ItemGoodsUI asset must already be
    /// loaded, which ClubLobbyUI.CreateDonateItems ensures before it builds any row. When both
    /// costs are zero, the goods entry keeps its default field values.
    /// </summary>
    private IEnumerator CreateDoneteItemIcon()
    {
        GameObject itemGoodsUIPrefab = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);
        Transform itemIcon = UnityEngine.Object.Instantiate(itemGoodsUIPrefab.transform) as Transform;
        itemIcon.parent = this.transform;
        itemIcon.localScale = Vector3.one;
        itemIcon.localPosition = new Vector3(-189f, 0f, 0f);
        itemIcon.gameObject.SetActive(true);
        PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
        if (this.donateInfo.gold_cost != 0)
        {
            goodsInfo.goods_id = 40001;
            goodsInfo.goods_num = 1;
            goodsInfo.goods_type = 4;
        }
        else if (this.donateInfo.diamond_cost != 0)
        {
            goodsInfo.goods_id = 30001;
            goodsInfo.goods_num = 1;
            goodsInfo.goods_type = 3;
        }
        itemIcon.GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsInfo, false, null, false, false);
        yield return null;
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        string str = btnName;
        if (str == "Btn_Donate")
        {
            if (this.clubDataManager.GetMyClubInfo().club_guid == 0)
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)2314, null, null, 2f, true, false);
            }
            else if ((this.donateInfo.gold_cost == 0 || RoleManager.getInstance().GetPlayerMoney() < this.donateInfo.gold_cost) && (this.donateInfo.diamond_cost == 0 || RoleManager.getInstance().GetPlayerDiamond() < this.donateInfo.diamond_cost))
            {
                // Reached when no nonzero cost is affordable; a currency counts as unaffordable if
                // its cost is zero or the balance is below it. Example: gold_cost 500,
                // diamond_cost 0 and money 300 make both halves true, so prompt 12 appears. With
                // both costs zero the test also holds, but neither prompt branch runs and no
                // request is sent.
                if (this.donateInfo.gold_cost != 0)
                {
                    // Tag 12 here and tag 11 below are the msgTag values PromptBoxResponse
                    // switches on: 12 leads to BuyGoldCoinUI, 11 to Recharge_UI.
                    UnityHelp.ShowPromptBoxByErrorID(this, (short)12, (short)12, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(19001), UnityHelp.GetTipsStringById(119), string.Empty, 0);
                }
                else if (this.donateInfo.diamond_cost != 0)
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, (short)11, (short)11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                }
            }
            else
            {
                // The block layer stays open until ClubLobbyUI.Update sees the donate reply flag
                // and calls CloseBlocklayer; on success that method reads the rewards for
                // clubDataManager.curDonateId.
                this.commonDataManager.OpenBlocklayer(NGUITools.GetRoot(base.gameObject).transform, string.Empty, 1f, 100);
                this.clubDataManager.RequestClubDonate(this.donateInfo.donate_id, this.clubDataManager.GetMyClubInfo().club_guid);
            }
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        short num = msgTag;
        // Only the confirm result acts; cancel, or any other tag, does nothing. Tag 11 opens
        // Recharge_UI with argument 1, while the lobby's diamond button opens it with null.
        if (num == 11)
        {
            if (resultTag == PROMPTBOXTAG.DETERMINE)
            {
                this.commonDataManager.OpenFunctionUI("Recharge_UI", 1, null, null, null, null);
                return;
            }
        }
        else if (num == 12 && resultTag == PROMPTBOXTAG.DETERMINE)
        {
            this.commonDataManager.OpenFunctionUI("BuyGoldCoinUI", null, null, null, null, null);
        }
    }
}
