/*
 * Shows the server-opening gifts, each unlocked by a count of login days, and handles claiming
 * them. Show reparents the window under the passed Transform, binds the gift reply handler and
 * starts loading two asset bundles, after which ShowGift builds a row per table entry. A claim
 * sends a request and opens a block layer. OnReceived records the gift in RoleManager and asks the
 * main window to refresh its icons, and Update closes the block layer and reports the reward.
 * IsShow and IsShowIcon are static, so other code can check for unclaimed gifts without opening
 * this window.
 */
using UnityEngine;
using System.Collections;
using DataTable;
using System;
using System.Collections.Generic;

public class ServerGiftUI : UIRootControl
{
    GameObject m_Title;
    public UIGrid grid;
    GiftListItemUI selectedItem;

    private bool isReceivedMsg;

    public void Show(object param = null)
    {
        // The as cast yields null for a param that is not a Transform, which leaves the window at
        // the scene root.
        transform.parent = param as Transform;

        // Runs after the scale-in animation finishes: it closes the block layer and makes the mask
        // fully opaque.
        EventDelegate.Callback callback = delegate()
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
            transform.Find("Mask").GetComponent<UISprite>().alpha = 1.0f;
        };

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, callback, null, UnityHelp.GetFitScreenScale());
        NetWorkManager.GetInstance().OnGiftReceive = OnReceived;

        m_Title = transform.Find("BG").gameObject;
        m_Title.transform.Find("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12032);
        string tempPromptMsg = UnityHelp.GetTipsStringById(12035);

        // The tip text is cleaned with RemoveZero, and 7 is its only format argument.
        m_Title.transform.Find("BigGiftHint/Label").GetComponent<UILabel>().text = string.Format(PublicFunction.GetInstance().RemoveZero(tempPromptMsg), 7);
        StartCoroutine(LoadGiftListItemUI());
    }

    /// <summary>
    /// The reply callback only raises the flag; closing the block layer and reporting the reward
    /// happen here, once per reply.
    /// </summary>
    void Update()
    {
        if (isReceivedMsg)
        {
            isReceivedMsg = false;
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();
            OnReward();
        }
    }

    IEnumerator LoadGiftListItemUI()
    {
        // The bundles are loaded one after the other; ShowGift starts only after both are cached.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ServerGiftListItemUI"))
            yield return this.StartCoroutine(AssetsManager.LoadAssetBundle("ServerGiftListItemUI", "sceneUI/MainUI/ServerGiftListItemUI.unity3d"));

        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
            yield return this.StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        StartCoroutine(ShowGift());
    }

    IEnumerator ShowGift()
    {
        GameObject giftListItemPre = AssetsManager.GetInstance().GetUIObject("ServerGiftListItemUI");
        // A missing prefab is only logged, and the loop below still instantiates from it.
        if (giftListItemPre == null)
        {
            Debug.Log("ServerGiftListItemUI 加载失败");
        }
        GameObject itemGoodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        if (itemGoodsUIPre == null)
        {
            Debug.Log("ItemGoodsUI 加载失败");
        }


        grid.transform.localPosition = new Vector3(0, GetGridOffset(), 0);
        List<Gift_Server_info> giftList = StandardDataScript.GetInstance().GetServerGiftList();
        for (int i = 0; i < giftList.Count; i++)
        {
            Transform giftListItem = Instantiate(giftListItemPre.transform) as Transform;
            giftListItem.parent = grid.transform;
            giftListItem.localPosition = Vector3.zero;
            giftListItem.localScale = Vector3.one;
            giftListItem.GetComponent<GiftListItemUI>().Show(giftList[i].gift_id, (ushort)giftList[i].continue_login_day, itemGoodsUIPre.transform, this);
            string tempPromptMsg = UnityHelp.GetTipsStringById(12031);
            giftListItem.GetComponent<GiftListItemUI>().lb_Text.text = string.Format(PublicFunction.GetInstance().RemoveZero(tempPromptMsg), (i + 1));
            giftListItem.Find("Btn_Receive/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
            // A claimed gift is marked received. An unclaimed gift gets an enabled button only
            // when the player's total login count has reached its continue_login_day; for example,
            // with 3 logins, a gift requiring 5 days stays disabled.
            if (RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_OPEN, giftList[i].gift_id))
            {
                giftListItem.GetComponent<GiftListItemUI>().SetReceived();
            }
            else
            {
                if (giftList[i].continue_login_day > RoleManager.getInstance().GetTotalLoginNum())
                {
                    giftListItem.GetComponent<GiftListItemUI>().SetReceiveBtnState(false, this);
                }
                else
                {
                    giftListItem.GetComponent<GiftListItemUI>().SetReceiveBtnState(true, this);
                }
            }
            grid.repositionNow = true;
            // Yields after each row, so the list fills in over several frames.
            yield return new WaitForSeconds(0.0001f);
        }
    }
    /// <summary>
    /// 开服礼包标示
    /// </summary>
    /// <returns></returns>
    public static bool IsShow()
    {
        // Returns true while any gift in the table is unclaimed, whether or not it is unlocked
        // yet; an empty table gives false.
        List<Gift_Server_info> list = StandardDataScript.GetInstance().GetServerGiftList();
        for (int i = 0; i < list.Count; i++)
        {
            if (!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_OPEN, list[i].gift_id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 主界面图标是否需要显示
    /// </summary>
    /// <returns></returns>
    public static bool IsShowIcon()
    {
        // Stricter than IsShow: a gift counts only when it is unclaimed and its login-day
        // requirement is already met.
        List<Gift_Server_info> list = StandardDataScript.GetInstance().GetServerGiftList();
        for (int i = 0; i < list.Count; i++)
        {
            if (!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_OPEN, list[i].gift_id))
            {

                if (RoleManager.getInstance().GetTotalLoginNum() >= list[i].continue_login_day)
                {
                    return true;
                }

            }
        }
        return false;
    }

    /// <summary>
    /// 距离父物体的距离
    /// </summary>
    /// <returns></returns>
    private float GetGridOffset()
    {
        float localPosition = 130;

        List<Gift_Server_info> list = StandardDataScript.GetInstance().GetServerGiftList();
        for (int i = 0; i < list.Count; i++)
        {
            if (!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_OPEN, list[i].gift_id))
            {
                int remainTemp = list.Count - i;
                if (remainTemp < 3)
                {
                    return localPosition - 165 * remainTemp;
                }
                return localPosition;
            }
            localPosition += 165;
        }
        return 130;
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Mask":
            case "Btn_Close":
                // Once no gift is left unclaimed, the server-award button in the main window is
                // hidden before this window closes.
                if (!IsShow())
                {
                    NGUITools.GetRoot(base.gameObject).transform.FindChild("MainWindowUI/MainInform/Menu_ServerAward").gameObject.SetActive(false);
                }
                UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, () =>
                {
                    base.gameObject.SetActive(false);
                    // Both gift atlases are unloaded only after the scale-out animation, just
                    // before the window is destroyed.
                    AssetsManager.GetInstance().UnloadUIAtlasbyUIName("GiftPackageSmall");
                    AssetsManager.GetInstance().UnloadUIAtlasbyUIName("GiftPackageLarge");
                    GameObject.Destroy(base.gameObject);
                }, null, UnityHelp.GetFitScreenScale());
                break;

            case "Btn_Receive":
                selectedItem = gameObject.GetComponent<GiftListItemUI>();
                SendReceiveMsg();
                break;
        }
    }

    #region Send && Receive Msg

    private void SendReceiveMsg()
    {
        //发送领取开服礼包的消息
        byte[] byteData = new byte[3];
        int offset = 0;
        // The layout is the same as the online gift request: a 3-byte payload with the id copied
        // from offset 1 after the type, so overlapping bytes take the id's value.
        BitConverter.GetBytes((short)PlayerGetGiftType.PGT_OPEN).CopyTo(byteData, offset);
        offset++;
        BitConverter.GetBytes(selectedItem.giftTypeId).CopyTo(byteData, offset);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, byteData);
        Debug.Log("发送领取开服礼包的消息至服务器");

        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, "", 1f, 100);
    }

    public void OnReceived(byte[] buffer)
    {
        int offset = 0;
        uint result = BitConverter.ToUInt32(buffer, offset);

        // On success, the gift is recorded under giftId so that IsReceived sees it claimed, and
        // isUpdateMainButtonIconNow asks the main window to refresh its icons. The flag below is
        // raised in every case so that Update closes the block layer.
        if (result == 0)
        {
            selectedItem.isReceived = true;

            #region 领取成功后，先把领过的礼包添加到集合中
            GC_GIFT_INFO _GiftInfo = new GC_GIFT_INFO();
            _GiftInfo.bReceive = (uint)1;
            _GiftInfo.bType = (uint)PlayerGetGiftType.PGT_OPEN;
            _GiftInfo.GiftID = selectedItem.giftId;
            RoleManager.getInstance().m_GiftInfoList.Add(_GiftInfo);
            #endregion

            MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
        }

        isReceivedMsg = true;
    }

    void OnReward()
    {
        // The first goods entry with id 30001 is reported, using the same reward category as the
        // online gift window.
        List<PromptGoodsInfoStruct> list = selectedItem.itemList;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].goods_id == 30001)
            {
                GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(list[i].goods_num, TalkingDataPlug.Reward.OnLineGift);
                break;
            }
        }
    }

    #endregion

}
