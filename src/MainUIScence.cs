/*
 * Drives the main scene. On load it opens the window that StandardDataScript.AutoToShowUI asks
 * for, or MainWindowUI by default, through DataManager.OpenFunctionUI, and then clears that
 * request. Some cases open a parent window and hand over a callback that opens a child window or
 * initialises the loaded one. Every frame, Update applies MainWindowManager's shared flags (main
 * button visibility and a one-shot new-message sound). It also places a tap effect where the mouse
 * is pressed and starts loading the broadcast bar when NewsNoticeManager allows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum CurOpenPancel
{
	None,
    ChapterUI,
}

/// <summary>
/// 窗口界面管理主类
/// </summary>
public class MainUIScence : UIRootControl
{
    Transform UICamera;
	DataManager dataManager;
	/// <summary>
	/// Set to None in Awake and to ChapterUI only from ButtonClick.
	/// </summary>
	CurOpenPancel curopenPancel;
    GameObject _mainButton;
    MainWindowManager _mainWindowManager;

    /// <summary>
    /// Signature of the callbacks passed to OpenFunctionUI; each receives the opened window's
    /// transform.
    /// </summary>
    private delegate void CallbackShowUI(Transform obj);

	void Awake()
	{
		curopenPancel = CurOpenPancel.None;
        
        // Clears any page-hide handler already set on UIPageManager.
        UIPageManager.GetInstance().OnUIPageHide = null;

        _mainWindowManager = MainWindowManager.GetInstance();
        _mainButton = transform.FindChild("MainBtn").gameObject;
        EventManager.GetInstance().getNewEventPrompt = true;

        UICamera = transform.Find("Camera");

		dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
	}
	// Use this for initialization
	void Start () 
	{
		// The first window is opened before the background music starts.
		ShowMainWindow();
        //播放主界面背景音乐
        UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "bgm_main", true, true, true);
	}

    ///显示MainWindow
	void ShowMainWindow()
	{
		switch( StandardDataScript.GetInstance().AutoToShowUI )
		{
			case MainSceneUI.NULL_UI:
				dataManager.OpenFunctionUI("MainWindowUI", null, null, null, null, null );
				break;
			case MainSceneUI.Chapter_UI:
				CallbackShowUI callbackShowChapterUI = new CallbackShowUI( CallbackShowChapterUI );
                // Chapter_UI needs two atlases loaded first. CheckPointUI is opened from
                // ListFinished, and CallbackShowChapterUI then initialises it with the current
                // chapter.
                ListLoader loader = new ListLoader(ListLoader.LoadMode.SingleCoroutineMode);
                loader.Add("TournamenUIAtlas", "ui/TournamenUIAtlas.unity3d");
                loader.Add("TournamentBgAtlas", "ui/TournamentBgAtlas.unity3d");
                loader.ListFinished += delegate(bool isSucess)
                {
                    dataManager.OpenFunctionUI("CheckPointUI", null, callbackShowChapterUI, null, null, null);
                };
                loader.StartLoad();
				break;
			case MainSceneUI.ToPeak_UI:
				dataManager.OpenFunctionUI("ToPeakUI", null, null, null, null, null);
				break;
			case MainSceneUI.Challenge_UI:
				dataManager.OpenFunctionUI("ChallengeUI", null, null, null, null, null);
				break;
			case MainSceneUI.TrainingMatch_UI:
				dataManager.OpenFunctionUI("TrainingMatchUI", null, null, null, null, null);
				break;
			case MainSceneUI.FriendList_UI:
				dataManager.OpenFunctionUI("FriendListUI", null, null, null, null, null);
				break;
			case MainSceneUI.PlayerUp_UI:
				dataManager.OpenFunctionUI("PlayerUpUI", null, null, null, null, null);
				break;
			case MainSceneUI.PlayerStrenth_UI:
				dataManager.OpenFunctionUI("PlayerStrenthUI", null, null, null, null, null);
				break;
			case MainSceneUI.Selection_UI:
				dataManager.OpenFunctionUI("SelectionUI", null, null, null, null, null);
				break;
			case MainSceneUI.PosTraining_UI:
				dataManager.OpenFunctionUI("PosTraining", null, null, null, null, null);
				break;
			case MainSceneUI.EquipSystem_UI:
				dataManager.OpenFunctionUI( "EquipSystemUI", null, null, null, null, null );
				break;
			case MainSceneUI.ClubMember_UI:
                // Club windows open only for a player whose club_guid is not 0; otherwise this
                // case opens nothing, though noMainBtnPage is still set to true below.
                if (ClubDataManager.GetInstance().GetMyClubInfo().club_guid != 0)
                {
                    CallbackShowUI callbackShowClubMainUI = new CallbackShowUI(CallbackShowClubMainUI);
                    dataManager.OpenFunctionUI("ClubMainUI", null, callbackShowClubMainUI, null, null, null);
                }
				break;
            case MainSceneUI.WinterGoldenCupUI:
                dataManager.OpenFunctionUI("WinterGoldenCupUI", null, null, null, null, null);
                break;
            case MainSceneUI.ClubLegendProgress_UI:
                if (ClubDataManager.GetInstance().GetMyClubInfo().club_guid != 0)
                {
                    CallbackShowUI callbackShowClubLegendProgressUI = new CallbackShowUI(CallbackShowClubLegendProgressUI);
                    dataManager.OpenFunctionUI("ClubMainUI", null, callbackShowClubLegendProgressUI, null, null, null);
                }
                break;
		}

		// Must be computed before AutoToShowUI is reset on the next line. It is true whenever a
		// specific window was requested, and Update uses it to switch the main buttons on or off.
		MainWindowManager.GetInstance().noMainBtnPage = (StandardDataScript.GetInstance().AutoToShowUI != 
                                                          MainSceneUI.NULL_UI) ? true:false;
		// Resetting makes the next entry into this scene open MainWindowUI unless a new request is
		// set.
		StandardDataScript.GetInstance().AutoToShowUI = MainSceneUI.NULL_UI;
	}
		
	private void CallbackShowChapterUI(Transform obj)
	{
		short chapterID = StandardDataScript.GetInstance().CurChapterID;
		
		Local_ChapterDescription referenceData = new Local_ChapterDescription();
		// A linear scan keeps the last entry with the current chapter id. If none matches, the
		// default-constructed description is passed to Init.
		foreach( Local_ChapterDescription iter in StandardDataScript.GetInstance().GetChapterDescription() )
		{
			if (iter.chapter_id == chapterID)
				  referenceData = iter;
		}
		obj.GetComponent<CheckPointUI>().Init( referenceData );
	}

	/// <summary>
	/// Runs once ClubMainUI has opened, chaining the member list on top of it.
	/// </summary>
	private void CallbackShowClubMainUI(Transform obj)
	{
        dataManager.OpenFunctionUI("ClubMemberUI", null, null, null, null, null);
	}
	
    private void CallbackShowClubLegendProgressUI(Transform obj)
    {
        dataManager.OpenFunctionUI("ClubLegendMissionProgressUI", null, null, null, null, null);
    }

    #region button response


    /// <summary>
    /// 按钮响应
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        switch( btnName)
        {
            case "ChapterButton":
                curopenPancel = CurOpenPancel.ChapterUI;
                dataManager.OpenFunctionUI("ChapterUI", null, null, null, null, null);
                break;

        }
    }


    #endregion
    

    void Update()
    {
        // Applied every frame, so a change to the shared flag shows on the next frame.
        _mainButton.SetActive(_mainWindowManager.noMainBtnPage);

        // One-shot flag, cleared before playing so the sound plays once per request.
        if (_mainWindowManager.isPlayNewMsgSFX)
        {
            _mainWindowManager.isPlayNewMsgSFX = false;
            UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_new_msg", false, false, false);
        }
        #region 点击屏幕效果

        if (Input.GetMouseButtonDown(0))
        {   
                // The press is converted from screen to world space through the UI camera, then
                // into this object's local space, where the effect is placed. The effect key
                // includes the coordinates.
                Vector2 screenPosition=(Vector2)Input.mousePosition;
                Vector3 tempPos=UICamera.camera.ScreenToWorldPoint((Vector3)screenPosition);
                Vector3 scale=transform.InverseTransformPoint(tempPos);
                

                dataManager.PlayEffect(NGUITools.GetRoot(this.gameObject).transform, "FX_TapScreen_Circle",
                      new Vector3(scale.x,scale.y,scale.z), Vector3.one, 0, 0.7f,
                      true,("FX_TapScreen_Circle"+scale.x+scale.y));
        }

        #endregion
        //此脚本 特别加入Update处理玩家登录后进入主界面的资源初始化显示
        if (NewsNoticeManager.GetInstance().CanShowBroadcastBarUI())
        {
            // The flag is cleared before the coroutine starts so later frames don't start a second
            // load.
            NewsNoticeManager.GetInstance().bShowBroadcastUI = false;
            StartCoroutine(LoadBroadcastUI());
        }
    }

    IEnumerator LoadBroadcastUI()
    {
        // The bundle is loaded only when not already present; the bar is shown either way.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("BroadcastBarUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("BroadcastBarUI", "sceneUI/Common/BroadcastBarUI.unity3d", false));
        }
        UnityHelp.ShowBroadcastUIByMsg(this);
    }
}
