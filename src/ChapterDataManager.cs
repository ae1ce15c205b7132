/*
 * Lazily created shared holder for chapter-screen state: names of objects to destroy, plus flags
 * that callers set and read.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterDataManager
{
    public List<string> ToBeDestroyedList;         //准备销毁的对象名表
    public bool bMostLastSmallChapterFirstPass;     //最后一个关卡通关，默认为FALSE
    public int lastSelectBigChapterId;
    public bool bLogicInPVPUI;                     //默认为FALSE
    public bool bPlayingChapterUnlockAnimation;    //是否播放开启新关卡的特效
    static ChapterDataManager _instance;
    public ChapterDataManager()
    {
        ToBeDestroyedList = new List<string>();
    }

    public static ChapterDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChapterDataManager();
        }
        return _instance;
    }

    public static void DisposeInstance()
    {
        // The next GetInstance then builds a fresh instance, so every flag is false again and the
        // list is empty.
        _instance = null;
    }
}
