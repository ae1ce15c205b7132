/*
 * Shows a detail popup for one item. Show stores the item description passed in, and InitUI, run
 * from Awake, looks up the item's static record to choose the icon frame, chip marker, icon,
 * coloured name and description. Equipment also gets a level badge and a stat line built by
 * GetEquipDescByEquipId. These use the owned piece's intensify level when a guid is given and the
 * base level otherwise. Hide removes the popup from the page manager's registry before playing the
 * close animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GoodsDetailInfoUI : UIRootControl
{
    /// <summary>
    /// Assigned in Show from its parameter, which must be a PromptGoodsInfoStruct for the cast to
    /// succeed.
    /// </summary>
    private PromptGoodsInfoStruct goodsInfo;
    void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        uint item_id = goodsInfo.goods_id;
        Item_Base_Info infoBase = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(item_id);
        // Goods types 8 and 9 use the head-icon frame for their quality, and types 10 and 11 use
        // the equipment frame sprite. Every other type uses the goods frame, so quality 3 gives
        // "bg_equip_3" or "bg_goods_3".
        if (goodsInfo.goods_type == 8 || goodsInfo.goods_type == 9)
        {
            PublicFunction.SetHeadIconBg(transform.Find("GoodsInfo/Sp_IconFrame/Sp_IconBg"), (EPLAYERQUALITY)infoBase.item_quality);
        }
        else if (goodsInfo.goods_type == 10 || goodsInfo.goods_type == 11)
        {
            AssetsManager.GetInstance().SetUIAtlas(transform.Find("GoodsInfo/Sp_IconFrame/Sp_IconBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_equip_" + infoBase.item_quality);
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(transform.Find("GoodsInfo/Sp_IconFrame/Sp_IconBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_goods_" + infoBase.item_quality);
        }

        // The chip marker appears only for item types 9 and 11.
        transform.Find("GoodsInfo/Sp_IconFrame/Sp_ChipIcon").gameObject.SetActive(infoBase.item_type == 9 || infoBase.item_type == 11);

        UISprite itemIconSprite = transform.FindChild("GoodsInfo/Sp_IconFrame/Sp_Icon").GetComponent<UISprite>();
        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(infoBase.icon_id, itemIconSprite));
        UILabel itemNameLabel = transform.FindChild("GoodsInfo/Sp_InfoBg/Lb_GoodsName").GetComponent<UILabel>();
        // The colour array starts at index zero while quality starts at one, so quality 1 picks
        // the first colour. Quality must be at least 1.
        itemNameLabel.text = UnityHelp.QualityColorArray[infoBase.item_quality - 1] + infoBase.item_name;
        if (infoBase.item_type == 10)
        {
            Transform levelTrans = transform.FindChild("GoodsInfo/Sp_InfoBg/Sp_Lv");
            levelTrans.gameObject.SetActive(true);
            // The badge sits to the right of the name and moves 25 units per character, so a
            // 4-character name puts it at x = 150.
            levelTrans.localPosition = new Vector3(infoBase.item_name.Length * 25 + 50, levelTrans.localPosition.y, 0);
            UILabel levelLabel = levelTrans.FindChild("Lb_Lv").GetComponent<UILabel>();

            // A non-zero guid refers to an owned piece, so its current intensify level drives both
            // the stats and the badge.
            if (goodsInfo.goods_guid != 0)
            {
                EquipListInfo EListInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid((uint)goodsInfo.goods_guid);
                Equip_Info tmpEquipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(goodsInfo.goods_id);
                transform.FindChild("GoodsInfo/Sp_InfoBg/Lb_GoodsDesc").GetComponent<UILabel>().text =
                    GetEquipDescByEquipId(EListInfo.equip_inten_Lv, tmpEquipInfo);

                levelLabel.text = EListInfo.equip_inten_Lv.ToString();
            }
            else
            {
                // With no guid, the record's base level is used for both the stats and the badge.
                Equip_Info tmpEquipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(goodsInfo.goods_id);
                transform.FindChild("GoodsInfo/Sp_InfoBg/Lb_GoodsDesc").GetComponent<UILabel>().text = GetEquipDescByEquipId(tmpEquipInfo.equip_base_lv, tmpEquipInfo);
                levelLabel.text = tmpEquipInfo.equip_base_lv.ToString();
            }
        }
        else
        {
            transform.FindChild("GoodsInfo/Sp_InfoBg/Lb_GoodsDesc").GetComponent<UILabel>().text = infoBase.item_describe;
        }
        // Equipment (item type 10) gets a different header text from other items.
        transform.FindChild("HeadBg/Label").GetComponent<UILabel>().text = infoBase.item_type == 10 ? UnityHelp.GetTipsStringById(14098) : UnityHelp.GetTipsStringById(12034);

    }

    public void Show(System.Object param = null)
    {
        goodsInfo = (PromptGoodsInfoStruct)param;
        UnityHelp.PlayWindowScaleInAniamtion(gameObject);
    }

    public void Hide()
    {
        // The entry is removed only when it is present, so calling Hide a second time leaves the
        // dictionary unchanged.
        if (UIPageManager.GetInstance().curShowUIInstanceDic.ContainsKey("GoodsDetailInfoUI"))
        {
            UIPageManager.GetInstance().curShowUIInstanceDic.Remove("GoodsDetailInfoUI");
        }
        UnityHelp.PlayWindowScaleOutAnimation(gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        // Only the mask closes this popup.
        switch (btnName)
        {
            case "Mask":
                Hide();
                break;
        }
    }

    /// <summary>
    /// Returns one colour-wrapped line listing each non-zero attribute of the equipment, or an
    /// empty string when the record's id is 0.
    /// </summary>
    private string GetEquipDescByEquipId(UInt16 intensify_lv, Equip_Info eInfo)
    {
        if (eInfo.equiq_id == 0)
        {
            return string.Empty;
        }

        // This opening colour tag is closed by "[-]" at the end.
        string str = "[2bc92c]";
        if (eInfo.attribute_1_id != 0)
        {
            str += StandardDataScript.GetInstance().GetPlayerAttrDesc(eInfo.attribute_1_id);
           // The value grows linearly with the intensify level and is truncated when shown:
           // intensity 2.5, level 3 and base 10 give 17.5, which is shown as 17.
           float tmpV = eInfo.attribute_1_value_intensity * intensify_lv + eInfo.attribute_1_value_base;
            str += ((int)tmpV).ToString();
            // Three spaces separate the attributes on one line.
            str += "   ";
        }
        if (eInfo.attribute_2_id != 0)
        {
            str += StandardDataScript.GetInstance().GetPlayerAttrDesc(eInfo.attribute_2_id);
            float tmpV = eInfo.attribute_2_value_intensity * intensify_lv + eInfo.attribute_2_value_base;
            str += ((int)tmpV).ToString();
            str += "   ";
        }
        if (eInfo.attribute_3_id != 0)
        {
            str += StandardDataScript.GetInstance().GetPlayerAttrDesc(eInfo.attribute_3_id);
            float tmpV = eInfo.attribute_3_value_intensity * intensify_lv + eInfo.attribute_3_value_base;
            str += ((int)tmpV).ToString();
            str += "   ";
        }
        if (eInfo.attribute_4_id != 0)
        {
            str += StandardDataScript.GetInstance().GetPlayerAttrDesc(eInfo.attribute_4_id);
            float tmpV = eInfo.attribute_4_value_intensity * intensify_lv + eInfo.attribute_4_value_base;
            str += ((int)tmpV).ToString();
            str += "   ";
        }
        str += "[-]";


        return str;
    }
}
