/*
 * Show clones the given goods prefab once per cost item into a grid and once more for the result.
 * It keeps each cost clone's count label and points the exchange button at the enclosing
 * ExchangeActivityUI, with this row as the container. SetNum must follow Show. It reads owned
 * counts and today's claims from ExchangeActivityManager, shows each cost as have/need, and works
 * out the remaining times. It enables the button only when every cost is covered and at least one
 * exchange is left.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 兑换有礼的一行：左边是消耗物品，右边是兑换所得物品，显示今天剩余兑换次数和兑换按钮。
/// </summary>
public class ExchangeActivityItemUI : MonoBehaviour
{
    public ExchangeActivityManager.ExchangeGiftInfo exchangeGiftInfo;
    public PromptGoodsInfoStruct resItemInfo;
    public bool canExchange = false;

    private List<UILabel> costNumLabels = new List<UILabel>();

    public void Show(ExchangeActivityManager.ExchangeGiftInfo giftInfo, Transform itemGoodsUIPre)
    {
        gameObject.SetActive(true);
        exchangeGiftInfo = giftInfo;
        resItemInfo = giftInfo.resItem;

        Transform root = NGUITools.GetRoot(gameObject).transform;
        UIGrid costGrid = transform.FindChild("CostGrid").GetComponent<UIGrid>();
        // costNumLabels[i] belongs to cost item i, and SetNum relies on that pairing.
        costNumLabels.Clear();
        for (int i = 0; i < giftInfo.itemList.Count; i++)
        {
            Transform item = Instantiate(itemGoodsUIPre) as Transform;
            item.parent = costGrid.transform;
            item.gameObject.SetActive(true);
            item.localPosition = Vector3.zero;
            item.localScale = Vector3.one;
            item.GetComponent<ItemGoodsUI>().SetGoodsInfo(giftInfo.itemList[i], true, root);
            costNumLabels.Add(item.FindChild("Lb_Num").GetComponent<UILabel>());
        }
        costGrid.repositionNow = true;

        Transform resItem = Instantiate(itemGoodsUIPre) as Transform;
        resItem.parent = transform.FindChild("Result");
        resItem.gameObject.SetActive(true);
        resItem.localPosition = Vector3.zero;
        resItem.localScale = Vector3.one;
        resItem.GetComponent<ItemGoodsUI>().SetGoodsInfo(resItemInfo, true, root);

        //兑换按钮把本行传给界面
        UIButtonControl btn = transform.FindChild("Btn_Exchange").GetComponent<UIButtonControl>();
        btn.uiRootControl = NGUITools.FindInParents<ExchangeActivityUI>(gameObject);
        btn.bSendObject = true;
        btn.SetContainerObj(gameObject);
    }

    /// <summary>
    /// 刷新消耗物品的 拥有/需要 数量和剩余次数，并决定能否兑换
    /// </summary>
    public void SetNum()
    {
        ExchangeActivityManager manager = ExchangeActivityManager.GetInstance();
        bool enough = true;
        for (int i = 0; i < exchangeGiftInfo.itemList.Count; i++)
        {
            PromptGoodsInfoStruct cost = exchangeGiftInfo.itemList[i];
            uint have = 0;
            // A goods ID missing from the dictionary leaves have at 0, which counts as not enough.
            manager.formulaItemNumDic.TryGetValue(cost.goods_id, out have);
            bool itemEnough = have >= cost.goods_num;
            enough = enough && itemEnough;
            if (i < costNumLabels.Count)
            {
                // Example: owning 3 of a needed 5 shows a red 3 followed by "/5".
                costNumLabels[i].text = (itemEnough ? UnityHelp.COLORString_Green : UnityHelp.COLORString_RED) + have + "[-]/" + cost.goods_num;
            }
        }

        uint received = 0;
        manager.receivedGiftDic.TryGetValue(exchangeGiftInfo.index, out received);
        // The values are unsigned, so they are compared before subtracting: 4 received against 3
        // daily would otherwise wrap around, and this gives 0 instead.
        uint leftTimes = exchangeGiftInfo.dailyTimes > received ? exchangeGiftInfo.dailyTimes - received : 0;
        transform.FindChild("Lb_Times").GetComponent<UILabel>().text = leftTimes + "/" + exchangeGiftInfo.dailyTimes;

        canExchange = enough && leftTimes > 0;
        Transform btn = transform.FindChild("Btn_Exchange");
        // Disabling the collider is what stops clicks; the gray tint only shows the state.
        btn.GetComponent<BoxCollider>().enabled = canExchange;
        btn.GetComponent<UISprite>().color = canExchange ? UnityHelp.COLOR_WHITE : UnityHelp.COLOR_GRAY;
    }
}
