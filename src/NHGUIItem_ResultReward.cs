/*
 * Shows one result-screen reward. A None reward hides the parent object; any other reward spawns a
 * reward item package under the anchor, fills it, and toggles the event marker from
 * info.eventReward.
 */
using UnityEngine;

public class NHGUIItem_ResultReward : MonoBehaviour
{
	public GameObject uiRewardItemPackageAnchor;
	public GameObject uiRewardItemPackagePrefab;
	public GameObject uiEvent;
	
	protected RewardItemPackage rewardItemPackage;

	public void Init(NHResultRewardInfo info)
	{
		if (info.type == ZenriMex.eRewardType.None)
		{
			this.transform.parent.gameObject.SetActive(false);
			return;
		}
		this.transform.parent.gameObject.SetActive(true);
		if (uiRewardItemPackageAnchor != null && uiRewardItemPackagePrefab != null)
		{
			// Each call that reaches this line adds another child under the anchor.
			GameObject go = NGUITools.AddChild(uiRewardItemPackageAnchor, uiRewardItemPackagePrefab);
			if (go != null)
			{
				rewardItemPackage = go.GetComponent<RewardItemPackage>();
				if (rewardItemPackage != null)
				{
					rewardItemPackage.SetRewardItem(info.type, info.id, info.count);
				}
			}
		}

		if (uiEvent != null)
		{
			uiEvent.gameObject.SetActive(info.eventReward);
		}
	}
}
