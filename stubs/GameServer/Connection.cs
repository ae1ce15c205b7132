// Plain stand-in for the account and game servers: one client connection. A reader thread splits
// the incoming bytes into frames and hands each to the service; sends are serialised by a lock.
using System;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public class Connection
	{
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly object sendLock = new object();
		private readonly Action<Connection, Frame> onFrame;
		private readonly Action<Connection> onClosed;
		private readonly string name;
		private readonly bool verbose;
		private volatile bool closed;

		/// <summary>Whatever the service keeps for this connection (the logged-in account).</summary>
		public Account Account;

		public Connection(TcpClient client, string name, bool verbose, Action<Connection, Frame> onFrame, Action<Connection> onClosed)
		{
			this.client = client;
			this.name = name;
			this.verbose = verbose;
			this.onFrame = onFrame;
			this.onClosed = onClosed;
			client.NoDelay = true;
			stream = client.GetStream();
		}

		public bool IsOpen { get { return !closed; } }

		/// <summary>"account" or "game": the listener it came in on.</summary>
		public string Name { get { return name; } }

		public void Start()
		{
			Thread thread = new Thread(ReadLoop);
			thread.IsBackground = true;
			thread.Name = name;
			thread.Start();
		}

		public void Send(ushort id, byte[] body)
		{
			if (closed)
			{
				return;
			}
			Frame frame = new Frame(id, body);
			byte[] bytes = frame.ToBytes();
			try
			{
				lock (sendLock)
				{
					stream.Write(bytes, 0, bytes.Length);
				}
				if (verbose)
				{
					Console.WriteLine("[" + name + "] sent " + id + " (" + frame.Body.Length + " bytes)");
				}
			}
			catch (Exception)
			{
				Close();
			}
		}

		public void Close()
		{
			if (closed)
			{
				return;
			}
			closed = true;
			try { client.Close(); } catch (Exception) { }
			onClosed(this);
		}

		private void ReadLoop()
		{
			byte[] buffer = new byte[64 * 1024];
			int count = 0;
			try
			{
				while (!closed)
				{
					if (count == buffer.Length)
					{
						Array.Resize(ref buffer, buffer.Length * 2);
					}
					int read = stream.Read(buffer, count, buffer.Length - count);
					if (read <= 0)
					{
						break;
					}
					count += read;
					int used;
					Frame frame;
					while ((frame = Frame.TryRead(buffer, count, out used)) != null)
					{
						Buffer.BlockCopy(buffer, used, buffer, 0, count - used);
						count -= used;
						if (verbose)
						{
							Console.WriteLine("[" + name + "] received " + frame.Id + " (" + frame.Body.Length + " bytes)");
						}
						onFrame(this, frame);
					}
				}
			}
			catch (Exception e)
			{
				if (!closed && verbose)
				{
					Console.WriteLine("[" + name + "] " + e.Message);
				}
			}
			Close();
		}
	}
}
