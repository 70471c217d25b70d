// Stand-in for NGUI (Tasharen Entertainment): the widgets the scripts call.
// UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIAtlas, UISpriteData, UIProgressBar, UISlider,
// UIRoot, UITextList, TypewriterEffect, UIColorPicker.
// Nothing is drawn: widgets keep the values they are given; sizes, pivots and corners are computed from them.
// The values are serialized fields, so a copy made by Instantiate keeps them, as in Unity.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of widgets and panels: cached object and transform, alpha, and the anchor target.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	[SerializeField] Transform mAnchor;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	/// <summary>
	/// Anchors this rectangle to the target (kept; no layout follows from it here).
	/// </summary>
	public void SetAnchor(GameObject go)
	{
		mAnchor = (go != null) ? go.transform : null;
	}

	public void SetAnchor(Transform t)
	{
		mAnchor = t;
	}

	/// <summary>
	/// A point of this object's local space in world space.
	/// </summary>
	protected Vector3 LocalToWorld(Vector3 p)
	{
		Transform t = cachedTransform;
		Vector3 s = t.lossyScale;
		return t.position + t.rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
	}
}

/// <summary>
/// A rectangle of width by height around its pivot, with a colour and a depth.
/// </summary>
public class UIWidget : UIRect
{
	public enum Pivot
	{
		Center,
		Left,
	}

	public Pivot pivot = Pivot.Center;
	public int depth = 0;

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>
	/// Bottom-left, top-left, top-right, bottom-right, in local space.
	/// </summary>
	public Vector3[] localCorners
	{
		get
		{
			float x0 = (pivot == Pivot.Left) ? 0f : -0.5f * mWidth;
			float y0 = -0.5f * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	/// <summary>
	/// The local corners in world space.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < 4; ++i) corners[i] = LocalToWorld(corners[i]);
			return corners;
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>
	/// Would size the widget to its art; there is no art here, so the size stays.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}

/// <summary>
/// Base of the sprite widgets: fill amount and gradient colour.
/// </summary>
public class UIBasicSprite : UIWidget
{
	public Color gradientTop = Color.white;

	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
	}
}

/// <summary>
/// A sprite of an atlas, named by spriteName.
/// </summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

/// <summary>
/// A widget that shows a texture.
/// </summary>
public class UITexture : UIBasicSprite
{
	public bool fixedAspect = false;

	[SerializeField] Material mMaterial;
	[SerializeField] Texture mTexture;

	public Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

/// <summary>
/// A text widget.
/// </summary>
public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ResizeFreely,
		ResizeHeight,
	}

	public Color effectColor = Color.black;

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set { mText = (value != null) ? value : ""; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = value; }
	}

	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set { mTrueTypeFont = value; }
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; }
	}

	/// <summary>
	/// Makes this label's font settings the ones NGUIText measures with.
	/// </summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
	}
}

/// <summary>
/// One sprite of an atlas.
/// </summary>
[System.Serializable]
public class UISpriteData
{
	public string name;
}

/// <summary>
/// A sprite atlas: its material and texture, and its sprites by name (none are loaded here).
/// </summary>
public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;

	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public Texture texture { get { return (spriteMaterial != null) ? spriteMaterial.mainTexture : null; } }

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < mSprites.Count; ++i)
		{
			if (mSprites[i].name == name) return mSprites[i];
		}
		return null;
	}
}

/// <summary>
/// A bar filled from 0 to 1.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;

	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp(value, 0f, 1f); }
	}
}

public class UISlider : UIProgressBar
{
}

/// <summary>
/// The root of a UI hierarchy.
/// </summary>
public class UIRoot : MonoBehaviour
{
	static List<UIRoot> mRoots = new List<UIRoot>();

	void OnEnable() { mRoots.Add(this); }
	void OnDisable() { mRoots.Remove(this); }

	/// <summary>
	/// Sends the message to every object under every enabled root.
	/// </summary>
	public static void Broadcast(string funcName)
	{
		UIRoot[] roots = mRoots.ToArray();
		for (int i = 0; i < roots.Length; ++i)
		{
			if (roots[i] != null) roots[i].BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>
/// A scrolling list of text lines; it holds none here, so Clear has nothing to drop.
/// </summary>
public class UITextList : MonoBehaviour
{
	public void Clear() { }
}

/// <summary>
/// Types the text of the label on this object a few characters at a time, from when it is enabled or reset.
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
	const float CharsPerSecond = 20f;

	UILabel mLabel;
	string mFullText = "";
	float mShown = 0f;
	bool mActive = false;
	bool mReset = true;

	public bool isActive { get { return mActive; } }

	void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	public void ResetToBeginning()
	{
		Finish();
		mReset = true;
		mActive = true;
	}

	/// <summary>
	/// Shows the whole text at once and ends the typing.
	/// </summary>
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (!mReset && mLabel != null) mLabel.text = mFullText;
	}

	void Update()
	{
		if (!mActive) return;
		if (mReset)
		{
			mReset = false;
			mShown = 0f;
			mLabel = GetComponent<UILabel>();
			mFullText = (mLabel != null) ? mLabel.text : "";
		}
		if (mLabel == null)
		{
			mActive = false;
			return;
		}
		mShown += RealTime.deltaTime * CharsPerSecond;
		int count = Mathf.FloorToInt(mShown);
		if (count >= mFullText.Length)
		{
			mLabel.text = mFullText;
			mActive = false;
		}
		else
		{
			mLabel.text = mFullText.Substring(0, count);
		}
	}
}

/// <summary>
/// A colour picker: the one in use and its chosen colour.
/// </summary>
public class UIColorPicker : MonoBehaviour
{
	public static UIColorPicker current;

	public Color value = Color.white;
}
