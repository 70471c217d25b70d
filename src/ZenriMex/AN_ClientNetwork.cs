using System;
using System.Runtime.InteropServices;

namespace ZenriMex
{
	public enum Target : byte
	{
		All = 0,
		Host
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
	}
}
