using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util;
using BranoVex.Util.TaskManager;

namespace BranoVex.Network
{
    /// <summary>
    /// A connection to one server: frames packets (int16 length counting itself, packet id, body); until
    /// OnClientFullyLoaded only PreloadingPackets go out. The socket never reports a refused connect, so a connect
    /// unanswered after CONNECT_TIMEOUT_MS on the task manager's clock fails.
    /// </summary>
    public class ConnectionImpl
    {
        private const int CONNECT_TIMEOUT_MS = 3000;
        private const int MAX_FRAME_SIZE = 16384;

        private readonly IProtocol protocol;
        private readonly IPacketFactory packetFactory;
        private readonly SocketProvider socketProvider;
        private readonly object sync = new object();
        private readonly Queue<Packet> waitingPackets = new Queue<Packet>();
        private readonly ByteBuffer writeBuffer = ByteBuffer.allocate(MAX_FRAME_SIZE);

        private Socket socket;
        private Socket connectedSocket;
        private SingleTask connectTimeout;
        private IPEndPoint lastEndPoint;
        private bool clientFullyLoaded;
        private long bytesSentBefore;
        private long bytesReceivedBefore;

        public event Action<bool> OnConnected;
        public event Action<bool> OnConnectedEvent;
        public event Action OnDisconnected;

        public ConnectionImpl(IProtocol protocol, IPacketFactory packetFactory, SocketProvider socketProvider, string connectionName)
        {
            this.protocol = protocol;
            this.packetFactory = packetFactory;
            this.socketProvider = socketProvider;
            ConnectionName = connectionName;
        }

        public string ConnectionName { get; private set; }
        public bool Connecting { get; private set; }
        public bool HasConnectedBefore { get; private set; }

        public bool Connected
        {
            get
            {
                var current = socket;
                return current != null && !Connecting && current.Connected;
            }
        }

        public long BytesSent
        {
            get { var current = socket; return bytesSentBefore + (current != null ? current.BytesSent : 0); }
        }

        public long BytesReceived
        {
            get { var current = socket; return bytesReceivedBefore + (current != null ? current.BytesReceived : 0); }
        }

        public void Connect(string hostName, int port, string ipAddress)
        {
            IPAddress address;
            try
            {
                if (string.IsNullOrEmpty(ipAddress) || !IPAddress.TryParse(ipAddress, out address))
                {
                    var addresses = Dns.GetHostAddresses(hostName);
                    address = addresses.FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) ?? addresses.First();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[" + ConnectionName + "] Cannot resolve " + hostName + ": " + e.Message);
                RaiseConnected(false);
                return;
            }
            ConnectTo(new IPEndPoint(address, port));
        }

        public void ConnectToLastEndPoint()
        {
            ConnectTo(lastEndPoint);
        }

        private void ConnectTo(IPEndPoint endPoint)
        {
            Disconnect();
            Socket newSocket;
            lock (sync)
            {
                lastEndPoint = endPoint;
                newSocket = socket = socketProvider.GetSocket(endPoint.AddressFamily);
                Connecting = true;
                clientFullyLoaded = false;
                newSocket.OnDisconnectedFromServer += () => OnSocketDisconnected(newSocket);
                connectTimeout = UnityTaskManager.Instance.AddTask(() => OnSocketConnected(newSocket, false), CONNECT_TIMEOUT_MS);
            }
            Debug.Log("[" + ConnectionName + "] Connecting to " + endPoint);
            newSocket.BeginConnect(endPoint, connected => OnSocketConnected(newSocket, connected));
        }

        private void OnSocketConnected(Socket connectingSocket, bool connected)
        {
            lock (sync)
            {
                if (connectingSocket != socket || !Connecting)
                {
                    if (connected && connectingSocket != socket)
                    {
                        connectingSocket.Shutdown(); // a late answer to an abandoned attempt
                    }
                    return;
                }
                connectTimeout.Cancel();
                if (connected)
                {
                    HasConnectedBefore = true;
                    connectedSocket = connectingSocket;
                }
                else
                {
                    ReleaseSocket(); // never closed while its connect may still be pending
                }
                Debug.Log("[" + ConnectionName + "] Connected: " + connected);
                RaiseConnected(connected);
                Connecting = false; // Connected turns true only once the handlers have run
            }
        }

        private void RaiseConnected(bool connected)
        {
            if (OnConnected != null)
            {
                OnConnected(connected);
            }
            if (OnConnectedEvent != null)
            {
                OnConnectedEvent(connected);
            }
        }

        private void OnSocketDisconnected(Socket closedSocket)
        {
            bool lost;
            lock (sync)
            {
                lost = closedSocket == connectedSocket;
                if (lost)
                {
                    connectedSocket = null;
                    clientFullyLoaded = false;
                }
                if (closedSocket == socket)
                {
                    ReleaseSocket();
                }
            }
            closedSocket.Close(); // its read loop has ended
            if (lost)
            {
                Debug.Log("[" + ConnectionName + "] Disconnected by the server");
                RaiseDisconnected();
            }
        }

        private void RaiseDisconnected()
        {
            UnityTaskManager.Instance.AddTask(() => { if (OnDisconnected != null) OnDisconnected(); });
        }

        public void Disconnect()
        {
            Socket closing;
            bool lost = false;
            lock (sync)
            {
                closing = socket;
                if (closing == null)
                {
                    return;
                }
                if (Connecting)
                {
                    Connecting = false;
                    connectTimeout.Cancel();
                    ReleaseSocket();
                    return;
                }
                if (closing == connectedSocket)
                {
                    // Already dropped before we close it: the server side went away, report it once.
                    lost = !closing.Connected;
                    connectedSocket = null;
                }
                clientFullyLoaded = false;
                ReleaseSocket();
            }
            Debug.Log("[" + ConnectionName + "] Disconnecting");
            // Shutdown ends the socket's read loop, which then disconnects the socket and raises OnDisconnectedFromServer.
            closing.Shutdown();
            if (lost)
            {
                RaiseDisconnected();
            }
        }

        private void ReleaseSocket()
        {
            bytesSentBefore += socket.BytesSent;
            bytesReceivedBefore += socket.BytesReceived;
            socket = null;
        }

        public void SendPacket(Packet packet)
        {
            lock (sync)
            {
                bool preloading = packet is PreloadingPacket;
                if (Connected && (clientFullyLoaded || preloading))
                {
                    Write(packet);
                }
                else if (preloading)
                {
                    Debug.LogWarning("[" + ConnectionName + "] Not connected, dropped " + packet.GetType().Name);
                }
                else
                {
                    waitingPackets.Enqueue(packet);
                }
            }
        }

        /// <summary>The server accepted the client: packets that waited for it are sent now.</summary>
        public void OnClientFullyLoaded()
        {
            lock (sync)
            {
                clientFullyLoaded = true;
                while (waitingPackets.Count > 0 && Connected)
                {
                    Write(waitingPackets.Dequeue());
                }
            }
        }

        private void Write(Packet packet)
        {
            try
            {
                packet.SetPacketId(packetFactory.GetPacketId(packet));
                writeBuffer.clear();
                writeBuffer.position(2);
                packet.WritePacketBody(protocol, writeBuffer, packetFactory);
                int length = writeBuffer.Position;
                writeBuffer.position(0);
                protocol.WriteShort(writeBuffer, length);
                socket.Send(writeBuffer.array(), 0, length);
            }
            catch (Exception e)
            {
                Debug.LogError("[" + ConnectionName + "] Could not send " + packet.GetType().Name + ": " + e);
            }
        }
    }
}
