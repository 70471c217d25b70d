/*
 * Runs the town character-management screen as a UI state. On entry it wires the shared town
 * inventory and credit bar to its own item, summon and select managers, shows the main character
 * as a 3D model in a viewport, and fills the stat labels. On exit it reports each new-mark
 * category as opened, hides the model and frees icon bundles. UpdateState refreshes only when the
 * global bTownUIUpdate flag is raised. Tab changes arrive through InvenTapFunc, which swaps slot
 * managers and updates the badges of the other tabs. Equipped-set bonuses are counted and turned
 * into text for the set-view button and panel.
 */
using UnityEngine;
using System.Collections;

using ZenriMex;
using System.Collections.Generic;
using System.Text;


public class Container_CharMgr :  UIStateActor
{
	#region public function.

	[HideInInspector]
	public override void EnterState( eUIState key, object arg1 = null, object arg2 = null )
	{
		base.EnterState( key, arg1, arg2 );

		// arg1, when given, is the starting inventory tab index; when it is null, Init forces
		// Summon mode.
		Init( arg1 );

		// Shows the 3D character at the default viewport corners, then moves the controlled actor
		// into UI mode.
		SetViewPortCam();
		Actor.ControlActor.ChangeState( eActorStateID.UIMode );
	}
	
	[HideInInspector]
	public override void ExitState()
	{
		// All four categories are reported as opened on exit, whatever tab was last shown.
		NewmarkMgr.OpenedSummonsUI();
		NewmarkMgr.OpenedCostumeUI();
		NewmarkMgr.OpenedItemUI();
		NewmarkMgr.OpenedGemstoneUI();
		
		// Teardown mirrors Init: inventory animation off, 3D model hidden, container background
		// off, then the base exit, then the icon and atlas bundles are released.
		m_inven.ActiveAnim(false);
		SetViewPortCam(false);
		UIStateMachine.StaticUIMachine.ContainerIngBack( false, 0.1f );
		
		base.ExitState();

		SingletonDontD<UIDataMgr>.Instance.SummonIconBundleFree();
		SingletonDontD<UIDataMgr>.Instance.SkillIconBundleFree();
		SingletonDontD<UIDataMgr>.Instance.LimitStoreAtlasBundleFree();
	}
	
	[HideInInspector]
	public override void UpdateState()
	{
		// The flag is a one-shot request. Clearing it after UpdateFunc makes the refresh run once
		// per request instead of every frame.
		if( GlobalData.Instance.bTownUIUpdate == true ) {
			UpdateFunc();
			GlobalData.Instance.bTownUIUpdate = false;
		}
	}
	#endregion
	
	#region Private Func.
	private void Init( object arg1 = null )
	{
		// The widget is reset to fully opaque and anchored to the UI root.
		m_widget = GetComponent<UIWidget>();
		m_widget.alpha = 1.0f;
		m_widget.SetAnchor( UIStateMachine.StaticUIMachine.root.gameObject );
		
		// Seeding the last tab as TargetInfo makes the first InvenTapFunc call see a change for
		// every tab it handles, so the chosen tab's manager gets set up.
		m_eInvenCur = TownInven.eInvenMode.TargetInfo;

		m_credit = UIStateMachine.StaticUIMachine.TownUI.CommonCredit;
		// The credit bar's close action and the navigation path entry added at the end of Init
		// both lead to ExitFunc.
		m_credit.TitleSet(true, LocalizeArdor.GetUIString("CREDIT_CHARMGR","UI_ST"), ExitFunc);
				
		m_inven = UIStateMachine.StaticUIMachine.TownUI.CommonInven;

		// Both slot managers share the one inventory instance, and SummonMgr also gets a reference
		// back to this screen.
		SelectMgr.Inven = m_inven;
		SummonMgr.Inven = m_inven;
		SummonMgr.charMgr = this;

		// InvenTapFunc is installed as the tab callback and is also invoked by hand below, so the
		// first tab is built through the same path as a user tap.
		m_inven.m_TapFunc = InvenTapFunc;
		m_inven.ActiveAnim(true);


		int arifValue = 0;

		// With no argument the tab index stays 0. With an argument it must be a boxed int, or the
		// unboxing cast throws InvalidCastException.
		if( arg1 == null && m_inven.eInven != TownInven.eInvenMode.Summon ) {
			m_inven.eInven = TownInven.eInvenMode.Summon;
		}
		else 
		if( arg1 != null ) {
			arifValue = (int)arg1;
		}


		// The tab is initialised with the index, the callback builds the matching view, and all
		// four tabs are enabled.
		m_inven.TapInit( arifValue );
		m_inven.m_TapFunc();
		m_inven.InventoryTapEnable(new bool[4] { true, true, true, true });
		
		// Badges for all four categories start from NewmarkMgr's current state.
		m_inven.TapNewMark(eNewmarkType.AddedSummons, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedSummons));
		m_inven.TapNewMark(eNewmarkType.AddedGemstoen, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedGemstoen));
		m_inven.TapNewMark(eNewmarkType.AddedItem, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedItem));
		m_inven.TapNewMark(eNewmarkType.AddedCostume, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedCostume));

		NGUITools.SetActive( m_Machine.TownUI.CommonInven.InvenItem.EquipInfo.gameObject, false );


		UIStateMachine.StaticUIMachine.ContainerIngBack( true, 0.1f );



		// All stat labels and their Up/Down companions are blanked. SetCharacterInfo fills only
		// the base labels, so the Up/Down labels stay empty here.
		PowerFul_Text.text = string.Empty;
		PowerFulUp_Text.text = string.Empty;
		PowerFulDown_Text.text = string.Empty;
		Tough_Text.text = string.Empty;
		ToughUp_Text.text = string.Empty;
		ToughDown_Text.text = string.Empty;

		m_ATK_T.text = string.Empty;
		m_ATK_T_Up.text = string.Empty;
		m_ATK_T_Down.text = string.Empty;

		m_DEF_T.text = string.Empty;
		m_DEF_T_Up.text = string.Empty;
		m_DEF_T_Down.text = string.Empty;

		m_HP_T.text = string.Empty;
		m_HP_T_Up.text = string.Empty;
		m_HP_T_Down.text = string.Empty;

		m_LUC_T.text = string.Empty;
		m_LUC_T_Up.text = string.Empty;
		m_LUC_T_Down.text = string.Empty;


		// The set-view button panel and the stat widget are put on the UIEvent layer.
		UIStateMachine.ChangeLayersRecursively( m_SetViewBtnPanel.transform, "UIEvent" );
		UIStateMachine.ChangeLayersRecursively( m_Stat.transform, "UIEvent" );

		// Both indicators are hidden first, then exactly one is shown to match the persisted
		// bCharStatOpen flag. The same flag also sets the stat widget's visibility.
		NGUITools.SetActive( m_StatOpen.gameObject, false );
		NGUITools.SetActive( m_StatClose.gameObject, false );
		NGUITools.SetActive( m_Stat.gameObject, cPersistData.Instance.bCharStatOpen );
		if( cPersistData.Instance.bCharStatOpen == true ) {
			NGUITools.SetActive( m_StatOpen.gameObject, true );
		}
		else {
			NGUITools.SetActive( m_StatClose.gameObject, true );
		}

		NGUITools.SetActive( SelectMgr.gameObject, true );
		SelectMgr.SetSelect();
		
		SetCharacterInfo();

		// Registering ExitFunc on the navigation path lets back navigation close this screen;
		// ExitFunc removes the entry again.
		UIStateMachine.StaticUIMachine.AddPath( gameObject, new System.Action[] { ExitFunc } );
	}

	private void UpdateFunc()
	{
		// Reapplies the last requested model visibility from m_bcharView, so a hidden model stays
		// hidden across refreshes.
		m_credit.CreditUpdate();

		SetViewPortCam( m_bcharView );

		// Only the active tab's slots are refreshed. Modes without a case, such as Jewel, get no
		// slot refresh.
		switch( m_inven.eInven ) {
			case TownInven.eInvenMode.Summon :
				SummonMgr.SummonSlotUpdate();
				break;
				
			case TownInven.eInvenMode.Item_One :
				ItemMgr.ItemSlotUpdate();
				break;
			
			case TownInven.eInvenMode.Costume :
				ItemMgr.ItemSlotUpdate();
				break;
				
			case TownInven.eInvenMode.Character :
				SelectMgr.SelectUpdate();
				SummonMgr.SetSummonSlot( true );
				break;
		}
		
		// Every child of the detail panel, inactive ones included, is set to layer 19.
		Transform[] targets = DetailPanel.GetComponentsInChildren<Transform>(true);

		for( int i = 0; i < targets.Length; i++ ) {
			targets[i].gameObject.layer = 19;
		}
		
		SetCharacterInfo();

		// The loading indicator is hidden once the refresh is done.
		NGUITools.SetActive( UIStateMachine.StaticUIMachine.Loading.gameObject, false );
	}

	private void InvenTapFunc()
	{
		switch( m_inven.eInven ) {
			case TownInven.eInvenMode.Summon:
				// Each case acts only when the tab really changed, so repeated taps on the same
				// tab do not rebuild slots. Switching shows one slot manager, hides the other, and
				// updates the badges of the tabs not being shown.
				if(m_eInvenCur != TownInven.eInvenMode.Summon) {
					m_eInvenCur = TownInven.eInvenMode.Summon;
					NGUITools.SetActive( ItemMgr.gameObject, false );
					NGUITools.SetActive( SummonMgr.gameObject, true );
					SummonMgr.SetSummonSlot( false );

					m_inven.TapNewMark(eNewmarkType.AddedItem, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedItem));
					m_inven.TapNewMark(eNewmarkType.AddedGemstoen, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedGemstoen));
					m_inven.TapNewMark(eNewmarkType.AddedCostume, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedCostume));
				}
				break;
				
			case TownInven.eInvenMode.Item_One:
				if(m_eInvenCur != TownInven.eInvenMode.Item_One) {
					m_eInvenCur = TownInven.eInvenMode.Item_One;
					NGUITools.SetActive( ItemMgr.gameObject, true );
					NGUITools.SetActive( SummonMgr.gameObject, false );
					ItemMgr.SetItemSlot();

					// Opening the item tab reports both summons and items as opened before the
					// badges are recomputed.
					NewmarkMgr.OpenedSummonsUI();
					NewmarkMgr.OpenedItemUI();

					m_inven.TapNewMark(eNewmarkType.AddedSummons, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedSummons));
					m_inven.TapNewMark(eNewmarkType.AddedGemstoen, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedGemstoen));
					m_inven.TapNewMark(eNewmarkType.AddedCostume, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedCostume));
				}
				break;

			case TownInven.eInvenMode.Costume:
				if(m_eInvenCur != TownInven.eInvenMode.Costume) {
					m_eInvenCur = TownInven.eInvenMode.Costume;
					NGUITools.SetActive( ItemMgr.gameObject, true );
					NGUITools.SetActive( SummonMgr.gameObject, false );
					ItemMgr.SetItemSlot();

					// Only the costume category is reported as opened here.
					NewmarkMgr.OpenedCostumeUI();

					m_inven.TapNewMark(eNewmarkType.AddedSummons, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedSummons));
					m_inven.TapNewMark(eNewmarkType.AddedGemstoen, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedGemstoen));
					m_inven.TapNewMark(eNewmarkType.AddedItem, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedItem));
				}
				break;

			case TownInven.eInvenMode.Jewel:
				if(m_eInvenCur != TownInven.eInvenMode.Jewel) {
					// Jewel updates only new marks and badges. It toggles neither slot manager, so
					// whichever was visible stays visible.
					NewmarkMgr.OpenedGemstoneUI();

					m_inven.TapNewMark(eNewmarkType.AddedSummons, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedSummons));
					m_inven.TapNewMark(eNewmarkType.AddedItem, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedItem));
					m_inven.TapNewMark(eNewmarkType.AddedCostume, NewmarkMgr.IsOnNewMark(eNewmarkType.AddedCostume));
				}
				break;

			case TownInven.eInvenMode.Character:
				if(m_eInvenCur != TownInven.eInvenMode.Character) {
					// The Character tab reuses the summon manager with SetSummonSlot(true), the
					// same call UpdateFunc makes for this mode.
					m_eInvenCur = TownInven.eInvenMode.Character;
					NGUITools.SetActive( ItemMgr.gameObject, false );
					NGUITools.SetActive( SummonMgr.gameObject, true );
					SummonMgr.SetSummonSlot( true );
				}
				break;
		}
		
		SetCharacterInfo();
		// Recording the mode after the switch keeps m_eInvenCur current for every mode, including
		// Jewel and modes without a case.
		m_eInvenCur = m_inven.eInven;
	}

	public void SetCharacterInfo()
	{
		// Nothing is filled while ClientMode is None.
		if( ZenriMexMgr.ModeID == ClientMode.None ) {
			return;
		}

		User user = ZenriMexMgr.MyUser;
		Character character = user.MainCharacter;
		// Stats come from the user's PVE deck.
		UserStatInfo userStat = user.ToCharacterStatInfo( eDeckType.PVE );


		m_SetViewLabel.text = string.Empty;
		// Power and toughness use two decimals with group separators; in an en-US culture
		// 12345.678 shows as 12,345.68. ATK, DEF, HP and LUC are whole numbers with separators.
		PowerFul_Text.text = string.Format( "{0:n2}", userStat.m_DPSPoint );
		Tough_Text.text = string.Format( "{0:n2}", userStat.m_DEFPoint );
		m_ATK_T.text = string.Format( "{0:n0}", userStat.m_ATK );
		m_DEF_T.text = string.Format( "{0:n0}", userStat.m_DEF );
		m_HP_T.text = string.Format( "{0:n0}", userStat.m_HP );
		m_LUC_T.text = string.Format( "{0:n0}", userStat.m_LUC );



		// The set-view button is shown only when some equipped set reaches two pieces and produces
		// text.
		string txt = SetItemEnable();

		if( string.IsNullOrEmpty(txt) ) {
			NGUITools.SetActive( m_SetViewBtn.gameObject, false );
		}
		else {
			NGUITools.SetActive( m_SetViewBtn.gameObject, true );
			// Literal backslash-n sequences in the text become real line breaks.
			m_SetViewLabel.text = txt.Replace("\\n","\n");
		}
	}

	public void SetCharacterPassiveInfo( bool enable )
	{
	}

	/// <summary>
	/// Shows or hides the main character's 3D model in the screen box between two corner
	/// transforms, defaulting to VPTopLeft and VPBottomRight. It also syncs the set-view button
	/// panel and the stat widget. The enable value is stored so UpdateFunc can reapply it.
	/// </summary>
	public void SetViewPortCam( bool enable = true, Transform topLeft = null, Transform bottomRight = null, float duration = 0.0f )
	{
		m_bcharView = enable;

		Transform stopLeft = null,
				  sbottomRight = null;

		if( topLeft == null ) {
			stopLeft = VPTopLeft;
		}
		else {
			stopLeft = topLeft;
		}

		if( bottomRight == null ) {
			sbottomRight = VPBottomRight;
		}
		else {
			sbottomRight = bottomRight;
		}



		Character character = ZenriMexMgr.MyUser.MainCharacter;
		if( enable == true ) {
			int leader = 0;
			// The kind of the item in equip slot 0 is passed as leader, or 0 when that slot is
			// empty.
			if( character.ItemEquipSlots[0] != null ) leader = character.ItemEquipSlots[0].KindID;

			CommonUI3DGroup prevUI3D = UIStateMachine.StaticUIMachine.m_UI3DGroup;
			// The previous 3D group is handed to Character3DFunc, and its return replaces the
			// shared m_UI3DGroup. CharacterRotate and the hide branch act on that stored group.
			UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc( prevUI3D, character.KindID, stopLeft, sbottomRight, duration, leader );
		}
		else {
			SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc( UIStateMachine.StaticUIMachine.m_UI3DGroup );
		}

		if( enable == true ) {
			// This toggles the whole m_SetViewBtnPanel, whereas SetCharacterInfo toggles only
			// m_SetViewBtn inside it.
			string txt = SetItemEnable();
			if( string.IsNullOrEmpty(txt) ) {
				NGUITools.SetActive( m_SetViewBtnPanel.gameObject, false );
			}
			else {
				NGUITools.SetActive( m_SetViewBtnPanel.gameObject, true );
				m_SetViewLabel.text = txt.Replace("\\n","\n");
			}
		}
		else {
			NGUITools.SetActive( m_SetViewBtnPanel.gameObject, enable );
		}

		if( enable == true ) {
			// When the model is shown the stat widget follows the persisted open flag; when hidden
			// it is forced off.
			NGUITools.SetActive( m_Stat.gameObject, cPersistData.Instance.bCharStatOpen );
		}
		else {
			NGUITools.SetActive( m_Stat.gameObject, enable );
		}
	}

	/// <summary>
	/// Same 3D model handling as SetViewPortCam, but it leaves m_bcharView, the set-view panel and
	/// the stat widget untouched.
	/// </summary>
	public void SetViewPortCamNone( bool enable = true, Transform topLeft = null, Transform bottomRight = null, float duration = 0.0f )
	{
		Transform stopLeft = null,
				  sbottomRight = null;

		if( topLeft == null ) {
			stopLeft = VPTopLeft;
		}
		else {
			stopLeft = topLeft;
		}

		if( bottomRight == null ) {
			sbottomRight = VPBottomRight;
		}
		else {
			sbottomRight = bottomRight;
		}



		Character character = ZenriMexMgr.MyUser.MainCharacter;
		if( enable == true ) {
			int leader = 0;
			if( character.ItemEquipSlots[0] != null ) leader = character.ItemEquipSlots[0].KindID;

			CommonUI3DGroup prevUI3D = UIStateMachine.StaticUIMachine.m_UI3DGroup;
			UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc( prevUI3D, character.KindID, stopLeft, sbottomRight, duration, leader );
		}
		else {
			SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc( UIStateMachine.StaticUIMachine.m_UI3DGroup );
		}
	}

	public void CharacterRotate( Quaternion quaternion )
	{
		// Rotates whatever group is currently stored in m_UI3DGroup.
		CommonUI3DGroup group = UIStateMachine.StaticUIMachine.m_UI3DGroup;
		SingletonUtil<CommonUI3DMgr>.Instance.Rotate3DFunc( group, quaternion );
	}



	#endregion Private Func.

	#region Button and Action
	/// <summary>
	/// Fades the widget in after a 0.1 s wait. Alpha rises by twice the frame time per frame, so
	/// the fade lasts about 0.5 s, roughly 30 frames at 60 fps. The loop's last assignment is below
	/// 1, so alpha is then set to exactly 1.
	/// </summary>
	IEnumerator AcitveEnablePlay()
	{
		float passT = 0.0f;
		float loopT = 1.0f;
		
		m_widget.alpha = 0.0f;


		yield return new WaitForSeconds(0.1f);

		while( passT < loopT ) {
			m_widget.alpha = passT;

			passT += Time.deltaTime * 2.0f;
			yield return null;
		}
		
		
		m_widget.alpha = 1.0f;
	}

	private void ExitFunc()
	{
		// This screen's navigation entry is removed before TownUI switches to its current menu
		// state.
		UIStateMachine.StaticUIMachine.RemovePath( gameObject );
		m_Machine.TownUI.CheageMenuState( UIStateMachine.StaticUIMachine.TownUI.CurUIState ); 
	}

	/// <summary>
	/// Callback given to the character detail popup so the 3D model can be shown again when it
	/// returns.
	/// </summary>
	private void ActiceSetCharCam()
	{
		SetViewPortCam();
	}
	#endregion Button and Action

	#region Unity Event

	
	#endregion Unity Evetnt.

	public UIToggle[] ToggleTaps;
	public UnityEngine.Animation[] ToggleAnims;

	public UILabel PowerFulUp_Text;
	public UILabel PowerFulDown_Text;
	public UILabel PowerFul_Text;
	public UILabel ToughUp_Text;
	public UILabel ToughDown_Text;
	public UILabel Tough_Text;

	public UILabel m_ATK_T;
	public UILabel m_ATK_T_Up;
	public UILabel m_ATK_T_Down;
	public UILabel m_DEF_T;
	public UILabel m_DEF_T_Up;
	public UILabel m_DEF_T_Down;
	public UILabel m_HP_T;
	public UILabel m_HP_T_Up;
	public UILabel m_HP_T_Down;
	public UILabel m_LUC_T;
	public UILabel m_LUC_T_Up;
	public UILabel m_LUC_T_Down;

	public UIWidget m_Stat;
	public UIWidget m_StatOpen;
	public UIWidget m_StatClose;

	public UIPanel m_SetViewBtnPanel;
	public UIButton m_SetViewBtn;
	public UIPanel m_SetViewPanel;
	public UILabel m_SetViewLabel;

	public InCharMgrItemSlot ItemMgr;
	public InCharMgrSummon SummonMgr;
	public InCharMgrSelect SelectMgr;

	public GameObject SumEquip;

	public Transform VPTopLeft;
	public Transform VPBottomRight;

	private UIWidget m_widget;
	private TownCredit m_credit;
	private TownInven m_inven;

	public GameObject Effect_LeaderSlot;
	public GameObject Effect_OtherSlot;

	public NowPassive PassiveItem;

	public GameObject HelpInfo;
	/// <summary>
	/// Created from the HelpInfo prefab on first use in HelpCharacter, then reused.
	/// </summary>
	private InRightHelpInfo m_HelpInfo;

	public UIPanel RightPanel;
	public UIPanel DetailPanel;

	/// <summary>
	/// Last visibility requested through SetViewPortCam, reapplied on each refresh.
	/// </summary>
	private bool m_bcharView = false;

	/// <summary>
	/// Tab last handled by InvenTapFunc; it is compared with m_inven.eInven to detect real tab
	/// changes.
	/// </summary>
	private TownInven.eInvenMode m_eInvenCur = TownInven.eInvenMode.Summon;
	/// <summary>
	/// Reused buffer for the set-bonus text; SetItemEnable empties it on each call.
	/// </summary>
	private StringBuilder m_txt = new StringBuilder();

	[System.Serializable]
	public struct NowPassive
	{
		public GameObject Parent;
		public UILabel Title;
		public UITextList TextList;
		public UILabel Desc;
	}

	/// <summary>
	/// Shows or hides the passive box. When it is shown, the title is set, the list and description
	/// are cleared, and each skill adds a line "Name - description", using the raw OptionVlu1 when
	/// no description is found. A null array leaves the box shown with an empty description.
	/// </summary>
	public void PassiveEnable( bool enable, string title = "", TownInvenNowState.BFSKillInfo[] value = null )
	{
		NGUITools.SetActive( PassiveItem.Parent, enable );
		
		if( enable == false ) return;
		
		StringBuilder sBuilder = new StringBuilder();
		PassiveItem.Title.text = title;
		PassiveItem.TextList.Clear();
		PassiveItem.Desc.text = string.Empty;
		
		if (value == null) return;

		sBuilder.Length = 0;
		for( byte i = 0; i <  value.Length; i++ ) {
			string desc = ProtoData.SummonsBFSkillProto.GetPassiveDesc(value[i].PCPInfo.Type, value[i].PCPInfo.TypeID, value[i].PCPInfo.OptionVlu1, false );

			if (string.IsNullOrEmpty(desc))
				sBuilder.AppendFormat( "{0} - {1}\n", value[i].Name, value[i].PCPInfo.OptionVlu1 );
			else
				sBuilder.AppendFormat( "{0} - {1}\n", value[i].Name, desc );
		}
		PassiveItem.Desc.text = sBuilder.ToString();
	}

	public void DetailSetUp()
	{
		// The 3D model is hidden before the detail popup opens. The main character's OID and
		// ActiceSetCharCam are passed so the popup can bring the model back.
		SetViewPortCam( false );

		UIStateMachine.ShowPopup( "InCharMgrCharacterDetail", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 41, ZenriMex.ZenriMexMgr.MyUser.MainCharacter.OID, new System.Action(ActiceSetCharCam) );
	}

	public void StatsPopup()
	{
		UIStateMachine.ShowPopup( "InDetailStatInfo", UIStateMachine.StaticUIMachine.rootEvent.transform, 49 );
	}

	public void HelpCharacter()
	{
		// An open equip-info panel is cancelled first, so it does not stay beside the help panel.
		if( m_Machine.TownUI.CommonInven.InvenItem.EquipInfo.gameObject.activeSelf ) {
			m_Machine.TownUI.CommonInven.InvenItem.EquipInfo.CancelFunc();
		}

		if( m_HelpInfo == null ) {
			// The help panel is created under RightPanel at the prefab's own local position.
			m_HelpInfo = NGUITools.AddChild( RightPanel.gameObject, HelpInfo ).GetComponent<InRightHelpInfo>();
			m_HelpInfo.transform.localPosition = HelpInfo.transform.localPosition;
		}
		m_HelpInfo.HelpInfo_Character();
	}
	
	public void StatOpenFunc()
	{
		// The flipped flag is persisted, so Init restores the same open or closed state next time.
		// Exactly one of the two indicators ends up visible.
		cPersistData.Instance.bCharStatOpen = !cPersistData.Instance.bCharStatOpen;
		NGUITools.SetActive( m_Stat.gameObject, cPersistData.Instance.bCharStatOpen );

		if( cPersistData.Instance.bCharStatOpen == true ) {
			NGUITools.SetActive( m_StatOpen.gameObject, true );
			NGUITools.SetActive( m_StatClose.gameObject, false );
		}
		else {
			NGUITools.SetActive( m_StatOpen.gameObject, false );
			NGUITools.SetActive( m_StatClose.gameObject, true );
		}
	}

	public void SetItemView()
	{
		NGUITools.SetActive( m_SetViewPanel.gameObject, true );
		// The panel is moved to the UIEvent layer each time it is opened.
		UIStateMachine.ChangeLayersRecursively( m_SetViewPanel.cachedTransform, "UIEvent" );
	}

	public void SetItemViewClose()
	{
		NGUITools.SetActive( m_SetViewPanel.gameObject, false );
	}

	/// <summary>
	/// Builds the set-bonus text for the main character. It uses the normal equip slots while
	/// TW_Character is the current state and the PVP slots otherwise. Items are counted per
	/// non-zero set ID. Each set with at least two pieces gets a localized title line and one
	/// coloured line per effect. It returns empty when no set reaches two pieces.
	/// </summary>
	string SetItemEnable()
	{
		Character character = ZenriMexMgr.MyUser.MainCharacter;

		Item[] items;
		if( UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character ) {
			items = character.ItemEquipSlotsPvp;
		}
		else {
			items = character.ItemEquipSlots;
		}

		Dictionary<int, int> setID_list = new Dictionary<int, int> ();

		// The shared builder is emptied so text from earlier calls does not pile up.
		m_txt.Remove(0, m_txt.Length);

		for (byte i = 0; i < items.Length; i++) {
			if( items[i] != null ) {
				ProtoData.ItemProtoInfo item = ProtoData.ItemProto.GetItemInfo(items[i].KindID);
				if(item != null) {
					// A set ID of 0 is never added as a key, so items without a set are skipped.
					// For example, three pieces of set 5 plus one item of set 0 give {5: 3}.
					if( setID_list.ContainsKey( item.m_SetItemID ) ) {
						setID_list[item.m_SetItemID] ++;
					}
					else
					if (item.m_SetItemID != 0) {
						setID_list.Add(item.m_SetItemID, 1);
					}
				}
			}
		}

		foreach( KeyValuePair<int, int> data in setID_list ) {
			// A single piece of a set yields no bonus text.
			if( data.Value < 2 ) continue;

			List<int> skillIDs = new List<int> ();
			// Effect IDs are looked up for the set and its piece count, for example set 5 with 3
			// pieces.
			ProtoData.SetItemProto.GetSetEffectIDList (data.Key, data.Value, ref skillIDs);
			
			// The localized title is a format string that receives the set name and the piece
			// count as its two arguments.
			m_txt.AppendFormat (LocalizeArdor.GetUIString ("SET_ITEM_EFFECT_TITLE", "UI_ST"), 
			            ProtoData.SetItemProto.GetSetEffectsName (data.Key),
			            data.Value);
			
			for (byte k = 0; k < skillIDs.Count; k ++) {
				ProtoData.SummonsBFSKillInfo skillInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo (skillIDs[k]);
				if(skillInfo == null) {
					continue;
				}

				string skillTxt = string.Empty;
				
				// When OptionType1 equals 70, the description is built from OptionVlu2 instead of
				// OptionVlu1.
				if (skillInfo.OptionType1 != 70) {
					skillTxt = ProtoData.SummonsBFSkillProto.GetPassiveDesc (skillInfo.Type, skillInfo.TypeID, skillInfo.OptionVlu1, false);
				} 
				else {
					skillTxt = ProtoData.SummonsBFSkillProto.GetPassiveDesc (skillInfo.Type, skillInfo.TypeID, skillInfo.OptionVlu2, false);
				}
					
				// Each effect line is wrapped in the NGUI colour tag [ffd200]…[-].
				m_txt.AppendFormat ("[ffd200]{0}[-]\n", skillTxt);
			}
			
		}
		
		return m_txt.ToString();
	}
}
