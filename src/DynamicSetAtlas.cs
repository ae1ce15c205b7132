/*
 * Runs once when the component starts: the sprite on the same object gets the atlas atlasName from
 * AssetsManager, together with spriteName, or its current sprite name when spriteName is empty.
 */
using UnityEngine;

/// <summary>
/// 动态设置图集：预设里的精灵不带图集，启用时按名字从 AssetsManager 取图集并设上精灵名。
/// 组件被禁用时不再设置（调用者可以先禁用，再自己换图）。
/// </summary>
public class DynamicSetAtlas : MonoBehaviour
{
    public string atlasName = "NAtlas";
    public string spriteName = string.Empty;

    void Start()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null)
            return;
        // Only an empty string falls back to the sprite's own name; a null spriteName does not
        // equal string.Empty, so null is passed on.
        string name = spriteName == string.Empty ? sprite.spriteName : spriteName;
        AssetsManager.GetInstance().SetUIAtlas(sprite, atlasName, name);
    }
}
