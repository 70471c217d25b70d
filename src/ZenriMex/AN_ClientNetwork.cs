using System;
using System.Runtime.InteropServices;

namespace ZenriMex
{
	/// <summary>
	/// Who an object's call goes to. ADObject.Send tells only All (every player, through the
	/// server; a receiver skips what is its own) and Host apart, so the other names the callers use
	/// are All.
	/// </summary>
	public enum Target : byte
	{
		All = 0,
		Host,

		AllClients = All,
		Broadcast = All,
		Reliable = All,
		Group = All,
		PLAYER_PARTY = All,
		Zone = All,
		DYNAMICCELL = All,
		Select = All,
		Others = All,
		OTHERS = All,
		Other = All,
		Me = All,
		SELF = All,
		Server = All,
	}

	/// <summary>
	/// Field order, field types and Pack = 1 fix the unpadded byte layout, so reordering or
	/// resizing any field changes what is marshalled.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct UserInfo
	{
		public ulong m_OID;
		/// <summary>
		/// Held inline as 21 UTF-16 characters; a longer name is cut to 20 to leave room for the
		/// terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=21)]
		public string m_Name;
		public int m_Exp;
		public Int16 m_Mana;
		public Int16 m_Ticket;
		public int m_Gold;
		public int m_Cash;
		public int m_FPoint;
		public Int16 m_InvenCnt;
		public Int16 m_SummonsInvenCnt;
		public ulong m_MainChaOID;
		public byte m_SummonMileage;
		public Int64 m_ManaAddTimeTick;
		public Int64 m_TutorialSave;
		public ulong m_MainSummonsOID;
		public Int16 m_GemstoneInvenCnt;
		public Int64 m_FreeGachaTimeTick;
		public int m_FailSaveRate;
		public Int64 m_CommonEventSave;
		public Int64 m_CommonEventSaveTimeTick;
		/// <summary>
		/// One flag byte per tutorial. ByValArray needs exactly 15 elements to marshal.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
		public byte[] TutorialAccept;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
		public byte[] TutorialComplete;
	}
}
