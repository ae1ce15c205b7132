/*
 * Shows a loading screen while the scene named by LoadingSenceName loads. Start builds the tip UI,
 * loads a background and a foreground texture, hides the foreground by zeroing its alpha, loads
 * the target scene's bundle and then calls Init. Init frees unused assets and either sets isInit
 * directly or after LoadWarText reads the PVP war file. Meanwhile OnGUI reveals the foreground
 * column by column, and once isInit is set and the reveal passes 70% of the width, Update starts
 * LoadScene exactly once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LoadingSence :UIRootControl {

    private Texture2D m_Bg;
    private Texture2D m_Fg;

    GameObject LoadingUI;

    UILabel Lb_GameTips; //game tips when loading scene.
    string TipPreText = string.Empty;
    string curTipText = string.Empty;

    private bool isLoadAssetFinish;     // load asset from text bytes to texture2 finish mark;
    private bool isExitGameBoxOpend;        //退出游戏选择框是否打开的标识

    private bool isInit;                // is init from assetBundle;
    /// <summary>
    /// Column where the reveal edge currently sits; OnGUI advances it by 15 per call and Update
    /// compares it against the foreground width.
    /// </summary>
    private int m_nX;   //control progress bar 
    /// <summary>
    /// Horizontal scale against a 1280-pixel design width, e.g. a 1920-wide screen gives 1.5; used
    /// for texture size and font size.
    /// </summary>
    private float rate;    //rate between current screen pixel and design pixel

	//for resource asyn loading
    private float progress;
  
   
    AsyncOperation async ;

    private bool isStartLoadScene;

    List<STTipsText> loadintTipList;
    private PVPManager PVPMgrIns;
    void Awake()
    {
        GlobalSetting.isExitGameBoxOpend = false;

        PVPMgrIns = PVPManager.GetInstance();

        // Cleared so the pages shown in the previous scene are no longer tracked during loading.
        UIPageManager.GetInstance().CurShowUIList.Clear();

        loadintTipList = StandardDataScript.GetInstance().GetLoadingTipList();
    }

	// Use this for initialization
    IEnumerator Start()
    {
        // The loading UI bundle is fetched only when it is not already cached, so a repeat visit
        // skips the download.
        if(!(AssetsManager.GetInstance().IsExistUIObjectAsset("LoadingUI")))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("LoadingUI", "sceneUI/Common/LoadingUI.unity3d"));
        }
        GameObject uiLoaded = AssetsManager.GetInstance().GetUIObject("LoadingUI");
        if (uiLoaded != null)
        {
            LoadingUI = Instantiate(uiLoaded) as GameObject;
            LoadingUI.SetActive(true);
            Lb_GameTips = LoadingUI.transform.Find("Lb_GameRandomTip").GetComponent<UILabel>();
            TipPreText = UnityHelp.GetTipsStringById(12029) + ":";
            // Shows a tip at once and then every 10 seconds until LoadScene cancels the repeat.
            InvokeRepeating("SetRandomTips", 0, 10);
        }
       

        WWW wBg = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "ui/loading_background.unity3d");
        yield return wBg;

        AssetBundle bgAssert = wBg.assetBundle;
        m_Bg = bgAssert.Load("loading_background") as Texture2D;
        // Unload(false) frees the bundle but keeps the texture already taken from it, which OnGUI
        // keeps drawing.
        bgAssert.Unload(false);

        WWW wFg = new WWW(define.GetLocalDocumentDirAssetsURLPath() + "ui/loading_foreground.unity3d");
        yield return wFg;

        AssetBundle fgAssert = wFg.assetBundle;
        m_Fg = fgAssert.Load("loading_foreground") as Texture2D;
        fgAssert.Unload(false);

        isLoadAssetFinish = true;

        rate = (float)Screen.width / 1280.0f;
        Color[] colo = m_Fg.GetPixels();
        // Untouched copy of the foreground pixels; OnGUI copies alpha back from it column by
        // column, indexed as row * width + column.
        colo2 = m_Fg.GetPixels();
        for (int i = 0; i < (m_Fg.width - 1) * (m_Fg.height - 1); i++)
        {
            colo[i].a = 0f;
        }

        // Only the CPU copy changes here; the hidden foreground reaches the GPU at OnGUI's first
        // Apply.
        m_Fg.SetPixels(colo);

        progress = 0.0f;

        isStartLoadScene = false;
        
        // The target scene's bundle must be loaded before Init, since LoadScene later opens that
        // scene by the same name.
        yield return StartCoroutine(AssetsManager.LoadAssetBundle(LoadingSenceName.GetInstance().GetLoadName()));
        Init();
    }

    /// <summary>
    /// load table and UI end.
    /// </summary>
    void Init()
    {
        // recynames release
        Resources.UnloadUnusedAssets();        
        System.GC.Collect();   
        
        // When a war text is pending, isInit is set only after LoadWarText finishes, so the scene
        // switch waits for the file.
        if(StandardDataScript.GetInstance().isLoadWarText)            //pvp战斗文本读取
        {
            NewsNoticeManager.GetInstance().bShowingBroadcastUI = false;
            StartCoroutine(LoadWarText());
        } 
        else
        {
            isInit = true;
        }
    }
    void Update()
    {
        if (isInit)
        {
            // With a 512-wide foreground the threshold is 358.4, reached when m_nX hits 360 after
            // 24 OnGUI calls; clearing isInit keeps LoadScene from starting twice.
            if (m_nX >= (m_Fg.width * 0.7))
            {
                isInit = false;
                isStartLoadScene = true;
                StartCoroutine(LoadScene());
            }
        }
    }
    
    Color[] colo2 ;

    /// <summary>
    /// OnGUI can run several times per frame for different GUI events, and every call advances the
    /// reveal, so its speed follows the event count rather than time.
    /// </summary>
    void OnGUI()
    {
        if (isLoadAssetFinish)
        {
            if (m_nX <= m_Fg.width)
            {
                // Processes the 15 columns just behind m_nX, restoring the foreground's saved
                // alpha and making the background transparent there so only one layer shows.
                for (int i = m_nX - 15; i < m_nX; i++)
                {
                    for (int k = 0; k < m_Fg.height; k++)
                    {
                        Color c = m_Fg.GetPixel(i, k);

                        if (i > 0)
                        {
                            c.a = colo2[k * m_Fg.width + i].a;
                        }

                        m_Fg.SetPixel(i, k, c);

                        Color c2 = m_Bg.GetPixel(i, k);

                        if (i > 0)
                        {
                            c2.a = 0f;
                        }
                        m_Bg.SetPixel(i, k, c2);
                    }
                }
                m_Fg.Apply();
                m_Bg.Apply();

                m_nX += 15;
          
            }

            // Both textures are drawn centered horizontally at 1.4 times the scaled size, placed
            // relative to 35% of the screen height.
            GUI.DrawTexture(new Rect(Screen.width / 2 - m_Bg.width * rate * 1.4f / 2, Screen.height * 0.35f - m_Bg.height * rate / 2, m_Bg.width * rate * 1.4f, m_Bg.height * rate * 1.4f), m_Bg);                    // draw background
            GUI.DrawTexture(new Rect(Screen.width / 2 - m_Fg.width * rate * 1.4f / 2, Screen.height * 0.35f - m_Fg.height * rate / 2, m_Fg.width * rate * 1.4f, m_Fg.height * rate * 1.4f), m_Fg);

            GUIStyle style = new GUIStyle();
            style.normal.textColor = new Color(0, 0, 0);
            style.fontSize = (int)(26 * rate);

            // The x position shifts left by about 12 scaled pixels per character to roughly center
            // the tip text.
            GUI.Label(new Rect( Screen.width / 2 - curTipText.Length * 12 * rate, Screen.height - Screen.height / 7, 400, 30), curTipText, style);       //tips for user when load.
            
        }
    }
    IEnumerator LoadScene()
    {
        CancelInvoke("SetRandomTips");                                          //lb_GameTips timer stop

         // Loads the same scene name used for the bundle in Start; the coroutine resumes once
         // loading completes.
         async = Application.LoadLevelAsync(LoadingSenceName.GetInstance().GetLoadName());                       // load next scenes.

        yield return async;

        GlobalSetting.isExitGameBoxOpend = false;
    }

    private IEnumerator LoadWarText()
    {
        string pathname = string.Empty;
        pathname = StandardDataScript.GetInstance().WarTextPath;

        Debug.Log("读取战斗文本pathname::" + pathname);
        WWW www = new WWW(pathname);
        yield return www;
        Debug.Log("www.byte:" + www.bytes.Length);
        PVPManager.GetInstance().LoadWarFile(www.bytes);
        // Clearing the flag keeps later loading screens from reading the war file again; isInit
        // then lets Update start the scene switch.
        StandardDataScript.GetInstance().isLoadWarText = false;
        isInit = true;
    }
    /// <summary>
    /// 随机设置一条加载提示
    /// </summary>
    void SetRandomTips()
    {
        // Guards Random.Range, which needs a non-empty list to pick a valid index.
        if (loadintTipList.Count > 0)
        {
            Lb_GameTips.text = TipPreText + loadintTipList[Random.Range(0, loadintTipList.Count)].tips_txt;
        }
    }
}
