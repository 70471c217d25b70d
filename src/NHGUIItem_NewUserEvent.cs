/*
 * Shows one day of a new-user attendance reward: every anchor gets the same reward item and its
 * name, and one of two widgets is made visible to mark the day as pending or completed. Clicking
 * either widget calls the action set through OnClickFunc.
 */
using UnityEngine;

public class NHGUIItem_NewUserEvent : MonoBehaviour
{
	public UILabel uiLabDayTitle;
	public Animation uiAnimComplete;

	public UIWidget[] uiWidgetOnOff;
	public UILabel[] uiLabInfo;
	public GameObject[] uiGoAnchor;

	RewardItemPackage[] uiRwdPackage = null;

	System.Action m_ClickFunc = null;

	void Awake()
	{
		for (int i = 0, max = uiWidgetOnOff.Length; i < max; i++)
		{
			UIEventListener.Get(uiWidgetOnOff[i].gameObject).onClick = (GameObject param) =>
			{
				if (null != m_ClickFunc)
					m_ClickFunc();
			};
		}
	}

	public void SetNewUserEventItem(int day, int reward, bool isNotComplete = true)
	{
		// Sized once to the number of anchors and reused on later calls.
		if (uiRwdPackage == null)
			uiRwdPackage = new RewardItemPackage[uiGoAnchor.Length];

		uiLabDayTitle.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.ATTENDANCE_REWARDDESC), day);

		for (int i = 0, max = uiGoAnchor.Length; i < max; ++i)
		{
			CommFunc.MakeRWDListItem(uiGoAnchor[i], ref uiRwdPackage[i], reward);

			uiLabInfo[i].text = uiRwdPackage[i].rwdItemName;
			uiWidgetOnOff[i].alpha = 0;
		}

		uiAnimComplete.gameObject.SetActive(!isNotComplete);
		// Index 0 marks the day as not yet completed and index 1 as completed; OnCompleteUserEvent
		// switches to index 1 and plays the completion animation.
		uiWidgetOnOff[isNotComplete ? 0 : 1].alpha = 1;
	}

	public void OnClickFunc(System.Action clickFunc)
	{
		m_ClickFunc = clickFunc;
	}

	public void OnCompleteUserEvent()
	{
		for (int i = 0, max = uiWidgetOnOff.Length; i < max; i++)
			uiWidgetOnOff[i].alpha = 0;

		uiWidgetOnOff[1].alpha = 1;

		uiAnimComplete.gameObject.SetActive(true);

		uiAnimComplete.Play();
	}
}
