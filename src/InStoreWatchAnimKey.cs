/*
 * Forwards named steps of the watch sequence: it plays the model's and camera's animations, hides
 * the model, and clears or closes the paired InStoreWatchEffect.
 */
using UnityEngine;

public class InStoreWatchAnimKey : MonoBehaviour
{
	public GameObject WatchModel;
	public GameObject WatchCamera;

	public InStoreWatchEffect effect;

	private void _PlayWatchAni()
	{
		WatchModel.animation.Play();
	}

	private void _PlayWatchCAMPlay()
	{
		WatchCamera.animation.Play();
	}

	private void _DestroyAni()
	{
		WatchModel.SetActive(false);
	}

	private void _CallByReultView()
	{
		effect.CallByReultView();
	}

	private void _EndEnable()
	{
		effect.EffectActive();
	}
}
