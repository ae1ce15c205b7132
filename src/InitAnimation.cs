/*
 * Loads every match action clip from Resources once, when the singleton is first made. Looping
 * actions get WrapMode.Loop, and the one-shot, dunk and pass actions keep the clip's own mode.
 * AddAnimationToObject then puts every loaded clip on a model's Animation component, creating the
 * component if it is missing. The dunk and pass name lists are exposed so callers pick names that
 * were also loaded as clips.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 比赛球员动作库：加载一次球员的全部动画片段，给每个球员模型加上这些片段，
/// 并提供扣篮、传球动作的候选列表（Player 从中随机挑一个播放）。
/// </summary>
public class InitAnimation
{
    private const string AnimationPath = "Animation/";     //动画片段在资源中的目录

    /// <summary>
    /// 循环播放的动作：跑动、运球和防守站立。只有这些动作可以被新的指令打断。
    /// </summary>
    private static readonly string[] LoopActions = {
        "n_Run",
        "b_Run_Dribble_Right",
        "b_Stand_Dribble_Right",
        "n_Stand_De_1",
        "n_Stand_De_2",
    };

    /// <summary>
    /// 只播放一次的动作，播完后由 Player 切换回站立。
    /// </summary>
    private static readonly string[] OnceActions = {
        "b_Stand_Jumpshot_Short",
        "b_Through_Crossover_Right",
        "n_Block_1",
        "n_Block_2",
        "n_Cap_Right",
        "n_Jump_Disturb",
        "n_Stand_Fastpass_Front",
        "n_Steal_Right",
    };

    /// <summary>
    /// The getters hand out this same list object, so a caller that changes it changes it for every
    /// later reader.
    /// </summary>
    private List<string> _dunkBallActionList;       //扣篮动作列表
    private List<string> _passBallActionList;       //传球动作列表
    /// <summary>
    /// Holds only clips that actually loaded; a missing resource is logged and skipped, so a name
    /// from the lists can have no clip on the model.
    /// </summary>
    private List<AnimationClip> _clipList;          //已加载的动画片段

    private static InitAnimation _instance = null;
    public static InitAnimation GetInstance()
    {
        if (_instance == null)
        {
            _instance = new InitAnimation();
        }
        return _instance;
    }

    public InitAnimation()
    {
        // These names are both resource paths under Animation/ and the clip names used for
        // playback, so they must match the asset files.
        _dunkBallActionList = new List<string>();
        _dunkBallActionList.Add("b_Stand_Dunk_Two_1");
        _dunkBallActionList.Add("b_Stand_Dunk_Two_2");
        _dunkBallActionList.Add("b_Stand_Dunk_F01");
        _dunkBallActionList.Add("b_Stand_Dunk_B01");

        _passBallActionList = new List<string>();
        _passBallActionList.Add("b_Stand_Pass_Chest");
        _passBallActionList.Add("b_Stand_Pass_Serve");
        _passBallActionList.Add("b_Stand_Allyoop_Pass");
        _passBallActionList.Add("b_Stand_Pass_Overhead_Right");

        _clipList = new List<AnimationClip>();
        foreach (string name in LoopActions)
        {
            // Loop names are loaded with loop=true; every other group is loaded with loop=false.
            LoadClip(name, true);
        }
        foreach (string name in OnceActions)
        {
            LoadClip(name, false);
        }
        foreach (string name in _dunkBallActionList)
        {
            LoadClip(name, false);
        }
        foreach (string name in _passBallActionList)
        {
            LoadClip(name, false);
        }
    }

    /// <summary>
    /// Loop clips are set to WrapMode.Loop; the others keep the clip's own (play once) mode.
    /// </summary>
    private void LoadClip(string name, bool loop)
    {
        // For name "n_Run" the path is "Animation/n_Run".
        AnimationClip clip = Resources.Load(AnimationPath + name, typeof(AnimationClip)) as AnimationClip;
        if (clip == null)
        {
            Debug.LogError("InitAnimation: 未找到动画片段 " + name);
            return;
        }
        // The clip is renamed to the action name so AddClip registers it under that name whatever
        // the asset is called.
        clip.name = name;
        if (loop)
        {
            // The wrap mode is set on the loaded clip object itself, which every model that
            // receives it shares.
            clip.wrapMode = WrapMode.Loop;
        }
        _clipList.Add(clip);
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<string> GetDunkBallActionList
    {
        get { return _dunkBallActionList; }
    }

    public List<string> GetPassBallActionList
    {
        get { return _passBallActionList; }
    }

    /// <summary>
    /// 把全部动作片段加到球员模型的 Animation 组件上，片段名即动作名。
    /// </summary>
    public void AddAnimationToObject(Transform role)
    {
        Animation anim = role.GetComponent<Animation>();
        if (anim == null)
        {
            // Adds an Animation component when the model has none, so every model can take the
            // clips.
            anim = role.gameObject.AddComponent<Animation>();
        }
        foreach (AnimationClip clip in _clipList)
        {
            // Every loaded clip goes onto every model, registered under its action name.
            anim.AddClip(clip, clip.name);
        }
    }
}
