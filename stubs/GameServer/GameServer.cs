// Stand-in for the game's auth and master server: one process on localhost. The auth endpoint answers a login over
// plain HTTP (GET /auth?type=&deviceId=&token=&userId=...) with an account, a fresh token and the master server's
// address; the master server (MasterSession, one per connection) speaks the game's framing and packet classes.
// Accounts live in memory: the same device (guest) or social id gets the same account again.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;
using BranoVex.Network;
using BranoVex.Network.Packets;
using Calleza.Packets;

namespace LocalServer
{
	public class GameServer
	{
		private readonly object sync = new object();
		private readonly Dictionary<long, Account> accounts = new Dictionary<long, Account>();
		private readonly Dictionary<string, Account> accountsByLogin = new Dictionary<string, Account>();
		private readonly List<MasterSession> sessions = new List<MasterSession>();
		private TcpListener authListener;
		private TcpListener masterListener;
		private long nextAccountId = 1000;
		private int nextSession;

		public readonly EatMePacketFactory Factory = new EatMePacketFactory { protocol = new DefaultProtocol(PacketIdType.SHORT) };
		public int AuthPort { get; private set; }
		public int MasterPort { get; private set; }
		public string AuthUrl { get { return "http://localhost:" + AuthPort + "/auth"; } }
		public Action<string> Output = Console.WriteLine;

		// Port 0 takes any free port.
		public void Start(int authPort, int masterPort)
		{
			authListener = new TcpListener(IPAddress.Loopback, authPort);
			authListener.Start();
			masterListener = new TcpListener(IPAddress.Loopback, masterPort);
			masterListener.Start();
			AuthPort = ((IPEndPoint)authListener.LocalEndpoint).Port;
			MasterPort = ((IPEndPoint)masterListener.LocalEndpoint).Port;
			new Thread(() => Accept(authListener, ServeAuth)) { IsBackground = true, Name = "auth" }.Start();
			new Thread(() => Accept(masterListener, ServeMaster)) { IsBackground = true, Name = "master" }.Start();
			Log("server", "auth endpoint " + AuthUrl + ", master server localhost:" + MasterPort);
		}

		public void Stop()
		{
			authListener.Stop();
			masterListener.Stop();
			lock (sync)
			{
				foreach (MasterSession session in sessions.ToArray())
				{
					session.Close();
				}
			}
		}

		public static DateTime Now { get { return DateTime.UtcNow; } }

		public static long NowMs { get { return Epoch(Now); } }

		public static long Epoch(DateTime time)
		{
			return new DateTimeOffset(time, TimeSpan.Zero).ToUnixTimeMilliseconds();
		}

		public void Log(string source, string message)
		{
			Output(DateTime.Now.ToString("HH:mm:ss.fff") + " [" + source + "] " + message);
		}

		public Account FindByToken(long accountId, string token)
		{
			Account account = FindAccount(accountId);
			return account != null && token != null && account.Token == token ? account : null;
		}

		public Account FindAccount(long accountId)
		{
			lock (sync)
			{
				Account account;
				return accounts.TryGetValue(accountId, out account) ? account : null;
			}
		}

		internal void Remove(MasterSession session)
		{
			lock (sync)
			{
				sessions.Remove(session);
			}
		}

		private void Accept(TcpListener listener, Action<TcpClient> serve)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
				{
					return;
				}
				new Thread(() => serve(client)) { IsBackground = true }.Start();
			}
		}

		private void ServeMaster(TcpClient client)
		{
			MasterSession session;
			lock (sync)
			{
				session = new MasterSession(this, client, ++nextSession);
				sessions.Add(session);
			}
			session.Run();
		}

		private void ServeAuth(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
					while (!string.IsNullOrEmpty(reader.ReadLine()))
					{
					}
					Uri uri = request.Length > 1 ? new Uri(new Uri("http://localhost/"), request[1]) : null;
					bool found = uri != null && request[0] == "GET" && uri.AbsolutePath == "/auth";
					object answer = found ? Login(HttpUtility.ParseQueryString(uri.Query)) : new { error = "NOT_FOUND", details = string.Join(" ", request) };
					byte[] body = JsonSerializer.SerializeToUtf8Bytes(answer);
					string head = "HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Type: application/json\r\n"
						+ "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
					stream.Write(Encoding.ASCII.GetBytes(head));
					stream.Write(body);
				}
				catch (Exception e)
				{
					Log("auth", "request failed: " + e.Message);
				}
			}
		}

		// The logins (device or social ids) that lead to the account are forgotten: their next login makes a new account.
		public void ForgetLogins(long accountId)
		{
			lock (sync)
			{
				foreach (string login in new List<string>(accountsByLogin.Keys))
				{
					if (accountsByLogin[login].Id == accountId)
					{
						accountsByLogin.Remove(login);
					}
				}
			}
		}

		// A guest is known by its device id, a social login by its user id (Google) or token.
		private object Login(NameValueCollection query)
		{
			string type = query["type"];
			string id = type == "GUEST" ? query["deviceId"] : !string.IsNullOrEmpty(query["userId"]) ? query["userId"] : query["token"];
			if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id))
			{
				Log("auth", "login refused: no type or id (" + query + ")");
				return new { error = "MISSING_ID", details = "type=" + type };
			}

			Account account;
			bool created = false;
			lock (sync)
			{
				if (!accountsByLogin.TryGetValue(type + ":" + id, out account))
				{
					account = new Account(nextAccountId++, Now);
					accounts[account.Id] = account;
					accountsByLogin[type + ":" + id] = account;
					created = true;
				}
				account.Token = Guid.NewGuid().ToString("N");
			}
			Log("auth", type + " login " + id + ", client " + query["clientVersion"] + " " + query["source"] + " -> account " + account.Id
				+ (created ? " (new)" : string.Empty) + ", token " + account.Token);
			return new { accountId = account.Id, authToken = account.Token, host = "localhost", port = MasterPort };
		}
	}
}
