/*
 * When an object with CharacterControl enters, all direct children are activated. The collider
 * then disables itself so it fires only once.
 */
using UnityEngine;

public class NHScenarioTriggerCollider : MonoBehaviour 
{
	void OnTriggerEnter(Collider col)
	{
		CharacterControl character = col.GetComponent<CharacterControl>();
		if(character != null)
		{
			int childCount = transform.childCount;
			for(int nCount = 0; nCount < childCount; nCount++)
			{
				Transform child = transform.GetChild(nCount);
				child.gameObject.SetActive(true);
			}
			
			// With no children, the collider stays enabled and fires again on each entry.
			if(childCount > 0)
			{
				collider.enabled = false;
			}
		}
	}
}
