/*
 * Fills one handbook row for a single quality of a player position or equipment type. It picks
 * every static-data entry of that quality, instantiates an item icon for each under the row's
 * Grid, greys out the ones not owned and writes a title with owned/total counts. Both public
 * setters take the quality as an index one below the stored quality value. They build goods
 * structs (type 8 for players, 10 for equipment) and pass them to SetGeneralInfo. SetGeneralInfo
 * sizes the grid, background sprite and collider from the icon count, and FinallySetMyOwnItems
 * asks HandbookDataManager about ownership for each icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandbookItem : UIRootControl
{
    /// <summary>
    /// Holds the Equip_Type or EPlayPosition value as an int so FinallySetMyOwnItems can cast it
    /// back; set by whichever setter ran last.
    /// </summary>
    private int smallType;//类型 装备/球员的小分类 不同小分类应用不同资源和显示不同信息
    /// <summary>
    /// 根据装备类型和品质设置一行信息
    /// </summary>
    public void SetEquipItemInfoByQuality(Equip_Type type, int equipQuality)
    {
        smallType = (int)type;
        List<Equip_Info> equipInfoList = StandardDataScript.GetInstance().GetEquipInfoListByEquipType(type);
        List<PromptGoodsInfoStruct> goodsInfoList = new List<PromptGoodsInfoStruct>();
        foreach (var item in equipInfoList)
        {
            Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(item.equiq_id);
            // equipQuality is an index, because the caller passes stored quality minus one; index
            // 2 matches items whose item_quality is 3.
            if (itemBaseInfo.item_quality == (equipQuality + 1))
            {
                PromptGoodsInfoStruct goodsStruct = new PromptGoodsInfoStruct();
                goodsStruct.goods_id = item.equiq_id;
                goodsStruct.goods_type = 10;
                goodsStruct.goods_num = 1;
                goodsInfoList.Add(goodsStruct);
            }
        }
        // Title opens with the quality color tag, '(' and two tip strings, with IDs offset by the
        // quality index and by the type value; the count and closing ')' are added in
        // SetGeneralInfo.
        string titleString = UnityHelp.QualityColorArray[equipQuality] + "(" + UnityHelp.GetTipsStringById((short)(32007 + equipQuality)) + UnityHelp.GetTipsStringById((short)(32000 + (int)type));
        this.SetGeneralInfo(titleString, goodsInfoList.Count, equipQuality, goodsInfoList);
    }

    public void SetPlayerItemInfoByQuality(EPlayPosition type, int playerQuality)
    {
        smallType = (int)type;
        List<PlayerInfoBase> playerInfoList = StandardDataScript.GetInstance().GetPlayerBaseInfoListByPos(type);
        List<PromptGoodsInfoStruct> goodsInfoList = new List<PromptGoodsInfoStruct>();
        foreach (var item in playerInfoList)
        {
            // Players of stored quality 7 are put in the row whose index is 5, that is stored
            // quality 6, because the position's quality list leaves 7 out.
            if (item.quality == (playerQuality + 1) || (item.quality == 7 && playerQuality == 5))
            //这是临时处理不知道是不是策划修改了球员品质枚举
            {
                PromptGoodsInfoStruct goodsStruct = new PromptGoodsInfoStruct();
                goodsStruct.goods_id = (uint)item.player_id;
                goodsStruct.goods_type = 8;
                goodsStruct.goods_num = 1;
                goodsInfoList.Add(goodsStruct);
            }
        }
        string titleString = UnityHelp.QualityColorArray[playerQuality] + "(" + UnityHelp.GetTipsStringById((short)(32007 + playerQuality)) + UnityHelp.GetTipsStringById((short)(51 + (int)type));
        this.SetGeneralInfo(titleString, goodsInfoList.Count, playerQuality, goodsInfoList);
    }

    private void SetGeneralInfo(string titlePrefixString, int typeTotalNum, int quality, List<PromptGoodsInfoStruct> goodsInfoList)
    {
        GameObject itemUIObj = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);

        if (null == itemUIObj)
        {
            Debug.Log("ItemGoodsUI 加载失败");
        }

        Transform grid = base.transform.FindChild("Grid");
        int ownNum = 0;
        foreach (var item in goodsInfoList)
        {
            // Only entries with a positive type and count get an icon; both setters always use a
            // count of 1.
            if (item.goods_type > 0 && item.goods_num > 0)
            {
                Transform itemObj = (Instantiate(itemUIObj.transform) as Transform);
                itemObj.parent = grid;
                itemObj.localPosition = Vector3.zero;
                itemObj.localScale = Vector3.one;
                itemObj.gameObject.SetActive(true);

                itemObj.GetComponent<ItemGoodsUI>().SetGoodsInfo(item, true, base.transform,true,false);

                // Adds 1 for each owned icon, giving the owned number in the title.
                ownNum += this.FinallySetMyOwnItems(itemObj, item);
            }
        }

        UISprite sprite1 = base.transform.FindChild("Sprite").GetComponent<UISprite>();

        int offset1;
        int offset2;
        // Background anchor offsets against the grid's top edge are chosen by icon count. More
        // than 10 icons use -375/-377, 6 to 10 use -225/-227, and 5 or fewer use -80/-82.
        if (goodsInfoList.Count > 15)
        {
            offset1 =-375;
            offset2 =-377;
        }
        else if (goodsInfoList.Count>10)
        {
            offset1 = -375;
            offset2 = -377;
        }
        else if (goodsInfoList.Count>5)
        {
            offset1 = -225;
            offset2 = -227;
        }
        else
        {
            offset1 = -80;
            offset2 = -82;
        }

        sprite1.bottomAnchor.target = grid;
        sprite1.bottomAnchor.relative = 1f;
        sprite1.bottomAnchor.absolute = offset2;
        sprite1.topAnchor.target = grid;
        sprite1.topAnchor.relative = 1f;
        sprite1.topAnchor.absolute = offset1;

        grid.GetComponent<UIGrid>().Reposition();
        // Rows hold 5 icons of 145 each, minus 50: 7 icons give (6/5+1)*145-50 = 240. Integer
        // division makes 0 icons count as one row.
        grid.GetComponent<UIWidget>().height = ((goodsInfoList.Count - 1) / 5 + 1) * 145 - 50; //Item_UI 高 145 间隔 50

        BoxCollider bc = base.transform.GetComponent<BoxCollider>();
        // The collider covers the grid plus 110 and is shifted down so its top edge sits 40 above
        // the row origin; a 240 grid gives height 350 and center y -135.
        float boxHeight = grid.GetComponent<UIWidget>().height + 110;
        bc.size = new Vector2(771, boxHeight);
        bc.center = new Vector2(0, -(boxHeight * 0.5f - 40));

        //设置标题字体色彩
        if (ownNum >= typeTotalNum)
        {//当获得个数大于等于该类型个数时显示颜色
            base.transform.FindChild("Bg_Title/Label_Title").GetComponent<UILabel>().text = titlePrefixString + UnityHelp.COLORString_Yellow + ownNum + "/" + typeTotalNum + UnityHelp.QualityColorArray[quality] + ")[-]";
        }
        else
        {
            base.transform.FindChild("Bg_Title/Label_Title").GetComponent<UILabel>().text = titlePrefixString + UnityHelp.COLORString_WHITE + ownNum + "[-]" + UnityHelp.QualityColorArray[quality] + "/" + typeTotalNum + ")[-]";
        }
        //设置品质背景颜色
        base.transform.FindChild("Bg_Title").GetComponent<UISprite>().color = UnityHelp.ColorArray[quality];
    }

    /// <summary>
    /// 设置物品拥有状态 未拥有的灰色处理 返回是否拥有(1/0)
    /// </summary>
    private int FinallySetMyOwnItems(Transform item, PromptGoodsInfoStruct goodsStruct)
    {
        //球员

        if (goodsStruct.goods_type == 8)
        {
            if (HandbookDataManager.GetInstance().GetOwnPlayerModelIdListByPlayerPos((EPlayPosition)this.smallType).Contains(goodsStruct.goods_id))
            {
                return 1;
            }
            else
            {//灰色处理
                item.FindChild("Sp_ItemBg").GetComponent<UISprite>().color = UnityHelp.COLOR_GRAY;
                item.FindChild("Sp_Item").GetComponent<UISprite>().color = UnityHelp.COLOR_GRAY;
                return 0;
            }
        }

        //装备
        if (goodsStruct.goods_type == 10)
        {
            if (HandbookDataManager.GetInstance().GetOwnEquipModelIdListByEquipType((Equip_Type)this.smallType).Contains(goodsStruct.goods_id))
            {
                return 1;
            }
            else
            {//灰色处理
                item.FindChild("Sp_ItemBg").GetComponent<UISprite>().color = UnityHelp.COLOR_GRAY;
                item.FindChild("Sp_Item").GetComponent<UISprite>().color = UnityHelp.COLOR_GRAY;
                return 0;
            }
        }

        return 0;
    }

}
