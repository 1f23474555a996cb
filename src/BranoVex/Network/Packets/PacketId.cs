/*
 * Wraps an integer packet id with value equality, so ids equal as integers match as dictionary
 * keys. The string form appears in the factory's log messages. Only this assembly can construct
 * one.
 */
namespace BranoVex.Network.Packets
{
    public class PacketId
    {
        public readonly int Id;

        internal PacketId(int id)
        {
            Id = id;
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return other is PacketId && ((PacketId)other).Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return "PacketId: " + Id;
        }
    }
}
