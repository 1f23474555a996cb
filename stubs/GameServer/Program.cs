// Stand-in for the game's auth and master server: `dotnet run --project stubs/GameServer`, on the ports the shipped
// config names (auth 18080) and the auth answer gives (master 18081). It runs until Ctrl+C.
using System;
using System.Threading;

namespace LocalServer
{
	public static class Program
	{
		public static void Main()
		{
			GameServer server = new GameServer();
			server.Start(18080, 18081);
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
		}
	}
}
