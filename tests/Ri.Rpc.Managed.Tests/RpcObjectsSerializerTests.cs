/*
 * Round-trips a request header, a response header and a null of each kind through one MessagePack
 * stream, checking every field and that the nulls come back as null.
 */
using System;
using System.Buffers;
using MessagePack;
using Ri.Rpc.Managed.Internal;
using Xunit;

namespace Ri.Rpc.Managed.Tests;

public class RpcObjectsSerializerTests {
    [Fact]
    public void HeadersReadBackAsWrittenAndNullAsNull() {
        var request = new CallMethodRequest { GroupId = Guid.NewGuid(), InterfaceId = Guid.NewGuid(), MethodId = 7, Signature = -3 };
        var response = new CallMethodResponse { ErrorCode = RpcErrorCode.InvalidData, ErrorText = "bad" };
        var buffer = new ArrayBufferWriter<byte>();
        var writer = new MessagePackWriter(buffer);
        RpcObjectsSerializer.Serialize(ref writer, request);
        RpcObjectsSerializer.Serialize(ref writer, response);
        // The casts pick the typed overloads, so a null header of each kind is written.
        RpcObjectsSerializer.Serialize(ref writer, (CallMethodRequest)null);
        RpcObjectsSerializer.Serialize(ref writer, (CallMethodResponse)null);
        // Flush moves the writer's buffered bytes into the ArrayBufferWriter; without it
        // WrittenMemory could lack the tail.
        writer.Flush();

        var reader = new MessagePackReader(buffer.WrittenMemory);
        RpcObjectsSerializer.Deserialize(ref reader, out CallMethodRequest readRequest);
        RpcObjectsSerializer.Deserialize(ref reader, out CallMethodResponse readResponse);
        RpcObjectsSerializer.Deserialize(ref reader, out CallMethodRequest nullRequest);
        RpcObjectsSerializer.Deserialize(ref reader, out CallMethodResponse nullResponse);

        Assert.Equal((request.GroupId, request.InterfaceId, 7, -3), (readRequest.GroupId, readRequest.InterfaceId, readRequest.MethodId, readRequest.Signature));
        Assert.Equal((RpcErrorCode.InvalidData, "bad"), (readResponse.ErrorCode, readResponse.ErrorText));
        Assert.Null(nullRequest);
        Assert.Null(nullResponse);
        // End proves the four reads consumed exactly what was written, nulls included.
        Assert.True(reader.End);
    }
}
