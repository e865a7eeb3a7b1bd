/*
 * Supplies a transport through which serialized calls are passed.
 */
namespace Ri.Rpc.Managed;

public interface IRpcCoreTransportFactory {
    IRpcCoreTransport GetCoreTransport();
}
