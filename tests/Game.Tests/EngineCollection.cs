using System.Net;
using System.Net.Sockets;
using Xunit;

// The game's managers are process-wide singletons over one engine stand-in: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestStart
{
	// NetWorkManager's first use connects to the account server that GlobalSetting names. Until a
	// test starts a server, that is a free loopback port: the connect is refused, as the game's is
	// with no server up.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void NoServerYet()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		GlobalSetting.server_ip_address = "127.0.0.1";
		GlobalSetting.server_port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
	}
}
