/*
 * Shows a consumption-reward window with one row per reward tier, built from gift event entries of
 * event_type 2. Show plays a scale-in animation, registers OnReceived as the gift-receive callback
 * and reads the player's spent amount. After the animation, SetItem loads the goods prefab if
 * needed and clones a template row per tier, with its reward goods and a claim button whose look
 * depends on whether the tier is claimed, reachable or locked. A claim click blocks input,
 * remembers the row name and sends a request. OnReceived sets flags that Update then uses to show
 * the rewards and close the block layer. The row name selectedItemName is the key shared by both
 * dictionaries.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConsumptionActivityUI : UIRootControl
{
    DataManager _dataManager;
    Transform _rewardItemGrid;
    Transform _rewardItemModel;
    GameObject tempItemGoodsUI;
    uint remainTime;
    UILabel _lb_RremainTime;
    uint consumptionAmount;
    UILabel _lb_ConsumptionAmount;
    /// <summary>
    /// Keyed by the cloned row name "RewardItem_" + index. ButtonClick and OnReceived use this to
    /// map a clicked row back to its tier.
    /// </summary>
    Dictionary<string, gift_event_info> rewardItemInfoDic = new Dictionary<string, gift_event_info>();
    /// <summary>
    /// Same row-name keys, each mapped to that tier's non-empty reward entries, which are shown
    /// after a successful claim.
    /// </summary>
    Dictionary<string, List<PromptGoodsInfoStruct>> rewardItemGiftListDic = new Dictionary<string, List<PromptGoodsInfoStruct>>();
    List<gift_event_info> giftEventInfoList = new List<gift_event_info>();
    /// <summary>
    /// Row name of the claim in progress. It is set in ButtonClick, read by OnReceived and
    /// ShowReceivedGiftItemDlg, and cleared in Update only after those have used it.
    /// </summary>
    string selectedItemName = string.Empty;

    void Awake()
    {
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        _rewardItemGrid = transform.Find("ScrollView/Grid");
        _rewardItemModel = transform.Find("ScrollView/Grid/RewardlItem");
        _lb_RremainTime = transform.Find("Lb_RemainTimeTitle/Lb_RemainTime").GetComponent<UILabel>();
        _lb_ConsumptionAmount = transform.Find("Lb_TotalDiamond/Lb_DiamondValue").GetComponent<UILabel>();
        giftEventInfoList = StandardDataScript.GetInstance().GetGiftEventInfo();
        transform.Find("BG/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26014);
        transform.Find("Lb_RemainTimeTitle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26015);
        transform.Find("ScrollView/Grid/RewardlItem/Lb_ReceiveTitle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26017);
    }
    public void Show(System.Object param = null)
    {
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, new EventDelegate.Callback(OnShowAnimationFinished), null, UnityHelp.GetFitScreenScale(), 2);
        // Assignment replaces any handler registered earlier, so only this window receives the
        // gift replies.
        NetWorkManager.GetInstance().OnGiftReceive = OnReceived;
        consumptionAmount = RoleManager.getInstance().GetEventPayNum();
        _lb_ConsumptionAmount.text = UnityHelp.GetTipsStringById(26016) +" "+ consumptionAmount.ToString();
        // While this title is inactive, the expiry check in ButtonClick is skipped.
        transform.Find("Lb_RemainTimeTitle").gameObject.SetActive(false);
    }
    void OnShowAnimationFinished()
    {
        StartCoroutine(SetItem());
    }
    void UpdateRemainTime()
    {
        // Counts down one unit per call and stops at zero before showing the formatted time.
        if (remainTime > 0) remainTime--;
        remainTime = remainTime < 0 ? (uint)0 : remainTime;
        _lb_RremainTime.text = PublicFunction.GetInstance().FormatTimeString(remainTime);
    }
    /// <summary>
    /// Set by OnReceived and consumed on the next Update, which does the UI work and resets each
    /// flag so it runs once.
    /// </summary>
    bool isShow = false;
    bool isClose = false;
    void Update()
    {
        if (isShow)
        {
            isShow = false;
            // The prompt runs before selectedItemName is cleared, because ShowReceivedGiftItemDlg
            // still looks up the row by that name.
            ShowReceivedGiftItemDlg(rewardItemGiftListDic[selectedItemName]);
            selectedItemName = string.Empty;
        }
        if (isClose)
        {
            isClose = false;
            // The reply always sets isClose, whatever its result, so the block layer opened in
            // ButtonClick is released even when a claim fails.
            _dataManager.CloseBlocklayer();
        }
    }
    /// <summary>
    /// A tier counts as claimed only when a record matches the type, the ID and has bReceive == 1.
    /// OnReceived appends such records.
    /// </summary>
    bool IsReceived(GIFTTYPE gifType, uint giftId)
    {
        foreach (GC_GIFT_INFO goodsInfo in RoleManager.getInstance().m_PayGiftInfoList)
        {
            if (goodsInfo.bType == (byte)gifType && goodsInfo.GiftID == giftId && goodsInfo.bReceive == 1)
            {
                return true;
            }
        }
        return false;
    }
    IEnumerator SetItem()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            // Waits for the bundle to finish loading so that GetUIObject below returns the prefab.
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
        tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        // The template row's collider stays off. Each clone turns its own collider back on only
        // after its button state is set.
        _rewardItemModel.GetComponent<BoxCollider>().enabled = false;
        foreach (gift_event_info itemInfo in giftEventInfoList)
        {
            if (itemInfo.event_type != 2)
                continue;
            Transform itemTrs = Instantiate(_rewardItemModel) as Transform;
            itemTrs.name = "RewardItem_" + itemInfo.index;
            itemTrs.parent = _rewardItemGrid;
            itemTrs.localPosition = Vector3.zero;
            itemTrs.localRotation = Quaternion.Euler(Vector3.zero);
            itemTrs.localScale = Vector3.one;
            itemTrs.gameObject.SetActive(true);
            itemTrs.Find("Lb_ReceiveTitle/Lb_DiamondValue").GetComponent<UILabel>().text = itemInfo.event_amount.ToString();
            SetItemGiftList(itemInfo.gift_id,itemTrs);
            // The tier's index serves as the gift ID, matching the GiftID that OnReceived records.
            bool isReceived = IsReceived(GIFTTYPE.GIFTTYPE_CONSUMPTION,itemInfo.index);
            SetButtonState(itemInfo.event_amount, isReceived, itemTrs.Find("Bt_GetAward"));
            itemTrs.GetComponent<BoxCollider>().enabled = true;
            if (GlobalSetting.game_Language == GameLanguage.Vietnamese || 
                 GlobalSetting.game_Language == GameLanguage.Thai||
                  GlobalSetting.game_Language == GameLanguage.English)
	        {
                itemTrs.Find("Lb_ReceiveTitle").localPosition = new Vector3(-100, 80, 0);
	        }
            // Dictionary.Add throws on a duplicate key, so two tiers with the same index would
            // stop the row loop here.
            rewardItemInfoDic.Add(itemTrs.name, itemInfo);
        }
        _rewardItemGrid.GetComponent<UIGrid>().repositionNow = true;
        // Repositions the grid and resets the scroll view so the new rows are laid out from the
        // top.
        transform.Find("ScrollView").GetComponent<UIScrollView>().ResetPosition();
    }
    /// <summary>
    /// 设置礼品列表并添加点击取出后显示物品信息列表用的物品数据
    /// </summary>
    /// <param name="_giftId">礼包的唯一id</param>
    /// <param name="_itemTrs">礼包物品的父物体 </param>
    void SetItemGiftList(uint _giftId, Transform _itemTrs)
    {
        // Collects up to six reward slots, creates one goods widget per non-empty slot named
        // ItemGoods_01, ItemGoods_02 and so on, and stores the list under the row name for the
        // post-claim prompt.
        List<PromptGoodsInfoStruct> goosInfoStructList = new List<PromptGoodsInfoStruct>();
        Gift_reward_info giftRewardInfo = StandardDataScript.GetInstance().GetGiftRewardById(_giftId);
        AddItem2List(giftRewardInfo.reward_item1_id, giftRewardInfo.reward_item1_num, giftRewardInfo.reward_item1_type, goosInfoStructList);
        AddItem2List(giftRewardInfo.reward_item2_id, giftRewardInfo.reward_item2_num, giftRewardInfo.reward_item2_type, goosInfoStructList);
        AddItem2List(giftRewardInfo.reward_item3_id, giftRewardInfo.reward_item3_num, giftRewardInfo.reward_item3_type, goosInfoStructList);
        AddItem2List(giftRewardInfo.reward_item4_id, giftRewardInfo.reward_item4_num, giftRewardInfo.reward_item4_type, goosInfoStructList);
        AddItem2List(giftRewardInfo.reward_item5_id, giftRewardInfo.reward_item5_num, giftRewardInfo.reward_item5_type, goosInfoStructList);
        AddItem2List(giftRewardInfo.reward_item6_id, giftRewardInfo.reward_item6_num, giftRewardInfo.reward_item6_type, goosInfoStructList);
        Transform giftItemGrid = _itemTrs.Find("GoodsGrid");
        for (int i = 0; i < goosInfoStructList.Count; i++)
        {
            Transform itemGoods = Instantiate(tempItemGoodsUI.transform) as Transform;
            itemGoods.parent = giftItemGrid;
            itemGoods.name = "ItemGoods_0" + (i + 1);
            itemGoods.gameObject.SetActive(true);
            itemGoods.GetComponent<ItemGoodsUI>().SetGoodsInfo(goosInfoStructList[i], true, transform,true,true);
            itemGoods.localPosition = Vector3.zero;
            itemGoods.localRotation = Quaternion.Euler(Vector3.zero);
            itemGoods.localScale = Vector3.one;
        }
        rewardItemGiftListDic.Add(_itemTrs.name, goosInfoStructList);
        giftItemGrid.GetComponent<UIGrid>().repositionNow = true;
    }
    void AddItem2List(uint itemId, uint num, byte type, List<PromptGoodsInfoStruct> _goosInfoStructList)
    {
        // A slot with a zero item ID or zero count is treated as empty and skipped.
        if (itemId > 0 && num > 0)
        {
            PromptGoodsInfoStruct goosInfo = new PromptGoodsInfoStruct();
            goosInfo.goods_id = itemId;
            goosInfo.goods_num = (int)num;
            goosInfo.goods_type = type;
            _goosInfoStructList.Add(goosInfo);
        }
    }
    /// <summary>
    /// 设置领取按钮状态
    /// </summary>
    void SetButtonState(uint needAmount, bool isReceived, Transform btn_GetGift)
    {
        // Picks one of three looks. Claimed shows the received sprite and text, with the click
        // disabled. Reachable needs consumptionAmount >= needAmount, so with 500 spent a 300 tier
        // is clickable. Otherwise, for example with an 800 tier, the button is disabled.
        if (isReceived)
        {
            UILabel btText =  btn_GetGift.Find("Lb_BtText").GetComponent<UILabel>();
            btText.effectStyle = UILabel.Effect.Outline;
            btText.effectColor = new Color(41f / 255, 73f / 255,192f / 255);
            btText.color = Color.white;
            btText.text =  UnityHelp.GetTipsStringById(62);
            btn_GetGift.GetComponent<UISprite>().spriteName = "btn_received";
            btn_GetGift.GetComponent<BoxCollider>().enabled = false;
        }
        else if(consumptionAmount >= needAmount)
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
    public void Hide()
    {
        // After the scale-out finishes, the window is deactivated, two atlases are unloaded and
        // the object is destroyed.
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, delegate()
        {
            gameObject.SetActive(false);
            AssetsManager.GetInstance().UnloadUIAtlasbyUIName("FirstRechargeGiftUIAtlas");
            AssetsManager.GetInstance().UnloadUIAtlasbyUIName("GrowUpPlanUIAtlas");
            Destroy(gameObject);
        }, null, UnityHelp.GetFitScreenScale());
    }
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        switch (btnName)
        {
            case "Mask_t":
            case "Btn_Close":
                Hide();
                break;
            case "Bt_GetAward":
                // Applies only when the remaining-time title is visible. A zero countdown then
                // blocks the claim.
                if (transform.Find("Lb_RemainTimeTitle").gameObject.activeSelf && remainTime <= 0)
                {
                    UnityHelp.ShowNoteUIByMsg(this, "本次活动已过期！");
                    return;
                }
                // Blocks further input until Update closes the layer after the server reply.
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                // The button's parent is the cloned row, whose name is the dictionary key.
                selectedItemName = gameobjcet.transform.parent.name;
                SendReceiveMsg(rewardItemInfoDic[selectedItemName].index);
                break;
            default:
                break;
        }
    }
    void SendReceiveMsg(uint itemAmount)
    {
        // The buffer is 3 bytes long. The 2-byte gift type is written at offset 0, then the 16-bit
        // index at offset 1, overwriting the type's second byte. The byte order follows
        // BitConverter on the platform, and the ushort cast keeps only the low 16 bits of the
        // index.
        byte[] buffer = new byte[3];
        int index = 0;
        BitConverter.GetBytes((short)GIFTTYPE.GIFTTYPE_CONSUMPTION).CopyTo(buffer, index);
        index += 1;
        BitConverter.GetBytes((ushort)itemAmount).CopyTo(buffer, index);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, buffer);
        Debug.Log("发送领取消费礼包的消息至服务器");
    }
    /// <summary>
    /// 领取礼品回应
    /// </summary>
    public void OnReceived(byte[] buffer)
    {
        // The first 4 bytes are a result code, and 0 means success. On success a claimed record is
        // appended so that IsReceived reports this tier as taken.
        int index = 0;
        uint result = BitConverter.ToUInt32(buffer, index);
        if (result == 0)
        {
            GC_GIFT_INFO sendedGiftInfo = new GC_GIFT_INFO();
            sendedGiftInfo.bType = (uint)GIFTTYPE.GIFTTYPE_CONSUMPTION;
            sendedGiftInfo.GiftID = rewardItemInfoDic[selectedItemName].index;
            sendedGiftInfo.bReceive = 1;
            RoleManager.getInstance().m_PayGiftInfoList.Add(sendedGiftInfo);
            isShow = true;
        }
        isClose = true;
        Debug.Log("服务器领取响应");
    }
    /// <summary>
    /// 显示打包后的物品列表
    /// </summary>
    void ShowReceivedGiftItemDlg(List<PromptGoodsInfoStruct> goodsInfoList)
    {
        UnityHelp.ShowPromptBoxByGoods(this, 0, goodsInfoList, null);
        // After the reward prompt, the row's button is switched to the claimed state.
        SetButtonState(rewardItemInfoDic[selectedItemName].event_amount,true, _rewardItemGrid.Find(selectedItemName + "/Bt_GetAward"));
    }
}
