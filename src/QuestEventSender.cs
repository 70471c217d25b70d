/*
 * Turns changes to an inspector-set quest event value into PlayMaker FSM events. Start stores the
 * FSM in the static m_FSM, which the static EvendEnd also uses, so EvendEnd depends on Start
 * having run. Update sends one event per change of value; the three start cases also record an
 * event index and flag in GameMgr and set the scenario flag in GlobalData, and EvendEnd later maps
 * that index to the matching end event.
 */
using UnityEngine;

public class QuestEventSender : MonoBehaviour 
{	
	public eQuestEvent m_QuestEvent;
	/// <summary>
	/// Starts at the enum's default value, so an initial m_QuestEvent equal to it sends nothing
	/// until the value changes.
	/// </summary>
	private eQuestEvent m_OldEvent;
	
	/// <summary>
	/// Static, so when several senders exist, the one whose Start ran last supplies the FSM.
	/// </summary>
	public static PlayMakerFSM m_FSM;

	void Start()
	{
		m_FSM = GetComponent<PlayMakerFSM>();
	}
	
	void Update()
	{
		if (m_OldEvent != m_QuestEvent)
		{
			m_OldEvent = m_QuestEvent;
			
			switch(m_QuestEvent)
			{
			    case eQuestEvent.OnSceanStart:
			        GameMgr.Instance.m_EventIdx = 1;
			        GameMgr.Instance.m_bSceneStartEvent = true;
                    GlobalData.Instance.m_bScenario = true;
                    m_FSM.SendEvent("OnSceneStart");
			        break;
			    case eQuestEvent.OnBossMeet:
                    GameMgr.Instance.m_EventIdx = 2;
                    GameMgr.Instance.m_bBossMeetEvent = true;
                    GlobalData.Instance.m_bScenario = true;
                    m_FSM.SendEvent("OnBossMeet");
			        break;
			    case eQuestEvent.OnBossClear:
                    GameMgr.Instance.m_EventIdx = 3;
                    GameMgr.Instance.m_bSceneEndEvent = true;
                    GlobalData.Instance.m_bScenario = true;
                    m_FSM.SendEvent("OnBossClear");
			        break;
			    case eQuestEvent.OnEventEnd:
			        m_FSM.SendEvent("On Event End");
			        break;
			    case eQuestEvent.OnStartEnd:
			        m_FSM.SendEvent("On Start End");
			        break;
			    case eQuestEvent.OnMeetEnd:
			        m_FSM.SendEvent("On Meet End");
			        break;
			    case eQuestEvent.OnClearEnd:
			        m_FSM.SendEvent("On Clear End");
			        break;
			}
		}
	}

	/// <summary>
	/// Index 1 sends "On Start End", 2 sends "On Meet End", and any other index, including 3 or an
	/// unset 0, sends "On Clear End"; with no GameMgr it sends "On Event End".
	/// </summary>
	public static void EvendEnd()
	{
		if (GameMgr.Instance != null)
		{
			if (GameMgr.Instance.m_EventIdx == 1)
			{
				m_FSM.SendEvent("On Start End");
			}
			else if (GameMgr.Instance.m_EventIdx == 2)
			{
				m_FSM.SendEvent("On Meet End");
			}
			else
			{
				m_FSM.SendEvent("On Clear End");
			}
		}
		else
		{
			m_FSM.SendEvent("On Event End");
		}
	}
}
