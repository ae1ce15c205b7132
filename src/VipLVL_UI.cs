/*
 * Shows the VIP window: a progress bar for the player's own level and a numbered list of
 * privileges for any VIP level, with arrows to step to neighbouring levels. Two levels are
 * tracked. now_level_num stays at the player's level read in Awake and drives setMineInfo, while
 * level_num is the browsed level and is changed only by SetDsc. Show fills both parts in its
 * animation callback. Arrow clicks pass level_num ± 1 to SetDsc, which rebuilds the list from that
 * level's describe and limit strings and then calls SetButtonInfo. The recharge window and this
 * one hand off to each other without unloading the shared RechargeAtlas.
 */
using UnityEngine;
using System;

public class VipLVL_UI : UIRootControl {
    //控制层级
    ushort now_level_num;
    /// <summary>
    /// level_num is the level shown in the privilege list; SetDsc changes it only after that
    /// level's entry and description pass its checks. now_level_num, declared above, keeps the
    /// player's own level for setMineInfo.
    /// </summary>
    ushort level_num = new ushort();

    Transform scrollviewsf;
    Transform progress;
    Transform nowlvlable;
    Transform nextlvlable;
    Transform explabel;
    Transform titlelabel;
    Transform titlelvlabel;
    Transform leftlv;
    Transform rightlv;
    Transform dsc_bg;
    Transform dsc_limt;
    Transform btleft;
    Transform btright;
    bool isResetBoxsize = new bool();
    /// <summary>
    /// Description text built up by SetDsc. It is reset to null before each build, and string
    /// concatenation treats null as empty.
    /// </summary>
    string dscall;

    /// <summary>
    /// Both levels start at the player's current VIP level; the transforms found here are reused by
    /// SetDsc, SetButtonInfo and setMineInfo.
    /// </summary>
    void Awake()
    {
        level_num = RoleManager.getInstance().GetVipLV();
        now_level_num = level_num;
        //控制节点
        scrollviewsf = transform.FindChild("bg_black/viewBg");
        progress = transform.FindChild("Pb_VipProgress");
        nowlvlable = progress.FindChild("sp_vip/lb_lv");
        explabel = progress.FindChild("lb_exp");
        dsc_bg = transform.FindChild("bg_black/sp_dscbg");
        dsc_limt = dsc_bg.FindChild("lb_limit");
        titlelvlabel = scrollviewsf.FindChild("title_icon/sp_vip/lb_lv");

        titlelabel = scrollviewsf.FindChild("sp_dsc/lb_dsc");
        nextlvlable = transform.FindChild("bg_black/sp_dscbg/sp_vip/lb_lv");
        leftlv = transform.FindChild("sp_left");
        rightlv = transform.FindChild("sp_right");
        btleft = transform.FindChild("bt_leftview");
        btright = transform.FindChild("bt_rightview");
        //文本
        UILabel lb_addvipnum_cur = transform.FindChild("bg_black/sp_dscbg/lb_normal2").GetComponent<UILabel>();
        lb_addvipnum_cur.text = UnityHelp.GetTipsStringById(161);
    }

    // Use this for initialization
    void Start () {
        transform.FindChild("bt_goShop/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(27000);
        transform.FindChild("sp_left/lb_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14074); //已解锁
        transform.FindChild("sp_right/lb_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14074);//已解锁
    }

    // Update is called once per frame
    void Update () {
	
	}

    //界面管理挂载的控制方式
    public void Show(object args = null)
    {
        // The panels are filled inside the animation helper's callback: setMineInfo for the
        // player's level, then SetDsc for level_num as set in Awake.
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, delegate
        {
            setMineInfo();
            SetDsc(level_num);
            gameObject.SetActive(true);
            transform.FindChild("Mask").GetComponent<UISprite>().alpha = 0.99f;
        }, null, UnityHelp.GetFitScreenScale(), 2);
    }

    /// <summary>
    /// Unlike RechargeUI, RechargeAtlas is released as soon as the scale-out animation starts, not
    /// in its completion callback; the callback only deactivates and destroys the window.
    /// </summary>
    public void Hide(bool isUnloadAssets = true)
    {
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, delegate
         {
             gameObject.SetActive(false);
             Destroy(gameObject);
         }, null, UnityHelp.GetFitScreenScale());

        if (isUnloadAssets)
        {
            //释放窗口图集资源
            AssetsManager.GetInstance().UnloadUIAtlasbyUIName("RechargeAtlas");
        }
    }

    public override void ButtonClick(string btnName)
    {
        Debug.Log("VIP_LVL：" + btnName);
        switch (btnName)
        {
            case "Mask":
            case "bt_Close":
                {
                    Hide();
                    break;
                }
            case "bt_recharge":
                {
                    Hide(false);      //打开了充值页面，就不去卸载图集了
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI(GameSceneUI.Recharge_UI.ToString());
                    break;
                }
            case "bt_leftview":
                {
                    // Arrows step from the browsed level, not the player's. If SetDsc rejects the
                    // target, level_num keeps its old value. Example: while browsing level 3, the
                    // right arrow requests 4.
                    int leftlv_num = level_num - 1;
                    SetDsc(leftlv_num);
                    break;
                }
            case "bt_rightview":
                {
                    int rightlv_num = level_num + 1;
                    SetDsc(rightlv_num);
                    break;
                }
            case "bt_goShop":
                {

                    if (!UIPageManager.GetInstance().IsPageOpenedByName(GameSceneUI.ShoppingCityUI))
                    {
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI(GameSceneUI.ShoppingCityUI.ToString());
                    }
                    Hide();
                    break;
                }
            default: break;
        }
    }

    //设置vip信息
    public void SetButtonInfo()
    {   //添加是否为0，判断设置左右键,left
        // An arrow and its side icon are shown only when the entry returned for the neighbour has
        // vip_lv equal to the requested level. At level_num 0, level_num - 1 is the int -1, which
        // an unsigned vip_lv never equals, so the left side is hidden.
        Vip_lv_info leftvip_info = StandardDataScript.GetInstance().GetVipLvInfoByLv(level_num - 1u);
        Vip_lv_info rightvip_info = StandardDataScript.GetInstance().GetVipLvInfoByLv(level_num + 1u);
        btleft.gameObject.SetActive((leftvip_info.vip_lv) == (level_num - 1));
        leftlv.gameObject.SetActive((leftvip_info.vip_lv) == (level_num - 1));
        btright.gameObject.SetActive((rightvip_info.vip_lv) == (level_num + 1));
        rightlv.gameObject.SetActive((rightvip_info.vip_lv) == (level_num + 1));
        if ((leftvip_info.vip_lv) == (level_num - 1))  //left为设置左排查大小
        {        //调用写的对应图片函数  
            
            // Each side's icon and number label are filled only when that side is visible.
            UnityHelp.SetVipIcon((ushort)(leftvip_info.vip_lv), leftlv.GetComponent<UISprite>());
            leftlv.FindChild("lb_2").GetComponent<UILabel>().text = leftvip_info.vip_lv.ToString();

        }
        if ((rightvip_info.vip_lv) == (level_num + 1))
        {
            UnityHelp.SetVipIcon((ushort)(rightvip_info.vip_lv), rightlv.GetComponent<UISprite>());
            rightlv.FindChild("lb_2").GetComponent<UILabel>().text = rightvip_info.vip_lv.ToString();
        }
    }

    //设置竖排列表文字描述
    public void SetDsc(int vip_lv)
    {
        // A negative vip_lv becomes a large unsigned value in this cast, so the returned entry's
        // vip_lv cannot match and the method returns early.
        Vip_lv_info dsc_info = StandardDataScript.GetInstance().GetVipLvInfoByLv((uint)vip_lv);

        //手动去掉了经过打印后客户端的vip为-1的情况
        if (dsc_info.vip_lv != vip_lv)
        {
            return;
        }

        string needstr = StandardDataScript.GetInstance().GetTipsStringById(2000);
        // The title icon, level and required-total line are updated before the empty-description
        // check. For a level with no description they change, while the list, the arrows and
        // level_num stay as they were.
        UnityHelp.SetVipIcon((ushort)vip_lv,scrollviewsf.FindChild("title_icon/sp_vip").GetComponent<UISprite>());
        titlelvlabel.GetComponent<UILabel>().text = vip_lv.ToString();
        titlelabel.GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(string.Format(needstr, dsc_info.required_totoal_recharge), 1);
        string str_dsc = PublicFunction.GetInstance().RemoveZero(dsc_info.vip_describe);
        string num_dsc = PublicFunction.GetInstance().RemoveZero(dsc_info.vip_limit_num);

        if (string.IsNullOrEmpty(str_dsc))
        {
            return;
        }

        level_num = (ushort)vip_lv;
        // Each '|'-separated entry has the form "textId[,kind[,extra]]". The limit string is split
        // the same way and is indexed by kind-18 entries.
        string[] str_tb = str_dsc.Split('|'); //文字ID 参数
        string[] string_Num = num_dsc.Split('|');  //额外参数的列表
        uint dscview_Num = 0;
        string vip_dsc = null;
        dscall = null;

        foreach (string s in str_tb)
        {
            // The counter rises before the empty-text check, so a skipped entry still uses up its
            // number. Numbers below 10 get two leading spaces to line up with two-digit ones.
            // Example: entries whose texts are A, empty and C show as "  1.A" and "  3.C".
            dscview_Num += 1;
            vip_dsc = null;
            string[] ss = s.Split(',');
            short item_a = short.Parse(ss[0]); //文字ID
            if (string.IsNullOrEmpty( StandardDataScript.GetInstance().GetTipsStringById(item_a)))
            {
                continue;
            }
            if (dscview_Num < 10)
            {
                vip_dsc = "  " + dscview_Num + "." + StandardDataScript.GetInstance().GetTipsStringById(item_a);
            }
            else
            {
                vip_dsc = dscview_Num + "." + StandardDataScript.GetInstance().GetTipsStringById(item_a);
            }

            // Entries with no kind are added as they are. Otherwise the text is a format string
            // whose {0} and {1} come from the kind below; unlisted kinds leave both at 0.
            if (ss.Length <= 1)
            {
                dscall = dscall + PublicFunction.GetInstance().GetColorNameByQuality(vip_dsc, 1) + '\n';

            }
            else
            {
                uint dsc1 = 0;
                uint dsc2 = 0;
                switch (uint.Parse(ss[1]))
                {
                    case 1:
                        // Kind 1 gives the level itself, or with extra 0 the level below floored
                        // at 0: level 3 gives 2, and level 0 gives 0.
                        dsc1 = dsc_info.vip_lv;
                        if (ss.Length > 2)
                        {
                            if (uint.Parse(ss[2]) == 0)   //特权参数1为0时，需要求参数1-1出的结果
                            {
                                dsc1 = dsc_info.vip_lv == 0 ? dsc_info.vip_lv : dsc_info.vip_lv - 1;  //但最小等级是0
                            }
                        }
                        break;
                    case 2:
                        dsc1 = dsc_info.required_totoal_recharge;
                        break;
                    case 3:
                        dsc1 = dsc_info.stamina_buy_times;
                        break;
                    case 4:
                        dsc1 = dsc_info.energy_buy_times;
                        break;
                    case 9:
                        dsc1 = dsc_info.gold_buy_times;
                        break;
                    case 10:
                        dsc1 = dsc_info.game_reset_times;
                        break;
                    case 12:
                        // Kind 12: dsc1 is the first of 2, 3 and 4 whose odds field is non-zero,
                        // else 5. dsc2 is the first of 5, 4 and 3 whose odds field is non-zero,
                        // else 2. Example: odds2 0, odds3 and odds4 non-zero, and odds5 0 give 3
                        // and 4.
                        dsc1 = 2;
                        dsc2 = 5;
                        if (dsc_info.odds2 == 0)
                        {
                            dsc1 = 3;
                            if (dsc_info.odds3 == 0)
                            {
                                dsc1 = 4;
                                if (dsc_info.odds4 == 0)
                                {
                                    dsc1 = 5;
                                }
                            }
                        }

                        if (dsc_info.odds5 == 0)
                        {
                            dsc2 = 4;
                            if (dsc_info.odds4 == 0)
                            {
                                dsc2 = 3;
                                if (dsc_info.odds3 == 0)
                                {
                                    dsc2 = 2;
                                }
                            }
                        }

                        break;
                    case 17:
                        dsc1 = dsc_info.mshop_reset_times;
                        break;
                    case 18:
                        // Kind 18: extra indexes the limit list, whose entry has the form
                        // "goodsIndex,count". Example: limit string "5,10|7,2" with extra 1 gives
                        // dsc1 7 and dsc2 2.
                        string vipmount_str = string_Num[short.Parse(ss[2])];
                        string[] vip_word = vipmount_str.Split(',');
                        dsc1 = uint.Parse(vip_word[0]);
                        dsc2 = ushort.Parse(vip_word[1]);
                        break;
                    case 19:
                        dsc1 = dsc_info.skip_cooldown;
                        break;
                    case 20:
                        dsc1 = dsc_info.clear_cd_times;
                        break;
                    case 22:
                        dsc1 = dsc_info.sendMessageNum;
                        break;
                    case 23:
                        dsc1 = dsc_info.bingoRefresh;
                        break;
                    case 24:
                        dsc1 = dsc_info.bingoMark;
                        break;
                    case 26:
                        dsc1 = dsc_info.cup_times;
                        break;
                    default: break;
                }
                //物品数值替换由index替换为id
                if (uint.Parse(ss[1]) == 18)
                {
                    // The goods index in dsc1 is resolved to a goods id and then to an item name,
                    // so the format gets {0} as the count and {1} as the item name instead of the
                    // raw index.
                    uint s_id = StandardDataScript.GetInstance().GetClientShopCityItemInfoByGoodsIndex(dsc1).goods_id;
                    dscall = dscall + PublicFunction.GetInstance().GetColorNameByQuality(string.Format(vip_dsc, dsc2, StandardDataScript.GetInstance().GetItemBaseInfoByItemID(s_id).item_name), 1) + '\n';
                }
                else
                {
                    dscall = dscall + PublicFunction.GetInstance().GetColorNameByQuality(string.Format(vip_dsc, dsc1, dsc2), 1) + '\n';
                }
            }
        }
        // The list label is created on first use by cloning the itemdsc template under dsc_view
        // and naming it view_dsc, so later calls find and reuse it.
        Transform mess_view = scrollviewsf.FindChild("dsc_view/view_dsc");
        if (mess_view == null)
        {
            mess_view = Instantiate(scrollviewsf.FindChild("itemdsc")) as Transform;
            mess_view.parent = scrollviewsf.FindChild("dsc_view");
            mess_view.name = "view_dsc";
            mess_view.localScale = Vector3.one;
            mess_view.gameObject.SetActive(true);
            mess_view.localPosition = new Vector3(-85, 0, 0);
        }
        UILabel messlable = mess_view.GetComponent<UILabel>();
        messlable.text = dscall;
        // After the text changes, the label's collider is resized and the scroll view is reset to
        // its start, so scrolling matches the new length.
        messlable.ResizeCollider();
        isResetBoxsize = true;
        scrollviewsf.FindChild("dsc_view").GetComponent<UIScrollView>().ResetPosition();

        // Arrow visibility is refreshed for the level_num just set.
        SetButtonInfo();
    }

    public void setMineInfo()
    {
        // Uses now_level_num, the player's own level, independent of the browsed level. It follows
        // the same rule as RechargeUI.SetVipInfo: a next-level entry with vip_lv 0 means max
        // level, which hides the upgrade panel and shows "/MAX".
        Vip_lv_info info = StandardDataScript.GetInstance().GetVipLvInfoByLv(now_level_num);    //当前VIP档次数据
        //现在VIP等级为 12 是满级，不能再升级了，升级页面不应该再显示升级信息，而要不一样的信息
        Vip_lv_info upperInfo = StandardDataScript.GetInstance().GetVipLvInfoByLv(now_level_num + 1u);    //升一级VIP档次数据
        uint curVipExp = RoleManager.getInstance().GetTotalRecharge();   //获取当前总充值额
        uint maxVipExp = upperInfo.required_totoal_recharge;    //下一级VIP要求的最大充值额
        nowlvlable.GetComponent<UILabel>().text = info.vip_lv.ToString();
        UnityHelp.SetVipIcon((ushort)info.vip_lv, transform.FindChild("Pb_VipProgress/sp_vip").GetComponent<UISprite>());
        //最大级的话...
        if (upperInfo.vip_lv == 0)
        {
            dsc_bg.gameObject.SetActive(false);
            progress.localPosition = new Vector3(23, 235, 0);
            progress.GetComponent<UIProgressBar>().value = 1;
            explabel.GetComponent<UILabel>().text = curVipExp.ToString() + "/MAX";
        }
        else
        {
            progress.GetComponent<UIProgressBar>().value = (float)curVipExp / (float)maxVipExp;   //进度条自动更新
            explabel.GetComponent<UILabel>().text = curVipExp.ToString() + "/" + maxVipExp.ToString();   //文字内容设置为当前VIP经验数/升级所需VIP的经验数
            dsc_limt.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(123) + " " + (maxVipExp - curVipExp).ToString();
            transform.Find("bg_black/sp_dscbg/lb_normal2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(124);
            // Unlike RechargeUI, the next level shown comes from the table entry's vip_lv rather
            // than from the player's level plus one.
            nextlvlable.GetComponent<UILabel>().text = upperInfo.vip_lv.ToString();
            UnityHelp.SetVipIcon((ushort)upperInfo.vip_lv, transform.FindChild("bg_black/sp_dscbg/sp_vip").GetComponent<UISprite>());
        }
    }
}
