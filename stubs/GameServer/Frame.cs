// Plain stand-in for the account and game servers: one frame of the client's wire format.
// Layout (little-endian): int32 check code 0x12345678, uint16 len = 4 + body length, uint16 id, body.
using System;

namespace GameServer
{
	public class Frame
	{
		public const int CheckCode = 0x12345678;
		public const int HeaderSize = 8;

		public ushort Id;
		public byte[] Body;

		public Frame(ushort id, byte[] body)
		{
			Id = id;
			Body = body ?? new byte[0];
		}

		public byte[] ToBytes()
		{
			byte[] bytes = new byte[HeaderSize + Body.Length];
			BitConverter.GetBytes(CheckCode).CopyTo(bytes, 0);
			BitConverter.GetBytes((ushort)(4 + Body.Length)).CopyTo(bytes, 4);
			BitConverter.GetBytes(Id).CopyTo(bytes, 6);
			Body.CopyTo(bytes, HeaderSize);
			return bytes;
		}

		/// <summary>
		/// Takes one whole frame from the front of buffer[0..count), or returns null when it is not all
		/// there yet. used is the number of bytes the frame took.
		/// </summary>
		public static Frame TryRead(byte[] buffer, int count, out int used)
		{
			used = 0;
			if (count < HeaderSize)
			{
				return null;
			}
			int len = BitConverter.ToUInt16(buffer, 4);
			if (len < 4)
			{
				throw new InvalidOperationException("frame length " + len + " is below 4");
			}
			if (count < len + 4)
			{
				return null;
			}
			ushort id = BitConverter.ToUInt16(buffer, 6);
			byte[] body = new byte[len - 4];
			Buffer.BlockCopy(buffer, HeaderSize, body, 0, body.Length);
			used = len + 4;
			return new Frame(id, body);
		}
	}
}
