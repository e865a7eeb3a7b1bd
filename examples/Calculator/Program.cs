/*
 * Runs a calculator in-process over the RPC layer: Main registers CalculatorStub in an RpcCore
 * under a fresh group id, takes a proxy for its interface from an RpcRemoteCore built on that
 * core, and calls it. Call writes a request header and two ints, and the stub reads the two ints
 * and answers with a response header followed by their sum. Calling method 7 shows the error path,
 * where the stub's error code comes back to the caller as an RpcException.
 */
using System;
using MessagePack;
using Ri.Rpc.Managed;
using Ri.Rpc.Managed.Internal;

namespace Calculator;

/// <summary>
/// The server side of the calculator: method 1 adds its two int parameters.
/// </summary>
public class CalculatorStub : IInterfaceStub {
    public static readonly Guid InterfaceId = new Guid("6f1c2a43-0d7e-4b8a-9c55-1e2f3a4b5c6d");
    public const int AddMethodId = 1;

    public Guid GetInterfaceId() {
        return InterfaceId;
    }

    public void CallMethod(int methodId, int signature, ref MessagePackReader reader, ref MessagePackWriter writer) {
        // Any other method id gets just an InvalidMethodId header and no result; the signature
        // argument is not checked at all.
        if (methodId != AddMethodId) {
            RpcObjectsSerializer.Serialize(ref writer, new CallMethodResponse { ErrorCode = RpcErrorCode.InvalidMethodId });
            return;
        }

        // Operands are read in the order Call wrote them, a then b, so Call(proxy, 1, 2, 3) yields
        // 5.
        int sum = reader.ReadInt32() + reader.ReadInt32();
        RpcObjectsSerializer.Serialize(ref writer, new CallMethodResponse { ErrorCode = RpcErrorCode.Success });
        writer.Write(sum);
    }
}

public static class Program {
    public static void Main() {
        var groupId = Guid.NewGuid();
        var core = new RpcCore();
        core.RegisterGlobalStub(groupId, new CalculatorStub());
        IInterfaceProxy proxy = new RpcRemoteCore(core).GetRemoteProxy(groupId, CalculatorStub.InterfaceId);

        Console.WriteLine($"2 + 3 = {Call(proxy, CalculatorStub.AddMethodId, 2, 3)}");
        Console.WriteLine($"40 + 2 = {Call(proxy, CalculatorStub.AddMethodId, 40, 2)}");
        try {
            Call(proxy, 7, 1, 1);
        }
        catch (RpcException e) {
            Console.WriteLine($"{e.RpcErrorCode}: {e.Message}");
        }
    }

    /// <summary>
    /// Writes the request header and the two parameters, sends them and reads the int result.
    /// </summary>
    private static int Call(IInterfaceProxy proxy, int methodId, int a, int b) {
        IRequestSerializer request = proxy.CreateRequestSerializer(methodId);
        var writer = new MessagePackWriter(request.GetBufferWriter());
        // The header must precede the parameters, because the stub reads the two ints straight
        // after it.
        RpcObjectsSerializer.Serialize(ref writer, new CallMethodRequest {
            GroupId = proxy.GroupId, InterfaceId = proxy.InterfaceId, MethodId = methodId, Signature = 2
        });
        writer.Write(a);
        writer.Write(b);
        var reader = new MessagePackReader(request.SendRequest(ref writer).GetReadOnlyMemory());
        return reader.ReadInt32();
    }
}
