// Stand-in for the game's auth and master server: one client connection to the master server. Frames both ways are
// an int16 length counting itself, then the packet id (uint16) and body, read and written by the game's own packet
// classes (EatMePacketFactory, DefaultProtocol; NestedLengthCodec on the way out). Every packet in and out is logged.
using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;

namespace LocalServer
{
	public class MasterSession
	{
		private const int MaxFrame = 16384;
		private const int PingIntervalMs = 10000;

		private readonly GameServer server;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly NestedLengthCodec codec;
		private readonly ByteBuffer writeBuffer = ByteBuffer.allocate(MaxFrame);
		private readonly string name;
		private Timer pingTimer;
		private Account account;

		public MasterSession(GameServer server, TcpClient client, int number)
		{
			this.server = server;
			this.client = client;
			stream = client.GetStream();
			codec = new NestedLengthCodec(server.Factory);
			name = "master #" + number;
		}

		public void Run()
		{
			server.Log(name, "connected from " + client.Client.RemoteEndPoint);
			try
			{
				Send(new SM_MASTER_SERVER_INIT { serverTime = GameServer.NowMs });
				pingTimer = new Timer(state => Send(new MASTER_PING()), null, PingIntervalMs, PingIntervalMs);
				byte[] head = new byte[2];
				while (ReadFully(head))
				{
					int length = (short)(head[0] << 8 | head[1]);
					if (length < 4 || length > MaxFrame)
					{
						throw new IOException("bad frame length " + length);
					}
					ByteBuffer body = ByteBuffer.allocate(length - 2);
					if (!ReadFully(body.array()))
					{
						break;
					}
					Packet packet = Parse(body);
					if (packet != null)
					{
						Handle(packet);
					}
				}
			}
			catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
			{
				server.Log(name, "connection error: " + e.Message);
			}
			finally
			{
				Close();
				server.Log(name, "disconnected" + (account != null ? ", account " + account.Id : string.Empty));
			}
		}

		public void Close()
		{
			pingTimer?.Dispose();
			client.Close();
			server.Remove(this);
		}

		private Packet Parse(ByteBuffer body)
		{
			int id = (body.array()[0] << 8) | body.array()[1];
			try
			{
				Packet packet = server.Factory.CreatePacket(body);
				server.Log(name, "in  " + (packet != null ? Describe(packet) : "unknown packet id " + id));
				return packet;
			}
			catch (Exception e)
			{
				server.Log(name, "in  packet id " + id + " could not be read: " + e.Message);
				return null;
			}
		}

		private void Handle(Packet packet)
		{
			if (packet is CM_MASTER_AUTH auth)
			{
				Authenticate(auth);
			}
			else if (packet is CM_PING)
			{
				Send(new SM_PONG { serverTimeMs = GameServer.NowMs });
			}
			else if (packet is MASTER_PONG || packet is CM_ENABLE_STREAM_COMPRESSION)
			{
				// Nothing to answer: pongs only show the client is alive, and stream compression stays off.
			}
			else if (account == null)
			{
				server.Log(name, "    not authenticated: " + packet.GetType().Name + " ignored");
			}
			else if (packet is CM_PROFILE_REQUEST profileRequest)
			{
				Account player = server.FindAccount(profileRequest.uniqueId);
				if (player == null)
				{
					Send(new SM_PROFILE_NOT_EXIST_RESPONSE { uniqueId = profileRequest.uniqueId });
				}
				else
				{
					lock (player)
					{
						Send(player.Profile());
					}
				}
			}
			else
			{
				server.Log(name, "    no answer for " + packet.GetType().Name + " yet");
			}
		}

		private void Authenticate(CM_MASTER_AUTH auth)
		{
			Account found = server.FindByToken(auth.accountId, auth.authToken);
			if (found == null)
			{
				Send(new SM_MASTER_AUTH_RESPONSE { authResponse = MasterAuthResponse.NOT_ACTIVE });
				return;
			}
			account = found;
			Send(new SM_MASTER_AUTH_RESPONSE { authResponse = MasterAuthResponse.SUCCESS });
			SendLoginSequence();
		}

		// What the client needs before its lobby (shared/notes/jobs.md (a)), all from the account's state.
		private void SendLoginSequence()
		{
			lock (account)
			{
				DateTime now = GameServer.Now;
				account.OnLogin(now);
				Send(GameData.Settings());
				Send(new SM_FISHBOWL_TEMPLATES { templates = GameData.BowlTemplates() });
				for (sbyte slot = 0; slot < GameData.SlotCount; slot++)
				{
					Send(account.BowlSlot(slot, now));
				}
				Send(account.FishCollection());
				Send(new SM_SELECTED_FISH { fishId = account.SelectedFish });
				Send(account.BoughtSkins());
				// after the fish: its coin update reaches LobbyStartPlayPageController, which reads fish 0
				Send(account.PlayerInfo());
				foreach (var item in account.Items)
				{
					Send(new SM_ITEM_INFO { itemId = item.Key, amount = item.Value });
				}
				foreach (Account.DailyTask task in account.Tasks)
				{
					Send(account.TaskInfo(task));
				}
				Send(new SM_LEADERBOARDS_REWARDS { rewards = GameData.LeaderboardRewards() });
				Send(account.TournamentInfo(now));
				Send(account.DailyRewardInfo(now));
				Send(new SM_GAME_STATE { gameState = GameState.LOBBY });
			}
		}

		public void Send(Packet packet)
		{
			lock (writeBuffer)
			{
				try
				{
					packet.SetPacketId(server.Factory.GetPacketId(packet));
					writeBuffer.clear();
					writeBuffer.position(2);
					packet.WritePacketBody(codec, writeBuffer, codec);
					int length = writeBuffer.Position;
					writeBuffer.position(0);
					writeBuffer.putShort((short)length);
					stream.Write(writeBuffer.array(), 0, length);
					server.Log(name, "out " + Describe(packet));
				}
				catch (Exception e)
				{
					server.Log(name, "out " + packet.GetType().Name + " failed: " + e.Message);
				}
			}
		}

		private bool ReadFully(byte[] bytes)
		{
			for (int read = 0, n; read < bytes.Length; read += n)
			{
				n = stream.Read(bytes, read, bytes.Length - read);
				if (n == 0)
				{
					return false;
				}
			}
			return true;
		}

		// One line: the packet's name and its public fields (nested packets in braces with the fields that are set,
		// arrays by count).
		private static string Describe(Packet packet, bool nested = false)
		{
			StringBuilder text = new StringBuilder(packet.GetType().Name);
			foreach (FieldInfo field in packet.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object value = field.GetValue(packet);
				if (nested && (value == null || value.GetType().IsPrimitive && Convert.ToDouble(value) == 0 || value is string s && s.Length == 0))
				{
					continue;
				}
				text.Append(' ').Append(field.Name).Append('=');
				if (value is Packet inner)
				{
					text.Append('{').Append(Describe(inner, true)).Append('}');
				}
				else if (value is Array array)
				{
					text.Append(array.GetType().GetElementType().Name).Append('[').Append(array.Length).Append(']');
				}
				else
				{
					text.Append(value ?? "null");
				}
			}
			return text.ToString();
		}
	}
}
