/*
 * Extends NGUI's UIWrapContent so each item's callback runs once per real list position.
 * SetWrapContent creates one child per list entry, either from a prefab or as empty objects, then
 * runs a first sort and wrap. Later clip moves call the overridden WrapContent, which initializes
 * only the visible children and, with cullContent, toggles their active state.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
               using UnityEngine;


public class NHWrapContentEx : UIWrapContent
{
	bool inAdvenceMakeLock = false; //인 에드번스 생성 상태에서 아이템의 인덱스 기준 처리
	int inAdvenceMakeCount = 0;
	Dictionary<int, bool> initializedItem = new Dictionary<int, bool> ();

	protected void Start ()
	{
	}

	public void SetWrapContent (GameObject obj, int totalCount, OnInitializeItem func, bool inAdvenceMake = false, int inAdvenceCount = 0)
	{
		if(CacheScrollView() == false)
			return;

		if (mScroll != null)
		{
			mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
		}

		maxIndex = totalCount - 1;
		onInitializeItem = func;

		if (inAdvenceMake)
		{
			for (int i = 0, imax = totalCount; i < imax; ++i)
			{
				NGUITools.AddChild(gameObject);
			}

			// In the empty-object mode, only real indexes below inAdvenceMakeCount are initialized
			// during the first sort and wrap. The lock is cleared at the end, so later scrolling
			// initializes the rest.
			inAdvenceMakeLock = true;
			if (inAdvenceCount == 0)
				inAdvenceMakeCount = (int)(mHorizontal ? mPanel.width / itemSize : mPanel.height / itemSize) + 1;
			else
				inAdvenceMakeCount = inAdvenceCount;
			inAdvenceMakeCount = Math.Min(totalCount, inAdvenceMakeCount);
		}
		else
		{
			for (int i = 0, imax = totalCount; i < imax; ++i)
			{
				NGUITools.AddChild(gameObject, obj);
			}
		}

		SpringPanel.Begin(mPanel.gameObject, Vector3.zero, 8);

		SortBasedOnScrollMovement();
		WrapContent();

		inAdvenceMakeLock = false;
	}

	public int GetChildCount ()
	{
		return mChildren.Count;
	}

	public void ClearChildList ()
	{
		while (mChildren.Count > 0)
		{
			NGUITools.Destroy (mChildren [mChildren.Count - 1].gameObject);
			mChildren.Remove(mChildren [mChildren.Count - 1]);
		}

		// Clearing initializedItem lets a rebuilt list run the callback again for every index.
		initializedItem.Clear ();
	}

	public override void WrapContent ()
	{
		float extents = itemSize * mChildren.Count * 0.5f;

		Vector3[] corners = mPanel.worldCorners;

		for (int i = 0; i < 4; ++i)
		{
			Vector3 v = corners [i];
			v = mTrans.InverseTransformPoint (v);
			corners [i] = v;
		}

		Vector3 center = Vector3.Lerp (corners [0], corners [2], 0.5f);

		bool allWithinRange = true;

		float ext2 = extents * 2f;
		if (mHorizontal)
		{
			float min = corners [0].x - itemSize;
			float max = corners [2].x + itemSize;

			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren [i];
				float distance = t.localPosition.x - center.x;

				// Any child farther than half the content span from the view centre turns on
				// restrictWithinPanel.
				if (distance > extents || distance < -extents)
				{
					allWithinRange = false;
				}

				distance += mPanel.clipOffset.x - mTrans.localPosition.x;

				// After the clip offset is added, a child counts as visible within one itemSize
				// beyond the clipped corners.
				bool visible = distance > min && distance < max;

				if (visible)
				{
					UpdateItem (t, i);
				}

				if (cullContent)
				{
					// Children currently pressed are left in their present active state.
					if (!UICamera.IsPressed (t.gameObject))
					{
						NGUITools.SetActive (t.gameObject, visible, false);
					}
				}
			}
		}
		else
		{
			float min = corners [0].y - itemSize;
			float max = corners [2].y + itemSize;

			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren [i];
				float distance = t.localPosition.y - center.y;

				if (distance > extents || distance < -extents)
				{
					allWithinRange = false;
				}


				distance += mPanel.clipOffset.y - mTrans.localPosition.y;
				bool visible = distance > min && distance < max;


				if (visible)
				{
					UpdateItem (t, i);
				}

				if (cullContent)
				{
					distance += mPanel.clipOffset.y - mTrans.localPosition.y;
					
					if (!UICamera.IsPressed (t.gameObject))
					{
						NGUITools.SetActive (t.gameObject, visible, false);
					}
				}
			}
		}

		mScroll.restrictWithinPanel = !allWithinRange;
		mScroll.InvalidateBounds ();
	}

	protected override void UpdateItem (Transform item, int index)
	{
		if (onInitializeItem != null)
		{
			// The real index comes from position: vertical y -300 with itemSize 100 gives 3, and
			// horizontal uses x directly.
			int realIndex =
				mScroll.movement == UIScrollView.Movement.Vertical ? Mathf.RoundToInt (-item.localPosition.y / itemSize)
				: Mathf.RoundToInt (item.localPosition.x / itemSize);

			if(inAdvenceMakeLock && (realIndex >= inAdvenceMakeCount))
				return;

			bool initialized = false;
			// Each real index triggers onInitializeItem once until ClearChildList, so a reused
			// child landing on an index already seen is not refreshed.
			if(!initializedItem.TryGetValue(realIndex, out initialized))
			{
				onInitializeItem(item.gameObject, index, realIndex);
				initializedItem.Add(realIndex, true);
			}
		}
	}
}
