using System;

namespace ZenriMex
{
	/// <summary>
	/// Marks a method with a call ID. On the S2C handlers and on the game objects' RPC methods it
	/// is the ID the method answers to (ADObject maps incoming IDs to the marked methods); on the
	/// C2S callers it names the S2C packets that answer the request, and how a reconnect treats the
	/// pending request. A method may carry several.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class SRFC : Attribute
	{
		public ushort id;
		public eReconnectProcess reconnectProcess = eReconnectProcess.Maintain;

		public SRFC(ushort id)
		{
			this.id = id;
		}
	}
}
