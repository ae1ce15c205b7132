/*
 * Drives a popup for friend messages in three modes: composing a message or friend request,
 * answering a friend-application event, and reading a received message. The Show methods fill the
 * labels from FriendManager or EventManager and set m_MessageBoxModel, which decides how
 * ButtonClick treats the close, send and cancel buttons. Requests go out through FriendManager or
 * EventManager behind a block layer, and then the popup usually destroys itself. OnEnable hooks
 * Hide to the page-hide event, and Hide unhooks it. Replying from read mode switches the same
 * popup into compose mode.
 */
using System;
using UnityEngine;

public class FriendMessageBoxUI : UIRootControl
{
    public UILabel Lb_FriendName;
    public UILabel Lb_Level;
    public UILabel Lb_Vip;
    public UILabel Lb_TeamStrength;
    public UILabel Lb_MessageBox;
    public GameObject Btn_Close;
    public GameObject Btn_Send;
    public GameObject Btn_Cancle;
    public GameObject Input_Message;

    public UILabel Lb_Send;
    public UILabel Lb_Cancle;

    /// <summary>
    /// Selects which button set ButtonClick handles.
    /// </summary>
    public enum MESSAGE_BOX_MODEL
    {
        FRIEND_SEND_MESSAGE_MODEL = 1,
        FRIEND_APPLY_EVENT_MODEL = 2,
        FRIEND_READ_MESSAGE_MODEL = 3,
    }

    /// <summary>
    /// Selects which FriendManager request a send in compose mode issues.
    /// </summary>
    public enum FRIEND_MESSAGE_TYPE
    {
        SEND_NORMAL_MESSAGE = 1,
        ADD_FRIEND_REQUEST = 2
    }

    MESSAGE_BOX_MODEL m_MessageBoxModel;

    UInt64 m_FriendId;
    /// <summary>
    /// Text that counts as unchanged input; a send whose text matches it is rejected.
    /// </summary>
    string m_DefaultText;
    string m_MessageText;
    FRIEND_MESSAGE_TYPE m_MessageType;
    uint m_EventId;
    /// <summary>
    /// Drives Update's switching of label markup on and off.
    /// </summary>
    bool isInputMode;

    /// <summary>
    /// gameObject.SetActive(true) runs OnEnable, which sets the compose captions, before the labels
    /// are filled. Normal messages read the friend from the friend list, and add requests read the
    /// player from the recommendation list.
    /// </summary>
    public void Show(UInt64 friendId, FRIEND_MESSAGE_TYPE messageType)
    {
        m_MessageBoxModel = MESSAGE_BOX_MODEL.FRIEND_SEND_MESSAGE_MODEL;

        gameObject.SetActive(true);

        m_FriendId = friendId;
        m_MessageType = messageType;

        switch (m_MessageType)
        {
            case FRIEND_MESSAGE_TYPE.SEND_NORMAL_MESSAGE:
                {
                    FRIEND_BASE_INFO targetFriendInfo = FriendManager.GetInstance().GetFriendInfoById(friendId).friendBaseInfo;

                    Lb_FriendName.text = targetFriendInfo.Name;
                    Lb_Level.text = targetFriendInfo.Level.ToString();
                    Lb_Vip.text = targetFriendInfo.VipLevel.ToString();
                    UnityHelp.SetVipIcon((UInt16)targetFriendInfo.VipLevel, Lb_Vip.transform.parent.GetComponent<UISprite>());
                    Lb_TeamStrength.text = targetFriendInfo.CombatPower.ToString();

                    Lb_MessageBox.text = UnityHelp.GetTipsStringById(14054);
                    // The prompt itself becomes the default, so pressing send without editing it
                    // is rejected. The add request below uses an empty default, so its prefilled
                    // text 14055 can be sent unchanged.
                    m_DefaultText = Lb_MessageBox.text;
                    isInputMode = true;
                }
                break;

            case FRIEND_MESSAGE_TYPE.ADD_FRIEND_REQUEST:
                {
                    FRIEND_BASE_INFO targetFriendInfo = FriendManager.GetInstance().GetRecommendFriendById(friendId);

                    Lb_FriendName.text = targetFriendInfo.Name;
                    Lb_Level.text = targetFriendInfo.Level.ToString();
                    Lb_Vip.text = targetFriendInfo.VipLevel.ToString();
                    UnityHelp.SetVipIcon((UInt16)targetFriendInfo.VipLevel, Lb_Vip.transform.parent.GetComponent<UISprite>());
                    Lb_TeamStrength.text = targetFriendInfo.CombatPower.ToString();

                    Lb_MessageBox.text = UnityHelp.GetTipsStringById(14055);
                    m_DefaultText = string.Empty;
                    isInputMode = true;
                }
                break;

            default:
                break;
        }
    }

    public void ShowWithFriendApplyEventModel(uint eventId)
    {
        m_MessageBoxModel = MESSAGE_BOX_MODEL.FRIEND_APPLY_EVENT_MODEL;

        // SetMessageInfoWithEventId activates the object first, so the captions OnEnable sets are
        // overwritten by the two lines that follow.
        SetMessageInfoWithEventId(eventId);

        Lb_Send.text = UnityHelp.GetTipsStringById(14057);
        Lb_Cancle.text = UnityHelp.GetTipsStringById(14058);
    }

    void Update()
    {
        // While typing, NGUI markup parsing is off so the entered text shows as written; otherwise
        // it is on so event text renders its markup. The inner checks avoid reassigning the
        // property every frame.
        if (isInputMode)
        {
            if (Lb_MessageBox.supportEncoding)
            {
                Lb_MessageBox.supportEncoding = false;
            }
        }
        else
        {
            if (!Lb_MessageBox.supportEncoding)
            {
                Lb_MessageBox.supportEncoding = true;
            }
        }
    }

    public void ShowWithReadOnlyEventModel(uint eventId)
    {
        m_MessageBoxModel = MESSAGE_BOX_MODEL.FRIEND_READ_MESSAGE_MODEL;

        SetMessageInfoWithEventId(eventId);

        Lb_Send.text = UnityHelp.GetTipsStringById(14059);
        Lb_Cancle.text = UnityHelp.GetTipsStringById(11001);
    }

    /// <summary>
    /// Display-only view: both action buttons and the Top section are hidden and the input collider
    /// is disabled. Under the send model, that leaves close as the only button handled.
    /// </summary>
    public void ShowMessageInfo(uint eventId)
    {
        m_MessageBoxModel = MESSAGE_BOX_MODEL.FRIEND_SEND_MESSAGE_MODEL;

        EVENT_VIEW_INFO targetEventView = EventManager.GetInstance().GetEventViewInfoById(eventId);

        gameObject.SetActive(true);

        Lb_MessageBox.text = targetEventView.eventMessage;
        Input_Message.GetComponent<BoxCollider>().enabled = false;

        Btn_Cancle.SetActive(false);
        Btn_Send.SetActive(false);
        transform.FindChild("Top").gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies sender, level, vip, power and message from the event, and stores the event and sender
    /// ids for ButtonClick. Disabling the input collider makes the message read-only.
    /// </summary>
    public void SetMessageInfoWithEventId(uint eventId)
    {
        m_EventId = eventId;

        EVENT_VIEW_INFO targetEventView = EventManager.GetInstance().GetEventViewInfoById(eventId);

        gameObject.SetActive(true);

        m_FriendId = targetEventView.eventInfo.senderId;

        Lb_FriendName.text = targetEventView.eventInfo.senderName;
        Lb_Level.text = targetEventView.playerLevel.ToString();
        Lb_Vip.text = targetEventView.playerVip.ToString();
        UnityHelp.SetVipIcon((UInt16)targetEventView.playerVip, Lb_Vip.transform.parent.GetComponent<UISprite>());
        Lb_TeamStrength.text = targetEventView.teamPower.ToString();

        Lb_MessageBox.text = targetEventView.eventMessage;
        Input_Message.GetComponent<BoxCollider>().enabled = false;
    }


    void OnEnable()
    {
        // Subscribes Hide so the popup closes whenever a page is hidden, then sets the default
        // compose captions.
        UIPageManager.GetInstance().OnUIPageHide += new UIPageManager.UI_PAGE_HIDE(Hide);

        Lb_Send.text = UnityHelp.GetTipsStringById(14056);
        Lb_Cancle.text = UnityHelp.GetTipsStringById(11001);

        transform.FindChild("Top/TeamStrenth/TeamStatus_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15001);
    }

    public void Hide()
    {
        // Removing a newly created delegate works because delegate equality compares target and
        // method, so the one added in OnEnable is unsubscribed before the object is destroyed.
        UIPageManager.GetInstance().OnUIPageHide -= new UIPageManager.UI_PAGE_HIDE(Hide);

        Destroy(gameObject);
    }

    public override void ButtonClick(string btnName)
    {
        // The three mode checks are separate ifs in a fixed order. The read-mode reply switches
        // the model to send, but because the send block runs first, it is not re-entered in the
        // same click.
        if (m_MessageBoxModel == MESSAGE_BOX_MODEL.FRIEND_SEND_MESSAGE_MODEL)
        {
            switch (btnName)
            {
                case "Btn_Sp_Close":
                    {
                        Debug.Log("点击了发送消息界面的关闭按钮");
                        Hide();
                    }
                    break;

                case "Btn_Sp_Send":
                    {
                        m_MessageText = Lb_MessageBox.text;
                        // Rejects text that is blank after trimming or still equal to
                        // m_DefaultText, shows error 1036 and keeps the popup open. m_DefaultText
                        // is empty for add requests, so only blank text fails there.
                        if (m_MessageText.Trim() == string.Empty || m_MessageText == m_DefaultText)
                        {
                            UnityHelp.ShowNoteUIByErrorID(this, 1036, null, transform, 2.0f);
                            return;
                        }

                        switch (m_MessageType)
                        {
                            case FRIEND_MESSAGE_TYPE.SEND_NORMAL_MESSAGE:
                                {
                                    // A block layer is opened on the UI root before each request,
                                    // and the popup is destroyed right after the switch.
                                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform); 
                                    FriendManager.GetInstance().SendMessageToFriendPack(m_FriendId, m_MessageText.Trim());
                                }
                                break;

                            case FRIEND_MESSAGE_TYPE.ADD_FRIEND_REQUEST:
                                {
                                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                                    FriendManager.GetInstance().SendRequestAddFriendPack(m_FriendId, m_MessageText.Trim());
                                }
                                break;
                        }

                        Debug.Log("点击了发送消息界面的发送按钮");
                        Hide();
                    }
                    break;

                case "Btn_Sp_Cancle":
                    {
                        Debug.Log("点击了发送消息界面的取消按钮");
                        Hide();
                    }
                    break;

                default:
                    break;
            }
        }

        if (m_MessageBoxModel == MESSAGE_BOX_MODEL.FRIEND_APPLY_EVENT_MODEL)
        {
            switch (btnName)
            {
                case "Btn_Sp_Close":
                    {
                        Debug.Log("点击了好友申请验证界面的关闭按钮");

                        // Closing only hides; no agree or refuse result is sent for the event.
                        Hide();
                    }
                    break;

                case "Btn_Sp_Send":
                    {
                        // Agree and refuse each send the event's result before closing.
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                        EventManager.GetInstance().SendEventDealResultPack(m_EventId, (byte)EventManager.REQUEST_DEAL_RESULT.AGREE_REQUEST);

                        Debug.Log("点击了好友申请验证界面的接受按钮");

                        Hide();
                    }
                    break;

                case "Btn_Sp_Cancle":
                    {
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                        EventManager.GetInstance().SendEventDealResultPack(m_EventId, (byte)EventManager.REQUEST_DEAL_RESULT.REFUSE_REQUEST);

                        Debug.Log("点击了好友申请验证界面的拒绝按钮");

                        Hide();
                    }
                    break;

                default:
                    break;
            }
        }

        if (m_MessageBoxModel == MESSAGE_BOX_MODEL.FRIEND_READ_MESSAGE_MODEL)
        {
            switch (btnName)
            {
                case "Btn_Sp_Close":
                    {
                        // In read mode, close and cancel both send DELETE_MESSAGE for the event
                        // before hiding.
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                        EventManager.GetInstance().SendEventDealResultPack(m_EventId, (byte)EventManager.MESSAGE_DEAL_RESULT.DELETE_MESSAGE);

                        Debug.Log("点击了好友消息阅读界面的关闭按钮");

                        Hide();
                    }
                    break;

                case "Btn_Sp_Send":
                    {
                        // Reply reuses this popup: the text is cleared and made editable, the mode
                        // becomes a normal message, and m_FriendId still holds the event's sender,
                        // so the reply goes to them. DELETE_MESSAGE is sent for the event straight
                        // away, and the popup stays open.
                        Lb_MessageBox.text = string.Empty;
                        Input_Message.GetComponent<BoxCollider>().enabled = true;

                        m_MessageBoxModel = MESSAGE_BOX_MODEL.FRIEND_SEND_MESSAGE_MODEL;
                        m_MessageType = FRIEND_MESSAGE_TYPE.SEND_NORMAL_MESSAGE;

                        Lb_Send.text = UnityHelp.GetTipsStringById(14056);
                        Lb_Cancle.text = UnityHelp.GetTipsStringById(11001);

                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                        EventManager.GetInstance().SendEventDealResultPack(m_EventId, (byte)EventManager.MESSAGE_DEAL_RESULT.DELETE_MESSAGE);

                        isInputMode = true;

                        Debug.Log("点击了好友消息阅读界面的回复按钮");
                    }
                    break;

                case "Btn_Sp_Cancle":
                    {
                        GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform);
                        EventManager.GetInstance().SendEventDealResultPack(m_EventId, (byte)EventManager.MESSAGE_DEAL_RESULT.DELETE_MESSAGE);

                        Debug.Log("点击了好友消息阅读界面的取消按钮");

                        Hide();
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
