/*
 * Loads a font prefab from an asset bundle in a coroutine, and keeps a table of Font objects by
 * name behind a shared instance. DownLoadFont puts its result in the static s_font, while the
 * table is filled only through SetFont.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DynamicLoadFont : MonoBehaviour {
    public static Transform s_font;

    public static IEnumerator DownLoadFont(string strName)
    {
        // The copy in the local document directory wins when it exists; the existence check uses
        // the plain path, while the request is made with the URL form of the same directory.
        string strPath = define.GetLocalDocumentDirAssetsPath() + "font/" + strName + ".unity3d";
        if (File.Exists(strPath))
        {
            strPath = define.GetLocalDocumentDirAssetsURLPath() + "font/" + strName + ".unity3d";
        }
        else
        {
            strPath = define.GetLocalMainDirAssetsURLPath() + "font/" + strName + ".unity3d";
        }
        WWW hWww = new WWW(strPath);
        yield return hWww;
        AssetBundle hAsset = hWww.assetBundle;
        if (null == hAsset)
        {
            Debug.Log("加载字体失败");
            yield break;
        }

        s_font = hAsset.Load(strName, typeof(Transform)) as Transform;

        // Passing false frees the bundle but keeps s_font, which has already been loaded from it.
        hAsset.Unload(false);

        if (null != s_font)
        {
            Debug.Log("加载字体 " + s_font + " 成功");
        }
        else
        {
            Debug.Log("加载字体 " + s_font + " 失败");
            yield return null;
        }

    }
}
public class FontMgr : MonoBehaviour {

    private Hashtable m_htFont;//管理字体
    public FontMgr()
    {
        m_htFont = new Hashtable();
    }
    private static FontMgr m_instance = null;
    public static FontMgr GetInstance()
    {
        if (ReferenceEquals(m_instance, null))
        {
            m_instance = new FontMgr();
        }
        return m_instance;
    }

    public Font GetFont(string strName)
    {
        // The Hashtable indexer gives null for an unknown name, so a missing name logs and returns
        // null.
        if (m_htFont[strName] == null)
        {
            Debug.Log(strName + "字体为空！");
            return null;
        }
        Debug.Log(strName + "字体获取成功！");
        return m_htFont[strName] as Font;
    }

    //设置字体
    public void SetFont(string strName, Font font)
    {
        if (font != null)
        {
            // Hashtable.Add throws if the name is already present, so Remove a name before storing
            // a new font under it.
            m_htFont.Add(strName, font);
            Debug.Log(strName + "字体设置成功！");
        }
        else
        {
            Debug.Log(strName + "字体为空，设置失败！");
        }
    }

    public void Clear()
    {
        m_htFont.Clear();
    }
    public void Remove(string strName)
    {
        m_htFont.Remove(strName);
    }
}
