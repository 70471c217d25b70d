/*
 * Leaves a scenario and finishes in the same frame. It clears the scenario flag, re-shows the
 * control actor's carrot picker, and destroys either every object tagged Scenario or the owner's
 * children. It then sends the story container to main and sends the quest request that matches the
 * event data. In scenario games, it also fades the control actor and restarts the base music.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

//마을로 돌아 가기
[ActionCategory("AdorNet")]
public class ReturnTown : FsmStateAction
{
	public FsmBool m_bDeleteScenarioObj;
	public FsmBool m_bRecvNextQuest;

	public override void OnEnter() 
	{
		GlobalData.Instance.m_bScenario = false;
		if(Actor.ControlActor && Actor.ControlActor.carrotpicker)
			Actor.ControlActor.carrotpicker.gameObject.SetActive(true);

		GameObject[] go = null;

		if(m_bDeleteScenarioObj.Value == true)
		{
			go = GameObject.FindGameObjectsWithTag("Scenario");
			if(go != null)
			{	int i;
				for(i = 0 ; i < go.Length ; i ++)
				{
					GameObject.Destroy(go[i]);
				}
			}
		}
		else
		{
			int i;

			for(i = 0 ; i < this.Owner.transform.childCount ; i ++)
			{
				GameObject.Destroy(this.Owner.transform.GetChild(i).gameObject);
			}
		}

		Container_Story cStory = UIStateMachine.StackPeek() as Container_Story;
		if(cStory != null)
		{
			cStory.GoToMain();
		}

		// A quest object id takes precedence over a quest id. The object id claims the reward,
		// also receiving the next quest when asked, which is recorded in m_bRecvNextQuest. The
		// quest id only requests the quest.
		if(GlobalData.Instance.m_QuestOIDInEvent != 0)
		{
			//퀘스트 보상 받는 프로토콜 보낸다.
			if(m_bRecvNextQuest.Value == true)
			{
				ArdorServerCaller.Instance.C2S_GetQuestRewardAndRecv(GlobalData.Instance.m_QuestOIDInEvent);

				GlobalData.Instance.m_bRecvNextQuest = true;
			}
			else
				ArdorServerCaller.Instance.C2S_GetQuestReward(GlobalData.Instance.m_QuestOIDInEvent);
		}
		else if(GlobalData.Instance.m_QuestIDInEvent != 0)
		{
			ArdorServerCaller.Instance.C2S_RecvQuest(
				GlobalData.Instance.m_QuestIDInEvent,
				(byte)GlobalData.Instance.m_QuestTypeInEvent);
		}
		
		if(ZenriMexMgr.ModeID == ClientMode.InTown && MyQuestMgr.Instance.EvendSubQuestOID > 0)
		{
			ArdorServerCaller.Instance.C2S_GetQuestReward(MyQuestMgr.Instance.EvendSubQuestOID);
		}

		if(ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
		{
			Actor.ControlActor.FadeAllNow(false);
            BGMPlayer.instance.PlayBGM(BGMPlayer.instance.m_BaseAudioClip, true, 0.7f, true);
        }

		Finish();
	}
}
