// Plain stand-in for the account and game servers: the console program. It starts the stand-in
// with the options given and runs until it is stopped (Ctrl+C or a kill). It reads lines on its
// standard input while it runs: `drop` closes the game connections (the client reconnects by itself).
//
//   dotnet run --project stubs/GameServer -- [--account-port N] [--game-port N] [--http-port N]
//        [--assets DIR] [--patch N] [--team-level N] [--vip N] [--diamonds N] [--club-level N] [--news TEXT] [--broadcast TEXT]
//        [--guide] [--verbose]
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			ServerSettings settings = new ServerSettings();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--account-port": settings.AccountPort = int.Parse(args[++i]); break;
					case "--game-port": settings.GamePort = int.Parse(args[++i]); break;
					case "--http-port": settings.HttpPort = int.Parse(args[++i]); break;
					case "--assets": settings.AssetsDir = args[++i]; break;
					case "--patch": settings.ResourcePatch = int.Parse(args[++i]); break;
					case "--team-level": settings.TeamLevel = byte.Parse(args[++i]); break;
					case "--vip": settings.TeamVip = byte.Parse(args[++i]); break;
					case "--diamonds": settings.TeamDiamonds = uint.Parse(args[++i]); break;
					case "--club-level": settings.ClubLevel = ushort.Parse(args[++i]); break;
					case "--news": settings.News = args[++i]; break;
					case "--broadcast": settings.Broadcast = args[++i]; break;
					case "--guide": settings.Guide = true; break;
					case "--verbose": settings.Verbose = true; break;
					default:
						Console.Error.WriteLine("unknown option " + args[i]);
						return 2;
				}
			}
			if (settings.AssetsDir == null)
			{
				settings.AssetsDir = ServerSettings.FindAssetsDir(AppContext.BaseDirectory)
					?? ServerSettings.FindAssetsDir(Environment.CurrentDirectory);
			}
			if (settings.AssetsDir == null)
			{
				Console.Error.WriteLine("StreamingAssets/ not found; name it with --assets DIR");
				return 2;
			}

			StandInServer server = new StandInServer(settings);
			server.Start();
			Console.WriteLine("account server 127.0.0.1:" + settings.AccountPort + ", game server 127.0.0.1:" + settings.GamePort
				+ ", web " + settings.HttpRoot + ", resources " + settings.AssetsDir);

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			Thread input = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					if (line.Trim() == "drop")
					{
						Console.WriteLine("dropped " + server.DropGameConnections() + " game connection(s)");
					}
				}
			});
			input.IsBackground = true;
			input.Start();
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
