/*
 * SetChatMsgContent fills the row from a chat packet, wraps the text in NGUI color tags and resets
 * the selection. It also points the row's button at the nearest ChatSystemUI above it, so clicks
 * carry this object. IsSelected keeps the highlight sprite in step with the flag.
 */
using UnityEngine;

/// <summary>
/// 聊天框中的一条消息：说话人（VIP、名字）和内容。系统消息（频道 0）没有说话人。
/// 整条消息可点击，点击时把自己传给 ChatSystemUI（按钮名 "ChatMsgItem"）；选中时显示高亮。
/// </summary>
public class ChatMsgItem : MonoBehaviour
{
    public GC_SEND_CHAT speakerData;
    public int itemIndex = -1;

    private bool isSelected = false;

    public bool IsSelected
    {
        get { return isSelected; }
        set
        {
            isSelected = value;
            // The setter also toggles the highlight child, so assign through the property rather
            // than the field.
            transform.FindChild("Sp_Selected").gameObject.SetActive(isSelected);
        }
    }

    public void SetChatMsgContent(GC_SEND_CHAT data)
    {
        speakerData = data;

        Transform speaker = transform.FindChild("Speaker");
        if (data.channelType == (byte)ChatSystemUI.MsgType.MSGTYPE_SYSTEM)
        {
            speaker.gameObject.SetActive(false);
            // The "[-]" closes the color tag opened by the prefix. System messages get yellow text
            // and show no name or VIP icon.
            transform.FindChild("Lb_Content").GetComponent<UILabel>().text = UnityHelp.COLORString_Yellow + data.content + "[-]";
        }
        else
        {
            speaker.gameObject.SetActive(true);
            speaker.FindChild("Lb_Name").GetComponent<UILabel>().text = UnityHelp.COLORString_LightBlue + data.name + "[-]";
            UnityHelp.SetVipIcon((ushort)data.vipLevel, speaker.FindChild("Sp_VIP").GetComponent<UISprite>());
            transform.FindChild("Lb_Content").GetComponent<UILabel>().text = data.content;
        }

        IsSelected = false;

        UIButtonControl btn = GetComponent<UIButtonControl>();
        btn.uiRootControl = NGUITools.FindInParents<ChatSystemUI>(gameObject);
        btn.bSendObject = true;
    }
}
