/// <summary>
/// 图集管理: gives the atlases that AssetsManager has loaded, by name.
/// </summary>
public class AtlasManager
{
    private static AtlasManager _instance = null;

    public static AtlasManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AtlasManager();
        }
        return _instance;
    }

    /// <summary>取已加载的图集,未加载时返回null</summary>
    public UIAtlas GetAtlas(string atlasName)
    {
        return AssetsManager.GetInstance().GetUIAtlas(atlasName);
    }
}
