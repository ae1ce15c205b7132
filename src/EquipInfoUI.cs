/*
 * Show stores the equipment it is given, hides the change and intensify buttons, sets localized
 * labels, and fills the panel from the item and equipment tables, keyed by equip_ItemID. Each
 * attribute slot with a nonzero ID becomes one line: the attribute name plus its base value grown
 * by the intensify level. Up to four labels show these lines in order, and unused labels are
 * blanked. The change and intensify buttons open other UIs through DataManager.OpenFunctionUI.
 * Their callbacks set up the new UI with this equipment's GUID and the current position, then
 * destroy this window without the scale-out animation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装备信息界面：显示一件装备的图标、按品质着色的名字、强化等级、属性（基础值 + 强化等级 * 每级成长）和描述。
/// 更换、强化按钮默认隐藏，由打开者通过 ShowBtn 决定是否显示。
/// </summary>
public class EquipInfoUI : UIRootControl
{
    private EquipListInfo equipInfo;

    public void Show(object param = null)
    {
        gameObject.SetActive(true);
        // param must be an EquipListInfo; the cast throws for a value of another type.
        equipInfo = (EquipListInfo)param;

        // Both buttons are hidden on every Show, so an opener that calls ShowBtn must call it
        // after Show.
        transform.FindChild("Btn_Change").gameObject.SetActive(false);
        transform.FindChild("Btn_Inten").gameObject.SetActive(false);
        transform.FindChild("Btn_Change/Btn_Name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15002);
        transform.FindChild("Btn_Inten/Btn_Name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14027);
        transform.FindChild("HeadBg/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14098);

        SetEquipInfo();

        UnityHelp.PlayWindowScaleInAniamtion(gameObject);
    }

    /// <summary>
    /// 显示更换按钮、强化按钮
    /// </summary>
    public void ShowBtn(bool showChange, bool showInten)
    {
        transform.FindChild("Btn_Change").gameObject.SetActive(showChange);
        transform.FindChild("Btn_Inten").gameObject.SetActive(showInten);
    }

    private void SetEquipInfo()
    {
        Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(equipInfo.equip_ItemID);
        Equip_Info info = StandardDataScript.GetInstance().GetEquipInfoByID(equipInfo.equip_ItemID);

        AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("EquipInfo/Sp_IconBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_equip_" + itemInfo.item_quality);
        // The icon loads in a coroutine on this object, and the coroutine stops if this window is
        // destroyed first.
        StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(itemInfo.icon_id, transform.FindChild("EquipInfo/Sp_Icon").GetComponent<UISprite>()));

        transform.FindChild("EquipInfo/Lb_Name").GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(PublicFunction.GetInstance().RemoveZero(itemInfo.item_name), itemInfo.item_quality);
        transform.FindChild("EquipInfo/Lb_Lv").GetComponent<UILabel>().text = "Lv" + equipInfo.equip_inten_Lv.ToString();
        transform.FindChild("EquipInfo/Lb_Desc").GetComponent<UILabel>().text = itemInfo.item_describe;

        List<string> attrList = new List<string>();
        AddAttr(attrList, info.attribute_1_id, info.attribute_1_value_base, info.attribute_1_value_intensity);
        AddAttr(attrList, info.attribute_2_id, info.attribute_2_value_base, info.attribute_2_value_intensity);
        AddAttr(attrList, info.attribute_3_id, info.attribute_3_value_base, info.attribute_3_value_intensity);
        AddAttr(attrList, info.attribute_4_id, info.attribute_4_value_base, info.attribute_4_value_intensity);
        // Labels beyond the number of nonzero attributes are set to empty, so no old text remains.
        for (int i = 0; i < 4; i++)
        {
            UILabel label = transform.FindChild("EquipInfo/Attribute/Lb_Attr_" + (i + 1)).GetComponent<UILabel>();
            label.text = i < attrList.Count ? attrList[i] : string.Empty;
        }
    }

    private void AddAttr(List<string> attrList, uint attrId, float valueBase, float valueIntensity)
    {
        // An ID of 0 marks an unused slot and adds no line, so later attributes move up to fill
        // the gap.
        if (attrId == 0)
            return;
        // Example: base 50, growth 2.5 and level 3 give 57.5, which the cast cuts down to 57.
        uint value = (uint)(valueBase + equipInfo.equip_inten_Lv * valueIntensity);
        attrList.Add(PublicFunction.GetInstance().RemoveZero(StandardDataScript.GetInstance().GetPlayerAttrName(attrId)) + " +" + value.ToString());
    }

    public void Hide()
    {
        // The entry is removed before the close animation starts, so the page manager stops
        // listing this window straight away.
        if (UIPageManager.GetInstance().curShowUIInstanceDic.ContainsKey("EquipInfoUI"))
        {
            UIPageManager.GetInstance().curShowUIInstanceDic.Remove("EquipInfoUI");
        }
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, () => { Destroy(gameObject); });
    }

    delegate void CallbackShowUI(Transform obj);

    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":
                Hide();
                break;
            case "Btn_Change":
                {
                    // Finds only a direct child of the UI root named TeamInfoUI; if there is none,
                    // the dress UI still opens.
                    Transform teamInfoUI = NGUITools.GetRoot(gameObject).transform.Find("TeamInfoUI");
                    if (teamInfoUI != null)
                    {
                        teamInfoUI.GetComponent<TeamInfoUI>().Hide();
                    }
                    CallbackShowUI callback = new CallbackShowUI(CallbackShowEquipDressUI);
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipDressUI", null, callback);
                }
                break;
            case "Btn_Inten":
                {
                    CallbackShowUI callback = new CallbackShowUI(CallbackShowEquipIntensifyUI);
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipIntenfyUI", null, callback);
                }
                break;
        }
    }

    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        // Both click overloads behave the same way; the sender object is ignored.
        ButtonClick(btnName);
    }

    void CallbackShowEquipDressUI(Transform obj)
    {
        Equip_Info info = StandardDataScript.GetInstance().GetEquipInfoByID(equipInfo.equip_ItemID);
        obj.GetComponent<EquipDressUI>().OnEquipDressUIShow(equipInfo.equip_Guid, (Equip_Type)info.equip_type, (byte)RoleManager.getInstance().GetCurrentChoosePos(), true);
        // Destroyed directly, once the new UI has its data.
        Destroy(gameObject);
    }

    void CallbackShowEquipIntensifyUI(Transform obj)
    {
        obj.GetComponent<EquipIntenfyUI>().Init(equipInfo.equip_Guid, (byte)RoleManager.getInstance().GetCurrentChoosePos());
        Destroy(gameObject);
    }
}
