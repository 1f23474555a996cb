namespace BranoVex.Network.Packets
{
    public enum PacketIdType
    {
        SHORT
    }
}
