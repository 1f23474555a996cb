// Stand-in for the game's auth and master server: `dotnet run --project stubs/GameServer`, on the ports the shipped
// config names (auth 18080) and the auth answer gives (master 18081), or those of EATME_AUTH_PORT and EATME_MASTER_PORT.
// It runs until Ctrl+C.
using System;
using System.Threading;

namespace LocalServer
{
	public static class Program
	{
		public static void Main()
		{
			GameServer server = new GameServer();
			server.Start(Port("EATME_AUTH_PORT", 18080), Port("EATME_MASTER_PORT", 18081));
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
		}

		static int Port(string variable, int port)
		{
			return int.TryParse(Environment.GetEnvironmentVariable(variable), out int set) ? set : port;
		}
	}
}
