/*
 * Forwards the PVE current and maximum seconds to the time bar.
 */
using UnityEngine;



public class NHPveHUD : NHGameHUD 
{
	public NHGUIItem_InGamePveTimebar uiPveTimebar;
	protected override void Awake()
	{
		base.Awake();
	}
	
	public void UpdatePveTime(float currSeconds, float MaxSecs)
	{
		uiPveTimebar.UpdateTimeBar(currSeconds, MaxSecs);
	}

}
