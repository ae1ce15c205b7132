// Stand-in for NGUI's UIPanel, UIRoot and UIAnchor: the panel keeps its depth, alpha, render
// queue and clip offset; the root gives the UI's height in virtual pixels; the anchor keeps its
// offsets and, as NGUI's does by default, switches itself off after its first update.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, StartAt }

	float mAlpha = 1f;

	public RenderQueue renderQueue = RenderQueue.Automatic;

	public int startingRenderQueue = 3000;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get; set; }

	public Vector2 clipOffset { get; set; }

	// A panel that clips nothing sees the whole screen.
	public Vector2 GetViewSize() { return new Vector2(Screen.width, Screen.height); }
}

public class UIRoot : MonoBehaviour
{
	// The UI is laid out for a fixed 640 pixels of height: the 1136 x 640 screen whose half
	// width (568) GuideController scales its zones by.
	public int activeHeight { get { return 640; } }
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;

	public Vector2 pixelOffset = Vector2.zero;

	// The anchor would place its object against the screen's edge; headless there is no screen
	// to place it on. It runs once, then turns itself off.
	void Update() { enabled = false; }
}
