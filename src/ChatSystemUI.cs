/*
 * Drives the chat window. Show picks a channel and calls InitUI, which builds the channel tabs and
 * fills a scrolling table with one message item per entry that ChatSystemManager holds for that
 * channel. Update polls result flags on ChatSystemManager and FriendManager: it appends the newest
 * message or shows an error, and reports add-friend replies. Clicking another player's message
 * opens a shared context menu whose friend button either opens the friend list or sends a friend
 * request. Sending runs a world quota check, a sensitive-word filter and a length check, then
 * starts a 10-second send cooldown that a once-per-second repeating invoke shows on the send
 * button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ChatSystemUI : UIRootControl
{
    /// <summary>
    /// The numeric values are used as indexes into channelNamesArray and as the suffix of tab
    /// button names such as "Btn_1", so they must match both.
    /// </summary>
    public enum ChannelType
    {
        CHANNEL_ALL = 0,
        CHANNEL_WORLD = 1,
        CHANNEL_UNION = 2,
    }

    public enum MsgType
    {
        MSGTYPE_SYSTEM = 0,
        MSGTYPE_WORLD = 1,
        MSGTYPE_UNION = 2,
    }

    private DataManager commonDataManager;
    private ChatSystemManager chatSystemManager;

    /// <summary>
    /// Set by Show and SetCurChannelType. It decides which incoming messages are displayed and
    /// which channel a sent message goes to.
    /// </summary>
    private ChannelType curChannelType;
    private string[] channelNamesArray;
    /// <summary>
    /// Only channels in this array get a tab button, created in array order.
    /// </summary>
    private ChannelType[] curOpenChannelTypeArray;

    private Transform channelBtnPrefab;
    private Transform chatMsgItemPrefab;
    private Transform msgTable;   

    private UIScrollBar chatBoxScrollBar;

    /// <summary>
    /// Holds the items in display order, oldest first, and mirrors the children of msgTable. After
    /// RefreshChatItemsIndex, each item's itemIndex equals its position in this list.
    /// </summary>
    private List<Transform> msgItems;
    /// <summary>
    /// -1 means no message is selected. Any other value is the msgItems position of the item whose
    /// context menu is open.
    /// </summary>
    private int curSelectSpeakerItemIndex = -1;

    private UIInput myTextInput;
    private UILabel lastSendNum;

    private Transform contextMenu;
    /// <summary>
    /// The speaker whose context menu is open. Btn_Friend passes it to AddFriend, and it is reset
    /// to 0 when the selection is cleared.
    /// </summary>
    private ulong curSelectSpeakerGUID;
    /// <summary>
    /// Set by PopupMenu from the friend lookup. It decides whether Btn_Friend opens the friend list
    /// or sends a request.
    /// </summary>
    private bool isSelectSpeakerMyFriend;

    /// <summary>
    /// Shows the seconds left in the send cooldown. UpdateClickRestTime shows or hides its parent
    /// node ("Pro_Pay").
    /// </summary>
    private UILabel restTimeClickableLabel;

    /// <summary>
    /// Show calls this on every opening after setting curChannelType. It caches child nodes by
    /// fixed paths, so renaming a node in the hierarchy breaks these lookups.
    /// </summary>
    private void InitUI()
    {
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        chatSystemManager = ChatSystemManager.GetInstance();

        channelBtnPrefab = this.transform.FindChild("TabBtn_Channel");
        chatMsgItemPrefab = this.transform.FindChild("ChatMsgItem");

        msgTable = this.transform.FindChild("ScrollView_ChatBox/Table");
        // The capacity matches the 50-item cap enforced in AddChatMsgItem.
        msgItems = new List<Transform>(50);
        myTextInput = this.transform.FindChild("Tex_MyContent/Input").GetComponent<UIInput>();

        restTimeClickableLabel = this.transform.FindChild("Btn_ConfirmSend/Pro_Pay/Label").GetComponent<UILabel>();

        lastSendNum = this.transform.FindChild("Tex_MyContent/Label_LastSendNum").GetComponent<UILabel>();
        contextMenu = this.transform.FindChild("PopupMenu");
        chatBoxScrollBar = this.transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();

        channelNamesArray = new string[] { 
            UnityHelp.GetTipsStringById(2085),
            UnityHelp.GetTipsStringById(2086),
            UnityHelp.GetTipsStringById(2087)
        };

        // The all channel has a name in channelNamesArray but no tab of its own. Only world and
        // union tabs are created here.
        curOpenChannelTypeArray = new ChannelType[] { ChannelType.CHANNEL_WORLD, ChannelType.CHANNEL_UNION };

        this.transform.FindChild("Btn_ConfirmSend/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14056);

        // The tabs must exist before SetCurChannelType looks them up by name to style them.
        CreateChannels();
        SetCurChannelType(curChannelType);

        // This only writes text if SetCurChannelType has just left the counter label active, which
        // happens on the all and world channels.
        UpdateLastSendNum();
        // The send timestamp lives on ChatSystemManager, so a cooldown still running from before
        // the window closed resumes here. The ticker cancels itself once 10 seconds have passed.
        InvokeRepeating("UpdateClickRestTime", 0f, 1f);
    }

    public void Show(object param = null)
    {
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, tsTo: UnityHelp.GetFitScreenScale());
        // A null param falls back to the world channel. Otherwise param is unboxed as the channel
        // to open.
        curChannelType = (ChannelType)(param == null ? ChannelType.CHANNEL_WORLD : param);

		// This must come after curChannelType is set, because InitUI selects that channel.
		InitUI();

        UIPageManager.GetInstance().CurShowUIList.Add(GameSceneUI.ChatSystemUI);
        FriendManager.GetInstance().SendRequestFriendListPack();     // 请求好友列表
    }

    public void Hide() 
    {
        UIPageManager.GetInstance().CurShowUIList.Remove(GameSceneUI.ChatSystemUI);

        UnityHelp.PlayWindowScaleOutAnimation(gameObject);
    }

    private void Update() 
    {
        // Each flag is cleared before it is handled, so every result is processed once.
        if (chatSystemManager.isGetChatMsgReturn)                // 收到聊天消息
        {
            chatSystemManager.isGetChatMsgReturn = false;

            if (chatSystemManager.errorNum == 0)                // 发送聊天消息成功
            {
                // The newest entry is the last one in chatMsgDataList. It is shown only if it
                // belongs to the open channel or is a system message (channelType 0). For example,
                // a world message (1) that arrives while the union tab (2) is open stays stored
                // but is not displayed.
                int count = chatSystemManager.chatMsgDataList.Count;
                GC_SEND_CHAT chatMsg = chatSystemManager.chatMsgDataList[count - 1];
                if (chatMsg.channelType == (byte)curChannelType || chatMsg.channelType == 0)
                {
                    AddChatMsgItem(chatMsg);
                    // The coroutine reindexes the items and refreshes the remaining-message
                    // counter. When it finishes, the table is repositioned and scrolled.
                    Task task = new Task(AddChatMsgItemRefreshItems(), autoStart: true);
                    task.Finished += CallbackRepositionAfterCreateItems;
                }
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)chatSystemManager.errorNum);
            }
        }

        if (FriendManager.GetInstance().getRequestAddFriend)            // 添加好友的回包
        {
            FriendManager.GetInstance().getRequestAddFriend = false;
            FriendManager.GetInstance().isReceivedMsg = false;

            // This closes the block layer that AddFriend opened while waiting for this reply.
            commonDataManager.CloseBlocklayer();

            // Success shows a fixed note; failure shows the error id the server returned.
            if (FriendManager.GetInstance().requestAddFriendErrorId == 0)
            {
                UnityHelp.ShowNoteUIByErrorID(this, 10020);
            }
            else
            {
                UnityHelp.ShowNoteUIByErrorID(this, (short)FriendManager.GetInstance().requestAddFriendErrorId);
            }
        }
    }

    /// <summary>
    /// This pairs with Task so that CallbackRepositionAfterCreateItems runs after the new item has
    /// been indexed. The counter is refreshed only on channels that display it.
    /// </summary>
    private IEnumerator AddChatMsgItemRefreshItems()
    {
        RefreshChatItemsIndex();
        if (curChannelType == ChannelType.CHANNEL_ALL || curChannelType == ChannelType.CHANNEL_WORLD)
        {
            UpdateLastSendNum();
        }
        yield return null;
    }

    private void FixedUpdate()
    {
        // This checks input focus on each physics step to show or hide the remaining-message
        // counter.
        OnInputTextSelected();
    }

    private void CreateChannels()
    {
        int count = curOpenChannelTypeArray.Length;

        for (int i = 0; i < count; ++i)
        {
            Transform item = Instantiate(channelBtnPrefab) as Transform;

            item.parent = this.transform.FindChild("TabBtn_Channels");
            item.localScale = Vector3.one;
            item.localPosition = Vector3.zero;
            // Each button is named "Btn_" plus its channel number, for example "Btn_2" for union.
            // SetCurChannelType finds buttons by this name, and it matches the Btn_ cases in
            // ButtonClick.
            item.name = "Btn_" + (int)curOpenChannelTypeArray[i];

            item.gameObject.SetActive(true);
        }
    }

    private void SetCurChannelType(ChannelType channelType)
    {
        // The new channel is stored first, because the styling loop and ShowCurChannelContent both
        // read it.
        this.curChannelType = channelType;

        int count = curOpenChannelTypeArray.Length;

        for (int i = 0; i < count; ++i)
        {
            int channelIndex = (int)curOpenChannelTypeArray[i];

            Transform channelBtn = this.transform.FindChild("TabBtn_Channels/Btn_" + channelIndex);
            if (channelBtn != null)
            {
                // The selected tab gets the "on" sprite and a black label, and the others get the
                // "off" sprite and a white label. The label text comes from channelNamesArray at
                // the channel's number, such as index 2 for union.
                if (curChannelType == (ChannelType)channelIndex)
                {
                    AssetsManager.GetInstance().SetUIAtlas(channelBtn.GetComponent<UISprite>(), "NAtlas", "navbtn_chat_on");
                    channelBtn.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + channelNamesArray[channelIndex] + "[-]";
                }
                else
                {
                    AssetsManager.GetInstance().SetUIAtlas(channelBtn.GetComponent<UISprite>(), "NAtlas", "navbtn_chat_off");
                    channelBtn.FindChild("Label").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + channelNamesArray[channelIndex] + "[-]";
                }
            }
        }

        // The table is rebuilt inside a coroutine, and Finished then repositions it and sets the
        // scroll position.
        Task task = new Task(ShowCurChannelContent(), autoStart: true);
        task.Finished += CallbackRepositionAfterCreateItems;

        // The counter is only for the world quota. The all tab also sends on world, so it shows
        // the counter too.
        if (curChannelType == ChannelType.CHANNEL_ALL || curChannelType == ChannelType.CHANNEL_WORLD)           
        {
            lastSendNum.gameObject.SetActive(true);
        }
        else
        {
            lastSendNum.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the table, then recreates one item per stored message of the current channel.
    /// </summary>
    private IEnumerator ShowCurChannelContent()
    {
        int length = msgTable.childCount;
        for (int i = 0; i < length; ++i)
        {
            Destroy(msgTable.GetChild(i).gameObject);
        }

        // Destroy only takes effect at the end of the frame. Detaching the children now keeps the
        // old items out of msgTable before the new ones are added.
        msgTable.DetachChildren();
        msgItems.Clear();
        // Old item indexes are no longer valid, so any open selection is dropped.
        curSelectSpeakerItemIndex = -1;

        List<GC_SEND_CHAT> dataList = chatSystemManager.GetMsgDataListByChannel((ChannelType)this.curChannelType);

        foreach (GC_SEND_CHAT data in dataList)
        {
            // AddChatMsgItem's cap still applies here. For example, with 60 stored messages the
            // first 10 items are created and then destroyed, leaving the newest 50.
            AddChatMsgItem(data);
        }

        RefreshChatItemsIndex();
        yield return null;
    }

    /// <summary>
    /// repositionNow asks UITable to lay out its children again. With more than 9 items the
    /// scrollbar jumps to the end (1.0) so the newest message is visible; with 9 or fewer it goes
    /// to the start (0.0).
    /// </summary>
    private void CallbackRepositionAfterCreateItems(bool manual)
    {
        msgTable.GetComponent<UITable>().repositionNow = true;
        if (msgItems.Count > 9)
        {
            chatBoxScrollBar.value = 1.0f;
        }
        else
        {
            chatBoxScrollBar.value = 0.0f;
        }
    }

    private void AddChatMsgItem(GC_SEND_CHAT data)
    {
        // Caps the list at about 50 items. The oldest item's GameObject is destroyed and its
        // entry is removed from the list.
        if (msgItems.Count >= 50)
        {
            Destroy(msgItems[0].gameObject);
            msgItems.RemoveAt(0);
        }

        Transform item = Instantiate(chatMsgItemPrefab) as Transform;

        item.name = "ChatMsgItem";
        item.parent = msgTable.transform;
        item.localScale = Vector3.one;
        item.localPosition = Vector3.zero;

        item.gameObject.SetActive(true);
        item.GetComponent<ChatMsgItem>().SetChatMsgContent(data);
        // Items are appended last to match display order. itemIndex is not set here, so callers
        // run RefreshChatItemsIndex afterwards; that also shifts indexes down by one after the
        // oldest item is removed.
        msgItems.Add(item);
    }

    private void RefreshChatItemsIndex()
    {
        for (int i = 0; i < msgItems.Count; ++i)
        {
            // The click handler reads itemIndex to find the selected item in msgItems.
            msgItems[i].GetComponent<ChatMsgItem>().itemIndex = i;
        }
    }

    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);
        switch (btnName)
        {
            case "Btn_Close":
            case "Mask":
                Hide();
                break;
            case "BG":
            case "Bg_ChatBox":
                // Clicking the background closes the context menu and clears the selection.
                if (curSelectSpeakerItemIndex != -1)        // 退出相应聊天框的选中状态
                {
                    PopupMenu(false, msgItems[curSelectSpeakerItemIndex].gameObject);
                    curSelectSpeakerGUID = 0;
                    curSelectSpeakerItemIndex = -1;
                }
                break;
            case "Btn_ConfirmSend":
                {
                    string msg = myTextInput.value;
                    // The raw input is passed on. Quota, filtering and length checks all happen in
                    // SendMyMsg.
                    SendMyMsg(msg);

                    break;
                }
            case "Btn_0":               // 点击全部
                // Clicking the tab that is already open does nothing, which avoids rebuilding the
                // table.
                if (curChannelType != ChannelType.CHANNEL_ALL)
                {
                    SetCurChannelType(ChannelType.CHANNEL_ALL);
                }
                break;
            case "Btn_1":               // 点击世界
                if (curChannelType != ChannelType.CHANNEL_WORLD)
                {
                    SetCurChannelType(ChannelType.CHANNEL_WORLD);
                }
                break;
            case "Btn_2":               // 点击联盟
                // The union tab only opens when MyClubLv is above 0. Otherwise a note is shown and
                // the current channel stays.
                if (RoleManager.getInstance().MyClubLv > 0)
                {
                    if (curChannelType != ChannelType.CHANNEL_UNION)
                    {
                        SetCurChannelType(ChannelType.CHANNEL_UNION);
                    }
                }
                else
                {
                    UnityHelp.ShowNoteUIByErrorID(this, 2149);
                }
                break;
            case "Btn_Friend":          // 添加好友或者跳入好友列表
                // isSelectSpeakerMyFriend reflects the last menu opened by PopupMenu(true).
                if (isSelectSpeakerMyFriend)
                {
                    commonDataManager.OpenFunctionUI("FriendListUI");
                    Hide();
                }
                else 
                {
                    AddFriend(curSelectSpeakerGUID);
                }
                break;
        }
    }

    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        base.ButtonClick(btnName, gameobjcet);
        switch (btnName)
        {
            case "ChatMsgItem":
                ChatMsgItem chatMsgItem = gameobjcet.GetComponent<ChatMsgItem>();
                // The menu opens only for a non-system message whose speaker GUID differs from the
                // player's own team id and that is not already selected. Clicking the selected
                // item again does nothing.
                if (chatMsgItem.speakerData.channelType != 0
                    && (long)chatMsgItem.speakerData.playerGUID != RoleManager.getInstance().GetCurTeamID()
                    && curSelectSpeakerItemIndex != chatMsgItem.itemIndex)
                {
                    if (curSelectSpeakerItemIndex != -1)        // 退出之前的聊天框的选中状态
                    {
                        PopupMenu(false, msgItems[curSelectSpeakerItemIndex].gameObject);
                    }

                    PopupMenu(true, gameobjcet);
                    // The speaker and index are recorded after the menu is filled, so Btn_Friend
                    // and the background click act on this item.
                    curSelectSpeakerGUID = chatMsgItem.speakerData.playerGUID;
                    curSelectSpeakerItemIndex = chatMsgItem.itemIndex;
                }
                break;
        }
    }

    /// <summary>
    /// One shared menu is shown or hidden, and the selection highlight of the given item is
    /// toggled. Every caller passes an item, and it is used straight away.
    /// </summary>
    private void PopupMenu(bool isPopup, GameObject chatItemGameObject = null)
    {
        contextMenu.gameObject.SetActive(isPopup);

        ChatMsgItem chatMsgItem = chatItemGameObject.GetComponent<ChatMsgItem>();
        if (chatMsgItem != null)
        {
            chatMsgItem.IsSelected = isPopup;
        }

        // Only opening the menu fills in the speaker details; closing it only hides it.
        if (isPopup)
        {
            contextMenu.FindChild("Info/Lb_Name").GetComponent<UILabel>().text = chatMsgItem.speakerData.name;
            contextMenu.FindChild("Info/VIP/Lb_VIP").GetComponent<UILabel>().text = chatMsgItem.speakerData.vipLevel.ToString();
            UnityHelp.SetVipIcon((ushort)chatMsgItem.speakerData.vipLevel, contextMenu.FindChild("Info/VIP").GetComponent<UISprite>());
            contextMenu.FindChild("Info/Level/Lb_Level").GetComponent<UILabel>().text = chatMsgItem.speakerData.level.ToString();
            contextMenu.FindChild("Info/TeamStrenth/Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(26019);
            contextMenu.FindChild("Info/TeamStrenth/Title/Lb_Value").GetComponent<UILabel>().text = chatMsgItem.speakerData.teamStrength.ToString();

            FRIEND_INFO item = FriendManager.GetInstance().GetFriendInfoById(chatMsgItem.speakerData.playerGUID);

            // A nonzero ID from the friend lookup means the speaker is already a friend, and the
            // friend button label and action change to match.
            if (item.friendBaseInfo.ID != 0)
            {
                contextMenu.FindChild("Btn_Friend/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2089);    //取消好友
                isSelectSpeakerMyFriend = true;
            }
            else 
            {
                contextMenu.FindChild("Btn_Friend/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2090);     //加好友
                isSelectSpeakerMyFriend = false;
            }
            
        }
    }

    private void SendMyMsg(string msg)
    {
        // The daily quota is checked only in the world tab. For example, if the VIP level allows 5
        // sends and 5 were already sent today, note 2082 is shown and nothing is sent.
        if (curChannelType == ChannelType.CHANNEL_WORLD)
        {
            Vip_lv_info vipInfo = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());
            if (vipInfo.sendMessageNum <= RoleManager.getInstance().GetTodaySendMsgNum())
            {
                UnityHelp.ShowNoteUIByErrorID(this, 2082);
                return;
            }
        }

        // Filtering runs before the length check, so the limits apply to the filtered text.
        msg = UnityHelp.FilterSensitiveWordInMsg(msg, 1);      // 首先进行敏感词过滤

        if (!CheckStrLength(msg))
        {
            return;
        }

        // The all tab has no send channel of its own, so its messages go out as world (1).
        chatSystemManager.RequestSendChatMessage(curChannelType == ChannelType.CHANNEL_ALL ? (byte)ChannelType.CHANNEL_WORLD : (byte)curChannelType, msg);

        myTextInput.value = string.Empty;
        // The send time is stored on ChatSystemManager rather than in this window, so the cooldown
        // survives closing and reopening.
        chatSystemManager.lastSendMsgTimestamp = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup);
        InvokeRepeating("UpdateClickRestTime", 0f, 1f);
    }

    private void UpdateClickRestTime()
    {
        // The value is the number of seconds elapsed since the last send. For example, a send at
        // time 100 checked at time 103 gives 3, so the button stays disabled and the label shows
        // "7s".
        int restTime = RoleManager.getInstance().GetGameCurrentTime(Time.realtimeSinceStartup) - chatSystemManager.lastSendMsgTimestamp;
        if (restTime < 10)
        {
            restTimeClickableLabel.transform.parent.gameObject.SetActive(true);
            Transform sendBtn = this.transform.FindChild("Btn_ConfirmSend");
            sendBtn.GetComponent<UIButton>().enabled = false;
            sendBtn.GetComponent<BoxCollider>().enabled = false;
            sendBtn.FindChild("Bg").GetComponent<UISprite>().color = new Color(130f / 255, 130f / 255, 130f / 255);
            restTimeClickableLabel.text = (10 - restTime) + "s";
        }
        else
        {
            // Once 10 or more seconds have passed, the ticker stops, the button is re-enabled and
            // its colour restored to white. The timestamp is reset to 0.
            CancelInvoke("UpdateClickRestTime");
            restTimeClickableLabel.transform.parent.gameObject.SetActive(false);
            Transform sendBtn = this.transform.FindChild("Btn_ConfirmSend");
            sendBtn.GetComponent<UIButton>().enabled = true;
            sendBtn.GetComponent<BoxCollider>().enabled = true;
            sendBtn.FindChild("Bg").GetComponent<UISprite>().color = new Color(255f / 255, 255f / 255, 255f / 255);
            chatSystemManager.lastSendMsgTimestamp = 0;
        }
    }

    private bool CheckStrLength(string msg)
    {
        // Empty input shows note 1036 and blocks sending.
        if (msg == string.Empty)
        {
            UnityHelp.ShowNoteUIByErrorID(this, 1036);
            return false;
        }

        int charLength = msg.Length;
        // The byte count depends on Encoding.Default on the running platform.
        int byteLength = Encoding.Default.GetBytes(msg).Length;

        // Both limits must hold: 1 to 180 bytes and 1 to 60 characters. For example, with a
        // 3-byte-per-character encoding, 60 characters make 180 bytes and pass, while 61
        // characters fail the character limit.
        if (byteLength >= 1 && byteLength <= 180 && charLength >= 1 && charLength <= 60)
        {
            return true;
        }

        UnityHelp.ShowNoteUIByErrorID(this, 2153);
        return false;
    }

    private void OnInputTextSelected() 
    {
        if (myTextInput.isSelected)     // 每帧监测消息输入框是否被选中，决定右上角“剩余消息数量”是否显示
        {
            if (lastSendNum.gameObject.activeSelf)
            {
                lastSendNum.gameObject.SetActive(false);
            }
        }
        else
        {
            // The counter comes back only on all and world, and only once the input is unfocused
            // and empty.
            if (curChannelType == ChannelType.CHANNEL_ALL || curChannelType == ChannelType.CHANNEL_WORLD)
            {
                if (lastSendNum.gameObject.activeSelf == false && myTextInput.value == string.Empty)
                {
                    lastSendNum.gameObject.SetActive(true);
                }
            }
        }
    }

    private void UpdateLastSendNum() 
    {
        // Nothing is updated while the label is hidden.
        if (lastSendNum.gameObject.activeSelf)
        {
            Vip_lv_info vipInfo = StandardDataScript.GetInstance().GetVipLvInfoByLv(RoleManager.getInstance().GetVipLV());
            // Remaining sends are the VIP level's daily limit minus today's sends. For example, a
            // limit of 10 with 3 sent gives "7", inserted into the tip format string.
            uint worldMsgNum = vipInfo.sendMessageNum - RoleManager.getInstance().GetTodaySendMsgNum();
            lastSendNum.text = string.Format(PublicFunction.GetInstance().RemoveZero(UnityHelp.GetTipsStringById(2088)), worldMsgNum.ToString());
        }
    }

    /// <summary>
    /// A speaker who is already a friend gets note 2313 and no request is sent.
    /// </summary>
    public void AddFriend(ulong friendId)
    {
        FRIEND_INFO friendInfo = FriendManager.GetInstance().GetFriendInfoById(friendId);
        if (friendInfo.friendBaseInfo.ID != 0)
        {

            UnityHelp.ShowNoteUIByErrorID(this, 2313);  // MSG_ISFRIEND     已经是好友
            return;
        }

        // The block layer on the UI root stays open until Update sees the add-friend reply and
        // closes it.
        commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, string.Empty, 1f, 100);

        //发送请求添加好友
        FriendManager.GetInstance().SendRequestAddFriendPack(friendId, RoleManager.getInstance().GetCurTeamName() + UnityHelp.GetTipsStringById(14084)); //14084	正在申请添加你为好友 

        return;
    }
}
