/*
 * Carries one serialized call to the receiving side and returns its serialized reply.
 */
using System;

namespace Ri.Rpc.Managed;

public interface IRpcCoreTransport {
    ReadOnlyMemory<byte> CallMethod(ReadOnlyMemory<byte> input);
}
