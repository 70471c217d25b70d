/*
 * Shows a delayed busy indicator: StartActivity schedules ActiveIndicator through Invoke, which
 * activates uiGoIndicator and restarts its rotation tween, and StopActivity cancels any pending
 * call and hides it. Instance creates a persistent object on demand.
 */
using UnityEngine;


public class NHActivityIndicator : MonoBehaviour
{
	#region Singleton
	private static NHActivityIndicator instance;

	private static readonly object padlock = new object();

	public static NHActivityIndicator Instance
	{
		get 
		{
			lock (padlock)
			{
				// The new component's Awake runs inside AddComponent and already assigns instance;
				// the assignment below stores the same object.
				if( instance == null )
				{
					GameObject go = new GameObject("_ActivityIndicator");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<NHActivityIndicator>();
				}

				return instance;
			}
		}
	}
	#endregion

	public GameObject uiGoIndicator;
	public TweenRotation uiTween;

	bool isPlaying = false;

	protected void Awake()
	{
		// Any later copy destroys its own GameObject, so the first instance remains.
		if (instance != null)
		{
			DestroyObject(base.gameObject); // 갖고 있는 GameObject를 제거하는 것
			return;
		}
			
		instance = this;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
			
		DontDestroyOnLoad(gameObject);
	}

	public void StartActivity( float _timeDelay = 1.0f )
	{
		// Negative delays become zero, and zero shows the indicator at once. Other delays cancel a
		// pending call first, so StartActivity(1) called twice 0.5 s apart shows it 1 s after the
		// second call.
		_timeDelay = Mathf.Max(_timeDelay, 0.0f);

		if (_timeDelay == 0.0f)
			ActiveIndicator();
		else
		{
			CancelInvoke("ActiveIndicator");
			Invoke( "ActiveIndicator", _timeDelay );
		}

		// IsPlaying reports true from here, even before the delayed call has shown the indicator.
		isPlaying = true;
	}

	public void StopActivity()
	{
		isPlaying = false;

		CancelInvoke("ActiveIndicator");
		uiGoIndicator.SetActive( false );
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}

	void ActiveIndicator()
	{
		isPlaying = true;
		uiGoIndicator.SetActive( true );
		uiTween.ResetToBeginning();
		uiTween.PlayForward();
	}
}
