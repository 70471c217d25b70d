/*
 * Writes and reads values with BinaryWriter and BinaryReader according to their runtime type. On
 * first use, BuildMethodList scans the static methods of ReadPacket and WritePacket for PacketAttr
 * and maps each tagged type to its method. Write and Read try those maps first, then fall back to
 * a single byte for enums and a marshaled byte copy for other value types. The maps, the built
 * flag and the reused argument arrays are static and shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

namespace ZenriMex
{	
	//------------------------------
	// 패킷 클래스
	//------------------------------
	public class Packet
	{
		/// <summary>
		/// Keyed by the Type named in each method's PacketAttr; lookups need an exact type match,
		/// so any other type falls through to the fallbacks.
		/// </summary>
		static Dictionary<Type, MethodInfo> m_ReadPacketFunMap = new Dictionary<Type, MethodInfo>();
		static Dictionary<Type, MethodInfo> m_WritePacketFunMap = new Dictionary<Type, MethodInfo>();
		static bool m_BuildPacketFun = false;
		
		/// <summary>
		/// Reused for every reflective write instead of allocating one per call; both slots are
		/// overwritten right before each Invoke.
		/// </summary>
		static object[] WirteParam = new object[2];
		public static void Write(BinaryWriter bw, params object[] objs)
		{
			// A null argument is skipped and adds no bytes, so the next value takes its place in
			// the stream.
			for(int i=0,max=objs.Length;i<max;i++)
			{
				object obj = objs[i];
				if(obj == null)
					continue;
				// WriteObject's bool result is ignored here, so a reference type with no
				// registered writer adds nothing to the stream.
				WriteObject( bw, obj );
			}
		}
		
		static bool 	WriteObject(BinaryWriter bw, object obj)
		{
			if(m_BuildPacketFun == false)
				BuildMethodList();
			
			Type type = obj.GetType();			
			MethodInfo objMethodInfo;
			if(m_WritePacketFunMap.TryGetValue(type, out objMethodInfo))
			{
				WirteParam[0] = bw;
				WirteParam[1] = obj;
				objMethodInfo.Invoke(null, WirteParam);
			}
			else if(type.IsEnum)
			{
				// The enum value is written as one byte; the unboxing cast succeeds only for enums
				// whose underlying type is byte.
				bw.Write((byte)obj); 
			}
			else if(type.IsValueType)
			{
				// Structs with no registered writer go through StructToBuf, so their bytes follow
				// the marshaled layout.
				StructToBuf(bw, obj);
			}
			else
				return false;
				
			return true;
		}
		
		static object[] ReadParam = new object[1];
		public static object Read(BinaryReader br, Type type)
		{			
			if(m_BuildPacketFun == false)
				BuildMethodList();
			
			MethodInfo objMethodInfo;
			if(m_ReadPacketFunMap.TryGetValue(type, out objMethodInfo))
			{
				ReadParam[0] 		= br;
				object obj = objMethodInfo.Invoke(null, ReadParam);
				return obj;
			}
			else if(type.IsEnum)
			{
				// Returns the value boxed as a byte, not as the requested enum type, so the caller
				// converts it.
				return br.ReadByte(); 
			}
			else if(type.IsValueType)
			{
				return BufToStruct(br, type); 
			}
			
			// Reached for reference types with no registered reader.
			return null;
		}
		
		static void BuildMethodList()
		{
			// Clearing first lets a retry start empty: Add throws if two tagged methods name the
			// same type, and because the flag is set only at the end, the next call scans again.
			m_ReadPacketFunMap.Clear();
			Type type = typeof(ReadPacket);
			MethodInfo[] infos = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			for( int i = 0; i < infos.Length; i++ )
			{
				if (infos[i].IsDefined(typeof(PacketAttr), true))
				{
					// PacketAttr allows several attributes per method, but only the first one
					// found is registered.
					PacketAttr info = (PacketAttr)infos[i].GetCustomAttributes(typeof(PacketAttr), true)[0];
					m_ReadPacketFunMap.Add(info.m_Type, infos[i]);
				}
			}
			
			m_WritePacketFunMap.Clear();
			type  = typeof(WritePacket);
			infos = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			for( int i = 0; i < infos.Length; i++ )
			{
				if (infos[i].IsDefined(typeof(PacketAttr), true))
				{
					PacketAttr info = (PacketAttr)infos[i].GetCustomAttributes(typeof(PacketAttr), true)[0];
					m_WritePacketFunMap.Add(info.m_Type, infos[i]);
				}
			}
			
			m_BuildPacketFun = true;
		}
		
		//구조체를 바이트로 변환하되 캐스팅 과정은 사용하지 않는다. 
		public static void StructToBuf(BinaryWriter bw, object Str)   
		{   
			// Marshal.SizeOf gives the unmanaged size, so the byte count follows the marshaled
			// layout, including any padding.
			int size = Marshal.SizeOf(Str);   
			byte[] Buffer = new byte[size];   
			
			IntPtr bufferIntPtr = Marshal.AllocHGlobal(size); //메모리에 버퍼 공간 할당
			// 구조체를 IntPtr로 복사
			Marshal.StructureToPtr(Str, bufferIntPtr, false); 
			// IntPtr을 System.Byte[]로 복사
			Marshal.Copy(bufferIntPtr, Buffer, 0, size);
			// 힙에 할당된 메모리 돌려줌
			Marshal.FreeHGlobal( bufferIntPtr ); 
			bw.Write(Buffer);
		}
		
		//바이트를 구조체로 변환하되 캐스팅 과정은 사용하지 않는다. 
		public static object BufToStruct(BinaryReader br, Type StrType)   
		{
			int size = Marshal.SizeOf(StrType);   
			byte[] Buffer = new byte[size];   
			
			br.Read(Buffer, 0, size);
			
			object Str = Activator.CreateInstance(StrType);
			
			IntPtr bufferIntPtr = Marshal.AllocHGlobal(size); //메모리에 버퍼 공간 할당   
			Marshal.Copy(Buffer, 0, bufferIntPtr, size);        //버퍼의 내용을 비관리 메모리 영역으로 복사   
			Str = Marshal.PtrToStructure(bufferIntPtr, Str.GetType());       //비관리 메모리 영역의 데이터를 구조체로 변환   
			Marshal.FreeHGlobal(bufferIntPtr);       //비관리 메모리 영역 해제   
			
			return Str;
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class PacketAttr : Attribute
	{
		public Type 	m_Type;
		public PacketAttr(Type type)
		{
			m_Type = type;
		}
	}	
}
