using UnityEngine;

/// <summary>
/// 数据路径与设备平台定义.
/// Main folder: the read-only packaged assets (Application.streamingAssetsPath).
/// Document folder: the writable copy that the hot update fills,
/// Application.persistentDataPath + "/StreamingAssets/<language>/".
/// Every folder path returned here ends with '/'.
/// </summary>
public class define
{
    /// <summary>
    /// 设备平台,以一个字节发给服务器,也是updateurl.dat中的device_plamform.
    /// </summary>
    public enum DevicePlamform
    {
        Unknown = 0,
        Android = 1,
        IOS = 2,
        PC = 3,
    }

    private static string s_streamingAssetsPath = string.Empty;    // 包内资源目录(文件路径)
    private static string s_streamingAssetsURLPath = string.Empty; // 包内资源目录(URL)
    private static string s_persistentDataPath = string.Empty;     // 可写目录(文件路径)

    /// <summary>
    /// 初始化数据路径,在登录场景最先调用. The language folder is not fixed here, because the
    /// language is read from GlobalSetting.xml afterwards; the getters add it.
    /// </summary>
    public static void InitDataPath()
    {
        s_streamingAssetsPath = AddSeparator(Application.streamingAssetsPath);
        // On Android the streaming assets path is already a URL (jar:file://...!/assets).
        if (s_streamingAssetsPath.Contains("://"))
        {
            s_streamingAssetsURLPath = s_streamingAssetsPath;
        }
        else
        {
            s_streamingAssetsURLPath = "file://" + s_streamingAssetsPath;
        }
        s_persistentDataPath = AddSeparator(Application.persistentDataPath);
    }

    /// <summary>包内资源目录的URL,供WWW读取</summary>
    public static string GetLocalMainDirAssetsURLPath()
    {
        return s_streamingAssetsURLPath;
    }

    /// <summary>包内资源目录的文件路径</summary>
    public static string GetAppStreamingAssetsPath()
    {
        return s_streamingAssetsPath;
    }

    /// <summary>可写目录的根,下载文件存放在 根 + ResConfig.xml中的Path</summary>
    public static string GetLocalDocumentDirAssetsRootPath()
    {
        return s_persistentDataPath;
    }

    /// <summary>可写资源目录的文件路径: 根 + "StreamingAssets/语言/"</summary>
    public static string GetLocalDocumentDirAssetsPath()
    {
        return s_persistentDataPath + "StreamingAssets/" + GetLanguageDirName() + "/";
    }

    /// <summary>可写资源目录的URL,供WWW读取</summary>
    public static string GetLocalDocumentDirAssetsURLPath()
    {
        return "file://" + GetLocalDocumentDirAssetsPath();
    }

    /// <summary>
    /// 服务器资源根目录下安装包所在的目录; the result is used as a format string whose {0} is
    /// the setup file name.
    /// </summary>
    public static string GetRemoteSetupFileDirName()
    {
        return "setupfile/{0}";
    }

    /// <summary>服务器资源根目录下各资源版本目录的父目录(按语言分)</summary>
    public static string GetRemoteAssetsParentDirName()
    {
        return "assetbundle/" + GetLanguageDirName() + "/";
    }

    /// <summary>当前设备平台</summary>
    public static DevicePlamform GetCurDevicePlamform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return DevicePlamform.Android;
            case RuntimePlatform.IPhonePlayer:
                return DevicePlamform.IOS;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return DevicePlamform.PC;
            default:
                return DevicePlamform.Unknown;
        }
    }

    /// <summary>语言目录名,与ResConfig.xml中的 StreamingAssets/语言/ 一致</summary>
    private static string GetLanguageDirName()
    {
        switch (GlobalSetting.game_Language)
        {
            case GameLanguage.TraditionalChinese:
                return "tc";
            case GameLanguage.English:
                return "en";
            case GameLanguage.Thai:
                return "th";
            case GameLanguage.Vietnamese:
                return "vi";
            default:
                return "sc";
        }
    }

    private static string AddSeparator(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return string.Empty;
        }
        path = path.Replace('\\', '/');
        return path.EndsWith("/") ? path : path + "/";
    }
}
