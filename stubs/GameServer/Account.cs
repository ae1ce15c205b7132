// Plain stand-in for the account and game servers: one account, kept in memory.
namespace GameServer
{
	public class Account
	{
		public uint Id;
		public string Name;
		public string Password;

		/// <summary>The SDK platform of a channel's account (its Name is the SDK's uid), 0 for an own one.</summary>
		public byte Sdk;

		/// <summary>The account's team (its one character), or null before it has made one.</summary>
		public Team Team;
	}
}
