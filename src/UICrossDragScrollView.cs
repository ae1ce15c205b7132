/*
 * Routes drags on an item between two nested NGUI scroll views: the nearest UIScrollView above the
 * item and the next one above that. Each gesture is locked to whichever view it engages first.
 * That view is released when the press ends.
 */
using UnityEngine;

public class UICrossDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView_1;
    public UIScrollView scrollView_2; 
    bool isPressed;
    bool isOnDrag_1 = false;
    bool isOnDrag_2 = false;
    public bool ignoreScrollView_1 = false;
    void OnEnable() { FindScrollView(); }
    void FindScrollView()
    {
        scrollView_1 = NGUITools.FindInParents<UIScrollView>(transform);
        // Starting the search at scrollView_1's parent skips scrollView_1 itself.
        scrollView_2 = NGUITools.FindInParents<UIScrollView>(scrollView_1.transform.parent);
    }
    void Start() { FindScrollView(); }

    void OnPress(bool pressed)
    {
        if (scrollView_1 != null && scrollView_2 != null)
        {
            if (!pressed)
            {
                if (isOnDrag_1)
                {
                    isOnDrag_1 = false;
                    // The release goes only to views that this gesture engaged.
                    scrollView_1.Press(false);
                }
                if (isOnDrag_2)
                {
                    isOnDrag_2 = false;
                    scrollView_2.Press(false);
                }
            }
            this.isPressed = pressed;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (scrollView_1 != null && scrollView_2 != null)
        {
            // A move with |delta.y| under 8 goes to the inner view unless the outer one already
            // holds this gesture: (20,3) scrolls the inner view, (2,15) the outer. The first
            // routed drag while pressed sends Press(true) so the view starts tracking.
            if (!ignoreScrollView_1 && Mathf.Abs(delta.y) < 8 && (Mathf.Abs(delta.x) >= 0 && isOnDrag_2 == false))
            {
                if (isOnDrag_1 == false && (this.isPressed))
                {
                    isOnDrag_1 = true;
                    scrollView_1.Press(this.isPressed);
                    scrollView_1.Drag();
                }
                else
                {
                    scrollView_1.Drag();
                }
            }
            else
            {
                // Once the inner view holds this gesture, the outer one is not dragged until
                // release.
                if (isOnDrag_1 == false)
                {
                    if (isOnDrag_2 == false && (this.isPressed))
                    {
                        isOnDrag_2 = true;
                        scrollView_2.Press(this.isPressed);
                        scrollView_2.Drag();
                    }
                    else
                    {
                        scrollView_2.Drag();
                    }
                }
            }
        }
    }
}
