using System.Net.Sockets;

namespace BranoVex.Network
{
    public interface SocketProvider
    {
        Socket GetSocket(AddressFamily addressFamily);
    }
}
