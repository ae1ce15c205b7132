using System.Collections;
using UnityEngine;

/// <summary>
/// 动态加载资源: put on a sprite of a prefab that does not carry its atlas. Each time it is
/// enabled it loads the atlas m_strAtlas ("ui/" + name + ".unity3d") if needed and gives the
/// sprite that atlas and the sprite name m_strSprite (kept as it is when empty).
/// </summary>
public class DynamicLoadResources : MonoBehaviour
{
    public string m_strAtlas = string.Empty;    // 图集名
    public string m_strSprite = string.Empty;   // 图片名

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(m_strAtlas))
        {
            StartCoroutine(LoadAndSetSprite());
        }
    }

    IEnumerator LoadAndSetSprite()
    {
        if (!AssetsManager.GetInstance().IsExistUIAtlas(m_strAtlas))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle(m_strAtlas, "ui/" + m_strAtlas + ".unity3d"));
        }
        UISprite sprite = GetComponent<UISprite>();
        UIAtlas atlas = AssetsManager.GetInstance().GetUIAtlas(m_strAtlas);
        if (sprite == null || atlas == null || !enabled)
        {
            yield break;
        }
        sprite.atlas = atlas;
        if (!string.IsNullOrEmpty(m_strSprite))
        {
            sprite.spriteName = m_strSprite;
        }
    }
}
