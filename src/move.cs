/*
 * Horizontal drags page a data panel between indices 0 and 5 held in PVPManager.DataSumCurIndex.
 * Drag direction is recorded on the first drag event after a press is applied in OnPress, and
 * FixedUpdate eases ListPanel toward that page.
 */
using UnityEngine;

/* 滑动切换数据页面 */
public class move : MonoBehaviour {

    bool isTouch = false;
    bool isRight = false;
    bool isLeft = false;
    bool isOnDrag = false;
    public int iCurIndex = 0;

    /* UI拖动事件回调 */
    void OnDrag(Vector2 delta)
    {
        // Only the first drag event after a press decides the direction.
        if (!isTouch)
        {
            if (delta.x > 0.5)
            {
                isRight = true;
                isOnDrag = true;
            }
            else if (delta.x < -0.5)
            {
                if (PVPManager.GetInstance().DataSumCurIndex != 5)
                {
                    isLeft = true;
                    isOnDrag = true;
                }
            }
            isTouch = true;
        }
    }

    /* UI按下事件回调 */
    void OnPress()
    {
        // A left drag moves forward and a right drag moves back, keeping the index within 0 to 5.
        if (PVPManager.GetInstance().DataSumCurIndex < 5)
        {
            if (isLeft)
            {
                PVPManager.GetInstance().DataSumCurIndex += 1;
            }

        }

        if (PVPManager.GetInstance().DataSumCurIndex > 0)
        {
            if (isRight)
            {
                PVPManager.GetInstance().DataSumCurIndex -= 1;
            }

        }
        isTouch = false;
        isLeft = false;
        isRight = false;
    }

    void FixedUpdate()
    {
        // Index 2 targets x = -1920, each page being 960 wide; the panel approaches that point
        // gradually.
        PVPManager.GetInstance().ListPanel.transform.localPosition = Vector3.Lerp(PVPManager.GetInstance().ListPanel.transform.localPosition, new Vector3(-PVPManager.GetInstance().DataSumCurIndex * 960, 0, 0), Time.deltaTime * 1f);

    }
}
