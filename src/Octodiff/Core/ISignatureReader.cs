/*
 * Declares a reader that yields a Signature from one ReadSignature call.
 */
namespace Octodiff.Core
{
    public interface ISignatureReader
    {
        Signature ReadSignature();
    }
}
