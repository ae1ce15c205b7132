// Plain stand-in for the account and game servers: the accounts and teams it knows, in memory
// only (they are gone when it stops).
using System.Collections.Generic;

namespace GameServer
{
	public class ServerState
	{
		private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		private uint nextAccountId = 10001;
		private long nextTeamGuid = 1000001;

		public readonly object Lock = new object();

		/// <summary>Adds the account, or returns null when the name is taken.</summary>
		public Account Register(string name, string password)
		{
			lock (Lock)
			{
				if (accounts.ContainsKey(name))
				{
					return null;
				}
				Account account = new Account { Id = nextAccountId++, Name = name, Password = password };
				accounts.Add(name, account);
				return account;
			}
		}

		/// <summary>The account of a channel's user (SDK platform and uid), made on first sight.</summary>
		public Account Channel(byte sdk, string uid)
		{
			lock (Lock)
			{
				string key = sdk + "/" + uid;
				Account account;
				if (!accounts.TryGetValue(key, out account))
				{
					account = new Account { Id = nextAccountId++, Name = uid, Sdk = sdk };
					accounts.Add(key, account);
				}
				return account;
			}
		}

		public Account Find(string name)
		{
			lock (Lock)
			{
				Account account;
				accounts.TryGetValue(name, out account);
				return account;
			}
		}

		public Account FindById(uint id)
		{
			lock (Lock)
			{
				foreach (Account account in accounts.Values)
				{
					if (account.Id == id)
					{
						return account;
					}
				}
				return null;
			}
		}

		public bool IsTeamNameTaken(string teamName)
		{
			lock (Lock)
			{
				foreach (Account account in accounts.Values)
				{
					if (account.Team != null && account.Team.Name == teamName)
					{
						return true;
					}
				}
				return false;
			}
		}

		public long NewTeamGuid()
		{
			lock (Lock)
			{
				return nextTeamGuid++;
			}
		}
	}
}
