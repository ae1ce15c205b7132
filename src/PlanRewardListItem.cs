/*
 * Shows one level reward row with the level, a diamond reward icon built from the shared item
 * asset, and a receive button that is either disabled or handed this row's object. When isReceived
 * is set to true, Update shows the received-goods prompt and switches the button to its received
 * state once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanRewardListItem : MonoBehaviour
{
    public int rewardIndex;
    /// <summary>
    /// Assigned in Show, so SetReceiveBtnState and SetReceived need Show to have run first.
    /// </summary>
    private Transform trans_btn_receive;

    public bool isReceived;

    public PromptGoodsInfoStruct goosInfoStruct;

    public UIRootControl rootUI;

    private void Update()
    { //回调函数 只有这个方法回调方法才来自主线程 所以只能在这里使用
        if (this.isReceived)
        {
            // The flag is cleared before acting, so the prompt and state change happen once each
            // time it is set.
            this.isReceived = false;
            this.ShowReceivedGiftItemDlg();//展示提示道具框
            this.SetReceived();//设置已领取状态
        }
    }

    public void Show(int index, ushort lv, uint diamond, bool isEnable, UIRootControl ui)
    {
        this.rootUI = ui;
        this.rewardIndex = index;

        this.trans_btn_receive = base.transform.FindChild("Bt_GetAward");
        this.trans_btn_receive.FindChild("Lb_BtText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);


        base.transform.FindChild("LevelBg/Lb_Level").GetComponent<UILabel>().text = lv.ToString();

        GameObject itemUIObj = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);

        // Goods type 3 with a fixed goods ID and the diamond amount as the count; the same struct
        // is reused for the prompt after receiving.
        goosInfoStruct = new PromptGoodsInfoStruct();
        goosInfoStruct.goods_type = 3;
        goosInfoStruct.goods_id = 30001u;
        goosInfoStruct.goods_num = (int)diamond;
        Transform itemObj = (Instantiate(itemUIObj.transform) as Transform);
        itemObj.parent = base.transform.FindChild("Reward");
        itemObj.localPosition = Vector3.zero;
        itemObj.localScale = Vector3.one;
        itemObj.gameObject.SetActive(true);
        itemObj.GetComponent<ItemGoodsUI>().SetGoodsInfo(goosInfoStruct, false,null,false,true);

        this.SetReceiveBtnState(isEnable);
    }

    public void SetReceiveBtnState(bool isEnable)
    {
        if (!isEnable)
        {
            this.trans_btn_receive.GetComponent<UISprite>().spriteName = "btn_disable";
            // Turning off the collider stops clicks as well as changing the look.
            this.trans_btn_receive.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            // Passes this row's object to the button's UIButtonControl; the sprite is left as it
            // is in this branch.
            this.trans_btn_receive.GetComponent<UIButtonControl>().SetContainerObj(base.gameObject);
        }
    }

    /// <summary>
    /// 设置为已领取状态
    /// </summary>
    public void SetReceived()
    {
        UILabel lb_text = this.trans_btn_receive.FindChild("Lb_BtText").GetComponent<UILabel>();
        lb_text.effectStyle = UILabel.Effect.Outline;
        lb_text.effectColor = new Color(0.16078432f, 0.28627452f, 0.7529412f);
        lb_text.color = Color.white;
        lb_text.text = UnityHelp.GetTipsStringById(62);//已领取
        this.trans_btn_receive.GetComponent<BoxCollider>().enabled = false;
        this.trans_btn_receive.GetComponent<UISprite>().spriteName = "btn_received";
    }

    /// <summary>
    /// 展示获得的礼包物品
    /// </summary>
    private void ShowReceivedGiftItemDlg()
    {
        List<PromptGoodsInfoStruct> promptGoodsStructList = new List<PromptGoodsInfoStruct>();

        promptGoodsStructList.Add(this.goosInfoStruct);

        // Opens a prompt owned by rootUI that lists only this row's reward struct.
        UnityHelp.ShowPromptBoxByGoods(rootUI, 0, promptGoodsStructList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);
    }
}
