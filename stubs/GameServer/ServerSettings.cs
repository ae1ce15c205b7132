// Plain stand-in for the account and game servers: where it listens and what it serves.
// Every value can be set on the command line (see Program.cs); the defaults fit
// StreamingAssets/GlobalSetting.xml of this repository.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	public class ServerSettings
	{
		/// <summary>Loopback only: the stand-in is never reachable from elsewhere.</summary>
		public string Host = "127.0.0.1";
		public int AccountPort = 9100;
		public int GamePort = 9101;
		public int HttpPort = 9102;

		/// <summary>The shipped files (the repository's StreamingAssets/), served for the resource update.</summary>
		public string AssetsDir;

		/// <summary>Patch number of the resources this server offers. The client ships patch 0, which
		/// makes its first run copy its packaged files to the document folder (a copy pass) before
		/// it checks them against this server.</summary>
		public int ResourcePatch = 1;

		/// <summary>The one entry of the server list: the game listener.</summary>
		public uint GameServerId = 1;
		public string GameServerName = "Stand-in";

		public int HeartbeatSeconds = 5;

		/// <summary>The level of a team created from now on (the level gates of 10 and 20).</summary>
		public byte TeamLevel = 1;

		/// <summary>The VIP level of a team created from now on (recharges stay unpaid, so a team's VIP
		/// level rises no other way): the growth plan, the one-key level-up and the VIP limits.</summary>
		public byte TeamVip;

		/// <summary>The diamonds of a team created from now on (the draft's ten-pick costs more than 100).</summary>
		public uint TeamDiamonds = 100;
		/// <summary>The level of a club created from now on (the club legend opens at the level of parameter 6002).</summary>
		public ushort ClubLevel = 1;
		/// <summary>The news notice and the broadcast pushed to a team when it enters (none when empty).</summary>
		public string NewsTitle = "News";
		public string News = "Welcome to the stand-in server.";
		public string Broadcast = "The stand-in server is up.";
		/// <summary>The gift codes the game server takes (SystemSettingUI's exchange), each once a
		/// team: code (upper case), gift id of GiftRewardInfo.dat.</summary>
		public Dictionary<string, uint> GiftCodes = new Dictionary<string, uint> { { "WELCOME", 30006 }, { "FANCLUB", 30007 } };

		/// <summary>When set, a team created from now on starts the main window's newbie guide.</summary>
		public bool Guide;

		/// <summary>When set, each frame in and out is written to the console.</summary>
		public bool Verbose;

		public string HttpRoot { get { return "http://" + Host + ":" + HttpPort + "/"; } }

		/// <summary>Looks for StreamingAssets/ in the folder given or in one of the folders above it.</summary>
		public static string FindAssetsDir(string start)
		{
			DirectoryInfo dir = new DirectoryInfo(start);
			while (dir != null)
			{
				string candidate = Path.Combine(dir.FullName, "StreamingAssets");
				if (File.Exists(Path.Combine(candidate, "VersionFile.txt")))
				{
					return candidate;
				}
				dir = dir.Parent;
			}
			return null;
		}
	}
}
