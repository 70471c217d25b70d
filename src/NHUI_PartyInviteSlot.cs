/*
 * Drives one invite slot of the party screen. The slot shows as locked, as an empty slot with name
 * search and invite controls, or as an occupied slot with a name and a 3D character rendered into
 * a texture. It is tied to a team slot number, with -1 meaning none. The party popup sets its
 * mode, stage ID and camera position, and Reflash reads ZenriMexMgr.MyTeam to pick the state.
 * Invites go out by typed name or through the friend popup, both using the number MakeSlotNum
 * picks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using ZenriMex;

public class NHUI_PartyInviteSlot : MonoBehaviour
{
	#region Member Values 		///////////////////////////////////////////////////////////////
	public GameObject ui3DPrefab;
	GameObject ui3DRef;

	public EmptySlot SlotEmpty;
	public OnSlot SlotOn;
	
	[System.Serializable]
	public class EmptySlot
	{
		public GameObject m_parent;
		public UIButton m_SearchBtn;
		public UIInput m_SearchInput;
		public UILabel m_SearchIDText;
		public UIButton m_InviteBtn;
	}

	[System.Serializable]
	public class OnSlot
	{
		public GameObject m_parent;
		public UILabel m_GuildTxt;
		public UILabel m_NameTxt;
		public UITexture m_Texture;
	}

	public GameObject m_Loading;

	public GameObject m_Lock;
	
	/// <summary>
	/// Set by the party popup or MakeSlotNum, and reset to -1 when Reflash finds no member holding
	/// it.
	/// </summary>
	int slotNo	= -1;

	eGameOpenType gameOpenType;
	int		stageID		 = 0;
	int		camPos		= 0;
	
	public int SlotNo
	{
		get { return slotNo; }
		set { slotNo = value; }
	}

	StringBuilder m_txt = new StringBuilder();
	#endregion

	#region System
	void Awake()
	{
		if (SlotEmpty != null)
		{
			if (SlotEmpty.m_SearchInput != null)
			{
				EventDelegate.Set(SlotEmpty.m_SearchInput.onSubmit, OnSummitIDSearch);
			}

			if (SlotEmpty.m_InviteBtn != null)
			{
				EventDelegate.Set(SlotEmpty.m_InviteBtn.onClick, InviteFunc);
			}
		}
	}

	private void InviteFunc()
	{
		NHGUIPopup<NHPopup_PartyInviteFriend>.Show(MakeSlotNum(), gameOpenType, stageID);
	}
	
	/// <summary>
	/// An empty entry shows a confirm popup, and a name already in the team only clears the field;
	/// any other name is invited.
	/// </summary>
	private void OnSummitIDSearch()
	{
		if (string.IsNullOrEmpty(SlotEmpty.m_SearchInput.value))
		{
			NHGUIPopup<NHPopup_Confirm>.Show(
			delegate(PopupReply param)
			{
				return;
			}, TextLoader.Get(eCommon.INVITE_IMPOSSIBLE_STRING_EMPTY), TextLoader.Get(eCommon.INVITE_IMPOSSIBLE_TITLE));
			
			SlotEmpty.m_SearchInput.value = string.Empty;
			return;
		}
		
		string searchID = SlotEmpty.m_SearchInput.value;
		
		// check my team
		Team myTeam = ZenriMexMgr.MyTeam;
		if(myTeam != null)
		{
			TeamUserInfo team = myTeam.teamUserList.Find(delegate(TeamUserInfo x)
			{
				return x != null && x.userName.Equals(searchID);
			});	
			if(team != null)
			{
				SlotEmpty.m_SearchInput.value = string.Empty;
				return;
			}
		}
		
		InviteUser(searchID);		
	}
	
	private void InitSlotNum()
	{
		slotNo = -1;
	}
	
	/// <summary>
	/// Picks the first number below MaxUserCount not held by a team member and keeps it for later
	/// calls until reset. It starts at 0 when the team has members and at 1 otherwise. Example: a
	/// week game with members in 0 and 2 gives 1, and with no team it also gives 1. If every number
	/// is taken, -1 is returned.
	/// </summary>
	private int MakeSlotNum()
	{
		if(slotNo == -1)
		{
			Team myTeam = ZenriMexMgr.MyTeam;
			List<int> slotInfoList = new List<int>();
			if(myTeam != null)
			{
				var list = myTeam.teamUserList;
				for(int i = 0, max = list.Count; i < max; ++i)
				{
					// Team keeps four fixed slots; an empty one (null) holds no number.
					if(list[i] != null)
						slotInfoList.Add(list[i].slotNum);
				}
			}
			
			int defaultSlot = slotInfoList.Count != 0 ? 0 : 1;
			for(int i = defaultSlot, max = MaxUserCount(); i < max; ++i)
			{
				bool isuse = slotInfoList.Contains(i);
				
				if(!isuse)
				{
					slotNo = i;
					break;
				}
			}
		}
		
		return slotNo;
	}
	
	private int MaxUserCount()
	{
		if(gameOpenType == eGameOpenType.BossGame
		   || gameOpenType == eGameOpenType.GuerillaBoss)
		{
			return 4;
		}
		else if(gameOpenType == eGameOpenType.Week
		        || gameOpenType == eGameOpenType.GuerillaMulti)
		{
			return 3;
		}
		return 0;
	}
	
	private void InviteUser(string id)
	{
		ArdorServerCaller.Instance.C2S_InviteTeam(id, (byte)MakeSlotNum(), gameOpenType, stageID);
	}

	public void SetSlotInfo(eGameOpenType gameOpenType, int stageID)
	{
		this.gameOpenType = gameOpenType;
		this.stageID      = stageID;
	}

	/// <summary>
	/// The member holding this slot's number decides the state. With none, the number resets, and
	/// owners or players without a team see the empty slot while other members see a blank occupied
	/// slot. A pending invitee shows the loading marker. Anyone else is redrawn only when the name
	/// label differs, so the 3D character is not rebuilt on each refresh.
	/// </summary>
	public void Reflash()
	{
		Team myTeam = ZenriMexMgr.MyTeam;
		TeamUserInfo user = myTeam == null ? null : myTeam.teamUserList.Find(delegate(TeamUserInfo x){ return x != null && x.slotNum == slotNo; });
		
		if(user == null)
		{
			InitSlotNum();
			LoadingActive(false);

			if (myTeam == null || myTeam.isOwner)
			{
				SetEmptySlot();
			}
			else
			{
				SetOnSlot(string.Empty);
			}

			ViewCamCharacterDelete();
		}
		else if(user.isInviteUser)
		{
			LoadingActive(true);
			SetOnSlot(string.Empty);
		}
		else
		{
			LoadingActive(false);
			
			// 슬롯 갱신
			if(!SlotOn.m_NameTxt.text.Equals(user.userName))
			{
				SetOnSlot(user.userName, user.charKind, user.costumeID);
			}
		}
	}
	
	void OnDestroy()
	{
		ViewCamCharacterDelete();	
	}
	
	#endregion
	
	#region UI Active Control
	private void LockSlotActive(bool active)
	{
		if(m_Lock != null)
		{
			NGUITools.SetActive(m_Lock, active);
		}
	}
	
	/// <summary>
	/// Toggling either way clears the search field, as OnSlotActive clears the name and guild
	/// labels.
	/// </summary>
	private void EmptySlotActive(bool active)
	{
		if (SlotEmpty.m_parent != null)
		{
			SlotEmpty.m_SearchInput.value = string.Empty;
			NGUITools.SetActive(SlotEmpty.m_parent.gameObject, active);
		}
	}
	
	private void OnSlotActive(bool active)
	{
		if (SlotOn.m_parent != null)
		{
			SlotOn.m_NameTxt.text = string.Empty;
			SlotOn.m_GuildTxt.text = string.Empty;
			NGUITools.SetActive(SlotOn.m_parent.gameObject, active);
		}
	}
	
	public void LoadingActive(bool active)
	{
		if(m_Loading != null)
		{
			NGUITools.SetActive(m_Loading, active);
		}
	} 
	#endregion
	
	#region Slot Set
	public void SetLockSlot()
	{
		LockSlotActive(true);
		EmptySlotActive(false);
		OnSlotActive(false);
	}

	public void SetEmptySlot()
	{
		ViewCamCharacterDelete();

		LockSlotActive(false);
		EmptySlotActive(true);
		OnSlotActive(false);
	}

	/// <summary>
	/// The previous 3D character is always removed first; an empty name leaves the occupied slot
	/// blank with no character.
	/// </summary>
	public void SetOnSlot(string name, eCharacterKind kindID = eCharacterKind.None, int costumeID = 0)
	{
		ViewCamCharacterDelete();

		LockSlotActive(false);
		EmptySlotActive(false);
		OnSlotActive(true);

		if (name.Length > 0) 
		{
			if (SlotOn.m_parent != null)
			{
				SlotOn.m_GuildTxt.text = "-";
				SlotOn.m_NameTxt.text = NGUIText.StripSymbols(name);
			}

			ViewCamChracterSet(kindID, costumeID);
		}
	}

	public void SetCamPos(int camPos)
	{
		this.camPos = camPos;
	}

	/// <summary>
	/// Kind None creates nothing. The prefab is instantiated once per slot and moved by its spawn
	/// position plus camPos * 5 on x, so the move for camPos 2 runs 5 units further along local x
	/// than for camPos 1.
	/// </summary>
	private void ViewCamChracterSet(eCharacterKind kindID = eCharacterKind.None, int costumeID = 0)
	{
		if(eCharacterKind.None == kindID)
			return;

		if(null != ui3DPrefab)
		{
			if(null == ui3DRef)
			{
				ui3DRef = UnityEngine.Object.Instantiate(ui3DPrefab) as GameObject;

				Vector3 curPos = ui3DRef.transform.position;
				ui3DRef.transform.Translate(new Vector3(curPos.x + camPos * 5, curPos.y, curPos.z));
			}

			if(ui3DRef)
			{
				ui3DRef.GetComponent<NHCharacterAloneRT>().CreateCharacter(kindID, costumeID, SlotOn.m_Texture);
			}
		}
	}

	/// <summary>
	/// Runs before every state change and on destroy, so a slot never keeps an old 3D instance, and
	/// the texture is cleared with it.
	/// </summary>
	private void ViewCamCharacterDelete()
	{
		if(ui3DRef)
		{
			UnityEngine.Object.Destroy(ui3DRef);
			ui3DRef = null;

			if (SlotOn.m_parent != null)
			{
				SlotOn.m_Texture.mainTexture = null;
			}
		}
	}	
	#endregion
}
