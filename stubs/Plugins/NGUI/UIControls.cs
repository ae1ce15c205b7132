// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIButtonScale, UIToggle, UIInput,
// UIProgressBar, UIScrollBar): they keep their values; pointer effects (hover and press colours
// and scales) have no pointer to follow headless. A click on a toggle switches it.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	Color mDefaultColor = Color.white;

	// The colour of the button at rest; the button's widget takes it at once.
	public Color defaultColor
	{
		get { return mDefaultColor; }
		set
		{
			mDefaultColor = value;
			UIWidget w = GetComponent<UIRect>() as UIWidget;
			if (w != null) w.color = value;
		}
	}
}

public class UIButton : UIButtonColor
{
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
	bool mValue;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	// A change calls onChange while the toggle is active.
	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			if (NGUITools.GetActive(this)) EventDelegate.Execute(onChange);
		}
	}

	// A click switches the toggle while it is enabled.
	void OnClick() { if (enabled) value = !value; }
}

public class UIInput : MonoBehaviour
{
	static UIInput selection;

	string mValue = "";

	// The label that shows the text typed (the first label below the input where none is set).
	public UILabel label;

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label == null) label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = mValue;
		}
	}

	// The input that has the keyboard focus, at most one at a time.
	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;

	public Transform thumb;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	// Between 0 and 1; a change calls onChange while the bar is active.
	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (NGUITools.GetActive(this)) EventDelegate.Execute(onChange);
			ForceUpdate();
		}
	}

	// Would redraw the bar's foreground and thumb for the value; headless nothing is drawn.
	public void ForceUpdate() { }
}

public class UIScrollBar : UIProgressBar
{
}
