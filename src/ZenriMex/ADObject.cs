using ZenriMex;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ZenriMex
{
	public class ADObject : MonoBehaviour
	{
		private byte m_OwnerPlayerID = 0;
		public uint m_ANObjcetID = 0;
		public int m_SetUpANObjectID = 0;
		private bool m_Persistent = true;

		private Dictionary< UInt16, CachedFunc > m_RFCs = new Dictionary< UInt16, CachedFunc >();

		private static Dictionary< uint, ADObject > m_ADObjcetMap = new Dictionary< uint, ADObject >();

		public bool isMine { get { return ZenriMexMgr.MyPlaerID == m_OwnerPlayerID; } }
		public uint uid { get { return m_ANObjcetID; } }
		public byte PlayerID{ get { return m_OwnerPlayerID; } }

		void Awake()
		{
			RebuildMethodList();
			// An inspector-set id applies only when none was assigned; single player then
			// generates one for a zero id.
			if( m_ANObjcetID == 0 ) m_ANObjcetID = (uint)m_SetUpANObjectID;
			if( !ZenriMexMgr.isMultiGame && m_ANObjcetID == 0 )
			{
				m_ANObjcetID = ZenriMexMgr.GenADOID();
			}
		}

		void Start()
		{
			// A zero id is never registered, and a duplicate id keeps the first object.
			Register();
		}

		void OnDestroy()
		{
			UnRegister();
			ZenriMexMgr.uidList.Remove(m_ANObjcetID);
		}

		public void InitADObject(byte OwnerPlayerID, uint UniqueID, bool persistent = true)
		{
			m_OwnerPlayerID = OwnerPlayerID;
			ZenriMexMgr.uidList.Remove(m_ANObjcetID);
			m_ANObjcetID = UniqueID;
			m_Persistent = persistent;
		}

		public void Register()
		{
			if( m_ANObjcetID != 0 &&  !m_ADObjcetMap.ContainsKey(m_ANObjcetID) )
			{
				m_ADObjcetMap.Add(m_ANObjcetID, this);
			}
		}

		public void UnRegister()
		{
			ADObject registered;
			if( m_ADObjcetMap.TryGetValue(m_ANObjcetID, out registered) && ReferenceEquals(registered, this) )
				m_ADObjcetMap.Remove(m_ANObjcetID);
		}

		public static ADObject FindADObjcet(uint ObjID)
		{
			if( m_ADObjcetMap.ContainsKey(ObjID) )
				return m_ADObjcetMap[ObjID];

			return null;
		}

		public void Send(UInt16 rfcID, Target target, params object[] objs )
		{
			if( ZenriMexMgr.isMultiGame )
			{
				if (target == Target.All) {
					// Target.All goes out as player id 0; any other target sends nothing in
					// multiplayer.
					Send (rfcID, (byte)0, objs);
				} else if (target == Target.Host) {
					Send (rfcID, ZenriMexMgr.HostPlayerID, objs);
				}
			} else 
			{
				// Single player runs the call locally, whatever the target.
				Execute( rfcID, objs );
			}
		}

		public void Send(UInt16 rfcID, byte PlayerID, params object[] objs )
		{
			if( ZenriMexMgr.isMultiGame )
			{
				ArdorServerCaller.Instance.C2S_ForwardPacket(m_ANObjcetID, rfcID, PlayerID, objs);
			} else 
			{
				Execute( rfcID, objs );
			}
		}

		public void Execute(UInt16 rfcID,  params object[] objs)
		{
			// Ids with no marked method are ignored.
			if( m_RFCs.ContainsKey(rfcID))
			{
				CachedFunc func = m_RFCs[rfcID];

				try
				{			
					ParameterInfo[] SendParams = func.func.GetParameters();
					
					// A method taking only object[] receives all arguments as one array; otherwise
					// they are matched by position, e.g. (1, "a") fills two parameters.
					if( SendParams.Length == 1 && SendParams[0].ParameterType == typeof(object[]) )
					{
						func.func.Invoke(func.obj, new object[]{ objs } );
					}
					else
					{
						func.func.Invoke(func.obj, objs );
					}
				}
				catch(Exception)
				{
					string str = String.Empty;
					if( objs != null )
					{
						for( int i = 0; i < objs.Length; i++ )
						{
							if( i != 0 ) str += ", ";
							str += objs[i].GetType().ToString();
						}
					}
				}
			}
		}

		private void RebuildMethodList()
		{
			m_RFCs.Clear();

			// Scanned once in Awake, so components added later are not found; for a repeated id
			// the first method found wins.
			MonoBehaviour[] coms = GetComponentsInChildren<MonoBehaviour>();
			for( int i = 0, max = coms.Length; i < max; i++ )
			{
				MonoBehaviour mono = coms[i];

				Type t = mono.GetType();
				
				MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				
				for( int j = 0; j < methods.Length; j++ )
				{
					if( methods[j].IsDefined(typeof(SRFC),true))
					{
						CachedFunc func;
						func = new CachedFunc();
						func.obj = mono;
						func.func = methods[j];
						SRFC rfc = (SRFC)func.func.GetCustomAttributes(typeof(SRFC), true)[0];
						func.id = rfc.id;

						if(!m_RFCs.ContainsKey(rfc.id))
						{
							m_RFCs.Add(rfc.id, func);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only objects in the registry map are reached, so those with id zero keep their owner.
		/// </summary>
		public static void SetOwnerID( byte OwnerID )
		{
			foreach( KeyValuePair< uint, ADObject > item in m_ADObjcetMap )
			{
				// 호스트 소유이며 지속되지 않는 오브젝트들만 오너 변경
				if( item.Value.m_OwnerPlayerID == ZenriMexMgr.HostPlayerID && !item.Value.m_Persistent )
				{
					item.Value.m_OwnerPlayerID = OwnerID;

					CharacterControl user = item.Value.GetComponent< CharacterControl >();

					if( user != null )
					{
					}
				}
			}
		}
	}
}
