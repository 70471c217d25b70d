using ZenriMex;
using UnityEngine;

[RequireComponent(typeof(ADObject))]
public class ADBehaviour : MonoBehaviour {
	private ADObject 	m_ADO;
	public uint uid{ get{ return ADO.uid; } }
	public bool isMine{ get{ return ADO.isMine; } }
	/// <summary>
	/// Looks up the ADObject on first use and caches it; RequireComponent keeps one present.
	/// </summary>
	public ADObject ADO{ get{ if( m_ADO == null ) { m_ADO = GetComponent< ADObject >(); } return m_ADO; } }

	public void Send(ushort rfcID, Target target, params object[] objs)
	{
		 ADO.Send( rfcID, target, objs );
	}
	public void Send(ushort rfcID, byte PlayerID, params object[] objs)
	{
		 ADO.Send( rfcID, PlayerID, objs );
	}
}
