using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace ZenriMex
{
	/// <summary>
	/// The one TCP connection to the game server. Every packet goes as a frame: a little-endian
	/// int32 with the number of bytes that follow, then the ushort method ID, then the arguments.
	/// The socket works on its own threads; what it receives, and the connect and disconnect events,
	/// wait in a queue until Update hands them to onConnect, onRecv and onDisconnect on the caller's
	/// thread, in the order they happened.
	/// </summary>
	public class ClientCore
	{
		public const int HEADER_SIZE = 4;
		// A frame must hold at least the method ID; a length outside this range cannot be a frame,
		// and the stream after it cannot be followed, so the connection is dropped.
		const int MIN_FRAME_SIZE = 2;
		const int MAX_FRAME_SIZE = ushort.MaxValue;

		public delegate void OnConnect(bool success, string message);
		public delegate void OnDisconnect();
		public delegate void OnRecv(Buffer buffer);

		public OnConnect onConnect;
		public OnDisconnect onDisconnect;
		public OnRecv onRecv;

		class ConnectEvent
		{
			public bool success;
			public string message;
		}
		static readonly object DisconnectEvent = new object();

		object m_Lock = new object();
		Socket m_Socket = null;
		ConState m_State = ConState.NotConnected;
		bool m_NoDelay = false;
		Queue<object> m_Events = new Queue<object>();

		const int RECV_BUF_SIZE = 8192;
		byte[] m_Pending = new byte[RECV_BUF_SIZE];
		int m_PendingLen = 0;
		long m_LastRecvPckTick = 0;

		Buffer m_SendBuffer = null;

		public ClientCore() { }

		public ConState conState
		{
			get { lock (m_Lock) { return m_State; } }
		}

		public bool noDelay
		{
			get { return m_NoDelay; }
			set
			{
				lock (m_Lock)
				{
					m_NoDelay = value;
					if (m_Socket != null && m_State == ConState.Connected)
						m_Socket.NoDelay = value;
				}
			}
		}

		/// <summary>
		/// Starts connecting and returns at once; onConnect tells the outcome from Update. False
		/// when the attempt cannot even start. A connection still open is closed first, silently.
		/// </summary>
		public bool Connect(IPEndPoint endPoint)
		{
			lock (m_Lock)
			{
				CloseSocket();
				m_Events.Clear();
				m_PendingLen = 0;

				if (endPoint == null || endPoint.Address == null)
					return false;

				Socket socket = null;
				try
				{
					socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
					m_Socket = socket;
					m_State = ConState.Connecting;
					socket.BeginConnect(endPoint, OnConnected, socket);
				}
				catch (Exception)
				{
					if (socket != null)
						socket.Close();
					m_Socket = null;
					m_State = ConState.NotConnected;
					return false;
				}
			}
			return true;
		}

		void OnConnected(IAsyncResult ar)
		{
			Socket socket = (Socket)ar.AsyncState;
			lock (m_Lock)
			{
				if (socket != m_Socket)
					return;

				ConnectEvent ev = new ConnectEvent();
				try
				{
					socket.EndConnect(ar);
					socket.NoDelay = m_NoDelay;
					m_State = ConState.Connected;
					m_LastRecvPckTick = DateTime.Now.Ticks;
					ev.success = true;
					ev.message = string.Empty;
					m_Events.Enqueue(ev);
				}
				catch (Exception e)
				{
					CloseSocket();
					ev.success = false;
					ev.message = e.Message;
					m_Events.Enqueue(ev);
					return;
				}
			}
			BeginReceive(new Receiving(socket));
		}

		// One socket's receive, with its own buffer.
		class Receiving
		{
			public Socket socket;
			public byte[] buf = new byte[RECV_BUF_SIZE];

			public Receiving(Socket socket)
			{
				this.socket = socket;
			}
		}

		void BeginReceive(Receiving recv)
		{
			try
			{
				recv.socket.BeginReceive(recv.buf, 0, recv.buf.Length, SocketFlags.None, OnReceived, recv);
			}
			catch (Exception)
			{
				Lost(recv.socket);
			}
		}

		void OnReceived(IAsyncResult ar)
		{
			Receiving recv = (Receiving)ar.AsyncState;
			int count;
			try
			{
				count = recv.socket.EndReceive(ar);
			}
			catch (Exception)
			{
				count = 0;
			}

			lock (m_Lock)
			{
				if (recv.socket != m_Socket)
					return;

				if (count <= 0 || !TakeFrames(recv.buf, count))
				{
					Lost(recv.socket);
					return;
				}
			}
			BeginReceive(recv);
		}

		/// <summary>
		/// Adds the bytes just received and queues every frame they complete; a frame still short
		/// of bytes waits for the next receive. False when a length cannot be a frame.
		/// </summary>
		bool TakeFrames(byte[] data, int count)
		{
			if (m_PendingLen + count > m_Pending.Length)
			{
				byte[] bigger = new byte[Math.Max(m_Pending.Length * 2, m_PendingLen + count)];
				System.Buffer.BlockCopy(m_Pending, 0, bigger, 0, m_PendingLen);
				m_Pending = bigger;
			}
			System.Buffer.BlockCopy(data, 0, m_Pending, m_PendingLen, count);
			m_PendingLen += count;

			int pos = 0;
			while (m_PendingLen - pos >= HEADER_SIZE)
			{
				int size = m_Pending[pos] | (m_Pending[pos + 1] << 8) | (m_Pending[pos + 2] << 16) | (m_Pending[pos + 3] << 24);
				if (size < MIN_FRAME_SIZE || size > MAX_FRAME_SIZE)
					return false;

				if (m_PendingLen - pos < HEADER_SIZE + size)
					break;

				m_Events.Enqueue(Buffer.CreateFrame(m_Pending, pos, HEADER_SIZE + size));
				m_LastRecvPckTick = DateTime.Now.Ticks;
				pos += HEADER_SIZE + size;
			}

			if (pos > 0)
			{
				System.Buffer.BlockCopy(m_Pending, pos, m_Pending, 0, m_PendingLen - pos);
				m_PendingLen -= pos;
			}
			return true;
		}

		/// <summary>
		/// The connection broke or the server closed it.
		/// </summary>
		void Lost(Socket socket)
		{
			lock (m_Lock)
			{
				if (socket != m_Socket)
					return;
				CloseSocket();
				m_Events.Enqueue(DisconnectEvent);
			}
		}

		void CloseSocket()
		{
			if (m_Socket != null)
			{
				try
				{
					if (m_State == ConState.Connected)
						m_Socket.Shutdown(SocketShutdown.Both);
				}
				catch (Exception)
				{
				}
				m_Socket.Close();
				m_Socket = null;
			}
			m_State = ConState.NotConnected;
			m_PendingLen = 0;
		}

		/// <summary>
		/// Call once per frame: hands over what the socket queued since the last call. One event is
		/// taken at a time, so if a handler throws, the rest stay queued for the next call.
		/// </summary>
		public void Update()
		{
			while (true)
			{
				object ev;
				lock (m_Lock)
				{
					if (m_Events.Count == 0)
						return;
					ev = m_Events.Dequeue();
				}

				if (ev == DisconnectEvent)
				{
					if (onDisconnect != null)
						onDisconnect();
				}
				else if (ev is ConnectEvent)
				{
					ConnectEvent con = (ConnectEvent)ev;
					if (onConnect != null)
						onConnect(con.success, con.message);
				}
				else
				{
					if (onRecv != null)
						onRecv((Buffer)ev);
				}
			}
		}

		/// <summary>
		/// Starts a packet with the method ID; the caller writes the arguments to the writer and
		/// then calls EndSend.
		/// </summary>
		public BinaryWriter BeginSend(ushort id)
		{
			m_SendBuffer = Buffer.Create();
			BinaryWriter bw = m_SendBuffer.BeginWriting(false);
			bw.Write(0);
			bw.Write(id);
			return bw;
		}

		/// <summary>
		/// Fills in the frame length and sends the packet. Without a connection it is dropped; a
		/// failed send drops the connection.
		/// </summary>
		public void EndSend()
		{
			if (m_SendBuffer == null)
				return;

			MemoryStream stream = m_SendBuffer.stream;
			m_SendBuffer = null;

			int length = (int)stream.Length;
			stream.Position = 0;
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(length - HEADER_SIZE);
			bw.Flush();

			Socket socket;
			lock (m_Lock)
			{
				if (m_State != ConState.Connected)
					return;
				socket = m_Socket;
			}

			try
			{
				socket.Send(stream.GetBuffer(), 0, length, SocketFlags.None);
			}
			catch (Exception)
			{
				Lost(socket);
			}
		}

		/// <summary>
		/// Closes the connection; onDisconnect follows from the next Update, as for a connection
		/// the server dropped. An attempt still connecting is dropped without an event.
		/// </summary>
		public void Disconnect()
		{
			lock (m_Lock)
			{
				if (m_Socket == null)
					return;
				bool wasConnected = (m_State == ConState.Connected);
				CloseSocket();
				if (wasConnected)
					m_Events.Enqueue(DisconnectEvent);
			}
		}

		/// <summary>
		/// Counts the connection as having just received a packet.
		/// </summary>
		public void ResetLastRecvPckTikc()
		{
			lock (m_Lock)
			{
				m_LastRecvPckTick = DateTime.Now.Ticks;
			}
		}
	}
}
