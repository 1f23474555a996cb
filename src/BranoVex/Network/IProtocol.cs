using System;
using BranoVex.Network.Buffer;

namespace BranoVex.Network
{
    public interface IProtocol
    {
        int ReadPacketId(ByteBuffer buffer);
        void WritePacketId(ByteBuffer buffer, int id);
        short ReadShort(ByteBuffer buffer);
        void WriteShort(ByteBuffer buffer, int value);
        int ReadInt(ByteBuffer buffer);
        void WriteInt(ByteBuffer buffer, int value);
        long ReadLong(ByteBuffer buffer);
        void WriteLong(ByteBuffer buffer, long value);
        sbyte ReadSByte(ByteBuffer buffer);
        void WriteSByte(ByteBuffer buffer, sbyte value);
        void WriteByte(ByteBuffer buffer, byte value);
        float ReadFloat(ByteBuffer buffer);
        void WriteFloat(ByteBuffer buffer, float value);
        bool ReadBool(ByteBuffer buffer);
        void WriteBool(ByteBuffer buffer, bool value);
        string ReadString(ByteBuffer buffer);
        void WriteString(ByteBuffer buffer, string value);
        object ReadEnum(ByteBuffer buffer, Type enumType);
    }
}
