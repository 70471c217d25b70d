/*
 * Spawns reward effects: one loop effect at a fixed spot, and one seal per call under the next
 * seal target. Seals stop once the count reaches the reward total, which is the game UI's reward
 * type count in InGame mode and 3 otherwise.
 */
using UnityEngine;

public class Reward_Effect : MonoBehaviour {

	public GameObject Effect_Loop;
	public GameObject Effect_Seal;
	public Transform Effect_Loop_Target;
	public Transform[] Effect_Seal_Target;

	int count =0;
	int RewardCount = 3;



	public void LoopEffect_Enable()
	{
		Instantiate(Effect_Loop.gameObject, Effect_Loop_Target.position, Quaternion.identity);
	}

	public void SealEffect_Enable()
	{
		if(ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InGame)
			RewardCount = UIStateMachine.StaticUIMachine.GameUI.RewardTypeList.Count;
		else
			RewardCount = 3;


		if(RewardCount == count)
			return;

		NGUITools.AddChild(Effect_Seal_Target[count].gameObject,Effect_Seal);
		count ++;

	}
}
