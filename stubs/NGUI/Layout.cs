// Stand-in for NGUI (Tasharen Entertainment): layout of children and anchoring.
// UIGrid, UITable, UIAnchor, UIViewport.
// Grids and tables place their active children at Start and whenever repositionNow is set (on the next Update) or
// Reposition is called. A grid places them in one row, cellWidth apart (NGUI's default arrangement); a table stacks
// them downwards, each under the previous by the height of its widgets. Anchors and viewports only keep their values.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its active children in a row, cellWidth apart, in child order or by onCustomSort.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Custom,
	}

	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public Sorting sorting = Sorting.None;
	public System.Comparison<Transform> onCustomSort;

	bool mReposition = false;

	/// <summary>
	/// Set to reposition on the next Update (this also enables the grid).
	/// </summary>
	public bool repositionNow
	{
		get { return mReposition; }
		set
		{
			if (!value) return;
			mReposition = true;
			enabled = true;
		}
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (!mReposition) return;
		mReposition = false;
		Reposition();
	}

	/// <summary>
	/// The active children, sorted as the grid places them.
	/// </summary>
	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			t.localPosition = new Vector3(i * cellWidth, 0f, t.localPosition.z);
		}
	}
}

/// <summary>
/// Stacks its active children downwards from its origin, each under the previous by the height of its widgets.
/// </summary>
public class UITable : MonoBehaviour
{
	bool mReposition = false;

	/// <summary>
	/// Set to reposition on the next Update (this also enables the table).
	/// </summary>
	public bool repositionNow
	{
		get { return mReposition; }
		set
		{
			if (!value) return;
			mReposition = true;
			enabled = true;
		}
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (!mReposition) return;
		mReposition = false;
		Reposition();
	}

	public void Reposition()
	{
		mReposition = false;
		Transform myTrans = transform;
		float y = 0f;
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!t.gameObject.activeSelf) continue;

			// The child's widgets, top and bottom, measured from the child's own position in the table's space.
			float top = 0f, bottom = 0f;
			bool any = false;
			UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
			for (int w = 0; w < widgets.Length; ++w)
			{
				Vector3[] corners = widgets[w].worldCorners;
				for (int c = 0; c < 4; ++c)
				{
					float cy = myTrans.InverseTransformPoint(corners[c]).y - t.localPosition.y;
					if (!any || cy > top) top = cy;
					if (!any || cy < bottom) bottom = cy;
					any = true;
				}
			}

			t.localPosition = new Vector3(t.localPosition.x, y - top, t.localPosition.z);
			y -= top - bottom;
		}
	}
}

/// <summary>
/// Keeps an object on a side of a container or of the screen; the values are kept, nothing is moved.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		Center,
		BottomRight,
	}

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
}

/// <summary>
/// Fits a camera's view to the rectangle between two objects; the values are kept, the camera is not changed.
/// </summary>
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
}
