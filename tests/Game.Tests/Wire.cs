using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// Test harness for the jobs that talk to the game server: a listener on loopback takes the
/// client's game-server connection (NetWorkManager.ConnectGameServer), so that a test reads the
/// frames the client sends; a reply is handed to NetWorkManager.MsgProc as the receive path does.
/// </summary>
public sealed class Wire : IDisposable
{
	private readonly TcpListener listener;
	private Socket peer;

	public Wire()
	{
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Net = NetWorkManager.GetInstance();
		Assert.True(Net.ConnectGameServer("127.0.0.1", port));
		peer = listener.AcceptSocket();
		peer.ReceiveTimeout = 5000;
	}

	public NetWorkManager Net { get; private set; }

	/// <summary>The next frame the client sent to the game server: its message id and body.</summary>
	public byte[] Next(GLOBAL_OPCODE expected)
	{
		byte[] head = Read(8);
		Assert.Equal(0x12345678, BitConverter.ToInt32(head, 0));
		int len = BitConverter.ToUInt16(head, 4);
		Assert.Equal((int)expected, (int)BitConverter.ToUInt16(head, 6));
		return Read(len - 4);
	}

	/// <summary>A reply or push from the server, dispatched as the client's receive path does.</summary>
	public void Reply(int msgId, byte[] body)
	{
		Net.MsgProc((short)msgId, body);
	}

	private byte[] Read(int count)
	{
		byte[] data = new byte[count];
		int got = 0;
		while (got < count)
		{
			int n = peer.Receive(data, got, count - got, SocketFlags.None);
			if (n == 0) throw new EndOfStreamException();
			got += n;
		}
		return data;
	}

	public void Dispose()
	{
		// The client hangs up first, so the peer closing is not taken for a drop.
		Net.DisGameServerConnect(0);
		System.Threading.Thread.Sleep(100);
		peer.Close();
		listener.Stop();
	}
}

/// <summary>Little-endian body builder in the layouts the client's parsers read.</summary>
public sealed class Body
{
	private readonly List<byte> bytes = new List<byte>();

	public Body I8(int v) { bytes.Add((byte)v); return this; }
	public Body I16(int v) { bytes.AddRange(BitConverter.GetBytes((short)v)); return this; }
	public Body I32(int v) { bytes.AddRange(BitConverter.GetBytes(v)); return this; }
	public Body U32(uint v) { bytes.AddRange(BitConverter.GetBytes(v)); return this; }
	public Body I64(long v) { bytes.AddRange(BitConverter.GetBytes(v)); return this; }
	public Body F32(float v) { bytes.AddRange(BitConverter.GetBytes(v)); return this; }

	/// <summary>Fixed-width UTF-8, NUL-padded.</summary>
	public Body Text(string s, int width)
	{
		byte[] b = new byte[width];
		byte[] t = System.Text.Encoding.UTF8.GetBytes(s);
		Array.Copy(t, b, Math.Min(t.Length, width));
		bytes.AddRange(b);
		return this;
	}

	public byte[] ToArray() { return bytes.ToArray(); }
}
