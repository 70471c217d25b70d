/*
 * Drives a popup that lists the current guerrilla dungeons and shows the chosen one's boss,
 * recommended battle power, element and summon deck for the character picked in a rotating
 * carousel. ShowWindow builds or reuses the list and summon icons, focuses the carousel and
 * selects the first dungeon, which sets currentInfo and calls ReflashState. ReflashState also runs
 * on NHGlobalEvent while the popup is enabled. Carousel moves change NHUIHelper.curMainChar only
 * on the client, and SyncMainCharacter sends that choice to the server before entering a dungeon
 * or closing. Entering runs IsDGPlayble, a sync, deck and inventory checks, then closes this popup
 * and opens a reservation popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NHPopup_DungeonViewGuerilla : NHGUIPopup<NHPopup_DungeonViewGuerilla>
{
	public UIButton 						uiBtnClose;
	public NHGUIItem_MonsterIcon			pfBossIcon;
	public UILabel							uiLabBossName;

	public GameObject						uiGoBossIconAnchor;
	/// <summary>
	/// Created on the first ReflashState that gets past its guards, then reused for every later
	/// dungeon.
	/// </summary>
	NHGUIItem_MonsterIcon					loadedBossIcon;


	public UILabel							uiLabOpenTimer;
	public UILabel							uiLabReqBattlePoint;
	public UILabel							uiLabReqElement;
	public NHGUIItem_SummonIconLong			pfSummonInvIcon;
	public UIButton							uiBtnSummonChange;
	public UIButton							uiBtnLeftChar;
	public UIButton							uiBtnRightChar;
	public UIGrid							uigriSummons;
	public GameObject[]						uiGoSummonsAnchor; // 5
	public GameObject[]						uiGoChars; // 3
	public UIGrid 							uiGriCharRoot; // 3

	/// <summary>
	/// Five slot icons, created once in ShowWindow and indexed 0 to 4 in ReflashState.
	/// </summary>
	List<NHGUIItem_SummonIconLong>					loadedSummonIcons = new List<NHGUIItem_SummonIconLong>();
	/// <summary>
	/// Tweens gathered from every slot anchor; CallbackMoveChar replays them all when a character
	/// is chosen.
	/// </summary>
	List<UITweener>						loadedUITweenSummons = new List<UITweener>();

	RotateGameObject						rc;
	/// <summary>
	/// The sync callback runs on both success and error, so _OnClickEnterGame reads this flag
	/// afterwards to tell the two apart.
	/// </summary>
	bool									bSyncFailed = false;

	public UIScrollView						uiScvIdentified;
	public UIGrid							uiGridIdentified;
	public GameObject						uiGoGueriilaPrefabs;

	List<NHGUIItem_GuerillaDungeonList>		loadedGueriilaIcons = new List<NHGUIItem_GuerillaDungeonList>();

	/// <summary>
	/// Null until a list item is clicked; ReflashState does nothing while it is null.
	/// </summary>
	private EventList.GuerillaDungeon.DungeonInfo? currentInfo;

	public UILabel uiLblCurrPlayCount;
	public UILabel uiLblLimitPlayCount;

	public UIButton uiBtnPlay;

	protected void Awake()
	{
		base.Awake();

		if ( uiBtnClose != null )
			EventDelegate.Set( uiBtnClose.onClick, OnClickCencel );

		if ( uiBtnLeftChar != null )
			EventDelegate.Set( uiBtnLeftChar.onClick, () => { OnClickChangeCharacter( -1 ); });

		if ( uiBtnRightChar != null )
			EventDelegate.Set( uiBtnRightChar.onClick, () => { OnClickChangeCharacter( 1 ); });

		if ( uiBtnSummonChange != null )
			EventDelegate.Set( uiBtnSummonChange.onClick, OnClickChangeSummon );

		if ( uiBtnPlay != null )
			EventDelegate.Set( uiBtnPlay.onClick, OnClickGoToDungeon );

		// The carousel rotates uiGoChars and reports changes through CallbackMoveChar, where its
		// CurrentIndex also indexes user.Characters.
		rc = gameObject.AddComponent<RotateGameObject>();
		if ( null != rc )
		{
			rc.SetInfo( uiGoChars, uiGriCharRoot, 1, CallbackMoveChar );
		}
	}

	private void ShowWindow()
	{
		EventList.GuerillaDungeon.DungeonInfo[] dgInfo = ArdorServer.MyUser.evnetList.guerillaDg.GuerillaDgInfo;

		NHGUIItem_GuerillaDungeonList item = null;

		// Runs to the larger of the two counts so stale icons get hidden: with 3 dungeons and 5
		// icons, icons 3 and 4 are deactivated; with 6 dungeons and 5 icons, one new icon is
		// added.
		for( int i = 0, count = Math.Max( dgInfo.Length, loadedGueriilaIcons.Count ); i < count; i++ )
		{
			// 타입리스트 최초 생성
			if ( loadedGueriilaIcons.Count <= i )
			{
				item = NGUITools.AddChild( uiGridIdentified.gameObject, uiGoGueriilaPrefabs ).GetComponent<NHGUIItem_GuerillaDungeonList>();
				loadedGueriilaIcons.Add( item);
			}
			else
			{
				item = loadedGueriilaIcons[i];
			}

			// Icons beyond the current dungeon count are hidden.
			if ( dgInfo.Length > i )
			{
				item.gameObject.SetActive( true );			
				item.SetGurillaDungeonInfo( dgInfo[i], OnDgIconClick );
			}
			else
			{
				item.gameObject.SetActive( false );
			}
		}

		uiGridIdentified.Reposition();
		uiScvIdentified.ResetPosition();

		// The five summon icons are created only on the first show; later shows reuse them.
		if ( loadedSummonIcons.Count == 0 )
		{
			for ( int i = 0, count = 5; i < count; ++i )
			{
				GameObject go = NGUITools.AddChild( uiGoSummonsAnchor[i], pfSummonInvIcon.gameObject);
				NHGUIItem_SummonIconLong summonIcon = go.GetComponent<NHGUIItem_SummonIconLong>();
				summonIcon.SetMode(NHGUIItem_SummonIconLong.eType.MainDeck);

				loadedSummonIcons.Add( summonIcon);

				loadedUITweenSummons.AddRange( uiGoSummonsAnchor[i].GetComponentsInChildren<UITweener>() );
			}
			uigriSummons.Reposition();
		}

		// 위치 설정
		rc.SetFocus((int)NHUIHelper.curMainChar.KindID - 1);
		// 선택 던전 맞추기
		if ( dgInfo.Length > 0 )
			OnDgIconClick( loadedGueriilaIcons[0]);
		// 오픈 시간 갱신
		StopCoroutine( "OnDungeonOpenTimeTickUpdate" );
		StartCoroutine( "OnDungeonOpenTimeTickUpdate" );
		
		NHLevelTransaction.FadeIn();

		NHGlobalEvent.SetDirty(false);
	}

	void HideWindow()
	{
	}

	void OnEnable()
	{
		NHGlobalEvent.Add( ReflashState );
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove( ReflashState );
	}

	void ReflashState( bool _onlybody = true )
	{
		// Skips the refresh until isAfterShow is set and a dungeon has been chosen.
		if ( isAfterShow == false )
			return;

		if ( currentInfo == null )
			return;

		EventList.GuerillaDungeon.DungeonInfo dgInfo = (EventList.GuerillaDungeon.DungeonInfo)currentInfo;

		// 보스 아이콘 및 이름 갱신
		if ( loadedBossIcon == null )
			loadedBossIcon = NGUITools.AddChild( uiGoBossIconAnchor, pfBossIcon.gameObject).GetComponent<NHGUIItem_MonsterIcon>();

		var bossMonster = TableData<TableMonster, DataMonster>.Instance.Find(dgInfo.dgBossID);
		loadedBossIcon.SetMonsterIcon( bossMonster);
		uiLabBossName.text = bossMonster.GetStrName();

		// Compares the stage's required power with the current character's battle power to build
		// the label.
		uiLabReqBattlePoint.text = NHCommonUtils.RecommendBattlePower(dgInfo.tableDgStageData.ReqBattlePoint, NHUIHelper.curMainChar.StatInfo.m_BattlePower );
		uiLabReqElement.text = dgInfo.tableDgStageData.GetStrReqElementIcon();

		// 소환수 판 갱신
		List<Summons> summonsList = NHUIHelper.curMainChar.summonsDeck.SummonSlot;
		// Expects SummonSlot to hold at least five entries; a null entry is passed as null so that
		// icon shows as empty.
		for ( int i = 0; i < 5; ++i )
		{
			bool bEmptySlot = ( null == summonsList[ i ] );

			loadedSummonIcons[i].SetSummonInfo( ( bEmptySlot == true) ? null : summonsList[i], OnClickSummonItem);
			loadedSummonIcons[i].ApplyBossRecommandElement( (eElement)dgInfo.tableDgStageData.ReqElemental );
			loadedSummonIcons[i].ReflashState(true);
		}

		// 게릴라 던전 갱신
		var guerrilla = ArdorServer.MyUser.evnetList.guerillaDg;
		uiLblCurrPlayCount.text = guerrilla.NeedTicket.ToString(); // 1회 플레이 필요 우정 포인트
		uiLblLimitPlayCount.text = ArdorServer.MyUser.mana.CurTicket.ToString(); // 보유 우정 포인트
	}

	void OnDgIconClick( NHGUIItem_GuerillaDungeonList _item )
	{
		if ( _item.instInfo == null )
			return;

		// Clears every highlight before setting the clicked one, so exactly one list item stays
		// highlighted.
		loadedGueriilaIcons.ForEach( x => x.uiSprSelect.cachedGameObject.SetActive(false) );
		_item.uiSprSelect.cachedGameObject.SetActive( true );
		currentInfo = _item.instInfo;
		ReflashState();
	}

	IEnumerator OnDungeonOpenTimeTickUpdate()
	{
		EventList.GuerillaDungeon guerrillaDg = ArdorServer.MyUser.evnetList.guerillaDg;

		// The end tick is read once when the coroutine starts; Math.Max clamps a passed end time
		// to zero, so it shows 00:00:00.
		long endtick = guerrillaDg.EndGdTimeTick;
		while( true )
		{
			TimeSpan datetime = new TimeSpan(Math.Max(0L, endtick - ServerTime.Now.Ticks));
			// The span is shown as days, hours and minutes remaining: 2 days 5 hours left shows
			// 02:05:00.
			uiLabOpenTimer.text = string.Format("{0:00}:{1:00}:{2:00}", datetime.Days, datetime.Hours, datetime.Minutes);

			// The label updates once a second even though it only shows down to minutes.
			yield return new WaitForSeconds(1f);
		}
	}

	public void OnClickSummonItem( NHGUIItem_SummonIconLong _item )
	{
		// Any summon slot click leads to the same place: the Character window on its summons tab,
		// after the fade.
		NHLevelTransaction.FadeOut( () =>
		{
			NHGUIManager.Instance.ShowWindow( "Character", NHWindow_Character.eTapType.SUMMONS );
		});
	}

	void OnClickGoToDungeon()
	{
		if ( IsDGPlayble() == false )
			return;

		// Stopping first keeps a repeated tap from running two entry flows at once.
		StopCoroutine( "_OnClickEnterGame" );
		StartCoroutine( "_OnClickEnterGame" );
	}

	IEnumerator _OnClickEnterGame()
	{
		bool bSync = false;
		// Waits until the sync callback fires; when the characters already match, it fires at once
		// and the loop is skipped.
		SyncMainCharacter( () => { bSync = true; });

		while( bSync == false )
			yield return null;
		if ( bSyncFailed )
			yield break;

		SummonsDeck currentDeck = ArdorServer.MyUser.MainCharacter.summonsDeck;
		// Only a Cancel reply stops entry here; any other reply continues with an empty deck.
		if( currentDeck.IsFullEmptySummonSlot() )
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal( TextLoader.Get(eCommon.WARNING_NOSUMMON_DESC), TextLoader.Get(eCommon.WARNING_NOSUMMON_TITLE) );
			if ( NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel )
				yield break;
		}

		// A positive count is how many summon inventory slots are missing; entry continues only if
		// the purchase popup replies Ok. The item inventory is checked the same way next.
		int a_iNeedCount = NHPopup_InventoryBuy.IsPassSummonInvenSpace(NHPopup_InventoryBuy.eContentType.SCENARIO_GAME);
		if( 0 < a_iNeedCount )
		{
			yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal(NHGUIItem_InvenPlus.InvenMode.SummonInv, a_iNeedCount, true);
			if( NHGUIPopup<NHPopup_InventoryBuy>.lastReply != PopupReply.Ok )
			{
				yield break;
			}
		}

		a_iNeedCount = NHPopup_InventoryBuy.IsPassItemInvenSpace(NHPopup_InventoryBuy.eContentType.SCENARIO_GAME);
		if( 0 < a_iNeedCount )
		{
			yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal(NHGUIItem_InvenPlus.InvenMode.ItemInv, a_iNeedCount, true);
			if( NHGUIPopup<NHPopup_InventoryBuy>.lastReply != PopupReply.Ok )
			{
				yield break;
			}
		}

		var guerilla = ArdorServer.MyUser.evnetList.guerillaDg;
		// currentInfo must hold a selected dungeon by now; Value on an empty nullable throws
		// InvalidOperationException.
		var dgInfo = currentInfo.Value;
		
		// This popup is closed before the reservation popup opens with the event's open type and
		// the selected dungeon id.
		OnCancel();
		NHGUIPopup<NHPopup_MultiReserve>.Show(
			guerilla.eGameOpenType,
			dgInfo.id,
			0,
			TextLoader.Get( eCommon.GUERILLA_TITLE ),
			TextLoader.Get( eCommon.GUERILLA_ENTANCE_ASKDESC ) );
	}

	bool IsDGPlayble()
	{
		var guerillaDg = ArdorServer.MyUser.evnetList.guerillaDg;

		// Checks run in order and the first failure shows its message: an end tick of 0, a start
		// still ahead, an end already passed, then too few tickets.
		if ( guerillaDg.EndGdTimeTick == 0 )
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get(eCommon.GUERILLA_NOTOPENDESC) );
			return false;
		}
		else if ( guerillaDg.BeginGdTimeTick > ServerTime.Now.Ticks )
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get(eCommon.GUERILLA_NEAROPENDESC) );
			return false;
		}
		else if ( guerillaDg.EndGdTimeTick < ServerTime.Now.Ticks )
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get(eCommon.GUERILLA_ENDDESC) );
			return false;
		}
		else if ( guerillaDg.NeedTicket > ArdorServer.MyUser.mana.CurTicket )
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get(eCommon.GLOBAL_TICKETSHORTAGE) );
			return false;
		}

		return true;
	}

	void CallbackMoveChar( GameObject target, bool bChoice )
	{
		// The "_Sprite_On" child marks the chosen character and is hidden on the others.
		Transform onSprite = target.transform.FindChild("_Sprite_On");
		if ( null != onSprite )
			onSprite.gameObject.SetActive(bChoice);

		if ( bChoice == true)
		{
			User user = ArdorServer.MyUser;
			// Changes only the client-side selection; the server learns of it in
			// SyncMainCharacter.
			NHUIHelper.curMainChar = user.Characters[rc.CurrentIndex];
			NHGlobalEvent.SetDirty( true );

			loadedUITweenSummons.ForEach( a => a.PlayForward() );
		}
	}

	void OnClickChangeSummon()
	{
		NHLevelTransaction.FadeOut( () =>
		{
			NHGUIManager.Instance.ShowWindow( "Character" );
		});
	}

	void OnClickChangeCharacter( int _step )
	{
		rc.Move(_step);
	}

	void OnClickCencel()
	{
		// Syncing first makes the server's main character match the carousel choice before the
		// popup closes.
		SyncMainCharacter( () => 
		{
			if ( NHMonoSingleton<NHGUIManager>.Instance != null )
				NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();

			// The handler is removed before marking dirty, so this popup's ReflashState does not
			// run for that change.
			NHGlobalEvent.Remove( ReflashState );
			NHGlobalEvent.SetDirty( true );
			
			OnBack();
		});
	}

	void SyncMainCharacter( System.Action _callback )
	{
		bSyncFailed = false;
		// 서버와 클라이언트 sync check
		User user = ArdorServer.MyUser;
		Character mainChar = user.MainCharacter;
		// The immediate callback needs both a matching character and a non-null callback;
		// otherwise the select request is sent.
		if ( mainChar == NHUIHelper.curMainChar &&
		     _callback != null)
		{
			_callback();
			return;
		}

		NHNet.Request( "C2S_SelectCharacter", NHUIHelper.curMainChar.OID )
			.OnReceived
				( ( S2CMethodPacketID SRFCID, object parameters ) =>
				{
					switch( SRFCID )
					{
					case S2CMethodPacketID._S2C_SelectCharacter:
						if ( _callback != null )
							_callback();
						// Any other packet keeps the wait open until the select or error reply arrives.
						return NHNet.eWait.Stop;
					case S2CMethodPacketID._S2C_ErrCode:
						// The callback still runs on an error so any waiting loop ends; the flag
						// tells the caller the sync failed.
						bSyncFailed = true;
						if ( _callback != null )
							_callback();
						return NHNet.eWait.Stop;
					}

					return NHNet.eWait.Continue;
				});
	}
}
