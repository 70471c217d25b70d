// Stand-in for iTween: ValueTo, MoveTo, PunchScale, Stop, Hash, easeLinear and the EaseType values the scripts name.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens run as a component on the target GameObject: each frame it moves the value toward its
/// end over "time" seconds and sends "onupdate" with the value; at the end it sends "oncomplete"
/// and removes itself. Callbacks go to the "...target" GameObject named with them, else to the
/// tweened one. An ease not named is linear.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutCubic
	}

	private enum TweenKind
	{
		Value,
		Move,
		PunchScale
	}

	private TweenKind m_Kind;
	private Hashtable m_Args;
	private float m_Duration;
	private float m_Elapsed;
	private bool m_bStarted;

	private float m_FromValue;
	private float m_ToValue;
	private Vector3 m_FromVector;
	private Vector3 m_ToVector;

	/// <summary> Builds the argument table from name, value pairs. </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary> Tweens a number from "from" to "to", handing each value to "onupdate". </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, TweenKind.Value, args);
	}

	/// <summary> Moves the target in world space to "x", "y", "z" (an axis not given stays). </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, TweenKind.Move, args);
	}

	/// <summary> Shakes the target's scale by "amount", dying down to the scale it started with. </summary>
	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, TweenKind.PunchScale, args);
	}

	/// <summary> Stops every tween running on the target; their callbacks are not sent. </summary>
	public static void Stop(GameObject target)
	{
		iTween[] tweens = target.GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			tweens[i].enabled = false;
			Destroy(tweens[i]);
		}
	}

	/// <summary>
	/// Linear ease in the (time, start, change, duration) form: start plus the share of change
	/// that time is of duration.
	/// </summary>
	public static float easeLinear(float time, float start, float change, float duration)
	{
		return change * time / duration + start;
	}

	private static void Launch(GameObject target, TweenKind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_Kind = kind;
		tween.m_Args = args;
		tween.m_Duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
	}

	private void Update()
	{
		if (!m_bStarted)
		{
			m_bStarted = true;
			Send("onstart", null);
			Begin();
		}

		m_Elapsed += Time.deltaTime;
		float t = m_Duration > 0f ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1f;
		Apply(t);

		if (t >= 1f)
		{
			enabled = false;
			Send("oncomplete", null);
			Destroy(this);
		}
	}

	/// <summary> Takes the start and end values when the tween starts running. </summary>
	private void Begin()
	{
		switch (m_Kind)
		{
		case TweenKind.Value:
			m_FromValue = Convert.ToSingle(m_Args["from"]);
			m_ToValue = Convert.ToSingle(m_Args["to"]);
			break;
		case TweenKind.Move:
			m_FromVector = transform.position;
			m_ToVector = m_FromVector;
			if (m_Args.Contains("x")) m_ToVector.x = Convert.ToSingle(m_Args["x"]);
			if (m_Args.Contains("y")) m_ToVector.y = Convert.ToSingle(m_Args["y"]);
			if (m_Args.Contains("z")) m_ToVector.z = Convert.ToSingle(m_Args["z"]);
			break;
		case TweenKind.PunchScale:
			m_FromVector = transform.localScale;
			m_ToVector = m_Args.Contains("amount") ? (Vector3)m_Args["amount"] : Vector3.zero;
			break;
		}
	}

	private void Apply(float t)
	{
		float eased = Ease(t);
		switch (m_Kind)
		{
		case TweenKind.Value:
			Send("onupdate", m_FromValue + (m_ToValue - m_FromValue) * eased);
			break;
		case TweenKind.Move:
			transform.position = m_FromVector + (m_ToVector - m_FromVector) * eased;
			Send("onupdate", null);
			break;
		case TweenKind.PunchScale:
			// Three swings that die away to nothing at the end.
			float swing = Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
			transform.localScale = m_FromVector + m_ToVector * swing;
			Send("onupdate", null);
			break;
		}
	}

	private float Ease(float t)
	{
		object ease = m_Args["easetype"];
		if (ease is EaseType)
		{
			switch ((EaseType)ease)
			{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutCubic:
				float u = 1f - t;
				return 1f - u * u * u;
			}
		}
		return t;
	}

	/// <summary> Sends the callback named under key, with value when there is one. </summary>
	private void Send(string key, object value)
	{
		string method = m_Args[key] as string;
		if (method == null)
			return;
		GameObject receiver = m_Args[key + "target"] as GameObject;
		if (receiver == null)
			receiver = gameObject;
		if (value != null)
			receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}
