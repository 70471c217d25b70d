/*
 * Tests ClientCore over a real loopback TCP connection, with the test's own accepted socket as the
 * server. A frame on the wire is a four-byte length of the rest, then a two-byte method ID and the
 * arguments. ReadFrame and Frame read and build these frames on the server side. ClientCore
 * reports the connection and hands received data to the game only inside Update, so every wait
 * goes through Pump. Each test starts with ConnectTo and closes the client, the accepted socket
 * and the listener at the end.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Keeps the arguments of S2C_GetUserInfo so the test can compare them with what was
        /// written. The item and deck arrays are not kept.
        /// </summary>
        class UserInfoExecer : S2CMethodExecer
        {
            public eCharacterKind kind;
            public int exp;
            public SummonsInfo[] summons;
            public string name;

            public override void S2C_GetUserInfo(eCharacterKind kind, int Exp, ItemEquipInfoForOtherUser[] itemEquipInfos, DeckInfo[] DeckInfos, SummonsInfo[] SummonsInofs, string name)
            {
                this.kind = kind;
                this.exp = Exp;
                this.summons = SummonsInofs;
                this.name = name;
            }
        }

        /// <summary>
        /// Reads the message ID from the SRFC attribute on the handler of that name. The test then
        /// sends with the same ID the execer dispatches on, not a number of its own.
        /// </summary>
        static ushort IdOf(string handler)
        {
            return ((SRFC)Attribute.GetCustomAttribute(typeof(S2CMethodExecer).GetMethod(handler), typeof(SRFC))).id;
        }

        // Pumps Update, as the game does once a frame, until the condition holds.
        static void Pump(ClientCore core, Func<bool> until)
        {
            // The five-second limit makes a lost message fail the test instead of hanging it. The
            // short sleep gives the socket time between Updates.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!until())
            {
                Assert.True(DateTime.Now < end, "timed out");
                core.Update();
                Thread.Sleep(5);
            }
        }

        static ClientCore ConnectTo(TcpListener listener, out Socket server)
        {
            ClientCore core = new ClientCore();
            bool connected = false;
            core.onConnect = delegate (bool ok, string msg) { connected = ok; };
            // The connect result reaches onConnect only through Update, so after AcceptSocket the
            // test pumps until it has come.
            Assert.True(core.Connect((IPEndPoint)listener.LocalEndpoint));
            server = listener.AcceptSocket();
            Pump(core, () => connected);
            Assert.Equal(ConState.Connected, core.conState);
            return core;
        }

        static byte[] ReadFrame(Socket server)
        {
            // Returns the body after the four-byte length, starting at the two-byte method ID.
            byte[] head = ReadExactly(server, 4);
            return ReadExactly(server, BitConverter.ToInt32(head, 0));
        }

        static byte[] ReadExactly(Socket s, int count)
        {
            // Receive may return fewer bytes than asked for, so it loops until the count is
            // filled.
            byte[] data = new byte[count];
            int got = 0;
            while (got < count)
                got += s.Receive(data, got, count - got, SocketFlags.None);
            return data;
        }

        /// <summary>
        /// The written length, 2 + args.Length, covers the ID and the arguments but not itself. A
        /// ping with one int gives length 6 and ten bytes in all.
        /// </summary>
        static byte[] Frame(ushort id, byte[] args)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(2 + args.Length);
            bw.Write(id);
            bw.Write(args);
            return ms.ToArray();
        }

        [Fact]
        public void SentStructArrayAndStringReadBackAlike()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Socket server;
            ClientCore core = ConnectTo(listener, out server);

            SummonsInfo[] summons = new SummonsInfo[2];
            // Edge values such as ulong.MaxValue, a negative skill point and a gem slot of 255
            // check that each field keeps its size and sign through writing and reading.
            summons[0].m_OID = 25315; summons[0].m_KindID = 326; summons[0].m_Exp = 1200; summons[0].m_Reinforce = 3; summons[0].m_GemSlot = 255;
            summons[1].m_OID = ulong.MaxValue; summons[1].m_KindID = 7; summons[1].m_SkillUpPoint = -2; summons[1].m_Intimacy = 99;

            // The path of ZenriMexMgr.SendSRFC.
            BinaryWriter bw = core.BeginSend(IdOf("S2C_GetUserInfo"));
            // Arguments go in the handler's parameter order. The name mixes non-ASCII and ASCII
            // characters so the string encoding is checked both ways.
            Packet.Write(bw, eCharacterKind.Archer, 777, new ItemEquipInfoForOtherUser[0], new DeckInfo[0], summons, "아르도르 Ardor");
            core.EndSend();

            UserInfoExecer execer = new UserInfoExecer();
            // The server side feeds the frame to a client-side execer, so one test covers both
            // Packet.Write and the execer's reading.
            execer.DoExecer(new BinaryReader(new MemoryStream(ReadFrame(server))));

            Assert.Equal(eCharacterKind.Archer, execer.kind);
            Assert.Equal(777, execer.exp);
            // Assert.Equal compares the struct arrays element by element, and each element field
            // by field.
            Assert.Equal(summons, execer.summons);
            Assert.Equal("아르도르 Ardor", execer.name);

            core.Disconnect();
            server.Close();
            listener.Stop();
        }

        [Fact]
        public void ReplyIsHandedOverInUpdate()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Socket server;
            ClientCore core = ConnectTo(listener, out server);
            ZenriMex.Buffer received = null;
            core.onRecv = delegate (ZenriMex.Buffer buffer) { received = buffer; };

            // Method 8 with one int argument. The body is the ID 8 as two bytes, then 1 as four
            // bytes, low byte first, as BinaryWriter writes them.
            Packet.Write(core.BeginSend(8), 1);
            core.EndSend();
            Assert.Equal(new byte[] { 8, 0, 1, 0, 0, 0 }, ReadFrame(server));

            server.Send(Frame((ushort)S2CMethodPacketID._S2C_SendPing, BitConverter.GetBytes(1)));
            Thread.Sleep(50);
            Assert.Null(received);      // nothing reaches the game outside Update
            Pump(core, () => received != null);

            // The buffer starts at the method ID, with the length prefix removed. After the ID and
            // the int nothing is left, so Position equals Length.
            BinaryReader br = received.BeginReading();
            Assert.Equal((ushort)S2CMethodPacketID._S2C_SendPing, br.ReadUInt16());
            Assert.Equal(1, br.ReadInt32());
            Assert.Equal(br.BaseStream.Length, br.BaseStream.Position);

            core.Disconnect();
            server.Close();
            listener.Stop();
        }

        [Fact]
        public void ShortFrameWaitsAndBrokenFrameDisconnects()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Socket server;
            ClientCore core = ConnectTo(listener, out server);
            int packets = 0;
            bool disconnected = false;
            core.onRecv = delegate (ZenriMex.Buffer buffer) { packets++; };
            core.onDisconnect = delegate () { disconnected = true; };

            // A frame arriving in pieces is handed over whole, once.
            byte[] frame = Frame((ushort)S2CMethodPacketID._S2C_SendPing, BitConverter.GetBytes(42));
            // The first five bytes are the four-byte length and half of the ID, so one Update must
            // not deliver anything.
            server.Send(frame, 0, 5, SocketFlags.None);
            Thread.Sleep(50);
            core.Update();
            Assert.Equal(0, packets);
            // The remaining five bytes complete the ten-byte frame, and Pump waits until it is
            // handed over once.
            server.Send(frame, 5, frame.Length - 5, SocketFlags.None);
            Pump(core, () => packets == 1);

            // A length that cannot hold a method ID cannot be a frame: the connection is dropped.
            server.Send(new byte[] { 1, 0, 0, 0, 9 });
            // A length of 1 leaves one body byte, fewer than the two an ID needs. The client
            // disconnects without calling onRecv, so the count stays at 1.
            Pump(core, () => disconnected);
            Assert.Equal(1, packets);
            Assert.Equal(ConState.NotConnected, core.conState);

            server.Close();
            listener.Stop();
        }
    }
}
