// Plain stand-in for the game server: marks the GameService method that answers a request id.
using System;

namespace GameServer
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class Handles : Attribute
	{
		public readonly ushort Id;

		public Handles(ushort id)
		{
			Id = id;
		}
	}
}
