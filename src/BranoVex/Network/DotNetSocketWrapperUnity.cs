/*
 * Connects a socket synchronously and reads received bytes by polling instead of through the base
 * class's async receive loop. Both paths reuse the base class's connect reporting and byte
 * handling. Connect blocks, logs its setup message once per instance, and then reports the result
 * through the base OnConnected callback path. ProcessSyncronousSocketRead reads only bytes already
 * pending and hands them to ReadByteBuffer, the same entry point the async path uses.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using EatMe.Scripts.Util;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.EventDispatcher;
using MilaDex.BranoVex.Network;

namespace BranoVex.Network
{
    public class DotNetSocketWrapperUnity : DotNetSocketWrapper
    {
        private bool initializedSyncronousSockets;

        public DotNetSocketWrapperUnity(System.Net.Sockets.Socket socket, PacketReceivedService packetReceivedService) : base(socket, packetReceivedService)
        {
            GlobalEventDispatcher.GED.AddEventListener(this);
        }

        public override void Connect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult)
        {
            try
            {
                this.socket.Connect(ipEndPoint);   
                if (!initializedSyncronousSockets)
                {
                    Debug.Log("Socket: Initialized Syncronous Socket Processor...");
                    initializedSyncronousSockets = true;
                }

            }
            catch (Exception e)
            {
                Debug.LogError("Socket: Failed to start syncronous socket connection: " + e);
            }

            // Runs even after a caught Connect failure, so the caller is still called back with
            // the current socket.Connected value.
            OnConnected(OnConnectedResult);
        }

        private void ProcessSyncronousSocketRead()
        {
            // Checking Available first keeps the blocking Receive call from waiting when no bytes
            // are pending.
            if (socket != null && socket.Connected && socket.Available > 0)
            {
                ReadStateObject readState = new ReadStateObject();
                ByteBuffer readBuffer = readState.ReadBuffer;

                var read = socket.Receive(readBuffer.array(), 0, readBuffer.Capacity, 0);

                ReadByteBuffer(read, readBuffer, readState);
            }
        }
    }
}
