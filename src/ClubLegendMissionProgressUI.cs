/*
 * Shows the full-screen legend mission map with its markers, the challenge count and a countdown.
 * Show builds the UI and registers the page. If no selected mission is known yet (id 0), it blocks
 * input and asks the club data manager for passed-mission info. Update then polls that manager's
 * reply flag, closes the block layer and builds the center info, count and markers. Update also
 * watches the role manager's refresh flag to redraw the counters. A one-second repeating invoke
 * drives the countdown, and button handlers open other pages or animate the rule board. Hide
 * unregisters, stops the ticker and destroys the page.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ClubLegendMissionProgressUI : UIRootControl {

    private DataManager commonDataManager;

    private ClubDataManager clubDataManager;

    private GameObject GO_ChallengeTimes;

    /// <summary>
    /// Last drawn challenge count; 0 means nothing drawn yet, and UpdateMoneyInfo then skips its
    /// change animation.
    /// </summary>
    private uint lasttimes = 0;

    /// <summary>
    /// Fixed prefix built by UpdateCenterInfo; the ticker appends the countdown to it each second.
    /// </summary>
    private string myTimesAndRestTimeString;
    private uint myRestChallengeTime;

    private Transform mapInstance;
    private Transform MissionPrefab;
    private List<Transform> missionItemInstanceList;
    private Transform ruleBoardTransform;

    /// <summary>
    /// InitUI must run first, since the map update and the branches below use the fields it fills.
    /// </summary>
    public void Show(object param = null) {

        InitUI();
        gameObject.SetActive(true);
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ClubLegendMissionProgressUI);
        UpdateMapsByMapId(1);

        // A nonzero selected id means the passed-mission data is already there, so the page builds
        // at once. Otherwise it waits for the reply handled in Update.
        if (clubDataManager.clubLegend_curSelectMissionId != 0) {
            UpdateCenterInfo();
            UpdateMoneyInfo();
            StartCoroutine(CreateMissionsByMapId(1));
        }
        else {
            // This block layer is closed in Update once bClubLegendPassedMissionInfoMsgReturn is
            // set.
            commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
            clubDataManager.RequestClubLegendPassedMissionInfo();
        }
    }

    private void InitUI() {

        clubDataManager = ClubDataManager.GetInstance();

        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        transform.FindChild("header/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2272);

        GO_ChallengeTimes = transform.FindChild("header/MoneyInfo/PayUI_times").gameObject;

        Transform center = transform.FindChild("Center");

        // Only the club manager, whose guid matches the current team id, sees the mission-select
        // button.
        if ((long)clubDataManager.GetMyClubInfo().club_manager_guid == RoleManager.getInstance().GetCurTeamID()) {
            center.FindChild("Btn_SelectMission").gameObject.SetActive(true);
            center.FindChild("Btn_SelectMission/Label").GetComponent<UILabel>().text
                = "[000000]" + UnityHelp.GetTipsStringById(2357) + "[-]";
        }
        else {
            center.FindChild("Btn_SelectMission").gameObject.SetActive(false);
        }

        center.FindChild("Btn_RuleDesc/Label").GetComponent<UILabel>().text
            = "[000000]" + UnityHelp.GetTipsStringById(2142) + "[-]";

        mapInstance = center.FindChild("Map");
        MissionPrefab = transform.FindChild("MissionPrefab");

        // The fit-screen scale is read as a three-element array for x, y and z.
        float[] scale = UnityHelp.GetFitScreenScale();
        center.localScale = new Vector3(scale[0], scale[1], scale[2]);

        ruleBoardTransform = center.FindChild("Rule");
    }

    public void Hide() {

        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ClubLegendMissionProgressUI);

        // Stops the countdown ticker before the page is deactivated and destroyed.
        CancelInvoke("TickerTimeString");
        gameObject.SetActive(false);
        GameObject.Destroy(gameObject);
    }

    private void UpdateMapsByMapId(uint mapId) {

        // Resets the map transform, then loads the sprite named from the id, for example "map_1"
        // for mapId 1.
        mapInstance.localScale = Vector3.one;
        mapInstance.localPosition = Vector3.zero;
        mapInstance.gameObject.SetActive(true);
        AssetsManager.GetInstance().SetUIAtlas(mapInstance.GetComponent<UISprite>(),
            "ClubLegendBgUIAtlas", "map_" + mapId, true);
    }

    private void UpdateCenterInfo() {

        // Builds an NGUI colour-tagged prefix: the remaining challenge count over the selected
        // mission's challenge_times, then a second label. It ends with an open green tag that the
        // ticker closes with "[-]".
        this.myTimesAndRestTimeString = UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(23000) + @"[-]  " + 
            UnityHelp.COLORString_Green + RoleManager.getInstance().ClubLegendRestChallengeTiems + "/"
            + StandardDataScript.GetInstance().GetClubLegendInfoByMissionId(clubDataManager.clubLegend_curSelectMissionId).challenge_times + "[-]   " +
            UnityHelp.COLORString_DarkYellow + UnityHelp.GetTipsStringById(2356)
            + "[-]" + UnityHelp.COLORString_Green + "  ";

        // The game time is treated as seconds since 1970, and only its time of day is used. No
        // time zone is applied, so the day boundary is that of the clock value itself.
        int curTime = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);

        System.DateTime startTime = new System.DateTime(1970, 1, 1);
        startTime = startTime.AddSeconds(curTime);

        int rHour = startTime.Hour;
        int rMinute = startTime.Minute;
        int rSecond = startTime.Second;

        int resultTime = rHour * 60 * 60 + rMinute * 60 + rSecond;

        // Seconds left until the next midnight. Example: 22:30:00 gives resultTime 81000, so 86400
        // - 81000 = 5400.
        this.myRestChallengeTime = (uint)(24 * 60 * 60 - resultTime);

        // Cancelling first keeps repeated refreshes from stacking tickers; a zero delay draws the
        // first value at once.
        CancelInvoke("TickerTimeString");
        InvokeRepeating("TickerTimeString", 0, 1);
    }

    /// <summary>
    /// Writes the current countdown, then counts down one second for the next call.
    /// </summary>
    private void TickerTimeString() {

        transform.FindChild("Center/MissionTimeInfo/Label").GetComponent<UILabel>().text
                    = this.myTimesAndRestTimeString + PublicFunction.GetInstance().FormatTimeString(myRestChallengeTime) + "[-]";

        this.myRestChallengeTime--;
    }

    /// <summary>
    /// Does all its work in one frame before its single yield. It clears any earlier markers:
    /// DetachChildren detaches every child of the map, then each listed marker is destroyed.
    /// </summary>
    IEnumerator CreateMissionsByMapId(uint mapId) {

        if (null != this.missionItemInstanceList && this.missionItemInstanceList.Count > 0) {
            mapInstance.DetachChildren();
            foreach (Transform go in this.missionItemInstanceList) {
                GameObject.Destroy(go.gameObject);
            }
            this.missionItemInstanceList = null;
        }

        this.missionItemInstanceList = new List<Transform>();

        List<guild_legend_info> guildLegendInfoList = StandardDataScript.GetInstance().GetClubLegendInfoList();

        for (int i = 0; i < guildLegendInfoList.Count; i++) {

            // Each marker takes its position from clubLegendMissionPosList at the same index. That
            // list needs at least as many entries as there are missions.
            Transform missionInstance = GameObject.Instantiate(MissionPrefab) as Transform;
            missionInstance.parent = mapInstance;
            // The "MissionItem" name is what ButtonClick matches to open the challenge page.
            missionInstance.name = "MissionItem";
            missionInstance.localScale = Vector3.one;
            missionInstance.localPosition = this.clubDataManager.clubLegendMissionPosList[i];
            missionInstance.gameObject.SetActive(true);

            // Called after SetActive(true), so the marker's Awake has cached its widgets.
            missionInstance.GetComponent<ClubLegendMissionItem>().SetItemInfo(guildLegendInfoList[i].challenge_game_id);

            this.missionItemInstanceList.Add(missionInstance);
        }

        yield return null;
    }

    void Update() {

        // The club data manager raises this flag when the reply arrives; clearing it here handles
        // the reply once.
        if (this.clubDataManager.bClubLegendPassedMissionInfoMsgReturn) {
            this.clubDataManager.bClubLegendPassedMissionInfoMsgReturn = false;

            this.commonDataManager.CloseBlocklayer();

            UpdateCenterInfo();
            UpdateMoneyInfo();
            StartCoroutine(CreateMissionsByMapId(1));
        }

        // The role manager raises this flag when player data changes; it is cleared so the
        // counters redraw once per change.
        if (RoleManager.getInstance().isRefreshPlayerInfo == true) {
            RoleManager.getInstance().isRefreshPlayerInfo = false;

            UpdateCenterInfo();
            UpdateMoneyInfo();
        }
    }

    public override void ButtonClick(string btnName) {
        base.ButtonClick(btnName);
        switch (btnName) {
            case "Btn_Close":

                this.Hide();
                break;
            case "Btn_SelectMission":

                commonDataManager.OpenFunctionUI("ClubLegendMissionSelectUI", null);
                break;
            case "Btn_RuleDesc":
                // The rule text is filled before the board scales in, and the mask's alpha is set
                // only once the animation ends.
                UISprite ruleMask = ruleBoardTransform.FindChild("Mask_Rule").GetComponent<UISprite>();

                InitRuleDesc();
                EventDelegate.Callback callback = () => 
                {
                    ruleMask.alpha = 0.95f;
                };

                UnityHelp.PlayWindowScaleInAniamtion(ruleBoardTransform.gameObject, callback, ruleMask, UnityHelp.GetFitScreenScale(),2);
                break;
            case "Btn_Add_times":

                commonDataManager.OpenFunctionUI("BuyClubLegendTimesUI", null);

                break;

            // The mask and the close button share one path: scale out, then deactivate the board.
            case "Mask_Rule":
            case "Bt_CloseRule":

                EventDelegate.Callback closeCallback = () =>
                {
                    ruleBoardTransform.gameObject.SetActive(false);
                };

                UnityHelp.PlayWindowScaleOutAnimation(ruleBoardTransform.gameObject , closeCallback , ruleBoardTransform.FindChild("Mask_Rule").GetComponent<UISprite>());

                break;
        }
    }

    public override void ButtonClick(string btnName, GameObject gameobjcet) {
        base.ButtonClick(btnName, gameobjcet);
        switch (btnName) {
            case "MissionItem":

                // The clicked marker carries its mission id to the challenge page, whatever its
                // status.
                ClubLegendMissionItem _item = gameobjcet.GetComponent<ClubLegendMissionItem>();
                commonDataManager.OpenFunctionUI("ClubLegendMissionChallengeUI", _item.missionId);

                break;
        }
    }

    private void UpdateMoneyInfo() {

        // The count text is rebuilt in full each call.
        uint curTimes = RoleManager.getInstance().ClubLegendRestChallengeTiems;
        string timesStr = string.Empty;

        timesStr = UnityHelp.GetTipsStringById(23000) + "  " + curTimes + "/"
            + StandardDataScript.GetInstance().GetClubLegendInfoByMissionId(clubDataManager.clubLegend_curSelectMissionId).challenge_times;

        // Animates only when a previous count exists and differs. Example: 3 then 2 animates, but
        // the first draw does not. A change from 0 does not animate either, since 0 means nothing
        // drawn.
        if (this.lasttimes != 0) {
            if (this.lasttimes != curTimes) {

                UnityHelp.PlayValueChangeAnimation(GO_ChallengeTimes.transform.FindChild("Text_Box/Label").GetComponent<UILabel>());
            }
        }

        GO_ChallengeTimes.transform.FindChild("Text_Box/Label").GetComponent<UILabel>().text = timesStr;
        this.lasttimes = curTimes;
    }

    private void InitRuleDesc() {
        ruleBoardTransform.FindChild("Lb_Title").GetComponent<UILabel>().text = "[ffffff]" + UnityHelp.GetTipsStringById(2142) + "[-]";

        ruleBoardTransform.FindChild("DscView/itemDsc").GetComponent<UILabel>().text = "[000000]" + UnityHelp.GetTipsStringById(2389) + "[-]";

    }
}
