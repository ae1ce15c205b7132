/*
 * Runs a daily VIP reward panel. Awake caches child transforms, sets the button labels and points
 * the network gift-receive callback at DailyActivityManager. InitActivityData sets the NPC
 * greeting and starts a fade-in chain: InitAnimation hides and places the widgets, an iTween value
 * fills the background, and OnBgFillComplete tweens the NPC and buttons in and shows the box
 * effect. Pressing receive opens a block layer and sends a request. Update then polls flags that
 * the manager sets, closes the block layer, records the gift in RoleManager.m_GiftInfoList and
 * shows the reward prompt. isReceived reads that same list, so it returns true afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
//--------------------------------------------
// name：DailyActivity04
// 供奉纳风(Modern UI)
//--------------------------------------------
public class DailyActivity04 : UIRootControl
{    
    /// <summary>
    /// Shared singleton; its isReceivedMsg and isNaFengSuccess flags are how server responses reach
    /// this panel, and Update polls them every frame.
    /// </summary>
    private DailyActivityManager dailyActivtyManagerIns;

    /// <summary>
    /// Filled in Start with three tip strings; SetRandomDialogue picks one of them per NPC tap.
    /// </summary>
    private List<string> npcDialogueList;

    private Transform npcDialogueLabel;

    private Transform awardPreviewUI;

    /// <summary>
    /// Set after the first full build of the preview rows, so later openings only reset colliders
    /// and scroll position instead of cloning the rows again.
    /// </summary>
    private bool isShowedAwardPreview;

    private DataManager _dataManager = null;

    private UISprite bgSprite;

    private Transform npcTransform;

    private Transform BtnAwardPreview;

    private Transform BtnReceive;

    private UILabel lb_awardPreviewHint;

    //位置信息
    private static Dictionary<string, int> pw;

    void Awake()
    {
        dailyActivtyManagerIns = DailyActivityManager.GetInstance();
        // This is an assignment, not +=, so any earlier OnGiftReceive handler is replaced and
        // gift-receive packets go to the manager.
        NetWorkManager.GetInstance().OnGiftReceive = new NetWorkManager.GC_GIFT_RECEIVE(dailyActivtyManagerIns.OnReceiveNaFengInfo);

        npcDialogueList = new List<string>();
        bgSprite = transform.FindChild("Sp_Bg").GetComponent<UISprite>();
        npcTransform = transform.FindChild("View/Sp_NPC");
        npcDialogueLabel = npcTransform.FindChild("Sp_DialogueBox/Lb_Dialogue");
        BtnAwardPreview = transform.FindChild("View/Btn_AwardPreview");
        BtnReceive = transform.FindChild("View/Btn_Receive");
        awardPreviewUI = transform.Find("AwardPreview");
        lb_awardPreviewHint = awardPreviewUI.FindChild("Lb_Hint").GetComponent<UILabel>();

        BtnAwardPreview.FindChild("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12050);
        BtnReceive.FindChild("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22000);
        awardPreviewUI.FindChild("BG/Sprite/Label").GetComponent<UILabel>().text =  UnityHelp.GetTipsStringById(12050);

        // Found by scene object name; it provides the block layer used while a request is pending
        // and the effect playback in OnBgFillComplete.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
    }


    /// <summary>
    /// Returns true when the gift list holds an entry with bType 7, the current VIP level's daily
    /// reward id, and bReceive 1. For example, an entry with that id but bReceive 0 does not count.
    /// </summary>
    private bool isReceived()
    {
        Vip_lv_info info = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());
        foreach (GC_GIFT_INFO temp in RoleManager.getInstance().m_GiftInfoList)
        {
            if (temp.bType == (byte)7
                && temp.GiftID == info.vip_daily_reward_id
                && temp.bReceive == 1)
                return true;
        }
        return false;
    }

    void Start()
    {
        // The ItemGoodsUI load starts here without being awaited; ShowAwardPreview later gets that
        // object from AssetsManager by name.
        StartCoroutine(LoadItemGoodsUI());
        npcDialogueList.Add(UnityHelp.GetTipsStringById(151));
        npcDialogueList.Add(UnityHelp.GetTipsStringById(152));
        npcDialogueList.Add(UnityHelp.GetTipsStringById(153));
    }

    void Update()
    {
        // Each flag is cleared as soon as it is seen, so its handling runs once per response.
        if (dailyActivtyManagerIns.isReceivedMsg)
        {
            dailyActivtyManagerIns.isReceivedMsg = false;
            _dataManager.CloseBlocklayer();
        }

        if (dailyActivtyManagerIns.isNaFengSuccess)
        {
            dailyActivtyManagerIns.isNaFengSuccess = false;
            // The receive button stays hidden after a successful claim.
            BtnReceive.gameObject.SetActive(false);

            //奖励结算盒子
            transform.FindChild("FX_JingleBells_Bling/openbox").gameObject.SetActive(false);
            transform.FindChild("FX_JingleBells_Bling/box").gameObject.SetActive(true);

            Vip_lv_info info = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());
            // Appending a matching type-7 entry makes isReceived true from now on.
            // OnBgFillComplete will then skip the receive button and hint on the next fade-in.
            GC_GIFT_INFO pInfo = new GC_GIFT_INFO();
            pInfo.bReceive = 1;
            pInfo.bType = (byte)7;
            pInfo.GiftID = info.vip_daily_reward_id;

            RoleManager.getInstance().m_GiftInfoList.Add(pInfo);

            lb_awardPreviewHint.gameObject.SetActive(false);

            ShowAward();
        }
    }

    /// <summary>
    /// Reads all six reward slots of the current VIP level's gift and hands them to a confirm-only
    /// prompt box. Unlike AddItem, slots with a zero id or count are not filtered out here.
    /// </summary>
    private void ShowAward()
    {
        Vip_lv_info info = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());
        Gift_reward_info receivedItemInfo = StandardDataScript.GetInstance().GetGiftRewardById(info.vip_daily_reward_id);

        List<PromptGoodsInfoStruct> itemList = new List<PromptGoodsInfoStruct>();
        AddAward(receivedItemInfo.reward_item1_id, receivedItemInfo.reward_item1_num, receivedItemInfo.reward_item1_type, ref itemList);
        AddAward(receivedItemInfo.reward_item2_id, receivedItemInfo.reward_item2_num, receivedItemInfo.reward_item2_type, ref itemList);
        AddAward(receivedItemInfo.reward_item3_id, receivedItemInfo.reward_item3_num, receivedItemInfo.reward_item3_type, ref itemList);
        AddAward(receivedItemInfo.reward_item4_id, receivedItemInfo.reward_item4_num, receivedItemInfo.reward_item4_type, ref itemList);
        AddAward(receivedItemInfo.reward_item5_id, receivedItemInfo.reward_item5_num, receivedItemInfo.reward_item5_type, ref itemList);
        AddAward(receivedItemInfo.reward_item6_id, receivedItemInfo.reward_item6_num, receivedItemInfo.reward_item6_type, ref itemList);

        UnityHelp.ShowPromptBoxByGoods(this, 0, itemList, null,
            PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty);
    }

    private void AddAward(uint itemId, uint num, byte type, ref List<PromptGoodsInfoStruct> awardList)
    {
        // Turns one reward slot into a prompt entry; the uint count is cast to int.
        PromptGoodsInfoStruct pInfo2 = new PromptGoodsInfoStruct();
        pInfo2.goods_id = itemId;
        pInfo2.goods_num = (int)num;
        pInfo2.goods_type = type;
        awardList.Add(pInfo2);
    }

    //显示活动信息接口
    public IEnumerator InitActivityData()
    {
        //init
        if (transform.FindChild("FX_JingleBells_Bling") != null)
        {
            // The effect may not exist yet on the first call, because it is created on the first
            // OnBgFillComplete.
            transform.FindChild("FX_JingleBells_Bling").gameObject.SetActive(false);
        }

        TypewriterEffect typeEffect = npcDialogueLabel.GetComponent<TypewriterEffect>();
        if (typeEffect == null)
        {
            typeEffect = npcDialogueLabel.gameObject.AddComponent<TypewriterEffect>();
        }
        // Disabling the typewriter before the text changes and enabling it afterwards makes the
        // effect run again on the new string.
        typeEffect.enabled = false;
        npcDialogueLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(149);
        typeEffect.enabled = true;

        // The caller's coroutine waits only until InitAnimation ends; the background fill tween
        // then runs on its own.
        yield return StartCoroutine(UIFadeInAnimation());
    }

    private void SetRandomDialogue()
    {
        // Range(int, int) excludes the upper bound, so with three lines rand is 0, 1 or 2.
        int rand = UnityEngine.Random.Range(0, npcDialogueList.Count);

        //刷新文本
        TypewriterEffect typeEffect = npcDialogueLabel.GetComponent<TypewriterEffect>();
        if (typeEffect == null)
        {
            typeEffect = npcDialogueLabel.gameObject.AddComponent<TypewriterEffect>();
        }
        typeEffect.enabled = false;
        npcDialogueLabel.GetComponent<UILabel>().text = npcDialogueList[rand];
        typeEffect.enabled = true;
    }

    public override void ButtonClick(string btnName)
    {
        // btnName is the name of the clicked object. Btn_Close and Mask share the path that hides
        // the preview.
        switch (btnName)
        {
            case "Sp_NPC":
                UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_girl_ymd");
                SetRandomDialogue();
                break;
            case "Btn_AwardPreview":
                UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1");
                ShowAwardPreview();
                break;
            case "Btn_Close":
            case "Mask":
                UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1");
                HideAwardPreview();
                break;
            case "Btn_Receive":
                // With money at zero or below, a note is shown and no request is sent. Otherwise
                // the block layer stays up until Update sees isReceivedMsg.
                if (RoleManager.getInstance().GetPlayerMoney() <= 0)
                {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(82), null);
                    return;
                }

                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                dailyActivtyManagerIns.SendReceiveNaFengInfo();
                break;
            default:
                break;
        }
    }

    private void ShowAwardPreview()
    {
        awardPreviewUI.localScale = UnityHelp.GetFitScrennScaleVector3();
        awardPreviewUI.gameObject.SetActive(true);
        // The box effect is hidden while the preview is open; HideAwardPreview turns it back on.
        transform.FindChild("FX_JingleBells_Bling").gameObject.SetActive(false);

        //奖励预览已经显示
        if (isShowedAwardPreview)
        {
            // The rows already exist, so only each row's collider is switched off and on, and the
            // scroll view is reset.
            for (int i = 0; i < awardPreviewUI.FindChild("AwardList/Grid").childCount; i++)
            {
                awardPreviewUI.FindChild("AwardList/Grid").GetChild(i).GetComponent<BoxCollider>().enabled = false;
                awardPreviewUI.FindChild("AwardList/Grid").GetChild(i).GetComponent<BoxCollider>().enabled = true;
            }
            awardPreviewUI.FindChild("AwardList").GetComponent<UIScrollView>().ResetPosition();
            return;
        }

        List<Vip_lv_info> vipList = StandardDataScript.GetInstance().GetVipLvInfo();

        Transform itemTran = awardPreviewUI.Find("AwardList/Grid/Item");
        GameObject itemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        // One row per VIP level entry, cloned from the template Grid/Item. The row's collider
        // stays off while its reward icons are added and is turned back on at the end.
        for (int i = 0; i < vipList.Count; i++)
        {
            uint vip_lv = vipList[i].vip_lv;
            uint vip_daily_reward_id = vipList[i].vip_daily_reward_id;

            Transform itemClone = Instantiate(itemTran) as Transform;
            itemClone.parent = awardPreviewUI.FindChild("AwardList/Grid");
            itemClone.localPosition = Vector3.zero;
            itemClone.localRotation = Quaternion.Euler(Vector3.zero);
            itemClone.localScale = Vector3.one;
            itemClone.gameObject.SetActive(true);
            itemClone.GetComponent<BoxCollider>().enabled = false;

            //Lb_Title
            itemClone.FindChild("Title/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(154);

            //Sp_VIP
            UISprite vipSprite = itemClone.FindChild("Title/Sp_VIP").GetComponent<UISprite>();
            vipSprite.atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas");
            // The sprite name is built from the level, so level 5 uses "vip5" in NAtlas.
            vipSprite.spriteName = "vip" + vip_lv;

            //Grid
            Transform grid = itemClone.FindChild("Grid");

            //to add the itemGoods by vipList
            Gift_reward_info receivedItemInfo = StandardDataScript.GetInstance().GetGiftRewardById(vip_daily_reward_id);
            AddItem(receivedItemInfo.reward_item1_id, receivedItemInfo.reward_item1_num,
                receivedItemInfo.reward_item1_type, grid, itemGoodsUI.transform);

            AddItem(receivedItemInfo.reward_item2_id, receivedItemInfo.reward_item2_num,
                receivedItemInfo.reward_item2_type, grid, itemGoodsUI.transform);

            AddItem(receivedItemInfo.reward_item3_id, receivedItemInfo.reward_item3_num,
                receivedItemInfo.reward_item3_type, grid, itemGoodsUI.transform);

            AddItem(receivedItemInfo.reward_item4_id, receivedItemInfo.reward_item4_num,
                receivedItemInfo.reward_item4_type, grid, itemGoodsUI.transform);

            AddItem(receivedItemInfo.reward_item5_id, receivedItemInfo.reward_item5_num,
                receivedItemInfo.reward_item5_type, grid, itemGoodsUI.transform);

            AddItem(receivedItemInfo.reward_item6_id, receivedItemInfo.reward_item6_num,
                receivedItemInfo.reward_item6_type, grid, itemGoodsUI.transform);

            // The inner grid lays out this row's icons; after the loop, the outer grid lays out
            // the rows themselves.
            grid.GetComponent<UIGrid>().repositionNow = true;
            itemClone.GetComponent<BoxCollider>().enabled = true;
        }

        awardPreviewUI.Find("AwardList/Grid").GetComponent<UIGrid>().repositionNow = true;
        awardPreviewUI.FindChild("AwardList").GetComponent<UIScrollView>().ResetPosition();
        isShowedAwardPreview = true;
    }

    private void AddItem(uint itemId, uint num, byte type, Transform trans_grid, Transform trans_itemGoodsUI)
    {
        // A slot with id 0 or count 0 makes no icon, so a reward with two filled slots shows two
        // icons.
        if (itemId > 0 && num > 0)
        {
            // Each icon is a clone of the loaded ItemGoodsUI object, parented to the row grid and
            // reset to local origin before SetGoodsInfo fills it.
            Transform itemGoodsUIClone2 = Instantiate(trans_itemGoodsUI) as Transform;
            itemGoodsUIClone2.parent = trans_grid;
            itemGoodsUIClone2.gameObject.SetActive(true);
            itemGoodsUIClone2.localPosition = Vector3.zero;
            itemGoodsUIClone2.localRotation = Quaternion.Euler(Vector3.zero);
            itemGoodsUIClone2.localScale = Vector3.one;
            //item goods
            PromptGoodsInfoStruct pInfo = new PromptGoodsInfoStruct();
            pInfo.goods_id = itemId;
            pInfo.goods_num = (int)num;
            pInfo.goods_type = type;
            itemGoodsUIClone2.GetComponent<ItemGoodsUI>().SetGoodsInfo(pInfo);
        }
    }

    private void HideAwardPreview()
    {
        awardPreviewUI.gameObject.SetActive(false);
        // This undoes the hide done in ShowAwardPreview.
        transform.FindChild("FX_JingleBells_Bling").gameObject.SetActive(true);
    }

    /// <summary>
    /// 检查面板是否有加载
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadItemGoodsUI()
    {
        // The bundle is loaded only when AssetsManager does not already hold ItemGoodsUI.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
    }


    private IEnumerator InitAnimation()
    {
        // This puts every widget in its pre-animation state: no background fill, NPC and buttons
        // hidden, dialogue box transparent. The short wait comes before the fill tween starts.
        bgSprite.fillAmount = 0.0f;
        npcTransform.gameObject.SetActive(false);
        BtnAwardPreview.gameObject.SetActive(false);
        BtnReceive.gameObject.SetActive(false);

        // OnBgFillComplete resets the NPC tween to its from value of x -270, so this x -230 is
        // replaced when that tween plays.
        npcTransform.localPosition = new Vector3(-230.0f, -420.0f, 0.0f);
        npcTransform.FindChild("Sp_DialogueBox").GetComponent<UISprite>().alpha = 0.0f;

        BtnAwardPreview.localPosition = new Vector3(210.0f, 265.0f, 0.0f);
        BtnReceive.localPosition = new Vector3(195.0f, -285.0f, 0.0f);

        yield return new WaitForSeconds(0.05f);
    }

    //UIFadeInAnimation Effect
    private IEnumerator UIFadeInAnimation()
    {
        yield return StartCoroutine(InitAnimation());

        // iTween sends values from 0 to 1 over 0.3 seconds to UpdateBgFillAmount on this object,
        // then calls OnBgFillComplete with true.
        iTween.ValueTo(bgSprite.gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 0.3f,
            "onupdate", "UpdateBgFillAmount",
            "onupdatetarget", gameObject,
            "oncomplete", "OnBgFillComplete",
            "oncompleteparams", true,
            "oncompletetarget", gameObject));
    }

    private void UpdateBgFillAmount(float value)
    {
        bgSprite.fillAmount = value;
    }

    /// <summary>
    /// The entries are staggered. The NPC rises from y -420 to -40 after 0.1 seconds, over 0.2
    /// seconds. The dialogue box fades in after 0.2 seconds, over 0.15 seconds. The preview button
    /// moves from y 265 to 160.
    /// </summary>
    private void OnBgFillComplete(bool bret = true)
    {
        npcTransform.gameObject.SetActive(true);

        TweenPosition tweenPosition;
        TweenAlpha tweenAlpha;

        tweenPosition = npcTransform.GetComponent<TweenPosition>();
        tweenPosition.from = new Vector3(-270.0f, -420.0f, 0.0f);
        tweenPosition.to = new Vector3(-270.0f, -40.0f, 0.0f);
        tweenPosition.delay = 0.1f;
        tweenPosition.duration = 0.2f;
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();

        tweenAlpha = npcTransform.FindChild("Sp_DialogueBox").GetComponent<TweenAlpha>();
        tweenAlpha.from = 0.0f;
        tweenAlpha.to = 1.0f;
        tweenAlpha.delay = 0.2f;
        tweenAlpha.duration = 0.15f;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        BtnAwardPreview.gameObject.SetActive(true);
        tweenPosition = BtnAwardPreview.GetComponent<TweenPosition>();
        tweenPosition.from = new Vector3(225f, 265f, 0.0f);
        tweenPosition.to = new Vector3(225f, 160f, 0.0f);
        tweenPosition.delay = 0.2f;
        tweenPosition.duration = 0.2f;
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();

        //if not received
        if (!isReceived())
        {
            BtnReceive.gameObject.SetActive(true);
            tweenPosition = BtnReceive.GetComponent<TweenPosition>();
            tweenPosition.from = new Vector3(195f, -285f, 0.0f);
            tweenPosition.to = new Vector3(195, -152f, 0.0f);
            tweenPosition.delay = 0.2f;
            tweenPosition.duration = 0.2f;
            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();

            //lb_awardPreviewHint

            lb_awardPreviewHint.gameObject.SetActive(true);

            lb_awardPreviewHint.text = string.Format(UnityHelp.GetTipsStringById(22038), RoleManager.getInstance().GetVipLV());
        }

        //show effect
        if (transform.FindChild("FX_JingleBells_Bling") == null)
        {
            CallbackShowEffect myVarCallbackTree = new CallbackShowEffect(ShowEffectCallback);
            _dataManager.PlayEffect(transform, "FX_JingleBells_Bling", new Vector3(0f, -180f, 0f),
                 new Vector3(70f, 70f, 70f), 0.5f, -1f, true,
                "FX_JingleBells_Bling", true, myVarCallbackTree);
        }
        else
        {
            transform.FindChild("FX_JingleBells_Bling").gameObject.SetActive(true);
        }
    }


    private delegate void CallbackShowEffect(Transform trans);

    /// <summary>
    /// Runs when PlayEffect finishes. It shows openbox while the reward is unclaimed and box once
    /// it has been claimed.
    /// </summary>
    private void ShowEffectCallback(Transform trans)
    {
        if (!isReceived())
        {
            transform.FindChild("FX_JingleBells_Bling/openbox").gameObject.SetActive(true);
            transform.FindChild("FX_JingleBells_Bling/box").gameObject.SetActive(false);
        }
        else
        { 
            //奖励结算盒子
            transform.FindChild("FX_JingleBells_Bling/openbox").gameObject.SetActive(false);
            transform.FindChild("FX_JingleBells_Bling/box").gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        // The receive button is hidden here too, whatever the claim state; OnBgFillComplete
        // decides again whether to show it.
        npcTransform.gameObject.SetActive(false);
        BtnAwardPreview.gameObject.SetActive(false);
        BtnReceive.gameObject.SetActive(false);
    }
    void OnDestroy()
    {
        // Releases the effect asset by name when the panel is destroyed.
        AssetsManager.GetInstance().UnloadObjectAsset("FX_JingleBells_Bling");
    }
}
