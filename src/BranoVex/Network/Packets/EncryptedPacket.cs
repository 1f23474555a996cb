namespace BranoVex.Network.Packets
{
    /// <summary>A packet whose body is decrypted with the CryptContext before it is read.</summary>
    public interface EncryptedPacket
    {
    }
}
