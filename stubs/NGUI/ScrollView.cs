// Stand-in for NGUI (Tasharen Entertainment): panels and scrolling.
// UIPanel, UIScrollView (with the project's maxLine/minLine), UIDragScrollView, UICenterOnChild, UIWrapContent,
// SpringPanel.
// A scroll moves the panel's transform one way and its clip offset the other, so the clip region stays where it
// is while the content moves under it; every change of the clip offset runs the panel's onClipMove.
// There is no dragging here (no input), so the drag notifications are only stored.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A panel: depth, alpha, and a clip region the size of the screen, offset by clipOffset.
/// </summary>
public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;
	public int depth = 0;
	public int sortingOrder = 0;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp(value, 0f, 1f); }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset.x == value.x && mClipOffset.y == value.y) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	/// <summary>
	/// Centre (x, y) and size (z, w) of the clip region in the panel's local space.
	/// </summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetWindowSize();
			return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
		}
	}

	public float width { get { return finalClipRegion.z; } }
	public float height { get { return finalClipRegion.w; } }

	public Vector2 GetViewSize()
	{
		Vector4 cr = finalClipRegion;
		return new Vector2(cr.z, cr.w);
	}

	public Vector2 GetWindowSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	/// <summary>
	/// Bottom-left, top-left, top-right, bottom-right of the clip region, in world space.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - 0.5f * cr.z;
			float y0 = cr.y - 0.5f * cr.w;
			float x1 = x0 + cr.z;
			float y1 = y0 + cr.w;
			return new Vector3[] {
				LocalToWorld(new Vector3(x0, y0, 0f)), LocalToWorld(new Vector3(x0, y1, 0f)),
				LocalToWorld(new Vector3(x1, y1, 0f)), LocalToWorld(new Vector3(x1, y0, 0f)) };
		}
	}

	/// <summary>
	/// The panel on this object or the nearest one above it.
	/// </summary>
	public static UIPanel Find(Transform trans)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null) return panel;
		}
		return null;
	}
}

/// <summary>
/// Scrolls the content of the panel on the same object.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public Vector3 currentMomentum = Vector3.zero;
	/// <summary>The project's scroll limits (its own addition to NGUI), only kept here.</summary>
	public float maxLine = 0f;
	public float minLine = 0f;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>
	/// The box around the active widgets under the scroll view, in its local space (computed on each read).
	/// </summary>
	public Bounds bounds
	{
		get
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < widgets.Length; ++i)
			{
				Vector3[] corners = widgets[i].worldCorners;
				for (int j = 0; j < 4; ++j)
				{
					Vector3 v = transform.InverseTransformPoint(corners[j]);
					min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
					max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
				}
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	/// <summary>
	/// The bounds are computed on each read, so there is nothing to drop.
	/// </summary>
	public void InvalidateBounds() { }

	/// <summary>
	/// Scrolls back to where the content started (clip offset zero) and stops any momentum.
	/// </summary>
	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		UIPanel p = panel;
		if (p == null) return;
		MoveRelative(new Vector3(p.clipOffset.x, p.clipOffset.y, 0f));
	}

	/// <summary>
	/// Moves the content by relative (local units).
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	/// <summary>
	/// Would update the scroll bars; there are none here.
	/// </summary>
	public void UpdatePosition() { }
}

/// <summary>
/// Lets dragging this object scroll scrollView (by default the scroll view above it).
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnEnable()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}
}

/// <summary>
/// Springs the panel above it so a child comes to the centre of the clip region.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	const float SpringStrength = 8f;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null) return;

		Transform pt = panel.cachedTransform;
		Vector4 cr = panel.finalClipRegion;
		Vector3 local = pt.InverseTransformPoint(target.position);
		Vector3 offset = new Vector3(local.x - cr.x, local.y - cr.y, 0f);

		UIScrollView scroll = panel.GetComponent<UIScrollView>();
		if (scroll != null)
		{
			if (scroll.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
			else offset.x = 0f;
		}

		mCenteredObject = target.gameObject;
		SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, SpringStrength);
	}
}

/// <summary>
/// Lays its children out in a row (or a column going down) itemSize apart and hands each to onInitializeItem.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	protected List<Transform> mChildren = new List<Transform>();

	/// <summary>
	/// Finds the panel and scroll view above; false when there is no scroll view.
	/// </summary>
	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = (mPanel != null) ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}

	/// <summary>
	/// Orders the children along the scroll axis (left to right, or top to bottom) and lays them out from 0.
	/// </summary>
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;

		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
		if (mHorizontal) mChildren.Sort(delegate(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); });
		else mChildren.Sort(delegate(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); });

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	protected virtual void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	/// <summary>
	/// Updates the children inside the clip region (those outside are hidden when cullContent is on).
	/// </summary>
	public virtual void WrapContent()
	{
		if (mPanel == null || mTrans == null) return;
		Vector3[] corners = mPanel.worldCorners;
		Vector3 min = mTrans.InverseTransformPoint(corners[0]);
		Vector3 max = mTrans.InverseTransformPoint(corners[2]);

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			float pos = mHorizontal ? t.localPosition.x : t.localPosition.y;
			bool visible = mHorizontal
				? (pos > min.x - itemSize && pos < max.x + itemSize)
				: (pos > min.y - itemSize && pos < max.y + itemSize);
			if (visible) UpdateItem(t, i);
			if (cullContent) NGUITools.SetActive(t.gameObject, visible, false);
		}
	}

	/// <summary>
	/// Hands the item to onInitializeItem with its index along the scroll axis.
	/// </summary>
	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = (mScroll.movement == UIScrollView.Movement.Vertical)
			? Mathf.RoundToInt(item.localPosition.y / itemSize)
			: Mathf.RoundToInt(item.localPosition.x / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}

/// <summary>
/// Springs a panel's position to a target: each frame it covers part of the way (all of it when strength is
/// huge), moving the clip offset against it, and on arrival disables itself and calls onFinished.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	Vector3 mTarget = Vector3.zero;
	float mStrength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.mTarget = pos;
		sp.mStrength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		float step = Mathf.Min(1f, mStrength * RealTime.deltaTime);
		Vector3 after = Vector3.Lerp(before, mTarget, step);
		bool arrived = (after - mTarget).sqrMagnitude < 0.0001f;
		if (arrived) after = mTarget;

		t.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));

		if (arrived)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}
