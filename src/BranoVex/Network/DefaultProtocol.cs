using System;
using System.Text;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace BranoVex.Network
{
    /// <summary>
    /// Big-endian wire format: packet id as an unsigned 16-bit value, enums as one byte, bool as one byte,
    /// strings as a 16-bit byte count and UTF-8 bytes (count -1 = null).
    /// </summary>
    public class DefaultProtocol : IProtocol
    {
        private const short NULL_STRING_LENGTH = -1;

        public DefaultProtocol(PacketIdType packetIdType)
        {
        }

        public int ReadPacketId(ByteBuffer buffer)
        {
            return buffer.getShort() & 0xFFFF;
        }

        public void WritePacketId(ByteBuffer buffer, int id)
        {
            buffer.putShort((short)id);
        }

        public short ReadShort(ByteBuffer buffer)
        {
            return buffer.getShort();
        }

        public void WriteShort(ByteBuffer buffer, int value)
        {
            buffer.putShort((short)value);
        }

        public int ReadInt(ByteBuffer buffer)
        {
            return buffer.getInt();
        }

        public void WriteInt(ByteBuffer buffer, int value)
        {
            buffer.putInt(value);
        }

        public long ReadLong(ByteBuffer buffer)
        {
            return buffer.getLong();
        }

        public void WriteLong(ByteBuffer buffer, long value)
        {
            buffer.putLong(value);
        }

        public sbyte ReadSByte(ByteBuffer buffer)
        {
            return (sbyte)buffer.get();
        }

        public void WriteSByte(ByteBuffer buffer, sbyte value)
        {
            buffer.put((byte)value);
        }

        public void WriteByte(ByteBuffer buffer, byte value)
        {
            buffer.put(value);
        }

        public float ReadFloat(ByteBuffer buffer)
        {
            return buffer.getFloat();
        }

        public void WriteFloat(ByteBuffer buffer, float value)
        {
            buffer.putFloat(value);
        }

        public bool ReadBool(ByteBuffer buffer)
        {
            return buffer.get() != 0;
        }

        public void WriteBool(ByteBuffer buffer, bool value)
        {
            buffer.put(value ? (byte)1 : (byte)0);
        }

        public string ReadString(ByteBuffer buffer)
        {
            short length = buffer.getShort();
            if (length < 0)
            {
                return null;
            }
            var bytes = new byte[length];
            buffer.get(bytes);
            return Encoding.UTF8.GetString(bytes);
        }

        public void WriteString(ByteBuffer buffer, string value)
        {
            if (value == null)
            {
                buffer.putShort(NULL_STRING_LENGTH);
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(value);
            buffer.putShort((short)bytes.Length);
            buffer.put(bytes);
        }

        public object ReadEnum(ByteBuffer buffer, Type enumType)
        {
            return Enum.ToObject(enumType, buffer.get());
        }
    }
}
