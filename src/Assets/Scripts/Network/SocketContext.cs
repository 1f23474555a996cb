using MilaDex.BranoVex.Network;
using BranoVex.Network.Compression;
namespace MilaDex.BranoVex.Network {
    public class SocketContext {
        public StreamDecompressor Compressor = new StreamDecompressor();
    }
}
