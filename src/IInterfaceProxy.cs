/*
 * Client-side handle for one remote interface that creates per-method request serializers.
 */
using System;

namespace Ri.Rpc.Managed;

public interface IInterfaceProxy {
    bool IsConnected { get; }

    Guid GroupId { get; }

    Guid InterfaceId { get; }

    IRequestSerializer CreateRequestSerializer(int methodId);
}
