/*
 * Holds the server record for one shop cell and handles its buy button. SetItemInfo, called by
 * EquipCityUI when the cell is filled, must run before a click. A player below the record's VIP
 * requirement gets a confirm prompt that can open the VIP window. Otherwise a batch-buy window
 * opens with a one-unit purchase built from the record.
 */
using UnityEngine;

/// <summary>
/// 仙灵商城道具UI
/// </summary>
public class EquipItemUI : UIRootControl
{
    #region Field

    /// <summary>
    /// Set only through SetItemInfo and read by the buy and condition checks.
    /// </summary>
    GC_SEND_SHOP_ITEM itemInfoServer;                 //数值信息

    #endregion

    #region Function

    /// <summary>
    /// 设置UI信息
    /// </summary>
    /// <param name="info"></param>
    public void SetItemInfo(GC_SEND_SHOP_ITEM info)
    {
        this.itemInfoServer = info;
    }

    /// <summary>
    /// 按钮点击响应
    /// </summary>
    /// <param name="btnName">按钮点击名称</param>
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            case "Btn_Buy":
                // Items with conditions_type 1 above the player's VIP level go to the VIP check
                // instead of opening the batch-buy window.
                if (itemInfoServer.conditions_type == 1 && RoleManager.getInstance().GetVipLV() < itemInfoServer.conditions_value)
                {
                    CheckConditionForBuyItem();
                }
                else
                {
                    // Builds a single-unit request at the current price, carrying the record's
                    // index, which is also the key for the shop's bought counts.
                    PromptGoodsInfoStruct promptGoods = new PromptGoodsInfoStruct();
                    promptGoods.goods_id = itemInfoServer.item_id;
                    promptGoods.goods_type = itemInfoServer.item_type;
                    promptGoods.goods_num = 1;
                    promptGoods.goods_price = (int)itemInfoServer.actual_price;
                    promptGoods.goods_index = itemInfoServer.index;

                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("BatchBuyGoodsUI"
                       , promptGoods
                       , null
                       , new float[] { 0, -20, 0 });
                }
                break;
        }
    }
    #endregion

    #region 条件检查

    private void CheckConditionForBuyItem()
    {
        // Rechecks the same condition as ButtonClick, so it shows nothing when the player already
        // meets it.
        if (itemInfoServer.conditions_type == 1 && RoleManager.getInstance().GetVipLV() < itemInfoServer.conditions_value)
        {
            // The prompt is tagged 26027, and PromptBoxResponse matches on that tag.
            UnityHelp.ShowPromptBoxByErrorID(this, 26027, 26027, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029), 0);
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch (resultTag)
        {
            case PROMPTBOXTAG.DETERMINE:

                // Confirming the VIP prompt opens the VIP window and passes this cell's object to
                // it.
                if (msgTag == (short)26027)//VIP等级不足
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("VipLVL_UI", gameObject);
                }
                break;
        }
    }

    #endregion
}
