/*
 * Runs a party-room popup for boss, multi and guerrilla dungeons. ShowWindow passes its type index
 * to a handler that Awake stores in deleCall. The setup handlers set m_eDungeon, lay out either
 * the boss slot array or the multi slot array, and fill in the title and the ticket or mana cost.
 * Later team, invite, cancel and join handlers read m_eDungeon to choose the slot array and the
 * server request parameters. m_exitFunc decides what closing does, and m_SlotNm remembers which
 * team position the local user holds so slot numbers can be swapped with position 0.
 */
using UnityEngine;
using System;
using System.Text;
using ZenriMex;

/// <summary>
/// Every handler stored in deleCall has the same (object, object, object) shape, so each one
/// unboxes its own arguments and needs the exact boxed types it casts to.
/// </summary>
public class InDungeonPartyRoom : GUIPopupWindow
{
	#region Structs

	/// <summary>
	/// ChatLabelFunc writes the latest town chat line into labeInfo.
	/// </summary>
	[Serializable]
	public struct ChatSet
	{
		public UILabel labeInfo;
		public UIButton Btn;
	}

	/// <summary>
	/// The local user's own panel. m_TopLeft and m_BottomRight bound the screen area where
	/// ViewCamChracterSet places the 3D character.
	/// </summary>
	[Serializable]
	public struct OnSlots
	{
		public GameObject m_Parent;
		public UILabel m_GuildTxt;
		public UILabel m_NameTxt;

		public Transform m_TopLeft;
		public Transform m_BottomRight;
	}

	/// <summary>
	/// Boss and GureillaBoss use m_Slots and MainSlot. Every other value uses m_MultiSlots and
	/// MainMultiSlot.
	/// </summary>
	public enum eDungeonState
	{
		None = 0,
		Boss,
		Multi,
		GureillaBoss,
		GureillaMulti
	}

	#endregion
	
	/// <summary>
	/// Shown for the boss states. MainMultiSlot is shown for the others, and Init hides both.
	/// </summary>
	public OnSlots MainSlot;
	public OnSlots MainMultiSlot;
	public InDungeonPartyInvite m_Invite;

	public UILabel m_TitleTxt;
	public UIButton m_CloseBtn;
	
	public UIButton m_DGGoBtn;
	public UISprite m_DGTicket;
	public UISprite m_DGMana;
	public UILabel m_DGValue;

	public UISprite m_UserTicket;
	public UISprite m_UserToken;
	public UILabel m_UserValue;

	public ChatSet TownChatSet;

	/// <summary>
	/// TeamInfo fills m_Slots[i - 1] from team position i, so the boss layout needs at least 3
	/// slots and the multi layout at least 2.
	/// </summary>
	public InDungeonPartySlot[] m_Slots;
	public InDungeonPartySlot[] m_MultiSlots;

	public UILabel m_BtnTxt;
	public UIButton m_BtnGo;

	/// <summary>
	/// Reused for titles and cleared with Remove(0, Length) before each new title is built.
	/// </summary>
	StringBuilder m_txt = new StringBuilder();

	Container_InWorld m_InWorld;

	UITweener[] m_tweener;

	public eDungeonState m_eDungeon;

	/// <summary>
	/// Team position of the local user found by TeamInfo. It is 0 when the user matches no position
	/// from 1 up.
	/// </summary>
	byte m_SlotNm;

	/// <summary>
	/// Both IDs stay -1 until a setup handler or JoinMemberSet assigns them.
	/// </summary>
	int m_nMultiID = -1;
	int m_nBossID = -1;
	/// <summary>
	/// Close action. null hides the window, CloseGuerillaFunc ends the guerrilla view, and
	/// LeaveTeam sends a leave request and keeps the window open.
	/// </summary>
	System.Action m_exitFunc;
	/// <summary>
	/// Unboxed from a setup argument and passed unchanged as the last argument of C2S_CreateGame.
	/// </summary>
	byte m_ToggleItem;

	/// <summary>
	/// If there is no state machine, this returns before registering handlers and before base.Awake
	/// runs.
	/// </summary>
	void Awake()
	{
		if (UIStateMachine.StaticUIMachine == null)
			return;
		
		// ShowWindow calls deleCall[type], so these entries route types 26 to 35 to the handlers
		// below.
		deleCall[26] = SetBossParty;
		deleCall[27] = SetMultiParty;
		deleCall[28] = SetGuerilaParty;

		deleCall[29] = OwnerSet;
		deleCall[30] = NotOwerSet;
		deleCall[31] = TeamInfo;
		deleCall[32] = InviteSlot;
		deleCall[33] = InviteWait;
		deleCall[34] = InviteCancel;	
		deleCall[35] = JoinMemberSet;	

		// Reparents the popup under the common popup root before the base setup runs.
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, transform);
		
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		
		EventDelegate.Set(m_DGGoBtn.onClick, DungeonGoFunc);
		
		EventDelegate.Set(m_CloseBtn.onClick, ExitFunc);

		// Gives each slot its own array index as m_ID, starting at 0.
		for (byte i = 0; i < m_Slots.Length; i++)
		{
			m_Slots[i].m_ID = i;
		}

		for (byte i = 0; i < m_MultiSlots.Length; i++)
		{
			m_MultiSlots[i].m_ID = i;
		}
	}

	/// <summary>
	/// The base window is shown with no arguments, and the dispatched handler then does all the
	/// setup. The town chat text is copied in so the label is not blank until the next message
	/// arrives.
	/// </summary>
	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0f)
	{
		base.ShowWindow(null, null, 0f);

		deleCall[type](arg1, arg2, arg3);

		if (UIStateMachine.StaticUIMachine.TownUI != null)
		{
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.ChatFuncAdd(ChatLabelFunc);
			TownChatSet.labeInfo.text = UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownChatSet.labeInfo.text;
		}
	}

	/// <summary>
	/// param1 must be a boxed int boss ID and param2 a boxed byte; any other boxed type makes the
	/// unboxing cast throw. The ID is reset first, so a throwing cast leaves -1 rather than the
	/// previous boss.
	/// </summary>
	public void SetBossParty(object param1 = null, object param2 = null, object param3 = null)
	{
		m_nBossID = -1;

		Init();
		
		m_nBossID = (int)param1;
		m_ToggleItem = (byte)param2;
		m_eDungeon = eDungeonState.Boss;

		SetBossSlot();

		ProtoData.BossBTLInfo data = ProtoData.BossBTLProto.GetBossBTLInfo(m_nBossID);

		m_txt.Remove(0, m_txt.Length);

		// The title is the boss name for m_Type 1 or 2 and stays empty for any other type.
		if (data.m_Type == 1)
		{
			m_txt.AppendFormat("{0}", data.m_BossName);
		}

		if (data.m_Type == 2)
		{
			m_txt.AppendFormat("{0}", data.m_BossName);
		}
		
		m_TitleTxt.text = m_txt.ToString();

		// A plain boss room has no team yet, so closing just hides the window.
		m_exitFunc = null;
		
		// Boss rooms show the user's tickets against the ticket cost. Multi rooms show mana
		// instead.
		NGUITools.SetActive(m_UserTicket.gameObject, true);
		NGUITools.SetActive(m_UserToken.gameObject, false);
		m_UserValue.text = System.Convert.ToString(ZenriMexMgr.MyUser.mana.CurTicket);

		NGUITools.SetActive(m_DGTicket.gameObject, true);
		NGUITools.SetActive(m_DGMana.gameObject, false);
		m_DGValue.text = System.Convert.ToString(data.m_NeedTicket);

		// Stays at the quick-start label until OwnerSet or NotOwerSet changes it.
		m_BtnTxt.text = LocalizeArdor.GetUIString("BUTTON_DUNGEON_FAST", "UI_ST");
		
		NGUITools.SetActive(gameObject, true);

		TweenEnable();

		TweenPlay();
	}

	/// <summary>
	/// Same flow as SetBossParty, except the title, cost and balance come from the weekly
	/// multi-dungeon record and from mana.
	/// </summary>
	public void SetMultiParty(object param1 = null, object param2 = null, object param3 = null)
	{
		m_nMultiID = -1;

		Init();

		m_nMultiID = (int)param1;
		m_ToggleItem = (byte)param2;
		m_eDungeon = eDungeonState.Multi;

		SetMultiSlot();

		ProtoData.MultiDungeonInfo data = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(m_nMultiID);

		m_TitleTxt.text = data.m_ActNM;

		m_exitFunc = null;
		
		NGUITools.SetActive(m_UserTicket.gameObject, false);
		NGUITools.SetActive(m_UserToken.gameObject, true);
		m_UserValue.text = System.Convert.ToString(ZenriMexMgr.MyUser.mana.CurMana);
		
		NGUITools.SetActive(m_DGTicket.gameObject, false);
		NGUITools.SetActive(m_DGMana.gameObject, true);
		m_DGValue.text = System.Convert.ToString(data.m_NeedMP);

		m_BtnTxt.text = LocalizeArdor.GetUIString("BUTTON_DUNGEON_FAST", "UI_ST");
		
		NGUITools.SetActive(gameObject, true);

		TweenEnable();

		TweenPlay();
	}

	/// <summary>
	/// Here param1 (not param2) carries the toggle byte. The event type picks the state; if it is
	/// neither guerrilla type, m_eDungeon keeps its previous value, Init leaves every slot hidden
	/// and the title stays empty.
	/// </summary>
	public void SetGuerilaParty(object param1 = null, object param2 = null, object param3 = null)
	{
		cPersistData.GurelliaInfo info = UIStateMachine.StaticUIMachine.TownUI.GurelliaEventInfo;

		Init();

		m_ToggleItem = (byte)param1;

		if(info.Info.Type == eGameOpenType.GuerillaBoss)
		{
			m_eDungeon = eDungeonState.GureillaBoss;
			
			SetBossSlot();
		}

		if(info.Info.Type == eGameOpenType.GuerillaMulti)
		{
			m_eDungeon = eDungeonState.GureillaMulti;

			SetMultiSlot();
		}

		m_txt.Remove(0, m_txt.Length);

		if(info.Info.Type == eGameOpenType.GuerillaBoss)
		{
			m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("GUERILLA_TITLE_BOSS", "UI_ST"));
		}

		if(info.Info.Type == eGameOpenType.GuerillaMulti)
		{
			m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("GUERILLA_TITLE_MULTI", "UI_ST"));
		}

		NGUITools.SetActive(m_UserTicket.gameObject, true);
		NGUITools.SetActive(m_UserToken.gameObject, false);
		m_UserValue.text = System.Convert.ToString(ZenriMexMgr.MyUser.mana.CurTicket);

		NGUITools.SetActive(m_DGTicket.gameObject, true);
		NGUITools.SetActive(m_DGMana.gameObject, false);

		cPersistData.GurelliaInfo curInfo = UIStateMachine.StaticUIMachine.TownUI.GurelliaEventInfo;
		
		// Easy adds LEVEL_EASY and Normal adds LEVEL_HARD, both with the event's ticket cost. Any
		// other difficulty leaves m_DGValue unchanged from earlier use.
		if(curInfo.LevelType == eGameDifficultyType.Easy)
		{
			m_txt.AppendFormat(" {0}", LocalizeArdor.GetUIString("LEVEL_EASY", "UI_ST"));
			m_DGValue.text = System.Convert.ToString(info.Info.UseTicket);
		}
		else if(UIStateMachine.StaticUIMachine.TownUI.GurelliaEventInfo.LevelType == eGameDifficultyType.Normal)
		{
			m_txt.AppendFormat(" {0}", LocalizeArdor.GetUIString("LEVEL_HARD", "UI_ST"));
			m_DGValue.text = System.Convert.ToString(info.Info.UseTicket);
		}

		m_BtnTxt.text = LocalizeArdor.GetUIString("BUTTON_DUNGEON_FAST", "UI_ST");

		m_TitleTxt.text = m_txt.ToString();

		// Closing a guerrilla room shows the guerrilla effect again and hides the fade, reversing
		// what happens below.
		m_exitFunc = CloseGuerillaFunc;
		
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.FadeEvent.gameObject, true);
		NGUITools.SetActive(gameObject, true);

		NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.m_GuerillaFx, false);

		TweenEnable();

		TweenPlay();
	}

	/// <summary>
	/// Enables the search and invite buttons inside every empty-panel slot of the active layout and
	/// enables the start button. NotOwerSet reverses both.
	/// </summary>
	public void OwnerSet(object param1 = null, object param2 = null, object param3 = null)
	{
		if (m_eDungeon == eDungeonState.Boss || m_eDungeon == eDungeonState.GureillaBoss)
		{
			for (byte i = 0; i < m_Slots.Length; i++)
			{
				NGUITools.SetActive(m_Slots[i].m_SlotEmpty.m_SearchBtn.gameObject, true);
				NGUITools.SetActive(m_Slots[i].m_SlotEmpty.m_InviteBtn.gameObject, true);
			}
		}
		else
		{
			for (byte i = 0; i < m_MultiSlots.Length; i++)
			{
				NGUITools.SetActive(m_MultiSlots[i].m_SlotEmpty.m_SearchBtn.gameObject, true);
				NGUITools.SetActive(m_MultiSlots[i].m_SlotEmpty.m_InviteBtn.gameObject, true);
			}
		}

		m_BtnTxt.text = LocalizeArdor.GetUIString("BUTTON_DUNGEON", "UI_ST");

		m_BtnGo.isEnabled = true;
	}

	public void NotOwerSet(object param1 = null, object param2 = null, object param3 = null)
	{
		if (m_eDungeon == eDungeonState.Boss || m_eDungeon == eDungeonState.GureillaBoss)
		{
			for (byte i = 0; i < m_Slots.Length; i++)
			{
				NGUITools.SetActive(m_Slots[i].m_SlotEmpty.m_SearchBtn.gameObject, false);
				NGUITools.SetActive(m_Slots[i].m_SlotEmpty.m_InviteBtn.gameObject, false);
			}
		}
		else
		{
			for (byte i = 0; i < m_MultiSlots.Length; i++)
			{
				NGUITools.SetActive(m_MultiSlots[i].m_SlotEmpty.m_SearchBtn.gameObject, false);
				NGUITools.SetActive(m_MultiSlots[i].m_SlotEmpty.m_InviteBtn.gameObject, false);
			}
		}

		m_BtnTxt.text = LocalizeArdor.GetUIString("BUTTON_DUNGEON_WAIT", "UI_ST");

		m_BtnGo.isEnabled = false;
	}

	/// <summary>
	/// param1 must be a Team; null returns before anything changes. The layout is rebuilt from
	/// scratch, and from then on closing leaves the team.
	/// </summary>
	public void TeamInfo(object param1 = null, object param2 = null, object param3 = null)
	{
		Team info = (Team)param1;

		if (info == null)
			return;
		
		Init();

		if (m_eDungeon == eDungeonState.Boss || m_eDungeon == eDungeonState.GureillaBoss)
		{
			SetBossSlot();
		}
		else
		{
			SetMultiSlot();
		}

		m_SlotNm = 0;

		m_exitFunc = LeaveTeam;
		
		User my = ZenriMexMgr.MyUser;

		// For None the multi layout has already been drawn, but no members are filled in.
		if (m_eDungeon == eDungeonState.None)
			return;

		if (m_eDungeon == eDungeonState.Boss || m_eDungeon == eDungeonState.GureillaBoss)
		{
			// The local user appears in the main slot, so position 0's member takes the user's
			// place. For example, with [A, B, Me, C]: m_Slots[0]=B, m_Slots[1]=A, m_Slots[2]=C and
			// m_SlotNm=2. The match tests whether the member name contains the local name.
			for (byte i = 0; i < 4; i++)
			{
				TeamUserInfo user = info.teamUserList[i];
				
				if (i == 0)
					continue;

				if (user != null && user.userName.Contains(my.Name))
				{
					TeamUserInfo butler = info.teamUserList[0];

					m_Slots[i - 1].SetPartyMember(butler);
					m_SlotNm = i;
				}				
				else
				{
					m_Slots[i - 1].SetPartyMember(user);
				}
			}
		}
		else
		{
			for (byte i = 0; i < 3; i++)
			{
				TeamUserInfo user = info.teamUserList[i];
				
				if (i == 0)
					continue;

				if (user != null && user.userName.Contains(my.Name))
				{
					TeamUserInfo butler = info.teamUserList[0];

					m_MultiSlots[i - 1].SetPartyMember(butler);
					m_SlotNm = i;
				}				
				else
				{
					m_MultiSlots[i - 1].SetPartyMember(user);
				}
			}
		}
	}

	/// <summary>
	/// param1 is a byte slot number and param2 a string name. If the number equals m_SlotNm, 0 is
	/// sent instead, because TeamInfo shows position 0's member in that slot; with m_SlotNm=2,
	/// inviting into 2 sends 0.
	/// </summary>
	public void InviteSlot(object param1 = null, object param2 = null, object param3 = null)
	{
		byte t_SlotNm = (byte)param1;
		string name = (string)param2;

		byte slotNum = t_SlotNm;

		if (m_SlotNm == t_SlotNm)
			slotNum = 0;

		// Each branch sends the same ID, open type and difficulty it writes into the pending
		// invite, so JoinMemberSet can rebuild the header from that invite. In state None nothing
		// is sent.
		if (m_eDungeon == eDungeonState.Boss)
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
			
			ProtoData.BossBTLInfo bossInfo = ProtoData.BossBTLProto.GetBossBTLInfo(m_nBossID);

			if (cInviteManager.Instance.m_Invite != null)
			{
				// Boss invites use m_Group as the act ID and m_Type as the difficulty.
				// JoinMemberSet maps that pair back to the boss record.
				cInviteManager.Instance.m_Invite.ActID = (short)bossInfo.m_Group;
				cInviteManager.Instance.m_Invite.OpenType = eGameOpenType.BossGame;
				cInviteManager.Instance.m_Invite.LevelType = (eGameDifficultyType)bossInfo.m_Type;
			}			

			ArdorServerCaller.Instance.C2S_InviteTeam(name, slotNum,(short)bossInfo.m_Group,eGameOpenType.BossGame,(eGameDifficultyType)bossInfo.m_Type);
		}
		else if (m_eDungeon == eDungeonState.Multi)
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
			
			ProtoData.MultiDungeonInfo data = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(m_nMultiID);

			if (cInviteManager.Instance.m_Invite != null)
			{
				cInviteManager.Instance.m_Invite.ActID = (short)data.m_ActNo;
				cInviteManager.Instance.m_Invite.OpenType = eGameOpenType.Week;
				cInviteManager.Instance.m_Invite.LevelType = eGameDifficultyType.Normal;
			}

			ArdorServerCaller.Instance.C2S_InviteTeam(name, slotNum, (short)data.m_ActNo,eGameOpenType.Week,eGameDifficultyType.Normal);
		}
		else if (m_eDungeon == eDungeonState.GureillaBoss)
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
			
			cPersistData.GurelliaInfo data = cPersistData.Instance.m_GurelliaEventInfo;

			if (cInviteManager.Instance.m_Invite != null)
			{
				cInviteManager.Instance.m_Invite.ActID = (short)data.ID;
				cInviteManager.Instance.m_Invite.OpenType = eGameOpenType.GuerillaBoss;
				cInviteManager.Instance.m_Invite.LevelType = data.LevelType;
			}
			
			ArdorServerCaller.Instance.C2S_InviteTeam(name, slotNum, (short)data.ID, eGameOpenType.GuerillaBoss, data.LevelType);
		}
		else if (m_eDungeon == eDungeonState.GureillaMulti)
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
			
			cPersistData.GurelliaInfo data = cPersistData.Instance.m_GurelliaEventInfo;

			if (cInviteManager.Instance.m_Invite != null)
			{
				cInviteManager.Instance.m_Invite.ActID = (short)data.ID;
				cInviteManager.Instance.m_Invite.OpenType = eGameOpenType.GuerillaMulti;
				cInviteManager.Instance.m_Invite.LevelType = data.LevelType;
			}
			
			ArdorServerCaller.Instance.C2S_InviteTeam(name, slotNum, (short)data.ID, eGameOpenType.GuerillaMulti, data.LevelType);
		}
	}

	/// <summary>
	/// The argument order is reversed from InviteSlot: param1 is the name and param2 the byte slot.
	/// A 0 is mapped back to m_SlotNm, so with m_SlotNm=2 the display slot at index 1 shows the
	/// pending name.
	/// </summary>
	public void InviteWait(object param1 = null, object param2 = null, object param3 = null)
	{
		string name = (string)param1;
		byte t_SlotNm = (byte)param2;

		byte slotNum = t_SlotNm;

		if (slotNum == 0)
			slotNum = m_SlotNm;
		
		if (m_eDungeon == eDungeonState.Boss || m_eDungeon == eDungeonState.GureillaBoss)
		{
			m_Slots[slotNum - 1].SetStandBySlot(name);
		}
		else
		{
			m_MultiSlots[slotNum - 1].SetStandBySlot(name);
		}
		
		m_exitFunc = LeaveTeam;
	}

	/// <summary>
	/// Clears each occupied slot in the active layout whose name label contains the given name. A
	/// slot whose empty panel is active is skipped, and more than one slot can match.
	/// </summary>
	public void InviteCancel(object param1 = null, object param2 = null, object param3 = null)
	{
		string name = (string)param1;

		if (m_eDungeon == eDungeonState.Boss || m_eDungeon == eDungeonState.GureillaBoss)
		{
			for (byte i = 0; i < m_Slots.Length; i++)
			{
				if (!m_Slots[i].m_SlotEmpty.m_Parent.activeSelf && m_Slots[i].m_SlotOn.m_Parent.activeSelf && m_Slots[i].m_SlotOn.m_NameTxt.text.Contains(name))
				{
					m_Slots[i].SetEmptySlot();
				}
			}
		}
		else
		{
			for (byte i = 0; i < m_MultiSlots.Length; i++)
			{
				if (!m_MultiSlots[i].m_SlotEmpty.m_Parent.activeSelf && m_MultiSlots[i].m_SlotOn.m_Parent.activeSelf && m_MultiSlots[i].m_SlotOn.m_NameTxt.text.Contains(name))
				{
					m_MultiSlots[i].SetEmptySlot();
				}
			}
		}
	}

	/// <summary>
	/// Ignores its parameters and rebuilds the header from the invite manager's pending invite. The
	/// branch is chosen by its OpenType; for guerrilla invites, guerillaType sets the title and
	/// state and LevelType sets the difficulty label.
	/// </summary>
	public void JoinMemberSet(object param1 = null, object param2 = null, object param3 = null)
	{
		if (cInviteManager.Instance.m_Invite != null && cInviteManager.Instance.m_Invite.OpenType == eGameOpenType.Week)
		{
			ProtoData.MultiDungeonInfo multiInfo = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(cInviteManager.Instance.m_Invite.ActID);

			m_TitleTxt.text = multiInfo.m_ActNM;
			m_nMultiID = cInviteManager.Instance.m_Invite.ActID;
		
			NGUITools.SetActive(m_UserTicket.gameObject, false);
			NGUITools.SetActive(m_UserToken.gameObject, true);
			m_UserValue.text = System.Convert.ToString(ZenriMexMgr.MyUser.mana.CurMana);
			
			NGUITools.SetActive(m_DGTicket.gameObject, false);
			NGUITools.SetActive(m_DGMana.gameObject, true);
			m_DGValue.text = System.Convert.ToString(multiInfo.m_NeedMP);

			m_eDungeon = eDungeonState.Multi;
		}

		if (cInviteManager.Instance.m_Invite != null && cInviteManager.Instance.m_Invite.OpenType == eGameOpenType.BossGame)
		{
			// Uses the two-argument lookup to recover the boss record from the group and
			// difficulty that InviteSlot stored.
			ProtoData.BossBTLInfo infoData = ProtoData.BossBTLProto.GetBossBTLInfo(cInviteManager.Instance.m_Invite.ActID, cInviteManager.Instance.m_Invite.LevelType);
			
			m_txt.Remove(0, m_txt.Length);
			
			m_TitleTxt.text = infoData.m_BossName;
			m_nBossID = infoData.m_ID;

			NGUITools.SetActive(m_UserTicket.gameObject, true);
			NGUITools.SetActive(m_UserToken.gameObject, false);
			m_UserValue.text = System.Convert.ToString(ZenriMexMgr.MyUser.mana.CurTicket);

			m_DGValue.text = System.Convert.ToString(infoData.m_NeedTicket);
			NGUITools.SetActive(m_DGTicket.gameObject, true);
			NGUITools.SetActive(m_DGMana.gameObject, false);

			m_eDungeon = eDungeonState.Boss;
		}
		
		if (cInviteManager.Instance.m_Invite != null &&
		    (cInviteManager.Instance.m_Invite.OpenType == eGameOpenType.GuerillaBoss || cInviteManager.Instance.m_Invite.OpenType == eGameOpenType.GuerillaMulti))
		{
			m_txt.Remove(0, m_txt.Length);

			if(cInviteManager.Instance.m_Invite.guerillaType == eGameOpenType.GuerillaBoss)
			{
				m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("GUERILLA_TITLE_BOSS", "UI_ST"));
				m_eDungeon = eDungeonState.GureillaBoss;
			}

			if (cInviteManager.Instance.m_Invite.guerillaType == eGameOpenType.GuerillaMulti)
			{
				m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("GUERILLA_TITLE_MULTI", "UI_ST"));
				m_eDungeon = eDungeonState.GureillaMulti;
			}

			NGUITools.SetActive(m_UserTicket.gameObject, true);
			NGUITools.SetActive(m_UserToken.gameObject, false);
			m_UserValue.text = System.Convert.ToString(ZenriMexMgr.MyUser.mana.CurTicket);

			NGUITools.SetActive(m_DGTicket.gameObject, true);
			NGUITools.SetActive(m_DGMana.gameObject, false);

			// The guerrilla ticket cost comes from the stored event info, not from the invite.
			cPersistData.GurelliaInfo curInfo = cPersistData.Instance.m_GurelliaEventInfo;
			
			if(cInviteManager.Instance.m_Invite.LevelType == eGameDifficultyType.Easy)
			{
				m_txt.AppendFormat(" {0}", LocalizeArdor.GetUIString("LEVEL_EASY", "UI_ST"));
				m_DGValue.text = System.Convert.ToString(curInfo.Info.UseTicket);
			}
			else if(cInviteManager.Instance.m_Invite.LevelType == eGameDifficultyType.Normal)
			{
				m_txt.AppendFormat(" {0}", LocalizeArdor.GetUIString("LEVEL_HARD", "UI_ST"));
				m_DGValue.text = System.Convert.ToString(curInfo.Info.UseTicket);
			}

			m_TitleTxt.text = m_txt.ToString();
			
			NGUITools.SetActive(m_DGTicket.gameObject, true);
			NGUITools.SetActive(m_DGMana.gameObject, false);
		}

		m_exitFunc = LeaveTeam;

		// When the window is already visible, the header is updated without replaying tweens or
		// adding another back path. The fade is shown only outside the world state.
		if (!gameObject.activeSelf)
		{
			if (m_InWorld != null) NGUITools.SetActive(m_InWorld.PopupBack.gameObject, true);
			
			if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_World)
                NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.FadeEvent.gameObject, true);

			NGUITools.SetActive(gameObject, true);
			TweenEnable();
			TweenPlay();
		}
	}

	/// <summary>
	/// Hides both main panels and every slot, so the following SetBossSlot or SetMultiSlot shows
	/// exactly one layout.
	/// </summary>
	private void Init()
	{
		NGUITools.SetActive(MainSlot.m_Parent, false);
		NGUITools.SetActive(MainMultiSlot.m_Parent, false);

		for (byte i = 0; i < m_Slots.Length; i++)
		{
			NGUITools.SetActive(m_Slots[i].gameObject, false);
		}

		for (byte i = 0; i < m_MultiSlots.Length; i++)
		{
			NGUITools.SetActive(m_MultiSlots[i].gameObject, false);
		}
	}

	/// <summary>
	/// m_eDungeon must already be set, because ViewCamChracterSet picks MainSlot or MainMultiSlot
	/// from it. Each slot goes back to its empty panel with a cleared search field, and the 3D view
	/// uses the equipment kind in slot 0, or 0 when that slot is empty.
	/// </summary>
	private void SetBossSlot()
	{
		NGUITools.SetActive(MainSlot.m_Parent, true);

		byte i = 0;

		for (i = 0; i < m_Slots.Length; i++)
		{
			NGUITools.SetActive(m_Slots[i].gameObject, true);
			
			m_Slots[i].m_SlotEmpty.m_SearchInput.value = string.Empty;
			NGUITools.SetActive(m_Slots[i].m_SlotEmpty.m_Parent, true);
			NGUITools.SetActive(m_Slots[i].m_SlotOn.m_Parent, false);
		}
		
		User user = ZenriMexMgr.MyUser;
		
		MainSlot.m_GuildTxt.text = "-";
		MainSlot.m_NameTxt.text = user.Name;
		
		if(user.MainCharacter.ItemEquipSlots[0] != null)
		{
			ViewCamChracterSet(user.MainCharacter.KindID, user.MainCharacter.ItemEquipSlots[0].KindID);
		}
		else
		{
			ViewCamChracterSet(user.MainCharacter.KindID, 0);
		}
	}

	/// <summary>
	/// Multi counterpart of SetBossSlot; the same requirement about setting m_eDungeon first
	/// applies.
	/// </summary>
	private void SetMultiSlot()
	{
		NGUITools.SetActive(MainMultiSlot.m_Parent, true);
		byte i = 0;
		for (i = 0; i < m_MultiSlots.Length; i++)
		{
			NGUITools.SetActive(m_MultiSlots[i].gameObject, true);

			m_MultiSlots[i].m_SlotEmpty.m_SearchInput.value = string.Empty;
			NGUITools.SetActive(m_MultiSlots[i].m_SlotEmpty.m_Parent, true);
			NGUITools.SetActive(m_MultiSlots[i].m_SlotOn.m_Parent, false);
		}
		
		User user = ZenriMexMgr.MyUser;
		
		MainMultiSlot.m_GuildTxt.text = "-";
		MainMultiSlot.m_NameTxt.text = user.Name;

		if(user.MainCharacter.ItemEquipSlots[0] != null)
		{
			ViewCamChracterSet(user.MainCharacter.KindID, user.MainCharacter.ItemEquipSlots[0].KindID);
		}
		else
		{
			ViewCamChracterSet(user.MainCharacter.KindID, 0);
		}
	}

	/// <summary>
	/// The create-game parameters match those InviteSlot sends for each state. The waiting popup is
	/// shown in every state, including None; Replace turns the literal backslash-n sequences in the
	/// localized text into line breaks.
	/// </summary>
	private void DungeonGoFunc()
	{
		// BOSS 던전
		if (m_eDungeon == eDungeonState.Boss)
		{
			ProtoData.BossBTLInfo data = ProtoData.BossBTLProto.GetBossBTLInfo(m_nBossID);
			ArdorServerCaller.Instance.C2S_CreateGame((short)data.m_Group, eGameOpenType.BossGame, (eGameDifficultyType)data.m_Type, 0, m_ToggleItem);
		}

		if (m_eDungeon == eDungeonState.Multi)
		{
			ProtoData.MultiDungeonInfo multiData = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(m_nMultiID);
			ArdorServerCaller.Instance.C2S_CreateGame((short)multiData.m_ActNo, eGameOpenType.Week, eGameDifficultyType.Normal, 0, m_ToggleItem);
		}

		if (m_eDungeon == eDungeonState.GureillaBoss)
		{
			cPersistData.GurelliaInfo info = cPersistData.Instance.m_GurelliaEventInfo;
			ArdorServerCaller.Instance.C2S_CreateGame((short)info.ID, eGameOpenType.GuerillaBoss, info.LevelType, 0, m_ToggleItem);
		}

		if (m_eDungeon == eDungeonState.GureillaMulti)
		{
			cPersistData.GurelliaInfo info = cPersistData.Instance.m_GurelliaEventInfo;
			ArdorServerCaller.Instance.C2S_CreateGame((short)info.ID, eGameOpenType.GuerillaMulti, info.LevelType, 0, m_ToggleItem);
		}

		UIStateMachine.StaticUIMachine.Popup.PopupWait(LocalizeArdor.GetUIString("MATCHING_TITLE", "UI_ST"), LocalizeArdor.GetUIString("MATCHING_START", "UI_ST").Replace("\\n", "\n"));
	}

	private void CloseGuerillaFunc()
	{
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.m_GuerillaFx, true);
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.FadeEvent.gameObject, false);
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Activates the loading overlay, asks the server to leave the team and clears pending invite
	/// requests. The window itself stays open.
	/// </summary>
	private void LeaveTeam()
	{
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
		ArdorServerCaller.Instance.C2S_LeaveTeam();
		cInviteManager.Instance.InviteReqClear();
	}

	/// <summary>
	/// Passes the current 3D group to the manager and stores the group it returns back on the state
	/// machine.
	/// </summary>
	private void ViewCamChracterSet(eCharacterKind kindID = eCharacterKind.None, int id = 0)
	{
		CommonUI3DGroup t_group = UIStateMachine.StaticUIMachine.m_UI3DGroup;
		
		if (m_eDungeon == eDungeonState.Boss || m_eDungeon == eDungeonState.GureillaBoss)
			UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(t_group, kindID, MainSlot.m_TopLeft, MainSlot.m_BottomRight,0.3f, id);
		else
			UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(t_group, kindID, MainMultiSlot.m_TopLeft, MainMultiSlot.m_BottomRight,0.3f, id);
	}

	/// <summary>
	/// The 3D group is deactivated in every case. When m_exitFunc is set, it runs and the method
	/// returns, so the back path and chat hook stay registered; only the plain case removes them
	/// and hides the window.
	/// </summary>
	private void ExitFunc()
	{
		if (m_InWorld != null) NGUITools.SetActive(m_InWorld.PopupBack.gameObject, false);
		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(UIStateMachine.StaticUIMachine.m_UI3DGroup);

		if (m_exitFunc != null)
		{
			m_exitFunc();
			return;
		}

		if (UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		
		if (UIStateMachine.StaticUIMachine.TownUI != null)
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.ChatFuncRemove(ChatLabelFunc);
		
		HideWindow(null);
	}

	/// <summary>
	/// Pauses the 3D animations and passes SlotAnimActive as the callback for the chat popup.
	/// </summary>
	public void GotoChat()
	{
		SlotAnimUnActive();
		UIStateMachine.ShowPopup("CommonChat", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 42, new System.Action(SlotAnimActive));
	}

	void ChatLabelFunc(string chatTxt)
	{
		NGUITools.SetActive(TownChatSet.labeInfo.gameObject, true);
		TownChatSet.labeInfo.text = chatTxt;
	}

	/// <summary>
	/// Resumes the 3D group and both slot arrays, undoing SlotAnimUnActive.
	/// </summary>
	void SlotAnimActive()
	{
		if (UIStateMachine.StaticUIMachine.m_UI3DGroup != null)
		{
			UIStateMachine.StaticUIMachine.m_UI3DGroup.SetEnable(true);
		}
		
		for (byte i = 0; i < m_Slots.Length; i++)
		{
			m_Slots[i].Set3DAnimActive(true);
		}

		for (byte i = 0; i < m_MultiSlots.Length; i++)
		{
			m_MultiSlots[i].Set3DAnimActive(true);
		}
	}

	void SlotAnimUnActive()
	{
		if (UIStateMachine.StaticUIMachine.m_UI3DGroup != null)
		{
			UIStateMachine.StaticUIMachine.m_UI3DGroup.SetEnable(false);
		}
		
		for (byte i = 0; i < m_Slots.Length; i++)
		{
			m_Slots[i].Set3DAnimActive(false);
		}

		for (byte i = 0; i < m_MultiSlots.Length; i++)
		{
			m_MultiSlots[i].Set3DAnimActive(false);
		}
	}

	/// <summary>
	/// The child tweeners are collected on first use and cached, so ones added later are not picked
	/// up. Resetting them makes each show replay from the start.
	/// </summary>
	void TweenEnable()
	{
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();

		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].ResetToBeginning();
		}
	}

	/// <summary>
	/// After playing the tweens, ExitFunc is registered as this window's back-path action.
	/// </summary>
	void TweenPlay()
	{
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();

		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}

		if (UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.AddPath(gameObject, ExitFunc);
	}
}
