/*
 * Runs a popup for buying a shop item in a chosen quantity. Show takes the item struct, picks the
 * currency type from whichever shop window is open under the UI root, and then calls InitUI and
 * InitLabel. InitUI fills in the icon, the quality-coloured name, the remaining purchase limit, a
 * starting quantity of 1 and the currency sprites. The plus and minus buttons go through
 * SetBuyNum, which keeps the quantity valid and refreshes the count and total-cost labels. Confirm
 * runs CheckConditionForBuyItem, which either sends the buy request through
 * ShoppingCityDataManager or shows a prompt box that PromptBoxResponse later turns into another
 * window.
 */
using UnityEngine;

using System.Collections.Generic;

public class BatchBuyGoodsUI : UIRootControl
{
    /// <summary>
    /// Label that shows curBuyNum.
    /// </summary>
    private UILabel    goodsNum;
    /// <summary>
    /// Label that shows curBuyNum times goods_price.
    /// </summary>
    private UILabel    diamondCost;
    /// <summary>
    /// Set by Show from its parameter. InitUI, SetBuyNum and the purchase checks all read it, so it
    /// must be set before any of them run.
    /// </summary>
    private PromptGoodsInfoStruct goodsStruct;
    private UILabel    goodsName;  	
    /// <summary>
    /// Selected quantity. It changes only through SetBuyNum, so it stays between 1 and 999 unless
    /// the inventory cap pulls it lower.
    /// </summary>
    private int    curBuyNum;	
    /// <summary>
    /// Remaining purchasable count from GetInventoryByShopGoodsIndex. It is 999 when the item has
    /// no limit, and it can be zero or negative.
    /// </summary>
    private int    inventory;

    /// <summary>
    /// Currency kind. 1 and 2 check diamonds, 3 and 4 check item counts, and 5 checks club
    /// contribution. Show overwrites it only when it finds a shop window, so otherwise the default
    /// or the value from the last Show stays.
    /// </summary>
    public int curGoodsType = 1;
    private static Dictionary<string, int> tr;

    /// <summary>
    /// Needs goodsStruct and curGoodsType already set. The display name and quality come from a
    /// different table for each goods_type: 8 uses player base info, 2 uses shop-city item info
    /// with quality fixed at 5, and any other type uses item base info.
    /// </summary>
    private void InitUI()    
    {
        goodsName = transform.FindChild("Body/Bg_GoodsIcon/Lb_GoodsName").GetComponent<UILabel>();
        goodsNum    = transform.FindChild("Body/Bg_GoodsNum/Lb_num").GetComponent<UILabel>();
        diamondCost = transform.FindChild("Body/Bg_DiamondCost/Lb_diamond").GetComponent<UILabel>();

        //物品信息初始化
        transform.FindChild("Body/Bg_GoodsIcon/ItemGoodsUI").GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsStruct); 				

        string goodsBaseName = null;
        int goodsBaseQuality = 0;
        switch (goodsStruct.goods_type)
        {
            case 8:
                PlayerInfoBase goodsBaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(goodsStruct.goods_id);
                goodsBaseName    = goodsBaseInfo.player_name;
                goodsBaseQuality = goodsBaseInfo.quality;
                break;
            case 2:
                ShopCity_Item_Info infoitem = StandardDataScript.GetInstance().GetClientShopCityItemInfoByGoodsIndex(goodsStruct.goods_index);
                goodsBaseName    = infoitem.shop_item_name;
                goodsBaseQuality = 5;
                break;
            default:
                Item_Base_Info resultInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsStruct.goods_id);
                goodsBaseName    = resultInfo.item_name;
                goodsBaseQuality = resultInfo.item_quality;
                break;
        }
        // Quality is a 1-based index into QualityColorArray, so quality 5 picks entry [4]; a
        // quality of 0 would index -1. The trailing "[-]" ends the NGUI colour tag.
        transform.FindChild("Body/Bg_GoodsIcon/Lb_GoodsName").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[goodsBaseQuality - 1] + goodsBaseName + "[-]";           


        //获取玩家可购买剩余次数
        inventory = ShoppingCityDataManager.GetInstance().GetInventoryByShopGoodsIndex(goodsStruct.goods_index);

        //物品数量获取
        SetBuyNum(1);

        Transform costBg = transform.FindChild("Body/Bg_DiamondCost");
        Transform costIcon = costBg.Find("Sprite");
        // Sets the cost background and currency icon. Types outside 1 to 5 leave both sprites as
        // they were.
        switch (curGoodsType)
        {
            case 1:
            case 2:
                costBg.GetComponent<UISprite>().spriteName = "pro_Win34";
                costIcon.GetComponent<UISprite>().spriteName = "icon_diamond";
                break;
            case 3:
                costBg.GetComponent<UISprite>().spriteName = "pro_Win34";
                costIcon.GetComponent<UISprite>().spriteName = "EquipSoul";
                break;
            case 4:
                costBg.GetComponent<UISprite>().spriteName = "pro_Win33";
                costIcon.GetComponent<UISprite>().spriteName = "icon_jifen";
                break;
            case 5:
                costBg.GetComponent<UISprite>().spriteName = "pro_Win33";
                costIcon.GetComponent<UISprite>().spriteName = "icon_donate";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills the static texts from tip string ids. The header and the confirm button use the same
    /// id.
    /// </summary>
    private void InitLabel()
    {
        transform.FindChild("Header/Label").GetComponent<UILabel>().text               = UnityHelp.GetTipsStringById(19010);
        transform.FindChild("Body/Btn_Determine/Lb_Determine").GetComponent<UILabel>().text      = UnityHelp.GetTipsStringById(19010);
        transform.FindChild("Body/Btn_Cancel/Lb_Cancel").GetComponent<UILabel>().text      = UnityHelp.GetTipsStringById(11001);
        transform.FindChild("Body/Lb_SelectNum").GetComponent<UILabel>().text          = UnityHelp.GetTipsStringById(27012);
        transform.FindChild("Body/Bg_DiamondCost/Lb_TotalPrice").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(27011);
    }

    /// <summary>
    /// param must be a PromptGoodsInfoStruct, or the cast fails. The three root lookups run in
    /// order and the last window found wins; the club shop window always forces type 5.
    /// </summary>
    public void Show(object param = null)
    {		
        UnityHelp.PlayWindowScaleInAniamtion(gameObject,null,null,null,2);
        goodsStruct = (PromptGoodsInfoStruct)param;       
        //根据各界面刷新货币类型
        Transform shopCityUI = NGUITools.GetRoot(gameObject).transform.FindChild("ShoppingCityUI");
        if (shopCityUI != null)
        {
            curGoodsType = shopCityUI.GetComponent<ShoppingCityUI>().curGoodsType;
        }
        Transform equipCityUI = NGUITools.GetRoot(gameObject).transform.FindChild("EquipCityUI");
        if (equipCityUI != null)
        {
            curGoodsType = equipCityUI.GetComponent<EquipCityUI>().curGoodsType;
        }
        Transform clubCityUI = NGUITools.GetRoot(gameObject).transform.FindChild("ClubShoppingCityUI");
        if (clubCityUI != null)
        {
            curGoodsType = 5;
        }

        // InitUI runs after curGoodsType is resolved, because it chooses the currency sprites from
        // it.
        InitUI();  
        InitLabel();       
    }  

    public void Hide()
    {
        UnityHelp.PlayWindowScaleOutAnimation(gameObject);
    }

    /// <summary>
    /// An out-of-range num is ignored and the previous quantity stays. A valid num is capped at
    /// inventory. For example, with inventory 7 and curBuyNum 5, Btn_TenAdd gives 15, which is
    /// capped to 7, so the cost is 7 × goods_price. From 5, Btn_TenReduce gives -5, which is
    /// rejected, so the quantity stays 5.
    /// </summary>
    private void SetBuyNum(int num)
    {
        if (CheckBuyNum(num))
        {
            curBuyNum = (num >= inventory)?inventory:num;
            goodsNum.text   = curBuyNum.ToString();
            diamondCost.text = (curBuyNum * goodsStruct.goods_price).ToString();
        }
    }

    /// <summary>
    /// Accepts only 1 to 999. That range matches the 999 that GetInventoryByShopGoodsIndex returns
    /// for unlimited items.
    /// </summary>
    private bool CheckBuyNum(int num)
    {
        if (num <= 0 || num > 999)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The base handler runs first. btnName is matched against the clicked object's name.
    /// </summary>
    public override void ButtonClick (string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
	        case "Btn_TenAdd":
			    SetBuyNum(curBuyNum + 10);
			    break;
		    case "Btn_OneAdd":
			    SetBuyNum(curBuyNum + 1);
			    break;
            case "Btn_TenReduce":
                SetBuyNum(curBuyNum - 10);
                break;
            case "Btn_OneReduce":
                SetBuyNum(curBuyNum - 1);
                break;
            case "Btn_Determine":    
                CheckConditionForBuyItem(goodsStruct.goods_index);                
                break;
            case "Btn_Cancel":
            case "Btn_Close":
            case "Mask":
                Hide();
                break;
        }
    }

    /// <summary>
    /// goodsInfo is the server entry for this index, or a blank entry with index 0 if none is
    /// loaded. The checks return at the first failure, so only one prompt appears and the request
    /// is sent only when every applicable check passes.
    /// </summary>
    private void CheckConditionForBuyItem(uint goodsIndex)
    {
        GC_SEND_SHOP_ITEM goodsInfo = ShoppingCityDataManager.GetInstance().GetShopItemServerInfoByItemIndex(goodsIndex);  
        
        #region 货币种类

        //判断货币种类及数量
        if (curGoodsType == 1 || curGoodsType == 2)
        {
            if (RoleManager.getInstance().GetPlayerDiamond() < curBuyNum * goodsInfo.actual_price)
            {               
                // Tag 11 makes PromptBoxResponse open the recharge window on confirm.
                UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                return;
            }
        }
        else if (curGoodsType == 3)
        {
            // For type 3 the balance is the count of item 140001.
            if (EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(140001) < curBuyNum * goodsStruct.goods_price)
            {
                // Tag 2107 makes PromptBoxResponse open EquipSystemUI and close this popup.
                UnityHelp.ShowPromptBoxByErrorID(this, 2107, 2107, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(11002), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                return;
            }
        }
        else if (curGoodsType == 4)
        {
            // For type 4 the balance is the count of item 10003.
            if (EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10003) < curBuyNum * goodsStruct.goods_price)
            {
                // Tag 2236 makes PromptBoxResponse close this popup, and open BingoUI only at
                // level 25 or higher.
                UnityHelp.ShowPromptBoxByErrorID(this, 2236, 2236, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(11037), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                return;
            }
        }
        else if (curGoodsType == 5)
        {
            //判断帮会贡献是否足够
            if (RoleManager.getInstance().MyClubContribution < curBuyNum * goodsStruct.goods_price)
            {
                UnityHelp.ShowNoteUIByErrorID(this, 2286, null, null, 2, true, false);
                return;
            }

            //判断玩家是否加入帮会
            if (ClubDataManager.GetInstance().GetMyClubInfo().club_guid == 0)
            {
                // A club_guid of 0 is treated as not being in a club. Because this check comes
                // after the contribution check, a player with too little contribution sees the
                // contribution message instead.
                UnityHelp.ShowNoteUIByErrorID(this, 2314, null, null, 2, true, false);
                return;
            }
        }

        #endregion

        #region 购买条件

        //判断玩家vip等级是否达到购买条件
        if (goodsInfo.conditions_type == 1)
        {
            // conditions_value is compared against the player's VIP level. The check applies only
            // when conditions_type is 1.
            if (RoleManager.getInstance().GetVipLV() < goodsInfo.conditions_value)
            {
                // Tag 26027 makes PromptBoxResponse open the VIP window on confirm.
                UnityHelp.ShowPromptBoxByErrorID(this, 26027, 26027, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
                return;
            }
        }
        #endregion

        // The quantity is stored on the shared manager before the request goes out.
        ShoppingCityDataManager.GetInstance().itemBuyNum = curBuyNum;
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
        // Sends the server entry's index and the quantity. The popup hides straight away; the
        // result arrives later through OnBuyShopCityItem.
        ShoppingCityDataManager.GetInstance().RequestBuyShopCityItem(goodsInfo.index, (uint)curBuyNum);
        Hide();
    }   

    /// <summary>
    /// Only DETERMINE answers are handled. Tags 11 and 26027 leave the popup open, while 2107 and
    /// 2236 close it.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch (resultTag)
        {
            case PROMPTBOXTAG.DETERMINE:
                if (msgTag == 11)
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("Recharge_UI");
                }
                else if (msgTag == 26027)
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("VipLVL_UI");
                }
                else if (msgTag == 2107)
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipSystemUI", 3);
                    Hide();		
                }
                else if (msgTag == 2236)
                {
                    if (RoleManager.getInstance().m_userInfo.lev >= 25)
                    {
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("BingoUI");
                    }
                    Hide();		                    
                }
                break;
        }
    }
}
