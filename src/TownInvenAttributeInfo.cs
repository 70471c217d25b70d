/*
 * Closes this panel by deactivating its game object when ExitFunc is called.
 */
using UnityEngine;

public class TownInvenAttributeInfo : MonoBehaviour
{
	
	public void ExitFunc()
	{
		NGUITools.SetActive(gameObject,false);	
	}

}
