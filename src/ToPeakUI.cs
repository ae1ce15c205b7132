/*
 * Drives a floor-climbing screen whose state lives in the ToPeakManager singleton. Show fills the
 * static labels through Init and hides the main panels, then either requests player data from the
 * server or marks the cached data as ready. Update polls that manager's flags every frame. It
 * reveals and refreshes the panels once data arrives, animates a running sweep with a countdown,
 * changes scene when a battle start is flagged, and closes the block layer when a reply is
 * flagged. Button clicks check the manager's counters and open confirm boxes, whose answers come
 * back to PromptBoxResponse tagged 1 for reset or 2 for sweep.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Screen controller built on UIRootControl; ButtonClick and PromptBoxResponse are overrides
/// through which it receives button names and prompt-box answers.
/// </summary>
public class ToPeakUI : UIRootControl
{
    /// <summary>
    /// Challenge indicators; UpdateUI switches entries between the heart_on and heart_none sprites.
    /// </summary>
    public UISprite[] spRestChallenge = new UISprite[3];    //3个卷轴

    public UILabel lbPrerequisite;      //领奖前置条件
    public UILabel lbRestResetCount;    //剩余重置次数
    public UILabel lbReward;            //当前层的奖励
    public UISprite spHint;             //右边提示
    /// <summary>
    /// Parent of the Sp_Score_1, Sp_Score_10 and Sp_Score_100 digit sprites; UpdateLevel shifts its
    /// x position according to how many digits are visible.
    /// </summary>
    public Transform trans_level;       //层数
    public Transform trans_SweepTime;   //扫荡倒计时
    public Transform trans_treasureBoxPreviewUI;       
    public Transform trans_CardBoard;

    /// <summary>
    /// Created lazily by ShowCard under Card_0 to Card_4 and reused on every later call.
    /// </summary>
    private Transform[] cardArray = new Transform[5];  //扫荡卡
    /// <summary>
    /// Last floor number drawn by UpdateLevel, one more than the manager's zero-based curLevel;
    /// starting at -1 makes the first call with any level of 0 or more redraw.
    /// </summary>
    private int curLevel     = -1;     //当前层数

    /// <summary>
    /// Update dereferences this every frame, so Show must assign it before the object becomes
    /// active.
    /// </summary>
    private ToPeakManager _TopeakIns;

    //初始化UI
    public void Init()
    {
        // Raw tip text for now; UpdateUI later replaces it with the formatted remaining reset
        // count.
        lbRestResetCount.text = UnityHelp.GetTipsStringById(1016);
        transform.Find("MainUI/BG/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12037);
        transform.Find("MainUI/CardBoard/Bottom/RestChallengeNum/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12039);
        transform.Find("MainUI/CardBoard/Bottom/Prerequisite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12040);
        transform.Find("MainUI/CardBoard/Bottom/Award/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12041);
        transform.Find("MainUI/Btn_Group/Btn_Sweep/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1002);
        transform.Find("MainUI/Btn_Group/Btn_Sweep/RestSweepTime/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1015);
        transform.Find("MainUI/Btn_Group/Btn_Challenge/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1000);
        transform.Find("MainUI/Btn_Group/Btn_Reset/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1001);
        transform.Find("MainUI/Hint/LabelHead").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12051);
        transform.Find("MainUI/Hint/LabelTail").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12052);

        transform.Find("TreasureBoxPreviewUI/BG/Sprite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12042);

        // Buttons, level boards, hint and card board stay hidden until Update sees the data-loaded
        // flag and calls ShowUI(true).
        ShowUI(false);
    }

    void Update()
    {
        //完成获取登天之路玩家信息的时候
        if( _TopeakIns.isGetPeakRoadInfoFinish )
        {
            ShowUI(true);
            // Runs before UpdateUI so that UpdateUI sees the current sweeping state and leaves the
            // floor fields alone while a sweep is running.
            _TopeakIns.CheckIsSweeping();
            _TopeakIns.isGetPeakRoadInfoFinish = false;

            UpdateUI();
            // Cleared after the redraw and before the check below, so a fresh data load never
            // triggers the scene change in the same frame.
            _TopeakIns.isEnterPveScene = false;
        }
        //没有获取到玩家信息，但是正在扫荡
        else if (_TopeakIns.isSweeping)
        {
            // Runs only on frames without a fresh data load; the countdown and floor progress are
            // recomputed from the clock on each call.
            UpdateSweep();
        }

        //发送进入PVE战斗的消息
        if( _TopeakIns.isEnterPveScene )
        {
            // Stores MainSceneUI.ToPeak_UI in AutoToShowUI and loads the loading scene.
            EnterPVEScene(MainSceneUI.ToPeak_UI);
        }

        if( _TopeakIns.isReceivedMsg )
        {
            // The flag is reset first so the block layer is closed once per reply.
            _TopeakIns.isReceivedMsg = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
        }

        // When the network manager asks function UIs to refresh, the peak data is requested again
        // behind a block layer; when the manager sets isGetPeakRoadInfoFinish, the first branch
        // redraws the screen.
        if(NetWorkManager.GetInstance().canReupdateFunctionUI)
        {
            NetWorkManager.GetInstance().canReupdateFunctionUI = false;
            _TopeakIns.SendRequestPeakRoadInfo();
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f, 100);
        }
    }

    public void Show(object param = null)
    {
        // Cleared on entry so that a stale refresh request does not cause a second data request on
        // the first Update.
        NetWorkManager.GetInstance().canReupdateFunctionUI = false;
        UIPageManager.GetInstance().HideUiPages();
        // Hide unsubscribes itself, so each Show/Hide pair leaves the event as it was.
        UIPageManager.GetInstance().OnUIPageHide += this.Hide;

        // Init runs before _TopeakIns is assigned; it only sets labels and hides panels.
        Init();

        _TopeakIns = ToPeakManager.GetInstance();
        // On the first open, the level table is loaded from static data and server info is
        // requested; the panels then appear once Update sees the finish flag. Later opens reuse
        // the cached data and set the flag directly, so the next Update draws at once.
        if (!_TopeakIns.isDataLoaded)
        {
            _TopeakIns.levelInfoList = StandardDataScript.GetInstance().GetPeakRoadLevelInfoList();
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f, 100);
            _TopeakIns.SendRequestPeakRoadInfo();
            _TopeakIns.isDataLoaded = true;
        }
        else
        {
            _TopeakIns.isGetPeakRoadInfoFinish = true;
        }
        
        gameObject.SetActive(true);

        // The three returned components are applied as x, y and z scale to the card board and the
        // preview panel.
        float[] fScale = UnityHelp.GetFitScreenScale();
        trans_CardBoard.localScale = new Vector3(fScale[0], fScale[1], fScale[2]);
        trans_treasureBoxPreviewUI.localScale = new Vector3(fScale[0], fScale[1], fScale[2]);

        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ToPeakUI);
    }

    /// <summary>
    /// CardBoard itself stays active and only its sprite is toggled, so its other children, such as
    /// the Cards holder, are unaffected.
    /// </summary>
    private void ShowUI( bool isShow )
    {
        transform.FindChild("MainUI/Btn_Group").gameObject.SetActive(isShow);
        transform.FindChild("MainUI/LevelBoard").gameObject.SetActive(isShow);
        transform.FindChild("MainUI/Hint").gameObject.SetActive(isShow);
        transform.FindChild("MainUI/CardBoard/Bottom").gameObject.SetActive(isShow);
        transform.FindChild("MainUI/CardBoard/LevelBoard").gameObject.SetActive(isShow);
        transform.FindChild("MainUI/CardBoard").GetComponent<UISprite>().enabled = isShow;
    }

    public void Hide()
    {
        // List entry and event handler are removed before Destroy, so a later page-hide event no
        // longer calls into this object.
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ToPeakUI);
        UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
        gameObject.SetActive(false);
        Destroy(gameObject);

        //卸载图集
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("PinnacleUIAtlas");
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Btn_Reset":       //点击重置按钮
                {
                    // Reset is refused during a sweep, when no resets remain, or at floor index 0
                    // with restChallengeCount exactly 2; each case shows its own error note.
                    if (_TopeakIns.isSweeping)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10004, null, this.transform);
                        return;
                    }

                    //没有剩余重置次数
                    if (_TopeakIns.restResetCount <= 0)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10005, null, this.transform);
                        return;
                    }

                    if (_TopeakIns.curLevel == 0 && _TopeakIns.restChallengeCount == 2)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10010, null, this.transform);
                        return;
                    }

                    string str = UnityHelp.GetTipsStringById(1013);
                    // Tag 1 marks this box; PromptBoxResponse performs the reset only when the
                    // player confirms.
                    UnityHelp.ShowPromptBoxByMsg(this, 1, str, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE);
                }
                break;
            case "Btn_Challenge":   //点击挑战按钮
                {
                    if( _TopeakIns.isSweeping)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10006, null, this.transform);
                        return;
                    }

                    if (_TopeakIns.restChallengeCount <= 0)     //剩余挑战次数为0的时候
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10007, null, this.transform);
                        return;
                    }
                    if (_TopeakIns.isOver)  //已经爬完最高层
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10036, null, this.transform);
                        return;
                    }

                    GuideDataManager.GetInstance().ClickTriggerNextGuide(); 

                    // Blocks input during the challenge request; Update closes it once
                    // isReceivedMsg is set.
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(138), 1f, 100);

                    //发送挑战消息
                    _TopeakIns.OnChallenge();
                }
                break;
            case "Btn_Sweep":       //点击扫荡按钮
                {
                    // Sweep is refused once the current floor already equals topLevel or the climb
                    // is over.
                    if (_TopeakIns.curLevel == _TopeakIns.topLevel || _TopeakIns.isOver)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10008, null, this.transform);
                        return;
                    }

                    if (_TopeakIns.isSweeping)
                    {
                        UnityHelp.ShowNoteUIByErrorID(this, 10011, null, this.transform);
                    }
                    else
                    {
                        // The prompt shows topLevel + 1 capped at 100: topLevel 37 shows 38, and
                        // topLevel 100 shows 100.
                        int toplevel = _TopeakIns.topLevel + 1;
                        toplevel = toplevel > 100 ? 100 : toplevel;
                        string str = string.Format(UnityHelp.GetTipsStringById(1014), toplevel);
                        // Tag 2 sends the confirmation to the sweep branch of PromptBoxResponse;
                        // the last two arguments supply custom button texts.
                        UnityHelp.ShowPromptBoxByMsg(this, 2, str,null,PROMPTBOXTYPE.DETERMINE_AND_CANCLE,-1,-1,UnityHelp.GetTipsStringById(11000),UnityHelp.GetTipsStringById(11001));
                    }
                }
                break;
            case "Btn_TreasurePreview":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                trans_treasureBoxPreviewUI.GetComponent<TreasureBoxPreviewUI>().Show();
                break;
            // Mask and Btn_Close both close only the preview panel; this screen stays open.
            case "Mask":
            case "Btn_Close":
                trans_treasureBoxPreviewUI.GetComponent<TreasureBoxPreviewUI>().Hide();
                break;
            case "Btn_Back":        //返回上一层
                // The entrance UI is opened before Hide destroys this screen.
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("MatchEntranceUI");
                Hide();
                break;
        	default:
          		break;
        }
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        switch (resultTag)
        {
            case PROMPTBOXTAG.DETERMINE://点击了确定按钮
                //重置攀峰
                if (msgTag == 1)
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f, 100);
                    _TopeakIns.OnReset();
                    string resetStr = UnityHelp.GetTipsStringById(1016);
                    // Same formatting as UpdateUI, applied right after OnReset returns.
                    lbRestResetCount.text = string.Format(PublicFunction.GetInstance().RemoveZero(resetStr), _TopeakIns.restResetCount);
                }
                //快速扫荡按钮
                else if (msgTag == 2)
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f, 100);
                    _TopeakIns.OnSweep();
                }
                break;
            case PROMPTBOXTAG.CLOSE:
            case PROMPTBOXTAG.CANCLE:
                break;
            default:
                break;
        }
    }

    public void UpdateUI()
    {
        string resetStr = UnityHelp.GetTipsStringById(1016);
        lbRestResetCount.text = string.Format(PublicFunction.GetInstance().RemoveZero(resetStr), _TopeakIns.restResetCount);

		// Heart i lights when i < restChallengeCount: a count of 1 lights heart 0 only, and a
		// count of 0 lights none.
		for(int i = 0; i < 2; i++)
        {
            if (i < _TopeakIns.restChallengeCount)
            {
                spRestChallenge[i].spriteName = "heart_on";
            }
            else
            {
                spRestChallenge[i].spriteName = "heart_none";
            }
		}

        // While sweeping, the floor fields are left to UpdateSweep, which interpolates them from
        // the timer.
        if(!_TopeakIns.isSweeping)
        {
            lbPrerequisite.text = _TopeakIns.levelInfoList[_TopeakIns.curLevel].prerequisite;
            lbReward.text = _TopeakIns.levelInfoList[_TopeakIns.curLevel].coin.ToString();
            // Counts floors to the next multiple of five: curLevel 7 gives 5 - 2 = 3, so "N_3";
            // curLevel 10 gives "N_5".
            spHint.spriteName = "N_" + (5 - _TopeakIns.curLevel % 5).ToString();
            // The manager's curLevel is a zero-based index into levelInfoList; the number on
            // screen is one higher.
            UpdateLevel(_TopeakIns.curLevel + 1);
        }


    }
    public void UpdateSweep()
    {
        //显示扫荡倒计时
        if (!trans_SweepTime.gameObject.activeSelf)
        {
            trans_SweepTime.gameObject.SetActive(true);
        }

        // Remaining time is sweepEndTime minus the current game time, truncated to int.
        int curtimer = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
        //计算剩余时间
        int restSweepTime = (int)((_TopeakIns.sweepEndTime - (long)curtimer));

        //扫荡已经超时
        if (restSweepTime < 0)
        {
            // On expiry, curLevel becomes topLevel capped at 99, the last table index; isOver
            // becomes true only when topLevel exceeds 99.
            _TopeakIns.curLevel = _TopeakIns.topLevel > 99 ? 99 : _TopeakIns.topLevel;
            _TopeakIns.isOver = _TopeakIns.topLevel > 99 ? true : false; 
            
            trans_SweepTime.gameObject.SetActive(false);

            // Clearing isSweeping stops Update from calling UpdateSweep.
            _TopeakIns.isSweeping = false;
            _TopeakIns.sweepBeginTime = 0;

            //达到第五层后显示领取宝箱提示
            if (_TopeakIns.topLevel >= 5)
            {
				UnityHelp.ShowNoteUIByErrorID(this, 10009, null, this.transform);
            }
        
            UpdateLevel(_TopeakIns.curLevel + 1);
            // Shows the opponent cards for the final floor even if UpdateLevel has just started
            // ShowCard for the same floor.
            StartCoroutine(ShowCard(_TopeakIns.curLevel));
            return;
        }
        else
        {
            //显示倒计时
            trans_SweepTime.FindChild("Lb_SweepTime").GetComponent<UILabel>().text = PublicFunction.GetInstance().FormatTimeString(Convert.ToUInt32(restSweepTime));

            // The floor is interpolated linearly from elapsed time. For example, curLevel 10,
            // topLevel 30, duration 600 and 150 remaining give 450/600 = 0.75; 0.75 × 20 = 15, so
            // level 25. The cast truncates any fraction.
            int level = _TopeakIns.curLevel + (int)(((float)(_TopeakIns.sweepDurationTime - restSweepTime) / (float)_TopeakIns.sweepDurationTime) * (_TopeakIns.topLevel - _TopeakIns.curLevel));
            
            // Floors past index 99 are not read from levelInfoList.
            if (level > 99)
            {
                return;
            }
            //在UI上显示所在楼层和奖励
            lbPrerequisite.text = _TopeakIns.levelInfoList[level].prerequisite;
            lbReward.text = _TopeakIns.levelInfoList[level].coin.ToString();
            string str = "N_" + (5 - level % 5).ToString();
            // Cards are rebuilt only when level mod 5 differs from the hint already shown, which
            // avoids reloading them every frame.
            if (str != spHint.spriteName)
            {
                spHint.spriteName = str;
                StartCoroutine(ShowCard(level));
            }
            // UpdateLevel redraws the digits only when the number changes.
            UpdateLevel(level + 1);
        }
    }
    
    /// <summary>
    /// Ensures both bundles are loaded, then fills the five opponent cards for the given zero-based
    /// floor from static NPC team data.
    /// </summary>
    IEnumerator ShowCard(int level)
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SelectCard"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectCard", "sceneUI/MainUI/SelectCard.unity3d"));       
        }
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("BroadcastBarUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("BroadcastBarUI", "sceneUI/Common/BroadcastBarUI.unity3d")); 
		}
        GameObject cardPre = AssetsManager.GetInstance().GetUIObject("SelectCard");
        if (cardPre == null)
        {
            Debug.Log("SelectCard 加载失败");
            yield break;
        }

        // Team ids follow floor indexes: floor 0 uses team 10001, and floor 24 uses 10025.
        int npcTeamId = 10001 + level;
        NPCTeamInformation npcTeam = StandardDataScript.GetInstance().GetNpcteamFormId(npcTeamId);
        NPCPlayerInfo[] npcPlayerInfoArray = new NPCPlayerInfo[5];
		// Position order pg, sg, sf, pf, c maps to Card_0 through Card_4.
		npcPlayerInfoArray[0] = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.pg_id);
        npcPlayerInfoArray[1] = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.sg_id);
        npcPlayerInfoArray[2] = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.sf_id);
        npcPlayerInfoArray[3] = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.pf_id);
        npcPlayerInfoArray[4] = StandardDataScript.GetInstance().GetNpcInfoByID((short)npcTeam.c_id);
        for (short i = 0; i < 5; i++)
        {
            if (cardArray[i] == null)
            {
                cardArray[i] = Instantiate(cardPre.transform) as Transform;
                cardArray[i].parent = transform.Find("MainUI/CardBoard/Cards").Find("Card_" + i);
                cardArray[i].localPosition = Vector3.zero;
                cardArray[i].localScale = Vector3.one;
            }
           
            GameObject.Find("_SceneManager").GetComponent<DataManager>().SetCardInfoByDetailInfo(cardArray[i], npcPlayerInfoArray[i].card_img_id, npcPlayerInfoArray[i].position, npcPlayerInfoArray[i].player_name, npcPlayerInfoArray[i].npc_player_lv, npcPlayerInfoArray[i].quality, npcPlayerInfoArray[i].grade, npcPlayerInfoArray[i].evolve_lv);
        }
    }

  
    
    /// <summary>
    /// Digits and cards are redrawn only when the level differs from the cached curLevel; the
    /// congratulations/hint toggle below runs on every call.
    /// </summary>
    private void UpdateLevel(int level)
    {    
        if (curLevel != level)
        {
            
            curLevel = level;
            // X offset by digit count: three digits at 0, two at -20, one at -40.
            if (level >= 100)
            {
                trans_level.localPosition = new Vector3(0, 2, 0);
            }
            else if (level >= 10)
            {
                trans_level.transform.localPosition = new Vector3(-20, 2, 0);
            }
            else if (level >= 0)
            {
                trans_level.transform.localPosition = new Vector3(-40, 2, 0);
            }

            Transform score1 = trans_level.Find("Sp_Score_1");
            Transform score2 = trans_level.Find("Sp_Score_10");
            Transform score3 = trans_level.Find("Sp_Score_100");
            score1.gameObject.SetActive((level >= 0));
            score2.gameObject.SetActive((level >= 10));
            score3.gameObject.SetActive((level >= 100));

            // Ordered hundreds, tens, ones to match the left-to-right characters of the padded
            // string.
            UISprite[] scores = new UISprite[3];
            scores[0] = score3.GetComponent<UISprite>();
            scores[1] = score2.GetComponent<UISprite>();
            scores[2] = score1.GetComponent<UISprite>();

            // Left-pads to three characters: 7 becomes "0007", whose last three are "007"; 123
            // becomes "000123", giving "123".
            string data = ("000" + level.ToString()).Substring(("000" + level.ToString()).Length - 3, 3);
            char[] chars = data.ToCharArray();

            for (int i = 0; i < chars.Length; i++)
            {
                scores[i].atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                // Hidden digit sprites still receive a sprite, such as pNum_0.
                scores[i].spriteName = "pNum_" + chars[i];
            }
            // Converts the one-based display number back to the zero-based floor that ShowCard
            // expects.
            StartCoroutine(ShowCard(curLevel - 1));
        }
        // Once the climb is over, the congratulations label replaces the hint.
        if (_TopeakIns.isOver)
        {
            UILabel lbCongratulations = transform.FindChild("MainUI/Lb_Congratulations").GetComponent<UILabel>();
            lbCongratulations.gameObject.SetActive(true);
            lbCongratulations.text = UnityHelp.GetTipsStringById(10036);
            transform.FindChild("MainUI/Hint").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("MainUI/Lb_Congratulations").gameObject.SetActive(false);
            transform.FindChild("MainUI/Hint").gameObject.SetActive(true);
        }
    }

    private void EnterPVEScene(MainSceneUI _autoToShowUI = MainSceneUI.NULL_UI)
    {
        // The scene name is set in LoadingSenceName before LoadingSence is loaded, so the loader
        // knows its target.
        StandardDataScript.GetInstance().AutoToShowUI = _autoToShowUI;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        Application.LoadLevel("LoadingSence");
    }
}
