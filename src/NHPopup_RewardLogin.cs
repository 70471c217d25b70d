/*
 * Lists the login-event rewards in a grid and, when the popup is disabled, sends
 * C2S_EventRewardReq for each listed event's ID. ShowWindow replaces m_eventInfo with the current
 * login events and rebuilds the grid. OnDisable walks that same list, so a popup disabled before
 * any show sends nothing because the list starts empty.
 */
using System.Collections.Generic;

public class NHPopup_RewardLogin : NHGUIPopup<NHPopup_RewardLogin>
{
	public UIGrid uiGrid;

	private RewardItemPackage[] rwdPackage;

	private List<ZenriMex.EventInfo> m_eventInfo = new List<ZenriMex.EventInfo>();

	protected void Awake()
	{
		base.Awake();
	}

	private void OnDisable()
	{
		if (m_eventInfo == null)
		{
			return;
		}
		int i = 0;
		for (int count = m_eventInfo.Count; i < count; i++)
		{
			ZenriMex.ArdorServerCaller.Instance.C2S_EventRewardReq(m_eventInfo[i].ID);
		}
	}
	private void ShowWindow()
	{
		ZenriMex.EventList evnetList = ZenriMex.ArdorServer.MyUser.evnetList;
		List<ZenriMex.EventInfo> eventList = evnetList.GetEventList(ZenriMex.eEventType.Login);
		m_eventInfo = eventList;
		// Old grid children are removed only after an earlier show has created rwdPackage.
		if (rwdPackage != null)
		{
			NHCommonUtils.RemoveAllChildren(uiGrid.transform, 0);
		}
		rwdPackage = new RewardItemPackage[m_eventInfo.Count];
		int i = 0;
		int count = m_eventInfo.Count;
		while (i < count)
		{
			CommFunc.MakeGmsRWDListItem(uiGrid.gameObject, ref rwdPackage[i], m_eventInfo[i].RewardValue);
			i++;
		}
		uiGrid.Reposition();
	}
}
