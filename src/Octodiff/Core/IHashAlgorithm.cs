/*
 * Declares a named hash with a fixed length, computed over a stream or a byte range.
 */
using System.IO;

namespace Octodiff.Core
{
    public interface IHashAlgorithm
    {
        string Name { get; }
        int HashLength { get; }

        byte[] ComputeHash(Stream stream);
        byte[] ComputeHash(byte[] buffer, int offset, int length);
    }
}
