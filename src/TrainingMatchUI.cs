/*
 * Lists the training-match activities as animated rows, lets the player select one, and reacts to
 * server replies. Show first closes other registered pages through UIPageManager and registers its
 * own Hide. It then builds one TrainingMatchItem row per configured activity and starts the entry
 * animation; when the last row's slide finishes, a block layer opens and PVE info is requested.
 * Update polls two flags on TrainingMatchManager: the info flag refreshes every row, and the
 * challenge flag either loads the battle scene or shows the returned error. The selected activity
 * id is kept in TrainingMatchManager.curSelectActivitiyId, where 0 means nothing is selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrainingMatchUI : UIRootControl
{
    private DataManager commonDataManager;
    private TrainingMatchManager trainingMatchManager;
    private Transform ItemPrefab;
    private GameObject RuleBoard;//查看规则
    private Transform uiGrid;
    /// <summary>
    /// Rows in configuration order; the refresh, the animation and the click handling all walk this
    /// list to find a row by its activity id.
    /// </summary>
    private List<Transform> itemInstanceList;//生成的item的列表

    void Awake()
    {
    }
    //初始化UI
    void InitUI()
    {
        // Called from Show, so the manager references that Update reads stay null until Show has
        // run.
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        trainingMatchManager = TrainingMatchManager.GetInstance();
        ItemPrefab = transform.FindChild("Main/Center/Item");
        RuleBoard = transform.FindChild("RuleBoard").gameObject;
        uiGrid = transform.FindChild("Main/Center/ScrollView/Grid");
    }
    //初始化lebel
    void InitLabel()
    {
        transform.FindChild("Main/Top/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18021);
        transform.FindChild("Main/BtnGroup/Sp_Rule_Btn/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(18001);
    }
    //显示  
    public void Show(object param = null)
    {
        gameObject.SetActive(true);
        // HideUiPages runs every registered hide callback and then clears the list, so this page
        // subscribes and adds itself only afterwards, or it would close itself at once.
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.TrainingMatchUI);
        InitUI();
        InitLabel();
        CreateMatchItems();
        StartCoroutine(AddUIAnimation());
    }
    void Update()
    {

        // Flags are polled once per frame and cleared before handling, so each reply is processed
        // a single time; the block layer opened when the request was sent is closed here.
        if (trainingMatchManager.isGetPVEInfo)
        {
            trainingMatchManager.isGetPVEInfo = false;
            commonDataManager.CloseBlocklayer();
            StartCoroutine(UpdateMatchItems());

        }

        if (trainingMatchManager.isPVEChallengeInfo)
        {
            trainingMatchManager.isPVEChallengeInfo = false;
            commonDataManager.CloseBlocklayer();

            // ErrorNo 0 means the challenge was accepted; any other value is shown as an error
            // note and the page stays open.
            if (trainingMatchManager.serverPVEChallenge.ErrorNo == 0)
            {
                EnterBattlefield();
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)trainingMatchManager.serverPVEChallenge.ErrorNo);
            }
        }


    }
    //进入战场
    void EnterBattlefield()
    {
        StandardDataScript.GetInstance().AutoToShowUI = MainSceneUI.TrainingMatch_UI;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        // Hide runs before the level load, so the page unsubscribes, leaves CurShowUIList and
        // unloads its atlas before the scene changes; the loading scene is given "PVPScene" as its
        // target.
        Hide();
        Application.LoadLevel("LoadingSence");
    }

    //创建训练赛列表项
    private void CreateMatchItems()
    {

        List<Daily_Train_Info> tmpList = StandardDataScript.GetInstance().GetTrainingMatchInfoList();
        itemInstanceList = new List<Transform>();
        // An empty configuration list yields no rows, so the entry animation never reaches a last
        // row and PVE info is never requested.
        foreach (Daily_Train_Info tmpItem in tmpList)
        {
            Transform itemInstance = Instantiate(ItemPrefab) as Transform;
            itemInstance.name = "TrainingMatchItem";
            itemInstance.parent = uiGrid;
            itemInstance.localScale = Vector3.one;
            itemInstance.localPosition = Vector3.zero;
            itemInstance.gameObject.SetActive(true);

            itemInstance.GetComponent<TrainingMatchItem>().SetItemInfo(tmpItem);
            itemInstanceList.Add(itemInstance);

        }
        // Lays out all rows at once after creation; AddUIAnimation then reads these laid-out
        // positions as its end points.
        uiGrid.GetComponent<UIGrid>().Reposition();
    }
    //刷新训练赛列表项
    IEnumerator UpdateMatchItems()
    {
        foreach (Transform item in itemInstanceList)
        {
            TrainingMatchItem itemScript = item.GetComponent<TrainingMatchItem>();
            // Each row is matched to server data by its configured activities_id; the coroutine
            // yields only at the end, so all rows update within one frame.
            itemScript.UpdateItemInfo(trainingMatchManager.GetPVEInfoByActivityId(itemScript.clientConfigInfo.activities_id));
        }


        yield return null;
    }
    //添加列表动画
    IEnumerator AddUIAnimation()
    {
        for (int i = 0; i < itemInstanceList.Count; ++i)
        {
            TweenAlpha alphaTweener = itemInstanceList[i].GetComponent<TweenAlpha>();
            if (alphaTweener == null)
            {
                alphaTweener = itemInstanceList[i].gameObject.AddComponent<TweenAlpha>();
            }
            // Rows are staggered by 0.1 s each and take 0.2 s, so row 3 starts at 0.3 s and
            // finishes at 0.5 s; a tween already on the row is reused and reconfigured rather than
            // a second one added.
            alphaTweener.delay = 0.1f * i;
            alphaTweener.duration = 0.2f;
            alphaTweener.from = 0.0f;
            alphaTweener.to = 1.0f;
            alphaTweener.ResetToBeginning();
            alphaTweener.PlayForward();

            TweenPosition posTweener = itemInstanceList[i].GetComponent<TweenPosition>();
            if (posTweener == null)
            {
                posTweener = itemInstanceList[i].gameObject.AddComponent<TweenPosition>();
            }
            posTweener.delay = 0.1f * i;
            posTweener.duration = 0.2f;
            Vector3 oldPos = itemInstanceList[i].localPosition;
            // Each row slides up 80 units into its grid position while it fades in.
            posTweener.from = new Vector3(oldPos.x, oldPos.y - 80.0f, 0);
            posTweener.to = oldPos;
            posTweener.ResetToBeginning();
            posTweener.PlayForward();
            // Only the last row's finish callback is hooked, so PVE info is requested once after
            // the whole list has appeared; with five rows that is at 0.4 + 0.2 = 0.6 s.
            if (i + 1 == itemInstanceList.Count)
            {
                EventDelegate.Add(posTweener.onFinished, () =>
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(136), 0.0f);
                    trainingMatchManager.RequestPVEInfo();
                });
            }
        }

        yield return null;
    }



    //关闭ui回调 
    void Hide()
    {
        // Also runs through UIPageManager.HideUiPages when another page opens; it undoes every
        // registration made in Show and resets the selection before the object is destroyed.
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.TrainingMatchUI);
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("TrainingMatchUIAtlas");
        trainingMatchManager.curSelectActivitiyId = 0;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
    //各按钮回调
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        base.ButtonClick(btnName, gameobjcet);
        switch (btnName)
        {

            case "Btn_Back":
                GameObject.Find("_SceneManager").GetComponent<DataManager>().
                    OpenFunctionUI("MatchEntranceUI");
                break;

            case "Sp_Rule_Btn":
                RuleBoard.gameObject.SetActive(true);
                ShowRuleBoard();
                break;


            case "Btn_Close":
            case "Mask":
                RuleBoard.gameObject.SetActive(false);
                break;
            case "TrainingMatchItem":

                TrainingMatchItem tmpScript = gameobjcet.GetComponent<TrainingMatchItem>();
                // Clicking the row that is already selected does nothing.
                if (tmpScript.clientConfigInfo.activities_id != trainingMatchManager.curSelectActivitiyId)
                {
                    // Open state 1 allows selection unless the used count has reached the
                    // configured limit; in that case note 22021 is shown and the current selection
                    // is kept.
                    if (tmpScript.activity_open_state == 1)
                    {

                        if (tmpScript.serverConfigInfo.Activities_times >= tmpScript.clientConfigInfo.activities_times)
                        {

                            UnityHelp.ShowNoteUIByErrorID(this, 22021);
                            return;
                        }
                        //判断是否已经点击了其他训练赛
                        foreach (Transform item in itemInstanceList)
                        {
                            TrainingMatchItem itemScript = item.GetComponent<TrainingMatchItem>();
                            if (itemScript.clientConfigInfo.activities_id == trainingMatchManager.curSelectActivitiyId)
                            {
                                itemScript.ShowAnimation(false);
                            }
                        }

                        trainingMatchManager.curSelectActivitiyId = tmpScript.clientConfigInfo.activities_id;
                        tmpScript.ShowAnimation(true);
                    } else {


                        if (tmpScript.activity_open_state == 2) {
                            // State 2 shows note 2019 filled with tip string activities_id +
                            // 17021, for example tip 17026 for activity 5; every other state shows
                            // note 2024 and also clears any earlier selection.
                            UnityHelp.ShowNoteUIByErrorID(this, 2019, new string[]{UnityHelp.GetTipsStringById((short)(tmpScript.clientConfigInfo.activities_id + 17021))});
                        } else      
                        {
                            UnityHelp.ShowNoteUIByErrorID(this, 2024);
                            
                        }
                        //判断是否已经点击了其他训练赛
                        foreach (Transform item in itemInstanceList)
                        {
                            TrainingMatchItem itemScript = item.GetComponent<TrainingMatchItem>();
                            if (itemScript.clientConfigInfo.activities_id == trainingMatchManager.curSelectActivitiyId)
                            {
                                itemScript.ShowAnimation(false);
                            }
                        }

                        trainingMatchManager.curSelectActivitiyId = 0;

                    }

                }


                break;

            case "Sp_WindowBg":
                // Clicking the window background deselects the current row, if any.
                if (trainingMatchManager.curSelectActivitiyId != 0)
                {
                    foreach (Transform item in itemInstanceList)
                    {
                        TrainingMatchItem itemScript = item.GetComponent<TrainingMatchItem>();
                        if (itemScript.clientConfigInfo.activities_id == trainingMatchManager.curSelectActivitiyId)
                        {

                            trainingMatchManager.curSelectActivitiyId = 0;
                            itemScript.ShowAnimation(false);

                        }
                    }

                }

                break;
        }
    }


    /// <summary>
    /// Fills the rule board text each time it is opened; the content label joins two tip strings
    /// with no separator.
    /// </summary>
    private void ShowRuleBoard()
    {

        //通关奖励
        RuleBoard.transform.FindChild("Board/Bg/Label").GetComponent<UILabel>().text =
            UnityHelp.GetTipsStringById(31026);

        //规则内容
        RuleBoard.transform.FindChild("ScrollView/Lb_Content").GetComponent<UILabel>().text =
            UnityHelp.GetTipsStringById(2022) + UnityHelp.GetTipsStringById(2023);
       

    }
}
