// Replacement for NGUI (not its code): widgets, panels, the UI root and anchors, written from the
// game's calls. Nothing is drawn; each widget keeps its state (text, sprite, atlas, texture, colour,
// alpha, depth, size, pivot) in serialized fields, so views can set it and Instantiate copies it.
using UnityEngine;

/// <summary>Anything with an alpha that TweenAlpha can fade: a widget or a panel.</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

/// <summary>An atlas of sprites; only a name here (loaded as blank art).</summary>
public class UIAtlas : Object { }

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			int p = (int)mPivot;
			float x0 = -(p % 3) * 0.5f * mWidth, y0 = -(2 - p / 3) * 0.5f * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			Transform t = transform;
			return new[]
			{
				t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)),
				t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0)),
			};
		}
	}

	/// <summary>Native size where the art says it (textures), and a scale of (±1, ±1, 1).</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(s.x < 0 ? -1 : 1, s.y < 0 ? -1 : 1, 1);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] protected string mText = "";
	[SerializeField] protected int mFontSize = 16;
	[SerializeField] protected Effect mEffectStyle = Effect.None;
	[SerializeField] protected Color mEffectColor = Color.black;

	/// <summary>Never null: setting null leaves an empty text.</summary>
	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
}

public class UISprite : UIWidget
{
	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName;
	[SerializeField] protected float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	[SerializeField] protected Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>Takes the texture's size when it has one (blank art has none).</summary>
	public override void MakePixelPerfect()
	{
		if (mTexture != null && mTexture.width > 0 && mTexture.height > 0)
		{
			mWidth = mTexture.width;
			mHeight = mTexture.height;
		}
		base.MakePixelPerfect();
	}
}

public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth;
	[SerializeField] protected string mSortingLayerName;
	[SerializeField] protected int mSortingOrder;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public string sortingLayerName { get { return mSortingLayerName; } set { mSortingLayerName = value; } }
	public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
}

/// <summary>The top of a UI tree: the virtual screen is manualHeight units high (the root is not scaled here).</summary>
/// <summary>Scales its object so that manualHeight units of the UI make 2 world units, as NGUI's root does.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	void Awake() { Update(); }

	void Update()
	{
		float scale = 2f / manualHeight;
		transform.localScale = new Vector3(scale, scale, scale);
	}
}

/// <summary>
/// Keeps its object on a side of the virtual screen of the UIRoot above it (manualHeight high, as wide
/// as the screen's aspect), moved by relativeOffset times that screen's size. Placed after Start and
/// again after ScreenSizeChanged.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;

	bool mPlace = true;

	public void ScreenSizeChanged() { mPlace = true; }

	void Update()
	{
		if (!mPlace) return;
		mPlace = false;
		UIRoot root = GetComponentInParent<UIRoot>();
		float h = root != null ? root.manualHeight : Screen.height;
		float w = Screen.height > 0 ? h * Screen.width / Screen.height : h;
		float x = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? -0.5f
			: side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 0.5f : 0f;
		float y = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? -0.5f
			: side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 0.5f : 0f;
		Vector3 p = new Vector3((x + relativeOffset.x) * w, (y + relativeOffset.y) * h, 0);
		if (root != null && root.transform != transform) p = root.transform.TransformPoint(p);
		p.z = transform.position.z;
		transform.position = p;
	}
}
