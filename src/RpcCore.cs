/*
 * Receives serialized calls, reads a CallMethodRequest header, finds the stub registered for its
 * group and interface, and lets that stub read the arguments and write the reply. Registration and
 * lookup share a lock on the two-level group/interface dictionary, but the stub runs after the
 * lock is released. Any exception is turned into a serialized CallMethodResponse instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Ri.Rpc.Managed.Internal;
using Ri.Serialization;

namespace Ri.Rpc.Managed;

public class RpcCore : IRpcCoreTransport, IRpcCore {
    /// <summary>
    /// Keeps the first stub for a group and interface; a later stub with the same interface id is
    /// ignored without error.
    /// </summary>
    public void RegisterGlobalStub(Guid groupId, IInterfaceStub stub) {
        lock (_groupStubDictionary) {
            if (!_groupStubDictionary.TryGetValue(groupId, out Dictionary<Guid, IInterfaceStub> interfaceDictionary)) {
                interfaceDictionary = new Dictionary<Guid, IInterfaceStub>();
                _groupStubDictionary.Add(groupId, interfaceDictionary);
            }

            Guid interfaceId = stub.GetInterfaceId();
            if (!interfaceDictionary.ContainsKey(interfaceId)) {
                interfaceDictionary.Add(interfaceId, stub);
            }
        }
    }

    /// <summary>
    /// Removes only when the registered instance is this exact stub, so another stub with the same
    /// interface id does nothing; emptied groups stay in the dictionary.
    /// </summary>
    public void UnregisterGlobalStub(Guid groupGuid, IInterfaceStub stub) {
        lock (_groupStubDictionary) {
            if (!_groupStubDictionary.TryGetValue(groupGuid, out Dictionary<Guid, IInterfaceStub> interfaceDictionary)) {
                return;
            }

            Guid interfaceId = stub.GetInterfaceId();
            if (interfaceDictionary.TryGetValue(interfaceId, out IInterfaceStub registered) && registered == stub) {
                interfaceDictionary.Remove(interfaceId);
            }
        }
    }

    public ReadOnlyMemory<byte> CallMethod(ReadOnlyMemory<byte> input) {
        return ExecuteCallMethod(input);
    }

    private ReadOnlyMemory<byte> ExecuteCallMethod(ReadOnlyMemory<byte> input) {
        var buffer = new ByteBufferWriter(100);
        var writer = new MessagePackWriter(buffer);
        CallMethodResponse response = null;
        try {
            var reader = new MessagePackReader(input);

            RpcObjectsSerializer.Deserialize(ref reader, out CallMethodRequest req);
            IInterfaceStub stub = TryGetStub(req.GroupId, req.InterfaceId);
            // A known group that lacks the interface also ends here, so both cases report
            // InvalidGroupId.
            if (stub == null) {
                response = new CallMethodResponse();
                response.ErrorCode = RpcErrorCode.InvalidGroupId;
            }
            else {
                // On success nothing is serialized here, so the stub's output is the whole reply;
                // RequestSerializer.SendRequest reads a CallMethodResponse header first, so that
                // output has to start with one.
                stub.CallMethod(req.MethodId, req.Signature, ref reader, ref writer);
            }
        }
        catch (Exception e) {
            // Drop whatever the stub wrote before throwing, so the error header stands alone.
            buffer = new ByteBufferWriter(100);
            writer = new MessagePackWriter(buffer);
            response = new CallMethodResponse();
            // Deserialization failures and stub failures alike are reported as InvalidData with
            // the exception message.
            response.ErrorCode = RpcErrorCode.InvalidData;
            response.ErrorText = e.Message;
        }

        if (response != null) {
            RpcObjectsSerializer.Serialize(ref writer, response);
        }

        writer.Flush();
        return buffer.GetReadOnlyMemory();
    }

    private IInterfaceStub TryGetStub(Guid groupGuid, Guid interfaceGuid) {
        lock (_groupStubDictionary) {
            if (!_groupStubDictionary.TryGetValue(groupGuid, out Dictionary<Guid, IInterfaceStub> interfaceDictionary)) {
                return null;
            }

            if (interfaceDictionary.TryGetValue(interfaceGuid, out IInterfaceStub stub)) {
                return stub;
            }
        }

        return null;
    }

    private Dictionary<Guid, Dictionary<Guid, IInterfaceStub>> _groupStubDictionary = new Dictionary<Guid, Dictionary<Guid, IInterfaceStub>>();
}
