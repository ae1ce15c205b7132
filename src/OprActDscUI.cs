/*
 * Shows the description window for one operation event. Show plays the scale-in animation and
 * stores the event ID. When the animation finishes, the title, time range, details, rewards and
 * both images are filled from the event table and the activity open data. Hide scales the window
 * out, then destroys it and unloads one atlas.
 */
using UnityEngine;
using System;

public class OprActDscUI : UIRootControl {

    /// <summary>
    /// Event ID that Show stores right after starting the animation. SetInfo and setAtlasRole read
    /// it from the animation callback.
    /// </summary>
    uint proEventId;

    Transform tfName;
    Transform tfleftBg;
    Transform tfRole;

    void Awake()
    {
        tfName = transform.Find("BG/Label");
        tfleftBg = transform.Find("BG/LeftBg");
        tfRole = transform.Find("BG/SpRole");
    }

    public void setEventInfo(uint uid)
    {
        proEventId =uid;
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="param"></param>
    public void Show(object param = null)
    {
        // The event ID is stored after the animation starts. A null param becomes 0 through
        // Convert.ToUInt32.
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, OnShowAnimationFinished, null, UnityHelp.GetFitScreenScale(), 2);
        //初始化界面
        setEventInfo(Convert.ToUInt32(param));
    }

    /// <summary>
    /// 播放界面开启动画结束后回调
    /// </summary>
    private void OnShowAnimationFinished()
    {
        SetInfo();
        setAtlasRole();
    }

    /// <summary>
    /// 隐藏界面
    /// </summary>
    public void Hide()
    {
        UnityHelp.PlayWindowScaleOutAnimation(gameObject,
         delegate()
         {
             gameObject.SetActive(false);
             Destroy(gameObject);
             AssetsManager.GetInstance().UnloadUIAtlasbyUIName("ColorBGAtlas");//卸载特效的图集
         }, null, null);
    }

    /// <summary>
    /// 设置图集
    /// </summary>
    public void setAtlasRole()
    {
        operation_event_info info = StandardDataScript.GetInstance().GetOperationEventInfoById(proEventId);

        // After RemoveZero, the image ID is split on '|'. Part 0 with "_1" appended names the role
        // sprite and part 1 names the background, so "a|b" gives role "a_1" and background "b".
        // With fewer than two parts, the array index throws.
        string retId = PublicFunction.GetInstance().RemoveZero(info.event_img_id);
        string[] allID = retId.Split('|');

        //背景图
        tfleftBg.GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("OprActUIAtlas");
        tfleftBg.GetComponent<UISprite>().spriteName = allID[1];
        //角色图
        tfRole.GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("OprActUIRoleAtlas");
        tfRole.GetComponent<UISprite>().spriteName = allID[0] + "_1";
    }

    /// <summary>
    /// 设置信息
    /// </summary>
    public void SetInfo()
    {
        operation_event_info info=StandardDataScript.GetInstance().GetOperationEventInfoById(proEventId);
        GC_Send_Operation op_info= ActivityCenterDataManager.GetInstance().GetActivityOpenInfoByActivityID(proEventId);
        tfName.GetComponent<UILabel>().text = info.event_name;

        // Start and end are seconds added to 1970-01-01 with no time-zone conversion, and 0 means
        // that bound is not set.
        long timeStart = Convert.ToInt64(op_info.start_time);
        long timeEnd = Convert.ToInt64(op_info.over_time);
        System.DateTime currentTime = new System.DateTime(1970, 1, 1, 0, 0, 0);
        System.DateTime oprStart = currentTime.AddSeconds(timeStart);
        System.DateTime oprEnd = currentTime.AddSeconds(timeEnd);
        string txt = null;
        txt = txt + UnityHelp.GetTipsStringById(158) + '\n';
        // No start shows a dashed line. A start with an end shows both, joined by tip 156. A start
        // with no end shows the start followed by tip 157 and an extra blank line. The
        // [0090ff]…[-] pair is NGUI colour markup.
        if (timeStart != 0)
        {
            if (timeEnd != 0)
            {

                txt = txt + "[0090ff]" + oprStart.ToString("yyyy-MM-dd HH:mm:ss") + UnityHelp.GetTipsStringById(156) + oprEnd.ToString("yyyy-MM-dd HH:mm:ss") + "[-]" + '\n';
            }
            else
            {
                txt = txt + "[0090ff]" + oprStart.ToString("yyyy-MM-dd HH:mm:ss") + UnityHelp.GetTipsStringById(157) + "[-]\n\n";
            }
        }
        else
        {
            txt = txt + "------------" + '\n';
        }
        txt = txt + UnityHelp.GetTipsStringById(159) + '\n';
        // Table text holds literal backslash-n pairs, which become real line breaks before
        // colouring.
        txt = txt + PublicFunction.GetInstance().GetColorNameByQuality(info.event_detail.Replace("\\n", "\n"), 255) + "\n\n";
        txt = txt + UnityHelp.GetTipsStringById(160) + '\n';
        txt = txt + PublicFunction.GetInstance().GetColorNameByQuality(info.reward_detail.Replace("\\n", "\n"), 255) + "\n";

        // The hidden Label_ template is cloned into dsc_view as _dsc. Its collider is then resized
        // to the new text and the scroll view reset, so dragging covers the whole description.
        Transform tf = Instantiate(transform.FindChild("Label_")) as Transform;
        tf.parent = transform.FindChild("dsc_view");
        tf.name = "_dsc";
        tf.localScale = Vector3.one;
        tf.gameObject.SetActive(true);

        tf.localPosition = new Vector3(-100, 0, 0);
        tf.GetComponent<UILabel>().text = txt;

        //更新碰撞器
        UILabel _ui = transform.FindChild("dsc_view/_dsc").GetComponent<UILabel>();
        _ui.ResizeCollider();

        transform.Find("dsc_view").GetComponent<UIScrollView>().ResetPosition();
    }
    
    public override void ButtonClick(string btnName)
    {
        // Every button plays the click sound, but only the mask and the close button act, and both
        // close the window.
        UnityHelp.PlaySound(NGUITools.GetRoot(gameObject).transform, "sfx_button_1");//播放音效
        switch (btnName)
        {
            case "Mask_t":
            case "Btn_Close":
                Hide();
                break;
            default:
                break;
        }
    }
}
