/*
 * Hands out remote interface proxies by group and interface id, and disconnects them.
 */
using System;

namespace Ri.Rpc.Managed;

public interface IRpcRemoteCore {
    void Disconnect();
    IInterfaceProxy GetRemoteProxy(Guid groupGuid, Guid interfaceGuid);
}
