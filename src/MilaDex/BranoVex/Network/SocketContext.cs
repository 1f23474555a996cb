/*
 * Holds one StreamDecompressor, created along with each context.
 */
using MilaDex.BranoVex.Network;
namespace MilaDex.BranoVex.Network {
    public class SocketContext {
        public StreamDecompressor Compressor = new StreamDecompressor();
    }
}
