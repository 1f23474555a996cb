// Stand-in for the game's auth and master server: `dotnet run --project stubs/GameServer [--auth-port N] [--master-port N]`
// (0 = any free port). It runs until Ctrl+C.
using System;
using System.Threading;

namespace LocalServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int authPort = GameServer.DefaultAuthPort;
			int masterPort = GameServer.DefaultMasterPort;
			for (int i = 0; i < args.Length; i++)
			{
				if (i + 1 < args.Length && args[i] == "--auth-port" && int.TryParse(args[i + 1], out authPort)
					|| i + 1 < args.Length && args[i] == "--master-port" && int.TryParse(args[i + 1], out masterPort))
				{
					i++;
					continue;
				}
				Console.Error.WriteLine("usage: GameServer [--auth-port N] [--master-port N]   (defaults " + GameServer.DefaultAuthPort + " and "
					+ GameServer.DefaultMasterPort + "; 0 = any free port)");
				return 2;
			}

			GameServer server = new GameServer();
			server.Start(authPort, masterPort);
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
