/*
 * Runs a party screen that shows the main deck's five summon slots, the main character's passive
 * skill names and equipment option lines, and a stat preview against the current stats. EnterState
 * calls Init, which fills the character OID list and raises the shared
 * GlobalData.Instance.bTownUIUpdate flag. The next UpdateState that sees the flag rebuilds the
 * passive rows and slot icons, refreshes credits, hides the loading overlay and clears the flag.
 * Slot clicks go through SummonIconSelect, and unequip, equip and swap requests show the loading
 * overlay before calling the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenriMex;
using ProtoData;

public class Container_Party : UIStateActor
{
	public UILabel TitleText;
	/// <summary>
	/// Each ValueState shows one main stat with an up, down or equal marker, and is filled by
	/// CompareValueSet.
	/// </summary>
	public ValueState AtkState;
	public ValueState DefState;
	public ValueState HpState;
	public ValueState LucState;
	public UnityEngine.GameObject PassiveItem;  //패시브 스킬 + 장비 착용 스킬
	/// <summary>
	/// Parent under which copies of PassiveItem are added and laid out by Reposition.
	/// </summary>
	public UIGrid PassvieGrid;
	/// <summary>
	/// Indexed by deck slot; SetSummonDeckInfo and UpdateFunc read indexes 0 to 4, so at least five
	/// entries are required.
	/// </summary>
	public TownInvenSummonIcon[] SummonIcon;

	UIWidget m_widget;
	TownCredit m_credit;
	TownInven m_inven;
	/// <summary>
	/// Currently highlighted deck slot, 0 to 4. SummonIconSelect uses it to turn off the old
	/// highlight, and the unequip, equip and swap requests send it as the slot.
	/// </summary>
	public byte m_SelectDeckIdx;
	/// <summary>
	/// Last clicked inventory index; InvenIconClick compares a new click against it before
	/// overwriting it.
	/// </summary>
	public int m_SelectInvenIdx;

	/// <summary>
	/// Reused bottom bar settings whose labels and callbacks InvenIconClick rewrites on each click.
	/// </summary>
	TownInven.BottomInfoSet infoset = new TownInven.BottomInfoSet(string.Empty, string.Empty, true, true, null, null);
	/// <summary>
	/// Shared popup settings. SummonIconSelect clears them with NullSet first, while
	/// EquipSwapSummon only overwrites the title and button text.
	/// </summary>
	CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();

	bool m_bSortUpdate;

	//장비 스킬 / 패시브 스킬
	List<PassiveItemInfo> m_passiveItems = new List<PassiveItemInfo>();
	int m_nowCharNm;
	/// <summary>
	/// Init appends to this list without clearing it.
	/// </summary>
	List<ulong> m_charOIDs = new List<ulong>();

	/// <summary>
	/// Throws if m_charOIDs is empty, which is its state until Init has added the characters.
	/// </summary>
	public ulong NowCharOID { get { return m_charOIDs[m_nowCharNm]; } }	

	public override void EnterState( eUIState key, System.Object arg1 = null, System.Object arg2 = null )
	{
		UIStateMachine.StaticUIMachine.ContainerIngBack( true, 0.1f );
		Init();
	}
	public override void ExitState()
	{
		UIStateMachine.StaticUIMachine.ContainerIngBack( false, 0.1f );
		// Destroys the whole GameObject, so the cached passive rows and OID list go with it.
		UnityEngine.Object.Destroy( gameObject );
	}
	public override void UpdateState()
	{
		// Refreshes only on frames where the shared flag is set and then clears it, so one raise
		// of the flag gives one rebuild.
		if( GlobalData.Instance.bTownUIUpdate == true )
		{
			UpdateFunc();
			m_credit.CreditUpdate();
			UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( false );
			GlobalData.Instance.bTownUIUpdate = false;
		}
	}

#region Init Function

	void Init()
	{
		// With no client mode the flag is never raised here, so UpdateState never fills the
		// screen.
		if( ZenriMexMgr.ModeID == ClientMode.None ) return;

		//버튼 설정
		m_credit.TitleSet( true, LocalizeArdor.GetUIString( "CREDIT_SUMPARTY" , "UI_ST"), CloseBtn );
		
		m_SelectDeckIdx = 0;
		m_SelectInvenIdx = 0;

		Character mainCharacter = ZenriMexMgr.MyUser.MainCharacter;		
		List<Character> listChar = ZenriMexMgr.MyUser.CharacterMaps.Values.ToList();

		for( byte c=0; c<listChar.Count; c++ )
		{
			m_charOIDs.Add( listChar[c].OID );
		}

		// The refresh is deferred: UpdateFunc runs on the next UpdateState rather than here.
		GlobalData.Instance.bTownUIUpdate = true;
	}

	void UpdateFunc()
	{
		// Icons are rebuilt first because the click below calls the clickFunc that
		// SetSummonDeckInfo assigns.
		SetPassiveInfo();
		SetSummonDeckInfo();

		SummonsDeck mainDeck = ZenriMexMgr.MyUser.MainDeck;

		// Picks the first empty slot. For example, slots 0 and 1 filled and slot 2 empty gives 2.
		// If all five are filled, no break happens and m_SelectDeckIdx keeps its previous value,
		// which is 0 right after Init.
		for( byte s = 0; s < 5; ++s )
		{
			if( mainDeck.GetSummons( s ) == null )
			{
				m_SelectDeckIdx = s;
				break;
			}
		}

		// This call reaches SummonIconSelect while bTownUIUpdate is still true, because
		// UpdateState clears it only afterwards. As a result it only moves the highlight and
		// updates the preview, and never takes the unequip path.
		SummonIcon[m_SelectDeckIdx].clickFunc( m_SelectDeckIdx );
	}

	void SortUpdateFunc()
	{
		SummonsDeck mainDeck = ZenriMexMgr.MyUser.MainDeck;

		for( byte s = 0; s < 0; ++s )
		{
			TownInvenSummonIcon summonIcon = null;

			if( summonIcon != null )
			{
				for( byte m=0; m < 5; ++m )
				{
					Summons mainsumon = mainDeck.GetSummons( m );

					if( summonIcon.summon != null && mainsumon != null && summonIcon.summon.OID == mainsumon.OID )
					{
						SummonsProtoInfo sumpoint = SummonsProto.GetSummonsInfo( summonIcon.summon.KindID );

						if( sumpoint == null )
						{
							continue;
						}
					}
				}
			}
		}
	}

	void SetSummonDeckInfo()
	{
		SummonsDeck mainDeck = ZenriMexMgr.MyUser.MainDeck;

		for( byte s = 0; s < 5; ++s )
		{
			// Every icon's clickFunc becomes SummonIconSelect, so each slot click arrives there
			// with its slot index.
			SummonIcon[s].SummonIconSet( mainDeck.GetSummons( s ), s, false );

			SummonIcon[s].clickFunc = SummonIconSelect;
		}
	}

	/// <summary>
	/// A click on the already selected slot that holds a summon attempts an unequip, and any other
	/// click just moves the highlight. In both cases the stat preview is recomputed.
	/// </summary>
	void SummonIconSelect( int idx )
	{
		User charUser = ZenriMexMgr.MyUser;

		SummonIcon[m_SelectDeckIdx].select.gameObject.SetActive(false);

		// While the refresh flag is set, which covers the call made by UpdateFunc, no unequip is
		// attempted.
		if( GlobalData.Instance.bTownUIUpdate == false )
		{
			Summons selectSummon = SummonIcon[m_SelectDeckIdx].summon;

			// Unequip happens only on a second click of the same occupied slot. For example, with
			// slot 2 selected and filled, clicking 2 again requests removal, while clicking 3 only
			// moves the selection.
			if( m_SelectDeckIdx == (byte)idx && selectSummon != null )
			{
				Character mainChar = charUser.MainCharacter;

				popUpSet.NullSet();
				popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_UNEQUIP_ERROR_T", "UI_ST" );
				popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

				// Local check before the request. Codes with a case show a popup and return before
				// any icon is highlighted again, since the old highlight was already turned off
				// above. Any other code goes on to the request.
				switch( charUser.IsUnEquipSummons( selectSummon.OID, mainChar.OID, m_SelectDeckIdx, eDeckType.PVE ) )
				{
				case (byte)EquipError.SummonsDataNo:
					string desc0 = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_UNEQUIP_ERROR_0", "UI_ST" );
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popUpSet, desc0.Replace( "\\n", "\n" ) );
					return;
				case (byte)EquipError.SummonsNull:
					string desc1 = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_UNEQUIP_ERROR_1", "UI_ST" );
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popUpSet, desc1.Replace( "\\n", "\n" ) );
					return;
				}

				// The screen is not changed here; it is rebuilt only when UpdateState next sees
				// the flag.
				UnEquipSummon();
			}
		}

		m_SelectDeckIdx = (byte)idx;
		SummonIcon[idx].select.gameObject.SetActive( true );
		
		m_SelectDeckIdx = (byte)idx;

		ValueStateUpdate();
	}

	void InvenIconClick( int idx )
	{
		// -1 is treated as no item and ignored.
		if( idx == -1 )
		{
			return;
		}

		User charUser = ZenriMexMgr.MyUser;

		Summons mainChar = null;

		Summons selectSummon = null;

		if( ZenriMexMgr.ModeID == ClientMode.None ) return;

		SummonsProtoInfo pointSummon = SummonsProto.GetSummonsInfo( selectSummon.KindID );

		if( pointSummon == null )
		{
			CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet();
			popupSet.TitleText = "소환수 없음";
			popupSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popupSet, "소환수 테이블을\n확인하세요".Replace( "\\n", "\n" ) );
			return;
		}

		if( GlobalData.Instance.bTownUIUpdate == false )
		{
			if( m_SelectInvenIdx == idx && mainChar != null )
			{
				EquipSwapSummon();
			}
		}

		// The second bottom button reads swap when the selected slot holds a summon and equip when
		// it is empty. Both route to EquipSwapSummon, which picks between the swap and equip
		// requests by the same test.
		Summons selectDeckSummon = SummonIcon[m_SelectDeckIdx].summon;

		if( selectDeckSummon != null )
		{
			infoset.BottomInfoValueSet( LocalizeArdor.GetUIString( "BUTTON_DETAIL", "UI_ST" ), LocalizeArdor.GetUIString( "BUTTON_SWAP", "UI_ST" ), true, true, DetailInfo, EquipSwapSummon );
		}
		else
		{
			infoset.BottomInfoValueSet( LocalizeArdor.GetUIString( "BUTTON_DETAIL", "UI_ST" ), LocalizeArdor.GetUIString( "BUTTON_EQUIP", "UI_ST" ), true, true, DetailInfo, EquipSwapSummon );
		}

		// Stored after the repeat check above, so that check compares against the previous click.
		m_SelectInvenIdx = idx;

		ValueStateUpdate();
	}

	/// <summary>
	/// Builds a scratch deck for the main character that copies the main deck, with the selected
	/// slot possibly replaced by a candidate. It asks the user object for the PVE stats that deck
	/// would give and compares them with the current PVE stats.
	/// </summary>
	void ValueStateUpdate()
	{
		User charUser = ZenriMexMgr.MyUser;

		Character mainChar = charUser.MainCharacter;
		SummonsDeck mainDeck = charUser.MainDeck;

		SummonsDeck chkDeck = new SummonsDeck(mainChar.OID);

		Summons mount = null;
		Summons swap = null;
		if( mount != null )
		{
			// The candidate is a new Summons built from the mounted one's exp, reinforce points,
			// OID and kind.
			swap = new Summons( new SummonsInfo()
			{
				m_Exp = mount.Exp, 
				m_Reinforce = mount.ReinforcePoint,
				m_OID = mount.OID,
				m_KindID = mount.KindID
			});
		}

		// Slots other than the selected one are copied as they are. The selected slot keeps its
		// summon unless a candidate with a different OID exists, and an empty selected slot takes
		// the candidate if there is one.
		for( byte s = 0; s < 5; ++s )
		{
			Summons dSummons = mainDeck.GetSummons( s );

			if( m_SelectDeckIdx == s )
			{
				if( dSummons != null )
				{
					if( mount != null )
					{
						if( dSummons.OID != mount.OID )
						{
							chkDeck.EquipSummons( s, swap );
						}
						else
						{
							chkDeck.EquipSummons( s, dSummons );
						}
					}
					else if( dSummons != null )
					{
						chkDeck.EquipSummons( s, dSummons );
					}
				}
				else if( swap != null )
				{
					chkDeck.EquipSummons( s, swap );
				}
			}
			else if( dSummons != null )
			{
				chkDeck.EquipSummons( s, dSummons );
			}
		}

		UserStatInfo compareInfo = charUser.GetCharacterStateForDeckInfo( mainChar.OID, chkDeck, eDeckType.PVE );

		// Stats are cast to int for the comparison and the labels.
		int compareAtk = (int)compareInfo.m_ATK;
		int compareDef = (int)compareInfo.m_DEF;
		int compareHp = (int)compareInfo.m_HP;
		int compareLuc = (int)compareInfo.m_LUC;
		
		UserStatInfo mainInfo = charUser.ToCharacterStatInfo( eDeckType.PVE );

		CompareValueSet( compareAtk, (int)mainInfo.m_ATK, AtkState );
		CompareValueSet( compareDef, (int)mainInfo.m_DEF, DefState );
		CompareValueSet( compareHp, (int)mainInfo.m_HP, HpState );
		CompareValueSet( compareLuc, (int)mainInfo.m_LUC, LucState );

		// The copy is unequipped from the main character after the preview stats have been read.
		if( swap != null )
		{
			swap.UnEquiped( mainChar.OID, false );
		}
	}

	/// <summary>
	/// All markers and delta labels are reset first so that only one marker shows. The main value
	/// uses culture group separators and the delta does not. For example, compare 1250 and main
	/// 1200 show 1,200 with the up marker and +50, while compare 1100 shows the down marker and
	/// -100.
	/// </summary>
	void CompareValueSet( int compare, int main, ValueState state )
	{
		state.UpSprite.gameObject.SetActive( false );
		state.NrSprite.gameObject.SetActive( false );
		state.DwSprite.gameObject.SetActive( false );

		state.UpLabel.text = string.Empty;
		state.DwLabel.text = string.Empty;
		state.NrLabel.text = string.Format( "{0:n0}", main );

		if( compare > main )
		{
			state.UpSprite.gameObject.SetActive( true );
			state.UpLabel.text = "+" + ( compare - main ).ToString();
		}
		else if( compare == main )
		{
			state.NrSprite.gameObject.SetActive( true );
		}
		else if( compare < main )
		{
			state.DwSprite.gameObject.SetActive( true );
			state.DwLabel.text = "-" + ( main - compare ).ToString();
		}
	}
	/// <summary>
	/// Serializable so that Unity can show and set the six sprite and label references of each stat
	/// field in the inspector.
	/// </summary>
	[System.Serializable]
	public struct ValueState
	{
		public UISprite UpSprite;
		public UISprite DwSprite;
		public UISprite NrSprite;

		public UILabel UpLabel;
		public UILabel DwLabel;
		public UILabel NrLabel;
	}

	/// <summary>
	/// Collects the main character's passive buff names and one line per equipped item with a stat
	/// option, then shows them in pooled rows under PassvieGrid.
	/// </summary>
	void SetPassiveInfo()
	{
		User charinfo = ZenriMexMgr.MyUser;
		Character mainCharacter = ZenriMexMgr.MyUser.GetCharacter( charinfo.MainCharacter.OID );
		List<PCPSKillProtoInfo> charPassive = PCPSkillProto.GetInfoList( (byte)mainCharacter.KindID );
		// FindLast takes the last entry whose open level is at or below the user's level. With
		// open levels 1, 10 and 20 and user level 15, that is the level 10 entry. If no entry
		// qualifies, no buff names are added.
		PCPSKillProtoInfo pointCharPassive = charPassive.FindLast( x => x.m_OepnLevel <= charinfo.Level );
		List<string> passiveSkill = new List<string>();

		if( pointCharPassive != null )
		{
			SummonsBFSKillInfo buffSkillInfo0 = SummonsBFSkillProto.GetBFSkillInfo( pointCharPassive.m_BufID1 );
			SummonsBFSKillInfo buffSkillInfo1 = SummonsBFSkillProto.GetBFSkillInfo( pointCharPassive.m_BufID2 );
			SummonsBFSKillInfo buffSkillInfo2 = SummonsBFSkillProto.GetBFSkillInfo( pointCharPassive.m_BufID3 );

			// Each of the three buff IDs adds a name only when the buff table returns an entry for
			// it.
			if( buffSkillInfo0 != null )
			{
				passiveSkill.Add( buffSkillInfo0.m_Name );
			}
			if( buffSkillInfo1 != null )
			{
				passiveSkill.Add( buffSkillInfo1.m_Name );
			}
			if( buffSkillInfo2 != null )
			{
				passiveSkill.Add( buffSkillInfo2.m_Name );
			}
		}

		for( byte s = 0; s < mainCharacter.ItemEquipSlots.Length; ++s )
		{
			Item item = mainCharacter.ItemEquipSlots[s];

			if( item != null )
			{
				// Option types other than the four stats fall to the default line, which shows the
				// attack value.
				switch( item.optionType )
				{
					case eItemOption.ATK:
						passiveSkill.Add( LocalizeArdor.GetUIString( "ATT", "UI_ST" ) + " " + item.AtkValue );
						break;
					case eItemOption.DEF:
						passiveSkill.Add( LocalizeArdor.GetUIString( "DEF", "UI_ST" ) + " " + item.DefValue );
						break;
					case eItemOption.HP:
						passiveSkill.Add( LocalizeArdor.GetUIString( "HP", "UI_ST" ) + " " + item.HpValue );
						break;
					case eItemOption.LUC:
						passiveSkill.Add( LocalizeArdor.GetUIString( "LUC", "UI_ST" ) + " " + item.LucValue );
						break;
					default:
						passiveSkill.Add( " : " + item.AtkValue );
						break;
				}
			}
		}
		
		for( byte p = 0; p < passiveSkill.Count; ++p )
		{
			PassiveItemInfo item;

			// Rows are pooled: a row is instantiated only when more lines exist than cached rows,
			// and otherwise an existing row is reactivated.
			if( m_passiveItems.Count <= p )
			{
				UnityEngine.GameObject passive = NGUITools.AddChild( PassvieGrid.gameObject, PassiveItem );

				item = new PassiveItemInfo();

				item.Parent = passive;
				item.Info = passive.GetComponentInChildren<UILabel>();
				item.Back = passive.GetComponentInChildren<UISprite>();

				m_passiveItems.Add( item );
			}
			else
			{
				item = m_passiveItems[p];
				item.Parent.SetActive( true );
				// Reused rows alternate their background, hidden on even indexes and shown on odd
				// ones. Newly created rows keep the prefab's state.
				if( p % 2 == 0 )
				{
					PassiveItemInfo backsprite = m_passiveItems[p];
					backsprite.Back.gameObject.SetActive( false );
				}
				else
				{
					PassiveItemInfo backsprite = m_passiveItems[p];
					backsprite.Back.gameObject.SetActive( true );
				}
			}

			// PassiveItemInfo is a struct, but Info is a component reference, so setting text
			// through this copy changes the row on screen.
			PassiveItemInfo itemlabel = m_passiveItems[p];
			itemlabel.Info.text = passiveSkill[p];
		}

		// Extra rows are hidden rather than destroyed so a later, longer list can reuse them. For
		// example, 6 cached rows and 4 lines leave rows 4 and 5 hidden.
		if( m_passiveItems.Count >= passiveSkill.Count )
		{
			for( int p = passiveSkill.Count; p < m_passiveItems.Count; ++p )
			{
				m_passiveItems[p].Parent.SetActive( false );
			}
		}

		// Lays the grid out again after rows were added, shown or hidden.
		PassvieGrid.Reposition();
	}

	void DetailInfo()
	{
		Summons selectSummon = null;
	}
	
	/// <summary>
	/// Shows the loading overlay and sends the unequip for the selected slot's summon from the main
	/// character's PVE deck. UpdateState hides the overlay on its next refresh.
	/// </summary>
	void UnEquipSummon()
	{
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );

		Summons selectSummon = SummonIcon[m_SelectDeckIdx].summon;
		Character mainChar = ZenriMexMgr.MyUser.MainCharacter;

		ArdorServerCaller.Instance.C2S_UnEquipSummons( selectSummon.OID, mainChar.OID, m_SelectDeckIdx, eDeckType.PVE );
	}

	/// <summary>
	/// With a summon already in the selected slot it validates and sends a swap, and with an empty
	/// slot it validates and sends an equip. Each error code with a case shows its localized popup
	/// and returns before the request. A nonzero code without a case still shows the popup, with an
	/// empty message.
	/// </summary>
	void EquipSwapSummon()
	{
		if( ZenriMexMgr.ModeID == ClientMode.None ) return;

		User charUser = ZenriMexMgr.MyUser;

		Character mainChar = charUser.MainCharacter;
		Summons swapSummon = SummonIcon[m_SelectDeckIdx].summon;
		Summons mountSummon = null;

		string str = string.Empty;

		if( mountSummon == null )		// 장착하려는 서먼스가 없으면.
		{
			popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_T", "UI_ST" );
			popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

			str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_2", "UI_ST" );

			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popUpSet, str.Replace( "\\n", "\n" ) );
			return;
		}

		if( swapSummon != null )		// 서번 교체시.
		{
			byte errEquipCode = charUser.IsSwapSummons( mountSummon.OID, swapSummon.OID, mainChar.OID, m_SelectDeckIdx, eDeckType.PVE );

			// Zero means no error, and only then is the overlay shown and the request sent.
			if( errEquipCode > 0 )
			{
				switch( errEquipCode )
				{
					case (byte)EquipError.SummonsDataNo:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_0", "UI_ST" );

						break;
					case (byte)EquipError.SummonsNull:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_1", "UI_ST" );

						break;
					// In the swap branch SummonsEquip and SummonsDeckEquip reuse message 1, while
					// the equip branch gives each its own message.
					case (byte)EquipError.SummonsEquip:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_1", "UI_ST" );

						break;
					case (byte)EquipError.SummonsDeckEquip:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_1", "UI_ST" );

						break;
					case (byte)EquipError.SummonsMount:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_3", "UI_ST" );

						break;
					// GenesisEquip has a case only in the swap branch.
					case (byte)EquipError.GenesisEquip:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_SWAP_ERROR_4", "UI_ST" );

						break;
				}

				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popUpSet, str.Replace( "\\n", "\n" ) );
				return;
			}

			UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );

			ArdorServerCaller.Instance.C2S_SwapSummons( mountSummon.OID, swapSummon.OID, mainChar.OID, m_SelectDeckIdx, eDeckType.PVE );
		}
		else	// 서먼 장착시
		{
			byte errEquipCode = charUser.IsEnableEquipSummons( mountSummon.OID, mainChar.OID, m_SelectDeckIdx, eDeckType.PVE );

			if( errEquipCode > 0 )
			{
				switch( errEquipCode )
				{
					case (byte)EquipError.SummonsDataNo:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_0", "UI_ST" );

						break;
					case (byte)EquipError.SummonsNull:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_1", "UI_ST" );

						break;
					case (byte)EquipError.SummonsEquip:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_3", "UI_ST" );

						break;
					case (byte)EquipError.SummonsDeckEquip:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_4", "UI_ST" );

						break;
					case (byte)EquipError.SummonsMount:
						popUpSet.TitleText = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_T", "UI_ST" );
						popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );

						str = LocalizeArdor.GetUIString( "POPUP_SUMPARTY_EQUIP_ERROR_5", "UI_ST" );

						break;
				}

				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popUpSet, str.Replace( "\\n", "\n" ) );
				return;
			}

			UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );

			ArdorServerCaller.Instance.C2S_EquipSummons( mountSummon.OID, mainChar.OID, m_SelectDeckIdx, eDeckType.PVE );
		}
	}

	/// <summary>
	/// Registered in Init as the title bar's close callback; it passes the town UI's current state
	/// to CheageMenuState.
	/// </summary>
	void CloseBtn()
	{
		m_Machine.TownUI.CheageMenuState( UIStateMachine.StaticUIMachine.TownUI.CurUIState );
	}
	#endregion
	/// <summary>
	/// A struct holding references only, so every copy read from m_passiveItems points at the same
	/// row objects.
	/// </summary>
	[System.Serializable]
	public struct PassiveItemInfo
	{
		public UnityEngine.GameObject Parent;		
		public UILabel Info;
		public UISprite Back;
	}
}
