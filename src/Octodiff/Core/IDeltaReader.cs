/*
 * Exposes a delta's expected hash and hash algorithm, and replays it through data and copy
 * callbacks.
 */
using System;

namespace Octodiff.Core
{
    public interface IDeltaReader
    {
        byte[] ExpectedHash { get; }
        IHashAlgorithm HashAlgorithm { get; }
        void Apply(Action<byte[]> writeData, Action<long, long> copy);
    }
}
