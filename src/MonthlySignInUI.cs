/*
 * Shows the monthly sign-in window: a grid of up to 31 day cells for the current month, a banner
 * with the signed-in day count, a double-reward hint, a description panel and an award popup.
 * Sign-in progress lives in two static fields. OnGetMonthlySignInInfo can fill them before any
 * window exists, and OnSignIn updates them from the claim reply. Show runs Init, which registers
 * OnSignIn and works out the month, then a coroutine builds the cells and picks the focused one.
 * The reply handler only sets flags; Update then closes the block layer, shows the award and
 * redraws the focused cell, in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.ComponentModel;

public class MonthlySignInUI : UIRootControl
{
    /// <summary>
    /// Days signed so far and today's status; the status is cast straight to
    /// MonthlySignInItemUI.STATE.
    /// </summary>
    static ushort sign_in_days_total;
    static ushort sign_in_status_today;

    /// <summary>
    /// The cell that today's claim applies to. ShowSignInItems assigns it, and ShowAwardUI,
    /// ShowHint and UpdateSignInInfo all use it.
    /// </summary>
    public MonthlySignInItemUI focusItemUI;

    bool isReceivedMsg = false;
    bool isSignIn = false;

    DateTime dateTime;

    #region GUI

    public void Show(object param = null)
    {
        transform.parent = param as Transform;
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale());

        Init();
        StartCoroutine(ShowSignInItems());
    }

    public void Update()
    {
        if (isReceivedMsg)
        {
            isReceivedMsg = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
        }

        if (isSignIn)
        {
            isSignIn = false;
            // ShowAwardUI reads the focused cell's state before UpdateSignInInfo overwrites it, so
            // this order decides whether the double-reward wording applies.
            ShowAwardUI();
            UpdateSignInInfo();

            MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
        }
    }

    public void Init()
    {
        // Assigning with = replaces any earlier handler.
        NetWorkManager.GetInstance().OnMonthSignIn = new NetWorkManager.GC_MONTH_LOGIN_P(OnSignIn);
        
        // Game time is treated as seconds since 1 January 1970; for example, 86400 gives 2 January
        // 1970. Only the month is used, for the title and to choose the reward column.
        dateTime = new DateTime(1970, 1, 1);
        int time = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
        dateTime = dateTime.AddSeconds(time);

        string month = string.Format(UnityHelp.GetTipsStringById(164), dateTime.Month);
        transform.FindChild("BG/Lb_Title").GetComponent<UILabel>().text = month;

        string introduceStr = string.Format(UnityHelp.GetTipsStringById(165), sign_in_days_total);
        transform.FindChild("Banner/Lb_SignInNum").GetComponent<UILabel>().text = introduceStr;

        transform.FindChild("Award/Btn_Award_OK/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11000);

        transform.FindChild("DoubleHint/Lb_Hint_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(171);
        transform.FindChild("DoubleHint/Lb_Hint_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(172);
        transform.FindChild("DoubleHint/Lb_Hint_3").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(173);
        transform.FindChild("DoubleHint/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12029);
        transform.FindChild("DoubleHint/Btn_Hint_Cancel/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11001);
        transform.FindChild("DoubleHint/Btn_Recharge/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(118);

        string text = UnityHelp.GetTipsStringById(166) +"\n\n"+ UnityHelp.GetTipsStringById(167) + "\n\n" + UnityHelp.GetTipsStringById(168);
        transform.FindChild("Description/Label").GetComponent<UILabel>().text = text;

    }

    private IEnumerator ShowSignInItems()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }

        List<monthly_sign_in_info> monthlySignInInfoList = StandardDataScript.GetInstance().GetMonthlySignInInfo();
        GameObject itemUIPrefab = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        
        Transform item = transform.FindChild("Item");
        Transform scrollView = transform.FindChild("ScrollView");

        int month = dateTime.Month;

        // Always walks 31 days, so the sign-in table needs at least 31 rows, and each row's reward
        // array needs an entry for every month up to the current one. An empty string for the
        // month skips that day.
        for (int i = 0; i < 31; i++)
        {
            string award = monthlySignInInfoList[i].reward[month-1];

            if(award != string.Empty)
            {
                Transform awardItem = Instantiate(item) as Transform;
                awardItem.parent = scrollView;
                // Six cells per row, 140 apart; for example, day index 7 sits in column 1, row 1,
                // at (-210, -40).
                awardItem.localPosition = new Vector3(-350 + (i % 6) * 140,100 - 140 * (i / 6),0);
                awardItem.localScale = Vector3.one;

                // Only the first goods parsed from the reward string is shown.
                List<PromptGoodsInfoStruct> info = UnityHelp.GetGoodsListFromString(award, '|', ',');

                MonthlySignInItemUI.ItemInfo itemInfo = new MonthlySignInItemUI.ItemInfo();
                itemInfo.info = info[0];
                itemInfo.double_vip = monthlySignInInfoList[i].double_vip_lv;

                // Days before the signed count are claimed, and days after count + 1 are future;
                // only days count and count + 1 depend on today's status. With count 5, status
                // RECEIVIABLE marks day 5 claimed and makes day 6 claimable and focused. Any other
                // status gives day 5 that status and the focus, and leaves day 6 NORMAL. With
                // count 0 and a status other than RECEIVIABLE, no cell is focused.
                int day = i + 1;
                if (day < sign_in_days_total)
                {
                    itemInfo.state = MonthlySignInItemUI.STATE.RECEIVED;
                }
                else if (day > sign_in_days_total + 1)
                {
                    itemInfo.state = MonthlySignInItemUI.STATE.NORMAL;
                }
                else
                {
                    MonthlySignInItemUI.STATE state = (MonthlySignInItemUI.STATE)sign_in_status_today;
                     
                    if (day == sign_in_days_total)
                    {
                        if (state == MonthlySignInItemUI.STATE.RECEIVIABLE)
                        {
                            itemInfo.state = MonthlySignInItemUI.STATE.RECEIVED;
                        }
                        else
                        {
                            itemInfo.state = state;
                            focusItemUI = awardItem.GetComponent<MonthlySignInItemUI>();
                        }
                    }
                    else if (day == sign_in_days_total + 1)
                    {
                        if (state == MonthlySignInItemUI.STATE.RECEIVIABLE)
                        {
                            itemInfo.state = state;
                            focusItemUI = awardItem.GetComponent<MonthlySignInItemUI>();
                        }
                        else
                        {
                            itemInfo.state = MonthlySignInItemUI.STATE.NORMAL;
                        }
                    }
                }
                
                awardItem.gameObject.GetComponent<MonthlySignInItemUI>().Show(
                        transform, itemUIPrefab.transform, itemInfo);
            }
        }
        // Resets the scroll view once all cells are placed.
        scrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Shows the focused cell's reward. The double handling applies only when its state is
    /// RECEIVIABLE and double_vip is positive. If the player meets the VIP level, the shown count
    /// is doubled and the title changes; otherwise a hint names the level and the OK button moves
    /// from y -50 to -100.
    /// </summary>
    private void ShowAwardUI()
    {
        PromptGoodsInfoStruct info = focusItemUI.itemInfo.info;
        transform.FindChild("Award/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12033);
        

        UILabel label_Hint = transform.FindChild("Award/Lb_Hint").GetComponent<UILabel>();
        label_Hint.gameObject.SetActive(false);

        int vip = focusItemUI.itemInfo.double_vip;
        transform.FindChild("Award/Btn_Award_OK").localPosition = new Vector3(0, -50, 0);

        if (focusItemUI.itemInfo.state == MonthlySignInItemUI.STATE.RECEIVIABLE)
        {
            if (vip > 0)
            {
                if (vip <= RoleManager.getInstance().GetVipLV())
                {
                    info.goods_num *= 2;
                    string hintText = string.Format(UnityHelp.GetTipsStringById(170),vip);
                    transform.FindChild("Award/Lb_Title").GetComponent<UILabel>().text = hintText;
                }
                else
                {
                    string hintText = string.Format(UnityHelp.GetTipsStringById(169), vip);
                    label_Hint.gameObject.SetActive(true);
                    label_Hint.text = hintText;

                    transform.FindChild("Award/Btn_Award_OK").localPosition = new Vector3(0, -100, 0);
                }
            }
        }

        transform.FindChild("Award").gameObject.SetActive(true);

        Transform iconTrasn = transform.FindChild("Award/Icon");
        Transform item_icon = iconTrasn.FindChild("Item");
        // The popup's goods icon is created once under Award/Icon, named Item, and reused.
        if (item_icon == null)
        {
            item_icon = Instantiate(AssetsManager.GetInstance().GetUIObject("ItemGoodsUI").transform) as Transform;
            item_icon.parent = iconTrasn;
            item_icon.localPosition = Vector3.zero;
            item_icon.localScale = Vector3.one;
            item_icon.name = "Item";
            item_icon.gameObject.SetActive(true);
        }

        item_icon.GetComponent<ItemGoodsUI>().SetGoodsInfo(info, false, null, true);
    }
    #endregion

    #region 外部操作
    /// <summary>
    /// 显示获取双倍礼包的详细信息
    /// </summary>
    public void ShowHint()
    {
        transform.FindChild("DoubleHint").gameObject.SetActive(true);
        int vip = focusItemUI.itemInfo.double_vip;
        // The sprite is named from the focused cell's level; for example, 4 gives vip4.
        transform.FindChild("DoubleHint/Sp_DoubleVIP").GetComponent<UISprite>().spriteName = "vip" + vip;
    }
    #endregion

    #region 内部操作
    #endregion

    #region 响应事件
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        { 
            case "Btn_Close":
                // Closing removes the LoginGiftUI entry from the shown-UI list, then Hiden
                // destroys the window after the animation.
                UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.LoginGiftUI);
                UnityHelp.PlayWindowScaleOutAnimation(gameObject, new EventDelegate.Callback(Hiden), null, UnityHelp.GetFitScreenScale());
                break;
            case "Btn_Description":
                transform.FindChild("Description").gameObject.SetActive(true);
                break;
            case "Btn_Hint_Close":
            case "Btn_Hint_Cancel":
                transform.FindChild("DoubleHint").gameObject.SetActive(false);
                break;
            case "Btn_Recharge":
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("Recharge_UI", 1);
                break;
            case "Btn_Award_OK":
                transform.FindChild("Award").gameObject.SetActive(false);
                break;
            case "Mask_Description":
                transform.FindChild("Description").gameObject.SetActive(false);
                break;
        }
    }

    private void Hiden()
    {
        gameObject.SetActive(false);
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("MonthlySignInUIAtlas");
        Destroy(gameObject);
    }

    #region 消息处理
    /// <summary>
    /// 获得玩家当前月签到信息
    /// </summary>
    /// <param name="buffer"></param>
    public static void OnGetMonthlySignInInfo(byte[] buffer)
    {
        int offset = 0; 
        // Expects at least four bytes: the day count at offset 0 and today's status at offset 2,
        // both unsigned 16-bit; fewer bytes make BitConverter throw.
        sign_in_days_total = BitConverter.ToUInt16(buffer, offset);
        offset += 2;
        sign_in_status_today = BitConverter.ToUInt16(buffer, offset);
    }

    public void OnSignIn(byte[] buffer)
    {
        int offset = 0;
        // Reply layout: a four-byte error code, then on success the same two 16-bit values as
        // OnGetMonthlySignInInfo, eight bytes in all.
        uint error_code = BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        if (error_code == 0)
        {
            sign_in_days_total = BitConverter.ToUInt16(buffer, offset);
            offset += 2;
            sign_in_status_today = BitConverter.ToUInt16(buffer, offset);

            // Both flags are read only in Update. isSignIn is set only on success; isReceivedMsg
            // is set for every reply so the block layer always closes.
            isSignIn = true;
        }
        isReceivedMsg = true;
    }

    public void UpdateSignInInfo()
    {
        string introduceStr = string.Format(UnityHelp.GetTipsStringById(165), sign_in_days_total);
        transform.FindChild("Banner/Lb_SignInNum").GetComponent<UILabel>().text = introduceStr;

        // Only the focused cell takes the new status and redraws; the other cells are not rebuilt.
        focusItemUI.itemInfo.state = (MonthlySignInItemUI.STATE)sign_in_status_today;
        focusItemUI.SetItem();
    }
    #endregion


    public static bool IsShowIcon()
    {
        // True for any status other than RECEIVED, including NORMAL and values outside the enum.
        // It reads only the static fields, so it reflects the last info or sign-in reply.
        MonthlySignInItemUI.STATE state = (MonthlySignInItemUI.STATE)sign_in_status_today;

        return state != MonthlySignInItemUI.STATE.RECEIVED;
    }
    #endregion
}
