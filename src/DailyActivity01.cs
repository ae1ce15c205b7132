/*
 * Drives the snack-shop daily activity page: it checks the current game time and the last claim
 * time to decide whether the eat-snack button can be used, plays a staged entrance animation, and
 * handles taps on the girl, the cat and the button. InitActivityData is the entry point; it sets
 * the button state and then runs UIAnimation, whose tween finish callbacks bring in the remaining
 * pieces one after another. Tapping the button opens a block layer and sends a request through
 * DailyActivityManager. Update polls that manager's flag to close the layer and show the result,
 * while a repeating invoke replays the cat text animation as long as the page is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 零食店 每日活动页面
/// </summary>
public class DailyActivity01 : UIRootControl
{
    /// <summary>
    /// Scene DataManager, used to open the block layer on the eat request and close it when the
    /// reply arrives.
    /// </summary>
    private DataManager _dataManager;
    private DailyActivityManager dailyActivtyManagerIns;

    /// <summary>
    /// Lines the girl says at random when she is tapped; filled in Start.
    /// </summary>
    private List<string> snackStoreGirlDialogueList;
    private Transform snackStoreGirlDialogueLabel;  
    private Transform snackStoreCatText;            //吧嗒吧嗒小猫对白
    private bool isCanEatSnack;
    private Transform eatSnackButton;               //吃零食按钮

    /// <summary>
    /// Pieces of the entrance animation; initAnimation gives each one a TweenPosition if it lacks
    /// one.
    /// </summary>
    private Transform sp_girl;
    private Transform sp_cat;
    private Transform sp_cl;
    private Transform sp_desk;
    private Transform sp_dl;

    /// <summary>
    /// Caches the DataManager, the manager singleton and the child transforms by their paths under
    /// this object, and sets the cat text once.
    /// </summary>
    void Awake()
    {
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        this.dailyActivtyManagerIns = DailyActivityManager.GetInstance();
        this.snackStoreGirlDialogueList = new List<string>();

        this.snackStoreGirlDialogueLabel = this.transform.Find("Sp_SnackStoreGirl/Sp_DialogueBox/Lb_Dialogue");
        this.snackStoreCatText = this.transform.Find("Sp_SnackStoreCat/Lb_Text");
        
        this.eatSnackButton = this.transform.Find("Bt_EatSnack");
        this.snackStoreCatText.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22034);

        sp_girl = this.transform.Find("Sp_SnackStoreGirl");
        sp_cat = this.transform.Find("Sp_SnackStoreCat");
        sp_cl = this.transform.Find("Sp_Cl");
        sp_desk = this.transform.Find("Sp_Desk");
        sp_dl = this.transform.Find("Sp_Dl");
    }

	/// <summary>
	/// Adds four lines to the girl's list; SetRandomDialogue indexes into it, so it has entries
	/// once Start has run.
	/// </summary>
	void Start () 
    {
        this.snackStoreGirlDialogueList.Add(UnityHelp.GetTipsStringById(22001));
        this.snackStoreGirlDialogueList.Add(UnityHelp.GetTipsStringById(22002));
        this.snackStoreGirlDialogueList.Add(UnityHelp.GetTipsStringById(22003));
        this.snackStoreGirlDialogueList.Add(UnityHelp.GetTipsStringById(22004));
	}

    /// <summary>
    /// Replays the cat text animation first after 5 seconds, then every 10 seconds, while the page
    /// stays enabled.
    /// </summary>
    void OnEnable()
    {
        InvokeRepeating("ReSetMoneyCatText", 5f, 10f);
    }

    /// <summary>
    /// Stops the repeat so the sound and tweens do not run while the page is hidden; OnEnable
    /// starts it again.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke("ReSetMoneyCatText");
    }

	/// <summary>
	/// Polls the manager each frame for the reply to the eat request sent from ButtonClick.
	/// </summary>
	void Update () 
    {
        if (this.dailyActivtyManagerIns.bReceivePhyTimeInfo)
        {
            // Clearing the flag first means each reply is handled once, and the block layer opened
            // on the tap closes whatever the result.
            this.dailyActivtyManagerIns.bReceivePhyTimeInfo = false;
            this._dataManager.CloseBlocklayer();

            // An error id of 0 counts as success: the button's colliders are turned off so it
            // cannot be tapped again, it shows the eaten sprite, and the note fills the tip's
            // format placeholder with "50".
            if (this.dailyActivtyManagerIns.receivePhyErrorID == 0)
            {
                BoxCollider[] boxCollider = eatSnackButton.GetComponents<BoxCollider>();
                foreach (var v in boxCollider)
                {
                    v.enabled = false;
                }
                eatSnackButton.GetComponent<UISprite>().spriteName = "lmt_eatover";
                UnityHelp.ShowNoteUIByMsg(this, string.Format(UnityHelp.GetTipsStringById(22007), "50"));
            }
            else
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(22008));
            }
        }
	}
    /// <summary>
    /// 场景初始化调用
    /// </summary>
    /// <returns></returns>
    public IEnumerator InitActivityData()
    {
        // Both values are seconds counted from 1970-01-01 and become DateTime values below, so
        // Hour and Date come straight from those seconds with no time zone applied.
        int timeNow = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
        int receiveTime = (int)RoleManager.getInstance().GetPlayerRecePhyTime();

        System.DateTime dtNow = new System.DateTime(1970, 1, 1);
        System.DateTime dtReceive = new System.DateTime(1970, 1, 1);
        dtNow = dtNow.AddSeconds(timeNow);
        dtReceive = dtReceive.AddSeconds(receiveTime);

        //按12-14点、18-20点、21-24点来区分领取体力时间
        this.isCanEatSnack = ((dtNow.Hour >= 12 && dtNow.Hour < 14) && (dtNow.Date != dtReceive.Date || dtReceive.Hour < 12 || dtReceive.Hour >= 14))
            || ((dtNow.Hour >= 18 && dtNow.Hour < 20) && (dtNow.Date != dtReceive.Date || dtReceive.Hour < 18 || dtReceive.Hour >= 20))
            || ((dtNow.Hour >= 21 && dtNow.Hour < 24) && (dtNow.Date != dtReceive.Date || dtReceive.Hour < 21 || dtReceive.Hour >= 24));

        // isCanEatSnack is true only when the current hour falls in the 12–14, 18–20 or 21–24
        // window and the last claim was not in that same window on the same date. At 12:30 with a
        // claim yesterday at 12:10, the dates differ and eating is allowed. At 12:30 with a claim
        // today at 13:00, it is refused. At 15:00 no window matches, so it is refused.
        if (isCanEatSnack)
        { 
            // Usable state: the colliders are on and the eat sprite is set on both UISprite and
            // DynamicLoadResources, so the two sprite names agree.
            BoxCollider[] boxCollider = eatSnackButton.GetComponents<BoxCollider>();
            foreach (var v in boxCollider)
            {
                v.enabled = true;
            }
            eatSnackButton.GetComponent<UISprite>().spriteName = "lmt_eat";
            eatSnackButton.GetComponent<DynamicLoadResources>().m_strSprite = "lmt_eat";
        }
        else
        {
            // Otherwise the button cannot be tapped and shows the eaten sprite on both components.
            BoxCollider[] boxCollider = eatSnackButton.GetComponents<BoxCollider>();
            foreach (var v in boxCollider)
            {
                v.enabled = false;
            }

            eatSnackButton.GetComponent<UISprite>().spriteName = "lmt_eatover";
            eatSnackButton.GetComponent<DynamicLoadResources>().m_strSprite = "lmt_eatover";
        }
        // The entrance starts only after the button state is set; this coroutine ends when
        // UIAnimation's body returns, not when the tweens it started have finished.
        yield return StartCoroutine(UIAnimation());
    }

    /// <summary>
    /// 设置对白
    /// </summary>
    private void SetRandomDialogue()
    {
        // Random.Range with int arguments excludes the upper bound, so with the four lines from
        // Start the index runs from 0 to 3.
        int random = Random.Range(0, this.snackStoreGirlDialogueList.Count);

        TypewriterEffect tw = this.snackStoreGirlDialogueLabel.GetComponent<TypewriterEffect>();
        if (tw == null)
        {
            tw = this.snackStoreGirlDialogueLabel.gameObject.AddComponent<TypewriterEffect>();
        }
        // Turning the typewriter off, changing the text and turning it back on makes the effect
        // run again over the new line.
        tw.enabled = false;
        this.snackStoreGirlDialogueLabel.GetComponent<UILabel>().text = this.snackStoreGirlDialogueList[random];
        tw.enabled = true;
    }

    /// <summary>
    /// 吧嗒吧嗒小猫农场金币文本动画
    /// </summary>
    private void ReSetMoneyCatText()
    {
        // Plays the cat sound and restarts both the position and the alpha tween from their start,
        // so a call during a running animation begins it again.
        UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_miaow", false, false, false);
        this.snackStoreCatText.GetComponent<TweenPosition>().ResetToBeginning();
        this.snackStoreCatText.GetComponent<TweenPosition>().PlayForward();

        this.snackStoreCatText.GetComponent<TweenAlpha>().ResetToBeginning();
        this.snackStoreCatText.GetComponent<TweenAlpha>().PlayForward();
    }

    /// <summary>
    /// 重载ButtonClick事件
    /// </summary>
    /// <param name="btnName">按钮名</param>
    public override void ButtonClick(string btnName)
    {
        // Cases match the names of the tapped objects; any other name is ignored.
        switch (btnName)
        {  
            case "Sp_SnackStoreGirl":    //零食店的可爱小女孩
                UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_girl_ymd", false, false, false);
                this.SetRandomDialogue();
                break;
            case "Bt_EatSnack":          //吃零食按钮
                UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_button_1", false, false, false);
                // The block layer stays up until Update sees the manager's reply flag.
                this._dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform);
                this.dailyActivtyManagerIns.SendReceivePhysicalInfo();
                break;
            case "Sp_SnackStoreCat":     //吧嗒吧嗒小猫
                this.ReSetMoneyCatText();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 页面初始化自动播动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator initAnimation()
    { 
        // Hides every animated piece, adds a TweenPosition where one is missing and moves each
        // piece to its start position, so UIAnimation and the finish callbacks can read a tween
        // from each.
        eatSnackButton.gameObject.SetActive(false);
        sp_girl.gameObject.SetActive(false);
        sp_cat.gameObject.SetActive(false);
        sp_cl.gameObject.SetActive(false);
        sp_dl.gameObject.SetActive(false);
        sp_desk.gameObject.SetActive(false);

        if (eatSnackButton.GetComponent<TweenPosition>() == null)
        {
            eatSnackButton.gameObject.AddComponent<TweenPosition>();
        }
        if (sp_girl.GetComponent<TweenPosition>() == null)
        {
            sp_girl.gameObject.AddComponent<TweenPosition>();
        }
        if (sp_cat.GetComponent<TweenPosition>() == null)
        {
            sp_cat.gameObject.AddComponent<TweenPosition>();
        }
        if (sp_cl.GetComponent<TweenPosition>() == null)
        {
            sp_cl.gameObject.AddComponent<TweenPosition>();
        }
        if (sp_dl.GetComponent<TweenPosition>() == null)
        {
            sp_dl.gameObject.AddComponent<TweenPosition>();
        }
        if (sp_desk.GetComponent<TweenPosition>() == null)
        {
            sp_desk.gameObject.AddComponent<TweenPosition>();
        }

        eatSnackButton.localPosition = new Vector3(490, -90, 0);
        sp_girl.localPosition = new Vector3(-3, -345, 0);
        sp_cat.localPosition = new Vector3(426, -40, 0);
        sp_cl.localPosition = new Vector3(-3, 346, 0);
        sp_dl.localPosition = new Vector3(-235, 290, 0);
        sp_desk.localPosition = new Vector3(-4, -325, 0);
        yield return new WaitForSeconds(0.05f);
    }

    /// <summary>
    /// ui出场动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator UIAnimation()
    {
        // Entrance order: the desk and Cl tweens start here. When the desk finishes, OnFinshOne
        // brings in the button and the cat. When Cl finishes, OnFinshTwo brings in Dl and the
        // girl. When the cat finishes, OnFinshThree runs.
        yield return StartCoroutine(initAnimation());

        sp_desk.gameObject.SetActive(true);
        TweenPosition sp_deskpsr = sp_desk.GetComponent<TweenPosition>();
        EventDelegate.Add(sp_deskpsr.onFinished, OnFinshOne);
        sp_deskpsr.from = new Vector3(-4, -327, 0);
        sp_deskpsr.to = new Vector3(-4, -117, 0);
        sp_deskpsr.delay = 0.1f;
        sp_deskpsr.duration = 0.2f;
        // ResetToBeginning returns the tween to its from value, so PlayForward plays the full 0.2
        // s slide after the 0.1 s delay.
        sp_deskpsr.ResetToBeginning();
        sp_deskpsr.PlayForward();

        sp_cl.gameObject.SetActive(true);
        TweenPosition sp_clpsr = sp_cl.GetComponent<TweenPosition>();
        EventDelegate.Add(sp_clpsr.onFinished, OnFinshTwo);
        sp_clpsr.from = new Vector3(-3, 346, 0);
        sp_clpsr.to = new Vector3(-3, 80, 0);
        sp_clpsr.delay = 0.15f;
        sp_clpsr.duration = 0.15f;
        sp_clpsr.ResetToBeginning();
        sp_clpsr.PlayForward();

        sp_desk.gameObject.SetActive(true);
        sp_cl.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs when the desk slide ends: the button slides from x 490 to 0 and the cat from x 426 to
    /// 296, and the cat's finish hands on to OnFinshThree.
    /// </summary>
    public void OnFinshOne()
    {
        eatSnackButton.gameObject.SetActive(true);
        TweenPosition eatSnackButtonpsr = eatSnackButton.GetComponent<TweenPosition>();
        eatSnackButtonpsr.from = new Vector3(490, -97, 0);
        eatSnackButtonpsr.to = new Vector3(0, -97, 0);
        eatSnackButtonpsr.delay = 0.3f;
        eatSnackButtonpsr.duration = 0.2f;
        eatSnackButtonpsr.ResetToBeginning();
        eatSnackButtonpsr.PlayForward();

        sp_cat.gameObject.SetActive(true);
        TweenPosition sp_catpsr = sp_cat.GetComponent<TweenPosition>();
        EventDelegate.Add(sp_catpsr.onFinished, OnFinshThree);
        sp_catpsr.from = new Vector3(426, -40, 0);
        sp_catpsr.to = new Vector3(296, -40, 0);
        sp_catpsr.delay = 0.2f;
        sp_catpsr.duration = 0.1f;
        sp_catpsr.ResetToBeginning();
        sp_catpsr.PlayForward();

        eatSnackButton.gameObject.SetActive(true);
        sp_cat.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs when the Cl slide ends: Dl drops from y 285 to 142 and the girl rises from y -345 to 71
    /// with no delay.
    /// </summary>
    public void OnFinshTwo()
    {
        sp_dl.gameObject.SetActive(true);
        TweenPosition sp_dlpsr = sp_dl.GetComponent<TweenPosition>();
        sp_dlpsr.from = new Vector3(-235, 285, 0);
        sp_dlpsr.to = new Vector3(-235, 142, 0);
        sp_dlpsr.delay = 0.1f;
        sp_dlpsr.duration = 0.2f;
        sp_dlpsr.ResetToBeginning();
        sp_dlpsr.PlayForward();

        sp_girl.gameObject.SetActive(true);
        TweenPosition sp_girlpsr = sp_girl.GetComponent<TweenPosition>();
        sp_girlpsr.from = new Vector3(-3, -345, 0);
        sp_girlpsr.to = new Vector3(-3, 71, 0);
        sp_girlpsr.delay = 0;
        sp_girlpsr.duration = 0.2f;
        sp_girlpsr.ResetToBeginning();
        sp_girlpsr.PlayForward();  

        sp_dl.gameObject.SetActive(true);
        sp_girl.gameObject.SetActive(true);
    }

    /// <summary>
    /// Last step of the entrance: shows the same line that Start places first in the list,
    /// restarting the typewriter, then plays the cat text animation once.
    /// </summary>
    public void OnFinshThree()
    {
        TypewriterEffect tw = this.snackStoreGirlDialogueLabel.GetComponent<TypewriterEffect>();
        if (tw == null)
        {
            tw = this.snackStoreGirlDialogueLabel.gameObject.AddComponent<TypewriterEffect>();
        }
        tw.enabled = false;
        this.snackStoreGirlDialogueLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(22001);
        tw.enabled = true;

        this.ReSetMoneyCatText();       
    }
}
