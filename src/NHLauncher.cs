/*
 * Startup script that applies options and a resolution check on Awake, then plays a splash movie,
 * fades, and preloads the Connect scene, activating it only after the fade-out ends.
 */
using UnityEngine;
using System.Collections;

public class NHLauncher : MonoBehaviour {

	// Use this for initialization
	void Awake ()
	{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		OptionMgr.OptionSet();
		if (Screen.width >= 1280)
		{
			// The ratio must match exactly: 1920x1080 gives the same float as 1280/720, and
			// 2560x1600 the same as 1280/800, so both are set to 1280 wide; any other ratio keeps
			// its resolution.
			float fRatio = (float)Screen.width / (float)Screen.height;

			//16:9 해상도 수정
			if (fRatio == 1280.0f / 720.0f)
			{
				Screen.SetResolution(1280, 720, true);
			}

			//16:10 해상도에 수정
			else if (fRatio == 1280.0f / 800.0f)
			{
				Screen.SetResolution(1280, 800, true);
			}
		}
		StartCoroutine(StartCI());
	}

	private IEnumerator StartCI()
	{
		Handheld.PlayFullScreenMovie("gp_play_splash.mp4", new Color(0.96862745f, 0.96862745f, 0.96862745f), FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
		yield return NHLevelTransaction.FadeIn(null);
		yield return new WaitForSeconds(3f);

		bool fadeOutFinished = false;
		NHLevelTransaction.FadeOut(() => fadeOutFinished = true);
		AsyncOperation ao = Application.LoadLevelAsync("Connect");
		ao.allowSceneActivation = false;
		// With activation off, Unity holds progress at 0.9 and isDone false, so this loop ends at
		// 0.9 and the next one waits for the fade.
		while(!ao.isDone && ao.progress < 0.9f)
			yield return null;

		while(!fadeOutFinished)
			yield return null;
		
		ao.allowSceneActivation = true;
	}
}
