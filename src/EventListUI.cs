/*
 * Runs the event list panel: a friend tab and a system tab, each filled from EventManager's lists
 * into a CommonList of reusable rows. Show builds the panel, loads the row and message-box bundles
 * in a coroutine and may request the friend list. Requests go out through EventManager, and
 * replies come back only as flags that Update polls each frame, clears and acts on.
 * AddGridListItem copies a list into CommonList with SetItem drawing each row and OnClickItem
 * sending that row's request. A block layer is opened before each request and closed by Update
 * when EventManager reports a received message.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class EventListUI : UIRootControl
{
    /// <summary>
    /// Found once in Awake on the _SceneManager object; used for opening and closing the block
    /// layer.
    /// </summary>
    DataManager _dataManager;
    public GameObject BtnFriend;
    public GameObject BtnSystem;
    public GameObject FriendNewFlag;
    public GameObject SystemNewFlag;

    /// <summary>
    /// The tab last filled by AddGridListItem; SetItem reads it to choose how rows are drawn and
    /// which tab button to disable.
    /// </summary>
    private EVENT_TYPE ListType;
    /// <summary>
    /// Set only at the end of LoadPrefabRes; list and marker flags in Update wait on it.
    /// </summary>
    private bool isLoadPrefabsFinished;
    /// <summary>
    /// Looked up in Init, so Init must run before LoadPrefabRes or any list is filled.
    /// </summary>
    private CommonList commonList;

	// Use this for initialization
	void Awake () {
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>(); 
	}

    /// <summary>
    /// Row callback given to CommonList.Init: data is cast to EVENT_INFO, so the list must hold
    /// only events.
    /// </summary>
    private void SetItem(Transform item, object data)
    {
        EVENT_INFO eventItemInfo = (EVENT_INFO)data;
        switch(ListType)
        {
            case EVENT_TYPE.FRIEND_EVENT:
                CommonListItemUI.Custom_Pattern friend_pattern =
                    new CommonListItemUI.Custom_Pattern()
                    {
                        button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL,
                    };
                item.GetComponent<CommonListItemUI>().ShowEvent(eventItemInfo, friend_pattern, commonList, false);
                // Disabling the shown tab's button stops it from being clicked to resend the same
                // list request; this is repeated for every row drawn.
                BtnFriend.gameObject.GetComponent<BoxCollider>().enabled = false;
                BtnSystem.gameObject.GetComponent<BoxCollider>().enabled = true;
                break;
            case EVENT_TYPE.SYSTEM_ENENT:
                CommonListItemUI.Custom_Pattern system_pattern =
                    new CommonListItemUI.Custom_Pattern()
                    {
                       button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL,
                    };
                item.GetComponent<CommonListItemUI>().ShowEvent(eventItemInfo, system_pattern, commonList, false);
                BtnFriend.gameObject.GetComponent<BoxCollider>().enabled = true;
                BtnSystem.gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
        }
        item.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().SetContainerObj(null);
    }

    /// <summary>
    /// Click callback for a row. The event is read from the row's CommonListItemUI, not from data,
    /// and only the "Normal_Btn" name is handled.
    /// </summary>
    private void OnClickItem(Transform item, object data, string btnName)
    {
        EVENT_INFO eventItemInfo = item.GetComponent<CommonListItemUI>().eventInfo;
        EVENT_STATE eventState = item.GetComponent<CommonListItemUI>().eventInfo.eventState;
        // Treated, accepted and declined states fall through the switch, so their rows ignore
        // clicks.
        switch (eventItemInfo.eventState)
        {
            case EVENT_STATE.FRIEND_APPLY_UNTREATED://好友申请未读
                if(btnName == "Normal_Btn") {
                    // The block layer goes up before each request and stays until Update sees
                    // isReceivedMsg and closes it.
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    EventManager.GetInstance().SendRequestEventViewInfoPack(eventItemInfo.eventId);
                    Debug.Log("点击了好友申请未读状态事件查看按钮");
                }
                
                break;
            case EVENT_STATE.FRIEND_REQUEST_UNTREATED://好友请求未读
                if(btnName == "Normal_Btn") {
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    // Requests and encouragements are dealt with at once with result 1 and
                    // feedback sends 2; the other handled states ask for view info first.
                    EventManager.GetInstance().SendEventDealResultPack(eventItemInfo.eventId, 1);
                    Debug.Log("点击了好友请求未读状态事件确定按钮");
                }
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_UNTREATED://好友鼓励未读
                if (btnName == "Normal_Btn")
                {
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    EventManager.GetInstance().SendEventDealResultPack(eventItemInfo.eventId, 1);
                    Debug.Log("点击了好友鼓励未读状态事件接受按钮");
                }
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_FEEDBACK://好友鼓励反馈
                if(btnName == "Normal_Btn") {
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    EventManager.GetInstance().SendEventDealResultPack(eventItemInfo.eventId, 2);
                    Debug.Log("点击了好友鼓励未读状态事件戳回去按钮");
                }
                break;
            case EVENT_STATE.FRIEND_CHALLENGE_UNTREATED://好友挑战未处理
                if(btnName == "Normal_Btn") {
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    // A challenge asks for its view info; when that reply's flag arrives, Update
                    // sends deal result 1 for it.
                    EventManager.GetInstance().SendRequestEventViewInfoPack(eventItemInfo.eventId);
                    Debug.Log("点击了好友挑战未处理状态事件确定按钮");
                }
                break;
            case EVENT_STATE.FRIEND_MESSAGE_UNTREATED://好友小纸条未读
                if(btnName == "Normal_Btn") {
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    EventManager.GetInstance().SendRequestEventViewInfoPack(eventItemInfo.eventId);
                    Debug.Log("点击了好友小纸条未读状态事件阅读按钮");
                }
                break;
            case EVENT_STATE.SYSYTEM_REWARD_UNTREATED://系统奖励未接受
                if(btnName == "Normal_Btn") {
                    _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                    EventManager.GetInstance().SendRequestEventViewInfoPack(eventItemInfo.eventId);
                    Debug.Log("点击了系统奖励未接受状态事件按钮");
                }  
                break;
        }
    }

    public void Init()
    {
        transform.Find("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(20000);
        transform.Find("Btn_Group/Btn_Friend/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(20001);
        transform.Find("Btn_Group/Btn_System/Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(20002);
        commonList = transform.FindChild("Windows_Bg/ScrollView").GetComponent<CommonList>();
    }

    /// <summary>
    /// Each branch checks a flag that EventManager or FriendManager sets on a reply and clears it
    /// before acting, so each reply is handled once even though Update runs every frame.
    /// </summary>
    void Update()
    {
        // Left set while prefabs are loading, so the markers are updated on the first frame after
        // LoadPrefabRes finishes.
        if (EventManager.GetInstance().getNewEventPrompt && isLoadPrefabsFinished)
        {
            EventManager.GetInstance().getNewEventPrompt = false;
            transform.FindChild("Btn_Group/Btn_Friend/Sp_Friend_NewFlag").gameObject.SetActive(EventManager.GetInstance().hasNewFriendEvent);
            transform.FindChild("Btn_Group/Btn_System/Sp_System_NewFlag").gameObject.SetActive(EventManager.GetInstance().hasNewSystemEvent);
        }
        // Any reply raises isReceivedMsg; a nonzero errorId is shown then reset to 0 so it is not
        // shown again, and the block layer is closed either way.
        if(EventManager.GetInstance().isReceivedMsg) {
            EventManager.GetInstance().isReceivedMsg = false;
            ///告诉玩家是哪个协议错误了
            if (EventManager.GetInstance().errorId != 0)
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)EventManager.GetInstance().errorId, null, NGUITools.GetRoot(gameObject).transform);
                EventManager.GetInstance().errorId = 0;
            }
            _dataManager.CloseBlocklayer();
        }
        // The lists wait for the row prefab as the markers do: a reply that comes before its bundle
        // has loaded is shown once it has.
        if(EventManager.GetInstance().getFriendEventList && isLoadPrefabsFinished) {
            EventManager.GetInstance().getFriendEventList = false;
            AddGridListItem(EVENT_TYPE.FRIEND_EVENT);
        }
        if(FriendManager.GetInstance().getSendMessageToFriend) {
            FriendManager.GetInstance().getSendMessageToFriend = false;
            UnityHelp.ShowNoteUIByErrorID(this, 10022, null, transform);
            _dataManager.CloseBlocklayer();
        }
        if(EventManager.GetInstance().getSystemEventList && isLoadPrefabsFinished) {
            EventManager.GetInstance().getSystemEventList = false;
            AddGridListItem(EVENT_TYPE.SYSTEM_ENENT);
        }
        // The deal result updates only the row currently selected, through
        // ReSetEventListItemInfo's id check.
        if(EventManager.GetInstance().getEventDealResult) {
            EventManager.GetInstance().getEventDealResult = false;
            ReSetEventListItemInfo(EventManager.GetInstance().dealEventItem);
        }
        if(EventManager.GetInstance().getEventFriendApplyInfo) {
            GameObject friendMessageBoxPre = AssetsManager.GetInstance().GetUIObject("FriendMessageBox", string.Empty);
            EventManager.GetInstance().getEventFriendApplyInfo = false;
            // The box is cloned under the UI root at the origin with unit scale; the
            // FriendMessageBox bundle is one that LoadPrefabRes loads.
            Transform friendMessageBox = (GameObject.Instantiate(friendMessageBoxPre.transform) as Transform);
            friendMessageBox.parent = NGUITools.GetRoot(gameObject).transform;
            friendMessageBox.localPosition = new Vector3(-0f, 0f, 0f);
            friendMessageBox.localScale = new Vector3(1f, 1f, 1f);
            friendMessageBox.GetComponent<FriendMessageBoxUI>().ShowWithFriendApplyEventModel(EventManager.GetInstance().dealEventId);
        }
        if (EventManager.GetInstance().getEventFriendMessageInfo)
        {
            GameObject friendMessageBoxPre = AssetsManager.GetInstance().GetUIObject("FriendMessageBox", string.Empty);
            EventManager.GetInstance().getEventFriendMessageInfo = false;
            Transform friendMessageBox = (GameObject.Instantiate(friendMessageBoxPre.transform) as Transform);
            friendMessageBox.parent = NGUITools.GetRoot(gameObject).transform;
            friendMessageBox.localPosition = new Vector3(-0f, 0f, 0f);
            friendMessageBox.localScale = new Vector3(1f, 1f, 1f);
            friendMessageBox.GetComponent<FriendMessageBoxUI>().ShowWithReadOnlyEventModel(EventManager.GetInstance().dealEventId);
        }
        if (EventManager.GetInstance().getEventChallengeMessageInfo)
        {
            EventManager.GetInstance().getEventChallengeMessageInfo = false;
            // A challenge's view info opens no dialog; receiving it sends deal result 1 for the
            // same event straight away.
            EventManager.GetInstance().SendEventDealResultPack(EventManager.GetInstance().dealEventId,1);
        }
        if(EventManager.GetInstance().getSystemMessageInfo) {
            EventManager.GetInstance().getSystemMessageInfo = false;
            GameObject friendMessageBoxPre = AssetsManager.GetInstance().GetUIObject("FriendMessageBox", string.Empty);
            EventManager.GetInstance().getEventFriendMessageInfo = false;
            ShowSystemMsg(EventManager.GetInstance().dealEventId);
        }
    }

    /// <summary>
    /// Opens the panel. Init runs before the coroutine because LoadPrefabRes uses commonList, and
    /// Hide is subscribed to the page manager's hide event so this panel closes with the other
    /// pages.
    /// </summary>
    public void Show(System.Object param = null)
    {
        gameObject.SetActive(true);
        Init();
        StartCoroutine(LoadPrefabRes());
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;
        transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14068);
        // Only the friend list is requested on open, and only when the manager reports new friend
        // events; otherwise the list stays empty until a tab is clicked.
        if(EventManager.GetInstance().hasNewFriendEvent) {
            _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
            EventManager.GetInstance().SendRequestEventListPack(EVENT_TYPE.FRIEND_EVENT);
        }
    }

    /// <summary>
    /// Unsubscribes before destroying so the page manager's event does not call Hide on a destroyed
    /// panel.
    /// </summary>
    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Each bundle is loaded only if absent, and each yield waits for that load to finish before
    /// going on.
    /// </summary>
    private IEnumerator LoadPrefabRes() {
        if(!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d", false));
        }
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("FriendMessageBox"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("FriendMessageBox", "sceneUI/MainUI/FriendMessageBox.unity3d", false));
        }
        // A single hidden row named "Item" is placed under the list; the name is what this check
        // looks for, so it is created at most once per list.
        if(commonList.transform.FindChild("Item") == null) {
            GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
            if(listItemPre == null) {
                Debug.Log("CommonListItemUI 加载失败");
            }
            Transform listItem = (GameObject.Instantiate(listItemPre.transform) as Transform);
            listItem.name = "Item";
            listItem.parent = commonList.transform;
            listItem.localPosition = Vector3.zero;
            listItem.localScale = Vector3.one;
            listItem.gameObject.SetActive(false);
        }
        // Set last, after both bundles and the template row exist, which releases the waiting
        // branches in Update.
        isLoadPrefabsFinished = true;
    }

    /// <summary>
    /// Tab and message-box buttons. Each tab click raises the block layer, swaps the two tab
    /// sprites, sends the list request and clears the rows; the rows come back through
    /// AddGridListItem when Update sees the list flag.
    /// </summary>
    public override void ButtonClick(string btnName)
    {
        switch(btnName)
        {
            case "Btn_Friend":
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                BtnFriend.GetComponent <UISprite>().spriteName = "btn_Normal_06";
                BtnSystem.GetComponent<UISprite>().spriteName = "btn_Normal_07";
                EventManager.GetInstance().SendRequestEventListPack(EVENT_TYPE.FRIEND_EVENT);
                commonList.Clear();
                break;
            case "Btn_System":
                _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1f, 100);
                BtnSystem.GetComponent<UISprite>().spriteName = "btn_Normal_06";
                BtnFriend.GetComponent<UISprite>().spriteName = "btn_Normal_07";
                EventManager.GetInstance().SendRequestEventListPack(EVENT_TYPE.SYSTEM_ENENT);
                BtnFriend.gameObject.GetComponent<BoxCollider>().enabled = true;
                BtnSystem.gameObject.GetComponent<BoxCollider>().enabled = false;
                commonList.Clear();
                break;
            // Closing and OK both mark the selected row's event as an accepted system reward and
            // redraw it locally, without sending anything, then hide the box.
            case "Btn_Sp_Close":
            case "Btn_Sp_OK":
                EVENT_INFO eventInfo = commonList.curItem.GetComponent<CommonListItemUI>().eventInfo;
                eventInfo.eventState = EVENT_STATE.SYSYTEM_REWARD_ACCEPTED;
                ReSetEventListItemInfo(eventInfo);
                transform.FindChild("Windows_Bg/EventMessageBox").gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Fills the rows for one tab from EventManager's list, then hands CommonList the two
    /// callbacks; clicks on the rows come back to OnClickItem.
    /// </summary>
    public void AddGridListItem(EVENT_TYPE listType) {
        ListType = listType;
        // A list that comes again (after an event is deleted) replaces the rows shown.
        commonList.Clear();
        GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI", string.Empty);
        switch(ListType) {
            case EVENT_TYPE.FRIEND_EVENT:
                // If the row prefab is missing or the list is empty, a note is shown instead and
                // the list stays cleared.
                if (listItemPre!= null && EventManager.GetInstance().FriendEventList.Count > 0) {
                    // Walks the list backwards: with three events, indices 2, 1, then 0 are added,
                    // so the manager's last event is added first.
                    for(int i = EventManager.GetInstance().FriendEventList.Count - 1; i >= 0; i--) {
                        commonList.AddData(EventManager.GetInstance().FriendEventList[i]);
                    }
                    transform.FindChild("Windows_Bg/ScrollView").GetComponent<UIScrollView>().ResetPosition();
                }else
                {
                    UnityHelp.ShowNoteUIByMsg(this,UnityHelp.GetTipsStringById(2178), null, 2f, true, false);
                }
                BtnFriend.gameObject.GetComponent<BoxCollider>().enabled = false;
                BtnSystem.gameObject.GetComponent<BoxCollider>().enabled = true;
                break;
            case EVENT_TYPE.SYSTEM_ENENT:
                if (listItemPre != null && EventManager.GetInstance().SystemEventList.Count > 0)
                {
                    for (int j = EventManager.GetInstance().SystemEventList.Count - 1; j >= 0; j--)
                    {
                        commonList.AddData(EventManager.GetInstance().SystemEventList[j]);
                    }
                    transform.FindChild("Windows_Bg/ScrollView").GetComponent<UIScrollView>().ResetPosition();
                }else
                {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(2177), null, 2f, true, false);
                }
                BtnFriend.gameObject.GetComponent<BoxCollider>().enabled = true;
                BtnSystem.gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
        }
        // The callbacks are registered on every fill, after ListType is set, which SetItem reads
        // when a row is drawn.
        commonList.Init(SetItem, OnClickItem, 0);
    }

    /// <summary>
    /// Redraws the selected row with a changed event, but only when its id matches that row's
    /// event; a result for any other event is dropped. curData is replaced too so the list's stored
    /// data follows the row.
    /// </summary>
    private void ReSetEventListItemInfo(EVENT_INFO eventInfo) {
        if(eventInfo.eventId == commonList.curItem.GetComponent<CommonListItemUI>().eventInfo.eventId) {
            CommonListItemUI.Custom_Pattern system_pattern = new CommonListItemUI.Custom_Pattern();
            system_pattern.button_type |= CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL;
            commonList.curItem.GetComponent<CommonListItemUI>().ShowEvent(eventInfo, system_pattern, commonList, true);
            commonList.curItem.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().SetContainerObj(null);
            commonList.curData = eventInfo;
        }
    }

    /// <summary>
    /// Fills and opens the panel's own message box for a system event, using the view info
    /// EventManager has stored for that id.
    /// </summary>
    private void ShowSystemMsg(uint eventId) {
        EVENT_VIEW_INFO eventViewInfo = EventManager.GetInstance().GetEventViewInfoById(eventId);
        Transform eventMessageBox = transform.FindChild("Windows_Bg/EventMessageBox");
        eventMessageBox.gameObject.SetActive(true);
        eventMessageBox.FindChild("Btn_Msg_OK/Btn_Sp_OK/Lb_OK").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11000);
        eventMessageBox.FindChild("MessageTextBox/ScrollView/Lb_Message").GetComponent<UILabel>().text = eventViewInfo.eventMessage;
        eventMessageBox.FindChild("MessageTextBox/ScrollView").GetComponent<UIScrollView>().ResetPosition();
        eventMessageBox.FindChild("Lb_title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2179);
    }
}
