/*
 * Drives the card draw screen: Show activates it and has ExtractCardManager build the id list,
 * then Start sets the texts and launches two coroutines that load the effects and build five
 * face-down cards. A click routed back through ButtonClick flips the clicked card, which takes the
 * first id. When its flip tween ends, ShowAllCard deals the remaining ids at random to the other
 * four cards and reveals the Continue and Quit buttons. The backs shake on a repeating invoke
 * until a card is chosen, and closing removes the screen from UIPageManager's list and destroys
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExtractCardUI : UIRootControl
{
    Transform buttonList;
    Transform btn_Continue;
    Transform btn_Quit;
    Transform cardList;
    Transform[] cardItemList;
    UISprite sp_BackGround;
    UILabel lb_Title;
    UILabel lb_Tipe;
    UILabel lb_PlayerName;
    UILabel lb_BtnContinue;
    UILabel lb_BtnQuit;

    /// <summary>
    /// Set to the clicked card in ShowSelectedCard so that ShowAllCard can skip it.
    /// </summary>
    Transform selectedCard;
    GameObject fxCardFaceLiuGuang;
    GameObject fxExtractCardBaoFa;
    GameObject fxCardFaceBlueSpark;

    ExtractCardManager extractCardMgrIns;

    /// <summary>
    /// Becomes true on the first accepted click and blocks any further card selection and the back
    /// shake.
    /// </summary>
    bool isSelectedFinish = false;
    /// <summary>
    /// Tracks whether the Backface tweens are running; UpdateBackFaceShake flips it each second.
    /// </summary>
    bool isBackFaceShake = true;

    List<string> loadedAtlasList;
    void Awake()
    {
        extractCardMgrIns = ExtractCardManager.GetInstance();
        buttonList = transform.Find("ButtonList");
        btn_Continue = buttonList.Find("Btn_Continue");
        btn_Quit = buttonList.Find("Btn_Quit");

        cardList = transform.Find("CardList");
        // Five slots; ShowAllCard takes one id from the manager's list for each card.
        cardItemList = new Transform[5];

        sp_BackGround = transform.Find("BackGround").GetComponent<UISprite>();
        lb_Title = transform.Find("Sp_TitleBg/Lb_Title").GetComponent<UILabel>();
        lb_Tipe = transform.Find("Sp_PromptBg/Lb_Tipes").GetComponent<UILabel>();
        lb_PlayerName = transform.Find("Sp_PromptBg/Lb_PlayerName").GetComponent<UILabel>();
        lb_BtnContinue = btn_Continue.Find("Btn_Text").GetComponent<UILabel>();
        lb_BtnQuit = btn_Quit.Find("Btn_Text").GetComponent<UILabel>();

        selectedCard = null;
        isSelectedFinish = false;

        loadedAtlasList = new List<string>();
    }

    void Start()
    {
        SetAtlasAndSprite();    //设置 Atlas 和 Sprite

        lb_Title.text = UnityHelp.GetTipsStringById(13016);
        lb_Tipe.text = UnityHelp.GetTipsStringById(13019);
        // When Show activates an inactive object, Awake runs at once and Start only before the
        // next Update, so the flag and name read here are the ones Show set.
        lb_PlayerName.text = extractCardMgrIns.oddsPlayerName;
        switch (extractCardMgrIns.extractCardUIFlag)
        {
            case 1:
                // Flag 1 offers only Quit; the Continue label is still set even though the button
                // is hidden.
                btn_Continue.gameObject.SetActive(false);
                lb_BtnContinue.text = UnityHelp.GetTipsStringById(13020);
                lb_BtnQuit.text = UnityHelp.GetTipsStringById(13018);
                break;
            case 2:
                lb_BtnContinue.text = UnityHelp.GetTipsStringById(13021);
                lb_BtnQuit.text = UnityHelp.GetTipsStringById(13018);
                break;
            default:
                break;
        }
        // Effects and cards load in parallel coroutines; a card click is ignored until the effects
        // finish loading.
        StartCoroutine(LoadExtractCardEffect());
        StartCoroutine(CreatCardListItem());
        // Hooks every button already under this screen so their clicks reach ButtonClick; the
        // cards made later are hooked in CreatCardListItem.
        UIButtonControl[] btnControl = transform.GetComponentsInChildren<UIButtonControl>();
        foreach (var item in btnControl)
        {
            item.uiRootControl = this;
        }
    }

    /// <summary>设置抽卡界面的图集和图片</summary>
    void SetAtlasAndSprite()
    {
        if (extractCardMgrIns.extractCardUIFlag == 2)
        {
            sp_BackGround.atlas = AssetsManager.GetInstance().GetUIAtlas("BaseUIAtlas");
            sp_BackGround.spriteName = "TeamUI_BG_02";
        }
    }

    /// <summary>创建抽卡列表</summary>
    IEnumerator CreatCardListItem()
    {
        // Loads the bundle only when the prefab is not cached, and waits for it before
        // instantiating.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SelectCard"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle
                ("SelectCard", "sceneUI/MainUI/SelectCard.unity3d", false));
        }
        GameObject SelectCardPrefab = AssetsManager.GetInstance().GetUIObject("SelectCard");
        if (SelectCardPrefab == null)
        {
            // When the load fails no cards are made, but the screen is still added to the shown
            // list below.
            Debug.LogError("加载SelectCard失败");
        }
        else
        {
            for (int i = 0; i < cardItemList.Length; i++)
            {
                Transform cardItem = Instantiate(SelectCardPrefab.transform, Vector3.zero, new Quaternion(0, 0, 0, 1)) as Transform;
                // Gives the names Card_01 to Card_05; ShowSelectedCard matches the clicked name
                // against these.
                cardItem.name = "Card_0" + (i + 1);
                cardItem.parent = cardList;
                // Spaces the cards 360 units apart: i = 0..4 gives x = -720, -360, 0, 360, 720.
                cardItem.localPosition = new Vector3(-720 + 360 * i, 0, 0);
                // Starting at 180 degrees shows the back; the tween below turns the card to 0 in
                // 0.5 s to show its face.
                cardItem.localRotation = Quaternion.Euler(0, 180, 0);
                cardItem.localScale = Vector3.one;

                cardItem.gameObject.AddComponent<TweenRotation>();
                cardItem.GetComponent<TweenRotation>().enabled = false;
                cardItem.GetComponent<TweenRotation>().from = new Vector3(0, 180, 0);
                cardItem.GetComponent<TweenRotation>().to = new Vector3(0, 0, 0);
                cardItem.GetComponent<TweenRotation>().duration = 0.5f;

                cardItem.gameObject.AddComponent<UIButtonControl>();
                cardItem.GetComponent<UIButtonControl>().uiRootControl = this;
                cardItem.GetComponent<CardBackface>().enabled = false;
                cardItem.Find("Backface").GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("CardFrameUIAtlas");
                cardItem.Find("Backface").GetComponent<UISprite>().spriteName = "card_Back";
                cardItem.Find("Backface").GetComponent<UISprite>().depth = 30;
                // The Backface child is turned 180 degrees so it faces forward while the card
                // itself is turned away.
                cardItem.Find("Backface").localRotation = Quaternion.Euler(0, 180, 0);
                // Colliders stay off until SetItemEnable runs 0.1 s after the loop, so no card can
                // be clicked while the cards are still being set up.
                cardItem.GetComponent<BoxCollider>().enabled = false;

                // Rocks the back between +2 and -2 degrees about z, in ping-pong every 0.1 s.
                TweenRotation tr_bf = cardItem.Find("Backface").gameObject.AddComponent<TweenRotation>();
                tr_bf.from = new Vector3(0, 180, 2);
                tr_bf.to = new Vector3(0, 180, -2);
                tr_bf.style = UITweener.Style.PingPong;
                tr_bf.duration = 0.1f;
                tr_bf.enabled = true;
                isBackFaceShake = true;
                cardItemList[i] = cardItem;
            }
            // After one second, and every second after that, UpdateBackFaceShake toggles the
            // rocking, which gives about one second of shaking and one of stillness.
            InvokeRepeating("UpdateBackFaceShake", 1f, 1f);
            Invoke("SetItemEnable", 0.1f);
        }
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ExtractCardUI);
    }

    /// <summary>设置抽卡列表可点击</summary>
    void SetItemEnable()
    {
        foreach (var item in cardItemList)
        {
            item.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>卡牌背面摇晃</summary>
    void UpdateBackFaceShake()
    {
        // Stops toggling once a card is chosen; ShowSelectedCard also cancels the invoke.
        if (isSelectedFinish)
        {
            return;
        }

        if (!isBackFaceShake)
        {
            foreach (var item in cardItemList)
            {
                item.Find("Backface").GetComponent<TweenRotation>().enabled = true;
            }
            isBackFaceShake = true;
        }
        else
        {
            foreach (var item in cardItemList)
            {
                item.Find("Backface").GetComponent<TweenRotation>().enabled = false;
                // Resets the back to its upright angle so that a stopped tween does not leave it
                // tilted.
                item.Find("Backface").localRotation = Quaternion.Euler(0, 180, 0);
            }
            isBackFaceShake = false;
        }

    }
    /// <summary>加载抽卡爆发特效</summary>
    IEnumerator LoadExtractCardEffect()
    {
        // Each effect is loaded and instantiated only if its field is still null, and it stays
        // hidden until a card is picked.
        if (fxCardFaceLiuGuang == null)
        {
            if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Card_LiuGuang"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Card_LiuGuang"
                , "effect/FX_Card_LiuGuang.unity3d", false));
            }
            GameObject fxTransform = AssetsManager.GetInstance().GetObject("FX_Card_LiuGuang") as GameObject;
            fxCardFaceLiuGuang = Instantiate(fxTransform, Vector3.zero, new Quaternion(0f, 0f, 0f, 1)) as GameObject;
            fxCardFaceLiuGuang.SetActive(false);
        }

        if (fxExtractCardBaoFa == null)
        {
            if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_TurnCard_Explosion"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_TurnCard_Explosion"
                , "effect/FX_TurnCard_Explosion.unity3d", false));
            }
            GameObject fxTransform = AssetsManager.GetInstance().GetObject("FX_TurnCard_Explosion") as GameObject;
            fxExtractCardBaoFa = Instantiate(fxTransform, Vector3.zero, new Quaternion(0f, 0f, 0f, 1)) as GameObject;
            fxExtractCardBaoFa.SetActive(false);
        }

        // FX_Card_BlueSpark is made last, so ButtonClick treats it being non-null as all three
        // effects being ready.
        if (fxCardFaceBlueSpark == null)
        {
            if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Card_BlueSpark"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Card_BlueSpark"
                , "effect/FX_Card_BlueSpark.unity3d", false));
            }
            GameObject fxTransform = AssetsManager.GetInstance().GetObject("FX_Card_BlueSpark") as GameObject;
            fxCardFaceBlueSpark = Instantiate(fxTransform, Vector3.zero, new Quaternion(0f, 0f, 0f, 1)) as GameObject;
            fxCardFaceBlueSpark.SetActive(false);
        }
    }

    #region 一般的类外调用接口
    /// <summary>
    /// Takes the callbacks as System.Delegate and casts them to the manager's delegate types, so a
    /// non-null delegate of any other type throws InvalidCastException here. The buttons stay
    /// hidden until ShowAllCard reveals them.
    /// </summary>
    public void Show(CardSelect careSelectInfo, int flag, System.Delegate ContinueCallBack, System.Delegate quitCallBack)
    {
        gameObject.SetActive(true);
        buttonList.gameObject.SetActive(false);

        extractCardMgrIns.extractCardUIFlag = flag;
        extractCardMgrIns.CardSelectInfo = careSelectInfo;
        // The id list is built here, before Start creates the cards that use it.
        extractCardMgrIns.CreatCardIdList();
        extractCardMgrIns.ContinueDelgate = (ExtractCardManager.ContinueCallBack)ContinueCallBack;
        extractCardMgrIns.quitDelgate = (ExtractCardManager.QuitCallBack)quitCallBack;
    }

    #endregion


    #region 按钮事件

    /// <summary> 按钮事件 </summary>
    public override void ButtonClick(string btnName)
    {
        // Card clicks and button clicks both arrive here; only the first click of any kind once the
        // effects have loaded reveals a card, and later clicks only reach the button cases.
        Debug.Log(btnName);
        switch (btnName)
        {
            case "Btn_Continue":
                if (extractCardMgrIns.ContinueDelgate != null)
                {
                    extractCardMgrIns.ContinueDelgate();
                }
                break;
            case "Btn_Quit":
                if (extractCardMgrIns.quitDelgate != null)
                {
                    extractCardMgrIns.quitDelgate();
                }
                CloseExtractCardUI();
                break;
            default:
                break;
        }

        // A click counts as a card pick only once and only after the effects exist; a click that
        // comes earlier is dropped, and the next one can still count.
        if (!isSelectedFinish && fxCardFaceBlueSpark != null)
        {
            isSelectedFinish = true;
            ShowSelectedCard(btnName);
        }
    }

    /// <summary>关闭抽卡界面</summary>
    public void CloseExtractCardUI()
    {
        gameObject.SetActive(false);
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ExtractCardUI);
        // Drops only this screen's reference; the manager singleton keeps its fields.
        extractCardMgrIns = null;
        Destroy(this.gameObject);
    }

    /// <summary>显示抽到的卡并翻牌</summary>
    void ShowSelectedCard(string cardName)
    {
        // Ends the shake cycle and levels every back before the flip.
        CancelInvoke("UpdateBackFaceShake");
        foreach (var item in cardItemList)
        {
            item.Find("Backface").GetComponent<TweenRotation>().enabled = false;
            item.Find("Backface").localRotation = Quaternion.Euler(0, 180, 0);
        }

        foreach (var item in cardItemList)
        {
            if (item.name == cardName)
            {
                selectedCard = item;
                // The clicked card always gets index 0 of the id list, the id taken from
                // CardSelectInfo; that id is then removed so ShowAllCard deals only the rest.
                GameObject.Find("_SceneManager").GetComponent<DataManager>().SetCardInfoByModelId(item, extractCardMgrIns.cardPlayerIdList[0]);
                extractCardMgrIns.cardPlayerIdList.RemoveAt(0);

                item.GetComponent<CardBackface>().enabled = true;
                // ShowAllCard runs when this card's 0.5 s flip finishes, so the other cards turn
                // after it.
                EventDelegate.Add(item.GetComponent<TweenRotation>().onFinished, ShowAllCard);//这个卡牌动画完成后是随机数
                item.GetComponent<TweenRotation>().ResetToBeginning();
                item.GetComponent<TweenRotation>().enabled = true;

                TweenScale ts_card = item.gameObject.AddComponent<TweenScale>();
                ts_card.from = Vector3.one;
                // Grows the chosen card to 120 percent over the same 0.5 s as the flip.
                ts_card.to = new Vector3(1.2f, 1.2f, 1f);
                ts_card.duration = 0.5f;
                ts_card.ResetToBeginning();
                ts_card.enabled = true;

                // The burst and sweep effects are parented to the chosen card and shown now; the
                // blue spark is placed here too but is shown only in ShowAllCard.
                fxExtractCardBaoFa.transform.parent = selectedCard;
                fxExtractCardBaoFa.transform.localPosition = Vector3.zero;
                fxExtractCardBaoFa.transform.localRotation = Quaternion.Euler(Vector3.zero);
                fxExtractCardBaoFa.transform.localScale = Vector3.one;
                fxExtractCardBaoFa.SetActive(true);

                fxCardFaceLiuGuang.transform.parent = selectedCard;
                fxCardFaceLiuGuang.transform.localPosition = Vector3.zero;
                fxCardFaceLiuGuang.transform.localRotation = Quaternion.Euler(Vector3.zero);
                fxCardFaceLiuGuang.transform.localScale = Vector3.one;
                fxCardFaceLiuGuang.SetActive(true);

                fxCardFaceBlueSpark.transform.parent = selectedCard;
                fxCardFaceBlueSpark.transform.localPosition = Vector3.zero;
                fxCardFaceBlueSpark.transform.localRotation = Quaternion.Euler(Vector3.zero);
                fxCardFaceBlueSpark.transform.localScale = Vector3.one;

                StartCoroutine(LodadAndPlaySoundEffect());
                extractCardMgrIns.isDrawCardNotFinish = false;
                break;
            }
        }
    }

    /// <summary>显示其他卡牌</summary>
    void ShowAllCard()
    {
        fxCardFaceBlueSpark.SetActive(true);
        foreach (var item in cardItemList)
        {
            if (item != selectedCard)
            {
                // Each of the other four cards takes a random remaining id and removes it, so with
                // four ids left each id is shown once, in random order.
                int rand = Random.Range(0, extractCardMgrIns.cardPlayerIdList.Count);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().SetCardInfoByModelId(item, extractCardMgrIns.cardPlayerIdList[rand]);
                extractCardMgrIns.cardPlayerIdList.RemoveAt(rand);
                item.GetComponent<CardBackface>().enabled = true;
                item.GetComponent<TweenRotation>().ResetToBeginning();
                item.GetComponent<TweenRotation>().enabled = true;
            }
        }
        // The Continue and Quit buttons appear only after all cards are dealt.
        buttonList.gameObject.SetActive(true);
    }

    /// <summary>加载并播放翻牌音效</summary>
    IEnumerator LodadAndPlaySoundEffect()
    {
        // Loads the sound bundle first if the clip is not cached, then plays it on this transform.
        if (!AssetsManager.GetInstance().IsExistAudioClip("sfx_lvup"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("sfx_lvup"
                , "sound/sfx_lvup.unity3d", false));
        }
        UnityHelp.PlaySound(transform, "sfx_lvup", false);
    }
    #endregion
}
