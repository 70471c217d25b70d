/*
 * Drives a shared town inventory panel that switches between summon, jewel, item, costume and
 * character-info views. On Awake it moves itself under the UI root, registers with the town UI and
 * hides itself. Callers then open a view either directly through InventorySet or through the tab
 * toggles, whose onChange TapInit wires to TapFunc. Both paths first hide every sub-panel and
 * scroll parent and clear icons, then activate one child inventory, hand it this object as
 * m_invenMgr and record the mode in m_eInven. What a tab shows depends on the current UI state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TownInven : MonoBehaviour
{
	/// <summary>
	/// Mode recorded in m_eInven. InventorySet collapses Reinforce, SkillUp, Evolve and Compose to
	/// Summon, but TapFunc stores those four directly in the summon manager state, so readers of
	/// eInven may see either form.
	/// </summary>
	public enum eInvenMode
	{
		Character = 0,
		Summon = 1,
		Item_One = 2,
		Item_Info = 3,
		Item_Reinforce = 4,
		Costume = 5,
		Reinforce = 6,
		SkillUp = 7,
		Evolve = 8,
		Compose = 9,
		Jewel = 10,
		TargetInfo = 11
	}

	public delegate void VoidClickFunc(int idx);
	public delegate void VoidClickFuncParam(object param);

	private eInvenMode m_eInven			= eInvenMode.Character;
	public eInvenMode eInven
	{
		set { m_eInven = value; }
		get { return m_eInven; }
	}
	/// <summary>
	/// Serializable so the three scroll setups can be filled in the Unity inspector; in this class
	/// only Parent is read, to hide each scroll area when the view changes.
	/// </summary>
	[System.Serializable]
	public struct Scroll_Member{
		public GameObject		Parent;
		public UIScrollView		ScrollView;
		public UIGrid			Grid;
		public float			SizeH;
	}
		
	public Scroll_Member Scroll_Long;
	public Scroll_Member Scroll_Short;
	public Scroll_Member Scroll_Costume; 

	private UIWidget m_widget;
	public TownInvenNowState SelectInfo;


	public GameObject	m_StatTap;
	public GameObject	m_AllTap;
	/// <summary>
	/// m_Tap, m_TapAnim and m_TapSprite are indexed together by tab, so they need matching lengths;
	/// m_TapNewMark is indexed 0 to 3 by TapNewMark.
	/// </summary>
	public UIToggle[]	m_Tap;
	public Animation[]	m_TapAnim;
	public UISprite[]	m_TapSprite;
	/// <summary>
	/// Each array holds the labels of one tab; InventorySet rewrites every label in it, e.g. the
	/// first tab reads SUMMON in character or PVP setup and BUILDUP in other states.
	/// </summary>
	public UILabel[]    m_TapTxt_1;
	public UILabel[]    m_TapTxt_2;
	public UILabel[]    m_TapTxt_3;
	public UILabel[]    m_TapTxt_4;
	public UISprite[]	m_TapNewMark;

	/// <summary>
	/// Optional callback run at the end of TapFunc, after the newly selected view has been set up.
	/// </summary>
	public System.Action	m_TapFunc;

	public VoidFunc ItemTapFunc;
	public ComstumeUpdate CostumeIconUpdate;
	public SummonUpdate SummonIconUpdate;
	public ItemUpdate ItemIconUpdate;
	public SortSummon SummonIconSort;
	public SortItem ItemIconSort;
	
	public UIButton	BtnJewel;		// Jewel Mgr Button 

	public GameObject	StackObj;		// Jewel 수량, 장착여부 처리되는 상위 Obj 

	public InTownSummonInven InvenSummon;
	public InTownItemInven InvenItem;

	public InTownCostumeInven InvencCostume;
	public InJewelInvenCtrl InvenJewel;

    /// <summary>
    /// These three properties pass straight through to the child inventories' icon lists, so they
    /// fail if the matching child is not assigned.
    /// </summary>
    public List<TownInvenSummonIcon> IconSummons
    {
        get
        {
            return InvenSummon.SummonIcons;
        }
    }


    public List<TownInvenItemIcon> IconItem
    {
        get
        {
            return InvenItem.ItemIcons;
        }
    }


    public List<TownInvenItemCostumeIcon> IconCostume
    {
        get
        {
            return InvencCostume.CostumeIcons;
        }
    }
	/// <summary>
	/// Moves this object out of its wrapper to the scene window root before destroying the wrapper,
	/// since destroying first would take this object with it. It then resets scale, anchors to the
	/// UI root, registers as the town's common inventory and starts hidden until a view is opened.
	/// </summary>
	void Awake()
	{
		GameObject parent = transform.parent.gameObject;
		transform.parent = UIStateMachine.StaticUIMachine.SceneWindowRoot;
		DestroyImmediate(parent);


		gameObject.transform.localScale = new Vector3(1, 1, 1);
		gameObject.GetComponent<UIWidget>().SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject );

		UIStateMachine.StaticUIMachine.TownUI.CommonInven = this;

		gameObject.SetActive(false);		
	}

	void Start ()
	{
	}


    /// <summary>
    /// Opens a view directly by mode. Tab labels are chosen from the current UI state, then every
    /// panel is hidden so only the view picked by the switch stays visible. clickFunc and bnewMark
    /// reach the summon, Item_One and costume lists; the item info and item reinforce views get
    /// only clickFunc and clear the selection with SelectInfoSet(null, null).
    /// </summary>
    public void InventorySet(eInvenMode mode, VoidClickFunc clickFunc = null, bool bnewMark = false)
    {
        // Localize Key 교체
        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character || UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
        {
            for (byte i = 0; i < m_TapTxt_1.Length; ++i)
                m_TapTxt_1[i].text = LocalizeArdor.GetUIString("SUMMON", "UI_ST");

            for (byte i = 0; i < m_TapTxt_2.Length; ++i)
                m_TapTxt_2[i].text = LocalizeArdor.GetUIString("JEWEL", "UI_ST");

            for (byte i = 0; i < m_TapTxt_3.Length; ++i )
                m_TapTxt_3[i].text = LocalizeArdor.GetUIString("STORE_ITEM", "UI_ST");

            for (byte i = 0; i < m_TapTxt_4.Length; ++i )
                m_TapTxt_4[i].text = LocalizeArdor.GetUIString("STORE_COSTUME", "UI_ST");
        }
        else
        {
            for (byte i = 0; i < m_TapTxt_1.Length; ++i)
                m_TapTxt_1[i].text = LocalizeArdor.GetUIString("BUILDUP", "UI_ST");

            for (byte i = 0; i < m_TapTxt_2.Length; ++i)
                m_TapTxt_2[i].text = LocalizeArdor.GetUIString("SKILL_BUILDUP", "UI_ST");

            for (byte i = 0; i < m_TapTxt_3.Length; ++i)
                m_TapTxt_3[i].text = LocalizeArdor.GetUIString("EVOLVE", "UI_ST");

            for (byte i = 0; i < m_TapTxt_4.Length; ++i)
                m_TapTxt_4[i].text = LocalizeArdor.GetUIString("COMPOSE", "UI_ST");
        }


        // Jewel mode has no case in the switch below, so it leaves all of these panels hidden with
        // m_eInven set to Jewel.
        NGUITools.SetActive(SelectInfo.gameObject, false);
		NGUITools.SetActive(InvenSummon.gameObject, false);
		NGUITools.SetActive(InvencCostume.gameObject, false);
		NGUITools.SetActive(InvenItem.gameObject, false);

		NGUITools.SetActive(BtnJewel.gameObject, false);

		InvencCostume.IconDisable();
		InvenSummon.IconDisable();
		InvenItem.IconDisable();
		
		NGUITools.SetActive(Scroll_Short.Parent, false);
		NGUITools.SetActive(Scroll_Long.Parent, false);
		NGUITools.SetActive(Scroll_Costume.Parent, false);
		NGUITools.SetActive(InvenJewel.gameObject, false);
		
		m_eInven= mode; 

		switch ( mode )
		{
		// Same as Character, except that the stat tab strip is shown instead of the full tab bar.
		case eInvenMode.TargetInfo:
			NGUITools.SetActive( m_StatTap, true );
			NGUITools.SetActive( m_AllTap , false );

			NGUITools.SetActive( SelectInfo.gameObject, true );
			SelectInfo.SetChatacterState(true , 0 , ZenriMex.eCharacterKind.End );

			m_eInven = eInvenMode.TargetInfo;
			break;
		case eInvenMode.Character:
			NGUITools.SetActive( m_StatTap, false );
			NGUITools.SetActive( m_AllTap , true );


			NGUITools.SetActive( SelectInfo.gameObject, true );
			SelectInfo.SetChatacterState(true , 0 , ZenriMex.eCharacterKind.End );			
			break;
		case eInvenMode.Summon:
		case eInvenMode.Reinforce:
		case eInvenMode.SkillUp:
		case eInvenMode.Evolve:
		case eInvenMode.Compose:
			NGUITools.SetActive( m_StatTap, false );
			NGUITools.SetActive( m_AllTap , true );

			NGUITools.SetActive( InvenSummon.gameObject, true );
			InvenSummon.m_invenMgr = this;
			InvenSummon.SummonInvenSet( clickFunc, bnewMark );
			
			// Every summon-list mode is stored as Summon, e.g. calling with Evolve leaves eInven
			// equal to Summon.
			m_eInven = eInvenMode.Summon;
			break;

		case eInvenMode.Item_One:
			NGUITools.SetActive( m_StatTap, false );
			NGUITools.SetActive( m_AllTap , true );
			
			NGUITools.SetActive( InvenItem.gameObject, true );
			InvenItem.m_invenMgr = this;
			InvenItem.ItemInvenSet( clickFunc, bnewMark );
			// Item_One fills the list and then sets the stack info; the Costume case makes these
			// two calls in the opposite order.
			InvenItem.StackInfoSet();
			m_eInven = eInvenMode.Item_One;
			break;

		case eInvenMode.Costume:
			NGUITools.SetActive( m_StatTap, false );
			NGUITools.SetActive( m_AllTap , true );
			
			NGUITools.SetActive( InvencCostume.gameObject, true );
			InvencCostume.m_invenMgr = this;

			InvencCostume.StackInfoSet();
			InvencCostume.ItemInvenSet(clickFunc, bnewMark);
			m_eInven = eInvenMode.Costume;
			break;

		case eInvenMode.Item_Info:
			NGUITools.SetActive( m_StatTap, false );
			NGUITools.SetActive( m_AllTap , true );

			NGUITools.SetActive( InvenItem.gameObject, true );
			InvenItem.m_invenMgr = this;
			InvenItem.SelectInfoSet( null , null );
			InvenItem.ItemInvenSet( clickFunc );
			m_eInven = eInvenMode.Item_Info;
			break;
		case eInvenMode.Item_Reinforce:
			NGUITools.SetActive( m_StatTap, false );
			NGUITools.SetActive( m_AllTap , true );
			
			NGUITools.SetActive( InvenItem.gameObject, true );
			InvenItem.m_invenMgr = this;
			InvenItem.SelectInfoSet( null , null );
			InvenItem.ItemInvenSet( clickFunc );
			m_eInven = eInvenMode.Item_Reinforce;
			break;
		}
	}

	/// <summary>
	/// 탭메뉴에 New마크 Setting
	/// </summary>
    /// <param name="type">뉴마크 타입</param>
    /// <param name="active">Active 여부</param>
    public void TapNewMark(ZenriMex.eNewmarkType type , bool active)
    {
        // Fixed mapping from new-mark type to tab marker: summons 0, gemstones 1, items 2,
        // costumes 3. Any other type changes nothing.
        switch (type)
        {
            case ZenriMex.eNewmarkType.AddedSummons:
                NGUITools.SetActive(m_TapNewMark[0].gameObject , active);
                break;

            case ZenriMex.eNewmarkType.AddedGemstoen:
                NGUITools.SetActive(m_TapNewMark[1].gameObject, active);
                break;

            case ZenriMex.eNewmarkType.AddedItem:
                NGUITools.SetActive(m_TapNewMark[2].gameObject , active);
                break;

            case ZenriMex.eNewmarkType.AddedCostume:
                NGUITools.SetActive(m_TapNewMark[3].gameObject , active);
                break;
        }
			
	}

	//인벤토리 Tap Enable 관리
    public void InventoryTapEnable( bool[] enable )
	{
		// Loops over enable rather than m_Tap, so the tab arrays need at least enable.Length
		// entries, and tabs past that are left as they were. Each tab is first given the enabled
		// look, then a disabled one gets half alpha and its animation object hidden.
		for(byte v = 0; v < enable.Length ; v++)
		{
            m_Tap[v].enabled = enable[v];
			m_TapAnim[v].gameObject.SetActive( true);
			m_TapSprite[v].color = new Color(1,1,1,1);
			
            if (enable[v] == false)
            {
				m_TapSprite[v].color = new Color( 1,1,1,.5f );
				m_TapAnim[v].gameObject.SetActive( false );
			}		
		}
	}

    /// <summary>
    /// Clears every toggle, then turns on idx, which must index m_Tap. Unlike TapInit it sets only
    /// value on the chosen tab and does not call Set(true).
    /// </summary>
    public void InvenTapSelect(int idx)
	{
		for(byte v = 0; v < m_Tap.Length ; v++)
		{
			m_Tap[v].startsActive = false;
			m_Tap[v].value = false;
			m_Tap[v].Set(false);
		}
		m_Tap[idx].value = true;		
	}

	void OnEnable()
	{
        
	}

    /// <summary>
    /// Shows or hides the whole inventory panel.
    /// </summary>
    public void ActiveAnim(bool active)
	{
        NGUITools.SetActive(gameObject, active);       
	}


    /// <summary>
    /// Fades the widget in. Alpha is set to 0, then after a 0.2 s delay it follows elapsed time
    /// each frame, e.g. 0.5 after half a second, until loopTime (1 s) has passed. The widget is
    /// fetched lazily and cached in m_widget.
    /// </summary>
    IEnumerator ActiveAnimPlay()
	{
		float passTime = 0.0f;
		float loopTime = 1.0f;

		if( null == m_widget )
			m_widget = GetComponent<UIWidget>();

		m_widget.alpha = 0.0f;

		yield return new WaitForSeconds(0.2f);

        while (passTime < loopTime)
        {
			m_widget.alpha = passTime;
			passTime += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Only waits 0.1 s and then ends.
	/// </summary>
	IEnumerator BackScrollAnimPlay()
	{

        yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Tap 메뉴 스타트시 세팅
	/// </summary>
	/// <param name="tapStart">튭 시작 번호 0, 1, 2, 3, 4 </param>
	public void TapInit( int tapStart = 0 )
	{
		
		
		// Hides every new-mark and unselects every tab before wiring handlers, then turns on
		// tapStart, which defaults to 0 and must index m_Tap.
		for( byte i = 0; i < m_TapNewMark.Length; i++ )
			NGUITools.SetActive( m_TapNewMark[i].gameObject , false );
		

		for( byte v = 0; v < m_Tap.Length; v++ )
		{
			m_Tap[v].startsActive = false;
			m_Tap[v].value = false;
			m_Tap[v].Set(false);

			// EventDelegate.Set replaces the toggle's onChange list instead of adding to it, so
			// calling TapInit again does not register TapFunc twice.
			EventDelegate.Set( m_Tap[v].onChange , TapFunc );
		}
		// The start tab is turned on only after the handlers are wired, so the change can reach
		// TapFunc and open that tab's view.
		m_Tap[tapStart].value = true;
		m_Tap[tapStart].Set(true);
	}

	/// <summary>
	/// Runs on a tab change. It hides all views the same way InventorySet does, then opens a view
	/// for each toggle whose value is true, reading current values instead of which toggle raised
	/// the event.
	/// </summary>
	private void TapFunc()
	{
		NGUITools.SetActive( SelectInfo.gameObject, false );
		NGUITools.SetActive( InvenSummon.gameObject, false );
		NGUITools.SetActive( InvencCostume.gameObject, false );
		NGUITools.SetActive( InvenItem.gameObject, false );
		
		NGUITools.SetActive( BtnJewel.gameObject, false );

		InvencCostume.IconDisable();
		InvenSummon.IconDisable();
		InvenItem.IconDisable();
		NGUITools.SetActive(Scroll_Short.Parent, false);
		NGUITools.SetActive(Scroll_Long.Parent, false);
		NGUITools.SetActive(Scroll_Costume.Parent, false);
		NGUITools.SetActive(InvenJewel.gameObject, false);
		
		for(byte v = 0; v < m_Tap.Length ; v++)
		{
			if(m_Tap[v].value == true)
			{
				// Tab index v maps to case v+1. In the summon manager state every tab shows the
				// summon list and only the stored mode differs: Reinforce, SkillUp, Evolve or
				// Compose for tabs 1 to 4. In other states the four tabs show summons, jewels,
				// items and costumes.
				switch ( v+1 )
				{
				case 1:
					NGUITools.SetActive( InvenSummon.gameObject, true );
					InvenSummon.m_invenMgr = this;
					InvenSummon.SummonInvenSet( null );

					if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_SummonMgr)
						m_eInven = eInvenMode.Reinforce;
					else 
						m_eInven = eInvenMode.Summon;
					break;
				case 2:
					if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_SummonMgr)
					{
						NGUITools.SetActive( InvenSummon.gameObject, true );
						InvenSummon.m_invenMgr = this;
						InvenSummon.SummonInvenSet( null );
					
						m_eInven = eInvenMode.SkillUp;
					}
					else
					{
						NGUITools.SetActive( InvenJewel.gameObject, true );		// 보석 지정 UI  Enable

						NGUITools.SetActive( StackObj , false );	// 보석 Stack, 장착 여부 체크 부분 Disable. 

						NGUITools.SetActive( BtnJewel.gameObject, true );
						// On the jewel tab the management button is shown in any state but can be
						// clicked only on the character screen.
						if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character)
							BtnJewel.enabled = true;
						else
							BtnJewel.enabled = false;

						InvenJewel.OnShowJewelInven( eJewelManagementType.INIT , null , null );
						m_eInven = eInvenMode.Jewel;
					}
					break;
				case 3:
					if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_SummonMgr)
					{
						NGUITools.SetActive( InvenSummon.gameObject, true );
						InvenSummon.m_invenMgr = this;
						InvenSummon.SummonInvenSet( null );
						
						m_eInven = eInvenMode.Evolve;
					}
					else
					{
						NGUITools.SetActive( InvenItem.gameObject, true );
						InvenItem.m_invenMgr = this;
						InvenItem.ItemInvenSet( null );
						InvenItem.StackInfoSet();
						m_eInven = eInvenMode.Item_One;
					}
					break;
				case 4:
					if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_SummonMgr)
					{
						NGUITools.SetActive( InvenSummon.gameObject, true );
						InvenSummon.m_invenMgr = this;
						InvenSummon.SummonInvenSet( null );
						
						m_eInven = eInvenMode.Compose;
					}
					else
					{
						NGUITools.SetActive( InvencCostume.gameObject, true );
						InvencCostume.m_invenMgr = this;
						InvencCostume.ItemInvenSet( null );
						InvencCostume.StackInfoSet();
						m_eInven = eInvenMode.Costume;
					}
					break;				
				}
				// Plays the selected tab's own clip immediately, including for a tab index that
				// has no case above.
				m_TapAnim[v].PlayQueued( m_TapAnim[v].clip.name, QueueMode.PlayNow );
				
			} 
		}
		if ( null != m_TapFunc )
			m_TapFunc();
	}
	/// <summary>
	/// Leaves the inventory for the jewel management menu through the town UI.
	/// </summary>
	public void OnClickJewelManagement()
	{
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState( eUIState.TW_Jewel, null, null );	
	}



	/// <summary>
	/// Callback types for sorting the icon lists and refreshing single icons; the public delegate
	/// fields declared above hold the instances that callers assign.
	/// </summary>
	public delegate		void SortSummon(List<TownInvenSummonIcon> list );
	public delegate		void SortItem(List<TownInvenItemIcon> list );

	//Icon Update;
	public delegate		void SummonUpdate(TownInvenSummonIcon icon );
	public delegate		void ItemUpdate(TownInvenItemIcon icon);
	public delegate		void ComstumeUpdate(TownInvenItemCostumeIcon icon);







	public delegate void VoidFunc();

	//Bottom 정보
	public struct BottomInfoSet
	{

		//버튼안에서 작용하는 string 값
		public string LeftText;
		public string RightText;

		//Button Enable 유무
		public bool LeftEnable;
		public bool RightEnable;

		//Click Func 
		public VoidFunc leftFunc ;
		public VoidFunc rightFunc ;

		/// <summary>
		/// The constructor and BottomInfoValueSet assign the same six fields; NullSet clears them
		/// to empty text, disabled buttons and no callbacks.
		/// </summary>
		public BottomInfoSet( string leftT, string rightT , bool leftB, bool rightB, VoidFunc leftF, VoidFunc rightF)
		{
			LeftText		= leftT;
			RightText		= rightT;
			LeftEnable		= leftB;
			RightEnable		= rightB;
			leftFunc		= leftF;
			rightFunc		= rightF;
		}
		/// <summary>
		/// BottomInfoSet is a struct, so NullSet and BottomInfoValueSet change only the copy they
		/// are called on; a copy read out of a field or property is not updated.
		/// </summary>
		public void NullSet()
		{
			LeftText		= "";
			RightText		= "";
			LeftEnable		= false;
			RightEnable		= false;
			leftFunc		= null;
			rightFunc		= null;
		}

		public void BottomInfoValueSet( string leftT, string rightT , bool leftB, bool rightB, VoidFunc leftF, VoidFunc rightF)
		{
			LeftText	= leftT;
			RightText   = rightT;
			LeftEnable  = leftB;
			RightEnable = rightB;
			leftFunc		= leftF;
			rightFunc		= rightF;
		}
	}
}
