using UnityEngine;

/// <summary>
/// 比赛场景里“返回主界面”按钮：点击时发出 OnBackToMainPage 事件，由 PVPUILoadMgr.BackToMainUI 处理。
/// </summary>
public class BtnQuitToMainPage : MonoBehaviour
{
    //委托代理
    public delegate void BackToMainPage();
    public static event BackToMainPage OnBackToMainPage;

    void OnClick()
    {
        if (OnBackToMainPage != null)
        {
            OnBackToMainPage();
        }
    }
}
