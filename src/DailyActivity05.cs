/*
 * Shows the month-card panel. It loads the reward item prefab, animates the background, NPC and
 * reward grid into view, then slides up one button (buy, receive or received), chosen from the
 * cached month-card data and the game clock. Awake caches managers, picks the month-card recharge
 * entry and hooks OnReceived as the gift reply handler. InitActivityData starts the animation
 * chain, whose iTween and TweenPosition callbacks lead to OnFinishedNPC and ShowWeal. Update polls
 * the role manager's month-card data every frame and swaps buttons when the purchase time or daily
 * reward flag changes, so a server reply shows up on the next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class DailyActivity05 : UIRootControl
{
    private DailyActivityManager dailyActivtyManagerIns;
    /// <summary>
    /// Holds the five dialogue lines added in Start; SetRandomDialogue picks among them when the
    /// NPC is clicked.
    /// </summary>
    private List<string> SisterDialogueList = null;
    /// <summary>
    /// The month-card entry from the recharge table, chosen by getMonthcardInfo; its price,
    /// currency and amounts feed the buy button label and payForMonthCard.
    /// </summary>
    private Recharge_Item_Info _itemInfo;
    /// <summary>
    /// Every reward added by AddItem, kept so OnFinishedShow can list the same goods in the prompt
    /// box after the daily reward is taken.
    /// </summary>
    private List<PromptGoodsInfoStruct> _goosInfoStructList;
    private DataManager _dataManager;
    private LoginDataManager _loginDataManager;
    private RoleManager _roleMgr;

    /// <summary>
    /// Snapshot of the role manager's month-card data; Update compares it with the live value to
    /// notice a new purchase or a claimed daily reward.
    /// </summary>
    private MonthCardData monthcarddata;

    /// <summary>
    /// Prefab of the reward item UI, fetched in ShowWeal and cloned once per reward by AddItem.
    /// </summary>
    private GameObject itemobj;

    private Transform lb_title;                     //介绍文字

    private Transform spNpc;                         //npc图

    private Transform lb_sister;                    //姐姐台词

    private Transform bgSprite;                     //背景图

    private Transform WealViewBg;                   //月卡福利

    private Transform scrollView;                   //ScrollView

    private Transform btReceive;                    //领取按钮

    private Transform btBuy;                        //购买图标按钮

    /// <summary>
    /// Number of reward items placed so far; AddItem uses it for grid position, and ShowWeal treats
    /// a nonzero value as a grid already built.
    /// </summary>
    private int index;

    private Transform btReceived;

    //使用SDK支付的字段
    private SFPlatformSDK sfPlatformSDK;

    /// <summary>
    /// Assigns sfPlatformSDK only on iPhone or Android builds whose SDK setting is SFPLATFORMSDK;
    /// every other case leaves it unset, so payForMonthCard's SDK branch relies on this having run
    /// on such a build.
    /// </summary>
    private void GetPlatformComponent()
    {
        RuntimePlatform runtimeplatform = Application.platform;
        if (runtimeplatform == RuntimePlatform.IPhonePlayer)
        {
            switch (GlobalSetting.game_SDKPltform)
            {
                case GameSDKPltform.SytaVexGames:
                    break;
                case GameSDKPltform.PrismSDK:
                    break;
                case GameSDKPltform.AppotaSDK:
                    break;
                case GameSDKPltform.UCSDK:
                    break;
                case GameSDKPltform.LINYOUSDK:
                    break;
                case GameSDKPltform.INFINITY999SDK:
                    break;
                case GameSDKPltform.TBLSDK:
                    break;
                case GameSDKPltform.SFPLATFORMSDK:
                    //获取支付组件
                    sfPlatformSDK = GameObject.Find("_SceneManager").GetComponent<SFPlatformSDK>();
                    break;
                default:
                    break;
            }
        }
        else if (runtimeplatform == RuntimePlatform.Android)
        {
            switch (GlobalSetting.game_SDKPltform)
            {
                case GameSDKPltform.SytaVexGames:
                    break;
                case GameSDKPltform.PrismSDK:
                    break;
                case GameSDKPltform.AppotaSDK:
                    break;
                case GameSDKPltform.INFINITY999SDK:
                    break;
                case GameSDKPltform.TBLSDK:
                    break;
                case GameSDKPltform.SFPLATFORMSDK:
                    //获取支付组件
                    sfPlatformSDK = GameObject.Find("_SceneManager").GetComponent<SFPlatformSDK>();
                    break;
                default:
                    break;
            }
        }
    }

    //获取月卡信息
    private void getMonthcardInfo()
    {
        // If several entries are flagged as month cards the last one wins; with none, _itemInfo
        // stays unset.
        foreach (Recharge_Item_Info info in StandardDataScript.GetInstance().GetRechargeItemInfoList())
        {
            if (info.isMonthCard)
            {
                _itemInfo = info;
            }
        }
    }

    void Awake()
    {
        dailyActivtyManagerIns = DailyActivityManager.GetInstance();
        SisterDialogueList = new List<string>();
        _goosInfoStructList = new List<PromptGoodsInfoStruct>();

        // These child paths must match the prefab hierarchy; Transform.Find returns null for a
        // missing path and the later calls on it would throw.
        spNpc = transform.Find("View/Sp_NPC");
        lb_sister = spNpc.Find("Sp_DialogueBox/Lb_Dialogue");

        bgSprite = transform.Find("Sp_Bg");

        btReceive = transform.Find("View/Btn_Receive");
        btReceived = transform.Find("View/Btn_Received");
        btBuy = transform.Find("View/Btn_Buy");

        WealViewBg = transform.Find("View/WealView");
        scrollView = WealViewBg.Find("ScrollView");
        WealViewBg.Find("Sp_title/lb_title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(30021);
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        _loginDataManager = LoginDataManager.getInstance();

        _roleMgr = RoleManager.getInstance();
        // Taken before any Update runs so the first comparison has a baseline.
        monthcarddata = RoleManager.getInstance().m_monthcardinfo;
        getMonthcardInfo();

        GetPlatformComponent();

        // Plain assignment replaces any earlier handler, so gift replies go to OnReceived.
        NetWorkManager.GetInstance().OnGiftReceive = OnReceived;
    }

    void Start()
    {

        btBuy.Find("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(19010);
        btReceive.Find("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
        btReceived.Find("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(62);

        StartCoroutine(LoadItemGoodsUI());

        // The first of these lines is the same text InitActivityData shows when the panel opens.
        SisterDialogueList.Add(UnityHelp.GetTipsStringById(2144));
        SisterDialogueList.Add(UnityHelp.GetTipsStringById(2146));
        SisterDialogueList.Add(UnityHelp.GetTipsStringById(2160));
        SisterDialogueList.Add(UnityHelp.GetTipsStringById(2161));
        SisterDialogueList.Add(UnityHelp.GetTipsStringById(2215));
    }

    void Update()
    {


        // A changed purchase time means a new card was bought; the end time is last_buy_time plus
        // purchase_frequency times 2,592,000 seconds (30 days), e.g. frequency 2 ends 60 days
        // after the last purchase.
        if (monthcarddata.last_buy_time != _roleMgr.m_monthcardinfo.last_buy_time)
        {
            monthcarddata = _roleMgr.m_monthcardinfo;
            System.DateTime nowtime = new System.DateTime(1970, 1, 1, 0, 0, 0);
            System.DateTime endtime = nowtime.AddSeconds(monthcarddata.last_buy_time + monthcarddata.purchase_frequency * 30u * 24 * 60 * 60);
            System.DateTime roletime = nowtime.AddSeconds(_roleMgr.GetGameCurrentTime(Time.realtimeSinceStartup));

            // In this case the buy button slides down and the receive button slides up into its
            // place.
            if (monthcarddata.purchase_frequency == 0 || endtime >= roletime)
            {
                ActionForTwo(btBuy, btReceive);
            }
        }

        // day_reward becomes 1 when OnReceived handles a successful reply; the receive button then
        // gives way to the received button, and the true flag makes the reward prompt open when
        // that slide ends.
        if(monthcarddata.day_reward != _roleMgr.m_monthcardinfo.day_reward)
        {
            monthcarddata = _roleMgr.m_monthcardinfo;
            ActionForTwo(btReceive, btReceived,true);
        }

    }

    /// <summary>
    /// Puts every piece in its pre-animation state: background fill empty, NPC, panel and buttons
    /// hidden and parked at their tween start positions, reward items hidden.
    /// </summary>
    private IEnumerator InitAnimation()
    {
        bgSprite.GetComponent<UISprite>().fillAmount = 0;

        spNpc.gameObject.SetActive(false);
        WealViewBg.gameObject.SetActive(false);
        btBuy.gameObject.SetActive(false);
        btReceive.gameObject.SetActive(false);
        btReceived.gameObject.SetActive(false);

        WealViewBg.localPosition = new Vector3(134f, 450f, 0f);
        spNpc.localPosition = new Vector3(-258f, -507f, 0f);
        btBuy.localPosition = new Vector3(205f, -381f, 0f);
        btReceive.localPosition = new Vector3(205f, -381f, 0f);
        showItem(false);
        yield return new WaitForSeconds(0.05f);

    }

    /// <summary>
    /// Entry point for opening the panel; the TypewriterEffect is added if absent and toggled off
    /// and on around the text change so the typing restarts on the new line before the fade-in
    /// runs.
    /// </summary>
    public IEnumerator InitActivityData()
    {
        TypewriterEffect labelEffect = lb_sister.GetComponent<TypewriterEffect>();
        if (labelEffect == null)
        {
            //添加标签  
            labelEffect = lb_sister.gameObject.AddComponent<TypewriterEffect>();
        }
        labelEffect.enabled = false;
        lb_sister.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2144);
        labelEffect.enabled = true;
        yield return StartCoroutine(UIFadeInAnimation());
    }

    private IEnumerator UIFadeInAnimation()
    {
        yield return StartCoroutine(InitAnimation());
        // iTween calls UpdateBgFillAmount and OnBgFillComplete by name on this object, so renaming
        // either method breaks the animation chain.
        iTween.ValueTo(bgSprite.gameObject,
        iTween.Hash("from", 0, "to", 1, "time", 0.3f,
        "onupdate", "UpdateBgFillAmount", "onupdatetarget", this.gameObject,
        "oncomplete", "OnBgFillComplete", "oncompleteparams", true, "oncompletetarget", gameObject));
    }

    private void UpdateBgFillAmount(float value)
    {
        bgSprite.GetComponent<UISprite>().fillAmount = value;
    }

    /// <summary>
    /// Starts the NPC and reward panel slides together; their finish callbacks lead to
    /// OnFinishedNPC (button choice) and OnFinishedBG (reward grid).
    /// </summary>
    private void OnBgFillComplete(bool bret = true)
    {
        spNpc.gameObject.SetActive(true);
        TweenPosition tp = spNpc.GetComponent<TweenPosition>();
        EventDelegate.Add(tp.onFinished, OnFinishedNPC);
        tp.from = new Vector3(-256f, -507f, 0f);
        tp.to = new Vector3(-256f, -39f, 0f);
        tp.delay = 0.1f;
        tp.duration = 0.2f;
        tp.ResetToBeginning();
        tp.PlayForward();


        WealViewBg.gameObject.SetActive(true);
        TweenPosition tp1 = WealViewBg.GetComponent<TweenPosition>();
        EventDelegate.Add(tp1.onFinished, OnFinishedBG);
        tp1.from = new Vector3(134f, 450f, 0f);
        tp1.to = new Vector3(134f, 38f, 0f);
        tp1.delay = 0.1f;
        tp1.duration = 0.2f;
        tp1.ResetToBeginning();
        tp1.PlayForward();

    }

    /// <summary>
    /// Loads the item prefab bundle only if it is not already present, so ShowWeal can fetch
    /// ItemGoodsUI later.
    /// </summary>
    private IEnumerator LoadItemGoodsUI()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
    }

    private void OnFinishedBG()
    {
        ShowWeal();

    }

    private void OnFinishedNPC()
    {
        // Uses the same end-time formula as Update, with times as seconds after 1970-01-01.
        System.DateTime nowtime = new System.DateTime(1970, 1, 1, 0, 0, 0);
        System.DateTime endtime = nowtime.AddSeconds(monthcarddata.last_buy_time + monthcarddata.purchase_frequency * 30u * 24 * 60 * 60);
        System.DateTime roletime = nowtime.AddSeconds(_roleMgr.GetGameCurrentTime(Time.realtimeSinceStartup));
        System.TimeSpan stimp = endtime - roletime;
        double days = stimp.TotalDays;
        // With no purchases or an expired card the buy button shows the currency symbol and price;
        // otherwise the card is active and the daily flag picks received or receive.
        if (monthcarddata.purchase_frequency == 0 || roletime >= endtime)
        {
            btBuy.Find("Sp_NumBg/Lb_Text").GetComponent<UILabel>().text = StandardDataScript.GetInstance().GetPaySymbolInfoByIndex((ushort)_itemInfo.moneyTye).MoneySymbol + " " + _itemInfo.price;
            ActionForOne(btBuy);
        }
        else
        {
            if (monthcarddata.day_reward == 1)
            {
                ActionForOne(btReceived);
            }
            else
            {
                string h = UnityHelp.GetTipsStringById(2163);
                // Days left are truncated and one is added, so 2.4 days shows 3; the second value
                // is the card's total length, purchase_frequency times 30 days.
                btReceive.Find("Sp_NumBg/Lb_Text").GetComponent<UILabel>().text = string.Format(h, ((int)days + 1).ToString(), monthcarddata.purchase_frequency * 30);
                ActionForOne(btReceive);
            }
        }

    }

    /// <summary>
    /// Slides one button up from its hidden spot to the shared button position.
    /// </summary>
    private void ActionForOne(Transform tf)
    {
        tf.gameObject.SetActive(true);
        TweenPosition tp = tf.GetComponent<TweenPosition>();
        tp.from = new Vector3(205f, -381f, 0f);
        tp.to = new Vector3(205f, -155f, 0f);
        tp.delay = 0.1f;
        tp.duration = 0.2f;
        tp.ResetToBeginning();
        tp.PlayForward();

    }

    /// <summary>
    /// Slides tf down out of view and tf1 up into the same spot; tf1 starts after a 0.1 s delay,
    /// once tf has finished.
    /// </summary>
    private void ActionForTwo(Transform tf, Transform tf1, bool show = false)
    {
        tf.gameObject.SetActive(true);
        TweenPosition tp = tf.GetComponent<TweenPosition>();
        tp.from = new Vector3(205f, -155f, 0f);
        tp.to = new Vector3(205f, -381f, 0f);
        tp.delay = 0f;
        tp.duration = 0.1f;
        tp.ResetToBeginning();
        tp.PlayForward();

        tf1.gameObject.SetActive(true);
        TweenPosition tp1 = tf1.GetComponent<TweenPosition>();
        // Added as one-shot so the prompt opens only after this slide.
        if(show)
            EventDelegate.Add(tp1.onFinished, OnFinishedShow,true);
        tp1.from = new Vector3(205f, -381f, 0f);
        tp1.to = new Vector3(205f, -155f, 0f);
        tp1.delay = 0.1f;
        tp1.duration = 0.15f;
        tp1.ResetToBeginning();
        tp1.PlayForward();

    }

    private void OnFinishedShow()
    {
       UnityHelp.ShowPromptBoxByGoods(this , 0 , _goosInfoStructList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty);
    }

    /// <summary>
    /// On a repeat visit the grid already exists, so its items are just shown again; the first
    /// time, up to six rewards from gift 16001 are cloned and the scroll view is reset to its
    /// start.
    /// </summary>
    private void ShowWeal()
    {
        if(index!=0)
        {
            showItem(true);
            return;
        }
        index = 0;
        itemobj = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        Gift_reward_info info = StandardDataScript.GetInstance().GetGiftRewardById(16001);
        AddItem(info.reward_item1_type, info.reward_item1_id, (int)info.reward_item1_num);
        AddItem(info.reward_item2_type, info.reward_item2_id, (int)info.reward_item2_num);
        AddItem(info.reward_item3_type, info.reward_item3_id, (int)info.reward_item3_num);
        AddItem(info.reward_item4_type, info.reward_item4_id, (int)info.reward_item4_num);
        AddItem(info.reward_item5_type, info.reward_item5_id, (int)info.reward_item5_num);
        AddItem(info.reward_item6_type, info.reward_item6_id, (int)info.reward_item6_num);
        scrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    private void showItem(bool bl)
    {
        // Iterating a Transform visits its direct children, here the cloned reward items.
        foreach (Transform aa in scrollView)
        {
            aa.gameObject.SetActive(bl);
        }
    }

    private void AddItem(int item_type, uint item_id, int item_num)
    {
        // Type 0 marks an empty reward slot; it takes no grid cell because index is not advanced.
        if (item_type == 0)
        {
            return;
        }
        Transform trans = Instantiate(itemobj.transform) as Transform;
        trans.parent = scrollView;
        trans.localScale = Vector3.one;
        // Three columns 120 apart starting at x -100, with rows 120 apart going down; e.g. index 4
        // is column 1, row 1, at (20, -120).
        trans.localPosition = new Vector3(-100f + index % 3 * 120, -120f * (index / 3), 0);
        trans.GetComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
        PromptGoodsInfoStruct itemInfo = new PromptGoodsInfoStruct();
        itemInfo.goods_type = item_type;
        itemInfo.goods_id = item_id;
        itemInfo.goods_num = item_num;
        trans.gameObject.SetActive(true);
        trans.GetComponent<ItemGoodsUI>().SetGoodsInfo(itemInfo, true, null, true, true);
        _goosInfoStructList.Add(itemInfo);
        index++;
    }

    /// <summary>
    /// 领取每日福利
    /// </summary>
    public void OnReceived(byte[] buffer)
    {
        // The reply starts with a four-byte unsigned result; 0 takes the success path.
        int index = 0;
        uint result = System.BitConverter.ToUInt32(buffer, index);
        if (result == 0)
        {
            GC_GIFT_INFO monthcard = new GC_GIFT_INFO();
            monthcard.bType = 14;
            monthcard.GiftID = 16001;
            monthcard.bReceive = 1;
            // The claim is recorded locally, and setting day_reward lets Update swap the buttons
            // on the next frame.
            RoleManager.getInstance().m_GiftInfoList.Add(monthcard);
            _roleMgr.m_monthcardinfo.day_reward = 1;
        }
        Debug.Log("服务器领取响应");
    }

    /// <summary>
    /// 领取每日福利
    /// </summary>
    void ShowReceivedGiftItemDlg(List<PromptGoodsInfoStruct> goodsInfoList)
    {
        UnityHelp.ShowPromptBoxByGoods(this,0,goodsInfoList,null,PROMPTBOXTYPE.ONLY_DETERMINE,string.Empty);
    }

    /// <summary>
    /// 领取月卡
    /// </summary>
    private void SendMsgMonthCard()
    {
        // Builds a three-byte payload with BitConverter and sends it as a gift-receive request;
        // OnReceived, hooked in Awake, handles the gift reply.
        byte[] data = new byte[3]; //新的封包
        int index = 0;
        System.BitConverter.GetBytes((short)14).CopyTo(data, index);
        index++;
        System.BitConverter.GetBytes((ushort)0).CopyTo(data, index); //Param
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, data);
        Debug.Log("发送领取月卡福利的消息");
    }

    /// <summary>
    /// 购买月卡
    /// </summary>
    private void payForMonthCard()
    {
        // The LOCAL setting only shows a note; the SFPLATFORMSDK branch passes order data to the
        // SDK.
        if (GlobalSetting.game_SDKPltform == GameSDKPltform.LOCAL)
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(1032) , transform, 2.0f, true, false);
        }
        if (GlobalSetting.game_SDKPltform == GameSDKPltform.SFPLATFORMSDK)
        {
            Debug.Log("发起支付商品流程：" + "服务器ID：" + _loginDataManager.SelectGameServerId + "|角色ID:" + RoleManager.getInstance().GetCurTeamID() + "|角色名:" + RoleManager.getInstance().GetCurTeamName() + "|商品Price：" + _itemInfo.price);
            int iGoodsIndex = (int)_itemInfo.index;
            // Currency granted is the recharge amount plus the bonus amount.
            int iGetMoneyByStone = (int)(_itemInfo.rechargeNum + _itemInfo.giveNum);
            int iServerID = _loginDataManager.SelectGameServerId;
            int imoney = (int)_itemInfo.price;
            // The order id is the team id followed by the current local time as a file time, so
            // orders from one team differ by time.
            string outOrderId = RoleManager.getInstance().GetCurTeamID() + System.DateTime.Now.ToFileTime().ToString();
            int playerLv = (int)RoleManager.getInstance().GetGroupLv();
            string roleName = RoleManager.getInstance().GetCurTeamName();
            string roleId = RoleManager.getInstance().GetCurTeamID().ToString();
            string serverName = ServerLstData.GetInstance().GetServerListInfoByID(_loginDataManager.SelectGameServerId).Name;
            // Pipe-separated: role id, server id, recharge amount, bonus amount, then a fixed 1.
            string extension = roleId + "|" + _loginDataManager.SelectGameServerId + "|" + _itemInfo.rechargeNum + "|" + _itemInfo.giveNum+"|1";
            sfPlatformSDK.ToPay(outOrderId, extension, iGoodsIndex.ToString(),_itemInfo.gameCurrencyName, iGetMoneyByStone,imoney,playerLv,roleName, roleId,_loginDataManager.SelectGameServerId.ToString());
        }


    }

    private void SetRandomDialogue()
    {
        //随机播放UI的语句
        int s = Random.Range(0, SisterDialogueList.Count);
        TypewriterEffect labelEffect = lb_sister.GetComponent<TypewriterEffect>();
        if (labelEffect == null)
        {
            //添加标签  
            labelEffect = lb_sister.gameObject.AddComponent<TypewriterEffect>();
        }
        labelEffect.enabled = false;
        lb_sister.GetComponent<UILabel>().text = SisterDialogueList[s];
        labelEffect.enabled = true;


    }
    /// <summary>
    /// Only the NPC, buy and receive buttons act here; other names fall through.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Sp_NPC":
                UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_girl_ymd", false);
                SetRandomDialogue();
                break;

            case "Btn_Buy":
                payForMonthCard();
                break;
            case "Btn_Receive":
                SendMsgMonthCard();
                break;

            default:
                break;
        }
    }
}
