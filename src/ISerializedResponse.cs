/*
 * Exposes the raw result bytes of a completed remote call.
 */
using System;

namespace Ri.Rpc.Managed;

public interface ISerializedResponse {
    ReadOnlyMemory<byte> GetReadOnlyMemory();
}
