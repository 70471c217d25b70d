/*
 * Attaches a given object under this one, moves it onto this object's layer, and starts its bone
 * animation, if it has one, at the zero position.
 */
using UnityEngine;
using PathologicalGames;

public class NHGUIEventSM : MonoBehaviour
{
	public void Init(GameObject eventSM)
	{
		var pos = Vector3.zero;
		
		eventSM.transform.parent = transform;

		NGUITools.SetLayer(eventSM, gameObject.layer);

		NHBoneAnimation boneAnim = eventSM.GetComponent<NHBoneAnimation>();
		if (boneAnim != null)
		{
			boneAnim.Init(pos);
		}
	}
}
