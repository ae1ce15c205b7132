// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture):
// headless, they draw nothing and keep the state the code sets and reads.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// One edge of an anchored rectangle: target, its relative position on the target and a pixel offset.
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	// Anchors all four edges to the object: left and bottom to its lower left corner, right and top
	// to its upper right one, each moved by the given pixels. Nothing is laid out headless.
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = (go != null) ? go.transform : null;
		leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
		leftAnchor.relative = 0f; rightAnchor.relative = 1f; bottomAnchor.relative = 0f; topAnchor.relative = 1f;
		leftAnchor.absolute = left; rightAnchor.absolute = right; bottomAnchor.absolute = bottom; topAnchor.absolute = top;
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mWidth = 100;
	int mHeight = 100;
	int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }

	public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Where the pivot sits on the rectangle: (0,0) lower left to (1,1) upper right.
	internal Vector2 pivotOffset
	{
		get
		{
			float x = (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) ? 0f
				: (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) ? 1f : 0.5f;
			float y = (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) ? 0f
				: (mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) ? 1f : 0.5f;
			return new Vector2(x, y);
		}
	}

	// Fits the object's box collider, if it has one, to the widget's rectangle.
	public void ResizeCollider()
	{
		BoxCollider[] boxes = GetComponents<BoxCollider>();
		if (boxes.Length == 0 || !gameObject.activeInHierarchy) return;
		BoxCollider box = boxes[0];
		Vector2 po = pivotOffset;
		box.center = new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, box.center.z);
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}
}

public class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	static readonly UIAtlas s_Blank = new UIAtlas();
	UIAtlas mAtlas;

	/// <summary>The atlas set, or else a blank one: a prefab's sprite holds the atlas of its art,
	/// which the repo does not have.</summary>
	public UIAtlas atlas { get { return mAtlas ?? s_Blank; } set { mAtlas = value; } }

	public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
	public Material material { get; set; }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline = 2 }

	public enum Overflow { ShrinkContent, ResizeFreely = 2 }

	string mText = "";
	GameFont.CustomFontType mFontType;
	UIFont mFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public int fontSize { get; set; } = 16;

	public Effect effectStyle { get; set; }

	public Color effectColor { get; set; } = Color.black;

	public Overflow overflowMethod { get; set; }

	public int maxLineCount { get; set; }

	public bool supportEncoding { get; set; } = true;

	public Color gradientBottom { get; set; } = new Color(0.7f, 0.7f, 0.7f);

	// Picks the label's font out of the game's shared fonts by kind.
	public GameFont.CustomFontType DynamicFontType
	{
		get { return mFontType; }
		set
		{
			mFontType = value;
			mFont = value == GameFont.CustomFontType.SimHei ? GameFont.GetInstance().GetSimheiFont() : GameFont.GetInstance().GetArialFont();
		}
	}
}
