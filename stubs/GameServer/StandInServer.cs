// Plain stand-in for the account and game servers: the whole stand-in in one object, so that a
// program or a test can start and stop it. It listens on loopback only: the account socket, the
// game socket and the small web host; it sends the heartbeat on every open connection (and, on a game connection, what has changed
// with time: the online gifts reached).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public class StandInServer
	{
		public readonly ServerSettings Settings;
		public readonly ServerState State = new ServerState();

		private readonly AccountService accountService;
		private readonly GameService gameService;
		private readonly HttpService httpService;
		private readonly List<Connection> connections = new List<Connection>();
		private TcpListener accountListener;
		private TcpListener gameListener;
		private Timer heartbeat;
		private volatile bool running;

		public StandInServer(ServerSettings settings)
		{
			Settings = settings;
			accountService = new AccountService(settings, State);
			gameService = new GameService(settings, State);
			httpService = new HttpService(settings, accountService);
		}

		/// <summary>Starts listening. A port of 0 takes a free one and writes it back into Settings.</summary>
		public void Start()
		{
			running = true;
			accountListener = Listen(Settings.AccountPort);
			Settings.AccountPort = ((IPEndPoint)accountListener.LocalEndpoint).Port;
			gameListener = Listen(Settings.GamePort);
			Settings.GamePort = ((IPEndPoint)gameListener.LocalEndpoint).Port;
			if (Settings.HttpPort > 0)
			{
				httpService.Start();
			}
			AcceptLoop(accountListener, "account", accountService.OnFrame);
			AcceptLoop(gameListener, "game", gameService.OnFrame);
			heartbeat = new Timer(SendHeartbeat, null, Settings.HeartbeatSeconds * 1000, Settings.HeartbeatSeconds * 1000);
		}

		public void Stop()
		{
			running = false;
			if (heartbeat != null) heartbeat.Dispose();
			try { accountListener.Stop(); } catch (Exception) { }
			try { gameListener.Stop(); } catch (Exception) { }
			if (Settings.HttpPort > 0)
			{
				httpService.Stop();
			}
			foreach (Connection conn in Snapshot())
			{
				conn.Close();
			}
		}

		/// <summary>Closes every game connection (a network drop); returns how many.</summary>
		public int DropGameConnections()
		{
			int count = 0;
			foreach (Connection conn in Snapshot())
			{
				if (conn.Name == "game")
				{
					conn.Close();
					count++;
				}
			}
			return count;
		}

		private TcpListener Listen(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Parse(Settings.Host), port);
			listener.Start();
			return listener;
		}

		private void AcceptLoop(TcpListener listener, string name, Action<Connection, Frame> onFrame)
		{
			Thread thread = new Thread(() =>
			{
				while (running)
				{
					TcpClient client;
					try
					{
						client = listener.AcceptTcpClient();
					}
					catch (Exception)
					{
						return;
					}
					Connection conn = new Connection(client, name, Settings.Verbose, (c, f) => Handle(onFrame, c, f), Forget);
					lock (connections)
					{
						connections.Add(conn);
					}
					if (Settings.Verbose)
					{
						Console.WriteLine("[" + name + "] client connected");
					}
					conn.Start();
				}
			});
			thread.IsBackground = true;
			thread.Name = name + "-accept";
			thread.Start();
		}

		private void Handle(Action<Connection, Frame> onFrame, Connection conn, Frame frame)
		{
			try
			{
				onFrame(conn, frame);
			}
			catch (Exception e)
			{
				// A request the stand-in cannot read is dropped; the connection stays open.
				Console.WriteLine("message " + frame.Id + ": " + e.Message);
			}
		}

		private void Forget(Connection conn)
		{
			lock (connections)
			{
				connections.Remove(conn);
			}
		}

		private List<Connection> Snapshot()
		{
			lock (connections)
			{
				return new List<Connection>(connections);
			}
		}

		private void SendHeartbeat(object unused)
		{
			foreach (Connection conn in Snapshot())
			{
				conn.Send(MsgId.Heartbeat, null);
				if (conn.Name == "game") gameService.OnHeartbeat(conn);
			}
		}
	}
}
