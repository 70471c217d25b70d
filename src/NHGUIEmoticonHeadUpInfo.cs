/*
 * Shows one emoticon at a time over its object, creating each emoticon child on first use and
 * caching it by ID. Tweeners on this object fall into a start group (0) and an end group (1);
 * Awake hooks the longest end tween's finish to hide the current emoticon. ShowEmoticon plays the
 * start group for a fresh display, or snaps it to its end when replacing a visible emoticon.
 * HideEmoticon plays the end group, or hides at once when there is none.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class NHGUIEmoticonHeadUpInfo : MonoBehaviour
{
	protected const int startTweenGroup = 0;
	protected const int endTweenGroup = 1;
	protected GameObject selectedEmoticon;
	protected UITweener[] uiTweeners;
	protected Dictionary<int, GameObject> emoticons = new Dictionary<int, GameObject>();

	private void Awake()
	{
		uiTweeners = GetComponents<UITweener>();
		
		if (uiTweeners != null)
		{
			float duration = 0f;
			UITweener longestTweenAnim = null;
			for (int i = 0; i < uiTweeners.Length; i++)
			{
				// Only end-group durations are compared, and delay is ignored, so the hide fires
				// when the longest end tween finishes.
				if (uiTweeners[i].tweenGroup == endTweenGroup)
				{
					float animDuration = uiTweeners[i].duration;
					if (duration < animDuration)
					{
						duration = animDuration;
						longestTweenAnim = uiTweeners[i];
					}
				}
			}
			
			if (longestTweenAnim != null)
			{
				EventDelegate.Add(longestTweenAnim.onFinished, delegate ()
					{
						OnEmoticonFinishTweenning();
					}
				);			
			}
		}
	}
	
	public void ShowEmoticon(int emoticonID)
	{
		bool reverseTweening = false;
		// Replacing a visible emoticon hides it at once and stops any running end tweens, so a
		// hide already in progress cannot later clear the new one.
		if (selectedEmoticon != null)
		{
			selectedEmoticon.SetActive(false);
			selectedEmoticon = null;
			reverseTweening = true;
			if (uiTweeners != null)
			{
				for (int i = 0; i < uiTweeners.Length; i++)
				{
					if (uiTweeners[i].tweenGroup == endTweenGroup)
					{
						uiTweeners[i].enabled = false;						
					}
				}
			}
		}
		
		GameObject tmpGameObject;
		// An ID with no table row or no prefab returns here, after any previous emoticon has
		// already been hidden and cleared.
		if (!emoticons.TryGetValue(emoticonID, out tmpGameObject))
		{
			DataDialogEmoticon ddd = TableData<TableDialogEmoticon, DataDialogEmoticon>.Instance.Find(emoticonID);
			if (ddd == null)
			{
				return;
			}
			
			GameObject eo = NHAssets.Load<GameObject>(ddd.PrefabPath());
			if (eo == null)
			{
				return ;
			}
			
			tmpGameObject = NGUITools.AddChild(gameObject, eo);
			// Cached children are reused on later calls, so each ID loads its prefab once per
			// head-up object.
			emoticons.Add(emoticonID, tmpGameObject);
		}
		tmpGameObject.SetActive(true);
		selectedEmoticon = tmpGameObject;
		
		if (reverseTweening)
		{
			if (uiTweeners != null)
			{
				for (int i = 0; i < uiTweeners.Length; i++)
				{
					if (uiTweeners[i].tweenGroup == startTweenGroup)
					{
						// A factor of 1 is the end of the start tweens, so a swap shows the new
						// emoticon fully without replaying the entrance.
						uiTweeners[i].tweenFactor = 1.0f;
					}
				}
			}
		}
		else
		{
			if (uiTweeners != null)
			{
				for (int i = 0; i < uiTweeners.Length; i++)
				{
					if (uiTweeners[i].tweenGroup == startTweenGroup)
					{
						uiTweeners[i].ResetToBeginning();
						uiTweeners[i].PlayForward();
					}
				}
			}
		}
	}
	
	public void HideEmoticon()
	{
		if (selectedEmoticon == null)
		{
			return;
		}

		bool hasEndTweenGroup = false;
		if (uiTweeners != null)
		{
			for (int i = 0; i < uiTweeners.Length; i++)
			{
				if (uiTweeners[i].tweenGroup == endTweenGroup)
				{
					uiTweeners[i].ResetToBeginning();
					uiTweeners[i].PlayForward();
					hasEndTweenGroup = true;
				}
			}
		}
		
		// With no end-group tweener, nothing would ever call OnEmoticonFinishTweenning, so the
		// emoticon is hidden right here.
		if (!hasEndTweenGroup)
		{
			if (selectedEmoticon != null)
			{
				selectedEmoticon.SetActive(false);
				selectedEmoticon = null;
			}
		}
	}
	
	private void OnEmoticonFinishTweenning()
	{
		if (selectedEmoticon != null)
		{
			selectedEmoticon.SetActive(false);
			selectedEmoticon = null;
		}
	}
}
