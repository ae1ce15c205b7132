/*
 * Drives one day cell of the monthly sign-in grid. MonthlySignInUI creates a cell per rewarded
 * day, fills an ItemInfo with the goods, the VIP level for a double reward and a STATE, and calls
 * Show. SetItem then draws the background, check mark, spotlight, VIP badge and goods icon. A
 * click either opens a detail view of the goods or, on a claimable cell, sends the sign-in
 * request. The window handles the reply and calls SetItem again through its focused cell.
 */
using UnityEngine;
using System;

public class MonthlySignInItemUI : UIRootControl
{
    /// <summary>
    /// Values are cast from the server's status number, so their order matters: 0 RECEIVIABLE, 1
    /// RECEIVIABLE_VIP, 2 RECEIVED, 3 NORMAL.
    /// </summary>
    public enum STATE { RECEIVIABLE, RECEIVIABLE_VIP, RECEIVED, NORMAL };
    public struct ItemInfo
    {
        public PromptGoodsInfoStruct info;
        /// <summary>
        /// VIP level that doubles this day's reward; zero or less hides the double badge.
        /// </summary>
        public int double_vip;
        public STATE state;
    }

    public ItemInfo itemInfo;

    /// <summary>
    /// Window transform passed in by MonthlySignInUI; used to reach its ShowHint and as the parent
    /// for detail views.
    /// </summary>
    private Transform trans_parent;
    private Transform trans_itemPrefab;

    public void Show(Transform parent ,Transform itemPrefab, ItemInfo info)
    {
        trans_parent = parent;
        trans_itemPrefab = itemPrefab;
        itemInfo = info;

        gameObject.SetActive(true);
        SetItem();
    }
    /// <summary>
    /// Safe to call repeatedly: check mark and spotlight are switched off first, then the state
    /// turns on at most one of them. NORMAL shows neither, RECEIVIABLE and RECEIVIABLE_VIP show the
    /// spotlight, and RECEIVED shows the check mark.
    /// </summary>
    public void SetItem()
    {
        ShowVIP(itemInfo.double_vip);

        UISprite sp_BG = transform.FindChild("Sp_BG").GetComponent<UISprite>();
        GameObject trans_gouGou = transform.FindChild("Sp_GouGou").gameObject;
        trans_gouGou.SetActive(false);
        
        GameObject trans_spotlight = transform.FindChild("Sp_Spotlight").gameObject;
        trans_spotlight.gameObject.SetActive(false);

        switch (itemInfo.state)
        {
            case STATE.NORMAL:
                sp_BG.spriteName = "ms_sbox_normal";
                break;
            case STATE.RECEIVIABLE:
                sp_BG.spriteName = "ms_sbox_today";
                trans_spotlight.SetActive(true);
                break;
            case STATE.RECEIVIABLE_VIP:
                sp_BG.spriteName = "ms_sbox_todayx2";
                trans_spotlight.SetActive(true);
                break;
            case STATE.RECEIVED:
                sp_BG.spriteName = "ms_sbox_done";
                trans_gouGou.SetActive(true);
                break;
        }

        ShowIcon();
    }

    /// <summary>
    /// 显示是否双倍
    /// </summary>
    public void ShowVIP( int vip)
    {
        Transform trans_double = transform.FindChild("Double");
        if (vip > 0)
        {
            trans_double.gameObject.SetActive(true);
            // The sprite name is built from the level; for example, vip 3 gives ms_v3.
            transform.FindChild("Double/Sp_VIP").GetComponent<UISprite>().spriteName = "ms_v" + vip;
        }
        else
        {
            trans_double.gameObject.SetActive(false);
        }
    }

    private void ShowIcon()
    {
        // The icon is created once and found by the child name Icon; later SetItem calls keep it
        // and do not update its goods.
        if (transform.FindChild("Icon") == null)
        {
            Transform item_icon = Instantiate(trans_itemPrefab) as Transform;
            item_icon.parent = transform;
            item_icon.name = "Icon";
            item_icon.gameObject.SetActive(true);
            item_icon.localPosition = Vector3.zero;
            item_icon.localScale = Vector3.one;
            item_icon.GetComponent<BoxCollider>().enabled = false;
            item_icon.GetComponent<ItemGoodsUI>().SetGoodsInfo(itemInfo.info, false);
        }
    }

    public override void ButtonClick(string btnName)
    {
        // Claimed and future days only show the goods. A plain claimable day sends at once. A
        // double day sends only if the player's VIP level reaches double_vip; otherwise the
        // window's double hint opens, which reads its level from the window's focused cell.
        switch (itemInfo.state)
        {
            case STATE.RECEIVED:
            case STATE.NORMAL:
                ShowItemInfo();
                break;
            case STATE.RECEIVIABLE:
                SendSignInMsg();
                break;
            case STATE.RECEIVIABLE_VIP:
                if (itemInfo.double_vip <= RoleManager.getInstance().GetVipLV())
                {
                    SendSignInMsg();
                }
                else
                {
                    trans_parent.GetComponent<MonthlySignInUI>().ShowHint();
                }
                break;
        }
    }

    private void ShowItemInfo()
    {
        // Picks the detail view by goods type: 8 opens the hero view, using the goods id as a
        // model id; 2 opens the gift pack view; 10 opens an equipment view; anything else opens
        // the generic goods view.
        if (itemInfo.info.goods_type == 8)
        {
            PlayerInfo heroInfo = RoleManager.getInstance().GetPlayerBaseDataByModleId(itemInfo.info.goods_id);
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerDetailInfoUI", heroInfo);
        }
        else if (itemInfo.info.goods_type == 2)
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI(
                "GiftPackDetailInfoUI", itemInfo.info.goods_id);
        }
        else if (itemInfo.info.goods_type == 10)
        { 
            Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemInfo.info.goods_id); 
            Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(itemInfo.info.goods_id); 

            // The equipment view gets a record built from the base item and equipment tables, with
            // position 0.
            EquipListInfo equip = new EquipListInfo();
            equip.equip_ItemID = itemBaseInfo.item_id;
            equip.equip_quility = itemBaseInfo.item_quality;
            equip.equip_eposition = 0; 
            equip.equip_icon = itemBaseInfo.icon_id; 
            equip.equip_inten_Lv = equipInfo.equip_base_lv; 
            equip.equip_name = itemBaseInfo.item_name;

            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipInfoUI", equip,null,null,null,trans_parent);
        }
        else
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI(
                "GoodsDetailInfoUI", itemInfo.info, null, null, null, trans_parent);
        }
    }

    #region 消息处理
    private void SendSignInMsg()
    {
        // One-byte request: 1 for a normal claim, 2 for a double claim. Any other state leaves 0,
        // but ButtonClick only calls this for the two claimable states.
        byte[] buffer = new byte[1];
        if (itemInfo.state == STATE.RECEIVIABLE)
        {
            buffer[0] = 1;
        }
        else if (itemInfo.state == STATE.RECEIVIABLE_VIP)
        {
            buffer[0] = 2;
        }

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_MONTH_LOGIN_P, buffer);
        // The block layer stays until MonthlySignInUI.Update sees the reply.
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1, 100);
        Debug.Log("发送签到消息至服务器");
    }
    #endregion
}
