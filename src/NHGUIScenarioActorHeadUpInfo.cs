/*
 * Drives the overhead widget of a scenario NPC: the name label, a quest indicator icon created
 * lazily under its anchor, and emoticon display forwarded to NHGUIEmoticonHeadUpInfo, each call
 * doing nothing when its widget is unassigned.
 */
using UnityEngine;

/// <summary>
/// 마을 NPC(ScenarioActor) 머리 위 정보 : 이름, 퀘스트 표시, 감정 표현.
/// NHScenarioActorHeadUpInfo 가 만들고 NHGUIFollowTarget 으로 NPC 를 따라간다.
/// </summary>
public class NHGUIScenarioActorHeadUpInfo : MonoBehaviour
{
	public UILabel uiLabName;
	[Tooltip("퀘스트 표시 아이콘이 붙을 위치")]
	public GameObject uiGoQuestMarkAnchor;
	public NHGUIEmoticonHeadUpInfo uiEmoticon;

	protected ScenarioActor owner;
	protected IconPackage questMark = null;

	public void SetOwner(ScenarioActor _owner)
	{
		owner = _owner;
	}

	public void SetScenarioActorName(string name)
	{
		if (uiLabName != null)
			uiLabName.text = name;
	}

	public void SetQuestMarkType(NHIndicator.eIndicatorType type)
	{
		if (uiGoQuestMarkAnchor == null)
			return;

		// The indicator package is loaded once at the anchor and reused by later calls. If loading
		// fails, the next call tries again.
		if (null == questMark)
			questMark = IconPackage.Load(uiGoQuestMarkAnchor, "Indicator");
		if (null == questMark)
			return;

		// None clears the icon; any other type is passed as its integer value as the Indicator
		// icon index.
		if (type == NHIndicator.eIndicatorType.None)
			questMark.IconClear();
		else
			questMark.SetIcon(IconPackage.eIconType.Indicator, (int)type);
	}

	public void ShowEmoticon(int emoticonID)
	{
		if (uiEmoticon != null)
			uiEmoticon.ShowEmoticon(emoticonID);
	}

	public void HideEmoticon()
	{
		if (uiEmoticon != null)
			uiEmoticon.HideEmoticon();
	}
}
