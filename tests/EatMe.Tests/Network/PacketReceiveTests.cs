using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;
using LocalServer;
using MilaDex.BranoVex.Network;
using UnityEngine;
using Xunit;

namespace EatMe.Tests.Network
{
	using GameState = Calleza.Enums.GameState;

	// Frames written as the server stand-in writes them, read as the socket reads them: into a ReadStateObject, through
	// DefaultPacketReceivedService (APacketReceivedService's framing) and EatMePacketFactory, out to [PacketListener]s.
	[Collection("Engine")]
	public class PacketReceiveTests
	{
		readonly IProtocol protocol = new DefaultProtocol(PacketIdType.SHORT);
		readonly EatMePacketFactory factory = new EatMePacketFactory();
		readonly FrameWriter frameWriter;
		readonly DefaultPacketReceivedService service;
		readonly ReadStateObject readState = new ReadStateObject();
		readonly SocketContext context = new SocketContext();
		readonly Listener listener = new Listener();

		public PacketReceiveTests()
		{
			factory.protocol = protocol;
			frameWriter = new FrameWriter(factory);
			service = new DefaultPacketReceivedService(factory);
			service.RegisterPacketListeners(listener);
		}

		class Listener
		{
			public readonly List<Packet> Packets = new List<Packet>();
			public readonly List<int> Threads = new List<int>();

			[PacketListener]
			void OnGameState(SM_GAME_STATE packet) { Add(packet); }

			[PacketListener]
			void OnPlayerInfo(SM_PLAYER_INFO packet) { Add(packet); }

			[PacketListener]
			void OnLeaderboard(SM_LEADERBOARD packet) { Add(packet); }

			void Add(Packet packet)
			{
				Packets.Add(packet);
				Threads.Add(Environment.CurrentManagedThreadId);
			}
		}

		// What DotNetSocketWrapper does with each socket read.
		void Receive(params byte[][] reads)
		{
			foreach (var read in reads)
			{
				ByteBuffer buffer = readState.ReadBuffer;
				Array.Copy(read, 0, buffer.array(), buffer.Limit, read.Length);
				buffer.limit(buffer.Limit + read.Length);
				service.HandleReceivedPacket(readState, context);
			}
		}

		List<Packet> Execute()
		{
			service.ExecuteReceivedPacketTask();
			return listener.Packets;
		}

		static SM_PLAYER_INFO PlayerInfo(string name)
		{
			return new SM_PLAYER_INFO { playerStats = new EatMePlayerStatsPD { trophies = 7 }, playerId = 1L << 40, playerName = name, awards = -1 };
		}

		[Fact]
		public void PacketWithIdAbove32767AndNestedPacketIsReadBackWhole()
		{
			var frame = frameWriter.Frame(PlayerInfo("Fïsh 🐟"));
			Assert.Equal(64007, (frame[2] << 8) | frame[3]);

			Receive(frame, frameWriter.Frame(PlayerInfo(null)));

			var infos = Execute().Cast<SM_PLAYER_INFO>().ToList();
			Assert.Equal(2, infos.Count);
			var info = infos[0];
			Assert.Equal("Fïsh 🐟", info.playerName);
			Assert.Null(infos[1].playerName);
			Assert.Equal(7, info.playerStats.trophies);
			Assert.Equal(1L << 40, info.playerId);
			Assert.Equal(-1, info.awards); // the last field: everything before it was read in step
			Assert.Equal(2, service.PacketsReceived);
		}

		[Fact]
		public void FramesSplitAcrossReadsOrSharingOneAreEachReadOnce()
		{
			var lobby = frameWriter.Frame(new SM_GAME_STATE { gameState = GameState.LOBBY });
			var info = frameWriter.Frame(PlayerInfo("Split"));
			var table = frameWriter.Frame(new SM_GAME_STATE { gameState = GameState.TABLE });

			Receive(info.Take(1).ToArray(), info.Skip(1).Take(10).ToArray());
			Assert.Empty(Execute());
			Receive(info.Skip(11).Concat(lobby).Concat(table.Take(3)).ToArray());
			Receive(table.Skip(3).ToArray());

			var packets = Execute();
			Assert.Equal(3, packets.Count);
			Assert.Equal("Split", ((SM_PLAYER_INFO)packets[0]).playerName);
			Assert.Equal(GameState.LOBBY, ((SM_GAME_STATE)packets[1]).gameState);
			Assert.Equal(GameState.TABLE, ((SM_GAME_STATE)packets[2]).gameState);
			Assert.Equal(0, readState.ReadBuffer.Limit);
		}

		[Fact]
		public void BatchedPacketIsUnrolledInOrder()
		{
			var batch = new SM_BATCHED_PACKET
			{
				packets = new Packet[] { new SM_GAME_STATE { gameState = GameState.TABLE }, PlayerInfo("Batched"), new SM_GAME_STATE { gameState = GameState.OFFLINE } }
			};

			Receive(frameWriter.Frame(batch));

			var packets = Execute();
			Assert.Equal(3, packets.Count);
			Assert.Equal(GameState.TABLE, ((SM_GAME_STATE)packets[0]).gameState);
			Assert.Equal("Batched", ((SM_PLAYER_INFO)packets[1]).playerName);
			Assert.Equal(7, ((SM_PLAYER_INFO)packets[1]).playerStats.trophies);
			Assert.Equal(GameState.OFFLINE, ((SM_GAME_STATE)packets[2]).gameState);
		}

		[Fact]
		public void NestedPacketArrayIsReadWithItsLengths()
		{
			var leaderboard = new SM_LEADERBOARD
			{
				groupId = 3, periodId = 17, type = LeaderboardType.GLOBAL, refreshTime = 1000, resetTime = 2000,
				topPlayers = new[]
				{
					new LeaderboardEntry { playerId = 1, facebookId = null, displayName = "Ann", points = 90, specialState = 1 },
					new LeaderboardEntry { playerId = 2, facebookId = "fb2", displayName = "Bob", points = 80 }
				},
				currentPlayerPosition = 12, currentPlayerPoints = 5
			};
			Receive(frameWriter.Frame(leaderboard));

			var read = (SM_LEADERBOARD)Assert.Single(Execute());
			Assert.Equal(2, read.topPlayers.Length);
			Assert.Null(read.topPlayers[0].facebookId);
			Assert.Equal("Ann", read.topPlayers[0].displayName);
			Assert.Equal(1, read.topPlayers[0].specialState);
			Assert.Equal("fb2", read.topPlayers[1].facebookId);
			Assert.Equal(80, read.topPlayers[1].points);
			Assert.Equal(12, read.currentPlayerPosition);
			Assert.Equal(5, read.currentPlayerPoints);
		}

		[Fact]
		public void UnknownIdIsSkippedAndTheNextFrameStillRead()
		{
			var unknown = new byte[] { 0, 7, 0xEA, 0x60, 1, 2, 3 }; // length 7, id 60000, three body bytes

			Receive(unknown.Concat(frameWriter.Frame(new SM_GAME_STATE { gameState = GameState.LOBBY })).ToArray());

			var packet = (SM_GAME_STATE)Assert.Single(Execute());
			Assert.Equal(GameState.LOBBY, packet.gameState);
			Assert.Equal(1, service.PacketsReceived);
		}

		[Fact]
		public void PacketsReadOnTheSocketThreadRunOnTheMainThreadsUpdate()
		{
			PlayerLoop.Reset();
			new GameObject("Events", typeof(UnityEventBroadcaster));
			int mainThread = Environment.CurrentManagedThreadId;

			var reader = new Thread(() => Receive(frameWriter.Frame(new SM_GAME_STATE { gameState = GameState.LOBBY })));
			reader.Start();
			reader.Join();
			Assert.Empty(listener.Packets);

			PlayerLoop.Step();

			Assert.Single(listener.Packets);
			Assert.Equal(mainThread, listener.Threads[0]);
		}
	}
}
