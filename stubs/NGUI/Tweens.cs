// Stand-in for NGUI (Tasharen Entertainment): tweening and animation playing.
// UITweener, TweenPosition, TweenRotation, TweenAlpha, TweenScale, UIPlayTween, ActiveAnimation, UIPlayAnimation.
// Tweeners run in Update on real time (RealTime), as NGUI's do by default, so they also end while the game is paused.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// Base of the tweens: while enabled, moves its factor from 0 to 1 (or back) over duration seconds after delay,
/// then disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		BounceIn,
	}

	public Method method = Method.Linear;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mWaited = 0f;
	float mFactor = 0f;
	float mDirection = 1f;

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp(value, 0f, 1f); }
	}

	protected virtual void Start()
	{
		Update();
	}

	protected virtual void Update()
	{
		float delta = RealTime.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mWaited = 0f;
		}
		if (mWaited < delay)
		{
			mWaited += delta;
			return;
		}

		mFactor += ((duration > 0f) ? delta / duration : 1f) * mDirection;

		if (duration <= 0f || (mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
		{
			mFactor = Mathf.Clamp(mFactor, 0f, 1f);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>
	/// Replaces the onFinished handlers with this one.
	/// </summary>
	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// <summary>
	/// Plays towards 1 (forward) or towards 0, from the current factor.
	/// </summary>
	void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>
	/// Back to the start of the current direction (0 forward, 1 in reverse), with the delay to wait again.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	void Sample(float factor, bool isFinished)
	{
		float val = factor;
		if (method == Method.BounceIn) val = 1f - BounceOut(1f - factor);
		OnUpdate(val, isFinished);
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	/// <summary>
	/// Applies the shaped factor (0 at from, 1 at to).
	/// </summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}

/// <summary>
/// Tweens the local position.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}

	/// <summary>
	/// Tweens the object from where it is to pos over duration seconds, adding the tween if it has none.
	/// </summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = go.GetComponent<TweenPosition>();
		if (comp == null) comp = go.AddComponent<TweenPosition>();
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.duration = duration;
		comp.PlayForward();
		comp.ResetToBeginning();
		if (duration <= 0f)
		{
			comp.tweenFactor = 1f;
			comp.OnUpdate(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

/// <summary>
/// Tweens the local rotation between two sets of Euler angles.
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool quaternionLerp = false;

	public Transform cachedTransform { get { return transform; } }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		cachedTransform.localRotation = quaternionLerp
			? Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor)
			: Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}
}

/// <summary>
/// Tweens the alpha of the widget or panel on this object.
/// </summary>
public class TweenAlpha : UITweener
{
	[SerializeField] float mFrom = 1f;
	[SerializeField] float mTo = 1f;

	/// <summary>
	/// The alpha of the widget or panel on this object (1 when it has none).
	/// </summary>
	public float value
	{
		get
		{
			UIRect rect = GetComponent<UIRect>();
			return (rect != null) ? rect.alpha : 1f;
		}
		set
		{
			UIRect rect = GetComponent<UIRect>();
			if (rect != null) rect.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(mFrom, mTo, factor);
	}
}

/// <summary>
/// Tweens the local scale.
/// </summary>
public class TweenScale : UITweener
{
	[SerializeField] Vector3 mFrom = Vector3.one;
	[SerializeField] Vector3 mTo = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(mFrom, mTo, factor);
	}
}

/// <summary>
/// Plays the group-0 tweens of tweenTarget; when every one of them has ended, runs onFinished.
/// A missing or inactive target plays nothing and never finishes.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public bool resetOnPlay = false;
	public bool resetIfDisabled = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	List<UITweener> mPlaying = new List<UITweener>();

	public void Play(bool forward)
	{
		mPlaying.Clear();
		if (tweenTarget == null || !tweenTarget.activeInHierarchy) return;

		UITweener[] tweens = tweenTarget.GetComponents<UITweener>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			UITweener tw = tweens[i];
			if (tw.tweenGroup != 0) continue;
			bool reset = resetOnPlay || (resetIfDisabled && !tw.enabled);
			if (forward) tw.PlayForward();
			else tw.PlayReverse();
			if (reset) tw.ResetToBeginning();
			mPlaying.Add(tw);
		}
	}

	void Update()
	{
		if (mPlaying.Count == 0) return;
		for (int i = 0; i < mPlaying.Count; ++i)
		{
			if (mPlaying[i] != null && mPlaying[i].enabled) return;
		}
		mPlaying.Clear();
		EventDelegate.Execute(onFinished);
	}
}

/// <summary>
/// Plays an animation clip and, when its length has passed, runs onFinished and sends callWhenFinished to
/// eventReceiver. The handlers stay for the next Play.
/// </summary>
public class ActiveAnimation : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool mPlaying = false;
	float mRemaining = 0f;

	public static ActiveAnimation Play(Animation anim, Direction playDirection)
	{
		return Play(anim, null, playDirection);
	}

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
	{
		if (anim == null) return null;
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();

		AnimationClip clip = string.IsNullOrEmpty(clipName) ? anim.clip : anim.GetClip(clipName);
		if (string.IsNullOrEmpty(clipName)) anim.Play();
		else anim.Play(clipName);

		aa.mRemaining = (clip != null) ? clip.length : 0f;
		aa.mPlaying = true;
		aa.enabled = true;
		return aa;
	}

	void Update()
	{
		if (!mPlaying) return;
		mRemaining -= Time.deltaTime;
		if (mRemaining > 0f) return;
		mPlaying = false;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Plays an animation on click; only its type is used.
/// </summary>
public class UIPlayAnimation : MonoBehaviour
{
}
