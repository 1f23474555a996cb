using System.Net.Sockets;
using BranoVex.Network.Buffer;
using BranoVex.Util;

namespace BranoVex.Network
{
    public class ReadStateObject
    {
        private const int DEFAULT_LIMIT = 0;

        public readonly ByteBuffer ReadBuffer;

        public ReadState ReadState;
        public int ReadingPacketSize;

        /// <summary>
        /// Starts in the Start state with an empty readable window.
        /// </summary>
        public ReadStateObject()
        {
            ReadState = ReadState.Start;
            ReadBuffer = ByteBuffer.allocate(16384);
            ReadBuffer.limit(DEFAULT_LIMIT); // limit should be 0, but previous clients always had a limit of BUFFER_SIZE for connection - check if this causes any issues
        }        
    }
}
