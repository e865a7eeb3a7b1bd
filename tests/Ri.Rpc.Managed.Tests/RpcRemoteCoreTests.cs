/*
 * Checks that RpcRemoteCore hands out one proxy per group and interface id pair, and that
 * Disconnect leaves earlier proxies orphaned while proxies taken afterwards work.
 */
using System;
using Xunit;

namespace Ri.Rpc.Managed.Tests;

public class RpcRemoteCoreTests {
    private readonly Guid _groupId = Guid.NewGuid();

    [Fact]
    public void SameIdsGiveSameProxy() {
        var remote = new RpcRemoteCore(new RpcCore());

        IInterfaceProxy proxy = remote.GetRemoteProxy(_groupId, TestStub.Id);

        Assert.Same(proxy, remote.GetRemoteProxy(_groupId, TestStub.Id));
        Assert.NotSame(proxy, remote.GetRemoteProxy(_groupId, Guid.NewGuid()));
    }

    [Fact]
    public void DisconnectOrphansEarlierProxiesAndLaterOnesWork() {
        var core = new RpcCore();
        core.RegisterGlobalStub(_groupId, TestStub.Echo());
        var transport = new CountingTransport(core);
        var remote = new RpcRemoteCore(transport);
        IInterfaceProxy before = remote.GetRemoteProxy(_groupId, TestStub.Id);

        remote.Disconnect();

        // The orphaned proxy fails with OrphanProxy before any request reaches the transport, so
        // the count stays 0.
        var e = Assert.Throws<RpcException>(() => TestStub.Call(before, 1, "x"));
        Assert.Equal(RpcErrorCode.OrphanProxy, e.RpcErrorCode);
        Assert.Equal(0, transport.Calls);
        // After Disconnect the same ids give a new, connected proxy whose call goes through and is
        // counted once.
        IInterfaceProxy after = remote.GetRemoteProxy(_groupId, TestStub.Id);
        Assert.NotSame(before, after);
        Assert.True(after.IsConnected);
        Assert.Equal("X", TestStub.Call(after, 1, "x"));
        Assert.Equal(1, transport.Calls);
    }
}
