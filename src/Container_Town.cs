/*
 * Acts as the town screen's state actor: entering it schedules a quest lookup for a moment later,
 * and SetElementActive shows or hides every widget in Widget_Other together.
 */
using UnityEngine;

//################################################//
public class Container_Town : UIStateActor {
	#region [VARIABLE]	
	public UIWidget[] Widget_Other;
	
	//UI Class
	private TownCredit m_Credit;
	private InTownUserInfo m_UserInfo;
	private InTownBtnMgr m_BtnMgr;
	#endregion [/VARIABLE]

	#region [UIStateActor Inherit]
	public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
	{
		// Invoke delays QuestSet by the last frame's duration in seconds, so it runs after entry;
		// QuestSet stops early when there is no quest manager or the main quest ID is 0.
		Invoke("QuestSet", Time.deltaTime);
	}
	
	private void QuestSet()
	{
		if(MyQuestMgr.Instance == null)
			return;
		int quest = MyQuestMgr.Instance.MainQusetIDInUI;
		
		if(quest == 0)
			return;
		
		ProtoData.QuestProtoInfo info = ProtoData.QuestProto.GetInfo(quest);
		
		bool rew = MyQuestMgr.Instance.isReward;
		bool com = MyQuestMgr.Instance.isComplete;
	}
		
	public override void ExitState(){}
	
	public override void UpdateState (){}
	
	public void SetElementActive(bool active)
	{
		for(byte i = 0; i < Widget_Other.Length; i++)
		{
			Widget_Other[i].gameObject.SetActive(active);
		}
	}
	#endregion
	
	void GradeOpenURL()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.ralratia.nh.android.google.global.normal");
	}
	
}
