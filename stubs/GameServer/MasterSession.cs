// Stand-in for the game's auth and master server: one client connection to the master server. Frames are read with
// the game's own packet classes (EatMePacketFactory, DefaultProtocol) and written by FrameWriter. It answers
// the login, pings and profile requests; every packet in and out is logged. Each job's packets are answered in a
// partial file of its own (MasterSession.<Job>.cs): a method On(CM_X) answers CM_X, every Login*() method adds its
// packets to the login sequence before the lobby state, every AfterMatch*(MatchSummary) runs when a match ends, and
// every Logout*() when the connection ends.
using System;
using System.IO;
using System.Linq;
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
	public partial class MasterSession
	{
		private readonly GameServer server;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly FrameWriter frameWriter;
		private readonly string name;
		private Account account;
		private Timer pingTimer;

		public MasterSession(GameServer server, TcpClient client, int number)
		{
			this.server = server;
			this.client = client;
			stream = client.GetStream();
			frameWriter = new FrameWriter(server.Factory);
			name = "master #" + number;
		}

		public void Run()
		{
			server.Log(name, "connected from " + client.Client.RemoteEndPoint);
			try
			{
				Send(new SM_MASTER_SERVER_INIT { serverTime = GameServer.NowMs });
				pingTimer = new Timer(state => Send(new MASTER_PING()), null, 10000, 10000);
				byte[] head = new byte[2];
				while (ReadFully(head))
				{
					int length = (short)(head[0] << 8 | head[1]);
					if (length < 4)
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
				RunHooks("Logout");
				server.Log(name, "disconnected" + (account != null ? ", account " + account.Id : string.Empty));
			}
		}

		public void Close()
		{
			pingTimer?.Dispose();
			StopMatch();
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
				account = server.FindByToken(auth.accountId, auth.authToken);
				Send(new SM_MASTER_AUTH_RESPONSE { authResponse = account != null ? MasterAuthResponse.SUCCESS : MasterAuthResponse.NOT_ACTIVE });
				if (account != null)
				{
					SendLoginSequence();
				}
			}
			else if (packet is CM_PING)
			{
				Send(new SM_PONG { serverTimeMs = GameServer.NowMs });
			}
			else if (packet is MASTER_PONG || packet is CM_ENABLE_STREAM_COMPRESSION)
			{
				// nothing to answer: a pong only shows the client is alive, and stream compression stays off
			}
			else if (packet is CM_PROFILE_REQUEST request && account != null)
			{
				Account player = server.FindAccount(request.uniqueId);
				Send(player != null ? player.Profile() : new SM_PROFILE_NOT_EXIST_RESPONSE { uniqueId = request.uniqueId });
			}
			else if (!RunHandler(packet))
			{
				server.Log(name, "    no answer for " + packet.GetType().Name);
			}
		}

		private bool RunHandler(Packet packet)
		{
			MethodInfo handler = GetType().GetMethod("On", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { packet.GetType() }, null);
			if (handler == null || account == null)
			{
				return false;
			}
			lock (account)
			{
				handler.Invoke(this, new object[] { packet });
			}
			return true;
		}

		// Calls every method of this session whose name starts with the prefix, in name order, with the arguments given.
		private void RunHooks(string prefix, params object[] args)
		{
			foreach (MethodInfo hook in Array.FindAll(GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance), m => m.Name.StartsWith(prefix)).OrderBy(m => m.Name))
			{
				hook.Invoke(this, args);
			}
		}

		// What the client needs before its lobby.
		private void SendLoginSequence()
		{
			Send(GameData.Settings());
			Send(new SM_FISHBOWL_TEMPLATES { templates = GameData.BowlTemplates() });
			foreach (SM_FISHBOWL_SLOT slot in account.Slots)
			{
				Send(slot);
			}
			Send(new SM_FISH_COLLECTION { fishes = account.Fishes });
			Send(new SM_SELECTED_FISH { fishId = account.SelectedFish });
			Send(new SM_BOUGHT_SKINS { skins = account.Skins.ToArray() });
			// after the fish: its coin update reaches LobbyStartPlayPageController, which reads fish 0
			Send(account.PlayerInfo());
			Send(new SM_ITEM_INFO { itemId = GameData.TicketItemId, amount = account.Tickets });
			Send(new SM_LEADERBOARDS_REWARDS { rewards = GameData.LeaderboardRewards() });
			DateTime now = GameServer.Now;
			Send(new SM_TOURNAMENT_INFO { tournamentSeasonEndTimestamp = GameServer.Epoch(now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7)) });
			RunHooks("Login");
			Send(new SM_GAME_STATE { gameState = GameState.LOBBY });
		}

		public void Send(Packet packet)
		{
			lock (frameWriter)
			{
				try
				{
					stream.Write(frameWriter.Frame(packet));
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
