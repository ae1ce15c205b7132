/*
 * Shows one honor shop slot and plays its exchange animation. Show clones an item-goods template
 * under Icon and looks up the slot's goods id in the shop table and then the item table. It uses
 * these rows to fill the item view, the cost and the exchange button. Pressing exchange checks
 * honor against the cost and sends the slot position to HonorshopMgr. OnExchanged disables the
 * button and chains ZoomOut, ZoomIn and Slice through tween finish events.
 */
using UnityEngine;

public class HonorshopItemUI : UIRootControl
{
    private MysteriousGoodsServerInfo honorshopGoodsServerInfo;
    private HonorshopMgr _honorshopManager;
    private MysteriousShopInfo honorshopGoodsInfo;
    private Item_Base_Info itemBaseInfo;

    private Transform stampUp;
    private Transform stampDown;
    private Transform exchangeBtn;

    /// <summary>
    /// Must run before ButtonClick or OnExchanged, which use the fields it sets. A slot with
    /// exchange 1 shows as already exchanged: the button is greyed, its collider is off and both
    /// stamps are hidden.
    /// </summary>
    public void Show(Transform itemGoodsUIPre,MysteriousGoodsServerInfo info)
    {
        _honorshopManager = HonorshopMgr.GetInstance();
        honorshopGoodsServerInfo = info;

        this.gameObject.SetActive(true);

        stampUp = this.gameObject.transform.FindChild("BG_Enable/Sp_Up");
        stampDown = this.gameObject.transform.FindChild("BG_Enable/Sp_Down");
        exchangeBtn = this.transform.FindChild("Btn_Exchange");

        Transform goods = Instantiate(itemGoodsUIPre) as Transform;
        goods.parent = this.transform.FindChild("Icon");
        goods.gameObject.SetActive(true);
        goods.localPosition = Vector3.zero;
        goods.localScale = Vector3.one;
        goods.name = "ItemGoodsUI";

        goods.FindChild("Lb_Name").GetComponent<UILabel>().width = 130;
        

        // goods_id selects the shop row, and its item_id selects the item row. The item row's type
        // is used below and its name and quality are used in Slice.
        honorshopGoodsInfo = StandardDataScript.GetInstance().GetBlackMarketInfoByGoodsId(info.goods_id);
        itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(honorshopGoodsInfo.item_id);

        PromptGoodsInfoStruct goodsStruct = new PromptGoodsInfoStruct();

        goodsStruct.goods_id = honorshopGoodsInfo.item_id;
        goodsStruct.goods_num = (int)honorshopGoodsInfo.item_num;
        goodsStruct.goods_type = itemBaseInfo.item_type;

        //物品显示信息
        goods.GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsStruct, true, null, true, true);


        this.transform.FindChild("Sp_Cost/Text_Box/Label").GetComponent<UILabel>().text = honorshopGoodsInfo.soul_cost.ToString();

        //物品是否已被兑换
        if (info.exchange == 1)
        {
            exchangeBtn.GetComponent<UILabel>().gradientBottom = new Color32(60, 60, 51, 255);
            exchangeBtn.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(21001);
            exchangeBtn.GetComponent<BoxCollider>().enabled = false;
            stampUp.gameObject.SetActive(false);
            stampDown.gameObject.SetActive(false);
        }
        else
        {
            exchangeBtn.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14090);
        }
    }

    public override void ButtonClick(string btnName)
    {
        if (btnName == "Btn_Exchange")  //兑换
        {
            Overall_time_info overallData = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_honorshopManager.shopServerInfo.refresh_times + 1);

            // With too little honor a note is shown and nothing is sent. Otherwise the request
            // goes out and a block layer opens, which nothing in this class closes.
            if (RoleManager.getInstance().getPlayerHonor() < honorshopGoodsInfo.soul_cost)
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(10016), null, 2f, true, false);

            }
            else
            {
                _honorshopManager.RequestExchangeGoods(honorshopGoodsServerInfo.position);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);   //兑换中黑屏蔽层
            }
        }
    }

    /// <summary>
    /// Disables the button at once, so it cannot be pressed again while the animation plays.
    /// </summary>
    public void OnExchanged()
    {
        exchangeBtn.GetComponent<BoxCollider>().enabled = false;
        exchangeBtn.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(21001);
        ZoomOut();
    }

    //把物品先放大，再恢复正常尺寸，再出现已兑换表章
    private void ZoomOut()
    {
        // Grows the slot from 1 to 1.1 over 0.1 s; ZoomIn runs from the finish event.
        TweenScale tween = this.gameObject.AddComponent<TweenScale>();
        tween.from = Vector3.one;
        tween.to = new Vector3(1.1f, 1.1f, 1.1f);
        tween.duration = 0.1f;

        EventDelegate.Add(tween.onFinished, ZoomIn);
    }

    private void ZoomIn()
    {
        // Reuses the TweenScale added in ZoomOut and plays it backwards to scale 1, then Slice
        // runs.
        TweenScale tween = this.gameObject.GetComponent<TweenScale>();
        tween.PlayReverse();

        EventDelegate.Add(tween.onFinished, Slice);
    }

    //章出现动画
    private void Slice()
    {
        //位移
        TweenPosition transAni = stampDown.gameObject.AddComponent<TweenPosition>();
        // The lower stamp slides 40 units down while turning 10 degrees, both over 0.1 s.
        transAni.from = stampDown.localPosition;
        transAni.to = new Vector3(stampDown.localPosition.x, stampDown.localPosition.y - 40f, stampDown.localPosition.z);
        transAni.duration = 0.1f;

        //旋转
        TweenRotation rotationAni = stampDown.gameObject.AddComponent<TweenRotation>();
        rotationAni.from = new Vector3(0f, 0f, 0f);
        rotationAni.to = new Vector3(0f, 0f, 10f);
        rotationAni.duration = 0.1f;

        //透明度
        //stamp
        TweenAlpha alphaAni = stampDown.gameObject.AddComponent<TweenAlpha>();
        alphaAni.from = 255f;
        alphaAni.to = 0f;
        alphaAni.duration = 0.1f;

        //background
        alphaAni = stampUp.gameObject.AddComponent<TweenAlpha>();
        alphaAni.from = 255f;
        alphaAni.to = 0f;
        alphaAni.duration = 0.1f;

        exchangeBtn.GetComponent<UILabel>().gradientBottom = new Color32(60, 60, 51, 255);

        // The note goes to the UIRootControl two levels up. QualityColorArray is indexed by
        // item_quality - 1, so quality 1 uses entry 0 and item_quality must be at least 1.
        UnityHelp.ShowNoteUIByErrorID(this.transform.parent.parent.GetComponent<UIRootControl>(), 21003, new string[] { UnityHelp.QualityColorArray[itemBaseInfo.item_quality-1] + PublicFunction.GetInstance().RemoveZero(itemBaseInfo.item_name) + "[-]" });
    }
}
