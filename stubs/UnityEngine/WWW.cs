// Stand-in for the engine's WWW download: file:// URLs and plain paths read the file;
// http:// URLs (loopback) are fetched for real on a background task.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_Url;
		byte[] m_Bytes;
		string m_Error;
		volatile bool m_Done;
		AssetBundle m_Bundle;

		public WWW(string url)
		{
			m_Url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				Task.Run(Fetch);
			else
			{
				string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
				if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
				try { m_Bytes = File.ReadAllBytes(path); }
				catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; }
				m_Done = true;
			}
		}

		void Fetch()
		{
			try
			{
				using (HttpResponseMessage r = s_Http.GetAsync(m_Url).GetAwaiter().GetResult())
				{
					byte[] b = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (r.IsSuccessStatusCode) m_Bytes = b;
					else m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { m_Error = e.Message; }
			m_Done = true;
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// This stub only ever reports 0 before the download ends and 1 after it, unlike Unity,
		/// whose progress rises by fractions.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		// The bundle's contents are art the repo does not hold: an AssetBundle of placeholders named after the file.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null)
				{
					string n = Path.GetFileNameWithoutExtension(m_Url.Replace('\\', '/').Split('?')[0]);
					m_Bundle = new AssetBundle(n);
				}
				return m_Bundle;
			}
		}

		/// <summary>
		/// This stub always returns a new blank 2x2 texture, unlike Unity, which decodes the
		/// downloaded image bytes.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }

	}
}
