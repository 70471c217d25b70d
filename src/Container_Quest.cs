/*
 * Runs the town quest screen: on entering, it hides town UI, anchors its widgets to the UI root,
 * wires the NPC arrows and the two tab toggles, and plays its child tweens; on exiting, it
 * restores that UI and releases textures and atlas bundles. The active tab picks whether the
 * main-quest or the sub-quest panel shows, and each refresh first rebuilds the pooled NPC icon row
 * from MyQuestMgr's quest actors. Clicking an NPC with a pending quest enters move mode through
 * MoveState, which calls back MoveClearFunc using the index stored by that click. Two shared
 * cursors track the scrolled NPC index and the selected one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Container_Quest : UIStateActor
{
	public UIWidget[] NotMoveWidgets = null;

    public UIToggle[] TapToggles = null;
	public Animation[] TapToggleAnims = null;

	public InQuestMain MainQuest = null;
	public InQuestSubList SubQuest = null;

	public UIWidget DecoAnim = null;

	public UIScrollView NPCScrollView = null;
	public UIGrid NPCGrid = null;

	public UIButton NPCLeftBtn = null;
	public UIButton NPCRightBtn = null;

	private List<InQuestNpcItem> m_Items = new List<InQuestNpcItem>();
	public InQuestTownItem TownItem = null;

	public GameObject NpcItemObject = null;

	/// <summary>
	/// Scroll cursor into m_Items, moved by the arrow buttons and set by item clicks; Init starts
	/// it at 2 when there are more than 5 quest actors.
	/// </summary>
	private int m_nNPCMoveID = 0;					// NPC Move ID
	/// <summary>
	/// Index of the NPC chosen for move mode; -1 means none.
	/// </summary>
	private int m_nNPCSelectID = -1;				// NPC Select ID
	
	public InQuestMoveState MoveState = null;

	public UIWidget m_Bottom = null;
	public UIWidget m_CloseBtnWidget = null;

	public UIWidget[] m_Widgets = null;
	private ScenarioActor[] m_scenarioActor = null;
	public ScenarioActor[] ScenarioNPCs
	{
		get { return m_scenarioActor; }
	}

	public UISprite m_bgSprite = null;
	private UIWidget m_widget = null;

	/// <summary>
	/// Init must run before the close path is registered, because it wires the toggles and builds
	/// the NPC row that the screen shows.
	/// </summary>
	public override void EnterState( eUIState key, object arg1 = null, object arg2 = null )
	{
		base.EnterState(key, arg1, arg2);
		Init();

		NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.BtnStore.gameObject, false);

		UIStateMachine.StaticUIMachine.AddPath(this.gameObject, CloseFunc);
		Actor.ControlActor.ChangeState(eActorStateID.UIMode);
	}

	public override void ExitState()
	{
		// Undoes EnterState: unregisters the close path and brings back the town buttons and
		// credit display hidden on entry.
		UIStateMachine.StaticUIMachine.RemovePath( this.gameObject );

		UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);
		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();
		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownEnable(true);
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.BtnStore.gameObject, true);
		UIStateMachine.StaticUIMachine.TownUI.CommonCredit.gameObject.SetActive(true);

		if (MoveState.gameObject.activeSelf)
		{
			NGUITools.SetActive(MoveState.gameObject, false);
		}

		// Restores the widgets MoveFunc hid, so a move started here cannot leave them hidden after
		// the screen closes.
		MoveClear();
		UpdateFunc();

		// QuestActor.cs에서 SetQuestInfo에서 Get한 Texture 메모리해제
		MainQuest.DelIllMaskMat();
		for (byte i = 0; i < m_Items.Count; i++)
		{
			m_Items[i].DelIllMaskMat();
		}

		base.ExitState(); 

		// Assetbundle Free는 가장 어래로 보낸다
		SingletonDontD<UIDataMgr>.Instance.ItemAtlasBundleFree();
		SingletonDontD<UIDataMgr>.Instance.QuestAtlasBundleFree();
		SingletonDontD<UIDataMgr>.Instance.CostumeAtlasBundleFree();
		SingletonDontD<UIDataMgr>.Instance.LimitStoreAtlasBundleFree();
		SingletonDontD<UIDataMgr>.Instance.NPCAllTextureBundleFree();
	}

	public override void UpdateState()
	{
	}

	/// <summary>
	/// The root null check guards only the anchoring and town UI changes; button, toggle and tween
	/// setup run either way.
	/// </summary>
	private void Init()
	{
		if (UIStateMachine.StaticUIMachine != null)
		{
			UIStateMachine.StaticUIMachine.ContainerIngBack( false , 0.1f);
			
			this.gameObject.GetComponent<UIWidget>().SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
			
			UIStateMachine.StaticUIMachine.TownUI.CommonCredit.gameObject.SetActive(false);
            UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownEnable(false);

			m_Bottom.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
			m_CloseBtnWidget.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
			for ( byte i = 0 ; i < m_Widgets.Length ; ++i )
			{
				m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
			}
		}

		EventDelegate.Set(NPCLeftBtn.onClick, LeftMove);
		EventDelegate.Set(NPCRightBtn.onClick, RightMove);

        // 시나리오 액터들 캐싱
        if (m_scenarioActor == null)
        {
            // Searched once and cached, since FindObjectsOfType scans the whole scene.
            m_scenarioActor = UnityEngine.Object.FindObjectsOfType<ScenarioActor>();
        }

		for (byte i = 0; i < TapToggles.Length; i++)
		{
			// Every toggle's onChange points at Category_QuestType, so a tab switch refreshes the
			// panels.
			TapToggles[i].startsActive = false;
            EventDelegate.Set(TapToggles[i].onChange, Category_QuestType);
		}
        
		TapToggles[0].value = true;
		// Called directly as well, so the first tab's panel fills even if setting the value raises
		// no change.
		Category_QuestType();

		NGUITools.SetActive(DecoAnim.gameObject, false);
		Invoke("DecoAnimEnable", 0.5f);

		if (MyQuestMgr.Instance.m_QuestActors.Count > 5)
		{
			m_nNPCMoveID = 2;
		}

		TweenEnable();
		TweenPlay();
	}

	private void DecoAnimEnable()
	{
		NGUITools.SetActive(DecoAnim.gameObject, true);
	}

	public void UpdateFunc()
	{
		Category_QuestType();
	}

    /// <summary>
    /// Hides both panels, rebuilds the NPC row, then shows and fills only the panel whose toggle is
    /// on; if neither is on, both stay hidden.
    /// </summary>
    private void Category_QuestType()
	{
		NGUITools.SetActive(MainQuest.gameObject, false);
		NGUITools.SetActive(SubQuest.gameObject, false);

		SetNPCState();

		if (TapToggles[0].value == true)
		{
			NGUITools.SetActive(MainQuest.gameObject, true);
			TapToggleAnims[0].PlayQueued(TapToggleAnims[0].clip.name, QueueMode.PlayNow);
			MainQuest.SetQuestInfo();
		}
        else if (TapToggles[1].value == true)
        {
			NGUITools.SetActive(SubQuest.gameObject, true);
			TapToggleAnims[1].PlayQueued(TapToggleAnims[1].clip.name, QueueMode.PlayNow);
			SubQuest.SetSubQuestInfo();
		}
	}

	private void SetNPCState()
	{
		// The call with no name rebuilds and resets every pooled item; the loop below then finds
		// each actor's item by name.
		GetNPC_InIt();

		List<QuestActor> QuestActorList = MyQuestMgr.Instance.m_QuestActors.Values.ToList();
		for (byte i = 0; i < QuestActorList.Count; i++)
		{
			QuestActor QuestActor = QuestActorList[i];
			InQuestNpcItem NPCItem = GetNPC_InIt(QuestActor.m_Actor.name);
			// Default click just moves the cursor; the four pending states below replace it with
			// NPCItemClick, which starts move mode.
			NPCItem.clickFunc = ItemClick;

			switch (QuestActor.m_QState)
			{
			case QuestActor.eQUEST_STATE.RECEIVE:
				NPCItem.SetMainQuest(InQuestNpcItem.eRECV_STATE.NEW, null);
				NPCItem.clickFunc = NPCItemClick;
				continue;

			case QuestActor.eQUEST_STATE.REWARD:
				NPCItem.SetMainQuest(InQuestNpcItem.eRECV_STATE.COMPLETE, null);
				NPCItem.clickFunc = NPCItemClick;
				continue;

			case QuestActor.eQUEST_STATE.SUB_RECEIVE:
				NPCItem.SetSubQuest(InQuestNpcItem.eRECV_STATE.NEW, null);
				NPCItem.clickFunc = NPCItemClick;
				continue;

			case QuestActor.eQUEST_STATE.SUB_REWARD:
				NPCItem.SetSubQuest(InQuestNpcItem.eRECV_STATE.COMPLETE, null);
				NPCItem.clickFunc = NPCItemClick;
				continue;
			}
		}

	}

	/// <summary>
	/// Grows the pool to count by adding grid children, then hides every pooled item; GetNPC_InIt
	/// activates the first count afterwards. With 6 pooled and count 4, items 0 to 5 all end up
	/// hidden, 4 and 5 stay so.
	/// </summary>
	private void CreateItem(int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (m_Items.Count <= i)
			{
				GameObject ItemObj = NGUITools.AddChild(NPCGrid.gameObject, NpcItemObject);
				InQuestNpcItem Item = ItemObj.GetComponent<InQuestNpcItem>();
				m_Items.Add(Item);
			}
			NGUITools.SetActive(m_Items[i].gameObject, false);
		}

		if (m_Items.Count >= count)
		{
			for (int i = count; i < m_Items.Count; i++)
			{
				NGUITools.SetActive(m_Items[i].gameObject, false);
			}
		}
		NGUITools.SetActive(TownItem.gameObject, false);
		NPCGrid.Reposition();
		NPCScrollView.ResetPosition();
	}

	/// <summary>
	/// Substring match on the stored NPC name, so the first item whose name contains npcName wins.
	/// </summary>
	public InQuestNpcItem GetNPCIcon(string npcName)
	{
		for (byte i = 0; i < m_Items.Count; i++)
		{
			if (m_Items[i].m_npcName.Contains(npcName))
			{
				return m_Items[i];
			}
		}
		return null;
	}

	private InQuestNpcItem GetNPC_InIt(string npcName = "")
	{
		// Empty name means rebuild: items are refilled in descending order of the integer quest
		// state value and nothing is returned.
		if (string.IsNullOrEmpty(npcName))
		{
			List<QuestActor> QuestActorList = MyQuestMgr.Instance.m_QuestActors.Values.ToList();
			// The negated comparison reverses the order, so actors with a larger state value come
			// first.
			QuestActorList.Sort((x, y) => -((int)x.m_QState).CompareTo((int)y.m_QState));
			int nCount = QuestActorList.Count;
			this.CreateItem(nCount);

			// Walks only as many items as there are quest actors, so surplus pooled items stay
			// hidden.
			for (byte i = 0; i < nCount; i++)
			{
				NGUITools.SetActive(m_Items[i].gameObject, true);
				m_Items[i].SetInitNPC(QuestActorList[i].m_Actor);
				m_Items[i].clickFunc = null;
				// idx is the position in m_Items, which the click handlers use to index back into
				// the list.
				m_Items[i].idx = i;
			}

			if (MyQuestMgr.Instance.m_bChangeTownCheck)
			{
				TownItem.SetChangeTownItem();
				NPCGrid.Reposition();
				NPCScrollView.ResetPosition();
			}

			return null;
		}
		else
		{
			for (byte i = 0; i < m_Items.Count; i++)
			{
				// Same substring lookup as GetNPCIcon; if nothing matches, the grid is relaid out
				// and null is returned.
				if (m_Items[i].m_npcName.Contains(npcName))
				{
					return m_Items[i];
				}
			}
		}

		NPCGrid.Reposition();
		NPCScrollView.ResetPosition();
		return null;
	}

	/// <summary>
	/// Waits two frames before relaying out the grid and resetting the scroll view.
	/// </summary>
	private IEnumerator NpcItemReposition()
	{
		yield return null;

		yield return null;
		NPCGrid.Reposition();
		NPCScrollView.ResetPosition();
	}

	private void ItemClick(int idx)
	{
		m_nNPCMoveID = idx;
	}

	private void NPCItemClick(int idx)
	{
		// Items with no scenario actor ignore the click and leave the cursors unchanged.
		ScenarioActor actor = m_Items[idx].scenarioActor;
		if ( null == actor)
		{
			return;
		}
		
		// UI Setting
		m_nNPCSelectID = idx;

		// Map Ui Move Setting
		m_nNPCMoveID = idx;

		// 이동 모드 상태로 변경
		MoveFunc();

		// State State Set
		MoveState.clearFunc = MoveClearFunc;
		MoveState.clickFunc = null;
		MoveState.SetMoveState(actor.name, actor.transform);
		NGUITools.SetActive(m_bgSprite.gameObject, false);
	}

	private void NPCSorting()
	{                                          
	}

	/// <summary>
	/// Uses the index stored by NPCItemClick, so it only works after a click has set
	/// m_nNPCSelectID.
	/// </summary>
	private void MoveClearFunc()
	{
		InQuestNpcItem Item = m_Items[m_nNPCSelectID];
		MyQuestMgr.Instance.CheckNpc(Item.scenarioActor.name);
	}

	private void MoveCancelFunc()
	{
		m_nNPCSelectID = -1;
		MoveState.clearFunc = null;
		MoveState.clickFunc = null;
		NGUITools.SetActive(m_bgSprite.gameObject, true);
	}

	private void LeftMove()
	{
		if (m_nNPCMoveID == 2 || m_nNPCMoveID <= 0)
		{
			return;
		}
		// Decrements before indexing; the cursor stops at 2 or at 0 so it never goes negative.
		m_nNPCMoveID--;
		m_Items[m_nNPCMoveID].moveFunc();
	}

	private void RightMove()
	{
		// Stops once the cursor reaches Count - 3; with 8 items the cursor can reach 5 at most.
		if (m_Items.Count - 3 <= m_nNPCMoveID)
		{
			return;
		}
		m_nNPCMoveID++;
		m_Items[m_nNPCMoveID].moveFunc();
	}

	private UITweener[] m_tweener = null;
	/// <summary>
	/// Tweeners are looked up once and shared with TweenPlay; resetting here lets each entry replay
	/// them from the start.
	/// </summary>
	private void TweenEnable()
	{
		if ( null == m_tweener)
			m_tweener = this.GetComponentsInChildren<UITweener>();

		for ( byte i = 0 ; i < m_tweener.Length ; ++i )
		{
			m_tweener[i].ResetToBeginning();
		}
	}

	private void TweenPlay()
	{
		if ( null == m_tweener)
            m_tweener = this.GetComponentsInChildren<UITweener>();

		for ( byte i = 0 ; i < m_tweener.Length ; ++i )
		{
			m_tweener[i].PlayForward();
		}

		NPCGrid.Reposition();
		NPCScrollView.ResetPosition();
	}

	/// <summary>
	/// Enters move mode by hiding every widget in NotMoveWidgets; MoveClear shows them again.
	/// </summary>
	public void MoveFunc()
	{
		UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);
		for (byte i = 0; i < NotMoveWidgets.Length; i++)
		{
			NGUITools.SetActive(NotMoveWidgets[i].gameObject, false);
		}
	}

	public void MoveClear()
	{
		for (byte i = 0; i < NotMoveWidgets.Length; i++)
		{
			NGUITools.SetActive(NotMoveWidgets[i].gameObject, true);
		}
		NGUITools.SetActive(m_bgSprite.gameObject, true);
	}

	private void MoveCancel()
	{
	}

	public void SubQuestOpen()
	{
	}

	public void SubQuestDetailInfo(int QuestID)
	{
	}

	public void CloseFunc()
    {
        // Closing re-applies the town UI's current menu state rather than calling ExitState
        // directly.
        UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState);
    }

	/// <summary>
	/// Waits one frame, then switches the menu state and hides the loading screen.
	/// </summary>
	private IEnumerator AsyncClose()
	{
		yield return null;

		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState);
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);
	}
}
