using UnityEngine;

/// <summary>
/// 新手引导界面的入口脚本：打开时显示引导层，引导的步骤由同一物体上的 GuideController 按 GuideDataManager 的进度执行。
/// 物体名固定为 "NewGuideUI"，UnityHelp.CanCreateNewGuideUI 以此判断引导层是否已经存在。
/// </summary>
public class NewGuideUI : MonoBehaviour
{
    public void Show(object param = null)
    {
        gameObject.name = "NewGuideUI";
        gameObject.SetActive(true);
        if (GetComponent<GuideController>() == null)
        {
            gameObject.AddComponent<GuideController>();
        }
    }
}
