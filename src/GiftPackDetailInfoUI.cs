/*
 * Opens a popup that lists the rewards of one gift pack. Show takes the pack id, and a coroutine
 * first makes sure the item prefab's bundle is loaded. It then reads the pack's reward record,
 * sets the title and lays out one item cell for each filled reward slot. AddItem shares the
 * running index with CreateItems, which uses the final count to enlarge the background when a
 * second row is needed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GiftPackDetailInfoUI : UIRootControl
{

    private GameObject itemPrefab;
    private Transform goodsContainer;
    private Transform buyBtn;
    /// <summary>
    /// Set in Show from its parameter and read by CreateItems to look up the reward record.
    /// </summary>
    private uint giftPackId;


    public void Show(System.Object param = null)
    {
        UnityHelp.PlayWindowScaleInAniamtion(gameObject);
        InitUI();
        InitLabel();
        // param must be a boxed uint, or the unboxing cast throws. The id is stored before the
        // coroutine starts so that CreateItems can read it.
        giftPackId = (uint)param;
        StartCoroutine(CreateItems());
    }

    private void InitUI()
    {
        goodsContainer = transform.FindChild("Sp_Goods");
        buyBtn = transform.FindChild("Btn_Buy");
    }

    public void InitLabel()
    {
        // This is a placeholder title that CreateItems replaces with the pack's name once the
        // assets are ready.
        transform.FindChild("HeadBg/Label").gameObject.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(27006);
    }


    public void Hide()
    {
        UnityHelp.PlayWindowScaleOutAnimation(gameObject);
    }


    /// <summary>
    /// Counts the cells placed so far, which sets the grid position of the next cell. It is reset
    /// at the start of each CreateItems run.
    /// </summary>
    int index = 0;
    IEnumerator CreateItems()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            // Waiting on the nested coroutine means the prefab exists before GetUIObject is called
            // below.
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }

        index = 0;

        Gift_reward_info giftInfo = StandardDataScript.GetInstance().GetGiftRewardById(giftPackId);
        transform.FindChild("HeadBg/Label").gameObject.GetComponent<UILabel>().text = UnityHelp.COLORString_Quality_5 + giftInfo.gift_name + "[-]";

        itemPrefab = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        AddItem(giftInfo.reward_item1_type, giftInfo.reward_item1_id, (int)giftInfo.reward_item1_num);
        AddItem(giftInfo.reward_item2_type, giftInfo.reward_item2_id, (int)giftInfo.reward_item2_num);
        AddItem(giftInfo.reward_item3_type, giftInfo.reward_item3_id, (int)giftInfo.reward_item3_num);
        AddItem(giftInfo.reward_item4_type, giftInfo.reward_item4_id, (int)giftInfo.reward_item4_num);
        AddItem(giftInfo.reward_item5_type, giftInfo.reward_item5_id, (int)giftInfo.reward_item5_num);
        AddItem(giftInfo.reward_item6_type, giftInfo.reward_item6_id, (int)giftInfo.reward_item6_num);

        // More than three cells means a second row, so the prompt background, its collider and the
        // goods panel are made taller to cover it.
        if (index > 3)
        {
            Transform promptBg = transform.FindChild("PromptBoxBg");
            promptBg.GetComponent<UISprite>().height = 380;
            promptBg.GetComponent<BoxCollider>().center = new Vector3(0, -219, 0);
            promptBg.GetComponent<BoxCollider>().size = new Vector3(558, 306, 1);

            transform.FindChild("Bg_Goods").GetComponent<UISprite>().height = 280;
        }
    }

    private void AddItem(int item_type, uint item_id, int item_num)
    {

        // A type of 0 marks an empty slot. It is skipped without advancing index, so the filled
        // cells stay next to each other.
        if (item_type != 0)
        {
            Transform itemTransform = Instantiate(itemPrefab.transform) as Transform;
            itemTransform.parent = goodsContainer;
            // Cells go in three columns 150 apart and rows 125 apart: index 0 lands at (-150, 10),
            // index 2 at (150, 10), and index 3 wraps to (-150, -115).
            itemTransform.localPosition = new Vector3(150 * (index % 3) - 150, 10 - 125 * (index / 3), 0);
            itemTransform.localScale = Vector3.one;
            itemTransform.GetComponent<BoxCollider>().size = new Vector3(80, 80, 1);
            index++;
            PromptGoodsInfoStruct prompbInfoStruct = new PromptGoodsInfoStruct();
            prompbInfoStruct.goods_type = item_type;
            prompbInfoStruct.goods_id = item_id;
            prompbInfoStruct.goods_num = item_num;
            itemTransform.gameObject.SetActive(true);
            itemTransform.GetComponent<ItemGoodsUI>().SetGoodsInfo(prompbInfoStruct, true, null, true, true);
        }
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":
                Hide();
                break;
        }
    }
}
