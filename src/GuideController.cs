/*
 * Runs a step-by-step tutorial overlay, driven each frame by a state machine over shared guide
 * state held by GuideDataManager (big guide id, small step id, status, click state). A step is
 * first waited on until its trigger condition holds, then its content is shown after a delay, then
 * its completion condition is checked, and finally the ids advance to the next configured step.
 * Showing content means building a mask with a single clickable hole, an animated pointing arrow,
 * a typewriter dialog or centered text, as listed in the step's show_type. The step is completed
 * by clicks and timers that set ClickState.
 */
using UnityEngine;
using System.Collections;
using System;

public class GuideController : UIRootControl
{
    /// <summary>
    /// Singleton shared with other systems; it holds the ids, status and current step row read on
    /// every frame.
    /// </summary>
    private GuideDataManager _guideManager;
    /// <summary>
    /// Used only for its DelayDoSomething timer, which runs delayed show and complete actions.
    /// </summary>
    private DataManager _dataManager;

    // if there is some error,can't finish all guide step , user will be blocked .
    private Transform fullMask_avoidError;
    /// <summary>
    /// Tap-anywhere mask: its click sets HasClick, and its alpha is changed by the dialog and the
    /// center text.
    /// </summary>
    private Transform fullMask;
    /// <summary>
    /// The four collider strips around the clickable hole, filled in Awake in the order top,
    /// bottom, left, right to match CalculateCoordinates.
    /// </summary>
    private Transform[] maskAreas;
    /// <summary>
    /// Highlight frame drawn around the clickable hole, pulsed by a scale tween and then an alpha
    /// tween.
    /// </summary>
    private Transform clickZone_show;
    private Transform arrow;
    private Transform dialogUI;
    private Transform centerLabelObject;
    private int arrowPadding = 30;
    /// <summary>
    /// Horizontal correction per device resolution, recomputed from the step's offset strings on
    /// every ShowBlockUI and ShowArrow call.
    /// </summary>
    public float xOffset = 0;
    /// <summary>
    /// Counts RoleImage clicks for the skip prompt; it is reset to zero on every step advance.
    /// </summary>
    private int clickRoleTimes = 0;
    /// <summary>
    /// Resting position of the arrow, written by ShowArrow and read later by OnArrowMoveComplete as
    /// the start of its bob.
    /// </summary>
    private Vector3 targetArrowPos;

    #region init
    private void Awake()
    {
        // Child lookups by path; a renamed child in the prefab leaves these fields null, and the
        // show methods would then throw.
        fullMask_avoidError = transform.FindChild("FullMask_AvoidError");
        fullMask = transform.FindChild("FullMask");
        maskAreas = new Transform[4];
        for (int index = 1; index <= 4; index++)
        {
            // Collider_1..Collider_4 go into indices 0..3.
            maskAreas[index - 1] = transform.FindChild("ZoneMask/Collider_" + index);
        }
        arrow = transform.FindChild("ZoneMask/Arrow");
        clickZone_show = transform.FindChild("ZoneMask/ClickZone_Show");
        dialogUI = transform.FindChild("GuideDialogUI");
        centerLabelObject = transform.FindChild("CenterLabel");
		_guideManager = GuideDataManager.GetInstance ();
		_dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
		// The client id starts equal to the server id, so the tutorial resumes at the big guide
		// the server last saved.
		_guideManager.ClientBigId = _guideManager.ServerBigId;
    }
    #endregion
    #region  guide logic

    /// <summary>
    /// Polls every frame; no event drives the guide forward.
    /// </summary>
    private void Update()
    {
        UpdateGuideProcess();
    }

    /// <summary>
    /// Processing stops and the ids resync when either id is 0, which is also how the confirmed
    /// skip in PromptBoxResponse ends the guide on the following frame.
    /// </summary>
    public void UpdateGuideProcess()
    {

        if (_guideManager.IsGuideProcessing)
        {

            if (_guideManager.ClientBigId == 0 || _guideManager.ServerBigId == 0)
            {

                _guideManager.ClientBigId = _guideManager.ServerBigId;
                _guideManager.IsGuideProcessing = false;
                return;
            }

            // With both ids negative, nothing runs but processing stays on.
            if (_guideManager.ClientBigId > 0 || _guideManager.ServerBigId > 0)
            {
                ProcessGuide();
            }

        }
    }

    /// <summary>
    /// Each call handles one status. Step chains span frames: WaitForTrigger, then the delayed show
    /// with WaitForComplete, then Next, which loads the next row and goes back to WaitForTrigger.
    /// </summary>
    private void ProcessGuide()
    {


        switch (_guideManager.GuideStatus)
        {
            // Parked state used while a delayed action is pending, so later frames do nothing
            // until the delay callback changes the status.
            case EGuideStatus.WaitForGuideCompute:
                break;
            case EGuideStatus.WaitForTrigger:

                Newbee_Guide_Info curGuideInfo = _guideManager.CurGuideInfo;

                switch (curGuideInfo.trigger_type)
                {

                    // Trigger type 0 fires at once; the delay is in milliseconds, so a
                    // trigger_delay of 1500 shows the content after 1.5 seconds.
                    case 0:
                        _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                        // Blocks all input between now and the delayed ShowGuideContent, which
                        // turns this mask off again when it finishes.
                        SetAvoidErrorMaskEnbale(true);

                        _dataManager.DelayDoSomething(delegate()
                        {
                            ShowGuideContent(_guideManager.CurGuideInfo);
                        }, _guideManager.CurGuideInfo.trigger_delay / 1000f);

                        // The status moves to WaitForComplete in this same frame, so completion
                        // checks already run while the content is still waiting to appear.
                        _guideManager.GuideStatus = EGuideStatus.WaitForComplete;

                        break;
                    // Trigger type 1 waits until the group level is at least trigger_value. A step
                    // with complete_type 2 then fires on any screen; any other step also needs
                    // MainWindowUI or PVPUI_ResultUI to be the only open page.
                    case 1:

                        if (_guideManager.CurGuideInfo.trigger_value <= RoleManager.getInstance().GetGroupLv())
                        {

                            if (_guideManager.CurGuideInfo.complete_type == 2)
                            {
                                _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                                SetAvoidErrorMaskEnbale(true);

                                // Clears any click left over from the previous step, so a stale
                                // click cannot complete this step at once.
                                _guideManager.ClickState = EClickState.Reset;

                                _dataManager.DelayDoSomething(delegate()
                                {
                                    ShowGuideContent(_guideManager.CurGuideInfo);
                                }, _guideManager.CurGuideInfo.trigger_delay / 1000f);

                                _guideManager.GuideStatus = EGuideStatus.WaitForComplete;
                            }
							else if (UIPageManager.GetInstance().IsOnlyPageOpenedByName(GameSceneUI.MainWindowUI) ||UIPageManager.GetInstance().IsOnlyPageOpenedByName(GameSceneUI.PVPUI_ResultUI))
                            {

                                _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                                SetAvoidErrorMaskEnbale(true);

                                _guideManager.ClickState = EClickState.Reset;

                                _dataManager.DelayDoSomething(delegate()
                                {
                                    ShowGuideContent(_guideManager.CurGuideInfo);
                                }, _guideManager.CurGuideInfo.trigger_delay / 1000f);

                                _guideManager.GuideStatus = EGuideStatus.WaitForComplete;

                            }
                        }

                        break;
                    // For trigger type 2, trigger_value, not trigger_delay, is the delay in
                    // milliseconds; both branches below do the same work and differ only in their
                    // condition.
                    case 2:

                        if (_guideManager.CurGuideInfo.index == 19
                            && UIPageManager.GetInstance().IsOnlyPageOpenedByName(GameSceneUI.SelectionResultUI))
                        {
                            _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                            SetAvoidErrorMaskEnbale(true);

                            _dataManager.DelayDoSomething(delegate()
                            {
                                ShowGuideContent(_guideManager.CurGuideInfo);
                            }, _guideManager.CurGuideInfo.trigger_value / 1000f);

                            _guideManager.GuideStatus = EGuideStatus.WaitForComplete;
                        }
                        else
                        {
                            _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                            SetAvoidErrorMaskEnbale(true);

                            _dataManager.DelayDoSomething(delegate()
                            {
                                ShowGuideContent(_guideManager.CurGuideInfo);
                            }, _guideManager.CurGuideInfo.trigger_value / 1000f);

                            _guideManager.GuideStatus = EGuideStatus.WaitForComplete;
                        }

                        break;
                    // Trigger type 3 waits until the page whose GameSceneUI value equals
                    // trigger_value is the only one open.
                    case 3:

                        if (UIPageManager.GetInstance().IsOnlyPageOpenedByName((GameSceneUI)_guideManager.CurGuideInfo.trigger_value))
                        {
                            _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                            SetAvoidErrorMaskEnbale(true);

                            _guideManager.ClickState = EClickState.Reset;

                            _dataManager.DelayDoSomething(delegate()
                            {
                                ShowGuideContent(_guideManager.CurGuideInfo);
                            }, _guideManager.CurGuideInfo.trigger_delay / 1000f);

                            _guideManager.GuideStatus = EGuideStatus.WaitForComplete;
                        }

                        break;

                    // Trigger type 4 is handled only for step index 80; any other index under this
                    // type never triggers here, and the guide stays in WaitForTrigger.
                    case 4:

                        switch (_guideManager.CurGuideInfo.index)
                        {

                            case 80:

                                if (UIPageManager.GetInstance().IsOnlyPageOpenedByName(GameSceneUI.CheckPointUI)
                                    && ChapterDataManager.GetInstance().lastSelectBigChapterId == 2)
                                {

                                    // Requires at least 3 + trigger_value chapter records, so a
                                    // trigger_value of 2 needs 5 entries, and the PVP logic flag
                                    // must be off.
                                    if (RoleManager.getInstance().m_ChapterInfor.Count >= 3 + _guideManager.CurGuideInfo.trigger_value
                                        && ChapterDataManager.GetInstance().bLogicInPVPUI == false)
                                    {

                                        _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                                        SetAvoidErrorMaskEnbale(true);

                                        _dataManager.DelayDoSomething(delegate()
                                        {
                                            ShowGuideContent(_guideManager.CurGuideInfo);
                                        }, _guideManager.CurGuideInfo.trigger_delay / 1000f);

                                        _guideManager.GuideStatus = EGuideStatus.WaitForComplete;

                                    }
                                }

                                break;

                        }

                        break;
                }


                break;
            // Completion checks; the step is finished by moving to Next, which does the actual id
            // advance.
            case EGuideStatus.WaitForComplete:

                switch (_guideManager.CurGuideInfo.complete_type)
                {

                    // Complete type 0 waits for HasClick, set by a FullMask tap, by the timer
                    // after the center text finishes, or by HideBattleVideo.
                    case 0:
                        if (_guideManager.ClickState == EClickState.HasClick)
                        {

                            _guideManager.ClickState = EClickState.Reset;

                            HideGuideContent(_guideManager.CurGuideInfo);

                            int _id = _guideManager.ClientBigId;
                            int _step = _guideManager.ClientSmallId;

                            // Key steps report the current big id to the server, so a restart
                            // resumes from this guide.
                            if (_guideManager.CurGuideInfo.is_key_step == 1)
                            {
                                _guideManager.SendSaveCurBigGuideStepPack(_guideManager.ClientBigId);
                            }

                            // The local id is incremented only to detect the end: on the last step
                            // of the last big guide, for example step 3 of 3 in guide
                            // TotalGuideNum, processing stops here, and the shared ids are never
                            // changed.
                            if (_step >= StandardDataScript.GetInstance().GetGuideInfoListByGuideId(_id).Count)
                            {
                                _id++;
                                if (_id > _guideManager.TotalGuideNum)
                                {
                                    _guideManager.IsGuideProcessing = false;
                                    return;
                                }
                            }


                            _guideManager.GuideStatus = EGuideStatus.Next;

                        }
                        break;
                    case 1:
                        // The step completes once the group level reaches complete_value.
                        if (_guideManager.CurGuideInfo.complete_value <= RoleManager.getInstance().GetGroupLv())
                        {

                            HideGuideContent(_guideManager.CurGuideInfo);

                            int id = _guideManager.ClientBigId;
                            int step = _guideManager.ClientSmallId;

                            if (_guideManager.CurGuideInfo.is_key_step == 1)
                            {
                                _guideManager.SendSaveCurBigGuideStepPack(_guideManager.ClientBigId);
                            }

                            if (step >= StandardDataScript.GetInstance().GetGuideInfoListByGuideId(id).Count)
                            {
                                id++;
                                if (id > _guideManager.TotalGuideNum)
                                {
                                    _guideManager.IsGuideProcessing = false;
                                    return;
                                }
                            }


                            _guideManager.GuideStatus = EGuideStatus.Next;
                        }
                        break;
                    // Complete type 2 is timed: complete_value is milliseconds until the step
                    // closes by itself. Parking in WaitForGuideCompute stops later frames from
                    // scheduling the timer again.
                    case 2:
                        _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                        _dataManager.DelayDoSomething(delegate()
                        {
                            HideGuideContent(_guideManager.CurGuideInfo);

                            int guideId = _guideManager.ClientBigId;
                            int guideStep = _guideManager.ClientSmallId;

                            if (_guideManager.CurGuideInfo.is_key_step == 1)
                            {
                                _guideManager.SendSaveCurBigGuideStepPack(_guideManager.ClientBigId);
                            }

                            if (guideStep >= StandardDataScript.GetInstance().GetGuideInfoListByGuideId(guideId).Count)
                            {
                                guideId++;
                                if (guideId > _guideManager.TotalGuideNum)
                                {
                                    _guideManager.IsGuideProcessing = false;
                                    return;
                                }
                            }


                            _guideManager.GuideStatus = EGuideStatus.Next;


                        }, _guideManager.CurGuideInfo.complete_value / 1000f);

                        break;

                    // Complete type 3 never completes from here; some other code has to change the
                    // status.
                    case 3:

                        break;

                }
                break;
            // Advances the shared ids: moves to the next small step, or past the last step to
            // small id 1 of the next big guide. For example, guide 3 has 4 steps and small id 4
            // becomes big id 4 with small id 1.
            case EGuideStatus.Next:
                _guideManager.GuideStatus = EGuideStatus.WaitForGuideCompute;

                if (_guideManager.ClientSmallId >= StandardDataScript.GetInstance().GetGuideInfoListByGuideId(_guideManager.ClientBigId).Count)
                {
                    _guideManager.ClientBigId++;
                    // The server id is advanced in step with the client id, so the zero and
                    // positive checks in UpdateGuideProcess keep seeing matching values.
                    _guideManager.ServerBigId++;
                    if (_guideManager.ClientBigId > _guideManager.TotalGuideNum)
                    {
                        _guideManager.IsGuideProcessing = false;
                        return;
                    }
                    _guideManager.ClientSmallId = 1;
                }
                else
                {
                    _guideManager.ClientSmallId++;
                }

                _guideManager.ClickState = EClickState.Reset;

                // Loads the configuration row for the new pair; later code reads fields from it
                // without a null check.
                _guideManager.CurGuideInfo = StandardDataScript.GetInstance().GetGuideInfoByGuideStepId(_guideManager.ClientBigId, _guideManager.ClientSmallId);

				clickRoleTimes = 0;

				// When guide 10 is entered, the main window is flagged to refresh its button
				// icons.
				if (_guideManager.CurGuideInfo.guide_id == 10) {
					MainWindowManager.GetInstance ().isUpdateMainButtonIconNow = true;
				}

                // A show_type of "0" means the step has no content; staying in Next skips it on
                // the following frame.
                if (_guideManager.CurGuideInfo.show_type == "0")
                {
                    _guideManager.GuideStatus = EGuideStatus.Next;
                }
                else
                {
                    _guideManager.GuideStatus = EGuideStatus.WaitForTrigger;
                }
                break;

        }



    }

    /// <summary>
    /// Shows each effect listed in show_type, separated by '|'; for example "2|3" opens the dialog
    /// and then cuts the mask hole with the arrow. Codes that are not recognized are ignored.
    /// </summary>
    private void ShowGuideContent(Newbee_Guide_Info info)
    {

        string[] cascadeEventArr = PublicFunction.GetInstance().GetSplitStr(info.show_type, '|');

        int eventCount = cascadeEventArr.Length;

        if (eventCount <= 0)
        {

            Debug.Log("No New Guide Content to Show!");
            return;
        }


        for (int index = 0; index < cascadeEventArr.Length; index++)
        {

            switch (cascadeEventArr[index])
            {

                case "1":
                    ShowBlockUI(new Rect(0, 0, 0, 0));
                    ShowCenterText(info.center_text);
                    break;
                case "2":

                    // Only step 84 gives the dialog a format argument; every other step shows
                    // guider_text as it is.
                    if (_guideManager.CurGuideInfo.index != 84)
                    {
                        ShowBlockUI(new Rect(0, 0, 0, 0));
                        ShowPromptDialog(info.guider_text);

                        break;
                    }

                    int maxQuality = 0;
                    short maxQualityPos = 0;

                    // Finds the in-team player of strictly highest quality, so the first player
                    // found wins a tie; that player's position is then used to look the player up
                    // again.
                    foreach (PlayerInfo player in RoleManager.getInstance().GetInTeamPlayerInfos())
                    {
						PlayerInfoBase playerinfo  = StandardDataScript.GetInstance ().GetPlayerBaseInfoByID(player.PlayerModelID);
                        if (playerinfo.quality > maxQuality)
                        {
                            maxQuality = playerinfo.quality;
                            maxQualityPos = playerinfo.position;
                        }
                    }

					PlayerInfoBase maxQualityPlayerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(RoleManager.getInstance().GetTeamPlayerInfoByPos(maxQualityPos).PlayerModelID);

                    ShowBlockUI(new Rect(0, 0, 0, 0));

                    // Colors the name by quality, where quality 1 uses index 0 of
                    // QualityColorArray, and "[-]" closes the color tag.
                    string[] paramArr = new string[] { UnityHelp.QualityColorArray[maxQualityPlayerInfo.quality - 1] + maxQualityPlayerInfo.player_name + "[-]" };
                    ShowPromptDialog(info.guider_text, paramArr);

                    break;
                case "3":
					// 这里有硬编码 加的id
                    switch (_guideManager.CurGuideInfo.index)
                    {

                        // Step 25 places the hole over the slot of the first role not in the team:
                        // slot positions 1..5 index these arrays, so position 3 gives (-79,
                        // -146.5). The size still comes from the config row.
                        case 25:
						// 这个数组的作用写在RoleScreen里面
                            float[] x_arr = new float[5] { -531, -302, -79, 148, 376 };


                            float[] y_arr = new float[5] { -95, -120, -146.5f, -120, -95 };


                            foreach (TeamPlayerInfo teamPlayerInfo in RoleManager.getInstance().m_AllRole)
                            {

                                if (teamPlayerInfo.bInTeam == false)
                                {
									PlayerInfoBase playerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(teamPlayerInfo.player.PlayerModelID);
                                    // The chosen position is saved on the shared manager, where it
                                    // stays available after this step.
                                    _guideManager.CreateSelectRolePos = playerInfo.position;
                                    break;
                                }
                            }
                            

                            string[] click_zone_position = PublicFunction.GetInstance().GetSplitStr(info.click_zone_position, ',');
                            string[] click_zone_size = PublicFunction.GetInstance().GetSplitStr(info.click_zone_size, ',');

                            Rect clickableZoneAction = new Rect(x_arr[_guideManager.CreateSelectRolePos - 1], y_arr[_guideManager.CreateSelectRolePos - 1],
                                Convert.ToSingle(click_zone_size[0]), Convert.ToSingle(click_zone_size[1]));

                            ShowBlockUI(clickableZoneAction);
                            ShowArrow(clickableZoneAction, (EArrowDirection)_guideManager.CurGuideInfo.arrow_direction);

                            break;
                        // Step 84 takes x from the config and y from offset_array by the
                        // highest-quality player's position; position 1 gives y 237.
                        case 84:

                            float[] offset_array = new float[5] { 237, 130, 17, -92, -204 };

                            int maxQualitys = 0;
                            short maxQualityPoss = 0;

                            foreach (PlayerInfo player in RoleManager.getInstance().GetInTeamPlayerInfos())
                            {
								PlayerInfoBase playerinfo  = StandardDataScript.GetInstance ().GetPlayerBaseInfoByID(player.PlayerModelID);
                                if (playerinfo.quality > maxQualitys)
                                {
                                    maxQualitys = playerinfo.quality;
                                    maxQualityPoss = playerinfo.position;
                                }
                            }

                            string[] click_zone_positions = PublicFunction.GetInstance().GetSplitStr(info.click_zone_position, ',');
                            string[] click_zone_sizes = PublicFunction.GetInstance().GetSplitStr(info.click_zone_size, ',');

							Rect clickableZoneActions = new Rect(Convert.ToSingle(click_zone_positions[0]), offset_array[maxQualityPoss - 1],
                                Convert.ToSingle(click_zone_sizes[0]), Convert.ToSingle(click_zone_sizes[1]));

                            ShowBlockUI(clickableZoneActions);
                            ShowArrow(clickableZoneActions, (EArrowDirection)_guideManager.CurGuideInfo.arrow_direction);

                            break;
                        default:

                            // Default: click_zone_position is "x,y" and click_zone_size is "w,h",
                            // read as floats in 568-wide design units. A missing field throws at
                            // the index access.
                            string[] click_zone_position1 = PublicFunction.GetInstance().GetSplitStr(info.click_zone_position, ',');
                            string[] click_zone_size1 = PublicFunction.GetInstance().GetSplitStr(info.click_zone_size, ',');

                            Rect clickableZone = new Rect(Convert.ToSingle(click_zone_position1[0]), Convert.ToSingle(click_zone_position1[1]),
                                Convert.ToSingle(click_zone_size1[0]), Convert.ToSingle(click_zone_size1[1]));

                            ShowBlockUI(clickableZone);
                            ShowArrow(clickableZone, (EArrowDirection)_guideManager.CurGuideInfo.arrow_direction);

                            break;

                    }

                    break;

                case "4":
                    ShowBattleVideo();
                    break;


            }

        }


        // Lifts the error mask only after all effects are built; an exception above leaves it up
        // and blocks input.
        SetAvoidErrorMaskEnbale(false);
    }

    /// <summary>
    /// Undoes ShowGuideContent for the same show_type codes. For code "3" the rectangle is parsed,
    /// but only the mask and the arrow are hidden.
    /// </summary>
    private void HideGuideContent(Newbee_Guide_Info info)
    {


        string[] cascadeEventArr = PublicFunction.GetInstance().GetSplitStr(info.show_type, '|');

        int eventCount = cascadeEventArr.Length;
        if (eventCount <= 0)
        {

            Debug.Log("No New Guide Content to Hide!");
            return;
        }


        for (int index = 0; index < cascadeEventArr.Length; index++)
        {
            switch (cascadeEventArr[index])
            {

                case "1":
                    HideBlockUI();
                    HideCenterText();
                    break;
                case "2":
                    HideBlockUI();
                    HidePromptDialog();
                    break;
                case "3":

                    string[] click_zone_position = PublicFunction.GetInstance().GetSplitStr(info.click_zone_position, ',');
                    string[] click_zone_size = PublicFunction.GetInstance().GetSplitStr(info.click_zone_size, ',');

                    Rect clickableZone = new Rect(Convert.ToSingle(click_zone_position[0]), Convert.ToSingle(click_zone_position[1]),
                                                Convert.ToSingle(click_zone_size[0]), Convert.ToSingle(click_zone_size[1]));

                    HideBlockUI();
                    HideArrow();

                    break;
                case "4":
                    HideBattleVideo();
                    break;

            }

        }

    }

    #region BlockUI

    /// <summary>
    /// A zero width or height means a tap anywhere: the full mask is shown and the strips are
    /// hidden. Otherwise the four strips block everything except the hole and the full mask is
    /// turned off.
    /// </summary>
    private void ShowBlockUI(Rect clickableZone)
    {

        //clickableZone has no width and height,don't block any graph ,but show a white full transparent mask 
        if (clickableZone.width == 0 || clickableZone.height == 0)
        {
            fullMask.gameObject.SetActive(true);

            for (int index = 0; index < 4; index++)
            {

                maskAreas[index].gameObject.SetActive(false);
            }
            clickZone_show.gameObject.SetActive(false);

        }
        //clickable zone is normal ,show [clickableZone_show] ,and black mask
        else
        {

            // Only x is scaled from the 568-wide design space: at a ScreenWidth of 2000, an x of
            // 284 becomes 284/568*1000 = 500. y, width and height are used unscaled.
            clickableZone = new Rect((clickableZone.x / 568f) * GlobalSetting.ScreenWidth * 0.5f, clickableZone.y, clickableZone.width, clickableZone.height);

            if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1778)
            {
                xOffset = 0;
            }
            else
            {
                string offsetX;

                if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1667)
                {
                    // Only the first comma-separated field of the offset string is read, as an x
                    // shift in screen units.
                    offsetX = PublicFunction.GetInstance().GetSplitStr(_guideManager.CurGuideInfo.offset_android_big, ',')[0];
                    xOffset = Convert.ToSingle(offsetX);
                }
                else if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1600)
                {

                    offsetX = PublicFunction.GetInstance().GetSplitStr(_guideManager.CurGuideInfo.offset_android_small, ',')[0];
                    xOffset = Convert.ToSingle(offsetX);
                }
                else if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1500)
                {
                    offsetX = PublicFunction.GetInstance().GetSplitStr(_guideManager.CurGuideInfo.offset_iphone4, ',')[0];
                    xOffset = Convert.ToSingle(offsetX);
                }
                else
                {
                    offsetX = PublicFunction.GetInstance().GetSplitStr(_guideManager.CurGuideInfo.offset_pad, ',')[0];
                    xOffset = Convert.ToSingle(offsetX);

                }
            }

            clickableZone.x += xOffset;


            Rect[] areaCoordinates = CalculateCoordinates(clickableZone, GlobalSetting.ScreenWidth, GlobalSetting.ScreenHeight);

            for (int index = 0; index < 4; index++)
            {

                Transform _area = maskAreas[index];
                UISprite areaSprite = _area.GetComponent<UISprite>();
                // Sprite sizes round up to cover every pixel, while the colliders below truncate,
                // so a collider can be up to one unit smaller than its strip.
                areaSprite.width = (int)Math.Ceiling(areaCoordinates[index].width);
                areaSprite.height = (int)Math.Ceiling(areaCoordinates[index].height);
                // Nearly invisible but still active, so the colliders keep blocking taps outside
                // the hole.
                areaSprite.alpha = 0.01f;
                _area.transform.localPosition = new Vector3(areaCoordinates[index].xMin,
                                                            areaCoordinates[index].yMin, 0);

                BoxCollider areaGrabHandle = _area.gameObject.GetComponent<BoxCollider>();
                areaGrabHandle.size = new Vector3((int)areaCoordinates[index].width, (int)areaCoordinates[index].height, 0);
                // The strips are anchored at their top-left corner, so the collider center sits
                // half a width right and half a height down (negative y).
                areaGrabHandle.center = new Vector3((int)areaCoordinates[index].width * 0.5f, -(int)areaCoordinates[index].height * 0.5f);

                _area.gameObject.SetActive(true);
            }


            UISprite _clickZoneSprite = clickZone_show.GetComponent<UISprite>();
            // The highlight frame extends 21 units past each edge of the hole: 42 wider and
            // taller, shifted 21 left and 21 up.
            _clickZoneSprite.width = (int)clickableZone.width + 42;
            _clickZoneSprite.height = (int)clickableZone.height + 42;
            clickZone_show.transform.localPosition = new Vector3(clickableZone.x - 21,
                                                                    clickableZone.y + 21, 0);
            clickZone_show.GetComponent<UISprite>().alpha = 1f;

            TweenAlpha tweenAlpha = clickZone_show.GetComponent<TweenAlpha>();
            tweenAlpha.enabled = false;

            TweenScale _scaleTween = clickZone_show.GetComponent<TweenScale>();
            _scaleTween.delay = 0.2f;
            _scaleTween.duration = 0.3f;
            _scaleTween.ResetToBeginning();
            _scaleTween.PlayForward();
            // When the scale-in ends, OnClickScaleTweenFinished starts the alpha pulse.
            EventDelegate.Add(_scaleTween.onFinished, new EventDelegate.Callback(OnClickScaleTweenFinished));

            clickZone_show.gameObject.SetActive(true);


            fullMask.gameObject.SetActive(false);

        }


    }

    // clickableZone is an rect which is descibed in 568x320 screen coords
    // so need to use [ rectWidth/568f * ScreenWith * 0.5f is correct coords value ] to adaper device resolution "ScreenWith"
    private Rect[] CalculateCoordinates(Rect clickableZone, float ScreenWidth, float ScreenHeight)
    {


        Rect[] areaCoordinate = new Rect[4];

        // Coordinates are centered on the screen with y pointing up, and the hole's yMin is its
        // top edge. On a 1136x640 screen with a hole at (100,50) of size 200x100, the strips are:
        // top (-568,320,1136,270), bottom (-568,-50,1136,270), left (-568,50,668,100) and right
        // (300,50,268,100).
        Rect _area = new Rect(-ScreenWidth * 0.5f, ScreenHeight * 0.5f,
                                ScreenWidth, ScreenHeight * 0.5f - clickableZone.yMin);
        areaCoordinate[0] = _area;


        // The bottom strip starts at the hole's lower edge and runs down to -ScreenHeight/2.
        _area = new Rect(-ScreenWidth * 0.5f, clickableZone.yMin - clickableZone.height,
                                    ScreenWidth, ScreenHeight * 0.5f + clickableZone.yMin - clickableZone.height);
        areaCoordinate[1] = _area;

        // The left and right strips are only as tall as the hole and fill the sides between the
        // top and bottom strips.
        _area = new Rect(-ScreenWidth * 0.5f, clickableZone.yMin,
                                        ScreenWidth * 0.5f + clickableZone.xMin, clickableZone.height);
        areaCoordinate[2] = _area;

        _area = new Rect(clickableZone.xMin + clickableZone.width, clickableZone.yMin,
                                        ScreenWidth * 0.5f - clickableZone.xMin - clickableZone.width, clickableZone.height);
        areaCoordinate[3] = _area;





        return areaCoordinate;

    }

    /// <summary>
    /// Called through the scale tween's onFinished. It sets alpha back to 1 and starts the 0.8
    /// second alpha tween, whose play style is set on the component.
    /// </summary>
    private void OnClickScaleTweenFinished()
    {
        UISprite _clickZoneSprite = clickZone_show.GetComponent<UISprite>();
        _clickZoneSprite.alpha = 1;
        TweenAlpha tweenAlpha = clickZone_show.GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;
        tweenAlpha.delay = 0f;
        tweenAlpha.duration = 0.8f;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }

    private void HideBlockUI()
    {

        fullMask.gameObject.SetActive(false);
        for (int index = 0; index < 4; index++)
        {

            maskAreas[index].gameObject.SetActive(false);
        }
        clickZone_show.gameObject.SetActive(false);
    }

    #endregion

    #region Arrow
    /// <summary>
    /// Applies the same x scaling and resolution offset as ShowBlockUI, so the arrow lines up with
    /// the hole that ShowBlockUI cut.
    /// </summary>
    private void ShowArrow(Rect clickableZone, EArrowDirection direction)
    {

        clickableZone = new Rect((clickableZone.x / 568f) * GlobalSetting.ScreenWidth * 0.5f, clickableZone.y, clickableZone.width, clickableZone.height);

        if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1778)
        {
            xOffset = 0;
        }
        else
        {
            string offsetX;

            if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1667)
            {
                offsetX = PublicFunction.GetInstance().GetSplitStr(_guideManager.CurGuideInfo.offset_android_big, ',')[0];
                xOffset = Convert.ToSingle(offsetX);
            }
            else if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1600)
            {

                offsetX = PublicFunction.GetInstance().GetSplitStr(_guideManager.CurGuideInfo.offset_android_small, ',')[0];
                xOffset = Convert.ToSingle(offsetX);
            }
            else if (GlobalSetting.deviceResolutionType == GlobalSetting.DeviceResolutionType.Resolution1500)
            {
                offsetX = PublicFunction.GetInstance().GetSplitStr(_guideManager.CurGuideInfo.offset_iphone4, ',')[0];
                xOffset = Convert.ToSingle(offsetX);
            }
            else
            {
                offsetX = PublicFunction.GetInstance().GetSplitStr(_guideManager.CurGuideInfo.offset_pad, ',')[0];
                xOffset = Convert.ToSingle(offsetX);

            }
        }

        clickableZone.x += xOffset;

        arrow.gameObject.SetActive(true);

        // fix arrow direction
        UISprite _arrowSprite = arrow.GetComponent<UISprite>();

        int arrowWidth = _arrowSprite.width;
        int arrowHeight = _arrowSprite.height;

        targetArrowPos = Vector3.zero;

        switch (direction)
        {

            // Each direction rotates the sprite and puts its center just outside that corner,
            // pulled 20 units toward the hole. For LeftTop with xMin 100, yMin 50 and an 80x80
            // arrow: (100-40+20, 50+40-20) = (80, 70).
            case EArrowDirection.LeftTop:

                arrow.transform.eulerAngles = new Vector3(0, 0, 270);
                targetArrowPos = new Vector3(clickableZone.xMin - arrowWidth * 0.5f + 20
                                                , clickableZone.yMin + arrowHeight * 0.5f - 20, 0);
                break;
            case EArrowDirection.RightTop:

                arrow.transform.eulerAngles = new Vector3(0, 0, 180);
                targetArrowPos = new Vector3(clickableZone.xMax + arrowWidth * 0.5f - 20
                                                , clickableZone.yMin + arrowHeight * 0.5f - 20, 0);
                break;
            case EArrowDirection.LeftBottom:

                // Bottom corners are measured from yMin minus the height, because yMin is the top
                // edge.
                arrow.transform.eulerAngles = Vector3.zero;
                targetArrowPos = new Vector3(clickableZone.xMin - arrowWidth * 0.5f + 20
                                , clickableZone.yMin - arrowHeight * 0.5f - clickableZone.height + 20, 0);
                break;
            case EArrowDirection.RightBottom:

                arrow.transform.eulerAngles = new Vector3(0, 0, 90);
                targetArrowPos = new Vector3(clickableZone.xMax + arrowWidth * 0.5f - 20
                                , clickableZone.yMin - arrowHeight * 0.5f - clickableZone.height + 20, 0);
                break;

        }

        // iTween glides the arrow in local space for 0.5s after a 0.5s delay, then calls
        // OnArrowMoveComplete on this object with the direction as its argument.
        Hashtable rota = new Hashtable();
        rota.Add("position", targetArrowPos);
        rota.Add("time", 0.5f);
        rota.Add("delay", 0.5f);
        rota.Add("islocal", true);
        rota.Add("easetype", iTween.EaseType.easeInOutSine);
        rota.Add("oncomplete", "OnArrowMoveComplete");
        rota.Add("oncompleteparams", direction);

        rota.Add("oncompletetarget", this.gameObject);



        iTween.MoveTo(arrow.gameObject, rota);

        Debug.Log("targetArrowPos" + targetArrowPos);
    }

    /// <summary>
    /// Starts an endless ping-pong bob from targetArrowPos, 20 units diagonally toward the hole and
    /// back; the direction chooses the signs.
    /// </summary>
    private void OnArrowMoveComplete(EArrowDirection direction)
    {

        TweenPosition arrowTween = arrow.GetComponent<TweenPosition>();
        // bugfix, sometimes ,player will be kick out of game when guide "arrow  move", this  maybe caused by no ‘tween’ component found on  arrow gameobject.
        if (arrowTween == null)
        {
            // Adds a TweenPosition when the arrow has none, so the bob can always run.
            arrowTween = arrow.gameObject.AddComponent<TweenPosition>();
        }

        arrowTween.duration = 0.8f;
        arrowTween.delay = 0.2f;
        arrowTween.style = UITweener.Style.PingPong;
        arrowTween.method = UITweener.Method.EaseInOut;

        // This local 20 hides the field of the same name.
        int arrowPadding = 20;

        switch (direction)
        {

            case EArrowDirection.LeftTop:
                arrowTween.from = targetArrowPos;
                arrowTween.to = new Vector3(targetArrowPos.x + arrowPadding, targetArrowPos.y - arrowPadding, 0);
                break;
            case EArrowDirection.RightTop:
                arrowTween.from = targetArrowPos;
                arrowTween.to = new Vector3(targetArrowPos.x - arrowPadding, targetArrowPos.y - arrowPadding, 0);
                break;
            case EArrowDirection.LeftBottom:
                arrowTween.from = targetArrowPos;
                arrowTween.to = new Vector3(targetArrowPos.x + arrowPadding, targetArrowPos.y + arrowPadding, 0);
                break;
            case EArrowDirection.RightBottom:
                arrowTween.from = targetArrowPos;
                arrowTween.to = new Vector3(targetArrowPos.x - arrowPadding, targetArrowPos.y + arrowPadding, 0);
                break;
        }

        arrowTween.ResetToBeginning();
        arrowTween.PlayForward();
    }

    private void HideArrow()
    {

        arrow.gameObject.SetActive(false);

    }

    #endregion

    #region PromptDialog
    /// <summary>
    /// 显示操作说明界面
    /// </summary>

    /// <param name="guiderText">操作说明文字</param>
    private void ShowPromptDialog(string guiderText, string[] paramArr = null)
    {
        // The dialog is reused across steps: only its text and effects are reset here.
        if (!dialogUI.gameObject.activeSelf)
        {
            dialogUI.gameObject.SetActive(true);
        }

        if (paramArr != null && paramArr.Length > 0)
        {
            // RemoveZero runs before formatting, so the placeholders such as {0} in the cleaned
            // text are filled from paramArr.
            guiderText = String.Format(PublicFunction.GetInstance().RemoveZero(guiderText), paramArr);
        }


        // Wraps the text in a black color tag closed by "[-]".
        guiderText = "[000000]" + guiderText + "[-]";
        // Dims the full mask to alpha 0.47 behind the dialog.
        fullMask.GetComponent<UISprite>().alpha = 0.47f;
        UILabel _guideLabel = dialogUI.FindChild("DialogBg/Label").GetComponent<UILabel>();
        TypewriterEffect typewriter = dialogUI.FindChild("DialogBg/Label").GetComponent<TypewriterEffect>();
        // Turning the typewriter off and on again restarts the typing effect for the new text.
        typewriter.enabled = false;
        typewriter.isBreakLineDelay = false;
        // The continue sprite stays hidden until typing ends, when OnDialogComplete shows it.
        dialogUI.FindChild("DialogBg/Sprite").gameObject.SetActive(false);
        _guideLabel.text = PublicFunction.GetInstance().RemoveZero(guiderText);
        typewriter.enabled = true;
        // A handler is added on every call and never removed here.
        typewriter.OnTypeWriterFXComplete += OnDialogComplete;
    }

    private void OnDialogComplete()
    {
        dialogUI.FindChild("DialogBg/Sprite").gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏操作说明界面
    /// </summary>
    private void HidePromptDialog()
    {
        dialogUI.gameObject.SetActive(false);
    }

    #endregion

    #region center text
    /// <summary>
    /// Center text uses a fully opaque full mask, unlike the dialog's 0.47.
    /// </summary>
    private void ShowCenterText(string textContent)
    {
        fullMask.GetComponent<UISprite>().alpha = 1.0f;
        if (!centerLabelObject.gameObject.activeSelf)
        {
            centerLabelObject.gameObject.SetActive(true);
        }

        UILabel _centerTextLabel = centerLabelObject.GetComponent<UILabel>();
        _centerTextLabel.text = PublicFunction.GetInstance().RemoveZero(textContent);

        TypewriterEffect typewriter = centerLabelObject.GetComponent<TypewriterEffect>();
        // When typing finishes, OnCenterTextComplete starts the auto-advance timer.
        typewriter.OnTypeWriterFXComplete += OnCenterTextComplete;

    }

    /// <summary>
    /// Two seconds after the text finishes typing, a click is faked, which completes complete_type
    /// 0 steps without any input.
    /// </summary>
    private void OnCenterTextComplete()
    {
        _dataManager.DelayDoSomething(delegate()
        {
            _guideManager.ClickState = EClickState.HasClick;
        }, 2f);

    }


    private void HideCenterText()
    {

        centerLabelObject.gameObject.SetActive(false);


    }

    #endregion

    #region battle video

    private void ShowBattleVideo()
    {

    }

    /// <summary>
    /// Flags the battle video as over and fakes a click, so hiding this content also completes a
    /// click-based step.
    /// </summary>
    private void HideBattleVideo()
    {

        LoginDataManager.getInstance().bBattleVideoOver = true;
        _guideManager.ClickState = EClickState.HasClick;

    }

    #endregion
    #endregion
    #region button
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);

        switch (btnName)
        {

            // A tap on the full mask is the usual way to complete a complete_type 0 step.
            case "FullMask":

                _guideManager.ClickState = EClickState.HasClick;

                break;
            case "RoleImage":

                // Random.Range with int bounds excludes the maximum, so this picks tips 28000 to
                // 28011.
                int index = UnityEngine.Random.Range(0, 12);
                ShowPromptDialog(UnityHelp.GetTipsStringById((short)(28000 + index)));

                clickRoleTimes += 1;
                // After every 10 taps on the role image the counter resets; once the server id is
                // at least 5, the 10th tap also opens the skip prompt with message tag 1.
                if (clickRoleTimes >= 10)
                {

                    if (GuideDataManager.GetInstance().ServerBigId >= 5)
                    {
                        UnityHelp.ShowPromptBoxByMsg(this, 1, UnityHelp.GetTipsStringById(1033), null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE
                                                                              , -1, -1, UnityHelp.GetTipsStringById(1034), UnityHelp.GetTipsStringById(11001), UnityHelp.GetTipsStringById(22032));
                    }
                    clickRoleTimes = 0;
                }

                break;
        }
    }
    #endregion


    #region prompt  box  logic

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        base.PromptBoxResponse(msgTag, resultTag);

        switch (msgTag)
        {

            // Tag 1 is the skip prompt opened from ButtonClick; any reply but DETERMINE does
            // nothing.
            case 1:

                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:

                        // Zeroing both ids makes the next UpdateGuideProcess end the guide; the
                        // Next status set below is never processed.
                        _guideManager.ServerBigId = 0;
                        _guideManager.ClientBigId = 0;

                        // Saves TotalGuideNum to the server, so the guide counts as finished on
                        // later sessions.
                        _guideManager.SendSaveCurBigGuideStepPack(_guideManager.TotalGuideNum);

                        HideBlockUI();
                        HidePromptDialog();
                        HideArrow();

                        _guideManager.GuideStatus = EGuideStatus.Next;

                        break;
                }

                break;
        }

    }
    #endregion

    // if there is some error,can't finish all guide step , user will be blocked
    private void SetAvoidErrorMaskEnbale(bool enbale)
    {
        fullMask_avoidError.gameObject.SetActive(enbale);
    }


}
