/*
 * Forwards touch input from a UI object to an NGUI scroll view, and turns fast horizontal swipes
 * into a change of the chosen team position. OnDrag classifies each drag delta: a mostly vertical
 * move drags the scroll view, while a mostly horizontal one is not passed on and sets a direction
 * flag only beyond 20 units. The next OnPress applies the flag by stepping RoleManager's position
 * with wrap-around between 1 and 5 and raising bIniButtonPos, so the team screen redraws on its
 * next Update; the press then goes to the scroll view.
 */
using UnityEngine;

/// <summary>
/// A script you can attach to any object that would like to pass the drag events to a UIScrollView.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag Scroll View New")]
public class UIDragScrollViewNew : MonoBehaviour
{
	public UIScrollView scrollView;

    /// <summary>
    /// Hidden serialized field; OnEnable moves its value into scrollView when scrollView is empty,
    /// then clears it.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    UIScrollView draggablePanel;
	Transform mTrans;
	UIScrollView mScroll;
	/// <summary>
	/// True when scrollView came from, or matches, the nearest parent scroll view; in that case it
	/// is searched again after each release.
	/// </summary>
	bool mAutoFind = false;
    private bool isTouch = false;
    private bool isRight=false;
    private bool isLeft=false;
    private bool isOnDrag = false;
    Vector2 deltaPos;
    
	void OnEnable ()
	{
		mTrans = transform;

        if (scrollView == null && draggablePanel != null)
        {
            scrollView = draggablePanel;
            draggablePanel = null;
        }

		FindScrollView();
	}

	/// <summary>
	/// Find the scroll view to work with.
	/// </summary>

	void FindScrollView ()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(mTrans);

		if (scrollView == null)
		{
			scrollView = sv;
			mAutoFind = true;
		}
		else if (scrollView == sv)
		{
			mAutoFind = true;
		}
		mScroll = scrollView;
	}

	void Start () { FindScrollView(); }

	void OnPress (bool pressed)
	{
        // A right swipe steps back, wrapping position 1 to 5.
        if (isOnDrag && isRight)
        {
            RoleManager rM = RoleManager.getInstance();
            
            short curPos = rM.GetCurrentChoosePos();
            curPos--;
            if (curPos <= 0)
            {
                curPos = 5;
            }
            rM.SetCurrentChoosePos(curPos);
            rM.bIniButtonPos = true;
            isTouch = false;
            isLeft = false;
            isRight = false;
        }
        else if (isOnDrag && isLeft)
        {
            // A left swipe steps forward, wrapping position 5 to 1.
            RoleManager rM = RoleManager.getInstance();
                        
            short curPos = rM.GetCurrentChoosePos();
            curPos++;
            if (curPos > 5)
            {
                curPos = 1;
            }
            rM.SetCurrentChoosePos(curPos);
            rM.bIniButtonPos = true;
            isTouch = false;
            isLeft = false;
            isRight = false;
        }
        
		// If the scroll view is valid and the object is active
        if (mAutoFind && mScroll != scrollView)
        {
            mScroll = scrollView;
            mAutoFind = false;
        }
		if (scrollView && enabled && NGUITools.GetActive(gameObject))
		{
			scrollView.Press(pressed);

            if (!pressed && mAutoFind)
            {
                scrollView = NGUITools.FindInParents<UIScrollView>(mTrans);
                mScroll = scrollView;
            }
		}
        
	}

	/// <summary>
	/// Drag event simply moves the scroll view.
	/// </summary>
    
	void OnDrag (Vector2 delta)
	{
        deltaPos = delta;
        // Only per-event deltas over 20 units count, so a slow horizontal drag neither swipes nor
        // scrolls.
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            if (delta.x > 20)
            {
                isRight = true;
                isOnDrag = true;
            }
            else if (delta.x < -20)
            {
                isLeft = true;
                isOnDrag = true;
            }
        }
        else if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Drag();
        }
	}
    void OnScroll(float delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Scroll(delta);
        }
    }
}
