/*
 * Adds and removes the stubs that incoming calls are dispatched to, keyed by group.
 */
using System;

namespace Ri.Rpc.Managed;

public interface IRpcCore {
    void RegisterGlobalStub(Guid groupGuid, IInterfaceStub stub);

    void UnregisterGlobalStub(Guid groupGuid, IInterfaceStub stub);
}
