/*
 * Lists exchange gifts in a scrolling grid and runs exchanges through the shared
 * ExchangeActivityManager instance. Show caches the grid and the manager. A coroutine then loads
 * the ItemGoodsUI bundle if needed, and ShowList clones one row per gift. A Btn_Exchange click
 * stores the clicked row, sends the request and opens a block layer. Update polls the manager's
 * flags and clears each one before acting, so each is handled once per time it is set.
 * PromptBoxResponse handles the extra buttons of the error boxes for codes 74 and 90.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Games.GlobeDefine;
using DataTable;

public class ExchangeActivityUI : UIRootControl
{
    UIGrid grid = null;
    ExchangeActivityManager managerIns;
    ExchangeActivityItemUI selectedItem;
    DataManager _dataManager;

    void Update()
    {
        // isGetMessge only closes the block layer opened by the Btn_Exchange click; the exchange
        // result itself is handled through isExchanged below.
        if (managerIns.isGetMessge == true)
        {
            managerIns.isGetMessge = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
        }

        if (managerIns.isExchanged == true)
        {
            managerIns.isExchanged = false;
            if (managerIns.errorNo == 0)
            {
                // On success each required goods_num is subtracted from formulaItemNumDic under
                // its goods_id, so the dictionary must already hold every goods_id of the selected
                // gift; a stored 10 with a requirement of 3 becomes 7.
                for (int i = 0; i < selectedItem.exchangeGiftInfo.itemList.Count; ++i)
                {
                    managerIns.formulaItemNumDic[selectedItem.exchangeGiftInfo.itemList[i].goods_id] -= (uint)selectedItem.exchangeGiftInfo.itemList[i].goods_num;
                }

                uint tempIndex = selectedItem.exchangeGiftInfo.index;
                // Only gifts already tracked in receivedGiftDic get their received count raised;
                // an untracked index is left unchanged.
                if (managerIns.receivedGiftDic.ContainsKey(tempIndex) == true)
                {
                    managerIns.receivedGiftDic[tempIndex]++;
                }

                // Every active row recomputes its numbers, since the consumed items can also be
                // needed by other gifts.
                List<Transform> childs = grid.GetChildList();
                foreach (Transform tempItemTrans in childs)
                {
                    if (tempItemTrans.gameObject.activeSelf)
                    {
                        tempItemTrans.GetComponent<ExchangeActivityItemUI>().SetNum();
                    }
                }

                List<PromptGoodsInfoStruct> itemStructInfoList = new List<PromptGoodsInfoStruct>();
                itemStructInfoList.Add(selectedItem.resItemInfo);

                UnityHelp.ShowPromptBoxByGoods(this, 0, itemStructInfoList, null, PROMPTBOXTYPE.ONLY_DETERMINE);
            }
            else 
            {
                // The error code, cast to short, selects the tips entry. Codes 74 and 90 open
                // boxes with extra buttons that PromptBoxResponse answers. Any other code only
                // shows the tips text.
                STTipsText tempTips = StandardDataScript.GetInstance().GetTipsById((short)managerIns.errorNo);
                if (managerIns.errorNo == 74)
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, tempTips.tips_id, tempTips.tips_id, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE, -1, -1, UnityHelp.GetTipsStringById(1020), UnityHelp.GetTipsStringById(1021));
                }
                else if (managerIns.errorNo == 90)
                {
                    UnityHelp.ShowPromptBoxByErrorID(this, tempTips.tips_id, tempTips.tips_id, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE, -1, -1, UnityHelp.GetTipsStringById(11002), UnityHelp.GetTipsStringById(1021));
                }
                else
                {
                    UnityHelp.ShowNoteUIByMsg(this, tempTips.tips_txt);
                }
            }
        }
    }

    public void Show(object param = null)
    {
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        transform.FindChild("MainUI/Top/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17062);

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale(), 2);

        grid = transform.FindChild("MainUI/ScrollView/Grid").GetComponent<UIGrid>();

        managerIns = ExchangeActivityManager.GetInstance();

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale(), 2);

        // The row template needs the ItemGoodsUI prefab, so the list is built only after the
        // coroutine has it.
        new Task(DynamicLoadUIAssets());

        managerIns.InitSnowManAndSnowBall();
    }

    IEnumerator DynamicLoadUIAssets()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI")) // 加载ItemGoodsUI
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }

        ShowList();
    }

    void ShowList()
    {
        // The Item template under Grid is cloned once per entry of exchangeActivityGiftList. Each
        // clone is reset to zero position and unit scale under the grid before its Show and
        // SetNum.
        Transform tempItemRoot = transform.FindChild("MainUI/ScrollView/Grid/Item");
        GameObject tempGiftItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        foreach (ExchangeActivityManager.ExchangeGiftInfo tempGiftInfo in managerIns.exchangeActivityGiftList)
        {
            Transform tempItemRootTrans = Instantiate(tempItemRoot) as Transform;

            tempItemRootTrans.parent = grid.transform;
            tempItemRootTrans.localPosition = Vector3.zero;
            tempItemRootTrans.localScale = Vector3.one;

            tempItemRootTrans.GetComponent<ExchangeActivityItemUI>().Show(tempGiftInfo, tempGiftItemGoodsUI.transform);
            tempItemRootTrans.GetComponent<ExchangeActivityItemUI>().SetNum();
        }

        // The start y is set after all clones exist and before repositionNow, because
        // GetGridOffset walks the grid's children.
        grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, GetGridOffset(), 0);
        grid.repositionNow = true;
    }

    public override void ButtonClick(string btnName, GameObject go)
    {
        switch (btnName)
        {
            case "Mask_t":
            case "Btn_Close":
                UnityHelp.PlayWindowScaleOutAnimation(gameObject, () =>
                {
                    gameObject.SetActive(false);
                    // Closing also unloads the OnlineGiftUIAtlas atlas before the object is
                    // destroyed.
                    AssetsManager.GetInstance().UnloadUIAtlasbyUIName("OnlineGiftUIAtlas");
                    Destroy(gameObject);
                }, null, UnityHelp.GetFitScreenScale());
                break;

            case "Btn_Exchange":
                // Update reads this row's exchangeGiftInfo and resItemInfo when the reply arrives;
                // a second click before then replaces it.
                selectedItem = go.GetComponent<ExchangeActivityItemUI>();
                ExchangeActivityManager.GetInstance().SendExchangeMsg(selectedItem.exchangeGiftInfo.index);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1.0f, 100);
                break;
        }
    }

    /// <summary>
    /// The start y is 320 plus 175 for each row before the first row with canExchange. When fewer
    /// than 3 rows remain from that row on, it is pulled back 175 per remaining row. Example: with
    /// 5 rows and the first exchangeable at index 3, 320 + 3*175 = 845, 5 - 3 = 2 rows remain, so
    /// the result is 845 - 350 = 495. With no exchangeable row the result is 320.
    /// </summary>
    float GetGridOffset()
    {
        float tempFirstOffset = 320.0f;
        float tempOffSet = 175.0f;

        List<Transform> childs = grid.GetChildList();
        // The first child is excluded from the rows counted.
        childs.RemoveAt(0);

        for (int i = 0; i < childs.Count; ++i)
        {
            if (childs[i].GetComponent<ExchangeActivityItemUI>().canExchange)
            {
                int tempCanExchange = childs.Count - i;
                if (tempCanExchange < 3)
                {
                    return tempFirstOffset - tempCanExchange * 175;
                }

                return tempFirstOffset;
            }

            tempFirstOffset += tempOffSet;
        }

        return 320.0f;
    }

    #region PromptBoxInterface

    /// <summary>
    /// Only answers to tags 74 and 90 are acted on. A handled answer opens the named function UI,
    /// then destroys this window and the OprViewUI child of the UI root. Any other answer leaves
    /// both open.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        bool tempIsClose = false;
        if (msgTag == 74)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.DETERMINE:
                    _dataManager.OpenFunctionUI("PosTraining");
                    tempIsClose = true;
                    break;

                case PROMPTBOXTAG.CANCLE:
                    _dataManager.OpenFunctionUI("PlayerChooseListUI", 2);
                    tempIsClose = true;
                    break;

                case PROMPTBOXTAG.MIDDLE:
                    _dataManager.OpenFunctionUI("PlayerChooseListUI", 4);
                    tempIsClose = true;
                    break;
            }
        }
        else if (msgTag == 90)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.DETERMINE:
                    _dataManager.OpenFunctionUI("EquipSystemUI", 3);
                    tempIsClose = true;
                    break;
                case PROMPTBOXTAG.CANCLE:
                    _dataManager.OpenFunctionUI("EquipSystemUI", 1);
                    tempIsClose = true;
                    break;
            }
        }

        if (tempIsClose == true)
        {
            Destroy(gameObject);
            Destroy(NGUITools.GetRoot(this.gameObject).transform.FindChild("OprViewUI").gameObject);
        }
    }
    #endregion
}
