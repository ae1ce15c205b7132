/*
 * Keeps one scene-persistent MonoBehaviour that the rest of the game calls for shared presentation
 * work. It fills player card widgets from table data or from explicit values, spawns and times
 * particle effects, and instantiates feature windows from asset bundles. While a window's atlases
 * load, it shows a full-screen input blocker. Missing bundles are loaded through coroutines first,
 * and the resulting objects are kept in fields (effectList, blockLayerObj and the three cached
 * result windows) that later close and destroy calls read. It also handles back-key exit
 * confirmation through prompt tag 99, logout through the loading scene, quitting, and short
 * delayed audio changes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// DataManager：游戏数据+游戏表现+底层方法+入口逻辑+登出前清理缓存+退出游戏
/// </summary>
public class DataManager : UIRootControl
{

    /// <summary>
    /// PlayEffect and LoadEffectResource append every effect they instantiate here.
    /// DestroyEffectsByName, DestroyAllEffects and GetEffectsByName see only objects in this list,
    /// and they match them by the GameObject name given at creation.
    /// </summary>
    List<GameObject> effectList;    //资源路径+资源名对应的特效
    /// <summary>
    /// SetCardNameOutlineColor indexes these outline colors directly by card quality. Start builds
    /// the array with eight entries, so indexes 0 to 7 are valid, and index 7 repeats the quality-6
    /// color.
    /// </summary>
    Color[] qualityColor;

    /// <summary>
    /// The single shared input blocker. OpenBlocklayer reuses it while it exists, and
    /// CloseBlocklayer destroys it and nulls the field, so the next open builds a fresh one.
    /// Because there is only one, nested opens share it and the first close removes it for all of
    /// them.
    /// </summary>
    GameObject blockLayerObj = null;    //屏蔽层
    /// <summary>
    /// The open match result window, or null. OpenMatchResultUIAsync sets it when it instantiates
    /// the window, and CloseMatchResultUI clears it. A non-null value makes OpenMatchResultUI show
    /// the existing window again instead of loading a new one.
    /// </summary>
    [HideInInspector]public GameObject matchResultUI = null;
    /// <summary>
    /// The open level-up window, or null. OpenLevelUpUI, OpenLevelUpUIAsync and CloseLevelUpUI
    /// manage it the same way as matchResultUI.
    /// </summary>
    [HideInInspector]public GameObject levelUpUI = null;
    /// <summary>
    /// The open card-draw window, or null. The ExtractCardUI open and close methods below manage it
    /// with the same reuse-or-create pattern.
    /// </summary>
    [HideInInspector]public GameObject extractCardUI = null;

    /// <summary>
    /// 场景切换时保留对象
    /// </summary>
    void Awake()
    {
        // The object survives scene loads. The tracked effect list, the block layer reference and
        // any coroutines started here therefore carry over when the game switches between Login,
        // LoadingSence, MainUI and PVPScene.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Unity3D线程内逻辑
    /// </summary>
    void Start()
    {
        // The list is created in Start, so PlayEffect and the effect lookup methods must not run
        // before this object's Start.
        effectList = new List<GameObject>();
        // An entry's position in the array equals the quality number. For example, quality 3 reads
        // COLOR_Quality_3, and index 0 holds gray.
        qualityColor = new Color[8] { UnityHelp.COLOR_GRAY, UnityHelp.COLOR_Quality_1, UnityHelp.COLOR_Quality_2, UnityHelp.COLOR_Quality_3, 
                                                    UnityHelp.COLOR_Quality_4, UnityHelp.COLOR_Quality_5, UnityHelp.COLOR_Quality_6, UnityHelp.COLOR_Quality_6};

        // Keeps the device screen from dimming or locking on its own while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// 更新每帧逻辑
    /// </summary>
    void Update()
    {
        //Android返回键弹出是否退出游戏
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
            // Three platform values provide their own exit panel, so the key press is ignored for
            // them. Every other platform, including any not listed, gets the in-game confirmation
            // box.
            switch (GlobalSetting.game_SDKPltform)
            {
                case GameSDKPltform.UCSDK:                  //UC渠道自己提供了一个退出面板
                    break;
                case GameSDKPltform.PrismSDK:               //PrismSDK内实现了退出面板
                    break;
                case GameSDKPltform.LINYOUSDK:              //LINYOUSDK内实现了退出面板
                    break;
                default:
                    ShowExitGameBox();
                    break;
            }
        }
    }

    /// <summary>
    /// 在销毁对象之前的调用这个函数
    /// </summary>
    void OnDestroy()
    {
        Debug.Log("onDestroy");
    }

    /// <summary>
    /// 统一框结果响应
    /// </summary>
    /// <param name="msgTag">号框Tag</param>
    /// <param name="resultTag">返回结果Tag</param>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        // The base handler runs first for every prompt. This class handles only tag 99, the tag
        // ShowExitGameBox passes.
        base.PromptBoxResponse(msgTag, resultTag);
        if (msgTag == 99)
        {
            // The open flag is cleared whatever the answer, so the next back-key press can show
            // the box again.
            GlobalSetting.isExitGameBoxOpend = false;
            switch (resultTag)
            {
                // Confirming only closes the box; the game quits on the cancel result.
                case PROMPTBOXTAG.DETERMINE:          //写在点确定之前
                    break;
                case PROMPTBOXTAG.CANCLE:
                    this.ExitGame();
                    break;
            }
        }
    }

    /// <summary>
    /// 退出登录
    /// </summary>
    public void ToLogout()
    {
        //清空消息积压队列（连接关闭消息属于系统消息可以不清空）
        NetWorkManager.GetInstance().DisGameServerConnect(0);
        NetWorkManager.GetInstance().DisGlobalServerConnect(0); //就算国服正式登录才初始化这条消息队列也没关系

        //清空对象池和动态加载的资源
        UnityHelp.DisposeAllInstance();

        // The logout flag is set before the scene switch is requested, so it is already true when
        // the loading scene comes up. Nothing in this class sets it back.
        GlobalSetting.isLogouting = true;

        //退出登录
        LoadingSenceName.GetInstance().SetLoadName("Login");
        // The next scene name is registered with LoadingSenceName before LoadingSence is loaded,
        // so these two lines must stay in this order.
        Application.LoadLevel("LoadingSence");
    }

    /// <summary>
    /// 显示退出游戏面板
    /// </summary>
    public void ShowExitGameBox()
    {
        // This guard stops a second box from stacking while one is already open. PromptBoxResponse
        // clears the flag when the player answers.
        if (GlobalSetting.isExitGameBoxOpend)
            return;

        Transform parentTransform = null;

        // The parent depends on the active scene: Login and MainUI use the object named UI Root,
        // and PVPScene uses PVP_UI. LoadingSence and any scene not listed leave the parent null,
        // so the back key shows nothing there.
        switch (Application.loadedLevelName)
        {
            case "Login":
                parentTransform = GameObject.Find("UI Root").transform;
                break;
            case "LoadingSence":
                parentTransform = null;
                break;
            case "MainUI":
                parentTransform = GameObject.Find("UI Root").transform;
                break;
            case "PVPScene":
                parentTransform = GameObject.Find("PVP_UI").transform;
                break;
        }

        if (parentTransform == null)
            return;

        //弹出是否退出游戏面板
        UnityHelp.ShowPromptBoxByMsg(this, 99, UnityHelp.GetTipsStringById(11026), parentTransform,
            PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE, -1, -1, UnityHelp.GetTipsStringById(11028), UnityHelp.GetTipsStringById(11027),
            UnityHelp.GetTipsStringById(11027), 20);

        // The flag is set only after the box has been requested, so the early returns above leave
        // it false.
        GlobalSetting.isExitGameBoxOpend = true;
    }

    /// <summary>
    /// 退出游戏操作
    /// </summary>
    public void ExitGame()
    {
        // The analytics session end is sent through the component on _SceneManager before any
        // platform logout and before Application.Quit.
        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnEnd();

        // Only SFPLATFORMSDK does work here: it logs out the platform session with argument 1, the
        // current team name and the group level cast to int. The other listed platforms, and any
        // unlisted one, go straight to Quit.
        switch (GlobalSetting.game_SDKPltform)
        {
            case GameSDKPltform.SytaVexGames:
                break;
            case GameSDKPltform.AppotaSDK:
                break;
            case GameSDKPltform.PrismSDK:
                break;
            case GameSDKPltform.UCSDK:
                break;
            case GameSDKPltform.LINYOUSDK:
                break;
            case GameSDKPltform.SFPLATFORMSDK:
                GameObject.Find("_SceneManager").GetComponent<SFPlatformSDK>().ToLogoutSDK(1, RoleManager.getInstance().GetCurTeamName(), (int)RoleManager.getInstance().GetGroupLv());
                break;
        }
        // Application.Quit has no effect in the editor, so there the method just returns after the
        // calls above.
        Application.Quit();             //退出游戏
    }


    /// <summary>
    /// Fills a player card hierarchy from the player base table entry for playerModelID. The card
    /// needs children named Name, LVText, Backface, Frame, num0, num1, num2, pos and Player, plus
    /// StarList/Star_1..Star_7. playerLv and star come from the caller; name, grade, position,
    /// quality and image id come from the table.
    /// </summary>
    public void SetCardInfoByModelId(Transform cardTransform, uint playerModelID, int playerLv = 1, int star = 0)
    {
        PlayerInfoBase playerBaseInfoTable = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerModelID);
        // If the entry is missing, or has no name, the method logs an error and leaves the card
        // untouched.
        if (playerBaseInfoTable == null || playerBaseInfoTable.player_name == null)
        {
            Debug.LogError("球员信息不存在！Id = " + playerModelID);
            return;
        }

        string playerName = playerBaseInfoTable.player_name;
        int grade = playerBaseInfoTable.grade;
        short position = playerBaseInfoTable.position;
        int quality = playerBaseInfoTable.quality;
        uint imgId = playerBaseInfoTable.card_img_id;

        // For Vietnamese, Thai and English, the name label becomes a single left-pivoted line of
        // 240 by 36 that shrinks to fit, placed at (-130, 200) and rotated -90 degrees around z.
        // Other languages keep the prefab layout and pass the name through
        // BreakStringIntoLinesByLength with length 1.
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
        {
            Transform name = cardTransform.Find("Name");
            UILabel labelName = name.GetComponent<UILabel>();
            labelName.overflowMethod = UILabel.Overflow.ShrinkContent;
            labelName.pivot = UIWidget.Pivot.Left;
            labelName.maxLineCount = 1;
            labelName.width = 240;
            labelName.height = 36;
            name.localPosition = new Vector3(-130.0f, 200.0f, 0.0f);                  //拼音布局长名字大写开头
            name.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
            cardTransform.Find("Name").GetComponent<UILabel>().text = playerName;
        }
        else
        {
            cardTransform.Find("Name").GetComponent<UILabel>().text = UnityHelp.BreakStringIntoLinesByLength(playerName, 1);    //拼音布局长名字大写开头
        }
        // The raw quality is used as the outline color index, so quality must stay within 0 to 7
        // for qualityColor.
        SetCardNameOutlineColor(cardTransform.Find("Name").GetComponent<UILabel>(), quality);
        cardTransform.Find("LVText").GetComponent<UILabel>().text = playerLv.ToString();             //等级

        // Background and frame are chosen from quality before the grade icons are drawn, because
        // quality 7 replaces the grade digits with its own icon below.
        SetCardBg_Frame(cardTransform.FindChild("Backface"), cardTransform.FindChild("Frame"), quality);

        // Quality 7 shows a single polar_icon sprite in num1, moved to (105, 171). It also clears
        // the atlases of num0 and num2 so those two widgets draw nothing.
        if (quality == 7)
        {
            UISprite sprite = cardTransform.Find("num1").GetComponent<UISprite>();
            AssetsManager.GetInstance().SetUIAtlas(sprite, "CardFrameUIAtlas", "polar_icon", true);
            cardTransform.FindChild("num1").localPosition = new Vector3(105.0f, 171.0f, 0.0f);
            cardTransform.Find("num0").GetComponent<UISprite>().atlas = null;
            cardTransform.Find("num2").GetComponent<UISprite>().atlas = null;
        }
        else
        {
            // Other qualities draw the grade as digit sprites named num_ plus one character of its
            // decimal string, and num1 returns to (115.6, 178) in case a quality-7 fill moved it.
            // For grade 87 the string is "87": num0 shows num_8, num1 shows num_7 and num2 is
            // cleared. This branch reads two characters, so it expects grades from 10 to 99.
            string _grade = grade.ToString();
            cardTransform.FindChild("num1").localPosition = new Vector3(115.6f, 178.0f, 0.0f);
            if (grade < 100)
            {
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num0").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[0], true);
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num1").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[1], true);
                cardTransform.Find("num2").GetComponent<UISprite>().atlas = null;
            }
            else
            {
                // At 100 or more, num2 takes the hundreds digit and num0 and num1 take the
                // remaining two. For grade 105, num2 shows num_1, num0 shows num_0 and num1 shows
                // num_5. Only three characters are read.
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num0").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[1], true);
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num1").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[2], true);
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num2").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[0], true);
            }
        }

        // setPos maps position codes 1 to 5 to badge sprite names.
        setPos(cardTransform.Find("pos").GetComponent<UISprite>(), position);       //位置

        // The portrait sprite is filled later by the coroutine, once its atlas bundle is
        // available.
        UISprite a = cardTransform.Find("Player").GetComponent<UISprite>();

        //星星
        this.SetStar(cardTransform, (short)playerBaseInfoTable.quality, star);

        //加载球员图片
        StartCoroutine(LoadImgAndSetInSprite(imgId, a));
    }

    /// <summary>
    /// Looks up the owned player by id and forwards its model id, level and star count to
    /// SetCardInfoByModelId. The lookup result is used without a null check, so playerId must be a
    /// player RoleManager knows.
    /// </summary>
    public void SetCardInfoByPlayerId(Transform cardTransform, ulong playerId)
    {
        PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerInfoById(playerId);

        SetCardInfoByModelId(cardTransform, playerInfo.PlayerModelID, playerInfo.PlayerLv, playerInfo.PlayerStar);
    }

    /// <summary>
    /// Fills a card the same way as SetCardInfoByModelId, but from caller-supplied values instead
    /// of a table entry. The defaults give position 1, an empty name, level 1, quality 1, grade 99
    /// and no lit stars.
    /// </summary>
    public void SetCardInfoByDetailInfo(Transform cardTransform, uint card_img_id, short position = 1, string name = "", int lv = 1,
                                    int quality = 1, int grade = 99, int star = 0)
    {
        if (GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
        {
            Transform trans_name = cardTransform.Find("Name");
            UILabel labelName = trans_name.GetComponent<UILabel>();
            labelName.overflowMethod = UILabel.Overflow.ShrinkContent;
            labelName.pivot = UIWidget.Pivot.Left;
            labelName.maxLineCount = 1;
            labelName.width = 240;
            labelName.height = 36;
            trans_name.localPosition = new Vector3(-130.0f, 200.0f, 0.0f);                  //拼音布局长名字大写开头
            trans_name.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
            cardTransform.Find("Name").GetComponent<UILabel>().text = name;
        }
        else
        {
            cardTransform.Find("Name").GetComponent<UILabel>().text = UnityHelp.BreakStringIntoLinesByLength(name, 1);       //拼音布局长名字大写开头
        }
        SetCardNameOutlineColor(cardTransform.Find("Name").GetComponent<UILabel>(), quality);
        cardTransform.Find("LVText").GetComponent<UILabel>().text = lv.ToString();                  //等级

        SetCardBg_Frame(cardTransform.FindChild("Backface"), cardTransform.FindChild("Frame"), quality);

        // Quality 7 uses the polar icon as in SetCardInfoByModelId, and here it also fixes that
        // sprite's size at 81 by 72.
        if (quality == 7)
        {
            UISprite sprite = cardTransform.Find("num1").GetComponent<UISprite>();
            AssetsManager.GetInstance().SetUIAtlas(sprite, "CardFrameUIAtlas", "polar_icon", true);
            sprite.width = 81;
            sprite.height = 72;
            cardTransform.FindChild("num1").localPosition = new Vector3(105.0f, 171.0f, 0.0f);
            cardTransform.Find("num0").GetComponent<UISprite>().atlas = null;
            cardTransform.Find("num2").GetComponent<UISprite>().atlas = null;
        }
        else
        {
            // Grade digits follow the same rule as SetCardInfoByModelId: below 100, two characters
            // fill num0 and num1; from 100, the first character goes to num2. The default grade 99
            // gives num_9 in both num0 and num1.
            string _grade = grade.ToString();
            if (grade < 100)
            {
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num0").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[0], true);
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num1").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[1], true);
                cardTransform.Find("num2").GetComponent<UISprite>().atlas = null;
            }
            else
            {
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num0").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[1], true);
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num1").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[2], true);
                AssetsManager.GetInstance().SetUIAtlas(cardTransform.Find("num2").GetComponent<UISprite>(), "CardUIAtlas", "num_" + _grade[0], true);
            }
        }

        setPos(cardTransform.Find("pos").GetComponent<UISprite>(), position);       //位置

        UISprite a = cardTransform.Find("Player").GetComponent<UISprite>();

        //星星
        this.SetStar(cardTransform, (short)quality, star);

        //加载球员图片
        StartCoroutine(LoadImgAndSetInSprite(card_img_id, a));
    }

    /// <summary>
    /// 判断资源是否已加载，如果没有，则加载，然后赋值到对应的控件上（图标，卡牌背景图标，卡牌框图标）
    /// </summary>
    /// <param name="img_id">图片的资源ID</param>
    /// <param name="sprite">控件</param>
    /// <returns></returns>
    public IEnumerator LoadImgAndSetInSprite(uint img_id, UISprite sprite = null, string img_sprite_name = "", bool isOriginalSize = false)
    {
        // The resource table gives the atlas name (iMageName) and the bundle path for the image.
        // Callers start this with StartCoroutine, so whenever a load is needed the sprite changes
        // after the caller has moved on.
        resource_image_info imginfo = StandardDataScript.GetInstance().GetResourceImagePathByImageID(img_id);
        // Nothing happens when sprite is null or the entry's image_id is 0; the coroutine then
        // ends at once.
        if (sprite != null && imginfo.image_id != 0)
        {
            // The sprite name defaults to the id as text: image 1203 with no img_sprite_name looks
            // up sprite "1203" in the atlas.
            string spriteName = img_sprite_name == string.Empty ? img_id.ToString() : img_sprite_name;

            // There are three outcomes: atlas already registered, bundle missing, or bundle
            // present. All three end with the same atlas, sprite name and optional size
            // assignment.
            if (AssetsManager.GetInstance().IsExistUIAtlas(imginfo.iMageName))   //先判断是否已经有图片，直接贴图
            {
                sprite.atlas = AtlasManager.GetInstance().GetAtlas(imginfo.iMageName);
                sprite.spriteName = spriteName;
                // isOriginalSize copies the width and height stored for that sprite in the atlas,
                // replacing the widget's own size.
                if (isOriginalSize)
                {
                    sprite.width = sprite.atlas.GetSprite(spriteName).width;
                    sprite.height = sprite.atlas.GetSprite(spriteName).height;
                }
            }
            else
            {
                if (!AssetsManager.GetInstance().IsExistAssetBundle(imginfo.iMageName))     //没有多线程文件下载
                {
                    // The load starts once and then repeats until the bundle is registered. Each
                    // pass waits for the nested coroutine, so a bundle that never arrives keeps
                    // this loop running.
                    yield return StartCoroutine(AssetsManager.LoadAssetBundle(imginfo.iMageName, imginfo.path, false));
                    while (!AssetsManager.GetInstance().IsExistAssetBundle(imginfo.iMageName))
                    {
                        yield return StartCoroutine(AssetsManager.LoadAssetBundle(imginfo.iMageName, imginfo.path, false));
                    }

                    sprite.atlas = AtlasManager.GetInstance().GetAtlas(imginfo.iMageName);
                    sprite.spriteName = spriteName;
                    if (isOriginalSize)
                    {
                        sprite.width = sprite.atlas.GetSprite(spriteName).width;
                        sprite.height = sprite.atlas.GetSprite(spriteName).height;
                    }
                }
                else
                {
                    // The bundle already exists here, so the atlas is taken from AtlasManager
                    // without loading anything.
                    sprite.atlas = AtlasManager.GetInstance().GetAtlas(imginfo.iMageName);
                    sprite.spriteName = spriteName;
                    if (isOriginalSize)
                    {
                        sprite.width = sprite.atlas.GetSprite(spriteName).width;
                        sprite.height = sprite.atlas.GetSprite(spriteName).height;
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Picks the card background and frame sprites for a quality. Both widgets first get their
    /// default atlases: CardUIAtlas for the background, CardFrameUIAtlas for the frame. The switch
    /// then sets the sprite names, with grey, green, blue, purple, gold and red backgrounds for 1
    /// to 6 paired with red, white or gold frames.
    /// </summary>
    public void SetCardBg_Frame(Transform bgTran, Transform frameTran, int quality)
    {
        bgTran.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("CardUIAtlas");
        frameTran.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("CardFrameUIAtlas");
        switch (quality)
        {
            case 1:
                bgTran.GetComponent<UISprite>().spriteName = "card_GreyBg";
                frameTran.GetComponent<UISprite>().spriteName = "card_Red";
                break;
            case 2:
                bgTran.GetComponent<UISprite>().spriteName = "card_GreenBg";
                frameTran.GetComponent<UISprite>().spriteName = "card_Red";
                break;
            case 3:
                bgTran.GetComponent<UISprite>().spriteName = "card_BlueBg";
                frameTran.GetComponent<UISprite>().spriteName = "card_White";
                break;
            case 4:
                bgTran.GetComponent<UISprite>().spriteName = "card_PurpleBg";
                frameTran.GetComponent<UISprite>().spriteName = "card_White";
                break;
            case 5:
                bgTran.GetComponent<UISprite>().spriteName = "card_GoldBg";
                frameTran.GetComponent<UISprite>().spriteName = "card_Gold";
                break;
            case 6:
                bgTran.GetComponent<UISprite>().spriteName = "card_RedBg";
                frameTran.GetComponent<UISprite>().spriteName = "card_Gold";
                break;
            case 7:
                // Quality 7 is the only case whose background also comes from CardFrameUIAtlas.
                bgTran.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("CardFrameUIAtlas");
                bgTran.GetComponent<UISprite>().spriteName = "polar_bg";
                frameTran.GetComponent<UISprite>().spriteName = "polar_frame";
                break;
            // Any other quality only logs. The atlases set above stay, with whatever sprite names
            // the widgets already had.
            default:
                Debug.Log("未知球员品质属性颜色" + quality);
                break;
        }
    }

    /// <summary>
    /// 设置轮廓的颜色
    /// </summary>
    /// <param name="label"></param>
    /// <param name="quality"></param>
    public void SetCardNameOutlineColor(UILabel label, int quality)
    {
        // There is no range check: quality indexes qualityColor directly, which is valid for 0 to
        // 7 once Start has run.
        label.effectColor = qualityColor[quality];
    }

    /// <summary>
    /// Sets the position badge sprite from CardUIAtlas: 1 is card_Pg, 2 card_Sg, 3 card_Sf, 4
    /// card_Pf and 5 card_C. Other values still switch the atlas but keep the previous sprite name.
    /// </summary>
    public void setPos(UISprite sprite, short position)
    {
        sprite.GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas("CardUIAtlas");
        switch (position)
        {
            case (1):
                sprite.spriteName = "card_Pg";
                break;
            case (2):
                sprite.spriteName = "card_Sg";
                break;
            case (3):
                sprite.spriteName = "card_Sf";
                break;
            case (4):
                sprite.spriteName = "card_Pf";
                break;
            case (5):
                sprite.spriteName = "card_C";
                break;
            default:                                           //一般不可能运行
                break;
        }
    }

    /// <summary>
    /// Shows a star row sized by quality, with as many lit stars as the star level.
    /// </summary>
    public void SetStar(Transform tranStar, short quality, int starLv)
    {
        // Stars are updated only for quality above 2. Lower qualities leave StarList exactly as it
        // was, so a reused card keeps the stars from an earlier fill.
        if (quality > 2)
        {
            //设置星星数量
            for (int i = 0; i < 7; i++)
            {
                // Star_1 to Star_7 are found by path under StarList; loop index i is star i+1.
                Transform star = tranStar.FindChild("StarList/Star_" + (i + 1));
                // The visible stars are those with i <= quality. Quality 4 shows Star_1 to Star_5,
                // and quality 6 or 7 shows all seven.
                if (i <= quality)
                    star.gameObject.SetActive(true);
                else
                    star.gameObject.SetActive(false);

                // Of the visible stars, the first starLv are opaque and the rest are dimmed to
                // 0.3. Quality 4 with starLv 2 gives two full stars and three dim ones.
                if (i < starLv)
                    star.GetComponent<UISprite>().alpha = 1.0f;
                else
                    star.GetComponent<UISprite>().alpha = 0.3f;
            }
        }
    }

    /// <summary>
    /// 播放一个特效的方法
    /// </summary>
    /// <param name="tran">父类Transform</param>
    /// <param name="effectName">特效名称</param>
    /// <param name="localPos">本地坐标</param>
    /// <param name="localScale">比例</param>
    /// <param name="delayTime">延迟时间</param>
    /// <param name="lifeTime">特效的生命周期</param>
    /// <param name="isNewInstance">是否总是新建一个特效实例</param>
    /// <param name="instanceName">新建的特效GameObject名</param>
    public void PlayEffect(Transform tran, string effectName, Vector3 localPos, Vector3 localScale, float delayTime = 0,
                            float lifeTime = -1, bool isNewInstance = true, string instanceName = "", bool isOnceDestroy = true, Delegate easeAnimation = null, Delegate callback = null, int renderQueue = -1)
    {
        // 父Transform == null 则返回
        if (tran == null)
            return;

        // With isNewInstance false, an existing child of tran named fixName is reused and
        // re-timed; only direct children are searched. If none exists, the method calls itself
        // with isNewInstance flipped to true, so a new instance is created from the same
        // arguments.
        if (!isNewInstance) //使用旧实例
        {
            // The lookup name is instanceName if given, otherwise effectName + "(Clone)". The same
            // rule names new instances and drives destroy and fetch by name.
            string fixName = instanceName == string.Empty ? effectName + "(Clone)" : instanceName;

            Transform t = tran.transform.FindChild(fixName);   //实例名称被重新定义则不能这样取，应该在一开始就保存这个对象的句柄
            if (t != null)  //有这个特效
            {
                LzParticleRenderQueue lzParticleScript = t.GetComponent<LzParticleRenderQueue>();

                // A renderQueue other than -1 makes sure the object has an LzParticleRenderQueue
                // component and sets its renderQueue. A value of -1 leaves any existing component
                // as it is.
                if (renderQueue != -1)
                {
                    if (lzParticleScript == null)
                        lzParticleScript = t.gameObject.AddComponent<LzParticleRenderQueue>();
                    lzParticleScript.renderQueue = renderQueue;
                }

                // The hide timer covers delay plus lifetime: delayTime 0.5 and lifeTime 2 show the
                // effect at 0.5 s and hide it at 2.5 s, so it is visible for 2 s. lifeTime -1
                // starts no timer, and the effect stays until it is destroyed by name or by
                // DestroyAllEffects.
                if (lifeTime != -1)              //如果不设置为不消失则声明协成定时销毁特效
                    StartCoroutine(AfterEffectComplete(t.gameObject, effectName, instanceName, delayTime + lifeTime, isOnceDestroy, callback));

                t.localPosition = localPos;
                t.localScale = localScale;
                // Deactivating first lets WaitEffectForSeconds switch the effect on after the
                // delay, even if it was still active from its last play.
                t.gameObject.SetActive(false);                                                              //必须隐藏物体后续激活

                StartCoroutine(WaitEffectForSeconds(t.gameObject, delayTime));

                // easeAnimation is invoked at once, before the delayed activation, with the effect
                // Transform as its only argument. The delegate must take exactly one parameter
                // that accepts a Transform, or DynamicInvoke throws.
                if (easeAnimation != null)
                {
                    object[] paramters = new object[1];
                    paramters[0] = t;
                    easeAnimation.DynamicInvoke(paramters);
                }
            }
            else//没有需要的特效
            {
                PlayEffect(tran, effectName, localPos, localScale, delayTime, lifeTime, !isNewInstance, instanceName, isOnceDestroy, easeAnimation, callback, renderQueue);
            }
        }
        else//总是创建新的
        {
            // An empty name creates nothing and starts no load.
            if (effectName == string.Empty)
                return;

            // If the effect asset is not loaded yet, creation moves into LoadEffectResource and
            // this call returns. The new object appears only after the bundle load finishes.
            if (!AssetsManager.GetInstance().IsExistObjectAsset(effectName))
            {
                StartCoroutine(LoadEffectResource(tran, effectName, localPos, localScale, delayTime, lifeTime, instanceName, isOnceDestroy, easeAnimation, callback, renderQueue));
                return;
            }

            GameObject resEffect = AssetsManager.GetInstance().GetObject(effectName, string.Empty) as GameObject;
            if (resEffect != null)                                  //加载游戏特效
            {
                // The clone is placed under tran with the given local scale and position and zero
                // rotation, then kept inactive until its delay has passed.
                GameObject effObj = GameObject.Instantiate(resEffect, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as GameObject;
                effObj.transform.parent = tran.transform;
                effObj.transform.localScale = localScale;
                effObj.transform.localPosition = localPos;
                effObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                effObj.transform.gameObject.SetActive(false);                                                   //必须隐藏物体后续激活

                string fixName = instanceName == string.Empty ? effectName + "(Clone)" : instanceName;
                effObj.transform.name = fixName;
                // Only instances created here or in LoadEffectResource are registered, and
                // registration is what makes them reachable by name later.
                effectList.Add(effObj);                                                                      //GameObject绑定名称

                LzParticleRenderQueue lzParticleScript = effObj.GetComponent<LzParticleRenderQueue>();
                if (renderQueue != -1)
                {
                    if (lzParticleScript == null)
                        lzParticleScript = effObj.AddComponent<LzParticleRenderQueue>();
                    lzParticleScript.renderQueue = renderQueue;
                }

                if (lifeTime != -1)              //如果不设置为不消失则生命协成定时销毁特效
                    StartCoroutine(AfterEffectComplete(effObj, effectName, instanceName, delayTime + lifeTime, isOnceDestroy, callback));

                //延迟运行特效
                StartCoroutine(WaitEffectForSeconds(effObj, delayTime));

                if (easeAnimation != null)
                {
                    object[] paramters = new object[1];
                    paramters[0] = effObj.transform;
                    easeAnimation.DynamicInvoke(paramters);
                }
            }
        }
    }
    /// <summary>
    /// Coroutine path of PlayEffect for effects whose asset is not loaded yet. It loads the bundle
    /// effect/&lt;effectName&gt;.unity3d, then creates, names, registers and times the instance
    /// exactly as the synchronous branch of PlayEffect does. An empty name does nothing.
    /// </summary>
    private IEnumerator LoadEffectResource(Transform tran, string effectName, Vector3 localPos, Vector3 localScale, float delayTime, float lifeTime, string instanceName,
                                           bool isOnceDestroy = true, Delegate easeAnimation = null, Delegate callback = null, int renderQueue = -1)
    {
        //没有就先加载游戏特效
        if (effectName.Length > 0)
        {

            if (!AssetsManager.GetInstance().IsExistObjectAsset(effectName))                    //加载Asset
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle(effectName, "effect/" + effectName + ".unity3d", false));
                // After the first load, the bundle is reloaded until IsExistAssetBundle reports
                // it, and only then is the object fetched.
                while (!AssetsManager.GetInstance().IsExistAssetBundle(effectName))
                {
                    yield return StartCoroutine(AssetsManager.LoadAssetBundle(effectName, "effect/" + effectName + ".unity3d", false));
                }
            }
            // A null result leaves the coroutine without creating anything or calling any
            // delegate.
            GameObject resEffect = AssetsManager.GetInstance().GetObject(effectName, string.Empty) as GameObject;
            if (resEffect != null)                                  //加载游戏特效
            {
                GameObject effObj = GameObject.Instantiate(resEffect, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as GameObject;
                effObj.transform.parent = tran;
                effObj.transform.localScale = localScale;
                effObj.transform.localPosition = localPos;
                effObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                effObj.transform.gameObject.SetActive(false);                                                   //必须隐藏物体后续激活

                string fixName = instanceName == string.Empty ? effectName + "(Clone)" : instanceName;
                effObj.transform.name = fixName;
                effectList.Add(effObj);                                                                         //GameObject绑定名称

                LzParticleRenderQueue lzParticleScript = effObj.GetComponent<LzParticleRenderQueue>();
                if (renderQueue != -1)
                {
                    if (lzParticleScript == null)
                        lzParticleScript = effObj.AddComponent<LzParticleRenderQueue>();
                    lzParticleScript.renderQueue = renderQueue;
                }

                if (lifeTime != -1)             //如果不设置为不消失则生命协成定时销毁特效
                    StartCoroutine(AfterEffectComplete(effObj, effectName, instanceName, delayTime + lifeTime, isOnceDestroy, callback));

                //延迟运行特效
                StartCoroutine(WaitEffectForSeconds(effObj, delayTime));

                if (easeAnimation != null)
                {
                    object[] paramters = new object[1];
                    paramters[0] = effObj.transform;
                    easeAnimation.DynamicInvoke(paramters);
                }
            }
        }
    }

    /// <summary>
    /// 协程：播放特效
    /// </summary>
    /// <param name="effObject"></param>
    /// <param name="delayTime"></param>
    /// <returns></returns>
    IEnumerator WaitEffectForSeconds(GameObject effObject, float delayTime)
    {
        // A negative delay skips activation entirely, so the effect stays inactive. A delay of
        // zero or more waits that long, then activates the object if it still exists.
        if (delayTime >= 0)
        {
            yield return new WaitForSeconds(delayTime);
            // Unity's null comparison is true for a destroyed object, so an effect destroyed
            // during the wait is skipped.
            if (effObject != null)
                effObject.SetActive(true);          //播放
        }
    }

    /// <summary>
    /// 协程：销毁特效
    /// </summary>
    /// <param name="eff"></param>
    /// <param name="totalTime"></param>
    /// <returns></returns>
    IEnumerator AfterEffectComplete(GameObject eff, string effectName, string instanceName, float totalTime, bool isOnceDestroy = true,
                                    Delegate callBack = null)
    {
        // totalTime is the caller's delayTime + lifeTime, counted from when the timer started and
        // measured in scaled game time.
        yield return new WaitForSeconds(totalTime);

        // If the effect was destroyed in the meantime, nothing else happens and the callback is
        // not invoked.
        if (eff != null)
        {
            eff.gameObject.SetActive(false);
            // With isOnceDestroy, every tracked effect with the same name is destroyed, not just
            // this one. Without it, the object stays hidden in effectList and PlayEffect can
            // replay it with isNewInstance false.
            if (isOnceDestroy)
            {
                DestroyEffectsByName(effectName, instanceName);         //销毁特效
            }
            // The callback runs after hiding and destroying, with no arguments.
            if (callBack != null)
                callBack.DynamicInvoke();                               //调用回调函数
        }
    }

    /// <summary>
    /// 通过名称销毁场景中的对应特效
    /// </summary>
    /// <param name="effectName"></param>
    public void DestroyEffectsByName(string effectName, string instanceName = "")
    {
        //查找名称
        string fixName = instanceName == string.Empty ? effectName + "(Clone)" : instanceName;

        int effecCount = effectList.Count;
        List<GameObject> destroyList = new List<GameObject>();
        // The list is rebuilt rather than edited in place, so effectList is never changed while it
        // is being enumerated. Entries whose object is already destroyed are dropped from both
        // lists.
        List<GameObject> newList = new List<GameObject>();

        foreach (GameObject eff in effectList)
        {
            if (eff != null)
            {
                if (eff.transform.name == fixName)
                    destroyList.Add(eff);    //匹配销毁对象名称
                else
                    newList.Add(eff);        //重新加入未销毁对象
            }
        }

        // The surviving entries keep their order, and effectList now holds no destroyed or
        // matching objects.
        effectList = newList;               //重新复制

        //销毁多余特效
        while (destroyList.Count > 0)
        {
            GameObject dEffect = destroyList[0];
            destroyList.RemoveAt(0);
            // Destroy takes effect at the end of the frame, so the removed objects can still be
            // found in the scene until then.
            Destroy(dEffect);
        }
    }

    /// <summary>
    /// 销毁所有特效
    /// </summary>
    public void DestroyAllEffects()
    {
        // Destroys every tracked effect, whatever its name or parent, and empties the list.
        // Effects not created through PlayEffect are not affected.
        while (effectList.Count > 0)
        {
            Destroy(effectList[0]);
            effectList.RemoveAt(0);
        }
    }

    /// <summary>
    /// 根据名称获取场景内任意特效
    /// </summary>
    /// <param name="effectName"></param>
    /// <returns></returns>
    public List<GameObject> GetEffectsByName(string effectName, string instanceName = "")
    {
        // Each call returns a new list and skips destroyed entries. An empty list means no live
        // tracked effect has that name.
        List<GameObject> result = new List<GameObject>();

        //查找名称
        string fixName = instanceName == string.Empty ? effectName + "(Clone)" : instanceName;

        foreach (GameObject eff in effectList)
        {
            if (eff != null)
            {
                if (eff.transform.name == fixName)
                    result.Add(eff);
            }
        }

        return result;
    }

    /// <summary>
    /// Selects which NGUI tween component PlayTweenAnimation gets or adds on the target.
    /// </summary>
    public enum TweenAnimType
    {
        Translation = 1, // 移动
        Rotation = 2,    // 旋转
        Scale = 3,       // 缩放
        Alpha = 4,       // 透明度
    }
    /// <summary>
    /// Reuses the matching tween component on obj, or adds one, then writes the delay and duration
    /// arguments to it. type must be one of the four enum values, because tween is used directly
    /// after the switch.
    /// </summary>
    public void PlayTweenAnimation(Transform obj, TweenAnimType type, UITweener.Style style, float delay, float duration, Vector3 from, Vector3 to, UITweener.Method method = UITweener.Method.Linear, AnimationCurve curve = null, Delegate onFinished = null)
    {
        UITweener tween = null;
        switch (type)
        {
            case TweenAnimType.Translation:
                tween = obj.GetComponent<TweenPosition>();
                if (tween == null)
                {
                    tween = obj.gameObject.AddComponent<TweenPosition>();
                }
                break;
            case TweenAnimType.Rotation:
                tween = obj.GetComponent<TweenRotation>();
                if (tween == null)
                {
                    tween = obj.gameObject.AddComponent<TweenRotation>();
                }
                break;
            case TweenAnimType.Scale:
                tween = obj.GetComponent<TweenScale>();
                if (tween == null)
                {
                    tween = obj.gameObject.AddComponent<TweenScale>();
                }
                break;
            case TweenAnimType.Alpha:
                tween = obj.GetComponent<TweenAlpha>();
                if (tween == null)
                {
                    tween = obj.gameObject.AddComponent<TweenAlpha>();
                }
                break;
        }
        tween.delay = delay;
        tween.duration = duration;
    }

    /// <summary>
    /// 打开运营界面
    /// </summary>
    /// <param name="uiName">界面名称</param>
    /// <param name="param">传入进程序段中的参数</param>
    public void OpenFunctionUI(string uiName, object param = null, Delegate callBack = null, float[] localPos = null,
                                               float[] localScale = null, Transform parentTrans = null)
    {
        // If the window prefab is not loaded yet, its bundle sceneUI/MainUI/<uiName>.unity3d is
        // loaded first and the window is shown afterwards. Otherwise the window is shown within
        // this call.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset(uiName))
        {
            StartCoroutine(DynamicLoadFunctionUI(uiName, param, callBack, localPos, localScale, parentTrans));
        }
        else
        {
            ShowUI(uiName, param, callBack, localPos, localScale, parentTrans);
        }
    }

    //动态加载功能界面
    private IEnumerator DynamicLoadFunctionUI(string uiName, object param = null, Delegate callBack = null, float[] localPos = null,
                                              float[] localScale = null, Transform parentTrans = null)
    {
        // The bundle is loaded once with no retry. If the prefab is still missing afterwards,
        // ShowUI logs an error and returns.
        yield return StartCoroutine(AssetsManager.LoadAssetBundle(uiName, "sceneUI/MainUI/" + uiName + ".unity3d", false));
        ShowUI(uiName, param, callBack, localPos, localScale, parentTrans);
    }

    //显示界面
    private void ShowUI(string uiName, object param = null, Delegate callBack = null, float[] localPos = null,
                        float[] localScale = null, Transform parentTrans = null)
    {
        // Collects the extra atlas bundles a window needs. Each switch case adds its own entries,
        // and the loader is started once at the end, after the ListFinished handlers are attached.
        ListLoader listLoader = new ListLoader(ListLoader.LoadMode.SingleCoroutineMode);
        GameObject uiObj = AssetsManager.GetInstance().GetUIObject(uiName, string.Empty);
        if (uiObj == null)
        {
            Debug.LogError("打开功能界面 " + uiName + " 失败");
            return;
        }

        GameObject uiLoaded = GameObject.Instantiate(uiObj) as GameObject;
        // Naming the instance exactly uiName lets CloseFunctionUI find and destroy it by name.
        uiLoaded.transform.name = uiName;

        // Without a parent, the window goes under the scene object named UI Root.
        if (parentTrans == null)
        {
            uiLoaded.transform.parent = GameObject.Find("UI Root").transform;
        }
        else
        {
            uiLoaded.transform.parent = parentTrans;
        }

        // localPos and localScale, when given, must hold at least three values (x, y, z).
        if (localPos == null)
        {
            uiLoaded.transform.localPosition = Vector3.zero;
        }
        else
        {
            uiLoaded.transform.localPosition = new Vector3(localPos[0], localPos[1], localPos[2]);
        }
        if (localScale == null)
        {
            uiLoaded.transform.localScale = Vector3.one;
        }
        else
        {
            uiLoaded.transform.localScale = new Vector3(localScale[0], localScale[1], localScale[2]);
        }
        // Only the first instance opened under a name is registered. While an entry exists, later
        // instances with the same name are not recorded.
        if (!UIPageManager.GetInstance().curShowUIInstanceDic.ContainsKey(uiName))
        {
            UIPageManager.GetInstance().curShowUIInstanceDic.Add(uiName, uiLoaded.transform);
        }

        // Each case either shows the window at once, or opens the block layer, queues its atlas
        // bundles and shows the window from a ListFinished handler that also closes the blocker.
        // callBack receives the window Transform only in cases that call CallBackShowUI. A uiName
        // not listed here is instantiated and placed but never shown.
        switch (uiName)
        {
            case "MainWindowUI":
                uiLoaded.GetComponent<MainWindowUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "PosTraining":
                uiLoaded.GetComponent<PosTraining>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            // SelectionUI is one of the cases whose blocker shows the text from
            // GetTipsStringById(136). Most other cases pass an empty string, so their blocker has
            // no label.
            case "SelectionUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, UnityHelp.GetTipsStringById(136), 1.0f, 100);
                listLoader.Add("SelectUIAtlas", "ui/SelectUIAtlas.unity3d");
                listLoader.Add("SelectUIAtlas2", "ui/SelectUIAtlas2.unity3d");
                listLoader.Add("SelectionBgAtlas", "ui/SelectionBgAtlas.unity3d");
                // The handler ignores its result flag, so the window is shown and the blocker
                // closed whether or not the bundles loaded.
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<SelectionUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "PlayerUpUI":
                uiLoaded.GetComponent<PlayerUpUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                // Some windows are also pushed to CurShowUIList. In these direct cases that
                // happens after Show. LvGiftUI, MonthlySignInUI and LoginGiftUI push before their
                // atlases load, and TeamInfoListUI and PlayerStrenthUI push inside their handler.
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerUpUI);
                break;
            case "PlayerChooseListUI":
                uiLoaded.GetComponent<PlayerChooseListUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "PlayerSaleUI":
                uiLoaded.GetComponent<PlayerSaleUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "EquipSaleUI":
                uiLoaded.GetComponent<EquipSaleUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "EquipSystemUI":
                // EquipSystemUI, FriendListUI, ChapterUI, TeamInfoListUI, DailyActivityUI,
                // ShotTraining and several others show from their handler without calling
                // CallBackShowUI, so a callBack passed for them is never called.
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("MaskBGAtlas", "ui/MaskBGAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<EquipSystemUI>().Show(param);
                };
                break;
            case "BagListUI":
                uiLoaded.GetComponent<BagListUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "FriendListUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("TeamUIAtlas", "ui/TeamUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<FriendListUI>().Show(param);
                };
                break;
            case "ChapterUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("TournamenUIAtlas", "ui/TournamenUIAtlas.unity3d");
                listLoader.Add("TournamentBgAtlas", "ui/TournamentBgAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ChapterUI>().Show(param);
                };
                break;
            case "CheckPointUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("TournamenUIAtlas", "ui/TournamenUIAtlas.unity3d");
                listLoader.Add("TournamentBgAtlas", "ui/TournamentBgAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<CheckPointUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            // EventListUI is shown at once but does not call CallBackShowUI.
            case "EventListUI":
                uiLoaded.GetComponent<EventListUI>().Show(param);
                break;
            case "TeamInfoListUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("TeamUIAtlas", "ui/TeamUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<TeamInfoListUI>().Show(param);
                    UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.TeamListInfoUI);
                };
                break;
            case "TeamInfoUI":
                uiLoaded.GetComponent<TeamInfoUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.TeamInfoUI);
                break;
            case "SuitInfoUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("SuitUIAtlas", "ui/SuitUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<SuitInfoUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "PlayerChangeListUI":
                uiLoaded.GetComponent<PlayerChangeListUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.TeamListInfoChooseUI);
                break;
            case "SubstitutePlayerChangeListUI":
                uiLoaded.GetComponent<SubstitutePlayerChangeListUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.SubstitutePlayerChangeListUI);
                break;
            case "PlayerDetailInfoUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("TeamUIAtlas", "ui/TeamUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<PlayerDetailInfoUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "PlayerStrenthUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("PlayerStrengthUIAtlas", "ui/PlayerStrengthUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<PlayerStrenthUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                    UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerStrengthUI);
                };
                break;
            case "PlayerEvolveChooseUI":
                uiLoaded.GetComponent<PlayerEvolveChooseUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.PlayerStrengthChooseUI);
                break;
            case "EquipDressUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("MaskBGAtlas", "ui/MaskBGAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<EquipDressUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "MatchEntranceUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("CompetitionSelectBgAtlas", "ui/CompetitionSelectBgAtlas.unity3d");
                listLoader.Add("CompetitionSelectUIAtlas", "ui/CompetitionSelectUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<MatchEntranceUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "AwardCenterUI":
                uiLoaded.GetComponent<AwardCenterUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "LvGiftUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.LvGiftUI);
                listLoader.Add("GiftPackageLarge", "ui/GiftPackageLarge.unity3d");
                listLoader.Add("GiftPackageSmall", "ui/GiftPackageSmall.unity3d");
                listLoader.Add("FirstRechargeGiftUIAtlas", "ui/FirstRechargeGiftUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<LvGiftUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "DailyChargeRewardUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("DailyChargeRewardUIAtlas", "ui/DailyChargeRewardUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<DailyChargeRewardUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "TempleEntranceUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("TempleUIAtlas", "ui/TempleUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<TempleEntranceUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "GrowUpPlanUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("GrowUpPlanUIAtlas", "ui/GrowUpPlanUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<GrowUpPlanUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "OnlineGiftUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("OnlineGiftUIAtlas", "ui/OnlineGiftUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<OnlineGiftUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "ExchangeActivityUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("OnlineGiftUIAtlas", "ui/OnlineGiftUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ExchangeActivityUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "MonthlySignInUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.LoginGiftUI);
                listLoader.Add("MonthlySignInUIAtlas", "ui/MonthlySignInUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<MonthlySignInUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "LoginGiftUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.LoginGiftUI);
                listLoader.Add("GrowUpPlanUIAtlas", "ui/GrowUpPlanUIAtlas.unity3d");
                listLoader.Add("FirstRechargeGiftUIAtlas", "ui/FirstRechargeGiftUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<LoginGiftUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "ServerGiftUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("GiftPackageLarge", "ui/GiftPackageLarge.unity3d");
                listLoader.Add("GiftPackageSmall", "ui/GiftPackageSmall.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ServerGiftUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "LivenessUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("ColorBGAtlas", "ui/ColorBGAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<LivenessUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "RankingListUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("RankingListUIAtlas", "ui/RankingListUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<RankingListUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "BatchSelectUI":
                uiLoaded.GetComponent<BatchSelectUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "Recharge_UI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("RechargeAtlas", "ui/RechargeAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<RechargeUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "BuyGoldCoinUI":
                uiLoaded.GetComponent<BuyGoldCoinUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "BuyEnergyPhysicalUI":
                uiLoaded.GetComponent<BuyEnergyPhysicalUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "ToPeakUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("PinnacleUIAtlas", "ui/PinnacleUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ToPeakUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "ChallengeUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("ChallengeCompetitionUIAtlas", "ui/ChallengeCompetitionUIAtlas.unity3d");
                listLoader.Add("RankingListUIAtlas", "ui/RankingListUIAtlas.unity3d");
                listLoader.Add("TournamenUIAtlas", "ui/TournamenUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ChallengeUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "EquipIntenfyUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("EquipIntensifyUIAtlas", "ui/EquipIntensifyUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<EquipIntenfyUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "TeamSurveyUI":
                uiLoaded.GetComponent<TeamSurveyUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "DailyActivityUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, UnityHelp.GetTipsStringById(136), 1.0f, 100);
                listLoader.Add("DailyActivityUIBaseAtlas", "ui/DailyActivityUIBaseAtlas.unity3d");
                listLoader.Add("DailyActivityUIAtlas01", "ui/DailyActivityUIAtlas01.unity3d");
                listLoader.Add("DailyActivityUIAtlas02", "ui/DailyActivityUIAtlas02.unity3d");
                listLoader.Add("DailyActivityUIBGAtlas", "ui/DailyActivityUIBGAtlas.unity3d");
                listLoader.Add("BlackMarketUIAtlas", "ui/BlackMarketUIAtlas.unity3d");
                listLoader.Add("NaFengUIAtlas", "ui/NaFengUIAtlas.unity3d");
                listLoader.Add("HonorShopUIAtlas", "ui/HonorShopUIAtlas.unity3d");
                listLoader.Add("TempleUIAtlas", "ui/TempleUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<DailyActivityUI>().Show(param);
                };
                break;
            case "ShotTraining":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("ShotTrainingUIAtlas", "ui/ShotTrainingUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ShotTrainingUI>().Show(param);
                };
                break;
            case "GoodsDetailInfoUI":
                uiLoaded.GetComponent<GoodsDetailInfoUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "EquipInfoUI":
                uiLoaded.GetComponent<EquipInfoUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "ChapterStarRewardUI":
                uiLoaded.GetComponent<ChapterStarRewardUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "NewGuideUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("NewGuideUIAtlas", "ui/NewGuideUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<NewGuideUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "OprViewUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("OprActUIAtlas", "ui/OprActUIAtlas.unity3d");
                listLoader.Add("OprActUIRoleAtlas", "ui/OprActUIRoleAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<OprViewUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "FirstRechargeGiftUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("FirstRechargeGiftUIAtlas", "ui/FirstRechargeGiftUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<FirstRechargeGiftUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "RechargeActivityUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("RechargeActivityUIAtlas", "ui/RechargeActivityUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<RechargeActivityUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "ShoppingCityUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, UnityHelp.GetTipsStringById(136), 1.0f, 100);
                listLoader.Add("ShoppingCityUIAtlas", "ui/ShoppingCityUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ShoppingCityUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "GiftPackDetailInfoUI":
                uiLoaded.GetComponent<GiftPackDetailInfoUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "ConsumptionActivityUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("FirstRechargeGiftUIAtlas", "ui/FirstRechargeGiftUIAtlas.unity3d");
                listLoader.Add("GrowUpPlanUIAtlas", "ui/GrowUpPlanUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ConsumptionActivityUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "BatchBuyGoodsUI":
                uiLoaded.GetComponent<BatchBuyGoodsUI>().Show(param);
                break;
            case "BatchUseGoodsUI":
                uiLoaded.GetComponent<BatchUseGoodsUI>().Show(param);
                break;
            case "OprActDscUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("ColorBGAtlas", "ui/ColorBGAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<OprActDscUI>().Show(param);
                };
                break;
            case "NewsNoticeUI":
                uiLoaded.GetComponent<NewsNoticeUI>().Show(param);
                UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.NewsNoticeUI);
                break;
            case "VipLVL_UI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("RechargeAtlas", "ui/RechargeAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<VipLVL_UI>().Show(param);
                };
                break;
            case "SystemSettingUI":
                // SystemSettingUI receives this DataManager's GameObject instead of param.
                uiLoaded.GetComponent<SystemSettingUI>().Show(gameObject);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "TrainingMatchUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("TrainingMatchUIAtlas", "ui/TrainingMatchUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<TrainingMatchUI>().Show(param);
                };
                break;
            case "TeamRenameUI":
                uiLoaded.GetComponent<TeamRenameUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "SelectionRankUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("RankingListUIAtlas", "ui/RankingListUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<SelectionRankUI>().Show(param);
                };
                break;
            case "HandbookSystemUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("HandbookSystemUIAtlas", "ui/HandbookSystemUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<HandbookSystemUI>().Show(param);
                };
                break;
            case "ChatSystemUI":
                uiLoaded.GetComponent<ChatSystemUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "SuitCompoundUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("SuitUIAtlas", "ui/SuitUIAtlas.unity3d");
                listLoader.Add("EquipCardUIAtlas", "ui/EquipCardUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<SuitCompoundUI>().Show(param);
                };
                break;
            case "StarPlayerUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("StarPlayerUIAtlas", "ui/StarPlayerUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<StarPlayerUI>().Show(param);
                };
                break;
            case "BingoUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("BingoUIAtlas", "ui/BingoUIAtlas.unity3d");
                listLoader.Add("BingoHeadUIAtlas", "ui/BingoHeadUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<BingoUI>().Show(param);
                };
                break;
            case "BingoAwardUI":
                uiLoaded.GetComponent<BingoAwardUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "SelectionPrevUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("HandbookSystemUIAtlas", "ui/HandbookSystemUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                    {
                        CloseBlocklayer();
                        uiLoaded.GetComponent<SelectionPrevUI>().Show(param);
                        CallBackShowUI(callBack, uiLoaded.transform);
                    };
                break;
            case "ClubApplyUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("ClubMainUIAtlas", "ui/ClubMainUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                    {
                        CloseBlocklayer();
                        uiLoaded.GetComponent<ClubApplyUI>().Show(param);
                        CallBackShowUI(callBack, uiLoaded.transform);
                    };
                break;
            case "ClubMainUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("ClubMainUIAtlas", "ui/ClubMainUIAtlas.unity3d");
                listLoader.Add("ClubMainBgUIAtlas", "ui/ClubMainBgUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                    {
                        CloseBlocklayer();
                        uiLoaded.GetComponent<ClubMainUI>().Show(param);
                        CallBackShowUI(callBack, uiLoaded.transform);
                    };
                break;
            case "ClubLeaveUI":
                uiLoaded.GetComponent<ClubLeaveUI>().Show(param);
                break;
            case "ClubMemberUI":
                uiLoaded.GetComponent<ClubMemberUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "UseSelectGoodsUI":
                uiLoaded.GetComponent<UseSelectGoodsUI>().Show(param);
                break;
            case "EquipCityUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, UnityHelp.GetTipsStringById(136), 1.0f, 100);
                listLoader.Add("ShoppingCityUIAtlas", "ui/ShoppingCityUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                    {
                        CloseBlocklayer();
                        uiLoaded.GetComponent<EquipCityUI>().Show(param);
                        CallBackShowUI(callBack, uiLoaded.transform);
                    };
                break;
            case "ClubRankUI":
                uiLoaded.GetComponent<ClubRankUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "WinterGoldenCupUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.Add("WinterGoldenCupAtlas", "ui/WinterGoldenCupAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                    {
                        CloseBlocklayer();
                        uiLoaded.GetComponent<WinterGoldenCupUI>().Show(param);
                    };
                break;
            case "WGCRankingUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                // WGCRankingUI and WGCAwardUI queue no bundles; their Show is reached only through
                // ListFinished after StartLoad.
                listLoader.ListFinished += (bool result) =>
                    {
                        CloseBlocklayer();
                        uiLoaded.GetComponent<WGCRankingUI>().Show(param);
                    };
                break;
            case "WGCAwardUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, string.Empty, 1.0f, 100);
                listLoader.ListFinished += (bool result) =>
                    {
                        CloseBlocklayer();
                        uiLoaded.GetComponent<WGCAwardUI>().Show(param);
                    };
                break;
            case "ClubLobbyUI":
                uiLoaded.GetComponent<ClubLobbyUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "ClubShoppingCityUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, UnityHelp.GetTipsStringById(136), 1.0f, 100);
                listLoader.Add("ShoppingCityUIAtlas", "ui/ShoppingCityUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                    {
                        CloseBlocklayer();
                        uiLoaded.GetComponent<ClubShoppingCityUI>().Show(param);
                        CallBackShowUI(callBack, uiLoaded.transform);
                    };
                break;
            case "PlayerRespawnUI":
                uiLoaded.GetComponent<PlayerRespawnUI>().Show(param);
                CallBackShowUI(callBack, uiLoaded.transform);
                break;
            case "WGCTicketUI":
                uiLoaded.GetComponent<WGCTicketUI>().Show(param);
                break;
            case "SubstitutePropertyAddUI":
                uiLoaded.GetComponent<SubstitutePropertyAddUI>().Show(param);
                break;
            case "ClubLegendMissionProgressUI":
                OpenBlocklayer(NGUITools.GetRoot(uiLoaded).transform, UnityHelp.GetTipsStringById(136), 1.0f, 100);
                listLoader.Add("ClubLegendBgUIAtlas", "ui/ClubLegendBgUIAtlas.unity3d");
                listLoader.ListFinished += (bool result) =>
                {
                    CloseBlocklayer();
                    uiLoaded.GetComponent<ClubLegendMissionProgressUI>().Show(param);
                    CallBackShowUI(callBack, uiLoaded.transform);
                };
                break;
            case "ClubLegendMissionChallengeUI":
                uiLoaded.GetComponent<ClubLegendMissionChallengeUI>().Show(param);
                break;
            case "ClubLegendMissionSelectUI":
                uiLoaded.GetComponent<ClubLegendMissionSelectUI>().Show(param);
                break;
            case "ClubLegendMissionGiftUI":
                uiLoaded.GetComponent<ClubLegendMissionGiftUI>().Show(param);
                break;
            case "BuyClubLegendTimesUI":
                uiLoaded.GetComponent<BuyClubLegendTimesUI>().Show(param);
                break;
            // Unknown names fall through, and the instance stays in the hierarchy without Show
            // being called.
            default:
                break;
        }

        // StartLoad runs for every case, including those that queued nothing and were shown
        // immediately.
        listLoader.StartLoad();
    }

    /// <summary>
    /// Invokes callBack with the window Transform as its only argument; a null callBack is skipped.
    /// </summary>
    private void CallBackShowUI(Delegate callBack, Transform param)
    {
        if (callBack != null)
        {
            object[] paramters = new object[1];
            paramters[0] = param;
            callBack.DynamicInvoke(paramters);
        }
    }

    //关闭界面
    public void CloseFunctionUI(string uiName, Transform uiParent = null)
    {
        // Only direct children named uiName are searched, under UI Root by default. If several
        // children share the name, only the first one found is destroyed. The curShowUIInstanceDic
        // entry that ShowUI added is not touched here.
        if (uiParent == null)
        {
            Transform iconTrans = GameObject.Find("UI Root").transform.FindChild(uiName);
            if (iconTrans != null)
            {
                UnityEngine.Object.Destroy(iconTrans.gameObject);
            }
        }
        else
        {
            Transform iconTrans = uiParent.FindChild(uiName);
            if (iconTrans != null)
            {
                UnityEngine.Object.Destroy(iconTrans.gameObject);
            }
        }
    }

    /// <summary>
    /// 开始屏蔽操作层而不允许操作控件(参数 blockText ：提示信息;maskAlpha遮罩层透明值)
    /// </summary>
    public void OpenBlocklayer(Transform parentTransform, string blockText = "", float maskAlpha = 1.0f, int panelDepth = 100)
    {
        // An existing blocker is reused where it already sits. parentTransform is used only when a
        // new blocker has to be created.
        if (blockLayerObj != null)
        {
            // Position and scale are reset to the parent's origin and unit scale on every open.
            blockLayerObj.transform.localPosition = Vector3.zero;
            blockLayerObj.transform.localScale = Vector3.one;
            // The label child is hidden for an empty blockText and shown with the text otherwise.
            blockLayerObj.transform.Find("BlockText").gameObject.SetActive(blockText != string.Empty);
            if (blockText != string.Empty)
            {
                blockLayerObj.transform.Find("BlockText").GetComponent<UILabel>().text = blockText;
            }

            // Alpha is applied only when it differs from 1.0, after clamping into (0, 1]: 0 or
            // less becomes 0.01, and anything above 1 becomes 1.0. Passing exactly 1.0 leaves
            // whatever alpha the blocker already had.
            if (maskAlpha != 1.0f)
            {
                maskAlpha = maskAlpha <= 0.0f ? 0.01f : maskAlpha;
                maskAlpha = maskAlpha > 1.0f ? 1.0f : maskAlpha;
                blockLayerObj.transform.Find("BlockBg").GetComponent<UISprite>().alpha = maskAlpha;
            }
            // The panel depth decides which NGUI panels the blocker draws above; every ShowUI call
            // passes 100.
            blockLayerObj.GetComponent<UIPanel>().depth = panelDepth;
            blockLayerObj.SetActive(true);
        }
        else
        {
            // The first open loads and builds the blocker asynchronously, so blockLayerObj stays
            // null for a frame or more after this call.
            StartCoroutine(OpenBlocklayerAsync(parentTransform, blockText, maskAlpha, panelDepth));
        }
    }

    /// <summary>
    /// 开始屏蔽事件操作层
    /// </summary>
    private IEnumerator OpenBlocklayerAsync(Transform parentTransform, string blockText, float maskAlpha, int panelDepth = 100)
    {
        //载入AssetBundle
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("BlockLayer"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("BlockLayer", "sceneUI/Common/BlockLayer.unity3d", true));
        }
        // If the prefab is missing, blockLayerObj stays null, so a later open tries the load
        // again.
        GameObject uiLoaded = AssetsManager.GetInstance().GetUIObject("BlockLayer", string.Empty);
        if (uiLoaded != null)
        {
            blockLayerObj = GameObject.Instantiate(uiLoaded) as GameObject;
            blockLayerObj.transform.parent = parentTransform;
            blockLayerObj.transform.localPosition = Vector3.zero;
            blockLayerObj.transform.localScale = Vector3.one;

            UISprite sprite = blockLayerObj.transform.Find("BlockBg").GetComponent<UISprite>();
            BoxCollider collider = blockLayerObj.transform.Find("BlockBg").GetComponent<BoxCollider>();
            // The background sprite and its BoxCollider are sized to GlobalSetting's screen width
            // and height. The collider then spans the screen and takes touches meant for widgets
            // below it.
            sprite.width = GlobalSetting.ScreenWidth;
            sprite.height = GlobalSetting.ScreenHeight;
            collider.size = new Vector3(GlobalSetting.ScreenWidth, GlobalSetting.ScreenHeight, 0f);

            blockLayerObj.transform.Find("BlockText").gameObject.SetActive(blockText != string.Empty);
            if (blockText != string.Empty)
            {
                blockLayerObj.transform.Find("BlockText").GetComponent<UILabel>().text = blockText;
            }

            if (maskAlpha != 1.0f)
            {
                maskAlpha = maskAlpha <= 0.0f ? 0.01f : maskAlpha;
                maskAlpha = maskAlpha > 1.0f ? 1.0f : maskAlpha;
                blockLayerObj.transform.Find("BlockBg").GetComponent<UISprite>().alpha = maskAlpha;
            }
            blockLayerObj.GetComponent<UIPanel>().depth = panelDepth;
            blockLayerObj.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭屏蔽操作层
    /// </summary>
    public void CloseBlocklayer()
    {
        if (blockLayerObj == null)
            return;
        // Destroying rather than hiding means the next OpenBlocklayer rebuilds the blocker from
        // the prefab, under the parent given at that time.
        Destroy(blockLayerObj);
        blockLayerObj = null;
    }

    /// <summary>
    /// 游戏结果界面
    /// </summary>
    public void OpenMatchResultUI(Transform parentTransform, UIRootControl uiRootControl, MatchResult resultDate)
    {
        // An existing result window is shown again with the new data. parentTransform is used only
        // when the window has to be created.
        if (matchResultUI != null)
        {
            matchResultUI.GetComponent<MatchResultUI>().Show(uiRootControl, resultDate);
        }
        else
        {
            StartCoroutine(OpenMatchResultUIAsync(parentTransform, uiRootControl, resultDate));
        }
    }

    /// <summary>
    /// 游戏结果界面
    /// </summary>
    private IEnumerator OpenMatchResultUIAsync(Transform parentTransform, UIRootControl uiRootControl, MatchResult resultDate)
    {
        //载入AssetBundle
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("MatchResultUI"))
        {
            // The prefab bundle is loaded once if missing. If the load fails, matchResultUI stays
            // null and nothing is shown.
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("MatchResultUI", "sceneUI/Common/MatchResultUI.unity3d", false));
        }
        GameObject uiLoaded = AssetsManager.GetInstance().GetUIObject("MatchResultUI", string.Empty);
        if (uiLoaded != null)
        {
            matchResultUI = GameObject.Instantiate(uiLoaded) as GameObject;
            matchResultUI.transform.parent = parentTransform;
            matchResultUI.transform.localPosition = Vector3.zero;
            matchResultUI.transform.localScale = Vector3.one;
            matchResultUI.GetComponent<MatchResultUI>().Show(uiRootControl, resultDate);
        }
    }

    /// <summary>
    /// 关闭游戏结果界面
    /// </summary>
    public void CloseMatchResultUI()
    {
        // Calling close when nothing is open does nothing.
        if (matchResultUI == null)
            return;
        // Whatever Hide does with the object, the field is cleared afterwards, so the next
        // OpenMatchResultUI creates a new instance.
        matchResultUI.GetComponent<MatchResultUI>().Hide();
        matchResultUI = null;
    }

    /// <summary>
    /// 角色升级界面
    /// </summary>
    public void OpenLevelUpUI(Transform parentTransform, UIRootControl uiRootControl, uint _curLevel)
    {
        if (levelUpUI != null)
        {
            levelUpUI.GetComponent<LevelUpUI>().Show(uiRootControl, _curLevel);
        }
        else
        {
            StartCoroutine(OpenLevelUpUIAsync(parentTransform, uiRootControl, _curLevel));
        }
        // The level-up flag and both analytics reports are sent at once, even while the window is
        // still loading. The reward is reported as 10.0 of type UpLvReward, and the level event
        // uses the current user level and account.
        GlobalSetting.isRoleLeveluping = true;
        // 奖励统计
        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(10.0d, TalkingDataPlug.Reward.UpLvReward);
        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnLvlUp(RoleManager.getInstance().m_userInfo.lev, LoginDataManager.getInstance().s_Account);
    }

    /// <summary>
    /// 角色升级界面
    /// </summary>
    private IEnumerator OpenLevelUpUIAsync(Transform parentTransform, UIRootControl uiRootControl, uint _curLevel)
    {
        //载入AssetBundle
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("LevelUpUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("LevelUpUI", "sceneUI/Common/LevelUpUI.unity3d", false));
        }
        GameObject uiLoaded = AssetsManager.GetInstance().GetUIObject("LevelUpUI", string.Empty);
        if (uiLoaded != null)
        {
            levelUpUI = GameObject.Instantiate(uiLoaded) as GameObject;
            levelUpUI.transform.parent = parentTransform;
            levelUpUI.transform.localPosition = Vector3.zero;
            levelUpUI.transform.localScale = Vector3.one;
            levelUpUI.GetComponent<LevelUpUI>().Show(uiRootControl, _curLevel);
        }
    }

    /// <summary>
    /// 角色升级界面
    /// </summary>
    public void CloseLevelUpUI()
    {
        if (levelUpUI == null)
            return;
        levelUpUI.GetComponent<LevelUpUI>().Hide();
        levelUpUI = null;
    }

    /// <summary>
    /// 抽卡界面
    /// </summary>
    public void OpenExtractCardUI(Transform parentTransform, UIRootControl uiRootControl, CardSelect careSelectInfo, int flag, Delegate ContinueCallBack = null, Delegate quitCallBack = null)
    {
        // Uses the same reuse-or-create pattern as the result and level-up windows, passing the
        // card selection, flag and both delegates to ExtractCardUI.Show.
        if (extractCardUI != null)
        {
            extractCardUI.GetComponent<ExtractCardUI>().Show(careSelectInfo, flag, ContinueCallBack, quitCallBack);
        }
        else
        {
            StartCoroutine(OpenExtractCardUIAsync(parentTransform, uiRootControl, careSelectInfo, flag, ContinueCallBack, quitCallBack));
        }
    }

    /// <summary>
    /// 抽卡界面
    /// </summary>
    private IEnumerator OpenExtractCardUIAsync(Transform parentTransform, UIRootControl uiRootControl, CardSelect careSelectInfo, int flag, Delegate ContinueCallBack = null, Delegate quitCallBack = null)
    {
        //载入AssetBundle
        if (!AssetsManager.GetInstance().IsExistUIAtlas("BaseUIAtlas"))
        {
            // BaseUIAtlas is loaded before the window bundle, so it exists when the window is
            // instantiated and shown.
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("BaseUIAtlas", "ui/BaseUIAtlas.unity3d", false));
        }

        //载入AssetBundle
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ExtractCard_UI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ExtractCard_UI", "sceneUI/Common/ExtractCard_UI.unity3d", false));
        }
        GameObject uiLoaded = AssetsManager.GetInstance().GetUIObject("ExtractCard_UI", string.Empty);
        if (uiLoaded != null)
        {
            extractCardUI = GameObject.Instantiate(uiLoaded) as GameObject;
            extractCardUI.transform.parent = parentTransform;
            extractCardUI.transform.localPosition = Vector3.zero;
            extractCardUI.transform.localScale = Vector3.one;
            extractCardUI.GetComponent<ExtractCardUI>().Show(careSelectInfo, flag, ContinueCallBack, quitCallBack);
        }
    }

    /// <summary>
    /// 抽卡界面
    /// </summary>
    public void CloseExtractCardUI()
    {
        if (extractCardUI == null)
            return;
        // The window's own CloseExtractCardUI does the closing; the field is cleared afterwards.
        extractCardUI.GetComponent<ExtractCardUI>().CloseExtractCardUI();
        extractCardUI = null;
    }

    /// <summary>
    /// 延迟运行一个方法
    /// </summary>
    /// <param name="method">方法</param>
    /// <param name="time">延迟时间</param>
    public void DelayDoSomething(DelayDoSomethingDelegate method, float time)
    {
        // The coroutine runs on this persistent object, so the delayed call survives scene
        // changes. It stops if this object is destroyed or deactivated.
        StartCoroutine(CustomWaitForSeconds(method, time));
    }

    /// <summary>
    /// 等待一段时间后执行方法
    /// </summary>
    IEnumerator CustomWaitForSeconds(DelayDoSomethingDelegate method, float time)
    {
        // WaitForSeconds counts scaled time, so a timeScale of 0 holds the call back.
        yield return new WaitForSeconds(time);
        method.DynamicInvoke();                 //执行函数
    }

    /// <summary>
    /// 延迟执行的方法
    /// </summary>
    public delegate void DelayDoSomethingDelegate();


    /// <summary>
    /// PauseAudioSomeTime背景音乐停顿一段时间
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="pauseTime"></param>
    public void PauseAudioSomeTime(GameObject Obj, float pauseTime)
    {
        if (Obj == null)
            return;
        // Disabling the AudioSource stops the music. After pauseTime, EnableMainAudio turns it
        // back on only if music is still switched on in the settings.
        Obj.GetComponent<AudioSource>().enabled = false;
        DelayDoSomething(
            delegate { EnableMainAudio(Obj); },
            pauseTime
            );
    }

    /// <summary>
    /// Target of PauseAudioSomeTime's delayed call. Unity's null comparison makes a destroyed Obj
    /// return early.
    /// </summary>
    public void EnableMainAudio(GameObject Obj)
    {
        if (Obj == null)
            return;
        // With music switched off, the source stays disabled, matching the setting.
        if (GlobalSetting.isMusicOn)
        {
            Obj.GetComponent<AudioSource>().enabled = true;
        }
    }

    /// <summary>
    /// TurnDownMusicVolumeSomeTime背景音乐降低音量一段时间
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="downTime"></param>
    /// <param name="_volume"></param>
    public void TurnDownMusicVolumeSomeTime(GameObject Obj, float downTime, float _volume = 0.5f)
    {
        if (Obj == null)
            return;
        // After downTime, RestoreMusicVolume sets the volume to 1.0, but only if music is on at
        // that moment.
        Obj.GetComponent<AudioSource>().volume = _volume;
        DelayDoSomething(
            delegate { RestoreMusicVolume(Obj); },
            downTime
            );
    }

    /// <summary>
    /// Target of TurnDownMusicVolumeSomeTime's delayed call. A destroyed Obj returns early.
    /// </summary>
    public void RestoreMusicVolume(GameObject Obj)
    {
        if (Obj == null)
            return;
        // If the music setting is off when the delay ends, the lowered volume stays.
        if (GlobalSetting.isMusicOn)
        {
            Obj.GetComponent<AudioSource>().volume = 1.0f;
        }
    }

    /// <summary>
    /// Returns the channel tag string. Because the two assignments run in order, the result is
    /// "sfplatform".
    /// </summary>
    public string GetChannelTag()
    {
        string _channelTag = "nosdk";       //默认

        _channelTag = "sfplatform";

        return _channelTag;
    }
}
