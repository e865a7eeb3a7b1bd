using System;
using System.Buffers;

namespace Ri.Serialization;

/// <summary>
/// A buffer writer over one array that grows as more is written; GetReadOnlyMemory returns exactly
/// the bytes written so far.
/// </summary>
public class ByteBufferWriter : IBufferWriter<byte> {
    private byte[] _buffer;
    private int _written;

    public ByteBufferWriter(int capacity) {
        _buffer = new byte[capacity];
    }

    public void Advance(int count) {
        _written += count;
    }

    public Memory<byte> GetMemory(int sizeHint = 0) {
        Reserve(sizeHint);
        return _buffer.AsMemory(_written);
    }

    public Span<byte> GetSpan(int sizeHint = 0) {
        Reserve(sizeHint);
        return _buffer.AsSpan(_written);
    }

    public ReadOnlyMemory<byte> GetReadOnlyMemory() {
        return _buffer.AsMemory(0, _written);
    }

    /// <summary>
    /// Makes room for at least sizeHint bytes (one when no hint is given) after those written.
    /// </summary>
    private void Reserve(int sizeHint) {
        int needed = _written + Math.Max(sizeHint, 1);
        if (needed > _buffer.Length) {
            Array.Resize(ref _buffer, Math.Max(needed, _buffer.Length * 2));
        }
    }
}
