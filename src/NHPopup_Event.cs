///---------------------------------------------------------------------------------------
/// Notes : 이벤트 각종 팝업들
///---------------------------------------------------------------------------------------

using UnityEngine;
using ZenriMex;
using Object = UnityEngine.Object;

public class NHPopup_Event : NHGUIPopup<NHPopup_Event>
{
	/// <summary>
	/// The bool only carries this inspector attribute; no code shown here reads its value.
	/// </summary>
	[NHInspectorDecorator(true, "Popup Event")]
	public bool __sep__;
	
	protected override void Awake()
	{
		base.Awake();
	}

	private void ShowWindow()
	{
	}	
}
