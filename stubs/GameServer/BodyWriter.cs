// Plain stand-in for the account and game servers: builds a message body field by field,
// little-endian, the way the client's readers take it apart.
using System;
using System.IO;
using System.Text;

namespace GameServer
{
	public class BodyWriter
	{
		private readonly MemoryStream stream = new MemoryStream();

		public BodyWriter Byte(byte value) { stream.WriteByte(value); return this; }
		public BodyWriter Int16(short value) { return Raw(BitConverter.GetBytes(value)); }
		public BodyWriter UInt16(ushort value) { return Raw(BitConverter.GetBytes(value)); }
		public BodyWriter Int32(int value) { return Raw(BitConverter.GetBytes(value)); }
		public BodyWriter UInt32(uint value) { return Raw(BitConverter.GetBytes(value)); }
		public BodyWriter Int64(long value) { return Raw(BitConverter.GetBytes(value)); }
		public BodyWriter UInt64(ulong value) { return Raw(BitConverter.GetBytes(value)); }
		public BodyWriter Single(float value) { return Raw(BitConverter.GetBytes(value)); }

		/// <summary>UTF-8 text in a fixed field of width bytes, NUL-padded (cut if longer).</summary>
		public BodyWriter Fixed(string text, int width)
		{
			byte[] field = new byte[width];
			byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
			Buffer.BlockCopy(bytes, 0, field, 0, Math.Min(bytes.Length, width));
			return Raw(field);
		}

		/// <summary>UTF-8 text after an int16 byte count.</summary>
		public BodyWriter Counted(string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
			Int16((short)bytes.Length);
			return Raw(bytes);
		}

		public BodyWriter Zeros(int count) { return Raw(new byte[count]); }

		public BodyWriter Raw(byte[] bytes)
		{
			stream.Write(bytes, 0, bytes.Length);
			return this;
		}

		public byte[] ToArray() { return stream.ToArray(); }
	}
}
