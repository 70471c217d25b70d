///---------------------------------------------------------------------------------------
/// Notes : 출석부터 이벤트 보는 팝업
///---------------------------------------------------------------------------------------

using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class NHPopup_EventView : NHGUIPopup<NHPopup_EventView>
{
	/// <summary>
	/// DEFAULT is the attendance tab (1); the other values match the order of uitoggle.
	/// </summary>
	public enum eTab : int
	{
		E_TAB_KEEPLOGIN = 0,
		E_TAB_ATTENDANCE,
		E_TAB_EVENTLIST,
		
		DEFAULT			= E_TAB_ATTENDANCE
	}
	
	eTab m_eTab;

	//	choice
	public UIToggle[] 						uitoggle;
	/// <summary>
	/// Filled in Awake from each toggle, with the same index as uitoggle.
	/// </summary>
	UIToggledObjects[] 						uitoggleObject;
	public UIButton							uiButtonHiveEvent;

	public override bool isManaged
	{
		get{ return false; }
	}

	protected override void Awake()
	{
		base.Awake();

		int count = 0, total = 0;
		for(count = 0, total = uitoggle.Length; count < total; count++)
		{
			int idx = count;
			EventDelegate.Add(uitoggle[count].onChange, () => OnTabFunc(idx));
		}

		uitoggleObject = new UIToggledObjects[uitoggle.Length];
		for(int i=0, max=uitoggle.Length; i<max; i++)
		{
			uitoggleObject[i] = uitoggle[i].GetComponent<UIToggledObjects>();
		}
		
		
		NHCommonUtils.SetEventHandler(NHCommonUtils.Safe(uiButtonHiveEvent).onClick, ()	=>	{ NHHiveAPI.Promotion.ShowEvent(); });
	}

	void ShowWindow(eTab tab)
	{
		m_eTab = tab;

		if(uitoggle.Length>0)
		{
			uitoggle[(int)m_eTab].value = true;
		}
		
		// Called directly as well as setting the toggle, so the tab logic runs even when that
		// toggle was already on.
		OnTabFunc((int)m_eTab);
	}


	public override bool OnPressAndroidBackKey()
	{
		// With no attendance info, back is consumed and nothing happens.
		EventList.Attendance at = ArdorServer.MyUser.evnetList.attendanceInfo;
		if(at == null)  return true;

		bool bCheck = at.GetRewardCheck();
		
		if( bCheck == false )//아직 보상을 안받은것.
		{
			OnOK();
			return true;
		}	
		
		// When the reward check passes, every object shown by the attendance toggle (index 1) gets
		// OnClickButton. Objects without that handler are skipped silently.
		uitoggleObject[1].activate.ForEach(x =>	{
			x.gameObject.SendMessage("OnClickButton", SendMessageOptions.DontRequireReceiver);
			
		});
		
		return true;
	}

	void OnTabFunc(int tabIndex)
	{
		m_eTab = (eTab)tabIndex;
		
		switch( m_eTab )
		{
		
			case eTab.E_TAB_KEEPLOGIN:
			{
				//연속 로그인.
				List<ZenriMex.EventInfo> eventInfo = ArdorServer.MyUser.evnetList.tsLogin.tsEvent;
				// With no consecutive-login events, the view falls back to the attendance tab. It
				// turns that toggle on and activates its objects directly.
				if(eventInfo == null || eventInfo.Count == 0)
				{
					m_eTab = eTab.E_TAB_ATTENDANCE;
					if(uitoggle.Length>0)
					{
						uitoggle[(int)m_eTab].value = true;
					}
					
					List<GameObject> tatt = uitoggle[1].GetComponent<UIToggledObjects>().activate;
					for(int i=0, max=tatt.Count; i<max; ++i)
					{
						tatt[i].SetActive(true);
					}
					break;
				}
				break;
			}
			case eTab.E_TAB_ATTENDANCE:		//출석부
			case eTab.E_TAB_EVENTLIST:
			{
				break;
			}
		}
	}
}
