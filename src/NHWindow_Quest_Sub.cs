/*
 * Lists the player's sub quests that have not been rewarded yet, refreshed on every enable. List
 * items are pooled: new ones are created from the prefab when needed, and surplus ones are hidden.
 * An empty-state label shows when no such quest remains.
 */
using UnityEngine;
using System.Collections.Generic;

using ZenriMex;

/// <summary>
/// 보조 과제
/// </summary>
public class NHWindow_Quest_Sub : MonoBehaviour
{
    public UIScrollView	uiScvIdentified;
    public UIGrid		uiGridIdentified;
    public GameObject	uiGoPrefab;

    public UILabel uiLabEmptySubQuest;
    
	// 로딩 된 체크 저장용
    private List<NHGUIItem_SubQuestList> loadedSubQuestIcon = new List<NHGUIItem_SubQuestList>();
	
	void Awake()
	{
	}

	void OnEnable()
	{
		QuestInfo();
	}
	
	void OnDisable()
	{
	}

	void QuestInfo()
	{
		QuestMgr questMgr = ArdorServer.MyUser.questMgr;
		List<SubQuest> subQuests = questMgr.SubQuests;		
		// Rewarded sub quests are left out of the list.
		List<SubQuest> subList = subQuests.FindAll( x => x.isRewarded == false );

		// The empty label is shown only when the filtered list has no entries.
		uiLabEmptySubQuest.cachedGameObject.SetActive( ! ( 1 <= subList.Count ) );

		NHGUIItem_SubQuestList item = null;
		for ( int i = 0, max = subList.Count; i < max; i++ )
		{
			if ( loadedSubQuestIcon.Count <= i )
			{				
				item = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoPrefab ).GetComponent<NHGUIItem_SubQuestList>();
				loadedSubQuestIcon.Add( item );
			}

			item = loadedSubQuestIcon[i];
			item.cachedGameObject.SetActive( true );
			item.SubQuestInfo( subList[i] );
			item.ReflashState();
		}

		// Pooled items beyond the current count are hidden. For example, 4 pooled items and 2
		// quests hides items 2 and 3.
		for ( int i = subList.Count, max = loadedSubQuestIcon.Count; i < max; i++ )
		{
			loadedSubQuestIcon[i].cachedGameObject.SetActive( false );
		}
		
		uiGridIdentified.Reposition();
	}
    
}
