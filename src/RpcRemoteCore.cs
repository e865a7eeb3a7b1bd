/*
 * Caches one RemoteProxy per group and interface pair, all built over the single transport given
 * at construction, under one lock shared with Disconnect. Repeated GetRemoteProxy calls with the
 * same ids return the same instance until Disconnect runs.
 */
using System;
using System.Collections.Generic;

namespace Ri.Rpc.Managed;

public class RpcRemoteCore : IRpcRemoteCore {
    private IRpcCoreTransport _transport;

    public RpcRemoteCore(IRpcCoreTransport transport) {
        _transport = transport;
    }

    /// <summary>
    /// Every proxy handed out so far is marked orphan, then the cache is emptied so later requests
    /// get fresh connected proxies.
    /// </summary>
    public void Disconnect() {
        // Holding the lock stops GetRemoteProxy from adding or returning a proxy while the cache
        // is being orphaned and cleared.
        lock (_groupProxyDictionary) {
            foreach (KeyValuePair<Guid, Dictionary<Guid, RemoteProxy>> groupEntry in _groupProxyDictionary) {
                foreach (KeyValuePair<Guid, RemoteProxy> proxyEntry in groupEntry.Value) {
                    proxyEntry.Value.Disconnect();
                }
            }

            _groupProxyDictionary.Clear();
        }
    }

    public IInterfaceProxy GetRemoteProxy(Guid groupGuid, Guid interfaceGuid) {
        lock (_groupProxyDictionary) {
            if (!_groupProxyDictionary.TryGetValue(groupGuid, out Dictionary<Guid, RemoteProxy> interfaceDictionary)) {
                interfaceDictionary = new Dictionary<Guid, RemoteProxy>();
                _groupProxyDictionary.Add(groupGuid, interfaceDictionary);
            }

            // Callers holding a proxy from before a Disconnect keep the orphaned one; only a new
            // call here returns a connected replacement.
            if (!interfaceDictionary.TryGetValue(interfaceGuid, out RemoteProxy proxy)) {
                proxy = new RemoteProxy(groupGuid, interfaceGuid, _transport);
                interfaceDictionary.Add(interfaceGuid, proxy);
            }

            return proxy;
        }
    }

    private Dictionary<Guid, Dictionary<Guid, RemoteProxy>> _groupProxyDictionary = new Dictionary<Guid, Dictionary<Guid, RemoteProxy>>();
}
