using BranoVex.Network.Buffer;
using BranoVex.Util;

namespace MilaDex.BranoVex.Network
{
    /// <summary>Frames pass through unchanged: the shipped config keeps NetworkConfig.StreamCompression off.</summary>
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
