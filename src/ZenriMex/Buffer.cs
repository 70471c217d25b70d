using System.IO;

namespace ZenriMex
{
	/// <summary>
	/// One packet's bytes with a reader and a writer over them. A packet received by ClientCore
	/// holds its whole frame: the 4-byte length, then the ushort method ID and the arguments;
	/// BeginReading starts after the length, at the method ID, and BaseStream.Length counts the
	/// length bytes too. A Buffer made with Create starts reading at its first byte.
	/// </summary>
	public class Buffer
	{
		MemoryStream m_Stream;
		BinaryWriter m_Writer;
		BinaryReader m_Reader;
		int m_ReadOffset = 0;

		Buffer(MemoryStream stream, int readOffset)
		{
			m_Stream = stream;
			m_Writer = new BinaryWriter(m_Stream);
			m_Reader = new BinaryReader(m_Stream);
			m_ReadOffset = readOffset;
		}

		public static Buffer Create()
		{
			return new Buffer(new MemoryStream(), 0);
		}

		/// <summary>
		/// A received frame; reading starts after its length bytes.
		/// </summary>
		internal static Buffer CreateFrame(byte[] data, int offset, int count)
		{
			MemoryStream stream = new MemoryStream(count);
			stream.Write(data, offset, count);
			return new Buffer(stream, ClientCore.HEADER_SIZE);
		}

		/// <summary>
		/// append false empties the buffer first; true writes after what it holds.
		/// </summary>
		public BinaryWriter BeginWriting(bool append)
		{
			if (!append)
				m_Stream.SetLength(0);
			m_Stream.Position = m_Stream.Length;
			return m_Writer;
		}

		/// <summary>
		/// Each call starts again from the beginning of the packet.
		/// </summary>
		public BinaryReader BeginReading()
		{
			m_Stream.Position = m_ReadOffset;
			return m_Reader;
		}

		internal MemoryStream stream { get { return m_Stream; } }
	}
}
