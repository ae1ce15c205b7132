/*
 * MainWindowManager is a lazily created singleton of flags shared between main-scene scripts.
 * MainUIAnimatinEvent uses two of them to open a page after the button panel closes.
 * CloseButtonPanel sets bOpenSelectPage; the next Update clears it, hides the panel, opens the
 * page named by _OpenPage and resets that to noPage.
 */
using UnityEngine;

public class MainUIAnimatinEvent : MonoBehaviour 
{
    public void CloseButtonPanel()
    {
        if (this.gameObject != null)
            MainWindowManager.GetInstance().bOpenSelectPage = true;
    }

    /// <summary>
    /// Because the panel deactivates itself here, Unity stops calling this Update until the panel
    /// is active again.
    /// </summary>
    void Update()
    {
        if (MainWindowManager.GetInstance().bOpenSelectPage)
        {
            MainWindowManager.GetInstance().bOpenSelectPage = false;
            gameObject.SetActive(false);
            Debug.Log("关闭ButtonPanel");

            // CompetitionPage only logs, and noPage skips the switch entirely.
            if (MainWindowManager.GetInstance()._OpenPage != OPEN_PAGE.noPage)
            {
                switch (MainWindowManager.GetInstance()._OpenPage)
                {
                    case OPEN_PAGE.TeamInfoPage:
                        NGUITools.GetRoot(this.gameObject).transform.FindChild("TeamInfoList").GetComponent<TeamInfoListUI>().Show();
                        Debug.Log("MainUIAnimatinEvent:打开球队阵容界面");
                        break;
                    case OPEN_PAGE.CardSelectionPage:
                        NGUITools.GetRoot(this.gameObject).transform.FindChild("Selection_UI").GetComponent<SelectionUI>().Show();
                        Debug.Log("MainUIAnimatinEvent:打开球员选拔界面");
                        break;
                    case OPEN_PAGE.PlayerUpPage:
                        NGUITools.GetRoot(this.gameObject).transform.FindChild("PlayerUp").GetComponent<PlayerUpUI>().Show();
                        Debug.Log("MainUIAnimatinEvent:打开球员养成界面");
                        break;
                    case OPEN_PAGE.ChapterPanelPage:    //主界面全国大赛按钮点击事件
						NGUITools.GetRoot(this.gameObject).transform.FindChild("ChapterUI").GetComponent<ChapterUI>().Show();
                        Debug.Log("MainUIAnimatinEvent:打开全国大赛界面");
                        break;
                    case OPEN_PAGE.CompetitionPage:
                        Debug.Log("MainUIAnimatinEvent:打开赛事界面");
                        break;
                }
                // Reset so the same page is not opened again the next time the panel closes.
                MainWindowManager.GetInstance()._OpenPage = OPEN_PAGE.noPage;
            }
        }
    }

    
}




public class MainWindowManager
{
    public OPEN_PAGE _OpenPage;
    public bool bOpenSelectPage;

    public bool bMainMenuIsShow;

    public bool isMorePanelExp;

    /// <summary>
    /// Read every frame by the main scene to switch its button panel on or off.
    /// </summary>
    public bool noMainBtnPage;

    public bool isUpdateMainButtonIconNow;
    /// <summary>
    /// Set to request the new-message sound; the main scene clears it after playing.
    /// </summary>
    public bool isPlayNewMsgSFX;

    public MainWindowManager()
    {
        _OpenPage = OPEN_PAGE.noPage;
        bOpenSelectPage = false;
        bMainMenuIsShow = false;
        // The only flag that starts as true.
        isMorePanelExp = true;
    }

    private static MainWindowManager _instance = null;
    public static MainWindowManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new MainWindowManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        _instance = null;
    }
}
