/// <summary>
/// Lazily created singleton that tracks which game-scene pages are open and which hide callbacks
/// should run when pages are closed together. Pages such as TrainingMatchUI add their Hide to
/// OnUIPageHide and their id to CurShowUIList when shown; HideUiPages invokes all callbacks, then
/// empties both. DisposeInstance drops the instance, so the next GetInstance builds a fresh one
/// with an empty list and dictionary.
/// </summary>
public class UIPageManager
{
    private static UIPageManager _instance = null;
    public delegate void UI_PAGE_HIDE();
    public UI_PAGE_HIDE OnUIPageHide;

    /// <summary>
    /// Page of the team list (TeamInfoListUI), passed to it as its opening parameter: 2 shows the
    /// bench.
    /// </summary>
    public enum TEAM_TYPE
    {
        TEAM_SUBSTITUTE = 2,    //替补球员
    }

    public UIPageManager() {
		CurShowUIList = new System.Collections.Generic.List<GameSceneUI>();
		curShowUIInstanceDic = new System.Collections.Generic.Dictionary<string, UnityEngine.Transform>();
	}


    public static UIPageManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new UIPageManager();
        }
        return _instance;
    }
    public static void DisposeInstance()
    {
        _instance = null;
    }

    // 关闭界面
    public void HideUiPages()
    {
        // With no subscribers, the list is left as it is.
        if (OnUIPageHide != null)
        {
        	OnUIPageHide();
            CurShowUIList.Clear();
        	OnUIPageHide = null;
        }
    }

    // 添加关闭函数时 检查当前页面是否被打开
    public bool IsPageOpenedByName(GameSceneUI ui)
    {
        return CurShowUIList.Contains(ui);
    }


    // 添加关闭函数时 检查当前页面是否只有自己被打开
    public bool IsOnlyPageOpenedByName(GameSceneUI ui)
    {
        return CurShowUIList.Contains(ui) && CurShowUIList.Count == 1;
    }

    
    // 当前打开的UI列表
    public System.Collections.Generic.List<GameSceneUI> CurShowUIList;


    // UI实例
    public 
        System.Collections.Generic.Dictionary<string, UnityEngine.Transform>
        curShowUIInstanceDic;
}
