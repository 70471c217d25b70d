// Stand-in for Octodiff (namespace Octodiff.Core): the four types that the interfaces in src/Octodiff name.
namespace Octodiff.Core
{
	/// <summary> The signature of a file: its chunks' checksums and hashes. </summary>
	public class Signature
	{
	}

	/// <summary> Checksum and hash of one chunk of a file. </summary>
	public class ChunkSignature
	{
	}

	/// <summary> A checksum that can roll forward one byte at a time. </summary>
	public interface IRollingChecksum
	{
	}

	/// <summary> A span of the basis file. </summary>
	public class DataRange
	{
	}
}
