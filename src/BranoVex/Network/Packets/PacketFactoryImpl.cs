/*
 * Factory base that fills its packet maps during construction through the subclass's
 * RegisterPackets.
 */
using BranoVex.Util;

namespace BranoVex.Network.Packets
{
    public abstract class PacketFactoryImpl : APacketFactory
    {
        public PacketFactoryImpl()
        {
            // RegisterPackets runs inside the base constructor, before any subclass constructor
            // body assigns its fields.
            RegisterPackets();
            Debug.Log(string.Format("PacketFactory Initialized with {0} packets", packetsTypeMap.Count));
        }

        protected abstract void RegisterPackets();
    }
}
