using System;
using System.Net;

namespace BranoVex.Network
{
    public interface Socket
    {
        event Action OnDisconnectedFromServer;
        bool Connected { get; }
        long BytesReceived { get; }
        long BytesSent { get; }
        void BeginConnect(IPEndPoint endPoint, Action<bool> OnConnectedResult);
        void Send(byte[] byteArray, int startIndex, int endIndex);
        void Shutdown();
        void Close();
    }
}
