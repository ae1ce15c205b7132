/*
 * A UI root control whose helper starts an asynchronous load of the common prompt box bundle only
 * when the asset manager does not already have that prefab.
 */
using UnityEngine;

public class LoadingUI : UIRootControl
{
    public LoadingUI()
        : base()
    {
    }

    void Start()
    {

    }

    void LoadAssetUI()
    {
        // 判断预设体是否存在.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonPromptBox"))
        {
            // 预设体>>>异步载入.
            base.StartCoroutine(AssetsManager.LoadAssetBundle("CommonPromptBox", "sceneUI/Common/CommonPromptBox.unity3d", true));
        }
    }
}
