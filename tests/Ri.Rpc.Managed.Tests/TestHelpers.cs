using System;
using MessagePack;
using Ri.Rpc.Managed.Internal;

namespace Ri.Rpc.Managed.Tests;

internal delegate void StubBody(int methodId, ref MessagePackReader reader, ref MessagePackWriter writer);

/// <summary>
/// A stub whose reply each test writes itself.
/// </summary>
internal class TestStub : IInterfaceStub {
    public static readonly Guid Id = new Guid("0b5e8d1a-2c3f-4e6a-8b7c-9d0e1f2a3b4c");
    private readonly StubBody _body;

    public TestStub(StubBody body) {
        _body = body;
    }

    public Guid GetInterfaceId() {
        return Id;
    }

    public void CallMethod(int methodId, int signature, ref MessagePackReader reader, ref MessagePackWriter writer) {
        _body(methodId, ref reader, ref writer);
    }

    /// <summary>
    /// Reads one string parameter and answers Success with it upper-cased.
    /// </summary>
    public static TestStub Echo() {
        return new TestStub((int methodId, ref MessagePackReader reader, ref MessagePackWriter writer) => {
            string text = reader.ReadString();
            Reply(ref writer, RpcErrorCode.Success);
            writer.Write(text.ToUpperInvariant());
        });
    }

    public static void Reply(ref MessagePackWriter writer, RpcErrorCode code, string text = null) {
        RpcObjectsSerializer.Serialize(ref writer, new CallMethodResponse { ErrorCode = code, ErrorText = text });
    }

    /// <summary>
    /// Writes the request header and one string parameter, sends them and reads a string result.
    /// </summary>
    public static string Call(IInterfaceProxy proxy, int methodId, string parameter) {
        IRequestSerializer request = proxy.CreateRequestSerializer(methodId);
        var writer = new MessagePackWriter(request.GetBufferWriter());
        RpcObjectsSerializer.Serialize(ref writer, new CallMethodRequest {
            GroupId = proxy.GroupId, InterfaceId = proxy.InterfaceId, MethodId = methodId, Signature = 1
        });
        writer.Write(parameter);
        var reader = new MessagePackReader(request.SendRequest(ref writer).GetReadOnlyMemory());
        return reader.ReadString();
    }
}

/// <summary>
/// Counts the requests that reach the core.
/// </summary>
internal class CountingTransport : IRpcCoreTransport {
    private readonly IRpcCoreTransport _inner;

    public CountingTransport(IRpcCoreTransport inner) {
        _inner = inner;
    }

    public int Calls { get; private set; }

    public ReadOnlyMemory<byte> CallMethod(ReadOnlyMemory<byte> input) {
        Calls++;
        return _inner.CallMethod(input);
    }
}
