/*
 * Moves the given object under the UI root with unit scale and layer 5. It places the object at
 * the town UI's bone anchor, or else the game UI's, keeping zero if neither exists. A coroutine on
 * the UI state machine then waits for a container on the UI stack; if that container is a story
 * container, its back button is shown before the action finishes.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class SetSmoothmovesParent : FsmStateAction
{
	[RequiredField]
	public FsmGameObject gameObject;

	public FsmBool bTown;
	
	private Container_Story m_Story;
	
	public override void OnEnter()
	{
		gameObject.Value.transform.parent = UIStateMachine.StaticUIMachine.root.transform;
		gameObject.Value.transform.localScale = Vector3.one;
		gameObject.Value.transform.localPosition = Vector3.zero;
		gameObject.Value.gameObject.layer = 5;
		//adjust position by HUD type or size...

		if (UIStateMachine.StaticUIMachine.TownUI != null)
			gameObject.Value.transform.localPosition = UIStateMachine.StaticUIMachine.TownUI.BoneAnchorPos.localPosition;
		else if (UIStateMachine.StaticUIMachine.GameUI != null)
			gameObject.Value.transform.localPosition = UIStateMachine.StaticUIMachine.GameUI.BoneAnchorPos.localPosition;

		// The state stays active until the coroutine calls Finish, which happens at least one
		// frame later.
		UIStateMachine.StaticUIMachine.StartCoroutine(FindState());
	}
	
	System.Collections.IEnumerator FindState()
	{
		while (true)
		{
			// Yielding before the check means at least one frame passes, even if a container is
			// already on the stack.
			yield return null;

			if(UIStateMachine.StackPeek() != null)
				break;
		}

		m_Story = UIStateMachine.StackPeek().GetComponent<Container_Story>();

		// If the top container is not a Container_Story, the action finishes without touching the back button.
		if(m_Story != null)
		{
			NGUITools.SetActive(m_Story.m_Back, true);
			Finish();

			yield break;
		}
		
		Finish();
		yield return null;
	}
}
