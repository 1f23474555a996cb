using BranoVex.Network.Buffer;
using BranoVex.Util;

namespace MilaDex.BranoVex.Network
{
    /// <summary>
    /// Incoming stream decompression. The client asks for compression only when NetworkConfig.StreamCompression is on,
    /// which the shipped config turns off, so frames pass through unchanged.
    /// </summary>
    public class StreamDecompressor
    {
        public ByteBuffer decompress(ByteBuffer buffer)
        {
            return buffer;
        }

        public void enable()
        {
            Debug.LogError("Stream compression is not supported: keep NetworkConfig.StreamCompression off");
        }
    }
}
