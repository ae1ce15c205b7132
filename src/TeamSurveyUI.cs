/*
 * Fills and runs the team survey panel. Captions come from the tips table; values come from the
 * role, account and level tables. Each of the five positions shows two attribute bonuses looked up
 * for the current team level. Show calls ResetLabel, then Init, reparents the panel under the
 * given Transform and plays the scale-in, after which the name collider is resized and the mask
 * dimmed. Buttons close the panel, swap it for the system settings panel or open the rename popup,
 * whose success path writes the new name back through UpdateTeamName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TeamSurveyUI : UIRootControl
{

    /// <summary>
    /// Found in Init through the _SceneManager object; the rename button needs Init to have run
    /// first.
    /// </summary>
    DataManager commonDataManager;
    public UILabel lb_TeamInfoTitle;
    public UILabel lb_TeamStrenthTitle;
    public UILabel lb_InfoLeftText;
    public UILabel lb_vip;
    public UILabel lb_name;
    public UILabel lb_strenth;
    public UILabel lb_uid;
    public UILabel lb_level;

    public UIProgressBar progressBar_exp;
    public UILabel lb_exp;

    public UILabel lb_sg_attr1;
    public UILabel lb_sg_attr2;

    public UILabel lb_pg_attr1;
    public UILabel lb_pg_attr2;

    public UILabel lb_sf_attr1;
    public UILabel lb_sf_attr2;

    public UILabel lb_pf_attr1;
    public UILabel lb_pf_attr2;

    public UILabel lb_c_attr1;
    public UILabel lb_c_attr2;

    /// <summary>
    /// Fills values only; the captions and widths are set by ResetLabel, which Show calls before
    /// this.
    /// </summary>
    void Init()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        lb_uid.text = AccountInfo.GetInstance().IRoleID.ToString();
        lb_vip.text = "VIP" + RoleManager.getInstance().GetVipLV().ToString();
        lb_name.text = RoleManager.getInstance().GetCurTeamName();
        lb_strenth.text = RoleManager.getInstance().GetTeamStrength().ToString();
        lb_level.text = RoleManager.getInstance().GetGroupLv().ToString();

        //配置VIPLv
        UnityHelp.SetVipIcon(RoleManager.getInstance().GetVipLV(), transform.FindChild("Title/Vip").GetComponent<UISprite>());

        // Progress is current exp over the exp needed at the current team level, so 150 of 600
        // gives 0.25. The 1f factor forces a float division, since uint division would give 0.
        // When the table gives 0, the bar keeps its last value and the label reads, e.g., "150/0".
        uint currentexp = RoleManager.getInstance().GetGroupExp();
        uint requireexp = StandardDataScript.GetInstance().GetTeamLvUpFormId((int)RoleManager.getInstance().GetGroupLv()).exp_required;
        if (requireexp != 0)
        {
            progressBar_exp.value = currentexp * 1f / requireexp;
        }
        
        lb_exp.text = currentexp.ToString() + "/" + requireexp.ToString();

        // Every bonus label starts at "0", so a slot missing from the table shows 0 instead of a
        // value left from an earlier Show.
        lb_sg_attr1.text = "0";
        lb_sg_attr2.text = "0";

        lb_pg_attr1.text = "0";
        lb_pg_attr2.text = "0";

        lb_sf_attr1.text = "0";
        lb_sf_attr2.text = "0";

        lb_pf_attr1.text = "0";
        lb_pf_attr2.text = "0";

        lb_c_attr1.text = "0";
        lb_c_attr2.text = "0";

        //各个位置附加属性
        List<PosAttributeAddition> additionlist = StandardDataScript.GetInstance().GetPosAttributeAdditionByTeamLv(RoleManager.getInstance().GetGroupLv());
        // Each position accepts only its two attribute ids and ignores others. If the list holds
        // two entries for one slot, the later one wins. positionIndex values outside the five
        // cases are skipped.
        foreach (PosAttributeAddition add in additionlist)
        {
            switch((EPlayPosition)add.positionIndex)
            {
                case EPlayPosition.postion_sg:
                    {
                        if (add.attributeId == 3)
                        {
                            lb_sg_attr1.text = add.attributeValue.ToString();
                        }
                        else if (add.attributeId == 2)
                        {
                            lb_sg_attr2.text = add.attributeValue.ToString();
                        }
                    }
                    break;
                case EPlayPosition.postion_pg:
                    {
                        if (add.attributeId == 5)
                        {
                            lb_pg_attr1.text = add.attributeValue.ToString();
                        }
                        else if (add.attributeId == 7)
                        {
                            lb_pg_attr2.text = add.attributeValue.ToString();
                        }
                    }
                    break;
                case EPlayPosition.postion_sf:
                    {
                        if (add.attributeId == 1)
                        {
                            lb_sf_attr1.text = add.attributeValue.ToString();
                        }
                        else if (add.attributeId == 2)
                        {
                            lb_sf_attr2.text = add.attributeValue.ToString();
                        }
                    }
                    break;
                case EPlayPosition.postion_pf:
                    {
                        if (add.attributeId == 6)
                        {
                            lb_pf_attr1.text = add.attributeValue.ToString();
                        }
                        else if (add.attributeId == 8)
                        {
                            lb_pf_attr2.text = add.attributeValue.ToString();
                        }
                    }
                    break;
                case EPlayPosition.postion_c:
                    {
                        if (add.attributeId == 1)
                        {
                            lb_c_attr1.text = add.attributeValue.ToString();
                        }
                        else if (add.attributeId == 6)
                        {
                            lb_c_attr2.text = add.attributeValue.ToString();
                        }
                    }
                    break;
            }
        }

    }

    // 显示
    public void Show(object param = null)
    {
        
        ResetLabel();

        Init();

        // param is cast with as, so null or a non-Transform argument detaches the panel to the
        // scene root.
        base.transform.parent = param as Transform;
        UnityHelp.PlayWindowScaleInAniamtion(base.gameObject, new EventDelegate.Callback(OnAnimationFinished), transform.Find("BG/Mask").GetComponent<UISprite>(), UnityHelp.GetFitScreenScale());
    }
    //动画完成
    private void OnAnimationFinished()
    {
        // The name collider is resized only after the scale-in, and the mask is dimmed to 0.95 at
        // the same point.
        lb_name.ResizeCollider();
        transform.Find("BG/Mask").GetComponent<UISprite>().alpha = 0.95f;
    }
    // 更新label文字
    private void ResetLabel()
    {
        lb_TeamInfoTitle.text = UnityHelp.GetTipsStringById(140);
        lb_TeamStrenthTitle.text = UnityHelp.GetTipsStringById(15001);
        lb_InfoLeftText.text = UnityHelp.GetTipsStringById(141);

        transform.FindChild("Experience/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14085);
        transform.FindChild("Btn_SystemSetting/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14086);

        // For Vietnamese, Thai and English, each attribute caption and its background are widened
        // to 90. Other languages keep the prefab widths, and nothing here narrows them back.
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
        {
            transform.FindChild("PlayerInfo/Player_C/Attr_1/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_C/Attr_1").GetComponent<UILabel>().width = 90;
            transform.FindChild("PlayerInfo/Player_C/Attr_2/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_C/Attr_2").GetComponent<UILabel>().width = 90;

            transform.FindChild("PlayerInfo/Player_SG/Attr_1/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_SG/Attr_1").GetComponent<UILabel>().width = 90;
            transform.FindChild("PlayerInfo/Player_SG/Attr_2/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_SG/Attr_2").GetComponent<UILabel>().width = 90;

            transform.FindChild("PlayerInfo/Player_PG/Attr_1/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_PG/Attr_1").GetComponent<UILabel>().width = 90;
            transform.FindChild("PlayerInfo/Player_PG/Attr_2/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_PG/Attr_2").GetComponent<UILabel>().width = 90;

            transform.FindChild("PlayerInfo/Player_SF/Attr_1/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_SF/Attr_1").GetComponent<UILabel>().width = 90;
            transform.FindChild("PlayerInfo/Player_SF/Attr_2/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_SF/Attr_2").GetComponent<UILabel>().width = 90;

            transform.FindChild("PlayerInfo/Player_PF/Attr_1/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_PF/Attr_1").GetComponent<UILabel>().width = 90;
            transform.FindChild("PlayerInfo/Player_PF/Attr_2/Sp_ItemBg").GetComponent<UISprite>().width = 90;
            transform.FindChild("PlayerInfo/Player_PF/Attr_2").GetComponent<UILabel>().width = 90;
        }

        // Captions are set per slot, and some tip ids repeat across positions, e.g. 11010 for the
        // first attribute of both C and SF.
        transform.FindChild("PlayerInfo/Player_C/Attr_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11010);
        transform.FindChild("PlayerInfo/Player_C/Attr_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11013);
        transform.FindChild("PlayerInfo/Player_SG/Attr_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11012);
        transform.FindChild("PlayerInfo/Player_SG/Attr_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11011);
        transform.FindChild("PlayerInfo/Player_PG/Attr_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11015);
        transform.FindChild("PlayerInfo/Player_PG/Attr_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11016);
        transform.FindChild("PlayerInfo/Player_SF/Attr_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11010);
        transform.FindChild("PlayerInfo/Player_SF/Attr_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11011);
        transform.FindChild("PlayerInfo/Player_PF/Attr_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11013);
        transform.FindChild("PlayerInfo/Player_PF/Attr_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11017);
    }

    // 关闭界面
    public void Hide()
    {

        // Only the scale-out animation runs, with no callback, so this method does not deactivate
        // or destroy the panel, unlike the rename popup's Hide.
        UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, null, transform.Find("BG/Mask").GetComponent<UISprite>(), UnityHelp.GetFitScreenScale());
    }

    // Button
    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        // The click sound plays before the switch, so button names without a case still make a
        // sound.
        UnityHelp.PlaySound(NGUITools.GetRoot(base.gameObject).transform, "sfx_button_1");

        switch (btnName)
        {
            case "Mask":
            case "Btn_Back":
                {
                    Hide();
                }
                break;
            case "Btn_SystemSetting":
                {
                    // Run as a coroutine because the settings bundle may have to load before its
                    // object can be fetched.
                    StartCoroutine(ShowSystemSettingUI());
                }
                break;
            case "Btn_Rename":
                {
                    // The rename popup later finds this panel at MainWindowUI/TeamSurveyUI to
                    // refresh the title name.
                    commonDataManager.OpenFunctionUI("TeamRenameUI");
                }
                break;
        }
    }
    //打开系统设置界面
    IEnumerator ShowSystemSettingUI()
    {
        // The bundle is loaded only when its object is not already cached, and the coroutine waits
        // for that load before fetching it.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SystemSettingUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("SystemSettingUI", "sceneUI/MainUI/SystemSettingUI.unity3d"));
        }
        GameObject uiLoaded = AssetsManager.GetInstance().GetUIObject("SystemSettingUI");
        if (uiLoaded != null)
        {
            // The copy is placed beside this panel under the same parent, at zero offset and unit
            // scale, and its Show receives this panel's object.
            Transform uiInstance = Instantiate(uiLoaded.transform) as Transform;
            uiInstance.parent = transform.parent;
            uiInstance.localPosition = Vector3.zero;
            uiInstance.localScale = Vector3.one;
            uiInstance.GetComponent<SystemSettingUI>().Show(base.gameObject);
        }

        // Invoke finds UnActive by its name string, so renaming that method silently stops this
        // hide. It still runs after 0.05 s even when the settings panel failed to load.
        Invoke("UnActive", 0.05f);
    }

    /// <summary>
    /// Wrapper so Invoke, which takes a method name, can reach Hide.
    /// </summary>
    void UnActive()
    {
        Hide();
    }

    //刷新队伍名
    public void UpdateTeamName(string name)
    {
        // Writes to the Title/Lb_Name child found by path, not through lb_name; the rename popup
        // calls this after a successful rename.
        transform.FindChild("Title/Lb_Name").GetComponent<UILabel>().text = name;
    }
}
