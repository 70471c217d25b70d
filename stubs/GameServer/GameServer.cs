// Stands in for the game's servers (not rebuilt): the game server's TCP side. Each connection is a
// Session; each request is read with the project's own packet code (its id is a C2SMethodPacketID,
// its arguments are those of the ArdorServerCaller method of that name, read by Packet.Read) and
// handed to the GameServer method of the same name, with the session first. Each job's answers are
// in a file of their own (partial class GameServer); the accounts are in Accounts.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ZenriMex;

public partial class GameServer
{
	public readonly Accounts accounts;
	public readonly int port;
	public readonly int httpPort;
	readonly string m_Content;
	// One request at a time: Packet's coding is not thread-safe, and the accounts are shared.
	readonly object m_Lock = new object();
	/// <summary>
	/// Set where the server runs in its client's process (the tests), whose Packet coding it shares: each connection's
	/// answers then wait here until that process's own thread runs them (Pump), between its frames.
	/// </summary>
	public List<Action> pending;
	readonly List<Session> m_Sessions = new List<Session>();
	TcpListener m_Tcp;

	/// <param name="content">the folder that stands for Assets/ (the CDN is its CDN/ folder)</param>
	public GameServer(int port, int httpPort, string content, string starterFile)
	{
		this.port = port;
		this.httpPort = httpPort;
		m_Content = content;
		UnityEngine.Engine.ContentPath = content;	// the game's tables, where the answers use them
		// NHAssets without bundles loads a GameData table through Resources, by its path past "Resources/": read here from Assets.
		UnityEngine.Engine.AssetSource = (path, type) => path.StartsWith("Assets/") ? null : UnityEngine.Resources.LoadAssetAtPath("Assets/BundleResources/" + path + ".txt", type);
		accounts = new Accounts(starterFile);
	}

	public void Start()
	{
		m_Tcp = new TcpListener(IPAddress.Loopback, port);
		m_Tcp.Start();
		StartHttp();
		new Thread(Accept) { IsBackground = true }.Start();
		Log("game server on 127.0.0.1:{0}, CDS/CDN on http://127.0.0.1:{1}/ ({2})", port, httpPort, m_Content);
	}

	public void Stop()
	{
		m_Tcp.Stop();
		StopHttp();
		lock (m_Lock)
			foreach (Session s in m_Sessions)
				s.socket.Close();
	}

	public static void Log(string format, params object[] args)
	{
		Console.WriteLine("[server] " + format, args);
	}

	void Accept()
	{
		while (true)
		{
			Socket socket;
			try
			{
				socket = m_Tcp.AcceptSocket();
			}
			catch (Exception)
			{
				return;
			}
			socket.NoDelay = true;
			Session s = new Session(socket);
			new Thread(() => Run(s)) { IsBackground = true }.Start();
		}
	}

	// The server speaks first (S2C_ConnectInfo: the address to reconnect to); then one frame after
	// another: an int32 length, the ushort request id, the arguments.
	void Run(Session s)
	{
		Do(() => {
			m_Sessions.Add(s);
			IPEndPoint local = (IPEndPoint)s.socket.LocalEndPoint;
			s.Send(S2CMethodPacketID._S2C_ConnectInfo, new byte[0], System.Text.Encoding.UTF8.GetBytes(local.Address.ToString()), (ushort)local.Port);
		});
		byte[] head = new byte[4];
		try
		{
			while (ReadFull(s.socket, head))
			{
				byte[] frame = new byte[BitConverter.ToInt32(head, 0)];
				if (!ReadFull(s.socket, frame))
					break;
				Do(() => Dispatch(s, new BinaryReader(new MemoryStream(frame))));
			}
		}
		catch (Exception e)
		{
			Log("connection dropped: {0}", e.Message);
		}
		lock (m_Lock)
		{
			m_Sessions.Remove(s);
			LeaveTown(s);
			if (s.account != null)
				s.account.session = null;
		}
		s.socket.Close();
	}

	void Do(Action answer)
	{
		lock (m_Lock)
			if (pending != null)
				pending.Add(answer);
			else
				answer();
	}

	public void Pump()
	{
		lock (m_Lock)
		{
			foreach (Action answer in pending)
				answer();
			pending.Clear();
		}
	}

	static bool ReadFull(Socket socket, byte[] buf)
	{
		int got = 0;
		while (got < buf.Length)
		{
			int n = socket.Receive(buf, got, buf.Length - got, SocketFlags.None);
			if (n <= 0)
				return false;
			got += n;
		}
		return true;
	}

	// The request's name, its argument types (from ArdorServerCaller) and its answer here, by id.
	class Route
	{
		public string name;
		public Type[] args;
		public MethodInfo answer;
	}
	static readonly Dictionary<ushort, Route> s_Routes = new Dictionary<ushort, Route>();

	static Route FindRoute(ushort id)
	{
		Route r;
		if (s_Routes.TryGetValue(id, out r))
			return r;
		if (Enum.IsDefined(typeof(C2SMethodPacketID), id))
		{
			r = new Route();
			r.name = ((C2SMethodPacketID)id).ToString().TrimStart('_');
			// An overloaded request (C2S_InviteTeam) is read by the form its answer takes (the one that sends).
			MethodInfo answer = typeof(GameServer).GetMethod(r.name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			MethodInfo caller = Array.Find(typeof(ArdorServerCaller).GetMethods(), m => m.Name == r.name && (answer == null || m.GetParameters().Length + 1 == answer.GetParameters().Length));
			if (caller != null)
			{
				r.args = Array.ConvertAll(caller.GetParameters(), p => p.ParameterType);
				r.answer = answer;
			}
		}
		s_Routes[id] = r;
		return r;
	}

	void Dispatch(Session s, BinaryReader br)
	{
		ushort id = br.ReadUInt16();
		Route r = FindRoute(id);
		MethodInfo answer = r != null && r.args != null ? RoomAnswer(s, r.name) ?? r.answer : null;	// a room's game may answer on its own (Modes.cs)
		if (answer == null)
		{
			// No answer here: logged, and failed as the server fails a request (the client ends its
			// wait on S2C_ErrCode).
			Log("no answer for {0}", r != null ? r.name : "request id " + id);
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.SvrErr, id);
			return;
		}
		if (r.name != "C2S_SendPing")
			Log("{0}", r.name);
		object[] args = new object[r.args.Length + 1];
		args[0] = s;
		for (int i = 0; i < r.args.Length; i++)
		{
			object v = Packet.Read(br, r.args[i]);
			args[i + 1] = r.args[i].IsEnum ? Enum.ToObject(r.args[i], v) : v;
		}
		try
		{
			answer.Invoke(this, args);
			if (s.account != null && m_Rooms.ContainsKey(s.account))
				LeaveTown(s);	// 방에 든 플레이어는 마을을 떠났다 (Town.cs)
		}
		catch (TargetInvocationException e)
		{
			Log("{0} failed: {1}", r.name, e.InnerException);
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.SvrErr, id);
		}
	}
}

/// <summary>
/// One client's connection: what it sends goes out as the client's ClientCore reads it.
/// </summary>
public class Session
{
	public readonly Socket socket;
	public Account account;
	public ulong vid;			// the sign-in id of a login waiting for its nickname
	public byte playerID;		// the player's id in the town (its townNo) or room (as S2C_RoomMyPcInfo told the client)
	public DateTime stepStart;	// when the stay-online step under way began (Events.cs)
	public NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor townActor;	// its actor in the town, while it stands there, where it last moved (Town.cs)
	public byte townNo;			// its number in the town, its player id there (Town.cs)

	public Session(Socket socket)
	{
		this.socket = socket;
	}

	public void Send(S2CMethodPacketID id, params object[] args)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(stream);
		bw.Write(0);
		bw.Write((ushort)id);
		Packet.Write(bw, args);
		bw.Flush();
		stream.Position = 0;
		bw.Write((int)stream.Length - 4);
		bw.Flush();
		try
		{
			socket.Send(stream.GetBuffer(), 0, (int)stream.Length, SocketFlags.None);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// A message that NHAsyncServerCaller reads into its Params_S2C_X class: its fields in order.
	/// </summary>
	public void Send(object parameters)
	{
		Type t = parameters.GetType();
		FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance);
		Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
		Send((S2CMethodPacketID)Enum.Parse(typeof(S2CMethodPacketID), t.Name.Substring("Params".Length)),
			Array.ConvertAll(fields, f => f.GetValue(parameters)));
	}
}
