// Stand-in for the HUDText add-on of NGUI (Tasharen Entertainment), in the project's customised copy:
// HUDText (with the four-argument Add), HUDRoot, UIFollowTarget (with ActorTatget and IsVisible).
using UnityEngine;

/// <summary>
/// Floating text over a target; the texts would be drawn and fade out, so Add shows nothing here.
/// </summary>
public class HUDText : MonoBehaviour
{
	public int fontSize = 20;

	public void Add(object obj, Color c, float stayDuration, int fontSize)
	{
	}
}

/// <summary>
/// Marks the object under which HUD texts are created; go is the last one awakened.
/// </summary>
public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake() { go = gameObject; }

	void OnDestroy()
	{
		if (go == gameObject) go = null;
	}
}

/// <summary>
/// Keeps a HUD object over a world target. Each frame it checks whether the target is inside the game camera's view
/// and shows or hides its children to match (IsVisible). ActorTatget is the actor the HUD belongs to.
/// </summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	/// <summary>The HUD's actor (an Actor; typed by its base here, as nothing reads it back).</summary>
	public MonoBehaviour ActorTatget;

	bool mIsVisible = true;

	public bool IsVisible { get { return mIsVisible; } }

	void Start()
	{
		if (target == null)
		{
			enabled = false;
			return;
		}
		if (gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
		SetVisible(false);
	}

	void LateUpdate()
	{
		if (target == null || gameCamera == null) return;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		bool visible = pos.z > 0f && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f;
		if (visible != mIsVisible) SetVisible(visible);
	}

	void SetVisible(bool val)
	{
		mIsVisible = val;
		for (int i = 0; i < transform.childCount; ++i)
			NGUITools.SetActive(transform.GetChild(i).gameObject, val);
	}
}
