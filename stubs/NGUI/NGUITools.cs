// Stand-in for NGUI (Tasharen Entertainment): its helpers.
// NGUITools, NGUIText, RealTime, BetterList<T>, Localization.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers for the object hierarchy, layers and cameras.
/// </summary>
public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		SetActive(go, state, true);
	}

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>
	/// A new empty object under parent, at its origin, on its layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// <summary>
	/// A copy of prefab under parent, at its origin, on its layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null) Attach(parent, go);
		return go;
	}

	/// <summary>
	/// A copy of the prefab component's object under parent, at its origin, on its layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, Component prefab)
	{
		return AddChild(parent, (prefab != null) ? prefab.gameObject : null);
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>
	/// Destroys the object; a GameObject first leaves its parent, so its siblings can be laid out again at once.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>
	/// The camera on an object of that layer, else the main camera.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		Camera[] cameras = Camera.allCameras;
		for (int i = 0; i < cameras.Length; ++i)
		{
			if (cameras[i] != null && cameras[i].gameObject.layer == layer) return cameras[i];
		}
		return Camera.main;
	}

	/// <summary>
	/// The component on the object or the nearest one above it.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>
	/// The corners of the camera's view at that depth: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public static Vector3[] GetWorldCorners(Camera cam, float depth)
	{
		return new Vector3[] {
			cam.ViewportToWorldPoint(new Vector3(0f, 0f, depth)),
			cam.ViewportToWorldPoint(new Vector3(0f, 1f, depth)),
			cam.ViewportToWorldPoint(new Vector3(1f, 1f, depth)),
			cam.ViewportToWorldPoint(new Vector3(1f, 0f, depth)) };
	}

	/// <summary>
	/// Puts every object under t (not t itself) on the layer.
	/// </summary>
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	/// <summary>
	/// Puts the object and everything under it on the layer.
	/// </summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		SetChildLayer(go.transform, layer);
	}

	/// <summary>
	/// A random integer from min to max, both included.
	/// </summary>
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}
}

/// <summary>
/// Text helpers: NGUI's markup and the printed size of a text in the font of the label last made current.
/// </summary>
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
	}

	/// <summary>The font size set by UILabel.UpdateNGUIText.</summary>
	internal static int fontSize = 16;

	/// <summary>
	/// The text without NGUI's markup: [RRGGBB], [RRGGBBAA], [-], [b] [i] [u] [s] [sub] [sup] [c] [url=...] and
	/// their closing forms.
	/// </summary>
	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			if (text[i] == '[')
			{
				int len = SymbolLength(text, i);
				if (len > 0)
				{
					i += len;
					continue;
				}
			}
			sb.Append(text[i]);
			++i;
		}
		return sb.ToString();
	}

	static int SymbolLength(string text, int index)
	{
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return 0;
		string inner = text.Substring(index + 1, close - index - 1);
		int len = close - index + 1;
		switch (inner)
		{
			case "-":
			case "b": case "/b":
			case "i": case "/i":
			case "u": case "/u":
			case "s": case "/s":
			case "sub": case "/sub":
			case "sup": case "/sup":
			case "c": case "/c":
			case "/url":
				return len;
		}
		if (inner.StartsWith("url=")) return len;
		if (inner.Length == 6 || inner.Length == 8)
		{
			for (int i = 0; i < inner.Length; ++i)
			{
				if (System.Uri.IsHexDigit(inner[i]) == false) return 0;
			}
			return len;
		}
		return 0;
	}

	/// <summary>
	/// Width of the widest line and height of all lines, in the current font size: a half-width glyph for each
	/// ASCII character and a full one for any other.
	/// </summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = StripSymbols(text).Split('\n');
		float width = 0f;
		for (int i = 0; i < lines.Length; ++i)
		{
			float w = 0f;
			for (int c = 0; c < lines[i].Length; ++c) w += (lines[i][c] < 128) ? fontSize * 0.5f : fontSize;
			if (w > width) width = w;
		}
		return new Vector2(width, lines.Length * fontSize);
	}
}

/// <summary>
/// Time between the last two frames on the real clock, whatever Time.timeScale is.
/// Kept by a hidden object, made on first use, that lives across scene loads.
/// </summary>
public class RealTime : MonoBehaviour
{
	static RealTime mInstance;

	float mRealTime;
	float mRealDelta;

	public static float deltaTime
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("_RealTime");
				Object.DontDestroyOnLoad(go);
				mInstance = go.AddComponent<RealTime>();
				mInstance.mRealTime = Time.realtimeSinceStartup;
			}
			return mInstance.mRealDelta;
		}
	}

	void Update()
	{
		float rt = Time.realtimeSinceStartup;
		mRealDelta = Mathf.Clamp(rt - mRealTime, 0f, 1f);
		mRealTime = rt;
	}
}

/// <summary>
/// NGUI's growable list.
/// </summary>
public class BetterList<T>
{
	List<T> mList = new List<T>();

	public void Add(T item)
	{
		mList.Add(item);
	}

	public T[] ToArray()
	{
		return mList.ToArray();
	}
}

/// <summary>
/// NGUI's localisation. No dictionary is loaded here, so Get gives back the key, as NGUI does for a key it
/// does not know.
/// </summary>
public static class Localization
{
	static string mLanguage = "English";

	public static string language { get { return mLanguage; } }

	public static string Get(string key)
	{
		return key;
	}
}
