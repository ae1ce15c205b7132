/*
 * Drives a two-page character-creation screen: the player picks one of five candidate roles, then
 * names a team and submits it to the login data manager. Show loads the UI atlases and, once they
 * are loaded, activates the object and runs Init, which wires the buttons to this control and
 * auto-selects a random role. Role changes go through SetSelectRole, which restyles the chosen
 * button, rotates the button carousel and chains a portrait fade-out into a fade-in of the new
 * portrait. Moving on chains the fade-out into SwapToCreateTeamPage instead, which fills the
 * jerseys and plays the intro animation. Team creation is asynchronous: ButtonClick starts it and
 * Update polls the result code each frame.
 */
using UnityEngine;

/// <summary>
/// ButtonClick receives clicks from every UIButtonControl that Init points at this control. Nodes
/// are looked up by path under this transform, so the prefab hierarchy names must match the strings
/// used here.
/// </summary>
public class RoleSelectionUI : UIRootControl {
    private Transform Page_RoleSelect;
    private Transform Btn_NextPage;

    //存储候选人的名字
    private string[] candidateRoleNames;

    Transform Page_TeamName;
    UILabel Lb_TeamName;

    /// <summary>
    /// Set by the first completed Init. Later Init calls only refresh the localized texts; they
    /// skip rewiring, re-capturing the button positions and re-randomizing the role.
    /// </summary>
    private bool bInit;

    /// <summary>
    /// Currently selected role. Apart from noRole the code uses the values 1 to 5, which match
    /// Btn_1 to Btn_5 and index the candidate arrays at value minus 1.
    /// </summary>
    private enumRole m_roleId;

    //候选人图片名
    private string[] candidateRoleImageNames = new string[] { "Loading_Choose_gclt", "Loading_Choose_sjs", "Loading_Choose_lcf", "Loading_Choose_ymhd", "Loading_Choose_cmgx" };
    //候选人图片尺寸（不需要归一化）
    private int[,] candidateRoleImageDimensions = new int[,] { { 600, 626 }, { 335, 576 }, { 469, 599 }, { 451, 640 }, { 424, 621 } };
    //候选人图片偏移量，由图片底部至裤脚的距离（不需要缩放后尺寸）
    private Vector3[] candidateRoleImagePos = new Vector3[] { new Vector3(280f, -8f, 0), new Vector3(255.4f, -32.4f, 0), new Vector3(255.4f, -22.1f, 0), new Vector3(295.6f, 00f, 0), new Vector3(255.4f, -10, 0) };
    //候选人头像图片名
    private string[] candidateRoleHeadImageNames = new string[] { "Loading_Choose_gclt_00", "Loading_Choose_sjs_00", "Loading_Choose_lcf_00", "Loading_Choose_ymhd_00", "Loading_Choose_cmgx_00" };

    /// <summary>
    /// Assigned in Init. Update reads it every frame, so Update depends on Init having run.
    /// </summary>
    private LoginDataManager _logdataMa;
    /// <summary>
    /// Found on the "_SceneManager" object in CallbackAllAtlasLoaded before Init runs. That order
    /// matters because Init's first SetSelectRole already calls PlayEffect on it.
    /// </summary>
    private DataManager _commonDataManager;

    //位置按钮集合
    private Transform[] ButtonList = new Transform[5];
    //位置按钮位置集合
    private Vector3[] ButtonPosList = new Vector3[5];
    //位置按钮移动持续时间
    public float moveTime = 1f;

    //创建队伍界面的球衣初始位置参数
    private Vector3[] teamCardPos = new Vector3[] {
        new Vector3(-163.2f, 59.88f, 0f)   ,
        new Vector3(174f, 62f, 0f)         ,
        new Vector3(-289.9f, 21.6f, 0f)    ,
        new Vector3(323.9f, 39.8f, 0f)     };
    //创建队伍界面的球衣初始偏角参数
    private Vector3[] teamCardRotation = new Vector3[] {
        new Vector3(0, 0, 10f),
        new Vector3(0, 0, -6.2f),
        new Vector3(0, 0, 18.7f),
        new Vector3(0, 0, -11f)
    };
    //创建队伍界面的球衣动画延长时间
    private float[] teamCardDelay = new float[] { .7f, .7f, .9f, .9f };

    /// <summary>
    /// The localized label setup runs on every call, before the bInit guard, so the texts follow
    /// the current language each time the screen is shown. The wiring below runs once.
    /// </summary>
    void Init() {
        // For these three languages the title and role-name labels are relaid out as single lines
        // that shrink to fit fixed boxes and are turned -90 degrees about z. The top-left pivot
        // makes the new local positions place their corners.
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English) {
            Transform labelName = transform.FindChild("Page_RoleSelect/Sp_CurSelect/Label_CurTitle");
            UILabel lbLbName = labelName.GetComponent<UILabel>();
            lbLbName.overflowMethod = UILabel.Overflow.ShrinkContent;
            lbLbName.pivot = UIWidget.Pivot.TopLeft;
            lbLbName.fontSize = 25;
            lbLbName.maxLineCount = 1;
            lbLbName.width = 200;
            lbLbName.height = 29;
            labelName.localPosition = new Vector3(13f, 132f, 0);
            labelName.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
            transform.FindChild("Page_RoleSelect/Sp_CurSelect/Label_CurTitle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12026);
            Transform roleName = transform.FindChild("Page_RoleSelect/Sp_CurSelect/Label_RoleName");
            UILabel lbRoleName = roleName.GetComponent<UILabel>();
            lbRoleName.overflowMethod = UILabel.Overflow.ShrinkContent;
            lbRoleName.pivot = UIWidget.Pivot.TopLeft;
            lbRoleName.fontSize = 40;
            lbRoleName.maxLineCount = 1;
            lbRoleName.width = 220;
            lbRoleName.height = 44;
            roleName.localPosition = new Vector3(80f, 100.5f, 0);
            roleName.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
        }
        else {
            transform.FindChild("Page_RoleSelect/Sp_CurSelect/Label_CurTitle").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12026);
        }
        // Role names are indexed by role value minus 1, so entry 0 is the role of Btn_1.
        candidateRoleNames = new string[] { UnityHelp.GetTipsStringById(25007), UnityHelp.GetTipsStringById(25008), UnityHelp.GetTipsStringById(25009), UnityHelp.GetTipsStringById(25010), UnityHelp.GetTipsStringById(25011) };
        if (bInit == true)
        {
            return;
        }
        bInit = true;
        Page_RoleSelect = transform.Find("Page_RoleSelect");
        Page_TeamName = transform.Find("Page_TeamName");

        #region 选角界面
        Btn_NextPage = Page_RoleSelect.Find("Btn_NextPage");
        Btn_NextPage.GetComponent<UIButtonControl>().uiRootControl = this;

        // Index i holds Btn_(i+1). The world positions captured here, before any tween has moved
        // the buttons, are the five fixed slots that SetPosButtonState rotates the buttons
        // through.
        for (int i = 0; i < 5; i++) {
            ButtonList[i] = Page_RoleSelect.Find("Sp_SelectZone/ScrollView/Btn_" + (i + 1));
            ButtonList[i].GetComponent<UIButtonControl>().uiRootControl = this; ;
            ButtonPosList[i] = ButtonList[i].position;
        }
        #endregion

        #region 创建队伍界面
        Page_TeamName.Find("Btn_BackToSelectPage").GetComponent<UIButtonControl>().uiRootControl = this;
        Page_TeamName.Find("Btn_NextMainUI").GetComponent<UIButtonControl>().uiRootControl = this;
        Page_TeamName.Find("Btn_RandomName").GetComponent<UIButtonControl>().uiRootControl = this;
        Lb_TeamName = Page_TeamName.Find("Tex_TeamName/Input/LabelAccount").GetComponent<UILabel>();

        #endregion

        // Must be assigned before SetSelectRole, which writes SelectedRole on it.
        _logdataMa = LoginDataManager.getInstance();
        // Random.Range with integer bounds excludes the upper bound, so the first selection is a
        // value from 1 to 5.
        SetSelectRole(GetRandomAutoselectId());
    }

    /// <summary>
    /// Polls the asynchronous result of CreateRole. Each handled state is put back to WAIT first,
    /// so it is acted on once rather than on every frame.
    /// </summary>
    private void Update() {
        // On failure the block layer opened by Btn_NextMainUI is closed, so the player can edit
        // the name and retry.
        if (_logdataMa.createRoleSuc == ResponsCode.LOGIN_ERROR) {
            _logdataMa.createRoleSuc = ResponsCode.WAIT;
            _commonDataManager.CloseBlocklayer();
            UnityHelp.ShowNoteUIByErrorID(this, _logdataMa.createRoleErrorId, null, null, 2.0f);
        }

        // On success the flag is raised and the role pack request is sent; the block layer stays
        // open.
        if (_logdataMa.createRoleSuc == ResponsCode.SUCCESS) {
            _logdataMa.createRoleSuc = ResponsCode.WAIT;
            GlobalSetting.isCreateRoleing = true;
            _logdataMa.sendRolePack();
        }
    }

    /// <summary>
    /// Loading is asynchronous. Nothing else happens until CallbackAllAtlasLoaded runs after all
    /// four atlases finish.
    /// </summary>
    public void Show() {
        ListLoader loader = new ListLoader(ListLoader.LoadMode.MultiCoroutineMode);
        loader.Add("LoginBgUINAtlas", "ui/LoginBgUINAtlas.unity3d");
        loader.Add("BaseUIAtlas", "ui/BaseUIAtlas.unity3d");
        loader.Add("CardUIAtlas", "ui/CardUIAtlas.unity3d");
        loader.Add("CardFrameUIAtlas", "ui/CardFrameUIAtlas.unity3d");
        loader.ListFinished += new ListLoader.ListFinishedHandler(CallbackAllAtlasLoaded);
        loader.StartLoad();
    }

    /// <summary>
    /// Runs when the atlas list has finished. The order of steps matters because Init needs
    /// _commonDataManager and the sprites need the loaded atlases.
    /// </summary>
    private void CallbackAllAtlasLoaded(bool manual) {
        gameObject.SetActive(true);
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "bgm_login", true, true, true);
        _commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        transform.parent.Find("LoginUI_Bg").gameObject.SetActive(false);
        Init();

        #region 添加到Ui管理

        // Registers this screen with the page manager. SwapToCreateTeamPage later replaces this
        // entry with TeamNameUI.
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.TeamSelectUI);
        #endregion
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Button names are the GameObject names of the controls whose uiRootControl was set to this in
    /// Init.
    /// </summary>
    public override void ButtonClick(string btnName) {
        switch (btnName) {
            case "Btn_NextPage":
                // Once a role is chosen, the portrait fades out and its finish handler switches to
                // the team page instead of fading the next portrait in.
                if (CheckRole()) {
                    FadeOutLastSelectPlayer(true);
                }
                break;
            case "Btn_1":
                SetSelectRole(enumRole.gclt);
                break;
            case "Btn_2":
                SetSelectRole(enumRole.sjs);
                break;
            case "Btn_3":
                SetSelectRole(enumRole.lcf);
                break;
            case "Btn_4":
                SetSelectRole(enumRole.ymhd);
                break;
            case "Btn_5":
                SetSelectRole(enumRole.cmgx);
                break;
            case "Btn_BackToSelectPage":
                Page_RoleSelect.gameObject.SetActive(true);
                //描述：此时已经到了创建阵容界面，点击返回到角色选择界面时应该设置球员信息为默认的角色选择页面
                //日期：2015-4-29
                enumRole roleTag = m_roleId;
                // Clearing the selection first defeats the same-role early return in
                // SetSelectRole, so the stored role is applied again. With noRole as the previous
                // value, the button shrink step is skipped and only the enlarge step runs.
                m_roleId = enumRole.noRole;
                SetSelectRole(roleTag);
                Page_TeamName.gameObject.SetActive(false);
                break;
            case "Btn_RandomName":
                // Replaces whatever was typed with a generated name.
                Lb_TeamName.text = StandardDataScript.GetInstance().GetRandName();
                break;
            case "Btn_NextMainUI":
                // CheckTeamName also trims the label text in place, so the name sent below matches
                // the name that was validated.
                if (CheckTeamName() == false) {
                    UnityHelp.ShowNoteUIByErrorID(this, 25013, null, null, 2.0f);
                    return;
                }
                if (UnityHelp.HasSensitiveWordInMsg(Lb_TeamName.text.Trim(), 3) || UnityHelp.HasSensitiveWordInMsg(Lb_TeamName.text.Trim(), 2)) {
                    UnityHelp.ShowNoteUIByErrorID(this, 2092, null, null, 2.0f);
                    return;
                }
                // Blocks input until Update sees the reply. The role sent is SelectedRole, which
                // SetSelectRole keeps in step with m_roleId.
                _commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty);
                _logdataMa.CreateRole(Lb_TeamName.text.Trim(), _logdataMa.SelectedRole, _commonDataManager.GetChannelTag());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Guards the move to the team page: when nothing is selected it shows a message and returns
    /// false.
    /// </summary>
    bool CheckRole() {
        if (m_roleId == enumRole.noRole) {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(25012), null, 2.0f);
            return false;
        }
        return true;
    }

    //描述：合理正确的队伍名字应该在2～6汉字之间或4～12字母之间
    //日期：2015-4-17
    bool CheckTeamName() {
        // Trimming writes back to the label, so the player also sees the surrounding spaces
        // removed.
        Lb_TeamName.text = Lb_TeamName.text.Trim();
        int lenOfLbInput = Lb_TeamName.text.Length;
        // Both the character count (2 to 12) and the byte count under Encoding.Default (4 to 18)
        // must be in range, and the byte count depends on the platform encoding. With one byte per
        // Latin letter, "ABC" is 3 bytes and fails, "ABCD" passes, and 13 letters fail on the
        // character count.
        int lenOfLbInputInByte = System.Text.Encoding.Default.GetBytes(Lb_TeamName.text).Length;
        //设置为取边界值2说明汉字数量要等于2以上
        if (lenOfLbInputInByte >= 4 && lenOfLbInputInByte <= 18 && lenOfLbInput >= 2 && lenOfLbInput <= 12)
            return true;
        else
            return false;
    }

    /// <summary>
    /// A call with the current role returns at once, so clicking the selected button does nothing.
    /// The order matters: the button swap needs the old m_roleId, and m_roleId must be updated
    /// before the fade-out because its finish handler, FadeInCurSelectPlayer, reads it to pick the
    /// new portrait.
    /// </summary>
    void SetSelectRole(enumRole role) {
        if (m_roleId == role)
        { return; }
        SwapSelectRoleBtnEffect(m_roleId, role);

        Transform curSelectRole = Page_RoleSelect.transform.Find("Sp_CurSelect/Sp_RoleImage");
        _commonDataManager.PlayEffect(curSelectRole, "FX_RoleSelection_MultiLine", Vector3.zero, Vector3.one, 0f, 2f, true, string.Empty, true, null, null, -1);

        m_roleId = role;

        FadeOutLastSelectPlayer(false);

        //move button;

        SetPosButtonState((int)role);
        // Kept for CreateRole, which sends this value rather than m_roleId.
        _logdataMa.SelectedRole = (int)role;
    }

    /// <summary>
    /// Picks the initial role; Range(1, 6) yields 1 to 5.
    /// </summary>
    enumRole GetRandomAutoselectId() {
        enumRole roleId = enumRole.noRole;
        int id = UnityEngine.Random.Range(1, 6);
        roleId = (enumRole)id;
        return (enumRole)id;
    }

    /// <summary>
    /// Restyles the previous button with the small frame and the new one with the large frame. A
    /// decrement only happens above depth 3 and an increment only below 5, and the Sp_Head,
    /// Sp_HeadBg and Sp_PosFlag children move by 2 with the frame. For example, a depth-4 button
    /// becomes depth 5 with its children raised by 2 when selected, and returns to 4 when
    /// deselected.
    /// </summary>
    void SwapSelectRoleBtnEffect(enumRole lastSelect, enumRole curSelect) {
        if (lastSelect != enumRole.noRole) {
            Transform lastSelectedBtn = Page_RoleSelect.Find("Sp_SelectZone/ScrollView/Btn_" + (int)lastSelect);
            lastSelectedBtn.localScale = new Vector3(0.83f, 0.83f, 0.83f);

            UISprite sp = lastSelectedBtn.GetComponent<UISprite>();
            AssetsManager.GetInstance().SetUIAtlas(sp, "LoginBgUINAtlas", "Loading_Choose_01", false);
            sp.width = 334;
            sp.height = 156;

            if (sp.depth > 3) {
                sp.depth--;
                lastSelectedBtn.Find("Sp_Head").GetComponent<UISprite>().depth -= 2;
                lastSelectedBtn.Find("Sp_HeadBg").GetComponent<UISprite>().depth -= 2;
                lastSelectedBtn.Find("Sp_PosFlag").GetComponent<UISprite>().depth -= 2;
            }
        }

        Transform curSelectBtn = Page_RoleSelect.Find("Sp_SelectZone/ScrollView/Btn_" + (int)curSelect);
        curSelectBtn.localScale = new Vector3(0.93f, 0.93f, 0.93f);
        UISprite spCur = curSelectBtn.GetComponent<UISprite>();
        AssetsManager.GetInstance().SetUIAtlas(spCur, "LoginBgUINAtlas", "Loading_Choose_01 (1)", false);
        spCur.width = 346;
        spCur.height = 173;
        if (spCur.depth < 5) {
            spCur.depth++;
            curSelectBtn.Find("Sp_Head").GetComponent<UISprite>().depth += 2;
            curSelectBtn.Find("Sp_HeadBg").GetComponent<UISprite>().depth += 2;
            curSelectBtn.Find("Sp_PosFlag").GetComponent<UISprite>().depth += 2;
        }

    }

    /// <summary>
    /// Rotates the carousel so the selected button lands in slot 2 and the others follow
    /// cyclically. For pos = 3: i = 0 sends ButtonList[2] to slot 2, i = 1 sends ButtonList[3] to
    /// slot 3, i = 2 sends ButtonList[4] to slot 4, i = 3 sends ButtonList[0] to slot 0, and i = 4
    /// sends ButtonList[1] to slot 1. pos must be between 1 and 5.
    /// </summary>
    void SetPosButtonState(int pos) {
        for (int i = 0; i < 5; i++) {
            iTween.MoveTo(ButtonList[(pos + i - 1) % 5].gameObject, ButtonPosList[(i + 2) % 5], moveTime);
            // Every button except the selected one replays its alpha tween from the start.
            if (i != pos - 1) {
                ButtonList[i].GetComponent<TweenAlpha>().enabled = true;
                ButtonList[i].GetComponent<TweenAlpha>().ResetToBeginning();
                ButtonList[i].GetComponent<TweenAlpha>().PlayForward();
            }
        }
    }

    /// <summary>
    /// Fills the five jerseys on the team page with the default lineup configured for the selected
    /// role, then sets the large role image that ResetCreateTeamPageAnimation animates.
    /// </summary>
    void SetTeamDefaultInfo() {
        TeamDefaultInfo teamInfo = StandardDataScript.GetInstance().GetTeamDefaultInfoBySelectId((int)m_roleId);
        // A zero formation id is treated as having no configuration for this role; the jerseys and
        // role image are then left as they were.
        if (teamInfo.default_formation_id == 0) {
            Debug.Log("找不到所选择人物的初始阵容配置信息");
            return;
        }
        System.Collections.Generic.List<uint> playerIdList = new System.Collections.Generic.List<uint>();
        //由球员位置到球衣位置的顺序转换
        if (m_roleId == enumRole.gclt) {
            playerIdList.Add(teamInfo.default_pg_id); playerIdList.Add(teamInfo.default_sg_id); playerIdList.Add(teamInfo.default_sf_id); playerIdList.Add(teamInfo.default_pf_id); playerIdList.Add(teamInfo.default_c_id);
        }
        else if (m_roleId == enumRole.sjs) {
            playerIdList.Add(teamInfo.default_sg_id); playerIdList.Add(teamInfo.default_pg_id); playerIdList.Add(teamInfo.default_sf_id); playerIdList.Add(teamInfo.default_pf_id); playerIdList.Add(teamInfo.default_c_id);
        }
        else if (m_roleId == enumRole.lcf) {
            playerIdList.Add(teamInfo.default_sf_id); playerIdList.Add(teamInfo.default_sg_id); playerIdList.Add(teamInfo.default_pg_id); playerIdList.Add(teamInfo.default_pf_id); playerIdList.Add(teamInfo.default_c_id);
        }
        else if (m_roleId == enumRole.ymhd) {
            playerIdList.Add(teamInfo.default_pf_id); playerIdList.Add(teamInfo.default_sg_id); playerIdList.Add(teamInfo.default_sf_id); playerIdList.Add(teamInfo.default_pg_id); playerIdList.Add(teamInfo.default_c_id);
        }
        else {
            playerIdList.Add(teamInfo.default_c_id); playerIdList.Add(teamInfo.default_sg_id); playerIdList.Add(teamInfo.default_sf_id); playerIdList.Add(teamInfo.default_pf_id); playerIdList.Add(teamInfo.default_pg_id);
        }

        // Card_i receives playerIdList[i - 1]; cards not found under Team are skipped.
        for (int i = 1; i <= 5; i++) {
            Transform card = Page_TeamName.Find("Team/Card_" + i);
            if (card != null) {
                GameObject.Find("_SceneManager").GetComponent<DataManager>().SetCardInfoByModelId(card, playerIdList[i - 1], 1, 0);
            }
        }

        UISprite roleImageBg = Page_TeamName.transform.FindChild("Sp_RoleImage").GetComponent<UISprite>();
        AssetsManager.GetInstance().SetUIAtlas(roleImageBg, "LoginBgUINAtlas", candidateRoleImageNames[(int)m_roleId - 1], false);
        roleImageBg.width = candidateRoleImageDimensions[(int)m_roleId - 1, 0];
        roleImageBg.height = candidateRoleImageDimensions[(int)m_roleId - 1, 1];
    }

    /// <summary>
    /// Fades and scales out the current portrait and its shadow in 0.2 s, with alpha going to 0 and
    /// scale to 5. The finish handler decides what follows: FadeInCurSelectPlayer for a plain role
    /// change, or SwapToCreateTeamPage when leaving. The tweens are created on demand because
    /// SwapToCreateTeamPage destroys them.
    /// </summary>
    void FadeOutLastSelectPlayer(bool isCreateTeamPage) {
        Transform roleImageCur = transform.Find("Page_RoleSelect").transform.Find("Sp_CurSelect/Sp_RoleImage");
        TweenAlpha tweenAlpha = roleImageCur.GetComponent<TweenAlpha>();
        if (tweenAlpha == null) {
            tweenAlpha = roleImageCur.gameObject.AddComponent<TweenAlpha>();
        }

        // Sets the starting scale and opacity directly before the tweens are configured and
        // played.
        roleImageCur.transform.localScale = Vector3.one;
        roleImageCur.GetComponent<UISprite>().alpha = 1f;
        tweenAlpha.from = 1;
        tweenAlpha.to = 0;
        tweenAlpha.duration = 0.2f;
        tweenAlpha.PlayForward();
        if (!isCreateTeamPage)
            EventDelegate.Add(tweenAlpha.onFinished, FadeInCurSelectPlayer);
        else
            EventDelegate.Add(tweenAlpha.onFinished, SwapToCreateTeamPage);

        TweenScale tweenScale = roleImageCur.GetComponent<TweenScale>();
        if (tweenScale == null) {
            tweenScale = roleImageCur.gameObject.AddComponent<TweenScale>();
        }
        tweenScale.from = Vector3.one;
        tweenScale.to = Vector3.one * 5;
        tweenScale.duration = 0.2f;
        tweenScale.PlayForward();

        Transform roleImageCurShadow = transform.Find("Page_RoleSelect").transform.Find("Sp_CurSelect/Sp_RoleImageShadow");
        TweenAlpha tweenAlphaShadow = roleImageCurShadow.GetComponent<TweenAlpha>();
        if (tweenAlphaShadow == null) {
            tweenAlphaShadow = roleImageCurShadow.gameObject.AddComponent<TweenAlpha>();
        }
        roleImageCurShadow.transform.localScale = Vector3.one;
        roleImageCurShadow.GetComponent<UISprite>().alpha = 1f;
        // When FadeInCurSelectPlayer plays these ranges in reverse, the shadow ends at alpha 0.18
        // and scale 1.3.
        tweenAlphaShadow.from = 0.18f;
        tweenAlphaShadow.to = 0;
        tweenAlphaShadow.duration = 0.2f;
        tweenAlphaShadow.PlayForward();

        TweenScale tweenScaleShadow = roleImageCurShadow.GetComponent<TweenScale>();
        if (tweenScaleShadow == null) {
            tweenScaleShadow = roleImageCurShadow.gameObject.AddComponent<TweenScale>();
        }
        tweenScaleShadow.from = Vector3.one * 1.3f;
        tweenScaleShadow.to = Vector3.one * 5;
        tweenScaleShadow.duration = 0.2f;
        tweenScaleShadow.PlayForward();
    }

    /// <summary>
    /// Plays the fade-out tweens in reverse, so the portrait returns from alpha 0 and scale 5 to
    /// full opacity and size. In the same frame it swaps in the new role's sprite, size and
    /// position. It unregisters itself first, so the next fade-out can choose a different finish
    /// handler.
    /// </summary>
    void FadeInCurSelectPlayer() {
        Transform roleImageCur = transform.Find("Page_RoleSelect").transform.Find("Sp_CurSelect/Sp_RoleImage");
        TweenAlpha tweenAlpha = roleImageCur.GetComponent<TweenAlpha>();
        EventDelegate.Remove(tweenAlpha.onFinished, FadeInCurSelectPlayer);
        if (tweenAlpha == null) {
            tweenAlpha = roleImageCur.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha.PlayReverse();

        TweenScale tweenScale = roleImageCur.GetComponent<TweenScale>();
        if (tweenScale == null) {
            tweenScale = roleImageCur.gameObject.AddComponent<TweenScale>();
        }
        tweenScale.PlayReverse();

        UISprite roleImageCurSprite = roleImageCur.GetComponent<UISprite>();
        // The index m_roleId - 1 relies on SetSelectRole having set m_roleId before starting the
        // fade-out that fired this handler.
        AssetsManager.GetInstance().SetUIAtlas(roleImageCurSprite, "LoginBgUINAtlas", candidateRoleImageNames[(int)m_roleId - 1], false);
        roleImageCurSprite.width = candidateRoleImageDimensions[(int)m_roleId - 1, 0];
        roleImageCurSprite.height = candidateRoleImageDimensions[(int)m_roleId - 1, 1];
        roleImageCur.localPosition = candidateRoleImagePos[(int)m_roleId - 1];
        Transform roleImageCurShadow = transform.Find("Page_RoleSelect").transform.Find("Sp_CurSelect/Sp_RoleImageShadow");
        TweenAlpha tweenAlphaShadow = roleImageCurShadow.GetComponent<TweenAlpha>();
        if (tweenAlphaShadow == null) {
            tweenAlphaShadow = roleImageCurShadow.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlphaShadow.PlayReverse();

        TweenScale tweenScaleShadow = roleImageCurShadow.GetComponent<TweenScale>();
        if (tweenScaleShadow == null) {
            tweenScaleShadow = roleImageCurShadow.gameObject.AddComponent<TweenScale>();
        }
        tweenScaleShadow.PlayReverse();

        // The shadow uses the same image and size as the portrait.
        UISprite roleImageShadow = transform.Find("Page_RoleSelect").transform.Find("Sp_CurSelect/Sp_RoleImageShadow").GetComponent<UISprite>();
        AssetsManager.GetInstance().SetUIAtlas(roleImageShadow, "LoginBgUINAtlas", candidateRoleImageNames[(int)m_roleId - 1], false);
        roleImageShadow.width = candidateRoleImageDimensions[(int)m_roleId - 1, 0];
        roleImageShadow.height = candidateRoleImageDimensions[(int)m_roleId - 1, 1];

        transform.Find("Page_RoleSelect").transform.Find("Sp_CurSelect/Label_RoleName").GetComponent<UILabel>().text = candidateRoleNames[(int)m_roleId - 1];
    }

    /// <summary>
    /// Finish handler of the fade-out that leaves the selection page. Destroying the four tweens
    /// discards their onFinished lists, including this handler, so a later FadeOutLastSelectPlayer
    /// builds fresh tweens through its null checks.
    /// </summary>
    void SwapToCreateTeamPage() {

        Transform roleImageCur = transform.Find("Page_RoleSelect").transform.Find("Sp_CurSelect/Sp_RoleImage");
        Destroy(roleImageCur.GetComponent<TweenAlpha>());
        Destroy(roleImageCur.GetComponent<TweenScale>());

        Transform roleImageCurShadow = transform.Find("Page_RoleSelect").transform.Find("Sp_CurSelect/Sp_RoleImageShadow");
        Destroy(roleImageCurShadow.GetComponent<TweenAlpha>());
        Destroy(roleImageCurShadow.GetComponent<TweenScale>());

        Page_RoleSelect.gameObject.SetActive(false);
        Page_TeamName.gameObject.SetActive(true);
        // The jerseys are filled before the animation starts, so the cards fly out already showing
        // the lineup.
        SetTeamDefaultInfo();
        ResetCreateTeamPageAnimation();
        Lb_TeamName.text = StandardDataScript.GetInstance().GetRandName();

        #region UI添加

        // Replaces the page manager's list, so only the team-name page is tracked while it is
        // shown.
        UIPageManager.GetInstance().CurShowUIList.Clear();
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.TeamNameUI);
        #endregion
    }

    //设置创建队伍页面人物图片动画
    void ResetCreateTeamPageAnimation() {
        // Replays the team page intro from fixed start states. The role image, cards, tip and name
        // field must already carry their tween components, while the two buttons get a TweenAlpha
        // added if it is missing. The big role image starts invisible at five times its size, and
        // its tweens run with their configured ranges.
        Transform roleImage = transform.FindChild("Page_TeamName").transform.FindChild("Sp_RoleImage");
        roleImage.gameObject.SetActive(true);
        roleImage.GetComponent<UISprite>().alpha = 0;
        roleImage.transform.localScale = Vector3.one * 5;

        TweenAlpha tweenAlpha = roleImage.GetComponent<TweenAlpha>();
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        //1.5秒后缩小回原图

        TweenScale tweenScale = roleImage.GetComponent<TweenScale>();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        // AfterBigRoleImageScale removes itself when it runs, so re-entering this page does not
        // stack handlers.
        EventDelegate.Add(roleImage.GetComponent<TweenScale>().onFinished, AfterBigRoleImageScale);

        //1号球员卡牌隐藏，等待大卡牌放大到1号球员卡牌完成以后再显示
        //描述：隐藏的是Card_1
        Page_TeamName.Find("Team/Card_1/Player").GetComponent<UISprite>().enabled = false;
        // Cards 2 to 5 start stacked at (0, 78.3) with no rotation and fan out over 0.5 s to
        // teamCardPos[i - 2] after the matching delay. Card_2 and Card_3 leave at 0.7 s, Card_4
        // and Card_5 at 0.9 s, and Card_1 is not moved.
        for (int i = 2; i <= 5; i++) {
            Transform card = Page_TeamName.Find("Team/Card_" + i);
            if (card != null) {
                card.localPosition = new Vector3(0, 78.3f, 0);
                card.eulerAngles = Vector3.zero;

                TweenPosition tweenPos = card.GetComponent<TweenPosition>();
                tweenPos.ResetToBeginning();
                tweenPos.from = new Vector3(0f, 78.3f, 0f);
                tweenPos.to = teamCardPos[i - 2];
                tweenPos.delay = teamCardDelay[i - 2];
                tweenPos.duration = 0.5f;
                tweenPos.enabled = true;
                tweenPos.PlayForward();

                TweenRotation tweenRotation = card.GetComponent<TweenRotation>();
                tweenRotation.ResetToBeginning();
                tweenRotation.from = Vector3.zero;
                tweenRotation.to = teamCardRotation[i - 2];
                tweenRotation.delay = teamCardDelay[i - 2];
                tweenRotation.duration = 0.5f;
                tweenRotation.enabled = true;
                tweenRotation.PlayForward();
            }
        }

        // The tip and the name field start above and below the page respectively, fully
        // transparent, and slide and fade in with their own tweens.
        Transform tipName = transform.FindChild("Page_TeamName").transform.FindChild("Tip_TeamName");
        tipName.localPosition = new Vector3(0, 400f, 0);
        tipName.GetComponent<UISprite>().alpha = 0;

        tipName.GetComponent<TweenPosition>().ResetToBeginning();
        tipName.GetComponent<TweenPosition>().PlayForward();

        tipName.GetComponent<TweenAlpha>().ResetToBeginning();
        tipName.GetComponent<TweenAlpha>().PlayForward();

        Transform teamName = transform.FindChild("Page_TeamName").transform.FindChild("Tex_TeamName");
        teamName.localPosition = new Vector3(0, -384f, 0);
        teamName.GetComponent<UISprite>().alpha = 0;
        TweenPosition tweenPosTotalName = teamName.GetComponent<TweenPosition>();
        tweenPosTotalName.ResetToBeginning();
        tweenPosTotalName.PlayForward();

        teamName.GetComponent<TweenAlpha>().ResetToBeginning();
        teamName.GetComponent<TweenAlpha>().PlayForward();
        // Once the name field has slid in, its UIAnchor is destroyed, so the anchor no longer sets
        // its position.
        EventDelegate.Add(tweenPosTotalName.onFinished, AfterTeamNamePosTweenFinishRemoveAnchor);

        Transform backSelect = transform.FindChild("Page_TeamName").transform.FindChild("Btn_BackToSelectPage");
        // Both buttons stay unclickable until the 3 s delay plus the 1 s fade ends and
        // AfterNextBtnShow re-enables their colliders. The back button relies on the next button's
        // finish handler for this.
        backSelect.GetComponent<BoxCollider>().enabled = false;
        backSelect.GetComponent<UISprite>().alpha = 0;

        TweenAlpha tweenAlpha2 = backSelect.GetComponent<TweenAlpha>();
        if (tweenAlpha2 == null) {
            tweenAlpha2 = backSelect.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha2.duration = 1f;
        tweenAlpha2.delay = 3f;
        tweenAlpha2.from = 0;
        tweenAlpha2.to = 1;
        tweenAlpha2.ResetToBeginning();
        tweenAlpha2.PlayForward();

        Transform next = transform.FindChild("Page_TeamName").transform.FindChild("Btn_NextMainUI");
        next.GetComponent<BoxCollider>().enabled = false;
        next.GetComponent<UISprite>().alpha = 0;

        TweenAlpha tweenAlpha3 = next.GetComponent<TweenAlpha>();
        if (tweenAlpha3 == null) {
            tweenAlpha3 = next.gameObject.AddComponent<TweenAlpha>();
        }
        tweenAlpha3.duration = 1f;
        tweenAlpha3.delay = 3f;
        tweenAlpha3.from = 0;
        tweenAlpha3.to = 1;
        tweenAlpha3.ResetToBeginning();
        tweenAlpha3.PlayForward();
        EventDelegate.Add(tweenAlpha3.onFinished, AfterNextBtnShow);

    }

    /// <summary>
    /// Runs when the big role image's scale tween ends. It hides the image, shows the Card_1 player
    /// sprite that was hidden at the start of the intro, then unregisters itself.
    /// </summary>
    void AfterBigRoleImageScale() {
        transform.FindChild("Page_TeamName").transform.FindChild("Sp_RoleImage").gameObject.SetActive(false);
        Page_TeamName.Find("Team/Card_1/Player").GetComponent<UISprite>().enabled = true;
        Transform roleImage = transform.FindChild("Page_TeamName").transform.FindChild("Sp_RoleImage");
        EventDelegate.Remove(roleImage.GetComponent<TweenScale>().onFinished, AfterBigRoleImageScale);
    }


    /// <summary>
    /// Re-enables both buttons' colliders once the fade-in finishes, and removes itself from the
    /// tween's list.
    /// </summary>
    void AfterNextBtnShow() {
        transform.FindChild("Page_TeamName").transform.FindChild("Btn_BackToSelectPage").GetComponent<BoxCollider>().enabled = true;
        transform.FindChild("Page_TeamName").transform.FindChild("Btn_NextMainUI").GetComponent<BoxCollider>().enabled = true;
        Transform next = transform.FindChild("Page_TeamName").transform.FindChild("Btn_NextMainUI");
        TweenAlpha tweenAlpha = next.GetComponent<TweenAlpha>();
        EventDelegate.Remove(tweenAlpha.onFinished, AfterNextBtnShow);
    }

    /// <summary>
    /// Destroying the component is permanent, so on later visits the name field has no anchor.
    /// </summary>
    void AfterTeamNamePosTweenFinishRemoveAnchor() {
        Destroy(transform.FindChild("Page_TeamName").transform.FindChild("Tex_TeamName").GetComponent<UIAnchor>());
    }
}
