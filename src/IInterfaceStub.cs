/*
 * Server-side dispatcher that runs a method id, reading arguments and writing results.
 */
using System;
using MessagePack;

namespace Ri.Rpc.Managed;

public interface IInterfaceStub {
    Guid GetInterfaceId();

    void CallMethod(int methodId, int signature, ref MessagePackReader reader, ref MessagePackWriter writer);
}
