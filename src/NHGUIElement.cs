/*
 * Pooled GUI element that returns itself to the "GUI" pool when its longest child tween ends.
 * Awake finds the tweener with the greatest delay plus duration and hooks its finish to the
 * despawn. OnSpawned rewinds and re-enables every tweener, so each reuse plays from the start. The
 * static Spawn takes an instance from the same pool and fits it under a parent.
 */
using UnityEngine;
using PathologicalGames;

public class NHGUIElement : MonoBehaviour
{
	protected UITweener[] tweeners;

	private void Awake()
	{
		tweeners = GetComponentsInChildren<UITweener>();

		float duration = 0f;

		UITweener longestTweenAnim = null;

		for (int i = 0; i < tweeners.Length; i++)
		{
			float animDuration = tweeners[i].delay + tweeners[i].duration;

			// Strict less-than keeps the first of equally long tweeners; if every total is zero,
			// none is chosen and nothing despawns the element.
			if (duration < animDuration)
			{
				duration = animDuration;
				longestTweenAnim = tweeners[i];
			}
		}

		if (longestTweenAnim != null)
		{
			EventDelegate.Add(longestTweenAnim.onFinished, delegate ()
				{
					OnFinishTweenning();
				}
			);
		}
	}
	
	private void OnSpawned()
	{
		foreach (var tween in tweeners)
		{
			tween.ResetToBeginning();
			tween.enabled = true;
		}
	}

	private void OnFinishTweenning()
	{
		PathologicalGames.PoolManager.Pools["GUI"].Despawn(transform, PoolManager.Pools["GUI"].transform);
	}

	static public GameObject Spawn(GameObject parent, GameObject prefab)
	{
		GameObject go = PathologicalGames.PoolManager.Pools["GUI"].Spawn(prefab.transform).gameObject;

		// With a null parent the instance keeps whatever placement the pool gave it; only the root
		// gets the parent's layer, not its children.
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}

		return go;
	}
}
