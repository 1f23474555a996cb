using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util.TaskManager;
using Calleza.Packets;
using LocalServer;
using UnityEngine;
using Xunit;

namespace EatMe.Tests.Network
{
	using GameState = Calleza.Enums.GameState;

	// MasterServerConnection (over UnitySocketProvider's socket) against a server socket on the loopback interface.
	[Collection("Engine")]
	public class ConnectionTests : IDisposable
	{
		readonly IProtocol protocol = new DefaultProtocol(PacketIdType.SHORT);
		readonly EatMePacketFactory factory = new EatMePacketFactory();
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly MasterServerConnection connection;
		readonly List<SM_GAME_STATE> received = new List<SM_GAME_STATE>();

		public ConnectionTests()
		{
			PlayerLoop.Reset();
			PlayerLoop.RealTime = true;
			new GameObject("Tasks", typeof(UnityTaskManager));
			new GameObject("Events", typeof(UnityEventBroadcaster));
			factory.protocol = protocol;
			var service = new DefaultPacketReceivedService(factory);
			service.RegisterPacketListeners(this);
			connection = new MasterServerConnection(protocol, factory, new UnitySocketProvider(service));
			connection.OnJustDisconnectedEvent += () => { };
			connection.OnReconnectionEvent += () => { };
			listener.Start();
		}

		public void Dispose()
		{
			connection.SetReconnectionBlocked(true);
			connection.Disconnect();
			PlayerLoop.Run(5); // the connection sees its disconnection while reconnecting is blocked
			listener.Stop();
			PlayerLoop.RealTime = false;
			PlayerLoop.Reset();
		}

		[PacketListener]
		void OnGameState(SM_GAME_STATE packet)
		{
			received.Add(packet);
		}

		System.Net.Sockets.Socket Accept()
		{
			var accept = listener.AcceptSocketAsync();
			Assert.True(PlayerLoop.RunUntil(() => accept.IsCompleted, 5));
			return accept.Result;
		}

		Packet ReadFrame(System.Net.Sockets.Socket server)
		{
			var header = new byte[2];
			server.ReceiveTimeout = 5000;
			Assert.Equal(2, server.Receive(header));
			var frame = ByteBuffer.allocate((header[0] << 8) | header[1]);
			frame.position(2);
			while (frame.hasRemaining())
			{
				frame.position(frame.Position + server.Receive(frame.array(), frame.Position, frame.remaining(), SocketFlags.None));
			}
			frame.position(2);
			return factory.CreatePacket(frame);
		}

		[Fact]
		public void SendsAndReceivesOverTheSocketAndReportsTheServersDisconnect()
		{
			bool? connectResult = null;
			bool disconnected = false;
			connection.OnConnectedEvent += connected => connectResult = connected;
			connection.OnDisconnected += () => disconnected = true;

			connection.Connect("localhost", ((IPEndPoint)listener.LocalEndpoint).Port, null);
			var server = Accept();
			Assert.True(PlayerLoop.RunUntil(() => connection.Connected, 5));
			Assert.True(connectResult);
			Assert.True(connection.HasConnectedBefore);

			server.Send(new FrameWriter(factory).Frame(new SM_GAME_STATE { gameState = GameState.LOBBY }));
			Assert.True(PlayerLoop.RunUntil(() => received.Count == 1, 5));
			Assert.Equal(GameState.LOBBY, received[0].gameState);

			// Before OnClientFullyLoaded only preloading packets go out; the others wait for it, in order.
			connection.SendPacket(new CM_BACK_TO_LOBBY());
			connection.SendPacket(new CM_PING());
			Assert.IsType<CM_PING>(ReadFrame(server));
			connection.OnClientFullyLoaded();
			Assert.IsType<CM_BACK_TO_LOBBY>(ReadFrame(server));
			Assert.True(connection.BytesSent >= 8);
			Assert.True(connection.BytesReceived >= 5);

			listener.Stop();
			server.Shutdown(SocketShutdown.Both);
			server.Close();
			Assert.True(PlayerLoop.RunUntil(() => disconnected, 5));
			Assert.False(connection.Connected);
		}
	}
}
