/*
 * Exercises whole calls from an IInterfaceProxy through RpcRemoteCore into a stub registered in
 * RpcCore, checking the results and how each failure surfaces as an RpcException. xUnit builds a
 * new instance for every test, so each test starts with its own core and group id.
 */
using System;
using MessagePack;
using Xunit;

namespace Ri.Rpc.Managed.Tests;

public class RpcCallTests {
    private readonly Guid _groupId = Guid.NewGuid();
    private readonly RpcCore _core = new RpcCore();

    private IInterfaceProxy Register(IInterfaceStub stub) {
        _core.RegisterGlobalStub(_groupId, stub);
        return new RpcRemoteCore(_core).GetRemoteProxy(_groupId, TestStub.Id);
    }

    [Fact]
    public void CallReturnsStubResultForParametersLargerThanStartCapacity() {
        IInterfaceProxy proxy = Register(TestStub.Echo());
        string text = new string('a', 300);

        Assert.Equal(new string('A', 300), TestStub.Call(proxy, 1, text));
    }

    [Fact]
    public void UnregisterRemovesOnlyTheRegisteredInstance() {
        TestStub stub = TestStub.Echo();
        IInterfaceProxy proxy = Register(stub);

        // This second Echo instance was never registered, so removing it leaves the first one
        // registered and answering.
        _core.UnregisterGlobalStub(_groupId, TestStub.Echo());
        Assert.Equal("OK", TestStub.Call(proxy, 1, "ok"));

        _core.UnregisterGlobalStub(_groupId, stub);
        // Once the registered instance is gone the call fails with InvalidGroupId, and the message
        // names the group id.
        var e = Assert.Throws<RpcException>(() => TestStub.Call(proxy, 1, "ok"));
        Assert.Equal(RpcErrorCode.InvalidGroupId, e.RpcErrorCode);
        Assert.Contains(_groupId.ToString(), e.Message);
    }

    [Fact]
    public void ServerErrorsAnswerInvalidGroupIdAndInvalidData() {
        // This stub writes a Success header and then throws, so the test shows that the thrown
        // exception wins: the caller gets InvalidData carrying the exception's message.
        _core.RegisterGlobalStub(_groupId, new TestStub((int methodId, ref MessagePackReader reader, ref MessagePackWriter writer) => {
            TestStub.Reply(ref writer, RpcErrorCode.Success);
            throw new InvalidOperationException("stub failed");
        }));
        var remote = new RpcRemoteCore(_core);

        // An interface id that was never registered under an existing group is also reported as
        // InvalidGroupId.
        var unknown = Assert.Throws<RpcException>(() => TestStub.Call(remote.GetRemoteProxy(_groupId, Guid.NewGuid()), 1, "x"));
        Assert.Equal(RpcErrorCode.InvalidGroupId, unknown.RpcErrorCode);

        var failed = Assert.Throws<RpcException>(() => TestStub.Call(remote.GetRemoteProxy(_groupId, TestStub.Id), 1, "x"));
        Assert.Equal(RpcErrorCode.InvalidData, failed.RpcErrorCode);
        Assert.Equal("stub failed", failed.Message);
    }

    [Theory]
    [InlineData(RpcErrorCode.InvalidMethodId, "Invalid method id '5'")]
    [InlineData(RpcErrorCode.InvalidMethodSignature, "Invalid method signature '5'")]
    [InlineData(RpcErrorCode.InvalidData, "remote text")]
    [InlineData(RpcErrorCode.RemoteException, "remote text")]
    [InlineData((RpcErrorCode)999, "Unknown response error code '999'")]
    public void ReplyCodesBecomeMatchingExceptions(RpcErrorCode code, string message) {
        IInterfaceProxy proxy = Register(new TestStub((int methodId, ref MessagePackReader reader, ref MessagePackWriter writer) => {
            TestStub.Reply(ref writer, code, "remote text");
        }));

        var e = Assert.ThrowsAny<RpcException>(() => TestStub.Call(proxy, 5, "x"));
        // Only RemoteException yields the RpcRemoteException subtype, which is why ThrowsAny is
        // used; for InvalidMethodId and InvalidMethodSignature the message quotes the method id 5
        // rather than the stub's text.
        Assert.Equal(code == RpcErrorCode.RemoteException, e is RpcRemoteException);
        Assert.Equal(code, e.RpcErrorCode);
        Assert.Equal(message, e.Message);
    }
}
