// Stand-in for NGUI's layout parts (UIGrid, UITable, UIScrollView, UIDragScrollView): the grid
// puts its active children in cells of cellWidth x cellHeight, the table puts them in rows and
// columns by the size of their widgets, the scroll view keeps where its content stands. Pointer
// drags and the mouse wheel do not exist headless.
using System.Collections.Generic;
using UnityEngine;

// Bounds of the active widgets below an object, in another object's local space.
static class NGUIMath
{
	internal static bool CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, out Vector3 min, out Vector3 max)
	{
		min = Vector3.zero;
		max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector2 po = w.pivotOffset;
			float x0 = -po.x * w.width, y0 = -po.y * w.height;
			float x1 = x0 + w.width, y1 = y0 + w.height;
			foreach (Vector3 corner in new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) })
			{
				Vector3 v = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!any) { min = v; max = v; any = true; }
				else { min = NGUIMath.Min(min, v); max = NGUIMath.Max(max, v); }
			}
		}
		return any;
	}

	internal static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }

	internal static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }

	// How far a rectangle has to move to lie within an area (or to cover it, if it is larger).
	internal static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = Vector2.zero;
		float contentX = maxRect.x - minRect.x, contentY = maxRect.y - minRect.y;
		float areaX = maxArea.x - minArea.x, areaY = maxArea.y - minArea.y;
		if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
		if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }
		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	// The children to lay out: the active ones (all, unless hideInactive), sorted as asked.
	internal static List<Transform> GetChildList(Transform parent, bool hideInactive, int sorting)
	{
		var list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || (t && t.gameObject.activeInHierarchy)) list.Add(t);
		}
		if (sorting == 1) list.Sort((a, b) => string.Compare(a.name, b.name));
		else if (sorting == 2) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == 3) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	// Lays the children out again at the next update.
	public bool repositionNow { set { if (value) enabled = true; } }

	void Start() { Reposition(); enabled = false; }

	void Update() { Reposition(); enabled = false; }

	public List<Transform> GetChildList() { return NGUIMath.GetChildList(transform, hideInactive, (int)sorting); }

	// The child at that place of the layout, or null past its end.
	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return (index < list.Count) ? list[index] : null;
	}

	// Takes a child out of the layout and closes the gap (the child stays where it is).
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (list.Remove(t)) { ResetPosition(list); return true; }
		return false;
	}

	public void Reposition() { ResetPosition(GetChildList()); }

	// Left to right, then the next line down (Horizontal), or top to bottom, then the next column
	// (Vertical); maxPerLine cells a line, 0 for no limit.
	void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;

	public bool repositionNow { set { if (value) enabled = true; } }

	void Start() { Reposition(); enabled = false; }

	void LateUpdate() { Reposition(); enabled = false; }

	// Children go left to right, `columns` a line (0: one line), each line below (Down) or above
	// (Up) the one before; every cell is as wide as the widest child of its column and as high as
	// the highest of its line, plus padding on each side.
	public void Reposition()
	{
		List<Transform> children = NGUIMath.GetChildList(transform, hideInactive, (int)sorting);
		int count = children.Count;
		if (count == 0) return;
		int lines = columns > 0 ? count / columns + 1 : 1;
		int perLine = columns > 0 ? columns : count;

		var bmin = new Vector3[count];
		var bmax = new Vector3[count];
		var colMin = new Vector3[perLine];
		var colMax = new Vector3[perLine];
		var lineMin = new Vector3[lines];
		var lineMax = new Vector3[lines];

		int x = 0, y = 0;
		for (int i = 0; i < count; ++i)
		{
			Transform t = children[i];
			NGUIMath.CalculateRelativeWidgetBounds(t, t, out Vector3 mn, out Vector3 mx);
			Vector3 s = t.localScale;
			mn = new Vector3(mn.x * s.x, mn.y * s.y, mn.z * s.z);
			mx = new Vector3(mx.x * s.x, mx.y * s.y, mx.z * s.z);
			bmin[i] = mn; bmax[i] = mx;
			colMin[x] = NGUIMath.Min(colMin[x], mn); colMax[x] = NGUIMath.Max(colMax[x], mx);
			lineMin[y] = NGUIMath.Min(lineMin[y], mn); lineMax[y] = NGUIMath.Max(lineMax[y], mx);
			if (++x >= columns && columns > 0) { x = 0; ++y; }
		}

		float xOffset = 0f, yOffset = 0f;
		x = 0; y = 0;
		for (int i = 0; i < count; ++i)
		{
			Transform t = children[i];
			Vector3 mn = bmin[i], mx = bmax[i];
			Vector3 pos = t.localPosition;
			pos.x = xOffset - colMin[x].x + padding.x;
			float spare = (mx.y - mn.y - lineMax[y].y + lineMin[y].y) * 0.5f;
			if (direction == Direction.Down) pos.y = -yOffset - mx.y + spare - padding.y;
			else pos.y = yOffset - mn.y - spare + padding.y;
			xOffset += colMax[x].x - colMin[x].x + padding.x * 2f;
			t.localPosition = pos;
			if (++x >= columns && columns > 0)
			{
				x = 0; ++y;
				xOffset = 0f;
				yOffset += lineMax[y - 1].y - lineMin[y - 1].y + padding.y * 2f;
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;

	public UIProgressBar verticalScrollBar;

	// Called while the content glides on after a drag; headless nothing glides.
	public OnDragNotification onMomentumMove;

	UIPanel mPanel;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	void Awake()
	{
		mPanel = GetComponent<UIPanel>();
		mStartPosition = transform.localPosition;
		if (mPanel != null) mStartClipOffset = mPanel.clipOffset;
	}

	// How far the content would have to move to fill the view: negative y when it is pulled
	// down past its top, positive when pulled up past its bottom, zero within its bounds.
	public Vector3 constrainOffset
	{
		get
		{
			if (!NGUIMath.CalculateRelativeWidgetBounds(transform, transform, out Vector3 min, out Vector3 max)) return Vector3.zero;
			Vector2 size = mPanel != null ? mPanel.GetViewSize() : new Vector2(Screen.width, Screen.height);
			Vector2 center = mPanel != null ? mPanel.clipOffset : Vector2.zero;
			return NGUIMath.ConstrainRect(min, max, center - size * 0.5f, center + size * 0.5f);
		}
	}

	// Puts the content back where it stood at the start.
	public void ResetPosition()
	{
		transform.localPosition = mStartPosition;
		if (mPanel != null) mPanel.clipOffset = mStartClipOffset;
	}

	// Press, drag and wheel steps come from the pointer, which the headless run has none of.
	public void Press(bool pressed) { }

	public void Drag() { }

	public void Scroll(float delta) { }
}

public class UIDragScrollView : MonoBehaviour
{
}
