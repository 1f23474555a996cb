/*
 * Wraps a System.Net socket, counts bytes sent and received, and feeds received bytes to a
 * PacketReceivedService. In the async path, BeginConnect leads to OnConnected(IAsyncResult), which
 * reports the result and starts a receive loop. ReceiveCallback passes each read to ReadByteBuffer
 * and re-arms BeginReceive while active is set. One ReadStateObject per connection carries the
 * buffer and framing state across all receives. A zero-byte read counts as the server closing,
 * which disconnects and raises OnDisconnectedFromServer.
 */
using System;
using System.Net;
using System.Net.Sockets;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util;

namespace MilaDex.BranoVex.Network
{
    public class DotNetSocketWrapper : global::BranoVex.Network.Socket
    {
        protected readonly System.Net.Sockets.Socket socket;
        protected PacketReceivedService packetReceivedService;
        /// <summary>
        /// Gates re-arming the receive loop. It is set by OnConnected(Action&lt;bool&gt;) and
        /// cleared on timeout, Disconnect and Close, and is volatile because callbacks touch it
        /// from other threads.
        /// </summary>
        private volatile bool active = false;

        public event Action OnDisconnectedFromServer;
        /// <summary>
        /// One context per wrapper is passed to every HandleReceivedPacket call, so compression
        /// enabled by a packet persists for the connection.
        /// </summary>
        private SocketContext context = new SocketContext();

        public long BytesReceived { get; private set; }

        public long BytesSent { get; private set; }

        public DotNetSocketWrapper(System.Net.Sockets.Socket socket, PacketReceivedService packetReceivedService)
        {
            this.socket = socket;
            this.packetReceivedService = packetReceivedService;
        }

        public void BeginConnect(IPEndPoint endPoint, Action<bool> OnConnectedResult)
        {
            try
            {
                // The caller's callback travels as the async state and is cast back inside
                // OnConnected(IAsyncResult).
                socket.BeginConnect(endPoint, OnConnected, OnConnectedResult);
            }
            catch (Exception e)
            {
                Debug.LogError("Excepton when beginning connection to " + endPoint + " e " + e.Message);
            }
        }

        public virtual void Connect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult)
        {
            // Synchronous connects exist only through overrides such as the Unity wrapper.
            throw new NotSupportedException();
        }

        public bool Connected
        {
            get { return socket.Connected; }
        }

        public void BeginSend(byte[] byteArray, int startIndex, int endIndex)
        {
            // endIndex is exclusive: indices 4 to 10 send 6 bytes. The count is added before the
            // send completes.
            BytesSent += endIndex - startIndex;
            socket.BeginSend(byteArray, startIndex, endIndex - startIndex, SocketFlags.None, SendCallback, null);
        }

        public void Send(byte[] byteArray, int startIndex, int endIndex)
        {
            BytesSent += endIndex - startIndex;
            socket.Send(byteArray, startIndex, endIndex - startIndex, SocketFlags.None);
        }

        private void SendCallback(IAsyncResult result)
        {
            var bytesSent = socket.EndSend(result);
        }

        protected virtual void OnConnected(IAsyncResult result)
        {
            try
            {
                // Waits up to 3000 ms; a timeout clears active but still falls through to the
                // Connected check.
                if (!result.AsyncWaitHandle.WaitOne(3000))
                {
                    Debug.Log("Socket: TimeOut");
                    active = false;
                }

                if (socket.Connected)
                {
                    // Sets active before the first BeginReceive, so ReceiveCallback re-arms. When
                    // not connected, the caller's callback is not invoked.
                    OnConnected((Action<bool>)result.AsyncState);

                    var readState = new ReadStateObject();
                    var readBuffer = readState.ReadBuffer;

                    // The first receive fills the fresh buffer from index 0 up to its capacity.
                    socket.BeginReceive(readBuffer.array(), 0, readBuffer.Capacity, 0, ReceiveCallback, readState);
                }
                else
                {
                    Debug.Log("Socket: Not connected");
                }

                socket.EndConnect(result);
            }
            catch (Exception ex)
            {
                Debug.Log("Socket: Error connecting to server: " + socket.RemoteEndPoint + " error: " + ex);
            }
        }

        protected void OnConnected(Action<bool> ConnectedCallbacked)
        {
            Debug.Log("Socket: Connected " + socket.Connected + " hash: " + socket.GetHashCode());
            active = socket.Connected;
            if (ConnectedCallbacked != null)
            {
                ConnectedCallbacked(socket.Connected);
            }
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            // Retrieve the state object and the handler socket
            // from the asynchronous state object.
            ReadStateObject readState = (ReadStateObject)ar.AsyncState;
            var readBuffer = readState.ReadBuffer;

            // Read data from the remote device.            
            var read = 0;
            // A failed EndReceive leaves read at 0, which ReadByteBuffer treats as a server
            // disconnect.
            try { read = socket.EndReceive(ar); } catch (Exception e) { Debug.Log("Socket: receive failed: " + e.Message); }
            ReadByteBuffer(read, readBuffer, readState);

            if (active)
            {
                // receiving more data
                try
                {
                    SocketError socketError;
                    // Appends after bytes still buffered. Example: capacity 1024 with limit 300
                    // receives up to 724 bytes starting at index 300.
                    socket.BeginReceive(readBuffer.array(), readBuffer.Limit, readBuffer.Capacity - readBuffer.Limit, 0,
                        out socketError, ReceiveCallback, readState);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Socket: Error while executing socket.BeginReceive: " + ex);
                }
            }
        }

        /// <summary>
        /// Shared by the async loop and the Unity polling read. Extending the limit exposes the new
        /// bytes, so limit 300 plus 200 read gives 500. Service exceptions are caught so the
        /// receive loop continues.
        /// </summary>
        protected void ReadByteBuffer(int bytesRead, ByteBuffer readBuffer, ReadStateObject readStateObject)
        {
            // There might be more data, so store the data received so far.
            BytesReceived += bytesRead;

            if (bytesRead > 0)
            {
                // limit readBuffer to read data
                int newLimit = readBuffer.Limit + bytesRead;
                readBuffer.limit(newLimit);

                try
                {
                    packetReceivedService.HandleReceivedPacket(readStateObject, context);
                }
                catch (Exception e)
                {
                    Debug.Log("Error handling packet: " + e);
                }
            }
            else // bytesRead == 0 
            {
                Debug.Log("Socket: Received Disconnect Request from Server! Disconnecting...");
                // Clears active, so ReceiveCallback does not issue another receive.
                Disconnect();
                if (OnDisconnectedFromServer != null)
                {
                    OnDisconnectedFromServer();
                }
            }
        }

        public void Shutdown()
        {
            try
            {
                Debug.Log("#auth Shutting down socket:" + socket.GetHashCode());
                // Shuts down both directions without touching active.
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Exception occured while shutting down socket: " + e);
            }
        }

        public void Disconnect(bool reuse = false)
        {
            try
            {
                Debug.Log("#auth Disconnecting socket:" + socket.GetHashCode());
                // Cleared first, so active is false even if Disconnect throws.
                active = false;
                socket.Disconnect(reuse);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Exception occured while disconnecting socket: " + e);
            }
        }

        public void Close()
        {
            socket.Close();
            active = false;
        }

        /// <summary>
        /// Matches the wrapped socket's hash, the value printed in the connect and disconnect logs.
        /// </summary>
        public override int GetHashCode()
        {
            return socket.GetHashCode();
        }
    }
}
