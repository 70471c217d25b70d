/*
 * Connects an actor in the world to its head-up widget on screen. CreateGUI creates the widget
 * prefab under a UI anchor, points the widget's follow component at this transform and gives it
 * the owning Actor. Every other method forwards to that widget only once it exists. OnEnable,
 * OnDisable and OnDestroy tie the widget's enabled flag and lifetime to this component.
 */
using UnityEngine;

public class NHHeadUpInfo : MonoBehaviour 
{
	protected NHGUIHeadUpInfo uiHeadUpInfo;

	private void OnEnable()
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.enabled = true;
		}
	}

	private void OnDisable()
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.enabled = false;
		}
	}

	private void OnDestroy()
	{
		if (uiHeadUpInfo != null)
		{
			// The widget is parented under the UI anchor, not under this object, so it does not go
			// away with this object and has to be destroyed here.
			Destroy(uiHeadUpInfo.gameObject);
		}
	}

	/// <summary>
	/// 카메라를 지정합니다. 타겟 추적을 위한 카메라를 지정하는 것입니다.
	/// </summary>
	/// <param name="camera"></param>
	public void SetCamera(Camera camera)
	{
		if (uiHeadUpInfo != null)
		{
			NHGUIFollowTarget followTarget = uiHeadUpInfo.GetComponent<NHGUIFollowTarget>();
			if (followTarget != null)
			{
				followTarget.gameCamera = camera;
			}
		}
	}

	public void CreateGUI(GameObject anchor, GameObject prefab)
	{
		// Runs only once; any later call keeps the widget that was already built.
		if (uiHeadUpInfo != null)
			return;

		if (anchor == null || prefab == null)
		{
			// With no anchor or prefab no widget can exist, so this object switches itself off
			// instead.
			this.gameObject.SetActive(false);
			return;
		}

		// GetComponentInParent checks this object itself before it walks up the hierarchy.
		Actor owner = this.transform.GetComponentInParent<Actor>();

		GameObject obj = NGUITools.AddChild(anchor, prefab);
		if (obj != null)
		{
			NHGUIFollowTarget followTarget = obj.GetComponent<NHGUIFollowTarget>();
			if (followTarget != null)
			{
				followTarget.target = this.transform;
			}

			uiHeadUpInfo = obj.GetComponent<NHGUIHeadUpInfo>();
			if (uiHeadUpInfo != null)
			{
				uiHeadUpInfo.SetOwner(owner);
			}
		}

		SetHPBarVisible(true);
	}

	public void ShowHitDamageAmount(float amount, AttackType attackType)
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.ShowHitDamageAmount(amount, attackType);
		}
	}

	public void ShowHealDamageAmount(float amount)
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.ShowHealDamageAmount(amount);
		}
	}

	public void ShowBuffText(string strText, bool buff)
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.ShowBuffText(strText, buff);
		}
	}

	public void SetHPBarVisible(bool visible)
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.SetHPBarVisible(visible);
		}
	}

	public void UpdateCharacterInfo()
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.UpdateCharacterInfo();
		}
	}

	public void ShowSpeechText(string text, float duration = 2.0f)
	{
		if (uiHeadUpInfo != null)
		{
			// Speech text and emoticons share the slot above the head, so showing one hides the
			// other; ShowEmoticon does the same in reverse.
			uiHeadUpInfo.HideEmoticon();
			uiHeadUpInfo.ShowSpeechText(text, duration);
		}
	}

	public void HideSpeechText()
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.HideSpeechText();
		}
	}

	public void ShowEmoticon(int emoticonID, float duration)
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.HideSpeechText();
			uiHeadUpInfo.ShowEmoticon(emoticonID, duration);
		}
	}

	public void HideEmoticon()
	{
		if (uiHeadUpInfo != null)
		{
			uiHeadUpInfo.HideEmoticon();
		}
	}
}
