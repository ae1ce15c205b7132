/*
 * Drives the coach daily activity page: it shows how many challenges are left today or, once they
 * are used up, how many of item 10097 the player holds, and opens the ShotTraining screen when a
 * challenge may start. InitActivityData is the entry point; it sets the count label and the first
 * dialogue line, then resets the pieces and runs a background fill. When the fill completes, the
 * coach, the dialogue box and both buttons slide in. The rules and rewards panel is built from
 * shot-game data the first time it opens and only reset afterwards; it needs the ItemGoodsUI asset
 * that Start begins loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 安西教练 每日活动页面
/// </summary>
public class DailyActivity02 : UIRootControl
{
    private DailyActivityManager dailyActivtyManagerIns;

    private List<string> anXiDialogueList;
    private Transform anXidialogueLabel;                         
    private Transform RuleAndAwardUI;
    private UILabel ChallengeNumPromptLeabel;
    /// <summary>
    /// Challenges left today, set in InitActivityData and read by the start button; it stays 0
    /// until InitActivityData runs.
    /// </summary>
    private int residueTimes;
    /// <summary>
    /// Set once the reward rows are first built, so later openings do not clone them again.
    /// </summary>
    private bool isShowedRuleAndAward;
    /// <summary>
    /// Background sprite whose fillAmount the entrance animation drives from 0 to 1.
    /// </summary>
    UISprite bgSprite;
    private Transform anXiTransform;
    private Transform BtnRuleAward;
    private Transform BtnBeginChallenge;
    
	/// <summary>
	/// Caches the manager singleton and the child transforms, and sets the two button captions
	/// once.
	/// </summary>
	void Awake () 
    {
        this.dailyActivtyManagerIns = DailyActivityManager.GetInstance();
        this.anXiDialogueList = new List<string>();

        bgSprite = transform.FindChild("Sp_Bg").GetComponent<UISprite>();
        anXiTransform = transform.FindChild("View/Sp_AnXiJiaoLian");
        anXidialogueLabel = anXiTransform.FindChild("Sp_DialogueBox/Lb_Dialogue");
        BtnRuleAward = transform.FindChild("View/Bt_ChallengeRule");
        BtnBeginChallenge = transform.FindChild("View/Bt_StartChallenge");
        this.RuleAndAwardUI = this.transform.Find("RuleAndAward");
        this.ChallengeNumPromptLeabel = BtnBeginChallenge.FindChild("Sp_NumBg/Lb_Text").GetComponent<UILabel>();

        BtnRuleAward.FindChild("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22035);
        BtnBeginChallenge.FindChild("Lb_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22036);
	}

	/// <summary>
	/// Starts loading the ItemGoodsUI asset in the background and fills the ten coach lines that
	/// SetRandomDialogue picks from.
	/// </summary>
	void Start () 
    {
        this.StartCoroutine(this.LoadItemGoodsUI());
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22009));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22010));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22011));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22012));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22013));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22014));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22015));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22016));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22017));
        this.anXiDialogueList.Add(UnityHelp.GetTipsStringById(22018));
	}

	//场景初始化调用
    public IEnumerator InitActivityData()
    {
        // This local bgSprite hides the field of the same name and refers to the count background
        // on the start button, not Sp_Bg. Its width and the label position are reset to 150 and
        // zero first, which undoes the layout an earlier call leaves when it shows the item.
        UISprite bgSprite = BtnBeginChallenge.FindChild("Sp_NumBg").GetComponent<UISprite>();
        bgSprite.width = 150;
        GameObject shotCardSprite = BtnBeginChallenge.FindChild("Sp_NumBg/Sprite").gameObject;

        int dailyTimes = StandardDataScript.GetInstance().GetDailyEventInfoByIndex(1).event_daily_times;
        // Remaining equals the daily allowance of event index 1 minus the games played. For
        // example, an allowance of 3 with 1 played leaves 2, and the label shows "2/3" in the
        // tip's format.
        this.residueTimes = dailyTimes - (int)RoleManager.getInstance().GetShotGameNum();
        ChallengeNumPromptLeabel.transform.localPosition = Vector3.zero;

        if (residueTimes > 0)
        {
            shotCardSprite.SetActive(false);
            this.ChallengeNumPromptLeabel.text = string.Format(UnityHelp.GetTipsStringById(22019),residueTimes + "/" + dailyTimes);
        }
        else
        {
            // With no challenges left, the item count decides the label. A positive count shows
            // the icon, narrows the background to 145, moves the label 14.4 to the right and shows
            // the count in green, closing the colour with [-]. A zero count shows the used-up text
            // with, for example, "0/3".
            int shotCardNum = EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10097u);
            if (shotCardNum > 0)
            {
                shotCardSprite.SetActive(true);              
                bgSprite.width = 145;
                ChallengeNumPromptLeabel.transform.localPosition = new Vector3(14.4f, 0f, 0f);
                this.ChallengeNumPromptLeabel.text = UnityHelp.GetTipsStringById(1015) + ":" + UnityHelp.COLORString_Green + shotCardNum + "[-]";
            }
            else
            {
                shotCardSprite.SetActive(false);
                this.ChallengeNumPromptLeabel.text = string.Format(UnityHelp.GetTipsStringById(22020),residueTimes + "/" + dailyTimes);
            }        
        }

        // Resets the dialogue to the list's first line, toggling the typewriter so it runs over
        // that line again.
        TypewriterEffect tw = this.anXidialogueLabel.GetComponent<TypewriterEffect>();
        if (tw == null)
        {
            tw = this.anXidialogueLabel.gameObject.AddComponent<TypewriterEffect>();
        }
        tw.enabled = false;
        this.anXidialogueLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22009);
        tw.enabled = true;

        // The coroutine finishes once the background fill has started, not when the whole entrance
        // has played.
        yield return StartCoroutine(this.UIFadeInAnimation());
    }

    /// <summary>
    /// 设置对白
    /// </summary>
    private void SetRandomDialogue()
    {
        // Picks an index from 0 to Count - 1; Random.Range with int bounds excludes the upper one.
        int random = Random.Range(0, this.anXiDialogueList.Count);

        TypewriterEffect tw = this.anXidialogueLabel.GetComponent<TypewriterEffect>();
        if (tw == null)
        {
            tw = this.anXidialogueLabel.gameObject.AddComponent<TypewriterEffect>();
        }
        tw.enabled = false;
        this.anXidialogueLabel.GetComponent<UILabel>().text = this.anXiDialogueList[random];
        tw.enabled = true;
    }

    /// <summary>
    /// 重载ButtonClick事件
    /// </summary>
    /// <param name="btnName">按钮名</param>
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        {
            case "Sp_AnXiJiaoLian":     //安西老师图片
                UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_axjl", false, false, false);
                this.SetRandomDialogue();
                break;
            case "Bt_ChallengeRule":     //查看规则和奖励按钮
                UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_button_1", false, false, false);
                this.ShowRuleAndAward();
                break;
            case "Bt_CloseRuleAndAward":          //关闭规则和奖励界面按钮
                UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_button_1", false, false, false);
                this.HideRuleAndAward();
                break;
            case "Bt_StartChallenge":    //开始挑战按钮
                UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_button_1", false, false, false);
                // Training opens when challenges remain or, after they run out, when at least one
                // of item 10097 is held; otherwise a note is shown. Because residueTimes defaults
                // to 0, only the item path can open training before InitActivityData runs.
                if (residueTimes <= 0)
                {
                    int ExistNum=EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(10097u);
                    if (ExistNum > 0)
                    {
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("ShotTraining");
                    }
                    else
                    {
                        UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(22021));
                    }

                }
                else
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("ShotTraining");
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 展示规则奖励
    /// </summary>
    private void ShowRuleAndAward()
    {
        // Scales the panel to the screen and refreshes every caption each time it opens; only the
        // reward rows below are built once.
        RuleAndAwardUI.localScale = UnityHelp.GetFitScrennScaleVector3();
        this.RuleAndAwardUI.gameObject.SetActive(true);
        this.RuleAndAwardUI.FindChild("Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31010);

        Transform ContenScrollView = RuleAndAwardUI.FindChild("ContenScrollView");
        ContenScrollView.FindChild("Lb_RuleTitle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31011);
        ContenScrollView.FindChild("Lb_RuleContent").GetComponent<UILabel>().text =

        UnityHelp.GetTipsStringById(31012) + UnityHelp.GetTipsStringById(31013) +
        UnityHelp.GetTipsStringById(31014) + UnityHelp.GetTipsStringById(31015) +
        UnityHelp.GetTipsStringById(31016) + UnityHelp.GetTipsStringById(31017) +
        UnityHelp.GetTipsStringById(31018) + UnityHelp.GetTipsStringById(31019) +
        UnityHelp.GetTipsStringById(31020) + UnityHelp.GetTipsStringById(31021) +
        UnityHelp.GetTipsStringById(31022);
        ContenScrollView.FindChild("Lb_AwardListTitle_1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31023);
        ContenScrollView.FindChild("Lb_AwardListTitle_2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31024);
        ContenScrollView.FindChild("Lb_AwardListTitle_3").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(31025);

        // The rows already exist from an earlier opening, so only the scroll position is reset.
        if (this.isShowedRuleAndAward)
        {
            ContenScrollView.GetComponent<UIScrollView>().ResetPosition();
            return;
        }

        Transform AwardInfoItem = ContenScrollView.FindChild("AwardInfoItemGrid/AwardInfoItem");
        // Uses the asset that LoadItemGoodsUI, started in Start, loads.
        GameObject ItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        // One row per shot-game entry. Entries are read by 1-based index, so row i shows the
        // rewards of entry i + 1 and the label X(i + 1).
        for (int i = 0; i < StandardDataScript.GetInstance().GetShotGameInfoList().Count; i++)
        {
            Transform cloneAwardInfoItem = Instantiate(AwardInfoItem) as Transform;
            // Setting parent keeps the world transform, so local position, rotation and scale are
            // reset right after to place the clone in the grid; the template row itself is left as
            // it is.
            cloneAwardInfoItem.parent = AwardInfoItem.parent;
            cloneAwardInfoItem.name = "AwardInfoItem_0" + (i + 1);
            cloneAwardInfoItem.Find("Lb_GoleNum").GetComponent<UILabel>().text = "X" + (i + 1);
            cloneAwardInfoItem.localPosition = Vector3.zero;
            cloneAwardInfoItem.localRotation = Quaternion.Euler(Vector3.zero);
            cloneAwardInfoItem.localScale = Vector3.one;
            cloneAwardInfoItem.gameObject.SetActive(true);
            ShotGameInfo shotGameInfo = StandardDataScript.GetInstance().GetShotGameInfoByIndex((ushort)(i + 1));
            List<PromptGoodsInfoStruct> goodsList = UnityHelp.GetGoodsListFromString(shotGameInfo.reward_item);
            List<PromptGoodsInfoStruct> extraBonusList = new List<PromptGoodsInfoStruct>();

            // The extra bonus is parsed only when its string contains a comma; otherwise its list
            // stays empty.
            if (shotGameInfo.extra_bonus.Contains(","))
            {
                extraBonusList = UnityHelp.GetGoodsListFromString(shotGameInfo.extra_bonus);
            }

            // One goods slot per reward, with ordinary rewards first and the extra bonus after.
            // With 2 rewards and 1 extra, j = 0 and 1 read goodsList and j = 2 reads
            // extraBonusList[0].
            for (int j = 0; j < goodsList.Count + extraBonusList.Count; j++)
            {
                Transform cloneItemGoodsUI = Instantiate(ItemGoodsUI.transform) as Transform;
                cloneItemGoodsUI.parent = cloneAwardInfoItem.Find("GoodsItemGrid");
                cloneItemGoodsUI.name = "ItemGoods_0" + (j + 1);
                cloneItemGoodsUI.gameObject.SetActive(true);
                cloneItemGoodsUI.GetComponent<ItemGoodsUI>().SetGoodsInfo(j < goodsList.Count ? goodsList[j] : extraBonusList[j - goodsList.Count], true, null, true, true);
                cloneItemGoodsUI.localPosition = Vector3.zero;
                cloneItemGoodsUI.localRotation = Quaternion.Euler(Vector3.zero);
                cloneItemGoodsUI.localScale = Vector3.one;
            }
            // repositionNow asks each grid to lay out its new children; the outer grid and the
            // scroll view are handled once all rows are added.
            cloneAwardInfoItem.Find("GoodsItemGrid").GetComponent<UIGrid>().repositionNow = true;
        }
        ContenScrollView.Find("AwardInfoItemGrid").GetComponent<UIGrid>().repositionNow = true;
        ContenScrollView.GetComponent<UIScrollView>().ResetPosition();
        this.isShowedRuleAndAward = true;
    }

    /// <summary>
    /// 隐藏规则和奖励
    /// </summary>
    private void HideRuleAndAward()
    {
        // Only hides the panel; its built rows stay for the next opening.
        this.RuleAndAwardUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// 加载物品组件
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadItemGoodsUI()
    {
        // Loads the ItemGoodsUI bundle only when AssetsManager does not already hold the asset.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        } 
    }

    private IEnumerator InitAnimation()
    {
        // Sets the background to empty fill, hides the coach and buttons, and moves them to the
        // from positions OnBgFillComplete tweens from, with the dialogue box fully transparent.
        bgSprite.fillAmount = 0;
        anXiTransform.gameObject.SetActive(false);
        BtnRuleAward.gameObject.SetActive(false);
        BtnBeginChallenge.gameObject.SetActive(false);

        anXiTransform.localPosition = new Vector3(-230f, -420f, 0);
        anXiTransform.FindChild("Sp_DialogueBox").GetComponent<UISprite>().alpha = 0f;
        BtnRuleAward.localPosition = new Vector3(210, 265, 0);
        BtnBeginChallenge.localPosition = new Vector3(195, -285, 0);

        yield return new WaitForSeconds(0.05f);

    }


    private IEnumerator UIFadeInAnimation()
    {
        yield return StartCoroutine(InitAnimation());

        // iTween calls UpdateBgFillAmount on this object with values from 0 to 1 over 0.3 s, then
        // calls OnBgFillComplete with true.
        iTween.ValueTo(bgSprite.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "onupdate", "UpdateBgFillAmount"
            , "onupdatetarget", this.gameObject, "oncomplete", "OnBgFillComplete", "oncompleteparams", true, "oncompletetarget", this.gameObject));
    }

    void UpdateBgFillAmount(float value)
    {
        bgSprite.fillAmount = value;
    }

    /// <summary>
    /// Runs after the background fill: the coach rises from y -420 to -40, the dialogue box fades
    /// in, and both buttons slide up into place. Unlike the snack page, no TweenPosition or
    /// TweenAlpha is added here, so these objects must already carry them.
    /// </summary>
    void OnBgFillComplete(bool bret = true)
    {
        anXiTransform.gameObject.SetActive(true);
        TweenPosition tpAnxi = anXiTransform.GetComponent<TweenPosition>();
        tpAnxi.from = new Vector3(-230f, -420f, 0);
        tpAnxi.to = new Vector3(-230f, -40, 0);
        tpAnxi.delay = 0.1f;
        tpAnxi.duration = 0.2f;
        tpAnxi.ResetToBeginning();
        tpAnxi.PlayForward();
        TweenAlpha tpDialogue = anXiTransform.FindChild("Sp_DialogueBox").GetComponent<TweenAlpha>();
        tpDialogue.from = 0;
        tpDialogue.to = 1f;
        tpDialogue.delay = 0.2f;
        tpDialogue.duration = 0.15f;
        tpDialogue.ResetToBeginning();
        tpDialogue.PlayForward();

        BtnRuleAward.gameObject.SetActive(true);
        TweenPosition tpRuleAward = BtnRuleAward.GetComponent<TweenPosition>();
        tpRuleAward.from = new Vector3(210, 265, 0);
        tpRuleAward.to = new Vector3(210, 160, 0);
        tpRuleAward.delay = 0.2f;
        tpRuleAward.duration = 0.2f;
        tpRuleAward.ResetToBeginning();
        tpRuleAward.PlayForward();

        BtnBeginChallenge.gameObject.SetActive(true);
        TweenPosition tpStartChallenge = BtnBeginChallenge.GetComponent<TweenPosition>();
        tpStartChallenge.from = new Vector3(195, -285, 0);
        tpStartChallenge.to = new Vector3(195, -132, 0);
        tpStartChallenge.delay = 0.2f;
        tpStartChallenge.duration = 0.2f;
        tpStartChallenge.ResetToBeginning();
        tpStartChallenge.PlayForward();
    }

    /// <summary>
    /// Hides the coach and both buttons without touching the background fill or the tweens;
    /// InitActivityData resets them on its next run.
    /// </summary>
    public void Hide()
    {
        anXiTransform.gameObject.SetActive(false);
        BtnRuleAward.gameObject.SetActive(false);
        BtnBeginChallenge.gameObject.SetActive(false);
    }
}
