/*
 * Collects serialized call parameters in a buffer, then sends them and returns the reply.
 */
using System.Buffers;
using MessagePack;

namespace Ri.Rpc.Managed;

public interface IRequestSerializer {
    IBufferWriter<byte> GetBufferWriter();
    ISerializedResponse SendRequest(ref MessagePackWriter writer);
}
