using System;
using System.Buffers;
using MessagePack;

namespace Ri.Serialization;

/// <summary>
/// Writes and reads the values of the wire headers; a Guid travels as its 16 bytes (MessagePack bin).
/// </summary>
public static class MsgPackSerializer {
    public static void SerializeNil(ref MessagePackWriter writer) {
        writer.WriteNil();
    }

    public static void Serialize(ref MessagePackWriter writer, int value) {
        writer.Write(value);
    }

    public static void Serialize(ref MessagePackWriter writer, uint value) {
        writer.Write(value);
    }

    /// <summary>
    /// A null string is written as nil.
    /// </summary>
    public static void Serialize(ref MessagePackWriter writer, string value) {
        writer.Write(value);
    }

    public static void Serialize(ref MessagePackWriter writer, Guid value) {
        writer.Write(value.ToByteArray());
    }

    /// <summary>
    /// True, with the nil consumed, when the next value is nil; otherwise the reader stays where it was.
    /// </summary>
    public static bool IsNilRead(ref MessagePackReader reader) {
        return reader.TryReadNil();
    }

    public static void Deserialize(ref MessagePackReader reader, ref int value) {
        value = reader.ReadInt32();
    }

    public static void Deserialize(ref MessagePackReader reader, ref uint value) {
        value = reader.ReadUInt32();
    }

    public static void Deserialize(ref MessagePackReader reader, ref string value) {
        value = reader.ReadString();
    }

    public static void Deserialize(ref MessagePackReader reader, ref Guid value) {
        value = new Guid(reader.ReadBytes().Value.ToArray());
    }
}
