/*
 * Lists the online gifts of one operation event, given as a uint event id in Show, and lets the
 * player claim the gifts that are unlocked. Entries whose position is below the server's
 * total_times count are claimable unless RoleManager reports them claimed; later entries are shown
 * disabled. A claim sends a request and opens a block layer. OnReceived records the gift in
 * RoleManager on success and raises isReceivedMsg, and Update then closes the block layer and
 * reports the reward.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DataTable;

public class OnlineGiftUI : UIRootControl
{
    GiftListItemUI selectedItem;

    private bool isReceivedMsg;

    UIGrid grid = null;

    #region Show

    private uint eventID;

    /// <summary>
    /// The network callback only raises the flag; the block layer and the analytics report are
    /// handled here, once per reply.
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

    public void Show(object param = null)
    {
        transform.FindChild("MainUI/Top/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17060);
        transform.FindChild("MainUI/Top/Hint").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(17061);

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale());
        // This is an assignment, so it replaces whichever handler was bound before, such as
        // another gift window's.
        NetWorkManager.GetInstance().OnGiftReceive = OnReceived;

        grid = transform.FindChild("MainUI/ScrollView/Grid").GetComponent<UIGrid>();

        // param must be a boxed uint; unboxing null or another type throws here, before the list
        // is loaded.
        eventID = (uint)param;

        UnityHelp.PlayWindowScaleInAniamtion(gameObject, null, null, UnityHelp.GetFitScreenScale());

        new Task(LoadGiftListItemUI(), true);
    }

    IEnumerator LoadGiftListItemUI()
    {
        // The gift rows need the ItemGoodsUI prefab, so ShowGift waits until its bundle is loaded.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
            yield return this.StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));

        ShowGift();
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Btn_Receive":
                selectedItem = gameObject.GetComponent<GiftListItemUI>();
                SendReceiveMsg();
                break;

            case "Mask_t":
            case "Btn_Close":
                UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, () =>
                {
                    base.gameObject.SetActive(false);
                    AssetsManager.GetInstance().UnloadUIAtlasbyUIName("OnlineGiftUIAtlas");
                    GameObject.Destroy(base.gameObject);
                }, null, UnityHelp.GetFitScreenScale());
                break;
        }
    }

    void ShowGift()
    {
        operation_event_info activityInfo = StandardDataScript.GetInstance().GetOperationEventInfoById(eventID);
        GC_Activity_Operation activityOperationInfo = ActivityCenterDataManager.GetInstance().GetActivityOperationInfoByActivityID(eventID);

        Transform giftListItem = transform.FindChild("MainUI/ScrollView/Grid/Item");
        GameObject itemGoodsUIPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, GetGridOffset(), 0);

        // The rows come from the table entries for the event's event_id; the row title numbers
        // them from 1 in list order.
        List<gift_event_info> list = StandardDataScript.GetInstance().GetGiftEventInfoByEventId(activityInfo.event_id);
        for (int i = 0; i < list.Count; i++)
        {
            Transform item = Instantiate(giftListItem) as Transform;
            item.parent = grid.transform;
            item.localPosition = Vector3.zero;
            item.localScale = Vector3.one;
            item.GetComponent<GiftListItemUI>().Show(list[i].gift_id, (ushort)list[i].index, itemGoodsUIPre.transform, this);
            item.Find("Title").GetComponent<UILabel>().text = string.Format(UnityHelp.GetTipsStringById(17059), (i + 1));

            // The first total_times rows are unlocked. For example, with 7 gifts and total_times
            // 3, rows 4 to 7 get a disabled button whatever their claimed state.
            if (i < activityOperationInfo.total_times)
            {
                if (RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_DAYLIY_LOGIN, list[i].index))
                {
                    item.GetComponent<GiftListItemUI>().SetReceived();
                }
                else
                {
                    item.GetComponent<GiftListItemUI>().SetReceiveBtnState(true, this);
                }
            }
            else
            {
                item.GetComponent<GiftListItemUI>().SetReceiveBtnState(false, null);
            }

            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Returns the grid's y so the first unlocked, unclaimed row is in view. It starts at 315, adds
    /// 175 per skipped row and backs off 175 per row when fewer than 3 remain. Locked rows are
    /// skipped too, so with 7 gifts, total_times 3 and the first 3 claimed, no row qualifies and
    /// the result is 315.
    /// </summary>
    private float GetGridOffset()
    {
        float localPosition = 315;

        operation_event_info activityInfo = StandardDataScript.GetInstance().GetOperationEventInfoById(eventID);
        List<gift_event_info> list = StandardDataScript.GetInstance().GetGiftEventInfoByEventId(activityInfo.event_id);
        GC_Activity_Operation activityOperationInfo = ActivityCenterDataManager.GetInstance().GetActivityOperationInfoByActivityID(eventID);
        for (int i = 0; i < list.Count; i++)
        {
            if (i < activityOperationInfo.total_times)
            {
                if (!RoleManager.getInstance().IsReceived(GIFTTYPE.GIFTTYPE_DAYLIY_LOGIN, list[i].index))
                {
                    int remainTemp = list.Count - i;
                    if (remainTemp < 3)
                    {
                        return localPosition - 175 * remainTemp;
                    }
                    return localPosition;
                }
            }
            localPosition += 175;
        }
        return 315;
    }
    #endregion

    #region Send && Receive Msg

    private void SendReceiveMsg()
    {
        //发送领取联网礼包的消息
        byte[] byteData = new byte[3];
        int offset = 0;
        // The payload is 3 bytes. The gift type is written from offset 0, then the id is copied
        // from offset 1, so where the two overlap the id's bytes win.
        BitConverter.GetBytes((short)PlayerGetGiftType.PGT_ONLINEGIFT).CopyTo(byteData, offset);
        offset++;
        BitConverter.GetBytes(selectedItem.giftTypeId).CopyTo(byteData, offset);

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GIFT_RECEIVE_P, byteData);
        Debug.Log("发送领取上线礼包的消息至服务器");

        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, "", 1f, 100);
    }

    /// <summary>
    /// On success (0), the gift is added to RoleManager's list under giftTypeId, with the received
    /// flag set. The flag is raised in every case so that Update closes the block layer.
    /// </summary>
    public void OnReceived(byte[] buffer)
    {
        int offset = 0;
        uint result = BitConverter.ToUInt32(buffer, offset);
        if (result == 0)
        {
            selectedItem.isReceived = true;
            GC_GIFT_INFO _GiftInfo = new GC_GIFT_INFO();
            _GiftInfo.bReceive = (uint)1;
            _GiftInfo.bType = (uint)PlayerGetGiftType.PGT_ONLINEGIFT;
            _GiftInfo.GiftID = selectedItem.giftTypeId;
            RoleManager.getInstance().m_GiftInfoList.Add(_GiftInfo);
        }
        isReceivedMsg = true;
    }

    /// <summary>
    /// Only the first goods entry with id 30001 in the claimed gift's list is reported.
    /// </summary>
    void OnReward()
    {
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
