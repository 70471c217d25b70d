/*
 * Runs the over-reinforce screen, where the player picks a target summon and then one material
 * summon from the shared inventory list and sends both to the server. Whether m_uiTargetIcon
 * already holds a summon decides the stage, and this choice changes what an inventory click does,
 * what ErrorDialog checks and which icons SetIconDisable greys out. Summons move between the two
 * slots and the inventory through OnAddTarget, OnAddMaterial and the two remove handlers.
 * NHUIHelper.TargetSummon is shared state that carries the picked summon into the add methods.
 * ReflashState(false) must run before any of them, because it creates both icons and finds the
 * inventory window.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class NHWindow_Summon_OverReinforce : MonoBehaviour {

	/// <summary>
	/// This code is passed through while the player is still picking summons and only blocks the
	/// final request, where it shows the not-enough-gold message.
	/// </summary>
	private const int ERROR_INSUFFICIENCY_GOLD				=  99 ;
	public 	GameObject							uiGoTargetSlot			;
	public	GameObject							uiGoTargetPrefab		;
	/// <summary>
	/// This icon is created on the first full ReflashState. If it holds a summon, clicks go to the
	/// material branch.
	/// </summary>
	private	NHGUIItem_SummonIconLong			m_uiTargetIcon			;
	public	GameObject							uiGoMaterialSlot		;
	public	GameObject							uiGoMaterialPrefab		;
	private	NHGUIItem_SummonIconLong			m_uiMaterialIcon		;
	public	UILabel								uiLabTargetEmpty		;
	public	UILabel								uiLabName				;
	public	UILabel								uiLabLv					;
	public	UILabel								uiLabCurLv				;
	public	UILabel								uiLabNextLv				;
	public	UILabel								uiLabMax				;
	/// <summary>
	/// Index 0 is shown once a target is set and index 1 once a material is set, so the array needs
	/// at least two entries.
	/// </summary>
	public	GameObject[]						uiGoLevelOnOff			;
	public	UILabel								uiLabPrice				;
	public	UIButton							uiButtonOverReinforce	;
	/// <summary>
	/// If this is not assigned in the scene, ReflashState looks for it among the children of this
	/// window's parent.
	/// </summary>
	public	NHWindow_SummonInv					m_uiSummonInv			;
	
	void Awake()
	{
		// EventDelegate.Set replaces any handlers already on the button, so the click only starts
		// the over-reinforce request.
		if( uiButtonOverReinforce != null )	{	EventDelegate.Set( uiButtonOverReinforce.onClick, delegate() { OnOverReinforceFunc() ; } ) 	; }
	}
	
	void OnEnable() { }
	/// <summary>
	/// It registers the refresh handler and rebuilds the screen, then puts back a summon already
	/// held in NHUIHelper.TargetSummon as the target if it passes the target check.
	/// </summary>
	void OnTapFunc()
	{
		NHGlobalEvent.Add( ReflashState ) ;
		ReflashState( false ) ;
		
		if( NHUIHelper.TargetSummon != null )
		{
			int error = 0 ; if( ! ErrorDialog( out error, NHUIHelper.TargetSummon ) && error != ERROR_INSUFFICIENCY_GOLD ) { return ; }
			OnAddTarget() ;
		}
	} 
	
	/// <summary>
	/// This removes the handler registered in OnTapFunc, so a hidden window stops reacting to
	/// global events.
	/// </summary>
	void OnDisable() { NHGlobalEvent.Remove( ReflashState ) ; }
		
	void ReflashState( bool _onlyBody = true )
	{
		// A call with the default argument does nothing. Only ReflashState(false) clears the
		// slots, labels and inventory.
		if( _onlyBody == true ) { return ; }
		
		if( m_uiTargetIcon == null )	{	m_uiTargetIcon   = NGUITools.AddChild( uiGoTargetSlot  , uiGoTargetPrefab   ).GetComponent<NHGUIItem_SummonIconLong>() ; }
		
		// Passing an empty callback and no summon empties the slot without removing the icon
		// object.
		m_uiTargetIcon.SetSummonInfo( delegate(NHGUIItem_SummonIconLong param) {}, eDeckType.None ) ;
		m_uiTargetIcon.cachedGameObject.SetActive( false ) ;
			
		if( m_uiMaterialIcon == null )	
		{	
			m_uiMaterialIcon = NGUITools.AddChild( uiGoMaterialSlot , uiGoMaterialPrefab ).GetComponent<NHGUIItem_SummonIconLong>() ; 
			m_uiMaterialIcon.SetMode( NHGUIItem_SummonIconLong.eType.Info ) ;
		}
		
		m_uiMaterialIcon.SetSummonInfo( delegate(NHGUIItem_SummonIconLong param) {}, eDeckType.None ) ;
		m_uiMaterialIcon.cachedGameObject.SetActive( false ) ;

		if( uiLabTargetEmpty != null ) { uiLabTargetEmpty.alpha = 1.0f ; }
		if( uiLabName		 != null ) { uiLabName.text = string.Empty ; }
		if( uiLabPrice		 != null ) { uiLabPrice.text = "0" ; }
		if( uiLabCurLv		 != null ) { uiLabCurLv.text = string.Empty; }
		if( uiLabNextLv		 != null ) { uiLabNextLv.text = string.Empty; }
		if( uiLabMax		 != null ) { uiLabMax.cachedGameObject.SetActive ( false ) ; }
		
		System.Array.ForEach( uiGoLevelOnOff, x => { x.gameObject.SetActive( false ) ; } ) ;
		
		if( m_uiSummonInv == null ) { m_uiSummonInv = transform.parent.GetComponentInChildren<NHWindow_SummonInv>() ; }
		// The inventory gets this window's click, grey-out and sort callbacks, so its icons follow
		// the current stage.
		if( m_uiSummonInv != null ) { m_uiSummonInv.SetInvenInfo( _onlyBody, InvIconClick, SetIconDisable, OnInvIconSortFunc ) ; }	
	}
	
	void InvIconClick( NHGUIItem_SummonIconLong icon )
	{
		// Icons that hold no summon instance are ignored.
		if( icon.IsInstSummons == false ) { return ; }
		
		int error = 0 ; if( ! ErrorDialog( out error, icon.GetSummons ) && error != ERROR_INSUFFICIENCY_GOLD ) { return ; }
		
		User user = ArdorServer.MyUser ;
		Summons summon = icon.GetSummons ;
		// This keeps NHUIHelper.choiceSummon so it can be put back after the detail popup, which
		// may change it.
		Summons temp = NHUIHelper.choiceSummon ;
		
		// 오버 강화 대상 Icon.
		if( m_uiTargetIcon.IsInstSummons == false )
		{
			System.Action<PopupReply> _onClosedDetailSelect = delegate(PopupReply reply)
			{
				if( reply == PopupReply.Ok )
				{
					// 장착 중일 경우.
					if( summon.bEquiped == true )
					{
						System.Action<PopupReply> _onYesNoLink = delegate (PopupReply replyYesNo)
						{
							if( replyYesNo == PopupReply.Ok )
							{
								NHUIHelper.TargetSummon = summon ;
								OnAddTarget() ;
							}
						} ;
						
						NHGUIPopup<NHPopup_YesNo>.Show( _onYesNoLink, TextLoader.Get( eCommon.GLOBAL_EQUIPSUMMON_NOTI ),
													   						  TextLoader.Get( eCommon.SUMMON_COMPOSE_ASKREADYTITLE ) ) ;
					}
					else
					{
						NHUIHelper.TargetSummon = summon ;
						OnAddTarget() ;
					}
				}
				
				// This runs as soon as the detail popup closes, whatever the reply. In the
				// equipped case it runs before the yes/no answer comes back.
				NHUIHelper.choiceSummon = temp ;
				
			} ;	
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show( _onClosedDetailSelect, summon, NHPopup_SummonDetailSelect.eMode.SummonReinforce_Inven ) ;
		}
		// 오버 강화 재료 Icon.
		else
		{
			System.Action<PopupReply> _onClosedDetailSelect = delegate(PopupReply reply)
			{
				if( reply == PopupReply.Ok )
				{
					// TargetSummon briefly holds the material so OnAddMaterial can read it;
					// it is always set back to the target icon's summon afterwards.
					NHUIHelper.TargetSummon = summon ;
					StartCoroutine( OnAddMaterialCheck( summon ) ) ;
				}
				
				// After a material pick, choiceSummon is cleared instead of restored.
				NHUIHelper.choiceSummon = null ;
			} ;	
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show( _onClosedDetailSelect, summon, NHPopup_SummonDetailSelect.eMode.SummonReinforce_Inven ) ;
		}
	}
	
	/// <summary>
	/// An equipped material needs a modal confirm first. Cancel restores TargetSummon to the target
	/// and stops, and any other reply goes on to OnAddMaterial.
	/// </summary>
	IEnumerator OnAddMaterialCheck( Summons _summon )
	{
		// 장착 중일 경우.
		if( _summon.bEquiped == true ) 
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal( TextLoader.Get( eCommon.GLOBAL_EQUIPSUMMON_NOTI ),
															  TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_ASKREADYTITLE ) ) ;
			
			if( NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel ) { NHUIHelper.TargetSummon = m_uiTargetIcon.GetSummons ; yield break; }
		}
		OnAddMaterial() ;
	}
	
	/// <summary>
	/// It expects NHUIHelper.TargetSummon to hold the material. Both branches restore it to the
	/// target icon's summon.
	/// </summary>
	void OnAddMaterial()
	{
		// 이미 재료가 들어가 있는 상태일 경우.
		if( m_uiMaterialIcon.IsInstSummons == true )
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_ALLREADY ) ) ;
			NHUIHelper.TargetSummon = m_uiTargetIcon.GetSummons ;
		}
		// 재료 슬롯에 비어 있는 상태일 경우.
		else
		{
			Summons summon = NHUIHelper.TargetSummon ;

			m_uiMaterialIcon.SetSummonInfo( summon, OnRemoveMaterial, eDeckType.None ) ;
			m_uiMaterialIcon.ReflashState() ;
			m_uiMaterialIcon.DisableColor( false ) ;
			m_uiMaterialIcon.cachedGameObject.SetActive( true ) ;
			
			// 오버강화 버튼선택 가능.
			System.Array.ForEach( uiGoLevelOnOff, x => { x.gameObject.SetActive( false ) ; } ) ;
			// Showing index 1 marks that both slots are full.
			uiGoLevelOnOff[1].SetActive( true ) ;
			
			// The material is removed from the inventory list so it cannot be picked again.
			// OnRemoveMaterial or OnRemoveTatget adds it back.
			m_uiSummonInv.OnRemoveItem( summon ) ;
			
			NHUIHelper.TargetSummon = m_uiTargetIcon.GetSummons ;
		}
	}
	
	/// <summary>
	/// It fills the target slot from NHUIHelper.TargetSummon and updates the labels. It also
	/// removes the summon from the inventory list.
	/// </summary>
	void OnAddTarget()
	{
		int	  nSingleError = 0 ;
		User  user    = ArdorServer.MyUser ;
		Summons summon = NHUIHelper.TargetSummon ;
	
		m_uiTargetIcon.SetSummonInfo( summon, OnRemoveTatget, eDeckType.None ) ;
		m_uiTargetIcon.ReflashState() ;
		m_uiTargetIcon.cachedGameObject.SetActive( true ) ;
		// The return value is ignored here. Only the out value is used, and it is shown as the
		// price.
		user.isOverReinforceSummon( summon.OID, out nSingleError ) ;

		if( uiLabTargetEmpty != null ) { uiLabTargetEmpty.alpha = 0.0f ; }
		if( uiLabName		 != null ) { uiLabName.text = TextLoader.Get( Files.SummonsName, summon.KindID ) ; }
		// The price turns red when gold does not exceed it. For example, gold 500 with price 500
		// shows red, and gold 501 does not.
		if( uiLabPrice		 != null ) { uiLabPrice.text = user.Gold <= nSingleError ? NHCommonUtils.Fmt( "[FF0000]{0}[-]",string.Format("{0:n0}", nSingleError ) ) : string.Format("{0:n0}", nSingleError ) ; }
		if( uiLabLv			 != null ) { uiLabLv.text = summon.fullReinforce.ToString(); }
		if( uiLabCurLv		 != null ) { uiLabCurLv.text = summon.fullReinforce.ToString() ; }
		if( uiLabNextLv		 != null ) { uiLabNextLv.text = ( summon.fullReinforce + 2 ).ToString() ; }
		// The next level is two above the current one. The max label appears from 19, for example
		// when fullReinforce is 17.
		if( uiLabMax		 != null ) { uiLabMax.cachedGameObject.SetActive( ( summon.fullReinforce + 2 ) >= 19 ) ; }
	
		System.Array.ForEach( uiGoLevelOnOff, x => { x.gameObject.SetActive( false ) ; } ) ;
		uiGoLevelOnOff[0].SetActive( true ) ;
		
		m_uiSummonInv.OnRemoveItem( summon ) ;
	}
	
	// 재료 취소
	void OnRemoveMaterial( NHGUIItem_SummonIconLong _icon )
	{
		// It puts the material back into the inventory, empties the material slot and shows only
		// level indicator 0, so the target stays in place.
		if( _icon == null ) { return ; }
		
		m_uiSummonInv.OnAddItem( _icon.GetSummons ) ;
		
		m_uiMaterialIcon.SetSummonInfo( delegate(NHGUIItem_SummonIconLong param) {}, eDeckType.None ) ;
		m_uiMaterialIcon.cachedGameObject.SetActive( false ) ;
		
		System.Array.ForEach( uiGoLevelOnOff, x => { x.gameObject.SetActive( false ) ; } ) ;
		uiGoLevelOnOff[0].SetActive( true ) ;
	}
	
	// 대상 취소
	void OnRemoveTatget( NHGUIItem_SummonIconLong _icon )
	{
		// Both the target and any material go back to the inventory before the full reset. After
		// this, the next click picks a target again.
		m_uiSummonInv.OnAddItem( _icon.GetSummons ) ;
		if( m_uiMaterialIcon.IsInstSummons == true ) 
		{
			m_uiSummonInv.OnAddItem( m_uiMaterialIcon.GetSummons ) ;	
		}
		NHUIHelper.TargetSummon = null ;
		ReflashState( false ) ;
	}
	
	/// <summary>
	/// It returns false and shows a message for any nonzero code except 99. A missing pick also
	/// returns false, with error left at 0. Callers read error to tell a gold shortage from
	/// success.
	/// </summary>
	bool ErrorDialog( out int error, Summons icon = null )
	{
		error = 0 ;
		
		User  user = ArdorServer.MyUser ;
		int	  nSingleError   = 0 ;
		ulong nTargetSummons = 0 ;
		byte  byError = 0 ;
		
		// 강화 대상용 슬롯일 경우.
		if( m_uiTargetIcon.IsInstSummons == false )
		{
			// 아이콘이 없을 경우.
			if( icon == null ) { NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_NOTSELECTTARGET ) ) ; return false ; }
			
			// Target stage: only the candidate target is checked.
			nTargetSummons = icon.OID ;
			error = user.isOverReinforceSummon( nTargetSummons, out nSingleError ) ;
		}
		// 강화 재료용 슬롯일 경우.
		else
		{
			// 아이콘이 없을 경우.
			if( ( icon == null ) && ( m_uiMaterialIcon.IsInstSummons == false ) ) { NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_NOTSELECTMATERIAL ) ) ; return false ; }
			
			nTargetSummons = m_uiTargetIcon.GetSummons.OID ;
			// Material stage: the pair is checked. With no icon passed, as from the button, the
			// material already in the slot is used.
			error = user.IsEnableOverReinforceSummon( nTargetSummons, ( icon == null ) ? m_uiMaterialIcon.GetSummons.OID : icon.OID, out byError, out nSingleError ) ;
		}
	
		if( error > 0 && error != ERROR_INSUFFICIENCY_GOLD ) {
			switch( error )
			{
				case 1: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL1 ) ) ; break;
				case 2: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL2 ) ) ; break;
				case 8: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL8 ) ) ; break;
				case 3: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL3 ) ) ; break;
				case 4: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL4 ) ) ; break;
				case 5: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL5 ) ) ; break;
				case 6: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL6 ) ) ; break;
				case 7: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL7 ) ) ; break;
				case 9: NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAIL9 ) ) ; break;
				// Codes that have no message of their own show the generic failure text followed
				// by the number.
				default: NHGUIPopup<NHPopup_SimpleMessage>.Show( NHCommonUtils.Fmt( "{0} Error Code {1}", TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_FAILNOTCAUSE ), error ) ) ; break;
			}
			
			return false ;
		}
		
		return true ;
	}
	
	/// <summary>
	/// The shared sort orders the list in relation to the current target icon. The list may be
	/// replaced through ref, so the result is returned.
	/// </summary>
	System.Collections.Generic.List<NHGUIItem_SummonIconLong> OnInvIconSortFunc( System.Collections.Generic.List<NHGUIItem_SummonIconLong> list )
	{
		NHGUIItem_SummonIconLong.OnIconSortOverReinforce( ref list, m_uiTargetIcon ) ;
		return list ;
	}
	
	void SetIconDisable( NHGUIItem_SummonIconLong icon )
	{
		// Each icon first gets its normal colour back, because icons are reused between stages.
		icon.DisableColor( false ) ;
		
		if( icon == null || icon.IsInstSummons == false ) { return ; }
		
		User user = ArdorServer.MyUser ;
		int	  nSingleError = 0 ;
		byte  byError = 0 ;
		
		// 강화 대상용 슬롯일 경우.
		if( m_uiTargetIcon.IsInstSummons == false )
		{
			Summons summon = icon.GetSummons ;
			byte error = user.isOverReinforceSummon( summon.OID, out nSingleError ) ;
			// Icons are greyed only for real errors. Not having enough gold still leaves them
			// selectable.
			if( error > 0 && error != ERROR_INSUFFICIENCY_GOLD )
			{
				icon.DisableColor( true ) ;
			}
		}
		// 강화 재료용 슬롯일 경우.
		else
		{
			ulong nTargetSummons = m_uiTargetIcon.GetSummons.OID ;
			byte error = user.IsEnableOverReinforceSummon( nTargetSummons, icon.GetSummons.OID , out byError, out nSingleError ) ;
			if( error > 0 && error != ERROR_INSUFFICIENCY_GOLD )
			{
				icon.DisableColor( true ) ;
			}
		}
	}
	
	/// <summary>
	/// Both slots are emptied without returning their summons to the inventory, because the server
	/// reply replaces the inventory state.
	/// </summary>
	void OnIconClear()
	{
		m_uiTargetIcon.SetSummonInfo( null, eDeckType.None ) ;
		m_uiTargetIcon.cachedGameObject.SetActive( false ) ;

		m_uiMaterialIcon.SetSummonInfo( null, eDeckType.None ) ;
		m_uiMaterialIcon.cachedGameObject.SetActive( false ) ;
	}
	
	/// <summary>
	/// It validates the filled pair and stops with a gold message for code 99. It asks the player
	/// to confirm and then sends both object IDs to the server.
	/// </summary>
	void OnOverReinforceFunc()
	{
		int error = 0 ; if( ! ErrorDialog( out error ) && error != ERROR_INSUFFICIENCY_GOLD ) { return ; }
		if( error == ERROR_INSUFFICIENCY_GOLD )
		{ NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get( eCommon.GLOBAL_NOTENOUGHT_GOLD ) ) ; return ; }
		
		NHGUIPopup<NHPopup_YesNo>.Show( delegate( PopupReply reply ) 
		{
			if( reply != PopupReply.Ok ) return ;

			// 사용 변수
			ulong  target_oid = m_uiTargetIcon.GetSummons.OID ;
			// The IDs and kinds are read before the request, because OnIconClear empties both
			// icons once the reply arrives.
			ulong  material_oid = m_uiMaterialIcon.GetSummons.OID ;
			int	   result_id = m_uiTargetIcon.GetSummons.KindID ;
			int	   material_id = m_uiMaterialIcon.GetSummons.KindID ;

			// NET
			NHNet.Request( "C2S_MaxReinforceSummons", new object[]
			{
				target_oid,  // 오버강화 아이템
				material_oid // 재료 아이템
			} ).OnReceived( ( SRFCID, parameters ) =>
			{
				if( SRFCID == ZenriMex.S2CMethodPacketID._S2C_MaxReinforceSummons ) 
				{
					// Only the matching reply packet is handled. Any other packet returns Continue
					// and keeps the request waiting.
					OnIconClear() ;
					NHAsyncServerCaller.Params_S2C_MaxReinforceSummons args = parameters as NHAsyncServerCaller.Params_S2C_MaxReinforceSummons ;
					
					NHGUIPopup<NHPopup_SummonOverReinforceAnim>.Show( ( popupParam ) => 
					{
						int errCode = 0 ;
						// The summon is looked up again by the OID the server returned, so the
						// target data is current after the upgrade.
						Summons summon = ArdorServer.MyUser.SummonInven.FindSummons( args.TargetSummonsOID ) ;
						
						ReflashState( false ) ;

						// After the animation, the upgraded summon becomes the target again if it
						// still passes the target check. Otherwise the screen is left empty.
						if( ! ErrorDialog( out errCode, summon ) && errCode != ERROR_INSUFFICIENCY_GOLD )
						{ NHUIHelper.TargetSummon = null ; }
						else
						{
							NHUIHelper.TargetSummon = summon ;
							OnAddTarget() ;
						}
					}, result_id, material_id, args.TargetSummonsOID ) ;
	
					// Stop ends the wait for this request once its reply has been handled.
					return NHNet.eWait.Stop ;
				}
				return NHNet.eWait.Continue ;
			
			} ) ;	
		}, TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_ASKREADY ),
		   TextLoader.Get( eCommon.SUMMON_OVERREINFORCE_ASKREADYTITLE ) ) ;	
				
	}
}
