/*
 * Declares a signature writer taking hash and rolling-checksum metadata, then chunk signatures.
 */
namespace Octodiff.Core
{
    public interface ISignatureWriter
    {
        void WriteMetadata(IHashAlgorithm hashAlgorithm, IRollingChecksum rollingChecksumAlgorithm, byte[] hash);
        void WriteChunk(ChunkSignature signature);
    }
}
