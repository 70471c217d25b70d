/*
 * Walks the controlled actor toward a target while a titled panel is shown, and ends the walk when
 * the actor arrives or the panel is clicked. SetMoveState must run first: it fills the cached
 * widget, container and actor, starts the Move state, registers OnClick as a UI path and sets the
 * flag Update polls. OnClick runs clickFunc, then FinishFunc hides the panel and refreshes the
 * container.
 */
using UnityEngine;

/// <summary>
/// ScenarioQuest UI.
/// 이동관련 클래스.
/// </summary>
public class InQuestMoveState : MonoBehaviour {

	public delegate void VoidFunc();
	public UILabel	Title;
	public Animation[]	DecoAnim;
	UIWidget			m_Widget;

	public VoidFunc	clickFunc;
	
	public VoidFunc	clearFunc;
	
	Actor 	ControlActor;
	Transform 	targetTrans;
	
	public Container_Quest m_containerQuest;

	// 이동 관련되어 구현중인지 여부.
	bool m_bMoveState;
	public void SetMoveState(string title, Transform target){
		if(m_Widget == null){
			m_Widget = GetComponent<UIWidget>();
			m_Widget.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
		}
		
		if(m_containerQuest == null){
			m_containerQuest = UIStateMachine.StackPeek().GetComponent<Container_Quest>();
		}
		
		if(ControlActor == null)
		{
			ControlActor = Actor.ControlActor;
		}
		Title.text		= ProtoData.NPCProto.GetNPCName(title);
		
		targetTrans 	= target;
		ControlActor.m_MoveTargetPos	= targetTrans.position;
		ControlActor.ChangeState(eActorStateID.Move);
		gameObject.SetActive(true);

		UIStateMachine.StaticUIMachine.AddPath(gameObject, new System.Action[] { OnClick });
		
		m_bMoveState	= true;
	}
	
	void Update(){
		if(m_bMoveState == true)
		{
			float dis	= Vector3.Distance(ControlActor.transform.position, targetTrans.position);
			
			// Arrival radius in world units: at distance 4.9 the move ends, at 5.0 the actor keeps
			// walking.
			if(dis < 5.0f){
				ControlActor.ChangeState(eActorStateID.Idle);
				if(clearFunc != null)
					clearFunc();
				
				// On arrival the panel stays active and the container is not notified; only
				// FinishFunc does those.
				UIStateMachine.StaticUIMachine.RemovePath(gameObject);
				m_bMoveState	= false;
			}
		}
	}
	void OnClick()
	{
		if(clickFunc != null)
			clickFunc();
		
		FinishFunc();
	}

	public void FinishFunc()
	{
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		
		gameObject.SetActive(false);
		
		m_containerQuest.MoveClear();
		m_containerQuest.UpdateFunc();

		ControlActor.ChangeState(eActorStateID.Idle);

	}
}
