/*
 * Shows the match entry screen after hiding the other UI pages. It subscribes Hide to
 * UIPageManager's page-hide event and records itself in the list of shown pages. Hide
 * unsubscribes, unloads this screen's two atlases, and destroys the object. A button click plays a
 * sound, then asks DataManager to open the chosen screen. Every button except the winter cup and
 * back buttons also advances the guide.
 */
using UnityEngine;

/// <summary>
/// 赛事选择界面：从这里进入训练赛、挑战赛、巅峰之路和冬季杯赛，这些界面的返回按钮回到这里。
/// </summary>
public class MatchEntranceUI : UIRootControl
{
    private DataManager _dataManager;

    public void Show(object param = null)
    {
        gameObject.SetActive(true);
        UIPageManager.GetInstance().HideUiPages();
        // Hide removes exactly this subscription, so every Show must be paired with a Hide or Hide
        // will run more than once per page-hide event.
        UIPageManager.GetInstance().OnUIPageHide += this.Hide;
        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.MatchEntranceUI);
        // DataManager is looked up here, so ButtonClick relies on Show having run first.
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
    }

    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
        // Both atlases are unloaded before the object is destroyed.
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("CompetitionSelectBgAtlas");
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("CompetitionSelectUIAtlas");
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1", false, false, false);
        switch (btnName)
        {
            case "Btn_TrainingMatch":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.OpenFunctionUI("TrainingMatchUI");
                break;
            case "Btn_Challenge":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.OpenFunctionUI("ChallengeUI");
                break;
            case "Btn_ToPeak":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                _dataManager.OpenFunctionUI("ToPeakUI");
                break;
            // This case does not advance the guide, unlike the three match entries above.
            case "Btn_WinterCup":
                _dataManager.OpenFunctionUI("WinterGoldenCupUI");
                break;
            case "Btn_Back":
                _dataManager.OpenFunctionUI("MainWindowUI");
                break;
        }
    }
}
