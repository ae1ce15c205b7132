// Plain stand-in for the account and game servers: reads the fields of a request body in the
// layout the client's writers (LoginDataManager and friends) put them.
using System;
using System.Text;

namespace GameServer
{
	public class BodyReader
	{
		private readonly byte[] body;
		private int offset;

		public BodyReader(byte[] body) { this.body = body ?? new byte[0]; }

		public int Remaining { get { return body.Length - offset; } }

		public byte Byte() { return body[offset++]; }
		public short Int16() { short v = BitConverter.ToInt16(body, offset); offset += 2; return v; }
		public ushort UInt16() { ushort v = BitConverter.ToUInt16(body, offset); offset += 2; return v; }
		public float Single() { float v = BitConverter.ToSingle(body, offset); offset += 4; return v; }
		public ulong UInt64() { ulong v = BitConverter.ToUInt64(body, offset); offset += 8; return v; }
		public void Skip(int count) { offset += count; }
		/// <summary>A new reader over the same bytes, at their start.</summary>
		public BodyReader Copy() { return new BodyReader(body); }
		public int Int32() { int v = BitConverter.ToInt32(body, offset); offset += 4; return v; }
		public uint UInt32() { uint v = BitConverter.ToUInt32(body, offset); offset += 4; return v; }
		public long Int64() { long v = BitConverter.ToInt64(body, offset); offset += 8; return v; }

		/// <summary>UTF-8 text in a fixed, NUL-padded field.</summary>
		public string Fixed(int width)
		{
			int end = offset;
			while (end < offset + width && body[end] != 0) end++;
			string text = Encoding.UTF8.GetString(body, offset, end - offset);
			offset += width;
			return text;
		}

		/// <summary>UTF-8 text after an int16 byte count.</summary>
		public string Counted()
		{
			int len = Int16();
			string text = Encoding.UTF8.GetString(body, offset, len);
			offset += len;
			return text;
		}
	}
}
