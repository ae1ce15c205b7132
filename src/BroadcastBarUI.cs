using UnityEngine;

/// <summary>
/// 走马灯提示条: shows the broadcasts that NewsNoticeManager holds, one after the other; each
/// text (label "Lb_Message") runs across the bar from its right edge until it has left on the
/// left, then is taken off the list. When none is left the bar is closed.
/// </summary>
public class BroadcastBarUI : MonoBehaviour
{
    public float barWidth = 800f;       // 提示条宽度
    public float moveSpeed = 100f;      // 文字移动速度(每秒)

    private UILabel messageLabel;
    private string curMsgId = null;

    public void Show()
    {
        gameObject.SetActive(true);
        messageLabel = transform.Find("Lb_Message").GetComponent<UILabel>();
        ShowNext();
    }

    private void ShowNext()
    {
        NewsNoticeManager newsNotice = NewsNoticeManager.GetInstance();
        if (newsNotice.broadcastIdList.Count == 0)
        {
            // 没有待显示的消息
            Close();
            return;
        }
        GC_Notice_Data data = newsNotice.GetFirstBroadcastData();
        curMsgId = data.msg_id;
        messageLabel.text = data.notice_content;
        messageLabel.transform.localPosition = new Vector3(barWidth / 2f, messageLabel.transform.localPosition.y, 0);
    }

    void Update()
    {
        if (curMsgId == null || messageLabel == null)
        {
            return;
        }
        Vector3 pos = messageLabel.transform.localPosition;
        pos.x -= moveSpeed * Time.deltaTime;
        messageLabel.transform.localPosition = pos;
        if (pos.x < -barWidth / 2f - messageLabel.width)
        {
            NewsNoticeManager.GetInstance().DeleteBroadcastDataById(curMsgId);
            curMsgId = null;
            ShowNext();
        }
    }

    private void Close()
    {
        curMsgId = null;
        NewsNoticeManager.GetInstance().bShowBroadcastUI = false;
        NewsNoticeManager.GetInstance().bShowingBroadcastUI = false;
        UnityHelp.HideBroadcastBarUI();
    }
}
