/*
 * Drives the login scene as a per-frame state machine. Awake and Start restore saved credentials
 * and settings and load asset bundles and fonts. OpenUIByName then instantiates the Login_UI
 * prefab, and InitUI caches its pages and asks the login server for the resource path and server
 * version. Update polls flags that network code sets on the LoginDataManager, ServerLstData,
 * RoleManager and ResourceRemoteDownloader singletons, and clears each flag as it handles it. It
 * walks through the version check, the resource hot update, login or registration, server choice
 * and role fetch, and ends by loading the main scene. ShowPage is the only place pages switch, and
 * button and prompt-box callbacks come back through ButtonClick and PromptBoxResponse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginSceneUI : UIRootControl
{
    /// <summary>
    /// Child "Camera" of this object. Update uses it to turn a tap's screen position into a world
    /// point for the tap effect.
    /// </summary>
    Transform uiCamera;

    /// <summary>
    /// Taken from the _SceneManager object in Start. It supplies the block layer, effects, function
    /// UIs and the channel tag.
    /// </summary>
    DataManager dataManager;

    SFPlatformSDK sfPlatformSDK;
    GetuiSDK getuiSDK;

    /// <summary>
    /// Only register, hotUpdateResource, severalCharacters and no_page are ever assigned to
    /// curShowPage. Update branches on register and severalCharacters.
    /// </summary>
    enum LoginPage
    {
        no_page,
        login,
        main,
        serverList,
        register,
        background,
        roleSelection,
        updatePassword,
        hotUpdateResource,
        preGuide,
        severalCharacters
    }
    /// <summary>
    /// Set only by ShowPage for the register, hot-update and several-characters pages, and reset to
    /// no_page when a hot update ends. Showing any other page leaves the previous value in place.
    /// </summary>
    private LoginPage curShowPage;

    #region prefabs

    #region asset

    /// <summary>
    /// The "LoginBg" child. It is activated after the Login bundle loads and hidden again when the
    /// role fetch fails.
    /// </summary>
    Transform waitBg;
    /// <summary>
    /// Root of the instantiated Login_UI prefab. It and every page field below stay null until
    /// InitUI runs.
    /// </summary>
    Transform loginUIRoot;
    Transform m_Login;
    Transform m_Main;
    Transform m_ServerList;
    Transform m_Register;
    Transform m_BackGround;
    Transform m_RoleSelection;
    Transform m_UpdatePassword;
    Transform m_HotUpdateResource;
    Transform m_PreGuide;
    Transform m_SeveralCharacters;

    #endregion

    // version label
    UILabel lb_LocalVersion;
    /// <summary>
    /// Filled in by Update once both the resource path and the server version replies have arrived.
    /// </summary>
    UILabel lb_ServerVersion;
    /// <summary>
    /// Shown and hidden together with the background's collider by SetBackGroundClickState, so the
    /// tap hint is visible exactly when a background tap is accepted.
    /// </summary>
    UILabel lb_TapPrompt;

    #endregion

    #region TempData

    /// <summary>
    /// Singletons cached in Awake. Network code sets their flags, and Update reads and resets them.
    /// </summary>
    LoginDataManager _loginDataManager;
    NetWorkManager _netWorkManager;
    ServerLstData _serverListManager;
    RoleManager _roleManager;

    /// <summary>
    /// True after ConnectGameServer succeeds. ShowPage(m_Main) disconnects and clears it.
    /// </summary>
    private bool b_ConnectedServer;
    /// <summary>
    /// Makes Update send the game-server login packet only once per connection. Btn_EnterGame
    /// clears it after each new connection.
    /// </summary>
    private bool b_SendLoginPacketToGameServer;
    /// <summary>
    /// Makes the role login packet go out only once. It is cleared only in Awake.
    /// </summary>
    private bool b_SendLoginPacketToServer;

    /// <summary>
    /// Set by ShowMainUI when saved credentials are sent without user input. On failure, Update
    /// uses it to fall back to the login form.
    /// </summary>
    private bool b_AutoLoginServer;
    /// <summary>
    /// Bytes of the current file already added to the total. It turns the cumulative WWW progress
    /// into a per-frame delta, and DownloadingFile resets it to 0 between files.
    /// </summary>
    private uint lastDownLoadedFileTotalSize;

    /// <summary>
    /// These progress widgets are bound in ShowPage(m_HotUpdateResource) before bHotUpdating is
    /// set. Update writes to them only while bHotUpdating is true.
    /// </summary>
    private UIProgressBar totalLoadProgress;
    private UILabel totalLoadPercent;
    private UILabel curLoadFileName;
    private UILabel curLoadFilePercent;
    private UILabel totalLoadFileSizePercent;
    /// <summary>
    /// Shown instead of the MB counter when files are copied locally rather than downloaded.
    /// </summary>
    string decompressTips;

    /// <summary>
    /// Request for the current file, created in DownloadingFile when the downloader asks for the
    /// next file. It is null between files.
    /// </summary>
    private WWW downWWW;

    /// <summary>
    /// Keeps a finished request from being written and counted twice while downWWW is still set.
    /// </summary>
    private bool curDownFinish;

    #endregion

    /// <summary>
    /// Runs before Start. It sets up paths and global config, records the device RAM size and makes
    /// sure one _SceneManager object exists.
    /// </summary>
    private void Awake()
    {
        define.InitDataPath();
        GlobalSetting.InitGlobalConfigInfo();
        GlobalSetting.deviceRAMSize = SystemInfo.systemMemorySize;

        if (GameObject.Find("_SceneManager") == null)
        {
            // Instantiated from Resources only when no object with that name exists. It is renamed
            // because Unity appends "(Clone)" to instantiated names, and every later
            // GameObject.Find("_SceneManager") depends on the exact name.
            Object obj = Object.Instantiate(Resources.Load("Scenes/_SceneManager"), Vector3.zero, Quaternion.Euler(Vector3.zero));
            obj.name = "_SceneManager";
        }

        _loginDataManager = LoginDataManager.getInstance();
        _serverListManager = ServerLstData.GetInstance();
        _roleManager = RoleManager.getInstance();
        _netWorkManager = NetWorkManager.GetInstance();

        // Saved credentials are restored, or set to empty strings when the keys were never
        // written. ShowMainUI and ButtonClick test for the empty username.
        _loginDataManager.s_Account = PlayerPrefs.HasKey("UserName") ? PlayerPrefs.GetString("UserName") : string.Empty;
        _loginDataManager.s_Password = PlayerPrefs.HasKey("UserPassWord") ? PlayerPrefs.GetString("UserPassWord") : string.Empty;

        Debug.Log("LoginSceneUI账号初始化:s_Account=" + _loginDataManager.s_Account);

        // Stored as int 1/0. A missing key counts as on.
        GlobalSetting.isMusicOn = PlayerPrefs.HasKey("isMusicOn") ? PlayerPrefs.GetInt("isMusicOn") == 1 : true;

        GlobalSetting.isSoundFxOn = PlayerPrefs.HasKey("isSoundFxOn") ? PlayerPrefs.GetInt("isSoundFxOn") == 1 : true;

        // All connection and send guards start false, so nothing is sent to a game server until
        // Btn_EnterGame connects.
        b_ConnectedServer = false;
        b_SendLoginPacketToGameServer = false;
        b_SendLoginPacketToServer = false;

        b_AutoLoginServer = false;
        uiCamera = transform.FindChild("Camera");

        // Found here but activated only by LoadAssetsAndShow once the Login bundle is loaded.
        waitBg = transform.FindChild("LoginBg");
    }

    /// <summary>
    /// Start runs after every Awake, so _SceneManager already exists. The version read and the
    /// Login bundle load run as parallel coroutines. LoadAtlas and LoadAssetUI start bundle loads
    /// without waiting for them, and SimHei loads in the background.
    /// </summary>
    void Start()
    {
        dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        // The component is added only when it is missing, so the object never carries two copies.
        if (GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>() == null)
        {
            GameObject.Find("_SceneManager").AddComponent<TalkingDataPlug>();
        }

        AddPlatformComponent();

        StartCoroutine(GetClientVersion());

        StartCoroutine(LoadAssetsAndShow());

        LoadAtlas();

        LoadAssetUI();

        StartCoroutine(LoadFonts("SimHei"));
    }

    /// <summary>
    /// On Android it attaches the push component and, for SFPLATFORMSDK, the sfPlatformSDK
    /// component. It reuses existing components instead of adding duplicates, and calls Init only
    /// on a newly added push component. Every other SDK case, and iOS, does nothing, so
    /// sfPlatformSDK stays null unless that branch runs.
    /// </summary>
    void AddPlatformComponent()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            //获取推送SDK的单例添加到场景管理脚本中
            if (GameObject.Find("_SceneManager").GetComponent<GetuiSDK>() == null)
            {
                getuiSDK = GameObject.Find("_SceneManager").AddComponent<GetuiSDK>();
                getuiSDK.Init();
            }
            else
            {
                getuiSDK = GameObject.Find("_SceneManager").GetComponent<GetuiSDK>();
            }

            switch (GlobalSetting.game_SDKPltform)
            {

                case GameSDKPltform.SytaVexGames:
                    break;
                case GameSDKPltform.PrismSDK:
                    break;
                case GameSDKPltform.AppotaSDK:
                    break;
                case GameSDKPltform.UCSDK:
                    break;
                case GameSDKPltform.LINYOUSDK:
                    break;
                case GameSDKPltform.INFINITY999SDK:
                    break;
                case GameSDKPltform.TBLSDK:
                    break;
                case GameSDKPltform.SFPLATFORMSDK:
                    if (GameObject.Find("_SceneManager").GetComponent<SFPlatformSDK>() == null)
                    {
                        sfPlatformSDK = GameObject.Find("_SceneManager").AddComponent<SFPlatformSDK>();
                    }
                    else
                    {
                        sfPlatformSDK = GameObject.Find("_SceneManager").GetComponent<SFPlatformSDK>();
                    }
                    break;
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            switch (GlobalSetting.game_SDKPltform)
            {
                case GameSDKPltform.SytaVexGames:
                    break;
                case GameSDKPltform.PrismSDK:
                    break;
                case GameSDKPltform.AppotaSDK:
                    break;
                case GameSDKPltform.UCSDK:
                    break;
                case GameSDKPltform.INFINITY999SDK:
                    break;
                case GameSDKPltform.TBLSDK:
                    break;
            }
        }
    }

    /// <summary>
    /// The logo is adjusted and waitBg is shown only after the Login bundle is loaded. Login_UI
    /// opens only after the Arial font is in place.
    /// </summary>
    IEnumerator LoadAssetsAndShow()
    {
        yield return StartCoroutine(AssetsManager.LoadAssetBundle("Login"));
        // Vietnamese builds shrink the logo to 70% and move its anchor. InitUI applies the same
        // change to the background logo.
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese)
        {
            Transform t_logo = waitBg.Find("Sp_Logo");
            t_logo.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            t_logo.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.03f, 0.38f);
        }
        waitBg.gameObject.SetActive(true);
        UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "bgm_login", true, true, true);
        // Yields briefly so the background and music start before the font download begins.
        yield return new WaitForSeconds(0.001f);
        yield return StartCoroutine(LoadFonts("Arial"));
        StartCoroutine(OpenUIByName("Login_UI"));
    }

    /// <summary>
    /// Downloads a font only when GameFont has none registered. It then reads the shared
    /// DynamicLoadFont.s_font right after the download finishes. Any name other than "Arial" or
    /// "SimHei" does nothing.
    /// </summary>
    IEnumerator LoadFonts(string fontName)
    {
        //	动态创建字体
        switch (fontName)
        {
            case "Arial":
                if (GameFont.GetInstance().GetArialFont() == null)
                {
                    yield return StartCoroutine(DynamicLoadFont.DownLoadFont("Arial"));
                    GameFont.GetInstance().SetArialFont(DynamicLoadFont.s_font.GetComponent<UIFont>());
                }
                break;
            case "SimHei":
                if (GameFont.GetInstance().GetSimheiFont() == null)
                {
                    yield return StartCoroutine(DynamicLoadFont.DownLoadFont("SimHei"));
                    GameFont.GetInstance().SetSimheiFont(DynamicLoadFont.s_font.GetComponent<UIFont>());
                }
                break;
        }
    }

    /// <summary>
    /// Starts loading the NAtlas bundle only when the atlas isn't registered yet. It does not wait
    /// for the load to finish.
    /// </summary>
    void LoadAtlas()
    {
        if (!AssetsManager.GetInstance().IsExistUIAtlas("NAtlas"))
        {
            StartCoroutine(AssetsManager.LoadAssetBundle("NAtlas", "ui/NAtlas.unity3d", false));
        }
    }

    /// <summary>
    /// Loads the common prompt, note and loading UI bundles, each only if its asset isn't
    /// registered yet. The loads run as independent coroutines.
    /// </summary>
    void LoadAssetUI()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonPromptBox"))
        {
            StartCoroutine(AssetsManager.LoadAssetBundle("CommonPromptBox", "sceneUI/Common/CommonPromptBox.unity3d", true));
        }
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("NoteUI"))
        {
            StartCoroutine(AssetsManager.LoadAssetBundle("NoteUI", "sceneUI/Common/NoteUI.unity3d", true));
        }
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("LoadingUI"))
        {
            StartCoroutine(AssetsManager.LoadAssetBundle("LoadingUI", "sceneUI/Common/LoadingUI.unity3d", true));
        }        
    }

    /// <summary>
    /// Each block polls one flag or state value that network or downloader code sets. It resets
    /// that value before acting, so each event is handled once. Several blocks can fire in the same
    /// frame, in the order written.
    /// </summary>
    void Update()
    {
        // Both replies must have arrived. The two flags are cleared first, so the version label
        // and hot-update check run once per request pair.
        if (_loginDataManager.isGetResRemotePath && _loginDataManager.isGetServerVersionState)
        {
            _loginDataManager.isGetResRemotePath = false;
            _loginDataManager.isGetServerVersionState = false;

            // Only the last dot is replaced by spaces and a tip string. For example, "1.2.35" has
            // its last dot at index 3 and becomes "1.2" plus "   <tip>35". A version string
            // without a dot makes LastIndexOf return -1, and Substring then throws.
            int dotIndex = GlobalSetting.server_resource_config_version.LastIndexOf(".");
            string serverResVersion = GlobalSetting.server_resource_config_version.Substring(0, dotIndex) + GlobalSetting.server_resource_config_version.Substring(dotIndex).Replace(".", "   " + UnityHelp.GetTipsStringById(12054));

            // The colour tag is white for Thai and Vietnamese and black otherwise. It is closed
            // with NGUI's "[-]".
            lb_ServerVersion.text = ((GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.Vietnamese) ? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_BLACK) + UnityHelp.GetTipsStringById(12003) + serverResVersion + "[-]";

            BeginHotUpdateResource();
        }

        // A successful login is acted on only once the server list has also arrived, because the
        // main page reads serverinfo. The credentials are copied to AccountInfo and saved to
        // PlayerPrefs.
        if (_loginDataManager.m_logReCode == LoginRespReturnCode.Success && _loginDataManager.bGetSeverFlag)
        {
            _loginDataManager.m_logReCode = LoginRespReturnCode.Wait;
            AccountInfo _accountInfo = AccountInfo.GetInstance();
            _accountInfo.BUserName = _loginDataManager.s_Account;
            _accountInfo.BPassWord = _loginDataManager.s_Password;

            PlayerPrefs.SetString("UserName", _loginDataManager.s_Account);
            PlayerPrefs.SetString("UserPassWord", _loginDataManager.s_Password);

            if (b_AutoLoginServer)
            {
                b_AutoLoginServer = false;
            }

            ShowPage(m_Main);
            CloseBlocklayer();
        }

        // On failure, an auto-login reveals the login form, the error is shown and its number
        // cleared, and a signed-in platform SDK account is logged out.
        if (_loginDataManager.m_logReCode == LoginRespReturnCode.Fail)
        {
            _loginDataManager.m_logReCode = LoginRespReturnCode.Wait;

            if (b_AutoLoginServer)
            {
                b_AutoLoginServer = false;
                ShowPage(m_Login);
            }
            UnityHelp.ShowNoteUIByErrorID(this, _loginDataManager.LoginErrorNO);
            _loginDataManager.LoginErrorNO = 0;
            CloseBlocklayer();

            //登录失败则退出后台账户
            if (sfPlatformSDK != null && sfPlatformSDK.isUserLoginIn())
            {
                sfPlatformSDK.ToLogoutSDK(0, RoleManager.getInstance().GetCurTeamName(), (int)RoleManager.getInstance().GetGroupLv());
            }
        }

        // Registration completes in two stages. Success saves the credentials and moves to
        // SuccessWaitForServerList. The next block waits for the server list before showing the
        // main page.
        if (_loginDataManager.m_regRetrunCod == RegisterReturnCode.Success)
        {
            _loginDataManager.m_regRetrunCod = RegisterReturnCode.SuccessWaitForServerList;
            AccountInfo _accountInfo = AccountInfo.GetInstance();

            _accountInfo.BUserName = _loginDataManager.s_Account;
            _accountInfo.BPassWord = _loginDataManager.s_Password;

            PlayerPrefs.SetString("UserName", _loginDataManager.s_Account);
            PlayerPrefs.SetString("UserPassWord", _loginDataManager.s_Password);
        }

        if (_loginDataManager.m_regRetrunCod == RegisterReturnCode.SuccessWaitForServerList && _serverListManager.bGetServerListData)
        {
            _loginDataManager.m_regRetrunCod = RegisterReturnCode.Wait;
            ShowPage(m_Main);

            // The register inputs are cleared so the form opens empty next time, although
            // ShowPage(m_Register) refills account and password from the login form.
            m_Register.transform.FindChild("Tex_Account/InputAccount").GetComponent<UIInput>().value = string.Empty;
            m_Register.transform.FindChild("Tex_Password/InputPwd").GetComponent<UIInput>().value = string.Empty;
            m_Register.transform.FindChild("Tex_passwordConfirm/InputConfirmPwd").GetComponent<UIInput>().value = string.Empty;
        }

        if (_loginDataManager.m_regRetrunCod == RegisterReturnCode.Account_Register_Failed)
        {
            _loginDataManager.m_regRetrunCod = RegisterReturnCode.Wait;
            UnityHelp.ShowNoteUIByErrorID(this, _loginDataManager.RigisterErrorNO);
            _loginDataManager.RigisterErrorNO = 0;
        }

        // Runs once per successful connection. A labelled block layer opens and is scheduled to
        // close itself after 15 seconds through Invoke, while the login packet goes out.
        if (b_ConnectedServer && !b_SendLoginPacketToGameServer)
        {
            b_SendLoginPacketToGameServer = true;
            dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, UnityHelp.GetTipsStringById(136), 1, 100);

            Invoke("CloseBlocklayer", 15.0f);
            _loginDataManager.sendLoginPacketToGameServer(false);
        }

        // With several characters, the first frame shows the selection page. Later frames send the
        // role login once the player has picked a non-zero guid. With one character, the packet is
        // sent at once. After that, getAllData is polled every frame until it is true.
        if (_loginDataManager.m_getRole == LoginDataManager.RoleState.suc)
        {
            if (_loginDataManager.bHaveSeveralCharacters)
            {
                if (curShowPage != LoginPage.severalCharacters)
                {
                    dataManager.CloseBlocklayer();
                    ShowPage(m_SeveralCharacters);
                }
                else
                {
                    if (!b_SendLoginPacketToServer && _loginDataManager.roleGuidSelectedInSeveralCharactersUI != 0)
                    {
                        b_SendLoginPacketToServer = true;
                        _roleManager.sendLoginPacketToServer();// 角色登陆
                        Debug.Log("发送登录服务器包完成");
                    }
                }
            }
            else
            {
                if (!b_SendLoginPacketToServer)
                {
                    b_SendLoginPacketToServer = true;
                    _roleManager.sendLoginPacketToServer();// 角色登陆
                    Debug.Log("发送登录服务器包完成");
                }
            }
            // When all role data is in, the state returns to wait, the server is remembered as the
            // last one used, and the entry buttons' colliders are disabled so the player can't
            // enter twice. The loading scene is then told to go on to MainUI.
            if (_roleManager.getAllData())
            {
                _loginDataManager.m_getRole = LoginDataManager.RoleState.wait;
                _serverListManager.SetLastLoginServerId((uint)_loginDataManager.SelectGameServerId);
                m_Main.Find("Btn_EnterGame").GetComponent<BoxCollider>().enabled = false;
                m_RoleSelection.Find("Page_TeamName/Btn_RandomName").GetComponent<BoxCollider>().enabled = false;
                m_RoleSelection.Find("Page_TeamName/Btn_NextMainUI").GetComponent<BoxCollider>().enabled = false;
                m_RoleSelection.Find("Page_TeamName/Btn_BackToSelectPage").GetComponent<BoxCollider>().enabled = false;
                CloseBlocklayer();

                if (GlobalSetting.game_SDKPltform == GameSDKPltform.SFPLATFORMSDK)
                {
                    if (sfPlatformSDK.isUserLoginIn())
                    {
                        sfPlatformSDK.ToEnterGame(RoleManager.getInstance().GetCurTeamName(), (int)RoleManager.getInstance().GetGroupLv(), _loginDataManager.SelectGameServerId);
                    }
                }

                // The target name must be set before LoadLevel so that LoadingSence knows which
                // scene to load next.
                LoadingSenceName.GetInstance().SetLoadName("MainUI");
                Application.LoadLevel("LoadingSence");  // 进入游戏主场景 
                Debug.Log("进入游戏主场景");
                GlobalSetting.isEnterServering = true;
            }
        }

        // A failed role fetch hides both backgrounds and shows the pre-guide page, which may open
        // the new-player guide.
        if (_loginDataManager.m_getRole == LoginDataManager.RoleState.fail)
        {
            _loginDataManager.m_getRole = LoginDataManager.RoleState.wait;
            CloseBlocklayer();

            waitBg.gameObject.SetActive(false);
            m_BackGround.gameObject.SetActive(false);
            ShowPage(m_PreGuide);
        }

        if (_loginDataManager.bBattleVideoOver)
        {
            _loginDataManager.bBattleVideoOver = false;
            ShowPage(m_RoleSelection);
        }

        // The whole seconds since startup are subtracted from the server time. For example, with
        // m_ServerTime 1000 and realtimeSinceStartup 40.7, 960 is passed to SetGameStartTime.
        if (_loginDataManager.bGetServerTime)
        {
            _loginDataManager.bGetServerTime = false;
            uint remainTime = _loginDataManager.m_ServerTime - (uint)Time.realtimeSinceStartup;
            _roleManager.SetGameStartTime(remainTime);
        }
        if (_loginDataManager.bSelectedServerItem)
        {
            _loginDataManager.bSelectedServerItem = false;
            ShowPage(m_Main);
        }

        if (_loginDataManager.bLogoutSucceed)
        {
            _loginDataManager.bLogoutSucceed = false;
            ShowPage(m_Login);
        }

        // While the register page is current, its field hints are re-evaluated every frame.
        if (curShowPage == LoginPage.register)
        {
            CheckConditionsAndSetRegisterUI();
        }

        // Per frame, the bytes gained since last frame are added to the total. For example, with a
        // 2,000,000-byte file, progress 0.25 adds 500,000 and sets last to 500,000. Progress 0.4
        // on the next frame adds 300,000.
        if (_loginDataManager.bHotUpdating)
        {
            ResMgr.ResourceRemoteDownloader filesDownloader = ResMgr.ResourceRemoteDownloader.GetInstance();
            curLoadFileName.text = "[ffffff]" + filesDownloader.curLoadingFileName + "[-]";
            uint curLoadedFileSize = 0;
            if (downWWW != null)
            {
                float progress = downWWW.progress;
                curLoadedFileSize = (uint)(progress * filesDownloader.curLoadingFileTotalSize) - lastDownLoadedFileTotalSize;
                lastDownLoadedFileTotalSize = (uint)(progress * filesDownloader.curLoadingFileTotalSize);

                curLoadFilePercent.text = "[ffffff](" + Mathf.CeilToInt(progress * 100) + "%)[-]";
            }
            else
            {
                curLoadFilePercent.text = string.Empty;
            }

            // During the completeness check, curLoadedFileSize is not added, and the total
            // counters and bar stay as they were.
            if (filesDownloader.isFileComplenessChecking == false)
            {
                filesDownloader.changeFilesLoadedSize += curLoadedFileSize;
                // Bytes become MB rounded up to two decimals. For example, 1,000,000 bytes is
                // 0.9537 MB, which times 100 is 95.37, rounds up to 96 and shows as 0.96.
                float changeFilesLoadedMb = Mathf.CeilToInt(((float)(filesDownloader.changeFilesLoadedSize) / 1024 / 1024) * 100) / 100.0f;
                float changeFilesTotalMb = Mathf.CeilToInt(((float)(filesDownloader.changeFilesTotalSize) / 1024 / 1024) * 100) / 100.0f;
                if (ResMgr.ResourceRemoteDownloader.GetInstance().downloadType == ResMgr.ResourceRemoteDownloader.TypeDownloadAssets.FromRemoteToLocalDocument)
                {
                    totalLoadFileSizePercent.text = changeFilesLoadedMb.ToString() + " / " + changeFilesTotalMb.ToString() + " Mb";
                }
                else
                {
                    totalLoadFileSizePercent.text = decompressTips;
                }
                
                // The ratio is capped at 1 so that the bar and the percentage never pass 100%.
                float totalPercent = (float)(filesDownloader.changeFilesLoadedSize) / filesDownloader.changeFilesTotalSize;
                if (totalPercent > 1.0f)
                {
                    totalPercent = 1;
                }
                totalLoadPercent.text = Mathf.CeilToInt(totalPercent * 100) + "%";
                totalLoadProgress.value = totalPercent;
                Transform spTrans = m_HotUpdateResource.transform.FindChild("Sp_Role");
                int widthTemp = m_HotUpdateResource.transform.FindChild("DownloadProgressBar/Fg").GetComponent<UISprite>().width;
                // Moves the role sprite along the bar, which is centred on zero. With width 600 it
                // sits at -285 at 0% and at 15 at 50%; the +15 offsets it to the right.
                float dis = totalPercent * widthTemp - widthTemp * 0.5f + 15;
                spTrans.localPosition = new Vector3(dis, 0, 0);
            }
        }
        else
        {
            // When not hot updating, a finished version-file download marks all assets for reload
            // and clears the config file list. It then resets the page state and ends the hot
            // update, which leads on to login.
            if (LoginDataManager.getInstance().bDownloadVersionFileFinished)
            {
                LoginDataManager.getInstance().bDownloadVersionFileFinished = false;

                AssetsManager.isNeedReLoadAllAssets = true;
                StandardDataScript.GetInstance().ClearConfigFileNameList();
                curShowPage = LoginPage.no_page;
                EndHotUpdateResource();
            }
        }

        // The downloader has finished preparing its file list, so the block layer closes and the
        // download either starts or waits for the user's consent.
        if (ResMgr.ResourceRemoteDownloader.GetInstance().isSetDownloadInfoFinish)
        {
            CloseBlocklayer();
            ResMgr.ResourceRemoteDownloader.GetInstance().isSetDownloadInfoFinish = false;
            ResMgr.ResourceRemoteDownloader fileDownloader = ResMgr.ResourceRemoteDownloader.GetInstance();

            //从官网下载的预更新资源不是apk文件，可以直接更新资源
            if (fileDownloader.downloadType == ResMgr.ResourceRemoteDownloader.TypeDownloadAssets.FromRemoteToLocalDocument)
            {
                // A remote download starts at once only on a local-area connection. Otherwise the
                // user is asked, with the size in MB, and the answer comes back as msgTag 2 in
                // PromptBoxResponse.
                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    ShowPage(m_HotUpdateResource);
                }
                else
                {
                    float changeFilesTotalMb = Mathf.CeilToInt(((float)(fileDownloader.changeFilesTotalSize) / 1024 / 1024) * 100) / 100.0f;

                    string promptTips = string.Format(UnityHelp.GetTipsStringById(2130), changeFilesTotalMb.ToString());
                    // Falls back to a generic tip when the formatted message comes out empty.
                    if (promptTips == string.Empty)
			        {
                        promptTips = UnityHelp.GetTipsStringById(12044);
			        }

                    UnityHelp.ShowPromptBoxByMsg(this, 2, promptTips, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE, -1, -1, UnityHelp.GetTipsStringById(12045), UnityHelp.GetTipsStringById(12046), UnityHelp.GetTipsStringById(12043));
                }
            }
            else
            {
                ShowPage(m_HotUpdateResource);
            }
        }

        // Runs every frame, even when no hot update is showing, so downloader requests are
        // serviced whenever they appear.
        DownloadingFile();

        if (Input.GetMouseButtonDown(0))
        {
            Vector2 inputPos = Input.mousePosition;
            // Converts the screen point to world space through the UI camera, then into this
            // object's local space, so the effect lands under the finger. The effect name gets the
            // coordinates appended to keep each tap's name distinct.
            Vector3 mousePosInCamera = uiCamera.camera.ScreenToWorldPoint(inputPos);
            Vector3 mousePosInUIScene = transform.InverseTransformPoint(mousePosInCamera);
            dataManager.PlayEffect(NGUITools.GetRoot(this.gameObject).transform, "FX_TapScreen_Circle", new Vector3(mousePosInUIScene.x, mousePosInUIScene.y, mousePosInUIScene.z), Vector3.one, 0, 0.7f, true, "FX_TapScreen_Circle" + mousePosInUIScene.x + mousePosInUIScene.y);
        }
    }

    /// <summary>
    /// Where to show the UI
    /// </summary>
    /// <param name="_Page">the Page you want to show</param>
    void ShowPage(Transform _Page)
    {
        // Every page except the background is hidden first, so at most one of them is active
        // afterwards. The background stays as it was unless a branch below changes it, and
        // background taps are turned off by default.
        m_Main.gameObject.SetActive(false);
        m_Login.gameObject.SetActive(false);
        m_Register.gameObject.SetActive(false);
        m_RoleSelection.gameObject.SetActive(false);
        m_PreGuide.gameObject.SetActive(false);
        m_ServerList.gameObject.SetActive(false);
        m_UpdatePassword.gameObject.SetActive(false);
        m_HotUpdateResource.gameObject.SetActive(false);
        m_SeveralCharacters.gameObject.SetActive(false);
        SetBackGroundClickState(false);

        if (_Page == m_BackGround)
        {
            m_BackGround.gameObject.SetActive(true);
            SetBackGroundClickState(true);
        }

        #region  UI页面消息绑定
        // Replays the fade tween, sets the button texts and drops any open game-server connection.
        // It then resolves which server to show and saves its IP and port for Btn_EnterGame.
        if (_Page == m_Main)
        {
            m_Main.GetComponent<TweenAlpha>().ResetToBeginning();
            m_Main.GetComponent<TweenAlpha>().PlayForward();

            m_Main.Find("Btn_EnterGame/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12004);
            m_Main.Find("Btn_CurrentGameSever/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12005);
            m_Main.Find("Btn_ChangePassword/Lb_Password").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12006);

            UILabel uiBtn_CurrentAccount = m_Main.FindChild("Btn_CurrentAccount/Lb_CurrentAccount").GetComponent<UILabel>();
            UILabel uiBtn_CurrentGameSever = m_Main.FindChild("Btn_CurrentGameSever/Lb_CurrentGameSever").GetComponent<UILabel>();

            //判断是否是注销后回到主界面，关与之前选择的服务器信息
            if (b_ConnectedServer)
            {
                _loginDataManager.msorket.DisGameServerConnect(10);
                b_ConnectedServer = false;
            }

            // Third-party SDK builds hide the account buttons and clear the page sprite's atlas.
            // They also resize the enter and server buttons, keeping each BoxCollider the same
            // size as its sprite so the clickable area matches what is drawn.
            if (GlobalSetting.game_SDKPltform != GameSDKPltform.OwnSDK)
            {
                m_Main.FindChild("Btn_CurrentAccount").gameObject.SetActive(false); //隐藏账号切换按钮
                m_Main.FindChild("Btn_ChangePassword").gameObject.SetActive(false);
                m_Main.GetComponent<UISprite>().atlas = null;
                UISprite uiBtn_EnterGame = m_Main.FindChild("Btn_EnterGame").GetComponent<UISprite>();
                BoxCollider boxBtn_EnterGame = m_Main.FindChild("Btn_EnterGame").GetComponent<BoxCollider>();
                uiBtn_EnterGame.width = 230;
                uiBtn_EnterGame.height = 128;
                boxBtn_EnterGame.size = new Vector3(230, 128, 0);
                m_Main.FindChild("Btn_EnterGame").localPosition = new Vector3(350, 2, 0);

                UISprite uiSp_CurrentGameSever = m_Main.FindChild("Btn_CurrentGameSever").GetComponent<UISprite>();
                AssetsManager.GetInstance().SetUIAtlas(uiSp_CurrentGameSever, "LoginUIAtlas", "pro_Id_Bg", false);
                BoxCollider boxBtn_CurrentGameSever = m_Main.FindChild("Btn_CurrentGameSever").GetComponent<BoxCollider>();
                uiSp_CurrentGameSever.width = 400;
                uiSp_CurrentGameSever.height = 140;
                boxBtn_CurrentGameSever.size = new Vector3(400, 140, 0);
                uiSp_CurrentGameSever.color = new Color(0.99607843f, 0.8392157f, 0);
                m_Main.FindChild("Btn_CurrentGameSever").localPosition = new Vector3(40, 0, 0);

                UILabel uiLb_CurrentGameSever = m_Main.FindChild("Btn_CurrentGameSever/Lb_CurrentGameSever").GetComponent<UILabel>();
                uiLb_CurrentGameSever.fontSize = 30;
                uiLb_CurrentGameSever.width = 260;
                uiLb_CurrentGameSever.height = 34;
                uiLb_CurrentGameSever.transform.localPosition = Vector3.zero;
                uiLb_CurrentGameSever.color = Color.black;

                UILabel uiLb_Btn_CurrentGameSever = m_Main.FindChild("Btn_CurrentGameSever/Lb_Title").GetComponent<UILabel>();
                uiLb_Btn_CurrentGameSever.color = Color.black;
                uiLb_Btn_CurrentGameSever.alpha = 0.5f;
                uiLb_Btn_CurrentGameSever.transform.localPosition = new Vector3(133, -38, 0);
            }
            else
            {
                AssetsManager.GetInstance().SetUIAtlas(m_Main.GetComponent<UISprite>(), "LoginUIAtlas", "pro_Id_Bg", false);
                AssetsManager.GetInstance().SetUIAtlas(m_Main.FindChild("Btn_CurrentGameSever").GetComponent<UISprite>(), "LoginUIAtlas", "pro_Id_02", true);

                uiBtn_CurrentAccount.text = PlayerPrefs.GetString("UserName");

                UILabel uiLB = m_Main.FindChild("Btn_CurrentGameSever/Lb_Title").GetComponent<UILabel>();
                uiLB.color = Color.white;
                uiLB.alpha = 0.5f;
                uiLB.transform.localPosition = new Vector3(20, -38, 0);
            }

            // The saved server id is stored under the account id followed by "serverName" (account
            // 42 reads "42serverName"). It defaults to 0 when absent.
            _loginDataManager.SelectGameServerId = PlayerPrefs.GetInt(AccountInfo.GetInstance().AccountID.ToString() + "serverName", 0);

            if (_loginDataManager.SelectGameServerId == 0)
            {
                // No saved choice selects the last entry of serverinfo, so the list must hold at
                // least one server. Its IP and port are written to PlayerPrefs, where
                // Btn_EnterGame reads them.
                Server_List_Info _sels = _serverListManager.serverinfo[_serverListManager.serverNum - 1];
                _loginDataManager.SelectGameServerId = (int)_sels.gsID;
                uiBtn_CurrentGameSever.text = _sels.Name;
                PlayerPrefs.SetString("serverIp", _sels.IP);
                PlayerPrefs.SetInt("serverPort", (int)_sels.gsListenPort);
            }
            else
            {
                Server_List_Info _sels = _serverListManager.GetServerListInfoByID(_loginDataManager.SelectGameServerId);
                // A gsID of 0 counts as not found. A saved id missing from the current list then
                // falls back to the last server, as the branch above does.
                if (_sels.gsID > 0)
                {
                    uiBtn_CurrentGameSever.text = _sels.Name;
                    PlayerPrefs.SetString("serverIp", _sels.IP);
                    PlayerPrefs.SetInt("serverPort", (int)_sels.gsListenPort);
                }
                else
                {
                    Server_List_Info _servels = _serverListManager.serverinfo[_serverListManager.serverNum - 1];
                    _loginDataManager.SelectGameServerId = (int)_servels.gsID;
                    uiBtn_CurrentGameSever.text = _servels.Name;
                    PlayerPrefs.SetString("serverIp", _servels.IP);
                    PlayerPrefs.SetInt("serverPort", (int)_servels.gsListenPort);
                }
            }

            _Page.gameObject.SetActive(true);
            // Re-binding on every show is needed because GetComponentsInChildren skips inactive
            // children by default.
            SetUIRootControlInTransform(_Page);
        }

        // OwnSDK shows the prefilled login form. SFPLATFORMSDK shows no form: it signs in through
        // the SDK, or signs out if already signed in, and re-enables background taps. Other SDKs
        // leave every page hidden.
        if (_Page == m_Login)
        {
            if (GlobalSetting.game_SDKPltform == GameSDKPltform.OwnSDK)
            {
                m_Login.Find("Btn_LoginGame/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12000);
                m_Login.Find("Btn_ToRegist/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12001);

                m_Login.Find("Tex_Account/Input/LabelAccount").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12011);
                m_Login.Find("Tex_Password/Input/LabelPwd").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12012);

                m_Login.GetComponent<TweenAlpha>().ResetToBeginning();
                m_Login.GetComponent<TweenAlpha>().PlayForward();

                m_Login.transform.FindChild("Tex_Account/Input").GetComponent<UIInput>().value = PlayerPrefs.GetString("UserName");
                m_Login.transform.FindChild("Tex_Password/Input").GetComponent<UIInput>().value = PlayerPrefs.GetString("UserPassWord");
                _Page.gameObject.SetActive(true);
                SetUIRootControlInTransform(_Page);
            }
            if (GlobalSetting.game_SDKPltform == GameSDKPltform.SFPLATFORMSDK)
            {
                //SDK
                if (!sfPlatformSDK.isUserLoginIn())
                {
                    sfPlatformSDK.ToLoginSDK();
                }
                else
                {
                    sfPlatformSDK.ToLogoutSDK(0, RoleManager.getInstance().GetCurTeamName(), (int)RoleManager.getInstance().GetGroupLv());
                }
                SetBackGroundClickState(true);
            }
        }

        // Marks the page so that Update starts per-frame validation. It copies whatever is typed
        // in the login form into the account and password fields.
        if (_Page == m_Register)
        {
            curShowPage = LoginPage.register;

            m_Register.Find("Sp_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12009);
            m_Register.Find("Sp_Title/Label_Tip").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12010);

            m_Register.Find("Tex_Account/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12011);
            m_Register.Find("Tex_Password/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12012);
            m_Register.Find("Tex_passwordConfirm/Label_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12013);

            m_Register.Find("Btn_RegistConfirm/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12014);
            m_Register.transform.FindChild("Tex_Account/InputAccount").GetComponent<UIInput>().value = m_Login.transform.FindChild("Tex_Account/Input").GetComponent<UIInput>().value;
            m_Register.transform.FindChild("Tex_Password/InputPwd").GetComponent<UIInput>().value = m_Login.transform.FindChild("Tex_Password/Input").GetComponent<UIInput>().value;
            _Page.gameObject.SetActive(true);
            SetUIRootControlInTransform(_Page);
        }

        if (_Page == m_RoleSelection)
        {
            // A page with a RoleSelectionUI component shows itself through Show. The direct
            // activation below runs only when that component is absent.
            if (m_RoleSelection.GetComponent<RoleSelectionUI>() != null)
            {
                m_RoleSelection.GetComponent<RoleSelectionUI>().Show();
            }
            else
            {
                _Page.gameObject.SetActive(true);
                SetUIRootControlInTransform(_Page);
            }
        }

        // Activated without binding its buttons to this controller. The guide UI opens only when
        // UnityHelp allows it, and the guide is then marked as running.
        if (_Page == m_PreGuide)
        {
            _Page.gameObject.SetActive(true);

            if (UnityHelp.CanCreateNewGuideUI())
            {
                dataManager.OpenFunctionUI("NewGuideUI",null);
                GuideDataManager.GetInstance().IsGuideProcessing = true;
            }
        }

        // The widgets are bound before bHotUpdating is set, so Update's progress branch always
        // finds them assigned. isStartDownloadingFile lets DownloadingFile begin accepting
        // finished files.
        if (_Page == m_HotUpdateResource)
        {
            m_BackGround.gameObject.SetActive(true);
            totalLoadFileSizePercent = m_HotUpdateResource.transform.FindChild("DownloadProgressBar/Label_TotalLoadFileSizePercent").GetComponent<UILabel>();
            curLoadFileName = m_HotUpdateResource.transform.FindChild("CurDownloadFile/Label_CurLoadFileName").GetComponent<UILabel>();
            curLoadFilePercent = m_HotUpdateResource.transform.FindChild("CurDownloadFile/Label_CurLoadFilePercent").GetComponent<UILabel>();
            totalLoadProgress = m_HotUpdateResource.transform.FindChild("DownloadProgressBar").GetComponent<UIProgressBar>();
            totalLoadPercent = m_HotUpdateResource.transform.FindChild("Sp_TotalPercent/Label_TotalPercent").GetComponent<UILabel>();

            curShowPage = LoginPage.hotUpdateResource;

            decompressTips = UnityHelp.GetTipsStringById(2025);

            _Page.gameObject.SetActive(true);
            SetUIRootControlInTransform(_Page);
            ResMgr.ResourceRemoteDownloader.GetInstance().isStartDownloadingFile = true;
            _loginDataManager.bHotUpdating = true;
        }

        if (_Page == m_ServerList)
        {
            m_ServerList.Find("All_ServerList/LabelAllServerList").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12008);
            m_ServerList.Find("Last_ServerList/LabelLastServerList").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12007);

            _Page.gameObject.SetActive(true);
            SetUIRootControlInTransform(_Page);
        }

        // Shown through its own component rather than bound here. The background is hidden behind
        // it.
        if (_Page == m_SeveralCharacters)
        {
            curShowPage = LoginPage.severalCharacters;

            m_SeveralCharacters.GetComponent<SeveralCharactersUI>().Show();
            m_BackGround.gameObject.SetActive(false);
        }
        #endregion
    }

    /// <summary>
    /// Dispatches by the button name that child UIButtonControl components pass in after
    /// SetUIRootControlInTransform. Every click plays the button sound first, and unknown names do
    /// nothing more.
    /// </summary>
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        UnityHelp.PlaySound(NGUITools.GetRoot(this.gameObject).transform, "sfx_button_1", false, false, false);
        Debug.Log("点击了：" + gameobjcet);

        switch (btnName)
        {
            // Tapping the background turns off further taps and asks for the resource path and
            // version again, which restarts the version check.
            case "LoginUI_Bg":
                SetBackGroundClickState(false);
                GetResPathAndServerVersion();
                break;
            case "Btn_CurrentAccount":
                // Only sends the logout request. Update shows the login page once bLogoutSucceed
                // is set.
                _loginDataManager.SendLogoutPacket();
                break;
            case "Btn_ChangePassword":
                if (GlobalSetting.game_SDKPltform == GameSDKPltform.OwnSDK)
                {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(12015));
                }
                else
                {
                    //调出第三方的账户选择界面
                    ShowPage(m_Login);
                }
                break;
            case "Btn_CurrentGameSever":
                ShowPage(m_ServerList);
                break;
            // Needs a saved username and a selected server. It connects with the IP and port that
            // ShowPage(m_Main) stored. On success it drops the global-server connection and clears
            // the send guard, so Update sends the game-server login on the next frame.
            case "Btn_EnterGame":
                {
                    if (getuiSDK != null)
                    {
                        Debug.Log(getuiSDK.GetClientID());
                    }
                    if (PlayerPrefs.GetString("UserName") == string.Empty)
                    {
                        Debug.Log("未登录当前账号");
                        return;
                    }
                    if (_loginDataManager.SelectGameServerId == 0)
                    {
                        Debug.Log("未选择当前服务器");
                        UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(12016));
                        return;
                    }
                    string serverIp = PlayerPrefs.GetString("serverIp");
                    int serverPort = PlayerPrefs.GetInt("serverPort");
                    Debug.Log(serverIp + " " + serverPort + " " + serverIp.Length);
                    b_ConnectedServer = _loginDataManager.msorket.ConnectGameServer(serverIp, serverPort);
					if (!b_ConnectedServer) {
						UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(12017), null, 4);
					} else {
						_netWorkManager.DisGlobalServerConnect(0);
						b_SendLoginPacketToGameServer = false;
					}
                }
                break;
            case "Btn_ToRegist":
                ShowPage(m_Register);
                break;
            case "Btn_LoginGame":
                // Inputs are trimmed before checking. Account errors are reported before password
                // errors, and only one error is shown per click.
                _loginDataManager.s_Account = m_Login.transform.FindChild("Tex_Account/Input").GetComponent<UIInput>().value.Trim();
                _loginDataManager.s_Password = m_Login.transform.FindChild("Tex_Password/Input").GetComponent<UIInput>().value.Trim();

                short accountCheck = CheckAccount(_loginDataManager.s_Account);
                short passwordCheck = CheckPassword(_loginDataManager.s_Password);

                if (accountCheck != 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, accountCheck);
                    return;
                }
                if (passwordCheck != 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, passwordCheck);
                    return;
                }

                Debug.Log("请求验证账号密码： 账号 = " + _loginDataManager.s_Account);
                _loginDataManager.SendLogPacket(_loginDataManager.s_Account, _loginDataManager.s_Password, string.Empty, dataManager.GetChannelTag());

                break;
            case "Btn_CloseLogin":
                ShowPage(m_Main);
                break;
            case "Btn_RegistBack":
                ShowPage(m_Login);
                break;
            // The checks run in this order: account, password, then confirmation. Error 4 is shown
            // when the two passwords differ after trimming.
            case "Btn_RegistConfirm":
                _loginDataManager.s_Account = m_Register.transform.FindChild("Tex_Account/InputAccount").GetComponent<UIInput>().value.Trim();
                _loginDataManager.s_Password = m_Register.transform.FindChild("Tex_Password/InputPwd").GetComponent<UIInput>().value.Trim();
                _loginDataManager.s_PasswordConfirm = m_Register.transform.FindChild("Tex_passwordConfirm/InputConfirmPwd").GetComponent<UIInput>().value.Trim();

                short accountRegCheck = CheckAccount(_loginDataManager.s_Account);
                short passwordRegCheck = CheckPassword(_loginDataManager.s_Password);

                if (accountRegCheck != 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, accountRegCheck);
                    return;
                }
                if (passwordRegCheck != 0)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, passwordRegCheck);
                    return;
                }
                if (_loginDataManager.s_Password != _loginDataManager.s_PasswordConfirm)
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 4);
                    return;
                }

                _loginDataManager.SendRegPacket(_loginDataManager.s_Account, _loginDataManager.s_Password);
                break;
            case "Btn_CloseServerList":
                ShowPage(m_Main);
                break;
            case "Btn_UpdatePasswordConfirm":
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(12015));
                break;
            case "Btn_UpdatePasswordClose":
                ShowPage(m_Login);
                break;
        }
    }

    /// <summary>
    /// Opens an untitled block layer and sends both requests. Their replies set the two flags that
    /// Update's first block waits for.
    /// </summary>
    void GetResPathAndServerVersion()
    {
        dataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 0, 100);
        _loginDataManager.sendResPathPackToLoginServer();
        _loginDataManager.sendServerVersionToLoginServer();
    }

    /// <summary>
    /// 账号合法性检测：至少6位，且只能包含ASCII字符
    /// </summary>
    short CheckAccount(string strAccount)
    {
        // Returns 2 for an account under 6 characters or with any character above 127, and 0
        // otherwise. For example, "abc12" gives 2, "abcdef" gives 0, and "abcdé1" gives 2 because
        // é is 233.
        if (strAccount.Length < 6)
        {
            return 2;
        }
        foreach (char c in strAccount)
        {
            if (c > 127 || c < 0)
            {
                return 2;
            }
        }
        return 0;
    }

    /// <summary>
    /// 密码合法性检测：至少6位，且只能包含ASCII字符
    /// </summary>
    short CheckPassword(string strPassword)
    {
        // Same rule as CheckAccount, but the error value is 3, so login and registration report a
        // password-specific message.
        if (strPassword.Length < 6)
        {
            return 3;
        }
        foreach (char c in strPassword)
        {
            if (c > 127 || c < 0)
            {
                return 3;
            }
        }
        return 0;
    }

    /// <summary>
    /// Loads sceneUI/LoginUI/&lt;name&gt;.unity3d only when the asset isn't registered yet. It
    /// instantiates the asset under this object with unit scale at the origin and names it uiName
    /// so that InitUI's Find("Login_UI") matches.
    /// </summary>
    IEnumerator OpenUIByName(string uiName)
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset(uiName))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle(uiName, "sceneUI/LoginUI/" + uiName + ".unity3d", true));
        }

        GameObject UIPrefab = AssetsManager.GetInstance().GetUIObject(uiName, string.Empty);
        if (UIPrefab == null)
        {
            Debug.Log("创建 " + uiName + " 界面失败");
            yield return null;
        }

        //Instantiate Object
        Transform uiInstance = Object.Instantiate(UIPrefab.transform) as Transform;
        uiInstance.parent = gameObject.transform;
        uiInstance.localScale = Vector3.one;
        uiInstance.localPosition = Vector3.zero;
        uiInstance.transform.name = uiName;

        if (uiInstance != null)
        {
            uiInstance.gameObject.SetActive(true);
        }

        InitUI();
    }

    /// <summary>
    /// Looks up each page by its child name, shows and binds the background, and writes the local
    /// version label. It requests the server version, then works out the UI-space screen size and
    /// the resolution bucket.
    /// </summary>
    void InitUI()
    {
        loginUIRoot = transform.Find("Login_UI");
        m_Login = loginUIRoot.Find("LoginUI_Login");
        m_Main = loginUIRoot.Find("LoginUI_Main");
        m_ServerList = loginUIRoot.Find("LoginUI_ServerList");
        m_Register = loginUIRoot.Find("LoginUI_Register");
        m_BackGround = loginUIRoot.Find("LoginUI_Bg");
        m_RoleSelection = loginUIRoot.Find("LoginUI_RoleSelection");
        m_PreGuide = loginUIRoot.Find("LoginUI_PreGuide");
        m_UpdatePassword = loginUIRoot.Find("LoginUI_UpdatePassword");
        m_HotUpdateResource = loginUIRoot.Find("LoginUI_HotUpdateResource");
        m_SeveralCharacters = loginUIRoot.Find("LoginUI_SeveralCharacters");

        lb_LocalVersion = m_BackGround.transform.Find("ClientVersion/Lb_LocalVersion").GetComponent<UILabel>();
        lb_ServerVersion = m_BackGround.transform.Find("ClientVersion/Lb_ServerVersion").GetComponent<UILabel>();
        lb_TapPrompt = m_BackGround.transform.Find("Lb_TapPrompt").GetComponent<UILabel>();
        lb_TapPrompt.text = UnityHelp.GetTipsStringById(2061);
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese)
        {
            Transform t_logo = m_BackGround.Find("Bg/Logo");
            t_logo.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            t_logo.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.03f, 0.38f);
        }
        m_BackGround.gameObject.SetActive(true);
        SetUIRootControlInTransform(m_BackGround);

        // Formats the version the same way as the server label in Update. GetClientVersion must
        // have filled client_resource_config_version by now, or the dot lookup fails.
        int dotIndex = GlobalSetting.client_resource_config_version.LastIndexOf(".");
        string clientResVersion = GlobalSetting.client_resource_config_version.Substring(0, dotIndex) + GlobalSetting.client_resource_config_version.Substring(dotIndex).Replace(".", "   " + UnityHelp.GetTipsStringById(12053));

        lb_LocalVersion.text = ((GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.Vietnamese)? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_BLACK) + UnityHelp.GetTipsStringById(12002) + clientResVersion + "[-]";

        GetResPathAndServerVersion();

        UIRoot uiRoot = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();

        // Scales the screen to the UI root's fixed height. For example, activeHeight 640 on a
        // 1920x1080 screen gives a factor of about 0.593, so the width is ceil(1137.8) = 1138, the
        // height is about 640 and the ratio about 1.78.
        float pixelRate = (float)(uiRoot.activeHeight) / Screen.height;
        GlobalSetting.ScreenWidth = (int)System.Math.Ceiling((Screen.width * pixelRate));
        GlobalSetting.ScreenHeight = (int)System.Math.Ceiling((Screen.height * pixelRate));

        float deviceRatio = GlobalSetting.ScreenWidth * 1.0f / GlobalSetting.ScreenHeight;

        // The thresholds are tested from widest down, and the first match wins. A ratio of 1.78
        // maps to Resolution1778, and 1024x768 at ratio 1.333 falls through to Resolution1333.
        if (deviceRatio >= 1.774)
        {
            GlobalSetting.deviceResolutionType = GlobalSetting.DeviceResolutionType.Resolution1778;
        }
        else if (deviceRatio >= 1.66)
        {
            GlobalSetting.deviceResolutionType = GlobalSetting.DeviceResolutionType.Resolution1667;
        }
        else if (deviceRatio >= 1.59)
        {
            GlobalSetting.deviceResolutionType = GlobalSetting.DeviceResolutionType.Resolution1600;
        }
        else if (deviceRatio >= 1.49)
        {
            GlobalSetting.deviceResolutionType = GlobalSetting.DeviceResolutionType.Resolution1500;
        }
        else
        {
            GlobalSetting.deviceResolutionType = GlobalSetting.DeviceResolutionType.Resolution1333;
        }
    }

    /// <summary>
    /// Reads the first 10 bytes of the bundled VersionFile.txt and removes zeros with RemoveZero
    /// before parsing three numbers. The bundled file must hold at least 10 bytes or GetString
    /// throws. A document-folder copy with 10 or more bytes supplies only the third number.
    /// </summary>
    IEnumerator GetClientVersion()
    {
        string appVersion = string.Empty;
        int[] appVersionNums = new int[3];
        string appVersionPath = define.GetLocalMainDirAssetsURLPath() + "VersionFile.txt";
        WWW appWWW = new WWW(appVersionPath);
        yield return appWWW;
        appVersion = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(appWWW.bytes, 0, 10));
        appVersionNums = UnityHelp.ResolveVersionString(appVersion);
        appWWW = null;

        string resVersion = string.Empty;
        int[] resVersionNums = new int[3];

        string resVersionFilePath = define.GetLocalDocumentDirAssetsPath() + "VersionFile.txt";
        // File.Exists needs a plain file path, while WWW needs the URL form, which is why the path
        // is rebuilt before loading.
        if (System.IO.File.Exists(resVersionFilePath) == true)
        {
            resVersionFilePath = define.GetLocalDocumentDirAssetsURLPath() + "VersionFile.txt";
            WWW resWWW = new WWW(resVersionFilePath);
            yield return resWWW;
            resVersion = string.Empty;
            if (resWWW.text != string.Empty && resWWW.size >= 10)
            {
                resVersion = PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(resWWW.bytes, 0, 10));
                resVersionNums = UnityHelp.ResolveVersionString(resVersion);
            }
            resWWW = null;
        }
        // Major and minor always come from the app file, and the third number comes from the
        // document copy when it was read. For example, app "1.2.0" with document "1.2.17" gives
        // "1.2.17".
        GlobalSetting.client_resource_config_version = appVersionNums[0] + "." + appVersionNums[1] + "." + ((resVersion == string.Empty) ? appVersionNums[2] : resVersionNums[2]);
        Debug.Log("客户端版本号：" + GlobalSetting.client_resource_config_version);
    }

    /// <summary>
    /// Auto-login applies only on OwnSDK with a saved username, and its result is handled by
    /// Update's success and failure blocks. In every other case the login page opens instead.
    /// </summary>
    void ShowMainUI()
    {
        //自动登录服务器只有在自己的平台下有效，SDK平台下有自己独立的登录UI
        if (GlobalSetting.game_SDKPltform == GameSDKPltform.OwnSDK && PlayerPrefs.GetString("UserName") != string.Empty)
        {
            Debug.Log("自动请求验证账号密码： 账号 = " + _loginDataManager.s_Account);
            b_AutoLoginServer = true;
            _loginDataManager.SendLogPacket(_loginDataManager.s_Account, _loginDataManager.s_Password, string.Empty, dataManager.GetChannelTag());
        }
        else
        {
            ShowPage(m_Login);
        }
    }

    /// <summary>
    /// set the UI root for child UI that is in the parent uiTransform
    /// </summary>
    /// <param name="uiTransform"></param>
    void SetUIRootControlInTransform(Transform uiTransform)
    {
        // Points the page's own UIButtonControl and those on its active children at this
        // controller, so their clicks and prompt answers reach ButtonClick and PromptBoxResponse.
        UIButtonControl uibc_parent = uiTransform.GetComponent<UIButtonControl>();
        if (uibc_parent != null)
        {
            uibc_parent.uiRootControl = this;
        }

        UIButtonControl[] uibcs = uiTransform.GetComponentsInChildren<UIButtonControl>();
        foreach (UIButtonControl uiChild in uibcs)
        {
            uiChild.uiRootControl = this;
        }
    }

    /// <summary>
    /// 检查用户的输和状态，提示用户修改
    /// </summary>
    void CheckConditionsAndSetRegisterUI()
    {
        #region 1
        UIInput accountInput = m_Register.transform.Find("Tex_Account/InputAccount").GetComponent<UIInput>();
        UIInput passwordInput = m_Register.transform.FindChild("Tex_Password/InputPwd").GetComponent<UIInput>();
        UIInput passwordConfirmInput = m_Register.transform.FindChild("Tex_passwordConfirm/InputConfirmPwd").GetComponent<UIInput>();

        string strAccout = accountInput.value.Trim();
        string strPassword = passwordInput.value.Trim();
        string strConfirmPassword = passwordConfirmInput.value.Trim();

        // Runs on every frame while the register page is shown, so the hints follow typing and
        // focus changes without any events.
        short accountCheck = CheckAccount(strAccout);
        if (accountInput.isSelected)
        {
            m_Register.transform.Find("Tex_Account/Label_Tip1").GetComponent<UILabel>().color = UnityHelp.COLOR_GRAY;
            m_Register.transform.Find("Tex_Account/Label_Tip1").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12018);
            m_Register.transform.Find("Tex_Account/Sp_IsCorrect").gameObject.SetActive(false);
        }
        else
        {
            if (accountCheck != 0)
            {
                string errInfo = ErrorManger.GetTextByErrorNO(accountCheck);
                m_Register.transform.Find("Tex_Account/Label_Tip1").GetComponent<UILabel>().color = UnityHelp.COLOR_RED;
                m_Register.transform.Find("Tex_Account/Label_Tip1").GetComponent<UILabel>().text = errInfo;
                m_Register.transform.Find("Tex_Account/Sp_IsCorrect").gameObject.SetActive(false);
            }
            else
            {
                m_Register.transform.Find("Tex_Account/Label_Tip1").GetComponent<UILabel>().text = string.Empty;
                m_Register.transform.Find("Tex_Account/Sp_IsCorrect").gameObject.SetActive(true);
            }
        }
        #endregion

        #region 2
        short passwordCheck = CheckPassword(strPassword);
        if (passwordInput.isSelected)
        {
            m_Register.transform.Find("Tex_Password/Label_Tip2").GetComponent<UILabel>().color = UnityHelp.COLOR_GRAY;
            m_Register.transform.Find("Tex_Password/Label_Tip2").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12019);
            m_Register.transform.Find("Tex_Password/Sp_IsCorrect").gameObject.SetActive(false);
        }
        else
        {
            if (passwordCheck != 0)
            {
                string errInfo = string.Empty;
                if (passwordCheck == -1)
                {
                    errInfo = UnityHelp.GetTipsStringById(12020);
                }
                else
                {
                    errInfo = ErrorManger.GetTextByErrorNO(passwordCheck);
                }
                m_Register.transform.Find("Tex_Password/Label_Tip2").GetComponent<UILabel>().color = UnityHelp.COLOR_RED;
                m_Register.transform.Find("Tex_Password/Label_Tip2").GetComponent<UILabel>().text = errInfo;
                m_Register.transform.Find("Tex_Password/Sp_IsCorrect").gameObject.SetActive(false);
            }
            else
            {
                m_Register.transform.Find("Tex_Password/Label_Tip2").GetComponent<UILabel>().text = string.Empty;
                m_Register.transform.Find("Tex_Password/Sp_IsCorrect").gameObject.SetActive(true);
            }
        }
        #endregion

        #region 3
        short passwordConfirmCheck = CheckPassword(strConfirmPassword);
        if (passwordConfirmInput.isSelected)
        {
            m_Register.transform.Find("Tex_passwordConfirm/Label_Tip3").GetComponent<UILabel>().color = UnityHelp.COLOR_GRAY;
            m_Register.transform.Find("Tex_passwordConfirm/Label_Tip3").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12019);
            m_Register.transform.Find("Tex_passwordConfirm/Sp_IsCorrect").gameObject.SetActive(false);
        }
        else
        {
            if (passwordConfirmCheck != 0)
            {
                string errInfo = string.Empty;
                if (passwordConfirmCheck == -1)
                {
                    errInfo = UnityHelp.GetTipsStringById(12020);
                }
                else
                {
                    errInfo = ErrorManger.GetTextByErrorNO(passwordConfirmCheck);
                }
                m_Register.transform.Find("Tex_passwordConfirm/Label_Tip3").GetComponent<UILabel>().color = UnityHelp.COLOR_RED;
                m_Register.transform.Find("Tex_passwordConfirm/Label_Tip3").GetComponent<UILabel>().text = errInfo;
                m_Register.transform.Find("Tex_passwordConfirm/Sp_IsCorrect").gameObject.SetActive(false);
            }
            else
            {
                // Compared only once the confirmation itself is valid, so a too-short confirmation
                // reports the length error rather than the mismatch.
                if (strPassword != strConfirmPassword)
                {
                    m_Register.transform.Find("Tex_passwordConfirm/Label_Tip3").GetComponent<UILabel>().color = UnityHelp.COLOR_RED;
                    m_Register.transform.Find("Tex_passwordConfirm/Label_Tip3").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12021);
                    m_Register.transform.Find("Tex_passwordConfirm/Sp_IsCorrect").gameObject.SetActive(false);
                }
                else
                {
                    m_Register.transform.Find("Tex_passwordConfirm/Label_Tip3").GetComponent<UILabel>().text = string.Empty;
                    m_Register.transform.Find("Tex_passwordConfirm/Sp_IsCorrect").gameObject.SetActive(true);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A third version number of 0 means resources are copied from the app's own folder using its
    /// ResConfig.xml. Any other value downloads ResConfig.xml from server_resource_add, which
    /// BeginLoadLocalVersionFile set.
    /// </summary>
    void CheckLocalDocumenetAssetsExist()
    {
        int[] resVersionNums = UnityHelp.ResolveVersionString(GlobalSetting.client_resource_config_version);
        if (resVersionNums[2] == 0)
        {
            Debug.Log("Begin Copy Assets From MainDir to DocumentDir");
            ResMgr.ResourceRemoteDownloader.GetInstance().downloadType = ResMgr.ResourceRemoteDownloader.TypeDownloadAssets.FromLocalMainToLocalDocument;
            ResMgr.ResourceRemoteDownloader.GetInstance().BeginDownloadResConfigFile(define.GetLocalMainDirAssetsURLPath() + "ResConfig.xml");
        }
        else
        {
            ResMgr.ResourceRemoteDownloader.GetInstance().downloadType = ResMgr.ResourceRemoteDownloader.TypeDownloadAssets.FromRemoteToLocalDocument;
            ResMgr.ResourceRemoteDownloader.GetInstance().BeginDownloadResConfigFile(GlobalSetting.server_resource_add + "ResConfig.xml");
        }
    }

    void BeginHotUpdateResource()
    {
        Debug.Log("开始热更新检查");
        BeginLoadLocalVersionFile();
    }

    /// <summary>
    /// Sets the remote folder from the server's third number, for example folder + "7/" for 1.2.7.
    /// If the local major or minor is behind, an app-update prompt (msgTag 1) ends the check. A
    /// different third number starts the resource download, and an equal one finishes at once.
    /// </summary>
    void BeginLoadLocalVersionFile()
    {
        int[] localResVersionNums = UnityHelp.ResolveVersionString(GlobalSetting.client_resource_config_version);
        int[] serverResVersionNums = UnityHelp.ResolveVersionString(GlobalSetting.server_resource_config_version);

        GlobalSetting.server_resource_add = GlobalSetting.server_resource_folder + serverResVersionNums[2].ToString() + "/";

        // Only "behind" triggers the prompt. For example, local 1.2.5 against server 1.3.0
        // prompts. Local 1.2.5 against 1.2.7 goes on to the hot update.
        if (localResVersionNums[0] < serverResVersionNums[0] || (localResVersionNums[0] == serverResVersionNums[0] && localResVersionNums[1] < serverResVersionNums[1]))
        {
            UnityHelp.ShowPromptBoxByMsg(this, 1, UnityHelp.GetTipsStringById(12044), null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE, -1, -1, UnityHelp.GetTipsStringById(12045), UnityHelp.GetTipsStringById(12046), UnityHelp.GetTipsStringById(12043));
            CloseBlocklayer();
            return;
        }

        if (localResVersionNums[2] != serverResVersionNums[2])
        {
            CheckLocalDocumenetAssetsExist();
        }
        else
        {
            CloseBlocklayer();
            EndHotUpdateResource();
        }
    }

    /// <summary>
    /// With the official URL setting, the address comes from a table keyed by device platform and
    /// channel tag. Otherwise the file name is built from the server's major and minor numbers plus
    /// setupFileSuffix and formatted into server_setupfile_add. The result is handed to
    /// Application.OpenURL.
    /// </summary>
    void DownLoadSetupFile()
    {
        string setupFilePath = string.Empty;
        if (GlobalSetting.isUpdateAppFromOfficialURL)
        {
            string channelTag = dataManager.GetChannelTag();
            setupFilePath = StandardDataScript.GetInstance().GetUpdateURLInfoByPlamformAndChannel(define.GetCurDevicePlamform(), channelTag);
        }
        else
        {
            int[] serverResVersionNums = UnityHelp.ResolveVersionString(GlobalSetting.server_resource_config_version);
            string fileName = "SlamDunk_" + serverResVersionNums[0] + "." + serverResVersionNums[1] + GlobalSetting.setupFileSuffix;
            setupFilePath = string.Format(GlobalSetting.server_setupfile_add, fileName);
        }
        Application.OpenURL(setupFilePath);
    }

    /// <summary>
    /// msgTag 1 comes from the app-update prompt and 2 from the mobile-network download prompt.
    /// Cancelling either returns to the background with taps enabled, so a tap restarts the version
    /// check.
    /// </summary>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        base.PromptBoxResponse(msgTag, resultTag);
        switch (msgTag)
        {
            case 1:
                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        DownLoadSetupFile();
                        break;
                    case PROMPTBOXTAG.CANCLE:
                        ShowPage(m_BackGround);
                        break;
                }
                break;

            case 2:
                switch (resultTag)
                {
                    case PROMPTBOXTAG.DETERMINE:
                        ShowPage(m_HotUpdateResource);
                        break;
                    case PROMPTBOXTAG.CANCLE:
                        ShowPage(m_BackGround);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Per frame: it starts a request when the downloader asks for the next file, and starts the
    /// completeness check when the whole list is done. Once the current request has finished, it
    /// writes the file and moves the downloader to the next index.
    /// </summary>
    void DownloadingFile()
    { 
        if (ResMgr.ResourceRemoteDownloader.GetInstance().isToDownNextFile)
        {
            ResMgr.ResourceRemoteDownloader.GetInstance().isToDownNextFile = false;
            downWWW = new WWW(ResMgr.ResourceRemoteDownloader.GetInstance().curDownloadingURL);
            curDownFinish = false;
        }

        if (ResMgr.ResourceRemoteDownloader.GetInstance().isDownloadFinish)
        {
            ResMgr.ResourceRemoteDownloader.GetInstance().isDownloadFinish = false;
            ResMgr.ResourceRemoteDownloader.GetInstance().isStartDownloadingFile = false;
            ResMgr.ResourceRemoteDownloader.GetInstance().curLoadingFileName = UnityHelp.GetTipsStringById(12022);
            ResMgr.ResourceRemoteDownloader.GetInstance().CheckResourceFileCompleteness();
        }

        // Acts once per request, guarded by curDownFinish. The target directory is created if
        // needed, and the bytes are written only when the request reports no error. In both cases
        // the downloader advances to the next index.
        if (ResMgr.ResourceRemoteDownloader.GetInstance().isStartDownloadingFile && downWWW != null && !curDownFinish && downWWW.isDone && downWWW.progress >= 1)
        {
            curDownFinish = true;
            if (string.IsNullOrEmpty(downWWW.error))
            {
                if (!System.IO.Directory.Exists(ResMgr.ResourceRemoteDownloader.GetInstance().curTargetDirPath))
                {
                    System.IO.Directory.CreateDirectory(ResMgr.ResourceRemoteDownloader.GetInstance().curTargetDirPath);
                }
                System.IO.File.WriteAllBytes(ResMgr.ResourceRemoteDownloader.GetInstance().curFileTargetPath, downWWW.bytes);
            }
            downWWW = null;
            // Clears the per-file counter so that the next file's first progress delta starts from
            // zero.
            lastDownLoadedFileTotalSize = 0;
            ResMgr.ResourceRemoteDownloader.GetInstance().SetDownloadingInfo(ResMgr.ResourceRemoteDownloader.GetInstance().downloadingIndex + 1);
        }
    }

    /// <summary>
    /// Adopts the server version as the client version and refreshes the local label before
    /// starting auto-login or showing the login page.
    /// </summary>
    void EndHotUpdateResource()
    {
        Debug.Log("结束热更新检查");

        GlobalSetting.client_resource_config_version = GlobalSetting.server_resource_config_version;

        int dotIndex = GlobalSetting.client_resource_config_version.LastIndexOf(".");
        string clientResVersion = GlobalSetting.client_resource_config_version.Substring(0, dotIndex) + GlobalSetting.client_resource_config_version.Substring(dotIndex).Replace(".", "   " + UnityHelp.GetTipsStringById(12053));

        lb_LocalVersion.text = ((GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.Vietnamese)? UnityHelp.COLORString_WHITE : UnityHelp.COLORString_BLACK) + UnityHelp.GetTipsStringById(12002) + clientResVersion + "[-]";

        ShowMainUI();
    }

    /// <summary>
    /// Also called by name through Invoke in Update as the 15-second timeout, so renaming it breaks
    /// that timer. It clears bBlocklayerIsVisiable along with the layer itself.
    /// </summary>
    void CloseBlocklayer()
    {
        dataManager.CloseBlocklayer();
        _loginDataManager.bBlocklayerIsVisiable = false;
    }

    /// <summary>
    /// Uses lb_TapPrompt and m_BackGround, so it works only after InitUI has run.
    /// </summary>
    void SetBackGroundClickState(bool isEnabled)
    {
        lb_TapPrompt.gameObject.SetActive(isEnabled);
        m_BackGround.GetComponent<BoxCollider>().enabled = isEnabled;
    }
}
