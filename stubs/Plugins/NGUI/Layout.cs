// Replacement for NGUI (not its code): containers written from the game's calls. UIGrid and UITable
// lay their active children out (at Start, on Reposition, and on the frame after repositionNow is set);
// a scroll view moves its own transform; a progress bar or slider keeps a 0..1 value and shows it as
// its foreground sprite's fill.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Children in fixed cells: left to right then down (Horizontal), or down then right (Vertical).</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	/// <summary>Cells in a line before the next line starts; 0 = one line.</summary>
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in Children(transform, sorting == Sorting.Alphabetic))
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f - cellHeight * y, z)
				: new Vector3(cellWidth * y, 0f - cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
		}
	}

	/// <summary>The active children, in sibling order or by name.</summary>
	internal static List<Transform> Children(Transform parent, bool byName)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in parent)
			if (t != null && t.gameObject.activeSelf) list.Add(t);
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}

/// <summary>
/// Children in rows of <see cref="columns"/> (0 = one row), each cell as big as the widgets under the
/// child; a column is as wide as its widest child and a row as high as its highest, plus padding.
/// </summary>
public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic }

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> list = UIGrid.Children(transform, sorting == Sorting.Alphabetic);
		int n = list.Count, cols = columns > 0 ? columns : Math.Max(n, 1);
		Rect[] bounds = new Rect[n];
		float[] colWidth = new float[cols], rowHeight = new float[(n + cols - 1) / cols];
		for (int i = 0; i < n; i++)
		{
			bounds[i] = Bounds(list[i]);
			colWidth[i % cols] = Math.Max(colWidth[i % cols], bounds[i].width);
			rowHeight[i / cols] = Math.Max(rowHeight[i / cols], bounds[i].height);
		}
		float y = 0;
		for (int r = 0; r < rowHeight.Length; r++)
		{
			float x = 0;
			for (int c = 0; c < cols && r * cols + c < n; c++)
			{
				Transform t = list[r * cols + c];
				Rect b = bounds[r * cols + c];
				float py = direction == Direction.Down ? -(y + padding.y) - (b.y + b.height) : y + padding.y - b.y;
				t.localPosition = new Vector3(x + padding.x - b.x, py, t.localPosition.z);
				x += colWidth[c] + padding.x * 2;
			}
			y += rowHeight[r] + padding.y * 2;
		}
	}

	/// <summary>The rectangle of the active widgets under <paramref name="t"/>, in its own space.</summary>
	static Rect Bounds(Transform t)
	{
		bool any = false;
		float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
		foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = t.InverseTransformPoint(corner);
				if (!any) { x0 = x1 = p.x; y0 = y1 = p.y; any = true; }
				x0 = Math.Min(x0, p.x); x1 = Math.Max(x1, p.x);
				y0 = Math.Min(y0, p.y); y1 = Math.Max(y1, p.y);
			}
		return new Rect(x0, y0, x1 - x0, y1 - y0);
	}
}

/// <summary>Scrolling moves the scroll view's own transform; ResetPosition puts it back where it started.</summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;

	bool mHasStart;
	Vector3 mStart;

	void Awake() { Remember(); }

	void Remember()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStart = transform.localPosition;
	}

	public void MoveRelative(Vector3 relative)
	{
		Remember();
		transform.localPosition += relative;
	}

	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStart;
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; ForceUpdate(); } }

	/// <summary>0..1 (clamped).</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			ForceUpdate();
		}
	}

	/// <summary>Shows the value on the foreground: a sprite's fillAmount.</summary>
	public void ForceUpdate()
	{
		if (mFG is UISprite sprite) sprite.fillAmount = mValue;
	}
}

public class UISlider : UIProgressBar { }
