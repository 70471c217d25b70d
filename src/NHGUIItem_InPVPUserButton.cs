/*
 * Shows a PVP unit's HP ratio each frame. A click on a Blue-team unit points the PVP game's camera
 * at it, and a click on any other unit sets it as the target.
 */
using UnityEngine;

public class NHGUIItem_InPVPUserButton : MonoBehaviour
{
    public UISlider uiHPBar;

	protected CharacterControl owner;
	
	public void Init(CharacterControl cha)
	{
		owner = cha;
	}

 	private void Update()
	{
		if (owner != null)
		{
			// For example, NowHP 300 of HP 1200 fills the bar to 0.25.
			uiHPBar.value = (float)owner.NowHP / (float)owner.HP;
		}
	}

	private void OnClick()
	{
		if (owner.teamID == ZenriMex.eTeamID.Blue)
		{
			(NHGameController.Instance as NHPVPGame).SetCameraTarget(owner.uid);
		}
		else
		{
			(NHGameController.Instance as NHPVPGame).SetTarget(owner.uid);
		}
	}
}
