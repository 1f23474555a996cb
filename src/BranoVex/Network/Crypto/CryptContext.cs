using BranoVex.Network.Buffer;

namespace BranoVex.Network.Crypto
{
    /// <summary>The connection's encryption: the master server's traffic is not encrypted, so both calls leave the bytes as they are.</summary>
    public class CryptContext
    {
        public void decrypt(ByteBuffer buffer)
        {
        }

        public void decryptPacket(ByteBuffer buffer)
        {
        }
    }
}
