/*
 * Runs the whole match screen for a 5v5 basketball game, from loading through replaying a recorded
 * match to the result and statistics pages. Start-up is a chain of asynchronous steps: the UI
 * prefab and card art load first, then a team intro animates both lineups, and only after the
 * intro ends do the court, ball and player models load in parallel. Update switches to the live
 * match once three flags, one from each of those paths, are all set. During the match, Update
 * reads one recorded round per step from PVPManager, waiting until every role has finished its
 * action, and turns event flags and hashtables that other code fills into head tips, notices and
 * score changes. _uistate is a one-shot state machine: most states run once and fall back to
 * Max_Scene, and time scale and camera zoom are shared with PVPManager through its fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Receives clicks from buttons whose uiRootControl is set to this instance in Init, plus
/// result-screen and prompt-box callbacks, through the three UIRootControl overrides further down.
/// </summary>
public class PVPUILoadMgr : UIRootControl
{
    //场景摄像机
    public Transform PvpGameCamera;
    //UI摄像机
    public Transform PvpUiCamera;
    //左右得分点对象
    public Transform LeftPointObj;
    /// <summary>
    /// Filled from the LeftPoint and RightPoint children of the loaded court in DownLoadMatchScene;
    /// ShowBasketBoardPointInfo writes floating score text under these objects.
    /// </summary>
    public Transform RightPointObj;    
    /// <summary>
    /// Local positions copied from the two point objects; Update places the dunk backboard effect
    /// at one of them, chosen by PVPManager.dunkBackBoardEffectPos.
    /// </summary>
    public Vector3 leftpoint = Vector3.zero;
    public Vector3 rightpoint = Vector3.zero;
    /// <summary>
    /// Singletons cached once in Awake and used throughout, so every method here sees the same
    /// PVPManager and SkillManager state as the rest of the game.
    /// </summary>
    private PVPManager PVPMgrIns;
    private SkillManager SkillMgrIns;
    private NetWorkManager m_netManager;
    private DataManager dataManager;
    private MainBuyManager mainBuyMgr;
    /// <summary>
    /// Root of the instantiated PVP_UI prefab; all later UI lookups go through it, and BackToMainUI
    /// destroys it as the very last step.
    /// </summary>
    private GameObject _pvp_ui = null;
    /// <summary>
    /// The court instance; DownLoadMatchScene destroys any previous instance before creating a new
    /// one, so replays do not stack courts.
    /// </summary>
    private GameObject _pvp_scene = null;

    private Transform Scenes_UI = null;
    private Transform _PvpNoticeUI = null;
    private Transform _PvpHalfTimeUI = null;
    private UILabel _halfTimeName;
    private UILabel _halfTimeLabel;
    private UISprite _halfTimeBgSprite;
    private Transform _SkillPromptUI = null;
    /// <summary>
    /// Remembered by ShowHalfTime so OnHalfTimeShowFinished, which takes no arguments, knows which
    /// half's banner just ended.
    /// </summary>
    private HalfTime _CurrentHalfTime;

    private Transform LoadTeam_UI = null;
    private Transform DataSum_UI = null;
    public delegate void TurnTheCardData(CardSelect data);
    public static event TurnTheCardData OnTurnTheCard;
    public delegate void TheBostPlayName(Transform obj);
    public static event TheBostPlayName OnTheBostPlayName;
    private short maxTimes = 0;
    private Transform Btn_Quit = null;
    private Transform Card = null;
    private UIProgressBar ExpBar = null;
    private Transform AddMoney_Scale = null;
    private Transform AddExp_Scale = null;
    private uint curexp = 0;
    private Transform TeamLevel = null;

    private Animator Class01 = null;
    private Animator Class02 = null;
    private Animator Class03 = null;
    private Animator Class04 = null;
    private Animator Class05 = null;

    /// <summary>
    /// Both start at PVPManager.PacketSize in InitMatchData; remainingTimes drops by one per round
    /// read in Update and is compared with half of matchMaxTimes to drive the clock and the
    /// second-half banner.
    /// </summary>
    private int matchMaxTimes = 0;
    private int remainingTimes = 0;

    /// <summary>
    /// The three readiness flags come from three separate paths: DownLoadMatchScene,
    /// DownLoadMatchPalyer and OnTeamShowFinished. Update starts the match only when all three are
    /// true and then clears them, so the switch happens once per load.
    /// </summary>
    private bool isLoadSceneFinish = false;
    private bool isLoadPlayersFinish = false;
    private bool isTeamShowFinish = false;
    /// <summary>
    /// Set only when the jump ball has been played; until then Update holds back the round-0
    /// packet.
    /// </summary>
    private bool isJumpBallFinish = false;
    /// <summary>
    /// Kit colour indices into roleBodyList chosen in DownLoadMatchPalyer; they are kept when
    /// isMatchReplaying is true, so a replay uses the same colours.
    /// </summary>
    private int teamIndex1 = -1;
    private int teamIndex2 = -1;
    /// <summary>
    /// True from MatchAgain until ShowMatchResult finishes. While set, kit colours are reused, the
    /// skip cooldown is not shown and the level-up UI is suppressed.
    /// </summary>
    private bool isMatchReplaying = false;
    /// <summary>
    /// Set once the packet stream runs out; it stops Update from reading further rounds until
    /// InitMatchData clears it.
    /// </summary>
    private bool isMatchOver = false;

    /// <summary>
    /// Max_Scene matches no case in Update's switch, so it works as the idle state that each
    /// one-shot state falls back to.
    /// </summary>
    private SencesSequence _uistate = SencesSequence.Max_Scene;

    private Transform[] starlist = new Transform[3];
    private Transform[] Exp_star = new Transform[3];
    private Transform[] Money_star = new Transform[3];

    /// <summary>
    /// Head widgets keyed by player id, filled by SetHeadIconData. Every event handler looks
    /// players up with the indexer, so an event for an id that is missing here throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, GameObject> offenseHeadUIDic = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> defenseHeadUIDic = new Dictionary<int, GameObject>();

    /// <summary>
    /// The three match speeds, labelled X1, X2 and X3 by OnQuickenButtonClick. Each match starts at
    /// matchTimeScale, and the Quicken button cycles 1.5 → 3.0 → 4.5 → 1.5.
    /// </summary>
    private float matchTimeScale = 1.5f;
    private float matchTimeScaleX1 = 3.0f;
    private float matchTimeScaleX2 = 4.5f;

    /// <summary>
    /// Entries 0–4 are offense cards and 5–9 defense cards in the same position order, so card i
    /// and card i+5 share the x position compareCardXPos[i % 5].
    /// </summary>
    private string[] compareCardNames = new string[10] { "Offense_Card_PG", "Offense_Card_SG", "Offense_Card_SF", "Offense_Card_PF", "Offense_Card_C", "Defense_Card_PG", "Defense_Card_SG", "Defense_Card_SF", "Defense_Card_PF", "Defense_Card_C" };
    private float[] compareCardXPos = new float[5] { -341.3f, -170.6f, 0, 170.6f, 341.3f };
    private string[] compareHeadName = new string[10] { "Offense_PG", "Offense_SG", "Offense_SF", "Offense_PF", "Offense_C", "Defense_PG", "Defense_SG", "Defense_SF", "Defense_PF", "Defense_C" };
    /// <summary>
    /// Vertical UIAnchor offsets for the five head rows; ResetSceneUIAnimation uses entry i % 5 for
    /// both the offense and the defense head of a row.
    /// </summary>
    private float[] compareHeadYOffset = new float[5] { 0.33f, 0.17f, 0.01f, -0.15f, -0.31f };

    /// <summary>
    /// isPlaySceneUIAnimation turns the head bounce in FixedUpdate on and off; headIndex (0–4) is
    /// the row being animated and m_bounceCurTime is the time spent on that row.
    /// </summary>
    private bool isPlaySceneUIAnimation = false;
    private int headIndex = 0;
    private float m_bounceCurTime = 0;
    /// <summary>
    /// Seconds left before the skip button unlocks; InvokeRepeating lowers it in
    /// SetSkipCoolDownTime.
    /// </summary>
    private int skip_CoolDown = 0;

    /// <summary>
    /// Caches the singletons before Start subscribes to them. The DataManager is found by object
    /// name, so a scene without "_SceneManager" fails here.
    /// </summary>
    void Awake()
    {
        PVPMgrIns = PVPManager.GetInstance();
        SkillMgrIns = SkillManager.GetInstance();
        m_netManager = NetWorkManager.GetInstance();
        dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        mainBuyMgr = MainBuyManager.GetInstance();

        // Points the public camera field at this component's own transform; the dunk camera shake
        // in Update also moves this object.
        PvpGameCamera = transform;
    }
    /// <summary>
    /// Subscribes first so war messages reaching NetWorkManager are forwarded to PVPManager while
    /// the UI is still loading.
    /// </summary>
    void Start()
    {
        AddEvent();

        StartCoroutine(DownLoadPvp_UI());
    }

    void AddEvent()
    {
        // Incoming war data is handed straight to PVPManager; this class reads the parsed result
        // later through PVPManager getters.
        m_netManager.OnGetWar += PVPMgrIns.GetFightMessage;

        BtnQuitToMainPage.OnBackToMainPage += BackToMainUI;
    }

    /// <summary>
    /// Runs both from BackToMainUI and from OnDestroy, so it can run twice; removing a handler that
    /// is no longer subscribed is a no-op for C# events.
    /// </summary>
    void ClearEvent()
    {
        m_netManager.OnGetWar -= PVPMgrIns.GetFightMessage;

        BtnQuitToMainPage.OnBackToMainPage -= BackToMainUI;
    }

    /// <summary>
    /// Loads the PVP_UI bundle only when it is not cached, instantiates it, then queues the card
    /// art for both lineups that is not already in an atlas. ListLoader reports completion through
    /// OnTeamCardResLoaded, which is where the start-up chain continues.
    /// </summary>
    IEnumerator DownLoadPvp_UI()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("PVP_UI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("PVP_UI", "sceneUI/PVPUI/PVP_UI", false));
        }
        GameObject pvpUIPrefab = AssetsManager.GetInstance().GetUIObject("PVP_UI");
        _pvp_ui = Instantiate(pvpUIPrefab) as GameObject;
        _pvp_ui.name = "PVP_UI";
        _pvp_ui.transform.position = new Vector3(200f, 0f, 0f);
        _pvp_ui.layer = 10;
        LoadTeam_UI = _pvp_ui.transform.Find("Camera/Panel/LoadTeam_UI");
        // The intro panel stays hidden until ResetCompareCardAnimation, so half-filled cards are
        // never visible.
        LoadTeam_UI.gameObject.SetActive(false);

        ListLoader listLoader = new ListLoader(ListLoader.LoadMode.MultiCoroutineMode);
        PVPManager PVPMgrIns = PVPManager.GetInstance();
        //读取已需要展示的攻方卡牌卡图资源
        for (byte i = 0; i < PVPMgrIns.GetOffenseMatchNum(); i++)
        {
            int playerid = (int)PVPMgrIns.GetOffensePlayerID(i);
            PlayerInfoBase playerinfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
            resource_image_info imginfo = StandardDataScript.GetInstance().GetResourceImagePathByImageID(playerinfo.card_img_id);
            // Skips images with id 0 and atlases that are already loaded, so a rerun queues only
            // what is missing.
            if (imginfo.image_id != 0 && !AssetsManager.GetInstance().IsExistUIAtlas(imginfo.iMageName))
            {
                listLoader.Add(imginfo.iMageName, imginfo.path);
            }
        }
        //读取需要展示的守方卡牌卡图资源
        for (byte i = 0; i < PVPMgrIns.GetDefenceMatchNum(); i++)
        {
            int playerid = (int)PVPMgrIns.GetDefencePlayerID(i);
            uint img_id = 0;
            // In PVE the defending side is made of NPCs, whose card art comes from the NPC table
            // instead of the player table; the same split recurs wherever defense data is read.
            if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
            {
                NPCPlayerInfo info = StandardDataScript.GetInstance().GetNpcInfoByID((short)playerid);
                img_id = info.card_img_id;
            }
            else
            {
                PlayerInfoBase info = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
                img_id = info.card_img_id;
            }
            resource_image_info image_info = StandardDataScript.GetInstance().GetResourceImagePathByImageID(img_id);
            if (img_id != 0 && !AssetsManager.GetInstance().IsExistUIAtlas(image_info.iMageName))
            {
                listLoader.Add(image_info.iMageName, image_info.path);
            }
        }
        // The rest of start-up runs from this callback, so the handler is attached before loading
        // starts.
        listLoader.Finished += OnTeamCardResLoaded;
        listLoader.StartLoad();

        // The guide UI is parented under the PVP UI root so it is drawn with the match screen and
        // torn down with it.
        if (UnityHelp.CanCreateNewGuideUI())
        {
            dataManager.OpenFunctionUI("NewGuideUI", null, null, null, null, _pvp_ui.transform);
            GuideDataManager.GetInstance().IsGuideProcessing = true;
        }

    }
    /// <summary>
    /// Shows the UI, starts the looping match music and runs Init. StartCoroutine runs Init up to
    /// its single yield at the end, so every cached transform is ready before _uistate makes the
    /// next Update start SetTeamShowData.
    /// </summary>
    void OnTeamCardResLoaded(bool manual)
    {
        _pvp_ui.SetActive(true);
        UnityHelp.PlaySound(_pvp_ui.transform, "bgm_match", true, true, true);
        StartCoroutine(Init(_pvp_ui.transform));
        _uistate = SencesSequence.TeamShowing_Scene;
    }
    /// <summary>
    /// Caches the UI transforms used later, hides the match and statistics panels, routes their
    /// buttons to this instance and fills static labels from the tips table. MatchAgain and
    /// LoadWarAgainText call it again, so it also resets the Quicken label and hides the speed and
    /// skip buttons.
    /// </summary>
    System.Collections.IEnumerator Init(Transform thistran)
    {
        Scenes_UI = _pvp_ui.transform.Find("Camera/Panel/Scenes_UI");
        DataSum_UI = _pvp_ui.transform.Find("Camera/Panel/DataSum_UI");
        Scenes_UI.gameObject.SetActive(false);
        DataSum_UI.gameObject.SetActive(false);
        maxTimes = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId
                (StandardDataScript.GetInstance().CurSmallChapterID).time_limit;
        _PvpNoticeUI = Scenes_UI.Find("Scoreboard/Sp_Notice");
        _PvpNoticeUI.gameObject.SetActive(false);

        PvpUiCamera = _pvp_ui.transform.Find("Camera");
        // Mask 1 selects only layer 0, so the UI camera draws nothing on other layers.
        PvpUiCamera.GetComponent<Camera>().cullingMask = 1;
        // PVPManager receives the UI camera and the statistics panel; DestroyMatchObj later reads
        // the camera back through PVPMgrIns.PvpUiCamera.
        PVPMgrIns.PvpUiCamera = PvpUiCamera;
        PVPMgrIns.ListPanel = DataSum_UI.Find("Data_Sum").gameObject;
        _PvpHalfTimeUI = _pvp_ui.transform.Find("Camera/Panel/Scenes_UI/HalfTimeEffect");
        // Holds the half-time banner for one second before its fade begins.
        _PvpHalfTimeUI.GetComponent<TweenAlpha>().delay = 1.0f;
        _PvpHalfTimeUI.gameObject.SetActive(false);
        _halfTimeName = Scenes_UI.Find("Scoreboard/Half_Name").GetComponent<UILabel>();
        _halfTimeLabel = Scenes_UI.Find("Scoreboard/Half_Time").GetComponent<UILabel>();
        _halfTimeBgSprite = Scenes_UI.Find("Scoreboard/Background/Bg02").GetComponent<UISprite>();

        _SkillPromptUI = Scenes_UI.FindChild("SkillPrompt");
        _SkillPromptUI.gameObject.SetActive(false);
        // When the skill prompt's outer fade ends, OnSkillPromptFinish hides it and releases the
        // skill lock.
        EventDelegate.Add(_SkillPromptUI.GetComponent<TweenAlpha>().onFinished, OnSkillPromptFinish);

        // Buttons with uiRootControl set forward their clicks to ButtonClick, which dispatches on
        // the button object's name.
        DataSum_UI.Find("ButtonList/ChallengAgain").GetComponent<UIButtonControl>().uiRootControl = this;
        DataSum_UI.Find("ButtonList/DataSum").GetComponent<UIButtonControl>().uiRootControl = this;
        DataSum_UI.Find("ButtonList/MatchAgain").GetComponent<UIButtonControl>().uiRootControl = this;
        DataSum_UI.Find("ButtonList/RetrunMain").GetComponent<UIButtonControl>().uiRootControl = this;
        DataSum_UI.Find("TurnLeft/Sp_TurnLeft").GetComponent<UIButtonControl>().uiRootControl = this;
        DataSum_UI.Find("TurnRight/Sp_TurnRight").GetComponent<UIButtonControl>().uiRootControl = this;

        // The speed and skip buttons are hidden here and only brought back by
        // DisplaySkipAndQuicken after the head animation ends.
        Scenes_UI.Find("Quicken").gameObject.SetActive(false);
        Scenes_UI.Find("Quicken").GetComponent<UIAnchor>().enabled = true;
        Scenes_UI.Find("Quicken").GetComponent<UIButtonControl>().uiRootControl = this;
        // Matches matchTimeScale, which InitMatchData applies at the start of every match.
        Scenes_UI.Find("Quicken/Foreground").GetComponent<UILabel>().text = "X1";

        Scenes_UI.Find("Skipthegame").gameObject.SetActive(false);
        Scenes_UI.Find("Skipthegame").GetComponent<UIAnchor>().enabled = true;
        Scenes_UI.Find("Skipthegame").GetComponent<UIAnchor>().relativeOffset.x = -0.11f;
        Scenes_UI.Find("Skipthegame").GetComponent<UIButtonControl>().uiRootControl = this;
        Scenes_UI.Find("Skipthegame/Foreground").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13002);

        DataSum_UI.Find("Data_Sum/Window_DataSumUI/StatisticalData").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13015);
        // The team-summary window and the five position windows share the same child layout, so
        // one loop fills the static captions of all six.
        string[] DataSumUiNameList = new string[] { "Data_Sum/Window_DataSumUI", "Data_Sum/Window_Pg", "Data_Sum/Window_Sg", "Data_Sum/Window_Sf", "Data_Sum/Window_Pf", "Data_Sum/Window_C" };
        for (int i = 0; i < DataSumUiNameList.Length; i++)
        {
            DataSum_UI.Find(DataSumUiNameList[i] + "/01/Label_TwoScore/Second").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13009);
            DataSum_UI.Find(DataSumUiNameList[i] + "/01/Label_ThreeScore/Second").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13010);
            DataSum_UI.Find(DataSumUiNameList[i] + "/01/Label_AddScore/Second").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13030);
            DataSum_UI.Find(DataSumUiNameList[i] + "/01/Label_Reboud/Second").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13011);
            DataSum_UI.Find(DataSumUiNameList[i] + "/01/Label_Steal/Second").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13012);
            DataSum_UI.Find(DataSumUiNameList[i] + "/01/Label_Assist/Second").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13013);
            DataSum_UI.Find(DataSumUiNameList[i] + "/01/Label_Block/Second").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13014);
        }
        DataSum_UI.Find("ButtonList/ChallengAgain/Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13005);
        DataSum_UI.Find("ButtonList/DataSum/Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13006);
        DataSum_UI.Find("ButtonList/MatchAgain/Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13007);
        DataSum_UI.Find("ButtonList/RetrunMain/Btn_Text").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(13008);

        // The single yield sits at the very end, so all setup above runs inside the StartCoroutine
        // call that started it.
        yield return null;
    }
    void ShowSkillPrompt()
    {
        // Fills and plays the skill banner for the player in SkillManager.triggeringSkill*. Both
        // particle effects are created by DownLoadMatchEffect, which must have finished before a
        // skill fires.
        Transform promptPanel = _SkillPromptUI.FindChild("SkillPanel");
        _SkillPromptUI.FindChild("SkillPanel/Sp_NameBg/Lb_SkillName").GetComponent<UILabel>().text = SkillMgrIns.triggeringSkillName;

        uint playerImgId = 0;
        // Only a defending NPC in PVE needs the NPC table; in PVP both sides come from the player
        // table.
        if (SkillMgrIns.triggeringSkillSide == EachSide.Defence_Side && PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
        {
            NPCPlayerInfo _npcPlayerInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)SkillMgrIns.triggeringSkillPlayerId);
            playerImgId = _npcPlayerInfo.card_img_id;
        }
        else
        {
            PlayerInfoBase _playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)SkillMgrIns.triggeringSkillPlayerId);
            playerImgId = _playerInfoBase.card_img_id;
        }
        // Offense uses the Fire panel and effect, everything else the Flash panel;
        // OnSkillPromptFinish turns both off whichever was used.
        if (SkillMgrIns.triggeringSkillSide == EachSide.Offense_Side)
        {
            // The portrait texture is looked up by the image id's decimal string.
            promptPanel.FindChild("Sp_PlayerBg_Fire/Sp_playerPic").GetComponent<UITexture>().material.SetTexture("_MainTex", AssetsManager.GetInstance().GetTexture(playerImgId.ToString()));
            promptPanel.FindChild("Sp_PlayerBg_Fire").gameObject.SetActive(true);
            PVPMgrIns.fxCompetitionSkillReleaseFire.SetActive(true);
        }
        else
        {
            promptPanel.FindChild("Sp_PlayerBg_Flash/Sp_playerPic").GetComponent<UITexture>().material.SetTexture("_MainTex", AssetsManager.GetInstance().GetTexture(playerImgId.ToString()));
            promptPanel.FindChild("Sp_PlayerBg_Flash").gameObject.SetActive(true);
            PVPMgrIns.fxCompetitionSkillReleaseFlash.SetActive(true);
        }

        // Each tween is rewound before playing so a prompt that reappears starts from the
        // beginning.
        _SkillPromptUI.GetComponent<TweenAlpha>().ResetToBeginning();
        _SkillPromptUI.GetComponent<TweenAlpha>().PlayForward();
        _SkillPromptUI.GetComponent<TweenAlpha>().enabled = true;

        promptPanel.GetComponent<TweenScale>().ResetToBeginning();
        promptPanel.GetComponent<TweenScale>().PlayForward();
        promptPanel.GetComponent<TweenScale>().enabled = true;

        promptPanel.GetComponent<TweenAlpha>().ResetToBeginning();
        promptPanel.GetComponent<TweenAlpha>().PlayForward();
        promptPanel.GetComponent<TweenAlpha>().enabled = true;

        _SkillPromptUI.gameObject.SetActive(true);

        UnityHelp.PlaySound(PvpUiCamera, "sfx_skill", false, false, false);
    }
    /// <summary>
    /// Ends the skill banner and releases SkillManager so skill handling resumes, then reads the
    /// skill event from PVPManager.hashPlayerSkill to post a notice. The hashtable must hold
    /// teamSide, playerId and skillName, because unboxing a missing key's null value throws.
    /// </summary>
    void OnSkillPromptFinish()
    {
        _SkillPromptUI.gameObject.SetActive(false);
        _SkillPromptUI.FindChild("SkillPanel/Sp_PlayerBg_Fire").gameObject.SetActive(false);
        _SkillPromptUI.FindChild("SkillPanel/Sp_PlayerBg_Flash").gameObject.SetActive(false);
        PVPMgrIns.fxCompetitionSkillReleaseFire.SetActive(false);
        PVPMgrIns.fxCompetitionSkillReleaseFlash.SetActive(false);
        // Clearing the trigger flag before UpdateAllRoleSkillEffect lets that call refresh every
        // role's skill state.
        SkillMgrIns.isSkillTriggering = false;
        SkillMgrIns.UpdateAllRoleSkillEffect();

        EachSide teamSide = (EachSide)PVPMgrIns.hashPlayerSkill["teamSide"];
        int playerId = (int)PVPMgrIns.hashPlayerSkill["playerId"];
        string skillName = (string)PVPMgrIns.hashPlayerSkill["skillName"];
        GameObject headUI = null;
        if (teamSide == EachSide.Offense_Side)
        {
            headUI = offenseHeadUIDic[playerId];
        }
        if (teamSide == EachSide.Defence_Side)
        {
            headUI = defenseHeadUIDic[playerId];
        }
        if (headUI != null)
        {
            // Notice text is the player name, tips text 13023, the skill name and "[-]", NGUI's
            // tag that ends a colour set earlier in the string.
            ShowMatchNotice(playerId, UnityHelp.GetTipsStringById(13023) + skillName + "[-]", teamSide);
        }

        // Clearing the table means a later finish cannot repeat this notice.
        PVPMgrIns.hashPlayerSkill.Clear();
    }

    /// <summary>
    /// Fills the two bond badges on an intro card. For offense the pool is the starting lineup plus
    /// all substitutes; for defense it is the defending lineup only. With one matched bond only the
    /// first badge shows, with three or more only the first two are listed, and with none both are
    /// hidden.
    /// </summary>
    private void SetPlayerRelationship(Transform card_transform, uint playerid, bool isOffense)
    {
        // For example, if GetOffenseRelationIconNamesNum returns three names A, B and C,
        // Relationship_1 shows A, Relationship_2 shows B, and C is not shown.
        List<string> iconNames;
        if (isOffense)
        {
            List<TeamPlayerInfo> substitutePlayerList = RoleManager.getInstance().GetSubstitutePlayerList();
            List<uint> playerIDs = PVPMgrIns.GetOffensePlayerIDs();
            for (int i = 0; i < substitutePlayerList.Count; i++)
            {
                playerIDs.Add(substitutePlayerList[i].player.PlayerModelID);
            }
            RoleManager.getInstance().GetSubstitutePlayerList();
            iconNames = GetOffenseRelationIconNamesNum(playerid, playerIDs);
        }
        else
        {
            iconNames = GetOffenseRelationIconNamesNum(playerid, PVPMgrIns.GetDefencePlayerIDs());
        }
        if (iconNames.Count == 1)
        {
            card_transform.FindChild("Relationship_1").gameObject.SetActive(true);
            card_transform.FindChild("Relationship_1/Label").GetComponent<UILabel>().text = iconNames[0];
            card_transform.FindChild("Relationship_2").gameObject.SetActive(false);
        }
        else if (iconNames.Count >= 2)
        {
            card_transform.FindChild("Relationship_1").gameObject.SetActive(true);
            card_transform.FindChild("Relationship_1/Label").GetComponent<UILabel>().text = iconNames[0];
            card_transform.FindChild("Relationship_2").gameObject.SetActive(true);
            card_transform.FindChild("Relationship_2/Label").GetComponent<UILabel>().text = iconNames[1];
        }
        else
        {
            card_transform.FindChild("Relationship_1").gameObject.SetActive(false);
            card_transform.FindChild("Relationship_2").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Coroutine that fills the intro screen: team names and levels, then one card per lineup
    /// player, chosen by position. It finishes by starting the intro animation. A zero player id is
    /// logged and the loop waits one frame before continuing with that id.
    /// </summary>
    IEnumerator SetTeamShowData()
    {
        Transform offenseTeam = LoadTeam_UI.transform.Find("TeamName/Offense/OffenseTeamName");
        if (offenseTeam != null)
        {
            offenseTeam.GetComponent<UILabel>().text = PVPMgrIns.GetOffenseTeamName();
        }

        Transform defenceTeam = LoadTeam_UI.transform.FindChild("TeamName/Defence/DefenceTeamName");
        if (defenceTeam != null)
        {
            defenceTeam.GetComponent<UILabel>().text = PVPMgrIns.GetDefenceTeamName();
        }
        LoadTeam_UI.transform.Find("TeamName/Offense/Sp_Lv/Lb_Lv").GetComponent<UILabel>().text = PVPMgrIns.GetOffenseTeamLevel().ToString();
        LoadTeam_UI.transform.Find("TeamName/Defence/Sp_Lv/Lb_Lv").GetComponent<UILabel>().text = PVPMgrIns.GetDefenceTeamLevel().ToString();
        // Looked up by defense team id whatever the war type, but only the PVE branches read it.
        NPCTeamInformation npcTeamInfo = StandardDataScript.GetInstance().GetNpcteamFormId((int)PVPManager.GetInstance().GetDefenceTeamID());
        //球队数据
        for (byte i = 0; i < PVPMgrIns.GetOffenseMatchNum(); i++)
        {
            int playerid = (int)PVPMgrIns.GetOffensePlayerID(i);
            if (playerid == 0)
            {
                UnityEngine.Debug.Log("错误-- 攻方比赛中球员ID 不能为 0");
                yield return null;
            }
            UnityEngine.Debug.Log("攻方球员ID " + playerid);
            short playerlevel = (short)PVPMgrIns.GetOffensePlayerLevel(i);
            int playerStar = (int)PVPMgrIns.GetOffensePlayerStar(i);
            PlayerInfoBase playerinfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
            // Starts as the PG card; each of the five switch cases replaces it with the card for
            // the player's position.
            Transform card_transform = LoadTeam_UI.transform.Find("Offense_Card_PG");
            switch (PVPMgrIns.GetOffensePlayerPostion(i))
            {
                case EPlayPosition.postion_pg:
                    card_transform = LoadTeam_UI.transform.Find("Offense_Card_PG");
                    // The fourth argument is the position number shown on the card: PG 1, SG 2, SF
                    // 3, PF 4, C 5.
                    dataManager.SetCardInfoByDetailInfo(card_transform, playerinfo.card_img_id, 1, playerinfo.player_name, playerlevel, (int)playerinfo.quality, playerinfo.grade, playerStar);
                    break;
                case EPlayPosition.postion_pf:
                    card_transform = LoadTeam_UI.transform.Find("Offense_Card_PF");
                    dataManager.SetCardInfoByDetailInfo(card_transform, playerinfo.card_img_id, 4, playerinfo.player_name, playerlevel, (int)playerinfo.quality, playerinfo.grade, playerStar);
                    break;
                case EPlayPosition.postion_sf:
                    card_transform = LoadTeam_UI.transform.Find("Offense_Card_SF");
                    dataManager.SetCardInfoByDetailInfo(card_transform, playerinfo.card_img_id, 3, playerinfo.player_name, playerlevel, (int)playerinfo.quality, playerinfo.grade, playerStar);
                    break;
                case EPlayPosition.postion_sg:
                    card_transform = LoadTeam_UI.transform.Find("Offense_Card_SG");
                    dataManager.SetCardInfoByDetailInfo(card_transform, playerinfo.card_img_id, 2, playerinfo.player_name, playerlevel, (int)playerinfo.quality, playerinfo.grade, playerStar);
                    break;
                case EPlayPosition.postion_c:
                    card_transform = LoadTeam_UI.transform.Find("Offense_Card_C");
                    dataManager.SetCardInfoByDetailInfo(card_transform, playerinfo.card_img_id, 5, playerinfo.player_name, playerlevel, (int)playerinfo.quality, playerinfo.grade, playerStar);
                    break;
            }
            SetPlayerRelationship(card_transform, (uint)playerid, true);
        }
        //守方
        for (byte i = 0; i < PVPMgrIns.GetDefenceMatchNum(); i++)
        {
            // Fields are read from either the NPC table (PVE) or the player table, so one set of
            // card calls below serves both.
            int playerid = 0;
            uint img_id = 0;
            string playerName = string.Empty;
            int grade = 0;
            int evolveLv = 0;
            uint playerModelID = 0;
            playerid = (int)PVPMgrIns.GetDefencePlayerID(i);
            if (playerid == 0)
            {
                UnityEngine.Debug.Log("错误-- 攻方比赛中球员ID 不能为 0");
                yield return null;
            }
            EPLAYERQUALITY equality;
            if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
            {
                NPCPlayerInfo info = StandardDataScript.GetInstance().GetNpcInfoByID((short)playerid);
                equality = (EPLAYERQUALITY)info.quality;
                img_id = info.card_img_id;
                playerName = info.player_name;
                grade = info.grade;
                evolveLv = info.evolve_lv;
                playerModelID = info.model_id;
            }
            else
            {
                PlayerInfoBase info = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
                equality = (EPLAYERQUALITY)info.quality;
                img_id = info.card_img_id;
                playerName = info.player_name;
                grade = info.grade;
                playerModelID = (uint)info.player_id;
            }
            short playerlevel = (short)PVPMgrIns.GetDefencePlayerLevel(i);
            int playerStar = (int)PVPMgrIns.GetDefencePlayerStar(i);
            resource_image_info image_info = StandardDataScript.GetInstance().GetResourceImagePathByImageID(img_id);
            Transform card_transform = LoadTeam_UI.transform.Find("Defense_Card_PG");
            switch (PVPMgrIns.GetDefencePlayerPostion(i))
            {
                case EPlayPosition.postion_pg:
                    card_transform = LoadTeam_UI.transform.Find("Defense_Card_PG");
                    dataManager.SetCardInfoByDetailInfo(card_transform, img_id, 1, playerName, playerlevel, (int)equality, grade, playerStar);
                    // NPC teams store their bonds per position as a '|' string in the team record
                    // instead of computing them from the lineup.
                    if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
                    {
                        string[] relationIdList = PublicFunction.GetInstance().GetSplitStr(npcTeamInfo.pg_relation_id, '|');
                        ShowDefenceRelationIcon(card_transform, relationIdList);
                    }
                    else
                    {
                        SetPlayerRelationship(card_transform, (uint)playerid, false);
                    }
                    break;
                case EPlayPosition.postion_pf:
                    card_transform = LoadTeam_UI.transform.Find("Defense_Card_PF");
                    dataManager.SetCardInfoByDetailInfo(card_transform, img_id, 4, playerName, playerlevel, (int)equality, grade, playerStar);
                    if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
                    {
                        string[] relationIdList = PublicFunction.GetInstance().GetSplitStr(npcTeamInfo.pf_relation_id, '|');
                        ShowDefenceRelationIcon(card_transform, relationIdList);
                    }
                    else
                    {
                        SetPlayerRelationship(card_transform, (uint)playerid, false);
                    }
                    break;
                case EPlayPosition.postion_sf:
                    card_transform = LoadTeam_UI.transform.Find("Defense_Card_SF");
                    dataManager.SetCardInfoByDetailInfo(card_transform, img_id, 3, playerName, playerlevel, (int)equality, grade, playerStar);
                    if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
                    {
                        string[] relationIdList = PublicFunction.GetInstance().GetSplitStr(npcTeamInfo.sf_relation_id, '|');
                        ShowDefenceRelationIcon(card_transform, relationIdList);
                    }
                    else
                    {
                        SetPlayerRelationship(card_transform, (uint)playerid, false);
                    }
                    break;
                case EPlayPosition.postion_sg:
                    card_transform = LoadTeam_UI.transform.Find("Defense_Card_SG");
                    dataManager.SetCardInfoByDetailInfo(card_transform, img_id, 2, playerName, playerlevel, (int)equality, grade, playerStar);
                    if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
                    {
                        string[] relationIdList = PublicFunction.GetInstance().GetSplitStr(npcTeamInfo.sg_relation_id, '|');
                        ShowDefenceRelationIcon(card_transform, relationIdList);
                    }
                    else
                    {
                        SetPlayerRelationship(card_transform, (uint)playerid, false);
                    }
                    break;
                case EPlayPosition.postion_c:
                    card_transform = LoadTeam_UI.transform.Find("Defense_Card_C");
                    dataManager.SetCardInfoByDetailInfo(card_transform, img_id, 5, playerName, playerlevel, (int)equality, grade, playerStar);
                    if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
                    {
                        string[] relationIdList = PublicFunction.GetInstance().GetSplitStr(npcTeamInfo.c_relation_id, '|');
                        ShowDefenceRelationIcon(card_transform, relationIdList);
                    }
                    else
                    {
                        SetPlayerRelationship(card_transform, (uint)playerid, false);
                    }
                    break;
            }
        }
        // Intro cards are filled before the animation resets their positions and starts the
        // tweens.
        ResetCompareCardAnimation();
    }

    /// <summary>
    /// Returns the names of the bonds of one player that the given team satisfies. relation_id is a
    /// '|' list of bond ids. Each bond's PlayerID is '|' groups of ',' alternatives, and the bond
    /// counts only when every group has at least one id in teamModelIDs. A zero playerModelID or
    /// empty relation_id returns an empty list, and non-numeric ids make Convert throw
    /// FormatException.
    /// </summary>
    private List<string> GetOffenseRelationIconNamesNum(uint playerModelID, List<uint> teamModelIDs)
    {
        int num = 0;
        List<string> iconNames = new List<string>();
        if (playerModelID > 0)
        {
            PlayerInfoBase playerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerModelID);
            if (playerInfo.relation_id.Length > 0)
            {
                string[] nexusNumArr = PublicFunction.GetInstance().GetSplitStr(playerInfo.relation_id, '|');
                for (int i = 0; i < nexusNumArr.Length; i++)
                {
                    PlayerNexus playerNexus = StandardDataScript.GetInstance().GetPlayerNexus(System.Convert.ToUInt16(nexusNumArr[i]));
                    if (playerNexus.PlayerNexusID > 0)
                    {
                        // Example: PlayerID "101,102|205" with team {102, 205, 300}: the first
                        // group matches on 102 and the second on 205, so the bond's name is added.
                        // With team {101, 300} the second group has no match and the bond is
                        // skipped.
                        string[] playerIDsArr = PublicFunction.GetInstance().GetSplitStr(playerNexus.PlayerID, '|');
                        bool isGoalNexus = true;
                        for (int j = 0; j < playerIDsArr.Length; j++)
                        {
                            string[] ids = PublicFunction.GetInstance().GetSplitStr(playerIDsArr[j], ',');
                            bool hasGoalPlayer = false;
                            for (int k = 0; k < ids.Length; k++)
                            {
                                uint nexusPlayerModelID = System.Convert.ToUInt32(ids[k]);
                                bool isExist = false;
                                foreach (uint teamModelID in teamModelIDs)
                                {
                                    if (teamModelID == nexusPlayerModelID)
                                    {
                                        isExist = true;
                                        break;
                                    }
                                }
                                if (isExist)
                                {
                                    hasGoalPlayer = true;
                                    break;
                                }
                            }
                            // A group with a match moves on to the next group; one group without a
                            // match marks the whole bond as unmet, though the remaining groups are
                            // still checked.
                            if (hasGoalPlayer)
                            {
                                continue;
                            }
                            else
                            {
                                isGoalNexus = false;
                            }
                        }
                        if (isGoalNexus)
                        {
                            ++num;
                            // Names are added in the order they appear in relation_id, which
                            // decides which two SetPlayerRelationship shows.
                            iconNames.Add(playerNexus.NexusName);
                        }
                    }
                }
            }
        }
        return iconNames;
    }

    /// <summary>
    /// Shows NPC bond badges by position: list entry i drives child Relationship_(i+1), so each
    /// entry needs a matching child. Entries that are "0" or empty after RemoveZero hide their
    /// slot. Slots beyond the list length are left unchanged, so for the list "12" only
    /// Relationship_1 is touched.
    /// </summary>
    private void ShowDefenceRelationIcon(Transform card_transform, string[] idList)
    {
        int relationLength = idList.Length;
        for (int i = 0; i < relationLength; i++)
        {
            string relationID = PublicFunction.GetInstance().RemoveZero(idList[i]);
            if (relationID.CompareTo("0") == 0 || relationID == string.Empty)
            {
                GameObject relation_ = card_transform.FindChild("Relationship_" + (i + 1)).gameObject;
                if (relation_ != null)
                {
                    relation_.SetActive(false);
                }
            }
            else
            {
                GameObject relation = card_transform.FindChild("Relationship_" + (i + 1)).gameObject;
                if (relation != null)
                {
                    // The badge text is the bond's name from the bond table, looked up by the
                    // numeric id.
                    PlayerNexus playerNexus = StandardDataScript.GetInstance().GetPlayerNexus(System.Convert.ToUInt16(relationID));
                    relation.transform.FindChild("Label").GetComponent<UILabel>().text = playerNexus.NexusName;
                    relation.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Shows the intro panel and restarts its animation: cards are placed off-screen at world y
    /// ±445.9, team names at x ±451.55, and the VS sprite goes to alpha 0 and scale 10. Their
    /// tweens then play from the start. The end of the VS scale tween calls OnTeamShowFinished,
    /// which starts the heavy loading.
    /// </summary>
    void ResetCompareCardAnimation()
    {
        LoadTeam_UI.gameObject.SetActive(true);
        Transform loadTxt = LoadTeam_UI.FindChild("FightLoading/LoadingText");
        loadTxt.gameObject.SetActive(false);
        loadTxt.GetComponent<UILabel>().alpha = 0;
        loadTxt.GetComponent<TweenAlpha>().ResetToBeginning();
        loadTxt.GetComponent<TweenAlpha>().PlayForward();
        // Example: i = 7 is Defense_Card_SF, placed at x = compareCardXPos[2] = 0, y = -445.9 in
        // world coordinates.
        for (int i = 0; i < 10; i++)
        {
            if (i < 5)
            {
                LoadTeam_UI.FindChild(compareCardNames[i]).position = new Vector3(compareCardXPos[i], 445.9f, 0);
            }
            else
            {
                LoadTeam_UI.FindChild(compareCardNames[i]).position = new Vector3(compareCardXPos[i % 5], -445.9f, 0);
            }
            TweenPosition tpos = LoadTeam_UI.FindChild(compareCardNames[i]).GetComponent<TweenPosition>();
            tpos.ResetToBeginning();
            tpos.enabled = true;
            tpos.PlayForward();
        }
        Transform offense = LoadTeam_UI.FindChild("TeamName/Offense");
        offense.position = new Vector3(-451.55f, -0.595f, 0); ;
        Transform defence = LoadTeam_UI.FindChild("TeamName/Defence");
        defence.position = new Vector3(451.55f, -0.595f, 0); ;
        offense.GetComponent<TweenPosition>().ResetToBeginning();
        offense.GetComponent<TweenPosition>().PlayForward();
        defence.GetComponent<TweenPosition>().ResetToBeginning();
        defence.GetComponent<TweenPosition>().PlayForward();
        Transform vs = LoadTeam_UI.FindChild("FightLoading/VS");
        vs.GetComponent<UISprite>().alpha = 0;
        TweenAlpha talpha = vs.GetComponent<TweenAlpha>();
        talpha.ResetToBeginning();
        talpha.PlayForward();
        vs.localScale = Vector3.one * 10;
        TweenScale tscale = vs.GetComponent<TweenScale>();
        tscale.ResetToBeginning();
        tscale.PlayForward();
        EventDelegate.Add(tscale.onFinished, OnTeamShowFinished);
    }

    /// <summary>
    /// End of the intro: the loading text appears, the team-show flag is set and the scene and
    /// player loads start, so their work begins only after the intro has played.
    /// </summary>
    void OnTeamShowFinished()
    {
        LoadTeam_UI.FindChild("FightLoading/LoadingText").gameObject.SetActive(true);
        isTeamShowFinish = true;
        OnLoadSceneObjAsset();
    }

    /// <summary>
    /// Pauses the match through PVPManager.isOnHalfTimePause and plays the banner for the given
    /// half. OnHalfTimeShowFinished is hooked to the banner's fade end and clears the pause. The
    /// first half is requested by OnChange_Over_SceneUI and the second by Update when the clock
    /// reaches half time.
    /// </summary>
    void ShowHalfTime(HalfTime halfTimeName)
    {
        PVPMgrIns.isOnHalfTimePause = true;
        _CurrentHalfTime = halfTimeName;
        switch (halfTimeName)
        {
            case HalfTime.FirstHalf:
                dataManager.PlayEffect(_PvpHalfTimeUI, "FX_Font_FirstHalf", Vector3.zero, Vector3.one, 0f, 3f, true);
                // Swaps the scoreboard background sprite to the one for this half from PVPUiAtlas.
                AssetsManager.GetInstance().SetUIAtlas(_halfTimeBgSprite, "PVPUiAtlas", "pvp_First Half");
                _halfTimeName.text = UnityHelp.GetTipsStringById(13003);
                break;
            case HalfTime.SecondHalf:
                dataManager.PlayEffect(_PvpHalfTimeUI, "FX_Font_SecondHalf", Vector3.zero, Vector3.one, 0f, 3f, true);
                AssetsManager.GetInstance().SetUIAtlas(_halfTimeBgSprite, "PVPUiAtlas", "pvp_Second Half");
                _halfTimeName.text = UnityHelp.GetTipsStringById(13004);
                break;
        }
        EventDelegate.Add(_PvpHalfTimeUI.GetComponent<TweenAlpha>().onFinished, OnHalfTimeShowFinished);
        _PvpHalfTimeUI.GetComponent<TweenAlpha>().ResetToBeginning();
        _PvpHalfTimeUI.GetComponent<TweenAlpha>().PlayForward();
        _PvpHalfTimeUI.GetComponent<TweenAlpha>().enabled = true;

        _PvpHalfTimeUI.gameObject.SetActive(true);

    }

    /// <summary>
    /// Runs when the half-time banner fades out. For the first half it activates every role and,
    /// when a ball exists, plays the jump ball and sets isJumpBallFinish; without a ball that flag
    /// stays false and Update keeps waiting at round 0. The effect downloads also start here, so
    /// skill and dunk effects can arrive after tip-off.
    /// </summary>
    void OnHalfTimeShowFinished()
    {
        UnityHelp.PlaySound(PvpUiCamera, "sfx_whistle", false, false, false);
        switch (_CurrentHalfTime)
        {
            case HalfTime.FirstHalf:
                foreach (GameObject obj in PVPMgrIns.GetRoleList())
                {
                    obj.SetActive(true);
                }
                if (PVPMgrIns.Ball != null)
                {
                    PVPMgrIns.Ball.SetActive(true);
                    PVPMgrIns.Ball.transform.GetComponent<Ball>().JumpBall_5v5();
                    isJumpBallFinish = true;
                }
                StartCoroutine(DownLoadDunkEffect());
                StartCoroutine(DownLoadMatchEffect());
                break;
            case HalfTime.SecondHalf:
                break;
        }
        // The pause is lifted for either half, including the second, whose case does nothing else.
        PVPMgrIns.isOnHalfTimePause = false;
    }
    /// <summary>
    /// Loads the court, ball and ball shadow from local bundles, one after another. Each new
    /// instance replaces a previous one, starts inactive, and its bundle is unloaded with
    /// Unload(false) so the instantiated objects survive. It then creates the hold-ball effect if
    /// needed and loads every lineup head atlas before setting isLoadSceneFinish.
    /// </summary>
    IEnumerator DownLoadMatchScene()
    {
        WWW scene = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "/model/Scene_5v5.unity3d");
        yield return scene;
        AssetBundle SceneAsset = scene.assetBundle;
        if (SceneAsset == null)
        {
            UnityEngine.Debug.LogError("PVP加载游戏比赛场景失败！");
            yield return null;
        }
        else
        {
            AssetBundleRequest request = SceneAsset.LoadAsync("Scene_5v5", typeof(GameObject));
            yield return request;
            // On a replay the previous court is still alive; destroying it first keeps only one
            // court.
            if (_pvp_scene != null)
            {
                Destroy(_pvp_scene);
            }
            _pvp_scene = Instantiate(request.asset) as GameObject;
            _pvp_scene.transform.position = Vector3.zero;
            _pvp_scene.transform.localScale = Vector3.one;
            _pvp_scene.layer = 19;
            _pvp_scene.SetActive(false);
            SceneAsset.Unload(false);
        }

        // The score-point transforms come from the court, so they are refreshed each time the
        // court is reloaded.
        if (_pvp_scene != null)
        {
            LeftPointObj = _pvp_scene.transform.Find("LeftPoint");
            RightPointObj = _pvp_scene.transform.Find("RightPoint");
            leftpoint = LeftPointObj.localPosition;
            rightpoint = RightPointObj.localPosition;
        }

        WWW ball = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "/model/Ball.unity3d");
        yield return ball;
        AssetBundle ballAsset = ball.assetBundle;
        if (ballAsset == null)
        {
            UnityEngine.Debug.LogError("PVP 加载篮球对象失败！");
            yield return null;
        }
        else
        {
            AssetBundleRequest request = ballAsset.LoadAsync("Ball", typeof(GameObject));
            yield return request;
            if (PVPMgrIns.Ball != null)
            {
                Destroy(PVPMgrIns.Ball);
            }
            PVPMgrIns.Ball = Instantiate(request.asset) as GameObject;
            PVPMgrIns.Ball.transform.position = Vector3.zero;
            PVPMgrIns.Ball.transform.localScale = Vector3.one;
            PVPMgrIns.Ball.SetActive(false);
            ballAsset.Unload(false);
        }

        WWW wwwShadow = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "/model/BallShadow.unity3d");
        yield return wwwShadow;
        AssetBundle shadowAsset = wwwShadow.assetBundle;
        if (shadowAsset == null)
        {
            UnityEngine.Debug.LogError("加载篮球影子对象失败！");
            yield return null;
        }
        else
        {
            AssetBundleRequest request = shadowAsset.LoadAsync("BallShadow", typeof(GameObject));
            yield return request;
            if (PVPMgrIns.BallShadow != null)
            {
                Destroy(PVPMgrIns.BallShadow);
            }
            // Uses the ball's position, so the ball must have loaded; the shadow is then moved
            // back to the origin and flattened to 0.35 on x and z.
            PVPMgrIns.BallShadow = Instantiate(request.asset, PVPMgrIns.Ball.transform.position, new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.BallShadow.transform.position = Vector3.zero;
            PVPMgrIns.BallShadow.transform.localScale = Vector3.one;
            PVPMgrIns.BallShadow.GetComponent<BallShadowScript>().transform.localScale = new Vector3(0.35f, 1f, 0.35f);
            PVPMgrIns.BallShadow.SetActive(false);
            shadowAsset.Unload(false);
        }

        // Unity reports a destroyed object as null, so once DestroyMatchObj has destroyed the
        // ToBeDestroyedList entries this check recreates the effect for the next match.
        if (PVPMgrIns.fxRoleHoldBall == null)
        {
            PVPMgrIns.fxRoleHoldBall = Instantiate(AssetsManager.GetInstance().GetObject("FX_Role_Start"), new Vector3(0f, 0f, 0f), new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxRoleHoldBall.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxRoleHoldBall);
        }

        //获取比赛中模型头像图片
        uint head_img_id = 0;
        // Head atlases are loaded before isLoadSceneFinish is set because SetHeadIconData, which
        // runs right after that flag, takes the atlas by name.
        for (byte i = 0; i < PVPMgrIns.GetOffenseMatchNum(); i++)
        {
            int playerid = (int)PVPMgrIns.GetOffensePlayerID(i);
            head_img_id = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid).head_img_id;
            resource_image_info image_info = StandardDataScript.GetInstance().GetResourceImagePathByImageID(head_img_id);
            // A missing image record is only logged; the atlas check below still runs on the empty
            // record.
            if (image_info.image_id == 0)
            {
                UnityEngine.Debug.LogError("攻方头像资源信息有误 playerid = " + playerid);
            }
            if (!AssetsManager.GetInstance().IsExistUIAtlas(image_info.iMageName))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle(image_info.iMageName, image_info.path, false));
            }
        }
        for (byte i = 0; i < PVPMgrIns.GetDefenceMatchNum(); i++)
        {
            int playerid = (int)PVPMgrIns.GetDefencePlayerID(i);
            if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
            {
                head_img_id = StandardDataScript.GetInstance().GetNpcInfoByID((short)playerid).head_img_id;
            }
            else
            {
                head_img_id = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid).head_img_id;
            }
            resource_image_info image_info = StandardDataScript.GetInstance().GetResourceImagePathByImageID(head_img_id);
            if (image_info.image_id == 0)
            {
                UnityEngine.Debug.LogError("守攻方头像资源信息有误 playerid = " + playerid);
            }
            if (!AssetsManager.GetInstance().IsExistUIAtlas(image_info.iMageName))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle(image_info.iMageName, image_info.path, false));
            }
        }
        isLoadSceneFinish = true;
    }

    IEnumerator DownLoadMatchPalyer()
    {
        //为了清理上一次比赛数据
        PVPMgrIns.GetRoleList().Clear();
        // The role list is cleared first so PVPMgrIns.AddObject below starts from an empty list
        // even when the previous match's roles were destroyed elsewhere.
        string[] buleBodyArray = new string[3];
        string[] greenBodyArray = new string[3];
        string[] purpleBodyArray = new string[3];
        string[] redBodyArray = new string[3];

        buleBodyArray[0] = "body_blue_xx_dark";
        buleBodyArray[1] = "body_blue_xx_light";
        buleBodyArray[2] = "body_blue_xx_normal";

        greenBodyArray[0] = "body_green_white_dark";
        greenBodyArray[1] = "body_green_white_light";
        greenBodyArray[2] = "body_green_white_normal";

        purpleBodyArray[0] = "body_purple_yellow_dark";
        purpleBodyArray[1] = "body_purple_yellow_light";
        purpleBodyArray[2] = "body_purple_yellow_normal";

        redBodyArray[0] = "body_red_white_dark";
        redBodyArray[1] = "body_red_white_light";
        redBodyArray[2] = "body_red_white_normal";

        List<string[]> roleBodyList = new List<string[]>();
        roleBodyList.Add(buleBodyArray);
        roleBodyList.Add(greenBodyArray);
        roleBodyList.Add(purpleBodyArray);
        roleBodyList.Add(redBodyArray);

        // New kit colours are drawn unless replaying; the loop redraws the second index until it
        // differs from the first, so the two teams never share a set.
        if (!isMatchReplaying)
        {
            teamIndex1 = UnityEngine.Random.Range(0, roleBodyList.Count);
            teamIndex2 = UnityEngine.Random.Range(0, roleBodyList.Count);
            while (teamIndex1 == teamIndex2)
            {
                teamIndex2 = UnityEngine.Random.Range(0, roleBodyList.Count);
            }
        }

        string[] offenseBody = roleBodyList[teamIndex1];
        string[] defnceBody = roleBodyList[teamIndex2];

        //球员身体
        WWW RoleModel = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "/model/RoleModel_Normal.unity3d");
        // The body bundle is loaded once and every player below is instantiated from the same
        // asset.
        yield return RoleModel;
        AssetBundle RoleAsset = RoleModel.assetBundle;
        if (RoleAsset == null)
        {
            UnityEngine.Debug.LogError("加载球员身体模型RoleModel_Normal.unity3d失败！");
            yield return null;
        }
        AssetBundleRequest RoleRequest = RoleAsset.LoadAsync("RoleModel_Normal", typeof(GameObject));
        yield return RoleRequest;
        //球员发型
        WWW RoleHairmodel = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "/model/RoleHairModelList.unity3d");
        yield return RoleHairmodel;
        AssetBundle RoleHairAsset = RoleHairmodel.assetBundle;
        if (RoleHairAsset == null)
        {
            UnityEngine.Debug.LogError("加载球员发型模型RoleHairModelList.unity3d失败！");
            yield return null;
        }
        // All hair models are loaded at once and matched by name per player.
        Object[] HairListObjList = RoleHairAsset.LoadAll(typeof(GameObject));

        // Incremented at the top of each pass, so bOffenseNum - 1 always equals i when the Player
        // fields are read below.
        byte bOffenseNum = 0;
        for (byte i = 0; i < PVPMgrIns.GetOffenseMatchNum(); i++)
        {
            bOffenseNum++;
            int playerid = (int)PVPMgrIns.GetOffensePlayerID(i);
            PlayerInfoBase _playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
            short playerPosition = _playerInfoBase.position;
            string playerName = PublicFunction.GetInstance().GetColorNameByQuality(_playerInfoBase.player_name, _playerInfoBase.quality);
            int hairType_id = (int)_playerInfoBase.hair_max_id;
            GameObject g_Role = Instantiate(RoleRequest.asset) as GameObject;
            GameObject g_Hair = null;
            foreach (Object hairObj in HairListObjList)
            {
                // Hair names use two-digit ids: hair id 7 looks for "RoleHairModel_07", id 12 for
                // "RoleHairModel_12". A player with no matching model leaves g_Hair null, so the
                // parenting below needs a match.
                if (hairObj.name == "RoleHairModel_" + hairType_id.ToString().PadLeft(2, '0'))
                {
                    g_Hair = Instantiate(hairObj) as GameObject;
                    break;
                }
            }
            g_Role.name = "Offense" + playerPosition;
            // The hair is attached to the head bone with a fixed local rotation so it follows the
            // head animation.
            g_Hair.transform.parent = g_Role.transform.FindChild("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");
            g_Hair.transform.localPosition = Vector3.zero;
            g_Hair.transform.localRotation = Quaternion.Euler(0f, 270f, 180f);
            g_Hair.transform.localScale = Vector3.one;

            // Roles stay hidden until OnChange_Over_SceneUI and the first-half banner activate
            // them.
            g_Role.SetActive(false);

            // Registered for DestroyMatchObj, which destroys everything in the list when the
            // result screen opens.
            PVPMgrIns.ToBeDestroyedList.Add(g_Role);
            PVPMgrIns.ToBeDestroyedList.Add(g_Hair);

            InitAnimation.GetInstance().AddAnimationToObject(g_Role.transform);

            g_Role.transform.FindChild("NamePanel/Lb_Name").GetComponent<UILabel>().text = playerName;
            g_Role.transform.FindChild("NamePanel/Lb_Name").gameObject.SetActive(false);
            g_Role.transform.FindChild("NamePanel/Lb_HitRate").gameObject.SetActive(false);
            g_Role.transform.FindChild("NamePanel").gameObject.SetActive(false);

            // One of the three shades is drawn per player, so teammates share a colour set but can
            // differ in shade.
            string bodyTextureName = offenseBody[UnityEngine.Random.Range(0, offenseBody.Length)];
            if (!AssetsManager.GetInstance().IsExistTexture(bodyTextureName))
            {
                // The body texture bundle is loaded only when the texture is not cached; each load
                // pauses this loop until it completes.
                yield return StartCoroutine(AssetsManager.LoadAssetBundle(bodyTextureName, "/model/" + bodyTextureName + ".unity3d", false));
            }
            g_Role.transform.FindChild("body_c").GetComponent<SkinnedMeshRenderer>().renderer.material.mainTexture = AssetsManager.GetInstance().GetTexture(bodyTextureName);

            g_Role.GetComponent<Player>().MySide = EachSide.Offense_Side;
            g_Role.GetComponent<Player>().RoleID = PVPMgrIns.GetOffensePlayerID((byte)(bOffenseNum - 1));
            g_Role.GetComponent<Player>().GameSystemsPos = PVPMgrIns.GetOffensePlayerPostion((byte)(bOffenseNum - 1));
            g_Role.GetComponent<Player>().Level = PVPMgrIns.GetOffensePlayerLevel((byte)(bOffenseNum - 1));
            // Offense players start facing Vector3.back; defense players get no direction here.
            g_Role.GetComponent<Player>().SetDirection(Vector3.back);
            g_Role.GetComponent<Player>().SetPlayerStand(gameObject);
            g_Role.GetComponent<Player>().IsActionFinish = false;

            PVPMgrIns.AddObject(g_Role);
        }

        byte bDefenceNum = 0;
        for (byte i = 0; i < PVPMgrIns.GetDefenceMatchNum(); i++)
        {
            bDefenceNum++;
            int playerid = (int)PVPMgrIns.GetDefencePlayerID(i);
            int hairType_id = 0;
            short playerPosition = 0;
            string playerName = string.Empty;
            if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
            {
                NPCPlayerInfo _npcPlayerInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)playerid);
                hairType_id = (int)_npcPlayerInfo.hair_max_id;
                playerPosition = _npcPlayerInfo.position;
                playerName = PublicFunction.GetInstance().GetColorNameByQuality(_npcPlayerInfo.player_name, _npcPlayerInfo.quality);
            }
            else
            {
                PlayerInfoBase _playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
                hairType_id = (int)_playerInfoBase.hair_max_id;
                playerPosition = _playerInfoBase.position;
                playerName = PublicFunction.GetInstance().GetColorNameByQuality(_playerInfoBase.player_name, _playerInfoBase.quality);
            }
            GameObject g_Role = Instantiate(RoleRequest.asset) as GameObject;
            GameObject g_Hair = null;
            foreach (Object hairObj in HairListObjList)
            {
                if (hairObj.name == "RoleHairModel_" + hairType_id.ToString().PadLeft(2, '0'))
                {
                    g_Hair = Instantiate(hairObj) as GameObject;
                    break;
                }
            }
            g_Role.name = "Defense" + playerPosition;
            g_Hair.transform.parent = g_Role.transform.FindChild("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head");
            g_Hair.transform.localPosition = Vector3.zero;
            g_Hair.transform.localRotation = Quaternion.Euler(0f, 270f, 180f);
            g_Hair.transform.localScale = Vector3.one;

            g_Role.SetActive(false);

            PVPMgrIns.ToBeDestroyedList.Add(g_Role);
            PVPMgrIns.ToBeDestroyedList.Add(g_Hair);

            InitAnimation.GetInstance().AddAnimationToObject(g_Role.transform);

            g_Role.transform.FindChild("NamePanel/Lb_Name").GetComponent<UILabel>().text = playerName;
            g_Role.transform.FindChild("NamePanel/Lb_Name").gameObject.SetActive(false);
            g_Role.transform.FindChild("NamePanel/Lb_HitRate").gameObject.SetActive(false);
            g_Role.transform.FindChild("NamePanel").gameObject.SetActive(false);

            string bodyTextureName = defnceBody[UnityEngine.Random.Range(0, defnceBody.Length)];
            if (!AssetsManager.GetInstance().IsExistTexture(bodyTextureName))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle(bodyTextureName, "/model/" + bodyTextureName + ".unity3d", false));
            }
            g_Role.transform.FindChild("body_c").GetComponent<SkinnedMeshRenderer>().renderer.material.mainTexture = AssetsManager.GetInstance().GetTexture(bodyTextureName);

            g_Role.GetComponent<Player>().MySide = EachSide.Defence_Side;
            g_Role.GetComponent<Player>().RoleID = PVPMgrIns.GetDefencePlayerID((byte)(bDefenceNum - 1));
            g_Role.GetComponent<Player>().GameSystemsPos = PVPMgrIns.GetDefencePlayerPostion((byte)(bDefenceNum - 1));
            g_Role.GetComponent<Player>().Level = PVPMgrIns.GetDefencePlayerLevel((byte)(bDefenceNum - 1));

            g_Role.GetComponent<Player>().SetPlayerStand(gameObject);
            g_Role.GetComponent<Player>().IsActionFinish = false;
            PVPMgrIns.AddObject(g_Role);
        }
        // Unload(false) releases the bundles while keeping the instances made from them.
        RoleAsset.Unload(false);
        RoleHairAsset.Unload(false);
        isLoadPlayersFinish = true;
    }
    /// <summary>
    /// Creates each dunk effect once and keeps it hidden and registered for cleanup. Only
    /// FX_Dunk_End has its bundle loaded here; the start-particle effects are fetched directly, so
    /// their assets must already be available in AssetsManager.
    /// </summary>
    IEnumerator DownLoadDunkEffect()
    {
        if (PVPMgrIns.fxDunkEnd == null)
        {
            //dunk特效资源
            if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Dunk_End"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Dunk_End", "effect/FX_Dunk_End.unity3d", false));
            }
            PVPMgrIns.fxDunkEnd = Instantiate(AssetsManager.GetInstance().GetObject("FX_Dunk_End"), new Vector3(0f, 0f, 0f), new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxDunkEnd.transform.localPosition = Vector3.zero;
            PVPMgrIns.fxDunkEnd.transform.localScale = Vector3.one;
            PVPMgrIns.fxDunkEnd.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxDunkEnd);
        }
        if (PVPMgrIns.fxDunkStartParticleHips == null)
        {
            PVPMgrIns.fxDunkStartParticleHips = Instantiate(AssetsManager.GetInstance().GetObject("FX_DunkStart_Particle_Hips"), new Vector3(0f, 0f, 0f), new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxDunkStartParticleHips.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxDunkStartParticleHips);
        }
        if (PVPMgrIns.fxDunkStartParticleHead == null)
        {
            PVPMgrIns.fxDunkStartParticleHead = Instantiate(AssetsManager.GetInstance().GetObject("FX_DunkStart_Particle_Head"), new Vector3(0f, 0f, 0f), new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxDunkStartParticleHead.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxDunkStartParticleHead);
        }
        if (PVPMgrIns.fxDunkStartParticleFootLeft == null)
        {
            PVPMgrIns.fxDunkStartParticleFootLeft = Instantiate(AssetsManager.GetInstance().GetObject("FX_DunkStart_Particle_Foot_Left"), new Vector3(0f, 0f, 0f), new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxDunkStartParticleFootLeft.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxDunkStartParticleFootLeft);
        }
        if (PVPMgrIns.fxDunkStartParticleFootRight == null)
        {
            PVPMgrIns.fxDunkStartParticleFootRight = Instantiate(AssetsManager.GetInstance().GetObject("FX_DunkStart_Particle_Foot_Right"), new Vector3(0f, 0f, 0f), new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxDunkStartParticleFootRight.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxDunkStartParticleFootRight);
        }
        if (PVPMgrIns.fxDunkStartParticleHandLeft == null)
        {
            PVPMgrIns.fxDunkStartParticleHandLeft = Instantiate(AssetsManager.GetInstance().GetObject("FX_DunkStart_Particle_Hand_Left"), new Vector3(0f, 0f, 0f), new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxDunkStartParticleHandLeft.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxDunkStartParticleHandLeft);
        }
        if (PVPMgrIns.fxDunkStartParticleHandRight == null)
        {
            PVPMgrIns.fxDunkStartParticleHandRight = Instantiate(AssetsManager.GetInstance().GetObject("FX_DunkStart_Particle_Hand_Right"), new Vector3(0f, 0f, 0f), new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxDunkStartParticleHandRight.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxDunkStartParticleHandRight);
        }
    }

    /// <summary>
    /// Creates the skill-release, crossover and dizziness effects one by one, loading each bundle
    /// only when missing. Any that already exist and were not destroyed are reused.
    /// </summary>
    IEnumerator DownLoadMatchEffect()
    {
        if (PVPMgrIns.fxCompetitionSkillReleaseFire == null)
        {
            if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Competition_SkillRelease_Fire"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Competition_SkillRelease_Fire", "effect/FX_Competition_SkillRelease_Fire.unity3d", false));
            }
            PVPMgrIns.fxCompetitionSkillReleaseFire = Instantiate(AssetsManager.GetInstance().GetObject("FX_Competition_SkillRelease_Fire"), Vector3.zero, new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxCompetitionSkillReleaseFire.name = "Fx_SkillBg_Fire";
            // Parenting the skill backgrounds under the prompt makes them show and hide with it;
            // ShowSkillPrompt and OnSkillPromptFinish toggle them.
            PVPMgrIns.fxCompetitionSkillReleaseFire.transform.parent = _SkillPromptUI;
            PVPMgrIns.fxCompetitionSkillReleaseFire.transform.localPosition = Vector3.zero;
            PVPMgrIns.fxCompetitionSkillReleaseFire.transform.localScale = Vector3.one;
            PVPMgrIns.fxCompetitionSkillReleaseFire.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxCompetitionSkillReleaseFire);
        }
        if (PVPMgrIns.fxCompetitionSkillReleaseFlash == null)
        {
            if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Competition_SkillRelease_Flash"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Competition_SkillRelease_Flash", "effect/FX_Competition_SkillRelease_Flash.unity3d", false));
            }
            PVPMgrIns.fxCompetitionSkillReleaseFlash = Instantiate(AssetsManager.GetInstance().GetObject("FX_Competition_SkillRelease_Flash"), Vector3.zero, new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxCompetitionSkillReleaseFlash.name = "Fx_SkillBg_Flash";
            PVPMgrIns.fxCompetitionSkillReleaseFlash.transform.parent = _SkillPromptUI;
            PVPMgrIns.fxCompetitionSkillReleaseFlash.transform.localPosition = Vector3.zero;
            PVPMgrIns.fxCompetitionSkillReleaseFlash.transform.localScale = Vector3.one;
            PVPMgrIns.fxCompetitionSkillReleaseFlash.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxCompetitionSkillReleaseFlash);
        }
        if (PVPMgrIns.fxRoleCrossover == null)
        {
            if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Role_Crossover"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Role_Crossover", "effect/FX_Role_Crossover.unity3d", false));
            }
            PVPMgrIns.fxRoleCrossover = Instantiate(AssetsManager.GetInstance().GetObject("FX_Role_Crossover"), Vector3.zero, new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxRoleCrossover.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxRoleCrossover);
        }
        if (PVPMgrIns.fxRoleDizziness == null)
        {
            if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Role_Yun"))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Role_Yun", "effect/FX_Role_Yun.unity3d", false));
            }
            GameObject fxTransform = AssetsManager.GetInstance().GetObject("FX_Role_Yun") as GameObject;
            PVPMgrIns.fxRoleDizziness = Instantiate(fxTransform, Vector3.zero, new Quaternion(0, 0, 0, 1)) as GameObject;
            PVPMgrIns.fxRoleDizziness.SetActive(false);
            PVPMgrIns.ToBeDestroyedList.Add(PVPMgrIns.fxRoleDizziness);
        }
    }

    /// <summary>
    /// Puts the match into a neutral state for the result screen. Time returns to 1×, normal camera
    /// mode lets LateUpdate zoom back out, and the reconnect UI that SetMatchTeamSceneUI disabled
    /// is turned back on. The ball is detached and hidden and all head tips are cleared.
    /// </summary>
    void ResetMatchObjData()
    {
        PVPMgrIns.gameTimeScale = 1f;
        // Applies the reset scale at once; LateUpdate applies it again when the camera reaches
        // normal size.
        GameTimeScale(PVPMgrIns.gameTimeScale);
        PVPMgrIns.normalCameraMode = true;
        _pvp_ui.GetComponent<ReConnectServerUI>().enabled = true;
        _pvp_scene.SetActive(true);
        PVPMgrIns.Ball.transform.parent = null;
        PVPMgrIns.Ball.transform.position = Vector3.zero;
        PVPMgrIns.Ball.transform.localScale = Vector3.one;
        PVPMgrIns.Ball.SetActive(false);
        PVPMgrIns.BallShadow.transform.position = Vector3.zero;
        PVPMgrIns.BallShadow.SetActive(false);
        foreach (GameObject headUI in offenseHeadUIDic.Values)
        {
            headUI.transform.Find("Tipes").gameObject.SetActive(false);
        }
        foreach (GameObject headUI in defenseHeadUIDic.Values)
        {
            headUI.transform.Find("Tipes").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys everything registered in ToBeDestroyedList (players, hair and effects) and empties
    /// the list. It also stops and removes every AudioSource on the UI camera. The role list in
    /// PVPManager is not emptied here; DownLoadMatchPalyer clears it before the next load.
    /// </summary>
    void DestroyMatchObj()
    {
        for (int i = 0; i < PVPMgrIns.ToBeDestroyedList.Count; i++)
        {
            if (PVPMgrIns.ToBeDestroyedList[i] != null)
            {
                Destroy(PVPMgrIns.ToBeDestroyedList[i]);
            }
        }
        PVPMgrIns.ToBeDestroyedList.Clear();
        AudioSource[] audioSources = PVPMgrIns.PvpUiCamera.GetComponents<AudioSource>();
        if (audioSources != null)
        {
            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i].Stop();
                Destroy(audioSources[i]);
            }
        }
    }

    //在头顶那块显示球员行为
    void SetPlayerMoraleDisplay(EachSide teamSide, int playerId, byte curMorale)
    {
        // Draws morale as four pips in three tiers. Up to 4, that many pips are d1. From 5 to 8
        // all are d1 and the first (m - 4) become d2. From 9 to 12 all are d2 and the first (m -
        // 8) become d3. Above 12 all are d3.
        GameObject headUI = null;
        if (teamSide == EachSide.Offense_Side)
        {
            headUI = offenseHeadUIDic[playerId];
        }
        if (teamSide == EachSide.Defence_Side)
        {
            headUI = defenseHeadUIDic[playerId];
        }
        UISprite[] moraleSprites = new UISprite[4];
        for (int i = 0; i < moraleSprites.Length; i++)
        {
            moraleSprites[i] = headUI.transform.Find("MoraleBg/MoraleItem_" + (i + 1)).GetComponent<UISprite>();
            moraleSprites[i].spriteName = "";
        }
        // Example: curMorale 6 gives one = 1.5, so all four are set to d1 and then the first two
        // to d2, giving d2 d2 d1 d1. curMorale 0 leaves every pip blank.
        float one = (float)curMorale / (float)moraleSprites.Length;
        if (one <= 1)
        {
            for (int i = 0; i < curMorale; i++)
            {
                moraleSprites[i].spriteName = "morale_d1";
            }
        }
        if (one > 1 && one <= 2)
        {
            for (int i = 0; i < moraleSprites.Length; i++)
            {
                moraleSprites[i].spriteName = "morale_d1";
            }
            for (int i = 0; i < curMorale - moraleSprites.Length; i++)
            {
                moraleSprites[i].spriteName = "morale_d2";
            }
        }
        if (one > 2 && one <= 3)
        {
            for (int i = 0; i < moraleSprites.Length; i++)
            {
                moraleSprites[i].spriteName = "morale_d2";
            }
            for (int i = 0; i < curMorale - moraleSprites.Length * 2; i++)
            {
                moraleSprites[i].spriteName = "morale_d3";
            }
        }
        if (one > 3)
        {
            for (int i = 0; i < moraleSprites.Length; i++)
            {
                moraleSprites[i].spriteName = "morale_d3";
            }
        }
    }

    /// <summary>
    /// Inside FixedUpdate Time.deltaTime equals fixedDeltaTime (0.02 × timeScale), so the head
    /// bounce advances in steps scaled by the match speed.
    /// </summary>
    void FixedUpdate()
    {
        if (isPlaySceneUIAnimation)
        {
            PlaySceneUIAnimation();
        }
    }

    /// <summary>
    /// Invoked three seconds of scaled time after the last packet; Update opens the result screen
    /// on its next pass.
    /// </summary>
    void ToShowResultUI()
    {
        _uistate = SencesSequence.TheMatchResult_Scene;
    }

    /// <summary>
    /// Offense and defense scores use base x positions -85 and 25 on the scoreboard.
    /// </summary>
    void UpdateMatchScore()
    {
        UnityEngine.Debug.Log("更新比赛分数： 攻方分数 = " + PVPMgrIns.OffenseSocre + "   守方分数 =" + PVPMgrIns.DefenseSocre);
        SetScoreDisplay("Scoreboard/OffenseScore", PVPMgrIns.OffenseSocre, -85f);
        SetScoreDisplay("Scoreboard/DeffenseScore", PVPMgrIns.DefenseSocre, 25f);
    }

    void SetScoreDisplay(string scorePath, int score, float baseX)
    {
        // Shifts the score right by 15 per extra digit so it stays aligned. Example: 57 is padded
        // to "057", giving Scorex100 = pNum_0 (hidden), Scorex10 = pNum_5 and Scorex1 = pNum_7,
        // placed at baseX + 15. Only three digit sprites exist, so scores are expected to stay
        // within 0–999.
        if (score >= 100)
        {
            Scenes_UI.FindChild(scorePath).localPosition = new Vector3(baseX + 30f, -41f, -9f);
        }
        else if (score >= 10)
        {
            Scenes_UI.FindChild(scorePath).localPosition = new Vector3(baseX + 15f, -41f, -9f);
        }
        else if (score >= 0)
        {
            Scenes_UI.FindChild(scorePath).localPosition = new Vector3(baseX, -41f, -9f);
        }
        Transform scorex1 = Scenes_UI.FindChild(scorePath + "/Scorex1");
        Transform scorex10 = Scenes_UI.FindChild(scorePath + "/Scorex10");
        Transform scorex100 = Scenes_UI.FindChild(scorePath + "/Scorex100");
        scorex1.gameObject.SetActive(score >= 0);
        scorex10.gameObject.SetActive(score >= 10);
        scorex100.gameObject.SetActive(score >= 100);
        UISprite[] digitSprites = new UISprite[3];
        digitSprites[0] = scorex100.GetComponent<UISprite>();
        digitSprites[1] = scorex10.GetComponent<UISprite>();
        digitSprites[2] = scorex1.GetComponent<UISprite>();
        char[] digits = score.ToString().PadLeft(3, '0').ToCharArray();
        for (int i = 0; i < digits.Length; i++)
        {
            digitSprites[i].atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
            digitSprites[i].spriteName = "pNum_" + digits[i];
        }
    }

    void DelayUpdate()
    {
        // Greys out and disables the left arrow on page 0 and the right arrow on page 5, matching
        // the six statistics windows.
        if (DataSum_UI != null && DataSum_UI.gameObject.activeSelf)
        {
            DataSum_UI.Find("TurnLeft/Sp_TurnLeft").GetComponent<UISprite>().color = PVPMgrIns.DataSumCurIndex == 0 ? Color.grey : Color.white;
            DataSum_UI.Find("TurnLeft/Sp_TurnLeft").GetComponent<BoxCollider>().enabled = PVPMgrIns.DataSumCurIndex == 0 ? false : true;
            DataSum_UI.Find("TurnRight/Sp_TurnRight").GetComponent<UISprite>().color = PVPMgrIns.DataSumCurIndex == 5 ? Color.grey : Color.white;
            DataSum_UI.Find("TurnRight/Sp_TurnRight").GetComponent<BoxCollider>().enabled = PVPMgrIns.DataSumCurIndex == 5 ? false : true;
        }
    }

    void Update()
    {
        // The arrow state is refreshed only every 20th frame.
        if (Time.frameCount % 20 == 0)
        {
            DelayUpdate();
        }
        //资源加载完成
        if (isLoadSceneFinish && isLoadPlayersFinish && isTeamShowFinish)
        {
            // The flags are cleared before the switch coroutine starts, so it runs only once per
            // load.
            isLoadSceneFinish = false;
            isLoadPlayersFinish = false;
            isTeamShowFinish = false;
            StartCoroutine(OnChange_Over_SceneUI());
        }
        //更新篮球打板特效类型
        if (PVPMgrIns.isPlayDunkBackBoardEffect)
        {
            // The flag is consumed immediately, so each request places and shows the dunk effect
            // once.
            PVPMgrIns.isPlayDunkBackBoardEffect = false;
            if (PVPMgrIns.dunkBackBoardEffectPos == BackBoardEffectPosEnum.PlayInLeftPoint)
            {
                if (PVPMgrIns.fxDunkEnd != null)
                {
                    PVPMgrIns.fxDunkEnd.transform.localPosition = leftpoint;
                    PVPMgrIns.fxDunkEnd.SetActive(true);
                }
            }
            if (PVPMgrIns.dunkBackBoardEffectPos == BackBoardEffectPosEnum.PlayInRightPoint)
            {
                if (PVPMgrIns.fxDunkEnd != null)
                {
                    PVPMgrIns.fxDunkEnd.transform.localPosition = rightpoint;
                    PVPMgrIns.fxDunkEnd.SetActive(true);
                }
            }
        }
        //重打一场重新加载数据
        if (PVPMgrIns.isFightAgain)
        {
            // Set outside this class when a new challenge is ready. Any open card-draw UI is
            // closed and the new war record is loaded.
            PVPMgrIns.isFightAgain = false;
            if (dataManager.extractCardUI != null)
            {
                dataManager.CloseExtractCardUI();
            }
            StartCoroutine(LoadWarAgainText());
        }
        // Error codes above 0 are handled once, then reset to -1.
        if (PVPMgrIns.WarErrorType > 0)
        {
            DealError((short)PVPMgrIns.WarErrorType);
            PVPMgrIns.WarErrorType = -1;
        }


        switch (_uistate)
        {
            case SencesSequence.TheCompetition_Scene:
                // Each event block follows the same pattern: consume the flag, read teamSide and
                // playerId from its hashtable, show the head tip and notice, clear the table.
                // Example goal: score 3 and addedScore 1 picks the three-point tip, formats tip
                // 13024 with "3" and "3(+1)", shows "+3(+1)" at the scoring side's point and
                // redraws the score.
                if (PVPMgrIns.isGoal && PVPMgrIns.hashPlayerScore.Count > 0)
                {
                    PVPMgrIns.isGoal = false;
                    EachSide teamSide = (EachSide)PVPMgrIns.hashPlayerScore["teamSide"];
                    int playerId = (int)PVPMgrIns.hashPlayerScore["playerId"];
                    int score = (int)PVPMgrIns.hashPlayerScore["score"];
                    int addedScore = (int)PVPMgrIns.hashPlayerScore["addedScore"];
                    GameObject headUI = null;
                    if (teamSide == EachSide.Offense_Side)
                    {
                        headUI = offenseHeadUIDic[playerId];
                    }
                    if (teamSide == EachSide.Defence_Side)
                    {
                        headUI = defenseHeadUIDic[playerId];
                    }
                    if (headUI != null)
                    {
                        // A score of exactly 2 gets the two-point tip; any other value gets the
                        // three-point tip.
                        ShowPlayerTipesInfo(playerId, score == 2 ? "pvp_liangfen" : "pvp_sanfen", teamSide);
                        string addedScoreMark = addedScore == 0 ? "" : "(+" + addedScore.ToString() + ")";
                        ShowMatchNotice(playerId, string.Format(UnityHelp.GetTipsStringById(13024), score.ToString(), (score.ToString() + addedScoreMark)), teamSide);
                    }
                    ShowBasketBoardPointInfo(playerId, score, addedScore, teamSide);
                    PVPMgrIns.hashPlayerScore.Clear();
                    UpdateMatchScore();
                }
                if (PVPMgrIns.isRebound && PVPMgrIns.hashPlayerRebound.Count > 0)
                {
                    PVPMgrIns.isRebound = false;
                    EachSide teamSide = (EachSide)PVPMgrIns.hashPlayerRebound["teamSide"];
                    int playerId = (int)PVPMgrIns.hashPlayerRebound["playerId"];
                    GameObject headUI = null;
                    if (teamSide == EachSide.Offense_Side)
                    {
                        headUI = offenseHeadUIDic[playerId];
                    }
                    if (teamSide == EachSide.Defence_Side)
                    {
                        headUI = defenseHeadUIDic[playerId];
                    }
                    if (headUI != null)
                    {
                        ShowPlayerTipesInfo(playerId, "pvp_lanban", teamSide);
                        ShowMatchNotice(playerId, UnityHelp.GetTipsStringById(13025), teamSide);
                    }
                    PVPMgrIns.hashPlayerRebound.Clear();
                }
                if (PVPMgrIns.isSteal && PVPMgrIns.hashPlayerSteal.Count > 0)
                {
                    PVPMgrIns.isSteal = false;
                    EachSide teamSide = (EachSide)PVPMgrIns.hashPlayerSteal["teamSide"];
                    int playerId = (int)PVPMgrIns.hashPlayerSteal["playerId"];
                    GameObject headUI = null;
                    if (teamSide == EachSide.Offense_Side)
                    {
                        headUI = offenseHeadUIDic[playerId];
                    }
                    if (teamSide == EachSide.Defence_Side)
                    {
                        headUI = defenseHeadUIDic[playerId];
                    }
                    if (headUI != null)
                    {
                        ShowPlayerTipesInfo(playerId, "pvp_qiangduan", teamSide);
                        ShowMatchNotice(playerId, UnityHelp.GetTipsStringById(13026), teamSide);
                    }
                    PVPMgrIns.hashPlayerSteal.Clear();
                }
                if (PVPMgrIns.isCap && PVPMgrIns.hashPlayerCap.Count > 0)
                {
                    PVPMgrIns.isCap = false;
                    EachSide teamSide = (EachSide)PVPMgrIns.hashPlayerCap["teamSide"];
                    int playerId = (int)PVPMgrIns.hashPlayerCap["playerId"];
                    GameObject headUI = null;
                    if (teamSide == EachSide.Offense_Side)
                    {
                        headUI = offenseHeadUIDic[playerId];
                    }
                    if (teamSide == EachSide.Defence_Side)
                    {
                        headUI = defenseHeadUIDic[playerId];
                    }
                    if (headUI != null)
                    {
                        ShowPlayerTipesInfo(playerId, "pvp_gaimao", teamSide);
                        ShowMatchNotice(playerId, UnityHelp.GetTipsStringById(13027), teamSide);
                    }
                    PVPMgrIns.hashPlayerCap.Clear();
                }
                if (PVPMgrIns.isDunk && PVPMgrIns.hashPlayerDunk.Count > 0)
                {
                    PVPMgrIns.isDunk = false;
                    // A dunk shakes this object's rotation by 2 degrees on z for 0.6 seconds.
                    iTween.ShakeRotation(gameObject, new Vector3(0, 0, 2), 0.6f);
                    EachSide teamSide = (EachSide)PVPMgrIns.hashPlayerDunk["teamSide"];
                    int playerId = (int)PVPMgrIns.hashPlayerDunk["playerId"];
                    int score = (int)PVPMgrIns.hashPlayerDunk["score"];
                    int addedScore = (int)PVPMgrIns.hashPlayerDunk["addedScore"];
                    GameObject headUI = null;
                    if (teamSide == EachSide.Offense_Side)
                    {
                        headUI = offenseHeadUIDic[playerId];
                    }
                    if (teamSide == EachSide.Defence_Side)
                    {
                        headUI = defenseHeadUIDic[playerId];
                    }
                    if (headUI != null)
                    {
                        ShowPlayerTipesInfo(playerId, "pvp_koulan", teamSide);
                        string addedScoreMark = addedScore == 0 ? "" : "(+" + addedScore.ToString() + ")";
                        ShowMatchNotice(playerId, string.Format(UnityHelp.GetTipsStringById(13028), score.ToString() + addedScoreMark), teamSide);
                    }
                    ShowBasketBoardPointInfo(playerId, score, addedScore, teamSide);
                    PVPMgrIns.hashPlayerDunk.Clear();
                    UpdateMatchScore();
                }
                if (PVPMgrIns.isAssist && PVPMgrIns.hashPlayerAssist.Count > 0)
                {
                    PVPMgrIns.isAssist = false;
                    EachSide teamSide = (EachSide)PVPMgrIns.hashPlayerAssist["teamSide"];
                    int playerId = (int)PVPMgrIns.hashPlayerAssist["playerId"];
                    GameObject headUI = null;
                    if (teamSide == EachSide.Offense_Side)
                    {
                        headUI = offenseHeadUIDic[playerId];
                    }
                    if (teamSide == EachSide.Defence_Side)
                    {
                        headUI = defenseHeadUIDic[playerId];
                    }
                    if (headUI != null)
                    {
                        ShowPlayerTipesInfo(playerId, "pvp_zhugong", teamSide);
                    }
                    PVPMgrIns.hashPlayerAssist.Clear();
                }

                // A pending prompt is shown instead of refreshing skill effects that frame;
                // otherwise effects refresh every frame.
                if (SkillMgrIns.isShowSkillPrompt)
                {
                    SkillMgrIns.isShowSkillPrompt = false;
                    ShowSkillPrompt();
                }
                else
                {
                    SkillMgrIns.UpdateAllRoleSkillEffect();
                }

                // A new round is read only when every role has finished its action and the match
                // is still running.
                if (IsFinishRecordAction() && !isMatchOver)
                {
                    // Round 0 waits for the jump ball. This return, like the one below, leaves
                    // Update entirely, so the tap effect and purchase check are skipped that
                    // frame.
                    if (PVPMgrIns.currentMatchTimes == 0 && !isJumpBallFinish)
                    {
                        return;
                    }
                    // A null packet means the record is used up: the match ends, sounds play and
                    // the result screen is scheduled.
                    GameRecord pkt = PVPMgrIns.GetPacket();
                    // Taken from ReadRecordTimes after GetPacket and copied into each Player's
                    // RecordNum below.
                    PVPMgrIns.currentMatchTimes = PVPMgrIns.ReadRecordTimes;
                    if (pkt == null)
                    {
                        isMatchOver = true;
                        UnityHelp.PlaySound(PvpUiCamera, "sfx_whistle", false, false, false);
                        UnityHelp.PlaySound(PvpUiCamera, "sfx_crowd", false, false, false);
                        Invoke("ToShowResultUI", 3.0f);
                        return;
                    }
                    // The clock counts each half separately. With matchMaxTimes 240, max_time is
                    // 120: remaining 240 shows getTime(120) and 121 shows getTime(1). At 120 the
                    // clock shows getTime(120) and the second-half banner starts. An odd total
                    // such as 241 gives the first half 121 rounds.
                    ushort max_time = (ushort)(matchMaxTimes / 2);
                    if (remainingTimes > max_time)
                    {
                        _halfTimeLabel.text = PVPMgrIns.getTime(remainingTimes - max_time);
                    }
                    else
                    {
                        _halfTimeLabel.text = PVPMgrIns.getTime(remainingTimes);
                    }

                    if (remainingTimes - max_time == 0)
                    {
                        ShowHalfTime(HalfTime.SecondHalf);
                    }
                    remainingTimes--;
                    // Each lineup player is found by position and gets the packet's start and end
                    // positions, action, holding state, result, morale and skill data for the
                    // round.
                    for (byte i = 0; i < PVPMgrIns.GetOffenseMatchNum(); i++)
                    {
                        float posBeginX = 0f;
                        float posBeginZ = 0f;
                        float posEndX = 0f;
                        float posEndZ = 0f;

                        EPlayPosition teampos = PVPMgrIns.GetOffensePlayerPostion(i);
                        GameObject obj = PVPMgrIns.GetGameObject(EachSide.Offense_Side, teampos);
                        if (obj != null)
                        {
                            Player player = obj.GetComponent<Player>();
                            Skill skill = obj.GetComponent<Skill>();
                            pkt.GetOffenseBeginPos(ref posBeginX, ref posBeginZ, (byte)teampos);
                            pkt.GetOffenseEndPos(ref posEndX, ref posEndZ, (byte)teampos);
                            player.RecordNum = PVPMgrIns.currentMatchTimes;
                            player.SetPosition(new Vector2(posBeginX, posBeginZ));
                            player.EndPos = new Vector2(posEndX, posEndZ);
                            LegData data = pkt.GetOffenseRecordData((byte)teampos);
                            player.SkillStatus = (PLAY_SKILL_STATUS)data.status;
                            player.ActionState = (PLAY_ACTION_STATUS)data.action;
                            player.ActionTarget = (ACTION_TARGET)data.actiontarget;
                            player.HoldingBallStatus = (PLAY_HOLDING_STATUS)data.curstatus;
                            player.ActionResult = (PLAY_ACTION_RESULT)data.actionResult;
                            // Both hit rates are capped at 100 before being stored.
                            player.HitRate = data.actiontarget > 100 ? (byte)100 : data.actiontarget;
                            player.BaseHitRate = data.baseHitRate > 100 ? (byte)100 : data.baseHitRate;
                            player.AddedScore = data.addedScore;
                            player.curMorale = data.curMorale;
                            skill.releaseSkillFlag = data.releaseSkillFlag;
                            skill.releaseSkillNum = data.releaseSkillNum;
                            skill.releaseSkillList = data.releaseSkillList;
                            SetPlayerMoraleDisplay(EachSide.Offense_Side, player.RoleID, player.curMorale);
                            // Clearing the flag makes IsFinishRecordAction hold the next round
                            // until every role reports its action finished.
                            player.IsActionFinish = false;
                        }
                    }
                    for (byte i = 0; i < PVPMgrIns.GetDefenceMatchNum(); i++)
                    {
                        float posBeginX = 0f;
                        float posBeginZ = 0f;
                        float posEndX = 0f;
                        float posEndZ = 0f;
                        EPlayPosition teampos = PVPMgrIns.GetDefencePlayerPostion(i);
                        GameObject obj = PVPMgrIns.GetGameObject(EachSide.Defence_Side, teampos);
                        if (obj != null)
                        {
                            Player player = obj.GetComponent<Player>();
                            Skill skill = obj.GetComponent<Skill>();
                            pkt.GetDefenceBeginPos(ref posBeginX, ref posBeginZ, (byte)teampos);
                            pkt.GetDefenceEndPos(ref posEndX, ref posEndZ, (byte)teampos);
                            player.RecordNum = PVPMgrIns.currentMatchTimes;
                            player.SetPosition(new Vector2(posBeginX, posBeginZ));
                            player.EndPos = new Vector2(posEndX, posEndZ);
                            LegData data = pkt.GetDefenceRecordData((byte)teampos);
                            player.SkillStatus = (PLAY_SKILL_STATUS)data.status;
                            player.ActionState = (PLAY_ACTION_STATUS)data.action;
                            player.ActionTarget = (ACTION_TARGET)data.actiontarget;
                            player.HoldingBallStatus = (PLAY_HOLDING_STATUS)data.curstatus;
                            player.ActionResult = (PLAY_ACTION_RESULT)data.actionResult;
                            player.HitRate = data.actiontarget > 100 ? (byte)100 : data.actiontarget;
                            player.BaseHitRate = data.baseHitRate > 100 ? (byte)100 : data.baseHitRate;
                            player.AddedScore = data.addedScore;
                            player.curMorale = data.curMorale;

                            skill.releaseSkillFlag = data.releaseSkillFlag;
                            skill.releaseSkillNum = data.releaseSkillNum;
                            skill.releaseSkillList = data.releaseSkillList;
                            SetPlayerMoraleDisplay(EachSide.Defence_Side, player.RoleID, player.curMorale);
                            player.IsActionFinish = false;
                        }
                    }
                    Debug.Log("球员行为动作及技能效果更新，当前回合数:" + PVPMgrIns.currentMatchTimes);
                    // PVPManager is told after every player has this round's data.
                    PVPMgrIns.OnUpdataPlayerActionAndSkill();
                }
                break;
            case SencesSequence.TeamShowing_Scene:
                {
                    // The state is cleared before the coroutine starts so the intro fill runs only
                    // once.
                    _uistate = SencesSequence.Max_Scene;
                    StartCoroutine(SetTeamShowData());
                }
                break;
            case SencesSequence.TheMatchResult_Scene:
                _uistate = SencesSequence.Max_Scene;
                // The match page leaves the page list; ShowMatchResult then runs up to its first
                // yield and hides the match panels. Reset and destroy follow, leaving only the
                // ball, shadow and court alive.
                UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.PVPUI_SceneUI);
                StartCoroutine(ShowMatchResult());
                ResetMatchObjData();
                DestroyMatchObj();
                break;
            case SencesSequence.DataStatistics_Scene:
                // Set by the DataSum button; SetDataSum fills and shows the statistics pages.
                _uistate = SencesSequence.Max_Scene;
                SetDataSum();
                break;
            case SencesSequence.StaffRatio_Scene:
                _uistate = SencesSequence.Max_Scene;
                break;
            case SencesSequence.DrawACard_Scene:
                _uistate = SencesSequence.Max_Scene;
                // Continuing from the card draw requests a new challenge; quitting returns to the
                // main UI.
                ExtractCardManager.ContinueCallBack cb = SendChallengAgainPack;
                ExtractCardManager.QuitCallBack qb = BackToMainUI;
                dataManager.OpenExtractCardUI(_pvp_ui.transform, this, PVPMgrIns.PlayCardSelect, 1, cb, qb);
                break;
        }
        if (Input.GetMouseButtonDown(0))
        {
            // Converts the click into the UI root's local space for the tap effect; the effect
            // name includes the coordinates, so taps at different spots get distinct names.
            Vector2 point = Input.mousePosition;
            Vector3 v3OutWorld = PvpUiCamera.camera.ScreenToWorldPoint(point);
            Vector3 thisTransPoint = _pvp_ui.transform.InverseTransformPoint(v3OutWorld);
            dataManager.PlayEffect(_pvp_ui.transform, "FX_TapScreen_Circle", new Vector3(thisTransPoint.x, thisTransPoint.y, thisTransPoint.z), Vector3.one,
                                          0f, 0.7f, true, "FX_TapScreen_Circle" + thisTransPoint.x + thisTransPoint.y);
        }
        //获取购买结果请求结果
        if (mainBuyMgr.errorNo != -1 && mainBuyMgr.GetBuyType() != moneyType.NULL)
        {
            // errorNo -1 means no purchase result is pending. 0 is success and shows the bought
            // goods; 11 and any other code show prompts. The result is then marked handled and the
            // block layer closed.
            if (mainBuyMgr.errorNo == 0)
            {
                PromptGoodsInfoStruct pgis = new PromptGoodsInfoStruct();
                // Only the ENERGY and PHYSICAL buy types fill the goods record; any other type
                // leaves it at its defaults.
                switch (mainBuyMgr.GetBuyType())
                {
                    case moneyType.ENERGY:
                        pgis.goods_id = 60001;
                        pgis.goods_type = 6;
                        pgis.goods_num = (int)MainBuyManager.GetInstance().GetSuccessBuyNum();
                        break;
                    case moneyType.PHYSICAL:
                        pgis.goods_id = 50001;
                        pgis.goods_type = 5;
                        pgis.goods_num = (int)MainBuyManager.GetInstance().GetSuccessBuyNum();
                        break;
                }
                List<PromptGoodsInfoStruct> tempList = new List<PromptGoodsInfoStruct>();
                tempList.Add(pgis);
                UnityHelp.ShowPromptBoxByGoods(this, 0, tempList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);

                mainBuyMgr.ResetBuyPanelInfo();
                dataManager.CloseFunctionUI("BuyEnergyPhysicalUI", PvpUiCamera.Find("Panel"));
            }
            else if (mainBuyMgr.errorNo == 11)
            {
                UnityHelp.ShowPromptBoxByErrorID(this, 11, 11, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(118), UnityHelp.GetTipsStringById(119), UnityHelp.GetTipsStringById(12029));
            }
            else
            {
                string tips_str = ErrorManger.GetTextByErrorNO(mainBuyMgr.errorNo);
                UnityHelp.ShowNoteUIByMsg(this, tips_str);
            }

            mainBuyMgr.errorNo = -1;
            dataManager.CloseBlocklayer();
        }
    }

    /// <summary>
    /// Drives three camera modes each frame by changing Camera.main's orthographic size in fixed
    /// per-frame steps, so zoom speed depends on frame rate. Shot mode zooms in by 0.15 to size 6.
    /// Dunk mode zooms in by 0.3 to size 5, then slows time to a third of gameTimeScale. Normal
    /// mode zooms out by 0.1 to size 8, then restores gameTimeScale.
    /// </summary>
    void LateUpdate()
    {
        //比赛最后剩5秒
        if (PVPMgrIns.shotCameraMode)
        {
            // The mode turns itself off once the target size is reached.
            if (Camera.main.orthographicSize <= 6)
            {
                PVPMgrIns.shotCameraMode = false;
            }
            else
            {
                Camera.main.orthographicSize -= 0.15f;
            }
        }
        //扣篮视角（三倍速）
        if (PVPMgrIns.dunkCameraMode)
        {
            if (Camera.main.orthographicSize <= 5)
            {
                PVPMgrIns.dunkCameraMode = false;
                // Example: at 1.5× speed the dunk zoom-in ends with Time.timeScale 0.5; the next
                // notice or the return to normal size restores 1.5.
                GameTimeScale(PVPMgrIns.gameTimeScale / 3f);
            }
            else
            {
                Camera.main.orthographicSize -= 0.3f;
            }
        }
        //动态调节摄像机Size
        if (PVPMgrIns.normalCameraMode)
        {
            // ShowMatchNotice and ResetMatchObjData turn this mode on, so after each event the
            // camera eases back out to size 8.
            if (Camera.main.orthographicSize >= 8)
            {
                PVPMgrIns.normalCameraMode = false;
                GameTimeScale(PVPMgrIns.gameTimeScale);
            }
            else
            {
                Camera.main.orthographicSize += 0.1f;
            }
        }
    }

    /// <summary>
    /// Shows an event tip above a player's head using a sprite from PVPUiAtlas. The scale pops in
    /// over 0.3 s at once, and the fade waits 2 s then lasts 0.5 s. Both tweens are rewound so
    /// repeated tips restart cleanly.
    /// </summary>
    void ShowPlayerTipesInfo(int playerId, string TipesNmae, EachSide teamSide)
    {
        Transform tips = null;
        if (teamSide == EachSide.Offense_Side)
        {
            tips = offenseHeadUIDic[playerId].transform.Find("Tipes");
        }
        if (teamSide == EachSide.Defence_Side)
        {
            tips = defenseHeadUIDic[playerId].transform.Find("Tipes");
        }
        AssetsManager.GetInstance().SetUIAtlas(tips.GetComponent<UISprite>(), "PVPUiAtlas", TipesNmae);
        tips.GetComponent<TweenAlpha>().ResetToBeginning();
        tips.GetComponent<TweenScale>().ResetToBeginning();
        tips.GetComponent<TweenAlpha>().delay = 2;
        tips.GetComponent<TweenScale>().delay = 0;
        tips.GetComponent<TweenAlpha>().duration = 0.5f;
        tips.GetComponent<TweenScale>().duration = 0.3f;
        tips.GetComponent<TweenAlpha>().enabled = true;
        tips.GetComponent<TweenScale>().enabled = true;
        tips.gameObject.SetActive(true);
    }

    //3:0分更改为左右出分表现
    void ShowBasketBoardPointInfo(int playerId, int score, int addedScore, EachSide teamSide)
    {
        // Offense points float at RightPointObj and defense points at LeftPointObj. The label is
        // "+score" plus "(+added)" when added points are non-zero, so score 2 with addedScore 0
        // shows "+2".
        string addedScoreMark = addedScore == 0 ? "" : "(+" + addedScore.ToString() + ")";
        if (teamSide == EachSide.Offense_Side)
        {
            RightPointObj.FindChild("PointPanel/Lb_Point").GetComponent<UILabel>().text = "+" + score.ToString() + addedScoreMark;
            RightPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenAlpha>().ResetToBeginning();
            RightPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenPosition>().ResetToBeginning();
            RightPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenScale>().ResetToBeginning();
            RightPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenAlpha>().enabled = true;
            RightPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenPosition>().enabled = true;
            RightPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenScale>().enabled = true;
            RightPointObj.FindChild("PointPanel/Lb_Point").gameObject.SetActive(true);
            RightPointObj.FindChild("PointPanel").gameObject.SetActive(true);
        }
        else
        {
            LeftPointObj.FindChild("PointPanel/Lb_Point").GetComponent<UILabel>().text = "+" + score.ToString() + addedScoreMark;
            LeftPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenAlpha>().ResetToBeginning();
            LeftPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenPosition>().ResetToBeginning();
            LeftPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenScale>().ResetToBeginning();
            LeftPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenAlpha>().enabled = true;
            LeftPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenPosition>().enabled = true;
            LeftPointObj.FindChild("PointPanel/Lb_Point").GetComponent<TweenScale>().enabled = true;
            LeftPointObj.FindChild("PointPanel/Lb_Point").gameObject.SetActive(true);
            LeftPointObj.FindChild("PointPanel").gameObject.SetActive(true);
        }
    }

    void ShowMatchNotice(int playerId, string NoticeText, EachSide teamSide)
    {
        // Only a defending NPC in PVE takes its name from the NPC table; the name is coloured by
        // quality and put in front of the notice text.
        string playerName = string.Empty;
        if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE && teamSide == EachSide.Defence_Side)
        {
            NPCPlayerInfo _npcPlayerInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)playerId);
            playerName = PublicFunction.GetInstance().GetColorNameByQuality(_npcPlayerInfo.player_name, _npcPlayerInfo.quality);
        }
        else
        {
            PlayerInfoBase _playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerId);
            playerName = PublicFunction.GetInstance().GetColorNameByQuality(_playerInfoBase.player_name, _playerInfoBase.quality);
        }
        _PvpNoticeUI.FindChild("Lb_Notice").GetComponent<UILabel>().text = playerName + NoticeText;
        _PvpNoticeUI.GetComponent<TweenAlpha>().ResetToBeginning();
        _PvpNoticeUI.GetComponent<TweenAlpha>().delay = 2;
        _PvpNoticeUI.GetComponent<TweenAlpha>().duration = 0.5f;
        _PvpNoticeUI.GetComponent<TweenAlpha>().enabled = true;
        _PvpNoticeUI.gameObject.SetActive(true);
        // Each notice restores the chosen match speed and eases the camera back, which ends any
        // dunk slowdown from LateUpdate.
        GameTimeScale(PVPMgrIns.gameTimeScale);
        PVPMgrIns.normalCameraMode = true;
    }

    void OnLoadSceneObjAsset()
    {
        // The animation singleton is touched before the loaders run, ahead of
        // DownLoadMatchPalyer's AddAnimationToObject calls.
        InitAnimation.GetInstance();
        // Scene and player loads run in parallel; each sets its own flag, and Update waits for
        // both plus the intro flag.
        StartCoroutine(DownLoadMatchScene());
        StartCoroutine(DownLoadMatchPalyer());
    }

    IEnumerator OnChange_Over_SceneUI()
    {
        // Swaps the intro for the match view, resets match data and head widgets, then enters the
        // competition state before activating roles and starting the first-half banner.
        LoadTeam_UI.gameObject.SetActive(false);
        if (_pvp_scene != null)
        {
            _pvp_scene.SetActive(true);
        }
        InitMatchData();
        SetMatchTeamSceneUI();

        _uistate = SencesSequence.TheCompetition_Scene;

        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PVPUI_SceneUI);
        foreach (GameObject obj in PVPMgrIns.GetRoleList())
        {
            obj.SetActive(true);
        }
        UnityHelp.PlaySound(PvpUiCamera, "sfx_crowd", false, false, false);

        //上半场开始前显示上半场提示
        ShowHalfTime(HalfTime.FirstHalf);
        yield return null;
    }

    void InitMatchData()
    {
        Scenes_UI.Find("Quicken").gameObject.SetActive(false);
        Scenes_UI.Find("Skipthegame").gameObject.SetActive(false);
        SkillMgrIns.isShowSkillPrompt = false;
        SkillMgrIns.isSkillTriggering = false;
        _halfTimeLabel.text = "02:00";
        isMatchOver = false;
        //每次开始比赛速度都为1.5X
        PVPMgrIns.gameTimeScale = matchTimeScale;
        // Speed is reset here at the start of every match, replays included.
        GameTimeScale(PVPMgrIns.gameTimeScale);
        // The packet count is used as both the total and the remaining number of rounds for the
        // clock.
        matchMaxTimes = PVPMgrIns.PacketSize;
        remainingTimes = PVPMgrIns.PacketSize;
        PVPMgrIns.currentMatchTimes = 0;
        isJumpBallFinish = false;
        PVPMgrIns.OffenseSocre = 0;
        PVPMgrIns.DefenseSocre = 0;
        UpdateMatchScore();
    }

    /// <summary>
    /// 设置球队主页面的UI控制
    /// </summary>
    void SetMatchTeamSceneUI()
    {
        // Fills the scoreboard and the head widget for each lineup player, then starts the head
        // bounce. Both dictionaries are cleared first because Dictionary.Add throws on a duplicate
        // key. A zero player id returns early, skipping the animation reset and leaving the match
        // panel hidden.
        Transform offense_Team_Name = Scenes_UI.transform.Find("Scoreboard/OffenseTeamName");
        offense_Team_Name.GetComponent<UILabel>().text = PVPMgrIns.GetOffenseTeamName();
        Transform defense_Team_Name = Scenes_UI.transform.FindChild("Scoreboard/DefenseTeamName");
        defense_Team_Name.GetComponent<UILabel>().text = PVPMgrIns.GetDefenceTeamName();
        offenseHeadUIDic.Clear();
        defenseHeadUIDic.Clear();
        for (byte i = 0; i < PVPMgrIns.GetOffenseMatchNum(); i++)
        {
            int playerid = (int)PVPMgrIns.GetOffensePlayerID(i);
            if (playerid == 0)
            {
                UnityEngine.Debug.LogError("错误-- 攻方比赛中球员ID 不能为 0");
                return;
            }
            UnityEngine.Debug.Log("攻方球员ID " + playerid);
            short playerlevel = (short)PVPMgrIns.GetOffensePlayerLevel(i);
            int playerStar = (int)PVPMgrIns.GetOffensePlayerStar(i);
            PlayerInfoBase playerinfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
            switch (PVPMgrIns.GetOffensePlayerPostion(i))
            {
                case EPlayPosition.postion_pg:
                    Transform OffensePlayerInfo = Scenes_UI.transform.FindChild("Offense_PG/OffensePlayerInfo");
                    // The head dictionary is keyed by the table's player_id here; event hashtables
                    // must use the same ids for their lookups to succeed.
                    SetHeadIconData(OffensePlayerInfo, playerlevel, playerStar, (EPLAYERQUALITY)playerinfo.quality, playerinfo.player_id, playerinfo.head_img_id, EachSide.Offense_Side);
                    break;
                case EPlayPosition.postion_pf:
                    OffensePlayerInfo = Scenes_UI.transform.FindChild("Offense_PF/OffensePlayerInfo");
                    SetHeadIconData(OffensePlayerInfo, playerlevel, playerStar, (EPLAYERQUALITY)playerinfo.quality, playerinfo.player_id, playerinfo.head_img_id, EachSide.Offense_Side);
                    break;
                case EPlayPosition.postion_sg:
                    OffensePlayerInfo = Scenes_UI.transform.FindChild("Offense_SG/OffensePlayerInfo");
                    SetHeadIconData(OffensePlayerInfo, playerlevel, playerStar, (EPLAYERQUALITY)playerinfo.quality, playerinfo.player_id, playerinfo.head_img_id, EachSide.Offense_Side);
                    break;
                case EPlayPosition.postion_sf:
                    OffensePlayerInfo = Scenes_UI.transform.FindChild("Offense_SF/OffensePlayerInfo");
                    SetHeadIconData(OffensePlayerInfo, playerlevel, playerStar, (EPLAYERQUALITY)playerinfo.quality, playerinfo.player_id, playerinfo.head_img_id, EachSide.Offense_Side);
                    break;
                case EPlayPosition.postion_c:
                    OffensePlayerInfo = Scenes_UI.transform.FindChild("Offense_C/OffensePlayerInfo");
                    SetHeadIconData(OffensePlayerInfo, playerlevel, playerStar, (EPLAYERQUALITY)playerinfo.quality, playerinfo.player_id, playerinfo.head_img_id, EachSide.Offense_Side);
                    break;
            }
        }

        //守方
        for (byte i = 0; i < PVPMgrIns.GetDefenceMatchNum(); i++)
        {
            int playerid = 0;
            uint img_id = 0;
            EPLAYERQUALITY equality = 0;
            int playerModelId = 0;
            playerid = (int)PVPMgrIns.GetDefencePlayerID(i);
            if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
            {
                NPCPlayerInfo info = StandardDataScript.GetInstance().GetNpcInfoByID((short)playerid);
                equality = (EPLAYERQUALITY)info.quality;
                img_id = info.head_img_id;
                // PVE defenders are keyed by npc_player_id, so events for NPCs must carry that id.
                playerModelId = info.npc_player_id;
            }
            else
            {
                PlayerInfoBase info = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
                equality = (EPLAYERQUALITY)info.quality;
                img_id = info.head_img_id;
                playerModelId = info.player_id;
            }
            if (playerid == 0)
            {
                UnityEngine.Debug.LogError("错误-- 攻方比赛中球员ID 不能为 0");
                return;
            }
            short playerlevel = (short)PVPMgrIns.GetDefencePlayerLevel(i);
            int playerStar = (int)PVPMgrIns.GetDefencePlayerStar(i);
            switch (PVPMgrIns.GetDefencePlayerPostion(i))
            {
                case EPlayPosition.postion_pg:
                    Transform DefensePlayerInfo = Scenes_UI.transform.FindChild("Defense_PG/DefensePlayerInfo");
                    SetHeadIconData(DefensePlayerInfo, playerlevel, playerStar, equality, playerModelId, img_id, EachSide.Defence_Side);
                    break;
                case EPlayPosition.postion_pf:
                    DefensePlayerInfo = Scenes_UI.transform.FindChild("Defense_PF/DefensePlayerInfo");
                    SetHeadIconData(DefensePlayerInfo, playerlevel, playerStar, equality, playerModelId, img_id, EachSide.Defence_Side);
                    break;
                case EPlayPosition.postion_sf:
                    DefensePlayerInfo = Scenes_UI.transform.FindChild("Defense_SF/DefensePlayerInfo");
                    SetHeadIconData(DefensePlayerInfo, playerlevel, playerStar, equality, playerModelId, img_id, EachSide.Defence_Side);
                    break;
                case EPlayPosition.postion_sg:
                    DefensePlayerInfo = Scenes_UI.transform.FindChild("Defense_SG/DefensePlayerInfo");
                    SetHeadIconData(DefensePlayerInfo, playerlevel, playerStar, equality, playerModelId, img_id, EachSide.Defence_Side);
                    break;
                case EPlayPosition.postion_c:
                    DefensePlayerInfo = Scenes_UI.transform.FindChild("Defense_C/DefensePlayerInfo");
                    SetHeadIconData(DefensePlayerInfo, playerlevel, playerStar, equality, playerModelId, img_id, EachSide.Defence_Side);
                    break;
            }
        }

        // The bounce positions are reset before the panel is shown and the animation flag is set,
        // so FixedUpdate starts from the reset offsets. The reconnect UI stays off for the whole
        // match.
        ResetSceneUIAnimation();
        _pvp_ui.GetComponent<ReConnectServerUI>().enabled = false;
        Scenes_UI.gameObject.SetActive(true);
        isPlaySceneUIAnimation = true;
    }

    void SetHeadIconData(Transform obj, int iLevel, int iStar, EPLAYERQUALITY equality, int uplayerID, uint fheadID, EachSide teamSide)
    {
        // Sets one head widget: quality background, portrait, star, level digits and empty morale
        // pips, then records it under its player id.
        Transform playerBackgrod = obj.FindChild("Background");
        if (playerBackgrod != null)
        {
            PublicFunction.SetHeadIconBg(playerBackgrod, equality);
        }
        Transform playerIcon = obj.FindChild("PlayerIcon");
        resource_image_info img_info = StandardDataScript.GetInstance().GetResourceImagePathByImageID(fheadID);
        if (img_info.image_id != 0)
        {
            playerIcon.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas(img_info.iMageName);
            // Portrait sprites are named by the head image id's decimal string within the atlas
            // named by the image record.
            playerIcon.GetComponent<UISprite>().spriteName = fheadID.ToString();
        }
        else
        {
            UnityEngine.Debug.LogError("球员头像资源获取失败,uplayerID:" + uplayerID);
        }
        Transform SpStar = obj.FindChild("Star/Number");
        SpStar.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
        // A star count of 0 uses the N_0 sprite; otherwise "Start_" plus the count.
        SpStar.GetComponent<UISprite>().spriteName = iStar == 0 ? "N_0" : "Start_" + iStar;
        Transform spNum0 = obj.FindChild("Level/Numberx1");
        Transform spNum1 = obj.FindChild("Level/Numberx10");
        Transform spNum2 = obj.FindChild("Level/Numberx100");
        spNum0.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
        spNum1.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
        spNum2.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
        // Example level 37: Numberx1 = pNum_7 and Numberx10 = pNum_3 are shown, while Numberx100 =
        // pNum_0 is hidden because the level is below 100.
        spNum0.GetComponent<UISprite>().spriteName = "pNum_" + iLevel % 10;
        spNum1.GetComponent<UISprite>().spriteName = "pNum_" + iLevel % 100 / 10;
        spNum2.GetComponent<UISprite>().spriteName = "pNum_" + iLevel / 100;
        spNum0.gameObject.SetActive(iLevel >= 0);
        spNum1.gameObject.SetActive(iLevel >= 10);
        spNum2.gameObject.SetActive(iLevel >= 100);
        for (int i = 0; i < 4; i++)
        {
            // Both the dynamic loader and the sprite name are cleared so old morale pips do not
            // reappear; SetPlayerMoraleDisplay fills them per round.
            obj.transform.Find("MoraleBg/MoraleItem_" + (i + 1)).GetComponent<DynamicLoadResources>().m_strSprite = string.Empty;
            obj.transform.Find("MoraleBg/MoraleItem_" + (i + 1)).GetComponent<UISprite>().spriteName = string.Empty;
        }
        if (teamSide == EachSide.Offense_Side)
        {
            offenseHeadUIDic.Add(uplayerID, obj.gameObject);
        }
        if (teamSide == EachSide.Defence_Side)
        {
            defenseHeadUIDic.Add(uplayerID, obj.gameObject);
        }
    }

    void ResetSceneUIAnimation()
    {
        // Offense heads start at relative x -0.05 and defense heads at 0.05, each row at its
        // compareHeadYOffset height; PlaySceneUIAnimation then bounces them in row by row.
        for (int i = 0; i < 10; i++)
        {
            UIAnchor uihead = Scenes_UI.FindChild(compareHeadName[i]).GetComponent<UIAnchor>();
            if (i < 5)
            {
                uihead.relativeOffset = new Vector2(-0.05f, compareHeadYOffset[i]);
                uihead.pixelOffset = new Vector2(0, 0);
            }
            else
            {
                uihead.relativeOffset = new Vector2(0.05f, compareHeadYOffset[i % 5]);
                uihead.pixelOffset = new Vector2(0, 0);
            }
        }
        headIndex = 0;
        Transform scoreBoard = Scenes_UI.FindChild("Scoreboard");
        // The scoreboard is placed at world y 400 and its tween replays after a 1 s delay.
        scoreBoard.position = new Vector3(0, 400f, 0);
        TweenPosition tpos = scoreBoard.GetComponent<TweenPosition>();
        tpos.delay = 1;
        tpos.ResetToBeginning();
        tpos.PlayForward();
    }

    private float BounseEaseOut(float t, float b, float c, float d)
    {
        // Bounce ease-out: t is divided by d, then one of four parabola pieces is used by the
        // normalised time, giving b at t = 0 and b + c at t = d. With b = -0.034 and c = 0.084 it
        // moves from -0.034 to 0.05 with decaying bounces.
        if ((t /= d) < (1 / 2.75f))
        {
            return c * (7.5625f * t * t) + b;
        }
        else if (t < (2 / 2.75f))
        {
            return c * (7.5625f * (t -= (1.5f / 2.75f)) * t + .75f) + b;
        }
        else if (t < (2.5 / 2.75))
        {
            return c * (7.5625f * (t -= (2.25f / 2.75f)) * t + .9375f) + b;
        }
        else
        {
            return c * (7.5625f * (t -= (2.625f / 2.75f)) * t + .984375f) + b;
        }
    }

    void PlaySceneUIAnimation()
    {
        // Animates one offense head and its matching defense head (headIndex and headIndex + 5) in
        // mirror image. After 0.55 of timer time it moves to the next row, and after row 4 it
        // stops and shows the speed and skip buttons.
        Transform offenseHead = Scenes_UI.FindChild(compareHeadName[headIndex]);
        Transform defenseHead = Scenes_UI.FindChild(compareHeadName[headIndex + 5]);
        m_bounceCurTime = Time.deltaTime + m_bounceCurTime;
        offenseHead.GetComponent<UIAnchor>().relativeOffset.x = BounseEaseOut(m_bounceCurTime, -0.034f, 0.084f, 0.5f);
        defenseHead.GetComponent<UIAnchor>().relativeOffset.x = BounseEaseOut(m_bounceCurTime, 0.034f, -0.084f, 0.5f);
        if (m_bounceCurTime >= 0.55f)
        {
            m_bounceCurTime = 0;
            if (headIndex < 4)
            {
                headIndex++;
            }
            else
            {
                isPlaySceneUIAnimation = false;
                DisplaySkipAndQuicken();
            }
        }
    }
    /// <summary>
    /// 显示跳过比赛（加速）按钮
    /// </summary>
    void DisplaySkipAndQuicken()
    {
        // The cooldown comes from the VIP level table. On a first play with a positive cooldown,
        // the skip button shows greyed out with a countdown and Quicken stays hidden. Replays and
        // a zero cooldown show both buttons at once.
        skip_CoolDown = (int)StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV()).skip_cooldown;
        if (!isMatchReplaying && skip_CoolDown > 0)
        {
            Transform skipthegame = Scenes_UI.FindChild("Skipthegame");
            skipthegame.gameObject.SetActive(true);
            Scenes_UI.FindChild("Quicken").gameObject.SetActive(false);
            skipthegame.GetComponent<BoxCollider>().enabled = false;
            skipthegame.GetComponent<UIButtonColor>().defaultColor = Color.gray;
            skipthegame.GetComponent<UIButtonColor>().enabled = false;
            skipthegame.FindChild("CoolDownBg/Lb_CoolDown").GetComponent<UILabel>().text = skip_CoolDown.ToString() + "s";
            skipthegame.FindChild("CoolDownBg").gameObject.SetActive(true);
            // InvokeRepeating counts scaled time, so an interval of 1 × Time.timeScale ticks about
            // once per real second at the speed in force now; the interval is not updated if the
            // speed changes later.
            InvokeRepeating("SetSkipCoolDownTime", 1 * Time.timeScale, 1 * Time.timeScale);
        }
        else
        {
            Scenes_UI.Find("Skipthegame").gameObject.SetActive(true);
            Scenes_UI.Find("Quicken").gameObject.SetActive(true);
        }
    }

    void SetSkipCoolDownTime()
    {
        // Example with a 3-second cooldown: the label shows 3s, then 2s and 1s, and on the next
        // tick the button unlocks.
        skip_CoolDown -= 1;
        if (skip_CoolDown <= 0)
        {
            SetSkipButtonEnable();
        }
        else
        {
            Scenes_UI.Find("Skipthegame/CoolDownBg/Lb_CoolDown").GetComponent<UILabel>().text = skip_CoolDown.ToString() + "s";
        }
    }

    void SetSkipButtonEnable()
    {
        // Unlocking also brings back the speed button and stops the repeating tick.
        Scenes_UI.Find("Quicken").gameObject.SetActive(true);
        Transform skipthegame = Scenes_UI.FindChild("Skipthegame");
        skipthegame.FindChild("CoolDownBg").gameObject.SetActive(false);
        skipthegame.GetComponent<UIButtonColor>().defaultColor = Color.white;
        skipthegame.GetComponent<UIButtonColor>().enabled = true;
        skipthegame.GetComponent<BoxCollider>().enabled = true;
        CancelInvoke("SetSkipCoolDownTime");
    }

    IEnumerator ShowMatchResult()
    {
        // Builds the result payload from PVPManager and opens the result UI once PVPUiAtlas is
        // loaded. A win means the winning side is the offense. percentExp adds this match's
        // experience to PerExp, the value SendChallengAgainPack saved before the request.
        MatchResult resultDat = new MatchResult();
        resultDat.isWinMatch = PVPMgrIns.GetMatchWinSide() == EachSide.Offense_Side;
        resultDat.rewardItemList = new List<RewardItem>();
        resultDat.buttonsVisiable = new List<bool>();
        resultDat.isShowLevel = true;
        resultDat.isShowScore = true;
        resultDat.isShowStarRate = true;
        resultDat.isShowLevel_Exp_Money = true;
        resultDat.isShowRewardList = true;
        resultDat.isCanExtractCard = PVPMgrIns.CheckCardFlag == 1;
        resultDat.isShowLevelUpUI = !isMatchReplaying;

        resultDat.offenceName = PVPMgrIns.GetOffenseTeamName();
        resultDat.defenceName = PVPMgrIns.GetDefenceTeamName();
        resultDat.offenceLevel = PVPMgrIns.GetOffenseTeamLevel();
        resultDat.defenceLevel = PVPMgrIns.GetDefenceTeamLevel();
        resultDat.offenceScore = PVPMgrIns.GetOffenseMatchSocre();
        resultDat.defenceScore = PVPMgrIns.GetDefenceMatchSocre();
        resultDat.StarRate = PVPMgrIns.GetStar();
        resultDat.resultLevel = PVPMgrIns.GetTeamLv();
        resultDat.percentExp = (int)PVPMgrIns.PerExp + (int)PVPMgrIns.GetAddExp();
        resultDat.maxExp = (int)StandardDataScript.GetInstance().GetTeamLvUpFormId
            (PVPMgrIns.GetTeamLv()).exp_required;
        resultDat.resultExp = PVPMgrIns.GetAddExp();
        resultDat.resultMoney = PVPMgrIns.GetAddMoney();
        resultDat.resultHonor = PVPMgrIns.GetAddHonor();
        resultDat.resultUIFlag = 1;
        resultDat.rewardItemList = PVPMgrIns.GetItemList();
        // The four button flags are positional; only the third depends on whether a new challenge
        // is allowed.
        resultDat.buttonsVisiable.Add(true);
        resultDat.buttonsVisiable.Add(true);
        resultDat.buttonsVisiable.Add(GetCanShowChallengAgain());
        resultDat.buttonsVisiable.Add(true);
        // Both match panels are hidden before any yield, so they are already gone when the caller
        // continues.
        Scenes_UI.gameObject.SetActive(false);
        DataSum_UI.gameObject.SetActive(false);

        if (!AssetsManager.GetInstance().IsExistUIAtlas("PVPUiAtlas"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("PVPUiAtlas", "ui/PVPUiAtlas.unity3d", false));
        }

        dataManager.OpenMatchResultUI(PvpUiCamera.Find("Panel"), this, resultDat);
        // Replay state ends here, so the next load draws new kit colours unless MatchAgain sets it
        // again.
        isMatchReplaying = false;
    }
    public override void MatchResultResponse(string buttonName)
    {
        // Result-screen buttons go through the same dispatch as the in-match buttons.
        ButtonClick(buttonName);
    }

    bool GetCanShowChallengAgain()
    {
        // A new challenge is offered only outside the five listed game types, when the result is
        // not three stars, and when no card draw is pending.
        return (PVPMgrIns.WarGameType != WARGAMETYPE.Game_WCGMATCH &&
           PVPMgrIns.WarGameType != WARGAMETYPE.GAME_ROADPEAK &&
           PVPMgrIns.WarGameType != WARGAMETYPE.GAME_CHALLENGE &&
           PVPMgrIns.WarGameType != WARGAMETYPE.Game_TRAININGMATCH &&
             PVPMgrIns.WarGameType != WARGAMETYPE.Game_CLUBLEGEND_CHALLENGE &&
           PVPMgrIns.GetStar() != 3 && PVPMgrIns.CheckCardFlag != 1);
    }

    void SetDataSum()
    {
        // Fills and shows the statistics pages. The panel is hidden while filling and paging
        // restarts at 0. The team window sits at x 0 and the PG, SG, SF, PF and C windows at 960 ×
        // 1 to 960 × 5, matching DataSumCurIndex 0–5.
        if (_pvp_ui == null)
        {
            return;
        }
        PVPMgrIns.DataSumCurIndex = 0;
        DataSum_UI.gameObject.SetActive(false);

        Transform OffenseName = DataSum_UI.FindChild("OffenseInfo/OffenseTeamName");
        Transform DefenseName = DataSum_UI.FindChild("DefenseInfo/DefenseTeamName");
        Transform OffenseLevel = DataSum_UI.FindChild("OffenseInfo/OffenseTeamLevel/LevelValue");
        Transform DefenseLevel = DataSum_UI.FindChild("DefenseInfo/DefenseTeamLevel/LevelValue");
        OffenseName.GetComponent<UILabel>().text = PVPMgrIns.GetOffenseTeamName();
        DefenseName.GetComponent<UILabel>().text = PVPMgrIns.GetDefenceTeamName();
        OffenseLevel.GetComponent<UILabel>().text = PVPMgrIns.GetOffenseTeamLevel().ToString();
        DefenseLevel.GetComponent<UILabel>().text = PVPMgrIns.GetDefenceTeamLevel().ToString();
        int width, height;
        width = Screen.width;
        height = Screen.height;
        Transform DataSum_UI01 = DataSum_UI.Find("Data_Sum/Window_DataSumUI");
        DataSum_UI01.localPosition = new Vector3(0, 0, 0);
        Transform Offense_11 = DataSum_UI01.Find("Offense_Team_name/Team_Name");
        Offense_11.GetComponent<UILabel>().text = PVPMgrIns.GetOffenseTeamName();
        Transform Offense_12 = DataSum_UI01.Find("Offense_Team_name/Team_Socre");
        Offense_12.GetComponent<UILabel>().text = PVPMgrIns.GetOffenseMatchSocre().ToString();
        Transform De_11 = DataSum_UI01.Find("Defense_Team_Name/Team_Name");
        De_11.GetComponent<UILabel>().text = PVPMgrIns.GetDefenceTeamName();
        Transform De_12 = DataSum_UI01.Find("Defense_Team_Name/Team_Socre");
        De_12.GetComponent<UILabel>().text = PVPMgrIns.GetDefenceMatchSocre().ToString();

        RaceSumInfo Offense_Data = PVPMgrIns.GetOffenseDataSum();
        RaceSumInfo Defence_Data = PVPMgrIns.GetDefenceDataSum();
        Transform Offense_21 = DataSum_UI01.Find("01/Data_TwoSocr_Offense/Label");
        // Shot counts are shown as "bShot/bShotbegin" pairs; the other stats as single numbers.
        Offense_21.GetComponent<UILabel>().text = Offense_Data.bShot + "/" + Offense_Data.bShotbegin;
        Transform Defence_21 = DataSum_UI01.Find("01/Data_TwoSocre_Defense/Label");
        Defence_21.GetComponent<UILabel>().text = Defence_Data.bShot + "/" + Defence_Data.bShotbegin;
        Transform Offense_22 = DataSum_UI01.Find("01/Data_ThreeSocre_Offense/Label");
        Offense_22.GetComponent<UILabel>().text = Offense_Data.bTpshot + "/" + Offense_Data.bTpshotbegin;
        Transform Defence_22 = DataSum_UI01.Find("01/Data_ThreeSocre_Defense/Label");
        Defence_22.GetComponent<UILabel>().text = Defence_Data.bTpshot + "/" + Defence_Data.bTpshotbegin;
        Transform Offense_23 = DataSum_UI01.Find("01/Data_AddScore_Offense/Label");
        Offense_23.GetComponent<UILabel>().text = Offense_Data.bAddScore.ToString();
        Transform Defence_23 = DataSum_UI01.Find("01/Data_AddScore_Defense/Label");
        Defence_23.GetComponent<UILabel>().text = Defence_Data.bAddScore.ToString();
        Transform Offense_24 = DataSum_UI01.Find("01/Data_Reboud_Offense/Label");
        Offense_24.GetComponent<UILabel>().text = Offense_Data.bRebound.ToString();
        Transform Defence_24 = DataSum_UI01.Find("01/Data_Reboud_Defense/Label");
        Defence_24.GetComponent<UILabel>().text = Defence_Data.bRebound.ToString();
        Transform Offense_25 = DataSum_UI01.Find("01/Data_Steal_Offense/Label");
        Offense_25.GetComponent<UILabel>().text = Offense_Data.bSteal.ToString();
        Transform Defence_25 = DataSum_UI01.Find("01/Data_Steal_Defense/Label");
        Defence_25.GetComponent<UILabel>().text = Defence_Data.bSteal.ToString();
        Transform Offense_26 = DataSum_UI01.Find("01/Data_Assist_Offense/Label");
        Offense_26.GetComponent<UILabel>().text = Offense_Data.bHelpnum.ToString();
        Transform Defence_26 = DataSum_UI01.Find("01/Data_Assist_Defense/Label");
        Defence_26.GetComponent<UILabel>().text = Defence_Data.bHelpnum.ToString();
        Transform Offense_27 = DataSum_UI01.Find("01/Data_Block_Offense/Label");
        Offense_27.GetComponent<UILabel>().text = Offense_Data.bBlock.ToString();
        Transform Defence_27 = DataSum_UI01.Find("01/Data_Block_Defense/Label");
        Defence_27.GetComponent<UILabel>().text = Defence_Data.bBlock.ToString();

        Transform DataSum_UI02 = DataSum_UI.Find("Data_Sum/Window_Pg");
        DataSum_UI02.localPosition = new Vector3(960f, 0f, 1f);
        SetMatchTeamNumDataSum(DataSum_UI02, EPlayPosition.postion_pg);
        Transform DataSum_UI03 = DataSum_UI.Find("Data_Sum/Window_Sg");
        DataSum_UI03.localPosition = new Vector3(960f * 2, 0f, 1f);
        SetMatchTeamNumDataSum(DataSum_UI03, EPlayPosition.postion_sg);
        Transform DataSum_UI04 = DataSum_UI.Find("Data_Sum/Window_Sf");
        DataSum_UI04.localPosition = new Vector3(960f * 3, 0f, 1f);
        SetMatchTeamNumDataSum(DataSum_UI04, EPlayPosition.postion_sf);
        Transform DataSum_UI05 = DataSum_UI.Find("Data_Sum/Window_Pf");
        DataSum_UI05.localPosition = new Vector3(960f * 4, 0f, 1f);
        SetMatchTeamNumDataSum(DataSum_UI05, EPlayPosition.postion_pf);
        Transform DataSum_UI06 = DataSum_UI.Find("Data_Sum/Window_C");
        DataSum_UI06.localPosition = new Vector3(960f * 5, 0f, 1f);
        SetMatchTeamNumDataSum(DataSum_UI06, EPlayPosition.postion_c);
        // The new-challenge button follows the same rule as on the result screen.
        DataSum_UI.FindChild("ButtonList/ChallengAgain").gameObject.SetActive(GetCanShowChallengAgain());
        DataSum_UI.gameObject.SetActive(true);
    }

    void SetMatchTeamNumDataSum(Transform obj, EPlayPosition pos)
    {
        // Fills one position window with the offense and defense player at that position and their
        // stats. Level and star use slot index (int)pos - 1, so a lineup slot must match its
        // position's enum value minus one. A zero id logs and returns, leaving the rest of the
        // window unchanged.
        int playerModelId = (int)PVPMgrIns.GetOffensePlayerIDByPos(pos);
        if (playerModelId == 0)
        {
            UnityEngine.Debug.LogError("错误-- 攻方比赛中球员ID 不能为 0");
            return;
        }
        PlayerInfoBase playerinfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerModelId);
        resource_image_info img_info_offense = StandardDataScript.GetInstance().GetResourceImagePathByImageID(playerinfo.head_img_id);
        PublicFunction.SetHeadIconBg(obj.Find("Offense_Team/Photo"), (EPLAYERQUALITY)playerinfo.quality);
        AssetsManager.GetInstance().SetUIAtlas(obj.Find("Offense_Team/Photo/HeadBg").GetComponent<UISprite>(), "NAtlas", "pro_Win20");
        AssetsManager.GetInstance().SetUIAtlas(obj.Find("Offense_Team/Photo/HeadBg/HeadIcon").GetComponent<UISprite>(),
                           img_info_offense.iMageName, playerinfo.head_img_id.ToString());
        obj.Find("Offense_Team/Offense_Name").GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(playerinfo.player_name, playerinfo.quality);
        obj.Find("Offense_Team/Photo/Level/Lb_Level").GetComponent<UILabel>().text = PVPMgrIns.GetOffensePlayerLevel((byte)((int)pos - 1)).ToString();
        obj.Find("Offense_Team/Photo/Star/Lb_StarNum").GetComponent<UILabel>().text = PVPMgrIns.GetOffensePlayerStar((byte)((int)pos - 1)).ToString();

        int playerid = (int)PVPMgrIns.GetDefencePlayerIDByPos(pos);
        if (playerid == 0)
        {
            UnityEngine.Debug.LogError("错误-- 攻方比赛中球员ID 不能为 0");
            return;
        }

        string player_name;
        uint img_id;
        short quality;
        // As elsewhere, only PVE defenders come from the NPC table.
        if (PVPMgrIns.WarType == WARTYPE.WARTYPE_PVE)
        {
            NPCPlayerInfo NPCinfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)playerid);
            player_name = NPCinfo.player_name;
            img_id = NPCinfo.head_img_id;
            quality = NPCinfo.quality;
        }
        else
        {
            PlayerInfoBase Playerinfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID((uint)playerid);
            player_name = Playerinfo.player_name;
            img_id = Playerinfo.head_img_id;
            quality = Playerinfo.quality;
        }
        resource_image_info img_info = StandardDataScript.GetInstance().GetResourceImagePathByImageID(img_id);
        PublicFunction.SetHeadIconBg(obj.Find("Defense_Team/Photo"), (EPLAYERQUALITY)quality);
        AssetsManager.GetInstance().SetUIAtlas(obj.Find("Defense_Team/Photo/HeadBg").GetComponent<UISprite>(), "NAtlas", "pro_Win20");
        AssetsManager.GetInstance().SetUIAtlas(obj.Find("Defense_Team/Photo/HeadBg/HeadIcon").GetComponent<UISprite>(),
                           img_info.iMageName, img_id.ToString());
        obj.Find("Defense_Team/Defense_Name").GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(player_name, quality);
        obj.Find("Defense_Team/Photo/Level/Lb_Level").GetComponent<UILabel>().text = PVPMgrIns.GetDefencePlayerLevel((byte)((int)pos - 1)).ToString();
        obj.Find("Defense_Team/Photo/Star/Lb_StarNum").GetComponent<UILabel>().text = PVPMgrIns.GetDefencePlayerStar((byte)((int)pos - 1)).ToString();

        RaceSumInfo Offense_Data = PVPMgrIns.GetOffenseNumDataSum(pos);
        RaceSumInfo Defence_Data = PVPMgrIns.GetDefenseNumDataSum(pos);
        Transform value1 = obj.Find("Offense_Team/Player_Socre");
        value1.GetComponent<UILabel>().text = Offense_Data.bPersonalScore.ToString();
        Transform value2 = obj.Find("Defense_Team/Player_Socre");
        value2.GetComponent<UILabel>().text = Defence_Data.bPersonalScore.ToString();
        Transform Offense_12 = obj.Find("01/Data_TwoSocr_Offense/Label");
        Offense_12.GetComponent<UILabel>().text = Offense_Data.bShot + "/" + Offense_Data.bShotbegin;
        Transform Defence_12 = obj.Find("01/Data_TwoSocre_Defense/Label");
        Defence_12.GetComponent<UILabel>().text = Defence_Data.bShot + "/" + Defence_Data.bShotbegin;
        Transform Offense_22 = obj.Find("01/Data_ThreeSocre_Offense/Label");
        Offense_22.GetComponent<UILabel>().text = Offense_Data.bTpshot + "/" + Offense_Data.bTpshotbegin;
        Transform Defence_22 = obj.Find("01/Data_ThreeSocre_Defense/Label");
        Defence_22.GetComponent<UILabel>().text = Defence_Data.bTpshot + "/" + Defence_Data.bTpshotbegin;
        Transform Offense_23 = obj.Find("01/Data_AddScore_Offense/Label");
        Offense_23.GetComponent<UILabel>().text = Offense_Data.bAddScore.ToString();
        Transform Defence_23 = obj.Find("01/Data_AddScore_Defense/Label");
        Defence_23.GetComponent<UILabel>().text = Defence_Data.bAddScore.ToString();
        Transform Offense_24 = obj.Find("01/Data_Reboud_Offense/Label");
        Offense_24.GetComponent<UILabel>().text = Offense_Data.bRebound.ToString();
        Transform Defence_24 = obj.Find("01/Data_Reboud_Defense/Label");
        Defence_24.GetComponent<UILabel>().text = Defence_Data.bRebound.ToString();
        Transform Offense_25 = obj.Find("01/Data_Steal_Offense/Label");
        Offense_25.GetComponent<UILabel>().text = Offense_Data.bSteal.ToString();
        Transform Defence_25 = obj.Find("01/Data_Steal_Defense/Label");
        Defence_25.GetComponent<UILabel>().text = Defence_Data.bSteal.ToString();
        Transform Offense_26 = obj.Find("01/Data_Assist_Offense/Label");
        Offense_26.GetComponent<UILabel>().text = Offense_Data.bHelpnum.ToString();
        Transform Defence_26 = obj.Find("01/Data_Assist_Defense/Label");
        Defence_26.GetComponent<UILabel>().text = Defence_Data.bHelpnum.ToString();
        Transform Offense_27 = obj.Find("01/Data_Block_Offense/Label");
        Offense_27.GetComponent<UILabel>().text = Offense_Data.bBlock.ToString();
        Transform Defence_27 = obj.Find("01/Data_Block_Defense/Label");
        Defence_27.GetComponent<UILabel>().text = Defence_Data.bBlock.ToString();
    }

    bool IsFinishRecordAction()
    {
        // True only when every role's Player reports its action finished; with no roles it returns
        // true.
        bool isOver = true;
        foreach (GameObject role_obj in PVPMgrIns.GetRoleList())
        {
            if (!role_obj.GetComponent<Player>().IsActionFinish)
            {
                isOver = false;
            }
        }
        return isOver;
    }

    void BackToMainUI()
    {
        // Clears war data, destroys roles, ball and court, unsubscribes, then loads the loading
        // scene set to go to MainUI. The UI root is destroyed last.
        PVPMgrIns.ClearWarData();
        foreach (GameObject obj in PVPMgrIns.GetRoleList())
        {
            Destroy(obj);
        }
        Destroy(PVPMgrIns.Ball);
        Destroy(_pvp_scene);
        ClearEvent();
        PVPMgrIns.GetRoleList().Clear();
        PVPMgrIns.Ball = null;
        LoadingSenceName.GetInstance().SetLoadName("MainUI");
        Application.LoadLevel("LoadingSence");
        Destroy(_pvp_ui);
    }

    public override void ButtonClick(string btnName)
    {
        // Every dispatched button plays the click sound first.
        UnityHelp.PlaySound(PvpUiCamera, "sfx_button_1", false, false, false);
        switch (btnName)
        {
            // Replays the same record locally without a server request.
            case "MatchAgain":
                dataManager.CloseLevelUpUI();
                MatchAgain();
                break;
            case "ChallengAgain":
                // The active flag is set before the request; the new record arrives later through
                // PVPManager.isFightAgain, which Update handles.
                PVPMgrIns.isFightAgainActive = true;
                dataManager.CloseLevelUpUI();
                SendChallengAgainPack();
                break;
            case "DataSum":
                // The next Update runs SetDataSum; the result UI is hidden while the statistics
                // are shown.
                _uistate = SencesSequence.DataStatistics_Scene;
                dataManager.CloseLevelUpUI();
                dataManager.matchResultUI.SetActive(false);
                break;
            case "RetrunMain":
                // The same button is Back on the statistics page and Return on the result page.
                // From the result page a pending card draw goes to DrawACard_Scene; otherwise the
                // screen returns to the main UI.
                if (DataSum_UI.gameObject.activeSelf)
                {
                    DataSum_UI.gameObject.SetActive(false);
                    dataManager.matchResultUI.SetActive(true);
                }
                else
                {
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
                    dataManager.CloseLevelUpUI();
                    if (PVPMgrIns.CheckCardFlag == 1)
                    {
                        _uistate = SencesSequence.DrawACard_Scene;
                        dataManager.CloseLevelUpUI();
                        dataManager.matchResultUI.SetActive(false);
                    }
                    else
                    {
                        BackToMainUI();
                    }
                }
                break;
            case "Btn_Continue":
                dataManager.CloseLevelUpUI();
                SendChallengAgainPack();
                break;
            case "Btn_Quit":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                BackToMainUI();
                break;
            case "Skipthegame":
                // Either group level jumps straight to the result state, ending the replay at the
                // current round.
                if (RoleManager.getInstance().GetGroupLv() < 8)
                {
                    _uistate = SencesSequence.TheMatchResult_Scene;
                }
                else
                {
                    _uistate = SencesSequence.TheMatchResult_Scene;
                }
                break;
            case "Quicken":
                // Cycles by comparing Time.timeScale with the three speeds. Any other value, such
                // as 0.5 during a dunk slowdown at 1.5×, matches none and the click does nothing.
                // The comparisons work because both sides come from the same float fields.
                if (Time.timeScale == matchTimeScale)
                {
                    OnQuickenButtonClick(matchTimeScaleX1);
                }
                else if (Time.timeScale == matchTimeScaleX1)
                {
                    if (RoleManager.getInstance().GetGroupLv() < 5)
                    {
                        OnQuickenButtonClick(matchTimeScaleX2);
                    }
                    else
                    {
                        OnQuickenButtonClick(matchTimeScaleX2);
                    }
                }
                else if (Time.timeScale == matchTimeScaleX2)
                {
                    OnQuickenButtonClick(matchTimeScale);
                }
                break;
            case "Sp_TurnLeft":
                // Paging is clamped to 0–5; DelayUpdate greys out the arrow at each end.
                if (PVPMgrIns.DataSumCurIndex > 0)
                {
                    --PVPMgrIns.DataSumCurIndex;
                }
                break;
            case "Sp_TurnRight":
                if (PVPMgrIns.DataSumCurIndex < 5)
                {
                    ++PVPMgrIns.DataSumCurIndex;
                }
                break;
        }
    }

    void GameTimeScale(float _timeScale)
    {
        // fixedDeltaTime scales with timeScale so physics keeps 50 steps per real second: at 3.0
        // it becomes 0.06.
        Time.timeScale = _timeScale;
        Time.fixedDeltaTime = 0.02f * _timeScale;
    }

    void OnQuickenButtonClick(float _timeScale)
    {
        // Stores the speed in PVPManager too, so LateUpdate and ShowMatchNotice restore this value
        // after camera effects.
        GameTimeScale(_timeScale);
        PVPMgrIns.gameTimeScale = _timeScale;
        string XNum = string.Empty;
        // Any speed other than the three fields leaves the label empty.
        if (_timeScale == matchTimeScale)
        {
            XNum = "X1";
        }
        else if (_timeScale == matchTimeScaleX1)
        {
            XNum = "X2";
        }
        else if (_timeScale == matchTimeScaleX2)
        {
            XNum = "X3";
        }
        Scenes_UI.Find("Quicken/Foreground").GetComponent<UILabel>().text = XNum;
    }

    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        // Tags 1 and 29 both confirm buying one PHYSICAL unit when the check passes; a block layer
        // covers the UI until Update sees the purchase result in mainBuyMgr.errorNo.
        if (msgTag == 1)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.DETERMINE:
                    if (MainBuyManager.GetInstance().CheckAndSendBuyPack(moneyType.PHYSICAL, 1))
                    {
                        dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                        MainBuyManager.GetInstance().SendBuyPack(moneyType.PHYSICAL, 1);
                    }
                    break;
                default:
                    break;
            }
        }
        if (msgTag == 29 && resultTag == PROMPTBOXTAG.DETERMINE)
        {
            if (MainBuyManager.GetInstance().CheckAndSendBuyPack(moneyType.PHYSICAL, 1))
            {
                dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                MainBuyManager.GetInstance().SendBuyPack(moneyType.PHYSICAL, 1);
            }
        }
    }

    void DealError(short id)
    {
        // Error 29 shows tip 13029 and opens the buy UI set to PHYSICAL; any other id shows its
        // own tip. The block layer is closed in both cases.
        STTipsText tip = StandardDataScript.GetInstance().GetTipsById(id);
        switch (id)
        {
            case 29:     //单挑赛和训练赛挑战次数不足，进入购买体力界面
                Transform mainPageUi = PvpUiCamera.Find("Panel");
                UnityHelp.ShowNoteUIByErrorID(this, 13029, null, mainPageUi);
                MainBuyManager.GetInstance().SetBuyType(moneyType.PHYSICAL);
                dataManager.OpenFunctionUI("BuyEnergyPhysicalUI", null, null, null, null, mainPageUi);
                break;
            default:      //其他
                UnityHelp.ShowNoteUIByErrorID(this, tip.tips_id, null, PvpUiCamera.Find("Panel"));
                break;
        }
        dataManager.CloseBlocklayer();
    }

    void MatchAgain()
    {
        // Rewinds the current record and replays it. Setting isMatchReplaying keeps the kit
        // colours and skips the skip cooldown and level-up UI. Setting TeamShowing_Scene makes the
        // intro and all loads run again.
        PVPMgrIns.reLoadRecord();
        InitMatchData();
        dataManager.CloseMatchResultUI();
        dataManager.CloseLevelUpUI();
        isMatchReplaying = true;
        StartCoroutine(Init(_pvp_ui.transform));
        _pvp_scene.SetActive(false);
        _uistate = SencesSequence.TeamShowing_Scene;
        // Restarts the audio source on the NGUI root of the PVP UI.
        NGUITools.GetRoot(_pvp_ui).GetComponent<AudioSource>().Play();
    }

    void SendChallengAgainPack()
    {
        // Saves the group level and experience before the request so the next result screen can
        // combine them with the new gains. The war type argument is 2 for PVE and 1 otherwise.
        dataManager.CloseLevelUpUI();
        dataManager.OpenBlocklayer(PvpUiCamera.Find("Panel"), UnityHelp.GetTipsStringById(143));
        PVPMgrIns.PerLevel = (ushort)RoleManager.getInstance().GetGroupLv();
        PVPMgrIns.PerExp = RoleManager.getInstance().GetGroupExp();
        UnityHelp.SendWar((uint)StandardDataScript.GetInstance().CurChapterID,
                          (uint)StandardDataScript.GetInstance().CurSmallChapterID,
                          (PVPManager.GetInstance().WarType == WARTYPE.WARTYPE_PVE ? (byte)2 : (byte)1),
                          ChapterStarRewardType.StarReward_NULL);
    }

    /// <summary>
    /// Loads a new war record from StandardDataScript.WarTextPath and restarts the screen from the
    /// intro. WWW starts downloading when it is created, so the one-second wait overlaps the
    /// download; the wait counts scaled time, which ResetMatchObjData set back to 1.
    /// </summary>
    IEnumerator LoadWarAgainText()
    {
        PVPMgrIns.ClearWarData();
        string pathname = string.Empty;
        pathname = StandardDataScript.GetInstance().WarTextPath;
        Debug.Log("pathname::" + pathname);
        WWW www = new WWW(pathname);
        yield return new WaitForSeconds(1.0f);
        yield return www;
        Debug.Log("www.byte:" + www.bytes.Length);
        PVPMgrIns.LoadWarFile(www.bytes);
        //需要读取回放数据
        PVPMgrIns.reLoadRecord();
        // Same restart steps as MatchAgain, but isMatchReplaying keeps the false value
        // ShowMatchResult left, so new kit colours are drawn and the skip cooldown applies.
        InitMatchData();
        dataManager.CloseMatchResultUI();
        _pvp_scene.SetActive(false);
        StartCoroutine(Init(_pvp_ui.transform));
        _uistate = SencesSequence.TeamShowing_Scene;
        NGUITools.GetRoot(_pvp_ui).GetComponent<AudioSource>().Play();
        dataManager.CloseBlocklayer();
        yield break;
    }

    void OnDestroy()
    {
        // Unsubscribes again in case the object is destroyed without going through BackToMainUI.
        ClearEvent();
    }
}
