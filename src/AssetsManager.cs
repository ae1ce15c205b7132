/*
 * A single shared AssetsManager keeps loaded asset bundles and the assets taken out of them, keyed
 * by a short name. The LoadAssetBundle coroutines put bundles in: they skip names that are loaded
 * and not stale, wait on names another coroutine is loading, and file each new bundle's main asset
 * in the cache for its folder. The Get methods read that cache first and otherwise load straight
 * from the registered bundle, caching what they find. A hot-update flag marks every loaded name
 * stale, and the unload methods drop cache entries and their bundles.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 资源管理: loads asset bundles by name and relative path (e.g. "ui/NAtlas.unity3d",
/// "sceneUI/Common/NoteUI.unity3d") with WWW, from the document folder when the file is there,
/// otherwise from the main (packaged) folder, and keeps what they hold by name:
/// UI prefabs (sceneUI/...), atlases (ui/...), audio clips (sound/...), other objects
/// (effect/..., model/...) and textures. The bundles themselves stay registered by name, so an
/// asset of another kind can still be taken from them on request.
/// </summary>
public class AssetsManager
{
    /// <summary>
    /// Created on the first GetInstance call; the static LoadAssetBundle coroutines reach the
    /// shared state through it.
    /// </summary>
    private static AssetsManager _instance = null;

    /// <summary>
    /// 热更新后置为true: every asset loaded before it is stale, and the next LoadAssetBundle of
    /// such a name loads the new file again.
    /// </summary>
    public static bool isNeedReLoadAllAssets = false;

    /// <summary>
    /// Keys are the names passed to LoadAssetBundle; a name can be present here and also listed in
    /// staleList.
    /// </summary>
    private Dictionary<string, AssetBundle> assetBundleDic = new Dictionary<string, AssetBundle>();   // 已加载的资源包
    private Dictionary<string, GameObject> uiObjectDic = new Dictionary<string, GameObject>();       // 界面预设
    private Dictionary<string, Object> objectDic = new Dictionary<string, Object>();                 // 特效,模型等
    private Dictionary<string, UIAtlas> atlasDic = new Dictionary<string, UIAtlas>();                 // 图集
    private Dictionary<string, Texture2D> textureDic = new Dictionary<string, Texture2D>();           // 贴图
    private Dictionary<string, AudioClip> audioClipDic = new Dictionary<string, AudioClip>();         // 声音
    private List<string> loginUIList = new List<string>();        // 登录及通用界面,切换帐号时不卸载
    private List<string> loadingList = new List<string>();        // 正在加载的资源包
    /// <summary>
    /// Filled by CheckReLoadAllAssets; a name leaves it when it is loaded again or its bundle is
    /// unloaded.
    /// </summary>
    private List<string> staleList = new List<string>();          // 热更新前加载的资源包

    /// <summary>
    /// 场景资源: what a scene's code uses without loading it itself (atlases, sounds and
    /// effects), as relative paths; the name of each is its file name.
    /// </summary>
    private static readonly Dictionary<string, string[]> sceneAssetDic = new Dictionary<string, string[]>()
    {
        { "Login", new string[] { "ui/LoginUIAtlas.unity3d", "sound/bgm_login.unity3d", "sound/sfx_button_1.unity3d" } },
        { "MainUI", new string[] { "ui/ItemIcon01Atlas.unity3d", "ui/EquipListUIAtlas.unity3d",
                                   "sound/bgm_main.unity3d", "sound/sfx_button_1.unity3d", "sound/sfx_button_2.unity3d",
                                   "sound/sfx_new_msg.unity3d", "sound/sfx_collect_gem.unity3d", "sound/sfx_girl_ymd.unity3d",
                                   "sound/sfx_miaow.unity3d", "sound/sfx_axjl.unity3d", "sound/bgm_bingo.unity3d",
                                   "sound/bgm_bingo1.unity3d", "sound/sfx_bingo_ligh.unity3d", "sound/sfx_bingo_luck.unity3d",
                                   "sound/sfx_bingo_new.unity3d", "sound/sfx_bingo_poker.unity3d" } },
        { "PVPScene", new string[] { "sound/bgm_match.unity3d", "sound/sfx_button_1.unity3d", "sound/sfx_catch.unity3d",
                                     "sound/sfx_crowd.unity3d", "sound/sfx_dribble.unity3d", "sound/sfx_floor.unity3d",
                                     "sound/sfx_skill.unity3d", "sound/sfx_whistle.unity3d", "effect/FX_Role_Start.unity3d",
                                     "effect/FX_DunkStart_Particle_Hips.unity3d", "effect/FX_DunkStart_Particle_Head.unity3d",
                                     "effect/FX_DunkStart_Particle_Foot_Left.unity3d", "effect/FX_DunkStart_Particle_Foot_Right.unity3d",
                                     "effect/FX_DunkStart_Particle_Hand_Left.unity3d", "effect/FX_DunkStart_Particle_Hand_Right.unity3d" } },
    };

    public static AssetsManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AssetsManager();
        }
        return _instance;
    }

    #region 加载

    /// <summary>加载一个场景所需的资源(协程)</summary>
    public static IEnumerator LoadAssetBundle(string sceneName)
    {
        string[] paths;
        // A scene without an entry loads nothing and ends at once.
        if (!sceneAssetDic.TryGetValue(sceneName, out paths))
        {
            yield break;
        }
        for (int i = 0; i < paths.Length; i++)
        {
            // The name is the file name without extension, so "sound/bgm_login.unity3d" is stored
            // as "bgm_login"; scene assets are never marked as login UI.
            IEnumerator load = LoadAssetBundle(Path.GetFileNameWithoutExtension(paths[i]), paths[i], false);
            // Stepping the inner coroutine by hand and yielding its Current passes each WWW up to
            // the caller, so the scene's bundles load one after another.
            while (load.MoveNext())
            {
                yield return load.Current;
            }
        }
    }

    /// <summary>加载资源包(协程)</summary>
    public static IEnumerator LoadAssetBundle(string name, string path)
    {
        return LoadAssetBundle(name, path, false);
    }

    /// <summary>
    /// 加载资源包(协程). A name that is loaded already (and not stale) is not loaded again; a
    /// name being loaded by another coroutine is waited for.
    /// </summary>
    /// <param name="name">资源名,also the asset's name inside the bundle</param>
    /// <param name="path">相对路径,如 "ui/NAtlas.unity3d"</param>
    /// <param name="isLoginUI">登录及通用界面: kept by UnloadUIObjectAssetsExceptLoginUI</param>
    public static IEnumerator LoadAssetBundle(string name, string path, bool isLoginUI)
    {
        AssetsManager manager = GetInstance();
        // Runs before the loaded check, so the first load after a hot update already treats old
        // bundles as stale.
        manager.CheckReLoadAllAssets();

        // Polls once a frame. If the other load fails, the name leaves loadingList unloaded, and
        // this coroutine then starts its own attempt.
        while (manager.loadingList.Contains(name))
        {
            yield return null;
        }
        if (manager.assetBundleDic.ContainsKey(name) && !manager.staleList.Contains(name))
        {
            // An already loaded bundle can still be promoted to a kept login UI by a later call
            // that passes true.
            if (isLoginUI && !manager.loginUIList.Contains(name))
            {
                manager.loginUIList.Add(name);
            }
            yield break;
        }

        manager.loadingList.Add(name);
        string relativePath = path.TrimStart('/');
        string url;
        // Checked as a file path but loaded through the URL form, so a copy in the document folder
        // wins over the packaged one.
        if (File.Exists(define.GetLocalDocumentDirAssetsPath() + relativePath))
        {
            url = define.GetLocalDocumentDirAssetsURLPath() + relativePath;
        }
        else
        {
            url = define.GetLocalMainDirAssetsURLPath() + relativePath;
        }

        WWW www = new WWW(url);
        yield return www;

        AssetBundle bundle = www.assetBundle;
        // On failure any older, stale bundle of the same name stays registered, because it is only
        // replaced further down.
        if (bundle == null)
        {
            Debug.LogError("加载资源包失败: " + url + " " + www.error);
            manager.loadingList.Remove(name);
            yield break;
        }

        // Clears every cache entry of this name and unloads the previous bundle before the new one
        // is registered, so no getter hands out an asset from the old file.
        manager.RemoveAsset(name);
        manager.staleList.Remove(name);
        manager.assetBundleDic[name] = bundle;
        manager.StoreMainAsset(name, relativePath, bundle);
        if (isLoginUI && !manager.loginUIList.Contains(name))
        {
            manager.loginUIList.Add(name);
        }
        manager.loadingList.Remove(name);
    }

    // 热更新后: everything loaded so far is marked stale
    private void CheckReLoadAllAssets()
    {
        if (!isNeedReLoadAllAssets)
        {
            return;
        }
        isNeedReLoadAllAssets = false;
        foreach (string key in assetBundleDic.Keys)
        {
            if (!staleList.Contains(key))
            {
                staleList.Add(key);
            }
        }
    }

    // 按目录取出资源包的主资源
    private void StoreMainAsset(string name, string relativePath, AssetBundle bundle)
    {
        // Lower-cased so that "sceneUI/Common/NoteUI.unity3d" matches "sceneui/" and files its
        // prefab as uiObjectDic["NoteUI"].
        string folder = relativePath.ToLower();
        if (folder.StartsWith("sceneui/"))
        {
            GameObject uiObj = bundle.Load(name, typeof(GameObject)) as GameObject;
            if (uiObj != null)
            {
                uiObjectDic[name] = uiObj;
            }
        }
        else if (folder.StartsWith("sound/"))
        {
            AudioClip clip = bundle.Load(name, typeof(AudioClip)) as AudioClip;
            if (clip != null)
            {
                audioClipDic[name] = clip;
            }
        }
        else if (folder.StartsWith("ui/"))
        {
            // Called only for its caching into atlasDic; the result is not needed here.
            GetUIAtlas(name);
        }
        else if (folder.StartsWith("effect/"))
        {
            GetObject(name);
        }
        // model/ and image bundles hold objects, textures or atlases: what they hold is taken
        // from the bundle when asked for.
    }

    #endregion

    #region 查询

    /// <summary>
    /// A registered name counts as existing even while it is stale.
    /// </summary>
    public bool IsExistAssetBundle(string name)
    {
        return assetBundleDic.ContainsKey(name);
    }

    public bool IsExistUIObjectAsset(string name)
    {
        // UI prefabs count only once taken out; the checks below also accept a registered bundle
        // whose asset has not been taken, so true from them does not promise a non-null Get.
        return uiObjectDic.ContainsKey(name) && uiObjectDic[name] != null;
    }

    public bool IsExistObjectAsset(string name)
    {
        return (objectDic.ContainsKey(name) && objectDic[name] != null) || assetBundleDic.ContainsKey(name);
    }

    public bool IsExistUIAtlas(string name)
    {
        return (atlasDic.ContainsKey(name) && atlasDic[name] != null) || assetBundleDic.ContainsKey(name);
    }

    public bool IsExistTexture(string name)
    {
        return (textureDic.ContainsKey(name) && textureDic[name] != null) || assetBundleDic.ContainsKey(name);
    }

    public bool IsExistAudioClip(string name)
    {
        return (audioClipDic.ContainsKey(name) && audioClipDic[name] != null) || assetBundleDic.ContainsKey(name);
    }

    #endregion

    #region 取资源

    /// <summary>取界面预设; assetName is the asset's name inside the bundle, empty for the bundle's name</summary>
    public GameObject GetUIObject(string name, string assetName = "")
    {
        GameObject uiObj;
        // Unity's null check on a destroyed object is true, so a destroyed cache entry falls
        // through to a fresh load from the bundle.
        if (uiObjectDic.TryGetValue(name, out uiObj) && uiObj != null)
        {
            return uiObj;
        }
        // The result is cached under the bundle name, not assetName: after GetUIObject("A", "B"),
        // a call GetUIObject("A", "C") returns the cached B.
        uiObj = LoadFromBundle(name, assetName, typeof(GameObject)) as GameObject;
        if (uiObj != null)
        {
            uiObjectDic[name] = uiObj;
        }
        return uiObj;
    }

    /// <summary>取特效,模型等资源</summary>
    public Object GetObject(string name, string assetName = "")
    {
        Object obj;
        if (objectDic.TryGetValue(name, out obj) && obj != null)
        {
            return obj;
        }
        // Loaded as a GameObject, so an asset of another type in the bundle gives null and is not
        // cached.
        obj = LoadFromBundle(name, assetName, typeof(GameObject));
        if (obj != null)
        {
            objectDic[name] = obj;
        }
        return obj;
    }

    /// <summary>取图集</summary>
    public UIAtlas GetUIAtlas(string name, string assetName = "")
    {
        UIAtlas atlas;
        if (atlasDic.TryGetValue(name, out atlas) && atlas != null)
        {
            return atlas;
        }
        // An atlas is a GameObject that carries a UIAtlas component; without that component the
        // result is null and nothing is cached.
        GameObject atlasObj = LoadFromBundle(name, assetName, typeof(GameObject)) as GameObject;
        if (atlasObj == null)
        {
            return null;
        }
        atlas = atlasObj.GetComponent<UIAtlas>();
        if (atlas != null)
        {
            atlasDic[name] = atlas;
        }
        return atlas;
    }

    /// <summary>取贴图</summary>
    public Texture2D GetTexture(string name)
    {
        Texture2D texture;
        if (textureDic.TryGetValue(name, out texture) && texture != null)
        {
            return texture;
        }
        // Textures and clips always use the bundle name as the asset name.
        texture = LoadFromBundle(name, string.Empty, typeof(Texture2D)) as Texture2D;
        if (texture != null)
        {
            textureDic[name] = texture;
        }
        return texture;
    }

    /// <summary>取声音</summary>
    public AudioClip GetAudioClip(string name)
    {
        AudioClip clip;
        if (audioClipDic.TryGetValue(name, out clip) && clip != null)
        {
            return clip;
        }
        clip = LoadFromBundle(name, string.Empty, typeof(AudioClip)) as AudioClip;
        if (clip != null)
        {
            audioClipDic[name] = clip;
        }
        return clip;
    }

    /// <summary>
    /// 设置控件的图集和图片. Nothing changes when the atlas is not loaded.
    /// </summary>
    /// <param name="isOriginalSize">true: the sprite takes the size of the picture in the atlas</param>
    public void SetUIAtlas(UISprite sprite, string atlasName, string spriteName, bool isOriginalSize = false)
    {
        // A null sprite is ignored without a warning; a missing atlas logs a warning and leaves
        // the sprite unchanged.
        if (sprite == null)
        {
            return;
        }
        UIAtlas atlas = GetUIAtlas(atlasName);
        if (atlas == null)
        {
            Debug.LogWarning("图集未加载: " + atlasName);
            return;
        }
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        if (isOriginalSize)
        {
            // An unknown sprite name still sets the atlas and name but keeps the sprite's current
            // size.
            var data = atlas.GetSprite(spriteName);
            if (data != null)
            {
                sprite.width = data.width;
                sprite.height = data.height;
            }
        }
    }

    private Object LoadFromBundle(string name, string assetName, System.Type type)
    {
        AssetBundle bundle;
        if (!assetBundleDic.TryGetValue(name, out bundle) || bundle == null)
        {
            return null;
        }
        // An empty or null assetName means the asset shares the bundle's name.
        return bundle.Load(string.IsNullOrEmpty(assetName) ? name : assetName, type);
    }

    #endregion

    #region 卸载

    /// <summary>卸载图集</summary>
    public void UnloadUIAtlas(string name)
    {
        atlasDic.Remove(name);
        UnloadAssetBundle(name);
    }

    /// <summary>界面关闭时卸载它的图集</summary>
    public void UnloadUIAtlasbyUIName(string name)
    {
        // Unloads only a bundle registered under the UI's own name.
        UnloadUIAtlas(name);
    }

    /// <summary>卸载特效,模型等资源</summary>
    public void UnloadObjectAsset(string name)
    {
        objectDic.Remove(name);
        UnloadAssetBundle(name);
    }

    /// <summary>卸载登录及通用界面以外的界面预设(切换帐号时)</summary>
    public void UnloadUIObjectAssetsExceptLoginUI()
    {
        // The keys are copied because entries are removed while walking them.
        List<string> names = new List<string>(uiObjectDic.Keys);
        for (int i = 0; i < names.Count; i++)
        {
            // Only names loaded with isLoginUI true are in loginUIList, so the bundle of every
            // other cached prefab is unloaded here.
            if (!loginUIList.Contains(names[i]))
            {
                uiObjectDic.Remove(names[i]);
                UnloadAssetBundle(names[i]);
            }
        }
    }

    private void RemoveAsset(string name)
    {
        uiObjectDic.Remove(name);
        objectDic.Remove(name);
        atlasDic.Remove(name);
        textureDic.Remove(name);
        audioClipDic.Remove(name);
        UnloadAssetBundle(name);
    }

    private void UnloadAssetBundle(string name)
    {
        AssetBundle bundle;
        // Unload(false) frees the bundle but leaves assets already loaded from it in memory, so
        // cache entries the caller did not remove keep working.
        if (assetBundleDic.TryGetValue(name, out bundle))
        {
            assetBundleDic.Remove(name);
            // Removing the name here means a later load of it is not treated as stale.
            staleList.Remove(name);
            if (bundle != null)
            {
                bundle.Unload(false);
            }
        }
    }

    #endregion
}
