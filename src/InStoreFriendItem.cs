using UnityEngine;
using System;
using ProtoData;
using ZenriMex;
using static CommonPopUp;

/// <summary>
/// 스토어 친구 픽트 아이템
/// </summary>
public class InStoreFriendItem : MonoBehaviour {
	/// <summary>
	/// Shows the player's friend points and opens a help popup from the button.
	/// </summary>
	public UILabel FriendPointText;			//포인트 수량
	public UILabel FriendInfoText;			//설명 텍스트
	public UIButton FriendGoBtn;			//클릭 버튼

	#region === Mono Method
	void Start (){
		// Set replaces any earlier click handlers, so the button only ever opens this popup.
		EventDelegate.Set(FriendGoBtn.onClick, new EventDelegate.Callback(FriendPointGo));
		SetItem();
	}
	#endregion

	/// <summary>
	/// 친구 포인트 수량
	/// </summary>
	public void SetItem(){
		ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
		FriendPointText.text = string.Format("{0:n0}",user.FPoint);
	}
	/// <summary>
	/// Friends the point go.
	/// 친구 포인트를 어떻게 하는지 ?
	/// </summary>
	void FriendPointGo(){
		PopupSet popUpSet = new PopupSet();
		popUpSet.TitleText = LocalizeArdor.GetUIString("STORE_FRIENDMGR","UI_ST");
		popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_OK","UI_ST");
		string text = LocalizeArdor.GetUIString("STORE_FRIENDINFO","UI_ST");
		// The localized text holds literal "\n" pairs, which are turned into real line breaks
		// here.
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, text.Replace("\\n", "\n"));
	}
}
