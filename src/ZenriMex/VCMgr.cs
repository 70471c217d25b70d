/*
 * Holds a process-wide list of purchasable item records, filled by SetVCInfo and read back by PID,
 * by sorted index, or filtered against the proto table. The list is static, so it is shared
 * through the lazily created singleton by all readers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZenriMex {
	/// <summary>
	/// Price data for one store product; every string starts empty and the numbers start at zero.
	/// </summary>
	public class VCInfo 
	{
		public string m_PID;
		public string m_formattedString;
		public string m_LocalizedTitle;
		public string m_LocalizedDesc;
		public string m_CurrencyCode;
		public long m_AmountMicros;
		public float m_Price;
		
		public VCInfo()
		{
			m_PID = string.Empty;
			m_formattedString = string.Empty;
			m_LocalizedTitle = string.Empty;
			m_LocalizedDesc = string.Empty;
			m_CurrencyCode = string.Empty;
			m_AmountMicros = 0;
			m_Price = 0;
		}
	}
	
	public class VCMgr 
	{
		static List<VCInfo> m_Info = new List<VCInfo>() ;
		static VCMgr m_instance = null;
		public static VCMgr Instance
		{
			get
			{
				if(m_instance==null)
				{
					m_instance = new VCMgr();
				}
				return m_instance;
			}
		}
		
		/// <summary>
		/// Appends without checking for an existing PID, so repeated calls keep duplicates.
		/// </summary>
		public void SetVCInfo(VCInfo _info)
		{
			m_Info.Add(_info);
		}
		
		public List<VCInfo> GetCrownList()
		{
			// Keeps each stored entry whose PID appears as a substring of any proto PID, then
			// orders this new list by m_Price ascending.
			List<VCInfo> TailList = new List<VCInfo>();
			
			List< ProtoData.VCProto.VCProtoInfo > TotalProtList = ProtoData.VCProto.GetTotalVCInfo();
			
			for( byte BTAG = 0; BTAG<m_Info.Count; BTAG++ )
			{
				int nIndex = TotalProtList.FindIndex(delegate(ProtoData.VCProto.VCProtoInfo x) 
				                                     { return x.m_PID.Contains( m_Info[BTAG].m_PID ); }
				                                    );
				
				if( nIndex > -1 )
				{
					TailList.Add( m_Info[BTAG] );
				}
			}
			
			TailList.Sort( delegate( VCInfo x, VCInfo y ) { return x.m_Price.CompareTo( y.m_Price ); } );
			return TailList;
		}
		
		public List<VCInfo> GetVCList()
		{
			// Sorts the shared list in place by m_AmountMicros and returns that same list, so
			// callers see and can change the stored data.
			m_Info.Sort(delegate(VCInfo x, VCInfo y){
				return x.m_AmountMicros.CompareTo(y.m_AmountMicros);
			});
			
			return m_Info;
		}
		
		public VCInfo GetInfo(int idx)
		{
			// The index is into the list sorted by amount ascending; an index past the end returns
			// null.
			m_Info.Sort(delegate(VCInfo x, VCInfo y){
				return x.m_AmountMicros.CompareTo(y.m_AmountMicros);
			});
			if( idx >= m_Info.Count )
				return null;
			return m_Info[idx];
		}
		
		public VCInfo GetInfo(string pid)
		{
			// Exact, case-sensitive match; the first entry with that PID wins.
			for(int i = 0;i < m_Info.Count ;i++) 
			{
				if(m_Info[i].m_PID == pid)
				{
					return m_Info[i];
				}
			}
			return null;
		}
	}
}
