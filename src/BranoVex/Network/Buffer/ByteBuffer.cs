using System;
using System.Buffers.Binary;

namespace BranoVex.Network.Buffer
{
    /// <summary>A java.nio-style byte buffer (big-endian): position, limit and capacity over a byte array.</summary>
    public class ByteBuffer
    {
        private readonly byte[] bytes;
        private readonly int offset;
        private int position_;
        private int limit_;

        private ByteBuffer(byte[] bytes, int offset, int capacity)
        {
            this.bytes = bytes;
            this.offset = offset;
            Capacity = capacity;
            limit_ = capacity;
        }

        public static ByteBuffer allocate(int capacity)
        {
            return new ByteBuffer(new byte[capacity], 0, capacity);
        }

        public int Capacity { get; private set; }
        public int Limit { get { return limit_; } }
        public int Position { get { return position_; } }

        public byte[] array()
        {
            return bytes;
        }

        public ByteBuffer limit(int newLimit)
        {
            limit_ = newLimit;
            if (position_ > limit_)
            {
                position_ = limit_;
            }
            return this;
        }

        public ByteBuffer position(int newPosition)
        {
            position_ = newPosition;
            return this;
        }

        public int remaining()
        {
            return limit_ - position_;
        }

        public bool hasRemaining()
        {
            return position_ < limit_;
        }

        public ByteBuffer clear()
        {
            position_ = 0;
            limit_ = Capacity;
            return this;
        }

        /// <summary>A buffer sharing this one's bytes from Position to Limit, with its own position 0.</summary>
        public ByteBuffer slice()
        {
            return new ByteBuffer(bytes, offset + position_, remaining());
        }

        /// <summary>Moves the unread bytes to the start: position 0, limit = the number of bytes moved.</summary>
        public ByteBuffer compactForReading()
        {
            int count = remaining();
            Array.Copy(bytes, offset + position_, bytes, offset, count);
            position_ = 0;
            limit_ = count;
            return this;
        }

        private int Advance(int count)
        {
            if (remaining() < count)
            {
                throw new InvalidOperationException(count + " bytes past the limit of " + this);
            }
            int at = offset + position_;
            position_ += count;
            return at;
        }

        public byte get()
        {
            return bytes[Advance(1)];
        }

        public ByteBuffer put(byte value)
        {
            bytes[Advance(1)] = value;
            return this;
        }

        public ByteBuffer get(byte[] destination)
        {
            Array.Copy(bytes, Advance(destination.Length), destination, 0, destination.Length);
            return this;
        }

        public ByteBuffer put(byte[] source)
        {
            Array.Copy(source, 0, bytes, Advance(source.Length), source.Length);
            return this;
        }

        public short getShort()
        {
            return BinaryPrimitives.ReadInt16BigEndian(bytes.AsSpan(Advance(2), 2));
        }

        public ByteBuffer putShort(short value)
        {
            BinaryPrimitives.WriteInt16BigEndian(bytes.AsSpan(Advance(2), 2), value);
            return this;
        }

        public int getInt()
        {
            return BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(Advance(4), 4));
        }

        public ByteBuffer putInt(int value)
        {
            BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(Advance(4), 4), value);
            return this;
        }

        public long getLong()
        {
            return BinaryPrimitives.ReadInt64BigEndian(bytes.AsSpan(Advance(8), 8));
        }

        public ByteBuffer putLong(long value)
        {
            BinaryPrimitives.WriteInt64BigEndian(bytes.AsSpan(Advance(8), 8), value);
            return this;
        }

        public float getFloat()
        {
            return BinaryPrimitives.ReadSingleBigEndian(bytes.AsSpan(Advance(4), 4));
        }

        public ByteBuffer putFloat(float value)
        {
            BinaryPrimitives.WriteSingleBigEndian(bytes.AsSpan(Advance(4), 4), value);
            return this;
        }

        public override string ToString()
        {
            return "ByteBuffer[pos=" + position_ + " lim=" + limit_ + " cap=" + Capacity + "]";
        }
    }
}
