/*
 * Shows a party-loading popup: ShowWindow activates the popup's GameObject and puts the passed
 * description into its label.
 */
using UnityEngine;

public class NHPopup_PartyLoading : NHGUIPopup<NHPopup_PartyLoading>
{
	#region Member Values 		///////////////////////////////////////////////////////////////
	public UITweener uiMainTween;
	public UILabel uiLblDesc;

	bool bFinishTween = false;
	#endregion

	#region System
	protected override void Awake()
	{
		base.Awake();	
	}

	void ShowWindow(string desc)
	{
		base.gameObject.SetActive(true);

		uiLblDesc.text = desc;
	}
	#endregion
}
