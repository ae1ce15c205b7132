/*
 * Shows the pending-reward window and lets the player claim rewards one row at a time. Show caches
 * the manager and the scene DataManager, hides the row template and plays the open animation. It
 * then starts a coroutine that loads the goods-icon bundle if needed before building rows. A claim
 * click parses the row name as the award ID, opens a blocking layer and sends the claim. Update
 * then waits for the manager's isReceivedMsg flag, closes the layer, shows the goods or an error
 * note, and rebuilds the list on success.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 奖励中心界面：列出 AwardCenterManager 中的待领取奖励，每行一个领取按钮。
/// </summary>
public class AwardCenterUI : UIRootControl
{
    private UIGrid grid = null;
    private Transform itemTemplate = null;
    private AwardCenterManager managerIns = null;
    private DataManager _dataManager = null;

    void Update()
    {
        // Update can run before Show has cached the manager, so it does nothing until then.
        if (managerIns == null)
            return;

        if (managerIns.isReceivedMsg)
        {
            // Cleared first so that one reply is handled only once.
            managerIns.isReceivedMsg = false;
            _dataManager.CloseBlocklayer();
            if (managerIns.errorNo == 0)
            {
                if (managerIns.receivedGoodsList.Count > 0)
                {
                    UnityHelp.ShowPromptBoxByGoods(this, 0, managerIns.receivedGoodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE);
                }
                // The claimed reward has already been removed from the manager's list, so
                // rebuilding drops its row.
                ShowList();
            }
            else
            {
                // The unsigned error number is narrowed to short for the note lookup.
                UnityHelp.ShowNoteUIByErrorID(this, (short)managerIns.errorNo);
            }
        }
    }

    public void Show(object param = null)
    {
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        managerIns = AwardCenterManager.GetInstance();
        gameObject.SetActive(true);

        grid = transform.FindChild("MainUI/ScrollView/Grid").GetComponent<UIGrid>();
        itemTemplate = transform.FindChild("MainUI/ScrollView/Grid/Item");
        // The template stays in the grid as a disabled child and is cloned once for each reward.
        itemTemplate.gameObject.SetActive(false);

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale());

        new Task(DynamicLoadUIAssets(), true);
    }

    IEnumerator DynamicLoadUIAssets()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
        // Rows are built only after the goods-icon bundle is available, because each row
        // instantiates that prefab.
        ShowList();
    }

    /// <summary>
    /// 按奖励列表重建各行
    /// </summary>
    void ShowList()
    {
        // Every row except the template is detached and then destroyed. Detaching takes it out of
        // the grid at once, since Destroy only takes effect at the end of the frame.
        foreach (Transform child in grid.GetChildList())
        {
            if (child != itemTemplate)
            {
                child.parent = null;
                Destroy(child.gameObject);
            }
        }

        GameObject itemGoodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        Transform root = NGUITools.GetRoot(gameObject).transform;
        // send_time is added as seconds to 1970-01-01 00:00; for example, 86400 is shown as
        // 1970-01-02 00:00.
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0);

        foreach (AwardCenterManager.AwardInfo award in managerIns.awardInfoList)
        {
            Transform item = Instantiate(itemTemplate) as Transform;
            item.parent = grid.transform;
            item.gameObject.SetActive(true);
            item.localPosition = Vector3.zero;
            item.localScale = Vector3.one;
            // The award ID becomes the row name, which is the only place the click handler reads
            // it from.
            item.name = award.award_id.ToString();

            item.FindChild("Lb_Title").GetComponent<UILabel>().text = award.title;
            item.FindChild("Lb_Time").GetComponent<UILabel>().text = epoch.AddSeconds(award.send_time).ToString("yyyy-MM-dd HH:mm");

            UIGrid goodsGrid = item.FindChild("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < award.goodsList.Count; i++)
            {
                Transform goods = Instantiate(itemGoodsUIPre.transform) as Transform;
                goods.parent = goodsGrid.transform;
                goods.gameObject.SetActive(true);
                goods.localPosition = Vector3.zero;
                goods.localScale = Vector3.one;
                goods.GetComponent<ItemGoodsUI>().SetGoodsInfo(award.goodsList[i], true, root);
            }
            // Setting repositionNow lets the goods grid lay out its new children; the outer grid
            // gets the same flag after the loop.
            goodsGrid.repositionNow = true;

            Transform btn = item.FindChild("Btn_Receive");
            btn.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
            UIButtonControl btnControl = btn.GetComponent<UIButtonControl>();
            btnControl.uiRootControl = this;
            btnControl.bSendObject = true;
            // The row is set as the button's container. The two-argument ButtonClick parses
            // go.name as the award ID, which matches the row name set above.
            btnControl.SetContainerObj(item.gameObject);
        }
        grid.repositionNow = true;
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Mask_t":
            case "Btn_Close":
                Hide();
                break;
        }
    }

    public override void ButtonClick(string btnName, GameObject go)
    {
        switch (btnName)
        {
            case "Btn_Receive":
                uint awardId = 0;
                // A name that fails to parse sends nothing and opens no blocking layer.
                if (uint.TryParse(go.name, out awardId))
                {
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                    managerIns.SendReceiveReward(awardId);
                }
                break;
            case "Mask_t":
            case "Btn_Close":
                Hide();
                break;
        }
    }

    public void Hide()
    {
        // The window is deactivated and destroyed only in the completion callback, after the close
        // animation finishes.
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, () =>
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }, null, UnityHelp.GetFitScreenScale());
    }
}
