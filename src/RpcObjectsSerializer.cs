/*
 * Reads and writes the two call headers as flat MessagePack value sequences: nil for a null
 * object, otherwise a leading integer written as 0 followed by each field in a fixed order. Each
 * Deserialize must read fields in exactly the order its Serialize writes them, since nothing tags
 * which value is which.
 */
using System;
using MessagePack;
using Ri.Rpc.Managed.Internal;
using Ri.Serialization;

namespace Ri.Rpc.Managed {
    public class RpcObjectsSerializer {
        public static void Serialize(ref MessagePackWriter writer, CallMethodResponse obj) {
            if (obj == null) {
                MsgPackSerializer.SerializeNil(ref writer);
            }
            else {
                MsgPackSerializer.Serialize(ref writer, 0);
                // Stored as uint, so InvalidData 105 goes out as 105 and is cast back to the enum
                // on read; a value outside the enum round-trips unchanged.
                MsgPackSerializer.Serialize(ref writer, (uint)obj.ErrorCode);
                // ErrorText is read even on success, so a writer always emits this slot, null or
                // not.
                MsgPackSerializer.Serialize(ref writer, obj.ErrorText);
            }
        }

        public static void Deserialize(ref MessagePackReader reader, out CallMethodResponse obj) {
            if (MsgPackSerializer.IsNilRead(ref reader)) {
                obj = null;
            }
            else {
                // The leading integer is read into this local and not used afterwards.
                int length = default;
                MsgPackSerializer.Deserialize(ref reader, ref length);
                obj = new CallMethodResponse();
                uint field_ErrorCode = default;
                MsgPackSerializer.Deserialize(ref reader, ref field_ErrorCode);
                obj.ErrorCode = (RpcErrorCode)field_ErrorCode;
                string field_ErrorText = default;
                MsgPackSerializer.Deserialize(ref reader, ref field_ErrorText);
                obj.ErrorText = field_ErrorText;
            }
        }

        public static void Serialize(ref MessagePackWriter writer, CallMethodRequest obj) {
            if (obj == null) {
                MsgPackSerializer.SerializeNil(ref writer);
            }
            else {
                // Request layout is 0, GroupId, InterfaceId, MethodId, Signature; RpcCore then
                // passes the same reader, positioned after Signature, to the stub.
                MsgPackSerializer.Serialize(ref writer, 0);
                MsgPackSerializer.Serialize(ref writer, obj.GroupId);
                MsgPackSerializer.Serialize(ref writer, obj.InterfaceId);
                MsgPackSerializer.Serialize(ref writer, obj.MethodId);
                MsgPackSerializer.Serialize(ref writer, obj.Signature);
            }
        }

        public static void Deserialize(ref MessagePackReader reader, out CallMethodRequest obj) {
            if (MsgPackSerializer.IsNilRead(ref reader)) {
                obj = null;
            }
            else {
                int length = default;
                MsgPackSerializer.Deserialize(ref reader, ref length);
                obj = new CallMethodRequest();
                Guid field_GroupId = default;
                MsgPackSerializer.Deserialize(ref reader, ref field_GroupId);
                obj.GroupId = field_GroupId;
                Guid field_InterfaceId = default;
                MsgPackSerializer.Deserialize(ref reader, ref field_InterfaceId);
                obj.InterfaceId = field_InterfaceId;
                int field_MethodId = default;
                MsgPackSerializer.Deserialize(ref reader, ref field_MethodId);
                obj.MethodId = field_MethodId;
                int field_Signature = default;
                MsgPackSerializer.Deserialize(ref reader, ref field_Signature);
                obj.Signature = field_Signature;
            }
        }
    }
}
