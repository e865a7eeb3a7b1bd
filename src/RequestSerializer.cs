/*
 * Handles the client side of one call: parameters go into an owned buffer, are sent through the
 * proxy, and the reply is split into a response header and result bytes. The caller takes the
 * buffer from GetBufferWriter, writes into it with a MessagePackWriter, then passes that same
 * writer here. Every non-success code ends in an exception.
 */
using System;
using System.Buffers;
using MessagePack;
using Ri.Rpc.Managed.Internal;
using Ri.Serialization;

namespace Ri.Rpc.Managed;

internal class RequestSerializer : IRequestSerializer {
    private RemoteProxy _proxy;
    private int _methodId;
    private ByteBufferWriter _parameterBuffer;

    public RequestSerializer(int methodId, RemoteProxy proxy) {
        _proxy = proxy;
        _methodId = methodId;
        _parameterBuffer = new ByteBufferWriter(100);
    }

    public ISerializedResponse SendRequest(ref MessagePackWriter parameterWriter) {
        // Commits bytes the writer still holds into _parameterBuffer, provided the writer was
        // built over it; without this the sent data could be cut short.
        parameterWriter.Flush();

        // The buffer is sent as-is, so the CallMethodRequest header that RpcCore.CallMethod reads
        // first must already have been written by the caller.
        _proxy.SendRequest(_parameterBuffer.GetReadOnlyMemory(), out ReadOnlyMemory<byte> response);
        var reader = new MessagePackReader(response);

        RpcObjectsSerializer.Deserialize(ref reader, out CallMethodResponse header);
        // The result is everything after the header, e.g. a 5-byte header in a 12-byte reply
        // leaves 7 result bytes that share the reply's memory.
        var result = new SerializedResponse(response.Slice((int)reader.Consumed));

        switch (header.ErrorCode) {
            //Not exceptions
            case RpcErrorCode.Success:
                return result;

            //Exceptions
            case RpcErrorCode.InvalidMethodId:
                throw new RpcException(header.ErrorCode, $"Invalid method id '{_methodId}'");
            case RpcErrorCode.InvalidGroupId:
                throw new RpcException(header.ErrorCode, $"Invalid group id '{_proxy.GroupId}'");
            case RpcErrorCode.InvalidMethodSignature:
                throw new RpcException(header.ErrorCode, $"Invalid method signature '{_methodId}'");
            case RpcErrorCode.RemoteException:
                throw new RpcRemoteException(header.ErrorText);
            case RpcErrorCode.InvalidData:
                throw new RpcException(header.ErrorCode, header.ErrorText);
            default:
                throw new RpcException(header.ErrorCode, $"Unknown response error code '{header.ErrorCode}'");
        }
    }

    public IBufferWriter<byte> GetBufferWriter() {
        return _parameterBuffer;
    }
}
