// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIButtonScale, UIToggle, UIInput,
// UIProgressBar, UIScrollBar): they keep their values; pointer effects (hover and press colours
// and scales) have no pointer to follow headless.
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
	public bool value { get; set; }
}

public class UIInput : MonoBehaviour
{
	static UIInput selection;

	string mValue = "";

	// As NGUI's input, the text shows in its label (the first label below it, where the prefab names none).
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UILabel[] labels = GetComponentsInChildren<UILabel>(true);
			if (labels.Length > 0) labels[0].text = mValue;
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
