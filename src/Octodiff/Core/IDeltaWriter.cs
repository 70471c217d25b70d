/*
 * Declares a delta writer that takes metadata, copy commands over data ranges, data commands read
 * from a stream, and Finish.
 */
using System.IO;

namespace Octodiff.Core
{
    public interface IDeltaWriter
    {
        void WriteMetadata(IHashAlgorithm hashAlgorithm, byte[] expectedNewFileHash);
        void WriteCopyCommand(DataRange segment);
        void WriteDataCommand(Stream source, long offset, long length);
        void Finish();
    }
}
