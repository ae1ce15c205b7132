/*
 * Shows one merged bag item and lets the player pick a count with the plus and minus one, plus and
 * minus ten, and max buttons. Every change goes through SetUseNum, so the shown count stays within
 * the owned range. Show must run first: it stores the item, fills the icon and the name, and
 * caches the count label. Confirm opens a blocking layer, passes the item and the chosen count to
 * BagListUI.SendUseItem, then closes the window.
 */
using UnityEngine;

/// <summary>
/// 批量使用物品：为背包里的一个合并物品选择使用数量（1..拥有数量），确定后由 BagListUI 发送使用请求。
/// </summary>
public class BatchUseGoodsUI : UIRootControl
{
    private BagListUI.MergedBagitem goodsInfo;
    private int curUseNum = 1;
    private UILabel goodsNum;

    public void Show(object param = null)
    {
        // param must be a BagListUI.MergedBagitem; a value of another type makes this cast throw.
        goodsInfo = (BagListUI.MergedBagitem)param;
        gameObject.SetActive(true);
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, null, 2);

        Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsInfo.itemID);
        PromptGoodsInfoStruct goodsStruct = new PromptGoodsInfoStruct();
        goodsStruct.goods_id = goodsInfo.itemID;
        goodsStruct.goods_type = itemBaseInfo.item_type;
        goodsStruct.goods_num = (int)goodsInfo.num;
        transform.FindChild("Body/Bg_GoodsIcon/ItemGoodsUI").GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsStruct);
        transform.FindChild("Body/Bg_GoodsIcon/Lb_GoodsName").GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(itemBaseInfo.item_name, itemBaseInfo.item_quality);

        goodsNum = transform.FindChild("Body/Bg_GoodsNum/Lb_num").GetComponent<UILabel>();
        SetUseNum(1);
    }

    public void Hide()
    {
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, () => { Destroy(gameObject); });
    }

    /// <summary>
    /// 超出 1..拥有数量 的值被夹到边界
    /// </summary>
    private void SetUseNum(int num)
    {
        // Example with 25 owned: from 20, plus ten gives 30, which is clamped to 25; from 5, minus
        // ten gives -5, which is clamped to 1.
        curUseNum = Mathf.Clamp(num, 1, (int)goodsInfo.num);
        goodsNum.text = curUseNum.ToString();
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            case "Btn_TenAdd":
                SetUseNum(curUseNum + 10);
                break;
            case "Btn_OneAdd":
                SetUseNum(curUseNum + 1);
                break;
            case "Btn_TenReduce":
                SetUseNum(curUseNum - 10);
                break;
            case "Btn_OneReduce":
                SetUseNum(curUseNum - 1);
                break;
            case "Btn_Max":
                SetUseNum((int)goodsInfo.num);
                break;
            case "Btn_Determine":
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                BagListUI.SendUseItem(goodsInfo, (uint)curUseNum);
                Hide();
                break;
            case "Btn_Cancel":
            case "Btn_Close":
            case "Mask":
                Hide();
                break;
        }
    }
}
