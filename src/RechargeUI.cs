/*
 * Shows the recharge window: the player's VIP level and progress toward the next level, six
 * purchasable items, and a payment request through the platform SDK when an item is clicked. Awake
 * caches labels, finds the SDK component when running on Android with the SF platform setting, and
 * fills the VIP panel. Show builds the item list from the recharge data, skipping month-card
 * entries, and fills slots bg_Item0 to bg_Item5 from it. ButtonClick maps each slot name to ToPay
 * with the same index, so slot i and list entry i must stay aligned. After a payment request,
 * SetVipInfo re-runs every five seconds until Hide cancels it and destroys the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RechargeUI : UIRootControl {

    UIProgressBar VipProgressBar; //VIP进度条
    UILabel lb_vipLevel; //VIP等级值
    UILabel lb_nextVipNeedNum; //升级VIP要充值的数值

    UILabel lb_tobeVipLevel; //要升级的VIP等级值

    LoginDataManager _loginDataManager;

    //充值项列表;
    List<Recharge_Item_Info> _rechargeItemInfoList;

    SFPlatformSDK sfPlatformSDK;

    void Awake()
    {
        _loginDataManager = LoginDataManager.getInstance();
        GetPlatformComponent();

        VipProgressBar = transform.Find("Pb_VipProgress").GetComponent<UIProgressBar>();
        lb_vipLevel = transform.Find("Sp_VipBack/Lb_VipLevel").GetComponent<UILabel>();
        lb_nextVipNeedNum = transform.Find("sp_dscbg/lb_limit").GetComponent<UILabel>();
        lb_tobeVipLevel = transform.Find("sp_dscbg/sp_vip/lb_lv").GetComponent<UILabel>();
        //文本
        UILabel lb_goShop = transform.Find("Bt_GoShop/lb_text").GetComponent<UILabel>();
        lb_goShop.text = UnityHelp.GetTipsStringById(27000);

        //每个商品的标签文字
        for (int i = 0; i < 6; i++)
        {
            UILabel lb = transform.Find("bg_ItemList/bg_Item" + i + "/Sp_flag/Lb_flag").GetComponent<UILabel>();
            lb.text = UnityHelp.GetTipsStringById(122);
        }

        //VIP信息面板
        SetVipInfo();
    }

    /// <summary>
    /// Looks up SFPlatformSDK on the _SceneManager object only when running on Android with
    /// GlobalSetting set to SFPLATFORMSDK; any other platform or setting leaves sfPlatformSDK null.
    /// </summary>
    void GetPlatformComponent()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            switch (GlobalSetting.game_SDKPltform)
            {
                case GameSDKPltform.SFPLATFORMSDK:
                    sfPlatformSDK = GameObject.Find("_SceneManager").GetComponent<SFPlatformSDK>();
                    break;
            }
        }
    }


    //界面管理挂载的控制方式
    public void Show(object args = null)
    {
        //得到付费项
        _rechargeItemInfoList = new List<Recharge_Item_Info>();
        // Month-card items are left out, and the remaining items keep the data list's order; the
        // display slots and ToPay both index this filtered list.
        foreach (Recharge_Item_Info item in StandardDataScript.GetInstance().GetRechargeItemInfoList())
        {
            if (!item.isMonthCard)
                _rechargeItemInfoList.Add(item);
        }

        //目前写死了6个商品的显示
        for (int i = 0; i < 6; i++)
        {
            // The loop reads entries 0 to 5, so the filtered list must hold at least six entries.
            Recharge_Item_Info info = _rechargeItemInfoList[i];
            // Money types not listed below keep the US flag; THB and VND get an empty sprite name
            // instead of a flag.
            string spriteName = "price_flag_us";
            switch (info.moneyTye)
            {
                case MoneyType.RMB:
                    spriteName = "price_flag_cn";
                    break;
                case MoneyType.USD:
                    spriteName = "price_flag_us";
                    break;
                case MoneyType.THB:
                    spriteName = "";
                    break;
                case MoneyType.VND:
                    spriteName = "";
                    break;
            }
            Transform item_trans = transform.FindChild("bg_ItemList/bg_Item" + i.ToString());
            // Example: currency name N, rechargeNum 60 and giveNum 6 give "N 60+6"; with giveNum 0
            // the "+" part is left out.
            item_trans.FindChild("textDim").GetComponent<UILabel>().text = info.gameCurrencyName + " " + info.rechargeNum + (info.giveNum > 0 ? ("+" + info.giveNum) : "");
            if (info.moneyTye == MoneyType.VND)
            {
                // The price is divided by 1000 and ".000 VND" is appended, so a price of 50000
                // shows as "50.000 VND".
                item_trans.FindChild("priceDim").GetComponent<UILabel>().text = ((float)info.price / 1000).ToString() + ".000 VND";
            }
            else if (info.moneyTye == MoneyType.THB)
            {
                string price = PublicFunction.GetInstance().FormatNumber(info.price.ToString());
                item_trans.FindChild("priceDim").GetComponent<UILabel>().text = price + "฿";
            }
            else
            {
                item_trans.FindChild("priceDim").GetComponent<UILabel>().text = info.price.ToString();
            }
            // RechargeAtlas, set here, is the atlas Hide releases when isUnloadAssets is true.
            item_trans.FindChild("priceFlag").GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("RechargeAtlas");
            item_trans.FindChild("priceFlag").GetComponent<UISprite>().spriteName = spriteName;
            item_trans.FindChild("Sp_flag").gameObject.SetActive(info.isRecommend);
            item_trans.FindChild("Sp_doubleFlag").gameObject.SetActive(info.isFirseDouble);
        }


        //播放窗体动效
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale(), 2);
    }

    /// <summary>
    /// Teardown runs in the scale-out animation's completion callback: the repeating refresh
    /// started by ToPay is cancelled, the window is deactivated and destroyed, and RechargeAtlas is
    /// released only if requested. Callers pass false when switching to the VIP window, which uses
    /// the same atlas.
    /// </summary>
    public void Hide(bool isUnloadAssets = true)
    {

        UnityHelp.PlayWindowScaleOutAnimation(gameObject,
            delegate
            {
                CancelInvoke("SetVipInfo");
                gameObject.SetActive(false);
                Destroy(gameObject);
                if (isUnloadAssets)
                {
                    //释放窗口图集资源
                    AssetsManager.GetInstance().UnloadUIAtlasbyUIName("RechargeAtlas");
                }
            },
            null, UnityHelp.GetFitScreenScale());
    }

    /// <summary>
    /// Reads the player's VIP level, total recharge and the table entry for the next level, then
    /// fills the header. It runs from Awake and, after a payment request, every five seconds.
    /// </summary>
    void SetVipInfo()
    {
        Vip_lv_info info = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());    //当前VIP档次数据
        //现在VIP等级为 12 是满级，不能再升级了，升级页面不应该再显示升级信息，而要不一样的信息
        Vip_lv_info upperInfo = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV() + 1u);    //升一级VIP档次数据
        uint curVipExp = RoleManager.getInstance().GetTotalRecharge();   //获取当前总充值额
        uint maxVipExp = upperInfo.required_totoal_recharge;    //下一级VIP要求的最大充值额


        lb_vipLevel.text = RoleManager.getInstance().GetVipLV().ToString();   //VIP的等级数
        UnityHelp.SetVipIcon(RoleManager.getInstance().GetVipLV(), transform.FindChild("Sp_VipBack").GetComponent<UISprite>());

        //最大级的话...
        if (upperInfo.vip_lv == 0)
        {
            // A next-level entry with vip_lv 0 is taken as "no next level": the upgrade panel is
            // hidden, the icon and bar are moved, and the bar shows full with "/MAX".
            transform.Find("sp_dscbg").gameObject.SetActive(false);
            transform.Find("Sp_VipBack").localPosition = new Vector3(-106, 215, 0);
            VipProgressBar.transform.localPosition = new Vector3(0, 215, 0);
            VipProgressBar.value = 1;
            VipProgressBar.transform.Find("Lb_exp").GetComponent<UILabel>().text = curVipExp.ToString() + "/MAX";
        }
        else
        {
            // Example: a total recharge of 300 against a next-level requirement of 1000 gives a
            // bar value of 0.3, the text "300/1000" and 700 remaining.
            VipProgressBar.value = (float)curVipExp / (float)maxVipExp;   //进度条自动更新
            VipProgressBar.transform.Find("Lb_exp").GetComponent<UILabel>().text = curVipExp.ToString() + "/" + maxVipExp.ToString();   //文字内容设置为当前VIP经验数/升级所需VIP的经验数
            lb_nextVipNeedNum.text = UnityHelp.GetTipsStringById(123) + " " + (maxVipExp - curVipExp).ToString();
            transform.Find("sp_dscbg/lb_normal2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(124);
            lb_tobeVipLevel.text = (RoleManager.getInstance().GetVipLV() + 1).ToString();
            UnityHelp.SetVipIcon((ushort)(RoleManager.getInstance().GetVipLV() + 1), transform.FindChild("sp_dscbg/sp_vip").GetComponent<UISprite>());
        }
    }

    public override void ButtonClick(string btnName)
    {
        Debug.Log("在充值界面点击了按钮：" + btnName);
        switch (btnName)
        {
            case "Bt_CheckVip":
                {
                    // Hide(false) keeps RechargeAtlas loaded because the VIP window opened here
                    // uses it too.
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI(GameSceneUI.VipLVL_UI.ToString());
                    Hide(false);
                    break;
                }
            case "Mask":
            case "Bt_Close":
                {
                    Hide();
                    break;
                }
            case "Bt_GoShop":
                {
                    // The shop is opened only if it is not already open; the recharge window
                    // closes either way.
                    if (!UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.ShoppingCityUI))
                    {
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI(GameSceneUI.ShoppingCityUI.ToString());
                    }
                    Hide();
                    break;
                }
            case "bg_Item0":
                {
                    ToPay(0);
                    break;
                }
            case "bg_Item1":
                {
                    ToPay(1);
                    break;
                }
            case "bg_Item2":
                {
                    ToPay(2);
                    break;
                }
            case "bg_Item3":
                {
                    ToPay(3);
                    break;
                }
            case "bg_Item4":
                {
                    ToPay(4);
                    break;
                }
            case "bg_Item5":
                {
                    ToPay(5);
                    break;
                }

        }
    }

    /// <summary>
    /// Needs _rechargeItemInfoList from Show. With no SDK platform configured, a note is shown;
    /// with the SF platform, the order goes to sfPlatformSDK. In both cases the VIP refresh is
    /// scheduled afterwards.
    /// </summary>
    public void ToPay(int index)
    {
        Recharge_Item_Info info = _rechargeItemInfoList[index];

        if (GlobalSetting.game_SDKPltform == GameSDKPltform.NONE)
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(1032), transform, 2f);
        }

        if (GlobalSetting.game_SDKPltform == GameSDKPltform.SFPLATFORMSDK)
        {
            Debug.Log("发起支付商品流程：服务器ID：" + _loginDataManager.SelectGameServerId.ToString() + "|角色ID:"
                + RoleManager.getInstance().GetCurTeamID() + "|角色名:" + RoleManager.getInstance().GetCurTeamName() + "|商品Price：" + info.price.ToString()
                );
            int goodsId = (int)(info.index);  //int 商品ID
            // The quantity sent includes the bonus: rechargeNum 60 and giveNum 6 give 66.
            int goodsNumber = (int)(info.rechargeNum + info.giveNum); //int 商品数量
            int serverId = _loginDataManager.SelectGameServerId; //int 游戏服务器Id
            int totalPrice = (int)info.price; //int 商品物理价格
            // The team ID is followed by the current time as a Windows file time, so repeated
            // orders from the same team get different IDs.
            string cpOrderId = RoleManager.getInstance().GetCurTeamID() + DateTime.Now.ToFileTime().ToString(); //string 唯一订单号，角色ID+时间 防止玩家被充值限制
            int CharacterLevel = (int)RoleManager.getInstance().GetGroupLv(); //int 玩家当前角色等级
            string CharacterName = RoleManager.getInstance().GetCurTeamName(); //string 玩家当前角色名
            string CharacterId = RoleManager.getInstance().GetCurTeamID().ToString();
            string ServerName = ServerLstData.GetInstance().GetServerListInfoByID(_loginDataManager.SelectGameServerId).Name;
            // Example: team 1234 on server 5 with rechargeNum 60 and giveNum 6 gives
            // "1234|5|60|6|0".
            string extension = RoleManager.getInstance().GetCurTeamID() + "|" + _loginDataManager.SelectGameServerId + "|" + info.rechargeNum.ToString() + "|" + info.giveNum.ToString() + "|0";

            sfPlatformSDK.ToPay(cpOrderId,
                extension,
                goodsId.ToString(),
                info.gameCurrencyName,
                goodsNumber,
                totalPrice,
                CharacterLevel,
                CharacterName,
                CharacterId,
                _loginDataManager.SelectGameServerId.ToString());
        }
        // Runs SetVipInfo immediately and then every 5 seconds, so the header picks up changes to
        // the total recharge; Hide cancels it by method name.
        InvokeRepeating("SetVipInfo", 0, 5);//实时更新充值信息
    }
}
