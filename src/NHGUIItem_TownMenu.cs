/*
 * Keeps the boost items in step with the user's boost info. Awake registers OnBoostFunc and
 * triggers it once, and OnDestroy unregisters it. OnEnable refreshes every item directly.
 */
using UnityEngine;
using ZenriMex;

public class NHGUIItem_TownMenu : MonoBehaviour 
{
	public NHGUIItem_Boost[] boostItem;
	
	private void Awake() 
	{
		ArdorServer.MyUser.BoostInfo.BoostFuncAdd(OnBoostFunc);		
		ArdorServer.MyUser.BoostInfo.OnBoostFuncTrigger();		
	}

	private void OnDestroy() 
	{
		ArdorServer.MyUser.BoostInfo.BoostFuncRemove(OnBoostFunc);		
	}

	private void OnEnable()
	{
		for(int i=0, cnt=boostItem.Length; i<cnt; ++i)
		{
			boostItem[i].OnBoostFunc(ArdorServer.MyUser.BoostInfo);
		}
	}
		
	private void OnDisable()
	{
	
	}

	private void OnBoostFunc(Boost _boost)
	{
		// Callbacks are skipped while inactive, because OnEnable refreshes all items on
		// reactivation.
		if(!gameObject.activeSelf)
		{
			return;
		}

		for(int i=0, cnt=boostItem.Length; i<cnt; ++i)
		{
			boostItem[i].OnBoostFunc(_boost);
		}
	}
}
