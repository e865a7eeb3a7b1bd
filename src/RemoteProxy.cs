/*
 * Forwards serialized calls for one group and interface over a transport and refuses them once
 * disconnected; the flag only goes from connected to orphaned.
 */
using System;

namespace Ri.Rpc.Managed;

internal class RemoteProxy : IInterfaceProxy {
    private IRpcCoreTransport _transport;

    public RemoteProxy(Guid groupId, Guid interfaceId, IRpcCoreTransport transport) {
        GroupId = groupId;
        InterfaceId = interfaceId;
        _transport = transport;
        IsConnected = true;
    }

    public bool IsConnected { get; private set; }

    public Guid GroupId { get; }

    public Guid InterfaceId { get; }

    public IRequestSerializer CreateRequestSerializer(int methodId) {
        return new RequestSerializer(methodId, this);
    }

    public void Disconnect() {
        IsConnected = false;
    }

    public void SendRequest(ReadOnlyMemory<byte> input, out ReadOnlyMemory<byte> output) {
        // The flag is checked only before the call, so a Disconnect during a transport call does
        // not interrupt it.
        if (!IsConnected) {
            throw new RpcException(RpcErrorCode.OrphanProxy, "Trying to call method for orphan proxy");
        }

        output = _transport.CallMethod(input);
    }
}
