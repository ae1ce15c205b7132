/*
 * Shows a cumulative-recharge reward list and lets the player claim each tier once. Show reads the
 * event id from its argument, hooks OnReceived as the network gift callback and reads the player's
 * charged amount. After the open animation, SetItem clones a row for each configured tier of that
 * event, fills its goods grid and sets its claim button. A claim click locks the screen, remembers
 * the row in selectedItemName and sends a request. OnReceived records success and raises flags,
 * and Update then shows the reward prompt and unlocks the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RechargeActivityUI : UIRootControl {

    /// <summary>
    /// Keyed by row clone name ("RewardItem_" plus tier index), the same key used by
    /// rewardItemGiftListDic and by the Find in ShowReceivedGiftItemDlg.
    /// </summary>
    private Dictionary<string, gift_event_info> rewardItemInfoDic = new Dictionary<string, gift_event_info>();
    private Dictionary<string, List<PromptGoodsInfoStruct>> rewardItemGiftListDic =
        new Dictionary<string, List<PromptGoodsInfoStruct>>();
    /// <summary>
    /// Holds every configured tier; SetItem keeps only those whose event_id equals UType.
    /// </summary>
    private List<gift_event_info> giftEventInfoList = new List<gift_event_info>();
    private DataManager _dataManager;

    private Transform _rewardItemGrid,
                      _rewardItemModel;

    /// <summary>
    /// Template for the goods icons; SetItem assigns it before any SetItemGiftList call clones it.
    /// </summary>
    private GameObject tempItemGoodsUI;

    /// <summary>
    /// Links a claim request to its response: set on click, read in OnReceived and Update, and
    /// cleared only after a successful claim has been shown.
    /// </summary>
    private string selectedItemName = string.Empty;

    private uint remainTime;
    private UILabel _lb_RremainTime;

    /// <summary>
    /// Set in Show before the rows are built; SetButtonState compares it against each tier's
    /// event_amount.
    /// </summary>
    private uint rechargeAmount;
    private UILabel _lb_RechargeAmount;

    // 解决黑屏问题，将回调函数都丢到update在主线程里执行
    private bool isShow = false;
    private bool isClose = false;

    private uint UType;

    void Update()
    {
        // Reached only after a successful response. On failure isShow stays false, so
        // selectedItemName is not cleared here.
        if (isShow)
        {
            isShow = false;
            ShowReceivedGiftItemDlg(rewardItemGiftListDic[selectedItemName]);
            selectedItemName = string.Empty;
        }

        // Raised on every response, success or not, so the block layer opened by a claim click is
        // always closed.
        if (isClose)
        {
            isClose = false;
            _dataManager.CloseBlocklayer();
        }
    }

    void Awake()
    {
        // Requires a scene object named _SceneManager that carries a DataManager.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        _rewardItemGrid = transform.Find("ScrollView/Grid");
        _rewardItemModel = transform.Find("ScrollView/Grid/RewardlItem");
        _lb_RremainTime = transform.Find("Lb_RemainTimeTitle/Lb_RemainTime").GetComponent<UILabel>();
        _lb_RechargeAmount= transform.Find("Lb_TotalDiamond/Lb_DiamondValue").GetComponent<UILabel>();

        giftEventInfoList = StandardDataScript.GetInstance().GetGiftEventInfo();

        transform.Find("BG/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26010);//充值
        transform.Find("Lb_RemainTimeTitle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26011);//剩余时间
        transform.Find("ScrollView/Grid/RewardlItem/Lb_ReceiveTitle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26013);//累计充值
    }

    /// <summary>
    /// The param must be a boxed uint; unboxing null or another type throws.
    /// </summary>
    public void Show(object param = null)
    {
        UType = (UInt32)param;

        // Rows are not built here but in SetItem, which starts only after the scale-in animation
        // finishes.
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, OnShowAnimationFinished, null, UnityHelp.GetFitScreenScale(), 2);

        // Replaces any earlier gift callback, so responses are routed to this window.
        NetWorkManager.GetInstance().OnGiftReceive = OnReceived;

        rechargeAmount = RoleManager.getInstance().GetEventChargeNum();

        _lb_RechargeAmount.text = UnityHelp.GetTipsStringById(26012) + " " + rechargeAmount.ToString();

        // With this title hidden, the expiry check in ButtonClick is always false and claims are
        // never blocked by remainTime.
        transform.Find("Lb_RemainTimeTitle").gameObject.SetActive(false);

    }

    private void OnShowAnimationFinished()
    {
        StartCoroutine(SetItem());
    }

    /// <summary>
    /// Counts down one unit per call and stops at zero, so a uint of 0 never wraps; 1 becomes 0,
    /// and 0 stays 0.
    /// </summary>
    private void UpdateRemainTime()
    {
        if (remainTime > 0)
            remainTime--;
        _lb_RremainTime.text = PublicFunction.GetInstance().FormatTimeString(remainTime); 
    }

    /// <summary>
    /// Linear scan of the local gift records; a match needs the same type and id with bReceive set
    /// to 1.
    /// </summary>
    private bool IsReceived(GIFTTYPE gifType, uint giftId)
    {
        foreach (GC_GIFT_INFO info in RoleManager.getInstance().m_PayGiftInfoList)
        {
            if (info.bType == (byte)gifType && info.GiftID == giftId && info.bReceive == 1)
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator SetItem()
    {
        // Loads the goods icon bundle only when it is not already cached.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }
        tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI", string.Empty);

        // The template's collider is turned off so the template itself cannot be clicked; each
        // clone turns its own back on at the end of setup.
        _rewardItemModel.GetComponent<BoxCollider>().enabled = false;

        foreach (gift_event_info itemInfo in giftEventInfoList)
        {
            if (itemInfo.event_id != UType)
            {
                continue;
            }
            Transform itemTrs = Instantiate(_rewardItemModel) as Transform;
            // For example, tier index 3 gives "RewardItem_3". Two tiers with the same index would
            // make the dictionary Add calls throw on the duplicate key.
            itemTrs.name = "RewardItem_" + itemInfo.index.ToString();
            itemTrs.parent = _rewardItemGrid;
            itemTrs.localPosition = Vector3.zero;
            itemTrs.localRotation = Quaternion.Euler(Vector3.zero);
            itemTrs.localScale = Vector3.one;
            itemTrs.gameObject.SetActive(true);

            itemTrs.Find("Lb_ReceiveTitle/Lb_DiamondValue").GetComponent<UILabel>().text = itemInfo.event_amount.ToString();

            SetItemGiftList(itemInfo.gift_id, itemTrs);

            // The tier index serves as the gift id, both here and in the claim request.
            bool isReceived = IsReceived(GIFTTYPE.GIFTTYPE_RECHARGE, itemInfo.index);
            SetButtonState(itemInfo.event_amount, isReceived, itemTrs.Find("Bt_GetAward"));

            itemTrs.GetComponent<BoxCollider>().enabled = true;
            if(GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
            {
                itemTrs.Find("Lb_ReceiveTitle").localPosition = new Vector3(-100,80,0);
            }
            rewardItemInfoDic.Add(itemTrs.name, itemInfo);

        }

        // Ask the grid and scroll view to lay out again now that all rows exist.
        _rewardItemGrid.GetComponent<UIGrid>().repositionNow = true;

        transform.Find("ScrollView").GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Collects up to six reward slots from the gift's reward record, clones one goods icon per
    /// filled slot into the row's GoodsGrid, and stores the list for the reward prompt.
    /// </summary>
    private void SetItemGiftList(uint _giftId, Transform _itemTrs)
    {
        List<PromptGoodsInfoStruct> _goosInfoStructList = new List<PromptGoodsInfoStruct>();

        Gift_reward_info _rewardInfo  = StandardDataScript.GetInstance().GetGiftRewardById(_giftId);

        AddItem2List(_rewardInfo.reward_item1_id, _rewardInfo.reward_item1_num, _rewardInfo.reward_item1_type, _goosInfoStructList);
        AddItem2List(_rewardInfo.reward_item2_id, _rewardInfo.reward_item2_num, _rewardInfo.reward_item2_type, _goosInfoStructList);
        AddItem2List(_rewardInfo.reward_item3_id, _rewardInfo.reward_item3_num, _rewardInfo.reward_item3_type, _goosInfoStructList);
        AddItem2List(_rewardInfo.reward_item4_id, _rewardInfo.reward_item4_num, _rewardInfo.reward_item4_type, _goosInfoStructList);
        AddItem2List(_rewardInfo.reward_item5_id, _rewardInfo.reward_item5_num, _rewardInfo.reward_item5_type, _goosInfoStructList);
        AddItem2List(_rewardInfo.reward_item6_id, _rewardInfo.reward_item6_num, _rewardInfo.reward_item6_type, _goosInfoStructList);

        Transform _goodsGrid = _itemTrs.Find("GoodsGrid");
        for(int i =0;i< _goosInfoStructList.Count;i++)
        {
           Transform _itemGoods = Instantiate(tempItemGoodsUI.transform) as Transform;

            _itemGoods.parent = _goodsGrid;

            // Names follow the loop count: i = 0 gives "ItemGoods_01", and i = 9 would give
            // "ItemGoods_010".
            _itemGoods.name = "ItemGoods_0" + (i + 1);

            _itemGoods.gameObject.SetActive(true);

            _itemGoods.GetComponent<ItemGoodsUI>().SetGoodsInfo(_goosInfoStructList[i],true,transform,true,true);

            _itemGoods.localPosition = Vector3.zero;

            _itemGoods.localRotation = Quaternion.Euler(Vector3.zero);

            _itemGoods.localScale = Vector3.one;
        }

        rewardItemGiftListDic.Add(_itemTrs.name, _goosInfoStructList);

        _goodsGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Skips empty slots: a slot is added only when both its id and its count are non-zero.
    /// </summary>
    void AddItem2List(UInt32 itemId, UInt32 num, byte type,List<PromptGoodsInfoStruct> _goosInfoStructList)
    {
        if (itemId > 0 && num > 0)
        {
            PromptGoodsInfoStruct _goodsInfo = new PromptGoodsInfoStruct();
            _goodsInfo.goods_id = itemId;
            _goodsInfo.goods_num = (int)num;
            _goodsInfo.goods_type = type;
            _goosInfoStructList.Add(_goodsInfo);
        }
    }

    /// <summary>
    /// Sets one of three states. Claimed: received label, sprite and no collider. Claimable: the
    /// player's amount reaches the tier, for example 500 against 500, and the collider is on.
    /// Locked: for example 300 against 500, disabled sprite and no collider.
    /// </summary>
    private void SetButtonState(UInt32 needAmount,bool isReceived,Transform btn_GetGift)
    {
        if (isReceived)
        {
            UILabel _lbBtText = btn_GetGift.Find("Lb_BtText").GetComponent<UILabel>();
            _lbBtText.effectStyle = UILabel.Effect.Outline;
            _lbBtText.effectColor = new Color(0.16078432f, 0.28627452f, 0.7529412f);
            _lbBtText.color = Color.white;
            _lbBtText.text = UnityHelp.GetTipsStringById(62);
            btn_GetGift.GetComponent<UISprite>().spriteName = "btn_received";
            btn_GetGift.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            if(rechargeAmount >= needAmount)
            {
                btn_GetGift.Find("Lb_BtText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
                btn_GetGift.GetComponent<UISprite>().spriteName = "btn_Normal_02";
                btn_GetGift.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                btn_GetGift.Find("Lb_BtText").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
                btn_GetGift.GetComponent<UISprite>().spriteName = "btn_disable";
                btn_GetGift.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    public void Hide()
    {
        // Unloads the window's atlas and destroys the window only when the scale-out animation
        // completes.
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, () =>
        {
            gameObject.SetActive(true);
            AssetsManager.GetInstance().UnloadUIAtlasbyUIName("RechargeActivityUIAtlas");
            Destroy(gameObject);
        },null,UnityHelp.GetFitScreenScale());
    }

    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {

        switch (btnName)
        {
            // 关闭按钮
            case "Mask_t":
            case "Btn_Close":
                Hide();
                break;

            // GetAward按钮
            case "Bt_GetAward":

			if(transform.Find("Lb_RemainTimeTitle").gameObject.activeSelf && remainTime <= 0)
			{
				// 剩余时间为0后禁用领取处理
				UnityHelp.ShowNoteUIByMsg(this, "本次活动已过期！", null, 2, true, false);
				return;
			}

                // The block layer stops further clicks until Update sees isClose after the server
                // answers.
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                // The clicked button's parent is the row clone, so its name is the dictionary key.
                selectedItemName = gameobjcet.transform.parent.name;
                SendReceiveMsg(rewardItemInfoDic[selectedItemName].index);
                break;
        }
    }

    /// <summary>
    /// Builds a 3-byte request. The short write fills bytes 0 and 1, then offset 1 lets the UInt16
    /// overwrite byte 1, leaving byte 0 for the gift type and bytes 1-2 for the id. The id is cut
    /// to 16 bits, so 70000 would be sent as 4464.
    /// </summary>
    void SendReceiveMsg(UInt32 itemAmount)
    {
        byte[] buffer = new byte[3];
        int offset = 0;

        BitConverter.GetBytes((short)GIFTTYPE.GIFTTYPE_RECHARGE).CopyTo(buffer, offset);
        offset++;

        BitConverter.GetBytes((UInt16)itemAmount).CopyTo(buffer, offset);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, buffer);
        Debug.Log("发送领取充值礼包的消息至服务器");
    }

    /// <summary>
    /// The first four bytes are read as a status, and zero means success; a buffer shorter than
    /// four bytes makes ToUInt32 throw.
    /// </summary>
    public void OnReceived(byte[] buffer)
    {
        int offset = 0;

        UInt32 reserve = BitConverter.ToUInt32(buffer, offset);

        if (reserve == 0)
        {
            // Records the claim locally so that IsReceived reports this tier as claimed without a
            // refresh from the server.
            GC_GIFT_INFO info = new GC_GIFT_INFO();
            info.bType = (byte)GIFTTYPE.GIFTTYPE_RECHARGE;
            info.GiftID = rewardItemInfoDic[selectedItemName].index;
            info.bReceive = 1;
            RoleManager.getInstance().m_PayGiftInfoList.Add(info);
            isShow = true;
        }
        isClose = true;
        Debug.Log("服务器领取响应");
    }

    /// <summary>
    /// Opens the prompt listing the tier's goods, then switches that row's button to the claimed
    /// state.
    /// </summary>
    private void ShowReceivedGiftItemDlg(List<PromptGoodsInfoStruct> goodsInfoList)
    {
        UnityHelp.ShowPromptBoxByGoods(this, 0, goodsInfoList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);

        SetButtonState(rewardItemInfoDic[selectedItemName].event_amount, true, _rewardItemGrid.Find(selectedItemName + "/Bt_GetAward"));
    }




}
