/*
 * Runs the party screen for co-op modes: the local player's own slot, invite slots that mirror
 * ZenriMexMgr.MyTeam, a member count and the button that asks the server to create the game. One
 * ShowWindow overload takes a table ID and sub-index that GetStageID resolves through data tables,
 * while the other takes a stage ID directly. Both fill the own slot, refresh, and register
 * ReflashState on NHGlobalEvent until OnDisable removes it. The S2C methods swap loading and timer
 * popups as the server reports matching and AI-fill steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenriMex;

public class NHPopup_PartyInvite : NHGUIPopup<NHPopup_PartyInvite>
{
	#region Member Values 		///////////////////////////////////////////////////////////////
	public UIButton				uiBtnClose;

	public NHUI_PartyInviteSlot m_Me;
	public NHUI_PartyInviteSlot[]	 m_Parties;

	public UIButton				uiBtnPlay;
	public UILabel				uiLblPartyCount;

	public UIButton				uiBtnChat;
	public UILabel				uiLabQuickChat;

	int tableID				= 0;
	int subIndex			= 0;
	bool quickStart			= false;
	eGameOpenType gameOpenType;
	bool isOwner			= false;
	int	stageID				= 0;

	#endregion

	#region System
	public NHUI_PartyInviteSlot[] Parties
	{
		get { return m_Parties; }
	}

	protected override void Awake()
	{
		base.Awake();

		if (uiBtnClose != null)
		{
			EventDelegate.Add(uiBtnClose.onClick, OnClickCancel);
		}
		if (uiBtnPlay != null)
		{
			EventDelegate.Add(uiBtnPlay.onClick, OnMultiPlay);
		}
		if(uiBtnChat != null)
		{
			EventDelegate.Set(uiBtnChat.onClick, delegate()
			{
				NHGUIPopup<NHPopup_Chat>.Show();
			});
		}
		if(uiLabQuickChat != null)
		{
			uiLabQuickChat.text = string.Empty;
		}
	}

	/// <summary>
	/// Clearing stageID here makes GetStageID resolve the stage from tableID and subIndex, since a
	/// nonzero stageID always wins there.
	/// </summary>
	void ShowWindow(eGameOpenType eOpenType, bool isQuickStart, int tableID, int subIndex)
	{
		gameOpenType= eOpenType;
		quickStart	= isQuickStart;
		this.tableID= tableID;
		this.subIndex = subIndex;
		this.stageID = 0;

		// me
		Character mainCharacter = NHUIHelper.curMainChar;
		m_Me.SetOnSlot(ArdorServer.MyUser.Name, mainCharacter.KindID, mainCharacter.costumeID);

		// Quick start disables the play button and sends the create request at once, before the
		// slots are refreshed.
		if(quickStart)
		{
			uiBtnPlay.isEnabled = false;
			OnMultiPlay();
		}

		ReflashState();

		NHGlobalEvent.Add(ReflashState);
	}

	void ShowWindow(eGameOpenType eOpenType, int stageID)
	{
		// me
		Character mainCharacter = NHUIHelper.curMainChar;
		m_Me.SetOnSlot(ArdorServer.MyUser.Name, mainCharacter.KindID, mainCharacter.costumeID);

		gameOpenType = eOpenType;
		this.stageID = stageID;
		quickStart = false;

		ReflashState();

		NHGlobalEvent.Add(ReflashState);
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	#endregion

	#region Click Event
	/// <summary>
	/// Leaving the team is requested only while in one, and pending invite requests are cleared
	/// either way before the popup closes.
	/// </summary>
	public void OnClickCancel()
	{
		if (ZenriMexMgr.MyTeam != null)
		{
			ArdorServerCaller.Instance.C2S_LeaveTeam();
		}

		cInviteManager.Instance.InviteReqClear();
		base.OnCancel();
	}
	#endregion

	#region Reflash
	/// <summary>
	/// Every slot gets the mode, the stage ID and a camera position of index + 1. Slots at or above
	/// InviteMaxUser are locked. In quick start the rest show blank occupied slots, and the team
	/// mapping below is skipped.
	/// </summary>
	void ReflashState(bool _onlyBody=true)
	{
		int inviteMaxUser = InviteMaxUser();
		Team currentTeam = ZenriMexMgr.MyTeam;
		for (int i = 0, max = m_Parties.Length; i < max; ++i)
		{
			m_Parties[i].SetSlotInfo(gameOpenType, GetStageID());
			m_Parties[i].SetCamPos(1 + i);
			
			// 최대 인원보다 초과할 경우 리턴
			if (i >= inviteMaxUser)
			{
				m_Parties[i].SetLockSlot();
				continue;
			}
			
			// 랜덤게임 할 경우 리턴
			if (quickStart)
			{
				m_Parties[i].SetOnSlot(string.Empty);
				continue;				
			}
		}

		// 몇명 참여인지 세팅
		// Team keeps four fixed slots (null: empty), so only the members are counted.
		int partyCount = currentTeam != null ? currentTeam.teamUserList.FindAll(x => x != null).Count : 1;
		// The maximum adds one for the local player: a boss game allows 3 invites, so two members
		// give the arguments 2 and 4. With no team the count is 1.
		uiLblPartyCount.text = string.Format(TextLoader.Get(eCommon.PARTY_CURRENTUSER), partyCount, inviteMaxUser + 1);

		// 팀에 속했는지 체크
		if (quickStart) return;
		
		if (currentTeam != null)
		{
			uiBtnPlay.isEnabled = currentTeam.isOwner;
			
			// slot 0은 내꺼 확정
			for(int i=0, max = currentTeam.teamUserList.Count; i<max; ++i)
			{
				TeamUserInfo teamUserInfo = currentTeam.teamUserList[i];

				// 유저가 나일경우 (또는 빈 슬롯) 스킵
				if(teamUserInfo == null || teamUserInfo.userName.Equals(ArdorServer.MyUser.Name))
					continue;

				// Members keep their UI slot across refreshes. A member whose slot number is
				// already held by one of the first InviteMaxUser slots stays there; otherwise it
				// takes the first slot whose SlotNo is -1. Null entries and the local user's own
				// entry are skipped.
				bool isNotFound = false;
				for(int j=0; j<inviteMaxUser; ++j)
				{
					int partySlotNum = m_Parties[j].SlotNo;
					if(partySlotNum != -1 && partySlotNum == teamUserInfo.slotNum)
					{
						isNotFound = true;
						break;
					}
				}
				
				if(!isNotFound)
				{
					for(int j=0; j<inviteMaxUser; ++j)
					{
						if(m_Parties[j].SlotNo == -1)
						{
							m_Parties[j].SlotNo = teamUserInfo.slotNum;
							break;
						}
					}
				}
			}

			// Each active slot then redraws itself, and a slot whose number matches no member
			// resets to -1 there.
			for(int i=0; i<inviteMaxUser; ++i)
				m_Parties[i].Reflash();
		}
		else
		{
			uiBtnPlay.isEnabled = true;
			for (int i = 0, max = m_Parties.Length; i < max; ++i)
			{
				if (i < inviteMaxUser)
				{
					m_Parties[i].Reflash();
				}
			}
		}
	}
	#endregion

	#region Util
	private bool IsBossGame()
	{
		if (gameOpenType == ZenriMex.eGameOpenType.BossGame ||
			gameOpenType == ZenriMex.eGameOpenType.GuerillaBoss)
		{
			return true;
		}

		return false;
	}

	private bool IsDungeonGame()
	{
		if (gameOpenType == ZenriMex.eGameOpenType.Week ||
			gameOpenType == ZenriMex.eGameOpenType.GuerillaMulti)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Counts invite slots only, excluding the local player: 3 for the two boss modes and 2 for
	/// every other mode.
	/// </summary>
	private int InviteMaxUser()
	{
		if(IsBossGame())
			return 3;
		else
			return 2;
	}

	/// <summary>
	/// An explicit stage ID wins. Otherwise week and boss games take DungeonIDs[subIndex] from
	/// co-op table row tableID, so subIndex 1 picks that row's second dungeon. Both guerrilla modes
	/// take the guerrilla row's ID. A missing row or any other mode yields 0.
	/// </summary>
	private int GetStageID()
	{
		if (stageID != 0)
			return stageID;

		int stageId = 0;
		switch(gameOpenType)
		{
		case ZenriMex.eGameOpenType.Week:
		case ZenriMex.eGameOpenType.BossGame:
			DataCoopDGOpenTime dgOpenTime = TableData<TableCoopDGOpenTime, DataCoopDGOpenTime>.Instance.Find(tableID);
			if (dgOpenTime != null)
			{
				stageId = dgOpenTime.DungeonIDs[subIndex];
			}
			break;
		case ZenriMex.eGameOpenType.GuerillaMulti:
		case ZenriMex.eGameOpenType.GuerillaBoss:
			DataGuerrillaStage stage = TableData<TableGuerrillaStage, DataGuerrillaStage>.Instance.Find(tableID);
			if(stage!= null)
			{
				stageId = stage.ID;
			}
			break;
		}
		return stageId;
	}
	#endregion

	#region Send Message
	/// <summary>
	/// Modes without a create request only log an error and send nothing.
	/// </summary>
	void OnMultiPlay()
	{
		switch(gameOpenType)
		{
		case ZenriMex.eGameOpenType.Week:
			SendCreateWeekGame();
			break;
		case ZenriMex.eGameOpenType.BossGame:
			SendCreateBossGame();
			break;
		case ZenriMex.eGameOpenType.GuerillaMulti:
			SendCreateGurrillaMulti();
			break;
		case ZenriMex.eGameOpenType.GuerillaBoss:
			SendCreateGurrillaBoss();
			break;
		default:
			NHDebug.ForceLog(NHDebug.LogType.Error, "check multi gameOpenType");
			break;
		}
	}

	public void S2C_FindMatching()
	{
		NHGUIPopup<NHPopup_PartyLoading>.Show(TextLoader.Get(eCommon.PARTY_MATCHING));
	}

	/// <summary>
	/// The loading popup is closed first; the owner then gets the AI timer popup and other members
	/// a waiting popup.
	/// </summary>
	public void S2C_AddAIReq(bool isOwner)
	{
		NHMonoSingleton<NHGUIManager>.Instance.HideWindow("Popup_PartyLoading", null);

		if(isOwner)
		{
			NHGUIPopup<NHPopup_MultiAddAiTimer>.Show(TextLoader.Get(eCommon.BOT_SELECT), TextLoader.Get(eCommon.MATCHING_TITLE), 5);
		}
		else
		{
			NHGUIPopup<NHPopup_PartyLoading>.Show(TextLoader.Get(eCommon.BOT_WAIT));
		}
	}

	public void S2C_AddAIReqResult()
	{
		NHMonoSingleton<NHGUIManager>.Instance.HideWindow("Popup_PartyLoading", null);

		// Only an Ok reply from the timer popup sends the player back to the normal town.
		NHGUIPopup<NHPopup_MultiAiReqTimer>.Show((PopupReply param) =>
		{
			if( param == PopupReply.Ok )
			{
				ArdorServerCaller.Instance.C2S_EnterTown(eTownType.Normal);
			}
		}, 
	    TextLoader.Get(eCommon.MATCHING_DESC), TextLoader.Get(eCommon.MATCHING_TITLE), 20, TextLoader.Get(eCommon.BUTTON_CANCEL));
	}

	/// <summary>
	/// Each create request is skipped when the stage ID resolves to 0, so an unknown table row
	/// sends nothing.
	/// </summary>
	void SendCreateWeekGame()
	{
		int stageId = GetStageID();

		if(stageId == 0)
		{
			return;
		}

		ArdorServerCaller.Instance.C2S_CreateWeekMulti(stageId);
	}

	void SendCreateBossGame()
	{
		int stageId = GetStageID();

		if(stageId == 0)
		{
			return;
		}

		ArdorServerCaller.Instance.C2S_CreateBossRaid(stageId);
	}

	void SendCreateGurrillaMulti()
	{
		int stageId = GetStageID();

		if(stageId == 0)
		{
			return;
		}

		ArdorServerCaller.Instance.C2S_CreateGuerrillaMulti(stageId);
	}

	void SendCreateGurrillaBoss()
	{
		int stageId = GetStageID();

		if(stageId == 0)
		{
			return;
		}

		ArdorServerCaller.Instance.C2S_CreateGuerrillaBoss(stageId);
	}
	#endregion
}
