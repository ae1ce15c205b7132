/*
 * Shows the level-gift window: a scrolling grid with one entry per level gift from the standard
 * data. Each entry is marked locked, claimable or already claimed, based on the player's group
 * level and claim records. Show parents the window, plays its open animation, points the network
 * gift-receive handler at OnReceived, and starts a coroutine that loads two item bundles and then
 * builds the grid one entry at a time. Clicking a claim button stores that entry in selectedItem
 * and sends a request. The reply handler only sets fields; Update later closes the block layer and
 * reports the reward. IsShow and IsShowIcon are static checks that can be called without an open
 * window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LvGiftUI : UIRootControl
{   
    public UIScrollView scrollView;
    public UIGrid grid;
    
    /// <summary>
    /// Entry whose claim button was last pressed; SendReceiveMsg, OnReceived and OnReward all read
    /// it, so it must be set before a request goes out.
    /// </summary>
    private GiftListItemUI selectedItem;
    //是否领取消息
    private bool  isReceivedMsg = false;

    #region GUI

    void Update()
    {
        // OnReceived only raises this flag, and the block layer and reward report are handled here
        // instead; the flag is cleared first so each reply is handled once.
        if (isReceivedMsg)
        {
            isReceivedMsg = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
            // Runs for every reply, whatever its error code, because OnReceived sets the flag in
            // both cases.
            OnReward();
        }
    }

    /// <summary>
    /// TD统计等级礼包：
    /// 30001  铜钱：个数
    /// </summary>
    private void OnReward()
    {
        // Scans the claimed entry's goods for id 30001 and reports only the first match's count to
        // TalkingDataPlug as an online-gift reward; nothing is reported if the entry has no such
        // goods.
        List<PromptGoodsInfoStruct> itemList = selectedItem.itemList;
        for (int i = 0; i < itemList.Count;i++ )
        {
            if (itemList[i].goods_id == 30001)
            {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(itemList[i].goods_num, TalkingDataPlug.Reward.OnLineGift);
                break;
            }
        }
    }
    public void Init()                           
    {
        transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17050);
        transform.FindChild("BG/Hint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17057);
    }

    /// <summary>
    /// 显示等级礼包
    /// </summary>
    /// <param name="param"></param>
    public void Show(object param= null)
    {
        // The as cast yields null for anything that is not a Transform, which leaves the window at
        // the scene root.
        transform.parent = param as Transform;
        // Callback handed to the scale-in animation: closes the block layer and makes the mask
        // fully opaque.
        EventDelegate.Callback evetntDelegate = new EventDelegate.Callback(delegate()
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
            transform.FindChild("Mask").GetComponent<UISprite>().alpha = 1;
        });
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, evetntDelegate, null, UnityHelp.GetFitScreenScale());
        // Assigning with = replaces any earlier handler rather than adding to it.
        NetWorkManager.GetInstance().OnGiftReceive = new NetWorkManager.GC_GIFT_RECEIVE(OnReceived);
        Task task = new Task(LoadGiftListItemUI(), true);

        Init();
    }

    private IEnumerator LoadGiftListItemUI()
    {
        // Each bundle is loaded only if its object is not already cached, and the coroutine waits
        // for each load, so ShowGift starts only after both have finished.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("LvGiftListItemUI"))
        {
            yield return StartCoroutine(
                AssetsManager.LoadAssetBundle("LvGiftListItemUI", "sceneUI/MainUI/LvGiftListItemUI.unity3d", false)
               );
        }

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(
                AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false)
                );
        }

        StartCoroutine(ShowGift());
    }

    /// <summary>
    /// 显示等级礼包列表
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowGift()
    {
        GameObject giftListItemPre = AssetsManager.GetInstance().GetUIObject("LvGiftListItemUI");
        GameObject itemGoodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        // A missing prefab is only logged here.
        if (giftListItemPre == null)
        {
            Debug.Log("LvGiftListItemUI 加载失败");
        }

        // The grid is placed before any entries are added, at the offset GetGridOffset works out
        // from the claim records.
        grid.transform.localPosition = new Vector3(0, GetGridOffset(), 0);

        List<Gift_lv_info> giftList = StandardDataScript.GetInstance().GetLvGiftList();

        for (int i = 0; i < giftList.Count; i++)
        {
            ushort lv = (ushort)giftList[i].team_lv;

            Transform giftListItem = Instantiate(giftListItemPre.transform) as Transform;
            giftListItem.parent = grid.transform;
            giftListItem.localPosition = Vector3.zero;
            giftListItem.localScale = Vector3.one;

            // The collider is switched back on at the end of this iteration, after the reposition
            // request and the wait.
            giftListItem.GetComponent<BoxCollider>().enabled = false;
            giftListItem.GetComponent<GiftListItemUI>().Show(giftList[i].gift_id,(ushort)giftList[i].team_lv, 
                itemGoodsUIPre.transform, this,false,6);
            giftListItem.FindChild("Title").GetComponent<UILabel>().text = string.Format(UnityHelp.GetTipsStringById(17051), lv.ToString()); ;

            // Three cases: a gift above the group level gets a disabled button with no handler; a
            // reached and claimed gift is marked received; a reached, unclaimed gift gets an
            // active button that reports clicks to this window.
            if (lv > RoleManager.getInstance().GetGroupLv())
            {
                giftListItem.GetComponent<GiftListItemUI>().SetReceiveBtnState(false, null); 
            }
            else
            {
                if (RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_LEV, giftList[i].gift_id))
                {
                    giftListItem.GetComponent<GiftListItemUI>().SetReceived();
                }
                else
                {
                    giftListItem.GetComponent<GiftListItemUI>().SetReceiveBtnState(true, this); 
                }
            }

            grid.repositionNow = true;
            // Yields between entries, so the list fills over several frames instead of one.
            yield return new WaitForSeconds(0.0001f);

            giftListItem.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// 是否显示领取等级礼包界面
    /// </summary>
    /// <returns></returns>
    public static bool IsShow()
    {
        // True while any level gift is unclaimed, whatever its level; false for an empty list. The
        // close handler uses it to decide whether to hide the main menu's level-award entry.
        List<Gift_lv_info> giftList = StandardDataScript.GetInstance().GetLvGiftList();
        for (int i = 0; i < giftList.Count; i++)
        {
            if(!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_LEV,giftList[i].gift_id))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsShowIcon()
    {
        // Narrower than IsShow: true only when some unclaimed gift has a team level at or below
        // the group level.
        List<Gift_lv_info> giftList = StandardDataScript.GetInstance().GetLvGiftList();
        for (int i = 0; i < giftList.Count; i++)
        {
            ushort lv = (ushort)giftList[i].team_lv;

            if (!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_LEV, giftList[i].gift_id))
            {
                if (RoleManager.getInstance().GetGroupLv() >= giftList[i].team_lv)
                {
                    return true; 
                }
            }
        }
        return false;
    }

    private float GetGridOffset()
    {
        // Starts at 132 and adds 174 for each claimed gift before the first unclaimed one; if
        // fewer than three gifts remain from that one to the end, it subtracts 174 per remaining
        // gift. Example with five gifts: first unclaimed at index 1 gives 132 + 174 = 306, with
        // four left; at index 3 it gives 132 + 522 = 654, then two left make 654 - 348 = 306. If
        // all gifts are claimed, it returns 132.
        float offset = 120 + 12;
        List<Gift_lv_info> giftList = StandardDataScript.GetInstance().GetLvGiftList();

        for (int i = 0; i < giftList.Count; i++)
        {
            if (!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_LEV, giftList[i].gift_id))
            { 
                int t = giftList.Count - i;
                if (t < 3)
                { 
                    return (offset - 174 * t); 
                }
                else
                {
                    return offset;
                }
            }

            offset += 174; 
        }
        return (120 + 12);
    }
    #endregion

    #region 外部操作
    #endregion

    #region 内部操作
    #endregion

    #region 响应事件
    /// <summary>
    /// The parameter named gameObject is the clicked control and hides the component's own
    /// property, which is why base.gameObject is used for this window.
    /// </summary>
    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":
                // When no level gift is left unclaimed, the level-award entry in the main window's
                // menu is hidden before closing.
                if (!IsShow())
                {
                    NGUITools.GetRoot(base.gameObject).transform.FindChild(
                        "MainWindowUI/MainInform/Menu_LevelAward").gameObject.SetActive(false);
                }
                UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.LvGiftUI);
                // Hiden runs after the close animation and destroys the window.
                UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, new EventDelegate.Callback(Hiden), null, UnityHelp.GetFitScreenScale());
                break;
            case "Btn_Receive":
                GuideDataManager.GetInstance().ClickTriggerNextGuide();
                // The clicked control carries the GiftListItemUI of the entry being claimed; the
                // guide step advances before the request is sent.
                selectedItem = gameObject.GetComponent<GiftListItemUI>();
                //发送领取信息至服务器
                SendReceiveMsg();
                break;
         
        }
    }
    private void Hiden()
    {
        this.gameObject.SetActive(false);
        // Unloads three atlases by name before destroying the window.
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("FirstRechargeGiftUIAtlas");
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("GiftPackageSmall");
        AssetsManager.GetInstance().UnloadUIAtlasbyUIName("GiftPackageLarge");
        Destroy(base.gameObject);
    }

    #region 消息处理

    /// <summary>
    /// 发送领取等级礼包的消息至服务器
    /// </summary>
    private void SendReceiveMsg()
    {
        // The gift type is written as a short at index 0, then giftTypeId is copied starting at
        // index 1, replacing the type's second byte. BitConverter uses the machine's byte order,
        // and CopyTo throws if the id's bytes do not fit in the remaining two.
        byte[] buffer = new byte[3];
        int offset = 0;
        BitConverter.GetBytes((short)GIFTTYPE.GIFTTYPE_LEV).CopyTo(buffer, offset);
        offset += 1;
        BitConverter.GetBytes(selectedItem.giftTypeId).CopyTo(buffer, offset);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, buffer);
        Debug.Log("发送领取等级礼包的消息至服务器");
        // Opens a block layer over the UI root; Update closes it once the reply has been handled.
        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(base.gameObject).transform, string.Empty, 1, 100);   
    }

    public void OnReceived(byte[] buffer)
    {
        int offset = 0;
        // The reply starts with a four-byte error code; zero means success.
        uint error_code = BitConverter.ToUInt32(buffer, offset);
        if (error_code == 0)
        {
            // On success the entry is flagged received, and a record with bReceive 1 and this
            // entry's giftId is appended to the role's gift info list.
            selectedItem.isReceived = true;

            GC_GIFT_INFO newInfo = new GC_GIFT_INFO();

            newInfo.bReceive = 1;
            newInfo.bType = (uint)GIFTTYPE.GIFTTYPE_LEV;
            newInfo.GiftID = selectedItem.giftId;

            RoleManager.getInstance().m_GiftInfoList.Add(newInfo); 
        }
        // Set on every reply, so Update closes the block layer even after an error.
        isReceivedMsg = true;
    }
    #endregion
    #endregion
}
