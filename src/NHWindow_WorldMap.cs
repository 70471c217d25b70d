/*
 * Runs the world map window. Awake wires each button to a popup, window or server request, then
 * gathers the child region markers and sorts them with towns first and regions by number.
 * ShowWindow starts a once-a-second countdown for the guerilla dungeon. It then either jumps to a
 * requested target through MoveFromStartInfo, or fades in and runs ProcMapOpen. ProcMapOpen
 * scrolls to each pending region unlock and plays it in sorted order, or else scrolls to the
 * furthest opened region. After a jump, reflashOpenRegion holds the unlock pass back until
 * OnFrontTop next runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ZenriMex;
using static ZenriMex.EventList;
using PathologicalGames;

public class NHWindow_WorldMap : NHGUIWindow 
{
	/// <summary>
	/// Chooses where ShowWindow goes on entry; MoveFromStartInfo returns true for every value
	/// except Normal, including values that have no case of their own.
	/// </summary>
	public enum eStartLocation
	{
		Normal,

		// Char_Type
		WorldMapRegionIcon,				// 월드맵 지역선택
		ViewRegion,						// 지역창 오픈
		MoveRegionAndViewItem, 			// 지역창으로 이동 후 아이템창 오픈
		MoveRegionAndViewSummon,		// 지역창으로 이동 후 소환창 오픈
		MoveRegionAndViewCharacter,		// 지역창으로 이동 후 캐릭터창 오픈
		MoveRegionAndViewShop,			// 지역창으로 이동 후 상점창 오픈

		// Char_1_Type
		DungeonViewScrnarioGame,		// Char_1_Type 던전스토리 랭킹에서 이동

		// Char_2_Type
		DungeonViewMultiDungeon,		// 멀티던전
		DungeonViewPVP,					// PVP 던전
		DungeonViewPVE,					// 보물상자 PVE 던전
		DungeonViewGoldDungeon,			// 골드던전
		DungeonViewBossRaid,			// 보스레이드던전

		Max,
	}


	#region // 데이터 멤버
	public UIButton uiBtnClose = null;
	public UIButton uiBtnStore = null;
	public UIButton uiBtnMultiDungeon = null;
	public UIButton uiBtnGoldDungeon = null;
	public UIButton uiBtnBossDungeon = null;

	public UIButton uiBtnPVPDungeon = null;				// PVP 던전
	public UIButton uiBtnPVEDungeon = null;				// PVE 던전(보물상자)

	public UIButton uiBtnGueriilaDungeon = null;		// 깜짝 던전

	public UILabel uiLabGueriilaDungeonCounter = null;	// 카운터

	public GameObject uiGoEntranceRoot = null;
	public UIScrollView uiScrWorld = null;

	List<NHWindow_WorldMap_Region> regions = null;
	
	/// <summary>
	/// Content bounds captured once in Awake, before ResetPosition, and used by
	/// ScrollToRegionWithCoroutine to keep targets inside the scrollable area.
	/// </summary>
	Bounds scrollBound;

	/// <summary>
	/// Set when ShowWindow made a jump instead of running the unlock pass; OnFrontTop consumes it
	/// once to run ProcMapOpen.
	/// </summary>
	bool reflashOpenRegion = false;
	
	//~data
	#endregion
	
	#region // MonoMethod

	protected void Awake()
	{
		base.Awake();
		
		if (null != uiBtnClose)
		{
			EventDelegate.Set(uiBtnClose.onClick, OnBack);
		}

		if (null != uiBtnStore)
		{
			// The store opens only from the fade-out completion callback, so the screen is dark
			// before the window switches.
			EventDelegate.Set(uiBtnStore.onClick, delegate() {
				NHLevelTransaction.FadeOut(()=> 
				{
					NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Store");
				});
			});
		}

		if (null != uiBtnMultiDungeon)
		{
			EventDelegate.Set(uiBtnMultiDungeon.onClick, delegate() {
				NHPopup_DungeonViewMulti.ShowPopup();
			});
		}
		if (null != uiBtnGoldDungeon)
		{
			EventDelegate.Set(uiBtnGoldDungeon.onClick, delegate() {
				NHPopup_DungeonViewGold.ShowPopup();
			});
		}
		if (null != uiBtnBossDungeon)
		{
			EventDelegate.Set(uiBtnBossDungeon.onClick, delegate() {
				NHPopup_DungeonViewBossRaid.ShowPopup();
			});
		}

		if (null != uiBtnPVPDungeon)
		{
			EventDelegate.Set(uiBtnPVPDungeon.onClick, delegate(){
				NHPopup_DungeonViewPVP.ShowPopup(NHPopup_DungeonViewPVP.EnumPvpTabType.E_TAB_USERLIST);
			});
		}

		if (null != uiBtnPVEDungeon)
		{
			EventDelegate.Set(uiBtnPVEDungeon.onClick, delegate(){
				
				NHPopup_DungeonViewPVE.ShowPopup(NHPopup_DungeonViewPVE.EnumPveTabType.E_TAB_FLOOR);
			});
		}

		if (null != uiBtnGueriilaDungeon)
		{
			EventDelegate.Set(uiBtnGueriilaDungeon.onClick, delegate(){
				// The server request is sent only while the event reports open; otherwise the
				// click does nothing.
				ZenriMex.EventList.GuerillaDungeon tmpGueriilaInfo = ArdorServer.MyUser.evnetList.guerillaDg;
				if(tmpGueriilaInfo.IsGuerillaDgOpen()) //-이벤트 깜짝 던전이 오픈 되었다면
				{	
					NHNet.Request("C2S_GuerillaDG", tmpGueriilaInfo.GueriilaID)
						.OnReceived((SRFCID, parameters) => {
							switch (SRFCID)
							{
							case S2CMethodPacketID._S2C_GuerillaDGInfo:
								NHPopup_DungeonViewGuerilla.Show();
								return NHNet.eWait.Stop;
							}
							return NHNet.eWait.Continue;
						}
					);
					
				}
			});
		}

		scrollBound = uiScrWorld.bounds;
		uiScrWorld.ResetPosition();

		if (null != uiGoEntranceRoot)
		{
			NHWindow_WorldMap_Region[] grpRegion = 
				uiGoEntranceRoot.GetComponentsInChildren<NHWindow_WorldMap_Region>(true);

			// The search includes inactive children; each click callback captures its own region
			// and routes through ButtonEntrance by the object's name.
			regions = new List<NHWindow_WorldMap_Region>(grpRegion);
			regions.ForEach((a) => {
				a.MakeBaseInfo();
				a.ReflashState(true);
				a.SetOnClickCallback(() => {
					ButtonEntrance(a.gameObject.name);
				});
			});

			// Sorting by GetRegionSortLevel puts towns (their byte type value) before regions
			// (1000 plus id), so region 2 sorts as 1002 ahead of region 5 at 1005.
			regions.Sort(
				(a, b) => 
			    {
				    return a.GetRegionSortLevel().CompareTo(b.GetRegionSortLevel());
			    }
			);
		}

		reflashOpenRegion = false;
	}

	public override void OnFrontTop (bool forward)
	{
		base.OnFrontTop (forward);

		NHTownUI_Global.SetGlobalUIState ( NHTownUI_Global.eType.WorldMap );

		if ( reflashOpenRegion )	// 마을 입장후 지역 갱신해야 할경우
		{
			// A coroutine started by its name can only be stopped by its name, so the string form
			// is used for both to keep a single instance running.
			StopCoroutine("ProcMapOpen");
			StartCoroutine("ProcMapOpen");
			reflashOpenRegion = false;
		}
	}

	public override void OnBack()
	{
		// base.OnBack runs only after the fade-out finishes.
		NHLevelTransaction.FadeOut(
			()=>
			{
				base.OnBack();
			}
		);
	}

	IEnumerator ShowWindow(eStartLocation _eStartLocation, int _startValue)
	{
		// The progress seen now: the town's battle mark stays off until another act is cleared.
		NewmarkMgr.OpenedScenarioMap();
		yield return null;	//-UI정리

		// Restarting by name leaves only one countdown loop, even if ShowWindow runs again.
		StopCoroutine("UpdateTick");
		StartCoroutine("UpdateTick");

		// A jump was made, so the unlock pass waits until this window comes back to the front.
		if(MoveFromStartInfo(_eStartLocation, _startValue) == true)
		{
			reflashOpenRegion = true;
			yield break;
		}

		//-이동에 대한 처리가 없다면 UI를 노출해야함
		bool		bFadeIn = true;
		// When entering the world map fires an event that is playing through PlayMaker, the
		// fade-in is skipped.
		if(NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterWorldMap, null) && NHEventManager.Instance.IsPlayPlayMaker)
		{
			bFadeIn = false;
		}

		if(bFadeIn == true)
		{
			yield return NHLevelTransaction.FadeIn();
		}

		StopCoroutine("ProcMapOpen");
		// The fade-in is awaited before unlocks play, so they run on a visible map.
		yield return StartCoroutine("ProcMapOpen");
	}

	IEnumerator ProcMapOpen()
	{
		bool mapOpened = false;

		// The forward walk plays pending unlocks for towns first, then regions in rising id,
		// scrolling to each one before its animation.
		for ( int loop = 0, max = regions.Count; loop < max; ++loop )
		{
			if ( false == regions[loop].bNeedOpening )
				continue;

			yield return StartCoroutine( ScrollToRegionWithCoroutine(regions[loop].gameObject)); 
			yield return StartCoroutine( regions[loop].ViewOpening () );
			mapOpened = true;
		}

		if (false == mapOpened)
		{
			NHWindow_WorldMap_Region targetRegion = null;

			// The reverse walk picks the opened non-town region with the highest sort level.
			for( int loop = regions.Count - 1, min = 0; loop >= min; --loop )
			{
				if ( regions[loop].IsTown )
					continue;
				if ( false == regions[loop].IsOpened() )
					continue;

				targetRegion = regions[loop];
				break;
			}

			// This falls back to region 1; if that is also missing, the scroll coroutine gets null
			// and ends at once.
			if ( null == targetRegion )
				targetRegion = regions.Find( a => a.IsStartRegion );

			yield return StartCoroutine( ScrollToRegionWithCoroutine(null == targetRegion ? null : targetRegion.gameObject));
		}
	}





	/// <summary>
	/// Opens the target for a non-Normal start location and returns true so the caller skips its
	/// own fade-in and unlock pass; for Normal it returns false and does nothing.
	/// </summary>
	public bool MoveFromStartInfo(eStartLocation _eStartLocation, int _startValue)
	{
		if ((int)eStartLocation.Normal == (int)_eStartLocation)
		{
			return false;
		}

		NHWindow_WorldMap_Region gotoRegion;
		switch (_eStartLocation)
		{
		
		// Char_1_Type ------------------------------------------------------------------
		case eStartLocation.DungeonViewScrnarioGame:
		{
				// 전체 던전 스토리 보기에서 넘어옴.
				DataScenarioGame act = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(_startValue);
				if(null != act)
				{
					gotoRegion = regions.Find((a)=>{ return act.RegionID.Equals(a.RegionID);});
					if (null != gotoRegion)
					{
						// Starting the scroll at tick 0.9 makes the move nearly instant rather
						// than a full glide.
						StartCoroutine(ScrollToRegionWithCoroutine(gotoRegion.gameObject, 0.9f));
					}
				}

				// 리전 팝업 열기 후 종료처리
				if (null != act)
				{
					NHPopup_Region.ShowPopup(
						act.RegionID, 
						NHPopup_Region.eStartLocation.DungeonView,
						_startValue
					);
				}
				break;
		}
		case eStartLocation.ViewRegion:
		case eStartLocation.MoveRegionAndViewItem:
		case eStartLocation.MoveRegionAndViewSummon:
		case eStartLocation.MoveRegionAndViewCharacter:
		case eStartLocation.MoveRegionAndViewShop:
		{
			// 윈도우 열린상태에서 지역이동하고 팝업을 열어야함.
			DataScenarioGame act = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(_startValue);
			if (null != act)
			{
				gotoRegion = regions.Find((a)=> {return act.RegionID.Equals(a.RegionID);});
				if (null != gotoRegion)
				{
					StartCoroutine(ScrollToRegionWithCoroutine(gotoRegion.gameObject, 0.9f));
				}
			}

			// The inner switch opens the popup or window that matches the start location after the
			// scroll has begun.
			switch (_eStartLocation)
			{
			case eStartLocation.ViewRegion:
				{
					NHPopup_Region.ShowPopup(_startValue, NHPopup_Region.eStartLocation.Normal, 0);
				}
				break;
			case eStartLocation.MoveRegionAndViewItem:
				{
					NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Item", (object)null);
				}
				break;
			case eStartLocation.MoveRegionAndViewSummon:
				{
					NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Summon", (object)null);
				}
				break;
			case eStartLocation.MoveRegionAndViewCharacter:
				{
					NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character", NHWindow_Character.eTapType.SUMMONS);
				}
				break;
			case eStartLocation.MoveRegionAndViewShop:
				{
					NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Shop");
				}
				break;
			}
			break;
		}

		// Char_2_Type ------------------------------------------------------------------
		case eStartLocation.DungeonViewMultiDungeon:
		{
			NHPopup_DungeonViewMulti.ShowPopup();
			// These cases call FadeIn themselves, because ShowWindow returns before its own
			// fade-in once this method reports true.
			NHLevelTransaction.FadeIn();
			break;
		}
		case eStartLocation.DungeonViewBossRaid:
		{
			// 보스레이드 던전 팝업.
			NHPopup_DungeonViewBossRaid.ShowPopup();
			NHLevelTransaction.FadeIn();
			break;
		}
		case eStartLocation.DungeonViewGoldDungeon:
		{
			// 골드 던전 팝업
			NHPopup_DungeonViewGold.ShowPopup();
			NHLevelTransaction.FadeIn();
			break;
		}
		case eStartLocation.DungeonViewPVE:
		{
			NHPopup_DungeonViewPVE.ShowPopup(NHPopup_DungeonViewPVE.EnumPveTabType.E_TAB_FLOOR);
			NHLevelTransaction.FadeIn();
			break;
		}
		case eStartLocation.DungeonViewPVP:
		{
			NHPopup_DungeonViewPVP.ShowPopup(NHPopup_DungeonViewPVP.EnumPvpTabType.E_TAB_USERLIST);
			NHLevelTransaction.FadeIn();
			break;
		}
		
		}

		return true;
	}

	/// <summary>
	/// Object names must split into exactly two parts on '_': "Region_3" opens the region 3 popup,
	/// and "Town_Normal" enters that town.
	/// </summary>
	void ButtonEntrance(string _btnObjName)
	{
		string[] splitStr = _btnObjName.Split('_');
		if (2 != splitStr.Length)
			return;

		if ("Town" == splitStr[0])
		{
			if (!Enum.IsDefined(typeof(eTownType), splitStr[1]))
				return;

			eTownType townType = (eTownType)(byte)Enum.Parse(typeof(eTownType), splitStr[1]);

			// Picking the town the player is already in just closes the map.
			if (ClientMode.InTown == ZenriMexMgr.ModeID && ZenriMexMgr.TownType == townType)
			{
				OnBack();
				return;
			}

			// The waiting ends when the enter-town reply arrives; nothing else is done here with
			// that reply.
			NHNet.Request("C2S_EnterTown", townType).OnReceived((SRFCID, parameters) => {
				switch (SRFCID)
				{
				case S2CMethodPacketID._S2C_EnterTown:
					return NHNet.eWait.Stop;
				}
				return NHNet.eWait.Continue;
			});
		}

		if ("Region" == splitStr[0])
		{
			int regionId = 0;
			if (Int32.TryParse(splitStr[1], out regionId))
				NHPopup_Region.ShowPopup(regionId, NHPopup_Region.eStartLocation.Normal, 0);
		}
	}

	/// <summary>
	/// Scrolls the panel so the region sits centered, clamped to the content edges, easing over
	/// frames from startTick up to 1.
	/// </summary>
	public IEnumerator ScrollToRegionWithCoroutine(GameObject region, float startTick = 0f)
	{
		if (null == region)
			yield break;

		//~imp

		////////////////////////////////////////////////////////
		///// 현재위치와 이동인자 구하기
		Vector3 pos = region.transform.localPosition;
		
		Vector3
		viewHalfSize = uiScrWorld.GetComponent<UIPanel>().GetViewSize() * 0.5f;

		// Clamping keeps the view inside the bounds: with max.x 1000 and a half-width of 480, a
		// region at x 900 is targeted at 520. The distance is then the negated target minus the
		// panel's current offset.
		if (scrollBound.max.x - viewHalfSize.x < pos.x) { pos.x = scrollBound.max.x - viewHalfSize.x; }
		if (scrollBound.min.x + viewHalfSize.x > pos.x) { pos.x = scrollBound.min.x + viewHalfSize.x; }
		if (scrollBound.max.y - viewHalfSize.y < pos.y) { pos.y = scrollBound.max.y - viewHalfSize.y; }
		if (scrollBound.min.y + viewHalfSize.y > pos.y) { pos.y = scrollBound.min.y + viewHalfSize.y; }

		// 이동할 거리
		Vector3 dis = -pos - uiScrWorld.transform.localPosition;



		////////////////////////////////////////////////////////
		///// 이동시켜봅시다!
		Vector3 now = new Vector3(0f, 0f, 0f);

		float tick = startTick;
		while (tick < 1)
		{
			// Each frame moves the share tick of what remains. Starting at 0.9 with a 0.02 step,
			// it moves 92% and then 94% of the rest, and when tick reaches 1 the last remainder is
			// moved, so the total covers the whole distance.
			tick = Mathf.Clamp(tick + Time.smoothDeltaTime, 0, 1);

			now = dis * tick;
			dis -= now;
			

			uiScrWorld.MoveRelative(now);
			uiScrWorld.UpdatePosition();
			yield return null;
		}
	}


	IEnumerator UpdateTick()
	{
		ZenriMex.EventList.GuerillaDungeon tmpGueriilaInfo = ArdorServer.MyUser.evnetList.guerillaDg;


		// The end time is read once when the loop starts, and each pass measures it against the
		// current server time.
		long endtick = tmpGueriilaInfo.EndGdTimeTick;
		while(true)
		{
			if(tmpGueriilaInfo.IsGuerillaDgOpen()) //-이벤트 깜짝 던전이 오픈 되었다면
			{	
				// The button is shown while the event is open, and hidden once it closes.
				if(uiBtnGueriilaDungeon.gameObject.activeSelf == false)
				{
					uiBtnGueriilaDungeon.gameObject.SetActive(true);
				}


				// The remaining time is held as a TimeSpan and shown as full days, hours and
				// minutes. For example, 3 hours remaining shows "00:03:00".
				TimeSpan curTime = new TimeSpan(endtick -  ServerTime.Now.Ticks);
				
				uiLabGueriilaDungeonCounter.text = string.Format("{0:00}:{1:00}:{2:00}", curTime.Days, curTime.Hours, curTime.Minutes); //-날짜를 포멧으로 바로 변경가능하기 때문에 이렇게 처리해서 넘긴다.
			}
			else if(uiBtnGueriilaDungeon.gameObject.activeSelf == true)
			{
				uiBtnGueriilaDungeon.gameObject.SetActive(false);
			}

			// The label is refreshed once a second; the loop ends only when the coroutine is
			// stopped.
			yield return (new WaitForSeconds(1));
		}
	}
	


	
	//~mono
	#endregion
}
