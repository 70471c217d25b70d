// Stand-in for NGUI (Tasharen Entertainment): the event parts the scripts call.
// EventDelegate (and the list.Set shorthand), UIEventListener, UIEventTrigger, UIButtonColor, UIButton, UIButtonMessage, UIToggle,
// UIToggledObjects, UIToggledComponents, UIInput, UIPlaySound, UICamera.
// The input-driven messages (OnClick, OnPress, OnDrag...) arrive by SendMessage, as NGUI's UICamera sends them;
// there is no UICamera raycasting here, so code clicks by sending the message, calling UIButton.OnClick or
// running EventDelegate.Execute on a list.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One handler of an NGUI event list: a callback, or a method of a MonoBehaviour found by name.
/// A copy made by Instantiate keeps the target and method name (the target remapped into the copy), not the callback.
/// </summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mCallback;

	public EventDelegate() { }

	/// <summary>
	/// Calls the target's parameterless method of that name (public or not) when executed.
	/// </summary>
	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCallback = null;
	}

	/// <summary>
	/// Runs the handler; false when there is nothing to run (no callback, or the target is gone).
	/// </summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;

		MethodInfo method = null;
		for (System.Type type = mTarget.GetType(); type != null && method == null; type = type.BaseType)
			method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
			return false;
		}
		try
		{
			method.Invoke(mTarget, null);
		}
		catch (TargetInvocationException e)
		{
			// The handler's own exception, not the reflection wrapper.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	/// <summary>
	/// Runs every handler of the list in order. A handler may change the list (Set clears it); the walk
	/// then goes on over what is left.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
		}
	}

	/// <summary>
	/// Replaces the handlers of the list with this one callback.
	/// </summary>
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		Add(list, callback);
	}

	/// <summary>
	/// Adds the callback at the end of the list (added twice, it runs twice).
	/// </summary>
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return;
		EventDelegate del = new EventDelegate();
		del.mCallback = callback;
		list.Add(del);
	}
}

/// <summary>
/// The short form list.Set(callback) of EventDelegate.Set(list, callback).
/// </summary>
public static class EventDelegateListExtensions
{
	public static void Set(this List<EventDelegate> list, EventDelegate.Callback callback)
	{
		EventDelegate.Set(list, callback);
	}
}

/// <summary>
/// Per-object click and press delegates, fed by the OnClick and OnPress messages.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	/// <summary>
	/// The object's listener, added on first use.
	/// </summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>
/// Event lists run by the input messages that reach this object.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDragOver = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();

	void OnPress(bool pressed) { EventDelegate.Execute(pressed ? onPress : onRelease); }
	void OnClick() { EventDelegate.Execute(onClick); }
	void OnDragOver(GameObject go) { EventDelegate.Execute(onDragOver); }
	void OnDragOut(GameObject go) { EventDelegate.Execute(onDragOut); }
	void OnDrag(Vector2 delta) { EventDelegate.Execute(onDrag); }
	void OnDragEnd() { EventDelegate.Execute(onDragEnd); }
}

/// <summary>
/// The colours a button's target takes in its states; only stored here (nothing is drawn).
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.white;
	public Color defaultColor = Color.white;

	protected virtual void Awake()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}
}

/// <summary>
/// A clickable button: the OnClick message runs onClick while the button is enabled.
/// </summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;

	/// <summary>
	/// Whether clicks are taken; false also while the component itself is disabled.
	/// </summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; }
	}

	/// <summary>
	/// The sprite shown in the normal state; setting it also sets the target's sprite.
	/// </summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = (tweenTarget != null) ? tweenTarget.GetComponent<UISprite>() : null;
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>
/// Sends functionName to target (or to this object) when clicked, with this object as argument.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = (target != null) ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// A check box: a click flips value, and every change of value runs onChange with current set to this toggle.
/// Until Start, value only records startsActive; Start then applies it, running onChange. Toggles of one group
/// (not 0) are tabs: turning one on turns the others off, and a click does not turn the one that is on off.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static readonly List<UIToggle> s_Grouped = new List<UIToggle>();

	public int group = 0;
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else Set(value);
		}
	}

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnEnable()
	{
		if (group != 0)
			s_Grouped.Add(this);
	}

	void OnDisable()
	{
		s_Grouped.Remove(this);
	}

	void OnClick()
	{
		if (enabled && !(group != 0 && value)) value = !value;
	}

	public void Set(bool state)
	{
		Set(state, true);
	}

	public void Set(bool state, bool notify)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;
		// As NGUI: the group's others are turned off first, so their onChange sees none on yet.
		if (state && group != 0)
			foreach (UIToggle other in s_Grouped.ToArray())
				if (other != this && other.group == group)
					other.Set(false, notify);
		mIsActive = state;
		if (!notify) return;

		UIToggle previous = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = previous;
	}
}

/// <summary>
/// Shows the activate objects while the toggle on this object is on.
/// </summary>
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	void Toggle()
	{
		if (!enabled || UIToggle.current == null) return;
		bool state = UIToggle.current.value;
		for (int i = 0; i < activate.Count; ++i)
		{
			if (activate[i] != null) NGUITools.SetActive(activate[i], state);
		}
	}
}

/// <summary>
/// Enables the activate components while the toggle on this object is on.
/// </summary>
public class UIToggledComponents : MonoBehaviour
{
	public List<MonoBehaviour> activate = new List<MonoBehaviour>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	void Toggle()
	{
		if (!enabled || UIToggle.current == null) return;
		bool state = UIToggle.current.value;
		for (int i = 0; i < activate.Count; ++i)
		{
			if (activate[i] != null) activate[i].enabled = state;
		}
	}
}

/// <summary>
/// A text field: keeps its value (cut to characterLimit) and shows it on its label; a change runs onChange.
/// onSubmit is run by the host of the keyboard (there is none here).
/// </summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";
	bool mSelected = false;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>
	/// The text shown while the value is empty.
	/// </summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value;
			if (label != null && string.IsNullOrEmpty(mValue)) label.text = value;
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}
}

/// <summary>
/// Plays a click sound; there is no sound here.
/// </summary>
public class UIPlaySound : MonoBehaviour
{
	public void Play() { }
}

/// <summary>
/// NGUI's input camera. Only its static state is kept: there is no pointer or touch input here, so nothing is
/// hovered or pressed unless a host sets these values.
/// </summary>
public class UICamera : MonoBehaviour
{
	public enum ControlScheme
	{
		Mouse,
		Touch,
		Controller,
	}

	public delegate void OnSchemeChange();

	public class MouseOrTouch
	{
		public bool isOverUI;
	}

	public static GameObject hoveredObject;
	public static GameObject fallThrough;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static MouseOrTouch controller = new MouseOrTouch();
	public static OnSchemeChange onSchemeChange;

	static ControlScheme mScheme = ControlScheme.Touch;
	static List<UICamera> mList = new List<UICamera>();

	/// <summary>
	/// The scheme in use; a change runs onSchemeChange.
	/// </summary>
	public static ControlScheme currentScheme
	{
		get { return mScheme; }
		set
		{
			if (mScheme == value) return;
			mScheme = value;
			if (onSchemeChange != null) onSchemeChange();
		}
	}

	/// <summary>
	/// The camera of the first enabled UICamera.
	/// </summary>
	public static Camera mainCamera
	{
		get { return (mList.Count > 0) ? mList[0].GetComponent<Camera>() : null; }
	}

	/// <summary>
	/// No touch is ever held down here.
	/// </summary>
	public static bool IsPressed(GameObject go)
	{
		return false;
	}

	void OnEnable() { mList.Add(this); }
	void OnDisable() { mList.Remove(this); }
}
