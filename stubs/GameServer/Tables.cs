// Plain stand-in for the game server: the shipped setup tables (StreamingAssets/file/*.dat) that its
// replies are computed from. A table is an int32 row count and fixed-width rows (the layout that the
// client's StandardDataScript reads); each row is handed out as a reader over its bytes.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	public class Tables
	{
		private readonly string dir;
		private readonly Dictionary<string, List<BodyReader>> loaded = new Dictionary<string, List<BodyReader>>();

		public Tables(string assetsDir)
		{
			dir = assetsDir == null ? null : Path.Combine(assetsDir, "file");
		}

		/// <summary>The rows of the table, each rowWidth bytes long; none where the file is missing.</summary>
		public List<BodyReader> Rows(string fileName, int rowWidth)
		{
			lock (loaded)
			{
				List<BodyReader> rows;
				if (loaded.TryGetValue(fileName, out rows))
				{
					return Fresh(rows);
				}
				rows = new List<BodyReader>();
				string path = dir == null ? null : Path.Combine(dir, fileName);
				if (path != null && File.Exists(path))
				{
					byte[] data = File.ReadAllBytes(path);
					int count = BitConverter.ToInt32(data, 0);
					for (int i = 0; i < count && 4 + (i + 1) * rowWidth <= data.Length; i++)
					{
						byte[] row = new byte[rowWidth];
						Array.Copy(data, 4 + i * rowWidth, row, 0, rowWidth);
						rows.Add(new BodyReader(row));
					}
				}
				loaded[fileName] = rows;
				return Fresh(rows);
			}
		}

		/// <summary>Readers that start at the first byte of each row.</summary>
		private static List<BodyReader> Fresh(List<BodyReader> rows)
		{
			List<BodyReader> fresh = new List<BodyReader>();
			foreach (BodyReader row in rows)
			{
				fresh.Add(row.Copy());
			}
			return fresh;
		}
	}
}
