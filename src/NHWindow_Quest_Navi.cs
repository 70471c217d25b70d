/*
 * Builds a scrolling row of the current town's NPCs, sorted by each NPC's indicator value, and
 * centers on the middle entry. On every enable, the item list is reused: existing items are
 * refilled, missing ones are created from the prefab, and leftovers are hidden. Centering runs one
 * frame later in a coroutine, after the grid is repositioned. The left and right buttons move the
 * center to the neighbouring visible item. Clicking an item passes its NPC to the parent
 * NHWindow_Quest.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZenriMex;

/// <summary>
/// Window_Quest
/// Quest>In>Navi
/// </summary>
public class NHWindow_Quest_Navi : MonoBehaviour
{		
	private NHWindow_Quest questMgr;

	/// <summary>
	/// Centering counts at most this many items and divides that count by centetItemIndex to pick
	/// the middle.
	/// </summary>
	private const int viewItemCount = 5;
	private const float centetItemIndex = 2f;

	public UIScrollView		uiScvIdentified;
	public UIGrid			uiGridIdentified;
	public GameObject		uiGoPrefab;
	public UICenterOnChild	uiCenterOn;

	public UIButton uiBtnLeftMove;
	public UIButton uiBtnRightMove;
	
	// 로딩 된 체크 저장용
	private List<NHGUIItem_QuestNpcList> loadedNpcIcon = new List<NHGUIItem_QuestNpcList>();
		
	void Awake()
	{
		if ( uiBtnLeftMove != null )	EventDelegate.Set( uiBtnLeftMove.onClick,	() => { NaviLeftMove( true ); } );
		if ( uiBtnRightMove != null )	EventDelegate.Set( uiBtnRightMove.onClick,	() => { NaviLeftMove( false ); } );
		if ( uiCenterOn == null )		uiCenterOn = uiGridIdentified.gameObject.GetComponent<UICenterOnChild>();
	}

	void OnEnable()
	{		
		ReflashState();
	}

	private void ReflashState( bool _onlybody = false )
	{
		List<DataQuestTownNPC> npcList = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.GetTownNpcInfo( ZenriMexMgr.TownType );

		// Sorts ascending by indicator value cast to int. List.Sort is not stable, so NPCs with
		// equal values have no fixed order.
		npcList.Sort( ( x, y ) =>
		{
			int xx = ( int )NHIndicator.Instance.GetNpcIndicator( x.GameObjectName );
			int yy = ( int )NHIndicator.Instance.GetNpcIndicator( y.GameObjectName );
			if ( xx > yy )
			{
				return 1;
			}
			else if ( xx < yy )
			{
				return -1;
			}
			else
			{
				return 0;
			}
		} );
			
		NHGUIItem_QuestNpcList item = null;
		// The loop runs to the larger of the two counts. Items are created when there are more
		// NPCs than items, and surplus items are hidden when there are fewer. For example, 3 items
		// and 5 NPCs creates items 3 and 4; 5 items and 2 NPCs hides items 2 to 4. Active items
		// always come first, with item i showing npcList[i].
		for ( int i = 0, max = Mathf.Max( npcList.Count, loadedNpcIcon.Count ); i < max; i++ )
		{			
			if ( loadedNpcIcon.Count <= i )
			{				
				item = NGUITools.AddChild( uiGridIdentified.gameObject, uiGoPrefab ).GetComponent<NHGUIItem_QuestNpcList>();
				loadedNpcIcon.Add( item );
			}
			else
			{
				item = loadedNpcIcon[i];
			}
			
			if ( npcList.Count > i )
			{
				item.SetQuestInfo( npcList[i], OnClickFunc );

				item.name = npcList[i].GameObjectName;
				item.cachedGameObject.SetActive( true );				
			}
			else
			{
				item.cachedGameObject.SetActive( false );
			}
		}

		// Stopping by name first means only the latest refresh's coroutine does the centering.
		StopCoroutine( "OnCenterReflashCR" );
		StartCoroutine( "OnCenterReflashCR", npcList.Count );
	}

	private System.Collections.IEnumerator OnCenterReflashCR( int count )
	{
		// Waits one frame so the children added and activated above are present when the grid
		// repositions.
		yield return null;

		uiGridIdentified.Reposition();
		uiScvIdentified.ResetPosition();
		float total = count <= viewItemCount ? count : viewItemCount;

		// Example: 3 NPCs gives total 3 and floor(1.5) = 1, the second item. 8 NPCs caps total at
		// 5 and gives index 2. 0 NPCs gives index 0.
		int center = Mathf.FloorToInt( total / centetItemIndex );
		uiCenterOn.CenterOn( loadedNpcIcon[center].transform );
	}

	private void OnClickFunc( DataQuestTownNPC npc )
	{
		if ( questMgr == null )	questMgr = gameObject.GetComponentInParent<NHWindow_Quest>();		
		
		questMgr.OnGoTownNpc( npc );
	}

	/// <summary>
	/// 네비게이션 이동
	/// </summary>
	private void NaviLeftMove( bool bLeft )
	{
		NHGUIItem_QuestNpcList moveItem = null;

		NHGUIItem_QuestNpcList currCenter = uiCenterOn.centeredObject.GetComponent<NHGUIItem_QuestNpcList>();
		// Finds the centered item among active items by matching NpcObjectName.
		int index = loadedNpcIcon.FindIndex( x => x.cachedGameObject.activeSelf && x.NpcObjectName == currCenter.NpcObjectName );
		
		if ( bLeft == true )
		{			
			if ( index - 1 == -1 )
				return;
			else
				moveItem = loadedNpcIcon[index - 1];
		}		
		else
		{						
			if ( index + 1 == loadedNpcIcon.Count )
				return;
			else
				moveItem = loadedNpcIcon[index + 1];
		}

		// Hidden items all follow the active ones, so moving right stops at the last visible NPC.
		if ( !moveItem.cachedGameObject.activeSelf )
			return;

		uiCenterOn.CenterOn( moveItem.cachedGameObject.transform );
	}
}
