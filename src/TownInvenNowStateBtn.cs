/*
 * Runs DetailFunc, if one is set, when the button is pressed, and closes the passive detail when
 * it is released.
 */
using UnityEngine;

public class TownInvenNowStateBtn : MonoBehaviour 
{
	public TownInvenNowState _state;
	[HideInInspector]public System.Action DetailFunc;
	
	#region void Delegate
	public void OnPress( bool isDown )
	{
		if(isDown)
		{
			if(DetailFunc != null)
			{
				DetailFunc();
			}
		}
		else
		{
			_state.CloseDetailPassive();
		}
	}
	
	#endregion
}
