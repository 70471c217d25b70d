/*
 * Tracks a four-slot roster for a multiplayer team battle and the name of its owner. The slots are
 * a fixed list of four entries that start as null. Joining or inviting writes a TeamUserInfo at a
 * given slot index, while leaving or cancelling an invite clears the first slot whose name
 * matches. An invited user who has not joined is stored as a placeholder with character kind None,
 * level 0 and costume 0, which TeamUserInfo.isInviteUser detects.
 */
using System;
using System.Collections.Generic;

namespace ZenriMex {
	/// <summary>
	/// 다인플레이 팀전투(join, TS)
	/// </summary>
	public class Team {
		private readonly Int16 m_ActNo;
		private readonly eGameOpenType m_OpenType;
		private string m_OwnerName;
		private List<TeamUserInfo> m_UserList = new List<TeamUserInfo>();

		public Team(Int16 ActNm, eGameOpenType type, string OwnerName) {
			m_ActNo = ActNm;
			m_OpenType = type;
			m_OwnerName = OwnerName;

			// Pre-filling four nulls lets JoinTeam and InvitedUser index slots 0 to 3 directly;
			// without it, m_UserList[SlotNo] would throw.
			for (int i = 0; i < 4; i++) m_UserList.Add(null);
		}

		/// <summary>
		/// Gives false when no local user is loaded.
		/// </summary>
		public  bool isOwner { get { return ZenriMexMgr.MyUser == null ? false : (ZenriMexMgr.MyUser.Name==m_OwnerName); } }
		public string OwnerName { get { return m_OwnerName; } }
		public List<TeamUserInfo> teamUserList { get { return m_UserList; } }

		public void JoinTeam(byte SlotNo, string Username, Int16 Lv, eCharacterKind CharKindID, int costumeID) {
			// Slot numbers 4 and above are ignored without notice, and a join overwrites whatever
			// the slot held, including an invite placeholder.
			if (SlotNo >= 4) return;

			TeamUserInfo info = new TeamUserInfo(Username, Lv, CharKindID, costumeID, SlotNo);
			m_UserList[SlotNo] = info;
		}
		public void LeaveTeam(string UserName) {
			for (int i = 0; i < m_UserList.Count; i++) {
				TeamUserInfo info = m_UserList[i];
				// Null slots are skipped, and only the first slot with this name is cleared.
				if (info != null && info.userName == UserName) {
					m_UserList[i] = null;
					break;
				}
			}
		}

		public void InvitedUser(string Targetname, byte SlotNo) {
			if (SlotNo >= 4) return;

			// Kind None is what marks this entry as an invite rather than a joined user.
			TeamUserInfo info = new TeamUserInfo(Targetname, 0, eCharacterKind.None, 0, SlotNo);
			m_UserList[SlotNo] = info;
		}

		public void InviteCancle(string Targetname) {
			for (int i = 0; i < m_UserList.Count; i++) {
				TeamUserInfo info = m_UserList[i];
				// Checking isInviteUser leaves a joined user with the same name in place.
				if (info != null && info.userName == Targetname && info.isInviteUser) {
					m_UserList[i] = null;
					break;
				}
			}
		}


		public void SetOwner(string OwnerName) {
			m_OwnerName = OwnerName;
		}
	}


	/// <summary>
	/// 다인플레이 팀전투(join, TS)
	/// </summary>
	public class TeamUserInfo {
		private readonly string m_UserName;
		private readonly eCharacterKind m_CharKind;
		private readonly Int16 m_Level;
		private readonly int m_costumeID;
		private readonly byte m_SlotNum;	// 팀 슬롯 번호

		public TeamUserInfo(string Username, Int16 Lv, eCharacterKind CharKindID, int costumeID, byte SlotNum) {
			this.m_UserName = Username;
			this.m_Level = Lv;
			this.m_CharKind = CharKindID;
			this.m_costumeID = costumeID;
			this.m_SlotNum = SlotNum;
		}

		public string userName { get { return m_UserName; } }
		public eCharacterKind charKind { get { return m_CharKind; } }
		public Int16 level { get { return m_Level; } }
		public int costumeID { get { return m_costumeID; } }
		public byte slotNum { get { return m_SlotNum; } }
		public bool isInviteUser { get { return m_CharKind == eCharacterKind.None ? true : false; } }
	}
}
