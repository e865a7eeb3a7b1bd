/*
 * Wraps the result bytes that follow the response header; the memory is shared with the reply, not
 * copied.
 */
using System;

namespace Ri.Rpc.Managed;

internal class SerializedResponse : ISerializedResponse {
    private ReadOnlyMemory<byte> _returnReadOnlyMemory;

    public SerializedResponse(ReadOnlyMemory<byte> mem) {
        _returnReadOnlyMemory = mem;
    }

    public ReadOnlyMemory<byte> GetReadOnlyMemory() {
        return _returnReadOnlyMemory;
    }
}
