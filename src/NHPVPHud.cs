/*
 * Fills the PVP team panels: each initialized character takes the button slot for its PcType on
 * its team's side. The camera button returns the camera to its base view and hides itself until
 * SetCameraTarget shows it again.
 */
using UnityEngine;

public class NHPVPHud : NHBaseGameHUD
{
	public UILabel	uiLblBlueName;
	public UILabel	uiLblRedName;
	public UIButton	uiCamBtn;
	
	public NHGUIItem_InPVPUserButton[] uiBlueTeamBtns;
	public NHGUIItem_InPVPUserButton[] uiRedTeamBtns;
	
	protected override void Awake()
	{
		base.Awake();
		if(uiCamBtn != null)
		{
			EventDelegate.Add( uiCamBtn.onClick, OnBaseCameraMode );
		}
	}
	
	
	public	void	Init(CharacterControl cha)
	{
		// PcType 1 maps to slot 0, and PcType 3 to slot 2.
		int Slot = (int)cha.PcType - 1;
		
		if(cha.teamID == ZenriMex.eTeamID.Blue)
		{
			uiBlueTeamBtns[Slot].Init( cha );
			
			// Only the placeholder is replaced, so the label keeps the first character's name.
			if(uiLblBlueName.text == "USERNAME")
			{
				uiLblBlueName.text = cha.chaName;
			}
		}
		else
		{
			uiRedTeamBtns[Slot].Init( cha );
			
			if(uiLblRedName.text == "USERNAME")
			{
				uiLblRedName.text = cha.chaName;
			}
		}
	}
	
	public	void	SetVisibleCamBtn(bool bVisible)
	{
		uiCamBtn.gameObject.SetActive(bVisible);
	}
	
	private	void	OnBaseCameraMode()
	{
		NHMonoSingleton<PvpCamera>.Instance.target = null;
		uiCamBtn.gameObject.SetActive(false);
	}
}
