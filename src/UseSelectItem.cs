/*
 * One selectable option in UseSelectGoodsUI. StepValue stores the "type,id,num" string and builds
 * the icon from the ItemGoodsUI template, plus a quality-colored name chosen by goods type.
 * Clicking the check box flips the option's own tick and reports its id to the owning dialog set
 * through setSendObj, which keeps the shared selection list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UseSelectItem : UIRootControl 
{
    private Transform sender;
    private Transform spIcon;
    private Transform LabelName;
    private Transform btnGou;
    private Transform Gou;
    public string iteminfo;
    /// <summary>
    /// Tick state of this option; it flips together with the dialog's SelectList on every click, so
    /// the two stay in step.
    /// </summary>
    private bool isSelect = false;
    void Awake()
    {
        spIcon = transform.Find("sp_Icon");
        LabelName = transform.Find("Label");
        btnGou = transform.Find("sp_state");
        Gou = btnGou.Find("sp_gou"); 


	}	
	// Use this for initialization
	void Start () 
    {
    }

	
	// Update is called once per frame
	void Update () 
    {
	}
    
    private IEnumerator AddIcon() 
    {
        // Relies on the ItemGoodsUI asset that the owning dialog loads before it creates the
        // options.
        GameObject tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);
        PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();

        string[] tmp = iteminfo.Split(',');
        itemInfo.goods_type = int.Parse(tmp[0]);
        itemInfo.goods_id = uint.Parse(tmp[1]);
        itemInfo.goods_num = int.Parse(tmp[2]);

        Transform ItemGoodsUI = Instantiate(tempItemGoodsUI.transform) as Transform;
        ItemGoodsUI.gameObject.SetActive(true);
        ItemGoodsUI.parent = spIcon;
        ItemGoodsUI.localPosition = Vector3.zero;
        ItemGoodsUI.localScale = Vector3.one;
        ItemGoodsUI.GetComponent<ItemGoodsUI>().SetGoodsInfo(
            itemInfo,
            true,
            NGUITools.GetRoot(gameObject).transform,
            false,
			true
            );

        //获取名字
        switch (itemInfo.goods_type)
        {
            case (int)ITEM_TYPE.PLAYER:
                PlayerInfoBase playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(itemInfo.goods_id);
                LabelName.GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(playerInfoBase.player_name, playerInfoBase.quality);
                break;
            case (int)ITEM_TYPE.PACK:
                Gift_reward_info giftPackInfo = StandardDataScript.GetInstance().GetGiftRewardById(itemInfo.goods_id);
                LabelName.GetComponent<UILabel>().text = giftPackInfo.gift_name;
                break;
            default:
                Item_Base_Info item = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemInfo.goods_id);
                LabelName.GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(item.item_name, item.item_quality);
                break;

        }

        yield return null;
        
    
    }

    public void StepValue(string str) {
        iteminfo = str;
        StartCoroutine(AddIcon());
    }

    public void setButton(bool bl) 
    {
        // Shows or hides the whole check box; setGridState hides it on unpicked options once the
        // pick limit is reached.
        btnGou.gameObject.SetActive(bl);
    }

    public void  setSendObj(Transform tf) 
    {
        sender = tf;
    }

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "sp_state":
                if (isSelect)
                {
                    Gou.gameObject.SetActive(false);
                    isSelect = false;
                }
                else {
                    Gou.gameObject.SetActive(true);
                    isSelect = true;
                
                }

                string[] str = iteminfo.Split(',');            
                // setSendObj must have been called first, since the dialog is reached through
                // sender.
                sender.GetComponent<UseSelectGoodsUI>().Control(uint.Parse(str[1]));

                break;
        }
    }
}
