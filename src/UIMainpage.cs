/*
 * Handles a click on the main-page button: it plays a sound, advances the new-player guide and
 * opens MainWindowUI if the UI root does not already hold it. It then releases the atlases queued
 * in ChapterDataManager.ToBeDestroyedList and any unused assets, and forces a garbage collection.
 */
using UnityEngine;
using System;

public class UIMainPage : MonoBehaviour
{
	
	//针对美女按钮更改新手指引状态并打开UI
    void OnClick()
    {
      UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_2", false, false, false);
      GuideDataManager guideIns = GuideDataManager.GetInstance();
      GuideDataManager.GetInstance().ClickTriggerNextGuide();
      if (NGUITools.GetRoot(gameObject).transform.FindChild("MainWindowUI") == null)
      {//打开mainwindowUI创建时会把下一个初始引导ID改变所以引导触发要放在这个语句之前
          GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("MainWindowUI");
      }
      CleanResource();
      Resources.UnloadUnusedAssets();
      // 强制垃圾回收
      GC.Collect();

    }

    //清除已加载的资源
    private void CleanResource()
    {
        foreach (string uiName in ChapterDataManager.GetInstance().ToBeDestroyedList)
        {
            AssetsManager.GetInstance().UnloadUIAtlasbyUIName(uiName);
        }
    }
}
