/*
 * Runs one party slot in the dungeon party room, switching between an empty layout (search field,
 * invite button) and an occupied one (name, guild text, loading label, 3D character). The invite
 * button opens the room's invite list for slot m_ID + 1. Submitting the search field rejects empty
 * input with a popup, clears a name already shown in an occupied slot, and otherwise passes the
 * name to the room's InviteSlot. The 3D character is shown only for members who are not invite
 * users.
 */
using UnityEngine;
using System.Text;

public class InDungeonPartySlot : MonoBehaviour {
	#region Slot Hierarchy
	[System.Serializable]
	public struct EmptySlot{
		public GameObject m_Parent;
		public UIButton m_SearchBtn;
		public UIInput m_SearchInput;
		public UILabel m_SearchIDText;
		public UIButton m_InviteBtn;
	}
	[System.Serializable]
	public struct OnSlot{
		public GameObject m_Parent;
		public UILabel m_GuildTxt;
		public UILabel m_NameTxt;
		public UILabel m_LoadTxt;
		public Transform m_TopLeft;
		public Transform m_BottomRight;
		[HideInInspector]
		public CommonUI3DGroup UI3D;
	}

	public EmptySlot m_SlotEmpty;
	public OnSlot m_SlotOn;
	public InDungeonPartyRoom m_PartyRoom;
	#endregion
	[HideInInspector]
	public int m_ID = -1;

	// Temp String Buffer
	StringBuilder m_txt = new StringBuilder();
	
	void Start(){
		// EventDelegate.Set replaces any delegates already on these events.
		EventDelegate.Set( this.m_SlotEmpty.m_SearchInput.onSubmit, OnSummitIDSearch );
		EventDelegate.Set( this.m_SlotEmpty.m_InviteBtn.onClick, InviteFunc );
	}
	
	#region Invite
	void InviteFunc(){
		this.m_PartyRoom.m_Invite.SetInviteFriend((byte)( this.m_ID + 1) );
		// The shared list's callback is replaced each time, so the slot that last opened it
		// receives the invite.
		this.m_PartyRoom.m_Invite.m_InviteFunc = OnInviteSlot;
	}	
	
	void OnInviteSlot( byte slotNm, string name ){
		// Invite / 초기화
		UIStateMachine.ShowPopup( "InDungeonPartyRoom", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InPartyRoom_InviteSlot, slotNm, name );
	}
	// Search Module
	void OnSummitIDSearch(){
		if ( string.IsNullOrEmpty( this.m_SlotEmpty.m_SearchInput.value ) ) {
			CommonPopUp.PopupSet tmpPopup = new CommonPopUp.PopupSet();
			tmpPopup.TitleText = LocalizeArdor.GetUIString ("INVITE_IMPOSSIBLE_TITLE","UI_ST");
			tmpPopup.LeftText = LocalizeArdor.GetUIString ("BUTTON_CANCEL","UI_ST");
			// Localized text stores line breaks as a literal backslash-n, turned into real
			// newlines here.
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(tmpPopup, LocalizeArdor.GetUIString ("INVITE_IMPOSSIBLE_STRING_EMPTY","UI_ST").Replace("\\n","\n") );
			this.m_SlotEmpty.m_SearchInput.value = string.Empty;
			return;
		}
		
		// 입력된 닉네임으로 파티원검색은 함
		// 파티원list랑 입력한 닉네임으로 초대 가능한 유저인지 만 체크함	
		string tempText = this.m_SlotEmpty.m_SearchInput.value;

		// 중복 확인
		for ( byte i=0; i<this.m_PartyRoom.m_Slots.Length; i++ ){
			// Inactive occupied layouts are skipped. The match is a substring test, so "Kim" also
			// hits "Lv.3 Kim2".
			if(
   				this.m_PartyRoom.m_Slots[i].m_SlotOn.m_Parent.activeSelf == false ||
				this.m_PartyRoom.m_Slots[i].m_SlotOn.m_NameTxt.text.Contains(tempText) == false ){ 
				continue;
			}
			this.m_SlotEmpty.m_SearchInput.value = string.Empty;
			return;
		}
		this.m_PartyRoom.InviteSlot( (byte)( this.m_ID + 1 ), tempText );
	}
	
	#endregion	
	
	// 3D Character Load
	void ViewCamChracterSet( ZenriMex.eCharacterKind kindID=ZenriMex.eCharacterKind.None, int costumeID=0 ) {
		// 선도우미 캐릭터 기존에 생성된 Clone이 설정과 다르면 SwapMeet에서 제거_
		this.m_SlotOn.UI3D = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc( this.m_SlotOn.UI3D, kindID, m_SlotOn.m_TopLeft, m_SlotOn.m_BottomRight, 0.3f, costumeID );
	}


	void OnDestroy(){
		// Frees the 3D group when the slot object is destroyed.
		SingletonUtil<CommonUI3DMgr>.Instance.Remove3DGroup( m_SlotOn.UI3D );
	}

	// 슬롯 상태 조작
	public void SetEmptySlot(){
		this.m_SlotOn.m_NameTxt.text = string.Empty;
		this.m_SlotOn.m_GuildTxt.text = string.Empty;
		this.m_SlotEmpty.m_SearchInput.value = string.Empty;
		NGUITools.SetActive( this.m_SlotEmpty.m_Parent, true );
		NGUITools.SetActive( this.m_SlotOn.m_Parent, false );
		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc( m_SlotOn.UI3D );
	}
	
	public void SetStandBySlot( string name ){ // 대기열참여, 권유중
		this.m_SlotOn.m_GuildTxt.text = "-";
		//	길드이름이 없는 경우...
		
		this.m_SlotOn.m_NameTxt.text = NGUIText.StripSymbols(name);
		this.m_SlotEmpty.m_SearchInput.value = string.Empty;

		NGUITools.SetActive( this.m_SlotOn.m_Parent, true );
		NGUITools.SetActive( this.m_SlotEmpty.m_Parent, false );
		NGUITools.SetActive( this.m_SlotOn.m_LoadTxt.gameObject, true );
		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc( m_SlotOn.UI3D );
	}
	
	public void SetPartyMember( ZenriMex.TeamUserInfo member = null ){ // 파티에 탑승상태.
		// A null member shows the empty layout but, unlike SetEmptySlot, leaves the name and guild
		// texts as they were.
		if ( member == null ){
			this.m_SlotEmpty.m_SearchInput.value = string.Empty;
			NGUITools.SetActive( this.m_SlotOn.m_Parent, false );
			NGUITools.SetActive( this.m_SlotEmpty.m_Parent, true );
			SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc( m_SlotOn.UI3D );
			return;
		}
		NGUITools.SetActive( this.m_SlotEmpty.m_Parent, false );
		NGUITools.SetActive( this.m_SlotOn.m_Parent, true );	
		
		this.m_txt.Remove( 0, this.m_txt.Length );
		// For example, level 12 gives "Lv.12 " followed by the user name.
		this.m_txt.AppendFormat( "Lv.{0} {1}", member.level, member.userName );
		
		this.m_SlotOn.m_GuildTxt.text = "-";
		//	길드이름이 없는 경우...
		
		this.m_SlotOn.m_NameTxt.text = this.m_txt.ToString();
		this.m_SlotEmpty.m_SearchInput.value = string.Empty;
		// The loading label shows only for invite users.
		NGUITools.SetActive( this.m_SlotOn.m_LoadTxt.gameObject, member.isInviteUser );
		// is InviteUser 이면 3d참여를 하지 않음
		if ( member.isInviteUser == false ){
			// Load And Set 3D Object
			ViewCamChracterSet( member.charKind, member.costumeID );
		}
	}
	// 해당 파티원 슬롯의 3D 오브젝트만 꺼짐
	public void Set3DAnimActive(bool active){
		// Does nothing unless the slot is active, occupied and has a 3D group.
		if ( this.gameObject.activeSelf == false ){
			return;
		}
		if ( this.m_SlotOn.m_Parent.gameObject.activeSelf == false ){
			return;
		}
		if ( this.m_SlotOn.UI3D == null ){
			return;
		}

		this.m_SlotOn.UI3D.SetEnable(active);
	}
}
