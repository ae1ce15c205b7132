/*
 * Shows the first-recharge gift window for gift reward 1001 and lets the player either recharge or
 * claim it. Awake caches transforms, sets localized labels, lays out the title sprites per game
 * language and reads the gift data. Show registers OnReceived as the gift-receive callback and
 * reads the recharge and claim status. When the scale-in animation ends, the mask, gift card, item
 * icons and buttons are set up. Claiming sends a request; OnReceived records a successful reply,
 * and Update then shows the received-goods box through the isReceiveSuccess flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Games.GlobeDefine;

public class FirstRechargeGiftUI : UIRootControl
{
    private DataManager _dataManager;

    private Transform _giftCardRoot;
    private Transform _giftItemRoot;
    private Transform _btn_Recharge;
    private Transform _btn_GetGift;

    private bool isFinishRecharge;//是否已充值
    private bool isReceived;//是否已领取

    /// <summary>
    /// Set by OnReceived and consumed by Update, so the received dialog and the button refresh
    /// happen inside Update rather than inside the network callback.
    /// </summary>
    bool isReceiveSuccess = false;

    /// <summary>
    /// Stays 2 unless Show is passed an int; it only decides the mask alpha.
    /// </summary>
    int uiLayer = 0;

    //gift
    private List<PromptGoodsInfoStruct> goosInfoStructList = new List<PromptGoodsInfoStruct>();
    /// <summary>
    /// Replaced in Awake by table entry 1001. Reward item 1 is the card model, and items 2 to 6 are
    /// the goods shown in the grid.
    /// </summary>
    private Gift_reward_info giftInfo = new Gift_reward_info();

    void Awake()
    {
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        _giftCardRoot = transform.Find("GiftCard");
        _giftItemRoot = transform.Find("ScrollView/Grid");
        _btn_Recharge = transform.Find("Btn_Recharge");
        _btn_GetGift = transform.Find("Btn_GetGift");

        transform.Find("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26008);
        _btn_Recharge.Find("Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26009);
        _btn_GetGift.Find("Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);

        Transform SpTextList = transform.FindChild("SpTextList");
        UISprite Sp1 = SpTextList.FindChild("Sprite_1").GetComponent<UISprite>();
        UISprite Sp2 = SpTextList.FindChild("Sprite_2").GetComponent<UISprite>();
        UISprite Sp3 = SpTextList.FindChild("Sprite_3").GetComponent<UISprite>();
        UISprite Sp4 = SpTextList.FindChild("Sprite_4").GetComponent<UISprite>();
        UISprite Sp5 = SpTextList.FindChild("Sprite_5").GetComponent<UISprite>();
        // Vietnamese, Thai and English use four title sprites; every other language uses five.
        // Each sprite after the first is anchored to the right edge of the one before it (relative
        // 1). The absolute values set the gap and the width: here Sp2 spans +2 to +154, so it is
        // 152 wide with a 2 gap.
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese
            || GlobalSetting.game_Language == GameLanguage.Thai
            || GlobalSetting.game_Language == GameLanguage.English)
        {
            AssetsManager.GetInstance().SetUIAtlas(Sp1, "FirstRechargeGiftUIAtlas", "text_ryje");
            Sp1.transform.localPosition = new Vector3(-95, 160, 0);

            AssetsManager.GetInstance().SetUIAtlas(Sp2, "FirstRechargeGiftUIAtlas", "text_yczdlb");
            Sp2.leftAnchor.target = Sp1.transform;
            Sp2.leftAnchor.relative = 1;
            Sp2.leftAnchor.absolute = 2;
            Sp2.rightAnchor.target = Sp1.transform;
            Sp2.rightAnchor.relative = 1;
            Sp2.rightAnchor.absolute = 154;

            AssetsManager.GetInstance().SetUIAtlas(Sp3.GetComponent<UISprite>(), "FirstRechargeGiftUIAtlas", "text_5888");
            Sp3.leftAnchor.target = Sp2.transform;
            Sp3.leftAnchor.relative = 1;
            Sp3.leftAnchor.absolute = 5;
            Sp3.rightAnchor.target = Sp2.transform;
            Sp3.rightAnchor.relative = 1;
            Sp3.rightAnchor.absolute = 132;

            AssetsManager.GetInstance().SetUIAtlas(Sp4.GetComponent<UISprite>(), "FirstRechargeGiftUIAtlas", "text_cz");
            Sp4.leftAnchor.target = Sp3.transform;
            Sp4.leftAnchor.relative = 1;
            Sp4.leftAnchor.absolute = 5;
            Sp4.rightAnchor.target = Sp3.transform;
            Sp4.rightAnchor.relative = 1;
            Sp4.rightAnchor.absolute = 55;


            // Thai keeps the same widths of 152 and 127, but shifts Sp2 left by 7 and Sp3 left by
            // 22.
            if (GlobalSetting.game_Language == GameLanguage.Thai)
            {
                Sp2.leftAnchor.absolute = -5;
                Sp2.rightAnchor.absolute = 147;

                Sp3.leftAnchor.absolute = -17;
                Sp3.rightAnchor.absolute = 110;
            }

            // With its atlas cleared, Sprite_5 has nothing to draw, since this branch uses only
            // four sprites.
            SpTextList.FindChild("Sprite_5").GetComponent<UISprite>().atlas = null;
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(Sp1, "FirstRechargeGiftUIAtlas", "text_cz");
            Sp1.transform.localPosition = new Vector3(-170, 160, 0);

            AssetsManager.GetInstance().SetUIAtlas(Sp2, "FirstRechargeGiftUIAtlas", "text_ryje");
            Sp2.leftAnchor.target = Sp1.transform;
            Sp2.leftAnchor.relative = 1;
            Sp2.leftAnchor.absolute = 9;
            Sp2.rightAnchor.target = Sp1.transform;
            Sp2.rightAnchor.relative = 1;
            Sp2.rightAnchor.absolute = 146;

            AssetsManager.GetInstance().SetUIAtlas(Sp3, "FirstRechargeGiftUIAtlas", "text_jsjz");
            Sp3.leftAnchor.target = Sp2.transform;
            Sp3.leftAnchor.relative = 1;
            Sp3.leftAnchor.absolute = 4;
            Sp3.rightAnchor.target = Sp2.transform;
            Sp3.rightAnchor.relative = 1;
            Sp3.rightAnchor.absolute = 105;

            AssetsManager.GetInstance().SetUIAtlas(Sp4, "FirstRechargeGiftUIAtlas", "text_5888");
            Sp4.leftAnchor.target = Sp3.transform;
            Sp4.leftAnchor.relative = 1;
            Sp4.leftAnchor.absolute = 5;
            Sp4.rightAnchor.target = Sp3.transform;
            Sp4.rightAnchor.relative = 1;
            Sp4.rightAnchor.absolute = 132;

            AssetsManager.GetInstance().SetUIAtlas(Sp5, "FirstRechargeGiftUIAtlas", "text_yczdlb");
            Sp5.leftAnchor.target = Sp4.transform;
            Sp5.leftAnchor.relative = 1;
            Sp5.leftAnchor.absolute = 2;
            Sp5.rightAnchor.target = Sp4.transform;
            Sp5.rightAnchor.relative = 1;
            Sp5.rightAnchor.absolute = 176;
        }

        //得到礼物信息
        giftInfo = StandardDataScript.GetInstance().GetGiftRewardById(1001);
    }

    void Update()
    {
        if (isReceiveSuccess)
        {
            isReceiveSuccess = false;
            ShowReceivedGiftItemDlg();
        }
    }

    public void Show(object param = null)
    {
        // A non-null param must be a boxed int, because the cast unboxes it; null gives layer 2.
        uiLayer = param == null ? 2 : (int)param;

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, OnShowAnimationFinished, null, UnityHelp.GetFitScreenScale(), 2);

        //监听服务器相应消息
        NetWorkManager.GetInstance().OnGiftReceive = OnReceived;

        // Any nonzero total recharge counts as recharged. The claim check uses id 1001, the same
        // id OnReceived records.
        isFinishRecharge = RoleManager.getInstance().GetTotalRecharge() != 0;
        isReceived = RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_FIRST, 1001);
    }

    private void OnShowAnimationFinished()
    {
        // The default layer 2 gets a nearly opaque 0.95 mask; any other layer gets 0.01, which is
        // almost invisible.
        if (uiLayer == 2)
        {
            transform.FindChild("Mask").GetComponent<UISprite>().alpha = 0.95f;
        }
        else
        {
            transform.FindChild("Mask").GetComponent<UISprite>().alpha = 0.01f;
        }
        // SetButtonState runs at once, while the coroutine may still be loading the gift assets.
        StartCoroutine(LoadGiftPrefabRes());
        SetButtonState();
    }

    /// <summary>
    /// 设置按钮状态
    /// </summary>
    private void SetButtonState()
    {
        // Exactly one of the two buttons is active: Recharge before any recharge, GetGift after.
        _btn_Recharge.gameObject.SetActive(!isFinishRecharge);
        _btn_GetGift.gameObject.SetActive(isFinishRecharge);
        // A claimed gift gets a white outlined label with tips 62 and the btn_received sprite. Its
        // collider is disabled, so the button can no longer send a claim. The outline colour is
        // (41, 73, 192), divided by 255 into the 0-1 range.
        if (isReceived)
        {
            var lb_Title = _btn_GetGift.Find("Lb_Title").GetComponent<UILabel>();
            lb_Title.effectStyle = UILabel.Effect.Outline;
            lb_Title.effectColor = new Color(41f / 255f, 73f / 255f, 192f / 255f);
            lb_Title.color = Color.white;
            lb_Title.text = UnityHelp.GetTipsStringById(62);
            _btn_GetGift.GetComponent<UISprite>().spriteName = "btn_received";
            _btn_GetGift.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            _btn_GetGift.Find("Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
        }
    }

    IEnumerator LoadGiftPrefabRes()
    {
        // Each bundle loads only if absent. If a prefab is still missing afterwards, that part is
        // logged and skipped, and the other part is still built.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SelectCard")) // 加载SelectCard
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectCard", "sceneUI/MainUI/SelectCard.unity3d"));
        }

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI")) // 加载ItemGoodsUI
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }

        GameObject SelectCardPrefab = AssetsManager.GetInstance().GetUIObject("SelectCard");
        GameObject tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        if (SelectCardPrefab == null)
        {
            Debug.LogError("加载SelectCard失败");
        }
        else
        {
            // The card is named GiftCard to match that ButtonClick case, with a UIButtonControl
            // pointing back to this window. It shows at 0.7 scale, using reward item 1 as its
            // model.
            Transform cardItem = (Instantiate(SelectCardPrefab.gameObject, Vector3.zero, new Quaternion(0, 0, 0, 1)) as GameObject).transform;

            cardItem.name = "GiftCard";

            cardItem.parent = _giftCardRoot;
            cardItem.localPosition = Vector3.zero;
            cardItem.localRotation = Quaternion.Euler(Vector3.zero);
            cardItem.localScale = Vector3.one * 0.7f;
            UIButtonControl btnControlScript = cardItem.gameObject.AddComponent<UIButtonControl>();
            btnControlScript.uiRootControl = this;

            _dataManager.SetCardInfoByModelId(cardItem, giftInfo.reward_item1_id);
            cardItem.gameObject.SetActive(true);
        }


        if (tempItemGoodsUI == null)
        {
            Debug.LogError(string.Format("加载ItemGoodsUI失败"));
        }
        else
        {
            // Items 2 to 6 are added only when both id and count are nonzero, so at most five
            // icons are built, named ItemGoods_01 to ItemGoods_05. ShowReceivedGiftItemDlg later
            // reuses this list, so it stays empty if ItemGoodsUI failed to load.
            goosInfoStructList = new List<PromptGoodsInfoStruct>();
            AddItem2List(giftInfo.reward_item2_id, giftInfo.reward_item2_num, giftInfo.reward_item2_type);
            AddItem2List(giftInfo.reward_item3_id, giftInfo.reward_item3_num, giftInfo.reward_item3_type);
            AddItem2List(giftInfo.reward_item4_id, giftInfo.reward_item4_num, giftInfo.reward_item4_type);
            AddItem2List(giftInfo.reward_item5_id, giftInfo.reward_item5_num, giftInfo.reward_item5_type);
            AddItem2List(giftInfo.reward_item6_id, giftInfo.reward_item6_num, giftInfo.reward_item6_type);

            for (int i = 0; i < goosInfoStructList.Count; i++)
            {
                Transform ItemGoodsUI = Instantiate(tempItemGoodsUI.transform) as Transform;

                ItemGoodsUI.parent = _giftItemRoot;
                ItemGoodsUI.name = "ItemGoods_0" + (i + 1);
                ItemGoodsUI.gameObject.SetActive(true);
                
                ItemGoodsUI.GetComponent<ItemGoodsUI>().SetGoodsInfo(goosInfoStructList[i], true, transform, true, true);

                ItemGoodsUI.localPosition = Vector3.zero;
                ItemGoodsUI.localRotation = Quaternion.Euler(Vector3.zero);
                ItemGoodsUI.localScale = Vector3.one;
            }
            // repositionNow is set once all icons are parented, so the grid lays them out
            // together.
            _giftItemRoot.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    /// <summary>
    /// Zero ids or counts are skipped; the count is cast from uint to int for the goods struct.
    /// </summary>
    private void AddItem2List(uint itemId, uint num, byte type)
    {
        if (itemId > 0 && num > 0)
        {
            PromptGoodsInfoStruct info = new PromptGoodsInfoStruct();
            info.goods_id = itemId;
            info.goods_num = (int)num;
            info.goods_type = type;

            goosInfoStructList.Add(info);
        }
    }

    /// <summary>
    /// The atlas is unloaded and the object destroyed only after the scale-out animation completes.
    /// </summary>
    public void Hide()
    {
        UnityHelp.PlayWindowScaleOutAnimation(gameObject, () =>
        {
            gameObject.SetActive(false);
            AssetsManager.GetInstance().UnloadUIAtlasbyUIName("FirstRechargeGiftUIAtlas");
            Destroy(gameObject);
        }, null, UnityHelp.GetFitScreenScale());
    }

    public override void ButtonClick(string btnName)
    {
        // The click sound plays for every button name, including names the switch does not handle.
        UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_button_1");
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":

                Hide();

                break;


            case "Btn_Recharge":

                //充值页面
                _dataManager.OpenFunctionUI("Recharge_UI", 1);
                Hide();

                break;
            case "Btn_GetGift":

                SendReceiveMsg();
                break;

            case "GiftCard":

                //返回卡牌的基础数据列表
                PlayerInfo tempCardInfo = RoleManager.getInstance().GetPlayerBaseDataByModleId(giftInfo.reward_item1_id);
                _dataManager.OpenFunctionUI("PlayerDetailInfoUI", tempCardInfo);
                break;
        }
    }

    private void SendReceiveMsg()
    {
        // Sends the claim under CG_GIFT_RECEIVE_P; the reply comes back through OnGiftReceive,
        // which Show set to OnReceived.
        byte[] sendBytes = new byte[3];
        int offsetindex = 0;
        BitConverter.GetBytes((short)1).CopyTo(sendBytes, offsetindex); offsetindex++;
        BitConverter.GetBytes((short)0).CopyTo(sendBytes, offsetindex);

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, sendBytes);

        Debug.Log("发送领取首充礼包的消息至服务器");
    }

    //领取礼包响应
    public void OnReceived(byte[] buffer)
    {
        Int32 offset = 0;
        // The reply starts with a 4-byte unsigned error code. Zero means success; any other value
        // changes nothing and leaves the button claimable.
        uint errcode = BitConverter.ToUInt32(buffer, offset); offset += 4;

        if (errcode == 0)
        {
            isReceived = true;
            isReceiveSuccess = true;
            
            // The claim is added to the local gift list under id 1001, the id Show checks, and the
            // main window is asked to refresh its button icons.
            GC_GIFT_INFO tempInfo = new GC_GIFT_INFO();
            tempInfo.bReceive = 1;
            tempInfo.bType = 1;
            tempInfo.GiftID = 1001;
            RoleManager.getInstance().m_GiftInfoList.Add(tempInfo);

            MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
        }

        Debug.Log("首充礼包服务器领取响应");
    }

    private void ShowReceivedGiftItemDlg()
    {
        // The card from reward item 1 comes first, followed by the entries of goosInfoStructList.
        // Goods with id 30001 also report their count through TDOnReward with the FirstRecharge
        // reward kind.
        List<PromptGoodsInfoStruct> info = new List<PromptGoodsInfoStruct>();
        PromptGoodsInfoStruct infoCard = new PromptGoodsInfoStruct();
        infoCard.goods_id = giftInfo.reward_item1_id;
        infoCard.goods_num = (int)giftInfo.reward_item1_num;
        infoCard.goods_type = giftInfo.reward_item1_type;
        info.Add(infoCard);
        foreach (PromptGoodsInfoStruct item in goosInfoStructList)
        {
            info.Add(item);

            if (item.goods_id == 30001)
            {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward((int)item.goods_num, TalkingDataPlug.Reward.FirstRecharge); 
            }
        }

        UnityHelp.ShowPromptBoxByGoods(this, 0, info);

        // Refreshes the buttons so that GetGift shows its claimed state.
        SetButtonState();
    }
}
