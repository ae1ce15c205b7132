using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 资源列表加载器: queues asset bundles (name, path) and loads them through AssetsManager,
/// one after the other (SingleCoroutineMode) or all at once (MultiCoroutineMode). When every
/// load has ended, ListFinished and Finished are called with true if every bundle is there.
/// A list with nothing queued ends at once.
/// </summary>
public class ListLoader
{
    public enum LoadMode
    {
        SingleCoroutineMode,    // 单协程依次加载
        MultiCoroutineMode,     // 多协程同时加载
    }

    public delegate void ListFinishedHandler(bool isSuccess);

    /// <summary>列表加载完成</summary>
    public event ListFinishedHandler ListFinished;

    /// <summary>列表加载完成(同ListFinished)</summary>
    public event ListFinishedHandler Finished;

    private LoadMode mode;
    private List<string> nameList = new List<string>();
    private List<string> pathList = new List<string>();
    private int runningCount = 0;
    private bool isStarted = false;

    public ListLoader(LoadMode loadMode)
    {
        mode = loadMode;
    }

    /// <summary>加入一个资源包</summary>
    public void Add(string name, string path)
    {
        nameList.Add(name);
        pathList.Add(path);
    }

    /// <summary>开始加载; only the first call starts it</summary>
    public void StartLoad()
    {
        if (isStarted)
        {
            return;
        }
        isStarted = true;

        if (mode == LoadMode.MultiCoroutineMode && nameList.Count > 1)
        {
            runningCount = nameList.Count;
            for (int i = 0; i < nameList.Count; i++)
            {
                Task task = new Task(AssetsManager.LoadAssetBundle(nameList[i], pathList[i], false), true);
                task.Finished += OnOneLoadFinished;
            }
        }
        else
        {
            runningCount = 1;
            Task task = new Task(LoadInOrder(), true);
            task.Finished += OnOneLoadFinished;
        }
    }

    private IEnumerator LoadInOrder()
    {
        for (int i = 0; i < nameList.Count; i++)
        {
            IEnumerator load = AssetsManager.LoadAssetBundle(nameList[i], pathList[i], false);
            while (load.MoveNext())
            {
                yield return load.Current;
            }
        }
    }

    private void OnOneLoadFinished(bool manual)
    {
        runningCount--;
        if (runningCount > 0)
        {
            return;
        }

        bool isSuccess = true;
        for (int i = 0; i < nameList.Count; i++)
        {
            if (!AssetsManager.GetInstance().IsExistAssetBundle(nameList[i]))
            {
                isSuccess = false;
            }
        }
        if (ListFinished != null)
        {
            ListFinished(isSuccess);
        }
        if (Finished != null)
        {
            Finished(isSuccess);
        }
    }
}
