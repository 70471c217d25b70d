/*
 * Makes one town landmark on the scrolling world map tappable, with a confirmation popup before
 * moving. OnPress and Update together tell a tap from a drag: a press that sees scroll momentum
 * does not count as a click on release. Confirming either returns to the town's main menu or asks
 * the server to open the town scene. SetTownEnter shows or hides the landmark and its alert
 * markers from the main-quest state, and may set the map's centred town.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using ZenriMex;
using ProtoData;



public class InWorldTownEnter : MonoBehaviour
{
	/// <summary>
	/// Found through the top of the UI state stack when not assigned.
	/// </summary>
	public Container_InWorld m_WordlMgr;

	public byte TownID;
	public string SceneName;
	/// <summary>
	/// Alert markers: index 0 marks where the next quest opens, index 1 marks where the current
	/// quest ends.
	/// </summary>
	public GameObject[] Alram;
	public GameObject OpenFx;

	private UIScrollView scrollView;
	private bool bDown;
	private bool bScroll;

	public Animation m_Anim;
	public string m_AnimArrow	= "WorldMapArrow";
	public string m_AnimFirst	= "worldmap_LandMarkAni";

    #region MonoBehaviour

	void Start()
	{
		scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
	}
	
	void Update()
	{
		if( bDown )
		{
			if (scrollView == null)
			{
				scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
			}

			// Any momentum while the finger is down marks the press as a drag, so the release that
			// follows is ignored.
			if ( scrollView.currentMomentum != Vector3.zero )
			{
				bScroll = true;
			}
		}
	}
	

	void OnPress(bool isDown)
	{
		if( isDown )
		{
			bDown = true;
			return;
		}
		
		if( !isDown )
		{
			bDown = false;

			if (bScroll)
			{
				bScroll = false;
				return;
			}
			
			OnClickFunc();
		}
	}
	#endregion
	
	private CommonPopUp.PopupSet _popup = new CommonPopUp.PopupSet();
	private StringBuilder m_txt = new StringBuilder();
	
	private void OnClickFunc()
	{
		_popup.NullSet();
		_popup.TitleText = LocalizeArdor.GetUIString("TOWN_MOVE_TITLE", "UI_ST");
		_popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
		_popup.RightText = LocalizeArdor.GetUIString("BUTTON_MOVE", "UI_ST");
		_popup.RightFunc = MoveTownFunc;
		
		// Clears the reused builder. Town IDs 1 to 4 have names; any other ID gives an empty name
		// in the message.
		m_txt.Remove(0, m_txt.Length);
		string tx = string.Empty;
		
		switch ( TownID )
		{
		case 1:
			tx = LocalizeArdor.GetUIString("WORLDMAP_WINDTOWN", "UI_ST");
			break;
		case 2:
			tx = LocalizeArdor.GetUIString("WORLDMAP_LIGHTTOWN", "UI_ST");
			break;
		case 3:
			tx = LocalizeArdor.GetUIString("WORLDMAP_FIRETOWN", "UI_ST");
			break;
		case 4:
			tx = LocalizeArdor.GetUIString("WORLDMAP_DARKTOWN", "UI_ST");
			break;
		}
		
		m_txt.AppendFormat(
			LocalizeArdor.GetUIString("TOWN_MOVE_INFO_RQ", "UI_ST")
			, tx
			);
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(_popup, m_txt.ToString().Replace("\\n", "\n"));
	}

	/// <summary>
	/// Does nothing without a scene name. If this is the town the quest manager already has as
	/// current, only the menu changes; otherwise the town is recorded and the server is asked to
	/// open the scene. m_bChangeTown is raised only when the stored town number really differs.
	/// </summary>
	private void MoveTownFunc()
	{
		if( !string.IsNullOrEmpty(SceneName) )
		{
			if( TownID == MyQuestMgr.Instance.m_NowTownID )
			{
				UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Main, null, null);
			}
			else
			{
				if ( GlobalData.Instance.m_NowTownNo != TownID )
				{	
					GlobalData.Instance.m_bChangeTown = true;
				}
				GlobalData.Instance.m_NowTownNo	= TownID;
				ZenriMex.ArdorServerCaller.Instance.C2S_OpenSoloTown( SceneName );
				NGUITools.SetActive( UIStateMachine.StaticUIMachine.Loading.gameObject , true );
			}
		}
	}

	/// <summary>
	/// Hides the landmark first and shows it again only when the quest state allows. With a reward
	/// pending, a town numbered above the next quest's opening town stays hidden: for example, town
	/// 3 stays hidden when the next quest opens town 2. With the quest complete and a next quest
	/// present, towns beyond its end town stay hidden. In any other state the landmark stays
	/// hidden.
	/// </summary>
	public void SetTownEnter()
	{   
		for (byte i = 0; i < Alram.Length; i++)
		{
			NGUITools.SetActive(Alram[i], false);
		}

		NGUITools.SetActive( OpenFx, false );

		if( m_Anim == null )
		{
			m_Anim = gameObject.GetComponent<Animation>();
		}
		
		if ( m_WordlMgr == null)
		{
			m_WordlMgr = UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
		}

		int questID = MyQuestMgr.Instance.MainQusetIDInUI;
		var actInfo	= QuestProto.GetInfo(questID);
		
		NGUITools.SetActive(this.gameObject, false );

		// On Easy, a finished last main quest centres the map on index 3. A matching alert in
		// MainQuestCheck, which runs later, can override this.
		if( actInfo.m_NextQuestID == 0 && MyQuestMgr.Instance.isComplete
		    && cPersistData.Instance.m_SingleActLv == eGameDifficultyType.Easy )
		{
			m_WordlMgr.m_nCenterTownID = 3;
		}

		if( MyQuestMgr.Instance.isReward )
		{
			if( actInfo.m_NextQuestID != 0 )
			{
				var actNextInfo	= QuestProto.GetInfo(actInfo.m_NextQuestID);
				
				if( actNextInfo.m_OpenTownNo < TownID )
				{
					return;
				}	
			}

			NGUITools.SetActive(this.gameObject, true );
			MainQuestCheck();
		}
		else if( MyQuestMgr.Instance.isComplete )
		{
			if( actInfo.m_NextQuestID != 0 && actInfo.m_EndTownNo < TownID)
			{
				return;
			}

			NGUITools.SetActive(this.gameObject, true );
			MainQuestCheck();
		}
		else
		{
			MainQuestCheck();
		}
	}

	public void SetFirstTown()
	{
		if( m_Anim == null )
		{
			m_Anim = gameObject.GetComponent<Animation>();
		}
		
		if ( m_WordlMgr == null)
		{
			m_WordlMgr = UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
		}

		m_Anim.PlayQueued( m_AnimFirst , QueueMode.PlayNow );
		
		NGUITools.SetActive( OpenFx, true );
	}

	private void SubQuestCheck()
	{
	}
	/// <summary>
	/// Centres the map on TownID - 1, because the centre index is zero-based: town 2 gives index 1.
	/// A quest ID of 0 means there is no quest to point at, and then nothing is marked.
	/// </summary>
	private void MainQuestCheck()
	{
		if( MyQuestMgr.Instance.isReward )
		{
			int nextQuestNo = ZenriMexMgr.MyUser.questMgr.CurScenarioQuest.nextQuestID;
			if( nextQuestNo == 0) return;

			var actInfo	= QuestProto.GetInfo(nextQuestNo);
			if( actInfo.m_OpenTownNo == TownID)
			{
				NGUITools.SetActive( Alram[0] , true );
				m_WordlMgr.m_nCenterTownID = TownID-1;
			}

		}
		else if( MyQuestMgr.Instance.isComplete )
		{
			int questNo = ZenriMexMgr.MyUser.questMgr.CurScenarioQuest.questID;
			if( questNo == 0) return;

			var actInfo	= QuestProto.GetInfo(questNo);
			if( actInfo.m_EndTownNo == TownID)
			{
				NGUITools.SetActive( Alram[1], true );
				m_WordlMgr.m_nCenterTownID = TownID-1;
			}
		}
	}
}
