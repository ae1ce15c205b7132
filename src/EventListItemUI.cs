/*
 * Draws one event row for a given EVENT_INFO and turns its button clicks into EventManager
 * requests. SetEventInfo stores the event and its id, hides both buttons and the reward label,
 * then shows buttons, captions, grey text and the reward tween according to eventState.
 * ButtonClick later switches on that same stored state and the clicked button's name, so
 * SetEventInfo has to run before any click is handled. GetItemEventId lets a list match a row to
 * an event.
 */
using UnityEngine;

public class EventListItemUI : UIRootControl
{
    public GameObject btn_One;
    public GameObject btn_Two;
    public UILabel Lb_One_Title;
    public UILabel Lb_Two_Title;
    public UILabel Lb_DateTime;
    public UILabel Lb_Message;
    public UILabel Lb_AddReward;
    public GameObject sp_MessageFlag;

    /// <summary>
    /// Kept from the last SetEventInfo call; ButtonClick reads its eventState, so the row answers
    /// clicks for whichever event it was last given.
    /// </summary>
    private EVENT_INFO m_EventItemInfo;
    private uint m_EventId;
    private EVENT_TYPE m_ItemType;
    /// <summary>
    /// Set once a FRIEND_ENCOURAGE_FEEDBACK state has been shown and never cleared in this class,
    /// so a later FRIEND_ENCOURAGE_TREATED state on the same row picks the tip 14080 caption
    /// instead of 14081.
    /// </summary>
    private bool bHasFeedBack;

    /// <summary>
    /// The id copied from the event in SetEventInfo; it is 0 until then.
    /// </summary>
    public uint GetItemEventId() {
        return m_EventId;
    }

    /// <summary>
    /// Every widget is reset first because list items are reused; colors set below are not
    /// reset here, so a reused grey item keeps that look.
    /// </summary>
    public void SetEventInfo(EVENT_INFO eventInfo,EVENT_TYPE itemType) {
        m_EventItemInfo = eventInfo;
        m_EventId = eventInfo.eventId;
        m_ItemType = itemType;
        Lb_AddReward.gameObject.SetActive(false);
        btn_One.SetActive(false);
        btn_Two.SetActive(false);
        // Several states disable btn_Two's collider to make it unclickable; re-enabling it here
        // means only those states end up with a dead button.
        btn_Two.GetComponent<BoxCollider>().enabled = true;
        Lb_One_Title.text = string.Empty;
        Lb_Two_Title.text = string.Empty;
        sp_MessageFlag.SetActive(false);
        // Title and date come straight from the event; only their color depends on the state.
        Lb_Message.text = m_EventItemInfo.eventTitle;
        Lb_DateTime.text = m_EventItemInfo.eventDate;
        // States not listed leave the row with only title and date visible and both buttons
        // hidden.
        switch(m_EventItemInfo.eventState) {
            case EVENT_STATE.FRIEND_APPLY_UNTREATED://好友申请未读
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14074);
                break;
            case EVENT_STATE.FRIEND_APPLY_ACCEPTED://好友申请已接受
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14075);
                // Accepted and declined applications keep btn_Two visible as a greyed caption but
                // with no collider, so it cannot be clicked.
                btn_Two.GetComponent<BoxCollider>().enabled = false;
                Lb_Message.color = Color.grey;
                Lb_DateTime.color = Color.grey;
                Lb_Two_Title.color = Color.grey;
                break;
            case EVENT_STATE.FRIEND_APPLY_DECLINED://好友申请已拒绝
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14076);
                btn_Two.GetComponent<BoxCollider>().enabled = false;
                Lb_Message.color = Color.grey;
                Lb_DateTime.color = Color.grey;
                Lb_Two_Title.color = Color.grey;
                break;
            case EVENT_STATE.FRIEND_REQUEST_UNTREATED://好友请求未读
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(11000);
                break;
            case EVENT_STATE.FRIEND_REQUEST_TREATED://好友请求已读
                Lb_Message.color = Color.grey;
                Lb_DateTime.color = Color.grey;
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_UNTREATED://好友鼓励未读
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14057);
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_FEEDBACK://好友鼓励反馈
                bHasFeedBack = true;
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14079);
                // Caption, then a plus sign and the value: a reward value of 5 gives the tip text
                // followed by " +5".
                Lb_AddReward.text = UnityHelp.GetTipsStringById(14081) + " +" + eventInfo.rewardValue;
                // Shown only for a positive reward, so a value of 0 hides the label even though
                // its text was set.
                Lb_AddReward.gameObject.SetActive(eventInfo.rewardValue>0);
                // Both tweens are rewound and re-enabled so the reward label animates from its
                // start each time the row is set, not just the first time.
                Lb_AddReward.transform.GetComponent<TweenColor>().ResetToBeginning();
                Lb_AddReward.transform.GetComponent<TweenPosition>().ResetToBeginning();
                Lb_AddReward.transform.GetComponent<TweenColor>().enabled = true;
                Lb_AddReward.transform.GetComponent<TweenPosition>().enabled = true;
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_TREATED://好友鼓励已处理
                Lb_Message.color = Color.grey;
                Lb_DateTime.color = Color.grey;
                // Which caption is used depends on whether this row object has earlier shown the
                // feedback state; see bHasFeedBack.
                if(bHasFeedBack) {
                    Lb_AddReward.text = UnityHelp.GetTipsStringById(14080) + " +" + eventInfo.rewardValue;
                }
                else {
                    Lb_AddReward.text = UnityHelp.GetTipsStringById(14081) + " +" + eventInfo.rewardValue;
                }
                
                Lb_AddReward.gameObject.SetActive(eventInfo.rewardValue > 0);
                Lb_AddReward.transform.GetComponent<TweenColor>().ResetToBeginning();
                Lb_AddReward.transform.GetComponent<TweenPosition>().ResetToBeginning();
                Lb_AddReward.transform.GetComponent<TweenColor>().enabled = true;
                Lb_AddReward.transform.GetComponent<TweenPosition>().enabled = true;
                break;
            case EVENT_STATE.FRIEND_CHALLENGE_UNTREATED://好友挑战未处理
                // Unhandled challenges show two buttons; the one click that sends a request is
                // Btn_One, while Btn_Two only logs.
                btn_One.SetActive(true);
                btn_Two.SetActive(true);
                Lb_One_Title.text = UnityHelp.GetTipsStringById(11000);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14074);
                break;
            case EVENT_STATE.FRIEND_CHALLENGE_TREATED://好友挑战已处理
                Lb_Message.color = Color.grey;
                Lb_DateTime.color = Color.grey;
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14074);
                break;
            case EVENT_STATE.FRIEND_MESSAGE_UNTREATED://好友小纸条未读
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14083);
                // The message marker stays on for read messages too; only the button's caption and
                // clickability change.
                sp_MessageFlag.SetActive(true);
                break;
            case EVENT_STATE.FRIEND_MESSAGE_TREATED://好友小纸条已读
                btn_Two.SetActive(true);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14077);
                sp_MessageFlag.SetActive(true);
                btn_Two.GetComponent<BoxCollider>().enabled = false;
                Lb_Message.color = Color.grey;
                Lb_DateTime.color = Color.grey;
                Lb_Two_Title.color = Color.grey;
                break;
            case EVENT_STATE.SYSYTEM_REWARD_UNTREATED://系统奖励未接受
                // Both buttons appear for an unaccepted system reward, but ButtonClick only logs
                // for either.
                btn_One.SetActive(true);
                btn_Two.SetActive(true);
                Lb_One_Title.text = UnityHelp.GetTipsStringById(14057);
                Lb_Two_Title.text = UnityHelp.GetTipsStringById(14074);
                break;
            case EVENT_STATE.SYSYTEM_REWARD_ACCEPTED://系统奖励已接受
                Lb_Message.color = Color.grey;
                Lb_DateTime.color = Color.grey;
                break;
        }
    }

    /// <summary>
    /// Handles a click on one of this row's buttons. btnName must equal the button GameObject's
    /// name ("Btn_One" or "Btn_Two"); any other name, or a state not matched, does nothing.
    /// </summary>
    public override void ButtonClick(string btnName, GameObject gameobjcet)
    {
        // Dispatch uses the state stored by SetEventInfo, not a fresh one, so after a deal result
        // the row must be set again for clicks to follow the new state.
        switch (m_EventItemInfo.eventState)
        {
            case EVENT_STATE.FRIEND_APPLY_UNTREATED://好友申请未读
                if(btnName == "Btn_Two") {
                    // Viewing an application asks EventManager to send a view-info request for
                    // this event id instead of dealing with it right away.
                    EventManager.GetInstance().SendRequestEventViewInfoPack(m_EventId);
                    Debug.Log("点击了好友申请未读状态事件查看按钮");
                }
                break;
            case EVENT_STATE.FRIEND_REQUEST_UNTREATED://好友请求未读
                if(btnName == "Btn_Two") {
                    // Deal result 1 is sent for handled requests, encouragements and challenges;
                    // only the feedback state below sends 2.
                    EventManager.GetInstance().SendEventDealResultPack(m_EventId,1);
                    Debug.Log("点击了好友请求未读状态事件确定按钮");
                }
                break;
            case EVENT_STATE.FRIEND_REQUEST_TREATED://好友请求已读
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_UNTREATED://好友鼓励未读
                if(btnName == "Btn_Two") {
                    EventManager.GetInstance().SendEventDealResultPack(m_EventId, 1);
                    Debug.Log("点击了好友鼓励未读状态事件接受按钮");
                }
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_FEEDBACK://好友鼓励反馈
                if(btnName == "Btn_Two") {
                    EventManager.GetInstance().SendEventDealResultPack(m_EventId, 2);
                    Debug.Log("点击了好友鼓励未读状态事件戳回去按钮");
                }
                break;
            case EVENT_STATE.FRIEND_ENCOURAGE_TREATED://好友鼓励已处理
                break;
            case EVENT_STATE.FRIEND_CHALLENGE_UNTREATED://好友挑战未处理
                if(btnName == "Btn_One") {
                    EventManager.GetInstance().SendEventDealResultPack(m_EventId, 1);
                    Debug.Log("点击了好友挑战未处理状态事件确定按钮");
                }else if(btnName == "Btn_Two") {
                    // Both challenge states log on Btn_Two without sending anything.
                    Debug.Log("点击了好友挑战未处理状态事件查看按钮");
                }
                break;
            case EVENT_STATE.FRIEND_CHALLENGE_TREATED://好友挑战已处理
                if (btnName == "Btn_Two")
                {
                    Debug.Log("点击了好友挑战未处理状态事件查看按钮");
                }
                break;
            case EVENT_STATE.FRIEND_MESSAGE_UNTREATED://好友小纸条未读
                if(btnName == "Btn_Two") {
                    EventManager.GetInstance().SendRequestEventViewInfoPack(m_EventId);
                    Debug.Log("点击了好友小纸条未读状态事件阅读按钮");
                }  
                break;
            case EVENT_STATE.FRIEND_MESSAGE_TREATED://好友小纸条已读
                if(btnName == "Btn_Two") {
                    Debug.Log("点击了好友小纸条未读状态事件已读按钮");
                }
                break;
            case EVENT_STATE.SYSYTEM_REWARD_UNTREATED://系统奖励未接受
                if(btnName == "Btn_One") {
                    Debug.Log("点击了系统奖励未接受状态事件One按钮");
                }else if(btnName == "Btn_Two") {
                    Debug.Log("点击了系统奖励未接受状态事件Two按钮");
                }
                break;
            case EVENT_STATE.SYSYTEM_REWARD_ACCEPTED://系统奖励已接受
                break;
        }
        
    }

}
